using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoringTabView
{
    /// <summary>
    /// Záložky hlavního okna: přehled a moduly IR, DPH, ZP, v pořadí Module.ModuleType (index 0–3).
    /// Jméno záložky je jméno modulu.
    /// </summary>
    public class MOPMainTabView : UserControl
    {
        public TabView tabView1;

        public MOPMainTabView()
        {
            this.tabView1 = new TabView();
            this.tabView1.Dock = DockStyle.Fill;
            this.tabView1.AddTab(Module.ModuleType.DASHBOARD.ToString(), "Přehled");
            this.tabView1.AddTab(Module.ModuleType.IR.ToString(), "Insolvenční rejstřík");
            this.tabView1.AddTab(Module.ModuleType.DPH.ToString(), "Nespolehliví plátci DPH");
            this.tabView1.AddTab(Module.ModuleType.ZP.ToString(), "Dlužníci zdravotních pojišťoven");
            this.Controls.Add(this.tabView1);
        }
    }
}
