using System;
using System.Drawing;
using System.Windows.Forms;

namespace AutoUpdater {
    /// <summary>
    /// Okno aktualizace: rozbalí zip s aktualizací (první argument programu) do složky programu,
    /// ukazuje průběh a po dokončení se zavře. Chyba zůstane zobrazena, dokud uživatel okno nezavře.
    /// </summary>
    public partial class Form1 : Form {
        private UpToDate upToDate = null;
        private string updatePath;
        private bool finished = false;

        public Form1(string[] args) {
            InitializeComponent();
            // Jediný argument je cesta k souboru aktualizace (zip).
            updatePath = args.Length > 0 ? args[0] : String.Empty;
        }

        private void Form1_Shown(object sender, EventArgs e) {
            upToDate = new UpToDate(updatePath);
            upToDate.ProcessedPercentEvent += new UpToDate.ProcessedPercentDelegate(upToDate_ProcessedPercentEvent);
            upToDate.ErrorEvent += new UpToDate.ErrorDelegate(upToDate_ErrorEvent);
        }

        // Obě události přicházejí z vlákna aktualizace, proto se okno mění přes BeginInvoke.
        private void upToDate_ProcessedPercentEvent(int e) {
            if (!IsHandleCreated) return;
            BeginInvoke(new MethodInvoker(delegate {
                progressBar1.Value = e;
                label5.Text = e + " %";
                if (e == 100) {
                    finished = true;
                    Close();
                }
            }));
        }

        private void upToDate_ErrorEvent(string e) {
            if (!IsHandleCreated) return;
            BeginInvoke(new MethodInvoker(delegate {
                finished = true;
                pictureBox1.Visible = false;
                label1.Text = "Aktualizace se nezdařila";
                label1.ForeColor = Color.Red;
                label3.Text = e;
                button1.Text = "Zavřít";
            }));
        }

        private void button1_Click(object sender, EventArgs e) {
            Close();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e) {
            // Zavření okna během rozbalování aktualizaci zruší.
            if (!finished && upToDate != null)
                upToDate.Abort();
        }
    }
}
