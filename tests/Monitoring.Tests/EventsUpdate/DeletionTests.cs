/*
 * Checks the two ways the update removes local data files: on the server's orders, which it
 * confirms by writing zeros back to the server, and through DeleteAllMirData, which removes files
 * only when a download was left unfinished.
 */
using System.IO;
using Monitoring.Tests.Main;
using Xunit;
using static Monitoring.Tests.EventsUpdateTests.EventsUpdateData;

namespace Monitoring.Tests.EventsUpdateTests
{
    public class DeletionTests : EventsUpdateTest
    {
        public DeletionTests(MonitoringData data) : base(data) { }

        static string DataFile(string name) => Path.Combine(ApplicationFolders.CommonApplicationData.ApplicationData, name);

        [Fact]
        public void ServerOrdersDeleteTheDataFilesAndAreConfirmed()
        {
            File.WriteAllText(DataFile("DATASUBJECTS.dat"), "");
            File.WriteAllText(DataFile("DATAFILE001.dat"), "");
            // The orders set Subjects to "1" and Events to "True"; after the call the server's
            // copy must hold "0" for both.
            ServerFile(data, "orders.json", "{\"Subjects\": \"1\", \"Events\": \"True\"}");

            Call("CheckDataFilesDelete");

            Assert.False(File.Exists(DataFile("DATASUBJECTS.dat")));
            Assert.False(File.Exists(DataFile("DATAFILE001.dat")));
            Assert.Equal("{\"Subjects\": \"0\", \"Events\": \"0\"}", File.ReadAllText(Path.Combine(data.ServerData, "orders.json")));
        }

        [Fact]
        public void DeleteAllMirDataClearsOnlyAnInterruptedDownload()
        {
            File.WriteAllText(DataFile("DATAFILE002.dat"), "");
            // Without the Downloading.txt marker, this call must leave the existing data file
            // alone.
            EventsUpdate.DeleteAllMirData();
            Assert.True(File.Exists(DataFile("DATAFILE002.dat")));

            File.WriteAllText(DataFile("DATAFILE002.zip"), "");
            File.WriteAllText(DataFile("Downloading.txt"), "");
            EventsUpdate.DeleteAllMirData();
            // With the marker and a zip present, every DATAFILE002 file goes, and the marker with
            // them.
            Assert.Empty(Directory.GetFiles(ApplicationFolders.CommonApplicationData.ApplicationData, "DATAFILE002.*"));
            Assert.False(File.Exists(DataFile("Downloading.txt")));
        }
    }
}
