/*
 * Wraps several OLE DB tables in small adapter classes. Each adapter loads its table into memory,
 * collects inserts or changes there, and writes them back with OleDbDataAdapter.Update. Each
 * constructor opens a connection for its database path, fills a DataTable, then builds the insert
 * or update command from the loaded column schema, so the fill must come before the command is
 * prepared. The two history adapters assign IDs themselves by counting up from the highest ID
 * found at load time. The last-update adapter edits existing rows only. The SpisZnTemp adapter
 * empties its database table on construction and keeps values unique in memory.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Monitoring.Databases.Vysledky;
using Monitoring.Databases.HistorieSouboruDPH;

namespace Monitoring.DatabasesIR
{
    class AdapterHistorieDICDPH
    {
        //* Adapter data objects
        private OleDbDataAdapter Adapter = null;
        private DataTable Table = null;
        /// <summary>
        /// Highest ID handed out so far. It is seeded from MAX(ID) of the loaded rows and only ever
        /// incremented.
        /// </summary>
        private int LastID = 0;

        public AdapterHistorieDICDPH()
        {
            Adapter = new OleDbDataAdapter("SELECT ID, DIC, ID_FILE FROM HistorieDICDPH", OledbConnectionClass.Connect(Monitoring.Databases.HistorieSouboruDPH.HistorieSouboruDPH.Path, Monitoring.Databases.HistorieSouboruDPH.HistorieSouboruDPH.Password));
            Table = new DataTable();
            // Fill loads every existing row, since the SELECT has no WHERE. The parameter schema
            // and LastID below both depend on these rows and columns.
            Adapter.Fill(Table);

            Table.TableName = "HistorieDICDPH";
            // Must follow Fill, because the parameters take their OleDb type and size from the
            // filled columns' DataType and MaxLength.
            prepareInsertCommand();
            LastID = ComputeLastUserEventID();
        }

        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = CommandType.Text;
            // Shares the select command's connection, so inserts go to the same database that was
            // read.
            Adapter.InsertCommand.Connection = Adapter.SelectCommand.Connection;
            Adapter.InsertCommand.CommandText = "INSERT INTO HistorieDICDPH (ID, DIC, ID_FILE) VALUES(?, ?, ?)";

            Adapter.InsertCommand.Parameters.Clear();

            // OLE DB binds '?' markers by position, so this order must match the column list in
            // the INSERT text. Each parameter's source column pulls its value from the row being
            // inserted.
            string[] columnNames = { "ID", "DIC", "ID_FILE" };
            
            int t = 0;
            for (int i = 0; i < columnNames.Length; i++)
            {
                t++;
                Adapter.InsertCommand.Parameters.Add("p" + i.ToString(), Common.OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[columnNames[i]].DataType), Table.Columns[columnNames[i]].MaxLength, columnNames[i]);
            }
        }

        /// <summary>
        /// Only appends a new row with the next ID; it does not look for an existing DIC. Nothing
        /// reaches the database until Update.
        /// </summary>
        public void AddOrUpdate(string DIC, int ID_FILE)
        {
            DataRow NewRow = Table.NewRow();

            // Pre-increment: with rows up to ID 41 loaded, the first call stores 42 and the next
            // stores 43.
            NewRow["ID"] = ++LastID;
            NewRow["DIC"] = DIC;
            NewRow["ID_FILE"] = ID_FILE;
            
            Table.Rows.Add(NewRow);
        }

        public int ComputeLastUserEventID()
        {
            // MAX over no rows yields DBNull, which gives 0 for an empty table. The cast assumes
            // the ID column loaded as Int32 and throws InvalidCastException otherwise.
            object obj = Table.Compute("MAX(ID)", "");
            if (obj != null && obj != DBNull.Value)
            {
                return (int)obj;
            }
            else
                return 0;
        }

        public void Update()
        {
            // Runs the insert command for each row added since the load or the last Clear. Only an
            // insert command is prepared.
            Adapter.Update(Table);
        }

        public void Clear()
        {
            // Empties only the in-memory rows. LastID keeps its value, so later IDs continue past
            // the ones already written.
            Table.Clear();
        }
    }

    class AdapterHistorieSouboryDPH
    {
        //* Adapter data objects
        private OleDbDataAdapter Adapter = null;
        private DataTable Table = null;
        /// <summary>
        /// Highest file ID assigned so far, seeded from the loaded rows after Fill.
        /// </summary>
        private int LastID = 0;

        public AdapterHistorieSouboryDPH()
        {
            Adapter = new OleDbDataAdapter("SELECT ID, NAME_FULL, NAME, DATUM, SLUZBA FROM HistorieSouboryDPH", OledbConnectionClass.Connect(Monitoring.Databases.HistorieSouboruDPH.HistorieSouboruDPH.Path, Monitoring.Databases.HistorieSouboruDPH.HistorieSouboruDPH.Password));
            Table = new DataTable();
            Adapter.Fill(Table);

            Table.TableName = "HistorieSouboryDPH";
            // Comes after Fill because parameter types and sizes are read from the filled columns.
            prepareInsertCommand();
            LastID = ComputeLastUserEventID();
        }

        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = CommandType.Text;
            Adapter.InsertCommand.Connection = Adapter.SelectCommand.Connection;
            Adapter.InsertCommand.CommandText = "INSERT INTO HistorieSouboryDPH (ID, NAME_FULL, NAME, DATUM, SLUZBA) VALUES(?, ?, ?, ?, ?)";

            Adapter.InsertCommand.Parameters.Clear();

            // The order must match the INSERT column list, since the '?' markers are positional.
            string[] columnNames = { "ID", "NAME_FULL", "NAME", "DATUM", "SLUZBA" };

            int t = 0;
            for (int i = 0; i < columnNames.Length; i++)
            {
                t++;
                Adapter.InsertCommand.Parameters.Add("p" + i.ToString(), Common.OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[columnNames[i]].DataType), Table.Columns[columnNames[i]].MaxLength, columnNames[i]);
            }
        }

        /// <summary>
        /// Returns the ID given to the new row, so the caller can refer to this file, for example
        /// as an ID_FILE value, before Update writes it.
        /// </summary>
        public int AddOrUpdate(string Name, DateTime Datum, string Sluzba)
        {
            DataRow NewRow = Table.NewRow();

            NewRow["ID"] = ++LastID;
            NewRow["NAME_FULL"] = Name;
            // NAME keeps the part after the last backslash, so C:\in\a.xml gives a.xml. With no
            // backslash, LastIndexOf returns -1 and the whole string is kept. A null Name throws
            // here.
            NewRow["NAME"] = Name.Substring(Name.LastIndexOf("\\") + 1);
            NewRow["DATUM"] = Datum;
            NewRow["SLUZBA"] = Sluzba;

            Table.Rows.Add(NewRow);

            return LastID;
        }

        public int ComputeLastUserEventID()
        {
            object obj = Table.Compute("MAX(ID)", "");
            if (obj != null && obj != DBNull.Value)
            {
                return (int)obj;
            }
            else
                return 0;
        }

        public void Update()
        {
            // Inserts the rows added since the load or the last Clear.
            Adapter.Update(Table);
        }

        public void Clear()
        {
            // Clears memory only; LastID is kept, so IDs keep rising.
            Table.Clear();
        }
    }

    public class AdapterLastUpdateDPH
    {
        private OleDbDataAdapter Adapter = null;
        /// <summary>
        /// Public, so callers can read or change the loaded rows directly; Update then writes those
        /// changes back.
        /// </summary>
        public CommonDataTable.DataTableIndexed Table = null;

        public AdapterLastUpdateDPH()
        {
            // Loads every row of SledovaneSubjektyDPH from the VysledkyDPH database, with only the
            // columns the update command uses.
            Adapter = new OleDbDataAdapter("SELECT ID, DIC, LAST_UPDATE, LAST_UPDATE_HTML FROM SledovaneSubjektyDPH ORDER BY ID ASC", OledbConnectionClass.Connect(Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password));
            Table = new CommonDataTable.DataTableIndexed();
            Adapter.Fill(Table);

            Table.TableName = "SledovaneSubjektyDPH";
            prepareUpdateCommand();
            Table.PrimaryKey = new DataColumn[] { Table.Columns["ID"] };
            // The DIC index is created after Fill, from the loaded rows.
            Table.CreateIndex("DIC");
        }

        private void prepareUpdateCommand()
        {
            Adapter.UpdateCommand = new OleDbCommand();
            Adapter.UpdateCommand.CommandTimeout = 30;
            Adapter.UpdateCommand.CommandType = CommandType.Text;
            Adapter.UpdateCommand.Connection = Adapter.SelectCommand.Connection;
            Adapter.UpdateCommand.CommandText = "UPDATE SledovaneSubjektyDPH SET LAST_UPDATE = ?, LAST_UPDATE_HTML = ? WHERE ID = ?";

            Adapter.UpdateCommand.Parameters.Clear();

            // The order matches the SET list followed by the WHERE key, as the '?' markers are
            // bound by position.
            string[] columnNames = { "LAST_UPDATE", "LAST_UPDATE_HTML", "ID" };

            int t = 0;
            for (int i = 0; i < columnNames.Length; i++)
            {
                t++;
                Adapter.UpdateCommand.Parameters.Add("p" + i.ToString(), Common.OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[columnNames[i]].DataType), Table.Columns[columnNames[i]].MaxLength, columnNames[i]);
            }
        }

        /// <summary>
        /// Stamps the current time on every row whose DIC equals either argument. For example,
        /// arguments A and B give the filter DIC = 'A' OR DIC = 'B'. With no match, nothing
        /// changes.
        /// </summary>
        public void UpdateDIC(string DIC, string DIC_JOIN, bool XML, bool HTML)
        {
            DataRow[] results = Table.Find(string.Format("DIC = '{0}' OR DIC = '{1}'", DIC, DIC_JOIN), null);
            foreach (DataRow row in results)
            {
                // LAST_UPDATE is always set, but LAST_UPDATE_HTML only when HTML is true. Each
                // DateTime.Now call reads the clock again, so the two values may differ slightly.
                row["LAST_UPDATE"] = DateTime.Now;
                if(HTML) row["LAST_UPDATE_HTML"] = DateTime.Now;
            }
        }

        public void Update()
        {
            // Writes modified rows with the update command, and only then calls Rebuild on the
            // table.
            Adapter.Update(Table);
            Table.Rebuild();
        }
    }

    class AdapterSubjektySpisZn
    {
        private string myDataFile;
        private OleDbDataAdapter Adapter = null;
        private DataTable Table = null;
        private int eventsCount = 0;
        private int maxEventsPerFile = 1000000;
        /// <summary>
        /// The database file used by both the load and the DELETE.
        /// </summary>
        private string path = "";

        public AdapterSubjektySpisZn()
        {
            // Community app type uses Subjekty.Path; every other type uses PathFull. This must be
            // set before reloadAdapter, which reads path.
            path = (int)AppSettings.AppType == (int)AppSettings.AppTypeEnum.Community ? Databases.DataSubjekty.Subjekty.Path : Databases.DataSubjekty.Subjekty.PathFull;
            reloadAdapter();
        }

        private void reloadAdapter()
        {
            // Deletes all rows of SpisZnTemp in the database first, so the Fill that follows loads
            // an empty table.
            ClearData();
            Adapter = new OleDbDataAdapter("SELECT SPISZNACKA FROM SpisZnTemp", OledbConnectionClass.Connect(path, Databases.DataSubjekty.Subjekty.Password));
            Table = new DataTable();
            Adapter.Fill(Table);

            Table.TableName = "DATA";
            // The primary key on SPISZNACKA lets Add test for duplicates with Rows.Find.
            Table.PrimaryKey = new DataColumn[] { Table.Columns["SPISZNACKA"] };
            prepareInsertCommand();
        }

        public void ClearData()
        {
            DatabaseResult result = MdbClient.doExecuteNonQuery("DELETE FROM SpisZnTemp", path, Databases.Vysledky.Vysledky.Password);
            // An error result is rethrown, so construction fails instead of continuing with rows
            // left in SpisZnTemp.
            if (result.State == DatabaseResult.StateEnum.Error)
            {
                throw result.Exception;
            }
        }

        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = CommandType.Text;
            Adapter.InsertCommand.Connection = Adapter.SelectCommand.Connection;
            Adapter.InsertCommand.CommandText = "INSERT INTO SpisZnTemp (SPISZNACKA) VALUES(?)";

            Adapter.InsertCommand.Parameters.Clear();

            string[] columnNames = { "SPISZNACKA" };

            int t = 0;
            for (int i = 0; i < columnNames.Length; i++)
            {
                t++;
                Adapter.InsertCommand.Parameters.Add("p" + i.ToString(), Common.OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[columnNames[i]].DataType), Table.Columns[columnNames[i]].MaxLength, columnNames[i]);
            }
        }

        /// <summary>
        /// Adds a value only if it is not already among the in-memory rows, so adding X twice
        /// before Update yields one row. After Update clears the table, the same value can be added
        /// and inserted again.
        /// </summary>
        public void Add(string SPISZNACKA)
        {
            if (Table.Rows.Find(SPISZNACKA) == null)
            {
                DataRow row = Table.NewRow();
                row["SPISZNACKA"] = SPISZNACKA;
                Table.Rows.Add(row);
            }
        }

        public void Update()
        {
            // Inserts the pending rows, then drops them from memory so the next batch starts
            // empty.
            Adapter.Update(Table);
            Clear();
        }

        public void Clear()
        {
            Table.Clear();
        }
    }
}
