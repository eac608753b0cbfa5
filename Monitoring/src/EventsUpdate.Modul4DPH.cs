/*
 * Holds part of EventsUpdate: the DPH database export, the DPH SMS notification, the insolvency
 * (IR) update sequence and data-file cleanup helpers. For each export profile that is due, the
 * export first registers newly tracked DIC identifiers for the profile. It then reads matching
 * results in pages of up to 1000, ordered by ID. From these it builds INSERT and DELETE
 * statements, either from a custom %COLUMN% template or from DOTAZ_SLOUPEC_ column mappings, and
 * runs them on an OleDb, ODBC or SqlClient connection, one transaction per page. Afterwards it
 * advances the profile's LAST_ID, LAST_EXPORT and NEXT_EXPORT and the identifiers' LASTID.
 * RunInsolvencyPart orders the IR steps: import, input modules, file cleanup, database update,
 * download, detection, URL rewrite and export modules. The cleanup helpers may raise
 * ApplicationRestartNeeded when a file cannot be deleted.
 */
#region using
using System;
using System.Data;
using System.Net.Mail;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Threading;
using Common;
using MdbDatabase;
using CommonDataTable;
using Monitoring.DatabasesIR;
using Monitoring;
using Monitoring.Adapters;
using System.Reflection;
using System.Data.Odbc;
using System.Data.SqlClient;
using Monitoring.WinForms.Modules;
#endregion

namespace Monitoring
{
    /// <summary>
    ///  Třída EventsUpdate - naimportování výsledků a subjektů, 
    ///  stažení výsledů, které chybí a jejich analyzování, 
    ///  v závislosti na nastavených modulech provede příslušné moduly
    /// </summary>
    public partial class EventsUpdate
    {
        /// <summary>
        /// 4. modul -> rozesílání dat do databáze třetí strany
        /// </summary>
        private static void Modul4_DPH_Start()
        {
            // Publishes the current stage through the shared EventsUpdateState before any profile
            // is touched.
            EventsUpdateState = EventsUpdateStateEnum.Modul4_DPH;

            // ad holds the export profile rows; each due row is changed in memory and saved with
            // ad.Update() at the end of its pass. ad1 holds the per-profile identifier rows whose
            // LASTID limits which results are exported.
            MIRModuleExportDatabaseProfilesDPHAdapter ad = new MIRModuleExportDatabaseProfilesDPHAdapter();
            MIRModuleExportDatabaseSledIdentDPHAdapter ad1 = new MIRModuleExportDatabaseSledIdentDPHAdapter();
            // Counts every profile examined, due or not, so the licence limit applies to rows in
            // table order. For example, with a limit of 2 and three profiles, the third is never
            // exported, even when the first is not due.
            int pocitadloProfilu = 0;
            foreach (DataRow row in ad.Table.Rows)
            {
                if (pocitadloProfilu < Licences.DPHModuleExportMaximumProfiles) 
                {
                    pocitadloProfilu++;

                    // CheckNextExport decides from the stored NEXT_EXPORT text whether this
                    // profile is due now; a profile that is not due still uses up a licence slot.
                    if (CheckNextExport(row["NEXT_EXPORT"].ToString()))
                    {
                        

                        #region Kontrola SledIdentDPH pro export a naplnění tabulky SledIdentDPH

                        //doplní se tabulka s profily pouze tehdy, jestliže je v SledovaneSubjektyDPH utracen vyhledavany subjekt

                        string SQl_SledIdentExport = null;
                        // Takes the newest row per DIC (MAX(ID) grouped by DIC) from
                        // SledovaneSubjektyDPH, limited by the profile's user and group, and
                        // anti-joins it against this profile's identifier rows. Only DICs not yet
                        // registered for the profile remain. A DBNull UZIVATEL or SKUPINA is
                        // passed to CreateGroupWhere as -1.
                        SQl_SledIdentExport = "SELECT TBLA1.DIC FROM (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID " +
                                              "FROM SledovaneSubjektyDPH" +
                                              CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.DPH) +
                                              " GROUP BY DIC) AS TBL1 INNER JOIN SledovaneSubjektyDPH AS TBL2 ON TBL1.ID = TBL2.ID) AS TBLA1 " +
                                              "LEFT JOIN MIRModuleExportDatabaseSledIdentDPH AS TBL2 ON (TBLA1.DIC = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " + row["ID"] + ") " +
                                              "WHERE TBL2.ID IS NULL";
                        // Runs against the tracked-subjects database, not the results database
                        // used for the export query below.
                        DatabaseResult drSledIdentExport = MonitoringMdbClient.Execute(SQl_SledIdentExport, MonitoringDatabase.SledovaneSubjektyDPH);
                        if (drSledIdentExport.State == DatabaseResult.StateEnum.CorrectData)
                        {
                            DataTable dt = (DataTable)drSledIdentExport.Result;
                            if (dt.Rows.Count > 0)
                            {

                                foreach (DataRow r in dt.Rows)
                                {
                                    // Each missing DIC is added under this profile's ID, and all
                                    // of them are saved with one Update call afterwards.
                                    ad1.Add(Convert.ToInt32(row["ID"]), r["DIC"].ToString(), 0);
                                }
                                ad1.Update();

                                #region [paralelní proces] naplnění SledIdent
                                // dr starts as null so the polling body runs at least once. The
                                // loop keeps counting rows in the identifier table through
                                // DBMonitoring while the count is below ad1's in-memory row count,
                                // waiting 200 ms between checks. It stops as soon as the count
                                // reaches that number or the count query fails.
                                DatabaseResult dr = null;
                                int i = -1;
                                while (dr == null || (dr != null && dr.State == DatabaseResult.StateEnum.CorrectData && Convert.ToInt32(dr.Result) < ad1.Table.Rows.Count))
                                {
                                    dr = DBMonitoring.SledovaneSubjektyDPH.ExecuteScalar("SELECT COUNT(*) AS POCET FROM MIRModuleExportDatabaseSledIdentDPH");
                                    Thread.Sleep(200);

                                    i++;
                                    // The warning is raised only on the 50th pass, which is 50 ×
                                    // 200 ms ≈ 10 s of waiting; the exception text is appended
                                    // when the last count query carried one.
                                    if (i.Equals(50)) //50x200ms = 10s
                                    {
                                        ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseDPH, ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se připravit subjekty pro export. " + (dr.Exception != null ? dr.Exception.Message : "")));
                                    }
                                }
                                #endregion

                            }
                        }
                        else
                        {
                            // A failed identifier query is only reported. The export below still
                            // runs, using whatever identifier rows the profile already has.
                            ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseDPH, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad SledIdent.");
                        }
                        #endregion
                        // id is the paging cursor, the highest SubjektyDPH ID handled so far for
                        // this profile. dicExport collects distinct values whose earlier remote
                        // rows are deleted. whereQuery holds the filled custom statement. exportOk
                        // decides whether LAST_ID may advance afterwards.
                        int id = 0;
                        ArrayList dicExport = new ArrayList();
                        string whereQuery = "";
                        bool exportOk = true;
                        IDbConnection con = null;
                        try
                        {
                            #region Připojení k databázi (včetně transakcí)

                            IDbCommand insertCommand = null;
                            IDbCommand deleteCommand = null;
                            IDbDataAdapter adapter = null;
                            IDbTransaction transaction = null;

                            
                            // PRIPOJENI_TYP_SPOJENI picks the provider: 0 OleDb, 1 ODBC, 2
                            // SqlClient with the connection string taken as stored in
                            // PRIPOJENI_VLASTNI. Any other value leaves con null, so con.Open()
                            // throws and the outer catch reports a connection problem.
                            switch (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]))
                            {
                                #region Připojení přes oledb
                                case 0:     //přes oledb
                                    con = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), row);
                                    insertCommand = new OleDbCommand();
                                    deleteCommand = new OleDbCommand();
                                    adapter = new OleDbDataAdapter();
                                    break;
                                #endregion
                                #region Připojení přes odbc                                
                                case 1:    //přes odbc
                                    con = ConnectToDatabase.createConnectionOdbc(new System.Data.Odbc.OdbcConnection(), row);
                                    insertCommand = new System.Data.Odbc.OdbcCommand();
                                    deleteCommand = new System.Data.Odbc.OdbcCommand();
                                    adapter = new System.Data.Odbc.OdbcDataAdapter();
                                    break;
                                #endregion
                                #region Připojení přes osobni připojení                                
                                case 2:     //osobni pripojeni - sql server             
                                    con = new System.Data.SqlClient.SqlConnection(row["PRIPOJENI_VLASTNI"].ToString());
                                    insertCommand = new System.Data.SqlClient.SqlCommand();
                                    deleteCommand = new System.Data.SqlClient.SqlCommand();
                                    adapter = new System.Data.SqlClient.SqlDataAdapter();
                                    break;
                                #endregion
                            }
                            con.Open();

