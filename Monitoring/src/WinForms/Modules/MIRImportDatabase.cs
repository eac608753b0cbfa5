/*
 * Edits a list of database-import profiles, each one a row of adapter.Table. Every editor control
 * writes its value straight into the row at ProfileIndex. SettingDB_nacist copies a row back into
 * the controls while the loading flag is set, so those writes are held back during the fill. The
 * Profiles control's events add, copy, rename, delete and select rows, and the user and group
 * combo boxes are rebuilt from the local database, each with a trailing entry that opens an add
 * dialog. Saving checks every row, then calls adapter.Update. The changed and dontAsk flags decide
 * whether closing asks first, and licence state enables or disables the panels.
 */
using Common;
using Monitoring.Adapters;
using Monitoring.WinForms.MonitoredSubjectsForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using static Monitoring.Module;

namespace Monitoring.WinForms.Modules
{
    public class MIRImportDatabase : Form
    {
        /// <summary>
        /// Holds the profile rows in adapter.Table. Row order must match the order of profiles in
        /// profiles1, because selection, rename and delete all pass a profile index that is used
        /// directly as a row index.
        /// </summary>
        MIRModuleImportDatabaseProfilesAdapter adapter;
        public Panel panel2;
        /// <summary>
        /// Holds the profile editor. It is disabled whenever there is no profile to edit or no
        /// licence, and hidden while a new profile is being named.
        /// </summary>
        private Panel panel13;
        /// <summary>
        /// Holds the profile list. It is disabled when the module has no licence.
        /// </summary>
        private Panel panel1;
        private ActivationKey16 activationKey161;
        private Profiles profiles1;
        private ImportDatabaseGUI importDatabaseGUI1;
        private Panel panel3;
        private Panel panel12;
        private Panel panel5;
        private Label label2;
        private Label label1;
        private Panel panel7;
        private PictureBox pictureBox1;
        private Panel panel8;
        private Label label4;
        private Panel panel4;
        private Panel panel9;
        private Button button1;
        private Panel panel10;
        private Button button3;
        private Panel panel14;
        private Panel panel6;
        private Panel panel15;
        private Panel panel16;
        /// <summary>
        /// The save and cancel buttons set this just before Close, so FormClosing skips its own
        /// prompt and the user is not asked twice.
        /// </summary>
        private bool dontAsk = false;
        /// <summary>
        /// Set by the rename, add, copy and delete handlers and by the two checkbox handlers.
        /// FormClosing asks for confirmation only when this is true.
        /// </summary>
        private bool changed = false;
        /// <summary>
        /// While true, the change handlers skip writing into the current row. This lets
        /// SettingDB_nacist, Clear_Form and profile deletion change the controls without copying
        /// those values back into a profile.
        /// </summary>
        private bool loading = false;
        /// <summary>
        /// One flag for the whole form, toggled by UnlockSetting. SettingDB_nacist does not reset
        /// it.
        /// </summary>
        private bool unlock = false;

        /// <summary>
        /// Database ID of the selected group, taken from Groups at the selected combo index.
        /// </summary>
        public int GroupID = 0;
        /// <summary>
        /// Database ID of the selected user. reloadGroups filters SKUPINY by this value, so it must
        /// be set before groups are reloaded. It is forced to 1 when there is no account system.
        /// </summary>
        public int UserID = 0;

        /// <summary>
        /// Groups and Users mirror their combo boxes row for row, so row index equals item index.
        /// The ID primary key lets Rows.Find turn a stored ID back into a row and then an index.
        /// </summary>
        public DataTable Groups = null;
        public DataTable Users = null;

        /// <summary>
        /// IDGroup and IDUser are combo indexes, not database IDs. They record the last selection
        /// made in the group and user boxes.
        /// </summary>
        int IDGroup = -1;
        int IDUser = -1;
        /// <summary>
        /// Index into adapter.Table.Rows. It stays -1 until the first selection event, and
        /// CurrentProfileRow throws while it is -1.
        /// </summary>
        int ProfileIndex = -1;

        private IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because Inicialize reads and wires controls that it
        /// creates.
        /// </summary>
        public MIRImportDatabase()
        {
            InitializeComponent();
            Inicialize();
        }

        /// <summary>
        /// Uses the DataRowCollection indexer, which throws IndexOutOfRangeException when
        /// ProfileIndex is -1 or past the last row. Every handler that writes through it depends on
        /// a profile being selected.
        /// </summary>
        DataRow CurrentProfileRow
        {
            get
            {
                return adapter.Table.Rows[ProfileIndex];
            }
        }

