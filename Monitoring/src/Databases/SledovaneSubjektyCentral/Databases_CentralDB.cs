/*
 * Describes the central database of watched subjects. The locator class caches its path and builds
 * the database object. TablesDefinition builds the layouts of four tables:
 * SledovaneSubjektyCentral, SkupinyCentral, UzivateleCentral and UctyCentral.
 * SledovaneSubjektyCentral has nine fixed columns followed by extra columns taken from
 * Poznamky.notes.CEN, so its layout depends on that list at the moment the property is read. Every
 * property creates a new table object, so callers never share one another's definitions.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Monitoring;

namespace Monitoring.Databases.SledovaneSubjektyCentral
{
    class SledovaneSubjektyDBCentral
    {
        /// <summary>
        /// A static initializer runs once per application domain, so the path is fixed after this
        /// class is first used.
        /// </summary>
        private static string PathValue = DatabasePath.GetPath(DatabasePath.PathType.SledovaneSubjektyCentral);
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
    public static class TablesDefinition
    {
        public static MdbObjectType.MdbTableClass SledovaneSubjektyCentral
        {
            get
            {
                MdbObjectType.MdbTableClass _MdbTableClass = new MdbObjectType.MdbTableClass();

                _MdbTableClass.Name = "SledovaneSubjektyCentral";
                // The first boolean is false here, while the ID columns of the other three tables
                // pass true.
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.oleDbNumeric, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("IC", MdbDatabase.DataType.Type.oleDbText, 8, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("DIC", MdbDatabase.DataType.Type.oleDbText, 20, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.oleDbMemo, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ADRESA", MdbDatabase.DataType.Type.oleDbMemo, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("POZNAMKA", MdbDatabase.DataType.Type.oleDbMemo, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("USERSYS", MdbDatabase.DataType.Type.oleDbMemo, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.oleDbNumeric, 0, false, false));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_UPDATE", MdbDatabase.DataType.Type.oleDbDateTime, 0, false, false));

                // Appends one column per entry of Poznamky.notes.CEN, in list order and after the
                // fixed columns. Because the list is read on every property access, later changes
                // to it show up in the next definition. An empty list leaves only the nine fixed
                // columns.
                foreach (Col c in Poznamky.notes.CEN)
                {
                    MdbObjectType.MdbColumnClass column = new MdbObjectType.MdbColumnClass();
                    // The note's NAME is used unchanged as the column name.
                    column.Name = c.NAME;
                    // DATATYPE is a numeric code held as a string, and int.Parse throws on null or
                    // non-numeric text, which aborts building the whole definition. Codes map 0 to
                    // numeric, 1 to text, 2 to memo and 3 to date/time. For example, "2" gives a
                    // memo column.
                    switch (int.Parse(c.DATATYPE))
                    {
                        case 0:
                            column.Type = MdbDatabase.DataType.Type.oleDbNumeric;
                            break;
                        case 1:
                            column.Type = MdbDatabase.DataType.Type.oleDbText;
                            break;
                        case 2:
                            column.Type = MdbDatabase.DataType.Type.oleDbMemo;
                            break;
                        case 3:
                            column.Type = MdbDatabase.DataType.Type.oleDbDateTime;
                            break;
                        // Any other number, such as "7" or a negative value, becomes a text
                        // column.
                        default:
                            column.Type = MdbDatabase.DataType.Type.oleDbText;
                            break;
                    }
                    // Note columns are never indexed or auto-incremented, and no length is set on
                    // them here.
                    column.Index = false;
                    column.AutoIncrement = false;
                    _MdbTableClass.Columns.Add(column);
                }
                
                return _MdbTableClass;
            }
        }

        public static MdbObjectType.MdbTableClass SkupinyCentral
        {
            get
            {
                MdbObjectType.MdbTableClass _MdbTableClass = new MdbObjectType.MdbTableClass();

                _MdbTableClass.Name = "SkupinyCentral";
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.oleDbNumeric, 0, true, true));
                // ID_UZIVATEL is numeric, the same type as the ID of UzivateleCentral.
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID_UZIVATEL", MdbDatabase.DataType.Type.oleDbNumeric, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.oleDbMemo, 0, false, true));

                return _MdbTableClass;
            }
        }

        public static MdbObjectType.MdbTableClass UzivateleCentral
        {
            get
            {
                MdbObjectType.MdbTableClass _MdbTableClass = new MdbObjectType.MdbTableClass();

                _MdbTableClass.Name = "UzivateleCentral";
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.oleDbNumeric, 0, true, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.oleDbMemo, 0, false, true));

                return _MdbTableClass;
            }
        }

         public static MdbObjectType.MdbTableClass UctyCentral
        {
            get
            {
                MdbObjectType.MdbTableClass _MdbTableClass = new MdbObjectType.MdbTableClass();

                _MdbTableClass.Name = "UctyCentral";
                // Account rows point to a subject through the numeric ID_SUBJEKTU. The text parts
                // have fixed lengths: 6 for PREDCISLI, 50 for CISLO, 4 for KODBANKY, and 50 each
                // for UCET and IBAN.
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.oleDbNumeric, 0, true, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("ID_SUBJEKTU", MdbDatabase.DataType.Type.oleDbNumeric, 0, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("UCET", MdbDatabase.DataType.Type.oleDbText, 50, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("IBAN", MdbDatabase.DataType.Type.oleDbText, 50, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("PREDCISLI", MdbDatabase.DataType.Type.oleDbText, 6, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("CISLO", MdbDatabase.DataType.Type.oleDbText, 50, false, true));
                _MdbTableClass.Columns.Add(new MdbObjectType.MdbColumnClass("KODBANKY", MdbDatabase.DataType.Type.oleDbText, 4, false, true));
               
                return _MdbTableClass;
            }
        }

    }
}
