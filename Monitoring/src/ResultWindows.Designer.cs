using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Monitoring.Properties;
using Monitoring.WinForms;
using Monitoring.WinForms.MonitoringTabView;

namespace Monitoring
{
    public partial class ResultWindows : Form
    {
        /// <summary>
        /// Builds the layout; docked children are added fill-first, so Controls.Add order sets the
        /// docking result.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(ResultWindows));
            panel1 = new Panel();
            panel7 = new Panel();
            panel46 = new Panel();
            mainWindowDashboard1 = new MainWindowDashboard();
            panel35 = new Panel();
            mainWindowZP1 = new MainWindowZP();
            panel2 = new Panel();
            mainWindowMIR1 = new MainWindowMIR();
            panel6 = new Panel();
            mainWindowDPH1 = new MainWindowDPH();
            panel25 = new Panel();
            panel26 = new Panel();
            panel27 = new Panel();
            panel28 = new Panel();
            panel29 = new Panel();
            label7 = new Label();
            linkLabel3 = new LinkLabel();
            label8 = new Label();
            panel30 = new Panel();
            label9 = new Label();
            panel31 = new Panel();
            pictureBox7 = new PictureBox();
            panel33 = new Panel();
            pictureBox9 = new PictureBox();
            panel34 = new Panel();
            panel5 = new Panel();
            panel3 = new Panel();
            panel4 = new Panel();
            panel10 = new Panel();
            panel12 = new Panel();
            label1 = new Label();
            linkLabel1 = new LinkLabel();
            label2 = new Label();
            panel11 = new Panel();
            label3 = new Label();
            panel9 = new Panel();
            pictureBox1 = new PictureBox();
            panel23 = new Panel();
            pictureBox5 = new PictureBox();
            panel8 = new Panel();
            pictureBox4 = new PictureBox();
            panel13 = new Panel();
            panel14 = new Panel();
            panel15 = new Panel();
            panel16 = new Panel();
            panel17 = new Panel();
            panel18 = new Panel();
            label4 = new Label();
            linkLabel2 = new LinkLabel();
            label5 = new Label();
            panel19 = new Panel();
            label6 = new Label();
            panel20 = new Panel();
            pictureBox2 = new PictureBox();
            panel24 = new Panel();
            pictureBox6 = new PictureBox();
            panel21 = new Panel();
            pictureBox3 = new PictureBox();
            panel22 = new Panel();
            panel36 = new Panel();
            panel37 = new Panel();
            panel38 = new Panel();
            panel39 = new Panel();
            panel40 = new Panel();
            label10 = new Label();
            linkLabel4 = new LinkLabel();
            label11 = new Label();
            panel41 = new Panel();
            label12 = new Label();
            panel42 = new Panel();
            pictureBox8 = new PictureBox();
            panel43 = new Panel();
            pictureBox10 = new PictureBox();
            panel44 = new Panel();
            pictureBox11 = new PictureBox();
            panel45 = new Panel();
            notifyIcon1 = new NotifyIcon(components);
            contextMenuStrip1 = new ContextMenuStrip(components);
            otevřítHlavníMenuToolStripMenuItem = new ToolStripMenuItem();
            zobrazitNalezenéInsolvenceToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            spustitNovouAktializaciToolStripMenuItem = new ToolStripMenuItem();
            menuStrip1 = new MenuStrip();
            nalezenéVýsledkyToolStripMenuItem = new ToolStripMenuItem();
            monitorovanéSubjektyToolStripMenuItem = new ToolStripMenuItem();
            oÚčtuToolStripMenuItem = new ToolStripMenuItem();
            globalAddressBook = new ToolStripMenuItem();
            nastaveníToolStripMenuItem = new ToolStripMenuItem();
            nastaveníPřipojeníToolStripMenuItem = new ToolStripMenuItem();
            diagnostikaPotížíToolStripMenuItem = new ToolStripMenuItem();
            servisníFunkceToolStripMenuItem = new ToolStripMenuItem();
            otevřítLogSoftwareToolStripMenuItem = new ToolStripMenuItem();
            otestovatSpojeníSeServeremSyleLinToolStripMenuItem = new ToolStripMenuItem();
            otevřítDatovouSložkuSoftwareToolStripMenuItem = new ToolStripMenuItem();
            otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem = new ToolStripMenuItem();
            smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem = new ToolStripMenuItem();
            spustitVzdálenouPomocTeamViewerToolStripMenuItem = new ToolStripMenuItem();
            laděníKomunikaceToolStripMenuItem = new ToolStripMenuItem();
            opravitDatabáziMonitorovanýchSubjektůToolStripMenuItem = new ToolStripMenuItem();
            subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem = new ToolStripMenuItem();
            nastaveníMonitorovanýchSubjektůToolStripMenuItem = new ToolStripMenuItem();
            nastaveníAktualizaceToolStripMenuItem = new ToolStripMenuItem();
            nastaveníExportuToolStripMenuItem = new ToolStripMenuItem();
            nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem = new ToolStripMenuItem();
            monitoringInsolvenčníhoRejstříkToolStripMenuItem = new ToolStripMenuItem();
            monitoringNespolehlivýchPlátcůDPHToolStripMenuItem = new ToolStripMenuItem();
            monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem15 = new ToolStripMenuItem();
            zprávyToolStripMenuItem = new ToolStripMenuItem();
            oProgramuToolStripMenuItem = new ToolStripMenuItem();
            nápovědatToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            kontaktyToolStripMenuItem = new ToolStripMenuItem();
            kontaktovatTechnickouPodporuToolStripMenuItem = new ToolStripMenuItem();
            zkontrolovatAktualizaceProgramuToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            oProgramuToolStripMenuItem1 = new ToolStripMenuItem();
            vývojToolStripMenuItem = new ToolStripMenuItem();
            složkaAppDataToolStripMenuItem1 = new ToolStripMenuItem();
            aktualizaceUdálostíToolStripMenuItem1 = new ToolStripMenuItem();
            toolStripComboBox1 = new ToolStripComboBox();
            smazatUživateleToolStripMenuItem = new ToolStripMenuItem();
            aktualizaceSubjektůToolStripMenuItem = new ToolStripMenuItem();
            připojeníToolStripMenuItem = new ToolStripMenuItem();
            stáhnoutNovouVerziSoftware = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripMenuItem();
            timer1 = new Timer(components);
            timer2 = new Timer(components);
            toolTip1 = new ToolTip(components);
            toolTip2 = new ToolTip(components);
            timer3 = new Timer(components);
            panel32 = new Panel();
            mopMainTabView1 = new MOPMainTabView();
            openFileDialog1 = new OpenFileDialog();
            panel1.SuspendLayout();
            panel7.SuspendLayout();
            panel46.SuspendLayout();
            panel35.SuspendLayout();
            panel2.SuspendLayout();
            panel6.SuspendLayout();
            panel25.SuspendLayout();
            panel26.SuspendLayout();
            panel27.SuspendLayout();
            panel28.SuspendLayout();
            panel29.SuspendLayout();
            panel30.SuspendLayout();
            panel31.SuspendLayout();
            ((ISupportInitialize)pictureBox7).BeginInit();
            panel33.SuspendLayout();
            ((ISupportInitialize)pictureBox9).BeginInit();
            panel5.SuspendLayout();
            panel3.SuspendLayout();
            panel4.SuspendLayout();
            panel10.SuspendLayout();
            panel12.SuspendLayout();
            panel11.SuspendLayout();
            panel9.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            panel23.SuspendLayout();
            ((ISupportInitialize)pictureBox5).BeginInit();
            panel8.SuspendLayout();
            ((ISupportInitialize)pictureBox4).BeginInit();
            panel14.SuspendLayout();
            panel15.SuspendLayout();
            panel16.SuspendLayout();
            panel17.SuspendLayout();
            panel18.SuspendLayout();
            panel19.SuspendLayout();
            panel20.SuspendLayout();
            ((ISupportInitialize)pictureBox2).BeginInit();
            panel24.SuspendLayout();
            ((ISupportInitialize)pictureBox6).BeginInit();
            panel21.SuspendLayout();
            ((ISupportInitialize)pictureBox3).BeginInit();
            panel36.SuspendLayout();
            panel37.SuspendLayout();
            panel38.SuspendLayout();
            panel39.SuspendLayout();
            panel40.SuspendLayout();
            panel41.SuspendLayout();
            panel42.SuspendLayout();
            ((ISupportInitialize)pictureBox8).BeginInit();
            panel43.SuspendLayout();
            ((ISupportInitialize)pictureBox10).BeginInit();
            panel44.SuspendLayout();
            ((ISupportInitialize)pictureBox11).BeginInit();
            contextMenuStrip1.SuspendLayout();
            menuStrip1.SuspendLayout();
            panel32.SuspendLayout();
            SuspendLayout();

