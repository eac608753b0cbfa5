/*
 * Keeps PrimaryKeyValue objects in a List kept in ascending order by PrimaryKeyValue's < operator,
 * so that lookups can use binary search. Items can be appended unsorted with Add(pkv, true) and
 * ordered later with SortItems, or placed directly in position with Add(pkv, false). IndexOf,
 * Contains, Remove and RemoveDuplicates all depend on the list already being sorted. ToDataTable
 * copies the list into a DataTable of strings.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CommonDataTable
{
  public class PrimaryKeyValueList
  {
    private List<PrimaryKeyValue> SortedValues = null;
    /// <summary>
    /// Returns the backing list itself. A list assigned here must already be sorted before the
    /// search methods are used.
    /// </summary>
    public List<PrimaryKeyValue> Items
    {
      get
      {
        return SortedValues;
      }
      set
      {
        SortedValues = value;
      }
    }
    /// <summary>
    /// Builds a VALUE column from UniqueValue, then PKV_0, PKV_1 and so on, one column per element
    /// of the first key, so every key is assumed to have that length. An empty list throws at
    /// SortedValues[0]. Each key element is stored through its ToString result.
    /// </summary>
    public DataTable ToDataTable()
    {
      DataTable dt = new DataTable();
      DataColumn dc = new DataColumn("VALUE", typeof(string));
      dt.Columns.Add(dc);
      for (int i = 0; i < SortedValues[0].Value.Length; i++)
      {
        dc = new DataColumn(String.Format("PKV_{0}", i), typeof(string));
        dt.Columns.Add(dc);
      }

      for (int i = 0; i < SortedValues.Count; i++)
      {
        DataRow dr = dt.NewRow();
        dr[0] = SortedValues[i].UniqueValue;
        for (int j = 0; j < SortedValues[i].Value.Length; j++)
        {
          dr[j + 1] = SortedValues[i].Value[j].ToString();
        }
        dt.Rows.Add(dr);
      }
      return dt;
    }
    public PrimaryKeyValueList()
    {
      SortedValues = new List<PrimaryKeyValue>();
    }

    /// <summary>
    /// Sorts an IComparable array copy of the list with QuickSort over indices 0 to Count-1, then
    /// rebuilds the list from that array. An empty list returns early because QuickSort reads the
    /// array before it checks the bounds.
    /// </summary>
    public void SortItems()
    {
      if (Items.Count.Equals(0))
        return;
      if (Items.Count.Equals(0))
        return;
      PrimaryKeyValue[] SortItems = SortedValues.ToArray();
      IComparable[] coll = SortItems;
      Sort.QuickSort(coll, 0, Items.Count - 1);
      SortedValues = new List<PrimaryKeyValue>(SortItems);

    }
    /// <summary>
    /// Walks from the end so that RemoveAt does not shift items that are still to be checked. Only
    /// the first item of each run of equal neighbours is kept: [A,A,B] loses the item at index 1
    /// and becomes [A,B].
    /// </summary>
    public void RemoveDuplicates()
    {
      for (int i = Items.Count - 1; i > -1; i--)
      {
        if ((i > 0) && Items[i].Equals(Items[i - 1]))
        {
          Items.RemoveAt(i);
          continue;
        }
      }


    }
    /// <summary>
    /// Binary search for the insert point. Inserting 4 into [1,3,5]: mid 1 (3) moves start to 2,
    /// mid 2 (5) moves end to 1, and the loop stops with mid 1. Since 3 &lt; 4, 4 goes in at index
    /// 2. Math.Floor turns (0 + -1)/2 into -1 rather than 0, which marks the front.
    /// </summary>
    public void Add(PrimaryKeyValue pkv, bool AddToEnd)
    {
      if (AddToEnd)
      {
        SortedValues.Add(pkv);
      }
      else
      {
        int startpos = 0;
        int endpos = SortedValues.Count - 1;
        int midpos = (int)Math.Floor((double)(startpos + endpos) / 2.0);
        while (startpos <= endpos)
        {
          if (pkv < SortedValues[midpos])
          {
            endpos = midpos - 1;
          }
          else
          {
            startpos = midpos + 1;
          }
          midpos = (int)Math.Floor((double)(startpos + endpos) / 2.0);
        }
        // A midpos of -1 means pkv is less than every item or the list is empty.
        if (midpos.Equals(-1))
          SortedValues.Insert(0, pkv);
        else if (SortedValues.Count > 0 && SortedValues[midpos] < pkv)
          SortedValues.Insert(midpos + 1, pkv);
        else
          SortedValues.Insert(midpos, pkv);
      }
    }
    /// <summary>
    /// Inserts the items one at a time in sorted position, so the list stays ordered whatever order
    /// the input arrives in.
    /// </summary>
    public void AddRange(List<PrimaryKeyValue> list)
    {
      foreach (PrimaryKeyValue pkv in list)
        Add(pkv, false);
    }

    /// <summary>
    /// Stops at the first probe that Equals pkv, so when there are duplicates the index can be that
    /// of any one of them. Returns -1 once the search range is empty.
    /// </summary>
    public int IndexOf(PrimaryKeyValue pkv)
    {
      int startpos = 0;
      int endpos = SortedValues.Count - 1;
      int midpos = (int)Math.Floor((double)(startpos + endpos) / 2.0);
      while (startpos <= endpos && !pkv.Equals(SortedValues[midpos]))
      {
        if (pkv < SortedValues[midpos])
        {
          endpos = midpos - 1;
        }
        else
        {
          startpos = midpos + 1;
        }
        midpos = (int)Math.Floor((double)(startpos + endpos) / 2.0);
      }
      if (startpos > endpos)
        return -1;
      return midpos;
    }
    /// <summary>
    /// Runs the same search as IndexOf but reports only whether a match was found.
    /// </summary>
    public bool Contains(PrimaryKeyValue pkv)
    {
      int startpos = 0;
      int endpos = SortedValues.Count - 1;
      int midpos = (int)Math.Floor((double)(startpos + endpos) / 2.0);
      while (startpos <= endpos && !pkv.Equals(SortedValues[midpos]))
      {
        if (pkv < SortedValues[midpos])
        {
          endpos = midpos - 1;
        }
        else
        {
          startpos = midpos + 1;
        }
        midpos = (int)Math.Floor((double)(startpos + endpos) / 2.0);
      }
      if (startpos > endpos)
        return false;
      return true;
    }
    /// <summary>
    /// Removes one matching key if one is found. Other keys equal to it stay in the list.
    /// </summary>
    public void Remove(PrimaryKeyValue pkv)
    {
      int startpos = 0;
      int endpos = SortedValues.Count - 1;
      int midpos = (int)Math.Floor((double)(startpos + endpos) / 2.0);
      while (startpos <= endpos && !pkv.Equals(SortedValues[midpos]))
      {
        if (pkv < SortedValues[midpos])
        {
          endpos = midpos - 1;
        }
        else
        {
          startpos = midpos + 1;
        }
        midpos = (int)Math.Floor((double)(startpos + endpos) / 2.0);
      }
      if (startpos > endpos)
        return;
      SortedValues.RemoveAt(midpos);
    }
    public void Clear()
    {
      Items.Clear();
    }
  }
}
