/*
 * Lets the user pick which column of a loaded CSV file feeds each import field, and shows a
 * preview of the result. The five fixed fields have combo boxes made in the designer. The
 * constructor adds, for each entry of Poznamky.notes.MZP, one label and combo box, a matching
 * preview column and a notesMapping slot. Reload fills every combo box with "(nezadáno)" plus the
 * CSV column names, and preselects fixed fields whose header appears in the MonitoringLists name
 * lists. Each selection change first rebuilds the preview through ReloadView, then stores the
 * selected position minus one on MyAdapter.Csv, so a stored index counts from the first file
 * column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Common;

namespace Monitoring.WinForms.MonitoredSubjectsForms.ImportZP._01_CSV_ZP
{
    /// <summary>
    /// Reload does nothing while the inherited Active flag is false, so the combo boxes stay empty
    /// until Reload is called on an active step.
    /// </summary>
    public class Step3ZP : ImportWizardStepControlZP
    {
        private Label label1;
        private Label label3;
        private DataGridView dataGridView1;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label label2;
        private ComboBox comboBox4;
        private ComboBox comboBox3;
        private ComboBox comboBox2;
        private ComboBox comboBox1;
        private Label label4;
        private ComboBox comboBox5;
        private Label label7;
        private Label label6;
        private Label label5;
        private Panel panel1;
        private Label label8;
        private Label label9;
        private DataGridViewTextBoxColumn IC;
        private DataGridViewTextBoxColumn NAZEV;
        private DataGridViewTextBoxColumn ADRESA;
        private DataGridViewTextBoxColumn USERSYS;
        private DataGridViewTextBoxColumn POZNAMKA;
        private Panel BasicColumnsContainer;
        /// <summary>
        /// Holds the CSV being imported: Csv.Columns supplies the combo items, and Csv.Table.Rows
        /// feeds the preview. The Column_* properties and notesMapping receive the user's choices.
        /// </summary>
        private ImportOfSubjectsZP MyAdapter = null;
        /// <summary>
        /// Note combo boxes created in the constructor, in the order of Poznamky.notes.MZP.
        /// ReloadView pairs boxes[j] with MZP[j] by position, so both must keep the same length and
        /// order.
        /// </summary>
        private List<ComboBox> boxes = new List<ComboBox>();
        /// <summary>
        /// Designer component container, disposed in Dispose only when it is not null.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// InitializeComponent must run before the loop, because the loop adds controls to
        /// BasicColumnsContainer and columns to dataGridView1, which it creates. MyAdapter must be
        /// set before the loop, which appends to its notesMapping.
        /// </summary>
        public Step3ZP(ImportOfSubjectsZP Adapter)
        {
            this.InitializeComponent();
            // 134 is the y position of comboBox5, the last fixed row, so the note rows continue
            // the designer's 31 px spacing of 10, 41, 72, 103 and 134.
            int height = 134;
            this.MyAdapter = Adapter;
            // Only the caption of the first field changes with the application type; if AppType
            // matches none of the three values, the designer text "IČ:" stays.
            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
            {
                label2.Text = "IČ:";
            }
            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
            {
                label2.Text = "Identifikátor:";
            }
            else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
            {
                label2.Text = "RČ:";
            }
            // The container has AutoScroll on and is 168 px tall, so even the first added row,
            // whose box spans y 165 to 190, makes it scroll.
            foreach (Col c in Poznamky.notes.MZP)
            {
                // Each extra note row sits 31 px below the previous one, starting after the five
                // fixed rows whose last box is at y = 134; the first added row lands at 165, the
                // second at 196.
                height += 31;
                Label label = new Label();
                label.Font = label2.Font;
                label.Text = c.TEXT_NAME;
                label.Size = new Size(143, 17);
                // The label is offset 3 px down so its text lines up with the taller combo box
                // beside it.
                label.Location = new Point(20, height + 3);
                BasicColumnsContainer.Controls.Add(label);

                // Combo boxes are created empty; Reload fills them with the placeholder and the
                // file columns.
                var box = new ComboBox();
                box.Location = new Point(175, height);
                box.Size = new Size(203, 25);
                box.DropDownStyle = ComboBoxStyle.DropDownList;
                BasicColumnsContainer.Controls.Add(box);
                box.SelectedIndexChanged += (sender, e) =>
                {
                    // The preview is rebuilt before the mapping is stored, so it reads the combo
                    // boxes directly rather than the mapping values.
                    this.ReloadView();
                    // The mapping list is indexed by the box's position in boxes, which matches
                    // the order of Poznamky.notes.MZP; stored value is the file column index, or
                    // -1 for the "(nezadáno)" entry at position 0.
                    MyAdapter.Csv.notesMapping[boxes.IndexOf(box)] = box.SelectedIndex - 1;
                };

                // One mapping slot per extra note field, appended in the same order as the box; it
                // starts at 0 until the box raises SelectedIndexChanged.
                this.MyAdapter.Csv.notesMapping.Add(0);
                this.boxes.Add(box);
                // The grid column is keyed by c.NAME, which ReloadView uses to find the cell for
                // this note.
                this.dataGridView1.Columns.Add(c.NAME, c.TEXT_NAME);
            }
        }

        /// <summary>
        /// The five fixed-field handlers are wired in InitializeComponent and also fire on Reload's
        /// programmatic selections, so a header-based preselection reaches the adapter without a
        /// user click. With file columns A, B and C, choosing B gives SelectedIndex 2 and stores 1.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ReloadView();
            // SelectedIndex 0 is the "(nezadáno)" entry, so subtracting 1 gives the file column
            // index, or -1 when nothing is mapped.
            this.MyAdapter.Csv.Column_1_IC = this.comboBox1.SelectedIndex - 1;
        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ReloadView();
            this.MyAdapter.Csv.Column_2_NAZEV = this.comboBox2.SelectedIndex - 1;
        }

        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ReloadView();
            this.MyAdapter.Csv.Column_3_ADRESA = this.comboBox3.SelectedIndex - 1;
        }

        private void comboBox4_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ReloadView();
            this.MyAdapter.Csv.Column_4_USERSYS = this.comboBox4.SelectedIndex - 1;
        }

        /// <summary>
        /// Same two steps as the other fixed handlers; ReloadView reads comboBox5 itself, so the
        /// order of the two lines does not change the preview.
        /// </summary>
        private void comboBox5_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ReloadView();
            this.MyAdapter.Csv.Column_5_POZNAMKA = this.comboBox5.SelectedIndex - 1;
        }

        /// <summary>
        /// Rebuilds every combo box from the current CSV columns and preselects the fixed fields by
        /// header name; does nothing unless the step is active.
        /// </summary>
        public void Reload()
        {
            if (Active)
            {
                this.comboBox1.Items.Clear();
                this.comboBox2.Items.Clear();
                this.comboBox3.Items.Clear();
                this.comboBox4.Items.Clear();
                this.comboBox5.Items.Clear();
                // The placeholder at position 0 shifts every file column up by one, which is why
                // every reader subtracts 1 from SelectedIndex.
                this.comboBox1.Items.Add("(nezadáno)");
                this.comboBox2.Items.Add("(nezadáno)");
                this.comboBox3.Items.Add("(nezadáno)");
                this.comboBox4.Items.Add("(nezadáno)");
                this.comboBox5.Items.Add("(nezadáno)");
                foreach (ComboBox combo in this.boxes)
                {
                    combo.Items.Clear();
                    combo.Items.Add("(nezadáno)");
                    // Selecting the placeholder here fires the handler while only that one item
                    // exists, resetting the stored mapping to -1 before the file columns are
                    // added.
                    combo.SelectedIndex = 0;
                }
                // Each assignment raises SelectedIndexChanged, which rebuilds the preview and
                // writes -1 into the mapping.
                this.comboBox1.SelectedIndex = 0;
                this.comboBox2.SelectedIndex = 0;
                this.comboBox3.SelectedIndex = 0;
                this.comboBox4.SelectedIndex = 0;
                this.comboBox5.SelectedIndex = 0;
                // Names are added in Csv.Columns order, so item k+1 stands for column k, the
                // ordinal that ReloadView then reads from each Csv.Table row.
                foreach (DataColumn col in this.MyAdapter.Csv.Columns)
                {
                    this.comboBox1.Items.Add(col.ColumnName);
                    this.comboBox2.Items.Add(col.ColumnName);
                    this.comboBox3.Items.Add(col.ColumnName);
                    this.comboBox4.Items.Add(col.ColumnName);
                    this.comboBox5.Items.Add(col.ColumnName);
                    // If several headers match the same list, the last matching column wins, since
                    // later columns overwrite the selection.
                    if (MonitoringLists.ListContains(MonitoringLists.COLUMN_IC_VALUES, col.ColumnName))
                        this.comboBox1.SelectedIndex = this.comboBox1.Items.Count - 1;
                    if (MonitoringLists.ListContains(MonitoringLists.COLUMN_NAZEV_VALUES, col.ColumnName))
                        this.comboBox2.SelectedIndex = this.comboBox2.Items.Count - 1;
                    if (MonitoringLists.ListContains(MonitoringLists.COLUMN_ADRESA_VALUES, col.ColumnName))
                        this.comboBox3.SelectedIndex = this.comboBox3.Items.Count - 1;
                    if (MonitoringLists.ListContains(MonitoringLists.COLUMN_ID_UZIVATELE_VALUES, col.ColumnName))
                        this.comboBox4.SelectedIndex = this.comboBox4.Items.Count - 1;
                    if (MonitoringLists.ListContains(MonitoringLists.COLUMN_POZNAMKA_VALUES, col.ColumnName))
                        this.comboBox5.SelectedIndex = this.comboBox5.Items.Count - 1;
                    // Extra note boxes get the same column list but no automatic preselection;
                    // they stay on "(nezadáno)".
                    foreach (var x in this.boxes)
                        x.Items.Add(col.ColumnName);
                }
                // The handler calls above run either part-way through filling or not at all when
                // no header matched, so this final rebuild makes the preview match the finished
                // selections.
                this.ReloadView();
            }
        }

        /// <summary>
        /// Refills the preview grid from every CSV row using the current combo selections; cells 0
        /// to 4 are the five fixed columns in designer order.
        /// </summary>
        public void ReloadView()
        {
            // Each call rebuilds the whole preview from every CSV row, so Reload, which changes
            // several selections, rebuilds it several times.
            this.dataGridView1.Rows.Clear();
            int i_IC = 0;
            int i_Name = 0;
            int i_Address = 0;
            int i_SystemId = 0;
            int i_Note = 0;
            // Index -1 means unmapped; those cells get an empty string.
            i_IC = comboBox1.SelectedIndex - 1;
            i_Name = comboBox2.SelectedIndex - 1;
            i_Address = comboBox3.SelectedIndex - 1;
            i_SystemId = comboBox4.SelectedIndex - 1;
            i_Note = comboBox5.SelectedIndex - 1;
            // With no rows in Csv.Table, the grid stays empty after the clear above.
            foreach (DataRow r in this.MyAdapter.Csv.Table.Rows)
            {
                // Rows.Add gives the new row's index (Mono's GetLastRow(None) matches no row).
                int newRowId = this.dataGridView1.Rows.Add();
                // r[i_IC] reads the DataRow by column ordinal, the same index that
                // comboBox1_SelectedIndexChanged stores in Column_1_IC.
                if (i_IC > -1)
                {
                    dataGridView1.Rows[newRowId].Cells[0].Value = r[i_IC];
                }
                else
                {
                    dataGridView1.Rows[newRowId].Cells[0].Value = "";
                }

                if (i_Name > -1)
                {
                    dataGridView1.Rows[newRowId].Cells[1].Value = r[i_Name];
                }
                else
                {
                    dataGridView1.Rows[newRowId].Cells[1].Value = "";
                }

                if (i_Address > -1)
                {
                    dataGridView1.Rows[newRowId].Cells[2].Value = r[i_Address];
                }
                else
                {
                    dataGridView1.Rows[newRowId].Cells[2].Value = "";
                }

                if (i_SystemId > -1)
                {
                    dataGridView1.Rows[newRowId].Cells[3].Value = r[i_SystemId];
                }
                else
                {
                    dataGridView1.Rows[newRowId].Cells[3].Value = "";
                }

                if (i_Note > -1)
                {
                    dataGridView1.Rows[newRowId].Cells[4].Value = r[i_Note];
                }
                else
                {
                    dataGridView1.Rows[newRowId].Cells[4].Value = "";
                }
                // A literal "NULL" value in any letter case is shown as a grey "nezadáno"; an
                // empty cell is left as it is.
                if (dataGridView1.Rows[newRowId].Cells[0].Value.ToString().Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                {
                    dataGridView1.Rows[newRowId].Cells[0].Value = "nezadáno";
                    dataGridView1.Rows[newRowId].Cells[0].Style.ForeColor = Color.Gray;
                }
                // ToString on a DBNull value gives an empty string, so database nulls stay blank
                // rather than becoming the grey placeholder. The same check repeats for cells 1 to
                // 4.
                if (dataGridView1.Rows[newRowId].Cells[1].Value.ToString().Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                {
                    dataGridView1.Rows[newRowId].Cells[1].Value = "nezadáno";
                    dataGridView1.Rows[newRowId].Cells[1].Style.ForeColor = Color.Gray;
                }
                if (dataGridView1.Rows[newRowId].Cells[2].Value.ToString().Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                {
                    dataGridView1.Rows[newRowId].Cells[2].Value = "nezadáno";
                    dataGridView1.Rows[newRowId].Cells[2].Style.ForeColor = Color.Gray;
                }
                if (dataGridView1.Rows[newRowId].Cells[3].Value.ToString().Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                {
                    dataGridView1.Rows[newRowId].Cells[3].Value = "nezadáno";
                    dataGridView1.Rows[newRowId].Cells[3].Style.ForeColor = Color.Gray;
                }
                if (dataGridView1.Rows[newRowId].Cells[4].Value.ToString().Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                {
                    dataGridView1.Rows[newRowId].Cells[4].Value = "nezadáno";
                    dataGridView1.Rows[newRowId].Cells[4].Style.ForeColor = Color.Gray;
                }

                // boxes[j] is paired with Poznamky.notes.MZP[j] by position, matching the order in
                // which the constructor created them.
                for (int j = 0; j < this.boxes.Count; j++)
                {
                    ComboBox combo = boxes[j];
                    string n = Poznamky.notes.MZP[j].NAME;
                    // The column is looked up by name because the extra note columns follow the
                    // five fixed ones in the order they were added.
                    int index = this.dataGridView1.Columns.IndexOf(this.dataGridView1.Columns[n]);
                    // Here SelectedIndex 0 is the unmapped case, matching the -1 stored in
                    // notesMapping; "NULL" values in these cells are not greyed.
                    this.dataGridView1.Rows[newRowId].Cells[index].Value = combo.SelectedIndex > 0 ? r[combo.SelectedIndex - 1] : "";
                }
            }
        }

        /// <summary>
        /// Base disposal also disposes child controls, including the note labels and boxes the
        /// constructor added to BasicColumnsContainer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. The grid columns IC, NAZEV, ADRESA, USERSYS and POZNAMKA, in
        /// that order, are the cells 0 to 4 that ReloadView fills, and the constructor appends the
        /// note columns after them. The grid is read-only with EditMode EditProgrammatically, so
        /// its contents come only from ReloadView. Each fixed combo box is a DropDownList wired
        /// here to its own SelectedIndexChanged handler, so only listed items can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label3 = new Label();
            this.dataGridView1 = new DataGridView();
            this.IC = new DataGridViewTextBoxColumn();
            this.NAZEV = new DataGridViewTextBoxColumn();
            this.ADRESA = new DataGridViewTextBoxColumn();
            this.USERSYS = new DataGridViewTextBoxColumn();
            this.POZNAMKA = new DataGridViewTextBoxColumn();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.BasicColumnsContainer = new Panel();
            this.comboBox5 = new ComboBox();
            this.label2 = new Label();
            this.comboBox4 = new ComboBox();
            this.label4 = new Label();
            this.comboBox3 = new ComboBox();
            this.label5 = new Label();
            this.comboBox2 = new ComboBox();
            this.label6 = new Label();
            this.comboBox1 = new ComboBox();
            this.label7 = new Label();
            this.panel1 = new Panel();
            this.label9 = new Label();
            this.label8 = new Label();
            ((ISupportInitialize)this.dataGridView1).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.BasicColumnsContainer.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new Point(3, 2);
            this.label1.Name = "label1";
            this.label1.Size = new Size(778, 22);
            this.label1.TabIndex = 6;
            this.label1.Text = "Krok 3/4";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Font = new Font("Arial", 12F);
            this.label3.ForeColor = Color.Black;
            this.label3.Location = new Point(6, 35);
            this.label3.Name = "label3";
            this.label3.Size = new Size(775, 38);
            this.label3.TabIndex = 7;
            this.label3.Text = "Tento průvodce Vám pomůže s ručním importem subjektů k monitorování ze souboru.\r\nV tomto kroku přiřadtě sloupce souboru ke sloupům importu.";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.BorderStyle = BorderStyle.None;
            this.dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
            this.dataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
                this.IC,
                this.NAZEV,
                this.ADRESA,
                this.USERSYS,
                this.POZNAMKA});
            this.dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dataGridView1.Location = new Point(6, 20);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(745, 119);
            this.dataGridView1.TabIndex = 0;
            // 
            // IC
            // 
            this.IC.HeaderText = "IČ";
            this.IC.Name = "IC";
            this.IC.ReadOnly = true;
            this.IC.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // NAZEV
            // 
            this.NAZEV.HeaderText = "Název subjektu";
            this.NAZEV.Name = "NAZEV";
            this.NAZEV.ReadOnly = true;
            this.NAZEV.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.NAZEV.Width = 160;
            // 
            // ADRESA
            // 
            this.ADRESA.HeaderText = "Adresa subjektu";
            this.ADRESA.Name = "ADRESA";
            this.ADRESA.ReadOnly = true;
            this.ADRESA.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.ADRESA.Width = 160;
            // 
            // USERSYS
            // 
            this.USERSYS.HeaderText = "ID systému uživatele";
            this.USERSYS.Name = "USERSYS";
            this.USERSYS.ReadOnly = true;
            this.USERSYS.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.USERSYS.Width = 150;
            // 
            // POZNAMKA
            // 
            this.POZNAMKA.HeaderText = "Poznámka uživatele";
            this.POZNAMKA.Name = "POZNAMKA";
            this.POZNAMKA.ReadOnly = true;
            this.POZNAMKA.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.POZNAMKA.Width = 155;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dataGridView1);
            this.groupBox1.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.groupBox1.Location = new Point(11, 271);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(757, 145);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Náhled importu:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.BasicColumnsContainer);
            this.groupBox2.Location = new Point(11, 85);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(399, 180);
            this.groupBox2.TabIndex = 14;
            this.groupBox2.TabStop = false;
            // 
            // BasicColumnsContainer
            // 
            this.BasicColumnsContainer.AutoScroll = true;
            this.BasicColumnsContainer.Controls.Add(this.comboBox5);
            this.BasicColumnsContainer.Controls.Add(this.label2);
            this.BasicColumnsContainer.Controls.Add(this.comboBox4);
            this.BasicColumnsContainer.Controls.Add(this.label4);
            this.BasicColumnsContainer.Controls.Add(this.comboBox3);
            this.BasicColumnsContainer.Controls.Add(this.label5);
            this.BasicColumnsContainer.Controls.Add(this.comboBox2);
            this.BasicColumnsContainer.Controls.Add(this.label6);
            this.BasicColumnsContainer.Controls.Add(this.comboBox1);
            this.BasicColumnsContainer.Controls.Add(this.label7);
            this.BasicColumnsContainer.Location = new Point(2, 10);
            this.BasicColumnsContainer.Name = "BasicColumnsContainer";
            this.BasicColumnsContainer.Size = new Size(395, 168);
            this.BasicColumnsContainer.TabIndex = 16;
            // 
            // comboBox5
            // 
            this.comboBox5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox5.FormattingEnabled = true;
            this.comboBox5.Location = new Point(175, 134);
            this.comboBox5.Name = "comboBox5";
            this.comboBox5.Size = new Size(203, 25);
            this.comboBox5.TabIndex = 1;
            this.comboBox5.SelectedIndexChanged += new EventHandler(this.comboBox5_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 13);
            this.label2.Name = "label2";
            this.label2.Size = new Size(26, 17);
            this.label2.TabIndex = 0;
            this.label2.Text = "IČ:";
            // 
            // comboBox4
            // 
            this.comboBox4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox4.FormattingEnabled = true;
            this.comboBox4.Location = new Point(175, 103);
            this.comboBox4.Name = "comboBox4";
            this.comboBox4.Size = new Size(203, 25);
            this.comboBox4.TabIndex = 1;
            this.comboBox4.SelectedIndexChanged += new EventHandler(this.comboBox4_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(20, 44);
            this.label4.Name = "label4";
            this.label4.Size = new Size(111, 17);
            this.label4.TabIndex = 0;
            this.label4.Text = "Název subjektu:";
            // 
            // comboBox3
            // 
            this.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Location = new Point(175, 72);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.Size = new Size(203, 25);
            this.comboBox3.TabIndex = 1;
            this.comboBox3.SelectedIndexChanged += new EventHandler(this.comboBox3_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(20, 75);
            this.label5.Name = "label5";
            this.label5.Size = new Size(116, 17);
            this.label5.TabIndex = 0;
            this.label5.Text = "Adresa subjektu:";
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new Point(175, 41);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new Size(203, 25);
            this.comboBox2.TabIndex = 1;
            this.comboBox2.SelectedIndexChanged += new EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(20, 106);
            this.label6.Name = "label6";
            this.label6.Size = new Size(147, 17);
            this.label6.TabIndex = 0;
            this.label6.Text = "ID systému uživatele:";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(175, 10);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(203, 25);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(20, 137);
            this.label7.Name = "label7";
            this.label7.Size = new Size(143, 17);
            this.label7.TabIndex = 0;
            this.label7.Text = "Poznámka uživatele:";
            // 
            // panel1
            // 
            this.panel1.BackgroundImageLayout = ImageLayout.Zoom;
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Location = new Point(416, 93);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(352, 172);
            this.panel1.TabIndex = 15;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = Color.Transparent;
            this.label9.Font = new Font("Arial", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label9.Location = new Point(69, 66);
            this.label9.Name = "label9";
            this.label9.Size = new Size(216, 34);
            this.label9.TabIndex = 0;
            this.label9.Text = "Ke každé položce (IČ, Název,...)\r\npřiřaďte sloupec souboru.";
            this.label9.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = Color.Transparent;
            this.label8.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label8.Location = new Point(60, 27);
            this.label8.Name = "label8";
            this.label8.Size = new Size(236, 14);
            this.label8.TabIndex = 0;
            this.label8.Text = "Přiřadit sloupec můžete následujícím způsobem:";
            // 
            // Step3ZP
            // 
            this.AutoScaleDimensions = new SizeF(8F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Font = new Font("Arial", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Margin = new Padding(4);
            this.Name = "Step3ZP";
            this.Size = new Size(786, 430);
            ((ISupportInitialize)this.dataGridView1).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.BasicColumnsContainer.ResumeLayout(false);
            this.BasicColumnsContainer.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
