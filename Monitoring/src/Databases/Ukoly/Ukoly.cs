/*
 * Declares the Ukoly table schema and how to open the database that holds it. The class here is
 * named Vysledky but resolves the Ukoly path. It is a different class from the Vysledky class in
 * the Monitoring.Databases.Vysledky namespace, which opens the results file.
 */
using MdbDatabase;
using MdbObjectType;
using Monitoring.Databases;
using System;
using System.Windows.Forms;

namespace Monitoring.Databases.Ukoly
{
    public static class TablesDefinition
    {
        public static MdbTableClass Ukoly
        {
            get
            {
                // Built anew on every get. The nine columns appear in Table.Columns in the order
                // they are added.
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "Ukoly";
                Table.Columns.Add(new MdbColumnClass("MYID", DataType.Type.Long, 0, true, false));
                Table.Columns.Add(new MdbColumnClass("UserEventID", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.Memo, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("POPIS", DataType.Type.Memo, 0, false, true));
                // Unlike the other DateTime columns in these definitions, CASPRIDANI passes 50 as
                // its size.
                Table.Columns.Add(new MdbColumnClass("CASPRIDANI", DataType.Type.DateTime, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("ZPRACOVATDO", DataType.Type.DateTime, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("ZPRACOVANO", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("PRIORITA", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("STAV", DataType.Type.Long, 0, false, true));
                return Table;
            }
        }
    }

    class Vysledky
    {
        /// <summary>
        /// Taken from PathType.Ukoly once at class initialization, so GetThisDatabase opens the
        /// Ukoly file despite the class name.
        /// </summary>
        private static String PathValue = DatabasePath.GetPath(DatabasePath.PathType.Ukoly);

        public static String Path { get { return PathValue; } }
        public static String Username { get { return ""; } }
        public static String Password { get { return ""; } }

        public static MdbDatabaseClass GetThisDatabase()
        {
            return new MdbDatabaseClass(Path, Username, Password, false);
        }
    }
}
