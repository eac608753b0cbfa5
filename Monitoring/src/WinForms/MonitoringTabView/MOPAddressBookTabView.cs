using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoringTabView
{
    /// <summary>
    /// Záložky okna Monitorované subjekty: Globální adresář (ALL) a moduly IR, DPH, ZP, v tomto pořadí.
    /// </summary>
    public class MOPAddressBookTabView : UserControl
    {
        public TabView tabView1;

        public MOPAddressBookTabView()
        {
            this.tabView1 = new TabView();
            this.tabView1.Dock = DockStyle.Fill;
            this.tabView1.AddTab("ALL", "Globální adresář");
            this.tabView1.AddTab("IR", "Insolvenční rejstřík");
            this.tabView1.AddTab("DPH", "Nespolehliví plátci DPH");
            this.tabView1.AddTab("ZP", "Dlužníci zdravotních pojišťoven");
            this.Controls.Add(this.tabView1);
        }
    }
}
