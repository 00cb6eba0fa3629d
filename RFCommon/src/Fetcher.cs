/*
 * Loads the client's reference lists and inventory objects from SQL Server and stores most of them
 * in shared state on GM.gm, with table names built from GM._DB_ plus the _IM and _LOGS suffixes
 * for the image and log databases. Object loading runs in two stages. GetIndividualObjects or
 * GetDeletedIndividualObjects read one entry per tagged product, plus per-family shortfalls. Then
 * each Fill method runs its own query and copies the newest log values onto the objects with the
 * same IDSerial, and the two Enriched methods chain these steps in a fixed order. CollectTags
 * turns the backtick-separated 'value,nature' strings that several queries build with STRING_AGG
 * into tag objects. Most async methods run their query on the calling thread and wrap the finished
 * result with Task.FromResult; only the bodies passed to Task.Run leave that thread.
 */
using System;

using System.Data;
using System.Windows.Media;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using TetrFramework;

using System.Collections.Generic;
using System.Data.SqlClient;
using System.Collections.ObjectModel;

using System.Windows;

namespace RFCommon
{
    /// <summary>
    /// Every loader runs its query through Actions, TetrServerActions or a private SqlConnection
    /// and maps rows by column name with DataRow.Field&lt;T&gt;. A NULL read as a non-nullable T,
    /// such as Field&lt;int&gt;, throws InvalidCastException. The nullable reads instead keep NULL
    /// or fall back to a default.
    /// </summary>
    public class Fetcher
    {
        public CancellationToken token;
        /// <summary>
        /// Copies thumbnail rows from the linked server's _IM Images table into the local _IM
        /// database on a thread-pool task, then reports the outcome with a toast. The linked server
        /// name sits inside square brackets, so each ']' in it is doubled to keep it a single
        /// identifier. A null address becomes an empty bracketed name through the ?. operator.
        /// </summary>
        public static Task MigrateImageThumbsFromRemoteToLocal(string linkedServerAddress)
        {
            // Rows are matched on Date alone: a remote row is inserted only when no local row has
            // the same Date. Running this twice inserts nothing new, and two images with an equal
            // Date count as one. ImageBin is not in the column list, so only thumbnails and their
            // metadata arrive. The toast depends only on the boolean PopulateNonQuery returns.
            return Task.Run(() =>
            {
                // When GM.gm.UseRemote is true the task ends at once, with no copy and no toast.
                if (GM.gm.UseRemote==true)
                return;
                //copy all image thumbs from nonlocalDB to localdb
                if (Actions.PopulateNonQuery(@"MERGE [" + GM._DB_ + @"_IM].[dbo].[Images] as [T]
            USING  (select [IDObject], [SizeKB], [ImageThumb], [Date], [IsDeleted],[IsGeneral],[IDRowOriginal] from [" + linkedServerAddress?.Replace("]", "]]") + @"].[" + GM._DB_ + @"_IM].[dbo].[Images]) as [S]
            ([IDObject], [SizeKB], [ImageThumb], [Date], [IsDeleted],[IsGeneral],[IDRowOriginal])
                on [T].[Date] =[S].[Date]
            WHEN NOT MATCHED THEN
                INSERT ([IDObject], [SizeKB], [ImageThumb], [Date], [IsDeleted],[IsGeneral],[IDRowOriginal])
                VALUES ([S].[IDObject], [S].[SizeKB], [S].[ImageThumb], [S].[Date], [S].[IsDeleted],[S].[IsGeneral],[S].[IDRowOriginal]);"))
                    GM.gm.OnToast(new RFAlert() { Message = "Remote image thumbs synced to localDB successfully!", Color = ColorEnum.Success });
                else
                    GM.gm.OnToast(new RFAlert() { Message = "Error happened while syncing remote image thumbs to localDB.", Color = ColorEnum.Alert });

            });

        }
        /// <summary>
        /// Pushes every local image row, full ImageBin included, to the linked server's _IM Images
        /// table on a thread-pool task and toasts the outcome. As in the thumbnail copy, rows are
        /// identified by Date, and the linked server name is bracketed with ']' doubled.
        /// </summary>
        public static Task MigrateBigImagesAndThumbsFromLocalDBToRemote(string linkedServerAddress)
        {
            // A local row is sent only when its Date is absent remotely. Example: local Dates A, B
            // and C against remote Dates A and C send only B. NOT IN follows SQL NULL rules, so a
            // single remote row with a NULL Date makes every comparison unknown and nothing is
            // inserted.
            return Task.Run(() =>
            {
                // Same early exit as the thumbnail copy: with GM.gm.UseRemote true, nothing is
                // sent and no toast appears.
                if (GM.gm.UseRemote==true)
                return;
                //copy all big images and  thumbs from localDB to remoteDB
                if (Actions.PopulateNonQuery(@"INSERT INTO [" + linkedServerAddress?.Replace("]", "]]") + @"].[" + GM._DB_ + @"_IM].[dbo].[Images] ([IDObject], [SizeKB], [ImageThumb], [ImageBin], [Date], [IsDeleted],[IsGeneral],[IDRowOriginal])
                SELECT [IDObject], [SizeKB], [ImageThumb], [ImageBin], [Date], [IsDeleted],[IsGeneral],[IDRowOriginal] from [" + GM._DB_ + @"_IM].[dbo].[Images] 
                WHERE [Date] NOT IN (SELECT [Date] FROM [" + linkedServerAddress?.Replace("]", "]]") + "].[" + GM._DB_ + @"_IM].[dbo].[Images])"))
                    GM.gm.OnToast(new RFAlert() { Message = "LocalDB image thumbs and big images synced to remote successfully!", Color = ColorEnum.Success });
                else
                    GM.gm.OnToast(new RFAlert() { Message = "Error happened while syncing LocalDB image thumbs and big images synced to remote.", Color = ColorEnum.Alert });

            });

        }

        public CancellationTokenSource source = new CancellationTokenSource();

        /// <summary>
        /// Reads all rows of axW_Attributes into attribute objects. Each object gets a 128-pixel
        /// icon editor whose colour part is shown and changes automatically, and names and suffixes
        /// are parsed from their XML columns into language lists. The query and mapping run on the
        /// caller's thread; the await only unwraps the finished list.
        /// </summary>
        public static async Task<ObservableCollection<DATA_ATTRIBUTE_CLASS>> GetAttributes()
        {
            ObservableCollection<DATA_ATTRIBUTE_CLASS> attrs = new ObservableCollection<DATA_ATTRIBUTE_CLASS>();
            string q = "SELECT * FROM [" + GM._DB_ + "].[dbo].[axW_Attributes]";
            try
            {
                // NULL IsImportant, IsGlobalFilter and IsSticker become false and a NULL OrdinalNo
                // becomes 0, while HasSuffix and IsFilter keep NULL. A NULL id or AttributeType
                // makes Field<T> throw, which lands in the catch below exactly like a failed
                // query.
                attrs = TetrServerActions.TSQL_SELECT(q).AsEnumerable().Select(m => new DATA_ATTRIBUTE_CLASS()
                {
                    ID = m.Field<int>("id"),
                    AttributeName = m.Field<string>("AttributeName"),
                    AttributeIconClass = new CLASS_IMAGE_EDITABLE()
                    {
                        ImageBin = m.Field<byte[]>("AttributeIcon"),
                        Title = "C_ICON",
                        SizeInPixels = 128,
                        ShowOrdinalNo = false,
                        ShowColorPart = true,
                        AutoChangeColor = true
                    },
                    AttributeNameXML = m.Field<string>("AttributeNameXML").Tetr_XMLToListFromString(),
                    AttributeType = m.Field<Byte>("AttributeType"),
                    HasSuffix = m.Field<bool?>("HasSuffix"),
                    AttributeSuffixXML = m.Field<string>("AttributeSuffixXML").Tetr_XMLToListFromString(),
                    IsImportant = m.Field<bool?>("IsImportant").GetValueOrDefault(),
                    OrdinalNo = m.Field<int?>("OrdinalNo").GetValueOrDefault(),
                    IsFilter = m.Field<bool?>("IsFilter"),
                    IsGlobalFilter = m.Field<bool?>("IsGlobalFilter").GetValueOrDefault(),
                    IsSticker = m.Field<bool?>("IsSticker").GetValueOrDefault(),
                }).ToObservableCollection();
            }
            catch (Exception ex)
            {
                // Any exception, from the query or from mapping a single row, replaces the whole
                // list with three built-in drop-down attributes, IDs 1 to 3, named in up to three
                // languages. The caller always gets a non-empty list, and no message is shown for
                // the failure.
                attrs = new ObservableCollection<DATA_ATTRIBUTE_CLASS>() {
                    new DATA_ATTRIBUTE_CLASS()
                    {
                        ID=1,
                        AttributeName="LegalDepartment",
                        AttributeType=(byte)AttributeNature.DropDown,
                        AttributeNameXML = new List<XMLLangString>()
                        {
                            new XMLLangString(){ Translated="Իրավաբանական բաժանմունք/հասցե",LangCodeXX="[AM]"},
                            new XMLLangString(){ Translated="Юр департамент, адрес", LangCodeXX="[RU]"},
                            new XMLLangString(){ Translated="Legal address/department", LangCodeXX="[EN]"}
                        }},
                     new DATA_ATTRIBUTE_CLASS()
                     {
                         ID=2,
                         AttributeName="PurchaseManager",
                         AttributeType=(byte)AttributeNature.DropDown,
                         AttributeNameXML = new List<XMLLangString>()
                       {
                           new XMLLangString(){ Translated="Գնման պատասխանատու", LangCodeXX="[AM]"}
                       }},
                     new DATA_ATTRIBUTE_CLASS()
                     {
                         ID=3,
                         AttributeName="SellerCompany",AttributeType=(byte)AttributeNature.DropDown,
                         AttributeNameXML = new List<XMLLangString>()
                       {
                           new XMLLangString(){ Translated="Վաճառող ձեռնարկություն", LangCodeXX="[AM]"},
                           new XMLLangString(){ Translated="Продавец", LangCodeXX="[RU]"},
                           new XMLLangString(){ Translated="Seller", LangCodeXX="[EN]"}
                       }
                    }
                };
            }
            return await Task.FromResult(attrs);
        }

        /// <summary>
        /// Loads every CRUD log row from the _LOGS database, newest LogDate first, on a thread-pool
        /// task and stores the list in GM.gm.__X_LOGS; the caller gets nothing back and must read
        /// that property.
        /// </summary>
        public static async Task FillTransactionLogs()
        {
            string q = @"
                SELECT [IDRow]
                      ,[IDEntity]
                      ,[DocNature]
                      ,[EntityNature]
                      ,[IDUser]
                      ,[LogDate]
                      ,[MetaData]
                      ,[OperationNature]
                      ,[ClassType] 
	                  FROM [" + GM._DB_ + @"_LOGS].[dbo].[ax_CrudLogs]
                    ORDER BY LogDate DESC
                ";
            // Any exception ends the method with __X_LOGS keeping its previous value, because the
            // assignment happens only after the whole list is built. That includes a SqlException,
            // or an OverflowException from Convert.ToInt16 on an IDUser above 32767.
            try
            {
                await Task.Run(() =>
                {
                    // IDUser is narrowed to Int16 and looked up in GM.gm._d_STAFF; an unknown user
                    // leaves User null. MetaData falls back to the translated class name when the
                    // column is NULL. A NULL ClassType is passed to GetClassTranslation as -1, and
                    // a NULL OperationNature or EntityNature is cast from 0.
                    GM.gm.__X_LOGS = Actions.PopulateSELECT(q).AsEnumerable().Select(m => new XLog
                    {
                        Date = m.Field<DateTime>("LogDate"),
                        IDEntity = m.Field<int>("IDEntity"),
                        IDRow = m.Field<int>("IDRow"),
                        OperationNature = (OperationNature)m.Field<Byte?>("OperationNature").GetValueOrDefault(),
                        TetrDocType = (TetrDocTypes)(m.Field<Int16?>("EntityNature").GetValueOrDefault()),
                        User = GM.gm._d_STAFF.TryGetValue(Convert.ToInt16(m.Field<int>("IDUser")), out var val) ? val : null,
                        MetaData = m.Field<string>("MetaData") ?? GM.gm.GetClassTranslation(m.Field<int?>("ClassType").GetValueOrDefault(-1)),
                        ClassType = GM.gm.GetClassTranslation(m.Field<int?>("ClassType").GetValueOrDefault(-1))
                    }).ToObservableCollection();
                });
            }
            catch (SqlException ex)
            {

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Reads the Responsibles table as staff records with their stored Psd value in pqhash;
        /// IsAdmin and IsUser keep NULL.
        /// </summary>
        public static async Task<ObservableCollection<TetrStaff>> GetStaffList()
        {
            // GM._DB_ is reset here from the saved DB setting. Every other query in this class
            // builds its table names from GM._DB_, so this call changes which database the later
            // loaders read.
            GM._DB_ = Properties.Settings.Default.DB;
            ObservableCollection<TetrStaff> mmm = new ObservableCollection<TetrStaff>();
            (DataTable dt, Exception ex) = Actions.PopulateSELECTWithException(string.Format("SELECT * FROM [{0}].[dbo].[Responsibles] ", GM._DB_));
            // On a query error the exception message is toasted and an empty list is returned, so
            // the caller never receives a partial staff list.
            if (ex != null)
            {
                GM.gm.OnToast(new RFAlert() { Message = ex.Message });
                return new ObservableCollection<TetrStaff>();
            }

            return await Task.FromResult(dt.AsEnumerable().Select(m => new TetrStaff()
            {
                ID = m.Field<int>("ID"),
                FullName = m.Field<string>("FullName"),
                IsAdmin = m.Field<bool?>("IsAdmin"),
                IsUser = m.Field<bool?>("IsUser"),
                UserName = m.Field<string>("UserName"),
                pqhash = m.Field<string>("Psd"),
            }).ToList().ToObservableCollection());
        }
        /// <summary>
        /// Returns (used MB, total MB) of the first file row listed for the named database. The
        /// pair is (0, 0) when the query fails or returns no rows, and errors go only to the
        /// console. The name is bracketed with ']' doubled, so a name such as a]b stays one
        /// identifier.
        /// </summary>
        public static async Task<(decimal totalSpaceUsed, decimal totalSize)> GetDBSizes(string db)
        {

            (decimal totalSpaceUsed, decimal totalSize) res = (0, 0);
            string dbName = db?.Replace("]", "]]");
            // size counts 8 KB pages, so size/128.0 is megabytes. Example: 2560 pages with 1280 of
            // them used gives CurrentSizeMB 20, FreeSpaceMB 10 and Realsize 20 - 10 = 10. Realsize
            // therefore equals the used space.
            string q = $@"
USE [{dbName}];

SELECT DB_NAME() AS DbName, 
    name AS FileName, 
    type_desc,
    size/128.0 AS CurrentSizeMB,  
    size/128.0 - CAST(FILEPROPERTY(name, 'SpaceUsed') AS INT)/128.0 AS FreeSpaceMB,

	size/128.0 -  
    (size/128.0 - CAST(FILEPROPERTY(name, 'SpaceUsed') AS INT)/128.0) AS Realsize 

FROM sys.database_files
WHERE type IN (0,1);";
            Console.WriteLine(q);
            DataTable dt = new DataTable();
            // A private connection from GM.DBSettings.ConnString runs the batch. The USE statement
            // switches only this connection's database, and the connection is disposed right after
            // the fill. Open sits outside the try, so a failure to connect propagates to the
            // caller instead of being written to the console.
            using (var cnn2 = new SqlConnection(GM.DBSettings.ConnString))
            {
                cnn2.Open();
                try
                {
                    SqlDataAdapter adapt = new SqlDataAdapter(q, cnn2);
                    adapt.Fill(dt);
                }
                catch (SqlException e)
                {
                    Console.WriteLine(e.ToString());
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                // Column 5 is Realsize, the used megabytes, and column 3 is CurrentSizeMB. Both go
                // through ToString and Convert.ToDecimal. With several files only row 0 is read,
                // in whatever order the server returns them.
                res = new(Convert.ToDecimal(dt.Rows[0][5].ToString()), Convert.ToDecimal(dt.Rows[0][3].ToString()));
            }
            return await Task.FromResult(res);
        }
        /// <summary>
        /// Lists used data space for each database whose name starts with GM._DB_, which takes in
        /// the _IM and _LOGS databases built from the same prefix. Of the wide result only name and
        /// data_used_size are kept: a NULL used size becomes 0, and a failed query yields an empty
        /// list with the error on the console.
        /// </summary>
        public static async Task<List<DBSize>> GetDBSizesDatatable()
        {

            // The batch builds one USE plus INSERT statement per database with state 0 and joins
            // them with FOR XML PATH. STUFF removes the first two characters of the joined text
            // before sp_executesql runs the statements, filling #space. Used space is pages times
            // 8 / 1024, so 1280 pages give 10.00 MB. The backup columns come from the newest full
            // and log backup of each database in msdb.
            string q = @"IF OBJECT_ID('tempdb.dbo.#space') IS NOT NULL
                    DROP TABLE #space

                CREATE TABLE #space (
                      database_id INT PRIMARY KEY
                    , data_used_size DECIMAL(18,2)
                    , log_used_size DECIMAL(18,2)
                )

                DECLARE @SQL NVARCHAR(MAX)

                SELECT @SQL = STUFF((
                    SELECT '
                    USE [' + d.name + ']
                    INSERT INTO #space (database_id, data_used_size, log_used_size)
                    SELECT
                          DB_ID()
                        , SUM(CASE WHEN [type] = 0 THEN space_used END)
                        , SUM(CASE WHEN [type] = 1 THEN space_used END)
                    FROM (
                        SELECT s.[type], space_used = SUM(FILEPROPERTY(s.name, ''SpaceUsed'') * 8. / 1024)
                        FROM sys.database_files s
                        GROUP BY s.[type]
                    ) t;'
                    FROM sys.databases d
                    WHERE d.[state] = 0
                    FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 1, 2, '')

                EXEC sys.sp_executesql @SQL

                SELECT
                      d.database_id
                    , d.name
                    , d.state_desc
                    , d.recovery_model_desc
                    , t.total_size
                    , t.data_size
                    , s.data_used_size
                    , t.log_size
                    , s.log_used_size
                    , bu.full_last_date
                    , bu.full_size
                    , bu.log_last_date
                    , bu.log_size
                FROM (
                    SELECT
                          database_id
                        , log_size = CAST(SUM(CASE WHEN [type] = 1 THEN size END) * 8.0 / 1024 AS DECIMAL(18,2))
                        , data_size = CAST(SUM(CASE WHEN [type] = 0 THEN size END) * 8.0 / 1024 AS DECIMAL(18,2))
                        , total_size = CAST(SUM(size) * 8.0 / 1024 AS DECIMAL(18,2))
                    FROM sys.master_files
                    GROUP BY database_id
                ) t
                JOIN sys.databases d ON d.database_id = t.database_id
                LEFT JOIN #space s ON d.database_id = s.database_id
                LEFT JOIN (
                    SELECT
                          database_name
                        , full_last_date = MAX(CASE WHEN [type] = 'D' THEN backup_finish_date END)
                        , full_size = MAX(CASE WHEN [type] = 'D' THEN backup_size END)
                        , log_last_date = MAX(CASE WHEN [type] = 'L' THEN backup_finish_date END)
                        , log_size = MAX(CASE WHEN [type] = 'L' THEN backup_size END)
                    FROM (
                        SELECT
                              s.database_name
                            , s.[type]
                            , s.backup_finish_date
                            , backup_size =
                                        CAST(CASE WHEN s.backup_size = s.compressed_backup_size
                                                    THEN s.backup_size
                                                    ELSE s.compressed_backup_size
                                        END / 1048576.0 AS DECIMAL(18,2))
                            , RowNum = ROW_NUMBER() OVER (PARTITION BY s.database_name, s.[type] ORDER BY s.backup_finish_date DESC)
                        FROM msdb.dbo.backupset s
                        WHERE s.[type] IN ('D', 'L')
                    ) f
                    WHERE f.RowNum = 1
                    GROUP BY f.database_name
                ) bu ON d.name = bu.database_name
                WHERE d.name LIKE '" + GM._DB_ + @"%'
                ORDER BY t.total_size DESC";
            DataTable dt = new DataTable();
            // As in GetDBSizes, Open is outside the try, so a connection failure propagates. A
            // failed query is written to the console, and whatever rows the fill has read, if any,
            // are still mapped below.
            using (var cnn2 = new SqlConnection(GM.DBSettings.ConnString))
            {
                cnn2.Open();
                try
                {
                    SqlDataAdapter adapt = new SqlDataAdapter(q, cnn2);
                    adapt.Fill(dt);
                }
                catch (SqlException e)
                {
                    Console.WriteLine(e.ToString());
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
            var returnRes = new List<DBSize>();

            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    returnRes.Add(new DBSize() { dbNature = row.Field<string>("name"), usedSpace = row.Field<decimal?>("data_used_size").GetValueOrDefault() });
                }
            }
            return await Task.FromResult(returnRes);


        }
        /// <summary>
        /// Builds the zone list: every non-deleted zone plus two pseudo-zones, -1 '-- select --'
        /// and 0 ' ??? '. Each zone carries the tags last saved for it under TagsLog action 253.
        /// The list is published to GM.gm.__ZONES sorted by FullZoneName, and to the filter copies,
        /// which leave out the two pseudo-zones.
        /// </summary>
        public static async Task<ObservableCollection<Zone>> GetZones()
        {

            ObservableCollection<Zone> zones = new ObservableCollection<Zone>();
            // Takes tags from TagsLog rows with IDAction 253 per zone. Nature 87 is hex-encoded
            // with CONVERT style 2, and other natures use style 0. Each SAGG column is one
            // nature's comma list; the tags are built from them below.
            DataTable d = Actions.PopulateSELECT($@";WITH HISTORY as 
	(select t.IDSerial, t.DateRegistered
	from [{GM._DB_}].[dbo].[TagsLog] t
	inner join (
		select IDSerial, max(DateRegistered) as MaxDate
		from [{GM._DB_}].[dbo].[TagsLog]
		group by IDSerial) tm on t.IDSerial = tm.IDSerial and t.DateRegistered = tm.MaxDate AND IDAction=253)
 
 SELECT Z.ID, 
 STRING_AGG(CONVERT([varchar](MAX), CASE WHEN IDNature=87 THEN  TagHex END, 2),',') as SAGG, 
 STRING_AGG(CONVERT([varchar](MAX), CASE WHEN IDNature=88 THEN  TagHex END, 0),',') as SAGG0, 
 STRING_AGG(CONVERT([varchar](MAX), CASE WHEN IDNature=89 THEN  TagHex END, 0),',') as SAGG1, 
 STRING_AGG(CONVERT([varchar](MAX), CASE WHEN IDNature=91 THEN  TagHex END, 0),',') as SAGGManual,
 AVG(IDAction) as AvIDAction
                                  FROM  [{GM._DB_}].[dbo].[Zones] Z 
                                  LEFT JOIN [{GM._DB_}].[dbo].[TagsLog] TL ON Z.ID=TL.IDSerial AND IDAction=253
                                  GROUP BY Z.ID, TL.DateRegistered, TL.IsDeleted
								        HAVING Z.ID>0  AND TL.IsDeleted IS NULL
                                            ORDER BY Z.ID");
            // A null tag table returns an empty list before any global is touched, so __ZONES and
            // the filter lists keep their previous values.
            if (d == null)
                return new ObservableCollection<Zone>();
            // The tag query groups by zone, registration date and IsDeleted, so one zone can yield
            // several rows; temp1 keeps them all and the loop below merges them by ID. Example:
            // SAGG 'A,B' and SAGGManual 'M' become 'A,e`B,e`M,m', where e and m are the numbers of
            // TagType.Epc and TagType.Manual.
            var temp1 = d.AsEnumerable().Select(m =>
            {
                // The SAGG columns rewritten as the "value,nature`value,nature" string CollectTags reads.
                string tags = string.Join("`", new[] { ("SAGG", (int)TagType.Epc), ("SAGG0", (int)TagType.BarcodeUnique), ("SAGG1", (int)TagType.BarcodeEan), ("SAGGManual", (int)TagType.Manual) }
                    .SelectMany(c => (m.Field<string>(c.Item1) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t + "," + c.Item2)));
                // CollectTags runs only when the built string is non-empty, so a zone row without
                // tags gets an empty TagsBox and never the family-based placeholder, which would
                // be looked up with family 0.
                return new Zone()
                {
                    ID = m.Field<int>("ID"),
                    TagsBox = tags.Length > 0 ? CollectTags(tags, 0, m.Field<int>("ID")) : new ObservableCollection<ITag>()
                };
            }).ToList();
            // This second query supplies the zone records. UNION also removes duplicate rows, and
            // the two pseudo-rows get no parent, external ID or image. HasImage is computed on the
            // server, so no image bytes are read here. The list is sorted by ZoneName and becomes
            // zones.
            var temp2 = Actions.PopulateSELECT("SELECT -1 AS ID, NULL AS IDParent, '-- select --' AS ZoneName, NULL as IDext ,CAST(0 as bit) as HasImage  \r\nUNION SELECT 0 AS ID, NULL AS IDParent, ' ??? ' AS ZoneName, NULL as IDext ,CAST(0 as bit) as HasImage \r\nUNION SELECT ID, IDParent, ZoneName, IDext  , CASE WHEN Image IS NULL THEN CAST(0 as bit) ELSE CAST(1 as bit) END as HasImage FROM [" + GM._DB_ + "].[dbo].[Zones] WHERE IsDeleted Is NULL").AsEnumerable().Select(m => new Zone()
            {
                ID = m.Field<int>("ID"),
                IDParent = m.Field<int?>("IDParent"),
                ZoneName = m.Field<string>("ZoneName"),
                IDext = m.Field<string>("IDext"),
                HasImage = m.Field<bool>("HasImage")
            }).OrderBy(o => o.ZoneName).ToList().ToObservableCollection() ?? new ObservableCollection<Zone>();
            zones = temp2;

            // Tags from several rows of one zone are appended in turn, with no check across rows
            // for repeats. Tags of a zone that appears in temp1 but not in temp2, such as a
            // deleted one, are dropped because no matching zz exists.
            foreach (var zz in zones)
                foreach (var ee in temp1.Where(o => o.ID == zz.ID))
                {
                    // Every saved tag of the zone is copied into its TagsBox.
                    foreach (var tag in ee.TagsBox)
                        zz.TagsBox.Add(tag);
                }
            // ContinueWith on the already finished task runs the assignment once. It sorts by
            // FullZoneName and stores the result in GM.gm.__ZONES, and the assignment's value
            // becomes temp, so the returned list and __ZONES are the same instance.
            ObservableCollection<Zone> temp = await Task.FromResult(zones).ContinueWith(t => GM.gm.__ZONES = t.Result.OrderBy(o => o.FullZoneName).ToObservableCollection() ?? new ObservableCollection<Zone>());

            // __ZONESFilltered is given the same collection as __ZONESTempForFillter, not a copy,
            // so a change made through one is seen through the other until either is reassigned.
            GM.gm.__ZONESTempForFillter = new ObservableCollection<Zone>(temp.Where(z => z.ID != -1 && z.ID != 0))?.OrderBy(o => o.FullZoneName).ToObservableCollection() ?? new ObservableCollection<Zone>();
            GM.gm.__ZONESFilltered = GM.gm.__ZONESTempForFillter;
            return temp;
        }

        /// <summary>
        /// Reads all Transactions rows sorted by ID. A null table gives an empty list. A NULL
        /// PrintCount becomes 0, while the other nullable columns stay NULL.
        /// </summary>
        public static async Task<ObservableCollection<Transaction>> GetTransactions()
        {
            ObservableCollection<Transaction> transactions = new ObservableCollection<Transaction>();

            DataTable d = Actions.PopulateSELECT(@"SELECT 
                                ID,
                                IDSerial,
                                IDZoneSender,
                                IDZoneReceiver, 
                                IDResponsibleSender, 
                                IDResponsibleReceiver, 
                                Date, 
                                PrintCount, 
                                PrintDate,
                                ReceiverAccepted,
                                ReceiverAcceptionDate,
                                SuperiorAccepted,
                                SuperiorAcceptedDate
                         FROM [" + GM._DB_ + @"].[dbo].[Transactions]");


            transactions = d?.AsEnumerable().Select(m => new Transaction()
            {
                ID = m.Field<int>("ID"),
                IDSerial = m.Field<int>("IDSerial"),
                IDZoneSender = m.Field<int?>("IDZoneSender"),
                IDZoneReceiver = m.Field<int?>("IDZoneReceiver"),
                IDResponsibleSender = m.Field<int?>("IDResponsibleSender"),
                IDResponsibleReceiver = m.Field<int?>("IDResponsibleReceiver"),
                Date = m.Field<DateTime>("Date"),
                PrintCount = new int?(m.Field<int?>("PrintCount").GetValueOrDefault()),
                PrintDate = m.Field<DateTime?>("PrintDate"),
                ReceiverAccepted = m.Field<bool?>("ReceiverAccepted"),
                ReceiverAcceptionDate = m.Field<DateTime?>("ReceiverAcceptionDate"),
                SuperiorAccepted = m.Field<bool?>("SuperiorAccepted"),
                SuperiorAcceptedDate = m.Field<DateTime?>("SuperiorAcceptedDate")
            }).OrderBy(o => o.ID).ToObservableCollection() ?? new ObservableCollection<Transaction>();

            return await Task.FromResult(transactions);
        }

        /// <summary>
        /// The mobile equipment list. Each equipment's TagsBox gets the tags saved for it under
        /// TagsLog action 254 (OneZoneTagsUI.SaveTagsToTagsLog) and not deleted since
        /// (MobileEquipment.RemoveFromTagsBox), in the tag string format CollectTags reads.
        /// </summary>
        public static ObservableCollection<MobileEquipment> GetMobileEquipment()
        {
            // The inner grouping on serial, nature and value lists each saved tag once per
            // equipment before STRING_AGG joins the pairs with backticks. Equipment with no live
            // action-254 tag gets NULL from the LEFT JOIN.
            DataTable d = Actions.PopulateSELECT($@"SELECT ME.ID, ME.Name, TGS.SGGGG
                FROM [{GM._DB_}].[dbo].[MobileEquipment] ME
                LEFT JOIN (SELECT IDSerial,
                    STRING_AGG(CONVERT([varchar](MAX),TagHex, CASE WHEN IDNature=87 THEN 2 ELSE 0 END)+','+CAST(IDNature as nvarchar(max)),'`') as SGGGG
                    FROM (SELECT IDSerial, TagHex, IDNature FROM [{GM._DB_}].[dbo].[TagsLog]
                        WHERE IDAction=254 AND TagHex IS NOT NULL AND IsDeleted IS NULL
                        GROUP BY IDSerial, IDNature, TagHex) T
                    GROUP BY IDSerial) TGS ON ME.ID=TGS.IDSerial
                ORDER BY ME.Name");

            ObservableCollection<MobileEquipment> equipment = new ObservableCollection<MobileEquipment>();
            // A null table is read as no rows and gives an empty list. The equipment order follows
            // the query's ORDER BY Name.
            foreach (DataRow m in d?.Rows.Cast<DataRow>() ?? Enumerable.Empty<DataRow>())
            {
                var me = new MobileEquipment() { ID = m.Field<int>("ID"), Name = m.Field<string>("Name") };
                // Blank tag strings are skipped here, so CollectTags only sees real strings and
                // its family-based placeholder path, which this call would reach with family 0, is
                // never taken.
                if (!string.IsNullOrWhiteSpace(m.Field<string>("SGGGG")))
                    foreach (ITag tag in CollectTags(m.Field<string>("SGGGG"), 0, me.ID))
                        me.TagsBox.Add(tag);
                equipment.Add(me);
            }
            return equipment;
        }

        /// <summary>
        /// Reads all positions sorted by PositionName and publishes those other than IDs -1 and 0
        /// to __POSITIONSTemp, with __POSITIONSFilter pointing at that same collection. The
        /// returned list still holds every row read.
        /// </summary>
        public static ObservableCollection<Positions> GetPositions()
        {
            ObservableCollection<Positions> positions = new ObservableCollection<Positions>();

            DataTable d = Actions.PopulateSELECT("SELECT ID, PositionName ,IDParent FROM [" + GM._DB_ + "].[dbo].[Positions]");

            positions = d?.AsEnumerable().Select(m => new Positions()
            {
                ID = m.Field<int>("ID"),
                PositionName = m.Field<string>("PositionName"),
                IDParent = m.Field<int?>("IDParent")
            }).OrderBy(o => o.PositionName).ToObservableCollection() ?? new ObservableCollection<Positions>();

            GM.gm.__POSITIONSTemp = positions.Where(z => z.ID != -1 && z.ID != 0).ToObservableCollection();
            GM.gm.__POSITIONSFilter = GM.gm.__POSITIONSTemp;
            return positions;
        }

        /// <summary>
        /// Reads non-deleted Responsibles rows with IsUser = 1 as login users, with the stored Psd
        /// value in pqhash. A NULL IsAdmin becomes false and a NULL IsUser becomes false wrapped as
        /// a nullable.
        /// </summary>
        public static ObservableCollection<User> GetUsers()
        {
            ObservableCollection<User> users = new ObservableCollection<User>();

            DataTable d = Actions.PopulateSELECT(@"SELECT 
                            ID, 
                            FullName, 
                            Username,
                            IDext, 
                            IDPosition ,
                            CASE WHEN Image IS NULL THEN CAST(0 as bit) ELSE CAST(1 as bit) END as HasImage, 
                            IsUser,
                            [IsAdmin],
                            RightsXML,
                            Psd
                        FROM [" + GM._DB_ + @"].[dbo].[Responsibles] 
                    WHERE IsDeleted IS NULL AND IsUser = 1");
            // RightsXML is deserialized into UserRights, and a null result is replaced by a new
            // UserRights. UserRights is therefore never null, which GetIndividualObjectsEnRiched
            // relies on when it reads AccessibleZoneIDs.
            users = new ObservableCollection<User>(d.AsEnumerable().Select(m => new User()
            {
                ID = m.Field<int>("ID"),
                UserName = m.Field<string>("Username"),

                Name = m.Field<string>("FullName"),
                IDPosition = m.Field<int?>("IDPosition"),
                IsUser = new bool?(m.Field<bool?>("IsUser").GetValueOrDefault()),
                IsAdmin = m.Field<bool?>("IsAdmin").GetValueOrDefault(),
                UserRights = m.Field<string>("RightsXML").Tetr_DeserializeFromString<UserRights>() ?? new UserRights(),
                pqhash = m.Field<string>("Psd"),
            }).ToList()) ?? new ObservableCollection<User>();
            return users;
        }
        /// <summary>
        /// Lists non-deleted responsibles plus the pseudo-rows -1 '--select--' and 0 ' ??? ', both
        /// with IDZone and IDPosition -1, sorted by Name. The real rows are published to
        /// __RESPONSIBLESTemp and, as the same collection, to __RESPONSIBLESFilter. The returned
        /// list keeps the pseudo-rows for drop-downs.
        /// </summary>
        public static ObservableCollection<Responsible> GetResponsibles()
        {
            ObservableCollection<Responsible> responsibles = new ObservableCollection<Responsible>();

            DataTable d = Actions.PopulateSELECT(@"
            SELECT -1 AS ID, NULL AS IDParent, -1 AS IDZone, '--select--' as FullName, NULL as IDext , -1 AS IDPosition , CAST(0 as bit) as HasImage, CAST(0 as bit) as IsUser
                UNION 
            SELECT 0 AS ID, NULL AS IDParent, -1 AS IDZone, ' ??? ' as FullName, NULL as IDext , -1 AS IDPosition , CAST(0 as bit) as HasImage, CAST(0 as bit) as IsUser
                UNION 
            SELECT ID, IDParent, IDZone, FullName, IDext, IDPosition ,CASE WHEN Image IS NULL THEN CAST(0 as bit) ELSE CAST(1 as bit) END as HasImage, IsUser FROM [" + GM._DB_ + "].[dbo].[Responsibles] WHERE IsDeleted IS NULL");

            responsibles = d?.AsEnumerable().Select(m => new Responsible()
            {
                ID = m.Field<int>("ID"),
                IDParent = m.Field<int?>("IDParent"),
                IDZone = m.Field<int?>("IDZone"),
                Name = m.Field<string>("FullName"),
                IDext = m.Field<string>("IDext"),
                IDPosition = m.Field<int?>("IDPosition"),
                HasImage = m.Field<bool>("HasImage"),
                IsUser = new bool?(m.Field<bool?>("IsUser").GetValueOrDefault())
            }).OrderBy(o => o.Name).ToObservableCollection() ?? new ObservableCollection<Responsible>();
            GM.gm.__RESPONSIBLESTemp = responsibles.Where(z => z.ID != -1 && z.ID != 0).ToObservableCollection();
            GM.gm.__RESPONSIBLESFilter = GM.gm.__RESPONSIBLESTemp;
            return responsibles;
        }
        /// <summary>
        /// Reads every Campaigns row with its optional parent and dates; no pseudo-row is added, no
        /// global is set, and a null table gives an empty list.
        /// </summary>
        public static ObservableCollection<Campaign> GetCampaigns()
        {
            ObservableCollection<Campaign> campaigns = new ObservableCollection<Campaign>();

            DataTable d = Actions.PopulateSELECT("SELECT * FROM [" + GM._DB_ + "].[dbo].[Campaigns] ");
            campaigns = d?.AsEnumerable().Select(m => new Campaign()
            {
                ID = m.Field<int>("ID"),
                IDParent = m.Field<int?>("IDParent"),
                CampaignName = m.Field<string>("CampaignName"),
                StartDate = m.Field<DateTime?>("StartDate"),
                EndDate = m.Field<DateTime?>("EndDate")
            }).ToList().ToObservableCollection() ?? new ObservableCollection<Campaign>();
            return campaigns;
        }
        /// <summary>
        /// Returns the first image row whose IDObject equals the family ID and whose IsGeneral is
        /// 1, or an empty editor when there is none. It blocks on the async image query through
        /// .Result.
        /// </summary>
        public static CLASS_IMAGE_EDITABLE GetImageOfObjectFamily(int IDFamily)
        {
            ObservableCollection<CLASS_IMAGE_EDITABLE> imgs = GetAllImagesOfIndividualObject(Convert.ToInt64(IDFamily), "1").Result;
            if (imgs.Count > 0)
                return imgs[0];
            return new CLASS_IMAGE_EDITABLE();

        }
        /// <summary>
        /// Loads the thumbnails saved for one object, skipping rows whose LEN(ImageThumb) is 10 or
        /// less. Each entry gets a query that fetches the full ImageBin by IDRow when the image is
        /// zoomed. isGeneral is written into the SQL text as is, so it must be a SQL literal such
        /// as 1 or 0.
        /// </summary>
        public static async Task<ObservableCollection<CLASS_IMAGE_EDITABLE>> GetAllImagesOfIndividualObject(long serialID, string isGeneral, string Remark = null)
        {
            string q = $"SELECT ImageThumb, Date, IDRow FROM [{GM._DB_}_IM].[dbo].[Images] WHERE IDObject ={serialID} AND IsGeneral={isGeneral} AND LEN(ImageThumb)>10 ";
            ObservableCollection<CLASS_IMAGE_EDITABLE> res = Actions.PopulateSELECT(q)?.AsEnumerable().Select(m => new CLASS_IMAGE_EDITABLE()
            {
                ShowOrdinalNo = true,
                ID = m.Field<int>("IDRow"),
                ImageBin = m.Field<Byte[]>("ImageThumb"),
                ZoomDownloadSelectQuery = $"SELECT ImageBin FROM [{GM._DB_}_IM].[dbo].[Images] WHERE IDRow={m.Field<int>("IDRow")}",
                Date = m.Field<DateTime>("Date")
                ,
                Remark = Remark
            }).ToObservableCollection() ?? new ObservableCollection<CLASS_IMAGE_EDITABLE>();

            // The object is looked up in GM.gm.__OBJECTS_INDIVIDUAL, so that list must already be
            // loaded. When the object's family has an image, a read-only entry with ID 0 is put
            // first, titled from the C_FAMILY_IMAGE resource, and its zoom query reads the
            // family's full Image column. Objects not in the list get only their own thumbnails.
            IndividualObject objrel = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(x => x.IDSerial == serialID);
            if (objrel != null)
            {
                if (objrel.ObjectFamily?.HasImage ?? false)
                {
                    CLASS_IMAGE_EDITABLE familyimg = new CLASS_IMAGE_EDITABLE()
                    {
                        IsReadOnly = true,
                        ID = 0,
                        ZoomDownloadSelectQuery = $"SELECT Image FROM [{GM._DB_}].[dbo].[ObjectFamilies] WHERE ID={objrel.IDFamily}",
                        Title = Application.Current.TryFindResource("C_FAMILY_IMAGE") as string,
                        ImageBin = await GetImageOfOneObjectFamily(objrel.IDFamily)
                    };
                    res.Insert(0, familyimg);
                }
            }

            return await Task.FromResult(res);
        }
        /// <summary>
        /// Returns the family's thumbnail, or its full Image when no thumbnail is stored. The
        /// result is null when no row comes back or the table is null.
        /// </summary>
        public static async Task<Byte[]> GetImageOfOneObjectFamily(int IDObjectFamily)
        {
            DataTable d = Actions.PopulateSELECT($"SELECT CASE WHEN ImageThumb IS NOT NULL THEN  ImageThumb ELSE Image END as imageFinal FROM [{GM._DB_}].[dbo].[ObjectFamilies] WHERE ID ={IDObjectFamily} ");
            Byte[] image = null;
            if (d != null && d.Rows.Count > 0)
                image = d.Rows[0].Field<Byte[]>("imageFinal");
            return await Task.FromResult(image);
        }
        /// <summary>
        /// Reads Units ordered by id. ID is a byte column, and the XML names go through
        /// Tetr_XMLToListFromStringApp rather than the reader used for attributes.
        /// </summary>
        public static async Task<ObservableCollection<DATA_UNIT_Class>> GetUnits()
        {
            return await Task.FromResult(Actions.PopulateSELECT($"SELECT * FROM [{GM._DB_}].[dbo].[Units] ORDER BY id").
                            AsEnumerable().
                            Select(m => new DATA_UNIT_Class()
                            {
                                ID = m.Field<Byte>("ID"),
                                UnitName = m.Field<string>("UnitName"),
                                UnitNameXML = m.Field<string>("UnitNameXML").Tetr_XMLToListFromStringApp(),
                                SerialOK = m.Field<bool?>("SerialOK"),
                                IsDefault = m.Field<bool?>("IsDefault")
                            })
                    .ToObservableCollection());
        }
        /// <summary>
        /// Same thumbnail-first lookup against Phrases, with the Phrases column as the fallback
        /// when ImageThumb is NULL.
        /// </summary>
        public static async Task<Byte[]> GetImageOffPhrase(int IDPhrases)
        {
            DataTable d = Actions.PopulateSELECT($"SELECT CASE WHEN ImageThumb IS NOT NULL THEN  ImageThumb ELSE Phrases END as imageFinal FROM [{GM._DB_}].[dbo].[Phrases] WHERE ID ={IDPhrases} ");
            Byte[] image = null;
            if (d != null && d.Rows.Count > 0)
                image = d.Rows[0].Field<Byte[]>("imageFinal");
            return await Task.FromResult(image);
        }
        /// <summary>
        /// Same thumbnail-first lookup for one responsible, falling back to the full Image column.
        /// </summary>
        public static async Task<Byte[]> GetImageOffResponsible(int IDResponsible)
        {
            DataTable d = Actions.PopulateSELECT($"SELECT CASE WHEN ImageThumb IS NOT NULL THEN  ImageThumb ELSE Image END as imageFinal FROM [{GM._DB_}].[dbo].[Responsibles] WHERE ID ={IDResponsible} ");
            Byte[] image = null;
            if (d != null && d.Rows.Count > 0)
                image = d.Rows[0].Field<Byte[]>("imageFinal");
            return await Task.FromResult(image);
        }
        /// <summary>
        /// Same thumbnail-first lookup for one zone, falling back to the full Image column.
        /// </summary>
        public static async Task<Byte[]> GetImageOffZone(int IDZones)
        {
            DataTable d = Actions.PopulateSELECT($"SELECT CASE WHEN ImageThumb IS NOT NULL THEN  ImageThumb ELSE Image END as imageFinal FROM [{GM._DB_}].[dbo].[Zones] WHERE ID ={IDZones} ");
            Byte[] image = null;
            if (d != null && d.Rows.Count > 0)
                image = d.Rows[0].Field<Byte[]>("imageFinal");
            return await Task.FromResult(image);
        }
        /// <summary>
        /// Reads all phrases sorted by StandardText. NULL colours become a White background and
        /// Black foreground, and the thumbnail goes into a 200-pixel editor without cropping,
        /// numbering or colour part.
        /// </summary>
        public static async Task<ObservableCollection<RFPhrase>> GetPhrases()
        {
            ObservableCollection<RFPhrase> phrases = new ObservableCollection<RFPhrase>();
            DataTable d = Actions.PopulateSELECT("SELECT * FROM [" + GM._DB_ + "].[dbo].[Phrases] ORDER BY StandardText");

            phrases = d?.AsEnumerable().Select(m => new RFPhrase()
            {
                ID = m.Field<int>("ID"),
                StandardText = m.Field<string>("StandardText"),

                BackgroundColor =
                    m.Field<string>("BackgroundColor") ?? "White"
                ,
                ForegroundColor =
                    m.Field<string>("Foregroundcolor") ?? "Black"
                ,
                AdditionalNoteID = m.Field<int?>("AdditionalNoteID"),
                ImportanceLVL = m.Field<int?>("ImportanceLVL"),
                Comment = m.Field<string>("Comment"),
                Characteristic = m.Field<string>("Characteristic"),
                ImageClass = new CLASS_IMAGE_EDITABLE()
                {
                    ImageBin = m.Field<Byte[]>("ImageThumb"),
                    ExWidth = 200,
                    SizeInPixels = 200,
                    AutoCrop = false,
                    ShowOrdinalNo = false,
                    ShowColorPart = false
                }
            }).ToObservableCollection() ?? new ObservableCollection<RFPhrase>();
            return await Task.FromResult(phrases);
        }
        /// <summary>
        /// Reads all Statuses rows. ID is wrapped as a nullable byte, and each NULL flag becomes
        /// false. These objects are what GetInventoryStatus searches in GM.gm.__INVENTORY_STATUSES,
        /// by ID or by StatusName.
        /// </summary>
        public static async Task<ObservableCollection<InventoryStatus>> GetStatuses()
        {
            ObservableCollection<InventoryStatus> statuses;

            DataTable d = Actions.PopulateSELECT("SELECT * FROM [" + GM._DB_ + "].[dbo].[Statuses]");

            statuses = d.AsEnumerable().Select(m => new InventoryStatus()
            {
                ID = new byte?((m.Field<Byte>("ID"))),
                StatusName = m.Field<string>("StatusName"),
                StatusNameXML = m.Field<string>("StatusNameXML").Tetr_XMLToListFromStringApp(),
                Color =
                     m.Field<string>("Color")
                ,
                IsStandard = m.Field<bool?>("IsStandard").GetValueOrDefault(),
                NeedComment = m.Field<bool?>("NeedComment").GetValueOrDefault(),
                NeedResponsible = m.Field<bool?>("NeedResponsible").GetValueOrDefault(),
                IsConsideredFound = m.Field<bool?>("IsConsideredFound").GetValueOrDefault(),
            }).ToObservableCollection() ?? new ObservableCollection<InventoryStatus>();

            return await Task.FromResult(statuses);
        }
        /// <summary>
        /// Lists categories or families, chosen by IsCategory, which is compared with O.IsCategory
        /// as SQL text and so must be a literal such as 1 or 0. A pseudo-row -1 '-- select --' is
        /// added. Other rows are kept only when not deleted and when they have a name or an
        /// external ID. NULL Icon falls back to kind 2315, Color to Teal and IDCategory to 0.
        /// </summary>
        public static async Task<ObservableCollection<ObjectFamily>> GetObjectFamilies(string IsCategory)
        {
            // A category can be deleted only when no family names it as IDCategory, and a family
            // only when TaggedProducts does not use it. Example: a family used by 3 products gets
            // idof equal to its ID, which cast to bit is 1, so 1 - 1 = 0. An unused family has a
            // NULL idof, ISNULL gives 0 and the result is 1.
            ObservableCollection<ObjectFamily> families = Actions.PopulateSELECT(
                $@"SELECT -1 AS ID, '-- select --' AS ObjectFamilyName, CAST(0 as bit) AS HasTag, CAST(0 as bit) AS HasBarcode, CAST(0 as bit) AS IsDeleted, CAST(0 as bit) AS NonTaggable, NULL as IDCategory, NULL as IDext, NULL as Icon, NULL as Color
, CAST(0 as bit) as HasImage
, CAST(0 as bit) as CanBeDeleted  
                    UNION  
               SELECT O.ID, ObjectFamilyName, HasTag, HasBarcode, O.IsDeleted, NonTaggable, IDCategory , IDext, Icon, Color
, CASE WHEN Image IS NULL THEN CAST(0 as bit) ELSE CAST(1 as bit) END as HasImage 
, CASE 
	   WHEN O.IsCategory=1
			THEN 
				CASE 
					WHEN  O.ID IN (SELECT IDCategory FROM [{GM._DB_}].[dbo].[ObjectFamilies])
						THEN CAST(0 as bit)
					ELSE CAST(1 as bit)
				END
       WHEN O.IsCategory=0
			THEN CAST( 1-CAST(ISNULL(P.idof,0) as bit) as bit) 
			END as CanBeDeleted
			   
			   FROM [{GM._DB_}].[dbo].[ObjectFamilies] O
			   LEFT JOIN  (SELECT IDObjectFamily as idof, COUNT(*) as UsedTimes FROM [{GM._DB_}].[dbo].[TaggedProducts] GROUP BY IDObjectFamily) P ON P.idof = O.ID AND O.IsCategory=0
			   WHERE O.IsCategory={IsCategory} AND (ISNULL(ObjectFamilyName,'')<>'' OR ISNULL(IDExt,'')<>'')  AND ISNULL(O.IsDeleted,0)=0
			   ORDER BY ObjectFamilyName"
            ).AsEnumerable().Select(m => new ObjectFamily()
            {
                ID = m.Field<int>("ID"),
                ObjectFamilyName = m.Field<string>("ObjectFamilyName"),
                HasImage = m.Field<bool>("HasImage"),
                HasTag = m.Field<bool?>("HasTag").GetValueOrDefault(),
                HasBarcode = m.Field<bool?>("HasBarcode").GetValueOrDefault(),
                IsDeleted = m.Field<bool?>("IsDeleted").GetValueOrDefault(),
                NonTaggable = m.Field<bool?>("NonTaggable").GetValueOrDefault(),
                IDCategory = m.Field<int?>("IDCategory").GetValueOrDefault(),
                IDext = m.Field<string>("IDext"),
                Icon = (MaterialDesignThemes.Wpf.PackIconKind)m.Field<int?>("Icon").GetValueOrDefault(2315),
                Color =
                m.Field<string>("Color") ?? "Teal",
                ImageClass = new CLASS_IMAGE_EDITABLE() { ExWidth = 200, SizeInPixels = 200, AutoCrop = false, ShowOrdinalNo = false, ShowColorPart = false },

                CanBeDeleted = m.Field<bool?>("CanBeDeleted").GetValueOrDefault(),
            }).ToObservableCollection() ?? new ObservableCollection<ObjectFamily>();
            return await Task.FromResult(families);
        }
        /// <summary>
        /// Picks the status object for a row that has IDStatus and StatusInCampaign columns. A
        /// StatusInCampaign above 0 is looked up by ID in GM.gm.__INVENTORY_STATUSES; otherwise
        /// IDStatus is mapped by StatusName. NULLs count as 0, and no match or an unmapped nature
        /// gives null. Example: StatusInCampaign 0 with StatusOfInventory.Missing returns the
        /// status named 'Lost'.
        /// </summary>
        public static InventoryStatus GetInventoryStatus(DataRow m)
        {

            StatusOfInventory nature = (StatusOfInventory)m.Field<byte?>("IDStatus").GetValueOrDefault();
            byte status = m.Field<byte?>("StatusInCampaign").GetValueOrDefault();
            if (status > 0)
            {
                return GM.gm.__INVENTORY_STATUSES.FirstOrDefault(o => o.ID == status);
            }
            switch (nature)
            {
                case StatusOfInventory.NotDefined:
                    return null;
                case StatusOfInventory.Missing:
                    {
                        return GM.gm.__INVENTORY_STATUSES.FirstOrDefault(o => o.StatusName == "Lost");
                    }
                case StatusOfInventory.FoundInPlace:
                    {
                        return GM.gm.__INVENTORY_STATUSES.FirstOrDefault(o => o.StatusName == "Found (by device)");
                    }
                case StatusOfInventory.FoundNotInPlace:
                    {
                        return GM.gm.__INVENTORY_STATUSES.FirstOrDefault(o => o.StatusName == "Found (other location, by device)");
                    }
                default:
                    return null;
            }
        }
        /// <summary>
        /// Loads the deleted list into GM.gm.__OBJECTS_INDIVIDUAL_DELETED and runs each Fill step
        /// on it in turn. Each step awaits the previous one, so no two steps touch the list at the
        /// same time. Unlike the live list, no counters, dictionary or access filtering are
        /// applied.
        /// </summary>
        public static async Task GetDeletedIndividualObjectsEnRiched()
        {
            GM.gm.__OBJECTS_INDIVIDUAL_DELETED = await GetDeletedIndividualObjects();
            await FillStatuses(GM.gm.__OBJECTS_INDIVIDUAL_DELETED, false);
            await FillResponsibles(GM.gm.__OBJECTS_INDIVIDUAL_DELETED, false);
            await FillZones(GM.gm.__OBJECTS_INDIVIDUAL_DELETED, false);
            await FillComments(GM.gm.__OBJECTS_INDIVIDUAL_DELETED, false);
            await FillPhotos(GM.gm.__OBJECTS_INDIVIDUAL_DELETED, false);
            await FillLifeCycles(GM.gm.__OBJECTS_INDIVIDUAL_DELETED, false);
        }
        /// <summary>
        /// Each Fill step matches by IDSerial on the list just stored, so the load has to finish
        /// before the fills start.
        /// </summary>
        public static async Task GetIndividualObjectsEnRiched()
        {
            GM.gm.__OBJECTS_INDIVIDUAL = await GetIndividualObjects();
            await FillStatuses(GM.gm.__OBJECTS_INDIVIDUAL, false);
            await FillResponsibles(GM.gm.__OBJECTS_INDIVIDUAL, false);
            await FillZones(GM.gm.__OBJECTS_INDIVIDUAL, false);
            await FillComments(GM.gm.__OBJECTS_INDIVIDUAL, false);
            await FillPhotos(GM.gm.__OBJECTS_INDIVIDUAL, false);
            await FillLifeCycles(GM.gm.__OBJECTS_INDIVIDUAL, false);

            // Runs after all Fill steps and before the rights filter below, while
            // __OBJECTS_INDIVIDUAL still holds every object.
            GM.gm.Refresh_INV_Counters_All();

            // Only objects with a non-blank IDInventory enter the dictionary, so
            // GetFinalOrTempInventoryID returns IDInventory itself as the key. ToDictionary throws
            // on the first repeated key, which leads to the catch.
            try
            {
                GM.gm.__OBJECTS_INDIVIDUAL_DIC = GM.gm.__OBJECTS_INDIVIDUAL
                    .Where(x => !string.IsNullOrWhiteSpace(x.IDInventory))
                .ToDictionary(x => GetFinalOrTempInventoryID(x));
            }
            catch (Exception ex)
            {


                // The catch groups by IDInventory to name the repeats, then toasts at most the
                // first 400 characters of the comma-joined list. It rebuilds the dictionary
                // keeping the first object of each group. Example: two objects numbered A7 and one
                // numbered B9 give the toast text 'A7' and a dictionary with two entries.
                List<string> duplicatedInventoryIDs = GM.gm.__OBJECTS_INDIVIDUAL.Where(x => !string.IsNullOrWhiteSpace(x.IDInventory))
                      .GroupBy(x => x.IDInventory)
                      .Where(g => g.Count() > 1)
                      .Select(y => y.Key)
                      .ToList();
                var duplicatesText = string.Join(",", duplicatedInventoryIDs) ?? "";
                GM.gm.OnToast(new RFAlert() { Message = duplicatesText.Substring(0, Math.Min(duplicatesText.Length, 400)) + " Դուբլիկատ գույքահամարներ են հայտնաբերվել" });
                GM.gm.__OBJECTS_INDIVIDUAL_DIC = GM.gm.__OBJECTS_INDIVIDUAL
                    .Where(x => !string.IsNullOrWhiteSpace(x.IDInventory))
            .GroupBy(pair => pair.IDInventory)
            .ToDictionary(group => GetFinalOrTempInventoryID(group.First()), group => group.First());
            }



            // For non-admins, objects are kept when their zone is accessible or the user is their
            // responsible; a NULL IDZone becomes -5, which matches only if -5 is listed. Zones are
            // then narrowed to accessible ones, 0, -1 and any zone holding a remaining object. The
            // dictionary was built earlier, so it keeps every object.
            if (!GM.gm.__CURRENT_USER.IsAdmin)
            {
                GM.gm.__OBJECTS_INDIVIDUAL = GM.gm.__OBJECTS_INDIVIDUAL.Where(io => GM.gm.__CURRENT_USER.UserRights.AccessibleZoneIDs.Contains(io.IDZone.GetValueOrDefault(-5)) || io.IDResponsible == GM.gm.__CURRENT_USER.ID).ToObservableCollection();
                GM.gm.__ZONES = GM.gm.__ZONES.Where(z => GM.gm.__CURRENT_USER.UserRights.AccessibleZoneIDs.Contains(z.ID) || z.ID == 0 || z.ID == -1 || GM.gm.__OBJECTS_INDIVIDUAL.Select(io => io.IDZone).Contains(z.ID)).ToObservableCollection();

            }
            // Objects with IDRichStatus 6 whose IDZoneFoundIn equals GM.gm.ProcessIDZone are
            // collected after the rights filter, so a non-admin sees only those within reach.
            GM.gm.__OBJECTS_INDIVIDUAL_NOT_IN_PLACE = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.IDRichStatus == 6 && o.IDZoneFoundIn == GM.gm.ProcessIDZone)?.ToObservableCollection();
            GM.gm.RaiseFilterChanged();
        }
        /// <summary>
        /// Key for the inventory dictionary: IDInventory, or '--' plus the serial when it is blank.
        /// For example, serial 42 gives '--42', so an object without a number still gets a key of
        /// its own.
        /// </summary>
        public static string GetFinalOrTempInventoryID(IndividualObject io)
        {
            if (string.IsNullOrWhiteSpace(io.IDInventory))
                return $"--{io.IDSerial}";
            return io.IDInventory;
        }
        /// <summary>
        /// Reads deleted tagged products with their tag string, latest price and latest life cycle.
        /// Each family is padded with a quantity-only entry when ObjectList expects more items than
        /// were read. A query failure is toasted and returns an empty list.
        /// </summary>
        public static async Task<ObservableCollection<IndividualObject>> GetDeletedIndividualObjects()
        {
            ObservableCollection<IndividualObject> mmOBJECTS_INDIVIDUAL = new ObservableCollection<IndividualObject>();
            string totQ = "SELECT * FROM [" + GM._DB_ + "].[dbo].[ObjectList]";
            // ObjectList supplies the expected TotalQty per family; it is used only by the padding
            // loop below.
            ObservableCollection<SingularObject> mOBJECTS_IND_TOT = Actions.PopulateSELECT(totQ).AsEnumerable().
                    Select(m => new SingularObject()
                    {
                        ID = m.Field<int>("ID"),
                        IDFamily = m.Field<int>("IDObjectFamily"),
                        IDZone = new int?(m.Field<int>("IDObjectFamily")),
                        TotalQty = m.Field<int>("TotalQty")
                    }).ToObservableCollection() ?? new ObservableCollection<SingularObject>();

            // PRICES and LIFECYCLES keep each serial's row with the highest IDRow, so the latest
            // ObjectValues price wins, with TP.Price as the fallback when there is none. TAGS2
            // joins each distinct serial, nature, value and action as 'value,nature' pairs
            // separated by backticks, the format CollectTags reads. The default filter keeps only
            // rows whose IsDeleted is 1.
            string deletedQuery = @";WITH 
--ALLOC as 
--(SELECT IDSerial, DateRegistered, IDZone, IDDevice, IDAction, IDResponsible, IDComment FROM 
--(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY DateRegistered DESC) AS rn
--    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m) KOKO
--	WHERE KOKO.rn=1),

TAGS2 as (SELECT IDSerial, 
 STRING_AGG(CONVERT([varchar](MAX),TagHex, CASE WHEN IDNature=87 THEN 2 ELSE 0 END)+','+CAST(IDNature as nvarchar(max)),'`') as SGGGG
 FROM (SELECT IDSerial, TagHex, IDNature FROM [" + GM._DB_ + @"].[dbo].[TagsLog] 
				WHERE TagHex IS NOT NULL AND IsDeleted IS NULL 
				--AND (IDAction=104 OR IDAction=108)
				GROUP BY IDSerial, IDNature, TagHex, IDAction 
 ) TGS
 GROUP BY IDSerial
),

--IMCOUNT as (SELECT COUNT(IDROW) as PhotoCount, CAST(0 as bigint) as TotSize, IDObject FROM [" + GM._DB_ + @"].[dbo].[Images] GROUP BY IDOBject ),




PRICES as 
(SELECT IDSerial, DateRegistered, InitialValue FROM 
(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
    FROM [" + GM._DB_ + @"].[dbo].[ObjectValues] AS m WHERE IDSerial>0) OVVV
	WHERE OVVV.rn=1),

LIFECYCLES as 
(SELECT IDSerial, SavedDateTime, IDLifeCycle FROM 
(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
    FROM [" + GM._DB_ + @"].[dbo].[LifeCycleLogs] AS m WHERE IDSerial>0) OVVV
	WHERE OVVV.rn=1)

--RESPONSIBLES as 
--(SELECT IDSerial, IDResponsible, DateRegistered FROM 
--(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
--    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDResponsible IS NOT NULL AND ISNULL(IDSerial,0)>0) OVVVV
--	WHERE OVVVV.rn=1),

--ZONES as 
--(SELECT IDSerial, IDZone, DateRegistered FROM 
--(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
--    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDZone IS NOT NULL) OVVVVV
--	WHERE OVVVVV.rn=1)
 
 SELECT TP.ID, IDObjectFamily, TP.DateRegistered, TP.IDInventory, TP.ID as IDSerial, ISNULL(PRICES.InitialValue,TP.Price) as Price, TP.Remarks, TP.SerialIMEI,
 --ZONES.IDZone as IDz, 
--RESPONSIBLES.IDResponsible as IDr, 
 --A.DateRegistered as DReg, A.IDDevice as IDd,  A.IDComment as IDc,
 T2.SGGGG,
 --T.SAGG, T.SAGG0, T.SAGG1, T.SAGGManual, 
 --A.IDAction as AvIDAction, 
 LIFECYCLES.IDLifeCycle,



 
 NULL as Rssi, 
 NULL as IDAntennas,
 NULL as Antennas
								  --PHR.StandardText as Comments,
    --IDObjectFamily, 
    --Z.IDext as IDExtZone,
    --R.IDExt as IDExtResp,
    --IMCOUNT.PhotoCount, IMCOUNT.TotSize

                                  FROM  [" + GM._DB_ + @"].[dbo].[TaggedProducts] TP 
    --AND IDAction=104
								  --LEFT JOIN ALLOC A ON A.IDSerial = TP.ID
								  --LEFT JOIN TAGS T ON T.IDSerial = TP.ID
								  LEFT JOIN TAGS2 T2 ON T2.IDSerial = TP.ID

                

                                  
                                  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Phrases] PHR  ON PHR.ID = A.IDComment
                                  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Zones] Z  ON Z.ID = A.IDZone
								  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Responsibles] R  ON R.ID = A.IDResponsible
                                  LEFT JOIN PRICES  ON PRICES.IDSerial = TP.ID
                                  --LEFT JOIN IMCOUNT ON TP.ID = CAST(IMCOUNT.IDObject as bigint)
								  --LEFT JOIN RESPONSIBLES ON RESPONSIBLES.IDSerial = TP.ID
								  --LEFT JOIN ZONES ON ZONES.IDSerial = TP.ID
                                  LEFT JOIN LIFECYCLES ON LIFECYCLES.IDSerial = TP.ID

								  WHERE TP.ID>0 AND ISNULL(TP.IsDeleted,0)=1
";
            // With ShowReturnOff set, written-off objects (life cycle 3) are left out of the live list,
            // so here they are listed with the deleted rows. Any change to the query above must be mirrored here.
            if (GM.gm.__COMPANYINFO.ShowReturnOff)
            {
                // This variant also takes objects whose latest life cycle is 3 even when IsDeleted
                // is 0. With ShowReturnOff on, and IsDeleted holding only 0, 1 or NULL, every
                // object with an ID above 0 lands in exactly one of this list and the live list.
                deletedQuery = @";WITH 
                    --ALLOC as 
                    --(SELECT IDSerial, DateRegistered, IDZone, IDDevice, IDAction, IDResponsible, IDComment FROM 
                    --(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY DateRegistered DESC) AS rn
                    --    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m) KOKO
                    --	WHERE KOKO.rn=1),

                    TAGS2 as (SELECT IDSerial, 
                     STRING_AGG(CONVERT([varchar](MAX),TagHex, CASE WHEN IDNature=87 THEN 2 ELSE 0 END)+','+CAST(IDNature as nvarchar(max)),'`') as SGGGG
                     FROM (SELECT IDSerial, TagHex, IDNature FROM [" + GM._DB_ + @"].[dbo].[TagsLog] 
				                    WHERE TagHex IS NOT NULL AND IsDeleted IS NULL 
				                    --AND (IDAction=104 OR IDAction=108)
				                    GROUP BY IDSerial, IDNature, TagHex, IDAction 
                     ) TGS
                     GROUP BY IDSerial
                    ),

                    --IMCOUNT as (SELECT COUNT(IDROW) as PhotoCount, CAST(0 as bigint) as TotSize, IDObject FROM [" + GM._DB_ + @"].[dbo].[Images] GROUP BY IDOBject ),




                    PRICES as 
                    (SELECT IDSerial, DateRegistered, InitialValue FROM 
                    (SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
                        FROM [" + GM._DB_ + @"].[dbo].[ObjectValues] AS m WHERE IDSerial>0) OVVV
	                    WHERE OVVV.rn=1),

                    LIFECYCLES as 
                    (SELECT IDSerial, SavedDateTime, IDLifeCycle FROM 
                    (SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
                        FROM [" + GM._DB_ + @"].[dbo].[LifeCycleLogs] AS m WHERE IDSerial>0) OVVV
	                    WHERE OVVV.rn=1)

                    --RESPONSIBLES as 
                    --(SELECT IDSerial, IDResponsible, DateRegistered FROM 
                    --(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
                    --    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDResponsible IS NOT NULL AND ISNULL(IDSerial,0)>0) OVVVV
                    --	WHERE OVVVV.rn=1),

                    --ZONES as 
                    --(SELECT IDSerial, IDZone, DateRegistered FROM 
                    --(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
                    --    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDZone IS NOT NULL) OVVVVV
                    --	WHERE OVVVVV.rn=1)
 
                     SELECT TP.ID, IDObjectFamily, TP.DateRegistered, TP.IDInventory, TP.ID as IDSerial, ISNULL(PRICES.InitialValue,TP.Price) as Price, TP.Remarks, TP.SerialIMEI,
                     --ZONES.IDZone as IDz, 
                    --RESPONSIBLES.IDResponsible as IDr, 
                     --A.DateRegistered as DReg, A.IDDevice as IDd,  A.IDComment as IDc,
                     T2.SGGGG,
                     --T.SAGG, T.SAGG0, T.SAGG1, T.SAGGManual, 
                     --A.IDAction as AvIDAction, 
                     LIFECYCLES.IDLifeCycle,



 
                             NULL as Rssi, 
                             NULL as IDAntennas,
                             NULL as Antennas
                            								  --PHR.StandardText as Comments,
                                --IDObjectFamily, 
                                --Z.IDext as IDExtZone,
                                --R.IDExt as IDExtResp,
                                --IMCOUNT.PhotoCount, IMCOUNT.TotSize

                                  FROM  [" + GM._DB_ + @"].[dbo].[TaggedProducts] TP 
                         --AND IDAction=104
								  --LEFT JOIN ALLOC A ON A.IDSerial = TP.ID
								  --LEFT JOIN TAGS T ON T.IDSerial = TP.ID
								  LEFT JOIN TAGS2 T2 ON T2.IDSerial = TP.ID

                

                                  
                                  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Phrases] PHR  ON PHR.ID = A.IDComment
                                  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Zones] Z  ON Z.ID = A.IDZone
								  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Responsibles] R  ON R.ID = A.IDResponsible
                                  LEFT JOIN PRICES  ON PRICES.IDSerial = TP.ID
                                  --LEFT JOIN IMCOUNT ON TP.ID = CAST(IMCOUNT.IDObject as bigint)
								  --LEFT JOIN RESPONSIBLES ON RESPONSIBLES.IDSerial = TP.ID
								  --LEFT JOIN ZONES ON ZONES.IDSerial = TP.ID
                                  LEFT JOIN LIFECYCLES ON LIFECYCLES.IDSerial = TP.ID

								  WHERE TP.ID>0 AND (ISNULL(TP.IsDeleted,0)=1
                                  OR LIFECYCLES.IDLifeCycle = 3)
";
            }

            (DataTable t_with_values, Exception exc) = Actions.PopulateSELECTWithException(deletedQuery);
            // A null table is taken as failure. The message and inner message are toasted, with '
            // no inner exception' when there is none, and an empty list is returned before any
            // padding runs.
            if (t_with_values == null)
            {
                GM.gm.OnToast(new RFAlert() { Message = exc?.Message + "\r\n" + (exc?.InnerException?.Message ?? " no inner exception"), Color = ColorEnum.Warning });
                return new ObservableCollection<IndividualObject>();
            }

            // Row mapping and padding run on a thread-pool task. SimpleIndex numbers rows from 1
            // in query order, because the shared counter advances only as ToObservableCollection
            // enumerates. Remarks equal to 'XL>>' mark an XL-created object and anything else a
            // manual one, and a NULL life cycle is cast from 0.
            await Task.Run(() =>
            {

                int indx = 0;
                // TagsBox uses the family from IDObjectFamily, with NULL read as 0, to decide
                // whether an object without tags gets the non-taggable placeholder. ID and
                // IDSerial both carry TP.ID.
                mmOBJECTS_INDIVIDUAL = t_with_values.AsEnumerable().
                    Select(m => new IndividualObject()
                    {
                        SimpleIndex = ++indx,
                        IDSerial = m.Field<long>("ID"),
                        IDInventory = m.Field<string>("IDInventory"),
                        TagsBox = CollectTags(m.Field<string>("SGGGG"), m.Field<int?>("IDObjectFamily").GetValueOrDefault(), m.Field<long>("IDSerial")),
                        IDFamily = m.Field<int>("IDObjectFamily"),
                        Price = m.Field<decimal?>("Price").GetValueOrDefault(),
                        Remarks = m.Field<string>("Remarks"),
                        SerialIMEI = m.Field<string>("SerialIMEI"),
                        IDObjectFamily = m.Field<int>("IDObjectFamily").ToString(),
                        ObjectCreationSource = m.Field<string>("Remarks") == "XL>>" ? ObjectCreationSource.XL : ObjectCreationSource.Manual,
                        IDLifeCycle = (LifeCycle)m.Field<byte?>("IDLifeCycle").GetValueOrDefault(),
                    }).ToObservableCollection() ?? new ObservableCollection<IndividualObject>();








                // Padding: for each ObjectList row, the shortfall between TotalQty and the entries
                // already read for that family is added as one entry with no tags. Example:
                // TotalQty 10 with 7 read objects adds one entry with TotalQty 3, and 12 read
                // objects add nothing.
                foreach (var ind in mOBJECTS_IND_TOT)
                {
                    var totQty = ind.TotalQty;
                    var existingInScanQty = mmOBJECTS_INDIVIDUAL.Where(oo => oo.IDFamily == ind.IDFamily)?.Count() ?? 0;
                    int quantityToAdd = totQty - existingInScanQty;
                    if (quantityToAdd > 0)
                        mmOBJECTS_INDIVIDUAL.Add(new IndividualObject()
                        {
                            IDFamily = ind.IDFamily,
                            IDSerial = ind.IDSerial,
                            Tags = new UniqueList<ITag>(new List<ITag>()),
                            TotalQty = quantityToAdd
                        });
                }
            });
            return mmOBJECTS_INDIVIDUAL;
        }
        /// <summary>
        /// Reads live tagged products with the same columns, mapping and padding as
        /// GetDeletedIndividualObjects. Only the WHERE clause differs, keeping rows whose IsDeleted
        /// is 0 or NULL.
        /// </summary>
        public static async Task<ObservableCollection<IndividualObject>> GetIndividualObjects()
        {
            ObservableCollection<IndividualObject> mmOBJECTS_INDIVIDUAL = new ObservableCollection<IndividualObject>();
            string totQ = "SELECT * FROM [" + GM._DB_ + "].[dbo].[ObjectList]";
            ObservableCollection<SingularObject> mOBJECTS_IND_TOT = Actions.PopulateSELECT(totQ).AsEnumerable().
                    Select(m => new SingularObject()
                    {
                        ID = m.Field<int>("ID"),
                        IDFamily = m.Field<int>("IDObjectFamily"),
                        IDZone = new int?(m.Field<int>("IDObjectFamily")),
                        TotalQty = m.Field<int>("TotalQty")
                    }).ToObservableCollection() ?? new ObservableCollection<SingularObject>();
            // Same CTEs as the deleted query; ISNULL(TP.IsDeleted,0)=0 is the complement of the
            // deleted query's =1 test.
            string mainQuery = @";WITH 
--ALLOC as 
--(SELECT IDSerial, DateRegistered, IDZone, IDDevice, IDAction, IDResponsible, IDComment FROM 
--(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY DateRegistered DESC) AS rn
--    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m) KOKO
--	WHERE KOKO.rn=1),

