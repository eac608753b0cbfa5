/*
 * Builds this module's monitored-subject panel on top of MonitoredSubjectBase. The constructor
 * creates six comparison check boxes inside a panel that is never shown, then adds the subject
 * columns and the central import.
 */
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Panel monitorovaných subjektů modulu dlužníků zdravotních pojišťoven. Volby porovnávání
    /// (checkBox1 až checkBox6) má jako panel IR, ale nezobrazuje je.
    /// </summary>
    public class MonitoredSubjectZP : MonitoredSubjectBase
    {
        public CheckBox checkBox1;
        public CheckBox checkBox2;
        public CheckBox checkBox3;
        public CheckBox checkBox4;
        public CheckBox checkBox5;
        public CheckBox checkBox6;

        public MonitoredSubjectZP()
        {
            // The hidden panel owns all six boxes. They stay in this control's tree, so callers
            // can read and set their state through the public fields while the user never sees
            // them.
            Panel compare = new Panel { Visible = false };
            this.checkBox1 = MonitoredSubjectMIR.CompareBox(compare, "Název", 0);
            this.checkBox2 = MonitoredSubjectMIR.CompareBox(compare, "Jméno", 0);
            this.checkBox3 = MonitoredSubjectMIR.CompareBox(compare, "Příjmení", 0);
            this.checkBox4 = MonitoredSubjectMIR.CompareBox(compare, "IČ", 0);
            this.checkBox5 = MonitoredSubjectMIR.CompareBox(compare, "RČ", 0);
            this.checkBox6 = MonitoredSubjectMIR.CompareBox(compare, "Datum narození", 0);
            this.Controls.Add(compare);

            AddSubjectColumns(false);
            AddCentralImport();
        }
    }
}
