// Stand-in for the COM libraries ADODB (Microsoft ActiveX Data Objects) and ADOX (Microsoft ADO Ext.
// for DDL and Security) with the Jet provider: connections, and the catalog of tables, columns,
// indexes and linked tables, kept in the SQLite file that stands in for the .mdb.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using JetStandIn;

namespace JetStandIn
{
    public class JetProperty
    {
        internal Action<string, object> Changed;
        private object value;
        public string Name { get; internal set; }
        public object Value { get { return value; } set { this.value = value; Changed?.Invoke(Name, value); } }
    }

    /// <summary>Properties by name, case ignored; asking for a missing one adds it.</summary>
    public class JetProperties<TProperty> : IEnumerable where TProperty : JetProperty, new()
    {
        private readonly List<TProperty> items = new List<TProperty>();
        internal Action<string, object> Changed;

        internal JetProperties(params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2) this[namesAndValues[i]].Value = namesAndValues[i + 1];
        }

        public TProperty this[object name]
        {
            get
            {
                var p = items.FirstOrDefault(i => i.Name.Equals((string)name, StringComparison.OrdinalIgnoreCase));
                // A name that is not present is added here with a null value, whereas ADO raises
                // an error for an unknown name in Properties.
                if (p == null) items.Add(p = new TProperty { Name = (string)name, Changed = (n, v) => Changed?.Invoke(n, v) });
                return p;
            }
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}

namespace ADODB
{
    public class Property : JetProperty { }
    public class Properties : JetProperties<Property> { internal Properties() { } }

    public class _Connection
    {
        private string connectionString;
        internal JetStandIn.OleDb.OleDbConnection Jet;
        public Properties Properties { get; } = new Properties();
        public int State { get { return Jet == null ? 0 : 1; } }

        /// <summary>An empty connection string opens the connection again with the last one.</summary>
        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            if (Jet != null) throw new InvalidOperationException("Operation is not allowed when the object is open.");
            if (ConnectionString.Length > 0) connectionString = ConnectionString;
            var connection = new JetStandIn.OleDb.OleDbConnection(connectionString);
            connection.Open();
            Jet = connection;
            Properties["Data Source"].Value = connection.DataSource;
        }

        public void Close()
        {
            if (Jet == null) throw new InvalidOperationException("Operation is not allowed when the object is closed.");
            Jet.Close();
            Jet = null;
        }
    }

    public class Connection : _Connection { }
    public class ConnectionClass : Connection { }
}

namespace ADOX
{
    public enum DataTypeEnum { adSmallInt = 2, adInteger = 3, adSingle = 4, adDouble = 5, adCurrency = 6, adDate = 7, adBoolean = 11, adBinary = 128, adWChar = 130, adNumeric = 131, adVarWChar = 202, adLongVarWChar = 203 }
    public enum SortOrderEnum { adSortAscending = 1, adSortDescending = 2 }
    public enum AllowNullsEnum { adIndexNullsAllow = 0, adIndexNullsDisallow = 1, adIndexNullsIgnore = 2, adIndexNullsIgnoreAny = 4 }

    public class Property : JetProperty { }
    public class Properties : JetProperties<Property>
    {
        public Properties() { }
        internal Properties(params object[] namesAndValues) : base(namesAndValues) { }
    }

    public class Catalog
    {
        public object ActiveConnection { get; set; }
        public Tables Tables { get { return new Tables(this); } }

        internal JetStandIn.OleDb.OleDbConnection Connection
        {
            get
            {
                var c = ((ADODB._Connection)ActiveConnection).Jet ?? throw new InvalidOperationException("Operation is not allowed when the object is closed.");
                c.SyncLinks();
                return c;
            }
        }

        internal SqliteConnection Sqlite { get { return Connection.Sqlite; } }

        /// <summary>Creates an empty database and leaves a connection to it open.</summary>
        public object Create(string ConnectString)
        {
            string path = Jet.ParseConnectionString(ConnectString)["Data Source"];
            var c = Jet.Open(path, true);
            Jet.Exec(c, "CREATE TABLE MSysLinks (Name TEXT COLLATE NOCASE, Datasource TEXT, RemoteName TEXT, Connect TEXT)");
            Jet.Closed(c, path);
            var connection = new ADODB.ConnectionClass();
            connection.Open(ConnectString, "", "", -1);
            return ActiveConnection = connection;
        }
    }

    public class CatalogClass : Catalog { }

    public class Tables : IEnumerable
    {
        private readonly Catalog catalog;
        private readonly List<Table> items;

