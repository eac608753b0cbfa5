/*
 * Two adapters each load a whole Access table through OleDb into a public DataTable when
 * constructed, and write the caller's edits back when Update is called. Each adapter gets its own
 * connection from OledbConnectionClass.Connect with Config.Path and Config.Password. The SQL
 * commands use positional parameters whose OleDb type and length come from the column definitions
 * in TablesDefinition. The profiles adapter removes rows from Table outright, so it remembers
 * their IDs and deletes them with separate statements before the adapter writes the rest. The
 * identifier adapter keys Table on ID and numbers new rows from an in-memory counter that starts
 * at the highest loaded ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Monitoring.Databases.Config;
using MdbObjectType;

namespace Monitoring.Adapters
{
    /// <summary>
    /// Данные для таблицы [ZPModuleExportDatabaseProfiles]
    /// </summary>
    class ZPModuleExportDatabaseProfilesAdapter
    {
        /// <summary>
        /// Объект DataTable
        /// </summary>
        public DataTable Table = null;
        /// <summary>
        /// The SELECT given to this adapter fixes the columns Table receives, and its Insert and
        /// Update commands are what Update runs for added and changed rows.
        /// </summary>
        OleDbDataAdapter Adapter = null;
        /// <summary>
        /// One connection is shared by the SELECT and all three commands of this adapter.
        /// </summary>
        OleDbConnection Connection = null;
        /// <summary>
        /// IDs of rows removed by Delete that already exist in the database. Delete fills the list
        /// and Update drains it.
        /// </summary>
        List<int> deleted = new List<int>();
        /// <summary>
        /// The commands are wired first and Fill runs last, so Table holds every row when the
        /// constructor returns. A failure in Connect, GetColumn or Fill is thrown out of the
        /// constructor, and then no adapter object exists.
        /// </summary>
        public ZPModuleExportDatabaseProfilesAdapter()
        {
            // The column names passed to GetColumn must match the names in this table definition,
            // because each parameter takes its type and length from it.
            MdbTableClass mdbTable = TablesDefinition.ZPModuleExportDatabaseProfiles;
            Connection = OledbConnectionClass.Connect(Config.Path, Config.Password);
            Adapter = new OleDbDataAdapter(@"SELECT ID, NAME, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, DOTAZ_TABULKA, DOTAZ_SLOUPEC_ID, DOTAZ_SLOUPEC_IC, DOTAZ_SLOUPEC_RC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_ADRESA, DOTAZ_SLOUPEC_SYSTEM, DOTAZ_SLOUPEC_POZNAMKA, DOTAZ_SLOUPEC_DLUH, DOTAZ_SLOUPEC_TYP, DOTAZ_VLASTNI, DOTAZ_SLOUPEC_UZIVATEL_SKUPINA, PRIPOJENI_TYP_SPOJENI, DOTAZ_SLOUPEC_STATUS_TEXT FROM ZPModuleExportDatabaseProfiles", Connection);
            // OleDb binds the ? markers by position, not by name. The names given to
            // Parameters.Add are only labels, so the parameters must be added in exactly the order
            // the columns appear in the INSERT.
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandText = "INSERT INTO ZPModuleExportDatabaseProfiles (ID, NAME, EXPORT_WHEN, NEXT_EXPORT, LAST_EXPORT, LAST_ID, SKUPINA, UZIVATEL, PW, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO, PRIPOJENI_VLASTNI, DOTAZ_TABULKA, DOTAZ_SLOUPEC_ID, DOTAZ_SLOUPEC_IC, DOTAZ_SLOUPEC_RC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_ADRESA, DOTAZ_SLOUPEC_SYSTEM, DOTAZ_SLOUPEC_POZNAMKA, DOTAZ_SLOUPEC_DLUH, DOTAZ_SLOUPEC_TYP, DOTAZ_VLASTNI, DOTAZ_SLOUPEC_UZIVATEL_SKUPINA, PRIPOJENI_TYP_SPOJENI, DOTAZ_SLOUPEC_STATUS_TEXT) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            // The last argument is the source column, so at Update time each added row supplies
            // its own ID value here.
            Adapter.InsertCommand.Parameters.Add("ID", mdbTable.GetColumn("ID").GetOledbType, mdbTable.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("NAME", mdbTable.GetColumn("NAME").GetOledbType, mdbTable.GetColumn("NAME").Length, "NAME");
            Adapter.InsertCommand.Parameters.Add("EXPORT_WHEN", mdbTable.GetColumn("EXPORT_WHEN").GetOledbType, mdbTable.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            Adapter.InsertCommand.Parameters.Add("NEXT_EXPORT", mdbTable.GetColumn("NEXT_EXPORT").GetOledbType, mdbTable.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            Adapter.InsertCommand.Parameters.Add("LAST_EXPORT", mdbTable.GetColumn("LAST_EXPORT").GetOledbType, mdbTable.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            Adapter.InsertCommand.Parameters.Add("LAST_ID", mdbTable.GetColumn("LAST_ID").GetOledbType, mdbTable.GetColumn("LAST_ID").Length, "LAST_ID");
            Adapter.InsertCommand.Parameters.Add("SKUPINA", mdbTable.GetColumn("SKUPINA").GetOledbType, mdbTable.GetColumn("SKUPINA").Length, "SKUPINA");
            Adapter.InsertCommand.Parameters.Add("UZIVATEL", mdbTable.GetColumn("UZIVATEL").GetOledbType, mdbTable.GetColumn("UZIVATEL").Length, "UZIVATEL");
            Adapter.InsertCommand.Parameters.Add("PW", mdbTable.GetColumn("PW").GetOledbType, mdbTable.GetColumn("PW").Length, "PW");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", mdbTable.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, mdbTable.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_ADRESA", mdbTable.GetColumn("PRIPOJENI_ADRESA").GetOledbType, mdbTable.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_DATABAZE", mdbTable.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, mdbTable.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", mdbTable.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, mdbTable.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_HESLO", mdbTable.GetColumn("PRIPOJENI_HESLO").GetOledbType, mdbTable.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_VLASTNI", mdbTable.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, mdbTable.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_TABULKA", mdbTable.GetColumn("DOTAZ_TABULKA").GetOledbType, mdbTable.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_ID", mdbTable.GetColumn("DOTAZ_SLOUPEC_ID").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_ID").Length, "DOTAZ_SLOUPEC_ID");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_IC", mdbTable.GetColumn("DOTAZ_SLOUPEC_IC").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_IC").Length, "DOTAZ_SLOUPEC_IC");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_RC", mdbTable.GetColumn("DOTAZ_SLOUPEC_RC").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_RC").Length, "DOTAZ_SLOUPEC_RC");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_NAZEV", mdbTable.GetColumn("DOTAZ_SLOUPEC_NAZEV").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_NAZEV").Length, "DOTAZ_SLOUPEC_NAZEV");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_ADRESA", mdbTable.GetColumn("DOTAZ_SLOUPEC_ADRESA").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_ADRESA").Length, "DOTAZ_SLOUPEC_ADRESA");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_SYSTEM", mdbTable.GetColumn("DOTAZ_SLOUPEC_SYSTEM").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_SYSTEM").Length, "DOTAZ_SLOUPEC_SYSTEM");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_POZNAMKA", mdbTable.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").Length, "DOTAZ_SLOUPEC_POZNAMKA");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_DLUH", mdbTable.GetColumn("DOTAZ_SLOUPEC_DLUH").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_DLUH").Length, "DOTAZ_SLOUPEC_DLUH");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_TYP", mdbTable.GetColumn("DOTAZ_SLOUPEC_TYP").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_TYP").Length, "DOTAZ_SLOUPEC_TYP");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_VLASTNI", mdbTable.GetColumn("DOTAZ_VLASTNI").GetOledbType, mdbTable.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", mdbTable.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").Length, "DOTAZ_SLOUPEC_UZIVATEL_SKUPINA");
            Adapter.InsertCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", mdbTable.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, mdbTable.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");
            Adapter.InsertCommand.Parameters.Add("DOTAZ_SLOUPEC_STATUS_TEXT", mdbTable.GetColumn("DOTAZ_SLOUPEC_STATUS_TEXT").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_STATUS_TEXT").Length, "DOTAZ_SLOUPEC_STATUS_TEXT");
            // The SET values come first and ID comes last, because the WHERE ID = ? marker follows
            // all the SET markers in the text.
            Adapter.UpdateCommand = new OleDbCommand();
            Adapter.UpdateCommand.CommandText = "UPDATE ZPModuleExportDatabaseProfiles SET NAME = ?, EXPORT_WHEN = ?, NEXT_EXPORT = ?, LAST_EXPORT = ?, LAST_ID = ?, SKUPINA = ?, UZIVATEL = ?, PW = ?, PRIPOJENI_TYP_SERVERU = ?, PRIPOJENI_ADRESA = ?, PRIPOJENI_DATABAZE = ?, PRIPOJENI_UZIV_JMENO = ?, PRIPOJENI_HESLO = ?, PRIPOJENI_VLASTNI = ?, DOTAZ_TABULKA = ?, DOTAZ_SLOUPEC_ID = ?, DOTAZ_SLOUPEC_IC = ?, DOTAZ_SLOUPEC_RC = ?, DOTAZ_SLOUPEC_NAZEV = ?, DOTAZ_SLOUPEC_ADRESA = ?, DOTAZ_SLOUPEC_SYSTEM = ?, DOTAZ_SLOUPEC_POZNAMKA = ?, DOTAZ_SLOUPEC_DLUH = ?, DOTAZ_SLOUPEC_TYP = ?, DOTAZ_VLASTNI = ?, DOTAZ_SLOUPEC_UZIVATEL_SKUPINA = ?, PRIPOJENI_TYP_SPOJENI = ?, DOTAZ_SLOUPEC_STATUS_TEXT = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            Adapter.UpdateCommand.Parameters.Add("NAME", mdbTable.GetColumn("NAME").GetOledbType, mdbTable.GetColumn("NAME").Length, "NAME");
            Adapter.UpdateCommand.Parameters.Add("EXPORT_WHEN", mdbTable.GetColumn("EXPORT_WHEN").GetOledbType, mdbTable.GetColumn("EXPORT_WHEN").Length, "EXPORT_WHEN");
            Adapter.UpdateCommand.Parameters.Add("NEXT_EXPORT", mdbTable.GetColumn("NEXT_EXPORT").GetOledbType, mdbTable.GetColumn("NEXT_EXPORT").Length, "NEXT_EXPORT");
            Adapter.UpdateCommand.Parameters.Add("LAST_EXPORT", mdbTable.GetColumn("LAST_EXPORT").GetOledbType, mdbTable.GetColumn("LAST_EXPORT").Length, "LAST_EXPORT");
            Adapter.UpdateCommand.Parameters.Add("LAST_ID", mdbTable.GetColumn("LAST_ID").GetOledbType, mdbTable.GetColumn("LAST_ID").Length, "LAST_ID");
            Adapter.UpdateCommand.Parameters.Add("SKUPINA", mdbTable.GetColumn("SKUPINA").GetOledbType, mdbTable.GetColumn("SKUPINA").Length, "SKUPINA");
            Adapter.UpdateCommand.Parameters.Add("UZIVATEL", mdbTable.GetColumn("UZIVATEL").GetOledbType, mdbTable.GetColumn("UZIVATEL").Length, "UZIVATEL");
            Adapter.UpdateCommand.Parameters.Add("PW", mdbTable.GetColumn("PW").GetOledbType, mdbTable.GetColumn("PW").Length, "PW");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SERVERU", mdbTable.GetColumn("PRIPOJENI_TYP_SERVERU").GetOledbType, mdbTable.GetColumn("PRIPOJENI_TYP_SERVERU").Length, "PRIPOJENI_TYP_SERVERU");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_ADRESA", mdbTable.GetColumn("PRIPOJENI_ADRESA").GetOledbType, mdbTable.GetColumn("PRIPOJENI_ADRESA").Length, "PRIPOJENI_ADRESA");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_DATABAZE", mdbTable.GetColumn("PRIPOJENI_DATABAZE").GetOledbType, mdbTable.GetColumn("PRIPOJENI_DATABAZE").Length, "PRIPOJENI_DATABAZE");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_UZIV_JMENO", mdbTable.GetColumn("PRIPOJENI_UZIV_JMENO").GetOledbType, mdbTable.GetColumn("PRIPOJENI_UZIV_JMENO").Length, "PRIPOJENI_UZIV_JMENO");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_HESLO", mdbTable.GetColumn("PRIPOJENI_HESLO").GetOledbType, mdbTable.GetColumn("PRIPOJENI_HESLO").Length, "PRIPOJENI_HESLO");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_VLASTNI", mdbTable.GetColumn("PRIPOJENI_VLASTNI").GetOledbType, mdbTable.GetColumn("PRIPOJENI_VLASTNI").Length, "PRIPOJENI_VLASTNI");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_TABULKA", mdbTable.GetColumn("DOTAZ_TABULKA").GetOledbType, mdbTable.GetColumn("DOTAZ_TABULKA").Length, "DOTAZ_TABULKA");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_ID", mdbTable.GetColumn("DOTAZ_SLOUPEC_ID").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_ID").Length, "DOTAZ_SLOUPEC_ID");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_IC", mdbTable.GetColumn("DOTAZ_SLOUPEC_IC").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_IC").Length, "DOTAZ_SLOUPEC_IC");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_RC", mdbTable.GetColumn("DOTAZ_SLOUPEC_RC").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_RC").Length, "DOTAZ_SLOUPEC_RC");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_NAZEV", mdbTable.GetColumn("DOTAZ_SLOUPEC_NAZEV").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_NAZEV").Length, "DOTAZ_SLOUPEC_NAZEV");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_ADRESA", mdbTable.GetColumn("DOTAZ_SLOUPEC_ADRESA").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_ADRESA").Length, "DOTAZ_SLOUPEC_ADRESA");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_SYSTEM", mdbTable.GetColumn("DOTAZ_SLOUPEC_SYSTEM").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_SYSTEM").Length, "DOTAZ_SLOUPEC_SYSTEM");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_POZNAMKA", mdbTable.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_POZNAMKA").Length, "DOTAZ_SLOUPEC_POZNAMKA");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_DLUH", mdbTable.GetColumn("DOTAZ_SLOUPEC_DLUH").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_DLUH").Length, "DOTAZ_SLOUPEC_DLUH");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_TYP", mdbTable.GetColumn("DOTAZ_SLOUPEC_TYP").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_TYP").Length, "DOTAZ_SLOUPEC_TYP");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_VLASTNI", mdbTable.GetColumn("DOTAZ_VLASTNI").GetOledbType, mdbTable.GetColumn("DOTAZ_VLASTNI").Length, "DOTAZ_VLASTNI");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", mdbTable.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA").Length, "DOTAZ_SLOUPEC_UZIVATEL_SKUPINA");
            Adapter.UpdateCommand.Parameters.Add("PRIPOJENI_TYP_SPOJENI", mdbTable.GetColumn("PRIPOJENI_TYP_SPOJENI").GetOledbType, mdbTable.GetColumn("PRIPOJENI_TYP_SPOJENI").Length, "PRIPOJENI_TYP_SPOJENI");
            Adapter.UpdateCommand.Parameters.Add("DOTAZ_SLOUPEC_STATUS_TEXT", mdbTable.GetColumn("DOTAZ_SLOUPEC_STATUS_TEXT").GetOledbType, mdbTable.GetColumn("DOTAZ_SLOUPEC_STATUS_TEXT").Length, "DOTAZ_SLOUPEC_STATUS_TEXT");
            // The parameter takes the row's current ID value. If ID is edited in Table, the UPDATE
            // targets the row with the new ID and not the loaded one.
            Adapter.UpdateCommand.Parameters.Add("ID", mdbTable.GetColumn("ID").GetOledbType, mdbTable.GetColumn("ID").Length, "ID");
            // The adapter uses this command only for rows marked Deleted through DataRow.Delete.
            // Delete below detaches rows instead, so those rows never reach this command.
            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandText = "DELETE FROM ZPModuleExportDatabaseProfiles WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", mdbTable.GetColumn("ID").GetOledbType, mdbTable.GetColumn("ID").Length, "ID");
            // No primary key is set on this table, so Rows.Find cannot be used on it, and
            // duplicate IDs in Table are not rejected.
            Table = new DataTable();
            Adapter.Fill(Table);
        }
        /// <summary>Максимальный ID в таблице ZPModuleExportDatabaseProfiles</summary>
        public int GetMaxID
        {
            get
            {
                // MAX runs over the rows currently in Table. That includes added rows that are not
                // saved yet and excludes rows already removed by Delete. For IDs 3 and 9 the
                // result is 9.
                object v = Table.Compute("MAX(ID)", "");
                // An empty table gives DBNull, so the result is 0.
                if (v != null && v != DBNull.Value)
                {
                    return Convert.ToInt32(v);
                }
                else
                    return 0;
            }
        }
        /// <summary>
        /// Удаление из датасета
        /// </summary>
        /// <param name="index">позиция удаляемого элемента</param>
        public void Delete(int index)
        {
            // A row in the Added state exists only in memory, so it is dropped without queuing a
            // database delete. A loaded row with ID 5 queues 5. The index must be within
            // Rows.Count, otherwise the indexer throws.
            if (Table.Rows[index].RowState != DataRowState.Added)
                deleted.Add(Convert.ToInt32(Table.Rows[index]["ID"]));
            // RemoveAt detaches the row completely instead of marking it Deleted. Adapter.Update
            // therefore never sees it, which is why its ID is queued in deleted.
            Table.Rows.RemoveAt(index);
        }
        /// <summary>
        /// Обновление данных в таблице
        /// </summary>
        public void Update()
        {
            // The remembered deletions are written first and inserts and changes afterwards. The
            // removed rows are no longer in Table, so the adapter's DeleteCommand is never used
            // for them.
            foreach (int id in deleted)
            {
                // Each queued ID is sent as its own DELETE through MdbClient with the configured
                // path and password, not through Adapter or Connection. The ID is an int formatted
                // straight into the text.
                DatabaseResult result = MdbClient.ExecuteNonQuery(string.Format("DELETE FROM ZPModuleExportDatabaseProfiles WHERE ID = {0}", id), Config.Path, Config.Password);
                // When one delete fails, its exception is thrown before Clear and before
                // Adapter.Update. The IDs already deleted stay in the list and are sent again on
                // the next Update, and no insert or change is written.
                if (result.State == DatabaseResult.StateEnum.Error)
                    throw result.Exception;
            }
            // The list is cleared only after every queued delete has succeeded.
            deleted.Clear();
            // Added rows go through InsertCommand and modified rows through UpdateCommand. The
            // adapter then accepts the changes, so a second call does not write the same rows
            // again.
            Adapter.Update(Table);
        }
    }
    /// <summary>
    /// Данные для таблицы [ZPModuleExportDatabaseSledIdent]
    /// </summary>
    class ZPModuleExportDatabaseSledIdentAdapter
    {
        /// <summary>
        /// Объект DataTable
        /// </summary>
        public DataTable Table = null;
        /// <summary>
        /// The SELECT given to this adapter defines Table's four columns, and its commands are used
        /// by Update.
        /// </summary>
        OleDbDataAdapter Adapter = null;
        /// <summary>
        /// One connection is shared by the SELECT and all three commands of this adapter.
        /// </summary>
        OleDbConnection Connection = null;
        /// <summary>
        /// This holds the highest ID handed out so far. The constructor sets it once from the
        /// loaded rows and only Add raises it afterwards, so rows added to Table by other means do
        /// not move it.
        /// </summary>
        int LastID = 0;
        public ZPModuleExportDatabaseSledIdentAdapter()
        {
            MdbTableClass mdbTable = TablesDefinition.ZPModuleExportDatabaseSledIdent;
            Connection = OledbConnectionClass.Connect(Config.Path, Config.Password);
            Adapter = new OleDbDataAdapter(@"SELECT ID, PROFILE_ID, IDENTIFIKATOR, LASTID FROM ZPModuleExportDatabaseSledIdent", Connection);
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandText = "INSERT INTO ZPModuleExportDatabaseSledIdent (ID, PROFILE_ID, IDENTIFIKATOR, LASTID) VALUES(?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            Adapter.InsertCommand.Parameters.Add("ID", mdbTable.GetColumn("ID").GetOledbType, mdbTable.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("PROFILE_ID", mdbTable.GetColumn("PROFILE_ID").GetOledbType, mdbTable.GetColumn("PROFILE_ID").Length, "PROFILE_ID");
            Adapter.InsertCommand.Parameters.Add("IDENTIFIKATOR", mdbTable.GetColumn("IDENTIFIKATOR").GetOledbType, mdbTable.GetColumn("IDENTIFIKATOR").Length, "IDENTIFIKATOR");
            Adapter.InsertCommand.Parameters.Add("LASTID", mdbTable.GetColumn("LASTID").GetOledbType, mdbTable.GetColumn("LASTID").Length, "LASTID");
            Adapter.UpdateCommand = new OleDbCommand();
            // Only LASTID is written for changed rows. Edits to PROFILE_ID or IDENTIFIKATOR on an
            // existing row stay in Table and are not saved by Update.
            Adapter.UpdateCommand.CommandText = "UPDATE ZPModuleExportDatabaseSledIdent SET LASTID = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            Adapter.UpdateCommand.Parameters.Add("LASTID", mdbTable.GetColumn("LASTID").GetOledbType, mdbTable.GetColumn("LASTID").Length, "LASTID");
            // ID is added last because the WHERE ID = ? marker comes after the SET marker, and
            // OleDb binds by position.
            Adapter.UpdateCommand.Parameters.Add("ID", mdbTable.GetColumn("ID").GetOledbType, mdbTable.GetColumn("ID").Length, "ID");
            Adapter.DeleteCommand = new OleDbCommand();
            // The adapter uses this command for rows marked Deleted through DataRow.Delete on
            // Table.
            Adapter.DeleteCommand.CommandText = "DELETE FROM ZPModuleExportDatabaseSledIdent WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", mdbTable.GetColumn("ID").GetOledbType, mdbTable.GetColumn("ID").Length, "ID");
            Table = new DataTable();
            Adapter.Fill(Table);
            // The key is set after Fill so that it is built from the loaded rows. Setting it
            // throws if loaded IDs repeat or are null. From then on Rows.Find works, and adding a
            // row with an existing ID throws.
            Table.PrimaryKey = new DataColumn[] { Table.Columns["ID"] };
            // This runs after Fill, so the counter starts from the highest ID already stored.
            LastID = ComputeLastUserEventID();
        }
        /// <summary>
        /// Добавить
        /// </summary>
        public void Add(int ProfileID, string Identifikator, int LastIDValue)
        {
            // The new row is created with Table's schema, so these column names must match the
            // SELECT.
            DataRow item = Table.NewRow();
            // The ID is pre-incremented. With loaded IDs up to 7, the first Add uses 8 and the
            // next uses 9. An empty table starts at 1.
            item["ID"] = ++LastID;
            item["PROFILE_ID"] = ProfileID;
            item["IDENTIFIKATOR"] = Identifikator;
            item["LASTID"] = LastIDValue;
            // Adding the row puts it in the Added state. It stays only in memory until Update
            // sends it through InsertCommand.
            Table.Rows.Add(item);
        }
        /// <summary>
        /// Поиск строки
        /// </summary>
        public DataRow Find(int ID)
        {
            // The lookup uses the ID primary key set in the constructor and returns null when no
            // row has that ID. Rows added by Add can be found before Update.
            return Table.Rows.Find(ID);
        }
        /// <summary>
        /// Обновление данных в таблице
        /// </summary>
        public void Update()
        {
            // Added rows are inserted, modified rows have only LASTID written, and rows marked
            // Deleted are removed. The adapter then accepts the changes.
            Adapter.Update(Table);
        }
        /// <summary>
        /// Вычислим последний ID идентификатора
        /// </summary>
        public int ComputeLastUserEventID()
        {
            // MAX runs over the rows currently in Table, and an empty table gives DBNull, which
            // returns 0.
            object v = Table.Compute("MAX(ID)", "");
            if (v != null && v != DBNull.Value)
            {
                // This is an unboxing cast, so it requires the ID column to be loaded as Int32.
                // Any other numeric type makes it throw instead of converting.
                return (int)v;
            }
            else
                return 0;
        }
    }

}
