/*
 * Drives the subjects window of each module through its controls and checks the result both in the
 * grids and in the databases behind them. Each test prepares the shared data folder, seeds tables
 * with SQL, opens the window for one module and reaches its panels and controls by field name.
 * Handlers for dialogs and message boxes are registered with WhenShown and WhenMessage before the
 * click that opens them, so they are in place when that window appears. Small helpers bundle the
 * repeated steps: a window with one group and subject, typing into a list editor, a CSV import
 * through a wizard and an export through the save dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Monitoring.Tests.Main;
using Monitoring.WinForms;
using Xunit;
using static Monitoring.Tests.MonitoredSubjectsTests.SubjectsWindow;

namespace Monitoring.Tests.MonitoredSubjectsTests
{
    /// <summary>The jobs of the window Monitorované subjekty, each through the window as the program opens it.</summary>
    [Collection("Monitoring")]
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// The collection fixture with the shared data folder and the local server; xUnit passes
        /// the same instance to every test class of the Monitoring collection.
        /// </summary>
        readonly MonitoringData data;

        public WindowTests(MonitoringData data) { this.data = data; }

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so Reset runs after
        /// every test, whether it passed or failed.
        /// </summary>
        public void Dispose() { Reset(); }

        /// <summary>
        /// Seeds two IR groups with three subjects and one subject in each of the DPH, ZP and
        /// Central databases, then checks each panel's grid, the group filter and the text filter.
        /// </summary>
        [Fact]
        public void ListsEachModuleFilteredByGroupAndText()
        {
            Prepare(data);
            Sql(DBMonitoring.SledovaneSubjekty,
                "INSERT INTO Skupiny (ID, ID_UZIVATEL, NAZEV) VALUES (1, 1, 'Dodavatelé')",
                "INSERT INTO Skupiny (ID, ID_UZIVATEL, NAZEV) VALUES (2, 1, 'Odběratelé')",
                "INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, ADRESA, SKUPINA) VALUES (1, '12345678', 'Alfa s.r.o.', 'Praha', 1)",
                "INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, ADRESA, SKUPINA) VALUES (2, '87654321', 'Beta a.s.', 'Brno', 2)",
                "INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, ADRESA, SKUPINA) VALUES (3, '11111111', 'A*B [CZ]', 'Brno', 1)");
            Sql(DBMonitoring.SledovaneSubjektyDPH, "INSERT INTO SledovaneSubjektyDPH (ID, IC, DIC, NAZEV, SKUPINA) VALUES (1, '11223344', 'CZ11223344', 'Gama', 1)");
            Sql(DBMonitoring.SledovaneSubjektyZP, "INSERT INTO SledovaneSubjektyZP (ID, IC, NAZEV, SKUPINA) VALUES (1, '44332211', 'Delta', 1)");
            Sql(DBMonitoring.SledovaneSubjektyCentral, "INSERT INTO SledovaneSubjektyCentral (ID, IC, DIC, NAZEV, SKUPINA) VALUES (1, '55667788', 'CZ55667788', 'Epsilon', 1)");

            using (MonitoredSubjects window = Open(Module.ModuleType.IR))
            {
                var ir = Field<MonitoredSubjectMIR>(window, "monitoredSubjectMIR1");
                // The window just opened lists the subjects of both groups, here in IC order; the
                // expected text joins rows with semicolons and a row's columns with spaces.
                Assert.Equal("11111111 A*B [CZ];12345678 Alfa s.r.o.;87654321 Beta a.s.", Rows(ir.dataGridView1, "IC", "NAZEV"));
                Assert.Equal("11223344 CZ11223344 Gama", Rows(Field<MonitoredSubjectDPH>(window, "monitoredSubjectDPH1").dataGridView1, "IC", "DIC", "NAZEV"));
                Assert.Equal("Delta", Rows(Field<MonitoredSubjectZP>(window, "monitoredSubjectZP1").dataGridView1, "NAZEV"));
                Assert.Equal("Epsilon", Rows(Field<MonitoredSubjectCentral>(window, "monitoredSubjectCentral1").dataGridView1, "NAZEV"));

                // Choosing a group by its name leaves only Beta, with its group name shown in the
                // SKUPINASTR column.
                ir.comboBox1.SelectedItem = "Odběratelé";
                Assert.Equal("Beta a.s. Odběratelé", Rows(ir.dataGridView1, "NAZEV", "SKUPINASTR"));

                // Index 0 brings back both groups before the text filter, so the text alone
                // decides what remains.
                ir.comboBox1.SelectedIndex = 0;
                // The text 'praha' matches Alfa through its address Praha, regardless of case,
                // although no subject's name contains it.
                ir.filterBoxMIR.Text = "praha";
                ir.filterBoxMirButton.PerformClick();
                Assert.Equal("Alfa s.r.o.", Rows(ir.dataGridView1, "NAZEV"));

                // The LIKE wildcards and brackets of a search text are taken as plain characters.
                foreach (string text in new[] { "A*B", "[" })
                {
                    // Each text occurs only in the third subject's name, so each search must leave
                    // exactly that one row.
                    ir.filterBoxMIR.Text = text;
                    ir.filterBoxMirButton.PerformClick();
                    Assert.Equal("A*B [CZ]", Rows(ir.dataGridView1, "NAZEV"));
                }
                window.Close();
            }
        }

        /// <summary>The IR module with one group and one subject in it.</summary>
        MonitoredSubjects OpenWithASubject(int maximumIdentifiers = 100)
        {
            // maximumIdentifiers goes to Prepare; the licence test passes 1, so the one seeded
            // subject already uses the whole allowance.
            Prepare(data, maximumIdentifiers);
            // Group 1 and subject 1 go into the IR database, so the window opens with 12345678
            // Alfa in its grid.
            Sql(DBMonitoring.SledovaneSubjekty, "INSERT INTO Skupiny (ID, ID_UZIVATEL, NAZEV) VALUES (1, 1, 'Dodavatelé')", "INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, SKUPINA) VALUES (1, '12345678', 'Alfa', 1)");
            return Open(Module.ModuleType.IR);
        }

        [Fact]
        public void AddsThroughTheDialogAndTheGridEditsAndDeletesOnSave()
        {
            using (MonitoredSubjects window = OpenWithASubject())
            {
                var ir = Field<MonitoredSubjectMIR>(window, "monitoredSubjectMIR1");
                // Index 1 is the first group after the all-groups item, the group with ID 1, which
                // the new subjects then get as SKUPINA.
                ir.comboBox1.SelectedIndex = 1;
                // The handler fills in the dialog that the add button opens, so it must be
                // registered before the click at the add button.
                WhenShown("AddNewSubject", dialog =>
                {
                    Field<TextBox>(dialog, "textBoxIC").Text = "4321";
                    Field<TextBox>(dialog, "textBoxNazev").Text = "Beta";
                    Click(dialog, "Uložit");
                });
                ir.AddNewSubject.PerformClick();
                // The IC typed as 4321 comes back padded with zeros to eight digits, 00004321, and
                // so sorts before 12345678.
                Assert.Equal("00004321 Beta;12345678 Alfa", Rows(ir.dataGridView1, "IC", "NAZEV"));
                // Choosing the group again before typing keeps the grid on one group, where it has
                // the new row that the next line types into.
                ir.comboBox1.SelectedIndex = 1;
                Type(ir.dataGridView1, ir.dataGridView1.Rows[ir.dataGridView1.NewRowIndex], "IC", "555");
                Type(ir.dataGridView1, Row(ir.dataGridView1, "IC", "12345678"), "NAZEV", "Alfa a.s.");
                ir.button2.PerformClick();
                // 555 from the new row is saved as 00000555 with an empty name, hence the two
                // spaces in its expected row, and it takes group 1 from the chosen group.
                Assert.Equal("00000555  1;00004321 Beta 1;12345678 Alfa a.s. 1", Query(DBMonitoring.SledovaneSubjekty, "SELECT IC, NAZEV, SKUPINA FROM SledovaneSubjekty ORDER BY IC"));

                // The delete is followed by another save, after which the table holds only
                // 00000555 and 12345678.
                Delete(ir.dataGridView1, Row(ir.dataGridView1, "IC", "00004321"));
                ir.button2.PerformClick();
                Assert.Equal("00000555;12345678", Query(DBMonitoring.SledovaneSubjekty, "SELECT IC FROM SledovaneSubjekty ORDER BY IC"));
                window.Close();
            }
        }

        [Fact]
        public void TheDialogRefusesAnInvalidIdentifier()
        {
            using (MonitoredSubjects window = OpenWithASubject())
            {
                var ir = Field<MonitoredSubjectMIR>(window, "monitoredSubjectMIR1");
                string refusal = null;
                WhenShown("AddNewSubject", dialog =>
                {
                    // 12AB holds letters; the refusal message is expected to name the typed text.
                    Field<TextBox>(dialog, "textBoxIC").Text = "12AB";
                    // The message handler records the text and then expects the dialog to be shown
                    // again after the refusal, and closes it with Zrušit.
                    WhenMessage(text => { refusal = text; WhenShown("AddNewSubject", again => Click(again, "Zrušit")); });
                    Click(dialog, "Uložit");
                });
                ir.AddNewSubject.PerformClick();
                Assert.Contains("12AB", refusal);
                // The refused subject is not added: the grid still holds only 12345678.
                Assert.Equal("12345678", Rows(ir.dataGridView1, "IC"));
                window.Close();
            }
        }

        [Fact]
        public void TheLicenceLimitRefusesFurtherSubjects()
        {
            // A limit of 1 with one subject already seeded leaves no room for a second, so the add
            // button must show the limit message; no dialog handler is registered here.
            using (MonitoredSubjects window = OpenWithASubject(1))
            {
                string refusal = null;
                WhenMessage(text => refusal = text);
                Field<MonitoredSubjectMIR>(window, "monitoredSubjectMIR1").AddNewSubject.PerformClick();
                Assert.Contains("Maximální počet identifikátorů byl dosažen", refusal);
                window.Close();
            }
        }

        [Fact]
        public void ShowsEditsAndDeletesTheBankAccountsOfADphSubject()
        {
            Prepare(data);
            Sql(DBMonitoring.SledovaneSubjektyDPH,
                "INSERT INTO SkupinyDPH (ID, ID_UZIVATEL, NAZEV) VALUES (1, 1, 'Plátci')",
                "INSERT INTO SledovaneSubjektyDPH (ID, IC, DIC, NAZEV, SKUPINA) VALUES (1, '11223344', 'CZ11223344', 'Gama', 1)",
                "INSERT INTO UctyDPH (ID, ID_SUBJEKTU, UCET, PREDCISLI, CISLO, KODBANKY) VALUES (1, 1, '19-123457/0100', '000019', '0000123457', '0100')",
                "INSERT INTO UctyDPH (ID, ID_SUBJEKTU, UCET, PREDCISLI, CISLO, KODBANKY) VALUES (2, 1, '2000/0800', '', '0000002000', '0800')");
            using (MonitoredSubjects window = Open(Module.ModuleType.DPH))
            {
                var dph = Field<MonitoredSubjectDPH>(window, "monitoredSubjectDPH1");
                // Making a cell of Gama's row current chooses the subject whose accounts fill
                // dataGridView2.
                dph.dataGridView1.CurrentCell = Row(dph.dataGridView1, "NAZEV", "Gama").Cells["NAZEV"];
                Assert.Equal("19-123457/0100;2000/0800", Rows(dph.dataGridView2, "UCET"));

                // The account typed as 35-3000/0300 is stored padded: the prefix to six digits and
                // the number to ten, 000035-0000003000/0300, with PREDCISLI 000035, CISLO
                // 0000003000 and KODBANKY 0300 split out.
                Type(dph.dataGridView2, Row(dph.dataGridView2, "UCET", "2000/0800"), "UCET", "35-3000/0300");
                Delete(dph.dataGridView2, Row(dph.dataGridView2, "UCET", "19-123457/0100"));
                dph.button2.PerformClick();
                // One save applies both the edit and the delete, leaving a single account row for
                // subject 1.
                Assert.Equal("1 000035-0000003000/0300 000035 0000003000 0300", Query(DBMonitoring.SledovaneSubjektyDPH, "SELECT ID_SUBJEKTU, UCET, PREDCISLI, CISLO, KODBANKY FROM UctyDPH"));
                window.Close();
            }
        }

        /// <summary>
        /// Types a name into the editor's first text box and presses the named button; the user and
        /// group list editors take their new entries this way.
        /// </summary>
        static void Edit(Form editor, string name, string button)
        {
            All(editor).OfType<TextBox>().First().Text = name;
            Click(editor, button);
        }

        [Fact]
        public void EditsListsGroupsAndTheirCompareFlags()
        {
            Prepare(data);
            AppSettings.AppType = AppSettings.AppTypeEnum.FullDataExtended;
            using (MonitoredSubjects window = Open(Module.ModuleType.IR))
            {
                var ir = Field<MonitoredSubjectMIR>(window, "monitoredSubjectMIR1");
                // An empty handler answers any message box that the editor shows while the entry
                // is added.
                WhenMessage(text => { });
                // linkLabel3 opens the user list editor, which adds Obchod and closes; linkLabel2
                // then opens the group editor, which adds two groups.
                WhenShown("MonitoredUsers", editor => { Edit(editor, "Obchod", "Přidat"); Click(editor, "Zavřít"); });
                Click(ir.linkLabel3);
                WhenMessage(text => { });
                WhenShown("MonitoredGroups", editor => { Edit(editor, "Dodavatelé", "Přidat"); Edit(editor, "Odběratelé", "Přidat"); Click(editor, "Zavřít"); });
                Click(ir.linkLabel2);
                // The combo lists the all-groups item Vše first and then the two new groups in the
                // order they were added.
                Assert.Equal(new[] { "Vše", "Dodavatelé", "Odběratelé" }, ir.comboBox1.Items.Cast<string>());

                // Index 2 is Odběratelé; with a single group chosen, panel25 is visible.
                ir.comboBox1.SelectedIndex = 2;
                Assert.True(ir.panel25.Visible);
                // Ticking the two boxes stores both compare flags of that group at once, with no
                // save click, as the query below reads 1 1.
                ir.checkBox1.Checked = true;
                ir.checkBox4.Checked = true;
                Assert.Equal("Obchod", Query(DBMonitoring.SledovaneSubjekty, "SELECT NAZEV FROM Uzivatele"));
                Assert.Equal("1 1", Query(DBMonitoring.SledovaneSubjekty, "SELECT COMPARE_NAZEV, COMPARE_IC FROM Skupiny WHERE NAZEV = 'Odběratelé'"));
                window.Close();
            }
        }

        [Fact]
        public void ChoosesTheCentralGroupsToImportAndTheAutomaticImport()
        {
            Prepare(data);
            // Two Central groups with IDs 7 and 8; the settings dialog chooses which of them are
            // imported into DPH.
            Sql(DBMonitoring.SledovaneSubjektyCentral, "INSERT INTO SkupinyCentral (ID, ID_UZIVATEL, NAZEV) VALUES (7, 1, 'Partneři')", "INSERT INTO SkupinyCentral (ID, ID_UZIVATEL, NAZEV) VALUES (8, 1, 'Ostatní')");
            using (MonitoredSubjects window = Open(Module.ModuleType.DPH))
            {
                var dph = Field<MonitoredSubjectDPH>(window, "monitoredSubjectDPH1");
                WhenShown("ImportFromGroupSettings", dialog =>
                {
                    // Checking the item at index 1 and saving stores group 7 alone in
                    // ImportFromCentralGroupsDPH.
                    All(dialog).OfType<CheckedListBox>().First().SetItemChecked(1, true);
                    Click(dialog, "Uložit");
                });
                Click(dph.Central_GroupSettings);
                Assert.Equal("7", Query(DBMonitoring.SledovaneSubjektyDPH, "SELECT SKUPINA FROM ImportFromCentralGroupsDPH"));

                // Setting the box to the opposite of the current setting makes sure the check
                // really changes, whichever value the shared settings hold.
                dph.Central_ImportFrom.Checked = !AppSettings.AutomaticImportFromCentralToMdph;
                Assert.Equal(dph.Central_ImportFrom.Checked, AppSettings.AutomaticImportFromCentralToMdph);
                window.Close();
            }
        }

        [Fact]
        public void TheMultiListSettingGivesGroupsWithoutAListOne()
        {
            Prepare(data);
            // A group with no ID_UZIVATEL, so it belongs to no list.
            Sql(DBMonitoring.SledovaneSubjekty, "INSERT INTO Skupiny (ID, NAZEV) VALUES (3, 'Bez seznamu')");
            // The settings window is used on its own, outside the subjects window, and is disposed
            // by the using block.
            using (MonitoredSubjectsSettings settings = new MonitoredSubjectsSettings())
            {
                settings.Show();
                // Turning on checkBox1 switches AccountSystem to WithAccountSystem and puts the
                // group without a list into a list named Nezařazeno, as the join of Uzivatele and
                // Skupiny shows.
                Field<CheckBox>(settings, "checkBox1").Checked = true;
                Assert.Equal(AppSettings.AccountSystemEnum.WithAccountSystem, AppSettings.AccountSystem);
                Assert.Equal("Nezařazeno Bez seznamu", Query(DBMonitoring.SledovaneSubjekty, "SELECT TBL1.NAZEV, TBL2.NAZEV FROM Uzivatele AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.ID = TBL2.ID_UZIVATEL"));
            }
        }

        [Fact]
        public void FillsNameAndAddressFromAres()
        {
            Prepare(data);
            // The ARES answer is written into the local server's data folder, in UTF-8 without a
            // byte order mark.
            File.WriteAllText(Path.Combine(data.ServerData, "ares.json"),
                "[{\"ico\": \"27074358\", \"obchodniJmeno\": \"Alfa s.r.o.\", \"sidlo\": {\"textovaAdresa\": \"Dlouhá 1, 110 00 Praha\"}}]", new UTF8Encoding(false));
            AresClient.BaseUrl = new Uri(Communications.Server_syleLin).GetLeftPart(UriPartial.Authority) + "/ares";
            Sql(DBMonitoring.SledovaneSubjektyZP,
                "INSERT INTO SkupinyZP (ID, ID_UZIVATEL, NAZEV) VALUES (1, 1, 'Dlužníci')",
                "INSERT INTO SledovaneSubjektyZP (ID, IC, NAZEV, SKUPINA) VALUES (1, '27074358', '', 1)");
            using (MonitoredSubjects window = Open(Module.ModuleType.ZP))
            {
                var zp = Field<MonitoredSubjectZP>(window, "monitoredSubjectZP1");
                // Row 0 is the only subject, and its name is empty; linkLabel1 acts on the
                // selected row and button2 saves, so the name and address must come from
                // ares.json.
                zp.dataGridView1.Rows[0].Selected = true;
                Click(zp.linkLabel1);
                zp.button2.PerformClick();
                Assert.Equal("Alfa s.r.o. Dlouhá 1, 110 00 Praha", Query(DBMonitoring.SledovaneSubjektyZP, "SELECT NAZEV, ADRESA FROM SledovaneSubjektyZP"));
                window.Close();
            }
        }

        void Import(Module.ModuleType module, string wizard, string csv)
        {
            // The CSV is written into the data folder under the wizard's name, so the two imports
            // use separate files.
            string file = Path.Combine(data.Folder, wizard + ".csv");
            File.WriteAllText(file, csv, new UTF8Encoding(false));
            using (MonitoredSubjects window = Open(module))
            {
                // The IR and ZP panels share the base type MonitoredSubjectBase, so one helper
                // serves both modules.
                MonitoredSubjectBase panel = Field<MonitoredSubjectBase>(window, module == Module.ModuleType.ZP ? "monitoredSubjectZP1" : "monitoredSubjectMIR1");
                // Index 1 is the one seeded group, which the imported subjects join.
                panel.comboBox1.SelectedIndex = 1;
                WhenMessage(text => { });
                // The wizard takes the file path in its first text box; of the three data lines
                // XYZ is refused, so the last label starting with Import must report 2 added
                // subjects.
                WhenShown(wizard, form =>
                {
                    All(form).OfType<TextBox>().First().Text = file;
                    Click(form, "Další >");
                    Click(form, "Importovat");
                    Assert.Contains("Přidáno subjektů: 2", All(form).OfType<Label>().Select(l => l.Text).Last(t => t.StartsWith("Import")));
                    Click(form, "Zavřít");
                });
                panel.ImportIdentifiers.PerformClick();
                // The imported 1234 is padded to 00001234; 12345678 is the other imported subject.
                Assert.Equal("00001234 Beta;12345678 Alfa", Rows(panel.dataGridView1, "IC", "NAZEV"));
                // The import shows all groups again, where the grid offers no new row.
                Assert.False(panel.dataGridView1.AllowUserToAddRows);
                window.Close();
            }
        }

        [Fact]
        public void ImportsSubjectsFromCsvThroughTheWizards()
        {
            Prepare(data);
            Sql(DBMonitoring.SledovaneSubjekty, "INSERT INTO Skupiny (ID, ID_UZIVATEL, NAZEV) VALUES (1, 1, 'Dodavatelé')");
            Sql(DBMonitoring.SledovaneSubjektyZP, "INSERT INTO SkupinyZP (ID, ID_UZIVATEL, NAZEV) VALUES (1, 1, 'Dlužníci')");
            // A header line, then three subjects: two with valid ICs and XYZ.
            string csv = "IČ;Název;Adresa\n12345678;Alfa;Praha\n1234;Beta;Brno\nXYZ;Chybný;\n";
            Import(Module.ModuleType.IR, "ImportWizard", csv);
            Import(Module.ModuleType.ZP, "ImportWizardZP", csv);
            // The ZP import keeps the address column and the group chosen in the helper, ID 1.
            Assert.Equal("00001234 Brno 1;12345678 Praha 1", Query(DBMonitoring.SledovaneSubjektyZP, "SELECT IC, ADRESA, SKUPINA FROM SledovaneSubjektyZP ORDER BY IC"));
        }

        /// <summary>The export button: the file named in the save dialog, then the export window until it is done.</summary>
        static void Export(MonitoredSubjects window, MonitoredSubjectBase panel, string file)
        {
            // The window's own SaveFileDialog; its file name box and save button are reached by
            // field name once its form, DialogForm, is shown.
            SaveFileDialog save = Field<SaveFileDialog>(window, "saveFileDialog1");
            WhenShown("DialogForm", form =>
            {
                Field<ComboBox>(save, "fileNameComboBox").Text = file;
                Field<Button>(save, "openSaveButton").PerformClick();
            });
            WhenShown("ExportSubjects", form =>
            {
                Button done = All(form).OfType<Button>().First();
                // Waits up to 200 times 50 ms, ten seconds, for the first button to read Ok,
                // pumping window messages meanwhile so the export window can update, then clicks
                // the button.
                for (int i = 0; i < 200 && done.Text != "Ok"; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                done.PerformClick();
            });
            // Both handlers are registered first, since the save dialog and then the export window
            // appear during this click.
            panel.ExportSubjects.PerformClick();
        }

        [Fact]
        public void ExportsSubjectsToCsvAndXml()
        {
            Prepare(data);
            Sql(DBMonitoring.SledovaneSubjektyDPH,
                "INSERT INTO SkupinyDPH (ID, ID_UZIVATEL, NAZEV) VALUES (1, 1, 'Plátci')",
                "INSERT INTO SledovaneSubjektyDPH (ID, IC, DIC, NAZEV, ADRESA, SKUPINA) VALUES (1, '11223344', 'CZ11223344', 'Gama', 'Praha', 1)",
                "INSERT INTO UctyDPH (ID, ID_SUBJEKTU, UCET, PREDCISLI, CISLO, KODBANKY) VALUES (1, 1, '19-123457/0100', '000019', '0000123457', '0100')");
            // The export reads 1000 subjects a time: the accounts of the 1000th run past the first page.
            Sql(DBMonitoring.SledovaneSubjektyDPH, Enumerable.Range(2, 999).Select(id => "INSERT INTO SledovaneSubjektyDPH (ID, DIC, NAZEV, SKUPINA) VALUES (" + id + ", 'CZ" + (10000000 + id) + "', 'S" + id + "', 1)")
                .Concat(new[] { "INSERT INTO UctyDPH (ID, ID_SUBJEKTU, UCET) VALUES (2, 1000, '1000/0100')", "INSERT INTO UctyDPH (ID, ID_SUBJEKTU, UCET) VALUES (3, 1000, '2000/0100')" }).ToArray());
            // The two files differ only in extension, and each is read and checked separately
            // below.
            string csv = Path.Combine(data.Folder, "subjekty.csv"), xml = Path.Combine(data.Folder, "subjekty.xml");
            using (MonitoredSubjects window = Open(Module.ModuleType.DPH))
            {
                var dph = Field<MonitoredSubjectDPH>(window, "monitoredSubjectDPH1");
                Export(window, dph, csv);
                Export(window, dph, xml);
                window.Close();
            }
            // The CSV is read in the program's encoding; it must hold subject 1's DIC and account
            // and 2000/0100, an account of subject 1000.
            string text = File.ReadAllText(csv, AppSettings.Encoding);
            Assert.Contains("CZ11223344", text);
            Assert.Contains("19-123457/0100", text);
            Assert.Contains("2000/0100", text);
            Assert.Contains("Gama", File.ReadAllText(xml));
            Assert.Contains("2000/0100", File.ReadAllText(xml));
        }

        [Fact]
        public void DeletingASubjectDropsItsIdentifierFromTheExportProfiles()
        {
            Prepare(data);
            // Both profile tables are emptied first, so the profile holds just the two identifiers
            // seeded here.
            Sql(DBMonitoring.Config, "DELETE FROM ZPModuleExportFileMailSledIdent", "DELETE FROM ZPModuleExportFileMailProfiles",
                "INSERT INTO ZPModuleExportFileMailProfiles (ID, NAME, SKUPINA, UZIVATEL) VALUES (1, 'Export', -1, '-1')",
                "INSERT INTO ZPModuleExportFileMailSledIdent (ID, PROFILE_ID, IDENTIFIKATOR, LASTID) VALUES (1, 1, '27074358', 0)",
                "INSERT INTO ZPModuleExportFileMailSledIdent (ID, PROFILE_ID, IDENTIFIKATOR, LASTID) VALUES (2, 1, '44332211', 0)");
            Sql(DBMonitoring.SledovaneSubjektyZP, "INSERT INTO SkupinyZP (ID, ID_UZIVATEL, NAZEV) VALUES (1, 1, 'Dlužníci')",
                "INSERT INTO SledovaneSubjektyZP (ID, IC, NAZEV, SKUPINA) VALUES (1, '27074358', 'Alfa', 1)");
            using (MonitoredSubjects window = Open(Module.ModuleType.ZP))
            {
                var zp = Field<MonitoredSubjectZP>(window, "monitoredSubjectZP1");
                // Deleting 27074358 and saving must remove it from SledovaneSubjektyZP and from
                // the profile, while 44332211, which no subject has, stays.
                Delete(zp.dataGridView1, Row(zp.dataGridView1, "IC", "27074358"));
                zp.button2.PerformClick();
                window.Close();
            }
            // An empty string means the query returned no rows.
            Assert.Equal("", Query(DBMonitoring.SledovaneSubjektyZP, "SELECT IC FROM SledovaneSubjektyZP"));
            Assert.Equal("44332211", Query(DBMonitoring.Config, "SELECT IDENTIFIKATOR FROM ZPModuleExportFileMailSledIdent"));
        }
    }
}
