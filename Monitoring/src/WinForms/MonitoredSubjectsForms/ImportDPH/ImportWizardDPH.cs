/*
 * Imports VAT payers and their bank accounts from CSV. The ten account fields come first, followed
 * by one field per MNP note column. Import assigns the column indexes and passes each row to
 * AddOrUpdate with a per-row licence check, then saves. The two static helpers are also used by
 * ImportWizardCentral.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Common;

namespace Monitoring.WinForms.MonitoredSubjectsForms.ImportDPH
{
    /// <summary>
    /// Průvodce importem plátců DPH a jejich bankovních účtů ze souboru CSV.
    /// </summary>
    public class ImportWizardDPH : ImportWizardBase
    {
        private readonly ImportOfSubjectsDPH adapter = new ImportOfSubjectsDPH();

        public ImportWizardDPH() : base(Module.ModuleType.DPH)
        {
            adapter.FileType = FileTypeEnumDPH.CSV;
            AddAccountFields(mapping);
            // The note fields come after the ten account fields, so note i sits at mapping
            // position 10 + i.
            foreach (Col column in Poznamky.notes.MNP) mapping.AddField(column.TEXT_NAME + ":");
        }

        /// <summary>Údaje subjektu s DIČ a bankovním účtem v pořadí 0 až 9 (IČ, DIČ, Název, Adresa, Systém uživatele, Poznámka, Předčíslí, Číslo, Kód banky, Účet).</summary>
        internal static void AddAccountFields(ColumnMapping mapping)
        {
            // The position order is fixed: AssignAccountFields reads positions 0 to 9. This must
            // therefore run first on an empty mapping.
            mapping.AddField("IČ:", MonitoringLists.COLUMN_IC_VALUES);
            mapping.AddField("DIČ:", MonitoringLists.COLUMN_DIC_VALUES);
            mapping.AddField("Název:", MonitoringLists.COLUMN_NAZEV_VALUES);
            mapping.AddField("Adresa:", MonitoringLists.COLUMN_ADRESA_VALUES);
            mapping.AddField("Systém uživatele:", MonitoringLists.COLUMN_ID_UZIVATELE_VALUES);
            mapping.AddField("Poznámka:", MonitoringLists.COLUMN_POZNAMKA_VALUES);
            mapping.AddField("Předčíslí účtu:", MonitoringLists.COLUMN_PREDCISLI_VALUES);
            mapping.AddField("Číslo účtu:", MonitoringLists.COLUMN_CISLO_VALUES);
            mapping.AddField("Kód banky:", MonitoringLists.COLUMN_KODBANKY_VALUES);
            mapping.AddField("Bankovní účet:", MonitoringLists.COLUMN_UCET_VALUES);
        }

        /// <summary>Sloupce souboru k údajům z AddAccountFields (Csv třídy ImportOfSubjectsDPH nebo ImportOfSubjectsCentral).</summary>
        internal static void AssignAccountFields(dynamic csv, ColumnMapping mapping)
        {
            // csv is dynamic so both adapters' Csv classes fit without a shared type. A missing
            // property fails only at run time. Mapping positions and the numbers in the property
            // names differ: position 1 (DIČ) goes to Column_6_DIC.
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
        }

        protected override object Csv { get { return adapter.Csv; } }

        protected override int[] Import(string group)
        {
            ImportOfSubjectsDPH.CsvClass csv = adapter.Csv;
            AssignAccountFields(csv, mapping);
            csv.notesMapping = new List<int>();
            // One entry per MNP note, in list order, matching the order in which Notes reads the
            // values.
            for (int i = 0; i < Poznamky.notes.MNP.Count; i++) csv.notesMapping.Add(mapping[10 + i]);

            int[] counts = new int[4];
            foreach (DataRow row in csv.GetDataTable().Rows)
            {
                // Checked before each row against the adapter's current DT row count and the MDPH
                // licence limit.
                bool add = adapter.ImportAdapter.DT.Rows.Count < Licences.MDPHMaximumIdentifiers;
                Count(counts, adapter.ImportAdapter.AddOrUpdate(row["IC"].ToString(), row["DIC"].ToString().Replace(" ", ""), row["NAZEV"].ToString(), row["ADRESA"].ToString(), row["USERSYS"].ToString(), row["POZNAMKA"].ToString(),
                    group, row["UCET"].ToString(), row["PREDCISLI"].ToString(), row["CISLO"].ToString(), row["KODBANKY"].ToString(), add, "", Notes(row, Poznamky.notes.MNP)), add);
            }
            adapter.ImportAdapter.Update();
            return counts;
        }
    }
}
