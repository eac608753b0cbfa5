namespace Monitoring.WinForms
{
    /// <summary>
    /// Panel modulu Monitoring dlužníků zdravotních pojišťoven v hlavním okně.
    /// </summary>
    public class MainWindowZP : MainWindowModule
    {
        public MainWindowZP() : base("Monitoring dlužníků zdravotních pojišťoven", "Poslední nepřečtení dlužníci zdravotních pojišťoven")
        {
        }
    }
}
