using Monitoring.WinForms.Modules;

namespace Monitoring.WinForms.ModulesDPH
{
    /// <summary>
    /// Settings of a DPH import of VAT payers from another database: as the MIR one, with the DIČ
    /// and the bank account columns, the list chosen beside label14, and no removal of subjects.
    /// </summary>
    public class ImportDatabaseDPHGUI : ImportDatabaseGUI
    {
        protected override object[] Target()
        {
            label14.Text = "Importovat do seznamu:";
            return new object[] { "Importovat do skupiny:", comboBox2, label14, comboBox3 };
        }

        protected override object[] Columns()
        {
            return new object[] { "Tabulka:", textBox6, "Sloupec IČ:", textBox8, "Sloupec DIČ:", textBox5, "Sloupec název:", textBox10,
                "Sloupec adresa:", textBox11, "Sloupec systém:", textBox7, "Sloupec poznámka:", textBox9, "Sloupec účet:", textBox15,
                "Sloupec předčíslí účtu:", textBox12, "Sloupec číslo účtu:", textBox13, "Sloupec kód banky:", textBox14 };
        }
    }
}
