/// <summary>
/// Změnit mechanizmu řazení sloupce
/// </summary>
public class MdbSpecialColumnSort
{
    /// <summary>
    /// Jméno sloupce v tabulce, který se bude řadit
    /// </summary>
    public string COLUMN_NAME = "";

    /// <summary>
    /// Výraz pro seřazení sloupce
    /// </summary>
    public string SORT_EXPRESSION = "";

    /// <summary>
    /// Constructor - vytvoří nový mechanizmu řazení sloupce
    /// </summary>
    /// <param name="ColumnName">Jméno sloupce v tabulce, který se bude řadit</param>
    /// <param name="SortExpression">Výraz pro seřazení sloupce</param>
    public MdbSpecialColumnSort(string ColumnName, string SortExpression)
    {
        this.COLUMN_NAME = ColumnName;
        this.SORT_EXPRESSION = SortExpression;
    }
} // class MdbSpecialColumnSort
