/*
 * Drives the main window's module menus, results windows and background update scheduling for
 * three modules (IR, DPH, ZP), chosen through Module.CurrentModule and gated by Licences. timer1
 * decides when an automatic update is due, while timer2 ticks a countdown into each module's
 * labels and calls StartUpdate once the stored next-update time has passed. Events raised on other
 * threads (update log dates, hash errors, new versions, unread messages) reach the UI through
 * Invoke on stored delegates, then update labels or open dialogs. Modal dialogs that change
 * settings or import data are wrapped in timer stops and restarts so no automatic update starts
 * while they are open. Update runs go through the static EventsUpdate state, whose RunDphModule,
 * RunHASH and EventsUpdateState fields are set here before RunEventsUpdate is called.
 */
using Common;
using CommonDataTable;
using log4net;
using Microsoft.Win32;
using Monitoring.Framework;
using Monitoring.Framework.Controls;
using Monitoring.WinForms;
using MonitoringModules;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using static Monitoring.WinForms.MainWindowDPH;

namespace Monitoring
{
	public partial class ResultWindows : Form
	{
		#region MIR

		/// <summary>
		/// Checks the licence of the current module only. Without it, a warning is shown and
		/// nothing opens. With it, the matching results window opens through the Show methods
		/// below.
		/// </summary>
		private void nalezenéVýsledkyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (((Module.CurrentModule == Module.ModuleType.IR & !Licences.MirLicence) || 
				(Module.CurrentModule == Module.ModuleType.DPH & !Licences.MDPHLicence) ||
				(Module.CurrentModule == Module.ModuleType.ZP & !Licences.MZPLicence)))
			{
				MessageBox.Show(this, string.Format("Licence modulu {0} zatím nebyla aktivována. Nelze prohlížet výsledky.\n\nLicenci aktivujte níže nebo kontaktujte společnost syleLin.", Module.CurrentModuleName), "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// timer3 is stopped before any results window opens and is not restarted anywhere in
			// this file.
			timer3.Stop();
			if (Module.CurrentModule == Module.ModuleType.IR)
			{
				ShowFoundEvents();
			}
			else if (Module.CurrentModule == Module.ModuleType.DPH)
			{
				ShowFoundEventsDPH();
			}
			else if (Module.CurrentModule == Module.ModuleType.ZP)
			{
				ShowFoundEventsZP();
			}
		}

		/// <summary>
		/// Creates the IR results form on first use and reuses that instance afterwards. Data is
		/// reloaded only when the form reports AlreadyShown and reloadData is true. The main window
		/// is then minimized behind it.
		/// </summary>
		public void ShowFoundEvents(bool reloadData = true)
		{
			if (FoundEventsForm == null)
			{
				FoundEventsForm = new WinForms.FoundEvents(this);
			}
			FoundEventsForm.Show();
			if (FoundEventsForm.AlreadyShown & reloadData) { FoundEventsForm.ReloadData(); }
			FoundEventsForm.BringToFront();
			WindowState = FormWindowState.Minimized;
		}

		/// <summary>
		/// HASH and loadGroup are stored on the DPH form before Show so the form can use them while
		/// loading. A grid reload also needs FoundEventsDPHShownFlag, which is set only at the end
		/// of the first call. Because of that, the first call never reloads even if the form is
		/// already shown.
		/// </summary>
		public void ShowFoundEventsDPH(bool reloadData = true, string HASH= "", int loadGroup = -1)
		{
			if (FoundEventsFormDPH == null)
			{
				FoundEventsFormDPH = new WinForms.FoundEventsDPH(this);
			}
			FoundEventsFormDPH.LoadGroup = loadGroup;
			FoundEventsFormDPH.LoadHash = HASH;
			FoundEventsFormDPH.Show();
			if (FoundEventsFormDPH.AlreadyShown & reloadData & FoundEventsDPHShownFlag) { FoundEventsFormDPH.ReloadDataGrid(); }
			
			FoundEventsFormDPH.BringToFront();
			WindowState = FormWindowState.Minimized;
			// Set after the reload check, so only the second and later calls can trigger
			// ReloadDataGrid.
			FoundEventsDPHShownFlag = true;
		}

		/// <summary>
		/// Same lazy-create, show, optional reload and minimize sequence as the IR variant, applied
		/// to the ZP form.
		/// </summary>
		public void ShowFoundEventsZP(bool reloadData = true)
		{
			if (FoundEventsFormZP == null)
			{
				FoundEventsFormZP = new WinForms.FoundEventsZP(this);
			}
			FoundEventsFormZP.Show();
			if (FoundEventsFormZP.AlreadyShown & reloadData) { FoundEventsFormZP.ReloadData(); }
			FoundEventsFormZP.BringToFront();
			WindowState = FormWindowState.Minimized;
		}
		#endregion MIR

		#region menu

		private void připojeníToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bool conExists = false;
			DateTime startTime = DateTime.Now;
			conExists = Communication.Internet.CheckConnection(null).IsServerAvailable;
		}

		#endregion menu

		#region obecne funkce

