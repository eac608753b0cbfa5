/*
 * Describes the 15-column schema of the table named DATA; the getter builds a new MdbTableClass on
 * each read, so a caller can modify the returned object without affecting later reads.
 */
using MdbDatabase;

using MdbObjectType;

namespace Monitoring.Databases.DataUdalosti
{
    public static class TablesDefinition
    {
        /// <summary>
        /// Tabulka Data 
        /// </summary>
        public static MdbTableClass Udalosti
        {
            get
            {
                MdbTableClass table = new MdbTableClass();
                table.Name = "DATA";
                // No column in this table passes true as the fourth argument; ID and ROWID are
                // both LONG and pass true as the last one.
                table.Columns.Add(new MdbColumnClass("ID", DataType.Type.LONG, 0, false, true));
                table.Columns.Add(new MdbColumnClass("ROWID", DataType.Type.LONG, 0, false, true));
                table.Columns.Add(new MdbColumnClass("SPISZNACKA", DataType.Type.TEXT, 50, false, true));
                table.Columns.Add(new MdbColumnClass("TYP", DataType.Type.LONG, 0, false, true));
                // LONG, DATE and MEMO columns here pass 0 as the third argument, while TEXT
                // columns give a length, such as 50 for SPISZNACKA.
                table.Columns.Add(new MdbColumnClass("TYPTEXT", DataType.Type.MEMO, 0, false, true));
                table.Columns.Add(new MdbColumnClass("IDDOKUMENT", DataType.Type.MEMO, 0, false, true));
                table.Columns.Add(new MdbColumnClass("CAS", DataType.Type.DATE, 0, false, false));
                table.Columns.Add(new MdbColumnClass("ODDIL", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("PORADIVODDILU", DataType.Type.LONG, 0, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHROLEVRIZENI", DataType.Type.TEXT, 100, false, false));
                // DATUMPRAVNIMOCI is TEXT of length 20 rather than DATE, so it holds a string.
                table.Columns.Add(new MdbColumnClass("DATUMPRAVNIMOCI", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("DRUHSTAVRIZENI", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("IDOSOBYPUVODCE", DataType.Type.TEXT, 20, false, false));
                table.Columns.Add(new MdbColumnClass("POZNAMKA", DataType.Type.MEMO, 0, false, false));
                table.Columns.Add(new MdbColumnClass("VEDLDOKUMENT", DataType.Type.LONG, 0, false, false));
                return table;
            }
        }
    }
}
