/*
 * Loads every row of MIRModuleExportDatabaseProfiles into an in-memory DataTable when constructed
 * and writes the caller's edits back. The insert, update and delete commands use positional
 * parameters whose OleDb type and length come from the column definitions in TablesDefinition. All
 * of them share one connection built from Config. Rows removed through Delete leave the table at
 * once, so their IDs are kept in a separate list and deleted by direct SQL in Update before the
 * adapter saves added and modified rows. GetMaxID reports the highest ID still held in the table.
 */
using System.Collections.Generic;
using Monitoring.Databases.Config;
using System.Data;
using System.Data.OleDb;
namespace Monitoring.Adapters
{
    /// <summary>
    /// Callers add and edit rows in Table directly but must remove them through Delete, because a
    /// plain removal from Table never reaches the database.
    /// </summary>
    class MIRModuleExportDatabaseProfilesAdapter
    {
        OleDbDataAdapter Adapter = null;
        /// <summary>
        /// The same object is assigned to the select, insert, update and delete commands; this
        /// class never closes or disposes it.
        /// </summary>
        OleDbConnection Connection = null;
        /// <summary>
        /// Public so callers can edit it; the row states kept here are what the adapter reads in
        /// Update to choose between INSERT and UPDATE.
        /// </summary>
        public DataTable Table = null;
        /// <summary>
        /// IDs of rows that came from the database and were then removed via Delete; emptied only
        /// after every one of them has been deleted in Update without an OleDbException.
        /// </summary>
        List<int> deleted = new List<int>();

