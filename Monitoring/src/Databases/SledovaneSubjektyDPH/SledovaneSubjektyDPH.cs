/*
 * Locates the VAT payer database and describes the tables kept in it. SledovaneSubjektyDBDPH reads
 * its path from DatabasePath into a static field and builds a new MdbDatabaseClass on each call,
 * with an empty user name and password. TablesDefinition builds a fresh MdbTableClass on every
 * property read. SledovaneSubjektyDPH appends note columns from Poznamky.notes.MNP after its fixed
 * columns, so its layout follows the note definitions as they stand at the time of the read; the
 * other tables have fixed columns.
 */
using MdbObjectType;

namespace Monitoring.Databases.SledovaneSubjektyDPH
{
    /// <summary>
    /// Location and empty credentials of the VAT payer database; the path is resolved once, at
    /// first use of the class.
    /// </summary>
    class SledovaneSubjektyDBDPH
    {
        public static string Path { get { return PathValue; } }
        public static string Username { get { return ""; } }
        public static string Password { get { return ""; } }
        /// <summary>
        /// Each call returns a separate handle that the caller owns; handles from different calls
        /// are not shared.
        /// </summary>
        public static MdbObjectType.MdbDatabaseClass GetThisDatabase()
        {
            return new MdbObjectType.MdbDatabaseClass(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Username, SledovaneSubjektyDBDPH.Password, false);
        }

        /// <summary>
        /// This field sits below the properties that read it, but C# runs the static initializer
        /// before the field is first read, so Path never sees it unset.
        /// </summary>
        private static string PathValue = Monitoring.Databases.DatabasePath.GetPath(Monitoring.Databases.DatabasePath.PathType.SledovaneSubjektyDPH);
    }

    /// <summary>
    /// Table layouts for the VAT payer list, including bank accounts and watched case numbers.
    /// </summary>
    public static class TablesDefinition
    {
        /// <summary>
        /// Unlike SledovaneSubjekty, this layout has no person columns (RC, JMENO, PRIJMENI,
        /// DATUMNAROZENI) and adds DIC, update times and hashes.
        /// </summary>
        public static MdbObjectType.MdbTableClass SledovaneSubjektyDPH
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "SledovaneSubjektyDPH";

