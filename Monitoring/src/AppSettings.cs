namespace Monitoring
{
    /// <summary>
    /// Program-wide settings held in memory while the program runs; Licences sets the edition
    /// (AppType) from the licence rows.
    /// </summary>
    public static partial class AppSettings
    {
        public enum AppTypeEnum
        {
            CompanyData,
            FullData,
            PrivateData,
            FullDataExtended,
            Community = CompanyData
        }

        public enum AccountSystemEnum
        {
            WithOutAccountSystem,
            WithAccountSystem
        }

        public static AppTypeEnum AppType { get; set; } = AppTypeEnum.CompanyData;
        public static AccountSystemEnum AccountSystem { get; set; } = AccountSystemEnum.WithOutAccountSystem;
        public static bool QuickImportDphEnabled { get; set; }
        /// <summary>Minutes between two automatic updates of the insolvency register (MIR_Actualization_Interval).</summary>
        public static int MIRActualizationInterval { get; set; } = 60;
        public static bool MIRAutomaticActualizationDisable { get; set; }
        public static bool ShowMirDetailWindow { get; set; } = true;

        /// <summary>
        /// Code page of the exported files (Export_Encoding); it sets Encoding. 0 keeps the encoding.
        /// </summary>
        public static int ExportEncoding
        {
            get { return Encoding.CodePage; }
            set { if (value != 0) Encoding = System.Text.Encoding.GetEncoding(value); }
        }
    }
}
