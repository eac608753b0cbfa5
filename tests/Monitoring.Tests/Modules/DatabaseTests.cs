/*
 * Tests the import and export modules against PostgreSQL over ODBC. Each test fills tables there
 * with Odbc and profile rows in Config.mdb with Config, then starts a module by name. Run also
 * fails the test on any error the module reports, while Call leaves the errors in
 * EventsUpdate.CommonErrors for the test to check. Results are compared as rows joined by ";",
 * with their values joined by spaces.
 */
using System.Linq;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;
using static Monitoring.Tests.Modules.ModulesData;

namespace Monitoring.Tests.Modules
{
    /// <summary>The modules that read from and write to another database, here PostgreSQL over ODBC.</summary>
    public class DatabaseTests : ModulesTest
    {
        /// <summary>
        /// ModulesTest's constructor empties the watched subjects, results and module profiles,
        /// sets every licence maximum to 10 and clears CommonErrors, so each test starts from the
        /// same state.
        /// </summary>
        public DatabaseTests(MonitoringData data) : base(data) { }

        [Fact]
        public void SubjectsAreImportedFromAnotherDatabase()
        {
            // The second partner has a nine-digit ico, a malformed DIC and no account; the asserts
            // below expect only Alfa to arrive in each table.
            Odbc("DROP TABLE IF EXISTS partneri", "CREATE TABLE partneri (ico varchar(10), dic varchar(14), jmeno varchar(100), ucet varchar(30))",
                "INSERT INTO partneri VALUES ('25596641', 'CZ25596641', 'Alfa', '19-2000145399/0800'), ('123456789', 'CZ12A', 'Špatné', '')");
            // Profile 1 reads table partneri, taking IC from ico and the name from jmeno, into
            // group 1.
            Config("INSERT INTO MIRModuleImportDatabaseProfiles (ID, NAZEV, SKUPINA, " + OdbcProfile + ", DOTAZ_TABULKA, DOTAZ_SLOUPEC_IC, DOTAZ_SLOUPEC_NAZEV) VALUES (1, 'p', 1, " + OdbcProfileValues + ", 'partneri', 'ico', 'jmeno')");
            // The DPH profile gives its own connection string.
            Config("INSERT INTO MIRModuleImportDatabaseProfilesDPH (ID, NAZEV, SKUPINA, PRIPOJENI_TYP_SPOJENI, PRIPOJENI_VLASTNI, DOTAZ_TABULKA, DOTAZ_SLOUPEC_DIC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_UCET) VALUES (1, 'p', 1, 1, '{0}', 'partneri', 'dic', 'jmeno', 'ucet')", OdbcConnectionString);

            Run("Modul2_Start");
            Run("Modul2_DPH_Start");

            // SKUPINA 1 comes from the profile's group, not from the other database.
            Assert.Equal("25596641 Alfa 1", Query("SELECT IC, NAZEV, SKUPINA FROM SledovaneSubjekty", SledovaneSubjektyPath));
            Assert.Equal("CZ25596641 Alfa 1", Query("SELECT DIC, NAZEV, SKUPINA FROM SledovaneSubjektyDPH", SledovaneSubjektyDPHPath));
            // The stored account is padded: the prefix "19" becomes "000019", six digits, while
            // the number and bank code stay as they were.
            Assert.Equal("000019-2000145399/0800", Query("SELECT UCET FROM UctyDPH", SledovaneSubjektyDPHPath));
        }
    
        [Fact]
        public void ConnectionAndQueryFailuresAreReported()
        {
            // The Replace swaps the database name for 'neni', so profile 1 cannot connect; profile
            // 2 below connects but queries a table 'neni' that does not exist.
            Config("INSERT INTO MIRModuleImportDatabaseProfiles (ID, NAZEV, SKUPINA, " + OdbcProfile + ", DOTAZ_TABULKA, DOTAZ_SLOUPEC_IC) VALUES (1, 'p', 1, " + OdbcProfileValues.Replace("'127.0.0.1', 'monitoring'", "'127.0.0.1', 'neni'") + ", 'partneri', 'ico')");
            Config("INSERT INTO MIRModuleImportDatabaseProfiles (ID, NAZEV, SKUPINA, " + OdbcProfile + ", DOTAZ_TABULKA, DOTAZ_SLOUPEC_IC) VALUES (2, 'p', 1, " + OdbcProfileValues + ", 'neni', 'ico')");

            // Call rather than Run, because errors are expected here and Run would fail on them.
            Call("Modul2_Start");

            // The third comma-separated part of each message, without " Problem: ", names the
            // problem; the expected order has profile 1's connection failure before profile 2's
            // query failure.
            Assert.Equal(new[] { "ConnectionProblem", "ConnectionCommandProblem" }, EventsUpdate.CommonErrors.Select(e => e.Exception.Message.Split(',')[2].Replace(" Problem: ", "")));
        }

