/*
 * Indexes one table column: each entry pairs a column value with a row's primary key and is held
 * in two lists, one ordered by value for filter lookups and one ordered by key for removal by key.
 * SelectItems answers =, IS NULL and IS NOT NULL by binary-searching the first and last positions
 * of a value, then caches the answer under its operator-and-value text. Adding, deleting or
 * clearing entries empties that cache. Bulk loads may append unsorted entries, but SortItems must
 * then run before any lookup, because every search here assumes sorted lists. Value lookups also
 * need CompareObjects to order values the same way the list was sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace CommonDataTable
{
    /// <summary>
    /// Index on one column. IndexList is sorted by value, PKV_LIST is sorted by key, and Cache
    /// holds filter results until any change clears it.
    /// </summary>
    public class IndexValue
    {
        /// <summary>
        /// Entries pair a column value with a key; filters search them by value, removals by value
        /// and key together.
        /// </summary>
        private IndexValueList IndexList;
        /// <summary>
        /// Holds the same PrimaryKeyValue objects as IndexList, so DeleteFromIndex can look up a
        /// key's stored value before removing its IndexList entry.
        /// </summary>
        private PrimaryKeyValueList PKV_LIST;
        private int PK_LENGTH;
        /// <summary>
        /// Maps operator-and-value text to the list SelectItems produced for it; each add, delete
        /// and clear empties it.
        /// </summary>
        private CacheList Cache;

        public String ColumnName = "";
        /// <summary>
        /// Ordinal the table reads this column's values from; it stays -1 until the full
        /// constructor sets it.
        /// </summary>
        public Int32 ColuDPHndex = -1;
        private Type CType = null;
        private String TableName = "";

        /// <summary>
        /// Leaves the lists and the cache unset; only the other constructor prepares them.
        /// </summary>
        public IndexValue()
        {
        }

        public IndexValue(String TableName, Int32 ColuDPHD, String ColumnName, Type ColumnType, int PK_LENGTH)
        {
            this.PK_LENGTH = PK_LENGTH;
            this.TableName = TableName;
            this.CType = ColumnType;
            this.ColuDPHndex = ColuDPHD;
            this.IndexList = new IndexValueList();
            this.PKV_LIST = new PrimaryKeyValueList();
            this.Cache = new CacheList();
            this.ColumnName = ColumnName;
        }

        public PrimaryKeyValueList SelectItems(Object VALUE, string OPERATOR)
        {
            // The cache key joins the operator and value, for example "=:5".
            String CACHE_CONDITION = String.Format("{0}:{1}", OPERATOR, VALUE);
            // The key is built before the value is converted, so 5 and "5" both format as "=:5"
            // and share an entry. A hit hands back the cached list object itself, not a copy.
            int LINK_CACHEID = this.Cache.IndexOf(CACHE_CONDITION);
            if (!LINK_CACHEID.Equals(-1))
                return this.Cache.items[LINK_CACHEID].Value == null ? null : (PrimaryKeyValueList)this.Cache.items[LINK_CACHEID].Value;

            // A null value or the text NULL, in any case, means null.
            if ((VALUE == null) || (VALUE.ToString().Equals("NULL", StringComparison.InvariantCultureIgnoreCase)))
                VALUE = null;
            else
            {
                // The filter value is converted to the column type, so comparisons with stored
                // values match. Unlisted types throw.
                if (!VALUE.GetType().Equals(this.CType))
                {
                    // Matching later uses Equals, which is type-strict: Int64 5 does not equal
                    // Int32 5, so an unconverted value would miss stored rows. Text that does not
                    // parse, such as "abc" for an Int32 column, makes Convert throw.
                    if (this.CType == typeof(String)) VALUE = VALUE.ToString();
                    else if (this.CType == typeof(Int32)) VALUE = Convert.ToInt32(VALUE);
                    else if (this.CType == typeof(Double)) VALUE = Convert.ToDouble(VALUE);
                    else if (this.CType == typeof(Boolean)) VALUE = Convert.ToBoolean(VALUE);
                    else if (this.CType == typeof(Int64)) VALUE = Convert.ToInt64(VALUE);
                    else if (this.CType == typeof(Int16)) VALUE = Convert.ToInt16(VALUE);
                    else throw new Exception(String.Format("Cannot proccess data type {0}", this.CType.ToString()));
                }
            }

            // Stays null for any operator other than =, IS NULL and IS NOT NULL, and for = with a
            // null value, so "col = NULL" matches no rows; only IS NULL finds null cells.
            PrimaryKeyValueList pkvList = null; ;
            // Equal values sit next to each other in the sorted list, so all matches lie between
            // the two bounds.
            if ((OPERATOR.Equals("=")) && (VALUE != null))
            {
                // A left bound exists only when the value is present, so checking bounds[0] is
                // enough. Example: values 1,2,2,2,3 and VALUE 2 give bounds 1 and 3, so three keys
                // are copied.
                int[] bounds = this.IndexList.ValueBounds(VALUE);
                if (!bounds[0].Equals(-1))
                {
                    PrimaryKeyValue[] items = new PrimaryKeyValue[bounds[1] - bounds[0] + 1];
                    int j = 0;
                    pkvList = new PrimaryKeyValueList();
                    for (int i = bounds[0]; i <= bounds[1]; i++)
                    {
                        items[j] = IndexList.list[i].PKV;
                        j++;
                    }

                    pkvList.Items = new List<PrimaryKeyValue>(items);
                }
            }
            else if ((OPERATOR.Equals("!=")) && (VALUE != null))
            {
                // The throw comes before the cache is touched, so nothing is stored for this
                // condition.
                throw new Exception("unsupported operation !=");
            }
            else if (OPERATOR.Equals("IS NULL"))
            {
                // Null cells are stored as DBNull.Value, so this is the value searched for; the
                // VALUE argument plays no part in this branch.
                int[] bounds = this.IndexList.ValueBounds(DBNull.Value);
                if (!bounds[0].Equals(-1))
                {
                    PrimaryKeyValue[] items = new PrimaryKeyValue[bounds[1] - bounds[0] + 1];
                    int j = 0;
                    pkvList = new PrimaryKeyValueList();
                    for (int i = bounds[0]; i <= bounds[1]; i++)
                    {
                        items[j] = IndexList.list[i].PKV;
                        j++;
                    }

                    pkvList.Items = new List<PrimaryKeyValue>(items);
                }
            }
            else if (OPERATOR.Equals("IS NOT NULL"))
            {
                // Rows are found by cutting the DBNull range out of the list. The results are
                // sorted by key for the AND and OR merges.
                int[] bounds = this.IndexList.ValueBounds(DBNull.Value);
                // With no DBNull entries, every entry qualifies.
                if (bounds[0].Equals(-1))
                {
                    PrimaryKeyValue[] items = new PrimaryKeyValue[this.IndexList.list.Count];
                    int j = 0;
                    pkvList = new PrimaryKeyValueList();
                    for (int i = 0; i < this.IndexList.list.Count; i++)
                    {
                        items[j] = IndexList.list[i].PKV;
                        j++;
                    }

                    Sort.QuickSort(items, 0, items.Length - 1);
                    pkvList.Items = new List<PrimaryKeyValue>(items);
                }
                else
                {
                    // Items before and after the null range; with 10 items and nulls at 0..2 this
                    // gives 0 + (10 - 2 - 1) = 7.
                    PrimaryKeyValue[] items = new PrimaryKeyValue[bounds[0] + (this.IndexList.list.Count - bounds[1] - 1)];
                    int j = 0;
                    pkvList = new PrimaryKeyValueList();
                    for (int i = 0; i < bounds[0]; i++)
                    {
                        items[j] = this.IndexList.list[i].PKV;
                        j++;
                    }
                    // Resumes just past the null range, which runs from bounds[0] to bounds[1]
                    // inclusive.
                    for (int i = (bounds[1] + 1); i < IndexList.list.Count; i++)
                    {
                        items[j] = IndexList.list[i].PKV;
                        j++;
                    }

                    Sort.QuickSort(items, 0, items.Length - 1);
                    pkvList.Items = new List<PrimaryKeyValue>(items);
                }
            }

            // Empty results are cached too, as null.
            this.Cache.Add(CACHE_CONDITION, pkvList);
            return pkvList;
        }
        public void SortItems()
        {
            // IndexList must be sorted for the value bounds and Remove; PKV_LIST must be sorted
            // for IndexOf by key.
            this.IndexList.SortList();
            this.PKV_LIST.SortItems();
        }
        /// <summary>
        /// AddToEnd appends without sorting. The caller must then call SortItems before any search.
        /// </summary>
        public void AddRowToIndex(Object VALUE, Object[] primaryKeyValue, ref DataRow row, Boolean AddToEnd = false)
        {
            // The entry keeps the row reference that Find returns as a result row. UniqueValue
            // keeps the indexed value, so a later delete by key alone can rebuild the matching
            // IndexList entry.
            PrimaryKeyValue t = new PrimaryKeyValue(primaryKeyValue, ref row);
            t.UniqueValue = VALUE;

            this.IndexList.Add(new IndexValueListItem(VALUE, t), AddToEnd);
            this.PKV_LIST.Add(t, AddToEnd);

            // Any cached result may now wrongly leave out this row, so every cached result is
            // dropped.
            this.Cache.Clear();
        }
        /// <summary>
        /// The stored value is fetched through the key list, because IndexList is searched by value
        /// and key together.
        /// </summary>
        public void DeleteFromIndex(Object[] primaryKeyValue)
        {
            // Built without a row, since it only locates the stored entry by key.
            PrimaryKeyValue t = new PrimaryKeyValue(primaryKeyValue);
            int itemPos = this.PKV_LIST.IndexOf(t);
            // A key already taken out at RowDeleting is not there to remove.
            if (itemPos < 0)
                return;

            // Remove matches on value and key, so the entry is rebuilt from the stored
            // UniqueValue. This must happen before RemoveAt, which discards the item it reads.
            this.IndexList.Remove(new IndexValueListItem(this.PKV_LIST.Items[itemPos].UniqueValue, t));
            this.PKV_LIST.Items.RemoveAt(itemPos);

            this.Cache.Clear();
        }
        public void ClearIndex()
        {
            this.IndexList.Clear();
            this.PKV_LIST.Clear();

            this.Cache.Clear();
        }
    }

    /// <summary>
    /// Every lookup and insert here is a binary search, so each change must keep the order given by
    /// the items' &lt; operator.
    /// </summary>
    public class IndexValueList
    {
        public List<IndexValueListItem> list = new List<IndexValueListItem>();

        public IndexValueList()
        {
        }

        /// <summary>
        /// Binary insertion keeps the list sorted. An entry with the same value and key is not
        /// added twice.
        /// </summary>
        public void Add(IndexValueListItem e, Boolean AddToEnd)
        {
            // Bulk mode appends in arrival order and skips the duplicate check; SortList must
            // follow before any search.
            if (AddToEnd.Equals(true))
            {
                this.list.Add(e);
            }
            else
            {
                int l = 0;
                int r = list.Count - 1;
                // Math.Floor on a double matters here: for an empty list, l=0 and r=-1 give
                // floor(-0.5) = -1, whereas integer division would give 0.
                int m = (int)Math.Floor((l + r) / 2d);

                while (l <= r)
                {
                    if (e < list[m])
                        r = m - 1;
                    else
                        l = m + 1;
                    m = (int)Math.Floor((l + r) / 2d);
                }

                // m ends at -1 only for an empty list or when e sorts before every entry. Example:
                // in list [c], inserting a gives m=0; a<c sets r=-1, so m becomes -1 and a goes to
                // position 0.
                if (m.Equals(-1))
                    list.Insert(0, e);
                else
                {
                    // Otherwise m is the last position tried. Trace for [a, c] with b: m=0, then
                    // l=1 and m=1; b<c sets r=0 and m=0; since a<b, b goes to position 1.
                    if ((list.Count > 0) && (list[m] < e))
                        list.Insert(m + 1, e);
                    else
                    {
                        // Here neither entry orders before the other, so an exact value-and-key
                        // match means e is already present.
                        if ((list.Count > 0) && list[m].EqualsWithPKV(e))
                            return;
                        list.Insert(m, e);
                    }
                }
            }
        }
        public DataTable ToDataTable()
        {
            DataTable t = new DataTable();
            t.Columns.Add(new DataColumn("VALUE", typeof(String)));
            // The key width is read from the first entry, so the list must hold at least one; each
            // key part is written with ToString.
            for (int i = 0; i < this.list[0].PKV.Value.Length; i++)
            {
                t.Columns.Add(new DataColumn(String.Format("PKV_{0}", i), typeof(String)));
            }

            for (int i = 0; i < this.list.Count; i++)
            {
                DataRow tempr = t.NewRow();
                tempr[0] = this.list[i].Value;
                for (int j = 0; j < this.list[i].PKV.Value.Length; j++)
                {
                    tempr[j + 1] = this.list[i].PKV.Value[j].ToString();
                }
                t.Rows.Add(tempr);
            }

            return t;
        }
        /// <summary>
        /// Returns the first and last positions holding VALUE, each -1 when absent.
        /// </summary>
        public int[] ValueBounds(Object VALUE)
        {
            return new int[] { this.ValueLeftBound(VALUE), this.ValueRightBound(VALUE) };
        }
        private int ValueLeftBound(Object VALUE)
        {
            int l = 0;
            int r = list.Count - 1;
            int m = (int)Math.Floor((l + r) / 2d);
            while (l <= r)
            {
                // On a match, stop only at the first of a run, where the previous entry differs or
                // m is 0. Trace for 1,2,2,2,3 and VALUE 2: m=2 matches but list[1] is also 2, so
                // r=1 and m=0; 1 is smaller, so l=1 and m=1, where list[0] differs and the search
                // stops.
                if ((m > -1) && (m < list.Count) && (VALUE.Equals(list[m].Value)))
                {
                    if (((m > 0) && (!VALUE.Equals(list[m - 1].Value))) || (m.Equals(0)))
                        break;
                }

                // An equal value gives 0, which moves r left, so ties keep heading for the start
                // of the run.
                int result = CompareObjects(VALUE, this.list[m].Value);
                if (result > 0)
                    l = m + 1;
                else
                    r = m - 1;

                m = (int)Math.Floor((l + r) / 2d);
            }

            // The loop can also end without a break, so the final position is checked again before
            // it is returned.
            if ((m > -1) && (m < list.Count) && (VALUE.Equals(list[m].Value)))
                return m;
            return -1;
        }
        private int ValueRightBound(Object VALUE)
        {
            int l = 0;
            int r = list.Count - 1;
            int m = (int)Math.Floor((l + r) / 2d);
            while (l <= r)
            {
                // Mirrors the left bound but stops at the last of a run. For 1,2,2,2,3 and VALUE
                // 2, m=2 moves right to m=3, where list[4] differs, giving 3.
                if ((m > -1) && (m < list.Count) && (VALUE.Equals(list[m].Value)))
                {
                    if (((m < this.list.Count - 1) && (!VALUE.Equals(list[m + 1].Value))) || (m.Equals(this.list.Count - 1)))
                        break;
                }

                int result = CompareObjects(VALUE, list[m].Value);
                // Equal values move l right, so ties head for the end of the run.
                if (result < 0)
                    r = m - 1;
                else
                    l = m + 1;

                m = (int)Math.Floor((l + r) / 2d);
            }

            if ((m > -1) && (m < list.Count) && (VALUE.Equals(list[m].Value)))
                return m;
            return -1;
        }
        /// <summary>
        /// DBNull sorts before every other value. Value2 must have Value1's type, or the cast
        /// throws.
        /// </summary>
        private int CompareObjects(Object Value1, Object Value2)
        {
            // Equals is called on Value1, so the searched value must not be null.
            if ((Value1.Equals(DBNull.Value)) && (!Value2.Equals(DBNull.Value)))
                return -1;
            else if ((!Value1.Equals(DBNull.Value)) && (Value2.Equals(DBNull.Value)))
                return 1;
            else if ((Value1.Equals(DBNull.Value)) && (Value2.Equals(DBNull.Value)))
                return 0;

            // Each typed branch returns -1 only when Value1 is smaller; equal or larger falls
            // through to the Equals test at the end, which gives 0 or 1. Types outside this chain
            // throw.
            if (Value1 is String)
            {
                // String.Compare uses the current culture, so the list must have been sorted in
                // the same string order for the bound searches to work.
                if (String.Compare((String)Value1, (String)Value2) < 0)
                    return -1;
            }
            else if (Value1 is Int32)
            {
                if ((Int32)Value1 < (Int32)Value2)
                    return -1;
            }
            else if (Value1 is Double)
            {
                if ((Double)Value1 < (Double)Value2)
                    return -1;
            }
            else if (Value1 is Decimal)
            {
                if ((Decimal)Value1 < (Decimal)Value2)
                    return -1;
            }
            else if (Value1 is Boolean)
            {
                // false orders before true.
                if ((((Boolean)Value1).Equals(false)) && (((Boolean)Value2).Equals(true)))
                    return -1;
            }
            else if (Value1 is Int64)
            {
                if ((Int64)Value1 < (Int64)Value2)
                    return -1;
            }
            else if (Value1 is Int16)
            {
                if ((Int16)Value1 < (Int16)Value2)
                    return -1;
            }
            else
            {
                throw new Exception(String.Format("Cannot proccess data type {0}", Value1.GetType().ToString()));
            }

            if (Value1.Equals(Value2))
                return 0;
            else
                return 1;
        }

        public void Clear()
        {
            this.list.Clear();
        }
        public void SortList()
        {
            if (this.list.Count.Equals(0))
                return;

            // A sorted copy replaces the list object, so anything still holding the old list
            // object no longer sees later changes.
            IndexValueListItem[] array = this.list.ToArray();
            Sort.QuickSort(array, 0, this.list.Count - 1);
            this.list = new List<IndexValueListItem>(array);
        }
        /// <summary>
        /// Removing an entry that is absent does nothing.
        /// </summary>
        public void Remove(IndexValueListItem e)
        {
            int l = 0;
            int r = this.list.Count - 1;
            int m = (int)Math.Floor((l + r) / 2d);
            // Stops on an entry that matches both value and key; otherwise it narrows by the
            // items' < order.
            while ((l <= r) && (!e.EqualsWithPKV(this.list[m])))
            {
                if (e < this.list[m])
                    r = m - 1;
                else
                    l = m + 1;

                m = (int)Math.Floor((l + r) / 2d);
            }

            // When l passes r, m is checked once more; a position out of range or a mismatch means
            // the entry is absent.
            if ((l > r) && ((!(m > -1 && m < list.Count) || !e.EqualsWithPKV(list[m]))))
                return;
            this.list.RemoveAt(m);
        }
        public int IndexOf(IndexValueListItem e)
        {
            int l = 0;
            int r = this.list.Count - 1;
            int m = (int)Math.Floor((l + r) / 2d);
            // Same search as Remove, but it returns the position and changes nothing.
            while ((l <= r) && (!e.EqualsWithPKV(this.list[m])))
            {
                if (e < this.list[m])
                    r = m - 1;
                else
                    l = m + 1;

                m = (int)Math.Floor((l + r) / 2d);
            }

            if ((l > r) && ((!(m > -1 && m < list.Count) || !e.EqualsWithPKV(list[m]))))
                return -1;
            return m;
        }
        public Boolean Contains(IndexValueListItem e)
        {
            int l = 0;
            int r = this.list.Count - 1;
            int m = (int)Math.Floor((l + r) / 2d);
            // Same search again, reporting only whether the entry is present.
            while ((l <= r) && (!e.EqualsWithPKV(this.list[m])))
            {
                if (e < this.list[m])
                    r = m - 1;
                else
                    l = m + 1;

                m = (int)Math.Floor((l + r) / 2d);
            }

            if ((l > r) && ((!(m > -1 && m < list.Count) || !e.EqualsWithPKV(list[m]))))
                return false;
            return true;
        }
    }
}
