/*
 * Pages for a first-launch wizard. The base control lays out a bold heading, a description and an
 * optional button, and each step subclass only passes its texts. The registration step passes no
 * button text and puts an activation key control and a status label in that area instead. Each
 * page docks to fill its host, so the sizes set here are only the starting layout.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Stránka průvodce prvním spuštěním (FirstLaunch): nadpis, popis kroku a tlačítko button1,
    /// jehož kliknutí obsluhuje průvodce.
    /// </summary>
    public class FirstLaunchStep : UserControl
    {
        /// <summary>
        /// Public so the hosting code can attach its own Click handler; the page itself does
        /// nothing when the button is clicked.
        /// </summary>
        public Button button1;
        private Label label1;
        private Label label2;

        public FirstLaunchStep(string heading, string text, string buttonText)
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.button1 = new Button();
            // Layout is suspended while the children are set up and resumed once, so the page is
            // laid out only once, at the end.
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new Point(20, 20);
            this.label1.Name = "label1";
            this.label1.Text = heading;
            // Anchoring left and right lets the description widen with the page while its height
            // stays at 80.
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label2.Location = new Point(20, 55);
            this.label2.Name = "label2";
            this.label2.Size = new Size(521, 80);
            this.label2.Text = text;
            this.button1.Location = new Point(20, 140);
            this.button1.Name = "button1";
            this.button1.Size = new Size(230, 32);
            this.button1.Text = buttonText;
            this.button1.UseVisualStyleBackColor = true;
            // A null buttonText hides the button, which frees the space below the description for
            // the controls that Step2_Registration adds.
            this.button1.Visible = buttonText != null;
            this.BackColor = Color.White;
            this.Size = new Size(561, 325);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            // Fill docking makes the 561x325 size above only a design size; the host decides the
            // real one.
            this.Dock = DockStyle.Fill;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    public class Step1_Network : FirstLaunchStep
    {
        public Step1_Network() : base("Nastavení připojení",
            "Software stahuje data ze serveru společnosti syleLin a z veřejných rejstříků. Pokud se do internetu připojujete přes proxy server, nastavte jej a ověřte připojení.",
            "Nastavení připojení...") { }
    }

    public class Step2_Registration : FirstLaunchStep
    {
        /// <summary>
        /// Both fields are public so that code outside the page can reach the key control and the
        /// status label.
        /// </summary>
        public ActivationKey16 activationKey161;
        public Label REGISTROVAN_PRO;

        public Step2_Registration() : base("Registrace uživatele",
            "Zadejte aktivační klíč, který jste obdrželi od společnosti syleLin, a klikněte na Aktivovat. Klíč bude ověřen na serveru a licence se stáhnou do aplikace.",
            null)
        {
            this.activationKey161 = new ActivationKey16();
            this.activationKey161.BackColor = Color.Transparent;
            // Placed at y 130, about where the hidden base button would sit (y 140), with the
            // status label following at y 180.
            this.activationKey161.Location = new Point(17, 130);
            this.activationKey161.Name = "activationKey161";
            this.activationKey161.Size = new Size(520, 45);
            this.REGISTROVAN_PRO = new Label();
            this.REGISTROVAN_PRO.Location = new Point(20, 180);
            this.REGISTROVAN_PRO.Name = "REGISTROVAN_PRO";
            this.REGISTROVAN_PRO.Size = new Size(520, 110);
            // Initial status text, shown until something else assigns the label.
            this.REGISTROVAN_PRO.Text = "Licence zatím nebyla aktivována.";
            this.Controls.Add(this.activationKey161);
            this.Controls.Add(this.REGISTROVAN_PRO);
        }
    }

    public class Step3_MIR : FirstLaunchStep
    {
        public Step3_MIR() : base("Monitoring insolvenčního rejstříku",
            "Zadejte subjekty (IČ, případně rodná čísla), u kterých chcete sledovat události v insolvenčním rejstříku.",
            "Sledované subjekty...") { }
    }

    public class Step4_MDPH : FirstLaunchStep
    {
        public Step4_MDPH() : base("Monitoring nespolehlivých plátců DPH",
            "Zadejte DIČ a bankovní účty subjektů, u kterých chcete sledovat, zda jsou nespolehlivými plátci DPH.",
            "Sledované subjekty...") { }
    }

    public class Step5_MZP : FirstLaunchStep
    {
        public Step5_MZP() : base("Monitoring dlužníků zdravotních pojišťoven",
            "Zadejte IČ subjektů, které chcete sledovat v seznamech dlužníků zdravotních pojišťoven.",
            "Sledované subjekty...") { }
    }
}
