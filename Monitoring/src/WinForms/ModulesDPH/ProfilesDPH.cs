using System;
using System.Drawing;
using System.Windows.Forms;
using Monitoring.WinForms.Modules;

namespace Monitoring.WinForms.ModulesDPH
{
    /// <summary>
    /// Profile list for screens with two kinds of profile in one list (file or database). The host
    /// fills comboBox2 with the kinds; it shows the kind of the selected profile and can be changed
    /// only while a new profile is being named.
    /// </summary>
    public class ProfilesDPH : Profiles
    {
        public delegate void TypeSelectionChangedHandler(int typeIndex);

        public event TypeSelectionChangedHandler TypeSelectionChanged;

        public ComboBox comboBox2;
        internal Panel panel3;
        internal Label label2;

        public ProfilesDPH()
        {
            this.comboBox2 = new ComboBox();
            this.panel3 = new Panel();
            this.label2 = new Label();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            this.label2.Dock = DockStyle.Left;
            this.label2.Text = "Typ profilu:";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            this.label2.Width = 100;
            this.comboBox2.Dock = DockStyle.Left;
            this.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox2.Enabled = false;
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Width = 300;
            this.comboBox2.SelectedIndexChanged += new EventHandler(this.comboBox2_SelectedIndexChanged);
            this.panel3.Controls.Add(this.comboBox2);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Height = 32;
            this.panel3.Padding = new Padding(0, 0, 0, 6);
            this.panel3.Name = "panel3";
            this.Controls.Add(this.panel3);
            this.Name = "ProfilesDPH";
            this.Size = new Size(782, 153);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void NameEditing(bool adding)
        {
            comboBox2.Enabled = adding;
        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBox2.SelectedIndex >= 0 && TypeSelectionChanged != null)
                TypeSelectionChanged(comboBox2.SelectedIndex);
        }
    }
}
