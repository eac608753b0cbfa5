/*
 * Loads, saves and filters the monitored-subject tables of four modules (IR, DPH, ZP, DASHBOARD),
 * and Module.CurrentModule picks which set of controls and tables a handler works on. The two link
 * handlers first save pending edits through Update and a fixed set of adapters, then open a group
 * or user dialog modally, refresh the combos and reload every table. The two combo handlers map
 * the module to its own combos, grid and group/user tables, store the shown state with
 * UpdateAllSubjectsInMemory, and refilter the grid by the selected user and group IDs. In every
 * combo, index 0 has no table row, so combo index n reads row n-1.
 */
using Communication;
using CommonDataTable;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Monitoring;
using Monitoring.Adapters;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.Databases.SledovaneSubjektyCentral;
using Monitoring.Databases.SledovaneSubjektyDPH;
using Monitoring.Databases.SledovaneSubjektyZP;
using Monitoring.WinForms.MonitoredSubjectsForms;

namespace Monitoring.WinForms
{
    public partial class MonitoredSubjects
    {
        /// <summary>
        /// Opens the group editor for the current module. Pending edits must be saved first, so the
        /// dialog works on stored data. After the dialog closes, the group combo, the in-memory
        /// tables and the grid are all rebuilt.
        /// </summary>
        private void linkLabel2_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Becomes true only when a save has run; it alone decides whether the dialog is shown.
            bool save = false;

            // Set from the current module's own change flag. If the module matches none of the
            // four branches, it stays false and the unconditional save path below is taken.
            bool isModification = false;

            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                isModification = Zmena;
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                isModification = ZmenaDPH;
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                isModification = ZmenaZP;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                isModification = ZmenaCentral;
            }

