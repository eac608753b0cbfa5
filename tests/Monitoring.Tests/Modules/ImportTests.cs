/*
 * Checks the module imports of watched subjects: from CSV and XLSX files through import profiles
 * or the import classes, from the central database into each module, and the repair of duplicate
 * VAT payers. Tests insert setup rows directly or through Config, call Run with the entry's name,
 * and compare the result with Query. As the expected strings show, Query's text joins rows with
 * ";" and fields with spaces. Tests that change global settings or note definitions put them back
 * in a finally block.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;
using static Monitoring.Tests.Modules.ModulesData;

namespace Monitoring.Tests.Modules
{
    public class ImportTests : ModulesTest
    {
        /// <summary>
        /// The base class receives the shared fixture, whose data is passed to Csv to write the
        /// test files.
        /// </summary>
        public ImportTests(MonitoringData data) : base(data) { }

        [Fact]
        public void SubjectsAreImportedFromCsvAndThoseMissingRemovedWithTheirResults()
        {
            // A group 1 subject that is missing from the file, which the profile's delete flags
            // should remove.
            DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, SKUPINA) VALUES (1, '45000000', 'Stará', 1)");
            // A group 2 subject, which the import into group 1 must leave alone.
            DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, SKUPINA) VALUES (2, '27999998', 'Jiná skupina', 2)");
            // The header is followed by one valid row and one row whose nine-digit IC must be
            // skipped.
            string csv = Csv(data, "ir.csv", "IC;NAZEV;ADRESA;SYSTEM;POZNAMKA", "25596641;Alfa;Praha;A1;p", "123456789;Špatné;;;");
            // The structure maps file columns 0 to 4 in order and puts the subjects in group 1.
            // The two SMAZ flags remove both the subjects missing from the file and their results.
            Config("INSERT INTO MIRModuleImportFileProfiles (ID, NAZEV, SOUBOR, STRUKTURA_CSV, SMAZ_NEIMPORTOVANE, SMAZ_NEIMPORTOVANE_VYSLEDKY) VALUES (1, 'p', '{0}', '0;1;2;3;4;1;false;[]', 1, 1)", csv);
            string results = Monitoring.Databases.Vysledky.Vysledky.Path;
            foreach (string ic in new[] { "45000000", "25596641" })
            {
                MdbClient.ExecuteNonQuery("INSERT INTO Vysledky (ROWID, SPISZNACKA, IDENTIFIKATOR) VALUES (1, 'INS 1/2024', '" + ic + "')", results, "");
                // MAX(MYID) picks the result just inserted and links it to group 1.
                MdbClient.ExecuteNonQuery("INSERT INTO VysledkySkupiny (ID_VYSLEDEK, ID_SKUPINA) SELECT MAX(MYID), 1 FROM Vysledky", results, "");
            }

            Run("Modul1_Start");

            // The group 1 subject missing from the file is gone and the invalid row was not
            // imported, while the group 2 subject is kept, with an empty address.
            Assert.Equal("25596641 Alfa Praha 1;27999998 Jiná skupina  2", Query("SELECT IC, NAZEV, ADRESA, SKUPINA FROM SledovaneSubjekty ORDER BY IC", SledovaneSubjektyPath));
            // Only the imported subject's result survives; the removed subject's result was
            // deleted with it.
            Assert.Equal("25596641", Query("SELECT IDENTIFIKATOR FROM Vysledky", results));
        }
    
        [Fact]
        public void VatPayersAreImportedFromCsvWithTheirAccounts()
        {
            // One domestic account, one IBAN, one unreadable account and a row with an invalid
            // DIC. Only the valid DIC row is imported, once.
            string csv = Csv(data, "dph.csv", "DIC;NAZEV;ADRESA;UCET", "CZ25596641;Alfa;Praha;19-2000145399/0800", "CZ25596641;Alfa;Praha;CZ6508000000192000145399", "CZ25596641;Alfa;Praha;12AB/0100", "CZ12A;Špatné;;");
            // The structure refers to file columns 0 to 3, with -1 for every entry left unmapped.
            Config("INSERT INTO MIRModuleImportFileProfilesDPH (ID, NAZEV, SOUBOR, STRUKTURA_CSV) VALUES (1, 'p', '{0}', '-1;0;1;2;-1;-1;1;-1;-1;-1;-1;3;[];false')", csv);

            Run("Modul1_DPH_Start");

            Assert.Equal("CZ25596641 Alfa 1", Query("SELECT DIC, NAZEV, SKUPINA FROM SledovaneSubjektyDPH", SledovaneSubjektyDPHPath));
            // The account comes back with its prefix padded to six digits (19 becomes 000019), the
            // IBAN appears beside it, and the unreadable account is gone.
            Assert.Equal("000019-2000145399/0800 CZ6508000000192000145399", Query("SELECT UCET, IBAN FROM UctyDPH", SledovaneSubjektyDPHPath));
        }

        [Fact]
        public void DebtorsToWatchAreImportedFromCsv()
        {
            // This file has no header line, and its nine-digit IC row must be skipped.
            string csv = Csv(data, "zp.csv", "25596641;Alfa", "123456789;Špatné");
            Config("INSERT INTO ZPModuleImportFileProfiles (ID, NAZEV, SOUBOR, STRUKTURA_CSV) VALUES (1, 'p', '{0}', '0;1;-1;-1;-1;1;-1;[];true')", csv);

            Run("Modul1_ZP_Start");

            Assert.Equal("25596641 Alfa 1", Query("SELECT IC, NAZEV, SKUPINA FROM SledovaneSubjektyZP", SledovaneSubjektyZPPath));
        }
    
        [Fact]
        public void ANoteIsReadFromTheColumnMappedToIt()
        {
            // The note definitions are a shared static list, so they are copied here, replaced
            // with a single note, and restored in the finally block.
            var import = new ImportOfSubjectsIR();
            var notes = new List<Col>(Poznamky.notes.MIR);
            Poznamky.notes.MIR.Clear();
            Poznamky.notes.MIR.Add(new Col { DATATYPE = "1", NAME = "NOTE_0", TEXT_NAME = "Obchodník" });
            try
            {
                import.Csv.CsvSettings.Path = Csv(data, "notes.csv", "25596641;Alfa;Novák", "45000000;Beta");
                import.Csv.CsvSettings.UseSplitter = true;
                import.Csv.CsvSettings.Splitter = ';';
                import.Csv.Column_1_IC = 0;
                import.Csv.Column_2_NAZEV = 1;
                import.Csv.notesMapping = new List<int> { 2 };
                import.Csv.ReloadFile(0);
                // Reloading at 0 reads the file with the settings set above. notesMapping puts
                // file column 2 into NOTE_0.
                DataTable table = import.Csv.GetDataTable();
                Assert.Equal("Novák", table.Rows[0]["NOTE_0"].ToString());
                // The second line has no third column, so its note comes back as an empty string.
                Assert.Equal("", table.Rows[1]["NOTE_0"].ToString());
            }
            finally { Poznamky.notes.MIR.Clear(); Poznamky.notes.MIR.AddRange(notes); }
        }

        [Fact]
        public void SubjectsAreReadFromXlsx()
        {
            // The workbook sits beside this source file, whose path SourceFile supplies.
            var import = new ImportOfSubjectsIR();
            import.Xls.XlsSettings.Path = Path.Combine(Path.GetDirectoryName(SourceFile()), "subjects.xlsx");
            import.Xls.ReloadFile(0, FileTypeEnum.XLSX);
            // Each row goes to AddOrUpdate in group 1, and nothing is written until the Update
            // call below.
            foreach (DataRow row in import.Xls.GetDataTable().Rows)
                import.ImportAdapter.AddOrUpdate(row["IC"].ToString(), row["NAZEV"].ToString(), row["ADRESA"].ToString(), "", "", "", "", "", "", "1", true, new List<string>());
            import.ImportAdapter.Update();

            Assert.Equal("25596641 Alfa Praha;45000000 Beta Brno", Query("SELECT IC, NAZEV, ADRESA FROM SledovaneSubjekty ORDER BY IC", SledovaneSubjektyPath));
        }

        [Fact]
        public void CentralSubjectsAreCopiedToTheModules()
        {
            // A central subject in group 1 with one account. Each module's ImportFromCentral table
            // then selects group 1 for copying.
            DBMonitoring.SledovaneSubjektyCentral.ExecuteNonQuery("INSERT INTO SledovaneSubjektyCentral (ID, IC, DIC, NAZEV, SKUPINA) VALUES (1, '25596641', 'CZ25596641', 'Alfa', 1)");
            DBMonitoring.SledovaneSubjektyCentral.ExecuteNonQuery("INSERT INTO UctyCentral (ID_SUBJEKTU, UCET) VALUES (1, '000019-2000145399/0800')");
            DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("INSERT INTO ImportFromCentralGroups (SKUPINA) VALUES ('1')");
            DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("INSERT INTO ImportFromCentralGroupsDPH (SKUPINA) VALUES ('1')");
            DBMonitoring.SledovaneSubjektyZP.ExecuteNonQuery("INSERT INTO ImportFromCentralGroupsZP (SKUPINA) VALUES ('1')");
            // The automatic import switches are turned on for the three runs, and the finally
            // block sets them back to false.
            AppSettings.AutomaticImportFromCentralToMir = AppSettings.AutomaticImportFromCentralToMdph = AppSettings.AutomaticImportFromCentralToMzp = true;
            try
            {
                Run("RunImportFromCentralToMir");
                Run("RunImportFromCentralToMdph");
                Run("RunImportFromCentralToMzp");
            }
            finally { AppSettings.AutomaticImportFromCentralToMir = AppSettings.AutomaticImportFromCentralToMdph = AppSettings.AutomaticImportFromCentralToMzp = false; }

            // Each module's copy is joined to its own group table, so the group name shows that
            // the subject landed in group 1 of that module.
            Assert.Equal("25596641 Alfa Dodavatelé", Query("SELECT IC, TBL1.NAZEV, TBL2.NAZEV FROM SledovaneSubjekty AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID", SledovaneSubjektyPath));
            Assert.Equal("CZ25596641 Alfa Dodavatelé 000019-2000145399/0800", Query("SELECT DIC, TBL1.NAZEV, TBL2.NAZEV, UCET FROM (SledovaneSubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID) INNER JOIN UctyDPH AS TBL3 ON TBL3.ID_SUBJEKTU = TBL1.ID", SledovaneSubjektyDPHPath));
            Assert.Equal("25596641 Alfa Dodavatelé", Query("SELECT IC, TBL1.NAZEV, TBL2.NAZEV FROM SledovaneSubjektyZP AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID", SledovaneSubjektyZPPath));
        }

        [Fact]
        public void RepairLeavesOneVatPayerPerGroupWithItsAccounts()
        {
            // The same VAT payer is inserted twice in group 1, each copy with its own account row.
            foreach (int id in new[] { 1, 2 })
            {
                DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("INSERT INTO SledovaneSubjektyDPH (ID, DIC, DIC_ORIGINAL, NAZEV, SKUPINA) VALUES (" + id + ", 'CZ25596641', 'CZ25596641', 'Alfa', 1)");
                DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("INSERT INTO UctyDPH (ID_SUBJEKTU, UCET) VALUES (" + id + ", '000019-2000145399/0800')");
            }
            VatPayerEvent();
            string message = null;
            // The subjects window's message is captured instead of shown, so the result of the
            // repair can be asserted.
            MonitoredSubjectsTests.SubjectsWindow.WhenMessage(text => message = text);

            Monitoring.ImportOfSubjects.RepairSubjects.Run();

            Assert.Equal("Oprava databáze subjektů proběhla úspěšně.", message);
            // Only one VAT payer and one account remain.
            Assert.Equal("CZ25596641 Alfa 1", Query("SELECT DIC, NAZEV, SKUPINA FROM SledovaneSubjektyDPH", SledovaneSubjektyDPHPath));
            Assert.Equal("000019-2000145399/0800", Query("SELECT UCET FROM UctyDPH", SledovaneSubjektyDPHPath));
            // The VAT subjects added by VatPayerEvent are gone from the results database after the
            // repair.
            Assert.Equal("", Query("SELECT DIC FROM SubjektyDPH", Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path));
        }

        /// <summary>
        /// CallerFilePath fills in the path of this source file at build time, which lets tests
        /// find data files stored beside it.
        /// </summary>
        internal static string SourceFile([CallerFilePath] string path = "") => path;
    }
}
