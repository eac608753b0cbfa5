using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Monitoring.SoftwareUpdate;
using Communication;
using Monitoring.Tests.FirstLaunchWizard;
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
        /// The program's static fields as they stand: a run has one window for the life of the process,
        /// the tests' process goes on, so the test puts back what the window's start changed.
        /// </summary>
        static System.Collections.Generic.List<Tuple<FieldInfo, object>> Statics() =>
            typeof(ResultWindows).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => Tuple.Create(f, f.GetValue(null))).ToList();

        /// <summary>
        /// Runs a test on a thread of its own, whose message queue ends with the window, and puts back the
        /// program's static fields after it.
        /// </summary>
        internal static void OnItsOwnThread(Action test)
        {
            var statics = Statics();
            Exception failure = null;
            var thread = new System.Threading.Thread(() => { try { test(); } catch (Exception e) { failure = e; } });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            foreach (var field in statics) field.Item1.SetValue(null, field.Item2);
            if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>The items of a menu and of all its submenus.</summary>
        static System.Collections.Generic.IEnumerable<ToolStripItem> Items(ToolStripItemCollection items) =>
            items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem menu ? Items(menu.DropDownItems) : Enumerable.Empty<ToolStripItem>()));

        [Fact]
        public void StartShowsTheDashboardTheModuleTabsAndTheirUnreadResults()
        {
            Program.culture = new System.Globalization.CultureInfo("cs-CZ", false);
            SUpdate.NewVersionStatus = SUpdate.NewVersionStateEnum.Started;
            OnItsOwnThread(Start);
        }

        void Start()
        {
            Execute("INSERT INTO VysledkyZP (ID, ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES (901, 901, '12345678', 'Dlužník a.s.', 'Praha', 1500, 'VZP', 'DEBTOR', 0)", MonitoringDatabase.VysledkyZP);
            Execute("INSERT INTO VysledkyZP (ID, ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, PRECTENO) VALUES (902, 902, '87654321', 'Přečtený s.r.o.', 'Brno', 10, 'VZP', 'DEBTOR', 1)", MonitoringDatabase.VysledkyZP);
            Module.ModuleType module = Module.CurrentModule;
            ResultWindows window = new ResultWindows(new string[0]);
            try
            {
                MdbDataView zpGrid = Find<WinForms.MainWindowZP>(window, "mainWindowZP1").mdbDataView1;
                Func<string[]> names = () => zpGrid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["NAZEV"].Value).ToArray();
                MdbDataView[] grids = { Find<WinForms.MainWindowMIR>(window, "mainWindowMIR1").mdbDataView1, Find<WinForms.MainWindowDPH>(window, "mainWindowDPH1").mdbDataView1, zpGrid };
                // all three grids loaded, the splash closed and the version check (whose refused
                // licence the window reports in a message box) done, so nothing of the start outlives the test
                ShowAndWaitFor(window, () => window.Visible && names().Contains("Dlužník a.s.") && grids.All(g => g.DataSource != null)
                    && !Application.OpenForms.OfType<WinForms.SplashScreen>().Any() && !Application.OpenForms.Cast<Form>().Any(f => f.Modal)
                    && (SUpdate.NewVersionStatus == SUpdate.NewVersionStateEnum.Finished || SUpdate.NewVersionStatus == SUpdate.NewVersionStateEnum.Failed));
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

                // the module's run button starts its update, which stops at the refused licence
                Control run = Find<WinForms.MainWindowZP>(window, "mainWindowZP1").RunEventsUpdate;
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(run, new object[] { EventArgs.Empty });
                Assert.True(EventsUpdate.IsRunning);
                ShowAndWaitFor(window, () => !EventsUpdate.IsRunning);
                Assert.False(Licences.MZPLicence);
                Assert.Empty(Directory.GetFiles(ApplicationFolders.CommonApplicationData.ApplicationData, "DATAFILE*.dat"));
                Module.CurrentModule = Module.ModuleType.DASHBOARD;
                Assert.Equal(0, tabs.ActiveTab);

                // the menus open their dialogs; monitored subjects of an unlicensed module are refused
                var opened = new System.Collections.Generic.List<string>();
                using (var close = new Timer { Interval = 100 })
                {
                    close.Tick += (sender, e) =>
                    {
                        foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != window && f.Modal).ToList())
                        {
                            opened.Add(dialog.GetType().Name);
                            dialog.Close();
                        }
                    };
                    close.Start();
                    foreach (string item in new[] { "oÚčtuToolStripMenuItem", "nastaveníPřipojeníToolStripMenuItem", "diagnostikaPotížíToolStripMenuItem",
                        "nastaveníExportuToolStripMenuItem", "nastaveníAktualizaceToolStripMenuItem", "toolStripMenuItem1", "zkontrolovatAktualizaceProgramuToolStripMenuItem", "monitorovanéSubjektyToolStripMenuItem" })
                        MonitoredSubjectsTests.SubjectsWindow.All(window).OfType<ToolStrip>().SelectMany(strip => Items(strip.Items)).First(i => i.Name == item).PerformClick();

                    // a CSV file dropped on the DPH panel opens the quick check, once a licence allows it
                    string csv = Path.Combine(data.Folder, "drop.csv");
                    File.WriteAllLines(csv, new[] { "DIČ;Název", "CZ12345678;Alfa" });
                    Control dph = Find<WinForms.MainWindowDPH>(window, "mainWindowDPH1");
                    MethodInfo drop = typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic);
                    Func<DragEventArgs> dropped = () => new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { csv }), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move);
                    drop.Invoke(dph, new object[] { dropped() });
                    AppSettings.QuickImportDphEnabled = true;
                    drop.Invoke(dph, new object[] { dropped() });
                }
                Assert.Equal(new[] { "AccountInformation", "NetworkSettings", "Diagnostics", "ExportSettings", "ActualizationSettings", "QuickImportHistory", "NewVersionAvailable", "MessageBoxForm", "QuickImportDPH" }, opened);

                // the tray: its menu brings the minimized window back; new events are told in a
                // balloon, repeated by timer3 until the balloon is clicked, which clears the counts
                var tray = (NotifyIcon)typeof(ResultWindows).GetField("notifyIcon1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
                window.WindowState = FormWindowState.Minimized;
                tray.ContextMenuStrip.Items["otevřítHlavníMenuToolStripMenuItem"].PerformClick();
                Assert.Equal(FormWindowState.Normal, window.WindowState);
                bool shown = false;
                tray.BalloonTipShown += (sender, e) => shown = true;
                EventsUpdate.CountOfFoundEventsZP = 2;
                var timer3 = (Timer)typeof(ResultWindows).GetField("timer3", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
                typeof(Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(timer3, new object[] { EventArgs.Empty });
                Assert.True(shown);
                Assert.True(timer3.Enabled);
                typeof(NotifyIcon).GetMethod("OnBalloonTipClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tray, new object[] { EventArgs.Empty });
                Assert.Equal(0, EventsUpdate.CountOfFoundEventsZP);
                Assert.False(timer3.Enabled);

                // a new ADIS module: the balloon's click closes the window and starts the ADIS updater
                // of the program folder, which swaps in the module and starts the program again
                string folder = Path.Combine(data.Folder, "program");
                Directory.CreateDirectory(folder);
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MonitoringUpdateADIS.exe"), Path.Combine(folder, "MonitoringUpdateADIS.exe"), true);
                File.WriteAllText(Path.Combine(folder, "ADISREGParser.update.dll"), "new");
                File.WriteAllText(Path.Combine(folder, "Monitoring.exe"), "#!/bin/sh\ntouch \"$(dirname \"$0\")/started\"\n");
                System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(folder, "Monitoring.exe") + "\"").WaitForExit();
                Files.ExecutionDirectory = folder;
                typeof(ResultWindows).GetMethod("EventsUpdate_UpdateAdisNeededFce", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null);
                string restart = null;
                MonitoredSubjectsTests.SubjectsWindow.WhenMessage(text => restart = text);
                typeof(NotifyIcon).GetMethod("OnBalloonTipClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tray, new object[] { EventArgs.Empty });
                Assert.StartsWith("Aplikace Monitoring obchodních partnerů vyžaduje aktualizaci ADIS modulu.", restart);
                for (int i = 0; i < 100 && !File.Exists(Path.Combine(folder, "started")); i++) System.Threading.Thread.Sleep(100);
                Assert.Equal("new", File.ReadAllText(Path.Combine(folder, "ADISREGParser.dll")));
                Assert.True(File.Exists(Path.Combine(folder, "started")));
            }
            finally
            {
                foreach (Form left in Application.OpenForms.Cast<Form>().Where(f => f != window).ToList()) left.Close(); // the balloon
                window.Hide();
                window.Dispose();
                Module.CurrentModule = module;
                Execute("DELETE FROM VysledkyZP WHERE ID IN (901, 902)", MonitoringDatabase.VysledkyZP);
            }
        }

        /// <summary>The message boxes as they come, told (texts): the start's refused licence answered No, the others closed.</summary>
        static Timer AnswerBoxes(System.Collections.Generic.List<string> texts)
        {
            var boxes = new Timer { Interval = 50 };
            boxes.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                {
                    string text = Dialogs.Field<string>(box, "msgbox_text");
                    texts.Add(text);
                    Dialogs.Field<Button[]>(box, "buttons")[text.Contains("reaktivační klíč?") ? 1 : 0].PerformClick();
                }
            };
            boxes.Start();
            return boxes;
        }

        [Fact]
        public void AFirstStartOpensTheWizardWhoseStornoLetsTheMainWindowGoOn()
        {
            Program.culture = new System.Globalization.CultureInfo("cs-CZ", false);
            SUpdate.NewVersionStatus = SUpdate.NewVersionStateEnum.Started;
            Proxy before = Internet.ProxySettings;
            try { OnItsOwnThread(FirstStart); }
            finally { Internet.ProxySettings = before; }
            Proxy saved = ProxyIniHandler.ReadProxyFromIni();
            Assert.Equal(new object[] { Proxy.UsingProxyEnum.Disabled, "proxy.example", 3128 }, new object[] { saved.UsingProxy, saved.Adress, saved.Port });
        }

        /// <summary>
        /// The main window on the collection's data folder, where no user is registered: the window opens
        /// the wizard itself, which is gone through page by page and left by Storno.
        /// </summary>
        void FirstStart()
        {
            var texts = new System.Collections.Generic.List<string>();
            WinForms.FirstLaunch wizard = null;
            ResultWindows window = new ResultWindows(new string[0]);
            using (AnswerBoxes(texts))
            {
                MonitoredSubjectsTests.SubjectsWindow.WhenShown("FirstLaunch", form =>
                {
                    wizard = (WinForms.FirstLaunch)form;
                    MonitoredSubjectsTests.SubjectsWindow.WhenShown("NetworkSettings", settings =>
                    {
                        Dialogs.Field<RadioButton>(settings, "radioButton2").Checked = true;
                        Dialogs.Field<TextBox>(settings, "ADRESA").Text = "proxy.example";
                        Dialogs.Field<TextBox>(settings, "PORT").Text = "3128";
                        Dialogs.Field<Button>(settings, "button1").PerformClick();
                    });
                    Dialogs.Field<WinForms.Step1_Network>(wizard, "step1_Network1").button1.PerformClick();
                    Button next = Dialogs.Field<Button>(wizard, "button1");
                    next.PerformClick();
                    WinForms.ActivationKey16 key = Dialogs.Field<WinForms.Step2_Registration>(wizard, "step2").activationKey161;
                    key.FillKEY("MIR1-2345");
                    Dialogs.Field<Button>(key, "button1").PerformClick();
                    key.FillKEY("MIR1-2345-6789-ABCD");
                    Dialogs.Field<Button>(key, "button1").PerformClick();
                    next.PerformClick();
                    Dialogs.Field<Button>(wizard, "button2").PerformClick();
                });
                try
                {
                    window.Show();
                    DateTime end = DateTime.Now.AddSeconds(60);
                    Func<bool> done = () => wizard != null && wizard.IsDisposed && window.Visible && !Application.OpenForms.Cast<Form>().Any(f => f.Modal)
                        && (SUpdate.NewVersionStatus == SUpdate.NewVersionStateEnum.Finished || SUpdate.NewVersionStatus == SUpdate.NewVersionStateEnum.Failed);
                    while (!done() && DateTime.Now < end)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    Assert.True(done());
                    Assert.Equal(new[] { "Aktivační klíč musí mít 16 znaků (písmena a číslice), zadejte jej prosím celý.", "Chyba serveru. Aktivační klíč nelze ověřit.", "Nejprve musíte software zaregistrovat." }, texts.Where(t => !t.Contains("reaktivační klíč?")));
                    Assert.Equal(Module.ModuleType.DASHBOARD, Module.CurrentModule);
                }
                finally
                {
                    window.Hide();
                    window.Dispose();
                }
            }
        }

        [Fact]
        public void TheStartAsksOnceAboutTheRefusedLicenceAndOneClickOfTheDashboardsTrialButtonShowsOneAnswer()
        {
            SUpdate.NewVersionStatus = SUpdate.NewVersionStateEnum.Started;
            var texts = new System.Collections.Generic.List<string>();
            int refusals = 0;
            OnItsOwnThread(() =>
            {
                // the start's version check, whose refused licence is asked about, done while the first
                // launch's wizard is open; the wizard then left by Storno
                using (AnswerBoxes(texts))
                {
                    bool wizardLeft = false;
                    var started = new Timer { Interval = 100 };
                    started.Tick += (sender, e) =>
                    {
                        if (SUpdate.NewVersionStatus != SUpdate.NewVersionStateEnum.Finished && SUpdate.NewVersionStatus != SUpdate.NewVersionStateEnum.Failed) return;
                        var wizard = Application.OpenForms.OfType<WinForms.FirstLaunch>().SingleOrDefault(f => f.Visible);
                        if (wizard != null && !wizardLeft) { Dialogs.Field<Button>(wizard, "button2").PerformClick(); wizardLeft = true; return; }
                        var window = Application.OpenForms.OfType<ResultWindows>().SingleOrDefault();
                        if (window == null || !window.Visible || !wizardLeft || Application.OpenForms.Cast<Form>().Any(f => f.Modal)) return;
                        started.Dispose();
                        refusals = texts.Count(t => t.Contains("reaktivační klíč?"));
                        texts.Clear();
                        Control trial = Find<WinForms.MainWindowDashboard>(window, "mainWindowDashboard1").NothingActivatedComponent.MIR_ACTIVATE_TRIAL;
                        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(trial, new object[] { EventArgs.Empty });
                        window.Close();
                    };
                    started.Start();
                    typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] });
                }
            });
            Application.DoEvents();
            Assert.Equal(1, refusals);
            Assert.Equal(new[] { "Zkušební verze aplikace již byla pod Vaším účtem aktivána. Pro novou aktivaci prosím kontaktujte společnost syleLin." }, texts);
        }

        /// <summary>Program.Main as the user starts it, on a thread of its own; the message box it ends with, answered.</summary>
        static string StartMessage()
        {
            string message = null;
            OnItsOwnThread(() =>
            {
                MonitoredSubjectsTests.SubjectsWindow.WhenMessage(text => message = text);
                // a start that got past its checks ends with its window closed, and the test fails
                MonitoredSubjectsTests.SubjectsWindow.WhenShown("ResultWindows", window => window.Close());
                typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] });
            });
            // Application.Exit, with which the start ends, leaves the quit in the first window thread's queue
            Application.DoEvents();
            return message;
        }

        [Fact]
        public void AFolderItCannotWriteInStopsTheStartWithTheProgramsMessage()
        {
            string root = ApplicationFolders.CommonApplicationData.Root;
            ApplicationFolders.CommonApplicationData.Root = "/proc"; // no file can be made there, not even by root
            try
            {
                string message = StartMessage();
                Assert.StartsWith("Aplikace Monitoring obchodních partnerů nemohla získat oprávnění číst a zapisovat do následujích složek", message);
                Assert.Contains("/proc", message);
            }
            finally { ApplicationFolders.CommonApplicationData.Root = root; }
        }

        [Fact]
        public void ASecondInstanceSaysTheProgramIsAlreadyRunning()
        {
            // The start looks for another process of its own name; the start command runs the runtime
            // under the program's name. Here the first instance is the ADIS updater (waiting for Enter)
            // run by a copy of the runtime under the test host's name.
            string runtime = Path.Combine(data.Folder, "instance", System.Diagnostics.Process.GetCurrentProcess().ProcessName);
            Directory.CreateDirectory(Path.GetDirectoryName(runtime));
            File.Copy("/usr/bin/mono-sgen", runtime, true);
            System.Diagnostics.Process.Start("chmod", "+x \"" + runtime + "\"").WaitForExit();
            var first = new System.Diagnostics.ProcessStartInfo(runtime, "MonitoringUpdateADIS.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false,
                RedirectStandardInput = true, RedirectStandardOutput = true
            };
            using (var instance = System.Diagnostics.Process.Start(first))
            {
                try
                {
                    instance.StandardOutput.ReadLine();
                    Assert.Equal("Aplikace je již spuštena.", StartMessage());
                }
                finally { instance.Kill(); }
            }
        }
    }
}
