/*
 * Builds the layout shared by the monitored-subject panels at fixed pixel positions. From top to
 * bottom it has the list and group selectors, a bar with the subject count and the ARES link, the
 * subject grid, a hint line, the maximum-count label and a row of buttons. Derived panels choose
 * the grid columns through AddSubjectColumns and AddColumn, and may add a bank-account grid
 * through AddAccountsGrid and the central-import option through AddCentralImport. Every grid is
 * created as a SubjectGrid. SubjectGrid makes the Delete key raise UserDeletingRow and
 * UserDeletedRow for each deleted row, and delays CellEndEdit on the new row until after the
 * current event has been handled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Společný základ panelů okna Monitorované subjekty (Globální adresář, IR, DPH, ZP): výběr seznamu
    /// a skupiny, řádek s počtem subjektů a odkazem na obchodní rejstřík, tabulka subjektů a tlačítka.
    /// </summary>
    public class MonitoredSubjectBase : UserControl
    {
        /// <summary>
        /// Holds the Seznam label, comboBox2 and linkLabel3 together inside panelTop.
        /// </summary>
        public Panel SEZNAMSTR;
        public ComboBox comboBox2;
        public LinkLabel linkLabel3;
        public ComboBox comboBox1;
        public LinkLabel linkLabel2;
        /// <summary>
        /// Created as a one-pixel-wide separator in the bar at x 175; MonitoredSubjectMIR widens it
        /// and places its filter controls inside.
        /// </summary>
        public Panel panel7;
        public Label label4;
        public LinkLabel linkLabel1;
        public DataGridView dataGridView1;
        public Panel panel3;
        /// <summary>
        /// Starts at a count of 0.
        /// </summary>
        public Label MAXIMALNI_POCET_IC;
        public Button ImportIdentifiers;
        public Button AddNewSubject;
        public Button ExportSubjects;
        public Button button2;
        public LinkLabel Central_GroupSettings;
        public CheckBox Central_ImportFrom;
        protected Panel panelTop;
        protected Panel panelBar;

        public MonitoredSubjectBase()
        {
            // All child positions below are absolute within this 884 by 622 area; only the two top
            // panels are docked.
            this.Size = new Size(884, 622);

            this.SEZNAMSTR = new Panel { Location = new Point(10, 8), Size = new Size(390, 28) };
            this.SEZNAMSTR.Controls.Add(new Label { Text = "Seznam:", Location = new Point(0, 5), Size = new Size(60, 18) });
            this.comboBox2 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(62, 2), Size = new Size(200, 24) };
            this.linkLabel3 = new LinkLabel { Text = "upravit seznamy", Location = new Point(270, 5), Size = new Size(115, 18) };
            this.SEZNAMSTR.Controls.Add(this.comboBox2);
            this.SEZNAMSTR.Controls.Add(this.linkLabel3);

            this.comboBox1 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(472, 10), Size = new Size(220, 24) };
            this.linkLabel2 = new LinkLabel { Text = "upravit skupiny", Location = new Point(700, 13), Size = new Size(115, 18) };
            // The top panel is 40 pixels high and holds the list selector on the left and the
            // group selector from x 405.
            this.panelTop = new Panel { Dock = DockStyle.Top, Height = 40 };
            this.panelTop.Controls.Add(this.SEZNAMSTR);
            this.panelTop.Controls.Add(new Label { Text = "Skupina:", Location = new Point(405, 13), Size = new Size(65, 18) });
            this.panelTop.Controls.Add(this.comboBox1);
            this.panelTop.Controls.Add(this.linkLabel2);

            this.label4 = new Label { Text = "Zobrazeno subjektů: 0", Location = new Point(10, 5), Size = new Size(160, 15) };
            this.panel7 = new Panel { Location = new Point(175, 0), Size = new Size(1, 26) };
            this.linkLabel1 = new LinkLabel { Text = "Doplnit název a adresu z obchodního rejstříku (ARES)", Location = new Point(185, 4), AutoSize = true };
            // The bar is docked below panelTop, so it spans y 40 to 68.
            this.panelBar = new Panel { Dock = DockStyle.Top, Height = 28 };
            this.panelBar.Controls.Add(this.label4);
            this.panelBar.Controls.Add(this.panel7);
            this.panelBar.Controls.Add(this.linkLabel1);

            // The grid starts at y 72, four pixels below the two docked panels (40 + 28 = 68), and
            // ends at 425.
            this.dataGridView1 = NewGrid(new Point(10, 72), new Size(864, 353));

            // The hint line starts at y 437, twelve pixels below the grid's bottom edge at 425.
            this.panel3 = new Panel { Location = new Point(15, 437), Size = new Size(700, 20) };
            this.panel3.Controls.Add(new Label { Text = "Řádky přidáte do posledního řádku tabulky, smažete klávesou Delete. Změny uložíte tlačítkem Uložit.", Dock = DockStyle.Fill, ForeColor = Color.DimGray });

            // CountResults puts panel3 at (15, 437) in unscaled pixels; the rows below keep clear of it
            // whether or not the form scales its controls to the font.
            this.MAXIMALNI_POCET_IC = new Label { Text = "Maximální počet identifikátorů: 0", Location = new Point(15, 465), Size = new Size(400, 18) };
            // Buttons are 150 wide at x 15, 175 and 335, leaving 10 pixels between them; Uložit at
            // 734 ends exactly at the control's width of 884.
            this.ImportIdentifiers = NewButton("Import ze souboru", 15);
            this.AddNewSubject = NewButton("Přidat subjekt", 175);
            this.ExportSubjects = NewButton("Export subjektů", 335);
            this.button2 = NewButton("Uložit", 734);

            // panelBar is added before panelTop, and docking lays out from the end of the Controls
            // collection, so panelTop is docked first at the very top and panelBar below it.
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panelBar);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.MAXIMALNI_POCET_IC);
            this.Controls.Add(this.ImportIdentifiers);
            this.Controls.Add(this.AddNewSubject);
            this.Controls.Add(this.ExportSubjects);
            this.Controls.Add(this.button2);
        }

        /// <summary>
        /// Volba automatického přebírání subjektů z Globálního adresáře (jen panely modulů).
        /// </summary>
        protected void AddCentralImport()
        {
            // At y 575, just below the buttons, which end at 535 + 32 = 567.
            this.Central_ImportFrom = new CheckBox { Text = "Automaticky přebírat subjekty z Globálního adresáře", Location = new Point(15, 575), Size = new Size(420, 22) };
            this.Central_GroupSettings = new LinkLabel { Text = "skupiny Globálního adresáře k převzetí", Location = new Point(440, 578), Size = new Size(300, 18) };
            this.Controls.Add(this.Central_ImportFrom);
            this.Controls.Add(this.Central_GroupSettings);
        }

        protected static DataGridView NewGrid(Point location, Size size)
        {
            // Creating a SubjectGrid instead of a plain DataGridView gives every grid the
            // Delete-key and new-row handling.
            DataGridView grid = new SubjectGrid();
            grid.Location = location;
            grid.Size = size;
            // Anchored top, left and right, so the grid widens with the panel while its height
            // stays fixed.
            grid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            grid.BackgroundColor = Color.White;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.RowHeadersWidth = 24;
            return grid;
        }

        /// <summary>
        /// Přidá sloupec; skryté sloupce nesou klíče a stav řádku.
        /// </summary>
        protected static void AddColumn(DataGridView grid, string name, string header, bool visible = true, bool readOnly = false)
        {
            // Columns.Add returns the new column's index. Hidden columns keep the default width,
            // and only visible ones are set to 140.
            int i = grid.Columns.Add(name, header);
            grid.Columns[i].Visible = visible;
            grid.Columns[i].ReadOnly = readOnly;
            if (visible) grid.Columns[i].Width = 140;
        }

        /// <summary>
        /// Sloupce tabulky subjektů v pořadí, v jakém je plní MonitoredSubjects.UpdateTableOfSubjects.
        /// </summary>
        protected void AddSubjectColumns(bool withDIC)
        {
            // Order matters. With withDIC false, NAZEV is column 2 instead of 3, and every later
            // column shifts down by one.
            AddColumn(dataGridView1, "ID", "ID", false);
            AddColumn(dataGridView1, "IC", "IČ");
            if (withDIC) AddColumn(dataGridView1, "DIC", "DIČ");
            AddColumn(dataGridView1, "NAZEV", "Název");
            AddColumn(dataGridView1, "ADRESA", "Adresa");
            AddColumn(dataGridView1, "USERSYS", "Systém uživatele");
            AddColumn(dataGridView1, "POZNAMKA", "Poznámka");
            AddColumn(dataGridView1, "STATE", "STATE", false);
            AddColumn(dataGridView1, "SEZNAM", "SEZNAM", false);
            // The read-only SEZNAMSTR and SKUPINASTR columns are shown, while SEZNAM and SKUPINA
            // are hidden columns beside them.
            AddColumn(dataGridView1, "SEZNAMSTR", "Seznam", true, true);
            AddColumn(dataGridView1, "SKUPINA", "SKUPINA", false);
            AddColumn(dataGridView1, "SKUPINASTR", "Skupina", true, true);
        }

        /// <summary>
        /// Druhá tabulka s bankovními účty vybraného subjektu (DPH, Globální adresář).
        /// </summary>
        protected DataGridView AddAccountsGrid()
        {
            // The subject grid shrinks to 72 + 213 = 285. The label then sits at 289, and the
            // accounts grid runs from 307 to 425, the same bottom edge the full-height grid had.
            this.dataGridView1.Height = 213;
            this.Controls.Add(new Label { Text = "Bankovní účty vybraného subjektu:", Location = new Point(10, 289), Size = new Size(300, 16) });
            DataGridView grid = NewGrid(new Point(10, 307), new Size(864, 118));
            AddColumn(grid, "ID_UCTY", "ID_UCTY", false);
            AddColumn(grid, "ID_SUBJEKTU", "ID_SUBJEKTU", false);
            AddColumn(grid, "UCET", "Účet");
            AddColumn(grid, "IBAN", "IBAN");
            AddColumn(grid, "PREDCISLI", "Předčíslí");
            AddColumn(grid, "CISLO", "Číslo účtu");
            AddColumn(grid, "KODBANKY", "Kód banky");
            AddColumn(grid, "STATEUCTY", "STATEUCTY", false);
            this.Controls.Add(grid);
            return grid;
        }

        /// <summary>
        /// Buttons share the row at y 535 and are 150 by 32.
        /// </summary>
        private Button NewButton(string text, int x)
        {
            return new Button { Text = text, Location = new Point(x, 535), Size = new Size(150, 32), BackColor = SystemColors.Control };
        }
    }

    /// <summary>
    /// Tabulka, v níž klávesa Delete maže vybrané řádky s událostmi UserDeletingRow a UserDeletedRow,
    /// na nichž stojí mazání subjektů a účtů (Mono je při Delete nevyvolává a UserDeletedRow hlásí
    /// jen pro zrušený nový řádek, bez buněk), a CellEndEdit nového řádku přijde, až je řádek přidán
    /// (Mono ho přidá až po CellEndEdit, Windows při prvním znaku).
    /// </summary>
    internal class SubjectGrid : DataGridView
    {
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            // Only handles Delete when no cell is being edited and row deletion is allowed; any
            // other key follows the normal handling.
            if (e.KeyCode != Keys.Delete || IsCurrentCellInEditMode || !AllowUserToDeleteRows) return base.ProcessDataGridViewKey(e);
            // SelectedRows is copied first because Rows.Remove changes the selection during the
            // loop.
            foreach (DataGridViewRow row in new System.Collections.ArrayList(SelectedRows))
            {
                if (row.IsNewRow) continue;
                DataGridViewRowCancelEventArgs deleting = new DataGridViewRowCancelEventArgs(row);
                OnUserDeletingRow(deleting);
                // A handler that cancels UserDeletingRow keeps that row, and deletion continues
                // with the next selected row.
                if (deleting.Cancel) continue;
                Rows.Remove(row);
                // Calls the base method directly, because this class's own OnUserDeletedRow
                // override does nothing; this line is the only place where UserDeletedRow is
                // raised.
                base.OnUserDeletedRow(new DataGridViewRowEventArgs(row));
            }
            // Returning true marks the key as handled, so the base class does not delete the rows
            // a second time.
            return true;
        }

        /// <summary>
        /// Left empty, so UserDeletedRow raised by DataGridView itself never reaches handlers.
        /// </summary>
        protected override void OnUserDeletedRow(DataGridViewRowEventArgs e)
        {
        }

        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            // For the new row, BeginInvoke delays the base CellEndEdit until after the current
            // message has been handled, so handlers see the row once it has been added; other rows
            // end their edit at once.
            if (e.RowIndex >= 0 && Rows[e.RowIndex].IsNewRow) BeginInvoke(new Action(() => base.OnCellEndEdit(e)));
            else base.OnCellEndEdit(e);
        }
    }
}