        /// <summary>Runs an export module with one profile into a new table of the other database; the table's rows.</summary>
        static string Export(string module, string profiles, string table, string columns, params string[] mapping)
        {
            // Dropping and recreating the table keeps rows of an earlier run out of the result.
            Odbc("DROP TABLE IF EXISTS " + table, "CREATE TABLE " + table + " (" + columns + ")");
            // Each mapping "FIELD=column" becomes profile column DOTAZ_SLOUPEC_FIELD holding
            // 'column'; for example "IC=ic" gives DOTAZ_SLOUPEC_IC = 'ic'.
            Config("INSERT INTO " + profiles + " (ID, NAME, EXPORT_WHEN, " + OdbcProfile + ", DOTAZ_TABULKA, " + string.Join(", ", mapping.Select(m => "DOTAZ_SLOUPEC_" + m.Split('=')[0])) + ") " +
                "VALUES (1, 'e', 60, " + OdbcProfileValues + ", '" + table + "', " + string.Join(", ", mapping.Select(m => "'" + m.Split('=')[1] + "'")) + ")");
            Run(module);
            return Odbc("SELECT * FROM " + table);
        }

        [Fact]
        public void FoundEventsAndAccountsAreExportedToAnotherDatabase()
        {
            InsolvencyEvent();
            DebtorEvent();
            VatPayerEvent();

            Assert.Equal("1 INS 1/2024 25596641 Vyhláška", Export("Modul4_Start", "MIRModuleExportDatabaseProfiles", "udalosti", "id int, spis varchar(20), ic varchar(10), popis varchar(100)", "ID=id", "SPIS_ZNACKA=spis", "IC=ic", "POPIS_UDALOSTI=popis"));
            // NAZEV is "Alfa a.s." from the debtor result, not the watched subject's "Alfa", and
            // DLUH is its 1000.
            Assert.Equal("1 25596641 Alfa a.s. 1000", Export("Modul4_ZP_Start", "ZPModuleExportDatabaseProfiles", "dluznici", "id int, ic varchar(10), nazev varchar(100), dluh varchar(20)", "ID=id", "IC=ic", "NAZEV=nazev", "DLUH=dluh"));
            // An account for Alfa in VysledkyDPH, which the account export Modul5_DPH_Start sends
            // below.
            MdbClient.ExecuteNonQuery("INSERT INTO UctyDPH (ID_COMPANY, DIC, UCET, DATUMZVEREJNENI, MONITOROVANY, HISTORIE, ID_SKUPINY) VALUES (1, 'CZ25596641', '000019-2000145399/0800', #2024-03-01#, 1, 0, 1)", Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, "");

            Assert.Equal("1 CZ25596641 Alfa a.s. ANO", Export("Modul4_DPH_Start", "MIRModuleExportDatabaseProfilesDPH", "platci", "id int, dic varchar(14), nazev varchar(100), nespolehlivy varchar(20)", "ID=id", "DIC=dic", "NAZEV=nazev", "NESPOLEHLIVY_PLATCE=nespolehlivy"));
            // Only the start is compared, so the text of the timestamp columns does not matter.
            Assert.StartsWith("1 CZ25596641 000019-2000145399/0800 ", Export("Modul5_DPH_Start", "MIRModuleExportDatabaseUctyProfilesDPH", "ucty", "id int, dic varchar(14), ucet varchar(30), od timestamp, do_ timestamp", "ID=id", "DIC=dic", "UCET=ucet", "DATUMZVEREJNENI=od", "DATUMZVEREJNENIUKONCENI=do_"));
        }
    
