/*
 * Imports CSV subjects into the Global address book, using the dashboard module's groups. It uses
 * the same ten account fields as the DPH wizard, through its shared static helpers. Every row goes
 * to AddOrUpdate and is counted with add set to true, so no row is ever counted as refused.
 */
using System.Data;
using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoredSubjectsForms.ImportCentral
{
    /// <summary>
    /// Průvodce importem subjektů Globálního adresáře (bez limitu licence) ze souboru CSV.
    /// </summary>
    public class ImportWizardCentral : ImportWizardBase
    {
        private readonly ImportOfSubjectsCentral adapter = new ImportOfSubjectsCentral();

        public ImportWizardCentral() : base(Module.ModuleType.DASHBOARD)
        {
            adapter.FileType = FileTypeEnumCentral.CSV;
            ImportDPH.ImportWizardDPH.AddAccountFields(mapping);
        }

        protected override object Csv { get { return adapter.Csv; } }

        protected override int[] Import(string group)
        {
            ImportOfSubjectsCentral.CsvClass csv = adapter.Csv;
            ImportDPH.ImportWizardDPH.AssignAccountFields(csv, mapping);

            int[] counts = new int[4];
            // Spaces are removed from the DIČ before it is passed on.
            foreach (DataRow row in csv.GetDataTable().Rows)
                Count(counts, adapter.ImportAdapter.AddOrUpdate(row["IC"].ToString(), row["DIC"].ToString().Replace(" ", ""), row["NAZEV"].ToString(), row["ADRESA"].ToString(), row["USERSYS"].ToString(), row["POZNAMKA"].ToString(),
                    group, row["UCET"].ToString(), row["PREDCISLI"].ToString(), row["CISLO"].ToString(), row["KODBANKY"].ToString()), true);
            adapter.ImportAdapter.Update();
            return counts;
        }
    }
}
