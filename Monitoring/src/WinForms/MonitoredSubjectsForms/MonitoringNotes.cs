/*
 * Edits the note columns of one module in a grid and writes them back to the shared Poznamky
 * settings when OK is clicked. The constructor picks the module's Cols list and shows each entry's
 * caption, type and database name, with the name in a hidden column. Save rebuilds that list from
 * the grid and calls Poznamky.SaveIni.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Sloupce poznámek monitorovaných subjektů jednoho modulu (Poznamky.notes, NotesSettings.ini):
    /// název a typ každého sloupce. Databázový název nového sloupce vznikne z názvu bez diakritiky;
    /// sloupce do databáze doplní kontrola databází při dalším spuštění.
    /// </summary>
    public class MonitoringNotes : MonitoringDialog
    {
        /// <summary>
        /// DATATYPE is stored as an index into this array, so the order matters: "2" means Dlouhý
        /// text.
        /// </summary>
        private static readonly string[] Types = { "Číslo", "Text", "Dlouhý text", "Datum" };
        public DataGridView Columns;
        private readonly Cols cols;

        public MonitoringNotes(Module.ModuleType module) : base("Poznámky monitorovaných subjektů – " + Module.GetCurrentModuleName(module), 520, 320)
        {
            // IR uses MIR and DPH uses MNP; every other module uses MZP.
            cols = module == Module.ModuleType.IR ? Poznamky.notes.MIR : module == Module.ModuleType.DPH ? Poznamky.notes.MNP : Poznamky.notes.MZP;
            Columns = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            Columns.Columns.Add(new DataGridViewTextBoxColumn { Name = "TEXT_NAME", HeaderText = "Název sloupce" });
            DataGridViewComboBoxColumn type = new DataGridViewComboBoxColumn { Name = "DATATYPE", HeaderText = "Typ" };
            type.Items.AddRange(Types);
            Columns.Columns.Add(type);
            Columns.Columns.Add(new DataGridViewTextBoxColumn { Name = "NAME", Visible = false });
            // int.Parse throws on a non-numeric DATATYPE, and a value outside 0–3 throws at the
            // array index.
            foreach (Col col in cols) Columns.Rows.Add(col.TEXT_NAME, Types[int.Parse(col.DATATYPE)], col.NAME);
            Controls.Add(Columns);
            // Docking follows z-order. Bringing the grid to the front makes it dock after the
            // bottom button panel, so Fill takes only the space above the panel.
            Columns.BringToFront();
            OK.Click += (s, e) => Save();
        }

        public void Save()
        {
            // The list is cleared and rebuilt from the grid, so rows deleted in the grid also
            // disappear from the settings.
            cols.Clear();
            foreach (DataGridViewRow row in Columns.Rows)
            {
                string text = Convert.ToString(row.Cells["TEXT_NAME"].Value);
                // Convert.ToString turns a null cell into an empty string, so blank rows are
                // skipped instead of throwing.
                if (row.IsNewRow || text.Trim().Length == 0) continue;
                string name = Convert.ToString(row.Cells["NAME"].Value);
                // Only rows without a stored NAME get a new one, and existing names stay even if
                // the caption changes. If RemoveDiacritics yields "Poznamka 2", the result is
                // POZN_POZNAMKA2 with the space dropped.
                if (name.Length == 0) name = "POZN_" + new string(JsonHelper.RemoveDiacritics(text).ToUpper().Where(char.IsLetterOrDigit).ToArray());
                // An empty type cell gives -1, which Math.Max stores as 1 (Text).
                int type = Array.IndexOf(Types, Convert.ToString(row.Cells["DATATYPE"].Value));
                cols.Add(new Col { NAME = name, TEXT_NAME = text, DATATYPE = Math.Max(type, 1).ToString() });
            }
            Poznamky.SaveIni();
        }
    }
}