        [Fact]
        public void ANextExportSendsOnlyTheEventsFoundSince()
        {
            DebtorEvent();
            // The first export sends debt row 7 as id 1.
            Export("Modul4_ZP_Start", "ZPModuleExportDatabaseProfiles", "dluznici", "id int, ic varchar(10)", "ID=id", "IC=ic");
            // A second debt result for the same IC, found after the first export.
            MdbClient.ExecuteNonQuery("INSERT INTO VysledkyZP (ROWID, IC, TYP, STATUS) VALUES (8, '25596641', 'OZP', 'ACTIVE')", Monitoring.Databases.VysledkyZP.VysledkyZP.Path, "");
            // The profile's next export time is cleared before the second run.
            Config("UPDATE ZPModuleExportDatabaseProfiles SET NEXT_EXPORT = NULL");

            Run("Modul4_ZP_Start");

            // Row 7 is not sent again: id 1 stays single and only the new result adds id 2.
            Assert.Equal("1 25596641;2 25596641", Odbc("SELECT * FROM dluznici ORDER BY id"));
        }

        [Fact]
        public void AnExportThatCouldNotConnectSendsTheEventsNextTime()
        {
            DebtorEvent();
            Odbc("DROP TABLE IF EXISTS dluznici", "CREATE TABLE dluznici (id int, ic varchar(10))");
            // The database name 'neni' makes the connection fail on the first run.
            Config("INSERT INTO ZPModuleExportDatabaseProfiles (ID, NAME, EXPORT_WHEN, " + OdbcProfile + ", DOTAZ_TABULKA, DOTAZ_SLOUPEC_ID, DOTAZ_SLOUPEC_IC) VALUES (1, 'e', 60, " + OdbcProfileValues.Replace("'127.0.0.1', 'monitoring'", "'127.0.0.1', 'neni'") + ", 'dluznici', 'id', 'ic')");
            Call("Modul4_ZP_Start");
            // Cleared so that Run below checks only the errors of the second run.
            EventsUpdate.CommonErrors.Clear();
            // The second run connects to the right database and is not held back by a next export
            // time.
            Config("UPDATE ZPModuleExportDatabaseProfiles SET NEXT_EXPORT = NULL, PRIPOJENI_DATABAZE = 'monitoring'");

            Run("Modul4_ZP_Start");

            // The event that could not be sent on the failed run is exported now.
            Assert.Equal("1 25596641", Odbc("SELECT * FROM dluznici"));
        }

        [Fact]
        public void APersonMatchedByAnApostrophedSurnameIsExported()
        {
            // FullDataExtended matches a person by surname and first name, in a group that compares them.
            MdbClient.ExecuteNonQuery("INSERT INTO Subjekty (SPISZNACKA, IC, RC, NAZEVOSOBY, JMENO, DRUHROLEVRIZENI, STATE) VALUES ('INS 2/2024', '', '', 'O''Neil', 'Jan', 'DLUŽNÍK', 'ACTIVE')", Monitoring.Databases.DataSubjekty.Subjekty.PathFull, "");
            MdbClient.ExecuteNonQuery("UPDATE Skupiny SET COMPARE_PRIJMENI = 1, COMPARE_JMENO = 1", SledovaneSubjektyPath, "");
            // The doubled apostrophe in the SQL literal stores the surname O'Neil, the same as in
            // Subjekty.
            DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("INSERT INTO SledovaneSubjekty (ID, IC, RC, NAZEV, PRIJMENI, JMENO, POZNAMKA, SKUPINA) VALUES (1, '', '', '', 'O''Neil', 'Jan', 'pozn', 1)");
            MdbClient.ExecuteNonQuery("INSERT INTO Vysledky (MYID, ID, ROWID, SPISZNACKA, TYP, TYPTEXT, CAS, PRECTENO, IDENTIFIKATOR) VALUES (1, 10, 10, 'INS 2/2024', 5, 'Vyhláška', #2024-03-05 14:30:05#, 0, '')", Monitoring.Databases.Vysledky.Vysledky.Path, "");
            // The application type is saved and restored in finally, so tests that follow see the
            // type they expect even if the export fails.
            var appType = AppSettings.AppType;
            AppSettings.AppType = AppSettings.AppTypeEnum.FullDataExtended;
            try
            {
                // POZNAMKA comes from the watched subject's note "pozn", so the export has matched
                // that subject to the event.
                Assert.Equal("1 INS 2/2024 pozn", Export("Modul4_Start", "MIRModuleExportDatabaseProfiles", "udalosti", "id int, spis varchar(20), pozn varchar(100)", "ID=id", "SPIS_ZNACKA=spis", "POZNAMKA=pozn"));
            }
            finally
            {
                AppSettings.AppType = appType;
            }
        }
    }
}
