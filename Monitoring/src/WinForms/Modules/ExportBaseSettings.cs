using System;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Settings common to every export profile: how often to export (ComboBox1, in the order of
    /// the EXPORT_WHEN minutes the hosts map), the next and last export and the last exported ID
    /// with their reset links, the list (comboBox7, in panel29, hidden without the account system)
    /// and group (comboBox6) to export, and whether changes of persons are exported (CheckBox3).
    /// The host fills the lists and writes every change into its profile row.
    /// </summary>
    public class ExportBaseSettings : UserControl
    {
        public delegate void ExportPersonChangeHandler(int type);

        /// <summary>1 when changes of persons are to be exported, 0 when not.</summary>
        public event ExportPersonChangeHandler ExportPersonChange;

        public bool isResetting = false;

        public ComboBox ComboBox1;
        public ComboBox comboBox6;
        public ComboBox comboBox7;
        public Label label2;
        public Label label3;
        public Label label4;
        public LinkLabel LinkLabel1;
        public LinkLabel LinkLabel2;
        public CheckBox CheckBox3;
        public Panel panel29;
        private TableLayoutPanel table;

        public ExportBaseSettings()
        {
            InitializeComponent();
        }

        /// <summary>Clears the fields; isResetting tells the host's handlers to ignore the changes.</summary>
        public void reset()
        {
            isResetting = true;
            ComboBox1.SelectedIndex = 0;
            label2.Text = "";
            label3.Text = "";
            label4.Text = "";
            CheckBox3.Checked = false;
            isResetting = false;
        }

        private void CheckBox3_CheckedChanged(object sender, EventArgs e)
        {
            if (ExportPersonChange != null)
                ExportPersonChange(CheckBox3.Checked ? 1 : 0);
        }

        private static Panel ValueWithLink(Label value, LinkLabel link, string linkText)
        {
            Panel panel = new Panel();
            panel.Height = 22;
            value.Dock = DockStyle.Left;
            value.Width = 160;
            value.TextAlign = ContentAlignment.MiddleLeft;
            link.Dock = DockStyle.Left;
            link.AutoSize = true;
            link.Text = linkText;
            link.TextAlign = ContentAlignment.MiddleLeft;
            panel.Controls.Add(link);
            panel.Controls.Add(value);
            return panel;
        }

        private void InitializeComponent()
        {
            this.ComboBox1 = new ComboBox();
            this.comboBox6 = new ComboBox();
            this.comboBox7 = new ComboBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.LinkLabel1 = new LinkLabel();
            this.LinkLabel2 = new LinkLabel();
            this.CheckBox3 = new CheckBox();
            this.panel29 = new Panel();
            this.SuspendLayout();
            this.table = ModuleLayout.Table(this, 210);
            ModuleLayout.Row(this.table, "Exportovat:", ModuleLayout.List(this.ComboBox1, "Neexportovat", "Každých 30 minut", "Každou hodinu", "Každé 2 hodiny", "Každé 4 hodiny",
                "Každých 12 hodin", "Jednou denně", "Každých 32 hodin", "Každé 2 dny", "Každé 3 dny", "Každé 4 dny", "Každých 5 dní", "Každých 6 dní", "Jednou týdně"));
            ModuleLayout.Row(this.table, "Příští export:", ValueWithLink(this.label2, this.LinkLabel2, "Exportovat při příští aktualizaci"));
            ModuleLayout.Row(this.table, "Poslední export:", this.label3);
            ModuleLayout.Row(this.table, "Poslední exportované ID:", ValueWithLink(this.label4, this.LinkLabel1, "Resetovat (exportovat vše znovu)"));
            // panel29: the list of the account system, hidden by the hosts without it
            Label userCaption = new Label();
            userCaption.Dock = DockStyle.Left;
            userCaption.Text = "Seznam:";
            userCaption.TextAlign = ContentAlignment.MiddleLeft;
            userCaption.Width = 204;
            this.comboBox7.Dock = DockStyle.Fill;
            this.comboBox7.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panel29.Controls.Add(this.comboBox7);
            this.panel29.Controls.Add(userCaption);
            this.panel29.Height = 26;
            this.panel29.Name = "panel29";
            this.table.RowCount++;
            this.table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.table.Controls.Add(this.panel29, 0, this.table.RowCount - 1);
            this.table.SetColumnSpan(this.panel29, 2);
            this.panel29.Dock = DockStyle.Fill;
            ModuleLayout.Row(this.table, "Skupina:", ModuleLayout.List(this.comboBox6));
            this.CheckBox3.Text = "Exportovat změny osob (dlužníků)";
            this.CheckBox3.CheckedChanged += new EventHandler(this.CheckBox3_CheckedChanged);
            ModuleLayout.Row(this.table, "", this.CheckBox3);
            this.ComboBox1.SelectedIndex = 0;
            this.Name = "ExportBaseSettings";
            this.Size = new Size(760, 190);
            this.ResumeLayout(false);
        }
    }
}
