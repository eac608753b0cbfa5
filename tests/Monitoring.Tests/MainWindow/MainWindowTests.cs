using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.MainWindow.ResultsTests;

namespace Monitoring.Tests.MainWindow
{
    /// <summary>
    /// The main window as Program.Main makes it, on the collection's data folder and stand-in server.
    /// The licence server refuses, so the modules stay unlicensed; message boxes the start shows
    /// (the refused licence) are closed as they come.
    /// </summary>
    [Collection("Monitoring")]
    public class MainWindowTests
    {
        readonly MonitoringData data;
        public MainWindowTests(MonitoringData data) { this.data = data; }

        static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        [Fact]
        public void StartShowsTheDashboardTheModuleTabsAndTheirUnreadResults()
        {
            Execute("DELETE FROM VysledkyZP", MonitoringDatabase.VysledkyZP);
            Execute("INSERT INTO VysledkyZP (ID, ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES (1, 1, '12345678', 'Dlužník a.s.', 'Praha', 1500, 'VZP', 'DEBTOR', 0)", MonitoringDatabase.VysledkyZP);
            Execute("INSERT INTO VysledkyZP (ID, ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES (2, 2, '87654321', 'Přečtený s.r.o.', 'Brno', 10, 'VZP', 'DEBTOR', 1)", MonitoringDatabase.VysledkyZP);
            Program.culture = new System.Globalization.CultureInfo("cs-CZ", false);
            using (ResultWindows window = new ResultWindows(new string[0]))
            {
                MdbDataView zpGrid = Find<WinForms.MainWindowZP>(window, "mainWindowZP1").mdbDataView1;
                ShowAndWaitFor(window, () => window.Visible && zpGrid.Rows.Count > 0);

                var tabs = Find<WinForms.MonitoringTabView.MOPMainTabView>(window, "mopMainTabView1").tabView1;
                Assert.Equal(Module.ModuleType.DASHBOARD, Module.CurrentModule);
                Assert.Equal(0, tabs.ActiveTab);
                Assert.True(Find<Panel>(window, "panel46").Visible);
                Assert.False(Find<Panel>(window, "panel35").Visible);
                Assert.Equal("Dlužník a.s.", zpGrid.Rows.Cast<DataGridViewRow>().Single().Cells["NAZEV"].Value);

                // a tab shows its module's panel alone, and the menu follows the module
                tabs.SetActiveTab(3);
                Assert.Equal(Module.ModuleType.ZP, Module.CurrentModule);
                Assert.True(Find<Panel>(window, "panel35").Visible);
                Assert.False(Find<Panel>(window, "panel46").Visible);
                Assert.True(window.MainMenuStrip.Items["monitorovanéSubjektyToolStripMenuItem"].Visible);

                // the refused licence is said on the module's panel
                Assert.Equal("Licence modulu nebyla aktivována nebo jí skončila platnost.", Find<WinForms.MainWindowZP>(window, "mainWindowZP1").label3.Text);
                Module.CurrentModule = Module.ModuleType.DASHBOARD;
                Assert.Equal(0, tabs.ActiveTab);
                window.Hide();
            }
        }
    }
}
