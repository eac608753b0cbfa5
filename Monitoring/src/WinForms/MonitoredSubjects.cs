/*
 * Runs a form that holds four sub-views (MIR, DPH, ZP and Central), each in its own container
 * panel inside panel12, only one of which sits at panel12's origin at a time. The constructor
 * builds the controls, then InitializeEvents sizes and places the containers for
 * Module.CurrentModule and attaches one shared set of handler methods to the matching controls of
 * every view, so a single method serves all four. The Load handler then hooks tab changes, licence
 * events and the MIR filter box, sets labels and checkboxes from Licences and AppSettings, and
 * creates the export adapters. It then fills the data in a fixed order: LoadAllSubjects, then
 * groups or users depending on the account system, then one subject table per module, and finally
 * clears the change flags.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Data.Odbc;
using Monitoring.Adapters;
using Monitoring.WinForms.MonitoringTabView;

namespace Monitoring.WinForms
{
    public partial class MonitoredSubjects : System.Windows.Forms.Form
    {
        #region var

        /// <summary>
        /// Group and user tables: one base set plus one per view. All start null, so any reader
        /// must cope with null until something assigns them.
        /// </summary>
        public DataTable Groups = null;
        public DataTable GroupsDPH = null;
        public DataTable GroupsZP = null;
        public DataTable GroupsCentral = null;
        public DataTable Users = null;
        public DataTable UsersDPH = null;
        public DataTable UsersZP = null;
        public DataTable UsersCentral = null;
        public bool resetingCompare = false;

        /// <summary>
        /// Export adapters. They are created in MonitoredSubjects_Load, not in the constructor, so
        /// they stay null from construction until the form's Load event has run.
        /// </summary>
        private MIRModuleExportFileMailSledIdentAdapter adapterSledIdent;
        private MIRModuleExportDatabaseSledIdentAdapter adapterDBSledIdent;
        private MIRModuleExportFileMailSledIdentDPHAdapter adapterSledIdentDPH;
        private MIRModuleExportDatabaseSledIdentDPHAdapter adapterDBSledIdentDPH;
        private MIRModuleExportDatabaseUctySledIdentDPHAdapter adapterDBUctySledIdentDPH;
        private ZPModuleExportFileMailSledIdentAdapter adapterSledIdentZP;
        private ZPModuleExportDatabaseSledIdentAdapter adapterDBSledIdentZP;

        /// <summary>
        /// Row identifier held as a string rather than a number, starting at "-1".
        /// </summary>
        private string ActualRowID = "-1";
        private bool lockEventReload = false;

        /// <summary>
        /// Subject tables per view. Only DPH and Central have an extra Ucty table and counter, and
        /// those are the only two views whose second grid (dataGridView2) gets handlers in
        /// InitializeEvents.
        /// </summary>
        private DataTable TableOfSubjectsMIR = null;
        private DataTable TableOfSubjectsDPH = null;
        private DataTable TableOfSubjectsZP = null;
        private DataTable TableOfSubjectsCentral = null;
        private DataTable TableOfSubjectsDPHUcty = null;
        private DataTable TableOfSubjectsCentralUcty = null;

        /// <summary>
        /// Counters, one per subject table above, all starting at zero.
        /// </summary>
        private int CounterMIR = 0;
        private int CounterDPH = 0;
        private int CounterDPHUcty = 0;
        private int CounterZP = 0;
        private int CounterCentral = 0;
        private int CounterCentralUcty = 0;

        /// <summary>
        /// Current user and group for the MIR view. All three MIR filter handlers in Load pass
        /// these unchanged to UpdateTableOfSubjectsFilter together with the filter text, so a
        /// filter is applied within the stored selection, not across it.
        /// </summary>
        private string MIRFilterCurrentUser = "";
        private string MIRFilterCurrentGroup = "";

        private string ir_user = "";
        private string ir_group = "";

        private string PreviousIC = null;

        /// <summary>
        /// Change flags, one per subject table. Load clears Zmena, ZmenaDPH, ZmenaZP and
        /// ZmenaCentral at its very end; ZmenaDPHUcty and ZmenaCentralUcty are left as they are.
        /// </summary>
        private bool Zmena = false;
        private bool ZmenaDPH = false;
        private bool ZmenaDPHUcty = false;
        private bool ZmenaZP = false;
        private bool ZmenaCentral = false;
        private bool ZmenaCentralUcty = false;

        // ComboBox pro uživatele.
        private ComboBox comboBox = null;

        // ComboBox pro uživatele.
        private ComboBox comboBoxUser = null;
        private System.ComponentModel.IContainer components = null;
        private ToolTip toolTip1;
        private Panel panel12;
        /// <summary>
        /// Each *_Container panel holds one view. InitializeEvents sizes every container to panel12
        /// and moves all but one sideways by panel12.Width, so only the active view lies within
        /// panel12's area.
        /// </summary>
        private Panel IR_Container;
        private MonitoredSubjectMIR monitoredSubjectMIR1;
        private Panel DPH_Container;
        private MonitoredSubjectDPH monitoredSubjectDPH1;
        private Panel ZP_Container;
        private MonitoredSubjectZP monitoredSubjectZP1;
        private Panel panel20;
        private Panel CENTRAL_Container;
        private MonitoredSubjectCentral monitoredSubjectCentral1;
        /// <summary>
        /// Tab strip whose tabView1 selects the view. Load subscribes to its TabChanged event and,
        /// for a known module, sets the starting tab index.
        /// </summary>
        private MOPAddressBookTabView mopAddressBookTabView1;
        private SaveFileDialog saveFileDialog1;

        #endregion

        #region Construct
        /// <summary>
        /// The order matters: InitializeComponent creates panel12, the containers and the views,
        /// and InitializeEvents reads their sizes and attaches handlers to them. Calling it first
        /// would dereference null fields. InitializeEvents uses += throughout, so calling it a
        /// second time would attach every handler twice and each event would run twice.
        /// </summary>
        public MonitoredSubjects()
        {
            InitializeComponent();
            InitializeEvents();
        }
        #endregion

        #region Load View

        /// <summary>
        /// Runs once when the form loads, after the constructor has already attached the shared
        /// handlers. It hooks further events, sets labels and checkboxes, creates the adapters, and
        /// fills the data in a fixed order, since the tables are built after groups or users are
        /// loaded.
        /// </summary>
        private void MonitoredSubjects_Load(object sender, System.EventArgs e)
        {
            // Subscribed here rather than in InitializeEvents, so the handler only starts running
            // once the form is loading.
            mopAddressBookTabView1.tabView1.TabChanged += new TabView.TabChangedHandler(tabView1_TabChanged);

            // The three limit labels are filled here from the Licences values and refreshed later
            // by the licence-changed handlers subscribed below.
            monitoredSubjectMIR1.MAXIMALNI_POCET_IC.Text = "Maximální počet identifikátorů: " + Licences.MirMaximumIdentifiers;
            monitoredSubjectDPH1.MAXIMALNI_POCET_IC.Text = "Maximální počet identifikátorů: " + Licences.MDPHMaximumIdentifiers;
            monitoredSubjectZP1.MAXIMALNI_POCET_IC.Text = "Maximální počet identifikátorů: " + Licences.MZPMaximumIdentifiers;

            // Enter (KeyChar 13) runs the MIR filter with the box text exactly as typed. Unlike
            // the button handler, it does not compare the text with filterBoxDefaultValue first.
            monitoredSubjectMIR1.filterBoxMIR.KeyPress += new System.Windows.Forms.KeyPressEventHandler((object send1, KeyPressEventArgs kpe) =>
            {
                //ENTER
                if (kpe.KeyChar == 13)
                {
                    UpdateTableOfSubjectsFilter(MIRFilterCurrentUser, MIRFilterCurrentGroup, Module.ModuleType.IR,
                        monitoredSubjectMIR1.filterBoxMIR.Text);
                }
            });
            // The button treats the placeholder text as no filter. For example, if the box still
            // shows filterBoxDefaultValue, value becomes "" and the table is requeried with the
            // filter cleared.
            monitoredSubjectMIR1.filterBoxMirButton.Click += new EventHandler((object send1, EventArgs kpe) =>
            {
                string value = monitoredSubjectMIR1.filterBoxMIR.Text;
                if (monitoredSubjectMIR1.filterBoxMIR.Text == monitoredSubjectMIR1.filterBoxDefaultValue) value = "";
                UpdateTableOfSubjectsFilter(MIRFilterCurrentUser, MIRFilterCurrentGroup, Module.ModuleType.IR, value);
            });
            // On losing focus, the MIR table is requeried without a filter, but only when the box
            // is empty or still shows the default text. A typed, non-empty value keeps the current
            // result until Enter or the button applies it. An empty box requeries every time focus
            // leaves it.
            monitoredSubjectMIR1.filterBoxMIR.LostFocus += new System.EventHandler((object a, EventArgs c) =>
            {
                //iba,ak je filterBox prazdny
                if (monitoredSubjectMIR1.filterBoxMIR.Text.Length == 0
                || monitoredSubjectMIR1.filterBoxMIR.Text == monitoredSubjectMIR1.filterBoxDefaultValue)
                {
                    UpdateTableOfSubjectsFilter(MIRFilterCurrentUser, MIRFilterCurrentGroup, Module.ModuleType.IR, "");
                }
            });

            // Each handler ignores its event arguments and re-reads the limit from Licences, so
            // the label always shows that property's value at the moment the event fires.
            Licences.MirLicenceChanged += Licences_MirLicenceChanged;
            Licences.MDPHLicenceChanged += Licences_MDPHLicenceChanged;
            Licences.MZPLicenceChanged += Licences_MZPLicenceChanged;


            // Without an account system, SEZNAMSTR is hidden in all four views. The same test
            // further down chooses between loading groups and loading users.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
            {
                monitoredSubjectCentral1.SEZNAMSTR.Visible = false;
                monitoredSubjectMIR1.SEZNAMSTR.Visible = false;
                monitoredSubjectDPH1.SEZNAMSTR.Visible = false;
                monitoredSubjectZP1.SEZNAMSTR.Visible = false;
            }

            //toto by se dydelo pouze v pripade priopeni z konkretniho modulu jinak si drzi nastaveni ze souboru
            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                // Only the view of the current module is set up here. Its panel3 is hidden, the
                // tab strip moves to its tab, and the note columns from Poznamky.notes are added
                // to its grid alone. For example, with CurrentModule DPH, DPH's panel3 is hidden,
                // tab 2 becomes active and the DPH grid gets the notes.MNP columns; the other
                // grids get no note columns. If CurrentModule matches none of the four, nothing
                // here runs.
                monitoredSubjectMIR1.panel3.Visible = false;

                mopAddressBookTabView1.tabView1.SetActiveTab(1);

                foreach (Col column in Poznamky.notes.MIR)
                {
                    // Columns.Add(name, headerText) adds an unbound text column per note. Its Name
                    // is column.NAME and its header shows column.TEXT_NAME.
                    this.monitoredSubjectMIR1.dataGridView1.Columns.Add(column.NAME, column.TEXT_NAME);
                }

            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                monitoredSubjectDPH1.panel3.Visible = false;

                mopAddressBookTabView1.tabView1.SetActiveTab(2);

                foreach (Col column in Poznamky.notes.MNP)
                {
                    this.monitoredSubjectDPH1.dataGridView1.Columns.Add(column.NAME, column.TEXT_NAME);
                }
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                monitoredSubjectZP1.panel3.Visible = false;

                mopAddressBookTabView1.tabView1.SetActiveTab(3);

                foreach (Col column in Poznamky.notes.MZP)
                {
                    this.monitoredSubjectZP1.dataGridView1.Columns.Add(column.NAME, column.TEXT_NAME);
                }
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                // The DASHBOARD branch hides the Central view's panel3 and selects tab 0 but adds
                // no note columns.
                monitoredSubjectCentral1.panel3.Visible = false;

                mopAddressBookTabView1.tabView1.SetActiveTab(0);
            }

            // The CheckedChanged lambdas attached in InitializeEvents are already active. If a
            // value here differs from the designer's, the event fires and writes the same setting
            // straight back to AppSettings.
            monitoredSubjectMIR1.Central_ImportFrom.Checked = AppSettings.AutomaticImportFromCentralToMir;
            monitoredSubjectDPH1.Central_ImportFrom.Checked = AppSettings.AutomaticImportFromCentralToMdph;
            monitoredSubjectZP1.Central_ImportFrom.Checked = AppSettings.AutomaticImportFromCentralToMzp;

            // All seven adapters are created here, after the UI setup and before the loading calls
            // below.
            adapterSledIdent = new MIRModuleExportFileMailSledIdentAdapter();
            adapterDBSledIdent = new MIRModuleExportDatabaseSledIdentAdapter();
            adapterSledIdentDPH = new MIRModuleExportFileMailSledIdentDPHAdapter();
            adapterDBSledIdentDPH = new MIRModuleExportDatabaseSledIdentDPHAdapter();
            adapterDBUctySledIdentDPH = new MIRModuleExportDatabaseUctySledIdentDPHAdapter();
            adapterSledIdentZP = new ZPModuleExportFileMailSledIdentAdapter();
            adapterDBSledIdentZP = new ZPModuleExportDatabaseSledIdentAdapter();

            // Runs before the group/user loads and the per-module table fills that follow.
            LoadAllSubjects();

            // Without an account system, groups are loaded for each of the four modules with the
            // same id argument "1". With one, the user and group pickers (comboBox1) and
            // linkLabel2 are disabled in all four views and users are loaded per module instead.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
            {
                UpdateGroups("1", Module.ModuleType.IR);
                UpdateGroups("1", Module.ModuleType.DPH);
                UpdateGroups("1", Module.ModuleType.ZP);
                UpdateGroups("1", Module.ModuleType.DASHBOARD);
            }
            else
            {
                monitoredSubjectMIR1.comboBox1.Enabled = false;
                monitoredSubjectDPH1.comboBox1.Enabled = false;
                monitoredSubjectZP1.comboBox1.Enabled = false;
                monitoredSubjectCentral1.comboBox1.Enabled = false;

                monitoredSubjectMIR1.linkLabel2.Enabled = false;
                monitoredSubjectDPH1.linkLabel2.Enabled = false;
                monitoredSubjectZP1.linkLabel2.Enabled = false;
                monitoredSubjectCentral1.linkLabel2.Enabled = false;

                UpdateUsers(Module.ModuleType.IR);
                UpdateUsers(Module.ModuleType.DPH);
                UpdateUsers(Module.ModuleType.ZP);
                UpdateUsers(Module.ModuleType.DASHBOARD);
            }

            // Each module's subject table is first filled with an empty user and an empty group.
            // Later MIR filtering goes through UpdateTableOfSubjectsFilter with the stored
            // MIRFilterCurrentUser and MIRFilterCurrentGroup.
            UpdateTableOfSubjects("", "", Module.ModuleType.IR);
            UpdateTableOfSubjects("", "", Module.ModuleType.DPH);
            UpdateTableOfSubjects("", "", Module.ModuleType.ZP);
            // The flags are cleared only after all four tables are filled. Any flag set while
            // filling is therefore discarded, and only later edits count as changes.
            UpdateTableOfSubjects("", "", Module.ModuleType.DASHBOARD);

            // Uživatel neprovedl žádnou změnu.
            Zmena = false; ZmenaDPH = false; ZmenaZP = false; ZmenaCentral = false;
        }

        /// <summary>
        /// All three licence handlers share this shape. The bool, date and count parameters are not
        /// used; the label text is rebuilt from the Licences property in the same format Load uses.
        /// </summary>
        void Licences_MirLicenceChanged(bool licence, DateTime validUntil, int maxIdentifiers)
        {
            monitoredSubjectMIR1.MAXIMALNI_POCET_IC.Text = "Maximální počet identifikátorů: " + Licences.MirMaximumIdentifiers;
        }
        void Licences_MDPHLicenceChanged(bool licence, DateTime validUntil, int maxIdentifiers)
        {
            monitoredSubjectDPH1.MAXIMALNI_POCET_IC.Text = "Maximální počet identifikátorů: " + Licences.MDPHMaximumIdentifiers;
        }
        void Licences_MZPLicenceChanged(bool licence, DateTime validUntil, int maxIdentifiers)
        {
            monitoredSubjectZP1.MAXIMALNI_POCET_IC.Text = "Maximální počet identifikátorů: " + Licences.MZPMaximumIdentifiers;
        }


        /// <summary>
        /// Sizes every container to panel12's current size, which is the designer size at this
        /// point, before the form is shown or resized. It then places the current module's view at
        /// (0,0) and shifts the rest by panel12.Width. For example, with panel12 800 wide and
        /// CurrentModule DPH: IR (-800,0), DPH (0,0), ZP (-800,0), Central (-800,0). With ZP: IR
        /// and DPH at (800,0), Central at (-800,0). With an unknown module the designer locations
        /// stay. It then attaches the shared handlers view by view.
        /// </summary>
        private void InitializeEvents()
        {
            // Width and Height are taken from panel12 before any location is set, so every
            // container is exactly one panel12 wide. That keeps an offset of panel12.Width wholly
            // outside the visible area.
            IR_Container.Size = new System.Drawing.Size(this.panel12.Width, this.panel12.Height);
            DPH_Container.Size = new System.Drawing.Size(this.panel12.Width, this.panel12.Height);
            ZP_Container.Size = new System.Drawing.Size(this.panel12.Width, this.panel12.Height);
            CENTRAL_Container.Size = new System.Drawing.Size(this.panel12.Width, this.panel12.Height);

            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                IR_Container.Location = new System.Drawing.Point(0, 0);
                DPH_Container.Location = new System.Drawing.Point(this.panel12.Width, 0);
                ZP_Container.Location = new System.Drawing.Point(this.panel12.Width, 0);
                CENTRAL_Container.Location = new System.Drawing.Point(this.panel12.Width, 0);
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                IR_Container.Location = new System.Drawing.Point(this.panel12.Width * -1, 0);
                DPH_Container.Location = new System.Drawing.Point(0, 0);
                ZP_Container.Location = new System.Drawing.Point(this.panel12.Width * -1, 0);
                CENTRAL_Container.Location = new System.Drawing.Point(this.panel12.Width * -1, 0);
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                IR_Container.Location = new System.Drawing.Point(this.panel12.Width, 0);
                DPH_Container.Location = new System.Drawing.Point(this.panel12.Width, 0);
                ZP_Container.Location = new System.Drawing.Point(0, 0);
                CENTRAL_Container.Location = new System.Drawing.Point(this.panel12.Width * -1, 0);
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                IR_Container.Location = new System.Drawing.Point(this.panel12.Width, 0);
                DPH_Container.Location = new System.Drawing.Point(this.panel12.Width, 0);
                ZP_Container.Location = new System.Drawing.Point(this.panel12.Width, 0);
                CENTRAL_Container.Location = new System.Drawing.Point(0, 0);
            }


            #region MIR

            // Vybrání uživatele v combobox1
            // Filtruje skupiny.
            this.monitoredSubjectMIR1.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_Click);

            // Vybrání uživatele v combobox1
            // Filtruje skupiny.
            this.monitoredSubjectMIR1.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_Click);

            // button2 in every view shares button2_Click; ImportIdentifiers likewise shares
            // button3_Click.
            this.monitoredSubjectMIR1.button2.Click += new System.EventHandler(this.button2_Click);

            // Načíst prvky ze souboru.
            this.monitoredSubjectMIR1.ImportIdentifiers.Click += new System.EventHandler(this.button3_Click);

            // Změna uživatele an combobox1.
            this.monitoredSubjectMIR1.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);

            // Změna skupiny an combobox2.
            this.monitoredSubjectMIR1.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);

            // Edit Edit poznámky.
            this.monitoredSubjectMIR1.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);

            // Obnova poznámky.	
            this.monitoredSubjectMIR1.dataGridView1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEnter);

            // Editace dat v monitorovaných subjektech.
            this.monitoredSubjectMIR1.dataGridView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyUp);

            // Smazání monitorovaného subjektu.
            this.monitoredSubjectMIR1.dataGridView1.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserDeletedRow);

            // Zahájení editace 
            this.monitoredSubjectMIR1.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);

            // Přidání nového monitorovaného subjektu.
            this.monitoredSubjectMIR1.dataGridView1.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserAddedRow);

            // CheckBox v datagridu
            this.monitoredSubjectMIR1.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);

            // linkLabel1, AddNewSubject (handled by label5_Click) and ExportSubjects are wired to
            // the same methods in all four views.
            this.monitoredSubjectMIR1.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);

            this.monitoredSubjectMIR1.AddNewSubject.Click += new System.EventHandler(this.label5_Click);

            this.monitoredSubjectMIR1.ExportSubjects.Click += new System.EventHandler(this.ExportSubjects);

            // The six checkboxes are wired only in the MIR and ZP views; DPH and Central attach no
            // checkbox handlers.
            this.monitoredSubjectMIR1.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);

            this.monitoredSubjectMIR1.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);

            this.monitoredSubjectMIR1.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);

            this.monitoredSubjectMIR1.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);

            this.monitoredSubjectMIR1.checkBox5.CheckedChanged += new System.EventHandler(this.checkBox5_CheckedChanged);

            this.monitoredSubjectMIR1.checkBox6.CheckedChanged += new System.EventHandler(this.checkBox6_CheckedChanged);

            // Central_GroupSettings and Central_ImportFrom are wired in MIR, DPH and ZP, but not
            // in the Central view itself.
            this.monitoredSubjectMIR1.Central_GroupSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Central_GroupSettings_LinkClicked);

            // Writes the checkbox state straight into AppSettings on every change, including the
            // change Load makes when it applies the saved setting.
            this.monitoredSubjectMIR1.Central_ImportFrom.CheckedChanged += (sender, e) => AppSettings.AutomaticImportFromCentralToMir = this.monitoredSubjectMIR1.Central_ImportFrom.Checked;

            #endregion

            #region DPH

            // Vybrání uživatele v combobox1
            // Filtruje skupiny.
            this.monitoredSubjectDPH1.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_Click);

            // Vybrání uživatele v combobox1
            // Filtruje skupiny.
            this.monitoredSubjectDPH1.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_Click);

            // DPH gets the same first-grid handlers as MIR, but no checkbox handlers.
            this.monitoredSubjectDPH1.button2.Click += new System.EventHandler(this.button2_Click);

            // Načíst prvky ze souboru.
            this.monitoredSubjectDPH1.ImportIdentifiers.Click += new System.EventHandler(this.button3_Click);

            // Změna uživatele an combobox1.
            this.monitoredSubjectDPH1.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);

            // Změna skupiny an combobox2.
            this.monitoredSubjectDPH1.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);

            // Edit Edit poznámky.
            this.monitoredSubjectDPH1.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);

            // Obnova poznámky.	
            this.monitoredSubjectDPH1.dataGridView1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEnter);

            // Editace dat v monitorovaných subjektech.
            this.monitoredSubjectDPH1.dataGridView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyUp);

            // Smazání monitorovaného subjektu.
            this.monitoredSubjectDPH1.dataGridView1.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserDeletedRow);

            // Zahájení editace 
            this.monitoredSubjectDPH1.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);

            // Přidání nového monitorovaného subjektu.
            this.monitoredSubjectDPH1.dataGridView1.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserAddedRow);

            // CheckBox v datagridu
            this.monitoredSubjectDPH1.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);

            // Row entry in the DPH first grid calls dataGridView1_UserSelectedRow. Only DPH and
            // Central attach this, alongside a second grid.
            this.monitoredSubjectDPH1.dataGridView1.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView1_UserSelectedRow);

            // The second grid gets its own parallel set of handlers (end edit, enter, key up,
            // delete, begin edit, add, content click), separate from those of dataGridView1.
            this.monitoredSubjectDPH1.dataGridView2.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView2_CellEndEdit);

            this.monitoredSubjectDPH1.dataGridView2.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView2_CellEnter);

            this.monitoredSubjectDPH1.dataGridView2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView2_KeyUp);

            this.monitoredSubjectDPH1.dataGridView2.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView2_UserDeletedRow);

            this.monitoredSubjectDPH1.dataGridView2.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView2_CellBeginEdit);

            this.monitoredSubjectDPH1.dataGridView2.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView2_UserAddedRow);

            // CheckBox v datagridu
            this.monitoredSubjectDPH1.dataGridView2.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView2_CellContentClick);

            this.monitoredSubjectDPH1.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);

            this.monitoredSubjectDPH1.AddNewSubject.Click += new System.EventHandler(this.label5_Click);

            this.monitoredSubjectDPH1.ExportSubjects.Click += new System.EventHandler(this.ExportSubjects);

            this.monitoredSubjectDPH1.Central_GroupSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Central_GroupSettings_LinkClicked);

            // Stores this view's checkbox in its own AppSettings field, separate from the MIR and
            // ZP fields.
            this.monitoredSubjectDPH1.Central_ImportFrom.CheckedChanged += (sender, e) => AppSettings.AutomaticImportFromCentralToMdph = this.monitoredSubjectDPH1.Central_ImportFrom.Checked;

            #endregion

            #region ZP

            // Vybrání uživatele v combobox1
            // Filtruje skupiny.
            this.monitoredSubjectZP1.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_Click);

            // Vybrání uživatele v combobox1
            // Filtruje skupiny.
            this.monitoredSubjectZP1.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_Click);

            // ZP is wired the same way as MIR, including the six checkboxes and the Central_*
            // controls, with no second grid.
            this.monitoredSubjectZP1.button2.Click += new System.EventHandler(this.button2_Click);

            // Načíst prvky ze souboru.
            this.monitoredSubjectZP1.ImportIdentifiers.Click += new System.EventHandler(this.button3_Click);

            // Změna uživatele an combobox1.
            this.monitoredSubjectZP1.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);

            // Změna skupiny an combobox2.
            this.monitoredSubjectZP1.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);

            // Edit Edit poznámky.
            this.monitoredSubjectZP1.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);

            // Obnova poznámky.	
            this.monitoredSubjectZP1.dataGridView1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEnter);

            // Editace dat v monitorovaných subjektech.
            this.monitoredSubjectZP1.dataGridView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyUp);

            // Smazání monitorovaného subjektu.
            this.monitoredSubjectZP1.dataGridView1.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserDeletedRow);

            // Zahájení editace 
            this.monitoredSubjectZP1.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);

            // Přidání nového monitorovaného subjektu.
            this.monitoredSubjectZP1.dataGridView1.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserAddedRow);

            // CheckBox v datagridu
            this.monitoredSubjectZP1.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);

            this.monitoredSubjectZP1.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);

            this.monitoredSubjectZP1.AddNewSubject.Click += new System.EventHandler(this.label5_Click);

            this.monitoredSubjectZP1.ExportSubjects.Click += new System.EventHandler(this.ExportSubjects);

            this.monitoredSubjectZP1.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);

            this.monitoredSubjectZP1.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);

            this.monitoredSubjectZP1.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);

            this.monitoredSubjectZP1.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);

            this.monitoredSubjectZP1.checkBox5.CheckedChanged += new System.EventHandler(this.checkBox5_CheckedChanged);

            this.monitoredSubjectZP1.checkBox6.CheckedChanged += new System.EventHandler(this.checkBox6_CheckedChanged);

            this.monitoredSubjectZP1.Central_GroupSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Central_GroupSettings_LinkClicked);

            // ZP's import checkbox writes to AutomaticImportFromCentralToMzp; Load reads that same
            // setting to set it.
            this.monitoredSubjectZP1.Central_ImportFrom.CheckedChanged += (sender, e) => AppSettings.AutomaticImportFromCentralToMzp = this.monitoredSubjectZP1.Central_ImportFrom.Checked;

            #endregion

            #region Central

            // Vybrání uživatele v combobox1
            // Filtruje skupiny.
            this.monitoredSubjectCentral1.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_Click);

            // Vybrání uživatele v combobox1
            // Filtruje skupiny.
            this.monitoredSubjectCentral1.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_Click);

            // The Central view gets the shared first-grid handlers plus row entry and a second
            // grid, like DPH.
            this.monitoredSubjectCentral1.button2.Click += new System.EventHandler(this.button2_Click);

            // Načíst prvky ze souboru.
            this.monitoredSubjectCentral1.ImportIdentifiers.Click += new System.EventHandler(this.button3_Click);

            // Změna uživatele an combobox1.
            this.monitoredSubjectCentral1.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);

            // Změna skupiny an combobox2.
            this.monitoredSubjectCentral1.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);

            // Edit Edit poznámky.
            this.monitoredSubjectCentral1.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);

            // Obnova poznámky.	
            this.monitoredSubjectCentral1.dataGridView1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEnter);

            // Editace dat v monitorovaných subjektech.
            this.monitoredSubjectCentral1.dataGridView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyUp);

            // Smazání monitorovaného subjektu.
            this.monitoredSubjectCentral1.dataGridView1.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserDeletedRow);

            // Zahájení editace 
            this.monitoredSubjectCentral1.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);

            // Přidání nového monitorovaného subjektu.
            this.monitoredSubjectCentral1.dataGridView1.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserAddedRow);

            // CheckBox v datagridu
            this.monitoredSubjectCentral1.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);

            // Same row-entry handler as DPH, so dataGridView1_UserSelectedRow serves both views.
            this.monitoredSubjectCentral1.dataGridView1.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView1_UserSelectedRow);

            // Second-grid handlers as for DPH; again, one method per event serves both views.
            this.monitoredSubjectCentral1.dataGridView2.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView2_CellEndEdit);

            this.monitoredSubjectCentral1.dataGridView2.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView2_CellEnter);

            this.monitoredSubjectCentral1.dataGridView2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView2_KeyUp);

            this.monitoredSubjectCentral1.dataGridView2.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView2_UserDeletedRow);

            this.monitoredSubjectCentral1.dataGridView2.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView2_CellBeginEdit);

            this.monitoredSubjectCentral1.dataGridView2.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView2_UserAddedRow);

            // CheckBox v datagridu
            this.monitoredSubjectCentral1.dataGridView2.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView2_CellContentClick);

            this.monitoredSubjectCentral1.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);

            this.monitoredSubjectCentral1.AddNewSubject.Click += new System.EventHandler(this.label5_Click);

            // This is the last handler attached. Central has no checkbox or Central_* wiring, so
            // it ends after export.
            this.monitoredSubjectCentral1.ExportSubjects.Click += new System.EventHandler(this.ExportSubjects);

            #endregion
        }

        #endregion
    }
}
