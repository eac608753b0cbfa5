using System.Data.OleDb;
namespace Monitoring.Adapters {

    internal class MIRModuleExportFileMailSledIdentAdapter {
        public System.Data.DataTable Table = null;
        private OleDbDataAdapter Adapter = null;

        private OleDbConnection Connection = null;       

        private int LastID = 0; //for empty inserting rows from other adapters to generate primary key

        /// <summary>
        /// Create DataBase connection, setup and fill data
        /// </summary>
        public MIRModuleExportFileMailSledIdentAdapter()
        {

            MdbObjectType.MdbTableClass table = Monitoring.Databases.Config.TablesDefinition.MIRModuleExportFileMailSledIdent;
            Connection = OledbConnectionClass.Connect(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            Adapter = new OleDbDataAdapter(@"SELECT ID, PROFILE_ID, IDENTIFIKATOR, LASTID FROM MIRModuleExportFileMailSledIdent", Connection);
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandText = @"INSERT INTO MIRModuleExportFileMailSledIdent (ID, PROFILE_ID, IDENTIFIKATOR, LASTID) VALUES(?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            Adapter.InsertCommand.Parameters.Add("ID", table.GetColumn("ID").GetOledbType, table.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("PROFILE_ID", table.GetColumn("PROFILE_ID").GetOledbType, table.GetColumn("PROFILE_ID").Length, "PROFILE_ID");
            Adapter.InsertCommand.Parameters.Add("IDENTIFIKATOR", table.GetColumn("IDENTIFIKATOR").GetOledbType, table.GetColumn("IDENTIFIKATOR").Length, "IDENTIFIKATOR");
            Adapter.InsertCommand.Parameters.Add("LASTID", table.GetColumn("LASTID").GetOledbType, table.GetColumn("LASTID").Length, "LASTID");
            
            
            Adapter.UpdateCommand = new OleDbCommand();
            Adapter.UpdateCommand.CommandText = @"UPDATE MIRModuleExportFileMailSledIdent SET LASTID = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            Adapter.UpdateCommand.Parameters.Add("LASTID", table.GetColumn("LASTID").GetOledbType, table.GetColumn("LASTID").Length, "LASTID");
            Adapter.UpdateCommand.Parameters.Add("ID", table.GetColumn("ID").GetOledbType, table.GetColumn("ID").Length, "ID");
            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandText = @"DELETE FROM MIRModuleExportFileMailSledIdent WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", table.GetColumn("ID").GetOledbType, table.GetColumn("ID").Length, "ID");

            Table = new System.Data.DataTable();
            Adapter.Fill(Table);
            Table.PrimaryKey = new System.Data.DataColumn[] { Table.Columns["ID"] };
            LastID = ComputeLastUserEventID();

        }

        /// <summary>
        /// Add new row
        /// </summary>
        /// <param name="ProfileID"></param>
        /// <param name="Identifikator"></param>
        /// <param name="LastIDValue"></param>
        public void Add(int ProfileID, string Identifikator, int LastIDValue) // na vyzadani
        { 
            System.Data.DataRow newRow = Table.NewRow();
            newRow["ID"] = ++LastID;
            newRow["PROFILE_ID"] = ProfileID;
            newRow["IDENTIFIKATOR"] = Identifikator;
            newRow["LASTID"] = LastIDValue;
            Table.Rows.Add(newRow);
        }

        /// <summary>
        /// Find row with identifikator ID
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public System.Data.DataRow Find(int ID)
        {
            return Table.Rows.Find(ID);
        }

        /// <summary>
        /// Update table
        /// </summary>
        public void Update()
        {
            Adapter.Update(Table);   
        }

        //jednou se spocita max ID z datove tabulky pro dalsi prazdne vkladani 
        public int ComputeLastUserEventID()
        {
            object tmp = Table.Compute("MAX(ID)", "");
            if (tmp != null && tmp != System.DBNull.Value)
                return (int)tmp;
            else
                return 0;
        }
    }
} 
