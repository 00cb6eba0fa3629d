// The tests parse CheckDB's statements.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RFCore.Tests")]

namespace RFCommon
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using TetrFramework;

    /// <summary>
    /// Creates the three databases of a company, [DB], [DB_IM] and [DB_LOGS], when they are
    /// missing, and adds to them every table and column the program's SQL uses that they lack,
    /// plus the fixed inventory statuses. Every step checks first, so a second run, or a run on an
    /// older database, only adds what is missing and leaves the data as it is. A failing statement
    /// throws: WRITE_DEFAULT_VALUES then keeps the stored version and the next start tries again.
    /// </summary>
    public class CheckDB
    {
        private static readonly (string Table, string Key, string[] Columns) ImagesTable =
            ("Images", "[IDRow] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDObject int", "SizeKB int", "ImageThumb varbinary(max)", "ImageBin varbinary(max)", "Date datetime", "IsDeleted bit", "IsGeneral bit", "IDRowOriginal int" });

        private static readonly (string Table, string Key, string[] Columns) CrudLogsTable =
            ("ax_CrudLogs", "[IDRow] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDEntity int", "DocNature int", "EntityNature smallint", "OperationNature tinyint", "IDUser int", "LogDate datetime", "MetaData nvarchar(max)", "ClassType int" });

        /// <summary>Table, its key column, its other columns ("Name type").</summary>
        private static readonly (string Table, string Key, string[] Columns)[] MainTables =
        {
            ("Versions", "[VersionName] nvarchar(100) NOT NULL PRIMARY KEY", new[] { "VersionValue nvarchar(50)" }),
            ("Constants", "[ConstantName] nvarchar(100) NOT NULL PRIMARY KEY", new[] { "ConstantValue nvarchar(max)", "ConstantValueXML nvarchar(max)" }),
            ("TaggedProducts", "[ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDObjectFamily int NOT NULL DEFAULT 0", "DateRegistered datetime", "IDInventory nvarchar(max)", "Price money", "Remarks nvarchar(max)", "SerialIMEI nvarchar(max)", "IsDeleted bit" }),
            ("TagsLog", "[IDRow] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "DateRegistered datetime", "IDSerial bigint", "TagHex varbinary(max)", "BankInfo nvarchar(max)", "Rssi int", "IDZone int", "IDAction tinyint", "ActionData nvarchar(max)", "IDDevice int", "IDDeviceType int", "AntennaName nvarchar(max)", "IDNature tinyint", "IDResponsible int", "IDComment int", "CommentsIds nvarchar(max)", "IsDeleted bit", "IDUser int", "IDCampaign int" }),
            ("StatusLog", "[IDRow] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDSerial bigint", "SavedStatusDateTime datetime", "IDZoneFoundIn int NOT NULL DEFAULT 0", "IDCampaign int", "IDStatus tinyint", "IsFound bit", "IDUser int", "StatusInCampaign tinyint" }),
            ("ObjectList", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDObjectFamily int NOT NULL DEFAULT 0", "TotalQty int NOT NULL DEFAULT 0" }),
            ("ObjectValues", "[IDRow] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDSerial bigint", "DateRegistered datetime", "InitialValue money", "DepreciationMonths smallint", "IDUser int" }),
            ("LifeCycleLogs", "[IDRow] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDSerial bigint", "SavedDateTime datetime", "IDLifeCycle tinyint", "IDUser int" }),
            ("Zones", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDParent int", "ZoneName nvarchar(max)", "IDext nvarchar(max)", "Image varbinary(max)", "ImageThumb varbinary(max)", "IsDeleted bit" }),
            ("Responsibles", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDParent int", "IDZone int", "FullName nvarchar(max)", "UserName nvarchar(max)", "Psd nvarchar(max)", "IDext nvarchar(max)", "IDPosition int", "Image varbinary(max)", "ImageThumb varbinary(max)", "IsUser bit", "IsAdmin bit", "RightsXML nvarchar(max)", "IsDeleted bit" }),
            ("Positions", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "PositionName nvarchar(max)", "IDParent int" }),
            ("Campaigns", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDParent int", "CampaignName nvarchar(max)", "StartDate datetime", "EndDate datetime", "Created datetime" }),
            ("ObjectFamilies", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "ObjectFamilyName nvarchar(max)", "IDext nvarchar(max)", "HasTag bit", "HasBarcode bit", "IsDeleted bit", "NonTaggable bit", "IsCategory bit DEFAULT 0", "IDCategory int", "Icon int", "Color nvarchar(100)", "Image varbinary(max)", "ImageThumb varbinary(max)" }),
            ("Units", "[ID] tinyint IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "UnitName nvarchar(max)", "UnitNameXML nvarchar(max)", "SerialOK bit", "IsDefault bit" }),
            ("Phrases", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "StandardText nvarchar(max)", "BackgroundColor nvarchar(100)", "Foregroundcolor nvarchar(100)", "AdditionalNoteID int", "ImportanceLVL int", "Comment nvarchar(max)", "Characteristic nvarchar(max)", "ImageThumb varbinary(max)" }),
            ("Statuses", "[ID] tinyint IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "StatusName nvarchar(max)", "StatusNameXML nvarchar(max)", "Color nvarchar(100)", "IsStandard bit", "NeedComment bit", "NeedResponsible bit", "IsConsideredFound bit" }),
            ("Transactions", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDSerial int", "IDZoneSender int", "IDZoneReceiver int", "IDResponsibleSender int", "IDResponsibleReceiver int", "Date datetime", "PrintCount int", "PrintDate datetime", "ReceiverAccepted bit", "ReceiverAcceptionDate datetime", "SuperiorAccepted bit", "SuperiorAcceptedDate datetime" }),
            ("axW_Attributes", "[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "AttributeName nvarchar(max)", "AttributeIcon varbinary(max)", "AttributeNameXML nvarchar(max)", "AttributeType tinyint NOT NULL DEFAULT 0", "HasSuffix bit", "AttributeSuffixXML nvarchar(max)", "IsImportant bit", "OrdinalNo int", "IsFilter bit", "IsGlobalFilter bit", "IsSticker bit" }),
            ("MobileEquipment", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "Name nvarchar(max)" }),
            // The mapping-based product import (MainWindow.ProductImport) merges into it: IndividualObject's [MSSSQLType] columns.
            ("axProducts", "[ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "IDInventory nvarchar(max)", "IDObjectFamily int", "Price money", "Remarks nvarchar(max)", "SerialIMEI nvarchar(max)", "IsDeleted bit" }),
            ("Readers", "[ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY", new[] { "DeviceName nvarchar(max)", "DeviceIP nvarchar(100)", "DeviceSerialNo nvarchar(max)", "AntennaQty int", "IDWorkingDevice int" }),
            // Photos lived here up to version 51; the photo delete paths still name this table.
            ImagesTable,
        };

        /// <summary>
        /// The statuses the code finds by name (Fetcher.GetInventoryStatus, IndividualObject), with
        /// IDs in the reports' groups (1-5 found, 6-8 found not in place, 9-10 missing) and their EN/RU/AM names.
        /// </summary>
        private static readonly (byte ID, string Name, string Xml, string Color, bool IsConsideredFound)[] StandardStatuses =
        {
            (1, "Found (by device)", "<Status><EN>Found (by device)</EN><RU>Найден (устройством)</RU><AM>Գտնված (սարքով)</AM></Status>", "#32CD32", true),
            (9, "Lost", "<Status><EN>Lost</EN><RU>Утерян</RU><AM>Կորած</AM></Status>", "#FF0000", false),
            (6, "Found (other location, by device)", "<Status><EN>Found (other location, by device)</EN><RU>Найден (в другом месте, устройством)</RU><AM>Գտնված (այլ վայրում, սարքով)</AM></Status>", "#FFA500", true),
        };

        public void CheckTheStructureOfDataBaseRF() => RunOnCurrentServer(MainStatements(GM._DB_));

        public void CheckTheStructureOfDataBaseIMAGE() => RunOnCurrentServer(DatabaseStatements(GM._DB_ + "_IM", new[] { ImagesTable }));

        public void CheckTheStructureOfDataBaseLOGS() => RunOnCurrentServer(DatabaseStatements(GM._DB_ + "_LOGS", new[] { CrudLogsTable }));

        /// <summary>
        /// Creates the three databases of dbName on the server of conn ("localDBuser" means LocalDB
        /// with Windows authentication), their Versions rows at this build's versions, and the
        /// first administrator: user name login (lower case, as registration stores it), password
        /// hash as CheckCred compares it. A failing step throws; both callers show its message.
        /// </summary>
        public bool CreateNewDB(string dbName, CLASS_SQL_CONNECTION conn, string login, string password)
        {
            var settings = new SqlConnectionSettings(conn.ServerUser != "localDBuser") { Server = conn.ServerPath, User = conn.ServerUser, Pq = conn.ServerPq, DB = "master" };
            Run(settings.ConnString, NewDBStatements(dbName, login, password));
            return true;
        }

        /// <summary>Every statement CreateNewDB sends; the upgrade sends the same less the Versions and user rows.</summary>
        internal static List<(string Sql, SqlParameter[] Parameters)> NewDBStatements(string dbName, string login, string password)
        {
            var statements = MainStatements(dbName)
                .Concat(DatabaseStatements(dbName + "_IM", new[] { ImagesTable }))
                .Concat(DatabaseStatements(dbName + "_LOGS", new[] { CrudLogsTable }))
                .ToList();
            string versions = $"[{Quote(dbName)}].[dbo].[Versions]";
            foreach (var (name, value) in new[] { ("DB_VERSION", GM.DB_MIN_VERSION), ("DB_IM_VERSION", GM.DB_IM_MIN_VERSION), ("DB_LOGS_VERSION", GM.DB_LOGS_MIN_VERSION) })
            {
                statements.Add(($"IF NOT EXISTS (SELECT 1 FROM {versions} WHERE VersionName = @name) INSERT INTO {versions} (VersionName, VersionValue) VALUES (@name, @value);",
                    new[] { new SqlParameter("@name", name), new SqlParameter("@value", value.ToString()) }));
            }
            if (!string.IsNullOrWhiteSpace(login))
            {
                string responsibles = $"[{Quote(dbName)}].[dbo].[Responsibles]";
                statements.Add(($"IF NOT EXISTS (SELECT 1 FROM {responsibles} WHERE UserName = @user) INSERT INTO {responsibles} (UserName, FullName, Psd, IsUser, IsAdmin) VALUES (@user, @fullName, @psd, 1, 1);",
                    new[] { new SqlParameter("@user", login.Trim().ToLower()), new SqlParameter("@fullName", login.Trim()), new SqlParameter("@psd", UsefulExtensions.ToSHA256_hash(login + password)) }));
            }
            return statements;
        }

        /// <summary>Runs on the server of GM.DBSettings, from master, since the database may not exist yet.</summary>
        private static void RunOnCurrentServer(IEnumerable<(string Sql, SqlParameter[] Parameters)> statements)
        {
            Run(new SqlConnectionStringBuilder(GM.DBSettings.ConnString) { InitialCatalog = "master" }.ConnectionString, statements);
            // A database that could not be opened stops the guarded Actions helpers for the rest of the
            // run; it exists now, so they may try again.
            Actions.__login_failed = false;
        }

        private static void Run(string connString, IEnumerable<(string Sql, SqlParameter[] Parameters)> statements)
        {
            using (var conn = new SqlConnection(connString))
            {
                conn.Open();
                foreach (var (sql, parameters) in statements)
                {
                    using (var cmd = new SqlCommand(sql, conn) { CommandTimeout = 1500 })
                    {
                        cmd.Parameters.AddRange(parameters);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        private static IEnumerable<(string, SqlParameter[])> MainStatements(string db)
        {
            foreach (var statement in DatabaseStatements(db, MainTables))
                yield return statement;
            yield return ($"EXEC [{Quote(db)}].sys.sp_executesql N'IF OBJECT_ID(N''[dbo].[SEQ_DOC_NO]'', N''SO'') IS NULL CREATE SEQUENCE [dbo].[SEQ_DOC_NO] AS [int] START WITH 1 INCREMENT BY 1 MINVALUE 1 CACHE 3';", new SqlParameter[0]);
            string statuses = $"[{Quote(db)}].[dbo].[Statuses]";
            foreach (var s in StandardStatuses)
            {
                // The number is kept when it is free; otherwise the status gets the next one.
                yield return ($@"IF NOT EXISTS (SELECT 1 FROM {statuses} WHERE StatusName = @name)
                    IF EXISTS (SELECT 1 FROM {statuses} WHERE ID = @id)
                        INSERT INTO {statuses} (StatusName, StatusNameXML, Color, IsStandard, NeedComment, NeedResponsible, IsConsideredFound) VALUES (@name, @xml, @color, 1, 0, 0, @found);
                    ELSE
                    BEGIN
                        SET IDENTITY_INSERT {statuses} ON;
                        INSERT INTO {statuses} (ID, StatusName, StatusNameXML, Color, IsStandard, NeedComment, NeedResponsible, IsConsideredFound) VALUES (@id, @name, @xml, @color, 1, 0, 0, @found);
                        SET IDENTITY_INSERT {statuses} OFF;
                    END",
                    new[] { new SqlParameter("@id", s.ID), new SqlParameter("@name", s.Name), new SqlParameter("@xml", s.Xml), new SqlParameter("@color", s.Color), new SqlParameter("@found", s.IsConsideredFound) });
            }
            // CardStatus keeps IDs up to 10 for the standard statuses, so the user's own start at 11.
            yield return ($"EXEC [{Quote(db)}].sys.sp_executesql N'IF IDENT_CURRENT(N''[dbo].[Statuses]'') < 10 DBCC CHECKIDENT (N''[dbo].[Statuses]'', RESEED, 10);';", new SqlParameter[0]);
        }

        /// <summary>CREATE DATABASE if missing, then each missing table, then each missing column.</summary>
        private static IEnumerable<(string, SqlParameter[])> DatabaseStatements(string db, IEnumerable<(string Table, string Key, string[] Columns)> tables)
        {
            yield return ("DECLARE @create nvarchar(300) = N'CREATE DATABASE ' + QUOTENAME(@db); IF DB_ID(@db) IS NULL EXEC (@create);", new[] { new SqlParameter("@db", db) });
            foreach (var t in tables)
            {
                string table = $"[{Quote(db)}].[dbo].[{t.Table}]";
                yield return ($"IF OBJECT_ID(QUOTENAME(@db) + N'.[dbo].[{t.Table}]', N'U') IS NULL CREATE TABLE {table} ({t.Key});", new[] { new SqlParameter("@db", db) });
                foreach (string column in t.Columns)
                {
                    string name = column.Substring(0, column.IndexOf(' '));
                    yield return ($"IF COL_LENGTH(QUOTENAME(@db) + N'.[dbo].[{t.Table}]', N'{name}') IS NULL ALTER TABLE {table} ADD [{name}] {column.Substring(name.Length + 1)};", new[] { new SqlParameter("@db", db) });
                }
            }
        }

        /// <summary>A name for use inside [ ].</summary>
        private static string Quote(string name) => name?.Replace("]", "]]");
    }
}
