/*
 * Loads every row of MIRModuleImportFileProfilesDPH from the database at Config.Path into a
 * DataTable and writes edits back. The constructor opens the connection, builds an
 * OleDbDataAdapter whose insert, update and delete commands take parameter types and lengths from
 * the table definition, and fills Table. Callers edit Table, remove rows through Delete, then call
 * Update, which first deletes the recorded IDs one at a time and then lets the adapter write added
 * and modified rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Monitoring.Databases.Config;
using MdbObjectType;

namespace Monitoring.Adapters
{
    class MIRModuleImportFileProfilesAdapterDPH
    {
        /// <summary>
        /// Public so callers can edit rows directly, but a row taken out with Rows.RemoveAt outside
        /// Delete leaves no ID for Update to delete.
        /// </summary>
        public DataTable Table = null;
        OleDbDataAdapter Adapter = null;
        OleDbConnection Connection = null;
        /// <summary>
        /// IDs of removed rows that already existed in the database; Delete fills it and Update
        /// empties it only after every delete succeeds.
        /// </summary>
        List<int> deleted = new List<int>();

        public MIRModuleImportFileProfilesAdapterDPH()
        {
            MdbTableClass cTable = TablesDefinition.MIRModuleImportFileProfilesDPH;
            Connection = OledbConnectionClass.Connect(Config.Path, Config.Password);

            this.Adapter = new OleDbDataAdapter("SELECT ID, NAZEV, SOUBOR, XML_TAG, STRUKTURA_CSV, STRUKTURA_XML, UZIVATEL FROM MIRModuleImportFileProfilesDPH", this.Connection);

            // insert command
            this.Adapter.InsertCommand = new OleDbCommand();
            this.Adapter.InsertCommand.CommandText = "INSERT INTO MIRModuleImportFileProfilesDPH (ID, NAZEV, SOUBOR, XML_TAG, STRUKTURA_CSV, STRUKTURA_XML, UZIVATEL) VALUES(?, ?, ?, ?, ?, ?, ?)";
            this.Adapter.InsertCommand.Connection = this.Connection;
            // OleDb binds '?' placeholders by position, so parameters must follow the column order
            // of the VALUES list; the last argument maps each one to its DataRow field.
            this.Adapter.InsertCommand.Parameters.Add("ID", cTable.GetColumn("ID").GetOledbType, cTable.GetColumn("ID").Length, "ID");
            this.Adapter.InsertCommand.Parameters.Add("NAZEV", cTable.GetColumn("NAZEV").GetOledbType, cTable.GetColumn("NAZEV").Length, "NAZEV");
            this.Adapter.InsertCommand.Parameters.Add("SOUBOR", cTable.GetColumn("SOUBOR").GetOledbType, cTable.GetColumn("SOUBOR").Length, "SOUBOR");
            this.Adapter.InsertCommand.Parameters.Add("XML_TAG", cTable.GetColumn("XML_TAG").GetOledbType, cTable.GetColumn("XML_TAG").Length, "XML_TAG");
            this.Adapter.InsertCommand.Parameters.Add("STRUKTURA_CSV", cTable.GetColumn("STRUKTURA_CSV").GetOledbType, cTable.GetColumn("STRUKTURA_CSV").Length, "STRUKTURA_CSV");
            this.Adapter.InsertCommand.Parameters.Add("STRUKTURA_XML", cTable.GetColumn("STRUKTURA_XML").GetOledbType, cTable.GetColumn("STRUKTURA_XML").Length, "STRUKTURA_XML");
            this.Adapter.InsertCommand.Parameters.Add("UZIVATEL", cTable.GetColumn("UZIVATEL").GetOledbType, cTable.GetColumn("UZIVATEL").Length, "UZIVATEL");

            // update command
            this.Adapter.UpdateCommand = new OleDbCommand();
            this.Adapter.UpdateCommand.CommandText = "UPDATE MIRModuleImportFileProfilesDPH SET NAZEV = ?, SOUBOR = ?, XML_TAG = ?, STRUKTURA_CSV = ?, STRUKTURA_XML = ?, UZIVATEL = ? WHERE ID = ?";
            this.Adapter.UpdateCommand.Connection = this.Connection;
            this.Adapter.UpdateCommand.Parameters.Add("NAZEV", cTable.GetColumn("NAZEV").GetOledbType, cTable.GetColumn("NAZEV").Length, "NAZEV");
            this.Adapter.UpdateCommand.Parameters.Add("SOUBOR", cTable.GetColumn("SOUBOR").GetOledbType, cTable.GetColumn("SOUBOR").Length, "SOUBOR");
            this.Adapter.UpdateCommand.Parameters.Add("XML_TAG", cTable.GetColumn("XML_TAG").GetOledbType, cTable.GetColumn("XML_TAG").Length, "XML_TAG");
            this.Adapter.UpdateCommand.Parameters.Add("STRUKTURA_CSV", cTable.GetColumn("STRUKTURA_CSV").GetOledbType, cTable.GetColumn("STRUKTURA_CSV").Length, "STRUKTURA_CSV");
            this.Adapter.UpdateCommand.Parameters.Add("STRUKTURA_XML", cTable.GetColumn("STRUKTURA_XML").GetOledbType, cTable.GetColumn("STRUKTURA_XML").Length, "STRUKTURA_XML");
            this.Adapter.UpdateCommand.Parameters.Add("UZIVATEL", cTable.GetColumn("UZIVATEL").GetOledbType, cTable.GetColumn("UZIVATEL").Length, "UZIVATEL");
            // ID goes last because it fills the WHERE placeholder after the six SET placeholders.
            this.Adapter.UpdateCommand.Parameters.Add("ID", cTable.GetColumn("ID").GetOledbType, cTable.GetColumn("ID").Length, "ID");

            // delete command
            this.Adapter.DeleteCommand = new OleDbCommand();
            this.Adapter.DeleteCommand.CommandText = "DELETE FROM MIRModuleImportFileProfilesDPH WHERE ID = ?";
            this.Adapter.DeleteCommand.Connection = this.Connection;
            this.Adapter.DeleteCommand.Parameters.Add("ID", cTable.GetColumn("ID").GetOledbType, cTable.GetColumn("ID").Length, "ID");

            this.Table = new DataTable();
            this.Adapter.Fill(this.Table);
        }

        /// <summary>Vrati maximalni ID</summary>
        public int GetMaxID
        {
            get
            {
                // The empty filter covers every row still in Table, so for IDs 3 and 7 the result
                // is 7; on an empty table MAX yields DBNull and 0 is returned.
                Object max = Table.Compute("MAX(ID)", "");
                if (max != null && !max.Equals(System.DBNull.Value))
                    return Convert.ToInt32(max);
                return 0;
            }
        }

        /// <summary>Smaze radek i z databaze</summary>
        /// <param name="index">index radku</param>
        public void Delete(int index)
        {
            // An Added row was never written, so dropping it from Table is enough; any other row's
            // ID is kept because RemoveAt takes the row out entirely and Update would otherwise
            // not know it existed.
            if (!Table.Rows[index].RowState.Equals(DataRowState.Added))
                deleted.Add(Convert.ToInt32(Table.Rows[index]["ID"]));
            Table.Rows.RemoveAt(index);
        }

        /// <summary>
        /// Provede zmeny
        /// </summary>
        public void Update()
        {
            // The removed IDs are deleted one by one first. Inserts and updates are written after.
            foreach(int d in deleted)
            {
                // Each ID gets its own DELETE statement run through MdbClient, and the first
                // failure throws, leaving earlier deletes done and the list uncleared, so the next
                // Update runs every recorded delete again.
                DatabaseResult res = MdbClient.ExecuteNonQuery(string.Format("DELETE FROM MIRModuleImportFileProfilesDPH WHERE ID = {0}", d), Config.Path, Config.Password);
                if (res.State == DatabaseResult.StateEnum.Error)
                    throw res.Exception;
            }
            deleted.Clear();

            // Writes Added and Modified rows and accepts their changes, so a second call with no
            // new edits writes nothing.
            this.Adapter.Update(this.Table);
        }

    }
}