TAGS2 as (SELECT IDSerial, 
 STRING_AGG(CONVERT([varchar](MAX),TagHex, CASE WHEN IDNature=87 THEN 2 ELSE 0 END)+','+CAST(IDNature as nvarchar(max)),'`') as SGGGG
 FROM (SELECT IDSerial, TagHex, IDNature FROM [" + GM._DB_ + @"].[dbo].[TagsLog] 
				WHERE TagHex IS NOT NULL AND IsDeleted IS NULL 
				--AND (IDAction=104 OR IDAction=108)
				GROUP BY IDSerial, IDNature, TagHex, IDAction 
 ) TGS
 GROUP BY IDSerial
),

--IMCOUNT as (SELECT COUNT(IDROW) as PhotoCount, CAST(0 as bigint) as TotSize, IDObject FROM [" + GM._DB_ + @"].[dbo].[Images] GROUP BY IDOBject ),




PRICES as 
(SELECT IDSerial, DateRegistered, InitialValue FROM 
(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
    FROM [" + GM._DB_ + @"].[dbo].[ObjectValues] AS m WHERE IDSerial>0) OVVV
	WHERE OVVV.rn=1),

LIFECYCLES as 
(SELECT IDSerial, SavedDateTime, IDLifeCycle FROM 
(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
    FROM [" + GM._DB_ + @"].[dbo].[LifeCycleLogs] AS m WHERE IDSerial>0) OVVV
	WHERE OVVV.rn=1)

