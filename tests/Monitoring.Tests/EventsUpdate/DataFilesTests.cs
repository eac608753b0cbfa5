/*
 * Checks how the events update fetches zipped databases from the server's files folder and puts
 * them in place. Each test builds a one-table database with NewDatabase, zips it as the server
 * serves it, calls a private step of the update by name and reads the result back with a query.
 * The third test runs the program as a process of its own, with a switch and a config file that
 * points it at a scratch data root, and waits for the zip and the marker file to go.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;

namespace Monitoring.Tests.EventsUpdateTests
{
    public class DataFilesTests : EventsUpdateTest
    {
        public DataFilesTests(MonitoringData data) : base(data) { }

        /// <summary>
        /// Runs one query on the given database file with an empty password and blocks on its
        /// result; the value comes back as an object, so callers convert it or compare it as it is.
        /// </summary>
        static object Scalar(string sql, string file) => MdbClient.ExecuteScalar(sql, file, "").Result;

        [Fact]
        public void ListedDataFilesAreDownloadedAndUnzipped()
        {
            string source = NewDatabase(Path.Combine(data.Folder, "zip", "DATAFILE007.dat"), Monitoring.Databases.DataUdalosti.TablesDefinition.Udalosti,
                "INSERT INTO DATA (ID, ROWID, SPISZNACKA, TYP) VALUES (1, 77, 'INS 7/2024', 5)");
            // The entry in the zip is named DATAFILE007.dat, the same name the extracted database
            // is read under below.
            ServerZip(data, "DATAFILE007.zip", "DATAFILE007", source);

            // After both steps the extracted file must hold ROWID 77, and neither the zip nor the
            // Downloading.txt marker may be left in the data folder.
            Call("DownloadDataFiles", "GetDataInfo");

            string folder = ApplicationFolders.CommonApplicationData.ApplicationData;
            Assert.Equal(77, Convert.ToInt32(Scalar("SELECT MAX(ROWID) FROM DATA", Path.Combine(folder, "DATAFILE007.dat"))));
            Assert.False(File.Exists(Path.Combine(folder, "DATAFILE007.zip")));
            Assert.False(File.Exists(Path.Combine(folder, "Downloading.txt")));
        }

        [Fact]
        public void SubjectDatabasesGoToTheirFolders()
        {
            var subjekty = Monitoring.Databases.DataSubjekty.TablesDefinition.Subjekty;
            ServerZip(data, "DATASUBJECTS.zip", "DATASUBJECTS", NewDatabase(Path.Combine(data.Folder, "zip", "company", "DATASUBJECTS.dat"), subjekty,
                "INSERT INTO Subjekty (SPISZNACKA, IC) VALUES ('INS 1/2024', '12345678')"));
            // The same entry name under FULLDATA/ is meant for the full subjects database, so the
            // two rows fill different columns (IC and RC) to show which file each update wrote.
            ServerZip(data, "FULLDATA/DATASUBJECTS.zip", "DATASUBJECTS", NewDatabase(Path.Combine(data.Folder, "zip", "full", "DATASUBJECTS.dat"), subjekty,
                "INSERT INTO Subjekty (SPISZNACKA, RC) VALUES ('INS 2/2024', '8001011234')"));

            Call("UpdateInsolvencyDatabase");
            Call("UpdateInsolvencyDatabaseFullXML");

            Assert.Equal("12345678", Scalar("SELECT IC FROM Subjekty", Monitoring.Databases.DataSubjekty.Subjekty.Path));
            Assert.Equal("8001011234", Scalar("SELECT RC FROM Subjekty", Monitoring.Databases.DataSubjekty.Subjekty.PathFull));
        }

        [Fact]
        public void TheUnzipSwitchExtractsTheSubjectsAtStart()
        {
            // root is the data path given to the program through its config; the zip is placed in
            // root/Data, where the result is read afterwards.
            string root = Path.Combine(data.Folder, "switch"), folder = Path.Combine(root, "Data"), zip = Path.Combine(folder, "DATASUBJECTS.zip");
            Zip(zip, "DATASUBJECTS", NewDatabase(Path.Combine(data.Folder, "zip", "switch", "DATASUBJECTS.dat"), Monitoring.Databases.DataSubjekty.TablesDefinition.Subjekty,
                "INSERT INTO Subjekty (SPISZNACKA, IC) VALUES ('INS 3/2024', '11223344')"));
            // An empty Downloading.txt next to the zip; the wait below ends early only when both
            // it and the zip are gone.
            File.WriteAllText(Path.Combine(folder, "Downloading.txt"), "");
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Monitoring.exe");
            File.WriteAllText(exe + ".config", "<configuration><appSettings><add key=\"DataPath\" value=\"" + root + "\" /></appSettings></configuration>");
            // The program runs under mono with -unzipDataSubjects and without a shell, so
            // HasExited and Kill in the finally block act on that process.
            Process program = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" -unzipDataSubjects") { UseShellExecute = false });
            try
            {
                // Polls every 100 ms for at most 600 rounds (about 60 s); afterwards the process
                // is killed if it is still running and the config file is deleted.
                for (int i = 0; i < 600 && (File.Exists(zip) || File.Exists(Path.Combine(folder, "Downloading.txt"))); i++) Thread.Sleep(100);
            }
            finally { if (!program.HasExited) program.Kill(); File.Delete(exe + ".config"); }
            Assert.Equal("11223344", Scalar("SELECT IC FROM Subjekty", Path.Combine(folder, "DATASUBJECTS.dat")));
        }
    }
}
