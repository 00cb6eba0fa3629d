/*
 * Imports an inventory spreadsheet into a preview grid and runs the import on a background worker.
 * It also opens edit drawers for grid rows, moves the window, moves keyboard handlers between
 * tabs, switches the UI language and runs setup actions such as exporting the schema, creating a
 * database and choosing an Excel mapping. Most state is shared through the GM.gm model.
 * UploadExcelInventoryListUsingExcel fills imp_view and imp_t, and the save worker reads imp_view
 * later. When imp_view is null, the worker does nothing and the completion handler shows a
 * missing-file toast. The edit handlers put the bound row object into one of GM.gm's __CURRENT_*
 * fields before they place a card control in the drawer.
 */
#region Using Directives

using RF_CORE_MANAGEMENT.Properties;
using RF_CORE_MANAGEMENT.UI;
using RFCommon;
using RFCommon.ApiConnectors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TetrFramework;
using MessageBox = System.Windows.MessageBox;
using Binding = System.Windows.Data.Binding;

using DataTable = System.Data.DataTable;
using CheckBox = System.Windows.Controls.CheckBox;

#endregion

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Excel WinForms Bullshit

        /// <summary>
        /// Copies ten chosen columns of the spreadsheet into GM.gm.imp_t and shows them in
        /// DG_IMPORTED. The numeric controls hold 1-based column numbers, so a value of 1 picks
        /// table.Columns[0]. An empty control gives GetValueOrDefault 0, which becomes index -1 and
        /// ends in the catch below.
        /// </summary>
        private void UploadExcelInventoryListUsingExcel()
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "Sheets (*.xls*)|*.xls*|All files(*.*)|*.*";
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = openFileDialog.FileName;

                // The file is read before the try, so the catch below only covers building the
                // projection, not a failure while reading the file.
                DataTable table = myXL_EPPlus.GetDataTableFromExcel(fileName, (int)NUM_HEADER_ROW_QTY.Value.GetValueOrDefault(), 0);
                try
                {
                    // imp_view wraps the whole sheet. Its being non-null is what the save worker
                    // and completion handler test for a loaded file.
                    GM.gm.imp_view = new DataView(table);
                    // ToTable with distinct false keeps duplicate rows. Columns come out in
                    // argument order: inventory id, category id, category, product id, product,
                    // zone id, zone, responsible id, responsible name, price.
                    GM.gm.imp_t = GM.gm.imp_view.ToTable("Selected", false, table.Columns[NUM_INVENTORY_ID_COL.Value.GetValueOrDefault() - 1].ColumnName,
                     table.Columns[NUM_CATEGORY_ID_COL.Value.GetValueOrDefault() - 1].ColumnName,
                     table.Columns[NUM_CATEGORY_COL.Value.GetValueOrDefault() - 1].ColumnName,
                     table.Columns[NUM_PRODUCT_ID_COL.Value.GetValueOrDefault() - 1].ColumnName,
                     table.Columns[NUM_PRODUCT_COL.Value.GetValueOrDefault() - 1].ColumnName,
                     table.Columns[NUM_ZONE_ID_COL.Value.GetValueOrDefault() - 1].ColumnName,
                     table.Columns[NUM_ZONE_COL.Value.GetValueOrDefault() - 1].ColumnName,
                     table.Columns[NUM_RESP_ID_COL.Value.GetValueOrDefault() - 1].ColumnName,
                     table.Columns[NUM_RESP_NAME_COL.Value.GetValueOrDefault() - 1].ColumnName,
                      table.Columns[NUM_PRICE.Value.GetValueOrDefault() - 1].ColumnName
                     );

                    // IDRow is added after the projection, so it is never one of the picked
                    // columns. The loop numbers rows from 1 in table order, so three rows get 1, 2
                    // and 3.
                    GM.gm.imp_t.Columns.Add(new DataColumn() { ColumnName = "IDRow", DataType = typeof(int) });
                    int i = 1;
                    foreach (DataRow row in GM.gm.imp_t.Rows)
                    {
                        row["IDRow"] = i++;
                    }
                    DG_IMPORTED.ItemsSource = GM.gm.imp_t.DefaultView;
                }
                catch (Exception ex)
                {
                    // Any failure while building the projection lands here, so a wrong column
                    // number shows a message instead of ending the app; imp_view is cleared so
                    // the save step does not import a missing or previous imp_t.
                    GM.gm.imp_view = null;
                    MessageBox.Show(ex.Message + ". The table has to have at least 6 columns, or maybe your index is out of range, no such column available");
                }

            }
        }

        #endregion

        #region STANDARD API FUNC
        /// <summary>
        /// int.TryParse leaves val at 0 on failure, so null, empty, non-numeric or out-of-range
        /// text all return 0, the same as the text "0".
        /// </summary>
        public int TryParseInt(string s)
        {
            int val = 0;
            int.TryParse(s, out val);
            return val;
        }

        #endregion

        /// <summary>
        /// Runs after the import. Error messages it returns are shown by DoWork, and an exception
        /// it throws is shown here instead of the finished toast.
        /// </summary>
        private void Bw_Save_Columns_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error is set when DoWork throws, for example from the awaited import. The toasts
            // below are then skipped.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            // Same null test as DoWork: no file loaded, or the projection failed, so nothing was
            // imported.
            if (GM.gm.imp_view == null)
            {
                GM.gm.OnToast(new RFAlert() { MessageResource = "C_MISSING_FILE", Color = ColorEnum.Red });
                return;
            }
            GM.gm.OnToast(new RFAlert() { MessageResource = "C_FINISHED", Color = ColorEnum.Green });

        }

        /// <summary>
        /// Kept as a subscribed handler. DoWork never calls ReportProgress, so this does not run.
        /// </summary>
        private void Bw_Save_Columns_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the worker thread and waits there for the import, so RunWorkerCompleted fires
        /// after it has finished.
        /// </summary>
        private void Bw_Save_Columns_DoWork(object sender, DoWorkEventArgs e)
        {
            // Returns before importing when no sheet was loaded. The completion handler reports
            // this case by the same test.
            if (GM.gm.imp_view == null)
            {
                return;
            }
            if (Debugger.IsAttached)
            {
                ApiObjectsIntegration ff = new ApiObjectsIntegration();
                ff.FillImportedRowsFromDataTable(GM.gm.imp_t);
                var dfd = ff.Rows;
            }

            // GetAwaiter().GetResult() blocks this worker thread until the task ends and rethrows
            // its exception unwrapped, so e.Error in the completion handler holds the original
            // exception. A null result means no error text was returned.
            var erroMessage = ExcelSimpleIntegration.ExtractDataForImportingFromDataTableDirectly().GetAwaiter().GetResult();
            if (erroMessage != null)
            {
                MessageBox.Show(erroMessage);
            }
        }


        #region MAIN ACTIONS

        /// <summary>
        /// A new BackgroundWorker is made on each click, and all handlers are attached before
        /// RunWorkerAsync. Two quick clicks start two independent imports. Started from the UI
        /// thread, RunWorkerCompleted is raised back on that thread.
        /// </summary>
        private void SaveColumns_Click(object sender, RoutedEventArgs e)
        {

            SaveColumns_Click_pb.IsIndeterminate = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += Bw_Save_Columns_DoWork;
            bw.WorkerReportsProgress = true;
            bw.ProgressChanged += Bw_Save_Columns_ProgressChanged;
            bw.RunWorkerCompleted += Bw_Save_Columns_RunWorkerCompleted;
            bw.RunWorkerAsync();
            SaveColumns_Click_pb.IsIndeterminate = false;
        }

        private void SaveSettings_Click(object sender, RoutedEventArgs e)
        {
            SAVE_COMPANY_INFO();
        }

        private void FILTER_BY_FAMILY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void FILTER_TEXT_TAG_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// When the expander is open, the window stops handling Grid_KeyDown so typing in it does
        /// not reach the grid; closing it adds the handler again, once.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Removing a handler that is not attached does nothing. Delegates compare equal by
            // target and method, so a fresh KeyEventHandler over Grid_KeyDown removes the earlier
            // one.
            var expander = (Expander)sender;
            if (expander.IsExpanded)
            {
                this.KeyDown -= new KeyEventHandler(Grid_KeyDown);
                return;
            }
            // Remove-then-add keeps exactly one subscription even if the expander closes several
            // times: after two collapses, KeyDown still calls Grid_KeyDown once.
            this.KeyDown -= new KeyEventHandler(Grid_KeyDown);
            this.KeyDown += new KeyEventHandler(Grid_KeyDown);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The network manager is torn down first, then Shutdown ends the application.
            networkManager.Destory();

            Application.Current.Shutdown();
        }

        private void MaximizeRestoreButton_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than Normal, including Minimized, goes to Normal. Only Normal goes
            // to Maximized. Acts on Application.Current.MainWindow rather than on this instance.
            if (Application.Current.MainWindow.WindowState == WindowState.Normal)
            {
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
                return;
            }
            Application.Current.MainWindow.WindowState = WindowState.Normal;
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Button).Background = new SolidColorBrush(Colors.Violet);
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Button).Background = new SolidColorBrush(Colors.Transparent);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // DragMove throws InvalidOperationException when the left button is no longer down.
            // The empty catch drops that case so a quick click does nothing.
            try
            {
                DragMove();

            }
            catch { }

        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).DragMove();
        }

        private void CreateNewCategory_Click(object sender, RoutedEventArgs e)
        {

            // A blank ObjectFamily marked IsCategory is stored as the current category before the
            // category card is created.
            GM.gm.__CURRENT_CATEGORY = new ObjectFamily() { IsCategory = true };
            GM.gm.OnPlaceAControlIntoDrawer(new CardObjectCategory());
        }

        private void GoBackCategory_Click(object sender, RoutedEventArgs e)
        {
            GM.gm.__CURRENT_CATEGORY = null;
        }

        private void SaveCategory_Click(object sender, RoutedEventArgs e)
        {

        }

        public void GLOBAL_EDIT(object sender, RoutedEventArgs e)
        {
            // Tag tells the two uses of this handler apart. FindParent finds the row holding the
            // button, and Item is the object bound to that row.
            var tag = (sender as Button).Tag?.ToString();
            var row = (sender as Button).FindParent<DataGridRow>().Item;

            if (row != null)
            {
                // Clears every __CURRENT_* field listed in MakeAllCurrentsNull, so a selection
                // from an earlier edit does not carry over to this one.
                MakeAllCurrentsNull();
            }

            if (row is MobileEquipment)
            {
                // No Tag opens the mobile equipment card. Any Tag only stores the row as the
                // tagged equipment and opens no drawer.
                if (tag == null)
                {
                    GM.gm.__CURRENT_MOBILE_EQUIPMENT = row as MobileEquipment;
                    GM.gm.OnPlaceAControlIntoDrawer(new CardMobileEquipment());
                }
                else
                {
                    GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED = row as MobileEquipment;
                }
            }
        }

        private void EDIT_TAGGED_ZONE(object sender, MouseButtonEventArgs e)
        {
            // The sender here is the row itself, not a button inside it. Only Zone items open the
            // zone tags control.
            var row = (sender as DataGridRow).Item;
            if (row is Zone)
            {
                GM.gm.__CURRENT_ZONE_TAGGED = row as Zone;
                GM.gm.OnPlaceAControlIntoDrawer(new OneZoneTagsUI());
            }

        }

        public void EDIT_ZONE_BTN(object sender, RoutedEventArgs e)
        {

            var tag = (sender as Button).Tag?.ToString();
            var row = (sender as Button).FindParent<DataGridRow>().Item;

            // Unlike GLOBAL_EDIT, earlier __CURRENT_* values are not cleared here. No Tag opens
            // the zone card, and any Tag opens the zone tags control.
            if (row is Zone)
            {
                if (tag == null)
                {
                    GM.gm.__CURRENT_ZONE = row as Zone;
                    GM.gm.OnPlaceAControlIntoDrawer(new CardZone());
                }
                else
                {
                    GM.gm.__CURRENT_ZONE_TAGGED = row as Zone;
                    GM.gm.OnPlaceAControlIntoDrawer(new OneZoneTagsUI());
                }

            }

        }

        public void EDIT_RESPONSIBLE_BTN(object sender, RoutedEventArgs e)
        {
            var tag = (sender as Button).Tag?.ToString();
            var row = (sender as Button).FindParent<DataGridRow>().Item;

            if (row is Responsible)
            {
                GM.gm.__CURRENT_RESPONSIBLE = row as Responsible;
                // The card gets the responsible's ID through its initializer, read back from the
                // field set on the line before.
                GM.gm.OnPlaceAControlIntoDrawer(new CardResponsible() { Responsible_ID = GM.gm.__CURRENT_RESPONSIBLE.ID });
            }
        }

        private void PHRASE_EDIT(object sender, RoutedEventArgs e)
        {

            var row = (sender as Button).FindParent<DataGridRow>().Item;

            if (row is RFPhrase)
            {
                GM.gm.__CURRENT_PHRASE = row as RFPhrase;
                GM.gm.OnPlaceAControlIntoDrawer(new CardPhrases());
            }

        }

        private void STATUS_EDIT(object sender, RoutedEventArgs e)
        {
            var tag = (sender as Button).Tag?.ToString();
            var row = (sender as Button).FindParent<DataGridRow>().Item;

            if (row is InventoryStatus)
            {
                GM.gm.__CURRENT_STATUS = row as InventoryStatus;
                GM.gm.OnPlaceAControlIntoDrawer(new CardStatus());
            }
        }

        private void CATEGORY_EDIT(object sender, RoutedEventArgs e)
        {
            var row = (sender as Button).FindParent<DataGridRow>().Item;

            if (row is ObjectFamily)
            {
                GM.gm.__CURRENT_CATEGORY = row as ObjectFamily;
                GM.gm.OnPlaceAControlIntoDrawer(new CardObjectCategory());
            }
        }

        private void POSITION_EDIT(object sender, RoutedEventArgs e)
        {
            var row = (sender as Button).FindParent<DataGridRow>().Item;

            if (row is Positions)
            {
                GM.gm.__CURRENT_POSITION = row as Positions;
                GM.gm.OnPlaceAControlIntoDrawer(new CardPosition());
            }
        }


        /// <summary>
        /// Resets the ten __CURRENT_* selections listed below. The phrase, status, position and
        /// Excel mapping selections are not among them and keep their values.
        /// </summary>
        private void MakeAllCurrentsNull()
        {
            // In the Settings-only mode (no connection at start) there is no model to clear.
            if (GM.gm == null) return;
            GM.gm.__CURRENT_CATEGORY = null;
            GM.gm.__CURRENT_OBJECT_FAMILY = null;
            GM.gm.__CURRENT_ZONE = null;
            GM.gm.__CURRENT_ZONE_TAGGED = null;
            GM.gm.__CURRENT_RESPONSIBLE = null;
            GM.gm.__CURRENT_CAMPAIGN = null;
            GM.gm.__CURRENT_MOBILE_EQUIPMENT = null;
            GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED = null;
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT = null;
            GM.gm.__CURRENT_ATTRIBUTE = null;
        }



        private void GoToLabelingButton_Click(object sender, RoutedEventArgs e)
        {
            // The outer tab is selected first, then the inner one, so SUB_TAB_LABELING is picked
            // inside the labeling tab.
            GRAND_TAB.SelectedItem = GRAND_TAB_LABELING;
            TAB_LABELING.SelectedItem = SUB_TAB_LABELING;
        }

        private void GoToOperativeButton_Click(object sender, RoutedEventArgs e)
        {
            GRAND_TAB.SelectedItem = GRAND_TAB_OPERATIVE;
        }

        #endregion

        private void GRAND_TAB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Uses non-short-circuit &, so both selections are read. Only the inventory sub-tab of
            // the labeling tab gets focus, a single KeyUp handler (remove-then-add) and a running
            // local timer.
            if (GRAND_TAB.SelectedItem == GRAND_TAB_LABELING & TAB_LABELING.SelectedItem == SUB_TAB_INVENTORY)
            {
                SUB_TAB_INVENTORY.Focus();
                SUB_TAB_INVENTORY.KeyUp -= new KeyEventHandler(Grid_KeyDown);
                SUB_TAB_INVENTORY.KeyUp += new KeyEventHandler(Grid_KeyDown);
                SUB_TAB_INVENTORY.StartLocalTimer();
                return;
            }

            // Leaving that tab stops the timer and detaches KeyUp. Removing an unattached handler
            // is harmless.
            SUB_TAB_INVENTORY.StopLocalTimer();
            SUB_TAB_INVENTORY.KeyUp -= new KeyEventHandler(Grid_KeyDown);
        }


        #region CAMPAIGN
        private void GoBackCampaign_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SaveCampaign_Click(object sender, RoutedEventArgs e)
        {

        }

        private void CreateNewCampaign_Click(object sender, RoutedEventArgs e)
        {
            // A blank Campaign is stored as current before the campaign card is created.
            GM.gm.__CURRENT_CAMPAIGN = new Campaign();
            GM.gm.OnPlaceAControlIntoDrawer(new CardCampaign());

        }
        #endregion

        #region MAIN

        private void MENU_APP_LANGUAGES_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comb = sender as ComboBox;
            // A selection that is not a CultureInfo gives null and changes nothing.
            var current_lang = comb.SelectedItem as CultureInfo;
            if (current_lang != null)
            {
                var lang = current_lang;
                {
                    if (lang != null)
                    {
                        App.Language = lang;
                        // The culture's two-letter ISO code is uppercased, and Armenian "HY" is
                        // stored as "AM". For example, hy-AM gives "AM" and en-US gives "EN".
                        var lang2 = lang.TwoLetterISOLanguageName.ToUpper();
                        if (lang2 == "HY")
                        {
                            lang2 = "AM";
                        }

                        GM.Lang = lang2;
                        // Refreshing the statuses grid re-evaluates its rows after GM.Lang
                        // changes.
                        DG_STATUSES_TABLE.Items.Refresh();
                    }

                }
            }
        }

        #endregion

        #region SETTINGS

        private void SETTINGS_BTN_STRUCT_XML_SAVE_Click(object sender, RoutedEventArgs e)
        {
            DataTable table = new DataTable();
            string docPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Reads every column row of information_schema for the database named in GM._DB_. A
            // "]" in the name is doubled to stay inside the bracketed identifier, so a]b becomes
            // [a]]b]. A null name leaves empty brackets.
            table = Actions.PopulateSELECT($"select * FROM [{GM._DB_?.Replace("]", "]]")}].information_schema.columns");
            try
            {
                // Writes to structInfo_LAST.xml in the Personal folder, replacing any earlier
                // export of the same name.
                table.WriteXml($"{docPath}\\structInfo_LAST.xml");
                MessageBox.Show("The structure is saved in My Documents folder");
            }
            catch (Exception ex)
            {
                // Stops in the debugger only when one is attached. The error is shown in every
                // case.
                if (Debugger.IsAttached) Debugger.Break();
                MessageBox.Show(ex.Message, "ER");
            }


        }


        #endregion


        private void Button_Click_20(object sender, RoutedEventArgs e)
        {


        }

        #region KEYBOARD INTERRUPTIONS

        private void DataGridRow_MouseEnter(object sender, MouseEventArgs e)
        {
            hoverRow(sender, e);
        }


        #endregion


        #region 3 STAGES OF SETTINGS
        private void BTN_CREATE_NEW_COMPANY_Click(object sender, RoutedEventArgs e)
        {
            // The new login and password are kept in window fields before any checks run.
            newLOGINglobal = newLOGIN.Text;
            newPQglobal = newPQ1.Password;
            // In the Settings-only mode (no connection at start) the model was never created.
            if (GM.gm == null) GM.gm = new GM();
            GM.gm.__CREATE_NEW_SQL_CONNECTION = new CLASS_SQL_CONNECTION { Database = SET_DB_NEW.Text, ServerPath = SET_SERVER_NEW.Text, ServerPq = SET_PQ_NEW.Password, ServerUser = SET_SA_NEW.Text };
            var error_message = "";
            // Non-short-circuit | evaluates all three tests. Both passwords must be 7 or more
            // characters and equal.
            if (newPQ1.Password.Length < 7 | newPQ2.Password.Length < 7 | newPQ1.Password != newPQ2.Password)
            {
                error_message = "Password must be at least 7 symbols or two passwords entered are not matching, please try again.";
            }
            // || checks for null before Trim. A trimmed name must be 1 to 123 characters, so a
            // 124-character name or a name of only spaces fails. This message replaces the
            // password message when both checks fail.
            if (GM.gm.__CREATE_NEW_SQL_CONNECTION.Database == null || GM.gm.__CREATE_NEW_SQL_CONNECTION.Database.Trim().Length > 123 || GM.gm.__CREATE_NEW_SQL_CONNECTION.Database.Trim().Length == 0)
            {
                error_message = "The database name is too long (must be less than 124 symbols) or too short";
            }

            if (error_message.Length > 0)
            {
                MessageBox.Show(error_message, "Red");
                return;
            }


            if (GM.gm.__CREATE_NEW_SQL_CONNECTION.Database.Trim().Length < 124 && GM.gm.__CREATE_NEW_SQL_CONNECTION.Database.Trim().Length > 0)
            {
                try
                {
                    CheckDB checkDb = new CheckDB();
                    // The status label is made visible before CreateNewDB runs, and its text is
                    // set by the outcome. CreateNewDB gets the trimmed name and the login and
                    // password from the form.
                    this.SETTINGS_LBL_CREATION_NEW_DATABASE_STATUS_2.Visibility = Visibility.Visible;
                    bool created = checkDb.CreateNewDB(GM.gm.__CREATE_NEW_SQL_CONNECTION.Database.Trim(), GM.gm.__CREATE_NEW_SQL_CONNECTION, newLOGIN.Text,
                        newPQ1.Password);
                    if (created)
                    {
                        this.SETTINGS_LBL_CREATION_NEW_DATABASE_STATUS_2.Foreground = new SolidColorBrush(Colors.Green);
                        this.SETTINGS_LBL_CREATION_NEW_DATABASE_STATUS_2.Content = $"The database {GM.gm.__CREATE_NEW_SQL_CONNECTION?.Database} has been successfully created";
                    }
                    else
                    {
                        this.SETTINGS_LBL_CREATION_NEW_DATABASE_STATUS_2.Foreground = new SolidColorBrush(Colors.Red);
                        this.SETTINGS_LBL_CREATION_NEW_DATABASE_STATUS_2.Content = $"The database didn't created. Try again";
                    }
                }
                catch (Exception ex)
                {
                    // Only the label text changes here, so its color stays whatever an earlier
                    // attempt left.
                    SETTINGS_LBL_CREATION_NEW_DATABASE_STATUS_2.Content = ex.Message.ToString();
                }

            }
            else
            {
                SETTINGS_LBL_CREATION_NEW_DATABASE_STATUS_2.Content = "The database name is too long (must be less than 124 symbols) or too short";
            }
        }


        #endregion

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The grid key handler is attached, once, only while the labeling tab is selected.
            if (GRAND_TAB.SelectedItem != GRAND_TAB_LABELING)
            {
                GRAND_TAB.KeyDown -= new KeyEventHandler(Grid_KeyDown);
                return;
            }
            GRAND_TAB.KeyDown -= new KeyEventHandler(Grid_KeyDown);
            GRAND_TAB.KeyDown += new KeyEventHandler(Grid_KeyDown);


        }

        private void DeveloperDefaultsButton_Click(object sender, RoutedEventArgs e)
        {
            // Fills the four connection fields with fixed developer values. Nothing is saved or
            // connected here.
            SET_DB.Text = "BX_RF";
            SET_PQ.Password = "<password>";
            SET_SA.Text = "hello";
            SET_SERVER.Text = "sql.example,61433";
        }

        private void TetrComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection gives a new empty mapping and leaves the saved setting
            // unchanged.
            var selected = (sender as System.Windows.Controls.ComboBox).SelectedItem as ProductImportExcelMapping;
            if (selected == null)
            {
                GM.gm.__CURRENT_EXCEL_MAPPING = new ProductImportExcelMapping();
                return;
            }

            // The chosen mapping's name is persisted in RFCommon settings before the mapping
            // becomes current.
            RFCommon.Properties.Settings.Default.CurrentExcelMapping = selected.Name;
            RFCommon.Properties.Settings.Default.Save();

            GM.gm.__CURRENT_EXCEL_MAPPING = selected;

            var props = typeof(IndividualObject).GetProperties();
            // Each mapping row is matched by OwnField to a property of IndividualObject through
            // reflection. First throws InvalidOperationException when no property has that name. A
            // row whose property carries only IsCompulsoryAttribute gets IsCompulsory true,
            // IsImportant false and the type "own_column_type_not_defined".
            foreach (var ownprop in GM.gm.__CURRENT_EXCEL_MAPPING.MappingTable)
            {
                ownprop.OwnFieldMSSQLType = props.First(o => o.Name == ownprop.OwnField).GetCustomAttribute<MSSSQLTypeAttribute>() != null ? props.First(o => o.Name == ownprop.OwnField).GetCustomAttribute<MSSSQLTypeAttribute>().MSSSQLType : "own_column_type_not_defined";
                ownprop.IsImportant = props.First(o => o.Name == ownprop.OwnField).GetCustomAttribute<IsImportantAttribute>() != null;
                ownprop.IsCompulsory = props.First(o => o.Name == ownprop.OwnField).GetCustomAttribute<IsCompulsoryAttribute>() != null;
            }
        }

        private void Button_Click_22(object sender, RoutedEventArgs e)
        {
        }
    }
}
