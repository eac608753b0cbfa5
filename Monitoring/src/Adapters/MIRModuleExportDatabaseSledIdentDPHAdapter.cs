/*
 * Keeps an in-memory copy of the MIRModuleExportDatabaseSledIdentDPH table, read over OLE DB, and
 * lets callers add rows, look them up by ID and write changes back. The constructor opens the
 * connection and builds parameterized insert, update and delete commands sized from the table
 * definition. It then fills the DataTable, makes ID the primary key and seeds the ID counter from
 * the largest loaded ID. New rows stay in memory until Update is called.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace Monitoring.Adapters {
    internal class MIRModuleExportDatabaseSledIdentDPHAdapter {
        public DataTable Table = null;

        private OleDbDataAdapter Adapter = null;
        private OleDbConnection Connection = null;

        /// <summary>
        /// Highest ID handed out so far; Add pre-increments it, so if the largest loaded ID is 7
        /// the next new row gets 8.
        /// </summary>
        private int LastID = 0;

        public MIRModuleExportDatabaseSledIdentDPHAdapter() {
            var MdbDefinition = Databases.Config.TablesDefinition.MIRModuleExportDatabaseSledIdentDPH;
            this.Connection = OledbConnectionClass.Connect(Databases.Config.Config.Path, Databases.Config.Config.Password);

            this.Adapter = new OleDbDataAdapter("SELECT ID, PROFILE_ID, IDENTIFIKATOR, LASTID FROM MIRModuleExportDatabaseSledIdentDPH", this.Connection);

            // insert
            this.Adapter.InsertCommand = new OleDbCommand();
            this.Adapter.InsertCommand.CommandText = "INSERT INTO MIRModuleExportDatabaseSledIdentDPH (ID, PROFILE_ID, IDENTIFIKATOR, LASTID) VALUES(?, ?, ?, ?)";
            this.Adapter.InsertCommand.Connection = this.Connection;
            this.Adapter.InsertCommand.Parameters.Add("ID", MdbDefinition.GetColumn("ID").GetOledbType, MdbDefinition.GetColumn("ID").Length, "ID");
            this.Adapter.InsertCommand.Parameters.Add("PROFILE_ID", MdbDefinition.GetColumn("PROFILE_ID").GetOledbType, MdbDefinition.GetColumn("PROFILE_ID").Length, "PROFILE_ID");
            this.Adapter.InsertCommand.Parameters.Add("IDENTIFIKATOR", MdbDefinition.GetColumn("IDENTIFIKATOR").GetOledbType, MdbDefinition.GetColumn("IDENTIFIKATOR").Length, "IDENTIFIKATOR");
            this.Adapter.InsertCommand.Parameters.Add("LASTID", MdbDefinition.GetColumn("LASTID").GetOledbType, MdbDefinition.GetColumn("LASTID").Length, "LASTID");

            // update        
            this.Adapter.UpdateCommand = new OleDbCommand();
            this.Adapter.UpdateCommand.CommandText = "UPDATE MIRModuleExportDatabaseSledIdentDPH SET LASTID = ? WHERE ID = ?";
            this.Adapter.UpdateCommand.Connection = this.Connection;
            // OLE DB parameters bind by position, so LASTID must be added before ID to match the
            // placeholder order in the SET and WHERE clauses.
            this.Adapter.UpdateCommand.Parameters.Add("LASTID", MdbDefinition.GetColumn("LASTID").GetOledbType, MdbDefinition.GetColumn("LASTID").Length, "LASTID");
            this.Adapter.UpdateCommand.Parameters.Add("ID", MdbDefinition.GetColumn("ID").GetOledbType, MdbDefinition.GetColumn("ID").Length, "ID");

            // delete
            this.Adapter.DeleteCommand = new OleDbCommand();
            this.Adapter.DeleteCommand.CommandText = "DELETE FROM MIRModuleExportDatabaseSledIdentDPH WHERE ID = ?";
            this.Adapter.DeleteCommand.Connection = this.Connection;
            this.Adapter.DeleteCommand.Parameters.Add("ID", MdbDefinition.GetColumn("ID").GetOledbType, MdbDefinition.GetColumn("ID").Length, "ID");

            this.Table = new DataTable();
            this.Adapter.Fill(this.Table);
            // Rows.Find in Find needs this primary key; without it Find throws instead of
            // searching.
            this.Table.PrimaryKey = new DataColumn[] { this.Table.Columns["ID"] };

            // Must run after Fill so MAX(ID) sees the loaded rows.
            this.LastID = ComputeLastUserEventID();
        }

        public void Add(int ProfileID, string Identifikator, int LastIDValue) {
            DataRow row = this.Table.NewRow();
            row["ID"] = ++this.LastID;
            row["PROFILE_ID"] = ProfileID;
            row["IDENTIFIKATOR"] = Identifikator;
            row["LASTID"] = LastIDValue;

            // The row is only marked as Added here; the database sees it when Update runs.
            this.Table.Rows.Add(row);
        }

        /// <summary>
        /// Vraci zaznam podle jeho ID
        /// </summary>
        public DataRow Find(int ID) {
            // Returns null when no row has this ID.
            return this.Table.Rows.Find(ID);
        }

        /// <summary>
        /// Aktualizace dat v DB
        /// </summary>
        public void Update() {
            // Sends every added, changed and deleted row through the insert, update and delete
            // commands built in the constructor.
            this.Adapter.Update(this.Table);
        }

        /// <summary>
        /// Vraci posledni pouzite ID
        /// </summary>
        public Int32 ComputeLastUserEventID() {
            // On an empty table MAX yields DBNull, so 0 is returned and the first added row gets
            // ID 1.
            object value = Table.Compute("MAX(ID)", "");
            if (value != null && value != DBNull.Value) {
                return (Int32)value;
            } else {
                return 0;
            }
        }
    }
}
