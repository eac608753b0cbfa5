using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
namespace Monitoring.Adapters {

    internal class MIRModuleExportFileMailProfilesDPHAdapter {
        public System.Data.DataTable Table = null;
        private OleDbDataAdapter Adapter = null;

        private OleDbConnection Connection = null;        

        private List<int> deleted = new List<int>();  //identifikatory vsech smazanych radek pro pozdejsi delete z DB

        /// <summary>
        /// Create DataBase connection, setup and fill data
        /// </summary>
        public MIRModuleExportFileMailProfilesDPHAdapter()
        {

            MdbObjectType.MdbTableClass table = Monitoring.Databases.Config.TablesDefinition.MIRModuleExportFileMailProfilesDPH;
            Connection = OledbConnectionClass.Connect(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            Adapter = new OleDbDataAdapter(@"SELECT ID, NAME, TYPE, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, FORMAT, FILEPATH, EXPORT_WHICH_EVENTS, EMAIL_FROM, EMAIL_TO, EMAIL_SUBJECT, EMAIL_ATT_VSE, EMAIL_ATT_PRIRUSTKY, EMAIL_MESSAGESTART, EMAIL_DONTSENDBODY, EMAIL_DONTSENDIFNOEVENTS, EMAIL_SMTP, EMAIL_SMTP_ADDRESS, EMAIL_SMTP_PORT, EMAIL_SMTP_SSL, EMAIL_SMTP_USERNAME, EMAIL_SMTP_PASSWORD FROM MIRModuleExportFileMailProfilesDPH", Connection);
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandText = @"INSERT INTO MIRModuleExportFileMailProfilesDPH (ID, NAME, TYPE, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, FORMAT, FILEPATH, EXPORT_WHICH_EVENTS, EMAIL_FROM, EMAIL_TO, EMAIL_SUBJECT, EMAIL_ATT_VSE, EMAIL_ATT_PRIRUSTKY, EMAIL_MESSAGESTART, EMAIL_DONTSENDBODY, EMAIL_DONTSENDIFNOEVENTS, EMAIL_SMTP, EMAIL_SMTP_ADDRESS, EMAIL_SMTP_PORT, EMAIL_SMTP_SSL, EMAIL_SMTP_USERNAME, EMAIL_SMTP_PASSWORD) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            Adapter.InsertCommand.Parameters.Add("ID", table.GetColumn("ID").GetOledbType, table.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("NAME", table.GetColumn("NAME").GetOledbType, table.GetColumn("NAME").Length, "NAME");
            Adapter.InsertCommand.Parameters.Add("TYPE", table.GetColumn("TYPE").GetOledbType, table.GetColumn("TYPE").Length, "TYPE");
            Adapter.InsertCommand.Parameters.Add("EXPORT_WHEN", table.GetColumn("EXPORT_WHEN").GetOledbType, table.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            Adapter.InsertCommand.Parameters.Add("NEXT_EXPORT", table.GetColumn("NEXT_EXPORT").GetOledbType, table.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            Adapter.InsertCommand.Parameters.Add("LAST_EXPORT", table.GetColumn("LAST_EXPORT").GetOledbType, table.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            Adapter.InsertCommand.Parameters.Add("LAST_ID", table.GetColumn("LAST_ID").GetOledbType, table.GetColumn("LAST_ID").Length, "LAST_ID");
            Adapter.InsertCommand.Parameters.Add("SKUPINA", table.GetColumn("SKUPINA").GetOledbType, table.GetColumn("SKUPINA").Length, "SKUPINA");
            Adapter.InsertCommand.Parameters.Add("UZIVATEL", table.GetColumn("UZIVATEL").GetOledbType, table.GetColumn("UZIVATEL").Length, "UZIVATEL");
            Adapter.InsertCommand.Parameters.Add("FORMAT", table.GetColumn("FORMAT").GetOledbType, table.GetColumn("FORMAT").Length, "FORMAT");
            Adapter.InsertCommand.Parameters.Add("FILEPATH", table.GetColumn("FILEPATH").GetOledbType, table.GetColumn("FILEPATH").Length, "FILEPATH");
            Adapter.InsertCommand.Parameters.Add("EXPORT_WHICH_EVENTS", table.GetColumn("EXPORT_WHICH_EVENTS").GetOledbType, table.GetColumn("EXPORT_WHICH_EVENTS").Length, "EXPORT_WHICH_EVENTS");
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_FROM").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_TO").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SUBJECT").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_ATT_VSE").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_ATT_PRIRUSTKY").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_MESSAGESTART").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_DONTSENDBODY").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_DONTSENDIFNOEVENTS").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_ADDRESS").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_PORT").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_SSL").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_USERNAME").GetOledbParameter());
            Adapter.InsertCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_PASSWORD").GetOledbParameter());

            
            Adapter.UpdateCommand = new OleDbCommand();
            Adapter.UpdateCommand.CommandText = @"UPDATE MIRModuleExportFileMailProfilesDPH SET NAME = ?, TYPE = ?, EXPORT_WHEN = ?, NEXT_EXPORT = ?, LAST_EXPORT = ?, LAST_ID = ?, SKUPINA = ?, UZIVATEL = ?, FORMAT = ?, FILEPATH = ?, EXPORT_WHICH_EVENTS = ?, EMAIL_FROM = ?, EMAIL_TO = ?, EMAIL_SUBJECT = ?, EMAIL_ATT_VSE = ?, EMAIL_ATT_PRIRUSTKY = ?, EMAIL_MESSAGESTART = ?, EMAIL_DONTSENDBODY = ?, EMAIL_DONTSENDIFNOEVENTS = ?, EMAIL_SMTP = ?, EMAIL_SMTP_ADDRESS = ?, EMAIL_SMTP_PORT = ?, EMAIL_SMTP_SSL = ?, EMAIL_SMTP_USERNAME = ?, EMAIL_SMTP_PASSWORD = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            Adapter.UpdateCommand.Parameters.Add("NAME", table.GetColumn("NAME").GetOledbType, table.GetColumn("NAME").Length, "NAME");
            Adapter.UpdateCommand.Parameters.Add("TYPE", table.GetColumn("TYPE").GetOledbType, table.GetColumn("TYPE").Length, "TYPE");
            Adapter.UpdateCommand.Parameters.Add("EXPORT_WHEN", table.GetColumn("EXPORT_WHEN").GetOledbType, table.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            Adapter.UpdateCommand.Parameters.Add("NEXT_EXPORT", table.GetColumn("NEXT_EXPORT").GetOledbType, table.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            Adapter.UpdateCommand.Parameters.Add("LAST_EXPORT", table.GetColumn("LAST_EXPORT").GetOledbType, table.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            Adapter.UpdateCommand.Parameters.Add("LAST_ID", table.GetColumn("LAST_ID").GetOledbType, table.GetColumn("LAST_ID").Length, "LAST_ID");
            Adapter.UpdateCommand.Parameters.Add("SKUPINA", table.GetColumn("SKUPINA").GetOledbType, table.GetColumn("SKUPINA").Length, "SKUPINA");
            Adapter.UpdateCommand.Parameters.Add("UZIVATEL", table.GetColumn("UZIVATEL").GetOledbType, table.GetColumn("UZIVATEL").Length, "UZIVATEL");
            Adapter.UpdateCommand.Parameters.Add("FORMAT", table.GetColumn("FORMAT").GetOledbType, table.GetColumn("FORMAT").Length, "FORMAT");
            Adapter.UpdateCommand.Parameters.Add("FILEPATH", table.GetColumn("FILEPATH").GetOledbType, table.GetColumn("FILEPATH").Length, "FILEPATH");
            Adapter.UpdateCommand.Parameters.Add("EXPORT_WHICH_EVENTS", table.GetColumn("EXPORT_WHICH_EVENTS").GetOledbType, table.GetColumn("EXPORT_WHICH_EVENTS").Length, "EXPORT_WHICH_EVENTS");
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_FROM").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_TO").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SUBJECT").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_ATT_VSE").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_ATT_PRIRUSTKY").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_MESSAGESTART").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_DONTSENDBODY").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_DONTSENDIFNOEVENTS").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_ADDRESS").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_PORT").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_SSL").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_USERNAME").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add(new MdbDatabase.Manager.MdbParameter(table, "EMAIL_SMTP_PASSWORD").GetOledbParameter());
            Adapter.UpdateCommand.Parameters.Add("ID", table.GetColumn("ID").GetOledbType, table.GetColumn("ID").Length, "ID");
            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandText = @"DELETE FROM MIRModuleExportFileMailProfilesDPH WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", table.GetColumn("ID").GetOledbType, table.GetColumn("ID").Length, "ID");

            Table = new System.Data.DataTable();
            Adapter.Fill(Table);
            
        }

        /// <summary>
        /// Get last identificator number in opened table
        /// </summary>
        public int GetMaxID
        {
            get
            {
                object tmp = Table.Compute("MAX(ID)", "");
                if (tmp != null && tmp != DBNull.Value)
                    return Convert.ToInt32(tmp);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Remove row from table, memorize identificator for future delete from DB 
        /// </summary>
        public void Delete(int index)
        {
            if (Table.Rows[index].RowState != DataRowState.Added) // pokud je prvek pouze pridany, tak nemazeme z databaze, protoze to stejne nestihne
                deleted.Add(Convert.ToInt32(Table.Rows[index]["ID"]));
            Table.Rows.RemoveAt(index);
        }

        /// <summary>
        /// Delete memorized rows from DB using MDB Client, then update table through adapter
        /// </summary>
        public void Update()
        {
            //mazani z DB
            foreach (int id in deleted) //radky odebrane z tabulky adapter nesmaze, proto se delete statement provede takto
            {
                DatabaseResult result = MdbClient.ExecuteNonQuery($"DELETE FROM MIRModuleExportFileMailProfilesDPH WHERE ID = {id}", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                if (result.State == DatabaseResult.StateEnum.ERROR)
                    throw result.Exception;
            }
            deleted.Clear();

            Adapter.Update(Table);
        }
    }
} 
