/*
 * Seeds the monitoring databases with known rows through SQL, then checks what the found-events
 * grids show and what their CSV, XML and PDF exports write. Some tests open the windows through
 * ResultWindows on a separate thread (FromMainWindow), and others put a bare MdbDataView on a
 * shown form (Grid). Timers are started before each blocking modal call, so that they can read and
 * close the dialogs that call opens. WaitFor pumps the message loop until a load or an export
 * finishes. The tests share the database contents, data.Folder, Program.culture and
 * AppSettings.AppType, and the "Monitoring" collection keeps xUnit from running them in parallel
 * with each other.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Monitoring.Tests.Main;
using Xunit;
using DPH = Monitoring.WinForms.FoundEventsControlsDPH;
using IR = Monitoring.WinForms.FoundEventsControls;
using ZP = Monitoring.WinForms.FoundEventsControlsZP;

namespace Monitoring.Tests.FoundEvents
{
    /// <summary>The found-events grid (MdbDataView), the export dialogs, the PDF export and the case detail.</summary>
    [Collection("Monitoring")]
    public class FoundEventsTests
    {
        /// <summary>
        /// Collection fixture. Its Folder is where every export file of these tests is written and
        /// read back.
        /// </summary>
        readonly MonitoringData data;
        /// <summary>
        /// xUnit passes the collection's single MonitoringData instance to each test class
        /// instance.
        /// </summary>
        public FoundEventsTests(MonitoringData data) { this.data = data; }

        /// <summary>
        /// Runs one non-query against the database file with its password and asserts the state is
        /// Ok, so a failing seed statement fails the test here rather than at a later, less clear
        /// assertion.
        /// </summary>
        static void Execute(string sql, MonitoringDatabasePattern db) => Assert.Equal(DatabaseResult.StateEnum.Ok, MdbClient.ExecuteNonQuery(sql, db.Path, db.Password).State);

        /// <summary>
        /// Polls done until it is true or 30 seconds pass. The final Assert calls done once more,
        /// so a timeout fails the test instead of returning silently.
        /// </summary>
        static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            // Application.DoEvents lets this thread handle its queued messages, so grid load
            // events and WinForms timers can run while the loop waits on the same thread.
            while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
            Assert.True(done());
        }

        /// <summary>A grid on a shown window, filled by its query as the main window fills its grids.</summary>
        static MdbDataView Grid(Form host, string sql, params (MdbObjectType.MdbDatabaseClass, string)[] tables)
        {
            // ExternalTables registers each table the query names together with the database that
            // holds it, so a query may join tables from several database files.
            var view = new MdbDataView { Dock = DockStyle.Fill, TemporaryFilesFolder = ApplicationFolders.CommonApplicationData.TemporaryFolder, SqlQuery = sql };
            foreach (var (db, table) in tables) view.ExternalTables.Add(db, table);
            host.Controls.Add(view);
            host.Show();
            bool loaded = false;
            // Subscribed before StartRetrieving so that a DataLoaded raised while loading is not
            // missed.
            view.DataLoaded += () => loaded = true;
            view.StartRetrieving();
            // Returns only after DataLoaded has fired, so callers can read view.Rows at once.
            WaitFor(() => loaded);
            return view;
        }

        /// <summary>Runs one export of the dialog and returns the lines of the file it wrote; the dialog counts the rows.</summary>
        string[] Export(Form export, Action<string> save, string name, int rows)
        {
            // File.Delete does nothing for a missing file. Deleting first means the lines read at
            // the end come only from this export.
            string file = Path.Combine(data.Folder, name);
            File.Delete(file);
            // The label checked below is compared with cs-CZ text, so the culture is set before
            // the dialog is shown.
            Program.culture = new System.Globalization.CultureInfo("cs-CZ", false);
            export.Show();
            // save is one of the dialog's own save methods, such as export.SaveCSV or
            // export.SaveXML, given the full path.
            save(file);
            // The dialog's only button reads "Ok" once the export has finished. Single() throws if
            // the dialog has no button or more than one.
            WaitFor(() => export.Controls.OfType<Button>().Single().Text == "Ok");
            // The row count appears in a label as the number followed by a space and a word. For
            // rows 3 that label is "3 záznamů".
            Assert.Contains(export.Controls.OfType<Label>(), l => l.Text == rows + " záznamů");
            export.Close();
            return File.ReadAllLines(file);
        }

        /// <summary>
        /// Find with searchAllChildren true also searches nested containers. Single requires
        /// exactly one control with that name.
        /// </summary>
        static string Text(Form form, string name) => form.Controls.Find(name, true).Single().Text;
        static DataGridView GridOf(Form form, string name) => (DataGridView)form.Controls.Find(name, true).Single();

        /// <summary>Opens the case detail as the main window does (modal), reads it once it shows and closes it.</summary>
        static string Detail(bool fullText, string spisZnacka, Func<Form, string> read)
        {
            // Stays null if no detail window appears while ShowSpisZn runs.
            string seen = null;
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            // Every 300 ms this looks for an open FoundSpisZn. The timer is stopped before read
            // runs so a later tick cannot read the same window again, and Close ends the modal
            // call below.
            timer.Tick += (s, e) =>
            {
                var detail = Application.OpenForms.OfType<WinForms.FoundSpisZn>().FirstOrDefault();
                if (detail == null) return;
                timer.Stop();
                seen = read(detail);
                detail.Close();
            };
            timer.Start();
            // ShowSpisZn does not return until the detail window is closed. The timer's ticks run
            // inside that modal loop, so seen is set by the time the method returns.
            new WinForms.FoundSpisZn(fullText).ShowSpisZn(spisZnacka);
            return seen;
        }

        /// <summary>Runs the test on the results window that the main window opens (open), on its own thread, once its rows are loaded.</summary>
        static void FromMainWindow<T>(Func<ResultWindows, T> open, Action<T> test) where T : WinForms.FoundEventsWindow
        {
            // Set before the windows are created, so their labels and exports use cs-CZ text.
            Program.culture = new System.Globalization.CultureInfo("cs-CZ", false);
            MainWindow.MainWindowTests.OnItsOwnThread(() =>
            {
                // The window is opened with an empty argument list, and main is disposed in the
                // finally block even when an assertion inside test throws.
                var main = new ResultWindows(new string[0]);
                try
                {
                    T window = open(main);
                    // The grid's DataSource is set once its rows have been loaded, so test always
                    // sees the rows.
                    WaitFor(() => window.mdbDataView1.DataSource != null);
                    test(window);
                }
                finally { main.Dispose(); }
            });
        }

        /// <summary>Changes the window's state and waits until its rows are loaded again.</summary>
        static void Reload(WinForms.FoundEventsWindow window, Action change)
        {
            // The handler is attached before change runs, so a load that change triggers at once
            // is still caught. It is detached afterwards so handlers do not pile up on the grid
            // over several reloads.
            bool loaded = false;
            MdbDataView.DataLoadedEventHandler done = () => loaded = true;
            window.mdbDataView1.DataLoaded += done;
            change();
            WaitFor(() => loaded);
            window.mdbDataView1.DataLoaded -= done;
        }

        /// <summary>
        /// The column's values in the order the grid shows them, which is the order the exports are
        /// expected to follow.
        /// </summary>
        static string[] Shown(WinForms.FoundEventsWindow window, string column) => window.mdbDataView1.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value.ToString()).ToArray();

        /// <summary>Exports as the window's export button does; a timer closes the PDF's message box, and the export dialog once done, and returns what that dialog said.</summary>
        string ExportFrom(WinForms.FoundEventsWindow window, string name, IR.Export.FileType type)
        {
            // said stays null if the export dialog never reaches its "Ok" state.
            string file = Path.Combine(data.Folder, name), said = null;
            // CSV targets whose name starts with "existing" are kept, so a test can export onto an
            // existing file. "existing.csv" exported as CSV survives, while "existing.xml" or
            // "ir.csv" is deleted first.
            if (type != IR.Export.FileType.CSV || !name.StartsWith("existing")) File.Delete(file);
            using (var close = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // Every 100 ms each modal form is checked. A form whose type name does not start
                // with ExportData, such as the PDF's message box, is closed at once. The export
                // dialog is closed only after its button reads "Ok", and its label texts are
                // joined with "|" into said first.
                close.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        if (!dialog.GetType().Name.StartsWith("ExportData")) dialog.Close();
                        else if (dialog.Controls.OfType<Button>().Single().Text == "Ok")
                        {
                            said = string.Join("|", dialog.Controls.OfType<Label>().Select(l => l.Text));
                            dialog.Close();
                        }
                };
                close.Start();
                // Export blocks while its modal dialogs are open, and the timer closes them from
                // inside that modal loop. The using block disposes the timer after Export returns.
                window.Export(file, type);
            }
            return said;
        }

        /// <summary>The lines of text that the PDF report draws: one a row, and the footer of each page.</summary>
        static int PdfTextLines(string file) =>
            PdfSharp.Pdf.IO.PdfReader.Open(file, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify).Pages.Cast<PdfSharp.Pdf.PdfPage>()
                .Sum(p => PdfSharp.Pdf.Content.ContentReader.ReadContent(p).OfType<PdfSharp.Pdf.Content.Objects.COperator>().Count(o => o.OpCode.OpCodeName == PdfSharp.Pdf.Content.Objects.OpCodeName.Tj));

        /// <summary>Exports the window's rows to name.csv, .xml and .pdf; each holds the rows shown (the CSV's column, the XML's element, a PDF line a row).</summary>
        void ExportsHold(WinForms.FoundEventsWindow window, string[] shown, string name, int csvColumn, string xmlElement)
        {
            // The export dialog must report one record for each shown row.
            Assert.Contains(shown.Length + " záznamů", ExportFrom(window, name + ".csv", IR.Export.FileType.CSV));
            // The header line is skipped, each line is split on ';' and the surrounding quotes are
            // trimmed from the chosen column.
            Assert.Equal(shown, File.ReadAllLines(Path.Combine(data.Folder, name + ".csv")).Skip(1).Select(l => l.Split(';')[csvColumn].Trim('"')));
            Assert.Contains(shown.Length + " záznamů", ExportFrom(window, name + ".xml", IR.Export.FileType.XML));
            // Takes the text between the first '>' and the next '<'. For the line
            // <POPISUDALOSTI>Událost 3</POPISUDALOSTI>, Split('>')[1] is "Událost
            // 3</POPISUDALOSTI" and Split('<')[0] leaves "Událost 3".
            Assert.Equal(shown, File.ReadAllLines(Path.Combine(data.Folder, name + ".xml")).Where(l => l.Contains("<" + xmlElement + ">")).Select(l => l.Split('>')[1].Split('<')[0]));
            ExportFrom(window, name + ".pdf", IR.Export.FileType.PDF);
            // One text line for each row plus one footer, which holds when the rows fit on one
            // page. Three rows give 4.
            Assert.Equal(shown.Length + 1, PdfTextLines(Path.Combine(data.Folder, name + ".pdf")));
        }

        /// <summary>
        /// Clears the three tables and adds two subjects on cases 11 and 12. It then adds three
        /// events: ids 1 and 2 on case 11, id 3 on case 12, with ODDIL A, B, A. Only event 1 is
        /// marked read (PRECTENO 1).
        /// </summary>
        static void IrEvents()
        {
            Execute("DELETE FROM Vysledky", MonitoringDatabase.Vysledky);
            Execute("DELETE FROM Subjekty", MonitoringDatabase.DataSubjekty);
            Execute("DELETE FROM SledovaneSubjekty", MonitoringDatabase.SledovaneSubjekty);
            Execute("INSERT INTO Subjekty (ID, SPISZNACKA, NAZEVOSOBY, IC, STATE, DRUHROLEVRIZENI) VALUES (1, 'INS 11/2024', 'Alfa s.r.o.', '12345678', 'ACTIVE', 'DLUŽNÍK')", MonitoringDatabase.DataSubjekty);
            Execute("INSERT INTO Subjekty (ID, SPISZNACKA, NAZEVOSOBY, IC, STATE, DRUHROLEVRIZENI) VALUES (2, 'INS 12/2024', 'Úpadce a.s.', '87654321', 'ACTIVE', 'DLUŽNÍK')", MonitoringDatabase.DataSubjekty);
            // The tuple (2, 11, "B", 0) yields ID 2, case number 11, TYPTEXT 'Událost 2', ODDIL
            // 'B', PORADIVODDILU 2 and PRECTENO 0. The date and the link are built from the id in
            // the same way.
            foreach (var (id, spis, oddil, read) in new[] { (1, 11, "A", 1), (2, 11, "B", 0), (3, 12, "A", 0) })
                Execute(string.Format("INSERT INTO Vysledky (ID, SPISZNACKA, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, DATUMPRAVNIMOCI, VEDLDOKUMENT, PRECTENO) VALUES ({0}, 'INS {1}/2024', 'Událost {0}', 'http://doc/{0}', #2024-01-0{0}#, '{2}', {0}, 'KONKURS', '', 0, {3})", id, spis, oddil, read), MonitoringDatabase.Vysledky);
        }

        /// <summary>
        /// The default view lists the three events with the highest id first. Column 4 of the CSV
        /// holds the event text under its Czech header.
        /// </summary>
        [Fact]
        public void IrWindowExportsTheRowsItShowsToCsvXmlAndPdf()
        {
            IrEvents();
            FromMainWindow(main => { main.ShowFoundEvents(false); return main.FoundEventsForm; }, window =>
            {
                string[] shown = Shown(window, "POPISUDALOSTI");
                Assert.Equal(new[] { "Událost 3", "Událost 2", "Událost 1" }, shown);
                ExportsHold(window, shown, "ir", 4, "POPISUDALOSTI");
                Assert.Equal("Popis události", File.ReadAllLines(Path.Combine(data.Folder, "ir.csv"))[0].Split(';')[4].Trim('"'));
                window.mdbDataView1.ClearSelection();
                // The chained assignment runs from the right: OnlySelected is checked, then rows 2
                // and 0 are selected. Only those two rows, "Událost 3" and "Událost 1", are
                // exported, in grid order.
                window.mdbDataView1.Rows[0].Selected = window.mdbDataView1.Rows[2].Selected = window.OnlySelected.Checked = true;
                Assert.Contains("2 záznamů", ExportFrom(window, "ir2.csv", IR.Export.FileType.CSV));
                Assert.Equal(new[] { "Událost 3", "Událost 1" }, File.ReadAllLines(Path.Combine(data.Folder, "ir2.csv")).Skip(1).Select(l => l.Split(';')[4].Trim('"')));
            });
        }

        /// <summary>
        /// Each step narrows the grid. OnlyUnread drops event 1. ODDIL "A" then also drops event 2,
        /// which is in B. The subjects view lists both subjects, and the full-text search keeps
        /// only one of them.
        /// </summary>
        [Fact]
        public void IrWindowsViewsAndFiltersNarrowTheRowsItShowsAndExports()
        {
            IrEvents();
            FromMainWindow(main => { main.ShowFoundEvents(false); return main.FoundEventsForm; }, window =>
            {
                Reload(window, () => window.OnlyUnread.Checked = true);
                Assert.Equal(new[] { "Událost 3", "Událost 2" }, Shown(window, "POPISUDALOSTI"));
                // Setting Events.Oddil alone does not reload the grid. ReloadData is what triggers
                // the DataLoaded that Reload waits for.
                Reload(window, () => { window.Events.Oddil = "A"; window.ReloadData(); });
                Assert.Equal(new[] { "Událost 3" }, Shown(window, "POPISUDALOSTI"));
                // Oddil is cleared in the same change that switches to the subjects view.
                Reload(window, () => { window.Events.Oddil = ""; window.ViewType.SelectedItem = IR.MainMenu.ViewTypeEnum.AllSubjects; });
                Assert.Equal(new[] { "Úpadce a.s.", "Alfa s.r.o." }, Shown(window, "NAZEVOSOBY"));
                // The lowercase search term matches the subject whose name begins with a capital
                // Ú, and only that subject is listed.
                Reload(window, () => { window.ActivateFullText("úpadce"); window.ReloadFullText(); });
                Assert.Equal(new[] { "Úpadce a.s." }, Shown(window, "NAZEVOSOBY"));
                Reload(window, () => { window.ActivateFullText("alfa"); window.ReloadFullText(); });
                // Only the export is checked for the "alfa" search: a four-column header and one
                // row, whose last column is the state taken from its events.
                Assert.Contains("1 záznamů", ExportFrom(window, "subjects.csv", IR.Export.FileType.CSV));
                Assert.Equal(new[] { "\"Spisová značka\";\"Název subjektu\";\"IČ\";\"Stav řízení\"", "\"INS 11/2024\";\"Alfa s.r.o.\";\"12345678\";\"KONKURS\"" },
                    File.ReadAllLines(Path.Combine(data.Folder, "subjects.csv")));
            });
        }

        /// <summary>
        /// ExportFrom keeps the prepared "existing.csv". The dialog's labels must report an error,
        /// and the check after FromMainWindow returns shows the file still holds "kept".
        /// </summary>
        [Fact]
        public void AnExportToAFileThatExistsEndsInTheDialogWithItsError()
        {
            IrEvents();
            File.WriteAllText(Path.Combine(data.Folder, "existing.csv"), "kept");
            FromMainWindow(main => { main.ShowFoundEvents(false); return main.FoundEventsForm; }, window =>
                Assert.Contains("Chyba: ", ExportFrom(window, "existing.csv", IR.Export.FileType.CSV)));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(data.Folder, "existing.csv")));
        }

        /// <summary>
        /// Of the three subject rows, the default view shows two, Beta then Alfa. Row 3, the one
        /// with HISTORIE 1, is not among them. Accounts are stored with CELKOVY_STAV 1 and 3.
        /// </summary>
        [Fact]
        public void DphWindowExportsTheRowsOfItsSubjectAndAccountViews()
        {
            Execute("DELETE FROM SubjektyDPH", MonitoringDatabase.VysledkyDPH);
            Execute("DELETE FROM UctyDPH", MonitoringDatabase.VysledkyDPH);
            foreach (var (id, dic, nazev, historie) in new[] { (1, "CZ11111111", "Alfa", 0), (2, "CZ22222222", "Beta", 0), (3, "CZ11111111", "Alfa dříve", 1) })
                Execute(string.Format("INSERT INTO SubjektyDPH (ID, DIC, DIC_ORIGINAL, NAZEV, CELKOVY_STAV, PLATCE_DPH, NESPOLEHLIVY_PLATCE, HISTORIE, PRECTENO, ID_SKUPINY) VALUES ({0}, '{1}', '{1}', '{2}', 'V pořádku', 'ANO', 'NE', {3}, 0, 1)", id, dic, nazev, historie), MonitoringDatabase.VysledkyDPH);
            foreach (var (id, ucet, stav) in new[] { (1, "123/0100", 1), (2, "456/0300", 3) })
                Execute(string.Format("INSERT INTO UctyDPH (ID, ID_COMPANY, DIC, UCET, CELKOVY_STAV, CELKOVY_STAV_TEXT, MONITOROVANY, HISTORIE, PRECTENO) VALUES ({0}, 1, 'CZ11111111', '{1}', {2}, 'stav {2}', 1, 0, 0)", id, ucet, stav), MonitoringDatabase.VysledkyDPH);
            // Quotes are put into TYP_SUBJEKTU so the CSV check below can see how the export
            // escapes them.
            Execute("UPDATE SubjektyDPH SET TYP_SUBJEKTU = 'a.s. \"v likvidaci\"' WHERE ID = 2", MonitoringDatabase.VysledkyDPH);
            FromMainWindow(main => { main.ShowFoundEventsDPH(false); return main.FoundEventsFormDPH; }, window =>
            {
                string[] shown = Shown(window, "NAZEV");
                Assert.Equal(new[] { "Beta", "Alfa" }, shown);
                Assert.Contains("2 záznamů", ExportFrom(window, "dph.csv", IR.Export.FileType.CSV));
                Assert.Equal(shown, File.ReadAllLines(Path.Combine(data.Folder, "dph.csv")).Skip(1).Select(l => l.Split(';')[3].Trim('"')));
                // Each inner quote is doubled inside the quoted field: a.s. "v likvidaci" becomes
                // "a.s. ""v likvidaci""".
                Assert.Contains("\"Beta\";\"a.s. \"\"v likvidaci\"\"\";", File.ReadAllText(Path.Combine(data.Folder, "dph.csv")));
                ExportFrom(window, "dph.pdf", IR.Export.FileType.PDF);
                // Two rows on one page give 2 + 1 = 3 text lines.
                Assert.Equal(shown.Length + 1, PdfTextLines(Path.Combine(data.Folder, "dph.pdf")));

                // The invalid-accounts view lists only the account with CELKOVY_STAV 3, not the
                // one with 1.
                Reload(window, () => window.ViewType.SelectedItem = DPH.MainMenu.ViewTypeEnum.AccountsInvalid);
                Assert.Equal(new[] { "456/0300" }, Shown(window, "UCET"));
                Assert.Contains("1 záznamů", ExportFrom(window, "ucty.xml", IR.Export.FileType.XML));
                Assert.Equal(new[] { "456/0300" }, File.ReadAllLines(Path.Combine(data.Folder, "ucty.xml")).Where(l => l.Contains("<Účet>")).Select(l => l.Split('>')[1].Split('<')[0]));

                // Gama is added while the window is open and appears only after the view is
                // reloaded. The view then lists Gama, Beta, Alfa, so selecting rows 0 and 2
                // exports Gama and Alfa.
                Execute("INSERT INTO SubjektyDPH (ID, DIC, DIC_ORIGINAL, NAZEV, CELKOVY_STAV, PLATCE_DPH, NESPOLEHLIVY_PLATCE, HISTORIE, PRECTENO, ID_SKUPINY) VALUES (4, 'CZ33333333', 'CZ33333333', 'Gama', 'V pořádku', 'ANO', 'NE', 0, 0, 1)", MonitoringDatabase.VysledkyDPH);
                Reload(window, () => window.ViewType.SelectedItem = DPH.MainMenu.ViewTypeEnum.AllSujectsDPH);
                window.mdbDataView1.ClearSelection();
                window.mdbDataView1.Rows[0].Selected = window.mdbDataView1.Rows[2].Selected = window.OnlySelected.Checked = true;
                Assert.Contains("2 záznamů", ExportFrom(window, "dph2.csv", IR.Export.FileType.CSV));
                Assert.Equal(new[] { "Gama", "Alfa" }, File.ReadAllLines(Path.Combine(data.Folder, "dph2.csv")).Skip(1).Select(l => l.Split(';')[3].Trim('"')));

                // Unchecked so the detail export holds all three rows. ShowPoznamky is set within
                // the same change as the view switch, before the reload.
                window.OnlySelected.Checked = false;
                Reload(window, () => { window.Menu.ShowPoznamky = true; window.ViewType.SelectedItem = DPH.MainMenu.ViewTypeEnum.AllSubjectsDPHDetail; });
                Assert.Contains("3 záznamů", ExportFrom(window, "detail.xml", IR.Export.FileType.XML));
                string[] detail = File.ReadAllLines(Path.Combine(data.Folder, "detail.xml"));
                // Contains("<Adresa") matches any element whose name starts that way. The checks
                // ask for one such element for each of the three rows.
                Assert.Equal(3, detail.Count(l => l.Contains("<Adresa")));
                Assert.Equal(3, detail.Count(l => l.Contains("<Typ_osoby")));
            });
        }

        /// <summary>
        /// IC is the id written twice and DLUH is the id followed by "00", so id 2 gives IC '22'
        /// and DLUH 200. The SubjectsWithRecord view leaves out Beta, whose STATUS is NOTDEBTOR,
        /// and lists Gama then Alfa.
        /// </summary>
        [Fact]
        public void ZpWindowExportsTheRowsOfItsViewToCsvXmlAndPdf()
        {
            Execute("DELETE FROM VysledkyZP", MonitoringDatabase.VysledkyZP);
            foreach (var (id, nazev, status) in new[] { (1, "Alfa", "DEBTOR"), (2, "Beta", "NOTDEBTOR"), (3, "Gama", "DEBTOR") })
                Execute(string.Format("INSERT INTO VysledkyZP (ID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES ({0}, '{0}{0}', '{1}', 'Praha', {0}00, 'VZP', '{2}', 0)", id, nazev, status), MonitoringDatabase.VysledkyZP);
            Execute("UPDATE VysledkyZP SET ADRESA = 'Praha \"Stare Mesto\"' WHERE ID = 1", MonitoringDatabase.VysledkyZP);
            FromMainWindow(main => { main.ShowFoundEventsZP(false); return main.FoundEventsFormZP; }, window =>
            {
                Assert.Equal(3, window.mdbDataView1.Rows.Count);
                Reload(window, () => window.ViewType.SelectedItem = ZP.MainMenu.ViewTypeEnum.SubjectsWithRecord);
                string[] shown = Shown(window, "NAZEV");
                Assert.Equal(new[] { "Gama", "Alfa" }, shown);
                ExportsHold(window, shown, "zp", 2, "Název_subjektu");
                // As in the DPH test, the quotes inside ADRESA are doubled within the quoted CSV
                // field.
                Assert.Contains("\"Alfa\";\"Praha \"\"Stare Mesto\"\"\";", File.ReadAllText(Path.Combine(data.Folder, "zp.csv")));
            });
        }

        /// <summary>
        /// The query keeps rows that are not NOTDEBTOR and are unread, with the highest id first,
        /// so the grid lists Delta, Gama, Alfa.
        /// </summary>
        [Fact]
        public void ZpResultsAreListedAndExportedAllOrSelected()
        {
            Execute("DELETE FROM VysledkyZP", MonitoringDatabase.VysledkyZP);
            foreach (var (id, nazev, status) in new[] { (1, "Alfa", "DEBTOR"), (2, "Beta", "NOTDEBTOR"), (3, "Gama", "DEBTOR"), (4, "Delta", "DEBTOR") })
                Execute(string.Format("INSERT INTO VysledkyZP (ID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES ({0}, '{0}{0}', '{1}', 'Praha', {0}00, 'VZP', '{2}', 0)", id, nazev, status), MonitoringDatabase.VysledkyZP);
            using (var host = new Form())
            {
                MdbDataView view = Grid(host, "SELECT ID, IC, NAZEV, ADRESA, DLUH, TYP FROM VysledkyZP WHERE STATUS <> 'NOTDEBTOR' AND PRECTENO = 0 ORDER BY ID DESC",
                    (Databases.VysledkyZP.VysledkyZP.GetThisDatabase(), "VysledkyZP"));
                Assert.Equal(new[] { "Delta", "Gama", "Alfa" }, view.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["NAZEV"].Value));

                // The whole grid is exported. The first data line is the highest id: id 4 gives IC
                // 44 and DLUH 400.
                var export = new ZP.ExportDataZP(view, ZP.MainMenu.ViewTypeEnum.AllSujectsZP, false, false);
                Assert.Equal(new[] { "\"ID\";\"IČ\";\"Název subjektu\";\"Adresa\";\"Dluh - v Kč\";\"Zdravotní pojišťovny\"", "\"4\";\"44\";\"Delta\";\"Praha\";\"400\";\"VZP\"" },
                    Export(export, export.SaveCSV, "zp.csv", 3).Take(2));

                view.ClearSelection();
                view.Rows[1].Selected = true;
                // ExportSelected is set by the initializer after the constructor has run, so only
                // the one selected row, Gama, is written.
                export = new ZP.ExportDataZP(view, ZP.MainMenu.ViewTypeEnum.AllSujectsZP, false, false) { ExportSelected = true };
                Assert.Equal(new[] { "Gama" }, Export(export, export.SaveCSV, "zp1.csv", 1).Skip(1).Select(l => l.Split(';')[2].Trim('"')));

                // The selection is not cleared here, so rows 1 and 2 are both selected. The XML
                // lists them in grid order, Gama then Alfa.
                view.Rows[2].Selected = true;
                export = new ZP.ExportDataZP(view, ZP.MainMenu.ViewTypeEnum.AllSujectsZP, false, false) { ExportSelected = true };
                string xml = string.Join("\n", Export(export, export.SaveXML, "zp2.xml", 2));
                Assert.Contains("<platci_ZP>", xml);
                Assert.Equal(new[] { "Gama", "Alfa" }, xml.Split('\n').Where(l => l.Contains("<Název_subjektu>")).Select(l => l.Split('>')[1].Split('<')[0]));

                // With rows 0 and 2 selected, the export skips Gama and writes Delta and Alfa.
                view.ClearSelection();
                view.Rows[0].Selected = view.Rows[2].Selected = true;
                export = new ZP.ExportDataZP(view, ZP.MainMenu.ViewTypeEnum.AllSujectsZP, false, false) { ExportSelected = true };
                Assert.Equal(new[] { "Delta", "Alfa" }, Export(export, export.SaveXML, "zp3.xml", 2).Where(l => l.Contains("<Název_subjektu>")).Select(l => l.Split('>')[1].Split('<')[0]));
            }
        }

        /// <summary>
        /// Replaces the notes settings with one note column, NOTE_0, titled "Obchodník". The
        /// finally block writes the original text back, sets AppType to CompanyData and reloads
        /// Poznamky, so later tests in the collection see the earlier notes settings.
        /// </summary>
        [Fact]
        public void IrEventsOfTheExtendedEditionAreExportedWithTheNoteColumnsOfTheSettings()
        {
            string notes = Path.Combine(ApplicationFolders.CommonApplicationData.UserData, "NotesSettings.ini");
            string before = File.ReadAllText(notes);
            File.WriteAllText(notes, "{\"CEN\":null,\"MIR\":[{\"DATATYPE\":\"1\",\"NAME\":\"NOTE_0\",\"TEXT_NAME\":\"Obchodník\"}],\"MNP\":null,\"MZP\":null}");
            try
            {
                // CheckAll must succeed before the export runs, and the assertion message carries
                // its exception, if any.
                Assert.True(BeforeRun.BeforeRun.CheckAll(), BeforeRun.BeforeRun.Ex?.ToString());
                AppSettings.AppType = AppSettings.AppTypeEnum.FullDataExtended;
                Execute("DELETE FROM Vysledky", MonitoringDatabase.Vysledky);
                Execute("DELETE FROM Subjekty", MonitoringDatabase.DataSubjekty);
                Execute("DELETE FROM SledovaneSubjekty", MonitoringDatabase.SledovaneSubjekty);
                Execute("INSERT INTO Subjekty (ID, SPISZNACKA, NAZEVOSOBY, IC, STATE, DRUHROLEVRIZENI) VALUES (1, 'INS 11/2024', 'Alfa s.r.o.', '12345678', 'ACTIVE', 'DLUŽNÍK')", MonitoringDatabase.DataSubjekty);
                // The watched subject is matched to the case's subject by IC. The join below adds
                // its USERSYS, POZNAMKA and NOTE_0 values to every event.
                Execute("INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, USERSYS, POZNAMKA, SKUPINA, NOTE_0) VALUES (1, '12345678', 'Alfa', 'SYS1', 'dodavatel', 1, 'Novák')", MonitoringDatabase.SledovaneSubjekty);
                for (int i = 1; i <= 3; i++)
                    Execute(string.Format("INSERT INTO Vysledky (ID, SPISZNACKA, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, DATUMPRAVNIMOCI, VEDLDOKUMENT, PRECTENO) VALUES ({0}, 'INS 11/2024', 'Událost {0}', 'http://doc/{0}', #2024-01-0{0}#, 'A', {0}, 'KONKURS', '', 0, 0)", i), MonitoringDatabase.Vysledky);
                using (var host = new Form())
                {
                    // The join spans three database files, so each table is registered with its
                    // own database.
                    MdbDataView view = Grid(host, "SELECT TBL1.ID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.IC, TBL2.RC, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, TBL1.DATUMPRAVNIMOCI, TBL1.VEDLDOKUMENT, TBL3.USERSYS, TBL3.POZNAMKA, TBL3.NOTE_0 " +
                        "FROM (Vysledky AS TBL1 INNER JOIN Subjekty AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA) INNER JOIN SledovaneSubjekty AS TBL3 ON TBL2.IC = TBL3.IC ORDER BY TBL1.ID",
                        (Databases.Vysledky.Vysledky.GetThisDatabase(), "Vysledky"), (Databases.DataSubjekty.Subjekty.GetThisDatabase(), "Subjekty"),
                        (Databases.SledovaneSubjekty.SledovaneSubjektyDB.GetThisDatabase(), "SledovaneSubjekty"));
                    // Row 2 is selected before row 1, yet the export lists "Událost 2" before
                    // "Událost 3". Selected rows are written in grid order, not in the order they
                    // were selected.
                    view.ClearSelection();
                    view.Rows[2].Selected = true;
                    view.Rows[1].Selected = true;
                    var export = new IR.ExportData(view, IR.MainMenu.ViewTypeEnum.AllEvents, true) { ExportSelected = true };
                    string[] lines = Export(export, export.SaveCSV, "ir.csv", 2);
                    // Fixed columns come first. The header ends with the title of the note column
                    // defined in the settings, not with its field name NOTE_0.
                    Assert.StartsWith("\"ID\";\"Spisová značka\";\"Název subjektu\";\"IČ\";\"RČ\";", lines[0]);
                    Assert.EndsWith("\"Systém uživatele\";\"Poznámka\";\"Obchodník\"", lines[0]);
                    // Column 5 holds the event text (TYPTEXT as POPISUDALOSTI).
                    Assert.Equal(new[] { "Událost 2", "Událost 3" }, lines.Skip(1).Select(l => l.Split(';')[5].Trim('"')));
                    Assert.EndsWith("\"SYS1\";\"dodavatel\";\"Novák\"", lines[1]);
                }
            }
            finally
            {
                AppSettings.AppType = AppSettings.AppTypeEnum.CompanyData;
                File.WriteAllText(notes, before);
                Poznamky.Load();
            }
        }

        /// <summary>
        /// XML export of the grid's one row: the root element is platci_DPH, and the '&amp;' in the
        /// name is written as &amp;amp;.
        /// </summary>
        [Fact]
        public void DphFullTextResultsAreExportedToXml()
        {
            Execute("DELETE FROM SubjektyDPH", MonitoringDatabase.VysledkyDPH);
            Execute("INSERT INTO SubjektyDPH (ID, DIC, NAZEV, CELKOVY_STAV, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, HISTORIE, PRECTENO) VALUES (1, 'CZ12345678', 'Alfa & syn', 'Je nespolehlivý plátce', 'ANO', 'ANO', 0, 0)", MonitoringDatabase.VysledkyDPH);
            using (var host = new Form())
            {
                MdbDataView view = Grid(host, "SELECT ID, DIC, NAZEV, CELKOVY_STAV, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, CAS AS LAST_UPDATE FROM SubjektyDPH",
                    (Databases.VysledkyDPH.VysledkyDPH.GetThisDatabase(), "SubjektyDPH"));
                var export = new DPH.ExportDataDPH(view, DPH.MainMenu.ViewTypeEnum.AllSujectsDPH, false, true);
                string xml = string.Join("\n", Export(export, export.SaveXML, "dph.xml", 1));
                Assert.Contains("<platci_DPH>", xml);
                Assert.Contains(">CZ12345678<", xml);
                Assert.Contains(">Alfa &amp; syn<", xml);
            }
        }

        [Fact]
        public void EventsArePrintedToAPdfWithItsFooterFont()
        {
            // Uses the events already in Vysledky; the assertions below expect one page.
            using (var host = new Form())
            {
                MdbDataView view = Grid(host, "SELECT ID, SPISZNACKA FROM Vysledky", (Databases.Vysledky.Vysledky.GetThisDatabase(), "Vysledky"));
                string file = Path.Combine(data.Folder, "events.pdf");
                // the export shows the memory it took in a message box: closed here as a user would
                var close = new System.Windows.Forms.Timer { Interval = 100 };
                // Closes every open form other than host, which takes in the message box the
                // export shows.
                close.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != host).ToList()) box.Close(); };
                close.Start();
                // Record.Exception captures the exception instead of throwing it, so the file can
                // still be checked afterwards.
                Exception error = Record.Exception(() => new IR.ExportToPdf.MdbDataViewToPdf(view).GeneratePdf_Events(file));
                close.Stop();
                // handing the file to a PDF viewer needs a desktop: Mono's shell execute refuses it here
                Assert.True(error == null || error is Win32Exception, error?.ToString());
                // The file is opened in Import mode only to read its page count and document info.
                var pdf = PdfSharp.Pdf.IO.PdfReader.Open(file, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                Assert.Equal(1, pdf.PageCount);
                Assert.Equal("Monitoring insolvenčního rejstříku", pdf.Info.Title);
                // The footer font's name appears in the file when read as text.
                Assert.Contains("Carlito", File.ReadAllText(file));
            }
        }

        /// <summary>
        /// Removes earlier StavRizeni rows whose names start with T_, then adds two states. Events:
        /// 1 in A with T_1, 2 and 3 in B with T_2 (3 with VEDLDOKUMENT 1), 4 in P with T_2. The
        /// expected tab labels count 1, 2 and 1 events.
        /// </summary>
        [Fact]
        public void CaseDetailShowsTheDebtorItsEventTabsAndStatesAndKeepsItsSize()
        {
            Execute("DELETE FROM Vysledky", MonitoringDatabase.Vysledky);
            Execute("DELETE FROM Subjekty", MonitoringDatabase.DataSubjekty);
            Execute("DELETE FROM SledovaneSubjekty", MonitoringDatabase.SledovaneSubjekty);
            Execute("DELETE FROM StavRizeni WHERE NAZEV LIKE 'T_%'", MonitoringDatabase.Vysledky);
            Execute("INSERT INTO StavRizeni (NAZEV, POPIS) VALUES ('T_1', 'Moratorium')", MonitoringDatabase.Vysledky);
            Execute("INSERT INTO StavRizeni (NAZEV, POPIS) VALUES ('T_2', 'Konkurs')", MonitoringDatabase.Vysledky);
            Execute("INSERT INTO Subjekty (ID, SPISZNACKA, NAZEVOSOBY, IC, ULICE, CISLOPOPISNE, MESTO, PSC, STATE, DRUHROLEVRIZENI) VALUES (1, 'INS 1234/2020', 'Alfa s.r.o.', '12345678', 'Dlouhá', '1', 'Praha', '11000', 'ACTIVE', 'DLUŽNÍK')", MonitoringDatabase.DataSubjekty);
            Execute("INSERT INTO Skupiny (ID, NAZEV) VALUES (77, 'Obchod')", MonitoringDatabase.SledovaneSubjekty);
            Execute("INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, SKUPINA) VALUES (1, '12345678', 'Alfa', 77)", MonitoringDatabase.SledovaneSubjekty);
            foreach (var (id, oddil, stav, vd) in new[] { (1, "A", "T_1", 0), (2, "B", "T_2", 0), (3, "B", "T_2", 1), (4, "P", "T_2", 0) })
                Execute(string.Format("INSERT INTO Vysledky (ID, SPISZNACKA, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, DATUMPRAVNIMOCI, VEDLDOKUMENT) VALUES ({0}, 'INS 1234/2020', 'Událost {0}', 'https://isir.example/doc/{0}', #2020-02-0{0}#, '{1}', {0}, '{2}', '', {3})", id, oddil, stav, vd), MonitoringDatabase.Vysledky);

            // Joins the detail's width, its labels and some grid values with "|", then widens the
            // window by 40 before the timer closes it.
            Func<Form, string> read = detail =>
            {
                string seen = string.Join("|", detail.Width, Text(detail, "_02_STAV"), Text(detail, "_03_NAZEV_SUBJEKTU"), Text(detail, "_04_IC"), Text(detail, "_05_ADRESA"),
                    Text(detail, "_01"), Text(detail, "_02"), Text(detail, "_05"), GridOf(detail, "_02_RIZENI_PO_UPADKU").Rows[0].Cells[4].Value,
                    string.Join(",", GridOf(detail, "dataGridView1").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value)), GridOf(detail, "dataGridView2").Rows.Count);
                detail.Width += 40;
                return seen;
            };
            // The case state shown is Konkurs, the description of T_2. The first row of the
            // after-bankruptcy grid holds event 2's document link. The states grid lists both
            // descriptions in order.
            Assert.Equal("900|Konkurs|Alfa s.r.o.|12345678|Dlouhá, 1, Praha, 11000|Řízení před úpadkem (1)|Řízení po úpadku (2)|Přihlášky pohledávky (1)|https://isir.example/doc/2|Moratorium,Konkurs|1",
                Detail(false, "INS 1234/2020", read));
            // The first opening starts at 900 and is widened to 940 before closing. The second
            // opening starts at 940, so the width is kept between openings.
            Assert.StartsWith("940|", Detail(false, "INS 1234/2020", read));
            // After the second read has widened the window to 940 + 40, the stored width is 980.
            Assert.Equal(980, WindowSize.FOUNDSPISZN_WIDTH);
        }

        [Fact]
        public void FullTextDetailCopiesTheCaseFromTheDataFilesWithPublicDocumentLinks()
        {
            // Creates a data file holding one event whose document link uses the internal service
            // path.
            string file = Path.Combine(ApplicationFolders.CommonApplicationData.ApplicationData, "DATAFILE001.dat");
            EventsUpdateTests.EventsUpdateData.NewDatabase(file, Databases.DataUdalosti.TablesDefinition.Udalosti,
                "INSERT INTO DATA (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, VEDLDOKUMENT) VALUES (1, 10, 'INS 5/2024', 1, 'Vyhláška', 'https://isir.justice.cz:8443/isir_ws/doc/Document?idDokument=42', #2024-03-01#, 'A', 1, 'T_1', 0)");
            try
            {
                // linked into the results under the file's name, as the events update links its data files
                MdbDatabaseManager.LinkTable(new MdbObjectType.MdbDatabaseClass(file), "DATA", Databases.Vysledky.Vysledky.GetThisDatabase(), "DATAFILE001");
                // With VysledkyFullText emptied, the detail has to take the case from the linked
                // data file.
                Execute("DELETE FROM VysledkyFullText", MonitoringDatabase.Vysledky);
                Execute("INSERT INTO Subjekty (ID, SPISZNACKA, NAZEVOSOBY, IC, STATE, DRUHROLEVRIZENI) VALUES (9, 'INS 5/2024', 'Beta a.s.', '87654321', 'ACTIVE', 'DLUŽNÍK')", MonitoringDatabase.DataSubjekty);
                // The full-text detail shows one event before bankruptcy, and its link has the
                // public service path in place of the path stored in the data file.
                Assert.Equal("Řízení před úpadkem (1)|https://isir.justice.cz:8443/isir_public_ws/doc/Document?idDokument=42",
                    Detail(true, "INS 5/2024", d => Text(d, "_01") + "|" + GridOf(d, "_01_RIZENI_PRED_UPADKEM").Rows[0].Cells[4].Value));
            }
            finally
            {
                // Unlinks the table and restores the events-update data, whether or not the
                // assertion passed.
                MdbDatabaseManager.UnLinkTable(Databases.Vysledky.Vysledky.GetThisDatabase(), "DATAFILE001");
                EventsUpdateTests.EventsUpdateData.Restore();
            }
        }

        [Fact]
        public void EventTypeFilterOfAGroupIsLoadedAndEdited()
        {
            // Seeds group 3 with event type 5 and group 4 with type 6. Only group 3's rows belong
            // in the filter built below.
            Execute("DELETE FROM Filtry", MonitoringDatabase.Filtry);
            Execute("INSERT INTO Filtry (TYP, ZOBRAZOVAT, SKUPINA) VALUES (5, 1, 3)", MonitoringDatabase.Filtry);
            Execute("INSERT INTO Filtry (TYP, ZOBRAZOVAT, SKUPINA) VALUES (6, 1, 4)", MonitoringDatabase.Filtry);
            using (var filter = new IR.FilterEventTypeClass(3))
            {
                // Type 5 already exists, so it is updated to ZOBRAZOVAT 0. Type 7 is new and is
                // added to group 3.
                filter.AddOrUpdate(5, 0);
                filter.AddOrUpdate(7, 1);
                // The table holds exactly group 3's two types, in TYP:ZOBRAZOVAT:SKUPINA form.
                // Group 4's type 6 does not appear.
                Assert.Equal(new[] { "5:0:3", "7:1:3" }, filter.MyDataTable.Rows.Cast<System.Data.DataRow>().Select(r => r["TYP"] + ":" + r["ZOBRAZOVAT"] + ":" + r["SKUPINA"]));
            }
        }
    }
}
