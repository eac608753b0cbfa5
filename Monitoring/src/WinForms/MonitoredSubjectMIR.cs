/*
 * Extends the shared subject panel for the insolvency-register module. A text filter with
 * placeholder text and a search button go into the bar's panel7. A hidden row of compare
 * checkboxes sits above the grid, which is moved down to make room for it. The subject columns
 * omit DIČ, and the FullDataExtended edition adds four personal-data columns after them. The
 * central-import option is added last, after the grid columns.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Panel monitorovaných subjektů modulu insolvenčního rejstříku: s fulltextovým filtrem a (v edici
    /// FullDataExtended) s volbou polí, podle kterých se subjekt skupiny porovnává.
    /// </summary>
    public class MonitoredSubjectMIR : MonitoredSubjectBase
    {
        /// <summary>
        /// The focus handlers compare against this exact text, so whatever reads filterBoxMIR.Text
        /// gets this string when nothing has been typed.
        /// </summary>
        public string filterBoxDefaultValue = "Hledat v subjektech...";
        public TextBox filterBoxMIR;
        public Button filterBoxMirButton;
        public Panel panel25;
        public CheckBox checkBox1;
        public CheckBox checkBox2;
        public CheckBox checkBox3;
        public CheckBox checkBox4;
        public CheckBox checkBox5;
        public CheckBox checkBox6;

        public MonitoredSubjectMIR()
        {
            this.filterBoxMIR = new TextBox { Text = filterBoxDefaultValue, ForeColor = Color.Gray, Location = new Point(0, 2), Size = new Size(200, 22) };
            this.filterBoxMIR.GotFocus += (sender, e) =>
            {
                // On focus, only the placeholder is cleared and the text turned black; any real
                // text typed earlier stays.
                if (filterBoxMIR.Text == filterBoxDefaultValue) { filterBoxMIR.Text = ""; filterBoxMIR.ForeColor = Color.Black; }
            };
            this.filterBoxMIR.LostFocus += (sender, e) =>
            {
                // Only an empty box gets the grey placeholder back; a box holding spaces keeps
                // them.
                if (filterBoxMIR.Text.Length == 0) { filterBoxMIR.Text = filterBoxDefaultValue; filterBoxMIR.ForeColor = Color.Gray; }
            };
            this.filterBoxMirButton = new Button { Text = "Hledat", Location = new Point(204, 1), Size = new Size(70, 24) };
            // Widened from 1 to 280 to fit the 200-pixel box at x 0 and the 70-pixel button at x
            // 204, which ends at 274.
            this.panel7.Width = 280;
            this.panel7.Controls.Add(this.filterBoxMIR);
            this.panel7.Controls.Add(this.filterBoxMirButton);

            // Spans y 68 to 94, directly under the two docked panels, and is hidden at first.
            this.panel25 = new Panel { Location = new Point(0, 68), Size = new Size(884, 26), Visible = false };
            this.panel25.Controls.Add(new Label { Text = "Porovnávat:", Location = new Point(10, 5), Size = new Size(90, 18) });
            // Checkboxes are 88 wide and spaced 90 apart, from x 100 to 550.
            this.checkBox1 = CompareBox(this.panel25, "Název", 100);
            this.checkBox2 = CompareBox(this.panel25, "Jméno", 190);
            this.checkBox3 = CompareBox(this.panel25, "Příjmení", 280);
            this.checkBox4 = CompareBox(this.panel25, "IČ", 370);
            this.checkBox5 = CompareBox(this.panel25, "RČ", 460);
            this.checkBox6 = CompareBox(this.panel25, "Datum narození", 550);
            // The grid leaves room for the compare options above it, shown or not.
            this.dataGridView1.SetBounds(10, 96, 864, 329);
            this.Controls.Add(this.panel25);

            // withDIC is false here. The four extra columns are appended after SKUPINASTR, so the
            // shared columns keep their order.
            AddSubjectColumns(false);
            if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
            {
                AddColumn(dataGridView1, "RC", "RČ");
                AddColumn(dataGridView1, "JMENO", "Jméno");
                AddColumn(dataGridView1, "PRIJMENI", "Příjmení");
                AddColumn(dataGridView1, "DATUMNAROZENI", "Datum narození");
            }
            AddCentralImport();
        }

        /// <summary>
        /// Adds the checkbox to the given panel at the given x and returns it so the caller can
        /// keep it in a field.
        /// </summary>
        internal static CheckBox CompareBox(Panel panel, string text, int x)
        {
            CheckBox box = new CheckBox { Text = text, Location = new Point(x, 3), Size = new Size(88, 20) };
            panel.Controls.Add(box);
            return box;
        }
    }
}
