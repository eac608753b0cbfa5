using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Úvodní okno při spuštění: název programu, animace čekání (pictureBox2) a řádek stavu kontrol
    /// (statusLine), který obnovuje vlákno hlavního okna. runThread = false zastaví animaci.
    /// </summary>
    public class SplashScreen : Form
    {
        public static bool runThread = true;

        public PictureBox pictureBox2;
        public Label statusLine;

        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;
            Size = new Size(480, 220);
            Font = new Font("Arial", 10.25f);
            Label title = new Label { Text = "Monitoring obchodních partnerů", Font = new Font("Arial", 16f, FontStyle.Bold), Location = new Point(24, 30), AutoSize = true };
            pictureBox2 = new PictureBox { Image = Properties.Resources.icon_wait, SizeMode = PictureBoxSizeMode.CenterImage, Location = new Point(24, 100), Size = new Size(32, 32) };
            statusLine = new Label { Location = new Point(24, 160), Size = new Size(430, 24) };
            Controls.AddRange(new Control[] { title, pictureBox2, statusLine });
        }
    }
}
