/*
 * Caches the single row of the Settings table in memory as parallel name and value lists, keyed by
 * column name. ReloadSettings rebuilds both lists from SELECT *, taking values from the first row,
 * or empty strings when the table has no rows. GetValue returns the cached value, or null for an
 * unknown name. SetValue updates the cache, writes the value with an UPDATE, then rereads that
 * column through ReloadValue. Until ReloadSettings succeeds the lists are empty, so reads return
 * null and writes do nothing.
 */
using Common;
using System.Collections.Generic;
using System.Data;

namespace Monitoring
{
    public static class Settings
    {
        public enum NamesEnum { syleLinServer };

        /// <summary>
        /// Entry i of HiddenNames and entry i of HiddenValues describe the same column;
        /// ReloadSettings clears and refills the two together.
        /// </summary>
        static List<string> HiddenNames = new List<string>();
        static List<string> HiddenValues = new List<string>();

        public static void ReloadSettings()
        {
            DatabaseResult INFO = MdbClient.Execute("SELECT * FROM Settings", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            // On a failed query the previous cache is kept unchanged.
            if (INFO.State == DatabaseResult.StateEnum.OK)
            {
                HiddenNames.Clear();
                HiddenValues.Clear();
                foreach (DataColumn COLUMN in ((DataTable)INFO.Result).Columns)
                    HiddenNames.Add(COLUMN.ColumnName);

                if (((DataTable)INFO.Result).Rows.Count > 0)
                {
                    DataRow ROW = ((DataTable)INFO.Result).Rows[0];
                    foreach (string NAME in HiddenNames)
                    {
                        HiddenValues.Add(ROW[NAME].ToString());
                    }
                }
                else
                {
                    foreach (string NAME in HiddenNames)
                    {
                        HiddenValues.Add("");
                    }
                }
            }
        }

        static void ReloadValue(string Name)
        {
            DatabaseResult INFO = MdbClient.ExecuteScalar("SELECT TOP 1 " + Name + " FROM Settings", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            // Called only after SetValue has found the name, so IndexOf is never -1 here; a null
            // Result is cached as an empty string.
            if (INFO.Result == null)
                HiddenValues[HiddenNames.IndexOf(Name)] = "";
            else
                HiddenValues[HiddenNames.IndexOf(Name)] = INFO.Result.ToString();
        }

        public static string GetValue(string Name)
        {
            int Index = HiddenNames.IndexOf(Name);
            if (Index >= 0)
                return HiddenValues[Index];
            else
                return null;
        }

        public static string GetValue(NamesEnum Name)
        {
            // The enum member's name must match a column name exactly, because List.IndexOf
            // compares case-sensitively.
            int Index = HiddenNames.IndexOf(Name.ToString());
            if (Index >= 0)
                return HiddenValues[Index];
            else
                return null;
        }


        public static void SetValue(string Name, string Value)
        {
            int Index = HiddenNames.IndexOf(Name);
            if (Index >= 0)
            {
                HiddenValues[Index] = Value;
                // The UPDATE has no WHERE clause, so it changes every row. A null Value is written
                // as an empty string, and ReloadValue then replaces the cached null with the
                // stored value.
                MdbClient.ExecuteNonQuery("UPDATE Settings SET " + Name + " = '" + (Value ?? "").Replace("'", "''") + "'", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                ReloadValue(Name);
            }
        }

        public static void SetValue(NamesEnum Name, string Value)
        {
            int Index = HiddenNames.IndexOf(Name.ToString());
            if (Index >= 0)
            {
                HiddenValues[Index] = Value;
                MdbClient.ExecuteNonQuery("UPDATE Settings SET " + Name.ToString() + " = '" + (Value ?? "").Replace("'", "''") + "'", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                ReloadValue(Name.ToString());
            }
        }
    }
}
