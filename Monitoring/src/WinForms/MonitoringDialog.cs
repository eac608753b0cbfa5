/*
 * Base form for fixed-size dialogs. It sets the title, font, icon and placement, and docks a
 * bottom panel holding OK and, optionally, Cancel, wired as the form's accept and cancel buttons.
 * Derived dialogs add their content and attach to OK.Click. AddField lays out label and field
 * pairs, and the static Query runs a parameterized select against a module database.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Společný vzhled dialogů hlavního okna: ikona programu, písmo, tlačítka OK a Zrušit dole
    /// a dotaz do databáze s hodnotami jako parametry.
    /// </summary>
    public class MonitoringDialog : Form
    {
        protected FlowLayoutPanel buttonsPanel;
        protected Button OK;
        protected Button Cancel;

        public MonitoringDialog(string title, int width, int height, bool withCancel = true)
        {
            Text = title;
            Font = new Font("Arial", 10.25f);
            Icon = Properties.Resources.monitoring;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            BackColor = Color.White;
            ClientSize = new Size(width, height);

            // The right-to-left flow puts the first button added, OK, at the right edge and Cancel
            // to its left.
            buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            // A button's DialogResult closes a modal dialog only after its Click handlers have
            // run, so handlers attached by derived classes see the form still open.
            OK = new Button { Text = "OK", DialogResult = DialogResult.OK, Width = 90 };
            buttonsPanel.Controls.Add(OK);
            AcceptButton = OK;
            if (withCancel)
            {
                Cancel = new Button { Text = "Zrušit", DialogResult = DialogResult.Cancel, Width = 90 };
                buttonsPanel.Controls.Add(Cancel);
                CancelButton = Cancel;
            }
            Controls.Add(buttonsPanel);
        }

        /// <summary>Popisek a pole pod sebou v levém sloupci dialogu.</summary>
        protected T AddField<T>(string label, T field, int top) where T : Control
        {
            // The label sits 3 pixels lower than the field so that its text lines up with the
            // field's text.
            Controls.Add(new Label { Text = label, Location = new Point(16, top + 3), AutoSize = true });
            field.Location = new Point(260, top);
            // Fields narrower than 200 pixels are widened to 200, while check boxes keep their own
            // size.
            if (field.Width < 200 && !(field is CheckBox)) field.Width = 200;
            Controls.Add(field);
            return field;
        }

        /// <summary>Výsledek dotazu; hodnoty se předávají jako parametry (?).</summary>
        internal static DataTable Query(MonitoringDatabasePattern database, string sql, params object[] values)
        {
            using (OleDbCommand command = new OleDbCommand(sql, OledbConnectionClass.Connect(database.Path, database.Password)))
            {
                // Values bind by position to the ? placeholders in sql.
                foreach (object value in values) command.Parameters.AddWithValue("?", value);
                DataTable table = new DataTable();
                // Fill opens the connection if it is closed and returns it to its previous state
                // afterwards.
                new OleDbDataAdapter(command).Fill(table);
                return table;
            }
        }
    }
}
