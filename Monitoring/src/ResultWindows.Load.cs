/*
 * Sets up the main window once at start-up and then handles its grids, menu items and tray icon.
 * The Load handler starts a splash thread, runs the start-up checks, copies saved settings into
 * AppSettings, subscribes to static update, message, licence and hash-error events, and points
 * three MdbDataView grids at their external tables and queries. The splash thread and the Load
 * handler share the flag SplashOK and the status text BeforeRun.CurrentStatus: the splash keeps
 * polling until Load sets the flag. Each grid's DataLoaded handler changes columns by index, so
 * those indexes must match the SELECT lists set in Load. The subject-management dialog stops
 * timer1 and timer2 while it is open and starts them again afterwards.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Web;

using MdbDatabase;
using log4net;
using Communication;

using Monitoring.Databases.Vysledky;
using Monitoring.Databases.DataSubjekty;
using Monitoring.Databases.VysledkyDPH;
using Monitoring.Databases.SledovaneSubjektyDPH;
using Monitoring.Databases.VysledkyZP;
using Monitoring.SoftwareUpdate;
using Monitoring.WinForms;

namespace Monitoring
{
    public partial class ResultWindows : Form
    {
        /// <summary>
        /// Runs the whole start-up. If BeforeRun.CheckAll passes, it configures the form and shows
        /// it. Otherwise it reports the stored exception, or a generic message, and closes the
        /// form.
        /// </summary>
        private void ResultWindows_Load(object sender, EventArgs e)
        {
            // Once a start: under Mono the this.Show() below raises Load a second time.
            Load -= ResultWindows_Load;
            panel2.Hide();
            panel6.Hide();
            panel35.Hide();
            
            mainWindowDashboard1.setParent(this);

            // Routes the trial, licence and detail buttons of the dashboard's
            // NothingActivatedComponent to handlers on this form. There is one button of each kind
            // for each of the three modules: MIR, MDPH and MZP.
            this.mainWindowDashboard1.NothingActivatedComponent.MIR_ACTIVATE_TRIAL.Click += new System.EventHandler(this.MIR_ACTIVATE_TRIAL_Click);
            this.mainWindowDashboard1.NothingActivatedComponent.MDPH_ACTIVATE_TRIAL.Click += new System.EventHandler(this.MDPH_ACTIVATE_TRIAL_Click);
            this.mainWindowDashboard1.NothingActivatedComponent.MZP_ACTIVATE_TRIAL.Click += new System.EventHandler(this.MZP_ACTIVATE_TRIAL_Click);
            this.mainWindowDashboard1.NothingActivatedComponent.MIR_ACTIVATE_LICENCE.Click += new System.EventHandler(this.MIR_ACTIVATE_LICENCE_Click);
            this.mainWindowDashboard1.NothingActivatedComponent.MDPH_ACTIVATE_LICENCE.Click += new System.EventHandler(this.MDPH_ACTIVATE_LICENCE_Click);
            this.mainWindowDashboard1.NothingActivatedComponent.MZP_ACTIVATE_LICENCE.Click += new System.EventHandler(this.MZP_ACTIVATE_LICENCE_Click);
            this.mainWindowDashboard1.NothingActivatedComponent.MIR_DETAIL.Click += new EventHandler(MIR_DETAIL_Click);
            this.mainWindowDashboard1.NothingActivatedComponent.MDPH_DETAIL.Click += new EventHandler(MDPH_DETAIL_Click);
            this.mainWindowDashboard1.NothingActivatedComponent.MZP_DETAIL.Click += new EventHandler(MZP_DETAIL_Click);

            // Each pair that follows does two things. It subscribes an ...AnotherThread method to
            // a static event, and it stores a delegate to the matching companion method in a field
            // of this form.
            syleLinServer.HashError += new syleLinServer.HashErrorDelegate(syleLinServer_HashErrorAnotherThread);
            HashErrorDel = new syleLinServer.HashErrorDelegate(syleLinServer_HashError);

            EventsUpdateLog.LastUpdateChanged += new EventsUpdateLog.LastUpdateChangedDelegate(EventsUpdateLog_LastUpdateChangedAnotherThread);
            LastUpdateChangedDel = new EventsUpdateLog.LastUpdateChangedDelegate(EventsUpdateLog_LastUpdateChanged);

            EventsUpdateLog.LastUpdateChangedDPH += new EventsUpdateLog.LastUpdateChangedDPHDelegate(EventsUpdateLog_LastUpdateChangedDPHAnotherThread);
            LastUpdateChangedDPHDel = new EventsUpdateLog.LastUpdateChangedDPHDelegate(EventsUpdateLog_LastUpdateChangedDPH);

            EventsUpdateLog.LastUpdateChangedZP += new EventsUpdateLog.LastUpdateChangedZPDelegate(EventsUpdateLog_LastUpdateChangedZPAnotherThread);
            LastUpdateChangedZPDel = new EventsUpdateLog.LastUpdateChangedDPHDelegate(EventsUpdateLog_LastUpdateChangedZP);

            MessagesDownload.UnReadMessages += new MessagesDownload.UnReadMessagesDelegate(MessagesDownload_UnReadMessagesAnotherThread);
            UnReadMessagedDel = new MessagesDownload.UnReadMessagesDelegate(MessagesDownload_UnReadMessages);

            // Tab changes in the main tab view are reported to tabView1_TabChanged.
            mopMainTabView1.tabView1.TabChanged += new WinForms.MonitoringTabView.TabView.TabChangedHandler(tabView1_TabChanged);

            // The splash thread is a background thread, so it cannot keep the process alive by
            // itself. It gets Program.culture as its culture. It starts before CheckAll so that
            // the splash is already showing while the checks run and update CurrentStatus.
            SplashThread = new Thread(ShowSplashWindow);
            SplashThread.IsBackground = true;
            SplashThread.CurrentCulture = Program.culture;         
            SplashThread.Start();

            // The splash loop copies this static text into its status line every 100 ms, so any
            // step can change what the splash shows by setting it.
            BeforeRun.BeforeRun.CurrentStatus = "Příprava software pro spuštění";
            // Everything up to the matching else runs only when every start-up check reports
            // success. The result forms below are created before any update or counting can reach
            // them.
            if (BeforeRun.BeforeRun.CheckAll())
            {
                FoundEventsForm = new FoundEvents(this);
                FoundEventsFormDPH = new FoundEventsDPH(this);
                FoundEventsFormZP = new FoundEventsZP(this);

                
                // kontrola duplicitnich ico a oprav ls.
                MonitoredSubjectsSettings.repairGroups();
                BeforeRun.BeforeRun.RepairUsers();

                // Counts the groups of DIC_ORIGINAL values that occur more than once within the
                // same SKUPINA. For example, two rows with the same DIC_ORIGINAL in group 5 count
                // as one group. If the count is above zero, RepairSubjects runs. A failed query or
                // a DBNull result skips the repair.
                DatabaseResult historieIdentifikatoru = DBMonitoring.SledovaneSubjektyDPH.ExecuteScalar("SELECT COUNT(*) AS POCET FROM (SELECT DIC_ORIGINAL FROM SledovaneSubjektyDPH GROUP BY DIC_ORIGINAL, SKUPINA HAVING COUNT(*) > 1)");
                if (historieIdentifikatoru.State == DatabaseResult.StateEnum.Success)
                {
                    if (historieIdentifikatoru.Result != DBNull.Value && Convert.ToInt32(historieIdentifikatoru.Result) > 0) ImportOfSubjects.RepairSubjects.Run();
                }

                SplashScreen.runThread = false;

                // The dashboard is the current module before the settings panel is drawn and
                // before any licence or grid code runs.
                Module.CurrentModule = Module.ModuleType.DASHBOARD;

                drawModuleSettingsPanel();

                // The application type is read only when the MIR licence is present. A missing
                // setting or any other string leaves AppSettings.AppType at its current value.
                // This choice later decides which subject database and query the MIR grid uses.
                if (Licences.MirLicence)
                {
                    if (Settings.GetValue("CurrentAppType") == null)
                    {
                    }
                    else if (Settings.GetValue("CurrentAppType").Equals("CompanyData"))
                    {
                        AppSettings.AppType = AppSettings.AppTypeEnum.CompanyData;
                    }
                    else if (Settings.GetValue("CurrentAppType").Equals("FullData"))
                    {
                        AppSettings.AppType = AppSettings.AppTypeEnum.FullData;
                    }
                    else if (Settings.GetValue("CurrentAppType").Equals("PrivateData"))
                    {
                        AppSettings.AppType = AppSettings.AppTypeEnum.PrivateData;
                    }
                    else if (Settings.GetValue("CurrentAppType").Equals("FullDataExtended"))
                    {
                        AppSettings.AppType = AppSettings.AppTypeEnum.FullDataExtended;
                    }
                }

                //Account?
                if (Settings.GetValue("AccountSystem") == null)
                {
                }
                else if (Settings.GetValue("AccountSystem").Equals("WithOutAccountSystem"))
                {
                    AppSettings.AccountSystem = AppSettings.AccountSystemEnum.WithOutAccountSystem;
                }
                else if (Settings.GetValue("AccountSystem").Equals("WithAccountSystem"))
                {
                    AppSettings.AccountSystem = AppSettings.AccountSystemEnum.WithAccountSystem;
                }

                // Numeric settings below follow one rule. A null or empty string keeps the
                // AppSettings default. Any other value goes through Convert.ToInt32, so a
                // non-numeric string throws a FormatException out of this Load handler.
                if (Settings.GetValue("MIR_Actualization_Interval") == null)
                {
                }
                else if (!Settings.GetValue("MIR_Actualization_Interval").Equals(""))
                {
                    AppSettings.MIRActualizationInterval = Convert.ToInt32(Settings.GetValue("MIR_Actualization_Interval"));
                }


                // If the last MIR update plus the interval is still in the future, timer1 is set
                // to fire when that time arrives. Otherwise the interval set on timer1 before this
                // point stays. Example: last update 10:00, interval 60 minutes, now 10:45 gives 15
                // minutes, which is 900000 ms.
                if (EventsUpdate.LastUpdateMIR.AddMinutes(AppSettings.MIRActualizationInterval) > DateTime.Now)
                {
                    TimeSpan diff = EventsUpdate.LastUpdateMIR.AddMinutes(AppSettings.MIRActualizationInterval) - DateTime.Now;
                    timer1.Interval = (int)diff.TotalMilliseconds;
                }


                if (Settings.GetValue("MIR_Automatic_Actualization_Disable") == null)
                {
                }
                else if (!Settings.GetValue("MIR_Automatic_Actualization_Disable").Equals(""))
                {
                    // Any value above zero disables automatic updating. For example, "1" gives
                    // true, while "0" or "-1" gives false.
                    AppSettings.MIRAutomaticActualizationDisable = Convert.ToInt32(Settings.GetValue("MIR_Automatic_Actualization_Disable")) > 0;
                }

                // For these three settings, a null or empty value keeps the default, as in the
                // blocks around them.
                if (Settings.GetValue("AutomaticImportFromCentralToMir") != null && !Settings.GetValue("AutomaticImportFromCentralToMir").Equals("")) AppSettings.AutomaticImportFromCentralToMir = Convert.ToInt32(Settings.GetValue("AutomaticImportFromCentralToMir")) > 0;
                if (Settings.GetValue("AutomaticImportFromCentralToMdph") != null && !Settings.GetValue("AutomaticImportFromCentralToMdph").Equals("")) AppSettings.AutomaticImportFromCentralToMdph = Convert.ToInt32(Settings.GetValue("AutomaticImportFromCentralToMdph")) > 0;
                if (Settings.GetValue("AutomaticImportFromCentralToMzp") != null && !Settings.GetValue("AutomaticImportFromCentralToMzp").Equals("")) AppSettings.AutomaticImportFromCentralToMzp = Convert.ToInt32(Settings.GetValue("AutomaticImportFromCentralToMzp")) > 0;


                if (Settings.GetValue("DPH_Actualization_Hour") == null)
                {
                }
                else if (!Settings.GetValue("DPH_Actualization_Hour").Equals(""))
                {
                    AppSettings.DPHActualizationHour = Convert.ToInt32(Settings.GetValue("DPH_Actualization_Hour"));
                }

                if (Settings.GetValue("DPH_Actualization_FromHTML_Disable") == null)
                {
                }
                else if (!Settings.GetValue("DPH_Actualization_FromHTML_Disable").Equals(""))
                {
                    AppSettings.DPHActualizationFromHTMLDisable = Convert.ToInt32(Settings.GetValue("DPH_Actualization_FromHTML_Disable")) > 0;
                }

                if (Settings.GetValue("DPH_Actualization_FromHTML_Day") == null)
                {
                }
                else if (!Settings.GetValue("DPH_Actualization_FromHTML_Day").Equals(""))
                {
                    AppSettings.DPHActualizationFromHTMLDay = Convert.ToInt32(Settings.GetValue("DPH_Actualization_FromHTML_Day"));
                }

                if (Settings.GetValue("Export_Encoding") == null)
                {
                }
                else if (!Settings.GetValue("Export_Encoding").Equals(""))
                {
                    AppSettings.ExportEncoding = Convert.ToInt32(Settings.GetValue("Export_Encoding"));
                }

                // A missing or empty value shows the MIR detail window. Otherwise only exactly 1
                // shows it: "2" or "0" hides it.
                if (Settings.GetValue("ShowMirDetailWindow") == null || Settings.GetValue("ShowMirDetailWindow").Length == 0)
                {
                    AppSettings.ShowMirDetailWindow = true;
                }
                else AppSettings.ShowMirDetailWindow = Convert.ToInt32(Settings.GetValue("ShowMirDetailWindow")) == 1 ? true : false;


                // del1 and del2 hold the companion functions, while the static events get the
                // ...Changed methods. del3 and appRestartDel are only stored here; no event is
                // subscribed for them in this method.
                del1 = new EventsUpdate.EventsUpdateStateChangedDelegate(EventsUpdateStateFce);
                EventsUpdate.EventsUpdateStateChanged += new EventsUpdate.EventsUpdateStateChangedDelegate(EventsUpdateStateChanged);

                del2 = new EventsUpdate.EventsUpdatePercentChangeDelegate(EventsUpdatePercentChangedFce);
                EventsUpdate.EventsUpdatePercentChange += new EventsUpdate.EventsUpdatePercentChangeDelegate(EventsUpdatePercentChanged);

                del3 = new EventsUpdate.UpdateAdisNeededHandler(EventsUpdate_UpdateAdisNeededFce);

                appRestartDel = new EventsUpdate.ApplicationRestartNeededHandler(EventsUpdate_ApplicationRestartNeededFce);

                CountFoundEvents();


                //Nastavení Pracovního prostoru
                MdbDataView mir = mainWindowMIR1.mdbDataView1;
                // The MIR grid runs its query over external tables attached by name, so every
                // table the SQL uses must be added first. Vysledky is added now, Subjekty in the
                // branch below, and StavRizeni after the branch.
                mir.TemporaryFilesFolder = ApplicationFolders.CommonApplicationData.TemporaryFolder;
                mir.ExternalTables.Add(Vysledky.GetThisDatabase(), Databases.Vysledky.TablesDefinition.Vysledky.Name);

                // CompanyData reads the debtor name from NAZEVOSOBY in the database returned by
                // GetThisDatabase. Every other type reads OSOBA from the database returned by
                // GetThisDatabaseFull. Both queries return the same seven columns in the same
                // order.
                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                {
                    mir.ExternalTables.Add(Subjekty.GetThisDatabase(), Databases.DataSubjekty.TablesDefinition.Subjekty.Name);
                    // Innermost step: the newest MYID for each SPISZNACKA, limited to 100, where
                    // DRUHSTAVRIZENI is set, VEDLDOKUMENT is 0 and DATUMPRAVNIMOCI is empty. Next,
                    // only unread rows (PRECTENO = 0) are kept. Then they are joined to active
                    // Subjekty rows with the role given in the query. Finally StavRizeni is
                    // left-joined for the description and the UPADEK column.
                    mir.SqlQuery = "SELECT TBL1.DLUZNIK, TBL1.SPISZNACKA, TBL1.TYPTEXT, TBL1.CAS, TBL2.POPIS AS DRUHSTAVRIZENI, TBL2.UPADEK, TBL1.TYP FROM (SELECT TBL1.ID, TBL2.NAZEVOSOBY AS DLUZNIK, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.CAS, TBL1.MYID, TBL1.DRUHSTAVRIZENI FROM (SELECT TBL1.ID, TBL2.SPISZNACKA, TYP, TYPTEXT, CAS, DRUHSTAVRIZENI, MYID FROM (SELECT TOP 100 MAX(MYID) AS ID FROM `Vysledky` AS `TBL1` WHERE Len( `DRUHSTAVRIZENI` ) > '0' AND VEDLDOKUMENT = 0 And Len(DATUMPRAVNIMOCI) = 0 GROUP BY `TBL1`.`SPISZNACKA` ORDER BY MAX(MYID) DESC) AS TBL1 INNER JOIN VYSLEDKY AS TBL2 ON TBL1.ID = TBL2.MYID WHERE TBL2.PRECTENO = 0) AS TBL1 INNER JOIN Subjekty AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK' And TBL2.STATE = 'ACTIVE')  AS TBL1 LEFT JOIN StavRizeni AS TBL2 ON TBL1.DRUHSTAVRIZENI = TBL2.NAZEV ORDER BY TBL1.ID DESC";

                }
                else
                {
                    mir.ExternalTables.Add(Subjekty.GetThisDatabaseFull(), Databases.DataSubjekty.TablesDefinition.Subjekty.Name);
                    mir.SqlQuery = "SELECT TBL1.DLUZNIK, TBL1.SPISZNACKA, TBL1.TYPTEXT, TBL1.CAS, TBL2.POPIS AS DRUHSTAVRIZENI, TBL2.UPADEK, TBL1.TYP FROM (SELECT TBL1.ID, TBL1.IDENTIFIKATOR, TBL2.OSOBA AS DLUZNIK, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.CAS, TBL1.DRUHSTAVRIZENI FROM (SELECT TBL1.ID, TBL2.IDENTIFIKATOR, TBL2.SPISZNACKA, TYP, TYPTEXT, CAS, DRUHSTAVRIZENI, MYID FROM (SELECT TOP 100 MAX(MYID) AS ID FROM `Vysledky` AS `TBL1` WHERE Len( `DRUHSTAVRIZENI` ) > '0' AND VEDLDOKUMENT = 0 And Len(DATUMPRAVNIMOCI) = 0 GROUP BY `TBL1`.`SPISZNACKA` ORDER BY MAX(MYID) DESC) AS TBL1 INNER JOIN VYSLEDKY AS TBL2 ON TBL1.ID = TBL2.MYID WHERE TBL2.PRECTENO = 0) AS TBL1 INNER JOIN Subjekty AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK' And TBL2.STATE = 'ACTIVE') AS TBL1 LEFT JOIN StavRizeni AS TBL2 ON TBL1.DRUHSTAVRIZENI = TBL2.NAZEV ORDER BY TBL1.ID DESC";
                }

                // StavRizeni must be attached because the query LEFT JOINs it. Without it, the
                // query could not resolve that table.
                mir.ExternalTables.Add(Vysledky.GetThisDatabase(), Databases.Vysledky.TablesDefinition.StavRizeni.Name);

                // DataLoaded hides columns 5 and 6, which are UPADEK and TYP in this SELECT list.
                mir.DataLoaded += new MdbDataView.DataLoadedEventHandler(this.DataLoaded);
                
                MdbDataView dph = mainWindowDPH1.mdbDataView1;
                dph.TemporaryFilesFolder = ApplicationFolders.CommonApplicationData.TemporaryFolder;
                dph.ColumnHeadersVisible = true;
                dph.ExternalTables.Add(VysledkyDPH.GetThisDatabase(), Databases.VysledkyDPH.TablesDefinition.SubjektyDPH.Name);
                dph.ExternalTables.Add(SledovaneSubjektyDBDPH.GetThisDatabase(), Databases.SledovaneSubjektyDPH.TablesDefinition.SledovaneSubjektyDPH.Name);
                dph.ExternalTables.Add(SledovaneSubjektyDBDPH.GetThisDatabase(), Databases.SledovaneSubjektyDPH.TablesDefinition.SkupinyDPH.Name);
                // Returns up to 100 current (HISTORIE <> 1) unread subjects that match at least
                // one of these: not a VAT payer, unreliable, not found, or STAV_UCTY = 3 in a
                // group with KONTROLOVAT_UCTY = 1. The 11 columns in SELECT order are the indexes
                // 0 to 10 that DataLoadedDPH uses.
                dph.SqlQuery = "SELECT TOP 100 TBL1.DIC, TBL1.NAZEV, TBL1.PLATCE_DPH, TBL1.NESPOLEHLIVY_PLATCE_TEXT, TBL1.NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, TBL1.CELKOVY_STAV, TBL1.CELKOVY_STAV_UCTY, TBL1.STAV_UCTY, TBL2.ID AS SKUPINA, NULL AS LAST_UPDATE, TBL1.NALEZENO FROM SubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.ID_SKUPINY = TBL2.ID WHERE TBL1.HISTORIE <> 1 AND TBL1.PRECTENO = 0 AND (TBL1.PLATCE_DPH = 'NE' OR TBL1.NESPOLEHLIVY_PLATCE = 'ANO' OR TBL1.NALEZENO = 'NE' OR (TBL1.STAV_UCTY = 3 AND TBL2.KONTROLOVAT_UCTY = 1)) ORDER BY TBL1.ID DESC";

                dph.DataLoaded += new MdbDataView.DataLoadedEventHandler(this.DataLoadedDPH);

                MdbDataView zp = mainWindowZP1.mdbDataView1;
                zp.TemporaryFilesFolder = ApplicationFolders.CommonApplicationData.TemporaryFolder;
                zp.ColumnHeadersVisible = true;
                zp.ExternalTables.Add(VysledkyZP.GetThisDatabase(), Databases.VysledkyZP.TablesDefinition.VysledkyZP.Name);
                // Returns up to 100 unread rows whose STATUS is not NOTDEBTOR, newest ID first.
                // The five columns map to indexes 0 to 4 in DataLoadedZP.
                zp.SqlQuery = "SELECT TOP 100 IC, NAZEV, ADRESA, DLUH, TYP FROM VysledkyZP WHERE STATUS <> 'NOTDEBTOR' AND PRECTENO = 0 ORDER BY ID DESC";

                zp.DataLoaded += new MdbDataView.DataLoadedEventHandler(this.DataLoadedZP);


                LoadUnfinishedDphUpdate();
                
                SUpdate.NewVersionAvailable += new SUpdate.NewVersionAvailableDelegate(SoftwareUpdate_NewVersionAvailable);
                NewVerDeleg = new SUpdate.NewVersionAvailableDelegate(SoftwareUpdate_NewVersionAvailableInvoked);

                ServerResponse status = Communication.Internet.CheckConnection(null);

                // Ends the splash thread's polling loop. Its last refresh can be up to 100 ms
                // later.
                SplashOK = true;

                mainWindowDPH1.ImportIdentifiers.ChoiceExtension = AppSettings.QuickImportDphEnabled;
                

                this.Show();
                this.BringToFront();
                this.Visible = true;
                ShowInTaskbar = true;

                CheckNewEventsCount(true);

                // When automatic updating is disabled, both timers are stopped.
                // DateTimeOfNextUpdate is still computed from timer1.Interval below.
                if (!AppSettings.MIRAutomaticActualizationDisable) timer1.Start();
                else
                {
                    timer1.Stop();
                    timer2.Stop();
                }

                DateTimeOfNextUpdate = DateTime.Now.AddMilliseconds(timer1.Interval);
                Timer2Text = DateTime.Now.AddMilliseconds(timer1.Interval);

                EventsUpdateLog.Initialize();
                MessagesDownload.Initialize();

                SUpdate.CheckNewVersion(true);

                menuStrip1.Renderer = new myToolStripRenderer();
                mainWindowMIR1.label5.Text = "Verze databáze: " + EventDatabase.DatabaseVersion;

                // The handlers are subscribed before the three reload calls. The reloads then
                // apply the current licence state once, and later changes arrive through the
                // events.
                Licences.MirLicenceChanged += new Licences.MirLicenceChangedDelegate(Licences_MirLicenceChanged);
                Licences.MDPHLicenceChanged += new Licences.MDPHLicenceChangedDelegate(Licences_MDPHLicenceChanged);
                Licences.MZPLicenceChanged += new Licences.MZPLicenceChangedDelegate(Licences_MZPLicenceChanged);
                ReloadMirLicence();
                ReloadMDPHLicence();
                ReloadZPLicence();

                // Program can ask for one events update of a chosen module straight after
                // start-up.
                if (Program.runEventsUpdateAfterStart) EventsUpdate.RunEventsUpdate(Program.runEventsUpdateAfterStartModule, false);

                // Retrieval starts last, after each grid's external tables, query and DataLoaded
                // handler are in place, so the first load already gets its column setup.
                mir.StartRetrieving();
                dph.StartRetrieving();
                zp.StartRetrieving();
            }
            else
            {
                if (BeforeRun.BeforeRun.Ex != null)
                {
                    // Shows the stored exception's message followed by its stack trace. The form
                    // is closed afterwards in both cases.
                    MessageBox.Show(this, BeforeRun.BeforeRun.Ex.Message + BeforeRun.BeforeRun.Ex.StackTrace);
                }
                else
                {
                    MessageBox.Show(this, "Neznámá chyba při spuštění. Program bude nyní ukončen.");
                }
                
                this.Close();
            }
        }

        /// <summary>
        /// Runs on the splash thread, which has no message loop of its own. For that reason the
        /// picture and the status line are repainted by explicit Refresh calls on each pass.
        /// </summary>
        private void ShowSplashWindow()
        {
            SplashScreen sw = new SplashScreen();
            sw.Show();
            sw.Update();
            
            while (!SplashOK)  //konec se provede, az jsou hotova vsechna kontroly pri startu
            {

                sw.pictureBox2.Refresh();
                // CurrentStatus is a static string written by the UI thread. A new text appears
                // here within about 100 ms.
                sw.statusLine.Text = BeforeRun.BeforeRun.CurrentStatus;
                sw.statusLine.Refresh();
                Thread.Sleep(100);
            }

            // Only closes the splash if this form still exists; after a failed start this form may
            // already be closed. Disposed rather than closed: under Mono a Close is ignored while a
            // message box of the main thread is the active form, and the splash stayed on top.
            if(!this.IsDisposed) sw.Dispose();
        }

        private void DataLoaded()
        {
            // Indexes follow the SELECT order of the MIR query: 0 DLUZNIK, 1 SPISZNACKA, 2
            // TYPTEXT, 3 CAS, 4 DRUHSTAVRIZENI, 5 UPADEK, 6 TYP. Changing the query without
            // updating these indexes hides or resizes the wrong columns.
            MdbDataView mir = mainWindowMIR1.mdbDataView1;

            mir.Columns[0].Width = 200;
            mir.Columns[1].Width = 115;
            mir.Columns[2].Width = 210;
            mir.Columns[3].Width = 140;
            mir.Columns[4].Width = 138;
            mir.Columns[5].Visible = false;
            mir.Columns[6].Visible = false;

            // In Fill mode, the visible columns share the grid width by their FillWeight.
            foreach (DataGridViewColumn col in mir.Columns)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
        }

        private void DataLoadedDPH()
        {
            // Indexes follow the SELECT order set in Load. Hiding 2, 3, 4, 7, 8, 9 and 10 leaves
            // only DIC, NAZEV, CELKOVY_STAV and CELKOVY_STAV_UCTY visible.
            MdbDataView dph = mainWindowDPH1.mdbDataView1;

            dph.Columns[0].HeaderText = "DIČ";
            dph.Columns[1].HeaderText = "Název";
            dph.Columns[2].HeaderText = "Plátce DPH";
            dph.Columns[2].Visible = false;
            dph.Columns[3].HeaderText = "Nespolehlivý plátce";
            dph.Columns[3].Visible = false;
            dph.Columns[4].HeaderText = "Zveřejněno";
            dph.Columns[4].Visible = false;
            dph.Columns[5].HeaderText = "Aktuální stav nespolehlivosti";
            dph.Columns[6].HeaderText = "Aktuální stav účtů";
            dph.Columns[9].HeaderText = "Skupina";

            dph.Columns[0].Width = 100;
            dph.Columns[1].Width = 150;
            dph.Columns[5].Width = 250;
            dph.Columns[6].Width = 200;
            dph.Columns[9].Width = 100;

            dph.Columns[7].Visible = false;
            dph.Columns[8].Visible = false;
            dph.Columns[9].Visible = false;
            dph.Columns[10].Visible = false;

            foreach (DataGridViewColumn col in dph.Columns)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
        }

        private void DataLoadedZP()
        {
            // All five ZP columns stay visible. Their indexes follow IC, NAZEV, ADRESA, DLUH, TYP
            // from the query set in Load.
            MdbDataView zp = mainWindowZP1.mdbDataView1;

            zp.Columns[0].HeaderText = "IČ";
            zp.Columns[1].HeaderText = "Název";
            zp.Columns[2].HeaderText = "Adresa";
            zp.Columns[3].HeaderText = "Výše dluhu (v Kč)";
            zp.Columns[4].HeaderText = "Zdravotní pojišťovna";

            zp.Columns[0].Width = 100;
            zp.Columns[1].Width = 270;
            zp.Columns[2].Width = 200;
            zp.Columns[3].Width = 140;
            zp.Columns[4].Width = 160;

            foreach (DataGridViewColumn col in zp.Columns)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
        }

        private void ResultWindows_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void monitorovanéSubjektyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Blocks the dialog when the current module has no activated licence. The dashboard
            // module is not in this test, so it always passes.
            if ((Module.CurrentModule == Module.ModuleType.IR && !Licences.MirLicence) ||
                 (Module.CurrentModule == Module.ModuleType.DPH && !Licences.MDPHLicence) ||
                 (Module.CurrentModule == Module.ModuleType.ZP && !Licences.MZPLicence))
            {
                MessageBox.Show(this, String.Format("Licence modulu {0} zatím nebyla aktivována. Nelze spravovat identifikátory.\n\nLicenci aktivujte níže nebo kontaktujte společnost syleLin.",
                    Module.CurrentModuleName), "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The early returns happen before the timers are stopped, so timer state stays as it
            // was.
            if (EventsUpdate.IsRunning)
            {
                MessageBox.Show(this, "Aktuálně probíhá aktualizace, nelze upravovat monitorované subjekty", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Both timers stay stopped while the modal dialog is open, so no timed update starts
            // during editing. They are started again after every path below.
            timer2.Stop();
            timer1.Stop();

            if (Registration.HasUser)
            {
                using (MonitoredSubjects monitSubject = new MonitoredSubjects())
                {

                    DialogResult result = monitSubject.ShowDialog(this);
                    // Both Yes and OK start an events update of the current module. Yes also sets
                    // RunDphModule to 1 first.
                    if (result == DialogResult.Yes || result == DialogResult.OK)
                    {
                        if (result == DialogResult.Yes)
                        {
                            EventsUpdate.RunDphModule = 1;
                        }
                        EventsUpdate.RunEventsUpdate(Module.CurrentModule, false);
                    }
                }
                GC.SuppressFinalize(this);
            }
            else
            {
                MessageBox.Show(this, "Nejprve se musíte zaregistrovat.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            timer2.Start();
            timer1.Start();
        }

        private void aktualizaceUdálostíToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void oÚčtuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Authorizes against the server before the account dialog opens.
            syleLinServer.Authorize(true);

            using (AccountInformation accInfo = new AccountInformation())
            {
                accInfo.ShowDialog(this);
                accInfo.Dispose();
            }
        }

        private void složkaAppDataToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Opens Explorer on a fixed subfolder of the common application data folder. The path
            // is joined with backslashes.
            Process.Start("explorer.exe", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\syleLin\\");
        }

        private void aktualizaceUdálostíToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            EventsUpdate.RunEventsUpdate(Module.CurrentModule, false);
        }

        private void smazatUživateleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Every Registration row is deleted and a single row with ID '1' is inserted. The
            // delete must come first so only one row remains. The reload then brings Registration
            // state, such as HasUser, in line with the emptied row.
            MonitoringMdbClient.ExecuteNonQuery("DELETE FROM Registration", MonitoringDatabase.Config);
            MonitoringMdbClient.ExecuteNonQuery("INSERT INTO Registration (ID) VALUES('1')", MonitoringDatabase.Config);
            Registration.ReloadRegistration();
        }

        private void zprávyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Registration.HasUser)
            {
                // The message dialog is shown modally and only when a user is registered.
                UserMails usMails = new UserMails();
                usMails.ShowDialog(this);
            }
            else
            {
                MessageBox.Show(this, "Nejprve se musíte zaregistrovat.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void kontaktyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example/kontakt");
        }

        private void kontaktovatTechnickouPodporuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example/kontakt");
        }

        /// <summary>
        /// Stops timer3 and brings the window back into view. Then it acts on pending flags in
        /// order of priority: an ADIS change first, then a required restart, otherwise resetting
        /// the found-event counters.
        /// </summary>
        private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e)
        {
            timer3.Stop();
            NotifyIconClick = true;
            WindowState = FormWindowState.Normal;
            this.Show();
            this.BringToFront();


            if (ADIS_CHANGE)
            {
                MessageBox.Show(this, "Aplikace Monitoring obchodních partnerů vyžaduje aktualizaci ADIS modulu. Aplikace bude restartována.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The form is closed before the updater process is started, so the new process
                // starts while this instance is shutting down.
                Close();
                Process.Start(Path.Combine(Files.ExecutionDirectory, "MonitoringUpdateADIS.exe"));
            }
            else if (RESTART_NEEDED)
            {
                MessageBox.Show(this, "Aplikace Monitoring obchodních partnerů vyžaduje restart." + "" + "\nDůvod: " + RESTART_REASON + "\n\nAplikace bude restartována.", 
                    "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Close();
                // Restarts this executable with "-r " followed by RESTART_PARAMS. The reason text
                // was already shown to the user above.
                Process.Start(Path.Combine(Files.ExecutionDirectory, "Monitoring.exe"), "-r " + RESTART_PARAMS);
            }
            else
            {
                // When no restart is pending, clicking the balloon counts as seeing the results,
                // so all four found-event counters drop to zero.
                EventsUpdate.CountOfFoundEventsDPH = 0;
                EventsUpdate.CountOfFoundEventsMIR = 0;
                EventsUpdate.CountOfFoundEventsZP = 0;
                EventsUpdate.CountOfFoundEventsNewInsolvencyMIR = 0;
            }
        }

        private void ResultWindows_Enter(object sender, EventArgs e)
        {

        }

        private void ResultWindows_Leave(object sender, EventArgs e)
        {
        }

        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            // A left click toggles between Normal and Minimized. A maximized window keeps its
            // state, but NotifyIconClick is still set. Other buttons change nothing.
            if (e.Button == MouseButtons.Left)
            {
                if (this.WindowState == FormWindowState.Normal)
                {
                    WindowState = FormWindowState.Minimized;
                }
                else if (this.WindowState == FormWindowState.Minimized)
                {
                    WindowState = FormWindowState.Normal;
                }
                NotifyIconClick = true;
            }
        }

        private void notifyIcon1_BalloonTipClosed(object sender, EventArgs e)
        {
            // Clears the flag that the balloon click and the tray click set.
            NotifyIconClick = false;
        }

        private void notifyIcon1_BalloonTipShown(object sender, EventArgs e)
        {
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Shows the quick-import history as a modal dialog owned by this form.
            QuickImportHistory qIH = new QuickImportHistory();
            qIH.ShowDialog(this);
        }
    }
}
