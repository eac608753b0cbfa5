/*
 * Checks the ZP part of the update: the debtor list from zp.json is stored in the DataZP database,
 * and each watched IC gets a result row with its status.
 */
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;

namespace Monitoring.Tests.EventsUpdateTests
{
    public class ZPTests : EventsUpdateTest
    {
        public ZPTests(MonitoringData data) : base(data) { }

        /// <summary>
        /// Builds one debtor as the server lists it; only the id, the IC and the status vary, and
        /// the other fields are fixed.
        /// </summary>
        static string Debtor(int id, string ic, string status) =>
            "{\"ID\": " + id + ", \"IC\": \"" + ic + "\", \"NAZEV\": \"Firma " + ic + "\", \"ADRESA\": \"Praha\", \"DLUH\": 1000, " +
            "\"ZP_TYP\": \"VZP\", \"STATUS\": \"" + status + "\", \"STATUS_TEXT\": \"dlužník\"}";

        [Fact]
        public void DebtorListIsUpdatedAndWatchedDebtorsAreFound()
        {
            DBMonitoring.SledovaneSubjektyZP.ExecuteNonQuery("INSERT INTO SledovaneSubjektyZP (ID, IC, SKUPINA) VALUES (1, '12345678', 1)");
            DBMonitoring.SledovaneSubjektyZP.ExecuteNonQuery("INSERT INTO SledovaneSubjektyZP (ID, IC, SKUPINA) VALUES (2, '87654321', 1)");
            ServerFile(data, "zp.json", "[" + Debtor(101, "12345678", "ACTIVE") + "," + Debtor(102, "11111111", "ACTIVE") + "]");
            Call("RunZPPart");
            // The second list adds debtor 103; after the second run all three ROWIDs are stored
            // once each.
            ServerFile(data, "zp.json", "[" + Debtor(101, "12345678", "ACTIVE") + "," + Debtor(102, "11111111", "ACTIVE") + "," + Debtor(103, "22222222", "ACTIVE") + "]");

            Call("RunZPPart");

            Assert.Equal("101 12345678;102 11111111;103 22222222", Query("SELECT ROWID, IC FROM DATA ORDER BY ROWID", Monitoring.Databases.DataZP.DataZP.Path));
            // 12345678 is on the list and comes out ACTIVE; 87654321 is watched but missing from
            // the list, so it comes out NOTDEBTOR.
            Assert.Equal("12345678 ACTIVE;87654321 NOTDEBTOR", Query("SELECT IC, STATUS FROM VysledkyZP ORDER BY IC", Monitoring.Databases.VysledkyZP.VysledkyZP.Path));
        }
    }
}
