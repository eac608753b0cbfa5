using MdbDatabase;


using System.Data.OleDb;
using MdbObjectType;

namespace Monitoring.Databases.Config
{
    /// <summary>
    /// Gives access to the configuration store. It is the only store here that uses a non-empty
    /// password source.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Cesta k databázi
        /// </summary>
        static string PathValue = DatabasePath.GetPath(DatabasePath.PathType.Config);

        /// <summary>
        /// Cesta k databázi
        /// </summary>
        public static string Path
        {
            get
            {
                return PathValue;
            }
        }

        /// <summary>
        /// Uživatelské jméno k databázi
        /// </summary>
        public static string Username
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Heslo k databázi
        /// </summary>
        public static string Password
        {
            get
            {
                // Read on every access from DatabaseDefaultSettings rather than cached in this
                // class.
                return DatabaseDefaultSettings.Password;
            }
        }

        /// <summary>
        /// Vrací instanci třídy MdbDatabaseClass, která slouží k práci s databází
        /// </summary>
        public static MdbDatabaseClass GetThisDatabase()
        {
            // Opens with the password from DatabaseDefaultSettings and returns a new handle on
            // each call.
            return new MdbDatabaseClass(Path, Username, Password, false);
        }

        
    }
    
}
