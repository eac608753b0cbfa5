using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Settings of a MIR export to another database: the common export settings, then the
    /// connection (comboBox2 connection type, comboBox1 server type, textBox1-4 in groupBox1,
    /// richTextBox1 own string), the target table and its columns, and an own statement
    /// (richTextBox3). tabControl1 stays locked until the host unlocks it with the profile password
    /// (button2); button1 changes that password, button3 tests the connection, button4 shows the
    /// statement.
    /// </summary>
    public class ExportDatabaseGUI : UserControl
    {
        public ExportBaseSettings exportBaseSettings1;
        public TabControl tabControl1;
        public GroupBox groupBox1;
        public ComboBox comboBox1;
        public ComboBox comboBox2;
        public Button button1;
        public Button button2;
        public Button button3;
        public Button button4;
        public RichTextBox richTextBox1;
        public RichTextBox richTextBox3;
        public TextBox textBox1, textBox2, textBox3, textBox4, textBox5, textBox6, textBox7, textBox8, textBox9, textBox10, textBox11,
            textBox12, textBox13, textBox14, textBox15, textBox16, textBox17, textBox18, textBox19, textBox20, textBox21, textBox22;

        public ExportDatabaseGUI()
        {
            InitializeComponent();
        }

        /// <summary>The target table and the column of each exported value, in the order shown.</summary>
        protected virtual object[] Columns()
        {
            return new object[] {
                "Tabulka:", textBox6, "Sloupec ID:", textBox12, "Sloupec spisová značka:", textBox5, "Sloupec IČ:", textBox8, "Sloupec RČ:", textBox21,
                "Sloupec název:", textBox10, "Sloupec adresa:", textBox11, "Sloupec systém:", textBox7, "Sloupec poznámka:", textBox9,
                "Sloupec datum a čas:", textBox13, "Sloupec typ události:", textBox15, "Sloupec popis události:", textBox14, "Sloupec PDF dokument:", textBox17,
                "Sloupec oddíl:", textBox16, "Sloupec pořadí v oddílu:", textBox19, "Sloupec datum právní moci:", textBox18, "Sloupec stav řízení:", textBox22,
                "Sloupec uživatel / skupina:", textBox20 };
        }

        private void InitializeComponent()
        {
            this.exportBaseSettings1 = new ExportBaseSettings();
            this.tabControl1 = new TabControl();
            this.groupBox1 = new GroupBox();
            this.comboBox1 = new ComboBox();
            this.comboBox2 = new ComboBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.richTextBox1 = new RichTextBox();
            this.richTextBox3 = new RichTextBox();
            TextBox[] boxes = new TextBox[22];
            for (int i = 0; i < boxes.Length; i++)
                boxes[i] = new TextBox();
            this.textBox1 = boxes[0]; this.textBox2 = boxes[1]; this.textBox3 = boxes[2]; this.textBox4 = boxes[3]; this.textBox5 = boxes[4];
            this.textBox6 = boxes[5]; this.textBox7 = boxes[6]; this.textBox8 = boxes[7]; this.textBox9 = boxes[8]; this.textBox10 = boxes[9];
            this.textBox11 = boxes[10]; this.textBox12 = boxes[11]; this.textBox13 = boxes[12]; this.textBox14 = boxes[13]; this.textBox15 = boxes[14];
            this.textBox16 = boxes[15]; this.textBox17 = boxes[16]; this.textBox18 = boxes[17]; this.textBox19 = boxes[18]; this.textBox20 = boxes[19];
            this.textBox21 = boxes[20]; this.textBox22 = boxes[21];
            this.SuspendLayout();
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Enabled = false;
            this.tabControl1.TabPages.Add(ModuleLayout.ConnectionPage(this.comboBox2, this.comboBox1, this.groupBox1, this.textBox1, this.textBox3, this.textBox2, this.textBox4, this.richTextBox1));
            TabPage columns = new TabPage("Tabulka a sloupce");
            TableLayoutPanel table = ModuleLayout.Table(columns, 230);
            object[] rows = Columns();
            for (int i = 0; i < rows.Length; i += 2)
                ModuleLayout.Row(table, rows[i], (Control)rows[i + 1]);
            this.tabControl1.TabPages.Add(columns);
            TabPage own = new TabPage("Vlastní příkaz");
            this.richTextBox3.Dock = DockStyle.Fill;
            own.Controls.Add(this.richTextBox3);
            this.tabControl1.TabPages.Add(own);
            this.exportBaseSettings1.Dock = DockStyle.Top;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(ModuleLayout.Buttons(this.button2, this.button1, this.button3, this.button4));
            this.Controls.Add(this.exportBaseSettings1);
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(0, 560);
            this.Name = "ExportDatabaseGUI";
            this.Size = new Size(784, 560);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Settings of a ZP export to another database: as the MIR one, with the columns of a debtor
    /// of a health insurer (debt, type, status text) in place of the insolvency event's.
    /// </summary>
    public class ExportDatabaseZPGUI : ExportDatabaseGUI
    {
        protected override object[] Columns()
        {
            return new object[] {
                "Tabulka:", textBox6, "Sloupec ID:", textBox12, "Sloupec IČ:", textBox8, "Sloupec RČ:", textBox21, "Sloupec název:", textBox10,
                "Sloupec adresa:", textBox11, "Sloupec systém:", textBox7, "Sloupec poznámka:", textBox9, "Sloupec dluh:", textBox13,
                "Sloupec typ:", textBox15, "Sloupec stav (text):", textBox16, "Sloupec uživatel / skupina:", textBox20 };
        }
    }
}
