/*
 * Runs the startup preparation of the data files and reports progress through a static status
 * property and its event. CheckAll takes a fixed path: Poznamky.Load, clearing of temporary files
 * and .ldb lock files, an optional compaction of the two data folders, creation of missing Access
 * database files and tables by the numbered _NN methods, cross-database table linking, then
 * registration, settings, licences and proxy checks, and finally closing of shared connections.
 * Any exception stops the sequence, is logged, is kept in Ex, and makes CheckAll return false.
 * checkFolders, UnLinkAllTables, RepairUsers and several _NN methods are public and can also be
 * called on their own.
 */
using MdbDatabase;
using MdbObjectType;
using Monitoring.DatabasesIR;
using Monitoring.Databases.Config;
using System;
using System.Configuration;
using System.Data.Odbc;
using System.IO;

namespace Monitoring.BeforeRun
{
    /// <summary>
    /// All state is static, so the status text, the event subscribers and the last error are shared
    /// by every caller in the process, and a second call to CheckAll works on the same values as
    /// the first.
    /// </summary>
    class BeforeRun
    {
        /// <summary>
        /// Backing value for CurrentStatus; it starts as an empty string and changes only through
        /// the setter, so the event and the stored text stay in step.
        /// </summary>
        static string CurrentStatusValue = "";
        /// <summary>
        /// Handlers receive the new status text exactly as it was assigned to CurrentStatus.
        /// </summary>
        public delegate void StatusChangedHandler(string status);
        /// <summary>
        /// Raised synchronously on the thread that assigns CurrentStatus, so a slow handler delays
        /// the startup step that follows the assignment.
        /// </summary>
        public static event StatusChangedHandler StatusChanged;
        /// <summary>
        /// Set only in the catch block of CheckAll and never cleared by the code here, so after a
        /// failed run and a later successful one it still holds the older exception; read it only
        /// when CheckAll has just returned false.
        /// </summary>
        public static System.Exception Ex { get; set; }

        /// <summary>
        /// Assigning a value stores it and then notifies subscribers; the event fires on every
        /// assignment, even when the same text is assigned twice in a row.
        /// </summary>
        public static string CurrentStatus
        {
            set
            {
                // The value is stored before the event is raised, so a handler that reads
                // CurrentStatus instead of its argument already sees the new text.
                CurrentStatusValue = value;
                // The null-conditional call means an assignment with no subscribers is a plain
                // store and does not throw.
                StatusChanged?.Invoke(value);
            }
            get
            {
                return CurrentStatusValue;
            }
        }

        /// <summary>
        /// Returns true only when every step below finished without an exception; the first step
        /// that throws skips all remaining steps, including the closing of connections at the end.
        /// </summary>
        public static bool CheckAll()
        {
            try
            {
                // načtení poznámek pro IR modul
                Poznamky.Load();
                
                // Kontrola a tvorba složek
                CurrentStatus = "Příprava datových souborů";

                // TruncateTemporaryFolder enumerates the configured temporary folder, and
                // DirectoryInfo.GetFiles throws DirectoryNotFoundException when that folder is
                // missing; CheckAll does not create folders itself, so checkFolders has to have
                // run earlier or the catch below returns false.
                TruncateTemporaryFolder();
                // Lock files are removed before compaction and before any database is opened by
                // the schema checks below, so stale .ldb files from an earlier session are gone
                // when those steps start.
                DeleteLDBFiles();

                // A missing key or the exact text "0" skips compaction; any other value, including
                // "1", "no" or "false", turns it on. Example: StartUpCompact = "false" passes both
                // tests and compaction runs.
                if (ConfigurationManager.AppSettings["StartUpCompact"] != null && ConfigurationManager.AppSettings["StartUpCompact"] != "0")
                {
                    CurrentStatus = "Optimalizace databází";
                    // The two data folders are compacted one after the other; if the first call
                    // throws, the second is skipped and CheckAll returns false.
                    DataFiles.compact(ApplicationFolders.CommonApplicationData.ApplicationData);
                    DataFiles.compact(ApplicationFolders.CommonApplicationData.ApplicationDataFull);
                }

                // kontrola databází
                CurrentStatus = "Kontrola databází";
                // Runs after the optional compaction, so the schema checks and table links below
                // work on the compacted files.
                checkDatabases();

                //načtení informací o registraci 
                CurrentStatus = "Načítání informací o registraci";
                // This and the following loads run only after checkDatabases has returned, so the
                // configuration database file and its tables have been checked or created before
                // anything is read.
                Registration.ReloadRegistration();

                //načtení ostatních nastavensí 
                CurrentStatus = "Načítání ostatních nastavení";
                Settings.ReloadSettings();
                // ReloadSettings runs before Registration.Initialize, and registration data were
                // reloaded two steps earlier; keep this order when adding steps between them.
                Registration.Initialize();

                CurrentStatus = "Načítání licencí uživatele";
                Licences.Initialize();

                CurrentStatus = "Kontrola nastavení proxy serveru";
                ProxyIniHandler.CheckProxyIniFile();

                CurrentStatus = "Dokončování přípravy spuštění";
                // Both shared connection sets are closed as the last step, so connections opened
                // during the checks are not left open once startup preparation is done; this line
                // is skipped when an earlier step throws.
                AdodbConnections.CloseAllConnections();
                OledbConnectionClass.CloseAllConnections();

                return true;
            }
            catch (System.Exception err)
            {
                // Any exception from any step lands here: it is logged under "ApplicationError",
                // stored in Ex for the caller and reported as false instead of being rethrown.
                Program.Logger.Error("ApplicationError", err);
                Ex = err;
                return false;
            }
        }

