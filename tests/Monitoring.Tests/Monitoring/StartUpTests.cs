/*
 * Checks the program's start-up against the data folder shared by the Monitoring collection, where
 * the fixture has already run checkFolders and CheckAll once. Each test calls BeforeRun again and
 * reads the databases directly through MdbClient. Snapshot turns every database into text, so the
 * test can compare the state the first CheckAll left with the state after a second run.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Monitoring.Tests.Main
{
    [Collection("Monitoring")]
    public class StartUpTests
    {
        /// <summary>
        /// The fixture is shared by every test of the collection, so rows written here are seen by
        /// the other tests, which run one at a time.
        /// </summary>
        readonly MonitoringData data;
        public StartUpTests(MonitoringData data) { this.data = data; }

        /// <summary>
        /// Only the state is returned, so callers either assert Ok or, in cleanup, ignore it.
        /// </summary>
        static DatabaseResult.StateEnum Execute(string sql, MonitoringDatabasePattern db) => MdbClient.ExecuteNonQuery(sql, db.Path, db.Password).State;
        static object Scalar(string sql, MonitoringDatabasePattern db) => MdbClient.ExecuteScalar(sql, db.Path, db.Password).Result;

        /// <summary>Every table of every database with its columns and its number of rows.</summary>
        static string Snapshot()
        {
            var text = new StringBuilder();
            // The fields are read with GetValue(null), so they must be static and each must hold a
            // MonitoringDatabasePattern; the field name begins each line of text.
            foreach (var field in typeof(MonitoringDatabase).GetFields())
            {
                var db = (MonitoringDatabasePattern)field.GetValue(null);
                // Tables are sorted by name, and each line holds the column definitions and the
                // row count, so an added table, a changed column or a changed row count makes two
                // snapshots differ.
                foreach (var table in new MdbObjectType.MdbDatabaseClass(db.Path, "", db.Password, false).Tables.OrderBy(t => t.Name))
                    text.AppendLine(string.Format("{0}.{1}({2}) {3}", field.Name, table.Name,
                        string.Join(",", table.Columns.Select(c => c.ToStringDefinition())), Scalar("SELECT COUNT(*) FROM [" + table.Name + "]", db)));
            }
            return text.ToString();
        }

        [Fact]
        public void CheckAllMakesTheDatabasesAndASecondRunKeepsThem()
        {
            // FirstCheck holds what CheckAll returned in the fixture's constructor; Ex, if set,
            // becomes the failure message.
            Assert.True(data.FirstCheck, BeforeRun.BeforeRun.Ex?.ToString());
            string root = ApplicationFolders.CommonApplicationData.Root;
            foreach (string folder in new[] { "Backup", "Data", "DataFull", "DataZP", "UserData", "Log", @"UserData\Messages" })
                Assert.True(Directory.Exists(Path.Combine(root, folder)), folder);
            Assert.Equal(15, Directory.GetFiles(root, "*.*", SearchOption.AllDirectories).Count(f => f.EndsWith(".mdb") || f.EndsWith(".dat")));
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Settings", MonitoringDatabase.Config)));
            Assert.Equal("", Registration.UserName);
            Assert.Equal("1", Settings.GetValue("ID"));

            // a row written in its own file is read through the link in another
            Assert.Equal(DatabaseResult.StateEnum.Ok, Execute("INSERT INTO SledovaneSubjekty (ID, IC, NAZEV) VALUES (7, '12345678', 'Alfa')", MonitoringDatabase.SledovaneSubjekty));
            // Vysledky is a different file, so ID 7 can only be found there through the linked
            // table.
            Assert.Equal("Alfa", Scalar("SELECT NAZEV FROM SledovaneSubjekty WHERE ID = 7", MonitoringDatabase.Vysledky));

            // The row with ID 7 stays and counts in both snapshots, so equal text means the second
            // CheckAll changed no schema and no row count.
            string before = Snapshot();
            Assert.True(BeforeRun.BeforeRun.CheckAll(), BeforeRun.BeforeRun.Ex?.ToString());
            Assert.Equal(before, Snapshot());
        }

        [Fact]
        public void ADuplicatedUserIsRepairedInTheSameTable()
        {
            // Both inserts succeed, so the table accepts a duplicated ID before the repair.
            for (int i = 0; i < 2; i++)
                Assert.Equal(DatabaseResult.StateEnum.Ok, Execute("INSERT INTO Uzivatele (ID, NAZEV) VALUES (9, 'Uživatel 9')", MonitoringDatabase.SledovaneSubjekty));
            BeforeRun.BeforeRun.RepairUsers();
            // the schema check of the next start finds the table as it was made
            var db = MonitoringDatabase.SledovaneSubjekty;
            // CheckTable against TablesDefinition confirms that the repaired table still matches
            // its definition.
            Assert.True(new MdbObjectType.MdbDatabaseClass(db.Path, "", db.Password, false).CheckTable(Databases.SledovaneSubjekty.TablesDefinition.Uzivatele));
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Uzivatele WHERE ID = 9", MonitoringDatabase.SledovaneSubjekty)));
            // This removes user 9 so that later tests sharing the database do not see it.
            Execute("DELETE FROM Uzivatele WHERE ID = 9", MonitoringDatabase.SledovaneSubjekty);
        }

        [Fact]
        public void AnEmptyNotesFileAndALicenceWithoutExpiryDoNotStopTheStart()
        {
            string notes = Path.Combine(ApplicationFolders.CommonApplicationData.UserData, "NotesSettings.ini");
            File.WriteAllText(notes, "");
            // The row leaves every other column, including any expiry, unset.
            Assert.Equal(DatabaseResult.StateEnum.Ok, Execute("INSERT INTO Licences (APPLICATION_IDENTIFIER, MAXIMUM_IDENTIFIERS) VALUES ('mdph_lic', 10)", MonitoringDatabase.Config));
            try
            {
                Assert.True(BeforeRun.BeforeRun.CheckAll(), BeforeRun.BeforeRun.Ex?.ToString());
                // CheckAll refilled the empty file, yet no note is loaded from it.
                Assert.NotEqual("", File.ReadAllText(notes).Trim());
                Assert.Empty(Poznamky.notes.MNP);
                Assert.False(Licences.MDPHLicence);
            }
            finally
            {
                // This runs even when an assertion fails, so the shared Config keeps no licence
                // row; it deletes every row in Licences, not only this one.
                Execute("DELETE FROM Licences", MonitoringDatabase.Config);
            }
        }
    }
}
