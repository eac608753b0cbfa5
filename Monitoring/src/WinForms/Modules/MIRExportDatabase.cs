/*
 * Edits the scheduled database-export profiles held as rows of one DataTable in a profiles
 * adapter, and writes them back only when the user saves. The constructor wires the export
 * editor's controls to handlers, fills the profile list from the table rows and selects the first
 * profile. A selection sets ProfileIndex, and SettingDB_nacist copies that row into the controls
 * while the loading flag blocks write-back. After that, each edit writes straight into
 * CurrentProfileRow. Save validates every row, calls adapter.Update and closes; Cancel or any
 * other close asks first, depending on dontAsk and changed. Beside this, the form keeps user and
 * group combos filled from the monitored-subjects database, tests the configured connection and
 * verifies a module activation key through a web service.
 */
using Common;
using Monitoring.Adapters;
using Monitoring.Databases.Config;
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Xml;

namespace Monitoring.WinForms.Modules
{
    public partial class MIRExportDatabase : Form
    {
        /// <summary>
        /// Holds every profile row. CurrentProfileRow and the profile handlers index Table.Rows
        /// with the position that profiles1 reports, so row order must follow the list order. The
        /// constructor builds the list from the rows in order, and the add and copy handlers append
        /// to the table.
        /// </summary>
        private MIRModuleExportDatabaseProfilesAdapter adapter;

        /// <summary>
        /// Vrátí řádek aktuálního profilu.
        /// </summary>
        private DataRow CurrentProfileRow
        {
            // Indexing with ProfileIndex -1 (nothing selected yet) or a stale index past the end
            // throws, so every caller must run after a profile has been selected.
            get { return (DataRow)adapter.Table.Rows[ProfileIndex]; }
        }


        /// <summary>
        /// Only the rename, add, copy and delete handlers set this; FormClosing asks for
        /// confirmation only when it is true and dontAsk is false.
        /// </summary>
        private bool changed = false;
        /// <summary>
        /// While true, the TextChanged and SelectedIndexChanged handlers skip writing into
        /// CurrentProfileRow, so filling or clearing the controls does not overwrite the stored
        /// values with partial or empty text.
        /// </summary>
        private bool loading = false;
        private bool isResetting = false;
        /// <summary>
        /// Save and Cancel set this just before Close so that FormClosing does not ask a second
        /// time.
        /// </summary>
        private bool dontAsk = false;
        /// <summary>
        /// Tracks whether the editor's tab control is unlocked. It belongs to the form rather than
        /// to a profile, so switching profiles does not relock it.
        /// </summary>
        private bool unlock = false;

        /// <summary>
        /// Database IDs of the currently selected group and user. reloadGroups uses UserID to
        /// filter groups when the account system is on.
        /// </summary>
        public int GroupID = 0;
        public int UserID = 0;
        /// <summary>
        /// Row i of each table matches item i of its combo. Row 0 is the synthetic "all" entry with
        /// ID -1, and the combo has one more trailing item for adding a new entry that has no row.
        /// </summary>
        public DataTable Groups = null;
        public DataTable Users = null;

        /// <summary>
        /// These hold combo indexes, not database IDs: IDGroup is the index of the last chosen
        /// group item and IDUser the index of the last chosen user item.
        /// </summary>
        int IDGroup = -1;
        int IDUser = -1;


