/*
 * Exports the in-memory list of individual objects to an Excel workbook chosen through a save
 * dialog, using EPPlus. The workbook has five sheets: every object, then objects grouped by
 * inventory status ID into found in place, found not in place and missing, then objects whose
 * Status is NotDefined. Each sheet gets a localized title with a timestamp, the current campaign
 * name, and a table whose columns are the DataMember-marked properties of IndividualObject in
 * their declared Order. Sheet names and titles come from application resources, and the object and
 * campaign lists come from the shared GM.gm state.
 */
using Microsoft.Win32;
using OfficeOpenXml;
using RFCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Input;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Position;
using static RFCommon.GM;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DateTime = System.DateTime;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Orientation = System.Windows.Controls.Orientation;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace RF_CORE_MANAGEMENT
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Click handler that builds and saves the report. If the dialog is cancelled, nothing is
        /// written.
        /// </summary>
        private void ReportStatusToExcel1(object sender, RoutedEventArgs e)
        {
            // These status ID sets decide which sheet a row lands on, e.g. an object whose
            // InventoryStatus.ID is 7 appears on the found-not-in-place sheet as well as the all
            // sheet.
            int?[] inventoryFoundIDs = new int?[] { 1, 2, 3, 4, 5 };
            int?[] inventoryFoundNotInPlaceIDs = new int?[] { 6, 7, 8 };
            int?[] inventoryMissingIDs = new int?[] { 9, 10 };

            // The default file name goes in the user's Documents folder and includes a timestamp
            // down to the second, so repeated exports suggest distinct names.
            FileInfo excelFile = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Inventory_Results_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".xlsx");
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = excelFile.FullName;
            if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                excelFile = new FileInfo(dlg.FileName);
                // EPPlus opens an existing file given to ExcelPackage instead of starting empty.
                // Deleting it first, after clearing read-only so Delete can succeed, makes the
                // package start from a blank workbook, and adding the sheets does not hit existing
                // names.
                if(excelFile.Exists)
                {
                    excelFile.IsReadOnly = false;
                    excelFile.Delete();
                }

                // Passing this ordered array to LoadFromCollection limits the columns to
                // DataMember properties and fixes their order. The column letters used below (C
                // bold, F as date) therefore refer to the third and sixth properties by Order.
                IOrderedEnumerable<PropertyInfo> propertiesDataMember = typeof(IndividualObject).GetProperties()
                        .Where(property => Attribute.IsDefined(property, typeof(DataMemberAttribute)))
                        .OrderBy(property => ((DataMemberAttribute)property.GetCustomAttributes(typeof(DataMemberAttribute), false).Single()).Order);


                // Falls back to "---" when no campaign matches ProcessIDCampaign or its name is
                // null.
                string campaignName = GM.gm.__CAMPAIGNS.FirstOrDefault(o => o.ID == GM.gm.ProcessIDCampaign)?.CampaignName ?? "---";

                using(ExcelPackage package = new ExcelPackage(excelFile))
                {
                    ExcelWorksheet worksheetAll = package.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_ALL") as string);
                    // Row 1 holds the title with the export time, and cell G1 holds the campaign
                    // name. The table starts below them.
                    worksheetAll.Cells[1, 1].Value = (Application.Current.TryFindResource("C_ALL") as string) + "  " + DateTime.Now.ToString("MM-dd-yyyy hh:mm");
                    worksheetAll.Cells[1, 7].Value = campaignName;
                    worksheetAll.Cells[1, 1].Style.Font.Bold = true;
                    worksheetAll.Cells[1, 1].Style.Font.Size = 16;
                    // With the header flag set, the table headers sit in row 2 and the data starts
                    // in row 3.
                    worksheetAll.Cells[2,1].LoadFromCollection(GM.gm.__OBJECTS_INDIVIDUAL,true, OfficeOpenXml.Table.TableStyles.Light9, BindingFlags.Instance | BindingFlags.Public, propertiesDataMember.ToArray());
                    worksheetAll.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheetAll.Cells["C:C"].Style.Font.Bold = true;
                    // Runs after the formats are set, so the column widths fit the formatted dates
                    // and bold text.
                    worksheetAll.Cells.AutoFitColumns();
                    // Called after loading, once the header row exists on the sheet.
                    TranslateHeader(worksheetAll);

                    ExcelWorksheet worksheetInPlace = package.Workbook.Worksheets.Add(Application.Current.TryFindResource("FoundInPlace") as string);
                    worksheetInPlace.Cells[1, 1].Value = (Application.Current.TryFindResource("FoundInPlace") as string) + "  " + DateTime.Now.ToString("MM-dd-yyyy hh:mm");
                    worksheetInPlace.Cells[1, 7].Value = campaignName;
                    worksheetInPlace.Cells[1, 1].Style.Font.Bold = true;
                    worksheetInPlace.Cells[1, 1].Style.Font.Size = 16;
                    // An object with no InventoryStatus is mapped to ID 0, which is in none of the
                    // three ID sets. Such objects show up only on the all sheet, and on the
                    // undefined sheet if their Status is NotDefined.
                    worksheetInPlace.Cells[2,1].LoadFromCollection(GM.gm.__OBJECTS_INDIVIDUAL.Where(o => inventoryFoundIDs.Contains(o.InventoryStatus ==null?(byte)0: o.InventoryStatus.ID)).ToList() ?? new List<IndividualObject>(),true, OfficeOpenXml.Table.TableStyles.Light10, BindingFlags.Instance | BindingFlags.Public, propertiesDataMember.ToArray());
                    worksheetInPlace.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheetInPlace.Cells["C:C"].Style.Font.Bold = true;
                    worksheetInPlace.Cells.AutoFitColumns();
                    TranslateHeader(worksheetInPlace);

                    ExcelWorksheet worksheetFoundNotInPlace = package.Workbook.Worksheets.Add(Application.Current.TryFindResource("FoundNotInPlace") as string);
                    worksheetFoundNotInPlace.Cells[1, 1].Value = (Application.Current.TryFindResource("FoundNotInPlace") as string) + "  " + DateTime.Now.ToString("MM-dd-yyyy hh:mm");
                    worksheetFoundNotInPlace.Cells[1, 7].Value = campaignName;
                    worksheetFoundNotInPlace.Cells[1, 1].Style.Font.Bold = true;
                    worksheetFoundNotInPlace.Cells[1, 1].Style.Font.Size = 16;
                    // Same layout as the in-place sheet, filtered by the not-in-place ID set and
                    // given a different table style.
                    worksheetFoundNotInPlace.Cells[2,1].LoadFromCollection(GM.gm.__OBJECTS_INDIVIDUAL.Where(o => inventoryFoundNotInPlaceIDs.Contains(o.InventoryStatus == null ? (byte)0 : o.InventoryStatus.ID)).ToList() ?? new List<IndividualObject>(),true, OfficeOpenXml.Table.TableStyles.Light11, BindingFlags.Instance | BindingFlags.Public, propertiesDataMember.ToArray());
                    worksheetFoundNotInPlace.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheetFoundNotInPlace.Cells["C:C"].Style.Font.Bold = true;
                    worksheetFoundNotInPlace.Cells.AutoFitColumns();
                    TranslateHeader(worksheetFoundNotInPlace);

                    ExcelWorksheet worksheetMissing = package.Workbook.Worksheets.Add(Application.Current.TryFindResource("Missing") as string);
                    worksheetMissing.Cells[1, 1].Value = (Application.Current.TryFindResource("Missing") as string) + "  " + DateTime.Now.ToString("MM-dd-yyyy hh:mm");
                    worksheetMissing.Cells[1, 7].Value = campaignName;
                    worksheetMissing.Cells[1, 1].Style.Font.Bold = true;
                    worksheetMissing.Cells[1, 1].Style.Font.Size = 16;
                    // Same layout again, filtered by the missing ID set.
                    worksheetMissing.Cells[2,1].LoadFromCollection(GM.gm.__OBJECTS_INDIVIDUAL.Where(o => inventoryMissingIDs.Contains(o.InventoryStatus == null ? (byte)0 : o.InventoryStatus.ID)).ToList() ?? new List<IndividualObject>(),true, OfficeOpenXml.Table.TableStyles.Light12, BindingFlags.Instance | BindingFlags.Public, propertiesDataMember.ToArray());
                    worksheetMissing.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheetMissing.Cells["C:C"].Style.Font.Bold = true;
                    worksheetMissing.Cells.AutoFitColumns();
                    TranslateHeader(worksheetMissing);

                    ExcelWorksheet worksheetUndefined = package.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_UNDEFINED") as string);
                    worksheetUndefined.Cells[1, 1].Value = (Application.Current.TryFindResource("C_UNDEFINED") as string) + "  " + DateTime.Now.ToString("MM-dd-yyyy hh:mm");
                    worksheetUndefined.Cells[1, 7].Value = campaignName;
                    worksheetUndefined.Cells[1, 1].Style.Font.Bold = true;
                    worksheetUndefined.Cells[1, 1].Style.Font.Size = 16;
                    // This filter uses the Status enum rather than the InventoryStatus ID. An
                    // object can therefore appear both here and on one of the ID-based sheets.
                    worksheetUndefined.Cells[2,1].LoadFromCollection(GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.Status == StatusOfInventory.NotDefined).ToList() ?? new List<IndividualObject>(),true, OfficeOpenXml.Table.TableStyles.Light7, BindingFlags.Instance | BindingFlags.Public, propertiesDataMember.ToArray());
                    worksheetUndefined.Cells["F:F"].Style.Numberformat.Format = "dd-MM-yyyy";
                    worksheetUndefined.Cells["C:C"].Style.Font.Bold = true;
                    // Autofitting is the last formatting step on this sheet, as on the others,
                    // before the whole package is saved to the chosen file.
                    worksheetUndefined.Cells.AutoFitColumns();

                    package.Save();
                }
            }
        }
    }
}
