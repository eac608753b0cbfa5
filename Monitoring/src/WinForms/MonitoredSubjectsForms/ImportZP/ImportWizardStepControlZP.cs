using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoredSubjectsForms.ImportZP
{
    /// <summary>
    /// Krok průvodce importem ZP; Active = krok je právě zobrazen (jen tehdy se plní z dat souboru).
    /// </summary>
    public class ImportWizardStepControlZP : UserControl
    {
        public bool Active { get; set; }
    }
}