        /// <summary>
        /// All four commands are built before Fill, so the table can be edited and saved as soon as
        /// the constructor returns.
        /// </summary>
        public MIRModuleExportDatabaseProfilesAdapter()
        {
            // These column definitions supply the OleDb type and size of every parameter below, so
            // changing a definition changes the matching parameter in each command.
            MdbObjectType.MdbTableClass table = TablesDefinition.MIRModuleExportDatabaseProfiles;

            Connection = OledbConnectionClass.Connect(Config.Path, Config.Password);

            // The column list fixes the schema of Table, because Fill creates one DataTable column
            // per selected column; a column left out here cannot be edited or saved through this
            // class.
            Adapter = new OleDbDataAdapter(
            "SELECT ID, NAME, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, " +
            "SKUPINA, UZIVATEL, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, " +
            "PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, " +
            "DOTAZ_TABULKA, DOTAZ_SLOUPEC_ID, DOTAZ_SLOUPEC_SPIS_ZNACKA, DOTAZ_SLOUPEC_IC, " +
            "DOTAZ_SLOUPEC_RC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_ADRESA, " +
            "DOTAZ_SLOUPEC_SYSTEM, DOTAZ_SLOUPEC_POZNAMKA, DOTAZ_SLOUPEC_DATUM_A_CAS, " +
            "DOTAZ_SLOUPEC_TYP_UDALOSTI, DOTAZ_SLOUPEC_POPIS_UDALOSTI, DOTAZ_SLOUPEC_PDF_DOKUMENT, " +
            "DOTAZ_SLOUPEC_ODDIL, DOTAZ_SLOUPEC_PORADI_V_ODDILU, DOTAZ_SLOUPEC_DATUM_PR_MOCI, " +
            "DOTAZ_SLOUPEC_STAV_RIZENI, DOTAZ_VLASTNI, DOTAZ_SLOUPEC_UZIVATEL_SKUPINA, PRIPOJENI_TYP_SPOJENI " +
            "FROM MIRModuleExportDatabaseProfiles", Connection);

            // OleDb binds ? placeholders by position, not by name, so the 35 parameters added
            // below must follow the 35 listed columns in the same order. ID is part of the insert,
            // so every added row carries its own ID value into the database.
            this.Adapter.InsertCommand = new OleDbCommand();
            this.Adapter.InsertCommand.CommandText = "INSERT INTO MIRModuleExportDatabaseProfiles " +
            "(ID, NAME, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, " +
            "SKUPINA, UZIVATEL, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, " +
            "PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, " +
            "DOTAZ_TABULKA, DOTAZ_SLOUPEC_ID, DOTAZ_SLOUPEC_SPIS_ZNACKA, DOTAZ_SLOUPEC_IC, " +
            "DOTAZ_SLOUPEC_RC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_ADRESA, " +
            "DOTAZ_SLOUPEC_SYSTEM, DOTAZ_SLOUPEC_POZNAMKA, DOTAZ_SLOUPEC_DATUM_A_CAS, " +
            "DOTAZ_SLOUPEC_TYP_UDALOSTI, DOTAZ_SLOUPEC_POPIS_UDALOSTI, DOTAZ_SLOUPEC_PDF_DOKUMENT, " +
            "DOTAZ_SLOUPEC_ODDIL, DOTAZ_SLOUPEC_PORADI_V_ODDILU, DOTAZ_SLOUPEC_DATUM_PR_MOCI, " +
            "DOTAZ_SLOUPEC_STAV_RIZENI, DOTAZ_VLASTNI, DOTAZ_SLOUPEC_UZIVATEL_SKUPINA, PRIPOJENI_TYP_SPOJENI) " +
            "VALUES" +
            "(?, ?, ?, ?, ?, ?, " +
            "?, ?, ?, ?, ?, ?, ?, ?, ?, " +
            "?, ?, ?, ?, ?, ?, ?, " +
            "?, ?, ?, ?, ?, ?, " +
            "?, ?, ?, ?, ?, ?, ?)";
            this.Adapter.InsertCommand.Connection = Connection;
            // Each parameter's source column equals its name, so the adapter copies that column of
            // the row being saved into the matching placeholder.
            this.Adapter.InsertCommand.Parameters.Add("ID", table.GetColumn("ID").GetOledbType, table.GetColumn("ID").Length, "ID");
            this.Adapter.InsertCommand.Parameters.Add("NAME", table.GetColumn("NAME").GetOledbType, table.GetColumn("NAME").Length, "NAME");
            this.Adapter.InsertCommand.Parameters.Add("EXPORT_WHEN", table.GetColumn("EXPORT_WHEN").GetOledbType, table.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            this.Adapter.InsertCommand.Parameters.Add("NEXT_EXPORT", table.GetColumn("NEXT_EXPORT").GetOledbType, table.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            this.Adapter.InsertCommand.Parameters.Add("LAST_EXPORT", table.GetColumn("LAST_EXPORT").GetOledbType, table.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            this.Adapter.InsertCommand.Parameters.Add("LAST_ID", table.GetColumn("LAST_ID").GetOledbType, table.GetColumn("LAST_ID").Length, "LAST_ID");
            this.Adapter.InsertCommand.Parameters.Add("SKUPINA", table.GetColumn("SKUPINA").GetOledbType, table.GetColumn("SKUPINA").Length, "SKUPINA");
            this.Adapter.InsertCommand.Parameters.Add("UZIVATEL", table.GetColumn("UZIVATEL").GetOledbType, table.GetColumn("UZIVATEL").Length, "UZIVATEL");
            this.Adapter.InsertCommand.Parameters.Add("PW", table.GetColumn("PW").GetOledbType, table.GetColumn("PW").Length, "PW");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", table.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, table.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_ADRESA", table.GetColumn("PRIPOJENI_ADRESA").GetOledbType, table.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_DATABAZE", table.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, table.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", table.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, table.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_HESLO", table.GetColumn("PRIPOJENI_HESLO").GetOledbType, table.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_VLASTNI", table.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, table.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_TABULKA", table.GetColumn("DOTAZ_TABULKA").GetOledbType, table.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_ID", table.GetColumn("DOTAZ_SLOUPEC_ID").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_ID").Length, "DOTAZ_SLOUPEC_ID");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_SPIS_ZNACKA", table.GetColumn("DOTAZ_SLOUPEC_SPIS_ZNACKA").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_SPIS_ZNACKA").Length, "DOTAZ_SLOUPEC_SPIS_ZNACKA");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_IC", table.GetColumn("DOTAZ_SLOUPEC_IC").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_IC").Length, "DOTAZ_SLOUPEC_IC");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_RC", table.GetColumn("DOTAZ_SLOUPEC_RC").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_RC").Length, "DOTAZ_SLOUPEC_RC");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_NAZEV", table.GetColumn("DOTAZ_SLOUPEC_NAZEV").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_NAZEV").Length, "DOTAZ_SLOUPEC_NAZEV");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_ADRESA", table.GetColumn("DOTAZ_SLOUPEC_ADRESA").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_ADRESA").Length, "DOTAZ_SLOUPEC_ADRESA");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_SYSTEM", table.GetColumn("DOTAZ_SLOUPEC_SYSTEM").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_SYSTEM").Length, "DOTAZ_SLOUPEC_SYSTEM");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_POZNAMKA", table.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").Length, "DOTAZ_SLOUPEC_POZNAMKA");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUM_A_CAS", table.GetColumn("DOTAZ_SLOUPEC_DATUM_A_CAS").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_DATUM_A_CAS").Length, "DOTAZ_SLOUPEC_DATUM_A_CAS");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_TYP_UDALOSTI", table.GetColumn("DOTAZ_SLOUPEC_TYP_UDALOSTI").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_TYP_UDALOSTI").Length, "DOTAZ_SLOUPEC_TYP_UDALOSTI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_POPIS_UDALOSTI", table.GetColumn("DOTAZ_SLOUPEC_POPIS_UDALOSTI").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_POPIS_UDALOSTI").Length, "DOTAZ_SLOUPEC_POPIS_UDALOSTI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_PDF_DOKUMENT", table.GetColumn("DOTAZ_SLOUPEC_PDF_DOKUMENT").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_PDF_DOKUMENT").Length, "DOTAZ_SLOUPEC_PDF_DOKUMENT");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_ODDIL", table.GetColumn("DOTAZ_SLOUPEC_ODDIL").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_ODDIL").Length, "DOTAZ_SLOUPEC_ODDIL");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_PORADI_V_ODDILU", table.GetColumn("DOTAZ_SLOUPEC_PORADI_V_ODDILU").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_PORADI_V_ODDILU").Length, "DOTAZ_SLOUPEC_PORADI_V_ODDILU");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUM_PR_MOCI", table.GetColumn("DOTAZ_SLOUPEC_DATUM_PR_MOCI").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_DATUM_PR_MOCI").Length, "DOTAZ_SLOUPEC_DATUM_PR_MOCI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_STAV_RIZENI", table.GetColumn("DOTAZ_SLOUPEC_STAV_RIZENI").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_STAV_RIZENI").Length, "DOTAZ_SLOUPEC_STAV_RIZENI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_VLASTNI", table.GetColumn("DOTAZ_VLASTNI").GetOledbType, table.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
            this.Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", table.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").Length, "DOTAZ_SLOUPEC_UZIVATEL_SKUPINA");
            this.Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", table.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, table.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");

