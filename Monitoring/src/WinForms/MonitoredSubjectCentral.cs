using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Panel Globálního adresáře (subjekty společné všem modulům), s tabulkou bankovních účtů.
    /// </summary>
    public class MonitoredSubjectCentral : MonitoredSubjectBase
    {
        public DataGridView dataGridView2;

        public MonitoredSubjectCentral()
        {
            AddSubjectColumns(true);
            this.dataGridView2 = AddAccountsGrid();
        }
    }
}
