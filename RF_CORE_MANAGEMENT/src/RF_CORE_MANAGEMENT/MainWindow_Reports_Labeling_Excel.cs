/*
 * Builds the labeling progress report: figures computed over the in-memory list of individual
 * objects, and an Excel workbook with one summary sheet plus six detail sheets that each filter
 * the same list. The export click first calls LabelReportProgessCalculate so the shared
 * GM.gm.LabelingReportProgress and tag totals match the current objects, then writes those figures
 * to the summary sheet. Each detail sheet loads its filtered rows below a title, and
 * TranslateHeader then replaces the generated header row. The same progress calculation also runs
 * alone from its own button, and a separate handler dispatches printed reports by the clicked
 * button's Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;
using System.IO;
using Microsoft.Win32;
using System.Windows.Media;
using RFCommon;
using System.Runtime.Serialization;
using System.Reflection;
using System.Windows.Threading;
using System.Management;
using System.Windows.Media.TextFormatting;
using RF_CORE_MANAGEMENT.Properties;
using OfficeOpenXml;
using OfficeOpenXml.Table;


namespace RF_CORE_MANAGEMENT
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Exports the labeling report to one .xlsx file chosen by the user; nothing is written if
        /// the save dialog is cancelled.
        /// </summary>
        private void ReportLabelingToExcelInOneFile_Click(object sender, RoutedEventArgs e)
        {
            // Runs before any sheet is written so the percentages and tag totals on the summary
            // sheet describe the objects as they are now, not as of the last calculation.
            LabelReportProgessCalculate();

            // Default file name in the user's Personal folder, stamped to the second so repeated
            // exports do not collide.
            FileInfo excelFile = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Labeling_Results_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".xlsx");
            var saveDialog = new System.Windows.Forms.SaveFileDialog() { FileName = excelFile.FullName };
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                excelFile = new FileInfo(saveDialog.FileName);
                // An existing file is cleared of read-only and deleted so the package starts from
                // an empty workbook instead of opening the old one and adding sheets beside it.
                if (excelFile.Exists)
                {
                    excelFile.IsReadOnly = false;
                    excelFile.Delete();
                }

                // Columns of every detail sheet: the public properties of IndividualObject marked
                // with DataMember, in ascending DataMember Order. TranslateHeader and the fixed
                // column formats below address columns by position, so this order decides which
                // property lands under each translated heading.
                var excelProps =
                typeof(RFCommon.IndividualObject).GetProperties()
                .Where(property => Attribute.IsDefined(property, typeof(DataMemberAttribute)))
                .OrderBy(property => ((DataMemberAttribute)property.GetCustomAttributes(typeof(DataMemberAttribute), false).Single()).Order);

                // EPPlus from version 5 throws when an ExcelPackage is created before
                using (ExcelPackage excel = new ExcelPackage(excelFile))
                {

                    // Every sheet takes its name from a different resource key; Excel needs names
                    // unique within a workbook, so these resource strings must all differ.
                    var summarysheet = excel.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_REPORTS_LABELING") as string);
                    // The title uses month-first order and a 12-hour hour, unlike the day-first
                    // format applied to column F of the detail sheets.
                    summarysheet.Cells[1, 1].Value =
                        $"{Application.Current.TryFindResource("C_REPORTS_LABELING") as string}  {DateTime.Now.ToString("MM-dd-yyyy hh:mm")}";

                    summarysheet.Cells[1, 1].Style.Font.Bold = true;
                    summarysheet.Cells[1, 1].Style.Font.Size = 16;
                    // Statistics header
                    summarysheet.Cells[3, 1].Value = Application.Current.TryFindResource("C_TAGS") as string;
                    // The three tag totals were set by LabelReportProgessCalculate just above; the
                    // emoji only mark the tag kind in the cell text.
                    summarysheet.Cells[3, 2].Value = $"{GM.gm.__TOTAL_EPC_TAGS} 🏷";
                    summarysheet.Cells[3, 3].Value = $"{GM.gm.__TOTAL_BARCODE_TAGS} ⦀";
                    summarysheet.Cells[3, 3].Style.Font.Color.SetColor(System.Drawing.Color.Blue);
                    summarysheet.Cells[3, 4].Value = $"{GM.gm.__TOTAL_MANUAL_TAGS} 🖎";
                    summarysheet.Cells[3, 4].Style.Font.Color.SetColor(System.Drawing.Color.Green);
                    // Ordered summary
                    summarysheet.Cells[4, 1].Value = Application.Current.TryFindResource("C_FULLY_TAGGED") as string;
                    // In the format "0 '%'" the quoted percent sign is literal, so the value is
                    // not multiplied by 100: a stored 40 prints as "40 %".
                    summarysheet.Cells[4, 2].Value = $"{GM.gm.LabelingReportProgress.FullyTaggedPercent:0 '%'}";
                    summarysheet.Cells[5, 1].Value = Application.Current.TryFindResource("C_TAGGED_OR_HAS_PHOTO") as string;
                    summarysheet.Cells[5, 2].Value = $"{GM.gm.LabelingReportProgress.ConsideredTagged:0 '%'}";
                    summarysheet.Cells[6, 1].Value = Application.Current.TryFindResource("C_TAGGED_OR_HAS_PHOTO_OR_MANUALLY_ADDED") as string;
                    summarysheet.Cells[6, 2].Value = $"{GM.gm.LabelingReportProgress.ConsideredTaggedPlusManual:0 '%'}";
                    summarysheet.Cells[7, 1].Value = Application.Current.TryFindResource("C_STILL_NOT_DONE") as string;
                    summarysheet.Cells[7, 2].Value = $"{GM.gm.LabelingReportProgress.Incomplete:0 '%'}";
                    summarysheet.Cells[8, 1].Value = Application.Current.TryFindResource("C_IMPORTED_FROM_EXCEL") as string;
                    // Unlike the other rows this share is computed here as an unrounded double and
                    // rounded only by the format: 3 of 8 objects gives 37.5, shown as "38 %".
                    summarysheet.Cells[8, 2].Value = $"{GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.ObjectCreationSource == ObjectCreationSource.FromExcel).ToList()?.Count() / (double)GM.gm.__OBJECTS_INDIVIDUAL.Count * 100:0 '%'}";
                    summarysheet.Cells[9, 1].Value = Application.Current.TryFindResource("C_ADDED_MANUALLY") as string;
                    // Objects whose creation source is Scanned are the ones this summary and the
                    // Added Manually sheet count as manually added.
                    summarysheet.Cells[9, 2].Value = $"{GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.ObjectCreationSource == ObjectCreationSource.Scanned).ToList()?.Count() / (double)GM.gm.__OBJECTS_INDIVIDUAL.Count * 100:0 '%'}";
                    summarysheet.Cells[10, 1].Value = Application.Current.TryFindResource("C_HAS_PRICE") as string;
                    summarysheet.Cells[10, 2].Value = $"{GM.gm.LabelingReportProgress.HavePrices:0 '%'}";
                    summarysheet.Cells[11, 1].Value = Application.Current.TryFindResource("C_TOTAL_PRICE") as string;
                    // N0 prints the sum with group separators and no decimals in the current
                    // culture, e.g. 1234567.8 as "1,234,568" under en-US.
                    summarysheet.Cells[11, 2].Value = $"{GM.gm.LabelingReportProgress.TotalAmount:N0}";

                    // Autofit the worksheet columns
                    summarysheet.Cells.AutoFitColumns();

                    // FULLY TAGGED REPORT
                    var sheet = excel.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_FULLY_TAGGED") as string);
                    sheet.Cells[1, 1].Value =
                        $"{Application.Current.TryFindResource("C_FULLY_TAGGED") as string}  {DateTime.Now.ToString("MM-dd-yyyy hh:mm")}";
                    sheet.Cells[1, 1].Style.Font.Bold = true;
                    sheet.Cells[1, 1].Style.Font.Size = 16;
                    // Loading at row 2 with headers on puts the generated header in row 2 and data
                    // from row 3, below the title in row 1. The filter is the same one
                    // LabelReportProgessCalculate uses for FullyTaggedPercent.
                    sheet.Cells[2, 1].LoadFromCollection<RFCommon.IndividualObject>(
                       GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.TagsBox.Count > 0)?.ToList(),
                       true,
                       TableStyles.Light10,
                       BindingFlags.Public | BindingFlags.Instance,
                       excelProps.ToArray());

                    // Column F is the sixth DataMember property in Order; this date format only
                    // fits while that column holds a date.
                    sheet.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    sheet.Cells["C:C"].Style.Font.Bold = true;
                    sheet.Cells.AutoFitColumns();
                    // Runs after AutoFitColumns, so column widths were fitted to the property-name
                    // headings rather than the translated ones.
                    TranslateHeader(sheet);


                    // TAGGED OR HAS PHOTO
                    var sheet1 = excel.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_TAGGED_OR_HAS_PHOTO") as string);
                    sheet1.Cells[1, 1].Value =
                        $"{Application.Current.TryFindResource("C_TAGGED_OR_HAS_PHOTO") as string}  {DateTime.Now.ToString("MM-dd-yyyy hh:mm")}";
                    sheet1.Cells[1, 1].Style.Font.Bold = true;
                    sheet1.Cells[1, 1].Style.Font.Size = 16;
                    // Objects with any tag or any photo; the non-short-circuit | gives the same
                    // result as || here because every operand is a plain bool.
                    sheet1.Cells[2, 1].LoadFromCollection<RFCommon.IndividualObject>(
                       GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.TagsBox.Count > 0 | o.PhotoCount > 0)?.ToList(),
                       true,
                       TableStyles.Light10,
                       BindingFlags.Public | BindingFlags.Instance,
                       excelProps.ToArray());

                    sheet1.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    sheet1.Cells["A:A"].Style.Font.Bold = true;
                    sheet1.Cells["C:E"].Style.Font.Bold = true;
                    sheet1.Cells.AutoFitColumns();
                    TranslateHeader(sheet1);


                    // TAGGED OR HAS PHOTO OR MANUALLY ADDED
                    var sheet2 = excel.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_TAGGED_OR_HAS_PHOTO_OR_MANUALLY_ADDED") as string);
                    sheet2.Cells[1, 1].Value =
                        $"{Application.Current.TryFindResource("C_TAGGED_OR_HAS_PHOTO_OR_MANUALLY_ADDED") as string}  {DateTime.Now.ToString("MM-dd-yyyy hh:mm")}";
                    sheet2.Cells[1, 1].Style.Font.Bold = true;
                    sheet2.Cells[1, 1].Style.Font.Size = 16;
                    // Adds manually added (Scanned) objects to the previous filter; it matches
                    // ConsideredTaggedPlusManual in the summary.
                    sheet2.Cells[2, 1].LoadFromCollection<RFCommon.IndividualObject>(
                       GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.TagsBox.Count > 0 | o.PhotoCount > 0 | o.ObjectCreationSource == ObjectCreationSource.Scanned)?.ToList() ?? new List<IndividualObject>(),
                       true,
                       TableStyles.Light11,
                       BindingFlags.Public | BindingFlags.Instance,
                       excelProps.ToArray());

                    sheet2.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    sheet2.Cells["A:A"].Style.Font.Bold = true;
                    sheet2.Cells["C:E"].Style.Font.Bold = true;
                    sheet2.Cells.AutoFitColumns();
                    TranslateHeader(sheet2);


                    // NOT DONE YET
                    var sheet3 = excel.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_STILL_NOT_DONE") as string);
                    sheet3.Cells[1, 1].Value =
                        $"{Application.Current.TryFindResource("C_STILL_NOT_DONE") as string}  {DateTime.Now.ToString("MM-dd-yyyy hh:mm")}";
                    sheet3.Cells[1, 1].Style.Font.Bold = true;
                    sheet3.Cells[1, 1].Style.Font.Size = 16;
                    // Exact complement of the previous sheet's filter, so between them these two
                    // sheets list every object once.
                    sheet3.Cells[2, 1].LoadFromCollection<RFCommon.IndividualObject>(
                       GM.gm.__OBJECTS_INDIVIDUAL.Where(o => !(o.ObjectCreationSource == ObjectCreationSource.Scanned) & o.TagsBox.Count == 0 & o.PhotoCount == 0)?.ToList() ?? new List<IndividualObject>(),
                       true,
                       TableStyles.Light12,
                       BindingFlags.Public | BindingFlags.Instance,
                       excelProps.ToArray());

                    sheet3.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    sheet3.Cells["A:A"].Style.Font.Bold = true;
                    sheet3.Cells["C:E"].Style.Font.Bold = true;
                    sheet3.Cells.AutoFitColumns();
                    TranslateHeader(sheet3);


                    // IMPORTED FROM EXCEL
                    var sheet4 = excel.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_IMPORTED_FROM_EXCEL") as string);
                    sheet4.Cells[1, 1].Value =
                        $"{Application.Current.TryFindResource("C_IMPORTED_FROM_EXCEL") as string}  {DateTime.Now.ToString("MM-dd-yyyy hh:mm")}";
                    sheet4.Cells[1, 1].Style.Font.Bold = true;
                    sheet4.Cells[1, 1].Style.Font.Size = 16;
                    // Same filter as the Imported From Excel row of the summary sheet.
                    sheet4.Cells[2, 1].LoadFromCollection<RFCommon.IndividualObject>(
                       GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.ObjectCreationSource == ObjectCreationSource.FromExcel)?.ToList() ?? new List<IndividualObject>(),
                       true,
                       TableStyles.Light13,
                       BindingFlags.Public | BindingFlags.Instance,
                       excelProps.ToArray());

                    sheet4.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    sheet4.Cells["A:A"].Style.Font.Bold = true;
                    sheet4.Cells["C:E"].Style.Font.Bold = true;
                    sheet4.Cells.AutoFitColumns();
                    TranslateHeader(sheet4);

                    // ADDED MANUALLY
                    var sheet5 = excel.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_ADDED_MANUALLY") as string);
                    sheet5.Cells[1, 1].Value =
                        $"{Application.Current.TryFindResource("C_ADDED_MANUALLY") as string}  {DateTime.Now.ToString("MM-dd-yyyy hh:mm")}";
                    sheet5.Cells[1, 1].Style.Font.Bold = true;
                    sheet5.Cells[1, 1].Style.Font.Size = 16;
                    // Uses the same table style as the previous sheet.
                    sheet5.Cells[2, 1].LoadFromCollection<RFCommon.IndividualObject>(
                       GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.ObjectCreationSource == ObjectCreationSource.Scanned)?.ToList() ?? new List<IndividualObject>(),
                       true,
                       TableStyles.Light13,
                       BindingFlags.Public | BindingFlags.Instance,
                       excelProps.ToArray());

                    sheet5.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    sheet5.Cells["A:A"].Style.Font.Bold = true;
                    sheet5.Cells["C:E"].Style.Font.Bold = true;
                    sheet5.Cells.AutoFitColumns();
                    TranslateHeader(sheet5);
                    // result save
                    excel.Save();
                }

            }
        }

        /// <summary>
        /// Overwrites the 13 header cells of row 2 with localized texts by position; columns past
        /// the 13th keep their property names. It must be called after LoadFromCollection, which
        /// writes the row it replaces.
        /// </summary>
        private void TranslateHeader(ExcelWorksheet sheet)
        {
            sheet.Cells[2, 1].Value = Application.Current.TryFindResource("C_GUYQI_HAMAR") as string;
            sheet.Cells[2, 2].Value = Application.Current.TryFindResource("C_ID_SERIAL") as string;
            sheet.Cells[2, 3].Value = Application.Current.TryFindResource("C_APRANQI_ANVANUMY") as string;
            sheet.Cells[2, 4].Value = Application.Current.TryFindResource("C_GRAND_ZONE") as string;
            sheet.Cells[2, 5].Value = Application.Current.TryFindResource("C_FULL_NAME") as string;
            sheet.Cells[2, 6].Value = Application.Current.TryFindResource("C_GOTI") as string;
            sheet.Cells[2, 7].Value = Application.Current.TryFindResource("C_ZONE_WHERE_FOUND") as string;
            sheet.Cells[2, 8].Value = Application.Current.TryFindResource("C_PHOTOS") as string;
            sheet.Cells[2, 9].Value = Application.Current.TryFindResource("C_COMMENTS") as string;
            sheet.Cells[2, 10].Value = Application.Current.TryFindResource("C_RESPONSIBLE") as string;
            sheet.Cells[2, 11].Value = Application.Current.TryFindResource("C_TAGS") as string;
            sheet.Cells[2, 12].Value = Application.Current.TryFindResource("C_INVENTORY_STATUS") as string;
            sheet.Cells[2, 13].Value = Application.Current.TryFindResource("C_PRICE") as string;
        }

        /// <summary>
        /// Fills GM.gm.LabelingReportProgress and the tag totals from the loaded objects, with the
        /// same filters as the labeling sheets above. Percentages are of all objects, rounded, and
        /// 0 when there are none.
        /// </summary>
        private void LabelReportProgessCalculate()
        {
            // Works on a copy of the list, treating a missing list as empty, so every count below
            // sees the same objects.
            var objects = GM.gm.__OBJECTS_INDIVIDUAL?.ToList() ?? new List<IndividualObject>();
            // Flattens every object's tags; an object with several tags adds each one to the
            // totals.
            var tags = objects.SelectMany(o => o.TagsBox).ToList();
            GM.gm.__TOTAL_EPC_TAGS = tags.Count(t => t.TagType == TagType.Epc);
            // Three barcode kinds are counted together under one barcode total.
            GM.gm.__TOTAL_BARCODE_TAGS = tags.Count(t => t.TagType == TagType.BarcodeUnique || t.TagType == TagType.BarcodeEan || t.TagType == TagType.BarcodeQR);
            GM.gm.__TOTAL_MANUAL_TAGS = tags.Count(t => t.TagType == TagType.Manual);

            // Share of all objects matching a filter, rounded to a whole number with .NET's
            // default to-even rounding: 7 of 12 gives 58.33 → 58, 1 of 8 gives 12.5 → 12. An empty
            // list gives 0 rather than dividing by zero.
            Func<Func<IndividualObject, bool>, int> percent = filter => objects.Count == 0 ? 0 : (int)Math.Round(objects.Count(filter) * 100.0 / objects.Count);
            var progress = GM.gm.LabelingReportProgress;
            progress.FullyTaggedPercent = percent(o => o.TagsBox.Count > 0);
            progress.ConsideredTagged = percent(o => o.TagsBox.Count > 0 | o.PhotoCount > 0);
            progress.ConsideredTaggedPlusManual = percent(o => o.TagsBox.Count > 0 | o.PhotoCount > 0 | o.ObjectCreationSource == ObjectCreationSource.Scanned);
            // Complement of ConsideredTaggedPlusManual, so with at least one object the two
            // rounded values add up to 100.
            progress.Incomplete = percent(o => !(o.ObjectCreationSource == ObjectCreationSource.Scanned) & o.TagsBox.Count == 0 & o.PhotoCount == 0);
            progress.HavePrices = percent(o => o.Price > 0);
            // Sum of all prices, including objects without one, which add their own Price value.
            progress.TotalAmount = objects.Sum(o => o.Price);
        }

        /// <summary>
        /// Recomputes the shared progress figures without exporting anything.
        /// </summary>
        private void Report_LabelingProgress_Click(object sender, RoutedEventArgs e)
        {
            LabelReportProgessCalculate();
        }

        /// <summary>
        /// The printed reports of the Output tab; the button's Tag names the PrintDocuments report.
        /// </summary>
        private void PrintReport_Click(object sender, RoutedEventArgs e)
        {
            // A sender that is not a FrameworkElement, or a Tag that matches no case, does
            // nothing.
            switch ((sender as FrameworkElement)?.Tag as string)
            {
                case "printAllReport": PrintDocuments.printAllReport(); break;
                case "printAllDifProfReport": PrintDocuments.printAllDifProfReport(); break;
                case "printAllZoneAttachReport": PrintDocuments.printAllZoneAttachReport(); break;
                case "PrintCampaignOrder": PrintDocuments.PrintCampaignOrder(); break;
                case "printAllByObjectFamily": PrintDocuments.printAllByObjectFamily(); break;
            }
        }
    }
}
