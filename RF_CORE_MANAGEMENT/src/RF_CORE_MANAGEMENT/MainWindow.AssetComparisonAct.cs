/*
 * Exports an inventory comparison statement for the selected campaign to an Excel file using
 * EPPlus. The method first gathers individual objects from the shared GM.gm state, narrowed to the
 * current zone's children when a zone is set. It then stops with a toast if no campaign is chosen,
 * or asks for a save path. It builds a fixed form header, then writes one numbered row for each
 * object that has an inventory ID and is either a shortage (not found) or a surplus (created by an
 * inventory scan). Signature blocks are placed a fixed distance below the last data row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RFCommon;
using System.Windows.Media;
using TetrFramework;
using System.Linq;
using System.IO;
using System.Deployment.Application;
using System.Xml.XPath;
using OfficeOpenXml;
using OfficeOpenXml.Style;
namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Click handler that reads its input only from GM.gm, not from sender or e. Nothing is
        /// written unless a campaign is selected and the save dialog returns OK.
        /// </summary>
        private void AssetInvComparisonToExcel(object sender, RoutedEventArgs e)
        {
            List<IndividualObject> individualObjects;

            // With a zone selected, keeps objects whose IDZone is in All_Zone_Children_ID; a null
            // IDZone is tested as 0 via GetValueOrDefault. With no zone (0 or below) every
            // individual object is taken. ToList takes a snapshot, so later changes to the source
            // collection do not affect this export.
            if (GM.gm.ProcessIDZone > 0)
            {
                // Get individual objects in the current zone
                individualObjects = GM.gm.__OBJECTS_INDIVIDUAL
                    .Where(o => GM.gm.All_Zone_Children_ID.Contains(o.IDZone.GetValueOrDefault()))
                    .ToList();
            }
            else
            {
                individualObjects = GM.gm.__OBJECTS_INDIVIDUAL.ToList();
            }
            // The object list is built before this check, but nothing is shown or written when no
            // campaign is selected; the orange toast is the only result.
            if (GM.gm.ProcessIDCampaign <= 0)
            {
                var alert = new RFAlert();
                alert.MessageResource = "C_NO_CAMPAIGN_SELECTED";
                alert.Color = ColorEnum.Orange;
                GM.gm.OnToast(alert);
                return;
            }
            // Yields null when no campaign matches ProcessIDCampaign; the concatenation below then
            // treats it as empty, so the proposed name would start with "_".
            var campaignName = GM.gm.__CAMPAIGNS.FirstOrDefault(o => o.ID == GM.gm.ProcessIDCampaign)?.CampaignName;
            // The default path is in the user's Personal folder: campaign name, localized title, a
            // fixed literal and a timestamp to the minute. Two exports in the same minute
            // therefore propose the same name. A missing resource makes the title part empty.
            FileInfo existingFile = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + campaignName + "_" + $"{Application.Current.TryFindResource("C_ASSET_INVENTORY_COMPARISON") as string}" + "_Արժեք_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm") + ".xlsx");
            // A WinForms dialog is used from WPF; FileName pre-fills the default path so the user
            // can just accept it.
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog { FileName = existingFile.FullName };
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Only the path the user confirmed is used from here on; the default FileInfo is
                // replaced.
                existingFile = new FileInfo(saveFileDialog.FileName);
                // An existing file is removed so the package starts from an empty workbook. EPPlus
                // would otherwise load the old contents, and the Add below could collide with an
                // existing sheet of the same name.
                if (existingFile.Exists)
                {
                    // The read-only flag is cleared first because deleting a read-only file
                    // throws.
                    existingFile.IsReadOnly = false;
                    existingFile.Delete();

                }
                // The package writes nothing until Save at the end; disposing it releases the file
                // either way.
                using (ExcelPackage excelPackage = new ExcelPackage(existingFile))
                {
                    // The sheet name comes from a resource lookup; all rows and cells below are
                    // placed by fixed addresses on this one sheet.
                    ExcelWorksheet sheet = excelPackage.Workbook.Worksheets.Add($"{Application.Current.TryFindResource("C_ALL") as string}");

                    // Rows 1 to 22 are a static form header: label text, merged ranges and
                    // centring only, with no data from the objects. Each label is merged across a
                    // span and centred on the span's first cell.
                    sheet.Cells["I1"].Value = "Հավելված 16";
                    sheet.Cells["A2"].Value = "«Պետական գույքի գույքագրման և";
                    sheet.Cells["A2:D2"].Merge = true;
                    sheet.Cells["A2"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["A3"].Value = "գնահատման գործակալություն» պետական ոչ";
                    sheet.Cells["A3:E3"].Merge = true;
                    sheet.Cells["A3"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["A4"].Value = "առևտրային կազմակերպություն";
                    sheet.Cells["A4:D4"].Merge = true;
                    sheet.Cells["A4"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["A6:D6"].Merge = true;
                    sheet.Cells["A6"].Value = "________________________________________________________________________";
                    sheet.Cells["A6"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["A7:D7"].Merge = true;
                    sheet.Cells["A7"].Value = "(կազմակերպության անվանումը)";
                    sheet.Cells["A7"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["B9"].Value = "Հիմնական միջոցների գույքագրման արդյունքների համեմատական տեղեկագիր N-----";
                    sheet.Cells["B9:J9"].Merge = true;
                    sheet.Cells["B9"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["B9"].Style.Font.Bold = true;
                    sheet.Cells["A13"].Value = "Կառուցվածքային միավոր";
                    sheet.Cells["A13:C13"].Merge = true;
                    sheet.Cells["A13"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["D13"].Value = "________________________________________________________________________";
                    sheet.Cells["D13:J13"].Merge = true;
                    sheet.Cells["D14"].Value = "(արտադրամաս, տեղամաս, պահեստ և ալյն )";
                    sheet.Cells["D14:J14"].Merge = true;
                    sheet.Cells["D14"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["A16"].Value = "Գույքագրման անցկացման հիմքը";
                    sheet.Cells["A16:D16"].Merge = true;
                    sheet.Cells["A16"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["E16"].Value = "________________________________________________________________________";
                    sheet.Cells["E16:J16"].Merge = true;
                    sheet.Cells["A17"].Value = "(համար և ամսաթիվ)";
                    sheet.Cells["A17:C17"].Merge = true;
                    sheet.Cells["A17"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["E17"].Value = "(հրաման,որոշում,կարգադրություն)";
                    sheet.Cells["E17:J17"].Merge = true;
                    sheet.Cells["E17"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["A19"].Value = "Գույքագրումն սկսելու ամսաթիվը";
                    sheet.Cells["A19:D19"].Merge = true;
                    sheet.Cells["A19"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["E19"].Value = "________________________________________________________________________";
                    sheet.Cells["E19:J19"].Merge = true;
                    sheet.Cells["A22"].Value = "Գույքագրումն ավարտելու ամսաթիվը";
                    sheet.Cells["A22:D22"].Merge = true;
                    sheet.Cells["A22"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["E22"].Value = "________________________________________________________________________";
                    sheet.Cells["E22:J22"].Merge = true;

                    // Rows 28 to 30 form a three-level table header. Columns A to C each span rows
                    // 28–29. D28:F28 groups the three number kinds labelled in D30–F30. G28:J28
                    // groups the results, split in row 29 into G–H and I–J, each with quantity and
                    // value sub-columns in row 30.
                    sheet.Cells["A28"].Value = "Հ/Հ";
                    sheet.Cells["A28"].Style.WrapText = true;
                    sheet.Cells["A28"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["A28:A29"].Merge = true;
                    sheet.Cells["B28"].Value = "Օբյեկտի անվանումը և համառոտ բնութագիրը";
                    sheet.Cells["B28"].Style.WrapText = true;
                    sheet.Cells["B28"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["B28:B29"].Merge = true;
                    sheet.Cells["C28"].Value = "Թողարկման (կառուցման) տարին";
                    sheet.Cells["C28"].Style.WrapText = true;
                    sheet.Cells["C28"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["C28:C29"].Merge = true;
                    sheet.Cells["D28"].Value = "Համարը";
                    sheet.Cells["D28"].Style.WrapText = true;
                    sheet.Cells["D28"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["D28"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                    sheet.Cells["D28:F28"].Merge = true;
                    sheet.Cells["G28"].Value = "Գույքագրման արդյունքները";
                    sheet.Cells["G28"].Style.WrapText = true;
                    sheet.Cells["G28"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["G28"].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                    sheet.Cells["G28:J28"].Merge = true;
                    sheet.Cells["G29"].Value = "ավելցուկ";
                    sheet.Cells["G29"].Style.WrapText = true;
                    sheet.Cells["G29"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["G29:H29"].Merge = true;
                    sheet.Cells["I29"].Value = "պակասորդ";
                    sheet.Cells["I29"].Style.WrapText = true;
                    sheet.Cells["I29"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["I29:J29"].Merge = true;
                    sheet.Cells["D30"].Value = "գույքային";
                    sheet.Cells["D30"].Style.WrapText = true;
                    sheet.Cells["D30"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["E30"].Value = "գործարա - նային";
                    sheet.Cells["E30"].Style.WrapText = true;
                    sheet.Cells["E30"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["F30"].Value = "անձնա - գրային";
                    sheet.Cells["F30"].Style.WrapText = true;
                    sheet.Cells["F30"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["G30"].Value = "քանակը";
                    sheet.Cells["G30"].Style.WrapText = true;
                    sheet.Cells["G30"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["H30"].Value = "արժեքը (դրամ)";
                    sheet.Cells["H30"].Style.WrapText = true;
                    sheet.Cells["H30"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["I30"].Value = "քանակը";
                    sheet.Cells["I30"].Style.WrapText = true;
                    sheet.Cells["I30"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    sheet.Cells["J30"].Value = "արժեքը (դրամ)";
                    sheet.Cells["J30"].Style.WrapText = true;
                    sheet.Cells["J30"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    // Borders are laid over the header ranges in sequence. EPPlus applies each
                    // side to every cell in a range, so later settings overwrite earlier ones
                    // where ranges overlap.
                    sheet.Cells["A28:J28"].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["A28:J28"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["A28:J28"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["A28:J28"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.None;
                    sheet.Cells["A29:J29"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["A29:J29"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["A30:C30"].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.None;
                    sheet.Cells["A30:C30"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["A30:C30"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["A30:C30"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["D30:J30"].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["D30:J30"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["D30:J30"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["D30:J30"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["G29:J29"].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["G29:J29"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["G29:J29"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["G29:J29"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    // Removes the left and right lines that the A29:J29 settings above put on the
                    // empty D29:F29 cells, which sit under the merged D28:F28 group.
                    sheet.Cells["D29:F29"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.None;
                    sheet.Cells["D29:F29"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.None;
                    sheet.Cells["G29:J29"].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["G29:J29"].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["G29:J29"].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    sheet.Cells["G29:J29"].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;

                    // i is the sheet row for the next data line, starting just below the header. j
                    // is the sequence number shown in column A and counts only rows that are kept.
                    int i = 31;
                    int j = 1;
                    foreach (IndividualObject indObject in individualObjects)
                    {
                        // Objects without an inventory ID never produce a row and do not advance i
                        // or j.
                        if (!string.IsNullOrEmpty(indObject.IDInventory))
                        {
                            // The row is filled before deciding whether to keep it; a row that
                            // does not qualify is deleted below and its index reused.
                            sheet.Cells[i, 1].Value = j; sheet.Cells[i, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                            sheet.Cells[i, 2].Value = indObject.ObjectFamilyName;
                            sheet.Cells[i, 4].Value = indObject.IDInventory;
                            // These widths are reset on every kept or discarded row. AutoFit is
                            // immediately overridden, so the columns always end up at widths 14
                            // and 5.
                            ExcelColumn inventoryColumn = sheet.Column(4);
                            inventoryColumn.AutoFit();
                            inventoryColumn.Width = 14;
                            ExcelColumn missingColumn = sheet.Column(9);
                            missingColumn.AutoFit();
                            missingColumn.Width = 5;
                            sheet.Cells[i, 2].Style.WrapText = true;
                            // Shortage means a status exists and IsConsideredFound is false; an
                            // object with no status is never treated as missing.
                            bool isMissing = indObject.InventoryStatus != null && indObject.InventoryStatus.IsConsideredFound == false;
                            // Surplus means the object was created by a new inventory scan,
                            // whatever its status.
                            bool isNew = indObject.ObjectCreationSource == ObjectCreationSource.InventoryScanNew;
                            // A row that is neither is deleted so the next object overwrites the
                            // same row. Example: objects A (missing), B (neither), C (new) give A
                            // at row 31 with number 1. B is written to row 32 and deleted, then C
                            // lands in row 32 with number 2, leaving i at 33.
                            if (!isMissing && !isNew)
                            {
                                sheet.DeleteRow(i, 1);
                                continue;
                            }
                            if (isMissing) { sheet.Cells[i, 9].Value = $"{1}"; }
                            if (isNew) { sheet.Cells[i, 7].Value = $"{1}"; }
                            i += 1;
                            j += 1;
                        }
                        else { sheet.Cells[i, 2].Value = ""; }
                    }
                    // Borders are drawn only if at least one data row was kept (i is 32 or more)
                    // and the last kept row lies within the sheet's used range.
                    if (i >= 32 && i - 1 <= sheet.Dimension.End.Row)
                    {
                        // Setting all four sides on every cell of rows 31 to i−1, columns A to J,
                        // produces a full grid around the data.
                        sheet.Cells[31, 1, i - 1, 10].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        sheet.Cells[31, 1, i - 1, 10].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        sheet.Cells[31, 1, i - 1, 10].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        sheet.Cells[31, 1, i - 1, 10].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                    }

                    // The footer is placed relative to i, the first free row after the data.
                    // Example: with i = 33 the accountant line is row 37, its captions row 38, the
                    // agreement text row 42, the responsible-person line row 43 and its captions
                    // row 44. With no data rows, i stays 31 and the footer starts at row 35.
                    sheet.Cells[$"A{i + 4}"].Value = "Հաշվապահ";
                    sheet.Cells[$"A{i + 4}:B{i + 4}"].Merge = true;
                    sheet.Cells[$"A{i + 4}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    sheet.Cells[$"C{i + 4}"].Value = "_________________";
                    sheet.Cells[$"C{i + 4}:F{i + 4}"].Merge = true;
                    sheet.Cells[$"C{i + 4}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    // Captions sit one row under their signature and name lines and use the same
                    // merged spans, so they line up underneath.
                    sheet.Cells[$"C{i + 5}"].Value = "(ստորագրություն)";
                    sheet.Cells[$"C{i + 5}:F{i + 5}"].Merge = true;
                    sheet.Cells[$"C{i + 5}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    sheet.Cells[$"G{i + 4}"].Value = "_________________________";
                    sheet.Cells[$"G{i + 4}:I{i + 4}"].Merge = true;
                    sheet.Cells[$"G{i + 4}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    sheet.Cells[$"G{i + 5}"].Value = "(ա.ա.)";
                    sheet.Cells[$"G{i + 5}:I{i + 5}"].Merge = true;
                    sheet.Cells[$"G{i + 5}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;


                    // A second signature block starts five rows below the first, again offset from
                    // i so it follows the table however many rows were kept.
                    sheet.Cells[$"A{i + 9}"].Value = "Գույքագրման արդյունքների հետ համաձայն եմ՝";
                    sheet.Cells[$"A{i + 9}:E{i + 9}"].Merge = true;
                    sheet.Cells[$"A{i + 9}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    sheet.Cells[$"A{i + 10}"].Value = "նյութական պատասխանատու անձ";
                    sheet.Cells[$"A{i + 10}:D{i + 10}"].Merge = true;
                    sheet.Cells[$"A{i + 10}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    // Signature and name lines for the responsible person sit in the row under the
                    // label, in spans E–F and H–I. Their captions follow in the next row with the
                    // same spans.
                    sheet.Cells[$"E{i + 10}"].Value = "_________________";
                    sheet.Cells[$"E{i + 10}:F{i + 10}"].Merge = true;
                    sheet.Cells[$"E{i + 10}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    sheet.Cells[$"H{i + 10}"].Value = "_________________________";
                    sheet.Cells[$"H{i + 10}:I{i + 10}"].Merge = true;
                    sheet.Cells[$"H{i + 10}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    sheet.Cells[$"E{i + 11}"].Value = "(ստորագրություն)";
                    sheet.Cells[$"E{i + 11}:F{i + 11}"].Merge = true;
                    sheet.Cells[$"E{i + 11}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;

                    sheet.Cells[$"H{i + 11}"].Value = "(ա.ա.)";
                    sheet.Cells[$"H{i + 11}:I{i + 11}"].Merge = true;
                    sheet.Cells[$"H{i + 11}"].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    // Writes the workbook to the path chosen in the dialog; until this call
                    // nothing from the sheet exists on disk.
                    excelPackage.Save();
                }
            }
        }
    }
}
