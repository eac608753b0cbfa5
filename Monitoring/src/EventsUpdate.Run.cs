/*
 * Runs one monitoring update on a single background thread: it checks the internet connection,
 * downloads licences, reports which modules have watched subjects, deletes LDB files, then runs
 * the insolvency (MIR), DPH and ZP parts in an order chosen by the module type, and finally
 * downloads messages and checks for a new version. Progress and state live in static fields and
 * are published through events raised from the property setters. Failures inside one part are
 * stored per part and do not stop the others, while failures in the shared steps end the run with
 * ErrorCommon. The file also holds helpers for ZP result detection, CSV backups of watched
 * subjects, last-update times, module problem reporting and imports from the central directory.
 */
using Communication;
using CommonDataTable;
using ICSharpCode.SharpZipLib.Zip;
using Monitoring.Databases.DataSubjekty;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.Databases.SledovaneSubjektyDPH;
using Monitoring.Databases.SledovaneSubjektyZP;
using Monitoring.Databases.VysledkyDPH;
using Monitoring.Databases.VysledkyZP;
using Monitoring.DatabasesIR;
using Monitoring.SoftwareUpdate;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Monitoring.WinForms.MonitoredSubjectsForms.Export;
using static Monitoring.Module;

namespace Monitoring
{
    public partial class EventsUpdate
    {
        #region Promenne

        /// <summary>
        /// Raised by the EventsUpdateState setter on every assignment, including assignments of the
        /// value already held.
        /// </summary>
        public static event EventsUpdateStateChangedDelegate EventsUpdateStateChanged;
        /// <summary>
        /// Raised by PercentFinishedSet after the value has been clamped to the range -1 to 100.
        /// </summary>
        public static event EventsUpdatePercentChangeDelegate EventsUpdatePercentChange;

        #region UpdateAdisNeededEventHandler
        public static event UpdateAdisNeededHandler UpdateAdisNeeded;
                
        #endregion

        #region ApplicationRestartNeededEventHandler
        public static event ApplicationRestartNeededHandler ApplicationRestartNeeded;
        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// RunEventsUpdate overwrites the backing field when it starts a run, and DoEventsUpdate
        /// reads that field to decide which part runs first, so a value set here during a run has
        /// effect only until the next start.
        /// </summary>
        public static ModuleType TypeOfModule
        {
            get { return TypeOfModuleValue; }
            set { TypeOfModuleValue = value; }
        }

        public static PaymentClass PaymentReturn
        {
            get { return PaymentReturnValue; }
            set { PaymentReturnValue = value; }
        }

        /// <summary>
        /// True only while a worker thread exists and has not ended; before the first start, and
        /// after the thread finishes or is aborted, it returns false.
        /// </summary>
        public static bool IsRunning
        {
            get
            {
                if (EventsUpdateThread != null)
                {
                    return EventsUpdateThread.IsAlive;
                }

                return false;
            }
        }

        public static double PercentFinished
        {
            get { return PercentFinishedValue; }
        }

        /// <summary>
        /// Write-only setter that clamps the value and then notifies listeners, so subscribers
        /// never see a value outside the range -1 to 100.
        /// </summary>
        public static double PercentFinishedSet
        {
            set
            {
                // Example: 150 is stored as 100, and -5 is stored as -1; values already in range,
                // such as 42.5, are stored unchanged.
                if (value < -1)
                {
                    value = -1;
                }
                else if (value > 100)
                {
                    value = 100;
                }

                PercentFinishedValue = value;

                if (EventsUpdatePercentChange != null)
                {
                    EventsUpdatePercentChange(PercentFinishedValue);
                }
            }
        }

        /// <summary>
        /// Listeners receive every assignment in order, so the short chains used below (for example
        /// ErrorCommon followed by Finished) reach the UI as separate notifications.
        /// </summary>
        public static EventsUpdateStateEnum EventsUpdateState
        {
            get { return EventsUpdateStateValue; }
            set 
            {
                // The percentage is reset to -1 only when the state actually changes, and this
                // happens before the state event fires, so listeners see the reset progress first.
                if (EventsUpdateStateValue != value)
                { PercentFinishedSet = -1; }
                EventsUpdateStateValue = value;

                if (EventsUpdateStateChanged != null)
                {
                    EventsUpdateStateChanged(value);
                }
            }
        }

        public static int CountOfFoundEventsMIR
        {
            get { return CountOfFoundEventsMIRValue; }
            set { CountOfFoundEventsMIRValue = value; }
        }

        public static int CountOfFoundEventsNewInsolvencyMIR
        {
            get { return CountOfFoundEventsNewInsolvencyMIRValue; }
            set { CountOfFoundEventsNewInsolvencyMIRValue = value; }
        }

        public static int CountOfFoundEventsDPH
        {
            get { return CountOfFoundEventsDPHValue; }
            set { CountOfFoundEventsDPHValue = value; }
        }

