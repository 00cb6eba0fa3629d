/*
 * Imports product rows from an Excel workbook into the axProducts table and hosts the window's
 * other handlers: grid editing, menu navigation, campaign selection, version display and the
 * database connection check. The upload handler reads the chosen sheet into
 * GM.gm.ExcelImportedDataTable and prepares GM.gm.__CURRENT_EXCEL_MAPPING, whose rows pair target
 * columns with sheet columns or default values. The update handler reads both of those, so it has
 * to run after an upload. It turns the mapped cells into a table variable and a MERGE statement.
 * SaveMappingButton_Click adds the current mapping to the company info, and SAVE_COMPANY_INFO then
 * writes that whole object as XML to the Constants table.
 */
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Deployment.Application;
using RFCommon;
using TetrFramework;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private void PRODUCTS_IMPORT_BTN_UPDATE_OR_SAVE_Click(object sender, RoutedEventArgs e)
        {
            // MappedFieldName holds a sheet column name, because the upload handler fills
            // MappedFieldList from the DataTable's column names. A null here means no primary-key
            // row is mapped to a sheet column.
            string _PrimaryKeyInDB = GM.gm.__CURRENT_EXCEL_MAPPING.MappingTable.FirstOrDefault(o => o.MappedField?.IsPrimaryKey == true)?.MappedField.MappedFieldName;
            // OwnField is the target column name, and @FirstTable uses the same names. That is why
            // this one name serves both sides of the MERGE ON clause.
            string _PrimaryKeyInExcel = GM.gm.__CURRENT_EXCEL_MAPPING.MappingTable.FirstOrDefault(o => o.MappedField?.IsPrimaryKey == true)?.OwnField;
            string _TSQLFieldCreator = "";
            string _TSQLFieldInsertHeaderList = "";
            string _TSQLFieldReaderList = "";
            string _TSQLFieldINSERT = "";
            string _TSQLFieldUpdateHeaderToUpdate = "";

            // Rows mapped to the blank first choice have a null MappedFieldName, so they are
            // dropped unless they carry a default. Any row that passes the primary-key check has a
            // non-null name, so this list is never empty past that check.
            List<QuaberexMapingRow> _ColumnsOK = GM.gm.__CURRENT_EXCEL_MAPPING.MappingTable.Where(o => o.MappedField?.MappedFieldName != null || !string.IsNullOrWhiteSpace(o.DefaultValue)).ToList();
            if (_PrimaryKeyInDB == null)
            {
                MessageBox.Show("No Primary key in mapped fields is defined. Please define one and try again");
                return;
            }
            // The three joined lists come out the same on every pass. Only the SET list grows, by
            // one entry per kept column.
            foreach (var column in _ColumnsOK)
            {
                _TSQLFieldCreator = string.Join(",", _ColumnsOK.Select(o => "[" + o.OwnField + "] " + o.OwnFieldMSSQLType));
                _TSQLFieldInsertHeaderList = string.Join(",", _ColumnsOK.Select(o => "[" + o.OwnField + "]"));
                _TSQLFieldReaderList = string.Join(",", _ColumnsOK.Select(o => "s.[" + o.OwnField + "]"));
                // For columns Code nvarchar(50) and Price decimal(18,2) this yields "DECLARE
                // @FirstTable TABLE ([Code] nvarchar(50),[Price] decimal(18,2)); INSERT INTO
                // @FirstTable ([Code],[Price]) SELECT * FROM (VALUES ". The open parenthesis is
                // closed when the AS temp clause is appended.
                _TSQLFieldCreator = @"DECLARE @FirstTable TABLE (" + _TSQLFieldCreator + ");\r\n                                INSERT INTO @FirstTable \r\n                                 (" + _TSQLFieldInsertHeaderList + ")\r\n                                SELECT * FROM (VALUES ";
                // Entries take the form "t.Code = s.Code,". Unlike the other lists, these names
                // are not bracketed.
                _TSQLFieldUpdateHeaderToUpdate += "t." + column.OwnField + " = s." + column.OwnField + ",";
            }
            // The loop leaves one trailing comma after the last SET entry.
            _TSQLFieldUpdateHeaderToUpdate = _TSQLFieldUpdateHeaderToUpdate.RemoveLastChar();
            // Each sheet row becomes one VALUES tuple, with its values in _ColumnsOK order so they
            // line up with the header list.
            foreach (DataRow row in GM.gm.ExcelImportedDataTable.Rows)
            {
                string _TSQLDataInsert = "";
                foreach (QuaberexMapingRow mappedRow in _ColumnsOK)
                {
                    string sqlString = "";
                    // A row with a non-blank default ignores the sheet and writes the same default
                    // for every imported row.
                    if (string.IsNullOrWhiteSpace(mappedRow.DefaultValue))
                    {
                        //"Normal Value. Not Default"
                        string _MapedField = mappedRow.MappedField?.MappedFieldName;
                        // A DBNull cell gives an empty string from ToString, so it falls into the
                        // blank branch and becomes NULL. Whitespace-only cells do the same.
                        if (row[_MapedField] != null && !string.IsNullOrWhiteSpace(row[_MapedField].ToString()))
                        {
                            //value is not DBNull and not null
                            if (mappedRow.OwnFieldMSSQLType.Contains("char"))
                            {
                                // Any type containing "char" (char, varchar, nchar, nvarchar) is
                                // written as a Unicode literal with quotes doubled. For example,
                                // O'Neil becomes N'O''Neil'.
                                sqlString = "N'" + row[_MapedField].ToString().Replace("'", "''") + "'";
                            }
                            else
                            {
                                string cellValue = (row[_MapedField].ToString() ?? "").Trim();
                                // For other types, "12.5" or "1e3" is written bare, while "12,5"
                                // becomes N'12,5' and SQL Server is left to convert it. A "no
                                // idea" type from the upload handler contains no "char", so its
                                // values take this path.
                                sqlString = IsNumericLiteral(cellValue) ? cellValue : "N'" + cellValue.Replace("'", "''") + "'";
                            }
                        }
                        else
                        {
                            sqlString = "NULL";
                        }
                    }
                    else
                    {
                        //"Normal Value. Default" 
                        if (mappedRow.OwnFieldMSSQLType.Contains("char"))
                        {
                            sqlString = "N'" + mappedRow.DefaultValue.Replace("'", "''") + "'";
                        }
                        else
                        {
                            // A default for a non-char column goes in verbatim, so it must already
                            // be valid SQL text, such as 0.
                            sqlString = mappedRow.DefaultValue ?? "";
                        }
                    }
                    _TSQLDataInsert += sqlString + ",";
                }
                _TSQLDataInsert = _TSQLDataInsert.RemoveLastChar();
                // Two rows produce "(N'A1',12.5),(N'B2',NULL),". The final comma is dropped after
                // the loop.
                _TSQLFieldINSERT += @"(" + _TSQLDataInsert + "),";
            }
            _TSQLFieldINSERT = _TSQLFieldINSERT.RemoveLastChar();


            _TSQLFieldCreator += _TSQLFieldINSERT;

            // This closes the VALUES subquery and names its columns. A complete tail reads
            // "...(N'B2',NULL)) AS temp ([Code],[Price]);".
            _TSQLFieldCreator += @") AS temp (" + _TSQLFieldInsertHeaderList + ");";
            // A match on the primary-key column updates every kept column, and a sheet row with no
            // match is inserted. Any product absent from this sheet gets IsDeleted = 1, so the
            // upload is treated as the full product list.
            var res = Actions.TSQL_NONQUERY_WITH_EXCEPTION(_TSQLFieldCreator + " \r\n                    MERGE [" + GM._DB_ + "].[dbo].[axProducts]  t \r\n                        USING @FirstTable s\r\n                    ON (s." + _PrimaryKeyInExcel + " = t." + _PrimaryKeyInExcel + @")
                    WHEN MATCHED
                        THEN UPDATE SET 
                           " + _TSQLFieldUpdateHeaderToUpdate + @"
                    WHEN NOT MATCHED BY TARGET 
                        THEN INSERT (" + _TSQLFieldInsertHeaderList + @")
                             VALUES (" + _TSQLFieldReaderList + @")
                    WHEN NOT MATCHED BY SOURCE 
                        THEN UPDATE SET 
                            t.IsDeleted = 1;");
            // A null result means the batch ran. Otherwise the returned object's Message is shown.
            if (res == null)
            {
                MessageBox.Show("Saved/updated OK.");
            }
            else
            {
                MessageBox.Show("Didn't saved/updated. " + res.Message);
            }

        }


        /// <summary>
        /// Accepts an optional sign, then digits with an optional fraction or a fraction starting
        /// with a dot, then an optional exponent. "-3", "4.", ".5" and "1e-3" match, while "1,5",
        /// "0x1F" and "" do not.
        /// </summary>
        private static bool IsNumericLiteral(string value)
        {
            return Regex.IsMatch(value, @"^[+-]?(\d+(\.\d*)?|\.\d+)([eE][+-]?\d+)?$");
        }

        private void PRODUCTS_IMPORT_BTN_UPLOADX_Click(object sender, RoutedEventArgs e)
        {
            // The header row and footer count are kept so that a fresh mapping created below keeps
            // the values already set.
            var _tmpHeaderRowNo = GM.gm.__CURRENT_EXCEL_MAPPING.HeaderRowNo;
            var _tmpFooterRowsQty = GM.gm.__CURRENT_EXCEL_MAPPING.FooterRowsQty;

            // Looks up the mapping saved under the name in the user settings. The current mapping
            // is replaced before the file dialog opens, even if the dialog is then cancelled.
            GM.gm.__CURRENT_EXCEL_MAPPING = GM.gm.__COMPANYINFO.ProductImportExcelMappings.FirstOrDefault(o => o.Name == RFCommon.Properties.Settings.Default.CurrentExcelMapping);

            if (GM.gm.__CURRENT_EXCEL_MAPPING == null)
            {
                GM.gm.__CURRENT_EXCEL_MAPPING = new ProductImportExcelMapping
                {
                    HeaderRowNo = _tmpHeaderRowNo,
                    FooterRowsQty = _tmpFooterRowsQty
                };
            }

            var file = "";
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "xlsx files (*.xlsx)|*.xlsx";
            if (openFileDialog.ShowDialog() == true)
                file = openFileDialog.FileName;
            // A cancelled dialog leaves file empty and ends the handler before any sheet is read.
            if (file.Trim() == "") return;

            // HeaderRowNo and FooterRowsQty tell the reader where the header sits and how many
            // rows to drop at the bottom.
            var dt = myXL_EPPlus.GetDataTableFromExcel(file, GM.gm.__CURRENT_EXCEL_MAPPING.HeaderRowNo, GM.gm.__CURRENT_EXCEL_MAPPING.FooterRowsQty);
            DG_IMPORT_FROM_OTHER_SQLX.ItemsSource = dt.DefaultView;
            // Stored so PRODUCTS_IMPORT_BTN_UPDATE_OR_SAVE_Click can read the rows later.
            GM.gm.ExcelImportedDataTable = dt;
            PRODUCT_IMPORT_RESULTX.Text = "Found " + dt.Rows.Count.ToString() + " items to be imported. To import them PRESS [IMPORT] Button"; ;
            UploadBackGrid.Visibility = Visibility.Visible;



            int labelCounter = 0;
            PropertyInfo[] pm;
            pm = typeof(IndividualObject).GetProperties();
            // The empty first entry is the "not mapped" choice. Its null name is what the update
            // handler filters out.
            var mappedFields = new List<MappedField>
            {
                new MappedField{},
            };
            foreach (DataColumn column2 in dt.Columns)
            {
                mappedFields.Add(new MappedField { MappedFieldName = column2.ColumnName });
            }

            // Only a mapping without a Name, such as the fallback built above, gets rows generated
            // from IndividualObject's properties. A stored mapping keeps its saved rows.
            if (GM.gm.__CURRENT_EXCEL_MAPPING.Name == null)
            {
                foreach (var propertyInfoPM in pm)
                {
                    var resultTranslationAttribute = propertyInfoPM.GetCustomAttribute<DisplayAsAttribute>();
                    // The condition is always true, so every public property of IndividualObject
                    // gets a mapping row.
                    if (resultTranslationAttribute != null || true)
                    {
                        // With no DisplayAs attribute the lookup uses an empty key. If no string
                        // resource comes back, the property name is used instead.
                        var translatedPropName = Application.Current.TryFindResource(resultTranslationAttribute?.Translation ?? "") as string;
                        if (translatedPropName == null) { translatedPropName = propertyInfoPM.Name; }
                        // OwnField comes from NameInSqlTable, otherwise the property name. The SQL
                        // type comes from MSSSQLType, otherwise the text "no idea". Without
                        // IgnoreRender, IsVisible is true only when DisplayAs is present. IDs run
                        // 1, 2, 3 in property order.
                        GM.gm.__CURRENT_EXCEL_MAPPING.MappingTable.Add(new QuaberexMapingRow
                        {
                            ID = ++labelCounter,
                            OwnField = propertyInfoPM.GetCustomAttribute<NameInSqlTableAttribute>() != null ? propertyInfoPM.GetCustomAttribute<NameInSqlTableAttribute>().ColumnInSql : propertyInfoPM.Name,
                            OwnFieldTranslation = translatedPropName,
                            OwnFieldType = propertyInfoPM.Name.ToString(),
                            OwnFieldMSSQLType = propertyInfoPM.GetCustomAttribute<MSSSQLTypeAttribute>() != null ? propertyInfoPM.GetCustomAttribute<MSSSQLTypeAttribute>().MSSSQLType : "no idea",
                            IsVisible = propertyInfoPM.GetCustomAttribute<IgnoreRenderAttribute>() != null ? !propertyInfoPM.GetCustomAttribute<IgnoreRenderAttribute>().IgnoreThis : resultTranslationAttribute != null,
                            IsImportant = propertyInfoPM.GetCustomAttribute<IsImportantAttribute>() != null,
                            MappedFieldList = mappedFields.ToObservableCollection(),
                            IsCompulsory = propertyInfoPM.GetCustomAttribute<IsCompulsoryAttribute>() != null,
                            IsPrimaryKey = propertyInfoPM.GetCustomAttribute<IsPrimaryKeyAttribute>() != null
                        });

                    }
                }
            }
            // Rows whose IsImportant is not false get key 1 and so sort after the others. OrderBy
            // keeps the existing order within each group.
            GM.gm.__CURRENT_EXCEL_MAPPING.MappingTable = GM.gm.__CURRENT_EXCEL_MAPPING.MappingTable.OrderBy(o => o.IsImportant != false ? 1 : 0).ToObservableCollection();
            // Bindings to __CURRENT_EXCEL_MAPPING are notified because MappingTable was replaced
            // by a new collection.
            GM.gm.RaisePropertyChanged("__CURRENT_EXCEL_MAPPING");
            // Every row, including those of a stored mapping, gets the current sheet's column
            // list. The choices therefore always match the workbook just opened.
            foreach (var add in GM.gm.__CURRENT_EXCEL_MAPPING.MappingTable)
            {
                add.MappedFieldList = mappedFields.ToObservableCollection();
            }

        }

        private void SAVE_COMPANY_INFO_Click(object sender, RoutedEventArgs e)
        {
            SAVE_COMPANY_INFO();
        }

        /// <summary>
        /// Serialises the whole company info, including its Excel mappings, and replaces the single
        /// COMPANY_INFO row inside one transaction: delete first, then insert. Quotes are doubled
        /// for the N'' literal, and a null XML string yields an empty literal.
        /// </summary>
        public void SAVE_COMPANY_INFO()
        {
            var _currentCompanyXML = GM.gm.__COMPANYINFO.XmlSerializeToString();
            if (Actions.PopulateNonQuery(@" BEGIN TRAN T1;   
                    DELETE [" + GM._DB_ + @"].[dbo].[Constants] WHERE ConstantName='COMPANY_INFO';
                    INSERT [" + GM._DB_ + @"].[dbo].[Constants] (ConstantName, ConstantValueXML) VALUES ('COMPANY_INFO', N'" + _currentCompanyXML?.Replace("'", "''") + @"');
                    COMMIT TRAN T1;"))
            {
                // Both outcome messages come from string resources, so their text depends on the
                // loaded resource dictionaries.
                MessageBox.Show(TryFindResource("C_SAVED") as string);
            }
            else
            {
                MessageBox.Show(TryFindResource("C_NOT_SAVED") as string);
            }
        }

        private void SaveMappingButton_Click(object sender, RoutedEventArgs e)
        {
            // A new mapping joins the company's list, which SAVE_COMPANY_INFO stores as XML.
            if (!GM.gm.__COMPANYINFO.ProductImportExcelMappings.Contains(GM.gm.__CURRENT_EXCEL_MAPPING)) GM.gm.__COMPANYINFO.ProductImportExcelMappings.Add(GM.gm.__CURRENT_EXCEL_MAPPING);
            SAVE_COMPANY_INFO();
        }

        /// <summary>
        /// Removing before adding keeps exactly one Grid_KeyDown subscription, however many times
        /// the inventory tab is selected.
        /// </summary>
        private void TAB_LABELING_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TAB_LABELING.SelectedItem == SUB_TAB_INVENTORY)
            {
                SUB_TAB_INVENTORY.KeyDown -= Grid_KeyDown;
                SUB_TAB_INVENTORY.KeyDown += Grid_KeyDown;
            }
        }

        /// <summary>
        /// Starts editing the row when a cell takes focus, then moves focus to the first Control
        /// inside the cell so typing goes straight into its editor.
        /// </summary>
        private void DataGrid_CellGotFocus(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource.GetType() == typeof(System.Windows.Controls.DataGridCell))
            {
                // Starts the Edit on the row;
                var grd = (System.Windows.Controls.DataGrid)sender;
                grd.BeginEdit(e);

                Control control = GetFirstChildByType<Control>(e.OriginalSource as DataGridCell);
                if (control != null)
                {
                    control.Focus();
                }
            }
        }

        /// <summary>
        /// Searches depth-first: each child is tested before its own descendants, and then the next
        /// sibling. Returns the first match found, or null when the subtree holds no T.
        /// </summary>
        private T GetFirstChildByType<T>(DependencyObject prop) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(prop); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(prop, i);

                if (child == null)
                    continue;

                T castedProp = child as T;
                if (castedProp != null)
                    return castedProp;

                castedProp = GetFirstChildByType<T>(child);

                if (castedProp != null)
                    return castedProp;
            }
            return null;
        }

        /// <summary>
        /// Begins editing on cell selection. Marking the event handled stops it from routing
        /// further up the tree.
        /// </summary>
        private void DataGridCell_Selected(object sender, RoutedEventArgs e)
        {
            // Lookup for the source to be DataGridCell
            if (e.OriginalSource.GetType() == typeof(DataGridCell))
            {
                // Starts the Edit on the row;
                var grd = (System.Windows.Controls.DataGrid)sender;
                grd.BeginEdit(e);
                e.Handled = true;
            }
        }

        private void DG_OBJECTS_TAGGED_LABELING_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {


        }

        private void OpenMenu_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // The button's Tag text chooses the tab pair to show. Tags not listed here do nothing.
            switch (button.Tag.ToString())
            {
                case "Input":
                    GRAND_TAB.SelectedItem = GRAND_TAB_LABELING;
                    TAB_LABELING.SelectedItem = TAB_LABELING_INPUT;
                    break;
                case "Labeling":
                    GRAND_TAB.SelectedItem = GRAND_TAB_LABELING;
                    TAB_LABELING.SelectedItem = SUB_TAB_LABELING;
                    break;
                case "InventoryProcess":
                    // The inventory tab opens only when a campaign ID above zero is set. Otherwise
                    // the prompt to select a campaign is shown instead.
                    if (GM.gm.ProcessIDCampaign > 0)
                    {
                        GRAND_TAB.SelectedItem = GRAND_TAB_LABELING;
                        TAB_LABELING.SelectedItem = SUB_TAB_INVENTORY;
                        Select_A_Campaign.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Select_A_Campaign.Visibility = Visibility.Visible;
                    }
                    break;
                case "Output":
                    GRAND_TAB.SelectedItem = GRAND_TAB_LABELING;
                    TAB_LABELING.SelectedItem = SUB_TAB_OUTPUT;
                    break;
                case "NewUXUI":
                    var mnw = new MainWindowUX();
                    mnw.Show();
                    break;
                case "Object":
                    GRAND_TAB.SelectedItem = GRAND_TAB_LABELING;
                    TAB_LABELING.SelectedItem = SUB_TAB_LABELING;
                    break;
                case "Responsible":
                    GRAND_TAB.SelectedItem = GRAND_TABITEM_TABLES;
                    TABCONTROL_TABLES.SelectedItem = TABITEM_TABLES_RESPONSIBLES;
                    break;
                case "Zone":
                    GRAND_TAB.SelectedItem = GRAND_TABITEM_TABLES;
                    TABCONTROL_TABLES.SelectedItem = TABITEM_TABLES_ZONES;
                    break;
                case "Class of object":
                    GRAND_TAB.SelectedItem = GRAND_TABITEM_TABLES;
                    TABCONTROL_TABLES.SelectedItem = TABITEM_TABLES_Object;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// After a campaign change, refreshes object statuses and reapplies the grid filter. It
        /// then clears every IsJustNowFound flag and rebuilds the not-in-place list from objects
        /// with IDRichStatus 6 found in the current process zone.
        /// </summary>
        private async void CBX_ASSIGN_CAMPAING_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GM.gm.ProcessIDCampaign != 0)
            {
                Select_A_Campaign.Visibility = Visibility.Collapsed;
            }
            await Fetcher.FillStatuses(GM.gm.__OBJECTS_INDIVIDUAL, true);
            // The default view is the one shared by every control bound to that same source.
            ICollectionView view2 = CollectionViewSource.GetDefaultView(DG_OBJECTS_TAGGED_LABELING.ItemsSource);
            if (view2 != null)
            {
                view2.Filter = w => { return GM.GetFilterPredicate(w); };
            }
            GM.gm.__OBJECTS_INDIVIDUAL.ToList().ForEach(o => o.IsJustNowFound = false);
            GM.gm.RaisePropertyChanged("__OBJECTS_INDIVIDUAL_FOUND_JUST_NOW");
            GM.gm.__OBJECTS_INDIVIDUAL_NOT_IN_PLACE = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.IDRichStatus == 6 && o.IDZoneFoundIn == GM.gm.ProcessIDZone).ToObservableCollection();

        }

        private string getRunningVersion()
        {
            string version = "DebugMode 0.0.0.0";
            if (!Debugger.IsAttached)
            {
                try
                {
                    // CurrentDeployment throws when the app was not deployed this way. The catch
                    // then leaves the debug text in place, which triggers the next lookup.
                    ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                    version = "Version: " + ad?.CurrentVersion?.ToString();
                }
                catch
                {
                }
                if (version.Contains("0.0.0.0"))
                {
                    // A found MSI version is returned as the bare string, without the "Version: "
                    // prefix used above.
                    version = GetVersionFromMSIInstallation();
                    if (version == null && !System.Diagnostics.Debugger.IsAttached)
                    {
                        try
                        {
                            var v = Windows.ApplicationModel.Package.Current.Id.Version;
                            version = $"version(i): {v.Major}.{v.Minor}.{v.Build}.{v.Revision}";
                        }
                        catch
                        {
                            version = "0.0.457 msi";
                        }
                    }
                }
            }
            return version;
        }

        /// <summary>
        /// Queries WMI's Win32_Product class for the product with the fixed identifying number and
        /// returns the Version of the first result. It returns null when nothing matches or the
        /// query throws.
        /// </summary>
        private string GetVersionFromMSIInstallation()
        {
            string productCode = "f5b2c7a1-dc9e-4d38-9d06-bd3e2f9c5477";

            string query = $"SELECT Version FROM Win32_Product WHERE IdentifyingNumber = '{productCode}'";

            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

                foreach (ManagementObject obj in searcher.Get())
                {
                    return obj["Version"].ToString();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error fetching version: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Builds connection settings from the form fields and tests them. The save button is
        /// enabled only after a successful check and disabled again after a failed one.
        /// </summary>
        private void Button_Check_DB_Settings(object sender, RoutedEventArgs e)
        {
            if (GM.CheckCurrentConnection(new SqlConnectionSettings(true)
            {
                DB = SET_DB.Text,
                Pq = SET_PQ.Password,
                UseWindowsIntegratedSecurity = CKB_USE_INTEGRATED_SECURITY.IsChecked.GetValueOrDefault(),
                Server = SET_SERVER.Text,
                User = SET_SA.Text
            }))
            {
                DB_STATUS_ICON.Kind = MaterialDesignThemes.Wpf.PackIconKind.CheckboxMarkedCircle;
                DB_STATUS_ICON.Foreground = new SolidColorBrush(Colors.Green);
                DB_CONNECTION_SAVE.IsEnabled = true;
                DB_CONNECTION_SAVE.Foreground = new SolidColorBrush(Colors.Green);
                DB_STATUS_TEXT.Text = "CONNECTION IS OK!";
                DB_STATUS_TEXT.Foreground = new SolidColorBrush(Colors.Green);
            }
            else
            {
                // Both outcomes use the same icon kind, so only the colours and the status text
                // show the result.
                DB_STATUS_ICON.Kind = MaterialDesignThemes.Wpf.PackIconKind.CheckboxMarkedCircle;
                DB_STATUS_ICON.Foreground = new SolidColorBrush(Colors.Red);
                DB_CONNECTION_SAVE.IsEnabled = false;
                DB_CONNECTION_SAVE.Foreground = new SolidColorBrush(Colors.Gray);
                DB_STATUS_TEXT.Text = "CONNECTION FAILED !";
                DB_STATUS_TEXT.Foreground = new SolidColorBrush(Colors.Red);
            }
        }


        public void OnReportStatusToExcel1(object sender, RoutedEventArgs e)
        {
        }

        public void OnReportStatusToExcel4(object sender, RoutedEventArgs e)
        {
        }
    }
}