        public MIRExportDatabase()
        {
            // Must run first, because every line below reaches into controls that it creates.
            InitializeComponent();

            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
            {
                // Without the account system the panel29 part of the base settings is hidden; user
                // handling then falls back to the fixed UserID 1 seen in the handlers below.
                exportDatabaseGUI1.exportBaseSettings1.panel29.Visible = false;
            }

            // These handlers edit the schedule fields of the current row; each one checks
            // exportBaseSettings1.isResetting so that its reset routine does not write into the
            // row.
            exportDatabaseGUI1.exportBaseSettings1.LinkLabel2.Click += new EventHandler(resetNextExport);
            exportDatabaseGUI1.exportBaseSettings1.LinkLabel1.Click += new EventHandler(resetExportLastID);
            exportDatabaseGUI1.exportBaseSettings1.ComboBox1.SelectedIndexChanged += new EventHandler(exportWhenChanged);
            exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndexChanged += new EventHandler(comboBox6_SelectedIndexChanged);
            exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndexChanged += new EventHandler(comboBox7_SelectedIndexChanged);

            // button1 changes the profile password, button2 toggles the lock, button3 tests the
            // connection and button4 shows the generated command.
            exportDatabaseGUI1.button1.Click += new EventHandler(ChangePassword);
            exportDatabaseGUI1.button2.Click += new EventHandler(UnlockSetting);
            exportDatabaseGUI1.button3.Click += new EventHandler(CheckConnection);

            // Each text box writes into one fixed column of the current row. The box numbers do
            // not follow column order (textBox2 is the user name, textBox3 the database), so check
            // the handler before remapping.
            exportDatabaseGUI1.textBox1.TextChanged += new EventHandler(exportTextBox1_TextChanged);
            exportDatabaseGUI1.textBox2.TextChanged += new EventHandler(exportTextBox2_TextChanged);
            exportDatabaseGUI1.textBox3.TextChanged += new EventHandler(exportTextBox3_TextChanged);
            exportDatabaseGUI1.textBox4.TextChanged += new EventHandler(exportTextBox4_TextChanged);
            exportDatabaseGUI1.textBox5.TextChanged += new EventHandler(exportTextBox5_TextChanged);
            exportDatabaseGUI1.textBox6.TextChanged += new EventHandler(exportTextBox6_TextChanged);
            exportDatabaseGUI1.textBox7.TextChanged += new EventHandler(exportTextBox7_TextChanged);
            exportDatabaseGUI1.textBox8.TextChanged += new EventHandler(exportTextBox8_TextChanged);
            exportDatabaseGUI1.textBox9.TextChanged += new EventHandler(exportTextBox9_TextChanged);
            exportDatabaseGUI1.textBox10.TextChanged += new EventHandler(exportTextBox10_TextChanged);
            exportDatabaseGUI1.textBox11.TextChanged += new EventHandler(exportTextBox11_TextChanged);
            exportDatabaseGUI1.textBox12.TextChanged += new EventHandler(exportTextBox12_TextChanged);
            exportDatabaseGUI1.textBox13.TextChanged += new EventHandler(exportTextBox13_TextChanged);
            exportDatabaseGUI1.textBox14.TextChanged += new EventHandler(exportTextBox14_TextChanged);
            exportDatabaseGUI1.textBox15.TextChanged += new EventHandler(exportTextBox15_TextChanged);
            exportDatabaseGUI1.textBox16.TextChanged += new EventHandler(exportTextBox16_TextChanged);
            exportDatabaseGUI1.textBox17.TextChanged += new EventHandler(exportTextBox17_TextChanged);
            exportDatabaseGUI1.textBox18.TextChanged += new EventHandler(exportTextBox18_TextChanged);
            exportDatabaseGUI1.textBox19.TextChanged += new EventHandler(exportTextBox19_TextChanged);
            exportDatabaseGUI1.textBox20.TextChanged += new EventHandler(exportTextBox20_TextChanged);
            exportDatabaseGUI1.textBox21.TextChanged += new EventHandler(exportTextBox21_TextChanged);
            exportDatabaseGUI1.textBox22.TextChanged += new EventHandler(exportTextBox22_TextChanged);
            exportDatabaseGUI1.richTextBox1.TextChanged += new EventHandler(exportRichTextBox1_TextChanged);
            exportDatabaseGUI1.richTextBox3.TextChanged += new EventHandler(exportRichTextBox3_TextChanged);

            exportDatabaseGUI1.comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
            exportDatabaseGUI1.comboBox2.SelectedIndexChanged += new EventHandler(comboBox2_SelectedIndexChanged);

            exportDatabaseGUI1.button4.Click += new EventHandler(ShowCommand);

            // When the module is licensed, the key box shows the stored key and the profile list
            // gets the licensed maximum. When it is not, both the profile list and the editor are
            // disabled.
            if (Licences.MirModuleExportDatabase)
            {
                activationKey161.FillKEY(Licences.MirModuleExportDatabaseKey);
                profiles1.SetMaxmimumProfiles(Licences.MirModuleExportDatabaseMaximumProfiles);
            }
            else
            {
                panel3.Enabled = false;
                panel5.Enabled = false;
            }
            // The form stays subscribed, so a licence change while it is open updates the key, the
            // profile limit and the enabled state.
            Licences.MirModuleExportDatabaseChanged += Licences_MirModuleExportDatabaseChanged;

            adapter = new MIRModuleExportDatabaseProfilesAdapter();
            // Each table row becomes one list entry named by its NAME column, in row order, which
            // sets up the index correspondence that CurrentProfileRow relies on.
            foreach (DataRow rrow in adapter.Table.Rows)
            {
                profiles1.AddProfile(rrow["NAME"].ToString());
            }

            profiles1.SelectFirstProfile();

            // This comes after the licence block and overrides its panel5 setting: panel5 ends up
            // enabled exactly when profiles1 reports at least one profile.
            if (profiles1.ProfilesCount == 0)
            {
                panel5.Enabled = false;
            }
            else
            {
                panel5.Enabled = true;
            }
        }

        /// <summary>
        /// Nastala změna informace o modulu.
        /// </summary>
        /// <param name="active">Aktivní</param>
        /// <param name="maximumProfiles">Povolený počet profilů.</param>
        void Licences_MirModuleExportDatabaseChanged(bool active, int maximumProfiles)
        {
            // Reads the static Licences properties rather than the active and maximumProfiles
            // arguments. Both branches leave the editor panel disabled; only the licensed branch
            // re-enables the profile list.
            if (Licences.MirModuleExportDatabase)
            {
                activationKey161.FillKEY(Licences.MirModuleExportDatabaseKey);
                profiles1.SetMaxmimumProfiles(Licences.MirModuleExportDatabaseMaximumProfiles);
                panel3.Enabled = true;
                panel5.Enabled = false;
            }
            else
            {
                panel3.Enabled = false;
                panel5.Enabled = false;
            }
        }


