/*
 * Keeps the rows of ZPModuleImportDatabaseProfiles in a DataTable and saves them back through an
 * OleDbDataAdapter. The constructor connects with the configured path and password and builds
 * positional INSERT, UPDATE and DELETE commands. It takes each parameter's type and size from
 * TablesDefinition, then fills Table. Callers work on Table, remove rows with Delete and persist
 * with Update, and GetMaxID reads the largest ID held in memory. Delete and Update share the
 * deleted list, so a removal is saved by the next Update after it.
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
    /// <summary>
    /// Loads the whole ZPModuleImportDatabaseProfiles table into memory and writes edits back. Rows
    /// removed through Delete are tracked by ID and deleted with their own statements before the
    /// adapter update.
    /// </summary>
    internal class ZPModuleImportDatabaseProfilesAdapter
    {
        #region VARIABLES

        /// <summary>
        /// Holds every row the SELECT returned, with columns named as in that query. Those names
        /// are what the parameter source columns bind to, so renaming a column here breaks saving.
        /// New and edited rows are written by Update, but removals must go through Delete so their
        /// IDs get recorded.
        /// </summary>
        public System.Data.DataTable Table = null;

        /// <summary>
        /// Carries the SELECT plus the insert, update and delete commands built below, all sharing
        /// Connection.
        /// </summary>
        private OleDbDataAdapter Adapter = null;
        private OleDbConnection Connection = null;

        /// <summary>
        /// IDs of rows that came from the database and were removed with Delete. It is emptied only
        /// after every recorded delete succeeds.
        /// </summary>
        private List<int> deleted = new List<int>();

        #endregion

        /// <summary>
        /// The connection uses the path and password from Monitoring.Databases.Config.Config, and
        /// each parameter takes its OleDbType and length from the matching TablesDefinition entry.
        /// Every name passed to GetColumn has to exist in that definition.
        /// </summary>
        public ZPModuleImportDatabaseProfilesAdapter()
        {
            var tables = Monitoring.Databases.Config.TablesDefinition.ZPModuleImportDatabaseProfiles;

            Connection = OledbConnectionClass.Connect(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);

            // fill table
            Adapter = new OleDbDataAdapter("SELECT ID, NAZEV, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, DOTAZ_TABULKA, DOTAZ_SLOUPEC_IC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_ADRESA, DOTAZ_SLOUPEC_SYSTEM, DOTAZ_SLOUPEC_POZNAMKA, SKUPINA, DOTAZ_VLASTNI, SQL_TRANSACTION, UZIVATEL, PRIPOJENI_TYP_SPOJENI, DALSI_POZNAMKY FROM ZPModuleImportDatabaseProfiles", Connection);
            // The INSERT lists ID explicitly, so a new row must already carry its ID when Update
            // runs, and the value in the row's ID column is what gets stored.
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandText = "INSERT INTO ZPModuleImportDatabaseProfiles (ID, NAZEV, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, DOTAZ_TABULKA, DOTAZ_SLOUPEC_IC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_ADRESA, DOTAZ_SLOUPEC_SYSTEM, DOTAZ_SLOUPEC_POZNAMKA, SKUPINA, DOTAZ_VLASTNI, SQL_TRANSACTION, UZIVATEL, PRIPOJENI_TYP_SPOJENI, DALSI_POZNAMKY) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            
                    // OleDb binds ? placeholders by position, not by name, so these 21 Add calls
                    // must stay in the same order as the INSERT column list. The last argument
                    // maps each parameter to the DataTable column whose value is sent.
                    Adapter.InsertCommand.Parameters.Add("ID", tables.GetColumn("ID").GetOledbType, tables.GetColumn("ID").Length, "ID");
        
                    Adapter.InsertCommand.Parameters.Add("NAZEV", tables.GetColumn("NAZEV").GetOledbType, tables.GetColumn("NAZEV").Length, "NAZEV");
        
                    Adapter.InsertCommand.Parameters.Add("PW", tables.GetColumn("PW").GetOledbType, tables.GetColumn("PW").Length, "PW");
        
                    Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", tables.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, tables.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
        
                    Adapter.InsertCommand.Parameters.Add("PRIPOJENI_ADRESA", tables.GetColumn("PRIPOJENI_ADRESA").GetOledbType, tables.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
        
                    Adapter.InsertCommand.Parameters.Add("PRIPOJENI_DATABAZE", tables.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, tables.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
        
                    Adapter.InsertCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", tables.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, tables.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
        
                    Adapter.InsertCommand.Parameters.Add("PRIPOJENI_HESLO", tables.GetColumn("PRIPOJENI_HESLO").GetOledbType, tables.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
        
                    Adapter.InsertCommand.Parameters.Add("PRIPOJENI_VLASTNI", tables.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, tables.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
        
                    Adapter.InsertCommand.Parameters.Add("DOTAZ_TABULKA", tables.GetColumn("DOTAZ_TABULKA").GetOledbType, tables.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
        
                    Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_IC", tables.GetColumn("DOTAZ_SLOUPEC_IC").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_IC").Length, "DOTAZ_SLOUPEC_IC");
        
                    Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_NAZEV", tables.GetColumn("DOTAZ_SLOUPEC_NAZEV").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_NAZEV").Length, "DOTAZ_SLOUPEC_NAZEV");
        
                    Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_ADRESA", tables.GetColumn("DOTAZ_SLOUPEC_ADRESA").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_ADRESA").Length, "DOTAZ_SLOUPEC_ADRESA");
        
                    Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_SYSTEM", tables.GetColumn("DOTAZ_SLOUPEC_SYSTEM").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_SYSTEM").Length, "DOTAZ_SLOUPEC_SYSTEM");
        
                    Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_POZNAMKA", tables.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").Length, "DOTAZ_SLOUPEC_POZNAMKA");
        
                    Adapter.InsertCommand.Parameters.Add("SKUPINA", tables.GetColumn("SKUPINA").GetOledbType, tables.GetColumn("SKUPINA").Length, "SKUPINA");
        
                    Adapter.InsertCommand.Parameters.Add("DOTAZ_VLASTNI", tables.GetColumn("DOTAZ_VLASTNI").GetOledbType, tables.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
        
                    Adapter.InsertCommand.Parameters.Add("SQL_TRANSACTION", tables.GetColumn("SQL_TRANSACTION").GetOledbType, tables.GetColumn("SQL_TRANSACTION").Length, "SQL_TRANSACTION");
        
                    Adapter.InsertCommand.Parameters.Add("UZIVATEL", tables.GetColumn("UZIVATEL").GetOledbType, tables.GetColumn("UZIVATEL").Length, "UZIVATEL");
        
                    Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", tables.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, tables.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");
        
                    Adapter.InsertCommand.Parameters.Add("DALSI_POZNAMKY", tables.GetColumn("DALSI_POZNAMKY").GetOledbType, tables.GetColumn("DALSI_POZNAMKY").Length, "DALSI_POZNAMKY");

            Adapter.UpdateCommand = new OleDbCommand();
            // Twenty SET placeholders followed by the ID in the WHERE clause; the ID column itself
            // is never rewritten by this statement.
            Adapter.UpdateCommand.CommandText = "UPDATE ZPModuleImportDatabaseProfiles SET NAZEV = ?, PW = ?, PRIPOJENI_TYP_SERVERU = ?, PRIPOJENI_ADRESA = ?, PRIPOJENI_DATABAZE = ?, PRIPOJENI_UZIV_JMENO = ?, PRIPOJENI_HESLO = ?, PRIPOJENI_VLASTNI = ?, DOTAZ_TABULKA = ?, DOTAZ_SLOUPEC_IC = ?, DOTAZ_SLOUPEC_NAZEV = ?, DOTAZ_SLOUPEC_ADRESA = ?, DOTAZ_SLOUPEC_SYSTEM = ?, DOTAZ_SLOUPEC_POZNAMKA = ?, SKUPINA = ?, DOTAZ_VLASTNI = ?, SQL_TRANSACTION = ?, UZIVATEL = ?, PRIPOJENI_TYP_SPOJENI = ?, DALSI_POZNAMKY = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            
                    // Added in SET order; a column added to the SQL needs its parameter at the
                    // matching position.
                    Adapter.UpdateCommand.Parameters.Add("NAZEV", tables.GetColumn("NAZEV").GetOledbType, tables.GetColumn("NAZEV").Length, "NAZEV");
        
                    Adapter.UpdateCommand.Parameters.Add("PW", tables.GetColumn("PW").GetOledbType, tables.GetColumn("PW").Length, "PW");
        
                    Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", tables.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, tables.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
        
                    Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_ADRESA", tables.GetColumn("PRIPOJENI_ADRESA").GetOledbType, tables.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
        
                    Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_DATABAZE", tables.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, tables.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
        
                    Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", tables.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, tables.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
        
                    Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_HESLO", tables.GetColumn("PRIPOJENI_HESLO").GetOledbType, tables.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
        
                    Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_VLASTNI", tables.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, tables.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
        
                    Adapter.UpdateCommand.Parameters.Add("DOTAZ_TABULKA", tables.GetColumn("DOTAZ_TABULKA").GetOledbType, tables.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
        
                    Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_IC", tables.GetColumn("DOTAZ_SLOUPEC_IC").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_IC").Length, "DOTAZ_SLOUPEC_IC");
        
                    Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_NAZEV", tables.GetColumn("DOTAZ_SLOUPEC_NAZEV").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_NAZEV").Length, "DOTAZ_SLOUPEC_NAZEV");
        
                    Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_ADRESA", tables.GetColumn("DOTAZ_SLOUPEC_ADRESA").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_ADRESA").Length, "DOTAZ_SLOUPEC_ADRESA");
        
                    Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_SYSTEM", tables.GetColumn("DOTAZ_SLOUPEC_SYSTEM").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_SYSTEM").Length, "DOTAZ_SLOUPEC_SYSTEM");
        
                    Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_POZNAMKA", tables.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").GetOledbType, tables.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").Length, "DOTAZ_SLOUPEC_POZNAMKA");
        
                    Adapter.UpdateCommand.Parameters.Add("SKUPINA", tables.GetColumn("SKUPINA").GetOledbType, tables.GetColumn("SKUPINA").Length, "SKUPINA");
        
                    Adapter.UpdateCommand.Parameters.Add("DOTAZ_VLASTNI", tables.GetColumn("DOTAZ_VLASTNI").GetOledbType, tables.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
        
                    Adapter.UpdateCommand.Parameters.Add("SQL_TRANSACTION", tables.GetColumn("SQL_TRANSACTION").GetOledbType, tables.GetColumn("SQL_TRANSACTION").Length, "SQL_TRANSACTION");
        
                    Adapter.UpdateCommand.Parameters.Add("UZIVATEL", tables.GetColumn("UZIVATEL").GetOledbType, tables.GetColumn("UZIVATEL").Length, "UZIVATEL");
        
                    Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", tables.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, tables.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");
        
                    Adapter.UpdateCommand.Parameters.Add("DALSI_POZNAMKY", tables.GetColumn("DALSI_POZNAMKY").GetOledbType, tables.GetColumn("DALSI_POZNAMKY").Length, "DALSI_POZNAMKY");

                // Added last because it fills the trailing WHERE ID = ?. It takes the row's
                // current ID value, so an existing row whose ID was edited in memory is matched by
                // the new value.
                Adapter.UpdateCommand.Parameters.Add("ID", tables.GetColumn("ID").GetOledbType, tables.GetColumn("ID").Length, "ID");


            // Used by Adapter.Update for rows in the Deleted state, matching on their ID.
            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandText = "DELETE FROM ZPModuleImportDatabaseProfiles WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            
                    Adapter.DeleteCommand.Parameters.Add("ID", tables.GetColumn("ID").GetOledbType, tables.GetColumn("ID").Length, "ID");

            Table = new System.Data.DataTable();
            // Fill creates the columns from the SELECT result, so Table needs no schema of its
            // own. It leaves every loaded row Unchanged, which is the state Delete checks and
            // Adapter.Update relies on.
            Adapter.Fill(Table);
        }

        /// <summary>
        /// Largest ID now in Table, or 0 when the table is empty or all IDs are null. Example: IDs
        /// 3, 7 and 5 give 7; after the row with 7 is removed through Delete, the value drops to 5
        /// because removed rows leave the table.
        /// </summary>
        public int GetMaxID
        {
            get
            {
                object value = Table.Compute("MAX(ID)", "");
                // Compute returns DBNull when there is no value to aggregate, which is mapped to
                // 0.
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
                // Rows in the Added state were never in the database, so only loaded or already
                // saved rows are recorded. After a successful Update the changes are accepted, so
                // a freshly inserted row counts as saved here. An index outside Rows throws before
                // anything is recorded.
                deleted.Add(Convert.ToInt32(Table.Rows[index]["ID"]));
            }

            // RemoveAt takes the row out of the collection instead of marking it Deleted, so
            // Adapter.Update never sees it and DeleteCommand cannot remove it. The ID recorded
            // above is the only trace left.
            Table.Rows.RemoveAt(index);
        }

        /// <summary>
        /// Runs the recorded deletes first, then saves inserts and changes. The first failed delete
        /// throws, and the later IDs, inserts and changes are left unprocessed.
        /// </summary>
        public void Update()
        {
            // delete rows
            foreach (int index in deleted)
            {
                // Each ID is written into the statement text as decimal digits, e.g. 12 gives
                // WHERE ID = 12. The statement runs through MdbClient with the configured path and
                // password rather than through Adapter or Connection.
                var result = MdbClient.ExecuteNonQuery("DELETE FROM ZPModuleImportDatabaseProfiles WHERE ID = " + string.Format("{0}", index), Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                if (result.State == DatabaseResult.StateEnum.Error)
                {
                    // The exception from the result is rethrown as is. IDs already deleted stay in
                    // the list, so a later Update issues their deletes again.
                    throw result.Exception;
                }
            }
            // Must follow the loop so that a second Update, after every delete has succeeded, does
            // not repeat them.
            deleted.Clear();

            // Inserts Added rows and updates Modified rows with the commands built in the
            // constructor. Because the deletes above run first, a new row given the ID of a row
            // removed before this save is inserted only after the old row is gone.
            Adapter.Update(Table);
        }

    }
}
