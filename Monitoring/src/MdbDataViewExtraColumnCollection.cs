/*
 * A typed list of MdbDataViewExtraColumn items built on CollectionBase, plus a small serializable
 * pair that holds a column name and a sort string. Reads cast the stored object back to the item
 * type. Most writes go through List, so CollectionBase's On* hooks apply to them; Remove goes
 * through InnerList instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MdbDataViewExtraColumnCollection : CollectionBase
{
    public MdbDataViewExtraColumnCollection()
    {
    }

    public MdbDataViewExtraColumn this[int index]
    {
        get { return ((MdbDataViewExtraColumn)(List[index])); }
        set { List[index] = value; }
    }

    public int IndexOf(MdbDataViewExtraColumn item)
    {
        return List.IndexOf(item);
    }

    public int Add(MdbDataViewExtraColumn item)
    {
        return List.Add(item);
    }

    public void Remove(MdbDataViewExtraColumn item)
    {
        // InnerList skips the OnRemove hooks. An item that is not in the list leaves it unchanged,
        // because ArrayList.Remove ignores missing items.
        InnerList.Remove(item);
    }

    public void CopyTo(Array array, int index)
    {
        List.CopyTo(array, index);
    }

    public void AddRange(MdbDataViewExtraColumnCollection collection)
    {
        for (int i = 0; i < collection.Count; i++)
            List.Add(collection[i]);
    }

    public void AddRange(MdbDataViewExtraColumn[] collection)
    {
        // A null array is ignored rather than throwing. Items are appended in array order.
        if (collection == null) return;
        for (int i = 0; i < collection.Length; i++)
            List.Add(collection[i]);
    }

    public bool Contains(MdbDataViewExtraColumn item)
    {
        return List.Contains(item);
    }

    public void Insert(int index, MdbDataViewExtraColumn item)
    {
        List.Insert(index, item);
    }
}

[Serializable]
public class AlwaysSortColumn
{
    /// <summary>
    /// Both fields start as empty strings, but the constructor overwrites them with whatever it is
    /// given, null included.
    /// </summary>
    public string COLUMN_NAME = "";
    public string SORT = "";

    public AlwaysSortColumn(string COLUMN_NAME, string SORT)
    {
        this.COLUMN_NAME = COLUMN_NAME;
        this.SORT = SORT;
    }
}
