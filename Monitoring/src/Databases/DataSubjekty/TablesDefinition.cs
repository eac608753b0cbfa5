/*
 * Describes two table schemas as in-memory MdbTableClass objects: each property getter creates a
 * new table object, sets its name, appends column descriptions in a fixed sequence and returns it.
 * Subjekty and SubjektyTemp list the same 42 columns with the same names, types, sizes and flags
 * and differ only in the table name. A column added, removed or resized in one therefore has to be
 * changed in the other as well to keep the two shapes matching. Nothing is cached or shared
 * between calls, so every read gives the caller an independent object.
 */
using MdbDatabase;
using System;
using System.Data.OleDb;
using MdbObjectType;

namespace Monitoring.Databases.DataSubjekty
{
    /// <summary>
    /// Holds no state; its members only build schema objects, so they can be read in any order and
    /// any number of times.
    /// </summary>
    public static class TablesDefinition
    {
        /// <summary>
        /// Tabulka Subjekty a nastavuje vlastnosti sloupců
        /// </summary>
        public static MdbTableClass Subjekty
        {
            // Rebuilds the whole column list on every read, so a caller that edits the returned
            // table, for example by adding a column, does not change what the next read returns;
            // the cost is 42 new column objects per access.
            get
            {
                MdbTableClass table = new MdbTableClass();
                // This name is what ties the schema to a table; changing it makes the same column
                // list describe a different table.
                table.Name = "Subjekty";
                // LOCALID is the only column in this table whose fourth constructor argument is
                // true; every other column passes false in that position.
                table.Columns.Add(new MdbColumnClass("LOCALID", DataType.Type.LONG, 10, true, false));
                table.Columns.Add(new MdbColumnClass("ROWID", DataType.Type.LONG, 10, false, true));
                table.Columns.Add(new MdbColumnClass("UNIKATNIIDENTIFIKATOR", DataType.Type.TEXT, 80, false, true));
                // ID is LONG like LOCALID and ROWID but passes false for both flags, whereas ROWID
                // passes true as the last argument.
                table.Columns.Add(new MdbColumnClass("ID", DataType.Type.LONG, 10, false, false));
                table.Columns.Add(new MdbColumnClass("SPISZNACKA", DataType.Type.TEXT, 50, false, true));
                table.Columns.Add(new MdbColumnClass("DRUHSTAVRIZENI", DataType.Type.TEXT, 10, false, false));
                // DATE columns pass 0 as the third argument, as do DATUMPOBYTOD, DATUMPOBYTDO and
                // CASZAPISU below, while TEXT, LONG and MEMO columns here carry a non-zero value.
                table.Columns.Add(new MdbColumnClass("CAS", DataType.Type.DATE, 0, false, false));
                // IC, RC and DIC are all TEXT, with declared lengths of 9, 11 and 14, so they hold
                // strings rather than numbers.
                table.Columns.Add(new MdbColumnClass("IC", DataType.Type.TEXT, 9, false, true));
                table.Columns.Add(new MdbColumnClass("RC", DataType.Type.TEXT, 11, false, true));
                table.Columns.Add(new MdbColumnClass("DIC", DataType.Type.TEXT, 14, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHROLEVRIZENI", DataType.Type.TEXT, 10, false, true));
                table.Columns.Add(new MdbColumnClass("IDOSOBY", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHOSOBY", DataType.Type.TEXT, 50, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHSPRAVCE", DataType.Type.TEXT, 50, false, false));
                // OSOBA and ADRESA are MEMO with 1000, MESTO, ULICE and ZEME are MEMO with 255,
                // and NAZEVOSOBY uses the same 255 but as plain TEXT.
                table.Columns.Add(new MdbColumnClass("OSOBA", DataType.Type.MEMO, 1000, false, true));
                table.Columns.Add(new MdbColumnClass("NAZEVOSOBY", DataType.Type.TEXT, 255, false, true));
                table.Columns.Add(new MdbColumnClass("DRUHPRAVNIFORMA", DataType.Type.TEXT, 10, false, false));
                table.Columns.Add(new MdbColumnClass("JMENO", DataType.Type.TEXT, 40, false, true));
                table.Columns.Add(new MdbColumnClass("TITULPRED", DataType.Type.TEXT, 50, false, false));
                table.Columns.Add(new MdbColumnClass("TITULZA", DataType.Type.TEXT, 50, false, false));
                // DATUMNAROZENI is declared as TEXT of length 50 rather than DATE, so unlike CAS
                // or CASZAPISU it stores a string, not a date value.
                table.Columns.Add(new MdbColumnClass("DATUMNAROZENI", DataType.Type.TEXT, 50, false, true));
                table.Columns.Add(new MdbColumnClass("IDADRESY", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHADRESY", DataType.Type.TEXT, 50, false, false));
                table.Columns.Add(new MdbColumnClass("DATUMPOBYTOD", DataType.Type.DATE, 0, false, false));
                table.Columns.Add(new MdbColumnClass("DATUMPOBYTDO", DataType.Type.DATE, 0, false, false));
                table.Columns.Add(new MdbColumnClass("ADRESA", DataType.Type.MEMO, 1000, false, false));
                table.Columns.Add(new MdbColumnClass("MESTO", DataType.Type.MEMO, 255, false, false));
                table.Columns.Add(new MdbColumnClass("ULICE", DataType.Type.MEMO, 255, false, false));
                table.Columns.Add(new MdbColumnClass("CISLOPOPISNE", DataType.Type.TEXT, 10, false, false));
                table.Columns.Add(new MdbColumnClass("PSC", DataType.Type.TEXT, 6, false, false));
                table.Columns.Add(new MdbColumnClass("OKRES", DataType.Type.TEXT, 30, false, false));
                table.Columns.Add(new MdbColumnClass("ZEME", DataType.Type.MEMO, 255, false, false));
                table.Columns.Add(new MdbColumnClass("TELEFON", DataType.Type.TEXT, 30, false, false));
                table.Columns.Add(new MdbColumnClass("FAX", DataType.Type.TEXT, 30, false, false));
                table.Columns.Add(new MdbColumnClass("CASZAPISU", DataType.Type.DATE, 0, false, false));
                table.Columns.Add(new MdbColumnClass("TEMPID", DataType.Type.LONG, 10, false, false));
                // STATE and the next three columns are TEXT of length 20 and, like most
                // identifying columns above, pass true as the fifth argument.
                table.Columns.Add(new MdbColumnClass("STATE", DataType.Type.TEXT, 20, false, true));
                table.Columns.Add(new MdbColumnClass("DRUHODDILPRIHLASKY", DataType.Type.TEXT, 20, false, true));
                table.Columns.Add(new MdbColumnClass("CISLOODDILPRIHLASKY", DataType.Type.TEXT, 20, false, true));
                table.Columns.Add(new MdbColumnClass("OSOBAVERITEL", DataType.Type.TEXT, 20, false, true));
                // PLATNYVERITEL and MYLNYZAPISVERITEL are TEXT of length 1, so each holds a single
                // character.
                table.Columns.Add(new MdbColumnClass("PLATNYVERITEL", DataType.Type.TEXT, 1, false, true));
                table.Columns.Add(new MdbColumnClass("MYLNYZAPISVERITEL", DataType.Type.TEXT, 1, false, true));
                


                // The table is complete here; columns sit in the list in the order of the Add
                // calls above.
                return table;
            }
        }

        /// <summary>
        /// Tabulka SubjektyTemp
        /// </summary>
        public static MdbTableClass SubjektyTemp
        {
            // Built the same way as Subjekty, again as a fresh object on every read.
            get
            {
                MdbTableClass table = new MdbTableClass();
                // Only this name differs from Subjekty; the 42 column definitions below repeat
                // those above one for one.
                table.Name = "SubjektyTemp";
                // LOCALID is again the one column with true as the fourth argument, matching
                // Subjekty.
                table.Columns.Add(new MdbColumnClass("LOCALID", DataType.Type.LONG, 10, true, false));
                table.Columns.Add(new MdbColumnClass("ROWID", DataType.Type.LONG, 10, false, true));
                table.Columns.Add(new MdbColumnClass("UNIKATNIIDENTIFIKATOR", DataType.Type.TEXT, 80, false, true));
                table.Columns.Add(new MdbColumnClass("ID", DataType.Type.LONG, 10, false, false));
                table.Columns.Add(new MdbColumnClass("SPISZNACKA", DataType.Type.TEXT, 50, false, true));
                table.Columns.Add(new MdbColumnClass("DRUHSTAVRIZENI", DataType.Type.TEXT, 10, false, false));
                table.Columns.Add(new MdbColumnClass("CAS", DataType.Type.DATE, 0, false, false));
                table.Columns.Add(new MdbColumnClass("IC", DataType.Type.TEXT, 9, false, true));
                table.Columns.Add(new MdbColumnClass("RC", DataType.Type.TEXT, 11, false, true));
                table.Columns.Add(new MdbColumnClass("DIC", DataType.Type.TEXT, 14, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHROLEVRIZENI", DataType.Type.TEXT, 10, false, true));
                table.Columns.Add(new MdbColumnClass("IDOSOBY", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHOSOBY", DataType.Type.TEXT, 50, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHSPRAVCE", DataType.Type.TEXT, 50, false, false));
                table.Columns.Add(new MdbColumnClass("OSOBA", DataType.Type.MEMO, 1000, false, true));
                table.Columns.Add(new MdbColumnClass("NAZEVOSOBY", DataType.Type.TEXT, 255, false, true));
                table.Columns.Add(new MdbColumnClass("DRUHPRAVNIFORMA", DataType.Type.TEXT, 10, false, false));
                table.Columns.Add(new MdbColumnClass("JMENO", DataType.Type.TEXT, 40, false, true));
                table.Columns.Add(new MdbColumnClass("TITULPRED", DataType.Type.TEXT, 50, false, false));
                table.Columns.Add(new MdbColumnClass("TITULZA", DataType.Type.TEXT, 50, false, false));
                table.Columns.Add(new MdbColumnClass("DATUMNAROZENI", DataType.Type.TEXT, 50, false, true));
                table.Columns.Add(new MdbColumnClass("IDADRESY", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHADRESY", DataType.Type.TEXT, 50, false, false));
                table.Columns.Add(new MdbColumnClass("DATUMPOBYTOD", DataType.Type.DATE, 0, false, false));
                table.Columns.Add(new MdbColumnClass("DATUMPOBYTDO", DataType.Type.DATE, 0, false, false));
                table.Columns.Add(new MdbColumnClass("ADRESA", DataType.Type.MEMO, 1000, false, false));
                table.Columns.Add(new MdbColumnClass("MESTO", DataType.Type.MEMO, 255, false, false));
                table.Columns.Add(new MdbColumnClass("ULICE", DataType.Type.MEMO, 255, false, false));
                table.Columns.Add(new MdbColumnClass("CISLOPOPISNE", DataType.Type.TEXT, 10, false, false));
                table.Columns.Add(new MdbColumnClass("PSC", DataType.Type.TEXT, 6, false, false));
                table.Columns.Add(new MdbColumnClass("OKRES", DataType.Type.TEXT, 30, false, false));
                table.Columns.Add(new MdbColumnClass("ZEME", DataType.Type.MEMO, 255, false, false));
                table.Columns.Add(new MdbColumnClass("TELEFON", DataType.Type.TEXT, 30, false, false));
                table.Columns.Add(new MdbColumnClass("FAX", DataType.Type.TEXT, 30, false, false));
                table.Columns.Add(new MdbColumnClass("CASZAPISU", DataType.Type.DATE, 0, false, false));
                table.Columns.Add(new MdbColumnClass("TEMPID", DataType.Type.LONG, 10, false, false));
                table.Columns.Add(new MdbColumnClass("STATE", DataType.Type.TEXT, 20, false, true));
                table.Columns.Add(new MdbColumnClass("DRUHODDILPRIHLASKY", DataType.Type.TEXT, 20, false, true));
                table.Columns.Add(new MdbColumnClass("CISLOODDILPRIHLASKY", DataType.Type.TEXT, 20, false, true));
                table.Columns.Add(new MdbColumnClass("OSOBAVERITEL", DataType.Type.TEXT, 20, false, true));
                table.Columns.Add(new MdbColumnClass("PLATNYVERITEL", DataType.Type.TEXT, 1, false, true));
                table.Columns.Add(new MdbColumnClass("MYLNYZAPISVERITEL", DataType.Type.TEXT, 1, false, true));



                return table;
            }
        }
    }
}
