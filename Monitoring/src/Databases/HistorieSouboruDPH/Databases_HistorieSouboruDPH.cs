/*
 * Describes one database that holds file history and DIC history. The locator class caches the
 * database path and builds a database object from it. TablesDefinition builds the column layouts
 * of the two tables, HistorieSouboryDPH and HistorieDICDPH. The path is read once, when the
 * locator type is first used, while each table definition is rebuilt on every read.
 */
using System;

namespace Monitoring.Databases.HistorieSouboruDPH
{
    class HistorieSouboruDPH
    {
        /// <summary>
        /// A static initializer runs once per application domain, so a path change made in
        /// DatabasePath after this class is first used is not picked up.
        /// </summary>
        private static string PathValue = DatabasePath.GetPath(DatabasePath.PathType.HistorieSouboruDPH);
        public static string Path { get { return PathValue; } }
        public static string Username { get { return ""; } }
        public static string Password { get { return ""; } }
        public static MdbObjectType.MdbDatabaseClass GetThisDatabase()
        {
            // Builds a new database object on each call from the cached path and the account
            // properties above.
            return new MdbObjectType.MdbDatabaseClass(Path, Username, Password, false);
        }
    }
    public static class TablesDefinition
    {
        /// <summary>
        /// Each read builds a fresh table object, so a caller may change the returned column list
        /// without affecting later reads.
        /// </summary>
        public static MdbObjectType.MdbTableClass HistorieSouboryDPH
        {
            get
            {
                MdbObjectType.MdbTableClass _MdbTableClass = new MdbObjectType.MdbTableClass();

                _MdbTableClass.Name = "HistorieSouboryDPH";
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.oleDbNumeric, 0, true, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("NAME_FULL", MdbDatabase.DataType.Type.oleDbMemo, 0, false, false));
                // Text columns carry a length such as 255, while the numeric, memo and date
                // columns here pass 0.
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("NAME", MdbDatabase.DataType.Type.oleDbText, 255, false, false));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("DATUM", MdbDatabase.DataType.Type.oleDbDateTime, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("SLUZBA", MdbDatabase.DataType.Type.oleDbText, 100, false, true));

                return _MdbTableClass;
            }
        }

        public static MdbObjectType.MdbTableClass HistorieDICDPH
        {
            get
            {
                MdbObjectType.MdbTableClass _MdbTableClass = new MdbObjectType.MdbTableClass();

                _MdbTableClass.Name = "HistorieDICDPH";
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.oleDbNumeric, 0, true, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("DIC", MdbDatabase.DataType.Type.oleDbText, 50, false, true));
                // ID_FILE is numeric, like the ID of HistorieSouboryDPH, whose adapter returns
                // each new file ID as an int.
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID_FILE", MdbDatabase.DataType.Type.oleDbNumeric, 0, false, true));

                return _MdbTableClass;
            }
        }
    }
}