        /// <summary>
        /// Set by FindNewZPEvents to the number of VysledkyZP rows added in that pass; if the count
        /// query fails, the previous value is kept.
        /// </summary>
        public static int CountOfFoundEventsZP
        {
            get { return CountOfFoundEventsZPValue; }
            set { CountOfFoundEventsZPValue = value; }
        }

        #endregion

        #region PublicMethods

        /// <summary>
        /// Starts the worker only when no live worker thread exists; otherwise the call is ignored,
        /// and its typeOfModule and runOnlyThisPart arguments are discarded.
        /// </summary>
        public static void RunEventsUpdate(ModuleType typeOfModule, bool runOnlyThisPart = false)
        {
            // RunOnlyThisPart and the module type are stored before the thread starts, because
            // DoEventsUpdate reads them from the static fields and not from parameters.
            if ((EventsUpdateThread == null || !EventsUpdateThread.IsAlive) || EventsUpdateThread == null)
            {
                RunOnlyThisPart = runOnlyThisPart;

                TypeOfModuleValue = typeOfModule;                    
                // Background threads do not keep the process alive on exit; the thread takes the
                // application culture, so date and number parsing inside the run follows
                // Program.culture.
                EventsUpdateThread = new Thread(DoEventsUpdate)
                {
                    Name = "EventsUpdateThread",
                    IsBackground = true,
                    CurrentCulture = Program.culture,
                    Priority = ThreadPriority.Lowest
                };
                EventsUpdateThread.Start();
            }
        }

