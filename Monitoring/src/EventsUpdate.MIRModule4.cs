/*
 * Runs the MIR export for the profiles that the licence allows and that are due. For each such
 * profile it first adds to MIRModuleExportDatabaseSledIdent the case identifiers (SPISZNACKA) of
 * active debtor subjects that match the watched subjects and are not yet listed for that profile.
 * It then opens the profile's own connection and transaction and passes batched event queries over
 * VYSLEDKY to doCommand. The join shape of every query depends on AppSettings.AppType. Static
 * state carries the work between steps: skupinyTableList and SkupinyTableModul4 hold the watched
 * subjects, DokoncenoModul4 and Database_DBIndex drive the batch loops, and ExportFailedModul4
 * decides whether the watermarks move. At the end of each profile, the highest VYSLEDKY.MYID
 * becomes its watermark and the next export time is saved.
 */
using Common;
using MdbDatabase;
using Monitoring.Databases.SledovaneSubjekty;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Linq;
using Monitoring.WinForms.Modules;

namespace Monitoring
{
    /// <summary>
    /// Implementace export databáze MIR
    /// </summary>
    public partial class EventsUpdate
    {
        /// <summary>
        /// Makes one pass over the profile rows and returns nothing. Failures are reported through
        /// ProblemInModule, and ThreadAbortException is rethrown. A failed commit returns from the
        /// whole method, so the profiles after it wait for the next call.
        /// </summary>
        private static void Modul4_Start()
        {
            EventsUpdateState = EventsUpdateStateEnum.Modul4_MIR;

            // adapterProfily.Table supplies the profile rows walked below. Its Update writes back
            // LAST_ID, LAST_EXPORT and NEXT_EXPORT at the end of each exported profile.
            // adapterSledIdent collects the identifiers registered during this pass.
            adapterProfily = new Adapters.MIRModuleExportDatabaseProfilesAdapter();
            adapterSledIdent = new Adapters.MIRModuleExportDatabaseSledIdentAdapter();

            // Counts the profile rows examined, whether or not they turn out to be due, so the
            // licence limit applies to table order.
            int counter = 0;
            foreach (DataRow row in adapterProfily.Table.Rows)
            {
                // Built anew for every profile row, even a skipped one, so the list never carries
                // watched subjects loaded for an earlier profile.
                skupinyTableList = new List<SkupinaStruct>();               

                // Example: with a limit of 2 and three profile rows, the third is never examined,
                // even when the first two are not due.
                if (counter < Licences.MirModuleExportDatabaseMaximumProfiles)
                {
                    counter++;

                    // Only profiles whose stored NEXT_EXPORT text passes CheckNextExport get
                    // identifier registration, export and new timestamps. Any other profile row is
                    // left untouched.
                    if (CheckNextExport(row["NEXT_EXPORT"].ToString()))
                    {
                        // Stays null when AppType matches none of the branches below.
                        string command = null;

                        // In FullDataExtended mode, each row of SKUPINY brings its own COMPARE_*
                        // flags, so identifiers are registered once per group with that group's
                        // matching rules.
                        if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                        {
                            // A DBNull UZIVATEL or SKUPINA is passed as -1. The same fallback is
                            // used for every CreateGroupWhere call in this method.
                            string skupinySQL = "SELECT * FROM SKUPINY" + CreateGroupIDWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, SkupinyTableModul4);
                            DatabaseResult skupinyRes = MdbClient.Execute(skupinySQL, SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
                            if (skupinyRes.State == DatabaseResult.StateEnum.Success)
                            {
                                DataTable skupinyTable = ((DataTable)skupinyRes.Result).Copy();
                                foreach (DataRow skupinyRow in skupinyTable.Rows)
                                {
                                    // sBU gathers the join equalities and sBW the matching
                                    // non-empty checks, both driven by the same flags and both
                                    // given " AND " at construction. Example: with COMPARE_IC and
                                    // COMPARE_RC set, the join needs equal IC and equal RC, and
                                    // the watched row must have a non-empty IC and RC. A blank
                                    // watched field therefore cannot match a blank subject field.
                                    StringBuilder sBU = new StringBuilder(" AND ");
                                    StringBuilder sBW = new StringBuilder(" AND ");

                                    // A flag counts as on only when its text is exactly "1". Any
                                    // other value, including DBNull, which gives an empty string,
                                    // leaves it off.
                                    if (skupinyRow["COMPARE_NAZEV"].ToString().Equals("1"))
                                        sBU.AddString(string.Format("TBL1.NAZEVOSOBY = TBL2.NAZEV"));

                                    if (skupinyRow["COMPARE_JMENO"].ToString().Equals("1"))
                                        sBU.AddString(string.Format("TBL1.JMENO = TBL2.JMENO"));

                                    // The surname flag compares the subject's NAZEVOSOBY with the
                                    // watched PRIJMENI, so the surname must equal the whole name
                                    // column.
                                    if (skupinyRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
                                        sBU.AddString(string.Format("TBL1.NAZEVOSOBY = TBL2.PRIJMENI"));

                                    if (skupinyRow["COMPARE_IC"].ToString().Equals("1"))
                                        sBU.AddString(string.Format("TBL1.IC = TBL2.IC"));

                                    if (skupinyRow["COMPARE_RC"].ToString().Equals("1"))
                                        sBU.AddString(string.Format("TBL1.RC = TBL2.RC"));

                                    if (skupinyRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                                        sBU.AddString(string.Format("TBL1.DATUMNAROZENI = TBL2.DATUMNAROZENI"));

                                    if (skupinyRow["COMPARE_NAZEV"].ToString().Equals("1"))
                                        sBW.AddString(string.Format("LEN(TBL2.NAZEV) > 0"));

                                    if (skupinyRow["COMPARE_JMENO"].ToString().Equals("1"))
                                        sBW.AddString(string.Format("LEN(TBL2.JMENO) > 0"));

                                    if (skupinyRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
                                        sBW.AddString(string.Format("LEN(TBL2.PRIJMENI) > 0"));

                                    if (skupinyRow["COMPARE_IC"].ToString().Equals("1"))
                                        sBW.AddString(string.Format("LEN(TBL2.IC) > 0"));

                                    if (skupinyRow["COMPARE_RC"].ToString().Equals("1"))
                                        sBW.AddString(string.Format("LEN(TBL2.RC) > 0"));

                                    if (skupinyRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                                        sBW.AddString(string.Format("LEN(TBL2.DATUMNAROZENI) > 0"));

                                    // A zero-length join condition skips this group, because the
                                    // ON clause of the query would be empty.
                                    if (sBU.BuildString().Length == 0)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        // TBL1 is the active debtors of SUBJEKTYFULL. TBL2 is the
                                        // newest watched row (MAX(ID)) for each distinct IC, RC,
                                        // name and birth-date combination, filtered by the
                                        // profile's user and group rather than by skupinyRow, so
                                        // the group adds only its compare flags here. The LEFT
                                        // JOIN with TBL2.ID IS NULL keeps just the case numbers
                                        // not yet registered under this profile's ID.
                                        command = "SELECT TBLA1.SPISZNACKA FROM (SELECT TBL1.SPISZNACKA " +
                                        " FROM (SELECT SPISZNACKA, IC, RC, NAZEVOSOBY, JMENO, DATUMNAROZENI " +
                                        " FROM SUBJEKTYFULL WHERE STATE = 'ACTIVE' And DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBL1 " +
                                        " INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                        CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.IR) +
                                        " GROUP BY IC, RC, NAZEV, PRIJMENI, JMENO, DATUMNAROZENI) AS TBL1 INNER JOIN " +
                                        " SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID)  AS TBL2 ON " + sBU.BuildString() +
                                        " WHERE " + sBW.BuildString() + ") AS TBLA1 " +
                                        " LEFT JOIN MIRModuleExportDatabaseSledIdent as TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " + row["ID"].ToString() + ") WHERE TBL2.ID IS NULL";

                                        // Runs against MonitoringDatabase.SledovaneSubjekty, while
                                        // the SKUPINY list above came through MdbClient with the
                                        // SledovaneSubjektyDB path and password.
                                        DatabaseResult dr = MonitoringMdbClient.Execute(command, MonitoringDatabase.SledovaneSubjekty);
                                        if (dr.State == DatabaseResult.StateEnum.Success)
                                        {
                                            DataTable result = (DataTable)dr.Result;
                                            if (result.Rows.Count > 0)
                                            {
                                                foreach (DataRow row2 in result.Rows)
                                                {
                                                    // Each found case number is registered under this
                                                    // profile's ID, with 0 as the third value.
                                                    adapterSledIdent.Add(Convert.ToInt32(row["ID"]), row2["SPISZNACKA"].ToString(), 0);
                                                }

                                                // Saves all rows added for this group in one call,
                                                // after the loop.
                                                adapterSledIdent.Update();

                                                // Waits five seconds only when the group added rows.
                                                // The non-extended branch below waits by polling the
                                                // table's row count instead.
                                                System.Threading.Thread.Sleep(5000);
                                            }
                                        }
                                        else
                                        {
                                            // Only a warning: the next group is still processed,
                                            // and the export below still runs.
                                            ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad SledIdent.");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // CompanyData matches watched IC to SUBJEKTY.IC. FullData unions two
                            // matches against SUBJEKTYFULL.IC, one on watched IC and one on
                            // watched RC; the UNION and GROUP BY leave each case number once. Both
                            // read every SledovaneSubjekty row without a CreateGroupWhere filter.
                            // PrivateData instead matches SUBJEKTYFULL.RC to the watched IC of the
                            // profile's user and group. In all three, the LEFT JOIN with IS NULL
                            // drops identifiers this profile already has.
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                command = "SELECT TF.SPISZNACKA FROM (SELECT T.SPISZNACKA FROM (SELECT SF.SPISZNACKA " +
                                    " FROM SledovaneSubjekty AS S INNER JOIN SUBJEKTY AS SF ON S.IC = SF.IC WHERE LEN(S.IC) > 0 " +
                                    " AND SF.STATE = 'ACTIVE' And SF.DRUHROLEVRIZENI = 'DLUŽNÍK' " +
                                    " ) AS T " +
                                    " GROUP BY T.SPISZNACKA) AS TF LEFT JOIN (SELECT IDENTIFIKATOR FROM MIRModuleExportDatabaseSledIdent WHERE " +
                                    " PROFILE_ID = " + row["ID"].ToString() + ") AS E ON E.IDENTIFIKATOR = TF.SPISZNACKA WHERE E.IDENTIFIKATOR IS NULL";
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                                command = "SELECT TF.SPISZNACKA FROM (SELECT T.SPISZNACKA FROM (SELECT SF.SPISZNACKA " +
                                    " FROM SledovaneSubjekty AS S INNER JOIN SUBJEKTYFULL AS SF ON S.IC = SF.IC WHERE LEN(S.IC) > 0 " +
                                    " AND SF.STATE = 'ACTIVE' And SF.DRUHROLEVRIZENI = 'DLUŽNÍK' " +
                                    " UNION " +
                                    " SELECT SF.SPISZNACKA " +
                                    " FROM SledovaneSubjekty AS S INNER JOIN SUBJEKTYFULL AS SF ON S.RC = SF.IC WHERE LEN(S.RC) > 0 " +
                                    " AND SF.STATE = 'ACTIVE' And SF.DRUHROLEVRIZENI = 'DLUŽNÍK' " +
                                    " ) AS T " +
                                    " GROUP BY T.SPISZNACKA) AS TF LEFT JOIN (SELECT IDENTIFIKATOR FROM MIRModuleExportDatabaseSledIdent WHERE " +
                                    " PROFILE_ID =  " + row["ID"].ToString() + ") AS E ON E.IDENTIFIKATOR = TF.SPISZNACKA WHERE E.IDENTIFIKATOR IS NULL";

                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                command = "SELECT TBLA1.SPISZNACKA FROM (SELECT TBL1.SPISZNACKA " +
                                    " FROM (SELECT SPISZNACKA, RC FROM SUBJEKTYFULL WHERE STATE = 'ACTIVE' " +
                                    " And DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                    CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.IR) +
                                    " GROUP BY IC) AS TBL1 INNER JOIN " +
                                    " SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID)  AS TBL2 ON TBL1.RC = TBL2.IC)  AS TBLA1 " +
                                    " LEFT JOIN MIRModuleExportDatabaseSledIdent as TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " + row["ID"].ToString() + ") WHERE TBL2.ID IS NULL";

                            // All three commands go to the same database. A null command reaches
                            // Execute when AppType matched none of them.
                            DatabaseResult dr = MonitoringMdbClient.Execute(command, MonitoringDatabase.SledovaneSubjekty);
                            if (dr.State == DatabaseResult.StateEnum.Success)
                            {
                                DataTable result = (DataTable)dr.Result;
                                if (result.Rows.Count > 0)
                                {
                                    foreach (DataRow row2 in result.Rows)
                                    {
                                        adapterSledIdent.Add(Convert.ToInt32(row["ID"]), row2["SPISZNACKA"].ToString(), 0);
                                    }

                                    // Written before polling, so the COUNT below can see the new
                                    // rows.
                                    adapterSledIdent.Update();


                                    DatabaseResult dr2 = null;
                                    // At 200 ms per poll, the wait is capped at 51 polls, about
                                    // ten seconds plus query time.
                                    int counter2 = -1;
                                    // The loop runs at least once, because dr2 starts null. It
                                    // keeps polling while the COUNT(*) over the whole table is
                                    // below the in-memory row count. The loop stops as soon as a
                                    // query fails, the counts match or the problem is reported.
                                    // The COUNT has no PROFILE_ID filter, so it covers rows of
                                    // every profile.
                                    while (dr2 == null || (dr2.State == DatabaseResult.StateEnum.Success && Convert.ToInt32(dr2.Result) < adapterSledIdent.Table.Rows.Count))
                                    {
                                        // Uses DBMonitoring.SledovaneSubjekty, a different client
                                        // from the one that ran the identifier query.
                                        dr2 = DBMonitoring.SledovaneSubjekty.ExecuteScalar("SELECT COUNT(*) AS POCET FROM MIRModuleExportDatabaseSledIdent");
                                        System.Threading.Thread.Sleep(200);

                                        counter2++;
                                        // The problem is reported once, on the 51st poll
                                        // (counter2 starts at -1), and polling ends there.
                                        if (counter2.Equals(50))
                                        {
                                            ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR, ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se připravit subjekty pro export. " + dr2.Exception?.Message));
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Only a warning: the export below still runs with whatever
                                // identifiers were already registered.
                                ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad SledIdent.");
                            }
                        }

                        // Cleared for every profile, so a failure in an earlier profile does not
                        // block this profile's watermark update.
                        ExportFailedModul4 = false;
                        // Declared outside the try so that finally can dispose it on every path.
                        IDbConnection con = null;
                        try
                        {
                            IDbCommand cmd = null;
                            IDbTransaction tran = null;

                            // PRIPOJENI_TYP_SPOJENI selects the provider. Any value other than 0,
                            // 1 or 2 leaves con null, so Open throws and the outer catch reports
                            // it as a connection failure.
                            switch (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]))
                            {
                                case 0:
                                    con = Monitoring.WinForms.Modules.ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), row);
                                    cmd = new OleDbCommand();
                                    break;
                                case 1:
                                    con = Monitoring.WinForms.Modules.ConnectToDatabase.createConnectionOdbc(new OdbcConnection(), row);
                                    cmd = new OdbcCommand();
                                    break;
                                case 2:
                                    // For type 2 the stored PRIPOJENI_VLASTNI text is used as the
                                    // connection string as it is.
                                    con = new SqlConnection(row["PRIPOJENI_VLASTNI"].ToString());
                                    cmd = new SqlCommand();
                                    break;
                            }

                            con.Open();
                            // Every batch for this profile runs in this one transaction, which is
                            // committed only after all batches.
                            tran = con.BeginTransaction();

                            // The same command object is passed to doCommand for every batch, so
                            // it must stay bound to this connection and transaction.
                            cmd.Connection = con;
                            cmd.Transaction = tran;

                            // These must be reset before either export loop. A value left over from
                            // the previous profile would skip that profile's export, or its events
                            // up to the last ID exported.
                            DokoncenoModul4 = 0;
                            Database_DBIndex = 0;

                            string sql = "";

                            // With the account system, the user's ID and name are joined in
                            // through Uzivatele. In both forms the inner joins drop watched
                            // subjects whose group or user row is missing.
                            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                sql = "SELECT TBL1.*, TBL2.ID AS UZIVATEL_ID, TBL2.NAZEV AS UZIVATEL_TEXT FROM (SELECT TBL1.IC, TBL1.NAZEV, TBL1.RC, TBL1.JMENO, TBL1.PRIJMENI, TBL1.DATUMNAROZENI, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjekty" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.IR) + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 INNER JOIN Uzivatele AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID";
                            else
                                sql = "SELECT TBL1.IC, TBL1.NAZEV, TBL1.RC, TBL1.JMENO, TBL1.PRIJMENI, TBL1.DATUMNAROZENI, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjekty" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.IR) + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID";

                            // This query goes to MonitoringDatabase.Vysledky, not to the
                            // SledovaneSubjekty database used for the identifiers.
                            DatabaseResult dr = MonitoringMdbClient.Execute(sql, MonitoringDatabase.Vysledky);
                            if (dr.State == DatabaseResult.StateEnum.Success)
                            {
                                // Each SkupinaStruct keeps its row's position in
                                // SkupinyTableModul4, its IC and its RC. Example: the third row is
                                // added with index 2.
                                SkupinyTableModul4 = (DataTable)dr.ResultIndexedTable;

                                for (int x = 0; x < SkupinyTableModul4.Rows.Count; x++)
                                {
                                    DataRow row2 = SkupinyTableModul4.Rows[x];
                                    skupinyTableList.Add(new SkupinaStruct(x, row2["IC"].ToString(), row2["RC"].ToString()));
                                }
                            }
                            else
                            {
                                // The export still runs. skupinyTableList stays empty and
                                // SkupinyTableModul4 keeps its earlier contents.
                                ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
                            }

                            // In FullDataExtended mode, events are exported per SKUPINY group,
                            // using that group's compare flags.
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                            {
                                string skupinySQL = "SELECT * FROM SKUPINY" + CreateGroupIDWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, SkupinyTableModul4);
                                DatabaseResult skupinyRes = MdbClient.Execute(skupinySQL, SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
                                if (skupinyRes.State == DatabaseResult.StateEnum.Success)
                                {
                                    DataTable skupinyTable = ((DataTable)skupinyRes.Result).Copy();
                                    foreach (DataRow skupinyRow in skupinyTable.Rows)
                                    {
                                        Database_DBIndex = row["LAST_ID"] != DBNull.Value && row["LAST_ID"].ToString().Length > 0 ? Convert.ToInt32(row["LAST_ID"]) : 0;
                                        // Same flags as in the registration step. Here TBL1 is the
                                        // aliased event set, so names are compared through its
                                        // NAZEV column rather than NAZEVOSOBY.
                                        StringBuilder sBU = new StringBuilder(" AND ");
                                        StringBuilder sBW = new StringBuilder(" AND ");

                                        if (skupinyRow["COMPARE_NAZEV"].ToString().Equals("1"))
                                            sBW.AddString(string.Format("LEN(TBL2.NAZEV) > 0"));

                                        if (skupinyRow["COMPARE_JMENO"].ToString().Equals("1"))
                                            sBW.AddString(string.Format("LEN(TBL2.JMENO) > 0"));

                                        if (skupinyRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
                                            sBW.AddString(string.Format("LEN(TBL2.PRIJMENI) > 0"));

                                        if (skupinyRow["COMPARE_IC"].ToString().Equals("1"))
                                            sBW.AddString(string.Format("LEN(TBL2.IC) > 0"));

                                        if (skupinyRow["COMPARE_RC"].ToString().Equals("1"))
                                            sBW.AddString(string.Format("LEN(TBL2.RC) > 0"));

                                        if (skupinyRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                                            sBW.AddString(string.Format("LEN(TBL2.DATUMNAROZENI) > 0"));

                                        if (skupinyRow["COMPARE_NAZEV"].ToString().Equals("1"))
                                            sBU.AddString(string.Format("TBL1.NAZEV = TBL2.NAZEV"));

                                        if (skupinyRow["COMPARE_JMENO"].ToString().Equals("1"))
                                            sBU.AddString(string.Format("TBL1.JMENO = TBL2.JMENO"));

                                        // Surname flag again: the watched PRIJMENI must equal the
                                        // event subject's whole NAZEV.
                                        if (skupinyRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
                                            sBU.AddString(string.Format("TBL1.NAZEV = TBL2.PRIJMENI"));

                                        if (skupinyRow["COMPARE_IC"].ToString().Equals("1"))
                                            sBU.AddString(string.Format("TBL1.IC = TBL2.IC"));

                                        if (skupinyRow["COMPARE_RC"].ToString().Equals("1"))
                                            sBU.AddString(string.Format("TBL1.RC = TBL2.RC"));

                                        if (skupinyRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                                            sBU.AddString(string.Format("TBL1.DATUMNAROZENI = TBL2.DATUMNAROZENI"));

                                        // Reset for each group. Otherwise the loop below would not
                                        // run for any group after the first one finished.
                                        DokoncenoModul4 = 0;
                                        Database_DBIndex = 0;
                                        // Apart from the empty-join case, nothing in this method
                                        // sets DokoncenoModul4, so the loop keeps calling
                                        // doCommand until that call changes it.
                                        while (DokoncenoModul4 < 1)
                                        {
                                            // Each pass selects at most 5000 VYSLEDKY events whose
                                            // case is an active debtor in SUBJEKTYFULL, with the
                                            // state text from STAVRIZENI. Events must match, by
                                            // the flags, the newest watched row per identity in
                                            // this group (SKUPINA = group ID). Their ID must be
                                            // above Database_DBIndex and above the LASTID of their
                                            // identifier under this profile, and they are ordered
                                            // by ID. POZNAMKA, SYSTEM and UZIVATEL_SKUPINA come
                                            // back as empty strings.
                                            string exportCommand = "";
                                            if (sBU.BuildString().Length == 0)
                                            {
                                                // continue goes back to the while test, which now
                                                // fails, so this group exports nothing.
                                                DokoncenoModul4 = 1;
                                                continue;
                                            }
                                            else
                                                exportCommand = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID AS ID, TBLA1.SPISZNACKA AS SPIS_ZNACKA, TBLA1.NAZEVOSOBY AS NAZEV, TBLA1.IC, TBLA1.RC, TBLA1.JMENO, TBLA1.DATUMNAROZENI, TBLA1.TYP AS TYP_UDALOSTI, TBLA1.POPISUDALOSTI AS POPIS_UDALOSTI, TBLA1.PDF AS PDF_DOKUMENT, TBLA1.CAS AS DATUM_A_CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU AS PORADI_V_ODDILU, TBLA2.POPIS AS STAV_RIZENI, DATUMPRAVNIMOCI AS DATUM_PR_MOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL2.DATUMNAROZENI, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY) AS TBL1 LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty WHERE SKUPINA = " + skupinyRow["ID"].ToString() + " GROUP BY IC, RC, NAZEV, PRIJMENI, JMENO, DATUMNAROZENI) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID)  AS TBL2 ON " + sBU.BuildString() + " WHERE TBL1.ID > " + Database_DBIndex.ToString() + " AND " + sBW.BuildString() + ") AS TBLA1 INNER JOIN MIRModuleExportDatabaseSledIdent AS TBL2 ON (TBLA1.SPIS_ZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.ID > TBL2.LASTID AND TBL2.PROFILE_ID = " + row["ID"].ToString() + ") ORDER BY TBLA1.ID";

                                            // The query is rebuilt on each pass with the current
                                            // Database_DBIndex, so a raised index moves the TOP
                                            // window forward.
                                            doCommand(cmd, exportCommand, row, skupinyRow["ID"].ToString());
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // Ends under the same rule as the per-group loop: only a change to
                                // DokoncenoModul4 made by doCommand stops it.
                                while (DokoncenoModul4 < 1)
                                {
                                    // Batches here hold at most 1000 events, filtered by the
                                    // profile's user and group, by ID above Database_DBIndex and
                                    // by ID above the identifier's LASTID for this profile.
                                    string exportCommand = "";
                                    // CompanyData reads SUBJEKTY and matches on IC. FullData
                                    // matches the event's IDENTIFIKATOR to the watched IC.
                                    // PrivateData exposes the subject's RC as IC and matches that.
                                    // The FullDataExtended test in the FullData branch is never
                                    // reached here, because the outer if takes that mode.
                                    if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                        exportCommand = "SELECT TOP 1000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID AS ID, TBLA1.SPISZNACKA AS SPIS_ZNACKA, TBLA1.NAZEVOSOBY AS NAZEV, TBLA1.IC, TBLA1.TYP AS TYP_UDALOSTI, TBLA1.POPISUDALOSTI AS POPIS_UDALOSTI, TBLA1.PDF AS PDF_DOKUMENT, TBLA1.CAS AS DATUM_A_CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU AS PORADI_V_ODDILU, TBLA2.POPIS AS STAV_RIZENI, DATUMPRAVNIMOCI AS DATUM_PR_MOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY) AS TBL1 LEFT JOIN SUBJEKTY AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID)  AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.ID > " + Database_DBIndex.ToString() + ") AS TBLA1 INNER JOIN MIRModuleExportDatabaseSledIdent AS TBL2 ON (TBLA1.SPIS_ZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.ID > TBL2.LASTID AND TBL2.PROFILE_ID = " + row["ID"].ToString() + ") ORDER BY TBLA1.ID";
                                    else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                                        exportCommand = "SELECT TOP 1000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID AS ID, TBLA1.IDENTIFIKATOR, TBLA1.SPISZNACKA AS SPIS_ZNACKA, TBLA1.NAZEVOSOBY AS NAZEV, TBLA1.IC, TBLA1.RC, TBLA1.TYP AS TYP_UDALOSTI, TBLA1.POPISUDALOSTI AS POPIS_UDALOSTI, TBLA1.PDF AS PDF_DOKUMENT, TBLA1.CAS AS DATUM_A_CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU AS PORADI_V_ODDILU, TBLA2.POPIS AS STAV_RIZENI, DATUMPRAVNIMOCI AS DATUM_PR_MOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.IDENTIFIKATOR, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, IDENTIFIKATOR, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY) AS TBL1 LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID)  AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.IC WHERE TBL1.ID > " + Database_DBIndex.ToString() + ") AS TBLA1 INNER JOIN MIRModuleExportDatabaseSledIdent AS TBL2 ON (TBLA1.SPIS_ZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.ID > TBL2.LASTID AND TBL2.PROFILE_ID = " + row["ID"].ToString() + ") ORDER BY TBLA1.ID";
                                    else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                        exportCommand = "SELECT TOP 1000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID AS ID, TBLA1.SPISZNACKA AS SPIS_ZNACKA, TBLA1.NAZEVOSOBY AS NAZEV, TBLA1.RC AS IC, TBLA1.TYP AS TYP_UDALOSTI, TBLA1.POPISUDALOSTI AS POPIS_UDALOSTI, TBLA1.PDF AS PDF_DOKUMENT, TBLA1.CAS AS DATUM_A_CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU AS PORADI_V_ODDILU, TBLA2.POPIS AS STAV_RIZENI, DATUMPRAVNIMOCI AS DATUM_PR_MOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY) AS TBL1 LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID)  AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.ID > " + Database_DBIndex.ToString() + ") AS TBLA1 INNER JOIN MIRModuleExportDatabaseSledIdent AS TBL2 ON (TBLA1.SPIS_ZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.ID > TBL2.LASTID AND TBL2.PROFILE_ID = " + row["ID"].ToString() + ") ORDER BY TBLA1.ID";

                                    // "-1" is passed in place of a group ID, because these queries
                                    // do not split by group.
                                    doCommand(cmd, exportCommand, row, "-1");
                                }
                            }

                            try
                            {
                                // All batches become visible together, or none of them do.
                                tran.Commit();
                            }
                            catch (System.Threading.ThreadAbortException ex)
                            {
                                // The transaction is rolled back before the abort continues.
                                tran.Rollback();
                                throw ex;
                            }
                            catch (Exception ex)
                            {
                                // return leaves the whole method. This profile keeps its old
                                // LAST_ID, LAST_EXPORT and NEXT_EXPORT, and the remaining profiles
                                // are not examined. finally still disposes the connection.
                                tran.Rollback();
                                ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR, ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se provést dotaz na databázi: " + ex.Message));
                                return;
                            }
                        }
                        catch (System.Threading.ThreadAbortException ex)
                        {
                            // Rethrown so that a thread abort is not reported as a connection
                            // problem.
                            throw ex;
                        }
                        catch (Exception ex)
                        {
                            ProblemInModule(ModuleProblemEnum.ConnectionProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR, ModuleProblemSeverityEnum.Warning, string.Format("Spojení nebylo navázáno: " + ex.Message));
                            // Keeps this profile's watermarks where they are, so the same events
                            // are selected again on the next export.
                            ExportFailedModul4 = true;
                        }
                        finally
                        {
                            // Closing the connection also rolls back a transaction left open by a
                            // failed write.
                            if (con != null)
                                con.Dispose();
                        }

                        // This is reached even after a connection or query failure caught above.
                        // In that case only the next-run time moves forward; the watermark stays,
                        // so the events are retried for this profile.
                        DatabaseResult dbRes = MonitoringMdbClient.ExecuteScalar("SELECT MAX(MYID) FROM Vysledky", MonitoringDatabase.Vysledky);
                        // Requires both a successful export and a successful MAX query before any
                        // watermark is moved.
                        if (!ExportFailedModul4 && dbRes.State == DatabaseResult.StateEnum.Success)
                        {
                            // DBNull means VYSLEDKY has no rows, and then no watermark changes.
                            if (dbRes.Result != DBNull.Value)
                            {
                                // The profile watermark becomes the highest event ID present now,
                                // not the highest ID exported.
                                row["LAST_ID"] = Convert.ToInt32(dbRes.Result);

                                // Covers every identifier of this profile, including those
                                // registered in this pass. Example: with MAX(MYID) = 1200, all of
                                // them get LASTID 1200, and the next export takes only events
                                // above 1200 for them.
                                DataRow[] sledIdentRows = adapterSledIdent.Table.Select(string.Format("PROFILE_ID = {0}", row["ID"]));
                                foreach (DataRow sledIdentRow in sledIdentRows)
                                {
                                    sledIdentRow["LASTID"] = Convert.ToInt32(dbRes.Result);
                                }

                                // Saves the new LASTID values in one call.
                                adapterSledIdent.Update();
                            }
                        }

                        row["LAST_EXPORT"] = DateTime.Now;
                        // NEXT_EXPORT is computed from EXPORT_WHEN in minutes. Example: with
                        // EXPORT_WHEN = 60 the profile is due an hour from now; with DBNull it is
                        // set to the current time.
                        row["NEXT_EXPORT"] = DateTime.Now.AddMinutes(row["EXPORT_WHEN"] == DBNull.Value ? 0 : Convert.ToInt32(row["EXPORT_WHEN"]));
                        // Saves LAST_ID together with both timestamps for this profile.
                        adapterProfily.Update();
                    }
                }
            }
        }

    }
}