--RESPONSIBLES as 
--(SELECT IDSerial, IDResponsible, DateRegistered FROM 
--(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
--    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDResponsible IS NOT NULL AND ISNULL(IDSerial,0)>0) OVVVV
--	WHERE OVVVV.rn=1),

--ZONES as 
--(SELECT IDSerial, IDZone, DateRegistered FROM 
--(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
--    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDZone IS NOT NULL) OVVVVV
--	WHERE OVVVVV.rn=1)
 
 SELECT TP.ID, IDObjectFamily, TP.DateRegistered, TP.IDInventory, TP.ID as IDSerial, ISNULL(PRICES.InitialValue,TP.Price) as Price, TP.Remarks, TP.SerialIMEI,
 --ZONES.IDZone as IDz, 
--RESPONSIBLES.IDResponsible as IDr, 
 --A.DateRegistered as DReg, A.IDDevice as IDd,  A.IDComment as IDc,
 T2.SGGGG,
 --T.SAGG, T.SAGG0, T.SAGG1, T.SAGGManual, 
 --A.IDAction as AvIDAction, 
 LIFECYCLES.IDLifeCycle,



 
 NULL as Rssi, 
 NULL as IDAntennas,
 NULL as Antennas
								  --PHR.StandardText as Comments,
    --IDObjectFamily, 
    --Z.IDext as IDExtZone,
    --R.IDExt as IDExtResp,
    --IMCOUNT.PhotoCount, IMCOUNT.TotSize

                                  FROM  [" + GM._DB_ + @"].[dbo].[TaggedProducts] TP 
    --AND IDAction=104
								  --LEFT JOIN ALLOC A ON A.IDSerial = TP.ID
								  --LEFT JOIN TAGS T ON T.IDSerial = TP.ID
								  LEFT JOIN TAGS2 T2 ON T2.IDSerial = TP.ID

                

                                  
                                  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Phrases] PHR  ON PHR.ID = A.IDComment
                                  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Zones] Z  ON Z.ID = A.IDZone
								  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Responsibles] R  ON R.ID = A.IDResponsible
                                  LEFT JOIN PRICES  ON PRICES.IDSerial = TP.ID
                                  --LEFT JOIN IMCOUNT ON TP.ID = CAST(IMCOUNT.IDObject as bigint)
								  --LEFT JOIN RESPONSIBLES ON RESPONSIBLES.IDSerial = TP.ID
								  --LEFT JOIN ZONES ON ZONES.IDSerial = TP.ID
                                  LEFT JOIN LIFECYCLES ON LIFECYCLES.IDSerial = TP.ID

								  WHERE TP.ID>0 AND ISNULL(TP.IsDeleted,0)=0
