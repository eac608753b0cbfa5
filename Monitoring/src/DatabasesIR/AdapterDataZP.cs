/*
 * Loads the eight columns of the Data table into an in-memory DataTable keyed on ROWID, then
 * builds positional INSERT and UPDATE commands whose parameter types and sizes come from the
 * loaded columns. Callers stage new or changed records with AddOrUpdate and send them all in one
 * batch with Update. The constructor must fill the table before preparing the commands, because
 * both prepare methods read column metadata from Table.
 */
using System;
using System.Data.OleDb;
using System.Data;
using Monitoring.Databases.DataZP;

namespace Monitoring.DatabasesIR
{
    /// <summary>
    /// Caches health-insurance debtor records keyed by ROWID and writes changes back through
    /// Update.
    /// </summary>
    class AdapterDataZP
    {
        /// <summary>
        /// The insert and update commands share this adapter's select connection.
        /// </summary>
        OleDbDataAdapter Adapter = null;
        public DataTable Table = null;
        public AdapterDataZP()
        {
            // Every column named by the insert and update parameters must be in this list, since
            // their types are read from the filled table.
            Adapter = new OleDbDataAdapter("SELECT ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, STATUS_TEXT FROM Data", OledbConnectionClass.Connect(DataZP.Path, DataZP.Password));
            Table = new DataTable();
            Adapter.Fill(Table);
            Table.TableName = "Data";

            DataColumn[] Key = { Table.Columns["ROWID"] };
            // Rows.Find in AddOrUpdate needs this key, and adding a second row with an existing
            // ROWID throws a constraint error.
            Table.PrimaryKey = Key;

            prepareInsertCommand();
            prepareUpdateCommand();
        }

        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();

            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            Adapter.InsertCommand.Connection = Adapter.SelectCommand.Connection;

            String[] FieldNames = null;

            Adapter.InsertCommand.CommandText = "INSERT INTO Data (ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, STATUS_TEXT) VALUES(?, ?, ?, ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Parameters.Clear();

            FieldNames = new String[] { "ROWID", "IC", "NAZEV", "ADRESA", "DLUH", "TYP", "STATUS", "STATUS_TEXT" };

            int ii = 0;
            for (int i = 0; i < FieldNames.Length; i++)
            {
                ii++;
                // Each parameter is bound to its source column, so Adapter.Update reads that
                // column from every Added row; the OLE DB type is mapped from the column's .NET
                // type.
                Adapter.InsertCommand.Parameters.Add("p" + i.ToString(), Common.OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[FieldNames[i]].DataType), Table.Columns[FieldNames[i]].MaxLength, FieldNames[i]);
            }
        }

        private void prepareUpdateCommand()
        {
            Adapter.UpdateCommand = new OleDbCommand();

            Adapter.UpdateCommand.CommandTimeout = 30;
            Adapter.UpdateCommand.CommandType = System.Data.CommandType.Text;
            Adapter.UpdateCommand.Connection = Adapter.SelectCommand.Connection;

            String[] FieldNames = null;

            // ROWID is the last parameter because it feeds the WHERE clause.
            Adapter.UpdateCommand.CommandText = "UPDATE Data SET IC = ?, NAZEV = ?, ADRESA = ?, DLUH = ?, TYP = ?, STATUS = ?, STATUS_TEXT = ? WHERE ROWID = ?";
            Adapter.UpdateCommand.Parameters.Clear();

            FieldNames = new String[] { "IC", "NAZEV", "ADRESA", "DLUH", "TYP", "STATUS", "STATUS_TEXT", "ROWID" };

            int ii = 0;
            for (int i = 0; i < FieldNames.Length; i++)
            {
                ii++;
                // Bound to current row values, so the WHERE clause uses the row's ROWID, which
                // AddOrUpdate never changes on existing rows.
                Adapter.UpdateCommand.Parameters.Add("p" + ii.ToString(), Common.OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[FieldNames[i]].DataType), Table.Columns[FieldNames[i]].MaxLength, FieldNames[i]);
            }
        }

        /// <summary>
        /// For example, ROWID 42 not cached gives a new Added row sent as an INSERT, while a cached
        /// 42 is overwritten in place, becomes Modified and is sent as an UPDATE.
        /// </summary>
        public void AddOrUpdate(Int32 ROWID, String IC, String NAZEV, String ADRESA, Int32 DLUH, String TYP, String STATUS, string STATUS_TEXT)
        {
            // A ROWID not found means insert; the new row keeps the server's ROWID passed in.
            DataRow Row = Table.Rows.Find(ROWID);
            Boolean Insert = false;
            if (Row == null)
            {
                Row = Table.NewRow();
                Insert = true;
                Row["ROWID"] = ROWID;
            }


            Row["IC"] = IC;
            Row["NAZEV"] = NAZEV;
            Row["ADRESA"] = ADRESA;
            Row["DLUH"] = DLUH;
            Row["TYP"] = TYP;
            Row["STATUS"] = STATUS;
            Row["STATUS_TEXT"] = STATUS_TEXT;

            // Only new rows are added; edits to existing rows are tracked by the DataTable itself.
            if (Insert) Table.Rows.Add(Row);
        }

        public void Update()
        {
            // Sends Added rows through InsertCommand and Modified rows through UpdateCommand, then
            // accepts the changes so a later call sends only newer edits.
            Adapter.Update(Table);
        }
    }
}
