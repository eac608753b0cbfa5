using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Settings of a MIR import of monitored subjects from another database: the group (comboBox2)
    /// and list (comboBox3) the subjects go to, whether subjects missing from the import are
    /// removed, then, locked in tabControl1 until the host unlocks it with the profile password
    /// (button2), the connection (comboBox4 connection type, comboBox1 server type, textBox1-4 in
    /// groupBox1, richTextBox1 own string, shown while unlocked), the source table and columns with
    /// the further note columns (notesBoxes), an own query (richTextBox2) and a statement run
    /// before the import (richTextBox3). button1 changes the password, button3 tests the connection.
    /// </summary>
    public class ImportDatabaseGUI : UserControl
    {
        public TabControl tabControl1;
        public GroupBox groupBox1;
        public ComboBox comboBox1;
        public ComboBox comboBox2;
        public ComboBox comboBox3;
        public ComboBox comboBox4;
        public Button button1;
        public Button button2;
        public Button button3;
        public RichTextBox richTextBox1;
        public RichTextBox richTextBox2;
        public RichTextBox richTextBox3;
        public Label label6, label14, label15, label16, label17;
        public CheckBox removeNotImportedSubjects;
        public CheckBox removeNotImportedSubjectsAlsoResults;
        public TextBox textBox1, textBox2, textBox3, textBox4, textBox5, textBox6, textBox7, textBox8, textBox9, textBox10, textBox11,
            textBox12, textBox13, textBox14, textBox15;
        /// <summary>The further note columns, stored together as a JSON list in DALSI_POZNAMKY.</summary>
        public List<TextBox> notesBoxes = new List<TextBox>();

        public ImportDatabaseGUI()
        {
            InitializeComponent();
        }

        /// <summary>The rows above the lock buttons: where the subjects go.</summary>
        protected virtual object[] Target()
        {
            return new object[] { "Importovat do skupiny:", comboBox2, label6, comboBox3,
                "", removeNotImportedSubjects, "", removeNotImportedSubjectsAlsoResults };
        }

        /// <summary>The source table and the column of each imported value; the personal ones show only in the extended edition.</summary>
        protected virtual object[] Columns()
        {
            foreach (Control c in new Control[] { label14, label15, label16, label17, textBox5, textBox12, textBox13, textBox14 })
                c.Visible = false;
            return new object[] { "Tabulka:", textBox6, "Sloupec IČ:", textBox8, "Sloupec název:", textBox10, "Sloupec adresa:", textBox11,
                "Sloupec systém:", textBox7, "Sloupec poznámka:", textBox9, label14, textBox5, label15, textBox12, label16, textBox13, label17, textBox14 };
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.groupBox1 = new GroupBox();
            this.comboBox1 = new ComboBox();
            this.comboBox2 = new ComboBox();
            this.comboBox3 = new ComboBox();
            this.comboBox4 = new ComboBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.richTextBox1 = new RichTextBox();
            this.richTextBox2 = new RichTextBox();
            this.richTextBox3 = new RichTextBox();
            this.label6 = new Label { Text = "Importovat do seznamu:" };
            this.label14 = new Label { Text = "Sloupec RČ:" };
            this.label15 = new Label { Text = "Sloupec příjmení:" };
            this.label16 = new Label { Text = "Sloupec jméno:" };
            this.label17 = new Label { Text = "Sloupec datum narození:" };
            this.removeNotImportedSubjects = new CheckBox { Text = "Odebrat sledované subjekty, které nebyly importovány" };
            this.removeNotImportedSubjectsAlsoResults = new CheckBox { Text = "Odebrat i výsledky odebraných subjektů" };
            TextBox[] boxes = new TextBox[15];
            for (int i = 0; i < boxes.Length; i++)
                boxes[i] = new TextBox();
            this.textBox1 = boxes[0]; this.textBox2 = boxes[1]; this.textBox3 = boxes[2]; this.textBox4 = boxes[3]; this.textBox5 = boxes[4];
            this.textBox6 = boxes[5]; this.textBox7 = boxes[6]; this.textBox8 = boxes[7]; this.textBox9 = boxes[8]; this.textBox10 = boxes[9];
            this.textBox11 = boxes[10]; this.textBox12 = boxes[11]; this.textBox13 = boxes[12]; this.textBox14 = boxes[13]; this.textBox15 = boxes[14];
            this.SuspendLayout();
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Enabled = false;
            this.tabControl1.TabPages.Add(ModuleLayout.ConnectionPage(this.comboBox4, this.comboBox1, this.groupBox1, this.textBox1, this.textBox3, this.textBox2, this.textBox4, this.richTextBox1));
            this.richTextBox1.Visible = false;
            TabPage columns = new TabPage("Tabulka a sloupce");
            TableLayoutPanel table = ModuleLayout.Table(columns, 230);
            object[] rows = Columns();
            for (int i = 0; i < rows.Length; i += 2)
                ModuleLayout.Row(table, rows[i], (Control)rows[i + 1]);
            for (int i = 1; i <= 5; i++)
            {
                TextBox note = new TextBox();
                notesBoxes.Add(note);
                ModuleLayout.Row(table, "Další poznámka " + i + ":", note);
            }
            this.tabControl1.TabPages.Add(columns);
            TabPage own = new TabPage("Vlastní dotaz");
            this.richTextBox2.Dock = DockStyle.Fill;
            own.Controls.Add(this.richTextBox2);
            this.tabControl1.TabPages.Add(own);
            TabPage before = new TabPage("Příkaz před importem");
            this.richTextBox3.Dock = DockStyle.Fill;
            before.Controls.Add(this.richTextBox3);
            this.tabControl1.TabPages.Add(before);
            Panel target = new Panel();
            target.Dock = DockStyle.Top;
            target.Height = 120;
            TableLayoutPanel targetTable = ModuleLayout.Table(target, 230);
            object[] targetRows = Target();
            for (int i = 0; i < targetRows.Length; i += 2)
                ModuleLayout.Row(targetTable, targetRows[i], (Control)targetRows[i + 1]);
            ModuleLayout.List(this.comboBox2);
            ModuleLayout.List(this.comboBox3);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(ModuleLayout.Buttons(this.button2, this.button1, this.button3, null));
            this.Controls.Add(target);
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(0, 560);
            this.MinimumSize = new Size(0, 560);
            this.Name = "ImportDatabaseGUI";
            this.Size = new Size(741, 560);
            this.ResumeLayout(false);
        }
    }
}
