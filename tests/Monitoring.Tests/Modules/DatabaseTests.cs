using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;
using static Monitoring.Tests.Modules.ModulesData;

namespace Monitoring.Tests.Modules
{
    /// <summary>The modules that read from and write to another database, here PostgreSQL over ODBC.</summary>
    public class DatabaseTests : ModulesTest
    {
        public DatabaseTests(MonitoringData data) : base(data) { }

        [Fact]
        public void SubjectsAreImportedFromAnotherDatabase()
        {
            Odbc("DROP TABLE IF EXISTS partneri", "CREATE TABLE partneri (ico varchar(10), dic varchar(14), jmeno varchar(100), ucet varchar(30))",
                "INSERT INTO partneri VALUES ('25596641', 'CZ25596641', 'Alfa', '19-2000145399/0800'), ('123456789', 'CZ12A', 'Špatné', '')");
            Config("INSERT INTO MIRModuleImportDatabaseProfiles (ID, NAZEV, SKUPINA, " + OdbcProfile + ", DOTAZ_TABULKA, DOTAZ_SLOUPEC_IC, DOTAZ_SLOUPEC_NAZEV) VALUES (1, 'p', 1, " + OdbcProfileValues + ", 'partneri', 'ico', 'jmeno')");
            Config("INSERT INTO MIRModuleImportDatabaseProfilesDPH (ID, NAZEV, SKUPINA, " + OdbcProfile + ", DOTAZ_TABULKA, DOTAZ_SLOUPEC_DIC, DOTAZ_SLOUPEC_NAZEV, DOTAZ_SLOUPEC_UCET) VALUES (1, 'p', 1, " + OdbcProfileValues + ", 'partneri', 'dic', 'jmeno', 'ucet')");

            Run("Modul2_Start");
            Run("Modul2_DPH_Start");

            Assert.Equal("25596641 Alfa 1", Query("SELECT IC, NAZEV, SKUPINA FROM SledovaneSubjekty", SledovaneSubjektyPath));
            Assert.Equal("CZ25596641 Alfa 1", Query("SELECT DIC, NAZEV, SKUPINA FROM SledovaneSubjektyDPH", SledovaneSubjektyDPHPath));
            Assert.Equal("000019-2000145399/0800", Query("SELECT UCET FROM UctyDPH", SledovaneSubjektyDPHPath));
        }
    }
}
