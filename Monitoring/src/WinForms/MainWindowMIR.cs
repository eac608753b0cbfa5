namespace Monitoring.WinForms
{
    /// <summary>
    /// Panel modulu Monitoring insolvenčního rejstříku v hlavním okně.
    /// </summary>
    public class MainWindowMIR : MainWindowModule
    {
        public MainWindowMIR() : base("Monitoring insolvenčního rejstříku", "Poslední nepřečtené události v insolvenčním rejstříku")
        {
            RunEventsUpdate.SettingsExtension = true;
        }
    }
}
