/*
 * Keeps an in-memory copy of the MIRModuleExportDatabaseUctySledIdentDPH table and writes pending
 * changes back through an OleDbDataAdapter. Callers can add rows and look them up by ID. The
 * constructor opens the connection and builds positional insert, update and delete commands whose
 * types and lengths come from the table definition. It then loads every row and seeds the ID
 * counter from the largest loaded ID. Add numbers rows locally, so nothing reaches the database
 * until Update is called.
 */
using System.Data.OleDb;
namespace Monitoring.Adapters {
    using System;
    using System.Data;

    internal class MIRModuleExportDatabaseUctySledIdentDPHAdapter {
        /// <summary>
        /// Public so callers can read and edit rows directly; once the constructor finishes, its
        /// primary key is ID.
        /// </summary>
        public DataTable Table = null;
        OleDbDataAdapter Adapter = null;
        OleDbConnection Connection = null;
        /// <summary>
        /// Largest ID handed out so far; Add pre-increments it, so it must start at the loaded
        /// maximum.
        /// </summary>
        int LastID = 0;

        public MIRModuleExportDatabaseUctySledIdentDPHAdapter() {
            MdbObjectType.MdbTableClass TableMdbTableClass = Monitoring.Databases.Config.TablesDefinition.MIRModuleExportDatabaseUctySledIdentDPH;
            Connection = OledbConnectionClass.Connect(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            Adapter = new OleDbDataAdapter("SELECT ID, PROFILE_ID, IDENTIFIKATOR, LASTID FROM MIRModuleExportDatabaseUctySledIdentDPH", Connection);
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandText = "INSERT INTO MIRModuleExportDatabaseUctySledIdentDPH (ID, PROFILE_ID, IDENTIFIKATOR, LASTID) VALUES(?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            Adapter.InsertCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("PROFILE_ID", TableMdbTableClass.GetColumn("PROFILE_ID").GetOledbType, TableMdbTableClass.GetColumn("PROFILE_ID").Length, "PROFILE_ID");
            Adapter.InsertCommand.Parameters.Add("IDENTIFIKATOR", TableMdbTableClass.GetColumn("IDENTIFIKATOR").GetOledbType, TableMdbTableClass.GetColumn("IDENTIFIKATOR").Length, "IDENTIFIKATOR");
            Adapter.InsertCommand.Parameters.Add("LASTID", TableMdbTableClass.GetColumn("LASTID").GetOledbType, TableMdbTableClass.GetColumn("LASTID").Length, "LASTID");
            Adapter.UpdateCommand = new OleDbCommand();
            // Only LASTID is written for a changed row, so edits to PROFILE_ID or IDENTIFIKATOR in
            // an existing row are not sent.
            Adapter.UpdateCommand.CommandText = "UPDATE MIRModuleExportDatabaseUctySledIdentDPH SET LASTID = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            // OleDb binds parameters by position, so LASTID must be added before ID to match the
            // placeholders.
            Adapter.UpdateCommand.Parameters.Add("LASTID", TableMdbTableClass.GetColumn("LASTID").GetOledbType, TableMdbTableClass.GetColumn("LASTID").Length, "LASTID");
            Adapter.UpdateCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");
            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandText = "DELETE FROM MIRModuleExportDatabaseUctySledIdentDPH WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", TableMdbTableClass.GetColumn("ID").GetOledbType, TableMdbTableClass.GetColumn("ID").Length, "ID");
            Table = new DataTable();
            Adapter.Fill(Table);
            // Set after Fill so that Find can look rows up by ID.
            Table.PrimaryKey = new DataColumn[] { Table.Columns["ID"] };
            LastID = ComputeLastUserEventID();
        }

        public void Add(int ProfileID, string Identifikator, int LastIDValue) {
            var NewRow = Table.NewRow();
            // With a loaded maximum of 7, the first new row gets 8 and the next gets 9.
            NewRow["ID"] = ++LastID;
            NewRow["PROFILE_ID"] = ProfileID;
            NewRow["IDENTIFIKATOR"] = Identifikator;
            NewRow["LASTID"] = LastIDValue;
            Table.Rows.Add(NewRow);
        }

        public DataRow Find(int ID) {
            // Returns null when no row has that ID.
            return Table.Rows.Find(ID);
        }

        public void Update() {
            Adapter.Update(Table);
        }

        public int ComputeLastUserEventID() {
            // Covers every current row, including rows added since loading. An empty table yields
            // DBNull, which maps to 0, so the first ID is 1. The cast assumes ID holds an Int32.
            object o = Table.Compute("MAX(ID)", "");
            if (o == null || o == DBNull.Value)
                return 0;
            else
                return (int)o;
        }
    }
}
