// Stand-in for the Jet database engine (Microsoft.Jet.OLEDB.4.0, MS Access .mdb files): each .mdb
// path is one SQLite file, opened through Mono.Data.Sqlite. This file holds what the OleDb, ADOX,
// JRO and DAO stand-ins share: opening files, linked tables, Jet column types and schema rows.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using JetStandIn.OleDb;

namespace JetStandIn
{
    /// <summary>Jet compares text without regard to case; text columns are declared with this collation.</summary>
    [SqliteFunction(Name = "JETTEXT", FuncType = FunctionType.Collation)]
    public class JetTextCollation : SqliteFunction
    {
        public override int Compare(string x, string y)
        {
            return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>Jet's LIKE, % and _ as wildcards, without regard to case for every letter (SQLite's own folds A–Z only); SQLite calls like(pattern, text).</summary>
    [SqliteFunction(Name = "LIKE", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class JetLike : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull || args[1] is DBNull) return DBNull.Value;
            string pattern = "^" + Regex.Escape(Convert.ToString(args[0], System.Globalization.CultureInfo.InvariantCulture)).Replace("%", ".*").Replace("_", ".") + "$";
            return Regex.IsMatch(Convert.ToString(args[1], System.Globalization.CultureInfo.InvariantCulture), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant) ? 1 : 0;
        }
    }

    /// <summary>Jet's First(): the value of the group's first row as read.</summary>
    [SqliteFunction(Name = "JETFIRST", Arguments = 1, FuncType = FunctionType.Aggregate)]
    public class JetFirst : SqliteFunction
    {
        public override void Step(object[] args, int stepNumber, ref object contextData)
        {
            if (contextData == null) contextData = new[] { args[0] };
        }

        public override object Final(object contextData)
        {
            return contextData == null ? DBNull.Value : ((object[])contextData)[0];
        }
    }

    /// <summary>Jet's Last(): the value of the group's last row as read.</summary>
    [SqliteFunction(Name = "JETLAST", Arguments = 1, FuncType = FunctionType.Aggregate)]
    public class JetLast : JetFirst
    {
        public override void Step(object[] args, int stepNumber, ref object contextData)
        {
            contextData = new[] { args[0] };
        }
    }

    /// <summary>A linked table: a local name for a table of another file.</summary>
    internal class JetLink
    {
        public string Name, Datasource, RemoteName, Connect;
        /// <summary>Name under which an open connection has attached the source file.</summary>
        public string Alias;
    }

    /// <summary>One column as the schema calls and ADOX see it.</summary>
    internal class JetColumn
    {
        public string Name;
        public int AdoxType, Size;
        public bool AutoIncrement;
    }

    internal static class Jet
    {
        /// <summary>Bumped when a link changes or a file is compacted; open connections then re-attach their link sources.</summary>
        internal static int LinkVersion;
        private static readonly Dictionary<string, int> openFiles = new Dictionary<string, int>();
        private static readonly List<WeakReference> open = new List<WeakReference>();

        static Jet()
        {
            SqliteFunction.RegisterFunction(typeof(JetTextCollation));
            SqliteFunction.RegisterFunction(typeof(JetLike));
            SqliteFunction.RegisterFunction(typeof(JetFirst));
            SqliteFunction.RegisterFunction(typeof(JetLast));
            // The files still open when the domain goes are closed first: left to the finalizers of an
            // unloading domain, SQLite calls back into its collation and functions there.
            AppDomain.CurrentDomain.DomainUnload += (sender, e) =>
            {
                SqliteConnection[] left;
                lock (openFiles) { left = open.Select(r => r.Target as SqliteConnection).Where(c => c != null).ToArray(); open.Clear(); }
                foreach (SqliteConnection c in left) c.Dispose();
            };
        }

