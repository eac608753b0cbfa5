/*
 * Collects the registration details for a new user and posts them, with the licence code set by
 * the caller, to the server's RegisterUser service. The click handler first requires every field
 * except DIČ and a valid e-mail address. Only when the server reports success are the values saved
 * through Registration, the registration information downloaded, and the dialog closed with OK. A
 * failure leaves the form open with the server's message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Common;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Registrace nového účtu na serveru syleLin s aktivačním klíčem (LicenceCode), který si
    /// server vyžádal (NeedRegistration). Přijatou registraci uloží do tabulky Registration.
    /// </summary>
    public class RegUser : Form
    {
        public string LicenceCode = "";

        /// <summary>
        /// Filled by InitializeComponent, one masked or plain TextBox for each registration field.
        /// </summary>
        private readonly Dictionary<Registration.NamesEnum, TextBox> fields = new Dictionary<Registration.NamesEnum, TextBox>();

        public RegUser()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // A value of only spaces counts as empty. The first empty field gets the focus.
            foreach (var f in fields.Where(f => f.Key != Registration.NamesEnum.DIC))
            {
                if (f.Value.Text.Trim().Length == 0)
                {
                    MessageBox.Show(this, "Vyplňte prosím všechny povinné údaje (kromě DIČ).", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    f.Value.Focus();
                    return;
                }
            }
            if (!Email.isEmail(fields[Registration.NamesEnum.Email].Text.Trim()))
            {
                MessageBox.Show(this, "Zadaná e-mailová adresa není platná.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Builds a form-encoded body such as "Company=...&IC=...&LicenceCode=...". The keys
            // are the enum names, and the values are trimmed and URL-encoded.
            string post = string.Join("&", fields.Select(f => f.Key + "=" + HttpUtility.UrlEncode(f.Value.Text.Trim()))) + "&LicenceCode=" + HttpUtility.UrlEncode(LicenceCode);
            XmlWebServiceMessage m = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "UserInfo.asmx/RegisterUser", post, false));
            if (m.State == XmlWebServiceMessage.StateEnum.Success)
            {
                // The values are stored locally only after the server has accepted the
                // registration.
                foreach (var f in fields) Registration.SetValue(f.Key, f.Value.Text.Trim());
                Registration.SetValue(Registration.NamesEnum.LicenceCode, LicenceCode);
                Registration.DownloadRegInformation();
                MessageBox.Show(this, "Registrace proběhla úspěšně.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Setting DialogResult closes the modal form.
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, "Registraci se nepodařilo dokončit. " + m.Message, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Lays out 12 rows 30 pixels apart starting at y 15, so y ends at 375. The buttons go at
        /// 385 and the client height at 430. Adding a row moves both down by 30.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new Button();
            this.button2 = new Button();
            this.SuspendLayout();
            int y = 15;
            foreach (var row in new Tuple<string, Registration.NamesEnum>[] {
                Tuple.Create("Společnost:", Registration.NamesEnum.Company), Tuple.Create("IČ:", Registration.NamesEnum.IC), Tuple.Create("DIČ:", Registration.NamesEnum.DIC),
                Tuple.Create("Ulice:", Registration.NamesEnum.Adress_Street), Tuple.Create("Obec:", Registration.NamesEnum.Adress_City), Tuple.Create("PSČ:", Registration.NamesEnum.Adress_PostalCode),
                Tuple.Create("Kontaktní osoba - jméno:", Registration.NamesEnum.Person_FirstName), Tuple.Create("Kontaktní osoba - příjmení:", Registration.NamesEnum.Person_LastName),
                Tuple.Create("Telefon:", Registration.NamesEnum.Person_PhoneNumber), Tuple.Create("E-mail:", Registration.NamesEnum.Email),
                Tuple.Create("Uživatelské jméno:", Registration.NamesEnum.UserName), Tuple.Create("Heslo:", Registration.NamesEnum.Password) })
            {
                Label l = new Label();
                l.AutoSize = true;
                l.Location = new Point(15, y + 3);
                l.Text = row.Item1;
                TextBox t = new TextBox();
                t.Location = new Point(200, y);
                t.Name = row.Item2.ToString();
                t.Size = new Size(280, 23);
                t.UseSystemPasswordChar = row.Item2 == Registration.NamesEnum.Password;
                fields.Add(row.Item2, t);
                this.Controls.Add(l);
                this.Controls.Add(t);
                y += 30;
            }
            this.button1.Location = new Point(294, y + 10);
            this.button1.Size = new Size(105, 32);
            this.button1.Text = "Registrovat";
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.Location = new Point(405, y + 10);
            this.button2.Size = new Size(75, 32);
            this.button2.Text = "Storno";
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.BackColor = Color.White;
            this.ClientSize = new Size(495, y + 55);
            this.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegUser";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Registrace uživatele";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Button button1;
        private Button button2;
    }
}
