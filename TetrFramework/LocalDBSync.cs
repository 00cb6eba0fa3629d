using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace TetrFramework
{
    /// <summary>The SQL Server LocalDB instance the program keeps its local copy in (SqlLocalDB.exe).</summary>
    public static class SqlLocalDBClass
    {
        public const string Instance = "MSSQLLocalDB";

        /// <summary>Starts (and creates, when missing) the LocalDB instance.</summary>
        public static void StartLocalDBServer() => Show(RunSqlLocalDB("start " + Instance));

        /// <summary>Lists the LocalDB instances of this machine; says so when LocalDB is not installed.</summary>
        public static void CheckSqlInstallations() => Show(RunSqlLocalDB("info"));

        /// <summary>The sync is built in (MSDatabaseSyncClass): nothing to install; says whether LocalDB, which it needs, is there.</summary>
        public static void InstallSyncFramework() => Show(RunSqlLocalDB("versions"));

        static string RunSqlLocalDB(string arguments)
        {
            try
            {
                var psi = new ProcessStartInfo("SqlLocalDB.exe", arguments) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true };
                using (var p = Process.Start(psi))
                {
                    string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    return output;
                }
            }
            catch (Exception ex)
            {
                return "SQL Server LocalDB is not installed: " + ex.Message;
            }
        }

        static void Show(string text) => MessageBox.Show(text, "LocalDB");
    }

    /// <summary>
    /// Two-way sync of one database between the local server and the remote one: in every table
    /// that both hold with a one-column primary key, the rows one side lacks are copied to it,
    /// identities kept. Rows both sides hold are left as they are.
    /// </summary>
    public static class MSDatabaseSyncClass
    {
        public static event EventHandler<string> MessageCallBackEvent;
        public static event EventHandler<string> CountCallBackEvent;

        public static void StartSync(string localServer, string remoteConnString, int timeout, string db)
        {
            try
            {
                using (var local = new SqlConnection(DataSynchronizer.LocalConnString(localServer, db)))
                using (var remote = new SqlConnection(remoteConnString))
                {
                    local.Open();
                    remote.Open();
                    var localTables = KeyedTables(local, timeout);
                    foreach (var table in KeyedTables(remote, timeout).Where(t => localTables.Contains(t)))
                    {
                        int down = CopyMissingRows(remote, local, table.Item1, table.Item2, timeout);
                        int up = CopyMissingRows(local, remote, table.Item1, table.Item2, timeout);
                        CountCallBackEvent?.Invoke(null, $"{table.Item1}: {down} down, {up} up");
                    }
                }
                MessageCallBackEvent?.Invoke(null, "Sync finished: " + db);
            }
            catch (Exception ex)
            {
                MessageCallBackEvent?.Invoke(null, "ERR sync: " + ex.Message);
            }
        }

        /// <summary>(table, key column) of the user tables with a one-column primary key.</summary>
        static HashSet<(string, string)> KeyedTables(SqlConnection conn, int timeout)
        {
            const string sql = @"SELECT t.name, MIN(c.name) FROM sys.tables t
                JOIN sys.indexes i ON i.object_id = t.object_id AND i.is_primary_key = 1
                JOIN sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id
                JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id
                GROUP BY t.name HAVING COUNT(*) = 1";
            var result = new HashSet<(string, string)>();
            using (var cmd = new SqlCommand(sql, conn) { CommandTimeout = timeout })
            using (var reader = cmd.ExecuteReader())
                while (reader.Read()) result.Add((reader.GetString(0), reader.GetString(1)));
            return result;
        }

        static int CopyMissingRows(SqlConnection from, SqlConnection to, string table, string key, int timeout)
        {
            string name = "[dbo].[" + table.Replace("]", "]]") + "]", keyName = "[" + key.Replace("]", "]]") + "]";
            var present = new HashSet<object>();
            using (var cmd = new SqlCommand($"SELECT {keyName} FROM {name}", to) { CommandTimeout = timeout })
            using (var reader = cmd.ExecuteReader())
                while (reader.Read()) present.Add(reader.GetValue(0));
            var rows = new DataTable();
            using (var adapter = new SqlDataAdapter($"SELECT * FROM {name}", from))
            {
                adapter.SelectCommand.CommandTimeout = timeout;
                adapter.Fill(rows);
            }
            var missing = rows.AsEnumerable().Where(r => !present.Contains(r[key])).ToList();
            if (missing.Count == 0) return 0;
            using (var bulk = new SqlBulkCopy(to, SqlBulkCopyOptions.KeepIdentity, null) { DestinationTableName = name, BulkCopyTimeout = timeout })
            {
                foreach (DataColumn column in rows.Columns) bulk.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                bulk.WriteToServer(missing.ToArray());
            }
            return missing.Count;
        }

        public static class DataSynchronizer
        {
            /// <summary>The built-in sync keeps no tracking tables on either side, so there is nothing to remove; says whether both sides answer.</summary>
            public static void CleanUp(string localServer, string remoteConnString, string db)
            {
                try
                {
                    using (var local = new SqlConnection(LocalConnString(localServer, db))) local.Open();
                    using (var remote = new SqlConnection(remoteConnString)) remote.Open();
                    MessageCallBackEvent?.Invoke(null, "No sync state to clean up: " + db);
                }
                catch (Exception ex)
                {
                    MessageCallBackEvent?.Invoke(null, "ERR cleanup: " + ex.Message);
                }
            }

            internal static string LocalConnString(string localServer, string db) =>
                new SqlConnectionStringBuilder { DataSource = localServer, InitialCatalog = db, IntegratedSecurity = true }.ConnectionString;
        }
    }
}
