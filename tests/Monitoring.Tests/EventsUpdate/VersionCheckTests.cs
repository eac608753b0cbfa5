/*
 * Checks that a version on the server above the running one raises NewVersionAvailable with the
 * name of the update's file.
 */
using Monitoring.SoftwareUpdate;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;

namespace Monitoring.Tests.EventsUpdateTests
{
    public class VersionCheckTests : EventsUpdateTest
    {
        public VersionCheckTests(MonitoringData data) : base(data) { }

        [Fact]
        public void ANewerVersionOnTheServerIsAnnounced()
        {
            ServerFile(data, "version.json", "{\"version\": \"99.0.0.0\", \"file\": \"Monitoring-99.zip\"}");
            ServerFile(data, "files/Monitoring-99.zip", "zip");
            string announced = null;
            SUpdate.NewVersionAvailableDelegate handler = file => announced = file;
            // The handler is removed in finally, so later tests do not receive this announcement.
            SUpdate.NewVersionAvailable += handler;
            try { SUpdate.CheckNewVersion(false); }
            finally { SUpdate.NewVersionAvailable -= handler; }
            Assert.Equal("Monitoring-99.zip", announced);
        }
    }
}