            // panel1
            panel1.BackColor = Color.Transparent;
            panel1.BackgroundImageLayout = ImageLayout.Stretch;
            panel1.Controls.Add(panel7);
            panel1.Controls.Add(panel25);
            panel1.Controls.Add(panel5);
            panel1.Controls.Add(panel14);
            panel1.Controls.Add(panel36);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 80);
            panel1.Name = "panel1";
            panel1.Size = new Size(984, 545);
            panel1.TabIndex = 2;

            // panel7
            panel7.Controls.Add(panel46);
            panel7.Controls.Add(panel35);
            panel7.Controls.Add(panel2);
            panel7.Controls.Add(panel6);
            panel7.Dock = DockStyle.Fill;
            panel7.Location = new Point(0, 0);
            panel7.Name = "panel7";
            panel7.Size = new Size(984, 345);
            panel7.TabIndex = 3;
            panel7.Resize += panel7_Resize;

            // panel46
            panel46.Controls.Add(mainWindowDashboard1);
            panel46.Location = new Point(0, 0);
            panel46.Name = "panel46";
            panel46.Size = new Size(200, 467);
            panel46.TabIndex = 9;

            // mainWindowDashboard1
            mainWindowDashboard1.AutoScroll = true;
            mainWindowDashboard1.BackColor = Color.White;
            mainWindowDashboard1.Dock = DockStyle.Fill;
            mainWindowDashboard1.Font = new Font("Arial", 11.25f);
            mainWindowDashboard1.Location = new Point(0, 0);
            mainWindowDashboard1.Margin = new Padding(4);
            mainWindowDashboard1.Name = "mainWindowDashboard1";
            mainWindowDashboard1.Size = new Size(200, 467);
            mainWindowDashboard1.TabIndex = 0;
            mainWindowDashboard1.DragDrop += mainWindowDPH1_DragDrop;
            mainWindowDashboard1.DragEnter += mainWindowDPH1_DragEnter;
            mainWindowDashboard1.DragOver += mainWindowDPH1_DragOver;
            mainWindowDashboard1.DragLeave += mainWindowDPH1_DragLeave;

            // panel35
            panel35.Controls.Add(mainWindowZP1);
            panel35.Location = new Point(600, 0);
            panel35.Name = "panel35";
            panel35.Size = new Size(200, 467);
            panel35.TabIndex = 8;

            // mainWindowZP1
            mainWindowZP1.BackColor = Color.Transparent;
            mainWindowZP1.Dock = DockStyle.Fill;
            mainWindowZP1.Font = new Font("Arial", 11.25f);
            mainWindowZP1.Location = new Point(0, 0);
            mainWindowZP1.Margin = new Padding(0);
            mainWindowZP1.Name = "mainWindowZP1";
            mainWindowZP1.Size = new Size(200, 467);
            mainWindowZP1.TabIndex = 8;