        /// <summary>
        /// Does nothing when no worker exists or it has already ended; otherwise it publishes
        /// Stopped_MIR and aborts the thread, whose own handler in DoEventsUpdate then publishes
        /// the finished states.
        /// </summary>
        public static void StopEventsUpdate()
        {
            if (EventsUpdateThread != null)
            {
                if (EventsUpdateThread.IsAlive)
                {
                    EventsUpdateState = EventsUpdateStateEnum.Stopped_MIR;
                    try
                    {
                        EventsUpdateThread.Abort();
                    }
                        
                    catch (ThreadAbortException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // Any other failure of the abort is recorded, and the state is driven
                        // through ErrorCommon to Finished so the UI leaves the running state.
                        CommonErrors.Add(new CommonErrorInfo("Chyba při dokončování aktualizace událostí", ex));
                        EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
                        EventsUpdateState = EventsUpdateStateEnum.Finished;
                    }
                }
            }
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Thread body started by RunEventsUpdate; the outer finally runs on normal end, on error
        /// and on abort, so the running flags and database connections are always cleared there.
        /// </summary>
        private static void DoEventsUpdate()
        {

            try
            {
                try
                {
                    // The one-shot inputs RunHASH, LastRunUpdateHASH and RunDphModule are copied
                    // into locals and reset to empty or 0, so a later run does not reuse them
                    // unless they are set again.
                    string HASH = RunHASH;
                    RunHASH = "";
                    string lastRunUpdateHASH = LastRunUpdateHASH;
                    LastRunUpdateHASH = "";

                    // Clears state text, common errors and the per-part exceptions from any
                    // earlier run before new ones are collected.
                    StateText = "";
                    CommonErrors.Clear();

                    latestMirException = null;
                    latestDphException = null;
                    latestZpException = null;

                    int myRunDphModule = RunDphModule;
                    RunDphModule = 0;

                    Program.Logger.Info("EventsUpate started");

                    // Without a registered user, every network and module step is skipped, and
                    // only the version check and the final state change run.
                    if (Registration.HasUser)
                    {
                        EventsUpdateState = EventsUpdateStateEnum.Started;

                        ServerResponse serverResponse = Internet.CheckConnection();

                        // Any status other than HTTP 200 throws, and the outer catch records the
                        // failure as ErrorCommon before any part has run.
                        if (serverResponse.StatusCode != System.Net.HttpStatusCode.OK) throw new Exception("Nelze se připojit k internetu. Prosím zkontrolujte internetové připojení");

                        Registration.DownloadLicences();

                        // This can throw when a count query fails, which ends the whole run with
                        // ErrorCommon before any module part starts.
                        sendIdentifiersStats();

                        BeforeRun.BeforeRun.DeleteLDBFiles();

                        // The module the user works in runs first; with RunOnlyThisPart set, only
                        // that module runs. For example, a DPH run with RunOnlyThisPart false runs
                        // DPH, then MIR, then ZP.
                        if (TypeOfModuleValue == ModuleType.IR)
                        {
                            RunMIR();
                            if (!RunOnlyThisPart) RunDPH(myRunDphModule, HASH, lastRunUpdateHASH);
                            if (!RunOnlyThisPart) RunMZP();
                        }
                        else if (TypeOfModuleValue == ModuleType.DPH)
                        {
                            RunDPH(myRunDphModule, HASH, lastRunUpdateHASH);
                            if (!RunOnlyThisPart) RunMIR();
                            if (!RunOnlyThisPart) RunMZP();
                        }
                        else if (TypeOfModuleValue == ModuleType.ZP)
                        {
                            RunMZP();
                            if (!RunOnlyThisPart) RunMIR();
                            if (!RunOnlyThisPart) RunDPH(myRunDphModule, HASH, lastRunUpdateHASH);
                        }
                        else
                        {
                            // For any other module type, all three parts run in the order MIR,
                            // DPH, ZP, and RunOnlyThisPart is not consulted.
                            RunMIR();
                            RunDPH(myRunDphModule, HASH, lastRunUpdateHASH);
                            RunMZP();
                        }

                        // Reached after the parts even if some of them failed, because each Run*
                        // wrapper absorbs its own non-abort exceptions.
                        MessagesDownload.DownloadNewMessages();
                    }

                    // Runs for every run that reaches this point, including runs without a
                    // registered user.
                    SUpdate.CheckNewVersion(true);
                        
                    EventsUpdateState = EventsUpdateStateEnum.Finished;
                }
                catch (ThreadAbortException) // zastaveni updatu pomoci tlacitka
                {
                    // Reached when StopEventsUpdate aborts the thread; a finished state is
                    // published for each licensed module in the order MIR, DPH, ZP, and then the
                    // overall Finished state.
                    Program.Logger.Info("Uživatel zastavil probíhající aktualizaci.");
                    if (Licences.MirLicence) EventsUpdateState = EventsUpdateStateEnum.Finished_MIR;
                    if (Licences.MDPHLicence) EventsUpdateState = EventsUpdateStateEnum.Finished_DPH;
                    if (Licences.MZPLicence) EventsUpdateState = EventsUpdateStateEnum.Finished_ZP;                           
                    EventsUpdateState = EventsUpdateStateEnum.Finished;
                }
                catch (Exception ex)
                {                
                    // A failure in the shared steps is logged and stored in CommonErrors, and
                    // ErrorCommon is published; the finally block then still publishes Finished.
                    Program.Logger.Error("ApplicationError", ex);
                    CommonErrors.Add(new CommonErrorInfo("Aktualizace Monitoring obchodních partnerů", ex));
                    EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
                }
            }
            finally
            {
                // The running flags are cleared here because an abort or exception can skip the
                // reset at the end of each Run* wrapper.
                IsMirRunning = false;
                IsDphRunning = false;
                IsZpRunning = false;
                EventsUpdateState = EventsUpdateStateEnum.Finished;

                // Both the ADODB and the OLE DB connection to the subject data database are closed
                // if they are open, whichever library opened them.
                if (AdodbConnections.IsConnected(MonitoringDatabase.DataSubjekty.Path))
                {
                    AdodbConnections.Close(MonitoringDatabase.DataSubjekty.Path);
                }

                if (OledbConnectionClass.IsConnected(MonitoringDatabase.DataSubjekty.Path))
                {
                    OledbConnectionClass.Close(MonitoringDatabase.DataSubjekty.Path);
                }

                // Every data file from DataFiles is checked for open OLE DB and ADODB connections,
                // and any it finds are closed.
                foreach (FileInfo fileInfo in DataFiles.GetDataFiles())
                {
                    if (OledbConnectionClass.IsConnected(fileInfo.FullName))
                    {
                        OledbConnectionClass.Close(fileInfo.FullName);
                    }

                    if (AdodbConnections.IsConnected(fileInfo.FullName))
                    {
                        AdodbConnections.Close(fileInfo.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the insolvency part only when the MIR licence is held; IsMirRunning is true for the
        /// duration, even when the part is skipped.
        /// </summary>
        private static void RunMIR()
        {
            IsMirRunning = true;
            try
            {
                if (Licences.MirLicence) RunInsolvencyPart();
            }
            catch (ThreadAbortException abortException)
            {
                // A stop request is rethrown so that it reaches the abort handler in
                // DoEventsUpdate and stops the remaining parts.
                throw abortException;
            }
            catch (Exception ex)
            {
                // Any other failure is kept in latestMirException and reported as ErrorMIR, and
                // the run then goes on to the next part.
                latestMirException = ex;
                EventsUpdateState = EventsUpdateStateEnum.ErrorMIR;
            }

            IsMirRunning = false;
        }

        /// <summary>
        /// Same pattern as RunMIR for the DPH licence, passing on the snapshot of RunDphModule and
        /// the two HASH values taken at the start of DoEventsUpdate.
        /// </summary>
        private static void RunDPH(int myRunDphModule, string HASH, string myLastRunUpdateHASH)
        {
            IsDphRunning = true;
            try
            {
                if (Licences.MDPHLicence) RunDphPart(myRunDphModule, HASH, myLastRunUpdateHASH);
            }
            catch (ThreadAbortException abortException)
            {
                throw abortException;
            }
            catch (Exception ex)
            {
                latestDphException = ex;
                EventsUpdateState = EventsUpdateStateEnum.ErrorDPH;
            }
            IsDphRunning = false;
        }

        /// <summary>
        /// Same pattern as RunMIR for the ZP licence, with failures kept in latestZpException and
        /// reported as ErrorZP.
        /// </summary>
        private static void RunMZP()
        {
            IsZpRunning = true;
            try
            {
                if (Licences.MZPLicence) RunZPPart();
            }
            catch (ThreadAbortException abortException)
            {
                throw abortException;
            }
            catch (Exception ex)
            {
                latestZpException = ex;
                EventsUpdateState = EventsUpdateStateEnum.ErrorZP;
            }
            IsZpRunning = false;
        }

        /// <summary>
        /// Counts rows in each of the three watched-subject tables and sends one flag per module,
        /// "True" when the count is above zero and "False" otherwise.
        /// </summary>
        private static void sendIdentifiersStats()
        {
            string MIR = "False";
            string MDPH = "False";
            string MZP = "False";


            DatabaseResult identifierNumInIR = MdbClient.ExecuteScalar("SELECT COUNT(*) FROM SledovaneSubjekty", SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
            // A query failure throws instead of reporting a partial result, so no stats are sent
            // for that run.
            if (identifierNumInIR.State == DatabaseResult.StateEnum.Exception) throw new Exception("Error sending events update stats, IR");
            if (Convert.ToInt32(identifierNumInIR.Result) > 0) MIR = "True";


            DatabaseResult identifierNumInDPH = MdbClient.ExecuteScalar("SELECT COUNT(*) FROM SledovaneSubjektyDPH", SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
            if (identifierNumInDPH.State == DatabaseResult.StateEnum.Exception) throw new Exception("Error sending events update stats, DPH");
            if (Convert.ToInt32(identifierNumInDPH.Result) > 0) MDPH = "True";

            DatabaseResult identifierNumInZP = MdbClient.ExecuteScalar("SELECT COUNT(*) FROM SledovaneSubjektyZP", SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);
            if (identifierNumInZP.State == DatabaseResult.StateEnum.Exception) throw new Exception("Error sending events update stats, ZP");
            if (Convert.ToInt32(identifierNumInZP.Result) > 0) MZP = "True";

            // Example: with watched subjects only in MIR, the value sent is
            // "MirHasIdentifiers>True;DphHasIdentifiers>False;MzpHasIdentifiers>False".
            ReportStatsToServer(string.Format("MirHasIdentifiers>{0};DphHasIdentifiers>{1};MzpHasIdentifiers>{2}", MIR, MDPH, MZP));
        }

        /// <summary>
        /// Decides whether an export is due: an empty string counts as due, a date earlier than now
        /// counts as due, and a future date or any text that cannot be parsed does not.
        /// </summary>
        private static bool CheckNextExport(string NextExport)
        {
            if (!NextExport.Equals(""))
            {
                try
                {
                    // Parsing uses the current thread culture, which the worker thread takes from
                    // Program.culture; a parse failure returns false and is not reported anywhere.
                    DateTime dt = Convert.ToDateTime(NextExport);

                    if (dt < DateTime.Now)
                        return true;

                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Adds at most one leading "0" when the input is shorter than the given length. Example:
        /// ("5", 2) gives "05", ("5", 3) also gives "05", and ("12", 2) gives "12". The input must
        /// not be null.
        /// </summary>
        private static string CompleteString(string input, int lenght)
        {
            if (input.Length < lenght)
                input = "0" + input;
            return input;
        }

        /// <summary>
        /// Looks up the group ID in the group table of the given module; callers must pass IR, DPH
        /// or ZP, because any other module leaves skupinaResult null.
        /// </summary>
        private static bool CheckExistSkupina(int SkupinaID, ModuleType module)
        {
            DatabaseResult skupinaResult = null;

            if (module == ModuleType.IR)
            {
                skupinaResult = MdbClient.Execute(string.Format("SELECT ID FROM SKUPINY WHERE ID = {0}", SkupinaID), SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
            }
            else if (module == ModuleType.DPH)
            {
                skupinaResult = MdbClient.Execute(string.Format("SELECT ID FROM SKUPINYDPH WHERE ID = {0}", SkupinaID), SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
            }
            else if (module == ModuleType.ZP)
            {
                skupinaResult = MdbClient.Execute(string.Format("SELECT ID FROM SKUPINYZP WHERE ID = {0}", SkupinaID), SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);
            }

            // A failed query returns false in the same way as a missing group, so callers cannot
            // tell the two cases apart.
            if (skupinaResult.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable skupinaTable = (DataTable)skupinaResult.Result)
                {
                    if (skupinaTable.Rows.Count > 0)
                        return true;

                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private static int FindNewZPEvents()
        {
            EventsUpdateState = EventsUpdateStateEnum.FindingNewEvents_ZP;
            
            
            int EventsAdded = 0;
            int LastID = 0;

            // zjisteni ziskane posledni id pro nalezene vysledky
            DatabaseResult MaximalID = MdbClient.doExecuteScalar("SELECT MAX(ID) FROM VysledkyZP", VysledkyZP.Path, VysledkyZP.Password);
            
            // LastID is the highest result ID before this pass, or 0 when the table is empty (MAX
            // returns DBNull), so the final count includes only rows added by the inserts below.
            if (MaximalID.State == DatabaseResult.StateEnum.Ok)
            {
                if (MaximalID.Result != DBNull.Value) LastID = Convert.ToInt32(MaximalID.Result);
            }
            else
            {
                throw MaximalID.Exception;
            }

            //FindingNewEvent: dotaz pro nalezeni novych eventu - nare objevene subjekty a zmeny ve statusu oproti nalezenym
            
            DatabaseResult InsertNewEvents = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VysledkyZP (ROWID, IC, NAZEV, ADRESA, DLUH, TYP, PRECTENO, STATUS, STATUS_TEXT) SELECT TBL1.ROWID, TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.DLUH, TBL1.TYP, '0' AS PRECTENO, TBL1.STATUS, TBL1.STATUS_TEXT FROM (SELECT TBL1.* FROM (SELECT TBL2.ROWID, TBL2.IC, TBL2.NAZEV, TBL2.ADRESA, TBL2.DLUH, TBL2.TYP, TBL2.STATUS, TBL2.STATUS_TEXT FROM (SELECT IC FROM SledovaneSubjektyZP GROUP BY IC) AS TBL1 INNER JOIN DATA AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL2.STATUS = 'ACTIVE' UNION SELECT 0 AS ROWID, TBL1.IC, TBL2.NAZEV, TBL2.ADRESA, '' AS DLUH, '' AS TYP, 'NOTDEBTOR' AS STATUS, 'V pořádku (není dlužník)' AS STATUS_TEXT FROM (SELECT IC FROM SledovaneSubjektyZP GROUP BY IC) AS TBL1 LEFT JOIN DATA AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL2.ID IS NULL) AS TBL1 LEFT JOIN VysledkyZP AS TBL2 ON TBL1.IC = TBL2.IC AND TBL1.TYP = TBL2.TYP WHERE (TBL2.ID Is NULL)) AS TBL1 INNER JOIN (SELECT Min(ID) AS ID, IC FROM SledovaneSubjektyZP GROUP BY IC) AS TBL2 ON TBL1.IC = TBL2.IC ORDER BY TBL1.TYP, TBL2.ID"), VysledkyZP.Path, VysledkyZP.Password);

            // The insert above adds, for each distinct watched IC, its ACTIVE rows from DATA, plus
            // one NOTDEBTOR row with ROWID 0 for any IC that has no row in DATA. It skips any IC
            // and TYP pair already in VysledkyZP, and it orders the rows by TYP and then by the
            // first watched-subject ID for that IC. On failure the OLE DB connection is closed
            // before the exception is rethrown.
            if (InsertNewEvents.State == DatabaseResult.StateEnum.Exception)
            {
                OledbConnectionClass.Close(VysledkyZP.Path);
                throw InsertNewEvents.Exception;
            }

            // Adds an ACTIVE_DEBT_OK row from DATA for an IC when that row has a higher ROWID than
            // an existing result row for the same IC, so a settled debt is recorded as a new
            // event.
            InsertNewEvents = MdbClient.doExecuteNonQuery("INSERT INTO VysledkyZP (ROWID, IC, NAZEV, ADRESA, DLUH, TYP, PRECTENO, STATUS, STATUS_TEXT) SELECT TBL2.ROWID, TBL2.IC, TBL2.NAZEV, TBL2.ADRESA, TBL2.DLUH, TBL2.TYP, '0' AS PRECTENO, TBL2.STATUS, TBL2.STATUS_TEXT FROM VysledkyZP AS TBL1 INNER JOIN DATA AS TBL2 ON TBL1.IC = TBL2.IC And TBL2.ROWID > TBL1.ROWID WHERE TBL2.STATUS = 'ACTIVE_DEBT_OK'", VysledkyZP.Path, VysledkyZP.Password);

            if (InsertNewEvents.State == DatabaseResult.StateEnum.Exception)
            {
                OledbConnectionClass.Close(VysledkyZP.Path);
                throw InsertNewEvents.Exception;
            }

            // Deletes every result row for an IC whose ROWID is lower than that IC's
            // ACTIVE_DEBT_OK row, so after a settlement only the newest rows for that IC remain.
            InsertNewEvents = DBMonitoring.VysledkyZP.ExecuteNonQuery("DELETE VysledkyZP.* FROM VysledkyZP INNER JOIN VysledkyZP AS TBL2 ON VysledkyZP.IC = TBL2.IC And VysledkyZP.ROWID < TBL2.ROWID WHERE TBL2.STATUS = 'ACTIVE_DEBT_OK'");

            if (InsertNewEvents.State == DatabaseResult.StateEnum.Exception)
            {
                OledbConnectionClass.Close(VysledkyZP.Path);
                throw InsertNewEvents.Exception;
            }

            // Example: if LastID was 120 and the inserts produced IDs 121 to 125, the count is 5;
            // a failed count query leaves CountOfFoundEventsZP unchanged.
            DatabaseResult DatabaseEvents = MdbClient.doExecuteScalar(String.Format("SELECT COUNT(*) FROM VysledkyZP WHERE ID > {0}", LastID), VysledkyZP.Path, VysledkyZP.Password);

            if (DatabaseEvents.State == DatabaseResult.StateEnum.Ok)
            {
                if (DatabaseEvents.Result != DBNull.Value)
                    CountOfFoundEventsZP = Convert.ToInt32(DatabaseEvents.Result);
            }
            EventsUpdateState = EventsUpdateStateEnum.Running_ZP;

            return EventsAdded;
        }

        #region Export

        /// <summary>
        /// Writes four CSV backups into the backup folder: the global list (DASHBOARD), MIR, DPH
        /// (file suffix MNP) and ZP (file suffix MZP), each named with the current date and time.
        /// </summary>
        private static void BackupSubjects()
        {
            string fileNameGLOBAL = Path.Combine(ApplicationFolders.CommonApplicationData.Backup, string.Format("SLEDOVANE_SUBJEKTY_ZALOHA_{0:ddMMyyy_HHmmss}_GLOBAL.csv", DateTime.Now));
            string fileNameMIR = Path.Combine(ApplicationFolders.CommonApplicationData.Backup, string.Format("SLEDOVANE_SUBJEKTY_ZALOHA_{0:ddMMyyy_HHmmss}_MIR.csv", DateTime.Now));
            string fileNameMNP = Path.Combine(ApplicationFolders.CommonApplicationData.Backup, string.Format("SLEDOVANE_SUBJEKTY_ZALOHA_{0:ddMMyyy_HHmmss}_MNP.csv", DateTime.Now));
            string fileNameMZP = Path.Combine(ApplicationFolders.CommonApplicationData.Backup, string.Format("SLEDOVANE_SUBJEKTY_ZALOHA_{0:ddMMyyy_HHmmss}_MZP.csv", DateTime.Now));

            // A file with the same timestamped name is deleted first, so an export within the same
            // second overwrites the earlier one instead of failing.
            if (File.Exists(fileNameGLOBAL)) File.Delete(fileNameGLOBAL);
            if (File.Exists(fileNameMIR)) File.Delete(fileNameMIR);
            if (File.Exists(fileNameMNP)) File.Delete(fileNameMNP);
            if (File.Exists(fileNameMZP)) File.Delete(fileNameMZP);

            Monitoring.WinForms.MonitoredSubjectsForms.Export.ExportSubjects exportSubjects;

            // Each export runs synchronously, so all four files are complete when this method
            // returns.
            exportSubjects = new ExportSubjects(ModuleType.DASHBOARD);
            exportSubjects.SaveCSV(fileNameGLOBAL, Async: false);

            exportSubjects = new ExportSubjects(ModuleType.IR);
            exportSubjects.SaveCSV(fileNameMIR, Async: false);

            exportSubjects = new ExportSubjects(ModuleType.DPH);
            exportSubjects.SaveCSV(fileNameMNP, Async: false);

            exportSubjects = new ExportSubjects(ModuleType.ZP);
            exportSubjects.SaveCSV(fileNameMZP, Async: false);
        }

        #endregion

        #region Notification

        /// <summary>
        /// Reads the newest DATUM from the ZP update log; a query error is rethrown to the caller.
        /// </summary>
        public static DateTime LastUpdateZP
        {
            get
            {
                DatabaseResult lastUpdate = MdbDatabase.MonitoringMdbClient.ExecuteScalar("SELECT MAX(DATUM) FROM EventsUpdateLogZP", MonitoringDatabase.EventsUpdateLog);

                if (lastUpdate.State == DatabaseResult.StateEnum.Ok)
                {
                    // With no logged ZP update, the value is now minus 8 days, so any time window
                    // measured from it starts eight days back.
                    if (lastUpdate.Result == null || lastUpdate.Result == DBNull.Value)
                    {
                        return DateTime.Now.AddDays(-8);
                    }
                    else
                    {
                        return Convert.ToDateTime(lastUpdate.Result);
                    }
                }
                else
                {
                    throw lastUpdate.Exception;
                }
            }
        }

        /// <summary>
        /// Time of the last logged insolvency (MIR) update; with none logged, now minus 8 days, as
        /// for ZP.
        /// </summary>
        public static DateTime LastUpdateMIR
        {
            get
            {
                object last = EventsUpdateLog.LastDate("EventsUpdateLog");
                return last == null || last == DBNull.Value ? DateTime.Now.AddDays(-8) : Convert.ToDateTime(last);
            }
        }

        #endregion

        /// <summary>
        /// Builds a Czech label for the module that reported the problem; a module name without a
        /// case keeps an empty label.
        /// </summary>
        private static void ProblemInModule(ModuleProblemEnum problemDefinition, ModuleProblemModuleNameEnum moduleName, ModuleProblemSeverityEnum problemSeverity, string message)
        {
            string moduleText = "";

            switch (moduleName)
            {
                case ModuleProblemModuleNameEnum.ModuleImportFileMIR:
                    moduleText = "Automatický import identifikátorů ze souboru (MIR)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleImportFileDPH:
                    moduleText = "Automatický import identifikátorů ze souboru (MNP)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleImportFileZP:
                    moduleText = "Automatický import identifikátorů ze souboru (MDZP)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleImportDatabaseMIR:
                    moduleText = "Automatický import identifikátorů z databáze (MIR)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleImportDatabaseDPH:
                    moduleText = "Automatický import identifikátorů z databáze (MNP)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleImportDatabaseZP:
                    moduleText = "Automatický import identifikátorů z databáze (MDZP)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR:
                    moduleText = "Automatický export do souboru/emailu (MIR)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleExportEmailFileDPH:
                    moduleText = "Automatický export do souboru/emailu (MNP)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleExportEmailFileZP:
                    moduleText = "Automatický export do souboru/emailu (MDZP)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR:
                    moduleText = "Automatický export do databáze (MIR)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleExportDatabaseDPH:
                    moduleText = "Automatický export do databáze (MNP)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleExportDatabaseUctyDPH:
                    moduleText = "Automatický export do databáze (běžné účty) (MNP)";
                    break;
                case ModuleProblemModuleNameEnum.ModuleExportDatabaseZP:
                    moduleText = "Automatický export do databáze (MDZP)";
                    break;
            }

            // Example text: "Module: ModuleImportFileZP, Error, Problem: X, Message: m", where X
            // is the problem enum name.
            string problemText = string.Format("Module: {0}, {1}, Problem: {2}, Message: {3}", moduleName.ToString(), problemSeverity.ToString(), problemDefinition.ToString(), message);

            // Only Error and Warning are added to CommonErrors and switch the state to
            // ErrorCommon; any other severity is only logged.
            if (problemSeverity == ModuleProblemSeverityEnum.Error || problemSeverity == ModuleProblemSeverityEnum.Warning)
            {
                CommonErrors.Add(new CommonErrorInfo(moduleText, new Exception(problemText)));
                EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
            }

            // Every problem is written to the log at error level, whatever its severity.
            Program.Logger.Error(problemText);
        }

        #endregion

        #region HandyMethods
        /// <summary>
        /// Posts the user name, the server HASH and the given value as form fields to the
        /// ReportRunningStats endpoint of the stats server.
        /// </summary>
        public static void ReportStatsToServer(string value)
        {
            Communications.PostRequest(Communications.Server_syleLin + "UserInfo.asmx/ReportRunningStats", string.Format("UserName={0}&HASH={1}&value={2}", Registration.UserName, syleLinServer.HASH, value), true);
        }
        #endregion

        #region Import
        /// <summary>
        /// Does nothing unless automatic import into MIR is enabled; otherwise it imports the
        /// central directory into the groups listed in ImportFromCentralGroups and reports the
        /// result through StateText.
        /// </summary>
        public static void RunImportFromCentralToMir()
        {
            if (AppSettings.AutomaticImportFromCentralToMir)
            {
                EventsUpdateState = EventsUpdateStateEnum.ImportingFromCentralToIR;

                try
                {
                    ImportFromAnotherModule import = new ImportFromAnotherModule();

                    // A failure while reading the group list is caught below together with import
                    // failures, and is only added to CommonErrors.
                    List<int> groups = ImportFromAnotherModuleGetGroups(DBMonitoring.SledovaneSubjekty, "ImportFromCentralGroups");

                    import.ImportFromCentraltoIR(groups);

                    // Warnings from the import become one common error and switch the state to
                    // ErrorCommon, while the counts are still written to StateText.
                    if (import.Warning.Length > 0)
                    {
                        CommonErrors.Add(new CommonErrorInfo("Automatický import z globálního adresáře do IR", new Exception(import.Warning)));
                        EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
                    }

                    if (import.Imported > 0)
                    {
                        StateText = string.Format("Bylo importováno {0} nových subjektů.\nJiž zadané subjekty byly úspěšně upraveny.", import.Imported);
                    }
                    else
                    {
                        StateText = string.Format("Žádné nové subjekty nebyly nalezeny.\nJiž zadané subjekty byly úspěšně upraveny.");
                    }
                }
                catch (Exception ex)
                {
                    CommonErrors.Add(new CommonErrorInfo("Automatický import z globálního adresáře do IR", ex));
                }

                // Blocks the calling thread for three seconds after publishing the finished state.
                EventsUpdateState = EventsUpdateStateEnum.ImportingFromCentralToIRFinished;
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Same flow as the MIR import, for DPH, using the ImportFromCentralGroupsDPH table and the
        /// DPH import.
        /// </summary>
        public static void RunImportFromCentralToMdph()
        {
            if (AppSettings.AutomaticImportFromCentralToMdph)
            {
                EventsUpdateState = EventsUpdateStateEnum.ImportingFromCentralToDPH;

                try
                {
                    ImportFromAnotherModule import = new ImportFromAnotherModule();

                    List<int> groups = ImportFromAnotherModuleGetGroups(DBMonitoring.SledovaneSubjektyDPH, "ImportFromCentralGroupsDPH");

                    import.ImportFromCentraltoDPH(groups);

                    if (import.Warning.Length > 0)
                    {
                        CommonErrors.Add(new CommonErrorInfo("Automatický import z globálního adresáře do DPH", new Exception(import.Warning)));
                        EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
                    }

                    if (import.Imported > 0)
                    {
                        StateText = string.Format("Bylo importováno {0} nových subjektů.\nJiž zadané subjekty byly úspěšně upraveny.", import.Imported);
                    }
                    else
                    {
                        StateText = string.Format("Žádné nové subjekty nebyly nalezeny.\nJiž zadané subjekty byly úspěšně upraveny.");
                    }
                }
                catch (Exception ex)
                {
                    CommonErrors.Add(new CommonErrorInfo("Automatický import z globálního adresáře do DPH", ex));
                }

                EventsUpdateState = EventsUpdateStateEnum.ImportingFromCentralToDPHFinished;
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Same flow as the MIR import, for ZP, using the ImportFromCentralGroupsZP table and the
        /// ZP import.
        /// </summary>
        public static void RunImportFromCentralToMzp()
        {
            if (AppSettings.AutomaticImportFromCentralToMzp)
            {
                EventsUpdateState = EventsUpdateStateEnum.ImportingFromCentralToZP;

                try
                {
                    ImportFromAnotherModule import = new ImportFromAnotherModule();

                    List<int> groups = ImportFromAnotherModuleGetGroups(DBMonitoring.SledovaneSubjektyZP, "ImportFromCentralGroupsZP");

                    import.ImportFromCentraltoZP(groups);

                    if (import.Warning.Length > 0)
                    {
                        CommonErrors.Add(new CommonErrorInfo("Automatický import z globálního adresáře do ZP", new Exception(import.Warning)));
                        EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
                    }

                    if (import.Imported > 0)
                    {
                        StateText = string.Format("Bylo importováno {0} nových subjektů.\nJiž zadané subjekty byly úspěšně upraveny.", import.Imported);
                    }
                    else
                    {
                        StateText = string.Format("Žádné nové subjekty nebyly nalezeny.\nJiž zadané subjekty byly úspěšně upraveny.");
                    }
                }
                catch (Exception ex)
                {
                    // Here an exception also switches the state to ErrorCommon before the finished
                    // state is published.
                    CommonErrors.Add(new CommonErrorInfo("Automatický import z globálního adresáře do ZP", ex));
                    EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
                }

                EventsUpdateState = EventsUpdateStateEnum.ImportingFromCentralToZPFinished;
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Returns the SKUPINA values of every row in the given table, in the order the query
        /// returns them and with duplicates kept.
        /// </summary>
        private static List<int> ImportFromAnotherModuleGetGroups(MonitoringDatabaseHandler db, string TableName)
        {
            // The table name is appended directly to the SQL, so it must be a fixed table name,
            // like the literals the import methods pass.
            DatabaseResult groupsDR = db.Execute("SELECT SKUPINA FROM " + TableName);

            if (groupsDR.State == DatabaseResult.StateEnum.Exception) throw groupsDR.Exception;

            DataTable groupsTable = (DataTable)groupsDR.Result;

            List<int> groups = new List<int>();

            // Each SKUPINA value is converted to int; a DBNull value makes Convert.ToInt32 throw,
            // which fails the whole import.
            foreach (DataRow dr in groupsTable.Rows)
                groups.Add(Convert.ToInt32(dr["SKUPINA"]));

            return groups;
        }
        #endregion
    }
}
