/*
 * Declares where the results database lives and the schemas of its tables. The Vysledky class
 * resolves its path once through DatabasePath and hands out a new MdbDatabaseClass per call. Each
 * TablesDefinition property builds a fresh MdbTableClass, giving a name, type, size and two flags
 * for each column. The results table and its full-text variant share their first twenty columns.
 * StavRizeni and Oddil have a 20-character NAZEV, the same width as DRUHSTAVRIZENI and ODDIL in
 * the results tables. Two further tables hold pairs of result and group ids, and identifiers with
 * counts.
 */
using MdbDatabase;
using MdbObjectType;
using Monitoring.Databases;
using System;
using System.Windows.Forms;

namespace Monitoring.Databases.Vysledky
{
    class Vysledky
    {
        /// <summary>
        /// Computed once at type initialization from PathType.Vysledky. This class, not the
        /// like-named one in the Ukoly namespace, opens the results file.
        /// </summary>
        private static String PathValue = DatabasePath.GetPath(DatabasePath.PathType.Vysledky);

        public static String Path { get { return PathValue; } }
        public static String Username { get { return ""; } }
        public static String Password { get { return ""; } }

        /// <summary>
        /// Wraps Path and the empty credentials in a new MdbDatabaseClass each time; no instance is
        /// cached.
        /// </summary>
        public static MdbDatabaseClass GetThisDatabase()
        {
            return new MdbDatabaseClass(Path, Username, Password, false);
        }
    }

    public static class TablesDefinition
    {


        /// <summary>
        /// A new 22-column definition on each get. The last two columns, TYPDATA and IDENTIFIKATOR,
        /// are what set it apart from VysledkyFullText.
        /// </summary>
        public static MdbTableClass Vysledky
        {
            get
            {
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "Vysledky";
                Table.Columns.Add(new MdbColumnClass("MYID", DataType.Type.Long, 0, true, false));
                Table.Columns.Add(new MdbColumnClass("UserEventID", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("ROWID", DataType.Type.Long, 0, false, true));
                // Text sizes limit the stored value: 50 here, 100 for DRUHROLEVRIZENI, 11 for
                // IDENTIFIKATOR and 20 for the other text columns. Memo, numeric and date columns
                // pass 0.
                Table.Columns.Add(new MdbColumnClass("SPISZNACKA", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("TYP", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("TYPTEXT", DataType.Type.Memo, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("IDDOKUMENT", DataType.Type.Memo, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("CAS", DataType.Type.DateTime, 0, false, false));
                // Same 20-character width as Oddil.NAZEV, so a value that fits one fits the other.
                Table.Columns.Add(new MdbColumnClass("ODDIL", DataType.Type.Text, 20, false, false));
                Table.Columns.Add(new MdbColumnClass("PORADIVODDILU", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("DRUHROLEVRIZENI", DataType.Type.Text, 100, false, false));
                Table.Columns.Add(new MdbColumnClass("DATUMPRAVNIMOCI", DataType.Type.Text, 20, false, false));
                // Same 20-character width as StavRizeni.NAZEV.
                Table.Columns.Add(new MdbColumnClass("DRUHSTAVRIZENI", DataType.Type.Text, 20, false, true));
                Table.Columns.Add(new MdbColumnClass("IDOSOBYPUVODCE", DataType.Type.Text, 20, false, false));
                Table.Columns.Add(new MdbColumnClass("POZNAMKA", DataType.Type.Memo, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("POTVRZENOZAPSANI", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("PRECTENO", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("CS", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("VEDLDOKUMENT", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("TYPDATA", DataType.Type.Long, 0, false, true));
                // Same 11-character width as VysledkyIdentifikatory.IDENTIFIKATOR.
                Table.Columns.Add(new MdbColumnClass("IDENTIFIKATOR", DataType.Type.Text, 11, false, true));
                return Table;
            }
        }

        /// <summary>
        /// Matches Vysledky column for column up to VEDLDOKUMENT, 20 columns in all. The two
        /// definitions are separate code, so a change to a shared column has to be made in both to
        /// keep them alike.
        /// </summary>
        public static MdbTableClass VysledkyFullText
        {
            get
            {
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "VysledkyFullText";
                Table.Columns.Add(new MdbColumnClass("MYID", DataType.Type.Long, 0, true, false));
                Table.Columns.Add(new MdbColumnClass("UserEventID", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("ROWID", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("SPISZNACKA", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("TYP", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("TYPTEXT", DataType.Type.Memo, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("IDDOKUMENT", DataType.Type.Memo, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("CAS", DataType.Type.DateTime, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("ODDIL", DataType.Type.Text, 20, false, false));
                Table.Columns.Add(new MdbColumnClass("PORADIVODDILU", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("DRUHROLEVRIZENI", DataType.Type.Text, 100, false, false));
                Table.Columns.Add(new MdbColumnClass("DATUMPRAVNIMOCI", DataType.Type.Text, 20, false, false));
                Table.Columns.Add(new MdbColumnClass("DRUHSTAVRIZENI", DataType.Type.Text, 20, false, true));
                Table.Columns.Add(new MdbColumnClass("IDOSOBYPUVODCE", DataType.Type.Text, 20, false, false));
                Table.Columns.Add(new MdbColumnClass("POZNAMKA", DataType.Type.Memo, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("POTVRZENOZAPSANI", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("PRECTENO", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("CS", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("VEDLDOKUMENT", DataType.Type.Long, 0, false, false));
                return Table;
            }
        }

        /// <summary>
        /// ID passes true for both flags, whereas the results tables pass true and false for MYID.
        /// The flags go to MdbColumnClass as given.
        /// </summary>
        public static MdbTableClass StavRizeni
        {
            get
            {
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "StavRizeni";
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, true, true));
                Table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.Text, 20, false, true));
                Table.Columns.Add(new MdbColumnClass("POPIS", DataType.Type.Memo, 0, false, true));
                // OPENED, CLOSED and UPADEK are stored as Long values.
                Table.Columns.Add(new MdbColumnClass("OPENED", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("CLOSED", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("UPADEK", DataType.Type.Long, 0, false, true));
                return Table;
            }
        }

        public static MdbTableClass Oddil
        {
            get
            {
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "Oddil";
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, true, true));
                Table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.Text, 20, false, true));
                Table.Columns.Add(new MdbColumnClass("POPIS", DataType.Type.Memo, 0, false, true));
                return Table;
            }
        }

        /// <summary>
        /// Three Long columns: its own ID plus ID_VYSLEDEK and ID_SKUPINA, so each row pairs one
        /// result id with one group id.
        /// </summary>
        public static MdbTableClass VysledkySkupiny
        {
            get
            {
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "VysledkySkupiny";
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, true, true));
                Table.Columns.Add(new MdbColumnClass("ID_VYSLEDEK", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("ID_SKUPINA", DataType.Type.Long, 0, false, true));
                return Table;
            }
        }

        /// <summary>
        /// Stores each IDENTIFIKATOR of up to 11 characters with a POCET and an SMAZAT value, both
        /// Long.
        /// </summary>
        public static MdbTableClass VysledkyIdentifikatory
        {
            get
            {
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "VysledkyIdentifikatory";
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, true, true));
                Table.Columns.Add(new MdbColumnClass("IDENTIFIKATOR", DataType.Type.Text, 11, false, true));
                Table.Columns.Add(new MdbColumnClass("POCET", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("SMAZAT", DataType.Type.Long, 0, false, true));
                return Table;
            }
        }
    }
}
