/*
 * Builds an accounting acceptance act as an Excel workbook, using EPPlus, from the loaded object
 * families and individual objects. When a zone is being processed, the data is limited to objects
 * in that zone and its child zones, and each row's quantity and sum are counted from those
 * objects. Otherwise each row uses the totals stored on the family. The method needs a selected
 * campaign and a file path from a save dialog. It then writes a fixed header, a bordered table
 * starting at row 12 and a signature block placed below the table's last row.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using RFCommon;
using TetrFramework;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;

namespace RF_CORE_MANAGEMENT {

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {

        private void AccountingActToExcel( object sender, RoutedEventArgs e ) {
            List<IndividualObject> __INDIVIDUAL_OBJECTS;

            // Families with a zero quantity are left out in both modes, so the table only lists
            // families that report stock.
            var __OBJECT_FAMILIES = GM.gm.__OBJECT_FAMILIES.Where( of => of.ObjQuantity != 0 ).ToList();

            if ( GM.gm.ProcessIDZone > 0 ) {
                // Objects with no zone are treated as zone 0, so they are kept only if 0 is among
                // the zone's child IDs.
                __INDIVIDUAL_OBJECTS = GM.gm.__OBJECTS_INDIVIDUAL.Where( o => GM.gm.All_Zone_Children_ID.Contains( o.IDZone ?? 0 ) ).ToList();

                // Keeps only families that have at least one individual object in the zone. The
                // match compares the object's string family ID with the family's numeric ID turned
                // into a string.
                __OBJECT_FAMILIES = __OBJECT_FAMILIES.Where(
                    of => __INDIVIDUAL_OBJECTS.FirstOrDefault( io => io.IDObjectFamily == of.ID.ToString() ) != null
                ).ToList();
            }
            else {
                __INDIVIDUAL_OBJECTS = GM.gm.__OBJECTS_INDIVIDUAL.ToList();
            }


            // Widths and titles line up by index with worksheet columns 2 to 6, so the three
            // arrays must keep the same order and length.
            int[] __COLUMN_WIDTHS = { 5, 40, 10, 8, 12 };
            string[] __COLUMN_TITLES = { "N", "Գույքի անվանում", "Դասը", "Քանակ", "Գումար" };
            string __VALUE = "";

            // The campaign check runs after the lists are built but before any dialog opens, so a
            // missing campaign only shows a yellow toast.
            if ( GM.gm.ProcessIDCampaign <= 0 ) {
                GM.gm.OnToast( new RFAlert() { MessageResource = "C_NO_CAMPAIGN_SELECTED", Color = ColorEnum.yellow } );
                return;
            }

            // The suggested file name goes in the user's Documents folder and is stamped with the
            // current time.
            FileInfo excelFile = new FileInfo( Environment.GetFolderPath( Environment.SpecialFolder.Personal ) + "\\Accounting_Act_" + DateTime.Now.ToString( "yyyy-MM-dd-HH-ss" ) + ".xlsx" );
            System.Windows.Forms.SaveFileDialog I_saveFileDialog = new System.Windows.Forms.SaveFileDialog {
                FileName = excelFile.FullName
            };


            if ( I_saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ) {
                excelFile = new FileInfo( I_saveFileDialog.FileName );

                // EPPlus opens an existing file instead of creating a new one, so the old file is
                // removed first. Its read-only flag is cleared so the delete does not fail.
                if ( excelFile.Exists ) {
                    excelFile.IsReadOnly = false;
                    excelFile.Delete();
                }

                string I_ZONE_NAME = GM.gm.__CAMPAIGNS.FirstOrDefault( o => o.ID == GM.gm.ProcessIDCampaign )?.CampaignName;

                using ( ExcelPackage package = new ExcelPackage( excelFile ) ) {

                    // The sheet name comes from the "C_ALL" application resource, so the name
                    // follows the current UI language.
                    ExcelWorksheet worksheet = package.Workbook.Worksheets.Add( Application.Current.TryFindResource( "C_ALL" ) as string );

                    // Sets columns 2 to 6 from the width array: i=2 takes index 0 (width 5) and
                    // i=6 takes index 4 (width 12). Column 1 is set on its own below.
                    for ( int i = 2; i < 7; i++ ) {
                        worksheet.Column( i ).Width = __COLUMN_WIDTHS[ i - 2 ];
                    }
                    worksheet.Column( 1 ).Width = 5;

                    worksheet.Cells[ "C1" ].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    worksheet.Cells[ "C1" ].Value = "Հաստատում եմ";


                    string ORGANISATION = "";
                    // Picks the company name for the current language from its language list. If
                    // that gives an empty string, a blank signature line is printed instead.
                    if ( PrintTemplates.GetValueFromXML( PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP( GM.gm.__COMPANYINFO.CompanyName ), GM.Lang ) != "" ) {

                        ORGANISATION = PrintTemplates.GetValueFromXML( PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP( GM.gm.__COMPANYINFO.CompanyName ), GM.Lang );
                    }
                    else {
                        ORGANISATION = "_________________________";
                    }

                    worksheet.Cells[ "B2:I2" ].Merge = true;
                    worksheet.Cells[ "B2" ].Value = ORGANISATION + ", ________ ________________ __________________";

                    worksheet.Cells[ "B3:I3" ].Merge = true;
                    worksheet.Cells[ "B3" ].Value = "կազմակերպության անվանումը պաշտոնը ստորագրությունը անունը, ազգանունը";

                    worksheet.Cells[ "E4:G4" ].Merge = true;
                    worksheet.Cells[ "E4" ].Value = "« __ » _________  202__ թ.";

                    worksheet.Cells[ "B5:I5" ].Merge = true;
                    worksheet.Cells[ "B5" ].Style.Font.Bold = true;
                    worksheet.Cells[ "B5" ].Value = "ՇԱՀԱԳՈՐԾՄԱՆ ՀԱՄԱՐ ՄԱՏՉԵԼԻ (ՊԱՏՐԱՍՏ) ՀԻՄՆԱԿԱՆ ՄԻՋՈՑՆԵՐԻ";
                    worksheet.Cells[ "C6:D6" ].Merge = true;
                    worksheet.Cells[ "C6" ].Value = "ԸՆԴՈՒՆՄԱՆ ԱԿՏ N _____";
                    worksheet.Cells[ "E6:G6" ].Merge = true;
                    // "dd/MM/yyyy" with the invariant culture is always 10 characters long, so the
                    // substring keeps the whole date.
                    worksheet.Cells[ "E6" ].Value = ( DateTime.Now.ToString( "dd/MM/yyyy", CultureInfo.InvariantCulture ) ).Substring( 0, 10 );

                    // I_ZONE_NAME is reused here: the campaign name stored in it earlier is
                    // replaced by the zone name, or by a blank line when no zone is selected.
                    if ( GM.gm.ProcessIDZone > 0 ) {
                        I_ZONE_NAME = "        " + GM.gm.__ZONES.FirstOrDefault( z => z.ID == GM.gm.ProcessIDZone ).ZoneName;
                    }
                    else {
                        I_ZONE_NAME = "_________________________________________________";
                    }

                    worksheet.Cells[ "B7:I7" ].Merge = true;
                    worksheet.Cells[ "B7" ].Value = "Ստորաբաժանման անվանումը " + I_ZONE_NAME;

                    worksheet.Cells[ "B8:I8" ].Merge = true;
                    worksheet.Cells[ "B8" ].Value = "Ստորաբաժանման գործունեության հասցեն           ________________________________";

                    worksheet.Cells[ "B9:I9" ].Merge = true;
                    worksheet.Cells[ "B9" ].Value = "Ստորաբաժանման ղեկավար                     _________________";

                    string RESPONSIBLE = "";
                    if ( GM.gm.ProcessIDZone > 0 ) {
                        // Uses the first responsible person linked to the zone. If there is none,
                        // the ?. gives null and only the leading spaces remain.
                        RESPONSIBLE = "        " + GM.gm.__RESPONSIBLES.FirstOrDefault( r => r.IDZone == GM.gm.ProcessIDZone )?.Name;
                    }
                    else {
                        RESPONSIBLE = "________________________________";
                    }

                    worksheet.Cells[ "B10:I10" ].Merge = true;
                    worksheet.Cells[ "B10" ].Value = "Գույքն ընդունող պատասխանատու անձ " + RESPONSIBLE;

                    #region Columns

                    // Column titles go on row START_ROW_COLUMNS - 1, which is row 12, with medium
                    // borders. Data rows start at row 13.
                    int START_ROW_COLUMNS = 13;
                    int START_COL_COLUMNS = 2;
                    int COLUMN_COUNT = 5;
                    for ( int I_COLUMN = START_COL_COLUMNS; I_COLUMN < START_COL_COLUMNS + COLUMN_COUNT; I_COLUMN++ ) {
                        ExcelRange Rng = worksheet.Cells[ START_ROW_COLUMNS - 1, I_COLUMN ];
                        Rng.Style.Border.Top.Style = ExcelBorderStyle.Medium;
                        Rng.Style.Border.Left.Style = ExcelBorderStyle.Medium;
                        Rng.Style.Border.Right.Style = ExcelBorderStyle.Medium;
                        Rng.Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
                        Rng.Value = __COLUMN_TITLES[ I_COLUMN - START_COL_COLUMNS ];
                    }

                    #endregion

                    // AllPrice is the running sum for one family row. It is cleared at the end of
                    // each row so totals do not carry over to the next family.
                    decimal AllPrice = 0;

                    // One worksheet row per family. For example, with 3 families the data fills
                    // rows 13, 14 and 15.
                    for ( int ROW_NEXT = START_ROW_COLUMNS; ROW_NEXT < ( __OBJECT_FAMILIES.Count() + START_ROW_COLUMNS ); ROW_NEXT++ ) {
                        int idx = ( ROW_NEXT - START_ROW_COLUMNS );
                        ObjectFamily dr = __OBJECT_FAMILIES[ idx ];

                        // The count and the price sum use the same filter: objects whose family ID
                        // string matches this family.
                        int I_COUNT = __INDIVIDUAL_OBJECTS.Where( obj => obj.IDObjectFamily == dr.ID.ToString() ).Count();

                        foreach ( IndividualObject ion in __INDIVIDUAL_OBJECTS.Where(
                           obj => obj.IDObjectFamily == dr.ID.ToString()
                        ) ) {
                            AllPrice += ion.Price;
                        }

                        for ( int COL_NEXT = START_COL_COLUMNS; COL_NEXT < START_COL_COLUMNS + COLUMN_COUNT; COL_NEXT++ ) {
                            ExcelRange modelCell = worksheet.Cells[ ROW_NEXT, COL_NEXT ];
                            modelCell.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            modelCell.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                            modelCell.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                            modelCell.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;

                            // In zone mode, quantity and sum come from the zone's objects counted
                            // above. Otherwise the family's own stored ObjQuantity and AllPrice
                            // are used, and the computed values are ignored.
                            if ( GM.gm.ProcessIDZone > 0 ) {
                                switch ( COL_NEXT ) {
                                    // The row number starts at 1: row 13 gives 13 - 13 + 1 = 1.
                                    case 2: __VALUE = String.Format( "{0}", ( ROW_NEXT - START_ROW_COLUMNS + 1 ) ); break;
                                    case 3: __VALUE = dr.ObjectFamilyName ?? ""; break;
                                    case 4: __VALUE = dr.Category ?? ""; break;
                                    case 5: __VALUE = String.Format( "{0}", I_COUNT ); break;
                                    case 6: __VALUE = String.Format( "{0}", AllPrice ); break;
                                    default: break;
                                }
                            }
                            else {
                                switch ( COL_NEXT ) {
                                    case 2: __VALUE = String.Format( "{0}", ( ROW_NEXT - START_ROW_COLUMNS + 1 ) ); break;
                                    case 3: __VALUE = dr.ObjectFamilyName ?? ""; break;
                                    case 4: __VALUE = dr.Category ?? ""; break;
                                    case 5: __VALUE = String.Format( "{0}", dr.ObjQuantity ); break;
                                    case 6: __VALUE = String.Format( "{0}", dr.AllPrice ); break;
                                    default: break;
                                }
                            }

                            // __VALUE is shared by all cells. Only columns 2 to 6 are visited, and
                            // each has a case, so every cell gets a value set for it.
                            modelCell.Value = __VALUE ?? "";
                            modelCell.Style.WrapText = true;
                            modelCell.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            modelCell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                        }
                        AllPrice = 0;
                        I_COUNT = 0;
                    }

                    // LastRow is the first row after the table. With 3 families it is 16, so the
                    // footer starts at row 19.
                    int LastRow = __OBJECT_FAMILIES.Count() + START_ROW_COLUMNS;

                    // Each footer line sits at a fixed offset from LastRow, so the signature block
                    // moves down as the table grows. The gaps at offsets 9, 13, 16 and 20 leave
                    // blank rows between sections.
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 3 ) ].Value = "Այլ նշումներ";

                    // Writes five blank lines for notes, at LastRow+4 to LastRow+8, each merged
                    // across columns C to F.
                    for ( int i = 4; i < 9; i++ ) {
                        worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + i ) ].Merge = true;
                        worksheet.Cells[ string.Format( "C{0}", LastRow + i ) ].Value = "______________________________________________________________________";
                    }

                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 10 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 10 ) ].Value = "Կից փաստաթղթերի ցանկը` _______________________________________________";

                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 11 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 11 ) ].Value = "______________________________________________________________________";

                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 12 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 12 ) ].Value = "______________________________________________________________________";

                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 14 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 14 ) ].Value = "Ստորաբաժանման ղեկավար`    _________________   __________________";

                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 15 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 15 ) ].Value = "                              ստորագրությունը     անունը, ազգանունը";

                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 17 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 17 ) ].Value = "Շահագործման համար նյութական պատասխանատու";

                    // I_ZONE_NAME is reused again, this time for the responsible person's name
                    // printed on the signature line. It has no leading padding here, unlike the
                    // header row.
                    if ( GM.gm.ProcessIDZone > 0 ) {
                        I_ZONE_NAME = GM.gm.__RESPONSIBLES.FirstOrDefault( r => r.IDZone == GM.gm.ProcessIDZone )?.Name;
                    }
                    else {
                        I_ZONE_NAME = "__________________";
                    }
                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 18 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 18 ) ].Value = "    անձ                     _________________   " + I_ZONE_NAME;

                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 19 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 19 ) ].Value = "                              ստորագրությունը     անունը, ազգանունը";

                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 21 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 21 ) ].Value = "Հաշվառումը կատարած աշխատակից`   _______ ________________ __________________";

                    worksheet.Cells[ string.Format( "C{0}:F{0}", LastRow + 22 ) ].Merge = true;
                    worksheet.Cells[ string.Format( "C{0}", LastRow + 22 ) ].Value = "                                  պաշտոնը  ստորագրությունը անունը, ազգանունը";

                    //Saving the Excel file.
                    package.Save();
                }
            }
        }
    }
}
