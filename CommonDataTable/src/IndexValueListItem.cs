/*
 * Pairs one column value with the primary key of the row it came from, so that a list of such
 * items can be ordered by value and then by key. CompareTo and the < and > operators branch on the
 * runtime type of the value (string, int, double, decimal, bool, long, short). They place DBNull
 * ahead of every other value and fall back to comparing the two PrimaryKeyValue objects when the
 * values are equal. Any other value type raises an exception. Because items compare through
 * IComparable, an array of them can be passed to Sort.QuickSort.
 */
using System;

namespace CommonDataTable
{
  public class IndexValueListItem : IComparable
  {
    /// <summary>
    /// Boxed column value, where DBNull stands for a database null. Comparisons cast both sides to
    /// the type of the left value, so the items being compared should all hold one value type.
    /// </summary>
    public object Value = null;
    /// <summary>
    /// Key of the source row, used to break ties between equal values.
    /// </summary>
    public PrimaryKeyValue PKV = null;

    public IndexValueListItem(object Value, PrimaryKeyValue pkv)
    {
      this.Value = Value;
      PKV = pkv;
    }

    /// <summary>
    /// Compares only the values and ignores the keys. Reference equality covers two nulls or the
    /// same box; otherwise the boxed value's Equals decides, so boxed int 5 equals int 5 but not
    /// long 5.
    /// </summary>
    public bool Equals(IndexValueListItem item)
    {
      if (item.Value == this.Value)
        return true;
      if (item.Value == null || this.Value == null)
        return false;
      if (item.Value.Equals(Value))
        return true;
      return false;
    }
    /// <summary>
    /// True only when both the value and the key match. The first test catches shared references,
    /// and the second compares contents through object.Equals and PrimaryKeyValue.Equals.
    /// </summary>
    public bool EqualsWithPKV(IndexValueListItem item)
    {
      if (item.Value == this.Value && (object)item.PKV == (object)this.PKV)
        return true;
      if (item.Value.Equals(Value) && PKV.Equals(item.PKV))
        return true;
      return false;
    }
    public int CompareTo(object obj)
    {
      IndexValueListItem right = (IndexValueListItem)obj;
      // When the values are equal, the key decides the order: (5, K1) sorts before (5, K2) when K1
      // < K2. The result is 0 only when neither key is less than or greater than the other.
      if (Equals(right))
      {
        if (PKV < right.PKV)
          return -1;
        else if (PKV > right.PKV)
          return 1;
        else
          return 0;
      }
      else if (Value is DBNull || right.Value is DBNull)
      {
        // DBNull sorts first: DBNull against 3 gives -1, 3 against DBNull gives 1, and two DBNulls
        // give 0.
        if (Value.Equals(DBNull.Value) && !right.Value.Equals(DBNull.Value))
          return -1;
        else if (!Value.Equals(DBNull.Value) && right.Value.Equals(DBNull.Value))
          return 1;
        else
          return 0;
      }
      else
      {
        // The values are known to differ here, so each branch returns only -1 or 1. right.Value is
        // cast to the left value's type, and a value of another type throws InvalidCastException.
        if (Value is string)
        {
          if (string.Compare((string)Value, (string)right.Value) < 0)
            return -1;
          else
            return 1;
        }
        else if (Value is int)
        {
          if ((int)Value < (int)right.Value)
            return -1;
          else
            return 1;
        }
        else if (Value is double)
        {
          if ((double)Value < (double)right.Value)
            return -1;
          else
            return 1;
        }
        else if (Value is decimal)
        {
          if ((decimal)Value < (decimal)right.Value)
            return -1;
          else
            return 1;
        }
        else if (Value is bool)
        {
          // For bool, false sorts before true.
          if ((bool)Value == false && (bool)right.Value == true)
            return -1;
          else
            return 1;
        }
        else if (Value is long)
        {
          if ((long)Value < (long)right.Value)
            return -1;
          else
            return 1;
        }
        else if (Value is short)
        {
          if ((short)Value < (short)right.Value)
            return -1;
          else
            return 1;
        }
        // Reached only for a value type that none of the branches above handles.
        throw (new Exception(String.Format("Cannot proccess data type {0}", Value.GetType().ToString())));
      }

    }
    /// <summary>
    /// Gives the same order as CompareTo and returns true wherever CompareTo would give -1. Equal
    /// values are settled by the first test through the key, so they never reach the type branches
    /// below.
    /// </summary>
    public static bool operator <(IndexValueListItem left, IndexValueListItem right)
    {
      if (left.Value.Equals(right.Value))
      {
        if (left.PKV < right.PKV)
          return true;
        return false;
      }
      else if (left.Value is DBNull || right.Value is DBNull)
      {
        if (left.Value.Equals(DBNull.Value) && !right.Value.Equals(DBNull.Value))
          return true;
        else if (!left.Value.Equals(DBNull.Value) && right.Value.Equals(DBNull.Value))
          return false;
        else
          return false;
      }
      else
      {

        if (left.Value is string)
        {
          if (string.Compare((string)left.Value, (string)right.Value) < 0)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV < right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is int)
        {
          if ((int)left.Value < (int)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV < right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is double)
        {
          if ((double)left.Value < (double)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV < right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is decimal)
        {
          if ((decimal)left.Value < (decimal)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV < right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is bool)
        {
          // False is less than true, and true against false gives false.
          if ((bool)left.Value == false && (bool)right.Value == true)
            return true;
          else if ((bool)left.Value == true && (bool)right.Value == false)
            return false;
          else if (left.Value.Equals(right.Value) && left.PKV < right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is long)
        {
          if ((long)left.Value < (long)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV < right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is short)
        {
          if ((short)left.Value < (short)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV < right.PKV)
            return true;
          else
            return false;
        }
        throw (new Exception(String.Format("Cannot proccess data type {0}", left.Value.GetType().ToString())));
      }
    }

    /// <summary>
    /// Mirror of &lt;. DBNull is never greater than a non-null value, and equal values defer to
    /// PrimaryKeyValue's &gt; operator.
    /// </summary>
    public static bool operator >(IndexValueListItem left, IndexValueListItem right)
    {
      if (left.Value.Equals(right.Value))
      {
        if (left.PKV > right.PKV)
          return true;
        return false;
      }
      else if (left.Value is DBNull || right.Value is DBNull)
      {
        if (left.Value.Equals(DBNull.Value) && !right.Value.Equals(DBNull.Value))
          return false;
        else if (!left.Value.Equals(DBNull.Value) && right.Value.Equals(DBNull.Value))
          return true;
        else
          return false;
      }
      else
      {

        if (left.Value is string)
        {
          if (string.Compare((string)left.Value, (string)right.Value) > 0)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV > right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is int)
        {
          if ((int)left.Value > (int)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV > right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is double)
        {
          if ((double)left.Value > (double)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV > right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is decimal)
        {
          if ((decimal)left.Value > (decimal)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV > right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is bool)
        {
          // True is greater than false.
          if ((bool)left.Value == true && (bool)right.Value == false)
            return true;
          else if ((bool)left.Value == false && (bool)right.Value == true)
            return false;
          else if (left.Value.Equals(right.Value) && left.PKV > right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is long)
        {
          if ((long)left.Value > (long)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV > right.PKV)
            return true;
          else
            return false;
        }
        else if (left.Value is short)
        {
          if ((short)left.Value > (short)right.Value)
            return true;
          else if (left.Value.Equals(right.Value) && left.PKV > right.PKV)
            return true;
          else
            return false;
        }
        throw (new Exception(String.Format("Cannot proccess data type {0}", left.Value.GetType().ToString())));
      }
    }
  }
}
