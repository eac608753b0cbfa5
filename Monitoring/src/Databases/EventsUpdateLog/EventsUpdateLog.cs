/*
 * Gives access to the update-log database and describes three log tables. EventsUpdateLog caches
 * the path that DatabasePath returns for the EventUpdateLog path type when the type is
 * initialised, and GetThisDatabase pairs it with constant credentials in a new MdbDatabaseClass on
 * each call. TablesDefinition supplies the schemas: EventsUpdateLog and EventsUpdateLogZP share
 * the same two columns, ID and Datum, while EventsUpdateLogDPH extends that pair with five more.
 * Each schema property builds a new table object per read.
 */
using MdbDatabase;
using System;
using System.Data.OleDb;
using MdbObjectType;

namespace Monitoring.Databases.EventsUpdateLog
{
    /// <summary>
    /// After the static field is initialised, Path stays fixed for the lifetime of the type.
    /// </summary>
    public class EventsUpdateLog
    {
        /// <summary>
        /// Cesta k databázi
        /// </summary>
        static string PathValue = DatabasePath.GetPath(DatabasePath.PathType.EventUpdateLog);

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
                return "";
            }
        }

        /// <summary>
        /// Vrací instanci třídy MdbDatabaseClass, která slouží k práci s databází
        /// </summary>
        public static MdbDatabaseClass GetThisDatabase()
        {
            // Returns a new instance per call rather than one shared connection object.
            return new MdbDatabaseClass(Path, Username, Password, false);
        }

    }

    /// <summary>
    /// Shares its name with the TablesDefinition classes in other namespaces, so callers rely on
    /// the namespace to pick this one.
    /// </summary>
    public static class TablesDefinition
    {
        /// <summary>
        /// Tabulka EventsUpdateLog 
        /// </summary>
        public static MdbTableClass EventsUpdateLog
        {
            get
            {
                MdbTableClass table = new MdbTableClass();
                table.Name = "EventsUpdateLog";
                // ID passes true as the fourth argument in all three tables here, and Datum is
                // DATE with 0 as the third argument.
                table.Columns.Add(new MdbColumnClass("ID", DataType.Type.LONG, 0, true, true));
                table.Columns.Add(new MdbColumnClass("Datum", DataType.Type.DATE, 0, false, true));
                return table;
            }
        }

        /// <summary>
        /// Tabulka EventsUpdateLog pro DPH
        /// </summary>
        public static MdbTableClass EventsUpdateLogDPH
        {
            get
            {
                MdbTableClass table = new MdbTableClass();
                table.Name = "EventsUpdateLogDPH";
                table.Columns.Add(new MdbColumnClass("ID", DataType.Type.LONG, 0, true, true));
                table.Columns.Add(new MdbColumnClass("Datum", DataType.Type.DATE, 0, false, true));
                // After ID and Datum the DPH table adds TYP and FINISHED as LONG and three TEXT
                // columns of length 50; all seven columns pass true as the fifth argument.
                table.Columns.Add(new MdbColumnClass("TYP", DataType.Type.LONG, 0, false, true));
                table.Columns.Add(new MdbColumnClass("EventsUpdateHASH", DataType.Type.TEXT, 50, false, true));
                // FinishedLoadingFromADIS is TEXT, not LONG like FINISHED below, so it stores a
                // string.
                table.Columns.Add(new MdbColumnClass("FinishedLoadingFromADIS", DataType.Type.TEXT, 50, false, true));
                table.Columns.Add(new MdbColumnClass("FINISHED", DataType.Type.LONG, 0, false, true));
                table.Columns.Add(new MdbColumnClass("HASH", DataType.Type.TEXT, 50, false, true));
                return table;
            }
        }

        /// <summary>
        /// Tabulka EventsUpdateLogZP 
        /// </summary>
        public static MdbTableClass EventsUpdateLogZP
        {
            get
            {
                // Apart from the name, this table's columns match EventsUpdateLog above; a column
                // change in one is not carried over to the other.
                MdbTableClass table = new MdbTableClass();
                table.Name = "EventsUpdateLogZP";
                table.Columns.Add(new MdbColumnClass("ID", DataType.Type.LONG, 0, true, true));
                table.Columns.Add(new MdbColumnClass("Datum", DataType.Type.DATE, 0, false, true));
                return table;
            }
        }
    }
}
