// Stand-in for ExcelDataReader.DataSet (not served by the registry): the one call the program
// makes on it, AsDataSet, over the served ExcelDataReader 3.6.0 reader.
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// Every sheet as a table named after the sheet, columns Column0, Column1 ... in sheet
        /// order, every row of the sheet as a row (the first row too), cells as the reader gives them.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader reader)
        {
            DataSet result = new DataSet();
            reader.Reset();
            do
            {
                DataTable table = result.Tables.Add(reader.Name);
                while (reader.Read())
                {
                    while (table.Columns.Count < reader.FieldCount)
                        table.Columns.Add("Column" + table.Columns.Count, typeof(object));
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++) values[i] = reader.GetValue(i);
                    table.Rows.Add(values);
                }
            } while (reader.NextResult());
            return result;
        }
    }
}
