using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Communication;

namespace Monitoring
{
    /// <summary>
    /// The handlers that the designer code and the events of the main window name: tab switching,
    /// module panels, licence changes, the error links of the status panels, menus and tray.
    /// </summary>
    public partial class ResultWindows
    {
        #region tabs and module panels

        private void tabView1_TabChanged(string TabName, WinForms.MonitoringTabView.TabViewChangedEventArgs e)
        {
            Module.CurrentModule = (Module.ModuleType)Enum.Parse(typeof(Module.ModuleType), TabName);
        }

        /// <summary>
        /// Shows the module's panel in place of the others; run also reloads its top-100 grid.
        /// </summary>
        private void handleMIRTab(bool run = false) => ShowModulePanel(panel2, run ? ReloadTop5NewEvents : (Action)null);

        private void handleMPHTab(bool run = false) => ShowModulePanel(panel6, run ? ReloadTop5NewEventsDPH : (Action)null);

        private void handleMZPTab(bool run = false) => ShowModulePanel(panel35, run ? ReloadTopNewEventsZP : (Action)null);

        private void ShowModulePanel(Panel panel, Action reload)
        {
            panel.Location = new Point(0, 0);
            panel.Show();
            panel.BringToFront();
            reload?.Invoke();
        }

        /// <summary>
        /// The menu follows the current module: the results and subjects of a module are offered on
        /// its tab, the global address book on the dashboard, the batch-check history on the DPH tab.
        /// </summary>
        private void drawModuleSettingsPanel()
        {
            bool dashboard = Module.CurrentModule == Module.ModuleType.DASHBOARD;
            nalezenéVýsledkyToolStripMenuItem.Visible = !dashboard;
            monitorovanéSubjektyToolStripMenuItem.Visible = !dashboard;
            globalAddressBook.Visible = dashboard;
            toolStripMenuItem1.Visible = Module.CurrentModule == Module.ModuleType.DPH;
        }

        #endregion

        #region licences

        private void Licences_MirLicenceChanged(bool MirLicence, DateTime MirLicenceUntil, int MirMaximumIdentifiers) => OnUiThread(ReloadMirLicence);

        private void Licences_MDPHLicenceChanged(bool MDPHLicence, DateTime MDPHLicenceUntil, int MDPHMaximumIdentifiers) => OnUiThread(ReloadMDPHLicence);

        private void Licences_MZPLicenceChanged(bool MZPLicence, DateTime MZPLicenceUntil, int MZPMaximumIdentifiers) => OnUiThread(ReloadZPLicence);

        private void OnUiThread(Action action)
        {
            if (InvokeRequired) Invoke(action);
            else action();
        }

        private void ReloadMirLicence() => ReloadLicence(mainWindowMIR1, Licences.MirLicence, Licences.MirLicenceUntil);

        private void ReloadMDPHLicence() => ReloadLicence(mainWindowDPH1, Licences.MDPHLicence, Licences.MDPHLicenceUntil);

        private void ReloadZPLicence() => ReloadLicence(mainWindowZP1, Licences.MZPLicence, Licences.MZPLicenceUntil);

        /// <summary>
        /// The module's panel says when its licence is missing or ended, and the dashboard redraws
        /// its boards; the update itself stops at its own licence check.
        /// </summary>
        private void ReloadLicence(WinForms.MainWindowModule view, bool licence, DateTime until)
        {
            if (!licence) view.label3.Text = "Licence modulu nebyla aktivována nebo jí skončila platnost.";
            toolTip1.SetToolTip(view.label3, licence ? "Licence platí do " + until.ToShortDateString() : "");
            mainWindowDashboard1.drawBoards(true);
        }

        #endregion

        #region events update

        private void EventsUpdate_UpdateAdisNeeded()
        {
            if (IsHandleCreated) Invoke(del3);
        }

        private void EventsUpdate_ApplicationRestartNeeded(string Reason, string RestartParams)
        {
            if (IsHandleCreated) Invoke(appRestartDel, Reason, RestartParams);
        }

