/*
 * Static helpers run SQL text against SQL Server and turn the results into values the caller can
 * check: a DataTable, a scalar, a bool, or a returned Exception. Most helpers build a fresh
 * connection from GM.DBSettings.ConnString. The TSQL_ helpers that take a CLASS_SQL_CONNECTION
 * build their connection from its fields through TSQL_MakeConnection. The shared flag
 * __login_failed is set by the SELECT helpers when SQL Server rejects the login or database, and
 * later calls to the Populate SELECT and non-query helpers then return at once. Other helpers list
 * and create database backups, split host from port in the server setting, and ping that host.
 */
namespace RFCommon
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Resources;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using TetrFramework;
    using System.Net.NetworkInformation;
    using RFCommon.Properties;

    public class Actions
    {
        /// <summary>
        /// Set to true by PopulateSELECT and PopulateSELECTWithException on SQL errors 18456 or
        /// 4060. Once true, PopulateSELECT, PopulateSELECTWithException, PopulateNonQuery and
        /// PopulateNonQueryWithException return at once without connecting, while the SCALAR and
        /// TSQL_ helpers ignore it. No method here sets it back to false.
        /// </summary>
        public static bool __login_failed = false;

        /// <summary>
        /// Loads a certificate file and adds it to the named store under the machine-wide location,
        /// opening the store read-write for the add and closing it afterwards.
        /// </summary>
        private static void InstallCertificate(string cerFileName, StoreName storeName)
        {
            X509Certificate2 certificate = new X509Certificate2(cerFileName);
            X509Store x509Store = new X509Store(storeName, StoreLocation.LocalMachine);
            x509Store.Open(OpenFlags.ReadWrite);
            x509Store.Add(certificate);
            x509Store.Close();
        }

        /// <summary>
        /// Lists full backups ('D') recorded in msdb for the database named by GM._DB_, newest
        /// first. The known data directory prefix is stripped from each device path, so a file
        /// written by BackupDatabase comes back as just its file name. Quotes in the name are
        /// doubled so it stays one string literal.
        /// </summary>
        public static DataTable GetAvailableBackups()
        {
            return PopulateSELECT(
                $@" SELECT   
msdb.dbo.backupset.backup_start_date,  
              msdb.dbo.backupset.backup_size,  
              REPLACE(msdb.dbo.backupmediafamily.physical_device_name,'/var/opt/mssql/data/','') AS backup_file_name,   
              msdb.dbo.backupset.name AS backupset_name
           FROM 
              msdb.dbo.backupmediafamily  
              INNER JOIN msdb.dbo.backupset ON msdb.dbo.backupmediafamily.media_set_id = msdb.dbo.backupset.media_set_id  
           WHERE 
              msdb..backupset.type = 'D' AND  msdb..backupset.database_name='{GM._DB_?.Replace("'", "''")}'
           ORDER BY  msdb.dbo.backupset.backup_start_date DESC
           ");
        }

        /// <summary>
        /// Backs up GM._DB_ plus the optional suffix to a .bak file in the server's data directory,
        /// named with the database and a timestamp down to the minute. The name is escaped twice:
        /// ']' is doubled for the bracketed identifier and a quote is doubled for the string
        /// literals. Two backups in the same minute target the same file, and WITH FORMAT writes a
        /// new media header, so the later one replaces the earlier.
        /// </summary>
        public static void BackupDatabase(string _SUFFIX = "")
        {
            var dbName = GM._DB_ + _SUFFIX;
            var dbIdent = dbName.Replace("]", "]]");
            var dbLiteral = dbName.Replace("'", "''");
            bool flag = PopulateNonQuery($@"USE [{dbIdent}];

BACKUP DATABASE [{dbIdent}]
TO DISK = '/var/opt/mssql/data/{dbLiteral}_{DateTime.Now.ToString("yyyy-MM-dd-HH-mm")}.bak'
   WITH FORMAT,
      NAME = 'Full Backup of {dbLiteral}';
");
            // PopulateNonQuery returns false on any SQL or other error, and also without trying
            // when __login_failed is set, so each of those cases shows the error box.
            if (flag)
            {
                MessageBox.Show("Backup is ok");
            }
            else
            {
                MessageBox.Show("Error when trying to backup");
            }
        }
        /// <summary>
        /// Runs a non-query on the global connection string and returns null on success or the
        /// caught exception on failure, so callers test the result for null instead of catching.
        /// Failures while opening the connection come back the same way.
        /// </summary>
        public static Exception TSQL_NONQUERY_WITH_EXCEPTION(string qry3)
        {
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection())
                {
                    sqlConnection.ConnectionString = GM.DBSettings.ConnString;
                    sqlConnection.Open();
                    SqlCommand sqlCommand = new SqlCommand(qry3, sqlConnection);
                    sqlCommand.CommandTimeout = 1500;
                    sqlCommand.ExecuteNonQuery();
                }
                return null;
            }
            catch (SqlException ex)
            {
                StackTrace Strc = new StackTrace(ex, fNeedFileInfo: true);
                Strc.GetFrame(index: 0).GetFileLineNumber();
                Console.WriteLine("SQLER5:" + ex.Message + "|" + ex.StackTrace);
                return ex;
            }
            catch (Exception ex2)
            {
                StackTrace Strc = new StackTrace(ex2, fNeedFileInfo: true);
                Strc.GetFrame(index: 0).GetFileLineNumber();
                Console.WriteLine("SQLER6:" + ex2.Message + "|" + ex2.StackTrace);

                return ex2;
            }
        }
        /// <summary>
        /// Runs a non-query on a connection built from connData and reports only success or
        /// failure. If TSQL_MakeConnection could not open or create the connection, the execute
        /// throws, and that lands in the catch as false.
        /// </summary>
        public static bool TSQL_NONQUERY(string qry3, CLASS_SQL_CONNECTION connData)
        {
            try
            {
                using (SqlConnection sqlConnection = TSQL_MakeConnection(connData))
                {
                    SqlCommand sqlCommand = new SqlCommand(qry3, sqlConnection);
                    sqlCommand.CommandTimeout = 1500;
                    sqlCommand.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                _ = new StackTrace();
                Console.WriteLine("SQLER7:" + ex.Message + "|" + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Builds and opens a connection from connData. For any user except "localDBuser", the
        /// connection string carries server, user and password plus idle-connection retry settings
        /// (2 retries, 3 seconds apart). For "localDBuser" it carries only the server.
        /// </summary>
        public static SqlConnection TSQL_MakeConnection(CLASS_SQL_CONNECTION connData)
        {
            try
            {
                SqlCommand sqlCommand = new SqlCommand();
                SqlConnection sqlConnection = new SqlConnection();
                if (connData.ServerUser != "localDBuser")
                {
                    string newValue = "DATA SOURCE=" + connData.ServerPath + "; USER ID=" + connData.ServerUser + "; PASSWORD=" + connData.ServerPq + ";";
                    sqlConnection.ConnectionString = newValue + " ConnectRetryCount=2;ConnectRetryInterval=3;";
                }
                else
                {
                    sqlConnection.ConnectionString = "server=" + connData.ServerPath;
                }
                sqlCommand.Connection = sqlConnection;
                // Open failures are only logged, and the unopened connection is still returned.
                // The caller's command then fails and reports the error.
                try
                {
                    sqlConnection.Open();
                }
                catch (SqlException ex)
                {
                    Console.WriteLine("SQLMakeconn12:" + ex.Message + "|" + ex.StackTrace);
                }
                catch (Exception ex2)
                {
                    Console.WriteLine("SQLMakeconn13:" + ex2.Message + "|" + ex2.StackTrace);
                }
                return sqlConnection;
            }
            catch
            {
                return null;
            }
        }




        /// <summary>
        /// Fills a DataSet table named "Simple" through a connection built from connData and
        /// returns that table. Any failure, including a connection that never opened, yields null
        /// rather than an exception.
        /// </summary>
        public static DataTable TSQL_SELECT(string qrySelect, CLASS_SQL_CONNECTION connData)
        {
            StopOnNoConnection();
            var ds = new DataSet();
            try
            {
                using (var conn = TSQL_MakeConnection(connData))
                {
                    var sqlAdapter = new SqlDataAdapter(qrySelect, conn);
                    sqlAdapter.SelectCommand.CommandTimeout = 1500;
                    sqlAdapter.Fill(ds, "Simple");
                    return ds.Tables[0];
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        private static void StopOnNoConnection()
        {
            var cw = new cw();
        }

        private sealed class cw
        {
            public int kkk;

            internal void xd()
            {
                kkk++;
            }
        }

        /// <summary>
        /// Runs a SELECT on the global connection string and returns the filled table named
        /// "Simple", or null. The loop retries only while the last SQL error was 1205, up to 5
        /// attempts with 200 ms pauses. Example: two deadlocks and then success gives 3 attempts
        /// and the table. Any other SQL error number ends the loop after one attempt and returns
        /// null. A non-SQL exception sets the error number to 0, which also ends the loop.
        /// </summary>
        public static DataTable PopulateSELECT(string qrySelect)
        {
            if (__login_failed) return null;

            StopOnNoConnection();
            var retry = 0;
            var ds = new DataTable();
            ds.TableName = "Simple";
            var sqlErrorNumber = 1205;//deadlock victim
            using (var conserv = new SqlConnection(GM.DBSettings.ConnString))
            {
                if (conserv == null) return null;
                while (sqlErrorNumber == 1205 && retry < 5)
                {
                    try
                    {
                        // The same connection object is reopened on each retry. That works because
                        // the SqlException branch closes it when it was left open.
                        conserv.Open();

                        var sqlAdapter = new SqlDataAdapter(qrySelect, conserv);

                        sqlAdapter.SelectCommand.CommandTimeout = 2000;

                        sqlAdapter.Fill(ds);

                        conserv.Dispose();
                        sqlErrorNumber = 0;
                        GM.Log += " conn ok";
                        return ds;
                    }
                    catch (SqlException exs)
                    {
                        sqlErrorNumber = exs.Number;
                        if (conserv != null && conserv.State == ConnectionState.Open)
                        {
                            conserv.Close();
                        }
                        retry++;
                        Thread.Sleep(200);
                        GM.Log += " err157: " + exs.Message;
                        // 18456 and 4060 are SQL Server's login-failed and cannot-open-database
                        // errors. Recording them in __login_failed stops later calls from retrying
                        // a login that will keep failing.
                        if (exs.Number == 18456 || exs.Number == 4060)
                        {
                            __login_failed = true;
                        }
                        Console.WriteLine("SQLER8:" + exs.Message + "|" + exs.StackTrace);
                    }
                    catch (Exception exs2)
                    {
                        Debugger.Break();
                        GM.Log += " err158: " + exs2.Message;
                        Console.WriteLine("SQLER8:" + exs2.Message + "|" + exs2.StackTrace);
                        sqlErrorNumber = 0;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Same query path as PopulateSELECT, but it hands back the exception as well. Both catch
        /// branches return, so the query runs once and a deadlock is returned as an error instead
        /// of being retried. (null, null) means __login_failed was already set.
        /// </summary>
        public static (DataTable, Exception) PopulateSELECTWithException(string qrySelect)
        {
            if (__login_failed) return (null, null);

            StopOnNoConnection();

            var retry = 0;
            var ds = new DataTable();
            ds.TableName = "Simple";
            var sqlErrorNumber = 1205;//deadlock victim
            using (var conserv = new SqlConnection(GM.DBSettings.ConnString))
            {
                if (conserv == null) return (null, null);
                while (sqlErrorNumber == 1205 && retry < 5)
                {
                    try
                    {
                        conserv.Open();

                        var sqlAdapter = new SqlDataAdapter(qrySelect, conserv);

                        sqlAdapter.SelectCommand.CommandTimeout = 2000;

                        sqlAdapter.Fill(ds);

                        conserv.Dispose();
                        sqlErrorNumber = 0;
                        GM.Log += " conn ok";
                        return (ds, null);
                    }
                    catch (SqlException exs)
                    {
                        sqlErrorNumber = exs.Number;

                        if (conserv != null && conserv.State == ConnectionState.Open)
                        {
                            conserv.Close();
                        }

                        retry++;
                        Thread.Sleep(200);
                        GM.Log += " err157: " + exs.Message;

                        if (exs.Number == 18456 || exs.Number == 4060)
                        {
                            __login_failed = true;
                        }

                        Console.WriteLine("SQLER8:" + exs.Message + "|" + exs.StackTrace);
                        return (null, exs);
                    }
                    catch (Exception exs2)
                    {
                        Debugger.Break();
                        GM.Log += " err158: " + exs2.Message;
                        Console.WriteLine("SQLER8:" + exs2.Message + "|" + exs2.StackTrace);
                        return (null, exs2);
                    }
                }
            }

            return (null, null);
        }

        /// <summary>
        /// Returns an already opened connection on the global connection string. The caller owns it
        /// and must dispose it, and errors from Open reach the caller.
        /// </summary>
        public static SqlConnection MakeConnection()
        {
            var conn = new SqlConnection(GM.DBSettings.ConnString);
            conn.Open();

            return conn;
        }

        /// <summary>
        /// Runs a query and returns the first column of the first row as ExecuteScalar gives it.
        /// Deadlocks (1205) are retried up to 10 times with 200 ms pauses. The method returns null
        /// after the retries run out, after any other SQL error, or after a non-SQL error, which
        /// sets the error number to 0. A null result therefore cannot be told apart from a failure.
        /// </summary>
        public static object PopulateSCALAR(string qrySelect)
        {
            StopOnNoConnection();

            int retry = 0;
            var sqlErrorNumber = 1205;

            using (var conn = new SqlConnection())
            {
                conn.ConnectionString = GM.DBSettings.ConnString;
                while (sqlErrorNumber == 1205 && retry < 10)
                {
                    try
                    {
                        conn.Open();

                        var sqlCommand = new SqlCommand(qrySelect, conn);

                        sqlCommand.CommandTimeout = 1500;

                        var val = sqlCommand.ExecuteScalar();
                        sqlErrorNumber = 0;

                        return val;
                    }
                    catch (SqlException ex)
                    {
                        sqlErrorNumber = ex.Number;

                        if (conn != null && conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }

                        retry++;

                        Thread.Sleep(200);

                        Console.WriteLine("SQLER10:" + ex.Message + "|" + ex.StackTrace);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("SQLER11:" + e.Message + "|" + e.StackTrace);
                        sqlErrorNumber = 0;
                    }


                }

                return null;
            }
        }
        /// <summary>
        /// Returns (null, value) on success or (exception, null) on failure. Because the
        /// SqlException branch returns, no retry happens despite the loop. The final "not saved
        /// exception" result is only reached if the loop body never runs.
        /// </summary>
        public static (Exception, object) PopulateSCALARWithException(string qrySelect)
        {
            StopOnNoConnection();

            var retry = 0;
            var sqlErrorNumber = 1205; //deadlock victim
            object val = null;
            using var conn = new SqlConnection();
            conn.ConnectionString = GM.DBSettings.ConnString;
            while (sqlErrorNumber == 1205 && retry < 10)
            {
                try
                {
                    conn.Open();
                    var sqlCommand = new SqlCommand(qrySelect, conn);
                    sqlCommand.CommandTimeout = 1500;

                    val = sqlCommand.ExecuteScalar();
                    sqlErrorNumber = 0;
                    return (null, val);
                }
                catch (SqlException ex)
                {
                    sqlErrorNumber = ex.Number;

                    if (conn != null && conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }

                    retry++;
                    Thread.Sleep(200);

                    Console.WriteLine("SQLER10:" + ex.Message + "|" + ex.StackTrace);
                    return (ex, null);
                }
                catch (Exception e)
                {
                    Console.WriteLine("SQLER11:" + e.Message + "|" + e.StackTrace);
                    return (e, null);
                }
            }

            return (new Exception("not saved exception"), null);
        }
        /// <summary>
        /// Extrage IP din GM
        /// </summary>
        /// <returns></returns>
        public static string GetIPHost()
        {
            // Cuts any ",port" suffix from the configured server, so "sql01,1433" becomes "sql01".
            // A name containing ".\" (local named instance) becomes "localhost".
            var result = GM.DBSettings.Server;
            if (result.Contains(","))
                result = result.Substring(0, result.IndexOf(","));
            //if erver name is (local) terminal server
            if (result.Contains(".\\"))
                result = "localhost";

            return result;

        }

        /// <summary>
        /// extrage din server ip:port doar ip
        /// </summary>
        /// <returns></returns>
        public static string GetSqlServerIP()
        {
            // Reads Settings.Default.Server instead of GM.DBSettings.Server. The ".\" check runs
            // only when there is no comma, so ".\SQL" becomes "localhost" but ".\SQL,1433" becomes
            // ".\SQL".
            string ip = Settings.Default.Server;
            if (ip.IndexOf(",") == -1)
            {
                if (ip.IndexOf(".\\") != -1)
                {
                    ip = "localhost";
                }
            }
            else
            {
                ip = Settings.Default.Server.Substring(0, Settings.Default.Server.IndexOf(","));
            }
            return ip;
        }

        /// <summary>
        /// Ping un server
        /// </summary>
        /// <returns></returns>
        public static bool PingHost(string nameOrAddress)
        {
            // Empty input counts as unreachable, while local names (".\" or "localhost" in any
            // case) count as reachable without sending a ping.
            if (string.IsNullOrWhiteSpace(nameOrAddress)) return false;

            if (nameOrAddress.Contains(".\\") || nameOrAddress.ToLower().Contains("localhost")) return true;
            bool pingable = false;
            Ping pinger = null;
            nameOrAddress = nameOrAddress.Replace(" ", "");
            if (nameOrAddress.Contains(","))
            {
                nameOrAddress = nameOrAddress.Substring(0, nameOrAddress.IndexOf(","));
            }
            try
            {
                pinger = new Ping();
                // Uses Ping's default timeout. Only PingException is swallowed as false, and other
                // exceptions reach the caller.
                PingReply reply = pinger.Send(nameOrAddress);
                pingable = reply.Status == IPStatus.Success;
            }
            catch (PingException)
            {
                // Discard PingExceptions and return false;
            }
            finally
            {
                if (pinger != null)
                {
                    pinger.Dispose();
                }
            }

            return pingable;
        }

        /// <summary>
        /// With UseRemoteDB off, the database counts as reachable and nothing is pinged. Otherwise
        /// it pings the host from GetIPHost with a 200 ms timeout. A ping error shows a red toast
        /// and returns false.
        /// </summary>
        public static bool PingHost()
        {
            if (Settings.Default.UseRemoteDB)
            {
                bool pingable = false;
                Ping pinger = null;

                try
                {
                    pinger = new Ping();
                    var ip = GetIPHost();
                    PingReply reply = pinger.Send(ip, 200);
                    pingable = reply.Status == IPStatus.Success;
                }
                catch (PingException e)
                {
                    GM.gm.OnToast(new RFAlert { Message = "Cannot ping " + e.Message, Color = ColorEnum.red });
                }
                finally
                {
                    if (pinger != null)
                    {
                        pinger.Dispose();
                    }
                }

                return pingable;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs the blocking PopulateNonQuery on a thread-pool thread and returns its result once
        /// that finishes, so a UI caller is not blocked.
        /// </summary>
        public static async Task<bool> PopulateNonQueryAsync(string qry3)
        {
            var res = false;
            await Task.Run(() =>
            {
                res = PopulateNonQuery(qry3);
                return;
            });

            return res;
        }
        /// <summary>
        /// Executes a non-query on the global connection string and returns true only if it
        /// completed. It returns false when __login_failed is already set, or on any SQL or other
        /// error.
        /// </summary>
        public static bool PopulateNonQuery(string qry3)
        {
            if (__login_failed) return false;
            StopOnNoConnection();

            using (var conn = new SqlConnection())
            {
                conn.ConnectionString = GM.DBSettings.ConnString;
                try
                {
                    conn.Open();

                    var sqlCommand = new SqlCommand(qry3, conn);
                    sqlCommand.CommandTimeout = 1500;

                    sqlCommand.ExecuteNonQuery();
                }
                catch (SqlException e)
                {
                    Debugger.Break();
                    Console.WriteLine("SQLER4:" + e.Message + "|" + e.StackTrace);
                    return false;
                }
                catch (Exception e2)
                {
                    Debugger.Break();
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns null on success or the error on failure. A latched login failure is reported as
        /// a new Exception without connecting.
        /// </summary>
        public static Exception PopulateNonQueryWithException(string qry3)
        {
            if (__login_failed) return new Exception("Syveno Sql error: Login failed");

            StopOnNoConnection();

            using (var conn = new SqlConnection())
            {
                conn.ConnectionString = GM.DBSettings.ConnString;
                try
                {
                    conn.Open();

                    var sqlCommand = new SqlCommand(qry3, conn);
                    sqlCommand.CommandTimeout = 1500;
                    sqlCommand.ExecuteNonQuery();
                }
                catch (SqlException e)
                {
                    Debugger.Break();
                    Console.WriteLine("SQLER4:" + e.Message + "|" + e.StackTrace);
                    return e;
                }
                catch (Exception e2)
                {
                    // An exception whose message says CommandText was not set is dropped and null
                    // is returned, so that case looks the same as success to the caller.
                    if (!e2.Message.Contains("CommandText property has not been initialized"))
                    {
                        Debugger.Break();
                        return e2;
                    }

                    return null;
                }

                return null;
            }
        }
    }
}
