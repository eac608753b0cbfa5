/*
 * Locates the SledovaneSubjektyZP database and defines the schemas of its SledovaneSubjektyZP,
 * SkupinyZP, UzivateleZP and ImportFromCentralGroupsZP tables. SledovaneSubjektyDBZP gets its path
 * from DatabasePath once, when the class is first used, and returns a new MdbDatabaseClass on each
 * call. Each TablesDefinition property builds a new MdbTableClass on every read.
 * SledovaneSubjektyZP has eleven fixed columns plus one column for each entry of
 * Poznamky.notes.MZP. Their types come from the same numeric codes that SledovaneSubjekty uses for
 * MIR.
 */
using MdbObjectType;

namespace Monitoring.Databases.SledovaneSubjektyZP
{
    class SledovaneSubjektyDBZP
    {
        public static string Path { get { return PathValue; } }
        public static string Username { get { return ""; } }
        public static string Password { get { return ""; } }
        public static MdbObjectType.MdbDatabaseClass GetThisDatabase()
        {
            // Each call creates a separate MdbDatabaseClass, so callers do not share one instance
            // through this method.
            return new MdbObjectType.MdbDatabaseClass(SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Username, SledovaneSubjektyDBZP.Password, false);
        }

        private static string PathValue = Monitoring.Databases.DatabasePath.GetPath(Monitoring.Databases.DatabasePath.PathType.SledovaneSubjektyZP);
    }

    public static class TablesDefinition
    {
        public static MdbObjectType.MdbTableClass SledovaneSubjektyZP
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "SledovaneSubjektyZP";

                // Compared with SledovaneSubjekty, this schema stores NAZEV, ADRESA, POZNAMKA,
                // USERSYS, JMENO, PRIJMENI and DATUMNAROZENI as Memo and has no
                // AKTUALIZOVANO_ZE_SOUBORU column; IC and RC stay Text of size 10.
                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("IC", MdbDatabase.DataType.Type.Text, 10, false, true));
                _table.Columns.Add(new MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("ADRESA", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("POZNAMKA", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("USERSYS", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("RC", MdbDatabase.DataType.Type.Text, 10, false, true));
                _table.Columns.Add(new MdbColumnClass("JMENO", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("PRIJMENI", MdbDatabase.DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("DATUMNAROZENI", MdbDatabase.DataType.Type.Memo, 0, false, true));
                
                // Extra columns come from Poznamky.notes.MZP, not MIR, so each watched-subject
                // table takes its extra columns from its own collection; an empty collection
                // leaves only the eleven fixed columns.
                foreach (Col item in Poznamky.notes.MZP)
                {
                    MdbColumnClass column = new MdbColumnClass();
                    column.Name = item.NAME;
                    // A DATATYPE that is null, non-numeric or outside the Int32 range makes
                    // int.Parse throw; the exception escapes the getter, so no table is returned.
                    int dataType = int.Parse(item.DATATYPE);
                    switch (dataType)
                    {
                        case 0: column.Type = MdbDatabase.DataType.Type.Integer; break;
                        case 1: column.Type = MdbDatabase.DataType.Type.Text; break;
                        case 2: column.Type = MdbDatabase.DataType.Type.Memo; break;
                        case 3: column.Type = MdbDatabase.DataType.Type.DateTime; break;
                        // Code 0 gives Integer, 1 Text, 2 Memo and 3 DateTime; any other value,
                        // say 9, becomes Text.
                        default: column.Type = MdbDatabase.DataType.Type.Text; break;
                    }
                    column.Index = false;
                    column.AutoIncrement = false;
                    _table.Columns.Add(column);
                }

                return _table;
            }
        }

        public static MdbObjectType.MdbTableClass SkupinyZP
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "SkupinyZP";

                // ID here passes true for both flags, like Skupiny in SledovaneSubjekty, whereas
                // the ID of SledovaneSubjektyZP passes false for the first one.
                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, true, true));
                _table.Columns.Add(new MdbColumnClass("ID_UZIVATEL", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Memo, 0, false, true));

                // These are the same six integer COMPARE_ columns as in Skupiny, named after
                // NAZEV, JMENO, PRIJMENI, IC, RC and DATUMNAROZENI.
                _table.Columns.Add(new MdbColumnClass("COMPARE_NAZEV", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_JMENO", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_PRIJMENI", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_IC", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_RC", MdbDatabase.DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_DATUMNAROZENI", MdbDatabase.DataType.Type.Integer, 0, false, true));

                return _table;
            }
        }

        public static MdbObjectType.MdbTableClass UzivateleZP
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "UzivateleZP";

                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, true, true));
                _table.Columns.Add(new MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Memo, 0, false, true));

                return _table;
            }
        }

        public static MdbObjectType.MdbTableClass ImportFromCentralGroupsZP
        {
            get
            {
                MdbObjectType.MdbTableClass _table = new MdbObjectType.MdbTableClass();
                _table.Name = "ImportFromCentralGroupsZP";

                _table.Columns.Add(new MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, true, true));
                // SKUPINA holds up to 100 characters of text, matching ImportFromCentralGroups in
                // the SledovaneSubjekty definitions.
                _table.Columns.Add(new MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Text, 100, false, true));

                return _table;
            }
        }
    }
}
