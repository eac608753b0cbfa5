/*
 * Dialog that lists three fixed code pages by their web names and preselects the current one. On
 * OK it stores the chosen code page both in AppSettings.ExportEncoding and, as its number, in the
 * Export_Encoding setting.
 */
using System.Text;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Nastavení exportu: kódování exportovaných souborů (Settings.Export_Encoding, kódová stránka).
    /// </summary>
    public class ExportSettings : MonitoringDialog
    {
        private static readonly int[] CodePages = { 65001, 1250, 28592 };
        private readonly ComboBox encoding;

        public ExportSettings() : base("Nastavení exportu", 480, 110)
        {
            encoding = AddField("Kódování exportovaných souborů:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 20);
            foreach (int codePage in CodePages) encoding.Items.Add(Encoding.GetEncoding(codePage).WebName);
            // A code page outside the list makes IndexOf return -1, which Max turns into 0, so the
            // first entry is selected.
            encoding.SelectedIndex = System.Math.Max(0, System.Array.IndexOf(CodePages, AppSettings.Encoding.CodePage));
            OK.Click += (s, e) =>
            {
                AppSettings.ExportEncoding = CodePages[encoding.SelectedIndex];
                Settings.SetValue("Export_Encoding", AppSettings.ExportEncoding.ToString());
            };
        }
    }
}
