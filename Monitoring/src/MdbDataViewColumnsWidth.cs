using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Stores column widths as percentages of the grid width, so the columns can be rescaled to pixels
/// whenever the grid is resized.
/// </summary>
class MdbDataViewColumnsWidth
{

    /// <summary>
    /// Nabídka sloupců pro ColumnsVisibility
    /// </summary>
    public class Column
    {
        public string Name { get; set; }

        public string HeaderTextValue = string.Empty; // Jméno sloupce z tabulky v databázi
        public string HeaderTextChangedValue = string.Empty; // Jméno sloupce po převodu na cizí jazyk

        private float WidthPercentValue = 0;
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="Name">Jméno sloupce</param>
        public Column(string Name)
        {
            this.Name = Name;
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="Name">Jméno sloupce</param>
        /// <param name="PercentWidth">% pro šířku sloupce v tabulce</param>
        public Column(string Name, int PercentWidth)
        {
            this.Name = Name;
            this.WidthPercent = PercentWidth;
        }

        /// <summary>
        /// Pole pro texthead tabulky (pole v tabulce)
        /// </summary>
        public string HeaderText
        {
            get { return HeaderTextValue; }
            set
            {
                // Setting the database header text also resets the translated text, so
                // HeaderTextChanged must be assigned after HeaderText.
                HeaderTextChangedValue = value;
                HeaderTextValue = value;
            }
        }
        /// <summary>
        /// Pole pro texthead tabulky (po změně na cizí jazyk)
        /// </summary>
        public string HeaderTextChanged
        {
            get { return HeaderTextChangedValue; }
            set
            {
                HeaderTextChangedValue = value;
            }
        }
        /// <summary>
        /// % pro šířku sloupce
        /// </summary>
        public float WidthPercent
        {
            get { return WidthPercentValue; }
            set { WidthPercentValue = value; }
        }


    }


    MdbDataView MdbDataViewValue = null;

    private bool IsActiveValue = false;
    bool Activating = false;
    bool AddingColumn = false;

    List<Column> Columns = new List<Column>();

    public MdbDataViewColumnsWidth(MdbDataView view)
    {

        MdbDataViewValue = view;

        MdbDataViewValue.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(MdbDataViewValue_ColumnWidthChanged);

        MdbDataViewValue.Resize += new EventHandler(MdbDataViewValue_Resize);

        MdbDataViewValue.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

    }

    /// <summary>
    /// Je aktivní nastavení šířky sloupců
    /// </summary>
    public bool IsActive
    {
        get { return IsActiveValue; }
    }

    /// <summary>
    /// Aktivace
    /// </summary>
    public void Activate()
    {
        IsActiveValue = true;

        lock (Columns)
        {
            // Setting a column's Width below raises ColumnWidthChanged. This flag stops that
            // handler from overwriting the stored percentages while they are being applied.
            Activating = true; // indikátor, aby se nereagovalo na událost změny šířky sloupce

            // tato metoda se volá v okamžiku, kdy již je naplněn MdbDataView.Columns
            // nutno doplnit aktuální jména sloupců, pokud nejsou aktuální

            foreach (DataGridViewColumn documentColumn in MdbDataViewValue.Columns)
            {
                // Hidden columns get no stored width, so Resize leaves them alone.
                if (documentColumn.Visible) // pouze widvitelné sloupce
                {
                    int i = GetIndex(documentColumn.Name);
                    if (i < 0) // toto jméno zatím nemáme v tabulce
                    {
                        Column NewColumn = new Column(documentColumn.Name);

                        // This is integer division, so the result is truncated: a 157 px column in
                        // an 800 px grid gives 157*100/800 = 19, not 19.6. The grid width must be
                        // non-zero here.
                        NewColumn.WidthPercent = (documentColumn.Width * 100) / MdbDataViewValue.Width; // převod na % pro uložení

                        AddColumn(NewColumn); // přidání nového sloupce do tabulky
                    }
                }
            }

            // nastavení šířky sloupců v MdbDataView v rámci té které tabulky
            foreach (Column co in Columns)
            {
                if (MdbDataViewValue.Columns.Contains(co.Name))
                {
                    // The percentage is a float, and Convert.ToInt32 rounds half to even. For
                    // example, 19.5% of 800 px gives exactly 156 px.
                    MdbDataViewValue.Columns[co.Name].Width = Convert.ToInt32((co.WidthPercent / 100) * MdbDataViewValue.Size.Width); // převod procent na pixely
                }
            }

            Activating = false;
        }

    }

    /// <summary>
    /// Deaktivace
    /// </summary>
    public void Deactivate()
    {
        IsActiveValue = false;
    }


