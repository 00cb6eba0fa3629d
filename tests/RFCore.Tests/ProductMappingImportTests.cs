/*
 * Writes a small four-row sheet to xlsx through TestSupport.Xlsx and reads it back with
 * myXL_EPPlus.GetDataTableFromExcel, varying the header row number and the footer row count.
 */
using System.Data;
using System.Linq;
using RFCommon;
using Xunit;

namespace RFCore.Tests
{
    // Mapping-based product import reads the sheet with the mapping's header row number and
    // footer row count (myXL_EPPlus.GetDataTableFromExcel).
    public class ProductMappingImportTests
    {
        static readonly object[][] Sheet =
        {
            new object[] { "Code", "Name" },
            new object[] { "P1", "Pen" },
            new object[] { "P2", "Ink" },
            new object[] { "Total", 2 },
        };

        [Fact]
        public void HeaderRowNamesColumnsAndFooterRowsAreLeftOut()
        {
            // Header row 1 with one footer row: row 1 names the columns and the Total row is
            // dropped, which leaves P1 and P2.
            var table = myXL_EPPlus.GetDataTableFromExcel(TestSupport.Xlsx(Sheet), 1, 1);

            Assert.Equal(new[] { "Code", "Name" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "P1", "P2" }, table.AsEnumerable().Select(r => r.Field<string>("Code")));
            Assert.Equal("Ink", table.Rows[1]["Name"]);
        }

        [Fact]
        public void HeaderRowZeroReadsEveryRowUnderColumnNumbers()
        {
            // With header row 0 there is no header, so columns are named by number (the second is
            // Column 2) and all four rows, the header text included, become data.
            var table = myXL_EPPlus.GetDataTableFromExcel(TestSupport.Xlsx(Sheet), 0, 0);

            Assert.Equal("Column 2", table.Columns[1].ColumnName);
            Assert.Equal(4, table.Rows.Count);
            Assert.Equal("Code", table.Rows[0][0]);
        }

        [Fact]
        public void UnreadableFileGivesOneErrorRow()
        {
            // A path that cannot be opened gives a table with one column named error and one row,
            // not an exception.
            var table = myXL_EPPlus.GetDataTableFromExcel("/nonexistent/products.xlsx", 1, 0);

            Assert.Equal("error", table.Columns.Cast<DataColumn>().Single().ColumnName);
            Assert.Single(table.Rows);
        }
    }
}
