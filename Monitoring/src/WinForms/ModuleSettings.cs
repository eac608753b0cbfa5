/*
 * Shows a fixed-size dialog listing eight optional modules in three groups, where each row has a
 * checkbox that switches the module on and a button that opens that module's own settings dialog.
 * The on/off state lives in the shared Settings store, one key per module, stored as "1" or "0".
 * The constructor builds the controls and then copies the stored values onto the checkboxes. Each
 * checkbox handler enables or disables its row's label-and-button panel and writes the new state
 * back at once, so there is no separate save step.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    public class ModuleSettings : Form
    {
        /// <summary>
        /// Designer controls. Each module row is an outer panel holding a narrow panel with the
        /// checkbox and an inner panel with the label and Settings button; only the inner panel is
        /// toggled by the checkbox.
        /// </summary>
        private Panel panel4;
        private Panel panel6;
        private Label label1;
        private Panel panel30;
        private Label label9;
        private Panel panel29;
        private Panel panel28;
        private Button button1;
        private Panel panel3;
        private Panel panel21;
        private Panel panel22;
        private Label label8;
        private Button button7;
        private Panel panel23;
        private CheckBox checkBox6;
        private Panel panel18;
        private Panel panel19;
        private Label label7;
        private Button button6;
        private Panel panel20;
        private CheckBox checkBox5;
        private Panel panel2;
        private Label label2;
        private Panel panel1;
        private Panel panel15;
        private Panel panel16;
        private Label label6;
        private Button button5;
        private Panel panel17;
        private CheckBox checkBox4;
        private Panel panel12;
        private Panel panel13;
        private Label label4;
        private Button button4;
        private Panel panel14;
        private CheckBox checkBox3;
        private Panel panel9;
        private Panel panel10;
        private Label label3;
        private Button button3;
        private Panel panel11;
        private CheckBox checkBox2;
        private Panel panel5;
        private Panel panel8;
        private Label label5;
        private Button button2;
        private Panel panel7;
        private CheckBox checkBox1;
        private Panel panel24;
        private Panel panel25;
        private Panel panel26;
        private Label label10;
        private Button button8;
        private Panel panel27;
        private CheckBox checkBox7;
        private Panel panel31;
        private Panel panel32;
        private Label label11;
        private Button button9;
        private Panel panel33;
        private CheckBox checkBox8;
        private Panel panel34;
        private Label label12;
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components = null;

        public ModuleSettings()
        {
            // Must run first, because the checkboxes read below are created here.
            this.InitializeComponent();

            // A missing key leaves the box unchecked. Setting Checked to true raises
            // CheckedChanged, which enables the row and writes the same "1" back. A stored "0", or
            // any value other than "1", leaves the box false as it already was, so no event fires
            // and the row keeps its designer default of disabled.
            if (Settings.GetValue("MIR_Module1") != null) this.checkBox1.Checked = Settings.GetValue("MIR_Module1").Equals("1") ? true : false;
            if (Settings.GetValue("MIR_Module2") != null) this.checkBox2.Checked = Settings.GetValue("MIR_Module2").Equals("1") ? true : false;
            if (Settings.GetValue("MIR_Module3") != null) this.checkBox3.Checked = Settings.GetValue("MIR_Module3").Equals("1") ? true : false;
            if (Settings.GetValue("MIR_Module4") != null) this.checkBox4.Checked = Settings.GetValue("MIR_Module4").Equals("1") ? true : false;
            if (Settings.GetValue("DPH_ModuleImport") != null) this.checkBox5.Checked = Settings.GetValue("DPH_ModuleImport").Equals("1") ? true : false;
            if (Settings.GetValue("DPH_ModuleExport") != null) this.checkBox6.Checked = Settings.GetValue("DPH_ModuleExport").Equals("1") ? true : false;
            // The two ZP keys map crosswise to the box numbers: checkBox8 is import and checkBox7
            // is export. This matches the layout, where checkBox8's row sits above checkBox7's.
            if (Settings.GetValue("ZP_ModuleImport") != null) this.checkBox8.Checked = Settings.GetValue("ZP_ModuleImport").Equals("1") ? true : false;
            if (Settings.GetValue("ZP_ModuleExport") != null) this.checkBox7.Checked = Settings.GetValue("ZP_ModuleExport").Equals("1") ? true : false;
        }

        /// <summary>
        /// Every checkbox handler follows this pattern: enable the paired inner panel so its
        /// Settings button is clickable only while the module is on, then persist the state
        /// immediately.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            this.panel8.Enabled = this.checkBox1.Checked;
            Settings.SetValue("MIR_Module1", this.checkBox1.Checked ? "1" : "0");
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            this.panel10.Enabled = this.checkBox2.Checked;
            Settings.SetValue("MIR_Module2", this.checkBox2.Checked ? "1" : "0");
        }

        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            this.panel13.Enabled = this.checkBox3.Checked;
            Settings.SetValue("MIR_Module3", this.checkBox3.Checked ? "1" : "0");
        }

        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            this.panel16.Enabled = this.checkBox4.Checked;
            Settings.SetValue("MIR_Module4", this.checkBox4.Checked ? "1" : "0");
        }

        private void checkBox5_CheckedChanged(object sender, EventArgs e)
        {
            this.panel19.Enabled = this.checkBox5.Checked;
            Settings.SetValue("DPH_ModuleImport", this.checkBox5.Checked ? "1" : "0");
        }

        private void checkBox6_CheckedChanged(object sender, EventArgs e)
        {
            this.panel22.Enabled = this.checkBox6.Checked;
            Settings.SetValue("DPH_ModuleExport", this.checkBox6.Checked ? "1" : "0");
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Opens modally with this form as owner, and returns only after that dialog closes.
            Modules.MIRImportFile frm = new Modules.MIRImportFile();
            frm.ShowDialog(this);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Modules.MIRImportDatabase frm = new Modules.MIRImportDatabase();
            frm.ShowDialog(this);
        }

        private void button4_Click(object sender, EventArgs e)
        {
            Modules.MIRExportFileEmail frm = new Modules.MIRExportFileEmail();
            frm.ShowDialog(this);
        }

        private void button6_Click(object sender, EventArgs e)
        {
            ModulesDPH.DPHImport frm = new ModulesDPH.DPHImport();
            frm.ShowDialog(this);
        }

        private void button7_Click(object sender, EventArgs e)
        {
            ModulesDPH.DPHExport frm = new ModulesDPH.DPHExport();
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Only closes the form; the checkbox states were already saved when toggled.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button5_Click(object sender, EventArgs e)
        {
            Modules.MIRExportDatabase frm = new Modules.MIRExportDatabase();
            frm.ShowDialog(this);
        }

        private void button9_Click(object sender, EventArgs e)
        {
            Modules.ZPImport frm = new Modules.ZPImport();
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Pairs with panel32, the upper row of the last group.
        /// </summary>
        private void checkBox8_CheckedChanged(object sender, EventArgs e)
        {
            this.panel32.Enabled = this.checkBox8.Checked;
            Settings.SetValue("ZP_ModuleImport", this.checkBox8.Checked ? "1" : "0");
        }

        private void checkBox7_CheckedChanged(object sender, EventArgs e)
        {
            this.panel26.Enabled = this.checkBox7.Checked;
            Settings.SetValue("ZP_ModuleExport", this.checkBox7.Checked ? "1" : "0");
        }

        private void button8_Click(object sender, EventArgs e)
        {
            Modules.ZPExport frm = new Modules.ZPExport();
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Releases the component container when disposing explicitly, then lets Form dispose the
        /// controls.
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
        /// Builds the layout by docking. For Dock Top siblings, the control added last is placed
        /// highest, so panel30's heading, added last to panel29, ends up at the top, and the groups
        /// appear in reverse of their add order. Every inner row panel starts with Enabled set to
        /// false until the constructor or a checkbox turns it on. The minimum and maximum size are
        /// both 600x549, so the form cannot be resized.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ModuleSettings));
            this.panel4 = new Panel();
            this.panel6 = new Panel();
            this.label1 = new Label();
            this.panel30 = new Panel();
            this.label9 = new Label();
            this.panel29 = new Panel();
            this.panel24 = new Panel();
            this.panel25 = new Panel();
            this.panel26 = new Panel();
            this.label10 = new Label();
            this.button8 = new Button();
            this.panel27 = new Panel();
            this.checkBox7 = new CheckBox();
            this.panel31 = new Panel();
            this.panel32 = new Panel();
            this.label11 = new Label();
            this.button9 = new Button();
            this.panel33 = new Panel();
            this.checkBox8 = new CheckBox();
            this.panel34 = new Panel();
            this.label12 = new Label();
            this.panel3 = new Panel();
            this.panel21 = new Panel();
            this.panel22 = new Panel();
            this.label8 = new Label();
            this.button7 = new Button();
            this.panel23 = new Panel();
            this.checkBox6 = new CheckBox();
            this.panel18 = new Panel();
            this.panel19 = new Panel();
            this.label7 = new Label();
            this.button6 = new Button();
            this.panel20 = new Panel();
            this.checkBox5 = new CheckBox();
            this.panel2 = new Panel();
            this.label2 = new Label();
            this.panel1 = new Panel();
            this.panel15 = new Panel();
            this.panel16 = new Panel();
            this.label6 = new Label();
            this.button5 = new Button();
            this.panel17 = new Panel();
            this.checkBox4 = new CheckBox();
            this.panel12 = new Panel();
            this.panel13 = new Panel();
            this.label4 = new Label();
            this.button4 = new Button();
            this.panel14 = new Panel();
            this.checkBox3 = new CheckBox();
            this.panel9 = new Panel();
            this.panel10 = new Panel();
            this.label3 = new Label();
            this.button3 = new Button();
            this.panel11 = new Panel();
            this.checkBox2 = new CheckBox();
            this.panel5 = new Panel();
            this.panel8 = new Panel();
            this.label5 = new Label();
            this.button2 = new Button();
            this.panel7 = new Panel();
            this.checkBox1 = new CheckBox();
            this.panel28 = new Panel();
            this.button1 = new Button();
            this.panel4.SuspendLayout();
            this.panel30.SuspendLayout();
            this.panel29.SuspendLayout();
            this.panel24.SuspendLayout();
            this.panel25.SuspendLayout();
            this.panel26.SuspendLayout();
            this.panel27.SuspendLayout();
            this.panel31.SuspendLayout();
            this.panel32.SuspendLayout();
            this.panel33.SuspendLayout();
            this.panel34.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel21.SuspendLayout();
            this.panel22.SuspendLayout();
            this.panel23.SuspendLayout();
            this.panel18.SuspendLayout();
            this.panel19.SuspendLayout();
            this.panel20.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel15.SuspendLayout();
            this.panel16.SuspendLayout();
            this.panel17.SuspendLayout();
            this.panel12.SuspendLayout();
            this.panel13.SuspendLayout();
            this.panel14.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel28.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel4
            // 
            this.panel4.BackgroundImage = ((Image)(resources.GetObject("panel4.BackgroundImage")));
            this.panel4.BackgroundImageLayout = ImageLayout.Stretch;
            this.panel4.Controls.Add(this.panel6);
            this.panel4.Controls.Add(this.label1);
            this.panel4.Dock = DockStyle.Top;
            this.panel4.Location = new Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(584, 47);
            this.panel4.TabIndex = 4;
            // 
            // panel6
            // 
            this.panel6.BackColor = Color.Black;
            this.panel6.Dock = DockStyle.Bottom;
            this.panel6.Location = new Point(0, 46);
            this.panel6.Name = "panel6";
            this.panel6.Size = new Size(584, 1);
            this.panel6.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Arial", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(10, 10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(176, 24);
            this.label1.TabIndex = 1;
            this.label1.Text = "Nastavení modulů";
            // 
            // panel30
            // 
            this.panel30.Controls.Add(this.label9);
            this.panel30.Dock = DockStyle.Top;
            this.panel30.Location = new Point(0, 0);
            this.panel30.Name = "panel30";
            this.panel30.Padding = new Padding(10, 0, 0, 0);
            this.panel30.Size = new Size(584, 37);
            this.panel30.TabIndex = 5;
            // 
            // label9
            // 
            this.label9.Dock = DockStyle.Fill;
            this.label9.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label9.Location = new Point(10, 0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(574, 37);
            this.label9.TabIndex = 22;
            this.label9.Text = "Monitoring insolvenčního rejstříku:";
            this.label9.TextAlign = ContentAlignment.BottomLeft;
            // 
            // panel29
            // 
            this.panel29.Controls.Add(this.panel24);
            this.panel29.Controls.Add(this.panel34);
            this.panel29.Controls.Add(this.panel3);
            this.panel29.Controls.Add(this.panel2);
            this.panel29.Controls.Add(this.panel1);
            this.panel29.Controls.Add(this.panel30);
            this.panel29.Dock = DockStyle.Fill;
            this.panel29.Location = new Point(0, 47);
            this.panel29.Name = "panel29";
            this.panel29.Size = new Size(584, 410);
            this.panel29.TabIndex = 29;
            // 
            // panel24
            // 
            this.panel24.Controls.Add(this.panel25);
            this.panel24.Controls.Add(this.panel31);
            this.panel24.Dock = DockStyle.Top;
            this.panel24.Location = new Point(0, 335);
            this.panel24.Name = "panel24";
            this.panel24.Size = new Size(584, 75);
            this.panel24.TabIndex = 9;
            // 
            // panel25
            // 
            this.panel25.Controls.Add(this.panel26);
            this.panel25.Controls.Add(this.panel27);
            this.panel25.Dock = DockStyle.Top;
            this.panel25.Location = new Point(0, 37);
            this.panel25.Name = "panel25";
            this.panel25.Padding = new Padding(10, 0, 0, 0);
            this.panel25.Size = new Size(584, 37);
            this.panel25.TabIndex = 8;
            // 
            // panel26
            // 
            this.panel26.Controls.Add(this.label10);
            this.panel26.Controls.Add(this.button8);
            this.panel26.Dock = DockStyle.Fill;
            this.panel26.Enabled = false;
            this.panel26.Location = new Point(45, 0);
            this.panel26.Name = "panel26";
            this.panel26.Padding = new Padding(0, 5, 5, 5);
            this.panel26.Size = new Size(539, 37);
            this.panel26.TabIndex = 24;
            // 
            // label10
            // 
            this.label10.Dock = DockStyle.Fill;
            this.label10.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.label10.Location = new Point(0, 5);
            this.label10.Name = "label10";
            this.label10.Size = new Size(410, 27);
            this.label10.TabIndex = 22;
            this.label10.Text = "Modul automatického exportu výsledků";
            this.label10.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button8
            // 
            this.button8.Dock = DockStyle.Right;
            this.button8.Location = new Point(410, 5);
            this.button8.Name = "button8";
            this.button8.Size = new Size(124, 27);
            this.button8.TabIndex = 23;
            this.button8.Text = "Nastavení";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Click += new EventHandler(this.button8_Click);
            // 
            // panel27
            // 
            this.panel27.Controls.Add(this.checkBox7);
            this.panel27.Dock = DockStyle.Left;
            this.panel27.Location = new Point(10, 0);
            this.panel27.Name = "panel27";
            this.panel27.Padding = new Padding(10, 2, 10, 0);
            this.panel27.Size = new Size(35, 37);
            this.panel27.TabIndex = 23;
            // 
            // checkBox7
            // 
            this.checkBox7.AutoSize = true;
            this.checkBox7.Dock = DockStyle.Fill;
            this.checkBox7.Location = new Point(10, 2);
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.Size = new Size(15, 35);
            this.checkBox7.TabIndex = 0;
            this.checkBox7.UseVisualStyleBackColor = true;
            this.checkBox7.CheckedChanged += new EventHandler(this.checkBox7_CheckedChanged);
            // 
            // panel31
            // 
            this.panel31.Controls.Add(this.panel32);
            this.panel31.Controls.Add(this.panel33);
            this.panel31.Dock = DockStyle.Top;
            this.panel31.Location = new Point(0, 0);
            this.panel31.Name = "panel31";
            this.panel31.Padding = new Padding(10, 0, 0, 0);
            this.panel31.Size = new Size(584, 37);
            this.panel31.TabIndex = 7;
            // 
            // panel32
            // 
            this.panel32.Controls.Add(this.label11);
            this.panel32.Controls.Add(this.button9);
            this.panel32.Dock = DockStyle.Fill;
            this.panel32.Enabled = false;
            this.panel32.Location = new Point(45, 0);
            this.panel32.Name = "panel32";
            this.panel32.Padding = new Padding(0, 5, 5, 5);
            this.panel32.Size = new Size(539, 37);
            this.panel32.TabIndex = 24;
            // 
            // label11
            // 
            this.label11.Dock = DockStyle.Fill;
            this.label11.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.label11.Location = new Point(0, 5);
            this.label11.Name = "label11";
            this.label11.Size = new Size(410, 27);
            this.label11.TabIndex = 22;
            this.label11.Text = "Modul automatického importu identifikátorů";
            this.label11.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button9
            // 
            this.button9.Dock = DockStyle.Right;
            this.button9.Location = new Point(410, 5);
            this.button9.Name = "button9";
            this.button9.Size = new Size(124, 27);
            this.button9.TabIndex = 23;
            this.button9.Text = "Nastavení";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Click += new EventHandler(this.button9_Click);
            // 
            // panel33
            // 
            this.panel33.Controls.Add(this.checkBox8);
            this.panel33.Dock = DockStyle.Left;
            this.panel33.Location = new Point(10, 0);
            this.panel33.Name = "panel33";
            this.panel33.Padding = new Padding(10, 2, 10, 0);
            this.panel33.Size = new Size(35, 37);
            this.panel33.TabIndex = 23;
            // 
            // checkBox8
            // 
            this.checkBox8.AutoSize = true;
            this.checkBox8.Dock = DockStyle.Fill;
            this.checkBox8.Location = new Point(10, 2);
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.Size = new Size(15, 35);
            this.checkBox8.TabIndex = 0;
            this.checkBox8.UseVisualStyleBackColor = true;
            this.checkBox8.CheckedChanged += new EventHandler(this.checkBox8_CheckedChanged);
            // 
            // panel34
            // 
            this.panel34.Controls.Add(this.label12);
            this.panel34.Dock = DockStyle.Top;
            this.panel34.Location = new Point(0, 298);
            this.panel34.Name = "panel34";
            this.panel34.Padding = new Padding(10, 0, 0, 0);
            this.panel34.Size = new Size(584, 37);
            this.panel34.TabIndex = 23;
            // 
            // label12
            // 
            this.label12.Dock = DockStyle.Fill;
            this.label12.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label12.Location = new Point(10, 0);
            this.label12.Name = "label12";
            this.label12.Size = new Size(574, 37);
            this.label12.TabIndex = 22;
            this.label12.Text = "Monitoring dlužníků zdravotních pojišťoven:";
            this.label12.TextAlign = ContentAlignment.BottomLeft;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panel21);
            this.panel3.Controls.Add(this.panel18);
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Location = new Point(0, 223);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(584, 75);
            this.panel3.TabIndex = 8;
            // 
            // panel21
            // 
            this.panel21.Controls.Add(this.panel22);
            this.panel21.Controls.Add(this.panel23);
            this.panel21.Dock = DockStyle.Top;
            this.panel21.Location = new Point(0, 37);
            this.panel21.Name = "panel21";
            this.panel21.Padding = new Padding(10, 0, 0, 0);
            this.panel21.Size = new Size(584, 37);
            this.panel21.TabIndex = 8;
            // 
            // panel22
            // 
            this.panel22.Controls.Add(this.label8);
            this.panel22.Controls.Add(this.button7);
            this.panel22.Dock = DockStyle.Fill;
            this.panel22.Enabled = false;
            this.panel22.Location = new Point(45, 0);
            this.panel22.Name = "panel22";
            this.panel22.Padding = new Padding(0, 5, 5, 5);
            this.panel22.Size = new Size(539, 37);
            this.panel22.TabIndex = 24;
            // 
            // label8
            // 
            this.label8.Dock = DockStyle.Fill;
            this.label8.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.label8.Location = new Point(0, 5);
            this.label8.Name = "label8";
            this.label8.Size = new Size(410, 27);
            this.label8.TabIndex = 22;
            this.label8.Text = "Modul automatického exportu výsledků";
            this.label8.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button7
            // 
            this.button7.Dock = DockStyle.Right;
            this.button7.Location = new Point(410, 5);
            this.button7.Name = "button7";
            this.button7.Size = new Size(124, 27);
            this.button7.TabIndex = 23;
            this.button7.Text = "Nastavení";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new EventHandler(this.button7_Click);
            // 
            // panel23
            // 
            this.panel23.Controls.Add(this.checkBox6);
            this.panel23.Dock = DockStyle.Left;
            this.panel23.Location = new Point(10, 0);
            this.panel23.Name = "panel23";
            this.panel23.Padding = new Padding(10, 2, 10, 0);
            this.panel23.Size = new Size(35, 37);
            this.panel23.TabIndex = 23;
            // 
            // checkBox6
            // 
            this.checkBox6.AutoSize = true;
            this.checkBox6.Dock = DockStyle.Fill;
            this.checkBox6.Location = new Point(10, 2);
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.Size = new Size(15, 35);
            this.checkBox6.TabIndex = 0;
            this.checkBox6.UseVisualStyleBackColor = true;
            this.checkBox6.CheckedChanged += new EventHandler(this.checkBox6_CheckedChanged);
            // 
            // panel18
            // 
            this.panel18.Controls.Add(this.panel19);
            this.panel18.Controls.Add(this.panel20);
            this.panel18.Dock = DockStyle.Top;
            this.panel18.Location = new Point(0, 0);
            this.panel18.Name = "panel18";
            this.panel18.Padding = new Padding(10, 0, 0, 0);
            this.panel18.Size = new Size(584, 37);
            this.panel18.TabIndex = 7;
            // 
            // panel19
            // 
            this.panel19.Controls.Add(this.label7);
            this.panel19.Controls.Add(this.button6);
            this.panel19.Dock = DockStyle.Fill;
            this.panel19.Enabled = false;
            this.panel19.Location = new Point(45, 0);
            this.panel19.Name = "panel19";
            this.panel19.Padding = new Padding(0, 5, 5, 5);
            this.panel19.Size = new Size(539, 37);
            this.panel19.TabIndex = 24;
            // 
            // label7
            // 
            this.label7.Dock = DockStyle.Fill;
            this.label7.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.label7.Location = new Point(0, 5);
            this.label7.Name = "label7";
            this.label7.Size = new Size(410, 27);
            this.label7.TabIndex = 22;
            this.label7.Text = "Modul automatického importu identifikátorů";
            this.label7.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button6
            // 
            this.button6.Dock = DockStyle.Right;
            this.button6.Location = new Point(410, 5);
            this.button6.Name = "button6";
            this.button6.Size = new Size(124, 27);
            this.button6.TabIndex = 23;
            this.button6.Text = "Nastavení";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new EventHandler(this.button6_Click);
            // 
            // panel20
            // 
            this.panel20.Controls.Add(this.checkBox5);
            this.panel20.Dock = DockStyle.Left;
            this.panel20.Location = new Point(10, 0);
            this.panel20.Name = "panel20";
            this.panel20.Padding = new Padding(10, 2, 10, 0);
            this.panel20.Size = new Size(35, 37);
            this.panel20.TabIndex = 23;
            // 
            // checkBox5
            // 
            this.checkBox5.AutoSize = true;
            this.checkBox5.Dock = DockStyle.Fill;
            this.checkBox5.Location = new Point(10, 2);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new Size(15, 35);
            this.checkBox5.TabIndex = 0;
            this.checkBox5.UseVisualStyleBackColor = true;
            this.checkBox5.CheckedChanged += new EventHandler(this.checkBox5_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label2);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(0, 186);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new Padding(10, 0, 0, 0);
            this.panel2.Size = new Size(584, 37);
            this.panel2.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.Dock = DockStyle.Fill;
            this.label2.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label2.Location = new Point(10, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(574, 37);
            this.label2.TabIndex = 22;
            this.label2.Text = "Monitoring nespolehlivých plátců DPH:";
            this.label2.TextAlign = ContentAlignment.BottomLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel15);
            this.panel1.Controls.Add(this.panel12);
            this.panel1.Controls.Add(this.panel9);
            this.panel1.Controls.Add(this.panel5);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 37);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(584, 149);
            this.panel1.TabIndex = 6;
            // 
            // panel15
            // 
            this.panel15.Controls.Add(this.panel16);
            this.panel15.Controls.Add(this.panel17);
            this.panel15.Dock = DockStyle.Top;
            this.panel15.Location = new Point(0, 111);
            this.panel15.Name = "panel15";
            this.panel15.Padding = new Padding(10, 0, 0, 0);
            this.panel15.Size = new Size(584, 37);
            this.panel15.TabIndex = 9;
            // 
            // panel16
            // 
            this.panel16.Controls.Add(this.label6);
            this.panel16.Controls.Add(this.button5);
            this.panel16.Dock = DockStyle.Fill;
            this.panel16.Enabled = false;
            this.panel16.Location = new Point(45, 0);
            this.panel16.Name = "panel16";
            this.panel16.Padding = new Padding(0, 5, 5, 5);
            this.panel16.Size = new Size(539, 37);
            this.panel16.TabIndex = 24;
            // 
            // label6
            // 
            this.label6.Dock = DockStyle.Fill;
            this.label6.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.label6.Location = new Point(0, 5);
            this.label6.Name = "label6";
            this.label6.Size = new Size(410, 27);
            this.label6.TabIndex = 22;
            this.label6.Text = "Modul automatického exportu do databáze";
            this.label6.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button5
            // 
            this.button5.Dock = DockStyle.Right;
            this.button5.Location = new Point(410, 5);
            this.button5.Name = "button5";
            this.button5.Size = new Size(124, 27);
            this.button5.TabIndex = 23;
            this.button5.Text = "Nastavení";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new EventHandler(this.button5_Click);
            // 
            // panel17
            // 
            this.panel17.Controls.Add(this.checkBox4);
            this.panel17.Dock = DockStyle.Left;
            this.panel17.Location = new Point(10, 0);
            this.panel17.Name = "panel17";
            this.panel17.Padding = new Padding(10, 2, 10, 0);
            this.panel17.Size = new Size(35, 37);
            this.panel17.TabIndex = 23;
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Dock = DockStyle.Fill;
            this.checkBox4.Location = new Point(10, 2);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new Size(15, 35);
            this.checkBox4.TabIndex = 0;
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.CheckedChanged += new EventHandler(this.checkBox4_CheckedChanged);
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.panel13);
            this.panel12.Controls.Add(this.panel14);
            this.panel12.Dock = DockStyle.Top;
            this.panel12.Location = new Point(0, 74);
            this.panel12.Name = "panel12";
            this.panel12.Padding = new Padding(10, 0, 0, 0);
            this.panel12.Size = new Size(584, 37);
            this.panel12.TabIndex = 8;
            // 
            // panel13
            // 
            this.panel13.Controls.Add(this.label4);
            this.panel13.Controls.Add(this.button4);
            this.panel13.Dock = DockStyle.Fill;
            this.panel13.Enabled = false;
            this.panel13.Location = new Point(45, 0);
            this.panel13.Name = "panel13";
            this.panel13.Padding = new Padding(0, 5, 5, 5);
            this.panel13.Size = new Size(539, 37);
            this.panel13.TabIndex = 24;
            // 
            // label4
            // 
            this.label4.Dock = DockStyle.Fill;
            this.label4.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.label4.Location = new Point(0, 5);
            this.label4.Name = "label4";
            this.label4.Size = new Size(410, 27);
            this.label4.TabIndex = 22;
            this.label4.Text = "Modul automatického exportu do emailu/souboru";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button4
            // 
            this.button4.Dock = DockStyle.Right;
            this.button4.Location = new Point(410, 5);
            this.button4.Name = "button4";
            this.button4.Size = new Size(124, 27);
            this.button4.TabIndex = 23;
            this.button4.Text = "Nastavení";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // panel14
            // 
            this.panel14.Controls.Add(this.checkBox3);
            this.panel14.Dock = DockStyle.Left;
            this.panel14.Location = new Point(10, 0);
            this.panel14.Name = "panel14";
            this.panel14.Padding = new Padding(10, 2, 10, 0);
            this.panel14.Size = new Size(35, 37);
            this.panel14.TabIndex = 23;
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Dock = DockStyle.Fill;
            this.checkBox3.Location = new Point(10, 2);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new Size(15, 35);
            this.checkBox3.TabIndex = 0;
            this.checkBox3.UseVisualStyleBackColor = true;
            this.checkBox3.CheckedChanged += new EventHandler(this.checkBox3_CheckedChanged);
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.panel10);
            this.panel9.Controls.Add(this.panel11);
            this.panel9.Dock = DockStyle.Top;
            this.panel9.Location = new Point(0, 37);
            this.panel9.Name = "panel9";
            this.panel9.Padding = new Padding(10, 0, 0, 0);
            this.panel9.Size = new Size(584, 37);
            this.panel9.TabIndex = 7;
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.label3);
            this.panel10.Controls.Add(this.button3);
            this.panel10.Dock = DockStyle.Fill;
            this.panel10.Enabled = false;
            this.panel10.Location = new Point(45, 0);
            this.panel10.Name = "panel10";
            this.panel10.Padding = new Padding(0, 5, 5, 5);
            this.panel10.Size = new Size(539, 37);
            this.panel10.TabIndex = 24;
            // 
            // label3
            // 
            this.label3.Dock = DockStyle.Fill;
            this.label3.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.label3.Location = new Point(0, 5);
            this.label3.Name = "label3";
            this.label3.Size = new Size(410, 27);
            this.label3.TabIndex = 22;
            this.label3.Text = "Modul automatického importu identifikátorů z databáze";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button3
            // 
            this.button3.Dock = DockStyle.Right;
            this.button3.Location = new Point(410, 5);
            this.button3.Name = "button3";
            this.button3.Size = new Size(124, 27);
            this.button3.TabIndex = 23;
            this.button3.Text = "Nastavení";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // panel11
            // 
            this.panel11.Controls.Add(this.checkBox2);
            this.panel11.Dock = DockStyle.Left;
            this.panel11.Location = new Point(10, 0);
            this.panel11.Name = "panel11";
            this.panel11.Padding = new Padding(10, 2, 10, 0);
            this.panel11.Size = new Size(35, 37);
            this.panel11.TabIndex = 23;
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Dock = DockStyle.Fill;
            this.checkBox2.Location = new Point(10, 2);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new Size(15, 35);
            this.checkBox2.TabIndex = 0;
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.CheckedChanged += new EventHandler(this.checkBox2_CheckedChanged);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.panel8);
            this.panel5.Controls.Add(this.panel7);
            this.panel5.Dock = DockStyle.Top;
            this.panel5.Location = new Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Padding = new Padding(10, 0, 0, 0);
            this.panel5.Size = new Size(584, 37);
            this.panel5.TabIndex = 6;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.label5);
            this.panel8.Controls.Add(this.button2);
            this.panel8.Dock = DockStyle.Fill;
            this.panel8.Enabled = false;
            this.panel8.Location = new Point(45, 0);
            this.panel8.Name = "panel8";
            this.panel8.Padding = new Padding(0, 5, 5, 5);
            this.panel8.Size = new Size(539, 37);
            this.panel8.TabIndex = 24;
            // 
            // label5
            // 
            this.label5.Dock = DockStyle.Fill;
            this.label5.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.label5.Location = new Point(0, 5);
            this.label5.Name = "label5";
            this.label5.Size = new Size(410, 27);
            this.label5.TabIndex = 22;
            this.label5.Text = "Modul automatického importu identifikátorů ze souboru";
            this.label5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button2
            // 
            this.button2.Dock = DockStyle.Right;
            this.button2.Location = new Point(410, 5);
            this.button2.Name = "button2";
            this.button2.Size = new Size(124, 27);
            this.button2.TabIndex = 23;
            this.button2.Text = "Nastavení";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.checkBox1);
            this.panel7.Dock = DockStyle.Left;
            this.panel7.Location = new Point(10, 0);
            this.panel7.Name = "panel7";
            this.panel7.Padding = new Padding(10, 2, 10, 0);
            this.panel7.Size = new Size(35, 37);
            this.panel7.TabIndex = 23;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Dock = DockStyle.Fill;
            this.checkBox1.Location = new Point(10, 2);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(15, 35);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            // 
            // panel28
            // 
            this.panel28.Controls.Add(this.button1);
            this.panel28.Dock = DockStyle.Bottom;
            this.panel28.Location = new Point(0, 457);
            this.panel28.Name = "panel28";
            this.panel28.Padding = new Padding(10, 10, 10, 10);
            this.panel28.Size = new Size(584, 54);
            this.panel28.TabIndex = 28;
            // 
            // button1
            // 
            this.button1.Dock = DockStyle.Right;
            this.button1.Location = new Point(477, 10);
            this.button1.Name = "button1";
            this.button1.Size = new Size(97, 34);
            this.button1.TabIndex = 0;
            this.button1.Text = "Zavřít";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // ModuleSettings
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(584, 511);
            this.Controls.Add(this.panel29);
            this.Controls.Add(this.panel28);
            this.Controls.Add(this.panel4);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(600, 549);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(600, 549);
            this.Name = "ModuleSettings";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Monitoring obchodních partnerů - Nastavení modulů";
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel30.ResumeLayout(false);
            this.panel29.ResumeLayout(false);
            this.panel24.ResumeLayout(false);
            this.panel25.ResumeLayout(false);
            this.panel26.ResumeLayout(false);
            this.panel27.ResumeLayout(false);
            this.panel27.PerformLayout();
            this.panel31.ResumeLayout(false);
            this.panel32.ResumeLayout(false);
            this.panel33.ResumeLayout(false);
            this.panel33.PerformLayout();
            this.panel34.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel21.ResumeLayout(false);
            this.panel22.ResumeLayout(false);
            this.panel23.ResumeLayout(false);
            this.panel23.PerformLayout();
            this.panel18.ResumeLayout(false);
            this.panel19.ResumeLayout(false);
            this.panel20.ResumeLayout(false);
            this.panel20.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel15.ResumeLayout(false);
            this.panel16.ResumeLayout(false);
            this.panel17.ResumeLayout(false);
            this.panel17.PerformLayout();
            this.panel12.ResumeLayout(false);
            this.panel13.ResumeLayout(false);
            this.panel14.ResumeLayout(false);
            this.panel14.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel28.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
