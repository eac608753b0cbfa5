/*
 * Writes SKUPINA values into a named table of the monitoring database, turning the caller's Added
 * rows into single-column INSERTs and Deleted rows into DELETEs matched on SKUPINA; after Close
 * nulls the adapter, calling Update throws NullReferenceException.
 */
using System.Data.OleDb;

using System.Data;

namespace Monitoring.Adapters
{
    class ImportFromAnotherModuleAdapter
    {
        OleDbDataAdapter adapter;

        public ImportFromAnotherModuleAdapter(MonitoringDatabaseHandler database, string TableName)
        {
            // WHERE 0 = 1 matches no row, so the select only carries the connection that the
            // insert and delete commands reuse.
            this.adapter = new OleDbDataAdapter("SELECT * FROM "+TableName + " WHERE 0 = 1", OledbConnectionClass.Connect(database.DataBasePath, database.DataBasePassword));

            this.adapter.InsertCommand = new OleDbCommand();
            this.adapter.InsertCommand.Connection = this.adapter.SelectCommand.Connection;
            this.adapter.InsertCommand.CommandText = string.Format("INSERT INTO {0} (SKUPINA) VALUES(?)",TableName);
            this.adapter.InsertCommand.Parameters.Add(new OleDbParameter("SKUPINA",
                                                    OleDbType.Integer, 0, "SKUPINA"));

            this.adapter.DeleteCommand = new OleDbCommand();
            this.adapter.DeleteCommand.Connection = this.adapter.SelectCommand.Connection;
            this.adapter.DeleteCommand.CommandText = string.Format("DELETE FROM {0} WHERE SKUPINA = ?", TableName);
            this.adapter.DeleteCommand.Parameters.Add(new OleDbParameter("SKUPINA",
                                        OleDbType.Integer, 0, "SKUPINA"));
        }

        public void Update(DataTable table)
        {
            this.adapter.Update(table);
        }


        public void Close()
        {
            this.adapter.Dispose();
            this.adapter = null;
        }
    }
}
