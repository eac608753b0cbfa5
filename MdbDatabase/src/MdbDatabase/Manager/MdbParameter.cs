/*
 * Turns one column of a loaded MdbTableClass into OleDbParameter objects. The constructor copies
 * the column's OLE DB type and length, and each GetOledbParameter call builds a new parameter from
 * them with no value set yet.
 */
using System;
using MdbObjectType;
using System.Data.OleDb;

namespace MdbDatabase.Manager
{
    /// <summary>
    /// Defines mdb column type
    /// </summary>    
    public class MdbParameter
    {
        public MdbParameter(MdbTableClass MdbTable, String ColumnName)
        {
            // GetColumn returns null for an unknown column name, so the property access here
            // throws.
            type = MdbTable.GetColumn(ColumnName).GetOledbType;
            length = MdbTable.GetColumn(ColumnName).Length;
            column_name = ColumnName;
        }

        private OleDbType type;
        private int length;
        private string column_name;


        public OleDbParameter GetOledbParameter()
        {
            OleDbParameter parameter = new OleDbParameter(column_name, type, length, column_name);
            parameter.Value = DBNull.Value;
            return parameter;
        }
        
    }
}
