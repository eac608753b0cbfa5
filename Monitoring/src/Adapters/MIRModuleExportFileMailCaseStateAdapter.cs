/*
 * Holds the case states of export profiles in memory, one row per profile and state, and saves
 * additions and deletions back to MIRModuleExportFileMailCaseStates. The constructor builds
 * positional insert and delete commands from the table definition, loads all rows and records the
 * largest ID. Add then numbers new rows from that counter. Lookups and removals filter by profile
 * ID in memory, and only Update sends the changes.
 */
using System.Data.OleDb;
namespace Monitoring.Adapters {
    using System;
    using System.Collections.Generic;
    using System.Data;

    internal class MIRModuleExportFileMailCaseStateAdapter {
        public DataTable Table = null;
        OleDbDataAdapter Adapter = null;
        OleDbConnection Connection = null;
        /// <summary>
        /// Largest ID assigned so far; it is taken from the loaded rows and raised by each Add.
        /// </summary>
        int maxID = 0;

        public MIRModuleExportFileMailCaseStateAdapter() {
            MdbObjectType.MdbTableClass TableMdbTableClass = Monitoring.Databases.Config.TablesDefinition.MIRModuleExportFileMailCaseStates;

            Connection = OledbConnectionClass.Connect(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            Adapter = new OleDbDataAdapter("SELECT ID, PROFILE_ID, STATE, STATE_TEXT FROM MIRModuleExportFileMailCaseStates", Connection);

            // No update command is set, so rows are meant only to be added or deleted; Update
            // needs an update command for any row edited in place.
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandText = "INSERT INTO MIRModuleExportFileMailCaseStates (ID, PROFILE_ID, STATE, STATE_TEXT) VALUES(?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            Adapter.InsertCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("PROFILE_ID", TableMdbTableClass.GetColumn("PROFILE_ID").GetOledbType, TableMdbTableClass.GetColumn("PROFILE_ID").Length, "PROFILE_ID");
            Adapter.InsertCommand.Parameters.Add("STATE", TableMdbTableClass.GetColumn("STATE").GetOledbType, TableMdbTableClass.GetColumn("STATE").Length, "STATE");
            Adapter.InsertCommand.Parameters.Add("STATE_TEXT", TableMdbTableClass.GetColumn("STATE_TEXT").GetOledbType, TableMdbTableClass.GetColumn("STATE_TEXT").Length, "STATE_TEXT");

            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandText = "DELETE FROM MIRModuleExportFileMailCaseStates WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");

            Table = new DataTable();
            Adapter.Fill(Table);
            object result = Table.Compute("MAX(ID)", "");
            // An empty table gives DBNull, so maxID starts at 0 and the first added row gets ID 1.
            // The cast assumes ID is an Int32.
            maxID = (result == null) || (result == DBNull.Value) ? 0 : (int)result;
            // Column 0 is ID because of the column order in the SELECT.
            Table.PrimaryKey = new DataColumn[] { Table.Columns[0] };
        }

        public List<CaseState> GetEventTypes(int profileID) {
            List<CaseState> result = new List<CaseState>();
            // Select sees only current rows, so rows removed but not yet saved are left out.
            DataRow[] Rows = Table.Select(string.Format("PROFILE_ID={0}", profileID), "STATE ASC");
            foreach (DataRow Row in Rows) {
                result.Add(new CaseState(Row["STATE"].ToString(), Row["STATE_TEXT"].ToString()));
            }
            return result;
        }

        public void RemoveAllEventTypes(int profileID) {
            DataRow[] Rows = Table.Select(string.Format("PROFILE_ID={0}", profileID), "STATE ASC");
            foreach (DataRow Row in Rows) {
                // A row added since loading is dropped at once. A loaded row is only marked, and
                // Update later issues its DELETE.
                Row.Delete();
            }
        }

        public void Add(int profileID, string STATE, string STATE_TEXT) {
            DataRow NewRow = Table.NewRow();
            // With a loaded maximum of 12, the next two rows get 13 and 14.
            maxID++;
            NewRow["ID"] = maxID;
            NewRow["PROFILE_ID"] = profileID;
            NewRow["STATE"] = STATE;
            NewRow["STATE_TEXT"] = STATE_TEXT;
            Table.Rows.Add(NewRow);
        }

        public void RemoveEventType(int profileID, string STATE) {
            // Quotes are doubled so the value stays one string literal in the filter: it's becomes
            // 'it''s'. A null STATE formats as an empty string, so the filter then matches
            // STATE=''.
            string escapedState = STATE == null ? null : STATE.Replace("'", "''");
            DataRow[] Rows = Table.Select(string.Format("PROFILE_ID={0} AND STATE='{1}'", profileID, escapedState), "STATE ASC");
            foreach (DataRow Row in Rows) {
                Row.Delete();
            }
        }

        public void Update() {
            // Sends an INSERT for each added row and a DELETE for each marked row.
            Adapter.Update(Table);
        }
    }
}