        /// <summary>
        /// Rebuilds comboBox7 and Users from UZIVATELE sorted by name. With three users A, B, C the
        /// items are ["Vše", A, B, C, "Přidat uživatele"] and Users holds IDs [-1, A, B, C], so
        /// only the trailing add item has no row. Users is replaced only when the query succeeds.
        /// </summary>
        private void reloadUsers(int IDGroup, int IDUser)
        {
            exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Clear();

            DatabaseResult xres;
            // Reads from the monitored-subjects database, not from the config database that the
            // profiles and the export identifiers use.
            xres = MdbClient.Execute("SELECT ID, NAZEV FROM UZIVATELE ORDER BY NAZEV", Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
            if (xres.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable xdta = (DataTable)xres.Result)
                {
                    Users = new DataTable();
                    Users.Columns.Add("ID", typeof(int));
                    Users.Columns.Add("NAZEV", typeof(string));
                    Users.PrimaryKey = new DataColumn[] { Users.Columns["ID"] };

                    exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Add("Vše");

                    DataRow xnewrow = Users.NewRow();
                    xnewrow["ID"] = (-1);
                    xnewrow["NAZEV"] = "Vše";
                    Users.Rows.Add(xnewrow);

                    foreach (DataRow rrow in xdta.Rows)
                    {
                        exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Add(rrow["NAZEV"].ToString());

                        DataRow xnewrow2 = Users.NewRow();
                        xnewrow2["ID"] = rrow["ID"];
                        xnewrow2["NAZEV"] = rrow["NAZEV"];

                        Users.Rows.Add(xnewrow2);
                    }
                    exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Add("Přidat uživatele");

                    // The passed index is restored only when more than one user exists. Both calls
                    // here pass -1, so they take the else branch and select the "all" item.
                    if (xdta.Rows.Count > 1 && IDUser < exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Count && IDUser > -1)
                    {
                        exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = true;
                        // Setting SelectedIndex after the clear changes the selection, so
                        // comboBox7_SelectedIndexChanged runs from here and in turn rebuilds the
                        // group combo.
                        exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex = IDUser;
                        UserID = Convert.ToInt32(Users.Rows[IDUser]["ID"]);
                    }
                    else
                    {
                        // With the account system and at most one user, group selection is
                        // switched off; in every other case it stays available.
                        if (xdta.Rows.Count <= 1 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                            exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = false;
                        else
                            exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = true;

                        exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                // On a query error the combo is left empty, Users keeps its previous contents and
                // only the exception text is shown.
                MessageBox.Show(xres.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds comboBox6 and Groups in the same layout as the user combo: "all" at index 0,
        /// one item per group, then the add item. With the account system only groups whose
        /// ID_UZIVATEL equals the current UserID are listed.
        /// </summary>
        private void reloadGroups(int IDGroup, int IDUser)
        {
            exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Clear();

            DatabaseResult xres = null;
             
            // UserID must already hold the chosen user's database ID at this point, which is why
            // comboBox7_SelectedIndexChanged sets it before calling this method.
            if(AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                xres = MdbClient.Execute(String.Format("SELECT ID, NAZEV FROM SKUPINY WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", UserID), Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
            else
                xres = MdbClient.Execute(String.Format("SELECT ID, NAZEV FROM SKUPINY ORDER BY NAZEV"), Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);

            if (xres.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable xdta = (DataTable)xres.Result)
                {
                    Groups = new DataTable();
                    Groups.Columns.Add("ID", typeof(int));
                    Groups.Columns.Add("NAZEV", typeof(string));
                    Groups.PrimaryKey = new DataColumn[] { Groups.Columns["ID"] };

                    exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Add("Vše");

                    DataRow xnewrow = Groups.NewRow();
                    xnewrow["ID"] = (-1);
                    xnewrow["NAZEV"] = "Vše";
                    Groups.Rows.Add(xnewrow);

                    foreach (DataRow rrow in xdta.Rows)
                    {
                        exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Add(rrow["NAZEV"].ToString());

                        DataRow xnewrow2 = Groups.NewRow();
                        xnewrow2["ID"] = rrow["ID"];
                        xnewrow2["NAZEV"] = rrow["NAZEV"];

                        Groups.Rows.Add(xnewrow2);
                    }
                    exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Add("Přidat novou skupinu");

                    // Both callers pass -1, so the group combo is reset to "all" at index 0. That
                    // raises comboBox6_SelectedIndexChanged, which sets GroupID to -1 and, when
                    // not loading, writes -1 into SKUPINA.
                    if (xdta.Rows.Count > 0 && IDGroup < exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Count && IDGroup > -1)
                    {
                        exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex = IDGroup;
                        GroupID = Convert.ToInt32(Groups.Rows[IDGroup]["ID"]);
                    }
                    else
                    {
                        exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                MessageBox.Show(xres.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void MIRExportDatabase_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Saving is allowed only after CheckNeededColumns passes, or after the user accepts the
        /// listed problems. adapter.Update then writes every row at once, not only the current one.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (CheckNeededColumns() == true)
            {
                dontAsk = true;
                adapter.Update();
                Close();
            }
        }

        /// <summary>
        /// Asks even when nothing changed. Answering No leaves the form open; Yes closes it without
        /// saving, and dontAsk stops FormClosing from asking again.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
            }
            else
            {
                dontAsk = true;
                Close();
            }
        }

        /// <summary>
        /// Covers the title-bar close and any other Close call. It prompts only when dontAsk is
        /// false and changed is true, and answering No cancels the close.
        /// </summary>
        private void MIRExportDatabase_FormClosing(object sender, FormClosingEventArgs e)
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
        /// Aktuální index profilu.
        /// </summary>
        private int ProfileIndex = -1;

        /// <summary>
        /// Stores the new index before loading, because SettingDB_nacist and every handler it
        /// triggers read the row through ProfileIndex.
        /// </summary>
        private void profiles1_ProfileSelectionChanged(int profileIndex)
        {
            ProfileIndex = profileIndex;

            SettingDB_nacist();
        }



        /// <summary>
        /// Writes the new name by the index the list reports, which may differ from ProfileIndex.
        /// </summary>
        private void profiles1_ProfileNameChanged(int profileIndex, string name)
        {
            changed = true;
            adapter.Table.Rows[profileIndex]["NAME"] = name;
        }

        /// <summary>
        /// The new row gets ID = adapter.GetMaxID + 1, NAME from the list, EXPORT_WHEN 0 (no
        /// schedule) and a fixed default PW. Its other columns stay unset until loading or editing
        /// fills them. panel5 is shown again after ProfileStartAdded hid it.
        /// </summary>
        private void profiles1_ProfileAdded(string name)
        {
            panel5.Show();
            changed = true;


            panel5.Enabled = true;
            int xID = adapter.GetMaxID + 1;
            adapter.Table.Rows.Add();
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["ID"] = xID;
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["NAME"] = name;
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["EXPORT_WHEN"] = 0;
            adapter.Table.Rows[adapter.Table.Rows.Count - 1]["PW"] = "Admin";
        }

        /// <summary>
        /// Copies every column of the selected profile, then overrides ID, NAME, EXPORT_WHEN and
        /// PW. The copy keeps the connection and query settings, including NEXT_EXPORT, LAST_EXPORT
        /// and LAST_ID, but starts unscheduled with the default password. It needs a selected
        /// profile because it reads CurrentProfileRow.
        /// </summary>
        private void profiles1_ProfileAddedCopy(string name)
        {
            changed = true;


            panel5.Enabled = true;
            int xID = adapter.GetMaxID + 1;
            DataRow xrow = adapter.Table.NewRow();
            foreach (DataColumn col in adapter.Table.Columns)
            {
                xrow[col.ColumnName] = CurrentProfileRow[col.ColumnName];
            }
            xrow["ID"] = xID;
            xrow["NAME"] = name;
            xrow["EXPORT_WHEN"] = 0;
            xrow["PW"] = "Admin";
            adapter.Table.Rows.Add(xrow);
        }

        /// <summary>
        /// loading is raised around the delete so that Clear_Form's text resets cannot write into a
        /// row while the table and ProfileIndex are changing. The editor is cleared and disabled
        /// only when no profile remains.
        /// </summary>
        private void profiles1_ProfileDeleted(int profileIndex)
        {
            loading = true;
            changed = true;
            adapter.Delete(profileIndex);
            if (profiles1.ProfilesCount == 0)
            {
                Clear_Form();
                panel5.Enabled = false;
            }
            loading = false;
        }

        /// <summary>
        /// Fills every control from CurrentProfileRow with loading set, so control events do not
        /// echo values back. Clear_Form runs first because the fields below are copied only when
        /// non-empty; without it, an empty column would keep the previous profile's text on screen.
        /// </summary>
        private void SettingDB_nacist()
        {
            loading = true;
            Clear_Form();

            // Without the account system the profile is bound to user 1. This write goes straight
            // to the row, so it happens even while loading.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
            {
                UserID = 1;
                CurrentProfileRow["UZIVATEL"] = UserID;
            }

            // Rebuilds users and, through the comboBox7 handler, groups, both positioned on "all".
            // The stored user and group are restored near the end of this method, once both tables
            // exist.
            reloadUsers(IDGroup, -1);

            int sel = 0;
            // Maps the stored EXPORT_WHEN value to its combo index, as the inverse of
            // exportWhenChanged. For example "720" gives index 5, and an empty or unlisted value
            // gives index 0.
            switch (CurrentProfileRow["EXPORT_WHEN"].ToString())
            {
                case "0":
                    sel = 0;
                    break;
                case "30":
                    sel = 1;
                    break;
                case "60":
                    sel = 2;
                    break;
                case "120":
                    sel = 3;
                    break;
                case "240":
                    sel = 4;
                    break;
                case "720":
                    sel = 5;
                    break;
                case "1440":
                    sel = 6;
                    break;
                case "1920":
                    sel = 7;
                    break;
                case "2880":
                    sel = 8;
                    break;
                case "4320":
                    sel = 9;
                    break;
                case "5760":
                    sel = 10;
                    break;
                case "7200":
                    sel = 11;
                    break;
                case "8640":
                    sel = 12;
                    break;
                case "10080":
                    sel = 13;
                    break;
                default:
                    sel = 0;
                    break;
            }
            exportDatabaseGUI1.exportBaseSettings1.ComboBox1.SelectedIndex = sel;

            // The three schedule labels are filled only when their columns hold a value; otherwise
            // they keep whatever the reset in Clear_Form left.
            if (CurrentProfileRow["NEXT_EXPORT"] != null && CurrentProfileRow["NEXT_EXPORT"] != DBNull.Value)
            {
                exportDatabaseGUI1.exportBaseSettings1.label2.Text = String.Format("{0:dd.MM.yyy HH:mm}", Convert.ToDateTime(CurrentProfileRow["NEXT_EXPORT"]));
            }
            if (CurrentProfileRow["LAST_EXPORT"] != null && CurrentProfileRow["LAST_EXPORT"] != DBNull.Value)
            {
                exportDatabaseGUI1.exportBaseSettings1.label3.Text = String.Format("{0:dd.MM.yyy HH:mm}", Convert.ToDateTime(CurrentProfileRow["LAST_EXPORT"]));
            }
            if (CurrentProfileRow["LAST_ID"] != null && CurrentProfileRow["LAST_ID"] != DBNull.Value)
            {
                exportDatabaseGUI1.exportBaseSettings1.label4.Text = String.Format("{0}", Convert.ToInt32(CurrentProfileRow["LAST_ID"]));
            }


            // PRIPOJENI_TYP_SPOJENI is the 0-based index of comboBox2 and picks the provider in
            // CheckConnection (0 OleDb, 1 Odbc, 2 SqlClient). A null value becomes 0 in both the
            // combo and the row. A stored value is parsed, truncated and used only if it is below
            // the item count.
            if (CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] == DBNull.Value)
            {
                exportDatabaseGUI1.comboBox2.SelectedIndex = 0;
                CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] = 0;
            }
            else
            {
                double xSelId;
                if (double.TryParse(CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"].ToString(), out xSelId))
                {
                    if (exportDatabaseGUI1.comboBox2.Items.Count > (int)xSelId)
                    {
                        exportDatabaseGUI1.comboBox2.SelectedIndex = (int)xSelId;
                    }
                }
            }
            // PRIPOJENI_TYP_SERVERU is stored 1-based, so the combo index is value - 1. With three
            // items, a stored 3 selects index 2, while a stored 5 resets the combo to index 0 and
            // the row to 1. A null value is also treated as 1.
            if (CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] == DBNull.Value)
            {
                exportDatabaseGUI1.comboBox1.SelectedIndex = 0;
                CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = 1;
            }
            else
            {
                double xSelId;
                if (double.TryParse(CurrentProfileRow["PRIPOJENI_TYP_SERVERU"].ToString(), out xSelId))
                {
                    if (exportDatabaseGUI1.comboBox1.Items.Count >= (int)xSelId)
                    {
                        exportDatabaseGUI1.comboBox1.SelectedIndex = (int)xSelId - 1;
                    }
                    else
                    {
                        exportDatabaseGUI1.comboBox1.SelectedIndex = 0;
                        CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = 1;
                    }
                }
            }
            // Text columns are copied only when non-empty, relying on Clear_Form for blanks. The
            // column-to-box pairing here must match the pairing in the TextChanged handlers.
            if (!CurrentProfileRow["PRIPOJENI_ADRESA"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox1.Text = CurrentProfileRow["PRIPOJENI_ADRESA"].ToString();
            }
            if (!CurrentProfileRow["PRIPOJENI_DATABAZE"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox3.Text = CurrentProfileRow["PRIPOJENI_DATABAZE"].ToString();
            }
            if (!CurrentProfileRow["PRIPOJENI_UZIV_JMENO"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox2.Text = CurrentProfileRow["PRIPOJENI_UZIV_JMENO"].ToString();
            }
            if (!CurrentProfileRow["PRIPOJENI_HESLO"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox4.Text = CurrentProfileRow["PRIPOJENI_HESLO"].ToString();
            }

            if (!CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString().Equals(""))
            {
                exportDatabaseGUI1.richTextBox1.Text = CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_TABULKA"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox6.Text = CurrentProfileRow["DOTAZ_TABULKA"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_ID"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox12.Text = CurrentProfileRow["DOTAZ_SLOUPEC_ID"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_SPIS_ZNACKA"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox5.Text = CurrentProfileRow["DOTAZ_SLOUPEC_SPIS_ZNACKA"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_IC"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox8.Text = CurrentProfileRow["DOTAZ_SLOUPEC_IC"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_RC"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox21.Text = CurrentProfileRow["DOTAZ_SLOUPEC_RC"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox10.Text = CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox11.Text = CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox7.Text = CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox9.Text = CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_DATUM_A_CAS"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox13.Text = CurrentProfileRow["DOTAZ_SLOUPEC_DATUM_A_CAS"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_TYP_UDALOSTI"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox15.Text = CurrentProfileRow["DOTAZ_SLOUPEC_TYP_UDALOSTI"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_POPIS_UDALOSTI"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox14.Text = CurrentProfileRow["DOTAZ_SLOUPEC_POPIS_UDALOSTI"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_PDF_DOKUMENT"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox17.Text = CurrentProfileRow["DOTAZ_SLOUPEC_PDF_DOKUMENT"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_ODDIL"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox16.Text = CurrentProfileRow["DOTAZ_SLOUPEC_ODDIL"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_PORADI_V_ODDILU"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox19.Text = CurrentProfileRow["DOTAZ_SLOUPEC_PORADI_V_ODDILU"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_DATUM_PR_MOCI"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox18.Text = CurrentProfileRow["DOTAZ_SLOUPEC_DATUM_PR_MOCI"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_STAV_RIZENI"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox22.Text = CurrentProfileRow["DOTAZ_SLOUPEC_STAV_RIZENI"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_VLASTNI"].ToString().Equals(""))
            {
                exportDatabaseGUI1.richTextBox3.Text = CurrentProfileRow["DOTAZ_VLASTNI"].ToString();
            }
            if (!CurrentProfileRow["DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"].ToString().Equals(""))
            {
                exportDatabaseGUI1.textBox20.Text = CurrentProfileRow["DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"].ToString();
            }
            // Finds the user row by its primary key. IndexOf(null) is -1 and so passes the count
            // check, which leaves the null test to decide. Selecting the found index raises
            // comboBox7_SelectedIndexChanged, which reloads groups for that user before SKUPINA is
            // restored below.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
            {
                if (!(CurrentProfileRow["UZIVATEL"] == DBNull.Value))
                {
                    if (Users.Rows.IndexOf(Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"]))) < exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Count)
                    {
                        if (Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"])) != null)
                        {
                            exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex = Users.Rows.IndexOf(Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"])));
                        }
                        else
                        {
                            exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex = -1;
                        }
                    }
                }
            }
            // SKUPINA is looked up in Groups as rebuilt by the latest group reload, so a group
            // that does not belong to the restored user is not found, and the combo is cleared to
            // -1.
            if (!(CurrentProfileRow["SKUPINA"] == DBNull.Value))
            {
                if (Groups.Rows.IndexOf(Groups.Rows.Find(Convert.ToInt32(CurrentProfileRow["SKUPINA"]))) < exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Count)
                {
                    if (Groups.Rows.Find(Convert.ToInt32(CurrentProfileRow["SKUPINA"])) != null)
                    {
                        exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex = Groups.Rows.IndexOf(Groups.Rows.Find(Convert.ToInt32(CurrentProfileRow["SKUPINA"])));
                    }
                    else
                        exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex = -1;
                }
            }

            // Write-back resumes only after every control reflects the row.
            loading = false;
        }

        /// <summary>
        /// Empties the editor controls and the base settings. Each text assignment raises its
        /// TextChanged handler, so callers must set loading first or the current row's columns
        /// would be overwritten with empty strings. Both callers here do.
        /// </summary>
        private void Clear_Form()
        {
            exportDatabaseGUI1.exportBaseSettings1.reset();

            exportDatabaseGUI1.textBox1.Text = "";
            exportDatabaseGUI1.textBox2.Text = "";
            exportDatabaseGUI1.textBox3.Text = "";
            exportDatabaseGUI1.textBox4.Text = "";
            exportDatabaseGUI1.richTextBox1.Text = "";
            exportDatabaseGUI1.textBox5.Text = "";
            exportDatabaseGUI1.textBox6.Text = "";
            exportDatabaseGUI1.textBox7.Text = "";
            exportDatabaseGUI1.textBox8.Text = "";
            exportDatabaseGUI1.textBox9.Text = "";
            exportDatabaseGUI1.textBox10.Text = "";
            exportDatabaseGUI1.textBox11.Text = "";
            exportDatabaseGUI1.textBox12.Text = "";
            exportDatabaseGUI1.textBox13.Text = "";
            exportDatabaseGUI1.textBox14.Text = "";
            exportDatabaseGUI1.textBox15.Text = "";
            exportDatabaseGUI1.textBox16.Text = "";
            exportDatabaseGUI1.textBox17.Text = "";
            exportDatabaseGUI1.textBox18.Text = "";
            exportDatabaseGUI1.textBox19.Text = "";
            exportDatabaseGUI1.textBox20.Text = "";
            exportDatabaseGUI1.textBox21.Text = "";
            exportDatabaseGUI1.textBox22.Text = "";
            exportDatabaseGUI1.comboBox1.SelectedIndex = -1;

            exportDatabaseGUI1.richTextBox3.Text = "";
        }

        /// <summary>
        /// Clears NEXT_EXPORT only in the in-memory row; it reaches the database only when Save
        /// calls adapter.Update.
        /// </summary>
        private void resetNextExport(object sender, EventArgs e)
        {
            if (exportDatabaseGUI1.exportBaseSettings1.isResetting == true) return;

            CurrentProfileRow["NEXT_EXPORT"] = System.DBNull.Value;
            exportDatabaseGUI1.exportBaseSettings1.label2.Text = "";
        }

        /// <summary>
        /// Unlike the other edits, this deletes the profile's MIRModuleExportDatabaseSledIdent rows
        /// in the config database at once. Cancel does not restore them. LAST_ID and its label are
        /// reset to 0 only when the delete succeeds.
        /// </summary>
        private void resetExportLastID(object sender, EventArgs e)
        {
            if (exportDatabaseGUI1.exportBaseSettings1.isResetting == true) return;

            DatabaseResult myRes = MdbClient.ExecuteNonQuery(String.Format("DELETE FROM MIRModuleExportDatabaseSledIdent WHERE PROFILE_ID = {0}", CurrentProfileRow["ID"]), Databases.Config.Config.Path, Databases.Config.Config.Password);
            if (myRes.State == DatabaseResult.StateEnum.Error)
            {
                MessageBox.Show("Nepodařilo se resetovat Poslední ID. " + myRes.Exception.Message);
            }
            else
            {
                CurrentProfileRow["LAST_ID"] = 0;
                exportDatabaseGUI1.exportBaseSettings1.label4.Text = "0";
            }
        }

        /// <summary>
        /// Turns the schedule combo index into the stored EXPORT_WHEN value, the inverse of the
        /// switch in SettingDB_nacist; for example index 6 stores 1440. It is gated only by
        /// isResetting, not by loading, so it also writes while a profile is being loaded, and
        /// index -1 stores 0.
        /// </summary>
        private void exportWhenChanged(object sender, EventArgs e)
        {
            if (exportDatabaseGUI1.exportBaseSettings1.isResetting == true) return;

            int val = 0;
            switch (exportDatabaseGUI1.exportBaseSettings1.ComboBox1.SelectedIndex)
            {
                case 0:
                    val = 0;
                    break;
                case 1:
                    val = 30;
                    break;
                case 2:
                    val = 60;
                    break;
                case 3:
                    val = 120;
                    break;
                case 4:
                    val = 240;
                    break;
                case 5:
                    val = 720;
                    break;
                case 6:
                    val = 1440;
                    break;
                case 7:
                    val = 1920;
                    break;
                case 8:
                    val = 2880;
                    break;
                case 9:
                    val = 4320;
                    break;
                case 10:
                    val = 5760;
                    break;
                case 11:
                    val = 7200;
                    break;
                case 12:
                    val = 8640;
                    break;
                case 13:
                    val = 10080;
                    break;

                default:
                    val = 0;
                    break;
            }
            CurrentProfileRow["EXPORT_WHEN"] = val;
        }

        /// <summary>
        /// Like every TextChanged handler below, it copies the box's whole text into one column of
        /// the current row unless loading is set. Empty text is stored as an empty string, not as
        /// DBNull.
        /// </summary>
        private void exportTextBox1_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["PRIPOJENI_ADRESA"] = exportDatabaseGUI1.textBox1.Text;
            }
        }

        private void exportTextBox2_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["PRIPOJENI_UZIV_JMENO"] = exportDatabaseGUI1.textBox2.Text;
            }
        }

        private void exportTextBox3_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["PRIPOJENI_DATABAZE"] = exportDatabaseGUI1.textBox3.Text;
            }
        }

        /// <summary>
        /// The connection password column is stored as typed, the same way as the other text
        /// columns.
        /// </summary>
        private void exportTextBox4_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["PRIPOJENI_HESLO"] = exportDatabaseGUI1.textBox4.Text;
            }
        }

        private void exportTextBox5_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_SPIS_ZNACKA"] = exportDatabaseGUI1.textBox5.Text;
            }
        }

        private void exportTextBox6_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_TABULKA"] = exportDatabaseGUI1.textBox6.Text;
            }
        }

        private void exportTextBox7_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"] = exportDatabaseGUI1.textBox7.Text;
            }
        }

        private void exportTextBox8_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_IC"] = exportDatabaseGUI1.textBox8.Text;
            }
        }

        private void exportTextBox9_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"] = exportDatabaseGUI1.textBox9.Text;
            }
        }

        private void exportTextBox10_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"] = exportDatabaseGUI1.textBox10.Text;
            }
        }

        private void exportTextBox11_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"] = exportDatabaseGUI1.textBox11.Text;
            }
        }

