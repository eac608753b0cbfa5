/*
 * Collects an export's format, target file and event scope. It turns the radio buttons'
 * CheckedChanged into two typed events, one per radio pair. Each pair shares a handler that
 * reports only the button becoming checked, so switching raises one event. The browse button reads
 * the checked format to choose the save dialog's filter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Settings of an export to a file: the format (RadioButton1 XML, RadioButton2 CSV, reported as
    /// "XML"/"CSV" through FileTypeChanged), the file (TextBox17), and which events
    /// (RadioButton3 all = 0, RadioButton4 only new = 1, reported through ExportWhichEvents).
    /// </summary>
    public class ExportFileGUI : UserControl
    {
        public delegate void FileTypeChangedHandler(string fileType);
        public delegate void ExportWhichEventsHandler(int type);

        public event FileTypeChangedHandler FileTypeChanged;
        public event ExportWhichEventsHandler ExportWhichEvents;

        /// <summary>
        /// Set only while reset() runs; it is public, so subscribers can read it.
        /// </summary>
        public bool isResetting = false;

        public RadioButton RadioButton1;
        public RadioButton RadioButton2;
        public RadioButton RadioButton3;
        public RadioButton RadioButton4;
        public TextBox TextBox17;
        public Button Button1;
        public SaveFileDialog SaveFileDialog1;

        public ExportFileGUI()
        {
            InitializeComponent();
        }

        public void reset()
        {
            isResetting = true;
            RadioButton1.Checked = false;
            RadioButton2.Checked = false;
            RadioButton3.Checked = false;
            RadioButton4.Checked = false;
            TextBox17.Text = "";
            isResetting = false;
        }

        private void FileType_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton radio = (RadioButton)sender;
            // Unchecking the other button also raises CheckedChanged, and the Checked test drops
            // it. With no subscriber, nothing is raised.
            if (radio.Checked && FileTypeChanged != null)
                FileTypeChanged(radio == RadioButton1 ? "XML" : "CSV");
        }

        private void WhichEvents_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton radio = (RadioButton)sender;
            if (radio.Checked && ExportWhichEvents != null)
                ExportWhichEvents(radio == RadioButton3 ? 0 : 1);
        }

        /// <summary>Procházet: the file the export is written to.</summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            // With neither format checked, as after reset(), the XML filter is offered.
            SaveFileDialog1.Filter = RadioButton2.Checked ? "CSV soubor (*.csv)|*.csv" : "XML soubor (*.xml)|*.xml";
            // The dialog opens on the path already typed.
            SaveFileDialog1.FileName = TextBox17.Text;
            if (SaveFileDialog1.ShowDialog(this) == DialogResult.OK)
                TextBox17.Text = SaveFileDialog1.FileName;
        }

        private static Panel Pair(RadioButton first, string firstText, RadioButton second, string secondText)
        {
            Panel panel = new Panel();
            panel.Height = 26;
            first.Text = firstText;
            second.Text = secondText;
            // Docked controls added later are docked first, so adding second before first leaves
            // first at the left edge.
            foreach (RadioButton radio in new[] { second, first })
            {
                radio.Dock = DockStyle.Left;
                radio.Width = 220;
                panel.Controls.Add(radio);
            }
            return panel;
        }

        private void InitializeComponent()
        {
            this.RadioButton1 = new RadioButton();
            this.RadioButton2 = new RadioButton();
            this.RadioButton3 = new RadioButton();
            this.RadioButton4 = new RadioButton();
            this.TextBox17 = new TextBox();
            this.Button1 = new Button();
            this.SaveFileDialog1 = new SaveFileDialog();
            this.SuspendLayout();
            TableLayoutPanel table = ModuleLayout.Table(this, 210);
            ModuleLayout.Row(table, "Formát souboru:", Pair(this.RadioButton1, "XML", this.RadioButton2, "CSV"));
            Panel path = new Panel();
            path.Height = 26;
            this.TextBox17.Dock = DockStyle.Fill;
            this.Button1.Dock = DockStyle.Right;
            this.Button1.Text = "Procházet...";
            this.Button1.Width = 100;
            this.Button1.Click += new EventHandler(this.Button1_Click);
            path.Controls.Add(this.TextBox17);
            path.Controls.Add(this.Button1);
            ModuleLayout.Row(table, "Soubor:", path);
            ModuleLayout.Row(table, "Exportovat:", Pair(this.RadioButton3, "Všechny události", this.RadioButton4, "Pouze nové události"));
            this.RadioButton1.CheckedChanged += new EventHandler(this.FileType_CheckedChanged);
            this.RadioButton2.CheckedChanged += new EventHandler(this.FileType_CheckedChanged);
            this.RadioButton3.CheckedChanged += new EventHandler(this.WhichEvents_CheckedChanged);
            this.RadioButton4.CheckedChanged += new EventHandler(this.WhichEvents_CheckedChanged);
            this.Name = "ExportFileGUI";
            this.Size = new Size(767, 111);
            this.ResumeLayout(false);
        }
    }
}
