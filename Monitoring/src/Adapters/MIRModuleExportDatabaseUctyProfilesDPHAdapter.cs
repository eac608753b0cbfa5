/*
 * Loads every row of MIRModuleExportDatabaseUctyProfilesDPH into an in-memory DataTable and writes
 * edits back through one OleDbDataAdapter. The constructor builds the select, insert, update and
 * delete commands from shared column definitions and fills Table at once, so creating an instance
 * already reads the database. Callers can edit Table directly, remove rows by position with
 * Delete, and read the highest ID with GetMaxID. The insert writes ID from the row itself, so a
 * new row needs its ID set before Update. Update sends queued deletes through MdbClient first,
 * then passes inserts and updates to the adapter.
 */
using Monitoring.Databases;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace Monitoring.Adapters {
    /// <summary>
    /// Profiles for scheduled exports: connection settings, query/column mapping, schedule and last
    /// exported position. Edits are held in Table and written by Update.
    /// </summary>
    internal class MIRModuleExportDatabaseUctyProfilesDPHAdapter {
        /// <summary>
        /// Filled by the constructor with the columns of the SELECT below. Edits made here are
        /// persisted only when Update runs. Each row's RowState decides what Adapter.Update does
        /// with it: Added rows are inserted, Modified rows are updated, and Unchanged rows are
        /// skipped.
        /// </summary>
        public DataTable Table = null;

        /// <summary>
        /// Carries all four commands. Its Fill loads Table, and its Update writes every row change
        /// except removals made through Delete.
        /// </summary>
        private OleDbDataAdapter Adapter = null;
        /// <summary>
        /// Obtained once from OledbConnectionClass.Connect with the configured path and password.
        /// The adapter's select, insert, update and delete commands all use this same connection
        /// object.
        /// </summary>
        private OleDbConnection Connection = null;

        /// <summary>
        /// IDs of already-stored rows removed by Delete. Rows taken out with RemoveAt leave Table
        /// entirely instead of being marked Deleted, so Adapter.Update never sees them. This list
        /// is how their removal reaches the database.
        /// </summary>
        private List<Int32> deleted = new List<Int32>();

        /// <summary>
        /// Does all setup eagerly: it opens the connection, builds the commands and runs Fill. A
        /// database or definition error therefore surfaces here and not on first use.
        /// </summary>
        public MIRModuleExportDatabaseUctyProfilesDPHAdapter() {
            // Column definitions for this table. Each parameter below takes its OleDb type and
            // length from the entry looked up by column name. A name missing from this definition
            // would fail here while the commands are being built.
            var MdbDefinition = Databases.Config.TablesDefinition.MIRModuleExportDatabaseUctyProfilesDPH;
            this.Connection = OledbConnectionClass.Connect(Databases.Config.Config.Path, Databases.Config.Config.Password);

            // The SELECT list becomes the column set of Table after Fill. Every sourceColumn name
            // given to the parameters below must match one of these columns, or the adapter cannot
            // read the value from the row.
            this.Adapter = new OleDbDataAdapter("SELECT ID, NAME, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, DOTAZ_TABULKA, DOTAZ_SLOUPEC_ID, DOTAZ_SLOUPEC_DIC, DOTAZ_SLOUPEC_UCET, DOTAZ_SLOUPEC_PREDCISLI, DOTAZ_SLOUPEC_CISLO, DOTAZ_SLOUPEC_KODBANKY, DOTAZ_SLOUPEC_DATUMZVEREJNENI, DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI, DOTAZ_SLOUPEC_POSL_AKTUALIZACE, DOTAZ_VLASTNI, DOTAZ_VLASTNI_INSERT, DOTAZ_VLASTNI_UPDATE, DOTAZ_SLOUPEC_UZIVATEL_SKUPINA, SMAZAT_PREDCHOZI, SMAZAT_PREDCHOZI_SLOUPEC, PRIPOJENI_TYP_SPOJENI FROM MIRModuleExportDatabaseUctyProfilesDPH", this.Connection);

            // insert
            this.Adapter.InsertCommand = new OleDbCommand();
            // Holds 32 placeholders for 32 columns. They are bound by position, so each
            // Parameters.Add below must follow this column order exactly. Adding a column means
            // changing the SELECT, this list, the placeholders and the parameters together.
            this.Adapter.InsertCommand.CommandText = "INSERT INTO MIRModuleExportDatabaseUctyProfilesDPH (ID, NAME, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, DOTAZ_TABULKA, DOTAZ_SLOUPEC_ID, DOTAZ_SLOUPEC_DIC, DOTAZ_SLOUPEC_UCET, DOTAZ_SLOUPEC_PREDCISLI, DOTAZ_SLOUPEC_CISLO, DOTAZ_SLOUPEC_KODBANKY, DOTAZ_SLOUPEC_DATUMZVEREJNENI, DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI, DOTAZ_SLOUPEC_POSL_AKTUALIZACE, DOTAZ_VLASTNI, DOTAZ_VLASTNI_INSERT, DOTAZ_VLASTNI_UPDATE, DOTAZ_SLOUPEC_UZIVATEL_SKUPINA, SMAZAT_PREDCHOZI, SMAZAT_PREDCHOZI_SLOUPEC, PRIPOJENI_TYP_SPOJENI) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            // Each command is given the same connection explicitly. The SELECT's connection is not
            // passed on to the insert, update or delete commands.
            this.Adapter.InsertCommand.Connection = this.Connection;
            // The fourth argument is the sourceColumn, so at Update time the adapter reads this
            // parameter's value from the row's ID column. ID is inserted as a value from the row,
            // which means a new row must carry its ID before Update runs.
            this.Adapter.InsertCommand.Parameters.Add("ID", MdbDefinition.GetColumn("ID").GetOledbType, MdbDefinition.GetColumn("ID").Length, "ID");
            this.Adapter.InsertCommand.Parameters.Add("NAME", MdbDefinition.GetColumn("NAME").GetOledbType, MdbDefinition.GetColumn("NAME").Length, "NAME");
            this.Adapter.InsertCommand.Parameters.Add("EXPORT_WHEN", MdbDefinition.GetColumn("EXPORT_WHEN").GetOledbType, MdbDefinition.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            this.Adapter.InsertCommand.Parameters.Add("NEXT_EXPORT", MdbDefinition.GetColumn("NEXT_EXPORT").GetOledbType, MdbDefinition.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            this.Adapter.InsertCommand.Parameters.Add("LAST_EXPORT", MdbDefinition.GetColumn("LAST_EXPORT").GetOledbType, MdbDefinition.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            this.Adapter.InsertCommand.Parameters.Add("LAST_ID", MdbDefinition.GetColumn("LAST_ID").GetOledbType, MdbDefinition.GetColumn("LAST_ID").Length, "LAST_ID");
            this.Adapter.InsertCommand.Parameters.Add("SKUPINA", MdbDefinition.GetColumn("SKUPINA").GetOledbType, MdbDefinition.GetColumn("SKUPINA").Length, "SKUPINA");
            this.Adapter.InsertCommand.Parameters.Add("UZIVATEL", MdbDefinition.GetColumn("UZIVATEL").GetOledbType, MdbDefinition.GetColumn("UZIVATEL").Length, "UZIVATEL");
            this.Adapter.InsertCommand.Parameters.Add("PW", MdbDefinition.GetColumn("PW").GetOledbType, MdbDefinition.GetColumn("PW").Length, "PW");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", MdbDefinition.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_ADRESA", MdbDefinition.GetColumn("PRIPOJENI_ADRESA").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_DATABAZE", MdbDefinition.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", MdbDefinition.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_HESLO", MdbDefinition.GetColumn("PRIPOJENI_HESLO").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_VLASTNI", MdbDefinition.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_TABULKA", MdbDefinition.GetColumn("DOTAZ_TABULKA").GetOledbType, MdbDefinition.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_ID", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_ID").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_ID").Length, "DOTAZ_SLOUPEC_ID");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_DIC", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DIC").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DIC").Length, "DOTAZ_SLOUPEC_DIC");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_UCET", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_UCET").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_UCET").Length, "DOTAZ_SLOUPEC_UCET");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_PREDCISLI", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_PREDCISLI").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_PREDCISLI").Length, "DOTAZ_SLOUPEC_PREDCISLI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_CISLO", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_CISLO").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_CISLO").Length, "DOTAZ_SLOUPEC_CISLO");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_KODBANKY", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_KODBANKY").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_KODBANKY").Length, "DOTAZ_SLOUPEC_KODBANKY");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUMZVEREJNENI", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DATUMZVEREJNENI").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DATUMZVEREJNENI").Length, "DOTAZ_SLOUPEC_DATUMZVEREJNENI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI").Length, "DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_POSL_AKTUALIZACE", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_POSL_AKTUALIZACE").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_POSL_AKTUALIZACE").Length, "DOTAZ_SLOUPEC_POSL_AKTUALIZACE");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_VLASTNI", MdbDefinition.GetColumn("DOTAZ_VLASTNI").GetOledbType, MdbDefinition.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_VLASTNI_INSERT", MdbDefinition.GetColumn("DOTAZ_VLASTNI_INSERT").GetOledbType, MdbDefinition.GetColumn("DOTAZ_VLASTNI_INSERT").Length, "DOTAZ_VLASTNI_INSERT");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_VLASTNI_UPDATE", MdbDefinition.GetColumn("DOTAZ_VLASTNI_UPDATE").GetOledbType, MdbDefinition.GetColumn("DOTAZ_VLASTNI_UPDATE").Length, "DOTAZ_VLASTNI_UPDATE");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").Length, "DOTAZ_SLOUPEC_UZIVATEL_SKUPINA");
            this.Adapter.InsertCommand.Parameters.Add("SMAZAT_PREDCHOZI", MdbDefinition.GetColumn("SMAZAT_PREDCHOZI").GetOledbType, MdbDefinition.GetColumn("SMAZAT_PREDCHOZI").Length, "SMAZAT_PREDCHOZI");
            this.Adapter.InsertCommand.Parameters.Add("SMAZAT_PREDCHOZI_SLOUPEC", MdbDefinition.GetColumn("SMAZAT_PREDCHOZI_SLOUPEC").GetOledbType, MdbDefinition.GetColumn("SMAZAT_PREDCHOZI_SLOUPEC").Length, "SMAZAT_PREDCHOZI_SLOUPEC");
            // The 32nd and last insert parameter, matching the final placeholder and the final
            // column in the INSERT list.
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", MdbDefinition.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");

            // update        
            this.Adapter.UpdateCommand = new OleDbCommand();
            // The SET placeholders come first and ID comes last, so the ID parameter must be the
            // final one added. Reordering shifts every value into the wrong column.
            this.Adapter.UpdateCommand.CommandText = "UPDATE MIRModuleExportDatabaseUctyProfilesDPH SET NAME = ?, EXPORT_WHEN = ?, NEXT_EXPORT = ?, LAST_EXPORT = ?, LAST_ID = ?, SKUPINA = ?, UZIVATEL = ?, PW = ?, PRIPOJENI_TYP_SERVERU = ?, PRIPOJENI_ADRESA = ?, PRIPOJENI_DATABAZE = ?, PRIPOJENI_UZIV_JMENO = ?, PRIPOJENI_HESLO = ?, PRIPOJENI_VLASTNI = ?, DOTAZ_TABULKA = ?, DOTAZ_SLOUPEC_ID = ?, DOTAZ_SLOUPEC_DIC = ?, DOTAZ_SLOUPEC_UCET = ?, DOTAZ_SLOUPEC_PREDCISLI = ?, DOTAZ_SLOUPEC_CISLO = ?, DOTAZ_SLOUPEC_KODBANKY = ?, DOTAZ_SLOUPEC_DATUMZVEREJNENI = ?, DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI = ?, DOTAZ_SLOUPEC_POSL_AKTUALIZACE = ?, DOTAZ_VLASTNI = ?, DOTAZ_VLASTNI_INSERT = ?, DOTAZ_VLASTNI_UPDATE = ?, DOTAZ_SLOUPEC_UZIVATEL_SKUPINA = ?, SMAZAT_PREDCHOZI = ?, SMAZAT_PREDCHOZI_SLOUPEC = ?, PRIPOJENI_TYP_SPOJENI = ? WHERE ID = ?";
            // As with the insert, the update command is bound to the same connection explicitly.
            this.Adapter.UpdateCommand.Connection = this.Connection;
            // NAME is the first SET placeholder. ID is left out here because it belongs to the
            // WHERE clause and is bound last.
            this.Adapter.UpdateCommand.Parameters.Add("NAME", MdbDefinition.GetColumn("NAME").GetOledbType, MdbDefinition.GetColumn("NAME").Length, "NAME");
            this.Adapter.UpdateCommand.Parameters.Add("EXPORT_WHEN", MdbDefinition.GetColumn("EXPORT_WHEN").GetOledbType, MdbDefinition.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            this.Adapter.UpdateCommand.Parameters.Add("NEXT_EXPORT", MdbDefinition.GetColumn("NEXT_EXPORT").GetOledbType, MdbDefinition.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            this.Adapter.UpdateCommand.Parameters.Add("LAST_EXPORT", MdbDefinition.GetColumn("LAST_EXPORT").GetOledbType, MdbDefinition.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            this.Adapter.UpdateCommand.Parameters.Add("LAST_ID", MdbDefinition.GetColumn("LAST_ID").GetOledbType, MdbDefinition.GetColumn("LAST_ID").Length, "LAST_ID");
            this.Adapter.UpdateCommand.Parameters.Add("SKUPINA", MdbDefinition.GetColumn("SKUPINA").GetOledbType, MdbDefinition.GetColumn("SKUPINA").Length, "SKUPINA");
            this.Adapter.UpdateCommand.Parameters.Add("UZIVATEL", MdbDefinition.GetColumn("UZIVATEL").GetOledbType, MdbDefinition.GetColumn("UZIVATEL").Length, "UZIVATEL");
            this.Adapter.UpdateCommand.Parameters.Add("PW", MdbDefinition.GetColumn("PW").GetOledbType, MdbDefinition.GetColumn("PW").Length, "PW");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", MdbDefinition.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_ADRESA", MdbDefinition.GetColumn("PRIPOJENI_ADRESA").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_DATABAZE", MdbDefinition.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", MdbDefinition.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_HESLO", MdbDefinition.GetColumn("PRIPOJENI_HESLO").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_VLASTNI", MdbDefinition.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_TABULKA", MdbDefinition.GetColumn("DOTAZ_TABULKA").GetOledbType, MdbDefinition.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_ID", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_ID").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_ID").Length, "DOTAZ_SLOUPEC_ID");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_DIC", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DIC").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DIC").Length, "DOTAZ_SLOUPEC_DIC");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_UCET", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_UCET").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_UCET").Length, "DOTAZ_SLOUPEC_UCET");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_PREDCISLI", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_PREDCISLI").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_PREDCISLI").Length, "DOTAZ_SLOUPEC_PREDCISLI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_CISLO", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_CISLO").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_CISLO").Length, "DOTAZ_SLOUPEC_CISLO");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_KODBANKY", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_KODBANKY").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_KODBANKY").Length, "DOTAZ_SLOUPEC_KODBANKY");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUMZVEREJNENI", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DATUMZVEREJNENI").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DATUMZVEREJNENI").Length, "DOTAZ_SLOUPEC_DATUMZVEREJNENI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI").Length, "DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_POSL_AKTUALIZACE", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_POSL_AKTUALIZACE").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_POSL_AKTUALIZACE").Length, "DOTAZ_SLOUPEC_POSL_AKTUALIZACE");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_VLASTNI", MdbDefinition.GetColumn("DOTAZ_VLASTNI").GetOledbType, MdbDefinition.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_VLASTNI_INSERT", MdbDefinition.GetColumn("DOTAZ_VLASTNI_INSERT").GetOledbType, MdbDefinition.GetColumn("DOTAZ_VLASTNI_INSERT").Length, "DOTAZ_VLASTNI_INSERT");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_VLASTNI_UPDATE", MdbDefinition.GetColumn("DOTAZ_VLASTNI_UPDATE").GetOledbType, MdbDefinition.GetColumn("DOTAZ_VLASTNI_UPDATE").Length, "DOTAZ_VLASTNI_UPDATE");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", MdbDefinition.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").GetOledbType, MdbDefinition.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").Length, "DOTAZ_SLOUPEC_UZIVATEL_SKUPINA");
            this.Adapter.UpdateCommand.Parameters.Add("SMAZAT_PREDCHOZI", MdbDefinition.GetColumn("SMAZAT_PREDCHOZI").GetOledbType, MdbDefinition.GetColumn("SMAZAT_PREDCHOZI").Length, "SMAZAT_PREDCHOZI");
            this.Adapter.UpdateCommand.Parameters.Add("SMAZAT_PREDCHOZI_SLOUPEC", MdbDefinition.GetColumn("SMAZAT_PREDCHOZI_SLOUPEC").GetOledbType, MdbDefinition.GetColumn("SMAZAT_PREDCHOZI_SLOUPEC").Length, "SMAZAT_PREDCHOZI_SLOUPEC");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", MdbDefinition.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, MdbDefinition.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");
            // SourceVersion stays at its default, Current, so the WHERE clause matches the row's
            // present ID value. A Modified row whose ID matches no stored record makes
            // Adapter.Update throw a DBConcurrencyException, because that statement affects zero
            // rows.
            this.Adapter.UpdateCommand.Parameters.Add("ID", MdbDefinition.GetColumn("ID").GetOledbType, MdbDefinition.GetColumn("ID").Length, "ID");

            // delete
            this.Adapter.DeleteCommand = new OleDbCommand();
            // The adapter uses this command only for rows in the Deleted state. Delete removes
            // rows with RemoveAt, so those rows never get here. Because Table is public, a row
            // marked through DataRow.Delete would be sent through this command by Adapter.Update.
            this.Adapter.DeleteCommand.CommandText = "DELETE FROM MIRModuleExportDatabaseUctyProfilesDPH WHERE ID = ?";
            this.Adapter.DeleteCommand.Connection = this.Connection;
            // Reads ID from the row, as the other commands do. For a Deleted row the adapter takes
            // the Original version of the value, since a Deleted row holds no Current value.
            this.Adapter.DeleteCommand.Parameters.Add("ID", MdbDefinition.GetColumn("ID").GetOledbType, MdbDefinition.GetColumn("ID").Length, "ID");

            // A new, empty table. Fill adds the columns and rows itself, and the loaded rows start
            // in the Unchanged state.
            this.Table = new DataTable();
            // No primary key is set on this table, so rows are reached by position (Delete) rather
            // than by Rows.Find.
            this.Adapter.Fill(this.Table);
        }

        /// <summary>
        /// Vraci posledni pouzite ID
        /// </summary>
        public int GetMaxID { get {
                // MAX over an empty table gives DBNull, which maps to 0. Callers assigning a new
                // ID use this value + 1, for example 5 becomes 6. Convert tolerates whatever
                // numeric type the ID column loads as.
                object value = this.Table.Compute("MAX(ID)", "");
                // Both null and DBNull are checked before converting, because Compute over an
                // empty Rows collection gives no usable maximum.
                if (value != null && value != DBNull.Value) {
                    // Convert.ToInt32 throws an OverflowException if the maximum falls outside the
                    // Int32 range.
                    return Convert.ToInt32(value);
                } else {
                    // With no rows loaded or added, the highest ID is reported as 0.
                    return 0;
                }
            } }

        /// <summary>
        /// Smaze polozku s indexem index
        /// </summary>
        /// <param name="index"></param>
        public void Delete(Int32 index) {
            // A row still in the Added state was never stored, so there is nothing to delete in
            // the database. Only rows that were loaded or already saved record their ID.
            if (Table.Rows[index].RowState != DataRowState.Added) {
                // Reads the Current ID value. For example, a row that was loaded with ID 7 and is
                // removed at index 2 queues 7. A null ID in a stored row makes Convert.ToInt32
                // throw before the row is removed. An index outside the row range throws on the
                // Rows[index] access above, and in both cases nothing changes.
                deleted.Add(Convert.ToInt32(Table.Rows[index]["ID"]));
            }
            // RemoveAt detaches the row immediately instead of marking it Deleted, which keeps it
            // out of the grid and out of Adapter.Update.
            Table.Rows.RemoveAt(index); // odstraneni datoveho zdroje v gridu
        }

        /// <summary>
        /// Aktualizace dat v DB
        /// </summary>
        public void Update() {
            // Deletes go first. Rows removed through Delete are no longer in Table, so they are
            // handled by the loop below; inserts and updates follow it.
            foreach (Int32 ID in deleted)
            {
                // This runs on a separate connection through MdbClient, outside the adapter's
                // connection. ID is an Int32, so interpolating it can produce only a number.
                DatabaseResult dr = MdbClient.ExecuteNonQuery($"DELETE FROM MIRModuleExportDatabaseUctyProfilesDPH WHERE ID = {ID}", Databases.Config.Config.Path, Databases.Config.Config.Password);
                // Stops at the first failed delete. Later IDs in the list are not attempted.
                if (dr.State == DatabaseResult.StateEnum.Exception)
                    throw dr.Exception;
            }
            // Cleared only after every delete has succeeded. If one throws, the list keeps all its
            // IDs, including those already deleted, and the next Update sends all of them again.
            deleted.Clear();

            // Sends Added rows through InsertCommand and Modified rows through UpdateCommand. The
            // adapter accepts each row's changes as it succeeds, so a second call with no new
            // edits sends nothing. A row inserted here becomes Unchanged, so a later Delete on it
            // will queue its ID. If a row fails partway through, the rows written before it stay
            // accepted.
            this.Adapter.Update(this.Table);
        }

    }
}