        /// <summary>
        /// Creates each application folder that does not exist yet. Directory.CreateDirectory also
        /// creates missing parent folders, so the order of the checks does not matter for
        /// correctness; Root is simply checked first. Exceptions such as access denied are not
        /// caught here and reach the caller.
        /// </summary>
        public static void checkFolders()
        {
            // The Exists test only skips the call; CreateDirectory itself does nothing for a
            // folder that already exists.
            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.Root))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.Root);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.Backup))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.Backup);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.ApplicationData))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.ApplicationData);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.ApplicationDataFull))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.ApplicationDataFull);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.ApplicationDataZP))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.ApplicationDataZP);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.ApplicationDataDPH))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.ApplicationDataDPH);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.ApplicationExportDataDPH))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.ApplicationExportDataDPH);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.UserData))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.UserData);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.TemporaryFolder))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.TemporaryFolder);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.Updates))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.Updates);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.MessagesContainer))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.MessagesContainer);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.CommunicatorContainer))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.CommunicatorContainer);
            }

            if (!Directory.Exists(ApplicationFolders.CommonApplicationData.Log))
            {
                Directory.CreateDirectory(ApplicationFolders.CommonApplicationData.Log);
            }
        }


        /// <summary>
        /// Each _NN call makes sure one Access database file exists and holds its tables, and
        /// LinkAllTables runs last because every link needs both its source and its target database
        /// to exist. The calls do not run in numeric order: _13 runs before _09, and _10 runs
        /// before _11.
        /// </summary>
        private static void checkDatabases()
        {
            // Předkontrola nebo tvorba souborů pro konfigurační databázi
            _00_CheckConfigFiles();

            // Předkontrola nebo tvorba databáze sledovaných subjektů
            _01_CheckDatabaseOfMonitoredSubjects();

            // Předkontrola nebo tvorba souborů pro databázi subjektů
            _02_CheckDatabaseOfSubjects();

            // Předkontrola nebo tvorba databáze pro zprávy určené uživateli
            _03_CheckMessagesForUserFiles();

            // Předkontrola nebo tvorba souborů pro výsledky
            _04_CheckVysledkyFiles();

            // Filtry
            _06_Filtry();

            // Udalosti Změny
            _07_EventsUpdateLog();

            // Předkontrola nebo tvorba databáze sledovaných subjektů pro DPH
            _08_CheckDatabaseOfMonitoredSubjectsDPH();

            // Předkontrola nebo tvorba databáze sledovaných subjektů pro Central
            _13_CheckDatabaseOfMonitoredSubjectsCentral();

            // Předkontrola nebo tvorba souborů pro výsledky DPH
            _09_CheckVysledkyDPHFiles();

            // Předkontrola nebo tvorba souborů pro data ZP
            _10_ZP_CheckDataDatabase();

            // Předkontrola nebo tvorba souborů pro sledované subjekty ZP
            _11_CheckDatabaseOfMonitoredSubjectsZP();

            // Předkontrola nebo tvorba souborů pro výsledky ZP
            _12_ZP_CheckDataDatabaseVysledky();

            // Předkontrola nebo tvorba souborů pro výsledky HisotrieDPH
            _14_CheckHistoryDPHDatabase();

            // sestavení vazeb databázi
            LinkAllTables();
            
        }













        /// <summary>
        /// Removes the same cross-database links that LinkAllTables creates, addressing each one by
        /// its target database and its name in that target. When a link is added to or removed from
        /// LinkAllTables, this list has to change with it, or links will be left behind.
        /// </summary>
        public static void UnLinkAllTables()
        {
            MdbObjectType.MdbDatabaseClass ConfigDatabase = Databases.Config.Config.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SubjektyDatabase = Databases.DataSubjekty.Subjekty.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SubjektyDatabaseFull = Databases.DataSubjekty.Subjekty.GetThisDatabaseFull();
            MdbObjectType.MdbDatabaseClass DataZPDatabase = Databases.DataZP.DataZP.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SledovaneSubjektyDatabase = Databases.SledovaneSubjekty.SledovaneSubjektyDB.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SledovaneSubjektyDatabaseDPH = Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SledovaneSubjektyDatabaseZP = Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass VysledkyDatabase = Databases.Vysledky.Vysledky.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass VysledkyDPHDatabase = Databases.VysledkyDPH.VysledkyDPH.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass VysledkyZPDatabase = Databases.VysledkyZP.VysledkyZP.GetThisDatabase();

            // A table linked under another name is removed under that name, so full subject data
            // appear here as "SubjektyFull" and not under the Subjekty definition name.
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabase, Databases.DataSubjekty.TablesDefinition.Subjekty.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyDatabase, Databases.DataSubjekty.TablesDefinition.Subjekty.Name);
            // These literals must match the fourth argument passed to LinkTable in LinkAllTables;
            // a mismatch leaves the linked table in place.
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabase, "SubjektyFull");
            MdbDatabaseManager.UnLinkTable(VysledkyDatabase, "SubjektyFull");

            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailSledIdent.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseSledIdent.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailProfiles.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseProfiles.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseDPH, Databases.Config.TablesDefinition.MIRModuleExportFileMailSledIdentDPH.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseDPH, Databases.Config.TablesDefinition.MIRModuleExportDatabaseSledIdentDPH.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseDPH, Databases.Config.TablesDefinition.MIRModuleExportDatabaseUctySledIdentDPH.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseDPH, Databases.Config.TablesDefinition.MIRModuleExportFileMailProfilesDPH.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseDPH, Databases.Config.TablesDefinition.MIRModuleExportDatabaseProfilesDPH.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseDPH, Databases.Config.TablesDefinition.MIRModuleExportDatabaseUctyProfilesDPH.Name);

            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseZP, Databases.Config.TablesDefinition.ZPModuleExportFileMailSledIdent.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseZP, Databases.Config.TablesDefinition.ZPModuleExportDatabaseSledIdent.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseZP, Databases.Config.TablesDefinition.ZPModuleExportFileMailProfiles.Name);
            MdbDatabaseManager.UnLinkTable(SledovaneSubjektyDatabaseZP, Databases.Config.TablesDefinition.ZPModuleExportDatabaseProfiles.Name);

            // Results databases for the two modules get the identification tables of their own
            // module only, matching the LinkAllTables calls for VysledkyDPHDatabase and
            // VysledkyZPDatabase.
            MdbDatabaseManager.UnLinkTable(VysledkyDPHDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailSledIdentDPH.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyDPHDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseSledIdentDPH.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyDPHDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseUctySledIdentDPH.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyZPDatabase, Databases.Config.TablesDefinition.ZPModuleExportFileMailSledIdent.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyZPDatabase, Databases.Config.TablesDefinition.ZPModuleExportDatabaseSledIdent.Name);

            MdbDatabaseManager.UnLinkTable(VysledkyDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailSledIdent.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseSledIdent.Name);

            MdbDatabaseManager.UnLinkTable(VysledkyDatabase, Databases.SledovaneSubjekty.TablesDefinition.SledovaneSubjekty.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyDatabase, Databases.SledovaneSubjekty.TablesDefinition.Skupiny.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyDatabase, Databases.SledovaneSubjekty.TablesDefinition.Uzivatele.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyDPHDatabase, Databases.SledovaneSubjektyDPH.TablesDefinition.SledovaneSubjektyDPH.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyDPHDatabase, Databases.SledovaneSubjektyDPH.TablesDefinition.SkupinyDPH.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyDPHDatabase, Databases.SledovaneSubjektyDPH.TablesDefinition.UzivateleDPH.Name);
            // The accounts table of the DPH subject database is linked into the DPH results
            // database as "SledovaneUctyDPH", so it is removed by that name.
            MdbDatabaseManager.UnLinkTable(VysledkyDPHDatabase, "SledovaneUctyDPH");

            // ZP results receive data, subject, group and user tables from two different
            // databases, and all four links are removed here.
            MdbDatabaseManager.UnLinkTable(VysledkyZPDatabase, Databases.DataZP.TablesDefinition.Data.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyZPDatabase, Databases.SledovaneSubjektyZP.TablesDefinition.SledovaneSubjektyZP.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyZPDatabase, Databases.SledovaneSubjektyZP.TablesDefinition.SkupinyZP.Name);
            MdbDatabaseManager.UnLinkTable(VysledkyZPDatabase, Databases.SledovaneSubjektyZP.TablesDefinition.UzivateleZP.Name);
        }

        /// <summary>
        /// Each LinkTable call takes a source database, the table name there and a target database,
        /// plus an optional name the linked table gets in the target. Shared data therefore live in
        /// one file and are reached from the other files through links; for example subjects are
        /// stored once in the subject database and appear in both the monitored-subjects and the
        /// results databases.
        /// </summary>
        public static void LinkAllTables()
        {
            MdbObjectType.MdbDatabaseClass ConfigDatabase = Databases.Config.Config.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SubjektyDatabase = Databases.DataSubjekty.Subjekty.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SubjektyDatabaseFull = Databases.DataSubjekty.Subjekty.GetThisDatabaseFull();
            MdbObjectType.MdbDatabaseClass DataZPDatabase = Databases.DataZP.DataZP.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SledovaneSubjektyDatabase = Databases.SledovaneSubjekty.SledovaneSubjektyDB.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SledovaneSubjektyDatabaseDPH = Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass SledovaneSubjektyDatabaseZP = Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass VysledkyDatabase = Databases.Vysledky.Vysledky.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass VysledkyDPHDatabase = Databases.VysledkyDPH.VysledkyDPH.GetThisDatabase();
            MdbObjectType.MdbDatabaseClass VysledkyZPDatabase = Databases.VysledkyZP.VysledkyZP.GetThisDatabase();

            // The regular and the full subject databases both hold a table named by the same
            // Subjekty definition, so the full one is linked as "SubjektyFull" to keep both usable
            // side by side in the same target.
            MdbDatabaseManager.LinkTable(SubjektyDatabase, Databases.DataSubjekty.TablesDefinition.Subjekty.Name, SledovaneSubjektyDatabase);
            MdbDatabaseManager.LinkTable(SubjektyDatabase, Databases.DataSubjekty.TablesDefinition.Subjekty.Name, VysledkyDatabase);
            MdbDatabaseManager.LinkTable(SubjektyDatabaseFull, Databases.DataSubjekty.TablesDefinition.Subjekty.Name, SledovaneSubjektyDatabase, "SubjektyFull");
            MdbDatabaseManager.LinkTable(SubjektyDatabaseFull, Databases.DataSubjekty.TablesDefinition.Subjekty.Name, VysledkyDatabase, "SubjektyFull");

            // Export profile and identification tables are stored in the configuration database
            // and linked into the monitored-subjects database of the module they belong to: MIR
            // tables go to the base database, DPH tables to the DPH database and ZP tables to the
            // ZP database.
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailSledIdent.Name, SledovaneSubjektyDatabase);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseSledIdent.Name, SledovaneSubjektyDatabase);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailProfiles.Name, SledovaneSubjektyDatabase);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseProfiles.Name, SledovaneSubjektyDatabase);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailSledIdentDPH.Name, SledovaneSubjektyDatabaseDPH);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseSledIdentDPH.Name, SledovaneSubjektyDatabaseDPH);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseUctySledIdentDPH.Name, SledovaneSubjektyDatabaseDPH);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailProfilesDPH.Name, SledovaneSubjektyDatabaseDPH);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseProfilesDPH.Name, SledovaneSubjektyDatabaseDPH);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseUctyProfilesDPH.Name, SledovaneSubjektyDatabaseDPH);

            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.ZPModuleExportFileMailSledIdent.Name, SledovaneSubjektyDatabaseZP);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.ZPModuleExportDatabaseSledIdent.Name, SledovaneSubjektyDatabaseZP);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.ZPModuleExportFileMailProfiles.Name, SledovaneSubjektyDatabaseZP);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.ZPModuleExportDatabaseProfiles.Name, SledovaneSubjektyDatabaseZP);
            
            // The results databases receive only the identification tables of their module, not
            // the profile tables.
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailSledIdentDPH.Name, VysledkyDPHDatabase);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseSledIdentDPH.Name, VysledkyDPHDatabase);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseUctySledIdentDPH.Name, VysledkyDPHDatabase);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.ZPModuleExportFileMailSledIdent.Name, VysledkyZPDatabase);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.ZPModuleExportDatabaseSledIdent.Name, VysledkyZPDatabase);

            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportFileMailSledIdent.Name, VysledkyDatabase);
            MdbDatabaseManager.LinkTable(ConfigDatabase, Databases.Config.TablesDefinition.MIRModuleExportDatabaseSledIdent.Name, VysledkyDatabase);

            // Each results database gets the subjects, groups and users of its own module from
            // that module's monitored-subjects database.
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabase, Databases.SledovaneSubjekty.TablesDefinition.SledovaneSubjekty.Name, VysledkyDatabase);
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabase, Databases.SledovaneSubjekty.TablesDefinition.Skupiny.Name, VysledkyDatabase);
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabase, Databases.SledovaneSubjekty.TablesDefinition.Uzivatele.Name, VysledkyDatabase);
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabaseDPH, Databases.SledovaneSubjektyDPH.TablesDefinition.SledovaneSubjektyDPH.Name, VysledkyDPHDatabase);
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabaseDPH, Databases.SledovaneSubjektyDPH.TablesDefinition.SkupinyDPH.Name, VysledkyDPHDatabase);
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabaseDPH, Databases.SledovaneSubjektyDPH.TablesDefinition.UzivateleDPH.Name, VysledkyDPHDatabase);
            // The DPH results database also gets a table from a definition named UctyDPH in _09,
            // so the linked accounts table takes the name "SledovaneUctyDPH" there.
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabaseDPH, Databases.SledovaneSubjektyDPH.TablesDefinition.UctyDPH.Name, VysledkyDPHDatabase, "SledovaneUctyDPH");

            // ZP results also reach the ZP data database, which is the only link whose source is
            // DataZPDatabase.
            MdbDatabaseManager.LinkTable(DataZPDatabase, Databases.DataZP.TablesDefinition.Data.Name, VysledkyZPDatabase);
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabaseZP, Databases.SledovaneSubjektyZP.TablesDefinition.SledovaneSubjektyZP.Name, VysledkyZPDatabase);
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabaseZP, Databases.SledovaneSubjektyZP.TablesDefinition.SkupinyZP.Name, VysledkyZPDatabase);
            MdbDatabaseManager.LinkTable(SledovaneSubjektyDatabaseZP, Databases.SledovaneSubjektyZP.TablesDefinition.UzivateleZP.Name, VysledkyZPDatabase);
        }

        /// <summary>
        /// Clears temporary content in two places. Each file and each directory is deleted in its
        /// own try block with an empty catch, so a file that is locked or in use is skipped and the
        /// rest are still removed.
        /// </summary>
        private static void TruncateTemporaryFolder()
        {
            // Path.GetTempPath returns a path that ends with a directory separator, so plain
            // concatenation builds a valid path to this subfolder, which is removed recursively
            // with its whole content.
            if (Directory.Exists(Path.GetTempPath() + "iDomino\\"))
            {
                try
                {
                    Directory.Delete(Path.GetTempPath() + "iDomino\\", true);
                }
                catch (System.Exception)
                {
                }
            }

            // Unlike the subfolder above, this folder is not tested for existence first; if it is
            // missing, the enumeration below throws and the exception reaches CheckAll.
            DirectoryInfo TemporaryFolder = new DirectoryInfo(ApplicationFolders.CommonApplicationData.TemporaryFolder);

            // Files at the top level are deleted first; the recursive directory deletes below then
            // remove everything nested, so a file skipped here because it is locked stays until
            // the next run.
            foreach (FileInfo file in TemporaryFolder.GetFiles())
            {
                try
                {
                    file.Delete();
                }
                catch (System.Exception)
                {
                }
            }
            foreach (DirectoryInfo dir in TemporaryFolder.GetDirectories())
            {
                try
                {
                    dir.Delete(true);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Searches Root and every folder under it for Access lock files and deletes each one it
        /// can. A lock file held by a database that is open in another process cannot be deleted;
        /// its exception is swallowed and that file stays.
        /// </summary>
        public static void DeleteLDBFiles()
        {
            DirectoryInfo dir = new DirectoryInfo(ApplicationFolders.CommonApplicationData.Root);

            // SearchOption.AllDirectories makes the search reach lock files in the data, backup
            // and other subfolders, not only in Root itself; the enumeration throws if Root does
            // not exist.
            foreach (FileInfo file in dir.GetFiles("*.ldb", SearchOption.AllDirectories))
            {
                try
                {
                    file.Delete();
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Creates the configuration database file when it does not exist, then checks every
        /// configuration table against its definition and calls AddOrAlterTable for each one whose
        /// check returns false. Finally it makes sure Settings holds at least one row.
        /// </summary>
        private static void _00_CheckConfigFiles()
        {
            // A new file gets the username and password of the configuration database, so later
            // GetThisDatabase calls can open it with the same credentials.
            if (!MdbDatabaseManager.Exists(Databases.Config.Config.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.Config.Config.Path);
                NewDatabase.Username = Databases.Config.Config.Username;
                NewDatabase.Password = Databases.Config.Config.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            // The database object is taken after the create step, so it refers to the file in both
            // cases, whether it existed or was just made.
            MdbObjectType.MdbDatabaseClass ConfigDatabase = Databases.Config.Config.GetThisDatabase();
            // Each table is handled on its own; one that already passes its check is left
            // unchanged while the next one may still be added or altered.
            if (!ConfigDatabase.CheckTable(TablesDefinition.Registration))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.Registration);
            }

            if (!ConfigDatabase.CheckTable(TablesDefinition.Settings))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.Settings);
            }

            if (!ConfigDatabase.CheckTable(TablesDefinition.Contacts))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.Contacts);
            }

            if (!ConfigDatabase.CheckTable(TablesDefinition.Licences))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.Licences);
            }

            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportFileMailProfiles))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportFileMailProfiles);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportFileMailProfilesDPH))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportFileMailProfilesDPH);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.ZPModuleExportFileMailProfiles))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.ZPModuleExportFileMailProfiles);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportFileMailEventTypes))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportFileMailEventTypes);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportFileMailCaseStates))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportFileMailCaseStates);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleImportFileProfiles))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleImportFileProfiles);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleImportFileProfilesDPH))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleImportFileProfilesDPH);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.ZPModuleImportFileProfiles))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.ZPModuleImportFileProfiles);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleImportDatabaseProfiles))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleImportDatabaseProfiles);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleImportDatabaseProfilesDPH))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleImportDatabaseProfilesDPH);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.ZPModuleImportDatabaseProfiles))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.ZPModuleImportDatabaseProfiles);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportDatabaseProfiles))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportDatabaseProfiles);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportDatabaseProfilesDPH))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportDatabaseProfilesDPH);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportDatabaseUctyProfilesDPH))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportDatabaseUctyProfilesDPH);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.ZPModuleExportDatabaseProfiles))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.ZPModuleExportDatabaseProfiles);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportFileMailSledIdent))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportFileMailSledIdent);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportDatabaseSledIdent))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportDatabaseSledIdent);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportFileMailSledIdentDPH))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportFileMailSledIdentDPH);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportDatabaseSledIdentDPH))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportDatabaseSledIdentDPH);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.MIRModuleExportDatabaseUctySledIdentDPH))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.MIRModuleExportDatabaseUctySledIdentDPH);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.ZPModuleExportFileMailSledIdent))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.ZPModuleExportFileMailSledIdent);
            }
            if (!ConfigDatabase.CheckTable(TablesDefinition.ZPModuleExportDatabaseSledIdent))
            {
                ConfigDatabase.AddOrAlterTable(TablesDefinition.ZPModuleExportDatabaseSledIdent); 
            }

            // Settings has to contain a row before the settings are loaded later in CheckAll, so
            // an empty table gets one row here. If the count query does not return state OK,
            // nothing is inserted and no error is raised from this step.
            DatabaseResult DBResult = MdbDatabase.MonitoringMdbClient.ExecuteScalar("SELECT COUNT(*) FROM Settings", MonitoringDatabase.Config);
            if (DBResult.State == DatabaseResult.StateEnum.OK)
            {
                // Example: in a freshly created file the count is 0, so a single row with ID '1'
                // is inserted; on the next start the count is 1 and nothing happens, so the row is
                // never duplicated.
                if (Convert.ToInt32(DBResult.Result) == 0)
                {
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO Settings (ID) VALUES('1')", MonitoringDatabase.Config);
                }
            }
        }

        /// <summary>
        /// Builds the base monitored-subjects database and seeds it with one user and two groups
        /// that belong to that user. The seed inserts run whenever CheckTable returns false for the
        /// users or groups table.
        /// </summary>
        private static void _01_CheckDatabaseOfMonitoredSubjects()
        {
            // NewDatabase is assigned only when the file is missing; in the other case it stays
            // null and is not used afterwards.
            MdbObjectType.MdbDatabaseClass NewDatabase = null;

            if (!MdbDatabaseManager.Exists(Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path))
            {
                NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path);
                NewDatabase.Username = Databases.SledovaneSubjekty.SledovaneSubjektyDB.Username;
                NewDatabase.Password = Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            // From here on the database object is read again through GetThisDatabase, both for a
            // file created just above and for one that already existed.
            MdbObjectType.MdbDatabaseClass SSDB = Databases.SledovaneSubjekty.SledovaneSubjektyDB.GetThisDatabase();
            if (!SSDB.CheckTable(Databases.SledovaneSubjekty.TablesDefinition.SledovaneSubjekty))
            {
                SSDB.AddOrAlterTable(Databases.SledovaneSubjekty.TablesDefinition.SledovaneSubjekty);
            }
            if (!SSDB.CheckTable(Databases.SledovaneSubjekty.TablesDefinition.ImportFromCentralGroups))
            {
                SSDB.AddOrAlterTable(Databases.SledovaneSubjekty.TablesDefinition.ImportFromCentralGroups);
            }

            if (!SSDB.CheckTable(Databases.SledovaneSubjekty.TablesDefinition.Uzivatele))
            {
                // The user with ID '1' is inserted right after its table is handled and before the
                // groups table, so the two group rows below can refer to user 1 through
                // ID_UZIVATEL.
                SSDB.AddOrAlterTable(Databases.SledovaneSubjekty.TablesDefinition.Uzivatele);
                MdbClient.ExecuteNonQuery("INSERT INTO Uzivatele (ID, NAZEV) VALUES('1', 'Uživatel 1')", Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
            }

            if (!SSDB.CheckTable(Databases.SledovaneSubjekty.TablesDefinition.Skupiny))
            {
                // Two default groups, one for suppliers and one for customers, are created for
                // user '1'; each insert goes through MdbClient with the database path and password
                // instead of the MonitoringDatabase handle used elsewhere in this file.
                SSDB.AddOrAlterTable(Databases.SledovaneSubjekty.TablesDefinition.Skupiny);
                MdbClient.ExecuteNonQuery("INSERT INTO Skupiny (ID_UZIVATEL, NAZEV) VALUES('1', 'Dodavatelé')", Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                MdbClient.ExecuteNonQuery("INSERT INTO Skupiny (ID_UZIVATEL, NAZEV) VALUES('1', 'Odběratelé')", Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
            }
        }

        /// <summary>
        /// Handles two subject databases with identical tables and identical credentials: the
        /// regular file at Path and the full one at PathFull. Both must exist before LinkAllTables,
        /// which links them into other databases as Subjekty and SubjektyFull.
        /// </summary>
        public static void _02_CheckDatabaseOfSubjects()
        {
            // klasická
            if (!MdbDatabaseManager.Exists(Databases.DataSubjekty.Subjekty.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.DataSubjekty.Subjekty.Path);
                NewDatabase.Username = Databases.DataSubjekty.Subjekty.Username;
                NewDatabase.Password = Databases.DataSubjekty.Subjekty.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }
            // Both Subjekty and SubjektyTemp are checked in the regular file; the same two checks
            // repeat below for the full file, so a definition change updates both.
            MdbObjectType.MdbDatabaseClass SubjektyDatabase = Databases.DataSubjekty.Subjekty.GetThisDatabase();
            if (!SubjektyDatabase.CheckTable(Databases.DataSubjekty.TablesDefinition.Subjekty)) SubjektyDatabase.AddOrAlterTable(Databases.DataSubjekty.TablesDefinition.Subjekty);
            if (!SubjektyDatabase.CheckTable(Databases.DataSubjekty.TablesDefinition.SubjektyTemp)) SubjektyDatabase.AddOrAlterTable(Databases.DataSubjekty.TablesDefinition.SubjektyTemp);

            // celá
            if (!MdbDatabaseManager.Exists(Databases.DataSubjekty.Subjekty.PathFull))
            {
                // The full database is created with the same username and password as the regular
                // one; only the path differs.
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.DataSubjekty.Subjekty.PathFull);
                NewDatabase.Username = Databases.DataSubjekty.Subjekty.Username;
                NewDatabase.Password = Databases.DataSubjekty.Subjekty.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }
            // GetThisDatabaseFull returns the database object for the file at PathFull, so the
            // table checks that follow act on the full file and not on the regular one.
            MdbObjectType.MdbDatabaseClass SubjektyDatabaseFull = Databases.DataSubjekty.Subjekty.GetThisDatabaseFull();
            if (!SubjektyDatabaseFull.CheckTable(Databases.DataSubjekty.TablesDefinition.Subjekty)) SubjektyDatabaseFull.AddOrAlterTable(Databases.DataSubjekty.TablesDefinition.Subjekty);
            if (!SubjektyDatabaseFull.CheckTable(Databases.DataSubjekty.TablesDefinition.SubjektyTemp)) SubjektyDatabaseFull.AddOrAlterTable(Databases.DataSubjekty.TablesDefinition.SubjektyTemp);
        }

        /// <summary>
        /// Creates the user-messages database when missing and makes sure it holds the Messages
        /// table. No other method here links this database, so it stands alone.
        /// </summary>
        private static void _03_CheckMessagesForUserFiles()
        {
            if (!MdbDatabaseManager.Exists(Databases.MessagesForUser.MessagesForUser.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.MessagesForUser.MessagesForUser.Path);
                NewDatabase.Username = Databases.MessagesForUser.MessagesForUser.Username;
                NewDatabase.Password = Databases.MessagesForUser.MessagesForUser.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass MessagesForUserDatabase = Databases.MessagesForUser.MessagesForUser.GetThisDatabase();
            if (!MessagesForUserDatabase.CheckTable(Databases.MessagesForUser.TablesDefinition.Messages))
            {
                MessagesForUserDatabase.AddOrAlterTable(Databases.MessagesForUser.TablesDefinition.Messages);
            }
        }

        /// <summary>
        /// Creates the results database and its tables. Only the StavRizeni table receives default
        /// rows, and only when the table is newly created.
        /// </summary>
        private static void _04_CheckVysledkyFiles()
        {
            if (!MdbDatabaseManager.Exists(Databases.Vysledky.Vysledky.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.Vysledky.Vysledky.Path);
                NewDatabase.Username = Databases.Vysledky.Vysledky.Username;
                NewDatabase.Password = Databases.Vysledky.Vysledky.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass VysledkyDatabase = Databases.Vysledky.Vysledky.GetThisDatabase();
            if (!VysledkyDatabase.CheckTable(Databases.Vysledky.TablesDefinition.Vysledky))
            {
                VysledkyDatabase.AddOrAlterTable(Databases.Vysledky.TablesDefinition.Vysledky);
            }
            if (!VysledkyDatabase.CheckTable(Databases.Vysledky.TablesDefinition.VysledkyFullText))
            {
                VysledkyDatabase.AddOrAlterTable(Databases.Vysledky.TablesDefinition.VysledkyFullText);
            }
            if (!VysledkyDatabase.CheckTable(Databases.Vysledky.TablesDefinition.VysledkySkupiny))
            {
                VysledkyDatabase.AddOrAlterTable(Databases.Vysledky.TablesDefinition.VysledkySkupiny);
            }
            if (!VysledkyDatabase.CheckTable(Databases.Vysledky.TablesDefinition.VysledkyIdentifikatory))
            {
                VysledkyDatabase.AddOrAlterTable(Databases.Vysledky.TablesDefinition.VysledkyIdentifikatory);
            }
            // The code separates two cases: ContainsTable finds no table, so AddOrAlterTable
            // builds it and the seed rows follow; or the table exists but CheckTable returned
            // false, so only AddOrAlterTable runs and the existing codes are not inserted a second
            // time.
            if (!VysledkyDatabase.CheckTable(Databases.Vysledky.TablesDefinition.StavRizeni))
            {
                bool NewTable = false;
                // The existence test must happen before AddOrAlterTable, because after that call
                // the table exists in both cases and the two could no longer be told apart.
                if (!VysledkyDatabase.ContainsTable(Databases.Vysledky.TablesDefinition.StavRizeni.Name)) NewTable = true;
                VysledkyDatabase.AddOrAlterTable(Databases.Vysledky.TablesDefinition.StavRizeni);
                // Fourteen default rows are inserted. In each row exactly one of OPENED and CLOSED
                // is '1', the five rows with UPADEK '1' are all open ones, and no NAZEV code is
                // longer than ten characters; the flags are written as quoted strings.
                if (NewTable)
                {
                    // vložení výchozí sady číselníků
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('NEVYRIZENA', 'Před rozhodnutím o úpadku', '1', '0', '0')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('OBZIVLA', 'Obživlá věc', '1', '0', '0')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('ODSKRTNUTA', 'Odškrtnutá - skončená věc', '0', '1', '0')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('VYRIZENA', 'Vyřízená věc', '0', '1', '0')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('PRAVOMOCNA', 'Pravomocně skončená věc', '0', '1', '0')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('KONKURS', 'Prohlášený konkurs', '1', '0', '1')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('ZRUŠENO VS', 'Zrušeno vrchním soudem', '0', '1', '0')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('MYLNÝ ZÁP.', 'Mylný zápis do rejstříku', '0', '1', '0')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('K-PO ZRUŠ.', 'Prohlášený konkurs po zrušení VS', '1', '0', '1')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('ÚPADEK', 'V úpadku', '1', '0', '1')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('REORGANIZ', 'Povolena reorganizace', '1', '0', '1')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('ODDLUŽENÍ', 'Povoleno oddlužení', '1', '0', '1')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('MORATORIUM', 'Povoleno moratorium', '1', '0', '0')", MonitoringDatabase.Vysledky);
                    MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO STAVRIZENI (NAZEV, POPIS, OPENED, CLOSED, UPADEK) VALUES('NEVYR-POST', 'Postoupená věc', '1', '0', '0')", MonitoringDatabase.Vysledky);
                }
            }
        }

        /// <summary>
        /// Follows the same create-then-check pattern as the other _NN methods, for the Uctovani
        /// database and its Vypisy table.
        /// </summary>
        private static void _05_CheckUctovaniFiles()
        {
            if (!MdbDatabaseManager.Exists(Databases.Uctovani.Uctovani.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.Uctovani.Uctovani.Path);
                NewDatabase.Username = Databases.Uctovani.Uctovani.Username;
                NewDatabase.Password = Databases.Uctovani.Uctovani.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass UctovaniDatabase = Databases.Uctovani.Uctovani.GetThisDatabase();
            if (!UctovaniDatabase.CheckTable(Databases.Uctovani.TablesDefinition.Vypisy))
            {
                UctovaniDatabase.AddOrAlterTable(Databases.Uctovani.TablesDefinition.Vypisy);
            }
        }

        /// <summary>
        /// Creates the filter database when missing and checks its two tables, Filtry and Skupiny;
        /// no default rows are inserted.
        /// </summary>
        private static void _06_Filtry()
        {
            if (!MdbDatabaseManager.Exists(Databases.Filtry.Filtry.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.Filtry.Filtry.Path);
                NewDatabase.Username = Databases.Filtry.Filtry.Username;
                NewDatabase.Password = Databases.Filtry.Filtry.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass FiltryDatabase = Databases.Filtry.Filtry.GetThisDatabase();
            if (!FiltryDatabase.CheckTable(Databases.Filtry.TablesDefinition.Filtry))
            {
                FiltryDatabase.AddOrAlterTable(Databases.Filtry.TablesDefinition.Filtry);
            }
            if (!FiltryDatabase.CheckTable(Databases.Filtry.TablesDefinition.Skupiny))
            {
                FiltryDatabase.AddOrAlterTable(Databases.Filtry.TablesDefinition.Skupiny);
            }
        }

        /// <summary>
        /// One database holds three change-event tables, one each for the base module, DPH and ZP;
        /// each table is checked and added or altered on its own.
        /// </summary>
        private static void _07_EventsUpdateLog()
        {
            if (!MdbDatabaseManager.Exists(Databases.EventsUpdateLog.EventsUpdateLog.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.EventsUpdateLog.EventsUpdateLog.Path);
                NewDatabase.Username = Databases.EventsUpdateLog.EventsUpdateLog.Username;
                NewDatabase.Password = Databases.EventsUpdateLog.EventsUpdateLog.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass EventsUpdateLogDatabase = Databases.EventsUpdateLog.EventsUpdateLog.GetThisDatabase();
            if (!EventsUpdateLogDatabase.CheckTable(Databases.EventsUpdateLog.TablesDefinition.EventsUpdateLog))
            {
                EventsUpdateLogDatabase.AddOrAlterTable(Databases.EventsUpdateLog.TablesDefinition.EventsUpdateLog);
            }
            if (!EventsUpdateLogDatabase.CheckTable(Databases.EventsUpdateLog.TablesDefinition.EventsUpdateLogDPH))
            {
                EventsUpdateLogDatabase.AddOrAlterTable(Databases.EventsUpdateLog.TablesDefinition.EventsUpdateLogDPH);
            }
            if (!EventsUpdateLogDatabase.CheckTable(Databases.EventsUpdateLog.TablesDefinition.EventsUpdateLogZP))
            {
                EventsUpdateLogDatabase.AddOrAlterTable(Databases.EventsUpdateLog.TablesDefinition.EventsUpdateLogZP);
            }
        }

        /// <summary>
        /// Builds the DPH monitored-subjects database. Unlike _01, default groups and the default
        /// user are inserted together after all tables have been handled, and only when CheckTable
        /// returned false for the groups table.
        /// </summary>
        private static void _08_CheckDatabaseOfMonitoredSubjectsDPH()
        {
            bool NewTableU = false;
            // Set when CheckTable returns false for SkupinyDPH; it alone decides whether the three
            // seed rows are inserted.
            bool NewTableG = false;

            MdbObjectType.MdbDatabaseClass NewDatabase = null;

            if (!MdbDatabaseManager.Exists(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path))
            {
                NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path);
                NewDatabase.Username = Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Username;
                NewDatabase.Password = Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass SubjektyDatabase = Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.GetThisDatabase();
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyDPH.TablesDefinition.SledovaneSubjektyDPH))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyDPH.TablesDefinition.SledovaneSubjektyDPH);
                NewTableU = true;
            }
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyDPH.TablesDefinition.SkupinyDPH))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyDPH.TablesDefinition.SkupinyDPH);
                NewTableG = true;
            }
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyDPH.TablesDefinition.ImportFromCentralGroupsDPH))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyDPH.TablesDefinition.ImportFromCentralGroupsDPH);
            }

            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyDPH.TablesDefinition.UzivateleDPH))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyDPH.TablesDefinition.UzivateleDPH);
            }

            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyDPH.TablesDefinition.SledovaneSpisZnackyDPH))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyDPH.TablesDefinition.SledovaneSpisZnackyDPH);
            }

            // TablesDefinition.UctyDPH je napojena na SledovaneSubjektyDatabase kvůli relaci
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyDPH.TablesDefinition.UctyDPH))
            {
                // The accounts table is created in this database together with the subjects it
                // relates to; LinkAllTables later links it into the DPH results database as
                // "SledovaneUctyDPH".
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyDPH.TablesDefinition.UctyDPH);
            }

            // The seeds run after UzivateleDPH has been handled, so the user insert targets a
            // table that has just been checked. If only the users table failed its check, no user
            // row is inserted here.
            if (NewTableG)
            {
                MdbClient.ExecuteNonQuery("INSERT INTO SkupinyDPH (ID_UZIVATEL, NAZEV) VALUES('1', 'Dodavatelé')", Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                MdbClient.ExecuteNonQuery("INSERT INTO SkupinyDPH (ID_UZIVATEL, NAZEV) VALUES('1', 'Odběratelé')", Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                MdbClient.ExecuteNonQuery("INSERT INTO UzivateleDPH (ID, NAZEV) VALUES('1', 'Uživatel 1')", Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
            }
        }

        /// <summary>
        /// Creates the DPH results database with its three local tables; LinkAllTables adds the
        /// linked tables from the configuration and DPH subject databases afterwards.
        /// </summary>
        private static void _09_CheckVysledkyDPHFiles()
        {
            if (!MdbDatabaseManager.Exists(Databases.VysledkyDPH.VysledkyDPH.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.VysledkyDPH.VysledkyDPH.Path);
                NewDatabase.Username = Databases.VysledkyDPH.VysledkyDPH.Username;
                NewDatabase.Password = Databases.VysledkyDPH.VysledkyDPH.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass VysledkyDPHDatabase = Databases.VysledkyDPH.VysledkyDPH.GetThisDatabase();
            if (!VysledkyDPHDatabase.CheckTable(Databases.VysledkyDPH.TablesDefinition.SubjektyDPH))
            {
                VysledkyDPHDatabase.AddOrAlterTable(Databases.VysledkyDPH.TablesDefinition.SubjektyDPH);
            }
            if (!VysledkyDPHDatabase.CheckTable(Databases.VysledkyDPH.TablesDefinition.VysledkyDPH))
            {
                VysledkyDPHDatabase.AddOrAlterTable(Databases.VysledkyDPH.TablesDefinition.VysledkyDPH);
            }
            // This local accounts table is the reason the linked accounts table of the DPH subject
            // database takes the name "SledovaneUctyDPH" in this database.
            if (!VysledkyDPHDatabase.CheckTable(Databases.VysledkyDPH.TablesDefinition.UctyDPH))
            {
                VysledkyDPHDatabase.AddOrAlterTable(Databases.VysledkyDPH.TablesDefinition.UctyDPH);
            }
        }

        /// <summary>
        /// Builds the ZP monitored-subjects database in the pattern of _01: the user row is
        /// inserted when the users table check returns false, and the two group rows when the
        /// groups table check returns false.
        /// </summary>
        private static void _11_CheckDatabaseOfMonitoredSubjectsZP()
        {
            MdbObjectType.MdbDatabaseClass NewDatabase = null;

            if (!MdbDatabaseManager.Exists(Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path))
            {
                NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path);
                NewDatabase.Username = Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Username;
                NewDatabase.Password = Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass SubjektyDatabase = Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.GetThisDatabase();
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyZP.TablesDefinition.ImportFromCentralGroupsZP))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyZP.TablesDefinition.ImportFromCentralGroupsZP);
            }
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyZP.TablesDefinition.SledovaneSubjektyZP))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyZP.TablesDefinition.SledovaneSubjektyZP);
            }
            // The users table is handled before the groups table, so user '1' is inserted before
            // the group rows that refer to it through ID_UZIVATEL.
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyZP.TablesDefinition.UzivateleZP))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyZP.TablesDefinition.UzivateleZP);
                MdbClient.ExecuteNonQuery("INSERT INTO UzivateleZP (ID, NAZEV) VALUES('1', 'Uživatel 1')", Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
            }
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyZP.TablesDefinition.SkupinyZP))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyZP.TablesDefinition.SkupinyZP);
                MdbClient.ExecuteNonQuery("INSERT INTO SkupinyZP (ID_UZIVATEL, NAZEV) VALUES('1', 'Dodavatelé')", Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
                MdbClient.ExecuteNonQuery("INSERT INTO SkupinyZP (ID_UZIVATEL, NAZEV) VALUES('1', 'Odběratelé')", Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
            }
        }

        /// <summary>
        /// Creates the ZP data database and its Data table. It must run before LinkAllTables, which
        /// links Data into the ZP results database.
        /// </summary>
        public static void _10_ZP_CheckDataDatabase()
        {
            if (!MdbDatabaseManager.Exists(Databases.DataZP.DataZP.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.DataZP.DataZP.Path);
                NewDatabase.Username = Databases.DataZP.DataZP.Username;
                NewDatabase.Password = Databases.DataZP.DataZP.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass ZPDataDatabase = Databases.DataZP.DataZP.GetThisDatabase();
            if (!ZPDataDatabase.CheckTable(Databases.DataZP.TablesDefinition.Data))
            {
                ZPDataDatabase.AddOrAlterTable(Databases.DataZP.TablesDefinition.Data);
            }
        }

        /// <summary>
        /// Creates the ZP results database with its single local table; subjects, groups, users and
        /// data reach it only through the links made in LinkAllTables.
        /// </summary>
        public static void _12_ZP_CheckDataDatabaseVysledky()
        {
            if (!MdbDatabaseManager.Exists(Databases.VysledkyZP.VysledkyZP.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.VysledkyZP.VysledkyZP.Path);
                NewDatabase.Username = Databases.VysledkyZP.VysledkyZP.Username;
                NewDatabase.Password = Databases.VysledkyZP.VysledkyZP.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass ZPVysledkyDatabase = Databases.VysledkyZP.VysledkyZP.GetThisDatabase();
            if (!ZPVysledkyDatabase.CheckTable(Databases.VysledkyZP.TablesDefinition.VysledkyZP)) ZPVysledkyDatabase.AddOrAlterTable(Databases.VysledkyZP.TablesDefinition.VysledkyZP);
        }

        /// <summary>
        /// Builds the Central monitored-subjects database in the same shape as the DPH one, with
        /// subjects, groups, users and accounts. LinkAllTables does not link any of these tables
        /// elsewhere.
        /// </summary>
        private static void _13_CheckDatabaseOfMonitoredSubjectsCentral()
        {
            bool NewTableU = false;
            // Set when CheckTable returns false for SkupinyCentral; it alone decides whether the
            // default groups and the default user are inserted.
            bool NewTableG = false;

            MdbObjectType.MdbDatabaseClass NewDatabase = null;

            if (!MdbDatabaseManager.Exists(Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path))
            {
                NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path);
                NewDatabase.Username = Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Username;
                NewDatabase.Password = Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass SubjektyDatabase = Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.GetThisDatabase();
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyCentral.TablesDefinition.SledovaneSubjektyCentral))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyCentral.TablesDefinition.SledovaneSubjektyCentral);
                NewTableU = true;
            }
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyCentral.TablesDefinition.SkupinyCentral))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyCentral.TablesDefinition.SkupinyCentral);
                NewTableG = true;
            }

            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyCentral.TablesDefinition.UzivateleCentral))
            {
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyCentral.TablesDefinition.UzivateleCentral);
            }

            // TablesDefinition.UctyCentral je napojena na SledovaneSubjektyDatabase kvůli relaci
            if (!SubjektyDatabase.CheckTable(Databases.SledovaneSubjektyCentral.TablesDefinition.UctyCentral))
            {
                // The accounts table sits in this database next to the subjects it relates to,
                // matching the DPH layout.
                SubjektyDatabase.AddOrAlterTable(Databases.SledovaneSubjektyCentral.TablesDefinition.UctyCentral);
            }

            // All three seed rows run after the users table has been handled; the two group rows
            // refer to user '1' through ID_UZIVATEL.
            if (NewTableG)
            {
                MdbClient.ExecuteNonQuery("INSERT INTO SkupinyCentral (ID_UZIVATEL, NAZEV) VALUES('1', 'Dodavatelé')", Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
                MdbClient.ExecuteNonQuery("INSERT INTO SkupinyCentral (ID_UZIVATEL, NAZEV) VALUES('1', 'Odběratelé')", Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
                MdbClient.ExecuteNonQuery("INSERT INTO UzivateleCentral (ID, NAZEV) VALUES('1', 'Uživatel 1')", Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
            }
        }

        /// <summary>
        /// Creates the DPH history database and checks its two tables, one for file history and one
        /// for DIC history; no rows are seeded and no tables are linked.
        /// </summary>
        private static void _14_CheckHistoryDPHDatabase()
        {
            if (!MdbDatabaseManager.Exists(Databases.HistorieSouboruDPH.HistorieSouboruDPH.Path))
            {
                MdbObjectType.MdbDatabaseClass NewDatabase = new MdbObjectType.MdbDatabaseClass(Databases.HistorieSouboruDPH.HistorieSouboruDPH.Path);
                NewDatabase.Username = Databases.HistorieSouboruDPH.HistorieSouboruDPH.Username;
                NewDatabase.Password = Databases.HistorieSouboruDPH.HistorieSouboruDPH.Password;
                MdbDatabaseManager.Create(NewDatabase);
            }

            MdbObjectType.MdbDatabaseClass HistorieDPHDatabase = Databases.HistorieSouboruDPH.HistorieSouboruDPH.GetThisDatabase();
            if (!HistorieDPHDatabase.CheckTable(Databases.HistorieSouboruDPH.TablesDefinition.HistorieSouboryDPH))
            {
                HistorieDPHDatabase.AddOrAlterTable(Databases.HistorieSouboruDPH.TablesDefinition.HistorieSouboryDPH);
            }
            if (!HistorieDPHDatabase.CheckTable(Databases.HistorieSouboruDPH.TablesDefinition.HistorieDICDPH))
            {
                HistorieDPHDatabase.AddOrAlterTable(Databases.HistorieSouboruDPH.TablesDefinition.HistorieDICDPH);
            }
        }

        /// <summary>
        /// Metoda může pomoci s chybou v Access při vícečetném odkazování na jednu tabulku zadáním stejného ID do tabulky s přístupy
        /// V Monitoringu to způsobilo nemožnost zobrazit název skupiny / zobrazuje se NULL
        /// Tato metoda smaže duplicitu, pokud je nalezena
        /// Platí pro vlastní Uživatelé a Skupiny (tj. nikoliv pro SYS)!
        /// </summary>
        public static void RepairUsers()
        {
            // Each call checks the user table of one monitored-subjects database for repeated IDs
            // and rewrites it when some are found; the four repairs run one after another and do
            // not depend on each other.
            RepairUsersF(DBMonitoring.SledovaneSubjekty, "Uzivatele");
            RepairUsersF(DBMonitoring.SledovaneSubjektyDPH, "UzivateleDPH");
            RepairUsersF(DBMonitoring.SledovaneSubjektyZP, "UzivateleZP");
            RepairUsersF(DBMonitoring.SledovaneSubjektyCentral, "UzivateleCentral");
        }

        /// <summary>
        /// V případě více výskytů uživatele / skupiny v tabulce uživatel / skupina vyvolá chybu, která na tomto místě ukončí aplikaci
        /// </summary>
        private static void RepairUsersF(MonitoringDatabaseHandler database, string TableName)
        {
            // The query returns one row for each ID that occurs more than once, holding how often
            // it occurs; ExecuteScalar reads the first value only. Example: IDs 1, 1, 2 give a
            // single group for ID 1 with count 2, so the repair runs.
            DatabaseResult DBResult = database.ExecuteScalar("SELECT COUNT(*) FROM " + TableName + " GROUP BY ID HAVING COUNT(*) > 1");
            // When the check query does not return state OK, the table is left untouched.
            if (DBResult.State == DatabaseResult.StateEnum.OK)
            {
                // The DBNull test comes before the conversion, because Convert.ToInt32 throws on
                // DBNull.Value. Only a positive count starts the rebuild; any table with a
                // repeated ID yields a count of at least 2.
                if (DBResult.Result != DBNull.Value && Convert.ToInt32(DBResult.Result) > 0)
                {
                    // v tabulce se nachází duplicitní záznam určeny ID, pokusíme se spravit SELECT INTO
                    database.ExecuteNonQuery("DROP TABLE Temp" + TableName);

                    // vytvoříme tabulku bez duplicitního ID
                    DBResult = database.ExecuteNonQuery("SELECT ID, First(NAZEV) AS NAZEV INTO Temp" + TableName + " FROM " + TableName + " GROUP BY ID");

                    // The original rows are deleted only after the deduplicated copy exists. If
                    // the copy fails, the duplicates stay, but no data is lost.
                    if (DBResult.State == DatabaseResult.StateEnum.OK)
                    {
                        // vymažeme původní Uživatel / Skupina
                        DBResult = database.ExecuteNonQuery("DELETE FROM " + TableName);

                        // If the delete fails, the original rows stay and the temporary copy stays
                        // too. The next run removes the copy first.
                        if (DBResult.State == DatabaseResult.StateEnum.OK)
                        {
                            // The rows of the copy go back into the emptied table, which keeps its
                            // own columns, key and autonumber.
                            DBResult = database.ExecuteNonQuery("INSERT INTO " + TableName + " SELECT * FROM Temp" + TableName);
                            // Each step runs only after the previous one returned state OK, so a
                            // failure stops the sequence at the point where it occurred.
                            if (DBResult.State == DatabaseResult.StateEnum.OK)
                            {
                                // The temporary table is dropped only after the rows are back.
                                // If that fails, the data is kept in TempTableName, and the
                                // original table is empty.
                                DBResult = database.ExecuteNonQuery("DROP TABLE Temp" + TableName);
                            }
                        }
                    }
                }
            }
        }
    }
}
