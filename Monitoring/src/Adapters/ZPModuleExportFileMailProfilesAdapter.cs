/*
 * Keeps an in-memory copy of the export profile table and writes the caller's edits back to the
 * configuration database. The constructor builds a data adapter with select, insert, update and
 * delete commands whose positional parameters are bound to source columns, then fills the public
 * Table with every stored row. Callers edit Table, can use GetMaxID when choosing IDs for new
 * rows, and remove rows through Delete, which queues the IDs of stored rows in a list. Update
 * sends those queued deletes first, then lets the adapter insert and update the rows left in
 * Table.
 */
using MdbDatabase.Manager;
using MdbObjectType;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace Monitoring.Adapters
{
    class ZPModuleExportFileMailProfilesAdapter
    {
        /// <summary>
        /// Holds every row loaded by the constructor plus the caller's edits, and their row states
        /// decide what Update writes. No primary key is set, so rows are addressed by position.
        /// </summary>
        public DataTable Table = null;
        OleDbDataAdapter Adapter = null;
        OleDbConnection Connection = null;
        /// <summary>
        /// IDs of stored rows removed through Delete, waiting for Update to delete them from the
        /// database; cleared only after every one of them succeeds.
        /// </summary>
        List<int> deleted = new List<int>();

        public ZPModuleExportFileMailProfilesAdapter()
        {
            // The table definition supplies the OleDb type and length given to most of the
            // parameters built below.
            MdbTableClass tableClass = Databases.Config.TablesDefinition.ZPModuleExportFileMailProfiles;
            
            this.Connection = OledbConnectionClass.Connect(Databases.Config.Config.Path, Databases.Config.Config.Password);
            // The select lists the same 26 columns that the insert writes, so Fill creates Table
            // columns with these names, and the parameters' source columns refer to them.
            this.Adapter = new OleDbDataAdapter("SELECT ID, NAME, TYPE, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, FORMAT, FILEPATH, EXPORT_WHICH_EVENTS, EMAIL_FROM, EMAIL_TO, EMAIL_SUBJECT, EMAIL_ATT_VSE, EMAIL_ATT_PRIRUSTKY, EMAIL_MESSAGESTART, EMAIL_DONTSENDBODY,  EMAIL_DONTSENDIFNOEVENTS, EMAIL_SMTP, EMAIL_SMTP_ADDRESS, EMAIL_SMTP_PORT, EMAIL_SMTP_SSL, EMAIL_SMTP_USERNAME, EMAIL_SMTP_PASSWORD FROM ZPModuleExportFileMailProfiles", Connection);
            
            this.Adapter.InsertCommand = new OleDbCommand();
            // OleDb binds ? markers by position, not by name, so the Parameters.Add calls below
            // must follow this column order exactly; if two are swapped and the types allow it,
            // each value is written into the other column without any error.
            this.Adapter.InsertCommand.CommandText = "INSERT INTO ZPModuleExportFileMailProfiles (ID, NAME, TYPE, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, FORMAT, FILEPATH, EXPORT_WHICH_EVENTS, EMAIL_FROM, EMAIL_TO, EMAIL_SUBJECT, EMAIL_ATT_VSE, EMAIL_ATT_PRIRUSTKY, EMAIL_MESSAGESTART, EMAIL_DONTSENDBODY, EMAIL_DONTSENDIFNOEVENTS, EMAIL_SMTP, EMAIL_SMTP_ADDRESS, EMAIL_SMTP_PORT, EMAIL_SMTP_SSL, EMAIL_SMTP_USERNAME, EMAIL_SMTP_PASSWORD) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            this.Adapter.InsertCommand.Connection = Connection;
            // Each parameter takes its value from the same-named column of the row being saved,
            // using the type and length from the table definition.
            this.Adapter.InsertCommand.Parameters.Add("ID", tableClass.GetColumn("ID").GetOledbType, tableClass.GetColumn("ID").Length, "ID");
            this.Adapter.InsertCommand.Parameters.Add("NAME", tableClass.GetColumn("NAME").GetOledbType, tableClass.GetColumn("NAME").Length, "NAME");
            this.Adapter.InsertCommand.Parameters.Add("TYPE", tableClass.GetColumn("TYPE").GetOledbType, tableClass.GetColumn("TYPE").Length, "TYPE");
            this.Adapter.InsertCommand.Parameters.Add("EXPORT_WHEN", tableClass.GetColumn("EXPORT_WHEN").GetOledbType, tableClass.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            this.Adapter.InsertCommand.Parameters.Add("NEXT_EXPORT", tableClass.GetColumn("NEXT_EXPORT").GetOledbType, tableClass.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            this.Adapter.InsertCommand.Parameters.Add("LAST_EXPORT", tableClass.GetColumn("LAST_EXPORT").GetOledbType, tableClass.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            this.Adapter.InsertCommand.Parameters.Add("LAST_ID", tableClass.GetColumn("LAST_ID").GetOledbType, tableClass.GetColumn("LAST_ID").Length, "LAST_ID");
            this.Adapter.InsertCommand.Parameters.Add("SKUPINA", tableClass.GetColumn("SKUPINA").GetOledbType, tableClass.GetColumn("SKUPINA").Length, "SKUPINA");
            this.Adapter.InsertCommand.Parameters.Add("UZIVATEL", tableClass.GetColumn("UZIVATEL").GetOledbType, tableClass.GetColumn("UZIVATEL").Length, "UZIVATEL");
            this.Adapter.InsertCommand.Parameters.Add("FORMAT", tableClass.GetColumn("FORMAT").GetOledbType, tableClass.GetColumn("FORMAT").Length, "FORMAT");
            this.Adapter.InsertCommand.Parameters.Add("FILEPATH", tableClass.GetColumn("FILEPATH").GetOledbType, tableClass.GetColumn("FILEPATH").Length, "FILEPATH");
            this.Adapter.InsertCommand.Parameters.Add("EXPORT_WHICH_EVENTS", tableClass.GetColumn("EXPORT_WHICH_EVENTS").GetOledbType, tableClass.GetColumn("EXPORT_WHICH_EVENTS").Length, "EXPORT_WHICH_EVENTS");
            // The e-mail columns get their parameters from MdbParameter instead of the
            // four-argument Add, but they still have to be added in the order their columns appear
            // in the statement.
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_FROM").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_TO").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SUBJECT").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_ATT_VSE").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_ATT_PRIRUSTKY").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_MESSAGESTART").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_DONTSENDBODY").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_DONTSENDIFNOEVENTS").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_ADDRESS").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_PORT").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_SSL").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_USERNAME").GetOledbParameter());
            this.Adapter.InsertCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_PASSWORD").GetOledbParameter());
            this.Adapter.UpdateCommand = new OleDbCommand();
            // ID is not in the SET list, so a stored row keeps its ID. The WHERE ID marker comes
            // last, which is why its parameter is added after all the others.
            this.Adapter.UpdateCommand.CommandText = "UPDATE ZPModuleExportFileMailProfiles SET NAME = ?, TYPE = ?, EXPORT_WHEN = ?, NEXT_EXPORT = ?, LAST_EXPORT = ?, LAST_ID = ?, SKUPINA = ?, UZIVATEL = ?, FORMAT = ?, FILEPATH = ?, EXPORT_WHICH_EVENTS = ?, EMAIL_FROM = ?, EMAIL_TO = ?, EMAIL_SUBJECT = ?, EMAIL_ATT_VSE = ?, EMAIL_ATT_PRIRUSTKY = ?, EMAIL_MESSAGESTART = ?, EMAIL_DONTSENDBODY = ?, EMAIL_DONTSENDIFNOEVENTS = ?, EMAIL_SMTP = ?, EMAIL_SMTP_ADDRESS = ?, EMAIL_SMTP_PORT = ?, EMAIL_SMTP_SSL = ?, EMAIL_SMTP_USERNAME = ?, EMAIL_SMTP_PASSWORD = ? WHERE ID = ?";
            this.Adapter.UpdateCommand.Connection = Connection;
            this.Adapter.UpdateCommand.Parameters.Add("NAME", tableClass.GetColumn("NAME").GetOledbType, tableClass.GetColumn("NAME").Length, "NAME");
            this.Adapter.UpdateCommand.Parameters.Add("TYPE", tableClass.GetColumn("TYPE").GetOledbType, tableClass.GetColumn("TYPE").Length, "TYPE");
            this.Adapter.UpdateCommand.Parameters.Add("EXPORT_WHEN", tableClass.GetColumn("EXPORT_WHEN").GetOledbType, tableClass.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            this.Adapter.UpdateCommand.Parameters.Add("NEXT_EXPORT", tableClass.GetColumn("NEXT_EXPORT").GetOledbType, tableClass.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            this.Adapter.UpdateCommand.Parameters.Add("LAST_EXPORT", tableClass.GetColumn("LAST_EXPORT").GetOledbType, tableClass.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            this.Adapter.UpdateCommand.Parameters.Add("LAST_ID", tableClass.GetColumn("LAST_ID").GetOledbType, tableClass.GetColumn("LAST_ID").Length, "LAST_ID");
            this.Adapter.UpdateCommand.Parameters.Add("SKUPINA", tableClass.GetColumn("SKUPINA").GetOledbType, tableClass.GetColumn("SKUPINA").Length, "SKUPINA");
            this.Adapter.UpdateCommand.Parameters.Add("UZIVATEL", tableClass.GetColumn("UZIVATEL").GetOledbType, tableClass.GetColumn("UZIVATEL").Length, "UZIVATEL");
            this.Adapter.UpdateCommand.Parameters.Add("FORMAT", tableClass.GetColumn("FORMAT").GetOledbType, tableClass.GetColumn("FORMAT").Length, "FORMAT");
            this.Adapter.UpdateCommand.Parameters.Add("FILEPATH", tableClass.GetColumn("FILEPATH").GetOledbType, tableClass.GetColumn("FILEPATH").Length, "FILEPATH");
            this.Adapter.UpdateCommand.Parameters.Add("EXPORT_WHICH_EVENTS", tableClass.GetColumn("EXPORT_WHICH_EVENTS").GetOledbType, tableClass.GetColumn("EXPORT_WHICH_EVENTS").Length, "EXPORT_WHICH_EVENTS");
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_FROM").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_TO").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SUBJECT").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_ATT_VSE").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_ATT_PRIRUSTKY").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_MESSAGESTART").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_DONTSENDBODY").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_DONTSENDIFNOEVENTS").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_ADDRESS").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_PORT").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_SSL").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_USERNAME").GetOledbParameter());
            this.Adapter.UpdateCommand.Parameters.Add(new MdbParameter(tableClass, "EMAIL_SMTP_PASSWORD").GetOledbParameter());
            // Bound to the row's current ID value, so changing the ID of a stored row makes the
            // update target the new ID instead of the one still in the database.
            this.Adapter.UpdateCommand.Parameters.Add("ID", tableClass.GetColumn("ID").GetOledbType, tableClass.GetColumn("ID").Length, "ID");
            this.Adapter.DeleteCommand = new OleDbCommand();
            // The adapter runs this only for rows whose state is Deleted. Rows removed with this
            // class's Delete are detached instead, so their deletes go through the queued list in
            // Update.
            this.Adapter.DeleteCommand.CommandText = "DELETE FROM ZPModuleExportFileMailProfiles WHERE ID = ?";
            this.Adapter.DeleteCommand.Connection = Connection;
            this.Adapter.DeleteCommand.Parameters.Add("ID", tableClass.GetColumn("ID").GetOledbType, tableClass.GetColumn("ID").Length, "ID");
            
            Table = new DataTable();
            // Fill leaves every loaded row Unchanged, so Update writes back only the edits made
            // afterwards.
            Adapter.Fill(Table);
        }

        /// <summary>
        /// Returns the largest ID currently in Table, or 0 when Table is empty and MAX yields
        /// DBNull; with IDs 3 and 7 it returns 7, so a caller using GetMaxID + 1 gets 8. Rows
        /// already removed with Delete no longer count, so a removed highest ID can be handed out
        /// again before Update runs.
        /// </summary>
        public int GetMaxID
        {
            get
            {
                object maxId = this.Table.Compute("MAX(ID)", "");
                if (maxId != null && !(maxId == DBNull.Value))
                    return Convert.ToInt32(maxId);
                return 0;
            }
        }
        /// <summary>
        /// Removes the row at a position in Table.Rows, and an index out of range throws before
        /// anything is queued. RemoveAt detaches the row rather than marking it Deleted, so the
        /// adapter never sees it; the ID of a stored row is therefore kept in deleted. An Added row
        /// was never written to the database and needs no delete.
        /// </summary>
        public void Delete(int index)
        {
            if (Table.Rows[index].RowState != DataRowState.Added) //smazat pouze záznamy z databáze
            {
                deleted.Add(Convert.ToInt32(Table.Rows[index]["ID"]));
            }

            Table.Rows.RemoveAt(index);
        }
        public void Update()
        {
            // The queued deletes run first on their own connection, so a failure there leaves
            // the inserts and updates unsaved. Added rows are inserted and Modified rows updated
            // afterwards, so a row inserted with a reused ID stays stored.
            foreach (int ID in deleted)
            {
                // Each queued ID is deleted with its own statement, run through MdbClient rather
                // than the adapter's connection.
                DatabaseResult dbResult = MdbClient.ExecuteNonQuery(String.Format("DELETE FROM ZPModuleExportFileMailProfiles WHERE ID = {0}", ID), Databases.Config.Config.Path, Databases.Config.Config.Password);
                // An error rethrows the reported exception and stops the loop. The list is not
                // cleared, so IDs already deleted before the failure are sent again on the next
                // Update.
                if (dbResult.State == DatabaseResult.StateEnum.ERROR) throw dbResult.Exception;
            }
            // Cleared before the adapter runs, so a failing insert or update does not repeat these
            // deletes.
            deleted.Clear();

            // Sends Added rows through InsertCommand and Modified rows through UpdateCommand. Rows
            // saved successfully are accepted and return to Unchanged, so a second call writes
            // nothing new.
            Adapter.Update(Table);
        }
    }
}
