/*
 * Lists the quick checks recorded in the DPH update log, newest first, with each run's import hash
 * kept hidden. Double-clicking a row asks the owning ResultWindows to show the results for that
 * hash and closes the history.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Historie dávkového prověřování plátců DPH: rychlé kontroly (běhy aktualizace DPH s hashem
    /// importu) z EventsUpdateLogDPH. Dvojklik otevře výsledky dané kontroly.
    /// </summary>
    public class QuickImportHistory : MonitoringDialog
    {
        public DataGridView History;

        public QuickImportHistory() : base("Historie dávkového prověřování", 560, 360, false)
        {
            History = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White };
            Controls.Add(History);
            History.BringToFront();
            // The columns exist only after binding, so HASH is hidden here. It stays in the row
            // for the double-click lookup.
            History.DataBindingComplete += (s, e) => History.Columns["HASH"].Visible = false;
            // Rows with an empty HASH are excluded, so the list shows only runs started from a
            // quick import.
            History.DataSource = Query(MonitoringDatabase.EventsUpdateLog, "SELECT DATUM AS [Datum], FINISHED AS [Dokončeno], HASH FROM EventsUpdateLogDPH WHERE HASH <> '' ORDER BY DATUM DESC");
            History.CellDoubleClick += (s, e) =>
            {
                // A double-click on the column header gives row index -1, which is ignored.
                if (e.RowIndex < 0) return;
                ((ResultWindows)Owner).ShowFoundEventsDPH(true, History.Rows[e.RowIndex].Cells["HASH"].Value.ToString());
                Close();
            };
        }
    }
}
