/*
 * Drives the ADISREGParser controller against the register run by the shared AdisRegister fixture,
 * once through the HTML lookup (MainCyclus) and once through the SOAP service (MainCyclusXML),
 * then checks the company, registration and account tables that the parsers fill. Each public fact
 * only hands a static body to AdisRegister.Run. The body therefore executes in the fixture's
 * separate domain, where the app settings point at the local server, and a failure there comes
 * back as text that fails the fact. One test replays the saved download files in recovery mode,
 * and one checks the error raised for an empty FLAG.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using MonitoringModules;
using Xunit;

namespace Monitoring.Tests.ADISREGParser
{
    [Collection("AdisRegister")]
    public class ControlTests
    {
        /// <summary>
        /// xunit injects the same instance into every class of the AdisRegister collection, so the
        /// server and the domain are created only once.
        /// </summary>
        readonly AdisRegister register;

        public ControlTests(AdisRegister register)
        {
            this.register = register;
        }

        /// <summary>
        /// Single throws when the parser wrote no row or several rows for a DIČ, so duplicates fail
        /// the test too. The DIČ is pasted into the filter between quotes, so it must not contain
        /// an apostrophe.
        /// </summary>
        static DataRow Company(DataTable company, string dic)
        {
            return company.Select("DIC = '" + dic + "'").Single();
        }

        [Fact]
        public void HtmlRegisterFillsCompanyRegistrationAndAccountTables()
        {
            register.Run(HtmlRegisterFillsCompanyRegistrationAndAccountTablesIn);
        }

        /// <summary>
        /// The body is static, so the delegate has no target object that would have to cross into
        /// the other domain.
        /// </summary>
        static void HtmlRegisterFillsCompanyRegistrationAndAccountTablesIn()
        {
            IControl control = AdisRegister.NewControl();
            // Three DIČs go in and one of them is unknown to the register. That one still gets a
            // company row, marked NALEZENO = NE, which is why three rows are expected although the
            // data holds two payers. Only digits are passed, and the rows come back with the CZ
            // prefix.
            control.MainCyclus(new ArrayList { "12345678", "99999999", "87654321" }, false, null);

            DataTable company = control.parser.company;
            Assert.Equal(3, company.Rows.Count);
            DataRow alfa = Company(company, "CZ12345678");
            Assert.Equal("Alfa s.r.o.", alfa["NAZEV"]);
            // The two address lines of the JSON array are joined with a comma and a space.
            Assert.Equal("Dlouhá 1, 110 00 Praha 1", alfa["ADRESA"]);
            Assert.Equal("FÚ pro Prahu", alfa["FINANCNI_URAD"]);
            Assert.Equal("ANO", alfa["PLATCE_DPH"]);
            Assert.Equal("V pořádku", alfa["CELKOVY_STAV"]);
            Assert.Equal("NE", Company(company, "CZ99999999")["NALEZENO"]);
            DataRow beta = Company(company, "CZ87654321");
            // The nespolehlivy flag of 87654321 yields this overall state, and its date 2020-03-05
            // is stored as a DateTime.
            Assert.Equal("Je nespolehlivý plátce", beta["CELKOVY_STAV"]);
            Assert.Equal(new DateTime(2020, 3, 5), beta["NESPOLEHLIVY_PLATCE_OD"]);

            // Sorting by ID keeps insertion order. Each known payer has one registration and the
            // unknown DIČ has none, so the second row belongs to 87654321, whose "do" date becomes
            // DATUM_ZRUSENI.
            DataRow[] registrace = control.parser.registrace.Select("", "ID");
            Assert.Equal(new[] { "CZ12345678", "CZ87654321" }, registrace.Select(r => (string)r["DIC"]));
            Assert.Equal(new DateTime(2021, 1, 1), registrace[1]["DATUM_ZRUSENI"]);

            // Only 12345678 has an account. Its predcisli, cislo and kodBanky are joined as
            // prefix-number/bank, and ID_COMPANY points at that company row's ID.
            DataRow ucet = control.parser.ucty.Rows.Cast<DataRow>().Single();
            Assert.Equal("19-123457/0100", ucet["UCET"]);
            Assert.Equal(alfa["ID"], ucet["ID_COMPANY"]);
            // The raw answer stays on disk under DataFilePath, and SavedDownloadsAreParsedAgain
            // reads such files back.
            Assert.True(File.Exists(control.DataFilePath));
        }

        [Fact]
        public void SoapServiceReportsUnreliableAndUnknownPayers()
        {
            register.Run(SoapServiceReportsUnreliableAndUnknownPayersIn);
        }

        static void SoapServiceReportsUnreliableAndUnknownPayersIn()
        {
            IControl control = AdisRegister.NewControl();
            // The SOAP path gets the same payers in another order, and its parser keeps separate
            // tables in parserXML.
            control.MainCyclusXML(new ArrayList { "12345678", "87654321", "99999999" }, false, null);

            DataTable company = control.parserXML.company;
            Assert.Equal("V pořádku", Company(company, "CZ12345678")["CELKOVY_STAV"]);
            DataRow beta = Company(company, "CZ87654321");
            Assert.Equal("Je nespolehlivý plátce", beta["CELKOVY_STAV"]);
            // Here the unreliability date is also written as text, day.month.year in brackets
            // after ANO.
            Assert.Equal("ANO (05.03.2020)", beta["NESPOLEHLIVY_PLATCE_TEXT"]);
            Assert.Equal("NE", Company(company, "CZ99999999")["NALEZENO"]);
            Assert.Equal("19-123457/0100", control.parserXML.ucty.Rows.Cast<DataRow>().Single()["UCET"]);

            // The header is stamped with its own clock reading, a millisecond or so after the data file's.
            string header = File.ReadAllText(Directory.GetFiles((string)AppDomain.CurrentDomain.GetData("DataFolder"), "ADIS_XML_*.header").Max());
            // The MD5_ENC value is what follows its 8-character key on the header line, and it
            // must decode from Base64 to 256 bytes.
            string md5Enc = header.Split('\n').Single(l => l.StartsWith("MD5_ENC=")).Substring(8).Trim();
            Assert.Equal(256, Convert.FromBase64String(md5Enc).Length);
        }

        [Fact]
        public void SavedDownloadsAreParsedAgain()
        {
            register.Run(SavedDownloadsAreParsedAgainIn);
        }

        static void SavedDownloadsAreParsedAgainIn()
        {
            IControl live = AdisRegister.NewControl();
            live.MainCyclus(new ArrayList { "12345678" }, false, null);
            string html = live.DataFilePath;
            live.MainCyclusXML(new ArrayList { "87654321" }, false, null);

            IControl recovery = AdisRegister.NewControl();
            // Null identifiers, true and a file path make the controller parse that saved file
            // instead of querying the register.
            recovery.MainCyclus(null, true, html);
            Assert.Equal("Alfa s.r.o.", Company(recovery.parser.company, "CZ12345678")["NAZEV"]);
            Assert.Single(recovery.parser.ucty.Rows);
            recovery.MainCyclusXML(null, true, live.DataFilePath);
            // The recovered XML answer must still mark 87654321 as unreliable in
            // NESPOLEHLIVY_PLATCE.
            Assert.Equal("ANO", Company(recovery.parserXML.company, "CZ87654321")["NESPOLEHLIVY_PLATCE"]);
        }

        [Fact]
        public void EmptyFlagStopsWithTheParsersError()
        {
            register.Run(EmptyFlagStopsWithTheParsersErrorIn);
        }

        static void EmptyFlagStopsWithTheParsersErrorIn()
        {
            // With an empty FLAG, MainCyclusXML throws. Assert.Throws demands exactly
            // System.Exception, not a subclass, along with this message.
            IControl control = AdisRegister.NewControl("");
            Exception e = Assert.Throws<Exception>(() => control.MainCyclusXML(new ArrayList { "12345678" }, false, null));
            Assert.Equal("Parser.Control error. Flag is not set.", e.Message);
        }
    }
}
