using System.Diagnostics;
using System.IO;
using System.Linq;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;
using static Monitoring.Tests.Modules.ModulesData;

namespace Monitoring.Tests.Modules
{
    /// <summary>Module 3: the found events exported to XML and CSV files and by e-mail.</summary>
    public class ExportTests : ModulesTest
    {
        public ExportTests(MonitoringData data) : base(data) { }

        /// <summary>Two file profiles of the module's table, XML and CSV, into a folder of their own.</summary>
        string FileProfiles(string table)
        {
            string folder = Path.Combine(data.Folder, table);
            Directory.CreateDirectory(folder);
            Config("INSERT INTO " + table + " (ID, NAME, TYPE, FORMAT, FILEPATH, EXPORT_WHEN, EXPORT_WHICH_EVENTS) VALUES (1, 'x', 0, 'XML', '{0}', 60, 0)", Path.Combine(folder, "export.xml"));
            Config("INSERT INTO " + table + " (ID, NAME, TYPE, FORMAT, FILEPATH, EXPORT_WHEN, EXPORT_WHICH_EVENTS) VALUES (2, 'c', 0, 'CSV', '{0}', 60, 0)", Path.Combine(folder, "export.csv"));
            return folder;
        }

        /// <summary>The texts of the XML and the CSV file that the export wrote.</summary>
        static string[] Files(string folder)
        {
            return Directory.GetFiles(folder).OrderBy(Path.GetExtension).Select(f => File.ReadAllText(f, AppSettings.Encoding)).ToArray();
        }

        [Fact]
        public void DebtorEventsAreExportedToXmlAndCsv()
        {
            DebtorEvent();
            string folder = FileProfiles("ZPModuleExportFileMailProfiles");

            Run("Modul3_ZP_Start");

            string[] files = Files(folder);
            Assert.Contains("1;25596641;Alfa a.s.;Praha;1000;VZP;dlužník;;;Dodavatelé", files[0]);
            Assert.Contains("<ZAZNAM><ID>1</ID><IC>25596641</IC><NAZEV_OSOBY>Alfa a.s.</NAZEV_OSOBY><ADRESA>Praha</ADRESA><DLUH>1000</DLUH>", files[1]);
        }

        [Fact]
        public void VatPayerEventsAreExportedToXmlAndCsv()
        {
            VatPayerEvent();
            string folder = FileProfiles("MIRModuleExportFileMailProfilesDPH");

            Run("Modul3_DPH_Start");

            string[] files = Files(folder);
            Assert.Contains("1;CZ25596641;Alfa a.s.;", files[0]);
            Assert.Contains("<ZAZNAM><ID>1</ID><DIC>CZ25596641</DIC><NAZEV_OSOBY>Alfa a.s.</NAZEV_OSOBY>", files[1]);
        }
    
        [Fact]
        public void InsolvencyEventsAreExportedToXmlAndCsv()
        {
            InsolvencyEvent();
            string folder = FileProfiles("MIRModuleExportFileMailProfiles");

            Run("Modul3_Start");

            string[] files = Files(folder);
            Assert.Contains("1;INS 1/2024;25596641;Alfa a.s.;5;Vyhláška;", files[0]);
            Assert.Contains("<ZAZNAM><ID>1</ID><SPIS_ZNACKA>INS 1/2024</SPIS_ZNACKA><IC>25596641</IC><NAZEV_OSOBY>Alfa a.s.</NAZEV_OSOBY>", files[1]);
        }
    
        [Fact]
        public void FoundEventsAreSentByEmail()
        {
            InsolvencyEvent();
            DebtorEvent();
            VatPayerEvent();
            string maildir = Path.Combine(data.Folder, "mail");
            using (Process smtp = Smtp(maildir, out int port))
            {
                foreach (string table in new[] { "MIRModuleExportFileMailProfiles", "MIRModuleExportFileMailProfilesDPH", "ZPModuleExportFileMailProfiles" })
                    Config("INSERT INTO " + table + " (ID, NAME, TYPE, EXPORT_WHEN, EXPORT_WHICH_EVENTS, EMAIL_FROM, EMAIL_TO, EMAIL_SUBJECT, EMAIL_SMTP, EMAIL_SMTP_ADDRESS, EMAIL_SMTP_PORT) " +
                        "VALUES (1, 'm', 1, 60, 0, 'monitoring@example.com', 'uzivatel@example.com', '{1}', 1, '127.0.0.1', {0})", port, table);
                try { Run("Modul3_Start"); Run("Modul3_DPH_Start"); Run("Modul3_ZP_Start"); }
                finally { smtp.Kill(); }
            }

            var mails = Directory.GetFiles(Path.Combine(maildir, "new")).Select(f => File.ReadAllText(f).Split(new[] { "\n\n" }, 2, System.StringSplitOptions.None))
                .ToDictionary(m => m[0].Split('\n').Single(l => l.StartsWith("Subject: ")).Substring(9), m => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(m[1])));
            Assert.Contains("Alfa a.s., I&#268;: 25596641, Spis. zna&#269;ka: INS 1/2024", mails["MIRModuleExportFileMailProfiles"]);
            Assert.Contains("DIČ: <strong>CZ25596641</strong>, Název: <strong>Alfa a.s.</strong>", mails["MIRModuleExportFileMailProfilesDPH"]);
            Assert.Contains("IČ: <strong>25596641</strong><br />Název: <strong>Alfa a.s.</strong><br />Dluh: <strong>1000</strong>", mails["ZPModuleExportFileMailProfiles"]);
        }
    }
}
