using System;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using System.Text;
using Monitoring.Tests.EventsUpdateTests;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.Modules.ModulesData;

namespace Monitoring.Tests.Modules
{
    /// <summary>
    /// The import and export modules behind their licence check: the licence server refuses, so the
    /// module licences and their caps are set as a granted licence would set them, and the modules are
    /// started as the events update starts them, with profile rows that the tests put into Config.mdb.
    /// </summary>
    [Collection("Monitoring")]
    public abstract class ModulesTest : EventsUpdateTest, IDisposable
    {
        protected ModulesTest(MonitoringData data) : base(data) { Clear(); Licence(10); EventsUpdate.CommonErrors.Clear(); }
        void IDisposable.Dispose() { Clear(); Licence(0); Dispose(); }

        /// <summary>
        /// Empties the watched subjects, the results and the module profiles; each module keeps only
        /// its first list and group, Dodavatelé.
        /// </summary>
        static void Clear()
        {
            foreach (string suffix in new[] { "", "DPH", "ZP", "Central" })
            {
                string path = new[] { SledovaneSubjektyPath, SledovaneSubjektyDPHPath, SledovaneSubjektyZPPath, SledovaneSubjektyCentralPath }[suffix.Length == 0 ? 0 : suffix == "DPH" ? 1 : suffix == "ZP" ? 2 : 3];
                foreach (string table in new[] { "SledovaneSubjekty", "Ucty", "ImportFromCentralGroups", "Skupiny", "Uzivatele" })
                    MdbClient.ExecuteNonQuery("DELETE FROM " + table + suffix, path, "");
                MdbClient.ExecuteNonQuery("INSERT INTO Uzivatele" + suffix + " (ID, NAZEV) VALUES (1, 'Uživatel 1')", path, "");
                MdbClient.ExecuteNonQuery("INSERT INTO Skupiny" + suffix + " (ID, ID_UZIVATEL, NAZEV) VALUES (1, 1, 'Dodavatelé')", path, "");
            }
            foreach (string table in new[] { "Vysledky", "VysledkySkupiny", "SubjektyDPH", "UctyDPH", "VysledkyZP" })
                foreach (string path in new[] { Monitoring.Databases.Vysledky.Vysledky.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyZP.VysledkyZP.Path })
                    MdbClient.ExecuteNonQuery("DELETE FROM " + table, path, "");
            foreach (PropertyInfo table in typeof(Monitoring.Databases.Config.TablesDefinition).GetProperties())
                if (table.Name.Contains("Module")) MdbClient.ExecuteNonQuery("DELETE FROM " + table.Name, Monitoring.Databases.Config.Config.Path, "");
        }
    }

    static class ModulesData
    {
        public static string SledovaneSubjektyPath => Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path;

        public static string SledovaneSubjektyDPHPath => Monitoring.Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path;
        public static string SledovaneSubjektyCentralPath => Monitoring.Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path;
        public static string SledovaneSubjektyZPPath => Monitoring.Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path;

        /// <summary>Starts a module as the events update does; the problems it reports fail the test.</summary>
        public static void Run(string module)
        {
            EventsUpdateData.Call(module);
            Assert.True(EventsUpdate.CommonErrors.Count == 0, string.Join("; ", EventsUpdate.CommonErrors.Select(e => e.Exception.ToString())));
        }

        /// <summary>An event of the insolvency register found for Alfa, watched in the first group.</summary>
        public static void InsolvencyEvent()
        {
            string results = Monitoring.Databases.Vysledky.Vysledky.Path;
            MdbClient.ExecuteNonQuery("INSERT INTO Subjekty (SPISZNACKA, IC, NAZEVOSOBY, DRUHROLEVRIZENI, STATE) VALUES ('INS 1/2024', '25596641', 'Alfa a.s.', 'DLUŽNÍK', 'ACTIVE')", Monitoring.Databases.DataSubjekty.Subjekty.Path, "");
            DBMonitoring.SledovaneSubjekty.ExecuteNonQuery("INSERT INTO SledovaneSubjekty (ID, IC, NAZEV, SKUPINA) VALUES (1, '25596641', 'Alfa', 1)");
            MdbClient.ExecuteNonQuery("INSERT INTO Vysledky (MYID, ID, ROWID, SPISZNACKA, TYP, TYPTEXT, CAS, PRECTENO, IDENTIFIKATOR) VALUES (1, 10, 10, 'INS 1/2024', 5, 'Vyhláška', #2024-03-05 14:30:05#, 0, '25596641')", results, "");
            MdbClient.ExecuteNonQuery("INSERT INTO VysledkySkupiny (ID_VYSLEDEK, ID_SKUPINA) VALUES (1, 1)", results, "");
        }

