using Common;
using Xunit;

namespace Monitoring.Tests.Common
{
    public class BusinessLogicTests
    {
        [Fact]
        public void IcWithValidChecksumIsAccepted()
        {
            Assert.True(BusinessLogic.IsIC("25596641"));
        }
    }
}
