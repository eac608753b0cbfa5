/*
 * Menu, button, drag-and-drop and update-notification handlers for the main results window,
 * covering three monitoring modules (IR, DPH, ZP). The trial-activation buttons set the shared
 * activateModuleTrial field and then call ACTIVATE_TRIAL_Click. That method posts an activation
 * request to the web service, and a successful reply goes to AccountInformation.verifyKey.
 * Dropping one file on the DPH view opens a quick-import dialog and starts a DPH events update
 * with the hash and settings the dialog returns. Modal dialogs that could clash with periodic work
 * stop timer1 and timer2 first and restart them afterwards.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Common;
using Communication;
using log4net.Layout;
using Monitoring.SoftwareUpdate;
using Monitoring.WinForms;

namespace Monitoring
{
    public partial class ResultWindows : Form
    {
        #region Events

        /// <summary>
        /// Runs a trial activation for the module named in activateModuleTrial, which the
        /// MIR/MDPH/MZP trial buttons set just before calling this method. The field is cleared
        /// after it is read, so each button press is used once.
        /// </summary>
        private void ACTIVATE_TRIAL_Click(object sender, EventArgs e)
        {
            bool ActivateTrial = false;
            // DASHBOARD is only a starting value; every branch below overwrites it before it is
            // used.
            Module.ModuleType TrialModuleType = Module.ModuleType.DASHBOARD;

            // A requested module that is already licensed falls through to the else branch. In
            // that case the current module is used instead.
            if (activateModuleTrial.Equals("IR") && !Licences.MirLicence)
            {
                ActivateTrial = true;
                TrialModuleType = Module.ModuleType.IR;
            }
            else if (activateModuleTrial.Equals("DPH") && !Licences.MDPHLicence)
            {
                ActivateTrial = true;
                TrialModuleType = Module.ModuleType.DPH;
            }
            else if (activateModuleTrial.Equals("ZP") && !Licences.MZPLicence)
            {
                ActivateTrial = true;
                TrialModuleType = Module.ModuleType.ZP;
            }
            else
            {
                // ActivateTrial stays false here, but the check below can still turn it on.
                TrialModuleType = Module.CurrentModule;
            }

            activateModuleTrial = "";

            // If the chosen module is IR, DPH or ZP, activation goes ahead whether it came from a
            // request or from the current module. Only a dashboard-type module skips the request.
            // The sender must then be a MonitoringButton, because the cast would fail for any
            // other control.
            if(TrialModuleType == Module.ModuleType.IR || TrialModuleType == Module.ModuleType.DPH || TrialModuleType == Module.ModuleType.ZP)
            {
                ((Framework.Controls.MonitoringButton)sender).Proccessing = true;
                ActivateTrial = true;
            }

            #region General activation
            // The request sends the short module name and the motherboard-based computer ID as
            // form fields. The reply is wrapped in an XmlWebServiceMessage whose State selects one
            // of the branches below.
            if (ActivateTrial)
            {
                XmlWebServiceMessage xmldoc = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "/Activate.asmx/ActivateTrial", ("ModuleName=" + Module.GetCurrentModuleNameShort(TrialModuleType) + "&ID=" + Hardware.MotherBoard.ComputerIdentification), false));

                if (xmldoc.State == XmlWebServiceMessage.StateEnum.Success)
                {
                    // The success message must contain at least two ';'-separated fields. The
                    // first field loses its first 6 characters and the second loses its first 15,
                    // leaving the key that goes to verifyKey.
                    string[] datapacket = xmldoc.Message.Split(';');
                    string subject_ico = datapacket[0].Substring(6);
                    string EncryptedReceivedKey = datapacket[1].Substring(15);
                    // verifyKey receives this form as the owner, so any dialogs it shows stay
                    // modal to the main window.
                    WinForms.AccountInformation.verifyKey(EncryptedReceivedKey,this);
                }

                else if(xmldoc.State == XmlWebServiceMessage.StateEnum.Error)
                {
                    // These two comparisons are made on the message object itself, not on its
                    // Message text.
                    if (xmldoc.Equals("CannotIdentifyComputer"))
                    {
                        MessageBox.Show(this, $"Nelze identifikovat Váš počítač. Pro aktivaci zkušební verze prosím kontaktujte společnost syleLin.", $"Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (xmldoc.Equals("NotMOP"))
                    {
                        MessageBox.Show(this, $"Nelze aktivovat modul {Module.GetCurrentModuleName(TrialModuleType)}. Při aktivaci modulu nastala chyba. Kontaktujte prosím společnost syleLin.", $"Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        string Message = "";
                        string[] split = xmldoc.Message.Split(';');

                        // The error code is the first ';'-separated field with its first 6
                        // characters dropped, the same layout as a success reply.
                        string ERR = split[0].Substring(6);

                        // Only AlreadyActivatedTrial has a text. Any other code shows the warning
                        // box with Message still empty.
                        switch (ERR)
                        {
                            case "AlreadyActivatedTrial":
                                Message = "Zkušební verze aplikace již byla pod Vaším účtem aktivána. Pro novou aktivaci prosím kontaktujte společnost syleLin.";
                                break;
                        }

                        MessageBox.Show(this, Message, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                else
                {
                    // This branch covers any state other than Success or Error.
                    MessageBox.Show(this, $"Nelze aktivovat modul {Module.GetCurrentModuleName(TrialModuleType)}. Při aktivaci modulu nastala chyba. Kontaktujte prosím společnost syleLin.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            #endregion

            // Resets the busy state on the same condition that set it, so the button never stays
            // stuck in processing.
            if(TrialModuleType == Module.ModuleType.IR || TrialModuleType == Module.ModuleType.DPH || TrialModuleType == Module.ModuleType.ZP)
            {
                ((Framework.Controls.MonitoringButton)sender).Proccessing = false;
            }
        }

        /// <summary>
        /// Opens the account window modally. Licence keys are entered there, and the window is
        /// disposed only when collected.
        /// </summary>
        private void ACTIVATE_LICENCE_Click(object sender, EventArgs e)
        {
            WinForms.AccountInformation accountInformation = new WinForms.AccountInformation();
            accountInformation.ShowDialog(this);
        }

        /// <summary>
        /// Blocks the mini dashboards during activation and sets the module code before the shared
        /// handler reads it. The boards are redrawn afterwards so they reflect any licence change.
        /// The DPH and ZP variants below follow the same order.
        /// </summary>
        private void MIR_ACTIVATE_TRIAL_Click(object sender, EventArgs e)
        {
            mainWindowDashboard1.blockMiniDashboards = true;
            activateModuleTrial = "IR";
            ACTIVATE_TRIAL_Click(sender, e);
            mainWindowDashboard1.drawBoards(true);
        }

        private void MDPH_ACTIVATE_TRIAL_Click(object sender, EventArgs e)
        {
            mainWindowDashboard1.blockMiniDashboards = true;
            activateModuleTrial = "DPH";
            ACTIVATE_TRIAL_Click(sender, e);
            mainWindowDashboard1.drawBoards(true);
        }

        private void MZP_ACTIVATE_TRIAL_Click(object sender, EventArgs e)
        {
            mainWindowDashboard1.blockMiniDashboards = true;
            activateModuleTrial = "ZP";
            ACTIVATE_TRIAL_Click(sender, e);
            mainWindowDashboard1.drawBoards(true);
        }

        /// <summary>
        /// Tells the user where to enter the key, then opens the account window. The DPH and ZP
        /// variants show the same text.
        /// </summary>
        private void MIR_ACTIVATE_LICENCE_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, "Licenci aktivujete zadáním aktivačního klíče v okně 'Údaje o účtu'. Okno 'Údaje o účtu bude nyní otevřeno'.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
            ACTIVATE_LICENCE_Click(sender, e);
        }

        private void MDPH_ACTIVATE_LICENCE_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, "Licenci aktivujete zadáním aktivačního klíče v okně 'Údaje o účtu'. Okno 'Údaje o účtu bude nyní otevřeno'.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
            ACTIVATE_LICENCE_Click(sender, e);
        }

        private void MZP_ACTIVATE_LICENCE_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, "Licenci aktivujete zadáním aktivačního klíče v okně 'Údaje o účtu'. Okno 'Údaje o účtu bude nyní otevřeno'.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
            ACTIVATE_LICENCE_Click(sender, e);
        }

        /// <summary>
        /// Unblocks and redraws the dashboards, and only then switches the current module to IR.
        /// The DPH and ZP variants keep the same order.
        /// </summary>
        private void MIR_DETAIL_Click(object sender, EventArgs e)
        {
            mainWindowDashboard1.blockMiniDashboards = false;
            mainWindowDashboard1.drawBoards(true);
            Module.CurrentModule = Module.ModuleType.IR;
        }

        private void MDPH_DETAIL_Click(object sender, EventArgs e)
        {
            mainWindowDashboard1.blockMiniDashboards = false;
            mainWindowDashboard1.drawBoards(true);
            Module.CurrentModule = Module.ModuleType.DPH;
        }

        private void MZP_DETAIL_Click(object sender, EventArgs e)
        {
            mainWindowDashboard1.blockMiniDashboards = false;
            mainWindowDashboard1.drawBoards(true);
            Module.CurrentModule = Module.ModuleType.ZP;
        }

        private void globalAddressBook_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs a full-text search only on Return. The text box and the found-events form are those
        /// of the current module, and a dashboard module does nothing.
        /// </summary>
        private void FullText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (Module.CurrentModule == Module.ModuleType.IR)
                {
                    // Steps run in order: set the query, show the form without its extra behaviour
                    // (false), then reload results.
                    FoundEventsForm.ActivateFullText(mainWindowMIR1.FullText.Text);
                    ShowFoundEvents(false);
                    FoundEventsForm.ReloadFullText();
                }
                else if (Module.CurrentModule == Module.ModuleType.DPH)
                {
                    FoundEventsFormDPH.ActivateFullText(mainWindowDPH1.FullText.Text);
                    // The DPH form takes two extra arguments; here they are an empty string and
                    // -1.
                    ShowFoundEventsDPH(false, "", -1);
                    FoundEventsFormDPH.ReloadFullText();
                }
                else if (Module.CurrentModule == Module.ModuleType.ZP)
                {
                    FoundEventsFormZP.ActivateFullText(mainWindowZP1.FullText.Text);
                    ShowFoundEventsZP(false);
                    FoundEventsFormZP.ReloadFullText();
                }
            }
        }

        private void laděníKomunikaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CommunicationDebuggerWindow.Activate();
        }

        /// <summary>
        /// Both timers stay stopped while the modal export dialog is open, so periodic work cannot
        /// run while settings are changing. They restart only after the dialog returns normally.
        /// </summary>
        private void nastaveníExportuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            timer2.Stop();
            timer1.Stop();

            ExportSettings exportSettings = new ExportSettings();
            exportSettings.ShowDialog(this);

            timer1.Start();
            timer2.Start();
        }

        private void otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the folder with the shell's default handler.
            Process.Start(Files.ExecutionDirectory);
        }

        private void subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImportOfSubjects.RepairSubjects.Run();
        }
        #endregion

        #region SA Events

        /// <summary>
        /// Passes the new-version notice to Del1 through Invoke, which runs it on the form's UI
        /// thread. Invoke needs a live handle, hence the check. Anything thrown, including a form
        /// closing between the check and the call, is logged and not rethrown.
        /// </summary>
        private void SUpdate_NewVersionAvailable(string e)
        {
            try
            {
                if (this.IsHandleCreated && !this.IsDisposed)
                {
                    this.Invoke(Del1, e);
                }
            }
            catch (Exception ex)
            {
                Program.Logger.Error("ApplicationError", ex);
            }
        }
        #endregion

        #region Application Events

        /// <summary>
        /// Only reveals the download menu item; the version string is not used.
        /// </summary>
        private void NewVersionStateChangedInvoked(string e)
        {
            stáhnoutNovouVerziSoftware.Visible = true;
        }

        /// <summary>
        /// Reads the newest DPH update-log row still marked unfinished and sets the resume state
        /// from it. On a query error the fields keep their old values and only a log entry is
        /// written.
        /// </summary>
        private void LoadUnfinishedDphUpdate()
        {
            DatabaseResult RESULT = DBMonitoring.EventsUpdateLog.Execute("SELECT TOP 1 ID, DATUM, EVENTSUPDATEHASH, TYP, FINISHED, HASH FROM EventsUpdateLogDPH WHERE FINISHED = 0 ORDER BY ID DESC");
            if (RESULT.State == DatabaseResult.StateEnum.Error)
            {
                Program.Logger.Error("Nepodařilo se načíst informace o poslední aktualizaci", RESULT.Exception);
            }
            else
            {
                DataTable TABLE = (System.Data.DataTable)RESULT.Result;

                // The FINISHED test repeats the SQL filter. A NULL or nonzero value counts as no
                // unfinished update.
                if ((TABLE.Rows.Count > 0) && ((TABLE.Rows[0]["FINISHED"] != DBNull.Value) && (Convert.ToInt32(TABLE.Rows[0]["FINISHED"]) == 0)))
                {
                    LastUpdateUnfinished = true;
                    mainWindowDPH1.StartNewUpdateEnable = true;
                    mainWindowDPH1.RunEventsUpdate.Value = "Dokončit předchozí aktualizaci";
                    // The stored hash gets a FINISH_ prefix, for example EVENTSUPDATEHASH abc
                    // becomes FINISH_abc. This marks a run that resumes an earlier update.
                    LastUpdateUnfinishedHASH = "FINISH_" + TABLE.Rows[0]["EVENTSUPDATEHASH"].ToString();
                    LastUpdateUnfinishedExplicitRun = Convert.ToInt32(TABLE.Rows[0]["TYP"]);
                    LastUpdateHASH = TABLE.Rows[0]["HASH"].ToString();
                }
                else
                {
                    // With no unfinished row, every resume field is reset so a later run starts
                    // fresh.
                    LastUpdateUnfinished = false;
                    mainWindowDPH1.StartNewUpdateEnable = false;
                    mainWindowDPH1.RunEventsUpdate.Value = "Spustit aktualizaci";
                    LastUpdateUnfinishedHASH = "";
                    LastUpdateHASH = "";
                    LastUpdateUnfinishedExplicitRun = 0;
                }
            }
        }
        #endregion

        #region Drag&Drop Events

        /// <summary>
        /// Quick DPH import runs only when enabled in settings, and only for exactly one dropped
        /// file with an allowed extension. The extension is lowercased before lookup, so a name
        /// ending in .ABC is checked as .abc.
        /// </summary>
        private void mainWindowDPH1_DragDrop(object sender, DragEventArgs e)
        {
            if (!AppSettings.QuickImportDphEnabled) return;

            e.Effect = DragDropEffects.None;

            if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;

            string[] DroppedFiles = (string[])e.Data.GetData(DataFormats.FileDrop, false);

            if (DroppedFiles.Length.Equals(1))
            {
                string FilePath = DroppedFiles[0];

                if (AllowedDropExtensions.Contains(Path.GetExtension(FilePath).ToLower()))
                {
                    // dropped makes DragEnter and DragOver refuse further drops while the dialog
                    // is open. The timers are paused for the same span.
                    dropped = true;
                    timer2.Stop();
                    timer1.Stop();
                    WinForms.QuickImportDPH QID = new WinForms.QuickImportDPH(FilePath);

                    // A cancelled dialog leaves the stored import fields and the update state
                    // unchanged.
                    if (QID.ShowDialog(this) == DialogResult.OK)
                    {
                        mainWindowDPH1.IndividualImportShowResults.Hide();
                        QuickImportDphFileName = QID.FN_NAME;
                        QuickImportDphHASH = QID.Hash;
                        QuickImportDphGroupID = QID.GroupID;
                        // The dialog's checkbox picks DPH run mode 6; otherwise mode 5 is used.
                        // The hash must be set before RunEventsUpdate is called, because that run
                        // uses it.
                        EventsUpdate.RunDphModule = QID.CHECK_ADIS_HTML.Checked ? 6 : 5;
                        EventsUpdate.RunHASH = QID.Hash;
                        EventsUpdate.RunEventsUpdate(Module.ModuleType.DPH, true);
                        mainWindowDPH1.QuickImportDPHState.Visible = true;
                    }
                    // The timers restart and dropped is cleared whether the dialog was confirmed
                    // or cancelled.
                    timer1.Start();
                    timer2.Start();
                    dropped = false;
                }
            }
        }

        /// <summary>
        /// Sets the drop cursor with the same tests as the drop handler, which are one file and an
        /// allowed lowercased extension. Any other drag is shown as not droppable.
        /// </summary>
        private void mainWindowDPH1_DragEnter(object sender, DragEventArgs e)
        {
            if (!AppSettings.QuickImportDphEnabled) return;

            if (dropped) e.Effect = DragDropEffects.None;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] DroppedFiles = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                if (DroppedFiles.Length.Equals(1))
                {
                    string FilePath = DroppedFiles[0];

                    if (AllowedDropExtensions.Contains(Path.GetExtension(FilePath).ToLower()))
                    {
                        e.Effect = DragDropEffects.Move;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Repeats the DragEnter tests on every move. Keep both handlers in step with
        /// mainWindowDPH1_DragDrop so the cursor matches what a drop will actually do.
        /// </summary>
        private void mainWindowDPH1_DragOver(object sender, DragEventArgs e)
        {
            if (!AppSettings.QuickImportDphEnabled) return;

            if (dropped) e.Effect = DragDropEffects.None;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] DroppedFiles = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                if (DroppedFiles.Length.Equals(1))
                {
                    string FilePath = DroppedFiles[0];

                    if (AllowedDropExtensions.Contains(Path.GetExtension(FilePath).ToLower()))
                    {
                        e.Effect = DragDropEffects.Move;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void mainWindowDPH1_DragLeave(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Opens the download page in the default browser and then quits the application. Any
        /// unsaved state is not handled here.
        /// </summary>
        private void stáhnoutNovouVerziSoftware_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.partner-watch.example/produkty-a-sluzby/stahnout-software/");
            Application.Exit();
        }

        #region Notes

        private void nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the notes settings for the IR module. On OK, appRestartDel runs with a description
        /// of the note setup and an empty second argument. The DPH and ZP items below do the same
        /// for their modules.
        /// </summary>
        private void monitoringInsolvenčníhoRejstříkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WinForms.MonitoredSubjectsForms.MonitoringNotes window = new WinForms.MonitoredSubjectsForms.MonitoringNotes(Module.ModuleType.IR);
            if (window.ShowDialog(this) == DialogResult.OK)
            {
                // Invoke is called from the UI thread here, so the delegate runs synchronously
                // before the handler returns.
                this.Invoke(appRestartDel, "Vytvoření a kontrola poznámek v databázi monitorovaných subjektů.", "");
            }
        }

        private void monitoringNespolehlivýchPlátcůDPHToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WinForms.MonitoredSubjectsForms.MonitoringNotes window = new WinForms.MonitoredSubjectsForms.MonitoringNotes(Module.ModuleType.DPH);
            if (window.ShowDialog(this) == DialogResult.OK)
            {
                this.Invoke(appRestartDel, "Vytvoření a kontrola poznámek v databázi monitorovaných subjektů.", "");
            }
        }

        private void monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WinForms.MonitoredSubjectsForms.MonitoringNotes window = new WinForms.MonitoredSubjectsForms.MonitoringNotes(Module.ModuleType.ZP);
            if (window.ShowDialog(this) == DialogResult.OK)
            {
                this.Invoke(appRestartDel, "Vytvoření a kontrola poznámek v databázi monitorovaných subjektů.", "");
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer-created components when called from Dispose(), then lets the Form
        /// base class release the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