        /// <summary>
        /// The restart for the new ADIS module waits for the user: clicking the balloon starts it
        /// (notifyIcon1_BalloonTipClicked).
        /// </summary>
        private void EventsUpdate_UpdateAdisNeededFce()
        {
            ADIS_CHANGE = true;
            notifyIcon1.ShowBalloonTip(60000, "Monitoring obchodních partnerů", "Je k dispozici nový ADIS modul. Klikněte zde pro restart aplikace.", ToolTipIcon.Warning);
        }

        private void EventsUpdate_ApplicationRestartNeededFce(string Reason, string RestartParams)
        {
            RESTART_NEEDED = true;
            RESTART_REASON = Reason;
            RESTART_PARAMS = RestartParams;
            notifyIcon1.ShowBalloonTip(60000, "Monitoring obchodních partnerů", "Aplikace vyžaduje restart: " + Reason + "\nKlikněte zde pro restart aplikace.", ToolTipIcon.Warning);
        }

        /// <summary>
        /// Until the balloon is clicked or the results are opened, the news is repeated every minute.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            CheckNewEventsCount();
        }

        #endregion

        #region status panels (error details and closing)

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => ShowError(EventsUpdate.latestMirException);

        private void linkLabel2_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e) => ShowError(EventsUpdate.latestDphException);

        private void linkLabel4_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => ShowError(EventsUpdate.latestZpException);

        private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string text = "";
            foreach (CommonErrorInfo error in EventsUpdate.CommonErrors)
                text += error.Name + ": " + error.Exception.Message + "\n" + error.Exception.StackTrace + "\n\n";
            MessageBox.Show(this, text, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void ShowError(Exception ex)
        {
            if (ex != null) MessageBox.Show(this, ex.Message + "\n\n" + ex.GetType() + "\n" + ex.StackTrace, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The icon of a status panel closes the panel and forgets its error.
        /// </summary>
        private void pictureBox4_Click(object sender, EventArgs e)
        {
            EventsUpdate.latestMirException = null;
            panel5.Hide();
        }

        private void pictureBox3_Click(object sender, EventArgs e)
        {
            EventsUpdate.latestDphException = null;
            panel14.Hide();
        }

        private void pictureBox11_Click(object sender, EventArgs e)
        {
            EventsUpdate.latestZpException = null;
            panel36.Hide();
        }

        private void pictureBox9_Click(object sender, EventArgs e)
        {
            EventsUpdate.CommonErrors.Clear();
            panel25.Hide();
        }

        #endregion

        #region grids

        /// <summary>Enter on the results link opens the results, as a click does.</summary>
        private void linkLabel1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) ShowFoundEvents_Click(sender, e);
        }

        /// <summary>Enter on a grid row opens its detail, as a double click does.</summary>
        private void mdbDataView1_KeyUp(object sender, KeyEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            if (e.KeyCode == Keys.Enter && grid.CurrentCell != null)
                mdbDataView1_CellDoubleClick(sender, new DataGridViewCellEventArgs(grid.CurrentCell.ColumnIndex, grid.CurrentCell.RowIndex));
        }

        /// <summary>Keeps Enter from moving the grid to the next row before KeyUp opens the current one.</summary>
        private void mdbDataView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) e.SuppressKeyPress = true;
        }

        /// <summary>
        /// A record that starts insolvency proceedings (TYP in insolvencyStart) is shown in bold,
        /// a proceeding in bankruptcy (UPADEK) in red.
        /// </summary>
        private void mir_mdbDataView1_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            DataGridViewRow row = mainWindowMIR1.mdbDataView1.Rows[e.RowIndex];
            if (row.Cells.Count < 7) return;
            if (insolvencyStart.Contains(Convert.ToString(row.Cells[6].Value)))
                row.DefaultCellStyle.Font = new Font(mainWindowMIR1.mdbDataView1.Font, FontStyle.Bold);
            object upadek = row.Cells[5].Value;
            if (upadek != null && upadek != DBNull.Value && Convert.ToBoolean(upadek))
                row.DefaultCellStyle.ForeColor = Color.Red;
        }

        #endregion

        #region window and tray

        /// <summary>
        /// A minimised window leaves the taskbar and stays in the tray; the state it had before is
        /// restored from the tray.
        /// </summary>
        private void ResultWindows_ClientSizeChanged(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized) Hide();
            else OldWindowState = WindowState;
        }

        private void ResultWindows_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible) mopMainTabView1.tabView1.SetActiveTab((int)Module.CurrentModule);
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            NotifyIconClick = true;
            Show();
            WindowState = OldWindowState;
            Activate();
        }

        /// <summary>The opened top menu is drawn light on the menu's dark highlight, and dark again when closed.</summary>
        private void nalezenéVýsledkyToolStripMenuItem_DropDownOpening(object sender, EventArgs e) => ((ToolStripItem)sender).ForeColor = Color.White;

        private void nalezenéVýsledkyToolStripMenuItem_DropDownClosed(object sender, EventArgs e) => ((ToolStripItem)sender).ForeColor = Color.Black;

        private void monitorovanéSubjektyToolStripMenuItem_DropDownOpening(object sender, EventArgs e) => ((ToolStripItem)sender).ForeColor = Color.White;

        private void monitorovanéSubjektyToolStripMenuItem_DropDownClosed(object sender, EventArgs e) => ((ToolStripItem)sender).ForeColor = Color.Black;

        private void nastaveníToolStripMenuItem_DropDownOpening(object sender, EventArgs e) => ((ToolStripItem)sender).ForeColor = Color.White;

        private void nastaveníToolStripMenuItem_DropDownClosed(object sender, EventArgs e) => ((ToolStripItem)sender).ForeColor = Color.Black;

        private void oProgramuToolStripMenuItem_DropDownOpening(object sender, EventArgs e) => ((ToolStripItem)sender).ForeColor = Color.White;

        private void oProgramuToolStripMenuItem_DropDownClosed(object sender, EventArgs e) => ((ToolStripItem)sender).ForeColor = Color.Black;

        #endregion

        #region menus

        private void otevřítLogSoftwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(Path.Combine(ApplicationFolders.CommonApplicationData.Log, "AppLog.txt"));
        }

        private void otestovatSpojeníSeServeremSyleLinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ServerResponse response = Internet.CheckConnection(null);
            if (response.IsServerAvailable)
                MessageBox.Show(this, "Připojení k serveru je v pořádku.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(this, "Nepodařilo se připojit k serveru.\n" + response.StatusDescription, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Deletes the monitored subjects and the results of the current module, after a question.
        /// </summary>
        private void smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Module.CurrentModule == Module.ModuleType.DASHBOARD || EventsUpdate.IsRunning) return;
            if (MessageBox.Show(this, "Opravdu chcete smazat všechny identifikátory a všechny výsledky modulu " + Module.CurrentModuleName + "?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("DELETE FROM SledovaneSubjekty");
                DBMonitoring.Vysledky.ExecuteNonQuery("DELETE FROM Vysledky");
                ReloadTop5NewEvents();
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("DELETE FROM SledovaneSubjektyDPH");
                DBMonitoring.VysledkyDPH.ExecuteNonQuery("DELETE FROM SubjektyDPH");
                ReloadTop5NewEventsDPH();
            }
            else
            {
                DBMonitoring.SledovaneSubjektyZP.ExecuteNonQuery("DELETE FROM SledovaneSubjektyZP");
                DBMonitoring.VysledkyZP.ExecuteNonQuery("DELETE FROM VysledkyZP");
                ReloadTopNewEventsZP();
            }
        }

        /// <summary>The remote-help program is looked for beside Monitoring.exe.</summary>
        private void spustitVzdálenouPomocTeamViewerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = Path.Combine(Files.ExecutionDirectory, "TeamViewerQS.exe");
            if (File.Exists(path)) Process.Start(path);
            else MessageBox.Show(this, "Program pro vzdálenou pomoc nebyl nalezen.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void nastaveníMonitorovanýchSubjektůToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (WinForms.MonitoredSubjectsSettings frm = new WinForms.MonitoredSubjectsSettings()) frm.ShowDialog(this);
        }

        private void nastaveníAktualizaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (WinForms.ActualizationSettings frm = new WinForms.ActualizationSettings()) frm.ShowDialog(this);
        }

        private void modulyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (WinForms.ModuleSettings frm = new WinForms.ModuleSettings()) frm.ShowDialog(this);
        }

        private void nápovědatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example/napoveda");
        }

        #endregion
    }
}
