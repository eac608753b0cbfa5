/*
 * Extends the add dialog with a DIČ field and a bank-account grid, both placed from the base's
 * nextTop, which then moves down past the grid for the buttons. Check replaces the base rule. IČ
 * is optional but must be valid. DIČ is required unless DicRequired is overridden, and at least
 * one of the two must be present. Only after these pass is TableOfSubjectsDPHUcty rebuilt from the
 * grid, so the table is current only after a successful check.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Common;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Přidání plátce DPH: DIČ je povinné, k subjektu lze zapsat jeho bankovní účty.
    /// </summary>
    public class AddNewSubjectDPH : AddNewSubject
    {
        private readonly TextBox textBoxDIC;
        private readonly DataGridView gridUcty;
        /// <summary>
        /// The column order here must match the value order in the Rows.Add call in Check.
        /// </summary>
        public DataTable TableOfSubjectsDPHUcty = new DataTable();

        public AddNewSubjectDPH(int groupIndex, int userIndex) : base(groupIndex, userIndex)
        {
            textBoxDIC = AddField("DIČ:");
            foreach (string column in new[] { "UCET", "IBAN", "PREDCISLI", "CISLO", "KODBANKY" })
                TableOfSubjectsDPHUcty.Columns.Add(column);
            this.Controls.Add(new Label { Text = "Bankovní účty (číslo účtu ve tvaru předčíslí-číslo/kód banky nebo IBAN):", Location = new Point(12, nextTop + 3), Size = new Size(460, 18) });
            gridUcty = new DataGridView { Location = new Point(12, nextTop + 24), Size = new Size(453, 110), BackgroundColor = Color.White, RowHeadersWidth = 24 };
            gridUcty.Columns.Add("UCET", "Účet");
            gridUcty.Columns.Add("IBAN", "IBAN");
            gridUcty.Columns[0].Width = 200;
            gridUcty.Columns[1].Width = 200;
            this.Controls.Add(gridUcty);
            nextTop += 140;
        }

        /// <summary>
        /// The only switch between the required-DIČ rule here and an optional DIČ in subclasses.
        /// </summary>
        protected virtual bool DicRequired { get { return true; } }

        protected override string Check()
        {
            if (!EmptyOr(Values_IC, BusinessLogic.IsIC)) return "Zadané IČ \"" + Values_IC + "\" není platné.";
            // A blank DIČ fails only when DicRequired is true. A non-blank DIČ is passed through
            // ValidateDIC and then must satisfy IsDIC.
            if (Values_DIC.Trim().Length == 0 ? DicRequired : !CommonDPH.IsDIC(CommonDPH.ValidateDIC(Values_DIC.Trim())))
                return "Zadané DIČ \"" + Values_DIC + "\" není platné.";
            // Reached when an optional DIČ and the IČ are both blank, which the two checks above
            // let through.
            if ((Values_IC + Values_DIC).Trim().Length == 0) return "Zadejte IČ nebo DIČ subjektu.";

            // Cleared on every run, because Confirm may call Check again after a failed attempt.
            TableOfSubjectsDPHUcty.Rows.Clear();
            foreach (DataGridViewRow row in gridUcty.Rows)
            {
                string ucet = System.Convert.ToString(row.Cells["UCET"].Value).Trim();
                string iban = System.Convert.ToString(row.Cells["IBAN"].Value).Trim();
                // Both the grid's new-entry row and rows with both cells blank are skipped. Empty
                // cells convert to "" rather than failing.
                if (row.IsNewRow || ucet.Length + iban.Length == 0) continue;
                if (ucet.Length > 0 && !CommonDPH.IsUcet(ucet)) return "Číslo účtu \"" + ucet + "\" není platné.";
                if (iban.Length > 0 && !CommonDPH.IsIBAN(iban)) return "IBAN \"" + iban + "\" není platný.";
                string predcisli = "", cislo = "", kodBanky = "";
                // Example: "19-2000145399/0800" gives number "19-2000145399", a bank code from
                // "0800", a prefix from "19" and a number from "2000145399". Without "-", IndexOf
                // returns -1, so the whole number becomes the number part. IBAN-only rows keep the
                // three parts empty.
                if (ucet.Contains("/"))
                {
                    string number = ucet.Substring(0, ucet.IndexOf('/'));
                    kodBanky = CommonDPH.ValidateKodBanky(ucet.Substring(ucet.IndexOf('/') + 1));
                    if (number.Contains("-")) predcisli = CommonDPH.ValidatePredcisli(number.Substring(0, number.IndexOf('-')));
                    cislo = CommonDPH.ValidateCislo(number.Substring(number.IndexOf('-') + 1));
                }
                TableOfSubjectsDPHUcty.Rows.Add(ucet, iban, predcisli, cislo, kodBanky);
            }
            return null;
        }

        public string Values_DIC { get { return textBoxDIC.Text; } set { textBoxDIC.Text = value; } }
    }
}
