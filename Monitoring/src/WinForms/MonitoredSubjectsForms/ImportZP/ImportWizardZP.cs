/*
 * Imports ZP records from a CSV file through one shared ImportOfSubjectsZP adapter. LoadFile reads
 * the file into adapter.Csv and refreshes the mapping step, which is built on the same adapter.
 * Import then walks the resulting table row by row, passes each row to the adapter's AddOrUpdate,
 * and calls Update once at the end.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Monitoring.WinForms.MonitoredSubjectsForms.ImportZP._01_CSV_ZP;

namespace Monitoring.WinForms.MonitoredSubjectsForms.ImportZP
{
    /// <summary>
    /// Průvodce importem dlužníků zdravotních pojišťoven ze souboru CSV; sloupce přiřazuje krok Step3ZP.
    /// </summary>
    public class ImportWizardZP : ImportWizardBase
    {
        private readonly ImportOfSubjectsZP adapter = new ImportOfSubjectsZP();
        private readonly Step3ZP step3;

        public ImportWizardZP() : base(Module.ModuleType.ZP)
        {
            // The mapping step gets this same adapter instance, so the columns LoadFile stores in
            // adapter.Csv are the ones it shows.
            step3 = new Step3ZP(adapter);
        }

        protected override Control MappingStep { get { return step3; } }

        protected override object Csv { get { return adapter.Csv; } }

        protected override void LoadFile(string path, char splitter, bool header)
        {
            adapter.FileTypeZP = FileTypeEnumZP.CSV;
            ReadFile(adapter.Csv, path, splitter, header);
            // Columns is taken from the table only after ReadFile has filled it, so it reflects
            // the file just read.
            adapter.Csv.Columns = adapter.Csv.Table.Columns.Cast<DataColumn>().ToArray();
            // Active is set before Reload so that the step fills itself from these columns.
            step3.Active = true;
            step3.Reload();
        }

        protected override int[] Import(string group)
        {
            int[] counts = new int[4];
            foreach (DataRow row in adapter.Csv.GetDataTable().Rows)
            {
                // Recomputed before every row against the current row count of DT and the licence
                // limit, not once for the whole file.
                bool add = adapter.ImportAdapter.DT.Rows.Count < Licences.MZPMaximumIdentifiers;
                // The column names are fixed, and a table lacking any of them makes the DataRow
                // indexer throw.
                Count(counts, adapter.ImportAdapter.AddOrUpdate(row["IC"].ToString(), row["NAZEV"].ToString(), row["ADRESA"].ToString(), row["USERSYS"].ToString(), row["POZNAMKA"].ToString(),
                    row["RC"].ToString(), row["JMENO"].ToString(), row["PRIJMENI"].ToString(), row["DATUMNAROZENI"].ToString(), group, add, Notes(row, Poznamky.notes.MZP)), add);
            }
            // Runs once after the loop, not per row.
            adapter.ImportAdapter.Update();
            return counts;
        }
    }
}