        /// <summary>
        /// First adjusts which fields are visible for the account mode and app type. Then it wires
        /// the editor handlers, creates the adapter, applies the licence, lists one profile per
        /// loaded row in table order, selects the first profile, and enables the editor only if at
        /// least one profile exists.
        /// </summary>
        private void Inicialize()
        {
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
            {
                importDatabaseGUI1.comboBox3.Visible = false;
                importDatabaseGUI1.label6.Visible = false;
            }
            if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
            {
                importDatabaseGUI1.label14.Visible = true;
                importDatabaseGUI1.label15.Visible = true;
                importDatabaseGUI1.label16.Visible = true;
                importDatabaseGUI1.label17.Visible = true;
                importDatabaseGUI1.textBox5.Visible = true;
                importDatabaseGUI1.textBox12.Visible = true;
                importDatabaseGUI1.textBox13.Visible = true;
                importDatabaseGUI1.textBox14.Visible = true;
            }

            importDatabaseGUI1.button1.Click += ChangePassword;
            importDatabaseGUI1.button2.Click += UnlockSetting;
            importDatabaseGUI1.button3.Click += CheckConnection;
            importDatabaseGUI1.textBox1.TextChanged += importTextBox1_TextChanged;
            importDatabaseGUI1.textBox2.TextChanged += importTextBox2_TextChanged;
            importDatabaseGUI1.textBox3.TextChanged += importTextBox3_TextChanged;
            importDatabaseGUI1.textBox4.TextChanged += importTextBox4_TextChanged;
            importDatabaseGUI1.textBox6.TextChanged += importTextBox6_TextChanged;
            importDatabaseGUI1.textBox7.TextChanged += importTextBox7_TextChanged;
            importDatabaseGUI1.textBox8.TextChanged += importTextBox8_TextChanged;
            importDatabaseGUI1.textBox9.TextChanged += importTextBox9_TextChanged;
            importDatabaseGUI1.textBox10.TextChanged += importTextBox10_TextChanged;
            importDatabaseGUI1.textBox11.TextChanged += importTextBox11_TextChanged;
            importDatabaseGUI1.textBox5.TextChanged += importTextBox5_TextChanged;
            importDatabaseGUI1.textBox12.TextChanged += importTextBox12_TextChanged;
            importDatabaseGUI1.textBox13.TextChanged += importTextBox13_TextChanged;
            importDatabaseGUI1.textBox14.TextChanged += importTextBox14_TextChanged;
            importDatabaseGUI1.richTextBox1.TextChanged += importRichTextBox1_TextChanged;
            importDatabaseGUI1.richTextBox2.TextChanged += importRichTextBox2_TextChanged;
            importDatabaseGUI1.richTextBox3.TextChanged += importRichTextBox3_TextChanged;
            importDatabaseGUI1.comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            importDatabaseGUI1.comboBox2.SelectedIndexChanged += comboBox2_SelectedIndexChanged;
            importDatabaseGUI1.comboBox3.SelectedIndexChanged += comboBox3_SelectedIndexChanged;
            importDatabaseGUI1.comboBox4.SelectedIndexChanged += comboBox4_SelectedIndexChanged;
            // Any change in any notes box re-serialises all the boxes, in notesBoxes order, into
            // one JSON list in DALSI_POZNAMKY. For example, boxes holding "a", "" and "c" store a
            // three-element list, and position i is later read back into box i.
            foreach (TextBox T in importDatabaseGUI1.notesBoxes)
            {
                T.TextChanged += (sender, e) =>
                {
                    if (loading) return;

                    List<string> l = new List<string>();
                    foreach (TextBox P in importDatabaseGUI1.notesBoxes)
                    {
                        l.Add(P.Text);
                    }
                    CurrentProfileRow["DALSI_POZNAMKY"] = JsonHelper.JsonSerializer(l);
                };
            }

            // Created after the handlers are wired and before the profile names are read from its
            // table.
            adapter = new MIRModuleImportDatabaseProfilesAdapter();

            // Without a licence, both the profile list and the editor are disabled, although the
            // profiles are still listed below.
            if (Licences.MirModuleImportDatabase)
            {
                activationKey161.FillKEY(Licences.MirModuleImportDatabaseKey);
                profiles1.SetMaxmimumProfiles(Licences.MirModuleImportDatabaseMaximumProfiles);
            }
            else
            {
                panel1.Enabled = false;
                panel13.Enabled = false;
            }

            // Keeps the activation key, the profile limit and the panel state in line with licence
            // changes that happen while the form is open.
            Licences.MirModuleImportDatabaseChanged += Licences_MirModuleImportDatabaseChanged;

            // Adds the names in table row order, which sets up the shared index invariant between
            // profiles1 and adapter.Table.
            foreach (DataRow r in adapter.Table.Rows)
            {
                profiles1.AddProfile(r["NAZEV"].ToString());
            }
            profiles1.SelectFirstProfile();

            if (profiles1.ProfilesCount == 0)
            {
                panel13.Enabled = false;
            }
            else
            {
                panel13.Enabled = true;
            }
        }

