using System;
using RFCommon;
using TetrFramework;
using Xunit;

namespace RFCore.Tests
{
    // Campaign card save/history: a snapshot is taken on load (DeepCopyReflection) and the saved
    // change log lists what differs from it (GetDifferenceOfClassInstances). The object card
    // does the same with IndividualObject, which needs WPF.
    public class CampaignChangeLogTests
    {
        [Fact]
        public void SnapshotIsIndependentAndOnlyEditedValuesAreLogged()
        {
            var campaign = new Campaign { ID = 4, CampaignName = "Spring", StartDate = new DateTime(2024, 3, 1) };
            var snapshot = campaign.DeepCopyReflection();

            campaign.CampaignName = "Spring 2024";
            campaign.EndDate = new DateTime(2024, 5, 31);
            var differences = ClassComparer.GetDifferenceOfClassInstances(snapshot, campaign);

            Assert.Equal("Spring", snapshot.CampaignName);
            Assert.Equal(2, differences.Count);
            Assert.Equal(("Spring", "Spring 2024"), ((object, object))differences["CampaignName"]);
            Assert.Equal((null, new DateTime(2024, 5, 31)), ((object, object))differences["EndDate"]);
        }

        [Fact]
        public void UnchangedCopyHasNoDifferences()
        {
            var campaign = new Campaign { ID = 4, CampaignName = "Spring", IDParent = 1 };

            Assert.Empty(ClassComparer.GetDifferenceOfClassInstances(campaign.DeepCopyReflection(), campaign));
        }

        // Both campaign cards save through CardSave, which refuses a campaign without a name before any SQL.
        [Fact]
        public async System.Threading.Tasks.Task CampaignWithoutNameIsNotSaved()
        {
            var toasts = TestSupport.NewModelCollectingToasts();
            GM.gm.__CURRENT_CAMPAIGN = new Campaign { CampaignName = "" };

            Assert.False(await CardSave.SaveCampaign(null));
            Assert.Equal("C_NAME_CANNOT_BE_EMPTY", Assert.Single(toasts).MessageResource);
        }

        [Fact]
        public async System.Threading.Tasks.Task CampaignWhoseInsertFailsIsNotSaved()
        {
            var toasts = TestSupport.NewModelCollectingToasts();
            GM.DBSettings = new SqlConnectionSettings(false) { DB = "RFCORE" }; // LocalDB, which Mono cannot open
            GM.gm.__CAMPAIGNS = new System.Collections.ObjectModel.ObservableCollection<Campaign>();
            GM.gm.__CURRENT_CAMPAIGN = new Campaign { CampaignName = "Spring" };

            Assert.False(await CardSave.SaveCampaign(null));
            Assert.Equal(0, GM.gm.__CURRENT_CAMPAIGN.ID);
            Assert.Empty(GM.gm.__CAMPAIGNS);
            Assert.Equal("C_NOT_SAVED", Assert.Single(toasts).MessageResource);
        }
    }
}
