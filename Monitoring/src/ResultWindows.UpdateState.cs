/*
 * Reacts to progress and state notifications from the EventsUpdate background update and mirrors
 * them in the main window's update panels, labels, dashboard and the three monitoring sub-windows
 * (mainWindowMIR1, mainWindowDPH1, mainWindowZP1). EventsUpdateStateFce handles each state in
 * three passes: it first adjusts visibility, panel colours, timers and the unfinished-update
 * fields; then it reloads the newest-events lists for a finished, licensed module; and finally it
 * writes the status texts in a switch. EventsUpdatePercentChanged moves percentage notifications
 * onto the form's thread, where EventsUpdatePercentChangedFce writes them into the progress label
 * of whichever module is running. Error details come from static EventsUpdate fields
 * (latestMirException, latestDphException, latestZpException, CommonErrors), so those must be set
 * before the matching Error state is raised.
 */
using System;
using System.Windows.Forms;
using log4net;
using System.Xml.Serialization;

using Communication;
using static Monitoring.EventsUpdate;
using System.Management;
using System.Drawing;
using MdbDatabase;
using System.Net.NetworkInformation;

namespace Monitoring
{
    public partial class ResultWindows : Form
    {
        /// <summary>
        /// Handles one update state in three consecutive passes over e. Some states are handled by
        /// more than one pass: ErrorMIR first turns panel5 orange and then sets label1's text in
        /// the switch. The first and second passes check the module licence for the Finished_*
        /// states, but the switch does not. An unlicensed Finished_MIR therefore skips the count
        /// and timer refresh and still hides panel5 and sets the finished texts.
        /// </summary>
        private void EventsUpdateStateFce(EventsUpdateStateEnum e)
        {
            // A new update run resets everything left over from the previous run, so error
            // colours, links and unfinished-update markers from an earlier failure do not carry
            // over.
            if (e == EventsUpdateStateEnum.Started)
            {
                // Clears the unfinished-update bookkeeping and disables starting another DPH
                // update while this run is in progress. Started_DPH repeats this reset below.
                LastUpdateUnfinished = false;
                mainWindowDPH1.StartNewUpdateEnable = false;
                LastUpdateUnfinishedExplicitRun = 0;
                LastUpdateUnfinishedHASH = "";
                LastUpdateHASH = "";
                // Hides the manual run and identifier import controls in all three module windows
                // for the duration of the run. The Finished branch shows them again.
                mainWindowMIR1.label10.Hide();
                mainWindowDPH1.label10.Hide();
                mainWindowZP1.label10.Hide();
                mainWindowMIR1.label11.Hide();
                mainWindowDPH1.label11.Hide();
                mainWindowZP1.label11.Hide();
                mainWindowMIR1.RunEventsUpdateContainer.Hide();
                mainWindowDPH1.RunEventsUpdateContainer.Hide();
                mainWindowZP1.RunEventsUpdateContainer.Hide();
                mainWindowMIR1.ImportIdentifiersContainer.Hide();
                mainWindowDPH1.ImportIdentifiersContainer.Hide();
                mainWindowZP1.ImportIdentifiersContainer.Hide();
                // The four picture boxes are made visible together here. On Finished, only
                // pictureBox4, pictureBox3 and pictureBox11 are hidden again, and only for modules
                // that ended without an exception.
                pictureBox4.Visible = true;
                pictureBox3.Visible = true;
                pictureBox9.Visible = true;
                pictureBox11.Visible = true;
                // Blue background and height 47 are the normal look of the update panels. The
                // Error branches switch a panel to orange and height 80.
                panel5.BackgroundImage = global::Monitoring.Properties.Resources.mainwindow_updatepanel_blue;
                panel14.BackgroundImage = global::Monitoring.Properties.Resources.mainwindow_updatepanel_blue;
                panel25.BackgroundImage = global::Monitoring.Properties.Resources.mainwindow_updatepanel_blue;
                panel36.BackgroundImage = global::Monitoring.Properties.Resources.mainwindow_updatepanel_blue;
                panel5.Size = new Size(panel5.Width, 47);
                panel14.Size = new Size(panel14.Width, 47);
                panel25.Size = new Size(panel25.Width, 47);
                panel36.Size = new Size(panel36.Width, 47);
                // The error-detail links are hidden until the Error states turn on the link for
                // the module that failed.
                linkLabel1.Visible = false;
                linkLabel2.Visible = false;
                linkLabel3.Visible = false;
                linkLabel4.Visible = false;
                // Panels 9, 20, 31 and 42 sit inside the four update panels. Each error branch
                // hides one of them: panel9 for MIR, panel20 for DPH, panel31 for common errors
                // and panel42 for ZP.
                panel9.Show();
                panel20.Show();
                panel31.Show();
                panel42.Show();
            }
            else if (e == EventsUpdateStateEnum.Finished_MIR && Licences.MirLicence)
            {
                // After MIR finishes, the new-event counts are refreshed and the next-check time
                // is shown one timer1 interval from now.
                CheckNewEventsCount(false);
                DateTimeOfNextUpdate = DateTime.Now.AddMilliseconds(timer1.Interval);
                // Timer2Text receives the next MIR refresh moment, computed from minutes. For
                // example, a MIRActualizationInterval of 30 gives 30*60*1000 = 1,800,000 ms, so
                // the time is now plus 30 minutes.
                Timer2Text = DateTime.Now.AddMilliseconds(AppSettings.MIRActualizationInterval * 60 * 1000);
            }
            else if (e == EventsUpdateStateEnum.Finished_DPH && Licences.MDPHLicence)
            {
                CheckNewEventsCount(false);
                DateTimeOfNextUpdate = DateTime.Now.AddMilliseconds(timer1.Interval);
            }
            else if (e == EventsUpdateStateEnum.MNP_TodayAlraedyFinished && Licences.MDPHLicence)
            {
                // DPH was already done today, so there are no new events to count. Only the
                // next-check time is moved forward.
                DateTimeOfNextUpdate = DateTime.Now.AddMilliseconds(timer1.Interval);
            }
            else if (e == EventsUpdateStateEnum.Finished_ZP && Licences.MZPLicence)
            {
                CheckNewEventsCount(false);
                DateTimeOfNextUpdate = DateTime.Now.AddMilliseconds(timer1.Interval);
                Timer2Text = DateTime.Now.AddMilliseconds(AppSettings.MIRActualizationInterval * 60 * 1000);
            }
            else if (e == EventsUpdateStateEnum.Finished)
            {
                // End of the whole run, after all modules. A full garbage collection is forced
                // before the timers are restarted.
                GC.Collect();
                // An interval of exactly 300000 ms (5 minutes) is replaced by the configured
                // EventsUpdateCheckInterval in minutes; for example, 15 becomes 900000 ms. Any
                // other interval is kept as it is.
                if (timer1.Interval == 300000)
                {
                    timer1.Interval = EventsUpdateCheckInterval * 60 * 1000;
                }
                // Both timers are started again here. This is where the periodic checking resumes
                // after a run.
                timer1.Start();
                timer2.Start();
                CountFoundEvents();

                mainWindowMIR1.RunEventsUpdateContainer.Show();
                mainWindowDPH1.RunEventsUpdateContainer.Show();
                mainWindowZP1.RunEventsUpdateContainer.Show();
                mainWindowMIR1.ImportIdentifiersContainer.Show();
                mainWindowDPH1.ImportIdentifiersContainer.Show();
                mainWindowZP1.ImportIdentifiersContainer.Show();
                mainWindowMIR1.label11.Show();
                mainWindowDPH1.label11.Show();
                mainWindowZP1.label11.Show();
                mainWindowMIR1.label10.Show();
                mainWindowDPH1.label10.Show();
                mainWindowZP1.label10.Show();
                // Each module's picture box is hidden only when that module recorded no exception.
                // A module that failed keeps its indicator visible after the run.
                if (EventsUpdate.latestMirException == null) pictureBox4.Visible = false;
                if (EventsUpdate.latestDphException == null) pictureBox3.Visible = false;
                if (EventsUpdate.latestZpException == null) pictureBox11.Visible = false;
                // The common-error panel stays visible when at least one common error was
                // collected during the run.
                if (EventsUpdate.CommonErrors.Count == 0)
                {
                    panel25.Hide();
                }
                // Refreshes the counts a final time, after CountFoundEvents has queried the
                // results table.
                CheckNewEventsCount(false);

                // Shows the event database version in the MIR window's label5 after every
                // completed run.
                mainWindowMIR1.label5.Text = "Verze databáze: " + EventDatabase.DatabaseVersion;
            }
            else if (e == EventsUpdateStateEnum.ErrorCommon)
            {
                // Common errors widen panel25 to 80 and colour it orange. Its inner panel31 is
                // hidden, and the switch below writes the message into label7. Nothing changes
                // when the list is empty.
                if (EventsUpdate.CommonErrors.Count > 0)
                {
                    panel25.BackgroundImage = Properties.Resources.mainwindow_updatepanel_orange;
                    pictureBox9.Visible = true;
                    panel25.Size = new Size(panel25.Width, 80);
                    panel25.Show();
                    panel31.Hide();
                }
            }
            else if (e == EventsUpdateStateEnum.ErrorMIR)
            {
                // Only changes the look when an exception is actually stored. A null exception
                // leaves the panel styled as it was, while the switch still shows the general
                // error text.
                if (EventsUpdate.latestMirException != null)
                {
                    panel5.BackgroundImage = Properties.Resources.mainwindow_updatepanel_orange;
                    panel9.Hide();
                    panel5.Size = new Size(panel5.Width, 80);
                }
            }
            else if (e == EventsUpdateStateEnum.ErrorDPH)
            {
                // The DPH last-update time is reloaded before the panel is styled. In quick-import
                // mode, the quick-import state in the DPH window is hidden as well.
                EventsUpdateLog.LoadLastUpdateTimeDPH();
                if (EventsUpdate.DPH_QuickImport)
                    mainWindowDPH1.QuickImportDPHState.Visible = false;
                if (EventsUpdate.latestDphException != null)
                {
                    panel14.BackgroundImage = Properties.Resources.mainwindow_updatepanel_orange;
                    panel20.Hide();
                    panel14.Size = new Size(panel14.Width, 80);
                }
            }
            else if (e == EventsUpdateStateEnum.ErrorZP)
            {
                if (EventsUpdate.latestZpException != null)
                {
                    panel36.BackgroundImage = Properties.Resources.mainwindow_updatepanel_orange;
                    panel42.Hide();
                    panel36.Size = new Size(panel36.Width, 80);
                }
            }
            


            // Second pass: for a licensed module that finished, its list of newest events is
            // reloaded. This happens after the counts were refreshed in the first pass.
            if (e == EventsUpdateStateEnum.Finished_MIR && Licences.MirLicence)
            {
                ReloadTop5NewEvents();
            }
            else if (e == EventsUpdateStateEnum.Finished_DPH && Licences.MDPHLicence)
            {
                ReloadTop5NewEventsDPH();
            }
            else if (e == EventsUpdateStateEnum.Finished_ZP && Licences.MZPLicence)
            {
                ReloadTopNewEventsZP();
            }


            // Third pass: status texts. label3/label1 belong to MIR, label6/label4 to DPH,
            // label12/label10 to ZP and label7 to common errors. States not listed here change no
            // text.
            switch (e)
            {

                // Each licensed module on the dashboard is marked as waiting until its own
                // Started_* state changes it to running. panel25 is also shown at the start of the
                // run.
                case EventsUpdateStateEnum.Started:
                    panel25.Show();
                    label3.Text = "Aktualizace";
                    label1.Text = "Aktualizace byla zahájena";
                    if(Licences.MirLicence)
                        mainWindowDashboard1.SetMirNextUpdate("Čeká na zpracování");
                    if(Licences.MDPHLicence)
                        mainWindowDashboard1.SetMdphNextUpdate("Čeká na zpracování");
                    if(Licences.MZPLicence)
                        mainWindowDashboard1.SetMzpNextUpdate("Čeká na zpracování");
                    break;

                // The MIR panel is hidden when MIR is not run in this cycle. label3 and label1
                // still get the generic start text.
                case EventsUpdateStateEnum.NotStarted_MIR:
                    panel5.Hide();
                    label3.Text = "Aktualizace";
                    label1.Text = "Aktualizace byla zahájena";
                    break;

                // When a MIR run starts, the common-error panel is hidden unless common errors are
                // already present. The same check appears for DPH and ZP.
                case EventsUpdateStateEnum.Started_MIR:
                    if (EventsUpdate.CommonErrors.Count == 0)
                    {
                        panel25.Hide();
                    }
                    panel5.Show();
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Aktualizace byla zahájena";
                    mainWindowDashboard1.SetMirNextUpdate("Probíhá");
                    break;

                case EventsUpdateStateEnum.ImportingFromCentralToIR:
                    label3.Text = "Import z globálního adresáře do insolvenčního rejstříku";
                    label1.Text = "Probíhá automatický import";
                    break;

                case EventsUpdateStateEnum.ImportingFromCentralToIRFinished:
                    label3.Text = "Import z globálního adresáře do insolvenčního rejstříku";
                    // The text of this state comes from EventsUpdate.StateText, which EventsUpdate
                    // must fill before raising it. The same holds for the DPH and ZP
                    // import-finished cases.
                    label1.Text = EventsUpdate.StateText;
                    break;

                case EventsUpdateStateEnum.Modul1_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Automatický import identifikátorů ze souboru";
                    break;

                case EventsUpdateStateEnum.Modul2_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Automatický import identifikátorů z databáze";
                    break;

                case EventsUpdateStateEnum.Modul3_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Automatický export do souboru/emailu";
                    break;

                case EventsUpdateStateEnum.Modul4_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Automatický export do databáze";
                    break;


                case EventsUpdateStateEnum.UpdatingInsolvencySubjectDatabase_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Probíhá aktualizace subjektů v insolvenčním rejstříku";
                    break;

                case EventsUpdateStateEnum.UpdatingInsolvencySubjectDatabase_MIR_DataFiles:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Probíhá aktualizace datových souborů subjektů v insolvenčním rejstříku";
                    break;

                case EventsUpdateStateEnum.Running_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Probíhá aktualizace";
                    break;

                case EventsUpdateStateEnum.DownloadingMirDataFiles:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Probíhá stahování datových souborů";
                    break;

                case EventsUpdateStateEnum.DownloadingNewEvents_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Probíhá stahování událostí";
                    break;

                case EventsUpdateStateEnum.WritingNewEvents_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Probíhá stahování událostí";
                    break;

                case EventsUpdateStateEnum.RunningControlSystem_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Byl spuštěn kontrolní systém.";
                    break;

                case EventsUpdateStateEnum.FindingInsolvencyEvents_MIR:
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Hledám nové insolvenční případy";
                    break;

                // A stopped or finished MIR run hides panel5 only when no MIR exception is stored.
                // Otherwise the orange error panel stays on screen.
                case EventsUpdateStateEnum.Stopped_MIR:
                    if (EventsUpdate.latestMirException == null) panel5.Hide();
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Aktualizace byla zastavena";
                    mainWindowDashboard1.SetMirNextUpdate("Zastaveno");
                    break;

                case EventsUpdateStateEnum.Finished_MIR:
                    if (EventsUpdate.latestMirException == null) panel5.Hide();
                    label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
                    label1.Text = "Aktualizace insolvenčních řízení byla dokončena";
                    mainWindowDashboard1.SetMirNextUpdate("Dokončeno");
                    break;

                // DPH start: in quick-import mode the batch file name appears in the DPH window.
                // panel5 is hidden here as well if MIR had no exception, because MIR has ended by
                // the time DPH starts.
                case EventsUpdateStateEnum.Started_DPH:
                    if (EventsUpdate.CommonErrors.Count == 0)
                    {
                        panel25.Hide();
                    }
                    if (EventsUpdate.DPH_QuickImport)
                        mainWindowDPH1.QuickImportDPHStateText.Text =
                            string.Format("Dávková kontrola '{0}' byla zahájena.", QuickImportDphFileName);
                    if (EventsUpdate.latestMirException == null) panel5.Hide();
                    panel14.Show();
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Aktualizace byla zahájena";
                    mainWindowDashboard1.SetMdphNextUpdate("Probíhá");
                    // The unfinished-update fields are reset again so that LoadUnfinishedDphUpdate
                    // in the Stopped, Finished and Error DPH cases starts from empty values. The
                    // run button gets its default caption.
                    LastUpdateUnfinished = false;
                    mainWindowDPH1.StartNewUpdateEnable = false;
                    mainWindowDPH1.RunEventsUpdate.Value = "Spustit aktualizaci";
                    LastUpdateUnfinishedHASH = "";
                    LastUpdateUnfinishedExplicitRun = 0;
                    LastUpdateHASH = "";
                    break;

                case EventsUpdateStateEnum.Running_DPH:
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Probíhá aktualizace";
                    break;

                case EventsUpdateStateEnum.ImportingFromCentralToDPH:
                    label6.Text = "Import z globálního adresáře do modulu nespolehlivých plátců DPH";
                    label4.Text = "Probíhá automatický import";
                    break;

                case EventsUpdateStateEnum.ImportingFromCentralToDPHFinished:
                    label6.Text = "Import z globálního adresáře do modulu nespolehlivých plátců DPH";
                    label4.Text = EventsUpdate.StateText;
                    break;

                case EventsUpdateStateEnum.Modul1_DPH:
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Automatický import identifikátorů ze souboru";
                    break;

                case EventsUpdateStateEnum.Modul2_DPH:
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Automatický import identifikátorů z databáze";
                    break;

                case EventsUpdateStateEnum.Modul3_DPH:
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Automatický export do souboru/emailu";
                    break;

                case EventsUpdateStateEnum.Modul4_DPH:
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Automatický export do databáze";
                    break;

                case EventsUpdateStateEnum.Downloading_DPH:
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Probíhá stahování záznamů";
                    break;

                case EventsUpdateStateEnum.Writing_DPH:
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Probíhá stahování záznamů";
                    break;

                case EventsUpdateStateEnum.FindingDPHEvents_DPH:
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Hledám nové nespolehlivé plátce DPH";
                    break;

                // After a stopped DPH run, LoadUnfinishedDphUpdate re-evaluates the
                // unfinished-update state, which Started_DPH cleared.
                case EventsUpdateStateEnum.Stopped_DPH:
                    if (EventsUpdate.latestDphException == null) panel14.Hide();
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Aktualizace byla zastavena";
                    mainWindowDashboard1.SetMdphNextUpdate("Zastaveno");
                    LoadUnfinishedDphUpdate();
                    break;

                // In quick-import mode, the DPH window gets a completion message with the file
                // name, and its results control is made visible.
                case EventsUpdateStateEnum.Finished_DPH:
                    if (EventsUpdate.DPH_QuickImport)
                    {
                        mainWindowDPH1.QuickImportDPHStateText.Text =
                            string.Format("Dávková kontrola '{0}' byla dokončena.", QuickImportDphFileName);
                        mainWindowDPH1.IndividualImportShowResults.Visible = true;
                    }
                    if (EventsUpdate.latestDphException == null) panel14.Hide();
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Aktualizace nespolehlivých plátců DPH";
                    mainWindowDashboard1.SetMdphNextUpdate("Dokončeno");

                    LoadUnfinishedDphUpdate();
                    break;

                // Marks DPH on the dashboard as already done today, without touching panel14.
                case EventsUpdateStateEnum.MNP_TodayAlraedyFinished:
                    label6.Text = "Aktualizace Monitoringu nespolehlivých plátců DPH";
                    label4.Text = "Dnes již byla aktualizace nespolehlivých plátců DPH provedena.";
                    mainWindowDashboard1.SetMdphNextUpdate("Dnes již proběhlo");
                    break;

                // ZP start shows panel36. Like MIR and DPH, it keeps panel25 visible only when
                // common errors exist.
                case EventsUpdateStateEnum.Started_ZP:
                    if (EventsUpdate.CommonErrors.Count == 0)
                    {
                        panel25.Hide();
                    }
                    panel36.Show();
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Aktualizace byla zahájena";
                    mainWindowDashboard1.SetMzpNextUpdate("Probíhá");
                    break;

                case EventsUpdateStateEnum.ImportingFromCentralToZP:
                    label12.Text = "Import z globálního adresáře do modulu dlužníků DPH";
                    label10.Text = "Probíhá automatický import";
                    break;

                case EventsUpdateStateEnum.ImportingFromCentralToZPFinished:
                    label12.Text = "Import z globálního adresáře do modulu dlužníků ZP";
                    label10.Text = EventsUpdate.StateText;
                    break;

                case EventsUpdateStateEnum.Modul1_ZP:
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Automatický import identifikátorů ze souboru";
                    break;

                case EventsUpdateStateEnum.Modul2_ZP:
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Automatický import identifikátorů z databáze";
                    break;

                case EventsUpdateStateEnum.Modul3_ZP:
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Automatický export do souboru/emailu";
                    break;

                case EventsUpdateStateEnum.Modul4_ZP:
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Automatický export do databáze";
                    break;

                case EventsUpdateStateEnum.Running_ZP:
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Probíhá aktualizace";
                    break;

                case EventsUpdateStateEnum.DownloadingNewEvents_ZP:
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Probíhá stahování záznamů";
                    break;

                case EventsUpdateStateEnum.FindingNewEvents_ZP:
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Hledám nové dlužníky zdravotních pojišťoven";
                    break;

                case EventsUpdateStateEnum.Stopped_ZP:
                    if (EventsUpdate.latestZpException == null) panel36.Hide();
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Aktualizace byla zastavena";
                    mainWindowDashboard1.SetMzpNextUpdate("Zastaveno");
                    break;

                case EventsUpdateStateEnum.Finished_ZP:
                    if (EventsUpdate.latestZpException == null) panel36.Hide();
                    label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
                    label10.Text = "Aktualizace insolvenčních řízení byla dokončena";
                    mainWindowDashboard1.SetMzpNextUpdate("Dokončeno");
                    break;


                // At the end of the run, each module panel is collapsed unless that module stored
                // an exception. Failed modules remain visible in orange.
                case EventsUpdateStateEnum.Finished:
                    if (EventsUpdate.latestMirException == null) panel5.Hide();
                    if (EventsUpdate.latestDphException == null) panel14.Hide();
                    if (EventsUpdate.latestZpException == null) panel36.Hide();
                    break;

                // With a stored exception, label1 shows its message and the MIR detail link
                // becomes visible. Without one, a general error text is shown. In both cases the
                // dashboard marks MIR as failed.
                case EventsUpdateStateEnum.ErrorMIR:
                    if (EventsUpdate.latestMirException != null)
                    {
                        // The format string has only the {0} placeholder, so the label shows just
                        // the exception message.
                        label1.Text = string.Format("{0}",
                            EventsUpdate.latestMirException.Message,
                            EventsUpdate.latestMirException.GetType().ToString());
                        linkLabel1.Visible = true;
                    }
                    else
                    {
                        label1.Text = "Obecná chyba aktualizace";
                    }
                    mainWindowDashboard1.SetMirNextUpdate("Chyba");
                    break;

                // The DPH error text follows the same pattern as MIR, using label4 and linkLabel2.
                // LoadUnfinishedDphUpdate is called both before and after the dashboard is marked
                // as failed.
                case EventsUpdateStateEnum.ErrorDPH:
                    if (EventsUpdate.latestDphException != null)
                    {
                        label4.Text = string.Format("{0}",
                            EventsUpdate.latestDphException.Message,
                            EventsUpdate.latestDphException.GetType().ToString());
                        linkLabel2.Visible = true;
                    }
                    else
                    {
                        label4.Text = "Obecná chyba aktualizace";
                    }
                    LoadUnfinishedDphUpdate();
                    mainWindowDashboard1.SetMdphNextUpdate("Chyba");

                    LoadUnfinishedDphUpdate();
                    break;

                // The ZP error text follows the same pattern, using label10 and linkLabel4.
                case EventsUpdateStateEnum.ErrorZP:
                    if (EventsUpdate.latestZpException != null)
                    {
                        label10.Text = string.Format("{0}",
                            EventsUpdate.latestZpException.Message,
                            EventsUpdate.latestZpException.GetType().ToString());
                        linkLabel4.Visible = true;
                    }
                    else
                    {
                        label10.Text = "Obecná chyba aktualizace";
                    }
                    mainWindowDashboard1.SetMzpNextUpdate("Chyba");
                    break;

                // With exactly one common error, its message is shown together with a hint to use
                // the detail link. With two or more, a summary text is shown, and the link appears
                // in both cases. With zero, only the general error text is shown and no link.
                case EventsUpdateStateEnum.ErrorCommon:
                    if (EventsUpdate.CommonErrors.Count == 1)
                    {
                        label7.Text = EventsUpdate.CommonErrors[0].Exception.Message +
                                      "\nVíce informací zobrazíte kliknutím na odkaz 'Zobrazit detailní zprávu o chybě' (viz níže).";
                        linkLabel3.Visible = true;
                    }
                    else if (EventsUpdate.CommonErrors.Count > 1)
                    {
                        label7.Text =
                            "V aktualizace se vyskytly chyby. Více informací zobrazíte kliknutím na odkaz 'Zobrazit detailní zprávu o chybě' (viz níže).";
                        linkLabel3.Visible = true;
                    }
                    else
                    {
                        label7.Text = "Obecná chyba aktualizace";
                    }
                    break;
            }
        }