		/// <summary>
		/// Načte poslední aktualizované insolvence
		/// </summary>
		private void ReloadTop5NewEvents()
		{
			mainWindowMIR1.mdbDataView1.StartRetrieving();
		}

		/// <summary>
		/// Načte poslední aktualizované plátce DPH
		/// </summary>
		private void ReloadTop5NewEventsDPH()
		{
			mainWindowDPH1.mdbDataView1.StartRetrieving();
		}

		/// <summary>
		/// Načte poslední aktualizované dlužníky
		/// </summary>
		private void ReloadTopNewEventsZP()
		{
			mainWindowZP1.mdbDataView1.StartRetrieving();
		}

		/// <summary>
		/// For IR, clears the MIR grid's selection and highlights its link label. Any other module,
		/// ZP included, acts on the DPH controls.
		/// </summary>
		private void linkLabel1_MouseHover(object sender, EventArgs e)
		{
			if (Module.CurrentModule == Module.ModuleType.IR)
			{
				mainWindowMIR1.mdbDataView1.ClearSelection();
				mainWindowMIR1.linkLabel1.BackColor = SystemColors.GradientInactiveCaption;
			}
			else
			{
				mainWindowDPH1.mdbDataView1.ClearSelection();
				mainWindowDPH1.linkLabel1.BackColor = SystemColors.GradientInactiveCaption;
			}
		}

		private void linkLabel1_MouseLeave(object sender, EventArgs e)
		{
			mainWindowMIR1.linkLabel1.BackColor = Color.Transparent;
		}

		/// <summary>
		/// Same module dispatch as the results menu item, but with no licence check before opening.
		/// </summary>
		private void ShowFoundEvents_Click(object sender, EventArgs e)
		{
			timer3.Stop();
			if (Module.CurrentModule == Module.ModuleType.IR)
			{
				ShowFoundEvents();
			}
			else if (Module.CurrentModule == Module.ModuleType.DPH)
			{
				ShowFoundEventsDPH();
			}
			else if (Module.CurrentModule == Module.ModuleType.ZP)
			{
				ShowFoundEventsZP();
			}
		}

