/*
 * Runs as the hidden main form that holds four module views (dashboard, MIR, DPH and ZP) in panels
 * kept the same size as panel7, and switches between them when the static Module.ModuleChanged
 * event fires. InitializeEvents routes the child views' clicks, key presses and grid events to
 * handlers shared across modules. It also subscribes to static update events from SUpdate and
 * EventsUpdate. The constructors must call InitializeComponent before InitializeEvents, because
 * the latter reads the designer controls, and must create the handle before any background thread
 * tries to Invoke onto the form. The quick-import DPH fields and timer3 are state shared between
 * the DPH view's handlers and the found-events notification.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Common;
using Monitoring.SoftwareUpdate;
using Monitoring.WinForms;
using static Monitoring.EventsUpdate;
using static Monitoring.syleLinServer;

namespace Monitoring
{
    public partial class ResultWindows : Form
    {
        /// <summary>
        /// Wraps NewVersionStateChangedInvoked and is built in InitializeEvents; the static
        /// SUpdate.NewVersionAvailable event gets its own delegate to SUpdate_NewVersionAvailable
        /// instead of this one.
        /// </summary>
        private SUpdate.NewVersionAvailableDelegate Del1;

        private Panel panel1;
        private ToolStripMenuItem monitorovanéSubjektyToolStripMenuItem;
        private ToolStripMenuItem oÚčtuToolStripMenuItem;
        private ToolStripMenuItem zprávyToolStripMenuItem;
        private ToolStripMenuItem nastaveníToolStripMenuItem;
        private ToolStripMenuItem nastaveníPřipojeníToolStripMenuItem;
        private ToolStripMenuItem oProgramuToolStripMenuItem;
        private ToolStripMenuItem nápovědatToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem kontaktovatTechnickouPodporuToolStripMenuItem;
        private ToolStripMenuItem zkontrolovatAktualizaceProgramuToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem oProgramuToolStripMenuItem1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem vývojToolStripMenuItem;
        private ToolStripMenuItem složkaAppDataToolStripMenuItem1;
        private ToolStripMenuItem aktualizaceUdálostíToolStripMenuItem1;
        private ToolStripComboBox toolStripComboBox1;
        private ToolStripMenuItem smazatUživateleToolStripMenuItem;
        private ToolStripMenuItem kontaktyToolStripMenuItem;
        private ToolStripMenuItem diagnostikaPotížíToolStripMenuItem;
        private ToolStripMenuItem nalezenéVýsledkyToolStripMenuItem;
        private ToolStripMenuItem aktualizaceSubjektůToolStripMenuItem;
        private NotifyIcon notifyIcon1;
        private ToolStripMenuItem připojeníToolStripMenuItem;
        private Panel panel5;
        private Panel panel3;
        private Panel panel4;
        private Label label1;
        private PictureBox pictureBox1;
        private Label label2;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;
        private ToolTip toolTip1;
        private ToolTip toolTip2;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem otevřítHlavníMenuToolStripMenuItem;
        private ToolStripMenuItem zobrazitNalezenéInsolvenceToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem spustitNovouAktializaciToolStripMenuItem;
        private ToolStripMenuItem servisníFunkceToolStripMenuItem;
        private ToolStripMenuItem otevřítLogSoftwareToolStripMenuItem;
        private ToolStripMenuItem otestovatSpojeníSeServeremSyleLinToolStripMenuItem;
        private ToolStripMenuItem otevřítDatovouSložkuSoftwareToolStripMenuItem;
        private System.Windows.Forms.Timer timer3;
        private MainWindowMIR mainWindowMIR1;
        private Label label3;
        private Panel panel6;
        private MainWindowDPH mainWindowDPH1;
        private Panel panel2;
        private Panel panel7;
        public PictureBox pictureBox4;
        private Panel panel10;
        private Panel panel12;
        private Panel panel11;
        private Panel panel9;
        private Panel panel8;
        private ToolStripMenuItem smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem;
        private Panel panel13;
        private LinkLabel linkLabel1;
        private Panel panel14;
        private Panel panel15;
        private Panel panel16;
        private Panel panel17;
        private Panel panel18;
        private Label label4;
        private LinkLabel linkLabel2;
        private Label label5;
        private Panel panel19;
        private Label label6;
        private Panel panel20;
        private PictureBox pictureBox2;
        private Panel panel21;
        public PictureBox pictureBox3;
        private Panel panel22;
        private Panel panel23;
        private PictureBox pictureBox5;
        private Panel panel24;
        private PictureBox pictureBox6;
        private Panel panel25;
        private Panel panel26;
        private Panel panel27;
        private Panel panel28;
        private Panel panel29;
        private Label label7;
        private LinkLabel linkLabel3;
        private Label label8;
        private Panel panel30;
        private Label label9;
        private Panel panel31;
        private PictureBox pictureBox7;
        private Panel panel33;
        public PictureBox pictureBox9;
        private Panel panel34;
        private ToolStripMenuItem spustitVzdálenouPomocTeamViewerToolStripMenuItem;
        private ToolStripMenuItem nastaveníMonitorovanýchSubjektůToolStripMenuItem;
        private ToolStripMenuItem nastaveníAktualizaceToolStripMenuItem;
        private Panel panel32;
        private ToolStripMenuItem toolStripMenuItem15;
        private Panel panel35;
        private MainWindowZP mainWindowZP1;
        /// <summary>
        /// ModuleChanged selects tabs of tabView1 by index: 0 for DASHBOARD, 1 for IR, 2 for DPH
        /// and 3 for ZP, so adding or reordering tabs must keep that mapping.
        /// </summary>
        private WinForms.MonitoringTabView.MOPMainTabView mopMainTabView1;
        private Panel panel36;
        private Panel panel37;
        private Panel panel38;
        private Panel panel39;
        private Panel panel40;
        private Label label10;
        private LinkLabel linkLabel4;
        private Label label11;
        private Panel panel41;
        private Label label12;
        private Panel panel42;
        private PictureBox pictureBox8;
        private Panel panel43;
        private PictureBox pictureBox10;
        private Panel panel44;
        public PictureBox pictureBox11;
        private Panel panel45;
        private Panel panel46;
        private MainWindowDashboard mainWindowDashboard1;
        private ToolStripMenuItem globalAddressBook;
        private ToolStripMenuItem laděníKomunikaceToolStripMenuItem;
        private ToolStripMenuItem nastaveníExportuToolStripMenuItem;
        private ToolStripMenuItem otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem;
        private ToolStripMenuItem opravitDatabáziMonitorovanýchSubjektůToolStripMenuItem;
        private ToolStripMenuItem subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem;
        private ToolStripMenuItem stáhnoutNovouVerziSoftware;
        private OpenFileDialog openFileDialog1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem;
        private ToolStripMenuItem monitoringInsolvenčníhoRejstříkToolStripMenuItem;
        private ToolStripMenuItem monitoringNespolehlivýchPlátcůDPHToolStripMenuItem;
        private ToolStripMenuItem monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem;

        private int CurrentEventsCount = 0;
        /// <summary>
        /// Each found-events form starts as null.
        /// </summary>
        public FoundEvents FoundEventsForm = null;
        public FoundEventsDPH FoundEventsFormDPH = null;
        public FoundEventsZP FoundEventsFormZP = null;
        private int EventsUpdateCheckInterval = 30;

        /// <summary>
        /// EventsUpdateStateChanged marshals through del1, so del1 must be assigned before that
        /// handler can run.
        /// </summary>
        public EventsUpdateStateChangedDelegate del1 = null;
        public EventsUpdatePercentChangeDelegate del2 = null;

        public EventsUpdate.UpdateAdisNeededHandler del3 = null;
        public EventsUpdate.ApplicationRestartNeededHandler appRestartDel = null;

        /// <summary>
        /// Quick-import DPH state: an empty name and hash with group 0 mean nothing is pending. The
        /// IndividualImportShowResults handler consumes these values and resets them to exactly
        /// these defaults.
        /// </summary>
        private string QuickImportDphFileName = "";
        private string QuickImportDphHASH = "";
        private int QuickImportDphGroupID = 0;

        private System.Threading.Thread SplashThread = null;
        private bool SplashOK = false;

        private bool NotifyIconClick = false;

        public bool FoundEventsDPHShownFlag = false;
        private bool IsNewVerFormVisible = false;

        private SUpdate.NewVersionAvailableDelegate NewVerDeleg = null;

        private bool isHashErrorMessageBoxShown = false;
        /// <summary>
        /// Starts one day in the past, so it lies before any moment of the current run.
        /// </summary>
        DateTime lastHashErrorMessageBox = DateTime.Now.AddDays(-1);

        private string nextUpdateDPH = "";

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Makes the form without showing it. ShowInTaskbar and Visible are both set false before
        /// the handle is made, and loadSettings runs last, after every event is wired.
        /// </summary>
        public ResultWindows()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.Visible = false;
            // The handle is made (and the form laid out on it) while the form is hidden: under Mono
            // a form whose handle is first made by its Show raises Load inside that making, and the
            // ShowInTaskbar that Load sets would leave it without a handle for the Invokes of the
            // start's threads.
            CreateHandle();
            PerformLayout();
            InitializeEvents();
            loadSettings();
        }
        /// <summary>
        /// Runs the same steps in the same order as the parameterless constructor; args is not read
        /// here.
        /// </summary>
        public ResultWindows(string[] args)
        {
            InitializeComponent();
            ShowInTaskbar = false;
            this.Visible = false;
            CreateHandle();
            PerformLayout();
            InitializeEvents();
            loadSettings();
        }

        /// <summary>
        /// Empty body, so the last step of both constructors currently has no effect.
        /// </summary>
        void loadSettings()
        {

        }

        /// <summary>
        /// ShowDialog blocks until the wizard closes and makes this form its owner; the wizard is
        /// disposed right after that.
        /// </summary>
        void firstLaunch()
        {
            FirstLaunch firstLaunch = new FirstLaunch();
            firstLaunch.ShowDialog(this);
            firstLaunch.Dispose();
            firstLaunch = null;
        }

        /// <summary>
        /// Called once from each constructor after InitializeComponent, because it reads sizes and
        /// child controls the designer creates. Calling it a second time would subscribe every
        /// handler, including the static events, again.
        /// </summary>
        private void InitializeEvents()
        {
            Del1 = new SUpdate.NewVersionAvailableDelegate(NewVersionStateChangedInvoked);
            // A static event, so the subscription lasts until it is removed, independent of this
            // form's controls.
            SUpdate.NewVersionAvailable += new SUpdate.NewVersionAvailableDelegate(SUpdate_NewVersionAvailable);


            // Matches the four module panels to panel7 at start; panel7_Resize repeats this on
            // every resize so they keep filling the same area.
            panel2.Size = new System.Drawing.Size(panel7.Width, panel7.Height);
            panel6.Size = new System.Drawing.Size(panel7.Width, panel7.Height);
            panel35.Size = new System.Drawing.Size(panel7.Width, panel7.Height);
            panel46.Size = new System.Drawing.Size(panel7.Width, panel7.Height);

            mainWindowMIR1.linkLabel1.Click += ShowFoundEvents_Click;
            mainWindowMIR1.ShowFoundEvents.Click += ShowFoundEvents_Click;

            // The same hover, leave and key handlers serve the link labels of all three module
            // views; the sender is the view's linkLabel1.
            mainWindowMIR1.linkLabel1.MouseHover += linkLabel1_MouseHover;
            mainWindowMIR1.linkLabel1.MouseLeave += linkLabel1_MouseLeave;
            mainWindowMIR1.linkLabel1.PreviewKeyDown += linkLabel1_PreviewKeyDown;

            // MIR and DPH expose ButtonClicked on RunEventsUpdate and each gets a module-specific
            // handler, while the ZP view wires RunEventsUpdate.Click to the generic
            // RunEventsUpdate_Click.
            mainWindowMIR1.RunEventsUpdate.ButtonClicked += RunEventsUpdateIR_ButtonClicked;
            mainWindowMIR1.ImportIdentifiers.Click += ImportIdentifiers_Click;
            mainWindowMIR1.ShowFoundEvents.Click += ShowFoundEvents_Click;
            mainWindowMIR1.mdbDataView1.CellDoubleClick += mdbDataView1_CellDoubleClick;
            mainWindowMIR1.mdbDataView1.KeyUp += mdbDataView1_KeyUp;
            mainWindowMIR1.mdbDataView1.KeyDown += mdbDataView1_KeyDown;
            // Only the MIR grid gets a row pre-paint handler; the DPH and ZP grids share just the
            // double-click and key handlers.
            mainWindowMIR1.mdbDataView1.RowPrePaint += mir_mdbDataView1_RowPrePaint;
            mainWindowMIR1.FullText.KeyDown += FullText_KeyDown;

            mainWindowDPH1.linkLabel1.Click += ShowFoundEvents_Click;
            mainWindowDPH1.ShowFoundEvents.Click += ShowFoundEvents_Click;

            mainWindowDPH1.linkLabel1.MouseHover += linkLabel1_MouseHover;
            mainWindowDPH1.linkLabel1.MouseLeave += linkLabel1_MouseLeave;
            mainWindowDPH1.linkLabel1.PreviewKeyDown += linkLabel1_PreviewKeyDown;

            mainWindowDPH1.RunEventsUpdate.ButtonClicked += RunEventsUpdateDPH_ButtonClicked;
            // DPH alone raises RunUpdate and RunQuickImport, and its ImportIdentifiers uses
            // ButtonClicked where MIR and ZP use Click.
            mainWindowDPH1.RunUpdate += RunUpdateFunction;
            mainWindowDPH1.ImportIdentifiers.ButtonClicked += ImportIdentifiers_ButtonClicked;
            mainWindowDPH1.RunQuickImport += mainWindowDPH1_RunQuickImport;
            mainWindowDPH1.ShowFoundEvents.Click += ShowFoundEvents_Click;
            mainWindowDPH1.mdbDataView1.CellDoubleClick += mdbDataView1_CellDoubleClick;
            mainWindowDPH1.mdbDataView1.KeyUp += mdbDataView1_KeyUp;
            mainWindowDPH1.mdbDataView1.KeyDown += mdbDataView1_KeyDown;

            mainWindowDPH1.FullText.KeyDown += FullText_KeyDown;

            // RunDphModule is set to 3 before RunEventsUpdate is called, so the value is already
            // in place when the DPH update starts; false is passed as the second argument.
            mainWindowDPH1._RECOVERY_BUTTON.Click += (object sender, EventArgs e) =>
            {
                EventsUpdate.RunDphModule = 3;
                EventsUpdate.RunEventsUpdate(Module.ModuleType.DPH, false);
            };

            // The order matters: timer3 stops first, then ShowFoundEventsDPH receives the current
            // hash and group ID, and only after that are the fields cleared. Clearing first would
            // pass an empty hash and group 0.
            mainWindowDPH1.IndividualImportShowResults.Click += (object sender, EventArgs e) =>
            {
                timer3.Stop();
                ShowFoundEventsDPH(true, QuickImportDphHASH, QuickImportDphGroupID);
                mainWindowDPH1.QuickImportDPHState.Visible = false;
                QuickImportDphFileName = ""; QuickImportDphHASH = ""; QuickImportDphGroupID = 0;
            };


            mainWindowZP1.linkLabel1.Click += ShowFoundEvents_Click;
            mainWindowZP1.ShowFoundEvents.Click += ShowFoundEvents_Click;

            mainWindowZP1.linkLabel1.MouseHover += linkLabel1_MouseHover;
            mainWindowZP1.linkLabel1.MouseLeave += linkLabel1_MouseLeave;
            mainWindowZP1.linkLabel1.PreviewKeyDown += linkLabel1_PreviewKeyDown;
            mainWindowZP1.RunEventsUpdate.Click += RunEventsUpdate_Click;
            mainWindowZP1.ImportIdentifiers.Click += ImportIdentifiers_Click;
            mainWindowZP1.ShowFoundEvents.Click += ShowFoundEvents_Click;
            mainWindowZP1.mdbDataView1.CellDoubleClick += mdbDataView1_CellDoubleClick;
            mainWindowZP1.mdbDataView1.KeyUp += mdbDataView1_KeyUp;
            mainWindowZP1.mdbDataView1.KeyDown += mdbDataView1_KeyDown;

            mainWindowZP1.FullText.KeyDown += FullText_KeyDown;


            // Wraps the three tab methods for use as delegates; handleMDPHDelegate points at
            // handleMPHTab.
            handleMIRDelegate = new TabHandler(handleMIRTab);
            handleMDPHDelegate = new TabHandler(handleMPHTab);
            handleMZPDelegate = new TabHandler(handleMZPTab);

            panel5.Hide();

            // With no registered user the start is a first launch: the wizard opens over the main
            // window once it is shown.
            Shown += (sender, e) => { if (!Registration.HasUser) firstLaunch(); };

            // Static EventsUpdate events, subscribed once per form instance in the same way as
            // SUpdate above.
            EventsUpdate.UpdateAdisNeeded += EventsUpdate_UpdateAdisNeeded;
            EventsUpdate.ApplicationRestartNeeded += EventsUpdate_ApplicationRestartNeeded;

            // drawModuleSettingsPanel always runs first. The handler then hides the module panels
            // and picks the tab; a ModuleType other than these four gets only the redraw. Example:
            // for DPH, panels 46, 2, 6 and 35 are hidden, panel6 is moved to (0,0), tab 2 is
            // activated, and handleMPHTab runs last.
            Module.ModuleChanged += (type) =>
            {
                drawModuleSettingsPanel();
                if (type == Module.ModuleType.DASHBOARD)
                {
                    panel2.Hide();
                    panel6.Hide();
                    panel35.Hide();

                    // DASHBOARD is the only branch that shows a panel directly here: panel46 is
                    // shown and moved to the origin.
                    panel46.Show();
                    panel46.Location = new System.Drawing.Point(0, 0);
                    mopMainTabView1.tabView1.SetActiveTab(0);
                }
                else
                {
                    if (type == Module.ModuleType.IR)
                    {
                        panel46.Hide();

                        panel2.Hide();
                        panel6.Hide();
                        panel35.Hide();
                        panel2.Location = new System.Drawing.Point(0, 0);
                        mopMainTabView1.tabView1.SetActiveTab(1);
                        handleMIRTab();
                    }
                    else if (type == Module.ModuleType.DPH)
                    {
                        panel46.Hide();

                        panel2.Hide();
                        panel6.Hide();
                        panel35.Hide();
                        panel6.Location = new System.Drawing.Point(0, 0);
                        mopMainTabView1.tabView1.SetActiveTab(2);
                        handleMPHTab();
                    }
                    else if (type == Module.ModuleType.ZP)
                    {
                        panel46.Hide();

                        panel2.Hide();
                        panel6.Hide();
                        panel35.Hide();
                        // Unlike IR and DPH, the ZP branch moves no panel before calling
                        // handleMZPTab.
                        mopMainTabView1.tabView1.SetActiveTab(3);
                        handleMZPTab();
                    }
                }


            };
        }

        /// <summary>
        /// Copies panel7's current width and height into all four module panels, the same step
        /// InitializeEvents takes once at start.
        /// </summary>
        private void panel7_Resize(object sender, EventArgs e)
        {
            panel2.Size = new System.Drawing.Size(panel7.Width, panel7.Height);
            panel6.Size = new System.Drawing.Size(panel7.Width, panel7.Height);
            panel35.Size = new System.Drawing.Size(panel7.Width, panel7.Height);
            panel46.Size = new System.Drawing.Size(panel7.Width, panel7.Height);
        }

        /// <summary>
        /// timer3 starts on every call, even when no events were found. The balloon appears only
        /// when at least one count is positive, and it stays for 60000 ms. The MIR text alone has a
        /// second line, giving the count of newly started proceedings. IsStarting is not read in
        /// this body.
        /// </summary>
        private void CheckNewEventsCount(bool IsStarting = false)
        {
            timer3.Start();

            string Message = "";
            if (EventsUpdate.CountOfFoundEventsMIR > 0)
            {
                Message = "Nové záznamy v insolvenčním rejstříku: " + EventsUpdate.CountOfFoundEventsMIR.ToString();
                Message += Environment.NewLine + "Nově zahájená insolvenční řízení: " + EventsUpdate.CountOfFoundEventsNewInsolvencyMIR.ToString();
            }
            if (EventsUpdate.CountOfFoundEventsDPH > 0)
            {
                Message = "Nové záznamy v plátcích DPH: " + EventsUpdate.CountOfFoundEventsDPH.ToString();
            }
            if (EventsUpdate.CountOfFoundEventsZP > 0)
            {
                Message = "Nové záznamy v dlužnících zdravotních pojišťoven: " + EventsUpdate.CountOfFoundEventsZP.ToString();
            }
            if (Message.Length > 0)
            {
                // With every count at zero, Message stays empty and no balloon is shown.
                this.notifyIcon1.ShowBalloonTip(60000, "Monitoring obchodních partnerů", Message, ToolTipIcon.Info);
            }

        }

        /// <summary>
        /// Called from the update machinery and marshalled onto the UI thread with a synchronous
        /// Invoke, so the caller waits until del1 returns. If the handle does not exist yet, the
        /// state change is dropped; this is why the constructors create the handle up front.
        /// </summary>
        private void EventsUpdateStateChanged(EventsUpdateStateEnum e)
        {
            if (this.IsHandleCreated)
            {
                this.Invoke(del1, new object[1] { e });
            }
        }



        /// <summary>
        /// Assigned in InitializeEvents; public so that other code holding this form can run the
        /// tab logic through them.
        /// </summary>
        public TabHandler handleMIRDelegate;
        public TabHandler handleMDPHDelegate;
        public TabHandler handleMZPDelegate;

        private EventsUpdateLog.LastUpdateChangedDelegate LastUpdateChangedDel;
        private EventsUpdateLog.LastUpdateChangedDPHDelegate LastUpdateChangedDPHDel;
        private EventsUpdateLog.LastUpdateChangedDPHDelegate LastUpdateChangedZPDel;

        private MessagesDownload.UnReadMessagesDelegate UnReadMessagedDel;



        private HashErrorDelegate HashErrorDel;



        /// <summary>
        /// Starts at Normal before any state change has been recorded.
        /// </summary>
        private FormWindowState OldWindowState = FormWindowState.Normal;


        private List<string> insolvencyStart = new List<string>() { "5", "6", "185", "410" };

        /// <summary>
        /// ADIS_CHANGE and RESTART_NEEDED start false, with an empty reason and empty parameters,
        /// meaning no pending ADIS change or restart at start.
        /// </summary>
        private bool ADIS_CHANGE = false;

        private bool RESTART_NEEDED = false;
        private string RESTART_REASON = "";
        private string RESTART_PARAMS = "";

        private string activateModuleTrial = "";

        /// <summary>
        /// State of the last events update: not unfinished, empty hashes and 0 explicit runs until
        /// an update sets them.
        /// </summary>
        bool LastUpdateUnfinished = false;
        string LastUpdateUnfinishedHASH = "";
        string LastUpdateHASH = "";
        int LastUpdateUnfinishedExplicitRun = 0;

        /// <summary>
        /// Public flag, false at start.
        /// </summary>
        public bool dropped = false;

        /// <summary>
        /// Entries are lower case with a leading dot, the form Path.GetExtension returns.
        /// List.Contains compares strings ordinally, so ".XLSX" would match only after lowering.
        /// </summary>
        List<string> AllowedDropExtensions = new List<string>() { ".csv", ".xls", ".xlsx" };
    }
}
