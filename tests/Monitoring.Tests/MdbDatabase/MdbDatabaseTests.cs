/*
 * Runs the MdbDatabase library against real .mdb files in a temporary folder that belongs to one
 * test instance. Create makes a file and adds tables through AddOrAlterTable. The tests then check
 * how the schema loads, Jet SQL across linked tables, parameters and transactions, data adapter
 * updates and compaction. OledbConnectionClass and AdodbConnections cache connections per path,
 * and a cached connection keeps its file open, as the compact test shows. So each file is closed
 * through Close before it is compacted, deleted or cleared up in Dispose.
 */
using System;
using System.Data;
using System.IO;
using MdbDatabase;
using MdbObjectType;
using Xunit;
using OleDbDataAdapter = JetStandIn.OleDb.OleDbDataAdapter;
using OleDbCommand = JetStandIn.OleDb.OleDbCommand;
using OleDbType = System.Data.OleDb.OleDbType;

namespace Monitoring.Tests.MdbDatabase
{
    public class MdbDatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the GUID gives every test its own folder
        /// and its own files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mdb-" + Guid.NewGuid().ToString("N"));

        public MdbDatabaseTests() { Directory.CreateDirectory(folder); }

        public void Dispose()
        {
            // Each file's cached connections are closed before the recursive delete removes the
            // folder.
            foreach (string path in Directory.GetFiles(folder)) Close(path);
            Directory.Delete(folder, true);
        }

        /// <summary>Closes only this test's files: other test classes use the same caches at the same time.</summary>
        private static void Close(string path)
        {
            OledbConnectionClass.Close(path);
            AdodbConnections.Close(path);
        }

        /// <summary>
        /// Asserts that the file was made, then reopens it with an empty user and password to add
        /// the tables in order. With no tables, an empty database is left.
        /// </summary>
        private string Create(string name, params MdbTableClass[] tables)
        {
            string path = Path.Combine(folder, name + ".mdb");
            Assert.Equal(CommandTypes.CommandStateEnum.Success, MdbDatabaseManager.Create(new MdbDatabaseClass { Path = path }).State);
            var db = new MdbDatabaseClass(path, "", "");
            foreach (var table in tables) db.AddOrAlterTable(table);
            return path;
        }

