namespace Monitoring.Databases
{
    /// <summary>
    /// Výchozí nastavení databáze
    /// </summary>
    class DatabaseDefaultSettings
    {
        /// <summary>
        /// Uživatelské jméno databáze
        /// </summary>
        public static string Username { get { return UsernameValue; } }

        /// <summary>
        /// Zakódované heslo databáze
        /// </summary>
        public static string Password { get { return PasswordValue; } }

        /// <summary>
        /// Uživatelské jméno databáze
        /// </summary>
        private static string UsernameValue = "Admin";

        /// <summary>
        /// Zakódované heslo databáze
        /// </summary>
        private static string PasswordValue = "DATABASE_PASSWORD_PLACEHOLDER";
    }
}
