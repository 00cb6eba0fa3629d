using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace TetrFramework
{
    /// <summary>SQL Server access through the program's one connection holder, sqlsett (RFCommon reads it as GM.DBSettings).</summary>
    public static class TetrServerActions
    {
        public static SqlConnectionSettings sqlsett { get; set; }

        /// <summary>Runs a query and returns its rows; null on any error.</summary>
        public static DataTable TSQL_SELECT(string qrySelect)
        {
            try
            {
                using (var conn = new SqlConnection(sqlsett.ConnString))
                {
                    var adapter = new SqlDataAdapter(qrySelect, conn);
                    adapter.SelectCommand.CommandTimeout = 1500;
                    var table = new DataTable("Simple");
                    adapter.Fill(table);
                    return table;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("TSQLSELECT: " + ex.Message);
                return null;
            }
        }

        /// <summary>Runs a command; null on success, otherwise the exception.</summary>
        public static Exception TSQL_NONQUERY_WITH_EXCEPTION(string qry)
        {
            try
            {
                using (var conn = new SqlConnection(sqlsett.ConnString))
                using (var cmd = new SqlCommand(qry, conn) { CommandTimeout = 1500 })
                {
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("TSQLNONQUERY: " + ex.Message);
                return ex;
            }
        }

        /// <summary>
        /// Writes one audit row into [db_LOGS].[dbo].[ax_CrudLogs]: the changed properties as
        /// [Name] "old" -> "new" lines in MetaData (NULL when nothing changed), the class number of
        /// the entity's DisplayClassAs in ClassType (-1 when it has none). A failure is only
        /// written to the console, so the save that called it stands.
        /// </summary>
        public static async Task SaveLog(Type entityType, int entityId, int userId, OperationNature operationNature, TetrDocTypes docType, string db, Dictionary<string, (object, object)> differences)
        {
            string metaData = differences == null || differences.Count == 0 ? null
                : string.Join(Environment.NewLine, differences.Select(d => $"[{d.Key}] \"{d.Value.Item1}\" -> \"{d.Value.Item2}\""));
            int classType = entityType?.GetCustomAttribute<DisplayClassAsAttribute>()?.OrderStartsFrom ?? -1;
            try
            {
                using (var conn = new SqlConnection(sqlsett.ConnString))
                using (var cmd = new SqlCommand($@"INSERT INTO [{db?.Replace("]", "]]")}_LOGS].[dbo].[ax_CrudLogs]
                    ([IDEntity], [DocNature], [EntityNature], [OperationNature], [IDUser], [LogDate], [MetaData], [ClassType])
                    VALUES (@IDEntity, NULL, @EntityNature, @OperationNature, @IDUser, CURRENT_TIMESTAMP, @MetaData, @ClassType);", conn))
                {
                    cmd.Parameters.Add("@IDEntity", SqlDbType.Int).Value = entityId;
                    cmd.Parameters.Add("@EntityNature", SqlDbType.SmallInt).Value = (short)docType;
                    cmd.Parameters.Add("@OperationNature", SqlDbType.TinyInt).Value = (byte)operationNature;
                    cmd.Parameters.Add("@IDUser", SqlDbType.Int).Value = userId;
                    cmd.Parameters.Add("@MetaData", SqlDbType.NVarChar, -1).Value = (object)metaData ?? DBNull.Value;
                    cmd.Parameters.Add("@ClassType", SqlDbType.Int).Value = classType;
                    await conn.OpenAsync();
                    await cmd.ExecuteNonQueryAsync();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("SAVELOG: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Connection settings of the working database. ConnString is built on every read, so a
    /// changed Server or DB takes effect on the next connection. Not remote means the local
    /// LocalDB instance, always with Windows authentication.
    /// </summary>
    public class SqlConnectionSettings
    {
        public SqlConnectionSettings(bool useRemote)
        {
            UseRemote = useRemote;
        }

        public bool UseRemote { get; set; }
        public string Server { get; set; }
        public string DB { get; set; }
        public string User { get; set; }
        public string Pq { get; set; }
        public bool UseWindowsIntegratedSecurity { get; set; }

        public string ConnString
        {
            get
            {
                var builder = new SqlConnectionStringBuilder
                {
                    DataSource = UseRemote || !string.IsNullOrWhiteSpace(Server) ? Server ?? "" : @"(localdb)\MSSQLLocalDB",
                    IntegratedSecurity = !UseRemote || UseWindowsIntegratedSecurity
                };
                if (!string.IsNullOrWhiteSpace(DB)) builder.InitialCatalog = DB;
                if (!builder.IntegratedSecurity)
                {
                    builder.UserID = User ?? "";
                    builder.Password = Pq ?? "";
                }
                return builder.ConnectionString;
            }
        }
    }

    /// <summary>A server and its login, as typed for creating a database or kept in a list of saved connections.</summary>
    public class CLASS_SQL_CONNECTION
    {
        public string Database { get; set; }
        public string ServerPath { get; set; }
        public string ServerUser { get; set; }
        public string ServerPq { get; set; }
        public int TimeOut { get; set; }
    }

    /// <summary>Used space of one database, in MB, for the size panel.</summary>
    public class DBSize
    {
        public string dbNature { get; set; }
        public decimal usedSpace { get; set; }
    }
}