                            // One transaction per page of results. Both commands are bound to it,
                            // because commands on a connection with a pending transaction must
                            // carry that transaction.
                            transaction = con.BeginTransaction();

                            insertCommand.Connection = con;
                            insertCommand.Transaction = transaction;
                            deleteCommand.Connection = con;
                            deleteCommand.Transaction = transaction;

                            #endregion

                            #region Vytvoření databázových příkazů pro INSERT a DELETE (se sloupci)
                            // Příkazy pro INSERT
                            int pocitadlo = 0;
                            // odberUdaju receives the remote column name mapped to DIC; it is set
                            // only in the column-mapping branch, and DELETE statements are built
                            // only when it is non-empty.
                            string odberUdaju = "";
                            List<string> insert = new List<string>();
                            List<string> delete = new List<string>();
                            // Paging loop: each exit path sets pocitadlo to 1. A page that yields
                            // rows leaves it at 0, so the next query fetches the following 1000
                            // rows with ID above the cursor, and the loop repeats until a page
                            // comes back empty or fails.
                            while (pocitadlo < 1/*postupne stahuje 1000 radku*/)
                            {
                                // Selects unread (PRECTENO <> 2), non-history results above the
                                // cursor and joins them to tracked subjects by DIC_JOIN and group,
                                // adding group and user names. It also joins this profile's
                                // identifier rows, so only results newer than that identifier's
                                // LASTID are returned. UZIVATEL_SKUPINA starts empty and is filled
                                // in code; ORDER BY ID makes the last row the new cursor.
                                string SQl = "SELECT TOP 1000 TBLA1.* FROM (SELECT TBL1.*, TBL2.POZNAMKA, TBL2.SYSTEM, TBL2.SKUPINA, TBL2.UZIVATEL, \"\" AS UZIVATEL_SKUPINA, TBL2.LAST_UPDATE AS POSL_AKTUALIZACE " +
                                    "FROM (SELECT ID, DIC, NAZEV, NALEZENO, ADRESA, PLATCE_DPH, NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS DATUM_ZVEREJNENI, NESPOLEHLIVY_PLATCE, CELKOVY_STAV, TYP AS TYP_OSOBY, " +
                                    "DIC_JOIN, ID_SKUPINY, HISTORIE " +
                                    "FROM SUBJEKTYDPH WHERE PRECTENO <> 2 AND ID > " + id.ToString() + " AND HISTORIE <> 1) AS TBL1 " +
                                    "INNER JOIN (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS AS SYSTEM, TBL1.ID_SKUPINY, TBL1.NAZEV AS SKUPINA, TBL2.NAZEV AS UZIVATEL, " +
                                    "TBL1.LAST_UPDATE FROM (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.ID as ID_SKUPINY, TBL2.NAZEV, TBL2.ID_UZIVATEL, TBL1.LAST_UPDATE " +
                                    "FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.DPH) + ") AS TBL1 " +
                                    "INNER JOIN UzivateleDPH AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID) AS TBL2 ON (TBL1.DIC_JOIN = TBL2.DIC) AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBLA1 " +
                                    "INNER JOIN MIRModuleExportDatabaseSledIdentDPH AS TBL2 " +
                                    "ON ((TBLA1.DIC_JOIN = TBL2.IDENTIFIKATOR) AND TBLA1.ID > TBL2.LASTID AND TBL2.PROFILE_ID = " + row["ID"] + ") " +
                                    "ORDER BY TBLA1.ID";
                                DatabaseResult dr1 = MonitoringMdbClient.Execute(SQl, MonitoringDatabase.VysledkyDPH);
                                if (dr1.State == DatabaseResult.StateEnum.CorrectData)
                                {
                                    DataTable table = (DataTable)dr1.Result;
                                    if (table.Rows.Count > 0)
                                    {
                                        foreach (DataRow r in table.Rows)
                                        {
                                            //nahrazení podřetězce
                                            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                            {
                                                // With accounts enabled, user U1 in group G1 gives
                                                // "U1 (G1)"; without accounts only the group name is
                                                // used.
                                                r["UZIVATEL_SKUPINA"] = r["UZIVATEL"] + " (" + r["SKUPINA"] + ")";
                                            }
                                            else
                                            {
                                                r["UZIVATEL_SKUPINA"] = r["SKUPINA"];
                                            }

                                            #region první - volba dle nezadaného DOTAZ_SLOUPEC_
                                            // The template is reloaded for every result row,
                                            // because the Replace calls below consume the
                                            // placeholders of the previous row. When DOTAZ_VLASTNI
                                            // is empty, whereQuery stays empty and the mapping
                                            // branch is used.
                                            if (row["DOTAZ_VLASTNI"] != DBNull.Value && row["DOTAZ_VLASTNI"].ToString().Length > 0)
                                            {
                                                whereQuery = row["DOTAZ_VLASTNI"].ToString();
                                            }
                                            #endregion
                                            if (whereQuery.Length > 0)
                                            {
                                                #region  první - vlastní dotaz
                                                foreach (DataColumn dc in table.Columns)
                                                {
                                                    // Placeholders are result column names wrapped in
                                                    // percent signs. For example, a template containing
                                                    // '%DIC%' with DIC value CZ1 becomes 'CZ1'. A null
                                                    // or empty value is replaced by the bare word NULL,
                                                    // and single quotes are stripped from values first.
                                                    if (whereQuery.Contains("%" + dc.ColumnName + "%")) //pokud se ve vlastním dotazu nachází sloupec
                                                    {
                                                        if (r[dc.ColumnName] == DBNull.Value || r[dc.ColumnName].ToString().Length == 0) //jestliže je položka nulová
                                                        {
                                                            whereQuery = whereQuery.Replace("%" + dc.ColumnName + "%", "NULL");
                                                        }
                                                        else //položka není nulová
                                                        {
                                                            // StartsWith is case-sensitive, so only templates
                                                            // beginning with upper-case INSERT get here. When
                                                            // SMAZAT_PREDCHOZI is 1 and SMAZAT_PREDCHOZI_SLOUPEC
                                                            // names a result column, that column's value is
                                                            // recorded once in dicExport.
                                                            if (whereQuery.StartsWith("INSERT") && dc.ColumnName.Equals("DIC", StringComparison.OrdinalIgnoreCase)) //jestliže je to INSERT dotaz
                                                            {
                                                                if (row["SMAZAT_PREDCHOZI"] != DBNull.Value && Convert.ToInt32(row["SMAZAT_PREDCHOZI"]) == 1)//pokud se mají mazat predchozi zaznamy
                                                                {
                                                                    if (!row["SMAZAT_PREDCHOZI_SLOUPEC"].ToString().Equals(""))
                                                                    {
                                                                        if (!dicExport.Contains(r[row["SMAZAT_PREDCHOZI_SLOUPEC"].ToString()].ToString()))
                                                                            dicExport.Add(r[row["SMAZAT_PREDCHOZI_SLOUPEC"].ToString()].ToString());
                                                                    }
                                                                }
                                                            }
                                                            whereQuery = whereQuery.Replace("%" + dc.ColumnName + "%", r[dc.ColumnName].ToString().Replace("'", ""));
                                                        }
                                                    }
                                                }
                                                // One filled statement is queued per result row.
                                                insert.Add(whereQuery);
                                                #endregion
                                            }
                                            else
                                            {
                                                #region druhá - (nevlastní dotaz) neboli dynamické zadání do industriálu
                                                // Column names and values are gathered in parallel,
                                                // so the nth remote column in the list lines up with
                                                // the nth value.
                                                Common.StringBuilder querySloupce = new Common.StringBuilder(", ");
                                                Common.StringBuilder queryHodnoty = new Common.StringBuilder(", ");
                                                // Scans the profile table's DOTAZ_SLOUPEC_ columns.
                                                // The suffix names the result column, and the
                                                // profile cell holds the remote column name. For
                                                // example, DOTAZ_SLOUPEC_NAZEV = FIRMA writes result
                                                // NAZEV into remote FIRMA. Columns with an empty
                                                // cell are left out of the statement.
                                                foreach (DataColumn dc in ad.Table.Columns)
                                                {
                                                    if ((dc.ColumnName).StartsWith("DOTAZ_SLOUPEC_"))
                                                    {
                                                        string sloupecMonitoringu = dc.ColumnName.Replace("DOTAZ_SLOUPEC_", "");

                                                        if (row[dc.ColumnName] != DBNull.Value && row[dc.ColumnName].ToString().Length > 0)
                                                        {
                                                            querySloupce.AddString(row[dc.ColumnName].ToString());

                                                            if (r[sloupecMonitoringu] == DBNull.Value || r[sloupecMonitoringu].ToString().Length == 0)
                                                            {
                                                                queryHodnoty.AddString("NULL");
                                                            }
                                                            else
                                                            {
                                                                // In this branch, mapping DIC always records the
                                                                // value for deletion, whatever SMAZAT_PREDCHOZI
                                                                // holds. It also remembers the remote DIC column for
                                                                // the DELETE's WHERE clause.
                                                                if (sloupecMonitoringu.Equals("DIC", StringComparison.OrdinalIgnoreCase))   //DIC byl vybrán jako vybírací parameter
                                                                {
                                                                    odberUdaju = row[dc.ColumnName].ToString(); //název sloupce ve vzdáleném zdroji
                                                                    if (!dicExport.Contains(r[sloupecMonitoringu].ToString()))
                                                                        dicExport.Add(r[sloupecMonitoringu].ToString());
                                                                }
                                                                // Values are written as quoted string literals with
                                                                // single quotes removed; a null or empty value is
                                                                // written as unquoted NULL instead.
                                                                queryHodnoty.AddString("'" + r[sloupecMonitoringu].ToString().Replace("'", "") + "'");
                                                            }
                                                        }
                                                    }
                                                }
                                                #region DOTAZ ZŮSTAVENÍ
                                                // Without a target table no statement can be built.
                                                // Setting pocitadlo ends paging after this page, but
                                                // the foreach still visits the remaining rows, so
                                                // the warning is raised for each of them.
                                                if (row["DOTAZ_TABULKA"] != DBNull.Value && row["DOTAZ_TABULKA"].ToString().Length > 0)
                                                {
                                                    insert.Add(string.Format("INSERT INTO {0} ({1}) VALUES({2})",
                                                        row["DOTAZ_TABULKA"],
                                                        querySloupce.BuildString(),
                                                        queryHodnoty.BuildString())); //provedení dotazu
                                                }
                                                else
                                                {
                                                    //bez názvu tabulky není možné zkonstruovat dotaz
                                                    pocitadlo = 1; //ukončení cyklu
                                                    ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseDPH, ModuleProblemSeverityEnum.Warning, string.Format("V nastavení modulu nebyl zadán název tabulky."));
                                                }
                                                #endregion
                                                #endregion
                                            }
                                            // Rows arrive in ascending ID order, so after the
                                            // foreach the cursor holds the page's highest ID.
                                            id = Convert.ToInt32(r["ID"].ToString());
                                        }

                                        #region DELETE kontrola a DELETE QUERY
                                        // The statements of one page are executed and committed
                                        // together; a failure rolls back only the current page.
                                        try
                                        {
                                            foreach (string dic in dicExport)
                                            {
                                                // For example, table EXT, remote column IC and value
                                                // CZ1 give DELETE FROM EXT WHERE IC = 'CZ1'.
                                                if (row["DOTAZ_TABULKA"] != DBNull.Value && row["DOTAZ_TABULKA"].ToString().Length > 0 && odberUdaju.Length > 0)
                                                {
                                                    delete.Add(string.Format("DELETE FROM {0} WHERE {1} = '{2}'",
                                                        row["DOTAZ_TABULKA"],
                                                        odberUdaju,
                                                        dic.Replace("'", ""))); //provedení dotazu
                                                }

                                            }

                                            // For OleDb, all DELETEs are joined into one command
                                            // text and all INSERTs into another. The deletes run
                                            // first, so earlier remote rows for these values are
                                            // removed before the new ones are written.
                                            if (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]).Equals(0))
                                            {
                                                #region TRANSACTION PRO MULTI-INSERT A MULTI-DELETE dotazy
                                                // pouze pro típ oledb spojení
                                                Common.StringBuilder insertQuery = new Common.StringBuilder(";"); //insert query
                                                Common.StringBuilder deleteQuery = new Common.StringBuilder(";"); //delete query
                                                foreach (string s in insert)
                                                    insertQuery.AddString(s);
                                                foreach (string s in delete)
                                                    deleteQuery.AddString(s);

                                                // BuildString is empty when no statement was queued,
                                                // and the command is then skipped.
                                                if (deleteQuery.BuildString().Length > 0)
                                                {
                                                    deleteCommand.CommandText = deleteQuery.BuildString();
                                                    deleteCommand.ExecuteNonQuery();
                                                }
                                                if (insertQuery.BuildString().Length > 0)
                                                {
                                                    insertCommand.CommandText = insertQuery.BuildString();
                                                    insertCommand.ExecuteNonQuery();
                                                }

                                                #endregion
                                            }
                                            else if (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]).Equals(1))
                                            {
                                                #region TRANSACTION PRO SJEDNOTLIVENE QUERY
                                                // pouze pro odbc spojení
                                                // od driveru 11.0 nelze zřetězit v 1 SQL transakci vícekrát na sobě UPDATE, INSERT, MERGE dotazy
                                                // nutnost zvolit jiný způsob zápisu transakcí - u 10.0 zůstává jako dosud

                                                foreach (string d in delete)
                                                {
                                                    // provádím transakci s každým přidáním zvlášť
                                                    deleteCommand.CommandText = d;
                                                    // For ODBC, each DELETE runs as its own command
                                                    // inside the same transaction, again before the
                                                    // inserts.
                                                    deleteCommand.ExecuteNonQuery();
                                                }
                                                foreach (string i in insert)
                                                {
                                                    // provádím transakci s každým přidáním zvlášť
                                                    insertCommand.CommandText = i;
                                                    insertCommand.ExecuteNonQuery();
                                                }

                                                #endregion
                                            }
                                                

                                            
                                            // Commits this page. The lists are then emptied so the
                                            // next page queues only its own statements and deletes
                                            // only its own values.
                                            transaction.Commit();


                                            insert.Clear();
                                            delete.Clear();
                                            dicExport.Clear();

                                            // The old commands were tied to the committed
                                            // transaction, so new command objects of the same
                                            // provider are created and bound to a fresh
                                            // transaction for the next page.
                                            transaction = con.BeginTransaction();

                                            switch (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]))
                                            {
                                                case 0:     //přes oledb
                                                    insertCommand = new OleDbCommand();
                                                    deleteCommand = new OleDbCommand();

                                                    break;
                                                case 1:    //přes odbc
                                                    insertCommand = new System.Data.Odbc.OdbcCommand();
                                                    deleteCommand = new System.Data.Odbc.OdbcCommand();
                                                    
                                                    break;
                                                case 2:     //osobni pripojeni - sql server      
                                                    insertCommand = new System.Data.SqlClient.SqlCommand();
                                                    deleteCommand = new System.Data.SqlClient.SqlCommand();
                                                    break;
                                            }

                                            insertCommand.Connection = con;
                                            insertCommand.Transaction = transaction;
                                            deleteCommand.Connection = con;
                                            deleteCommand.Transaction = transaction;

                                        }
                                        catch (ThreadAbortException ex)
                                        {
                                            // Rolls back the current page before passing the
                                            // thread abort up; pages committed earlier stay
                                            // written.
                                            transaction.Rollback();
                                            throw ex;
                                        }
                                        catch (Exception ex)
                                        {
                                            transaction.Rollback();
                                            ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseDPH, ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se provést dotaz na databázi: " + ex.Message));
                                            // After rollback and a warning, the method returns.
                                            // The remaining profiles are skipped for this run, and
                                            // this profile's LAST_ID, LAST_EXPORT and NEXT_EXPORT
                                            // are not saved. The finally block still disposes the
                                            // connection.
                                            return;
                                        }
                                        #endregion

                                    }
                                    else //Celė tabulka SledIdentDPH již byla exportována nebo je aktuální,
                                    {
                                        // An empty page means every pending result for this
                                        // profile has been written, so paging ends.
                                        pocitadlo = 1;
                                    }
                                }
                                else
                                {
                                    ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseDPH, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
                                    pocitadlo = 1;
                                    // A failed results query stops paging and keeps LAST_ID from
                                    // advancing past results that were never exported.
                                    exportOk = false;
                                }

                            }
                            #endregion
                        }
                        catch (ThreadAbortException ex)
                        {
                            // Thread aborts pass through so that stopping the update is not turned
                            // into a logged warning.
                            throw ex;
                        }
                        catch (Exception ex)
                        {
                            ProblemInModule(ModuleProblemEnum.ConnectionProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseDPH, ModuleProblemSeverityEnum.Warning, string.Format("Spojení nebylo navázáno: " + ex.Message));
                            // Connection and other failures block the LAST_ID update below.
                            // LAST_EXPORT and NEXT_EXPORT are still advanced, so the profile is
                            // retried only at its next scheduled time.
                            exportOk = false;
                        }
                        finally
                        {
                            // Disposes the connection on every path, including the early return
                            // after a failed page.
                            if (con != null)
                                con.Dispose();
                        }

                        #region Update Last_ID
                        // LAST_ID becomes MAX(ID) over all of SubjektyDPH. This runs after the
                        // export try/catch, and only when the export did not fail. Every
                        // SledIdent row of this profile gets the same LASTID, so the next run
                        // exports only results with a higher ID.
                        DatabaseResult updateLastId = MdbDatabase.MonitoringMdbClient.ExecuteScalar("SELECT MAX(ID) FROM SubjektyDPH", MonitoringDatabase.VysledkyDPH);
                        // MAX(ID) is DBNull when SubjektyDPH has no rows; then nothing is changed.
                        if (exportOk && updateLastId.State == DatabaseResult.StateEnum.CorrectData)
                        {
                            if (updateLastId.Result != DBNull.Value)
                            {
                                row["LAST_ID"] = Convert.ToInt32(updateLastId.Result);
                                // Selects only this profile's identifier rows in ad1's table,
                                // including those added earlier in this pass.
                                DataRow[] selectedRows = ad1.Table.Select(string.Format("PROFILE_ID = {0}", row["ID"]));
                                foreach (DataRow r in selectedRows)
                                {
                                    r["LASTID"] = Convert.ToInt32(updateLastId.Result);
                                }
                                ad1.Update();
                            }
                        }
                        #endregion
                        row["LAST_EXPORT"] = DateTime.Now;
                        // For example, a run at 10:00 with EXPORT_WHEN 60 sets NEXT_EXPORT to
                        // 11:00; a null EXPORT_WHEN adds 0 minutes, so the profile is due again at
                        // the next check. ad.Update then saves LAST_ID too.
                        row["NEXT_EXPORT"] = Convert.ToDateTime(DateTime.Now).AddMinutes(row["EXPORT_WHEN"] == DBNull.Value ? 0 : Convert.ToInt32(row["EXPORT_WHEN"])); //přičte se čas za kolik se spustí další export
                        ad.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Odeslání SMS
        /// </summary>
        public static void SendDphSMS()
        {
            // With no pending rows the method returns without any request to the server.
            AdapterSubjektyDPH_SMS ad = new AdapterSubjektyDPH_SMS();

            if (((DataTable)ad.Table).Rows.Count == 0)
                return;

            // Builds a document element with one item per row, each holding DIC, NAZEV and SKUPINA
            // elements. NAZEV is written empty when the value is null.
            XmlDocument doc = new XmlDocument();
            XmlNode nDoc = doc.CreateElement("document");

            //kořenový element Document s 1 a více podelementy Item, kde v každém je DIC a NAZEV subjektu

            foreach (DataRow row in ((DataTable)ad.Table).Rows)
            {
                XmlNode nItem = doc.CreateElement("item");

                XmlNode dic = doc.CreateElement("DIC");
                XmlNode nazev = doc.CreateElement("NAZEV");
                XmlNode skupina = doc.CreateElement("SKUPINA");

                dic.InnerText = row["DIC"].ToString();
                if (row["NAZEV"] != DBNull.Value && row["NAZEV"].ToString().Length > 0)
                    nazev.InnerText = row["NAZEV"].ToString();
                else
                    nazev.InnerText = "";
                skupina.InnerText = row["SKUPINA"].ToString();

                nItem.AppendChild(dic);
                nItem.AppendChild(nazev);
                nItem.AppendChild(skupina);

                nDoc.AppendChild(nItem);
            }
            // The root is attached only after all items are added; InnerXml then yields the whole
            // serialized document.
            doc.AppendChild(nDoc);
            string sXML = doc.InnerXml;

            // Posts form fields UserName, HASH and xml; the XML is URL-encoded so that characters
            // such as & and < do not split or break the form fields.
            XmlWebServiceMessage xwsmSyleLinNotification = new XmlWebServiceMessage(
                Communications.PostRequest(
                    Communications.Server_syleLin + "notification.asmx/sendSmsNotification",
                    string.Format("UserName={0}&HASH={1}&xml={2}",
                        Registration.UserName,
                        syleLinServer.HASH,
                        System.Web.HttpUtility.UrlEncode(sXML)),
                    true));

            // Only a correct message is parsed; otherwise no row is marked and an exception is
            // thrown below.
            if (xwsmSyleLinNotification.State == XmlWebServiceMessage.StateEnum.CorrectMessage)
            {
                // v úspěšném Result by mělo být XML s kořenem dokument -> itemy označujícími odeslaná dic, nazev a skupinu
                string sRsult = xwsmSyleLinNotification.Message;
                XmlDocument xmlSMSresult = new XmlDocument();
                // With no resolver, DTDs and external entities in the response are not fetched
                // while it is parsed.
                xmlSMSresult.XmlResolver = null;
                xmlSMSresult.LoadXml(sRsult);
                // foreach cyklus do DataRow, do kterých se zapíše odeslaná SMS
                foreach (XmlNode nSMSrow in xmlSMSresult.DocumentElement.ChildNodes)
                {
                    // Each returned child is expected to hold DIC, NAZEV and SKUPINA elements; the
                    // lookup below uses only DIC and SKUPINA.
                    string dic = nSMSrow.SelectSingleNode("DIC").InnerText;
                    string nazev = nSMSrow.SelectSingleNode("NAZEV").InnerText;
                    string skupina = nSMSrow.SelectSingleNode("SKUPINA").InnerText;

                    // Every row matching both the returned DIC and group is marked as sent; rows
                    // the server did not echo stay pending and are offered again on the next call.
                    DataRow[] row = ad.Table.Find(string.Format("DIC='{0}' AND SKUPINA='{1}'", dic, skupina), null);
                    if (row != null)
                    {
                        foreach (DataRow r in row)
                        {
                            r["ODESLANA_SMS"] = 1;
                        }
                    }
                }

                // One Update call saves all marks from this response.
                ad.Update();
            }
            else
            {
                // The failure is thrown with the server's message, and rows are not marked.
                throw new Exception("Nepodařilo se odeslat SMS notifikace o nových nespolehlivých plátcích. " + xwsmSyleLinNotification.Message);
            }
        }

        #region Module IR - RunInsolvencyPart

        private static void RunInsolvencyPart()
        {
            #region Flag aktualizace

            // Sets the shared state and reports the start time to the server before any work.
            EventsUpdateState = EventsUpdateStateEnum.Started_MIR;

            ReportStatsToServer("LastMirUpdateStart>" + DateTime.Now.ToString());

            Program.Logger.Info("EventsUpate IR started");
            
            #endregion

            // The central import runs before the input modules, so they work on the freshly
            // imported data.
            RunImportFromCentralToMir();

            #region Module start 1 - file, 2 - databáze

            // Each module runs only when it is both licensed and switched on with the setting
            // value "1"; modules 1 and 2 are the file and database inputs.
            if (Licences.MirModuleImportFile && Settings.GetValue("MIR_Module1").Equals("1"))
                Modul1_Start();
            if (Licences.MirModuleImportDatabase && Settings.GetValue("MIR_Module2").Equals("1"))
                Modul2_Start();

            #endregion

            #region Ostraněnní souborů postupu pro aktualizaci

            // Cleanup runs before the database update. It removes files left by an interrupted
            // download, applies deletions requested by the server, and checks the subjects
            // database.
            DeleteAllMirData();          
            
            CheckDataFilesDelete();

            BeforeRun.BeforeRun._02_CheckDatabaseOfSubjects();
            #endregion

            // The shared progress value is reset to -1 before each long step.
            PercentFinishedSet = -1;
            // The CompanyData application type updates from its own source; every other type uses
            // the full XML update.
            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
            {
                UpdateInsolvencyDatabase();
            }
            else
            {
                UpdateInsolvencyDatabaseFullXML();
            }

            #region Download, FindNewInsolvency and PostProcess

            PercentFinishedSet = -1;
            DownloadInsolvencyEvents();

            PercentFinishedSet = -1;
            FindNewInsolvencyEvents();
            #endregion

            #region Aktualizace URL výsledků Isir na novější

            // Rewrites stored document links from the old path prefix to the new one. It keeps the
            // text after the old prefix, whose length LEN computes, and prepends the new prefix.
            // The WHERE compares the first 61 characters, which is exactly the old prefix's
            // length, so rows already converted are left alone.
            DatabaseResult drUpdateUrlResults = MdbClient.doExecuteNonQuery(@"UPDATE VYSLEDKY " +
                    @"SET IDDOKUMENT = 'https://isir.justice.cz:8443/isir_public_ws/doc/Document?idDokument=' + " +
                    @"RIGHT(IDDOKUMENT, LEN(IDDOKUMENT) - LEN('https://isir.justice.cz:8443/isir_ws/doc/Document?idDokument=')) " +
                    @"WHERE LEFT(IDDOKUMENT, 61)= 'https://isir.justice.cz:8443/isir_ws/doc/Document?idDokument='",
                Monitoring.Databases.Vysledky.Vysledky.Path, Monitoring.Databases.Vysledky.Vysledky.Password);

            // A failed rewrite throws, so export modules 3 and 4 and the finish logging do not
            // run.
            if (drUpdateUrlResults.State != DatabaseResult.StateEnum.CorrectData)
                throw new System.Exception(string.Format("Nelze aktualizovat URL ve výsledcích: {0}", drUpdateUrlResults.Exception.Message));
            #endregion

            #region Module start 3 - file, 4 - databáze

            // Export modules run after new events are found, so they can send them; module 3 is
            // the file/e-mail export and module 4 the database export.
            if (Licences.MirModuleExportFileEmail && Settings.GetValue("MIR_Module3").Equals("1"))
                Modul3_Start();

            if (Licences.MirModuleExportDatabase && Settings.GetValue("MIR_Module4").Equals("1"))
                Modul4_Start();

            #endregion

            Program.Logger.Info("EventsUpdate IR finished");
            
            // Logs the update and reports the finish time; the final state is set last, after all
            // steps succeeded.
            EventsUpdateLog.AddUpdateToLog();

            ReportStatsToServer("LastMirUpdateFinished>" + DateTime.Now.ToString());

            EventsUpdateState = EventsUpdateStateEnum.Finished_MIR;
        }

        #endregion

        #region Pomocné metody pro Update

        #region Odstranìní datových souborù pøed aktualizací

        /// <summary>
        /// Cleans both the standard and the full data folders with the same rules.
        /// </summary>
        public static void DeleteAllMirData()
        {
            DeleteAllMirDataFce(ApplicationFolders.CommonApplicationData.ApplicationData);
            DeleteAllMirDataFce(ApplicationFolders.CommonApplicationData.ApplicationDataFull);
        }

        public static void DeleteAllMirDataFce(string Folder)
        {
            DirectoryInfo di = new DirectoryInfo(Folder);

            // Downloading.txt marks an interrupted download. Only when it exists are the .dat and
            // .zip files deleted, and the marker goes last. If any deletion throws, the marker
            // stays and the cleanup is tried again next time.
            string fileName = System.IO.Path.Combine(di.FullName, "Downloading.txt");
            if (System.IO.File.Exists(fileName))
            {
                foreach (FileInfo fi in di.GetFiles("*.dat"))
                {
                    // A data file still open through ADODB or OleDb is closed first, with a 1 s
                    // wait so the handle is released before deleting.
                    if (AdodbConnections.IsConnected(fi.FullName) || OledbConnectionClass.IsConnected(fi.FullName))
                    {
                        AdodbConnections.Close(fi.FullName);
                        OledbConnectionClass.Close(fi.FullName);
                        Thread.Sleep(1000);
                    }

                    try
                    {
                        fi.Delete();
                    }
                    catch (Exception)
                    {
                        // When a restart handler is attached, the app is asked to restart with the
                        // -deleteAllMirData argument and the update is stopped; with no handler
                        // the failure is thrown.
                        if (ApplicationRestartNeeded != null)
                        {
                            ApplicationRestartNeeded("Je třeba smazat neplatné datové soubory.", "-deleteAllMirData");

                            StopEventsUpdate();
                        }
                        else
                        {
                            throw new Exception(string.Format("Nepodařilo se smazat soubor '{0}' - před začátkem aktualizace je nutné tento soubor smazat. Prosím restartujte aplikaci a zapněte znovu aktualizaci.", fi.FullName));
                        }
                    }
                }

                //smazat staré dotisknuté zip soubory

                foreach (FileInfo fi in di.GetFiles("*.zip"))
                {
                    try
                    {
                        fi.Delete();
                    }
                    catch (Exception)
                    {
                        // A .zip file that cannot be deleted always throws, since there is no
                        // restart path for zip files.
                        throw new Exception(string.Format("Nepodařilo se smazat soubor '{0}' - před začátkem aktualizace je nutné tento soubor smazat. Prosím restartujte aplikaci a zapněte znovu aktualizaci.", fi.FullName));
                    }
                }

                File.Delete(fileName);
            }
        }
        #endregion

        /// <summary>
        /// Zkontroluje zda nebyl zadán soubor pro smazání
        /// </summary>
        private static void CheckDataFilesDelete()
        {
            // Asks the server whether data files must be deleted, using the same user name and
            // HASH credentials as the other requests.
            XmlWebServiceMessage xmlDataFilesDelete = new XmlWebServiceMessage(Communications.PostRequestWebService(
                Communications.Server_syleLin + "DataService.asmx/GetDataFilesDelete",
                "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH, true));
            if (xmlDataFilesDelete.State == XmlWebServiceMessage.StateEnum.CorrectMessage)
            {
                //úspěšné zprávy se rozeberou dle , do příslušných proměnných

                #region Vypsání zprávy

                string zprava = xmlDataFilesDelete.Message;
                // The reply is split on ';' and the text after the first '=' of each field is
                // taken. For example, "a=1;b=False" gives "1" for subjects and "False" for events.
                string deleteDataSubjects = zprava.Split(';')[0].Substring(zprava.Split(';')[0].IndexOf("=") + 1);
                string deleteDataEvents = zprava.Split(';')[1].Substring(zprava.Split(';')[1].IndexOf("=") + 1);
                #endregion

                 // All open database connections are closed before any deletion, so no data file
                 // is held open; this happens even when nothing is to be deleted.
                 AdodbConnections.CloseAllConnections();
                OledbConnectionClass.CloseAllConnections();

                // A flag counts as set when it is "1" or "true" in any case. Both raw values are
                // passed on, so a restart can carry both requests.
                if (deleteDataSubjects.Equals("1") || deleteDataSubjects.Equals("True", StringComparison.CurrentCultureIgnoreCase))
                {
                     DeleteMirDataSubjectsServer(true, deleteDataSubjects, deleteDataEvents);
                }
                if (deleteDataEvents.Equals("1") || deleteDataEvents.Equals("True", StringComparison.CurrentCultureIgnoreCase))
                {
                    DeleteMirDataEventsServer(true, deleteDataSubjects, deleteDataEvents);
                }
            }
            else
            {
                // A failed request is recorded as a common error and the state is set to
                // ErrorCommon; no file is deleted.
                CommonErrors.Add(new CommonErrorInfo("Kontrola příkazu smazání datových souborů", new Exception("Kontrola příkazu smazání datových souborů, " + xmlDataFilesDelete.State.ToString())));
                EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
                return;
            }
        }

        /// <summary>
        /// Prmaže subjekty na serveru
        /// </summary>
        /// <param name="canRestart"></param>
        /// <param name="DeleteDataSubjects"></param>
        /// <param name="DeleteDataEvents"></param>
        public static void DeleteMirDataSubjectsServer(bool canRestart, string DeleteDataSubjects, string DeleteDataEvents)
        {
            // The subjects data file lives in the standard application data folder.
            string FileInformationSubjects = System.IO.Path.Combine(ApplicationFolders.CommonApplicationData.ApplicationData, "DATASUBJECTS.dat");

            try
            {
                // File.Delete does not throw when the file is already missing, so only a locked or
                // protected file reaches the catch.
                File.Delete(FileInformationSubjects);
            }
            catch (Exception)
            {
                if (ApplicationRestartNeeded != null && canRestart)
                {

                    // Only a value of "True" in any case adds a restart flag; each flag asks the
                    // restarted app to repeat that deletion.
                    StringBuilder sb = new StringBuilder(" ");
                    if (DeleteDataSubjects.Equals("True", StringComparison.InvariantCultureIgnoreCase)) sb.AddString("-deleteMirDataSubjectsServer");
                    if (DeleteDataEvents.Equals("True", StringComparison.InvariantCultureIgnoreCase)) sb.AddString("-deleteMirDataEventsServer");

                    ApplicationRestartNeeded("Je třeba smazat neplatné datové soubory.", sb.BuildString());

                    StopEventsUpdate();

                    // Returns without acknowledging to the server, so the delete request stays
                    // pending until the file is actually removed.
                    return;
                }
                else
                {
                    throw new Exception(string.Format("Nepodařilo se smazat soubor '{0}' (příkaz ze serveru syleLin) - před začátkem aktualizace je nutné tento soubor smazat. Prosím restartujte aplikaci a zapněte znovu aktualizaci.", FileInformationSubjects));
                }
            }
            // Only after a successful delete does it tell the server that the subjects deletion is
            // done.
            XmlWebServiceMessage xmlDeleteDataFiles = new XmlWebServiceMessage(Communications.PostRequestWebService(
                   Communications.Server_syleLin + "DataService.asmx/SetDataFilesDelete",
                   "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH + "&Type=Subjects", false));

            if (xmlDeleteDataFiles.State != XmlWebServiceMessage.StateEnum.CorrectMessage)
            {
                // A failed acknowledgement is only shown to the user; it does not stop the update.
                System.Windows.Forms.MessageBox.Show(string.Format("Nepodařilo se zapsat na server smazání souboru, {0}", "Změna příkazu smazání datových souborů - subjekty, " + xmlDeleteDataFiles.State.ToString()), "Změna příkazu smazání datových souborů - subjekty");
            }
        }

        /// <summary>
        /// Prmaže události na serveru
        /// </summary>
        /// <param name="canRestart"></param>
        /// <param name="DeleteDataSubjects"></param>
        /// <param name="DeleteDataEvents"></param>
        public static void DeleteMirDataEventsServer(bool canRestart, string DeleteDataSubjects, string DeleteDataEvents)
        {
            // Deletes every data file returned by DataFiles.GetDataFiles. The first failure with a
            // restart handler returns at once, so the remaining files and the acknowledgement wait
            // for the restart.
            foreach (FileInfo fiCommonDataFile in Monitoring.DatabasesIR.DataFiles.GetDataFiles())
            {
                try
                {
                    fiCommonDataFile.Delete();
                }
                catch (Exception)
                {
                    if (ApplicationRestartNeeded != null && canRestart)
                    {
                        StringBuilder sb = new StringBuilder(" ");
                        if (DeleteDataSubjects.Equals("True", StringComparison.InvariantCultureIgnoreCase)) sb.AddString("-deleteMirDataSubjectsServer");
                        if (DeleteDataEvents.Equals("True", StringComparison.InvariantCultureIgnoreCase)) sb.AddString("-deleteMirDataEventsServer");

                        // The same restart flags as for subjects are built, so both pending
                        // deletions survive the restart.
                        ApplicationRestartNeeded("Je třeba smazat neplatné datové soubory.", sb.BuildString());

                        return;
                    }
                    else
                    {
                        throw new Exception(string.Format("Nepodařilo se smazat soubor '{0}' (příkaz ze serveru syleLin) - před začátkem aktualizace je nutné tento soubor smazat. Prosím restartujte aplikaci a zapněte znovu aktualizaci.", fiCommonDataFile.FullName));
                    }
                }

            }

            // Tells the server that the events deletion is done; a failure here is only shown in a
            // message box.
            XmlWebServiceMessage xmlDeleteDataFiles = new XmlWebServiceMessage(Communications.PostRequestWebService(
            Communications.Server_syleLin + "DataService.asmx/SetDataFilesDelete",
            "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH + "&Type=Events", false));

            if (xmlDeleteDataFiles.State != XmlWebServiceMessage.StateEnum.CorrectMessage)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Nepodařilo se zapsat na server smazání souboru, {0}", "Změna příkazu smazání datových souborů - události, " + xmlDeleteDataFiles.State.ToString()), "Změna příkazu smazání datových souborů - události");
            }
        }

        #endregion
    }
}
