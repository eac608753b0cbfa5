/*
 * Lays out the settings of a DPH import from a CSV file: the file row in panel2, then panel3,
 * which starts disabled. Inside panel3, panel25 holds the group row and the nested panel32 with
 * the list row. Below them come one drop-down per imported value and five further note drop-downs.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Monitoring.WinForms.Modules;

namespace Monitoring.WinForms.ModulesDPH
{
    /// <summary>
    /// Settings of a DPH import from a CSV file: the file (panel2: textBox1, button1, status in
    /// label2), then in panel3 the group (comboBox6) and list (comboBox8 in panel32, inside
    /// panel25) the payers go to, and for each value the column of the file's header that holds
    /// it (comboBox1 IČ, comboBox7 DIČ, comboBox2 name, comboBox3 address, comboBox4 system,
    /// comboBox5 note, comboBox12 account, comboBox9-11 account prefix, number, bank code, and the
    /// further note columns in notesBoxes). The host fills the lists from the file's first line.
    /// </summary>
    public class ImportFileDPHGUI : UserControl
    {
        public Panel panel2;
        public Panel panel3;
        public Panel panel25;
        public Panel panel32;
        public Button button1;
        public TextBox textBox1;
        public Label label2;
        public CheckBox checkBox1;
        public OpenFileDialog openFileDialog1;
        public ComboBox comboBox1, comboBox2, comboBox3, comboBox4, comboBox5, comboBox6, comboBox7, comboBox8, comboBox9, comboBox10, comboBox11, comboBox12;
        /// <summary>
        /// The five "Další poznámka" drop-downs, in the order 1 to 5, as InitializeComponent adds
        /// them.
        /// </summary>
        public List<ComboBox> notesBoxes = new List<ComboBox>();

        public ImportFileDPHGUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// panel2 is added after panel3, so it docks above it at the top.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.panel25 = new Panel();
            this.panel32 = new Panel();
            this.button1 = new Button();
            this.textBox1 = new TextBox();
            this.label2 = new Label();
            this.checkBox1 = new CheckBox();
            this.openFileDialog1 = new OpenFileDialog();
            ComboBox[] combos = new ComboBox[12];
            for (int i = 0; i < combos.Length; i++)
                combos[i] = ModuleLayout.List(new ComboBox());
            this.comboBox1 = combos[0]; this.comboBox2 = combos[1]; this.comboBox3 = combos[2]; this.comboBox4 = combos[3];
            this.comboBox5 = combos[4]; this.comboBox6 = combos[5]; this.comboBox7 = combos[6]; this.comboBox8 = combos[7];
            this.comboBox9 = combos[8]; this.comboBox10 = combos[9]; this.comboBox11 = combos[10]; this.comboBox12 = combos[11];
            this.SuspendLayout();
            // panel2: the file
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Height = 72;
            TableLayoutPanel file = ModuleLayout.Table(this.panel2, 230);
            Panel path = new Panel();
            path.Height = 26;
            this.textBox1.Dock = DockStyle.Fill;
            this.button1.Dock = DockStyle.Right;
            this.button1.Text = "Procházet...";
            this.button1.Width = 100;
            path.Controls.Add(this.textBox1);
            path.Controls.Add(this.button1);
            ModuleLayout.Row(file, "Soubor CSV:", path);
            ModuleLayout.Row(file, "", this.label2);
            // panel3: where the payers go and the columns of the file
            this.panel3.AutoSize = true;
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Enabled = false;
            TableLayoutPanel columns = ModuleLayout.Table(this.panel3, 230);
            this.panel25.Height = 76;
            TableLayoutPanel target = ModuleLayout.Table(this.panel25, 224);
            target.Padding = new Padding(0);
            ModuleLayout.Row(target, "Importovat do skupiny:", this.comboBox6);
            this.panel32.Height = 38;
            TableLayoutPanel user = ModuleLayout.Table(this.panel32, 224);
            user.Padding = new Padding(0);
            ModuleLayout.Row(user, "Importovat do seznamu:", this.comboBox8);
            target.RowCount++;
            target.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            target.Controls.Add(this.panel32, 0, target.RowCount - 1);
            target.SetColumnSpan(this.panel32, 2);
            this.panel32.Dock = DockStyle.Fill;
            columns.RowCount++;
            columns.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            columns.Controls.Add(this.panel25, 0, 0);
            columns.SetColumnSpan(this.panel25, 2);
            this.panel25.Dock = DockStyle.Fill;
            this.checkBox1.Text = "První řádek souboru obsahuje názvy sloupců";
            ModuleLayout.Row(columns, "", this.checkBox1);
            object[] rows = { "Sloupec IČ:", comboBox1, "Sloupec DIČ:", comboBox7, "Sloupec název:", comboBox2, "Sloupec adresa:", comboBox3,
                "Sloupec systém:", comboBox4, "Sloupec poznámka:", comboBox5, "Sloupec účet:", comboBox12, "Sloupec předčíslí účtu:", comboBox9,
                "Sloupec číslo účtu:", comboBox10, "Sloupec kód banky:", comboBox11 };
            for (int i = 0; i < rows.Length; i += 2)
                ModuleLayout.Row(columns, rows[i], (Control)rows[i + 1]);
            for (int i = 1; i <= 5; i++)
            {
                ComboBox note = ModuleLayout.List(new ComboBox());
                notesBoxes.Add(note);
                ModuleLayout.Row(columns, "Další poznámka " + i + ":", note);
            }
            this.panel2.AutoScroll = this.panel25.AutoScroll = this.panel32.AutoScroll = false;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.MinimumSize = new Size(0, 560);
            this.Name = "ImportFileDPHGUI";
            this.Size = new Size(741, 560);
            this.ResumeLayout(false);
        }
    }
}
