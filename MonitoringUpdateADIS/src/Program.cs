/*
 * Replaces ADISREGParser.dll beside this executable with ADISREGParser.update.dll from the same
 * folder. If the update exists, it ends every process named Monitoring, deletes the old module,
 * renames the update into its place and starts Monitoring.exe again. Any exception, or a missing
 * update file, is shown on the console and the program waits for Enter.
 */
using System;
using System.Reflection;

namespace MonitoringUpdateADIS
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Probíhá aktualizace ADIS modulu");
            // All paths are built from the folder of the running assembly, not the working
            // directory, so the tool finds its files wherever it is launched from.
            var currentfolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var adismodul = System.IO.Path.Combine(currentfolder, "ADISREGParser.dll");
            var adismodulUpd = System.IO.Path.Combine(currentfolder, "ADISREGParser.update.dll");
            if (System.IO.File.Exists(adismodulUpd))
            {
                try
                {
                    //(Sometimes Monitoring get blocked and new ADIS module can't be downloaded
                    System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                    foreach (System.Diagnostics.Process p in processes)
                    {
                        // The name is matched without its extension and ignoring case, and the
                        // loop continues, so every matching instance is ended.
                        if (p.ProcessName.Equals("Monitoring", StringComparison.InvariantCultureIgnoreCase))
                        {
                            p.Kill(); //Kill Monitoring to be shure that ADISREGParser.dll will not be locked
                            // Waiting for exit lets the process release its handle on the module
                            // before the delete below.
                            p.WaitForExit();
                        }
                    }
                    //Remove original ADIS module and move updated to it's place
                    if (System.IO.File.Exists(adismodul)) System.IO.File.Delete(adismodul);
                    // File.Move throws when the destination already exists, which is why the old
                    // module is deleted first.
                    System.IO.File.Move(adismodulUpd, adismodul);
                    Console.Clear();
                    Console.WriteLine("Aktualizace ADIS modulu byly úspěšně dokončena.");
                    //Run Monitoring again
                    System.Diagnostics.Process.Start(System.IO.Path.Combine(currentfolder, "Monitoring.exe"));
                }
                catch (Exception ex)
                {
                    // On this path Monitoring.exe is not started again, so the user is asked to
                    // switch updates back on in Monitoring.
                    Console.Clear();
                    Console.WriteLine("Aktualizace ADIS způsobila chybu.");
                    Console.WriteLine(ex.Message);
                    Console.WriteLine("Prosím zapněte znovu aktualizaci událostí v Monitoringu obchodních partnerů.");
                    Console.WriteLine("");
                    Console.WriteLine("");
                    Console.WriteLine("Stiskněte Enter");
                    Console.ReadLine();
                }

            }
            else
            {
                // Nothing is changed or restarted here; the program only reports and waits for
                // Enter.
                Console.Clear();
                Console.WriteLine("Aktualizace ADIS modulu nebyla nalezena.");
                Console.WriteLine("Prosím zapněte znovu aktualizaci událostí v Monitoringu obchodních partnerů.");
                Console.WriteLine("");
                Console.WriteLine("");
                Console.WriteLine("Stiskněte Enter");
                Console.ReadLine();
            }
        }
    }
}
