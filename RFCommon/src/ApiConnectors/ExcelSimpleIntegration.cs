/*
 * Imports spreadsheet data into the database in two stages. GetRawInventoryTableAndMap opens a
 * sheet the user picks, reads it with EPPlus and turns each row into a RawObjectRow, using the
 * 1-based column numbers in gm.__COMPANYINFO.SimpleMapColumns.
 * ExtractDataForImportingFromDataTableDirectly then reads the positional import table gm.imp_t and
 * its view gm.imp_view, and writes categories, zones, responsibles, object families, tagged
 * products, price records and tag log rows. The order of its steps matters: each new lookup entity
 * is added to the in-memory caches in gm, so later steps can resolve its ID by name. Products are
 * inserted before the individual-object cache is reloaded, so the tag log step can find their
 * serials.
 */
using Newtonsoft.Json;
using OfficeOpenXml;
using RFCommon;
using RFCommon.ApiConnectors;
using RFCommon.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using TetrFramework;
using static RFCommon.GM;

namespace RFCommon.ApiConnectors
{
    /// <summary>
    /// Sets Vendor to Excel; the column positions it reads come from the company's SimpleMapColumns
    /// settings.
    /// </summary>
    public class ExcelSimpleIntegration : AbstractIntegration
    {
        string pattern2 = @"^(.*?)(?:\s+[19]|\b\d+\s+հարկ\b)?(?:\s+\d)?$";


