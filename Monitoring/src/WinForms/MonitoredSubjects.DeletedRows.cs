/*
 * Handles user actions on the subject grids of the MonitoredSubjects form for the four modules IR,
 * DPH, ZP and DASHBOARD. Each handler first uses Module.CurrentModule to choose that module's
 * grid, DataTable and Zmena* flag, then works only on those. Deleting a subject cascades: the
 * subject is found by ID, the monitoring database is queried for its rows in the export SledIdent
 * tables whose profile belongs to everyone, to the subject's SEZNAM, or to that SEZNAM and the
 * subject's SKUPINA, and those rows, the DPH or DASHBOARD accounts, and finally the subject are
 * marked deleted with DataRow.Delete. Selecting a row reloads the accounts grid, the IC link fills
 * the name and address from Ares, and CountResults redraws the count label and lays out the panels
 * after rows are added or deleted.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using DatabaseTable = System.Data.DataTable;
using DatabaseValue = System.Data.DataRow;

using Common;








using Monitoring.Adapters;

using Settings = Monitoring.Properties.Settings;


using MdbDatabase;

namespace Monitoring.WinForms
{
    public partial class MonitoredSubjects : Form
    {
        // escapes value for use inside quoted SQL literal
        private static string EscapeSqlValue(object value)
        {
            // Convert.ToString turns null or DBNull into an empty string, and each single quote is
            // doubled so the value can sit between quotes in a SQL literal; for example O'Neil
            // becomes O''Neil.
            return Convert.ToString(value).Replace("'", "''");
        }

        // when user deleted any row
        private void dataGridView1_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // e.Row is the grid row that was just removed; its ID cell leads to the DataRow in the
            // module's subject table. CountResults runs at the end in every case, even when no
            // subject was found and nothing was deleted.
            using (DataGridViewRow Row = e.Row)
            {
                // This stays -1 only when the current module is none of the four handled below.
                int indexIDColumn = -1;

                // Each branch sets that module's Zmena* flag before anything is deleted, and reads
                // the position of the ID column by name from that module's grid.
                if (Module.CurrentModule == Module.ModuleType.IR)
                {
                    Zmena = true;
                    indexIDColumn = monitoredSubjectMIR1.dataGridView1.Columns["ID"].Index;
                }
                else if (Module.CurrentModule == Module.ModuleType.DPH)
                {
                    ZmenaDPH = true;
                    indexIDColumn = monitoredSubjectDPH1.dataGridView1.Columns["ID"].Index;
                }
                else if (Module.CurrentModule == Module.ModuleType.ZP)
                {
                    ZmenaZP = true;
                    indexIDColumn = monitoredSubjectZP1.dataGridView1.Columns["ID"].Index;
                }
                else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                {
                    ZmenaCentral = true;
                    indexIDColumn = monitoredSubjectCentral1.dataGridView1.Columns["ID"].Index;
                }

                // delete subject in tableOfSubjects
                if (Row.Cells[indexIDColumn].Value != null)
                {
                    // Stays null when the module matches no branch or the table has no row with
                    // this key; the whole cascade is then skipped.
                    DataRow Subject = null;

                    // Rows.Find searches by the table's primary key, so the ID cell is converted
                    // to an int first; for example a cell holding "12" or 12 looks up key 12.
                    if (Module.CurrentModule == Module.ModuleType.IR)
                        Subject = this.TableOfSubjectsMIR.Rows.Find(Convert.ToInt32(Row.Cells[indexIDColumn].Value));
                    else if (Module.CurrentModule == Module.ModuleType.DPH)
                        Subject = this.TableOfSubjectsDPH.Rows.Find(Convert.ToInt32(Row.Cells[indexIDColumn].Value));
                    else if (Module.CurrentModule == Module.ModuleType.ZP)
                        Subject = this.TableOfSubjectsZP.Rows.Find(Convert.ToInt32(Row.Cells[indexIDColumn].Value));
                    else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                        Subject = this.TableOfSubjectsCentral.Rows.Find(Convert.ToInt32(Row.Cells[indexIDColumn].Value));

                    // Subject is deleted last because every query below reads its IC, DIC, SEZNAM,
                    // SKUPINA and ID fields, and reading fields of a row already in Deleted state
                    // throws DeletedRowInaccessibleException.
                    if (Subject != null)
                    {
                        // delete rows in MIRModuleExportFileMail for actual subject (if exist)
                        if (Module.CurrentModule == Module.ModuleType.IR)
                        {
                            // One variable holds each query result in turn; each result is checked
                            // for OK on its own, so a failed query only skips that one table.
                            DatabaseResult TemporaryTable = null;

                            // FullDataExtended decides which fields to compare from the subject's
                            // group, while the other app types use fixed IC or RC matching.
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                            {
                                // MAKES MORE SPECIFIC DELETING
                                // first we want to load row from SledovaneSubjekty and check which values of it are set for compare, so we can know what will be compared (NAZEVOSOBY/JMENO/PRIJMENI/IC/RC/DATUMNAROZENI)
                                String compareSQL = "SELECT * FROM SKUPINY WHERE ID = " + Subject["SKUPINA"]?.ToString();
                                // This group lookup uses MdbClient with the SledovaneSubjekty
                                // database path and password, whereas the deletion queries below
                                // use MonitoringMdbClient; SKUPINA goes into the ID comparison
                                // without quotes, as a number.
                                DatabaseResult DatabaseGroups = MdbClient.Execute(compareSQL, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                                if (DatabaseGroups.State == DatabaseResult.StateEnum.OK)
                                {
                                    // Only Rows[0] is read, so the group must exist; with no
                                    // SKUPINY row for this SKUPINA the indexer throws. Each
                                    // COMPARE_ flag counts only when its text equals "1", so a
                                    // stored value such as -1 or True turns that comparison off.
                                    System.Data.DataTable currentDatagridDBTable = ((System.Data.DataTable)(DatabaseGroups.Result)).Copy();

                                    // now is created string for select command which will find all rows with same values in subject and group, then will be deleted (because rows are same and will be deleted i also delete rows with different groups/users)
                                    Common.StringBuilder builder = new Common.StringBuilder(" AND ");
                                    // in builder is stored string with list of values of subject
                                    if (currentDatagridDBTable.Rows[0]["COMPARE_NAZEV"].ToString().Equals("1")) builder.AddString(String.Format("TBL2.NAZEVOSOBY = '{0}'", EscapeSqlValue(Subject["NAZEV"])));
                                    // Each enabled flag adds one equality on the joined
                                    // SUBJEKTYFULL columns, using the subject's value with its
                                    // quotes escaped; for example COMPARE_IC = "1" and IC 12345678
                                    // adds TBL2.IC = '12345678'.
                                    if (currentDatagridDBTable.Rows[0]["COMPARE_JMENO"].ToString().Equals("1")) builder.AddString(String.Format("TBL2.JMENO = '{0}'", EscapeSqlValue(Subject["JMENO"])));
                                    if (currentDatagridDBTable.Rows[0]["COMPARE_PRIJMENI"].ToString().Equals("1")) builder.AddString(String.Format("TBL2.NAZEVOSOBY = '{0}'", EscapeSqlValue(Subject["PRIJMENI"])));
                                    if (currentDatagridDBTable.Rows[0]["COMPARE_IC"].ToString().Equals("1")) builder.AddString(String.Format("TBL2.IC = '{0}'", EscapeSqlValue(Subject["IC"])));
                                    if (currentDatagridDBTable.Rows[0]["COMPARE_RC"].ToString().Equals("1")) builder.AddString(String.Format("TBL2.RC = '{0}'", EscapeSqlValue(Subject["RC"])));
                                    if (currentDatagridDBTable.Rows[0]["COMPARE_DATUMNAROZENI"].ToString().Equals("1")) builder.AddString(String.Format("TBL2.DATUMNAROZENI = '{0}'", EscapeSqlValue(Subject["DATUMNAROZENI"])));
                                    // The group condition is added whatever the flags say, and
                                    // unquoted because SKUPINA is numeric. With only COMPARE_IC
                                    // set and SKUPINA 4, the conditions are TBL2.IC = '…' and
                                    // TBL2.SKUPINA = 4.
                                    builder.AddString(String.Format("TBL2.SKUPINA = {0}", Subject["SKUPINA"]));

                                    // STEP 1: DELETE FROM ASYNC DATABASE
                                    // now get rows where are similar subjects
                                    if (builder.BuildString().Length > 0)
                                    {
                                        // now load rows from FullData which will be deleted from MIRModuleExportFileMailSledIdent (subject is have to have same A) SPZ and B) IC/RC)
                                        TemporaryTable = MonitoringMdbClient.Execute(
                                            String.Format(
                                                    "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT TBL1.*, TBL2.IC, TBL2.RC FROM MIRModuleExportFileMailSledIdent AS TBL1 INNER JOIN SUBJEKTYFULL AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.SPISZNACKA WHERE " + builder.BuildString() + ") AS TBL1 INNER JOIN MIRModuleExportFileMailProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                                    "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {0} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {0} AND TBL2.SKUPINA = {1})",
                                                    Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                            ),
                                            MonitoringDatabase.SledovaneSubjekty
                                        );

                                        // The query just run joins
                                        // MIRModuleExportFileMailSledIdent to SUBJEKTYFULL on
                                        // IDENTIFIKATOR = SPISZNACKA, filtered by the built
                                        // conditions, and then to the profiles on PROFILE_ID. It
                                        // keeps profiles with UZIVATEL -1 and SKUPINA -1, or
                                        // UZIVATEL equal to SEZNAM with SKUPINA -1 or the
                                        // subject's SKUPINA. An empty SEZNAM is replaced by 1; for
                                        // example SEZNAM "" and SKUPINA 4 keeps profiles (-1,-1),
                                        // (1,-1) and (1,4).
                                        if (TemporaryTable.State == DatabaseResult.StateEnum.OK)
                                        {
                                            // The using block disposes the result table once every
                                            // matching row has been handled.
                                            using (DatabaseTable TableOfSubjectsInSledIdentFull = (DatabaseTable)(TemporaryTable.Result))
                                            {
                                                foreach (DatabaseValue SubjectInSledIdentFull in TableOfSubjectsInSledIdentFull.Rows)
                                                {
                                                    // Each ID from the query is looked up in the rows
                                                    // held by adapterSledIdent, so the deletion goes
                                                    // through the in-memory data and not through a
                                                    // DELETE statement.
                                                    DatabaseValue SubjectRow = this.adapterSledIdent.Find(Convert.ToInt32(SubjectInSledIdentFull["ID"]));

                                                    // An ID the adapter does not hold gives null and is
                                                    // skipped; Delete only sets the row state to
                                                    // Deleted, so the row stays in its table until
                                                    // changes are accepted or written.
                                                    if (SubjectRow != null)
                                                        SubjectRow.Delete();
                                                }
                                            }
                                        }

                                        // STEP 2: DELETE FROM SYNC DATABASE
                                        // now load rows from FullData which will be deleted from MIRModuleExportDatabaseSledIdent (subject is have to have same A) SPZ and B) IC/RC)
                                        TemporaryTable = MonitoringMdbClient.Execute(
                                            String.Format(
                                                "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT TBL1.*, TBL2.IC, TBL2.RC FROM MIRModuleExportDatabaseSledIdent AS TBL1 INNER JOIN SUBJEKTYFULL AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.SPISZNACKA WHERE " + builder.BuildString() + ") AS TBL1 INNER JOIN MIRModuleExportDatabaseProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                                "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {0} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {0} AND TBL2.SKUPINA = {1})",
                                                Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                            ),
                                            MonitoringDatabase.SledovaneSubjekty
                                        );

                                        // STEP 2 uses the same conditions and profile rule as STEP
                                        // 1, but on MIRModuleExportDatabaseSledIdent and
                                        // MIRModuleExportDatabaseProfiles, and removes the matches
                                        // through adapterDBSledIdent.
                                        if (TemporaryTable.State == DatabaseResult.StateEnum.OK)
                                        {
                                            using (DatabaseTable TableOfSubjectsInSledIdentFull = (DatabaseTable)(TemporaryTable.Result))
                                            {
                                                foreach (DatabaseValue SubjectInSledIdentFull in TableOfSubjectsInSledIdentFull.Rows)
                                                {
                                                    // The IDs here belong to the database export table,
                                                    // so they are looked up in adapterDBSledIdent and
                                                    // not in adapterSledIdent.
                                                    DatabaseValue SubjectRow = this.adapterDBSledIdent.Find(Convert.ToInt32(SubjectInSledIdentFull["ID"]));

                                                    if (SubjectRow != null)
                                                        SubjectRow.Delete();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Three fixed variants of the file-mail query: CompanyData joins
                                // SUBJEKTY and matches TBL2.IC; FullData joins SUBJEKTYFULL and
                                // matches the one value against either IC or RC; PrivateData joins
                                // SUBJEKTYFULL and matches TBL2.RC. In all of them {1} is SEZNAM
                                // (1 when empty) and {2} is SKUPINA, in the same profile rule as
                                // the extended branch.
                                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                    TemporaryTable = MonitoringMdbClient.Execute(
                                        String.Format(
                                            "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT TBL1.*, TBL2.IC FROM MIRModuleExportFileMailSledIdent AS TBL1 INNER JOIN SUBJEKTY AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.SPISZNACKA WHERE TBL2.IC = '{0}') AS TBL1 INNER JOIN MIRModuleExportFileMailProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                            "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                            EscapeSqlValue(Subject["IC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                        ),
                                        MonitoringDatabase.SledovaneSubjekty
                                    );
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                                    TemporaryTable = MonitoringMdbClient.Execute(
                                        String.Format(
                                            "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT TBL1.*, TBL2.IC, TBL2.RC FROM MIRModuleExportFileMailSledIdent AS TBL1 INNER JOIN SUBJEKTYFULL AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.SPISZNACKA WHERE TBL2.IC = '{0}' OR TBL2.RC = '{0}') AS TBL1 INNER JOIN MIRModuleExportFileMailProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                            "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                            EscapeSqlValue(Subject["IC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                        ),
                                        MonitoringDatabase.SledovaneSubjekty
                                    );
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                    TemporaryTable = MonitoringMdbClient.Execute(
                                        String.Format(
                                            "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT TBL1.*, TBL2.RC FROM MIRModuleExportFileMailSledIdent AS TBL1 INNER JOIN SUBJEKTYFULL AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.SPISZNACKA WHERE TBL2.RC = '{0}') AS TBL1 INNER JOIN MIRModuleExportFileMailProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                            "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                            EscapeSqlValue(Subject["IC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                        ),
                                        MonitoringDatabase.SledovaneSubjekty
                                    );

                                // Matching file-mail export rows are marked deleted through
                                // adapterSledIdent; a result that is not OK deletes nothing here.
                                if (TemporaryTable.State == DatabaseResult.StateEnum.OK)
                                {
                                    using (DatabaseTable TableOfSubjectsInSledIdentFull = (DatabaseTable)(TemporaryTable.Result))
                                    {
                                        foreach (DatabaseValue SubjectInSledIdentFull in TableOfSubjectsInSledIdentFull.Rows)
                                        {
                                            // As in STEP 1, only rows the adapter already holds
                                            // can be found and deleted.
                                            DatabaseValue SubjectRow = this.adapterSledIdent.Find(Convert.ToInt32(SubjectInSledIdentFull["ID"]));

                                            if (SubjectRow != null)
                                                SubjectRow.Delete();
                                        }
                                    }
                                }

                                // The same three app-type variants, run on
                                // MIRModuleExportDatabaseSledIdent and its profiles table.
                                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                    TemporaryTable = MonitoringMdbClient.Execute(
                                        String.Format(
                                            "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT TBL1.*, TBL2.IC FROM MIRModuleExportDatabaseSledIdent AS TBL1 INNER JOIN SUBJEKTY AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.SPISZNACKA WHERE TBL2.IC = '{0}') AS TBL1 INNER JOIN MIRModuleExportDatabaseProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                            "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                            EscapeSqlValue(Subject["IC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                        ),
                                        MonitoringDatabase.SledovaneSubjekty
                                    );
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                                    TemporaryTable = MonitoringMdbClient.Execute(
                                        String.Format(
                                            "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT TBL1.*, TBL2.IC, TBL2.RC FROM MIRModuleExportDatabaseSledIdent AS TBL1 INNER JOIN SUBJEKTYFULL AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.SPISZNACKA WHERE TBL2.IC = '{0}' OR TBL2.RC = '{0}') AS TBL1 INNER JOIN MIRModuleExportDatabaseProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                            "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                            EscapeSqlValue(Subject["IC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                        ),
                                        MonitoringDatabase.SledovaneSubjekty
                                    );
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                    TemporaryTable = MonitoringMdbClient.Execute(
                                        String.Format(
                                            "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT TBL1.*, TBL2.RC FROM MIRModuleExportDatabaseSledIdent AS TBL1 INNER JOIN SUBJEKTYFULL AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.SPISZNACKA WHERE TBL2.RC = '{0}') AS TBL1 INNER JOIN MIRModuleExportDatabaseProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                            "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                            EscapeSqlValue(Subject["IC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                        ),
                                        MonitoringDatabase.SledovaneSubjekty
                                    );

                                // Matching database export rows are marked deleted through
                                // adapterDBSledIdent.
                                if (TemporaryTable.State == DatabaseResult.StateEnum.OK)
                                {
                                    using (DatabaseTable TableOfSubjectsInSledIdentFull = (DatabaseTable)(TemporaryTable.Result))
                                    {
                                        foreach (DatabaseValue SubjectInSledIdentFull in TableOfSubjectsInSledIdentFull.Rows)
                                        {
                                            // Returns null for IDs the adapter does not hold, and
                                            // those are skipped.
                                            DatabaseValue SubjectRow = this.adapterDBSledIdent.Find(Convert.ToInt32(SubjectInSledIdentFull["ID"]));

                                            if (SubjectRow != null)
                                                SubjectRow.Delete();
                                        }
                                    }
                                }
                            }
                        }
                        else if (Module.CurrentModule == Module.ModuleType.DPH)
                        {
                            // DPH export rows match IDENTIFIKATOR directly against the subject's
                            // DIC, with no join to a subject table, and every query goes to the
                            // SledovaneSubjektyDPH database.
                            DatabaseResult TemporaryTable = null;

                            // File-mail export rows for this DIC whose profile fits the same user
                            // and group rule as the IR queries.
                            TemporaryTable = MonitoringMdbClient.Execute(
                                    String.Format(
                                        "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT * FROM MIRModuleExportFileMailSledIdentDPH WHERE IDENTIFIKATOR = '{0}') AS TBL1 INNER JOIN MIRModuleExportFileMailProfilesDPH AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                        "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                        EscapeSqlValue(Subject["DIC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                    ),
                                    MonitoringDatabase.SledovaneSubjektyDPH
                            );

                            // Matches are marked deleted through adapterSledIdentDPH.
                            if (TemporaryTable.State == DatabaseResult.StateEnum.OK)
                            {
                                using (DatabaseTable TableOfSubjectsInSledIdentFull = (DatabaseTable)(TemporaryTable.Result))
                                {
                                    foreach (DatabaseValue SubjectInSledIdentFull in TableOfSubjectsInSledIdentFull.Rows)
                                    {
                                        // Rows the DPH file-mail adapter does not hold give null
                                        // and are skipped.
                                        DatabaseValue SubjectRow = this.adapterSledIdentDPH.Find(Convert.ToInt32(SubjectInSledIdentFull["ID"]));

                                        if (SubjectRow != null)
                                            SubjectRow.Delete();
                                    }
                                }
                            }

                            // Database export rows for this DIC, filtered through
                            // MIRModuleExportDatabaseProfilesDPH.
                            TemporaryTable = MonitoringMdbClient.Execute(
                                    String.Format(
                                        "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT * FROM MIRModuleExportDatabaseSledIdentDPH WHERE IDENTIFIKATOR = '{0}') AS TBL1 INNER JOIN MIRModuleExportDatabaseProfilesDPH AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                        "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                        EscapeSqlValue(Subject["DIC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                    ),
                                    MonitoringDatabase.SledovaneSubjektyDPH
                            );

                            // Matches are marked deleted through adapterDBSledIdentDPH.
                            if (TemporaryTable.State == DatabaseResult.StateEnum.OK)
                            {
                                using (DatabaseTable TableOfSubjectsInSledIdentFull = (DatabaseTable)(TemporaryTable.Result))
                                {
                                    foreach (DatabaseValue SubjectInSledIdentFull in TableOfSubjectsInSledIdentFull.Rows)
                                    {
                                        // Only IDs held by adapterDBSledIdentDPH are deleted.
                                        DatabaseValue SubjectRow = this.adapterDBSledIdentDPH.Find(Convert.ToInt32(SubjectInSledIdentFull["ID"]));

                                        if (SubjectRow != null)
                                            SubjectRow.Delete();
                                    }
                                }
                            }

                            // Account export rows (the Ucty table) for this DIC; they use the same
                            // database profiles table, MIRModuleExportDatabaseProfilesDPH, as the
                            // previous query.
                            TemporaryTable = MonitoringMdbClient.Execute(
                                    String.Format(
                                        "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT * FROM MIRModuleExportDatabaseUctySledIdentDPH WHERE IDENTIFIKATOR = '{0}') AS TBL1 INNER JOIN MIRModuleExportDatabaseProfilesDPH AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                        "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                        EscapeSqlValue(Subject["DIC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                    ),
                                    MonitoringDatabase.SledovaneSubjektyDPH
                            );

                            // Matches are marked deleted through adapterDBUctySledIdentDPH.
                            if (TemporaryTable.State == DatabaseResult.StateEnum.OK)
                            {
                                using (DatabaseTable TableOfSubjectsInSledIdentFull = (DatabaseTable)(TemporaryTable.Result))
                                {
                                    foreach (DatabaseValue SubjectInSledIdentFull in TableOfSubjectsInSledIdentFull.Rows)
                                    {
                                        // Only IDs held by adapterDBUctySledIdentDPH are deleted.
                                        DatabaseValue SubjectRow = this.adapterDBUctySledIdentDPH.Find(Convert.ToInt32(SubjectInSledIdentFull["ID"]));

                                        if (SubjectRow != null)
                                            SubjectRow.Delete();
                                    }
                                }
                            }
                        }
                        else if (Module.CurrentModule == Module.ModuleType.ZP)
                        {
                            // ZP export rows match IDENTIFIKATOR against the subject's IC and are
                            // read from the SledovaneSubjektyZP database; DASHBOARD has no export
                            // cleanup and only loses its accounts below.
                            DatabaseResult TemporaryTable = null;

                            // File-mail export rows for this IC, with the same user and group
                            // profile rule.
                            TemporaryTable = MonitoringMdbClient.Execute(
                                    String.Format(
                                        "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT * FROM ZPModuleExportFileMailSledIdent WHERE IDENTIFIKATOR = '{0}') AS TBL1 INNER JOIN ZPModuleExportFileMailProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                        "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                        EscapeSqlValue(Subject["IC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                    ),
                                    MonitoringDatabase.SledovaneSubjektyZP
                            );

                            // Matches are marked deleted through adapterSledIdentZP.
                            if (TemporaryTable.State == DatabaseResult.StateEnum.OK)
                            {
                                using (DatabaseTable TableOfSubjectsInSledIdentFull = (DatabaseTable)(TemporaryTable.Result))
                                {
                                    foreach (DatabaseValue SubjectInSledIdentFull in TableOfSubjectsInSledIdentFull.Rows)
                                    {
                                        // Only IDs held by adapterSledIdentZP are deleted.
                                        DatabaseValue SubjectRow = this.adapterSledIdentZP.Find(Convert.ToInt32(SubjectInSledIdentFull["ID"]));

                                        if (SubjectRow != null)
                                            SubjectRow.Delete();
                                    }
                                }
                            }

                            // Database export rows for this IC, filtered through
                            // ZPModuleExportDatabaseProfiles.
                            TemporaryTable = MonitoringMdbClient.Execute(
                                    String.Format(
                                        "SELECT TBL1.*, TBL2.SKUPINA, TBL2.UZIVATEL FROM (SELECT * FROM ZPModuleExportDatabaseSledIdent WHERE IDENTIFIKATOR = '{0}') AS TBL1 INNER JOIN ZPModuleExportDatabaseProfiles AS TBL2 ON TBL1.PROFILE_ID = TBL2.ID " +
                                        "WHERE (CInt(TBL2.UZIVATEL) = -1 AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = -1) OR (CInt(TBL2.UZIVATEL) = {1} AND TBL2.SKUPINA = {2})",
                                        EscapeSqlValue(Subject["IC"]), Subject["SEZNAM"].ToString().Equals("") ? 1 : Subject["SEZNAM"], Subject["SKUPINA"]
                                    ),
                                    MonitoringDatabase.SledovaneSubjektyZP
                            );

                            // Matches are marked deleted through adapterDBSledIdentZP.
                            if (TemporaryTable.State == DatabaseResult.StateEnum.OK)
                            {
                                using (DatabaseTable TableOfSubjectsInSledIdentFull = (DatabaseTable)(TemporaryTable.Result))
                                {
                                    foreach (DatabaseValue SubjectInSledIdentFull in TableOfSubjectsInSledIdentFull.Rows)
                                    {
                                        // Only IDs held by adapterDBSledIdentZP are deleted.
                                        DatabaseValue SubjectRow = this.adapterDBSledIdentZP.Find(Convert.ToInt32(SubjectInSledIdentFull["ID"]));

                                        if (SubjectRow != null)
                                            SubjectRow.Delete();
                                    }
                                }
                            }
                        }

                        // delete rows in Accounts table for actual subject (if exist) - ONLY DPH and DASHBOARD
                        if (Module.CurrentModule == Module.ModuleType.DASHBOARD || Module.CurrentModule == Module.ModuleType.DPH)
                        {
                            // DataTable.Select with a filter such as ID_SUBJEKTU = '5' returns an
                            // array, and the array is empty when the subject has no accounts, so
                            // the loop below simply does nothing.
                            DataRow[] accountsTableRows = null;

                            // Only DPH and DASHBOARD reach this point, so one of the two branches
                            // always fills the array.
                            if (Module.CurrentModule == Module.ModuleType.DPH)
                                accountsTableRows = this.TableOfSubjectsDPHUcty.Select(String.Format("ID_SUBJEKTU = '{0}'", Subject["ID"]));
                            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                                accountsTableRows = this.TableOfSubjectsCentralUcty.Select(String.Format("ID_SUBJEKTU = '{0}'", Subject["ID"]));


                            // Select returns a separate array, so marking its rows deleted does
                            // not change the collection being looped over. After the loop the
                            // module's accounts grid is emptied, because it showed the accounts of
                            // the subject being deleted.
                            foreach (DataRow accountRow in accountsTableRows)
                            {
                                // This only marks the account row Deleted; it is removed for good
                                // when changes are accepted or written, like the subject row.
                                accountRow.Delete();
                            }

                            // clear datagrid of accounts
                            if (Module.CurrentModule == Module.ModuleType.DPH)
                                monitoredSubjectDPH1.dataGridView2.Rows.Clear();
                            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                                monitoredSubjectCentral1.dataGridView2.Rows.Clear();
                        }

                        // delete subject row in datatable of subjects
                        Subject.Delete();
                    }
                }
            }

            // count number of subjects to show
            CountResults(Module.CurrentModule);
        }

        // when user deleted any row
        private void dataGridView2_UserDeletedRow(object sender, DataGridViewRowEventArgs e) 
        {
            // Mirrors the subject deletion for the accounts grid of DPH and DASHBOARD: it sets the
            // module's Ucty flag and marks the matching account row deleted, with no cascade;
            // CountResults runs at the end in every case.
            using (DataGridViewRow Row = e.Row)
            {
                // Stays -1 when the module is IR or ZP, which have no accounts grid.
                int indexIDColumn = -1;

                // ID_UCTY in the grid is the account's key, which is looked up by primary key in
                // the Ucty table.
                if (Module.CurrentModule == Module.ModuleType.DPH)
                {
                    ZmenaDPHUcty = true;
                    indexIDColumn = monitoredSubjectDPH1.dataGridView2.Columns["ID_UCTY"].Index;
                }
                else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                {
                    ZmenaCentralUcty = true;
                    indexIDColumn = monitoredSubjectCentral1.dataGridView2.Columns["ID_UCTY"].Index;
                }

                // delete subject in tableOfSubjects
                if (Row.Cells[indexIDColumn].Value != null)
                {
                    // Stays null when no account has this key, and then nothing is deleted.
                    DataRow Account = null;

                    // The cell value is converted to int because Rows.Find works on the table's
                    // primary key.
                    if (Module.CurrentModule == Module.ModuleType.DPH)
                        Account = this.TableOfSubjectsDPHUcty.Rows.Find(Convert.ToInt32(Row.Cells[indexIDColumn].Value));
                    else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                        Account = this.TableOfSubjectsCentralUcty.Rows.Find(Convert.ToInt32(Row.Cells[indexIDColumn].Value));

                    // Delete only marks the row, so it stays in TableOfSubjects*Ucty in Deleted
                    // state until changes are accepted or written.
                    if (Account != null)
                    {
                        // delete row in SledovaneSubjektyUcty
                        Account.Delete();
                    }
                }
            }

            // count number of subjects to show
            CountResults(Module.CurrentModule);
        }

        // when user selected new row
        private void dataGridView1_UserSelectedRow(object sender, DataGridViewCellEventArgs e)
        {
            // update in memory tables
            UpdateAllUctyInMemory();

            // update table of accounts - DPH
            if (sender.Equals(monitoredSubjectDPH1.dataGridView1) && Module.CurrentModule == Module.ModuleType.DPH)
            {
                // The grid must have rows before e.RowIndex is used to pick one. Both branches
                // require that the event came from that module's own grid while that module is
                // active. UpdateAllUctyInMemory above runs for every sender, before ActualRowID is
                // replaced.
                if (monitoredSubjectDPH1.dataGridView1.Rows.Count > 0)
                {
                    // Row is the grid row at the selected index; its ID picks the subject whose
                    // accounts are shown.
                    using (DataGridViewRow Row = monitoredSubjectDPH1.dataGridView1.Rows[e.RowIndex])
                    {
                        int indexIDColumn = -1;

                        // The ID column is found by name, so its position in the grid can change.
                        indexIDColumn = monitoredSubjectDPH1.dataGridView1.Columns["ID"].Index;

                        // A row with no ID, such as the blank row for adding a new one, leaves
                        // ActualRowID and the accounts grid as they were.
                        if (Row.Cells[indexIDColumn].Value != null)
                        {
                            // The ID is stored as text in ActualRowID and passed to
                            // UpdateTableOfUcty, which reloads the accounts grid for this subject.
                            this.ActualRowID = Row.Cells[indexIDColumn].Value.ToString();

                            UpdateTableOfUcty(this.ActualRowID);
                        }
                    }
                }
            }
            
            // update table of accounts - Central Dashboard
            if (sender.Equals(monitoredSubjectCentral1.dataGridView1) && Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                // Same steps for the DASHBOARD grid, sharing the same ActualRowID field with DPH.
                if (monitoredSubjectCentral1.dataGridView1.Rows.Count > 0)
                {
                    // Row is the selected row of the DASHBOARD subject grid.
                    using (DataGridViewRow Row = monitoredSubjectCentral1.dataGridView1.Rows[e.RowIndex])
                    {
                        int indexIDColumn = -1;

                        indexIDColumn = monitoredSubjectCentral1.dataGridView1.Columns["ID"].Index;

                        if (Row.Cells[indexIDColumn].Value != null)
                        {
                            // ActualRowID now holds the DASHBOARD subject's ID.
                            this.ActualRowID = Row.Cells[indexIDColumn].Value.ToString();

                            UpdateTableOfUcty(this.ActualRowID);
                        }
                    }
                }
            }
        }

        // when user click on ICO text
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Fills NAZEV and ADRESA of the one selected row from Ares, using its IC. The module's
            // Zmena* flag is set as soon as the link is clicked, even if no lookup follows.
            DataGridView currentDataGrid = null;

            // Each branch picks the active module's subject grid and sets its flag.
            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                Zmena = true;
                currentDataGrid = monitoredSubjectMIR1.dataGridView1;
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                ZmenaDPH = true;
                currentDataGrid = monitoredSubjectDPH1.dataGridView1;
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                ZmenaZP = true;
                currentDataGrid = monitoredSubjectZP1.dataGridView1;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                ZmenaCentral = true;
                currentDataGrid = monitoredSubjectCentral1.dataGridView1;
            }

            // Exactly one selected row is needed; none or several rows get the warnings below
            // instead.
            if (currentDataGrid.SelectedRows.Count == 1)
            {
                // Only an IC of 1 to 8 characters is looked up; an empty, null or longer IC does
                // nothing and shows no message.
                if (currentDataGrid.SelectedRows[0].Cells["IC"].Value != null && 
                    currentDataGrid.SelectedRows[0].Cells["IC"].Value.ToString().Length > 0 &&
                    currentDataGrid.SelectedRows[0].Cells["IC"].Value.ToString().Length <= 8)
                {
                    // load informations from business register
                    using (AresClient Ares = new AresClient())
                    {
                        // Ares.GetBasic is called with the cell's text; its Name and Address are
                        // written straight into the grid cells.
                        AresSubjectResponse Response = Ares.GetBasic(currentDataGrid.SelectedRows[0].Cells["IC"].Value.ToString());

                        // Writing the cells changes only the grid; the subject's other cells are
                        // left as they are.
                        currentDataGrid.SelectedRows[0].Cells["NAZEV"].Value = Response.Name;
                        currentDataGrid.SelectedRows[0].Cells["ADRESA"].Value = Response.Address;

                        // Compared case-insensitively: UNCHANGED becomes EDITED so the row counts
                        // as modified, and any other STATE value is left as it is.
                        if (currentDataGrid.SelectedRows[0].Cells["STATE"].Value.ToString().Equals("UNCHANGED", StringComparison.InvariantCultureIgnoreCase))
                        {
                            currentDataGrid.SelectedRows[0].Cells["STATE"].Value = "EDITED";
                        }
                    }
                }
            }
            else if (currentDataGrid.SelectedRows.Count == 0)
            {
                // Shown when no row is selected.
                MessageBox.Show(this, "Nejprve musíte vybrat řádek s IČ, které chcete najít v obchodním rejstříku.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (currentDataGrid.SelectedRows.Count > 1)
            {
                // Shown when more than one row is selected.
                MessageBox.Show(this, "Musíte vybrat pouze 1 řádek ke hledání v obchodním rejstříku.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // when user begin to edit any cell
        private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Starting to edit a subject cell sets the module's flag and hides that module's
            // panel3; CountResults shows panel3 again the next time a row is added or deleted.
            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                Zmena = true;
                // Only panel3 of the active module is hidden.
                monitoredSubjectMIR1.panel3.Visible = false;
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                ZmenaDPH = true;
                monitoredSubjectDPH1.panel3.Visible = false;
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                ZmenaZP = true;
                monitoredSubjectZP1.panel3.Visible = false;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                ZmenaCentral = true;
                monitoredSubjectCentral1.panel3.Visible = false;
            }
        }

        // when user begin to edit any cell
        private void dataGridView2_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Editing an accounts cell sets the Ucty flag of DPH or DASHBOARD; other modules are
            // ignored.
            if (Module.CurrentModule == Module.ModuleType.DPH)
                ZmenaDPHUcty = true;
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                ZmenaCentralUcty = true;
        }

        /// <summary>
        /// Works out how many subjects the module's grid shows, writes that number into label4, and
        /// lays out label4, panel7, linkLabel1 and panel3 from the measured width of the label
        /// text.
        /// </summary>
        private void CountResults(Module.ModuleType typeOfModule)
        {
            // These hold the controls of the chosen module; the layout code below uses them
            // without null checks, so typeOfModule must be one of the four handled modules.
            DataGridView currentDataGridView = null;
            System.Windows.Forms.Label currentLabelCountOfSubjects = null;
            System.Windows.Forms.Panel currentPanel7 = null;
            System.Windows.Forms.LinkLabel currentLinkLabel = null;
            System.Windows.Forms.Panel currentPanel = null;

            // Each branch picks the same set of five controls from that module's user control.
            if (typeOfModule == Module.ModuleType.IR)
            {
                currentDataGridView = monitoredSubjectMIR1.dataGridView1;
                currentLabelCountOfSubjects = monitoredSubjectMIR1.label4;
                currentPanel7 = monitoredSubjectMIR1.panel7;
                currentLinkLabel = monitoredSubjectMIR1.linkLabel1;
                currentPanel = monitoredSubjectMIR1.panel3;
            }
            else if (typeOfModule == Module.ModuleType.DPH)
            {
                currentDataGridView = monitoredSubjectDPH1.dataGridView1;
                currentLabelCountOfSubjects = monitoredSubjectDPH1.label4;
                currentPanel7 = monitoredSubjectDPH1.panel7;
                currentLinkLabel = monitoredSubjectDPH1.linkLabel1;
                currentPanel = monitoredSubjectDPH1.panel3;
            }
            else if (typeOfModule == Module.ModuleType.ZP)
            {
                currentDataGridView = monitoredSubjectZP1.dataGridView1;
                currentLabelCountOfSubjects = monitoredSubjectZP1.label4;
                currentPanel7 = monitoredSubjectZP1.panel7;
                currentLinkLabel = monitoredSubjectZP1.linkLabel1;
                currentPanel = monitoredSubjectZP1.panel3;
            }
            else if (typeOfModule == Module.ModuleType.DASHBOARD)
            {
                currentDataGridView = monitoredSubjectCentral1.dataGridView1;
                currentLabelCountOfSubjects = monitoredSubjectCentral1.label4;
                currentPanel7 = monitoredSubjectCentral1.panel7;
                currentLinkLabel = monitoredSubjectCentral1.linkLabel1;
                currentPanel = monitoredSubjectCentral1.panel3;
            }

            // count of rows (minus one - last row is empty to add new row)
            int count = currentDataGridView.Rows.Count;

            // With AllowUserToAddRows on, the grid has an extra blank row for adding a new one;
            // for example 6 rows counts as 5.
            if (currentDataGridView.AllowUserToAddRows)
            {
                count = count - 1;
            }

            // An empty grid with the blank row gives 0 - 1 = -1, which is raised to 0.
            if (count < 0)
                count = 0;

            // but we want to show label counting of subjects, panel with filter mode and linklabel for starting searching ICO
            // label
            currentLabelCountOfSubjects.Text = "Zobrazeno subjektů: " + count.ToString();

            // count new position for panel
            int value = Convert.ToInt32(currentLabelCountOfSubjects.Location.X + currentLabelCountOfSubjects.CreateGraphics().MeasureString(currentLabelCountOfSubjects.Text, currentLabelCountOfSubjects.Font).Width) + 20;
            // value is the label's X plus the measured text width, rounded by Convert.ToInt32,
            // plus 20; for example X 10 and width 130.4 give 140 + 20 = 160. The label becomes 160
            // wide, panel7 starts at 165, and linkLabel1 starts at 165 + panel7.Width + 5, at Y 4.
            currentLabelCountOfSubjects.Size = new Size(value, 15);

            // locate panel (with filter mode)
            currentPanel7.Location = new Point(value + 5, 0);

            // locate linklabel
            currentLinkLabel.Location = new Point(value + 5 + currentPanel7.Width + 5, 4);

            // last panel for text in left
            currentPanel.Location = new Point(15, 437);
            // panel3 always goes back to the fixed point (15, 437) and is shown again, which
            // undoes the hiding done when a cell edit begins.
            currentPanel.Visible = true;
        }

        /// <summary>
        /// Runs when the user starts a new row, so the shown count and the layout include it at
        /// once.
        /// </summary>
        private void dataGridView1_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // show results
            CountResults(Module.CurrentModule);
        }
    }
}
