/*
 * Opens each module settings screen in memory, drives its private controls and handlers through
 * Ui's reflection helpers, and checks what a save writes to the config database by querying it
 * directly. Screens and CheckedScreens feed the theories with a factory for a fresh form, so a
 * test can dispose a screen and open a new one to see what is loaded back from the database rather
 * than what the form remembered. AddProfile or Select comes first in each test, since the screens'
 * fields act on the current profile. Message boxes are answered through Ui.Answer, and the tests
 * assert on the texts it returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Monitoring.Tests.Main;
using Monitoring.WinForms.Modules;
using Monitoring.WinForms.ModulesDPH;
using Xunit;

namespace Monitoring.Tests.ModuleSettings
{
    /// <summary>
    /// The module screens as ModuleSettings opens them. The module licences are refused, so the
    /// screens show their profiles disabled; the tests drive the controls behind that check.
    /// </summary>
    [Collection("Monitoring")]
    public class ModuleScreenTests
    {
        /// <summary>
        /// Asking for the collection's MonitoringData makes xUnit build that shared fixture before
        /// these tests run; the instance itself is not kept.
        /// </summary>
        public ModuleScreenTests(MonitoringData data) { }

        /// <summary>The control a generic screen binds to a column of its profile row.</summary>
        internal static Control Bound(Form screen, string column)
        {
            // Walks every kind's fields in list order and returns the control of the first field
            // whose Column matches, so a column that appears under two kinds resolves to the
            // earlier one.
            foreach (object kind in Ui.Get<IList>(screen, "Kinds"))
                foreach (object field in Ui.Get<IList>(kind, "Fields"))
                    if (Ui.Get<string>(field, "Column") == column)
                        return Ui.Get<Control>(field, "Control");
            // Reached only when no field of any kind has the column; the column name is the
            // exception's message.
            throw new ArgumentException(column);
        }

        /// <summary>
        /// Reads the named nested GUI object from the screen, then the named control inside it,
        /// both by reflection through Ui.Get.
        /// </summary>
        static T Gui<T>(Form screen, string gui, string control) => Ui.Get<T>(Ui.Get<object>(screen, gui), control);

        /// <summary>screen, its profile table and name column, the edited control and its column.</summary>
        public static IEnumerable<object[]> Screens()
        {
            // Each row gives: a factory that builds a new screen on every call, the profile table,
            // its name column (NAME or NAZEV, depending on the table), a selector for the control
            // the test edits, and the column that control is saved to. The first five rows reach
            // into a nested GUI object by field name.
            yield return new object[] { (Func<Form>)(() => new MIRExportDatabase()), "MIRModuleExportDatabaseProfiles", "NAME", (Func<Form, Control>)(f => Gui<Control>(f, "exportDatabaseGUI1", "textBox6")), "DOTAZ_TABULKA" };
            yield return new object[] { (Func<Form>)(() => new MIRExportFileEmail()), "MIRModuleExportFileMailProfiles", "NAME", (Func<Form, Control>)(f => Gui<Control>(f, "exportFileGUI1", "TextBox17")), "FILEPATH" };
            yield return new object[] { (Func<Form>)(() => new MIRImportDatabase()), "MIRModuleImportDatabaseProfiles", "NAZEV", (Func<Form, Control>)(f => Gui<Control>(f, "importDatabaseGUI1", "textBox6")), "DOTAZ_TABULKA" };
            yield return new object[] { (Func<Form>)(() => new ZPExport()), "ZPModuleExportFileMailProfiles", "NAME", (Func<Form, Control>)(f => Gui<Control>(f, "exportFileGUI1", "TextBox17")), "FILEPATH" };
            yield return new object[] { (Func<Form>)(() => new DPHImport()), "MIRModuleImportFileProfilesDPH", "NAZEV", (Func<Form, Control>)(f => Gui<Control>(f, "importFileGUI1", "textBox1")), "SOUBOR" };
            // The generic screens have no fixed control field, so these last three rows find the
            // edited control by the column it is bound to.
            yield return new object[] { (Func<Form>)(() => new MIRImportFile()), "MIRModuleImportFileProfiles", "NAZEV", (Func<Form, Control>)(f => Bound(f, "SOUBOR")), "SOUBOR" };
            yield return new object[] { (Func<Form>)(() => new ZPImport()), "ZPModuleImportFileProfiles", "NAZEV", (Func<Form, Control>)(f => Bound(f, "SOUBOR")), "SOUBOR" };
            yield return new object[] { (Func<Form>)(() => new DPHExport()), "MIRModuleExportFileMailProfilesDPH", "NAME", (Func<Form, Control>)(f => Bound(f, "FILEPATH")), "FILEPATH" };
        }

        /// <summary>
        /// Returns the first column of the first row of the query against the config database; the
        /// tests that delete a profile expect null once no row has that name.
        /// </summary>
        static object Stored(string table, string nameColumn, string name, string column) =>
            MdbClient.ExecuteScalar(string.Format("SELECT {0} FROM {1} WHERE {2} = '{3}'", column, table, nameColumn, name), Databases.Config.Config.Path, Databases.Config.Config.Password).Result;

        /// <summary>Uložit, confirming a save of a profile that its screen finds incomplete.</summary>
        static void Save(Form screen) => Ui.Answer(DialogResult.Yes, () => Ui.Call(screen, "button2_Click"));

        [Theory]
        [MemberData(nameof(Screens))]
        public void AProfileIsAddedEditedSavedShownAgainAndDeleted(Func<Form> open, string table, string nameColumn, Func<Form, Control> edited, string column)
        {
            // Both values come from the table name, so every theory row uses its own profile and
            // path. For example, the ZPImport row gives "Profil ZPModuleImportFileProfiles" and
            // "/tmp/ZPModuleImportFileProfiles.csv".
            string name = "Profil " + table, value = "/tmp/" + table + ".csv";
            using (Form screen = open())
            {
                // Confirms the refused-licence state that the tests work beneath: the profile list
                // is disabled, but its handlers are still called directly.
                Assert.False(Ui.Get<Profiles>(screen, "profiles1").Enabled);
                AddProfile(screen, name);
                // The text is set only after AddProfile, so it lands in the new profile rather
                // than in whichever profile was current.
                edited(screen).Text = value;
                Save(screen);
            }
            // Read after the screen is disposed, so this checks the database row itself and not
            // the form's state.
            Assert.Equal(value, Stored(table, nameColumn, name, column));

            using (Form screen = open())
            {
                Profiles profiles = Select(screen, name);
                Assert.Equal(value, edited(screen).Text);
                // The first text shown when deleting must be the confirmation, and answering Yes
                // to it goes ahead with the deletion.
                Assert.Contains("Opravdu chcete smazat profil", Ui.Answer(DialogResult.Yes, () => profiles.button4_Click(null, null))[0]);
                Assert.DoesNotContain(name, profiles.listBox1.Items.Cast<string>());
                // The deletion reaches the table only through this save; without it, the null
                // check below would still find the row.
                Save(screen);
            }
            Assert.Null(Stored(table, nameColumn, name, column));
        }

        [Theory]
        [MemberData(nameof(Screens))]
        public void ANewProfileTakesTheIdOfADeletedOneAndIsKept(Func<Form> open, string table, string nameColumn, Func<Form, Control> edited, string column)
        {
            // The old and new names differ, so each can be looked up separately after the save.
            string old = "Stary " + table, name = "Novy " + table, value = "/tmp/" + table + ".csv";
            using (Form screen = open())
            {
                AddProfile(screen, old);
                Save(screen);
            }
            using (Form screen = open())
            {
                Profiles profiles = Select(screen, old);
                Ui.Answer(DialogResult.Yes, () => profiles.button4_Click(null, null));
                // The new profile is added in the same session as the deletion and before any
                // save, which is when it can take the deleted profile's ID. The asserts check that
                // it is the new profile, not the old one, that survives.
                AddProfile(screen, name);
                edited(screen).Text = value;
                Save(screen);
            }
            Assert.Equal(value, Stored(table, nameColumn, name, column));
            Assert.Null(Stored(table, nameColumn, old, column));
            // Removes the kept profile, since this test, unlike the one above, leaves its row in
            // the table.
            MdbClient.ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE {1} = '{2}'", table, nameColumn, name), Databases.Config.Config.Path, Databases.Config.Config.Password);
        }

        /// <summary>The screens whose Uložit checks the profiles first, and the kind of profile that check finds incomplete when new.</summary>
        public static IEnumerable<object[]> CheckedScreens()
        {
            // The second value is the index of the profile kind to select before adding. Only
            // ZPExport uses a kind other than 0, and its profile list is a ProfilesDPH with a kind
            // selector.
            yield return new object[] { (Func<Form>)(() => new MIRExportDatabase()), 0 };
            yield return new object[] { (Func<Form>)(() => new ZPExport()), 1 };
            yield return new object[] { (Func<Form>)(() => new MIRImportDatabase()), 0 };
            yield return new object[] { (Func<Form>)(() => new DPHImport()), 0 };
        }

        [Theory]
        [MemberData(nameof(CheckedScreens))]
        public void ClosingAfterASaveDeclinedForIncompleteProfilesAsksAboutTheUnsavedChanges(Func<Form> open, int kind)
        {
            using (Form screen = open())
            {
                // Shown so that Close goes through the form's closing logic, and so the visibility
                // check at the end has a result to test.
                screen.Show();
                // Kind 0 is the default, so the cast to ProfilesDPH is needed only for the screens
                // that choose another kind.
                if (kind > 0)
                    ((ProfilesDPH)Ui.Get<Profiles>(screen, "profiles1")).comboBox2.SelectedIndex = kind;
                AddProfile(screen, "Neúplný");
                // Answering No to the list of errors declines the save, which leaves the new
                // profile unsaved.
                Assert.Contains("Byly nalezeny následující chyby", Ui.Answer(DialogResult.No, () => Ui.Call(screen, "button2_Click"))[0]);
                // Closing must ask exactly one question. Answering No to it cancels the close, so
                // the form stays visible.
                Assert.Equal(new[] { "Opravdu chcete ukončit správu modulů bez uložení?" }, Ui.Answer(DialogResult.No, screen.Close));
                Assert.True(screen.Visible);
            }
        }

        /// <summary>
        /// Order matters: button1 starts a new profile, the name is typed into textBox1, and
        /// button5 confirms it. Typing the name after button5 would leave it unnamed.
        /// </summary>
        internal static Profiles AddProfile(Form screen, string name)
        {
            Profiles profiles = Ui.Get<Profiles>(screen, "profiles1");
            profiles.button1_Click(null, null);
            profiles.textBox1.Text = name;
            profiles.button5_Click(null, null);
            return profiles;
        }

        /// <summary>
        /// IndexOf gives -1 for a name not in the list, which clears the selection instead of
        /// throwing. The tests rely on the selection change to load the profile's values into the
        /// screen.
        /// </summary>
        static Profiles Select(Form screen, string name)
        {
            Profiles profiles = Ui.Get<Profiles>(screen, "profiles1");
            profiles.listBox1.SelectedIndex = profiles.listBox1.Items.IndexOf(name);
            return profiles;
        }

        [Fact]
        public void EmailSettingsOfAnExportProfileAreKept()
        {
            using (Form screen = new MIRExportFileEmail())
            {
                AddProfile(screen, "Email");
                // Set before the e-mail fields and read back after reopening, so the radio
                // button's state must be saved with the profile.
                Ui.Get<RadioButton>(screen, "radioButton2").Checked = true;
                ExportEmailGUI email = Ui.Get<ExportEmailGUI>(screen, "exportEmailGUI1");
                email.SMTP_Server.SelectedIndex = 1;
                email.EmailFrom.Text = "monitoring@firma.example";
                email.EmailTo.Text = "ucetni@firma.example";
                email.EmailSubject.Text = "Nové události";
                email.EmailAttPrirustky.Checked = true;
                email.SMTP_Custom_ServerAddress.Text = "localhost";
                email.SMTP_Custom_ServerPort.Text = "2525";
                email.SMTP_Custom_UserName.Text = "monitoring";
                email.SMTP_Custom_Password.Text = "heslo";
                Save(screen);
            }
            // A fresh screen, so every value asserted below comes from the saved profile row.
            using (Form screen = new MIRExportFileEmail())
            {
                Select(screen, "Email");
                ExportEmailGUI email = Ui.Get<ExportEmailGUI>(screen, "exportEmailGUI1");
                Assert.True(Ui.Get<RadioButton>(screen, "radioButton2").Checked);
                Assert.Equal(1, email.SMTP_Server.SelectedIndex);
                Assert.Equal(new[] { "monitoring@firma.example", "ucetni@firma.example", "Nové události", "localhost", "2525", "monitoring", "heslo" },
                    new[] { email.EmailFrom.Text, email.EmailTo.Text, email.EmailSubject.Text, email.SMTP_Custom_ServerAddress.Text, email.SMTP_Custom_ServerPort.Text,
                        email.SMTP_Custom_UserName.Text, email.SMTP_Custom_Password.Text });
                Assert.True(email.EmailAttPrirustky.Checked);
                // Only the chosen attachment option comes back checked; the other one stays
                // unchecked.
                Assert.False(email.EmailAttVse.Checked);
            }
        }

        [Fact]
        public void ImportFromFileMapsTheColumnsOfTheFilesHeaderAsTheImportReadsThem()
        {
            // The "N" format gives 32 hex digits without hyphens, so each run writes a new file
            // name in the temp folder.
            string csv = Path.Combine(Path.GetTempPath(), "odberatele" + Guid.NewGuid().ToString("N") + ".csv");
            // The header names the three columns that the mapping combo boxes offer.
            File.WriteAllText(csv, "Firma;ICO;Ulice\nAlfa;12345678;Dlouhá 1\n");
            // the first group of the list, as the screen orders them
            object groupId = ((System.Data.DataTable)MdbClient.Execute("SELECT ID, NAZEV FROM SKUPINY ORDER BY NAZEV", Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password).Result).Rows[0]["ID"];
            try
            {
                using (Form screen = new MIRImportFile())
                {
                    AddProfile(screen, "Odběratelé");
                    Bound(screen, "SOUBOR").Text = csv;
                    // The combo lists "Nevybráno" followed by the header's columns in file order,
                    // so a combo index is the file column index plus one.
                    ComboBox ic = (ComboBox)Ui.Get<Control>(Slot(screen, "Sloupec IČ:"), "Control");
                    Assert.Equal(new[] { "Nevybráno", "Firma", "ICO", "Ulice" }, ic.Items.Cast<string>());
                    // Index 2 is "ICO", which is file column 1. In the next two lines, name index
                    // 1 is "Firma" (column 0), and group index 0 is the first group.
                    ic.SelectedIndex = 2;
                    ((ComboBox)Ui.Get<Control>(Slot(screen, "Sloupec název:"), "Control")).SelectedIndex = 1;
                    ((ComboBox)Ui.Get<Control>(Slot(screen, "Importovat do skupiny:"), "Control")).SelectedIndex = 0;
                    Save(screen);
                }
                // Traced from the combos: IČ 2−1=1 and name 1−1=0 lead the structure. The three
                // unmapped fields are -1, then come the group's ID read above, False, and a list
                // of three -1 entries.
                Assert.Equal("1;0;-1;-1;-1;" + groupId + ";False;[-1,-1,-1]", Stored("MIRModuleImportFileProfiles", "NAZEV", "Odběratelé", "STRUKTURA_CSV"));
                using (Form screen = new MIRImportFile())
                {
                    Select(screen, "Odběratelé");
                    // Reading the stored indexes back selects "ICO" again, through the same offset
                    // of one.
                    Assert.Equal("ICO", ((ComboBox)Ui.Get<Control>(Slot(screen, "Sloupec IČ:"), "Control")).SelectedItem);
                    Assert.Equal(0, ((ComboBox)Ui.Get<Control>(Slot(screen, "Importovat do skupiny:"), "Control")).SelectedIndex);
                }
            }
            finally
            {
                // Runs even when an assert fails, so the temp file is never left behind.
                File.Delete(csv);
            }
        }

        /// <summary>The field of a generic screen with the given caption.</summary>
        static object Slot(Form screen, string caption)
        {
            // Same walk as Bound, but it matches the field's Caption and returns the field object
            // itself, from which the caller reads its "Control".
            foreach (object kind in Ui.Get<IList>(screen, "Kinds"))
                foreach (object field in Ui.Get<IList>(kind, "Fields"))
                    if (Ui.Get<string>(field, "Caption") == caption)
                        return field;
            // No field of any kind has the caption; the caption is the exception's message.
            throw new ArgumentException(caption);
        }

        [Fact]
        public void CaseStateFiltersBelongToTheirProfile()
        {
            using (Form screen = new MIRExportFileEmail())
            {
                AddProfile(screen, "Jen úpadky");
                ExportFilterEvents filters = Ui.Get<ExportFilterEvents>(screen, "exportFilterEvents1");
                // The filter is added through a dialog, not a message box, so the fill callback
                // ticks "V úpadku" and clicks button1 to close it. OK answers any message box it
                // opens.
                Ui.Answer(DialogResult.OK, () => Ui.Call(screen, "addCaseStateClick"), dialog =>
                {
                    CaseStateSelector selector = (CaseStateSelector)dialog;
                    selector.checkedListBox1.SetItemChecked(selector.checkedListBox1.Items.IndexOf("V úpadku"), true);
                    selector.button1.PerformClick();
                });
                // The grid shows the state's code, "ÚPADEK", in the first cell for the item chosen
                // by its text.
                Assert.Equal("ÚPADEK", filters.dataGridView2.Rows[0].Cells[0].Value);
                AddProfile(screen, "Vše");
                // A newly added profile shows an empty grid, so the filter belongs to "Jen úpadky"
                // alone.
                Assert.Equal(0, filters.dataGridView2.Rows.Count);
                Save(screen);
            }
            using (Form screen = new MIRExportFileEmail())
            {
                Select(screen, "Jen úpadky");
                ExportFilterEvents filters = Ui.Get<ExportFilterEvents>(screen, "exportFilterEvents1");
                // After reopening, the saved filter row holds both the code and its text.
                Assert.Equal(new object[] { "ÚPADEK", "V úpadku" }, new[] { filters.dataGridView2.Rows[0].Cells[0].Value, filters.dataGridView2.Rows[0].Cells[1].Value });
            }
        }

        /// <summary>The module's activation key goes to the licence server, which refuses it.</summary>
        static List<string> Activate(Form screen, string key) =>
            Ui.Answer(DialogResult.OK, () => Ui.Call(screen, "activationKey161_VerifyKey", key));

        [Fact]
        public void ModuleKeysAreRefusedByTheLicenceServerWithTheProgramsMessage()
        {
            using (Form screen = new MIRExportDatabase())
            {
                // The first key is answered as not being a key for this module. The second key
                // reaches the server check and gets the server error.
                Assert.Equal(new[] { "aktivační klíč není aktivačním klíčem pro tento modul" }, Activate(screen, "ZME1ABCDEFGHIJKL"));
                Assert.Equal(new[] { "Chyba serveru. Aktivační klíč nelze ověřit." }, Activate(screen, "MSEPABCDEFGHIJKL"));
                // After both refusals, the module's licence flag is still off.
                Assert.False(Licences.MirModuleExportDatabase);
            }
            // A second screen shows that another module gets the same server error for its key.
            using (Form screen = new ZPImport())
                Assert.Equal(new[] { "Chyba serveru. Aktivační klíč nelze ověřit." }, Activate(screen, "ZMI1ABCDEFGHIJKL"));
        }
    }
}
