/*
 * Lets the user maintain a list of export profiles, each a row in the profile adapter's table, and
 * edit the selected row through four embedded settings controls. Selecting a profile sets
 * ProfileIndex and runs loadProfile, which clears every control and then fills it from
 * CurrentProfileRow. After that, each control's change handler writes its value straight back into
 * the same row and does nothing while a reset flag is raised. Event-type and case-state filters
 * are kept in two further adapters keyed by the profile ID, and the user and group combo boxes are
 * rebuilt from the monitored-subjects database. Save is the only place that calls Update on the
 * three adapters, and the licence state decides whether the editing panels are enabled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Monitoring.Databases.Config;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.Adapters;
using System.Xml;

namespace Monitoring.WinForms.Modules
{
    public partial class MIRExportFileEmail : Form
    {
        /// <summary>
        /// Database ID of the selected group, read from the ID column of Groups. It is -1 when the
        /// first entry "Vše" is chosen, because that row is added with ID -1.
        /// </summary>
        public int GroupID = 0;
        /// <summary>
        /// Database ID of the selected user, read from Users; -1 for the first entry, and forced to
        /// 1 when the application runs without an account system. reloadGroups filters groups by
        /// this value, so it must be set before the group list is rebuilt.
        /// </summary>
        public int UserID = 0;
        /// <summary>
        /// Holds the profile table. Its row order matches the order in which names were added to
        /// profiles1, so a profile index also serves as a row index.
        /// </summary>
        private MIRModuleExportFileMailProfilesAdapter adapter;
        /// <summary>
        /// Event types chosen as a filter for each profile, keyed by profile ID; Update is called
        /// on it in button2_Click.
        /// </summary>
        private MIRModuleExportFileMailEventTypeAdapter eventTypeAdapter;
        /// <summary>
        /// Case states chosen as a filter for each profile, keyed by profile ID; Update is called
        /// on it in button2_Click.
        /// </summary>
        private MIRModuleExportFileMailCaseStateAdapter caseStateAdapter;
        /// <summary>
        /// Mirror of comboBox6: row i holds the ID and name of combo item i, with row 0 being "Vše"
        /// (ID -1). The trailing add-group item has no row.
        /// </summary>
        public DataTable Groups = null;
        /// <summary>
        /// Mirror of comboBox7, built like Groups: row 0 is "Vše" with ID -1, and the trailing
        /// add-user item has no row.
        /// </summary>
        public DataTable Users = null;
        /// <summary>
        /// Set by the profile add, copy, rename and delete handlers; FormClosing asks for
        /// confirmation only when this is true.
        /// </summary>
        private bool changed = false;
        /// <summary>
        /// True while Reset runs, so the radio button handlers neither write TYPE into the profile
        /// row nor recolour the buttons.
        /// </summary>
        private bool isResetting = false;
        /// <summary>
        /// Set by Save and Cancel so that FormClosing does not ask a second time.
        /// </summary>
        private bool dontAsk = false;
        /// <summary>
        /// True during loadProfile. The user and group combo handlers then still update IDs and
        /// lists but do not write UZIVATEL or SKUPINA into the row.
        /// </summary>
        private bool loading = false;

        /// <summary>
        /// Combo index, not database ID, of the last selected group; kept by
        /// comboBox6_SelectedIndexChanged.
        /// </summary>
        private int IDGroup = -1;
        /// <summary>
        /// Combo index of the last selected user; kept by comboBox7_SelectedIndexChanged and passed
        /// on to reloadGroups.
        /// </summary>
        private int IDUser = -1;
        /// <summary>
        /// Index of the selected profile in profiles1 and in adapter.Table. It stays -1 until the
        /// first selection, and CurrentProfileRow cannot be used before then.
        /// </summary>
        private int ProfileIndex = -1;

        /// <summary>
        /// Wires the embedded controls to handlers that copy their values into CurrentProfileRow,
        /// applies the licence state, then lists the profiles. The adapters are created after the
        /// wiring but before the names are added, and SelectFirstProfile runs last, once the list
        /// matches the table rows.
        /// </summary>
        public MIRExportFileEmail()
        {
            InitializeComponent();

            // Without an account system the form works with the fixed user ID 1, and panel29 of
            // the base settings is hidden.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
            {
                this.exportBaseSettings1.panel29.Visible = false;
            }
            // GotFocus is wired in code rather than in the designer; the handler passes focus on
            // to panel8.
            this.exportFileGUI1.GotFocus += new EventHandler(exportFileGUI1_GotFocus);

            // Both link labels reset scheduling data of the current profile: LinkLabel2 clears
            // NEXT_EXPORT, and LinkLabel1 deletes tracking rows and zeroes LAST_ID.
            this.exportBaseSettings1.LinkLabel2.Click += new EventHandler(resetNextExport);
            this.exportBaseSettings1.LinkLabel1.Click += new EventHandler(resetExportLastID);
            // ComboBox1 is the export interval. exportWhenChanged maps its index to the stored
            // value, and loadProfile maps the stored value back to an index.
            this.exportBaseSettings1.ComboBox1.SelectedIndexChanged += new EventHandler(exportWhenChanged);

            // comboBox6 lists groups and comboBox7 users; the last item of each opens a dialog for
            // adding a new entry.
            this.exportBaseSettings1.comboBox6.SelectedIndexChanged += new EventHandler(comboBox6_SelectedIndexChanged);
            this.exportBaseSettings1.comboBox7.SelectedIndexChanged += new EventHandler(comboBox7_SelectedIndexChanged);

            this.exportBaseSettings1.ExportPersonChange += new ExportBaseSettings.ExportPersonChangeHandler(ExportPersonChange);

            // The file export's path, format and event scope are written to FILEPATH, FORMAT and
            // EXPORT_WHICH_EVENTS.
            this.exportFileGUI1.TextBox17.TextChanged += new EventHandler(filePathChanged);
            this.exportFileGUI1.FileTypeChanged += new ExportFileGUI.FileTypeChangedHandler(FileTypeChanged);
            this.exportFileGUI1.ExportWhichEvents += new ExportFileGUI.ExportWhichEventsHandler(ExportWhichEvents);

            // ExportFilterEvents Set Events
            this.exportFilterEvents1.linkLabel4.Click += new EventHandler(addEventTypesClick);
            // A CellClick in column 2 removes the clicked event type from eventTypeAdapter.
            this.exportFilterEvents1.dataGridView1.CellClick += new DataGridViewCellEventHandler(eventTypeRemoved);
            this.exportFilterEvents1.linkLabel3.Click += new EventHandler(removeAllEventTypes);

            // Case states use the same add, remove and remove-all pattern as event types, on
            // dataGridView2 and caseStateAdapter.
            this.exportFilterEvents1.linkLabel5.Click += new EventHandler(addCaseStateClick);
            this.exportFilterEvents1.dataGridView2.CellClick += new DataGridViewCellEventHandler(caseStateRemoved);
            this.exportFilterEvents1.linkLabel6.Click += new EventHandler(removeAllCaseStates);

            // ExportEmailGUI
            this.exportEmailGUI1.EmailFrom.TextChanged += new EventHandler(EmailFrom_TextChanged);
            this.exportEmailGUI1.EmailTo.TextChanged += new EventHandler(EmailTo_TextChanged);
            this.exportEmailGUI1.EmailSubject.TextChanged += new EventHandler(EmailSubject_TextChanged);
            this.exportEmailGUI1.EmailAttVse.CheckedChanged += new EventHandler(EmailAttVse_CheckedChanged);
            this.exportEmailGUI1.EmailAttPrirustky.CheckedChanged += new EventHandler(EmailAttPrirustky_CheckedChanged);
            this.exportEmailGUI1.EmailMessageStart.TextChanged += new EventHandler(EmailMessageStart_TextChanged);
            this.exportEmailGUI1.EmailDontSentBody.CheckedChanged += new EventHandler(EmailDontSentBody_CheckedChanged);
            this.exportEmailGUI1.EmailDontSentIfNoEvents.CheckedChanged += new EventHandler(EmailDontSentIfNoEvents_CheckedChanged);

            // The SMTP choice and the custom server fields go to the EMAIL_SMTP columns; a missing
            // EMAIL_SMTP is loaded as index 0.
            this.exportEmailGUI1.SMTP_Server.SelectedIndexChanged += new EventHandler(SMTP_Server_SelectedIndexChanged);
            this.exportEmailGUI1.SMTP_Custom_ServerAddress.TextChanged += new EventHandler(SMTP_Custom_ServerAddress_TextChanged);
            this.exportEmailGUI1.SMTP_Custom_ServerPort.TextChanged += new EventHandler(SMTP_Custom_ServerPort_TextChanged);
            this.exportEmailGUI1.SMTP_Custom_SSL.CheckedChanged += new EventHandler(SMTP_Custom_SSL_CheckedChanged);
            this.exportEmailGUI1.SMTP_Custom_UserName.TextChanged += new EventHandler(SMTP_Custom_UserName_TextChanged);
            this.exportEmailGUI1.SMTP_Custom_Password.TextChanged += new EventHandler(SMTP_Custom_Password_TextChanged);

            // With a licence, the key is shown and profiles1 is capped at the licensed profile
            // count. Without one, the profile list, type choice and settings panels are disabled,
            // leaving the key entry and the buttons usable.
            if (Licences.MirModuleExportFileEmail == true)
            {
                this.activationKey161.FillKEY(Licences.MirModuleExportFileEmailKey);
                this.profiles1.SetMaxmimumProfiles(Licences.MirModuleExportFileEmailMaximumProfiles);
            }
            else
            {
                this.panel3.Enabled = false;
                this.panel7.Enabled = false;
                this.panel8.Enabled = false;
            }
            // Subscribes to a static event, so licence changes made while the form is open are
            // applied to it.
            Licences.MirModuleExportFileEmailChanged += new Licences.MirModuleExportFileEmailChangedDelegate(Licences_MirModuleExportFileEmailChanged);

            adapter = new MIRModuleExportFileMailProfilesAdapter();
            eventTypeAdapter = new MIRModuleExportFileMailEventTypeAdapter();
            caseStateAdapter = new MIRModuleExportFileMailCaseStateAdapter();
            // Names are added in table row order, which is what lets CurrentProfileRow use a
            // profile index as a row index.
            foreach (DataRow row in adapter.Table.Rows)
            {

                this.profiles1.AddProfile(row["NAME"].ToString());
            }
            // Runs after the list is complete, so the selection refers to an existing row.
            this.profiles1.SelectFirstProfile();
        }

        /// <summary>
        /// Reads the static Licences state rather than its own arguments. When the module is active
        /// it refreshes the key and the profile limit and enables the profile list, while the type
        /// and settings panels are left disabled; otherwise all three panels are disabled.
        /// </summary>
        private void Licences_MirModuleExportFileEmailChanged(bool active, int maximumProfiles)
        {
            if (Licences.MirModuleExportFileEmail == true)
            {
                this.activationKey161.FillKEY(Licences.MirModuleExportFileEmailKey);
                this.profiles1.SetMaxmimumProfiles(Licences.MirModuleExportFileEmailMaximumProfiles);
                this.panel3.Enabled = true;
                this.panel7.Enabled = false;
                this.panel8.Enabled = false;
            }
            else
            {
                this.panel3.Enabled = false;
                this.panel7.Enabled = false;
                this.panel8.Enabled = false;
            }
        }

        /// <summary>
        /// Rebuilds comboBox7 and the Users table from UZIVATELE ordered by name, keeping combo
        /// item i and table row i aligned. Example: for users B and A, the combo becomes Vše, A, B,
        /// Přidat uživatele while Users holds rows -1, A, B. Items.Clear leaves the index at -1, so
        /// setting it at the end raises comboBox7_SelectedIndexChanged, which sets UserID and
        /// rebuilds the groups.
        /// </summary>
        private void reloadUsers(int IDGroup, int IDUser)
        {
            this.exportBaseSettings1.comboBox7.Items.Clear();

            DatabaseResult result = MdbClient.Execute("SELECT ID, NAZEV FROM UZIVATELE ORDER BY NAZEV", SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
            // A failed query is reported in a message box and leaves the combo empty and Users as
            // it was.
            if (result.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable dt = (DataTable)result.Result)
                {
                    this.Users = new DataTable();
                    this.Users.Columns.Add("ID", typeof(int));
                    this.Users.Columns.Add("NAZEV", typeof(string));
                    // ID is the primary key so that loadProfile can find a user row with
                    // Rows.Find.
                    this.Users.PrimaryKey = new DataColumn[] { this.Users.Columns["ID"] };

                    // Index 0 stands for all users; its table row gets ID -1 so that indexes stay
                    // aligned.
                    this.exportBaseSettings1.comboBox7.Items.Add("Vše");
                    DataRow row = this.Users.NewRow();
                    row["ID"] = -1;
                    row["NAZEV"] = "Vše";
                    this.Users.Rows.Add(row);

                    foreach (DataRow fromRow in dt.Rows)
                    {
                        this.exportBaseSettings1.comboBox7.Items.Add(fromRow["NAZEV"].ToString());
                        DataRow toRow = this.Users.NewRow();
                        toRow["ID"] = fromRow["ID"];
                        toRow["NAZEV"] = fromRow["NAZEV"];
                        this.Users.Rows.Add(toRow);
                    }

                    // This last item has no table row; selecting it opens the user dialog in
                    // comboBox7_SelectedIndexChanged.
                    this.exportBaseSettings1.comboBox7.Items.Add("Přidat uživatele");

                    // An explicit index is honoured only when there is more than one user and the
                    // index fits the list. loadProfile and the user dialog path pass -1, so they
                    // always reach the else branch and select index 0.
                    if (dt.Rows.Count > 1 && IDUser < this.exportBaseSettings1.comboBox7.Items.Count && IDUser > -1)
                    {
                        this.exportBaseSettings1.comboBox6.Enabled = true;
                        this.exportBaseSettings1.comboBox7.SelectedIndex = IDUser;
                        this.UserID = Convert.ToInt32(this.Users.Rows[IDUser]["ID"]);
                    }
                    else
                    {
                        // With an account system and at most one user the group combo is disabled;
                        // otherwise it is enabled.
                        if (dt.Rows.Count <= 1 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                            this.exportBaseSettings1.comboBox6.Enabled = false;
                        else
                            this.exportBaseSettings1.comboBox6.Enabled = true;
                        this.exportBaseSettings1.comboBox7.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                MessageBox.Show(result.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds comboBox6 and Groups from SKUPINY in the same way as reloadUsers. With an account
        /// system only groups whose ID_UZIVATEL equals the current UserID are listed, so UserID
        /// must already be set; a UserID of -1 is used as the filter value unchanged.
        /// </summary>
        private void reloadGroups(int IDGroup, int IDUser)
        {
            this.exportBaseSettings1.comboBox6.Items.Clear();
            DatabaseResult result = null;
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                result = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINY WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", this.UserID), SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
            else
                result = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINY ORDER BY NAZEV"), SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);

            if (result.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable dt = (DataTable)result.Result)
                {
                    this.Groups = new DataTable();
                    this.Groups.Columns.Add("ID", typeof(int));
                    this.Groups.Columns.Add("NAZEV", typeof(string));
                    this.Groups.PrimaryKey = new DataColumn[] { this.Groups.Columns["ID"] };

                    this.exportBaseSettings1.comboBox6.Items.Add("Vše");
                    DataRow row = this.Groups.NewRow();
                    row["ID"] = -1;
                    row["NAZEV"] = "Vše";
                    this.Groups.Rows.Add(row);

                    foreach (DataRow fromRow in dt.Rows)
                    {
                        this.exportBaseSettings1.comboBox6.Items.Add(fromRow["NAZEV"].ToString());
                        DataRow toRow = this.Groups.NewRow();
                        toRow["ID"] = fromRow["ID"];
                        toRow["NAZEV"] = fromRow["NAZEV"];
                        this.Groups.Rows.Add(toRow);
                    }

                    this.exportBaseSettings1.comboBox6.Items.Add("Přidat novou skupinu");

                    // Callers pass -1, so "Vše" is selected even when no groups exist. This raises
                    // comboBox6_SelectedIndexChanged, which sets GroupID to -1.
                    if (dt.Rows.Count > 0 && IDGroup < this.exportBaseSettings1.comboBox6.Items.Count && IDGroup > -1)
                    {
                        this.exportBaseSettings1.comboBox6.SelectedIndex = IDGroup;
                        this.GroupID = Convert.ToInt32(this.Groups.Rows[IDGroup]["ID"]);
                    }
                    else
                    {
                        this.exportBaseSettings1.comboBox6.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                MessageBox.Show(result.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void MIRExportFileEmail_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Passes focus from the file settings control to the scrolling panel8.
        /// </summary>
        public void exportFileGUI1_GotFocus(object sender, EventArgs e)
        {
            this.panel8.Focus();
        }

        /// <summary>
        /// Records the index, enables the settings area and fills it from the selected row.
        /// ProfileIndex must be set before loadProfile runs because CurrentProfileRow reads it.
        /// </summary>
        private void profiles1_ProfileSelectionChanged(int profileIndex)
        {
            this.ProfileIndex = profileIndex;
            this.panel5.Enabled = true;
            loadProfile();
        }

        /// <summary>
        /// Renames the in-memory row, using the list index directly as the row index.
        /// </summary>
        private void profiles1_ProfileNameChanged(int profileIndex, string name)
        {
            this.changed = true;
            adapter.Table.Rows[profileIndex]["NAME"] = name;
        }

        /// <summary>
        /// Appends a row with an ID one above GetMaxID and EXPORT_WHEN 0, leaving the other columns
        /// unset; if GetMaxID is 7, the new profile gets ID 8. panel5 was hidden by
        /// profiles1_ProfileStartAdded when the add began and is shown again here.
        /// </summary>
        private void profiles1_ProfileAdded(string name)
        {
            this.panel5.Show();

            this.changed = true;
            int maxID = adapter.GetMaxID + 1;
            adapter.Table.Rows.Add();
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["ID"] = maxID;
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["NAME"] = name;
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["EXPORT_WHEN"] = 0;

        }

        /// <summary>
        /// Copies every column of the current profile into a new row, then gives it a fresh ID, the
        /// new name and EXPORT_WHEN 0. The event-type and case-state filters live in the other two
        /// adapters under the old ID and are not copied here.
        /// </summary>
        private void profiles1_ProfileAddedCopy(string name)
        {
            this.changed = true;
            int maxID = adapter.GetMaxID + 1;
            DataRow newRow = adapter.Table.NewRow();
            foreach (DataColumn column in adapter.Table.Columns)
            {
                newRow[column.ColumnName] = CurrentProfileRow[column.ColumnName];
            }
            newRow["ID"] = maxID;
            newRow["NAME"] = name;
            newRow["EXPORT_WHEN"] = 0;
            adapter.Table.Rows.Add(newRow);
        }

        /// <summary>
        /// Deletes through the adapter. When the last profile is gone, the settings area is
        /// disabled and cleared because no row is left to edit.
        /// </summary>
        private void profiles1_ProfileDeleted(int profileIndex)
        {
            this.changed = true;
            adapter.Delete(profileIndex);
            if (this.profiles1.ProfilesCount == 0)
            {
                this.panel5.Enabled = false;
                this.Reset();
            }
        }

        /// <summary>
        /// Clears every settings control. isResetting blocks the radio button handlers, while the
        /// other handlers check the subcontrols' own isResetting flags instead.
        /// </summary>
        private void Reset()
        {
            this.isResetting = true;
            this.exportBaseSettings1.reset();
            this.exportFileGUI1.reset();
            this.exportEmailGUI1.reset();
            this.exportFilterEvents1.dataGridView1.Rows.Clear();
            this.exportFilterEvents1.dataGridView2.Rows.Clear();

            // Unchecking both radio buttons and restoring their colours leaves no export type
            // highlighted until loadProfile sets one.
            this.radioButton1.Checked = false;
            this.radioButton1.BackColor = Color.Transparent;
            this.radioButton1.ForeColor = Color.Black;

            this.radioButton2.Checked = false;
            this.radioButton2.BackColor = Color.Transparent;
            this.radioButton2.ForeColor = Color.Black;

            this.isResetting = false;
        }

        /// <summary>
        /// Fills all controls from CurrentProfileRow. loading stays true throughout, so the user
        /// and group handlers, which fire as the combo indexes are set, do not write UZIVATEL or
        /// SKUPINA back. The other handlers are not blocked by loading and store the value they are
        /// given, normally the one just read.
        /// </summary>
        private void loadProfile()
        {
            this.loading = true;
            this.Reset();

            // Without an account system every profile belongs to user 1, and that value is written
            // into the row even while loading.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
            {
                this.UserID = 1;
                this.CurrentProfileRow["UZIVATEL"] = this.UserID;
            }
            // Rebuilding the users selects index 0, and the combo handler then rebuilds the groups
            // for that user. The saved user and group are selected near the end, after all other
            // fields.
            reloadUsers(IDGroup, -1);

            // TYPE is compared with the strings "0" and "1". Checking a radio button raises its
            // handler, which writes TYPE, highlights the button and shows the file or email panel.
            // Any other value leaves both buttons unchecked after Reset.
            if (this.CurrentProfileRow["TYPE"].Equals("0"))
            {
                this.radioButton1.Checked = true;
            }
            else if (this.CurrentProfileRow["TYPE"].Equals("1"))
            {
                this.radioButton2.Checked = true;
            }

            // Inverse of exportWhenChanged, turning the stored value into a ComboBox1 index; for
            // example "240" gives 4. An unlisted value falls back to index 0, and if that changes
            // the index, exportWhenChanged stores 0 in the row.
            int exportWhenIndex = 0;
            switch (this.CurrentProfileRow["EXPORT_WHEN"].ToString())
            {
                case "0":
                    exportWhenIndex = 0;
                    break;
                case "30":
                    exportWhenIndex = 1;
                    break;
                case "60":
                    exportWhenIndex = 2;
                    break;
                case "120":
                    exportWhenIndex = 3;
                    break;
                case "240":
                    exportWhenIndex = 4;
                    break;
                case "720":
                    exportWhenIndex = 5;
                    break;
                case "1440":
                    exportWhenIndex = 6;
                    break;
                case "1920":
                    exportWhenIndex = 7;
                    break;
                case "2880":
                    exportWhenIndex = 8;
                    break;
                case "4320":
                    exportWhenIndex = 9;
                    break;
                case "5760":
                    exportWhenIndex = 10;
                    break;
                case "7200":
                    exportWhenIndex = 11;
                    break;
                case "8640":
                    exportWhenIndex = 12;
                    break;
                case "10080":
                    exportWhenIndex = 13;
                    break;
                default:
                    exportWhenIndex = 0;
                    break;
            }
            this.exportBaseSettings1.ComboBox1.SelectedIndex = exportWhenIndex;

            // The dates and LAST_ID are shown only when present; a null leaves the label as Reset
            // left it.
            if (this.CurrentProfileRow["NEXT_EXPORT"] != null && !this.CurrentProfileRow["NEXT_EXPORT"].Equals(DBNull.Value))
            {
                this.exportBaseSettings1.label2.Text = string.Format("{0:dd.MM.yyy HH:mm}", Convert.ToDateTime(this.CurrentProfileRow["NEXT_EXPORT"]));
            }
            if (this.CurrentProfileRow["LAST_EXPORT"] != null && !this.CurrentProfileRow["LAST_EXPORT"].Equals(DBNull.Value))
            {
                this.exportBaseSettings1.label3.Text = string.Format("{0:dd.MM.yyy HH:mm}", Convert.ToDateTime(this.CurrentProfileRow["LAST_EXPORT"]));
            }
            if (this.CurrentProfileRow["LAST_ID"] != null && !this.CurrentProfileRow["LAST_ID"].Equals(DBNull.Value))
            {
                this.exportBaseSettings1.label4.Text = string.Format("{0}", Convert.ToInt32(this.CurrentProfileRow["LAST_ID"]));
            }
            // A missing EXPORT_PERSON_CHANGE counts as checked. "0" and "1" map to unchecked and
            // checked, and any other value keeps the state Reset left.
            if (this.CurrentProfileRow["EXPORT_PERSON_CHANGE"] != null && !this.CurrentProfileRow["EXPORT_PERSON_CHANGE"].Equals(DBNull.Value))
            {
                if (this.CurrentProfileRow["EXPORT_PERSON_CHANGE"].ToString().Equals("0"))
                {
                    this.exportBaseSettings1.CheckBox3.Checked = false;
                }
                else if (this.CurrentProfileRow["EXPORT_PERSON_CHANGE"].ToString().Equals("1"))
                {
                    this.exportBaseSettings1.CheckBox3.Checked = true;
                }
            }
            else
            {
                this.exportBaseSettings1.CheckBox3.Checked = true;
            }

            // FORMAT "CSV" selects RadioButton2 and "XML" selects RadioButton1 of the file
            // control; FileTypeChanged stores the reported string back.
            if (this.CurrentProfileRow["FORMAT"] != null && !this.CurrentProfileRow["FORMAT"].Equals(DBNull.Value))
            {
                if (this.CurrentProfileRow["FORMAT"].ToString().Equals("CSV"))
                {
                    this.exportFileGUI1.RadioButton2.Checked = true;
                }
                else if (this.CurrentProfileRow["FORMAT"].ToString().Equals("XML"))
                {
                    this.exportFileGUI1.RadioButton1.Checked = true;
                }
            }
            if (this.CurrentProfileRow["FILEPATH"] != null && !this.CurrentProfileRow["FILEPATH"].Equals(DBNull.Value))
            {
                this.exportFileGUI1.TextBox17.Text = string.Format("{0}", this.CurrentProfileRow["FILEPATH"]);
            }
            // EXPORT_WHICH_EVENTS "0" selects RadioButton3 and "1" selects RadioButton4; other
            // values leave both as reset.
            if (this.CurrentProfileRow["EXPORT_WHICH_EVENTS"] != null && !this.CurrentProfileRow["EXPORT_WHICH_EVENTS"].Equals(DBNull.Value))
            {
                if (this.CurrentProfileRow["EXPORT_WHICH_EVENTS"].ToString().Equals("0"))
                {
                    this.exportFileGUI1.RadioButton3.Checked = true;
                }
                else if (this.CurrentProfileRow["EXPORT_WHICH_EVENTS"].ToString().Equals("1"))
                {
                    this.exportFileGUI1.RadioButton4.Checked = true;
                }
            }

            // Filters are read from the adapters by profile ID. Column 0 gets the code and column
            // 1 the text, and the remove handlers read the code back from column 0.
            List<EventType> eventTypes = this.eventTypeAdapter.GetEventTypes((int)this.CurrentProfileRow["ID"]);
            foreach (EventType item in eventTypes)
                this.exportFilterEvents1.dataGridView1.Rows.Add(item.EVENT_TYPE, item.EVENT_TYPE_TEXT);

            List<CaseState> caseStates = this.caseStateAdapter.GetEventTypes((int)this.CurrentProfileRow["ID"]);
            foreach (CaseState item in caseStates)
                this.exportFilterEvents1.dataGridView2.Rows.Add(item.STATE, item.STATE_TEXT);

            // The email control's isLoading is raised only around the SMTP fields.
            this.exportEmailGUI1.isLoading = true;

            // A missing EMAIL_SMTP selects index 0. When index 0 is selected, EmailFrom is first
            // given a fixed sender, which the assignment from EMAIL_FROM below then replaces.
            this.exportEmailGUI1.SMTP_Server.SelectedIndex = (this.CurrentProfileRow["EMAIL_SMTP"].Equals(DBNull.Value)) ? 0 : Convert.ToInt32(this.CurrentProfileRow["EMAIL_SMTP"]);
            if (this.exportEmailGUI1.SMTP_Server.SelectedIndex == 0)
            {   
                this.exportEmailGUI1.EmailFrom.Text = "info@mailer.example";
            }
            this.exportEmailGUI1.SMTP_Custom_ServerAddress.Text = this.CurrentProfileRow["EMAIL_SMTP_ADDRESS"].ToString();
            this.exportEmailGUI1.SMTP_Custom_ServerPort.Text = this.CurrentProfileRow["EMAIL_SMTP_PORT"].ToString();
            // Numeric flag columns: null, or any value other than 1, means unchecked.
            this.exportEmailGUI1.SMTP_Custom_SSL.Checked = (this.CurrentProfileRow["EMAIL_SMTP_SSL"].Equals(DBNull.Value)) ? false : (Convert.ToInt32(this.CurrentProfileRow["EMAIL_SMTP_SSL"]) == 1) ? true : false;
            this.exportEmailGUI1.SMTP_Custom_UserName.Text = this.CurrentProfileRow["EMAIL_SMTP_USERNAME"].ToString();
            this.exportEmailGUI1.SMTP_Custom_Password.Text = this.CurrentProfileRow["EMAIL_SMTP_PASSWORD"].ToString();

            this.exportEmailGUI1.isLoading = false;

            this.exportEmailGUI1.EmailFrom.Text = this.CurrentProfileRow["EMAIL_FROM"].ToString();
            this.exportEmailGUI1.EmailTo.Text = this.CurrentProfileRow["EMAIL_TO"].ToString();
            this.exportEmailGUI1.EmailSubject.Text = this.CurrentProfileRow["EMAIL_SUBJECT"].ToString();
            this.exportEmailGUI1.EmailAttVse.Checked = (this.CurrentProfileRow["EMAIL_ATT_VSE"].Equals(DBNull.Value)) ? false : (Convert.ToInt32(this.CurrentProfileRow["EMAIL_ATT_VSE"]) == 1) ? true : false;
            this.exportEmailGUI1.EmailAttPrirustky.Checked = (this.CurrentProfileRow["EMAIL_ATT_PRIRUSTKY"].Equals(DBNull.Value)) ? false : (Convert.ToInt32(this.CurrentProfileRow["EMAIL_ATT_PRIRUSTKY"]) == 1) ? true : false;
            this.exportEmailGUI1.EmailMessageStart.Text = this.CurrentProfileRow["EMAIL_MESSAGESTART"].ToString();
            this.exportEmailGUI1.EmailDontSentBody.Checked = (this.CurrentProfileRow["EMAIL_DONTSENDBODY"].Equals(DBNull.Value)) ? false : (Convert.ToInt32(this.CurrentProfileRow["EMAIL_DONTSENDBODY"]) == 1) ? true : false;
            this.exportEmailGUI1.EmailDontSentIfNoEvents.Checked = (this.CurrentProfileRow["EMAIL_DONTSENDIFNOEVENTS"].Equals(DBNull.Value)) ? false : (Convert.ToInt32(this.CurrentProfileRow["EMAIL_DONTSENDIFNOEVENTS"]) == 1) ? true : false;

            // Selects the profile's saved user by primary-key lookup. For an unknown ID, Find
            // returns null and IndexOf(null) is -1, which passes the bound check; the inner branch
            // then clears the selection to -1. Example: UZIVATEL 5 stored in Users row 2 selects
            // combo item 2, whose handler sets UserID to 5 and rebuilds the groups for that user.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
            {
                if (!this.CurrentProfileRow["UZIVATEL"].Equals(DBNull.Value))
                {
                    if (this.Users.Rows.IndexOf(this.Users.Rows.Find(Convert.ToInt32(this.CurrentProfileRow["UZIVATEL"]))) < this.exportBaseSettings1.comboBox7.Items.Count)
                    {
                        DataRow user = this.Users.Rows.Find(Convert.ToInt32(this.CurrentProfileRow["UZIVATEL"]));
                        if (user != null)
                        {
                            this.exportBaseSettings1.comboBox7.SelectedIndex = this.Users.Rows.IndexOf(user);
                        }
                        else
                        {
                            this.exportBaseSettings1.comboBox7.SelectedIndex = -1;
                        }
                    }
                }
            }
            // The group comes last because the group list depends on the user chosen just above;
            // the same Find and IndexOf rules apply.
            if (!this.CurrentProfileRow["SKUPINA"].Equals(DBNull.Value))
            {
                if (this.Groups.Rows.IndexOf(this.Groups.Rows.Find(Convert.ToInt32(this.CurrentProfileRow["SKUPINA"]))) < this.exportBaseSettings1.comboBox6.Items.Count)
                {
                    DataRow group = this.Groups.Rows.Find(Convert.ToInt32(this.CurrentProfileRow["SKUPINA"]));
                    if (group != null)
                    {
                        this.exportBaseSettings1.comboBox6.SelectedIndex = this.Groups.Rows.IndexOf(group);
                    }
                    else
                    {
                        this.exportBaseSettings1.comboBox6.SelectedIndex = -1;
                    }
                }
            }

            // loading drops only after every field is set, so later combo changes made by the user
            // are stored.
            this.loading = false;
        }

        /// <summary>
        /// The selected profile's row in adapter.Table; every handler reads and writes through it.
        /// ProfileIndex must be a valid row index, since the DataRowCollection indexer throws for
        /// -1.
        /// </summary>
        private DataRow CurrentProfileRow
        {
            get { return this.adapter.Table.Rows[this.ProfileIndex]; }
        }

        /// <summary>
        /// dontAsk is set first so that the Close below does not trigger the unsaved-changes
        /// prompt; the three adapters are then updated before the form closes.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.dontAsk = true;
            this.adapter.Update();
            this.eventTypeAdapter.Update();
            this.caseStateAdapter.Update();
            this.Close();
        }

        /// <summary>
        /// Cancel always asks, even when nothing changed. On Yes, dontAsk keeps FormClosing from
        /// asking again.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            this.dontAsk = true;
            this.Close();
        }

        /// <summary>
        /// A radio button raises CheckedChanged both when it is checked and when it is unchecked;
        /// only the checked side continues. It writes TYPE 0 for file export, highlights itself in
        /// orange, resets the other button and shows exportFileGUI1 instead of exportEmailGUI1. The
        /// isResetting checks keep Reset from writing into the row.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.exportFileGUI1.isResetting || this.isResetting)
                return;

            if (this.radioButton1.Checked == false) return;

            this.CurrentProfileRow["TYPE"] = 0;
            this.radioButton1.BackColor = Color.Orange;
            this.radioButton1.ForeColor = Color.White;
            this.radioButton2.BackColor = Color.Transparent;
            this.radioButton2.ForeColor = Color.Black;
            this.exportFileGUI1.Visible = true;
            this.exportEmailGUI1.Visible = false;
        }

        /// <summary>
        /// Mirror of radioButton1_CheckedChanged for the email type: it writes TYPE 1 and shows
        /// exportEmailGUI1.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (this.exportFileGUI1.isResetting || this.isResetting)
                return;

            if (this.radioButton2.Checked == false) return;
            this.CurrentProfileRow["TYPE"] = 1;
            this.radioButton2.BackColor = Color.Orange;
            this.radioButton2.ForeColor = Color.White;
            this.radioButton1.BackColor = Color.Transparent;
            this.radioButton1.ForeColor = Color.Black;
            this.exportFileGUI1.Visible = false;
            this.exportEmailGUI1.Visible = true;
        }

        /// <summary>
        /// Sets NEXT_EXPORT to DBNull in the in-memory row and clears the label; ignored while the
        /// base settings control is resetting.
        /// </summary>
        private void resetNextExport(object sender, EventArgs e)
        {
            if (this.exportBaseSettings1.isResetting)
                return;
            this.CurrentProfileRow["NEXT_EXPORT"] = DBNull.Value;
            this.exportBaseSettings1.label2.Text = "";
        }

        /// <summary>
        /// Unlike the other edits, this runs a DELETE on MIRModuleExportFileMailSledIdent in the
        /// configuration database at once, for the current profile ID, and Cancel does not restore
        /// those rows. LAST_ID and its label are set to 0 only on success.
        /// </summary>
        private void resetExportLastID(object sender, EventArgs e)
        {
            if (this.exportBaseSettings1.isResetting)
                return;
            DatabaseResult result = MdbClient.ExecuteNonQuery(string.Format("DELETE FROM MIRModuleExportFileMailSledIdent WHERE PROFILE_ID = {0}", this.CurrentProfileRow["ID"]), Config.Path, Config.Password);
            if (result.State == DatabaseResult.StateEnum.Error)
            {
                MessageBox.Show("Nepodařilo se resetovat Poslední ID. " + result.Exception.Message);
            }
            else
            {
                this.CurrentProfileRow["LAST_ID"] = 0;
                this.exportBaseSettings1.label4.Text = "0";
            }
        }

        /// <summary>
        /// Maps the ComboBox1 index to the stored EXPORT_WHEN value, the inverse of the table in
        /// loadProfile. Index 6 gives 1440, and -1 or an unknown index gives 0.
        /// </summary>
        private void exportWhenChanged(object sender, EventArgs e)
        {
            if (this.exportBaseSettings1.isResetting)
                return;

            int exportWhen = 0;
            switch (this.exportBaseSettings1.ComboBox1.SelectedIndex)
            {
                case 0:
                    exportWhen = 0;
                    break;
                case 1:
                    exportWhen = 30;
                    break;
                case 2:
                    exportWhen = 60;
                    break;
                case 3:
                    exportWhen = 120;
                    break;
                case 4:
                    exportWhen = 240;
                    break;
                case 5:
                    exportWhen = 720;
                    break;
                case 6:
                    exportWhen = 1440;
                    break;
                case 7:
                    exportWhen = 1920;
                    break;
                case 8:
                    exportWhen = 2880;
                    break;
                case 9:
                    exportWhen = 4320;
                    break;
                case 10:
                    exportWhen = 5760;
                    break;
                case 11:
                    exportWhen = 7200;
                    break;
                case 12:
                    exportWhen = 8640;
                    break;
                case 13:
                    exportWhen = 10080;
                    break;
                default:
                    exportWhen = 0;
                    break;
            }

            this.CurrentProfileRow["EXPORT_WHEN"] = exportWhen;
        }

        /// <summary>
        /// Stores the type reported by ExportBaseSettings; loadProfile recognises only 0 and 1 when
        /// reading it back.
        /// </summary>
        private void ExportPersonChange(int type)
        {
            if (this.exportBaseSettings1.isResetting)
                return;

            this.CurrentProfileRow["EXPORT_PERSON_CHANGE"] = type;
        }

        /// <summary>
        /// Runs on every text change, so FILEPATH always holds the text box contents.
        /// </summary>
        private void filePathChanged(object sender, EventArgs e)
        {
            if (this.exportFileGUI1.isResetting)
                return;

            this.CurrentProfileRow["FILEPATH"] = this.exportFileGUI1.TextBox17.Text;
        }

        /// <summary>
        /// fileType is stored as given; loadProfile recognises only "CSV" and "XML".
        /// </summary>
        private void FileTypeChanged(string fileType)
        {
            if (this.exportFileGUI1.isResetting)
                return;

            this.CurrentProfileRow["FORMAT"] = fileType;
        }

        /// <summary>
        /// Stores the scope reported by the file control; loadProfile maps 0 and 1 back to
        /// RadioButton3 and RadioButton4.
        /// </summary>
        private void ExportWhichEvents(int type)
        {
            if (this.exportFileGUI1.isResetting)
                return;

            this.CurrentProfileRow["EXPORT_WHICH_EVENTS"] = type;
        }

        private void exportFileGUI1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Hovering over the file control also moves focus to panel8, as exportFileGUI1_GotFocus
        /// does.
        /// </summary>
        private void exportFileGUI1_MouseHover(object sender, EventArgs e)
        {
            this.panel8.Focus();
        }

        /// <summary>
        /// Opens EventTypeSelector with the profile's current types and its ID. On OK, each
        /// returned type is appended to the grid and added to eventTypeAdapter under the current
        /// profile ID.
        /// </summary>
        private void addEventTypesClick(object sender, EventArgs e)
        {
            EventTypeSelector eventTypesSelector = new EventTypeSelector(this.eventTypeAdapter.GetEventTypes((int)this.CurrentProfileRow["ID"]), (int)this.CurrentProfileRow["ID"]);
            if (eventTypesSelector.ShowDialog(this) == DialogResult.OK)
            {
                List<EventType> added = eventTypesSelector.GetAdedEventTypes();
                foreach (EventType item in added)
                {
                    this.exportFilterEvents1.dataGridView1.Rows.Add(item.EVENT_TYPE, item.EVENT_TYPE_TEXT);
                    this.eventTypeAdapter.Add((int)this.CurrentProfileRow["ID"], item.EVENT_TYPE, item.EVENT_TYPE_TEXT);
                }
            }
        }

        /// <summary>
        /// Column 2 acts as the remove column, and RowIndex -1 is the header row. Column 0 must
        /// hold an int code because it is unboxed with a cast; only the adapter entry is removed
        /// here.
        /// </summary>
        private void eventTypeRemoved(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex.Equals(2) && e.RowIndex >= 0)
            {
                this.eventTypeAdapter.RemoveEventType((int)this.CurrentProfileRow["ID"], (int)this.exportFilterEvents1.dataGridView1.Rows[e.RowIndex].Cells[0].Value);
            }
        }

        /// <summary>
        /// Prompts only when a profile was added, copied, renamed or deleted and the close did not
        /// come from Save or Cancel; answering No cancels the close.
        /// </summary>
        private void MIRExportFileEmail_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.dontAsk == false && this.changed == true)
            {
                if (MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Clears this profile's entries in the adapter and in the grid together.
        /// </summary>
        private void removeAllEventTypes(object sender, EventArgs e)
        {
            this.eventTypeAdapter.RemoveAllEventTypes((int)this.CurrentProfileRow["ID"]);
            this.exportFilterEvents1.dataGridView1.Rows.Clear();
        }

        /// <summary>
        /// Same flow as addCaseStateClick's event-type counterpart addEventTypesClick, using
        /// caseStateAdapter and dataGridView2.
        /// </summary>
        private void addCaseStateClick(object sender, EventArgs e)
        {
            CaseStateSelector caseStateSelector = new CaseStateSelector(this.caseStateAdapter.GetEventTypes((int)this.CurrentProfileRow["ID"]), (int)this.CurrentProfileRow["ID"]);
            if (caseStateSelector.ShowDialog(this) == DialogResult.OK)
            {
                List<CaseState> added = caseStateSelector.GetAdedEventTypes();
                foreach (CaseState item in added)
                {
                    this.exportFilterEvents1.dataGridView2.Rows.Add(item.STATE, item.STATE_TEXT);
                    this.caseStateAdapter.Add((int)this.CurrentProfileRow["ID"], item.STATE, item.STATE_TEXT);
                }
            }
        }

        /// <summary>
        /// Works like eventTypeRemoved, but the state in column 0 is passed as a string and an
        /// empty grid is skipped.
        /// </summary>
        private void caseStateRemoved(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex.Equals(2) && e.RowIndex >= 0 && this.exportFilterEvents1.dataGridView2.Rows.Count > 0)
            {
                this.caseStateAdapter.RemoveEventType((int)this.CurrentProfileRow["ID"], this.exportFilterEvents1.dataGridView2.Rows[e.RowIndex].Cells[0].Value.ToString());
            }
        }

        /// <summary>
        /// Clears this profile's case states in the adapter and in the grid together.
        /// </summary>
        public void removeAllCaseStates(object sender, EventArgs e)
        {
            this.caseStateAdapter.RemoveAllEventTypes((int)this.CurrentProfileRow["ID"]);
            this.exportFilterEvents1.dataGridView2.Rows.Clear();
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each email and SMTP handler copies its control's current value into the matching profile
        /// column, turning check boxes into 1 or 0. All of them are skipped while the email control
        /// is resetting.
        /// </summary>
        private void EmailFrom_TextChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_FROM"] = this.exportEmailGUI1.EmailFrom.Text;
        }

        private void EmailTo_TextChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_TO"] = this.exportEmailGUI1.EmailTo.Text;
        }

        private void EmailSubject_TextChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_SUBJECT"] = this.exportEmailGUI1.EmailSubject.Text;
        }

        private void EmailAttVse_CheckedChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_ATT_VSE"] = (this.exportEmailGUI1.EmailAttVse.Checked) ? 1 : 0;
        }

        private void EmailAttPrirustky_CheckedChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_ATT_PRIRUSTKY"] = (this.exportEmailGUI1.EmailAttPrirustky.Checked) ? 1 : 0;
        }

        private void EmailMessageStart_TextChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_MESSAGESTART"] = this.exportEmailGUI1.EmailMessageStart.Text;
        }
        private void EmailDontSentBody_CheckedChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_DONTSENDBody"] = (this.exportEmailGUI1.EmailDontSentBody.Checked) ? 1 : 0;
        }

        private void EmailDontSentIfNoEvents_CheckedChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_DONTSENDIFNOEVENTS"] = (this.exportEmailGUI1.EmailDontSentIfNoEvents.Checked) ? 1 : 0;
        }

        private void SMTP_Server_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            // Stores the combo index itself, which loadProfile restores as SelectedIndex.
            this.CurrentProfileRow["EMAIL_SMTP"] = this.exportEmailGUI1.SMTP_Server.SelectedIndex;
        }

        private void SMTP_Custom_ServerAddress_TextChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_SMTP_ADDRESS"] = this.exportEmailGUI1.SMTP_Custom_ServerAddress.Text;
        }

        private void SMTP_Custom_ServerPort_TextChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            // The port is kept as the typed text, without parsing.
            this.CurrentProfileRow["EMAIL_SMTP_PORT"] = this.exportEmailGUI1.SMTP_Custom_ServerPort.Text;
        }

        private void SMTP_Custom_SSL_CheckedChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_SMTP_SSL"] = (this.exportEmailGUI1.SMTP_Custom_SSL.Checked) ? 1 : 0;
        }

        private void SMTP_Custom_UserName_TextChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_SMTP_USERNAME"] = this.exportEmailGUI1.SMTP_Custom_UserName.Text;
        }

        private void SMTP_Custom_Password_TextChanged(object sender, EventArgs e)
        {
            if (this.exportEmailGUI1.isResetting)
                return;
            this.CurrentProfileRow["EMAIL_SMTP_PASSWORD"] = this.exportEmailGUI1.SMTP_Custom_Password.Text;
        }

        /// <summary>
        /// Choosing the last item opens the group dialog for the current user (forced to 1 without
        /// accounts) and then rebuilds the list, which selects "Vše" again. The selected index is
        /// then turned into a database ID through Groups and kept in IDGroup; SKUPINA is written
        /// only outside loadProfile.
        /// </summary>
        private void comboBox6_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.exportBaseSettings1.comboBox6.SelectedIndex == this.exportBaseSettings1.comboBox6.Items.Count - 1)
            {
                MonitoredSubjectsForms.MonitoredGroups monitoredGroupsForm = null;
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                    this.UserID = 1;
                    monitoredGroupsForm = new MonitoredSubjectsForms.MonitoredGroups(Module.ModuleType.IR, UserID);
                }
                else
                {
                    monitoredGroupsForm = new MonitoredSubjectsForms.MonitoredGroups(Module.ModuleType.IR, UserID);
                }
                monitoredGroupsForm.ShowDialog(this);

                reloadGroups(-1, this.IDUser);
            }

            // -1 means no selection, for which Groups has no row.
            if (this.exportBaseSettings1.comboBox6.SelectedIndex < 0)
                return;

            this.GroupID = Convert.ToInt32(this.Groups.Rows[this.exportBaseSettings1.comboBox6.SelectedIndex]["ID"]);
            this.IDGroup = this.exportBaseSettings1.comboBox6.SelectedIndex;

            if (!this.loading)
                this.CurrentProfileRow["SKUPINA"] = this.GroupID;
        }

        /// <summary>
        /// The last item opens the user dialog and rebuilds the list. A valid selection sets UserID
        /// from Users and IDUser to the index; with accounts, index 0 (all users, ID -1) disables
        /// the group combo. The group list is always rebuilt at the end, so changing the user
        /// resets the group to "Vše", and outside loadProfile SKUPINA then becomes -1.
        /// </summary>
        private void comboBox7_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.exportBaseSettings1.comboBox7.SelectedIndex == this.exportBaseSettings1.comboBox7.Items.Count - 1)
            {
                MonitoredSubjectsForms.MonitoredUsers monitoredUsersForm = null;
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                    monitoredUsersForm = new MonitoredSubjectsForms.MonitoredUsers(Module.ModuleType.IR);
                }
                else
                {
                    monitoredUsersForm = new MonitoredSubjectsForms.MonitoredUsers(Module.ModuleType.IR);
                }
                monitoredUsersForm.ShowDialog(this);
                reloadUsers(this.IDGroup, -1);
            }

            if (this.exportBaseSettings1.comboBox7.SelectedIndex >= 0)
            {
                this.UserID = Convert.ToInt32(this.Users.Rows[this.exportBaseSettings1.comboBox7.SelectedIndex]["ID"]);
                this.IDUser = this.exportBaseSettings1.comboBox7.SelectedIndex;

                if (this.exportBaseSettings1.comboBox7.SelectedIndex == 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                {
                    this.exportBaseSettings1.comboBox6.Enabled = false;
                }
                else
                {
                    // Without accounts, UserID is forced back to 1 whatever entry is chosen.
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                        this.UserID = 1;
                    this.exportBaseSettings1.comboBox6.Enabled = true;
                }
                if (!this.loading)
                    this.CurrentProfileRow["UZIVATEL"] = this.UserID;
            }

            reloadGroups(-1, this.IDUser);
        }

        /// <summary>
        /// Keys without the "MEXP" prefix are rejected with a warning and no request is sent.
        /// Otherwise the key, the registered user name and the stored hash are posted to the
        /// licence service. An OK reply downloads the licences again and reports success; any other
        /// state reads the reply XML to choose a warning text.
        /// </summary>
        private void activationKey161_VerifyKey(string KEY)
        {
            if (KEY.StartsWith("MEXP") == true)
            {
                Common.XmlWebServiceMessage msg = new Common.XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "/licver.asmx/VerifyMirModuleKey", "KEY=" + KEY + "&USERNAME=" + Registration.UserName + "&HASH=" + Registration.PassWord, false));
                if (msg.State == Common.XmlWebServiceMessage.StateEnum.OK)
                {
                    Registration.DownloadLicences(true);
                    MessageBox.Show("aktivační klíč byl úspěšně aktivován.", "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(msg.Message);
                    // The reply carries a "verification" element under "results". A value that is
                    // not listed here leaves messageText empty, so an empty warning is shown.
                    String verification = xmlDocument.SelectSingleNode("/results/verification").InnerText;
                    String messageText = "";
                    switch (verification)
                    {
                        case "NoLongerValid":
                            messageText = "Platnost aktivačního klíče již vypršela. Kontaktujte prosím společnost syleLin.";
                            break;
                        case "Blocked":
                            messageText = "Aktivační klíč byl zablokován, nelze použít.";
                            break;
                        case "NotVerified":
                            messageText = "Chyba serveru. Aktivační klíč nelze ověřit.";
                            break;
                        case "NotKeyOfMir":
                            messageText = "Aktivační klíč není klíčem aplikace Monitoring.";
                            break;
                        case "ServerError":
                            messageText = "Na serveru se vyskytly potíže. Opakujte prosím akci nebo konatktujte společnost syleLin.";
                            break;
                        case "UserNotFound":
                            messageText = "Registrovaný uživatel nebyl nalezen.";
                            break;
                        case "OtherLicenceKeyAlreadyUsed":
                            messageText = "K vámi zaregistrovanému účtu byl již licenční klíč použit. Kontaktujte prosím společnost syleLin.";
                            break;
                        case "KeyOfAnotherUser":
                            messageText = "Zadaný klíč byl přiřazen k jinému účtu, Nelze použít. Pro více informací kontaktujte společnost syleLin.";
                            break;
                    }

                    MessageBox.Show(this, messageText, "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                MessageBox.Show(this, "aktivační klíč není aktivačním klíčem pro tento modul", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Hides the settings area while a new profile is being created; profiles1_ProfileAdded
        /// shows it again.
        /// </summary>
        private void profiles1_ProfileStartAdded()
        {
            this.panel5.Hide();
        }
    }
}
