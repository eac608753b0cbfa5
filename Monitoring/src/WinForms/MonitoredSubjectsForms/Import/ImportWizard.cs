/*
 * Runs the CSV import for the insolvency-register module. The constructor registers the mapping
 * fields: five base ones, four person fields only in FullDataExtended, then one per MIR note
 * column, keeping their positions in fields. Import copies the chosen column indexes onto the
 * adapter's Csv and passes each parsed row to AddOrUpdate, tallying the results. New subjects are
 * allowed only while the adapter's DT holds fewer rows than the licence limit. Finally the adapter
 * is updated and closed.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Common;

namespace Monitoring.WinForms.MonitoredSubjectsForms.Import
{
    /// <summary>
    /// Průvodce importem subjektů modulu insolvenčního rejstříku ze souboru CSV.
    /// </summary>
    public class ImportWizard : ImportWizardBase
    {
        private readonly ImportOfSubjectsIR adapter = new ImportOfSubjectsIR();
        /// <summary>
        /// Positions returned by mapping.AddField, in registration order. Import reads them by
        /// these same positions.
        /// </summary>
        private readonly List<int> fields = new List<int>();

        public ImportWizard() : base(Module.ModuleType.IR)
        {
            adapter.FileType = FileTypeEnum.CSV;
            // The first field is labelled RČ in PrivateData and IČ otherwise, but it is always
            // assigned to Column_1_IC.
            fields.Add(mapping.AddField(AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData ? "RČ:" : "IČ:", MonitoringLists.COLUMN_IC_VALUES));
            fields.Add(mapping.AddField("Název:", MonitoringLists.COLUMN_NAZEV_VALUES));
            fields.Add(mapping.AddField("Adresa:", MonitoringLists.COLUMN_ADRESA_VALUES));
            fields.Add(mapping.AddField("Systém uživatele:", MonitoringLists.COLUMN_ID_UZIVATELE_VALUES));
            fields.Add(mapping.AddField("Poznámka:", MonitoringLists.COLUMN_POZNAMKA_VALUES));
            if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                foreach (string label in new[] { "RČ:", "Jméno:", "Příjmení:", "Datum narození:" }) fields.Add(mapping.AddField(label));
            foreach (Col column in Poznamky.notes.MIR) fields.Add(mapping.AddField(column.TEXT_NAME + ":"));
        }

        protected override object Csv { get { return adapter.Csv; } }

        protected override int[] Import(string group)
        {
            ImportOfSubjectsIR.CsvClass csv = adapter.Csv;
            // Shifts where the note fields start: index 5 normally, index 9 in FullDataExtended.
            // Example: with three MIR notes in FullDataExtended, fields has 12 entries and the
            // notes are at 9 to 11.
            int extended = AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended ? 4 : 0;
            csv.Column_1_IC = mapping[fields[0]];
            csv.Column_2_NAZEV = mapping[fields[1]];
            csv.Column_3_ADRESA = mapping[fields[2]];
            csv.Column_4_USERSYS = mapping[fields[3]];
            csv.Column_5_POZNAMKA = mapping[fields[4]];
            if (extended > 0)
            {
                csv.Column_6_RC = mapping[fields[5]];
                csv.Column_7_JMENO = mapping[fields[6]];
                csv.Column_8_PRIJMENI = mapping[fields[7]];
                csv.Column_9_DATUMNAROZENI = mapping[fields[8]];
            }
            // Built in MIR note order, matching the order in which Notes reads the values for
            // AddOrUpdate.
            csv.notesMapping = new List<int>();
            for (int i = 5 + extended; i < fields.Count; i++) csv.notesMapping.Add(mapping[fields[i]]);

            int[] counts = new int[4];
            foreach (DataRow row in csv.GetDataTable().Rows)
            {
                // Evaluated before each row against the current row count of the adapter's DT.
                // When add is false, a result of 0 is counted as refused rather than updated.
                bool add = adapter.ImportAdapter.DT.Rows.Count < Licences.MirMaximumIdentifiers;
                Count(counts, adapter.ImportAdapter.AddOrUpdate(row["IC"].ToString(), row["NAZEV"].ToString(), row["ADRESA"].ToString(), row["USERSYS"].ToString(), row["POZNAMKA"].ToString(),
                    row["RC"].ToString(), row["JMENO"].ToString(), row["PRIJMENI"].ToString(), row["DATUMNAROZENI"].ToString(), group, add, Notes(row, Poznamky.notes.MIR)), add);
            }
            // Saving happens once, after all rows have been passed to AddOrUpdate.
            adapter.ImportAdapter.Update();
            adapter.ImportAdapter.Close();
            return counts;
        }
    }
}
