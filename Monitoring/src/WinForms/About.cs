/*
 * Builds a small About dialog with three labels at fixed offsets: the program name, the assembly
 * version read through SoftwareBase.Version, and the registered company.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// O programu: název, verze a komu je program registrován.
    /// </summary>
    public class About : MonitoringDialog
    {
        public About() : base("O programu", 460, 200, false)
        {
            Controls.Add(new Label { Text = "Monitoring obchodních partnerů", Font = new Font("Arial", 14f, FontStyle.Bold), Location = new Point(16, 16), AutoSize = true });
            Controls.Add(new Label { Text = "Verze: " + SoftwareBase.Version, Location = new Point(16, 60), AutoSize = true });
            // A null or empty company falls back to the not-registered text instead of leaving a
            // bare caption.
            string company = Registration.GetValue(Registration.NamesEnum.Company);
            Controls.Add(new Label { Text = "Registrováno pro: " + (string.IsNullOrEmpty(company) ? "neregistrováno" : company), Location = new Point(16, 88), AutoSize = true });
        }
    }
}