            // Every column but ID is rewritten from the row's values, and ID is matched in the
            // WHERE clause, so its parameter must come after the 34 SET parameters.
            this.Adapter.UpdateCommand = new OleDbCommand();
            this.Adapter.UpdateCommand.CommandText =
            "UPDATE MIRModuleExportDatabaseProfiles SET " +
            "NAME = ?, EXPORT_WHEN = ?, NEXT_EXPORT = ?, LAST_EXPORT = ?, LAST_ID = ?, " +
            "SKUPINA = ?, UZIVATEL = ?, PW = ?, PRIPOJENI_TYP_SERVERU = ?, PRIPOJENI_ADRESA = ?, " +
            "PRIPOJENI_DATABAZE = ?, PRIPOJENI_UZIV_JMENO = ?, PRIPOJENI_HESLO = ?, PRIPOJENI_VLASTNI = ?, " +
            "DOTAZ_TABULKA = ?, DOTAZ_SLOUPEC_ID = ?, DOTAZ_SLOUPEC_SPIS_ZNACKA = ?, DOTAZ_SLOUPEC_IC = ?, " +
            "DOTAZ_SLOUPEC_RC = ?, DOTAZ_SLOUPEC_NAZEV = ?, DOTAZ_SLOUPEC_ADRESA = ?, " +
            "DOTAZ_SLOUPEC_SYSTEM = ?, DOTAZ_SLOUPEC_POZNAMKA = ?, DOTAZ_SLOUPEC_DATUM_A_CAS = ?, " +
            "DOTAZ_SLOUPEC_TYP_UDALOSTI = ?, DOTAZ_SLOUPEC_POPIS_UDALOSTI = ?, DOTAZ_SLOUPEC_PDF_DOKUMENT = ?, " +
            "DOTAZ_SLOUPEC_ODDIL = ?, DOTAZ_SLOUPEC_PORADI_V_ODDILU = ?, DOTAZ_SLOUPEC_DATUM_PR_MOCI = ?, " +
            "DOTAZ_SLOUPEC_STAV_RIZENI = ?, DOTAZ_VLASTNI = ?, DOTAZ_SLOUPEC_UZIVATEL_SKUPINA = ?, PRIPOJENI_TYP_SPOJENI = ? " +
            "WHERE ID = ?";
            this.Adapter.UpdateCommand.Connection = Connection;

