using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using RFCommon;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ToastNotifications;



namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Writes five workbooks to the Personal folder once the save dialog returns OK; cancelling
        /// writes nothing. Each worksheet name comes from a resource key, so every key used below
        /// must resolve to a string, or the sheet cannot be added.
        /// </summary>
        private void ReportStatusToExcel4(object sender, RoutedEventArgs e)
        {
            // Status IDs to be filtered per worksheet as listed
            var found = new int?[] { 1, 2, 3, 4, 5 };
            // Items are matched on InventoryStatus.ID. An ID outside these three lists, or a null
            // ID, appears in none of the three ID-filtered workbooks.
            var foundNotInPlace = new int?[] { 6, 7, 8 };
            var missing = new int?[] { 9, 10 };

            // Get properties of IndividualObject based on DataMemberAttribute's order
            var headers = typeof(IndividualObject).GetProperties()
                .Where(property => Attribute.IsDefined(property, typeof(DataMemberAttribute)))
                .OrderBy(property => ((DataMemberAttribute)property.GetCustomAttributes(typeof(DataMemberAttribute), false).Single()).Order);

            // Shared prefix for all five files. Each section appends its own suffix, such as
            // "-ALL.xlsx" or "-MISSING.xlsx".
            var exportFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Inventory_Results_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");

            var all_info = new FileInfo(exportFilePath + "-ALL.xlsx");
            // The dialog opens pre-filled with the ALL workbook's path.
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog { FileName = all_info.FullName };

            var result = saveFileDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen name is the ALL workbook; the other four files share its prefix.
                all_info = new FileInfo(saveFileDialog.FileName);
                exportFilePath = Path.Combine(all_info.DirectoryName, Path.GetFileNameWithoutExtension(all_info.Name));
                if (exportFilePath.EndsWith("-ALL")) exportFilePath = exportFilePath.Substring(0, exportFilePath.Length - 4);
                // Save ALL WORKSHEET
                if (all_info.Exists)
                {
                    // Delete throws on a read-only file, so the flag is cleared first. The old
                    // file must go because ExcelPackage opens an existing file, and adding a
                    // worksheet whose name is already there would fail.
                    all_info.IsReadOnly = false;
                    all_info.Delete();
                }


                #region ALL

                // All Info
                using (var package1 = new OfficeOpenXml.ExcelPackage(all_info))
                {
                    // Worksheet name to use is taken from dictionary defined in resources
                    var worksheet1 = package1.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_ALL") as string);

                    // The table starts at A1. With headers printed, the first item lands on row 2.
                    var cell1 = worksheet1.Cells[1, 1];

                    // Only properties marked with DataMember are exported, in their Order. The
                    // column letters below assume this order puts the two dates in D and E and the
                    // code in C; reordering the attributes moves the formatting onto other
                    // columns.
                    cell1.LoadFromCollection<IndividualObject>(
                        GM.gm.__OBJECTS_INDIVIDUAL // all items
                        ,
                        true, // Print Headers
                        OfficeOpenXml.Table.TableStyles.Light10,
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
                        headers.ToArray()
                        );
                    // Formatting covers whole columns, so it reaches every data row whatever the
                    // item count.
                    worksheet1.Cells["D:E"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheet1.Cells["C:C"].Style.Font.Bold = true;
                    // AutoFit runs last so the widths reflect the date format and the bold font.
                    worksheet1.Cells.AutoFitColumns();

                    // Nothing reaches disk until Save. An exception before this leaves no ALL
                    // file, because any earlier one was already deleted.
                    package1.Save();
                }
                #endregion

                #region Found
                // Same steps as ALL, on a subset. Keep the header array and the column formatting
                // identical across the five sections so the workbooks line up.
                var found_info = new FileInfo(exportFilePath + "-FOUND.xlsx");
                // Save WORKSHEET FOR EACH INVENTORY STATUS (FOUND)
                if (found_info.Exists)
                {
                    found_info.IsReadOnly = false;
                    found_info.Delete();
                }

                // Found info
                using (var package2 = new OfficeOpenXml.ExcelPackage(found_info))
                {
                    // Worksheet name to use is taken from dictionary defined in resources
                    var worksheet2 = package2.Workbook.Worksheets.Add(Application.Current.TryFindResource("FoundInPlace") as string);

                    var cell2 = worksheet2.Cells[1, 1];

                    // An item without an InventoryStatus (not inventoried yet) has a null ID
                    // and lands in none of the three ID-filtered workbooks.
                    cell2.LoadFromCollection<IndividualObject>
                        (
                        GM.gm.__OBJECTS_INDIVIDUAL.Where(o => found.Contains(o.InventoryStatus?.ID))?.ToList() ?? new List<IndividualObject>() // items with status id as per found array 
                        ,
                        true, // Print Headers
                        OfficeOpenXml.Table.TableStyles.Light11,
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
                        headers.ToArray()
                        );
                    worksheet2.Cells["D:E"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheet2.Cells["C:C"].Style.Font.Bold = true;
                    worksheet2.Cells.AutoFitColumns();

                    package2.Save();
                }
                #endregion

                #region FoundNotInPlace
                var foundNotInPlace_info = new FileInfo(exportFilePath + "-FOUND_BUT_NOT_IN_PLACE.xlsx");
                // Save WORKSHEET FOR EACH INVENTORY STATUS (FOUND NOT IN PLACE)
                if (foundNotInPlace_info.Exists)
                {
                    foundNotInPlace_info.IsReadOnly = false;
                    foundNotInPlace_info.Delete();
                }

                // Found not in place info
                using (var package3 = new OfficeOpenXml.ExcelPackage(foundNotInPlace_info))
                {
                    // Worksheet name to use is taken from dictionary defined in resources
                    var worksheet3 = package3.Workbook.Worksheets.Add(Application.Current.TryFindResource("FoundNotInPlace") as string);

                    var cell3 = worksheet3.Cells[1, 1];

                    cell3.LoadFromCollection<IndividualObject>
                        (
                            GM.gm.__OBJECTS_INDIVIDUAL
                                .Where(o => foundNotInPlace.Contains(o.InventoryStatus?.ID))?.ToList() ?? new List<IndividualObject>() // items with status id as per foundNotInPlace array 
                        ,
                        true, // Print Headers
                        OfficeOpenXml.Table.TableStyles.Light12,
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
                        headers.ToArray()
                        );
                    worksheet3.Cells["D:E"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheet3.Cells["C:C"].Style.Font.Bold = true;
                    worksheet3.Cells.AutoFitColumns();

                    package3.Save();
                }
                #endregion

                #region Missing
                var missing_info = new FileInfo(exportFilePath + "-MISSING.xlsx");
                // Save WORKSHEET FOR EACH INVENTORY STATUS (Missing)
                if (missing_info.Exists)
                {
                    missing_info.IsReadOnly = false;
                    missing_info.Delete();
                }

                // Missing info
                using (var package4 = new OfficeOpenXml.ExcelPackage(missing_info))
                {
                    // Worksheet name to use is taken from dictionary defined in resources
                    var worksheet4 = package4.Workbook.Worksheets.Add(Application.Current.TryFindResource("Missing") as string);

                    var cell4 = worksheet4.Cells[1, 1];

                    cell4.LoadFromCollection<IndividualObject>
                        (
                            GM.gm.__OBJECTS_INDIVIDUAL
                                .Where(o => missing.Contains(o.InventoryStatus?.ID))?.ToList() ?? new List<IndividualObject>() // items with status id as per missing array 
                        ,
                        true, // Print Headers
                        OfficeOpenXml.Table.TableStyles.Light13,
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
                        headers.ToArray()
                        );
                    worksheet4.Cells["D:E"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheet4.Cells["C:C"].Style.Font.Bold = true;
                    worksheet4.Cells.AutoFitColumns();

                    package4.Save();
                }
                #endregion

                #region Undefined
                var undefined_info = new FileInfo(exportFilePath + "-UNDEFINED.xlsx");
                // Save WORKSHEET FOR EACH INVENTORY STATUS (Undefined)
                if (undefined_info.Exists)
                {
                    undefined_info.IsReadOnly = false;
                    undefined_info.Delete();
                }

                // Undefined info
                using (var package5 = new OfficeOpenXml.ExcelPackage(undefined_info))
                {
                    // Worksheet name to use is taken from dictionary defined in resources
                    var worksheet5 = package5.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_UNDEFINED") as string);

                    var cell5 = worksheet5.Cells[1, 1];

                    // This group is chosen by the Status enum rather than an ID list, so it never
                    // touches InventoryStatus. An item selected here may also match one of the ID
                    // lists; nothing excludes it.
                    cell5.LoadFromCollection<IndividualObject>
                        (
                            GM.gm.__OBJECTS_INDIVIDUAL
                                .Where(o => o.Status == StatusOfInventory.NotDefined)?.ToList() ?? new List<IndividualObject>() // undefined items 
                        ,
                        true, // Print Headers
                        OfficeOpenXml.Table.TableStyles.Light8,
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
                        headers.ToArray()
                        );
                    worksheet5.Cells["D:E"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheet5.Cells["C:C"].Style.Font.Bold = true;
                    worksheet5.Cells.AutoFitColumns();

                    package5.Save();
                }
                #endregion
            }
        }
    }
}
