using System;

using System.Data;
using System.Data.OleDb;

using CommonDataTable;

    public class MdbClient
    {
        /// <summary>
        /// Vraci Command objekt pro praci s SQL, nutno ohlidat prepojeni databazi.
        /// </summary>
        /// <param name="Query">SQL prikaz</param>
        /// <param name="DataBasePath">Cesta k MDB souboru</param>
        /// <param name="DataBasePassword">Heslo k DB</param>
        public static OleDbCommand prepareCommand(string Query, string DataBasePath, string DataBasePassword)
        {
            OleDbCommand CommandDB = new OleDbCommand();
            CommandDB.CommandText = Query;
            CommandDB.Connection = OledbConnectionClass.Connect(DataBasePath, DataBasePassword);
            return CommandDB;
        }

        /// <summary>
        /// Metoda vraci DataTable z daneho dotazu.
        /// </summary>
        /// <param name="Query">SQL prikaz</param>
        /// <param name="DataBasePath">Cesta k MDB souboru</param>
        /// <param name="DataBasePassword">Heslo k DB</param>
        public static DatabaseResult Execute(string query, string DataBasePath, string DataBasePassword)
        {
            return doExecute(query, DataBasePath, DataBasePassword);
        }

        /// <summary>
        /// Metoda vraci DataTable z daneho dotazu.
        /// </summary>
        /// <param name="Query">SQL prikaz</param>
        /// <param name="DataBasePath">Cesta k MDB souboru</param>
        /// <param name="DataBasePassword">Heslo k DB</param>
        /// <param name="TableToFill">Tabulka k naplneni</param>
        public static DatabaseResult Execute(string query, string DataBasePath, string DataBasePassword, ref DataTableIndexed TableToFill)
        {
            return doExecuteIndexed(query, DataBasePath, DataBasePassword, ref TableToFill);
        }

        /// <summary>
        /// Never throws; any failure is reported as State Error with the exception attached.
        /// </summary>
        public static DatabaseResult doExecute(string query, string DataBasePath, string DataBasePassword)
        {
            DatabaseResult DataTableResult = new DatabaseResult();

            OleDbCommand commandDB = null;
            try
            {
                commandDB = prepareCommand(query, DataBasePath, DataBasePassword);
                // The Error set here is overwritten, because execution continues and the null
                // dereference on the next line lands in the catch block.
                if (commandDB == null)
                {
                    DataTableResult.State = DatabaseResult.StateEnum.Error;
                    DataTableResult.Exception = new Exception("Nelze navázat spojení s databází.");
                }

                // The adapter builds its own command from query; commandDB is used only to obtain
                // the cached connection.
                OleDbDataAdapter da = new OleDbDataAdapter(query, commandDB.Connection);
                using (DataSet dts = new DataSet())
                {
                    da.Fill(dts, "undefined");
                    // The table is disposed when leaving this block but stays in Result; Dispose
                    // does not clear its rows, so callers can still read them.
                    using (DataTable dt = dts.Tables[0])
                    {
                        DataTableResult.State = DatabaseResult.StateEnum.Ok;
                        DataTableResult.Result = dt;
                    }
                }
            }
            catch (Exception ex)
            {
                DataTableResult.State = DatabaseResult.StateEnum.Error;
                DataTableResult.Exception = ex;
            }
            finally
            {
                commandDB = null;
            }
            
            
            return DataTableResult;
        }

        /// <summary>
        /// Fills the caller's table in place, creating one when TableToFill is null, and hands the
        /// same instance back through the ref parameter and the result.
        /// </summary>
        public static DatabaseResult doExecuteIndexed(string query, string DataBasePath, string DataBasePassword, ref DataTableIndexed TableToFill)
        {
            DatabaseResult DataTableResult = new DatabaseResult();

            OleDbCommand commandDB = null;
            try
            {
                commandDB = prepareCommand(query, DataBasePath, DataBasePassword);
                if (commandDB == null)
                {
                    DataTableResult.State = DatabaseResult.StateEnum.Error;
                    DataTableResult.Exception = new Exception("Nelze navázat spojení s databází.");
                }

                OleDbDataAdapter da = new OleDbDataAdapter(query, commandDB.Connection);
                if (TableToFill == null) TableToFill = new DataTableIndexed();
                // Fill appends to rows already in TableToFill, except where a primary key makes it
                // update matching rows.
                da.Fill(TableToFill);
                
                    DataTableResult.State = DatabaseResult.StateEnum.Ok;
                    DataTableResult.Result = TableToFill;
                    DataTableResult.ResultIndexedTable = TableToFill;
            }
            catch (Exception ex)
            {
                DataTableResult.State = DatabaseResult.StateEnum.Error;
                DataTableResult.Exception = ex;
            }
            finally
            {
                commandDB = null;
            }
            return DataTableResult;

        }


        /// <summary>
        /// Metoda vraci pocet ovlivnenych radku.
        /// </summary>
        /// <param name="Query">SQL prikaz</param>
        /// <param name="DataBasePath">Cesta k MDB souboru</param>
        /// <param name="DataBasePassword">Heslo k DB</param>
        /// <returns>Metoda vraci pocet ovlivnenych radku.</returns>
        public static DatabaseResult ExecuteNonQuery(string query, string DataBasePath, string DataBasePassword)
        {
            return doExecuteNonQuery(query, DataBasePath, DataBasePassword);
        }

        /// <summary>
        /// Metoda vraci pocet ovlivnenych radku.
        /// </summary>
        /// <param name="Query">SQL prikaz</param>
        /// <param name="DataBasePath">Cesta k MDB souboru</param>
        /// <param name="DataBasePassword">Heslo k DB</param>
        /// <returns>Metoda vraci pocet ovlivnenych radku.</returns>
        public static DatabaseResult doExecuteNonQuery(string query, string DataBasePath, string DataBasePassword)
        {
            DatabaseResult DataTableResult = new DatabaseResult();

            OleDbCommand commandDB = null;
            try
            {
                commandDB = prepareCommand(query, DataBasePath, DataBasePassword);
                DataTableResult.State = DatabaseResult.StateEnum.Ok;
                // Result holds the affected row count as a boxed int; State is set to Ok first but
                // is replaced if execution throws.
                DataTableResult.Result = commandDB.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                DataTableResult.State = DatabaseResult.StateEnum.Error;
                DataTableResult.Exception = ex;
            }
            return DataTableResult;
        }

        /// <summary>
        /// Metoda vraci vrací jednu buňku, nejčastěji pro testy nebo vraci hodnotu autoincrement"
        /// </summary>
        /// <param name="Query">SQL prikaz</param>
        /// <param name="DataBasePath">Cesta k MDB souboru</param>
        /// <param name="DataBasePassword">Heslo k DB</param>
        /// <returns>Metoda vraci jednu buňku, nejčastěji pro testy nebo vraci hodnotu autoincrement</returns>
        public static DatabaseResult ExecuteScalar(string query, string DataBasePath, string DataBasePassword)
        {
            return doExecuteScalar(query, DataBasePath, DataBasePassword);
        }

        /// <summary>
        /// Metoda vraci vrací jednu buňku, nejčastěji pro testy nebo vraci hodnotu autoincrement"
        /// </summary>
        /// <param name="Query">SQL prikaz</param>
        /// <param name="DataBasePath">Cesta k MDB souboru</param>
        /// <param name="DataBasePassword">Heslo k DB</param>
        /// <returns>Metoda vraci jednu buňku, nejčastěji pro testy nebo vraci hodnotu autoincrement</returns>
        public static DatabaseResult doExecuteScalar(string query, string DataBasePath, string DataBasePassword)
        {
            DatabaseResult DataTableResult = new DatabaseResult();

            OleDbCommand commandDB = null;
            try
            {
                commandDB = prepareCommand(query, DataBasePath, DataBasePassword);
                DataTableResult.State = DatabaseResult.StateEnum.Ok;
                // Result is the first column of the first row, null when there are no rows, or
                // DBNull for a database null.
                DataTableResult.Result = commandDB.ExecuteScalar();
            }
            catch (Exception ex)
            {
                DataTableResult.State = DatabaseResult.StateEnum.Error;
                DataTableResult.Exception = ex;
            }
            return DataTableResult;
        }

        
        /// <summary>
        /// Runs on the caller's connection and transaction; committing, rolling back and closing
        /// remain the caller's job.
        /// </summary>
        public static DatabaseResult transactionNonQuery(string query, OleDbConnection connection, OleDbTransaction transaction)
        {
            DatabaseResult DataTableResult = new DatabaseResult();

            OleDbCommand commandDB = null;
            try
            {
                commandDB = new OleDbCommand();
                commandDB.CommandText = query;
                commandDB.Connection = connection;
                commandDB.Transaction = transaction;
                DataTableResult.State = DatabaseResult.StateEnum.Ok;
                DataTableResult.Result = commandDB.ExecuteNonQuery();
            }
            catch(Exception ex)
            {
                DataTableResult.State = DatabaseResult.StateEnum.Error;
                DataTableResult.Exception = ex;
            }
            return DataTableResult;
        }
}
