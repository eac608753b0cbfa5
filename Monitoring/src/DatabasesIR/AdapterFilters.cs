/*
 * Writes filter settings into the Filtry table from a DataTable the caller provides. Rows in the
 * Added state become INSERTs and rows in the Modified state become UPDATEs. The caller's table
 * must carry Skupina, Typ and Zobrazovat columns that hold integer values.
 */
namespace Monitoring.DatabasesIR
{
    /// <summary>
    /// Writes display filters from a table supplied by the caller; this adapter has no select
    /// command of its own.
    /// </summary>
    class AdapterFilters
    {
        OleDbDataAdapter Adapter = null;
        public AdapterFilters()
        {
            // Created with no select command; only insert and update commands are set below.
            Adapter = new OleDbDataAdapter();
            prepareInsertCommand();
            prepareUpdateCommand();
        }

        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();

            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            // Each command gets its own connection from OledbConnectionClass.Connect rather than
            // sharing one.
            Adapter.InsertCommand.Connection = OledbConnectionClass.Connect(Databases.Filtry.Filtry.Path, Databases.Filtry.Filtry.Password);
            Adapter.InsertCommand.CommandText = "INSERT INTO Filtry (Skupina, Typ, Zobrazovat) VALUES(?, ?, ?)";
            // Size 0 is passed for integer parameters; the source column name binds each value
            // from the row.
            Adapter.InsertCommand.Parameters.Add("p1", System.Data.OleDb.OleDbType.Integer, 0, "Skupina");
            Adapter.InsertCommand.Parameters.Add("p2", System.Data.OleDb.OleDbType.Integer, 0, "Typ");
            Adapter.InsertCommand.Parameters.Add("p3", System.Data.OleDb.OleDbType.Integer, 0, "Zobrazovat");
        }

        private void prepareUpdateCommand()
        {
            Adapter.UpdateCommand = new OleDbCommand();

            Adapter.UpdateCommand.CommandTimeout = 30;
            Adapter.UpdateCommand.CommandType = System.Data.CommandType.Text;
            Adapter.UpdateCommand.Connection = OledbConnectionClass.Connect(Databases.Filtry.Filtry.Path, Databases.Filtry.Filtry.Password);
            // Positional parameters: Zobrazovat first, then the Skupina and Typ pair that
            // identifies the filter.
            Adapter.UpdateCommand.CommandText = "UPDATE Filtry SET Zobrazovat = ? WHERE Skupina = ? And Typ = ?";
            Adapter.UpdateCommand.Parameters.Add("p1", System.Data.OleDb.OleDbType.Integer, 0, "Zobrazovat");
            Adapter.UpdateCommand.Parameters.Add("p2", System.Data.OleDb.OleDbType.Integer, 0, "Skupina");
            Adapter.UpdateCommand.Parameters.Add("p3", System.Data.OleDb.OleDbType.Integer, 0, "Typ");
        }

        public void Update(System.Data.DataTable Table)
        {
            // Row states decide which command runs for each row.
            Adapter.Update(Table);
        }
    }
}
