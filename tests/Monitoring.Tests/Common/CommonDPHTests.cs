/*
 * Pins the DIČ and bank-account rules of CommonDPH. A DIČ needs the CZ prefix in either case and
 * enough digits, not all zeros, and ValidateDIC upper-cases or adds the prefix and left-pads to
 * eight digits. An account is an optional prefix of up to six digits and a number of up to ten,
 * not all zeros. The Validate methods pad each part with zeros, and a bank code is padded to four
 * digits. IsUcet also accepts a CZ IBAN, written with or without spaces.
 */
using Xunit;

namespace Monitoring.Tests.Common
{
    public class CommonDPHTests
    {
        [Theory]
        [InlineData("CZ12234449", true)]
        [InlineData("cz1223444999", true)]
        [InlineData("CZ12234", false)]
        [InlineData("CZ00000000", false)]
        [InlineData("12234449", false)]
        public void IsDic(string dic, bool expected)
        {
            Assert.Equal(expected, CommonDPH.IsDIC(dic));
        }

        [Fact]
        public void ValidateDicNormalisesPrefixAndPads()
        {
            Assert.Equal("CZ00001234", CommonDPH.ValidateDIC("cz1234"));
            Assert.Equal("CZ12234449", CommonDPH.ValidateDIC("12234449"));
            Assert.Equal("", CommonDPH.ValidateDIC(""));
        }

        [Fact]
        public void ValidateCisloPadsPrefixAndNumberAndDropsBadPrefix()
        {
            // The prefix is padded to six digits and the number to ten, joined by a dash.
            Assert.Equal("000012-0000000345", CommonDPH.ValidateCislo("12-345"));
            // A zero prefix is dropped, leaving only the ten-digit number.
            Assert.Equal("0000000123", CommonDPH.ValidateCislo("0-123"));
            Assert.Equal("0000000345", CommonDPH.ValidateCislo("345"));
            Assert.Equal("000001", CommonDPH.ValidatePredcisli("1"));
            Assert.Equal("0800", CommonDPH.ValidateKodBanky("800"));
        }

        [Theory]
        [InlineData("723223", true)]
        [InlineData("000000-21", true)]
        [InlineData("000000", false)]
        [InlineData("0-0", false)]
        [InlineData("12345678901", false)]
        public void IsCislo(string cislo, bool expected)
        {
            Assert.Equal(expected, CommonDPH.IsCislo(cislo));
        }

        [Fact]
        public void PrefixAndBankCodeRules()
        {
            Assert.True(CommonDPH.HasPredcisli("132-123"));
            Assert.False(CommonDPH.HasPredcisli("723223"));
            Assert.True(CommonDPH.IsPredcisli("723223"));
            Assert.False(CommonDPH.IsPredcisli("1234567"));
            Assert.True(CommonDPH.IsKodBanky("100"));
            Assert.False(CommonDPH.IsKodBanky("0"));
            Assert.False(CommonDPH.IsKodBanky("12345"));
        }

        [Theory]
        [InlineData("0001231/2312", true)]
        [InlineData("19-2000145399/0800", true)]
        [InlineData("CZ65 0800 0000 1920 0014 5399", true)]
        [InlineData("CZ121223", false)]
        [InlineData("1234567-1/0800", false)]
        public void IsUcetTakesDomesticAccountOrIban(string ucet, bool expected)
        {
            Assert.Equal(expected, CommonDPH.IsUcet(ucet));
        }

        [Fact]
        public void IbanAndAccountWithoutPrefixSeparator()
        {
            Assert.True(CommonDPH.IsIBAN("cz6508000000192000145399"));
            Assert.False(CommonDPH.IsIBAN("CZ7626342"));
            // All-zero digits make an IBAN invalid even when its length is right.
            Assert.False(CommonDPH.IsIBAN("CZ00 0000 0000 0000 0000 0000"));
            // Without a dash, ten digits before the slash are accepted and seven are not.
            Assert.True(CommonDPH.IsUcetBezOddelovacePredcisli("0000001231/2312"));
            Assert.False(CommonDPH.IsUcetBezOddelovacePredcisli("0001231/2312"));
        }
    }
}
