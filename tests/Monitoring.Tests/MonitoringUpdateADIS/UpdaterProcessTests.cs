/*
 * Runs the ADIS updater as a separate Mono process on a copy of the built program folder and
 * checks its console output and its files. The constructor copies the build into a fresh temporary
 * folder, overwrites ADISREGParser.dll with the text old and points the config's DataPath into
 * that folder; Dispose deletes the folder. With ADISREGParser.update.dll present, the updater must
 * swap the parser in, delete the update file and start Monitoring.exe again, which is found
 * through /proc. Without it, the updater must prompt, wait for Enter and leave the parser alone.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Monitoring.Tests.MonitoringUpdateADIS
{
    public class UpdaterProcessTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test, as xUnit makes one instance per test.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "updadis-" + Guid.NewGuid().ToString("N"));

        // The program folder as the build leaves it (Monitoring/bin/<configuration>/net48), beside the tests' own.
        static readonly string program = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../Monitoring/bin",
            Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'))), "net48"));

        public UpdaterProcessTests()
        {
            Directory.CreateDirectory(dir);
            // With tests built in bin/Debug/net48, the copy comes from Monitoring/bin/Debug/net48:
            // the configuration name is taken from the tests' own output path.
            foreach (string file in Directory.GetFiles(program)) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            // The text old marks the parser as outdated, so a swap shows up as the real bytes and
            // no swap as old.
            File.WriteAllText(Path.Combine(dir, "ADISREGParser.dll"), "old");
            // the restarted program keeps its data in the test's folder
            string config = Path.Combine(dir, "Monitoring.exe.config");
            // The replacement only takes effect where the copied config has DataPath with an empty
            // value; otherwise the file is written back unchanged.
            File.WriteAllText(config, File.ReadAllText(config).Replace("<add key=\"DataPath\" value=\"\"", "<add key=\"DataPath\" value=\"" + Path.Combine(dir, "data") + "\""));
        }

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>The processes running the program of the test's folder.</summary>
        int[] Programs() => Directory.GetDirectories("/proc").Select(p => Path.GetFileName(p)).Where(p => p.All(char.IsDigit))
            .Where(p => { try { return File.ReadAllText("/proc/" + p + "/cmdline").Contains(Path.Combine(dir, "Monitoring.exe")); } catch (IOException) { return false; } catch (UnauthorizedAccessException) { return false; } })
            .Select(int.Parse).ToArray();

        /// <summary>
        /// The updater runs with the test folder as its working directory, with input and output
        /// redirected so the tests can read its prompt and answer it.
        /// </summary>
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
            Assert.True(File.Exists(Path.Combine(program, "MonitoringUpdateADIS.exe")));
            // The real parser, copied in as the update file, is what the updater should put in
            // place of old.
            File.Copy(Path.Combine(program, "ADISREGParser.dll"), Path.Combine(dir, "ADISREGParser.update.dll"));
            using (var p = Start())
            {
                // the restarted program holds the updater's output open: read up to the updater's own line
                string line;
                while (!(line = p.StandardOutput.ReadLine()).Contains("úspěšně dokončena")) { }
                // Up to 20 seconds for the updater itself to exit.
                Assert.True(p.WaitForExit(20000));
            }
            Assert.Equal(File.ReadAllBytes(Path.Combine(program, "ADISREGParser.dll")), File.ReadAllBytes(Path.Combine(dir, "ADISREGParser.dll")));
            Assert.False(File.Exists(Path.Combine(dir, "ADISREGParser.update.dll")));
            // the program of that folder, started again
            int[] started = Programs();
            // Polls up to 50 times at 100 ms, five seconds in all, for the restarted program to
            // appear.
            for (int i = 0; i < 50 && started.Length == 0; i++, started = Programs())
                System.Threading.Thread.Sleep(100);
            // The found processes are killed before the assertion, so none is left running once
            // the test ends.
            foreach (int id in started) Process.GetProcessById(id).Kill();
            Assert.NotEmpty(started);
        }

        [Fact]
        public void WithoutUpdateItSaysSoAndWaitsForEnter()
        {
            using (var p = Start())
            {
                string line;
                // A null line means the output ended before the prompt, which fails the assertion
                // instead of looping on.
                while ((line = p.StandardOutput.ReadLine()) != "Stiskněte Enter")
                    Assert.NotNull(line);
                // Still running 500 ms after the prompt shows that the updater is waiting for
                // input.
                Assert.False(p.WaitForExit(500));
                p.StandardInput.WriteLine();
                Assert.True(p.WaitForExit(20000));
            }
            // Without an update file, the parser keeps the text that the constructor wrote.
            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "ADISREGParser.dll")));
        }
    }
}
