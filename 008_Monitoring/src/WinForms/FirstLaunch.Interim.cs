// Interim: the wizard's identifier steps open the subjects editor MonitoredSubjects, whose files
// (MonitoredSubjects*.cs) join the build in a later step. Delete this file when they are built.
namespace Monitoring.WinForms
{
    public partial class MonitoredSubjects : System.Windows.Forms.Form
    {
    }
}
