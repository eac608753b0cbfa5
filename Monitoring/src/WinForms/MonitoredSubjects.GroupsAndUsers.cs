/*
 * Loads the group and user pick lists for one of four monitoring modules (IR, DPH, ZP, DASHBOARD)
 * and handles the dialog's save button. UpdateGroups and UpdateUsers follow the same path. They
 * pick the module's combo box, reset it to a single "Vše" entry and query the module's own table
 * and database. On success they store the returned DataTable in a module-specific form field and
 * append each NAZEV value in query order. The save handler pushes pending adapter changes and then
 * turns the form's change flags into a DialogResult for the caller.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    public partial class MonitoredSubjects : Form
    {
        /// <summary>
        /// Fills the module's group combo box and sets the enabled state of that box and its edit
        /// link from how many groups came back. User is the owner id as text and is used only when
        /// the account system is on.
        /// </summary>
        private void UpdateGroups(string User, Module.ModuleType typeOfModule)
        {
            ComboBox cmbGroup = null;
            LinkLabel linkEditGroup = null;
            // The module type picks both controls. Each module has its own MonitoredSubject
            // control, and all of them expose the same comboBox1/linkLabel2 pair.
            if (typeOfModule == Module.ModuleType.IR) {
                cmbGroup = this.monitoredSubjectMIR1.comboBox1;
                linkEditGroup = this.monitoredSubjectMIR1.linkLabel2;
            }
            else if (typeOfModule == Module.ModuleType.DPH) {
                cmbGroup = this.monitoredSubjectDPH1.comboBox1;
                linkEditGroup = this.monitoredSubjectDPH1.linkLabel2;
            }
            else if (typeOfModule == Module.ModuleType.ZP) {
                cmbGroup = this.monitoredSubjectZP1.comboBox1;
                linkEditGroup = this.monitoredSubjectZP1.linkLabel2;
            }
            else if (typeOfModule == Module.ModuleType.DASHBOARD) {
                cmbGroup = this.monitoredSubjectCentral1.comboBox1;
                linkEditGroup = this.monitoredSubjectCentral1.linkLabel2;
            }

            // Index 0 is always the "Vše" entry, so loaded group names start at index 1. Code that
            // maps SelectedIndex back to a row of the stored table must subtract one.
            cmbGroup.Items.Clear();
            cmbGroup.Items.Add("Vše");

            long userIdValue;
            // The user id goes into the SQL text only as the canonical form of a parsed long. For
            // example, " 42" parses and becomes "42", while "abc" or null fails and the query gets
            // the literal NULL instead.
            string userId = long.TryParse(User, out userIdValue) ? userIdValue.ToString() : "NULL";

            DatabaseResult xp = null;
            if (typeOfModule == Module.ModuleType.IR) {
                // With the account system on, only groups whose ID_UZIVATEL matches the user are
                // listed. Without it, every group in the module's table is listed.
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                    xp = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINY WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", userId), Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                else
                    xp = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINY ORDER BY NAZEV"), Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
            }
            else if (typeOfModule == Module.ModuleType.DPH) {
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                    xp = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYDPH WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", userId), Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                else
                    xp = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYDPH ORDER BY NAZEV"), Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
            }
            else if (typeOfModule == Module.ModuleType.ZP) {
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                    xp = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYZP WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", userId), Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
                else
                    xp = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYZP ORDER BY NAZEV"), Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
            }
            else if (typeOfModule == Module.ModuleType.DASHBOARD) {
                // The dashboard module uses its own database accessor instead of MdbClient with a
                // path and password.
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                    xp = DBMonitoring.SledovaneSubjektyCentral.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYCentral WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", userId));
                else
                    xp = DBMonitoring.SledovaneSubjektyCentral.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYCentral ORDER BY NAZEV"));
            }

            // On failure the module's stored group table keeps its previous value and the combo
            // box holds only "Vše".
            if (xp.State == DatabaseResult.StateEnum.Ok) {
                if (typeOfModule == Module.ModuleType.IR) {
                    this.Groups = (DataTable)xp.Result;
                }
                else if (typeOfModule == Module.ModuleType.DPH) {
                    this.GroupsDPH = (DataTable)xp.Result;
                }
                else if (typeOfModule == Module.ModuleType.ZP) {
                    this.GroupsZP = (DataTable)xp.Result;
                }
                else if (typeOfModule == Module.ModuleType.DASHBOARD) {
                    this.GroupsCentral = (DataTable)xp.Result;
                }

                using (DataTable xT = (DataTable)xp.Result) {
                    foreach (DataRow wn in xT.Rows) {
                        cmbGroup.Items.Add(wn["NAZEV"].ToString());
                    }
                }
            }
            else {
                MessageBox.Show(xp.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Selecting index 0 always works here, because the "Vše" entry was added before the
            // query.
            cmbGroup.SelectedIndex = 0;
            // A count above one means at least one group name was added after "Vše".
            if (cmbGroup.Items.Count > 1) {
                linkEditGroup.Enabled = true;
                cmbGroup.Enabled = true;
            }
            else {
                // With no groups, the controls are disabled only under the account system. Without
                // it, their enabled state is left as it was.
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) {
                    linkEditGroup.Enabled = false;
                    cmbGroup.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Fills the module's user combo box with every user in the module's users table. Unlike
        /// UpdateGroups, there is no owner filter, and the enabled state of the controls is not
        /// changed.
        /// </summary>
        private void UpdateUsers(Module.ModuleType typeOfModule)
        {
            ComboBox cmbUser = null;
            ComboBox cmbGroup = null;

            if (typeOfModule == Module.ModuleType.IR) {
                cmbUser = this.monitoredSubjectMIR1.comboBox2;
                cmbGroup = this.monitoredSubjectMIR1.comboBox1;
            }
            else if (typeOfModule == Module.ModuleType.DPH) {
                cmbUser = this.monitoredSubjectDPH1.comboBox2;
                cmbGroup = this.monitoredSubjectDPH1.comboBox1;
            }
            else if (typeOfModule == Module.ModuleType.ZP) {
                cmbUser = this.monitoredSubjectZP1.comboBox2;
                cmbGroup = this.monitoredSubjectZP1.comboBox1;
            }
            else if (typeOfModule == Module.ModuleType.DASHBOARD) {
                cmbUser = this.monitoredSubjectCentral1.comboBox2;
                cmbGroup = this.monitoredSubjectCentral1.comboBox1;
            }


            // The same offset rule applies as for groups: "Vše" sits at index 0, so user rows are
            // shifted by one in the combo box.
            cmbUser.Items.Clear();
            cmbUser.Items.Add("Vše");

            DatabaseResult xp = null;
            if (typeOfModule == Module.ModuleType.IR) {
                xp = MdbClient.Execute("SELECT ID, NAZEV FROM UZIVATELE ORDER BY NAZEV", Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
            }
            else if (typeOfModule == Module.ModuleType.DPH) {
                xp = MdbClient.Execute("SELECT ID, NAZEV FROM UZIVATELEDPH ORDER BY NAZEV", Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
            }
            else if (typeOfModule == Module.ModuleType.ZP) {
                xp = MdbClient.Execute("SELECT ID, NAZEV FROM UZIVATELEZP ORDER BY NAZEV", Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
            }
            else if (typeOfModule == Module.ModuleType.DASHBOARD) {
                xp = DBMonitoring.SledovaneSubjektyCentral.Execute(string.Format("SELECT ID, NAZEV FROM UZIVATELECentral ORDER BY NAZEV"));
            }

            // On success the table is kept in the module's Users field, next to the groups table
            // stored by UpdateGroups.
            if (xp.State == DatabaseResult.StateEnum.Ok) {
                if (typeOfModule == Module.ModuleType.IR) {
                    this.Users = (DataTable)xp.Result;
                }
                else if (typeOfModule == Module.ModuleType.DPH) {
                    this.UsersDPH = (DataTable)xp.Result;
                }
                else if (typeOfModule == Module.ModuleType.ZP) {
                    this.UsersZP = (DataTable)xp.Result;
                }
                else if (typeOfModule == Module.ModuleType.DASHBOARD) {
                    this.UsersCentral = (DataTable)xp.Result;
                }

                using (DataTable dr = (DataTable)xp.Result) {
                    foreach (DataRow ft in dr.Rows) {
                        cmbUser.Items.Add(ft["NAZEV"].ToString());
                    }
                }
            }
            else {
                // The error box shows the accessor's exception message, and the list then holds
                // only "Vše".
                MessageBox.Show(xp.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // SelectedIndex is reset to the first entry only when users were loaded. With just
            // "Vše" present, the previous selection state is kept.
            if (cmbUser.Items.Count > 1) {
                cmbUser.SelectedIndex = 0;
            }
        }



        private void hromadnýImportSubjektůToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void dataGridView1_CellLeave(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Save handler: repaints the form, then runs Update on every listed adapter in turn before
        /// deciding the dialog result.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {

            // Control.Update forces any invalidated parts of the form to repaint before the
            // adapter calls run.
            this.Update();

            this.adapterSledIdent.Update();
            this.adapterDBSledIdent.Update();
            this.adapterSledIdentDPH.Update();
            this.adapterDBSledIdentDPH.Update();
            this.adapterDBUctySledIdentDPH.Update();
            this.adapterSledIdentZP.Update();
            this.adapterDBSledIdentZP.Update();

            // A DPH change takes priority and yields Yes. Otherwise an IR or ZP change yields OK,
            // and no change yields No. Setting DialogResult on a modal form closes it, so the
            // caller can tell which data must be reloaded.
            if (this.ZmenaDPH == true)
                this.DialogResult = DialogResult.Yes;
            else if (this.Zmena == true || this.ZmenaZP == true) {
                this.DialogResult = DialogResult.OK;
            }
            else {
                this.DialogResult = DialogResult.No;
            }
        }


    }
}
