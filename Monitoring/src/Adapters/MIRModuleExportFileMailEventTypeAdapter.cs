/*
 * Holds the event types chosen for export profiles in memory and saves additions and deletions
 * back to MIRModuleExportFileMailEventTypes. The constructor builds positional insert and delete
 * commands from the table definition, loads every row and remembers the largest ID. Add numbers
 * new rows from that counter. Reads and removals filter rows by profile ID in memory, and Update
 * pushes the pending inserts and deletes.
 */
using System.Data.OleDb;
namespace Monitoring.Adapters {
    using System;
    using System.Collections.Generic;
    using System.Data;

    internal class MIRModuleExportFileMailEventTypeAdapter {
        public DataTable Table = null;
        OleDbDataAdapter Adapter = null;
        OleDbConnection Connection = null;
        /// <summary>
        /// Largest ID used so far; Add raises it before assigning, so IDs keep growing even after
        /// rows are removed.
        /// </summary>
        int maxID = 0;

        public MIRModuleExportFileMailEventTypeAdapter() {
            MdbObjectType.MdbTableClass TableMdbTableClass = Monitoring.Databases.Config.TablesDefinition.MIRModuleExportFileMailEventTypes;

            Connection = OledbConnectionClass.Connect(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            Adapter = new OleDbDataAdapter("SELECT ID, PROFILE_ID, TYPE, TYPE_TEXT FROM MIRModuleExportFileMailEventTypes", Connection);

            // Only insert and delete commands exist, so rows should be added or deleted but never
            // edited in place before Update.
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandText = "INSERT INTO MIRModuleExportFileMailEventTypes (ID, PROFILE_ID, TYPE, TYPE_TEXT) VALUES(?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            Adapter.InsertCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("PROFILE_ID", TableMdbTableClass.GetColumn("PROFILE_ID").GetOledbType, TableMdbTableClass.GetColumn("PROFILE_ID").Length, "PROFILE_ID");
            Adapter.InsertCommand.Parameters.Add("TYPE", TableMdbTableClass.GetColumn("TYPE").GetOledbType, TableMdbTableClass.GetColumn("TYPE").Length, "TYPE");
            Adapter.InsertCommand.Parameters.Add("TYPE_TEXT", TableMdbTableClass.GetColumn("TYPE_TEXT").GetOledbType, TableMdbTableClass.GetColumn("TYPE_TEXT").Length, "TYPE_TEXT");

            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandText = "DELETE FROM MIRModuleExportFileMailEventTypes WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");

            Table = new DataTable();
            Adapter.Fill(Table);
            object result = Table.Compute("MAX(ID)", "");
            // An empty table gives DBNull and a starting value of 0. The cast assumes ID is stored
            // as an Int32.
            maxID = (result == null) || (result == DBNull.Value) ? 0 : (int)result;
            // The primary key is column 0, which is ID by the SELECT order.
            Table.PrimaryKey = new DataColumn[] { Table.Columns[0] };
        }

        public List<EventType> GetEventTypes(int profileID) {
            List<EventType> result = new List<EventType>();
            // Results are sorted by display text, not by type number. Rows removed but not yet
            // saved are skipped.
            DataRow[] Rows = Table.Select(string.Format("PROFILE_ID={0}", profileID), "TYPE_TEXT ASC");
            foreach (DataRow Row in Rows) {
                // Convert.ToInt32 accepts any numeric column type but throws on DBNull, so rows
                // with empty ID, PROFILE_ID or TYPE fail here.
                result.Add(new EventType(Convert.ToInt32(Row["ID"]), Convert.ToInt32(Row["PROFILE_ID"]),
                    Convert.ToInt32(Row["TYPE"]), Row["TYPE_TEXT"].ToString()));
            }
            return result;
        }

        public void RemoveAllEventTypes(int profileID) {
            DataRow[] Rows = Table.Select(string.Format("PROFILE_ID={0}", profileID), "TYPE ASC");
            foreach (DataRow Row in Rows) {
                // Rows added since loading vanish immediately, while loaded rows wait for Update
                // to delete them.
                Row.Delete();
            }
        }

        public void Add(int profileID, int type, string typeText) {
            DataRow NewRow = Table.NewRow();
            // With a loaded maximum of 4, the next row gets ID 5.
            maxID++;

            NewRow["ID"] = maxID;
            NewRow["PROFILE_ID"] = profileID;
            NewRow["TYPE"] = type;
            NewRow["TYPE_TEXT"] = typeText;
            Table.Rows.Add(NewRow);
        }

        public void RemoveEventType(int profileID, int type) {
            // TYPE is numeric, so no quoting is needed. Every row with that profile and type is
            // removed, including duplicates.
            DataRow[] Rows = Table.Select(string.Format("PROFILE_ID={0} AND TYPE={1}", profileID, type), "TYPE ASC");
            foreach (DataRow Row in Rows) {
                Row.Delete();
            }
        }

        public void Update() {
            // Writes the pending inserts and deletes; unchanged rows send nothing.
            Adapter.Update(Table);
        }
    }
}
