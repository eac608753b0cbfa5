namespace Monitoring.Databases.Email
{
    /// <summary>
    /// E-mail columns of the export profiles (Config.mdb *ModuleExportFileMailProfiles*).
    /// </summary>
    public static class Columns
    {
        /// <summary>
        /// Each value equals its constant's name and has to match the column name in the export
        /// profile table exactly.
        /// </summary>
        public const string EMAIL_TO = "EMAIL_TO";
        public const string EMAIL_SUBJECT = "EMAIL_SUBJECT";
        public const string EMAIL_MESSAGESTART = "EMAIL_MESSAGESTART";
        public const string EMAIL_ATT_VSE = "EMAIL_ATT_VSE";
        public const string EMAIL_ATT_PRIRUSTKY = "EMAIL_ATT_PRIRUSTKY";
        public const string EMAIL_DONTSENDBODY = "EMAIL_DONTSENDBODY";
        public const string EMAIL_DONTSENDIFNOEVENTS = "EMAIL_DONTSENDIFNOEVENTS";
    }
}
