/*
 * Runs the DPH stage of EventsUpdate. It decides whether a run is due and which mode to use, logs
 * the start and end in EventsUpdateLogDPH, and downloads ADIS registry data for the tracked DIC
 * values in HTML and/or XML batches. It then writes the results and runs the SMS, CSV and export
 * steps. RunDphPart picks the mode and calls UpdateDPHDatabase (HTML) or UpdateDPHDatabaseXML.
 * Each of those fills shared static state (DIC, Count, Counter, TotalCount1, CountSendToServer)
 * before calling PrepareResultsToWrite, which reads that state batch by batch. So the order of
 * these calls matters.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using Monitoring.DatabasesIR;
using Common;
using System.Net.Mail;
using Monitoring.Databases.Vysledky;
using Monitoring.Databases;
using System.IO;
using ADISREGParser;
using ICSharpCode.SharpZipLib.Zip;
using Monitoring;
using MonitoringModules;
using System.Threading;
using MdbDatabase;
using System.Xml;
using System.Web;
using System.Net;
using Monitoring.Databases.VysledkyDPH;
using Monitoring.Databases.SledovaneSubjektyDPH;
using CommonDataTable;
using Communication;

namespace Monitoring
{
    public partial class EventsUpdate
    {
        static private void RunDphPart(int ExplicitRun, string HASH, string myLastRunUpdateHASH)
        {
            // A non-empty HASH marks a quick import, and it also triggers the CSV export near the
            // end of the run.
            DPH_QuickImport = HASH.Length > 0;

            EventsUpdateState = EventsUpdateStateEnum.Started_DPH;

            RunImportFromCentralToMdph();

            if (Licences.DPHModuleImport && Settings.GetValue("DPH_ModuleImport").Equals("1")) Modul1_DPH_Start();
            if (Licences.DPHModuleImport && Settings.GetValue("DPH_ModuleImport").Equals("1")) Modul2_DPH_Start();

            GC.Collect();

            string tempLastUpdijateDPH = EventsUpdate.LastUpdateDPH;
            // An empty LastUpdateDPH is treated as yesterday, so the day comparison below sees a
            // different day.
            lastUpdate = tempLastUpdijateDPH.Length == 0 ? DateTime.Now.AddDays(-1) : Convert.ToDateTime(tempLastUpdijateDPH);
            // && binds tighter than ||. A run is due on any ExplicitRun > 0, or when the last
            // update was on another day and the hour has reached DPHActualizationHour, or when no
            // update was ever recorded. Example: last update yesterday, hour setting 6. At 05:00
            // the run is skipped; at 06:00 it runs.
            if (ExplicitRun > 0 || (!String.Format("{0:dd.MM.yyy}", lastUpdate).Equals(String.Format("{0:dd.MM.yyy}", DateTime.Today))
                && DateTime.Now.Hour >= AppSettings.DPHActualizationHour || EventsUpdate.LastUpdateDPH.Length == 0))
            {
                // Modes 0 and 2 are turned into a concrete mode here; other explicit modes are
                // kept as given.
                if (ExplicitRun == 0 || ExplicitRun == 2)
                {
                    FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(Files.ExecutionDirectory + "\\ADISREGParser.dll");
                    int fileVersionMajor = myFileVersionInfo.FileMajorPart;
                    int fileVersionMinor = myFileVersionInfo.FileMinorPart;
                    // Both version parts must be at least 1. Version 1.0 fails on the minor part
                    // and forces the full mode 1. Version 2.3 goes on to the HTML age check.
                    if (fileVersionMajor < 1 || fileVersionMinor < 1)
                    {
                        ExplicitRun = 1;
                    }
                    else
                    {
                        // .Days counts whole days. Example: with DPHActualizationFromHTMLDay = 7,
                        // an HTML update 3 days ago gives mode 2 (XML only). At 7 or more days it
                        // gives mode 1 (HTML then XML).
                        if (String.Empty == EventsUpdate.LastUpdateDPH || (DateTime.Now - EventsUpdate.LastUpdateDPH_HTML).Days >= AppSettings.DPHActualizationFromHTMLDay)
                        {
                            ExplicitRun = 1;
                        }
                        else
                        {
                            ExplicitRun = 2;
                        }
                    }
                }

                ReportStatsToServer("LastDphUpdateStart>" + DateTime.Now.ToString());

                string finishHash = myLastRunUpdateHASH;
                // A hash starting with FINISH_ is reused and no new log row is made. Otherwise a
                // new row with FINISHED '0' is keyed by a time-based hash, which the closing
                // UPDATE uses to find it. Quotes are doubled to keep the SQL literals intact.
                if (!finishHash.StartsWith("FINISH_"))
                {
                    finishHash = Crypting.HashString(DateTime.Now.ToString());
                    DatabaseResult logResult = DBMonitoring.EventsUpdateLog.ExecuteNonQuery(String.Format(
                        "INSERT INTO EventsUpdateLogDPH (DATUM, EVENTSUPDATEHASH, TYP, FINISHED, HASH) VALUES('{0:yyy-MM-dd HH:mm:ss}', '{1}', '{2}', '0', '{3}')",
                        DateTime.Now, finishHash.Replace("'", "''"), ExplicitRun, HASH.Replace("'", "''")));
                    if (logResult.State == DatabaseResult.StateEnum.Error)
                        throw new Exception(String.Format("Chyba při zavádění aktualizace (log hash). {0}", logResult.Exception.Message));
                }

                Program.Logger.Info("EventsUpate DPH started");

                // When CheckDphDataDelete returns true, it overrides whatever mode was chosen and
                // forces the full mode 1.
                if (CheckDphDataDelete()) ExplicitRun = 1;

                // Subjects are backed up only before modes 1, 5 and 6.
                if (ExplicitRun == 1 || ExplicitRun == 5 || ExplicitRun == 6)
                {
                    BackupSubjects();
                }
                PercentFinishedSet = -1;

                // vars
                bool Stav_IsLoaded = false;
                CountOfFoundEventsDPHValue = 0; //Clear last run
                adapterSubjekty = new AdapterSubjektyDPH("0"); //all mode
                adapterLastUpdate = new AdapterLastUpdateDPH();
                // The last event ID is read before any download. That way ComputeNewEventsCount
                // after the download counts only events added by this run.
                int lastUserEventID = adapterSubjekty.ComputeLastUserEventID();
                bool isActualizationFromHTML = false;

                // A non-empty answer of 0 or less sets isActualizationFromHTML. That flag only
                // stops the HTML pass of mode 1; mode 6 does not check it. An empty answer leaves
                // it false.
                string result = Communications.PostRequest(Communications.Server_syleLin + "ADIS.asmx/GetDownloadFromADISHTML", "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH, true);
                if (result.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(result);
                    int retVal = Convert.ToInt32(doc.DocumentElement.InnerText);
                    if (retVal <= 0) // 0 = disable MainUpdate
                    {
                        isActualizationFromHTML = true;
                    }
                }

                // Modes: 1 = HTML then XML, 2 and 5 = XML, 3 = Recovery, 6 = HTML (unconditional)
                // then XML, 7 = HTML only.
                if (ExplicitRun == 1)
                {
                    try
                    {
                        if (!AppSettings.DPHActualizationFromHTMLDisable && !isActualizationFromHTML)
                            UpdateDPHDatabase(finishHash, HASH, ExplicitRun);
                    }
                    catch (System.Threading.ThreadAbortException threadAbort)
                    {
                        // Rethrown so that a thread abort propagates instead of being recorded as
                        // a download error by the next catch.
                        throw threadAbort;
                    }
                    catch (Exception exception)
                    {
                        // An HTML failure is recorded and the state set to ErrorCommon, but the
                        // XML pass below still runs.
                        CommonErrors.Add(new CommonErrorInfo("Chyba při stahování nespolehlivých plátců z webového rozhraní ADIS.", exception));
                        EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
                    }

                    Stav_IsLoaded = UpdateDPHDatabaseXML(finishHash, HASH, ExplicitRun);
                }
                else if (ExplicitRun == 2)
                {
                    Stav_IsLoaded = UpdateDPHDatabaseXML(finishHash, HASH, ExplicitRun);
                }
                else if (ExplicitRun == 3)
                {
                    Stav_IsLoaded = Recovery();
                }
                else if (ExplicitRun == 5)
                {
                    Stav_IsLoaded = UpdateDPHDatabaseXML(finishHash, HASH, ExplicitRun);
                }
                else if (ExplicitRun == 6)
                {
                    try
                    {
                        UpdateDPHDatabase(finishHash, HASH, ExplicitRun);
                    }
                    catch (System.Threading.ThreadAbortException threadAbort)
                    {
                        throw threadAbort;
                    }
                    catch (Exception exception)
                    {
                        CommonErrors.Add(new CommonErrorInfo("Chyba při stahování nespolehlivých plátců z webového rozhraní ADIS.", exception));
                        EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
                    }

                    Stav_IsLoaded = UpdateDPHDatabaseXML(finishHash, HASH, ExplicitRun);
                }

                else if (ExplicitRun == 7)
                {
                    // Any other mode value, such as 4, downloads nothing but still goes through
                    // the counting, SMS, export and log steps below.
                    Stav_IsLoaded = UpdateDPHDatabase(finishHash, HASH, ExplicitRun);
                }

                adapterLastUpdate.Update();

                // compute
                CountOfFoundEventsDPH = adapterSubjekty.ComputeNewEventsCount(lastUserEventID);

                SendDphSMS();
                
                if (HASH.Length > 0)
                {
                    // Quick-check results go to a timestamped CSV file in
                    // ApplicationExportDataDPH.
                    InsertToCsvFileDPH(null, String.Format
                        (ApplicationFolders.CommonApplicationData.ApplicationExportDataDPH + "\\" + "RychleProvereni_{0:ddMMyyy_HHmmss}.csv", DateTime.Now),
                        0, true, false, HASH);
                }

                // Each export module needs both the licence and the DPH_ModuleExport setting equal
                // to "1".
                if (Licences.DPHModuleExport && Settings.GetValue("DPH_ModuleExport").Equals("1")) Modul3_DPH_Start();
                if (Licences.DPHModuleExport && Settings.GetValue("DPH_ModuleExport").Equals("1")) Modul4_DPH_Start();
                if (Licences.DPHModuleExport && Settings.GetValue("DPH_ModuleExport").Equals("1")) Modul5_DPH_Start();

                ReportStatsToServer("LastDphUpdateFinished>" + DateTime.Now.ToString() + ";MinDphUpdate>" + EventsUpdate.LastUpdateDPH);

                // Stamps the finish time on this run's row. The result of this call is replaced by
                // the next one without being checked.
                DatabaseResult result1 = DBMonitoring.EventsUpdateLog.ExecuteNonQuery(String.Format
                ("UPDATE EventsUpdateLogDPH SET DATUM = '{0:yyy-MM-dd HH:mm:ss}' WHERE EventsUpdateHASH = '{1}'", DateTime.Now, finishHash.Replace("'", "''")));

                // This UPDATE has no WHERE clause, so it sets FINISHED on every row of
                // EventsUpdateLogDPH.
                result1 = DBMonitoring.EventsUpdateLog.ExecuteNonQuery("UPDATE EventsUpdateLogDPH SET FINISHED = '1'");
                if (result1.State == DatabaseResult.StateEnum.Error)
                    CommonErrors.Add(new CommonErrorInfo("Nepodařilo se zapsat dokončení aktualizace", result1.Exception));

                EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;

                Program.Logger.Info("EventsUpdate DPH finished");

                // Reloads the stored last update time so the next due check sees this run.
                EventsUpdateLog.LoadLastUpdateTimeDPH();
            }
            else
            {
                // This state stays visible for at least the five-second sleep before Finished_DPH
                // replaces it.
                EventsUpdateState = EventsUpdateStateEnum.MNP_TodayAlraedyFinished;

                System.Threading.Thread.Sleep(5000);

                EventsUpdateLog.AddUpdateToLogDPH(false, ExplicitRun);
            }

            EventsUpdateState = EventsUpdateStateEnum.Finished_DPH;
        }

        /// <summary>
        /// HTML pass. It loads the subjects to check, sets the shared counters and the batch size,
        /// and runs PrepareResultsToWrite in HTML mode. On success it aligns LAST_UPDATE_HTML. Any
        /// exception is logged with the ADIS URL and rethrown, so PercentFinishedSet reaches 100
        /// only when no exception occurs.
        /// </summary>
        static private bool UpdateDPHDatabase(string FINISH_HASH, string HASH, int ExplicitRun = 0)
        {
            EventsUpdateState = EventsUpdateStateEnum.Downloading_DPH;

            bool result = true;
            IControl Control = new ADISREGParser.Control(Files.ExecutionDirectory, AppSettings.FLAG);
            Control.DataFolder = ApplicationFolders.CommonApplicationData.ApplicationDataDPH;
            try
            {
                DIC = GetSledovaneSubjektyDPH(FINISH_HASH, HASH, ExplicitRun);

                CountSendToServer = 15;

                // Count is used up batch by batch in PrepareResultsToWrite. TotalCount1 stays
                // fixed as the progress denominator.
                Count = DIC.Rows.Count;
                Counter = 0;

                TotalCount1 = DIC.Rows.Count;
                EventsUpdateState = EventsUpdateStateEnum.Downloading_DPH;

                // The batch size stays at 15 unless the server returns a positive number.
                string resultADISHTML = Communications.PostRequest(Communications.Server_syleLin + "ADIS.asmx/GetAdisHTMLMaxCount", "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH, true);
                if (resultADISHTML.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(resultADISHTML);
                    int retVal = Convert.ToInt32(doc.DocumentElement.InnerText);
                    if (retVal > 0)
                    {
                        CountSendToServer = Convert.ToInt32(doc.DocumentElement.InnerText);
                    }
                }

                result = PrepareResultsToWrite(Control, true, false, ExplicitRun); // HTML

                if (result == true)
                {
                    // The minimum is null when there are no subjects or no dates; the rows are
                    // then left unchanged.
                    DatabaseResult myDbResult1 = DBMonitoring.SledovaneSubjektyDPH.ExecuteScalar("SELECT MIN(LAST_UPDATE_HTML) AS DATE1 FROM SledovaneSubjektyDPH");
                    if (myDbResult1.State == DatabaseResult.StateEnum.Success)
                    {
                        if (myDbResult1.Result != null && myDbResult1.Result != DBNull.Value)
                        {
                            // Writes that oldest date into every subject row, so all subjects
                            // share it. The value is put into the SQL literal through its default
                            // string form.
                            MdbClient.ExecuteNonQuery(String.Format("UPDATE SledovaneSubjektyDPH SET LAST_UPDATE_HTML = '{0}'", myDbResult1.Result),
                                Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Program.Logger.Error(String.Format("ApplicationErrror. Stahování údajů o DPH. Chyba při kontaktování odkazu: {0}", Control.AdisURL), e);
                // Rethrown after logging so the caller's catch can record the failure.
                throw;
            }

            PercentFinishedSet = 100;
            return result;
        }

        /// <summary>
        /// XML counterpart of UpdateDPHDatabase. It uses a default batch of 100, overridable by a
        /// positive server value, and has no LAST_UPDATE_HTML step.
        /// </summary>
        static private bool UpdateDPHDatabaseXML(string FINISH_HASH, string HASH, int ExplicitRun)
        {
            EventsUpdateState = EventsUpdateStateEnum.Downloading_DPH;

            bool result = true;
            IControl Control = new ADISREGParser.Control(Files.ExecutionDirectory, AppSettings.FLAG);
            Control.DataFolder = ApplicationFolders.CommonApplicationData.ApplicationDataDPH;
            try
            {
                DIC = GetSledovaneSubjektyDPH_XML(FINISH_HASH, HASH);

                CountSendToServer = 100;

                Count = DIC.Rows.Count;
                Counter = 0;

                TotalCount1 = DIC.Rows.Count;
                EventsUpdateState = EventsUpdateStateEnum.Downloading_DPH;

                string resultADISXML = Communications.PostRequest(Communications.Server_syleLin + "ADIS.asmx/GetAdisXMLMaxCount", "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH, true);
                if (resultADISXML.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(resultADISXML);
                    int retVal = Convert.ToInt32(doc.DocumentElement.InnerText);
                    if (retVal > 0)
                    {
                        CountSendToServer = Convert.ToInt32(doc.DocumentElement.InnerText);
                    }
                }

                result = PrepareResultsToWrite(Control, false, true, ExplicitRun); // XML
            }
            catch (Exception e)
            {
                Program.Logger.Error(String.Format("ApplicationErrror. Stahování údajů o DPH. Chyba při kontaktování odkazu: {0}", Control.AdisURL), e);
                throw;
            }

            PercentFinishedSet = 100;
            return result;
        }

        /// <summary>
        /// Builds a UcetTemp row for each tracked account and passes it to adapterUcty.AddOrUpdate
        /// before the download.
        /// </summary>
        static private void MoveSledUctyToVysledky(bool HTML, bool XML, int ExplicitRun = 0)
        {
            DateTime dt = DateTime.Now.AddDays(-1 * AppSettings.DPHActualizationFromHTMLDay);
            // Normally the cutoff is DPHActualizationFromHTMLDay days back. With 7, only subjects
            // whose HTML update was seven or more days ago (up to 23:59:59 that day), or never,
            // are selected. Modes 6 and 7 use the end of today, which selects every subject.
            if (ExplicitRun == 6 || ExplicitRun == 7) dt = DateTime.Now; // today

            DatabaseResult result1 = null;
            // The HTML pass takes only subjects due by date; the XML pass takes every tracked
            // subject with its accounts.
            if (HTML) result1 = MdbClient.Execute(String.Format("SELECT TBL1.DIC, TBL1.SKUPINA, TBL2.UCET, TBL2.PREDCISLI, TBL2.CISLO, TBL2.KODBANKY " +
                "FROM (SELECT * FROM SledovaneSubjektyDPH WHERE LAST_UPDATE_HTML < CDate('{0:yyy-MM-dd 23:59:59}') OR LAST_UPDATE_HTML IS NULL) " +
                "AS TBL1 INNER JOIN SledovaneUctyDPH AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU", dt
                ), Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);
            else if (XML) result1 = MdbClient.Execute(String.Format("SELECT TBL1.DIC, TBL1.SKUPINA, TBL2.UCET, TBL2.PREDCISLI, TBL2.CISLO, TBL2.KODBANKY " +
                "FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SledovaneUctyDPH AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU"
                ), Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);

            if (result1.State == DatabaseResult.StateEnum.Success)
            {
                TableUctyFromSled = ((DataTable)result1.Result).Copy();
                foreach (DataRow row in TableUctyFromSled.Rows)
                {
                    DataRow uctyRow = UcetTemp.NewRow();
                    uctyRow["ID"] = -1;
                    uctyRow["ID_COMPANY"] = 0;
                    uctyRow["DIC"] = row["DIC"];

                    // For an IBAN, or a value not recognised as a domestic account, the whole UCET
                    // goes into CISLO. Otherwise the separate CISLO column is used.
                    if (CommonDPH.IsIBAN(row["UCET"].ToString()) || !CommonDPH.IsUcet(row["UCET"].ToString()))
                    {
                        uctyRow["PREDCISLI"] = row["PREDCISLI"];
                        uctyRow["CISLO"] = row["UCET"];
                        uctyRow["KODBANKY"] = row["KODBANKY"];
                    }
                    else
                    {
                        uctyRow["PREDCISLI"] = row["PREDCISLI"];
                        uctyRow["CISLO"] = row["CISLO"];
                        uctyRow["KODBANKY"] = row["KODBANKY"];
                    }

                    uctyRow["DATUMZVEREJNENI"] = DBNull.Value;
                    uctyRow["DATUMZVEREJNENIUKONCENI"] = DBNull.Value;

                    // The third argument is false for HTML and true for XML. A null SKUPINA is
                    // passed as group 0.
                    if (HTML)
                        adapterUcty.AddOrUpdate(uctyRow, 2, false,
                            row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : 0);
                    if (XML)
                        adapterUcty.AddOrUpdate(uctyRow, 2, true,
                            row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : 0);
                }
            }

            OledbConnectionClass.Close(SledovaneSubjektyDBDPH.Path);
        }

        /// <summary>
        /// Deletes UctyDPH rows with CELKOVY_STAV 1, 3 or 4 whose DIC and UCET pair has no match in
        /// the tracked set. The HTML set holds only subjects due by date, so rows of other subjects
        /// also count as unmatched.
        /// </summary>
        static private void DeleteNesled(bool HTML, bool XML)
        {
            DateTime dt = DateTime.Now.AddDays(-1 * AppSettings.DPHActualizationFromHTMLDay);

            // This cutoff is midnight at the start of the day, while MoveSledUctyToVysledky uses
            // 23:59:59. A subject updated during the cutoff day is in that method's set but not in
            // this one.
            if (HTML) MdbClient.ExecuteNonQuery(String.Format("DELETE TBL1.* " +
                "FROM UctyDPH AS TBL1 LEFT JOIN (SELECT TBL1.ID, TBL1.DIC, TBL2.UCET " +
                "FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SledovaneUctyDPH AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU WHERE LAST_UPDATE_HTML < CDate('{0:yyy-MM-dd 00:00:00}') OR LAST_UPDATE_HTML IS NULL) " +
                "AS TBL2 ON TBL1.DIC = TBL2.DIC AND CStr(TBL1.UCET) = TBL2.UCET WHERE TBL2.ID IS NULL AND (TBL1.CELKOVY_STAV = 1 OR TBL1.CELKOVY_STAV = 3 OR TBL1.CELKOVY_STAV = 4)", dt),
                Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);
            // The XML variant compares against all tracked accounts with no date filter. UCET is
            // converted with CStr so it can be compared with the text account.
            if (XML) MdbClient.ExecuteNonQuery(String.Format("DELETE TBL1.* " +
                "FROM UctyDPH AS TBL1 LEFT JOIN (SELECT TBL1.ID, TBL2.DIC, TBL1.UCET " +
                "FROM SledovaneUctyDPH AS TBL1 INNER JOIN SledovaneSubjektyDPH AS TBL2 ON TBL1.ID_SUBJEKTU = TBL2.ID) " +
                "AS TBL2 ON TBL1.DIC = TBL2.DIC AND CStr(TBL1.UCET) = TBL2.UCET WHERE TBL2.ID IS NULL AND (TBL1.CELKOVY_STAV = 1 OR TBL1.CELKOVY_STAV = 3 OR TBL1.CELKOVY_STAV = 4)"),
                Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);

            OledbConnectionClass.Close(SledovaneSubjektyDBDPH.Path);
        }

        /// <summary>
        /// Re-reads the same subject set and calls SetSubjectStatus for each matching subject. It
        /// then saves both the subject and account adapters.
        /// </summary>
        static private void UpdateSubjektySledUctyToVysledkyAndDeleteNesled(bool HTML, bool XML)
        {
            TableUctyFromSled = null;
            DateTime dt = DateTime.Now.AddDays(-1 * AppSettings.DPHActualizationFromHTMLDay);

            DatabaseResult result1 = null;
            if (HTML) result1 = MdbClient.Execute(String.Format("SELECT TBL1.DIC, TBL1.SKUPINA, TBL2.UCET, TBL2.PREDCISLI, TBL2.CISLO, TBL2.KODBANKY " +
                "FROM (SELECT * FROM SledovaneSubjektyDPH WHERE LAST_UPDATE_HTML < CDate('{0:yyy-MM-dd 00:00:00}') OR LAST_UPDATE_HTML IS NULL) " +
                "AS TBL1 INNER JOIN SledovaneUctyDPH AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU", dt
                ), Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);
            else if (XML) result1 = MdbClient.Execute(String.Format("SELECT TBL1.DIC, TBL1.SKUPINA, TBL2.UCET, TBL2.PREDCISLI, TBL2.CISLO, TBL2.KODBANKY " +
                "FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SledovaneUctyDPH AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU"
                ), Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);

            if (result1.State == DatabaseResult.StateEnum.Success)
            {
                TableUctyFromSled = ((DataTable)result1.Result).Copy();
            }

            // oldDic skips only consecutive repeats of a DIC. The query has no ORDER BY, so a DIC
            // whose rows are not adjacent is processed again.
            string oldDic = "";
            foreach (DataRow row in TableUctyFromSled.Rows)
            {
                if (!oldDic.Equals(row["DIC"].ToString()))
                {
                    DataRow[] found = adapterSubjekty.Find(row["DIC"].ToString(), "", false);
                    // continue skips the oldDic assignment, so an unfound DIC is looked up again
                    // on its next row.
                    if (found == null) continue;
                    foreach (DataRow dr in found)
                    {
                        adapterUcty.SetSubjectStatus(dr["DIC"].ToString(), dr["ID_SKUPINY"].ToString(), dr);
                    }
                }
                oldDic = row["DIC"].ToString();
            }

            adapterSubjekty.Update();
            // Accounts are saved with 1 for the XML pass and 0 for the HTML pass.
            adapterUcty.Update(true, XML ? 1 : 0);
        }

        /// <summary>
        /// Runs the download in batches through control, after deleting untracked rows and staging
        /// tracked accounts. Each batch is written with WriteResultsToDatabase. Statuses are
        /// updated at the end. The return value is whatever the last batch's WriteResultsToDatabase
        /// returned, because that overwrites any earlier false.
        /// </summary>
        static private bool PrepareResultsToWrite(IControl control, bool HTML, bool XML, int ExplicitRun)
        {
            bool result = true;

            // Entries added to DICToReload between batches are placed at the front of the next
            // batch.
            DICToReload = new ArrayList();

            DeleteNesled(HTML, XML);

            // This replaces the adapterSubjekty created in RunDphPart, so the new-event count
            // there uses this instance.
            adapterSubjekty = new AdapterSubjektyDPH("0"); //all mode
            adapterVysledky = new AdapterVysledkyDPH();
            adapterUcty = new AdapterUctyDPH();
            adapterHistorieSoubory = new AdapterHistorieSouboryDPH();
            adapterHistorieDIC = new AdapterHistorieDICDPH();

            UcetTemp = control.CreateUctyDataTable();
            MoveSledUctyToVysledky(HTML, XML, ExplicitRun);

            int countSkipped = 0;
            // Example: Count 250 with batch size 100 gives batches of 100, 100 and 50, and
            // countSkipped advances 0, 100, 200, 250. Each reload entry takes one slot of the
            // batch and one unit of Count.
            while (Count > 0)
            {
                ArrayList ICOList = new ArrayList();

                int count = 0;
                if (Count > CountSendToServer)
                    count = CountSendToServer;
                else
                    count = Count;

                // Generování URL
                for (int i = 0; i < DICToReload.Count; i++)
                {
                    // Replace removes "CZ" in any letter case anywhere in the string. Text up to
                    // the first dash is dropped, so "NAME-123" becomes "123".
                    string dic = DICToReload[i].ToString().Replace("CZ", "").Replace("cz", "").Replace("Cz", "").Replace("cZ", "");
                    int pos = dic.IndexOf("-"); // jmeno firmy
                    ICOList.Add(dic.Substring(pos >= 0 ? pos + 1 : 0));
                    Count--;
                }
                // countSkipped carries over between batches as the index of the next unread row in
                // DIC.
                for (int i = 0; i < (count - DICToReload.Count); i++)
                {
                    string dic = DIC.Rows[countSkipped]["DIC"].ToString().Replace("CZ", "").Replace("cz", "").Replace("Cz", "").Replace("cZ", "");
                    int pos = dic.IndexOf("-"); // jmeno firmy
                    string icor = dic.Substring(pos >= 0 ? pos + 1 : 0);
                    ICOList.Add(icor);
                    countSkipped++;
                }


                // Reload entries were already counted off above, so only the fresh rows are taken
                // from Count here.
                Count -= ICOList.Count - DICToReload.Count;

                DICToReload.Clear();

                // An empty batch would mean nothing is left to send, so it is treated as an error.
                if (ICOList.Count == 0) throw new Exception("DIC to parse - zero length.");
                int pokus = 0;

                // pokus counts attempts. Only an empty HTML answer repeats the download. The XML
                // pass and the other HTML cases leave after the first attempt.
                while (true)
                {
                    pokus++;
                    if (HTML) control.MainCyclus(ICOList, false, null);
                    if (XML) control.MainCyclusXML(ICOList, false, null);

                    // Each download is recorded in the file history, and DataFileID keeps that
                    // record's ID for the write step.
                    if (HTML) DataFileID = adapterHistorieSoubory.AddOrUpdate(control.DataFilePath, DateTime.Now, "HTML");
                    if (XML) DataFileID = adapterHistorieSoubory.AddOrUpdate(control.DataFilePath, DateTime.Now, "XML");

                    DataTable companyTable = null;
                    if (HTML) companyTable = control.parser.company;
                    if (XML) companyTable = control.parserXML.company;
                    // On attempts 1 and 2, an empty HTML answer retries. On attempt 3 it throws,
                    // with a different message depending on whether the registry URL answered with
                    // OK.
                    if (companyTable.Rows.Count == 0 && HTML)
                    {
                        // The URL comes from the AdisRegURL app setting, falling back to the
                        // built-in address.
                        ServerResponse connectionState = Communication.Internet.CheckServerConnection((System.Configuration.ConfigurationManager.AppSettings["AdisRegURL"] ?? "http://adisreg.mfcr.cz") + "/adistc/DphReg?ZPRAC=FDPHI1&poc_dic=1", null);
                        if (connectionState.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            if (pokus == 3)
                                throw new Exception("Nepodařilo kontaktovat server Ministerstva financí (http://adisreg.mfcr.cz). Pravděpodobně se jedná o výpadek. Zkuste prosím později.");
                        }
                        else
                        {
                            if (pokus == 3)
                                throw new Exception("Server Ministerstva financí (http://adisreg.mfcr.cz) vrátil prázdnou odpověď. Pravděpodobně se jedná o výpadek. Zkuste prosím později.");
                        }
                    }
                    else if (ICOList.Count > companyTable.Rows.Count && HTML)
                    {
                        // Fewer companies than sent DICs is logged with the request URL and stops
                        // retrying. The batch is still written below.
                        result = false;
                        Program.Logger.Error(String.Format("Stahování ze serveru ADISReg počet Subjektů v odpovědi neodpovídá počtu zaslaných DIČ: {0} - {1} URL: {2}", 
                            ICOList.Count, companyTable.Rows.Count, control.CreateURL()));
                        break;
                    }
                    else
                        break;
                }

                // This overwrites result, including a false set by a count mismatch above.
                result = WriteResultsToDatabase(control, HTML, XML, false);

                // Counter is reset in the Update methods and advanced outside this loop. Example:
                // Counter 150 of TotalCount1 600 gives 25.0. The loop never runs when TotalCount1
                // is 0, so that case never reaches this division.
                PercentFinishedSet = ((Counter * 100.0) / TotalCount1);
            }

            // Statuses are refreshed only after all batches are written.
            UpdateSubjektySledUctyToVysledkyAndDeleteNesled(HTML, XML);

            // The history adapters are saved once, after the whole download.
            adapterHistorieSoubory.Update();
            adapterHistorieDIC.Update();

            return result;
        }

    }
}