";
            // With ShowReturnOff set, objects whose latest life cycle is 3 are left out. The IS
            // NULL arm keeps objects with no LifeCycleLogs row, because NULL != 3 is unknown in
            // SQL and would otherwise drop them.
            if (GM.gm.__COMPANYINFO.ShowReturnOff)
            {
                mainQuery = @";WITH 
                    --ALLOC as 
                    --(SELECT IDSerial, DateRegistered, IDZone, IDDevice, IDAction, IDResponsible, IDComment FROM 
                    --(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY DateRegistered DESC) AS rn
                    --    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m) KOKO
                    --	WHERE KOKO.rn=1),

                    TAGS2 as (SELECT IDSerial, 
                     STRING_AGG(CONVERT([varchar](MAX),TagHex, CASE WHEN IDNature=87 THEN 2 ELSE 0 END)+','+CAST(IDNature as nvarchar(max)),'`') as SGGGG
                     FROM (SELECT IDSerial, TagHex, IDNature FROM [" + GM._DB_ + @"].[dbo].[TagsLog] 
				                    WHERE TagHex IS NOT NULL AND IsDeleted IS NULL 
				                    --AND (IDAction=104 OR IDAction=108)
				                    GROUP BY IDSerial, IDNature, TagHex, IDAction 
                     ) TGS
                     GROUP BY IDSerial
                    ),

                    --IMCOUNT as (SELECT COUNT(IDROW) as PhotoCount, CAST(0 as bigint) as TotSize, IDObject FROM [" + GM._DB_ + @"].[dbo].[Images] GROUP BY IDOBject ),




                    PRICES as 
                    (SELECT IDSerial, DateRegistered, InitialValue FROM 
                    (SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
                        FROM [" + GM._DB_ + @"].[dbo].[ObjectValues] AS m WHERE IDSerial>0) OVVV
	                    WHERE OVVV.rn=1),

                    LIFECYCLES as 
                    (SELECT IDSerial, SavedDateTime, IDLifeCycle FROM 
                    (SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
                        FROM [" + GM._DB_ + @"].[dbo].[LifeCycleLogs] AS m WHERE IDSerial>0) OVVV
	                    WHERE OVVV.rn=1)

                    --RESPONSIBLES as 
                    --(SELECT IDSerial, IDResponsible, DateRegistered FROM 
                    --(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
                    --    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDResponsible IS NOT NULL AND ISNULL(IDSerial,0)>0) OVVVV
                    --	WHERE OVVVV.rn=1),

                    --ZONES as 
                    --(SELECT IDSerial, IDZone, DateRegistered FROM 
                    --(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
                    --    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDZone IS NOT NULL) OVVVVV
                    --	WHERE OVVVVV.rn=1)
 
                     SELECT TP.ID, IDObjectFamily, TP.DateRegistered, TP.IDInventory, TP.ID as IDSerial, ISNULL(PRICES.InitialValue,TP.Price) as Price, TP.Remarks, TP.SerialIMEI,
                     --ZONES.IDZone as IDz, 
                    --RESPONSIBLES.IDResponsible as IDr, 
                     --A.DateRegistered as DReg, A.IDDevice as IDd,  A.IDComment as IDc,
                     T2.SGGGG,
                     --T.SAGG, T.SAGG0, T.SAGG1, T.SAGGManual, 
                     --A.IDAction as AvIDAction, 
                     LIFECYCLES.IDLifeCycle,



 
                             NULL as Rssi, 
                             NULL as IDAntennas,
                             NULL as Antennas
                            								  --PHR.StandardText as Comments,
                                --IDObjectFamily, 
                                --Z.IDext as IDExtZone,
                                --R.IDExt as IDExtResp,
                                --IMCOUNT.PhotoCount, IMCOUNT.TotSize

                                  FROM  [" + GM._DB_ + @"].[dbo].[TaggedProducts] TP 
                         --AND IDAction=104
								  --LEFT JOIN ALLOC A ON A.IDSerial = TP.ID
								  --LEFT JOIN TAGS T ON T.IDSerial = TP.ID
								  LEFT JOIN TAGS2 T2 ON T2.IDSerial = TP.ID

                

                                  
                                  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Phrases] PHR  ON PHR.ID = A.IDComment
                                  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Zones] Z  ON Z.ID = A.IDZone
								  --LEFT JOIN [" + GM._DB_ + @"].[dbo].[Responsibles] R  ON R.ID = A.IDResponsible
                                  LEFT JOIN PRICES  ON PRICES.IDSerial = TP.ID
                                  --LEFT JOIN IMCOUNT ON TP.ID = CAST(IMCOUNT.IDObject as bigint)
								  --LEFT JOIN RESPONSIBLES ON RESPONSIBLES.IDSerial = TP.ID
								  --LEFT JOIN ZONES ON ZONES.IDSerial = TP.ID
                                  LEFT JOIN LIFECYCLES ON LIFECYCLES.IDSerial = TP.ID

								  WHERE TP.ID>0 AND ISNULL(TP.IsDeleted,0)=0
                                  AND (LIFECYCLES.IDLifeCycle != 3 or LIFECYCLES.IDLifeCycle is null)
