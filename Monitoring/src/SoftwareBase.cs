using System;
using System.IO;

namespace Monitoring
{
    /// <summary>
    /// The program's version and the ID of the running session, kept in a file of the data folder
    /// so that a later start can tell its own session from an earlier one.
    /// </summary>
    public static class SoftwareBase
    {
        private static string SessionIDFile
        {
            get { return ApplicationFolders.CommonApplicationData.UserData + @"\SessionID.txt"; }
        }

        public static string SessionID { get; set; } = "";

        public static string SessionIDFromFile
        {
            get { return File.Exists(SessionIDFile) ? File.ReadAllText(SessionIDFile).Trim() : ""; }
        }

        public static void UpdateSessionID()
        {
            File.WriteAllText(SessionIDFile, Guid.NewGuid().ToString());
        }

        public static string Version
        {
            get { return typeof(SoftwareBase).Assembly.GetName().Version.ToString(); }
        }
    }
}
