/*
 * Builds and saves an Excel act listing the inventory objects held by the responsible person
 * currently selected in the process, using EPPlus to write a single worksheet. The click handler
 * first checks that a responsible is selected, then asks the user where to save, deletes any file
 * already at that path, and fills the sheet in three parts. The parts are a fixed header block at
 * hard-coded cell addresses, a table of objects starting at row 39, and a signature footer placed
 * relative to the table's last row. The responsible ID and the responsible and object lists are
 * read from the shared GM.gm state.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using RFCommon;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using TetrFramework;

namespace RF_CORE_MANAGEMENT
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles the export click. Every step runs on the UI thread because it shows a modal
        /// dialog and reads shared GM.gm state. Nothing is written unless a responsible is selected
        /// and the dialog returns OK.
        /// </summary>
        private async void ActForOneResponsibleToExcelByIDInventory(object sender, RoutedEventArgs e)
        {
            #region PrintConditionValidation

            // An ID of zero or below means no responsible is chosen. The toast explains this, and
            // opening the combo box lets the user pick one at once. Returning here keeps the save
            // dialog from appearing.
            if (RFCommon.GM.gm.ProcessIDResponsible <= 0)
            {
                GM.gm.OnToast(new RFAlert
                {
                    MessageResource = "C_NO_RESPONSIBLE_SELECTED",
                    Color = ColorEnum.red
                });
                CBX_ASSIGN_RESP.IsDropDownOpen = true;
                return;
            }

            #endregion

            // Builds the default path in the user's Personal folder from the responsible's name, a
            // fixed suffix and a timestamp. If no responsible matches the ID, ?. yields null, and
            // string concatenation treats null as empty. The file name then starts with
            // "_By_IDInventory_Act_". For a responsible named "Ann", the result is
            // Personal\Ann_By_IDInventory_Act_<timestamp>.xlsx.
            var excelFile =
                new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" +
                           GM.gm.__RESPONSIBLES.FirstOrDefault(r => r.ID == RFCommon.GM.gm.ProcessIDResponsible)
                                ?.Name +
                           "_By_IDInventory_Act_" + DateTime.Now.ToString("yyyy-MM-dd-HH-ss") + ".xlsx");


            // Uses the WinForms SaveFileDialog, pre-filled with the default full path so the user
            // can accept it or choose another.
            var dialog = new SaveFileDialog
            {
                FileName = excelFile.FullName
            };

            // Any result other than OK, such as Cancel, ends the handler without creating a file.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The path the user chose replaces the default; an empty name keeps the default
                // path.
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    excelFile = new FileInfo(dialog.FileName);
                }

                // The read-only flag is cleared first because Delete would otherwise fail on a
                // read-only file. Deleting matters because ExcelPackage loads an existing file
                // given as a FileInfo, so the old sheets would otherwise still be in the workbook.
                if (excelFile.Exists)
                {
                    excelFile.IsReadOnly = false;
                    excelFile.Delete();
                }


                // The using block disposes the package after the saves, which releases the file.
                using (var pak = new ExcelPackage(excelFile))
                {
                    #region Worksheet add root

                    // The worksheet name comes from the C_ALL UI resource, so it follows the
                    // application's loaded language. Column A is kept narrow as a margin.
                    ExcelWorksheet antrvats = pak.Workbook.Worksheets.Add(
                        System.Windows.Application.Current.TryFindResource("C_ALL") as string);
                    antrvats.Column(1).Width = 5;

                    #region Act Code
                    // The date is split into day, month and two-digit year. The parts are written
                    // into separate cells F, G and H on rows 3 and 9, so each sits in its own
                    // blank of the printed form.
                    string day= DateTime.Now.ToString("dd");
                    string adjvrdArj = "«    " + day + "    »";
                    string amis = DateTime.Now.ToString("MM");
                    string taric = DateTime.Now.ToString("yy") + " թ";

                    antrvats.Cells["G1"].Value = "Հաստատում եմ";
                    // Shows the company name in the current language, resolved from the company
                    // info's language XML. When it resolves to null or empty, a blank underline is
                    // printed for a handwritten name instead. The lookup is evaluated twice, once
                    // for the test and once for the value.
                    antrvats.Cells["G2"].Value = string.IsNullOrEmpty(PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang)) ? "________________" : PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang);
                    antrvats.Cells["G2"].Style.Font.Bold = true;
                    antrvats.Cells["G2"].Style.Font.UnderLine = true;

                    antrvats.Cells["F3"].Value = adjvrdArj;
                    antrvats.Cells["F3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    antrvats.Cells["F3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

                    antrvats.Cells["G3"].Value = amis;
                    antrvats.Cells["G3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                    antrvats.Cells["H3"].Value = taric;

                    antrvats.Cells["C6"].Value = "ՇԱՀԱԳՈՐԾՎՈՂ ԵՎ ՇԱՀԱԳՈՐԾՄԱՆ ՀԱՄԱՐ ՄԱՏՉԵԼԻ ՀԻՄՆԱԿԱՆ";
                    antrvats.Cells["D7"].Value = "ՄԻՋՈՑՆԵՐԻ";

                    antrvats.Cells["D7"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    antrvats.Cells["D9"].Value = "ԸՆԴՈՒՆՄԱՆ ԱԿՏ N _____";
                    antrvats.Cells["D9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                    antrvats.Cells["F9"].Value = adjvrdArj;
                    antrvats.Cells["F9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    antrvats.Cells["F9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

                    antrvats.Cells["G9"].Value = amis;
                    antrvats.Cells["G9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                    antrvats.Cells["H9"].Value = taric;

                    antrvats.Cells["C11"].Value = "Շահագործվող և շահագործման համար մատչելի հիմնական միջոցների";
                    antrvats.Cells["B12"].Value = "գտնվելու ստորաբաժանման";


                    antrvats.Cells["B14"].Value = "ա. անվանումը";
                    antrvats.Cells["B14:C14"].Merge = true;
                    antrvats.Cells["D14"].Value = "_______________________________________________________";
                    antrvats.Cells["B18"].Value = "բ․ հասցեն";
                    antrvats.Cells["B18:C18"].Merge = true;
                    antrvats.Cells["B14"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                    antrvats.Cells["B18"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                    antrvats.Cells["D18"].Value = "_______________________________________________________";


                    antrvats.Cells["B21"].Value = "Հանձնող  (հանձնաժողով     /   պատասխանատու    անձ) _________________";
                    antrvats.Cells["B22"].Value = "______________________________________________________________________";

                    antrvats.Cells["B25"].Value = "Հանձնման  համար  հիմք  հանդիսացող  ներքին  իրավական  ակտ  _______";
                    antrvats.Cells["B27"].Value = "______________________________________________________________________";

                    antrvats.Cells["B31"].Value = "Ընդունող նյութական պատասխանատու անձի";

                    antrvats.Cells["F32"].Value = "ԱԱՀ";
                    antrvats.Cells["F32"].Style.Font.Size = 6;
                    antrvats.Cells["F32"].Style.VerticalAlignment = ExcelVerticalAlignment.Top;
                    antrvats.Cells["F32"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    // Writes the receiving responsible's name; ?? "" leaves the cell empty if the
                    // ID no longer matches any responsible.
                    antrvats.Cells["F31"].Value = GM.gm.__RESPONSIBLES.FirstOrDefault(r => r.ID == RFCommon.GM.gm.ProcessIDResponsible)?.Name ?? "";
                    antrvats.Cells["F31"].Style.Font.Bold = true;
                    antrvats.Cells["F31"].Style.Font.UnderLine = true;
                    antrvats.Cells["B33"].Value = "______________________________________________________________________";

                    antrvats.Cells["D34"].Value = "պաշտոն";
                    antrvats.Cells["D34:E34"].Merge = true;
                    antrvats.Cells["D34"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    antrvats.Cells["D34"].Style.VerticalAlignment = ExcelVerticalAlignment.Top;
                    antrvats.Cells["D34"].Style.Font.Size = 6;
                    #endregion

                    // The object table has its header at row 39 and spans six columns, from column
                    // 2 (B) to column 7 (G). Row i and column j are the moving cursor for the
                    // header, the data rows and the footer offsets below.
                    var i = 39;
                    var j = 2;
                    antrvats.Cells[i, j].Value = "N";
                    antrvats.Cells[i, j + 1].Value = "գույքային համար";
                    antrvats.Cells[i, j + 1].Style.WrapText = true;
                    antrvats.Cells[i, j + 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    antrvats.Cells[i, j + 2].Value = "Հիմնական միջոցի անվանում";
                    antrvats.Cells[i, j + 2].Style.WrapText = true;
                    antrvats.Cells[i, j + 2].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    antrvats.Cells[i, j + 3].Value = "Թողարկման տարեթիվը";
                    antrvats.Cells[i, j + 3].Style.WrapText = true;
                    antrvats.Cells[i, j + 3].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    antrvats.Cells[i, j + 4].Value = "Գինը";
                    antrvats.Cells[i, j + 4].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    antrvats.Cells[i, j + 5].Value = "Օգտակար ծառայության ժամկետ";
                    antrvats.Cells[i, j + 5].Style.WrapText = true;
                    antrvats.Cells[i, j + 5].Style.VerticalAlignment = ExcelVerticalAlignment.Center;

                    // Widths are set for columns B to F only; column G keeps its default width and
                    // relies on text wrapping in its header.
                    antrvats.Column(j).Width = 5;
                    antrvats.Column(j + 1).Width = 10;
                    antrvats.Column(j + 2).Width = 25;
                    antrvats.Column(j + 3).Width = 8;
                    antrvats.Column(j + 4).Width = 18;

                    // Keeps only the objects assigned to the selected responsible. The query is
                    // deferred and is enumerated once, in the loop below.
                    var nefer = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.IDResponsible == RFCommon.GM.gm.ProcessIDResponsible);
                    // Data rows start right under the header at row 40. t is the 1-based sequence
                    // number shown in column B.
                    i++;
                    var t = 1;
                    foreach (var nere in nefer)
                    {
                        antrvats.Cells[i, j].Value = t;
                        antrvats.Cells[i, j + 1].Value = nere.IDInventory;
                        antrvats.Cells[i, j + 1].Style.WrapText = true;
                        antrvats.Cells[i, j + 2].Value = nere.ObjectFamilyName;
                        antrvats.Cells[i, j + 2].Style.WrapText = true;
                        // Price is formatted with the "N" format in the current culture, with a
                        // currency sign appended, so the cell holds text rather than a number. The
                        // year and service-life columns (j+3 and j+5) are left empty in every data
                        // row.
                        antrvats.Cells[i, j + 4].Value = nere.Price.ToString("N") + "Դ";
                        // Left-aligns all six cells of the row, including the empty ones, so the
                        // whole row is formatted the same way.
                        for (var m = j; m <= j + 5; m++)
                        {
                            antrvats.Cells[i, m].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                        }
                        t++;
                        i++;
                    }

                    // Covers the table from the header row down to the last data row, i-1. With 3
                    // objects the rows are 40 to 42, i ends at 43, and the range is B39:G42. With
                    // no objects i stays at 40, and the range is only the header row.
                    var range = antrvats.Cells[39, j, i - 1, j + 5];
                    // The table name is fixed. Each export uses a freshly created workbook, so it
                    // appears only once per file.
                    var table = antrvats.Tables.Add(range, "IndividualsTable");
                    // The table has no built-in style, so the thin borders set below are the only
                    // grid lines on the table.
                    table.TableStyle = OfficeOpenXml.Table.TableStyles.None;


                    range.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    range.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    range.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    range.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;

                    // Footer rows are offsets from i, which is one past the last data row, so the
                    // footer always moves down with the number of objects. An offset of +2 leaves
                    // one blank row after the table; with 3 objects, this label lands on row 45.
                    antrvats.Cells[i + 2, 2].Value = "Այլ նշումներ";
                    antrvats.Cells[i + 3, 2].Value =
                        "______________________________________________________________________";
                    antrvats.Cells[i + 4, 2].Value =
                        "______________________________________________________________________";
                    antrvats.Cells[i + 5, 2].Value =
                        "______________________________________________________________________";
                    antrvats.Cells[i + 6, 2].Value =
                        "______________________________________________________________________";

                    // The attached-documents label is merged across columns B to D and wrapped, so
                    // it fits beside the blank line that starts in column E.
                    antrvats.Cells[i + 8, 2].Value = "Կից փաստաթղթերի ցանկը`";
                    antrvats.Cells[i + 8, 2, i + 8, 4].Merge = true;
                    antrvats.Cells[i + 8, 2, i + 8, 4].Style.WrapText = true;
                    antrvats.Cells[i + 8, 5].Value = "______________________________________";
                    antrvats.Cells[i + 10, 2].Value =
                        "______________________________________________________________________";
                    antrvats.Cells[i + 11, 2].Value =
                        "______________________________________________________________________";

                    // The first signature block is for the head of the unit; the name blank is
                    // merged across columns F to H. Captions one row lower sit under the signature
                    // and name blanks.
                    antrvats.Cells[i + 13, 2].Value = "Շահագործման համար պատասխանատու";
                    antrvats.Cells[i + 14, 2].Value = "ստորաբաժանման ղեկավար`";
                    antrvats.Cells[i + 14, 2, i + 14, 4].Merge = true;
                    antrvats.Cells[i + 14, 3].Style.WrapText = true;
                    antrvats.Cells[i + 14, 6, i + 14, 8].Merge = true;
                    antrvats.Cells[i + 14, 5].Value = "_________________";
                    antrvats.Cells[i + 14, 6].Value = "_______________________________________";
                    antrvats.Cells[i + 15, 5].Value = "ստորագրությունը";
                    antrvats.Cells[i + 15, 7].Value = "անունը, ազգանունը";

                    // Another unit's employee signs here. This label starts in column A and is
                    // merged to D, so it lines up with the labels of the two blocks that follow.
                    antrvats.Cells[i + 17, 2].Value = "Այլ կառուցվածքային";
                    antrvats.Cells[i + 18, 1].Value = "ստորաբաժանման աշխատակից`";
                    antrvats.Cells[i + 18, 1, i + 18, 4].Merge = true;

                    antrvats.Cells[i + 19, 3].Value = "    _______";
                    antrvats.Cells[i + 19, 4].Value = "    ________________    ";
                    antrvats.Cells[i + 19, 5].Value = "    __________________";
                    antrvats.Cells[i + 20, 2].Value = "           պաշտոնը";
                    antrvats.Cells[i + 20, 4].Value = "ստորագրությունը";
                    antrvats.Cells[i + 20, 5].Value = "անունը,     ազգանունը";


                    // The receiver's block puts the position, signature and name blanks in columns
                    // C to E, with captions on the next row.
                    antrvats.Cells[i + 22, 1].Value = "Ընդունող`";
                    antrvats.Cells[i + 22, 1, i + 22, 2].Merge = true;

                    antrvats.Cells[i + 22, 3].Value = "__________";
                    antrvats.Cells[i + 22, 4].Value = "    __________";
                    antrvats.Cells[i + 22, 5].Value = "__________________";

                    antrvats.Cells[i + 23, 2].Value = "           պաշտոնը";
                    antrvats.Cells[i + 23, 4].Value = "ստորագրությունը";
                    antrvats.Cells[i + 23, 5].Value = "անունը,     ազգանունը";

                    // The handover block repeats the receiver's layout three rows further down. It
                    // is the last content on the sheet.
                    antrvats.Cells[i + 25, 1].Value = "Հանձնող`";
                    antrvats.Cells[i + 25, 1, i + 25, 2].Merge = true;

                    antrvats.Cells[i + 25, 3].Value = "_________";
                    antrvats.Cells[i + 25, 4].Value = "    __________";
                    antrvats.Cells[i + 25, 5].Value = "_________________";

                    antrvats.Cells[i + 26, 2].Value = "           պաշտոնը";
                    antrvats.Cells[i + 26, 4].Value = "ստորագրությունը";
                    antrvats.Cells[i + 26, 5].Value = "անունը, ազգանունը";
                    #endregion

                    // Save writes the package to excelFile, and the second Save writes it there
                    // again.
                    pak.Save();

                    pak.Save();

                }
            }
        }
    }
}
