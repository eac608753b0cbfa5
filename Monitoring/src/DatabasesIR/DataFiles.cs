/*
 * Manages the numbered data files DATAFILE###.dat in the common application data folder and their
 * periodic compaction. The highest three-digit number among the existing names picks the current
 * file, and a new file takes the next number and gets the Udalosti table. compact walks every .dat
 * file in a folder and keeps a .compact list of file names with marks. It compacts files that have
 * no mark, or whose mark is more than six days old, after closing the ADODB and OLE DB connections
 * open on them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Monitoring.Databases.DataUdalosti;
using System.IO;
using Common;

namespace Monitoring.DatabasesIR
{
    class DataFiles
    {
        public static string GetLatestFilePath()
        {
            // With no data files there is no current path, so null is returned.
            if (GetDataFiles().Length == 0) return null;
            string Filename = string.Format("DATAFILE{0}.dat", Common.CompleteString.Complete(GetLatestFileIndex().ToString(), "0", 3));
            return Path.Combine(ApplicationFolders.CommonApplicationData.ApplicationData, Filename);   
        }

        public static FileInfo[] GetDataFiles()
        {
            DirectoryInfo Folder = new DirectoryInfo(ApplicationFolders.CommonApplicationData.ApplicationData);
            return Folder.GetFiles("DATAFILE*.dat");
        }

        public static MdbObjectType.MdbDatabaseClass[] GetDatabases()
        {
            FileInfo[] Files = GetDataFiles();           
            MdbObjectType.MdbDatabaseClass[] Databases = new MdbObjectType.MdbDatabaseClass[Files.Length];
            for (int i = 0; i < Files.Length; i++)
            {
                Databases[i] = new MdbObjectType.MdbDatabaseClass(Files[i].FullName);
            }
            return Databases;
        }

        public static Int32 GetLatestFileIndex()
        {
            FileInfo[] Files = GetDataFiles();
            if (Files.Length == 0) return 0;
            
            int LatestIndex = 0;
            
            foreach (FileInfo File in Files)
            {
                // The three characters after the eight-letter DATAFILE prefix are the number, so
                // DATAFILE012.dat gives 12; a name without digits in that place throws
                // FormatException.
                int Index = Convert.ToInt32(File.Name.Substring(8, 3));
                if (Index > LatestIndex) LatestIndex = Index;
            }
            return LatestIndex;
        }

        public static Boolean CreateNewFilePath()
        {
            try
            {
                // The new file takes the number after the highest one: with DATAFILE004.dat
                // present it is numbered 5, completed to three characters with "0".
                string FilePath = Path.Combine(ApplicationFolders.CommonApplicationData.ApplicationData, string.Format("DATAFILE{0}.dat", Common.CompleteString.Complete((GetLatestFileIndex() + 1).ToString(), "0", 3)));
                MdbObjectType.MdbDatabaseClass Database = new MdbObjectType.MdbDatabaseClass(FilePath);
                MdbDatabaseManager.Create(Database);
                // The new file gets the Udalosti table right after it is created; any failure
                // reaches the caller.
                Database.AddOrAlterTable(TablesDefinition.Udalosti);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void compact(string Folder) {
            // Every .dat file in Folder is considered here, not only the DATAFILE ones.
            FileInfo[] Files = new DirectoryInfo(Folder).GetFiles("*.dat");
            List<compactFileDef> List = new List<compactFileDef>();
            string File = Folder + "\\.compact";
            if (System.IO.File.Exists(Folder + "\\.compact")) {
                using (StreamReader objReader = new StreamReader(File, System.Text.Encoding.UTF8)) {
                    while (!objReader.EndOfStream) {
                        string line = objReader.ReadLine();
                        try {
                            string[] split = line.Split(';');
                            if (split.Length == 2) {
                                // Entries for files that no longer exist, lines without exactly
                                // one ';', and dates that fail to parse are all dropped, so they
                                // disappear when the list is written back.
                                if (!System.IO.File.Exists(Folder + "\\" + split[0])) continue;
                                List.Add(new compactFileDef(split[0], Convert.ToDateTime(split[1])));
                            }
                        } catch (Exception) { }
                    }
                }
            }
            foreach (FileInfo Item in Files) {
                DateTime compactDate = DateTime.Now;
                int index = -1;
                for (int i = 0; i < List.Count; i++) {
                    if (Item.Name == List[i].filename) {
                        index = i;
                        compactDate = List[i].lastCompact;                        
                    }
                }                
                if(index > -1) {
                    // A mark later than the last write means the file has not been written since
                    // it was compacted; the mark moves to one hour ahead and the file is skipped.
                    if(compactDate > Item.LastWriteTime) {
                        List[index].lastCompact = DateTime.Now.AddHours(1);
                        updateCompactFile(File, List);
                        continue;
                    }
                }                
                // A mark eight days old on a file written two days ago gives Days = 8, so the file
                // is compacted; with a mark three days old nothing happens to it this time.
                if (index == -1 || (DateTime.Now - compactDate).Days > 6) {// db je vetsi jak tyden nijak nepouzivana a proto je ji nutne komprimovat
                    if (index == -1) {
                        // The new mark is set an hour ahead so that the write made by compacting
                        // itself falls before it, and the next run takes the skip branch above.
                        List.Add(new compactFileDef(Item.Name, DateTime.Now.AddHours(1)));
                    } else {
                        List[index].lastCompact = DateTime.Now.AddHours(1);
                    }
                    // Both connection caches are closed for this path first, because the file
                    // cannot be compacted while a connection holds it open.
                    AdodbConnections.Close(Item.FullName);
                    OledbConnectionClass.Close(Item.FullName);
                    try {
                        MdbDatabaseManager.Compact(Item.FullName);
                    } catch (Exception ex) {
                        // A failed compaction is only logged; the new mark is still saved, so the
                        // file waits until it falls due again.
                        Program.Logger.Error("Compact, " + Item.Name + ", " + ex.Message, ex);                       
                    }                   
                }
                // The list file is rewritten after each .dat file, so progress is kept if a later
                // file fails.
                if (System.IO.File.Exists(File)) System.IO.File.Delete(File);
                updateCompactFile(File, List);
            }        
        }
        private static void updateCompactFile(string compactFile, List<compactFileDef> list){
            using (StreamWriter objWriter = new StreamWriter(compactFile, false, System.Text.Encoding.UTF8)) {
                foreach (compactFileDef item in list) {
                    // Each mark is written as name;date, the form read back at the top of compact.
                    objWriter.WriteLine(item.filename + ";" + String.Format("{0:yyy-MM-dd HH:mm:ss}", item.lastCompact));
                }
            }
        }
    }
    /// <summary>
    /// One line of the .compact list: a data file name and its mark.
    /// </summary>
    class compactFileDef {
        public string filename;
        public DateTime lastCompact;
        public compactFileDef(string filename, DateTime lastCompact) {
            this.filename = filename;
            this.lastCompact = lastCompact;
        }
    }
}