        /// <summary>
        /// Reads the current Licences state rather than the values passed in. It refreshes the key
        /// and the profile limit, and enables panel1 only when the module is licensed.
        /// </summary>
        private void Licences_MirModuleImportDatabaseChanged(bool active, int maximumProfiles)
        {
            if (Licences.MirModuleImportDatabase)
            {
                activationKey161.FillKEY(Licences.MirModuleImportDatabaseKey);
                profiles1.SetMaxmimumProfiles(Licences.MirModuleImportDatabaseMaximumProfiles);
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
        /// Rebuilds comboBox3 and Users together from UZIVATELE sorted by NAZEV, then appends a
        /// trailing entry that opens the add-user dialog. Setting SelectedIndex here raises
        /// comboBox3_SelectedIndexChanged, which sets UserID and reloads the groups. A database
        /// failure only shows the error message and leaves the box cleared.
        /// </summary>
        private void reloadUsers(int IDGroup, int IDUser)
        {
            importDatabaseGUI1.comboBox3.Items.Clear();

            DatabaseResult R = MdbClient.Execute("SELECT ID, NAZEV FROM UZIVATELE ORDER BY NAZEV", Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
            if (R.State == DatabaseResult.StateEnum.Success)
            {
                using (DataTable dtU = (DataTable)R.Result)
                {
                    Users = new DataTable();
                    Users.Columns.Add("ID", typeof(int));
                    Users.Columns.Add("NAZEV", typeof(string));
                    Users.PrimaryKey = new DataColumn[] { Users.Columns["ID"] };

                    foreach (DataRow r in dtU.Rows)
                    {
                        importDatabaseGUI1.comboBox3.Items.Add(r["NAZEV"].ToString());
                        DataRow vr = Users.NewRow();
                        vr["ID"] = r["ID"];
                        vr["NAZEV"] = r["NAZEV"];
                        Users.Rows.Add(vr);
                    }
                    importDatabaseGUI1.comboBox3.Items.Add("Přidat uživatele");

                    // Keeps the requested index when there are users and IDUser is not negative.
                    // For example, with three users there are four items, so IDUser 1 selects the
                    // second user and takes its ID.
                    if (dtU.Rows.Count > 0 && IDUser < importDatabaseGUI1.comboBox3.Items.Count && IDUser > -1)
                    {
                        importDatabaseGUI1.comboBox2.Enabled = true;
                        importDatabaseGUI1.comboBox3.SelectedIndex = IDUser;
                        UserID = Convert.ToInt32(Users.Rows[IDUser]["ID"]);
                    }
                    else
                    {
                        // With an account system and no users, group selection stays disabled,
                        // because groups are filtered by user.
                        if (dtU.Rows.Count <= 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                            importDatabaseGUI1.comboBox2.Enabled = false;
                        else importDatabaseGUI1.comboBox2.Enabled = true;
                        // Falls back to the last real user. For example, three users give four
                        // items and index 2. With no users there is one item, so the index is -1
                        // and nothing is selected.
                        importDatabaseGUI1.comboBox3.SelectedIndex = importDatabaseGUI1.comboBox3.Items.Count - 2;
                    }
                }
            }
            else
            {
                MessageBox.Show(R.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds comboBox2 and Groups from SKUPINY, filtered by the current UserID when the
        /// account system is on. A trailing add-group entry is appended in the same way as for
        /// users, and the same fallback chooses the last real group or -1 when the list is empty.
        /// </summary>
        private void reloadGroups(int IDGroup, int IDUser)
        {
            importDatabaseGUI1.comboBox2.Items.Clear();
            DatabaseResult R = null;
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                R = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINY WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", UserID), Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
            else R = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINY ORDER BY NAZEV"), Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
            if (R.State == DatabaseResult.StateEnum.Success)
            {
                using (DataTable dtS = (DataTable)R.Result)
                {
                    Groups = new DataTable();
                    Groups.Columns.Add("ID", typeof(int));
                    Groups.Columns.Add("NAZEV", typeof(string));
                    Groups.PrimaryKey = new DataColumn[] { Groups.Columns["ID"] };
                    foreach (DataRow r in dtS.Rows)
                    {
                        importDatabaseGUI1.comboBox2.Items.Add(r["NAZEV"].ToString());
                        DataRow vr = Groups.NewRow();
                        vr["ID"] = r["ID"];
                        vr["NAZEV"] = r["NAZEV"];
                        Groups.Rows.Add(vr);
                    }

                    importDatabaseGUI1.comboBox2.Items.Add("Přidat novou skupinu");
                    if (dtS.Rows.Count > 0 && IDGroup < importDatabaseGUI1.comboBox2.Items.Count && IDGroup > -1)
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
            else
            {
                MessageBox.Show(R.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Wired to the save button. CheckNeededColumns returns false only when it found problems
        /// and the user declined to save anyway; in that case nothing is written and the form stays
        /// open.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // Set only once the save goes ahead, so a declined save followed by a later close by
            // other means still asks.
            if (CheckNeededColumns())
            {
                dontAsk = true;
                // Writes the whole table back through the adapter before Close, so FormClosing
                // already sees dontAsk set.
                adapter.Update();
                Close();
            }
        }

        /// <summary>
        /// Wired to the cancel button. It always asks, even when nothing changed. Because Update is
        /// never called on this path, edits made to the in-memory rows are not written.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            dontAsk = true;
            Close();
        }

        /// <summary>
        /// Handles every other way of closing, such as the title bar. It prompts only when neither
        /// button has already handled the close and changed is set. Answering No cancels the close.
        /// </summary>
        private void MIRImportDatabase_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (dontAsk == false)
            {
                if (changed == true)
                {
                    if (MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// ProfileIndex must be assigned before SettingDB_nacist, because CurrentProfileRow reads
        /// it.
        /// </summary>
        private void profiles1_ProfileSelectionChanged(int profileIndex)
        {
            ProfileIndex = profileIndex;
            SettingDB_nacist();
        }

        /// <summary>
        /// Uses the profile index directly as a row index, which relies on the shared ordering.
        /// </summary>
        private void profiles1_ProfileNameChanged(int profileIndex, string name)
        {
            changed = true;
            this.adapter.Table.Rows[profileIndex]["NAZEV"] = name;
        }

        /// <summary>
        /// Stores 1 or 0 in the row. This handler does not check loading, so when SettingDB_nacist
        /// changes Checked it also runs here and sets changed.
        /// </summary>
        private void RemoveNotImportedSubjects_CheckedChanged(object sender, EventArgs e)
        {
            changed = true;
            CurrentProfileRow["SMAZ_NEIMPORTOVANE"] = importDatabaseGUI1.removeNotImportedSubjects.Checked ? 1 : 0;
        }

        private void RemoveNotImportedSubjectsAlsoResults_CheckedChanged(object sender, EventArgs e)
        {
            changed = true;
            CurrentProfileRow["SMAZ_NEIMPORTOVANE_VYSLEDKY"] = importDatabaseGUI1.removeNotImportedSubjectsAlsoResults.Checked ? 1 : 0;
        }

        /// <summary>
        /// Appends a row with the ID GetMaxID + 1, the given name, a fixed default PW and SKUPINA
        /// -1. CheckNeededColumns reports that SKUPINA value as a missing group until one is
        /// chosen. This also shows the editor again after ProfileStartAdded hid it.
        /// </summary>
        private void profiles1_ProfileAdded(string name)
        {
            this.panel13.Show();
            changed = true;
            this.panel13.Enabled = true;
            int maxID = adapter.GetMaxID + 1;
            adapter.Table.Rows.Add();
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["ID"] = maxID;
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["NAZEV"] = name;
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["PW"] = "Admin";
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["SKUPINA"] = -1;
        }

        /// <summary>
        /// Copies every column of the currently selected row, then overrides ID, NAZEV and PW.
        /// Connection, query and group settings therefore carry over to the copy. This needs a
        /// selected profile; with ProfileIndex at -1, CurrentProfileRow throws.
        /// </summary>
        private void profiles1_ProfileAddedCopy(string name)
        {
            changed = true;
            this.panel13.Enabled = true;
            int maxID = adapter.GetMaxID + 1;
            DataRow Copy = adapter.Table.NewRow();
            foreach (DataColumn cl in adapter.Table.Columns)
            {
                Copy[cl.ColumnName] = CurrentProfileRow[cl.ColumnName];
            }
            Copy["ID"] = maxID;
            Copy["NAZEV"] = name;
            Copy["PW"] = "Admin";
            adapter.Table.Rows.Add(Copy);
        }

        /// <summary>
        /// Sets loading so that Clear_Form's empty values are not written into any row. When the
        /// last profile is removed, the editor is cleared and disabled.
        /// </summary>
        private void profiles1_ProfileDeleted(int profileIndex)
        {
            loading = true;
            changed = true;
            adapter.Delete(profileIndex);
            if (profiles1.ProfilesCount == 0)
            {
                Clear_Form();
                panel13.Enabled = false;
            }
            loading = false;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<Pending>")]
        private void SettingDB_nacist()
        {
            loading = true;
            Clear_Form();
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem) UserID = 1;
            reloadUsers(IDGroup, -1);
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
            {
                if (CurrentProfileRow["UZIVATEL"] != DBNull.Value)
                {
                    // Rows.Find returns null for an unknown ID and IndexOf(null) gives -1, so this
                    // test passes. The null check below then clears the selection to -1.
                    if (Users.Rows.IndexOf(Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"]))) < importDatabaseGUI1.comboBox3.Items.Count)
                    {
                        if (Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"])) != null)
                        {
                            importDatabaseGUI1.comboBox3.SelectedIndex = Users.Rows.IndexOf(Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"])));
                        }
                        else
                        {
                            importDatabaseGUI1.comboBox3.SelectedIndex = -1;
                        }
                    }
                }
            }

            // PRIPOJENI_TYP_SPOJENI is a zero-based combo index. A missing value becomes 0 and is
            // written straight into the row, because loading blocks only the handlers. An index
            // past the item count keeps the 0 set by Clear_Form.
            if (CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] == DBNull.Value)
            {
                importDatabaseGUI1.comboBox4.SelectedIndex = 0;
                CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] = 0;
            }
            else if (double.TryParse(CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"].ToString(), out double a))
            {
                if (importDatabaseGUI1.comboBox4.Items.Count > (int)a)
                {
                    importDatabaseGUI1.comboBox4.SelectedIndex = (int)a;
                }
            }

            // PRIPOJENI_TYP_SERVERU is stored one-based. A stored 2 selects index 1, and
            // comboBox1_SelectedIndexChanged writes SelectedIndex + 1 back. A missing value, or
            // one above the item count, resets the row to 1 and selects the first item.
            if (CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] == DBNull.Value)
            {
                importDatabaseGUI1.comboBox1.SelectedIndex = 0;
                CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = 1;
            }
            else if (double.TryParse(CurrentProfileRow["PRIPOJENI_TYP_SERVERU"].ToString(), out double b))
            {
                if (importDatabaseGUI1.comboBox1.Items.Count >= (int)b)
                {
                    importDatabaseGUI1.comboBox1.SelectedIndex = (int)b - 1;
                }
                else
                {
                    importDatabaseGUI1.comboBox1.SelectedIndex = 0;
                    CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = 1;
                }
            }

            // Maps the stored group ID to its index in the Groups list just built for the selected
            // user. An unmatched ID, such as the -1 given to a new profile, leaves no group
            // selected.
            if (double.TryParse(CurrentProfileRow["SKUPINA"].ToString(), out double zb))
            {
                if (Groups.Rows.IndexOf(Groups.Rows.Find((int)zb)) < importDatabaseGUI1.comboBox2.Items.Count)
                {
                    DataRow dr = Groups.Rows.Find((int)zb);
                    if (dr != null)
                    {
                        importDatabaseGUI1.comboBox2.SelectedIndex = Groups.Rows.IndexOf(dr);
                    }
                    else
                    {
                        importDatabaseGUI1.comboBox2.SelectedIndex = -1;
                    }
                }
            }

            // Empty values are skipped, since Clear_Form has already emptied every field.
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

            if (!CurrentProfileRow["DOTAZ_SLOUPEC_RC"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox5.Text = CurrentProfileRow["DOTAZ_SLOUPEC_RC"].ToString();
            }

            if (!CurrentProfileRow["DOTAZ_SLOUPEC_PRIJMENI"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox12.Text = CurrentProfileRow["DOTAZ_SLOUPEC_PRIJMENI"].ToString();
            }

            if (!CurrentProfileRow["DOTAZ_SLOUPEC_JMENO"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox13.Text = CurrentProfileRow["DOTAZ_SLOUPEC_JMENO"].ToString();
            }

            if (!CurrentProfileRow["DOTAZ_SLOUPEC_DATUMNAROZENI"].ToString().Equals(""))
            {
                importDatabaseGUI1.textBox14.Text = CurrentProfileRow["DOTAZ_SLOUPEC_DATUMNAROZENI"].ToString();
            }

            if (!CurrentProfileRow["DOTAZ_VLASTNI"].ToString().Equals(""))
            {
                importDatabaseGUI1.richTextBox2.Text = CurrentProfileRow["DOTAZ_VLASTNI"].ToString();
            }

            if (!CurrentProfileRow["SQL_TRANSACTION"].ToString().Equals(""))
            {
                importDatabaseGUI1.richTextBox3.Text = CurrentProfileRow["SQL_TRANSACTION"].ToString();
            }

            // Entries beyond the number of notes boxes are dropped. If the list is shorter, the
            // remaining boxes stay empty from Clear_Form.
            if (!CurrentProfileRow["DALSI_POZNAMKY"].ToString().Equals(""))
            {
                List<string> l = JsonHelper.JsonDeserialize<List<string>>(CurrentProfileRow["DALSI_POZNAMKY"].ToString());

                for (int i = 0; i < l.Count; i++)
                {
                    if (i < importDatabaseGUI1.notesBoxes.Count)
                    {
                        importDatabaseGUI1.notesBoxes[i].Text = l[i];
                    }
                }
            }

            // Null, DBNull and any value other than 1 all leave the box unchecked.
            importDatabaseGUI1.removeNotImportedSubjects.Checked = CurrentProfileRow["SMAZ_NEIMPORTOVANE"] != null && CurrentProfileRow["SMAZ_NEIMPORTOVANE"] != DBNull.Value && Convert.ToInt32(CurrentProfileRow["SMAZ_NEIMPORTOVANE"]) == 1;
            importDatabaseGUI1.removeNotImportedSubjectsAlsoResults.Checked = CurrentProfileRow["SMAZ_NEIMPORTOVANE_VYSLEDKY"] != null && CurrentProfileRow["SMAZ_NEIMPORTOVANE_VYSLEDKY"] != DBNull.Value && Convert.ToInt32(CurrentProfileRow["SMAZ_NEIMPORTOVANE_VYSLEDKY"]) == 1;

            loading = false;
        }

        /// <summary>
        /// Empties the editor and clears comboBox2's items so the group list is rebuilt later. Both
        /// callers set loading first, so the change handlers that check it do not store these empty
        /// values in a profile.
        /// </summary>
        private void Clear_Form()
        {
            importDatabaseGUI1.textBox1.Text = "";
            importDatabaseGUI1.textBox2.Text = "";
            importDatabaseGUI1.textBox3.Text = "";
            importDatabaseGUI1.textBox4.Text = "";
            importDatabaseGUI1.richTextBox1.Text = "";

            importDatabaseGUI1.textBox6.Text = "";
            importDatabaseGUI1.textBox7.Text = "";
            importDatabaseGUI1.textBox8.Text = "";
            importDatabaseGUI1.textBox9.Text = "";
            importDatabaseGUI1.textBox10.Text = "";
            importDatabaseGUI1.textBox11.Text = "";
            importDatabaseGUI1.textBox5.Text = "";
            importDatabaseGUI1.textBox12.Text = "";
            importDatabaseGUI1.textBox13.Text = "";
            importDatabaseGUI1.textBox14.Text = "";
            importDatabaseGUI1.comboBox4.SelectedIndex = 0;
            importDatabaseGUI1.comboBox1.SelectedIndex = -1;
            importDatabaseGUI1.comboBox2.Items.Clear();
            importDatabaseGUI1.comboBox2.SelectedIndex = -1;

            importDatabaseGUI1.richTextBox2.Text = "";
            importDatabaseGUI1.richTextBox3.Text = "";

            foreach (TextBox t in importDatabaseGUI1.notesBoxes) t.Text = "";
        }

        /// <summary>
        /// Each of these handlers copies one control into one column of the current row and does
        /// nothing while loading. Control numbers do not follow column order; for example, textBox2
        /// maps to PRIPOJENI_UZIV_JMENO and textBox3 maps to PRIPOJENI_DATABAZE.
        /// </summary>
        private void importTextBox1_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["PRIPOJENI_ADRESA"] = importDatabaseGUI1.textBox1.Text;
        }

        private void importTextBox2_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["PRIPOJENI_UZIV_JMENO"] = importDatabaseGUI1.textBox2.Text;
        }

        private void importTextBox3_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["PRIPOJENI_DATABAZE"] = importDatabaseGUI1.textBox3.Text;
        }

        private void importTextBox4_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["PRIPOJENI_HESLO"] = importDatabaseGUI1.textBox4.Text;
        }

        /// <summary>
        /// textBox5 and textBox12 to textBox14 are shown only in the FullDataExtended app type, but
        /// their handlers are wired in every mode.
        /// </summary>
        private void importTextBox5_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_SLOUPEC_RC"] = importDatabaseGUI1.textBox5.Text;
        }

        private void importTextBox6_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_TABULKA"] = importDatabaseGUI1.textBox6.Text;
        }

        private void importTextBox7_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"] = importDatabaseGUI1.textBox7.Text;
        }

        private void importTextBox8_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_SLOUPEC_IC"] = importDatabaseGUI1.textBox8.Text;
        }

        private void importTextBox9_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"] = importDatabaseGUI1.textBox9.Text;
        }

        private void importTextBox10_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"] = importDatabaseGUI1.textBox10.Text;
        }

        private void importTextBox11_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"] = importDatabaseGUI1.textBox11.Text;
        }

        private void importTextBox12_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_SLOUPEC_PRIJMENI"] = importDatabaseGUI1.textBox12.Text;
        }

        private void importTextBox13_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_SLOUPEC_JMENO"] = importDatabaseGUI1.textBox13.Text;
        }

        private void importTextBox14_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_SLOUPEC_DATUMNAROZENI"] = importDatabaseGUI1.textBox14.Text;
        }

        /// <summary>
        /// CheckConnection uses PRIPOJENI_VLASTNI as the full connection string when the connection
        /// type is 2.
        /// </summary>
        private void importRichTextBox1_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["PRIPOJENI_VLASTNI"] = importDatabaseGUI1.richTextBox1.Text;
        }

        private void importRichTextBox2_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["DOTAZ_VLASTNI"] = importDatabaseGUI1.richTextBox2.Text;
        }

        /// <summary>
        /// A non-empty SQL_TRANSACTION makes CheckConnection run an extra command inside a
        /// transaction before its test query.
        /// </summary>
        private void importRichTextBox3_TextChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["SQL_TRANSACTION"] = importDatabaseGUI1.richTextBox3.Text;
        }

        /// <summary>
        /// Stores the index plus one, so with three items, choosing index 2 stores 3. The enabling
        /// of groupBox1 runs even during loading, so it always follows the displayed choice. The
        /// last item disables groupBox1.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading)
                CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = importDatabaseGUI1.comboBox1.SelectedIndex + 1;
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
        /// Choosing the trailing entry opens the group dialog, then reloadGroups selects the last
        /// real group in NAZEV order, or none. That reload re-enters this handler. Afterwards, any
        /// selected index is turned into a Groups ID, and the ID is stored as SKUPINA unless
        /// loading.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (importDatabaseGUI1.comboBox2.SelectedIndex == importDatabaseGUI1.comboBox2.Items.Count - 1)
            {
                MonitoredGroups mg = null;
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                    UserID = 1;
                    mg = (new MonitoredGroups(ModuleType.IR, UserID));
                }
                else mg = (new MonitoredGroups(ModuleType.IR, UserID));
                mg.ShowDialog(this);
                reloadGroups(-1, IDUser);
            }
            if (importDatabaseGUI1.comboBox2.SelectedIndex >= 0)
            {
                GroupID = Convert.ToInt32(Groups.Rows[importDatabaseGUI1.comboBox2.SelectedIndex]["ID"]);
                IDGroup = importDatabaseGUI1.comboBox2.SelectedIndex;
                if (!loading) CurrentProfileRow["SKUPINA"] = Groups.Rows[importDatabaseGUI1.comboBox2.SelectedIndex]["ID"];
            }
        }

