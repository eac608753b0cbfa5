/*
 * Checks that matching new insolvency events against the watched subjects stores only the events
 * of watched debtors, tagged with the group of their watch.
 */
using System.IO;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;

namespace Monitoring.Tests.EventsUpdateTests
{
    public class MatchingTests : EventsUpdateTest
    {
        public MatchingTests(MonitoringData data) : base(data) { }

        [Fact]
        public void EventsOfWatchedDebtorsAreStoredWithTheirGroup()
        {
            string results = Monitoring.Databases.Vysledky.Vysledky.Path, subjects = Monitoring.Databases.DataSubjekty.Subjekty.Path;
            // Two events in the data file, one for each case number; only INS 1/2024 belongs to a
            // subject whose IC is watched.
            NewDatabase(Path.Combine(ApplicationFolders.CommonApplicationData.ApplicationData, "DATAFILE001.dat"), Monitoring.Databases.DataUdalosti.TablesDefinition.Udalosti,
                "INSERT INTO DATA (ID, ROWID, SPISZNACKA, TYP) VALUES (1, 10, 'INS 1/2024', 5)",
                "INSERT INTO DATA (ID, ROWID, SPISZNACKA, TYP) VALUES (2, 11, 'INS 2/2024', 5)");
            // Both subjects are active debtors, so the only difference between them is whether
            // their IC appears in SledovaneSubjekty.
            foreach (string sql in new[] {
                "INSERT INTO Subjekty (SPISZNACKA, IC, DRUHROLEVRIZENI, STATE) VALUES ('INS 1/2024', '12345678', 'DLUŽNÍK', 'ACTIVE')",
                "INSERT INTO Subjekty (SPISZNACKA, IC, DRUHROLEVRIZENI, STATE) VALUES ('INS 2/2024', '99999999', 'DLUŽNÍK', 'ACTIVE')" })
                MdbClient.ExecuteNonQuery(sql, subjects, "");
            // The watch list and both result tables are emptied first, so the asserts see only
            // what this call writes.
            DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("DELETE FROM SledovaneSubjekty");
            DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("INSERT INTO SledovaneSubjekty (ID, IC, SKUPINA) VALUES (1, '12345678', 3)");
            MdbClient.ExecuteNonQuery("DELETE FROM VysledkySkupiny", results, "");
            MdbClient.ExecuteNonQuery("DELETE FROM Vysledky", results, "");

            Call("FindNewInsolvencyEvents");

            // Expected: ROWID 10 with its case number, group 3 taken from the watch, and a
            // found-events count of 1; the event of IC 99999999 is left out.
            Assert.Equal("10 INS 1/2024", Query("SELECT ROWID, SPISZNACKA FROM Vysledky", results));
            Assert.Equal("3", Query("SELECT ID_SKUPINA FROM VysledkySkupiny", results));
            Assert.Equal(1, EventsUpdate.CountOfFoundEventsNewInsolvencyMIR);
        }
    }
}
