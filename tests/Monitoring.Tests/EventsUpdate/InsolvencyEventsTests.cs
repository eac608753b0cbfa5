/*
 * Checks that events downloaded from the server are added to DATAFILE001.dat, continuing after the
 * highest ROWID already stored.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;

namespace Monitoring.Tests.EventsUpdateTests
{
    public class InsolvencyEventsTests : EventsUpdateTest
    {
        public InsolvencyEventsTests(MonitoringData data) : base(data) { }

        static string DataFolder => ApplicationFolders.CommonApplicationData.ApplicationData;

        [Fact]
        public void NewEventsAreAppendedFromTheLastRowId()
        {
            ServerFile(data, "events.json", Events(Event(10, "INS 1/2024", 5), Event(11, "INS 2/2024", 6)));
            Call("DownloadInsolvencyEvents");
            // The second listing repeats ROWIDs 10 and 11 and adds 12; the asserts expect exactly
            // 10, 11, 12, so the repeated rows are not stored twice.
            ServerFile(data, "events.json", Events(Event(10, "INS 1/2024", 5), Event(11, "INS 2/2024", 6), Event(12, "INS 3/2024", 185)));
            Call("DownloadInsolvencyEvents");

            string file = Path.Combine(DataFolder, "DATAFILE001.dat");
            DataTable rows = (DataTable)MdbClient.Execute("SELECT ROWID, SPISZNACKA, VEDLDOKUMENT FROM DATA ORDER BY ROWID", file, "").Result;
            Assert.Equal(new[] { 10, 11, 12 }, rows.Rows.Cast<DataRow>().Select(r => System.Convert.ToInt32(r["ROWID"])));
            Assert.Equal("INS 3/2024", rows.Rows[2]["SPISZNACKA"]);
            // Event writes VEDLDOKUMENT as the string "True", which the stored row holds as 1.
            Assert.Equal(1, System.Convert.ToInt32(rows.Rows[0]["VEDLDOKUMENT"]));
        }
    }
}
