using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;

using ICSharpCode.SharpZipLib.Zip;
using AutoUpdater.Properties;
using System.Security.Principal;
using System.Diagnostics;

namespace AutoUpdater {
    /// <summary>
    /// Unpacks the update archive on a background thread and reports through two events. Both
    /// events are raised without null checks, so they must have subscribers before the thread
    /// starts.
    /// </summary>
    class UpToDate {
        public delegate void ProcessedPercentDelegate(int e);
        public delegate void ErrorDelegate(string e);
        public event ProcessedPercentDelegate ProcessedPercentEvent;
        public event ErrorDelegate ErrorEvent;
        private Thread ProcessingThread = null;
        private string MyPath = string.Empty;

        public UpToDate(string Path) {
            // Running Monitoring processes are killed so their files are not locked while they are
            // overwritten.
            // GetProcessesByName, unlike reading ProcessName of every process under Mono, does not
            // throw when another process ends during the scan.
            foreach(Process Proc in Process.GetProcessesByName("Monitoring")) {
                Proc.Kill();
            }
            int Hodnota = 6;
            int Pokus = 0;
            // This polls at most seven times. It waits 500 ms between polls only while more than
            // one Monitoring process is still listed.
            while (true) {
                Pokus++;
                Process[] MyProcesses = Process.GetProcessesByName("Monitoring");
                if(Pokus > Hodnota) { break; }
                if (MyProcesses.Length > 1) System.Threading.Thread.Sleep(500);
            }            

            MyPath = Path;
            ProcessingThread = new Thread(RunUpToDate);
            ProcessingThread.Name = "UpToDate Thread";
            ProcessingThread.IsBackground = true;
            ProcessingThread.Start();
        }
        /// <summary>
        /// Exceptions from Thread.Abort are swallowed, so calling this after the thread has ended
        /// is harmless.
        /// </summary>
        public void Abort() {
            try {
                ProcessingThread.Abort();
            } catch (Exception) { }
        }
        int Percent {
            // Clamps the value to 0..100 before raising the event. For example, 150 is reported as
            // 100 and -5 as 0.
            set {
                if (value < 0) {
                    ProcessedPercentEvent(0);
                } else if (value > 100) {
                    ProcessedPercentEvent(100);
                } else {
                    ProcessedPercentEvent(value);
                }
            }
        }

        /// <summary>
        /// Appending the separator stops "C:\App" from matching "C:\AppOther\x". GetFullPath
        /// resolves ".." segments, so an entry name like "..\x" fails the check and is not written.
        /// The comparison ignores case, as Windows paths do.
        /// </summary>
        private static bool IsInsideFolder(string Folder, string Target) {
            string Base = Path.GetFullPath(Folder);
            if (!Base.EndsWith(Path.DirectorySeparatorChar.ToString()))
                Base += Path.DirectorySeparatorChar;
            return Path.GetFullPath(Target).StartsWith(Base, StringComparison.OrdinalIgnoreCase);
        }

        void RunUpToDate() {
            // The constructor starts this thread before its caller can subscribe to the events.
            SpinWait.SpinUntil(() => ProcessedPercentEvent != null && ErrorEvent != null, 5000);
            try {
                Percent = 0;

                if (File.Exists(MyPath)) {
                    ZipInputStream ZIS = new ZipInputStream(File.OpenRead(MyPath));

                    ZipEntry ZE;
                    long CelkovaDelkaSouboruBajt = 0;
                    string AdresarKamRozbalovat = Files.ExecutionDirectory + @"\";
                    // The first pass only adds up the declared entry sizes to get the total used
                    // for progress.
                    while ((ZE = ZIS.GetNextEntry()) != null) {
                        CelkovaDelkaSouboruBajt += ZE.Size;
                    }
                    ZIS.Close();

                    // The stream is opened again because ZipInputStream reads forward only and the
                    // first pass consumed it.
                    ZIS = new ZipInputStream(File.OpenRead(MyPath));
                    long PrectenaDelkaSouboruBajt = 0;
                    Percent = Convert.ToInt32((PrectenaDelkaSouboruBajt * 100) / CelkovaDelkaSouboruBajt);
                    while ((ZE = ZIS.GetNextEntry()) != null) {

                        if (ZE.IsDirectory == true) {
                            if (IsInsideFolder(AdresarKamRozbalovat, AdresarKamRozbalovat + ZE.Name))
                                Directory.CreateDirectory(AdresarKamRozbalovat + ZE.Name);
                        } else {
                            // Stává se, že když běží aktualizace a dojde k aktualizaci Monitoring.exe, tak zůstane otevřen AutoUpdater.exe.
                            // Poté se už Monitoring.exe v RootUpdate ve složce již neaktualizuje, protože je dále otevřen proces AutoUpdater.exe.
                            if (!ZE.Name.Equals("ICSharpCode.SharpZipLib.dll", StringComparison.InvariantCultureIgnoreCase) &&
                                !ZE.Name.Equals("AutoUpdater.exe", StringComparison.InvariantCultureIgnoreCase)) {
                                string FileName = Path.GetFileName(ZE.Name);
                                // může se zde stát, že se nepřečte klíč a "ZE" skončí buď v nějakém neznámém adresáři nebo s FilName == ""
                                // nevím zda to chyba v ZipLib SharpZip.Lib
                                // v tomhle případě přeskočí tu "nepoznanou" část
                                if (FileName != String.Empty && IsInsideFolder(AdresarKamRozbalovat, AdresarKamRozbalovat + ZE.Name)) {
                                    FileStream SW = File.Create(AdresarKamRozbalovat + ZE.Name);

                                    int Size = 2048;
                                    byte[] Data = new byte[2048];
                                    PrectenaDelkaSouboruBajt += ZE.Size;
                                    while (true) {
                                        // Read returns 0 at the end of the current entry, not at
                                        // the end of the archive.
                                        Size = ZIS.Read(Data, 0, Data.Length);
                                        if (Size > 0) {
                                            SW.Write(Data, 0, Size);
                                        } else {
                                            break;
                                        }
                                    }
                                    SW.Close();
                                }
                                Percent = Convert.ToInt32((PrectenaDelkaSouboruBajt * 100) / CelkovaDelkaSouboruBajt);
                            }
                        }
                    }
                    ZIS.Close();
                    Percent = 100;

                } else ErrorEvent(String.Format("Cesta k souboru aktualizace ({0}) nebyla nalezena.", MyPath));

            } catch (Exception ex) {
                // Any failure, such as a locked target file or a bad archive, is passed on as
                // message text, so the background thread ends without an unhandled exception.
                ErrorEvent(ex.Message);
            }
        }
    }
}