            // panel2
            panel2.Controls.Add(mainWindowMIR1);
            panel2.Location = new Point(200, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(200, 467);
            panel2.TabIndex = 5;

            // mainWindowMIR1
            mainWindowMIR1.AutoValidate = AutoValidate.EnableAllowFocusChange;
            mainWindowMIR1.BackColor = Color.Transparent;
            mainWindowMIR1.Dock = DockStyle.Fill;
            mainWindowMIR1.Font = new Font("Arial", 11.25f);
            mainWindowMIR1.Location = new Point(0, 0);
            mainWindowMIR1.Margin = new Padding(0);
            mainWindowMIR1.Name = "mainWindowMIR1";
            mainWindowMIR1.Size = new Size(200, 467);
            mainWindowMIR1.TabIndex = 2;

            // panel6
            panel6.AllowDrop = true;
            panel6.Controls.Add(mainWindowDPH1);
            panel6.Location = new Point(400, 0);
            panel6.Name = "panel6";
            panel6.Size = new Size(200, 467);
            panel6.TabIndex = 6;

            // mainWindowDPH1
            mainWindowDPH1.AllowDrop = true;
            mainWindowDPH1.BackColor = Color.Transparent;
            mainWindowDPH1.Dock = DockStyle.Fill;
            mainWindowDPH1.Font = new Font("Arial", 11.25f);
            mainWindowDPH1.Location = new Point(0, 0);
            mainWindowDPH1.Margin = new Padding(0);
            mainWindowDPH1.Name = "mainWindowDPH1";
            mainWindowDPH1.Size = new Size(200, 467);
            mainWindowDPH1.TabIndex = 0;
            mainWindowDPH1.DragDrop += mainWindowDPH1_DragDrop;
            mainWindowDPH1.DragEnter += mainWindowDPH1_DragEnter;
            mainWindowDPH1.DragOver += mainWindowDPH1_DragOver;
            mainWindowDPH1.DragLeave += mainWindowDPH1_DragLeave;

            // panel25
            panel25.BackgroundImage = Resources.mainwindow_updatepanel_blue;
            panel25.BackgroundImageLayout = ImageLayout.Stretch;
            panel25.Controls.Add(panel26);
            panel25.Controls.Add(panel34);
            panel25.Dock = DockStyle.Bottom;
            panel25.Location = new Point(0, 345);
            panel25.Name = "panel25";
            panel25.Size = new Size(984, 50);
            panel25.TabIndex = 5;
            panel25.Visible = false;

            // panel26
            panel26.BackColor = Color.Transparent;
            panel26.BackgroundImageLayout = ImageLayout.Stretch;
            panel26.Controls.Add(panel27);
            panel26.Controls.Add(panel33);
            panel26.Dock = DockStyle.Fill;
            panel26.Location = new Point(0, 1);
            panel26.Margin = new Padding(3, 0, 3, 3);
            panel26.Name = "panel26";
            panel26.Size = new Size(984, 49);
            panel26.TabIndex = 2;

            // panel27
            panel27.BackColor = Color.Transparent;
            panel27.Controls.Add(panel28);
            panel27.Controls.Add(panel31);
            panel27.Dock = DockStyle.Fill;
            panel27.ForeColor = Color.DarkGreen;
            panel27.Location = new Point(0, 0);
            panel27.Name = "panel27";
            panel27.Size = new Size(958, 49);
            panel27.TabIndex = 1;

            // panel28
            panel28.Controls.Add(panel29);
            panel28.Controls.Add(panel30);
            panel28.Dock = DockStyle.Fill;
            panel28.Location = new Point(40, 0);
            panel28.Name = "panel28";
            panel28.Padding = new Padding(3, 0, 0, 5);
            panel28.Size = new Size(918, 49);
            panel28.TabIndex = 5;

            // panel29
            panel29.Controls.Add(label7);
            panel29.Controls.Add(linkLabel3);
            panel29.Controls.Add(label8);
            panel29.Dock = DockStyle.Fill;
            panel29.Location = new Point(3, 26);
            panel29.Name = "panel29";
            panel29.Size = new Size(915, 18);
            panel29.TabIndex = 5;

            // label7
            label7.Dock = DockStyle.Fill;
            label7.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            label7.ForeColor = Color.Black;
            label7.Location = new Point(0, 0);
            label7.Name = "label7";
            label7.Size = new Size(915, 2);
            label7.TabIndex = 1;
            label7.Text = "Aktualizace insolvenčních řízení";

            // linkLabel3
            linkLabel3.AutoSize = true;
            linkLabel3.Dock = DockStyle.Bottom;
            linkLabel3.Font = new Font("Arial", 9.25f);
            linkLabel3.Location = new Point(0, 2);
            linkLabel3.Name = "linkLabel3";
            linkLabel3.Size = new Size(190, 16);
            linkLabel3.TabIndex = 3;
            linkLabel3.TabStop = true;
            linkLabel3.Text = "Zobrazit detailní zprávu o chybě";
            linkLabel3.Visible = false;
            linkLabel3.LinkClicked += linkLabel3_LinkClicked;

            // label8
            label8.AutoSize = true;
            label8.Dock = DockStyle.Right;
            label8.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            label8.ForeColor = Color.Black;
            label8.Location = new Point(915, 0);
            label8.Name = "label8";
            label8.Size = new Size(0, 15);
            label8.TabIndex = 2;
            label8.TextAlign = ContentAlignment.MiddleRight;

            // panel30
            panel30.Controls.Add(label9);
            panel30.Dock = DockStyle.Top;
            panel30.Location = new Point(3, 0);
            panel30.Name = "panel30";
            panel30.Size = new Size(915, 26);
            panel30.TabIndex = 4;

            // label9
            label9.Dock = DockStyle.Fill;
            label9.Font = new Font("Arial", 11.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            label9.ForeColor = Color.Black;
            label9.Location = new Point(0, 0);
            label9.Name = "label9";
            label9.Padding = new Padding(0, 0, 0, 2);
            label9.Size = new Size(915, 26);
            label9.TabIndex = 3;
            label9.Text = "Aktualizace databází";
            label9.TextAlign = ContentAlignment.BottomLeft;

            // panel31
            panel31.Controls.Add(pictureBox7);
            panel31.Dock = DockStyle.Left;
            panel31.Location = new Point(0, 0);
            panel31.Name = "panel31";
            panel31.Padding = new Padding(3, 9, 0, 0);
            panel31.Size = new Size(40, 49);
            panel31.TabIndex = 4;

            // pictureBox7
            pictureBox7.BackgroundImageLayout = ImageLayout.Center;
            pictureBox7.Dock = DockStyle.Top;
            pictureBox7.Image = (Image)resources.GetObject("pictureBox7.Image");
            pictureBox7.Location = new Point(3, 9);
            pictureBox7.Name = "pictureBox7";
            pictureBox7.Size = new Size(37, 28);
            pictureBox7.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox7.TabIndex = 1;
            pictureBox7.TabStop = false;

            // panel33
            panel33.Controls.Add(pictureBox9);
            panel33.Dock = DockStyle.Right;
            panel33.Location = new Point(958, 0);
            panel33.Name = "panel33";
            panel33.Padding = new Padding(5, 7, 5, 5);
            panel33.Size = new Size(26, 49);
            panel33.TabIndex = 8;

            // pictureBox9
            pictureBox9.Cursor = Cursors.Hand;
            pictureBox9.Dock = DockStyle.Top;
            pictureBox9.Image = (Image)resources.GetObject("pictureBox9.Image");
            pictureBox9.Location = new Point(5, 7);
            pictureBox9.Name = "pictureBox9";
            pictureBox9.Size = new Size(16, 16);
            pictureBox9.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox9.TabIndex = 7;
            pictureBox9.TabStop = false;
            pictureBox9.Visible = false;
            pictureBox9.Click += pictureBox9_Click;

            // panel34
            panel34.BackColor = Color.Black;
            panel34.Dock = DockStyle.Top;
            panel34.Location = new Point(0, 0);
            panel34.Name = "panel34";
            panel34.Size = new Size(984, 1);
            panel34.TabIndex = 4;

            // panel5
            panel5.BackgroundImage = Resources.mainwindow_updatepanel_blue;
            panel5.BackgroundImageLayout = ImageLayout.Stretch;
            panel5.Controls.Add(panel3);
            panel5.Controls.Add(panel13);
            panel5.Dock = DockStyle.Bottom;
            panel5.Location = new Point(0, 395);
            panel5.Name = "panel5";
            panel5.Size = new Size(984, 50);
            panel5.TabIndex = 4;
            panel5.Visible = false;

            // panel3
            panel3.BackColor = Color.Transparent;
            panel3.BackgroundImageLayout = ImageLayout.Stretch;
            panel3.Controls.Add(panel4);
            panel3.Controls.Add(panel8);
            panel3.Dock = DockStyle.Fill;
            panel3.Location = new Point(0, 1);
            panel3.Margin = new Padding(3, 0, 3, 3);
            panel3.Name = "panel3";
            panel3.Size = new Size(984, 49);
            panel3.TabIndex = 2;

            // panel4
            panel4.BackColor = Color.Transparent;
            panel4.Controls.Add(panel10);
            panel4.Controls.Add(panel9);
            panel4.Controls.Add(panel23);
            panel4.Dock = DockStyle.Fill;
            panel4.ForeColor = Color.DarkGreen;
            panel4.Location = new Point(0, 0);
            panel4.Name = "panel4";
            panel4.Size = new Size(958, 49);
            panel4.TabIndex = 1;

            // panel10
            panel10.Controls.Add(panel12);
            panel10.Controls.Add(panel11);
            panel10.Dock = DockStyle.Fill;
            panel10.Location = new Point(80, 0);
            panel10.Name = "panel10";
            panel10.Padding = new Padding(3, 0, 0, 5);
            panel10.Size = new Size(878, 49);
            panel10.TabIndex = 5;

            // panel12
            panel12.Controls.Add(label1);
            panel12.Controls.Add(linkLabel1);
            panel12.Controls.Add(label2);
            panel12.Dock = DockStyle.Fill;
            panel12.Location = new Point(3, 26);
            panel12.Name = "panel12";
            panel12.Size = new Size(875, 18);
            panel12.TabIndex = 5;

            // label1
            label1.Dock = DockStyle.Fill;
            label1.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            label1.ForeColor = Color.Black;
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Size = new Size(875, 2);
            label1.TabIndex = 1;
            label1.Text = "Aktualizace insolvenčních řízení";

            // linkLabel1
            linkLabel1.AutoSize = true;
            linkLabel1.Dock = DockStyle.Bottom;
            linkLabel1.Font = new Font("Arial", 9.25f);
            linkLabel1.Location = new Point(0, 2);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new Size(190, 16);
            linkLabel1.TabIndex = 3;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "Zobrazit detailní zprávu o chybě";
            linkLabel1.Visible = false;
            linkLabel1.LinkClicked += linkLabel1_LinkClicked;

            // label2
            label2.AutoSize = true;
            label2.Dock = DockStyle.Right;
            label2.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            label2.ForeColor = Color.Black;
            label2.Location = new Point(875, 0);
            label2.Name = "label2";
            label2.Size = new Size(0, 15);
            label2.TabIndex = 2;
            label2.TextAlign = ContentAlignment.MiddleRight;

            // panel11
            panel11.Controls.Add(label3);
            panel11.Dock = DockStyle.Top;
            panel11.Location = new Point(3, 0);
            panel11.Name = "panel11";
            panel11.Size = new Size(875, 26);
            panel11.TabIndex = 4;

            // label3
            label3.Dock = DockStyle.Fill;
            label3.Font = new Font("Arial", 11.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            label3.ForeColor = Color.Black;
            label3.Location = new Point(0, 0);
            label3.Name = "label3";
            label3.Padding = new Padding(0, 0, 0, 2);
            label3.Size = new Size(875, 26);
            label3.TabIndex = 3;
            label3.Text = "Aktualizace Monitoringu insolvenčního rejstříku";
            label3.TextAlign = ContentAlignment.BottomLeft;

            // panel9
            panel9.Controls.Add(pictureBox1);
            panel9.Dock = DockStyle.Left;
            panel9.Location = new Point(40, 0);
            panel9.Name = "panel9";
            panel9.Padding = new Padding(3, 9, 0, 0);
            panel9.Size = new Size(40, 49);
            panel9.TabIndex = 4;

            // pictureBox1
            pictureBox1.BackgroundImageLayout = ImageLayout.Center;
            pictureBox1.Dock = DockStyle.Top;
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new Point(3, 9);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(37, 28);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 1;
            pictureBox1.TabStop = false;

            // panel23
            panel23.Controls.Add(pictureBox5);
            panel23.Dock = DockStyle.Left;
            panel23.Location = new Point(0, 0);
            panel23.Name = "panel23";
            panel23.Padding = new Padding(3, 6, 0, 0);
            panel23.Size = new Size(40, 49);
            panel23.TabIndex = 5;

            // pictureBox5
            pictureBox5.BackgroundImageLayout = ImageLayout.Center;
            pictureBox5.Dock = DockStyle.Top;
            pictureBox5.Image = Resources._64x64;
            pictureBox5.Location = new Point(3, 6);
            pictureBox5.Name = "pictureBox5";
            pictureBox5.Size = new Size(37, 38);
            pictureBox5.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox5.TabIndex = 1;
            pictureBox5.TabStop = false;

            // panel8
            panel8.Controls.Add(pictureBox4);
            panel8.Dock = DockStyle.Right;
            panel8.Location = new Point(958, 0);
            panel8.Name = "panel8";
            panel8.Padding = new Padding(5, 7, 5, 5);
            panel8.Size = new Size(26, 49);
            panel8.TabIndex = 8;

            // pictureBox4
            pictureBox4.Cursor = Cursors.Hand;
            pictureBox4.Dock = DockStyle.Top;
            pictureBox4.Image = (Image)resources.GetObject("pictureBox4.Image");
            pictureBox4.Location = new Point(5, 7);
            pictureBox4.Name = "pictureBox4";
            pictureBox4.Size = new Size(16, 16);
            pictureBox4.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox4.TabIndex = 7;
            pictureBox4.TabStop = false;
            pictureBox4.Visible = false;
            pictureBox4.Click += pictureBox4_Click;

            // panel13
            panel13.BackColor = Color.Black;
            panel13.Dock = DockStyle.Top;
            panel13.Location = new Point(0, 0);
            panel13.Name = "panel13";
            panel13.Size = new Size(984, 1);
            panel13.TabIndex = 4;

            // panel14
            panel14.BackgroundImage = Resources.mainwindow_updatepanel_blue;
            panel14.BackgroundImageLayout = ImageLayout.Stretch;
            panel14.Controls.Add(panel15);
            panel14.Controls.Add(panel22);
            panel14.Dock = DockStyle.Bottom;
            panel14.Location = new Point(0, 445);
            panel14.Name = "panel14";
            panel14.Size = new Size(984, 50);
            panel14.TabIndex = 5;
            panel14.Visible = false;

            // panel15
            panel15.BackColor = Color.Transparent;
            panel15.BackgroundImageLayout = ImageLayout.Stretch;
            panel15.Controls.Add(panel16);
            panel15.Controls.Add(panel20);
            panel15.Controls.Add(panel24);
            panel15.Controls.Add(panel21);
            panel15.Dock = DockStyle.Fill;
            panel15.Location = new Point(0, 1);
            panel15.Margin = new Padding(3, 0, 3, 3);
            panel15.Name = "panel15";
            panel15.Size = new Size(984, 49);
            panel15.TabIndex = 2;

            // panel16
            panel16.BackColor = Color.Transparent;
            panel16.Controls.Add(panel17);
            panel16.Dock = DockStyle.Fill;
            panel16.ForeColor = Color.DarkGreen;
            panel16.Location = new Point(80, 0);
            panel16.Name = "panel16";
            panel16.Size = new Size(878, 49);
            panel16.TabIndex = 1;

            // panel17
            panel17.Controls.Add(panel18);
            panel17.Controls.Add(panel19);
            panel17.Dock = DockStyle.Fill;
            panel17.Location = new Point(0, 0);
            panel17.Name = "panel17";
            panel17.Padding = new Padding(3, 0, 0, 5);
            panel17.Size = new Size(878, 49);
            panel17.TabIndex = 5;

            // panel18
            panel18.Controls.Add(label4);
            panel18.Controls.Add(linkLabel2);
            panel18.Controls.Add(label5);
            panel18.Dock = DockStyle.Fill;
            panel18.Location = new Point(3, 26);
            panel18.Name = "panel18";
            panel18.Size = new Size(875, 18);
            panel18.TabIndex = 5;

            // label4
            label4.Dock = DockStyle.Fill;
            label4.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            label4.ForeColor = Color.Black;
            label4.Location = new Point(0, 0);
            label4.Name = "label4";
            label4.Size = new Size(875, 2);
            label4.TabIndex = 1;
            label4.Text = "Aktualizace nespolehlivých plátců DPH";

            // linkLabel2
            linkLabel2.AutoSize = true;
            linkLabel2.Dock = DockStyle.Bottom;
            linkLabel2.Font = new Font("Arial", 9.25f);
            linkLabel2.Location = new Point(0, 2);
            linkLabel2.Name = "linkLabel2";
            linkLabel2.Size = new Size(190, 16);
            linkLabel2.TabIndex = 3;
            linkLabel2.TabStop = true;
            linkLabel2.Text = "Zobrazit detailní zprávu o chybě";
            linkLabel2.Visible = false;
            linkLabel2.LinkClicked += linkLabel2_LinkClicked_1;

            // label5
            label5.AutoSize = true;
            label5.Dock = DockStyle.Right;
            label5.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            label5.ForeColor = Color.Black;
            label5.Location = new Point(875, 0);
            label5.Name = "label5";
            label5.Size = new Size(0, 15);
            label5.TabIndex = 2;
            label5.TextAlign = ContentAlignment.MiddleRight;

            // panel19
            panel19.Controls.Add(label6);
            panel19.Dock = DockStyle.Top;
            panel19.Location = new Point(3, 0);
            panel19.Name = "panel19";
            panel19.Size = new Size(875, 26);
            panel19.TabIndex = 4;

            // label6
            label6.Dock = DockStyle.Fill;
            label6.Font = new Font("Arial", 11.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            label6.ForeColor = Color.Black;
            label6.Location = new Point(0, 0);
            label6.Name = "label6";
            label6.Padding = new Padding(0, 0, 0, 2);
            label6.Size = new Size(875, 26);
            label6.TabIndex = 3;
            label6.Text = "Aktualizace Monitoring nespolehlivých plátců DPH";
            label6.TextAlign = ContentAlignment.BottomLeft;

            // panel20
            panel20.Controls.Add(pictureBox2);
            panel20.Dock = DockStyle.Left;
            panel20.Location = new Point(40, 0);
            panel20.Name = "panel20";
            panel20.Padding = new Padding(3, 9, 0, 0);
            panel20.Size = new Size(40, 49);
            panel20.TabIndex = 4;

            // pictureBox2
            pictureBox2.BackgroundImageLayout = ImageLayout.Center;
            pictureBox2.Dock = DockStyle.Top;
            pictureBox2.Image = (Image)resources.GetObject("pictureBox2.Image");
            pictureBox2.Location = new Point(3, 9);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(37, 28);
            pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox2.TabIndex = 1;
            pictureBox2.TabStop = false;

            // panel24
            panel24.Controls.Add(pictureBox6);
            panel24.Dock = DockStyle.Left;
            panel24.Location = new Point(0, 0);
            panel24.Name = "panel24";
            panel24.Padding = new Padding(3, 6, 0, 0);
            panel24.Size = new Size(40, 49);
            panel24.TabIndex = 6;

            // pictureBox6
            pictureBox6.BackgroundImageLayout = ImageLayout.Center;
            pictureBox6.Dock = DockStyle.Top;
            pictureBox6.Image = Resources.icon_dph;
            pictureBox6.Location = new Point(3, 6);
            pictureBox6.Name = "pictureBox6";
            pictureBox6.Size = new Size(37, 38);
            pictureBox6.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox6.TabIndex = 1;
            pictureBox6.TabStop = false;

            // panel21
            panel21.Controls.Add(pictureBox3);
            panel21.Dock = DockStyle.Right;
            panel21.Location = new Point(958, 0);
            panel21.Name = "panel21";
            panel21.Padding = new Padding(5, 7, 5, 5);
            panel21.Size = new Size(26, 49);
            panel21.TabIndex = 8;

            // pictureBox3
            pictureBox3.Cursor = Cursors.Hand;
            pictureBox3.Dock = DockStyle.Top;
            pictureBox3.Image = (Image)resources.GetObject("pictureBox3.Image");
            pictureBox3.Location = new Point(5, 7);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(16, 16);
            pictureBox3.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox3.TabIndex = 7;
            pictureBox3.TabStop = false;
            pictureBox3.Visible = false;
            pictureBox3.Click += pictureBox3_Click;

            // panel22
            panel22.BackColor = Color.Black;
            panel22.Dock = DockStyle.Top;
            panel22.Location = new Point(0, 0);
            panel22.Name = "panel22";
            panel22.Size = new Size(984, 1);
            panel22.TabIndex = 4;

            // panel36
            panel36.BackgroundImage = Resources.mainwindow_updatepanel_blue;
            panel36.BackgroundImageLayout = ImageLayout.Stretch;
            panel36.Controls.Add(panel37);
            panel36.Controls.Add(panel45);
            panel36.Dock = DockStyle.Bottom;
            panel36.Location = new Point(0, 495);
            panel36.Name = "panel36";
            panel36.Size = new Size(984, 50);
            panel36.TabIndex = 5;
            panel36.Visible = false;

            // panel37
            panel37.BackColor = Color.Transparent;
            panel37.BackgroundImageLayout = ImageLayout.Stretch;
            panel37.Controls.Add(panel38);
            panel37.Controls.Add(panel44);
            panel37.Dock = DockStyle.Fill;
            panel37.Location = new Point(0, 1);
            panel37.Margin = new Padding(3, 0, 3, 3);
            panel37.Name = "panel37";
            panel37.Size = new Size(984, 49);
            panel37.TabIndex = 2;

            // panel38
            panel38.BackColor = Color.Transparent;
            panel38.Controls.Add(panel39);
            panel38.Controls.Add(panel42);
            panel38.Controls.Add(panel43);
            panel38.Dock = DockStyle.Fill;
            panel38.ForeColor = Color.DarkGreen;
            panel38.Location = new Point(0, 0);
            panel38.Name = "panel38";
            panel38.Size = new Size(958, 49);
            panel38.TabIndex = 1;

            // panel39
            panel39.Controls.Add(panel40);
            panel39.Controls.Add(panel41);
            panel39.Dock = DockStyle.Fill;
            panel39.Location = new Point(80, 0);
            panel39.Name = "panel39";
            panel39.Padding = new Padding(3, 0, 0, 5);
            panel39.Size = new Size(878, 49);
            panel39.TabIndex = 5;

            // panel40
            panel40.Controls.Add(label10);
            panel40.Controls.Add(linkLabel4);
            panel40.Controls.Add(label11);
            panel40.Dock = DockStyle.Fill;
            panel40.Location = new Point(3, 26);
            panel40.Name = "panel40";
            panel40.Size = new Size(875, 18);
            panel40.TabIndex = 5;

            // label10
            label10.Dock = DockStyle.Fill;
            label10.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            label10.ForeColor = Color.Black;
            label10.Location = new Point(0, 0);
            label10.Name = "label10";
            label10.Size = new Size(875, 2);
            label10.TabIndex = 1;
            label10.Text = "Aktualizace insolvenčních řízení";

            // linkLabel4
            linkLabel4.AutoSize = true;
            linkLabel4.Dock = DockStyle.Bottom;
            linkLabel4.Font = new Font("Arial", 9.25f);
            linkLabel4.Location = new Point(0, 2);
            linkLabel4.Name = "linkLabel4";
            linkLabel4.Size = new Size(190, 16);
            linkLabel4.TabIndex = 3;
            linkLabel4.TabStop = true;
            linkLabel4.Text = "Zobrazit detailní zprávu o chybě";
            linkLabel4.Visible = false;
            linkLabel4.LinkClicked += linkLabel4_LinkClicked;

            // label11
            label11.AutoSize = true;
            label11.Dock = DockStyle.Right;
            label11.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            label11.ForeColor = Color.Black;
            label11.Location = new Point(875, 0);
            label11.Name = "label11";
            label11.Size = new Size(0, 15);
            label11.TabIndex = 2;
            label11.TextAlign = ContentAlignment.MiddleRight;

            // panel41
            panel41.Controls.Add(label12);
            panel41.Dock = DockStyle.Top;
            panel41.Location = new Point(3, 0);
            panel41.Name = "panel41";
            panel41.Size = new Size(875, 26);
            panel41.TabIndex = 4;

            // label12
            label12.Dock = DockStyle.Fill;
            label12.Font = new Font("Arial", 11.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            label12.ForeColor = Color.Black;
            label12.Location = new Point(0, 0);
            label12.Name = "label12";
            label12.Padding = new Padding(0, 0, 0, 2);
            label12.Size = new Size(875, 26);
            label12.TabIndex = 3;
            label12.Text = "Aktualizace Monitoringu dlužníků zdravotních pojišťoven";
            label12.TextAlign = ContentAlignment.BottomLeft;

            // panel42
            panel42.Controls.Add(pictureBox8);
            panel42.Dock = DockStyle.Left;
            panel42.Location = new Point(40, 0);
            panel42.Name = "panel42";
            panel42.Padding = new Padding(3, 9, 0, 0);
            panel42.Size = new Size(40, 49);
            panel42.TabIndex = 4;

            // pictureBox8
            pictureBox8.BackgroundImageLayout = ImageLayout.Center;
            pictureBox8.Dock = DockStyle.Top;
            pictureBox8.Image = (Image)resources.GetObject("pictureBox8.Image");
            pictureBox8.Location = new Point(3, 9);
            pictureBox8.Name = "pictureBox8";
            pictureBox8.Size = new Size(37, 28);
            pictureBox8.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox8.TabIndex = 1;
            pictureBox8.TabStop = false;

            // panel43
            panel43.Controls.Add(pictureBox10);
            panel43.Dock = DockStyle.Left;
            panel43.Location = new Point(0, 0);
            panel43.Name = "panel43";
            panel43.Padding = new Padding(3, 6, 0, 0);
            panel43.Size = new Size(40, 49);
            panel43.TabIndex = 5;

            // pictureBox10
            pictureBox10.BackgroundImageLayout = ImageLayout.Center;
            pictureBox10.Dock = DockStyle.Top;
            pictureBox10.Image = Resources.zp_icon_64;
            pictureBox10.Location = new Point(3, 6);
            pictureBox10.Name = "pictureBox10";
            pictureBox10.Size = new Size(37, 38);
            pictureBox10.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox10.TabIndex = 1;
            pictureBox10.TabStop = false;

            // panel44
            panel44.Controls.Add(pictureBox11);
            panel44.Dock = DockStyle.Right;
            panel44.Location = new Point(958, 0);
            panel44.Name = "panel44";
            panel44.Padding = new Padding(5, 7, 5, 5);
            panel44.Size = new Size(26, 49);
            panel44.TabIndex = 8;

            // pictureBox11
            pictureBox11.Cursor = Cursors.Hand;
            pictureBox11.Dock = DockStyle.Top;
            pictureBox11.Image = (Image)resources.GetObject("pictureBox11.Image");
            pictureBox11.Location = new Point(5, 7);
            pictureBox11.Name = "pictureBox11";
            pictureBox11.Size = new Size(16, 16);
            pictureBox11.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox11.TabIndex = 7;
            pictureBox11.TabStop = false;
            pictureBox11.Visible = false;
            pictureBox11.Click += pictureBox11_Click;

            // panel45
            panel45.BackColor = Color.Black;
            panel45.Dock = DockStyle.Top;
            panel45.Location = new Point(0, 0);
            panel45.Name = "panel45";
            panel45.Size = new Size(984, 1);
            panel45.TabIndex = 4;

            // notifyIcon1
            notifyIcon1.ContextMenuStrip = contextMenuStrip1;
            notifyIcon1.Icon = Resources.monitoring;
            notifyIcon1.Visible = true;
            notifyIcon1.BalloonTipClicked += notifyIcon1_BalloonTipClicked;
            notifyIcon1.BalloonTipClosed += notifyIcon1_BalloonTipClosed;
            notifyIcon1.BalloonTipShown += notifyIcon1_BalloonTipShown;
            notifyIcon1.MouseClick += notifyIcon1_MouseClick;
            notifyIcon1.MouseDoubleClick += notifyIcon1_MouseDoubleClick;

            // contextMenuStrip1
            contextMenuStrip1.Items.AddRange(new ToolStripItem[]
            {
                otevřítHlavníMenuToolStripMenuItem,
                zobrazitNalezenéInsolvenceToolStripMenuItem,
                toolStripSeparator1,
                spustitNovouAktializaciToolStripMenuItem
            });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(226, 76);

            otevřítHlavníMenuToolStripMenuItem.Name = "otevřítHlavníMenuToolStripMenuItem";
            otevřítHlavníMenuToolStripMenuItem.Size = new Size(225, 22);
            otevřítHlavníMenuToolStripMenuItem.Text = "Zobrazit hlavní menu";
            otevřítHlavníMenuToolStripMenuItem.Click += otevřítHlavníMenuToolStripMenuItem_Click;

            zobrazitNalezenéInsolvenceToolStripMenuItem.Name = "zobrazitNalezenéInsolvenceToolStripMenuItem";
            zobrazitNalezenéInsolvenceToolStripMenuItem.Size = new Size(225, 22);
            zobrazitNalezenéInsolvenceToolStripMenuItem.Text = "Zobrazit nalezené insolvence";
            zobrazitNalezenéInsolvenceToolStripMenuItem.Click += zobrazitNalezenéInsolvenceToolStripMenuItem_Click;

            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(222, 6);

            spustitNovouAktializaciToolStripMenuItem.Name = "spustitNovouAktializaciToolStripMenuItem";
            spustitNovouAktializaciToolStripMenuItem.Size = new Size(225, 22);
            spustitNovouAktializaciToolStripMenuItem.Text = "Spustit novou aktializaci";
            spustitNovouAktializaciToolStripMenuItem.Click += spustitNovouAktializaciToolStripMenuItem_Click;

            // menuStrip1
            menuStrip1.AutoSize = false;
            menuStrip1.BackColor = Color.FromArgb(197, 237, 173);
            menuStrip1.BackgroundImage = Resources.main_menu_bgr;
            menuStrip1.BackgroundImageLayout = ImageLayout.Stretch;
            menuStrip1.Font = new Font("Arial", 9f);
            menuStrip1.ImageScalingSize = new Size(24, 24);
            menuStrip1.Items.AddRange(new ToolStripItem[]
            {
                nalezenéVýsledkyToolStripMenuItem,
                monitorovanéSubjektyToolStripMenuItem,
                oÚčtuToolStripMenuItem,
                globalAddressBook,
                nastaveníToolStripMenuItem,
                toolStripMenuItem15,
                zprávyToolStripMenuItem,
                oProgramuToolStripMenuItem,
                vývojToolStripMenuItem,
                stáhnoutNovouVerziSoftware,
                toolStripMenuItem1
            });
            menuStrip1.Location = new Point(0, 40);
            menuStrip1.MdiWindowListItem = monitorovanéSubjektyToolStripMenuItem;
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(984, 40);
            menuStrip1.TabIndex = 0;
            menuStrip1.Text = "menuStrip1";

            nalezenéVýsledkyToolStripMenuItem.BackColor = Color.Transparent;
            nalezenéVýsledkyToolStripMenuItem.ForeColor = Color.Black;
            nalezenéVýsledkyToolStripMenuItem.Image = Resources.found_events_icon;
            nalezenéVýsledkyToolStripMenuItem.Name = "nalezenéVýsledkyToolStripMenuItem";
            nalezenéVýsledkyToolStripMenuItem.ShortcutKeyDisplayString = "";
            nalezenéVýsledkyToolStripMenuItem.ShortcutKeys = Keys.F | Keys.Control;
            nalezenéVýsledkyToolStripMenuItem.ShowShortcutKeys = false;
            nalezenéVýsledkyToolStripMenuItem.Size = new Size(143, 36);
            nalezenéVýsledkyToolStripMenuItem.Text = "Nalezené výsledky";
            nalezenéVýsledkyToolStripMenuItem.TextDirection = ToolStripTextDirection.Horizontal;
            nalezenéVýsledkyToolStripMenuItem.DropDownClosed += nalezenéVýsledkyToolStripMenuItem_DropDownClosed;
            nalezenéVýsledkyToolStripMenuItem.DropDownOpening += nalezenéVýsledkyToolStripMenuItem_DropDownOpening;
            nalezenéVýsledkyToolStripMenuItem.Click += nalezenéVýsledkyToolStripMenuItem_Click;

            monitorovanéSubjektyToolStripMenuItem.ForeColor = Color.Black;
            monitorovanéSubjektyToolStripMenuItem.Image = Resources.monitored_subjects_icon;
            monitorovanéSubjektyToolStripMenuItem.Name = "monitorovanéSubjektyToolStripMenuItem";
            monitorovanéSubjektyToolStripMenuItem.ShortcutKeys = Keys.M | Keys.Control;
            monitorovanéSubjektyToolStripMenuItem.Size = new Size(164, 36);
            monitorovanéSubjektyToolStripMenuItem.Text = "Monitorované subjekty";
            monitorovanéSubjektyToolStripMenuItem.DropDownClosed += monitorovanéSubjektyToolStripMenuItem_DropDownClosed;
            monitorovanéSubjektyToolStripMenuItem.DropDownOpening += monitorovanéSubjektyToolStripMenuItem_DropDownOpening;
            monitorovanéSubjektyToolStripMenuItem.Click += monitorovanéSubjektyToolStripMenuItem_Click;

            oÚčtuToolStripMenuItem.ForeColor = Color.Black;
            oÚčtuToolStripMenuItem.Image = (Image)resources.GetObject("oÚčtuToolStripMenuItem.Image");
            oÚčtuToolStripMenuItem.Name = "oÚčtuToolStripMenuItem";
            oÚčtuToolStripMenuItem.ShortcutKeys = Keys.A | Keys.Control;
            oÚčtuToolStripMenuItem.Size = new Size(112, 36);
            oÚčtuToolStripMenuItem.Text = "Údaje o účtu";
            oÚčtuToolStripMenuItem.Click += oÚčtuToolStripMenuItem_Click;

            globalAddressBook.Image = Resources.monitored_subjects_icon;
            globalAddressBook.Name = "globalAddressBook";
            globalAddressBook.Size = new Size(135, 36);
            globalAddressBook.Text = "Globální adresář";
            globalAddressBook.Click += monitorovanéSubjektyToolStripMenuItem_Click;

            nastaveníToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                nastaveníPřipojeníToolStripMenuItem,
                diagnostikaPotížíToolStripMenuItem,
                servisníFunkceToolStripMenuItem,
                nastaveníMonitorovanýchSubjektůToolStripMenuItem,
                nastaveníAktualizaceToolStripMenuItem,
                nastaveníExportuToolStripMenuItem,
                nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem
            });
            nastaveníToolStripMenuItem.ForeColor = Color.Black;
            nastaveníToolStripMenuItem.Image = (Image)resources.GetObject("nastaveníToolStripMenuItem.Image");
            nastaveníToolStripMenuItem.Name = "nastaveníToolStripMenuItem";
            nastaveníToolStripMenuItem.Size = new Size(98, 36);
            nastaveníToolStripMenuItem.Text = "Nastavení";
            nastaveníToolStripMenuItem.DropDownClosed += nastaveníToolStripMenuItem_DropDownClosed;
            nastaveníToolStripMenuItem.DropDownOpening += nastaveníToolStripMenuItem_DropDownOpening;

            nastaveníPřipojeníToolStripMenuItem.Name = "nastaveníPřipojeníToolStripMenuItem";
            nastaveníPřipojeníToolStripMenuItem.Size = new Size(328, 22);
            nastaveníPřipojeníToolStripMenuItem.Text = "Nastavení připojení";
            nastaveníPřipojeníToolStripMenuItem.Click += nastaveníPřipojeníToolStripMenuItem_Click;

            diagnostikaPotížíToolStripMenuItem.Name = "diagnostikaPotížíToolStripMenuItem";
            diagnostikaPotížíToolStripMenuItem.Size = new Size(328, 22);
            diagnostikaPotížíToolStripMenuItem.Text = "Diagnostika potíží";
            diagnostikaPotížíToolStripMenuItem.Click += diagnostikaPotížíToolStripMenuItem_Click;

            servisníFunkceToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                otevřítLogSoftwareToolStripMenuItem,
                otestovatSpojeníSeServeremSyleLinToolStripMenuItem,
                otevřítDatovouSložkuSoftwareToolStripMenuItem,
                otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem,
                smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem,
                spustitVzdálenouPomocTeamViewerToolStripMenuItem,
                laděníKomunikaceToolStripMenuItem,
                opravitDatabáziMonitorovanýchSubjektůToolStripMenuItem
            });
            servisníFunkceToolStripMenuItem.Name = "servisníFunkceToolStripMenuItem";
            servisníFunkceToolStripMenuItem.Size = new Size(328, 22);
            servisníFunkceToolStripMenuItem.Text = "Servisní funkce";

            otevřítLogSoftwareToolStripMenuItem.Name = "otevřítLogSoftwareToolStripMenuItem";
            otevřítLogSoftwareToolStripMenuItem.Size = new Size(338, 22);
            otevřítLogSoftwareToolStripMenuItem.Text = "Otevřít log software";
            otevřítLogSoftwareToolStripMenuItem.Click += otevřítLogSoftwareToolStripMenuItem_Click;

            otestovatSpojeníSeServeremSyleLinToolStripMenuItem.Name = "otestovatSpojeníSeServeremSyleLinToolStripMenuItem";
            otestovatSpojeníSeServeremSyleLinToolStripMenuItem.Size = new Size(338, 22);
            otestovatSpojeníSeServeremSyleLinToolStripMenuItem.Text = "Otestovat připojení";
            otestovatSpojeníSeServeremSyleLinToolStripMenuItem.Click += otestovatSpojeníSeServeremSyleLinToolStripMenuItem_Click;

            otevřítDatovouSložkuSoftwareToolStripMenuItem.Name = "otevřítDatovouSložkuSoftwareToolStripMenuItem";
            otevřítDatovouSložkuSoftwareToolStripMenuItem.Size = new Size(338, 22);
            otevřítDatovouSložkuSoftwareToolStripMenuItem.Text = "Otevřít datovou složku software";
            otevřítDatovouSložkuSoftwareToolStripMenuItem.Click += otevřítDatovouSložkuSoftwareToolStripMenuItem_Click;

            otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem.Name = "otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem";
            otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem.Size = new Size(338, 22);
            otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem.Text = "Otevřít složku se spustitelnými soubory";
            otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem.Click += otevřítSložkuSeSpustitelnýmiSouboryToolStripMenuItem_Click;

            smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem.Name = "smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem";
            smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem.Size = new Size(338, 22);
            smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem.Text = "Smazat všechny identifikátory a všechny výsledky";
            smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem.Click += smazatVšechnyIdentifikátoryAVšechnyVýsledkyToolStripMenuItem_Click;

            spustitVzdálenouPomocTeamViewerToolStripMenuItem.Name = "spustitVzdálenouPomocTeamViewerToolStripMenuItem";
            spustitVzdálenouPomocTeamViewerToolStripMenuItem.Size = new Size(338, 22);
            spustitVzdálenouPomocTeamViewerToolStripMenuItem.Text = "Spustit vzdálenou pomoc (TeamViewer)";
            spustitVzdálenouPomocTeamViewerToolStripMenuItem.Click += spustitVzdálenouPomocTeamViewerToolStripMenuItem_Click;

            laděníKomunikaceToolStripMenuItem.Name = "laděníKomunikaceToolStripMenuItem";
            laděníKomunikaceToolStripMenuItem.Size = new Size(338, 22);
            laděníKomunikaceToolStripMenuItem.Text = "Ladění komunikace";
            laděníKomunikaceToolStripMenuItem.Click += laděníKomunikaceToolStripMenuItem_Click;

            opravitDatabáziMonitorovanýchSubjektůToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem
            });
            opravitDatabáziMonitorovanýchSubjektůToolStripMenuItem.Name = "opravitDatabáziMonitorovanýchSubjektůToolStripMenuItem";
            opravitDatabáziMonitorovanýchSubjektůToolStripMenuItem.Size = new Size(338, 22);
            opravitDatabáziMonitorovanýchSubjektůToolStripMenuItem.Text = "Opravit databázi monitorovaných subjektů";

            subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem.Name = "subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem";
            subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem.Size = new Size(336, 22);
            subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem.Text = "Subjekty Monitoringu nespolehlivých plátců DPH";
            subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem.Click += subjektyMonitoringuNespolehlivýchPlátcůDPHToolStripMenuItem_Click;

            nastaveníMonitorovanýchSubjektůToolStripMenuItem.Name = "nastaveníMonitorovanýchSubjektůToolStripMenuItem";
            nastaveníMonitorovanýchSubjektůToolStripMenuItem.Size = new Size(328, 22);
            nastaveníMonitorovanýchSubjektůToolStripMenuItem.Text = "Nastavení monitorovaných subjektů";
            nastaveníMonitorovanýchSubjektůToolStripMenuItem.Click += nastaveníMonitorovanýchSubjektůToolStripMenuItem_Click;

            nastaveníAktualizaceToolStripMenuItem.Name = "nastaveníAktualizaceToolStripMenuItem";
            nastaveníAktualizaceToolStripMenuItem.Size = new Size(328, 22);
            nastaveníAktualizaceToolStripMenuItem.Text = "Nastavení aktualizace";
            nastaveníAktualizaceToolStripMenuItem.Click += nastaveníAktualizaceToolStripMenuItem_Click;

            nastaveníExportuToolStripMenuItem.Name = "nastaveníExportuToolStripMenuItem";
            nastaveníExportuToolStripMenuItem.Size = new Size(328, 22);
            nastaveníExportuToolStripMenuItem.Text = "Nastavení exportu";
            nastaveníExportuToolStripMenuItem.Click += nastaveníExportuToolStripMenuItem_Click;

            nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                monitoringInsolvenčníhoRejstříkToolStripMenuItem,
                monitoringNespolehlivýchPlátcůDPHToolStripMenuItem,
                monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem
            });
            nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem.Name = "nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem";
            nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem.Size = new Size(328, 22);
            nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem.Text = "Nastavení poznámek monitorovaných subjektů";
            nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem.Click += nastabeníPoznámekMonitorovanýchSubjektůToolStripMenuItem_Click;

            monitoringInsolvenčníhoRejstříkToolStripMenuItem.Name = "monitoringInsolvenčníhoRejstříkToolStripMenuItem";
            monitoringInsolvenčníhoRejstříkToolStripMenuItem.Size = new Size(304, 22);
            monitoringInsolvenčníhoRejstříkToolStripMenuItem.Text = "Monitoring insolvenčního rejstříku";
            monitoringInsolvenčníhoRejstříkToolStripMenuItem.Click += monitoringInsolvenčníhoRejstříkToolStripMenuItem_Click;

            monitoringNespolehlivýchPlátcůDPHToolStripMenuItem.Name = "monitoringNespolehlivýchPlátcůDPHToolStripMenuItem";
            monitoringNespolehlivýchPlátcůDPHToolStripMenuItem.Size = new Size(304, 22);
            monitoringNespolehlivýchPlátcůDPHToolStripMenuItem.Text = "Monitoring nespolehlivých plátců DPH";
            monitoringNespolehlivýchPlátcůDPHToolStripMenuItem.Click += monitoringNespolehlivýchPlátcůDPHToolStripMenuItem_Click;

            monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem.Name = "monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem";
            monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem.Size = new Size(304, 22);
            monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem.Text = "Monitoring dlužníků zdravotních pojišťoven";
            monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem.Click += monitoringDlužníkůZdravotníchPojišťovenToolStripMenuItem_Click;

            toolStripMenuItem15.ForeColor = Color.Black;
            toolStripMenuItem15.Image = Resources.modules_icon;
            toolStripMenuItem15.Name = "toolStripMenuItem15";
            toolStripMenuItem15.Size = new Size(254, 36);
            toolStripMenuItem15.Text = "Moduly pro automatický import a export";
            toolStripMenuItem15.Click += modulyToolStripMenuItem_Click;

            zprávyToolStripMenuItem.ForeColor = Color.Black;
            zprávyToolStripMenuItem.Image = (Image)resources.GetObject("zprávyToolStripMenuItem.Image");
            zprávyToolStripMenuItem.Name = "zprávyToolStripMenuItem";
            zprávyToolStripMenuItem.Size = new Size(78, 36);
            zprávyToolStripMenuItem.Text = "Zprávy";
            zprávyToolStripMenuItem.Click += zprávyToolStripMenuItem_Click;

            oProgramuToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                nápovědatToolStripMenuItem,
                toolStripSeparator3,
                kontaktyToolStripMenuItem,
                kontaktovatTechnickouPodporuToolStripMenuItem,
                zkontrolovatAktualizaceProgramuToolStripMenuItem,
                toolStripSeparator4,
                oProgramuToolStripMenuItem1
            });
            oProgramuToolStripMenuItem.ForeColor = Color.Black;
            oProgramuToolStripMenuItem.Image = (Image)resources.GetObject("oProgramuToolStripMenuItem.Image");
            oProgramuToolStripMenuItem.Name = "oProgramuToolStripMenuItem";
            oProgramuToolStripMenuItem.Size = new Size(110, 36);
            oProgramuToolStripMenuItem.Text = "O Programu";
            oProgramuToolStripMenuItem.DropDownClosed += oProgramuToolStripMenuItem_DropDownClosed;
            oProgramuToolStripMenuItem.DropDownOpening += oProgramuToolStripMenuItem_DropDownOpening;

            nápovědatToolStripMenuItem.Name = "nápovědatToolStripMenuItem";
            nápovědatToolStripMenuItem.Size = new Size(261, 22);
            nápovědatToolStripMenuItem.Text = "Nápověda";
            nápovědatToolStripMenuItem.Click += nápovědatToolStripMenuItem_Click;

            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(258, 6);

            kontaktyToolStripMenuItem.Name = "kontaktyToolStripMenuItem";
            kontaktyToolStripMenuItem.Size = new Size(261, 22);
            kontaktyToolStripMenuItem.Text = "Kontakty";
            kontaktyToolStripMenuItem.Click += kontaktovatTechnickouPodporuToolStripMenuItem_Click;

            kontaktovatTechnickouPodporuToolStripMenuItem.Name = "kontaktovatTechnickouPodporuToolStripMenuItem";
            kontaktovatTechnickouPodporuToolStripMenuItem.Size = new Size(261, 22);
            kontaktovatTechnickouPodporuToolStripMenuItem.Text = "Kontaktovat technickou podporu";
            kontaktovatTechnickouPodporuToolStripMenuItem.Click += kontaktovatTechnickouPodporuToolStripMenuItem_Click;

            zkontrolovatAktualizaceProgramuToolStripMenuItem.Name = "zkontrolovatAktualizaceProgramuToolStripMenuItem";
            zkontrolovatAktualizaceProgramuToolStripMenuItem.Size = new Size(261, 22);
            zkontrolovatAktualizaceProgramuToolStripMenuItem.Text = "Zkontrolovat aktualizace programu";
            zkontrolovatAktualizaceProgramuToolStripMenuItem.Click += zkontrolovatAktualizaceProgramuToolStripMenuItem_Click;

            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(258, 6);

            oProgramuToolStripMenuItem1.Name = "oProgramuToolStripMenuItem1";
            oProgramuToolStripMenuItem1.Size = new Size(261, 22);
            oProgramuToolStripMenuItem1.Text = "O programu";
            oProgramuToolStripMenuItem1.Click += oProgramuToolStripMenuItem1_Click;

            vývojToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                složkaAppDataToolStripMenuItem1,
                aktualizaceUdálostíToolStripMenuItem1,
                toolStripComboBox1,
                smazatUživateleToolStripMenuItem,
                aktualizaceSubjektůToolStripMenuItem,
                připojeníToolStripMenuItem
            });
            vývojToolStripMenuItem.ForeColor = Color.White;
            vývojToolStripMenuItem.Name = "vývojToolStripMenuItem";
            vývojToolStripMenuItem.Size = new Size(46, 36);
            vývojToolStripMenuItem.Text = "Vývoj";
            vývojToolStripMenuItem.Visible = false;

            složkaAppDataToolStripMenuItem1.Name = "složkaAppDataToolStripMenuItem1";
            složkaAppDataToolStripMenuItem1.Size = new Size(310, 22);
            složkaAppDataToolStripMenuItem1.Text = "Složka AppData";
            složkaAppDataToolStripMenuItem1.Click += složkaAppDataToolStripMenuItem1_Click;

            aktualizaceUdálostíToolStripMenuItem1.Name = "aktualizaceUdálostíToolStripMenuItem1";
            aktualizaceUdálostíToolStripMenuItem1.Size = new Size(310, 22);
            aktualizaceUdálostíToolStripMenuItem1.Text = "Aktualizace událostí";
            aktualizaceUdálostíToolStripMenuItem1.Click += aktualizaceUdálostíToolStripMenuItem1_Click;

            toolStripComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            toolStripComboBox1.DropDownWidth = 250;
            toolStripComboBox1.Items.AddRange(new object[]
            {
                "http://127.0.0.1/MonitoringApp/",
                "http://127.0.0.1:51783/",
                "http://app-server.example/MonitoringApp/",
                "http://localhost:90/MonitoringApp/"
            });
            toolStripComboBox1.Name = "toolStripComboBox1";
            toolStripComboBox1.Size = new Size(250, 23);

            smazatUživateleToolStripMenuItem.Name = "smazatUživateleToolStripMenuItem";
            smazatUživateleToolStripMenuItem.Size = new Size(310, 22);
            smazatUživateleToolStripMenuItem.Text = "Smazat uživatele";
            smazatUživateleToolStripMenuItem.Click += smazatUživateleToolStripMenuItem_Click;

            aktualizaceSubjektůToolStripMenuItem.Name = "aktualizaceSubjektůToolStripMenuItem";
            aktualizaceSubjektůToolStripMenuItem.Size = new Size(310, 22);
            aktualizaceSubjektůToolStripMenuItem.Text = "Aktualizace subjektů";

            připojeníToolStripMenuItem.Name = "připojeníToolStripMenuItem";
            připojeníToolStripMenuItem.Size = new Size(310, 22);
            připojeníToolStripMenuItem.Text = "Připojení";
            připojeníToolStripMenuItem.Click += připojeníToolStripMenuItem_Click;

            stáhnoutNovouVerziSoftware.ForeColor = Color.OrangeRed;
            stáhnoutNovouVerziSoftware.Name = "stáhnoutNovouVerziSoftware";
            stáhnoutNovouVerziSoftware.Size = new Size(181, 36);
            stáhnoutNovouVerziSoftware.Text = "Stáhnout novou verzi software";
            stáhnoutNovouVerziSoftware.Visible = false;
            stáhnoutNovouVerziSoftware.Click += stáhnoutNovouVerziSoftware_Click;

            toolStripMenuItem1.Image = Resources.quick_import_history_icon;
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new Size(213, 36);
            toolStripMenuItem1.Text = "Historie dávkového prověřování";
            toolStripMenuItem1.Click += toolStripMenuItem1_Click;

            // timers
            timer1.Interval = 300000;
            timer1.Tick += timer1_Tick;
            timer2.Enabled = true;
            timer2.Interval = 1000;
            timer2.Tick += timer2_Tick;
            timer3.Interval = 60000;
            timer3.Tick += timer3_Tick;

            // panel32
            panel32.Controls.Add(mopMainTabView1);
            panel32.Dock = DockStyle.Top;
            panel32.Location = new Point(0, 0);
            panel32.Name = "panel32";
            panel32.Size = new Size(984, 40);
            panel32.TabIndex = 3;

            // mopMainTabView1
            mopMainTabView1.Dock = DockStyle.Fill;
            mopMainTabView1.Location = new Point(0, 0);
            mopMainTabView1.Margin = new Padding(4);
            mopMainTabView1.Name = "mopMainTabView1";
            mopMainTabView1.Size = new Size(984, 40);
            mopMainTabView1.TabIndex = 0;

            // openFileDialog1
            openFileDialog1.FileName = "openFileDialog1";

            // ResultWindows
            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(984, 625);
            Controls.Add(panel1);
            Controls.Add(menuStrip1);
            Controls.Add(panel32);
            Font = new Font("Arial", 10.25f);
            Icon = Resources.monitoring;
            MainMenuStrip = menuStrip1;
            Margin = new Padding(4);
            MinimumSize = new Size(1000, 663);
            Name = "ResultWindows";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Monitoring obchodních partnerů";
            Activated += ResultWindows_Enter;
            Deactivate += ResultWindows_Leave;
            Load += ResultWindows_Load;
            ClientSizeChanged += ResultWindows_ClientSizeChanged;
            VisibleChanged += ResultWindows_VisibleChanged;
            KeyDown += ResultWindows_KeyDown;
            KeyUp += ResultWindows_KeyUp;
            MouseUp += ResultWindows_MouseUp;

            panel1.ResumeLayout(false);
            panel7.ResumeLayout(false);
            panel46.ResumeLayout(false);
            panel35.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel6.ResumeLayout(false);
            panel25.ResumeLayout(false);
            panel26.ResumeLayout(false);
            panel27.ResumeLayout(false);
            panel28.ResumeLayout(false);
            panel29.ResumeLayout(false);
            panel29.PerformLayout();
            panel30.ResumeLayout(false);
            panel31.ResumeLayout(false);
            ((ISupportInitialize)pictureBox7).EndInit();
            panel33.ResumeLayout(false);
            ((ISupportInitialize)pictureBox9).EndInit();
            panel5.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel10.ResumeLayout(false);
            panel12.ResumeLayout(false);
            panel12.PerformLayout();
            panel11.ResumeLayout(false);
            panel9.ResumeLayout(false);
            ((ISupportInitialize)pictureBox1).EndInit();
            panel23.ResumeLayout(false);
            ((ISupportInitialize)pictureBox5).EndInit();
            panel8.ResumeLayout(false);
            ((ISupportInitialize)pictureBox4).EndInit();
            panel14.ResumeLayout(false);
            panel15.ResumeLayout(false);
            panel16.ResumeLayout(false);
            panel17.ResumeLayout(false);
            panel18.ResumeLayout(false);
            panel18.PerformLayout();
            panel19.ResumeLayout(false);
            panel20.ResumeLayout(false);
            ((ISupportInitialize)pictureBox2).EndInit();
            panel24.ResumeLayout(false);
            ((ISupportInitialize)pictureBox6).EndInit();
            panel21.ResumeLayout(false);
            ((ISupportInitialize)pictureBox3).EndInit();
            panel36.ResumeLayout(false);
            panel37.ResumeLayout(false);
            panel38.ResumeLayout(false);
            panel39.ResumeLayout(false);
            panel40.ResumeLayout(false);
            panel40.PerformLayout();
            panel41.ResumeLayout(false);
            panel42.ResumeLayout(false);
            ((ISupportInitialize)pictureBox8).EndInit();
            panel43.ResumeLayout(false);
            ((ISupportInitialize)pictureBox10).EndInit();
            panel44.ResumeLayout(false);
            ((ISupportInitialize)pictureBox11).EndInit();
            contextMenuStrip1.ResumeLayout(false);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            panel32.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
