/*
 * Pins the identifier checks of BusinessLogic. An IC must be at most eight digits, not all zeros,
 * after trimming, and ValidateIC left-pads it to eight. An RC needs six digits, an optional slash
 * and then three or four more digits, and ValidateRC removes a slash or a backslash.
 */
using Common;
using Xunit;

namespace Monitoring.Tests.Common
{
    public class BusinessLogicTests
    {
        [Theory]
        [InlineData("25596641", true)]
        [InlineData(" 00001 ", true)]
        [InlineData("000", false)]
        [InlineData("123456789", false)]
        [InlineData("1234a", false)]
        public void IsIcAcceptsUpToEightDigitsNotAllZero(string ic, bool expected)
        {
            Assert.Equal(expected, BusinessLogic.IsIC(ic));
        }

        [Fact]
        public void ValidateIcTrimsAndPadsToEightDigits()
        {
            Assert.Equal("00001231", BusinessLogic.ValidateIC(" 1231 "));
            // Whitespace alone trims to empty and stays empty rather than being padded to eight
            // zeros.
            Assert.Equal("", BusinessLogic.ValidateIC("  "));
        }

        [Theory]
        [InlineData("123456/7890", true)]
        [InlineData("1234567890", true)]
        [InlineData("440101/123", true)]
        [InlineData("12345/6789", false)]
        [InlineData("123456/78901", false)]
        public void IsRcAcceptsSixDigitsOptionalSlashAndThreeOrFour(string rc, bool expected)
        {
            Assert.Equal(expected, BusinessLogic.IsRC(rc));
        }

        [Fact]
        public void ValidateRcDropsSeparators()
        {
            Assert.Equal("1233123123", BusinessLogic.ValidateRC("123312/3123"));
            Assert.Equal("1233123123", BusinessLogic.ValidateRC("123312\\3123"));
        }
    }
}
