/*
 * Shows a dialog with one check box that switches the application-wide AppSettings.AccountSystem
 * between WithAccountSystem and WithOutAccountSystem. The constructor copies the current setting
 * into the box, and every change of the box writes it back; switching to WithAccountSystem also
 * runs repairGroups. repairGroups goes through four databases in a fixed order: the base group
 * store, then the DPH, ZP and Central stores. In each one it gives every group that has no
 * ID_UZIVATEL the ID of the 'Nezařazeno' user row, and creates that row when it is missing. It
 * returns true as soon as a select or lookup fails, after showing the error, and false when all
 * four passes finish.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.Databases.SledovaneSubjektyDPH;
using Monitoring.Databases.SledovaneSubjektyZP;
using Monitoring.Databases.SledovaneSubjektyCentral;

namespace Monitoring.WinForms
{
    public partial class MonitoredSubjectsSettings : Form
    {
        /// <summary>
        /// Builds the dialog and mirrors the stored account-system mode in the check box; any other
        /// enum value leaves the box as the designer set it (unchecked).
        /// </summary>
        public MonitoredSubjectsSettings()
        {
            // Must run first, because it creates checkBox1 and wires its CheckedChanged handler
            // before the setting is copied in.
            InitializeComponent();

            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) {
                // The designer leaves the box unchecked, so this assignment raises CheckedChanged.
                // The handler then stores the same mode again and runs repairGroups. The form has
                // no window handle yet, so IsHandleCreated is false and Close is not called from
                // inside the constructor.
                checkBox1.Checked = true;
            }
            else if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem) {
                // The box is already unchecked here, so no CheckedChanged fires and no repair
                // runs.
                checkBox1.Checked = false;
            }
        }

        //--------------------------------------------------------------------------------------------------
        private void button1_Click(object sender, EventArgs e)
        {
            // Only closes the form; the mode was already saved by the check box handler, so there
            // is nothing else to commit.
            Close();
        }

        //--------------------------------------------------------------------------------------------------
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Maps the box state directly onto the setting: checked gives WithAccountSystem,
            // unchecked gives WithOutAccountSystem.
            AppSettings.AccountSystem = checkBox1.Checked ? AppSettings.AccountSystemEnum.WithAccountSystem : AppSettings.AccountSystemEnum.WithOutAccountSystem;

            // Only turning the mode on triggers the repair; turning it off just stores the
            // setting.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) {
                // repairGroups returns true only after a failed query and its error message, so
                // the dialog closes in that case. IsHandleCreated keeps Close from running during
                // construction, when the handler fires from the constructor.
                if (repairGroups() && IsHandleCreated)
                    Close();
            }
        }

        //--------------------------------------------------------------------------------------------------
        public static bool repairGroups()
        {
            // First pass: reads every group of the base store. Later passes reuse result for the
            // other three stores.
            var result = MdbClient.Execute(string.Format("SELECT * FROM SKUPINY ORDER BY NAZEV"), SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);

            // On failure the else branch shows the error and returns true, so the later stores are
            // not touched.
            if (result.State == DatabaseResult.StateEnum.Successful) {
                // The using block disposes the table once every row of this pass has been handled.
                using (var rTable = (DataTable)result.Result) {
                    foreach (DataRow rRow in rTable.Rows) {
                        // Reset to -1 for every row, so the 'Nezařazeno' lookup below runs again
                        // for each unassigned group.
                        int id_user = -1;

                        // A group counts as unassigned when ID_UZIVATEL is DBNull or converts to
                        // an empty string; rows that already have a user are skipped.
                        if (rRow["ID_UZIVATEL"] == DBNull.Value || (rRow["ID_UZIVATEL"] != DBNull.Value && rRow["ID_UZIVATEL"].ToString().Length == 0)) {
                            if (id_user == -1) {
                                // Looks up the catch-all user row by name; a null scalar means no
                                // such row exists yet.
                                var ruResult = MdbClient.ExecuteScalar(string.Format("SELECT ID FROM Uzivatele WHERE NAZEV LIKE 'Nezařazeno'"), SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);

                                if (ruResult.State == DatabaseResult.StateEnum.Successful) {
                                    if (ruResult.Result != null)
                                        id_user = Convert.ToInt32(ruResult.Result);
                                    else {
                                        // Creates the catch-all row. This call's result is not
                                        // checked; the MAX(ID) query below reads the new ID.
                                        MdbClient.ExecuteNonQuery("INSERT INTO Uzivatele (NAZEV) VALUES('Nezařazeno')", SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);

                                        // Takes the largest ID in the users table as the ID of the
                                        // row just inserted.
                                        var ruResult2 = MdbClient.ExecuteScalar(string.Format("SELECT MAX(ID) FROM Uzivatele"), SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);

                                        if (ruResult2.State == DatabaseResult.StateEnum.Successful) {
                                            // If MAX(ID) yields null, id_user stays -1 and that
                                            // value is what the UPDATE below writes.
                                            if (ruResult2.Result != null)
                                                id_user = Convert.ToInt32(ruResult2.Result);
                                        }
                                        else {
                                            // A failed lookup stops the whole repair right away;
                                            // groups already updated in this or earlier passes
                                            // keep their new values.
                                            MessageBox.Show(ruResult2.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return true;
                                        }
                                    }
                                }
                                else {
                                    MessageBox.Show(ruResult.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return true;
                                }
                            }

                            // Writes the chosen user ID into this group. rRow["ID"] is formatted
                            // into the SQL text, so a group with ID 7 and user 3 gives "UPDATE
                            // SKUPINY SET ID_UZIVATEL = 3 WHERE ID = 7".
                            MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINY SET ID_UZIVATEL = {0} WHERE ID = {1}", id_user, rRow["ID"]), SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
                        }
                    }
                }
            }
            else {
                // Reached when the group list itself could not be read; the message comes from the
                // exception that MdbClient returned.
                MessageBox.Show(result.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }

            // Before the DPH groups are read, NULL SEND_SMS and KONTROLOVAT_UCTY values are set to
            // 1. These results are not checked, so a failure here does not stop the repair.
            MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINYDPH SET SEND_SMS = 1 WHERE SEND_SMS IS NULL"), SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
            MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINYDPH SET KONTROLOVAT_UCTY = 1 WHERE KONTROLOVAT_UCTY IS NULL"), SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
            // Subjects with no DIC_ORIGINAL get a copy of their current DIC value.
            MdbClient.ExecuteNonQuery(string.Format("UPDATE SLEDOVANESUBJEKTYDPH SET DIC_ORIGINAL = DIC WHERE DIC_ORIGINAL IS NULL"), SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);

            // Second pass: the same assignment of the catch-all user, run against the DPH groups
            // and UzivateleDPH.
            result = MdbClient.Execute(string.Format("SELECT * FROM SKUPINYDPH ORDER BY NAZEV"), SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);

            if (result.State == DatabaseResult.StateEnum.Successful) {
                using (var rTable = (DataTable)result.Result) {
                    foreach (DataRow rRow in rTable.Rows) {
                        int id_user = -1;

                        if (rRow["ID_UZIVATEL"] == DBNull.Value || (rRow["ID_UZIVATEL"] != DBNull.Value && rRow["ID_UZIVATEL"].ToString().Length == 0)) {
                            if (id_user == -1) {
                                var ruResult = MdbClient.ExecuteScalar(string.Format("SELECT ID FROM UzivateleDPH WHERE NAZEV LIKE 'Nezařazeno'"), SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);

                                if (ruResult.State == DatabaseResult.StateEnum.Successful) {
                                    if (ruResult.Result != null)
                                        id_user = Convert.ToInt32(ruResult.Result);
                                    else {
                                        MdbClient.ExecuteNonQuery("INSERT INTO UzivateleDPH (NAZEV) VALUES('Nezařazeno')", SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);

                                        var ruResult2 = MdbClient.ExecuteScalar(string.Format("SELECT MAX(ID) FROM UzivateleDPH"), SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);

                                        if (ruResult2.State == DatabaseResult.StateEnum.Successful) {
                                            if (ruResult2.Result != null)
                                                id_user = Convert.ToInt32(ruResult2.Result);
                                        }
                                        else {
                                            MessageBox.Show(ruResult2.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return true;
                                        }
                                    }
                                }
                                else {
                                    MessageBox.Show(ruResult.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return true;
                                }
                            }

                            // Same per-group update as in the first pass, aimed at SKUPINYDPH in
                            // the DPH database.
                            MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINYDPH SET ID_UZIVATEL = {0} WHERE ID = {1}", id_user, rRow["ID"]), SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
                        }
                    }
                }
            }
            else {
                // A failed DPH read returns true before the ZP and Central stores are touched.
                MessageBox.Show(result.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }

            // Third pass: the ZP groups, with UzivateleZP as the user table.
            result = MdbClient.Execute(string.Format("SELECT * FROM SKUPINYZP ORDER BY NAZEV"), SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);

            if (result.State == DatabaseResult.StateEnum.Successful) {
                using (var rTable = (DataTable)result.Result) {
                    foreach (DataRow rRow in rTable.Rows) {
                        int id_user = -1;

                        if (rRow["ID_UZIVATEL"] == DBNull.Value || (rRow["ID_UZIVATEL"] != DBNull.Value && rRow["ID_UZIVATEL"].ToString().Length == 0)) {
                            if (id_user == -1) {
                                var ruResult = MdbClient.ExecuteScalar(string.Format("SELECT ID FROM UzivateleZP WHERE NAZEV LIKE 'Nezařazeno'"), SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);

                                if (ruResult.State == DatabaseResult.StateEnum.Successful) {
                                    if (ruResult.Result != null)
                                        id_user = Convert.ToInt32(ruResult.Result);
                                    else {
                                        MdbClient.ExecuteNonQuery("INSERT INTO UzivateleZP (NAZEV) VALUES('Nezařazeno')", SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);

                                        var ruResult2 = MdbClient.ExecuteScalar(string.Format("SELECT MAX(ID) FROM UzivateleZP"), SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);

                                        if (ruResult2.State == DatabaseResult.StateEnum.Successful) {
                                            if (ruResult2.Result != null)
                                                id_user = Convert.ToInt32(ruResult2.Result);
                                        }
                                        else {
                                            MessageBox.Show(ruResult2.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return true;
                                        }
                                    }
                                }
                                else {
                                    MessageBox.Show(ruResult.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return true;
                                }
                            }

                            // Assigns the resolved ZP user ID to the group row.
                            MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINYZP SET ID_UZIVATEL = {0} WHERE ID = {1}", id_user, rRow["ID"]), SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);
                        }
                    }
                }
            }
            else {
                // Stops before the Central pass when the ZP group list cannot be read.
                MessageBox.Show(result.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }

            // Fourth and last pass: the Central groups, with UzivateleCentral as the user table.
            result = MdbClient.Execute(string.Format("SELECT * FROM SKUPINYCentral ORDER BY NAZEV"), SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);

            if (result.State == DatabaseResult.StateEnum.Successful) {
                using (var rTable = (DataTable)result.Result) {
                    foreach (DataRow rRow in rTable.Rows) {
                        int id_user = -1;

                        if (rRow["ID_UZIVATEL"] == DBNull.Value || (rRow["ID_UZIVATEL"] != DBNull.Value && rRow["ID_UZIVATEL"].ToString().Length == 0)) {
                            if (id_user == -1) {
                                var ruResult = MdbClient.ExecuteScalar(string.Format("SELECT ID FROM UzivateleCentral WHERE NAZEV LIKE 'Nezařazeno'"), SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);

                                if (ruResult.State == DatabaseResult.StateEnum.Successful) {
                                    if (ruResult.Result != null)
                                        id_user = Convert.ToInt32(ruResult.Result);
                                    else {
                                        MdbClient.ExecuteNonQuery("INSERT INTO UzivateleCentral (NAZEV) VALUES('Nezařazeno')", SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);

                                        var ruResult2 = MdbClient.ExecuteScalar(string.Format("SELECT MAX(ID) FROM UzivateleCentral"), SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);

                                        if (ruResult2.State == DatabaseResult.StateEnum.Successful) {
                                            if (ruResult2.Result != null)
                                                id_user = Convert.ToInt32(ruResult2.Result);
                                        }
                                        else {
                                            MessageBox.Show(ruResult2.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return true;
                                        }
                                    }
                                }
                                else {
                                    MessageBox.Show(ruResult.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return true;
                                }
                            }

                            // Assigns the resolved Central user ID to the group row.
                            MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINYCentral SET ID_UZIVATEL = {0} WHERE ID = {1}", id_user, rRow["ID"]), SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
                        }
                    }
                }
            }
            else {
                // Even in this last pass, a failed read reports the error and returns true.
                MessageBox.Show(result.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }

            // False means every pass finished without a failed select or lookup, so the caller
            // keeps the dialog open.
            return false;
        }
    }
}