        private void exportTextBox12_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_ID"] = exportDatabaseGUI1.textBox12.Text;
            }
        }

        private void exportTextBox13_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_DATUM_A_CAS"] = exportDatabaseGUI1.textBox13.Text;
            }
        }

        private void exportTextBox14_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_POPIS_UDALOSTI"] = exportDatabaseGUI1.textBox14.Text;
            }
        }

        private void exportTextBox15_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_TYP_UDALOSTI"] = exportDatabaseGUI1.textBox15.Text;
            }
        }

        private void exportTextBox16_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_ODDIL"] = exportDatabaseGUI1.textBox16.Text;
            }
        }

        private void exportTextBox17_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_PDF_DOKUMENT"] = exportDatabaseGUI1.textBox17.Text;
            }
        }

        private void exportTextBox18_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_DATUM_PR_MOCI"] = exportDatabaseGUI1.textBox18.Text;
            }
        }

        private void exportTextBox19_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_PORADI_V_ODDILU"] = exportDatabaseGUI1.textBox19.Text;
            }
        }

        private void exportTextBox20_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"] = exportDatabaseGUI1.textBox20.Text;
            }
        }

        private void exportTextBox21_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_RC"] = exportDatabaseGUI1.textBox21.Text;
            }
        }

        private void exportTextBox22_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_SLOUPEC_STAV_RIZENI"] = exportDatabaseGUI1.textBox22.Text;
            }
        }

        /// <summary>
        /// richTextBox1 holds the custom connection text, which CheckConnection uses directly as
        /// the SqlClient connection string when the connection type is 2.
        /// </summary>
        private void exportRichTextBox1_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["PRIPOJENI_VLASTNI"] = exportDatabaseGUI1.richTextBox1.Text;
            }
        }

        /// <summary>
        /// A non-empty DOTAZ_VLASTNI changes the checks in CheckNeededColumns from the table and
        /// column fields to a substring test on this text.
        /// </summary>
        private void exportRichTextBox3_TextChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["DOTAZ_VLASTNI"] = exportDatabaseGUI1.richTextBox3.Text;
            }
        }

        /// <summary>
        /// Stores the server type 1-based (index 0 stores 1, and no selection stores 0), matching
        /// the minus-one mapping in SettingDB_nacist.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = exportDatabaseGUI1.comboBox1.SelectedIndex + 1;
            }

            // Runs even while loading: choosing the last server type disables groupBox1, and any
            // other choice re-enables it.
            if (exportDatabaseGUI1.comboBox1.SelectedIndex == exportDatabaseGUI1.comboBox1.Items.Count - 1)
            {
                exportDatabaseGUI1.groupBox1.Enabled = false;
            }
            else
            {
                exportDatabaseGUI1.groupBox1.Enabled = true;
            }
        }

        /// <summary>
        /// Stored 0-based, which is the value CheckConnection switches on.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loading == false)
            {
                CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] = exportDatabaseGUI1.comboBox2.SelectedIndex;
            }
        }


        private void comboBox6_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The trailing item is the add-group entry. It opens the group manager modally, bound
            // to module type IR and the current user (user 1 without the account system), and then
            // rebuilds the list. The rebuild selects "all" and re-enters this handler before the
            // code below runs, so the code below then sees index 0.
            if (exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex == exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Count - 1)
            {
                Monitoring.WinForms.MonitoredSubjectsForms.MonitoredGroups xfrm = null;

                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                    UserID = 1;
                    xfrm = new Monitoring.WinForms.MonitoredSubjectsForms.MonitoredGroups(Module.ModuleType.IR, UserID);
                }
                else
                {
                    xfrm = new Monitoring.WinForms.MonitoredSubjectsForms.MonitoredGroups(Module.ModuleType.IR, UserID);
                }
                xfrm.ShowDialog(this);
                reloadGroups(-1, IDUser);
            }
            if (exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex < 0)
            {
            }
            else
            {
                // Groups row i matches combo item i, so the selected index gives the group's
                // database ID; "all" gives -1. SKUPINA is written only outside loading.
                GroupID = Convert.ToInt32(Groups.Rows[exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex]["ID"]);
                IDGroup = exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex;

                if (loading == false)
                    CurrentProfileRow["SKUPINA"] = GroupID;
            }
        }

        private void comboBox7_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The trailing item is the add-user entry. Both branches open the same user manager
            // dialog, and the rebuild then selects "all" and re-enters this handler.
            if (exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex == exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Count - 1)
            {
                Monitoring.WinForms.MonitoredSubjectsForms.MonitoredUsers xfrm = null;

                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                    xfrm = new Monitoring.WinForms.MonitoredSubjectsForms.MonitoredUsers(Module.ModuleType.IR);
                }
                else
                {
                    xfrm = new Monitoring.WinForms.MonitoredSubjectsForms.MonitoredUsers(Module.ModuleType.IR);
                }
                xfrm.ShowDialog(this);
                reloadUsers(IDGroup, -1);
            }
            if (exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex < 0)
            {
            }
            else
            {
                UserID = Convert.ToInt32(Users.Rows[exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex]["ID"]);
                IDUser = exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex;
                // With the account system, the "all" user disables group choice. Without it,
                // UserID is forced back to 1 after the lookup, so the row always records user 1.
                if (exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex == 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                {
                    exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = false;

                }
                else
                {
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                        UserID = 1;

                    exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = true;
                }

                if (loading == false)
                    CurrentProfileRow["UZIVATEL"] = UserID;
            }

            // Runs for every user change, so the group list is re-queried for the new UserID and
            // reset to "all". Outside loading, the nested group handler then writes -1 into
            // SKUPINA, so changing the user drops the previously chosen group.
            reloadGroups(-1, IDUser);
        }

        private void ShowCommand(object sender, EventArgs e)
        {
            // Shows the command that ConnectToDatabase builds from the current row with its second
            // argument set to true, so unsaved edits are already reflected.
            MessageBox.Show(ConnectToDatabase.createCommandExport(CurrentProfileRow,true), "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void UnlockSetting(object sender, EventArgs e)
        {
            // Unlocking needs the PasswordChecker dialog to return Yes for the row's PW. It then
            // enables the tab control and reveals the change-password button. Locking again needs
            // no password.
            if (unlock == false)
            {
                PasswordChecker pwch = new PasswordChecker(CurrentProfileRow["PW"].ToString());
                if (pwch.ShowDialog(this) == DialogResult.Yes)
                {
                    exportDatabaseGUI1.tabControl1.Enabled = true;
                    exportDatabaseGUI1.button1.Visible = true;
                    exportDatabaseGUI1.button2.Text = "Zamknout";
                    unlock = true;
                }
            }
            else
            {
                exportDatabaseGUI1.tabControl1.Enabled = false;
                exportDatabaseGUI1.button1.Visible = false;
                exportDatabaseGUI1.button2.Text = "Odemknout";
                unlock = false;
            }
        }

        private void ChangePassword(object sender, EventArgs e)
        {
            // The new password only replaces PW in the in-memory row; Save's adapter.Update is
            // what stores it.
            PasswordChange pwch = new PasswordChange(CurrentProfileRow["PW"].ToString());
            if (pwch.ShowDialog(this) == DialogResult.Yes)
            {
                CurrentProfileRow["PW"] = pwch.NewPassword;
            }
        }

        private void CheckConnection(object sender, EventArgs e)
        {
            try
            {
                IDbConnection conn = null;
                IDbCommand comm = null;
                // Picks the provider from PRIPOJENI_TYP_SPOJENI: OleDb and Odbc connections are
                // built by ConnectToDatabase from the row, and type 2 uses the custom connection
                // text as a SqlClient connection string. Any other value leaves conn null, so Open
                // throws and the outer catch reports that no connection was made.
                switch (Convert.ToInt32(CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"]))
                {
                    case 0:
                        conn = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(),CurrentProfileRow);
                        comm = new OleDbCommand();
                        break;
                    case 1:
                        conn = ConnectToDatabase.createConnectionOdbc(new OdbcConnection(), CurrentProfileRow); 
                        comm = new OdbcCommand();
                        break;
                    case 2:
                        conn = new SqlConnection(CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString());
                        comm = new SqlCommand();
                        break;
                }


                // Failures up to and including Open are reported as no connection. Failures after
                // it come from the inner block and are reported as connected but the query failed.
                conn.Open();

                try
                {
                    comm.Connection = conn;
                    comm.Transaction = null;
                    // Runs the export command built with the second argument false through
                    // ExecuteScalar as a probe. When the built command is empty, nothing runs and
                    // success is still reported.
                    comm.CommandText = ConnectToDatabase.createCommandExport(CurrentProfileRow,false);
                    if (comm.CommandText.Equals("") == false)
                    {
                        comm.ExecuteScalar();
                        conn.Close();
                    }

                    MessageBox.Show("Úspěšně připojeno k databázi.", "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(String.Format("Spojení navázáno, ale nepodařilo se provést dotaz na databázi. {0}",ex.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Spojení nebylo navázáno. {0}",ex.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Checks every profile row, not just the selected one. Without a custom query, both the
        /// table name and the IC column are required. With a custom query, it only has to contain
        /// the letters IC in any case; for example "SELECT Ico FROM t" passes. Problems are grouped
        /// by profile name, and Yes still lets the save go ahead.
        /// </summary>
        private bool CheckNeededColumns()
        {
            string msgErr = "";
            foreach (DataRow rrow in adapter.Table.Rows)
            {
                string rowErr = "";
                if (rrow["DOTAZ_VLASTNI"].ToString().Equals(""))
                {
                    if (rrow["DOTAZ_TABULKA"].ToString().Length == 0)
                    {
                        rowErr += "- Nebyl zadán název tabulky.\n";
                    }
                    if (rrow["DOTAZ_SLOUPEC_IC"].ToString().Length == 0)
                    {
                        rowErr += "- Nebyl zadán sloupec IČ.\n";
                    }
                }
                else
                {
                    if (rrow["DOTAZ_VLASTNI"].ToString().IndexOf("IC", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        rowErr += "- Nebyl zadán sloupec IČ.\n";
                    }
                }
                if (rowErr.Length > 0)
                    msgErr += "Profil: " + rrow["NAME"].ToString() + "\n" + rowErr + "\n";
            }

            if (msgErr.Length > 0)
            {
                if (MessageBox.Show("Opravdu chcete uložit správu modulů?\n\nByly nalezeny následující chyby:\n\n" + msgErr, "Monitoring obchodních partnerů - Nesprávně nastavené profily", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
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

        private void activationKey161_VerifyKey(string KEY)
        {
            // Keys without the MSEP prefix are rejected locally without calling the server.
            if (KEY.StartsWith("MSEP"))
            {
                    // Posts the key with the registered user name and password to the
                    // licence-verification web service. On success the licences are downloaded
                    // again.
                    XmlWebServiceMessage xres = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "/" + "licver.asmx/VerifyMirModuleKey", string.Format("KEY={0}&USERNAME={1}&HASH={2}", KEY, Registration.UserName, Registration.PassWord), false));
                    if (xres.State == XmlWebServiceMessage.StateEnum.Ok)
                    {
                        Registration.DownloadLicences(true);
                        MessageBox.Show("aktivační klíč byl úspěšně aktivován.", "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // On failure the reply is parsed as XML, and the /results/verification
                        // code is mapped to a message. A code not in the switch shows an empty
                        // warning.
                        XmlDocument xdoc = new XmlDocument();
                        xdoc.LoadXml(xres.Message);
                        string f = xdoc.SelectSingleNode(@"/results/verification").InnerText;
                        string errMsg = "";
                        switch (f)
                        {
                            case "NoLongerValid": errMsg = "Platnost aktivačního klíče již vypršela. Kontaktujte prosím společnost syleLin."; break;
                            case "Blocked": errMsg = "Aktivační klíč byl zablokován, nelze použít."; break;
                            case "NotVerified": errMsg = "Chyba serveru. Aktivační klíč nelze ověřit."; break;
                            case "NotKeyOfMir": errMsg = "Aktivační klíč není klíčem aplikace Monitoring."; break;
                            case "ServerError": errMsg = "Na serveru se vyskytly potíže. Opakujte prosím akci nebo konatktujte společnost syleLin."; break;
                            case "UserNotFound": errMsg = "Registrovaný uživatel nebyl nalezen."; break;
                            case "OtherLicenceKeyAlreadyUsed": errMsg = "K vámi zaregistrovanému účtu byl již licenční klíč použit. Kontaktujte prosím společnost syleLin."; break;
                            case "KeyOfAnotherUser": errMsg = "Zadaný klíč byl přiřazen k jinému účtu, Nelze použít. Pro více informací kontaktujte společnost syleLin."; break;

                        }
                        MessageBox.Show(this, errMsg, "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
            }
            else
            {
                MessageBox.Show(this, "aktivační klíč není aktivačním klíčem pro tento modul", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void profiles1_ProfileStartAdded()
        {
            // Hides the editor while a new profile is being named; profiles1_ProfileAdded shows it
            // again.
            panel5.Hide();
        }
    }
}
