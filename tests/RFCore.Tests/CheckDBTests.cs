using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using RFCommon;
using Xunit;

namespace RFCore.Tests
{
    // Every statement that creates or upgrades <DB>, <DB>_IM and <DB>_LOGS is valid T-SQL.
    public class CheckDBTests
    {
        [Fact]
        public void EveryStatementParses()
        {
            var parser = new TSql160Parser(true);
            foreach (var (sql, _) in CheckDB.NewDBStatements("Company]1", "admin", "secret"))
            {
                parser.Parse(new StringReader(sql), out var errors);
                Assert.True(errors.Count == 0, sql + "\n" + string.Join("\n", errors.Select(e => e.Message)));
            }
        }

        // The reports put IDs 1-5 on the found sheet, 6-8 on found not in place, 9-10 on missing.
        [Theory]
        [InlineData("Found (by device)", 1, 5)]
        [InlineData("Found (other location, by device)", 6, 8)]
        [InlineData("Lost", 9, 10)]
        public void StandardStatusIdIsInItsReportGroup(string name, int first, int last)
        {
            var parameters = CheckDB.NewDBStatements("Company", null, null).Select(s => s.Parameters)
                .Single(p => p.Any(x => x.ParameterName == "@name" && (string)x.Value == name));
            Assert.InRange(System.Convert.ToInt32(parameters.Single(x => x.ParameterName == "@id").Value), first, last);
        }
    }
}
