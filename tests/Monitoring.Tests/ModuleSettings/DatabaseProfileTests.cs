/*
 * Drives the database profile screens of the WinForms modules against a PostgreSQL server reached
 * over ODBC. The constructor makes sure the moduly_partneri table exists. Connect fills the
 * connection fields, and CheckConnection calls the screen's CheckConnection through Ui.Call and
 * returns the first entry that Ui.Answer collects while answering OK. The tests cover the success
 * message, a missing table or column, an unreachable host, the generated INSERT, and settings
 * locked by the profile password. The Collection attribute puts these tests with the others that
 * share the MonitoringData fixture, so xUnit does not run them in parallel with each other.
 */
using System.Data.Odbc;
using System.Windows.Forms;
using Monitoring.Tests.Main;
using Monitoring.WinForms;
using Monitoring.WinForms.Modules;
using Monitoring.WinForms.ModulesDPH;
using Xunit;

namespace Monitoring.Tests.ModuleSettings
{
    /// <summary>
    /// The database screens against PostgreSQL reached over ODBC (unixODBC with the driver
    /// registered as {PostgreSQL}, the server on 127.0.0.1 with the role and database "monitoring";
    /// .ci/run prepares them).
    /// </summary>
    [Collection("Monitoring")]
    public class DatabaseProfileTests
    {
        /// <summary>
        /// One value serves as the database name, the role and its password.
        /// </summary>
        const string Database = "monitoring";

        public DatabaseProfileTests(MonitoringData data)
        {
            using (OdbcConnection connection = new OdbcConnection("Driver={PostgreSQL};Server=127.0.0.1;Port=5432;Database=" + Database + ";Uid=" + Database + ";Pwd=" + Database))
            {
                connection.Open();
                // IF NOT EXISTS lets this run before every test without failing once the table is
                // there.
                new OdbcCommand("CREATE TABLE IF NOT EXISTS moduly_partneri (ic varchar(20), nazev varchar(100), spis varchar(50), id int)", connection).ExecuteNonQuery();
            }
        }

        /// <summary>The connection fields as a user fills them: ODBC, PostgreSQL, this machine.</summary>
        static void Connect(ComboBox connectionType, ComboBox serverType, TextBox address, TextBox database, TextBox user, TextBox password)
        {
            // The indices depend on the item order in the two combo boxes.
            connectionType.SelectedIndex = 1;
            serverType.SelectedIndex = 4;
            address.Text = "127.0.0.1";
            database.Text = Database;
            user.Text = Database;
            password.Text = Database;
        }

        /// <summary>
        /// Returns the first entry that Ui.Answer collects while CheckConnection runs.
        /// </summary>
        static string CheckConnection(Form screen) => Ui.Answer(DialogResult.OK, () => Ui.Call(screen, "CheckConnection"))[0];

        [Fact]
        public void ExportProfileConnectsShowsItsInsertAndReportsAMissingTable()
        {
            using (MIRExportDatabase screen = new MIRExportDatabase())
            {
                ModuleScreenTests.AddProfile(screen, "Do PostgreSQL");
                ExportDatabaseGUI gui = Ui.Get<ExportDatabaseGUI>(screen, "exportDatabaseGUI1");
                Connect(gui.comboBox2, gui.comboBox1, gui.textBox1, gui.textBox3, gui.textBox2, gui.textBox4);
                // Table name, then the id, spis and ic columns. The generated INSERT lists them in
                // that order, with quoted %name% placeholders.
                gui.textBox6.Text = "moduly_partneri";
                gui.textBox12.Text = "id";
                gui.textBox5.Text = "spis";
                gui.textBox8.Text = "ic";

                Assert.Equal("Úspěšně připojeno k databázi.", CheckConnection(screen));
                Assert.Equal("INSERT INTO moduly_partneri (id, spis, ic) VALUES ('%id%', '%spis%', '%ic%')", Ui.Answer(DialogResult.OK, () => Ui.Call(screen, "ShowCommand"))[0]);
                gui.textBox6.Text = "chybi";
                // The table is missing, so the connection succeeds but the query fails. Only the
                // start of the message is compared.
                Assert.StartsWith("Spojení navázáno, ale nepodařilo se provést dotaz na databázi.", CheckConnection(screen));
                // The .invalid top-level domain is reserved and never resolves, so no connection
                // is made.
                gui.textBox1.Text = "nikde.invalid";
                Assert.StartsWith("Spojení nebylo navázáno.", CheckConnection(screen));
            }
        }

