/*
 * Loads every row of the MIRModuleImportDatabaseProfiles table into an in-memory DataTable through
 * an OleDb adapter, using the configured database path and password. Callers edit that table
 * directly or remove rows by index, then call Update to write the changes back. The constructor
 * builds insert, update and delete commands with positional parameters whose OleDb type and length
 * come from the table definition. Stored rows removed through Delete are tracked by ID in a
 * separate list, because removing a DataRow from the collection leaves the adapter nothing to
 * delete. So the expected order is: construct, edit Table or call Delete, then call Update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

using Monitoring.Databases.Config;

namespace Monitoring.Adapters
{
    class MIRModuleImportDatabaseProfilesAdapter
    {
        /// <summary>
        /// The in-memory copy filled in the constructor. Its column names come from the SELECT
        /// list, and every write command reads its parameter values from these columns by name.
        /// </summary>
        public DataTable Table = null;
        OleDbDataAdapter Adapter = null;
        /// <summary>
        /// Obtained from OledbConnectionClass.Connect and shared by the select command and all
        /// three write commands, so every adapter operation goes through this one connection.
        /// </summary>
        OleDbConnection Connection = null;
        /// <summary>
        /// IDs of stored rows removed by Delete and not yet deleted from the database. Rows added
        /// only in memory never appear here, and Update empties the list only after every delete in
        /// it has succeeded.
        /// </summary>
        List<int> deleted = new List<int>();

        public MIRModuleImportDatabaseProfilesAdapter()
        {
            // Table definition that supplies each parameter's OleDb type and length. GetColumn
            // looks columns up by name, so each name below must match a column defined there.
            MdbObjectType.MdbTableClass cls = TablesDefinition.MIRModuleImportDatabaseProfiles;

            Connection = OledbConnectionClass.Connect(Config.Path, Config.Password);

            // Lists 27 columns explicitly. Fill creates the DataTable columns with exactly these
            // names, and the source-column names given to the write parameters below must match
            // them.
            Adapter = new OleDbDataAdapter("SELECT ID, NAZEV, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, DOTAZ_TABULKA, DOTAZ_SLOUPEC_IC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_ADRESA, DOTAZ_SLOUPEC_SYSTEM, DOTAZ_SLOUPEC_POZNAMKA, DOTAZ_SLOUPEC_RC, DOTAZ_SLOUPEC_PRIJMENI, DOTAZ_SLOUPEC_JMENO, DOTAZ_SLOUPEC_DATUMNAROZENI, SKUPINA, DOTAZ_VLASTNI, SQL_TRANSACTION, UZIVATEL, PRIPOJENI_TYP_SPOJENI, DALSI_POZNAMKY, SMAZ_NEIMPORTOVANE, SMAZ_NEIMPORTOVANE_VYSLEDKY FROM MIRModuleImportDatabaseProfiles", Connection);
            Adapter.InsertCommand = new OleDbCommand();
            // OleDb binds ? placeholders by position, not by name. The Parameters.Add calls below
            // must therefore follow the column order of this statement exactly, and the first
            // argument is only a label. The last argument names the DataTable column whose value
            // fills the parameter for each row. ID is one of the inserted values, so a new row
            // needs its ID set before Update.
            Adapter.InsertCommand.CommandText = "INSERT INTO MIRModuleImportDatabaseProfiles (ID, NAZEV, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, DOTAZ_TABULKA, DOTAZ_SLOUPEC_IC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_ADRESA, DOTAZ_SLOUPEC_SYSTEM, DOTAZ_SLOUPEC_POZNAMKA, DOTAZ_SLOUPEC_RC, DOTAZ_SLOUPEC_PRIJMENI, DOTAZ_SLOUPEC_JMENO, DOTAZ_SLOUPEC_DATUMNAROZENI, SKUPINA, DOTAZ_VLASTNI, SQL_TRANSACTION, UZIVATEL, PRIPOJENI_TYP_SPOJENI, DALSI_POZNAMKY, SMAZ_NEIMPORTOVANE, SMAZ_NEIMPORTOVANE_VYSLEDKY) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            Adapter.InsertCommand.Parameters.Add("ID", cls.GetColumn("ID").GetOledbType, cls.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("NAZEV", cls.GetColumn("NAZEV").GetOledbType, cls.GetColumn("NAZEV").Length, "NAZEV");
            Adapter.InsertCommand.Parameters.Add("PW", cls.GetColumn("PW").GetOledbType, cls.GetColumn("PW").Length, "PW");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", cls.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, cls.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_ADRESA", cls.GetColumn("PRIPOJENI_ADRESA").GetOledbType, cls.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_DATABAZE", cls.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, cls.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", cls.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, cls.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_HESLO", cls.GetColumn("PRIPOJENI_HESLO").GetOledbType, cls.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_VLASTNI", cls.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, cls.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_TABULKA", cls.GetColumn("DOTAZ_TABULKA").GetOledbType, cls.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_IC", cls.GetColumn("DOTAZ_SLOUPEC_IC").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_IC").Length, "DOTAZ_SLOUPEC_IC");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_NAZEV", cls.GetColumn("DOTAZ_SLOUPEC_NAZEV").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_NAZEV").Length, "DOTAZ_SLOUPEC_NAZEV");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_ADRESA", cls.GetColumn("DOTAZ_SLOUPEC_ADRESA").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_ADRESA").Length, "DOTAZ_SLOUPEC_ADRESA");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_SYSTEM", cls.GetColumn("DOTAZ_SLOUPEC_SYSTEM").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_SYSTEM").Length, "DOTAZ_SLOUPEC_SYSTEM");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_POZNAMKA", cls.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").Length, "DOTAZ_SLOUPEC_POZNAMKA");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_RC", cls.GetColumn("DOTAZ_SLOUPEC_RC").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_RC").Length, "DOTAZ_SLOUPEC_RC");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_PRIJMENI", cls.GetColumn("DOTAZ_SLOUPEC_PRIJMENI").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_PRIJMENI").Length, "DOTAZ_SLOUPEC_PRIJMENI");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_JMENO", cls.GetColumn("DOTAZ_SLOUPEC_JMENO").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_JMENO").Length, "DOTAZ_SLOUPEC_JMENO");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUMNAROZENI", cls.GetColumn("DOTAZ_SLOUPEC_DATUMNAROZENI").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_DATUMNAROZENI").Length, "DOTAZ_SLOUPEC_DATUMNAROZENI");
            Adapter.InsertCommand.Parameters.Add("SKUPINA", cls.GetColumn("SKUPINA").GetOledbType, cls.GetColumn("SKUPINA").Length, "SKUPINA");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_VLASTNI", cls.GetColumn("DOTAZ_VLASTNI").GetOledbType, cls.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
            Adapter.InsertCommand.Parameters.Add("SQL_TRANSACTION", cls.GetColumn("SQL_TRANSACTION").GetOledbType, cls.GetColumn("SQL_TRANSACTION").Length, "SQL_TRANSACTION");
            Adapter.InsertCommand.Parameters.Add("UZIVATEL", cls.GetColumn("UZIVATEL").GetOledbType, cls.GetColumn("UZIVATEL").Length, "UZIVATEL");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", cls.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, cls.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");
            Adapter.InsertCommand.Parameters.Add("DALSI_POZNAMKY", cls.GetColumn("DALSI_POZNAMKY").GetOledbType, cls.GetColumn("DALSI_POZNAMKY").Length, "DALSI_POZNAMKY");
            Adapter.InsertCommand.Parameters.Add("SMAZ_NEIMPORTOVANE", cls.GetColumn("SMAZ_NEIMPORTOVANE").GetOledbType, cls.GetColumn("SMAZ_NEIMPORTOVANE").Length, "SMAZ_NEIMPORTOVANE");
            Adapter.InsertCommand.Parameters.Add("SMAZ_NEIMPORTOVANE_VYSLEDKY", cls.GetColumn("SMAZ_NEIMPORTOVANE_VYSLEDKY").GetOledbType, cls.GetColumn("SMAZ_NEIMPORTOVANE_VYSLEDKY").Length, "SMAZ_NEIMPORTOVANE_VYSLEDKY");
            Adapter.UpdateCommand = new OleDbCommand();
            // The 26 SET values come first and ID comes last for the WHERE clause, so the
            // parameters are added in that same order. The WHERE clause reads the row's current
            // ID, so it matches the stored record only while that ID has not been edited.
            Adapter.UpdateCommand.CommandText = "UPDATE MIRModuleImportDatabaseProfiles SET NAZEV = ?, PW = ?, PRIPOJENI_TYP_SERVERU = ?, PRIPOJENI_ADRESA = ?, PRIPOJENI_DATABAZE = ?, PRIPOJENI_UZIV_JMENO = ?, PRIPOJENI_HESLO = ?, PRIPOJENI_VLASTNI = ?, DOTAZ_TABULKA = ?, DOTAZ_SLOUPEC_IC = ?, DOTAZ_SLOUPEC_NAZEV = ?, DOTAZ_SLOUPEC_ADRESA = ?, DOTAZ_SLOUPEC_SYSTEM = ?, DOTAZ_SLOUPEC_POZNAMKA = ?, DOTAZ_SLOUPEC_RC = ?, DOTAZ_SLOUPEC_PRIJMENI = ?, DOTAZ_SLOUPEC_JMENO = ?, DOTAZ_SLOUPEC_DATUMNAROZENI = ?, SKUPINA = ?, DOTAZ_VLASTNI = ?, SQL_TRANSACTION = ?, UZIVATEL = ?, PRIPOJENI_TYP_SPOJENI = ?, DALSI_POZNAMKY = ?, SMAZ_NEIMPORTOVANE = ?, SMAZ_NEIMPORTOVANE_VYSLEDKY = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            Adapter.UpdateCommand.Parameters.Add("NAZEV", cls.GetColumn("NAZEV").GetOledbType, cls.GetColumn("NAZEV").Length, "NAZEV");
            Adapter.UpdateCommand.Parameters.Add("PW", cls.GetColumn("PW").GetOledbType, cls.GetColumn("PW").Length, "PW");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", cls.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, cls.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_ADRESA", cls.GetColumn("PRIPOJENI_ADRESA").GetOledbType, cls.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_DATABAZE", cls.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, cls.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", cls.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, cls.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_HESLO", cls.GetColumn("PRIPOJENI_HESLO").GetOledbType, cls.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_VLASTNI", cls.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, cls.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_TABULKA", cls.GetColumn("DOTAZ_TABULKA").GetOledbType, cls.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_IC", cls.GetColumn("DOTAZ_SLOUPEC_IC").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_IC").Length, "DOTAZ_SLOUPEC_IC");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_NAZEV", cls.GetColumn("DOTAZ_SLOUPEC_NAZEV").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_NAZEV").Length, "DOTAZ_SLOUPEC_NAZEV");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_ADRESA", cls.GetColumn("DOTAZ_SLOUPEC_ADRESA").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_ADRESA").Length, "DOTAZ_SLOUPEC_ADRESA");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_SYSTEM", cls.GetColumn("DOTAZ_SLOUPEC_SYSTEM").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_SYSTEM").Length, "DOTAZ_SLOUPEC_SYSTEM");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_POZNAMKA", cls.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").Length, "DOTAZ_SLOUPEC_POZNAMKA");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_RC", cls.GetColumn("DOTAZ_SLOUPEC_RC").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_RC").Length, "DOTAZ_SLOUPEC_RC");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_PRIJMENI", cls.GetColumn("DOTAZ_SLOUPEC_PRIJMENI").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_PRIJMENI").Length, "DOTAZ_SLOUPEC_PRIJMENI");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_JMENO", cls.GetColumn("DOTAZ_SLOUPEC_JMENO").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_JMENO").Length, "DOTAZ_SLOUPEC_JMENO");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUMNAROZENI", cls.GetColumn("DOTAZ_SLOUPEC_DATUMNAROZENI").GetOledbType, cls.GetColumn("DOTAZ_SLOUPEC_DATUMNAROZENI").Length, "DOTAZ_SLOUPEC_DATUMNAROZENI");
            Adapter.UpdateCommand.Parameters.Add("SKUPINA", cls.GetColumn("SKUPINA").GetOledbType, cls.GetColumn("SKUPINA").Length, "SKUPINA");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_VLASTNI", cls.GetColumn("DOTAZ_VLASTNI").GetOledbType, cls.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
            Adapter.UpdateCommand.Parameters.Add("SQL_TRANSACTION", cls.GetColumn("SQL_TRANSACTION").GetOledbType, cls.GetColumn("SQL_TRANSACTION").Length, "SQL_TRANSACTION");
            Adapter.UpdateCommand.Parameters.Add("UZIVATEL", cls.GetColumn("UZIVATEL").GetOledbType, cls.GetColumn("UZIVATEL").Length, "UZIVATEL");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", cls.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, cls.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");
            Adapter.UpdateCommand.Parameters.Add("DALSI_POZNAMKY", cls.GetColumn("DALSI_POZNAMKY").GetOledbType, cls.GetColumn("DALSI_POZNAMKY").Length, "DALSI_POZNAMKY");
            Adapter.UpdateCommand.Parameters.Add("SMAZ_NEIMPORTOVANE", cls.GetColumn("SMAZ_NEIMPORTOVANE").GetOledbType, cls.GetColumn("SMAZ_NEIMPORTOVANE").Length, "SMAZ_NEIMPORTOVANE");
            Adapter.UpdateCommand.Parameters.Add("SMAZ_NEIMPORTOVANE_VYSLEDKY", cls.GetColumn("SMAZ_NEIMPORTOVANE_VYSLEDKY").GetOledbType, cls.GetColumn("SMAZ_NEIMPORTOVANE_VYSLEDKY").Length, "SMAZ_NEIMPORTOVANE_VYSLEDKY");
            // Added after all SET parameters so that it binds to the trailing WHERE ID = ?
            // placeholder.
            Adapter.UpdateCommand.Parameters.Add("ID", cls.GetColumn("ID").GetOledbType, cls.GetColumn("ID").Length, "ID");
            Adapter.DeleteCommand = new OleDbCommand();
            // The adapter runs this command only for rows whose state is Deleted. Rows removed
            // through this class's Delete method are taken out of the collection and never reach
            // it; their IDs are deleted by Update's own loop instead.
            Adapter.DeleteCommand.CommandText = "DELETE FROM MIRModuleImportDatabaseProfiles WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", cls.GetColumn("ID").GetOledbType, cls.GetColumn("ID").Length, "ID");

            Table = new DataTable();
            // After Fill the loaded rows count as Unchanged. Only edits made later show up as
            // Added or Modified and get written by Adapter.Update.
            Adapter.Fill(Table);
        }

        public int GetMaxID
        {
            get
            {
                // Computed over the in-memory table, so rows that were added but not saved count,
                // and rows removed with Delete do not. With IDs 3, 7 and 5 this returns 7. On an
                // empty table MAX gives DBNull, and the property returns 0.
                object value = Table.Compute("MAX(ID)", "");
                if (value != null && value != DBNull.Value)
                {
                    return Convert.ToInt32(value);
                }
                return 0;
            }
        }

        /// <summary>
        /// Deletes a row by given index.
        /// </summary>
        /// <param name="index">Index of a row to delete</param>
        public void Delete(int index)
        {
            // A row in the Added state exists only in memory, so it is dropped without recording
            // its ID. A stored row, whether Unchanged or Modified, has its ID recorded before
            // removal, because the row is detached afterwards. An index out of range throws from
            // the Rows indexer.
            if (Table.Rows[index].RowState != DataRowState.Added)
            {
                deleted.Add(Convert.ToInt32(Table.Rows[index]["ID"]));
            }
            // RemoveAt takes the row out completely instead of marking it Deleted, so the deleted
            // list is the only record of it. Later rows shift down by one: removing index 2 of
            // five rows moves the row that was at index 3 to index 2.
            Table.Rows.RemoveAt(index);
        }

        /// <summary>
        /// Writes pending changes in two steps. First every ID recorded by Delete is removed with its
        /// own statement. Then the adapter inserts Added rows and updates Modified rows.
        /// </summary>
        public void Update()
        {
            // deleted rows update
            foreach (int ID in deleted)
            {
                // Each ID runs as its own statement through MdbClient with the configured path and
                // password, apart from the adapter's connection and without a shared transaction.
                // The ID is an int, so it is formatted into the SQL as plain digits.
                DatabaseResult result = MdbClient.ExecuteNonQuery(string.Format("DELETE FROM MIRModuleImportDatabaseProfiles WHERE ID = {0}", ID), Config.Path, Config.Password);
                if (result.State == DatabaseResult.StateEnum.Error)
                {
                    // The first failed delete stops the loop, and the IDs after it are not deleted
                    // in this call. Inserts and updates are not written either.
                    throw result.Exception;
                }
            }
            // Reached only when every delete succeeded. If one fails, the exception leaves the
            // whole list in place, including IDs already deleted, so a later Update sends those
            // statements again.
            deleted.Clear();
            // The adapter runs InsertCommand for each Added row and UpdateCommand for each
            // Modified row. It accepts each row that succeeds, so the row becomes Unchanged and a
            // repeated call writes only newer edits. An update that affects no record makes the
            // adapter raise a concurrency error.
            Adapter.Update(Table);
        }
    }
}
