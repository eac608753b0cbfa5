/*
 * Contains the password dialogs for a database profile and the two base forms they share.
 * ModuleDialog builds a bottom bar with a confirming button and Storno. PasswordForm puts a
 * two-column table of masked fields above that bar and hooks the confirming button to the
 * subclass's Check. The form closes with DialogResult.Yes only when Check returns true; otherwise
 * it stays open after Check has shown its warning. Storno and Esc close with Cancel and run no
 * check. PasswordChecker matches one field against the profile's password, and PasswordChange also
 * validates the new password and its repetition.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Asks for the password that locks the connection settings of a database profile. Closes
    /// with DialogResult.Yes only when the password typed equals the profile's.
    /// </summary>
    public class PasswordChecker : PasswordForm
    {
        private readonly string password;
        internal TextBox textBox1;

        public PasswordChecker(string currentPassword)
            : base("Odemknutí nastavení profilu", "Odemknout")
        {
            password = currentPassword;
            textBox1 = AddPassword("Heslo profilu:");
        }

        protected override bool Check()
        {
            // Exact, case-sensitive comparison. A profile whose password is an empty string is
            // unlocked by an empty field.
            if (textBox1.Text == password)
                return true;
            MessageBox.Show(this, "Zadané heslo není správné.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
    }

    /// <summary>
    /// Changes the password of a database profile: the current one, then the new one twice. The
    /// host stores NewPassword in the profile when the dialog closes with DialogResult.Yes.
    /// </summary>
    public class PasswordChange : PasswordForm
    {
        private readonly string password;
        internal TextBox textBox1;
        internal TextBox textBox2;
        internal TextBox textBox3;

        public PasswordChange(string currentPassword)
            : base("Změna hesla profilu", "Změnit heslo")
        {
            password = currentPassword;
            textBox1 = AddPassword("Současné heslo:");
            textBox2 = AddPassword("Nové heslo:");
            textBox3 = AddPassword("Nové heslo znovu:");
        }

        public string NewPassword
        {
            // Reads the field live, so the value counts as validated only after Check has returned
            // true.
            get { return textBox2.Text; }
        }

        protected override bool Check()
        {
            string error = null;
            // The rules are checked in order, and only the first failure is reported. For example,
            // a wrong current password together with a mismatched confirmation shows only the
            // current-password message.
            if (textBox1.Text != password)
                error = "Současné heslo není správné.";
            else if (textBox2.Text.Length == 0)
                error = "Zadejte nové heslo.";
            else if (textBox2.Text != textBox3.Text)
                error = "Nové heslo a jeho potvrzení se neshodují.";
            if (error == null)
                return true;
            MessageBox.Show(this, error, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
    }

    /// <summary>A small dialog of password fields with a confirming button and Storno.</summary>
    public abstract class PasswordForm : ModuleDialog
    {
        private readonly TableLayoutPanel table;

        protected PasswordForm(string title, string confirm)
            : base(title, confirm, new Size(400, 150))
        {
            this.table = new TableLayoutPanel();
            this.table.ColumnCount = 2;
            this.table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            this.table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.table.Dock = DockStyle.Fill;
            this.Controls.Add(this.table);
            // Docking is laid out from the back of the z-order to the front. Moving the Fill table
            // to the front makes it dock after the bottom button bar, so it takes only the space
            // above that bar instead of the whole client area.
            this.Controls.SetChildIndex(this.table, 0);
            // The confirming button has no DialogResult of its own, so a click or Enter
            // (AcceptButton) only runs this handler. The form stays open until Check passes.
            this.button1.Click += new EventHandler(this.button1_Click);
        }

        protected TextBox AddPassword(string caption)
        {
            TextBox box = new TextBox();
            box.PasswordChar = '*';
            Modules.ModuleLayout.Row(table, caption, box);
            return box;
        }

        protected abstract bool Check();

        private void button1_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                // Hosts test for Yes rather than OK to tell that the check passed.
                DialogResult = DialogResult.Yes;
                Close();
            }
        }
    }

    /// <summary>A dialog of the module screens: its content above a confirming button and Storno.</summary>
    public class ModuleDialog : Form
    {
        internal Button button1;
        internal Button button2;

        public ModuleDialog(string title, string confirm, Size size)
        {
            this.button1 = new Button();
            this.button2 = new Button();
            Panel panel1 = new Panel();
            this.SuspendLayout();
            panel1.Dock = DockStyle.Bottom;
            panel1.Height = 40;
            panel1.Padding = new Padding(0, 8, 0, 0);
            this.button1.Dock = DockStyle.Right;
            this.button1.Text = confirm;
            this.button1.Width = 120;
            // With Cancel as its DialogResult, Storno closes a modal dialog without any check. As
            // CancelButton, Esc does the same.
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.Dock = DockStyle.Right;
            this.button2.Text = "Storno";
            this.button2.Width = 100;
            // Both buttons dock right, and the one added later is laid out first. That puts Storno
            // at the far right and the confirming button to its left.
            panel1.Controls.Add(this.button1);
            panel1.Controls.Add(this.button2);
            this.Controls.Add(panel1);
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = size;
            this.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // Keeps the content and the button bar 10 pixels from the form's edges.
            this.Padding = new Padding(10);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Monitoring obchodních partnerů - " + title;
            this.ResumeLayout(false);
        }
    }
}
