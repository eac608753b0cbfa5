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
        private readonly ColumnMapping mapping = new ColumnMapping();

        public ImportWizardCentral() : base(Module.ModuleType.DASHBOARD)
        {
            ImportDPH.ImportWizardDPH.AddAccountFields(mapping);
        }

        protected override Control MappingStep { get { return mapping; } }

        protected override void LoadFile(string path, char splitter, bool header)
        {
            adapter.FileType = FileTypeEnumCentral.CSV;
            adapter.Csv.CsvSettings.Path = path;
            adapter.Csv.CsvSettings.UseSplitter = true;
            adapter.Csv.CsvSettings.Splitter = splitter;
            adapter.Csv.CsvSettings.IsFirstRowColumnName = header;
            adapter.Csv.ReloadFile(0);
            mapping.Reload(adapter.Csv.Table.Columns);
        }

        protected override int[] Import(string group)
        {
            ImportOfSubjectsCentral.CsvClass csv = adapter.Csv;
            csv.Column_1_IC = mapping[0];
            csv.Column_6_DIC = mapping[1];
            csv.Column_2_NAZEV = mapping[2];
            csv.Column_3_ADRESA = mapping[3];
            csv.Column_4_USERSYS = mapping[4];
            csv.Column_5_POZNAMKA = mapping[5];
            csv.Column_7_PREDCISLI = mapping[6];
            csv.Column_8_CISLO = mapping[7];
            csv.Column_9_KODBANKY = mapping[8];
            csv.Column_10_UCET = mapping[9];

            int[] counts = new int[4];
            foreach (DataRow row in csv.GetDataTable().Rows)
                Count(counts, adapter.ImportAdapter.AddOrUpdate(row["IC"].ToString(), row["DIC"].ToString().Replace(" ", ""), row["NAZEV"].ToString(), row["ADRESA"].ToString(), row["USERSYS"].ToString(), row["POZNAMKA"].ToString(),
                    group, row["UCET"].ToString(), row["PREDCISLI"].ToString(), row["CISLO"].ToString(), row["KODBANKY"].ToString()), true);
            adapter.ImportAdapter.Update();
            return counts;
        }
    }
}
