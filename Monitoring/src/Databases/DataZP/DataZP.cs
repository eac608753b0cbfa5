/*
 * Gives access to one database and the schema of its table. DataZP resolves the database path
 * once, at type initialisation, from DatabasePath for the DataZP path type, and GetThisDatabase
 * combines that path with constant credentials into a new MdbDatabaseClass on each call.
 * TablesDefinition.Data builds a fresh 9-column description of the table named DATA on each read.
 */
using MdbDatabase;

using MdbObjectType;

namespace Monitoring.Databases.DataZP
{
    /// <summary>
    /// The path is read once and kept in a static field, so a later change in what DatabasePath
    /// returns is not seen through Path.
    /// </summary>
    public class DataZP
    {
        /// <summary>
        /// Cesta k databázi
        /// </summary>
        static string PathValue = DatabasePath.GetPath(DatabasePath.PathType.DataZP);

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
                // Username and Password are constants here and are not read from any setting.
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
                return "";
            }
        }

        /// <summary>
        /// Vrací instanci třídy MdbDatabaseClass, která slouží k práci s databází
        /// </summary>
        public static MdbDatabaseClass GetThisDatabase()
        {
            // Each call creates a separate MdbDatabaseClass, so callers never share one instance
            // through this method.
            return new MdbDatabaseClass(Path, Username, Password, false);
        }

    }

    public static class TablesDefinition
    {
        /// <summary>
        /// Tabulka Data 
        /// </summary>
        public static MdbTableClass Data
        {
            get
            {
                MdbTableClass table = new MdbTableClass();
                table.Name = "DATA";
                // ID is the only column with true as the fourth argument; the columns from ID
                // through DLUH pass true as the fifth, while TYP, STATUS and STATUS_TEXT pass
                // false.
                table.Columns.Add(new MdbColumnClass("ID", DataType.Type.LONG, 0, true, true));
                table.Columns.Add(new MdbColumnClass("ROWID", DataType.Type.LONG, 0, false, true));
                // IC is declared with length 8 here, one fewer than the 9 used for IC in the
                // Subjekty tables.
                table.Columns.Add(new MdbColumnClass("IC", DataType.Type.TEXT, 8, false, true));
                table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.MEMO, 0, false, true));
                table.Columns.Add(new MdbColumnClass("ADRESA", DataType.Type.MEMO, 0, false, true));
                table.Columns.Add(new MdbColumnClass("DLUH", DataType.Type.LONG, 0, false, true));
                table.Columns.Add(new MdbColumnClass("TYP", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("STATUS", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("STATUS_TEXT", DataType.Type.TEXT, 20, false, false));
                return table;
            }
        }
    }
}
