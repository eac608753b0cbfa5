/*
 * Shows the named rows of one module table and lets the user add, rename or delete them. Reload
 * fills both the items DataTable and the list box from LoadItems in the same order, and SelectedID
 * relies on that order to map the selected index back to a row ID. Every button goes through
 * Change, which checks the text box, runs the action and reloads. Subclasses supply the table, the
 * load and insert queries, and the dependency check that Delete runs before removing a row.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Společný dialog úpravy seznamu pojmenovaných položek (skupin, seznamů): přidat, přejmenovat, smazat.
    /// </summary>
    public abstract class ListEditor : Form
    {
        protected readonly Module.ModuleType module;
        protected ListBox listBox1;
        protected TextBox textBox1;
        /// <summary>
        /// Holds rows in the same order as listBox1.Items and is replaced on every Reload.
        /// </summary>
        protected DataTable items;

        protected ListEditor(Module.ModuleType module, string title)
        {
            this.module = module;
            ModuleLists.Dialog(this, title, 420, 330);

            listBox1 = new ListBox { Location = new Point(12, 12), Size = new Size(270, 270) };
            // Copies the selected name into the text box, so Rename starts from the current name;
            // losing the selection clears the box.
            listBox1.SelectedIndexChanged += (sender, e) => textBox1.Text = listBox1.SelectedIndex >= 0 ? listBox1.Text : "";
            textBox1 = new TextBox { Location = new Point(12, 292), Size = new Size(270, 24) };
            this.Controls.Add(listBox1);
            this.Controls.Add(textBox1);
            AddButton("Přidat", 12, (sender, e) => Change(true, name => Add(name)));
            AddButton("Přejmenovat", 50, (sender, e) => { if (listBox1.SelectedIndex >= 0) Change(true, name => Rename(SelectedID, name)); });
            AddButton("Smazat", 88, (sender, e) =>
            {
                if (listBox1.SelectedIndex >= 0 && MessageBox.Show(this, "Opravdu smazat \"" + listBox1.Text + "\"?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    Change(false, name => Delete(SelectedID));
            });
            Button close = AddButton("Zavřít", 286, (sender, e) => Close());
            this.CancelButton = close;
            // The list is filled on Load rather than in the constructor because LoadItems is
            // abstract. Subclass fields it reads, such as a list ID, are assigned only after this
            // base constructor returns.
            this.Load += (sender, e) => Reload();
        }

        private Button AddButton(string text, int top, EventHandler click)
        {
            Button button = new Button { Text = text, Location = new Point(295, top), Size = new Size(112, 30) };
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private int SelectedID
        {
            // Valid only while an item is selected, so callers check SelectedIndex >= 0 first;
            // index 2 in the list box reads items.Rows[2]["ID"].
            get { return Convert.ToInt32(items.Rows[listBox1.SelectedIndex]["ID"]); }
        }

        private void Change(bool needsName, Action<string> change)
        {
            // Trim makes a name made only of spaces count as empty.
            string name = textBox1.Text.Trim();
            if (needsName && name.Length == 0)
            {
                MessageBox.Show(this, "Zadejte název.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            change(name);
            // Reload also runs when Delete returned early without removing anything.
            Reload();
        }

        protected void Reload()
        {
            items = LoadItems();
            listBox1.Items.Clear();
            foreach (DataRow row in items.Rows) listBox1.Items.Add(row["NAZEV"].ToString());
        }

        /// <summary>Tabulka položek modulu.</summary>
        protected abstract string Table { get; }

        /// <summary>Dotaz na počet záznamů, které na položce závisejí (pak ji nelze smazat).</summary>
        protected abstract string DependentCount(int id);

        protected abstract string DependentMessage { get; }

        protected abstract DataTable LoadItems();
        protected abstract void Add(string name);

        private void Rename(int id, string name)
        {
            // Parameters bind by position: name fills the first ?, and id fills the second.
            ModuleLists.NonQuery(module, "UPDATE " + Table + " SET NAZEV = ? WHERE ID = ?", name, id);
        }

        private void Delete(int id)
        {
            DatabaseResult count = ModuleLists.Database(module).ExecuteScalar(DependentCount(id));
            // The row is kept only when the count query succeeds and reports at least one
            // dependent record.
            if (count.State == DatabaseResult.StateEnum.Ok && Convert.ToInt32(count.Result) > 0)
            {
                MessageBox.Show(this, DependentMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ModuleLists.NonQuery(module, "DELETE FROM " + Table + " WHERE ID = ?", id);
        }
    }
}