                // ID is supplied by the caller, since auto-increment is off.
                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, false, true));
                // IC allows 8 characters here, while the SledovaneSubjekty layout allows 10, so a
                // value that fits there may be too long here.
                _table.Columns.Add(new MdbColumnClass("IC", MdbDatabase.DataType.Type.Text, 8, false, true));
                // DIC and DIC_ORIGINAL are kept side by side, each up to 20 characters.
                _table.Columns.Add(new MdbColumnClass("DIC", MdbDatabase.DataType.Type.Text, 20, false, true));
                _table.Columns.Add(new MdbColumnClass("DIC_ORIGINAL", MdbDatabase.DataType.Type.Text, 20, false, true));
                // NAZEV, ADRESA, POZNAMKA and USERSYS are Memo here, whereas the SledovaneSubjekty
                // layout declares them as Text.
                _table.Columns.Add(new MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("ADRESA", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("POZNAMKA", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("USERSYS", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Integer, 0, false, true));
                // LAST_UPDATE and LAST_UPDATE_HTML hold two separate update times for each
                // subject.
                _table.Columns.Add(new MdbColumnClass("LAST_UPDATE", MdbDatabase.DataType.Type.DateTime, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("LAST_UPDATE_HTML", MdbDatabase.DataType.Type.DateTime, 0, false, true));
                // HASH and FINISH_HASH are text of up to 100 characters, stored for each subject.
                _table.Columns.Add(new MdbColumnClass("HASH", MdbDatabase.DataType.Type.Text, 100, false, true));
                _table.Columns.Add(new MdbColumnClass("FINISH_HASH", MdbDatabase.DataType.Type.Text, 100, false, true));

                // Note columns for this list come from the MNP set.
                foreach (Col item in Poznamky.notes.MNP)
                {
                    // Only Name, Type, Index and AutoIncrement are set, so the size stays whatever
                    // the parameterless constructor gives.
                    MdbColumnClass column = new MdbColumnClass();
                    column.Name = item.NAME;
                    // int.Parse throws on a bad DATATYPE; unknown numeric codes map to Text.
                    int dataType = int.Parse(item.DATATYPE);
                    // For example, DATATYPE "2" gives Memo and "3" gives DateTime. A value such as
                    // "abc" never reaches the switch, because int.Parse fails first.
                    switch (dataType)
                    {
                        case 0: column.Type = MdbDatabase.DataType.Type.Integer; break;
                        case 1: column.Type = MdbDatabase.DataType.Type.Text; break;
                        case 2: column.Type = MdbDatabase.DataType.Type.Memo; break;
                        case 3: column.Type = MdbDatabase.DataType.Type.DateTime; break;
                        default: column.Type = MdbDatabase.DataType.Type.Text; break;
                    }
                    // Note columns are added after the fixed columns with no check for duplicate
                    // names, so a note named like a fixed column such as HASH would appear twice.
                    column.Index = false;
                    column.AutoIncrement = false;
                    _table.Columns.Add(column);
                }
                
                // The table is not cached; a caller that edits it changes only its own copy.
                return _table;
            }
        }

        /// <summary>
        /// VAT groups carry SEND_SMS and KONTROLOVAT_UCTY integer flags instead of the COMPARE_
        /// flags.
        /// </summary>
        public static MdbObjectType.MdbTableClass SkupinyDPH
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "SkupinyDPH";

                // Here ID is auto-incremented, unlike the ID of SledovaneSubjektyDPH, which the
                // caller must supply.
                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, true, true));
                _table.Columns.Add(new MdbColumnClass("ID_UZIVATEL", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Memo, 0, false, true));
                // Both flags are stored as Integer columns, not as a boolean type.
                _table.Columns.Add(new MdbColumnClass("SEND_SMS", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("KONTROLOVAT_UCTY", MdbDatabase.DataType.Type.Integer, 0, false, true));

                return _table;
            }
        }

        /// <summary>
        /// Same shape as the Uzivatele table: an auto-incremented ID and a Memo name.
        /// </summary>
        public static MdbObjectType.MdbTableClass UzivateleDPH
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "UzivateleDPH";

                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, true, true));
                _table.Columns.Add(new MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Memo, 0, false, true));

                return _table;
            }
        }

        /// <summary>
        /// Bank accounts linked to a subject through ID_SUBJEKTU, with the account kept both whole
        /// and split into prefix (6), number (50) and bank code (4).
        /// </summary>
        public static MdbObjectType.MdbTableClass UctyDPH
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "UctyDPH";

                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, true, true));
                // ID_SUBJEKTU is a plain Integer; nothing in this layout ties it to the ID of
                // SledovaneSubjektyDPH.
                _table.Columns.Add(new MdbColumnClass("ID_SUBJEKTU", MdbDatabase.DataType.Type.Integer, 0, false, true));
                // UCET and IBAN each allow 50 characters. PREDCISLI, CISLO and KODBANKY together
                // allow 6 + 50 + 4 = 60, so the split parts can hold more than UCET.
                _table.Columns.Add(new MdbColumnClass("UCET", MdbDatabase.DataType.Type.Text, 50, false, true));
                _table.Columns.Add(new MdbColumnClass("IBAN", MdbDatabase.DataType.Type.Text, 50, false, true));
                _table.Columns.Add(new MdbColumnClass("PREDCISLI", MdbDatabase.DataType.Type.Text, 6, false, true));
                _table.Columns.Add(new MdbColumnClass("CISLO", MdbDatabase.DataType.Type.Text, 50, false, true));
                _table.Columns.Add(new MdbColumnClass("KODBANKY", MdbDatabase.DataType.Type.Text, 4, false, true));

                return _table;
            }
        }

        /// <summary>
        /// Watched case numbers for the VAT list, with the same layout as SledovaneSpisZnacky.
        /// </summary>
        public static MdbObjectType.MdbTableClass SledovaneSpisZnackyDPH
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "SledovaneSpisZnackyDPH";

                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, true, true));
                // SPISZNACKA allows 100 characters, while the DATA event table in DataUdalosti
                // allows only 50 for its SPISZNACKA column.
                _table.Columns.Add(new MdbColumnClass("SPISZNACKA", MdbDatabase.DataType.Type.Text, 100, false, true));
                _table.Columns.Add(new MdbColumnClass("IC", MdbDatabase.DataType.Type.Text, 8, false, true));
                _table.Columns.Add(new MdbColumnClass("SLEDOVAT", MdbDatabase.DataType.Type.Integer, 0, false, true));
                // The two bounds are separate DateTime columns, and the layout does not require
                // SLEDOVANOOD to come before SLEDOVANODO.
                _table.Columns.Add(new MdbColumnClass("SLEDOVANOOD", MdbDatabase.DataType.Type.DateTime, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("SLEDOVANODO", MdbDatabase.DataType.Type.DateTime, 0, false, true));

                return _table;
            }
        }

        /// <summary>
        /// Same two columns as ImportFromCentralGroups, kept as a separate table for the VAT list.
        /// </summary>
        public static MdbObjectType.MdbTableClass ImportFromCentralGroupsDPH
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "ImportFromCentralGroupsDPH";

                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, true, true));
                // Imported group names allow 100 characters of text, while NAZEV in SkupinyDPH is
                // Memo.
                _table.Columns.Add(new MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Text, 100, false, true));

                return _table;
            }
        }
    }
}
