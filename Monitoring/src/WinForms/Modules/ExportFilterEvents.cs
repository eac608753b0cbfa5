/*
 * Builds two identical filter boxes, each a read-only three-column grid with a row of two links.
 * The control handles the remove buttons of both grids itself. The links get no handlers here and
 * the grids no rows; both are public fields for the host to use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// The event filters of an export profile: the event types (dataGridView1) and the case states
    /// (dataGridView2) to export, each with links to add some or remove all, and a remove button in
    /// column 2 of each row. The host keeps the filters in its adapters; a clicked row leaves the
    /// grid after the host's CellClick handler has read it.
    /// </summary>
    public class ExportFilterEvents : UserControl
    {
        public DataGridView dataGridView1;
        public DataGridView dataGridView2;
        public LinkLabel linkLabel3;
        public LinkLabel linkLabel4;
        public LinkLabel linkLabel5;
        public LinkLabel linkLabel6;

        public ExportFilterEvents()
        {
            InitializeComponent();
        }

        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            // Column 2 is the Odebrat button column, added third in Filter. RowIndex is -1 for a
            // header click.
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                DataGridViewRow row = grid.Rows[e.RowIndex];
                // The removal is posted with BeginInvoke, so it runs after every CellClick
                // subscriber has seen the row at its index.
                BeginInvoke((MethodInvoker)delegate { grid.Rows.Remove(row); });
            }
        }

        private GroupBox Filter(string title, DataGridView grid, string valueHeader, LinkLabel add, string addText, LinkLabel removeAll, string removeAllText)
        {
            GroupBox box = new GroupBox();
            box.Dock = DockStyle.Top;
            box.Height = 195;
            box.Text = title;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.BackgroundColor = Color.White;
            grid.Dock = DockStyle.Fill;
            // Rows can change only from code: there is no editing, no new-row line and no Delete
            // key.
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.Columns.Add("VALUE", valueHeader);
            grid.Columns.Add("TEXT", "Popis");
            DataGridViewButtonColumn remove = new DataGridViewButtonColumn();
            remove.HeaderText = "";
            remove.Text = "Odebrat";
            remove.UseColumnTextForButtonValue = true;
            grid.Columns.Add(remove);
            // In Fill mode the weights split the width. With TEXT at the default 100, VALUE gets
            // 25/145 and the button 20/145.
            grid.Columns[0].FillWeight = 25;
            grid.Columns[2].FillWeight = 20;
            // Both grids share this handler; the sender tells them apart.
            grid.CellClick += new DataGridViewCellEventHandler(this.dataGridView_CellClick);
            FlowLayoutPanel links = new FlowLayoutPanel();
            links.Dock = DockStyle.Top;
            links.Height = 24;
            add.AutoSize = true;
            add.Text = addText;
            removeAll.AutoSize = true;
            removeAll.Text = removeAllText;
            links.Controls.Add(add);
            links.Controls.Add(removeAll);
            // The links are added last, so they are docked first and take the top; the grid fills
            // what remains.
            box.Controls.Add(grid);
            box.Controls.Add(links);
            return box;
        }

        /// <summary>
        /// The states box is added first, so the types box, added later, is docked first and sits
        /// above it.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new DataGridView();
            this.dataGridView2 = new DataGridView();
            this.linkLabel3 = new LinkLabel();
            this.linkLabel4 = new LinkLabel();
            this.linkLabel5 = new LinkLabel();
            this.linkLabel6 = new LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
            this.SuspendLayout();
            this.Controls.Add(Filter("Exportovat pouze stavy řízení (bez výběru všechny)", this.dataGridView2, "Stav", this.linkLabel5, "Přidat stavy řízení", this.linkLabel6, "Odebrat všechny stavy"));
            this.Controls.Add(Filter("Exportovat pouze typy událostí (bez výběru všechny)", this.dataGridView1, "Typ", this.linkLabel4, "Přidat typy událostí", this.linkLabel3, "Odebrat všechny typy"));
            this.Name = "ExportFilterEvents";
            this.Padding = new Padding(6);
            this.Size = new Size(767, 407);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
