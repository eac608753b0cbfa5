/*
 * Builds the application's folder paths as strings, all hanging off Root. Root defaults to a fixed
 * subfolder of the machine-wide CommonApplicationData folder unless a caller sets another value.
 * Each getter recomputes its path on every read, so setting Root moves every path at once, and
 * none of them creates a directory.
 */
using System;

public static class ApplicationFolders
{
    #region CommonApplicationData

    /// <summary>
    /// CommonApplicationData path: ApplicationData
    /// </summary>
    public static class CommonApplicationData
    {
        /// <summary>
        /// Empty means no override, and setting Root back to an empty string restores the default.
        /// A null value would make every read throw, because Equals is called on it.
        /// </summary>
        private static string RootValue = "";

        public static string Root
        {
            get
            {
                if (RootValue.Equals(""))
                    return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\iDomino\Monitoring2013\BusinessData";
                else
                    return RootValue;
            }
            set
            {
                RootValue = value;
            }
        }

        public static string UserData
        {
            get
            {
                return Root + @"\UserData";
            }
        }

        public static string Backup
        {
            get
            {
                return Root + @"\Backup";
            }
        }

        public static string ApplicationData
        {
            get
            {
                // CompanyData selects Data, and every other AppType selects DataFull, the same
                // path as ApplicationDataFull. Example: with Root C:\R, CompanyData gives
                // C:\R\Data.
                if (Monitoring.AppSettings.AppType == Monitoring.AppSettings.AppTypeEnum.CompanyData)
                {
                    return Root + @"\Data"; // current data
                }
                else
                {
                    return Root + @"\DataFull"; // full data
                }
            }
        }

        public static string ApplicationDataZP
        {
            get
            {
                return Root + @"\DataZP";
            }
        }

        public static string ApplicationDataFull
        {
            get
            {
                return Root + @"\DataFull";
            }
        }

        public static string ApplicationDataDPH
        {
            get
            {
                return Root + @"\DataDPH";
            }
        }

        public static string ApplicationExportDataDPH
        {
            get
            {
                return Root + @"\ExportDataDPH";
            }
        }

        public static string TemporaryFolder
        {
            get
            {
                return Root + @"\TemporaryFiles";
            }
        }

        public static string Updates
        {
            get
            {
                return Root + @"\Updates";
            }
        }

        public static string MessagesContainer
        {
            get
            {
                // Built on UserData, so it lies one level deeper: Root\UserData\Messages.
                return UserData + @"\Messages";
            }
        }

        public static string CommunicatorContainer
        {
            get
            {
                return Root + @"\Communicator";
            }
        }

        public static string Log
        {
            get
            {
                return Root + @"\Log";
            }
        }
    }

    #endregion
}
