/*
 * Edits the proxy settings used for server connections. The constructor copies the current
 * Internet.ProxySettings, or a default Proxy, into the controls. UpdateEnabled keeps the address,
 * port and login fields enabled only when they apply. Test and Save both go through ReadProxy, so
 * the test uses the values on screen rather than the saved ones. Save writes them with
 * ProxyIniHandler and then replaces Internet.ProxySettings.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Communication;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Nastavení připojení: způsob použití proxy serveru, jeho adresa, port a přihlašovací údaje.
    /// Test připojení ověří spojení se serverem s právě zadaným nastavením, Uložit je zapíše do
    /// proxy.config (ProxyIniHandler) a začne je používat.
    /// </summary>
    public class NetworkSettings : Form
    {
        public NetworkSettings()
        {
            InitializeComponent();
            // When no settings have been loaded, a new Proxy supplies the starting values.
            Proxy proxy = Internet.ProxySettings ?? new Proxy();
            radioButton1.Checked = proxy.UsingProxy == Proxy.UsingProxyEnum.Automatic;
            radioButton2.Checked = proxy.UsingProxy == Proxy.UsingProxyEnum.Disabled;
            radioButton3.Checked = proxy.UsingProxy == Proxy.UsingProxyEnum.Enabled;
            ADRESA.Text = proxy.Adress;
            PORT.Text = proxy.Port.ToString();
            checkBox1.Checked = proxy.IsUsingCredentials;
            USERNAME.Text = proxy.UserName;
            PASSWORD.Text = proxy.PassWord;
            DOMAIN.Text = proxy.Domain;
            // Called directly because setting Checked raises CheckedChanged only when the value
            // changes, such as a check box that stays unchecked.
            UpdateEnabled(null, EventArgs.Empty);
        }

        /// <summary>
        /// Nastavení podle polí formuláře; null, když port není číslo.
        /// </summary>
        private Proxy ReadProxy()
        {
            int port;
            // The port is checked even when Automatic or no proxy is chosen, so a leftover invalid
            // value blocks Test and Save in every mode. "8080" passes, while "0" and "70000" are
            // rejected.
            if (!int.TryParse(PORT.Text.Trim(), out port) || port <= 0 || port > 65535)
            {
                MessageBox.Show(this, "Port proxy serveru musí být číslo od 1 do 65535.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            Proxy proxy = new Proxy();
            // The manual proxy takes precedence over no proxy, and anything else counts as
            // Automatic.
            proxy.UsingProxy = radioButton3.Checked ? Proxy.UsingProxyEnum.Enabled : radioButton2.Checked ? Proxy.UsingProxyEnum.Disabled : Proxy.UsingProxyEnum.Automatic;
            // Only the address is trimmed; user name, password and domain are kept exactly as
            // typed.
            proxy.Adress = ADRESA.Text.Trim();
            proxy.Port = port;
            proxy.IsUsingCredentials = checkBox1.Checked;
            proxy.UserName = USERNAME.Text;
            proxy.PassWord = PASSWORD.Text;
            proxy.Domain = DOMAIN.Text;
            return proxy;
        }

        private void UpdateEnabled(object sender, EventArgs e)
        {
            ADRESA.Enabled = PORT.Enabled = checkBox1.Enabled = radioButton3.Checked;
            // The login fields need both the manual proxy option and the login check box.
            USERNAME.Enabled = PASSWORD.Enabled = DOMAIN.Enabled = radioButton3.Checked && checkBox1.Checked;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Proxy proxy = ReadProxy();
            if (proxy == null) return;
            // The check runs on the UI thread, so the form does not respond until it returns.
            Cursor = Cursors.WaitCursor;
            ServerResponse response = Internet.CheckConnection(proxy);
            Cursor = Cursors.Default;
            if (response.StatusCode == HttpStatusCode.OK)
                MessageBox.Show(this, "Připojení k serveru je v pořádku.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(this, "Nelze se připojit k serveru. " + (response.Exception != null ? response.Exception.Message : response.StatusDescription), "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Proxy proxy = ReadProxy();
            if (proxy == null) return;
            // The settings are written to the file before they become the active ones.
            ProxyIniHandler.WriteProxyToIni(proxy);
            Internet.ProxySettings = proxy;
            // Setting DialogResult closes the modal form with OK.
            this.DialogResult = DialogResult.OK;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Radio buttons stack 27 pixels apart from y = 15. Field rows are 30 pixels apart from y =
        /// 100 (100, 130, … 250), and the buttons sit at y = 290.
        /// </summary>
        private void InitializeComponent()
        {
            this.radioButton1 = new RadioButton();
            this.radioButton2 = new RadioButton();
            this.radioButton3 = new RadioButton();
            this.ADRESA = new TextBox();
            this.PORT = new TextBox();
            this.checkBox1 = new CheckBox();
            this.USERNAME = new TextBox();
            this.PASSWORD = new TextBox();
            this.DOMAIN = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.SuspendLayout();
            this.radioButton1.Text = "Automaticky (nastavení systému)";
            this.radioButton2.Text = "Bez proxy serveru";
            this.radioButton3.Text = "Použít proxy server:";
            int y = 15;
            foreach (RadioButton r in new[] { radioButton1, radioButton2, radioButton3 })
            {
                r.AutoSize = true;
                r.Location = new Point(15, y);
                r.CheckedChanged += new EventHandler(UpdateEnabled);
                this.Controls.Add(r);
                y += 27;
            }
            this.checkBox1.AutoSize = true;
            this.checkBox1.Text = "Proxy server vyžaduje přihlášení";
            this.checkBox1.CheckedChanged += new EventHandler(UpdateEnabled);
            this.PASSWORD.UseSystemPasswordChar = true;
            y = 100;
            foreach (var row in new Tuple<string, Control>[] { Tuple.Create("Adresa:", (Control)ADRESA), Tuple.Create("Port:", (Control)PORT),
                Tuple.Create("", (Control)checkBox1), Tuple.Create("Uživatel:", (Control)USERNAME), Tuple.Create("Heslo:", (Control)PASSWORD), Tuple.Create("Doména:", (Control)DOMAIN) })
            {
                Label l = new Label();
                l.AutoSize = true;
                l.Location = new Point(35, y + 3);
                l.Text = row.Item1;
                row.Item2.Location = new Point(130, y);
                if (row.Item2 is TextBox) row.Item2.Size = new Size(row.Item2 == PORT ? 70 : 250, 23);
                this.Controls.Add(l);
                this.Controls.Add(row.Item2);
                y += 30;
            }
            this.button3.Location = new Point(15, 290);
            this.button3.Size = new Size(150, 32);
            this.button3.Text = "Test připojení";
            this.button3.Click += new EventHandler(this.button3_Click);
            this.button1.Location = new Point(230, 290);
            this.button1.Size = new Size(75, 32);
            this.button1.Text = "Uložit";
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(311, 290);
            this.button2.Size = new Size(75, 32);
            this.button2.Text = "Storno";
            this.button2.Click += new EventHandler(this.button2_Click);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button3);
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.BackColor = Color.White;
            this.ClientSize = new Size(400, 335);
            this.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Nastavení připojení";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Created and laid out in InitializeComponent, which the constructor calls before it reads
        /// or writes any of these controls.
        /// </summary>
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private TextBox ADRESA;
        private TextBox PORT;
        private CheckBox checkBox1;
        private TextBox USERNAME;
        private TextBox PASSWORD;
        private TextBox DOMAIN;
        private Button button1;
        private Button button2;
        private Button button3;
    }
}
