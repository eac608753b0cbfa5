// Stand-in for the Jet database engine's SQL dialect: turns the Jet SQL that the project sends into
// SQLite SQL (TOP n, #date#, [names], "strings", & and + joining text, Jet functions, SELECT INTO,
// UPDATE/DELETE with a join, DELETE t.*, linked tables).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace JetStandIn
{
    internal static class JetSql
    {
        private enum K { Word, Name, Str, Num, Param, Sym }

        private class T
        {
            public K Kind;
            public string Text;
            public T(K kind, string text) { Kind = kind; Text = text; }
            public bool Is(string word) { return (Kind == K.Word || Kind == K.Sym) && Text.Equals(word, StringComparison.OrdinalIgnoreCase); }
            public override string ToString()
            {
                return Kind == K.Str ? "'" + Text.Replace("'", "''") + "'" : Kind == K.Name ? Jet.Quote(Text) : Text;
            }
        }

        private static readonly string[] TextFunctions = { "CSTR", "LEFT", "RIGHT", "MID", "UCASE", "LCASE", "TRIM", "LTRIM", "RTRIM" };

        /// <summary>Jet SQL to SQLite SQL; links maps each linked table's name to its attached source.</summary>
        public static string Translate(string sql, IDictionary<string, JetLink> links)
        {
            var t = Tokens(sql);
            if (t.Count == 0) return sql;
            Concatenation(t);
            Functions(t);
            Top(t);
            JoinSubquery(t);
            if (t[0].Is("SELECT")) SelectInto(t);
            if (t[0].Is("UPDATE") || t[0].Is("DELETE")) JoinedChange(t);
            if (t[0].Is("ALTER")) ColumnTypes(t);
            Linked(t, links);
            var sb = new StringBuilder();
            for (int i = 0; i < t.Count; i++)
            {
                if (i > 0 && !t[i].Is(".") && !t[i - 1].Is(".")) sb.Append(' ');
                sb.Append(t[i]);
            }
            return sb.ToString();
        }

        private static List<T> Tokens(string s)
        {
            var list = new List<T>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c) || c == ';') { i++; continue; }
                int start = i;
                if (c == '\'' || c == '"')
                {
                    var sb = new StringBuilder();
                    for (i++; i < s.Length; i++)
                    {
                        if (s[i] == c && i + 1 < s.Length && s[i + 1] == c) { sb.Append(c); i++; }
                        else if (s[i] == c) break;
                        else sb.Append(s[i]);
                    }
                    i++;
                    list.Add(new T(K.Str, sb.ToString()));
                }
                else if (c == '[' || c == '`')
                {
                    i = s.IndexOf(c == '[' ? ']' : '`', i + 1) + 1;
                    list.Add(new T(K.Name, s.Substring(start + 1, i - start - 2)));
                }
                else if (c == '#')
                {
                    i = s.IndexOf('#', i + 1) + 1;
                    DateTime d = DateTime.Parse(s.Substring(start + 1, i - start - 2), CultureInfo.InvariantCulture);
                    list.Add(new T(K.Str, d.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                else if (char.IsDigit(c))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    list.Add(new T(K.Num, s.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$')) i++;
                    list.Add(new T(K.Word, s.Substring(start, i - start)));
                }
                else if (c == '?') { i++; list.Add(new T(K.Param, "?")); }
                else
                {
                    i += i + 1 < s.Length && new[] { "<=", ">=", "<>", "!=", "||" }.Contains(s.Substring(i, 2)) ? 2 : 1;
                    list.Add(new T(K.Sym, s.Substring(start, i - start)));
                }
            }
            return list;
        }

        /// <summary>Index of the parenthesis that closes the one at open.</summary>
        private static int Close(List<T> t, int open)
        {
            for (int i = open, depth = 0; i < t.Count; i++)
            {
                if (t[i].Is("(")) depth++;
                else if (t[i].Is(")") && --depth == 0) return i;
            }
            return t.Count - 1;
        }

        /// <summary>Index of the parenthesis that opens the one closed at close.</summary>
        private static int Open(List<T> t, int close)
        {
            for (int i = close, depth = 0; i >= 0; i--)
            {
                if (t[i].Is(")")) depth++;
                else if (t[i].Is("(") && --depth == 0) return i;
            }
            return 0;
        }

        /// <summary>First token at the same depth as from, at or after it, that is one of the words; -1 if none.</summary>
        private static int Find(List<T> t, int from, params string[] words)
        {
            for (int i = from, depth = 0; i < t.Count; i++)
            {
                if (t[i].Is("(")) depth++;
                else if (t[i].Is(")") && --depth < 0) return -1;
                else if (depth == 0 && words.Any(w => t[i].Is(w))) return i;
            }
            return -1;
        }

        private static bool IsText(List<T> t, int i, bool before)
        {
            if (i < 0 || i >= t.Count) return false;
            if (t[i].Kind == K.Str) return true;
            if (before && t[i].Is(")")) i = Open(t, i) - 1;
            return i >= 0 && TextFunctions.Any(f => t[i].Is(f));
        }

        /// <summary>Jet joins text with &amp;, and with + where an operand is text.</summary>
        private static void Concatenation(List<T> t)
        {
            for (int i = 0; i < t.Count; i++)
                if (t[i].Is("&") || t[i].Is("+") && (IsText(t, i - 1, true) || IsText(t, i + 1, false))) t[i] = new T(K.Sym, "||");
                else if (t[i].Is("MOD")) t[i] = new T(K.Sym, "%");
        }

        private static void Functions(List<T> t)
        {
            for (int i = 0; i + 1 < t.Count; i++)
            {
                if (t[i].Kind != K.Word || !t[i + 1].Is("(")) continue;
                int close = Close(t, i + 1);
                int comma = Find(t, i + 2, ",");
                switch (t[i].Text.ToUpperInvariant())
                {
                    case "CSTR": case "CINT": case "CLNG": case "CDBL":
                        // CInt and CLng in Jet round to the nearest whole number, with halves
                        // going to the even neighbour, but CAST AS INTEGER truncates toward zero,
                        // so CInt(2.7) gives 2 here where Jet gives 3.
                        t.Insert(close, new T(K.Word, t[i].Is("CSTR") ? "AS TEXT" : t[i].Is("CDBL") ? "AS REAL" : "AS INTEGER"));
                        t[i] = new T(K.Word, "CAST");
                        break;
                    // Only the function name is dropped and its argument passes through
                    // unconverted, so a text date stays text instead of becoming a Jet date value.
                    case "CDATE": t.RemoveAt(i); break;
                    // Now() here yields text in yyyy-mm-dd HH:MM:SS form rather than a Jet date
                    // value, so date arithmetic on it does not work as in Jet.
                    case "NOW": t[i] = new T(K.Word, "strftime"); t.Insert(i + 2, new T(K.Word, "'%Y-%m-%d %H:%M:%S', 'now', 'localtime'")); break;
                    // Only the argument-less Date() is rewritten, and it yields the text
                    // 'yyyy-mm-dd' rather than a Jet date value.
                    case "DATE": if (close == i + 2) { t[i] = new T(K.Word, "date"); t.Insert(i + 2, new T(K.Word, "'now', 'localtime'")); } break;
                    case "LEN":
                        t[i] = new T(K.Word, "length");
                        // Jet compares Len(…) with a quoted number as numbers; SQLite would rank any number below any text.
                        if (close + 2 < t.Count && t[close + 1].Kind == K.Sym && t[close + 2].Kind == K.Str && t[close + 2].Text.Length > 0 && t[close + 2].Text.All(char.IsDigit)) t[close + 2] = new T(K.Num, t[close + 2].Text);
                        break;
                    case "UCASE": t[i] = new T(K.Word, "upper"); break;
                    case "LCASE": t[i] = new T(K.Word, "lower"); break;
                    case "MID": t[i] = new T(K.Word, "substr"); break;
                    case "FIRST": t[i] = new T(K.Word, "JETFIRST"); break;
                    case "LAST": t[i] = new T(K.Word, "JETLAST"); break;
                    case "LEFT":
                        t[i] = new T(K.Word, "substr");
                        t.Insert(comma, new T(K.Sym, ", 1"));
                        break;
                    case "RIGHT":
                        t[i] = new T(K.Word, "substr");
                        t.Insert(close, new T(K.Sym, ")"));
                        t.Insert(comma + 1, new T(K.Sym, "-("));
                        break;
                }
            }
        }

        /// <summary>SELECT [DISTINCT] TOP n … becomes SELECT … LIMIT n at the end of the same query.</summary>
        private static void Top(List<T> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("SELECT")) continue;
                int top = i + 1;
                // DISTINCT compares only the selected columns, while Jet's DISTINCTROW drops
                // duplicates of whole underlying records, so a join that selects some columns can
                // return fewer rows here than in Jet.
                if (top < t.Count && t[top].Is("DISTINCTROW")) t[top] = new T(K.Word, "DISTINCT");
                if (top < t.Count && (t[top].Is("DISTINCT") || t[top].Is("ALL"))) top++;
                if (top + 1 >= t.Count || !t[top].Is("TOP")) continue;
                string n = t[top + 1].Text;
                // PERCENT is dropped and its number is used as a row count, so TOP 10 PERCENT
                // returns at most 10 rows here, not a tenth of the rows as in Jet.
                t.RemoveRange(top, t[top + 2].Is("PERCENT") ? 3 : 2);
                int end = Find(t, i + 1, "UNION");
                if (end < 0) { end = i; while (end < t.Count && !(t[end].Is(")") && Open(t, end) < i)) end++; }
                // LIMIT stops at exactly n rows, whereas Jet's TOP n also returns every row tied
                // with the last one under the ORDER BY.
                t.InsertRange(end, new[] { new T(K.Word, "LIMIT"), new T(K.Num, n) });
            }
        }

        /// <summary>
        /// (SELECT * FROM a AS x JOIN b AS y ON …) with no alias of its own, which Jet lets the outer
        /// query read as x.column, becomes the bare join (a AS x JOIN b AS y ON …).
        /// </summary>
        private static void JoinSubquery(List<T> t)
        {
            for (int i = 0; i + 4 < t.Count; i++)
            {
                if (!t[i].Is("(") || !t[i + 1].Is("SELECT") || !t[i + 2].Is("*") || !t[i + 3].Is("FROM")) continue;
                int close = Close(t, i);
                bool alias = close + 1 < t.Count && (t[close + 1].Is("AS") || t[close + 1].Kind == K.Word && !IsKeyword(t[close + 1]));
                if (!alias && Find(t, i + 4, "JOIN") >= 0 && Find(t, i + 4, "WHERE", "GROUP", "ORDER", "UNION") < 0) t.RemoveRange(i + 1, 3);
            }
        }

        /// <summary>SELECT … INTO t FROM … becomes CREATE TABLE t AS SELECT … FROM ….</summary>
        private static void SelectInto(List<T> t)
        {
            int into = Find(t, 1, "INTO", "FROM");
            if (into < 0 || !t[into].Is("INTO")) return;
            T table = t[into + 1];
            t.RemoveRange(into, 2);
            t.InsertRange(0, new[] { new T(K.Word, "CREATE TABLE"), table, new T(K.Word, "AS") });
        }

        /// <summary>
        /// UPDATE a INNER JOIN b ON … SET a.x = … WHERE … and DELETE a.* FROM a INNER JOIN b … WHERE …
        /// change the rows of a that the join selects; the SET targets lose their table names.
        /// </summary>
        private static void JoinedChange(List<T> t)
        {
            bool update = t[0].Is("UPDATE");
            if (!update)
            {
                int from = Find(t, 1, "FROM");
                if (from > 1) t.RemoveRange(1, from - 1);
            }
            int set = update ? Find(t, 1, "SET") : 1;
            for (int i = set + 1; update && set > 0 && i + 2 < t.Count; i++)
                if ((t[i - 1].Is("SET") || t[i - 1].Is(",")) && t[i + 1].Is(".") && t[i + 3 < t.Count ? i + 3 : i].Is("=")) t.RemoveRange(i, 2);
            int start = update ? 1 : 2;
            int join = Find(t, start, "INNER", "LEFT", "RIGHT", "JOIN");
            if (join < 0 || set < 0 || (update && join > set)) return;
            var source = t.GetRange(start, (update ? set : t.Count) - start);
            int where = Find(t, update ? set : start, "WHERE");
            if (!update) source = t.GetRange(start, (where < 0 ? t.Count : where) - start);
            var target = t.GetRange(start, join - start);
            var select = "WHERE _rowid_ IN ( SELECT".Split(' ').Select(w => new T(w == "(" ? K.Sym : K.Word, w)).ToList();
            select.AddRange(new[] { target.Last(), new T(K.Sym, "."), new T(K.Word, "_rowid_"), new T(K.Word, "FROM") });
            select.AddRange(source);
            if (where >= 0) select.AddRange(t.GetRange(where, t.Count - where));
            select.Add(new T(K.Sym, ")"));
            if (update) { t.RemoveRange(start, set - start); t.InsertRange(start, target); }
            else t.RemoveRange(start + target.Count, t.Count - start - target.Count);
            where = Find(t, start, "WHERE");
            if (where >= 0) t.RemoveRange(where, t.Count - where);
            t.AddRange(select);
        }

        /// <summary>ALTER TABLE t ADD [COLUMN] c TYPE(n): the Jet type becomes the SQLite declaration.</summary>
        private static void ColumnTypes(List<T> t)
        {
            int add = Find(t, 1, "ADD");
            if (add < 0) return;
            int type = add + (t[add + 1].Is("COLUMN") ? 3 : 2);
            if (type >= t.Count) return;
            int end = type + 1 < t.Count && t[type + 1].Is("(") ? Close(t, type + 1) : type;
            string decl = string.Concat(t.GetRange(type, end - type + 1));
            t.RemoveRange(type, end - type + 1);
            t.Insert(type, new T(K.Word, Jet.SqlType(Jet.AdoxType(decl, out int size), size)));
        }

        /// <summary>A linked table named where a table stands is read from its attached source file.</summary>
        private static void Linked(List<T> t, IDictionary<string, JetLink> links)
        {
            if (links.Count == 0) return;
            for (int i = 1; i < t.Count; i++)
            {
                if ((t[i].Kind != K.Word && t[i].Kind != K.Name) || !links.TryGetValue(t[i].Text, out JetLink link)) continue;
                if (i + 1 < t.Count && t[i + 1].Is(".")) continue;
                int p = i - 1;
                while (p > 0 && t[p].Is("(")) p--;
                bool table = t[p].Is("FROM") || t[p].Is("JOIN") || t[p].Is("UPDATE") || t[p].Is("INTO")
                    || t[p].Is(",") && p == i - 1 && FromList(t, p);
                if (!table) continue;
                bool alias = i + 1 < t.Count && (t[i + 1].Is("AS") || t[i + 1].Kind == K.Word && !IsKeyword(t[i + 1]));
                var source = new T(K.Word, Jet.Quote(link.Alias) + "." + Jet.Quote(link.RemoteName) + (alias ? "" : " AS " + Jet.Quote(link.Name)));
                t[i] = source;
            }
        }

        private static bool FromList(List<T> t, int comma)
        {
            for (int i = comma - 1, depth = 0; i >= 0; i--)
            {
                if (t[i].Is(")")) depth++;
                else if (t[i].Is("(") && --depth < 0) return false;
                else if (depth == 0 && t[i].Kind == K.Word && IsKeyword(t[i])) return t[i].Is("FROM");
            }
            return false;
        }

        private static readonly string[] Keywords = { "FROM", "WHERE", "SELECT", "SET", "GROUP", "ORDER", "HAVING", "ON", "VALUES", "UNION",
            "INNER", "LEFT", "RIGHT", "JOIN", "OUTER", "CROSS", "LIMIT", "AND", "OR", "INTO", "AS" };

        private static bool IsKeyword(T t)
        {
            return Keywords.Any(k => t.Is(k));
        }
    }
}
