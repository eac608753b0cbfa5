/*
 * Shows the installed version and the outcome of the newer-version check held in SUpdate. The
 * constructor renders whatever status SUpdate already has. When the dialog is built with Check
 * true, OnShown runs the check once the window is visible and then renders the new status.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Monitoring.SoftwareUpdate;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Nová verze programu: s Check ověří na serveru, zda je k dispozici novější verze, a ukáže výsledek.
    /// </summary>
    public class NewVersionAvailable : MonitoringDialog
    {
        private readonly Label state;
        private readonly bool check;

        public NewVersionAvailable(bool Check) : base("Aktualizace programu", 460, 170, false)
        {
            check = Check;
            Controls.Add(new Label { Text = "Nainstalovaná verze: " + SoftwareBase.Version, Location = new Point(16, 16), AutoSize = true });
            state = new Label { Location = new Point(16, 50), Size = new Size(430, 60) };
            Controls.Add(state);
            ShowState();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Without a check requested, the label keeps the text from the constructor, which
            // reflects the last check made elsewhere.
            if (!check) return;
            state.Text = "Probíhá kontrola nové verze…";
            // Refresh paints the waiting text now, because the check below runs on the UI thread
            // and blocks painting until it returns.
            state.Refresh();
            SUpdate.CheckNewVersion(false);
            ShowState();
        }

        private void ShowState()
        {
            // If no branch matches, the label is left unchanged. From the constructor that means
            // empty; after a check it means the waiting text stays.
            if (SUpdate.NewVersionStatus == SUpdate.NewVersionStateEnum.Failed)
                state.Text = "Novou verzi se nepodařilo ověřit." + (SUpdate.MyException != null ? "\n" + SUpdate.MyException.Message : "");
            else if (SUpdate.WhereIsHighestVersion == SUpdate.WhereIsHighestEnum.Downloaded || SUpdate.WhereIsHighestVersion == SUpdate.WhereIsHighestEnum.ToDownload)
                state.Text = "Je k dispozici nová verze programu. Stáhnete ji položkou 'Stáhnout novou verzi software' v hlavním menu.";
            else if (SUpdate.WhereIsHighestVersion == SUpdate.WhereIsHighestEnum.Current)
                state.Text = "Používáte nejnovější verzi programu.";
        }
    }
}