        /// <summary>A debt of Alfa, watched in the first group, found in the ZP debtor list.</summary>
        public static void DebtorEvent()
        {
            DBMonitoring.SledovaneSubjektyZP.ExecuteNonQuery("INSERT INTO SledovaneSubjektyZP (ID, IC, NAZEV, SKUPINA) VALUES (1, '25596641', 'Alfa', 1)");
            MdbClient.ExecuteNonQuery("INSERT INTO VysledkyZP (ROWID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS, STATUS_TEXT, PRECTENO) VALUES (7, '25596641', 'Alfa a.s.', 'Praha', 1000, 'VZP', 'ACTIVE', 'dlužník', 0)", Monitoring.Databases.VysledkyZP.VysledkyZP.Path, "");
        }

        /// <summary>Alfa, watched in the first group, found an unreliable VAT payer.</summary>
        public static void VatPayerEvent()
        {
            DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("INSERT INTO SledovaneSubjektyDPH (ID, DIC, DIC_ORIGINAL, NAZEV, SKUPINA) VALUES (1, 'CZ25596641', 'CZ25596641', 'Alfa', 1)");
            MdbClient.ExecuteNonQuery("INSERT INTO SubjektyDPH (DIC, DIC_ORIGINAL, DIC_JOIN, NAZEV, NESPOLEHLIVY_PLATCE, HISTORIE, PRECTENO, ID_SKUPINY, CAS) VALUES ('CZ25596641', 'CZ25596641', 'CZ25596641', 'Alfa a.s.', 'ANO', 0, 0, 1, #2024-03-05 10:00:00#)", Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, "");
        }

        /// <summary>PostgreSQL over ODBC, as .ci/run sets it up, by the driver name the program writes.</summary>
        public const string OdbcProfile = "PRIPOJENI_TYP_SPOJENI, PRIPOJENI_TYP_SERVERU, PRIPOJENI_ADRESA, PRIPOJENI_DATABAZE, PRIPOJENI_UZIV_JMENO, PRIPOJENI_HESLO";
        public const string OdbcConnectionString = "Driver={PostgreSQL};Server=127.0.0.1;Port=5432;Database=monitoring;Uid=monitoring;Pwd=monitoring";
        public const string OdbcProfileValues = "1, 5, '127.0.0.1', 'monitoring', 'monitoring', 'monitoring'";

        /// <summary>Runs the statements in the other database; the rows of the last, as Query gives them.</summary>
        public static string Odbc(params string[] sql)
        {
            using (var connection = new OdbcConnection(OdbcConnectionString))
            {
                connection.Open();
                var table = new DataTable();
                foreach (string statement in sql)
                {
                    table = new DataTable();
                    new OdbcDataAdapter(statement, connection).Fill(table);
                }
                return string.Join(";", table.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
            }
        }

        /// <summary>
        /// Debian's aiosmtpd on 127.0.0.1 at a free port, keeping each message it gets as a file in
        /// the maildir.
        /// </summary>
        public static Process Smtp(string maildir, out int port)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Process smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", string.Format("-m aiosmtpd -n -l 127.0.0.1:{0} -c aiosmtpd.handlers.Mailbox \"{1}\"", port, maildir)) { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            return smtp;
        }

        public static void Licence(int maximum)
        {
            foreach (FieldInfo field in typeof(Licences).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (field.Name.StartsWith("val") && field.FieldType == typeof(int) && field.Name.Contains("Maximum")) field.SetValue(null, maximum);
        }

        public static void Config(string sql, params object[] args)
        {
            DatabaseResult result = MdbClient.ExecuteNonQuery(string.Format(sql, args), Monitoring.Databases.Config.Config.Path, "");
            if (result.State != DatabaseResult.StateEnum.Ok) throw result.Exception;
        }

        public static string Csv(MonitoringData data, string name, params string[] lines)
        {
            string path = Path.Combine(data.Folder, name);
            File.WriteAllText(path, string.Join("\r\n", lines), new UTF8Encoding(false));
            return path;
        }
    }
}
