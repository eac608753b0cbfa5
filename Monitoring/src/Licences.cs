/*
 * Loads licence and module entitlements from the Licences table of the configuration database into
 * static fields, and exposes them through read-only getters and change events. Initialize resets
 * most of the fields and runs one query that keeps only current rows. It dispatches each row on
 * its lowercased APPLICATION_IDENTIFIER to set a flag, a limit and a key, then raises the matching
 * event. The mir_lic row also sets AppSettings.AppType, and when that differs from the stored
 * CurrentAppType setting it empties the Vysledky table, shows a notice, starts a new process and
 * asks the application to exit. Licence getters compare their expiry date with the clock on every
 * read, while module getters return their flags as stored.
 */
using Common;
using MdbDatabase;
using Monitoring.Databases.Config;
using Monitoring.Databases.Vysledky;
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
namespace Monitoring
{
    /// <summary>
    /// Static holder of the licence and module state read from the local Licences table. Initialize
    /// fills it, and each licence getter reports false once its expiry date has passed.
    /// </summary>
    class Licences
    {
        /// <summary>
        /// Resets every flag, then sets one again for each unexpired row and raises its change
        /// event. A failed query rethrows the database exception. A row with an unknown
        /// APPLICATION_IDENTIFIER is ignored. If two rows share an identifier, the later row
        /// overwrites the earlier one and the event fires twice.
        /// </summary>
        public static void Initialize()
        {
            // The Until dates start one day in the past, so the expiry-checked getters return
            // false until a row is read.
            valMirLicence = false;
            valMirLicenceUntil = DateTime.Now.AddDays(-1);
            // The limits go back to zero, so a licence with no matching row reports no
            // identifiers.
            valMirMaximumIdentifiers = 0;

            valMDPHLicence = false;
            valMDPHLicenceUntil = DateTime.Now.AddDays(-1);
            valMDPHMaximumIdentifiers = 0;

            // Module flags have no expiry date in this class, so the query filter alone decides
            // whether they are set.
            valMirModuleImportFile = false;
            valMirModuleImportFileMaximumProfiles = 0;

            valMirModuleImportDatabase = false;
            valMirModuleImportDatabaseMaximumProfiles = 0;

            valMirModuleExportFileEmail = false;
            valMirModuleExportFileEmailMaximumProfiles = 0;

            valMirModuleExportDatabase = false;
            valMirModuleExportDatabaseMaximumProfiles = 0;

            valDPHModuleImport = false;
            valDPHModuleImportMaximumProfiles = 0;
            // After this reset the key stays empty unless an mdph_dmi1 row is read in this call.
            valDPHModuleImportKey = "";

            valDPHModuleExport = false;
            valDPHModuleExportMaximumProfiles = 0;
            valDPHModuleExportKey = "";


            // A row counts as current when its expiry is NULL, equals 2000-01-01 (used here as a
            // no-expiry value), or falls after today's date. Only the date is compared, because
            // the time is forced to midnight.
            DatabaseResult dbr = MdbClient.Execute(string.Format("SELECT * FROM Licences WHERE EXPIRATION_DATE IS NULL Or EXPIRATION_DATE = CDate('2000-01-01 00:00:00') Or EXPIRATION_DATE > CDate('{0:yyy-MM-dd 00:00:00}')", DateTime.Now), Config.Path, Config.Password);
            // The reset above has already run, so a failed query leaves the flags cleared when the
            // exception is thrown below.
            if (dbr.State == DatabaseResult.StateEnum.OK)
            {
                // The query has no ORDER BY, so when duplicate identifiers exist, the database's
                // row order decides which row wins.
                foreach (DataRow dr in (dbr.Result as DataTable).Rows)
                {
                    // Lowercasing makes "MIR_LIC" and "mir_lic" equivalent. A DBNull identifier
                    // becomes an empty string and matches no case.
                    switch (dr["APPLICATION_IDENTIFIER"].ToString().ToLower())
                    {
                        case "mir_lic":
                            valMirLicence = true;
                            // A NULL EXPIRATION_DATE passes the query filter, but
                            // it is read as DateTime.MinValue. The
                            // MirLicence getter then reports false even though the row was
                            // accepted.
                            valMirLicenceUntil = dr.IsNull("EXPIRATION_DATE") ? DateTime.MinValue : Convert.ToDateTime(dr["EXPIRATION_DATE"]);
                            // Convert.ToInt32 throws on DBNull, so a mir_lic row needs
                            // MAXIMUM_IDENTIFIERS. The exception escapes Initialize after the flag
                            // and date have already been set.
                            valMirMaximumIdentifiers = Convert.ToInt32(dr["MAXIMUM_IDENTIFIERS"]);
                            // Defaults to CompanyData, so a missing or unrecognised CurrentAppType
                            // setting is treated as CompanyData when checking whether the edition
                            // changed.
                            AppSettings.AppTypeEnum oldAppType = AppSettings.AppTypeEnum.CompanyData;


                            // MirLicence checks the Until date that was just set. The stored
                            // edition is read only when that date is still in the future, so a
                            // licence marked 2000-01-01 or NULL leaves oldAppType at CompanyData.
                            if (MirLicence)
                            {
                                // GetValue is called again for each comparison. Only a value equal
                                // to one of the four names below changes oldAppType, and anything
                                // else keeps CompanyData.
                                if (Settings.GetValue("CurrentAppType") == null)
                                {
                                }
                                else if (Settings.GetValue("CurrentAppType").Equals("CompanyData"))
                                {
                                    oldAppType = AppSettings.AppTypeEnum.CompanyData;
                                }
                                else if (Settings.GetValue("CurrentAppType").Equals("FullData"))
                                {
                                    oldAppType = AppSettings.AppTypeEnum.FullData;
                                }
                                else if (Settings.GetValue("CurrentAppType").Equals("PrivateData"))
                                {
                                    oldAppType = AppSettings.AppTypeEnum.PrivateData;
                                }
                                else if (Settings.GetValue("CurrentAppType").Equals("FullDataExtended"))
                                {
                                    oldAppType = AppSettings.AppTypeEnum.FullDataExtended;
                                }

                            }

                            // An unrecognised APP_TYPE leaves AppSettings.AppType as it was
                            // before.
                            switch (dr["APP_TYPE"].ToString().ToLower())
                            {
                                // Example: APP_TYPE "FD" lowercases to "fd" and selects FullData.
                                // If the stored setting was "CompanyData", the comparison below
                                // sees a change.
                                case "bd":
                                    AppSettings.AppType = AppSettings.AppTypeEnum.CompanyData;
                                    break;
                                case "fd":
                                    AppSettings.AppType = AppSettings.AppTypeEnum.FullData;
                                    break;
                                case "pd":
                                    AppSettings.AppType = AppSettings.AppTypeEnum.PrivateData;
                                    break;
                                case "fde":
                                    AppSettings.AppType = AppSettings.AppTypeEnum.FullDataExtended;
                                    break;
                            }



                            // A change of edition deletes every row in Vysledky before restarting.
                            // Results gathered under the previous edition are not kept.
                            if (!(oldAppType == AppSettings.AppType))
                            {
                                // The delete runs before the notice and the restart, so the
                                // results are gone even if starting the new process fails
                                // afterwards.
                                MdbClient.ExecuteNonQuery("DELETE FROM Vysledky", Vysledky.Path, Vysledky.Password);
                                // These texts stay empty if an edition falls outside the four
                                // cases below, and the message then shows blank names.
                                string oldAppTypeText = "";
                                string newAppTypeText = "";

                                switch (oldAppType)
                                {
                                    case AppSettings.AppTypeEnum.CompanyData:
                                        oldAppTypeText = "Company Data";
                                        break;
                                    case AppSettings.AppTypeEnum.FullData:
                                        oldAppTypeText = "Full Data";
                                        break;
                                    case AppSettings.AppTypeEnum.PrivateData:
                                        oldAppTypeText = "Private Data";
                                        break;
                                    case AppSettings.AppTypeEnum.FullDataExtended:
                                        oldAppTypeText = "Full Data Extended";
                                        break;
                                }

                                switch (AppSettings.AppType)
                                {
                                    case AppSettings.AppTypeEnum.CompanyData:
                                        newAppTypeText = "Company Data";
                                        break;
                                    case AppSettings.AppTypeEnum.FullData:
                                        newAppTypeText = "Full Data";
                                        break;
                                    case AppSettings.AppTypeEnum.PrivateData:
                                        newAppTypeText = "Private Data";
                                        break;
                                    case AppSettings.AppTypeEnum.FullDataExtended:
                                        newAppTypeText = "Full Data Extended";
                                        break;
                                }

                                // The dialog blocks, so the restart below begins only after the
                                // user confirms.
                                DialogResult msg = MessageBox.Show(string.Format("Typ aplikace byl změněn z {0} na {1}. Aplikace bude nyní restartována.", oldAppTypeText, newAppTypeText), "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                // These settings apply only to the process launched below. The
                                // current instance keeps running until Application.Exit takes
                                // effect.
                                ProcessStartInfo pin = new ProcessStartInfo();
                                pin.WindowStyle = ProcessWindowStyle.Hidden;
                                pin.CreateNoWindow = true;
                                // The path is relative, so it resolves against the current working
                                // directory. The "-restart" argument tells the new instance it was
                                // relaunched.
                                pin.FileName = "Monitoring.exe";
                                pin.Arguments = "-restart";
                                // Process.Start throws if the executable cannot be started, and
                                // that exception escapes Initialize after Vysledky has already
                                // been emptied.
                                Process.Start(pin);
                                // Application.Exit returns instead of ending the process at once.
                                // The loop therefore keeps processing the remaining rows and
                                // raising events until control goes back to the message loop.
                                Application.Exit();

                            }

                            // The event receives the expiry-checked MirLicence, so a row dated
                            // 2000-01-01 raises it with false even though valMirLicence is true.
                            if (MirLicenceChanged != null)
                            {
                                MirLicenceChanged(MirLicence, MirLicenceUntil, MirMaximumIdentifiers);
                            }
                            break;
                        case "mdph_lic":
                            // As with mir_lic, a 2000-01-01 or NULL expiry stores the identifier
                            // count but leaves the MDPHLicence getter false.
                            valMDPHLicence = true;
                            valMDPHLicenceUntil = dr.IsNull("EXPIRATION_DATE") ? DateTime.MinValue : Convert.ToDateTime(dr["EXPIRATION_DATE"]);
                            valMDPHMaximumIdentifiers = Convert.ToInt32(dr["MAXIMUM_IDENTIFIERS"]);
                            // Quick DPH import is enabled for keys starting with "DAZK" or for
                            // licences of 1000 identifiers or more. For example, 999 identifiers
                            // with any other key leaves it disabled.
                            if (dr["APP_KEY"].ToString().StartsWith("DAZK"))
                            {
                                // StartsWith compares case-sensitively, so a key beginning "dazk"
                                // does not qualify by prefix and falls back to the identifier
                                // test.
                                AppSettings.QuickImportDphEnabled = true;
                            }
                            else if (valMDPHMaximumIdentifiers >= 1000)
                            {
                                // Example: a key "ABC" with 1000 identifiers enables the import
                                // here, while 999 identifiers would fall through to the else
                                // branch.
                                AppSettings.QuickImportDphEnabled = true;
                            }
                            else
                            {
                                // The flag is set explicitly because Initialize never resets
                                // QuickImportDphEnabled. Without an mdph_lic row, it keeps
                                // whatever value it held before.
                                AppSettings.QuickImportDphEnabled = false;
                            }
                            if (MDPHLicenceChanged != null)
                            {
                                MDPHLicenceChanged(MDPHLicence, MDPHLicenceUntil, MDPHMaximumIdentifiers);
                            }
                            break;
                        case "mzp_lic":
                            // The MZP fields and ZP module fields are not cleared at the top of
                            // Initialize. A second call therefore keeps earlier true values even
                            // when no matching row remains.
                            valMZPLicence = true;
                            // The MZPLicence getter applies the same Until check, so an accepted
                            // row with a NULL or 2000-01-01 date reports false.
                            valMZPLicenceUntil = dr.IsNull("EXPIRATION_DATE") ? DateTime.MinValue : Convert.ToDateTime(dr["EXPIRATION_DATE"]);
                            valMZPMaximumIdentifiers = Convert.ToInt32(dr["MAXIMUM_IDENTIFIERS"]);
                            if (MZPLicenceChanged != null)
                            {
                                MZPLicenceChanged(MZPLicence, MZPLicenceUntil, MZPMaximumIdentifiers);
                            }
                            break;
                        case "mir_mext":

                            valMirModuleImportFile = true;
                            // Convert.ToInt32 throws on DBNull, and the exception escapes
                            // Initialize, so every module row needs MAXIMUM_PROFILES filled in.
                            valMirModuleImportFileMaximumProfiles = Convert.ToInt32(dr["MAXIMUM_PROFILES"]);
                            // APP_KEY goes through ToString, so a NULL key is stored as an empty
                            // string instead of throwing.
                            valMirModuleImportFileKey = dr["APP_KEY"].ToString();

                            // Module events pass the raw fields rather than a getter, because
                            // module flags carry no expiry check.
                            if (MirModuleImportFileChanged != null)
                            {
                                MirModuleImportFileChanged(valMirModuleImportFile, valMirModuleImportFileMaximumProfiles);
                            }
                            break;
                        case "mir_msql":

                            valMirModuleImportDatabase = true;
                            // Same pattern as mir_mext: the flag, the profile limit from
                            // MAXIMUM_PROFILES, and the key, followed by the event.
                            valMirModuleImportDatabaseMaximumProfiles = Convert.ToInt32(dr["MAXIMUM_PROFILES"]);
                            valMirModuleImportDatabaseKey = dr["APP_KEY"].ToString();

                            if (MirModuleImportDatabaseChanged != null)
                            {
                                MirModuleImportDatabaseChanged(valMirModuleImportDatabase, valMirModuleImportDatabaseMaximumProfiles);
                            }
                            break;
                        case "mir_mexp":

                            valMirModuleExportFileEmail = true;
                            // A NULL MAXIMUM_PROFILES here throws before the key is stored,
                            // leaving the flag true with the previous limit.
                            valMirModuleExportFileEmailMaximumProfiles = Convert.ToInt32(dr["MAXIMUM_PROFILES"]);
                            valMirModuleExportFileEmailKey = dr["APP_KEY"].ToString();

                            if (MirModuleExportFileEmailChanged != null)
                            {
                                MirModuleExportFileEmailChanged(valMirModuleExportFileEmail, valMirModuleExportFileEmailMaximumProfiles);
                            }
                            break;
                        case "mir_msep":

                            valMirModuleExportDatabase = true;
                            // The limit is not range-checked, so a zero or negative value in the
                            // table is stored and reported as is.
                            valMirModuleExportDatabaseMaximumProfiles = Convert.ToInt32(dr["MAXIMUM_PROFILES"]);
                            valMirModuleExportDatabaseKey = dr["APP_KEY"].ToString();

                            if (MirModuleExportDatabaseChanged != null)
                            {
                                MirModuleExportDatabaseChanged(valMirModuleExportDatabase, valMirModuleExportDatabaseMaximumProfiles);
                            }
                            break;
                        // The DPH module rows do not look at the mdph_lic row, so a module flag
                        // can be true while MDPHLicence is false.
                        case "mdph_dmi1":

                            valDPHModuleImport = true;
                            valDPHModuleImportMaximumProfiles = Convert.ToInt32(dr["MAXIMUM_PROFILES"]);
                            valDPHModuleImportKey = dr["APP_KEY"].ToString();

                            if (DPHModuleImportChanged != null)
                            {
                                DPHModuleImportChanged(valDPHModuleImport, valDPHModuleImportMaximumProfiles);
                            }
                            break;
                        case "mdph_dme1":

                            valDPHModuleExport = true;
                            // The export key is kept separately from the import key, and each is
                            // read through its own getter.
                            valDPHModuleExportMaximumProfiles = Convert.ToInt32(dr["MAXIMUM_PROFILES"]);
                            valDPHModuleExportKey = dr["APP_KEY"].ToString();

                            if (DPHModuleExportChanged != null)
                            {
                                DPHModuleExportChanged(valDPHModuleExport, valDPHModuleExportMaximumProfiles);
                            }
                            break;

                        // The ZP module rows likewise do not depend on an mzp_lic row being
                        // present or current.
                        case "mzp_zmi1":

                            valZPModuleImport = true;
                            valZPModuleImportMaximumProfiles = Convert.ToInt32(dr["MAXIMUM_PROFILES"]);
                            valZPModuleImportKey = dr["APP_KEY"].ToString();

                            if (ZPModuleImportChanged != null)
                            {
                                ZPModuleImportChanged(valZPModuleImport, valZPModuleImportMaximumProfiles);
                            }
                            break;
                        case "mzp_zme1":

                            valZPModuleExport = true;
                            // Because these fields survive repeated Initialize calls, a later row
                            // only overwrites the values and never clears them.
                            valZPModuleExportMaximumProfiles = Convert.ToInt32(dr["MAXIMUM_PROFILES"]);
                            valZPModuleExportKey = dr["APP_KEY"].ToString();

                            if (ZPModuleExportChanged != null)
                            {
                                ZPModuleExportChanged(valZPModuleExport, valZPModuleExportMaximumProfiles);
                            }
                            break;
                    }
                }
            }
            else
            {
                // Throwing the stored exception object restarts its stack trace at this line. If
                // Exception is null, the throw raises a NullReferenceException instead.
                throw dbr.Exception;
            }
        }

        /// <summary>
        /// Event signatures carry the values as they are after the row is applied. For licences the
        /// bool is the expiry-checked getter, not the raw flag.
        /// </summary>
        public delegate void MirLicenceChangedDelegate(bool MirLicence, DateTime MirLicenceUntil, int MirMaximumIdentifiers);
        /// <summary>
        /// Same shape as the Mir delegate: the expiry-checked flag, the stored expiry date and the
        /// identifier limit.
        /// </summary>
        public delegate void MDPHLicenceChangedDelegate(bool MDPHLicence, DateTime MDPHLicenceUntil, int MDPHMaximumIdentifiers);
        public delegate void MZPLicenceChangedDelegate(bool MZPLicence, DateTime MZPLicenceUntil, int MZPMaximumIdentifiers);
        /// <summary>
        /// Module delegates carry only the flag and the profile limit. Callers read the APP_KEY
        /// through the Key getters.
        /// </summary>
        public delegate void MirModuleImportFileChangedDelegate(bool active, int maximumProfiles);
        public delegate void MirModuleImportDatabaseChangedDelegate(bool active, int maximumProfiles);
        public delegate void MirModuleExportFileEmailChangedDelegate(bool active, int maximumProfiles);
        public delegate void MirModuleExportDatabaseChangedDelegate(bool active, int maximumProfiles);

        public delegate void DPHModuleImportChangedDelegate(bool active, int maximumProfiles);
        public delegate void DPHModuleExportChangedDelegate(bool active, int maximumProfiles);

        public delegate void ZPModuleImportChangedDelegate(bool active, int maximumProfiles);
        public delegate void ZPModuleExportChangedDelegate(bool active, int maximumProfiles);

        /// <summary>
        /// Handlers run synchronously inside the row loop of Initialize, so a handler that throws
        /// stops processing of the remaining rows.
        /// </summary>
        public static event MirLicenceChangedDelegate MirLicenceChanged;
        public static event MDPHLicenceChangedDelegate MDPHLicenceChanged;

        public static event MirModuleExportDatabaseChangedDelegate MirModuleExportDatabaseChanged;
        public static event MirModuleExportFileEmailChangedDelegate MirModuleExportFileEmailChanged;
        public static event MirModuleImportDatabaseChangedDelegate MirModuleImportDatabaseChanged;
        public static event MirModuleImportFileChangedDelegate MirModuleImportFileChanged;

        public static event DPHModuleImportChangedDelegate DPHModuleImportChanged;
        public static event DPHModuleExportChangedDelegate DPHModuleExportChanged;

        /// <summary>
        /// Raised only for mzp_lic rows. No reset in Initialize raises it with false when the row
        /// disappears.
        /// </summary>
        public static event MZPLicenceChangedDelegate MZPLicenceChanged;

        /// <summary>
        /// A handler attached after Initialize has run sees only rows applied by later calls.
        /// </summary>
        public static event ZPModuleImportChangedDelegate ZPModuleImportChanged;
        public static event ZPModuleExportChangedDelegate ZPModuleExportChanged;

        /// <summary>
        /// These initial values match the reset in Initialize, so the getters report no licence
        /// before the first call.
        /// </summary>
        private static bool valMirLicence = false;
        /// <summary>
        /// Evaluated once when the class is initialized, so the default expiry is one day before
        /// that moment, not before each read.
        /// </summary>
        private static DateTime valMirLicenceUntil = DateTime.Now.AddDays(-1);
        private static int valMirMaximumIdentifiers = 0;

        private static bool valMirModuleImportFile = false;
        private static int valMirModuleImportFileMaximumProfiles = 0;
        /// <summary>
        /// Holds the APP_KEY of the last mir_mext row applied, or stays empty if none has been read
        /// since start.
        /// </summary>
        private static string valMirModuleImportFileKey = "";

        private static bool valMirModuleImportDatabase = false;
        private static int valMirModuleImportDatabaseMaximumProfiles = 0;
        private static string valMirModuleImportDatabaseKey = "";

        private static bool valMirModuleExportFileEmail = false;
        private static int valMirModuleExportFileEmailMaximumProfiles = 0;
        private static string valMirModuleExportFileEmailKey = "";

        private static bool valMirModuleExportDatabase = false;
        private static int valMirModuleExportDatabaseMaximumProfiles = 0;
        private static string valMirModuleExportDatabaseKey = "";

        private static bool valMDPHLicence = false;
        private static DateTime valMDPHLicenceUntil = DateTime.Now.AddDays(-1);
        private static int valMDPHMaximumIdentifiers = 0;

        private static bool valDPHModuleImport = false;
        private static int valDPHModuleImportMaximumProfiles = 0;
        private static string valDPHModuleImportKey = "";

        private static bool valDPHModuleExport = false;
        private static int valDPHModuleExportMaximumProfiles = 0;
        private static string valDPHModuleExportKey = "";

        /// <summary>
        /// These initializers are the only source of the MZP defaults, which makes the first
        /// Initialize the only load that starts them from false and zero.
        /// </summary>
        private static bool valMZPLicence = false;
        private static DateTime valMZPLicenceUntil = DateTime.Now.AddDays(-1);
        private static int valMZPMaximumIdentifiers = 0;

        private static bool valZPModuleImport = false;
        private static int valZPModuleImportMaximumProfiles = 0;
        private static string valZPModuleImportKey = "";

        private static bool valZPModuleExport = false;
        private static int valZPModuleExportMaximumProfiles = 0;
        private static string valZPModuleExportKey = "";

        /// <summary>
        /// Returns true only while the stored expiry lies strictly after the current time.
        /// </summary>
        public static bool MirLicence
        {
            get
            {
                if (valMirLicenceUntil > DateTime.Now)
                {
                    // The raw flag must also be true, so a future date alone is not enough.
                    // Example: a row expiring tomorrow at midnight passes the query and keeps this
                    // getter true until that instant, then false without Initialize running again.
                    return valMirLicence;
                }
                else
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// Returns the stored date even after it has passed, and DateTime.MinValue when the row's
        /// date was NULL.
        /// </summary>
        public static DateTime MirLicenceUntil
        {
            get
            {
                return valMirLicenceUntil;
            }
        }

        /// <summary>
        /// Not checked against the expiry date, so it keeps the row's limit after the licence
        /// lapses.
        /// </summary>
        public static int MirMaximumIdentifiers
        {
            get
            {
                return valMirMaximumIdentifiers;
            }
        }

        /// <summary>
        /// Returned as stored, with no date check and no link to the Mir licence getter.
        /// </summary>
        public static bool MirModuleImportFile
        {
            get
            {
                return valMirModuleImportFile;
            }
        }

        public static int MirModuleImportFileMaximumProfiles
        {
            get
            {
                return valMirModuleImportFileMaximumProfiles;
            }
        }

        /// <summary>
        /// Holds the APP_KEY of the last mir_mext row applied, or an empty string if none has been
        /// read.
        /// </summary>
        public static string MirModuleImportFileKey
        {
            get
            {
                return valMirModuleImportFileKey;
            }
        }

        public static bool MirModuleImportDatabase
        {
            get
            {
                return valMirModuleImportDatabase;
            }
        }

        public static int MirModuleImportDatabaseMaximumProfiles
        {
            get
            {
                return valMirModuleImportDatabaseMaximumProfiles;
            }
        }

        public static string MirModuleImportDatabaseKey
        {
            get
            {
                return valMirModuleImportDatabaseKey;
            }
        }

        public static bool MirModuleExportFileEmail
        {
            get
            {
                return valMirModuleExportFileEmail;
            }
        }

        public static int MirModuleExportFileEmailMaximumProfiles
        {
            get
            {
                return valMirModuleExportFileEmailMaximumProfiles;
            }
        }

        public static string MirModuleExportFileEmailKey
        {
            get
            {
                return valMirModuleExportFileEmailKey;
            }
        }

        public static bool MirModuleExportDatabase
        {
            get
            {
                return valMirModuleExportDatabase;
            }
        }

        public static int MirModuleExportDatabaseMaximumProfiles
        {
            get
            {
                return valMirModuleExportDatabaseMaximumProfiles;
            }
        }

        public static string MirModuleExportDatabaseKey
        {
            get
            {
                return valMirModuleExportDatabaseKey;
            }
        }




        public static bool MDPHLicence
        {
            get
            {
                // Uses the same strict comparison as MirLicence, applied to the mdph_lic date.
                if (valMDPHLicenceUntil > DateTime.Now)
                {
                    return valMDPHLicence;
                }
                else
                {
                    return false;
                }

            }
        }

        public static DateTime MDPHLicenceUntil
        {
            get
            {
                // Returns DateTime.MinValue for a NULL date, or one day before the reset time when
                // no mdph_lic row was read.
                return valMDPHLicenceUntil;
            }
        }

        public static int MDPHMaximumIdentifiers
        {
            get
            {
                // Also drives the 1000-identifier threshold for quick DPH import in Initialize.
                return valMDPHMaximumIdentifiers;
            }
        }


        public static bool DPHModuleImport
        {
            get
            {
                // Reset to false by Initialize and set again only by an mdph_dmi1 row.
                return valDPHModuleImport;
            }
        }

        public static int DPHModuleImportMaximumProfiles
        {
            get
            {
                return valDPHModuleImportMaximumProfiles;
            }
        }

        /// <summary>
        /// Returns the APP_KEY of the mdph_dmi1 row.
        /// </summary>
        public static string DPHModuleImportDPHKey
        {
            get
            {
                return valDPHModuleImportKey;
            }
        }

        public static bool DPHModuleExport
        {
            get
            {
                return valDPHModuleExport;
            }
        }

        public static int DPHModuleExportMaximumProfiles
        {
            get
            {
                return valDPHModuleExportMaximumProfiles;
            }
        }

        public static string DPHModuleExportDPHKey
        {
            get
            {
                // Returns the APP_KEY of the mdph_dme1 row, or an empty string after a reset with
                // no such row.
                return valDPHModuleExportKey;
            }
        }


        public static bool MZPLicence
        {
            get
            {
                // Same expiry rule. Since Initialize never resets these fields, the getter can
                // still turn false over time once the stored date passes.
                if (valMZPLicenceUntil > DateTime.Now)
                {
                    return valMZPLicence;
                }
                else
                {
                    return false;
                }

            }
        }

        public static DateTime MZPLicenceUntil
        {
            get
            {
                return valMZPLicenceUntil;
            }
        }

        public static int MZPMaximumIdentifiers
        {
            get
            {
                // Keeps the last mzp_lic value across Initialize calls, even when no such row
                // remains.
                return valMZPMaximumIdentifiers;
            }
        }

        public static bool ZPModuleImport
        {
            get
            {
                // Keeps true from an earlier mzp_zmi1 row across later Initialize calls.
                return valZPModuleImport;
            }
        }

        public static int ZPModuleImportMaximumProfiles
        {
            get
            {
                return valZPModuleImportMaximumProfiles;
            }
        }

        public static string ZPModuleImportZPKey
        {
            get
            {
                // Holds the APP_KEY of the last mzp_zmi1 row applied since start.
                return valZPModuleImportKey;
            }
        }

        public static bool ZPModuleExport
        {
            get
            {
                return valZPModuleExport;
            }
        }

        public static int ZPModuleExportMaximumProfiles
        {
            get
            {
                return valZPModuleExportMaximumProfiles;
            }
        }

        public static string ZPModuleExportZPKey
        {
            get
            {
                // Holds the APP_KEY of the last mzp_zme1 row applied since start, or an empty
                // string if none has been read.
                return valZPModuleExportKey;
            }
        }

    }
}