        internal static Dictionary<string, string> ParseConnectionString(string s)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in (s ?? "").Split(';'))
            {
                int i = part.IndexOf('=');
                if (i > 0) d[part.Substring(0, i).Trim()] = part.Substring(i + 1).Trim().Trim('\'', '"');
            }
            return d;
        }

        /// <summary>The path SQLite opens: on Unix backslashes become slashes and a drive letter is dropped.</summary>
        internal static string NativePath(string path)
        {
            if (Path.DirectorySeparatorChar != '/') return path;
            path = path.Replace('\\', '/');
            return path.Length > 1 && path[1] == ':' ? path.Substring(2) : path;
        }

        private static string Key(string path)
        {
            return Path.GetFullPath(NativePath(path)).ToLowerInvariant();
        }

        /// <summary>Opens the file of an existing database, or creates a new one.</summary>
        internal static SqliteConnection Open(string path, bool create = false)
        {
            string p = NativePath(path);
            if (create && File.Exists(p)) throw new OleDbException("Database already exists.");
            if (!create && !File.Exists(p)) throw new OleDbException("Could not find file '" + path + "'.");
            if (!create && new FileInfo(p).Length > 0)
            {
                byte[] head = new byte[16];
                using (var f = new FileStream(p, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) f.Read(head, 0, 16);
                if (System.Text.Encoding.ASCII.GetString(head) != "SQLite format 3\0") throw new OleDbException("Unrecognized database format '" + path + "'.");
            }
            var c = new SqliteConnection("Data Source=" + p + ";Version=3");
            c.Open();
            // Jet writes each statement without waiting for the disk; so does this, or bulk inserts crawl.
            Exec(c, "PRAGMA synchronous = OFF");
            lock (openFiles) { openFiles[Key(path)] = (openFiles.TryGetValue(Key(path), out int n) ? n : 0) + 1; open.Add(new WeakReference(c)); }
            return c;
        }

        internal static void Closed(SqliteConnection c, string path)
        {
            c.Dispose();
            lock (openFiles) { openFiles[Key(path)]--; open.RemoveAll(r => !r.IsAlive || r.Target == c); }
        }

        /// <summary>Jet compacts only a file that nobody holds open.</summary>
        internal static void Compact(string from, string to)
        {
            lock (openFiles)
                if (openFiles.TryGetValue(Key(from), out int n) && n > 0) throw new OleDbException("The database '" + from + "' is already in use.");
            if (File.Exists(NativePath(to))) throw new OleDbException("Database already exists.");
            var c = Open(from);
            try { Exec(c, "VACUUM INTO ?", NativePath(to)); }
            finally { Closed(c, from); }
            LinkVersion++;
        }

        internal static int Exec(SqliteConnection c, string sql, params object[] args)
        {
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (object a in args) cmd.Parameters.Add(new SqliteParameter { Value = a ?? DBNull.Value });
                return cmd.ExecuteNonQuery();
            }
        }

        internal static List<object[]> Query(SqliteConnection c, string sql, params object[] args)
        {
            var rows = new List<object[]>();
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (object a in args) cmd.Parameters.Add(new SqliteParameter { Value = a ?? DBNull.Value });
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        var row = new object[r.FieldCount];
                        r.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows;
        }

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        // ---- linked tables, kept in the table MSysLinks of the file that holds the link ----

        internal static List<JetLink> Links(SqliteConnection c)
        {
            if (Query(c, "SELECT 1 FROM sqlite_master WHERE name = 'MSysLinks'").Count == 0) return new List<JetLink>();
            return Query(c, "SELECT Name, Datasource, RemoteName, Connect FROM MSysLinks")
                .Select(r => new JetLink { Name = (string)r[0], Datasource = (string)r[1], RemoteName = (string)r[2], Connect = r[3] as string ?? "" }).ToList();
        }

        internal static void SaveLink(SqliteConnection c, JetLink link, string oldName)
        {
            Exec(c, "CREATE TABLE IF NOT EXISTS MSysLinks (Name TEXT COLLATE NOCASE, Datasource TEXT, RemoteName TEXT, Connect TEXT)");
            Exec(c, "DELETE FROM MSysLinks WHERE Name = ?", oldName ?? link.Name);
            if (link.Datasource != null) Exec(c, "INSERT INTO MSysLinks VALUES (?, ?, ?, ?)", link.Name, link.Datasource, link.RemoteName, link.Connect);
            LinkVersion++;
        }

        // ---- Jet column types (ADOX DataTypeEnum values) and their SQLite declarations ----

        internal static string SqlType(int adoxType, int size)
        {
            switch (adoxType)
            {
                case 2: return "SMALLINT";
                case 3: return "INT";
                case 4: return "REAL";
                case 5: return "DOUBLE";
                case 6: return "CURRENCY";
                case 7: return "DATETIME";
                case 11: return "YESNO";
                case 131: return "DECIMAL";
                case 128: case 204: return "BINARY(" + (size > 0 ? size : 510) + ")";
                case 203: return "LONGTEXT COLLATE JETTEXT";
                default: return "VARCHAR(" + (size > 0 ? size : 255) + ") COLLATE JETTEXT";
            }
        }

        private static readonly Dictionary<string, int> typeNames = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            {"SMALLINT", 2}, {"SHORT", 2}, {"INT", 3}, {"INTEGER", 3}, {"LONG", 3}, {"COUNTER", 3}, {"AUTOINCREMENT", 3},
            {"REAL", 4}, {"SINGLE", 4}, {"DOUBLE", 5}, {"FLOAT", 5}, {"CURRENCY", 6}, {"MONEY", 6},
            {"DATETIME", 7}, {"DATE", 7}, {"TIME", 7}, {"YESNO", 11}, {"BIT", 11}, {"LOGICAL", 11},
            {"DECIMAL", 131}, {"NUMERIC", 131}, {"NUM", 131}, {"BINARY", 128}, {"VARBINARY", 128},
            {"MEMO", 203}, {"LONGTEXT", 203}, {"LONGCHAR", 203}, {"NOTE", 203},
        };

        /// <summary>ADOX type of a Jet or SQLite type name; anything else is text.</summary>
        internal static int AdoxType(string decl, out int size)
        {
            var m = Regex.Match(decl ?? "", @"^\s*(\w+)\s*(?:\(\s*(\d+))?");
            size = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
            int t = typeNames.TryGetValue(m.Groups[1].Value, out int known) ? known : 202;
            if (t == 202 && size == 0) size = 255;
            return t;
        }

        /// <summary>Columns of a local table (schema "main") or of a table in an attached link source.</summary>
        internal static List<JetColumn> Columns(SqliteConnection c, string schema, string table)
        {
            var auto = Query(c, "SELECT name FROM " + Quote(schema) + ".sqlite_master WHERE type = 'trigger' AND tbl_name = ? COLLATE NOCASE AND name LIKE 'MSysAutoIncrement$%'", table)
                .Select(r => ((string)r[0]).Substring(((string)r[0]).LastIndexOf('$') + 1)).ToList();
            return Query(c, "PRAGMA " + Quote(schema) + ".table_info(" + Quote(table) + ")").Select(r =>
            {
                var col = new JetColumn { Name = (string)r[1] };
                col.AdoxType = AdoxType(r[2] as string, out col.Size);
                col.AutoIncrement = auto.Contains(col.Name, StringComparer.OrdinalIgnoreCase);
                return col;
            }).ToList();
        }

        /// <summary>
        /// Jet numbers an autoincrement column itself when an insert leaves it empty; a hidden index
        /// keeps finding the highest number quick.
        /// </summary>
        internal static void SetAutoIncrement(SqliteConnection c, string table, string column, bool on)
        {
            string name = Quote("MSysAutoIncrement$" + table + "$" + column);
            Exec(c, "DROP TRIGGER IF EXISTS " + name);
            Exec(c, "DROP INDEX IF EXISTS " + name);
            if (!on) return;
            Exec(c, "CREATE INDEX " + name + " ON " + Quote(table) + " (" + Quote(column) + ")");
            Exec(c, "CREATE TRIGGER " + name + " AFTER INSERT ON " + Quote(table) + " WHEN NEW." + Quote(column) + " IS NULL BEGIN UPDATE " + Quote(table) + " SET " + Quote(column) +
                " = (SELECT IFNULL(MAX(" + Quote(column) + "), 0) + 1 FROM " + Quote(table) + ") WHERE _rowid_ = NEW._rowid_; END");
        }

        /// <summary>Index names are per table in Jet but per file in SQLite, so the stored name carries the table's.</summary>
        internal static string IndexName(string table, string index)
        {
            return table + "$" + index;
        }

        /// <summary>(index name, column, unique) for each column of each index of a local table.</summary>
        internal static List<Tuple<string, string, bool>> Indexes(SqliteConnection c, string table)
        {
            var list = new List<Tuple<string, string, bool>>();
            foreach (var ix in Query(c, "PRAGMA index_list(" + Quote(table) + ")"))
            {
                string name = (string)ix[1];
                if (name.StartsWith("sqlite_") || name.StartsWith("MSys")) continue;
                foreach (var col in Query(c, "PRAGMA index_info(" + Quote(name) + ")"))
                    list.Add(Tuple.Create(name.Substring(name.IndexOf('$') + 1), (string)col[2], Convert.ToInt64(ix[2]) != 0));
            }
            return list;
        }

        internal static List<string> LocalTables(SqliteConnection c)
        {
            return Query(c, "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name NOT LIKE 'MSys%' ORDER BY name")
                .Select(r => (string)r[0]).ToList();
        }

        /// <summary>ALTER TABLE t ALTER COLUMN c type: SQLite has no such statement, so the table is rebuilt.</summary>
        internal static bool TryAlterColumn(SqliteConnection c, string sql)
        {
            var m = Regex.Match(sql, @"^\s*ALTER\s+TABLE\s+\[?(\w+)\]?\s+ALTER\s+COLUMN\s+\[?(\w+)\]?\s+(\w+\s*(?:\(\s*\d+\s*\))?)\s*;?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success) return false;
            string table = LocalTables(c).First(t => t.Equals(m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
            var cols = Columns(c, "main", table);
            var extra = Query(c, "SELECT sql FROM sqlite_master WHERE tbl_name = ? AND type IN ('index', 'trigger') AND sql IS NOT NULL", table);
            using (var tx = c.BeginTransaction())
            {
                Exec(c, "CREATE TABLE \"MSysAlter\" (" + string.Join(", ", cols.Select(col =>
                {
                    int size = col.Size;
                    int type = col.Name.Equals(m.Groups[2].Value, StringComparison.OrdinalIgnoreCase) ? AdoxType(m.Groups[3].Value, out size) : col.AdoxType;
                    return Quote(col.Name) + " " + SqlType(type, size);
                })) + ")");
                Exec(c, "INSERT INTO \"MSysAlter\" SELECT * FROM " + Quote(table));
                Exec(c, "DROP TABLE " + Quote(table));
                Exec(c, "ALTER TABLE \"MSysAlter\" RENAME TO " + Quote(table));
                foreach (var e in extra) Exec(c, (string)e[0]);
                tx.Commit();
            }
            return true;
        }

        // ---- OleDbConnection.GetSchema("Tables" | "Columns" | "Indexes") ----

        internal static DataTable Schema(OleDbConnection conn, string collection)
        {
            var c = conn.Sqlite;
            var links = Links(c);
            var dt = new DataTable(collection);
            if (collection.Equals("Tables", StringComparison.OrdinalIgnoreCase))
            {
                dt.Columns.Add("TABLE_NAME", typeof(string));
                dt.Columns.Add("TABLE_TYPE", typeof(string));
                foreach (string t in LocalTables(c)) dt.Rows.Add(t, "TABLE");
                foreach (var l in links) dt.Rows.Add(l.Name, "LINK");
            }
            else if (collection.Equals("Columns", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var name in new[] { "TABLE_NAME", "COLUMN_NAME", "ORDINAL_POSITION", "COLUMN_FLAGS", "IS_NULLABLE", "DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH" })
                    dt.Columns.Add(name, name == "TABLE_NAME" || name == "COLUMN_NAME" ? typeof(string) : name == "IS_NULLABLE" ? typeof(bool) : name == "DATA_TYPE" ? typeof(int) : typeof(long));
                var tables = LocalTables(c).Select(t => Tuple.Create(t, "main", t)).ToList();
                foreach (var l in links)
                    if (conn.Links.TryGetValue(l.Name, out JetLink attached)) tables.Add(Tuple.Create(l.Name, attached.Alias, l.RemoteName));
                foreach (var t in tables)
                {
                    int ordinal = 0;
                    foreach (var col in Columns(c, t.Item2, t.Item3))
                    {
                        bool text = col.AdoxType == 202 || col.AdoxType == 203;
                        long flags = col.AutoIncrement ? 90 : col.AdoxType == 203 ? 234 : text || col.AdoxType == 128 ? 106 : 122;
                        object length = text || col.AdoxType == 128 ? (object)(long)(col.AdoxType == 203 ? 0 : col.Size) : DBNull.Value;
                        dt.Rows.Add(t.Item1, col.Name, (long)++ordinal, flags, !col.AutoIncrement, text ? 130 : col.AdoxType, length);
                    }
                }
            }
            else if (collection.Equals("Indexes", StringComparison.OrdinalIgnoreCase))
            {
                dt.Columns.Add("TABLE_NAME", typeof(string));
                dt.Columns.Add("INDEX_NAME", typeof(string));
                dt.Columns.Add("UNIQUE", typeof(bool));
                dt.Columns.Add("COLUMN_NAME", typeof(string));
                foreach (string t in LocalTables(c))
                    foreach (var ix in Indexes(c, t)) dt.Rows.Add(t, ix.Item1, ix.Item3, ix.Item2);
            }
            else throw new ArgumentException("The requested collection (" + collection + ") is not defined.");
            return dt;
        }
    }
}