        /// <summary>
        /// Choosing the trailing entry opens the user dialog and reloads the users. Any real
        /// selection sets UserID and is stored as UZIVATEL unless loading. The groups are then
        /// reloaded every time, so the group list always belongs to the current user.
        /// </summary>
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (importDatabaseGUI1.comboBox3.SelectedIndex == importDatabaseGUI1.comboBox3.Items.Count - 1)
            {
                MonitoredUsers mu = null;
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                    mu = (new MonitoredUsers(ModuleType.IR));
                }
                else mu = (new MonitoredUsers(ModuleType.IR));
                mu.ShowDialog(this);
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

        /// <summary>
        /// Stores the zero-based index that CheckConnection switches on: 0 for OLE DB, 1 for ODBC
        /// and 2 for SqlClient.
        /// </summary>
        private void comboBox4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loading) return;
            CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] = importDatabaseGUI1.comboBox4.SelectedIndex;
        }

        /// <summary>
        /// Checks the password against the current profile's PW. Only a DialogResult.Yes from the
        /// checker enables the settings tabs and shows the change-password button and richTextBox1.
        /// A second click locks them again without asking.
        /// </summary>
        private void UnlockSetting(object sender, EventArgs e)
        {
            if (unlock == false)
            {
                PasswordChecker frm = new PasswordChecker(CurrentProfileRow["PW"].ToString());
                if (frm.ShowDialog(this) == DialogResult.Yes)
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
                importDatabaseGUI1.button1.Visible = false;
                importDatabaseGUI1.richTextBox1.Visible = false;
                importDatabaseGUI1.button2.Text = "Odemknout";
                unlock = false;
            }
        }

        /// <summary>
        /// The new password replaces PW in the current row only. It is written to storage only when
        /// the form is saved.
        /// </summary>
        private void ChangePassword(object sender, EventArgs e)
        {
            PasswordChange frm = new PasswordChange(CurrentProfileRow["PW"].ToString());
            if (frm.ShowDialog(this) == DialogResult.Yes)
            {
                CurrentProfileRow["PW"] = frm.NewPassword;
            }
        }

        /// <summary>
        /// Tests the current row's settings as they are edited, including unsaved values. The outer
        /// catch reports a failure to build or open the connection. The inner catch reports a
        /// connection that opened but whose commands failed.
        /// </summary>
        private void CheckConnection(object sender, EventArgs e)
        {
            try
            {
                IDbConnection con = null;
                IDbCommand cmd = null;
                // A DBNull type makes Convert.ToInt32 throw, and any value outside 0 to 2 leaves
                // con null. Either way the outer catch reports the failure.
                switch (Convert.ToInt32(CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"]))
                {
                    case 0:
                        con = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), CurrentProfileRow);
                        cmd = new OleDbCommand();
                        break;
                    case 1:
                        con = ConnectToDatabase.createConnectionOdbc(new System.Data.Odbc.OdbcConnection(), CurrentProfileRow);
                        cmd = new System.Data.Odbc.OdbcCommand();
                        break;
                    case 2:
                        con = new System.Data.SqlClient.SqlConnection(CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString());
                        cmd = new System.Data.SqlClient.SqlCommand();
                        break;
                }
                con.Open();
                try
                {
                    cmd.Connection = con;
                    cmd.Transaction = null;
                    if (CurrentProfileRow["SQL_TRANSACTION"].ToString().Length > 0)
                    {
                        IDbTransaction tr = con.BeginTransaction();
                        // The last argument to createCommand is true only for the FullDataExtended
                        // app type.
                        cmd.CommandText = ConnectToDatabase.createCommand(CurrentProfileRow, false, AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended);
                        cmd.Transaction = tr;
                        cmd.ExecuteNonQuery();
                        tr.Commit();
                    }
                    cmd.CommandText = ConnectToDatabase.createCommand(CurrentProfileRow, false, AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended);
                    cmd.ExecuteScalar();
                    con.Close();
                    MessageBox.Show("Úspěšně připojeno k databázi.", "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ep)
                {
                    MessageBox.Show(string.Format("Spojení navázáno, ale nepodařilo se provést dotaz na databázi. {0}", ep.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(string.Format("Spojení nebylo navázáno. {0}", exp.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<Pending>")]
        private bool CheckNeededColumns()
        {
            string message = "";

            foreach (DataRow r in adapter.Table.Rows)
            {
                string m = "";

                if (r["DOTAZ_VLASTNI"].ToString().Equals(""))
                {
                    if (r["DOTAZ_TABULKA"].ToString().Length == 0)
                    {
                        m += "- Nebyl zadán název tabulky.\n";
                    }
                    if (r["DOTAZ_SLOUPEC_IC"].ToString().Length == 0)
                    {
                        m += "- Nebyl zadán sloupec IČ.\n";
                    }
                }

                if (r["SKUPINA"].ToString().Equals("-1") || r["SKUPINA"].ToString().Equals(""))
                {
                    m += "- Nebyl zadán název Skupiny pro import.\n";
                }

                // Problems are grouped under each profile's NAZEV, and only rows with at least one
                // problem appear.
                if (m.Length > 0) message += ("Profil: " + r["NAZEV"].ToString() + "\n" + m + "\n");
            }
            // Returns true when there are no problems. When there are, the user's Yes saves anyway
            // and No returns false.
            if (message.Length > 0)
            {
                if (MessageBox.Show("Opravdu chcete uložit správu modulů?\n\nByly nalezeny následující chyby:\n\n" + message, "Monitoring obchodních partnerů - Nesprávně nastavené profily", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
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

        /// <summary>
        /// Keys without the MSQL prefix are refused locally. Otherwise the key, the registered user
        /// name and the stored password are posted to the verification web service. On success the
        /// licences are downloaded again. On failure the verification code in the reply XML picks
        /// the message; an unlisted code shows an empty message.
        /// </summary>
        private void activationKey161_VerifyKey(string KEY)
        {
            if (KEY.StartsWith("MSQL"))
            {
                Common.XmlWebServiceMessage xwsm = new Common.XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "/licver.asmx/VerifyMirModuleKey", string.Format("KEY={0}&USERNAME={1}&HASH={2}", KEY, Registration.UserName, Registration.PassWord), false));
                if (xwsm.State == Common.XmlWebServiceMessage.StateEnum.Success)
                {
                    Registration.DownloadLicences(true);
                    MessageBox.Show("aktivační klíč byl úspěšně aktivován.", "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    System.Xml.XmlDocument Result = new System.Xml.XmlDocument();
                    Result.XmlResolver = null;
                    Result.LoadXml(xwsm.Message);
                    string Message = "";
                    switch (Result.SelectSingleNode("/results/verification").InnerText)
                    {
                        case "NoLongerValid":
                            Message = "Platnost aktivačního klíče již vypršela. Kontaktujte prosím společnost syleLin.";
                            break;
                        case "Blocked":
                            Message = "Aktivační klíč byl zablokován, nelze použít.";
                            break;
                        case "NotVerified":
                            Message = "Chyba serveru. Aktivační klíč nelze ověřit.";
                            break;
                        case "NotKeyOfMir":
                            Message = "Aktivační klíč není klíčem aplikace Monitoring.";
                            break;
                        case "ServerError":
                            Message = "Na serveru se vyskytly potíže. Opakujte prosím akci nebo konatktujte společnost syleLin.";
                            break;
                        case "UserNotFound":
                            Message = "Registrovaný uživatel nebyl nalezen.";
                            break;
                        case "OtherLicenceKeyAlreadyUsed":
                            Message = "K vámi zaregistrovanému účtu byl již licenční klíč použit. Kontaktujte prosím společnost syleLin.";
                            break;
                        case "KeyOfAnotherUser":
                            Message = "Zadaný klíč byl přiřazen k jinému účtu, Nelze použít. Pro více informací kontaktujte společnost syleLin.";
                            break;
                    }
                    MessageBox.Show(this, Message, "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else MessageBox.Show(this, "aktivační klíč není aktivačním klíčem pro tento modul", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Wired in InitializeComponent but empty; all setup happens in the constructor.
        /// </summary>
        private void MIRImportDatabase_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Hides the editor while a new profile name is being entered. profiles1_ProfileAdded shows
        /// it again.
        /// </summary>
        private void profiles1_ProfileStartAdded()
        {
            this.panel13.Hide();
        }

        /// <summary>
        /// Disposes the designer container when there is one, then the base form, which disposes
        /// its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the docked layout. Docking is applied from the last-added control to the first,
        /// so panel3, added last, takes the top edge, followed by panel8, panel16 and panel1.
        /// panel4 and panel14 sit at the bottom, and panel13 fills the rest. The one-pixel gray
        /// panels act as separator lines. This method also wires the profile, checkbox, button,
        /// FormClosing and Load events, and fixes the window at 800 by 700.
        /// </summary>
        private void InitializeComponent()
        {
            panel2 = new Panel();
            panel14 = new Panel();
            panel6 = new Panel();
            panel13 = new Panel();
            importDatabaseGUI1 = new ImportDatabaseGUI();
            panel1 = new Panel();
            panel15 = new Panel();
            profiles1 = new Profiles();
            panel16 = new Panel();
            panel8 = new Panel();
            activationKey161 = new ActivationKey16();
            label4 = new Label();
            panel4 = new Panel();
            panel9 = new Panel();
            button1 = new Button();
            panel10 = new Panel();
            button3 = new Button();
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
            panel8.SuspendLayout();
            panel4.SuspendLayout();
            panel9.SuspendLayout();
            panel10.SuspendLayout();
            panel3.SuspendLayout();
            panel12.SuspendLayout();
            panel5.SuspendLayout();
            panel7.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // panel2
            // 
            panel2.Controls.Add(panel14);
            panel2.Controls.Add(panel6);
            panel2.Controls.Add(panel13);
            panel2.Controls.Add(panel1);
            panel2.Controls.Add(panel16);
            panel2.Controls.Add(panel8);
            panel2.Controls.Add(panel4);
            panel2.Controls.Add(panel3);
            panel2.Dock = DockStyle.Fill;
            panel2.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 238);
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(782, 655);
            panel2.TabIndex = 11;
            // 
            // panel14
            // 
            panel14.BackColor = Color.Gray;
            panel14.Dock = DockStyle.Bottom;
            panel14.Location = new Point(0, 592);
            panel14.Name = "panel14";
            panel14.Size = new Size(782, 1);
            panel14.TabIndex = 3;
            // 
            // panel6
            // 
            panel6.BackColor = Color.Gray;
            panel6.Dock = DockStyle.Top;
            panel6.Location = new Point(0, 238);
            panel6.Name = "panel6";
            panel6.Size = new Size(782, 1);
            panel6.TabIndex = 8;
            // 
            // panel13
            // 
            panel13.AutoScroll = true;
            panel13.Controls.Add(importDatabaseGUI1);
            panel13.Dock = DockStyle.Fill;
            panel13.Location = new Point(0, 238);
            panel13.Name = "panel13";
            panel13.Padding = new Padding(10, 10, 10, 20);
            panel13.Size = new Size(782, 355);
            panel13.TabIndex = 2;
            // 
            // importDatabaseGUI1
            // 
            importDatabaseGUI1.AutoSize = true;
            importDatabaseGUI1.Dock = DockStyle.Top;
            importDatabaseGUI1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 238);
            importDatabaseGUI1.Location = new Point(10, 10);
            importDatabaseGUI1.Name = "importDatabaseGUI1";
            importDatabaseGUI1.Size = new Size(741, 389);
            importDatabaseGUI1.TabIndex = 1;
            importDatabaseGUI1.removeNotImportedSubjects.CheckedChanged += RemoveNotImportedSubjects_CheckedChanged;
            importDatabaseGUI1.removeNotImportedSubjectsAlsoResults.CheckedChanged += RemoveNotImportedSubjectsAlsoResults_CheckedChanged;
            // 
            // panel1
            // 
            panel1.Controls.Add(panel15);
            panel1.Controls.Add(profiles1);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 131);
            panel1.Name = "panel1";
            panel1.Size = new Size(782, 107);
            panel1.TabIndex = 1;
            // 
            // panel15
            // 
            panel15.BackColor = Color.Gray;
            panel15.Dock = DockStyle.Top;
            panel15.Location = new Point(0, 0);
            panel15.Name = "panel15";
            panel15.Size = new Size(782, 1);
            panel15.TabIndex = 3;
            // 
            // profiles1
            // 
            profiles1.BackColor = Color.WhiteSmoke;
            profiles1.Dock = DockStyle.Fill;
            profiles1.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
            profiles1.Location = new Point(0, 0);
            profiles1.Margin = new Padding(3, 4, 3, 4);
            profiles1.Name = "profiles1";
            profiles1.Size = new Size(782, 107);
            profiles1.TabIndex = 0;
            profiles1.ProfileSelectionChanged += profiles1_ProfileSelectionChanged;
            profiles1.ProfileDeleted += profiles1_ProfileDeleted;
            profiles1.ProfileStartAdded += profiles1_ProfileStartAdded;
            profiles1.ProfileAdded += profiles1_ProfileAdded;
            profiles1.ProfileAddedCopy += profiles1_ProfileAddedCopy;
            profiles1.ProfileNameChanged += profiles1_ProfileNameChanged;
            // 
            // panel16
            // 
            panel16.BackColor = Color.Gray;
            panel16.Dock = DockStyle.Top;
            panel16.Location = new Point(0, 130);
            panel16.Name = "panel16";
            panel16.Size = new Size(782, 1);
            panel16.TabIndex = 30;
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
            panel8.TabIndex = 30;
            // 
            // activationKey161
            // 
            activationKey161.BackColor = Color.Transparent;
            activationKey161.Dock = DockStyle.Fill;
            activationKey161.Location = new Point(0, 23);
            activationKey161.Margin = new Padding(4);
            activationKey161.Name = "activationKey161";
            activationKey161.Size = new Size(782, 45);
            activationKey161.TabIndex = 29;
            activationKey161.VerifyKey += activationKey161_VerifyKey;
            // 
            // label4
            // 
            label4.Dock = DockStyle.Top;
            label4.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            label4.Location = new Point(0, 0);
            label4.Name = "label4";
            label4.Padding = new Padding(10, 0, 0, 0);
            label4.Size = new Size(782, 23);
            label4.TabIndex = 0;
            label4.Text = "Aktivační klíč modulu:";
            label4.TextAlign = ContentAlignment.BottomLeft;
            // 
            // panel4
            // 
            panel4.BackColor = Color.WhiteSmoke;
            panel4.Controls.Add(panel9);
            panel4.Controls.Add(panel10);
            panel4.Dock = DockStyle.Bottom;
            panel4.Location = new Point(0, 593);
            panel4.Name = "panel4";
            panel4.Padding = new Padding(10, 13, 10, 13);
            panel4.Size = new Size(782, 62);
            panel4.TabIndex = 4;
            // 
            // panel9
            // 
            panel9.Controls.Add(button1);
            panel9.Dock = DockStyle.Right;
            panel9.Location = new Point(564, 13);
            panel9.Name = "panel9";
            panel9.Padding = new Padding(0, 0, 10, 0);
            panel9.Size = new Size(130, 36);
            panel9.TabIndex = 1;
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
            button1.Click += button2_Click;
            // 
            // panel10
            // 
            panel10.Controls.Add(button3);
            panel10.Dock = DockStyle.Right;
            panel10.Location = new Point(694, 13);
            panel10.Name = "panel10";
            panel10.Size = new Size(78, 36);
            panel10.TabIndex = 2;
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
            button3.Click += button5_Click;
            // 
            // panel3
            // 
            panel3.BackgroundImage = Properties.Resources.MIR_background;
            panel3.BackgroundImageLayout = ImageLayout.Stretch;
            panel3.Controls.Add(panel12);
            panel3.Controls.Add(panel7);
            panel3.Dock = DockStyle.Top;
            panel3.Location = new Point(0, 0);
            panel3.Name = "panel3";
            panel3.Size = new Size(782, 62);
            panel3.TabIndex = 5;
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
            label2.Text = "Modul automatický import identifikátorů z databáze";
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
            label1.Text = "Monitoring insolvenčního rejstříku";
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
            pictureBox1.ErrorImage = null;
            pictureBox1.Image = Properties.Resources._64x64;
            pictureBox1.Location = new Point(5, 5);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(52, 52);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // MIRImportDatabase
            // 
            AutoScaleDimensions = new SizeF(8F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(782, 655);
            Controls.Add(panel2);
            Font = new Font("Arial", 9F);
            Icon = Properties.Resources.monitoring;
            MaximizeBox = false;
            MaximumSize = new Size(800, 700);
            MinimizeBox = false;
            MinimumSize = new Size(800, 700);
            Name = "MIRImportDatabase";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Monitoring insolvenčního rejstříku - Modul automatický import identifikátorů z databáze";
            FormClosing += MIRImportDatabase_FormClosing;
            Load += MIRImportDatabase_Load;
            panel2.ResumeLayout(false);
            panel13.ResumeLayout(false);
            panel13.PerformLayout();
            panel1.ResumeLayout(false);
            panel8.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel9.ResumeLayout(false);
            panel10.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel12.ResumeLayout(false);
            panel5.ResumeLayout(false);
            panel7.ResumeLayout(false);
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }
    }
}