        [Fact]
        public void ImportProfileReadsItsPartnersQuery()
        {
            using (MIRImportDatabase screen = new MIRImportDatabase())
            {
                ModuleScreenTests.AddProfile(screen, "Z PostgreSQL");
                ImportDatabaseGUI gui = Ui.Get<ImportDatabaseGUI>(screen, "importDatabaseGUI1");
                Connect(gui.comboBox4, gui.comboBox1, gui.textBox1, gui.textBox3, gui.textBox2, gui.textBox4);
                gui.textBox6.Text = "moduly_partneri";
                gui.textBox8.Text = "ic";
                gui.textBox10.Text = "nazev";
                Assert.Equal("Úspěšně připojeno k databázi.", CheckConnection(screen));
            }
        }

        [Fact]
        public void ConnectionSettingsOpenOnlyWithTheProfilePassword()
        {
            using (MIRExportDatabase screen = new MIRExportDatabase())
            {
                ModuleScreenTests.AddProfile(screen, "Zamčený");
                ExportDatabaseGUI gui = Ui.Get<ExportDatabaseGUI>(screen, "exportDatabaseGUI1");
                string typed = "špatné";
                // The callback runs for each dialog and skips those that are not a
                // PasswordChecker. The first attempt types the wrong password, and typed then
                // changes to "Admin" for the retry.
                Assert.Equal("Zadané heslo není správné.", Ui.Answer(DialogResult.OK, () => Ui.Call(screen, "UnlockSetting"), dialog =>
                {
                    PasswordChecker checker = dialog as PasswordChecker;
                    if (checker == null)
                        return;
                    checker.textBox1.Text = typed;
                    typed = "Admin";
                    checker.button1.PerformClick();
                })[0]);
                // After the retry with "Admin", the settings are open and the button offers to
                // lock them.
                Assert.Equal("Zamknout", gui.button2.Text);

                // The change dialog takes the current password, then the new one twice.
                Ui.Answer(DialogResult.OK, () => Ui.Call(screen, "ChangePassword"), dialog =>
                {
                    PasswordChange change = (PasswordChange)dialog;
                    change.textBox1.Text = "Admin";
                    change.textBox2.Text = change.textBox3.Text = "nové";
                    change.button1.PerformClick();
                });
                // Calling it while unlocked asks for nothing and locks the settings again.
                Ui.Call(screen, "UnlockSetting");
                Assert.Equal("Odemknout", gui.button2.Text);
                // With the new password no message appears, so the collected list is empty.
                Assert.Empty(Ui.Answer(DialogResult.OK, () => Ui.Call(screen, "UnlockSetting"), dialog =>
                {
                    ((PasswordChecker)dialog).textBox1.Text = "nové";
                    ((PasswordChecker)dialog).button1.PerformClick();
                }));
                Assert.Equal("Zamknout", gui.button2.Text);
            }
        }

        [Fact]
        public void ImportProfileOfAGenericScreenConnectsWithItsOwnFields()
        {
            using (ZPImport screen = new ZPImport())
            {
                ((ProfilesDPH)Ui.Get<Profiles>(screen, "profiles1")).comboBox2.SelectedIndex = 1;
                ModuleScreenTests.AddProfile(screen, "Dlužníci z PostgreSQL");
                // Bound finds each control by the field name it is bound to.
                Connect((ComboBox)ModuleScreenTests.Bound(screen, "PRIPOJENI_TYP_SPOJENI"), (ComboBox)ModuleScreenTests.Bound(screen, "PRIPOJENI_TYP_SERVERU"),
                    (TextBox)ModuleScreenTests.Bound(screen, "PRIPOJENI_ADRESA"), (TextBox)ModuleScreenTests.Bound(screen, "PRIPOJENI_DATABAZE"),
                    (TextBox)ModuleScreenTests.Bound(screen, "PRIPOJENI_UZIV_JMENO"), (TextBox)ModuleScreenTests.Bound(screen, "PRIPOJENI_HESLO"));
                ModuleScreenTests.Bound(screen, "DOTAZ_TABULKA").Text = "moduly_partneri";
                ModuleScreenTests.Bound(screen, "DOTAZ_SLOUPEC_IC").Text = "ic";
                Assert.Equal("Úspěšně připojeno k databázi.", CheckConnection(screen));
                // An unknown IC column breaks the query but not the connection.
                ModuleScreenTests.Bound(screen, "DOTAZ_SLOUPEC_IC").Text = "chybi";
                Assert.StartsWith("Spojení navázáno, ale nepodařilo se provést dotaz na databázi.", CheckConnection(screen));
            }
        }
    }
}
