/*
 * Declares the schemas of the VysledkyDPH file and how to open it. SubjektyDPH is the widest
 * table, with 29 columns covering status, address, history and the original XML. VysledkyDPH and
 * UctyDPH each carry ID_COMPANY and ID_SKUPINY as Long, and SubjektyDPH carries ID_SKUPINY as
 * well. Every property builds a fresh MdbTableClass per get. The VysledkyDPH class resolves its
 * path once and returns a new MdbDatabaseClass on each call.
 */
using MdbDatabase;
using MdbObjectType;
using Monitoring.Databases;
using System;


namespace Monitoring.Databases.VysledkyDPH
{
    public static class TablesDefinition
    {
        public static MdbTableClass SubjektyDPH
        {
            get
            {
                // Built anew on each get, so changes a caller makes to the columns stay in its own
                // copy.
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "SubjektyDPH";
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, true, true));
                // DIC is 50 characters here, against 20 in VysledkyDPH and 12 in UctyDPH, so a
                // 15-character value fits this table but not UctyDPH.DIC.
                Table.Columns.Add(new MdbColumnClass("DIC", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("DIC_ORIGINAL", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("TYP", DataType.Type.Text, 100, false, false));
                Table.Columns.Add(new MdbColumnClass("NALEZENO", DataType.Type.Text, 100, false, true));
                Table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.Text, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("ADRESA", DataType.Type.Memo, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("FINANCNI_URAD", DataType.Type.Memo, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("FINANCNI_URAD_ADRESA", DataType.Type.Memo, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("FINANCNI_URAD_DATUM", DataType.Type.Memo, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("NESPOLEHLIVY_PLATCE", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("NESPOLEHLIVY_PLATCE_OD", DataType.Type.DateTime, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI", DataType.Type.DateTime, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("PLATCE_DPH", DataType.Type.Text, 20, false, true));
                Table.Columns.Add(new MdbColumnClass("NESPOLEHLIVY_PLATCE_TEXT", DataType.Type.Text, 30, false, true));
                // Here CELKOVY_STAV is text of up to 100 characters, while UctyDPH stores
                // CELKOVY_STAV as Long with its wording in CELKOVY_STAV_TEXT. Copying a value
                // between the two tables needs a conversion.
                Table.Columns.Add(new MdbColumnClass("CELKOVY_STAV", DataType.Type.Text, 100, false, false));
                Table.Columns.Add(new MdbColumnClass("CELKOVY_STAV_UCTY", DataType.Type.Text, 100, false, false));
                Table.Columns.Add(new MdbColumnClass("STAV_UCTY", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("CAS", DataType.Type.DateTime, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("DIC_JOIN", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("PRECTENO", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("ODESLANA_SMS", DataType.Type.Long, 0, false, true));
                // HISTORIE is a Long paired with the HISTORIE_OD and HISTORIE_DO dates. UctyDPH
                // repeats these three columns with the same types.
                Table.Columns.Add(new MdbColumnClass("HISTORIE", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("HISTORIE_OD", DataType.Type.DateTime, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("HISTORIE_DO", DataType.Type.DateTime, 0, false, true));
                // A Memo column, so the XML is not bound by the fixed widths of the Text columns.
                Table.Columns.Add(new MdbColumnClass("ORIGINAL_XML", DataType.Type.Memo, 0, false, false));
                // Text of 50 characters here but Long in UctyDPH, so copying the value across
                // needs a conversion.
                Table.Columns.Add(new MdbColumnClass("DOWNLOAD_FROM", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("TYP_SUBJEKTU", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("ID_SKUPINY", DataType.Type.Long, 0, false, true));
                return Table;
            }
        }

        public static MdbTableClass VysledkyDPH
        {
            get
            {
                // Nine columns, built anew on each get. ID_SKUPINY is declared the same way as in
                // the other two tables.
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "VysledkyDPH";
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, true, true));
                Table.Columns.Add(new MdbColumnClass("ID_COMPANY", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("TYP_REGISTRACE", DataType.Type.Text, 100, false, false));
                Table.Columns.Add(new MdbColumnClass("DATUM_UCINNOSTI", DataType.Type.DateTime, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("DATUM_ZRUSENI", DataType.Type.DateTime, 0, false, false));
                // 20 characters wide, between the 50 of SubjektyDPH.DIC and the 12 of UctyDPH.DIC.
                Table.Columns.Add(new MdbColumnClass("DIC", DataType.Type.Text, 20, false, false));
                Table.Columns.Add(new MdbColumnClass("STAV", DataType.Type.Text, 50, false, false));
                Table.Columns.Add(new MdbColumnClass("CAS", DataType.Type.DateTime, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("ID_SKUPINY", DataType.Type.Long, 0, false, true));
                return Table;
            }
        }

        public static MdbTableClass UctyDPH
        {
            get
            {
                MdbTableClass Table = new MdbTableClass();
                Table.Name = "UctyDPH";
                // ID and ID_COMPANY use the same type and flags as in VysledkyDPH.
                Table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Long, 0, true, true)); 
                Table.Columns.Add(new MdbColumnClass("ID_COMPANY", DataType.Type.Long, 0, false, true)); 
                Table.Columns.Add(new MdbColumnClass("DIC", DataType.Type.Text, 12, false, true));
                Table.Columns.Add(new MdbColumnClass("UCET", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("IBAN", DataType.Type.Text, 50, false, true));
                // PREDCISLI, CISLO and KODBANKY hold at most 6, 50 and 4 characters, while UCET
                // and IBAN take up to 50 each. A longer value does not fit its column.
                Table.Columns.Add(new MdbColumnClass("PREDCISLI", DataType.Type.Text, 6, false, true));
                Table.Columns.Add(new MdbColumnClass("CISLO", DataType.Type.Text, 50, false, true));
                Table.Columns.Add(new MdbColumnClass("KODBANKY", DataType.Type.Text, 4, false, true));
                Table.Columns.Add(new MdbColumnClass("DATUMZVEREJNENI", DataType.Type.DateTime, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("DATUMZVEREJNENIUKONCENI", DataType.Type.DateTime, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("CELKOVY_STAV", DataType.Type.Long, 0, false, false));
                Table.Columns.Add(new MdbColumnClass("CELKOVY_STAV_TEXT", DataType.Type.Text, 100, false, false));
                // MONITOROVANY and PRECTENO are Long values, like PRECTENO in SubjektyDPH.
                Table.Columns.Add(new MdbColumnClass("MONITOROVANY", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("PRECTENO", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("HISTORIE", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("HISTORIE_OD", DataType.Type.DateTime, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("HISTORIE_DO", DataType.Type.DateTime, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("DOWNLOAD_FROM", DataType.Type.Long, 0, false, true));
                Table.Columns.Add(new MdbColumnClass("ID_SKUPINY", DataType.Type.Long, 0, false, true));
                return Table;
            }
        }


    }

    /// <summary>
    /// Resolves PathType.VysledkyDPH once when the class is initialized. GetThisDatabase then
    /// builds a new MdbDatabaseClass from that path and the empty credentials on every call.
    /// </summary>
    internal class VysledkyDPH
    {
        private static String PathValue = DatabasePath.GetPath(DatabasePath.PathType.VysledkyDPH);

        public static String Path { get { return PathValue; } }
        public static String Username { get { return ""; } }
        public static String Password { get { return ""; } }

        public static MdbDatabaseClass GetThisDatabase()
        {
            return new MdbDatabaseClass(Path, Username, Password, false);
        }
    }
}
