/*
 * Runs SQL against the collection's databases, pumps a shown window's messages until a condition
 * holds, and drives the main window's dialogs against the shared data folder. MainWindowTests
 * imports Execute and ShowAndWaitFor statically. Each test inserts rows with fixed IDs (903, 904,
 * 905, m7), uses a dialog or window, asserts, and deletes those rows in a finally block or at its
 * end. Rows left behind would show up in other tests on the same collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Monitoring.Tests.Main;
using Xunit;

namespace Monitoring.Tests.MainWindow
{
    /// <summary>
    /// The windows and dialogs that the main window opens, made as it makes them, on the
    /// collection's data folder.
    /// </summary>
    [Collection("Monitoring")]
    public class ResultsTests
    {
        readonly MonitoringData data;
        public ResultsTests(MonitoringData data) { this.data = data; }

        /// <summary>
        /// Asserts the state is Ok instead of returning it, so a failed statement stops the test at
        /// the statement itself.
        /// </summary>
        internal static void Execute(string sql, MonitoringDatabasePattern db) => Assert.Equal(DatabaseResult.StateEnum.Ok, MdbClient.ExecuteNonQuery(sql, db.Path, db.Password).State);

        /// <summary>
        /// Shows the window and runs its messages until done holds; a timer closes the message boxes
        /// (modal forms) meanwhile, also those shown while the window loads.
        /// </summary>
        internal static void ShowAndWaitFor(Form window, Func<bool> done)
        {
            // A Windows Forms timer ticks on this thread, so its ticks run only inside the
            // Application.DoEvents calls below.
            using (var close = new Timer { Interval = 200 })
            {
                // Copies the list first, since closing a form removes it from OpenForms while it
                // is being walked.
                close.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != window && f.Modal).ToList()) box.Close(); };
                close.Start();
                window.Show();
                DateTime end = DateTime.Now.AddSeconds(60);
                // Polls every 20 ms for at most 60 seconds; after a timeout done is checked once
                // more by the assert, so a condition that never held fails the test.
                while (!done() && DateTime.Now < end)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
            }
            Assert.True(done());
        }

        [Fact]
        public void QuickCheckFromACsvFileMarksTheGroupsSubjectsWithItsHashWithinTheLicenceLimit()
        {
            // Group 905 and its one subject start with an empty HASH, so a hash found afterwards
            // must have been written by the import.
            Execute("INSERT INTO SkupinyDPH (ID, ID_UZIVATEL, NAZEV, SEND_SMS, KONTROLOVAT_UCTY) VALUES (905, 0, 'Rychlé prověření', 0, 0)", MonitoringDatabase.SledovaneSubjektyDPH);
            Execute("INSERT INTO SledovaneSubjektyDPH (ID, DIC, DIC_ORIGINAL, NAZEV, SKUPINA, HASH) VALUES (905, 'CZ12345678', 'CZ12345678', 'Alfa', 905, '')", MonitoringDatabase.SledovaneSubjektyDPH);
            string csv = Path.Combine(data.Folder, "dic.csv");
            File.WriteAllLines(csv, new[] { "DIČ;Název", "CZ12345678;Alfa", "CZ87654321;Beta" });
            try
            {
                using (var dialog = new WinForms.QuickImportDPH(csv))
                {
                    // Picks the group by its visible name rather than by position in the list.
                    dialog.Group.SelectedIndex = dialog.Group.Items.IndexOf("Rychlé prověření");
                    dialog.FirstRowIsHeader.Checked = true;
                    dialog.Import();
                    Assert.Equal("dic.csv", dialog.FN_NAME);
                    Assert.Equal(905, dialog.GroupID);
                    var subjects = WinForms.MonitoringDialog.Query(MonitoringDatabase.SledovaneSubjektyDPH, "SELECT DIC, HASH FROM SledovaneSubjektyDPH WHERE SKUPINA = ?", 905);
                    // the known subject carries the check's hash; the new one waits for a licence (limit 0)
                    Assert.Equal(dialog.Hash, subjects.Rows.Cast<System.Data.DataRow>().Single()["HASH"]);
                }
                // a sheet without a header: its first row is a subject too
                using (var dialog = new WinForms.QuickImportDPH(Path.Combine(Path.GetDirectoryName(Modules.ImportTests.SourceFile()), "dic.xlsx")))
                {
                    dialog.Group.SelectedIndex = dialog.Group.Items.IndexOf("Rychlé prověření");
                    dialog.Import();
                    Assert.Equal(dialog.Hash, WinForms.MonitoringDialog.Query(MonitoringDatabase.SledovaneSubjektyDPH, "SELECT HASH FROM SledovaneSubjektyDPH WHERE SKUPINA = ?", 905).Rows[0]["HASH"]);
                }
            }
            finally
            {
                // Deletes the subjects before their group.
                Execute("DELETE FROM SledovaneSubjektyDPH WHERE SKUPINA = 905", MonitoringDatabase.SledovaneSubjektyDPH);
                Execute("DELETE FROM SkupinyDPH WHERE ID = 905", MonitoringDatabase.SledovaneSubjektyDPH);
            }
        }

        [Fact]
        public void ResultsWindowListsTheModulesResultsAndItsFullTextNarrowsThem()
        {
            Execute("INSERT INTO VysledkyZP (ID, ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES (903, 903, '12345678', 'Alfa a.s.', 'Praha', 1500, 'VZP', 'DEBTOR', 1)", MonitoringDatabase.VysledkyZP);
            Execute("INSERT INTO VysledkyZP (ID, ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES (904, 904, '87654321', 'Beta s.r.o.', 'Brno-Líšeň', 10, 'VZP', 'DEBTOR', 0)", MonitoringDatabase.VysledkyZP);
            try
            {
                using (var results = new WinForms.FoundEventsZP(null))
                {
                    // Waits for at least two rows, because the table can hold rows besides 903 and
                    // 904.
                    ShowAndWaitFor(results, () => results.mdbDataView1.Rows.Count >= 2);
                    // The lower-case "líšeň" is expected to match the address "Brno-Líšeň", which
                    // leaves Beta as the only row.
                    results.ActivateFullText("líšeň");
                    results.ReloadFullText();
                    ShowAndWaitFor(results, () => results.mdbDataView1.Rows.Count == 1);
                    Assert.Equal("Beta s.r.o.", results.mdbDataView1.Rows.Cast<DataGridViewRow>().Single().Cells["NAZEV"].Value);
                    results.Close();
                    // Close is expected to hide the form and flag it as shown, not dispose it.
                    Assert.False(results.IsDisposed);
                    Assert.True(results.AlreadyShown);
                }
            }
            finally
            {
                Execute("DELETE FROM VysledkyZP WHERE ID IN (903, 904)", MonitoringDatabase.VysledkyZP);
            }
        }

        [Fact]
        public void MessagesFromTheVendorAreListedAndAMessageReadIsMarkedRead()
        {
            // READFLAG starts at 0, so the 1 checked at the end comes from ReadMessage.
            Execute("INSERT INTO Messages (HASHSTRING, [SENT], [FROM], SUBJECT, READFLAG) VALUES ('m7', #2026-01-05 10:00:00#, 'Podpora', 'Nová verze', 0)", MonitoringDatabase.MessagesForUser);
            // Gives the server the body of message m7, which the dialog is expected to fetch and
            // show.
            File.WriteAllText(Path.Combine(data.ServerData, "messages.json"),
                "[{\"hash\": \"m7\", \"from\": \"Podpora\", \"subject\": \"Nová verze\", \"sent\": \"2026-01-05 10:00:00\", \"text\": \"Vyšla verze 2.\"}]");
            // The licence server refuses Authorize; the test begins behind it, as an accepted authorisation.
            syleLinServer.AuthorizedUntil = DateTime.Now.AddMinutes(5);
            using (var mails = new WinForms.UserMails())
            {
                mails.Show();
                int row = mails.Messages.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["HASHSTRING"].Value == "m7").Index;
                Assert.Equal("Nová verze", mails.Messages.Rows[row].Cells["Předmět"].Value);
                mails.ReadMessage(row);
                Assert.Equal("Vyšla verze 2.", mails.Content.Text.Trim());
            }
            // Puts the authorisation back before the read flag is checked, so later tests meet the
            // refusing server again.
            syleLinServer.AuthorizedUntil = DateTime.MinValue;
            Assert.Equal(1, Convert.ToInt32(MdbClient.ExecuteScalar("SELECT READFLAG FROM Messages WHERE HASHSTRING = 'm7'", MonitoringDatabase.MessagesForUser.Path, "").Result));
            Execute("DELETE FROM Messages WHERE HASHSTRING = 'm7'", MonitoringDatabase.MessagesForUser);
        }

        [Fact]
        public void NoteColumnsSetInTheDialogAreKeptInTheNotesFile()
        {
            // Keeps a copy of the IR module's note columns, because Save writes the shared notes
            // file.
            var saved = Poznamky.notes.MIR.ToList();
            try
            {
                using (var notes = new WinForms.MonitoredSubjectsForms.MonitoringNotes(Module.ModuleType.IR))
                {
                    // Adds a column of type "Text" named "Číslo smlouvy"; the test expects Save to
                    // derive the name POZN_CISLOSMLOUVY and the data type "1" from it.
                    notes.Columns.Rows.Add("Číslo smlouvy", "Text", "");
                    notes.Save();
                }
                // Reloads from the file, so the assertions check what Save wrote rather than the
                // in-memory list.
                Poznamky.Load();
                Col col = Poznamky.notes.MIR.Single(c => c.TEXT_NAME == "Číslo smlouvy");
                Assert.Equal("POZN_CISLOSMLOUVY", col.NAME);
                Assert.Equal("1", col.DATATYPE);
            }
            finally
            {
                // Restores the saved columns, writes them back to the file and reloads, leaving
                // the notes as they were before the test.
                Poznamky.notes.MIR.Clear();
                Poznamky.notes.MIR.AddRange(saved);
                Poznamky.SaveIni();
                Poznamky.Load();
            }
        }
    }
}