";
            }

            (DataTable t_with_values, Exception exc) = Actions.PopulateSELECTWithException(mainQuery);
            // A null table means the query failed. Both messages are toasted and an empty list
            // returned, so GM.gm.__OBJECTS_INDIVIDUAL becomes empty for the Enriched caller.
            if (t_with_values == null)
            {
                GM.gm.OnToast(new RFAlert() { Message = exc?.Message + "\r\n" + (exc?.InnerException?.Message ?? " no inner exception"), Color = ColorEnum.Warning });
                return new ObservableCollection<IndividualObject>();
            }

            await Task.Run(() =>
            {

                int indx = 0;
                // SimpleIndex follows the query's row order from 1. The tag string, family
                // fallback to 0 and the 'XL>>' check work as in the deleted loader.
                mmOBJECTS_INDIVIDUAL = t_with_values.AsEnumerable().
                    Select(m => new IndividualObject()
                    {
                        SimpleIndex = ++indx,
                        IDSerial = m.Field<long>("ID"),
                        IDInventory = m.Field<string>("IDInventory"),
                        TagsBox = CollectTags(m.Field<string>("SGGGG"), m.Field<int?>("IDObjectFamily").GetValueOrDefault(), m.Field<long>("IDSerial")),
                        IDFamily = m.Field<int>("IDObjectFamily"),
                        Price = m.Field<decimal?>("Price").GetValueOrDefault(),
                        Remarks = m.Field<string>("Remarks"),
                        SerialIMEI = m.Field<string>("SerialIMEI"),
                        IDObjectFamily = m.Field<int>("IDObjectFamily").ToString(),
                        ObjectCreationSource = m.Field<string>("Remarks") == "XL>>" ? ObjectCreationSource.XL : ObjectCreationSource.Manual,
                        IDLifeCycle = (LifeCycle)m.Field<byte?>("IDLifeCycle").GetValueOrDefault(),
                    }).ToObservableCollection() ?? new ObservableCollection<IndividualObject>();








                // A padding entry counts as one object of its family. Example: two ObjectList rows
                // for one family, each with TotalQty 10, and 7 read objects add an entry of 3 and
                // then one of 2.
                foreach (var ind in mOBJECTS_IND_TOT)
                {
                    var totQty = ind.TotalQty;
                    var existingInScanQty = mmOBJECTS_INDIVIDUAL.Where(oo => oo.IDFamily == ind.IDFamily)?.Count() ?? 0;
                    int quantityToAdd = totQty - existingInScanQty;
                    if (quantityToAdd > 0)
                        mmOBJECTS_INDIVIDUAL.Add(new IndividualObject()
                        {
                            IDFamily = ind.IDFamily,
                            IDSerial = ind.IDSerial,
                            Tags = new UniqueList<ITag>(new List<ITag>()),
                            TotalQty = quantityToAdd
                        });
                }
            });
            return mmOBJECTS_INDIVIDUAL;
        }

        /// <summary>
        /// Photo count for one row of the FillPhotos query: the thumbnail count plus 1 when the
        /// product's family in GM.gm.__OBJECT_FAMILIES has an image. Example: 3 thumbnails and a
        /// family image give 4. A NULL family ID is looked up as -1 and adds nothing.
        /// </summary>
        public static int GetPhotoCountTotal(DataRow m)
        {
            int PCount = m.Field<int>("PhotoCount");
            ObjectFamily family = GM.gm.__OBJECT_FAMILIES.FirstOrDefault(x => x.ID == m.Field<int?>("IDObjectFamily").GetValueOrDefault(-1));
            return PCount + ((family?.HasImage ?? false) == true ? 1 : 0);
        }
        /// <summary>
        /// Writes a StatusLog row for the current campaign only when the requested status differs
        /// from the newest row of the object in that campaign, so repeated saves of the same status
        /// add no rows. NULL and 0 count as equal because both sides go through ISNULL(...,0). The
        /// batch returns the new IDRow, or -2 when both the stored and the requested status are
        /// NULL.
        /// </summary>
        public static async Task<(Exception e, bool StatusIsSaved)> SaveStatusOfIndividualObject(byte? statusID, IndividualObject r, bool verbose = true)
        {
            (Exception e, object data) res = Actions.PopulateSCALARWithException($@"

DECLARE @rich tinyint;
DECLARE @currentRich tinyint = {(statusID.HasValue ? $"{statusID}" : "NULL")};
DECLARE @ids table(ID int);

SELECT @rich = (SELECT TOP 1 StatusInCampaign FROM [{GM._DB_}].[dbo].[StatusLog] WHERE IDSerial={r.IDSerial} AND IDCampaign={GM.gm.ProcessIDCampaign} ORDER BY IDRow DESC);
IF((@rich IS NULL AND  @currentRich IS NOT NULL) OR ISNULL(@rich,0)<>ISNULL(@currentRich,0))
    INSERT INTO [{GM._DB_}].[dbo].[StatusLog] ([IDSerial] , [SavedStatusDateTime] , [IDZoneFoundIn] , [IDCampaign] , [IDStatus], [IsFound], [IDUser], [StatusInCampaign]) 
    OUTPUT INSERTED.IDRow INTO @ids
        VALUES
    ({r.IDSerial}, CURRENT_TIMESTAMP, {r.IDZoneFoundIn} , {GM.gm.ProcessIDCampaign} , {(byte)r.Status}, {(r.IsFound.GetValueOrDefault() ? "1" : "NULL")}, {GM.gm.__CURRENT_USER.ID}, {(statusID.HasValue ? statusID.ToString() : "NULL")});
    select top 1 ID from @ids; 
IF(@rich IS NULL AND  @currentRich IS NULL)
    Select -2;");
            // Worked cases for the batch: stored 4 and requested 5 insert a row; stored 4 and
            // requested 4 insert nothing. Stored NULL and requested 0 pass the first test and
            // insert a row, while stored 0 and requested NULL insert nothing. A new row also
            // records r.Status as IDStatus, IsFound as 1 or NULL, the zone found in and the
            // current user.
            if (verbose)
                if (res.e == null)
                {
                    if (Convert.ToInt32(res.data) > 0)
                        return await Task.FromResult((res.e, true));
                    else
                        return await Task.FromResult((res.e, true));
                }
                else
                {
                    // With verbose set, a failure toasts the C_NOT_SAVED resource text followed by
                    // the full exception and returns false with the exception.
                    GM.gm.OnToast(new RFAlert() { Message = (Application.Current.TryFindResource("C_NOT_SAVED") as string) + "\n" + res.e?.ToString(), Color = ColorEnum.Warning });
                    return await Task.FromResult((res.e, false));
                }
            else
            {
                // With verbose false, the result is the same as above; the toast is shown only on
                // failure.
                if (res.e != null)
                    GM.gm.OnToast(new RFAlert() { Message = (Application.Current.TryFindResource("C_NOT_SAVED") as string) + "\n" + res.e?.ToString(), Color = ColorEnum.Warning });
                return await Task.FromResult((res.e, res.e == null));
            }

        }
        /// <summary>
        /// Copies each object's newest StatusLog row in GM.gm.ProcessIDCampaign, by
        /// SavedStatusDateTime, onto the matching object: IsFound, IDRichStatus, saved time and
        /// zone found in. Objects without a row keep their values. forceReload first resets only
        /// IDRichStatus to 0.
        /// </summary>
        public static async Task FillStatuses(ObservableCollection<IndividualObject> objectsList, bool forceReload = false)
        {
            List<(long IDSerial, byte? StatusInCampaign, bool? IsFound, DateTime? SavedStatusDateTime, Int32 IDZoneFoundIn)> Statuses = new();
            string qStatuses = $@"SELECT * FROM
                    (SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY SavedStatusDateTime DESC) AS rn
                        FROM [{GM._DB_}].[dbo].[StatusLog] as m WHERE IDCampaign={GM.gm.ProcessIDCampaign}) XVVV 
                    WHERE XVVV.rn =1;";
            await Task.Run(() =>
            {
                if (forceReload)
                {
                    objectsList.ToList().ForEach(x => x.IDRichStatus = 0);
                }
                Statuses = Actions.PopulateSELECT(qStatuses).AsEnumerable().
                    Select(m => (m.Field<Int64>("IDSerial"),
                    m.Field<Byte?>("StatusInCampaign"),
                    m.Field<bool?>("IsFound"),
                    m.Field<DateTime?>("SavedStatusDateTime"),
                    m.Field<Int32>("IDZoneFoundIn")
                    )).ToList();
                // Each status row finds its object by a linear search, so the work grows with rows
                // times objects. Rows for serials not in objectsList are ignored.
                foreach (var status in Statuses)
                {
                    var targetIO = objectsList.FirstOrDefault(x => x.IDSerial == status.IDSerial);
                    if (targetIO is not null)
                    {
                        targetIO.IsFound = status.IsFound;
                        targetIO.IDRichStatus = status.StatusInCampaign;
                        targetIO.SavedStatusDateTime = status.SavedStatusDateTime;
                        targetIO.IDZoneFoundIn = status.IDZoneFoundIn;
                    }

                }
            });
        }
        /// <summary>
        /// Sets IDResponsible and the responsible's IDExt from each serial's newest TagsLog row
        /// that names a responsible, newest by IDRow. forceReload clears IDResponsible first, so
        /// objects without such a row end up with none, while IDExtResp is not cleared.
        /// </summary>
        public static async Task FillResponsibles(ObservableCollection<IndividualObject> objectsList, bool forceReload = false)
        {
            List<(long IDSerial, int? IDResponsible, string IDExt)> Responsibles = new();
            string qResponsibles = @"SELECT IDSerial, IDResponsible, DateRegistered, R.IDExt FROM 
(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDResponsible IS NOT NULL AND ISNULL(IDSerial,0)>0) ORESP
	LEFT JOIN [" + GM._DB_ + @"].[dbo].[Responsibles] R ON R.ID = ORESP.IDResponsible 
	WHERE ORESP.rn=1";
            await Task.Run(() =>
            {
                if (forceReload)
                {
                    objectsList.ToList().ForEach(x => x.IDResponsible = null);
                }
                Responsibles = Actions.PopulateSELECT(qResponsibles).AsEnumerable().
                    Select(m => (m.Field<Int64>("IDSerial"),
                    m.Field<Int32?>("IDResponsible"),
                    m.Field<string>("IDExt")
                    )).ToList();
                foreach (var responsible in Responsibles)
                {
                    var targetIO = objectsList.FirstOrDefault(x => x.IDSerial == responsible.IDSerial);
                    if (targetIO is not null)
                    {
                        targetIO.IDResponsible = responsible.IDResponsible;
                        targetIO.IDExtResp = responsible.IDExt;
                    }
                }
            });
        }
        /// <summary>
        /// Sets IDZone and the zone's IDExt from each serial's newest TagsLog row that has a zone,
        /// newest by IDRow. forceReload clears IDZone first but leaves IDExtZone as it was.
        /// </summary>
        public static async Task FillZones(ObservableCollection<IndividualObject> objectsList, bool forceReload = false)
        {
            List<(long IDSerial, int? IDZone, string IDEXt)> Zones = new();
            string qZones = @"SELECT IDSerial, OZONE.IDZone, DateRegistered, R.IDExt  FROM 
(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
    FROM [" + GM._DB_ + @"].[dbo].[TagsLog] AS m WHERE m.IDZone IS NOT NULL AND ISNULL(IDSerial,0)>0) OZONE
    LEFT JOIN [" + GM._DB_ + @"].[dbo].[Zones] R ON R.ID = OZONE.IDZone 
	WHERE OZONE.rn=1";
            await Task.Run(() =>
            {
                if (forceReload)
                {
                    objectsList.ToList().ForEach(x => x.IDZone = null);
                }
                Zones = Actions.PopulateSELECT(qZones).AsEnumerable().
                    Select(m => (m.Field<Int64>("IDSerial"),
                    m.Field<Int32?>("IDZone"),
                    m.Field<string>("IDExt")
                    )).ToList();
                foreach (var zone in Zones)
                {
                    var targetIO = objectsList.FirstOrDefault(x => x.IDSerial == zone.IDSerial);
                    if (targetIO is not null)
                    {
                        targetIO.IDZone = zone.IDZone;
                        targetIO.IDExtZone = zone.IDEXt;
                    }
                }
            });
        }
        /// <summary>
        /// With forceReload, every IDLifeCycle is reset to NotDefined on a thread-pool task. The
        /// loaders set the life cycle when they read the objects, from the LIFECYCLES part of their
        /// query.
        /// </summary>
        public static async Task FillLifeCycles(ObservableCollection<IndividualObject> objectsList, bool forceReload = false)
        {
            List<(long IDSerial, LifeCycle? LifeCycle)> lifeCycles = new();

            await Task.Run(() =>
            {
                if (forceReload)
                {
                    objectsList.ToList().ForEach(x => x.IDLifeCycle = LifeCycle.NotDefined);
                }
                foreach (var status in lifeCycles)
                {
                    var targetIO = objectsList.FirstOrDefault(x => x.IDSerial == status.IDSerial);
                    if (targetIO is not null)
                    {
                        targetIO.IDLifeCycle = status.LifeCycle.GetValueOrDefault();
                    }
                }
            });
        }
        /// <summary>
        /// Counts non-NULL thumbnails per tagged product in the _IM database and sets PhotoCount,
        /// adding 1 for a family image through GetPhotoCountTotal. Objects with no thumbnail rows
        /// are absent from the result, so they keep their count, 0 after a forceReload, even when
        /// their family has an image.
        /// </summary>
        public static async Task FillPhotos(ObservableCollection<IndividualObject> objectsList, bool forceReload = false)
        {
            List<(Int32 IDSerial, Int32 PhotoCount)> Photos = new();

            string qPhotos = $@"SELECT IDObject as IDSerial, COUNT(IDObject) as PhotoCount, TP.IDObjectFamily
            FROM [{GM._DB_}_IM].[dbo].[Images] IM
			INNER JOIN [" + GM._DB_ + @"].[dbo].[TaggedProducts] TP ON TP.ID=IM.IDObject
 			WHERE ImageThumb IS NOT NULL
            GROUP BY IDObject,  TP.IDObjectFamily";
            await Task.Run(async () =>
            {
                if (forceReload)
                {
                    objectsList.ToList().ForEach(x => x.PhotoCount = 0);
                }
                // The DataTable is disposed when the block ends. Photos already holds the counts
                // by then, so nothing reads the table afterwards.
                using (var photoTable = Actions.PopulateSELECT(qPhotos))
                {
                    if (photoTable is not null)
                    {
                        Photos = photoTable.AsEnumerable().Select(m => (m.Field<Int32>("IDSerial"), GetPhotoCountTotal(m))).ToList();

                        foreach (var photocount in Photos)
                        {
                            var targetIO = objectsList.FirstOrDefault(x => x.IDSerial == photocount.IDSerial);
                            if (targetIO is not null)
                            {
                                targetIO.PhotoCount = photocount.PhotoCount;
                            }
                        }
                        return;
                    }
                    else
                    {
                        // A null table is taken to mean the _IM database could not be read. The
                        // code then tries to grant schema rights on the _IM and _LOGS databases to
                        // GM.DBSettings.User and toasts only if that grant fails. No PhotoCount is
                        // set in this case.
                        var grantException = Actions.PopulateNonQueryWithException(@" USE " + GM._DB_ + @"_IM;
                           GRANT SELECT, INSERT, UPDATE, DELETE, ALTER ON SCHEMA :: dbo TO " + GM.DBSettings.User + @";
                        USE " + GM._DB_ + @"_LOGS;
                           GRANT SELECT, INSERT, UPDATE, DELETE, ALTER ON SCHEMA :: dbo TO " + GM.DBSettings.User + ";");

                        if (grantException != null)
                            GM.gm.OnToast(new RFAlert()
                            {
                                Message = "Image database is not reachable. Please check db user access level for " + GM._DB_ + "_IM database. \r\n" + grantException.Message,
                                Color = ColorEnum.Alert
                            });

                    }
                }
            });
        }
        /// <summary>
        /// Takes each serial's newest TagsLog row, by IDRow, that has a phrase ID above 0 or a
        /// CommentsIds list. It sets the phrase ID, the phrase's StandardText and a combined ID
        /// list on the matching object.
        /// </summary>
        public static async Task FillComments(ObservableCollection<IndividualObject> objectsList, bool forceReload = false)
        {
            List<(Int64 idserial, Int32? idcomment, string comment, string customComment)> comments = new();

            string qComments = $@"SELECT IDSerial, IDComment, CommentsIds, PHR.StandardText, DateRegistered FROM 
(SELECT m.*, ROW_NUMBER() OVER (PARTITION BY IDSerial ORDER BY IDRow DESC) AS rn
    FROM [" + GM._DB_ + "].[dbo].[TagsLog] AS m WHERE (ISNULL(m.IDComment,0)>0 OR m.CommentsIds IS NOT NULL) AND ISNULL(IDSerial,0)>0) COMMNTS" +
            @"
    LEFT JOIN [" + GM._DB_ + "].[dbo].[Phrases] PHR ON PHR.ID = COMMNTS.IDComment " +
            @"
	WHERE COMMNTS.rn=1";
            await Task.Run(() =>
            {
                if (forceReload)
                {
                    // forceReload clears only IDComment. Comment and CommentsIds keep their
                    // earlier values on objects that get no matching row.
                    objectsList.ToList().ForEach(x => x.IDComment = default);
                }
                comments = Actions.PopulateSELECT(qComments).AsEnumerable().
                    Select(m => (m.Field<Int64>("IDSerial"),
                    m.Field<Int32?>("IDComment"),
                    m.Field<String>("StandardText"),
                    m.Field<String>("CommentsIds")
                    )).ToList();
                foreach (var comment in comments)
                {
                    var targetIO = objectsList.FirstOrDefault(x => x.IDSerial == comment.idserial);
                    if (targetIO is not null)
                    {
                        targetIO.IDComment = comment.idcomment;
                        targetIO.Comment = comment.comment;
                        // The phrase ID goes first, then the stored list as is. Example: IDComment
                        // 7 and CommentsIds '12,15' give '7,12,15'. No IDComment and '12' give
                        // '12', and IDComment 7 with no list gives '7,'.
                        targetIO.CommentsIds = (comment.idcomment.HasValue ? $"{comment.idcomment}," : null) + comment.customComment;
                    }
                }
            });
        }
        /// <summary>
        /// Merges the object's four tag lists with Union, which drops repeats by the tags'
        /// equality. A non-taggable family with no tags at all gets one placeholder tag: '-
        /// NONTAGGABLE -' plus the serial padded to five digits, so 42 gives '- NONTAGGABLE
        /// -00042'. Otherwise the merged list, possibly empty, is returned.
        /// </summary>
        private static ObservableCollection<ITag> CollectTags(IndividualObject serial)
        {
            if (!(serial.ObjectFamily?.NonTaggable ?? false))
                return new ObservableCollection<ITag>(
                    serial.Tags.Union(serial.ItemWiseBarcodes).Union(serial.UniqueBarcodes).Union(serial.Manuals));
            else
            {
                if ((serial.Tags.Count() + serial.ItemWiseBarcodes.Count + serial.UniqueBarcodes.Count() + serial.Manuals.Count()) != 0)
                    return new ObservableCollection<ITag>(
                    serial.Tags.Union(serial.ItemWiseBarcodes).Union(serial.UniqueBarcodes).Union(serial.Manuals));
            }
            return new ObservableCollection<ITag>() { new NonTaggableTag() { tagid = "- NONTAGGABLE -" + $"{serial.IDSerial:00000}" } };
        }
        /// <summary>
        /// Parses 'value,nature' pairs separated by backticks, as built by STRING_AGG in the loader
        /// queries, into tag objects; repeats that compare equal are kept once by the HashSet. A
        /// blank string yields the non-taggable placeholder when family idobjectfamily is marked
        /// NonTaggable in GM.gm.__OBJECT_FAMILIES, and otherwise an empty list.
        /// </summary>
        private static ObservableCollection<ITag> CollectTags(string tagsString, int idobjectfamily, long idserial)
        {
            if (string.IsNullOrWhiteSpace(tagsString))
            {
                bool isNontaggable = GM.gm.__OBJECT_FAMILIES.FirstOrDefault(x => x.ID == idobjectfamily)?.NonTaggable ?? false;
                if (isNontaggable == true)
                    return new ObservableCollection<ITag>()
                    { new NonTaggableTag() { tagid = "- NONTAGGABLE -" + $"{idserial:00000}" }};
                else
                    return new ObservableCollection<ITag>();
            }
            var tags = tagsString.Split('`');
            if (tags.Length == 0)
                return new ObservableCollection<ITag>();
            var splittedTags = tags.Select(t => t.Split(','));
            HashSet<ITag> itags = new HashSet<ITag>();
            foreach (var tg in splittedTags)
            {
                // Only entries that split into exactly two parts are used, so a value containing a
                // comma, or an entry without one, is skipped. Nature 87 gives an EPC tag, 88 a
                // barcode tag, and 91 or any other nature a manual tag. Example:
                // 'E1,87`B2,88`X,89' yields EPCTag E1, BarcodeTag B2 and ManualTag X.
                if (tg.Length == 2)
                {
                    itags.Add(tg[1] switch
                    {
                        "87" => new EPCTag { tagid = tg[0] },
                        "88" => new BarcodeTag { tagid = tg[0] },
                        "91" => new ManualTag { tagid = tg[0] },
                        _ => new ManualTag { tagid = tg[0] }
                    });
                }
            }
            return itags.ToObservableCollection();
        }

    }
}
