/*
 * Feeds a fixed ArmSoft JSON reply through ArmSoftIntegration.GetRawInventoryTableAndMap and
 * checks the raw rows it builds: how fields map, which placeholder codes fill blanks, what the
 * active-only filter drops, and how bad or empty replies are reported. Each test first installs a
 * fresh model with TestSupport.NewModelCollectingToasts, whose returned list lets the test count
 * and read the toasts raised. Where a test needs the rows of an earlier call, it reuses one
 * integration instance for both calls.
 */
using System.Linq;
using System.Threading.Tasks;
using RFCommon;
using RFCommon.ApiConnectors;
using TetrFramework;
using Xunit;

namespace RFCore.Tests
{
    // The ArmSoft fixed-asset list (JSON body of the HTTP reply) becomes raw rows for ProcessRawData.
    public class ArmSoftImportTests
    {
        /// <summary>
        /// Three assets: the first fills every field, including a card number with an apostrophe
        /// and a blank Locate; the second and third carry only a number, a name and a state, one
        /// written off in English and one with an Armenian state that the active-only filter leaves
        /// out.
        /// </summary>
        const string Body = @"{ ""fetchID"": ""f1"", ""totalrows"": 3, ""rows"": [
            { ""FACard"": ""C'1"", ""FANum"": ""INV-1"", ""Name"": ""Desk"", ""FAUniGrp"": ""Furniture"", ""FAType"": ""01"",
              ""Locate"": """", ""LocName"": ""Room 5"", ""MatResp"": ""R7"", ""MatRespName"": ""Ann"", ""FAState"": ""In use"",
              ""FALabel"": ""E200001"", ""Arhiv"": true, ""RelYear"": 2019, ""SerialNumber"": ""SN9"" },
            { ""FANum"": ""INV-2"", ""Name"": ""Chair"", ""FAState"": ""Writen-off"" },
            { ""FANum"": ""INV-3"", ""Name"": ""Lamp"", ""FAState"": ""Չի շահագործվում"" } ] }";

        [Fact]
        public async Task EveryAssetBecomesARowWithPlaceholdersForBlankCodes()
        {
            TestSupport.NewModelCollectingToasts();
            var rows = await new ArmSoftIntegration().GetRawInventoryTableAndMap(Body);

            Assert.Equal(new[] { "INV-1", "INV-2", "INV-3" }, rows.Select(r => r.IDInventory));
            var desk = rows[0];
            // The apostrophe in FACard comes back as a backtick, so C'1 becomes C`1.
            Assert.Equal(("C`1", "Desk", "Furniture", "01"), (desk.IDObjectExternal, desk.ObjectName, desk.CategoryName, desk.IDCategoryExternal));
            // A blank Locate gives the placeholder -no zone id-, just as the missing FACard of
            // INV-2 gives -no object id- further down.
            Assert.Equal(("-no zone id-", "Room 5", "R7", "Ann"), (desk.IDZoneExternal, desk.ZoneName, desk.IDResponsibleExternal, desk.ResponsibleName));
            // FALabel lands in TagsExternal, SerialNumber in SerialNumberExternal and Arhiv in
            // Active.
            Assert.Equal(("In use", "E200001", "SN9", 2019, true), (desk.LifeCycle, desk.TagsExternal, desk.SerialNumberExternal, desk.RelYear, desk.Active));
            Assert.Equal("-no object id-", rows[1].IDObjectExternal);
        }

        [Fact]
        public async Task OnlyActiveLeavesOutWrittenOffAndNotInUseAssets()
        {
            TestSupport.NewModelCollectingToasts();
            var rows = await new ArmSoftIntegration { ImportOnlyActive = true }.GetRawInventoryTableAndMap(Body);

            // Only INV-1, which is In use, remains; INV-2 (Writen-off) and INV-3 (the Armenian
            // state) are dropped.
            Assert.Equal("INV-1", rows.Single().IDInventory);
            // An asset with no state at all is kept.
            var stateless = await new ArmSoftIntegration { ImportOnlyActive = true }.GetRawInventoryTableAndMap(@"{ ""rows"": [ { ""FANum"": ""INV-4"", ""Name"": ""Shelf"" } ] }");
            Assert.Equal("INV-4", stateless.Single().IDInventory);
        }

        [Fact]
        public async Task MalformedBodyGivesNoRowsAndARedToast()
        {
            var toasts = TestSupport.NewModelCollectingToasts();
            var integration = new ArmSoftIntegration();
            // A good call runs first, and it raises no toast, since the test below expects exactly
            // one toast in all.
            await integration.GetRawInventoryTableAndMap(Body);

            // Truncated JSON gives an empty list rather than the rows of the earlier call,
            // together with one red toast whose message starts with the code ERRDES1.
            Assert.Empty(await integration.GetRawInventoryTableAndMap("{ \"rows\": [ {"));
            Assert.Equal((ColorEnum.Red, "ERRDES1"), (toasts.Single().Color, toasts.Single().Message.Substring(0, 7)));
        }

        [Fact]
        public async Task EmptyResponseKeepsThePreviousRowsAndWarns()
        {
            var toasts = TestSupport.NewModelCollectingToasts();
            var integration = new ArmSoftIntegration();
            var first = await integration.GetRawInventoryTableAndMap(Body);

            // A null reply hands back the very list object of the previous call, as Assert.Same
            // checks, and its single toast starts with ERRDES2.
            Assert.Same(first, await integration.GetRawInventoryTableAndMap(null));
            Assert.StartsWith("ERRDES2", toasts.Single().Message);
        }

        /// <summary>
        /// State texts are matched exactly: each English or Armenian text maps to its LifeCycle,
        /// while the lower-case in use is not recognised and falls to MissingRecentLists.
        /// </summary>
        [Theory]
        [InlineData("Դուրս գրված", LifeCycle.WriteOff)]
        [InlineData("Writen-off", LifeCycle.WriteOff)]
        [InlineData("Շահագործվող", LifeCycle.Using)]
        [InlineData("In use", LifeCycle.Using)]
        [InlineData("Շահագ.չհանձնված", LifeCycle.New)]
        [InlineData("Not placed in operation", LifeCycle.New)]
        [InlineData("in use", LifeCycle.MissingRecentLists)]
        public void AssetStateTextGivesTheLifeCycle(string state, LifeCycle expected)
        {
            Assert.Equal(expected, new ArmSoftIntegration().GetIDLifeCycleFromString(state));
        }
    }
}
