using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Panel monitorovaných subjektů modulu nespolehlivých plátců DPH, s tabulkou bankovních účtů.
    /// </summary>
    public class MonitoredSubjectDPH : MonitoredSubjectBase
    {
        public DataGridView dataGridView2;

        public MonitoredSubjectDPH()
        {
            AddSubjectColumns(true);
            this.dataGridView2 = AddAccountsGrid();
            AddCentralImport();
        }
    }
}
