/*
 * Checks that ConvertFromAnsiToArmUnicode swaps the mapped legacy codes for Armenian letters,
 * leaves every other character as it is, and gives null, not an empty string, for null or empty
 * input.
 */
using RFCommon;
using Xunit;

namespace RFCore.Tests
{
    // The imported grid's legacy ANSI-Armenian text becomes Unicode.
    public class AnsiToUnicodeTests
    {
        [Fact]
        public void MappedCharactersAreReplacedAndOthersKept()
        {
            string ansi = new string(new[] { (char)178, (char)179, 'A', '1' });
            Assert.Equal("\u0531\u0561A1", ansi.ConvertFromAnsiToArmUnicode());
        }

        [Fact]
        public void NullAndEmptyGiveNull()
        {
            Assert.Null(((string)null).ConvertFromAnsiToArmUnicode());
            Assert.Null("".ConvertFromAnsiToArmUnicode());
        }
    }
}
