/*
 * Extends DataTable with per-column IndexValue indexes that map column values to primary key
 * entries, so Find can answer a filter from them. Find turns the filter into postfix with
 * GetPostfix. EvaluatePostfix replaces each term with the key list an index selects,
 * CompareEvaluatedPostfix merges the lists by AND and OR, and Find may then sort the rows. Indexes
 * need a primary key set through this class's PrimaryKey property. SetNewIndex builds an index and
 * attaches table and column handlers that keep the indexes in step with added, changed, deleted
 * and cleared rows and removed columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CommonDataTable
{
    [Serializable]
    public class DataTableIndexed : DataTable, ISerializable
    {
        /// <summary>
        /// One entry per indexed column, at most one per column name ignoring case; its order
        /// matches IndexColumnsID.
        /// </summary>
        private List<IndexValue> indexes = new List<IndexValue>();
        /// <summary>
        /// Column ordinals in the same order as indexes; rebuilt each time an index is added or a
        /// column removed.
        /// </summary>
        private int[] IndexColumnsID = null;

        /// <summary>
        /// Key columns set through this class's PrimaryKey; null until then, and a key set only
        /// through the base DataTable property is not seen here.
        /// </summary>
        private DataColumn[] pk_column = null;
        /// <summary>
        /// Snapshot from the last RowChanged run: [0] holds the row's position in Rows, then its
        /// value in each IndexColumnsID column. A later run for the same row with equal values
        /// skips the update; null forces the next run to update.
        /// </summary>
        private Object[] lastChangedTemp = null;
        /// <summary>
        /// Key of the last row RowDeleting removed from the indexes, so a repeated RowDeleting for
        /// that key returns early.
        /// </summary>
        private PrimaryKeyValue lastDeletedPKV = null;

        #region [ Constructors ]
        public DataTableIndexed()
            : base()
        {
        }

        public DataTableIndexed(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        /// <summary>
        /// Hides the base property and only forwards to it.
        /// </summary>
        public string TableName
        {
            get
            {
                return base.TableName;
            }
            set
            {
                base.TableName = value;
            }
        }

        public void RemoveRow(DataRow Row)
        {
            Object[] valueOfKey = this.GetPrimaryKeyValueOfRow(Row);
            this.Rows.Remove(Row);
        }
        public void RemoveRowAt(int Index)
        {
            DataRow Row = this.Rows[Index];
            Object[] valueOfKey = this.GetPrimaryKeyValueOfRow(Row);
            this.Rows.Remove(Row);
        }
        public void CreateIndex(String ColumnName)
        {
            // PrimaryKey here is pk_column, because each index stores key values; the column is
            // the first whose name matches ignoring case.
            if (this.PrimaryKey == null)
                throw new Exception("Primary key is missing. Add primary key before creating index.");
            if (!this.Columns.Contains(ColumnName))
                throw new IndexOutOfRangeException(String.Format("Column {0} is not part of DataTable", ColumnName));

            int ColuDPHndex = -1;
            {
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    if (this.Columns[i].ColumnName.Equals(ColumnName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ColuDPHndex = i;
                        break;
                    }
                }
            }
            this.SetNewIndex(ColuDPHndex);
        }

        /// <summary>
        /// Returns the rows whose keys survive the filter, in merged key-list order unless sort is
        /// given. Example: "A = 1 AND B = 2 OR C = 3" becomes postfix A = 1, B = 2, C = 3, OR, AND,
        /// that is A = 1 AND (B = 2 OR C = 3), since GetPostfix gives AND and OR no precedence.
        /// </summary>
        public DataRow[] Find(String filterExpression, String sort = null)
        {
            DateTime StartOn = DateTime.Now;
            List<String> postfix = GetPostfix(filterExpression);
            List<Object> EvaluatedPostfix = EvaluatePostfix(postfix);
            PrimaryKeyValueList PKV_LIST = CompareEvaluatedPostfix(EvaluatedPostfix);

            String[] SortBy = null;
            if (sort != null)
                SortBy = sort.Split(' ');

            // A null result, which the merges use for no matches, gives an empty array.
            DataRow[] rows = new DataRow[(PKV_LIST != null ? PKV_LIST.Items.Count : 0)];
            DataTable clone = this.Clone();

            if (PKV_LIST != null)
            {
                for (int j = 0; j < PKV_LIST.Items.Count; j++)
                {
                    rows[j] = PKV_LIST.Items[j].Row;
                }
            }

            // sort is split on spaces: the first word names the column, and a second word equal to
            // DESC in any case sorts descending, anything else ascending.
            if (sort != null)
            {
                //"NAME ASC" or "NAME DESC" or "VALUE DESC" or "VALUE ASC"
                int ColuDPHndex = this.Columns.IndexOf(this.Columns[SortBy[0]]);
                int ascORdesc = (SortBy.Length > 1 && SortBy[1].Equals("DESC", StringComparison.InvariantCultureIgnoreCase) ? 2 : 1); //1 for ASC, 2 for DESC
                Type type = this.Columns[ColuDPHndex].DataType;

                // Bubble sort: passes repeat until one makes no swap. Equal values never swap, so
                // their key-list order is kept.
                Boolean swapped = true;
                while (swapped)
                {
                    swapped = false;
                    for (int i = 0; i < rows.Length - 1; i++)
                    {
                        if (ascORdesc.Equals(1) && Comparer.Default.Compare(SortValue(rows[i][ColuDPHndex]), SortValue(rows[i + 1][ColuDPHndex])) > 0)
                        {
                            DataRow temp = rows[i];
                            rows[i] = rows[i + 1];
                            rows[i + 1] = temp;
                            swapped = true;
                        }
                        else if (ascORdesc.Equals(2) && Comparer.Default.Compare(SortValue(rows[i][ColuDPHndex]), SortValue(rows[i + 1][ColuDPHndex])) < 0)
                        {
                            DataRow temp = rows[i];
                            rows[i] = rows[i + 1];
                            rows[i + 1] = temp;
                            swapped = true;
                        }
                    }
                }
            }

            DateTime EndOn = DateTime.Now;
            TimeSpan succFind = EndOn - StartOn;

            return rows;
        }

        /// <summary>
        /// The value a sort compares; DBNull sorts before every other value.
        /// </summary>
        private static Object SortValue(Object Value)
        {
            return Value == DBNull.Value ? null : Value;
        }

        /// <summary>
        /// Removes rows marked Deleted but not yet accepted from every index. GetChanges returns a
        /// copy holding only those rows, or null if there are none; keys come from the Original
        /// version because a deleted row's current values can't be read.
        /// </summary>
        public void ClearDeletedRowsFromIndex()
        {
            if (this.indexes.Count.Equals(0))
                return;

            using (DataTable deletedRows = this.GetChanges(DataRowState.Deleted))
            {
                if (deletedRows == null)
                    return;

                Object[] primaryKeyValue = new Object[deletedRows.PrimaryKey.Length];
                for (int i = 0; i < deletedRows.Rows.Count; i++)
                {
                    for (int j = 0; j < primaryKeyValue.Length; j++)
                    {
                        primaryKeyValue[j] = deletedRows.Rows[i][deletedRows.PrimaryKey[j], DataRowVersion.Original];
                    }

                    for (int k = 0; k < indexes.Count; k++)
                    {
                        indexes[k].DeleteFromIndex(primaryKeyValue);
                    }
                }
            }
        }

        #region [ Properties ]
        /// <summary>
        /// Hides the base PrimaryKey: setting it also sets the base key, then rebuilds every
        /// existing index with the new key's values.
        /// </summary>
        public DataColumn[] PrimaryKey
        {
            get
            {
                return pk_column;
            }
            set
            {
                base.PrimaryKey = value;
                this.pk_column = value;
                this.Rebuild();
            }
        }
        #endregion
        #region [ Privates ]
        /// <summary>
        /// Operators pass through as strings; each term is split by WhereItem into COLUMN, VALUE
        /// and OPERATOR, and the first index on that column, ignoring case, answers it.
        /// </summary>
        private List<Object> EvaluatePostfix(List<String> postfix)
        {
            List<Object> EvaluatedPostfix = new List<object>();
            foreach (String item in postfix)
            {
                if (this.IsOperator(item))
                    EvaluatedPostfix.Add(item);
                else
                {
                    WhereItem item1 = new WhereItem();
                    item1.CreateItem(item);

                    // A term whose column has no index adds no entry in this loop and is answered
                    // by a one-off index built over all rows after it.
                    int entries = EvaluatedPostfix.Count;
                    foreach (IndexValue index in this.indexes)
                    {
                        if (index.ColumnName.Equals(item1.COLUMN, StringComparison.InvariantCultureIgnoreCase))
                        {
                            PrimaryKeyValueList pkvList = index.SelectItems(item1.VALUE, item1.OPERATOR);
                            // The index caches its lists and AND and OR change lists in place, so
                            // a copy is taken.
                            if (pkvList != null) pkvList = new PrimaryKeyValueList { Items = new List<PrimaryKeyValue>(pkvList.Items) };
                            EvaluatedPostfix.Add(pkvList);
                            break;
                        }
                    }
                    if (EvaluatedPostfix.Count == entries)
                    {
                        // The one-off index is filled and sorted by RebuildIndex and then dropped,
                        // so its list is used without a copy.
                        IndexValue scan = new IndexValue(this.TableName, this.Columns.IndexOf(item1.COLUMN), item1.COLUMN, this.Columns[item1.COLUMN].DataType, this.PrimaryKey.Length);
                        this.RebuildIndex(scan);
                        EvaluatedPostfix.Add(scan.SelectItems(item1.VALUE, item1.OPERATOR));
                    }
                }
            }
            return EvaluatedPostfix;
        }
        /// <summary>
        /// Evaluates postfix with a stack: each operator pops the top two lists, merges them with
        /// Compare and pushes the result, and the last list is returned. If both have items and the
        /// top one is smaller, the merge goes into it, so PKV_Intersect removes from the shorter
        /// list; otherwise it goes into the one below. A null entry means no matching rows.
        /// </summary>
        private PrimaryKeyValueList CompareEvaluatedPostfix(List<Object> EvaluatedPostfix)
        {
            List<PrimaryKeyValueList> stack = new List<PrimaryKeyValueList>();
            foreach (Object item in EvaluatedPostfix)
            {
                // Only operators are still strings here; every term is already a key list or null.
                if ((item != null) && ((item is string)) && this.IsOperator(item.ToString()))
                {
                    PrimaryKeyValueList list1 = stack[stack.Count - 1];
                    PrimaryKeyValueList list2 = stack[stack.Count - 2];
                    if (((list1 != null) && (list1.Items.Count > 0)) && ((list2 != null) && (list2.Items.Count > 0))
                        && (list1.Items.Count < list2.Items.Count)) //smj elemenata 1 liste, manja lista prva
                    {
                        this.Compare(ref list1, ref list2, item.ToString());
                        stack.RemoveRange(stack.Count - 2, 2);
                        stack.Add(list1);
                    }
                    else
                    {
                        this.Compare(ref list2, ref list1, item.ToString());
                        stack.RemoveRange(stack.Count - 2, 2);
                        stack.Add(list2);
                    }
                }
                else
                {
                    stack.Add((PrimaryKeyValueList)item);
                }
            }
            return stack[stack.Count - 1];
        }
        /// <summary>
        /// Case-sensitive, but GetPostfix always pushes upper-case AND and OR.
        /// </summary>
        private Boolean IsOperator(String value)
        {
            return value.Trim().Equals("AND") || value.Trim().Equals("OR");
        }
        /// <summary>
        /// Leaves the merged result in list1; null or empty means no rows.
        /// </summary>
        private void Compare(ref PrimaryKeyValueList list1, ref PrimaryKeyValueList list2, String OPERATOR)
        {
            // AND: an empty list1 stays the result, an empty list2 makes it null, otherwise only
            // keys in both remain and an empty intersection becomes null.
            if (OPERATOR.Equals("AND", StringComparison.InvariantCultureIgnoreCase))
            {
                if ((list1 == null) || (list1.Items.Count.Equals(0)))
                    return;
                else if ((list2 == null) || (list2.Items.Count.Equals(0)))
                    list1 = null;
                else
                {
                    this.PKV_Intersect(ref list1, ref list2);
                    if (list1.Items.Count.Equals(0))
                        list1 = null;
                }
            }
            else if (OPERATOR.Equals("OR", StringComparison.InvariantCultureIgnoreCase))
            {
                // OR: a null side takes the other's list. Otherwise list2's first half goes into
                // the middle of list1 and the rest at its end, then all is quick-sorted and
                // duplicates dropped. Example: with 4 and 3 items, list2[0] goes in at position 2
                // and list2[1] and list2[2] are appended, giving 7 before duplicates go.
                if ((list1 == null) && (list2 == null))
                    return;
                else if ((list1 == null) && (list2 != null))
                    list1 = list2;
                else
                {
                    if (list2 == null)
                        return;

                    int currListItem = (int)(list1.Items.Count / 2);
                    int currListItem2 = (int)(list2.Items.Count / 2);

                    for (int i = 0; i < currListItem2; i++)
                    {
                        list1.Items.Insert(currListItem, list2.Items[i]);
                        currListItem++;
                    }

                    currListItem = list1.Items.Count;
                    for (int i = currListItem2; i < list2.Items.Count; i++)
                    {
                        list1.Items.Insert(currListItem, list2.Items[i]);
                        currListItem++;
                    }

                    PrimaryKeyValue[] array = list1.Items.ToArray();
                    Sort.QuickSort(array, 0, array.Length - 1);

                    // list1.Items was changed in place above; the result goes into a new list
                    // object.
                    list1 = new PrimaryKeyValueList();
                    list1.Items = new List<PrimaryKeyValue>(array);
                    list1.RemoveDuplicates();
                }
            }
        }
        /// <summary>
        /// Keeps in list1 only keys also in list2, removing in place; both lists must be sorted
        /// ascending. A CompareTo result of -1 removes the list1 key, any other non-zero result
        /// moves j on, and once list2 runs out each remaining list1 key is removed. Example: list1
        /// {1,3,5}, list2 {3,4}: 1 is removed, 3 matches, 5 moves j past 4 and is removed.
        /// </summary>
        private void PKV_Intersect(ref PrimaryKeyValueList list1, ref PrimaryKeyValueList list2)
        {
            int count = list1.Items.Count;
            int i = 0;
            int j = 0;

            while (i < list1.Items.Count)
            {
                if (!(j < list2.Items.Count))
                {
                    list1.Items.RemoveAt(i);
                }
                else
                {
                    int result = list1.Items[i].CompareTo(list2.Items[j]);
                    if (result.Equals(0))
                    {
                        i++;
                        j++;
                    }
                    else if (result.Equals(-1))
                    {
                        list1.Items.RemoveAt(i);
                    }
                    else
                    {
                        j++;
                        while ((j < list2.Items.Count - 1) && (list1.Items[i] > list2.Items[j]))
                        {
                            j++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Converts an infix filter to postfix with an operator stack. Terms are the raw text
        /// between operators and brackets; AND and OR count only with one space on each side, in
        /// any case, and are pushed upper-case. Operators are popped only at ')' or at the end, so
        /// the last-written one in a group applies first. Text within single quotes, quotes
        /// included, stays in its term.
        /// </summary>
        public List<String> GetPostfix(String filterExpression)
        {
            List<String> postfix = new List<String>();
            List<String> stack = new List<String>();
            String currItem = "";
            Boolean valueIsInBrackets = false;
            while (filterExpression.Length > 0)
            {
                if (filterExpression.Length >= 4 && filterExpression.Substring(0, 4).Equals(" OR ", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Inside quotes only the space is taken, so the word goes on as term text.
                    if (valueIsInBrackets)
                    {
                        currItem += filterExpression.Substring(0, 1);
                        filterExpression = filterExpression.Substring(1);
                    }
                    else
                    {
                        if (currItem.Length > 0)
                        {
                            postfix.Add(currItem);
                            currItem = "";
                        }
                        stack.Add("OR");
                        filterExpression = filterExpression.Substring(4);
                    }
                }
                else if ((filterExpression.Length >= 5) && (filterExpression.Substring(0, 5).Equals(" AND ", StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (valueIsInBrackets)
                    {
                        currItem += filterExpression.Substring(0, 1);
                        filterExpression = filterExpression.Substring(1);
                    }
                    else
                    {
                        if (currItem.Length > 0)
                        {
                            postfix.Add(currItem);
                            currItem = "";
                        }
                        stack.Add("AND");
                        filterExpression = filterExpression.Substring(5);
                    }
                }
                else if ((filterExpression.Length >= 1) && (filterExpression.Substring(0, 1).Equals("(")))
                {
                    if (valueIsInBrackets)
                    {
                        currItem += filterExpression.Substring(0, 1);
                        filterExpression = filterExpression.Substring(1);
                    }
                    else
                    {
                        if (currItem.Length > 0)
                        {
                            postfix.Add(currItem);
                            currItem = "";
                        }
                        stack.Add("(");
                        filterExpression = filterExpression.Substring(1);
                    }
                }
                else if ((filterExpression.Length >= 1) && (filterExpression.Substring(0, 1).Equals(")")))
                {
                    if (valueIsInBrackets)
                    {
                        currItem += filterExpression.Substring(0, 1);
                        filterExpression = filterExpression.Substring(1);
                    }
                    else
                    {
                        if (currItem.Length > 0)
                        {
                            postfix.Add(currItem);
                            currItem = "";
                        }

                        while (stack.Count > 0 && !stack[stack.Count - 1].Equals("("))
                        {
                            postfix.Add(stack[stack.Count - 1]);
                            stack.RemoveAt(stack.Count - 1);
                        }
                        // Drops the matching '('; an unmatched ')' only empties the operator
                        // stack.
                        if (stack.Count > 0 && stack[stack.Count - 1].Equals("("))
                            stack.RemoveAt(stack.Count - 1);
                        filterExpression = filterExpression.Substring(1);
                    }
                }
                else if ((filterExpression.Length >= 1) && (filterExpression.Substring(0, 1).Equals("'")))
                {
                    currItem += "'";
                    valueIsInBrackets = !valueIsInBrackets;
                    filterExpression = filterExpression.Substring(1);
                }
                else
                {
                    currItem += filterExpression.Substring(0, 1);
                    filterExpression = filterExpression.Substring(1);
                }
            }
            if (currItem.Length > 0)
            {
                postfix.Add(currItem);
                currItem = "";
            }
            while (stack.Count > 0 && !stack[stack.Count - 1].Equals("("))
            {
                postfix.Add(stack[stack.Count - 1]);
                stack.RemoveAt(stack.Count - 1);
            }

            return postfix;
        }
        public void CreateIndex(Int32 ColuDPHD)
        {
            if ((ColuDPHD < 0) || (ColuDPHD > this.Columns.Count))
                throw new IndexOutOfRangeException(String.Format("Column at position {0} is not part of DataTable", ColuDPHD));

            this.SetNewIndex(ColuDPHD);
        }

        /// <summary>
        /// Reads the current version of each key column in PrimaryKey order, so it can't be used on
        /// a Deleted row.
        /// </summary>
        private Object[] GetPrimaryKeyValueOfRow(DataRow Row)
        {
            Object[] valueOfKey = new Object[this.PrimaryKey.Length];
            for (int j = 0; j < this.PrimaryKey.Length; j++)
                valueOfKey[j] = Row[this.PrimaryKey[j]];
            return valueOfKey;
        }
        /// <summary>
        /// Adds an index only if none exists for this column name, refreshes IndexColumnsID and
        /// fills the index from current rows. Then it attaches the handlers; each call attaches
        /// another set even when the index already existed, and lastDeletedPKV and lastChangedTemp
        /// make later sets return early for an event the first has handled.
        /// </summary>
        private void SetNewIndex(Int32 ColuDPHndex)
        {
            String ColumnName = this.Columns[ColuDPHndex].ColumnName;
            bool IndexDone = false;
            foreach (IndexValue index in this.indexes)
            {
                if (index.ColumnName.Equals(ColumnName, StringComparison.InvariantCultureIgnoreCase))
                {
                    IndexDone = true;
                    break;
                }
            }

            if (!IndexDone)
            {
                IndexValue item = new IndexValue(this.TableName, ColuDPHndex, ColumnName, Columns[ColuDPHndex].DataType, this.PrimaryKey.Length);
                indexes.Add(item);

                this.IndexColumnsID = new Int32[this.indexes.Count];
                for (int i = 0; i < this.indexes.Count; i++)
                    this.IndexColumnsID[i] = this.indexes[i].ColuDPHndex;

                this.RebuildIndex(item);
            }

            this.TableCleared += (sender, e) =>
            {
                this.ClearIndexes();
            };
            this.RowDeleting += (sender, e) =>
            {
                Object[] valueOfKey = this.GetPrimaryKeyValueOfRow(e.Row);
                PrimaryKeyValue tempPKV = new PrimaryKeyValue(valueOfKey);
                // Resetting lastChangedTemp keeps a later change at the same position from being
                // taken for a repeat.
                if ((this.lastDeletedPKV != null) && (this.lastDeletedPKV.Equals(tempPKV)))
                    return;
                this.lastDeletedPKV = tempPKV;
                foreach (IndexValue index in this.indexes)
                {
                    index.DeleteFromIndex(valueOfKey);
                    this.lastChangedTemp = null;
                }
            };
            this.RowDeleted += (sender, e) =>
            {
            };
            this.RowChanged += (sender, e) =>
            {
                // Returns early for a table with no key columns, a detached row, or before any
                // index exists.
                if (pk_column.Length.Equals(0))
                    return;
                else if (e.Row.RowState.Equals(DataRowState.Detached))
                    return;
                else if (this.IndexColumnsID == null)
                    return;

                Boolean proceed = false;

                // Updates run when there is no snapshot, its length shows the index count changed,
                // the row sits at another position, or any indexed value differs. Example: with
                // indexes on columns 1 and 3, the snapshot is {position, row[1], row[3]}; a second
                // handler for the same change finds all equal and returns.
                if ((this.lastChangedTemp == null) || (!this.lastChangedTemp.Length.Equals(this.IndexColumnsID.Length + 1)))
                {
                    proceed = true;
                }
                else
                {
                    Int32 currRowID = this.Rows.IndexOf(e.Row);
                    if (this.lastChangedTemp[0].Equals(currRowID))
                    {
                        for (int i = 0; i < this.IndexColumnsID.Length; i++)
                        {
                            if (!this.lastChangedTemp[i + 1].Equals(e.Row[this.IndexColumnsID[i]]))
                            {
                                proceed = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        proceed = true;
                    }
                }

                // The snapshot is refreshed even when no update follows.
                this.lastChangedTemp = new Object[(IndexColumnsID.Length + 1)];
                this.lastChangedTemp[0] = this.Rows.IndexOf(e.Row);
                for (int i = 0; i < IndexColumnsID.Length; i++)
                {
                    this.lastChangedTemp[i + 1] = e.Row[this.IndexColumnsID[i]];
                }

                if (!proceed)
                    return;

                Object[] valueOfKey = this.GetPrimaryKeyValueOfRow(e.Row);
                DataRow row = e.Row;
                foreach (IndexValue index in indexes)
                {
                    // Change removes the key and adds it again under the new value; Delete removes
                    // the key and clears the snapshot.
                    switch (e.Action)
                    {
                        case DataRowAction.Add:
                            // An added row may bring back a deleted key, so its delete is not taken for a repeat.
                            this.lastDeletedPKV = null;
                            index.AddRowToIndex(e.Row[index.ColuDPHndex], valueOfKey, ref row);
                            break;
                        case DataRowAction.Change:
                            index.DeleteFromIndex(valueOfKey);
                            index.AddRowToIndex(e.Row[index.ColuDPHndex], valueOfKey, ref row);
                            break;
                        case DataRowAction.Delete:
                            index.DeleteFromIndex(valueOfKey);
                            this.lastChangedTemp = null;
                            break;
                    }
                }
            };
            // Removing a column drops its index. The loop stops after one removal because the list
            // changed during foreach. The columns after it move down, so the ordinals are taken
            // again.
            this.Columns.CollectionChanged += (sender, e) =>
            {
                if (e.Action == CollectionChangeAction.Remove)
                {
                    foreach (IndexValue index in indexes)
                    {
                        if (index.ColumnName.Equals(((DataColumn)e.Element).ColumnName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            this.indexes.Remove(index);
                            GC.Collect();
                            break;
                        }
                    }
                    this.IndexColumnsID = new Int32[this.indexes.Count];
                    for (int i = 0; i < this.indexes.Count; i++)
                        this.IndexColumnsID[i] = this.indexes[i].ColuDPHndex = this.Columns.IndexOf(this.indexes[i].ColumnName);
                }
            };
        }

        /// <summary>
        /// Takes the key from the table's last row, so Row must be that row; the last argument is
        /// false here.
        /// </summary>
        private void AddRowToIndex(DataRow Row)
        {
            Object[] valueOfKey = this.GetPrimaryKeyValueOfRow(this.Rows[this.Rows.Count - 1]);
            foreach (IndexValue index in indexes)
            {
                index.AddRowToIndex(Row[index.ColuDPHndex], valueOfKey, ref Row, false);
            }
        }
        /// <summary>
        /// Empties the index, adds every row not Deleted with the last argument true, then calls
        /// SortItems once.
        /// </summary>
        private void RebuildIndex(IndexValue index)
        {
            index.ClearIndex();
            for (int j = 0; j < Rows.Count; j++)
            {
                DataRow tempRow = this.Rows[j];
                // A deleted row left the indexes at RowDeleting, and its values can't be read.
                if (tempRow.RowState == DataRowState.Deleted)
                    continue;
                Object[] valueOfKey = this.GetPrimaryKeyValueOfRow(this.Rows[j]);
                index.AddRowToIndex(this.Rows[j][index.ColuDPHndex], valueOfKey, ref tempRow,true);
            }
            index.SortItems();
        }
        /// <summary>
        /// PrimaryKey's setter calls this after a key change.
        /// </summary>
        public void Rebuild()
        {
            foreach (IndexValue index in this.indexes)
            {
                RebuildIndex(index);
            }
            GC.Collect();
        }
        /// <summary>
        /// Empties every index but keeps it in the list; runs on TableCleared.
        /// </summary>
        private void ClearIndexes()
        {
            foreach (IndexValue index in indexes)
            {
                index.ClearIndex();
            }
            GC.Collect();
        }
        #endregion
    }
}
