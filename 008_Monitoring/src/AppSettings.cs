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
    }
}
