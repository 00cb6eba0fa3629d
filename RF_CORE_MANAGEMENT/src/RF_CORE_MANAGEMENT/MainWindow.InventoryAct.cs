/*
 * Builds a fixed-asset inventory act as an Excel workbook with EPPlus from a click handler on the
 * main window. The handler reads shared state on GM.gm: object families, individual objects,
 * zones, campaigns, company info, and the selected zone and campaign IDs. When a zone is selected,
 * objects and families are narrowed to that zone and its child zones; otherwise every object
 * counts. Nothing is written unless a campaign is selected and the user confirms a save dialog.
 * The new workbook is then laid out top to bottom: a fixed form header, a two-row column header at
 * rows 36–37, one row per family from row 38, and signature blocks placed relative to the last
 * data row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Drawing;
using MaterialDesignThemes.Wpf;
using System.IO.Compression;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;
using OfficeOpenXml.Style;
using OfficeOpenXml;
using System.Reflection;
using System.Runtime.Serialization;
using DataTable = System.Data.DataTable;
using OfficeOpenXml.Table;
using RFCommon;

namespace RF_CORE_MANAGEMENT
{
    public partial class MainWindow
    {
        /// <summary>
        /// Click handler that writes the act. It is async void but awaits nothing, so all the work,
        /// including the modal save dialog and the file write, runs synchronously on the UI thread.
        /// </summary>
        private async void InventoryActToExcel(object sender, RoutedEventArgs e)
        {
            // Families with an ObjQuantity of zero are dropped whatever the zone. The test is !=
            // 0, so a negative quantity still passes.
            var objectFamilies = GM.gm.__OBJECT_FAMILIES.Where(of => of.ObjQuantity != 0).ToList();
            List<IndividualObject> Objects;
            // ProcessIDZone above zero means a zone is selected. Zero or a negative value means
            // the whole inventory is exported.
            if (GM.gm.ProcessIDZone > 0)
            {
                // Keeps objects whose zone is in All_Zone_Children_ID. An object with a null
                // IDZone is treated as zone 0, so it is kept only if that list contains 0.
                Objects = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => GM.gm.All_Zone_Children_ID.Contains(o.IDZone ?? 0)).ToList();
                // A family survives only if at least one zone object refers to it. The match is
                // textual: IDObjectFamily is a string and is compared with the family ID converted
                // to text, so ID 12 matches "12" but not "012" or " 12".
                objectFamilies = objectFamilies.Where(of => Objects.FirstOrDefault(io => io.IDObjectFamily == of.ID.ToString()) != null).ToList();
            }
            else
                Objects = GM.gm.__OBJECTS_INDIVIDUAL.ToList();
            // Widths for columns 2 to 6. The loop below reads index iw - 2, so the array
            // needs at least five entries. Later code overrides the widths of columns 2 to 4.
            int[] EXCELCOLUMNWIDTH = new int[] { 5, 10, 10, 8, 12, 10 };
            string[] PROPERTIES = new string[] { "Հ/Հ", "Օբյեկտի անվանումը և համառոտ բնութագիրը", "Թողարկման (Կառուցման) տարեթիվր", "Տեխնիկական բնութագիրը", "Փաստացի առկայությունր", "Հաշվապահական հաշվարման տվյալներով" };
            string[,] PROPERTIES_2 = new string[,] { { "", "", "", "" }, { "քանակը", "Սկզբնական արժեքը (դրամ)", "քանակը", "Սկզբնական արժեքը (դրամ)" }, { "Մաշված գումար (դրամ)", "Հաշվեկշռն արժեքը (դրամ)", "Քանակ", "Գումար" } };
            // The campaign check runs after the filtering above, so the filtered lists are built
            // even when the export is refused. With no campaign the user gets a red toast keyed by
            // C_NO_CAMPAIGN_SELECTED, and no dialog opens and no file is written.
            if (GM.gm.ProcessIDCampaign <= 0)
            {
                GM.gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_NO_CAMPAIGN_SELECTED", Color = TetrFramework.ColorEnum.Red });
            }
            else
            {
                // Default target offered in the dialog. It uses the Personal special folder and a
                // file name stamped with the current time through the format string shown.
                var FILEPATH = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Inventory_Act_" + DateTime.Now.ToString("yyyy-MM-dd-HH-ss") + ".xlsx");
                var saveFileDialog = new System.Windows.Forms.SaveFileDialog { FileName = FILEPATH.FullName };
                // ShowDialog blocks until the dialog closes. Any result other than OK, such as
                // Cancel, ends the handler without writing anything.
                System.Windows.Forms.DialogResult result = saveFileDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // If the dialog returns an empty name, the proposed default path is kept.
                    if (!string.IsNullOrEmpty(saveFileDialog.FileName))
                        FILEPATH = new FileInfo(saveFileDialog.FileName);
                    // An existing file is deleted first, because ExcelPackage given an existing
                    // file opens that workbook instead of starting blank. The new sheet would then
                    // be added next to the old ones and could clash with a sheet of the same name.
                    // The read-only flag is cleared first because deleting a read-only file fails.
                    if (FILEPATH.Exists)
                    {
                        FILEPATH.IsReadOnly = false;
                        FILEPATH.Delete();
                    }

                    typeof(ObjectFamily).GetProperties().Where(property => Attribute.IsDefined(property, typeof(DataMemberAttribute))).OrderBy(property => ((DataMemberAttribute)property.GetCustomAttributes(typeof(DataMemberAttribute), false).Single()).Order);
                    string CampTitle = GM.gm.__CAMPAIGNS.FirstOrDefault(o => o.ID == GM.gm.ProcessIDCampaign)?.CampaignName;
                    // The package is bound to FILEPATH, and nothing reaches disk until Save at the
                    // end of this block. The using block disposes the package even if an exception
                    // is thrown before Save.
                    using (ExcelPackage package = new ExcelPackage(FILEPATH))
                    {
                        // The single worksheet is named from the application resource C_ALL, so
                        // the sheet name follows whichever resource dictionaries are loaded at run
                        // time.
                        ExcelWorksheet worksheet = package.Workbook.Worksheets.Add(Application.Current.TryFindResource("C_ALL") as string);
                        // Sets columns B to F (2 to 6) from array entries 0 to 4. The last array
                        // entry is not read by this loop.
                        for (int iw = 2; iw < 7; iw++)
                            worksheet.Column(iw).Width = EXCELCOLUMNWIDTH[iw - 2];
                        // Column A holds the running row number, so it gets its own narrow width
                        // of 5.
                        worksheet.Column(1).Width = 5;

                        worksheet.Cells["C1"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

                        // Form header. F1 holds a fixed form label, and A1 and A2 hold the
                        // organisation lines, each merged across columns A to C.
                        worksheet.Cells["F1"].Value = "Հավելվաց 6";
                        worksheet.Cells["A1"].Value = "Northwind Asset Registry";
                        worksheet.Cells["A2"].Value = "Service Center";
                        worksheet.Cells["A1:C1"].Merge = true;
                        worksheet.Cells["A2:C2"].Merge = true;

                        worksheet.Cells["A3:C3"].Merge = true;
                        worksheet.Cells["A3"].Value = "(կազմակերպության անվանումը)";
                        worksheet.Cells["A5:L5"].Merge = true;
                        string newVar = "";
                        // The company name is stored as a multi-language XML list. It is flattened
                        // to a string, and the entry for the current GM.Lang is picked out. If the
                        // result is empty, an underscore blank is used so the printed form still
                        // has a line to fill in by hand. The lookup runs twice, once for the test
                        // and once for the value.
                        if (PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang) != "")
                            newVar = PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName), GM.Lang);
                        else
                            newVar = "_________________________";
                        // The company name or its blank is followed by further underscore fields
                        // on the same cell, for details that are filled in by hand.
                        worksheet.Cells["B2"].Value = newVar + ", ________ ________________ __________________";

                        // Title of the list, placed in the A5:L5 range merged above and centred
                        // across it.
                        worksheet.Cells["A5"].Value = "Հիմնական միջոցների գույքագրման ցուցակ N -1---";
                        worksheet.Cells["A5"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                        if (GM.gm.ProcessIDZone > 0)
                            newVar = "        " + GM.gm.__ZONES.FirstOrDefault(z => z.ID == GM.gm.ProcessIDZone).ZoneName;
                        else
                            newVar = "_________________________________________________";
                        // Rows 8 to 32 are fixed label and blank pairs. Labels sit in column C or
                        // A, underscore lines sit in D or E for hand filling, and short captions
                        // on the row below explain each blank.
                        worksheet.Cells["C8"].Value = "Կառուցվածքային միավոր";
                        worksheet.Cells["D8"].Value = "___________________________________";
                        worksheet.Cells["A8:B8"].Merge = true;
                        worksheet.Cells["D9"].Value = ("(արտադրամաս,տեղամաս,պահեստ և այլն)");
                        worksheet.Cells["A8"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                        // Basis of the inventory. The label is in C11 with its caption in C12, and
                        // the blank is in D11 with its own caption in D12.
                        worksheet.Cells["C11"].Value = ("Գույքագրման անցկացման հիմքը");
                        worksheet.Cells["C11"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells["C12"].Value = ("(համար և ամսաթիվ)");
                        worksheet.Cells["C12"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                        worksheet.Cells["D11"].Value = ("___________________________________");
                        worksheet.Cells["D12"].Value = ("(հրաման,որոշում, կարգադրություն)");

                        // The date rows at 14, 16 and 18 put their blanks in column E rather than
                        // D, so they start further right than the other blanks.
                        worksheet.Cells["C14"].Value = ("Գույքագրումն սկսելու ամսաթիվը");
                        worksheet.Cells["C14"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells["E14"].Value = ("___________________________________");

                        worksheet.Cells["C16"].Value = ("Գույքագրումն ավարտելու ամսաթիվը");
                        worksheet.Cells["C16"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells["E16"].Value = ("___________________________________");

                        worksheet.Cells["C18"].Value = ("Գույքագրումն ավարտելու ամսաթիվը");
                        worksheet.Cells["C18"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells["E18"].Value = ("___________________________________");

                        // The asset and location rows at 20 and 22 use longer underscore blanks in
                        // column D.
                        worksheet.Cells["C20"].Value = ("Հիմնական միջոցներ");
                        worksheet.Cells["C20"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells["D20"].Value = ("_____________________________________________");
                        
                        worksheet.Cells["C22"].Value = ("Գտնվելու վայրը");
                        worksheet.Cells["C22"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells["D22"].Value = ("_____________________________________________");

                        worksheet.Cells["A24"].Value = ("Գույքագրման սկզբում հիմնական միջոցների մուտքի և ելքի բոլոր փաստաթղթերը հանձնված են հաշվապահություն:");
                        worksheet.Cells["A24"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                        worksheet.Cells["A24:I24"].Merge = true;
                        worksheet.Cells["A25:I25"].Merge = true;
                        worksheet.Cells["A25"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;

                        // First responsible-person block. It has two underscore lines, in D28 and
                        // D31, and each has position, signature and name captions in D, F and H on
                        // the row below.
                        worksheet.Cells["A27"].Value = ("Հիմնական միջոցների պահպանման համար");
                        worksheet.Cells["A27"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                        worksheet.Cells["A28"].Value = ("պատասխանատու անձ (անձինք)");
                        worksheet.Cells["D28"].Value = ("_________________________________________________");
                        worksheet.Cells["A28"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                        worksheet.Cells["D29"].Value = ("(պաշտոնը)");
                        worksheet.Cells["D29"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells["F29"].Value = ("(ստորագրություն)");
                        worksheet.Cells["H29"].Value = ("(ա.ա.)");
                        worksheet.Cells["H29"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                        worksheet.Cells["D31"].Value = ("_________________________________________________");
                        worksheet.Cells["D32"].Value = ("(պաշտոնը)");
                        worksheet.Cells["D32"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells["F32"].Value = ("(ստորագրություն)");
                        worksheet.Cells["H32"].Value = ("(ա.ա.)");
                        worksheet.Cells["H32"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;


                        // The table header starts at row 36. A36 to D36 are single headers with
                        // nothing under them in row 37, while E36 and G36 open merged groups whose
                        // sub-headers sit in row 37.
                        worksheet.Cells["A36"].Value = ("Հ/Հ");
                        worksheet.Cells["A36"].Style.WrapText = true;
                        worksheet.Cells["A36"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                        worksheet.Cells["B36"].Value = "Օբյեկտի անվանումը և համառոտ բնութագիրը";
                        worksheet.Cells["B36"].Style.WrapText = true;
                        worksheet.Cells["B36"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                       
                        // Columns B, C and D are widened to 35, 25 and 20, overriding the widths
                        // from the earlier loop. Row 36 is given height 50 in each of the three
                        // blocks, the same value each time, so the wrapped headers have room.
                        var COLUMNINDEX_2 = 2;
                        var ROWINDEX_2 = 36;
                        var WIDTH_2 = 35.0;
                        var HEIGHT_2 = 50.0;
                        worksheet.Column(COLUMNINDEX_2).Width = WIDTH_2;
                        worksheet.Row(ROWINDEX_2).Height = HEIGHT_2;

                        var COLUMNINDEX_3 = 3;
                        var ROWINDEX_3 = 36;
                        var WIDTH_3 = 25.0;
                        var HEIGHT_3 = 50.0;
                        worksheet.Column(COLUMNINDEX_3).Width = WIDTH_3;
                        worksheet.Row(ROWINDEX_3).Height = HEIGHT_3;

                        var COLUMNINDEX_4 = 4;
                        var ROWINDEX_4 = 36;
                        var WIDTH_4 = 20.0;
                        var HEIGHT_4 = 50.0;
                        worksheet.Column(COLUMNINDEX_4).Width = WIDTH_4;
                        worksheet.Row(ROWINDEX_4).Height = HEIGHT_4;

                        // Medium borders frame the header. Row 36 from A to J gets top and side
                        // borders, and A37:D37 gets bottom and left borders so the four single
                        // headers close at row 37. Every cell of E37:J37 is boxed on all four
                        // sides.
                        using (var range = worksheet.Cells["A36:J36"])
                        {
                            range.Style.Border.Top.Style = ExcelBorderStyle.Medium;
                            range.Style.Border.Left.Style = ExcelBorderStyle.Medium;
                            range.Style.Border.Right.Style = ExcelBorderStyle.Medium;
                        }
                        using (var range = worksheet.Cells["A37:D37"])
                        {
                            range.Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
                            range.Style.Border.Left.Style = ExcelBorderStyle.Medium;
                        }
                        using (var range = worksheet.Cells["E37:J37"])
                        {
                            range.Style.Border.Top.Style = ExcelBorderStyle.Medium;
                            range.Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
                            range.Style.Border.Left.Style = ExcelBorderStyle.Medium;
                            range.Style.Border.Right.Style = ExcelBorderStyle.Medium;
                        }

                        worksheet.Cells["C36"].Value = "Թողարկման (Կառուցման) տարեթիվր";
                        worksheet.Cells["C36"].Style.WrapText = true;
                        worksheet.Cells["C36"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;


                        worksheet.Cells["D36"].Value = "Տեխնիկական բնութագիրը";
                        worksheet.Cells["D36"].Style.WrapText = true;
                        worksheet.Cells["D36"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                        // E36:F36 is merged so this group heading spans its two sub-columns,
                        // quantity in E37 and initial value in F37.
                        worksheet.Cells["E36"].Value = "Փաստացի առկայությունր";
                        worksheet.Cells["E36"].Style.WrapText = true;
                        worksheet.Cells["E36:F36"].Merge = true;
                        worksheet.Cells["E36"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                        // Row 37 holds the sub-headers. Only columns E to J have them, matching
                        // the two merged groups above.
                        worksheet.Cells["E37"].Value = "քանակը";
                        worksheet.Cells["E37"].Style.WrapText = true;

                        worksheet.Cells["F37"].Value = "Սկզբնական արժեքը (դրամ)";
                        worksheet.Cells["F37"].Style.WrapText = true;

                        worksheet.Cells["G37"].Value = "քանակը";

                        worksheet.Cells["H37"].Value = "Սկզբնական արժեքը (դրամ)";
                        worksheet.Cells["H37"].Style.WrapText = true;

                        worksheet.Cells["I37"].Value = "Մաշված գումար (դրամ)";
                        worksheet.Cells["I37"].Style.WrapText = true;

                        worksheet.Cells["J37"].Value = "Հաշվեկշռն արժեքը (դրամ)";
                        worksheet.Cells["J37"].Style.WrapText = true;

                        // G36:J36 is merged over the four accounting sub-columns G37 to J37:
                        // quantity, initial value, depreciation and balance value. It is centred
                        // both ways so the wrapped text sits in the middle of the merged block.
                        worksheet.Cells["G36"].Value = "Հաշվապահական հաշվարման տվյալներով";
                        worksheet.Cells["G36:J36"].Merge = true;
                        worksheet.Cells["G36"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells["G36"].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        worksheet.Cells["G36"].Style.WrapText = true;
                        worksheet.Cells["F36"].Style.WrapText = true;

                        // Data rows start at 38, directly under the two header rows. RowCounter_3
                        // is the 1-based number written in column A.
                        var rowIndexOke = 38;
                        var RowCounter_3 = 1;
                        // Writes one row per remaining family, in list order. Column A gets the
                        // running number, B the family name, E the family's ObjQuantity, and G the
                        // count of individual objects that belong to it.
                        foreach (var obj in objectFamilies)
                        {
                            var quant = obj.ObjQuantity;
                            worksheet.Cells[rowIndexOke, 5].Value = quant;
                            worksheet.Cells[rowIndexOke, 1].Value = RowCounter_3;
                            worksheet.Cells[rowIndexOke, 2].Value = obj.ObjectFamilyName;
                            // rowIndexOke is advanced before column G is written, which is why G
                            // uses rowIndexOke - 1. After the loop it points one row past the last
                            // data row. For example, two families fill rows 38 and 39 and leave
                            // rowIndexOke at 40.
                            rowIndexOke++;
                            RowCounter_3++;
                            worksheet.Cells[rowIndexOke, 2].Style.WrapText = true;
                            // Counts the objects in Objects, which is zone-filtered when a zone is
                            // selected, whose IDObjectFamily text equals the family ID as text.
                            // The lookup in __OBJECT_FAMILIES matches on obj.ID, so the text
                            // compared is obj's own ID.
                            var ind2 = Objects.Count((o) => o.IDObjectFamily == GM.gm.__OBJECT_FAMILIES.FirstOrDefault(k => k.ID == obj.ID).ID.ToString());
                            worksheet.Cells[rowIndexOke - 1, 7].Value = ind2;
                        }

                        // The Excel table runs from A38 to column B of the last data row, so it
                        // covers only the number and name columns. For example, rows 38 and 39
                        // give A38:B39. With no families, rowIndexOke stays 38 and the end cell is
                        // B37, one row above the start.
                        ExcelRange Range = worksheet.Cells[38, 1];
                        ExcelRange Range2 = worksheet.Cells[rowIndexOke - 1, 2];
                        ExcelRange Range3 = worksheet.Cells[Range.Address + ":" + Range2.Address];
                        // The table name is fixed. Each export writes a new workbook, and this is
                        // the only table added to it.
                        ExcelTable Table = worksheet.Tables.Add(Range3, "TableName");
                        Table.TableStyle = TableStyles.Light1;
                        Table.ShowHeader = true;
                        // Fill and border styles apply to every cell in the range, so each number
                        // and name cell gets a white background and its own medium box.
                        Range3.Style.Fill.PatternType = ExcelFillStyle.Solid;
                        Range3.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.White);
                        Range3.Style.Border.Top.Style = ExcelBorderStyle.Medium;
                        Range3.Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
                        Range3.Style.Border.Left.Style = ExcelBorderStyle.Medium;
                        Range3.Style.Border.Right.Style = ExcelBorderStyle.Medium;

                        // Every footer row is an offset from rowIndexOke, so the whole block moves
                        // down as more families are added. With two families the total line lands
                        // on row 43.
                        worksheet.Cells[$"B{rowIndexOke + 3}"].Value = "Ընդամենը  ցուցակով";
                        worksheet.Cells[$"B{rowIndexOke + 3}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells[$"B{rowIndexOke + 3}:C{rowIndexOke + 3}"].Merge = true;

                        // Count lines. Each underscore blank in column D has a caption merged
                        // across D:F on the row below it, at offsets +6, +9 and +12.
                        worksheet.Cells[$"B{rowIndexOke + 5}"].Value = "հերթական համարների քանակը";
                        worksheet.Cells[$"B{rowIndexOke + 5}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells[$"B{rowIndexOke + 5}:C{rowIndexOke + 5}"].Merge = true;
                        worksheet.Cells[$"D{rowIndexOke + 5}"].Value = "______________________________________";

                        worksheet.Cells[$"B{rowIndexOke + 8}"].Value = "միավորների ընդհանուր քանակը";
                        worksheet.Cells[$"B{rowIndexOke + 8}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells[$"B{rowIndexOke + 8}:C{rowIndexOke + 8}"].Merge = true;
                        worksheet.Cells[$"D{rowIndexOke + 8}"].Value = "______________________________________";

                        worksheet.Cells[$"D{rowIndexOke + 9}"].Value = "( տառերով )";
                        worksheet.Cells[$"D{rowIndexOke + 9}:F{rowIndexOke + 9}"].Merge = true;
                        worksheet.Cells[$"D{rowIndexOke + 9}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                        worksheet.Cells[$"D{rowIndexOke + 6}:F{rowIndexOke + 6}"].Merge = true;
                        worksheet.Cells[$"D{rowIndexOke + 6}"].Value = "( տառերով )";
                        worksheet.Cells[$"D{rowIndexOke + 6}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

                        worksheet.Cells[$"B{rowIndexOke + 11}"].Value = "փաստացի գումարը    ( դրամ )";
                        worksheet.Cells[$"B{rowIndexOke + 11}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells[$"B{rowIndexOke + 11}:C{rowIndexOke + 11}"].Merge = true;
                        worksheet.Cells[$"D{rowIndexOke + 11}"].Value = "______________________________________";

                        worksheet.Cells[$"D{rowIndexOke + 12}"].Value = "( տառերով )";
                        worksheet.Cells[$"D{rowIndexOke + 12}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells[$"D{rowIndexOke + 12}:F{rowIndexOke + 12}"].Merge = true;

                        // Commission block. The organisation name is bold at +15, and the chair
                        // labels in B and D are at +16. Three pairs of signature lines follow at
                        // +18, +21 and +24, each with position, signature and name captions one
                        // row below, merged B:C on the left and D:F on the right.
                        worksheet.Cells[$"B{rowIndexOke + 15}"].Value = "«Northwind Asset Registry Service Center»";
                        worksheet.Cells[$"B{rowIndexOke + 15}"].Style.Font.Bold = true;
                        worksheet.Cells[$"B{rowIndexOke + 15}"].Style.WrapText = true;
                        worksheet.Cells[$"B{rowIndexOke + 16}"].Value = "Հանձնաժողովի նախագահ";
                        worksheet.Cells[$"D{rowIndexOke + 16}"].Value = "Հանձնաժողովի նախագահ";

                        worksheet.Cells[$"B{rowIndexOke + 18}"].Value = "________________________________________";
                        worksheet.Cells[$"B{rowIndexOke + 19}:C{rowIndexOke + 19}"].Merge = true;
                        worksheet.Cells[$"B{rowIndexOke + 19}"].Value = "(պաշտոնը)     (ստորագրություն)      (ա.ա)";
                        worksheet.Cells[$"B{rowIndexOke + 19}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;

                        worksheet.Cells[$"D{rowIndexOke + 18}"].Value = "______________________________________";
                        worksheet.Cells[$"D{rowIndexOke + 19}"].Value = "(պաշտոնը)     (ստորագրություն)      (ա.ա)";
                        worksheet.Cells[$"D{rowIndexOke + 19}:F{rowIndexOke + 19}"].Merge = true;

                        worksheet.Cells[$"B{rowIndexOke + 21}"].Value = "______________________________________";
                        worksheet.Cells[$"B{rowIndexOke + 22}"].Value = "(պաշտոնը)     (ստորագրություն)      (ա.ա)";
                        worksheet.Cells[$"B{rowIndexOke + 22}:C{rowIndexOke + 22}"].Merge = true;
                        worksheet.Cells[$"B{rowIndexOke + 22}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;

                        worksheet.Cells[$"D{rowIndexOke + 21}"].Value = "______________________________________";
                        worksheet.Cells[$"D{rowIndexOke + 22}"].Value = "(պաշտոնը)     (ստորագրություն)      (ա.ա)";
                        worksheet.Cells[$"D{rowIndexOke + 22}:F{rowIndexOke + 22}"].Merge = true;

                        worksheet.Cells[$"B{rowIndexOke + 24}"].Value = "______________________________________";
                        worksheet.Cells[$"B{rowIndexOke + 25}"].Value = "(պաշտոնը)     (ստորագրություն)      (ա.ա)";
                        worksheet.Cells[$"B{rowIndexOke + 25}:C{rowIndexOke + 25}"].Merge = true;
                        worksheet.Cells[$"B{rowIndexOke + 25}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;

                        worksheet.Cells[$"D{rowIndexOke + 24}"].Value = "______________________________________";
                        worksheet.Cells[$"D{rowIndexOke + 25}"].Value = "(պաշտոնը)     (ստորագրություն)      (ա.ա)";
                        worksheet.Cells[$"D{rowIndexOke + 25}:F{rowIndexOke + 25}"].Merge = true;


                        // Statement of the responsible persons, at offsets +28 to +31. It is
                        // written as separate single cells, one line of text per row, with no
                        // merging.
                        worksheet.Cells[$"A{rowIndexOke + 28}"].Value = "Գույքագրման ցուցակում N -1 ից մինչև N  - ը թվարկված բոլոր հիմնական միջոցների փաստացի";
                        worksheet.Cells[$"A{rowIndexOke + 29}"].Value = "առկայությունը ստուգված և  ցուցա-կում գրանցված է իմ (մեր) ներկայությամբ, որի հետ կապված";
                        worksheet.Cells[$"A{rowIndexOke + 30}"].Value = "գույքագրման հանձնաժողովի նկատմամբ ոչ մի բողոք չունեմ (չունենք):";
                        worksheet.Cells[$"A{rowIndexOke + 31}"].Value = "Ցուցակում նշված հիմնական միջոցները գտնվում  են իմ (մեր) պատասխանատվության ներքո:";

                        // Second responsible-person block. It has signature lines in column D at
                        // +34, +37 and +40, each with captions merged across D:F one row below.
                        worksheet.Cells[$"A{rowIndexOke + 33}"].Value = "Հիմնական միջոցների պահպանման համար";

                        worksheet.Cells[$"A{rowIndexOke + 34}"].Value = "պատասխանատու անձ (անձինք)";
                        worksheet.Cells[$"D{rowIndexOke + 34}"].Value = "______________________________________";
                        worksheet.Cells[$"D{rowIndexOke + 35}"].Value = "(պաշտոնը)     (ստորագրություն)      (ա.ա)";
                        worksheet.Cells[$"D{rowIndexOke + 35}:F{rowIndexOke + 35}"].Merge = true;

                        worksheet.Cells[$"D{rowIndexOke + 37}"].Value = "______________________________________";
                        worksheet.Cells[$"D{rowIndexOke + 38}"].Value = "(պաշտոնը)     (ստորագրություն)      (ա.ա)";
                        worksheet.Cells[$"D{rowIndexOke + 38}:F{rowIndexOke + 38}"].Merge = true;

                        worksheet.Cells[$"D{rowIndexOke + 40}"].Value = "______________________________________";
                        worksheet.Cells[$"D{rowIndexOke + 41}"].Value = "(պաշտոնը)     (ստորագրություն)      (ա.ա)";
                        worksheet.Cells[$"D{rowIndexOke + 41}:F{rowIndexOke + 41}"].Merge = true;


                        // The checker label sits in column A at +39 and +40, beside the last
                        // signature line in column D.
                        worksheet.Cells[$"A{rowIndexOke + 39}"].Value = "Ցուցակում նշված տվյալները և";
                        worksheet.Cells[$"A{rowIndexOke + 40}"].Value = "հաշվարկները  ստուգեց";

                        if (GM.gm.ProcessIDZone > 0)
                            newVar = "        " + GM.gm.__RESPONSIBLES.FirstOrDefault(r => r.IDZone == GM.gm.ProcessIDZone)?.Name;
                        else
                            newVar = "________________________________";
                        if (GM.gm.ProcessIDZone > 0)
                            newVar = GM.gm.__RESPONSIBLES.FirstOrDefault(r => r.IDZone == GM.gm.ProcessIDZone)?.Name;
                        else
                            newVar = "__________________";

                        package.Save();
                    }

                }
            }
        }
    }
}