        /// <summary>
        /// Progress callback raised by the update, possibly from another thread. It forwards the
        /// value to the form's thread with the blocking Control.Invoke, using del2.
        /// </summary>
        private void EventsUpdatePercentChanged(double e)
        {
            // Invoke needs a window handle, so progress reported before the handle exists is
            // dropped instead of being forwarded.
            if (this.IsHandleCreated)
            {
                this.Invoke(del2, e);
            }
        }

        /// <summary>
        /// Writes the forwarded percentage into the label of the module that is running.
        /// </summary>
        private void EventsUpdatePercentChangedFce(double e)
        {
            // Any value of -1 or below clears both progress labels. Zero and above are displayed.
            if (e > -1)
            {
                // MIR is checked first, so if both flags are set, the MIR label wins. While only
                // ZP runs, no progress is shown.
                if (EventsUpdate.IsMirRunning)
                {
                    // The 0.00 format gives two decimals; for example, 42.5 is shown as "42.50%".
                    // Update() repaints the label right away, without waiting for the message
                    // loop.
                    label2.Text = String.Format("Dokončeno: {0:0.00}%", e);
                    label2.Update();
                }
                else if (EventsUpdate.IsDphRunning)
                {
                    label5.Text = String.Format("Dokončeno: {0:0.00}%", e);
                    label5.Update();

                    // In quick-import mode, the percentage is also written next to the batch file
                    // name in the DPH window.
                    if (EventsUpdate.DPH_QuickImport)
                        mainWindowDPH1.QuickImportDPHStateText.Text =
                            string.Format("Dávková kontrola '{0}', dokončeno: {1:0.00}%.",
                                QuickImportDphFileName, e);
                }
            }
            else
            {
                // Both labels are blanked, regardless of which module is running.
                label2.Text = "";
                label5.Text = "";
            }
        }

        /// <summary>
        /// Counts the rows of the Vysledky table through MonitoringMdbClient.ExecuteScalar. The
        /// result is held in the local r.
        /// </summary>
        private void CountFoundEvents()
        {
            DatabaseResult r = MonitoringMdbClient.ExecuteScalar("SELECT COUNT(*) FROM Vysledky", MonitoringDatabase.Vysledky);
        }
    }
}