    /// <summary>
    /// Událost při změně šířky sloupce
    /// </summary>
    public void MdbDataViewValue_ColumnWidthChanged(Object sender, DataGridViewColumnEventArgs e)
    {
        // Widths changed while inactive, or while percentages are being applied, are not recorded.
        if (!Activating && IsActive)
        {
            // The lock is re-entrant on the same thread, so the nested locks in GetIndex and
            // AddColumn do not block.
            lock (Columns)
            {
                int i = GetIndex(e.Column.Name);

                // A column first seen here is created with 0%. Its width is then filled in just
                // below.
                if (i < 0) // toto jméno zatím nemáme v tabulce
                {
                    Column NewColumn = new Column(e.Column.Name);

                    // přidání nového sloupce
                    i = AddColumn(NewColumn);
                }

                Column columnValue;

                columnValue = Columns[i];

                // This is integer division again, so the stored value is a whole number. For
                // example, 250 px in a 1000 px grid gives 25.
                columnValue.WidthPercent = (e.Column.Width * 100) / MdbDataViewValue.Size.Width; // převod na % pro uložení

            }

        }

    }

    /// <summary>
    /// Událost při změně velikosti tabulky
    /// </summary>
    public void MdbDataViewValue_Resize(Object sender, EventArgs e)
    {
        if (!Activating && IsActive)
        {
            lock (Columns)
            {
                // nastavení šířky sloupců v MdbDataView v rámci té které tabulky
                Activating = true; // indikátor, aby se nereagovalo na událost změny šířky sloupce

                // Only columns with a stored percentage are rescaled. Other columns keep their
                // pixel width.
                foreach (Column co in Columns)
                {
                    if (MdbDataViewValue.Columns.Contains(co.Name))
                    {
                        MdbDataViewValue.Columns[co.Name].Width = Convert.ToInt32((co.WidthPercent / 100) * MdbDataViewValue.Size.Width); // převod procent na pixely
                    }
                }

                Activating = false;
            }
        }
    }

    /// <summary>
    /// Nastavení šířky sloupce ve %
    /// </summary>
    /// <param name="ColumnName">jméno sloupce v datagridview</param>
    /// <param name="PercentWidth">šířka ve %</param>
    public void SetWidth(string ColumnName, float PercentWidth)
    {
        int index = GetIndex(ColumnName);

        if (index < 0) // toto jméno zatím nemáme v tabulce
        {
            Column NewColumn = new Column(ColumnName);

            // šířka ve % (pouze celé číslo)
            NewColumn.WidthPercent = PercentWidth;

            // přidání nového sloupce
            index = AddColumn(NewColumn);
        }
        else // toto lze použít pouze pokud budou dostupné informace o šířce v tabulce, jinak zareaguje událost a šířka se změní
        {
            Column Sloupec;
            Sloupec = Columns[index];

            // šířka ve % (pouze celé číslo, ovšem po vypočtení práce stejně s desetinnými místy)
            Sloupec.WidthPercent = PercentWidth;
        }

    }


    /// <summary>
    /// Vyhledání indexu pole podle jména sloupce
    /// </summary>
    /// <param name="Name">Jméno sloupce</param>
    /// <returns>index pole v tabulce</returns>
    private int GetIndex(string Name)
    {
        // The count starts at -1 so that the first item gets index 0.
        int IndexValue = -1;

        lock (Columns)
        {
            foreach (Column Item in Columns)
            {
                IndexValue++;

                // Names match without regard to case. If names duplicate, the first match wins.
                if (Item.Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return IndexValue;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Přidání nového pole
    /// </summary>
    /// <param name="MyColumn">Nové pole</param>
    /// <returns>index pole ve vektoru polí</returns>
    private int AddColumn(Column MyColumn)
    {
        lock (Columns)
            Columns.Add(MyColumn);

        // This assumes nothing else added a column between the Add and this read.
        return Columns.Count - 1;
    }

    /// <summary>
    /// Doplní šířku všech sloupců tak, aby zaplnily celou šířku - pokrytí děr v šířce, které mohou vzniknout po přidání nového sloupce Id.
    /// </summary>
    public void FullColumnsWidth()
    {
        float IntroWidth = 0;
        foreach (Column co in Columns)
            IntroWidth += co.WidthPercent;

        // Already full: the widths are left unchanged, including when the total is above 99.
        if (IntroWidth >= 99)
            return;

        // The gap is split evenly. For example, a total of 90 over 3 columns adds 3 to each. With
        // no columns, the loop below does nothing.
        float Add = (99 - IntroWidth) / Columns.Count;

        foreach (Column co in Columns)
            co.WidthPercent += Add;
    }

}
