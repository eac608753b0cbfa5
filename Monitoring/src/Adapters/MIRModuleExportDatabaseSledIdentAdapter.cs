using System.Data.OleDb;
namespace Monitoring.Adapters
{
    using Monitoring.Databases.Config;
    using System;
    using System.Data;

    /// <summary>
    /// Adapter over the table that stores, for each profile and identifier, the last exported
    /// record number. Table has ID as its primary key, so Find works, and new IDs are issued from
    /// an in-memory counter.
    /// </summary>
    internal class MIRModuleExportDatabaseSledIdentAdapter
    {
        public DataTable Table = null;
        private OleDbDataAdapter Adapter = null;
        private OleDbConnection Connection = null;

        /// <summary>
        /// Poslední hodnota primárního ID v tabulce (při žádném řádku 0), zvyšuje se při každém přidání řádku
        /// </summary>
        private int LastID = 0;


        public MIRModuleExportDatabaseSledIdentAdapter()
        {
            // Only the column type and length metadata from ccc are used to build parameters. The
            // SQL text names the table directly.
            MdbObjectType.MdbTableClass ccc = TablesDefinition.MIRModuleExportDatabaseSledIdent;
            Connection = OledbConnectionClass.Connect(Config.Path, Config.Password);
            Adapter = new OleDbDataAdapter(@"SELECT ID, PROFILE_ID, IDENTIFIKATOR, LASTID FROM MIRModuleExportDatabaseSledIdent", Connection);
            //Insert příkaz
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandText = @"INSERT INTO MIRModuleExportDatabaseSledIdent (ID, PROFILE_ID, IDENTIFIKATOR, LASTID) VALUES(?, ?, ?, ?)";
            Adapter.InsertCommand.Connection = Connection;
            Adapter.InsertCommand.Parameters.Add("ID", ccc.GetColumn("ID").GetOledbType, ccc.GetColumn("ID").Length, "ID");
            Adapter.InsertCommand.Parameters.Add("PROFILE_ID", ccc.GetColumn("PROFILE_ID").GetOledbType, ccc.GetColumn("PROFILE_ID").Length, "PROFILE_ID");
            Adapter.InsertCommand.Parameters.Add("IDENTIFIKATOR", ccc.GetColumn("IDENTIFIKATOR").GetOledbType, ccc.GetColumn("IDENTIFIKATOR").Length, "IDENTIFIKATOR");
            Adapter.InsertCommand.Parameters.Add("LASTID", ccc.GetColumn("LASTID").GetOledbType, ccc.GetColumn("LASTID").Length, "LASTID");
            //Update příkaz
            Adapter.UpdateCommand = new OleDbCommand();
            // Only LASTID can be changed through the adapter. Edits to PROFILE_ID or IDENTIFIKATOR
            // on existing rows are never saved.
            Adapter.UpdateCommand.CommandText = @"UPDATE MIRModuleExportDatabaseSledIdent SET LASTID = ? WHERE ID = ?";
            Adapter.UpdateCommand.Connection = Connection;
            Adapter.UpdateCommand.Parameters.Add("LASTID", ccc.GetColumn("LASTID").GetOledbType, ccc.GetColumn("LASTID").Length, "LASTID");
            Adapter.UpdateCommand.Parameters.Add("ID", ccc.GetColumn("ID").GetOledbType, ccc.GetColumn("ID").Length, "ID");
            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandText = @"DELETE FROM MIRModuleExportDatabaseSledIdent WHERE ID = ?";
            Adapter.DeleteCommand.Connection = Connection;
            Adapter.DeleteCommand.Parameters.Add("ID", ccc.GetColumn("ID").GetOledbType, ccc.GetColumn("ID").Length, "ID");
            Table = new DataTable();
            Adapter.Fill(Table);
            // Set after Fill so Find can look up rows by ID. If duplicate IDs were loaded, this
            // line throws.
            Table.PrimaryKey = new DataColumn[] { Table.Columns["ID"] };
            // Seeds the counter from the loaded rows, so the first Add on an empty table gives ID
            // 1 and a table with max ID 7 gives 8 next.
            LastID = ComputeLastUserEventID();
        }


        /// <summary>
        /// Nastaví řádek vstupními daty a přidá do tabulky
        /// </summary>
        /// <param name="ProfileID">ID profilu, pro který je identifikátor</param>
        /// <param name="Identifikator">Identifikátor - hodnota číselníku identifikátorů (nemusí být číslo)</param>
        /// <param name="LastIDValue">LastID pro daný identifikátor</param>
        public void Add(int ProfileID, string Identifikator, int LastIDValue)
        {
            // NewRow only creates a detached row with the table's schema. It is not part of Table
            // until Rows.Add below.
            DataRow adding = Table.NewRow();
            // The pre-increment makes the stored counter always equal the last ID handed out. The
            // counter never decreases, so IDs are not reused within this instance even after rows
            // are removed.
            adding["ID"] = ++LastID;
            adding["PROFILE_ID"] = ProfileID;
            adding["IDENTIFIKATOR"] = Identifikator;
            adding["LASTID"] = LastIDValue;
            Table.Rows.Add(adding);
        }


        /// <summary>
        /// Vyhledá řádek se zadaným ID
        /// </summary>
        /// <param name="ID">Hledané primární ID</param>
        /// <returns>Vrací řádek s daným primárním ID</returns>
        public DataRow Find(int ID)
        {
            // Returns null when no row has this ID. This relies on the primary key set in the
            // constructor.
            return Table.Rows.Find(ID);
        }


        /// <summary>
        /// Uloží do databáze provedené změny
        /// </summary>
        public void Update()
        {
            Adapter.Update(Table);
        }


        /// <summary>
        /// Vrací nejvyšší hodnotu primárního ID v tabulce (při žádném řádku 0)
        /// </summary>
        public int ComputeLastUserEventID()
        {
            object y = Table.Compute("MAX(ID)", "");
            if (y != null && y != DBNull.Value)
            {
                // A direct cast, unlike Convert in the other adapter. It assumes the ID column is
                // loaded as Int32 and throws InvalidCastException for any other numeric type.
                return (int)y;
            }
            return 0;
        }
    }
}
