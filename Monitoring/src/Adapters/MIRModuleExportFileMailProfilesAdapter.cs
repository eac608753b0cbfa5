/*
 * Loads every export profile from MIRModuleExportFileMailProfiles into a public DataTable, which
 * callers read and edit directly. Changes are saved in two steps. Rows removed through Delete are
 * queued by ID and deleted with separate DELETE statements. The OleDbDataAdapter then writes added
 * and modified rows with positional commands built from the table definition. Unlike the other
 * adapters, this one assigns no IDs itself: GetMaxID reports the current maximum, and the caller
 * sets ID on new rows.
 */
using System.Data.OleDb;
namespace Monitoring.Adapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Common;

    internal class MIRModuleExportFileMailProfilesAdapter {
        /// <summary>
        /// Rows added here need their ID set by the caller. No primary key is set, so rows cannot
        /// be found by key.
        /// </summary>
        public DataTable Table = null;
        OleDbDataAdapter Adapter = null;
        OleDbConnection Connection = null;
        /// <summary>
        /// IDs of loaded rows removed with Delete, waiting for Update to delete them from the
        /// database.
        /// </summary>
        List<int> deleted = new List<int>();

        public MIRModuleExportFileMailProfilesAdapter() {
            MdbObjectType.MdbTableClass TableMdbTableClass = Monitoring.Databases.Config.TablesDefinition.MIRModuleExportFileMailProfiles;

            Connection = OledbConnectionClass.Connect(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            // Loads all 27 columns of every profile. The insert and update commands below name the
            // same columns.
            Adapter = new OleDbDataAdapter("SELECT ID, NAME, TYPE, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, EXPORT_PERSON_CHANGE, FORMAT, FILEPATH, EXPORT_WHICH_EVENTS, EMAIL_FROM, EMAIL_TO, EMAIL_SUBJECT, EMAIL_ATT_VSE, EMAIL_ATT_PRIRUSTKY, EMAIL_MESSAGESTART, EMAIL_DONTSENDBODY, EMAIL_DONTSENDIFNOEVENTS, EMAIL_SMTP, EMAIL_SMTP_ADDRESS, EMAIL_SMTP_PORT, EMAIL_SMTP_SSL, EMAIL_SMTP_USERNAME, EMAIL_SMTP_PASSWORD FROM MIRModuleExportFileMailProfiles", Connection);

            Adapter.InsertCommand = new OleDbCommand();
            // There are 27 placeholders, and the parameters below are added in the same column
            // order because OleDb binds them by position.
            Adapter.InsertCommand.CommandText = "INSERT INTO MIRModuleExportFileMailProfiles (ID, NAME, TYPE, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, EXPORT_PERSON_CHANGE, FORMAT, FILEPATH, EXPORT_WHICH_EVENTS, EMAIL_FROM, EMAIL_TO, EMAIL_SUBJECT, EMAIL_ATT_VSE, EMAIL_ATT_PRIRUSTKY, EMAIL_MESSAGESTART, EMAIL_DONTSENDBODY, EMAIL_DONTSENDIFNOEVENTS, EMAIL_SMTP, EMAIL_SMTP_ADDRESS, EMAIL_SMTP_PORT, EMAIL_SMTP_SSL, EMAIL_SMTP_USERNAME, EMAIL_SMTP_PASSWORD) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            // The last argument is the source column, so the adapter copies each row's value into
            // the parameter when it inserts that row.
            Adapter.InsertCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("NAME", TableMdbTableClass.GetColumn("NAME").GetOledbType, TableMdbTableClass.GetColumn("NAME").Length, "NAME");
            Adapter.InsertCommand.Parameters.Add("TYPE", TableMdbTableClass.GetColumn("TYPE").GetOledbType, TableMdbTableClass.GetColumn("TYPE").Length, "TYPE");
            Adapter.InsertCommand.Parameters.Add("EXPORT_WHEN", TableMdbTableClass.GetColumn("EXPORT_WHEN").GetOledbType, TableMdbTableClass.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            Adapter.InsertCommand.Parameters.Add("NEXT_EXPORT", TableMdbTableClass.GetColumn("NEXT_EXPORT").GetOledbType, TableMdbTableClass.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            Adapter.InsertCommand.Parameters.Add("LAST_EXPORT", TableMdbTableClass.GetColumn("LAST_EXPORT").GetOledbType, TableMdbTableClass.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            Adapter.InsertCommand.Parameters.Add("LAST_ID", TableMdbTableClass.GetColumn("LAST_ID").GetOledbType, TableMdbTableClass.GetColumn("LAST_ID").Length, "LAST_ID");
            Adapter.InsertCommand.Parameters.Add("SKUPINA", TableMdbTableClass.GetColumn("SKUPINA").GetOledbType, TableMdbTableClass.GetColumn("SKUPINA").Length, "SKUPINA");
            Adapter.InsertCommand.Parameters.Add("UZIVATEL", TableMdbTableClass.GetColumn("UZIVATEL").GetOledbType, TableMdbTableClass.GetColumn("UZIVATEL").Length, "UZIVATEL");
            Adapter.InsertCommand.Parameters.Add("EXPORT_PERSON_CHANGE", TableMdbTableClass.GetColumn("EXPORT_PERSON_CHANGE").GetOledbType, TableMdbTableClass.GetColumn("EXPORT_PERSON_CHANGE").Length, "EXPORT_PERSON_CHANGE");
            Adapter.InsertCommand.Parameters.Add("FORMAT", TableMdbTableClass.GetColumn("FORMAT").GetOledbType, TableMdbTableClass.GetColumn("FORMAT").Length, "FORMAT");
            Adapter.InsertCommand.Parameters.Add("FILEPATH", TableMdbTableClass.GetColumn("FILEPATH").GetOledbType, TableMdbTableClass.GetColumn("FILEPATH").Length, "FILEPATH");
            Adapter.InsertCommand.Parameters.Add("EXPORT_WHICH_EVENTS", TableMdbTableClass.GetColumn("EXPORT_WHICH_EVENTS").GetOledbType, TableMdbTableClass.GetColumn("EXPORT_WHICH_EVENTS").Length, "EXPORT_WHICH_EVENTS");
            // From here on, each parameter comes from MdbParameter.GetOledbParameter for the named
            // column rather than from the inline form. It still takes the next positional slot, so
            // its place in the list must match the SQL.
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_FROM").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_TO").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SUBJECT").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_ATT_VSE").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_ATT_PRIRUSTKY").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_MESSAGESTART").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_DONTSENDBODY").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_DONTSENDIFNOEVENTS").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_ADDRESS").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_PORT").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_SSL").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_USERNAME").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_PASSWORD").GetOledbParameter());

            Adapter.UpdateCommand = new OleDbCommand();
            // Every column except ID is set, and ID is used only in the WHERE clause. The
            // parameter list therefore holds 26 SET values followed by ID.
            Adapter.UpdateCommand.CommandText = "UPDATE MIRModuleExportFileMailProfiles SET NAME = ?, TYPE = ?, EXPORT_WHEN = ?, NEXT_EXPORT = ?, LAST_EXPORT = ?, LAST_ID = ?, SKUPINA = ?, UZIVATEL = ?, EXPORT_PERSON_CHANGE = ?, FORMAT = ?, FILEPATH = ?, EXPORT_WHICH_EVENTS = ?, EMAIL_FROM = ?, EMAIL_TO = ?, EMAIL_SUBJECT = ?, EMAIL_ATT_VSE = ?, EMAIL_ATT_PRIRUSTKY = ?, EMAIL_MESSAGESTART = ?, EMAIL_DONTSENDBODY = ?, EMAIL_DONTSENDIFNOEVENTS = ?, EMAIL_SMTP = ?, EMAIL_SMTP_ADDRESS = ?, EMAIL_SMTP_PORT = ?, EMAIL_SMTP_SSL = ?, EMAIL_SMTP_USERNAME = ?, EMAIL_SMTP_PASSWORD = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            Adapter.UpdateCommand.Parameters.Add("NAME", TableMdbTableClass.GetColumn("NAME").GetOledbType, TableMdbTableClass.GetColumn("NAME").Length, "NAME");
            Adapter.UpdateCommand.Parameters.Add("TYPE", TableMdbTableClass.GetColumn("TYPE").GetOledbType, TableMdbTableClass.GetColumn("TYPE").Length, "TYPE");
            Adapter.UpdateCommand.Parameters.Add("EXPORT_WHEN", TableMdbTableClass.GetColumn("EXPORT_WHEN").GetOledbType, TableMdbTableClass.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            Adapter.UpdateCommand.Parameters.Add("NEXT_EXPORT", TableMdbTableClass.GetColumn("NEXT_EXPORT").GetOledbType, TableMdbTableClass.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            Adapter.UpdateCommand.Parameters.Add("LAST_EXPORT", TableMdbTableClass.GetColumn("LAST_EXPORT").GetOledbType, TableMdbTableClass.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            Adapter.UpdateCommand.Parameters.Add("LAST_ID", TableMdbTableClass.GetColumn("LAST_ID").GetOledbType, TableMdbTableClass.GetColumn("LAST_ID").Length, "LAST_ID");
            Adapter.UpdateCommand.Parameters.Add("SKUPINA", TableMdbTableClass.GetColumn("SKUPINA").GetOledbType, TableMdbTableClass.GetColumn("SKUPINA").Length, "SKUPINA");
            Adapter.UpdateCommand.Parameters.Add("UZIVATEL", TableMdbTableClass.GetColumn("UZIVATEL").GetOledbType, TableMdbTableClass.GetColumn("UZIVATEL").Length, "UZIVATEL");
            Adapter.UpdateCommand.Parameters.Add("EXPORT_PERSON_CHANGE", TableMdbTableClass.GetColumn("EXPORT_PERSON_CHANGE").GetOledbType, TableMdbTableClass.GetColumn("EXPORT_PERSON_CHANGE").Length, "EXPORT_PERSON_CHANGE");
            Adapter.UpdateCommand.Parameters.Add("FORMAT", TableMdbTableClass.GetColumn("FORMAT").GetOledbType, TableMdbTableClass.GetColumn("FORMAT").Length, "FORMAT");
            Adapter.UpdateCommand.Parameters.Add("FILEPATH", TableMdbTableClass.GetColumn("FILEPATH").GetOledbType, TableMdbTableClass.GetColumn("FILEPATH").Length, "FILEPATH");
            Adapter.UpdateCommand.Parameters.Add("EXPORT_WHICH_EVENTS", TableMdbTableClass.GetColumn("EXPORT_WHICH_EVENTS").GetOledbType, TableMdbTableClass.GetColumn("EXPORT_WHICH_EVENTS").Length, "EXPORT_WHICH_EVENTS");
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_FROM").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_TO").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SUBJECT").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_ATT_VSE").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_ATT_PRIRUSTKY").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_MESSAGESTART").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_DONTSENDBODY").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_DONTSENDIFNOEVENTS").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_ADDRESS").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_PORT").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_SSL").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_USERNAME").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(TableMdbTableClass, "EMAIL_SMTP_PASSWORD").GetOledbParameter());
            // Added last to fill the WHERE placeholder; moving it would shift every value by one
            // column.
            Adapter.UpdateCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");

            Adapter.DeleteCommand = new OleDbCommand();
            // Delete removes rows with RemoveAt rather than marking them, so the adapter never
            // sees those rows. This command only runs for rows a caller marks with DataRow.Delete
            // on Table directly.
            Adapter.DeleteCommand.CommandText = "DELETE FROM MIRModuleExportFileMailProfiles WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");

            Table = new DataTable();
            // The table is filled without a primary key, so rows are reached by position, as
            // Delete does.
            Adapter.Fill(Table);
        }

        public int GetMaxID {
            get {
                object result = Table.Compute("MAX(ID)", "");
                // Recomputed on each read from the rows currently in the table, so it includes
                // unsaved additions. An empty table returns 0. For example, with IDs 1, 2 and 3
                // loaded, a new row given GetMaxID + 1 gets 4.
                return (result == null) || (result == DBNull.Value) ? 0 : Convert.ToInt32(result);
            }
        }

        /// <summary>
        /// The index is a position in Table.Rows, not an ID, and an out-of-range index throws
        /// before anything is queued.
        /// </summary>
        public void Delete(int index) {
            // A row added since loading was never saved, so only loaded rows need a DELETE in the
            // database.
            if (Table.Rows[index].RowState != DataRowState.Added) {
                deleted.Add(Convert.ToInt32(Table.Rows[index]["ID"]));
            }
            // RemoveAt drops the row outright instead of marking it, which is why the ID has to be
            // kept in the deleted list.
            Table.Rows.RemoveAt(index);
        }

        public void Update() {
            // The queued deletions are applied first through a separate connection, then the
            // inserts and updates run.
            foreach (int i in deleted) {
                // A row removed with Delete no longer counts in GetMaxID, so its ID can be handed
                // out again. For example, after removing ID 3 from 1, 2 and 3, the next new row
                // gets 3 again; running the DELETE before the insert keeps the two from clashing.
                DatabaseResult result = MdbClient.ExecuteNonQuery(string.Format("DELETE FROM MIRModuleExportFileMailProfiles WHERE ID = {0}", i), Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                if (result.State == DatabaseResult.StateEnum.Error) {
                    // Throws on the first failed DELETE; IDs already processed stay deleted, and
                    // the inserts and updates are not run.
                    throw result.Exception;
                }
            }
            // The list is cleared only after every DELETE succeeds. After a failure it still holds
            // all queued IDs, including those already deleted.
            deleted.Clear();
            // Inserts the rows marked Added and updates those marked Modified. The deleted list is
            // already empty by this point, so if this step throws, the deletions are not repeated.
            Adapter.Update(Table);
        }
    }
}
