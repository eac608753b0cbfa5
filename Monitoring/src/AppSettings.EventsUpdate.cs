using System.Text;

namespace Monitoring
{
    /// <summary>
    /// The settings that the events update reads; the main window loads them from Config.mdb
    /// Settings (DPH_Actualization_*, AutomaticImportFromCentralTo*).
    /// </summary>
    public static partial class AppSettings
    {
        /// <summary>Hour of the day from which the daily DPH update may run.</summary>
        public static int DPHActualizationHour { get; set; }
        public static bool DPHActualizationFromHTMLDisable { get; set; }
        /// <summary>Days after which the DPH update reads the register's HTML pages again.</summary>
        public static int DPHActualizationFromHTMLDay { get; set; }
        public static bool AutomaticImportFromCentralToMir { get; set; }
        public static bool AutomaticImportFromCentralToMdph { get; set; }
        public static bool AutomaticImportFromCentralToMzp { get; set; }
        /// <summary>Encoding of the exported files and e-mails.</summary>
        public static Encoding Encoding { get; set; } = Encoding.UTF8;
        /// <summary>The program's mark that ADISREGParser adds to the signed header of each download.</summary>
        public static string FLAG { get; set; } = "Monitoring";
    }
}
