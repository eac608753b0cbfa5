/*
 * Runs every export profile of the ZP module. For each profile that is within the licensed count
 * and due according to CheckNextExport, it first registers tracked identifiers the profile has not
 * yet seen. It then either writes matching results to an XML or CSV file, or sends them by e-mail
 * in batches of up to 5000, with optional CSV attachments. After that it moves the profile's
 * LAST_ID and the per-identifier LASTID marks to the current MAX(ID) of VYSLEDKYZP, unless a query
 * or send failed, and schedules NEXT_EXPORT. One SledTable instance is shared by all profiles in a
 * run, and the static EventsUpdateState is set to show which module is working.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Common;
using Monitoring.Adapters;
using MdbDatabase;
using MonitoringModules;
using System.Linq;
using System.Net.Http.Headers;
using System.Net;
using System.Net.Mail;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib;
using System.Windows.Forms;
using System.Security;
using StringBuilder = Common.StringBuilder;

namespace Monitoring
{
    public partial class EventsUpdate
    {
        #region TimerEvents

        #region Modul Zimni prezidence
        /// <summary>
        /// Walks the profile rows in table order. Rows beyond the licence limit only raise a
        /// warning. Each row, whether exported, skipped or over the limit, is written back through
        /// ProfilesTable.Update at the end of its iteration.
        /// </summary>
        private static void Modul3_ZP_Start()
        {
            // Marks the shared state so that code elsewhere in the class can see that the ZP
            // export module is running.
            EventsUpdateState = EventsUpdateStateEnum.Modul3_ZP;
            // The profile table and the identifier table are read through their adapters. Their
            // Table contents are used directly below, and changes to them are saved through
            // Update.
            ZPModuleExportFileMailProfilesAdapter ProfilesTable = new ZPModuleExportFileMailProfilesAdapter();
            // Holds identifier rows for every profile, not only the current one, so row counts and
            // Select calls on it span all profiles.
            ZPModuleExportFileMailSledIdentAdapter SledTable = new ZPModuleExportFileMailSledIdentAdapter();
            // Counts every profile row reached, including rows that are not due, so the licence
            // cap applies to rows in table order and not to exports actually run.
            int NUMOFPROFILES = 0;
            foreach (DataRow row in ProfilesTable.Table.Rows)
            {
                if (NUMOFPROFILES < Licences.ZPModuleExportMaximumProfiles)
                {
                    NUMOFPROFILES++;
                    // Only due profiles are exported. The decision is based on the NEXT_EXPORT
                    // text of the row.
                    if (CheckNextExport(row["NEXT_EXPORT"].ToString()))
                    {
                        string sSql_Command = null;
                        // Finds tracked identifiers that have no SledIdent row for this profile
                        // yet. MAX(ID) GROUP BY IC picks the newest tracking row per IC inside the
                        // profile's user or group filter, and the LEFT JOIN with TBL2.ID IS NULL
                        // keeps only ICs missing for this PROFILE_ID. A null UZIVATEL or SKUPINA
                        // is passed to CreateGroupWhere as -1. Example: if ICs A, B and C are
                        // tracked and only A is registered for this profile, B and C come back.
                        sSql_Command = "SELECT TBLA1.IC FROM (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyZP" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.ZP) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjektyZP AS TBL2 ON TBL1.ID = TBL2.ID) AS TBLA1 LEFT JOIN ZPModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.IC = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " + row["ID"]?.ToString() + ") WHERE TBL2.ID IS NULL";
                        DatabaseResult dbResult = MdbDatabase.MonitoringMdbClient.Execute(sSql_Command, MonitoringDatabase.SledovaneSubjektyZP);
                        if (dbResult.State == DatabaseResult.StateEnum.OK)
                        {
                            DataTable dtIdentZaznamy = (DataTable)dbResult.Result;
                            if (dtIdentZaznamy.Rows.Count > 0)
                            {
                                // Each missing IC gets one new row for this profile, with 0 as the
                                // third value. Because the query excludes ICs that are already
                                // registered, repeated runs do not add duplicates for the same
                                // profile.
                                foreach (DataRow rowZaznam in dtIdentZaznamy.Rows)
                                {
                                    SledTable.Add(Convert.ToInt32(row["ID"]), rowZaznam["IC"].ToString(), 0);
                                }
                                // Saves the new rows before the wait loop counts them and before
                                // the export queries join on ZPModuleExportFileMailSledIdent.
                                SledTable.Update();
                                // Clearing dbResult makes the wait loop run at least once, because
                                // its condition is true on null.
                                dbResult = null;
                                // Starts at -1 so that the counter reaches 50 on the 51st poll.
                                var NUMOFWAITLOOPS = -1;
                                // This waits until the database reports at least as many SledIdent
                                // rows as the local table holds, polling every 200 ms, before the
                                // queries that join on SledIdent run. The count covers every
                                // profile, not only this one. A failed count ends the loop. The
                                // warning fires once, on the 51st poll (about 10 s), but polling
                                // goes on. If the count keeps succeeding yet stays short, the loop
                                // never exits. If the warning is reached while dbResult.Exception
                                // is null, the warning carries no error text.
                                while (dbResult == null || (dbResult != null && dbResult.State == DatabaseResult.StateEnum.OK && Convert.ToInt32(dbResult.Result) < SledTable.Table.Rows.Count))
                                {
                                    dbResult = DBMonitoring.SledovaneSubjektyZP.ExecuteScalar("SELECT COUNT(*) AS POCET FROM ZPModuleExportFileMailSledIdent");
                                    Thread.Sleep(200);
                                    NUMOFWAITLOOPS++;
                                    if (NUMOFWAITLOOPS.Equals(50)) ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP, ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se připravit subjekty pro export. " + dbResult.Exception?.Message));
                                }
                            }
                        }
                        else
                        {
                            // When this query fails, no identifiers are added, but the export
                            // below still runs with whatever SledIdent rows already exist.
                            ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad SledIdent.");
                        }
                        // LASTID is the paging cursor of the XML export and the start value passed
                        // to the CSV export, where it is still 0.
                        int LASTID = 0;
                        // Set by any failed query, CSV write or mail send. It stops the final
                        // bookkeeping from moving the LAST_ID marks, so the same results are
                        // offered again on the next run.
                        bool EXPORTFAILED = false;
                        // Counts results across every mail of this profile. Only the e-mail branch
                        // increases it, and it is used there for the send rule and the timeout.
                        int NUMOFEVENTSPROEMAIL = 0;
                        // TYPE 0 means export to a file. Any other value, including null, takes
                        // the e-mail branch.
                        if (row["TYPE"] != DBNull.Value && Convert.ToInt32(row["TYPE"]) == 0)
                        {
                            // export do XML nebo CSV
                            if (row["FORMAT"] != DBNull.Value && row["FORMAT"].ToString().Equals("XML", StringComparison.OrdinalIgnoreCase))
                            {
                                // EXPORT do XML
                                string sXmlFileName = row["FILEPATH"].ToString();
                                // Inserts a timestamp before the last four characters of FILEPATH,
                                // which are taken as the extension. For example "C:\out\zp.xml"
                                // becomes "C:\out\zp" followed by year, month, day, hours,
                                // minutes, seconds and milliseconds, then ".xml". A FILEPATH
                                // shorter than four characters makes Substring throw.
                                sXmlFileName = string.Format("{0}{1:yyyMMdd_HHmmss_fff}{2}", sXmlFileName.Substring(0, sXmlFileName.Length - 4), DateTime.Now, sXmlFileName.Substring(sXmlFileName.Length - 4));
                                XmlWriterSettings XmlWrSettings = new XmlWriterSettings
                                {
                                    Indent = true,
                                    ConformanceLevel = ConformanceLevel.Auto
                                };
                                // FileMode.Create overwrites a file of the same name. The
                                // millisecond timestamp normally keeps names distinct between
                                // runs.
                                using (FileStream XmlFs = new FileStream(sXmlFileName, FileMode.Create))
                                {
                                    // Writes in AppSettings.Encoding. All records go inside one
                                    // root element named data.
                                    XmlTextWriter XML = new XmlTextWriter(XmlFs, AppSettings.Encoding);
                                    XML.WriteStartDocument();
                                    int CYKL = 0;
                                    XML.WriteStartElement("data");
                                    // These per-record builders collect the note, user-system and
                                    // group texts of every tracking row for one IC. The ArrayLists
                                    // next to them remember which texts were already added, so the
                                    // same text is not repeated within one record.
                                    StringBuilder donotes = null; StringBuilder donotewho = null; StringBuilder dogroup = null;
                                    ArrayList notes = new ArrayList(); ArrayList notewho = new ArrayList(); ArrayList group = new ArrayList();
                                    donotes = new StringBuilder(", ");
                                    donotewho = new StringBuilder(", ");
                                    dogroup = new StringBuilder(", ");
                                    //nacteme info z Monitoring.mdb
                                    DataTable dtMonitoringZaznamy = null;
                                    string SqlComm = "";
                                    // Loads every tracking row in the profile's filter, with its
                                    // group name and, when accounts are on, its user name. It is
                                    // loaded once per profile and later filtered by IC in memory
                                    // for each result. An IC tracked in several groups yields
                                    // several rows.
                                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) SqlComm = "SELECT TBL1.*, TBL2.ID AS UZIVATEL_ID, TBL2.NAZEV AS UZIVATEL_TEXT FROM (SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MZP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyZP" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.ZP) + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 INNER JOIN UzivateleZP AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID"; else SqlComm = "SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MZP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyZP" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.ZP) + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID";
                                    DatabaseResult dbMonitoringResult = MdbDatabase.MonitoringMdbClient.Execute(SqlComm, MonitoringDatabase.VysledkyZP);
                                    // If this query fails, dtMonitoringZaznamy stays null, and the
                                    // results are written without note, user-system and group data.
                                    if (dbMonitoringResult.State == DatabaseResult.StateEnum.OK)
                                    {
                                        // dtMonitoringZaznamy is the table that the per-record
                                        // Select calls search by IC.
                                        dtMonitoringZaznamy = (DataTable)dbMonitoringResult.Result;
                                    }
                                    else
                                    {
                                        ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
                                    }
                                    // This pages through results in blocks of 5000, ordered by
                                    // MYID, and moves LASTID past each block. The loop ends
                                    // when a page comes back empty. A failed query reports a
                                    // warning and also ends the loop.
                                    while (CYKL < 1)
                                    {
                                        string SqlComm2 = "";
                                        // EXPORT_WHICH_EVENTS 0 exports every result of tracked
                                        // ICs above the cursor. Any other value or null also joins
                                        // SledIdent, so only results newer than that IC's LASTID
                                        // for this profile are kept.
                                        if (row["EXPORT_WHICH_EVENTS"] != DBNull.Value && Convert.ToInt32(row["EXPORT_WHICH_EVENTS"]) == 0)
                                        {
                                            // The empty POZNAMKA, SYSTEM and UZIVATEL_SKUPINA
                                            // columns only fill the shape of the result. The texts
                                            // written out come from dtMonitoringZaznamy.
                                            SqlComm2 = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MZP.GetDbSelectQuery("TBL2.", ", ") + " FROM (SELECT ID AS MYID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS_TEXT FROM VYSLEDKYZP) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyZP" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.ZP) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjektyZP AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.MYID > " + LASTID.ToString() + " ORDER BY TBL1.MYID";
                                        }
                                        else
                                        {
                                            // Same page as the other query, with one more filter:
                                            // a result is kept only when its MYID is above the
                                            // profile's LASTID for that IC. An IC with LASTID 0
                                            // gets all of its results.
                                            SqlComm2 = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MZP.GetDbSelectQuery("TBL2.", ", ") + " FROM (SELECT ID AS MYID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS_TEXT FROM VYSLEDKYZP) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyZP" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.ZP) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjektyZP AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.MYID > " + LASTID.ToString() + ") AS TBLA1 INNER JOIN ZPModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.IC = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + row["ID"]?.ToString() + ") ORDER BY TBLA1.MYID";
                                        }
                                        DatabaseResult dbResultVysledky = MdbDatabase.MonitoringMdbClient.Execute(SqlComm2, MonitoringDatabase.VysledkyZP);
                                        if (dbResultVysledky.State == DatabaseResult.StateEnum.OK)
                                        {
                                            DataTable resTable = (DataTable)dbResultVysledky.Result;
                                            // A page with rows always moves LASTID forward,
                                            // because the rows are ordered by MYID and the cursor
                                            // takes the last MYID. This is what ends the loop.
                                            // Example: 12000 matches give pages of 5000, 5000 and
                                            // 2000, and the fourth query returns nothing.
                                            if (resTable.Rows.Count > 0)//ještě jsou tam nějaké nově odpovídající nastaveným podmínkám
                                            {
                                                foreach (DataRow sloupecek in resTable.Rows)
                                                {
                                                    //Monitoring.mdb
                                                    DataRow[] found = dtMonitoringZaznamy != null ? dtMonitoringZaznamy.Select(string.Format("IC = '{0}'", sloupecek["IC"])) : new DataRow[0];
                                                    // One builder per configured note field, indexed in
                                                    // the same order as Poznamky.notes.MZP so that the
                                                    // write loop below can match them by position.
                                                    List<StringBuilder> StringBuildersNote = new List<StringBuilder>();
                                                    for (int i = 0; i < Poznamky.notes.MZP.Count; i++) StringBuildersNote.Add(new StringBuilder(", "));
                                                    // Merges several tracking rows for the same IC into
                                                    // one record. A note, user system or group text is
                                                    // added only the first time it is seen for this
                                                    // record.
                                                    foreach (var row7 in found)
                                                    {
                                                        //pokud nejsou v "polích" nesmyslné hodnoty, uložíme je
                                                        if (row7["POZNAMKA"] != DBNull.Value && !notes.Contains(row7["POZNAMKA"].ToString()))
                                                        {
                                                            donotes.AddString(row7["POZNAMKA"].ToString());
                                                            notes.Add(row7["POZNAMKA"].ToString());
                                                        }
                                                        if (row7["USERSYS"] != DBNull.Value && !notewho.Contains(row7["USERSYS"].ToString()))
                                                        {
                                                            donotewho.AddString(row7["USERSYS"].ToString());
                                                            notewho.Add(row7["USERSYS"].ToString());
                                                        }
                                                        //v závislosti na zapnutém systému uživatelů
                                                        if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                                        {
                                                            // With accounts on, a group is identified by
                                                            // "user-group" for de-duplication and shown as "user
                                                            // (group)". Without accounts only the group name is
                                                            // used for both.
                                                            if (row7["UZIVATEL_TEXT"] != DBNull.Value && !group.Contains(string.Format("{0}-{1}", row7["UZIVATEL_TEXT"].ToString(), row7["SKUPINA_TEXT"].ToString())))
                                                            {
                                                                dogroup.AddString(string.Format("{0} ({1})", row7["UZIVATEL_TEXT"].ToString(), row7["SKUPINA_TEXT"].ToString()));
                                                                group.Add(string.Format("{0}-{1}", row7["UZIVATEL_TEXT"].ToString(), row7["SKUPINA_TEXT"].ToString()));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (row7["SKUPINA_TEXT"] != DBNull.Value && !group.Contains(string.Format("{0}", row7["SKUPINA_TEXT"].ToString())))
                                                            {
                                                                dogroup.AddString(string.Format("{0}", row7["SKUPINA_TEXT"].ToString()));
                                                                group.Add(string.Format("{0}", row7["SKUPINA_TEXT"].ToString()));
                                                            }
                                                        }
                                                        for (int i = 0; i < Poznamky.notes.MZP.Count; i++)
                                                        {
                                                            // Extra note fields skip null and empty values, but
                                                            // they are not de-duplicated, so the same value from
                                                            // two tracking rows appears twice.
                                                            if (row7[Poznamky.notes.MZP[i].NAME] != DBNull.Value && row7[Poznamky.notes.MZP[i].NAME].ToString().Length > 0) StringBuildersNote[i].AddString(row7[Poznamky.notes.MZP[i].NAME].ToString());
                                                        }
                                                    }
                                                    //zapíšeme text to xml souboru
                                                    XML.WriteStartElement("ZAZNAM");
                                                    // Semicolons in every value are replaced by commas
                                                    // before the value is written.
                                                    XML.WriteElementString("ID", sloupecek["MYID"].ToString().Replace(";", ","));
                                                    XML.WriteElementString("IC", sloupecek["IC"].ToString().Replace(";", ","));
                                                    XML.WriteElementString("NAZEV_OSOBY", sloupecek["NAZEV"].ToString().Replace(";", ","));
                                                    XML.WriteElementString("ADRESA", sloupecek["ADRESA"].ToString().Replace(";", ","));
                                                    XML.WriteElementString("DLUH", sloupecek["DLUH"].ToString().Replace(";", ","));
                                                    XML.WriteElementString("POJISTOVNA", sloupecek["TYP"].ToString().Replace(";", ","));
                                                    XML.WriteElementString("STAV", sloupecek["STATUS_TEXT"].ToString().Replace(";", ","));
                                                    XML.WriteElementString("POZNAMKA", donotes.BuildString());
                                                    XML.WriteElementString("USERSYS", donotewho.BuildString());
                                                    for (int i = 0; i < Poznamky.notes.MZP.Count; i++)
                                                    {
                                                        // The element name of each extra note field comes
                                                        // from GetXmlTag of that field.
                                                        XML.WriteElementString(Poznamky.notes.MZP[i].GetXmlTag(), StringBuildersNote[i].BuildString());
                                                    }
                                                    //v závislosti na zapnutém systému uživatelů
                                                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) XML.WriteElementString("SEZNAM_SKUPINA", dogroup.BuildString()); else XML.WriteElementString("SKUPINA", dogroup.BuildString());
                                                    XML.WriteEndElement();
                                                    // Resets the per-record builders and the
                                                    // de-duplication lists, so texts from one IC do not
                                                    // carry into the next record.
                                                    donotes = new StringBuilder(", ");
                                                    donotewho = new StringBuilder(", ");
                                                    dogroup = new StringBuilder(", ");
                                                    notes.Clear();
                                                    notewho.Clear();
                                                    group.Clear();
                                                    // Moves the cursor to this row's MYID. The next page
                                                    // query asks for MYID greater than this value.
                                                    LASTID = Convert.ToInt32(sloupecek["MYID"].ToString());
                                                }
                                            }
                                            else
                                            {
                                                // An empty page means every matching result has been
                                                // written.
                                                CYKL = 1;
                                            }
                                        }
                                        else
                                        {
                                            ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází XML.");
                                            // A failed page leaves the records already written in
                                            // the file. The file is still closed properly, but
                                            // EXPORTFAILED stops the marks from moving.
                                            EXPORTFAILED = true;
                                            CYKL = 1;
                                        }
                                    }//konec while(cykl < 1)
                                    // Closes the data root element. Close flushes the writer
                                    // before the using block disposes the stream.
                                    XML.WriteEndElement();
                                    XML.Close();
                                }//using
                            }
                            else if (row["FORMAT"] != DBNull.Value && row["FORMAT"].ToString().Equals("CSV", StringComparison.OrdinalIgnoreCase))
                            {
                                // EXPORT do CSV
                                string sCsvFileName = row["FILEPATH"].ToString();
                                // Uses the same timestamp naming as the XML export, so the same
                                // four-character extension rule applies.
                                sCsvFileName = string.Format("{0}{1:yyyMMdd_HHmmss_fff}{2}", sCsvFileName.Substring(0, sCsvFileName.Length - 4), DateTime.Now, sCsvFileName.Substring(sCsvFileName.Length - 4));
                                string NewCsveFilePath = sCsvFileName;
                                // The CSV work is done by InsertToCsvFileZP, starting from LASTID
                                // 0. The fourth argument is false only when EXPORT_WHICH_EVENTS is
                                // exactly 1. A false return marks the export as failed.
                                if (!InsertToCsvFileZP(row, NewCsveFilePath, LASTID, !(row["EXPORT_WHICH_EVENTS"] != DBNull.Value && Convert.ToInt32(row["EXPORT_WHICH_EVENTS"]) == 1), false)) EXPORTFAILED = true;
                            }
                        }
                        else // odešlem tam kde je 
                        {
                            // One SmtpClient is reused for every mail of this profile, so its
                            // Timeout carries over from one mail to the next.
                            SmtpClient SmtpClient = new SmtpClient();
                            // EMAIL_SMTP null or 0 uses the built-in server on port 25 without
                            // SSL, with a password read from application settings. A value of 1
                            // uses the profile's own server. Any other value leaves the SmtpClient
                            // defaults unchanged.
                            if (row["EMAIL_SMTP"] == DBNull.Value || Convert.ToInt32(row["EMAIL_SMTP"]) == 0)
                            {
                                SmtpClient.Host = "smtp.mailer.example";
                                SmtpClient.Port = 25;
                                SmtpClient.Credentials = new System.Net.NetworkCredential("infomail@mailer.example", System.Configuration.ConfigurationManager.AppSettings["BuiltInSmtpPassword"]);
                                SmtpClient.Timeout = 30000;
                                SmtpClient.EnableSsl = false;
                            }
                            else if (Convert.ToInt32(row["EMAIL_SMTP"]) == 1)
                            {
                                SmtpClient.Host = row["EMAIL_SMTP_ADDRESS"].ToString();
                                // A null port falls back to 25. The user name and password are
                                // taken from the profile as given.
                                SmtpClient.Port = row["EMAIL_SMTP_PORT"] == DBNull.Value ? 25 : Convert.ToInt32(row["EMAIL_SMTP_PORT"]);
                                SmtpClient.Credentials = new System.Net.NetworkCredential(row["EMAIL_SMTP_USERNAME"].ToString(), row["EMAIL_SMTP_PASSWORD"].ToString());
                                SmtpClient.Timeout = 30000;
                                if (row["EMAIL_SMTP_SSL"] != DBNull.Value && Convert.ToInt32(row["EMAIL_SMTP_SSL"]) == 1)
                                {
                                    SmtpClient.EnableSsl = true;
                                }
                                else
                                {
                                    SmtpClient.EnableSsl = false;
                                }
                            }
                            string sendFrom = "";
                            // The profile's sender is used only with its own server. With the
                            // built-in server the sender is always the built-in address,
                            // overriding EMAIL_FROM.
                            if (row["EMAIL_FROM"] != DBNull.Value && row["EMAIL_FROM"].ToString().Length > 0) sendFrom = row["EMAIL_FROM"].ToString();
                            else sendFrom = "infomail@mailer.example";
                            if (row["EMAIL_SMTP"] == DBNull.Value || Convert.ToInt32(row["EMAIL_SMTP"]) == 0)
                            {
                                sendFrom = "infomail@mailer.example";
                            }
                            MailMessage MailMessage = new MailMessage(sendFrom, row["EMAIL_TO"].ToString());
                            // Temporary file names for the optional "all" and "increments" CSV
                            // attachments. They are built from the current day, month, year, time
                            // and milliseconds through CompleteString, and rebuilt after every
                            // mail.
                            string sCsvFileName1 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportVse" + CompleteString(DateTime.Now.Day.ToString(), 2) + CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) + CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) + CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";
                            string sCsvFileName2 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportPrirustky" + CompleteString(DateTime.Now.Day.ToString(), 2) + CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) + CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) + CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";
                            // Only the increments file is removed beforehand if a file with the
                            // same name already exists.
                            if (File.Exists(sCsvFileName2)) File.Delete(sCsvFileName2);
                            string emailBody = "";
                            //předmět e-mailu
                            if (row["EMAIL_SUBJECT"] != DBNull.Value) MailMessage.Subject = row["EMAIL_SUBJECT"].ToString(); else MailMessage.Subject = "Export do emailu Monitoring nespolehlivých plátců DPH";
                            // These encodings are temporary. They are replaced by
                            // AppSettings.Encoding just before each send.
                            MailMessage.BodyEncoding = Encoding.Default;
                            MailMessage.SubjectEncoding = Encoding.Default;
                            // EMAIL_MESSAGESTART opens every mail of this profile, inside its own
                            // div. It is inserted as HTML without change.
                            if (row["EMAIL_MESSAGESTART"] != DBNull.Value && row["EMAIL_MESSAGESTART"].ToString().Length > 0)
                            {
                                emailBody += "<div style=\"width: 100%; height: auto; float: left; margin-bottom: 10px;\">" + row["EMAIL_MESSAGESTART"].ToString() + "</div>";
                            }

                            // CYKL ends the loop. TEMPLASTID is the paging cursor, LASTMAILID is
                            // the cursor at the last mail sent, and NUMOFCYKLESPROEMAIL counts
                            // records in the current mail. NUMOFEVENTSPROEMAIL2 is zero only until
                            // the first record or first mail.
                            int CYKL = 0;
                            int NUMOFEVENTSPROEMAIL2 = 0;
                            int TEMPLASTID = 0;
                            int LASTMAILID = 0;
                            int NUMOFCYKLESPROEMAIL = 0;
                            StringBuilder dotext = null; StringBuilder donotes = null; StringBuilder donotewho = null; StringBuilder dogroup = null;
                            ArrayList notes = new ArrayList(); ArrayList notewho = new ArrayList(); ArrayList group = new ArrayList();
                            donotes = new StringBuilder(", ");
                            donotewho = new StringBuilder(", ");
                            dogroup = new StringBuilder(", ");
                            //nacteme info z Monitoring.mdb
                            DataTable dtMonitoringZaznamy = null;
                            string SqlComm = "";
                            // Loads the same per-IC tracking details as the XML branch, once for
                            // the whole mail loop.
                            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) SqlComm = "SELECT TBL1.*, TBL2.ID AS UZIVATEL_ID, TBL2.NAZEV AS UZIVATEL_TEXT FROM (SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MZP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyZP" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.ZP) + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 INNER JOIN UzivateleZP AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID"; else SqlComm = "SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MZP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyZP" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.ZP) + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID";
                            DatabaseResult dbMonitoringResult = MdbDatabase.MonitoringMdbClient.Execute(SqlComm, MonitoringDatabase.VysledkyZP);
                            if (dbMonitoringResult.State == DatabaseResult.StateEnum.OK)
                            {
                                dtMonitoringZaznamy = (DataTable)dbMonitoringResult.Result;
                            }
                            else
                            {
                                ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
                            }

                            // Each pass fetches up to 5000 new results and sends one e-mail
                            // holding them. The loop ends on the first empty page or a failed
                            // query, which can
                            // itself send a final mail when nothing at all was found.
                            while (CYKL < 1)
                            {
                                string SqlComm2 = "";
                                // Unlike the XML branch, the mail always uses the SledIdent
                                // filter, so only results newer than each IC's LASTID for this
                                // profile are included. The results are paged by TEMPLASTID.
                                SqlComm2 = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MZP.GetDbSelectQuery("TBL2.", ", ") + " FROM (SELECT ID AS MYID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS_TEXT FROM VYSLEDKYZP) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyZP" + CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.ZP) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjektyZP AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.MYID > " + TEMPLASTID.ToString() + ") AS TBLA1 INNER JOIN ZPModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.IC = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + row["ID"]?.ToString() + ") ORDER BY TBLA1.MYID";

                                DatabaseResult dbResultVysledky = MdbDatabase.MonitoringMdbClient.Execute(SqlComm2, MonitoringDatabase.VysledkyZP);
                                if (dbResultVysledky.State == DatabaseResult.StateEnum.OK)
                                {
                                    //načteme výsledky dotazu do DataTablu
                                    DataTable resTable = (DataTable)dbResultVysledky.Result;
                                    if (resTable.Rows.Count > 0)//ještě jsou tam nějaké nově odpovídající nastaveným podmínkám
                                    {
                                        // Adds this page's row count to the running total that the
                                        // send rule and the timeout use.
                                        NUMOFEVENTSPROEMAIL += resTable.Rows.Count;
                                        foreach (DataRow sloupecek in resTable.Rows)
                                        {
                                            // Each result becomes one div. Field values are
                                            // inserted into the HTML as they are, and ADRESA is
                                            // not included in the mail.
                                            emailBody += "<div style=\"width: 100%; height: auto; float: left; margin-top: 30px;\">";
                                            // IC, name, debt and insurer lines are added only when
                                            // they are not empty. The status line is always added,
                                            // even when it is empty.
                                            dotext = new StringBuilder("<br />");
                                            if (sloupecek["IC"] != DBNull.Value && sloupecek["IC"].ToString().Length > 0)
                                            {
                                                dotext.AddString("IČ: <strong>" + sloupecek["IC"].ToString() + "</strong>");
                                            }
                                            if (sloupecek["NAZEV"] != DBNull.Value && sloupecek["NAZEV"].ToString().Length > 0)
                                            {
                                                dotext.AddString("Název: <strong>" + sloupecek["NAZEV"].ToString() + "</strong>");
                                            }
                                            if (sloupecek["DLUH"] != DBNull.Value && sloupecek["DLUH"].ToString().Length > 0)
                                            {
                                                dotext.AddString("Dluh: <strong>" + sloupecek["DLUH"].ToString() + "</strong>");
                                            }
                                            if (sloupecek["TYP"] != DBNull.Value && sloupecek["TYP"].ToString().Length > 0)
                                            {
                                                dotext.AddString("Pojišťovna: <strong>" + sloupecek["TYP"].ToString() + "</strong>");
                                            }
                                            dotext.AddString("Stav: <strong>" + sloupecek["STATUS_TEXT"].ToString() + "</strong>");
                                            emailBody += "<p>" + dotext.BuildString() + "</p>";
                                            //Monitoring.mdb
                                            DataRow[] found = dtMonitoringZaznamy != null ? dtMonitoringZaznamy.Select(string.Format("IC = '{0}'", sloupecek["IC"])) : new DataRow[0];
                                            List<StringBuilder> StringBuildersNote = new List<StringBuilder>();
                                            for (int i = 0; i < Poznamky.notes.MZP.Count; i++) StringBuildersNote.Add(new StringBuilder(", "));
                                            foreach (var row7 in found)
                                            {
                                                //pokud nejsou v "polích" nesmyslné hodnoty, uložíme je
                                                if (row7["POZNAMKA"] != DBNull.Value && !notes.Contains(row7["POZNAMKA"].ToString()))
                                                {
                                                    donotes.AddString(row7["POZNAMKA"].ToString());
                                                    notes.Add(row7["POZNAMKA"].ToString());
                                                }
                                                if (row7["USERSYS"] != DBNull.Value && !notewho.Contains(row7["USERSYS"].ToString()))
                                                {
                                                    donotewho.AddString(row7["USERSYS"].ToString());
                                                    notewho.Add(row7["USERSYS"].ToString());
                                                }
                                                //v závislosti na zapnutém systému uživatelů
                                                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                                {
                                                    if (row7["UZIVATEL_TEXT"] != DBNull.Value && !group.Contains(string.Format("{0}-{1}", row7["UZIVATEL_TEXT"].ToString(), row7["SKUPINA_TEXT"].ToString())))
                                                    {
                                                        dogroup.AddString(string.Format("{0} ({1})", row7["UZIVATEL_TEXT"].ToString(), row7["SKUPINA_TEXT"].ToString()));
                                                        group.Add(string.Format("{0}-{1}", row7["UZIVATEL_TEXT"].ToString(), row7["SKUPINA_TEXT"].ToString()));
                                                    }
                                                }
                                                else
                                                {
                                                    if (row7["SKUPINA_TEXT"] != DBNull.Value && !group.Contains(string.Format("{0}", row7["SKUPINA_TEXT"].ToString())))
                                                    {
                                                        dogroup.AddString(string.Format("{0}", row7["SKUPINA_TEXT"].ToString()));
                                                        group.Add(string.Format("{0}", row7["SKUPINA_TEXT"].ToString()));
                                                    }
                                                }
                                                for (int i = 0; i < Poznamky.notes.MZP.Count; i++)
                                                {
                                                    if (row7[Poznamky.notes.MZP[i].NAME] != DBNull.Value && row7[Poznamky.notes.MZP[i].NAME].ToString().Length > 0) StringBuildersNote[i].AddString(row7[Poznamky.notes.MZP[i].NAME].ToString());
                                                }
                                            }
                                            // Note, user-system and group paragraphs appear only
                                            // when their text is not empty. The extra note fields
                                            // below are always written, even when they are empty.
                                            if (donotes.BuildString().Length > 0)
                                            {
                                                emailBody += "<p><strong>Poznámka: </strong>" + donotes.BuildString() + "</p>";
                                            }
                                            if (donotewho.BuildString().Length > 0)
                                            {
                                                emailBody += "<p><strong>Systém uživatele: </strong>" + donotewho.BuildString() + "</p>";
                                            }
                                            //v závislosti na zapnutém systému uživatelů
                                            if (dogroup.BuildString().Length > 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                            {
                                                emailBody += "<p><strong>Seznam (Skupina): </strong>" + dogroup.BuildString() + "</p>";
                                            }
                                            if (dogroup.BuildString().Length > 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                                            {
                                                emailBody += "<p><strong>Skupina: </strong>" + dogroup.BuildString() + "</p>";
                                            }
                                            for (int i = 0; i < Poznamky.notes.MZP.Count; i++)
                                            {
                                                emailBody += "<p><strong>" + Poznamky.notes.MZP[i].TEXT_NAME + ": </strong>" + StringBuildersNote[i].BuildString() + "</p>";
                                            }
                                            // Resets the per-record collectors before the next
                                            // result.
                                            donotes = new StringBuilder(", ");
                                            donotewho = new StringBuilder(", ");
                                            dogroup = new StringBuilder(", ");
                                            notes.Clear();
                                            notewho.Clear();
                                            group.Clear();
                                            // Advancing TEMPLASTID is what lets the next query
                                            // return the following page. The two counters decide
                                            // below whether a mail goes out.
                                            TEMPLASTID = Convert.ToInt32(sloupecek["MYID"].ToString());
                                            NUMOFCYKLESPROEMAIL++;
                                            NUMOFEVENTSPROEMAIL2++;
                                        }
                                    }
                                    else
                                    {
                                        // The "no new records" text is added only when the whole
                                        // run found nothing, not when a later page is empty.
                                        if (NUMOFEVENTSPROEMAIL == 0)
                                        {
                                            emailBody += "Nebyly nalezeny žádné nové záznamy.";
                                        }
                                        CYKL = 1;
                                    }
                                }
                                else
                                {
                                    ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází Email.");
                                    EXPORTFAILED = true;
                                    // A failed query still reaches the send check below. If
                                    // nothing was found before the failure, a mail is still sent
                                    // under the send rule.
                                    CYKL = 1;
                                }
                                // A mail is built when this pass added records, or when nothing
                                // has been sent yet. Example: a first page of 300 rows sends one
                                // mail and NUMOFEVENTSPROEMAIL2 becomes 301. The next, empty pass
                                // has NUMOFCYKLESPROEMAIL 0, so no second mail is sent. With no
                                // results at all, one mail carries the "no new records" text.
                                if (NUMOFCYKLESPROEMAIL > 0 || NUMOFEVENTSPROEMAIL2 == 0)
                                {
                                    // Raising this counter makes sure the "nothing found" case
                                    // sends at most one mail.
                                    NUMOFEVENTSPROEMAIL2++;
                                    //ODESLAT E-mail
                                    if (row["EMAIL_DONTSENDBODY"] == DBNull.Value || (row["EMAIL_DONTSENDBODY"] != DBNull.Value && !(Convert.ToInt32(row["EMAIL_DONTSENDBODY"]) == 1)))
                                    {
                                        MailMessage.Body = "<html><head><style>body { font-family: Arial; font-size: 11pt; } p { margin: 10px 0px 0px 0px; padding: 5px 0px 5px 5px; } td { padding: 0px 0px 0px 10px; }</style></head><body>" + emailBody + "</body></html>";
                                    }
                                    MailMessage.IsBodyHtml = true;
                                    MailMessage.SubjectEncoding = AppSettings.Encoding;
                                    MailMessage.BodyEncoding = AppSettings.Encoding;
                                    long NUMOFACD = 0;
                                    if (row["EMAIL_ATT_VSE"] != DBNull.Value && Convert.ToInt32(row["EMAIL_ATT_VSE"]) == 1)
                                    {
                                        // Both attachments are filled by InsertToCsvFileZP
                                        // starting from LASTMAILID, the cursor reached by the
                                        // previous mail of this run, or 0 for the first mail. A
                                        // failed write marks the export as failed, but the file is
                                        // still attached.
                                        if (!InsertToCsvFileZP(row, sCsvFileName1, LASTMAILID, true, true)) EXPORTFAILED = true;
                                        Attachment attach = new Attachment(sCsvFileName1);
                                        MailMessage.Attachments.Add(attach);
                                        // NUMOFACD adds up the byte size of the attachments. It is
                                        // used only to stretch the send timeout.
                                        FileInfo fi = new FileInfo(sCsvFileName1);
                                        NUMOFACD += fi.Length;
                                    }
                                    if (row["EMAIL_ATT_PRIRUSTKY"] != DBNull.Value && Convert.ToInt32(row["EMAIL_ATT_PRIRUSTKY"]) == 1)
                                    {
                                        if (!InsertToCsvFileZP(row, sCsvFileName2, LASTMAILID, true, true)) EXPORTFAILED = true;
                                        Attachment attach = new Attachment(sCsvFileName2);
                                        MailMessage.Attachments.Add(attach);
                                        FileInfo fi = new FileInfo(sCsvFileName2);
                                        NUMOFACD += fi.Length;
                                    }
                                    // Integer division in steps of 4000 bytes, at 2000 ms per
                                    // step. The timeout is replaced only when that gives more than
                                    // 15000 ms. Example: 100000 bytes gives 25 steps, so the
                                    // timeout becomes 50000 ms. 20000 bytes gives 10000 ms, so the
                                    // current timeout stays.
                                    if (NUMOFACD / 4000 * 2000 > 15000)
                                    {
                                        SmtpClient.Timeout = (int)(NUMOFACD / 4000) * 2000;
                                    }
                                    //přidat určitý počet 20ms na jeden event
                                    SmtpClient.Timeout = SmtpClient.Timeout + NUMOFEVENTSPROEMAIL * 20;
                                    //odeslání e-mailu
                                    try
                                    {
                                        // A null EMAIL_DONTSENDIFNOEVENTS or a value of 0 always
                                        // sends. A value of 1 sends only if the profile has found
                                        // results. Any other value never sends.
                                        if (!(row["EMAIL_DONTSENDIFNOEVENTS"] == DBNull.Value))
                                        {
                                            if (Convert.ToInt32(row["EMAIL_DONTSENDIFNOEVENTS"]) == 0)
                                            {
                                                SmtpClient.Send(MailMessage);
                                            }
                                            else if (Convert.ToInt32(row["EMAIL_DONTSENDIFNOEVENTS"]) == 1 && NUMOFEVENTSPROEMAIL > 0)
                                            {
                                                SmtpClient.Send(MailMessage);
                                            }
                                        }
                                        else
                                        {
                                            SmtpClient.Send(MailMessage);
                                        }
                                    }
                                    catch (ThreadAbortException)
                                    {
                                        // A thread abort is rethrown so that the module can be
                                        // stopped. Any other send error is reported and marks the
                                        // export as failed.
                                        throw;
                                    }
                                    catch (Exception ex)
                                    {
                                        ProblemInModule(ModuleProblemEnum.SendEmailProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se odeslat email: " + ex.Message);
                                        EXPORTFAILED = true;
                                    }
                                    // Disposing the message also disposes its attachments, which
                                    // releases the CSV files before they are deleted below.
                                    MailMessage.Dispose();
                                    try
                                    {
                                        // Temporary files are removed after every mail. A failed
                                        // delete is ignored, except for a thread abort.
                                        if (File.Exists(sCsvFileName1)) File.Delete(sCsvFileName1);
                                        if (File.Exists(sCsvFileName2)) File.Delete(sCsvFileName2);
                                    }
                                    catch (ThreadAbortException)
                                    {
                                        throw;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    //zrušení e-mailu
                                    MailMessage = new MailMessage(sendFrom, row["EMAIL_TO"].ToString());
                                    //předmět e-mailu
                                    if (row["EMAIL_SUBJECT"] != DBNull.Value) MailMessage.Subject = row["EMAIL_SUBJECT"].ToString(); else MailMessage.Subject = "Export do emailu Monitoring nespolehlivých plátců DPH";
                                    MailMessage.BodyEncoding = Encoding.Default;
                                    MailMessage.SubjectEncoding = Encoding.Default;
                                    sCsvFileName1 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportVse" + CompleteString(DateTime.Now.Day.ToString(), 2) + CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) + CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) + CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";
                                    sCsvFileName2 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportPrirustky" + CompleteString(DateTime.Now.Day.ToString(), 2) + CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) + CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) + CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";
                                    emailBody = "";
                                    if (row["EMAIL_MESSAGESTART"] != DBNull.Value && row["EMAIL_MESSAGESTART"].ToString().Length > 0)
                                    {
                                        emailBody += "<div style=\"width: 100%; height: auto; float: left; margin-bottom: 10px;\">" + row["EMAIL_MESSAGESTART"].ToString() + "</div>";
                                    }
                                    // Records how far this mail reached. The value is overwritten
                                    // at the end of the profile when MAX(ID) can be read and no
                                    // query or send failed.
                                    row["LAST_ID"] = TEMPLASTID;
                                    // The next batch's attachments start where this mail ended.
                                    LASTMAILID = TEMPLASTID;
                                    NUMOFCYKLESPROEMAIL = 0;
                                    GC.Collect();
                                    GC.WaitForPendingFinalizers();
                                }
                            }
                        }
                        //dostaneme údaj jestli se vubec neco exportovalo / posílalo
                        DatabaseResult dbResultSec = MdbDatabase.MonitoringMdbClient.ExecuteScalar("SELECT MAX(ID) FROM VYSLEDKYZP", MonitoringDatabase.VysledkyZP);
                        if (dbResultSec.State == DatabaseResult.StateEnum.OK)
                        {
                            // A null MAX, when VYSLEDKYZP is empty, or any failure leaves LAST_ID
                            // and every LASTID unchanged. The same results are then exported again
                            // on the next run.
                            if (dbResultSec.Result != DBNull.Value && !EXPORTFAILED)
                            {
                                row["LAST_ID"] = Convert.ToInt32(dbResultSec.Result);
                                // Every identifier row of this profile, including rows just added,
                                // gets the same mark. The next filtered queries therefore see only
                                // results with an ID above it.
                                DataRow[] found2 = SledTable.Table.Select(string.Format("PROFILE_ID = {0}", row["ID"]));
                                foreach (var row2 in found2)
                                {
                                    row2["LASTID"] = Convert.ToInt32(dbResultSec.Result);
                                }
                                SledTable.Update();
                            }
                        }
                        // The schedule moves forward even after a failed export, so a failed
                        // profile is retried only at its next regular time.
                        row["LAST_EXPORT"] = DateTime.Now;
                        // EXPORT_WHEN is a number of minutes, and null counts as 0. Example: 60
                        // sets the next export one hour from now.
                        row["NEXT_EXPORT"] = DateTime.Now.AddMinutes(row["EXPORT_WHEN"] == DBNull.Value ? 0 : Convert.ToInt32(row["EXPORT_WHEN"]));
                    }
                }
                else
                {
                    // Each profile row beyond the licence limit raises this warning on every run
                    // and is not exported.
                    ProblemInModule(ModuleProblemEnum.MoreThanMaximumProfiles, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP, ModuleProblemSeverityEnum.Warning, "Překročen maximální počet Modulů.");
                }
                ProfilesTable.Update();
            }
            // A final save after the loop. It also runs when the profile table has no rows.
            ProfilesTable.Update();
        }
        #endregion
        #endregion
    }
}
