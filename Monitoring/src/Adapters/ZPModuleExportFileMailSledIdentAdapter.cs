/*
 * Loads the table that links a profile ID to an IDENTIFIKATOR value and a LASTID, and writes edits
 * back to it. The constructor fills Table, makes ID its primary key for Find, and seeds an
 * in-memory ID counter from the highest loaded ID. Add takes new IDs from that counter, and Update
 * sends inserts, LASTID changes and deletes through the adapter.
 */
using MdbDatabase.Manager;
using MdbObjectType;
using System;
using System.Data;
using System.Data.OleDb;

namespace Monitoring.Adapters
{
    class ZPModuleExportFileMailSledIdentAdapter
    {
        public DataTable Table = null;
        OleDbDataAdapter Adapter = null;
        OleDbConnection Connection = null;
        /// <summary>
        /// Highest ID handed out so far, set once from the loaded rows and raised by each Add, so
        /// IDs that other code stores after construction are not seen.
        /// </summary>
        int LastID = 0;

        public ZPModuleExportFileMailSledIdentAdapter()
        {
            MdbTableClass tableClass = Monitoring.Databases.Config.TablesDefinition.ZPModuleExportFileMailSledIdent;
            this.Connection = OledbConnectionClass.Connect(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            this.Adapter = new OleDbDataAdapter("SELECT ID, PROFILE_ID, IDENTIFIKATOR, LASTID FROM ZPModuleExportFileMailSledIdent", this.Connection);

            this.Adapter.InsertCommand = new OleDbCommand();
            this.Adapter.InsertCommand.CommandText = "INSERT INTO ZPModuleExportFileMailSledIdent (ID, PROFILE_ID, IDENTIFIKATOR, LASTID) VALUES(?, ?, ?, ?)";
            this.Adapter.InsertCommand.Connection = this.Connection;
            this.Adapter.InsertCommand.Parameters.Add("ID", tableClass.GetColumn("ID").GetOledbType, tableClass.GetColumn("ID").Length, "ID");
            this.Adapter.InsertCommand.Parameters.Add("PROFILE_ID", tableClass.GetColumn("PROFILE_ID").GetOledbType, tableClass.GetColumn("PROFILE_ID").Length, "PROFILE_ID");
            this.Adapter.InsertCommand.Parameters.Add("IDENTIFIKATOR", tableClass.GetColumn("IDENTIFIKATOR").GetOledbType, tableClass.GetColumn("IDENTIFIKATOR").Length, "IDENTIFIKATOR");
            this.Adapter.InsertCommand.Parameters.Add("LASTID", tableClass.GetColumn("LASTID").GetOledbType, tableClass.GetColumn("LASTID").Length, "LASTID");

            this.Adapter.UpdateCommand = new OleDbCommand();
            // Only LASTID is written for Modified rows; edits to PROFILE_ID or IDENTIFIKATOR on
            // stored rows stay in Table only.
            this.Adapter.UpdateCommand.CommandText = "UPDATE ZPModuleExportFileMailSledIdent SET LASTID = ? WHERE ID = ?";
            this.Adapter.UpdateCommand.Connection = this.Connection;
            this.Adapter.UpdateCommand.Parameters.Add("LASTID", tableClass.GetColumn("LASTID").GetOledbType, tableClass.GetColumn("LASTID").Length, "LASTID");
            this.Adapter.UpdateCommand.Parameters.Add("ID", tableClass.GetColumn("ID").GetOledbType, tableClass.GetColumn("ID").Length, "ID");

            this.Adapter.DeleteCommand = new OleDbCommand();
            this.Adapter.DeleteCommand.CommandText = "DELETE FROM ZPModuleExportFileMailSledIdent WHERE ID = ?";
            this.Adapter.DeleteCommand.Connection = this.Connection;
            this.Adapter.DeleteCommand.Parameters.Add("ID", tableClass.GetColumn("ID").GetOledbType, tableClass.GetColumn("ID").Length, "ID");
            
            Table = new DataTable();
            Adapter.Fill(Table);
            // Set after Fill so Find can look rows up by ID; from then on, adding a row with a
            // duplicate ID throws a ConstraintException.
            Table.PrimaryKey = new DataColumn[] { Table.Columns["ID"] };

            LastID = ComputeLastUserEventID();
        }

        public void Add(int ProfileID, string Identifikator, int LastIDValue)
        {
           DataRow newrow = Table.NewRow();
            // Pre-increment: with a highest loaded ID of 5 the first Add stores 6 and the next
            // stores 7, and on an empty table the first ID is 1.
            newrow["ID"] = ++LastID;
            newrow["PROFILE_ID"] = ProfileID;
            newrow["IDENTIFIKATOR"] = Identifikator;
            newrow["LASTID"] = LastIDValue;
            Table.Rows.Add(newrow);
        }

        public DataRow Find(int ID)
        {
            // Returns null when no row has this ID.
            return Table.Rows.Find(ID);
        }

        public void Update()
        {
            Adapter.Update(Table);
        }

        public int ComputeLastUserEventID()
        {   
            object maxid = Table.Compute("MAX(ID)", "");
            // MAX over an empty table gives DBNull, so the result is 0.
            return ((maxid != null) && !(maxid == DBNull.Value)) ? (int)maxid : 0;
        }
    }
}
