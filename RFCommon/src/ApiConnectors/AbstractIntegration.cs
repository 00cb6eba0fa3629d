/*
 * Loads a list of raw inventory rows, supplied by a vendor-specific subclass, into the application
 * database and the shared in-memory collections on GM.gm. ProcessRawData runs the steps in a fixed
 * order: categories, zones, responsibles, object families, then individual objects with their
 * property, life-cycle and price logs. Each step takes distinct values from FetchedRawRows and
 * compares them case-insensitively with what GM.gm already holds. It inserts the missing ones with
 * hand-built SQL batches through Actions and registers them with GM.gm, so later steps can turn
 * names into database IDs. Progress goes out through ProgressText, SayEvent and IntegrationLogs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TetrFramework;

namespace RFCommon.ApiConnectors
{
    /// <summary>
    /// Base for vendor connectors: a subclass supplies the raw rows and the mapping of life-cycle
    /// text, and this class does all database work. Because it derives from BaseViewModel, the
    /// property setters below raise change notifications for data binding.
    /// </summary>
    public abstract class AbstractIntegration : BaseViewModel, IAbstractIntegration
    {
        protected AbstractIntegration()
        {
        }

        /// <summary>
        /// The description of this value is written into the Remarks column of every TaggedProducts
        /// row inserted by RegisterFlatTable.
        /// </summary>
        public IntegrationVendor Vendor { get; set; }

        public event EventHandler UpdateCompletedEvent;
        public event EventHandler UpdateStartedEvent;
        /// <summary>
        /// Carries coded status and error messages. Several steps raise it from inside Task.Run, so
        /// a handler can be called on a thread-pool thread rather than the UI thread.
        /// </summary>
        public event EventHandler<SayEventArgs> SayEvent;

        public string ResponseAsText
        {
            get
            {
                return responseAsText;
            }

            set
            {
                responseAsText = value;
                RaisePropertyChanged(nameof(ResponseAsText));
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside an N'...' SQL literal; for example
        /// O'Brien becomes O''Brien. Null stays null, and C# interpolation turns null into an empty
        /// string, so the literal becomes N''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Inserts every distinct responsible (external code plus name) from the raw rows that
        /// GM.gm does not know yet. The work runs synchronously and the result is wrapped in a
        /// completed task. It returns the full in-memory list, not only the new entries.
        /// </summary>
        public Task<List<Responsible>> GetResponsableTable()
        {
            SayEvent?.Invoke(this, new SayEventArgs("IntgResp000: Responsibles pull started.", isFromIntegration: true, SeverityLevel.Information));

            HashSet<KeyValue> responsibles = new HashSet<KeyValue>();

            // Rows are grouped by the name and external id pair, and GetNotEmptyString fills empty
            // parts according to the property kind. The set therefore holds one entry for each
            // distinct pair as it appears after that substitution.
            responsibles = new HashSet<KeyValue>(FetchedRawRows.DistinctBy(x => new { x.ResponsibleName, x.IDResponsibleExternal }).Select(x => new KeyValue { Key = Extensions.GetNotEmptyString(x.IDResponsibleExternal, RawProperty.ResponsibleCode), Value = Extensions.GetNotEmptyString(x.ResponsibleName, RawProperty.Responsible) }));

            var count = 0;
            foreach (var item in responsibles)
            {
                // The match key is the code and the name joined with no separator and upper-cased.
                // Code "r1" with name "Ann" gives "R1ANN", which matches an existing entry whose
                // IDext is "R1" and whose Name is "ann".
                if (!GM.gm.__RESPONSIBLES.Any(o => (o.IDext + o.Name).ToUpper() == (item.Key + item.Value).ToUpper()))
                {
                    // The batch inserts one row and selects SCOPE_IDENTITY, so the scalar result
                    // is the new row's ID. A null key is written as the SQL keyword NULL instead
                    // of a quoted string.
                    string z = $"BEGIN TRAN RESP2\r\n                            INSERT INTO [{GM._DB_}].[dbo].[Responsibles] (IDExt, FullName) VALUES ({(item.Key != null ? $"N'{SqlText(item.Key)}'" : "NULL")},N'{SqlText(item.Value)}');\r\n                            SELECT CAST(SCOPE_IDENTITY() AS INT);      \r\n                          COMMIT TRAN RESP2";
                    var resp = new Responsible { ID = Convert.ToInt32(Actions.PopulateSCALAR(z)), IDext = item.Key, Name = item.Value };

                    // A responsible with a blank name is still inserted and still counted, but it
                    // is not added to the in-memory list.
                    if (!string.IsNullOrWhiteSpace(resp.Name))
                        GM.gm.AddResponsibles(resp);

                    count++;
                    ProgressText = $"new resp {count} {item.Value}";

                }
            }

            var message = $"IntgResp001: Total {responsibles.Count}, {count} fresh responsibles found";
            SayEvent?.Invoke(this, new SayEventArgs(message, isFromIntegration: true, SeverityLevel.Information));
            IntegrationLogs.Add((message, SeverityLevel.Information));
            return Task.FromResult(GM.gm.__RESPONSIBLES.ToList());
        }

        /// <summary>
        /// Inserts object families that are missing by name, each linked to its category ID. The
        /// whole loop runs on a worker thread, and the method returns GM.gm.__OBJECT_FAMILIES only
        /// after that work finishes.
        /// </summary>
        public async Task<ObservableCollection<ObjectFamily>> GetObjects()
        {
            await Task.Run(() =>
            {
                SayEvent?.Invoke(this, new SayEventArgs("IntgObj000: Objects pull started.", isFromIntegration: true, SeverityLevel.Information));

                HashSet<KeyValue> cat = new HashSet<KeyValue>();

                // The grouping key also includes inventory id, category id, tags and balance
                // price, so one object name can produce several entries. IDPArent is the ID of the
                // category whose name matches the row's category; it is 0 when no category matches
                // or the collection is null. Price becomes 0 when the initial price is missing.
                HashSet<KeyValue> objects = new HashSet<KeyValue>(FetchedRawRows.DistinctBy(x => new { x.IDInventory, x.ObjectName, x.IDCategoryExternal, TagID = x.TagsExternal, x.PriceBalanceExternal }).Select(x => new KeyValue
                {
                    Key = Extensions.GetNotEmptyString(x.IDObjectExternal, RawProperty.ObjectCode),
                    Value = Extensions.GetNotEmptyString(x.ObjectName, RawProperty.Object),
                    IDPArent = GM.gm.__CATEGORIES?.FirstOrDefault(o => o.ObjectFamilyName == Extensions.GetNotEmptyString(x.CategoryName, RawProperty.Category))?.ID ?? 0,
                    TagID = x.TagsExternal,
                    Price = x.PriceInitialExternal.GetValueOrDefault()
                }));

                var count = 0;

                foreach (var item in objects)
                {
                    {
                        // Families match by name only, ignoring case and treating an apostrophe
                        // and a backtick as equal. For example, an existing "Bob`s desk" matches
                        // an incoming "BOB'S DESK", so no new family is inserted for it.
                        if (GM.gm.__OBJECT_FAMILIES.FirstOrDefault(o => o.ObjectFamilyName?.ToUpper().Replace("'", "`") == item.Value?.ToUpper().Replace("'", "`")) == null)
                        {
                            // IDCategory is written as a plain integer, so a family whose category
                            // was not found is stored with 0.
                            string z = $"BEGIN TRAN OBJFAM2\r\n                            INSERT INTO [{GM._DB_}].[dbo].[ObjectFamilies] (IDExt, ObjectFamilyName, IDCategory) VALUES ({(item.Key != null ? $"N'{SqlText(item.Key)}'" : "NULL")},N'{SqlText(item.Value)}',{item.IDPArent});\r\n                            SELECT CAST(SCOPE_IDENTITY() AS INT);      \r\n                           COMMIT TRAN OBJFAM2";
                            var newObj = new ObjectFamily { ID = Convert.ToInt32(Actions.PopulateSCALAR(z)), IDext = item.Key, ObjectFamilyName = item.Value, IDCategory = item.IDPArent };

                            GM.gm.AddObject(newObj);

                            count++;
                        }
                    }
                }

                var message = $"IntgObj001: {count} Objects found";
                SayEvent?.Invoke(this, new SayEventArgs(message, isFromIntegration: true, SeverityLevel.Information));
                IntegrationLogs.Add((message, SeverityLevel.Information));
            });

            return GM.gm.__OBJECT_FAMILIES;
        }

        /// <summary>
        /// Inserts missing categories as ObjectFamilies rows flagged IsCategory = 1 and returns the
        /// full in-memory category list. If the raw rows produce no categories, or building the set
        /// throws, one default category is used instead.
        /// </summary>
        public Task<List<ObjectFamily>> GetCategories()
        {
            SayEvent?.Invoke(this, new SayEventArgs("IntgCat000: Categories pull started.", isFromIntegration: true, SeverityLevel.Information));

            HashSet<KeyValue> cat = new HashSet<KeyValue>();

            try
            {
                cat = new HashSet<KeyValue>(FetchedRawRows.DistinctBy(x => new { x.CategoryName, x.IDCategoryExternal }).Select(x => new KeyValue { Key = Extensions.GetNotEmptyString(x.IDCategoryExternal, RawProperty.CategoryCode), Value = Extensions.GetNotEmptyString(x.CategoryName, RawProperty.Category) }));
                // The fallback entry has a filled-in code and a null name. SqlText(null)
                // interpolates as an empty string, so that row is inserted with ObjectFamilyName
                // N''.
                if (cat.Count == 0)
                    cat = new HashSet<KeyValue>() { new KeyValue { IDPArent = 0, Key = Extensions.GetNotEmptyString(null, RawProperty.CategoryCode), Value = null } };
            }
            catch (Exception)
            {
                // no such category
                cat = new HashSet<KeyValue>() { new KeyValue { IDPArent = 0, Key = Extensions.GetNotEmptyString(null, RawProperty.CategoryCode), Value = null } };
            }

            var categories = cat.Select(x => new ObjectFamily { ObjectFamilyName = x.Value, IDext = x.Key }).ToList();
            int count = 0;
            foreach (var item in cat)
            {
                // Unlike the responsible and zone checks, this key puts a space between code and
                // name: code "C1" with name "Tools" gives "C1 TOOLS".
                if (!GM.gm.__CATEGORIES.Any(o => (o.IDext + " " + o.ObjectFamilyName).ToUpper() == (item.Key + " " + item.Value).ToUpper()))
                {
                    string z = $@"
                        BEGIN TRAN OBJFAM
                            INSERT INTO [{GM._DB_}].[dbo].[ObjectFamilies] (IDExt, ObjectFamilyName, IsCategory) VALUES ({(item.Key != null ? $"N'{SqlText(item.Key)}'" : "NULL")},N'{SqlText(item.Value)}',1);
                            SELECT CAST(SCOPE_IDENTITY() AS INT);
                        COMMIT TRAN OBJFAM ";
                    var catOnly = new ObjectFamily { ID = Convert.ToInt32(Actions.PopulateSCALAR(z)), IDext = item.Key, ObjectFamilyName = item.Value };

                    // As with responsibles, a nameless category is inserted and counted but not
                    // added to GM.gm.
                    if (!string.IsNullOrWhiteSpace(catOnly.ObjectFamilyName))
                        GM.gm.AddCategory(catOnly);

                    count++;
                    ProgressText = $"new obj fam {count} {item.Value}";
                }
            }

            var message = $"IntgCat001: Total {cat.Count} Categories found, {count} fresh";
            SayEvent?.Invoke(this, new SayEventArgs(message, isFromIntegration: true, SeverityLevel.Information));
            IntegrationLogs.Add((message, SeverityLevel.Information));

            return Task.FromResult(GM.gm.__CATEGORIES.ToList());
        }

        /// <summary>
        /// Same flow as responsibles, for zones: distinct code and name pairs, a check against
        /// GM.gm.__ZONES with the key joined without a separator, then insert and register.
        /// </summary>
        public Task<List<Zone>> GetZonesTable()
        {
            SayEvent?.Invoke(this, new SayEventArgs("IntgZn000: Zones pull started.", isFromIntegration: true, SeverityLevel.Information));

            HashSet<KeyValue> zones = new HashSet<KeyValue>();

            zones = new HashSet<KeyValue>(FetchedRawRows.DistinctBy(x => new { x.ZoneName, x.IDZoneExternal }).Select(x => new KeyValue { Key = Extensions.GetNotEmptyString(x.IDZoneExternal, RawProperty.ZoneCode), Value = Extensions.GetNotEmptyString(x.ZoneName, RawProperty.Zone) }));

            var count = 0;
            foreach (var item in zones)
            {
                if (!GM.gm.__ZONES.Any(o => (o.IDext + o.ZoneName).ToUpper() == (item.Key + item.Value).ToUpper()))
                {
                    string z = $"BEGIN TRAN ZONES\r\n                            INSERT INTO [{GM._DB_}].[dbo].[Zones] (IDExt, ZoneName) VALUES ({(item.Key != null ? $"N'{SqlText(item.Key)}'" : "NULL")},N'{SqlText(item.Value)}');\r\n                            SELECT CAST(SCOPE_IDENTITY() AS INT);\r\n                           COMMIT TRAN ZONES ";
                    var zon = new Zone { ID = Convert.ToInt32(Actions.PopulateSCALAR(z)), IDext = item.Key, ZoneName = item.Value };

                    // Zones are registered even when the name is blank. Responsibles and
                    // categories skip blank names at this point.
                    GM.gm.AddZone(zon);

                    count++;
                    ProgressText = $"new zone {count} {item.Value}";
                }
            }

            var message = $"IntgZn001: Total {zones.Count}, {count} fresh zones found";
            SayEvent?.Invoke(this, new SayEventArgs(message, isFromIntegration: true, SeverityLevel.Information));
            IntegrationLogs.Add((message, SeverityLevel.Information));

            return Task.FromResult(GM.gm.__ZONES.ToList());
        }

        public Task<List<LifeCycle>> GetLifeCyclesTable()
        {
            return null;
        }

        /// <summary>
        /// Each step depends on the one before. New rows are inserted first, then the object data
        /// is enriched through Fetcher. The property, life-cycle and price logs then compare raw
        /// rows with the objects held in GM.gm, and a final enrich runs after the logs are written.
        /// Each Register step catches its own exceptions, so a failure in one does not stop the
        /// next.
        /// </summary>
        public async Task<ObservableCollection<IndividualObject>> GetIndividualObjects()
        {
            await RegisterFlatTable();
            await Fetcher.GetIndividualObjectsEnRiched();

            await RegisterPropertyLogs();

            await RegisterLifeCycleLogs();
            await RegisterPriceLogs();
            await Fetcher.GetIndividualObjectsEnRiched();


            var message = $"IntgFin001: Finished";
            SayEvent?.Invoke(this, new SayEventArgs(message, isFromIntegration: true, SeverityLevel.Information));
            IntegrationLogs.Add((message, SeverityLevel.Information));

            // A toast is shown once all steps are done, even if a step reported an error through
            // SayEvent.
            GM.gm.OnToast(new RFAlert { Message = "Finished", Color = ColorEnum.Info });

            return await Task.FromResult(GM.gm.__OBJECTS_INDIVIDUAL);
        }

        /// <summary>
        /// In one pass over the raw rows, moves or renames the family of existing objects whose
        /// object name changed. In a second pass, it bulk-inserts TaggedProducts rows for inventory
        /// ids that are not in GM.gm yet. Errors from the insert batch come back as a message
        /// object. Exceptions are caught and reported as IntgFl099.
        /// </summary>
        private async Task RegisterFlatTable()
        {
            try
            {
                SayEvent?.Invoke(this, new SayEventArgs("IntgFl008: Flat objects push started", isFromIntegration: true, SeverityLevel.Information));

                await Task.Run(() =>
                {
                    var counter = 0;
                    var logUpdatingFF = "";
                    foreach (var RawRow in FetchedRawRows)
                    {
                        // The lookup is by inventory id. Rows whose id is not in the dictionary
                        // leave thisObject null and are skipped in this pass.
                        GM.gm.__OBJECTS_INDIVIDUAL_DIC.TryGetValue(RawRow?.IDInventory ?? "%%%%%Ж%%%%", out IndividualObject thisObject);

                        if (thisObject != null)
                        {
                            if (!string.IsNullOrWhiteSpace(RawRow.ObjectName?.ToString()))
                            {
                                // The name comparison ignores case. Rows with a blank ObjectName
                                // never change the family.
                                if (thisObject.ObjectFamilyName?.ToUpper() != RawRow.ObjectName?.ToUpper())
                                {
                                    // Example: an object in family 7 arrives with the name
                                    // "Chair". If a family named "Chair" exists with ID 9, the
                                    // product row is pointed at 9. If no such family exists and no
                                    // other object uses family 7, family 7 is renamed to "Chair".
                                    // If family 7 is shared and no match exists, nothing is
                                    // written, but the row is still counted.
                                    var newFamily = GM.gm.__OBJECT_FAMILIES.FirstOrDefault(oo => oo.ObjectFamilyName.Replace("'", "`").ToUpper() == RawRow.ObjectName.Replace("'", "`").ToUpper())?.ID;
                                    if (!newFamily.HasValue && !GM.gm.__OBJECTS_INDIVIDUAL.Any(o => o.IDObjectFamily == thisObject.IDObjectFamily && o.IDSerial != thisObject.IDSerial))
                                        Actions.PopulateNonQuery($"UPDATE [{GM._DB_}].[dbo].[ObjectFamilies] SET ObjectFamilyName = N'{SqlText(RawRow.ObjectName)}' WHERE ID={thisObject.IDObjectFamily}");
                                    if (newFamily.HasValue)
                                        Actions.PopulateNonQuery($"UPDATE [{GM._DB_}].[dbo].[TaggedProducts] SET [IDObjectFamily] = {newFamily} WHERE ID={thisObject.IDSerial}; -- Comment --- ID is IDSerial here");
                                    counter++;
                                    ProgressText = $"upd obj {counter}";
                                    logUpdatingFF += $"\r\n{RawRow.ObjectName}";
                                }
                            }
                        }
                    }

                    var rowCount = FetchedRawRows?.Count ?? 0;
                    // With no rows there is nothing to insert, so the bulk statement is never
                    // built.
                    if (rowCount == 0) return;

                    // All new objects go into one table variable through a single VALUES list, and
                    // then one INSERT ... SELECT copies them. This makes one round trip for all
                    // rows instead of one per row.
                    var logInsertingFF = $@"
            DECLARE @FirstTable TABLE ([IDObjectFamily] int, [DateRegistered] datetime, [IDInventory] nvarchar(max), [Price] money, [SerialIMEI] nvarchar(max), [Remarks] nvarchar(max));

            INSERT INTO @FirstTable 
                                 ([IDObjectFamily], [DateRegistered], [IDInventory], [Price], [SerialIMEI], [Remarks])
            SELECT * FROM (VALUES ";

                    var counter2 = 0;
                    var logDeleteForgotten = "";

                    foreach (var RawRow in FetchedRawRows)
                    {
                        var inventoryID = RawRow?.IDInventory;

                        // A row whose object name matches no family gets IDObjectFamily 0.
                        var idObjectFamily = GM.gm.__OBJECT_FAMILIES.FirstOrDefault(of => of.ObjectFamilyName.Replace("'", "`").ToUpper() == Extensions.GetNotEmptyString(RawRow.ObjectName, RawProperty.Object).ToUpper())?.ID ?? 0;

                        GM.gm.__OBJECTS_INDIVIDUAL_DIC.TryGetValue(inventoryID ?? "%%%%%Ж%%%%", out IndividualObject thisObject);

                        if (thisObject == null)
                        {
                            // Each tuple ends with a comma. The price is formatted with the
                            // invariant culture so the decimal separator is always a dot, for
                            // example 1234.5. A missing price or a blank serial becomes NULL.
                            logInsertingFF += $@"({idObjectFamily}
                               ,CURRENT_TIMESTAMP
                               ,N'{SqlText(RawRow.IDInventory)}'
                               ,{(RawRow?.PriceBalanceExternal != null ? Convert.ToString(RawRow.PriceBalanceExternal, CultureInfo.InvariantCulture) : "NULL")}
                               ,{(!string.IsNullOrWhiteSpace(RawRow.SerialNumberExternal) ? $"N'{SqlText(RawRow.SerialNumberExternal)}'" : "NULL")}
                               ,N'{EnumHelper.GetDescription(Vendor)}'),";

                            counter2++;
                            ProgressText = $"new obj {counter2}";
                        }
                    }

                    logDeleteForgotten = logDeleteForgotten.Length > 2 ? logDeleteForgotten.Substring(0, logDeleteForgotten.Length - 2) : logDeleteForgotten;

                    // Drops the comma after the last tuple before the VALUES list and its column
                    // alias are closed.
                    logInsertingFF = logInsertingFF.Substring(0, logInsertingFF.Length - 1);
                    logInsertingFF += ") AS temp ([IDObjectFamily], [DateRegistered], [IDInventory], [Price], [SerialIMEI], [Remarks]);";

                    var insertToFF = logInsertingFF + $" INSERT INTO [{GM._DB_}].[dbo].[TaggedProducts]\r\n           ([IDObjectFamily]\r\n           ,[DateRegistered]\r\n           ,[IDInventory]\r\n           ,[Price]\r\n           ,[SerialIMEI]\r\n           ,[Remarks])\r\n      SELECT [IDObjectFamily], [DateRegistered], [IDInventory], [Price], [SerialIMEI], [Remarks] FROM @FirstTable;\r\n           ";

                    // The batch is sent only when at least one new object was found, because an
                    // empty VALUES list is not valid SQL.
                    if (counter2 > 0)
                    {
                        var n = Actions.PopulateNonQueryWithException(insertToFF);
                        // A null result, or a result with a null Message, counts as success. Any
                        // other Message is reported as IntgFl096.
                        if (n == null || n.Message == null)
                            SayEvent?.Invoke(this, new SayEventArgs($"IntgFl007: OK. Flat {counter2} objects records added: ", isFromIntegration: true, SeverityLevel.Information));
                        else
                            SayEvent?.Invoke(this, new SayEventArgs($"IntgFl096: Error. Flat {counter2} objects recording failed: {n.Message}", isFromIntegration: true, SeverityLevel.Error));
                    }
                });
            }
            catch (Exception ex)
            {
                SayEvent?.Invoke(this, new SayEventArgs("IntgFl099: Flat table didn't updated: " + ex.Message, isFromIntegration: true, SeverityLevel.Error));
            }
        }

        /// <summary>
        /// Writes one TagsLog row for each raw row whose zone, responsible or tag differs from the
        /// stored object, as decided by HaveSomeChangesThatNeedToSaveInLog. All rows are written in
        /// one batched insert.
        /// </summary>
        private async Task RegisterPropertyLogs()
        {
            try
            {
                await Task.Run(() =>
                {
                    var logSaveProps = @"
            DECLARE @FirstTable TABLE ([DateRegistered] datetime, [IDSerial] bigint, [IDZone] int, [IDAction] tinyint, [IDDeviceType] int, [IDResponsible] int, [IDNature] tinyint, [TagHex] varbinary(max),[IDUser] int);

            INSERT INTO @FirstTable 
                                 ([DateRegistered],[IDSerial],[IDZone],[IDAction],[IDDeviceType],[IDResponsible],[IDNature],[TagHex],[IDUser])
            SELECT * FROM (VALUES ";
                    var counter = 0;

                    foreach (var RawRow in FetchedRawRows)
                    {
                        string respIDExt = Extensions.GetNotEmptyString(RawRow.IDResponsibleExternal, RawProperty.ResponsibleCode);
                        // The responsible and zone are resolved with the same code-plus-name key
                        // used when they were inserted. Example: code "Z1" and name "Hall" look up
                        // "Z1HALL". If no match is found, the ID is 0, which is written as NULL.
                        int newRespID = GM.gm.__RESPONSIBLES.FirstOrDefault(of => (of.IDext + of.Name).ToUpper() == (respIDExt + Extensions.GetNotEmptyString(RawRow.ResponsibleName, RawProperty.Responsible)).ToUpper())?.ID ?? 0;

                        string zoneIDExt = Extensions.GetNotEmptyString(RawRow.IDZoneExternal, RawProperty.ZoneCode);
                        int newZoneID = GM.gm.__ZONES.FirstOrDefault(of => (of.IDext + of.ZoneName).ToUpper() == (zoneIDExt + Extensions.GetNotEmptyString(RawRow.ZoneName, RawProperty.Zone)).ToUpper())?.ID ?? 0;

                        var obj = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(of => of.IDInventory == RawRow.IDInventory);

                        // An inventory id that is not found in the object list gives IDSerial -1.
                        var objID = obj?.IDSerial ?? -1;

                        var tagID = RawRow.TagsExternal;

                        if (Extensions.HaveSomeChangesThatNeedToSaveInLog(obj, newZoneID, newRespID, tagID))
                        {
                            string tagHexSql = "NULL";
                            string tagNature = "87";

                            if (!string.IsNullOrWhiteSpace(tagID))
                            {
                                // A 24-character tag is treated as hex. Prefixing '0x' and using
                                // CONVERT style 1 makes SQL Server parse the digits as bytes, so
                                // 24 hex digits become 12 bytes.
                                if (tagID.Length == 24)
                                {
                                    tagHexSql = $"CONVERT(varbinary(max), '0x'+'{SqlText(tagID)}', 1)";
                                }
                                else
                                {
                                    // Any other non-blank tag is stored as the raw bytes of the
                                    // text literal. A blank tag keeps NULL and nature 87.
                                    tagHexSql = $"CONVERT(varbinary(max), '{SqlText(tagID)}')"; // nvarchar
                                    tagNature = "88"; // means TN attached to entry
                                }
                            }

                            // Each tuple holds the current time, the object serial, the zone or
                            // NULL, the action code, NULL for device type, the responsible or
                            // NULL, the nature, the tag bytes and the current user.
                            logSaveProps += $@"(CURRENT_TIMESTAMP
                       ,{objID}
                       ,{(newZoneID > 0 ? newZoneID.ToString() : "NULL")}
                       ,{(int)LogAction.ChangeproductAttributes}
                       ,NULL
                       ,{(newRespID > 0 ? newRespID.ToString() : "NULL")}
                       ,{tagNature}
                       ,{tagHexSql}
                       ,{GM.gm.__CURRENT_USER.ID}
                       ),";

                            counter++;
                            ProgressText = $"new prop {counter}";
                        }
                    }

                    // The closing comma is trimmed even when no tuples were added. The result is
                    // sent only when counter is above zero.
                    logSaveProps = logSaveProps.Substring(0, logSaveProps.Length - 1);
                    logSaveProps += ") AS temp ([DateRegistered],[IDSerial],[IDZone],[IDAction],[IDDeviceType],[IDResponsible],[IDNature],[TagHex],[IDUser]); ";

                    var insertToLogs = logSaveProps + $" INSERT INTO [{GM._DB_}].[dbo].[TagsLog]\r\n                       ([DateRegistered]\r\n                       ,[IDSerial]\r\n                       ,[IDZone]\r\n                       ,[IDAction]\r\n                       ,[IDDeviceType]\r\n                       ,[IDResponsible]\r\n                       ,[IDNature]\r\n                       ,[TagHex]\r\n                       ,[IDUser]\r\n                    )\r\n                    SELECT [DateRegistered],[IDSerial],[IDZone],[IDAction],[IDDeviceType],[IDResponsible],[IDNature],[TagHex],[IDUser] FROM @FirstTable;\r\n                       ";
                    if (counter > 0)
                    {
                        var n = Actions.PopulateNonQueryWithException(insertToLogs);
                        if (n == null || n.Message == null)
                            SayEvent?.Invoke(this, new SayEventArgs($"Logged properties updated ok", isFromIntegration: true, SeverityLevel.Information));
                        else
                            SayEvent?.Invoke(this, new SayEventArgs($"Intg003: Logged properties didn't updated: " + n.Message, isFromIntegration: true, SeverityLevel.Error));
                    }
                });
            }
            catch (Exception ex)
            {
                SayEvent?.Invoke(this, new SayEventArgs("Intg004: Logged properties didn't updated: " + ex.Message, isFromIntegration: true, SeverityLevel.Error));
            }
        }

        /// <summary>
        /// Writes a LifeCycleLogs row for each known object whose raw life-cycle text maps to a
        /// defined value that differs from the object's current one. All rows are written in one
        /// batch.
        /// </summary>
        private async Task RegisterLifeCycleLogs()
        {
            var lifeCycles = new HashSet<string>(FetchedRawRows.Select(x => x.LifeCycle));

            try
            {
                await Task.Run(() =>
                {
                    var counter = 0;
                    var logSaveLCs = @"
                    DECLARE @ValuesTable TABLE ([IDSerial] bigint, [IDLifeCycle] tinyint, [SavedDateTime] DateTime, [IDUser] int);
                    INSERT INTO @ValuesTable 
                                         ([IDSerial], [IDLifeCycle], [SavedDateTime], [IDUser])
                    SELECT * FROM (VALUES ";
                    foreach (var RawRow in FetchedRawRows)
                    {
                        var inventoryID = RawRow?.IDInventory;

                        GM.gm.__OBJECTS_INDIVIDUAL_DIC.TryGetValue(inventoryID ?? "%%%%%Ж%%%%", out IndividualObject thisObject);
                        // The subclass maps the vendor's text to a LifeCycle. NotDefined means the
                        // text could not be mapped, and those rows are skipped.
                        var thisLifeCycle = GetIDLifeCycleFromString(RawRow.LifeCycle);

                        if (thisObject != null)
                        {
                            if (thisLifeCycle != LifeCycle.NotDefined)
                                if (thisObject.IDLifeCycle != thisLifeCycle)
                                {

                                    // The life cycle is cast to byte to match the tinyint column
                                    // in the table variable.
                                    logSaveLCs += $@"({thisObject.IDSerial}
                            ,{(byte)thisLifeCycle}
                            ,CURRENT_TIMESTAMP
                            ,{GM.gm.__CURRENT_USER.ID}),";
                                    counter++;
                                    ProgressText = $"new life-c {counter}";
                                }
                        }
                    }
                    // Returning early here keeps an empty VALUES list from being built or sent.
                    if (counter == 0)
                    {
                        SayEvent?.Invoke(this, new SayEventArgs($"IntgLc010: OK. No fresh Life cycles added.", isFromIntegration: true, SeverityLevel.Information));
                        return;
                    }
                    logSaveLCs = logSaveLCs.Substring(0, logSaveLCs.Length - 1);
                    logSaveLCs += ") AS temp2 ([IDSerial], [IDLifeCycle], [SavedDateTime], [IDUser]);";

                    var insertToLogs = logSaveLCs + $" INSERT INTO [{GM._DB_}].[dbo].[LifeCycleLogs]\r\n                   ([IDSerial]\r\n                   ,[IDLifeCycle]\r\n                   ,[SavedDateTime]\r\n                   ,[IDUser])\r\n              SELECT [IDSerial] ,[IDLifeCycle]  ,[SavedDateTime]  ,[IDUser] FROM @ValuesTable;\r\n                   ";
                    if (counter > 0)
                    {
                        var n = Actions.PopulateNonQueryWithException(insertToLogs);
                        // Success is judged the same way as in the other steps: a null result or a
                        // null Message.
                        if (n?.Message == null)
                            SayEvent?.Invoke(this, new SayEventArgs($"IntgLc001: OK. {counter} Life cycles added: ", isFromIntegration: true, SeverityLevel.Information));
                        else
                            SayEvent?.Invoke(this, new SayEventArgs($"IntgLc002: Error. {counter} Life cycles didn't updated: ", isFromIntegration: true, SeverityLevel.Information));
                    }
                });
            }
            catch (Exception ex)
            {
                SayEvent?.Invoke(this, new SayEventArgs("Intg003: Life cycles didn't updated: " + ex.Message, isFromIntegration: true, SeverityLevel.Error));
            }
        }

        /// <summary>
        /// Writes an ObjectValues row for each known object whose stored price differs from the
        /// price parsed from the raw balance. All rows are written in one batch.
        /// </summary>
        private async Task RegisterPriceLogs()
        {
            try
            {
                await Task.Run(() =>
                {
                    var counter = 0;
                    var logSavePRs = @"
                        DECLARE @ValuesTable TABLE ([IDSerial] bigint, [DateRegistered] date, [InitialValue] money, [DepreciationMonths] smallint, [IDUser] int);
                        INSERT INTO @ValuesTable 
                                             ([IDSerial], [DateRegistered], [InitialValue], [DepreciationMonths], [IDUser])
                        SELECT * FROM (VALUES ";
                    foreach (var RawRow in FetchedRawRows)
                    {
                        var IDInventory = RawRow?.IDInventory;
                        GM.gm.__OBJECTS_INDIVIDUAL_DIC.TryGetValue(IDInventory ?? "%%%%%Ж%%%%", out IndividualObject thisObject);

                        // The balance is parsed through its string form. The comparison below uses
                        // this parsed value, while the insert writes the raw balance formatted
                        // with the invariant culture.
                        var thisPrice = IntegrationExtensions.GetPrice(RawRow.PriceBalanceExternal?.ToString());

                        if (thisObject != null)
                        {
                            if (thisObject.Price != thisPrice)
                            {

                                // DepreciationMonths is written as 60 for every record from this
                                // step.
                                logSavePRs += $@"({thisObject.IDSerial}
                            ,CURRENT_TIMESTAMP
                            ,{(RawRow.PriceBalanceExternal != null ? Convert.ToString(RawRow.PriceBalanceExternal, CultureInfo.InvariantCulture) : "NULL")}
                            ,60
                            ,{GM.gm.__CURRENT_USER.ID}),";
                                counter++;
                                ProgressText = $"new price {counter}";
                            }
                        }
                    }
                    // The statement is trimmed and closed even with no records. It is executed
                    // only when counter is above zero.
                    logSavePRs = logSavePRs.Substring(0, logSavePRs.Length - 1);
                    logSavePRs += ") AS temp2 ([IDSerial], [DateRegistered], [InitialValue], [DepreciationMonths], [IDUser]);";

                    var insertToLogs = logSavePRs + $" INSERT INTO [{GM._DB_}].[dbo].[ObjectValues]\r\n                       ([IDSerial]\r\n                       ,[DateRegistered]\r\n                       ,[InitialValue]\r\n                       ,[DepreciationMonths]\r\n                       ,[IDUser])\r\n                  SELECT [IDSerial] ,[DateRegistered]  ,[InitialValue]  ,[DepreciationMonths] ,[IDUser] FROM @ValuesTable;\r\n                       ";
                    if (counter > 0)
                    {
                        var n = Actions.PopulateNonQueryWithException(insertToLogs);
                        if (n == null || n.Message == null)
                            SayEvent?.Invoke(this, new SayEventArgs($"IntgFl001: OK. {counter} price records added: ", isFromIntegration: true, SeverityLevel.Information));
                        else
                            SayEvent?.Invoke(this, new SayEventArgs($"IntgFl098: Error. {counter} price recording failed: {n.Message}", isFromIntegration: true, SeverityLevel.Error));
                    }
                });
            }
            catch (Exception ex)
            {
                SayEvent?.Invoke(this, new SayEventArgs("Intg003: Life cycles didn't updated: " + ex.Message, isFromIntegration: true, SeverityLevel.Error));
            }
        }

        private string responseAsText;

        /// <summary>
        /// The Fetched* properties hold the result of each step and are assigned by ProcessRawData.
        /// </summary>
        public List<ObjectFamily> FetchedCategories { get; set; }
        public ObservableCollection<IndividualObject> FetchedIndividualObjects { get; set; }

        private List<RawObjectRow> fetchedRawRows;
        /// <summary>
        /// These are the input rows that every step reads. It must be set before ProcessRawData
        /// runs, because most steps enumerate it without a null check.
        /// </summary>
        public List<RawObjectRow> FetchedRawRows
        {
            get { return fetchedRawRows; }
            set
            {
                fetchedRawRows = value;
                RaisePropertyChanged(nameof(FetchedRawRows));
            }
        }
        public List<Responsible> FetchedResponsibles { get; set; }
        public ObservableCollection<ObjectFamily> FetchedObjects { get; set; }
        public List<Zone> FetchedZones { get; set; }
        public List<LifeCycle> FetchedLifeCycles { get; set; }

        private bool isInPush;
        /// <summary>
        /// Set to true for the whole of ProcessRawData and back to false when it completes
        /// normally.
        /// </summary>
        public bool IsInPush
        {
            get { return isInPush; }
            set
            {
                isInPush = value;
                RaisePropertyChanged(nameof(IsInPush));
            }
        }

        private bool isInPull;
        public bool IsInPull
        {
            get { return isInPull; }
            set
            {
                isInPull = value;
                RaisePropertyChanged(nameof(IsInPull));
            }
        }

        public string RegexReplacerString { get; set; } = @"\s*(\(\d+\)|\d+ հատ|\(\d+ հատ\)|\d+)$";

        private string progressText;
        /// <summary>
        /// Updated from worker threads during the steps, so change notifications for it can be
        /// raised off the UI thread.
        /// </summary>
        public string ProgressText
        {
            get { return progressText; }
            set
            {
                progressText = value;
                RaisePropertyChanged(nameof(ProgressText));
            }
        }

        private bool onlyNewFixedAssets;
        /// <summary>
        /// Collects the summary messages from each step. Nothing in this class clears it, so
        /// entries build up across runs.
        /// </summary>
        public List<(string, SeverityLevel)> IntegrationLogs { get; set; } = new List<(string, SeverityLevel)>();

        /// <summary>
        /// The backing field is onlyNewFixedAssets. The setter raises a change notification under
        /// this property's name.
        /// </summary>
        public bool ImportOnlyNew
        {
            get
            {
                return onlyNewFixedAssets;
            }
            set
            {
                onlyNewFixedAssets = value;
                RaisePropertyChanged(nameof(ImportOnlyNew));
            }
        }
        public bool ImportOnlyActive { get; set; }

        /// <summary>
        /// The order matters. Categories come before objects because object families look up their
        /// category ID by name. Zones, responsibles and families must exist before individual
        /// objects, so their IDs can be resolved when objects and logs are written.
        /// </summary>
        public async Task ProcessRawData()
        {
            var start = System.DateTime.Now;
            IsInPush = true;
            SayEvent?.Invoke(this, new SayEventArgs("IntgrProc001: Processing started.", isFromIntegration: true, SeverityLevel.Information));

            FetchedCategories = await GetCategories();
            FetchedZones = await GetZonesTable();
            FetchedResponsibles = await GetResponsableTable();
            FetchedObjects = await GetObjects();
            FetchedIndividualObjects = await GetIndividualObjects();

            SayEvent?.Invoke(this, new SayEventArgs("IntgrProc002: Processing Ended.", isFromIntegration: true, SeverityLevel.Information));
            IsInPush = false;

            // Reports the elapsed time in minutes with two decimals, using the current culture.
            // For example, 90 seconds shows as 1.50 mins OK.
            ProgressText = $"{(System.DateTime.Now - start).TotalMinutes:0.00}" + " mins OK";
        }

        /// <summary>
        /// Implemented by each vendor connector to turn its raw input into RawObjectRow items.
        /// </summary>
        public abstract Task<List<RawObjectRow>> GetRawInventoryTableAndMap(object rawString);

        /// <summary>
        /// Implemented by each vendor connector. Any text it cannot map should give
        /// LifeCycle.NotDefined, which RegisterLifeCycleLogs skips.
        /// </summary>
        public abstract LifeCycle GetIDLifeCycleFromString(string lifecyclestring);
    }
}
