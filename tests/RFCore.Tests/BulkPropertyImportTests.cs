using System.Data;
using System.Linq;
using System.Threading;
using RFCommon;
using Xunit;

namespace RFCore.Tests
{
    // Bulk property update from a 2/3-column sheet (RegistraObjectProperties). The sheet is
    // read by the Excel sheet reader; the other save paths need Zone/Responsible/IndividualObject (WPF).
    public class BulkPropertyImportTests
    {
        [Fact]
        public void PriceUpdateRefusesASheetWithoutExactlyTwoColumns()
        {
            var toasts = TestSupport.NewModelCollectingToasts();
            var properties = GM.gm.__RegistraObjectProperties;
            properties.SelectedProperty = properties.RegistraObjectPropertiesCollection.First(p => p.Name == "Price Initial");
            properties.RegistraObjectCrudOperationType = RegistraObjectCrudOperationType.OverwriteAll;
            properties.Imported2ColumnTable = new DataTable { Columns = { "Inv", "Price", "Extra" } };
            properties.Imported2ColumnTable.Rows.Add("A1", "10", "x");

            properties.SaveImported2ColumnTableToSqlCommand.Execute(null);

            Assert.True(SpinWait.SpinUntil(() => { lock (toasts) return toasts.Count > 0; }, 5000));
            Assert.Equal("Excel must have 2 columns", toasts.Single().Message);
        }
    }
}
