/*
 * Runs the AutoUpdater against zips built on the fly. In the first test it runs as a separate mono
 * process that unpacks an update into a fresh program folder. In the second it runs in-process as
 * Form1 with a truncated zip, to check that the form shows the error and writes nothing.
 * NewProgramFolder also sets the static Files.ExecutionDirectory for the in-process case, and Zip
 * writes update.zip beside the app folder rather than inside it, so the archive itself never
 * counts among the written entries.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using AutoUpdater;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Monitoring.Tests.AutoUpdater
{
    public class UpdaterTests
    {
        // Every test gets its own program folder; the update zip lies beside it.
        private static string NewProgramFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "au-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "app"));
            Files.ExecutionDirectory = Path.Combine(dir, "app");
            return dir;
        }

        private static string Zip(string dir, params string[] entries)
        {
            string path = Path.Combine(dir, "update.zip");
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
                foreach (string name in entries)
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    // Names ending in .bin get 4 << 20 = 4,194,304 zero bytes, so their size can
                    // be checked after unpacking. Names ending in / are directory entries with no
                    // content. Every other entry holds "new " plus its own name, which shows that
                    // it was written from the zip.
                    byte[] data = name.EndsWith(".bin") ? new byte[4 << 20] : Encoding.UTF8.GetBytes(name.EndsWith("/") ? "" : "new " + name);
                    zip.Write(data, 0, data.Length);
                }
            return path;
        }

        [Fact]
        public void UpdateIsUnpackedIntoProgramFolderExceptUpdaterOwnFilesAndWindowCloses()
        {
            string dir = NewProgramFolder();
            // AutoUpdater.exe and ICSharpCode.SharpZipLib.dll are in the archive so the test can
            // check that they are skipped.
            string zip = Zip(dir, "Data/", "Data/a.txt", "Monitoring.exe", "Monitoring.exe.config", "Data/big.bin", "AutoUpdater.exe", "ICSharpCode.SharpZipLib.dll");

            // The start command: mono AutoUpdater.exe <zip>, from the program folder (AppPath left empty).
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoUpdater.exe") + "\" \"" + zip + "\"");
            start.WorkingDirectory = Path.Combine(dir, "app");
            start.UseShellExecute = false;
            Process updater = Process.Start(start);

            // Success shows as the window closing by itself. The 30-second limit turns a hang into
            // a failure instead of a blocked run.
            Assert.True(updater.WaitForExit(30000), "the updater window did not close");
            Assert.Equal(4 << 20, new FileInfo(Path.Combine(dir, "app", "Data", "big.bin")).Length);
            Assert.Equal("new Data/a.txt", File.ReadAllText(Path.Combine(dir, "app", "Data", "a.txt")));
            string[] written = Array.ConvertAll(Directory.GetFileSystemEntries(Path.Combine(dir, "app")), Path.GetFileName);
            Array.Sort(written);
            // Only the Data folder and the two program files may remain. The entries are sorted
            // because GetFileSystemEntries guarantees no order.
            Assert.Equal(new[] { "Data", "Monitoring.exe", "Monitoring.exe.config" }, written);
        }

        [Fact]
        public void DamagedZipShowsTheErrorAndWritesNothing()
        {
            string dir = NewProgramFolder();
            string zip = Zip(dir, "a.txt", "b.txt");
            byte[] bytes = File.ReadAllBytes(zip);
            Array.Resize(ref bytes, 20); // cut inside the first entry header
            File.WriteAllBytes(zip, bytes);

            using (Form1 form = new Form1(new[] { zip }))
            {
                form.Show();
                // The search is recursive (true), so label3 is found even when it sits inside a
                // container.
                Control error = form.Controls.Find("label3", true)[0];
                Stopwatch wait = Stopwatch.StartNew();
                // Nothing else pumps messages on the test thread, so DoEvents runs until the label
                // gets text or 20 seconds pass.
                while (error.Text == "" && wait.ElapsedMilliseconds < 20000)
                    Application.DoEvents();

                Assert.NotEqual("", error.Text);
                // On failure the window stays open, unlike the successful run, which ends by
                // closing it.
                Assert.True(form.Visible);
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(dir, "app")));
            }
        }
    }
}
