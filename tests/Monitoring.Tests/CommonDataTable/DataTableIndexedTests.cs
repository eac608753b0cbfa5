/*
 * Checks DataTableIndexed.Find on a four-row table keyed on ID, with indexes on DIC and HISTORIE.
 * The tests cover AND, OR, brackets and IS NULL, terms on columns without an index, sorting, and
 * indexes keeping up with added, changed, removed and deleted rows and with a removed column.
 * xUnit makes a new instance for each test, so each test starts from the table the constructor
 * builds.
 */
using System;
using System.Linq;
using CommonDataTable;
using Xunit;

namespace Monitoring.Tests.CommonDataTable
{
    public class DataTableIndexedTests
    {
        readonly DataTableIndexed table = new DataTableIndexed();

        /// <summary>
        /// Rows 1, 2 and 4 share CZ1, and rows 3 and 4 have no HISTORIE, so each filter below picks
        /// a different set. DIC is indexed by its name in lower case, and HISTORIE by its ordinal
        /// 2.
        /// </summary>
        public DataTableIndexedTests()
        {
            table.Columns.Add("ID", typeof(int));
            table.Columns.Add("DIC", typeof(string));
            table.Columns.Add("HISTORIE", typeof(int));
            table.PrimaryKey = new[] { table.Columns["ID"] };
            table.Rows.Add(1, "CZ1", 0);
            table.Rows.Add(2, "CZ1", 1);
            table.Rows.Add(3, "CZ2", null);
            table.Rows.Add(4, "CZ1", null);
            table.CreateIndex("dic");
            table.CreateIndex(2);
        }

        /// <summary>
        /// The IDs keep the order in which Find returns the rows, so the expected arrays check that
        /// order too.
        /// </summary>
        int[] Ids(string filter, string sort = null) => table.Find(filter, sort).Select(r => (int)r["ID"]).ToArray();

        [Fact]
        public void FindCombinesIndexedTermsWithAndOrAndBrackets()
        {
            // CZ1 gives 1, 2 and 4, and the bracket gives 1, 3 and 4; AND keeps 1 and 4.
            Assert.Equal(new[] { 1, 4 }, Ids("DIC = 'CZ1' AND (HISTORIE = 0 OR HISTORIE IS NULL)"));
            Assert.Equal(new[] { 2, 3 }, Ids("HISTORIE = 1 OR DIC = 'CZ2'"));
            Assert.Equal(new[] { 1, 2 }, Ids("HISTORIE IS NOT NULL"));
            Assert.Empty(Ids("DIC = 'CZ3'"));
            Assert.Empty(Ids("DIC = 'CZ2' AND HISTORIE = 0"));
        }

        [Fact]
        public void FindAnswersTermsOnColumnsWithoutAnIndex()
        {
            // ID has no index, but a term on it is still answered, alone or mixed with an indexed
            // term.
            Assert.Equal(new[] { 2 }, Ids("ID = 2"));
            Assert.Equal(new[] { 1, 4 }, Ids("DIC = 'CZ1' AND (ID = 1 OR ID = 4)"));
        }

        [Fact]
        public void FindKeepsQuotedOperatorsInsideTheValue()
        {
            table.Rows.Add(5, "A AND (B)", 0);
            Assert.Equal(new[] { 5 }, Ids("DIC = 'A AND (B)'"));
        }

        [Fact]
        public void IndexesFollowAddedChangedAndDeletedRows()
        {
            // After the add, the change to row 1 and the removal of row 3, CZ2 belongs to rows 1
            // and 5.
            table.Rows.Add(5, "CZ2", 0);
            table.Rows.Find(1)["DIC"] = "CZ2";
            table.RemoveRow(table.Rows.Find(3));
            Assert.Equal(new[] { 1, 5 }, Ids("DIC = 'CZ2'"));
            table.Clear();
            Assert.Empty(Ids("DIC = 'CZ1'"));
        }

        [Fact]
        public void IndexesFollowRowsAfterAnIndexedColumnIsRemoved()
        {
            table.Columns.Remove("DIC");
            table.Rows.Find(3)["HISTORIE"] = 5;
            // With DIC gone the table has two columns, so the new row takes two values; the
            // HISTORIE index must see both the changed row and the added row.
            table.Rows.Add(5, 5);
            Assert.Equal(new[] { 3, 5 }, Ids("HISTORIE = 5"));
        }

        [Fact]
        public void ADeletedRowLeavesTheIndexesAlsoWhenItsKeyWasDeletedBefore()
        {
            // A key deleted, accepted and added again is taken out by its second delete too.
            table.Rows.Find(3).Delete();
            table.AcceptChanges();
            table.Rows.Add(3, "CZ2", 0);
            table.AcceptChanges();
            table.Rows.Find(3).Delete();
            Assert.Empty(Ids("DIC = 'CZ2'"));
            table.ClearDeletedRowsFromIndex();
            Assert.Empty(Ids("DIC = 'CZ2'"));
        }

        [Fact]
        public void IndexesAreBuiltWhileADeletedRowIsPending()
        {
            table.AcceptChanges();
            table.Rows.Find(2).Delete();
            Assert.Equal(new[] { 1, 4 }, Ids("DIC = 'CZ1' AND (ID = 1 OR ID = 2 OR ID = 4)"));
            // The key is set again while the delete of row 2 is pending; the indexed term must
            // still leave row 2 out.
            table.PrimaryKey = new[] { table.Columns["ID"] };
            Assert.Equal(new[] { 1, 4 }, Ids("DIC = 'CZ1'"));
        }

        [Fact]
        public void FindAppliesTheRequestedSort()
        {
            Assert.Equal(new[] { 4, 2, 1 }, Ids("DIC = 'CZ1'", "ID DESC"));
            // Rows 5 to 8 take these names in order, so sorting by DIC gives Beta 8, Delta 6, Gama
            // 5, Zeta 7.
            foreach (string name in new[] { "Gama", "Delta", "Zeta", "Beta" })
                table.Rows.Add(table.Rows.Count + 1, name, 7);
            Assert.Equal(new[] { 8, 6, 5, 7 }, Ids("HISTORIE = 7", "DIC ASC"));
        }

        [Fact]
        public void IndexRulesAreEnforced()
        {
            // Assert.Throws matches the exact type, so != and a table without a key must throw a
            // plain Exception.
            Assert.Throws<Exception>(() => table.Find("DIC != 'CZ1'"));
            Assert.Throws<IndexOutOfRangeException>(() => table.CreateIndex("NOPE"));
            var noKey = new DataTableIndexed();
            noKey.Columns.Add("A");
            Assert.Throws<Exception>(() => noKey.CreateIndex("A"));
        }
    }
}
