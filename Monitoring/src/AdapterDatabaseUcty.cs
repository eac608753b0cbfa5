/*
 * Keeps an in-memory copy of an accounts table and merges incoming rows into it by the pair DIC
 * and UCET, then writes the changes back through one data adapter. A constructor picks the ADO.NET
 * provider from DbType and fills a DataSet from the select command. Only then does it build the
 * insert and update commands, because their parameter types and sizes are read from the filled
 * table's columns. In the command templates each %name% token becomes a positional "?" parameter
 * whose source column is name. AddOrUpdate adds or edits rows in memory, Update sends them to the
 * database, and Clear drops the cached rows.
 */
using Common;
using System;
using System.Collections;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace Monitoring
{
    /// <summary>
    /// Třída pro manipulaci s databází s účty "drive"
    /// </summary>
    class AdapterDatabaseUcty
    {
        /// <summary>
        /// Column names of TableUcty, in the order the insert parameters are bound; AddOrUpdate
        /// copies exactly these columns from an incoming row.
        /// </summary>
        private ArrayList ColumnsNames;  // Názvy jednotlivých sloupců
        /// <summary>
        /// Set only by the list-based constructor, where it holds the database-side column names
        /// that match ColumnsNames by index.
        /// </summary>
        private ArrayList ValuesNames;   // Hodnoty jednotlivých sloupců

        private IDbDataAdapter AdapterUcty = null;  // SQL databázový adapter na databázi s účty
        private DataTable TableUcty = null;         // Datová tabulka na databázi s účty
        private DataSet TableUctyDS = null;         // Datová sada na databázi s účty

        /// <summary>
        /// Highest ID known so far. It starts as MAX(ID) of the filled table and is pre-incremented
        /// for each added row, so IDs stay distinct within this instance even before Update runs.
        /// </summary>
        private int LastIDUcty = 0;

        private String DbType = "";

        /// <summary>
        /// Konstruktor třídy AdapterDatabaseUcty.
        /// </summary>
        /// <param name="SelectCommand">SQL příkaz pro získání databázové struktury a informace o sloupcích</param>
        /// <param name="UpdateCommand">SQL příkaz pro aktualizaci databáze s účty</param>
        /// <param name="InsertCommand">SQL příkaz pro vkládání nového účtu do databáze s účty</param>
        /// <param name="connection">Databázové určení pro aktualizaci nového účtu</param>
        /// <param name="DbType">Typ databázového připojení [OleDb / OdbcDb / SqlClient]</param>
        public AdapterDatabaseUcty(String SelectCommand, String InsertCommand, String UpdateCommand, IDbConnection connection, String DbType)
        {
            this.DbType = DbType;
            // The comparison ignores case. Any other DbType leaves AdapterUcty null, and the Fill
            // call below then throws.
            switch (DbType.ToLower())
            {
                case "oledb":
                    AdapterUcty = new OleDbDataAdapter(SelectCommand, (OleDbConnection)connection);
                    break;
                case "odbc":
                    AdapterUcty = new OdbcDataAdapter(SelectCommand, (OdbcConnection)connection);
                    break;
                case "sqlclient":
                    AdapterUcty = new SqlDataAdapter(SelectCommand, (SqlConnection)connection);
                    break;
            }

            TableUctyDS = new DataSet();
            // Fill builds the DataSet's first table from the select result, so TableUcty has the
            // select's column names and types.
            AdapterUcty.Fill(TableUctyDS);
            TableUcty = TableUctyDS.Tables[0];

            ColumnsNames = new ArrayList();

            // The lazy pattern takes the shortest text between two percent signs, so "VALUES
            // (%DIC%, %UCET%)" yields DIC then UCET, in template order. Each name must be a
            // TableUcty column, because prepareInsertCommand looks it up there.
            Regex r = new Regex("%(.*?)%", RegexOptions.IgnoreCase);
            MatchCollection results = r.Matches(InsertCommand);
            foreach (Match match in results)
            {
                ColumnsNames.Add(match.Value.Replace("%", ""));
            }

            // This must come after ColumnsNames and TableUcty are filled, since the insert
            // parameters are built from the list and typed from the table.
            prepareInsertCommand(InsertCommand);
            prepareUpdateCommand(UpdateCommand);

            LastIDUcty = ComputeLastUserID();
        }

        /// <summary>
        /// Builds all three commands from two parallel lists: Values[i] is a database column and
        /// Columns[i] is the name it gets in TableUcty, because createSelectCommand aliases them as
        /// "Values[i] AS Columns[i]".
        /// </summary>
        public AdapterDatabaseUcty(ArrayList Columns, ArrayList Values, String TableName, IDbConnection connection, String DbType)
        {
            this.DbType = DbType;
            switch (DbType.ToLower())
            {
                case "oledb":
                    AdapterUcty = new OleDbDataAdapter(createSelectCommand(Columns, Values, TableName), (OleDbConnection)connection);
                    break;
                case "odbc":
                    AdapterUcty = new OdbcDataAdapter(createSelectCommand(Columns, Values, TableName), (OdbcConnection)connection);
                    break;
                case "sqlclient":
                    AdapterUcty = new SqlDataAdapter(createSelectCommand(Columns, Values, TableName), (SqlConnection)connection);
                    break;
            }

            TableUctyDS = new DataSet();
            TableUcty = new DataTable();
            AdapterUcty.Fill(TableUctyDS);
            TableUcty = TableUctyDS.Tables[0];

            // This shares the caller's list instead of copying it, so later changes to Columns
            // also change which columns AddOrUpdate copies.
            ColumnsNames = Columns;
            ValuesNames = Values;

            // The lists are passed as (Values, Columns), so inside the create methods the
            // parameter named Columns holds the database names and Values holds the aliases. The
            // INSERT therefore targets database columns, and its tokens name TableUcty columns in
            // ColumnsNames order.
            prepareInsertCommand(createInsertCommand(Values, Columns, TableName));
            prepareUpdateCommand(createUpdateCommand(Values, Columns, TableName));

            LastIDUcty = ComputeLastUserID();
        }

        private void prepareInsertCommand(String InsertCommand)
        {
            switch (DbType.ToLower())
            {
                case "oledb":
                    AdapterUcty.InsertCommand = new OleDbCommand();
                    break;
                case "odbc":
                    AdapterUcty.InsertCommand = new OdbcCommand();
                    break;
                case "sqlclient":
                    AdapterUcty.InsertCommand = new SqlCommand();
                    break;
            }
            // Timeout is 30 seconds. The connection is taken from the select command, so every
            // command runs on the caller's connection.
            AdapterUcty.InsertCommand.CommandTimeout = 30;
            AdapterUcty.InsertCommand.CommandType = System.Data.CommandType.Text;
            AdapterUcty.InsertCommand.Connection = AdapterUcty.SelectCommand.Connection;

            Regex r = new Regex("%(.*?)%", RegexOptions.IgnoreCase);
            // Each %name% becomes "?" because OleDb and Odbc bind parameters by position, not by
            // name; the parameters added below must follow the token order.
            AdapterUcty.InsertCommand.CommandText = r.Replace(InsertCommand, "?");
            AdapterUcty.InsertCommand.Parameters.Clear();
            int count = 0;

            // Adds one parameter per ColumnsNames entry, in order. The type comes from the
            // OleDbDataType mapping of the column's .NET type and the size from MaxLength (-1 when
            // the column has no length limit). The source column lets the adapter read each row's
            // value during Update.
            for (int i = 0; i < ColumnsNames.Count; i++)
            {
                count++;
                switch (DbType.ToLower())
                {
                    case "oledb":
                        ((OleDbCommand)AdapterUcty.InsertCommand).Parameters.Add(@"p" + i.ToString(), OleDbDataType.GetOleDbTypeFromSystemType(TableUcty.Columns[ColumnsNames[i].ToString()].DataType), TableUcty.Columns[ColumnsNames[i].ToString()].MaxLength, ColumnsNames[i].ToString());
                        break;
                    case "odbc":
                        ((OdbcCommand)AdapterUcty.InsertCommand).Parameters.Add(@"p" + i.ToString(), OleDbDataType.GetOdbcTypeFromSystemType(TableUcty.Columns[ColumnsNames[i].ToString()].DataType), TableUcty.Columns[ColumnsNames[i].ToString()].MaxLength, ColumnsNames[i].ToString());
                        break;
                    case "sqlclient":
                        ((SqlCommand)AdapterUcty.InsertCommand).Parameters.Add(@"p" + i.ToString(), OleDbDataType.GetSqlDbTypeFromSystemType(TableUcty.Columns[ColumnsNames[i].ToString()].DataType), TableUcty.Columns[ColumnsNames[i].ToString()].MaxLength, ColumnsNames[i].ToString());
                        break;
                }
            }
        }

        private void prepareUpdateCommand(String UpdateCommand)
        {
            switch (DbType.ToLower())
            {
                case "oledb":
                    AdapterUcty.UpdateCommand = new OleDbCommand();
                    break;
                case "odbc":
                    AdapterUcty.UpdateCommand = new OdbcCommand();
                    break;
                case "sqlclient":
                    AdapterUcty.UpdateCommand = new SqlCommand();
                    break;
            }
            AdapterUcty.UpdateCommand.CommandTimeout = 30;
            AdapterUcty.UpdateCommand.CommandType = System.Data.CommandType.Text;
            AdapterUcty.UpdateCommand.Connection = AdapterUcty.SelectCommand.Connection;

            Regex r = new Regex("%(.*?)%", RegexOptions.IgnoreCase);
            AdapterUcty.UpdateCommand.CommandText = r.Replace(UpdateCommand, "?");
            AdapterUcty.UpdateCommand.Parameters.Clear();
            int count = 0;
            
            // Unlike the insert, the update parameters follow the tokens of the update template
            // itself, so a token's position in SET or WHERE decides its parameter position.
            MatchCollection OldColumnsNames = r.Matches(UpdateCommand);
            for (int i = 0; i < OldColumnsNames.Count; i++)
            {
                // Parameter types, sizes and source columns come from token i itself.
                string columnName = OldColumnsNames[i].ToString().Replace("%", "");
                // ID tokens get no parameter; a template built by createUpdateCommand never
                // contains one.
                if (!columnName.Equals("ID", StringComparison.OrdinalIgnoreCase))
                {
                    DataColumn column = TableUcty.Columns[columnName];
                    count++;
                    switch (DbType.ToLower())
                    {
                        case "oledb":
                            ((OleDbCommand)AdapterUcty.UpdateCommand).Parameters.Add(@"p" + i.ToString(), OleDbDataType.GetOleDbTypeFromSystemType(column.DataType), column.MaxLength, columnName);
                            break;
                        case "odbc":
                            ((OdbcCommand)AdapterUcty.UpdateCommand).Parameters.Add(@"p" + i.ToString(), OleDbDataType.GetOdbcTypeFromSystemType(column.DataType), column.MaxLength, columnName);
                            break;
                        case "sqlclient":
                            ((SqlCommand)AdapterUcty.UpdateCommand).Parameters.Add(@"p" + i.ToString(), OleDbDataType.GetSqlDbTypeFromSystemType(column.DataType), column.MaxLength, columnName);
                            break;
                    }
                }
            }
        }

        private String createSelectCommand(ArrayList Columns, ArrayList Values, String TableName)
        {
            // Each item becomes "value AS column", so a database column ACC_NO with alias UCET is
            // read into TableUcty as UCET.
            Common.StringBuilder SelectColumns = new Common.StringBuilder(", ");
            for (int i = 0; i < Columns.Count; i++)
            {
                SelectColumns.AddString(String.Format("{0} AS {1}", Values[i].ToString(), Columns[i].ToString()));
            }

            return String.Format("SELECT {0} FROM {1}", SelectColumns.BuildString(), TableName);
        }

        private String createInsertCommand(ArrayList Columns, ArrayList Values, String TableName)
        {
            Common.StringBuilder NameColumns = new Common.StringBuilder(", ");
            Common.StringBuilder ValueColumns = new Common.StringBuilder(", ");
            for (int i = 0; i < Columns.Count; i++)
            {
                NameColumns.AddString(Columns[i].ToString());
                ValueColumns.AddString(String.Format("%{0}%", Values[i].ToString()));
            }

            return String.Format("INSERT INTO {0} ({1}) VALUES ({2})", TableName, NameColumns.BuildString(), ValueColumns.BuildString());
        }

        private String createUpdateCommand(ArrayList Columns, ArrayList Values, String TableName)
        {
            // C1 and C3 hold the database columns whose alias is DIC or UCET, and C2 and C4 hold
            // their tokens. If an alias repeats, the last one wins; if one is missing, its pair
            // stays empty in the WHERE clause.
            String C1 = "";
            String C2 = "";
            String C3 = "";
            String C4 = "";
            Common.StringBuilder U = new Common.StringBuilder(", ");

            for (int i = 0; i < Columns.Count; i++)
            {
                if (Values[i].ToString().Equals("DIC", StringComparison.OrdinalIgnoreCase))
                {
                    C1 = Columns[i].ToString();
                    C2 = String.Format("%{0}%", Values[i].ToString());
                }
                else if (Values[i].ToString().Equals("UCET", StringComparison.OrdinalIgnoreCase))
                {
                    C3 = Columns[i].ToString();
                    C4 = String.Format("%{0}%", Values[i].ToString());
                }
                else
                {
                    // ID is never updated, and DIC and UCET appear only in the WHERE clause, so
                    // this command can't rewrite a row's key pair.
                    if (!Values[i].ToString().Equals("ID", StringComparison.OrdinalIgnoreCase))
                    {
                        U.AddString(String.Format("{0} = %{1}%", Columns[i].ToString(), Values[i].ToString()));
                    }
                }
            }

            return String.Format("UPDATE {0} SET {1} WHERE {2} = {3} AND {4} = {5}", TableName, U.BuildString(), C1, C2, C3, C4);
        }

        /// <summary>
        /// Metoda na vložení nového účtu do databáze s účty
        /// </summary>
        public void AddOrUpdate(DataRow NewRow)
        {
            // A row is taken only if UCET holds an account or, failing that, CISLO and KODBANKY
            // pass the CommonDPH checks; any other row is ignored. NewRow must have DIC, UCET,
            // CISLO, KODBANKY and every ColumnsNames column.
            if ((NewRow["UCET"].ToString().Length > 0) || ((CommonDPH.IsCislo(NewRow["CISLO"].ToString())) && (CommonDPH.IsKodBanky(NewRow["KODBANKY"].ToString()))))
            {
                DataRow[] rows;
                // Quotes are doubled for the DataTable filter syntax. Sorting by ID ASC makes
                // rows[0] the match with the lowest ID when several rows share the pair.
                rows = TableUcty.Select(String.Format("DIC = '{0}' AND UCET = '{1}'", NewRow["DIC"].ToString().Replace("'", "''"), NewRow["UCET"].ToString().Replace("'", "''")), "ID ASC");

                if (rows.Length == 0)
                {
                    DataRow tmpRow = TableUcty.NewRow();
                    // With MAX(ID) of 41 at load time, the first added row gets 42 and the next
                    // gets 43.
                    tmpRow["ID"] = ++LastIDUcty;
                    foreach (String tmp in ColumnsNames)
                    {
                        if (!tmp.Equals("ID", StringComparison.OrdinalIgnoreCase))
                        {
                            tmpRow[tmp] = NewRow[tmp];
                        }
                    }
                    // The row is in the Added state, so Update sends it through the insert
                    // command.
                    TableUcty.Rows.Add(tmpRow);
                    return;
                }
                else
                {
                    // Editing marks the row Modified for the update command. DIC and UCET are left
                    // alone, so the WHERE values read from the row still match the stored key.
                    foreach (String tmp in ColumnsNames)
                    {
                        if (!tmp.Equals("ID", StringComparison.OrdinalIgnoreCase) && !tmp.Equals("DIC", StringComparison.OrdinalIgnoreCase) && !tmp.Equals("UCET", StringComparison.OrdinalIgnoreCase))
                        {
                            rows[0][tmp] = NewRow[tmp];
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Metoda pro výpočet ID posledního účtu v databázi
        /// </summary>
        /// <returns>Vrací ID posledního účtu v databázi</returns>
        private int ComputeLastUserID()
        {
            // On an empty table MAX yields DBNull, so numbering starts at 0 and the first new row
            // gets ID 1.
            System.Object res = TableUcty.Compute("MAX(ID)", "");
            if ((res != null) && (res != System.DBNull.Value))
            {
                return Convert.ToInt32(res);
            }
            return 0;
        }

        /// <summary>
        /// Metoda pro zápis změn do databáze s účty
        /// </summary>
        public void Update()
        {
            // Fill named its table "Table" and Update on the DataSet uses the same default
            // mapping, so TableUcty's Added rows go through InsertCommand and its Modified rows
            // through UpdateCommand.
            AdapterUcty.Update(TableUctyDS);
        }

        /// <summary>
        /// Metoda pro vyprázdnění těla datové tabulky Účty
        /// </summary>
        public void Clear()
        {
            // Rows are removed, not marked Deleted, so nothing is deleted in the database.
            // LastIDUcty keeps its value, so later IDs continue from it.
            TableUcty.Clear();
        }
    }
}
