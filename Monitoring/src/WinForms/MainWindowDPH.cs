using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Panel modulu Monitoring nespolehlivých plátců DPH v hlavním okně. Navíc proti ostatním
    /// modulům: rychlý import DIČ ze souboru (nabídka u tlačítka importu), volba nové aktualizace
    /// při nedokončené předchozí, oprava dat a stav rychlého importu.
    /// </summary>
    public class MainWindowDPH : MainWindowModule
    {
        public enum QuickImportFileType { FullImportCSV, CSV, Excel }

        public delegate void RunUpdateHandler(int ExplicitRun);
        public delegate void RunQuickImportHandler(QuickImportFileType e);

        /// <summary>Spuštění aktualizace s danou částí (ExplicitRun) z nabídky tlačítka aktualizace.</summary>
        public event RunUpdateHandler RunUpdate;
        /// <summary>Rychlý import ze souboru vybraného typu z nabídky tlačítka importu.</summary>
        public event RunQuickImportHandler RunQuickImport;

        public ContextMenuStrip contextMenuStrip1;
        public ContextMenuStrip contextMenuStrip2;
        public Button _RECOVERY_BUTTON;
        public Panel QuickImportDPHState;
        public Label QuickImportDPHStateText;
        public LinkLabel IndividualImportShowResults;
        public PictureBox pictureBox2;

        public MainWindowDPH() : base("Monitoring nespolehlivých plátců DPH", "Nepřečtené změny u sledovaných plátců DPH")
        {
            RunEventsUpdate.SettingsExtension = true;

            contextMenuStrip1 = new ContextMenuStrip();
            contextMenuStrip1.Items.Add("Rychlý import DIČ ze souboru CSV", null, (s, e) => RunQuickImport?.Invoke(QuickImportFileType.CSV));
            contextMenuStrip1.Items.Add("Rychlý import DIČ ze souboru Excel", null, (s, e) => RunQuickImport?.Invoke(QuickImportFileType.Excel));
            contextMenuStrip2 = new ContextMenuStrip();
            contextMenuStrip2.Items.Add("Spustit novou aktualizaci", null, (s, e) => RunUpdate?.Invoke(0));

            _RECOVERY_BUTTON = new Button { Text = "Opravit data", AutoSize = true, Height = 36 };
            buttons.Controls.Add(_RECOVERY_BUTTON);

            pictureBox2 = new PictureBox { Image = Properties.Resources.icon_dph, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(48, 48), Location = new Point(700, 8) };
            QuickImportDPHState = new Panel { Location = new Point(420, 36), Size = new Size(420, 48), Visible = false };
            QuickImportDPHStateText = new Label { Text = "Probíhá rychlý import DIČ.", Location = new Point(0, 4), AutoSize = true };
            IndividualImportShowResults = new LinkLabel { Text = "Zobrazit výsledky rychlého importu", Location = new Point(0, 26), AutoSize = true, Visible = false };
            QuickImportDPHState.Controls.AddRange(new Control[] { QuickImportDPHStateText, IndividualImportShowResults });
            top.Controls.AddRange(new Control[] { pictureBox2, QuickImportDPHState });
        }

        /// <summary>
        /// Při nedokončené předchozí aktualizaci nabídne tlačítko aktualizace i spuštění nové.
        /// </summary>
        public bool StartNewUpdateEnable
        {
            get { return RunEventsUpdate.ChoiceExtension; }
            set { RunEventsUpdate.ChoiceExtension = value; }
        }
    }
}
