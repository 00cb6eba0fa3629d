/*
 * Tests the simple Excel inventory import. TestSupport.Xlsx writes each sheet to a temporary xlsx
 * file, and the path extension ToExcelToDataTableByEPPlus reads it into a DataTable, with or
 * without a header row. ExcelSimpleIntegration then picks mapped fields by 1-based column and
 * decides whether a row is imported. ApiObjectsIntegration maps an uploaded twelve-column table.
 * Tests that look at toasts first install a fresh model with NewModelCollectingToasts, because the
 * reader reports an unreadable file as a toast on that model.
 */
using System;
using System.Linq;
using RFCommon;
using RFCommon.ApiConnectors;
using TetrFramework;
using Xunit;

namespace RFCore.Tests
{
    // Simple Excel inventory import — the sheet reader (UsefulExtensions) and the
    // per-row rules of ExcelSimpleIntegration that map the read table.
    public class ExcelImportTests
    {
        [Fact]
        public void HeaderRowNamesColumnsAndIsNotData()
        {
            TestSupport.NewModelCollectingToasts();
            var path = TestSupport.Xlsx(new object[] { "Inv", "Name", "Name" }, new object[] { "A1", " Chair ", null }, new object[] { "A2", "Table", 12 });

            var table = path.ToExcelToDataTableByEPPlus(true);

            // The second "Name" header sits in the third column and comes back as "Name_3", so
            // column names stay unique.
            Assert.Equal(new[] { "Inv", "Name", "Name_3" }, table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("A1", table.Rows[0][0]);
            // A blank cell is read as DBNull, not as an empty string.
            Assert.Equal(DBNull.Value, table.Rows[0][2]);
            // The number 12 comes back as the string "12", so every cell is read as text.
            Assert.Equal("12", table.Rows[1][2]);
        }

        [Fact]
        public void WithoutHeaderTheFirstRowIsData()
        {
            var path = TestSupport.Xlsx(new object[] { "A1", "Chair" }, new object[] { "A2", "Table" });

            var table = path.ToExcelToDataTableByEPPlus(false);

            // Without a header row, the first column gets the generated name "Column 1".
            Assert.Equal("Column 1", table.Columns[0].ColumnName);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("A1", table.Rows[0][0]);
        }

        [Fact]
        public void EmptySheetGivesEmptyTableAndUnreadableFileGivesNullWithRedToast()
        {
            var toasts = TestSupport.NewModelCollectingToasts();

            // A workbook whose sheet has no cells still gives a table, with no columns. A missing
            // file gives null and a red toast.
            Assert.Empty(TestSupport.Xlsx().ToExcelToDataTableByEPPlus(true).Columns);
            Assert.Null("/nonexistent/inventory.xlsx".ToExcelToDataTableByEPPlus(true));
            Assert.Equal(ColorEnum.Red, toasts.Last().Color);

            GM.gm = null;   // no model to toast on: still null, not an exception
            Assert.Null("/nonexistent/inventory.xlsx".ToExcelToDataTableByEPPlus(true));
        }

        [Theory]
        [InlineData(2, "Chair")]   // 1-based column, trimmed
        [InlineData(1, "A1")]      // the first column
        [InlineData(0, null)]      // column not mapped
        [InlineData(9, null)]      // column past the end of the row
        [InlineData(3, null)]      // empty cell
        public void MappedFieldIsReadFromTheSheetRow(int humanColumn, string expected)
        {
            // The name cell has spaces around it and the zone cell is empty. The theory cases use
            // both.
            var path = TestSupport.Xlsx(new object[] { "Inv", "Name", "Zone" }, new object[] { "A1", " Chair ", null });
            var row = path.ToExcelToDataTableByEPPlus(true).Rows[0];

            Assert.Equal(expected, new ExcelSimpleIntegration().GetValueFromField(humanColumn, row));
        }

        [Fact]
        public void UploadedLayoutGivesTagPriceAndRowNumber()
        {
            // The upload's table: inventory, category, product, zone and responsible columns, tag, price, then IDRow.
            var table = new System.Data.DataTable();
            // Columns c0 to c11: tag is index 9, price is index 10 and IDRow is index 11, read as
            // 12m and 1.
            for (int i = 0; i < 12; i++) table.Columns.Add("c" + i);
            table.Rows.Add("A1", "C1", "Chairs", "P1", "Chair", "Z1", "Hall", "R1", "Ann", "E200", "12", "1");
            var import = new ApiObjectsIntegration();

            import.FillImportedRowsFromDataTable(table);

            Assert.Equal("E200", import.Rows[0].TagsExternal);
            Assert.Equal(12m, import.Rows[0].PriceBalanceExternal);
            Assert.Equal(1, import.Rows[0].IDRow);
        }

        [Fact]
        public void RowIsImportedOnlyWithAnInventoryNumberOrName()
        {
            // Row 1 has only an inventory number. Row 2 has a blank inventory number and an empty
            // name in the fifth column. Row 3 has both values, but it is checked after the fifth
            // column is removed.
            var path = TestSupport.Xlsx(new object[] { "A1", null, null, null, null }, new object[] { " ", null, null, null, "" },
                new object[] { "B1", "x", null, null, "Desk" });
            var table = path.ToExcelToDataTableByEPPlus(false);
            var import = new ExcelSimpleIntegration();

            Assert.True(import.DataRowDeservesToImport(table.Rows[0]));
            Assert.False(import.DataRowDeservesToImport(table.Rows[1]));
            table.Columns.RemoveAt(4);
            Assert.False(import.DataRowDeservesToImport(table.Rows[2])); // fewer than five columns
        }
    }
}
