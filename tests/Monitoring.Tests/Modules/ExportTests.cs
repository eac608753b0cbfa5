/*
 * Runs the module 3 export entries against seeded events and checks what they produced. Each test
 * seeds events with the shared helpers, inserts profile rows into the module's config table
 * through Config, calls Run with the entry's name, and then reads the output. File output is read
 * from a folder for each table or profile. E-mail output is read from the maildir of a local SMTP
 * process started by Smtp, which is killed in a finally block before the messages are read. Tests
 * that switch AppSettings.AppType restore it in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;
using static Monitoring.Tests.Modules.ModulesData;

namespace Monitoring.Tests.Modules
{
    /// <summary>Module 3: the found events exported to XML and CSV files and by e-mail.</summary>
    public class ExportTests : ModulesTest
    {
        /// <summary>
        /// The base class receives the shared fixture, whose Folder gives each test a place for its
        /// output.
        /// </summary>
        public ExportTests(MonitoringData data) : base(data) { }

        /// <summary>Two file profiles of the module's table, XML and CSV, into a folder of their own.</summary>
        string FileProfiles(string table)
        {
            // The folder is named after the table, so the debtor, VAT and insolvency tests never
            // read each other's files.
            string folder = Path.Combine(data.Folder, table);
            Directory.CreateDirectory(folder);
            // Both rows are file profiles (TYPE 0) with EXPORT_WHICH_EVENTS 0. They differ only in
            // ID, format and target file, and the path is placed into the quoted FILEPATH value.
            Config("INSERT INTO " + table + " (ID, NAME, TYPE, FORMAT, FILEPATH, EXPORT_WHEN, EXPORT_WHICH_EVENTS) VALUES (1, 'x', 0, 'XML', '{0}', 60, 0)", Path.Combine(folder, "export.xml"));
            Config("INSERT INTO " + table + " (ID, NAME, TYPE, FORMAT, FILEPATH, EXPORT_WHEN, EXPORT_WHICH_EVENTS) VALUES (2, 'c', 0, 'CSV', '{0}', 60, 0)", Path.Combine(folder, "export.csv"));
            return folder;
        }

        /// <summary>The texts of the XML and the CSV file that the export wrote.</summary>
        static string[] Files(string folder)
        {
            // Ordered by extension, so ".csv" sorts before ".xml": files[0] is the CSV and
            // files[1] the XML, as the asserts index them.
            return Directory.GetFiles(folder).OrderBy(Path.GetExtension).Select(f => File.ReadAllText(f, AppSettings.Encoding)).ToArray();
        }

        [Fact]
        public void DebtorEventsAreExportedToXmlAndCsv()
        {
            DebtorEvent();
            string folder = FileProfiles("ZPModuleExportFileMailProfiles");

            // The events must be seeded and the profiles inserted before the run, since the export
            // reads both from the databases.
            Run("Modul3_ZP_Start");

            string[] files = Files(folder);
            // The CSV line is semicolon-separated, and the XML assert below checks the same
            // record's leading elements.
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
    
        /// <summary>An XML file profile of the insolvency events, all of them (0) or the new ones (1), into a folder of its own.</summary>
        string XmlProfile(int id, int which, string columns = "", string values = "")
        {
            // Each profile ID gets its own folder, and files left from an earlier run are deleted
            // so they cannot satisfy the asserts.
            string folder = Path.Combine(data.Folder, "MIRModuleExportFileMailProfiles" + id);
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(folder)) File.Delete(file);
            // The optional columns and values are appended to the insert as they stand. For
            // example, ", EXPORT_PERSON_CHANGE" and ", 0" add that column with 0. The placeholders
            // fill the ID, the path and the which-events value.
            Config("INSERT INTO MIRModuleExportFileMailProfiles (ID, NAME, TYPE, FORMAT, FILEPATH, EXPORT_WHEN, EXPORT_WHICH_EVENTS" + columns + ") VALUES ({0}, 'x', 0, 'XML', '{1}', 60, {2}" + values + ")", id, Path.Combine(folder, "export.xml"), which);
            return folder;
        }

        [Fact]
        public void APersonWatchedByBirthNumberIsExported()
        {
            // In PrivateData a watched person's birth number is kept in the subject's IC.
            MdbClient.ExecuteNonQuery("INSERT INTO Subjekty (SPISZNACKA, RC, NAZEVOSOBY, DRUHROLEVRIZENI, STATE) VALUES ('INS 2/2024', '8001011234', 'Novák', 'DLUŽNÍK', 'ACTIVE')", Monitoring.Databases.DataSubjekty.Subjekty.PathFull, "");
            DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, SKUPINA) VALUES (1, '8001011234', 'Novák', 1)");
            // The result's IDENTIFIKATOR is the same number as the watched subject's IC and the
            // subject's RC, which ties the three rows together.
            MdbClient.ExecuteNonQuery("INSERT INTO Vysledky (MYID, ID, ROWID, SPISZNACKA, TYP, TYPTEXT, CAS, PRECTENO, IDENTIFIKATOR) VALUES (1, 10, 10, 'INS 2/2024', 5, 'Vyhláška', #2024-03-05 14:30:05#, 0, '8001011234')", Monitoring.Databases.Vysledky.Vysledky.Path, "");
            // Links the result to group 1, the group of the watched subject.
            MdbClient.ExecuteNonQuery("INSERT INTO VysledkySkupiny (ID_VYSLEDEK, ID_SKUPINA) VALUES (1, 1)", Monitoring.Databases.Vysledky.Vysledky.Path, "");
            // Profile 1 takes all events and profile 2 only new ones, and the asserts require both
            // to export the case.
            string all = XmlProfile(1, 0), news = XmlProfile(2, 1);
            var appType = AppSettings.AppType;
            // Restored in the finally block, so later tests run under the original edition.
            AppSettings.AppType = AppSettings.AppTypeEnum.PrivateData;
            try { Run("Modul3_Start"); }
            finally { AppSettings.AppType = appType; }

            Assert.Contains("<SPIS_ZNACKA>INS 2/2024</SPIS_ZNACKA>", Files(all)[0]);
            Assert.Contains("<SPIS_ZNACKA>INS 2/2024</SPIS_ZNACKA>", Files(news)[0]);
        }

        [Fact]
        public void AProfileLeavingOutPersonChangesExportsTheChosenCaseStates()
        {
            InsolvencyEvent();
            // Gives the result the case state that the profile's filter row selects below.
            MdbClient.ExecuteNonQuery("UPDATE Vysledky SET DRUHSTAVRIZENI = 'KONKURS'", Monitoring.Databases.Vysledky.Vysledky.Path, "");
            string folder = XmlProfile(1, 0, ", EXPORT_PERSON_CHANGE", ", 0");
            Config("INSERT INTO MIRModuleExportFileMailCaseStates (ID, PROFILE_ID, STATE) VALUES (1, 1, 'KONKURS')");

            // A failing export query used to be retried for ever: the run is given a minute.
            Exception error = null;
            // The run is on a background thread, so a run that never ends cannot keep the test
            // process alive. Record.Exception keeps any exception for the assert on the test
            // thread.
            var run = new Thread(() => error = Record.Exception(() => Run("Modul3_Start"))) { IsBackground = true };
            run.Start();
            // Join returns false when the minute passes first, which fails the test with this
            // message.
            Assert.True(run.Join(TimeSpan.FromMinutes(1)), "Modul3_Start did not end");
            Assert.Null(error);
            Assert.Contains("<SPIS_ZNACKA>INS 1/2024</SPIS_ZNACKA>", Files(folder)[0]);
        }

        [Fact]
        public void AMessageOfTheExtendedEditionIsSentWhenItsLastGroupComparesNothing()
        {
            // In FullDataExtended the groups' rows gather in one message, which the last group finishes.
            MdbClient.ExecuteNonQuery("INSERT INTO Subjekty (SPISZNACKA, IC, NAZEVOSOBY, DRUHROLEVRIZENI, STATE) VALUES ('INS 2/2024', '25596641', 'Alfa a.s.', 'DLUŽNÍK', 'ACTIVE')", Monitoring.Databases.DataSubjekty.Subjekty.PathFull, "");
            // Turns on COMPARE_IC for every group already present, before group 2 is added.
            MdbClient.ExecuteNonQuery("UPDATE Skupiny SET COMPARE_IC = 1", SledovaneSubjektyPath, "");
            // Group 2 has no subjects, so it is the last group and has nothing to compare.
            MdbClient.ExecuteNonQuery("INSERT INTO Skupiny (ID, ID_UZIVATEL, NAZEV) VALUES (2, 1, 'Odběratelé')", SledovaneSubjektyPath, "");
            DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, SKUPINA) VALUES (1, '25596641', 'Alfa', 1)");
            MdbClient.ExecuteNonQuery("INSERT INTO Vysledky (MYID, ID, ROWID, SPISZNACKA, TYP, TYPTEXT, CAS, PRECTENO, IDENTIFIKATOR) VALUES (1, 10, 10, 'INS 2/2024', 5, 'Vyhláška', #2024-03-05 14:30:05#, 0, '25596641')", Monitoring.Databases.Vysledky.Vysledky.Path, "");
            string maildir = Path.Combine(data.Folder, "mail2");
            var appType = AppSettings.AppType;
            AppSettings.AppType = AppSettings.AppTypeEnum.FullDataExtended;
            // Smtp starts the server process and reports its port, which goes into the profile.
            using (Process smtp = Smtp(maildir, out int port))
            {
                // TYPE 1 with the e-mail columns, where the file profiles above use 0. Without an
                // EMAIL_SUBJECT value, the test looks at the single message regardless of its
                // subject.
                Config("INSERT INTO MIRModuleExportFileMailProfiles (ID, NAME, TYPE, EXPORT_WHEN, EXPORT_WHICH_EVENTS, EMAIL_FROM, EMAIL_TO, EMAIL_SMTP, EMAIL_SMTP_ADDRESS, EMAIL_SMTP_PORT) " +
                    "VALUES (1, 'm', 1, 60, 0, 'monitoring@example.com', 'uzivatel@example.com', 1, '127.0.0.1', {0})", port);
                try { Run("Modul3_Start"); }
                finally { smtp.Kill(); AppSettings.AppType = appType; }
            }

            // Single also fails when the rows were sent as more than one message. The body is
            // checked with its characters as HTML entities.
            Assert.Contains("Spis. zna&#269;ka: INS 2/2024", Mails(maildir).Values.Single());
        }

        /// <summary>The messages that the SMTP server kept in the maildir: their bodies by subject.</summary>
        static System.Collections.Generic.Dictionary<string, string> Mails(string maildir)
        {
            // Each message file is split at its first blank line into headers and body. The key is
            // the Subject header after its 9-character prefix, and the body is decoded from base64
            // as UTF-8. ToDictionary throws on a repeated subject, so each message must have its
            // own subject.
            return Directory.GetFiles(Path.Combine(maildir, "new")).Select(f => File.ReadAllText(f).Split(new[] { "\n\n" }, 2, System.StringSplitOptions.None))
                .ToDictionary(m => m[0].Split('\n').Single(l => l.StartsWith("Subject: ")).Substring(9), m => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(m[1])));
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
                // Each table gets profile 1 with its own name as the subject, so the messages can
                // be looked up by table below.
                foreach (string table in new[] { "MIRModuleExportFileMailProfiles", "MIRModuleExportFileMailProfilesDPH", "ZPModuleExportFileMailProfiles" })
                    Config("INSERT INTO " + table + " (ID, NAME, TYPE, EXPORT_WHEN, EXPORT_WHICH_EVENTS, EMAIL_FROM, EMAIL_TO, EMAIL_SUBJECT, EMAIL_SMTP, EMAIL_SMTP_ADDRESS, EMAIL_SMTP_PORT) " +
                        "VALUES (1, 'm', 1, 60, 0, 'monitoring@example.com', 'uzivatel@example.com', '{1}', 1, '127.0.0.1', {0})", port, table);
                // The three modules run in turn against the same server, so all three messages
                // land in one maildir.
                try { Run("Modul3_Start"); Run("Modul3_DPH_Start"); Run("Modul3_ZP_Start"); }
                finally { smtp.Kill(); }
            }

            var mails = Mails(maildir);
            Assert.Contains("Alfa a.s., I&#268;: 25596641, Spis. zna&#269;ka: INS 1/2024", mails["MIRModuleExportFileMailProfiles"]);
            Assert.Contains("DIČ: <strong>CZ25596641</strong>, Název: <strong>Alfa a.s.</strong>", mails["MIRModuleExportFileMailProfilesDPH"]);
            Assert.Contains("IČ: <strong>25596641</strong><br />Název: <strong>Alfa a.s.</strong><br />Dluh: <strong>1000</strong>", mails["ZPModuleExportFileMailProfiles"]);
        }
    }
}
