/*
 * Collects a 16-character key in four upper-cased boxes of four characters. Focus moves on as a
 * box fills, and the button raises VerifyKey only for a complete letters-and-digits key. FillKEY
 * splits a stored key back over the boxes.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Pole pro 16místný aktivační klíč ve čtyřech skupinách po čtyřech znacích. Tlačítko Aktivovat
    /// předá klíč (bez pomlček) události VerifyKey; neúplný klíč nebo jiné znaky než písmena
    /// a číslice se serveru neposílají.
    /// </summary>
    public class ActivationKey16 : UserControl
    {
        public delegate void VerifyKeyDelegate(string KEY);
        public event VerifyKeyDelegate VerifyKey;

        private TextBox[] parts;

        public ActivationKey16()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Vyplní pole uloženým klíčem (např. klíčem aktivovaného modulu); pomlčky se vynechají.
        /// </summary>
        public void FillKEY(string key)
        {
            // Dashes are removed first; e.g. ABCD-EFGH-IJ fills ABCD, EFGH and IJ and leaves the
            // fourth box empty, and null clears all four.
            key = (key ?? "").Replace("-", "").Trim();
            for (int i = 0; i < parts.Length; i++)
                parts[i].Text = key.Length > i * 4 ? key.Substring(i * 4, Math.Min(4, key.Length - i * 4)) : "";
        }

        private void part_TextChanged(object sender, EventArgs e)
        {
            // Po čtvrtém znaku přejde kurzor do další skupiny.
            int i = Array.IndexOf(parts, sender);
            // Only a focused box moves focus on, so text set from code in an unfocused box does
            // not move focus; the last box has no next box.
            if (parts[i].Focused && parts[i].Text.Length == 4 && i < parts.Length - 1) parts[i + 1].Focus();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The boxes are trimmed and joined without dashes, so subscribers receive the bare 16
            // characters.
            string key = string.Concat(parts.Select(p => p.Text.Trim()));
            if (key.Length != 16 || !key.All(char.IsLetterOrDigit))
            {
                MessageBox.Show(FindForm(), "Aktivační klíč musí mít 16 znaků (písmena a číslice), zadejte jej prosím celý.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (VerifyKey != null) VerifyKey(key);
        }

        private void InitializeComponent()
        {
            this.parts = new TextBox[4];
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = new TextBox();
                parts[i].CharacterCasing = CharacterCasing.Upper;
                parts[i].Font = new System.Drawing.Font("Consolas", 12F);
                parts[i].Location = new System.Drawing.Point(3 + i * 85, 8);
                parts[i].MaxLength = 4;
                parts[i].Name = "part" + (i + 1);
                parts[i].Size = new System.Drawing.Size(70, 26);
                parts[i].TabIndex = i;
                parts[i].TextAlign = HorizontalAlignment.Center;
                parts[i].TextChanged += new System.EventHandler(this.part_TextChanged);
                this.Controls.Add(parts[i]);
                if (i > 0)
                {
                    Label dash = new Label();
                    dash.AutoSize = true;
                    dash.Location = new System.Drawing.Point(i * 85 - 10, 12);
                    dash.Text = "-";
                    this.Controls.Add(dash);
                }
            }
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(350, 6);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(111, 30);
            this.button1.TabIndex = 4;
            this.button1.Text = "Aktivovat";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // ActivationKey16
            // 
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "ActivationKey16";
            this.Size = new System.Drawing.Size(784, 45);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button button1;
    }
}
