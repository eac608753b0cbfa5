/*
 * Holds the ZPModuleImportFileProfiles table in a DataTable and writes it back with an
 * OleDbDataAdapter, seven columns per row. The constructor connects with the configured path and
 * password, builds positional insert, update and delete commands typed from TablesDefinition, and
 * fills Table. Rows removed with Delete leave the table at once. Their IDs wait in a list until
 * Update deletes them one by one, before the adapter saves inserts and edits.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows.Forms;
using Monitoring;
using Monitoring.Databases.Config;
using CommonDataTable;

namespace Monitoring.Adapters
{
    internal class ZPModuleImportFileProfilesAdapter
    {
        #region VARIABLES

        /// <summary>
        /// Columns come from the SELECT and must keep the names the parameters bind to; removals
        /// must go through Delete to be saved.
        /// </summary>
        public System.Data.DataTable Table = null;

        private OleDbDataAdapter Adapter = null;
        private OleDbConnection Connection = null;

        /// <summary>
        /// IDs of database rows removed with Delete and not yet deleted by Update.
        /// </summary>
        private List<int> deleted = new List<int>();

        #endregion

        public ZPModuleImportFileProfilesAdapter()
        {
            var tables = Monitoring.Databases.Config.TablesDefinition.ZPModuleImportFileProfiles;

            Connection = OledbConnectionClass.Connect(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);

            // fill table
            Adapter = new OleDbDataAdapter("SELECT ID, NAZEV, SOUBOR, XML_TAG, STRUKTURA_CSV, STRUKTURA_XML, UZIVATEL FROM ZPModuleImportFileProfiles", Connection);
            Adapter.InsertCommand = new OleDbCommand();
            // ID is part of the INSERT, so a new row must carry its own ID, and GetMaxID gives the
            // largest one in memory.
            Adapter.InsertCommand.CommandText = "INSERT INTO ZPModuleImportFileProfiles (ID, NAZEV, SOUBOR, XML_TAG, STRUKTURA_CSV, STRUKTURA_XML, UZIVATEL) VALUES(?, ?, ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            
                    // Parameters bind by position, so their order must follow the column list of
                    // the statement above.
                    Adapter.InsertCommand.Parameters.Add("ID", tables.GetColumn("ID").GetOledbType, tables.GetColumn("ID").Length, "ID");
        
                    Adapter.InsertCommand.Parameters.Add("NAZEV", tables.GetColumn("NAZEV").GetOledbType, tables.GetColumn("NAZEV").Length, "NAZEV");
        
                    Adapter.InsertCommand.Parameters.Add("SOUBOR", tables.GetColumn("SOUBOR").GetOledbType, tables.GetColumn("SOUBOR").Length, "SOUBOR");
        
                    Adapter.InsertCommand.Parameters.Add("XML_TAG", tables.GetColumn("XML_TAG").GetOledbType, tables.GetColumn("XML_TAG").Length, "XML_TAG");
        
                    Adapter.InsertCommand.Parameters.Add("STRUKTURA_CSV", tables.GetColumn("STRUKTURA_CSV").GetOledbType, tables.GetColumn("STRUKTURA_CSV").Length, "STRUKTURA_CSV");
        
                    Adapter.InsertCommand.Parameters.Add("STRUKTURA_XML", tables.GetColumn("STRUKTURA_XML").GetOledbType, tables.GetColumn("STRUKTURA_XML").Length, "STRUKTURA_XML");
        
                    Adapter.InsertCommand.Parameters.Add("UZIVATEL", tables.GetColumn("UZIVATEL").GetOledbType, tables.GetColumn("UZIVATEL").Length, "UZIVATEL");

            Adapter.UpdateCommand = new OleDbCommand();
            // Six SET placeholders, then the ID in WHERE.
            Adapter.UpdateCommand.CommandText = "UPDATE ZPModuleImportFileProfiles SET NAZEV = ?, SOUBOR = ?, XML_TAG = ?, STRUKTURA_CSV = ?, STRUKTURA_XML = ?, UZIVATEL = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            
                    Adapter.UpdateCommand.Parameters.Add("NAZEV", tables.GetColumn("NAZEV").GetOledbType, tables.GetColumn("NAZEV").Length, "NAZEV");
        
                    Adapter.UpdateCommand.Parameters.Add("SOUBOR", tables.GetColumn("SOUBOR").GetOledbType, tables.GetColumn("SOUBOR").Length, "SOUBOR");
        
                    Adapter.UpdateCommand.Parameters.Add("XML_TAG", tables.GetColumn("XML_TAG").GetOledbType, tables.GetColumn("XML_TAG").Length, "XML_TAG");
        
                    Adapter.UpdateCommand.Parameters.Add("STRUKTURA_CSV", tables.GetColumn("STRUKTURA_CSV").GetOledbType, tables.GetColumn("STRUKTURA_CSV").Length, "STRUKTURA_CSV");
        
                    Adapter.UpdateCommand.Parameters.Add("STRUKTURA_XML", tables.GetColumn("STRUKTURA_XML").GetOledbType, tables.GetColumn("STRUKTURA_XML").Length, "STRUKTURA_XML");
        
                    Adapter.UpdateCommand.Parameters.Add("UZIVATEL", tables.GetColumn("UZIVATEL").GetOledbType, tables.GetColumn("UZIVATEL").Length, "UZIVATEL");

                // Added last to match the final placeholder, WHERE ID = ?.
                Adapter.UpdateCommand.Parameters.Add("ID", tables.GetColumn("ID").GetOledbType, tables.GetColumn("ID").Length, "ID");


            // Applies to rows in the Deleted state passed to Adapter.Update.
            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandText = "DELETE FROM ZPModuleImportFileProfiles WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            
                    Adapter.DeleteCommand.Parameters.Add("ID", tables.GetColumn("ID").GetOledbType, tables.GetColumn("ID").Length, "ID");

            Table = new System.Data.DataTable();
            // Fill builds the columns from the query and leaves every row Unchanged.
            Adapter.Fill(Table);
        }

        /// <summary>
        /// Largest ID in memory, or 0 if the table is empty; e.g. IDs 1, 4 and 2 give 4.
        /// </summary>
        public int GetMaxID
        {
            get
            {
                object value = Table.Compute("MAX(ID)", "");
                if (value != null && !(value is DBNull))
                {
                    return Convert.ToInt32(value);
                }
                else
                    return 0;
            }
        }

        // methods

        public void Delete(int index)
        {
            // must be stored because:
            // New row doesn't have to be deleted in access database
            // Method Delete() is called before method Update()

            if (Table.Rows[index].RowState != System.Data.DataRowState.Added)
            {
                // Added rows were never stored, so no delete statement is needed for them.
                deleted.Add(Convert.ToInt32(Table.Rows[index]["ID"]));
            }

            // RemoveAt drops the row without a Deleted state, so the adapter would never delete it
            // on its own.
            Table.Rows.RemoveAt(index);
        }

        public void Update()
        {
            // The recorded deletes run first, then inserts and updates are saved. A failed delete
            // throws and the remaining IDs, inserts and updates are not saved.
            // delete rows
            foreach (int index in deleted)
            {
                // The deleted list is cleared once all these deletes have run.
                var result = MdbClient.ExecuteNonQuery("DELETE FROM ZPModuleImportFileProfiles WHERE ID = " + string.Format("{0}", index), Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                // Each delete is its own MdbClient call with the ID written into the SQL text, not
                // a command on the adapter's connection.
                if (result.State == DatabaseResult.StateEnum.Error)
                {
                    // Rethrown as received; the whole list, including IDs already deleted, stays
                    // for the next Update.
                    throw result.Exception;
                }
            }
            deleted.Clear();

            // Saves Added and Modified rows and, on success, accepts the changes so those rows
            // become Unchanged.
            Adapter.Update(Table);
        }

    }
}