            if (isModification)
            {
                // A No answer leaves everything unsaved and the dialog unopened; only Yes saves
                // and continues.
                if (MessageBox.Show(this, "Některé položky byly změněny. Před editací skupin subjektů musejí být nejdříve uloženy. Chcete pokračovat k editaci skupin subjektů?\n\n" +
                                          "Po stisknutí tlačítka \"Ano\" budou změny automaticky uloženy.", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    // Every module's adapters are updated here, not only the current one, so
                    // pending edits of the other modules are written too.
                    Update();
                    adapterSledIdent.Update();
                    adapterDBSledIdent.Update();
                    adapterSledIdentDPH.Update();
                    adapterDBSledIdentDPH.Update();
                    adapterDBUctySledIdentDPH.Update();
                    adapterSledIdentZP.Update();
                    adapterDBSledIdentZP.Update();

                    // Only the current module's change flag is cleared, even though the adapters
                    // of all modules were just updated.
                    if (Module.CurrentModule == Module.ModuleType.IR)
                    {
                        Zmena = false;
                    }
                    else if (Module.CurrentModule == Module.ModuleType.DPH)
                    {
                        ZmenaDPH = false;
                    }
                    else if (Module.CurrentModule == Module.ModuleType.ZP)
                    {
                        ZmenaZP = false;
                    }
                    else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                    {
                        ZmenaCentral = false;
                    }

                    save = true;
                }
            }
            else
            {
                // With no pending change the same save sequence still runs, so the dialog always
                // starts from what is stored.
                Update();
                adapterSledIdent.Update();
                adapterDBSledIdent.Update();
                adapterSledIdentDPH.Update();
                adapterDBSledIdentDPH.Update();
                adapterDBUctySledIdentDPH.Update();
                adapterSledIdentZP.Update();
                adapterDBSledIdentZP.Update();
                save = true;
            }

            if (save)
            {
                // Built with the module and the ID of the user whose groups are edited.
                MonitoredGroups admin = null;

                if (Module.CurrentModule == Module.ModuleType.IR)
                {
                    // With an account system, the user ID comes from the Users row that matches
                    // the user combo. For example, SelectedIndex 3 reads Rows[2]["ID"]. Without an
                    // account system, user 1 is always used.
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                    {
                        admin = new MonitoredGroups(Module.ModuleType.IR,
                            Convert.ToInt32(Users.Rows[monitoredSubjectMIR1.comboBox2.SelectedIndex - 1]["ID"]));
                    }
                    else
                    {
                        admin = new MonitoredGroups(Module.ModuleType.IR, 1);
                    }
                }
                else if (Module.CurrentModule == Module.ModuleType.DPH)
                {
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                    {
                        admin = new MonitoredGroups(Module.ModuleType.DPH,
                            Convert.ToInt32(UsersDPH.Rows[monitoredSubjectDPH1.comboBox2.SelectedIndex - 1]["ID"]));
                    }
                    else
                    {
                        admin = new MonitoredGroups(Module.ModuleType.DPH, 1);
                    }
                }
                else if (Module.CurrentModule == Module.ModuleType.ZP)
                {
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                    {
                        admin = new MonitoredGroups(Module.ModuleType.ZP,
                            Convert.ToInt32(UsersZP.Rows[monitoredSubjectZP1.comboBox2.SelectedIndex - 1]["ID"]));
                    }
                    else
                    {
                        admin = new MonitoredGroups(Module.ModuleType.ZP, 1);
                    }
                }
                else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                {
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                    {
                        admin = new MonitoredGroups(Module.ModuleType.DASHBOARD,
                            Convert.ToInt32(UsersCentral.Rows[monitoredSubjectCentral1.comboBox2.SelectedIndex - 1]["ID"]));
                    }
                    else
                    {
                        admin = new MonitoredGroups(Module.ModuleType.DASHBOARD, 1);
                    }
                }

                // Modal, so the refresh below runs only after the dialog is closed.
                admin.ShowDialog(this);

                // Aktualizace kombo skupin

                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                    // Uses "1", the same fixed user ID the dialog was given when there is no
                    // account system.
                    UpdateGroups("1", Module.CurrentModule);
                }
                else
                {
                    // Reloads the groups for the user still selected in the module's user combo,
                    // which is the one the dialog edited.
                    if (Module.CurrentModule == Module.ModuleType.IR)
                    {
                        UpdateGroups(Users.Rows[monitoredSubjectMIR1.comboBox2.SelectedIndex - 1]["ID"].ToString(), Module.CurrentModule);
                    }
                    else if (Module.CurrentModule == Module.ModuleType.DPH)
                    {
                        UpdateGroups(UsersDPH.Rows[monitoredSubjectDPH1.comboBox2.SelectedIndex - 1]["ID"].ToString(), Module.CurrentModule);
                    }
                    else if (Module.CurrentModule == Module.ModuleType.ZP)
                    {
                        UpdateGroups(UsersZP.Rows[monitoredSubjectZP1.comboBox2.SelectedIndex - 1]["ID"].ToString(), Module.CurrentModule);
                    }
                    else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                    {
                        UpdateGroups(UsersCentral.Rows[monitoredSubjectCentral1.comboBox2.SelectedIndex - 1]["ID"].ToString(), Module.CurrentModule);
                    }
                }

                // Aktualizace filtrace tabulky

                LoadAllSubjects();
                // LoadAllSubjects replaces the in-memory tables with the database contents first.
                // The grid is then refilled with an empty user and group; for IR this also clears
                // the stored filter values.
                UpdateTableOfSubjects("", "", Module.CurrentModule);
            }
        }

        /// <summary>
        /// Opens the user-list editor for the current module. It uses the same save-first sequence
        /// and the same confirmation as the group editor, then refreshes the user combos and
        /// reloads all tables.
        /// </summary>
        private void linkLabel3_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            bool save = false;

            // Taken from the current module's change flag; a module outside the four leaves it
            // false and goes straight to saving.
            bool isModification = false;

            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                isModification = Zmena;
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                isModification = ZmenaDPH;
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                isModification = ZmenaZP;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                isModification = ZmenaCentral;
            }

            if (isModification)
            {
                // A No answer skips both the save and the dialog.
                if (MessageBox.Show(this,
                                    "Některé položky byly změněny. Před editací skupin subjektů musejí být nejdříve uloženy. Chcete pokračovat k editaci skupin subjektů?\n\n" +
                                    "Po stisknutí tlačítka \"Ano\" budou změny automaticky uloženy.",
                                    "Monitoring obchodních partnerů", MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk) ==
                    DialogResult.Yes)
                {
                    // Updates the adapters of all modules, so changes in modules other than the
                    // current one are saved as well.
                    Update();
                    adapterSledIdent.Update();
                    adapterDBSledIdent.Update();
                    adapterSledIdentDPH.Update();
                    adapterDBSledIdentDPH.Update();
                    adapterDBUctySledIdentDPH.Update();
                    adapterSledIdentZP.Update();
                    adapterDBSledIdentZP.Update();

                    // Clears the change flag of the current module only.
                    if (Module.CurrentModule == Module.ModuleType.IR)
                    {
                        Zmena = false;
                    }
                    else if (Module.CurrentModule == Module.ModuleType.DPH)
                    {
                        ZmenaDPH = false;
                    }
                    else if (Module.CurrentModule == Module.ModuleType.ZP)
                    {
                        ZmenaZP = false;
                    }
                    else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                    {
                        ZmenaCentral = false;
                    }

                    save = true;
                }
            }
            else
            {
                // Without pending changes the save still runs, so the dialog always reads stored
                // data.
                Update();
                adapterSledIdent.Update();
                adapterDBSledIdent.Update();
                adapterSledIdentDPH.Update();
                adapterDBSledIdentDPH.Update();
                adapterDBUctySledIdentDPH.Update();
                adapterSledIdentZP.Update();
                adapterDBSledIdentZP.Update();
                save = true;
            }

            if (save)
            {
                // The constructor takes only the module. Both account-system branches pass the
                // same argument, so that setting has no effect here.
                MonitoredUsers dps = null;

                if (Module.CurrentModule == Module.ModuleType.IR)
                {
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                    {
                        dps = new MonitoredUsers(Module.ModuleType.IR);
                    }
                    else
                    {
                        dps = new MonitoredUsers(Module.ModuleType.IR);
                    }
                }
                else if (Module.CurrentModule == Module.ModuleType.DPH)
                {
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                    {
                        dps = new MonitoredUsers(Module.ModuleType.DPH);
                    }
                    else
                    {
                        dps = new MonitoredUsers(Module.ModuleType.DPH);
                    }
                }
                else if (Module.CurrentModule == Module.ModuleType.ZP)
                {
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                    {
                        dps = new MonitoredUsers(Module.ModuleType.ZP);
                    }
                    else
                    {
                        dps = new MonitoredUsers(Module.ModuleType.ZP);
                    }
                }
                else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                {
                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                    {
                        dps = new MonitoredUsers(Module.ModuleType.DASHBOARD);
                    }
                    else
                    {
                        dps = new MonitoredUsers(Module.ModuleType.DASHBOARD);
                    }
                }

                // Modal; UpdateUsers and the reload below run after it closes, so the user combos
                // reflect any lists added or removed.
                dps.ShowDialog(this);

                // Aktualizace kombo seznamů

                UpdateUsers(Module.CurrentModule);

                // Aktualizace filtrace tabulky

                LoadAllSubjects();
                // The tables are reloaded before the grid is refilled unfiltered, so the grid
                // shows current database rows.
                UpdateTableOfSubjects("", "", Module.CurrentModule);
            }
        }

        /// <summary>
        /// Handles a change in the group combo. ComboBox1 selects a row of the module's Groups
        /// table and ComboBox2 a row of its Users table. The handler stores the shown state,
        /// reloads the IR compare options and refilters the grid by the chosen user and group.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // These locals hide the form fields of the same names, which is why the IR branch
            // reaches them through this.
            ComboBox ComboBox1 = null;
            ComboBox ComboBox2 = null;
            DataGridView DataGridView1 = null;
            DataTable Groups = null;
            DataTable Users = null;

            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                ComboBox1 = monitoredSubjectMIR1.comboBox1;
                ComboBox2 = monitoredSubjectMIR1.comboBox2;
                DataGridView1 = monitoredSubjectMIR1.dataGridView1;
                Groups = this.Groups;
                Users = this.Users;
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                ComboBox1 = monitoredSubjectDPH1.comboBox1;
                ComboBox2 = monitoredSubjectDPH1.comboBox2;
                DataGridView1 = monitoredSubjectDPH1.dataGridView1;
                Groups = GroupsDPH;
                Users = UsersDPH;
                // DPH and DASHBOARD also clear their second grid, so it shows no rows left over
                // from the previous group.
                monitoredSubjectDPH1.dataGridView2.Rows.Clear();
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                ComboBox1 = monitoredSubjectZP1.comboBox1;
                ComboBox2 = monitoredSubjectZP1.comboBox2;
                DataGridView1 = monitoredSubjectZP1.dataGridView1;
                Groups = GroupsZP;
                Users = UsersZP;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                ComboBox1 = monitoredSubjectCentral1.comboBox1;
                ComboBox2 = monitoredSubjectCentral1.comboBox2;
                DataGridView1 = monitoredSubjectCentral1.dataGridView1;
                Groups = GroupsCentral;
                Users = UsersCentral;
                monitoredSubjectCentral1.dataGridView2.Rows.Clear();
            }

            // Set while combos are filled programmatically, so that filling them does not trigger
            // a full reload for each item. A new row still needs a group (see the end).
            if (lockEventReload)
            {
                // This only disables adding rows; enabling them again is left to the full path
                // below, after the combos are filled.
                if (ComboBox1.SelectedIndex <= 0) DataGridView1.AllowUserToAddRows = false;
                return;
            }

            // Zapamatování, které skupiny a subjekty byly zobrazeny
            UpdateAllSubjectsInMemory();
            // Nahrání nových
            if (Groups != null)
            {
                // Only the IR module in the FullDataExtended app type has the compare panel. It is
                // shown, and its six checkboxes are filled from the selected group's COMPARE_
                // columns.
                if (Module.CurrentModule == Module.ModuleType.IR)
                {
                    if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                    {
                        if (ComboBox1.SelectedIndex > 0)
                        {
                            monitoredSubjectMIR1.panel25.Visible = true;

                            // True only while the checkboxes are set from code; both branches
                            // clear it again once the boxes are set.
                            resetingCompare = true;

                            monitoredSubjectMIR1.checkBox1.Checked = false;
                            monitoredSubjectMIR1.checkBox2.Checked = false;
                            monitoredSubjectMIR1.checkBox3.Checked = false;
                            monitoredSubjectMIR1.checkBox4.Checked = false;
                            monitoredSubjectMIR1.checkBox5.Checked = false;
                            monitoredSubjectMIR1.checkBox6.Checked = false;

                            // The group ID is the first column of the Groups row for the selected
                            // combo index. This is the same table and combo as the IR locals
                            // above.
                            var sql = "SELECT * FROM SKUPINY WHERE ID = " + Convert.ToInt32(this.Groups.Rows[monitoredSubjectMIR1.comboBox1.SelectedIndex - 1].ItemArray[0]);

                            DatabaseResult result = MdbClient.Execute(sql, SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);

                            if (result.State == DatabaseResult.StateEnum.OK)
                            {
                                // A box is checked only when its column text is exactly "1"; any
                                // other value, including DBNull (which gives ""), leaves it
                                // unchecked. If the query fails, all six boxes stay cleared.
                                DataTable tempTable = ((DataTable)result.Result).Copy();

                                if (tempTable.Rows[0]["COMPARE_NAZEV"].ToString().Equals("1"))
                                    monitoredSubjectMIR1.checkBox1.Checked = true;

                                if (tempTable.Rows[0]["COMPARE_JMENO"].ToString().Equals("1"))
                                    monitoredSubjectMIR1.checkBox2.Checked = true;

                                if (tempTable.Rows[0]["COMPARE_PRIJMENI"].ToString().Equals("1"))
                                    monitoredSubjectMIR1.checkBox3.Checked = true;

                                if (tempTable.Rows[0]["COMPARE_IC"].ToString().Equals("1"))
                                    monitoredSubjectMIR1.checkBox4.Checked = true;

                                if (tempTable.Rows[0]["COMPARE_RC"].ToString().Equals("1"))
                                    monitoredSubjectMIR1.checkBox5.Checked = true;

                                if (tempTable.Rows[0]["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                                    monitoredSubjectMIR1.checkBox6.Checked = true;
                            }

                            resetingCompare = false;
                        }
                        else if (ComboBox1.SelectedIndex <= 0)
                        {
                            // With no group selected the panel is hidden and all compare boxes are
                            // cleared.
                            monitoredSubjectMIR1.panel25.Visible = false;

                            resetingCompare = true;

                            monitoredSubjectMIR1.checkBox1.Checked = false;
                            monitoredSubjectMIR1.checkBox2.Checked = false;
                            monitoredSubjectMIR1.checkBox3.Checked = false;
                            monitoredSubjectMIR1.checkBox4.Checked = false;
                            monitoredSubjectMIR1.checkBox5.Checked = false;
                            monitoredSubjectMIR1.checkBox6.Checked = false;

                            resetingCompare = false;
                        }
                    }
                }

                // Picks the filter. With an account system and a user selected, the filter is the
                // user ID plus the group ID, or no group. Without an account system the user is
                // always empty. With an account system but no user, the grid is unfiltered. For
                // example, user index 2 and group index 1 pass Users.Rows[1][0] and
                // Groups.Rows[0][0].
                if (ComboBox2.SelectedIndex > 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                {
                    if (ComboBox1.SelectedIndex > 0)
                    {
                        UpdateTableOfSubjects(Users.Rows[ComboBox2.SelectedIndex - 1].ItemArray[0].ToString(),
                            Groups.Rows[ComboBox1.SelectedIndex - 1].ItemArray[0].ToString(), Module.CurrentModule);
                    }
                    else
                    {
                        UpdateTableOfSubjects(Users.Rows[ComboBox2.SelectedIndex - 1].ItemArray[0].ToString(),
                            "", Module.CurrentModule);
                    }
                }
                else if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                    if (ComboBox1.SelectedIndex > 0)
                    {
                        UpdateTableOfSubjects("",
                            Groups.Rows[ComboBox1.SelectedIndex - 1].ItemArray[0].ToString(), Module.CurrentModule);
                    }
                    else
                    {
                        UpdateTableOfSubjects("", "", Module.CurrentModule);
                    }
                }
                else
                {
                    UpdateTableOfSubjects("", "", Module.CurrentModule);
                }
            }

            // New rows are allowed only when both a group and a user beyond the placeholder are
            // selected, because a new subject needs both.
            if (ComboBox1.SelectedIndex == 0 || ComboBox2.SelectedIndex == 0)
            {
                DataGridView1.AllowUserToAddRows = false;
            }
            else
            {
                DataGridView1.AllowUserToAddRows = true;
            }

            // Gives the grid keyboard focus after the reload.
            DataGridView1.Select();
        }

        /// <summary>
        /// Handles a change in the user combo. It reloads the group combo for that user, enables or
        /// disables group editing, stores the shown state and refilters the grid, using the same
        /// filter rules as the group handler.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox ComboBox1 = null;
            ComboBox ComboBox2 = null;
            DataGridView DataGridView1 = null;
            DataTable Users = null;
            DataTable Groups = null;
            LinkLabel linkLabel2 = null;

            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                ComboBox1 = monitoredSubjectMIR1.comboBox1;
                ComboBox2 = monitoredSubjectMIR1.comboBox2;
                DataGridView1 = monitoredSubjectMIR1.dataGridView1;
                Users = this.Users;
                Groups = this.Groups;
                linkLabel2 = monitoredSubjectMIR1.linkLabel2;
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                ComboBox1 = monitoredSubjectDPH1.comboBox1;
                ComboBox2 = monitoredSubjectDPH1.comboBox2;
                DataGridView1 = monitoredSubjectDPH1.dataGridView1;
                Users = UsersDPH;
                Groups = GroupsDPH;
                linkLabel2 = monitoredSubjectDPH1.linkLabel2;
                // DPH and DASHBOARD also clear their second grid when the user changes.
                monitoredSubjectDPH1.dataGridView2.Rows.Clear();
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                ComboBox1 = monitoredSubjectZP1.comboBox1;
                ComboBox2 = monitoredSubjectZP1.comboBox2;
                DataGridView1 = monitoredSubjectZP1.dataGridView1;
                Users = UsersZP;
                Groups = GroupsZP;
                linkLabel2 = monitoredSubjectZP1.linkLabel2;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                ComboBox1 = monitoredSubjectCentral1.comboBox1;
                ComboBox2 = monitoredSubjectCentral1.comboBox2;
                DataGridView1 = monitoredSubjectCentral1.dataGridView1;
                Users = UsersCentral;
                Groups = GroupsCentral;
                linkLabel2 = monitoredSubjectCentral1.linkLabel2;
                monitoredSubjectCentral1.dataGridView2.Rows.Clear();
            }

            // The group combo is refilled for the selected user. "-1" is passed when no real user
            // is selected.
            if (Users != null)
            {
                // Nahrát skupiny příslušné uživateli
                UpdateGroups(ComboBox2.SelectedIndex > 0
                    ? Users.Rows[ComboBox2.SelectedIndex - 1].ItemArray[0].ToString()
                    : "-1", Module.CurrentModule);
            }

            // Povolit skupiny v labelu a povolit / zakázat combobox skupin
            // Pokud není uživatel vybrán, nejsou skupiny k dispozici nastaveny
            if (ComboBox2.SelectedIndex > 0)
            {
                ComboBox1.Enabled = true;
                linkLabel2.Enabled = true;
            }
            else
            {
                // Without an account system nothing is disabled here, because groups do not depend
                // on a user.
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                {
                    linkLabel2.Enabled = false;
                    ComboBox1.Enabled = false;
                }
            }

            // Stores the current grid state before UpdateTableOfSubjects below replaces it.
            UpdateAllSubjectsInMemory();

            // Nahrát pouze grid subjektů příslušné uživateli
            if (Groups != null)
            {
                // Same filter choice as the group handler: user ID and optional group with an
                // account system, group only without one, and otherwise unfiltered.
                if (ComboBox2.SelectedIndex > 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                {
                    if (ComboBox1.SelectedIndex > 0)
                    {
                        UpdateTableOfSubjects(Users.Rows[ComboBox2.SelectedIndex - 1].ItemArray[0].ToString(),
                            Groups.Rows[ComboBox1.SelectedIndex - 1].ItemArray[0].ToString(), Module.CurrentModule);
                    }
                    else
                    {
                        UpdateTableOfSubjects(Users.Rows[ComboBox2.SelectedIndex - 1].ItemArray[0].ToString(),
                            "", Module.CurrentModule);
                    }
                }
                else if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                    if (ComboBox1.SelectedIndex > 0)
                    {
                        UpdateTableOfSubjects("",
                            Groups.Rows[ComboBox1.SelectedIndex - 1].ItemArray[0].ToString(), Module.CurrentModule);
                    }
                    else
                    {
                        UpdateTableOfSubjects("", "", Module.CurrentModule);
                    }
                }
                else
                {
                    UpdateTableOfSubjects("", "", Module.CurrentModule);
                }
            }

            // Adding rows needs both combos past their placeholder entry.
            if (ComboBox2.SelectedIndex == 0 || ComboBox1.SelectedIndex == 0)
            {
                DataGridView1.AllowUserToAddRows = false;
            }
            else
            {
                DataGridView1.AllowUserToAddRows = true;
            }

            DataGridView1.Select();
        }

        /// <summary>
        /// Načte nejvyšší ID sledovaných subjektů a účtů všech modulů a načte tabulky sledovaných subjektů a účtů.
        /// </summary>
        public void LoadAllSubjects()
        {
            // All six MAX(ID) queries run before any result is checked. The DASHBOARD subject
            // count goes through DBMonitoring; the others go to MdbClient with a path and
            // password.
            DatabaseResult resDBMIR = MdbClient.ExecuteScalar("SELECT Max(ID) AS ID FROM SledovaneSubjekty", SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
            DatabaseResult resDBDPH = MdbClient.ExecuteScalar("SELECT Max(ID) AS ID FROM SledovaneSubjektyDPH", SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
            DatabaseResult resDBDPHUcty = MdbClient.ExecuteScalar("SELECT Max(ID) AS ID FROM UctyDPH", SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
            DatabaseResult resDBZP = MdbClient.ExecuteScalar("SELECT Max(ID) AS ID FROM SledovaneSubjektyZP", SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);
            DatabaseResult resVyvoj = DBMonitoring.SledovaneSubjektyCentral.ExecuteScalar("SELECT Max(ID) AS ID FROM SledovaneSubjektyCentral");
            DatabaseResult resVyvojUcty = MdbClient.ExecuteScalar("SELECT Max(ID) AS ID FROM UctyCentral", SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);

            // A null or DBNull maximum, as from an empty table, leaves the counter at its previous
            // value. A failed query rethrows the stored exception, so later counters are not set
            // and no table is reloaded.
            if (resDBMIR.State == DatabaseResult.StateEnum.OK)
            {
                if (resDBMIR.Result != DBNull.Value && resDBMIR.Result != null)
                    CounterMIR = Convert.ToInt32(resDBMIR.Result);
            }
            else
            {
                throw resDBMIR.Exception;
            }

            if (resDBDPH.State == DatabaseResult.StateEnum.OK)
            {
                if (resDBDPH.Result != DBNull.Value && resDBDPH.Result != null)
                    CounterDPH = Convert.ToInt32(resDBDPH.Result);
            }
            else
            {
                throw resDBDPH.Exception;
            }

            if (resDBDPHUcty.State == DatabaseResult.StateEnum.OK)
            {
                if (resDBDPHUcty.Result != DBNull.Value && resDBDPHUcty.Result != null)
                    CounterDPHUcty = Convert.ToInt32(resDBDPHUcty.Result);
            }
            else
            {
                throw resDBDPHUcty.Exception;
            }

            if (resDBZP.State == DatabaseResult.StateEnum.OK)
            {
                if (resDBZP.Result != DBNull.Value && resDBZP.Result != null)
                    CounterZP = Convert.ToInt32(resDBZP.Result);
            }
            else
            {
                throw resDBZP.Exception;
            }

            if (resVyvoj.State == DatabaseResult.StateEnum.OK)
            {
                if (resVyvoj.Result != DBNull.Value && resVyvoj.Result != null)
                    CounterCentral = Convert.ToInt32(resVyvoj.Result);
            }
            else
            {
                throw resVyvoj.Exception;
            }

            if (resVyvojUcty.State == DatabaseResult.StateEnum.OK)
            {
                if (resVyvojUcty.Result != DBNull.Value && resVyvojUcty.Result != null)
                    CounterCentralUcty = Convert.ToInt32(resVyvojUcty.Result);
            }
            else
            {
                throw resVyvojUcty.Exception;
            }

            // Načtení celé tabulky sledovaných subjektů

            var sqlMIR = "SELECT TBL1.*, TBL2.NAZEV AS SEZNAMSTR FROM " +
                         "(SELECT TBL1.*, 'UNCHANGED' AS STATE, TBL2.ID_UZIVATEL AS SEZNAM, TBL2.NAZEV AS SKUPINASTR FROM SledovaneSubjekty AS TBL1 " +
                         "LEFT JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 " +
                         "LEFT JOIN UZIVATELE AS TBL2 ON TBL1.SEZNAM = TBL2.ID ORDER BY TBL1.NAZEV";

            DatabaseResult resMIR = MdbClient.Execute(sqlMIR, SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);

            if (resMIR.State == DatabaseResult.StateEnum.OK)
            {
                // A key on ID is added only if the copy has none, so rows can be found by ID. If
                // the query fails, no exception is raised and the previous table is kept.
                TableOfSubjectsMIR = ((DataTable)resMIR.Result).Copy();

                if (TableOfSubjectsMIR.PrimaryKey.Length == 0)
                {
                    TableOfSubjectsMIR.PrimaryKey = new DataColumn[1]
                    {
                        TableOfSubjectsMIR.Columns["ID"],
                    };
                }
            }

            // Same shape as the IR query, but over the DPH subject, group and user tables.
            var sqlDPH = "SELECT TBL1.*, TBL2.NAZEV AS SEZNAMSTR FROM " +
                         "(SELECT TBL1.*, 'UNCHANGED' AS STATE, TBL2.ID_UZIVATEL AS SEZNAM, TBL2.NAZEV AS SKUPINASTR FROM SledovaneSubjektyDPH AS TBL1 " +
                         "LEFT JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 " +
                         "LEFT JOIN UZIVATELEDPH AS TBL2 ON TBL1.SEZNAM = TBL2.ID ORDER BY TBL1.NAZEV";

            DatabaseResult resDPH = MdbClient.Execute(sqlDPH, SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);

            if (resDPH.State == DatabaseResult.StateEnum.OK)
            {
                TableOfSubjectsDPH = ((DataTable)resDPH.Result).Copy();

                if (TableOfSubjectsDPH.PrimaryKey.Length == 0)
                {
                    TableOfSubjectsDPH.PrimaryKey = new DataColumn[1]
                    {
                        TableOfSubjectsDPH.Columns["ID"]
                    };
                }
            }

            // Account rows get their own STATEUCTY column set to 'UNCHANGED' instead of STATE.
            // They are not joined to groups or users.
            var sqlDPHUcty = "SELECT *, 'UNCHANGED' AS STATEUCTY FROM UctyDPH";

            DatabaseResult resDPHUcty = MdbClient.Execute(sqlDPHUcty, SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);

            if (resDPHUcty.State == DatabaseResult.StateEnum.OK)
            {
                TableOfSubjectsDPHUcty = ((DataTable)resDPHUcty.Result).Copy();

                if (TableOfSubjectsDPHUcty.PrimaryKey.Length == 0)
                {
                    TableOfSubjectsDPHUcty.PrimaryKey = new DataColumn[1]
                    {
                        TableOfSubjectsDPHUcty.Columns["ID"]
                    };
                }
            }

            // Same join pattern for the ZP tables, also ordered by NAZEV.
            var sqlZP = "SELECT TBL1.*, TBL2.NAZEV AS SEZNAMSTR FROM " +
                        "(SELECT TBL1.*, 'UNCHANGED' AS STATE, TBL2.ID_UZIVATEL AS SEZNAM, TBL2.NAZEV AS SKUPINASTR FROM SledovaneSubjektyZP AS TBL1 " +
                        "LEFT JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 " +
                        "LEFT JOIN UZIVATELEZP AS TBL2 ON TBL1.SEZNAM = TBL2.ID ORDER BY TBL1.NAZEV";

            DatabaseResult resZP = MdbClient.Execute(sqlZP, SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);

            if (resZP.State == DatabaseResult.StateEnum.OK)
            {
                TableOfSubjectsZP = ((DataTable)resZP.Result).Copy();

                if (TableOfSubjectsZP.PrimaryKey.Length == 0)
                {
                    TableOfSubjectsZP.PrimaryKey = new DataColumn[1]
                    {
                        TableOfSubjectsZP.Columns["ID"]
                    };
                }
            }

            // Same join pattern for the DASHBOARD tables, read through MdbClient with the central
            // path and password.
            var sqlVyvoj = "SELECT TBL1.*, TBL2.NAZEV AS SEZNAMSTR FROM " +
                           "(SELECT TBL1.*, 'UNCHANGED' AS STATE, TBL2.ID_UZIVATEL AS SEZNAM, TBL2.NAZEV AS SKUPINASTR FROM SledovaneSubjektyCentral AS TBL1 " +
                           "LEFT JOIN SkupinyCentral AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 " +
                           "LEFT JOIN UZIVATELECentral AS TBL2 ON TBL1.SEZNAM = TBL2.ID ORDER BY TBL1.NAZEV";

            DatabaseResult resCentral = MdbClient.Execute(sqlVyvoj, SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);

            if (resCentral.State == DatabaseResult.StateEnum.OK)
            {
                TableOfSubjectsCentral = ((DataTable)resCentral.Result).Copy();

                if (TableOfSubjectsCentral.PrimaryKey.Length == 0)
                {
                    TableOfSubjectsCentral.PrimaryKey = new DataColumn[1]
                    {
                        TableOfSubjectsCentral.Columns["ID"]
                    };
                }
            }

            // DASHBOARD accounts are loaded like the DPH accounts, with a STATEUCTY column and an
            // ID key added if missing.
            var sqlVyvojUcty = "SELECT *, 'UNCHANGED' AS STATEUCTY FROM UctyCentral";

            DatabaseResult resCentralUcty = MdbClient.Execute(sqlVyvojUcty, SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);

            if (resCentralUcty.State == DatabaseResult.StateEnum.OK)
            {
                TableOfSubjectsCentralUcty = ((DataTable)resCentralUcty.Result).Copy();

                if (TableOfSubjectsCentralUcty.PrimaryKey.Length == 0)
                {
                    TableOfSubjectsCentralUcty.PrimaryKey = new DataColumn[1]
                    {
                        TableOfSubjectsCentralUcty.Columns["ID"]
                    };
                }
            }
        }

        /// <summary>
        /// Applies a user and group filter to the given module's grid. Only IR stores the values in
        /// ir_user and ir_group; the others pass them straight to UpdateTableOfSubjectsFilter with
        /// an empty fourth argument.
        /// </summary>
        public void UpdateTableOfSubjects(string User, string Group, Module.ModuleType typeOfModule)
        {
            if (typeOfModule == Module.ModuleType.IR)
            {
                ir_user = User;
                ir_group = Group;
            }

            UpdateTableOfSubjectsFilter(User, Group, typeOfModule, "");
        }
    }
}
