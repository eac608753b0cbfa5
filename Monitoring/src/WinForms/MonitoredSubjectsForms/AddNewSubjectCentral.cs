using System.Data;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Přidání subjektu do Globálního adresáře: IČ nebo DIČ a bankovní účty.
    /// </summary>
    public class AddNewSubjectCentral : AddNewSubjectDPH
    {
        public AddNewSubjectCentral(int groupIndex, int userIndex) : base(groupIndex, userIndex)
        {
        }

        protected override bool DicRequired { get { return false; } }

        public DataTable TableOfSubjectsCentralUcty { get { return TableOfSubjectsDPHUcty; } }
    }
}