        internal Tables(Catalog catalog)
        {
            this.catalog = catalog;
            items = Jet.LocalTables(catalog.Sqlite).Select(n => new Table { Name = n, Live = catalog }).ToList();
            foreach (var link in Jet.Links(catalog.Sqlite))
            {
                var t = new Table { Name = link.Name, Type = "LINK" };
                t.Properties["Jet OLEDB:Create Link"].Value = true;
                t.Properties["Jet OLEDB:Link Datasource"].Value = link.Datasource;
                t.Properties["Jet OLEDB:Link Provider String"].Value = link.Connect;
                t.Properties["Jet OLEDB:Remote Table Name"].Value = link.RemoteName;
                t.Live = catalog;
                items.Add(t);
            }
        }

        /// <summary>
        /// The key is cast to string, so an ordinal throws InvalidCastException here, whereas
        /// ADOX's Tables accepts either a name or an ordinal.
        /// </summary>
        public Table this[object Item] { get { return Find((string)Item) ?? throw new ArgumentException("Item cannot be found in the collection corresponding to the requested name or ordinal."); } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        private Table Find(string name) { return items.FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase)); }

        /// <summary>Creates the table, or the linked table when its "Jet OLEDB:Create Link" property is set.</summary>
        public void Append(object Item)
        {
            var table = (Table)Item;
            if (Find(table.Name) != null) throw new JetStandIn.OleDb.OleDbException("Table '" + table.Name + "' already exists.");
            var c = catalog.Sqlite;
            if (true.Equals(table.Properties["Jet OLEDB:Create Link"].Value))
            {
                table.Type = "LINK";
                Jet.SaveLink(c, table.Link, null);
                table.Live = catalog;
            }
            else
            {
                Jet.Exec(c, "CREATE TABLE " + Jet.Quote(table.Name) + " (" + string.Join(", ", table.Columns.Items.Select(col => Jet.Quote(col.Name) + " " + Jet.SqlType((int)col.Type, col.DefinedSize))) + ")");
                table.Live = catalog;
                foreach (Column col in table.Columns) col.Save(table);
                foreach (Index index in table.Indexes) index.Save(table);
            }
            items.Add(table);
        }

