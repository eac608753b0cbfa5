using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ADISREGParser;
using Xunit;

namespace Monitoring.Tests.ADISREGParser
{
    /// <summary>
    /// Runs the register stand-in (stubs/server, adis_service.py) on a free port with a temporary data
    /// folder holding two payers, and points the app settings AdisRegURL and AdisRwsURL at it.
    /// </summary>
    /// <remarks>
    /// One domain serves the whole collection and is never unloaded: unloading a domain whose
    /// SQLite connections (the Jet stand-in) were used can crash Mono.
    /// </remarks>
    public sealed class AdisRegister : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "adis" + Guid.NewGuid().ToString("N"));
        readonly Process server;
        readonly AppDomain domain;

        const string Payers = @"[
 {""dic"": ""12345678"", ""typ"": ""právnická osoba"", ""nazev"": ""Alfa s.r.o."", ""adresa"": [""Dlouhá 1"", ""110 00 Praha 1""],
  ""fu"": {""nazev"": ""FÚ pro Prahu"", ""adresa"": ""Štěpánská 28"", ""cislo"": ""451"", ""od"": ""2010-01-01""},
  ""registrace"": [{""typ"": ""Plátce"", ""od"": ""2010-01-01""}],
  ""ucty"": [{""predcisli"": ""19"", ""cislo"": ""123457"", ""kodBanky"": ""0100"", ""od"": ""2015-01-01""}]},
 {""dic"": ""87654321"", ""nazev"": ""Beta a.s."", ""adresa"": [""Krátká 2""], ""nespolehlivy"": ""ANO"", ""nespolehlivy_od"": ""2020-03-05"",
  ""registrace"": [{""typ"": ""Plátce"", ""od"": ""2011-02-01"", ""do"": ""2021-01-01""}]}]";

        public AdisRegister()
        {
            Directory.CreateDirectory(Data);
            File.WriteAllText(Path.Combine(Data, "adis.json"), Payers, new UTF8Encoding(false));
            server = StandInServer.Start(Data, out int port);
            string url = "http://127.0.0.1:" + port;

            // The program reads the register's URLs from its app.config. Mono reads that file once per
            // domain and, outside the first domain, loses appSettings once System.Web is used: a copy
            // of the runner's config gets the URLs and a fresh domain runs the tests.
            string file = Path.Combine(Data, "adis.config");
            File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, file);
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
            foreach (string key in new[] { "AdisRegURL", "AdisRwsURL" })
            {
                config.AppSettings.Settings.Remove(key);
                config.AppSettings.Settings.Add(key, url);
            }
            config.Save();
            domain = AppDomain.CreateDomain("adis", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            domain.SetData("DataFolder", Data);
            domain.SetData("URL", url);
        }

        /// <summary>Runs a test in that domain; a failure comes back as its text.</summary>
        public void Run(CrossAppDomainDelegate test)
        {
            var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
            string failure = runner.Run(test);
            if (failure != null) Assert.Fail(failure);
        }

        class Runner : MarshalByRefObject
        {
            public string Run(CrossAppDomainDelegate test)
            {
                // The test's thread runs no message loop. A control that the program creates on it would
                // install the Windows Forms context there, and Mono's HttpWebRequest, waited on through
                // BeginGetResponse, posts its continuations to that context: the request hangs until its timeout.
                System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
                try { test(); return null; }
                catch (Exception e) { return e.ToString(); }
            }
        }

        /// <summary>The controller as the program makes it: from its own folder, with a FLAG, on a Czech thread.</summary>
        public static Control NewControl(string flag = "TESTFLAG")
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("cs-CZ");
            return new Control(AppDomain.CurrentDomain.BaseDirectory, flag) { DataFolder = (string)AppDomain.CurrentDomain.GetData("DataFolder") };
        }

        public void Dispose()
        {
            server.Kill();
            Main.MonitoringData.Delete(Data);
        }
    }

    [CollectionDefinition("AdisRegister")]
    public class AdisRegisterCollection : ICollectionFixture<AdisRegister> { }

    /// <summary>The HTTP stand-in for outside servers (stubs/server/server.py).</summary>
    public static class StandInServer
    {
        /// <summary>Starts it on a free port of 127.0.0.1, serving from the given data folder.</summary>
        public static Process Start(string dataFolder, out int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.py"))) dir = Path.GetDirectoryName(dir);
            Process server = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" --port {1} --data \"{2}\"",
                Path.Combine(dir, "stubs", "server", "server.py"), port, dataFolder)) { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();
            return server;
        }
    }
}
