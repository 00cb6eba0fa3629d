/*
 * Handles the main window's grid and button events that work on the shared GM.gm state. Selection
 * and double-click handlers store the chosen family, responsible or tag in GM.gm, and the tag and
 * barcode buttons edit the lists of GM.gm.__CURRENT_INDIVIDUAL_OBJECT, using the sender's Tag
 * string to pick a branch. The RELOAD handlers replace GM.gm lists with fresh results from
 * Fetcher. The spreadsheet import runs in order: UploadColumns_Click reads a sheet into a
 * DataTable, then UploadExcelInventoryListUsingEPPlus remaps its columns into GM.gm.imp_t for the
 * DG_IMPORTED preview, and UploadBack_Click hides and clears that preview.
 */
using RFCommon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TetrFramework;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region UploadColumns_Click
        private void SaveObjectIndividual_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region Buttons

        private void DG_OBJECTS_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the double-clicked family in its card, as CreateNewObjectFamily_Click does for a new one.
            if ((e.OriginalSource as DependencyObject)?.FindParent<DataGridRow>()?.Item is ObjectFamily family)
            {
                // The family is stored in GM.gm before the card is created and placed in the
                // drawer, the same order CreateNewResponsible_Click uses for a new responsible.
                GM.gm.__CURRENT_OBJECT_FAMILY = family;
                GM.gm.OnPlaceAControlIntoDrawer(new UI.CardObjectFamily());
            }
        }
               
        /// <summary>
        /// The button's Tag picks the source: "ANT" reads tags from the reader and "PSEUDO" makes
        /// one generated tag; any other Tag value does nothing.
        /// </summary>
        private void FindTagsButton_Click(object sender, RoutedEventArgs e)
        {            
            var b = ((Button)sender);
            var _t = b.Tag.ToString();
            if (_t == "ANT")
            {
                // The login handler and then the polling-trigger capture handler are called with
                // null arguments before currentCSL.TagList is read.
                Button_Login_Click(null, null);
                Button_getCaptureTagsByPollingTrigger_Click(null, null);

                // new List<T>(collection) copies the reader's tag list, so the projection below
                // works on a snapshot of it.
                var _t2 = new List<CSLTagEPC>(GM.gm.currentCSL.TagList);

                // Captured tags are turned into EPCTag objects and joined to the existing
                // TagsFound with Union, which drops duplicates by the default equality of the tag
                // objects; the result is wrapped in a new UniqueList and assigned in place of the
                // old list.
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TagsFound = new UniqueList<ITag>(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TagsFound.Union(
                    _t2
                    .Select(o => new EPCTag() { tagid = o.tagid, TagType =  TagType.Epc, capturepoint_id = o.capturepoint_id, rssi = o.rssi }))
                    .ToList());
            }
            else if (_t == "PSEUDO")
            {
                var indObj = GM.gm.__CURRENT_INDIVIDUAL_OBJECT;

                List<ITag> _tags = new List<ITag>();
                // The id is "6600" followed by the first 20 characters of a dash-free GUID, 24
                // characters in all; the RSSI is fixed at -77.
                _tags.Add(new EPCTag() { tagid = "6600" + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20), rssi = -77 });
                // Unlike the "ANT" branch, this replaces TagsFound with a list holding only the
                // generated tag.
                indObj.TagsFound = new UniqueList<ITag>(_tags);
            }            
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
           
        }

        #endregion

        private void AddBarcodeButton_Click(object sender, RoutedEventArgs e)
        {
            var __Sender = ((Button)sender);

            // Each row of the barcode grid is a plain string, which becomes the new BarcodeTag's
            // tagid.
            string dr = __Sender.FindParent<DataGridRow>().Item as string;

            // Tag "U" adds to UniqueBarcodes and "C" to ItemWiseBarcodes; no check for an existing
            // entry with the same tagid is made here.
            if (__Sender.Tag.ToString() == "U")
            {
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.UniqueBarcodes.Add(
                new BarcodeTag()
                {
                    tagid = dr
                });
            }

            if (__Sender.Tag.ToString() == "C")
            {
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ItemWiseBarcodes.Add(
                new BarcodeTag()
                {
                    tagid = dr
                });
            }
        }

        private void DG_BARCODES_FOUND_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void DG_BARCODES_FOUND_MouseLeave(object sender, MouseEventArgs e)
        {
            // Mouse-enter turns ___listen_Keyboard off and leaving the barcode grid turns it back
            // on, so keyboard listening is paused only while the pointer is over the grid.
            ___listen_Keyboard = true;
        }

        private void DG_BARCODES_FOUND_MouseEnter(object sender, MouseEventArgs e)
        {
            ___listen_Keyboard = false;
        }

        private void RemoveBarcodeButton_Click(object sender, RoutedEventArgs e)
        {
            var __Sender = ((Button)sender);

            // The row item is the barcode string; when it is not a string, dr is null and nothing
            // is removed.
            string dr = __Sender.FindParent<DataGridRow>().Item as string;

            if (dr != null)
            {
                // Tag "D1" removes from UniqueBarcodes and "D2" from ItemWiseBarcodes; only the
                // first entry whose tagid matches is removed.
                if (__Sender.Tag.ToString() == "D1")
                {
                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.UniqueBarcodes.Remove(
                        GM.gm.__CURRENT_INDIVIDUAL_OBJECT.UniqueBarcodes.FirstOrDefault(o => o.tagid == dr)
                    );
                }

                if (__Sender.Tag.ToString() == "D2")
                {
                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ItemWiseBarcodes.Remove(
                        GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ItemWiseBarcodes.FirstOrDefault(o => o.tagid == dr)
                    );
                }
            }           
        }

        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
           
        }

        private void CreateNewResponsible_Click(object sender, RoutedEventArgs e)
        {
            // A fresh Responsible is made current before the card opens, so the card starts from
            // an empty record.
            GM.gm.__CURRENT_RESPONSIBLE = new Responsible();
            GM.gm.OnPlaceAControlIntoDrawer(new RF_CORE_MANAGEMENT.UI.CardResponsible());
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Cancelling every BeginningEdit keeps any grid wired to this handler read-only, while
            // its buttons and double-clicks still work.
            e.Cancel = true;
        }

        private void RemoveTagButton_Click(object sender, RoutedEventArgs e)
        {
            // Rows of this grid hold CSLTagEPC items, whose tag_id is matched against the tagid of
            // the object's Tags; the first match is removed.
            CSLTagEPC dr = ((Button)sender).FindParent<DataGridRow>().Item as CSLTagEPC;

            if (dr != null)
            {
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.Tags.Remove(
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.Tags.FirstOrDefault(o => o.tagid == dr.tag_id)
                );
            }
                
        }

        private void DataGridCell_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a cell adds that row's EPCTag instance itself to Tags, unless a tag
            // with the same tagid is already there, so this path never adds a second entry for one
            // tagid.
            EPCTag dr = ((DataGridCell)sender).FindParent<DataGridRow>().Item as EPCTag;

            if (dr != null)
            {
                if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.Tags.FirstOrDefault(o => o.tagid == dr.tagid) == null)
                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.Tags.Add(dr);
            }
        }

        private void SaveObjectToSearch_Click(object sender, RoutedEventArgs e)
        {

        }

        private void SelectResponsibleButton_Click(object sender, RoutedEventArgs e)
        {
            // The row item is cast with as, so a row that does not hold a Responsible sets the
            // current responsible to null.
            GM.gm.__CURRENT_RESPONSIBLE = ((Button)sender).FindParent<DataGridRow>().Item as Responsible;
        }

        private void Button_Click_12(object sender, RoutedEventArgs e)
        {

        }

        private void Reload_Click(object sender, RoutedEventArgs e)
        {
            // Here the sender is a TetrUltraGrid; Tag "RESP" and "CAMPAIGN" do what
            // Responsibles_RELOAD and Camgaigns_RELOAD do, and any other Tag does nothing.
            var _t = ((TetrUltraGrid)sender).Tag.ToString();

            if (_t == "RESP")
            {
                GM.gm.__RESPONSIBLES = Fetcher.GetResponsibles();
            }
            else if (_t == "CAMPAIGN")
            {
                GM.gm.__CAMPAIGNS = Fetcher.GetCampaigns();
            }               

        }

        private void Table_Objects_RELOAD(object sender, RoutedEventArgs e)
        {
            // .Result blocks the UI thread until the fetch finishes. The argument "0" loads object
            // families and "1" loads categories. The -1 "-- select --" row is left out, as at login.
            GM.gm.__OBJECT_FAMILIES = Fetcher.GetObjectFamilies("0").Result.Where(z => z.ID != -1).ToObservableCollection();
        }

        private async void IndividualObject_RELOAD(object sender, RoutedEventArgs e)
        {
            // The task is awaited and its value is not assigned here, so unlike the .Result
            // reloads the handler hands control back to the dispatcher while the call is pending.
            await Fetcher.GetIndividualObjectsEnRiched();
        }

        private void ObjectCategories_RELOAD(object sender, RoutedEventArgs e)
        {
            GM.gm.__CATEGORIES = Fetcher.GetObjectFamilies("1").Result;
            // __CATEGORIES keeps the ID -1 row, while __CATEGORIESTemp is a separate collection
            // without it.
            GM.gm.__CATEGORIESTemp = GM.gm.__CATEGORIES.Where(z => z.ID != -1).ToObservableCollection();
        }

        private void Attributes_RELOAD(object sender, RoutedEventArgs e)
        {
            GM.gm.__Attributes.__ATTRIBUTES = Fetcher.GetAttributes().Result;
            // The grid is bound to GM's pass-through __ATTRIBUTES, which is announced here.
            GM.gm.RaisePropertyChanged(nameof(GM.gm.__ATTRIBUTES));
        }

        private void Positions_RELOAD(object sender, RoutedEventArgs e)
        {
            // GetPositions, GetResponsibles and GetCampaigns are assigned directly, without
            // .Result or await.
            GM.gm.__POSITIONS = Fetcher.GetPositions();
        }

        private void Remark_RELOAD(object sender, RoutedEventArgs e)
        {
            GM.gm.__PHRASES = Fetcher.GetPhrases().Result;
        }

        private void Units_RELOAD(object sender, RoutedEventArgs e)
        {
            GM.gm.__UNITS = Fetcher.GetUnits().Result;
        }
        private async void Zone_RELOAD(object sender, RoutedEventArgs e)
        {
            // Awaited, so the assignment runs only when the zones arrive, back on the UI thread.
            GM.gm.__ZONES = await Fetcher.GetZones();
        }

        private void Responsibles_RELOAD(object sender, RoutedEventArgs e)
        {
            GM.gm.__RESPONSIBLES = Fetcher.GetResponsibles();
        }


        private void Camgaigns_RELOAD(object sender, RoutedEventArgs e)
        {
            GM.gm.__CAMPAIGNS = Fetcher.GetCampaigns();
        }

        #region UploadBack

        private void UploadBack_Click(object sender, RoutedEventArgs e)
        {
            // Hides the upload panel and drops the imported-sheet grid source and result text, so
            // an earlier import is no longer shown.
            UploadBackGrid.Visibility = Visibility.Collapsed;
            DG_IMPORT_FROM_OTHER_SQLX.ItemsSource = null;
            PRODUCT_IMPORT_RESULTX.Text = "";
        }
        #endregion

        #region Columns Upload

        private void UploadColumns_Click(object sender, RoutedEventArgs e)
        {

            UploadColumns_Click_pb.IsIndeterminate = true;

            #region Browse

            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            // The first filter matches any extension starting with .xls, such as .xls, .xlsx and
            // .xlsm.
            openFileDialog1.Filter = "Sheets (*.xls*)|*.xls*|All files(*.*)|*.*";
            string filePath = "";
            DataTable T = null;

            // Cancelling the dialog leaves T null, which the check below turns into an early
            // return.
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                filePath = openFileDialog1.FileName;
                // The sheet is read with a header row only when the control's value is exactly 1;
                // an empty control counts as 0, and values such as 2 also give false.
                bool headRow = NUM_HEADER_ROW_QTY.Value.GetValueOrDefault() == 1;
                // A null table from the reader ends the handler at once.
                if ((T = filePath.ToExcelToDataTableByEPPlus(headRow)) == null)
                {
                    return;
                }
            }

            #endregion

            UploadColumns_Click_pb.IsIndeterminate = true;

            // If the dialog was cancelled, T is still null and nothing is imported.
            if (T == null)
            {
                UploadColumns_Click_pb.IsIndeterminate = false;
                return;
            }
            // The import method is async void, so this call returns at its first await and the
            // next line runs while the import is still queued.
            UploadExcelInventoryListUsingEPPlus(T);

            UploadColumns_Click_pb.IsIndeterminate = false;



        }

        /// <summary>
        /// Task.Run only hosts the work: all of it runs through Dispatcher.Invoke on the UI thread,
        /// because it reads the NUM_ column controls and sets DG_IMPORTED. Invoke rethrows
        /// exceptions from that delegate, so the catch below sees them.
        /// </summary>
        private async void UploadExcelInventoryListUsingEPPlus(DataTable t)
        {
            UploadColumns_Click_pb.IsIndeterminate = true;

            await Task.Run(() =>
            {
                try
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // imp_view wraps the raw sheet table t, so the placeholder columns added
                        // to t below also appear in it.
                        GM.gm.imp_view = new DataView(t);

                        #region columns
                        // The list always gets 11 names in a fixed order: inventory id, category
                        // id, category, product id, product, zone id, zone, responsible id,
                        // responsible name, tag and price. Each is either the chosen sheet
                        // column's name or a placeholder, for example "ignore7" when NUM_ZONE_COL
                        // is 0.
                        List<string> _sorted_columns = new List<string>();

                        // The column controls are 1-based, so a value of 3 selects t.Columns[2];
                        // 0 (or less) switches a mapping off.
                        if (NUM_INVENTORY_ID_COL.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_INVENTORY_ID_COL.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore1");
                        }

                        if (NUM_CATEGORY_ID_COL.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_CATEGORY_ID_COL.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore2");
                        }

                        if (NUM_CATEGORY_COL.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_CATEGORY_COL.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore3");
                        }

                        if (NUM_PRODUCT_ID_COL.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_PRODUCT_ID_COL.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore4");
                        }

                        if (NUM_PRODUCT_COL.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_PRODUCT_COL.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore5");
                        }

                        if (NUM_ZONE_ID_COL.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_ZONE_ID_COL.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore6");
                        }

                        if (NUM_ZONE_COL.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_ZONE_COL.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore7");
                        }

                        if (NUM_RESP_ID_COL.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_RESP_ID_COL.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore8");
                        }

                        if (NUM_RESP_NAME_COL.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_RESP_NAME_COL.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore9");
                        }

                        if (NUM_TAG.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_TAG.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore10");
                        }

                        if (NUM_PRICE.Value > 0)
                        {
                            _sorted_columns.Add(t.Columns[(int)NUM_PRICE.Value - 1].ColumnName);
                        }
                        else
                        {
                            _sorted_columns.Add("ignore11");
                        }
                        #endregion

                        // imp_t is rebuilt from scratch, so its columns follow the fixed order
                        // above, whatever their order in the sheet.
                        GM.gm.imp_t = new DataTable();

                        foreach (var i in _sorted_columns)
                        {
                            // If two mappings pick the same sheet column, the same name is added
                            // twice and Columns.Add throws DuplicateNameException, which the catch
                            // reports.
                            GM.gm.imp_t.Columns.Add(i);

                            // Placeholders are spotted by Contains("ignore"), so a real sheet
                            // column whose name contains "ignore" is also treated as a
                            // placeholder, here and in the copy loop.
                            if (i.Contains("ignore"))
                            {
                                t.Columns.Add(i);
                            }
                        }

                        // Each sheet row becomes one imp_t row, copied by column name; placeholder
                        // columns stay DBNull.
                        foreach (DataRow row in t.Rows)
                        {
                            DataRow nR = GM.gm.imp_t.NewRow();

                            foreach (string name in _sorted_columns)
                            {
                                if (!name.Contains("ignore"))
                                {
                                    nR[name] = row[name];
                                    
                                    // After each copied value, every string cell of the new row
                                    // has ' replaced by `, for example "O'Neil" becomes "O`Neil";
                                    // repeating the scan leaves the result unchanged, and DBNull
                                    // cells are skipped by the type check.
                                    int indx = 0; foreach (var kk in nR.ItemArray) 
                                    {
                                        if(nR[indx].GetType() == typeof(string)) 
                                            nR[indx] = nR[indx].ToString().Replace("'","`"); 
                                        indx++;
                                    }
                                }
                            }


                            GM.gm.imp_t.Rows.Add(nR);
                        }

                        // IDRow is added after all rows exist and numbered in row order, so three
                        // imported rows get 1, 2 and 3.
                        GM.gm.imp_t.Columns.Add(new DataColumn() { ColumnName = "IDRow", DataType = typeof(int) });

                        int rowId = 1; foreach (DataRow r in GM.gm.imp_t.Rows) { r["IDRow"] = rowId++; }

                        // The preview grid shows imp_t's DefaultView, and the change notice below
                        // is raised for the imp_t property.
                        DG_IMPORTED.ItemsSource = GM.gm.imp_t.DefaultView;

                        GM.gm.RaisePropertyChanged("imp_t");

                    });
                }
                catch (Exception ex)
                {
                    // An out-of-range column number in any mapping ends up here. imp_t may be
                    // incomplete or from the previous sheet, so imp_view is cleared and the save
                    // step has nothing to import.
                    GM.gm.imp_view = null;
                    MessageBox.Show(ex.Message + "... maybe your index is out of range, no such column available");
                }
            });
        }

        #endregion
    }
}
