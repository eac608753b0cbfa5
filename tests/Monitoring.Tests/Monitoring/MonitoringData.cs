using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Communication;
using Xunit;

namespace Monitoring.Tests.Main
{
    /// <summary>
    /// The program's data folder in a temporary directory and the vendor server's stand-in
    /// (stubs/server) on 127.0.0.1 with a data folder of its own. The program's database paths are
    /// fixed on first use, so all the tests of this collection share the one data folder, which the
    /// start-up checks (BeforeRun) prepare here as the program does. The collection runs alone, as
    /// the databases' connection pool is shared by the whole process.
    /// </summary>
    public sealed class MonitoringData : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "mon" + Guid.NewGuid().ToString("N"));
        public readonly string ServerData;
        public readonly bool FirstCheck;
        readonly Process server;

        public MonitoringData()
        {
            ServerData = Path.Combine(Folder, "server");
            Directory.CreateDirectory(ServerData);
            ApplicationFolders.CommonApplicationData.Root = Path.Combine(Folder, "BusinessData");

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.py"))) dir = Path.GetDirectoryName(dir);
            server = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" --port {1} --data \"{2}\"",
                Path.Combine(dir, "stubs", "server", "server.py"), port, ServerData)) { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();
            Communications.Server_syleLin = Internet.CheckConnectionPage = "http://127.0.0.1:" + port + "/monitoringapp/";

            BeforeRun.BeforeRun.checkFolders();
            FirstCheck = BeforeRun.BeforeRun.CheckAll();
        }

        public void Dispose()
        {
            server.Kill();
            Delete(Folder);
        }

        /// <summary>
        /// Deletes a data folder of the program. ProxyIniHandler's watcher writes proxy.config again
        /// when it is deleted: the folder is moved away first, so the watcher finds no folder to write to.
        /// </summary>
        public static void Delete(string folder)
        {
            string gone = folder + ".deleted";
            Directory.Move(folder, gone);
            Directory.Delete(gone, true);
        }
    }

    [CollectionDefinition("Monitoring", DisableParallelization = true)]
    public class MonitoringCollection : ICollectionFixture<MonitoringData> { }
}
