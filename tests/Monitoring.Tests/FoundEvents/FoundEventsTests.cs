using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Monitoring.Tests.Main;
using Xunit;
using IR = Monitoring.WinForms.FoundEventsControls;

namespace Monitoring.Tests.FoundEvents
{
    /// <summary>The found-events grid (MdbDataView), the export dialogs, the PDF export and the case detail.</summary>
    [Collection("Monitoring")]
    public class FoundEventsTests
    {
        readonly MonitoringData data;
        public FoundEventsTests(MonitoringData data) { this.data = data; }

        static void Execute(string sql, MonitoringDatabasePattern db) => Assert.Equal(DatabaseResult.StateEnum.Ok, MdbClient.ExecuteNonQuery(sql, db.Path, db.Password).State);

        static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
            Assert.True(done());
        }

        /// <summary>A grid on a shown window, filled by its query as the main window fills its grids.</summary>
        static MdbDataView Grid(Form host, string sql, params (MdbObjectType.MdbDatabaseClass, string)[] tables)
        {
            var view = new MdbDataView { Dock = DockStyle.Fill, TemporaryFilesFolder = ApplicationFolders.CommonApplicationData.TemporaryFolder, SqlQuery = sql };
            foreach (var (db, table) in tables) view.ExternalTables.Add(db, table);
            host.Controls.Add(view);
            host.Show();
            bool loaded = false;
            view.DataLoaded += () => loaded = true;
            view.StartRetrieving();
            WaitFor(() => loaded);
            return view;
        }

        /// <summary>Runs one export of the dialog and returns the lines of the file it wrote.</summary>
        string[] Export(Form export, Action<string> save, string name)
        {
            string file = Path.Combine(data.Folder, name);
            File.Delete(file);
            Program.culture = new System.Globalization.CultureInfo("cs-CZ", false);
            export.Show();
            save(file);
            WaitFor(() => export.Controls.OfType<Button>().Single().Text == "Ok");
            export.Close();
            return File.ReadAllLines(file);
        }

        [Fact]
        public void EventsArePrintedToAPdfWithItsFooterFont()
        {
            using (var host = new Form())
            {
                MdbDataView view = Grid(host, "SELECT ID, SPISZNACKA FROM Vysledky", (Databases.Vysledky.Vysledky.GetThisDatabase(), "Vysledky"));
                string file = Path.Combine(data.Folder, "events.pdf");
                // the export shows the memory it took in a message box: closed here as a user would
                var close = new System.Windows.Forms.Timer { Interval = 100 };
                close.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != host).ToList()) box.Close(); };
                close.Start();
                Exception error = Record.Exception(() => new IR.ExportToPdf.MdbDataViewToPdf(view).GeneratePdf_Events(file));
                close.Stop();
                // handing the file to a PDF viewer needs a desktop: Mono's shell execute refuses it here
                Assert.True(error == null || error is Win32Exception, error?.ToString());
                var pdf = PdfSharp.Pdf.IO.PdfReader.Open(file, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                Assert.Equal(1, pdf.PageCount);
                Assert.Equal("Monitoring insolvenčního rejstříku", pdf.Info.Title);
                Assert.Contains("Carlito", File.ReadAllText(file));
            }
        }

        [Fact]
        public void EventTypeFilterOfAGroupIsLoadedAndEdited()
        {
            Execute("DELETE FROM Filtry", MonitoringDatabase.Filtry);
            Execute("INSERT INTO Filtry (TYP, ZOBRAZOVAT, SKUPINA) VALUES (5, 1, 3)", MonitoringDatabase.Filtry);
            Execute("INSERT INTO Filtry (TYP, ZOBRAZOVAT, SKUPINA) VALUES (6, 1, 4)", MonitoringDatabase.Filtry);
            using (var filter = new IR.FilterEventTypeClass(3))
            {
                filter.AddOrUpdate(5, 0);
                filter.AddOrUpdate(7, 1);
                Assert.Equal(new[] { "5:0:3", "7:1:3" }, filter.MyDataTable.Rows.Cast<System.Data.DataRow>().Select(r => r["TYP"] + ":" + r["ZOBRAZOVAT"] + ":" + r["SKUPINA"]));
            }
        }
    }
}
