/*
 * Extends the add dialog with RČ, first name, surname and birth-date fields below the base rows.
 * Check drops the app-type rule: IČ and RČ are each optional but must be valid when given, and at
 * least one of IČ, RČ, name or surname is needed.
 */
using System.Windows.Forms;
using Common;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Přidání subjektu v edici FullDataExtended: IČ nebo údaje osoby (RČ, jméno, příjmení, datum narození).
    /// </summary>
    public class AddNewSubject_Extended : AddNewSubject
    {
        private readonly TextBox textBoxRC;
        private readonly TextBox textBoxJmeno;
        private readonly TextBox textBoxPrijmeni;
        private readonly TextBox textBoxDatumNarozeni;

        public AddNewSubject_Extended(int groupIndex, int userIndex) : base(groupIndex, userIndex)
        {
            textBoxRC = AddField("RČ:");
            textBoxJmeno = AddField("Jméno:");
            textBoxPrijmeni = AddField("Příjmení:");
            textBoxDatumNarozeni = AddField("Datum narození:");
        }

        /// <summary>
        /// Fixed to IČ because RČ has its own field. It is read during base construction, so it
        /// returns a constant.
        /// </summary>
        protected override string IdentifierLabel { get { return "IČ:"; } }

        protected override string Check()
        {
            if (!EmptyOr(Values_IC, BusinessLogic.IsIC)) return "Zadané IČ \"" + Values_IC + "\" není platné.";
            if (!EmptyOr(Values_RC, BusinessLogic.IsRC)) return "Zadané RČ \"" + Values_RC + "\" není platné.";
            // A first name or birth date alone does not satisfy this rule.
            if ((Values_IC + Values_RC + Values_Nazev + Values_Prijmeni).Trim().Length == 0) return "Zadejte IČ, RČ, název nebo příjmení subjektu.";
            return null;
        }

        public string Values_RC { get { return textBoxRC.Text; } set { textBoxRC.Text = value; } }
        public string Values_Jmeno { get { return textBoxJmeno.Text; } }
        public string Values_Prijmeni { get { return textBoxPrijmeni.Text; } }
        public string Values_DatumNarozeni { get { return textBoxDatumNarozeni.Text; } }
    }
}
