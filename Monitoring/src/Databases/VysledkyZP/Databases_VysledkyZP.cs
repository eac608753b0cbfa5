/*
 * Describes the database for VysledkyZP. TablesDefinition builds the column layout of its single
 * table, and the VysledkyZP class caches the database path and builds a database object from it.
 * The table definition is rebuilt on each read, while the path is fixed once the class is first
 * used.
 */
using System;

namespace Monitoring.Databases.VysledkyZP
{
    public static class TablesDefinition
    {
        /// <summary>
        /// Each read returns a new table object, so changes a caller makes to its columns stay
        /// local.
        /// </summary>
        public static MdbObjectType.MdbTableClass VysledkyZP
        {
            get
            {
                MdbObjectType.MdbTableClass _MdbTableClass = new MdbObjectType.MdbTableClass();

                _MdbTableClass.Name = "VysledkyZP";
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.oleDbNumeric, 0, true, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ROWID", MdbDatabase.DataType.Type.oleDbNumeric, 0, false, true));
                // IC allows 8 characters, TYP and STATUS 20, and STATUS_TEXT 200. DLUH and
                // PRECTENO are numeric, and NAZEV and ADRESA are memo columns with no length.
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("IC", MdbDatabase.DataType.Type.oleDbText, 8, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.oleDbMemo, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ADRESA", MdbDatabase.DataType.Type.oleDbMemo, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("DLUH", MdbDatabase.DataType.Type.oleDbNumeric, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("TYP", MdbDatabase.DataType.Type.oleDbText, 20, false, false));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("STATUS", MdbDatabase.DataType.Type.oleDbText, 20, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("STATUS_TEXT", MdbDatabase.DataType.Type.oleDbText, 200, false, false));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("PRECTENO", MdbDatabase.DataType.Type.oleDbNumeric, 0, false, true));
               
                return _MdbTableClass;
            }
        }
    }
    class VysledkyZP
    {
        /// <summary>
        /// A static initializer reads the path once per application domain.
        /// </summary>
        private static string PathValue = DatabasePath.GetPath(DatabasePath.PathType.VysledkyZP);
        public static string Path { get { return PathValue; } }
        public static string Username { get { return ""; } }
        public static string Password { get { return ""; } }
        public static MdbObjectType.MdbDatabaseClass GetThisDatabase()
        {
            // Builds a new database object on every call from the cached path and account
            // properties.
            return new MdbObjectType.MdbDatabaseClass(Path, Username, Password, false);
        }
    }
}
