/*
 * Imports a spreadsheet of inventory rows and writes its values in bulk to SQL Server tables for
 * the property the user selected. The upload command opens a file picker, loads the sheet into
 * Imported2ColumnTable and trims every cell. The save command then runs on a worker thread, reads
 * the selected property and operation type from the instance held in GM.gm, and calls one save
 * method. Most save methods match column 0 against the IDInventory of objects cached in
 * GM.gm.__OBJECTS_INDIVIDUAL, build T-SQL text, run it through Actions and report through
 * GM.gm.OnToast, and most finish by reloading a cache. Upload must come first, since every save
 * method expects Imported2ColumnTable to hold a table.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using TetrFramework;

namespace RFCommon
{
    /// <summary>
    /// Holds the imported sheet and the user's choices (property, operation type, IsForTable) that
    /// decide which bulk save runs, with commands the view binds to for upload and save.
    /// </summary>
    public class RegistraObjectProperties : BaseViewModel
    {

        /// <summary>
        /// Choices offered for the bulk import. SaveImported2ColumnTableToSql switches on these
        /// Name strings exactly, so renaming an entry such as "Zones" leaves it with no save path;
        /// Price Residual, Status and OldInventoryID have no case there and save nothing.
        /// </summary>
        ObservableCollection<RegistraObjectProperty> registraObjectPropertiesCollection = new ObservableCollection<RegistraObjectProperty>
        {
            new RegistraObjectProperty { Name = "Price Initial", LogTableName = "ObjectValues" },
            new RegistraObjectProperty { Name = "Price Residual", LogTableName = "ObjectValues" },
            new RegistraObjectProperty { Name = "Tags", LogTableName = "TagsLog" },
            new RegistraObjectProperty { Name = "Responsibles", LogTableName = "TagsLog" },
            new RegistraObjectProperty { Name = "Zones", LogTableName = "TagsLog" },
            new RegistraObjectProperty { Name = "Status", LogTableName = "StatusesLog" },
            new RegistraObjectProperty { Name = "Conditions", LogTableName = "ConditionsLog" },
            new RegistraObjectProperty { Name = "OldInventoryID", LogTableName = "OldInventoryID" },
        };
        public RegistraObjectProperties() 
        {
            // Both commands are created once here and exposed through get-only properties, so
            // bindings see the same instances for the object's whole life.
            ImportExcel2ColumnsTableCommand = new ActionCommand(OnImportExcel2ColumnsTable);
            SaveImported2ColumnTableToSqlCommand = new ActionCommand(SaveImported2ColumnTableToSql);
        }

        void OnImportExcel2ColumnsTable(object obj) 
        {
            UploadExcelInventoryList2ColumnsUsingEPPlus();
        }

        /// <summary>
        /// Doubles each apostrophe so the value can sit inside a single-quoted T-SQL literal, e.g.
        /// O'Neil becomes O''Neil; null passes through, and string concatenation then writes it as
        /// nothing.
        /// </summary>
        static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        public ICommand ImportExcel2ColumnsTableCommand { get; }
        public ICommand SaveImported2ColumnTableToSqlCommand { get; }
        public ObservableCollection<RegistraObjectProperty> RegistraObjectPropertiesCollection { get { return registraObjectPropertiesCollection; } }
        /// <summary>
        /// Read by the save dispatch together with SelectedProperty; each property saves under one
        /// operation type only, except Conditions, which ignores it.
        /// </summary>
        public RegistraObjectCrudOperationType RegistraObjectCrudOperationType { get; set; }
        public RegistraObjectProperty SelectedProperty { get; set; }
        /// <summary>
        /// For Responsibles, true picks the IDext/name upsert of the Responsibles table and false
        /// picks the per-object log write.
        /// </summary>
        public bool IsForTable { get; set; }
        public DataView imp_2_columns_view { get; set; }
        /// <summary>
        /// Holds the trimmed sheet after upload; every save method reads its columns and rows
        /// directly.
        /// </summary>
        public DataTable Imported2ColumnTable { get; set; }
        public void UploadExcelInventoryList2ColumnsUsingEPPlus()
        {
            // A WinForms dialog is used; cancelling it leaves the current table as it was.
            OpenFileDialog theDialog = new OpenFileDialog();
            theDialog.Filter = "Sheets (*.xls*)|*.xls*|All files(*.*)|*.*";
            if (theDialog.ShowDialog() == DialogResult.OK)
            {
                string path = theDialog.FileName;
                // The table is replaced before the null check, so a load that returns null clears
                // any previously loaded sheet and raises no change notification.
                Imported2ColumnTable = path.ToExcelToDataTableByEPPlus(true);

                if (Imported2ColumnTable == null)
                    return;

                // Sheets with fewer than two columns stop here; wider sheets pass, and each save
                // method checks the column count it needs.
                if(Imported2ColumnTable.Columns.Count<2)
                {
                    GM.gm.OnToast(new RFAlert { Message = "Can import exactly 2 or 3 columns. Cannot import less or more." });
                    return;
                }

                // Works on a copy from the default view and swaps it in only after every cell is
                // trimmed. Each value becomes its trimmed ToString(), so a DBNull cell turns into
                // an empty string, which the save methods' blank checks then skip.
                DataTable trimmedTable = Imported2ColumnTable.DefaultView.ToTable();
                foreach (DataColumn dataColumn in trimmedTable.Columns)
                {
                    foreach (DataRow row in trimmedTable.Rows)
                    {
                        row[dataColumn.ColumnName] = row[dataColumn.ColumnName].ToString().Trim();
                    }
                }
                Imported2ColumnTable = trimmedTable;
                // Imported2ColumnTable is a plain auto-property, so the view has to be told of the
                // new table explicitly.
                RaisePropertyChanged("Imported2ColumnTable");
            }
        }

        /// <summary>
        /// Runs the chosen save on a thread-pool thread; a null SelectedProperty falls to the
        /// default case. Property and operation type come from GM.gm.__RegistraObjectProperties,
        /// not from this instance. Most called saves are async void, so Task.Run completes once the
        /// save reaches its first await of an unfinished task and the rest continues on its own;
        /// this await does not cover the whole save.
        /// </summary>
        async void SaveImported2ColumnTableToSql(object obj)
        {
            await Task.Run(() =>
            {
                switch (GM.gm.__RegistraObjectProperties.SelectedProperty?.Name)
                {
                    case "Price Initial":
                        if(GM.gm.__RegistraObjectProperties.RegistraObjectCrudOperationType == RegistraObjectCrudOperationType.OverwriteAll)
                        {
                            SaveBulkPriceToTaggedProducts();
                        }
                        break;
                    case "Tags":
                        if (GM.gm.__RegistraObjectProperties.RegistraObjectCrudOperationType == RegistraObjectCrudOperationType.AddToExisting)
                        {
                            SaveBulkTagsToTagsLog();
                        }
                        break;
                    case "Responsibles":
                        if (GM.gm.__RegistraObjectProperties.RegistraObjectCrudOperationType == RegistraObjectCrudOperationType.OverwriteAll)
                        {
                            // Chooses between upserting Responsibles by IDext and logging a
                            // responsible for each object row.
                            if (IsForTable)
                                SaveBulkResponsiblesLogForTable();
                            else
                                SaveBulkResponsiblesLog();
                        }
                        break;
                    case "Zones":
                        if (GM.gm.__RegistraObjectProperties.RegistraObjectCrudOperationType == RegistraObjectCrudOperationType.OverwriteAll)
                        {
                            SaveBulkZonesLog();
                        }
                        break;
                    case "Conditions":
                        // Conditions runs whatever the operation type is.
                        SaveBulkConditionsLog();
                        break;
                    default:
                        break;
                }
            });

        }

        /// <summary>
        /// Updates TaggedProducts.Price for each distinct (inventory ID, price) pair of a
        /// two-column sheet and then reloads the object cache; any other width only gets an error
        /// toast.
        /// </summary>
        async void SaveBulkPriceToTaggedProducts()
        {
            HashSet<KeyValue> dictionary = new HashSet<KeyValue>();
            int added = 0;
            if (Imported2ColumnTable.Columns.Count == 2)
            {
                // ToTable(true, ...) keeps distinct pairs only, so a sheet repeating the row A100
                // | 12.5 five times yields one update; Field<string> expects both columns to hold
                // strings.
                dictionary = new HashSet<KeyValue>(Imported2ColumnTable.DefaultView.ToTable(true, Imported2ColumnTable.Columns[0].ColumnName, Imported2ColumnTable.Columns[1].ColumnName).AsEnumerable().Select(m => new KeyValue
                {
                    Key = m.Field<string>(Imported2ColumnTable.Columns[0].ColumnName),
                    Value = m.Field<string>(Imported2ColumnTable.Columns[1].ColumnName),
                }));
                GM.gm.OnToast(new RFAlert { Message = $"{dictionary.Count} Price found", Color = ColorEnum.Green });
                foreach (KeyValue kv in dictionary)
                {
                    float val = 0;
                    // A pair is written only if the key is non-blank, the value parses as a finite
                    // float in the current culture, and a cached object has the same IDInventory
                    // ignoring case; any other pair gets a red toast showing it.
                    if (!string.IsNullOrWhiteSpace(kv.Key) && !string.IsNullOrWhiteSpace(kv.Key) && float.TryParse(kv.Value, out val) && !float.IsNaN(val) && !float.IsInfinity(val) && GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(o=>o.IDInventory?.ToUpper() == kv.Key?.ToUpper()) != null)
                    {
                        // The price is formatted with "R" and the invariant culture so the SQL
                        // literal always uses a dot, e.g. 12.5 stays 12.5 even where the UI
                        // culture writes 12,5. The counter rises only when PopulateNonQuery
                        // reports success.
                        if (Actions.PopulateNonQuery(@"BEGIN TRAN PRICE
                                    UPDATE [" + GM._DB_ + @"].[dbo].[TaggedProducts]
                                           SET [Price] = " + val.ToString("R", CultureInfo.InvariantCulture) + @"
                                    WHERE IDInventory = '" + SqlText(kv.Key) + @"'    
                               COMMIT TRAN PRICE")) added++;
                    }
                    else
                    {
                        GM.gm.OnToast(new RFAlert { Message = kv.Key + " : " + kv.Value + " ?????", Color = ColorEnum.Red });
                    }
                }
                GM.gm.OnToast(new RFAlert { Message = $"Added {added} Prices", Color = ColorEnum.Green });
                // Reloads the cached objects so the new prices show.
                await Fetcher.GetIndividualObjectsEnRiched();
            }
            else
            {
                GM.gm.OnToast(new RFAlert { Message = "Excel must have 2 columns", Color = ColorEnum.Red });
            }
        }
        /// <summary>
        /// Appends one TagsLog row per sheet row whose column 0 matches a cached object's
        /// IDInventory ignoring case and whose column 1 tag is non-empty, sending all rows in one
        /// batch.
        /// </summary>
        public async void SaveBulkTagsToTagsLog()
        {
            // The batch fills a table variable from a VALUES list and then copies it into TagsLog,
            // so every row goes in one round trip; each tuple appended below ends in a comma.
            string query = @"
            DECLARE @FirstTable TABLE ([DateRegistered] datetime, [IDSerial] bigint,  [IDAction] tinyint, [IDDeviceType] int, [IDNature] tinyint, [TagHex] varbinary(max),[IDUser] int);

            INSERT INTO @FirstTable 
                                 ([DateRegistered],[IDSerial],[IDAction],[IDDeviceType],[IDNature],[TagHex],[IDUser])
            SELECT * FROM (VALUES ";

            int added = 0;

            foreach (DataRow row in Imported2ColumnTable.Rows)
            {
                string tag = row[1].ToString().Trim();
                // Rows are read directly rather than through a distinct view, so duplicate sheet
                // rows each produce their own log row.
                var objectIndividual = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(x => x.IDInventory.ToLower() == row[0].ToString().Trim().ToLower());
                if (!string.IsNullOrEmpty(tag) && objectIndividual != null)
                {

                    string tagHex = "NULL";
                    string tagNature = "87";
                    if (!string.IsNullOrEmpty(tag))
                    {
                        // A 24-character tag is read as hex: '0x' is prefixed and style 1 converts
                        // it to 12 bytes of binary. Any other length is stored as the bytes of the
                        // text itself, and the nature code changes from 87 to 88.
                        if (tag.Length == 24)
                        {
                            tagHex = "CONVERT(varbinary(max), '0x'+'" + SqlText(tag) + "', 1)";
                        }
                        else
                        {
                            tagHex = "CONVERT(varbinary(max), '" + SqlText(tag) + "')";
                            tagNature = "88";
                        }
                    }

                    // Each tuple holds the server timestamp, the object's IDSerial, the
                    // change-attributes action code, a NULL device type, the nature code and tag
                    // expression chosen above, and the current user's ID, in the table variable's
                    // column order.
                    query += $@"(CURRENT_TIMESTAMP
                       ,{objectIndividual.IDSerial}
                       
                       ,{(int)LogAction.ChangeproductAttributes}
                       ,NULL
                       
                       ,{tagNature}
                       ,{tagHex}
                       ,{GM.gm.__CURRENT_USER.ID}
                       ),";
                    added++;
                }
            }
            // Drops the trailing comma of the last tuple. With no tuples it would remove the space
            // after VALUES instead and leave an incomplete statement, which is why the batch runs
            // only when added is above zero.
            query = query.Substring(0, query.Length - 1);
            query += ") AS temp ([DateRegistered],[IDSerial],[IDAction],[IDDeviceType],[IDNature],[TagHex],[IDUser]); ";


            string q = query + @" INSERT INTO [" + GM._DB_ + @"].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                      
                       ,[IDAction]
                       ,[IDDeviceType]
                       
                       ,[IDNature]
                       ,[TagHex]
                       ,[IDUser]
                    )
                    SELECT [DateRegistered],[IDSerial],[IDAction],[IDDeviceType],[IDNature],[TagHex],[IDUser] FROM @FirstTable;
                       ";
            if (added > 0)
                Actions.PopulateNonQuery(q);
            // The cache reload and the Finished toast happen even when nothing was written.
            await Fetcher.GetIndividualObjectsEnRiched();
            GM.gm.OnToast(new RFAlert { Message = "Finished", Color = ColorEnum.Blue });
        }
        /// <summary>
        /// For a two-column sheet of IDext | name, inserts a Responsibles row for each IDext not
        /// yet cached and renames those that are, then reloads the responsibles cache; three-column
        /// and other sheets write nothing.
        /// </summary>
        public async void SaveBulkResponsiblesLogForTable()
        {
            var responsibles = new List<Responsible>();
            int added = 0;
            switch (Imported2ColumnTable.Columns.Count)
            {
                //(IDext)|
                case 2:
                    // Distinct pairs are taken, so identical rows collapse, while one IDext paired
                    // with two different names survives as two entries for the check below.
                    responsibles = new List<Responsible>(Imported2ColumnTable.DefaultView.ToTable(true, Imported2ColumnTable.Columns[0].ColumnName.Trim(), Imported2ColumnTable.Columns[1].ColumnName.Trim()).AsEnumerable().Select(m => new Responsible
                    {
                        IDext = m.Field<string>(Imported2ColumnTable.Columns[0].ColumnName.Trim()),
                        Name = m.Field<string>(Imported2ColumnTable.Columns[1].ColumnName.Trim()),
                    }));
                    GM.gm.OnToast(new RFAlert { Message = $"{responsibles.Count} Responsibles found", Color = ColorEnum.Green });

                    List<string> responsiblesLIst = responsibles.Select(r => r.IDext).ToList();
                    // Aborts before any write if an IDext appears in more than one pair, e.g. E7 |
                    // Ann and E7 | Anne; every entry is compared with every other, so cost grows
                    // with the square of the row count.
                    foreach (string idex in responsiblesLIst)
                    {
                        if (responsiblesLIst.Where(i => i == idex).Count() > 1)
                        {
                            GM.gm.OnToast(new RFAlert { Message = idex + " IDext is writen more then onse", Color = ColorEnum.Red });
                            return;
                        }
                    }
                    foreach (var resp in responsibles)
                    {
                        string q;
                        // The cache lookup compares trimmed IDext values exactly, case included; a
                        // null responsibles cache makes every entry an insert.
                        if (GM.gm.__RESPONSIBLES?.FirstOrDefault(r => r.IDext?.Trim() == resp.IDext.Trim()) == null)
                        {
                            q = @"INSERT INTO [" + GM._DB_ + @"].[dbo].[Responsibles]
                                                    ([FullName]
                                                    ,[IDExt])
                                                VALUES(
                                                    N'" + SqlText(resp.Name) + @"'
                                                    ,N'" + SqlText(resp.IDext) + @"');";
                        }
                        else
                        {
                            q = @"UPDATE [" + GM._DB_ + @"].[dbo].[Responsibles]
                                       SET [FullName] = N'" + SqlText(resp.Name) + @"'
                                   WHERE [IDExt] = '" + SqlText(resp.IDext) + @"';";
                        }

                        // Each statement runs on its own, so earlier successes stay even if a
                        // later one fails; added counts successes for the summary toast.
                        if (Actions.PopulateNonQuery(q)) added++;
                    }
                    GM.gm.OnToast(new RFAlert { Message = $"{added}/{responsibles.Count} Done", Color = ColorEnum.Green });
                    // Replaces the cache synchronously so a later import sees the new and renamed
                    // rows.
                    GM.gm.__RESPONSIBLES = Fetcher.GetResponsibles();
                    break;    
                case 3:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Works in two phases: first it creates Responsibles rows for names not yet cached, then
        /// it logs a responsible for each object row into TagsLog. Phase one runs only for two or
        /// three columns; phase two runs for any width and resolves names against the cache phase
        /// one extended.
        /// </summary>
        public async void SaveBulkResponsiblesLog()
        {
            HashSet<KeyValue> dictionary = new HashSet<KeyValue>();
            int added = 0;
            switch (Imported2ColumnTable.Columns.Count)
            {
                //(Name),
                case 2:
                    // In the two-column layout only column 1, the name, is taken, and distinct
                    // values are kept.
                    dictionary = new HashSet<KeyValue>(Imported2ColumnTable.DefaultView.ToTable(true, Imported2ColumnTable.Columns[1].ColumnName).AsEnumerable().Select(m => new KeyValue
                    {
                        Key = m.Field<string>(Imported2ColumnTable.Columns[1].ColumnName)
                    }));
                    GM.gm.OnToast(new RFAlert { Message = $"{dictionary.Count} Responsibles found", Color = ColorEnum.Green });
                    foreach (var kv in dictionary.Where(o => !string.IsNullOrWhiteSpace(o.Key)))
                    {
                        // Names are compared ignoring case, so Ann and ANN count as one existing
                        // responsible.
                        if (!string.IsNullOrWhiteSpace(kv.Key) && GM.gm.__RESPONSIBLES.FirstOrDefault(o => o.Name?.ToUpper() == kv.Key?.ToUpper()) == null)
                        {
                            // The insert and SCOPE_IDENTITY run in one batch, so the scalar
                            // returned is the new row's ID; the new responsible is then cached so
                            // phase two can resolve the name without a reload.
                            string q = @"BEGIN TRAN RESP2
                            INSERT INTO [" + GM._DB_ + @"].[dbo].[Responsibles] (FullName) VALUES (N'" + SqlText(kv.Key) + @"');
                            SELECT CAST(SCOPE_IDENTITY() AS INT);      
                          COMMIT TRAN RESP2";
                            Responsible responsible = new Responsible { ID = Convert.ToInt32(Actions.PopulateSCALAR(q)), Name = kv.Key };
                            if (!string.IsNullOrWhiteSpace(responsible.Name))
                                GM.gm.AddResponsibles(responsible);
                            added++;
                        }
                    }
                    break;
                //(IDext)|(Name),
                case 3:
                    // Here column 1 becomes Value and is stored as FullName, and column 2 becomes
                    // Key and is stored as IDExt; column 0 stays the inventory ID used in phase
                    // two.
                    dictionary = new HashSet<KeyValue>(Imported2ColumnTable.DefaultView.ToTable(true, Imported2ColumnTable.Columns[1].ColumnName, Imported2ColumnTable.Columns[2].ColumnName).AsEnumerable().Select(m => new KeyValue
                    {
                        Value = m.Field<string>(Imported2ColumnTable.Columns[1].ColumnName),
                        Key = m.Field<string>(Imported2ColumnTable.Columns[2].ColumnName)
                    }));
                    GM.gm.OnToast(new RFAlert { Message = $"{dictionary.Count} Responsibles found", Color = ColorEnum.Green });
                    foreach (var kv in dictionary.Where(o => !string.IsNullOrWhiteSpace(o.Value)))
                    {
                        if (!string.IsNullOrWhiteSpace(kv.Value) && GM.gm.__RESPONSIBLES.FirstOrDefault(o => o.Name?.ToUpper() == kv.Value?.ToUpper()) == null)
                        {
                            // A null IDext is written as SQL NULL rather than as a quoted literal.
                            string q = @"BEGIN TRAN RESP2
                            INSERT INTO [" + GM._DB_ + @"].[dbo].[Responsibles] (IDExt, FullName) VALUES (" + (kv.Key != null ? "N'" + SqlText(kv.Key) + "'" : "NULL") + @",N'" + SqlText(kv.Value) + @"');
                            SELECT CAST(SCOPE_IDENTITY() AS INT);      
                          COMMIT TRAN RESP2";
                            Responsible responsible = new Responsible { ID = Convert.ToInt32(Actions.PopulateSCALAR(q)), IDext = kv.Key, Name = kv.Value };
                            if (!string.IsNullOrWhiteSpace(responsible.Name))
                                GM.gm.AddResponsibles(responsible);
                            added++;
                        }
                    }
                    break;
                default:
                    break;
            }

            // Phase two builds one batch the same way as the tags import: a table variable filled
            // from a VALUES list, then copied into TagsLog.
            string query = @"
            DECLARE @FirstTable TABLE ([DateRegistered] datetime, [IDSerial] bigint, [IDResponsible] int, [IDUser] int);

            INSERT INTO @FirstTable 
                                 ([DateRegistered], [IDSerial], [IDResponsible], [IDUser])
            SELECT * FROM (VALUES ";

            int added2 = 0;

            foreach (DataRow row in Imported2ColumnTable.Rows)
            {
                string responsible = row[1].ToString().Trim();
                // The responsible ID is looked up by name ignoring case; a name still missing from
                // the cache is logged with a NULL IDResponsible rather than skipped.
                int? idResponsible = GM.gm.__RESPONSIBLES.FirstOrDefault(x => x.Name.ToUpper() == responsible.ToUpper())?.ID;
                var objectIndividual = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(x => x.IDInventory.ToLower() == row[0].ToString().Trim().ToLower());
                // Rows need a non-empty name and a cached object matching column 0; duplicate rows
                // each produce a log entry.
                if (!string.IsNullOrEmpty(responsible) && objectIndividual != null)
                {

                    query += $@"(CURRENT_TIMESTAMP
                       ,{objectIndividual.IDSerial}
                       ,{(idResponsible != null ? $"{idResponsible}" : "NULL")}
                       ,{GM.gm.__CURRENT_USER.ID}
                       ),";
                    added2++;
                }

            }
            // Trims the final comma; the added2 guard below keeps the batch from running when no
            // tuple was appended.
            query = query.Substring(0, query.Length - 1);
            query += ") AS temp ([DateRegistered], [IDSerial], [IDResponsible], [IDUser]); ";


            string q2 = query + @" INSERT INTO [" + GM._DB_ + @"].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                 ,[IDResponsible]
                       ,[IDUser]
                    )
                    SELECT [DateRegistered], [IDSerial], [IDResponsible], [IDUser] FROM @FirstTable;
                       ";
            if (added2 > 0)
                Actions.PopulateNonQuery(q2);

            await Fetcher.GetIndividualObjectsEnRiched();
            GM.gm.OnToast(new RFAlert { Message = "Finished", Color = ColorEnum.Blue });
        }
        /// <summary>
        /// Follows the same two phases as the responsibles log, for zones: creates missing Zones
        /// rows, then logs an IDZone per object row in TagsLog, and reloads the object cache at the
        /// end.
        /// </summary>
        async void SaveBulkZonesLog()
        {
            HashSet<KeyValue> dictionary = new HashSet<KeyValue>();
            int added = 0;
            switch (Imported2ColumnTable.Columns.Count)
            {
                //(Name),
                case 2:
                    dictionary = new HashSet<KeyValue>(Imported2ColumnTable.DefaultView.ToTable(true, Imported2ColumnTable.Columns[1].ColumnName.Trim()).AsEnumerable().Select(m => new KeyValue
                    {
                        Key = m.Field<string>(Imported2ColumnTable.Columns[1].ColumnName.Trim())
                    }));
                    GM.gm.OnToast(new RFAlert { Message = $"{dictionary.Count} Zones found", Color = ColorEnum.Green });
                    foreach (var kv in dictionary.Where(o => !string.IsNullOrWhiteSpace(o.Key)))
                    {
                        // Cached zone names are compared with the trimmed key ignoring case, and
                        // the trimmed name is what gets inserted.
                        if (!string.IsNullOrWhiteSpace(kv.Key) && GM.gm.__ZONES.FirstOrDefault(o => o.ZoneName?.ToUpper() == kv.Key?.Trim().ToUpper()) == null)
                        {
                            string q = @"BEGIN TRAN Zon2
                            INSERT INTO [" + GM._DB_ + @"].[dbo].[Zones] (ZoneName) VALUES (N'" + SqlText(kv.Key.Trim()) + @"');
                            SELECT CAST(SCOPE_IDENTITY() AS INT);      
                          COMMIT TRAN Zon2";
                            // The new ID from SCOPE_IDENTITY goes into the zone cache so phase two
                            // can resolve this name.
                            Zone zone = new Zone { ID = Convert.ToInt32(Actions.PopulateSCALAR(q)), ZoneName = kv.Key };
                            if (!string.IsNullOrWhiteSpace(zone.ZoneName))
                                GM.gm.AddZone(zone);
                            added++;
                        }
                    }
                    break;
                //(IDext)|(Name),
                case 3:
                    // As with responsibles, column 1 becomes the zone name and column 2 the IDext.
                    dictionary = new HashSet<KeyValue>(Imported2ColumnTable.DefaultView.ToTable(true, Imported2ColumnTable.Columns[1].ColumnName.Trim(), Imported2ColumnTable.Columns[2].ColumnName.Trim()).AsEnumerable().Select(m => new KeyValue
                    {
                        Value = m.Field<string>(Imported2ColumnTable.Columns[1].ColumnName.Trim()),
                        Key = m.Field<string>(Imported2ColumnTable.Columns[2].ColumnName.Trim())
                    }));
                    GM.gm.OnToast(new RFAlert { Message = $"{dictionary.Count} Zones found", Color = ColorEnum.Green });
                    foreach (var kv in dictionary.Where(o => !string.IsNullOrWhiteSpace(o.Value)))
                    {
                        if (!string.IsNullOrWhiteSpace(kv.Value) && GM.gm.__ZONES.FirstOrDefault(o => o.ZoneName?.ToUpper() == kv.Value?.Trim().ToUpper()) == null)
                        {
                            string q = @"BEGIN TRAN Zon2
                            INSERT INTO [" + GM._DB_ + @"].[dbo].[Zones] (IDext, ZoneName) VALUES (" + (kv.Key != null ? "N'" + SqlText(kv.Key) + "'" : "NULL") + @", N'" + SqlText(kv.Value.Trim()) + @"');
                            SELECT CAST(SCOPE_IDENTITY() AS INT);      
                          COMMIT TRAN Zon2";
                            Zone zone = new Zone { ID = Convert.ToInt32(Actions.PopulateSCALAR(q)), IDext = kv.Key, ZoneName = kv.Value };
                            if (!string.IsNullOrWhiteSpace(zone.ZoneName))
                                GM.gm.AddZone(zone);
                            added++;
                        }
                    }
                    break;
                default:
                    break;
            }

            string query = @"
            DECLARE @FirstTable TABLE ([DateRegistered] datetime, [IDSerial] bigint, [IDZone] int, [IDUser] int);

            INSERT INTO @FirstTable 
                                 ([DateRegistered], [IDSerial], [IDZone], [IDUser])
            SELECT * FROM (VALUES ";

            int added2 = 0;

            foreach (DataRow row in Imported2ColumnTable.Rows)
            {
                string zone = row[1].ToString().Trim();
                // An unknown zone name is logged with a NULL IDZone rather than skipped.
                int? idZone = GM.gm.__ZONES.FirstOrDefault(x => x.ZoneName.ToUpper() == zone.ToUpper())?.ID;
                var objectIndividual = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(x => x.IDInventory.ToLower() == row[0].ToString().Trim().ToLower());
                if (!string.IsNullOrEmpty(zone) && objectIndividual != null)
                {

                    query += $@"(CURRENT_TIMESTAMP
                       ,{objectIndividual.IDSerial}
                       ,{(idZone != null ? $"{idZone}" : "NULL")}
                       ,{GM.gm.__CURRENT_USER.ID}
                       ),";
                    added2++;
                }

            }
            // Removes the last comma; when no tuple was added, the guard below skips execution.
            query = query.Substring(0, query.Length - 1);
            query += ") AS temp ([DateRegistered], [IDSerial], [IDZone], [IDUser]); ";


            string q2 = query + @" INSERT INTO [" + GM._DB_ + @"].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                       ,[IDZone]
                       ,[IDUser]
                    )
                    SELECT [DateRegistered], [IDSerial], [IDZone], [IDUser] FROM @FirstTable;
                       ";
            if (added2 > 0)
                Actions.PopulateNonQuery(q2);

            await Fetcher.GetIndividualObjectsEnRiched();
            GM.gm.OnToast(new RFAlert { Message = "Finished", Color = ColorEnum.Blue });
        }
        /// <summary>
        /// For a two-column sheet, logs one LifeCycleLogs row per distinct (inventory ID,
        /// life-cycle ID) pair whose inventory ID matches a cached object and whose value parses as
        /// an integer; no cache is reloaded afterwards.
        /// </summary>
        public void SaveBulkConditionsLog()
        {
            HashSet<KeyValue> dictionary = new HashSet<KeyValue>();
            if (Imported2ColumnTable.Columns.Count == 2)
            {
                dictionary = new HashSet<KeyValue>(Imported2ColumnTable.DefaultView.ToTable(true, Imported2ColumnTable.Columns[0].ColumnName.Trim(), Imported2ColumnTable.Columns[1].ColumnName.Trim()).AsEnumerable().Select(m => new KeyValue
                {
                    Key = m.Field<string>(Imported2ColumnTable.Columns[0].ColumnName.Trim()),
                    Value = m.Field<string>(Imported2ColumnTable.Columns[1].ColumnName.Trim())
                }));
                GM.gm.OnToast(new RFAlert { Message = $"{dictionary.Count} Zones found", Color = ColorEnum.Green });
                int savedCount = 0, failedCount = 0;
                foreach (var kv in dictionary.Where(o => !string.IsNullOrWhiteSpace(o.Key)))
                {
                    // Unlike the other imports, the inventory ID must match exactly, case
                    // included; keys with no match count as neither saved nor failed.
                    IndividualObject individualObject = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(o => o.IDInventory == kv.Key);
                    if(individualObject != null)
                    {
                        int idLifeCycle;
                        // A value that doesn't parse skips the insert through short-circuiting and
                        // counts as a failure, as does an insert that PopulateNonQuery reports as
                        // failed. Example: pairs A1 | 3, A2 | x and an unknown A9 | 3 give OK 1,
                        // Not OK 1.
                        if(int.TryParse(kv.Value?.Trim(), out idLifeCycle) && Actions.PopulateNonQuery(string.Format(@"
                                 INSERT INTO  [{0}].[dbo].[LifeCycleLogs]
                                       ([IDSerial]
                                       ,[IDLifeCycle]
                                       ,[SavedDateTime]
                                       ,[IDUser])
                                 VALUES
                                       (
                                        {1}
                                       ,{2}
                                       ,CURRENT_TIMESTAMP
                                       ,{3}
                                       );", GM._DB_, individualObject.IDSerial, idLifeCycle, GM.gm.__CURRENT_USER.ID)))
                        {
                            savedCount++;
                        }
                        else
                        {
                            failedCount++;
                        }
                    }
                }
                GM.gm.OnToast(new RFAlert { Message = $"OK: {savedCount} \n Not OK: {failedCount}", Color = ColorEnum.Green });

            }
        }
    }

    /// <summary>One property the bulk sheet import can update (Name is what the save switches on).</summary>
    public class RegistraObjectProperty
    {
        public string Name { get; set; }
        public string LogTableName { get; set; }
    }
}
