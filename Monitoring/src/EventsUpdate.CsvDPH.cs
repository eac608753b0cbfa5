/*
 * Exports monitored VAT subjects from the results database into a semicolon-separated CSV file for
 * one export profile, and builds group filter fragments for such queries. The export writes a
 * header line, then pulls rows in pages of up to 5000 ordered by ID. Each page starts after the
 * last ID written, so the loop needs ascending IDs to make progress. Extra note columns from
 * Poznamky.notes.MNP are appended to both the header and every row in the same order. Query
 * failures are reported through ProblemInModule rather than thrown.
 */
#region Using Directives
using System;
using System.Text;
using System.Timers;
using System.Data;
using System.IO;
using Common;
using System.Net.Mail;
using Monitoring.Databases.SledovaneSubjektyDPH;
using CommonDataTable;
using MdbDatabase;
using Monitoring.Databases.VysledkyDPH;
using System.Data.OleDb;
using System.Web.UI;
using System.IO.Compression;
#endregion

namespace Monitoring {
    public partial class EventsUpdate {

        #region DPH
        /// <summary>
        /// Returns true when every query succeeded. On a failed query it returns false, but the
        /// rows written before the failure stay in the file. The index argument is the exclusive
        /// starting ID, and it is advanced as rows are written.
        /// </summary>
        private static bool InsertToCsvFileDPH(DataRow profil, string FilePath, int index, bool All, bool Top10000, string HASH = "") {
            int i = 0;
            bool ok = true;
            // Counts every data row written across all pages; only the Top10000 stop test reads
            // it.
            int counter = 0; ;
            // FileMode.CreateNew throws if FilePath already exists, so the caller must supply a
            // fresh path. Encoding.Default writes the Czech header text in the system ANSI code
            // page.
            using (StreamWriter csv = new StreamWriter(new FileStream(FilePath, FileMode.CreateNew), Encoding.Default)) {
                string Project = null;
                // The two header variants differ only in the group column title, matching the two
                // row layouts built further down.
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem) {
                    Project = "\"ID\";\"DIČ\";\"Název osoby\";\"Nalezeno\";\"Adresa\";\"Plátce DPH\";\"Nespolehlivý plátce DPH\";\"Nespolehlivý plátce DPH - Datum zveřejnění\";\"Typ osoby\";\"Účet\";\"Datum zveřejnění\";\"Datum zveřejnění ukončení\";\"Stav\";\"Poznámka\";\"Systém uživatele\";\"Skupina\";\"Poslední aktualizace\"";
                } else {
                    Project = "\"ID\";\"DIČ\";\"Název osoby\";\"Nalezeno\";\"Adresa\";\"Plátce DPH\";\"Nespolehlivý plátce DPH\";\"Nespolehlivý plátce DPH - Datum zveřejnění\";\"Typ osoby\";\"Účet\";\"Datum zveřejnění\";\"Datum zveřejnění ukončení\";\"Stav\";\"Poznámka\";\"Systém uživatele\";\"Seznam (Skupina)\";\"Poslední aktualizace\"";
                }
                foreach (Col col in Poznamky.notes.MNP) {
                    Project = Project + ";\"" + col.TEXT_NAME + "\"";
                }
                csv.WriteLine(Project);

                // Keyset paging: each pass asks for rows with ID greater than index. The loop ends
                // when a page comes back empty, the Top10000 limit is reached or a query fails.
                while (i < 1) {
                    string SQL = null;
                    // There are three query shapes. With All and a HASH, subjects are limited to
                    // monitored entries carrying that hash. With All and no HASH, they are limited
                    // by the profile's user and group. Without All, only subjects newer than the
                    // profile's last exported ID per identifier are taken.
                    if (All) {
                        if (HASH.Length > 0) {
                            #region SQL
                            // Single quotes in HASH are doubled before being placed inside the SQL
                            // string literal. The PRECTENO and HISTORIE conditions and the ID
                            // paging are the same as in the other two shapes.
                            SQL = "SELECT TOP 5000 TBL1.*, TBL2.POZNAMKA, TBL2.SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL2.", ", ") + ", TBL2.SKUPINA, TBL2.UZIVATEL, TBL2.LAST_UPDATE FROM (SELECT TBL1.*, TBL2.UCET, TBL2.DATUMZVEREJNENI, TBL2.DATUMZVEREJNENIUKONCENI, TBL2.CELKOVY_STAV_TEXT FROM (SELECT ID AS MYID, DIC, NAZEV, NALEZENO, ADRESA, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, NESPOLEHLIVY_PLATCE, CELKOVY_STAV, TYP, DIC_JOIN, ID_SKUPINY, HISTORIE FROM SUBJEKTYDPH WHERE PRECTENO <> 2 AND ID > " + index.ToString() + " AND HISTORIE <> 1) AS TBL1 LEFT JOIN (SELECT * FROM UCTYDPH WHERE HISTORIE <> 1 AND MONITOROVANY = 1) AS TBL2 ON TBL1.DIC = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBL1 INNER JOIN (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS AS SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.ID_SKUPINY, TBL1.NAZEV AS SKUPINA, TBL2.NAZEV AS UZIVATEL, TBL1.LAST_UPDATE FROM (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS ID_SKUPINY, TBL2.NAZEV, TBL2.ID_UZIVATEL, TBL1.LAST_UPDATE FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID WHERE TBL1.HASH = '" + HASH.Replace("'", "''") + "') AS TBL1 INNER JOIN UzivateleDPH AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID) AS TBL2 ON (TBL1.DIC_JOIN = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) ORDER BY TBL1.MYID";
                            #endregion
                        } else {
                            #region SQL
                            // A DBNull user or group on the profile becomes -1 before it is passed
                            // to CreateGroupWhere.
                            SQL = "SELECT TOP 5000 TBL1.*, TBL2.POZNAMKA, TBL2.SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL2.", ", ") + ", TBL2.SKUPINA, TBL2.UZIVATEL, TBL2.LAST_UPDATE FROM (SELECT TBL1.*, TBL2.UCET, TBL2.DATUMZVEREJNENI, TBL2.DATUMZVEREJNENIUKONCENI, TBL2.CELKOVY_STAV_TEXT FROM (SELECT ID AS MYID, DIC, NAZEV, NALEZENO, ADRESA, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, NESPOLEHLIVY_PLATCE, CELKOVY_STAV, TYP, DIC_JOIN, ID_SKUPINY, HISTORIE FROM SUBJEKTYDPH WHERE PRECTENO <> 2 AND ID > " + index.ToString() + " AND HISTORIE <> 1) AS TBL1 LEFT JOIN (SELECT * FROM UCTYDPH WHERE HISTORIE <> 1 AND MONITOROVANY = 1) AS TBL2 ON TBL1.DIC = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBL1 INNER JOIN (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS AS SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.ID_SKUPINY, TBL1.NAZEV AS SKUPINA, TBL2.NAZEV AS UZIVATEL, TBL1.LAST_UPDATE FROM (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS ID_SKUPINY, TBL2.NAZEV, TBL2.ID_UZIVATEL, TBL1.LAST_UPDATE FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID" + CreateGroupWhere(Convert.ToInt32(profil["UZIVATEL"] == DBNull.Value ? -1 : profil["UZIVATEL"]), Convert.ToInt32(profil["SKUPINA"] == DBNull.Value ? -1 : profil["SKUPINA"]), Module.ModuleType.DPH) + ") AS TBL1 INNER JOIN UzivateleDPH AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID) AS TBL2 ON (TBL1.DIC_JOIN = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) ORDER BY TBL1.MYID";
                            #endregion
                        }
                    } else {
                        #region SQL
                        // The extra join on MIRModuleExportFileMailSledIdentDPH keeps a row only
                        // when its MYID exceeds the stored LASTID for the same identifier and this
                        // profile's ID. For example, with LASTID 120, only IDs from 121 up are
                        // exported for that subject.
                        SQL = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, TBL2.POZNAMKA, TBL2.SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL2.", ", ") + ", TBL2.SKUPINA, TBL2.UZIVATEL, TBL2.LAST_UPDATE FROM (SELECT TBL1.*, TBL2.UCET, TBL2.DATUMZVEREJNENI, TBL2.DATUMZVEREJNENIUKONCENI, TBL2.CELKOVY_STAV_TEXT FROM (SELECT ID AS MYID, DIC, NAZEV, NALEZENO, ADRESA, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, NESPOLEHLIVY_PLATCE, CELKOVY_STAV, TYP, DIC_JOIN, ID_SKUPINY, HISTORIE FROM SUBJEKTYDPH WHERE PRECTENO <> 2 AND ID > " + index.ToString() + " AND HISTORIE <> 1) AS TBL1 LEFT JOIN (SELECT * FROM UCTYDPH WHERE HISTORIE <> 1 AND MONITOROVANY = 1) AS TBL2 ON TBL1.DIC = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBL1 INNER JOIN (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS AS SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.ID_SKUPINY, TBL1.NAZEV AS SKUPINA, TBL2.NAZEV AS UZIVATEL, TBL1.LAST_UPDATE FROM (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS ID_SKUPINY, TBL2.NAZEV, TBL2.ID_UZIVATEL, TBL1.LAST_UPDATE FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID" + CreateGroupWhere(Convert.ToInt32(profil["UZIVATEL"] == DBNull.Value ? -1 : profil["UZIVATEL"]), Convert.ToInt32(profil["SKUPINA"] == DBNull.Value ? -1 : profil["SKUPINA"]), Module.ModuleType.DPH) + ") AS TBL1 INNER JOIN UzivateleDPH AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID) AS TBL2 ON (TBL1.DIC_JOIN = TBL2.DIC) AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdentDPH AS TBL2 ON ((TBLA1.DIC_JOIN = TBL2.IDENTIFIKATOR) AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + profil["ID"].ToString() + ") ORDER BY TBLA1.MYID";
                        #endregion
                    }
                    // Runs against the VysledkyDPH results database, not the monitored-subjects
                    // database used by CreateGroupWhereDPH.
                    DatabaseResult sqlCall = MonitoringMdbClient.Execute(SQL, MonitoringDatabase.VysledkyDPH);
                    if (sqlCall.State == DatabaseResult.StateEnum.SuccessfullyExecution) {
                        DataTable r = (DataTable)sqlCall.Result;
                        if (r.Rows.Count > 0) {
                            foreach (DataRow rw in r.Rows) {
                                // Semicolons inside values are turned into commas because
                                // semicolon is the field separator, and these base fields are
                                // written unquoted.
                                string row = rw["MYID"].ToString().Replace(";", ",") + ";" + rw["DIC"].ToString().Replace(";", ",") + ";" + rw["NAZEV"].ToString().Replace(";", ",") + ";";
                                row += rw["NALEZENO"].ToString().Replace(";", ",") + ";" + rw["ADRESA"].ToString().Replace(";", ",") + ";" + rw["PLATCE_DPH"].ToString().Replace(";", ",") + ";" + rw["NESPOLEHLIVY_PLATCE_TEXT"].ToString().Replace(";", ",") + ";" + rw["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"].ToString().Replace(";", ",") + ";" + rw["TYP"].ToString().Replace(";", ",") + ";" + rw["UCET"].ToString().Replace(";", ",") + ";" + rw["DATUMZVEREJNENI"].ToString().Replace(";", ",") + ";" + rw["DATUMZVEREJNENIUKONCENI"].ToString().Replace(";", ",") + ";" + rw["CELKOVY_STAV_TEXT"].ToString().Replace(";", ",") + ";";
                                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem) {
                                    // Without an account system, the group name goes into its own
                                    // column. Otherwise the cell is "user (group)", for example
                                    // "Novak (Suppliers)".
                                    row += rw["POZNAMKA"].ToString().Replace(";", ",") + ";" + rw["SYSTEM"].ToString().Replace(";", ",") + ";" + rw["SKUPINA"].ToString().Replace(";", ",") + ";" + rw["LAST_UPDATE"].ToString().Replace(";", ",");
                                } else {
                                    row += rw["POZNAMKA"].ToString().Replace(";", ",") + ";" + rw["SYSTEM"].ToString().Replace(";", ",") + ";" + rw["UZIVATEL"].ToString().Replace(";", ",") + " (" + rw["SKUPINA"].ToString().Replace(";", ",") + ");" + rw["LAST_UPDATE"].ToString().Replace(";", ",");
                                }
                                foreach (Col col in Poznamky.notes.MNP) {
                                    row = row + ";\"" + rw[col.NAME].ToString().Replace(";", ",") + "\"";
                                }
                                csv.WriteLine(row);
                                // Moves the paging key to the last written MYID, so the next
                                // query's "ID > index" resumes just after it. This relies on the
                                // ORDER BY MYID.
                                index = Convert.ToInt32(rw["MYID"]);
                                counter++;
                            }
                        } else {
                            // An empty page means no rows remain past index, so the loop ends.
                            i = 1;
                        }
                        // With Top10000, a full first page of 5000 gives counter 5000, and 5000 %
                        // 5000 is 0, so the export stops after that page. A short first page, say
                        // 3000 rows, does not stop the loop; the next query comes back empty and
                        // ends it instead.
                        if (Top10000 && (counter % 5000 == 0 || counter > 5000)) {
                            i = 1;
                        }
                    } else {
                        // The warning is logged, the loop is ended and the result is marked as
                        // failed. The partly written file is still closed by the using block.
                        ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileDPH, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází CSV.");
                        i = 1;
                        ok = false;
                    }
                }
                csv.Close();
            }
            return ok;
        }

        /// <summary>
        /// Returns a SQL fragment to append after a join on SkupinyDPH aliased as TBL2. UserID -1
        /// yields an empty string, meaning no group restriction. A real GroupID yields that one
        /// group. GroupID -1 yields all of the user's groups joined with OR.
        /// </summary>
        private static string CreateGroupWhereDPH(int UserID, int GroupID) {
            string result = "";
            if (UserID == -1) {
                result = "";
            } else {
                if (GroupID == -1) {

                    // Reads the user's groups from the monitored-subjects database, using its own
                    // path and password. The rows are sorted by name, so the OR terms follow name
                    // order.
                    DatabaseResult skupinyResult = MdbClient.Execute(String.Format("SELECT ID, NAZEV FROM SKUPINYDPH WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", UserID), Monitoring.Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Monitoring.Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                    if (skupinyResult.State == DatabaseResult.StateEnum.SuccessfullyExecution) {
                        using (DataTable skupinyDataTable = (DataTable)skupinyResult.Result) {
                            if (skupinyDataTable.Rows.Count > 0) {
                                foreach (DataRow skupinaRow in skupinyDataTable.Rows) {
                                    if (result.Length > 0) {
                                        // For example, user 7 with groups 3 and 5 builds "TBL2.ID
                                        // = 3 OR TBL2.ID = 5" here.
                                        result = result + " OR TBL2.ID = " + skupinaRow["ID"].ToString();
                                    } else {
                                        result = result + "TBL2.ID = " + skupinaRow["ID"].ToString();
                                    }
                                }
                                // The parentheses keep the OR chain from mixing with the
                                // conditions before the appended AND. For the example above, the
                                // result is " AND (TBL2.ID = 3 OR TBL2.ID = 5)".
                                result = " AND (" + result + ")";
                            } else {
                                // A user with no groups gets no restriction at all, not an empty
                                // match.
                                result = "";
                            }
                        }
                    } else {
                        // On a failed query the problem is reported and result stays empty. The
                        // caller's query then runs without a group filter.
                        ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad Skupinami.");
                    }
                } else {
                    // An explicit group bypasses the database lookup entirely.
                    result = " AND (TBL2.ID = " + GroupID.ToString() + ")";
                }
            }
            return result;
        }
        #endregion
    }
}