		/// <summary>
		/// Negative row or column indices come from header cells and are ignored. In IR the
		/// SPISZNACKA cell is passed to a new FoundSpisZn window. In DPH the DIC and SKUPINA cells
		/// go to a new FoundPlatceDPH window. Other modules do nothing.
		/// </summary>
		private void mdbDataView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0) { return; }
			if (e.ColumnIndex < 0) { return; }
			string SpisZn = null;
			string Skupina = null;
			if (Module.CurrentModule == Module.ModuleType.IR)
			{
				SpisZn = mainWindowMIR1.mdbDataView1.Rows[e.RowIndex].Cells["SPISZNACKA"].Value.ToString();
				WinForms.FoundSpisZn SpisZnacka = new WinForms.FoundSpisZn(false);
				SpisZnacka.ShowSpisZn(SpisZn);
			}
			else if (Module.CurrentModule == Module.ModuleType.DPH)
			{
				SpisZn = mainWindowDPH1.mdbDataView1.Rows[e.RowIndex].Cells["DIC"].Value.ToString();
				Skupina = mainWindowDPH1.mdbDataView1.Rows[e.RowIndex].Cells["SKUPINA"].Value.ToString();
				WinForms.FoundPlatceDPH Plátce = new WinForms.FoundPlatceDPH();
				Plátce.ShowPlatceDPH(SpisZn, Skupina);
			}
		}

		private void oProgramuToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			WinForms.About frm = new WinForms.About();
			frm.ShowDialog(this);
		}

		private void ResultWindows_MouseUp(object sender, MouseEventArgs e)
		{

		}

		/// <summary>
		/// Control must be the only modifier held. Ctrl+D opens the common application data folder
		/// in Explorer, and Ctrl+W closes this form.
		/// </summary>
		private void ResultWindows_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Modifiers == Keys.Control && e.KeyCode == Keys.D)
			{
				Process.Start("explorer.exe", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
			}
			else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.W)
			{
				Close();
			}
		}

		#endregion obecne funkce

		#region Updates

		/// <summary>
		/// IsNewVerFormVisible stays true while the modal dialog is open, so the background
		/// new-version handlers below skip opening a second copy.
		/// </summary>
		private void zkontrolovatAktualizaceProgramuToolStripMenuItem_Click(object sender, EventArgs e)
		{
			IsNewVerFormVisible = true;
			NewVersionAvailable frm = new NewVersionAvailable(true);
			frm.ShowDialog(this);
			IsNewVerFormVisible = false;
		}

		/// <summary>
		/// May be raised off the UI thread, so the call is marshalled through NewVerDeleg with
		/// Invoke. The flag is checked here and again on the UI thread, because it can change
		/// between the two checks.
		/// </summary>
		private void SoftwareUpdate_NewVersionAvailable(string e)
		{
			if (!IsNewVerFormVisible)
			{
				this.Invoke(this.NewVerDeleg, e);
			}
		}

		private void SoftwareUpdate_NewVersionAvailableInvoked(string e)
		{
			if (!IsNewVerFormVisible)
			{
				IsNewVerFormVisible = true;
				NewVersionAvailable frm = new NewVersionAvailable(true);
				frm.ShowDialog(this);
				IsNewVerFormVisible = false;
			}
		}
		#endregion Updates

		#region Events Update
		/// <summary>
		/// Each timer1 tick asks StartUpdate whether an automatic update is due.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			StartUpdate();
		}

		/// <summary>
		/// Vybírá modul, který na řadu jde v pořadí MIR, DPH, ZP
		/// </summary>
		private void StartUpdate()
		{
			// Runs only for a registered user. timer1's interval is reset from minutes to
			// milliseconds; for example, 15 minutes gives 15*60*1000 = 900000 ms. Timer2Text
			// becomes the moment the MIR interval ends, and timer2_Tick counts down to it.
			if (Registration.HasUser)
			{
				timer1.Interval = EventsUpdateCheckInterval * 60 * 1000;
				Timer2Text = DateTime.Now.AddMilliseconds(AppSettings.MIRActualizationInterval* 60 * 1000);

				// A new run is chosen only when no update is in progress, meaning the state is
				// NotStarted_MIR or Finished.
				if (EventsUpdate.EventsUpdateState == EventsUpdate.EventsUpdateStateEnum.NotStarted_MIR | EventsUpdate.EventsUpdateState == EventsUpdate.EventsUpdateStateEnum.Finished)
				{
					// timer1 is restarted below only when nothing is due. When an update starts,
					// this method leaves the timer stopped.
					timer1.Stop();
					var newUpdate = false;
					Module.ModuleType newUpdateType = Module.ModuleType.DASHBOARD;
					string lastDphUpdateStr = EventsUpdate.LastUpdateDPH;
					// An empty stored DPH date is treated as yesterday, so the date comparison
					// below sees a different day.
					DateTime lastDphUpdate = lastDphUpdateStr.Length == 0 ? DateTime.Now.AddDays(-1) : Convert.ToDateTime(lastDphUpdateStr);

					// At most one module is chosen per call, in the order MIR, DPH, ZP. MIR is due
					// when licensed and more than MIRActualizationInterval minutes have passed.
					// For example, with a 60-minute interval and the last run at 10:00, a check at
					// 11:05 chooses MIR.
					if (Licences.MirLicence && DateTime.Now - EventsUpdate.LastUpdateMIR > new TimeSpan(0, AppSettings.MIRActualizationInterval, 0))
					{
						newUpdate = true;
						newUpdateType = Module.ModuleType.IR;
					}
					else if ((Licences.MDPHLicence && (!string.Format("{0:dd.MM.yyy}",lastDphUpdate).Equals(string.Format("{0:dd.MM.yyy}", DateTime.Today)) || DateTime.Now.Hour >= AppSettings.DPHActualizationHour)) || EventsUpdate.LastUpdateDPH.Length == 0)
					{
						// DPH is chosen when licensed and either the last update's day.month.year
						// text differs from today's or the current hour is at least
						// DPHActualizationHour. It is also chosen whenever no DPH update is
						// recorded, regardless of licence.
						newUpdate = true;
						newUpdateType = Module.ModuleType.DPH;
					}
					else if (Licences.MZPLicence && DateTime.Now - EventsUpdate.LastUpdateZP  > new TimeSpan(0, AppSettings.MIRActualizationInterval, 0))
					{
						// ZP is compared against LastUpdateZP, using the same
						// MIRActualizationInterval threshold as MIR.
						newUpdate = true;
						newUpdateType = Module.ModuleType.ZP;
					}

					if (newUpdate)
					{
						// Reset to 0 before an automatic run, so a value left by a quick import or
						// an explicit run does not carry over.
						EventsUpdate.RunDphModule = 0;
						EventsUpdate.RunEventsUpdate(newUpdateType);
					}
					else
					{
						// Nothing is due, so the next check time is recorded for the countdown and
						// timer1 resumes.
						DateTimeOfNextUpdate = DateTime.Now.AddMilliseconds(timer1.Interval);
						timer1.Start();
					}
				}
			}
			else
			{
				// Without a registered user, only the next check time moves. timer1 keeps running
				// with its current interval.
				DateTimeOfNextUpdate = DateTime.Now.AddMilliseconds(timer1.Interval);
			}
		}

		#endregion Events Update

		#region Connection Settings

		/// <summary>
		/// Refused while an update runs. Otherwise both timers pause for the modal settings dialog
		/// and restart once it closes.
		/// </summary>
		private void nastaveníPřipojeníToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (EventsUpdate.IsRunning)
			{
				MessageBox.Show(this, "Aktuálně probíhá aktualizace, nelze upravovat nastavení připojení.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			timer2.Stop();
			timer1.Stop();
			NetworkSettings frm = new NetworkSettings();
			frm.ShowDialog(this);
			timer2.Start();
			timer1.Start();
		}
		#endregion


		/// <summary>
		/// Acts only when no update is running. Once the next-update time has passed, it hands over
		/// to StartUpdate. Otherwise it writes the time left to the MIR and ZP labels, and to the
		/// dashboard for licensed modules, dropping leading zero units.
		/// </summary>
		private void timer2_Tick(object sender, EventArgs e)
		{
			if (EventsUpdate.EventsUpdateState == EventsUpdate.EventsUpdateStateEnum.NotStarted_MIR | EventsUpdate.EventsUpdateState == EventsUpdate.EventsUpdateStateEnum.Finished)
			{
				TimeSpan RemaintTime = Timer2Text - DateTime.Now;
				// A negative seconds part of the span to DateTimeOfNextUpdate triggers StartUpdate
				// instead of a label refresh.
				if ((DateTimeOfNextUpdate - DateTime.Now).Seconds < 0)
				{
					StartUpdate();
				}
				else
				{
					// For example, 1 hour 5 minutes 3 seconds left has Days 0 and Hours 1, so the
					// labels read "1hod 5min 3s".
					if (RemaintTime.Days > 0)
					{
						mainWindowMIR1.label10.Text = RemaintTime.Days + "dní " + RemaintTime.Hours + "hod " + RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s";
						if (Licences.MirLicence) mainWindowDashboard1.SetMirNextUpdate(RemaintTime.Days + "dní " + RemaintTime.Hours + "hod " + RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s");
						mainWindowZP1.label10.Text = RemaintTime.Days + "dní " + RemaintTime.Hours + "hod " + RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s";
						if (Licences.MZPLicence) mainWindowDashboard1.SetMzpNextUpdate(RemaintTime.Days + "dní " + RemaintTime.Hours + "hod " + RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s");
					}
					else if (RemaintTime.Hours > 0)
					{
						mainWindowMIR1.label10.Text = RemaintTime.Hours + "hod " + RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s";
						if (Licences.MirLicence) mainWindowDashboard1.SetMirNextUpdate(RemaintTime.Hours + "hod " + RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s");
						mainWindowZP1.label10.Text = RemaintTime.Hours + "hod " + RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s";
						if (Licences.MZPLicence) mainWindowDashboard1.SetMzpNextUpdate(RemaintTime.Hours + "hod " + RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s");
					}
					else
					{
						mainWindowMIR1.label10.Text = RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s";
						if (Licences.MirLicence) mainWindowDashboard1.SetMirNextUpdate(RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s");
						mainWindowZP1.label10.Text = RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s";
						if (Licences.MZPLicence) mainWindowDashboard1.SetMzpNextUpdate(RemaintTime.Minutes + "min " + RemaintTime.Seconds + "s");
					}
					// DPH shows the next-update date string from
					// EventsUpdateLog_LastUpdateChangedDPH rather than a countdown. Its label is
					// reassigned only when the text differs.
					if (Licences.MDPHLicence) mainWindowDashboard1.SetMdphNextUpdate(nextUpdateDPH);
					if (!mainWindowDPH1.label10.Text.Equals(nextUpdateDPH)) mainWindowDPH1.label10.Text = nextUpdateDPH;
					// The tooltip uses only the minutes and seconds parts, so hours and days left
					// are not included.
					toolTip1.SetToolTip(mainWindowMIR1.label10, "Další automatická aktualizace\nbude spuštěna za " + RemaintTime.Minutes + "minut " + RemaintTime.Seconds + "sekund.");
				}
			}
		}

		/// <summary>
		/// Marshals the server's hash error onto the UI thread through HashErrorDel.
		/// </summary>
		private void syleLinServer_HashErrorAnotherThread(Common.XmlWebServiceMessage message)
		{
			this.Invoke(this.HashErrorDel, message);
		}

		/// <summary>
		/// Restores and shows the window and stops any running update, then decides whether to show
		/// the reactivation prompt.
		/// </summary>
		private void syleLinServer_HashError(Common.XmlWebServiceMessage message)
		{
			if (this.WindowState != FormWindowState.Normal)
			{
				this.WindowState = FormWindowState.Normal;
			}
			if (!this.Visible)
			{
				this.Visible = true;
			}
			if (EventsUpdate.IsRunning)
			{
				EventsUpdate.StopEventsUpdate();
			}

			bool showMsg = true;
			// By default, the prompt is suppressed when the server's showHashError is false or a
			// prompt is already open.
			if (!syleLinServer.showHashError | isHashErrorMessageBoxShown) showMsg = false;
			// The prompt is re-enabled when none is open and at least 10 minutes have passed since
			// the last one. For example, a prompt at 10:00 and an error at 10:12 shows again even
			// with showHashError false.
			if (!isHashErrorMessageBoxShown && !((DateTime.Now - lastHashErrorMessageBox).TotalMinutes < 10)) showMsg = true;
			if (showMsg)
			{
				// Flags are set before MessageBox.Show, which pumps messages, so a further hash
				// error arriving meanwhile sees the prompt as open and does not stack another.
				syleLinServer.showHashError = false;
				isHashErrorMessageBoxShown = true;
				lastHashErrorMessageBox = DateTime.Now;
				// Answering Yes opens the account dialog modally. Either way, the open flag is
				// cleared afterwards.
				if (MessageBox.Show(this, message.Message + "\n\nChcete nyní zadat reaktivační klíč?\n\nReaktivační klíč zadejte do okna 'Údaje o účtu' do pole aktivační klíč.", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					isHashErrorMessageBoxShown = false;
					AccountInformation frm = new AccountInformation();
					frm.ShowDialog(this);
				}
				isHashErrorMessageBoxShown = false;
			}
		}      
	
		#region DPH Actualization
		/// <summary>
		/// Both timers pause for the whole import. FullImportCSV opens the general import dialog.
		/// CSV and Excel first pick a file, then run the same QuickImportDPH path. The timers
		/// restart at the end whatever the outcome, including cancel.
		/// </summary>
		private void mainWindowDPH1_RunQuickImport(QuickImportFileType e)
		{
			timer2.Stop();
			timer1.Stop();
			if (e == QuickImportFileType.FullImportCSV)
			{
				ImportFrom frm = new ImportFrom();
				frm.ShowDialog(this);
			}
			else if (e == QuickImportFileType.CSV)
			{
				// Clearing FileName stops the previously chosen path from pre-filling the dialog.
				openFileDialog1.FileName = "";
				openFileDialog1.Filter = "CSV soubor (*.csv)|*.csv";
				if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
				{
					QuickImportDPH frm = new QuickImportDPH(openFileDialog1.FileName);
					if (frm.ShowDialog(this) == DialogResult.OK)
					{
						// After the quick import dialog confirms, its file name, hash and group
						// are kept for later display. The DPH update then starts with the second
						// argument true.
						mainWindowDPH1.IndividualImportShowResults.Hide();
						QuickImportDphFileName = frm.FN_NAME;
						QuickImportDphHASH = frm.Hash;
						QuickImportDphGroupID = frm.GroupID;
						// RunDphModule becomes 6 when CHECK_ADIS_HTML is checked and 5 otherwise.
						// RunUpdateFunction later treats these two values as a quick import when
						// resuming.
						EventsUpdate.RunDphModule = frm.CHECK_ADIS_HTML.Checked ? 6 : 5;
						EventsUpdate.RunHASH = frm.Hash;
						EventsUpdate.RunEventsUpdate(Module.ModuleType.DPH, true);
						mainWindowDPH1.QuickImportDPHState.Visible = true;
					}
				}
			}
			else if (e == QuickImportFileType.Excel)
			{
				openFileDialog1.FileName = "";
				// The filter accepts both .xls and .xlsx. After that, the flow matches the CSV
				// branch.
				openFileDialog1.Filter = "Excel soubor (*.xls)|*.xls;*.xlsx";
				if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
				{
					//DPH
					QuickImportDPH frm = new QuickImportDPH(openFileDialog1.FileName);
					if (frm.ShowDialog(this) == DialogResult.OK)
					{
						mainWindowDPH1.IndividualImportShowResults.Hide();
						QuickImportDphFileName = frm.FN_NAME;
						QuickImportDphHASH = frm.Hash;
						QuickImportDphGroupID = frm.GroupID;
						EventsUpdate.RunDphModule = frm.CHECK_ADIS_HTML.Checked ? 6 : 5;
						EventsUpdate.RunHASH = frm.Hash;
						EventsUpdate.RunEventsUpdate(Module.ModuleType.DPH, true);
						mainWindowDPH1.QuickImportDPHState.Visible = true;
					}
				}
			}
			timer1.Start();
			timer2.Start();
		}

		/// <summary>
		/// The text part of the split button runs the full CSV import. The choice part drops the
		/// context menu just below the button.
		/// </summary>
		private void ImportIdentifiers_ButtonClicked(MonitoringButton.PartOfButtonEnum e)
		{
			if (e == MonitoringButton.PartOfButtonEnum.Text)
			{
				mainWindowDPH1_RunQuickImport(QuickImportFileType.FullImportCSV);
			}
			else if (e == MonitoringButton.PartOfButtonEnum.Choice)
			{
				Control element = (Control)mainWindowDPH1.ImportIdentifiers;
				// Location is relative to the parent, so the parent converts it to screen
				// coordinates. Adding the button height places the menu under its bottom edge.
				Point loc = element.Parent.PointToScreen(element.Location);
				mainWindowDPH1.contextMenuStrip1.Show(loc.X, loc.Y + element.Height);
			}
		}

		/// <summary>
		/// ExplicitRun 0 lets RunUpdateFunction pick the DPH run kind from settings. This button
		/// also stops an update that is already running.
		/// </summary>
		private void RunEventsUpdate_Click(object sender, EventArgs e) => RunUpdateFunction(0);

		private void RunEventsUpdateIR_ButtonClicked(MonitoringButton.PartOfButtonEnum e)
		{
			if (e == MonitoringButton.PartOfButtonEnum.Text)
			{
				RunUpdateFunction(0);
			}
			else if (e == MonitoringButton.PartOfButtonEnum.Settings)
			{
				WinForms.ActualizationSettings frm = new WinForms.ActualizationSettings();
				frm.ShowDialog(this);
			}
		}

		private void RunEventsUpdateDPH_ButtonClicked(MonitoringButton.PartOfButtonEnum e)
		{
			if (e == MonitoringButton.PartOfButtonEnum.Text)
			{
				// Passing LastUpdateUnfinished makes the text part resume an interrupted DPH
				// update when one is pending.
				RunUpdateFunction(0, LastUpdateUnfinished);
			}
			else if (e == MonitoringButton.PartOfButtonEnum.Settings)
			{
				WinForms.ActualizationSettings frm = new WinForms.ActualizationSettings();
				frm.ShowDialog(this);
			}
			else if (e == MonitoringButton.PartOfButtonEnum.Choice)
			{
				Control element = (Control)mainWindowDPH1.RunEventsUpdate;
				Point loc = element.Parent.PointToScreen(element.Location);
				mainWindowDPH1.contextMenuStrip2.Show(loc.X, loc.Y + element.Height);
			}
		}

		/// <summary>
		/// Provede spuštění updatovací funkce vybraného modulu
		/// </summary>
		/// <param name="ExplicitRun">Funkce se spustí bez ohledu na nastavení a tato hodnota specifikuje, jakou část funkce spustit</param>
		private void RunUpdateFunction(int ExplicitRun)
		{
			RunUpdateFunction(ExplicitRun, false);
		}


		/// <summary>
		/// Provede spuštění updatovací funkce vybraného modulu
		/// </summary>
		/// <param name="ExplicitRun">Funkce se spustí bez ohledu na nastavení a tato hodnota specifikuje, jakou část funkce spustit</param>
		/// <param name="UnfinishedUpdate">Funkce se spustí bez ohledu na nastavení a tato hodnota specifikuje, že se má dokončit předchozí přerušená aktualizace</param>
		private void RunUpdateFunction(int ExplicitRun, bool UnfinishedUpdate)
		{
			// Works as a toggle: a running update is stopped and nothing else happens. Otherwise
			// the run is configured and started for the current module. Only DPH needs extra
			// setup; other modules start directly.
			if (EventsUpdate.IsRunning)
			{
				EventsUpdate.StopEventsUpdate();
			}
			else //runProcessing pokud byl update zastaven
			{
				if (Module.CurrentModule == Module.ModuleType.DPH)
				{
					if (UnfinishedUpdate) //dokončení nedocčené aktualizace
					{
						// Resuming restores the hash and run kind stored for the unfinished
						// update.
						EventsUpdate.RunHASH = LastUpdateHASH;
						EventsUpdate.LastRunUpdateHASH = LastUpdateUnfinishedHASH;
						EventsUpdate.RunDphModule = LastUpdateUnfinishedExplicitRun;
						// A non-empty hash with run kind 5 or 6, the values a quick import sets,
						// resumes as a quick import and shows its state panel. Any other
						// combination runs as a normal update.
						if (LastUpdateHASH.Length > 0 & (LastUpdateUnfinishedExplicitRun == 5 || LastUpdateUnfinishedExplicitRun == 6))
						{
							EventsUpdate.DPH_QuickImport = true;
							mainWindowDPH1.QuickImportDPHState.Visible = true;
							QuickImportDphHASH = "HASH";
							mainWindowDPH1.QuickImportDPHStateText.Visible = false;
						}
						else
						{
							EventsUpdate.DPH_QuickImport = false;
							mainWindowDPH1.QuickImportDPHState.Visible = false;
							QuickImportDphHASH = "";
							mainWindowDPH1.QuickImportDPHStateText.Visible = false;
						}
					}
					else
					{
						// A positive ExplicitRun from the application overrides the schedule-based
						// choice.
						if (ExplicitRun > 0) //dle parametru - přímé volání funkce z aplikace
						{
							EventsUpdate.RunDphModule = ExplicitRun;
						}
						else //dle interval/čas z levého menu
						{
							// RunDphModule becomes 1 when no DPH update is recorded or at least
							// DPHActualizationFromHTMLDay days have passed since the last HTML
							// update, and 2 otherwise. For example, with a setting of 7 and the
							// last HTML update 8 days ago, the value is 1.
							if (EventsUpdate.LastUpdateDPH == string.Empty || !((DateTime.Now - EventsUpdate.LastUpdateDPH_HTML).Days < AppSettings.DPHActualizationFromHTMLDay))
							{
								EventsUpdate.RunDphModule = 1;
							}
							else
							{
								EventsUpdate.RunDphModule = 2;
							}
						}
					}
				}
				EventsUpdate.RunEventsUpdate(Module.CurrentModule);
			}
		}

		#endregion DPH Actualization

		#region Import
		/// <summary>
		/// Both timers pause while the modal import dialog is open.
		/// </summary>
		private void ImportIdentifiers_Click(object sender, EventArgs e)
		{
			timer2.Stop();
			timer1.Stop();
			ImportFrom frm = new ImportFrom();
			frm.ShowDialog(this);
			timer1.Start();
			timer2.Start();
		}
		#endregion Import

		#region main labels actualization
		#region MIR
		/// <summary>
		/// The three AnotherThread handlers forward the last-update string to their UI-thread
		/// counterparts through Invoke.
		/// </summary>
		private void EventsUpdateLog_LastUpdateChangedAnotherThread(string DT)
		{
			this.Invoke(this.LastUpdateChangedDel, DT);
		}
		private void EventsUpdateLog_LastUpdateChangedDPHAnotherThread(string DT)
		{
			this.Invoke(this.LastUpdateChangedDPHDel, DT);
		}

		private void EventsUpdateLog_LastUpdateChangedZPAnotherThread(string DT)
		{
			this.Invoke(this.LastUpdateChangedZPDel, DT);
		}

		/// <summary>
		/// A null string marks failure and shows the date in red. An empty string means the data
		/// was never updated. Otherwise the date is shown and its age classified: more than 3 up to
		/// 7 days, over 7 days, or current. For example, 5.5 days gives the 3-day message. A date
		/// that cannot be parsed is logged and reported.
		/// </summary>
		private void EventsUpdateLog_LastUpdateChanged(string DT)
		{
			if (DT != null)
			{
				if (DT == string.Empty)
				{
					mainWindowMIR1.label7.Text = "";
					mainWindowMIR1.label3.Text = "Databáze insolvenčních řízení zatím nebyla aktualizována.";
				}

				else
				{
					mainWindowMIR1.label7.Text = DT;
					try
					{
						DateTime date = Convert.ToDateTime(DT);
						double days = (DateTime.Now - date).TotalDays;
						if (days > 3 & days <= 7)
						{
							mainWindowMIR1.label3.Text = "Databáze insolvenčních řízení nebyla aktualizována více než 3 dny.";
						}
						else if (days > 7)
						{
							mainWindowMIR1.label3.Text = "Databáze insolvenčních řízení nebyla aktualizována více než 7 dní.";
						}
						else
						{
							mainWindowMIR1.label3.Text = "Databáze insolvenčních řízení je v pořádku a aktualizována.";
						}
					}
					catch (Exception ex)
					{
						Program.Logger.Error("ApplicationError", ex);
						mainWindowMIR1.label3.Text = "Nepodařilo se zjistit poslední aktualizaci insolvenčních událostí.";
					}
				}
				// Black is restored, since an earlier null may have turned the label red.
				mainWindowMIR1.label7.ForeColor = System.Drawing.Color.Black;
			}
			else
			{
				mainWindowMIR1.label7.Text = "Nepodařilo se zjistit.";
				mainWindowMIR1.label7.ForeColor = System.Drawing.Color.Red;
				mainWindowMIR1.label3.Text = "Nepodařilo se zjistit poslední aktualizaci insolvenčních událostí.";
			}
			// Forces an immediate repaint of the form.
			this.Update();
		}

		#endregion MIR

		#region DPH      
		/// <summary>
		/// nextUpdateDPH is cleared first, so a null, empty or unparsable date leaves timer2's DPH
		/// display empty. The age messages follow the same rules as MIR.
		/// </summary>
		private void EventsUpdateLog_LastUpdateChangedDPH(string DT)
		{
			nextUpdateDPH = "";

			if (DT != null)
			{
				if (DT == string.Empty)
				{
					mainWindowDPH1.label7.Text = "";
					toolTip1.SetToolTip(mainWindowDPH1.pictureBox2, "Informace o nespolehlivých plátcích DPH zatím nebyly aktualizovány.\nProveďte prosím v co nekratší době jejich aktualizaci.");
					mainWindowDPH1.label3.Text = "Informace o nespolehlivých plátcích DPH zatím nebyly aktualizovány.";
				}
				else
				{
					mainWindowDPH1.label7.Text = DT;
					try
					{
						DateTime date = Convert.ToDateTime(DT);
						// The next DPH update is today if the last one was on an earlier day,
						// otherwise tomorrow. For example, a last update today at 08:00 shows
						// tomorrow's date.
						if (date.Date < DateTime.Today) mainWindowDPH1.label10.Text = DateTime.Now.ToShortDateString();
						else mainWindowDPH1.label10.Text = date.AddDays(1).ToShortDateString();
						mainWindowDashboard1.SetMdphNextUpdate(mainWindowDPH1.label10.Text);

						nextUpdateDPH = mainWindowDPH1.label10.Text;
						double days = (DateTime.Now - date).TotalDays;
						if (days > 3 & days <= 7)
						{
							mainWindowDPH1.label3.Text = "Informace o nespolehlivých plátcích DPH nebyly aktualizovány více než 3 dny.";
						}
						else if (days > 7)
						{
							mainWindowDPH1.label3.Text = "Informace o nespolehlivých plátcích DPH nebyly aktualizovány více než 7 dní.";
						}
						else
						{
							mainWindowDPH1.label3.Text = "Informace o nespolehlivých plátcích DPH jsou aktuální.";
						}
					}
					catch (Exception ex)
					{
						Program.Logger.Error("ApplicationError", ex);
						mainWindowDPH1.label3.Text = "Nepodařilo se zjistit poslední aktualizaci informací o nespolehlivých plátcích DPH.";
					}
				}
				mainWindowDPH1.label7.ForeColor = System.Drawing.Color.Black;
			}
			else
			{
				mainWindowDPH1.label7.Text = "Nepodařilo se zjistit.";
				mainWindowDPH1.label7.ForeColor = System.Drawing.Color.Red;
				mainWindowDPH1.label3.Text = "Nepodařilo se zjistit poslední aktualizaci insolvenčních událostí.";
			}
			this.Update();
		}

		#endregion DPH

		#region ZP
		/// <summary>
		/// Same null, empty and age handling as MIR, applied to the ZP labels.
		/// </summary>
		private void EventsUpdateLog_LastUpdateChangedZP(string DT)
		{
			if (DT != null)
			{
				if (DT == string.Empty)
				{
					mainWindowZP1.label7.Text = "";
					mainWindowZP1.label3.Text = "Databáze dlužníků zdravotních pojišťoven zatím nebyla aktualizována.";
				}

				else
				{
					mainWindowZP1.label7.Text = DT;
					try
					{
						DateTime date = Convert.ToDateTime(DT);
						double days = (DateTime.Now - date).TotalDays;
						if (days > 3 & days <= 7)
						{
							mainWindowZP1.label3.Text = "Databáze dlužníků zdravotních pojišťoven nebyla aktualizována více než 3 dny.";
						}
						else if (days > 7)
						{
							mainWindowZP1.label3.Text = "Databáze dlužníků zdravotních pojišťoven nebyla aktualizována více než 7 dní.";
						}
						else
						{
							mainWindowZP1.label3.Text = "Databáze dlužníků zdravotních pojišťoven je v pořádku a aktualizována.";
						}
					}
					catch (Exception ex)
					{
						Program.Logger.Error("ApplicationError", ex);
						mainWindowZP1.label3.Text = "Nepodařilo se zjistit poslední aktualizaci dlužníků zdravotních pojišťoven.";
					}
				}
				mainWindowZP1.label7.ForeColor = System.Drawing.Color.Black;
			}
			else
			{
				mainWindowZP1.label7.Text = "Nepodařilo se zjistit.";
				mainWindowZP1.label7.ForeColor = System.Drawing.Color.Red;
				mainWindowZP1.label3.Text = "Nepodařilo se zjistit poslední aktualizaci dlužníků zdravotních pojišťoven.";
			}
			this.Update();
		}


		#endregion ZP
		#endregion main labels actualization

		#region Messages

		private void MessagesDownload_UnReadMessagesAnotherThread(int e)
		{
			this.Invoke(this.UnReadMessagedDel, e);
		}

		/// <summary>
		/// Picks Czech word forms by count: 1 uses one form, 2 to 4 another and 5 or more a third.
		/// The menu caption shows the count in parentheses, so 3 gives "Zprávy (3)". A count of
		/// zero or less shows the plain caption.
		/// </summary>
		private void MessagesDownload_UnReadMessages(int e)
		{
			if (e > 0)
			{
				string msg2a = "Máte";
				string msg2b = e.ToString();
				string msg2c = "";
				string msg2d = "";
				if (e == 1)
				{
					msg2c = "novou";
				}
				else if (e >= 2 & e <= 4)
				{
					msg2c = "nové";
				}
				else if (e >= 5)
				{
					msg2c = "nových";
				}
				if (e == 1)
				{
					msg2d = "zprávu";
				}
				else if (e >= 2 & e <= 4)
				{
					msg2d = "zprávy";
				}
				else if (e >= 5)
				{
					msg2d = "zpráv";
				}
				zprávyToolStripMenuItem.Text = string.Format("Zprávy ({0})", e);
			}
			else
			{
				zprávyToolStripMenuItem.Text = string.Format($"Zprávy");
			}
		}
		#endregion
		/// <summary>
		/// Restores the minimized main window and brings it to the front.
		/// </summary>
		private void otevřítHlavníMenuToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.WindowState = FormWindowState.Normal;
			this.BringToFront();
		}

		/// <summary>
		/// IR opens the IR results. Every other module, ZP included, opens the DPH results. No
		/// licence is checked.
		/// </summary>
		private void zobrazitNalezenéInsolvenceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Module.CurrentModule == Module.ModuleType.IR)
			{
				ShowFoundEvents();
			}
			else
			{
				ShowFoundEventsDPH();
			}
		}

		/// <summary>
		/// Starts an update for the current module directly, skipping the stop toggle and the
		/// RunDphModule setup done in RunUpdateFunction.
		/// </summary>
		private void spustitNovouAktializaciToolStripMenuItem_Click(object sender, EventArgs e)
		{
			EventsUpdate.RunEventsUpdate(Module.CurrentModule);
		}

		/// <summary>
		/// Both timers pause while the modal diagnostics dialog is open.
		/// </summary>
		private void diagnostikaPotížíToolStripMenuItem_Click(object sender, EventArgs e)
		{
			timer2.Stop();
			timer1.Stop();
			Diagnostics frm = new Diagnostics();
			frm.ShowDialog(this);
			timer1.Start();
			timer2.Start();
		}

		private void otevřítDatovouSložkuSoftwareToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Opens the root of the application's common data folder in Explorer.
			Process.Start("explorer.exe", $"{ApplicationFolders.CommonApplicationData.Root}");
		}
	}
}
