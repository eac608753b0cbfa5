/*
 * Builds a plain-text diagnostic report and shows it in a read-only box that fills the dialog. Run
 * checks the version, server reachability, write access to the program and data folders, each
 * database file and the three module licences. Because Run is static, it can produce the text
 * without the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Communication;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Diagnostika potíží: spojení se serverem, zápis do složek programu, databáze a licence modulů.
    /// Zprávu lze zkopírovat a poslat technické podpoře.
    /// </summary>
    public class Diagnostics : MonitoringDialog
    {
        public TextBox Report;

        public Diagnostics() : base("Diagnostika potíží", 640, 420, false)
        {
            Report = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Font = new Font("Courier New", 9f) };
            Controls.Add(Report);
            Report.BringToFront();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The checks run on the UI thread after the window appears, so the wait cursor marks
            // the time the window stays unresponsive.
            Cursor = Cursors.WaitCursor;
            Report.Text = Run();
            Cursor = Cursors.Default;
        }

        public static string Run()
        {
            StringBuilder report = new StringBuilder();
            report.AppendLine("Verze programu: " + SoftwareBase.Version);
            ServerResponse response = Internet.CheckConnection(null);
            report.AppendLine("Spojení se serverem: " + (response.IsServerAvailable ? "v pořádku" : "nedostupný " + response.StatusDescription));
            foreach (string folder in new[] { Files.ExecutionDirectory, ApplicationFolders.CommonApplicationData.Root })
                report.AppendLine("Zápis do složky " + folder + ": " + (Directory.Exists(folder) && Files.hasWriteAccessToFolder(folder) ? "v pořádku" : "nelze zapisovat"));
            // Each public field of MonitoringDatabase that holds a MonitoringDatabasePattern is
            // reported by its field name. Fields are read with a null target, as static fields,
            // and other values are skipped.
            foreach (var field in typeof(MonitoringDatabase).GetFields())
            {
                MonitoringDatabasePattern database = field.GetValue(null) as MonitoringDatabasePattern;
                if (database != null) report.AppendLine("Databáze " + field.Name + ": " + (File.Exists(database.Path) ? "v pořádku" : "chybí"));
            }
            report.AppendLine("Licence IR: " + (Licences.MirLicence ? "platná do " + Licences.MirLicenceUntil.ToShortDateString() : "neaktivní"));
            report.AppendLine("Licence DPH: " + (Licences.MDPHLicence ? "platná do " + Licences.MDPHLicenceUntil.ToShortDateString() : "neaktivní"));
            report.AppendLine("Licence ZP: " + (Licences.MZPLicence ? "platná do " + Licences.MZPLicenceUntil.ToShortDateString() : "neaktivní"));
            return report.ToString();
        }
    }
}
