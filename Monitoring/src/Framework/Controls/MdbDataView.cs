using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Monitoring.Framework.Controls;

/// <summary>
/// Grid s daty přes databázi: výsledek dotazu SqlQuery nad připojenými tabulkami (ExternalTables)
/// se uloží do dočasné databáze (TempDB, tabulka Temp) a zobrazí se v gridu. Řádek gridu s indexem i
/// má v tabulce Temp MdbDataViewTempID = i + 1; exporty podle toho čtou všechny nebo vybrané řádky.
/// </summary>
public class MdbDataView : DataGridView
{
    /// <summary>
    /// Událost po načtení dat do gridu
    /// </summary>
    public delegate void DataLoadedEventHandler();

    public event DataLoadedEventHandler DataLoaded;

    /// <summary>
    /// Tabulka z jiné databáze, která se připojí do dočasné databáze pod svým jménem
    /// </summary>
    public class ExternalTable
    {
        public MdbObjectType.MdbDatabaseClass Database;
        public string Name;
    }

    /// <summary>
    /// Seznam připojených tabulek
    /// </summary>
    public class ExternalTableCollection : List<ExternalTable>
    {
        public void Add(MdbObjectType.MdbDatabaseClass Database, string Name)
        {
            Add(new ExternalTable { Database = Database, Name = Name });
        }
    }

    public MdbDataView()
    {
        TempDB = new MdbDataViewTempDB();
        ExternalTables = new ExternalTableCollection();
        SqlQuery = string.Empty;
        SqlParameters = new List<object>();
        TemporaryFilesFolder = Path.GetTempPath();
        AllowUserToAddRows = false;
        AllowUserToDeleteRows = false;
        ReadOnly = true;
        SelectionMode = DataGridViewSelectionMode.FullRowSelect;
    }

    /// <summary>
    /// Složka, ve které se založí dočasná databáze
    /// </summary>
    public string TemporaryFilesFolder { get; set; }

    /// <summary>
    /// Dotaz, jehož výsledek grid zobrazuje
    /// </summary>
    public string SqlQuery { get; set; }

    /// <summary>
    /// Hodnoty parametrů ? dotazu SqlQuery v pořadí, v jakém v něm stojí
    /// </summary>
    public List<object> SqlParameters { get; private set; }

    /// <summary>
    /// Tabulky, nad kterými dotaz běží
    /// </summary>
    public ExternalTableCollection ExternalTables { get; private set; }

    /// <summary>
    /// Dočasná databáze s tabulkou Temp
    /// </summary>
    public MdbDataViewTempDB TempDB { get; private set; }

    /// <summary>
    /// Spustí načítání dat na pozadí; po dokončení se data zobrazí a nastane DataLoaded.
    /// </summary>
    public void StartRetrieving()
    {
        Thread retrieving = new Thread(() =>
        {
            try
            {
                DataTable data = Retrieve();
                if (IsHandleCreated) BeginInvoke(new Action(() => Show(data)));
                else Show(data);
            }
            catch (Exception ex)
            {
                Monitoring.Program.Logger.Error("ApplicationError", ex);
            }
        });
        retrieving.IsBackground = true;
        retrieving.Name = "MdbDataViewRetrieving";
        retrieving.Start();
    }

    /// <summary>
    /// Připojí tabulky, spustí dotaz a jeho výsledek zapíše do tabulky Temp
    /// </summary>
    private DataTable Retrieve()
    {
        lock (TempDB)
        {
            if (TempDB.Database.Path.Length == 0)
            {
                Directory.CreateDirectory(TemporaryFilesFolder);
                TempDB.Database.Path = Path.Combine(TemporaryFilesFolder, "MdbDataView_" + Guid.NewGuid().ToString("N") + ".mdb");
                MdbDatabaseManager.Create(TempDB.Database.GetThisDatabase());
            }
            string path = TempDB.Database.Path, password = TempDB.Database.Password;
            foreach (ExternalTable table in ExternalTables)
                MdbDatabaseManager.LinkTable(table.Database, table.Name, TempDB.Database.GetThisDatabase());

            DataTable data = new DataTable();
            OleDbCommand select = MdbClient.prepareCommand(SqlQuery, path, password);
            foreach (object value in SqlParameters) select.Parameters.AddWithValue("?", value);
            new OleDbDataAdapter(select).Fill(data);

            MdbClient.ExecuteNonQuery("DROP TABLE Temp", path, password);
            MdbObjectType.MdbTableClass temp = new MdbObjectType.MdbTableClass();
            temp.Name = "Temp";
            temp.Columns.Add(new MdbObjectType.MdbColumnClass("MdbDataViewTempID", MdbDatabase.DataType.Type.Integer, 0, false, true));
            foreach (DataColumn column in data.Columns)
                temp.Columns.Add(new MdbObjectType.MdbColumnClass(column.ColumnName, TypeOf(column.DataType), 0, false, false));
            TempDB.Database.GetThisDatabase().AddOrAlterTable(temp);

            OleDbConnection connection = OledbConnectionClass.Connect(path, password);
            using (OleDbTransaction transaction = connection.BeginTransaction())
            using (OleDbCommand insert = new OleDbCommand("INSERT INTO Temp VALUES (?" + new string(',', data.Columns.Count).Replace(",", ", ?") + ")", connection, transaction))
            {
                insert.Parameters.Add(new OleDbParameter("MdbDataViewTempID", OleDbType.Integer));
                foreach (MdbObjectType.MdbColumnClass column in temp.Columns.GetRange(1, data.Columns.Count))
                    insert.Parameters.Add(new OleDbParameter(column.Name, column.GetOledbType));
                for (int i = 0; i < data.Rows.Count; i++)
                {
                    insert.Parameters[0].Value = i + 1;
                    for (int c = 0; c < data.Columns.Count; c++) insert.Parameters[c + 1].Value = data.Rows[i][c];
                    insert.ExecuteNonQuery();
                }
                transaction.Commit();
            }
            return data;
        }
    }

    /// <summary>
    /// Typ sloupce v tabulce Temp podle typu sloupce výsledku
    /// </summary>
    private static MdbDatabase.DataType.Type TypeOf(Type type)
    {
        if (type == typeof(int) || type == typeof(short) || type == typeof(byte) || type == typeof(long)) return MdbDatabase.DataType.Type.Integer;
        if (type == typeof(DateTime)) return MdbDatabase.DataType.Type.DateTime;
        if (type == typeof(bool)) return MdbDatabase.DataType.Type.Boolean;
        return MdbDatabase.DataType.Type.Memo;
    }

    private void Show(DataTable data)
    {
        DataSource = data;
        // Řazení v gridu by změnilo pořadí řádků proti MdbDataViewTempID
        foreach (DataGridViewColumn column in Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
        DataLoaded?.Invoke();
    }
}
