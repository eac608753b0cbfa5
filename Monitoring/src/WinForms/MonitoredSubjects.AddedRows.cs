/*
 * Adds monitored subjects through a dialog opened from the subject form, merges what the dialog
 * returns into the active module's in-memory DataTable, and then refreshes the displayed rows.
 * Module.CurrentModule picks everything used along the way: the pair of group and user combo
 * boxes, the dialog class, the subject table, the licence limit and the ID counter. Each accepted
 * dialog either overwrites the rows that already match its group and key or appends a new row with
 * the next in-memory ID. For the DPH and dashboard modules the dialog's bank account rows are also
 * merged into a separate account table. Every written row also gets a STATE text value ("ADDED" or
 * "EDITED") that is kept in step with its DataRowState.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Common;
using Monitoring.WinForms.MonitoredSubjectsForms;
using Monitoring.Databases.SledovaneSubjekty;
using System.Net.Http;

namespace Monitoring.WinForms
{
    public partial class MonitoredSubjects : Form
    {
        #region GUI Events

        /// <summary>
        /// Fires when the user adds a row directly in the second grid, not through the dialog path
        /// below.
        /// </summary>
        private void dataGridView2_UserAddedRow(Object sender, DataGridViewRowEventArgs e)
        {
            // Recounts the visible results for the active module so the count matches the grid
            // after the new row appears.
            CountResults(Module.CurrentModule);
        }

        #endregion





        #region ButtonsEvents

        /// <summary>
        /// Has no body, so clicks on cell content in this grid do nothing.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Has no body, so clicks on cell content in this grid do nothing.
        /// </summary>
        private void dataGridView2_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Prepares a value for use inside a single-quoted literal in a DataTable.Select filter
        /// expression.
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            // Convert.ToString turns null or DBNull into an empty string. Doubling each single
            // quote is how the DataColumn expression syntax escapes it, so a name like O'Neil
            // becomes O''Neil and cannot end the literal early.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Runs the add-subject flow for the active module. It repeats the dialog for as long as
        /// the user confirms with Yes, stops on OK, any other result or a reached licence limit,
        /// and reloads the grid once at the end if anything was written.
        /// </summary>
        private void label5_Click(object sender, EventArgs e)
        {
            // Stores the active module's group and user combo boxes in the comboBox and
            // comboBoxUser fields. Every dialog below is built from their selected indices, so
            // this must run before the loop.
            if (Module.CurrentModule == Module.ModuleType.IR)
            { 
                this.comboBox = this.monitoredSubjectMIR1.comboBox1;
                this.comboBoxUser = this.monitoredSubjectMIR1.comboBox2;
            } else if (Module.CurrentModule == Module.ModuleType.DPH) {
                this.comboBox = this.monitoredSubjectDPH1.comboBox1;
                this.comboBoxUser = this.monitoredSubjectDPH1.comboBox2;
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                this.comboBox = this.monitoredSubjectZP1.comboBox1;
                this.comboBoxUser = this.monitoredSubjectZP1.comboBox2;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                this.comboBox = this.monitoredSubjectCentral1.comboBox1;
                this.comboBoxUser = this.monitoredSubjectCentral1.comboBox2;
            }

            // add ends the loop. wasAdded records whether at least one dialog was confirmed, so
            // the reload at the end runs once and not after every dialog.
            bool add = false;
            bool wasAdded = false;
            // Each pass shows one dialog. A Yes result leaves add false and opens a new dialog for
            // the next subject, while OK or a cancel sets add and ends the loop.
            while (!add)
            {
                if (Module.CurrentModule == Module.ModuleType.IR)
                {
                    // The extended application type uses the richer dialog, which also returns
                    // personal fields (RC, JMENO, PRIJMENI, DATUMNAROZENI) and lets the group
                    // decide which fields identify a duplicate.
                    if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                    {
                        // Both combo boxes hold a leading entry at index 0 ahead of the table
                        // rows, so one is subtracted. With the group box on index 3 the dialog
                        // gets 2, and the leading entry gives -1.
                        AddNewSubject_Extended anbw = new AddNewSubject_Extended(comboBox.SelectedIndex - 1, comboBoxUser.SelectedIndex - 1);
                        // The limit is checked before the dialog is shown on every pass, so a Yes
                        // chain also stops once the table reaches Licences.MirMaximumIdentifiers.
                        // The break leaves the while loop, and the reload below still runs if
                        // earlier passes added rows.
                        if (TableOfSubjectsMIR.Rows.Count >= Licences.MirMaximumIdentifiers)
                        {
                            MessageBox.Show(this, "Maximální počet identifikátorů byl dosažen, nelze přidat další.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            break;
                        }
                        anbw.ShowDialog(this);
                        // Yes and OK both save the subject and differ only in whether the loop
                        // continues.
                        if (anbw.DialogResult == DialogResult.OK || anbw.DialogResult == DialogResult.Yes)
                        {
                            // Refreshes the user list or group "1" for the active module before
                            // the row is written, depending on whether the account system is
                            // enabled.
                            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                UpdateUsers(Module.CurrentModule);
                            else
                                UpdateGroups("1", Module.CurrentModule);
                            wasAdded = true;
                            // The identifier values are normalised through BusinessLogic before
                            // they are used in the duplicate filter and stored. The same key can
                            // then match rows stored earlier under a different spelling.
                            anbw.Values_IC = BusinessLogic.ValidateIC(anbw.Values_IC);
                            anbw.Values_RC = BusinessLogic.ValidateRC(anbw.Values_RC);

                            // Gathers the per-group comparison conditions, with " AND " passed as
                            // the separator for joining them.
                            Common.StringBuilder compareQuery = new Common.StringBuilder(" AND ");
                            // Reads the chosen group's row from SKUPINY in the subjects database.
                            // Its COMPARE_* columns say which fields must be equal for a subject
                            // to count as already present in that group.
                            string query = "SELECT * FROM SKUPINY WHERE ID = " + anbw.GroupID.ToString();

                            DatabaseResult databaseResult = MdbClient.Execute(query, SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
                            // Conditions are added only when the query returns a result. Otherwise
                            // compareQuery stays empty and the filter below matches on SKUPINA
                            // alone, so every row of that group counts as a match.
                            if (databaseResult.State == DatabaseResult.StateEnum.Result)
                            {
                                // Only the first returned row is read. Its COMPARE_* flags are
                                // compared as the text "1", so any other value leaves that field
                                // out of the comparison.
                                DataTable tableOfGroup = ((DataTable)databaseResult.Result).Copy();

                                // Each flagged field adds an equality condition with its escaped
                                // dialog value. For example, a group with only COMPARE_IC and
                                // COMPARE_RC set to "1" yields an IC condition and an RC condition
                                // and nothing for the names or birth date.
                                if (tableOfGroup.Rows[0]["COMPARE_NAZEV"].ToString().Equals("1"))
                                    compareQuery.AddString(string.Format("NAZEV='{0}'", EscapeFilterValue(anbw.Values_Nazev)));
                                if (tableOfGroup.Rows[0]["COMPARE_JMENO"].ToString().Equals("1"))
                                    compareQuery.AddString(string.Format("JMENO='{0}'", EscapeFilterValue(anbw.Values_Jmeno)));
                                if (tableOfGroup.Rows[0]["COMPARE_PRIJMENI"].ToString().Equals("1"))
                                    compareQuery.AddString(string.Format("PRIJMENI='{0}'", EscapeFilterValue(anbw.Values_Prijmeni)));
                                if (tableOfGroup.Rows[0]["COMPARE_IC"].ToString().Equals("1"))
                                    compareQuery.AddString(string.Format("IC='{0}'", EscapeFilterValue(anbw.Values_IC)));
                                if (tableOfGroup.Rows[0]["COMPARE_RC"].ToString().Equals("1"))
                                    compareQuery.AddString(string.Format("RC='{0}'", EscapeFilterValue(anbw.Values_RC)));
                                if (tableOfGroup.Rows[0]["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                                    compareQuery.AddString(string.Format("DATUMNAROZENI='{0}'", EscapeFilterValue(anbw.Values_DatumNarozeni)));
                            }
                               
                            // Joins the group condition with the built comparison conditions. With
                            // group 5 and only COMPARE_IC flagged, the filter reads SKUPINA='5'
                            // And IC='…'. With no flags it is just SKUPINA='5'. BuildString is
                            // called twice, once for the length test and once for the text.
                            DataRow[] Rows = TableOfSubjectsMIR.Select("SKUPINA='" + anbw.GroupID.ToString() + "'" + (compareQuery.BuildString().Length > 0 ? " And " + compareQuery.BuildString() : ""));

                            // A match means the subject already exists in this group, so its
                            // descriptive fields are overwritten in place and no new row is
                            // created.
                            if (Rows.Length > 0)
                            {
                                // Every matching row is updated, so duplicates already in the
                                // table all receive the same values.
                                foreach (DataRow ro in Rows)
                                {
                                    ro["NAZEV"] = anbw.Values_Nazev;
                                    ro["ADRESA"] = anbw.Values_Adresa;
                                    ro["USERSYS"] = anbw.Values_UserSys;
                                    ro["POZNAMKA"] = anbw.Values_Poznamka;
                                    ro["RC"] = anbw.Values_RC;
                                    ro["JMENO"] = anbw.Values_Jmeno;
                                    ro["PRIJMENI"] = anbw.Values_Prijmeni;
                                    ro["DATUMNAROZENI"] = anbw.Values_DatumNarozeni;
                                    // Rows still marked ADDED keep that marker and their Added row
                                    // state, so a subject that was never stored stays new.
                                    if (!ro["STATE"].ToString().Equals("ADDED"))
                                    {
                                        // AcceptChanges commits the just-assigned values as the
                                        // row's original version and makes it Unchanged.
                                        // SetModified can only be called on an Unchanged row, so
                                        // this order is required; it leaves the row Modified while
                                        // holding the new values.
                                        ro["STATE"] = "EDITED";
                                        ro.AcceptChanges();
                                        ro.SetModified();
                                    }
                                }
                            }
                            else
                            {
                                // When nothing matches, a new subject row is built from all dialog
                                // values, including the list (SEZNAM) and group (SKUPINA) IDs with
                                // their display names.
                                DataRow ro = TableOfSubjectsMIR.NewRow();
                                // IDs are handed out by pre-incrementing the module counter, so
                                // with CounterMIR at 41 the new row gets ID 42 and the counter
                                // stays at 42 for the next one.
                                CounterMIR++;
                                ro["ID"] = CounterMIR;
                                ro["IC"] = anbw.Values_IC;
                                ro["NAZEV"] = anbw.Values_Nazev;
                                ro["ADRESA"] = anbw.Values_Adresa;
                                ro["USERSYS"] = anbw.Values_UserSys;
                                ro["POZNAMKA"] = anbw.Values_Poznamka;
                                ro["SEZNAM"] = anbw.UserID;
                                ro["SEZNAMSTR"] = anbw.UserName;
                                ro["SKUPINA"] = anbw.GroupID;
                                ro["SKUPINASTR"] = anbw.GroupName;
                                ro["RC"] = anbw.Values_RC;
                                ro["JMENO"] = anbw.Values_Jmeno;
                                ro["PRIJMENI"] = anbw.Values_Prijmeni;
                                ro["DATUMNAROZENI"] = anbw.Values_DatumNarozeni;
                                ro["STATE"] = "ADDED";
                                // The row is added first, because AcceptChanges and SetAdded need
                                // a row that belongs to the table. AcceptChanges turns Added into
                                // Unchanged, and SetAdded, which only accepts Unchanged rows, sets
                                // it back to Added.
                                TableOfSubjectsMIR.Rows.Add(ro);
                                ro.AcceptChanges();
                                ro.SetAdded();
                            }
                        }
                        // Yes means "save and add another": the empty branch leaves add false so
                        // the loop opens a fresh dialog with the same combo selections.
                        if (anbw.DialogResult == DialogResult.Yes)
                        {
                        }
                        else
                        {
                            add = true;
                        }
                    }
                    else
                    {
                        // The non-extended path uses the basic dialog, which returns a single
                        // identifier in Values_IC whose meaning depends on the application type.
                        AddNewSubject anb = new AddNewSubject(comboBox.SelectedIndex - 1, comboBoxUser.SelectedIndex - 1);
                        // The limit is checked before the dialog is shown on every pass, as in the
                        // extended branch.
                        if (TableOfSubjectsMIR.Rows.Count >= Licences.MirMaximumIdentifiers)
                        {
                            MessageBox.Show(this, "Maximální počet identifikátorů byl dosažen, nelze přidat další.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            break;
                        }
                        anb.ShowDialog(this);
                        if (anb.DialogResult == DialogResult.OK || anb.DialogResult == DialogResult.Yes)
                        {
                            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                UpdateUsers(Module.CurrentModule);
                            else
                                UpdateGroups("1", Module.CurrentModule);
                            wasAdded = true;
                            // The default application type and the extended type both treat the
                            // value as an IC.
                            if (AppSettings.AppType == default(AppSettings.AppTypeEnum) || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                            {
                                anb.Values_IC = BusinessLogic.ValidateIC(anb.Values_IC);
                            }
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                            {
                                // FullData tells the two kinds of identifier apart by length:
                                // values longer than 8 characters go to ValidateRC, so a
                                // 10-character value is treated as RC and an 8-character one as
                                // IC.
                                if (anb.Values_IC.Length > 8)
                                {
                                    anb.Values_IC = BusinessLogic.ValidateRC(anb.Values_IC);
                                }
                                else
                                {
                                    anb.Values_IC = BusinessLogic.ValidateIC(anb.Values_IC);
                                }
                            }
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                            {
                                // PrivateData always treats the single identifier as an RC, even
                                // though it stays in the IC column.
                                anb.Values_IC = BusinessLogic.ValidateRC(anb.Values_IC);
                            }

                            // In this path a duplicate is always the same group plus the same
                            // normalised IC value. No group settings are read.
                            DataRow[] Rows = TableOfSubjectsMIR.Select("SKUPINA='" + anb.GroupID.ToString() + "' And IC='" + EscapeFilterValue(anb.Values_IC) + "'");
                            if (Rows.Length > 0)
                            {
                                foreach (DataRow ro in Rows)
                                {
                                    ro["NAZEV"] = anb.Values_Nazev;
                                    ro["ADRESA"] = anb.Values_Adresa;
                                    ro["USERSYS"] = anb.Values_UserSys;
                                    ro["POZNAMKA"] = anb.Values_Poznamka;
                                    // Rows still marked ADDED keep their Added row state. The
                                    // others are marked EDITED and recorded as Modified through
                                    // the AcceptChanges then SetModified pair.
                                    if (!ro["STATE"].ToString().Equals("ADDED"))
                                    {
                                        ro["STATE"] = "EDITED";
                                        ro.AcceptChanges();
                                        ro.SetModified();
                                    }
                                }
                            }
                            else
                            {
                                // A new row here has no personal columns set, because this dialog
                                // does not supply them.
                                DataRow ro = TableOfSubjectsMIR.NewRow();
                                CounterMIR++;
                                ro["ID"] = CounterMIR;
                                ro["IC"] = anb.Values_IC;
                                ro["NAZEV"] = anb.Values_Nazev;
                                ro["ADRESA"] = anb.Values_Adresa;
                                ro["USERSYS"] = anb.Values_UserSys;
                                ro["POZNAMKA"] = anb.Values_Poznamka;
                                ro["SEZNAM"] = anb.UserID;
                                ro["SEZNAMSTR"] = anb.UserName;
                                ro["SKUPINA"] = anb.GroupID;
                                ro["SKUPINASTR"] = anb.GroupName;
                                ro["STATE"] = "ADDED";
                                TableOfSubjectsMIR.Rows.Add(ro);
                                ro.AcceptChanges();
                                ro.SetAdded();
                            }
                        }
                        // A Yes result keeps the loop going for another subject; anything else
                        // sets add and ends it.
                        if (anb.DialogResult == DialogResult.Yes)
                        {
                        }
                        else
                        {
                            add = true;
                        }
                    }
                }
                else if (Module.CurrentModule == Module.ModuleType.DPH)
                {
                    // The DPH limit is checked before the dialog is built, and reaching it leaves
                    // the loop with its own message caption.
                    if (TableOfSubjectsDPH.Rows.Count >= Licences.MDPHMaximumIdentifiers)
                    {
                        MessageBox.Show(this, "Maximální počet identifikátorů byl dosažen, nelze přidat další.", "Monitoring nespolehlivých plátců DPH", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    }

                    // The DPH dialog also carries its own table of bank account rows
                    // (TableOfSubjectsDPHUcty), which is merged below.
                    AddNewSubjectDPH anb = new AddNewSubjectDPH(comboBox.SelectedIndex - 1, comboBoxUser.SelectedIndex - 1);
                    anb.ShowDialog(this);
                    if (anb.DialogResult == DialogResult.OK || anb.DialogResult == DialogResult.Yes)
                    {
                        if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                            UpdateUsers(Module.CurrentModule);
                        else
                            UpdateGroups("1", Module.CurrentModule);
                        wasAdded = true;
                        // Both IC and DIC are normalised. DIC is the key used to find existing DPH
                        // subjects.
                        anb.Values_IC = BusinessLogic.ValidateIC(anb.Values_IC);
                        anb.Values_DIC = CommonDPH.ValidateDIC(anb.Values_DIC);


                        // An existing DPH subject is one in the same group with the same
                        // normalised DIC.
                        DataRow[] RowsDPH = TableOfSubjectsDPH.Select("SKUPINA='" + anb.GroupID.ToString() + "' And DIC='" + EscapeFilterValue(anb.Values_DIC) + "'");
                        if (RowsDPH.Length > 0)
                        {
                            foreach (DataRow ro in RowsDPH)
                            {
                                ro["IC"] = anb.Values_IC;
                                ro["NAZEV"] = anb.Values_Nazev;
                                ro["ADRESA"] = anb.Values_Adresa;
                                ro["USERSYS"] = anb.Values_UserSys;
                                ro["POZNAMKA"] = anb.Values_Poznamka;
                                if (!ro["STATE"].ToString().Equals("ADDED"))
                                {
                                    ro["STATE"] = "EDITED";
                                    ro.AcceptChanges();
                                    ro.SetModified();
                                }

                                // For every existing subject that matched, each account from the
                                // dialog is merged into the form's account table. The match runs
                                // over the whole account table, not only over rows whose
                                // ID_SUBJEKTU is this subject.
                                foreach (DataRow rou in anb.TableOfSubjectsDPHUcty.Rows)
                                {
                                    DataRow[] RowsDPHUcty = null;
                                    // When the dialog account has an IBAN, a row matches on either
                                    // the account number or the IBAN. Without one, only UCET is
                                    // compared, so an empty IBAN never matches other accounts that
                                    // also lack one.
                                    if (rou["IBAN"].ToString().Length > 0)
                                        RowsDPHUcty = TableOfSubjectsDPHUcty.Select(string.Format("(UCET = '{0}' OR IBAN = '{1}')", EscapeFilterValue(rou["UCET"]), EscapeFilterValue(rou["IBAN"])));
                                    else
                                        RowsDPHUcty = TableOfSubjectsDPHUcty.Select(string.Format("(UCET = '{0}')", EscapeFilterValue(rou["UCET"])));

                                    // Matched account rows get all the account fields overwritten.
                                    // Their STATEUCTY marker follows the same ADDED or EDITED rule
                                    // as the subject rows.
                                    if (RowsDPHUcty.Length > 0)
                                    {
                                        foreach (DataRow rouedit in RowsDPHUcty)
                                        {
                                            rouedit["UCET"] = rou["UCET"];
                                            rouedit["IBAN"] = rou["IBAN"];
                                            rouedit["PREDCISLI"] = rou["PREDCISLI"];
                                            rouedit["CISLO"] = rou["CISLO"];
                                            rouedit["KODBANKY"] = rou["KODBANKY"];
                                            // AcceptChanges then SetModified records the edit as a
                                            // Modified row. Rows still marked ADDED stay Added.
                                            if (!rouedit["STATEUCTY"].ToString().Equals("ADDED"))
                                            {
                                                rouedit["STATEUCTY"] = "EDITED";
                                                rouedit.AcceptChanges();
                                                rouedit.SetModified();
                                            }
                                        }
                                    } else {
                                        // An unmatched account becomes a new row with the next
                                        // CounterDPHUcty ID.
                                        DataRow roudataRow = TableOfSubjectsDPHUcty.NewRow();
                                        CounterDPHUcty++;
                                        roudataRow["ID"] = CounterDPHUcty;
                                        // ID_SUBJEKTU links the account to the subject row being
                                        // updated. If two subject rows matched, the second pass
                                        // finds the accounts added during the first one and
                                        // updates them instead of adding them again.
                                        roudataRow["ID_SUBJEKTU"] = ro["ID"];
                                        roudataRow["UCET"] = rou["UCET"];
                                        roudataRow["IBAN"] = rou["IBAN"];
                                        roudataRow["PREDCISLI"] = rou["PREDCISLI"];
                                        roudataRow["CISLO"] = rou["CISLO"];
                                        roudataRow["KODBANKY"] = rou["KODBANKY"];
                                        roudataRow["STATEUCTY"] = "ADDED";
                                        TableOfSubjectsDPHUcty.Rows.Add(roudataRow);
                                        roudataRow.AcceptChanges();
                                        roudataRow.SetAdded();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A new DPH subject stores the normalised DIC twice: in DIC and in
                            // DIC_ORIGINAL.
                            DataRow ro = TableOfSubjectsDPH.NewRow();
                            CounterDPH++;
                            ro["ID"] = CounterDPH;
                            ro["IC"] = anb.Values_IC;
                            ro["DIC"] = anb.Values_DIC;
                            // DIC_ORIGINAL starts equal to DIC, which keeps the DIC the subject
                            // was created with next to the editable DIC column.
                            ro["DIC_ORIGINAL"] = anb.Values_DIC;
                            ro["NAZEV"] = anb.Values_Nazev;
                            ro["ADRESA"] = anb.Values_Adresa;
                            ro["USERSYS"] = anb.Values_UserSys;
                            ro["POZNAMKA"] = anb.Values_Poznamka;
                            ro["SEZNAM"] = anb.UserID;
                            ro["SEZNAMSTR"] = anb.UserName;
                            ro["SKUPINA"] = anb.GroupID;
                            ro["SKUPINASTR"] = anb.GroupName;
                            ro["STATE"] = "ADDED";
                            TableOfSubjectsDPH.Rows.Add(ro);
                            ro.AcceptChanges();
                            ro.SetAdded();

                        
                            // Every account from the dialog is added for a new subject without any
                            // duplicate search.
                            foreach (DataRow rou in anb.TableOfSubjectsDPHUcty.Rows)
                            {
                                DataRow rouedit = TableOfSubjectsDPHUcty.NewRow();
                                CounterDPHUcty++;
                                rouedit["ID"] = CounterDPHUcty;
                                // CounterDPH was incremented for the new subject just above, so it
                                // equals that row's ID. For example, subject ID 7 gives its
                                // accounts ID_SUBJEKTU 7.
                                rouedit["ID_SUBJEKTU"] = CounterDPH;
                                rouedit["UCET"] = rou["UCET"];
                                rouedit["IBAN"] = rou["IBAN"];
                                rouedit["PREDCISLI"] = rou["PREDCISLI"];
                                rouedit["CISLO"] = rou["CISLO"];
                                rouedit["KODBANKY"] = rou["KODBANKY"];
                                rouedit["STATEUCTY"] = "ADDED";
                                TableOfSubjectsDPHUcty.Rows.Add(rouedit);
                                rouedit.AcceptChanges();
                                rouedit.SetAdded();
                            }
                        }
                    }
                    // A Yes result keeps the loop going for another DPH subject; anything else
                    // sets add and ends it.
                    if (anb.DialogResult == DialogResult.Yes)
                    {
                    }
                    else
                    {
                        add = true;
                    }
                }
                else if (Module.CurrentModule == Module.ModuleType.ZP)
                {
                    // The ZP module reuses the basic dialog, but its key is always treated as an
                    // IC, whatever the application type.
                    AddNewSubject anb = new AddNewSubject(comboBox.SelectedIndex - 1, comboBoxUser.SelectedIndex - 1);
                    // The ZP limit is checked before the dialog is shown. The message uses the
                    // same caption as the IR branch.
                    if (TableOfSubjectsZP.Rows.Count >= Licences.MZPMaximumIdentifiers)
                    {
                        MessageBox.Show(this, "Maximální počet identifikátorů byl dosažen, nelze přidat další.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    }
                    anb.ShowDialog(this);
                    if (anb.DialogResult == DialogResult.OK || anb.DialogResult == DialogResult.Yes)
                    {
                        if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                            UpdateUsers(Module.CurrentModule);
                        else
                            UpdateGroups("1", Module.CurrentModule);
                        wasAdded = true;
                        // Only IC is normalised for ZP, and it is the whole duplicate key together
                        // with the group.
                        anb.Values_IC = BusinessLogic.ValidateIC(anb.Values_IC);

                        // An existing ZP subject is one in the same group with the same normalised
                        // IC. Matches are updated in place and recorded as Modified unless they
                        // are still marked ADDED.
                        DataRow[] Rows = TableOfSubjectsZP.Select("SKUPINA='" + anb.GroupID.ToString() + "' And IC='" + EscapeFilterValue(anb.Values_IC) + "'");
                        if (Rows.Length > 0)
                        {
                            foreach (DataRow ro in Rows)
                            {
                                ro["NAZEV"] = anb.Values_Nazev;
                                ro["ADRESA"] = anb.Values_Adresa;
                                ro["USERSYS"] = anb.Values_UserSys;
                                ro["POZNAMKA"] = anb.Values_Poznamka;
                                if (!ro["STATE"].ToString().Equals("ADDED"))
                                {
                                    ro["STATE"] = "EDITED";
                                    ro.AcceptChanges();
                                    ro.SetModified();
                                }
                            }
                        }
                        else
                        {
                            // The new ZP row takes the next CounterZP ID and the same fields as a
                            // basic IR subject.
                            DataRow ro = TableOfSubjectsZP.NewRow();
                            CounterZP++;
                            ro["ID"] = CounterZP;
                            ro["IC"] = anb.Values_IC;
                            ro["NAZEV"] = anb.Values_Nazev;
                            ro["ADRESA"] = anb.Values_Adresa;
                            ro["USERSYS"] = anb.Values_UserSys;
                            ro["POZNAMKA"] = anb.Values_Poznamka;
                            ro["SEZNAM"] = anb.UserID;
                            ro["SEZNAMSTR"] = anb.UserName;
                            ro["SKUPINA"] = anb.GroupID;
                            ro["SKUPINASTR"] = anb.GroupName;
                            ro["STATE"] = "ADDED";
                            TableOfSubjectsZP.Rows.Add(ro);
                            ro.AcceptChanges();
                            ro.SetAdded();
                        }
                    }
                    // A Yes result keeps the loop going for another ZP subject; anything else sets
                    // add and ends it.
                    if (anb.DialogResult == DialogResult.Yes)
                    {
                    }
                    else
                    {
                        add = true;
                    }
                }
                else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                {

                    // The dashboard branch checks no licence limit and uses its own dialog, which,
                    // like the DPH one, returns IC, DIC and an account table.
                    AddNewSubjectCentral anb = new AddNewSubjectCentral(comboBox.SelectedIndex - 1, comboBoxUser.SelectedIndex - 1);
                    anb.ShowDialog(this);
                    // Yes and OK both save the subject; only Yes keeps the loop going afterwards.
                    if (anb.DialogResult == DialogResult.OK || anb.DialogResult == DialogResult.Yes)
                    {
                        if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                            UpdateUsers(Module.CurrentModule);
                        else
                            UpdateGroups("1", Module.CurrentModule);
                        wasAdded = true;
                        // IC and DIC are normalised the same way as in the DPH branch, and the
                        // normalised DIC is the duplicate key.
                        anb.Values_IC = BusinessLogic.ValidateIC(anb.Values_IC);
                        anb.Values_DIC = CommonDPH.ValidateDIC(anb.Values_DIC);


                        // An existing dashboard subject is one in the same group with the same
                        // normalised DIC, searched in TableOfSubjectsCentral.
                        DataRow[] RowsDPH = TableOfSubjectsCentral.Select("SKUPINA='" + anb.GroupID.ToString() + "' And DIC='" + EscapeFilterValue(anb.Values_DIC) + "'");
                        if (RowsDPH.Length > 0)
                        {
                            foreach (DataRow ro in RowsDPH)
                            {
                                ro["IC"] = anb.Values_IC;
                                ro["NAZEV"] = anb.Values_Nazev;
                                ro["ADRESA"] = anb.Values_Adresa;
                                ro["USERSYS"] = anb.Values_UserSys;
                                ro["POZNAMKA"] = anb.Values_Poznamka;
                                if (!ro["STATE"].ToString().Equals("ADDED"))
                                {
                                    ro["STATE"] = "EDITED";
                                    ro.AcceptChanges();
                                    ro.SetModified();
                                }

                                // Merges each dialog account into TableOfSubjectsCentralUcty with
                                // the same rules as the DPH branch. The UCET or IBAN match covers
                                // the whole account table.
                                foreach (DataRow rou in anb.TableOfSubjectsCentralUcty.Rows)
                                {
                                    DataRow[] RowsCentralUcty = null;
                                    // An empty IBAN narrows the search to UCET alone, so accounts
                                    // that have no IBAN do not all match one another.
                                    if (rou["IBAN"].ToString().Length > 0)
                                        RowsCentralUcty = TableOfSubjectsCentralUcty.Select(string.Format("(UCET = '{0}' OR IBAN = '{1}')", EscapeFilterValue(rou["UCET"]), EscapeFilterValue(rou["IBAN"])));
                                    else
                                        RowsCentralUcty = TableOfSubjectsCentralUcty.Select(string.Format("(UCET = '{0}')", EscapeFilterValue(rou["UCET"])));

                                    if (RowsCentralUcty.Length > 0)
                                    {
                                        foreach (DataRow rouedit in RowsCentralUcty)
                                        {
                                            rouedit["UCET"] = rou["UCET"];
                                            rouedit["IBAN"] = rou["IBAN"];
                                            rouedit["PREDCISLI"] = rou["PREDCISLI"];
                                            rouedit["CISLO"] = rou["CISLO"];
                                            rouedit["KODBANKY"] = rou["KODBANKY"];
                                            if (!rouedit["STATEUCTY"].ToString().Equals("ADDED"))
                                            {
                                                rouedit["STATEUCTY"] = "EDITED";
                                                rouedit.AcceptChanges();
                                                rouedit.SetModified();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An unmatched account is added with the next
                                        // CounterCentralUcty ID and linked to the matched subject
                                        // through its ID.
                                        DataRow roudataRow = TableOfSubjectsCentralUcty.NewRow();
                                        CounterCentralUcty++;
                                        roudataRow["ID"] = CounterCentralUcty;
                                        roudataRow["ID_SUBJEKTU"] = ro["ID"];
                                        roudataRow["UCET"] = rou["UCET"];
                                        roudataRow["IBAN"] = rou["IBAN"];
                                        roudataRow["PREDCISLI"] = rou["PREDCISLI"];
                                        roudataRow["CISLO"] = rou["CISLO"];
                                        roudataRow["KODBANKY"] = rou["KODBANKY"];
                                        roudataRow["STATEUCTY"] = "ADDED";
                                        TableOfSubjectsCentralUcty.Rows.Add(roudataRow);
                                        roudataRow.AcceptChanges();
                                        roudataRow.SetAdded();
                                    }
                                }
                                
                            }
                        }
                        else
                        {
                            // A new dashboard subject takes the next CounterCentral ID. Unlike the
                            // DPH branch, it stores no DIC_ORIGINAL.
                            DataRow ro = TableOfSubjectsCentral.NewRow();
                            CounterCentral++;
                            ro["ID"] = CounterCentral;
                            ro["IC"] = anb.Values_IC;
                            ro["DIC"] = anb.Values_DIC;
                            ro["NAZEV"] = anb.Values_Nazev;
                            ro["ADRESA"] = anb.Values_Adresa;
                            ro["USERSYS"] = anb.Values_UserSys;
                            ro["POZNAMKA"] = anb.Values_Poznamka;
                            ro["SEZNAM"] = anb.UserID;
                            ro["SEZNAMSTR"] = anb.UserName;
                            ro["SKUPINA"] = anb.GroupID;
                            ro["SKUPINASTR"] = anb.GroupName;
                            ro["STATE"] = "ADDED";
                            TableOfSubjectsCentral.Rows.Add(ro);
                            ro.AcceptChanges();
                            ro.SetAdded();


                            // All dialog accounts are added as new rows for the new subject, each
                            // linked through the subject row's ID.
                            foreach (DataRow rou in anb.TableOfSubjectsCentralUcty.Rows)
                            {
                                DataRow rouedit = TableOfSubjectsCentralUcty.NewRow();
                                CounterCentralUcty++;
                                rouedit["ID"] = CounterCentralUcty;
                                rouedit["ID_SUBJEKTU"] = ro["ID"];
                                rouedit["UCET"] = rou["UCET"];
                                rouedit["IBAN"] = rou["IBAN"];
                                rouedit["PREDCISLI"] = rou["PREDCISLI"];
                                rouedit["CISLO"] = rou["CISLO"];
                                rouedit["KODBANKY"] = rou["KODBANKY"];
                                rouedit["STATEUCTY"] = "ADDED";
                                TableOfSubjectsCentralUcty.Rows.Add(rouedit);
                                rouedit.AcceptChanges();
                                rouedit.SetAdded();
                            }
                            
                        }
                    }
                    // A Yes result keeps the loop going for another dashboard subject; anything
                    // else sets add and ends it.
                    if (anb.DialogResult == DialogResult.Yes)
                    {

                    }
                    else
                    {
                        add = true;
                    }
                }
            }

            // The grid is refreshed once after the loop, and only if at least one dialog was
            // confirmed. The refresh uses the current combo selections.
            if (wasAdded)
                this.reloadDataFromMemory();
        }

        /// 
        /// Relaoding data from memory
        /// 
        private void reloadDataFromMemory()
        {
            // Picks the active module's group and user combo boxes again, as label5_Click does,
            // because the filter values come from their current selections.
            ComboBox groupings = null;
            ComboBox user = null;
            if (Module.CurrentModule == Module.ModuleType.IR)
            { 
                groupings = this.monitoredSubjectMIR1.comboBox1;
                user = this.monitoredSubjectMIR1.comboBox2;
            } else if (Module.CurrentModule == Module.ModuleType.DPH) {
                groupings = this.monitoredSubjectDPH1.comboBox1;
                user = this.monitoredSubjectDPH1.comboBox2;
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                groupings = this.monitoredSubjectZP1.comboBox1;
                user = this.monitoredSubjectZP1.comboBox2;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                groupings = this.monitoredSubjectCentral1.comboBox1;
                user = this.monitoredSubjectCentral1.comboBox2;
            }

            // With the account system enabled and a real user selected (index above 0), the table
            // is filtered by that user and, if one is selected, by group. Both IDs are read from
            // the first column of the module's Users and Groups tables at SelectedIndex - 1, which
            // skips the leading combo entry.
            if (user.SelectedIndex > 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
            {
                if (Module.CurrentModule == Module.ModuleType.IR)
                {
                    // For example, user index 2 and group index 0 pass the ID from Users.Rows[1]
                    // and an empty group, so the group filter is left empty.
                    this.UpdateTableOfSubjects(this.Users.Rows[user.SelectedIndex - 1].ItemArray[0].ToString(), groupings.SelectedIndex > 0 ? this.Groups.Rows[groupings.SelectedIndex - 1].ItemArray[0].ToString() : "", Module.CurrentModule);
                }
                else if (Module.CurrentModule == Module.ModuleType.DPH)
                {
                    this.UpdateTableOfSubjects(this.UsersDPH.Rows[user.SelectedIndex - 1].ItemArray[0].ToString(), groupings.SelectedIndex > 0 ? this.GroupsDPH.Rows[groupings.SelectedIndex - 1].ItemArray[0].ToString() : "", Module.CurrentModule);
                }
                else if (Module.CurrentModule == Module.ModuleType.ZP)
                {
                    this.UpdateTableOfSubjects(this.UsersZP.Rows[user.SelectedIndex - 1].ItemArray[0].ToString(), groupings.SelectedIndex > 0 ? this.GroupsZP.Rows[groupings.SelectedIndex - 1].ItemArray[0].ToString() : "", Module.CurrentModule);
                }
                else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                {
                    this.UpdateTableOfSubjects(this.UsersCentral.Rows[user.SelectedIndex - 1].ItemArray[0].ToString(), groupings.SelectedIndex > 0 ? this.GroupsCentral.Rows[groupings.SelectedIndex - 1].ItemArray[0].ToString() : "", Module.CurrentModule);
                }
            }
            else if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
            {
                // Without the account system the user filter is always empty and only the selected
                // group, if any, narrows the table.
                if (Module.CurrentModule == Module.ModuleType.IR)
                {
                    this.UpdateTableOfSubjects("", groupings.SelectedIndex > 0 ? this.Groups.Rows[groupings.SelectedIndex - 1].ItemArray[0].ToString() : "", Module.CurrentModule);
                }
                else if (Module.CurrentModule == Module.ModuleType.DPH)
                {
                    this.UpdateTableOfSubjects("", groupings.SelectedIndex > 0 ? this.GroupsDPH.Rows[groupings.SelectedIndex - 1].ItemArray[0].ToString() : "", Module.CurrentModule);
                }
                else if (Module.CurrentModule == Module.ModuleType.ZP)
                {
                    this.UpdateTableOfSubjects("", groupings.SelectedIndex > 0 ? this.GroupsZP.Rows[groupings.SelectedIndex - 1].ItemArray[0].ToString() : "", Module.CurrentModule);
                }
                else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                {
                    this.UpdateTableOfSubjects("", groupings.SelectedIndex > 0 ? this.GroupsCentral.Rows[groupings.SelectedIndex - 1].ItemArray[0].ToString() : "", Module.CurrentModule);
                }
            }
            else
            {
                // Reached when the account system is enabled but no user is selected, so neither
                // filter is applied.
                this.UpdateTableOfSubjects("", "", Module.CurrentModule);
            }
        }

        /// <summary>
        /// Keeps the four module containers the size of panel12. Only the active module's container
        /// is placed at the origin, and the others are moved a full panel width to the side,
        /// outside the panel's visible area.
        /// </summary>
        private void panel12_Resize(object sender, EventArgs e)
        {
            // All four containers are resized on every resize, so whichever one becomes active
            // later already fits the panel.
            this.IR_Container.Size = new System.Drawing.Size(this.panel12.Width, this.panel12.Height);
            this.DPH_Container.Size = new System.Drawing.Size(this.panel12.Width, this.panel12.Height);
            this.ZP_Container.Size = new System.Drawing.Size(this.panel12.Width, this.panel12.Height);
            this.CENTRAL_Container.Size = new System.Drawing.Size(this.panel12.Width, this.panel12.Height);
            // For example, with a panel 800 pixels wide in IR mode, IR sits at (0,0) and the other
            // three at x = 800, just past the right edge.
            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                this.IR_Container.Location = new System.Drawing.Point(0, 0);
                this.DPH_Container.Location = new Point(this.panel12.Size.Width, 0);
                this.ZP_Container.Location = new Point(this.panel12.Size.Width, 0);
                this.CENTRAL_Container.Location = new Point(this.panel12.Size.Width, 0);
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                // In DPH mode IR and ZP are placed one panel width to the left (x = -800 for an
                // 800-pixel panel), while the dashboard container stays to the right.
                this.IR_Container.Location = new Point(-1 * this.panel12.Size.Width, 1);
                this.DPH_Container.Location = new System.Drawing.Point(0, 0);
                this.ZP_Container.Location = new Point(-1 * this.panel12.Size.Width, 1);
                this.CENTRAL_Container.Location = new Point(this.panel12.Size.Width, 0);
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                this.IR_Container.Location = new Point(this.panel12.Size.Width, 1);
                this.DPH_Container.Location = new Point(this.panel12.Size.Width, 0);
                this.ZP_Container.Location = new System.Drawing.Point(0, 0);
                this.CENTRAL_Container.Location = new Point(this.panel12.Size.Width, 0);
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                // In dashboard mode the three other containers sit one panel width to the right,
                // and only the dashboard container is at the origin.
                this.IR_Container.Location = new Point(this.panel12.Size.Width, 1);
                this.DPH_Container.Location = new Point(this.panel12.Size.Width, 0);
                this.ZP_Container.Location = new Point(this.panel12.Size.Width, 0);
                this.CENTRAL_Container.Location = new System.Drawing.Point(0, 0);
            }
        }

        #endregion
    }
}
