/*
 * Builds and saves an Excel acceptance-act form for the responsible person selected in
 * GM.gm.ProcessIDResponsible. The table has one row per object family that holds at least one
 * individual object assigned to that person. The handler stops with a red toast if no one is
 * selected. Otherwise it asks for a destination through a WinForms save dialog, removes any file
 * already there, and fills a single EPPlus worksheet with fixed header cells, a bordered table
 * whose header is row 39, and a signature block placed relative to the first row after the table.
 * Nothing is written unless the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using RFCommon;
using TetrFramework;
namespace RF_CORE_MANAGEMENT
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Click handler for the by-family act export. It reads the selected responsible ID, the
        /// responsibles list, the object families and the company info from GM.gm, and writes them
        /// into a new workbook at a path the user picks.
        /// </summary>
        private void ActForOneResponsibleToExcelByObjectFamily(object sender, RoutedEventArgs e)
        {
            // An ID of zero or below means no responsible is selected, so there is nothing to
            // export.
            if (GM.gm.ProcessIDResponsible <= 0)
            {
                RFAlert toast = new RFAlert()
                {
                    MessageResource = "C_NO_RESPONSIBLE_SELECTED",
                    Color = ColorEnum.Red
                };
                GM.gm.OnToast(toast);
                // Opens the responsible combo box so the user can pick someone right after the
                // toast.
                CBX_ASSIGN_RESP.IsDropDownOpen = true;

                return;
            }
            // Null when no responsible in __RESPONSIBLES has the selected ID; string concatenation
            // then adds nothing for it, so the suggested file name just starts with
            // "_By_ObjFam_Act_".
            string responsibleName = GM.gm.__RESPONSIBLES.FirstOrDefault(r => r.ID == GM.gm.ProcessIDResponsible)?.Name;
            // Suggested default path in the user's Personal folder, built from the responsible's
            // name and a timestamp; the user can change it in the dialog.
            FileInfo excelFileInfo = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + responsibleName + "_By_ObjFam_Act_" + DateTime.Now.ToString("yyyy-MM-dd-HH-ss") + ".xlsx");
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog1.FileName = excelFileInfo.FullName;
            // Any result other than OK, such as Cancel, leaves the method without creating a file.
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // From here on the path the user chose replaces the suggested one.
                excelFileInfo = new FileInfo(saveFileDialog1.FileName);
                // The read-only flag is cleared first because deleting a read-only file fails.
                // Deleting it means the package below starts from an empty workbook instead of
                // loading the old file's sheets.
                if (excelFileInfo.Exists)
                {
                    excelFileInfo.IsReadOnly = false;
                    excelFileInfo.Delete();
                }
                using (ExcelPackage excelPackage = new ExcelPackage(excelFileInfo))
                {

                    // The sheet name comes from the WPF application resource "C_ALL"; the cast
                    // gives null if that resource is missing or is not a string.
                    ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_ALL") as string);
                    worksheet.Column(1).Width = 5;
                    // Day, month and two-digit year are written separately into columns F, G and H
                    // on rows 3 and 9, with a suffix appended to the year.
                    string day = DateTime.Now.ToString("dd");
                    string day1 = "«    " + day + "    »";
                    string month = $"{DateTime.Now.ToString("MM")}" ?? "";
                    string year = $"{DateTime.Now.ToString("yy")} թ";
                    worksheet.Cells["G1"].Value = "Հաստատում եմ";
                    // The company name is resolved for the current GM.Lang through the
                    // PrintTemplates helpers. When that yields null or empty, a blank underline is
                    // printed instead.
                    worksheet.Cells["G2"].Value = String.IsNullOrEmpty(PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang)) ? "________________" : PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang);
                    worksheet.Cells["G2"].Style.Font.Bold = true;
                    worksheet.Cells["G2"].Style.Font.UnderLine = true;
                    worksheet.Cells["F3"].Value = day1;
                    worksheet.Cells["F3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    // Only the last assignment takes effect, so F3 ends up left-aligned.
                    worksheet.Cells["F3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                    worksheet.Cells["G3"].Value = month;
                    worksheet.Cells["G3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    worksheet.Cells["H3"].Value = year;
                    worksheet.Cells["C6"].Value = "ՇԱՀԱԳՈՐԾՎՈՂ ԵՎ ՇԱՀԱԳՈՐԾՄԱՆ ՀԱՄԱՐ ՄԱՏՉԵԼԻ ՀԻՄՆԱԿԱՆ";
                    worksheet.Cells["D7"].Value = "ՄԻՋՈՑՆԵՐԻ";
                    worksheet.Cells["D7"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    worksheet.Cells["D9"].Value = "ԸՆԴՈՒՆՄԱՆ ԱԿՏ N _____";
                    worksheet.Cells["D9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    worksheet.Cells["F9"].Value = day1;
                    worksheet.Cells["F9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    // As with F3, the later assignment wins and F9 ends up left-aligned.
                    worksheet.Cells["F9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                    worksheet.Cells["G9"].Value = month;
                    worksheet.Cells["G9"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    worksheet.Cells["H9"].Value = year;
                    worksheet.Cells["C11"].Value = "Շահագործվող և շահագործման համար մատչելի հիմնական միջոցների";
                    worksheet.Cells["B12"].Value = "գտնվելու ստորաբաժանման";
                    worksheet.Cells["B14"].Value = "ա. անվանումը";
                    // Merging B14:C14 lets the label span two columns; its text stays in B14, the
                    // top-left cell.
                    worksheet.Cells["B14:C14"].Merge = true;
                    worksheet.Cells["D14"].Value = "__________________________________________________";
                    worksheet.Cells["B18"].Value = "բ․ հասցեն";
                    worksheet.Cells["B18:C18"].Merge = true;
                    worksheet.Cells["B14"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    worksheet.Cells["B18"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    worksheet.Cells["D18"].Value = "__________________________________________________";
                    worksheet.Cells["B21"].Value = "Հանձնող  (հանձնաժողով     /   պատասխանատու    անձ) _________________";
                    worksheet.Cells["B22"].Value = "______________________________________________________________________";
                    worksheet.Cells["B25"].Value = "Հանձնման  համար  հիմք  հանդիսացող  ներքին  իրավական  ակտ  _______";
                    worksheet.Cells["B27"].Value = "______________________________________________________________________";
                    worksheet.Cells["B31"].Value = "Ընդունող նյութական պատասխանատու անձի";
                    worksheet.Cells["F32"].Value = "ԱԱՀ";
                    worksheet.Cells["F32"].Style.Font.Size = 6;
                    worksheet.Cells["F32"].Style.VerticalAlignment = ExcelVerticalAlignment.Bottom;
                    worksheet.Cells["F32"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    // Repeats the lookup used for the file name; the leading spaces indent the
                    // name. If the ID has no match, only the spaces are written.
                    worksheet.Cells["F31"].Value = $"    " + GM.gm.__RESPONSIBLES.FirstOrDefault(r => r.ID == GM.gm.ProcessIDResponsible)?.Name;
                    worksheet.Cells["F31"].Style.Font.Bold = true;
                    worksheet.Cells["F31"].Style.Font.UnderLine = true;
                    worksheet.Cells["B33"].Value = "______________________________________________________________________";
                    worksheet.Cells["D34"].Value = "պաշտոն";
                    worksheet.Cells["D34:E34"].Merge = true;
                    worksheet.Cells["D34"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    worksheet.Cells["D34"].Style.VerticalAlignment = ExcelVerticalAlignment.Bottom;
                    worksheet.Cells["D34"].Style.Font.Size = 6;
                    // The table header goes on row 39, starting at column 2 (B). It spans seven
                    // columns, B through H, and every offset below is relative to these two
                    // values.
                    int indexOfTableRow = 39;
                    int indexOfColumn = 2;
                    worksheet.Cells[indexOfTableRow, indexOfColumn].Value = "N";
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 1].Value = "Անուն ապրանք";
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 1].Style.WrapText = true;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 2].Value = "Քանակ";
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 2].Style.WrapText = true;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 2].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 3].Value = "Թողարկման տարեթիվը";
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 3].Style.WrapText = true;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 3].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 4].Value = "Գինը";
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 4].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 5].Value = "Թողարկման տարեթիվը (2)";
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 5].Style.WrapText = true;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 5].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 6].Value = "Օգտակար ծառայության ժամկետ";
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 6].Style.WrapText = true;
                    worksheet.Cells[indexOfTableRow, indexOfColumn + 6].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    // Only columns B to F get explicit widths; G and H keep the sheet default.
                    worksheet.Column(indexOfColumn).Width = 5;
                    worksheet.Column(indexOfColumn + 1).Width = 25;
                    worksheet.Column(indexOfColumn + 2).Width = 5;
                    worksheet.Column(indexOfColumn + 3).Width = 8;
                    worksheet.Column(indexOfColumn + 4).Width = 20;

                    // Keeps only families that have at least one individual object whose
                    // IDResponsible equals the selected ID, so no row ever shows a zero count.
                    IEnumerable<ObjectFamily> objectFamilies = GM.gm.__OBJECT_FAMILIES.Where(o => o.IndividualObjects.Count(io => io.IDResponsible == GM.gm.ProcessIDResponsible) > 0);
                    // Data rows start just below the header, and the row number in column B counts
                    // from 1. With three matching families, rows 40–42 are filled and numbered
                    // 1–3.
                    int rowIndex = indexOfTableRow + 1;
                    int itemInTblCount = 1;
                    foreach (ObjectFamily o in objectFamilies)
                    {

                        worksheet.Cells[rowIndex, indexOfColumn].Value = itemInTblCount;
                        worksheet.Cells[rowIndex, indexOfColumn + 1].Value = o.ObjectFamilyName;
                        worksheet.Cells[rowIndex, indexOfColumn + 1].Style.WrapText = true;
                        // The count in column D uses the same filter as the family selection.
                        // Column E (the year column) is left empty.
                        worksheet.Cells[rowIndex, indexOfColumn + 2].Value = o.IndividualObjects.Count(io => io.IDResponsible == GM.gm.ProcessIDResponsible);
                        // Column F gets the total Price of the matching objects, formatted with
                        // "N" in the current culture plus a currency suffix. In en-US a total of
                        // 1500 becomes "1,500.00" followed by the suffix. The value is stored as
                        // text, not as a number.
                        worksheet.Cells[rowIndex, indexOfColumn + 4].Value = o.IndividualObjects.Where(io => io.IDResponsible == GM.gm.ProcessIDResponsible).Sum(io => io.Price).ToString("N") + "Դ";
                        // Centers all seven cells of the row, including the empty ones, so that
                        // values typed in later are aligned too.
                        for (int i = indexOfColumn; i <= indexOfColumn + 6; i++)
                        {
                            worksheet.Cells[rowIndex, i].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        }

                        itemInTblCount++;
                        rowIndex++;
                    }
                    // After the loop, rowIndex is the first row below the data, so the range runs
                    // from the header row to the last data row. With no matching families it
                    // covers only the header row 39.
                    ExcelRange tableRange = worksheet.Cells[indexOfTableRow, indexOfColumn, rowIndex - 1, indexOfColumn + 6];
                    // The table name is fixed; this is safe because the method creates exactly one
                    // table in a new workbook.
                    var tbl = worksheet.Tables.Add(tableRange, "IndividualsTable");
                    // The built-in table style is switched off and plain thin borders are applied
                    // to the whole range instead.
                    tbl.TableStyle = OfficeOpenXml.Table.TableStyles.None;
                    {
                        tableRange.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        tableRange.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                        tableRange.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                        tableRange.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    }
                    // The footer is placed by offsets from rowIndex so it always follows the
                    // table. With three families rowIndex is 43, so this label lands on row 45 and
                    // the last signature line on row 69.
                    worksheet.Cells[rowIndex + 2, 2].Value = "Այլ նշումներ";
                    worksheet.Cells[rowIndex + 3, 2].Value = "______________________________________________________________________";
                    worksheet.Cells[rowIndex + 4, 2].Value = "______________________________________________________________________";
                    worksheet.Cells[rowIndex + 5, 2].Value = "______________________________________________________________________";
                    worksheet.Cells[rowIndex + 6, 2].Value = "______________________________________________________________________";
                    // Merges B:D on this row so the label can wrap across three columns.
                    worksheet.Cells[rowIndex + 8, 2].Value = "Կից փաստաթղթերի ցանկը`"; worksheet.Cells[rowIndex + 8, 2, rowIndex + 8, 4].Merge = true;
                    worksheet.Cells[rowIndex + 8, 2, rowIndex + 8, 4].Style.WrapText = true;
                    worksheet.Cells[rowIndex + 8, 5].Value = "______________________________________";
                    worksheet.Cells[rowIndex + 10, 2].Value = "______________________________________________________________________";
                    worksheet.Cells[rowIndex + 11, 2].Value = "______________________________________________________________________";
                    worksheet.Cells[rowIndex + 13, 2].Value = "Շահագործման համար պատասխանատու";
                    // The label is merged over B:D and the name line over F:H. Style set on the
                    // merged range below goes through C, the middle cell of the B:D merge.
                    worksheet.Cells[rowIndex + 14, 2].Value = "ստորաբաժանման ղեկավար`"; worksheet.Cells[rowIndex + 14, 2, rowIndex + 14, 4].Merge = true;
                    worksheet.Cells[rowIndex + 14, 3].Style.WrapText = true;
                    worksheet.Cells[rowIndex + 14, 6, rowIndex + 14, 8].Merge = true;
                    worksheet.Cells[rowIndex + 14, 5].Value = "_________________";
                    worksheet.Cells[rowIndex + 14, 6].Value = "_______________________________________"; worksheet.Cells[rowIndex + 15, 5].Value = "ստորագրությունը"; worksheet.Cells[rowIndex + 15, 7].Value = "անունը, ազգանունը";
                    worksheet.Cells[rowIndex + 17, 2].Value = "Այլ կառուցվածքային";
                    // This row and the two signer rows below start at column A, unlike the rest of
                    // the form, which starts at B.
                    worksheet.Cells[rowIndex + 18, 1].Value = "ստորաբաժանման աշխատակից`"; worksheet.Cells[rowIndex + 18, 1, rowIndex + 18, 4].Merge = true;
                    worksheet.Cells[rowIndex + 19, 3].Value = "    _______";
                    worksheet.Cells[rowIndex + 19, 4].Value = "    ________________    ";
                    worksheet.Cells[rowIndex + 19, 6].Value = "    __________________";
                    worksheet.Cells[rowIndex + 20, 2].Value = "           պաշտոնը";
                    worksheet.Cells[rowIndex + 20, 4].Value = "ստորագրությունը";
                    worksheet.Cells[rowIndex + 20, 4].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    worksheet.Cells[rowIndex + 20, 6].Value = "անունը,     ազգանունը";
                    // Each signer block puts underscore blanks in C, D and F on one row, and
                    // captions in B, D and F on the row below.
                    worksheet.Cells[rowIndex + 22, 1].Value = "Ընդունող`"; worksheet.Cells[rowIndex + 22, 1, rowIndex + 22, 2].Merge = true;
                    worksheet.Cells[rowIndex + 22, 3].Value = "__________";
                    worksheet.Cells[rowIndex + 22, 4].Value = "    __________";
                    worksheet.Cells[rowIndex + 22, 6].Value = "__________________";
                    worksheet.Cells[rowIndex + 23, 2].Value = "           պաշտոնը";
                    worksheet.Cells[rowIndex + 23, 4].Value = "ստորագրությունը";
                    worksheet.Cells[rowIndex + 23, 4].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    worksheet.Cells[rowIndex + 23, 6].Value = "անունը,     ազգանունը";
                    worksheet.Cells[rowIndex + 25, 1].Value = "Հանձնող`"; worksheet.Cells[rowIndex + 25, 1, rowIndex + 25, 2].Merge = true;
                    worksheet.Cells[rowIndex + 25, 3].Value = "_________";
                    worksheet.Cells[rowIndex + 25, 4].Value = "    __________";
                    worksheet.Cells[rowIndex + 25, 6].Value = "_________________";
                    worksheet.Cells[rowIndex + 26, 2].Value = "           պաշտոնը";
                    worksheet.Cells[rowIndex + 26, 4].Value = "ստորագրությունը";
                    worksheet.Cells[rowIndex + 26, 4].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    worksheet.Cells[rowIndex + 26, 6].Value = "անունը, ազգանունը";
                    // Writes the workbook to the file chosen in the dialog. The package is
                    // disposed when the using block ends.
                    excelPackage.Save();
                    excelPackage.Save();
                }
            }
        }
    }
}
