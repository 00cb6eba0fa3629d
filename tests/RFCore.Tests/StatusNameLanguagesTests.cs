using System.Linq;
using RFCommon;
using TetrFramework;
using Xunit;

namespace RFCore.Tests
{
    // The status card (and the other master-data cards with multilingual names): the card writes the name list
    // with Tetr_LangXMLlistToStringApp, the loader reads it back with Tetr_XMLToListFromStringApp.
    public class StatusNameLanguagesTests
    {
        [Fact]
        public void SavedNamesComeBackPerLanguage()
        {
            var edited = new InventoryStatus();
            Assert.Equal(new[] { "[EN]", "[RU]", "[AM]" }, edited.StatusNameXML.Select(x => x.LangCodeXX));
            edited.StatusNameXML[0].Translated = "Found";
            edited.StatusNameXML[2].Translated = "Գտնված <1>";

            var loaded = new InventoryStatus { StatusNameXML = edited.StatusNameXML.Tetr_LangXMLlistToStringApp().Tetr_XMLToListFromStringApp() };

            Assert.Equal(new[] { "Found", "", "Գտնված <1>" }, loaded.StatusNameXML.Select(x => x.Translated));
            GM.Lang = "AM";
            Assert.Equal("Գտնված <1>", loaded.StatusNameTranslated);
        }

        [Fact]
        public void UnreadableStoredTextGivesEmptyNames()
        {
            foreach (var stored in new[] { "<R><EN>Found</R>", null })
                Assert.Equal(new[] { "", "", "" }, stored.Tetr_XMLToListFromStringApp().Select(x => x.Translated));
        }
    }
}
