/*
 * Models the schema of a Jet database file and keeps it in step with table definitions held in
 * code. When the file exists, MdbDatabaseClass first deletes linked tables whose source file is
 * gone. It then reads table, column and index schema over OLE DB into MdbTableClass and
 * MdbColumnClass objects, which it caches in its Tables list. CheckTable and AddOrAlterTable
 * compare wanted definitions against that cached list, and AddOrAlterTable writes differences
 * through an ADOX catalog on a separate ADODB connection. MdbTableClass and MdbColumnClass convert
 * definitions into ADOX tables, columns and indexes, while AdoxColumnClass reads one ADOX column
 * back into an MdbColumnClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;
using ADOX;
using ADODB;

namespace MdbObjectType
{
    public class MdbDatabaseClass
    {
        public delegate void ErrorHandler(string message);
        public static event ErrorHandler ReportError;
        public delegate void LoadTablesProblemHandler(Exception ex, string Values);
        /// <summary>
        /// Raised from LoadAllTables when a schema read fails twice. It passes the second exception
        /// and a semicolon-separated text naming the schema collection and the file. Being static,
        /// one handler serves every instance.
        /// </summary>
        public static event LoadTablesProblemHandler LoadTablesProblem;
        #region local objetcs
        /// <summary>
        /// Holds the last exception caught by LoadAllTables or ContainsDatabaseTable. LoadAllTables
        /// sets it before rethrowing, while ContainsDatabaseTable leaves it as the only trace of
        /// its failure.
        /// </summary>
        public Exception ex = null;

        private string PathValue = "";
        private string UsernameValue = "";
        private string PasswordValue = "";
        private Boolean TablesLoaded = false;
        /// <summary>
        /// Cache of the file's tables, filled by LoadAllTables. ContainsTable, GetTableIndex,
        /// CheckTable and AddOrAlterTable all read this list rather than the file.
        /// </summary>
        private List<MdbTableClass> ListOftables = new List<MdbTableClass>();
        /// <summary>
        /// Within this class, only ContainsDatabaseTable assigns a catalog here.
        /// </summary>
        private ADOX.CatalogClass CatalogValue = null;
        #endregion

        /// <summary>
        /// Linked tables with a missing source are deleted before loading, so the schema read that
        /// follows never meets them. When the file does not exist, the object keeps an empty Tables
        /// list.
        /// </summary>
        public MdbDatabaseClass(string path)
        {
            PathValue = path;
            if (MdbDatabaseManager.Exists(path))
            {
                fixBrokenLinkedTables();
                LoadAllTables(false, true);
            }
        }

        /// <summary>
        /// Follows the same sequence as the path-only constructor. With loadOnlyNames true, every
        /// table gets an empty Columns list. A non-empty password also turns off the automatic
        /// compact-and-reload in LoadAllTables.
        /// </summary>
        public MdbDatabaseClass(string path, string username, string password, bool loadOnlyNames = false)
        {
            PathValue = path;
            UsernameValue = username;
            PasswordValue = password;
            if (MdbDatabaseManager.Exists(path))
            {
                fixBrokenLinkedTables();
                LoadAllTables(loadOnlyNames, true);
            }
        }

        /// <summary>
        /// Leaves Path empty and Tables empty; nothing is read from disk.
        /// </summary>
        public MdbDatabaseClass()
        {
        }

        public string Path
        {
            get
            {
                return PathValue;
            }
            set
            {
                PathValue = value;
            }
        }

        public string Username
        {
            get
            {
                return UsernameValue;
            }

            set
            {
                UsernameValue = value;
            }
        }

        public string Password
        {
            get
            {
                return PasswordValue;
            }

            set
            {
                PasswordValue = value;
            }
        }

        /// <summary>
        /// Tables object list
        /// </summary>
        public List<MdbObjectType.MdbTableClass> Tables
        {
            get
            {
                return ListOftables;
            }
            set
            {
                ListOftables = value;
            }
        }

        /// <summary>
        /// Linear search with case-insensitive matching that returns the position of the first
        /// match, or null when no table has that name. For example, "Orders" finds an entry named
        /// "ORDERS" at position 2 if it is the third in the list.
        /// </summary>
        public int? GetTableIndex(string Name)
        {
            for (int i = 0; i < Tables.Count; i++)
            {
                if (Tables[i].Name.ToLower() == Name.ToLower())
                {
                    return i;
                }
            }
            return null;
        }

        /// <summary>
        /// Check whether tablename exist in the mdb
        /// </summary>
        public Boolean ContainsTable(String Name)
        {
            // Compares lower-cased names, so matching ignores case. It reads only the cached list,
            // so a table created in the file after loading is not seen.
            foreach (MdbObjectType.MdbTableClass TableValue in Tables)
            {
                if (TableValue.Name.ToLower() == Name.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adox catalog
        /// </summary>
        public ADOX.CatalogClass Catalog
        {
            get
            {
                return CatalogValue;
            }
            set
            {
                CatalogValue = value;
            }
        }
        /// <summary>
        /// Loads mdb structure from path
        /// </summary>
        private void LoadAllTables(bool loadOnlyNames = false, bool recurseEnabled = true)
        {
            // The whole load runs inside this try, so any failure, including one from the repair
            // pass, is stored in ex before it propagates. Tables is emptied first, so each load
            // replaces the list rather than appending to it.
            try
            {
                Tables.Clear();
                //load definition from mdb
                OleDbConnection Connection = null;
                try
                {

                    // Connection is declared outside the try so that both the repair path and the
                    // finally block can close it.
                    Connection = OledbConnectionClass.Connect(PathValue, this.PasswordValue);
                    DataTable tables = null;
                    try
                    {
                        tables = Connection.GetSchema(OleDbMetaDataCollectionNames.Tables);
                    }
                    catch (Exception tex)
                    {
                        // Each of the three schema reads is tried twice, with a two-second pause
                        // between attempts. Only the second failure is reported through
                        // LoadTablesProblem, while the thrown exception carries the first
                        // failure's message together with the file path.
                        System.Threading.Thread.Sleep(2000);
                        try
                        {
                            tables = Connection.GetSchema(OleDbMetaDataCollectionNames.Tables);
                        }
                        catch (Exception tex2)
                        {
                            if (LoadTablesProblem != null)
                            {
                                LoadTablesProblem(tex2, "Tables;OleDbMetaDataTables=" + OleDbMetaDataCollectionNames.Tables + ";File=" + PathValue);
                            }
                            throw new Exception(tex.Message + ", File=" + PathValue + ", Tables, OleDbMetaDataTables=" + OleDbMetaDataCollectionNames.Tables);
                        }
                    }

                    DataTable columns = null;
                    try
                    {
                        columns = Connection.GetSchema(OleDbMetaDataCollectionNames.Columns);
                    }
                    catch (Exception cex)
                    {
                        System.Threading.Thread.Sleep(2000);
                        try
                        {
                            columns = Connection.GetSchema(OleDbMetaDataCollectionNames.Columns);
                        }
                        catch (Exception cex2)
                        {
                            if (LoadTablesProblem != null)
                            {
                                LoadTablesProblem(cex2, "Columns;OleDbMetaDataColumns=" + OleDbMetaDataCollectionNames.Columns + ";File=" + PathValue);
                            }
                            throw new Exception(cex.Message + ", File=" + PathValue + ", Columns, OleDbMetaDataTables=" + OleDbMetaDataCollectionNames.Columns);
                        }
                    }

                    DataTable indexes = null;
                    try
                    {
                        indexes = Connection.GetSchema(OleDbMetaDataCollectionNames.Indexes);
                    }
                    catch (Exception iex)
                    {
                        System.Threading.Thread.Sleep(2000);
                        try
                        {
                            indexes = Connection.GetSchema(OleDbMetaDataCollectionNames.Indexes);
                        }
                        catch (Exception iex2)
                        {
                            if (LoadTablesProblem != null)
                            {
                                LoadTablesProblem(iex2, "Indexes;OleDbMetaDataIndexes=" + OleDbMetaDataCollectionNames.Indexes + ";File=" + PathValue);
                            }
                            throw new Exception(iex.Message + ", File=" + PathValue + ", Indexes, OleDbMetaDataTables=" + OleDbMetaDataCollectionNames.Indexes);
                        }
                    }

                    // Tables, columns and indexes are each fetched whole once and then filtered
                    // per table in memory, so the column loop below scans every column row of the
                    // file for each table.
                    foreach (DataRow trow in tables.Rows)
                    {
                        //skip system tables
                        if (trow["TABLE_NAME"].ToString().StartsWith("MSys", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Names starting with MSys, in any letter case, are skipped and never
                            // enter Tables.
                            continue;
                        }
                        MdbTableClass table = new MdbTableClass();
                        table.Name = trow["TABLE_NAME"].ToString();
                        // In names-only mode, the column and index data fetched above go unused.
                        if (loadOnlyNames)
                        {
                            Tables.Add(table);
                            continue;
                        }
                        //load columns from table
                        foreach (DataRow crow in columns.Rows)
                        {
                            // Column rows are matched to the current table by case-insensitive
                            // name.
                            if (crow["TABLE_NAME"].ToString().Equals(table.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                MdbColumnClass definition = new MdbColumnClass();
                                definition.Name = crow["COLUMN_NAME"].ToString();
                                // The character length is passed as 0 when the schema reports
                                // DBNull for it.
                                definition.Type = MdbDatabase.DataType.FromOleDbSchemaType(
                                    (int)crow["DATA_TYPE"],
                                    (crow["CHARACTER_MAXIMUM_LENGTH"] == DBNull.Value ? 0 : Convert.ToInt32(crow["CHARACTER_MAXIMUM_LENGTH"]))
                                );
                                //hotfix for ucty DPH - convert memo to varchar
                                if (
                                    trow["TABLE_NAME"].ToString().Equals("UctyDPH", StringComparison.InvariantCultureIgnoreCase)
                                    && crow["COLUMN_NAME"].ToString().Equals("UCET")
                                    && definition.Type == MdbDatabase.DataType.Type.Memo
                                )
                                {
                                    // This changes the file itself during loading. A Memo-typed
                                    // UCET column in UctyDPH is altered to varchar(50) on the open
                                    // connection and its cached type set to Varchar, so later
                                    // loads read it as Varchar and skip this step. The column-name
                                    // test is case-sensitive, unlike the table-name test.
                                    OleDbCommand q = new OleDbCommand("ALTER TABLE UctyDPH ALTER COLUMN UCET varchar(50);", Connection);
                                    q.ExecuteNonQuery();
                                    definition.Type = MdbDatabase.DataType.Type.Varchar;
                                }
                                if (
                                    trow["TABLE_NAME"].ToString().Equals("SubjektyDPH", StringComparison.InvariantCultureIgnoreCase)
                                    && crow["COLUMN_NAME"].ToString().Equals("NAZEV")
                                    && definition.Type == MdbDatabase.DataType.Type.Memo
                                )
                                {
                                    // Same in-place alteration, applied to a Memo-typed NAZEV
                                    // column in SubjektyDPH.
                                    OleDbCommand q = new OleDbCommand("ALTER TABLE SubjektyDPH ALTER COLUMN NAZEV varchar(50);", Connection);
                                    q.ExecuteNonQuery();
                                    definition.Type = MdbDatabase.DataType.Type.Varchar;
                                }
                                if (crow["DATA_TYPE"].ToString().Equals("3")
                                    && crow["COLUMN_FLAGS"].ToString().Equals("90"))
                                    definition.AutoIncrement = true;
                                // Index is set when any index row names this table and column,
                                // whatever kind of index it is. Single quotes in names are doubled
                                // for the DataTable filter, so a table named O'Brien is written as
                                // 'O''Brien' and does not end the literal early.
                                if (indexes.Select("TABLE_NAME='" + table.Name.Replace("'", "''") + "' AND COLUMN_NAME='" + definition.Name.Replace("'", "''") + "'").Length != 0)
                                    definition.Index = true;
                                table.Columns.Add(definition);
                            }
                        }

                        // A table is added only after all its columns, so a successful pass never
                        // leaves a half-filled entry in Tables.
                        Tables.Add(table);
                    }

                }
                catch (Exception ex)
                {
                    // The exception is stored before deciding whether to repair or rethrow.
                    this.ex = ex;
                    // Repair runs only on the first pass and only for files opened without a
                    // password. The recursive call passes recurseEnabled as false, so at most one
                    // compact-and-reload happens and a second failure is rethrown.
                    if (recurseEnabled && Password.Length.Equals(0) == true)
                    {
                        //try to fix broken table description
                        System.IO.FileInfo fi = new System.IO.FileInfo(Path);
                        // Strips the extension for display: a Name of "data.mdb" (8 characters)
                        // minus ".mdb" (4) gives "data".
                        string filename = fi.Name.Substring(0, fi.Name.Length - (fi.Extension.Length));
                        // The modal dialog has only an OK button, so it blocks until confirmed and
                        // the repair then always proceeds.
                        DialogResult r = MessageBox.Show(
                            "Databáze " + filename + " se zdá být poškozená. Aplikace se nyní pokusí databázi automaticky opravit.\n\n" +
                            "Pokud potíže přetrvávají, prosím kontaktujte společnost syleLin.\n\n" +
                            "Chyba databáze: " + ex.Message + "",
                            "Monitoring obchodních partnerů",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning
                        );
                        // The schema connection is closed and a short pause taken before the file
                        // on disk is compacted.
                        OledbConnectionClass.Close(Connection);
                        System.Threading.Thread.Sleep(300);
                        MdbDatabaseManager.Compact(Path);
                        // The reload clears Tables again, discarding whatever the failed pass had
                        // added.
                        LoadAllTables(loadOnlyNames, false);
                    }
                    else
                        throw ex;
                }
                finally
                {
                    // Closes the schema connection whether loading succeeded, failed or went
                    // through the repair path.
                    OledbConnectionClass.Close(Connection);
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
                throw ex;
            }
            // Reached only when loading finished without an exception propagating.
            TablesLoaded = true;
        }

        /// <summary>
        /// Checks connected database table definition.
        /// </summary>
        /// <param name="TableValue">Table definition</param>
        public bool CheckTable(MdbTableClass TableValue)
        {
            //check is table is in database
            foreach (MdbTableClass Table in Tables)
            {
                // Finds the cached table by case-insensitive name; if none matches, the loop ends
                // and the method returns false.
                if (Table.Name.ToLower() == TableValue.Name.ToLower())
                {
                    List<Boolean> results = new List<Boolean>();
                    //check column definition
                    foreach (MdbColumnClass Column in TableValue.Columns)
                    {
                        // Each wanted column must exist in the cached table with an equal
                        // ToStringDefinition, which covers only name, auto-increment and index.
                        // Differences in type or length therefore do not fail the check. Extra
                        // columns in the file are ignored, and an empty Columns list yields true.
                        Boolean status = false;
                        foreach (MdbColumnClass ColumnDefinition in Table.Columns)
                        {
                            if (ColumnDefinition.Name.ToLower() == Column.Name.ToLower())
                            {
                                var r1 = ColumnDefinition.ToStringDefinition();
                                var r2 = Column.ToStringDefinition();
                                // Both sides are lower-cased strings such as
                                // "name=id&autoincrement=true&index=false", so equality ignores
                                // letter case in the name.
                                if (ColumnDefinition.ToStringDefinition() == Column.ToStringDefinition())
                                {
                                    status = true;
                                }
                            }
                        }
                        results.Add(status);
                    }
                    //summarize column results
                    for (int i = 0; i < results.Count; i++)
                    {
                        if (!results[i])
                        {
                            //something failed
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens its own ADODB connection, walks the tables through an ADOX catalog, and drops each
        /// linked table whose link-source file is absent on disk. Only the link entry is removed
        /// from this file.
        /// </summary>
        public void fixBrokenLinkedTables()
        {
            ADODB.Connection adodbConnection = null;
            try
            {
                adodbConnection = AdodbConnections.Connect(PathValue, this.PasswordValue, 0);
                ADOX.Catalog ADOXCatalog = new CatalogClass();
                ADOXCatalog.ActiveConnection = adodbConnection;
                //check tables
                List<string> brokenTables = new List<string>();
                foreach (ADOX.Table table in ADOXCatalog.Tables)
                {
                    // Only tables of type LINK are examined; local tables are never deleted here.
                    if (table.Type == "LINK")
                    {
                        if (!System.IO.File.Exists(table.Properties["Jet OLEDB:Link Datasource"].Value.ToString()))
                        {
                            //not found, lets delete it
                            brokenTables.Add(table.Name);
                        }
                    }
                }
                // Deletion waits until enumeration ends, so the catalog's Tables collection is not
                // changed while it is being walked.
                foreach (string table in brokenTables)
                {
                    ADOXCatalog.Tables.Delete(table);
                }
            }
            catch (Exception ex)
            {
                // The closes run here and again in finally; CloseAdoxConnection discards its own
                // errors, so the repeat does not raise.
                AdodbConnections.Close(PathValue);
                CloseAdoxConnection(adodbConnection);
                throw ex;
            }
            finally
            {
                AdodbConnections.Close(PathValue);
                CloseAdoxConnection(adodbConnection);
            }
        }

        /// <summary>
        /// Returns true only when a whole new table was appended; altering an existing table, or
        /// finding nothing to change, returns false. Whether the table exists is decided from the
        /// cached Tables list rather than the live catalog, so that list has to be loaded
        /// beforehand.
        /// </summary>
        public bool AddOrAlterTable(MdbTableClass Table)
        {
            ADODB.Connection adodbConnection = null;
            bool ExecuteQuery = false;
            try
            {
                //insert new table
                adodbConnection = AdodbConnections.Connect(PathValue, PasswordValue, 0);
                ADOX.Catalog ADOXCatalog = new CatalogClass();
                ADOXCatalog.ActiveConnection = adodbConnection;
                if (!ContainsTable(Table.Name))
                {
                    // ToAdoxTable builds the whole definition, including columns and their
                    // indexes, which is then appended in one step.
                    ADOXCatalog.Tables.Append(Table.ToAdoxTable(this, ADOXCatalog));
                    ExecuteQuery = true;
                }
                else
                {   //table already exists, lets track changes                    
                    //first run for tables
                    foreach (ADOX.Table table in ADOXCatalog.Tables)
                    {
                        // The matching catalog table is found by case-insensitive name, and the
                        // loop stops after handling it.
                        if (table.Name.ToLower() == Table.Name.ToLower())
                        {
                            //second run for columns
                            foreach (MdbColumnClass column in Table.Columns)
                            {
                                bool exists = false;
                                ADOX.Column acolumn = null;
                                // Case-insensitive lookup; acolumn stays null only when exists is
                                // false.
                                foreach (ADOX.Column adoxcolumn in table.Columns)
                                {
                                    if (adoxcolumn.Name.ToLower() == column.Name.ToLower())
                                    {
                                        acolumn = adoxcolumn;
                                        exists = true;
                                        break;
                                    }
                                }
                                // A missing column is appended with its mapped type, size and
                                // auto-increment flag, plus a single-column index when Index is
                                // set.
                                if (!exists)
                                {
                                    //column does not exist lets create it
                                    table.Columns.Append(column.ToAdoxColumn(ADOXCatalog), ADOX.DataTypeEnum.adVarWChar, 0);
                                    if (column.Index)
                                    {
                                        table.Indexes.Append(column.ToAdoxIndex(ADOXCatalog), Type.Missing);
                                    }
                                }
                                else
                                {
                                    //column exists, lets repair changes to column
                                    if (column.Type == MdbDatabase.DataType.Type.Memo)
                                    {
                                        // For Memo, Integer, DateTime and Boolean, Length is reset
                                        // to 0 on the caller's own column object. ToAdoxIndex
                                        // later uses that value as the index column's size. The
                                        // existing column's type and size are left unchanged.
                                        column.Length = 0;
                                    }
                                    if (column.Type == MdbDatabase.DataType.Type.Integer)
                                    {
                                        column.Length = 0;
                                    }
                                    if (column.Type == MdbDatabase.DataType.Type.DateTime)
                                    {
                                        column.Length = 0;
                                    }
                                    if (column.Type == MdbDatabase.DataType.Type.Boolean)
                                    {
                                        column.Length = 0;
                                    }
                                    // Auto-increment is the only column property brought in line
                                    // with the definition here.
                                    if ((Boolean)acolumn.Properties["Autoincrement"].Value != column.AutoIncrement)
                                    {
                                        acolumn.Properties["Autoincrement"].Value = column.AutoIncrement;
                                    }
                                    // hasIndex becomes true if the column appears in any index,
                                    // including the primary key or a multi-column index, and in
                                    // that case no new index is added.
                                    bool hasIndex = false;
                                    List<string> indexesToDelete = new List<string>();
                                    foreach (ADOX.Index index in table.Indexes)
                                    {
                                        bool indexHasColumn = false;
                                        foreach (ADOX.Column IndexColumn in index.Columns)
                                        {
                                            if (IndexColumn.Name.ToLower() == column.Name.ToLower())
                                            {
                                                hasIndex = true;
                                                indexHasColumn = true;
                                            }
                                        }
                                        // A single-column index on this column that is not the
                                        // primary key is deleted when the column should not be
                                        // indexed.
                                        if (!column.Index & indexHasColumn & !index.PrimaryKey & index.Columns.Count == 1)
                                        {
                                            //remove current indexx                                           
                                            indexesToDelete.Add(index.Name);
                                        }
                                    }
                                    // Removal is deferred until after the loop over table.Indexes,
                                    // so that collection is not changed mid-enumeration.
                                    foreach (string indexName in indexesToDelete)
                                    {
                                        table.Indexes.Delete(indexName);
                                    }
                                    // A new index is appended only when the column should be
                                    // indexed and no index of any kind covers it. For example, a
                                    // column already in a two-column index gets no separate one.
                                    if (column.Index & !hasIndex)
                                    {
                                        //add new index
                                        table.Indexes.Append(column.ToAdoxIndex(ADOXCatalog), Type.Missing);
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AdodbConnections.Close(PathValue);
                CloseAdoxConnection(adodbConnection);
                throw ex;
            }
            finally
            {
                AdodbConnections.Close(PathValue);
                CloseAdoxConnection(adodbConnection);
            }
            // Reached only after the connection has been closed in finally.
            return ExecuteQuery;
        }

        /// <summary>
        /// Checks the live catalog, not the cache, for a table of the given name in any letter
        /// case, and stores that catalog in Catalog. Tables is emptied as a side effect. On failure
        /// the exception is stored in ex and the method returns false instead of throwing.
        /// </summary>
        private bool ContainsDatabaseTable(string TableName)
        {
            try
            {
                Tables.Clear();
                //load definition from mdb
                ADODB.Connection adodbConnection = null;
                try
                {
                    adodbConnection = AdodbConnections.Connect(PathValue, this.PasswordValue, 0);
                    ADODB.Connection locker = adodbConnection;
                    lock (locker)
                    {
                        ADOX.CatalogClass cat = new CatalogClass();
                        cat.ActiveConnection = adodbConnection;
                        this.Catalog = cat;

                        foreach (ADOX.Table tbl in cat.Tables)
                        {
                            if (tbl.Name.Equals(TableName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Returning from inside the try still runs finally, which closes
                                // the connection.
                                return true;
                            }
                        }
                    }

                }
                catch (Exception adox)
                {
                    AdodbConnections.Close(PathValue);
                    CloseAdoxConnection(adodbConnection);
                    this.ex = adox;
                }
                finally
                {
                    AdodbConnections.Close(PathValue);
                    CloseAdoxConnection(adodbConnection);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Casts the object to ADODB.ConnectionClass and closes it, discarding any exception.
        /// Cleanup paths can therefore call it right after AdodbConnections.Close(PathValue)
        /// without the repeat raising.
        /// </summary>
        public void CloseAdoxConnection(object ActiveConnection)
        {
            try
            {
                AdodbConnections.Close((ADODB.ConnectionClass)ActiveConnection);
            }
            catch (Exception)
            {
            }
        }
    }
    
    /// <summary>
    /// Mdb Table structure
    /// </summary>
    public class MdbTableClass
    {
        /// <summary>
        /// Table name
        /// </summary>
        public string Name
        {
            get
            {
                return NameValue;
            }
            set
            {
                NameValue = value;
            }
        }

        /// <summary>
        /// Table columns
        /// </summary>
        public List<MdbColumnClass> Columns
        {
            get
            {
                return ListOfColumns;
            }
            set
            {
                ListOfColumns = value;
            }
        }

        /// <summary>
        /// Returns the first column whose name matches case-insensitively, or null when none does.
        /// </summary>
        public MdbColumnClass GetColumn(string Name)
        {
            foreach (MdbColumnClass Column in ListOfColumns)
            {
                if (Column.Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return Column;
                }
            }
            return null;
        }

        #region local values
        /// <summary>
        /// A new table is named table1 until Name is set.
        /// </summary>
        private string NameValue = "table1";
        private List<MdbColumnClass> ListOfColumns = new List<MdbColumnClass>();
        #endregion

        /// <summary>
        /// Creates adox table from this table definition
        /// </summary>
        public ADOX.Table ToAdoxTable(MdbDatabaseClass ParentalDatabase, Catalog ParentCatalog)
        {
            //create table
            ADOX.Table newTable = new ADOX.TableClass();
            // Builds a detached ADOX table mirroring this definition; this method does not add it
            // to the catalog, its caller appends it. Each ADOX object gets ParentCatalog before
            // any of its Properties are set.
            newTable.ParentCatalog = ParentCatalog;
            newTable.Name = this.Name;
            //fill columns
            foreach (MdbColumnClass Column in this.Columns)
            {
                ADOX.Column column = new ADOX.ColumnClass();
                column.Name = Column.Name;
                column.ParentCatalog = ParentCatalog;
                column.Type = MdbDatabase.DataType.ToAdoxType(Column.Type);
                // A Length of 0 or less leaves the provider's default size for the type.
                if (Column.Length > 0)
                {
                    column.DefinedSize = Column.Length;
                }
                if (Column.AutoIncrement)
                {
                    column.Properties["AutoIncrement"].Value = true;
                }
                // Every column built here accepts empty strings.
                column.Properties["Jet OLEDB:Allow Zero Length"].Value = true;
                newTable.Columns.Append(column, ADOX.DataTypeEnum.adVarWChar, 0);
                //create index
                if (Column.Index)
                {
                    // The index gets its own column object with the same name, type, size and
                    // flags. The index is named after the column, sorts ascending, ignores nulls,
                    // and is neither unique nor a primary key, the same settings ToAdoxIndex uses.
                    ADOX.Index index = null;
                    ADOX.Column Column_a = new ADOX.ColumnClass();
                    Column_a.Name = Column.Name;
                    Column_a.SortOrder = ADOX.SortOrderEnum.adSortAscending;
                    Column_a.ParentCatalog = ParentCatalog;
                    Column_a.Properties["Jet OLEDB:Allow Zero Length"].Value = true;
                    Column_a.Type = MdbDatabase.DataType.ToAdoxType(Column.Type);
                    if (Column.Length > 0)
                    {
                        Column_a.DefinedSize = Column.Length;
                    }
                    if (Column.AutoIncrement)
                    {
                        Column_a.Properties["AutoIncrement"].Value = true;
                    }

                    index = new ADOX.IndexClass();
                    index.Name = column.Name;
                    index.Columns.Append(Column_a, ADOX.DataTypeEnum.adVarWChar, 0);
                    index.IndexNulls = ADOX.AllowNullsEnum.adIndexNullsIgnore;
                    index.Unique = false;
                    index.PrimaryKey = false;
                    if (index != null)
                    {
                        newTable.Indexes.Append(index, Type.Missing);
                    }
                }
            }
            return newTable;
        }
    }
    /// <summary>
    /// Mdb Column structure
    /// </summary>
    public class MdbColumnClass
    {
        public MdbColumnClass()
        {
        }

        /// <summary>
        /// Full constructor; the shorter constructors below chain to it.
        /// </summary>
        public MdbColumnClass(string Name, MdbDatabase.DataType.Type Type, int Length, Boolean AutoIncrement, Boolean Index)
        {
            this.Name = Name;
            this.Type = Type;
            this.Length = Length;
            this.AutoIncrement = AutoIncrement;
            this.Index = Index;
        }

        /// <summary>
        /// Builds a column of the given length with AutoIncrement and Index both false.
        /// </summary>
        public MdbColumnClass(string Name, MdbDatabase.DataType.Type Type, int Length, Boolean NotNull) : this(Name, Type, Length, false, false) { }

        /// <summary>
        /// Length is 0, and the PrimaryKey argument becomes the Index flag; no primary key is
        /// created from it.
        /// </summary>
        public MdbColumnClass(string Name, MdbDatabase.DataType.Type Type, Boolean NotNull, Boolean PrimaryKey = false) : this(Name, Type, 0, false, PrimaryKey) { }


        /// <summary>
        /// Column name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Column type
        /// </summary>
        public MdbDatabase.DataType.Type Type { get; set; }

        /// <summary>
        /// Column length
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Automatic increment value
        /// </summary>
        public Boolean AutoIncrement { get; set; }

        /// <summary>
        /// Indexed Field
        /// </summary>
        public Boolean Index { get; set; }

        /// <summary>
        /// Returns definition string for this column
        /// </summary>
        public String ToStringDefinition()
        {
            // The whole string is lower-cased, so names compare without regard to case. For
            // example, Name "ID" with AutoIncrement true and Index false gives
            // "name=id&autoincrement=true&index=false". Type and length are not part of it.
            return ("name=" + Name + "&autoincrement=" + AutoIncrement.ToString() + "&index=" + Index.ToString()).ToLower();
        }

        /// <summary>
        /// Returns a detached ADOX column with its catalog set, the mapped type, a DefinedSize
        /// equal to Length, and empty strings allowed. Auto-increment is set only when requested.
        /// </summary>
        public ADOX.Column ToAdoxColumn(Catalog Catalog)
        {
            ADOX.Column Column = new ADOX.ColumnClass();
            Column.ParentCatalog = Catalog;
            Column.Name = this.Name;
            Column.DefinedSize = this.Length;
            Column.Type = MdbDatabase.DataType.ToAdoxType(Type);
            Column.DefinedSize = Length;
            Column.Properties["Jet OLEDB:Allow Zero Length"].Value = true;
            if (this.AutoIncrement)
            {
                Column.Properties["AutoIncrement"].Value = true;
            }
            return Column;
        }

        /// <summary>
        /// Returns indexed column
        /// </summary>
        public ADOX.Index ToAdoxIndex(Catalog Catalog)
        {
            // The single-column index is named after the column and built from a fresh
            // ToAdoxColumn result, so its column carries the same type, size and flags as the
            // column itself.
            ADOX.Index indexedColumn = new ADOX.IndexClass();
            indexedColumn.Name = Name;
            ADOX.Column Column = ToAdoxColumn(Catalog);
            Column.SortOrder = ADOX.SortOrderEnum.adSortAscending;
            indexedColumn.Columns.Append(Column, ADOX.DataTypeEnum.adVarWChar, 0);
            indexedColumn.IndexNulls = ADOX.AllowNullsEnum.adIndexNullsIgnore;
            indexedColumn.Unique = false;
            indexedColumn.PrimaryKey = false;
            return indexedColumn;

        }

        /// <summary>
        /// Oledb data type
        /// </summary>
        public System.Data.OleDb.OleDbType GetOledbType
        {
            get
            {
                // Maps the type through DataType.ToOleDbType on every read; nothing is cached.
                return MdbDatabase.DataType.ToOleDbType(Type);
            }
        }

    }

    /// <summary>
    /// Reads one column of an ADOX table back into an MdbColumnClass definition, and fails at
    /// construction when that column is absent.
    /// </summary>
    public class AdoxColumnClass
    {
        private ADOX.Column AdoxColumn = null;
        private ADOX.Table AdoxTable = null;

        /// <summary>
        /// The column is found by case-insensitive name; the exception message names both the
        /// column and the table.
        /// </summary>
        public AdoxColumnClass(ADOX.Table Table, string NameOfColumn)
        {
            this.AdoxTable = Table;
            Boolean found = false;
            foreach (ADOX.Column Column in Table.Columns)
            {
                if (Column.Name.ToLower() == NameOfColumn.ToLower())
                {
                    AdoxColumn = Column;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                Exception ex = new Exception("Sloupec "+NameOfColumn+" nebyl v tabulce "+Table.Name+" nalezen.");
                throw ex;
            }

            // Runs only once AdoxColumn has been found and set.
            GetColumnDefiniction();
        }

        MdbColumnClass MdbColumn = null;
        /// <summary>
        /// Copies name, defined size, mapped type and the auto-increment flag from the ADOX column.
        /// </summary>
        private void GetColumnDefiniction()
        {
            MdbColumn = new MdbColumnClass();
            MdbColumn.Name = AdoxColumn.Name;
            MdbColumn.Length = AdoxColumn.DefinedSize;
            MdbColumn.Type = MdbDatabase.DataType.FromAdoxType(AdoxColumn.Type);
            MdbColumn.Length = AdoxColumn.DefinedSize;                                    
            if ((Boolean)AdoxColumn.Properties["AutoIncrement"].Value)
            {
                MdbColumn.AutoIncrement = true;
            }
            // Index is set if the column appears in any index of the table, whether primary key,
            // unique or multi-column.
            foreach (ADOX.Index index in AdoxTable.Indexes)
            {
                foreach (ADOX.Column IndexColumn in index.Columns)
                {
                    if (IndexColumn.Name.ToLower() == MdbColumn.Name.ToLower())
                    {
                        MdbColumn.Index = true;
                        break;
                    }
                    if (MdbColumn.Index)
                        break;
                }                
            }                        
        }
    }
}
