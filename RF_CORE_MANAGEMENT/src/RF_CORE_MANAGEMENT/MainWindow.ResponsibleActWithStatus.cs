/*
 * Builds an Excel acceptance act that lists the individual objects assigned to the selected
 * responsible person, and also handles two login-screen interactions. The export reads shared
 * selection state from GM.gm (responsible, zone and campaign IDs) and its cached object, family
 * and responsible lists. It then asks for a target path and writes a fixed-layout form with
 * EPPlus: a header block, title and blank fields, a bordered table starting at row 37, and
 * signature blocks placed relative to where the table ends. The register button switches between
 * two panels, and pressing Enter in a field runs the credential check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MaterialDesignThemes.Wpf;
using RFCommon;
using TetrFramework;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Windows.Forms;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Click handler for the act export. A responsible must be chosen before anything else
        /// happens, and a campaign must be chosen before a file is produced. Cancelling the save
        /// dialog writes nothing. The method has no await, so all of its work, including the file
        /// write, runs synchronously on the UI thread.
        /// </summary>
        private async void ActForOneResponsibleWithStatusToExcel(object sender, RoutedEventArgs e)
        {
            List<ObjectFamily> objectFamiliesSelected;
            List<IndividualObject> individualObjects;
            // Any ID of zero or less means no responsible is selected. The user gets a warning and
            // the responsible combo box drops open so they can pick one.
            if (GM.gm.ProcessIDResponsible <= 0)
            {
                GM.gm.OnToast(new RFAlert { MessageResource = "C_NO_RESPONSIBLE_SELECTED", Color = ColorEnum.Warning });
                CBX_ASSIGN_RESP.IsDropDownOpen =true;
            }
            else
            {
                // Starts from families that have a nonzero ObjQuantity. When a zone is set, this
                // list is narrowed further below.
                objectFamiliesSelected = GM.gm.__OBJECT_FAMILIES.Where(of => of.ObjQuantity != 0).ToList();
                if (GM.gm.ProcessIDZone > 0)
                {
                    // Keeps objects whose zone is in All_Zone_Children_ID. An object with a null
                    // IDZone is mapped to 0, so it is kept only if 0 appears in that list.
                    individualObjects = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => GM.gm.All_Zone_Children_ID.Contains(o.IDZone ?? 0)).ToList();
                    // Keeps a family only if at least one zone-filtered object refers to it. The
                    // match compares IDObjectFamily, which is a string, against the family ID
                    // converted to a string.
                    objectFamiliesSelected = objectFamiliesSelected.Where(of => individualObjects.FirstOrDefault(io => io.IDObjectFamily == of.ID.ToString()) != null).ToList();
                }
                else
                {
                    individualObjects = GM.gm.__OBJECTS_INDIVIDUAL.ToList();
                }
                // Only the first five widths are read, by the loop that sets columns 2 to 6 (index
                // i-2).
                int[] columnWidths = {5,10,10,8,12,10};

                // This campaign check happens after the zone filtering above, so a missing
                // campaign only stops the export and shows a warning toast.
                if (GM.gm.ProcessIDCampaign <= 0)
                {
                    GM.gm.OnToast(new RFAlert { MessageResource = "C_NO_CAMPAIGN_SELECTED", Color = ColorEnum.Warning });
                    
                }
                else
                {
                    // If no responsible matches the ID, this is null, and the string concatenation
                    // below treats it as empty.
                    string responsibleName = GM.gm.__RESPONSIBLES.FirstOrDefault(r => r.ID == GM.gm.ProcessIDResponsible)?.Name;
                    // Default path is the user's Personal folder plus the responsible name, a
                    // fixed suffix and a timestamp. The SaveFileDialog only proposes this path;
                    // the user may choose another.
                    FileInfo excelFile = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\"+responsibleName+ "_Found_Objects_By_IDInventory_Act_" + DateTime.Now.ToString("yyyy-MM-dd-HH-ss") + ".xlsx");
                    SaveFileDialog sfd = new SaveFileDialog
                    {
                        FileName = excelFile.FullName,
                    };
                    // The path the user confirms replaces the proposed one.
                    if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        excelFile = new FileInfo(sfd.FileName);
                        // An existing file is cleared of its read-only flag before deletion,
                        // because FileInfo.Delete fails on read-only files. Deleting it means
                        // ExcelPackage starts from an empty workbook instead of opening the old
                        // one.
                        if (excelFile.Exists)
                        {
                            excelFile.IsReadOnly = false;
                            excelFile.Delete();
                        }
                        // The package is disposed when the block ends. Nothing reaches disk until
                        // Save is called at the end.
                        using (var package = new ExcelPackage(excelFile))
                        {
                            // The single worksheet is named after the localized "C_ALL" resource,
                            // looked up through the application's resources.
                            var customerWorksheet = package.Workbook.Worksheets.Add(System.Windows.Application.Current.TryFindResource("C_ALL") as string);

                            // Sets columns 2 to 6 to 5, 10, 10, 8 and 12. Columns 2 to 5 are set
                            // again after the table header, so their final widths are B=5, C=10,
                            // D=25 and E=8, with F staying at 12.
                            for (int i = 2; i < 7; i++)
                            {
                                customerWorksheet.Column(i).Width = columnWidths[i-2];
                            }
                            customerWorksheet.Column(1).Width = 5;
                            // Day, month and two-digit year are taken from separate DateTime.Now
                            // calls. They appear in both the approval header (row 3) and the act
                            // title line (row 9). For day 07 the day cell shows "07" between
                            // guillemets padded with four spaces on each side.
                            string day = DateTime.Now.ToString("dd");
                            string bracketedDay = "«    " + day + "    »";
                            string month = DateTime.Now.ToString("MM");
                            string twoDigitYearWithPrefix = DateTime.Now.ToString("yy") + " թ";
                            customerWorksheet.Cells["G1"].Value = "Հաստատում եմ";
                            // G2 holds the company name, picked for the current GM.Lang from its
                            // language-XML form. If that lookup gives null or empty, a blank
                            // underscore line is printed instead. The lookup is evaluated twice:
                            // once for the test and once for the value.
                            customerWorksheet.Cells["G2"].Value = (string.IsNullOrEmpty(PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang)) ? "________________" : PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang));
                            // Two horizontal alignments are written to F3 in a row. The later one,
                            // Right, is what the cell keeps; the same happens for F9.
                            customerWorksheet.Cells["F3"].Value = bracketedDay;
                            customerWorksheet.Cells["F3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            customerWorksheet.Cells["F3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            customerWorksheet.Cells["G3"].Value = month;
                            customerWorksheet.Cells["G3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            customerWorksheet.Cells["H3"].Value = twoDigitYearWithPrefix;

                            // Rows 6 to 33 hold fixed Armenian form text. The underscore strings
                            // are blank lines meant to be filled in by hand on the printed act.
                            customerWorksheet.Cells["C6"].Value = "ՇԱՀԱԳՈՐԾՎՈՂ ԵՎ ՇԱՀԱԳՈՐԾՄԱՆ ՀԱՄԱՐ ՄԱՏՉԵԼԻ ԵՎ ԳՏՆՎԱԾ ՀԻՄՆԱԿԱՆ";
                            customerWorksheet.Cells["D7"].Value = "ՄԻՋՈՑՆԵՐԻ";
                            customerWorksheet.Cells["D7"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            customerWorksheet.Cells["D9"].Value = "ԸՆԴՈՒՆՄԱՆ ԱԿՏ N _____";
                            customerWorksheet.Cells["D9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            customerWorksheet.Cells["F9"].Value = bracketedDay;
                            customerWorksheet.Cells["F9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            customerWorksheet.Cells["F9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            customerWorksheet.Cells["G9"].Value = month;
                            customerWorksheet.Cells["G9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            customerWorksheet.Cells["H9"].Value = twoDigitYearWithPrefix;

                            customerWorksheet.Cells["C11"].Value = "Շահագործվող և շահագործման համար մատչելի և գտնված հիմնական միջոցների";
                            customerWorksheet.Cells["B12"].Value = "գտնվելու ստորաբաժանման անվանումը";
                            customerWorksheet.Cells["B14"].Value = "_________________________________________________________________";
                            customerWorksheet.Cells["B17"].Value = "բ․";
                            customerWorksheet.Cells["D17"].Value = "հասցեն";
                            customerWorksheet.Cells["D17"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            customerWorksheet.Cells["B18"].Value = "_________________________________________________________________";
                            customerWorksheet.Cells["C20"].Value = "Հանձնող  (հանձնաժողով     /   պատասխանատու    անձ)";
                            customerWorksheet.Cells["B21"].Value = "__________________________________";
                            customerWorksheet.Cells["C23"].Value = "________________________________________________________________________";
                            customerWorksheet.Cells["C25"].Value = "Հանձնման         համար       հիմք        հանդիսացող      ներքին      իրավական";
                            customerWorksheet.Cells["B26"].Value = "ակտ_________________________";
                            customerWorksheet.Cells["C28"].Value = "________________________________________________________________________";
                            customerWorksheet.Cells["C30"].Value = "Ընդունող     նյութական   պատասխանատու    անձի";
                            customerWorksheet.Cells["E31"].Value = "ԱԱՀ";
                            customerWorksheet.Cells["E31"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            customerWorksheet.Cells["B31"].Value = "______________________________________";
                            customerWorksheet.Cells["C32"].Value = "________________________________________________________________________";
                            customerWorksheet.Cells["D33"].Value = "պաշտոն";
                            // Merging D33:E33 lets the label under the position line span two
                            // columns. D33 is the merged range's top-left cell, so its alignment
                            // applies to the whole merge.
                            customerWorksheet.Cells["D33:E33"].Merge = true;
                            customerWorksheet.Cells["D33"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                            // The table header sits at row 37, column B (startLeftIndent 2), and
                            // spans seven columns, B to H. All table and footer positions below
                            // are computed from these two values.
                            int headerRow = 37;
                            int startLeftIndent = 2;

                            // Header labels go in B37 to H37. Long labels wrap and are vertically
                            // centred so they fit the narrow column widths set next.
                            customerWorksheet.Cells[headerRow, startLeftIndent].Value = "N";
                            customerWorksheet.Cells[headerRow, startLeftIndent + 1].Value = "գույքային համար";
                            customerWorksheet.Cells[headerRow, startLeftIndent + 1].Style.WrapText = true;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 2].Value = "Հիմնական միջոցի անվանում";
                            customerWorksheet.Cells[headerRow, startLeftIndent + 2].Style.WrapText = true;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 2].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 3].Value = "Թողարկման տարեթիվը";
                            customerWorksheet.Cells[headerRow, startLeftIndent + 3].Style.WrapText = true;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 3].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 4].Value = "Գինը";
                            customerWorksheet.Cells[headerRow, startLeftIndent + 4].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 5].Value = "Թողարկման տարեթիվը (2)";
                            customerWorksheet.Cells[headerRow, startLeftIndent + 5].Style.WrapText = true;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 5].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 6].Value = "Օգտակար ծառայության ժամկետ";
                            customerWorksheet.Cells[headerRow, startLeftIndent + 6].Style.WrapText = true;
                            customerWorksheet.Cells[headerRow, startLeftIndent + 6].Style.VerticalAlignment = ExcelVerticalAlignment.Center;

                            customerWorksheet.Column(startLeftIndent).Width = 5;
                            customerWorksheet.Column(startLeftIndent + 1).Width = 10;
                            customerWorksheet.Column(startLeftIndent + 2).Width = 25;
                            customerWorksheet.Column(startLeftIndent + 3).Width = 8;

                            // The rows are the selected responsible's objects, within the zone
                            // filter chosen above (all objects when no zone is set).
                            var addActObjects = individualObjects.Where(o => o.IDResponsible == GM.gm.ProcessIDResponsible);
                            // Data rows start one row below the header. tableStartRow always
                            // points at the next free row, and rowIndex is the 1-based serial
                            // number printed in column B.
                            int tableStartRow = headerRow + 1;
                            int rowIndex = 1;
                            // Each object fills only B (serial number), C (IDInventory) and D
                            // (family name). Columns E to H stay empty but are still left-aligned
                            // and get borders from the table range.
                            foreach (var obj in addActObjects)
                            {
                                customerWorksheet.Cells[tableStartRow, startLeftIndent].Value = rowIndex;
                                customerWorksheet.Cells[tableStartRow, startLeftIndent + 1].Value = obj.IDInventory;
                                customerWorksheet.Cells[tableStartRow, startLeftIndent + 2].Value = obj.ObjectFamilyName;
                                customerWorksheet.Cells[tableStartRow, startLeftIndent + 2].Style.WrapText = true;
                                customerWorksheet.Cells[tableStartRow, startLeftIndent + 1].Style.WrapText = true;
                                // Left-aligns all seven cells of the row, from B through H.
                                for (int i = startLeftIndent; i <= startLeftIndent + 6; i++)
                                {
                                    customerWorksheet.Cells[tableStartRow, i].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                                }
                                rowIndex++;
                                tableStartRow++;
                            }

                            // The range covers the header plus every written row. For example,
                            // with 3 objects the rows are 38 to 40, tableStartRow ends at 41, and
                            // the range is B37:H40. With no objects, it is just the header row
                            // B37:H37.
                            var tableRange = customerWorksheet.Cells[headerRow, startLeftIndent, tableStartRow - 1, startLeftIndent + 6];
                            // An Excel table named "IndividualsTable" is laid over the range. Its
                            // style is set to None so that only the thin borders applied next give
                            // the grid its look.
                            var table = customerWorksheet.Tables.Add(tableRange, "IndividualsTable");
                            table.TableStyle = OfficeOpenXml.Table.TableStyles.None;
                            tableRange.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            tableRange.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                            tableRange.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                            tableRange.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;

                            // objectsEndRow is the first row after the table. With the 3-object
                            // example it is 41, so "other notes" lands at row 43 and the last
                            // signature captions land at row 67. The footer therefore always moves
                            // with the table's length.
                            int objectsEndRow = tableStartRow;
                            customerWorksheet.Cells[objectsEndRow + 2, 2].Value = "Այլ նշումներ";
                            customerWorksheet.Cells[objectsEndRow + 3, 2].Value = "______________________________________________________________________";
                            customerWorksheet.Cells[objectsEndRow + 4, 2].Value = "______________________________________________________________________";
                            customerWorksheet.Cells[objectsEndRow + 5, 2].Value = "______________________________________________________________________";
                            customerWorksheet.Cells[objectsEndRow + 6, 2].Value = "______________________________________________________________________";

                            customerWorksheet.Cells[objectsEndRow + 8, 2].Value = "Կից փաստաթղթերի ցանկը`";
                            // B to D are merged for the attached-documents label, and the blank
                            // line for it goes in column E.
                            customerWorksheet.Cells[objectsEndRow + 8, 2, objectsEndRow + 8, 4].Merge = true;
                            customerWorksheet.Cells[objectsEndRow + 8, 2, objectsEndRow + 8, 4].Style.WrapText = true;
                            customerWorksheet.Cells[objectsEndRow + 8, 5].Value = "______________________________________";

                            customerWorksheet.Cells[objectsEndRow + 10, 2].Value = "______________________________________________________________________";
                            customerWorksheet.Cells[objectsEndRow + 11, 2].Value = "______________________________________________________________________";

                            customerWorksheet.Cells[objectsEndRow + 13, 2].Value = "Շահագործման համար պատասխանատու";
                            customerWorksheet.Cells[objectsEndRow + 14, 2].Value = "ստորաբաժանման ղեկավար`";
                            customerWorksheet.Cells[objectsEndRow + 14, 2, objectsEndRow + 14, 4].Merge = true;
                            customerWorksheet.Cells[objectsEndRow + 14, 3].Style.WrapText = true;
                            customerWorksheet.Cells[objectsEndRow + 14, 5].Value = "_________________";
                            customerWorksheet.Cells[objectsEndRow + 14, 6].Value = "__________________";

                            customerWorksheet.Cells[objectsEndRow + 15, 5].Value = "ստորագրությունը";
                            customerWorksheet.Cells[objectsEndRow + 15, 6].Value = "անունը, ազգանունը";

                            customerWorksheet.Cells[objectsEndRow + 17, 2].Value = "Այլ կառուցվածքային";
                            // This label and the "Ընդունող" and "Հանձնող" labels start in column
                            // A, left of the table, and are merged across columns. Each is
                            // followed by three blank lines in C to E, with caption text one row
                            // below.
                            customerWorksheet.Cells[objectsEndRow + 18, 1].Value = "ստորաբաժանման աշխատակից`";
                            customerWorksheet.Cells[objectsEndRow + 18, 1, objectsEndRow + 18, 4].Merge = true;

                            customerWorksheet.Cells[objectsEndRow + 19, 3].Value = "    _______";
                            customerWorksheet.Cells[objectsEndRow + 19, 4].Value = "    ________________    ";
                            customerWorksheet.Cells[objectsEndRow + 19, 5].Value = "    __________________";

                            customerWorksheet.Cells[objectsEndRow + 20, 3].Value = "պաշտոնը";
                            customerWorksheet.Cells[objectsEndRow + 20, 3].Style.WrapText = true;
                            customerWorksheet.Cells[objectsEndRow + 20, 4].Value = "ստորագրությունը";
                            customerWorksheet.Cells[objectsEndRow + 20, 4].Style.WrapText = true;
                            customerWorksheet.Cells[objectsEndRow + 20, 5].Value = "անունը,     ազգանունը";

                            customerWorksheet.Cells[objectsEndRow + 22, 1].Value = "Ընդունող`";

                            customerWorksheet.Cells[objectsEndRow + 22, 1, objectsEndRow + 22, 2].Merge = true;
                            customerWorksheet.Cells[objectsEndRow + 22, 3].Value = "__________";
                            customerWorksheet.Cells[objectsEndRow + 22, 4].Value = "    __________";
                            customerWorksheet.Cells[objectsEndRow + 22, 5].Value = "__________________";

                            customerWorksheet.Cells[objectsEndRow + 23, 3].Value = "պաշտոնը";
                            customerWorksheet.Cells[objectsEndRow + 23, 3].Style.WrapText = true;
                            customerWorksheet.Cells[objectsEndRow + 23, 4].Value = "ստորագրությունը";
                            customerWorksheet.Cells[objectsEndRow + 23, 4].Style.WrapText = true;
                            customerWorksheet.Cells[objectsEndRow + 23, 5].Value = "անունը,     ազգանունը";

                            customerWorksheet.Cells[objectsEndRow + 25, 1].Value = "Հանձնող`";

                            customerWorksheet.Cells[objectsEndRow + 25, 1, objectsEndRow + 25, 2].Merge = true;
                            customerWorksheet.Cells[objectsEndRow + 25, 3].Value = "_________";
                            customerWorksheet.Cells[objectsEndRow + 25, 4].Value = "    __________";
                            customerWorksheet.Cells[objectsEndRow + 25, 5].Value = "_________________";

                            customerWorksheet.Cells[objectsEndRow + 26, 3].Value = "պաշտոնը";
                            customerWorksheet.Cells[objectsEndRow + 26, 3].Style.WrapText = true;
                            customerWorksheet.Cells[objectsEndRow + 26, 4].Value = "ստորագրությունը";
                            customerWorksheet.Cells[objectsEndRow + 26, 4].Style.WrapText = true;
                            customerWorksheet.Cells[objectsEndRow + 26, 5].Value = "անունը, ազգանունը";

                            package.Save();
                            package.Save();
                        }
                    }

                }
            }
            


        }
        /// <summary>
        /// Switches between the two login-screen panels. The button's content is set to the
        /// resource label for the other mode, so it always names the panel the user can switch to.
        /// </summary>
        private void BTN_REGISTER_Click(object sender, RoutedEventArgs e)
        {
             // The current visibility of FIRST_SP decides the direction. When it is visible, the
             // second panel is shown and the button reads the "LOGIN" resource.
             if (FIRST_SP.Visibility == Visibility.Visible)
             {
                BTN_REGISTER.Content =this.TryFindResource("LOGIN");
                FIRST_SP.Visibility = Visibility.Collapsed;
                SECOND_SP.Visibility = Visibility.Visible;
             }
             else
             {
                BTN_REGISTER.Content = this.TryFindResource("SPLASH_REGISTER");
                FIRST_SP.Visibility = Visibility.Visible;
                SECOND_SP.Visibility = Visibility.Collapsed;
             }

        }

        /// <summary>
        /// Runs only on Enter, so other keys typed in the field do nothing here.
        /// </summary>
        private void LOG_Pq_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {

                // CheckCred is called with no arguments, so it must read the entered credentials
                // from the window's own controls.
                CheckCred();
            }
        }

    }

}
