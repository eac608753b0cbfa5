using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Monitoring.Tests.MonitoringUpdateADIS
{
    public class UpdaterProcessTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "updadis-" + Guid.NewGuid().ToString("N"));

        public UpdaterProcessTests()
        {
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MonitoringUpdateADIS.exe"), Path.Combine(dir, "MonitoringUpdateADIS.exe"));
            File.WriteAllText(Path.Combine(dir, "ADISREGParser.dll"), "old");
        }

        public void Dispose() => Directory.Delete(dir, true);

        Process Start()
        {
            var info = new ProcessStartInfo("mono", "MonitoringUpdateADIS.exe")
            {
                WorkingDirectory = dir, UseShellExecute = false,
                RedirectStandardInput = true, RedirectStandardOutput = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            };
            // Mono writes the console in the locale's encoding.
            info.EnvironmentVariables["LC_ALL"] = "C.UTF-8";
            return Process.Start(info);
        }

        [Fact]
        public void SwapsInTheUpdateAndStartsMonitoring()
        {
            File.WriteAllText(Path.Combine(dir, "ADISREGParser.update.dll"), "new");
            // The program to restart: a placeholder that leaves a mark when started.
            File.WriteAllText(Path.Combine(dir, "monitoring.exe"), "#!/bin/sh\ntouch started\n");
            Process.Start("chmod", $"+x \"{Path.Combine(dir, "monitoring.exe")}\"").WaitForExit();
            using (var p = Start())
            {
                Assert.Contains("úspěšně dokončena", p.StandardOutput.ReadToEnd());
                Assert.True(p.WaitForExit(20000));
            }
            Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "ADISREGParser.dll")));
            Assert.False(File.Exists(Path.Combine(dir, "ADISREGParser.update.dll")));
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "started")); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(Path.Combine(dir, "started")));
        }

        [Fact]
        public void WithoutUpdateItSaysSoAndWaitsForEnter()
        {
            using (var p = Start())
            {
                string line;
                while ((line = p.StandardOutput.ReadLine()) != "Stiskněte Enter")
                    Assert.NotNull(line);
                Assert.False(p.WaitForExit(500));
                p.StandardInput.WriteLine();
                Assert.True(p.WaitForExit(20000));
            }
            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "ADISREGParser.dll")));
        }
    }
}