        /// <summary>
        /// Four fixed columns come first and any extra columns follow. Going by the assertions, the
        /// last two constructor flags are auto-increment and index, so ID is both.
        /// </summary>
        private static MdbTableClass Subjects(string name = "Subjekty", params MdbColumnClass[] more)
        {
            var table = new MdbTableClass { Name = name };
            table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, true, true));
            table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.Varchar, 50, false, false));
            table.Columns.Add(new MdbColumnClass("POZNAMKA", DataType.Type.Memo, 0, false, false));
            table.Columns.Add(new MdbColumnClass("CAS", DataType.Type.DateTime, 0, false, false));
            table.Columns.AddRange(more);
            return table;
        }

        /// <summary>
        /// The state is asserted first, so a failing query fails here rather than as a mismatch
        /// against an empty result.
        /// </summary>
        private static object Scalar(string sql, string path)
        {
            var result = MdbClient.ExecuteScalar(sql, path, "");
            Assert.Equal(DatabaseResult.StateEnum.Ok, result.State);
            return result.Result;
        }

        [Fact]
        public void CreateMakesTheFileOnceOnly()
        {
            // The first Create has already asserted Success. A second Create on the same path must
            // report Error rather than replace the file.
            string path = Create("new");
            Assert.True(MdbDatabaseManager.Exists(path));
            var again = MdbDatabaseManager.Create(new MdbDatabaseClass { Path = path });
            Assert.Equal(CommandTypes.CommandStateEnum.Error, again.State);
        }

        [Fact]
        public void SchemaIsLoadedAndTablesAreAltered()
        {
            string path = Create("schema", Subjects());
            var db = new MdbDatabaseClass(path, "", "");
            // Lookups ignore case: "SUBJEKTY" and "nazev" find the mixed-case names. GetTableIndex
            // returns a nullable index, hence .Value.
            Assert.True(db.CheckTable(Subjects()));
            var columns = db.Tables[db.GetTableIndex("SUBJEKTY").Value];
            Assert.Equal(DataType.Type.Memo, columns.GetColumn("POZNAMKA").Type);
            Assert.Equal(DataType.Type.Varchar, columns.GetColumn("nazev").Type);
            Assert.True(columns.GetColumn("ID").AutoIncrement);

            // Compared with the stored table, this adds an indexed SKUPINA column and removes the
            // index from ID.
            var altered = Subjects("Subjekty", new MdbColumnClass("SKUPINA", DataType.Type.Integer, 0, false, true));
            altered.Columns[0].Index = false;
            Assert.False(db.CheckTable(altered));
            // AddOrAlterTable returns false here, yet the fresh load on the next line shows the
            // change was written to the file.
            Assert.False(db.AddOrAlterTable(altered));
            Assert.True(new MdbDatabaseClass(path, "", "").CheckTable(altered));
        }

        [Fact]
        public void SchemaLoadTurnsMemoAccountIntoVarcharKeepingRows()
        {
            var accounts = new MdbTableClass { Name = "UctyDPH" };
            accounts.Columns.Add(new MdbColumnClass("UCET", DataType.Type.Memo, 0, false, true));
            string path = Create("ucty", accounts);
            MdbClient.ExecuteNonQuery("INSERT INTO UctyDPH (UCET) VALUES ('19-123/0100')", path, "");
            // An indexed Memo column is reported as Varchar by the first load after creation.
            Assert.Equal(DataType.Type.Varchar, new MdbDatabaseClass(path, "", "").Tables[0].GetColumn("UCET").Type);
            // A second independent load must still see Varchar with the index kept, and the
            // inserted value must survive.
            var reloaded = new MdbDatabaseClass(path, "", "").Tables[0].GetColumn("UCET");
            Assert.Equal(DataType.Type.Varchar, reloaded.Type);
            Assert.True(reloaded.Index);
            Assert.Equal("19-123/0100", Scalar("SELECT UCET FROM UctyDPH", path));
        }

        [Fact]
        public void JetStatementsRunAcrossLinks()
        {
            string subjects = Create("subjects", Subjects());
            string results = Create("results", Subjects("Vysledky"));
            // Subjekty from the subjects file is linked into results, so statements run against
            // results can reach both tables.
            MdbDatabaseManager.LinkTable(new MdbDatabaseClass(subjects, "", ""), "Subjekty", new MdbDatabaseClass(results, "", ""));
            MdbClient.ExecuteNonQuery("INSERT INTO Subjekty (NAZEV, POZNAMKA) VALUES ('A', 'x')", subjects, "");
            // Copies row 'A' into Vysledky, with the old prefix joined to its ID, which is 1.
            MdbClient.ExecuteNonQuery("INSERT INTO Vysledky (NAZEV, POZNAMKA) SELECT NAZEV, 'http://old/' & ID FROM Subjekty", results, "");
            MdbClient.ExecuteNonQuery("INSERT INTO Vysledky (NAZEV, POZNAMKA) VALUES ('b', 'http://old/2')", results, "");

            // 'x' in the data matches 'X' in the condition because Jet text comparison ignores
            // case, so only the 'A' row gets CAS.
            Assert.Equal(1, MdbClient.ExecuteNonQuery("UPDATE Vysledky INNER JOIN Subjekty ON Vysledky.NAZEV = Subjekty.NAZEV SET Vysledky.CAS = Now() WHERE Subjekty.POZNAMKA = 'X'", results, "").Result);
            // Both rows carry the 11-character prefix. RIGHT keeps what follows it, so the suffix
            // "1" gets the new prefix.
            Assert.Equal(2, MdbClient.ExecuteNonQuery("UPDATE Vysledky SET POZNAMKA = 'http://new/' & RIGHT(POZNAMKA, LEN(POZNAMKA) - LEN('http://old/')) WHERE LEFT(POZNAMKA, 11) = 'http://old/'", results, "").Result);
            Assert.Equal("http://new/1", Scalar("SELECT POZNAMKA FROM Vysledky WHERE NOT CAS IS NULL", results));
            // The join deletes only the 'A' row, which leaves 'b' with ID 2.
            Assert.Equal(1, MdbClient.ExecuteNonQuery("DELETE Vysledky.* FROM Vysledky INNER JOIN Subjekty ON Vysledky.NAZEV = Subjekty.NAZEV", results, "").Result);
            // SELECT INTO builds the Kopie table from the grouped result, and the call reports Ok
            // instead of a row count.
            Assert.Equal(DatabaseResult.StateEnum.Ok, MdbClient.ExecuteNonQuery("SELECT ID, First(NAZEV) AS NAZEV INTO Kopie FROM Vysledky GROUP BY ID", results, "").State);
            Assert.Equal("b", Scalar("SELECT TOP 1 NAZEV FROM Kopie", results));
            // The number returned by Len is compared with the text '0' and still counts the single
            // row.
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Kopie WHERE Len(NAZEV) > '0'", results)));
            // A multi-row VALUES list adds two rows with ID 7; Last then returns the later one,
            // 'a'.
            MdbClient.ExecuteNonQuery("INSERT INTO Kopie (ID, NAZEV) VALUES (7, 'z'), (7, 'a')", results, "");
            Assert.Equal("a", Scalar("SELECT Last(NAZEV) FROM Kopie WHERE ID = 7 GROUP BY ID", results));
        }

        [Fact]
        public void LinkedTableIsReadAndUpdatedAndDroppedWithItsSource()
        {
            string source = Create("source", Subjects());
            string target = Create("target");
            MdbClient.ExecuteNonQuery("INSERT INTO Subjekty (NAZEV) VALUES ('Alfa')", source, "");
            // The link gets its own name, "Linked", in the target file.
            MdbDatabaseManager.LinkTable(new MdbDatabaseClass(source, "", ""), "Subjekty", new MdbDatabaseClass(target, "", ""), "Linked");

            Assert.Equal(1, MdbClient.ExecuteNonQuery("UPDATE Linked SET NAZEV = 'Beta' WHERE ID = 1", target, "").Result);
            Assert.Equal("Beta", Scalar("SELECT NAZEV FROM Subjekty", source));
            // Aliasing lets the linked table join to itself.
            Assert.Equal(1, Scalar("SELECT TOP 1 L.ID FROM Linked AS L INNER JOIN Linked ON L.ID = Linked.ID", target));
            // Loading the target's schema through the link still reports ID as auto-increment.
            Assert.True(new MdbDatabaseClass(target, "", "").Tables[0].GetColumn("ID").AutoIncrement);

            // Unlinking removes only the link. The source rows stay, as the next assertion checks.
            MdbDatabaseManager.UnLinkTable(new MdbDatabaseClass(target, "", ""), "Linked");
            Assert.False(new MdbDatabaseClass(target, "", "").ContainsTable("Linked"));
            Assert.Equal("Beta", Scalar("SELECT NAZEV FROM Subjekty", source));

            MdbDatabaseManager.LinkTable(new MdbDatabaseClass(source, "", ""), "Subjekty", new MdbDatabaseClass(target, "", ""));
            Close(source);
            File.Delete(source);
            // Once the source file is gone, loading the target no longer lists the link that
            // pointed to it.
            Assert.False(new MdbDatabaseClass(target, "", "").ContainsTable("Subjekty"));
        }

        [Fact]
        public void QueriesTakeParametersAndReportErrors()
        {
            string path = Create("queries", Subjects());
            // Parameters are positional: they fill the ? marks in the order they are added.
            var insert = MdbClient.prepareCommand("INSERT INTO Subjekty (NAZEV, CAS) VALUES (?, ?)", path, "");
            insert.Parameters.Add("NAZEV", OleDbType.VarWChar, 50);
            insert.Parameters.Add("CAS", OleDbType.Date);
            foreach (string name in new[] { "Černý", "Bílý", "černý" })
            {
                insert.Parameters[0].Value = name;
                insert.Parameters[1].Value = new DateTime(2020, 1, 2);
                Assert.Equal(1, insert.ExecuteNonQuery());
            }

            // The three inserts get IDs 1 to 3, and MAX comes back as a boxed int.
            Assert.Equal(3, (int)Scalar("SELECT MAX(ID) FROM Subjekty", path));
            // 'ČERNÝ' matches 'Černý' (ID 1) and 'černý' (ID 3) regardless of case. ORDER BY ID
            // DESC with TOP 1 keeps ID 3, so U is "3_černý".
            var rows = (DataTable)MdbClient.Execute("SELECT TOP 1 ID, CAS, CStr(ID) + '_' + NAZEV AS U FROM Subjekty WHERE NAZEV = 'ČERNÝ' AND CAS < #1/3/2020# ORDER BY ID DESC", path, "").Result;
            Assert.Equal(new object[] { 3, new DateTime(2020, 1, 2), "3_černý" }, rows.Rows[0].ItemArray);
            Assert.Equal(1, rows.Rows.Count);

            var connection = OledbConnectionClass.Connect(path, "");
            var transaction = connection.BeginTransaction();
            // The same case-insensitive match deletes two rows inside the transaction. The
            // rollback restores them, so the count is 3 again.
            Assert.Equal(2, MdbClient.transactionNonQuery("DELETE FROM Subjekty WHERE NAZEV = 'černý'", connection, transaction).Result);
            transaction.Rollback();
            Assert.Equal(3, Scalar("SELECT COUNT(*) FROM Subjekty", path));

            // A bad column does not throw. It comes back as an Error state with the exception
            // attached.
            var bad = MdbClient.Execute("SELECT NOSUCH FROM Subjekty", path, "");
            Assert.Equal(DatabaseResult.StateEnum.Error, bad.State);
            Assert.NotNull(bad.Exception);
        }

        [Fact]
        public void DataAdapterUpdatesRowsAndSeesMissingOnes()
        {
            string path = Create("adapter", Subjects());
            MdbClient.ExecuteNonQuery("INSERT INTO Subjekty (NAZEV) VALUES ('a')", path, "");
            var adapter = new OleDbDataAdapter("SELECT ID, NAZEV FROM Subjekty", OledbConnectionClass.Connect(path, ""));
            adapter.UpdateCommand = new OleDbCommand("UPDATE Subjekty SET NAZEV = ? WHERE ID = ?", adapter.SelectCommand.Connection);
            // The fourth argument binds each parameter to the DataTable column of that name, so
            // Update takes its values from the changed row.
            adapter.UpdateCommand.Parameters.Add("NAZEV", OleDbType.VarWChar, 50, "NAZEV");
            adapter.UpdateCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
            var table = new DataTable();
            adapter.Fill(table);
            Assert.Equal(typeof(int), table.Columns["ID"].DataType);

            table.Rows[0]["NAZEV"] = "b";
            Assert.Equal(1, adapter.Update(table));
            Assert.Equal("b", Scalar("SELECT NAZEV FROM Subjekty", path));

            MdbClient.ExecuteNonQuery("DELETE FROM Subjekty", path, "");
            table.Rows[0]["NAZEV"] = "c";
            // Once the rows are deleted, the UPDATE affects zero rows, which the data adapter
            // reports as DBConcurrencyException.
            Assert.Throws<DBConcurrencyException>(() => adapter.Update(table));
        }

        [Fact]
        public void CompactKeepsRowsAndNeedsTheFileClosed()
        {
            string path = Create("compact", Subjects());
            MdbClient.ExecuteNonQuery("INSERT INTO Subjekty (NAZEV) VALUES ('a')", path, "");
            // The insert left a cached connection open on the file, so Compact fails.
            Assert.ThrowsAny<Exception>(() => MdbDatabaseManager.Compact(path));

            Close(path);
            MdbDatabaseManager.Compact(path);
            Assert.Equal("a", Scalar("SELECT NAZEV FROM Subjekty", path));
            // After compacting, only the database file remains in the folder, with no leftover
            // working copy.
            Assert.Single(Directory.GetFiles(folder));
        }
    }
}
