/*
 * Holds the values of a row's primary-key columns, optionally together with the DataRow they came
 * from, and orders keys column by column. The < and > operators walk both arrays from the first
 * column: they decide on the first column that differs and move on only while the columns are
 * equal. CompareTo turns those two tests into -1, 0 or 1 for Sort.QuickSort. Equals compares the
 * arrays element by element. Only string, int, double, decimal, bool, long and short columns can
 * be ordered; any other type throws.
 */
using System;
using System.Data;
using CommonDataTable;

namespace CommonDataTable
{
  public class PrimaryKeyValue : IComparable
  {
    /// <summary>
    /// Row the key was read from. Only the second constructor sets it.
    /// </summary>
    public DataRow Row;
    /// <summary>
    /// Key columns in order. The constructor stores the array reference that the caller passes.
    /// </summary>
    private object[] myValue = null;
    /// <summary>
    /// Extra value carried with the key, which PrimaryKeyValueList.ToDataTable writes to its VALUE
    /// column. Nothing in this class sets it.
    /// </summary>
    public object UniqueValue = null;
    /// <summary>
    /// Starts at -1 and is not read or written anywhere in this class.
    /// </summary>
    public int PK_INDEX = -1;
    public PrimaryKeyValue(object[] values)
    {
      myValue = values;
    }
    /// <summary>
    /// Only the row reference that Row holds at the time of the call is stored.
    /// </summary>
    public PrimaryKeyValue(object[] values, ref DataRow Row)
    {
      myValue = values;
      this.Row = Row;
    }

    public object[] Value
    {
      get
      {
        return myValue;
      }
    }

    /// <summary>
    /// Returns true if both arrays are the same reference or both are null, and false if exactly
    /// one is null or the lengths differ. Otherwise every pair must match by object.Equals, so
    /// boxed int 1 and long 1 count as different.
    /// </summary>
    public bool Equals(PrimaryKeyValue pkv)
    {
      object[] values = pkv.Value;
      object[] _values = Value;
      if (values == _values)
        return true;
      if (values == null || _values == null)
        return false;
      if (values.Length != _values.Length)
        return false;
      for (int i = 0; i < values.Length; i++)
      {
        if (!values[i].Equals(_values[i]))
          return false;
      }
      return true;
    }

    /// <summary>
    /// The argument must be a PrimaryKeyValue, or the cast throws. Keys that are neither &lt; nor
    /// &gt; each other give 0.
    /// </summary>
    public int CompareTo(object Value)
    {
      PrimaryKeyValue pkv = (PrimaryKeyValue)Value;
      if (this < pkv)
        return -1;
      else if (this > pkv)
        return 1;
      else
        return 0;
    }

    /// <summary>
    /// Lexicographic order. For {1,"B"} &lt; {1,"C"}, column 0 ties at 1 and moves on; column 1
    /// compares "B" with "C" and returns true. Each column of right is cast to the type of the left
    /// column at the same index. When every column is equal, the last column returns false.
    /// </summary>
    public static bool operator <(PrimaryKeyValue left, PrimaryKeyValue right)
    {
      for (int i = 0; i < left.Value.Length; i++)
      {
        if (left.Value[i] is string)
        {
          if (string.Compare((string)left.Value[i], (string)right.Value[i]) < 0)
            return true;
          if (string.Compare((string)left.Value[i], (string)right.Value[i]) > 0)
            return false;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is int)
        {
          if ((int)left.Value[i] < (int)right.Value[i])
            return true;
          if ((int)left.Value[i] > (int)right.Value[i])
            return false;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is double)
        {
          if ((double)left.Value[i] < (double)right.Value[i])
            return true;
          if ((double)left.Value[i] > (double)right.Value[i])
            return false;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is decimal)
        {
          if ((decimal)left.Value[i] < (decimal)right.Value[i])
            return true;
          if ((decimal)left.Value[i] > (decimal)right.Value[i])
            return false;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is bool)
        {
          // For bool columns, true counts as less than false, and > below mirrors this.
          if ((bool)left.Value[i] == true && (bool)right.Value[i] == false)
            return true;
          if ((bool)left.Value[i] == false && (bool)right.Value[i] == true)
            return false;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is long)
        {
          if ((long)left.Value[i] < (long)right.Value[i])
            return true;
          if ((long)left.Value[i] > (long)right.Value[i])
            return false;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is short)
        {
          if ((short)left.Value[i] < (short)right.Value[i])
            return true;
          if ((short)left.Value[i] > (short)right.Value[i])
            return false;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else
        {
          throw (new Exception(String.Format("Cannot proccess data type {0}", left.Value[i].GetType().ToString())));
        }
      }
      // Reached when left has no columns, or when a column passes through every test without a
      // result, such as two strings that string.Compare ranks equal but Equals does not.
      return true;
    }
    /// <summary>
    /// Mirror of &lt;, deciding on the first column that differs. Equal keys give false.
    /// </summary>
    public static bool operator >(PrimaryKeyValue left, PrimaryKeyValue right)
    {
      for (int i = 0; i < left.Value.Length; i++)
      {
        if (left.Value[i] is string)
        {
          if (string.Compare((string)left.Value[i], (string)right.Value[i]) < 0)
            return false;
          if (string.Compare((string)left.Value[i], (string)right.Value[i]) > 0)
            return true;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is int)
        {
          if ((int)left.Value[i] < (int)right.Value[i])
            return false;
          if ((int)left.Value[i] > (int)right.Value[i])
            return true;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is double)
        {
          if ((double)left.Value[i] < (double)right.Value[i])
            return false;
          if ((double)left.Value[i] > (double)right.Value[i])
            return true;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is decimal)
        {
          // The decimal branch tests equality before order, and its outcome matches the other
          // branches.
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
          if ((decimal)left.Value[i] < (decimal)right.Value[i])
            return false;
          if ((decimal)left.Value[i] > (decimal)right.Value[i])
            return true;
        }
        else if (left.Value[i] is bool)
        {
          if ((bool)left.Value[i] == true && (bool)right.Value[i] == false)
            return false;
          if ((bool)left.Value[i] == false && (bool)right.Value[i] == true)
            return true;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is long)
        {
          if ((long)left.Value[i] < (long)right.Value[i])
            return false;
          if ((long)left.Value[i] > (long)right.Value[i])
            return true;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else if (left.Value[i] is short)
        {
          if ((short)left.Value[i] < (short)right.Value[i])
            return false;
          if ((short)left.Value[i] > (short)right.Value[i])
            return true;
          if (left.Value[i].Equals(right.Value[i]) && i < (left.Value.Length - 1))
            continue;
          if (left.Value[i].Equals(right.Value[i]))
            return false;
        }
        else
        {
          throw (new Exception(String.Format("Cannot proccess data type {0}", left.Value[i].GetType().ToString())));
        }
      }
      // Same fall-through end as in <, so an empty key also counts as greater.
      return true;
    }
  }
}
