/*
 * Keeps CacheListItem entries, each pairing a Condition string with a value, in a list sorted by
 * String.Compare on Condition. Add and IndexOf both rely on that order for binary search, and Add
 * keeps every Condition unique.
 */
using System;
using System.Collections.Generic;

namespace CommonDataTable
{
    public class CacheList
    {
        /// <summary>
        /// Must stay sorted by Condition; inserting into it directly bypasses Add and breaks both
        /// binary searches.
        /// </summary>
        public List<CacheListItem> items = new List<CacheListItem>();

        public void Add(string CONDITION, Object VALUE)
        {
            // A Condition already present is ignored, so the first value stored for it is kept.
            if (!this.IndexOf(CONDITION).Equals(-1))
                return;
            int l = 0;
            int r = items.Count - 1;
            // Finds the insertion point. Example: with items b, d, adding c starts with l=0, r=1,
            // m=0; c > b gives l=1, m=1; c < d gives r=0, m=0; the loop ends, items[0]=b is not
            // greater than c, so c goes in at position 1.
            int m = (int)Math.Floor((l + r) / 2d);

            while (l <= r)
            {
                if (String.Compare(CONDITION, items[m].Condition) < 0)
                    r = m - 1;
                else
                    l = m + 1;
                m = (int)Math.Floor((l + r) / 2d);
            }

            // m is -1 only for an empty list or a Condition sorting before the first item, since
            // floor((0 + -1) / 2) is -1.
            if (m.Equals(-1))
                items.Insert(0, new CacheListItem(CONDITION, VALUE));
            else
            {
                if ((items.Count > 0) && (String.Compare(items[m].Condition, CONDITION) > 0))
                    items.Insert(m, new CacheListItem(CONDITION, VALUE));
                else
                    items.Insert(m + 1, new CacheListItem(CONDITION, VALUE));
            }
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// Returns the position of an exact Condition match or -1; it needs the list in Add's
        /// order.
        /// </summary>
        public int IndexOf(String CONDITION)
        {
            int l = 0;
            int r = items.Count - 1;
            int m = (int)Math.Floor((l + r) / 2d);

            while ((l <= r) && (!CONDITION.Equals(items[m].Condition)))
            {
                if (String.Compare(CONDITION, items[m].Condition) < 0)
                    r = m - 1;
                else
                    l = m + 1;
                m = (int)Math.Floor((l + r) / 2d);
            }

            if (l > r) return -1;
            return m;
        }
    }

    public class CacheListItem
    {
        public String Condition;
        public Object Value;

        public CacheListItem(String CONDITION, Object VALUE)
        {
            this.Condition = CONDITION;
            this.Value = VALUE;
        }

        /// <summary>
        /// Equal Conditions, by reference or by value, are neither less nor greater; otherwise
        /// String.Compare decides, as in the &gt; operator below.
        /// </summary>
        public static Boolean operator <(CacheListItem left, CacheListItem right)
        {
            if (Object.ReferenceEquals(left.Condition, right.Condition))
                return false;
            else if (String.Equals(left.Condition, right.Condition))
                return false;
            else if (String.Compare(left.Condition, right.Condition) < 0)
                return true;
            else
                return false;
        }

        public static Boolean operator >(CacheListItem left, CacheListItem right)
        {
            if (Object.ReferenceEquals(left.Condition, right.Condition))
                return false;
            else if (String.Equals(left.Condition, right.Condition))
                return false;
            else if (String.Compare(left.Condition, right.Condition) > 0)
                return true;
            else
                return false;
        }
    }
}
