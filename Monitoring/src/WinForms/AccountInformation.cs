/*
 * Shows the account dialog: registration values in three labels, the rows of the Licences table in
 * a list, and a key field whose VerifyKey event runs the key check. LoadAccount fills everything.
 * It is called on construction and again after each key check, so the dialog refreshes without
 * being reopened.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MdbDatabase;
using Monitoring.Databases.Config;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Údaje o účtu: registrace uložená v aplikaci, licence z tabulky Licences a pole pro
    /// aktivační (i reaktivační) klíč.
    /// </summary>
    public class AccountInformation : Form
    {
        public AccountInformation()
        {
            InitializeComponent();
            activationKey161.VerifyKey += new ActivationKey16.VerifyKeyDelegate(activationKey161_VerifyKey);
            LoadAccount();
        }

        /// <summary>
        /// Ověří klíč, který server poslal při aktivaci zkušební verze zašifrovaný, stejně jako klíč
        /// zadaný uživatelem.
        /// </summary>
        public static void verifyKey(string EncryptedKey, IWin32Window owner)
        {
            // Decrypts first, then takes the same FirstLaunch.VerifyKey path as a typed key, with
            // the caller's window as owner.
            FirstLaunch.VerifyKey(StringCipher.Decrypt(EncryptedKey), owner);
        }

        private void activationKey161_VerifyKey(string KEY)
        {
            FirstLaunch.VerifyKey(KEY, this);
            LoadAccount();
        }

        private void LoadAccount()
        {
            Registration.ReloadRegistration();
            // v maps a null value to an empty string, so the length checks and joins below never
            // meet null.
            Func<Registration.NamesEnum, string> v = n => Registration.GetValue(n) ?? "";
            UZIVATEL.Text = v(Registration.NamesEnum.UserName).Length > 0 ? v(Registration.NamesEnum.UserName) : "Software není zaregistrován.";
            // Empty parts are dropped before joining; e.g. no street, code 11000 and city Praha
            // give just "11000 Praha".
            SPOLECNOST.Text = string.Format("{0}\nIČ: {1}   DIČ: {2}\n{3}", v(Registration.NamesEnum.Company), v(Registration.NamesEnum.IC), v(Registration.NamesEnum.DIC),
                string.Join(", ", new[] { v(Registration.NamesEnum.Adress_Street), (v(Registration.NamesEnum.Adress_PostalCode) + " " + v(Registration.NamesEnum.Adress_City)).Trim() }.Where(s => s.Length > 0)));
            KONTAKT.Text = string.Join(", ", new[] { (v(Registration.NamesEnum.Person_FirstName) + " " + v(Registration.NamesEnum.Person_LastName)).Trim(), v(Registration.NamesEnum.Email) }.Where(s => s.Length > 0));

            listView1.Items.Clear();
            DatabaseResult dbr = MdbClient.Execute("SELECT LICENCE_NAME, LICENCE_NAME_SUB, EXPIRATION_DATE, MAXIMUM_IDENTIFIERS, MAXIMUM_PROFILES FROM Licences", Config.Path, Config.Password);
            // A failed query returns before the placeholder below is added, which leaves the list
            // empty.
            if (dbr.State != DatabaseResult.StateEnum.Ok) return;
            foreach (DataRow dr in (dbr.Result as DataTable).Rows)
            {
                int max = Convert.ToInt32(dr["MAXIMUM_IDENTIFIERS"] is DBNull ? 0 : dr["MAXIMUM_IDENTIFIERS"]);
                int profiles = Convert.ToInt32(dr["MAXIMUM_PROFILES"] is DBNull ? 0 : dr["MAXIMUM_PROFILES"]);
                // The third column prefers the identifier limit; e.g. 0 identifiers and 5 profiles
                // give "5 profilů", and DBNull or 0 in both leaves the cell empty.
                listView1.Items.Add(new ListViewItem(new[] { (dr["LICENCE_NAME"] + " " + dr["LICENCE_NAME_SUB"]).Trim(),
                    dr.IsNull("EXPIRATION_DATE") ? "" : Convert.ToDateTime(dr["EXPIRATION_DATE"]).ToString("dd.MM.yyyy"),
                    max > 0 ? max.ToString() : profiles > 0 ? profiles + " profilů" : "" }));
            }
            if (listView1.Items.Count == 0) listView1.Items.Add("Žádná licence není aktivována.");
        }

        /// <summary>
        /// Each caption goes at x 15 and its value label at x 150, and y grows by the row height,
        /// so the rows start at 15, 40 and 100.
        /// </summary>
        private void InitializeComponent()
        {
            this.UZIVATEL = new Label();
            this.SPOLECNOST = new Label();
            this.KONTAKT = new Label();
            this.listView1 = new ListView();
            this.activationKey161 = new ActivationKey16();
            this.button1 = new Button();
            this.SuspendLayout();
            int y = 15;
            foreach (var row in new Tuple<string, Label, int>[] { Tuple.Create("Uživatel:", UZIVATEL, 25), Tuple.Create("Společnost:", SPOLECNOST, 60), Tuple.Create("Kontaktní osoba:", KONTAKT, 30) })
            {
                Label l = new Label();
                l.AutoSize = true;
                l.Font = new Font("Arial", 9.75F, FontStyle.Bold);
                l.Location = new Point(15, y);
                l.Text = row.Item1;
                row.Item2.Location = new Point(150, y);
                row.Item2.Size = new Size(460, row.Item3);
                this.Controls.Add(l);
                this.Controls.Add(row.Item2);
                y += row.Item3;
            }
            Label l2 = new Label();
            l2.AutoSize = true;
            l2.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            l2.Location = new Point(15, 140);
            l2.Text = "Licence:";
            this.listView1.Columns.Add("Licence", 330);
            this.listView1.Columns.Add("Platnost do", 110);
            this.listView1.Columns.Add("Max. identifikátorů", 140);
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new Point(15, 160);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(595, 150);
            this.listView1.View = View.Details;
            Label l3 = new Label();
            l3.AutoSize = true;
            l3.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            l3.Location = new Point(15, 325);
            l3.Text = "Aktivační klíč:";
            this.activationKey161.BackColor = Color.Transparent;
            this.activationKey161.Location = new Point(12, 343);
            this.activationKey161.Name = "activationKey161";
            this.activationKey161.Size = new Size(600, 45);
            this.button1.DialogResult = DialogResult.OK;
            this.button1.Location = new Point(535, 400);
            this.button1.Size = new Size(75, 32);
            this.button1.Text = "Zavřít";
            this.Controls.Add(l2);
            this.Controls.Add(this.listView1);
            this.Controls.Add(l3);
            this.Controls.Add(this.activationKey161);
            this.Controls.Add(this.button1);
            this.CancelButton = this.button1;
            this.BackColor = Color.White;
            this.ClientSize = new Size(625, 445);
            this.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccountInformation";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Údaje o účtu";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label UZIVATEL;
        private Label SPOLECNOST;
        private Label KONTAKT;
        private ListView listView1;
        private ActivationKey16 activationKey161;
        private Button button1;
    }
}
