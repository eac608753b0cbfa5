/*
 * Shows one board per module in a flow of fixed-size panels, each with a next-update label, trial
 * and licence buttons and a detail link. MainWindowDashboard owns a single NothingActivated that
 * fills it. drawBoards reads the three Licences flags, and SetBoard hides the activation buttons
 * of licensed modules. The three Set...NextUpdate methods write the next-update text unless
 * blockMiniDashboards is set. setParent stores the window and redraws at once.
 */
using System.Drawing;
using System.Windows.Forms;
using Monitoring.Framework.Controls;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Přehled hlavního okna: jedna tabule pro každý modul (IR, DPH, ZP). U aktivovaného modulu ukazuje
    /// čas další aktualizace, u neaktivovaného tlačítka pro zkušební verzi a licenci
    /// (NothingActivatedComponent). Odkaz Detail přepne na modul.
    /// </summary>
    public class MainWindowDashboard : UserControl
    {
        /// <summary>
        /// Holds every board control; callers reach them through its public fields.
        /// </summary>
        public NothingActivated NothingActivatedComponent;

        /// <summary>
        /// Dokud je nastaveno (během aktivace zkušební verze), časy další aktualizace se na tabulích nemění.
        /// </summary>
        public bool blockMiniDashboards = false;

        private ResultWindows parent;

        public MainWindowDashboard()
        {
            NothingActivatedComponent = new NothingActivated { Dock = DockStyle.Fill };
            Controls.Add(NothingActivatedComponent);
        }

        /// <summary>
        /// Redraws right after storing the parent, so the boards match the licences as soon as the
        /// dashboard is attached.
        /// </summary>
        public void setParent(ResultWindows parent)
        {
            this.parent = parent;
            drawBoards(true);
        }

        /// <summary>
        /// Each setter adds a prefix, so "12:00" becomes "Další aktualizace: 12:00". On an
        /// unlicensed module it replaces the not-activated text until the next drawBoards.
        /// </summary>
        public void SetMirNextUpdate(string text) { if (!blockMiniDashboards) NothingActivatedComponent.MIR_NEXT.Text = "Další aktualizace: " + text; }
        public void SetMdphNextUpdate(string text) { if (!blockMiniDashboards) NothingActivatedComponent.MDPH_NEXT.Text = "Další aktualizace: " + text; }
        public void SetMzpNextUpdate(string text) { if (!blockMiniDashboards) NothingActivatedComponent.MZP_NEXT.Text = "Další aktualizace: " + text; }

        /// <summary>
        /// Překreslí tabule podle licencí modulů: aktivovaný modul ukáže čas další aktualizace, neaktivovaný
        /// nabídku aktivace.
        /// </summary>
        public void drawBoards(bool licencesChanged)
        {
            // The boards are set in the same order as in NothingActivated, with one Licences flag
            // each.
            NothingActivated n = NothingActivatedComponent;
            n.SetBoard(n.MIR_NEXT, n.MIR_ACTIVATE_TRIAL, n.MIR_ACTIVATE_LICENCE, Licences.MirLicence);
            n.SetBoard(n.MDPH_NEXT, n.MDPH_ACTIVATE_TRIAL, n.MDPH_ACTIVATE_LICENCE, Licences.MDPHLicence);
            n.SetBoard(n.MZP_NEXT, n.MZP_ACTIVATE_TRIAL, n.MZP_ACTIVATE_LICENCE, Licences.MZPLicence);
        }
    }

    /// <summary>
    /// Tabule modulů přehledu s tlačítky aktivace zkušební verze, aktivace licence a přechodu na detail modulu.
    /// </summary>
    public class NothingActivated : FlowLayoutPanel
    {
        /// <summary>
        /// One field per module and kind of control, each assigned through the out parameters of
        /// AddBoard.
        /// </summary>
        public MonitoringButton MIR_ACTIVATE_TRIAL, MDPH_ACTIVATE_TRIAL, MZP_ACTIVATE_TRIAL;
        public Button MIR_ACTIVATE_LICENCE, MDPH_ACTIVATE_LICENCE, MZP_ACTIVATE_LICENCE;
        public LinkLabel MIR_DETAIL, MDPH_DETAIL, MZP_DETAIL;
        public Label MIR_NEXT, MDPH_NEXT, MZP_NEXT;

        public NothingActivated()
        {
            Padding = new Padding(12);
            // The FlowLayoutPanel places the boards in this order and wraps them when the width
            // runs out.
            AddBoard("Monitoring insolvenčního rejstříku", Properties.Resources._64x64, out MIR_NEXT, out MIR_ACTIVATE_TRIAL, out MIR_ACTIVATE_LICENCE, out MIR_DETAIL);
            AddBoard("Monitoring nespolehlivých plátců DPH", Properties.Resources.icon_dph, out MDPH_NEXT, out MDPH_ACTIVATE_TRIAL, out MDPH_ACTIVATE_LICENCE, out MDPH_DETAIL);
            AddBoard("Monitoring dlužníků zdravotních pojišťoven", Properties.Resources.zp_icon_64, out MZP_NEXT, out MZP_ACTIVATE_TRIAL, out MZP_ACTIVATE_LICENCE, out MZP_DETAIL);
        }

        /// <summary>
        /// Builds one 300 by 230 white board with absolute positions inside it and hands back its
        /// four changeable controls through out parameters; the icon and title stay private to the
        /// board.
        /// </summary>
        private void AddBoard(string name, Image icon, out Label next, out MonitoringButton trial, out Button licence, out LinkLabel detail)
        {
            Panel board = new Panel { Size = new Size(300, 230), BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(8), BackColor = Color.White };
            PictureBox picture = new PictureBox { Image = icon, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(64, 64), Location = new Point(10, 10) };
            Label title = new Label { Text = name, Font = new Font("Arial", 11.25f, FontStyle.Bold), Location = new Point(80, 10), Size = new Size(210, 64) };
            // Starts as not activated; SetBoard or a next-update setter replaces this text.
            next = new Label { Text = "Modul není aktivován.", Location = new Point(10, 84), Size = new Size(280, 22) };
            trial = new MonitoringButton { Value = "Aktivovat zkušební verzi", Location = new Point(10, 110), BackColor = Color.White, AutoScaleMode = AutoScaleMode.None };
            licence = new Button { Text = "Aktivovat licenci", Location = new Point(10, 152), AutoSize = true };
            detail = new LinkLabel { Text = "Detail modulu", Location = new Point(10, 200), AutoSize = true };
            board.Controls.AddRange(new Control[] { picture, title, next, trial, licence, detail });
            Controls.Add(board);
        }

        internal void SetBoard(Label next, MonitoringButton trial, Button licence, bool licensed)
        {
            // Both activation buttons follow the licence flag, and the detail link stays visible
            // in every case.
            trial.Visible = !licensed;
            licence.Visible = !licensed;
            // A licensed board keeps whatever next-update text was last set, so drawBoards does
            // not wipe a time that is already shown.
            if (!licensed) next.Text = "Modul není aktivován.";
        }
    }
}
