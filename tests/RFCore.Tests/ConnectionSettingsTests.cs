using System.Data.SqlClient;
using System.Threading.Tasks;
using RFCommon;
using TetrFramework;
using Xunit;

namespace RFCore.Tests
{
    // The connection string every query opens (SqlConnectionSettings, held once as GM.DBSettings).
    public class ConnectionSettingsTests
    {
        [Theory]
        [InlineData(true, "srv,1433", false, "srv,1433", false)]        // remote server, SQL login
        [InlineData(true, "srv", true, "srv", true)]                    // remote server, Windows login
        [InlineData(false, null, false, @"(localdb)\MSSQLLocalDB", true)] // LocalDB preset
        public void ConnectionStringFollowsTheSettings(bool remote, string server, bool windowsLogin, string dataSource, bool integrated)
        {
            var settings = new SqlConnectionSettings(remote) { Server = server, DB = "RFCORE", User = "sa", Pq = "p;w", UseWindowsIntegratedSecurity = windowsLogin };

            var built = new SqlConnectionStringBuilder(settings.ConnString);

            Assert.Equal((dataSource, "RFCORE", integrated), (built.DataSource, built.InitialCatalog, built.IntegratedSecurity));
            Assert.Equal(integrated ? "" : "p;w", built.Password);
        }

        [Fact]
        public void ProgramAndFrameworkShareOneConnectionHolder()
        {
            var settings = new SqlConnectionSettings(true) { Server = "srv", DB = "A" };
            GM.DBSettings = settings;
            GM._DB_ = "B";

            Assert.Same(settings, TetrServerActions.sqlsett);
            Assert.Contains("Initial Catalog=B", TetrServerActions.sqlsett.ConnString);
        }

        // A connection that fails to open with an error other than a SQL Server one (Mono has no LocalDB) ends the
        // query with null; it used to retry forever.
        [Fact]
        public void QueryOnAConnectionThatCannotOpenGivesUpWithNull()
        {
            GM.DBSettings = new SqlConnectionSettings(false) { DB = "RFCORE" };

            var select = Task.Run(() => Actions.PopulateSELECT("SELECT 1"));
            var scalar = Task.Run(() => Actions.PopulateSCALAR("SELECT 1"));

            Assert.True(Task.WaitAll(new Task[] { select, scalar }, 30000));
            Assert.Null(select.Result);
            Assert.Null(scalar.Result);
        }
    }
}
