/*
 * Parses one condition such as NAME = 'Bob' or AGE IS NULL into the strings COLUMN, OPERATOR and
 * VALUE. <> is stored as !=, and the quotes around the value are stripped.
 */
using System;

namespace CommonDataTable
{
  public class WhereItem
  {
    public string COLUMN;
    public string VALUE;
    public string OPERATOR;
    public WhereItem()
    {
    }
    public void CreateItem(string item)
    {
      item = item.Trim();
      // The regex split is case-sensitive, while the EndsWith tests below ignore case. For the two
      // null tests, VALUE keeps whatever it held before.
      string[] parts = System.Text.RegularExpressions.Regex.Split(item, @"=|\<\>|\!=|IS NULL|IS NOT NULL");
      if (item.EndsWith("IS NULL", StringComparison.InvariantCultureIgnoreCase))
      {
        COLUMN = item.Substring(0, item.Length - "IS NULL".Length).Trim();
        OPERATOR = "IS NULL";
      }
      else if (item.EndsWith("IS NOT NULL", StringComparison.InvariantCultureIgnoreCase))
      {
        COLUMN = item.Substring(0, item.Length - "IS NOT NULL".Length).Trim();
        OPERATOR = "IS NOT NULL";
      }
      else
      {
        // The operator is the text between the column part and the value part. For A <> 'x', the
        // parts are "A " and " 'x'", so the middle two characters are <>, which is then stored as
        // !=.
        string operand = item.Substring(parts[0].Length, item.Length - parts[0].Length - parts[1].Length).Trim();
        if (operand.Equals("<>"))
          operand = "!=";
        COLUMN = parts[0].Trim();
        VALUE = parts[1].Trim();
        OPERATOR = operand;
        // One leading and one trailing quote of either kind are removed, each tested
        // independently, so 'x" also becomes x.
        if (VALUE.StartsWith("'") || VALUE.StartsWith("\""))
          VALUE = VALUE.Substring(1);
        if (VALUE.EndsWith("'") || VALUE.EndsWith("\""))
          VALUE = VALUE.Substring(0, VALUE.Length - 1);
        // A quote inside the value is written doubled, as in DataTable.Select.
        VALUE = VALUE.Replace("''", "'");
      }
    }
  }
}
