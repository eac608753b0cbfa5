/*
 * Runs the program's DPH check and its SMS sending against the VAT register of the shared
 * AdisRegister fixture, then reads what lands in the VysledkyDPH results database. Every fact
 * hands a static body to AdisRegister.Run, and each body starts with Watch. On its first call in
 * the domain, Watch moves the program's data root into the fixture's folder, creates and checks
 * the databases, sets the licence and connection values and adds the two watched payers. Later
 * calls return at once, so all bodies share one set of databases and see each other's rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Monitoring.Tests.ADISREGParser;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;

namespace Monitoring.Tests.EventsUpdateTests
{
    /// <summary>
    /// The DPH check against the VAT register's stand-in (AdisRegister: Alfa reliable with an account,
    /// Beta unreliable, both watched in the first group) and the SMS list of new unreliable payers (the
    /// second group). They run in the register's domain, whose app.config points ADISREGParser at the
    /// stand-in, with the program's databases in that domain's own data folder.
    /// </summary>
    [Collection("AdisRegister")]
    public class DPHTests
    {
        readonly AdisRegister register;
        public DPHTests(AdisRegister register) { this.register = register; }

        static string VysledkyDPH => Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path;

        /// <summary>The program's databases with Alfa and Beta watched in its first group, behind the licence check.</summary>
        static void Watch()
        {
            // The data root ends in BusinessDPH only after an earlier call set it, so the setup
            // runs once per domain.
            if (ApplicationFolders.CommonApplicationData.Root.EndsWith("BusinessDPH")) return;
            // The register's URLs are read before System.Web (the SMS list, the HTML form) empties the app settings.
            string url = (string)AppDomain.CurrentDomain.GetData("URL");
            // Forces ADISREGParser.Control's class constructor to run now, while the app settings
            // are still filled.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ADISREGParser.Control).TypeHandle);
            ApplicationFolders.CommonApplicationData.Root = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataFolder"), "BusinessDPH");
            BeforeRun.BeforeRun.checkFolders();
            // CheckAll reports failure through its result and keeps the reason in Ex, which is
            // thrown so the test shows it.
            if (!BeforeRun.BeforeRun.CheckAll()) throw BeforeRun.BeforeRun.Ex;
            // Both the licence server address and the connection check page point at the local
            // server.
            Communications.Server_syleLin = global::Communication.Internet.CheckConnectionPage = url + "/monitoringapp/";
            // Authorization never expires, and the private static identifier limit is set to 100
            // by reflection because it is not public.
            syleLinServer.AuthorizedUntil = DateTime.MaxValue;
            // Raises the number of parallel connections to one host above the framework default of
            // two.
            System.Net.ServicePointManager.DefaultConnectionLimit = 50;
            typeof(Licences).GetField("valMDPHMaximumIdentifiers", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 100);
            // HASH records the import a watched row came from, and the quick check selects by it.
            DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("INSERT INTO SledovaneSubjektyDPH (ID, DIC, NAZEV, SKUPINA, HASH) VALUES (1, 'CZ12345678', 'Alfa', 1, 'IMPORT1')");
            DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("INSERT INTO SledovaneSubjektyDPH (ID, DIC, NAZEV, SKUPINA, HASH) VALUES (2, 'CZ87654321', 'Beta', 1, 'IMPORT2')");
        }

        static void AssertFound()
        {
            // Query joins columns with spaces and rows with semicolons. Only current rows
            // (HISTORIE = 0) of group 1 are compared.
            Assert.Equal("CZ12345678 NE;CZ87654321 ANO", Query("SELECT DIC, NESPOLEHLIVY_PLATCE FROM SubjektyDPH WHERE HISTORIE = 0 AND ID_SKUPINY = 1 ORDER BY DIC", VysledkyDPH));
            // The account number is stored padded to ten digits.
            Assert.Equal("CZ12345678 0000123457 0100", Query("SELECT DIC, CISLO, KODBANKY FROM UctyDPH", VysledkyDPH));
        }

        [Fact]
        public void PayersAreCheckedInTheRegisterAndRecoveredFromTheSavedAnswers()
        {
            register.Run(PayersAreCheckedInTheRegisterAndRecoveredFromTheSavedAnswersIn);
        }

        static void PayersAreCheckedInTheRegisterAndRecoveredFromTheSavedAnswersIn()
        {
            Watch();
            Call("RunDphPart", 1, "", "");
            AssertFound();
            // After the first run, every watched payer must have LAST_UPDATE set.
            Assert.Equal("0", Query("SELECT COUNT(*) FROM SledovaneSubjektyDPH WHERE LAST_UPDATE IS NULL", VysledkyDPH));

            // The result tables are emptied so that the second run has to rebuild the same rows on
            // its own.
            MdbClient.ExecuteNonQuery("DELETE FROM SubjektyDPH", VysledkyDPH, "");
            MdbClient.ExecuteNonQuery("DELETE FROM UctyDPH", VysledkyDPH, "");
            Call("RunDphPart", 3, "", "");
            AssertFound();
        }

        [Fact]
        public void AnAnswerMissingAPayerEnds()
        {
            register.Run(AnAnswerMissingAPayerEndsIn);
        }

        static void AnAnswerMissingAPayerEndsIn()
        {
            Watch();
            // The register answers the DIČ "CZ" with no payer: such an answer used to be asked again for ever.
            DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("INSERT INTO SledovaneSubjektyDPH (ID, DIC, NAZEV, SKUPINA, HASH) VALUES (30, 'CZ', 'Prázdné', 1, 'IMPORT3')");
            Exception error = null;
            // A background thread turns an endless loop into a one-minute timeout instead of a
            // hung run, and Record.Exception carries any throw back to this thread.
            var run = new System.Threading.Thread(() => error = Record.Exception(() => Call("RunDphPart", 1, "", ""))) { IsBackground = true };
            run.Start();
            Assert.True(run.Join(TimeSpan.FromMinutes(1)), "RunDphPart did not end");
            Assert.Null(error);
            // EndsWith is used because the bare "CZ" row sorts before both payers.
            Assert.EndsWith("CZ12345678 NE;CZ87654321 ANO", Query("SELECT DIC, NESPOLEHLIVY_PLATCE FROM SubjektyDPH WHERE HISTORIE = 0 AND ID_SKUPINY = 1 ORDER BY DIC", VysledkyDPH));
        }

        [Fact]
        public void QuickCheckChecksOnlyTheImportAndWritesItsFile()
        {
            register.Run(QuickCheckChecksOnlyTheImportAndWritesItsFileIn);
        }

        static void QuickCheckChecksOnlyTheImportAndWritesItsFileIn()
        {
            Watch();
            // IMPORT2 is the HASH of 87654321, so only that payer may appear in the CSV.
            Call("RunDphPart", 5, "IMPORT2", "");
            string file = Directory.GetFiles(ApplicationFolders.CommonApplicationData.ApplicationExportDataDPH, "RychleProvereni_*.csv").Single();
            string csv = File.ReadAllText(file);
            Assert.Contains("CZ87654321", csv);
            Assert.DoesNotContain("CZ12345678", csv);
        }

        [Fact]
        public void NewUnreliablePayersAreSentOnceBySms()
        {
            register.Run(NewUnreliablePayersAreSentOnceBySmsIn);
        }

        static void NewUnreliablePayersAreSentOnceBySmsIn()
        {
            Watch();
            string results = Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path;
            // Group 2 is switched to sending SMS, and 87654321 is both watched in it and stored
            // there as unreliable, with ODESLANA_SMS left unset.
            DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("UPDATE SkupinyDPH SET SEND_SMS = 1 WHERE ID = 2");
            DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("INSERT INTO SledovaneSubjektyDPH (ID, DIC, NAZEV, SKUPINA) VALUES (3, 'CZ87654321', 'Beta', 2)");
            MdbClient.ExecuteNonQuery("INSERT INTO SubjektyDPH (DIC, DIC_JOIN, NAZEV, NESPOLEHLIVY_PLATCE, ID_SKUPINY) VALUES ('CZ87654321', 'CZ87654321', 'Beta a.s.', 'ANO', 2)", results, "");

            // It is called twice, yet the file must hold exactly one entry, and the row ends with
            // ODESLANA_SMS = 1.
            EventsUpdate.SendDphSMS();
            EventsUpdate.SendDphSMS();

            string sent = File.ReadAllText(Path.Combine((string)AppDomain.CurrentDomain.GetData("DataFolder"), "sms.json"));
            Assert.Equal("[{\"DIC\": \"CZ87654321\", \"NAZEV\": \"Beta a.s.\", \"SKUPINA\": \"2\"}]", sent);
            Assert.Equal("1", Query("SELECT ODESLANA_SMS FROM SubjektyDPH WHERE ID_SKUPINY = 2", results));
        }
    }
}
