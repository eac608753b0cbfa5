/*
 * Edits import profiles for the VAT-payer monitoring module and saves them. File profiles point to
 * a CSV file whose header columns are mapped to fields, and database profiles describe a
 * connection and a query; each kind sits in the table of its own adapter. IndexesOfProfiles maps
 * each position in the shared profile list to a table kind and a row, and TypeIndex plus
 * ProfileIndex pick the row that CurrentProfileRow returns. Control events write straight into
 * that row, except while the loading flag is raised, which happens whenever code fills the
 * controls from a row. Save validates every profile and calls Update on both adapters, and the
 * licence state decides whether the profile panels can be used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Monitoring.Adapters;
using Monitoring.WinForms;
using Monitoring.WinForms.Modules;
using Monitoring.Databases.SledovaneSubjektyDPH;
using Monitoring.WinForms.MonitoredSubjectsForms;

using Common;

namespace Monitoring.WinForms.ModulesDPH
{
    public class DPHImport : Form
    {
        #region ImportFile
        /// <summary>
        /// Set just before Close by the save and cancel buttons, so that MIRImportFile_FormClosing
        /// does not ask a second time after those buttons have already decided.
        /// </summary>
        private bool dontAsk = false;
        /// <summary>
        /// Becomes true on any profile edit, add, copy, delete or mapping change, and is read only
        /// by MIRImportFile_FormClosing. It is never reset, so after one edit every close that
        /// bypasses the buttons asks for confirmation.
        /// </summary>
        private bool changed = false;
        /// <summary>
        /// Raised while code fills controls from a row, so that change handlers do not write those
        /// values back or rebuild STRUKTURA_CSV. Methods set it to true on entry and to false on
        /// exit without restoring the previous value. In profiles1_ProfileSelectionChanged, for
        /// example, the flag is already false once loadProfile_CSV returns.
        /// </summary>
        private bool loading = false;
        /// <summary>
        /// 0 selects the file profile table and 1 the database table; -1 means no choice has been
        /// made yet. CurrentProfileRow and the add handlers treat every value other than 0 as the
        /// database table.
        /// </summary>
        private int TypeIndex = -1;
        /// <summary>
        /// Database IDs of the selected group and user, which the combo handlers set from the
        /// Groups and Users tables. Without an account system UserID is forced to 1 before users or
        /// groups are loaded, and reloadGroups filters by UserID when an account system is used.
        /// </summary>
        public int GroupID = 0;
        public int UserID = 0;
        /// <summary>
        /// Whether UnlockSetting has opened the password-protected database settings. The flag
        /// belongs to the form rather than to a profile, so it stays set when another profile is
        /// selected.
        /// </summary>
        private bool unlock = false;
        private MIRModuleImportFileProfilesAdapterDPH adapter;
        private MIRModuleImportDatabaseProfilesAdapterDPH adapterDB;

        /// <summary>
        /// Rows of (ID, TYPE_OF_TABLE, INDEX_IN_TABLE). ID equals the row position, and that
        /// position is the profile's index in profiles1.
        /// </summary>
        private DataTable IndexesOfProfiles;

        public DataTable Groups = null;
        public DataTable Users = null;
        /// <summary>
        /// Combo positions, not database IDs, of the last chosen group and user. They are passed
        /// back into reloadGroups and reloadUsers as the preferred selection.
        /// </summary>
        private int IDGroup = -1;
        private int IDUser = -1;
        /// <summary>
        /// Row index inside the table that TypeIndex selects. It stays -1 until a profile is
        /// selected, and BuildStrukturaCsv checks it before writing.
        /// </summary>
        private int ProfileIndex = -1;

        public Panel panel2;
        private Panel panel1;
        private ActivationKey16 activationKey161;
        private ProfilesDPH profiles1;
        private Panel panel3;
        private Panel panel12;
        private Panel panel5;
        private Label label2;
        private Label label1;
        private Panel panel7;
        private PictureBox pictureBox1;
        private Panel panel8;
        private Label label4;
        private Panel panel9;
        private Panel panel10;
        private Button button1;
        private Panel panel17;
        private Button button3;
        private Panel panel16;
        private Panel panel13;
        public ImportFileDPHGUI importFileGUI1;
        private Panel panel4;
        private ImportDatabaseDPHGUI importDatabaseGUI1;
        private Panel panel14;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Resolves the selected profile row on every access. With ProfileIndex -1 or out of range
        /// the DataRowCollection indexer throws, so handlers reach it only after the loading guard
        /// or once a profile is selected.
        /// </summary>
        private DataRow CurrentProfileRow
        {
            get
            {
                if (TypeIndex == 0)
                {
                    return adapter.Table.Rows[ProfileIndex];
                }
                else
                {
                    return adapterDB.Table.Rows[ProfileIndex];
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run first because Inicialize subscribes to the events of the
        /// child controls it creates.
        /// </summary>
        public DPHImport()
        {
            InitializeComponent();
            Inicialize();
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Wires every editor event to the current row, builds the profile index from both
        /// adapters, applies the licence and selects the first profile, all with loading raised so
        /// that no initial value is written back.
        /// </summary>
        private void Inicialize()
        {
            loading = true;

            // Without an account system the user row of the file editor is hidden, and its 36
            // pixels are taken off both the inner panel and the form height. The user label and
            // combo of the database editor are hidden too.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
            {             
                importFileGUI1.panel32.Visible = false;
                importFileGUI1.panel32.Height = 0;
                importFileGUI1.panel25.Height = importFileGUI1.panel25.Height - 36;
                Height -= 36;

                importDatabaseGUI1.comboBox3.Visible = false;
                importDatabaseGUI1.label14.Visible = false;
            }

            importFileGUI1.button1.Click += loadFile_Click;
            importFileGUI1.textBox1.TextChanged += fileName_TextChanged;
            importFileGUI1.comboBox1.SelectedIndexChanged += importCSVcomboBox1_SelectedIndexChanged;
            importFileGUI1.comboBox2.SelectedIndexChanged += importCSVcomboBox2_SelectedIndexChanged;
            importFileGUI1.comboBox3.SelectedIndexChanged += importCSVcomboBox3_SelectedIndexChanged;
            importFileGUI1.comboBox4.SelectedIndexChanged += importCSVcomboBox4_SelectedIndexChanged;
            importFileGUI1.comboBox5.SelectedIndexChanged += importCSVcomboBox5_SelectedIndexChanged;
            importFileGUI1.comboBox6.SelectedIndexChanged += importCSVcomboBox6_SelectedIndexChanged;
            importFileGUI1.comboBox7.SelectedIndexChanged += importCSVcomboBox7_SelectedIndexChanged;
            importFileGUI1.comboBox8.SelectedIndexChanged += importCSVcomboBox8_SelectedIndexChanged;
            importFileGUI1.comboBox9.SelectedIndexChanged += importCSVcomboBox9_SelectedIndexChanged;
            importFileGUI1.comboBox10.SelectedIndexChanged += importCSVcomboBox10_SelectedIndexChanged;
            importFileGUI1.comboBox11.SelectedIndexChanged += importCSVcomboBox11_SelectedIndexChanged;
            importFileGUI1.comboBox12.SelectedIndexChanged += importCSVcomboBox12_SelectedIndexChanged;
            importFileGUI1.checkBox1.CheckedChanged += importCSVcheckedBox1_CheckedChanged;
            // The note combos of the file editor all share one handler that rebuilds
            // STRUKTURA_CSV, so their selections end up in its last field.
            foreach (ComboBox cb in importFileGUI1.notesBoxes)
            {
                cb.SelectedIndexChanged += delegate(object sender, EventArgs e)
                {
                    if (!loading) BuildStrukturaCsv();
                };
            }

            importDatabaseGUI1.button1.Click += ChangePassword;
            importDatabaseGUI1.button2.Click += UnlockSetting;
            importDatabaseGUI1.button3.Click += CheckConnection;
            importDatabaseGUI1.textBox1.TextChanged += importTextBox1_TextChanged;
            importDatabaseGUI1.textBox2.TextChanged += importTextBox2_TextChanged;
            importDatabaseGUI1.textBox3.TextChanged += importTextBox3_TextChanged;
            importDatabaseGUI1.textBox4.TextChanged += importTextBox4_TextChanged;
            importDatabaseGUI1.textBox5.TextChanged += importTextBox5_TextChanged;
            importDatabaseGUI1.textBox6.TextChanged += importTextBox6_TextChanged;
            importDatabaseGUI1.textBox7.TextChanged += importTextBox7_TextChanged;
            importDatabaseGUI1.textBox8.TextChanged += importTextBox8_TextChanged;
            importDatabaseGUI1.textBox9.TextChanged += importTextBox9_TextChanged;
            importDatabaseGUI1.textBox10.TextChanged += importTextBox10_TextChanged;
            importDatabaseGUI1.textBox11.TextChanged += importTextBox11_TextChanged;
            importDatabaseGUI1.textBox12.TextChanged += importTextBox12_TextChanged;
            importDatabaseGUI1.textBox13.TextChanged += importTextBox13_TextChanged;
            importDatabaseGUI1.textBox14.TextChanged += importTextBox14_TextChanged;
            importDatabaseGUI1.textBox15.TextChanged += importTextBox15_TextChanged;

            importDatabaseGUI1.richTextBox1.TextChanged += importRichTextBox1_TextChanged;
            importDatabaseGUI1.richTextBox2.TextChanged += importRichTextBox2_TextChanged;
            importDatabaseGUI1.richTextBox3.TextChanged += importRichTextBox3_TextChanged;

            importDatabaseGUI1.comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            importDatabaseGUI1.comboBox2.SelectedIndexChanged += comboBox2_SelectedIndexChanged;
            importDatabaseGUI1.comboBox3.SelectedIndexChanged += comboBox3_SelectedIndexChanged;
            importDatabaseGUI1.comboBox4.SelectedIndexChanged += comboBox4_SelectedIndexChanged;
            // Each edit of any database note box serializes the texts of all note boxes, in box
            // order, into DALSI_POZNAMKY through JsonHelper. SettingDB_nacist reads that list back
            // by position.
            foreach (TextBox tb in importDatabaseGUI1.notesBoxes)
            {
                tb.TextChanged += delegate(object sender, EventArgs e)
                {
                    if (loading) return;
                    List<string> strings = new List<string>();
                    foreach (TextBox b in importDatabaseGUI1.notesBoxes)
                    {
                        strings.Add(b.Text);
                    }
                    CurrentProfileRow["DALSI_POZNAMKY"] = JsonHelper.JsonSerializer<List<string>>(strings);
                };
            }

            // ID is the primary key and also the list position, so Rows[i] and a lookup by ID give
            // the same row only while rows are added in order.
            IndexesOfProfiles = new DataTable();
            IndexesOfProfiles.Columns.Add("ID", typeof(int));
            IndexesOfProfiles.Columns.Add("TYPE_OF_TABLE", typeof(int));
            IndexesOfProfiles.Columns.Add("INDEX_IN_TABLE", typeof(int));
            IndexesOfProfiles.PrimaryKey = new DataColumn[] { IndexesOfProfiles.Columns["ID"] };

            // The order of these two items matches the TypeIndex values 0 (file) and 1 (database),
            // because handlers assign TypeIndex straight to SelectedIndex.
            profiles1.comboBox2.Items.Add("Import identifikátorů ze souboru");
            profiles1.comboBox2.Items.Add("Import identifikátorů z databáze");
            profiles1.comboBox2.SelectedIndex = 0;
            
            // reloadIndexOfProfiles reads adapter.Table and adapterDB.Table right after this, so
            // both tables must hold their rows once constructed.
            adapter = new MIRModuleImportFileProfilesAdapterDPH();
            adapterDB = new MIRModuleImportDatabaseProfilesAdapterDPH();

            // A licensed module shows the stored key and caps the profile count. Otherwise the
            // profile list and the editor panel are disabled.
            if (Licences.DPHModuleImport)
            {
                activationKey161.FillKEY(Licences.DPHModuleImportDPHKey);
                profiles1.SetMaxmimumProfiles(Licences.DPHModuleImportMaximumProfiles);
            }
            else
            {
                panel1.Enabled = false;
                panel13.Enabled = false;
            }
            Licences.DPHModuleImportChanged += Licences_DPHModuleImportChanged;

            // Fills profiles1 and IndexesOfProfiles in one pass, so the list positions and the
            // index rows line up.
            reloadIndexOfProfiles();

            profiles1.SelectFirstProfile();

            // The editor panel is enabled only when at least one profile exists.
            if (profiles1.ProfilesCount == 0)
            {
                panel13.Enabled = false;
            }
            else
            {
                panel13.Enabled = true;
            }
            loading = false;
        }

        /// <summary>
        /// Applies the current Licences values, not the handler arguments. On activation the list
        /// becomes usable but the editor panel stays disabled until the next profile action enables
        /// it.
        /// </summary>
        private void Licences_DPHModuleImportChanged(bool active, int maximumProfiles)
        {
            if (Licences.DPHModuleImport)
            {
                activationKey161.FillKEY(Licences.DPHModuleImportDPHKey);
                profiles1.SetMaxmimumProfiles(Licences.DPHModuleImportMaximumProfiles);
                panel1.Enabled = true;
                panel13.Enabled = false;
            }
            else
            {
                panel1.Enabled = false;
                panel13.Enabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the list and the index map from scratch, file profiles first and then database
        /// profiles. For example, two file rows and one database row give IDs 0, 1 and 2 mapped to
        /// (0,0), (0,1) and (1,0). It must run after any deletion, because the row indexes shift.
        /// </summary>
        private void reloadIndexOfProfiles()
        {
            IndexesOfProfiles.Clear();
            profiles1.ClearProfiles();
            for (int i = 0; i < adapter.Table.Rows.Count; i++)
            {
                profiles1.AddProfile(adapter.Table.Rows[i]["NAZEV"].ToString());
                DataRow r = IndexesOfProfiles.NewRow();
                r["ID"] = IndexesOfProfiles.Rows.Count;
                r["TYPE_OF_TABLE"] = 0;
                r["INDEX_IN_TABLE"] = i;
                IndexesOfProfiles.Rows.Add(r);
            }
            for (int i = 0; i < adapterDB.Table.Rows.Count; i++)
            {
                profiles1.AddProfile(adapterDB.Table.Rows[i]["NAZEV"].ToString());
                DataRow r = IndexesOfProfiles.NewRow();
                r["ID"] = IndexesOfProfiles.Rows.Count;
                r["TYPE_OF_TABLE"] = 1;
                r["INDEX_IN_TABLE"] = i;
                IndexesOfProfiles.Rows.Add(r);
            }
        }

        /// <summary>
        /// Loads all users into the user combos of both editors, followed by a trailing add-user
        /// entry. Users is rebuilt so that its row i matches combo item i. IDUser is the preferred
        /// position, and any invalid value falls back to the last real user.
        /// </summary>
        private void reloadUsers(int IDGroup, int IDUser)
        {
            importFileGUI1.comboBox8.Items.Clear();
            importDatabaseGUI1.comboBox3.Items.Clear();
            DatabaseResult t = MdbClient.Execute(
                "SELECT ID, NAZEV FROM UZIVATELEDPH ORDER BY NAZEV",
                SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);

            if (t.State == DatabaseResult.StateEnum.Success)
            {
                // The query result is disposed when this block ends, so the names are copied into
                // the Users table that the form keeps.
                using (DataTable d = (DataTable)t.Result)
                {
                    Users = new DataTable();
                    Users.Columns.Add("ID", typeof(int));
                    Users.Columns.Add("NAZEV", typeof(string));
                    Users.PrimaryKey = new DataColumn[] { Users.Columns["ID"] };

                    foreach (DataRow dr in d.Rows)
                    {
                        importFileGUI1.comboBox8.Items.Add(dr["NAZEV"].ToString());
                        importDatabaseGUI1.comboBox3.Items.Add(dr["NAZEV"].ToString());
                        DataRow newRow = Users.NewRow();
                        newRow["ID"] = dr["ID"];
                        newRow["NAZEV"] = dr["NAZEV"];
                        Users.Rows.Add(newRow);
                    }

                    importFileGUI1.comboBox8.Items.Add("Přidat uživatele");
                    importDatabaseGUI1.comboBox3.Items.Add("Přidat uživatele");

                    if (TypeIndex == 0)
                    {
                        // A valid preferred position is selected directly. Setting SelectedIndex
                        // raises importCSVcomboBox8_SelectedIndexChanged whenever the index
                        // actually changes, and that handler reloads the groups.
                        if (d.Rows.Count > 0 && IDUser < importFileGUI1.comboBox8.Items.Count && IDUser > -1)
                        {
                            importFileGUI1.comboBox6.Enabled = true;
                            importFileGUI1.comboBox8.SelectedIndex = IDUser;
                            UserID = Convert.ToInt32(Users.Rows[IDUser]["ID"]);
                        }
                        else
                        {
                            // With an account system and no users, the group combo is disabled,
                            // since groups are queried per user.
                            if (d.Rows.Count <= 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                importFileGUI1.comboBox6.Enabled = false;
                            else
                                importFileGUI1.comboBox6.Enabled = true;

                            // Items.Count - 2 is the last real user. With three users there are
                            // four items, so index 2 is chosen. With no users the value is -1,
                            // which clears the selection.
                            importFileGUI1.comboBox8.SelectedIndex = importFileGUI1.comboBox8.Items.Count - 2;
                        }
                    }
                    else
                    {
                        if (d.Rows.Count > 0 && IDUser < importDatabaseGUI1.comboBox3.Items.Count && IDUser > -1)
                        {
                            importDatabaseGUI1.comboBox2.Enabled = true;
                            importDatabaseGUI1.comboBox3.SelectedIndex = IDUser;
                            UserID = Convert.ToInt32(Users.Rows[IDUser]["ID"]);
                        }
                        else
                        {
                            if (d.Rows.Count <= 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                importDatabaseGUI1.comboBox2.Enabled = false;
                            else
                                importDatabaseGUI1.comboBox2.Enabled = true;

                            // Same fallback as the file editor: the last real user, or -1 when the
                            // table is empty.
                            importDatabaseGUI1.comboBox3.SelectedIndex = importDatabaseGUI1.comboBox3.Items.Count - 2;
                        }
                    }
                }
            }
            else
                MessageBox.Show(t.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Loads groups into the group combos of both editors, followed by an add-group entry, with
        /// Groups row i matching combo item i. With an account system only the groups of the
        /// current UserID are loaded, so UserID must be set before this call.
        /// </summary>
        private void reloadGroups(int IDGroup, int IDUser)
        {
            importFileGUI1.comboBox6.Items.Clear();
            importDatabaseGUI1.comboBox2.Items.Clear();
            DatabaseResult t = null;
            // UserID is an int, so the formatted query only ever contains a number.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                t = MdbClient.Execute(
                String.Format("SELECT ID, NAZEV FROM SKUPINYDPH WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", UserID),
                SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
            else
                t = MdbClient.Execute(
                "SELECT ID, NAZEV FROM SKUPINYDPH ORDER BY NAZEV",
                SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);

            if (t.State == DatabaseResult.StateEnum.Success)
            {
                using (DataTable d = (DataTable)t.Result)
                {
                    Groups = new DataTable();
                    Groups.Columns.Add("ID", typeof(int));
                    Groups.Columns.Add("NAZEV", typeof(string));
                    Groups.PrimaryKey = new DataColumn[] { Groups.Columns["ID"] };

                    foreach (DataRow dr in d.Rows)
                    {
                        importFileGUI1.comboBox6.Items.Add(dr["NAZEV"].ToString());
                        importDatabaseGUI1.comboBox2.Items.Add(dr["NAZEV"].ToString());
                        DataRow newRow = Groups.NewRow();
                        newRow["ID"] = dr["ID"];
                        newRow["NAZEV"] = dr["NAZEV"];
                        Groups.Rows.Add(newRow);
                    }

                    importFileGUI1.comboBox6.Items.Add("Přidat novou skupinu");
                    importDatabaseGUI1.comboBox2.Items.Add("Přidat novou skupinu");
                    if (TypeIndex == 0)
                    {
                        // A valid preferred position is selected, and GroupID is updated here as
                        // well because an unchanged SelectedIndex raises no event.
                        if (d.Rows.Count > 0 && IDGroup < importFileGUI1.comboBox6.Items.Count && IDGroup > -1)
                        {
                            importFileGUI1.comboBox6.SelectedIndex = IDGroup;
                            GroupID = Convert.ToInt32(Groups.Rows[IDGroup]["ID"]);
                        }
                        else
                        {
                            // Falls back to the last real group. With no groups the value is -1
                            // and the selection is cleared.
                            importFileGUI1.comboBox6.SelectedIndex = importFileGUI1.comboBox6.Items.Count - 2;
                        }
                    }
                    else
                    {
                        if (d.Rows.Count > 0 && IDGroup < importDatabaseGUI1.comboBox2.Items.Count && IDGroup > -1)
                        {
                            importDatabaseGUI1.comboBox2.SelectedIndex = IDGroup;
                            GroupID = Convert.ToInt32(Groups.Rows[IDGroup]["ID"]);
                        }
                        else
                        {
                            importDatabaseGUI1.comboBox2.SelectedIndex = importDatabaseGUI1.comboBox2.Items.Count - 2;
                        }
                    }
                }
            }
            else
                MessageBox.Show(t.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion

        #region Event functions
        /// <summary>
        /// Save button. dontAsk is set only when the save goes ahead, so the closing prompt still
        /// comes when the validation dialog is declined and the form stays open.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // CheckNeededColumns returns false only when problems were listed and the user
            // declined to save anyway.
            if (CheckNeededColumns())
            {
                dontAsk = true;
                adapter.Update();
                adapterDB.Update();
                Close();
            }
        }
        /// <summary>
        /// Cancel closes without calling Update on either adapter, so the edits stay only in
        /// memory. dontAsk keeps FormClosing from asking again.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) { return; }
            else
            {
                dontAsk = true;
                Close();
            }
        }
        /// <summary>
        /// Runs on every close. It asks only when something changed and neither button has already
        /// decided, for example when the title-bar close is used after an edit.
        /// </summary>
        private void MIRImportFile_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!dontAsk && changed)
            {
                if (MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) { e.Cancel = true; }
            }
        }
        /// <summary>
        /// Translates a list position into a table kind and a row, then fills the matching editor
        /// with loading raised. A position with no index row leaves TypeIndex, ProfileIndex and the
        /// controls as they were.
        /// </summary>
        private void profiles1_ProfileSelectionChanged(int profileIndex)
        {
            loading = true;
            // The column-mapping panel stays disabled unless the stored path ends in csv and
            // loadProfile_CSV enables it.
            importFileGUI1.panel3.Enabled = false;
            DataRow r = null;
            if (IndexesOfProfiles.Rows.Count > profileIndex) r = IndexesOfProfiles.Rows[profileIndex];
            if (r != null)
            {
                TypeIndex = Convert.ToInt32(r["TYPE_OF_TABLE"]);
                ProfileIndex = Convert.ToInt32(r["INDEX_IN_TABLE"]);
                profiles1.comboBox2.SelectedIndex = TypeIndex;
                if (TypeIndex == 0)
                {
                    importFileGUI1.Visible = true;
                    importDatabaseGUI1.Visible = false;
                    ComboBoxes_DelItem();
                    // Setting the path raises fileName_TextChanged, which returns at once because
                    // loading is set.
                    importFileGUI1.textBox1.Text = CurrentProfileRow["SOUBOR"].ToString();
                    if (CurrentProfileRow["SOUBOR"].ToString().Length > 3)
                    {
                        // The last three characters are compared without case, so a path ending in
                        // .CSV also counts. The path must be longer than three characters.
                        string Typ = CurrentProfileRow["SOUBOR"].ToString().Substring(CurrentProfileRow["SOUBOR"].ToString().Length - 3);
                        if (Typ.ToLower() == "csv")
                        {
                            importFileGUI1.panel3.Enabled = true;
                            loadProfile_CSV();
                        }
                    }
                }
                else
                {
                    importFileGUI1.Visible = false;
                    importDatabaseGUI1.Visible = true;
                    SettingDB_nacist();
                }
            }
            loading = false;
        }
        /// <summary>
        /// Only switches which editor is visible. The TypeIndex set here decides which table the
        /// next ProfileAdded writes into.
        /// </summary>
        private void profiles1_TypeSelectionChanged(int typeIndex)
        {
            TypeIndex = typeIndex;
            if(typeIndex == 0)
            {
                profiles1.comboBox2.SelectedIndex = 0;
                importFileGUI1.Visible = true;
                importDatabaseGUI1.Visible = false;
            }
            else
            {
                profiles1.comboBox2.SelectedIndex = 1;
                importFileGUI1.Visible = false;
                importDatabaseGUI1.Visible = true;
            }
        }
        /// <summary>
        /// Marks the form changed even while loading, but writes the name only outside loading. It
        /// writes to the row at ProfileIndex in the table that TypeIndex selects.
        /// </summary>
        private void profiles1_ProfileNameChanged(int profileIndex, string name)
        {
            changed = true;
            if (!loading)
            {
                if (TypeIndex == 0)
                {
                    adapter.Table.Rows[ProfileIndex]["NAZEV"] = name;
                }
                else
                {
                    adapterDB.Table.Rows[ProfileIndex]["NAZEV"] = name;
                }
            }
        }
        /// <summary>
        /// Appends an empty row to the table of the current type with the next ID (a highest ID of
        /// 7 gives 8) and a matching index row. The type combo is then locked. ProfileStartAdded
        /// hid the editor panel, and this shows it again.
        /// </summary>
        private void profiles1_ProfileAdded(string name)
        {
            panel13.Show();
            changed = true;
            panel13.Enabled = true;
            profiles1.comboBox2.Enabled = false;
            if (TypeIndex == 0)
            {
                importFileGUI1.panel2.Enabled = true;
                importFileGUI1.panel3.Enabled = false;
                ComboBoxes_DelItem();

                int id = adapter.GetMaxID + 1;
                // Rows.Add() with no values appends a row filled with column defaults, and the row
                // is then addressed as the last one.
                adapter.Table.Rows.Add();
                adapter.Table.Rows[adapter.Table.Rows.Count - 1]["ID"] = id;
                adapter.Table.Rows[adapter.Table.Rows.Count - 1]["NAZEV"] = name;
                DataRow IndexRow = IndexesOfProfiles.NewRow();
                IndexRow["ID"] = IndexesOfProfiles.Rows.Count;
                IndexRow["TYPE_OF_TABLE"] = TypeIndex;
                IndexRow["INDEX_IN_TABLE"] = adapter.Table.Rows.Count - 1;
                IndexesOfProfiles.Rows.Add(IndexRow);
            }
            else
            {
                int id = adapterDB.GetMaxID + 1;
                adapterDB.Table.Rows.Add();
                adapterDB.Table.Rows[adapterDB.Table.Rows.Count - 1]["ID"] = id;
                adapterDB.Table.Rows[adapterDB.Table.Rows.Count - 1]["NAZEV"] = name;
                // New database profiles start with a preset PW value, which UnlockSetting and
                // ChangePassword later compare against and replace.
                adapterDB.Table.Rows[adapterDB.Table.Rows.Count - 1]["PW"] = "Admin";
                DataRow IndexRow = IndexesOfProfiles.NewRow();
                IndexRow["ID"] = IndexesOfProfiles.Rows.Count;
                IndexRow["TYPE_OF_TABLE"] = TypeIndex;
                IndexRow["INDEX_IN_TABLE"] = adapterDB.Table.Rows.Count - 1;
                IndexesOfProfiles.Rows.Add(IndexRow);
            }
        }
        /// <summary>
        /// Copies every column of the profile selected before the copy into a new row, then
        /// overrides the ID, the name and, for database profiles, PW. The row is read through
        /// CurrentProfileRow, so ProfileIndex must still point at the source at this moment.
        /// </summary>
        private void profiles1_ProfileAddedCopy(string name)
        {
            changed = true;
            panel13.Enabled = true;
            profiles1.comboBox2.Enabled = false;
            if (TypeIndex == 0)
            {
                importFileGUI1.panel2.Enabled = true;
                importFileGUI1.panel3.Enabled = false;
                ComboBoxes_DelItem();

                int id = adapter.GetMaxID + 1;
                DataRow newRow = adapter.Table.NewRow();
                foreach (DataColumn dc in adapter.Table.Columns)
                {
                    newRow[dc.ColumnName] = CurrentProfileRow[dc.ColumnName];
                }
                newRow["ID"] = id;
                newRow["NAZEV"] = name;
                adapter.Table.Rows.Add(newRow);     
                DataRow IndexRow = IndexesOfProfiles.NewRow();
                IndexRow["ID"] = IndexesOfProfiles.Rows.Count;
                IndexRow["TYPE_OF_TABLE"] = TypeIndex;
                IndexRow["INDEX_IN_TABLE"] = adapter.Table.Rows.Count - 1;
                IndexesOfProfiles.Rows.Add(IndexRow);
            }
            else
            {
                int id = adapterDB.GetMaxID + 1;
                DataRow newRow = adapterDB.Table.NewRow();
                foreach (DataColumn dc in adapterDB.Table.Columns)
                {
                    newRow[dc.ColumnName] = CurrentProfileRow[dc.ColumnName];
                }
                newRow["ID"] = id;
                newRow["NAZEV"] = name;
                newRow["PW"] = "Admin";
                adapterDB.Table.Rows.Add(newRow);
                DataRow IndexRow = IndexesOfProfiles.NewRow();
                IndexRow["ID"] = IndexesOfProfiles.Rows.Count;
                IndexRow["TYPE_OF_TABLE"] = TypeIndex;
                IndexRow["INDEX_IN_TABLE"] = adapterDB.Table.Rows.Count - 1;
                IndexesOfProfiles.Rows.Add(IndexRow);
            }
        }
        /// <summary>
        /// Deletes the row at ProfileIndex from the table of the current type and, when no profiles
        /// are left, blanks the editor. The index map is then rebuilt. Deleting the first file row
        /// of [f0, f1, d0], for example, leaves (0,0) and (1,0).
        /// </summary>
        private void profiles1_ProfileDeleted(int profileIndex)
        {
            changed = true;
            loading = true;
            if (TypeIndex == 0)
            {
                adapter.Delete(ProfileIndex);
                if (profiles1.ProfilesCount == 0)
                {
                    importFileGUI1.label2.Text = "";
                    importFileGUI1.textBox1.Text = "";
                    ComboBoxes_DelItem();
                    importFileGUI1.checkBox1.Checked = false;
                    importFileGUI1.panel3.Enabled = false;
                    panel13.Enabled = false;
                }
            }
            else
            {
                adapterDB.Delete(ProfileIndex);
                if (profiles1.ProfilesCount == 0)
                {
                    Clear_Form();
                    panel13.Enabled = false;
                }
            }
            reloadIndexOfProfiles();
            loading = false;
        }
        /// <summary>
        /// Picking a file writes its path into the text box. That raises fileName_TextChanged,
        /// which reloads the CSV header and stores the path.
        /// </summary>
        private void loadFile_Click(object sender, EventArgs e)
        {
            importFileGUI1.openFileDialog1.Filter = "CSV files (*.csv)|*.csv";
            importFileGUI1.openFileDialog1.FileName = "";
            if (importFileGUI1.openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                importFileGUI1.textBox1.Text = importFileGUI1.openFileDialog1.FileName;
                if (importFileGUI1.textBox1.TextLength > 0)
                {
                    // Puts the caret near the end so that the file name of a long path is visible.
                    importFileGUI1.textBox1.SelectionStart = importFileGUI1.textBox1.TextLength - 1;
                }
            }
        }
        /// <summary>
        /// Outside loading, a path ending in csv (for example "a.csv" gives "csv") reloads the
        /// header. The first load into empty combos also clears XML_TAG, and later loads first
        /// reset the combos and the checkbox. SOUBOR is updated for any non-empty text.
        /// </summary>
        private void fileName_TextChanged(object sender, EventArgs e)
        {
            if (!loading && importFileGUI1.textBox1.Text.Length > 0)
            {
                string Typ = importFileGUI1.textBox1.Text.Length >= 3 ? importFileGUI1.textBox1.Text.Substring(importFileGUI1.textBox1.Text.Length - 3) : "";
                if (Typ.ToLower() == "csv")
                {
                    if (importFileGUI1.comboBox1.Items.Count == 0)
                    {
                        importFileGUI1.panel3.Enabled = true;
                        loadProfile_CSV();
                        CurrentProfileRow["XML_TAG"] = "";
                    }
                    else
                    {
                        importFileGUI1.label2.Text = "";
                        ComboBoxes_DelItem();
                        importFileGUI1.checkBox1.Checked = false;
                        loadProfile_CSV();
                    }
                }
                CurrentProfileRow["SOUBOR"] = importFileGUI1.textBox1.Text;
            }
        }
        /// <summary>
        /// Reads only the first line of the file to offer its columns, then restores the user, the
        /// column mapping, the group, the checkbox and the note mappings from the current row's
        /// STRUKTURA_CSV. A missing file disables the mapping panel.
        /// </summary>
        private void loadProfile_CSV()
        {
            loading = true;
            if (System.IO.File.Exists(importFileGUI1.textBox1.Text))
            {
                importFileGUI1.label2.Text = "CSV soubor byl úspěšně načten.";
                importFileGUI1.checkBox1.Checked = true;

                string[] structureFields; 
                // The file is opened read-only and decoded with Encoding.Default. Any exception
                // inside the block, such as ReadLine returning null for an empty file, is
                // swallowed and leaves the combos as far as they were filled.
                using(System.IO.StreamReader sr = new System.IO.StreamReader(new System.IO.FileStream(importFileGUI1.textBox1.Text, System.IO.FileMode.Open, System.IO.FileAccess.Read), System.Text.Encoding.Default))
                {
                    try
                    {
                        if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem) UserID = 1;
                        // Passing -1 selects the last real user. Through the user combo handler
                        // this also reloads Groups, which the group lookup below depends on.
                        reloadUsers(IDGroup, -1);

                        string[] headerColumns = sr.ReadLine().Split(';');
                        // Item 0 is a not-selected placeholder, so header column k appears at
                        // combo index k + 1. For the header IC;"DIC";Nazev the items are the
                        // placeholder, IC, "DIC" and Nazev: commas, apostrophes and doubled quotes
                        // are removed, but single quotes stay.
                        ComboBoxes_AddItem("Nevybráno");
                        for (int i = 0; i < headerColumns.Length; i++)
                        {
                            string s = headerColumns[i];
                            s = s.Replace(",", "");
                            s = s.Replace("\"\"", "");
                            s = s.Replace("'", "");
                            ComboBoxes_AddItem(s);
                        }
                        importFileGUI1.comboBox1.SelectedIndex = 0;
                        importFileGUI1.comboBox7.SelectedIndex = 0;
                        importFileGUI1.comboBox2.SelectedIndex = 0;
                        importFileGUI1.comboBox3.SelectedIndex = 0;
                        importFileGUI1.comboBox4.SelectedIndex = 0;
                        importFileGUI1.comboBox5.SelectedIndex = 0;
                        importFileGUI1.comboBox9.SelectedIndex = 0;
                        importFileGUI1.comboBox10.SelectedIndex = 0;
                        importFileGUI1.comboBox11.SelectedIndex = 0;
                        importFileGUI1.comboBox12.SelectedIndex = 0;
                        foreach (ComboBox cb in importFileGUI1.notesBoxes)
                        {
                            cb.SelectedIndex = 0;
                        }
                    }
                    catch (Exception) { }
                }

                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                {
                    // The stored user ID is matched to a combo position through Users. An unknown
                    // ID gives IndexOf -1, which passes the range check and clears the selection.
                    if (CurrentProfileRow["UZIVATEL"] != DBNull.Value)
                    {
                        if (Users.Rows.IndexOf(Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"]))) < importFileGUI1.comboBox8.Items.Count)
                        {
                            if (Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"])) != null)
                            {
                                importFileGUI1.comboBox8.SelectedIndex = Users.Rows.IndexOf(Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"])));
                            }
                            else
                            {
                                importFileGUI1.comboBox8.SelectedIndex = -1;
                            }
                        }
                    }
                }

                // Field layout: 0 to 5 are the column indexes of comboBoxes 1, 7, 2, 3, 4 and 5; 6
                // is a group database ID; 7 is the checkbox; 8 to 11 are comboBoxes 9 to 12; 12 is
                // a JSON list of note-column indexes. An empty value splits into one field, so
                // nothing is restored.
                structureFields = CurrentProfileRow["STRUKTURA_CSV"].ToString().Split(';');
                if (structureFields.Length >= 12)
                {
                    double Vysledek;
                    // A stored column index maps to combo index + 1. For example, 0 selects the
                    // first header column and -1 the placeholder. Indexes beyond the current
                    // header are skipped, which keeps the placeholder.
                    if (double.TryParse(structureFields[0], out Vysledek) && importFileGUI1.comboBox1.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox1.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox1.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    if (double.TryParse(structureFields[1], out Vysledek) && importFileGUI1.comboBox7.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox7.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox7.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    if (double.TryParse(structureFields[2], out Vysledek) && importFileGUI1.comboBox2.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox2.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox2.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    if (double.TryParse(structureFields[3], out Vysledek) && importFileGUI1.comboBox3.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox3.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox3.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    if (double.TryParse(structureFields[4], out Vysledek) && importFileGUI1.comboBox4.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox4.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox4.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    if (double.TryParse(structureFields[5], out Vysledek) && importFileGUI1.comboBox5.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox5.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox5.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    // Field 6 holds the group's database ID, not its position, so it is looked up
                    // in Groups. An ID that is not in the user's groups clears the selection.
                    if (double.TryParse(structureFields[6], out Vysledek) && importFileGUI1.comboBox6.Items.Count > 1)
                    {
                        if (Groups.Rows.IndexOf(Groups.Rows.Find((int)Vysledek)) < importFileGUI1.comboBox6.Items.Count)
                        {
                            if (Groups.Rows.Find((int)Vysledek) != null)
                            {
                                importFileGUI1.comboBox6.SelectedIndex = Groups.Rows.IndexOf(Groups.Rows.Find((int)Vysledek));
                            }
                            else
                            {
                                importFileGUI1.comboBox6.SelectedIndex = -1;
                            }
                        }
                    }
                    // Matches the "True" or "False" that bool.ToString writes in
                    // BuildStrukturaCsv.
                    if (structureFields[7].ToLower() == "true")
                    {
                        importFileGUI1.checkBox1.Checked = true;
                    }
                    else
                    {
                        importFileGUI1.checkBox1.Checked = false;
                    }
                    if (double.TryParse(structureFields[8], out Vysledek) && importFileGUI1.comboBox9.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox9.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox9.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    if (double.TryParse(structureFields[9], out Vysledek) && importFileGUI1.comboBox10.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox10.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox10.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    if (double.TryParse(structureFields[10], out Vysledek) && importFileGUI1.comboBox11.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox11.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox11.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    if (double.TryParse(structureFields[11], out Vysledek) && importFileGUI1.comboBox12.Items.Count > 1)
                    {
                        if ((int)Vysledek + 1 < importFileGUI1.comboBox12.Items.Count && (int)Vysledek + 1 >= 0)
                        {
                            importFileGUI1.comboBox12.SelectedIndex = (int)Vysledek + 1;
                        }
                    }
                    // Restores the note columns by position. Entries beyond the number of boxes,
                    // or pointing past the header, are skipped. With three header columns, for
                    // example, a stored 2 selects item 3.
                    if (structureFields.Length >= 13)
                    {
                        List<int> ints = JsonHelper.JsonDeserialize<List<int>>(structureFields[12]);
                        for (int i = 0; i < ints.Count; i++)
                        {
                            if (importFileGUI1.notesBoxes.Count > i && importFileGUI1.notesBoxes[i].Items.Count > ints[i] + 1)
                            {
                                importFileGUI1.notesBoxes[i].SelectedIndex = ints[i] + 1;
                            }
                        }
                    }
                }
            }
            else
            {
                importFileGUI1.label2.Text = "CSV soubor nelze nalézt.";
                importFileGUI1.panel3.Enabled = false;
            }
            // Clearing the flag here also ends the loading state of any caller.
            loading = false;
        }
        /// <summary>
        /// Keeps the same item list in every column-mapping combo so that the index arithmetic
        /// matches across fields. The group and user combos are not included, because they hold
        /// their own tables.
        /// </summary>
        private void ComboBoxes_AddItem(string Value)
        {
            importFileGUI1.comboBox1.Items.Add(Value);
            importFileGUI1.comboBox7.Items.Add(Value);
            importFileGUI1.comboBox2.Items.Add(Value);
            importFileGUI1.comboBox3.Items.Add(Value);
            importFileGUI1.comboBox4.Items.Add(Value);
            importFileGUI1.comboBox5.Items.Add(Value);
            importFileGUI1.comboBox9.Items.Add(Value);
            importFileGUI1.comboBox10.Items.Add(Value);
            importFileGUI1.comboBox11.Items.Add(Value);
            importFileGUI1.comboBox12.Items.Add(Value);
            foreach (ComboBox cb in importFileGUI1.notesBoxes)
            {
                cb.Items.Add(Value);
            }
        }
        private void ComboBoxes_DelItem()
        {
            importFileGUI1.comboBox1.Items.Clear();
            importFileGUI1.comboBox7.Items.Clear();
            importFileGUI1.comboBox2.Items.Clear();
            importFileGUI1.comboBox3.Items.Clear();
            importFileGUI1.comboBox4.Items.Clear();
            importFileGUI1.comboBox5.Items.Clear();
            importFileGUI1.comboBox9.Items.Clear();
            importFileGUI1.comboBox10.Items.Clear();
            importFileGUI1.comboBox11.Items.Clear();
            importFileGUI1.comboBox12.Items.Clear();
            foreach (ComboBox cb in importFileGUI1.notesBoxes)
            {
                cb.Items.Clear();
            }
        }
        /// <summary>
        /// Each column-mapping handler rebuilds the whole STRUKTURA_CSV outside loading, since the
        /// string always stores every field together.
        /// </summary>
        private void importCSVcomboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        private void importCSVcomboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        private void importCSVcomboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        private void importCSVcomboBox4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        private void importCSVcomboBox5_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        private void importCSVcomboBox7_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        private void importCSVcomboBox9_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        private void importCSVcomboBox10_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        private void importCSVcomboBox11_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        private void importCSVcomboBox12_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        /// <summary>
        /// Choosing the last item, the add-group entry, opens the group dialog modally and then
        /// reloads groups. That selects the last real group and raises this handler again before
        /// the outer call continues, and the outer call then records the new selection as GroupID
        /// and IDGroup.
        /// </summary>
        private void importCSVcomboBox6_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TypeIndex == 0)
            {
                if (importFileGUI1.comboBox6.SelectedIndex == importFileGUI1.comboBox6.Items.Count - 1)
                {
                    MonitoredGroups Add = null;
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                    {
                        UserID = 1;
                        Add = new MonitoredGroups(Module.ModuleType.DPH, UserID);
                    }
                    else
                        Add = new MonitoredGroups(Module.ModuleType.DPH, UserID);

                    Add.ShowDialog(this);
                    reloadGroups(-1, IDUser);
                }
                if (importFileGUI1.comboBox6.SelectedIndex >= 0)
                {
                    GroupID = Convert.ToInt32(Groups.Rows[importFileGUI1.comboBox6.SelectedIndex]["ID"]);
                    IDGroup = importFileGUI1.comboBox6.SelectedIndex;
                    if (!loading) BuildStrukturaCsv();
                }
            }
        }
        /// <summary>
        /// Choosing the last item, the add-user entry, opens the user dialog and reloads users. The
        /// selected user is stored in UZIVATEL outside loading, and the groups are always reloaded
        /// because the group list depends on the user.
        /// </summary>
        private void importCSVcomboBox8_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TypeIndex == 0)
            {
                if (importFileGUI1.comboBox8.SelectedIndex == importFileGUI1.comboBox8.Items.Count - 1)
                {
                    MonitoredUsers Add = null;
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                    {
                        Add = new MonitoredUsers(Module.ModuleType.DPH);
                    }
                    else
                        Add = new MonitoredUsers(Module.ModuleType.DPH);

                    Add.ShowDialog(this);
                    reloadUsers(IDGroup, -1);
                }
                if (importFileGUI1.comboBox8.SelectedIndex >= 0)
                {
                    UserID = Convert.ToInt32(Users.Rows[importFileGUI1.comboBox8.SelectedIndex]["ID"]);
                    IDUser = importFileGUI1.comboBox8.SelectedIndex;
                    if (!loading) CurrentProfileRow["UZIVATEL"] = UserID;
                }
                reloadGroups(-1, IDUser);
            }
        }
        private void importCSVcheckedBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (!loading) BuildStrukturaCsv();
        }
        /// <summary>
        /// Serializes the file-mapping controls into STRUKTURA_CSV in the field order that
        /// loadProfile_CSV splits on ';'. Column fields are SelectedIndex - 1, so the placeholder
        /// becomes -1. For example, the first header column selected in comboBox1 writes 0.
        /// </summary>
        private void BuildStrukturaCsv()
        {
            changed = true;            
            // The form is marked changed even when no profile is selected yet, but nothing is
            // written then.
            if (ProfileIndex >= 0)
            {
                Common.StringBuilder sb = new Common.StringBuilder(";");
                sb.AddString((importFileGUI1.comboBox1.SelectedIndex - 1).ToString());
                sb.AddString((importFileGUI1.comboBox7.SelectedIndex - 1).ToString());
                sb.AddString((importFileGUI1.comboBox2.SelectedIndex - 1).ToString());
                sb.AddString((importFileGUI1.comboBox3.SelectedIndex - 1).ToString());
                sb.AddString((importFileGUI1.comboBox4.SelectedIndex - 1).ToString());
                sb.AddString((importFileGUI1.comboBox5.SelectedIndex - 1).ToString());
                // The group is written as its database ID taken from Groups, so the value survives
                // reordering of the group list.
                if (importFileGUI1.comboBox6.SelectedIndex > -1) sb.AddString(Groups.Rows[importFileGUI1.comboBox6.SelectedIndex]["ID"].ToString());
                else sb.AddString("-1");
                sb.AddString(importFileGUI1.checkBox1.Checked.ToString());
                sb.AddString((importFileGUI1.comboBox9.SelectedIndex - 1).ToString());
                sb.AddString((importFileGUI1.comboBox10.SelectedIndex - 1).ToString());
                sb.AddString((importFileGUI1.comboBox11.SelectedIndex - 1).ToString());
                sb.AddString((importFileGUI1.comboBox12.SelectedIndex - 1).ToString());
                List<int> indexes = new List<int>();
                foreach (ComboBox a in importFileGUI1.notesBoxes) indexes.Add(a.SelectedIndex - 1);
                sb.AddString(JsonHelper.JsonSerializer<List<int>>(indexes));
                CurrentProfileRow["STRUKTURA_CSV"] = sb.BuildString();
            }
        }
        /// <summary>
        /// Fills the database editor from the current row with loading raised. It blanks the
        /// controls, loads users, restores user, connection type, server type and group, then
        /// copies each non-empty text column and the notes.
        /// </summary>
        private void SettingDB_nacist()
        {
            loading = true;
            Clear_Form();
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem) UserID = 1;
            reloadUsers(IDGroup, -1);
            double Vysledek;

            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
            {
                if (CurrentProfileRow["UZIVATEL"] != DBNull.Value)
                {
                    if (Users.Rows.IndexOf(Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"]))) < importDatabaseGUI1.comboBox3.Items.Count)
                    {
                        if (Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"])) != null)
                        {
                            importDatabaseGUI1.comboBox3.SelectedIndex = Users.Rows.IndexOf(
                                Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"])));
                        }
                        else
                        {
                            importDatabaseGUI1.comboBox3.SelectedIndex = -1;
                        }
                    }
                }
            }

            // A missing connection type defaults to 0 and is written into the row directly,
            // outside the guarded handlers.
            if (CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] == DBNull.Value)
            {
                importDatabaseGUI1.comboBox4.SelectedIndex = 0;
                CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] = 0;
            }
            else if (double.TryParse(CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"].ToString(), out Vysledek))
            {
                if (importDatabaseGUI1.comboBox4.Items.Count > (int)Vysledek)
                {
                    importDatabaseGUI1.comboBox4.SelectedIndex = (int)Vysledek;
                }
            }
            // The server type is stored 1-based. A stored 3 selects index 2, and a missing value
            // selects index 0 and stores 1.
            if (CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] == DBNull.Value)
            {
                importDatabaseGUI1.comboBox1.SelectedIndex = 0;
                CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = 1;
            }
            else if (double.TryParse(CurrentProfileRow["PRIPOJENI_TYP_SERVERU"].ToString(), out Vysledek))
            {
                // A stored value larger than the item count is reset to the first server type, and
                // the reset is also written back to the row.
                if (importDatabaseGUI1.comboBox1.Items.Count >= (int)Vysledek)
                {
                    importDatabaseGUI1.comboBox1.SelectedIndex = (int)Vysledek - 1;
                }
                else
                {
                    importDatabaseGUI1.comboBox1.SelectedIndex = 0;
                    CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = 1;
                }
            }
            // SKUPINA holds a group database ID and is looked up in Groups, which reloadUsers has
            // refreshed through the user combo handler. An unknown ID clears the selection.
            if (double.TryParse(CurrentProfileRow["SKUPINA"].ToString(), out Vysledek))
            {
                if (Groups.Rows.IndexOf(Groups.Rows.Find((int)Vysledek)) < importDatabaseGUI1.comboBox2.Items.Count)
                {
                    if (Groups.Rows.Find((int)Vysledek) != null)
                    {
                        importDatabaseGUI1.comboBox2.SelectedIndex = Groups.Rows.IndexOf(Groups.Rows.Find((int)Vysledek));
                    }
                    else
                    {
                        importDatabaseGUI1.comboBox2.SelectedIndex = -1;
                    }
                }
            }
            // Only non-empty values are copied, because Clear_Form has already blanked every box.
            if (!CurrentProfileRow["PRIPOJENI_ADRESA"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox1.Text = CurrentProfileRow["PRIPOJENI_ADRESA"].ToString();
            }
            if (!CurrentProfileRow["PRIPOJENI_DATABAZE"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox3.Text = CurrentProfileRow["PRIPOJENI_DATABAZE"].ToString();
            }
            if (!CurrentProfileRow["PRIPOJENI_UZIV_JMENO"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox2.Text = CurrentProfileRow["PRIPOJENI_UZIV_JMENO"].ToString();
            }
            if (!CurrentProfileRow["PRIPOJENI_HESLO"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox4.Text = CurrentProfileRow["PRIPOJENI_HESLO"].ToString();
            }
            if (!CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString().Equals(""))
            {
                importDatabaseGUI1.richTextBox1.Text = CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_TABULKA"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox6.Text = CurrentProfileRow["DOTAZ_TABULKA"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_IC"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox8.Text = CurrentProfileRow["DOTAZ_SLOUPEC_IC"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_DIC"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox5.Text = CurrentProfileRow["DOTAZ_SLOUPEC_DIC"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox10.Text = CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox11.Text = CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox7.Text = CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox9.Text = CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_UCET"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox15.Text = CurrentProfileRow["DOTAZ_SLOUPEC_UCET"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_PREDCISLI"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox12.Text = CurrentProfileRow["DOTAZ_SLOUPEC_PREDCISLI"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_CISLO"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox13.Text = CurrentProfileRow["DOTAZ_SLOUPEC_CISLO"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_KODBANKY"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox14.Text = CurrentProfileRow["DOTAZ_SLOUPEC_KODBANKY"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_VLASTNI"].ToString().Equals(""))
            {
                importDatabaseGUI1.richTextBox2.Text = CurrentProfileRow["DOTAZ_VLASTNI"].ToString();
            }
            if (!CurrentProfileRow["SQL_TRANSACTION"].ToString().Equals(""))
            {
                importDatabaseGUI1.richTextBox3.Text = CurrentProfileRow["SQL_TRANSACTION"].ToString();
            }
            // Note texts are restored by position. A list longer than the number of boxes has its
            // extra entries ignored.
            if (!CurrentProfileRow["DALSI_POZNAMKY"].ToString().Equals(""))
            {
                List<string> strings = JsonHelper.JsonDeserialize<List<string>>(CurrentProfileRow["DALSI_POZNAMKY"].ToString());
                for (int i = 0; i < strings.Count; i++)
                {
                    if (i < importDatabaseGUI1.notesBoxes.Count)
                    {
                        importDatabaseGUI1.notesBoxes[i].Text = strings[i];
                    }
                }
            }
            loading = false;
        }
        /// <summary>
        /// Blanks every database editor control. Its callers raise loading first, so the text and
        /// combo handlers fired here do not overwrite the row. The group items are removed until
        /// reloadGroups fills them again.
        /// </summary>
        private void Clear_Form()
        {
            importDatabaseGUI1.textBox1.Text = "";
            importDatabaseGUI1.textBox2.Text = "";
            importDatabaseGUI1.textBox3.Text = "";
            importDatabaseGUI1.textBox4.Text = "";
            importDatabaseGUI1.richTextBox1.Text = "";
            importDatabaseGUI1.textBox5.Text = "";
            importDatabaseGUI1.textBox6.Text = "";
            importDatabaseGUI1.textBox7.Text = "";
            importDatabaseGUI1.textBox8.Text = "";
            importDatabaseGUI1.textBox9.Text = "";
            importDatabaseGUI1.textBox10.Text = "";
            importDatabaseGUI1.textBox11.Text = "";
            importDatabaseGUI1.textBox12.Text = "";
            importDatabaseGUI1.textBox13.Text = "";
            importDatabaseGUI1.textBox14.Text = "";
            importDatabaseGUI1.textBox15.Text = "";

            foreach (TextBox tb in importDatabaseGUI1.notesBoxes) tb.Text = "";

            importDatabaseGUI1.comboBox4.SelectedIndex = 0;
            importDatabaseGUI1.comboBox1.SelectedIndex = -1;
            importDatabaseGUI1.comboBox2.Items.Clear();
            importDatabaseGUI1.comboBox2.SelectedIndex = -1;
            importDatabaseGUI1.richTextBox2.Text = "";
            importDatabaseGUI1.richTextBox3.Text = "";
        }
        /// <summary>
        /// Each text handler copies one box into one column outside loading. The box numbers do not
        /// follow the column order: textBox2 is the user name and textBox3 the database, for
        /// example.
        /// </summary>
        private void importTextBox1_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["PRIPOJENI_ADRESA"] = importDatabaseGUI1.textBox1.Text;
            }
        }
        private void importTextBox2_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["PRIPOJENI_UZIV_JMENO"] = importDatabaseGUI1.textBox2.Text;
            }
        }
        private void importTextBox3_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["PRIPOJENI_DATABAZE"] = importDatabaseGUI1.textBox3.Text;
            }
        }
        private void importTextBox4_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["PRIPOJENI_HESLO"] = importDatabaseGUI1.textBox4.Text;
            }
        }
        private void importTextBox5_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_DIC"] = importDatabaseGUI1.textBox5.Text;
            }
        }
        private void importTextBox6_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_TABULKA"] = importDatabaseGUI1.textBox6.Text;
            }
        }
        private void importTextBox7_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"] = importDatabaseGUI1.textBox7.Text;
            }
        }
        private void importTextBox8_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_IC"] = importDatabaseGUI1.textBox8.Text;
            }
        }
        private void importTextBox9_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"] = importDatabaseGUI1.textBox9.Text;
            }
        }
        private void importTextBox10_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"] = importDatabaseGUI1.textBox10.Text;
            }
        }
        private void importTextBox11_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"] = importDatabaseGUI1.textBox11.Text;
            }
        }
        private void importTextBox15_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_UCET"] = importDatabaseGUI1.textBox15.Text;
            }
        }
        private void importTextBox12_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_PREDCISLI"] = importDatabaseGUI1.textBox12.Text;
            }
        }
        private void importTextBox13_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_CISLO"] = importDatabaseGUI1.textBox13.Text;
            }
        }
        private void importTextBox14_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_KODBANKY"] = importDatabaseGUI1.textBox14.Text;
            }
        }
        private void importRichTextBox1_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["PRIPOJENI_VLASTNI"] = importDatabaseGUI1.richTextBox1.Text;
            }
        }
        private void importRichTextBox2_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["DOTAZ_VLASTNI"] = importDatabaseGUI1.richTextBox2.Text;
            }
        }
        private void importRichTextBox3_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["SQL_TRANSACTION"] = importDatabaseGUI1.richTextBox3.Text;
            }
        }
        /// <summary>
        /// The row gets the server type 1-based (index 2 stores 3). Choosing the last entry
        /// disables groupBox1, and that part runs even while loading, so the panel state follows a
        /// loaded value too.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = importDatabaseGUI1.comboBox1.SelectedIndex + 1;
            }
            if (importDatabaseGUI1.comboBox1.SelectedIndex == importDatabaseGUI1.comboBox1.Items.Count - 1)
            {
                importDatabaseGUI1.groupBox1.Enabled = false;
            }
            else
            {
                importDatabaseGUI1.groupBox1.Enabled = true;
            }
        }
        /// <summary>
        /// Works like the file editor's group handler, but it also stores the chosen group's
        /// database ID in SKUPINA.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TypeIndex == 1)
            {
                if (importDatabaseGUI1.comboBox2.SelectedIndex == importDatabaseGUI1.comboBox2.Items.Count - 1)
                {
                    MonitoredGroups Add = null;
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                    {
                        UserID = 1;
                        Add = new MonitoredGroups(Module.ModuleType.DPH, UserID);
                    }
                    else
                        Add = new MonitoredGroups(Module.ModuleType.DPH, UserID);

                    Add.ShowDialog(this);
                    reloadGroups(-1, IDUser);
                }
                if (importDatabaseGUI1.comboBox2.SelectedIndex >= 0)
                {
                    GroupID = Convert.ToInt32(Groups.Rows[importDatabaseGUI1.comboBox2.SelectedIndex]["ID"]);
                    IDGroup = importDatabaseGUI1.comboBox2.SelectedIndex;
                    if (!loading) CurrentProfileRow["SKUPINA"] = Groups.Rows[importDatabaseGUI1.comboBox2.SelectedIndex]["ID"];
                }
            }
        }
        /// <summary>
        /// Works like the file editor's user handler: it stores UZIVATEL outside loading and always
        /// reloads the groups of the selected user.
        /// </summary>
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TypeIndex == 1)
            {
                if (importDatabaseGUI1.comboBox3.SelectedIndex == importDatabaseGUI1.comboBox3.Items.Count - 1)
                {
                    MonitoredUsers Add = null;
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                    {
                        Add = new MonitoredUsers(Module.ModuleType.DPH);
                    }
                    else
                        Add = new MonitoredUsers(Module.ModuleType.DPH);

                    Add.ShowDialog(this);
                    reloadUsers(IDGroup, -1);
                }
                if (importDatabaseGUI1.comboBox3.SelectedIndex >= 0)
                {
                    UserID = Convert.ToInt32(Users.Rows[importDatabaseGUI1.comboBox3.SelectedIndex]["ID"]);
                    IDUser = importDatabaseGUI1.comboBox3.SelectedIndex;
                    if (!loading) CurrentProfileRow["UZIVATEL"] = UserID;
                }
                reloadGroups(-1, IDUser);
            }
        }
        /// <summary>
        /// Stores the connection type as the plain combo index. CheckConnection switches on that
        /// value, using 0 for OleDb, 1 for ODBC and 2 for SqlClient.
        /// </summary>
        private void comboBox4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] = importDatabaseGUI1.comboBox4.SelectedIndex;
            }
        }
        /// <summary>
        /// Opening asks for the row's PW through PasswordChecker, and only a Yes result enables the
        /// settings tabs, the password button and the custom connection box. Locking needs no
        /// password.
        /// </summary>
        private void UnlockSetting(object sender, EventArgs e)
        {
            if (!unlock)
            {
                PasswordChecker f = new PasswordChecker(CurrentProfileRow["PW"].ToString());
                if (f.ShowDialog(this) == DialogResult.Yes)
                {
                    importDatabaseGUI1.tabControl1.Enabled = true;
                    importDatabaseGUI1.button1.Visible = true;
                    importDatabaseGUI1.richTextBox1.Visible = true;
                    importDatabaseGUI1.button2.Text = "Zamknout";
                    unlock = true;
                }
            }
            else
            {      
                importDatabaseGUI1.tabControl1.Enabled = false;
                importDatabaseGUI1.richTextBox1.Visible = false;
                importDatabaseGUI1.button1.Visible = false;
                importDatabaseGUI1.button2.Text = "Odemknout";
                unlock = false;
            }
        }
        /// <summary>
        /// A confirmed new password replaces PW in memory only. It is saved with the other edits
        /// when Save runs.
        /// </summary>
        private void ChangePassword(object sender, EventArgs e)
        {
            PasswordChange f = new PasswordChange(CurrentProfileRow["PW"].ToString());
            if (f.ShowDialog(this) == DialogResult.Yes)
            {
                CurrentProfileRow["PW"] = f.NewPassword;
            }
        }
        /// <summary>
        /// Builds a connection of the stored type, opens it and runs the generated command. The
        /// outer catch reports a failure to connect, and the inner catch reports a connection that
        /// opened but whose query failed. A type outside 0 to 2 leaves the connection null, so Open
        /// throws and this is reported as not connected.
        /// </summary>
        private void CheckConnection(object sender, EventArgs e)
        {
            try
            {
                System.Data.IDbConnection dbc = null;
                System.Data.IDbCommand dbcmd = null;
                switch (Convert.ToInt32(CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"]))
                {
                    case 0:
                        dbc = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), CurrentProfileRow);
                        dbcmd = new OleDbCommand();
                        break;
                    case 1:
                        dbc = ConnectToDatabase.createConnectionOdbc(new System.Data.Odbc.OdbcConnection(), CurrentProfileRow);
                        dbcmd = new System.Data.Odbc.OdbcCommand();
                        break;
                    case 2:
                        dbc = new System.Data.SqlClient.SqlConnection(CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString());
                        dbcmd = new System.Data.SqlClient.SqlCommand();
                        break;
                }
                dbc.Open();
                try
                {
                    dbcmd.Connection = dbc;
                    dbcmd.Transaction = null;
                    // When SQL_TRANSACTION has text, a command is first run inside a transaction
                    // and committed, before the scalar query.
                    if (CurrentProfileRow["SQL_TRANSACTION"].ToString().Length > 0)
                    {
                        IDbTransaction dbt = dbc.BeginTransaction();
                        dbcmd.CommandText = ConnectToDatabase.createCommand(CurrentProfileRow, true, false);
                        dbcmd.Transaction = dbt;
                        dbcmd.ExecuteNonQuery();
                        dbt.Commit();
                    }
                    dbcmd.CommandText = ConnectToDatabase.createCommand(CurrentProfileRow, true, false);
                    // The scalar result is discarded. Success only means that no exception was
                    // thrown.
                    dbcmd.ExecuteScalar();
                    dbc.Close();
                    MessageBox.Show("Úspěšně připojeno k databázi.", "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ce)
                {
                    MessageBox.Show(String.Format("Spojení navázáno, ale nepodařilo se provést dotaz na databázi. {0}", ce.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Spojení nebylo navázáno. {0}", ex.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Collects per-profile problems from both tables into one message. File profiles need a
        /// path, a mapped field 1 and a group. Database profiles without a custom query need a
        /// table and a DIČ column, and every database profile needs a group. It returns true when
        /// nothing is found or the user chooses to save anyway.
        /// </summary>
        private bool CheckNeededColumns()
        {
            string e = "";
            foreach (DataRow dr in adapter.Table.Rows)
            {
                string r = "";
                if (dr["SOUBOR"].ToString().Length == 0)
                {
                    r += "- Nebyla zadána cesta k souboru.\n";
                }
                if (dr["STRUKTURA_CSV"].ToString().Length > 0)
                {
                    // BuildStrukturaCsv always writes thirteen fields, so indexes 1 and 6 exist
                    // for strings written by this form.
                    string[] structureFields = dr["STRUKTURA_CSV"].ToString().Split(';');
                    if (structureFields[1] == "-1") r += "- Nebyl zadán název sloupce DIČ.\n";
                    if (structureFields[6] == "-1") r += "- Nebyl zadán název Skupiny pro import.\n";
                }
                else
                {
                    r += "- Nebyl zadán název sloupce IČ.\n- Nebyl zadán název Skupiny pro import.\n";
                }
                if (r.Length > 0) e += "Profil: " + dr["NAZEV"].ToString() + "\n" + r + "\n";
            }
            foreach (DataRow dr in adapterDB.Table.Rows)
            {
                string r = "";
                if (dr["DOTAZ_VLASTNI"].ToString().Equals(""))
                {
                    if (dr["DOTAZ_TABULKA"].ToString().Length == 0)
                    {
                        r += "- Nebyl zadán název tabulky.\n";
                    }
                    if (dr["DOTAZ_SLOUPEC_DIC"].ToString().Length == 0)
                    {
                        r += "- Nebyl zadán sloupec DIČ.\n";
                    }
                }
                // SKUPINA counts as missing when it is empty or -1.
                if (dr["SKUPINA"].ToString().Equals("-1") || dr["SKUPINA"].ToString().Equals(""))
                {
                    r += "- Nebyl zadán název Skupiny pro import.\n";
                }
                if (r.Length > 0) e += "Profil: " + dr["NAZEV"].ToString() + "\n" + r + "\n";
            }
            if (e.Length > 0)
            {
                if (MessageBox.Show("Opravdu chcete uložit správu modulů?\n\nByly nalezeny následující chyby:\n\n" + e, "Monitoring obchodních partnerů - Nesprávně nastavené profily",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Accepts only keys with the module prefix and sends the key, user name and stored hash to
        /// the licence web service. On success the licences are downloaded again. On failure the
        /// verification code in the returned XML is mapped to a message, and an unknown code shows
        /// an empty message.
        /// </summary>
        private void activationKey161_VerifyKey(string KEY)
        {
            if (KEY.StartsWith("DMI1"))
            {
                XmlWebServiceMessage xmlMessage = new XmlWebServiceMessage(
                    Communications.PostRequestWebService(
                        Communications.Server_syleLin + "/licver.asmx/VerifyDPHModuleKey",
                        String.Format("KEY={0}&USERNAME={1}&HASH={2}",
                            KEY, Registration.UserName, Registration.PassWord),
                        false));

                if (xmlMessage.State == XmlWebServiceMessage.StateEnum.Success)
                {
                    Registration.DownloadLicences(true);
                    MessageBox.Show("aktivační klíč byl úspěšně aktivován.", "Monitoring",
                           MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.LoadXml(xmlMessage.Message);

                    string verification = doc.SelectSingleNode("/results/verification").InnerText;

                    string message = "";
                    switch (verification)
                    {
                        case "NoLongerValid": message = "Platnost aktivačního klíče již vypršela. Kontaktujte prosím společnost syleLin."; break;
                        case "Blocked": message = "Aktivační klíč byl zablokován, nelze použít."; break;
                        case "NotVerified": message = "Chyba serveru. Aktivační klíč nelze ověřit."; break;
                        case "NotKeyOfMir": message = "Aktivační klíč není klíčem aplikace Monitoring."; break;
                        case "ServerError": message = "Na serveru se vyskytly potíže. Opakujte prosím akci nebo konatktujte společnost syleLin."; break;
                        case "UserNotFound": message = "Registrovaný uživatel nebyl nalezen."; break;
                        case "OtherLicenceKeyAlreadyUsed": message = "K vámi zaregistrovanému účtu byl již licenční klíč použit. Kontaktujte prosím společnost syleLin."; break;
                        case "KeyOfAnotherUser": message = "Zadaný klíč byl přiřazen k jinému účtu, Nelze použít. Pro více informací kontaktujte společnost syleLin."; break;
                    }

                    MessageBox.Show(this, message, "Monitoring",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                MessageBox.Show(this, "aktivační klíč není aktivačním klíčem pro tento modul", "Monitoring obchodních partnerů",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Hides the editor while a new profile is being named. ProfileAdded shows it again.
        /// </summary>
        private void profiles1_ProfileStartAdded()
        {
            panel13.Hide();
        }

        /// <summary>
        /// Disposes the designer component container and then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 800 by 760 layout and wires the events of the profile list, the Save
        /// button (button1 to button2_Click), the Cancel button (button3 to button5_Click) and
        /// FormClosing. Docked controls are placed starting from the last one added, so panel3 sits
        /// at the very top and panel13 fills the remaining space. Reordering the Add calls changes
        /// the layout.
        /// </summary>
        private void InitializeComponent()
        {
            panel2 = new Panel();
            panel14 = new Panel();
            panel16 = new Panel();
            panel13 = new Panel();
            importFileGUI1 = new ImportFileDPHGUI();
            importDatabaseGUI1 = new ImportDatabaseDPHGUI();
            panel1 = new Panel();
            profiles1 = new ProfilesDPH();
            panel9 = new Panel();
            panel10 = new Panel();
            button1 = new Button();
            panel17 = new Panel();
            button3 = new Button();
            panel4 = new Panel();
            panel8 = new Panel();
            activationKey161 = new ActivationKey16();
            label4 = new Label();
            panel3 = new Panel();
            panel12 = new Panel();
            panel5 = new Panel();
            label2 = new Label();
            label1 = new Label();
            panel7 = new Panel();
            pictureBox1 = new PictureBox();
            panel2.SuspendLayout();
            panel13.SuspendLayout();
            panel1.SuspendLayout();
            panel9.SuspendLayout();
            panel10.SuspendLayout();
            panel17.SuspendLayout();
            panel8.SuspendLayout();
            panel3.SuspendLayout();
            panel12.SuspendLayout();
            panel5.SuspendLayout();
            panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // panel2
            // 
            panel2.Controls.Add(panel14);
            panel2.Controls.Add(panel16);
            panel2.Controls.Add(panel13);
            panel2.Controls.Add(panel1);
            panel2.Controls.Add(panel9);
            panel2.Controls.Add(panel4);
            panel2.Controls.Add(panel8);
            panel2.Controls.Add(panel3);
            panel2.Dock = DockStyle.Fill;
            panel2.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(782, 715);
            panel2.TabIndex = 10;
            // 
            // panel14
            // 
            panel14.BackColor = Color.Gray;
            panel14.Dock = DockStyle.Bottom;
            panel14.Location = new Point(0, 652);
            panel14.Name = "panel14";
            panel14.Size = new Size(782, 1);
            panel14.TabIndex = 4;
            // 
            // panel16
            // 
            panel16.BackColor = Color.Gray;
            panel16.Dock = DockStyle.Top;
            panel16.Location = new Point(0, 284);
            panel16.Name = "panel16";
            panel16.Size = new Size(782, 1);
            panel16.TabIndex = 31;
            // 
            // panel13
            // 
            panel13.AutoScroll = true;
            panel13.Controls.Add(importFileGUI1);
            panel13.Controls.Add(importDatabaseGUI1);
            panel13.Dock = DockStyle.Fill;
            panel13.Location = new Point(0, 284);
            panel13.Name = "panel13";
            panel13.Padding = new Padding(10);
            panel13.Size = new Size(782, 369);
            panel13.TabIndex = 2;
            // 
            // importFileGUI1
            // 
            importFileGUI1.AutoSize = true;
            importFileGUI1.Dock = DockStyle.Top;
            importFileGUI1.Font = new Font("Arial", 9F);
            importFileGUI1.Location = new Point(10, 10);
            importFileGUI1.Name = "importFileGUI1";
            importFileGUI1.Size = new Size(741, 547);
            importFileGUI1.TabIndex = 1;
            // 
            // importDatabaseGUI1
            // 
            importDatabaseGUI1.AutoScroll = true;
            importDatabaseGUI1.AutoSize = true;
            importDatabaseGUI1.Dock = DockStyle.Fill;
            importDatabaseGUI1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            importDatabaseGUI1.Location = new Point(10, 10);
            importDatabaseGUI1.Name = "importDatabaseGUI1";
            importDatabaseGUI1.Size = new Size(741, 537);
            importDatabaseGUI1.TabIndex = 2;
            importDatabaseGUI1.Visible = false;
            // 
            // panel1
            // 
            panel1.Controls.Add(profiles1);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 131);
            panel1.Name = "panel1";
            panel1.Size = new Size(782, 153);
            panel1.TabIndex = 1;
            // 
            // profiles1
            // 
            profiles1.BackColor = Color.WhiteSmoke;
            profiles1.Dock = DockStyle.Fill;
            profiles1.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            profiles1.Location = new Point(0, 0);
            profiles1.Margin = new Padding(3, 4, 3, 4);
            profiles1.Name = "profiles1";
            profiles1.Size = new Size(782, 153);
            profiles1.TabIndex = 0;
            profiles1.ProfileSelectionChanged += new ProfilesDPH.ProfileSelectionChangedHandler(profiles1_ProfileSelectionChanged);
            profiles1.ProfileDeleted += new ProfilesDPH.ProfileDeletedHandler(profiles1_ProfileDeleted);
            profiles1.ProfileStartAdded += new ProfilesDPH.ProfileStartHandler(profiles1_ProfileStartAdded);
            profiles1.ProfileAdded += new ProfilesDPH.ProfileAddedHandler(profiles1_ProfileAdded);
            profiles1.ProfileAddedCopy += new ProfilesDPH.ProfileAddedCopyHandler(profiles1_ProfileAddedCopy);
            profiles1.ProfileNameChanged += new ProfilesDPH.ProfileNameChangedHandler(profiles1_ProfileNameChanged);
            profiles1.TypeSelectionChanged += new ProfilesDPH.TypeSelectionChangedHandler(profiles1_TypeSelectionChanged);
            // 
            // panel9
            // 
            panel9.BackColor = Color.WhiteSmoke;
            panel9.Controls.Add(panel10);
            panel9.Controls.Add(panel17);
            panel9.Dock = DockStyle.Bottom;
            panel9.Location = new Point(0, 653);
            panel9.Name = "panel9";
            panel9.Padding = new Padding(10, 13, 10, 13);
            panel9.Size = new Size(782, 62);
            panel9.TabIndex = 5;
            // 
            // panel10
            // 
            panel10.Controls.Add(button1);
            panel10.Dock = DockStyle.Right;
            panel10.Location = new Point(564, 13);
            panel10.Name = "panel10";
            panel10.Padding = new Padding(0, 0, 10, 0);
            panel10.Size = new Size(130, 36);
            panel10.TabIndex = 1;
            // 
            // button1
            // 
            button1.Dock = DockStyle.Fill;
            button1.Location = new Point(0, 0);
            button1.Name = "button1";
            button1.Size = new Size(120, 36);
            button1.TabIndex = 1;
            button1.Text = "Uložit";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button2_Click);
            // 
            // panel17
            // 
            panel17.Controls.Add(button3);
            panel17.Dock = DockStyle.Right;
            panel17.Location = new Point(694, 13);
            panel17.Name = "panel17";
            panel17.Size = new Size(78, 36);
            panel17.TabIndex = 2;
            // 
            // button3
            // 
            button3.Dock = DockStyle.Fill;
            button3.Location = new Point(0, 0);
            button3.Name = "button3";
            button3.Size = new Size(78, 36);
            button3.TabIndex = 1;
            button3.Text = "Storno";
            button3.UseVisualStyleBackColor = true;
            button3.Click += new EventHandler(button5_Click);
            // 
            // panel4
            // 
            panel4.BackColor = Color.Gray;
            panel4.Dock = DockStyle.Top;
            panel4.Location = new Point(0, 130);
            panel4.Name = "panel4";
            panel4.Size = new Size(782, 1);
            panel4.TabIndex = 31;
            // 
            // panel8
            // 
            panel8.BackColor = SystemColors.Info;
            panel8.Controls.Add(activationKey161);
            panel8.Controls.Add(label4);
            panel8.Dock = DockStyle.Top;
            panel8.Location = new Point(0, 62);
            panel8.Name = "panel8";
            panel8.Size = new Size(782, 68);
            panel8.TabIndex = 31;
            // 
            // activationKey161
            // 
            activationKey161.BackColor = Color.Transparent;
            activationKey161.Dock = DockStyle.Fill;
            activationKey161.Location = new Point(0, 23);
            activationKey161.Margin = new Padding(4, 4, 4, 4);
            activationKey161.Name = "activationKey161";
            activationKey161.Size = new Size(782, 45);
            activationKey161.TabIndex = 0;
            activationKey161.VerifyKey += new ActivationKey16.VerifyKeyDelegate(activationKey161_VerifyKey);
            // 
            // label4
            // 
            label4.Dock = DockStyle.Top;
            label4.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            label4.Location = new Point(0, 0);
            label4.Name = "label4";
            label4.Padding = new Padding(10, 0, 0, 0);
            label4.Size = new Size(782, 23);
            label4.TabIndex = 0;
            label4.Text = "Aktivační klíč modulu:";
            label4.TextAlign = ContentAlignment.BottomLeft;
            // 
            // panel3
            // 
            panel3.BackgroundImage = Properties.Resources.DPH_background;
            panel3.BackgroundImageLayout = ImageLayout.Stretch;
            panel3.Controls.Add(panel12);
            panel3.Controls.Add(panel7);
            panel3.Dock = DockStyle.Top;
            panel3.Location = new Point(0, 0);
            panel3.Name = "panel3";
            panel3.Size = new Size(782, 62);
            panel3.TabIndex = 6;
            // 
            // panel12
            // 
            panel12.BackColor = Color.Transparent;
            panel12.Controls.Add(panel5);
            panel12.Controls.Add(label1);
            panel12.Dock = DockStyle.Fill;
            panel12.Location = new Point(62, 0);
            panel12.Name = "panel12";
            panel12.Size = new Size(720, 62);
            panel12.TabIndex = 1;
            // 
            // panel5
            // 
            panel5.BackColor = Color.Transparent;
            panel5.Controls.Add(label2);
            panel5.Dock = DockStyle.Top;
            panel5.ForeColor = Color.White;
            panel5.Location = new Point(0, 34);
            panel5.Name = "panel5";
            panel5.Size = new Size(720, 23);
            panel5.TabIndex = 2;
            // 
            // label2
            // 
            label2.Dock = DockStyle.Top;
            label2.Font = new Font("Arial", 11F, FontStyle.Bold);
            label2.ForeColor = Color.Black;
            label2.Location = new Point(0, 0);
            label2.Name = "label2";
            label2.Padding = new Padding(10, 0, 10, 0);
            label2.Size = new Size(720, 23);
            label2.TabIndex = 0;
            label2.Text = "Modul automatický import identifikátorů";
            // 
            // label1
            // 
            label1.BackColor = Color.Transparent;
            label1.Dock = DockStyle.Top;
            label1.Font = new Font("Arial", 13F, FontStyle.Bold);
            label1.ForeColor = Color.Black;
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Padding = new Padding(10, 10, 10, 0);
            label1.Size = new Size(720, 34);
            label1.TabIndex = 0;
            label1.Text = "Monitoring nespolehlivých plátců DPH";
            // 
            // panel7
            // 
            panel7.BackColor = Color.Transparent;
            panel7.Controls.Add(pictureBox1);
            panel7.Dock = DockStyle.Left;
            panel7.Location = new Point(0, 0);
            panel7.Name = "panel7";
            panel7.Padding = new Padding(5);
            panel7.Size = new Size(62, 62);
            panel7.TabIndex = 3;
            // 
            // pictureBox1
            // 
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.Image = Properties.Resources.icon_dph;
            pictureBox1.Location = new Point(5, 5);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(52, 52);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // DPHImport
            // 
            AutoScaleDimensions = new SizeF(8F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(782, 715);
            Controls.Add(panel2);
            Font = new Font("Arial", 9F);
            Icon = Properties.Resources.monitoring;
            MaximizeBox = false;
            MaximumSize = new Size(800, 760);
            MinimizeBox = false;
            MinimumSize = new Size(800, 760);
            Name = "DPHImport";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Monitoring nespolehlivých plátců DPH - Modul automatický import identifikátorů";
            FormClosing += new FormClosingEventHandler(MIRImportFile_FormClosing);
            panel2.ResumeLayout(false);
            panel13.ResumeLayout(false);
            panel13.PerformLayout();
            panel1.ResumeLayout(false);
            panel9.ResumeLayout(false);
            panel10.ResumeLayout(false);
            panel17.ResumeLayout(false);
            panel8.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel12.ResumeLayout(false);
            panel5.ResumeLayout(false);
            panel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }
    }
}
