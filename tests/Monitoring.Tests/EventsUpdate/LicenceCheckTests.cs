/*
 * Checks that a full events update stops at the licence check when the authorisation is refused
 * and a user is registered, leaving no data files and no stats file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;

namespace Monitoring.Tests.EventsUpdateTests
{
    public class LicenceCheckTests : EventsUpdateTest
    {
        public LicenceCheckTests(MonitoringData data) : base(data) { }

        [Fact]
        public void TheUpdateStopsAtTheLicenceCheck()
        {
            // Takes back the authorisation that Prepare granted, so the run reaches the licence
            // check and is refused.
            syleLinServer.AuthorizedUntil = DateTime.MinValue;
            MdbClient.ExecuteNonQuery("UPDATE Registration SET UserName = 'tester'", Monitoring.Databases.Config.Config.Path, "");
            ServerFile(data, "events.json", Events(Event(10, "INS 1/2024", 5)));

            // The update runs on a thread held in a private static field; the test joins that
            // thread for up to one minute before it checks anything.
            EventsUpdate.RunEventsUpdate(Module.ModuleType.IR);
            ((Thread)typeof(EventsUpdate).GetField("EventsUpdateThread", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Join(TimeSpan.FromMinutes(1));

            Assert.True(Registration.HasUser);
            Assert.False(Licences.MirLicence);
            Assert.Empty(Directory.GetFiles(ApplicationFolders.CommonApplicationData.ApplicationData, "DATAFILE*.dat"));
            Assert.False(File.Exists(Path.Combine(data.ServerData, "stats.txt")));
        }
    }
}
