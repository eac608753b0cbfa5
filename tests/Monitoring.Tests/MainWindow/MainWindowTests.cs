using System;
using System.IO;
using System.Linq;
using System.Reflection;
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

        /// <summary>
        /// Takes the window's handlers off the program's static events; a run has one window for the
        /// life of the process, the tests' process goes on.
        /// </summary>
        static void Unsubscribe(object window)
        {
            foreach (Type type in typeof(ResultWindows).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                    if (field.GetValue(null) is Delegate handlers && !field.IsLiteral && !field.IsInitOnly)
                        field.SetValue(null, handlers.GetInvocationList().Where(d => d.Target != window).Aggregate((Delegate)null, Delegate.Combine));
        }

        [Fact]
        public void StartShowsTheDashboardTheModuleTabsAndTheirUnreadResults()
        {
            Execute("INSERT INTO VysledkyZP (ID, ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES (901, 901, '12345678', 'Dlužník a.s.', 'Praha', 1500, 'VZP', 'DEBTOR', 0)", MonitoringDatabase.VysledkyZP);
            Execute("INSERT INTO VysledkyZP (ID, ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES (902, 902, '87654321', 'Přečtený s.r.o.', 'Brno', 10, 'VZP', 'DEBTOR', 1)", MonitoringDatabase.VysledkyZP);
            Program.culture = new System.Globalization.CultureInfo("cs-CZ", false);
            ResultWindows window = new ResultWindows(new string[0]);
            try
            {
                MdbDataView zpGrid = Find<WinForms.MainWindowZP>(window, "mainWindowZP1").mdbDataView1;
                Func<string[]> names = () => zpGrid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["NAZEV"].Value).ToArray();
                ShowAndWaitFor(window, () => window.Visible && names().Contains("Dlužník a.s."));
                Assert.DoesNotContain("Přečtený s.r.o.", names());

                var tabs = Find<WinForms.MonitoringTabView.MOPMainTabView>(window, "mopMainTabView1").tabView1;
                Assert.Equal(Module.ModuleType.DASHBOARD, Module.CurrentModule);
                Assert.Equal(0, tabs.ActiveTab);
                Assert.True(Find<Panel>(window, "panel46").Visible);
                Assert.False(Find<Panel>(window, "panel35").Visible);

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
            }
            finally
            {
                window.Hide();
                Unsubscribe(window);
                window.Dispose();
                Execute("DELETE FROM VysledkyZP WHERE ID IN (901, 902)", MonitoringDatabase.VysledkyZP);
            }
        }
    }
}