        public void Delete(object Item)
        {
            var table = this[Item as string ?? ((Table)Item).Name];
            if (table.Type == "LINK") Jet.SaveLink(catalog.Sqlite, new JetLink { Name = table.Name }, null);
            else Jet.Exec(catalog.Sqlite, "DROP TABLE " + Jet.Quote(table.Name));
            items.Remove(table);
        }
    }

    public class Table
    {
        private Columns columns;
        private Indexes indexes;
        /// <summary>The catalog of the file that holds this table; null until the table is appended.</summary>
        internal Catalog Live;

        public Table()
        {
            Properties = new Properties("Jet OLEDB:Create Link", false, "Jet OLEDB:Link Datasource", "", "Jet OLEDB:Link Provider String", "", "Jet OLEDB:Remote Table Name", "");
            Properties.Changed = (name, value) => { if (Live != null && Type == "LINK") Jet.SaveLink(Live.Sqlite, Link, Name); };
        }

        public string Name { get; set; }
        public string Type { get; internal set; } = "TABLE";
        public Catalog ParentCatalog { get; set; }
        public Properties Properties { get; }

        internal JetLink Link
        {
            get
            {
                return new JetLink
                {
                    Name = Name,
                    Datasource = (string)Properties["Jet OLEDB:Link Datasource"].Value,
                    RemoteName = (string)Properties["Jet OLEDB:Remote Table Name"].Value,
                    Connect = (string)Properties["Jet OLEDB:Link Provider String"].Value,
                };
            }
        }

        public Columns Columns
        {
            get
            {
                if (columns != null) return columns;
                columns = new Columns(this);
                if (Live == null) return columns;
                var connection = Live.Connection;
                bool link = Type == "LINK" && connection.Links.ContainsKey(Name);
                foreach (var col in Jet.Columns(connection.Sqlite, link ? connection.Links[Name].Alias : "main", link ? connection.Links[Name].RemoteName : Name))
                {
                    var column = new Column { Name = col.Name, Type = (DataTypeEnum)col.AdoxType, DefinedSize = col.Size, Owner = this };
                    column.Properties["Autoincrement"].Value = col.AutoIncrement;
                    columns.Items.Add(column);
                }
                return columns;
            }
        }

        public Indexes Indexes
        {
            get
            {
                if (indexes != null) return indexes;
                indexes = new Indexes(this);
                if (Live == null || Type == "LINK") return indexes;
                foreach (var ix in Jet.Indexes(Live.Sqlite, Name))
                {
                    var index = indexes.Items.FirstOrDefault(i => i.Name == ix.Item1);
                    if (index == null) indexes.Items.Add(index = new Index { Name = ix.Item1, Unique = ix.Item3 });
                    index.Columns.Items.Add(new Column { Name = ix.Item2 });
                }
                return indexes;
            }
        }
    }

    public class TableClass : Table { }

    public class Column
    {
        /// <summary>The table in the file that holds this column; null for a column not yet appended.</summary>
        internal Table Owner;

        public Column()
        {
            // Jet OLEDB:Allow Zero Length is stored but never applied to the file, whereas in Jet
            // a value of false makes the column reject empty strings.
            Properties = new Properties("Autoincrement", false, "Jet OLEDB:Allow Zero Length", false);
            Properties.Changed = (name, value) => { if (Owner?.Live != null && name.Equals("Autoincrement", StringComparison.OrdinalIgnoreCase)) Save(Owner); };
        }

        public string Name { get; set; }
        public DataTypeEnum Type { get; set; } = DataTypeEnum.adVarWChar;
        public int DefinedSize { get; set; }
        public Catalog ParentCatalog { get; set; }
        public SortOrderEnum SortOrder { get; set; } = SortOrderEnum.adSortAscending;
        public Properties Properties { get; }

        internal void Save(Table table)
        {
            Owner = table;
            Jet.SetAutoIncrement(table.Live.Sqlite, table.Name, Name, true.Equals(Properties["Autoincrement"].Value));
        }
    }

    public class ColumnClass : Column { }

    public class Columns : IEnumerable
    {
        private readonly Table owner;
        internal readonly List<Column> Items = new List<Column>();

        internal Columns(Table owner) { this.owner = owner; }
        public Columns() { }

        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }

        public int Count { get { return Items.Count; } }

        /// <summary>A Column object keeps its own type and size; a name gets the type and size given here.</summary>
        public void Append(object Item, DataTypeEnum Type = DataTypeEnum.adVarWChar, int DefinedSize = 0)
        {
            var column = Item as Column ?? new Column { Name = (string)Item, Type = Type, DefinedSize = DefinedSize };
            if (owner?.Live != null)
            {
                Jet.Exec(owner.Live.Sqlite, "ALTER TABLE " + Jet.Quote(owner.Name) + " ADD COLUMN " + Jet.Quote(column.Name) + " " + Jet.SqlType((int)column.Type, column.DefinedSize));
                column.Save(owner);
            }
            Items.Add(column);
        }
    }

    public class Index
    {
        public string Name { get; set; }
        public Columns Columns { get; } = new Columns();
        public AllowNullsEnum IndexNulls { get; set; }
        public bool Unique { get; set; }
        public bool PrimaryKey { get; set; }

        internal void Save(Table table)
        {
            // This stub only makes the index unique for PrimaryKey and ignores IndexNulls and the
            // columns' SortOrder. In ADOX, PrimaryKey makes the index the table's primary key,
            // IndexNulls sets how nulls are indexed, and SortOrder sets the direction.
            Jet.Exec(table.Live.Sqlite, "CREATE " + (Unique || PrimaryKey ? "UNIQUE " : "") + "INDEX " + Jet.Quote(Jet.IndexName(table.Name, Name)) + " ON " + Jet.Quote(table.Name)
                + " (" + string.Join(", ", Columns.Items.Select(c => Jet.Quote(c.Name))) + ")");
        }
    }

    public class IndexClass : Index { }

    public class Indexes : IEnumerable
    {
        private readonly Table owner;
        internal readonly List<Index> Items = new List<Index>();

        internal Indexes(Table owner) { this.owner = owner; }

        /// <summary>Enumerates a copy, so an index may be deleted while the collection is walked.</summary>
        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }

        public void Append(object Item, object Columns = null)
        {
            var index = Item as Index ?? new Index { Name = (string)Item };
            if (Columns is string name) index.Columns.Append(name);
            if (owner.Live != null) index.Save(owner);
            Items.Add(index);
        }

        public void Delete(object Item)
        {
            var index = Items.First(i => i.Name.Equals(Item as string ?? ((Index)Item).Name, StringComparison.OrdinalIgnoreCase));
            if (owner.Live != null) Jet.Exec(owner.Live.Sqlite, "DROP INDEX " + Jet.Quote(Jet.IndexName(owner.Name, index.Name)));
            Items.Remove(index);
        }
    }
}
