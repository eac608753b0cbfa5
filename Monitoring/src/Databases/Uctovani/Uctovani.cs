/*
 * Declares the schema of the Vypisy table and how to open the Uctovani database. Each access to
 * Vypisy builds a new MdbTableClass. The Uctovani class resolves its path once through
 * DatabasePath and creates a new MdbDatabaseClass on every GetThisDatabase call.
 */
using System;
using MdbDatabase;
using MdbObjectType;
using Monitoring.Databases;
using System.Windows.Forms;

namespace Monitoring.Databases.Uctovani
{
    public static class TablesDefinition
    {
        /// <summary>
        /// Tabulka obsahující seznam výpisů pro účtování (připsané kredity za bližší časové období + informace o zpracování)
        /// </summary>
        public static MdbTableClass Vypisy
        {
            get
            {
                // A new definition on every get, so a caller that alters the columns changes only
                // its own copy.
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "Vypisy";
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, false, true));
                // The size argument is 50 only for this text column; the numeric and date columns
                // pass 0.
                Table.Columns.Add(new MdbColumnClass("SpisZnacka", DataType.Type.Text, 50, false, false));
                Table.Columns.Add(new MdbColumnClass("Faze", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("CreditPaid", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("DateAndTime", DataType.Type.DateTime, 0, false, true));
                return Table;
            }
        }
    }

    class Uctovani
    {
        /// <summary>
        /// Fixed when the class is first initialized, from PathType.Uctovani.
        /// </summary>
        private static String PathValue = DatabasePath.GetPath(DatabasePath.PathType.Uctovani);

        public static String Path { get { return PathValue; } }
        public static String Username { get { return ""; } }
        public static String Password { get { return ""; } }

        public static MdbDatabaseClass GetThisDatabase()
        {
            return new MdbDatabaseClass(Path, Username, Password, false);
        }
    }
}
