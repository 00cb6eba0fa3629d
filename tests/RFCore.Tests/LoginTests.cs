using RFCommon;
using Xunit;

namespace RFCore.Tests
{
    // Login compares SHA-256(user name + password) with the stored hash; "remember me" now stores it encrypted, and one remembered before that, kept reversed, is still restored.
    public class LoginTests
    {
        [Fact]
        public void CredentialHashIsLowerCaseHexSha256OfUtf8()
        {
            Assert.Equal("a71b3d9409e593b24ff9dff949eaa1f77ebd236024a8bec5c3c483089a08b17c", ("admin" + "Սեկրետ1").ToSHA256_hash());
        }

        [Fact]
        public void PasswordRememberedReversedIsRestored()
        {
            var stored = "pa55-Ջ".ReverseString();

            Assert.Equal("Ջ-55ap", stored);
            Assert.Equal("pa55-Ջ", UsefulExtensions.ReverseString(stored));
        }
    }
}
