/*
 * Modal dialog that shows one VAT payer: a two-column name and value grid with the subject's
 * current record fills the form above a grid of its published accounts.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Detail plátce DPH z výsledků (SubjektyDPH): údaje o plátci a jeho zveřejněné účty.
    /// </summary>
    public class FoundPlatceDPH : MonitoringDialog
    {
        public DataGridView Detail;
        public DataGridView Accounts;

        public FoundPlatceDPH() : base("Plátce DPH", 640, 480, false)
        {
            Detail = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, ColumnHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White };
            Detail.Columns.Add("NAME", "");
            Detail.Columns.Add("VALUE", "");
            Accounts = new DataGridView { Dock = DockStyle.Bottom, Height = 140, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White };
            Controls.Add(Detail);
            Controls.Add(Accounts);
            // Bringing Detail to the front makes it dock last, so it fills the space left above
            // the accounts grid at the bottom.
            Detail.BringToFront();
        }

        /// <summary>Ukáže plátce s DIČ ve skupině (platný záznam, ne historii).</summary>
        public void ShowPlatceDPH(string DIC, string Skupina)
        {
            // Skupina must parse as an integer, otherwise int.Parse throws; HISTORIE <> 1 limits
            // the lookup to non-history rows.
            DataTable subject = Query(MonitoringDatabase.VysledkyDPH, "SELECT ID, DIC, NAZEV, ADRESA, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, NESPOLEHLIVY_PLATCE_OD, FINANCNI_URAD, CELKOVY_STAV, CELKOVY_STAV_UCTY, CAS FROM SubjektyDPH WHERE DIC = ? AND ID_SKUPINY = ? AND HISTORIE <> 1", DIC, int.Parse(Skupina));
            // With no matching row the grids stay empty and the default title remains, but the
            // dialog is still shown.
            if (subject.Rows.Count > 0)
            {
                Text = "Plátce DPH " + DIC;
                foreach (DataColumn column in subject.Columns)
                    if (column.ColumnName != "ID") Detail.Rows.Add(column.ColumnName, subject.Rows[0][column].ToString());
                Accounts.DataSource = Query(MonitoringDatabase.VysledkyDPH, "SELECT UCET, IBAN, DATUMZVEREJNENI, DATUMZVEREJNENIUKONCENI FROM UctyDPH WHERE ID_COMPANY = ?", subject.Rows[0]["ID"]);
            }
            ShowDialog();
        }
    }
}
