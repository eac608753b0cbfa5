using System;
using System.Collections.Generic;


namespace Monitoring.Framework.Controls
{
    /// <summary>
    /// Sada sloupců v gridu pomocí MdbDataViev
    /// </summary>
    class MdbDataViewColumns
    {
        /// <summary>
        /// Grid s daty přez databázi
        /// </summary>
        MdbDataView MainMdbDataView = null;

        /// <summary>
        /// Seznam sloupců v gridu
        /// </summary>
        List<MdbViewColumn> Columns = new List<MdbViewColumn>();

        /// <summary>
        /// Vytvoření
        /// </summary>
        /// <param name="View1">Grid s daty MdbDataView</param>
        public MdbDataViewColumns(MdbDataView View1)
        {
            // Subscribes to the grid's Resize; the handler is currently empty, so resizing has no
            // effect on the columns yet.
            MainMdbDataView = View1;
            MainMdbDataView.Resize += new EventHandler(MainMdbDataView_Resize);
        }

        /// <summary>
        /// Událost změna velikosti hlavního gridu
        /// </summary>
        public void MainMdbDataView_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Přidá sloupce
        /// </summary>
        /// <param name="Column">Název sloupce z db</param>
        /// <param name="WidthType">Typ šířky</param>
        /// <param name="WidthValue">Šířka</param>
        public void AddColumn(string Column, WidthTypeEnum WidthType, int WidthValue)
        {
            // Null and empty names are ignored. A string is never equal to DBNull, so that test
            // never rejects anything.
            if (Column != null && !Column.Equals(System.DBNull.Value) && Column.Length > 0)
            {
                // Contains always returns false, so this branch always runs; the new column is
                // built but never added to Columns.
                if (!Contains(Column))
                {
                    MdbViewColumn newviewcolumn = new MdbViewColumn();
                    newviewcolumn.Name = Column;
                    // Only one width field is set, depending on the width type; the other stays 0.
                    if (WidthType == WidthTypeEnum.Pixels)
                    {
                        newviewcolumn.OriginalWidth = WidthValue;
                    }
                    else if (WidthType == WidthTypeEnum.Percent)
                    {
                        newviewcolumn.OriginalPercentWidth = WidthValue;
                    }
                }
            }
        }

        /// <summary>
        /// Zjistění, jestli je sloupec v gridu
        /// </summary>
        public bool Contains(string ColumnName)
        {
            return false; 
        }

        /// <summary>
        /// Vráti index sloupce
        /// </summary>
        /// <param name="ColumnName"></param>
        /// <returns></returns>
        private int GetColumnIndex(string ColumnName)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                // The name match ignores case, so "Nazev" and "NAZEV" find the same column.
                if (Columns[i].Name.Equals(ColumnName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return i;
                }
            }
            
            // Returns -1 when no column matches, so callers must check Contains first.
            return -1;
        }

        public MdbViewColumn this[string ColumnName]
        {
            get
            {
                // Contains always returns false, so the getter always returns null and the setter
                // never stores anything.
                if (Contains(ColumnName))
                {
                    return Columns[GetColumnIndex(ColumnName)];
                }
                return null; 
            }
            set
            {
                if (Contains(ColumnName))
                {
                    Columns[GetColumnIndex(ColumnName)] = value;
                }
            }
        }

        /// <summary>
        /// Typ šířky
        /// </summary>
        public enum WidthTypeEnum
        {
            Percent = 0,
            Pixels = 1
        }
    }

    /// <summary>
    /// Sloupce MdbDataView
    /// </summary>
    public class MdbViewColumn
    {
        /// <summary>
        /// Pojmenování sloupce
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Text hlavičky sloupce
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// Šířka sloupce nastavena designerem
        /// </summary>
        public int OriginalWidth { get; set; }

        /// <summary>
        /// Šířka sloupce nastavená uživatelem
        /// </summary>
        public int ActualWidth { get; set; }

        /// <summary>
        /// Šířka sloupce nastavena designerem
        /// </summary>
        public int OriginalPercentWidth { get; set; }

        /// <summary>
        /// Šířka sloupce nastavená uživatelem
        /// </summary>
        public int ActualPercentWidth { get; set; }


        /// <summary>
        /// Sloupec je modifikován uživatelem
        /// </summary>
        public bool UserChanged { get; set; }
    }
}
