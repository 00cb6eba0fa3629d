/*
 * Builds an Excel acceptance act for the responsible person currently selected in GM.gm. The act
 * lists each object family that has at least one individual object assigned to that person, with
 * how many, and has no price column. The handler first checks that a responsible is selected. It
 * then proposes a file name in the user's Documents folder and lets the user pick the final path
 * in a save dialog. Into a new EPPlus package it writes a fixed header block, a bordered
 * three-column table of families starting at row 39, and a signature footer placed relative to the
 * table's last row.
 */
using OfficeOpenXml;
using RFCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using TetrFramework;
using Application = System.Windows.Application;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using Window = System.Windows.Window;


namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region ACTIONS
        //PROCESSING
        #region ACT BY ONE Responsible
        #region Act From Database By One Responsible To Excel By Object Family

        private void ActForOneResponsibleToExcelByObjectFamilyWithoutPrise(object sender, RoutedEventArgs e)
        {
            #region 1 Validation If Responsible Is Not Selected
            // An ID of zero or below means no responsible has been chosen, so nothing can be
            // filtered and the export stops here.
            if (GM.gm.ProcessIDResponsible <= 0)
            {
                // The message is given as a resource key, not literal text, so the toast shows it
                // in the current UI language.
                GM.gm.OnToast(new RFAlert() { MessageResource = "C_NO_RESPONSIBLE_SELECTED", Color = ColorEnum.Red });
                ((ComboBox)CBX_ASSIGN_RESP).IsDropDownOpen = true;
                // Opening the responsible drop-down points the user straight at the missing choice
                // before the handler returns.
                return;
            }
            #endregion
            // If no responsible matches the ID, this is null. String concatenation then treats it
            // as empty, so the proposed file name simply starts with the separator.
            string ResponsibleName = GM.gm.__RESPONSIBLES.FirstOrDefault(r => r.ID == GM.gm.ProcessIDResponsible)?.Name;
            // The proposed path is the user's Documents folder plus the responsible's name, a
            // fixed tag and a timestamp in the given pattern. It is only a suggestion, because the
            // dialog below may replace it.
            System.IO.FileInfo newFile = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + ResponsibleName + "_By_ObjFam_Act_" + DateTime.Now.ToString("yyyy-MM-dd-HH-ss") + ".xlsx");
            SaveFileDialog sv = new SaveFileDialog();
            sv.FileName = newFile.FullName;
            // If the user cancels or closes the dialog, no file is touched and no workbook is
            // built.
            if (sv.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                newFile = new FileInfo(sv.FileName);
                // EPPlus opens an existing file as a workbook instead of starting empty. Removing
                // it first means the sheet and the table name added below never collide with ones
                // already in the file.
                if (newFile.Exists)
                {
                    // File deletion fails on a read-only file, so the flag is cleared before
                    // deleting.
                    newFile.IsReadOnly = false;
                    newFile.Delete();
                }
                var orderedProperties = typeof(ObjectFamily).GetProperties()
                         .Where(property => Attribute.IsDefined(property, typeof(DataMemberAttribute)))
                         .OrderBy(property => ((DataMemberAttribute)property.GetCustomAttributes(typeof(DataMemberAttribute), false).Single()).Order);
                string CampName = GM.gm.__CAMPAIGNS.FirstOrDefault(o => o.ID == GM.gm.ProcessIDCampaign)?.CampaignName;
                // The package is disposed at the end of the using block, which releases the file
                // stream after the saves.
                using (ExcelPackage excelPacakage = new ExcelPackage(newFile))
                {
                    // The single worksheet takes its name from the application's resource
                    // dictionary, so the tab label follows the UI language.
                    ExcelWorksheet excelWorksheet = excelPacakage.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_ALL") as string);
                    excelWorksheet.Column(1).Width = 5;
                    // Day, month and year are formatted separately from the current clock. This
                    // lets them be placed in different cells and padded with spaces on the printed
                    // form.
                    string day = DateTime.Now.ToString("dd");
                    string days = "«    " + day + "    »";
                    string month = DateTime.Now.ToString("MM");
                    if (month == null) month = "";
                    string year = DateTime.Now.ToString("yy") + " թ";

                    #region Excel Template Creator

                    #region 1 Upper Site
                    // Rows 1 to 3 form the approval block in the top right. Each value sits in
                    // column C and is merged across C to E so the right alignment lines up with
                    // the right edge of the form.
                    excelWorksheet.Cells["C1"].Value = "Հաստատում եմ     ";
                    excelWorksheet.Cells["C1"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                    excelWorksheet.Cells["C1:E1"].Merge = true;
                    // The company name is stored as a multi-language XML list. It is flattened to
                    // a string and the entry for GM.Lang is extracted. When that entry is empty,
                    // an underline is written as a blank to be filled in by hand.
                    excelWorksheet.Cells["C2"].Value = string.IsNullOrEmpty(PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang)) ? "________________     " : PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang) + "     ";
                    excelWorksheet.Cells["C2"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                    excelWorksheet.Cells["C2:E2"].Merge = true;
                    excelWorksheet.Cells["C2"].Style.Font.Bold = true;
                    excelWorksheet.Cells["C2"].Style.Font.UnderLine = true;
                    excelWorksheet.Cells["C3:E3"].Merge = true;
                    // The date line is composed of the day in guillemets, the two-digit month and
                    // the two-digit year with a suffix, each separated by spaces.
                    excelWorksheet.Cells["C3"].Value = $"{days}    {month}    {year}     ";
                    excelWorksheet.Cells["C3"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                    excelWorksheet.Cells["C6"].Value = "ՇԱՀԱԳՈՐԾՎՈՂ ԵՎ ՇԱՀԱԳՈՐԾՄԱՆ ՀԱՄԱՐ ՄԱՏՉԵԼԻ ՀԻՄՆԱԿԱՆ";
                    excelWorksheet.Cells["C6"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    excelWorksheet.Cells["C7"].Value = "ՄԻՋՈՑՆԵՐԻ";
                    excelWorksheet.Cells["C7"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    // The act title row spreads the date over three cells: day text in C9, month
                    // in D9, year in E9.
                    excelWorksheet.Cells["C9"].Value = $"ԸՆԴՈՒՆՄԱՆ ԱԿՏ N _____                  {days}";
                    excelWorksheet.Cells["C9"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                    excelWorksheet.Cells["C9"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                    excelWorksheet.Cells["D9"].Value = $"{month}";
                    excelWorksheet.Cells["D9"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    excelWorksheet.Cells["E9"].Value = $"{year}";
                    excelWorksheet.Cells["C11"].Value = "Շահագործվող և շահագործման համար մատչելի հիմնական միջոցների";
                    excelWorksheet.Cells["C12"].Value = "գտնվելու ստորաբաժանման";
                    excelWorksheet.Cells["B14"].Value = "ա. անվանումը   __________________________________________________";
                    // Merging B and C gives the long label and underline room to print without
                    // being cut by column C's width.
                    excelWorksheet.Cells["B14:C14"].Merge = true;
                    excelWorksheet.Cells["B18"].Value = "բ․ հասցեն            __________________________________________________";
                    excelWorksheet.Cells["B18:C18"].Merge = true;
                    excelWorksheet.Cells["B14"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                    excelWorksheet.Cells["B18"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                    excelWorksheet.Cells["B21"].Value = "Հանձնող  (հանձնաժողով     /   պատասխանատու    անձ)  _____________________";
                    excelWorksheet.Cells["B22"].Value = "__________________________________________________________________________";
                    excelWorksheet.Cells["B26"].Value = "Հանձնման համար հիմք հանդիսացող  ներքին  իրավական ակտ ______________";
                    excelWorksheet.Cells["B27"].Value = "___________________________________________________________________________";
                    excelWorksheet.Cells["B31"].Value = "Ընդունող նյութական պատասխանատու անձի";
                    excelWorksheet.Cells["C33"].Value = "ԱԱՀ";
                    excelWorksheet.Cells["C33"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    excelWorksheet.Cells["C33"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Top;
                    excelWorksheet.Cells["C33"].Style.Font.Size = 6;
                    // This is the same lookup as the file name. Here a missing responsible falls
                    // back to an empty cell instead of null.
                    excelWorksheet.Cells["C32"].Value = GM.gm.__RESPONSIBLES.FirstOrDefault(r => r.ID == GM.gm.ProcessIDResponsible)?.Name ?? "";
                    excelWorksheet.Cells["C32"].Style.Font.Bold = true;
                    excelWorksheet.Cells["C32"].Style.Font.UnderLine = true;
                    excelWorksheet.Cells["C32"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    excelWorksheet.Cells["B34"].Value = "________________________________________________________________________";
                    excelWorksheet.Cells["C35"].Value = "պաշտոն";
                    excelWorksheet.Cells["C35"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    excelWorksheet.Cells["C35"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Top;
                    excelWorksheet.Cells["C35"].Style.Font.Size = 6;
                    #endregion
                    #region 2 Range Individual Site
                    // The family table header starts at row 39, column B. Its three columns are B
                    // for the running number, C for the family name and D for the quantity.
                    int individualsRow = 39;
                    int individualsCol = 2;
                    excelWorksheet.Cells[individualsRow, individualsCol + 0].Value = "N";
                    excelWorksheet.Cells[individualsRow, individualsCol + 1].Value = $"Անուն ապրանք";
                    excelWorksheet.Cells[individualsRow, individualsCol + 1].Style.WrapText = true;
                    excelWorksheet.Cells[individualsRow, individualsCol + 1].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                    excelWorksheet.Cells[individualsRow, individualsCol + 2].Value = $"Քանակ";
                    excelWorksheet.Cells[individualsRow, individualsCol + 2].Style.WrapText = true;
                    excelWorksheet.Cells[individualsRow, individualsCol + 2].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                    // Column C is widened to 65 for family names, while the number and quantity
                    // columns stay narrow at 5.
                    excelWorksheet.Column(individualsCol + 0).Width = 5;
                    excelWorksheet.Column(individualsCol + 1).Width = 65;
                    excelWorksheet.Column(individualsCol + 2).Width = 5;
                    // Only families with at least one individual object assigned to the selected
                    // responsible are listed. As a result, every quantity written below is at
                    // least 1.
                    IEnumerable<ObjectFamily> familiesOfResponsible = GM.gm.__OBJECT_FAMILIES
                     .Where(o => o.IndividualObjects.Count(io => io.IDResponsible == GM.gm.ProcessIDResponsible) > 0);
                    // Data rows begin right under the header. After the loop, iterationRow points
                    // one past the last written row. For example, with three families, rows 40 to
                    // 42 are filled and iterationRow ends at 43.
                    int iterationRow = individualsRow + 1;
                    int iterationNumber = 1;
                    foreach (var family in familiesOfResponsible)
                    {
                        excelWorksheet.Cells[iterationRow, individualsCol + 0].Value = iterationNumber;
                        excelWorksheet.Cells[iterationRow, individualsCol + 1].Value = family.ObjectFamilyName;
                        excelWorksheet.Cells[iterationRow, individualsCol + 1].Style.WrapText = true;
                        // The quantity counts only this responsible's objects within the family.
                        // For example, a family of 5 objects of which 3 are assigned here shows 3.
                        excelWorksheet.Cells[iterationRow, individualsCol + 2].Value = family.IndividualObjects.Count(io => io.IDResponsible == GM.gm.ProcessIDResponsible);
                        for (int i = individualsCol; i <= individualsCol + 6; i++)
                        {
                            excelWorksheet.Cells[iterationRow, i].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                        }
                        iterationNumber++;
                        iterationRow++;
                    }
                    // The range runs from the header to the last data row across columns B to D,
                    // for example B39:D42 for three families. With no families it covers the
                    // header row alone.
                    var individualsRange = excelWorksheet.Cells[individualsRow, individualsCol, iterationRow - 1, individualsCol + 2];
                    // The range is registered as an Excel table. The table style is then cleared,
                    // so the thin borders set next are the only visible grid.
                    var individualsTable = excelWorksheet.Tables.Add(individualsRange, "IndividualsTable");
                    individualsTable.TableStyle = OfficeOpenXml.Table.TableStyles.None;
                    individualsRange.Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    individualsRange.Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    individualsRange.Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    individualsRange.Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                    #endregion
                    #region 3 Buttom Site
                    // Every footer row is an offset from iterationRow, so the notes, attachments
                    // and signature lines always follow the table whatever its length. With three
                    // families, the notes label lands on row 45.
                    excelWorksheet.Cells[iterationRow + 2, 2].Value = "Այլ նշումներ";
                    excelWorksheet.Cells[iterationRow + 3, 2].Value = "______________________________________________________________________";
                    excelWorksheet.Cells[iterationRow + 4, 2].Value = "______________________________________________________________________";
                    excelWorksheet.Cells[iterationRow + 5, 2].Value = "______________________________________________________________________";
                    excelWorksheet.Cells[iterationRow + 6, 2].Value = "______________________________________________________________________";
                    excelWorksheet.Cells[iterationRow + 8, 2].Value = "Կից փաստաթղթերի ցանկը` ______________________________________";
                    // Merging B to D with wrapping lets the attachments label and its underline
                    // wrap inside the table width instead of spilling over.
                    excelWorksheet.Cells[iterationRow + 8, 2, iterationRow + 8, 4].Merge = true;
                    excelWorksheet.Cells[iterationRow + 8, 2, iterationRow + 8, 4].Style.WrapText = true;
                    excelWorksheet.Cells[iterationRow + 10, 2].Value = "______________________________________________________________________";
                    excelWorksheet.Cells[iterationRow + 11, 2].Value = "______________________________________________________________________";
                    excelWorksheet.Cells[iterationRow + 13, 2].Value = "Շահագործման համար պատասխանատու";
                    excelWorksheet.Cells[iterationRow + 14, 2, iterationRow + 14, 4].Merge = true;
                    excelWorksheet.Cells[iterationRow + 14, 2].Value = "ստորաբաժանման ղեկավար`     _________________   _______________________________________";
                    excelWorksheet.Cells[iterationRow + 15, 2, iterationRow + 15, 4].Merge = true;
                    // The leading spaces push the small captions under the matching blanks of the
                    // line above. They only align while the merged width and font stay as set.
                    excelWorksheet.Cells[iterationRow + 15, 2].Value = $"                                                                ստորագրությունը                անունը, ազգանունը";
                    excelWorksheet.Cells[iterationRow + 17, 2].Value = $"Այլ կառուցվածքային";
                    // This line starts in column A and is merged A to D, one column further left
                    // than the surrounding footer lines.
                    excelWorksheet.Cells[iterationRow + 18, 1].Value = "ստորաբաժանման աշխատակից`       _______     ________________    __________________";
                    excelWorksheet.Cells[iterationRow + 18, 1, iterationRow + 18, 4].Merge = true;
                    excelWorksheet.Cells[iterationRow + 19, 2, iterationRow + 19, 4].Merge = true;
                    excelWorksheet.Cells[iterationRow + 19, 2].Value = "                                                          պաշտոնը    ստորագրությունը    անունը,  ազգանունը";
                    // The receiving and handing-over signature rows put the label in merged A–B
                    // and the blanks in C. The caption row under each names the position,
                    // signature and name fields.
                    excelWorksheet.Cells[iterationRow + 22, 1].Value = "Ընդունող`";
                    excelWorksheet.Cells[iterationRow + 22, 1, iterationRow + 22, 2].Merge = true;
                    excelWorksheet.Cells[iterationRow + 22, 3].Value = "__________    __________   __________________";
                    excelWorksheet.Cells[iterationRow + 23, 2].Value = "           պաշտոնը   ստորագրությունը   անունը,  ազգանունը";
                    excelWorksheet.Cells[iterationRow + 25, 1].Value = "Հանձնող`";
                    excelWorksheet.Cells[iterationRow + 25, 1, iterationRow + 25, 2].Merge = true;
                    excelWorksheet.Cells[iterationRow + 25, 3].Value = "__________    __________   __________________";
                    excelWorksheet.Cells[iterationRow + 26, 2].Value = "           պաշտոնը   ստորագրությունը   անունը,  ազգանունը";
                    excelPacakage.Save();
                    #endregion
                    #endregion
                    // Writing the package to the chosen FileInfo path creates the .xlsx file on
                    // disk.
                    excelPacakage.Save();
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
