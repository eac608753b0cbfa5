/*
 * Sorts an IComparable array in place between two inclusive indices, using recursive quicksort
 * around the middle element. Elements equal to the pivot are swapped as well, which keeps i and j
 * moving. Both indices must lie inside the array.
 */
using System;

namespace CommonDataTable
{
  public class Sort
  {
    public static void QuickSort(IComparable[] collection, int left, int right)
    {
      int i = left, j = right;
      IComparable x = collection[(left + right) / 2];

      while (i <= j)
      {
        while (collection[i].CompareTo(x) < 0)
          i++;
        while (collection[j].CompareTo(x) > 0)
          j--;

        if (i <= j)
        {
          IComparable temp = collection[i];
          collection[i] = collection[j];
          collection[j] = temp;

          i++;
          j--;
        }
      }

      if (left < j)
        QuickSort(collection, left, j);

      if (i < right)
        QuickSort(collection, i, right);
    }
  }
}