        public ExcelSimpleIntegration()
        {
            Vendor = IntegrationVendor.Excel;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside an N'...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null value gives null, which interpolates as empty text.
        /// </summary>
        static string SqlText(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Expects gm.imp_t in a fixed column layout: 0 inventory id, 1 category id, 2 category, 3
        /// object external id, 4 object name, 5 zone id, 6 zone, 7 responsible id, 8 responsible, 9
        /// tag, 10 price. A mapping value above 0 in SimpleMapColumns means the column is used;
        /// otherwise placeholder text or null takes its place. Returns null when the table has no
        /// rows, but only after the lookup, object and rename steps have already run.
        /// </summary>
        public static async Task<string> ExtractDataForImportingFromDataTableDirectly()
        {
            var custommapcols = gm.__COMPANYINFO.SimpleMapColumns;

            HashSet<KeyValue> ctgs = new HashSet<KeyValue>();
            // If building the set throws, ctgs stays the empty set made above, so the category
            // loop adds nothing and the import goes on.
            try
            {
                // ToTable with distinct set to true gives each distinct (category id, category
                // name) pair once.
                ctgs = new HashSet<KeyValue>(gm.imp_view.ToTable(true, new string[] { gm.imp_t.Columns[1].ColumnName, gm.imp_t.Columns[2].ColumnName }).AsEnumerable()
              .Select(m => new KeyValue()
              {
                  Key = custommapcols.IDCategory > 0 ? m.Field<string>(gm.imp_t.Columns[1].ColumnName) : "-no cat id-",
                  Value = custommapcols.Category > 0 ? m.Field<string>(gm.imp_t.Columns[2].ColumnName) : "-no cat-",

              }));

                // With no pairs at all, a single placeholder category stands in, so later lookups
                // of "-no cat-" can resolve.
                if (ctgs.Count == 0)
                {
                    ctgs = new HashSet<KeyValue> {
                new KeyValue()
                {
                    IDPArent = 0,
                    Key = "-no cat id-",
                    Value = "-no cat-"
                }
              };
                }
            }
            catch (Exception)
            {
            }

            int ncg = 0;
            foreach (var c in ctgs)
            {
                // Blank category names are skipped and never inserted.
                if (string.IsNullOrWhiteSpace(c.Value)) { continue; }

                // A category is inserted only when no cached category has the same name, compared
                // case-insensitively.
                if (gm.__CATEGORIES.FirstOrDefault(o => o.ObjectFamilyName?.ToUpper() == c.Value?.ToUpper()) == null)
                {
                    // The insert and the read-back of the inserted ID run in one batch. The returned
                    // ID is taken as the new row's key.
                    string q = $@"
                        BEGIN TRAN OBJFAM
                            INSERT INTO [{_DB_}].[dbo].[ObjectFamilies] (IDExt, ObjectFamilyName, IsCategory) VALUES ({(c.Key != null ? "N'" + SqlText(c.Key) + "'" : "NULL")},N'{SqlText(c.Value)}',1);
                            SELECT CAST(SCOPE_IDENTITY() AS INT);
                        COMMIT TRAN OBJFAM ";

                    var newobject = new ObjectFamily()
                    {
                        ID = Convert.ToInt32(Actions.PopulateSCALAR(q)),
                        IDext = c.Key,
                        ObjectFamilyName = c.Value
                    };

                    // Adding the new category to the cache lets the object step below resolve its
                    // ID as IDPArent by name.
                    if (!string.IsNullOrWhiteSpace(newobject.ObjectFamilyName)) { gm.AddCategory(newobject); }

                    ncg++;
                }
            }

            gm.OnToast(new RFAlert() { Message = $"New {ctgs.Count} object Categories found", Color = ColorEnum.Positive });

            HashSet<KeyValue> objs = new HashSet<KeyValue>();
            // Distinct object rows over columns 3, 4, 2, 9 and 10. Single quotes in names become
            // backticks, and IDPArent is the cached category with the same name (a null name is
            // looked up as "-no cat-"), or 0 when none matches. Price goes through
            // IntegrationExtensions.GetPrice.
            objs = new HashSet<KeyValue>(gm.imp_view.ToTable(true, new string[] { gm.imp_t.Columns[3].ColumnName,
                    gm.imp_t.Columns[4].ColumnName, gm.imp_t.Columns[2].ColumnName , gm.imp_t.Columns[9].ColumnName, gm.imp_t.Columns[10].ColumnName}).AsEnumerable()
          .Select(m => new KeyValue()
          {
              Key = custommapcols.IDInventory > 0 ? m.Field<string>(gm.imp_t.Columns[3].ColumnName) : "-no ext id-",
              Value = custommapcols.Object > 0 ? m.Field<string>(gm.imp_t.Columns[4].ColumnName)?.Replace("'", "`") : "*** unknown product ***",
              IDPArent = gm.__CATEGORIES.FirstOrDefault(o => o.ObjectFamilyName?.ToUpper() == (m.Field<string>(gm.imp_t.Columns[2].ColumnName) ?? "-no cat-").ToUpper())?.ID ?? 0,
              TagID = custommapcols.Tag > 0 ? m.Field<string>(gm.imp_t.Columns[9].ColumnName) : null,
              Price = custommapcols.Price > 0 ? IntegrationExtensions.GetPrice(m.Field<string>(gm.imp_t.Columns[10].ColumnName)) : 0.0M,
          }

          ));

            gm.OnToast(new RFAlert() { Message = $"New {objs.Count} Objects found", Color = ColorEnum.Positive });


            HashSet<KeyValue> zns = new HashSet<KeyValue>();
            // Unmapped zone columns give null values, and those pairs are then filtered out by the
            // blank-name check below.
            zns = new HashSet<KeyValue>(gm.imp_view.ToTable(true, new string[] { gm.imp_t.Columns[5].ColumnName,
                    gm.imp_t.Columns[6].ColumnName }).AsEnumerable()
          .Select(m => new KeyValue()
          {
              Key = custommapcols.IDZone > 0 ? m.Field<string>(gm.imp_t.Columns[5].ColumnName) : null,
              Value = custommapcols.Zone > 0 ? m.Field<string>(gm.imp_t.Columns[6].ColumnName) : null,

          }

          ));

            gm.OnToast(new RFAlert() { Message = $"{zns.Count} Zones found", Color = ColorEnum.Positive });

            HashSet<KeyValue> resp = new HashSet<KeyValue>();
            resp = new HashSet<KeyValue>(gm.imp_view.ToTable(true, new string[] { gm.imp_t.Columns[7].ColumnName,
                    gm.imp_t.Columns[8].ColumnName }).AsEnumerable()
          .Select(m => new KeyValue()
          {
              Key = custommapcols.IDResponsible > 0 ? m.Field<string>(gm.imp_t.Columns[7].ColumnName) : null,
              Value = custommapcols.Responsible > 0 ? m.Field<string>(gm.imp_t.Columns[8].ColumnName) : null,
          }

          ));

            gm.OnToast(new RFAlert() { Message = $"{resp.Count} Responsibles found", Color = ColorEnum.Positive });

            int nzon = 0;

            // Only zones with a non-blank name that isn't cached yet (case-insensitive) are
            // inserted and cached.
            foreach (var c in zns.Where(o => !string.IsNullOrWhiteSpace(o.Value)))
            {
                if (gm.__ZONES.FirstOrDefault(o => o.ZoneName?.ToUpper() == c.Value?.ToUpper()) == null)
                {
                    string q = $@"BEGIN TRAN ZONES
                            INSERT INTO [{_DB_}].[dbo].[Zones] (IDExt, ZoneName) VALUES ({(c.Key != null ? "N'" + SqlText(c.Key) + "'" : "NULL")},N'{SqlText(c.Value)}');
                            SELECT CAST(SCOPE_IDENTITY() AS INT);
                           COMMIT TRAN ZONES ";

                    var newobject = new Zone()
                    {
                        ID = Convert.ToInt32(Actions.PopulateSCALAR(q)),
                        IDext = c.Key,
                        ZoneName = c.Value
                    };

                    if (!string.IsNullOrWhiteSpace(newobject.ZoneName)) { gm.AddZone(newobject); }

                    nzon++;
                }
            }

            gm.OnToast(new RFAlert() { Message = $"{nzon} New zones found", Color = ColorEnum.Positive });

            int nresp = 0;
            // Responsibles follow the same rule as zones: non-blank name, not in the cache by
            // case-insensitive name.
            foreach (var c in resp.Where(o => !string.IsNullOrWhiteSpace(o.Value)))
            {
                if (gm.__RESPONSIBLES.FirstOrDefault(o => o.Name?.ToUpper() == c.Value?.ToUpper()) == null)
                {
                    string q = $@"BEGIN TRAN RESP2
                            INSERT INTO [{_DB_}].[dbo].[Responsibles] (IDExt, FullName) VALUES ({(c.Key != null ? "N'" + SqlText(c.Key) + "'" : "NULL")},N'{SqlText(c.Value)}');
                            SELECT CAST(SCOPE_IDENTITY() AS INT);      
                          COMMIT TRAN RESP2";

                    var newobject = new Responsible()
                    {
                        ID = Convert.ToInt32(Actions.PopulateSCALAR(q)),
                        IDext = c.Key,
                        Name = c.Value
                    };

                    if (!string.IsNullOrWhiteSpace(newobject.Name)) { gm.AddResponsibles(newobject); }

                    nresp++;
                }
            }

            gm.OnToast(new RFAlert() { Message = $"{nresp} New responsibles found", Color = ColorEnum.Positive });


            int nobj = 0;
            // Cached names have their quotes turned into backticks before comparing, because
            // imported names were changed the same way. For example, a cached "Kid's desk" matches
            // an imported "Kid`s desk".
            foreach (var c in objs)
            {
                if (gm.__OBJECT_FAMILIES.FirstOrDefault(o => o.ObjectFamilyName?.ToUpper().Replace("'", "`") == c.Value?.ToUpper()) == null)
                {
                    string q = $@"BEGIN TRAN OBJFAM2
                            INSERT INTO [{_DB_}].[dbo].[ObjectFamilies] (IDExt, ObjectFamilyName, IDCategory) VALUES ({(c.Key != null ? "N'" + SqlText(c.Key) + "'" : "NULL")},N'{SqlText(c.Value)}',{c.IDPArent});
                            SELECT CAST(SCOPE_IDENTITY() AS INT);      
                           COMMIT TRAN OBJFAM2";

                    var newobject = new ObjectFamily()
                    {
                        ID = Convert.ToInt32(Actions.PopulateSCALAR(q)),
                        IDext = c.Key,
                        ObjectFamilyName = c.Value,
                        IDCategory = c.IDPArent
                    };

                    // Unlike categories and zones, the new family is cached without a blank-name
                    // check.
                    gm.AddObject(newobject);
                    nobj++;
                }
            }

            gm.OnToast(new RFAlert() { Message = $"{nobj} New objects found", Color = ColorEnum.Positive });

            //  individual (TaggedProducts) object renaming
            int renamedCount = 0;
            string changedobjectnamesstring = "";
            // Renames apply to rows whose inventory id (column 0) matches an existing individual
            // object and whose non-blank name in column 4 differs from the current name, ignoring
            // case.
            foreach (DataRow r in gm.imp_t.Rows)
            {
                // The "&^%" fallback keeps an object with a null IDInventory from matching a row
                // whose column 0 is empty.
                var ido = gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(o => (o.IDInventory?.ToUpper() ?? "&^%") == (r[0].ToString().ToUpper()));
                if (ido != null && !string.IsNullOrWhiteSpace(r[4].ToString()) && ido.ObjectFamilyName.ToUpper() != r[4].ToString().ToUpper())
                {
                    // The update changes the family row itself, so every object pointing to that
                    // family shows the new name.
                    Actions.PopulateNonQuery($"UPDATE [{_DB_}].[dbo].[ObjectFamilies] SET ObjectFamilyName = N'{SqlText(r[4])}' WHERE ID={ido.IDObjectFamily}");
                    // The cache is not changed by the update above, so this finds a family already
                    // cached under the new name (for example one created in the object step). The
                    // tagged product is repointed only when such a family exists.
                    int? newidofam = gm.__OBJECT_FAMILIES.FirstOrDefault(oo => oo.ObjectFamilyName.Replace("'", "`").ToUpper() == r[4].ToString().Replace("'", "`").ToUpper())?.ID;
                    if (newidofam != null)
                    {

                        Actions.PopulateNonQuery($"UPDATE [{_DB_}].[dbo].[TaggedProducts] SET [IDObjectFamily] = {newidofam} WHERE ID={ido.IDSerial}; -- Comment --- ID is IDSerial here");
                    }

                    renamedCount++;
                    // The renamed names are collected for the summary text.
                    changedobjectnamesstring += "\r\n" + r[4].ToString();
                }
            }


            if ((gm.imp_t?.Rows?.Count ?? 0) == 0) { return null; }
            // The VALUES list is built by appending "(...)," tuples; the trailing comma is cut off
            // after the loop.
            string valstr1 = @"
            DECLARE @ValuesTable TABLE ([IDSerial] bigint, [DateRegistered] date, [InitialValue] money, [DepreciationMonths] smallint, [IDUser] int);
            INSERT INTO @ValuesTable 
                                 ([IDSerial], [DateRegistered], [InitialValue], [DepreciationMonths], [IDUser])
            SELECT * FROM (VALUES ";

            string objstr = @"
            DECLARE @FirstTable TABLE ([IDObjectFamily] int, [DateRegistered] datetime, [IDInventory] nvarchar(max), [Price] money, [Remarks] nvarchar(max));

            INSERT INTO @FirstTable 
                                 ([IDObjectFamily], [DateRegistered], [IDInventory], [Price], [Remarks])
            SELECT * FROM (VALUES ";
            // ntg counts new products, nvals counts price records, and ncorrupt counts rows whose
            // family could not be resolved.
            int ntg = 0, nvals = 0, ncorrupt = 0;
            string ncorruptids = "";

            foreach (DataRow r in gm.imp_t.Rows)
            {
                string invid = r[0].ToString();
                // Only families with IDCategory above 0 qualify, which are those created in the
                // object step with a parent category. Names are compared case-insensitively with
                // backticks for quotes, and 0 means no match.
                int idofam = gm.__OBJECT_FAMILIES.FirstOrDefault(of => of.IDCategory > 0 && of.ObjectFamilyName.Replace("'", "`").ToUpper() == r[4]?.ToString().Replace("'", "`").ToUpper())?.ID ?? 0;
                var idoex = gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(pp => pp.IDInventory?.ToUpper() == invid?.ToUpper());
                // A product is queued only when its family resolves and no individual object has
                // the same inventory id, ignoring case.
                if (idofam > 0 && idoex == null)
                {

                    objstr += $@"({idofam}
                               ,CURRENT_TIMESTAMP
                               ,N'{SqlText(r[0])}'
                               ,{(r[10] != DBNull.Value ? IntegrationExtensions.GetPrice(r[10].ToString()).ToString(CultureInfo.InvariantCulture) : "NULL")}
                               ,N'{"XL>>"}'),";
                    ntg++;
                }
                else if (idofam == 0) { ncorrupt++; ncorruptids += $"{r[0]} | {r[3]} | {r[4]} | {invid}, "; }

                // A price record is queued for an existing object when its cached Price differs
                // from the sheet price. The record is written with DepreciationMonths 60 and the
                // current user.
                decimal prc = IntegrationExtensions.GetPrice(r[10].ToString());
                if (idoex != null && idoex.Price != prc)
                {
                    valstr1 += $@"({idoex.IDSerial}
                               ,CURRENT_TIMESTAMP
                               ,{prc.ToString(CultureInfo.InvariantCulture)}
                               ,60
                               ,{gm.__CURRENT_USER.ID}),";
                    nvals++;
                }
            }

            // Drops the final ", " separator from the list of unresolved rows.
            ncorruptids = ncorruptids.Length > 2 ? ncorruptids.Substring(0, ncorruptids.Length - 2) : ncorruptids;

            // Cuts the comma after the last tuple, e.g. "(1,...),(2,...)," becomes
            // "(1,...),(2,...)". With no tuples the cut takes the last template character instead;
            // that text is run only when its count is above 0.
            objstr = objstr.Substring(0, objstr.Length - 1);
            valstr1 = valstr1.Substring(0, valstr1.Length - 1);
            objstr += ") AS temp ([IDObjectFamily], [DateRegistered], [IDInventory], [Price], [Remarks]);";

            valstr1 += ") AS temp2 ([IDSerial], [DateRegistered], [InitialValue], [DepreciationMonths], [IDUser]);";

            string objectsInserter = $@"{objstr} INSERT INTO [{_DB_}].[dbo].[TaggedProducts]
           ([IDObjectFamily]
           ,[DateRegistered]
           ,[IDInventory]
           ,[Price]
           ,[Remarks])
      SELECT [IDObjectFamily], [DateRegistered], [IDInventory], [Price], [Remarks] FROM @FirstTable;
           ";

            // The product insert runs only when at least one tuple was queued, and its outcome is
            // reported by toast.
            if (ntg > 0)
            {
                if (Actions.PopulateNonQuery(objectsInserter))
                {
                    gm.OnToast(new RFAlert() { Message = $"{ntg} log records added", Color = ColorEnum.Positive });
                }
                else
                {
                    gm.OnToast(new RFAlert() { Message = $"{ntg} log recording failed", Color = ColorEnum.Negative });
                }
            }

            string valuesInserter = valstr1 + $@" INSERT INTO [{_DB_}].[dbo].[ObjectValues]
           ([IDSerial]
           ,[DateRegistered]
           ,[InitialValue]
           ,[DepreciationMonths]
           ,[IDUser])
      SELECT [IDSerial] ,[DateRegistered]  ,[InitialValue]  ,[DepreciationMonths] ,[IDUser] FROM @ValuesTable;
           ";


            if (nvals > 0)
            {
                if (Actions.PopulateNonQuery(valuesInserter))
                {
                    gm.OnToast(new RFAlert() { Message = $"{nvals} price records added", Color = ColorEnum.Positive });
                }
                else
                {
                    gm.OnToast(new RFAlert() { Message = $"{nvals} price recording failed", Color = ColorEnum.Negative });
                }
            }


            // Reloads the individual objects so products inserted above have an IDSerial for the
            // tag log lookup below.
            await Fetcher.GetIndividualObjectsEnRiched();

            string tagslogstring = @"
            DECLARE @FirstTable TABLE ([DateRegistered] datetime, [IDSerial] bigint, [IDZone] int, [IDAction] tinyint, [IDDeviceType] int, [IDResponsible] int, [IDNature] tinyint, [TagHex] varbinary(max),[IDUser] int);

            INSERT INTO @FirstTable 
                                 ([DateRegistered],[IDSerial],[IDZone],[IDAction],[IDDeviceType],[IDResponsible],[IDNature],[TagHex],[IDUser])
            SELECT * FROM (VALUES ";

            int nlogs = 0;
            foreach (DataRow r in gm.imp_t.Rows)
            {
                string respIDExt = r[7].ToString();
                // A responsible matches on external id or on name (any case, as when created), and the first hit wins.
                // An unknown one gives 0 and is written as NULL.
                int idorespns = gm.__RESPONSIBLES.FirstOrDefault(of => of.IDext == respIDExt || of.Name?.ToUpper() == r[8].ToString().ToUpper())?.ID ?? 0;

                string zonIDExt = r[5].ToString();
                // Zones are resolved like responsibles: by external id or by case-insensitive
                // name, first hit wins, with 0 written as NULL.
                int idozone = gm.__ZONES.FirstOrDefault(of => of.IDext == zonIDExt || of.ZoneName?.ToUpper() == r[6].ToString().ToUpper())?.ID ?? 0;
                // An inventory id with no individual object gives -1, and -1 is written as the
                // IDSerial.
                long idoserial = gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(of => of.IDInventory?.ToUpper() == r[0].ToString().ToUpper())?.IDSerial ?? -1;

                string tagid = r[9].ToString();
                // The non-short-circuit | evaluates all three tests. A log row is queued when a
                // responsible or zone resolves, or when a tag is present.
                if (idorespns > 0 | idozone > 0 | !string.IsNullOrEmpty(tagid))
                {
                    string tagHexSql = "NULL";
                    string tagNature = "87";
                    if (!string.IsNullOrEmpty(tagid))
                    {
                        // A 24-character tag is read as hex text through CONVERT style 1 on '0x'
                        // plus the text, so 24 hex digits become 12 bytes. Any other length is
                        // stored as the string's bytes, and the nature becomes 88 instead of 87.
                        if (tagid.Length == 24) { tagHexSql = "CONVERT(varbinary(max), '0x'+'" + SqlText(tagid) + "', 1)"; }
                        else
                        {
                            tagHexSql = "CONVERT(varbinary(max), '" + SqlText(tagid) + "')"; tagNature = "88";
                        }
                    }

                    // Each log row records the ChangeproductAttributes action, a NULL device type,
                    // and NULL for a zone or responsible that didn't resolve.
                    tagslogstring += $@"(CURRENT_TIMESTAMP
                       ,{idoserial}
                       ,{(idozone>0 ? idozone.ToString() : "NULL")}
                       ,{(int)LogAction.ChangeproductAttributes}
                       ,NULL
                       ,{(idorespns>0 ? idorespns.ToString(): "NULL")}
                       ,{(tagNature)}
                       ,{(tagHexSql)}
                       ,{gm.__CURRENT_USER.ID}
                       ),";
                    nlogs++;
                }
            }

            // Cuts the trailing comma after the last log tuple, as for the product and price
            // lists.
            tagslogstring = tagslogstring.Substring(0, tagslogstring.Length - 1);
            tagslogstring += ") AS temp ([DateRegistered],[IDSerial],[IDZone],[IDAction],[IDDeviceType],[IDResponsible],[IDNature],[TagHex],[IDUser]); ";



            string logsinserter = tagslogstring + $@" INSERT INTO [{_DB_}].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                       ,[IDZone]
                       ,[IDAction]
                       ,[IDDeviceType]
                       ,[IDResponsible]
                       ,[IDNature]
                       ,[TagHex]
                       ,[IDUser]
                    )
                    SELECT [DateRegistered],[IDSerial],[IDZone],[IDAction],[IDDeviceType],[IDResponsible],[IDNature],[TagHex],[IDUser] FROM @FirstTable;
                       ";
            if (nlogs > 0)
            {


                // Unlike the product and price inserts, the result of the log insert is not
                // reported.
                Actions.PopulateNonQuery(logsinserter);
            }

            // Runs the same reload again after the tag log is written.
            await Fetcher.GetIndividualObjectsEnRiched();

            gm.OnToast(new RFAlert() { Message = $"Finished", Color = ColorEnum.Black });
            // The summary lists counts of created entities, the unresolved rows and the renamed
            // object names.
            return $" {ncg} categories added\r\n {nzon} Zones added \r\n {nresp} Responsibles added \r\n {ntg} objects added \r\n {nlogs} logs added \r\n {ncorrupt} object categories not detected (damaged) => {ncorruptids} \r\n changed object names : {changedobjectnamesstring}";
        }



        /// <summary>
        /// Returns NotDefined for any input string.
        /// </summary>
        public override LifeCycle GetIDLifeCycleFromString(string lifecyclestring)
        {
            return LifeCycle.NotDefined;
        }

        /// <summary>
        /// For each match of RegexReplacerString, group 1 is kept trimmed. Group 2 is dropped when
        /// it trims to one character and appended otherwise. For example, part1 "Chair " with part2
        /// " 5" gives "Chair", while part2 " 12" gives "Chair 12".
        /// </summary>
        string RemovePcsAndFlores(string str)
        {
            return Regex.Replace(str, RegexReplacerString, m =>
            {

                string part1 = m.Groups[1].Value.Trim();
                string part2 = m.Groups[2].Value;

                if (!string.IsNullOrEmpty(part2) && part2.Trim().Length == 1)
                {
                    return part1;
                }

                return part1 + part2;

            }).Trim();
        }

        /// <summary>
        /// Removes every match of RegexReplacerString outright, with none of the group handling
        /// above.
        /// </summary>
        string RemovePcsAndFlores2(string input)
        {
            return Regex.Replace(input, RegexReplacerString, string.Empty);
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or nothing is read. The header flag passed to
        /// the reader is true only when HeaderRowCount is 1. Rows are mapped on a background task,
        /// which sets FetchedRawRows before the method returns it.
        /// </summary>
        public override async Task<List<RawObjectRow>> GetRawInventoryTableAndMap(object rawObject)
        {


            OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "Sheets (*.xls*)|*.xls*|All files(*.*)|*.*";
            DataTable dt = null;

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filepath = ofd.FileName;
                dt = UsefulExtensions.ToExcelToDataTableByEPPlus(filepath, gm.__COMPANYINFO.SimpleMapColumns.HeaderRowCount == 1);
            }



            if (dt == null) { return null; }

            await Task.Run(() =>
            {
                List<RawObjectRow> rows = new List<RawObjectRow>();
                var cpm = gm.__COMPANYINFO.SimpleMapColumns;
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows that fail DataRowDeservesToImport (blank in columns 0 and 4, or too
                    // short) are skipped.
                    if (!this.DataRowDeservesToImport(dr)) { continue; }

                    string idinv = GetValueFromField(cpm.IDInventory, dr);
                    // With ImportOnlyNew set, rows whose inventory id is already in the
                    // individual-object dictionary are skipped.
                    if (ImportOnlyNew && idinv != null && gm.__OBJECTS_INDIVIDUAL_DIC.TryGetValue(idinv, out var _)) { continue; }
                    string sts = GetValueFromField(cpm.LifeCycle, dr) ?? "";
                    // With ImportOnlyActive set, rows are skipped when the lowered status equals
                    // one of the two listed texts, or when the status starts with the listed
                    // prefix. The prefix test is case-sensitive.
                    if (ImportOnlyActive && (sts.ToLower() == "writen-off" || sts.ToLower() == "դուրս գրված" || sts.StartsWith("Չի"))) { continue; }

                    rows.Add(new RawObjectRow()
                    {
                        IDInventory = idinv,
                        IDObjectExternal = GetValueFromField(cpm.IDObject, dr).GetNotEmptyString(RawProperty.ObjectCode),
                        ObjectName = RemovePcsAndFlores2(GetValueFromField(cpm.Object, dr) ?? ""),
                        CategoryName = RemovePcsAndFlores2(GetValueFromField(cpm.Category, dr) ?? ""),
                        IDZoneExternal = GetValueFromField(cpm.IDZone, dr).GetNotEmptyString(RawProperty.ZoneCode),
                        ZoneName = GetValueFromField(cpm.Zone, dr),
                        IDCategoryExternal = GetValueFromField(cpm.IDCategory, dr).GetNotEmptyString(RawProperty.CategoryCode),
                        IDResponsibleExternal = GetValueFromField(cpm.IDResponsible, dr).GetNotEmptyString(RawProperty.ResponsibleCode),
                        ResponsibleName = GetValueFromField(cpm.Responsible, dr),
                        Comment = GetValueFromField(cpm.Comment, dr),
                        LifeCycle = GetValueFromField(cpm.LifeCycle, dr),
                        TagsExternal = GetValueFromField(cpm.Tag, dr),
                        PriceBalanceExternal = (decimal.TryParse(GetValueFromField(cpm.Price, dr), out var prc) ? (decimal?)prc : null),
                        SerialNumberExternal = GetValueFromField(cpm.SerialIMEI, dr),
                    });
                }

                this.FetchedRawRows = rows;
            });

            return FetchedRawRows;
        }

        /// <summary>
        /// humanColno is 1-based, as in the settings. A mapping of 0 (not mapped) returns null.
        /// Columns past the end of the row also give null, and values come back trimmed.
        /// </summary>
        public string GetValueFromField(int humanColno, DataRow row)
        {
            int indx = humanColno - 1;

            if (indx < 0) { return null; }
            // For example, humanColno 12 on a 10-column row gives indx 11, and a length of 10 is
            // below 12, so the result is null.
            if (row.ItemArray.Length < (indx + 1) | indx < 0) { return null; }
            if (row[indx] == DBNull.Value || row[indx] == null) { return null; }
            return row[indx].ToString().Trim();
        }




        /// <summary>
        /// A row qualifies when the joined text of columns 0 and 4 is not blank, so one of the two
        /// is enough. A row with fewer than 5 columns throws on the index and returns false.
        /// </summary>
        public bool DataRowDeservesToImport(DataRow row)
        {
            try
            {
                if (string.IsNullOrWhiteSpace($"{row[0]}{row[4]}")) { return false; }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