            this.Adapter.UpdateCommand.Parameters.Add("NAME", table.GetColumn("NAME").GetOledbType, table.GetColumn("NAME").Length, "NAME");
            this.Adapter.UpdateCommand.Parameters.Add("EXPORT_WHEN", table.GetColumn("EXPORT_WHEN").GetOledbType, table.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            this.Adapter.UpdateCommand.Parameters.Add("NEXT_EXPORT", table.GetColumn("NEXT_EXPORT").GetOledbType, table.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            this.Adapter.UpdateCommand.Parameters.Add("LAST_EXPORT", table.GetColumn("LAST_EXPORT").GetOledbType, table.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            this.Adapter.UpdateCommand.Parameters.Add("LAST_ID", table.GetColumn("LAST_ID").GetOledbType, table.GetColumn("LAST_ID").Length, "LAST_ID");
            this.Adapter.UpdateCommand.Parameters.Add("SKUPINA", table.GetColumn("SKUPINA").GetOledbType, table.GetColumn("SKUPINA").Length, "SKUPINA");
            this.Adapter.UpdateCommand.Parameters.Add("UZIVATEL", table.GetColumn("UZIVATEL").GetOledbType, table.GetColumn("UZIVATEL").Length, "UZIVATEL");
            this.Adapter.UpdateCommand.Parameters.Add("PW", table.GetColumn("PW").GetOledbType, table.GetColumn("PW").Length, "PW");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", table.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, table.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_ADRESA", table.GetColumn("PRIPOJENI_ADRESA").GetOledbType, table.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_DATABAZE", table.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, table.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", table.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, table.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_HESLO", table.GetColumn("PRIPOJENI_HESLO").GetOledbType, table.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_VLASTNI", table.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, table.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_TABULKA", table.GetColumn("DOTAZ_TABULKA").GetOledbType, table.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_ID", table.GetColumn("DOTAZ_SLOUPEC_ID").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_ID").Length, "DOTAZ_SLOUPEC_ID");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_SPIS_ZNACKA", table.GetColumn("DOTAZ_SLOUPEC_SPIS_ZNACKA").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_SPIS_ZNACKA").Length, "DOTAZ_SLOUPEC_SPIS_ZNACKA");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_IC", table.GetColumn("DOTAZ_SLOUPEC_IC").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_IC").Length, "DOTAZ_SLOUPEC_IC");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_RC", table.GetColumn("DOTAZ_SLOUPEC_RC").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_RC").Length, "DOTAZ_SLOUPEC_RC");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_NAZEV", table.GetColumn("DOTAZ_SLOUPEC_NAZEV").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_NAZEV").Length, "DOTAZ_SLOUPEC_NAZEV");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_ADRESA", table.GetColumn("DOTAZ_SLOUPEC_ADRESA").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_ADRESA").Length, "DOTAZ_SLOUPEC_ADRESA");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_SYSTEM", table.GetColumn("DOTAZ_SLOUPEC_SYSTEM").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_SYSTEM").Length, "DOTAZ_SLOUPEC_SYSTEM");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_POZNAMKA", table.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").Length, "DOTAZ_SLOUPEC_POZNAMKA");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUM_A_CAS", table.GetColumn("DOTAZ_SLOUPEC_DATUM_A_CAS").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_DATUM_A_CAS").Length, "DOTAZ_SLOUPEC_DATUM_A_CAS");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_TYP_UDALOSTI", table.GetColumn("DOTAZ_SLOUPEC_TYP_UDALOSTI").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_TYP_UDALOSTI").Length, "DOTAZ_SLOUPEC_TYP_UDALOSTI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_POPIS_UDALOSTI", table.GetColumn("DOTAZ_SLOUPEC_POPIS_UDALOSTI").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_POPIS_UDALOSTI").Length, "DOTAZ_SLOUPEC_POPIS_UDALOSTI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_PDF_DOKUMENT", table.GetColumn("DOTAZ_SLOUPEC_PDF_DOKUMENT").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_PDF_DOKUMENT").Length, "DOTAZ_SLOUPEC_PDF_DOKUMENT");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_ODDIL", table.GetColumn("DOTAZ_SLOUPEC_ODDIL").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_ODDIL").Length, "DOTAZ_SLOUPEC_ODDIL");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_PORADI_V_ODDILU", table.GetColumn("DOTAZ_SLOUPEC_PORADI_V_ODDILU").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_PORADI_V_ODDILU").Length, "DOTAZ_SLOUPEC_PORADI_V_ODDILU");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_DATUM_PR_MOCI", table.GetColumn("DOTAZ_SLOUPEC_DATUM_PR_MOCI").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_DATUM_PR_MOCI").Length, "DOTAZ_SLOUPEC_DATUM_PR_MOCI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_STAV_RIZENI", table.GetColumn("DOTAZ_SLOUPEC_STAV_RIZENI").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_STAV_RIZENI").Length, "DOTAZ_SLOUPEC_STAV_RIZENI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_VLASTNI", table.GetColumn("DOTAZ_VLASTNI").GetOledbType, table.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
            this.Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", table.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").GetOledbType, table.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").Length, "DOTAZ_SLOUPEC_UZIVATEL_SKUPINA");
            this.Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", table.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, table.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");
            // Added last because its ? is the final placeholder. It reads the row's current
            // version by default, so changing a loaded row's ID makes the UPDATE look for the new
            // ID instead of the old one.
            this.Adapter.UpdateCommand.Parameters.Add("ID", table.GetColumn("ID").GetOledbType, table.GetColumn("ID").Length, "ID");

            // Used by the adapter only for rows marked Deleted through DataRow.Delete; rows
            // removed through this class's Delete method are already gone from Table and never
            // reach it.
            this.Adapter.DeleteCommand = new OleDbCommand();
            this.Adapter.DeleteCommand.CommandText = "DELETE FROM MIRModuleExportDatabaseProfiles WHERE ID = ?";
            this.Adapter.DeleteCommand.Connection = Connection;
            this.Adapter.DeleteCommand.Parameters.Add("ID", table.GetColumn("ID").GetOledbType, table.GetColumn("ID").Length, "ID");

            Table = new DataTable();

            // Fill adds one row per record and leaves each in Unchanged state, so an Update with
            // no edits sends no INSERT or UPDATE.
            this.Adapter.Fill(Table);
        }

        /// <summary>
        /// Computed over the rows now in Table, not over the database, so added but unsaved rows
        /// count and rows removed by Delete do not. Example: IDs 2, 5 and 9 give 9, and after the
        /// row with 9 is removed it gives 5.
        /// </summary>
        public int GetMaxID
        {
            get
            {
                var obj = Table.Compute("MAX(ID)", "");
                // On an empty table Compute returns DBNull, which maps to 0 here.
                if (obj != null && !(obj == System.DBNull.Value)) {
                    return System.Convert.ToInt32(obj);
                }
                else { return 0; }
            }
        }

        /// <summary>
        /// index is the row's position in Table.Rows, not its ID; an index outside 0 to Rows.Count
        /// - 1 throws before anything is recorded.
        /// </summary>
        public void Delete(int index)
        {
            // An Added row was never saved, so it has no database record and its ID is not
            // remembered. The check is made before RemoveAt, since afterwards Rows[index] refers
            // to the next row. A saved row whose ID is DBNull makes Convert.ToInt32 throw here,
            // and the row stays in the table.
            if (Table.Rows[index].RowState != System.Data.DataRowState.Added)
            {
                deleted.Add(System.Convert.ToInt32(Table.Rows[index]["ID"]));
            }
            // RemoveAt takes the row out of the collection instead of marking it Deleted, so the
            // adapter never sees it; the deleted list is what carries the removal to the database.
            Table.Rows.RemoveAt(index);
        }

        /// <summary>
        /// This first deletes the remembered IDs, then saves added and modified rows through the
        /// adapter, so a new row may take a deleted ID. If a delete throws, the adapter does not run.
        /// </summary>
        public void Update()
        {
            foreach (int id in deleted)
            {
                // Each ID runs as its own statement through MdbClient with the Config path and
                // password rather than through the adapter's commands. id is an int, so the text
                // gets a plain number, for example DELETE FROM MIRModuleExportDatabaseProfiles
                // WHERE ID = 7.
                global::DatabaseResult result = MdbClient.ExecuteNonQuery(string.Format("DELETE FROM MIRModuleExportDatabaseProfiles WHERE ID = {0}",id), Config.Path, Config.Password);
                // Only the OleDbException state stops the loop; any other state moves on to the
                // next ID. The throw comes before Clear, so the whole list is kept, including IDs
                // already deleted, and all of it runs again on the next Update.
                if (result.State == global::DatabaseResult.StateEnum.OleDbException)
                {
                    throw result.Exception;
                }
            }
            // Cleared before the adapter runs, so if saving the remaining rows throws, these
            // deletes are not repeated.
            deleted.Clear();

            // Sends INSERT for Added rows and UPDATE for Modified rows, then accepts each saved
            // row's changes so that it becomes Unchanged and is not sent again.
            this.Adapter.Update(Table);
        }
    }

}
