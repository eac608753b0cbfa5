/*
 * Shows the module's groups, sorted by name, as check boxes, pre-checked for the ids in
 * activatedGroups. After OK the caller reads the ids of the checked groups through
 * ActivatedGroups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Výběr skupin modulu (Globálního adresáře), jejichž subjekty se automaticky přebírají.
    /// </summary>
    public class ImportFromGroupSettings : Form
    {
        private readonly CheckedListBox checkedListBox1;
        private readonly DataTable groups;

        public ImportFromGroupSettings(Module.ModuleType module, List<int> activatedGroups)
        {
            ModuleLists.Dialog(this, "Skupiny k převzetí", 360, 340);

            this.Controls.Add(new Label { Text = "Subjekty vybraných skupin se převezmou do modulu:", Location = new Point(12, 10), Size = new Size(340, 18) });
            checkedListBox1 = new CheckedListBox { Location = new Point(12, 32), Size = new Size(336, 250), CheckOnClick = true };
            this.Controls.Add(checkedListBox1);
            // The table name is built from SKUPINY plus the module's suffix, the same query the
            // import wizard uses.
            groups = ModuleLists.Query(module, "SELECT ID, NAZEV FROM SKUPINY" + ModuleLists.Suffix(module) + " ORDER BY NAZEV");
            foreach (DataRow row in groups.Rows)
                checkedListBox1.Items.Add(row["NAZEV"].ToString(), activatedGroups.Contains(Convert.ToInt32(row["ID"])));

            Button ok = new Button { Text = "Uložit", DialogResult = DialogResult.OK, Location = new Point(122, 295), Size = new Size(110, 30) };
            Button cancel = new Button { Text = "Zrušit", DialogResult = DialogResult.Cancel, Location = new Point(238, 295), Size = new Size(110, 30) };
            this.Controls.Add(ok);
            this.Controls.Add(cancel);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        /// <summary>
        /// A lazy iterator: it reads the check state each time it is enumerated, not when the
        /// dialog closes.
        /// </summary>
        public IEnumerable<int> ActivatedGroups
        {
            get
            {
                foreach (int index in checkedListBox1.CheckedIndices)
                    yield return Convert.ToInt32(groups.Rows[index]["ID"]);
            }
        }
    }
}
