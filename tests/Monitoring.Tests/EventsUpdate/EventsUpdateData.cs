using System;
using System.Data;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using Monitoring.Tests.Main;
using Xunit;

namespace Monitoring.Tests.EventsUpdateTests
{
    /// <summary>A test of the events update on the shared data folder, left as it found it.</summary>
    [Collection("Monitoring")]
    public abstract class EventsUpdateTest : IDisposable
    {
        protected readonly MonitoringData data;
        protected EventsUpdateTest(MonitoringData data) { this.data = data; EventsUpdateData.Prepare(data); }
        public void Dispose() { EventsUpdateData.Restore(); }
    }

    /// <summary>
    /// The program's databases in the shared data folder (MonitoringData) and the parts of the events
    /// update that run behind its licence check. The licence server refuses, so a test starts where
    /// the update goes on after the check: the vendor's authorisation held, the part itself called.
    /// </summary>
    static class EventsUpdateData
    {
        public static void Prepare(MonitoringData data)
        {
            Assert.True(data.FirstCheck, BeforeRun.BeforeRun.Ex?.ToString());
            syleLinServer.AuthorizedUntil = DateTime.Now.AddHours(1);
            Program.culture = new System.Globalization.CultureInfo("cs-CZ", false);
            OledbConnectionClass.CloseAllConnections();
            foreach (string name in Directory.GetFiles(data.ServerData, "*", SearchOption.AllDirectories)) File.Delete(name);
        }

        /// <summary>
        /// Leaves the shared data folder as the start-up checks made it (no data files, fresh subject
        /// databases, no registered user) and the vendor's authorisation refused again.
        /// </summary>
        public static void Restore()
        {
            syleLinServer.AuthorizedUntil = DateTime.MinValue;
            OledbConnectionClass.CloseAllConnections();
            foreach (string folder in new[] { ApplicationFolders.CommonApplicationData.ApplicationData, ApplicationFolders.CommonApplicationData.ApplicationDataFull })
                foreach (string file in Directory.GetFiles(folder).Where(f => !f.EndsWith(".compact")))
                    File.Delete(file);
            BeforeRun.BeforeRun._02_CheckDatabaseOfSubjects();
            MdbClient.ExecuteNonQuery("UPDATE Registration SET UserName = ''", Monitoring.Databases.Config.Config.Path, "");
        }

        /// <summary>Calls a (private) static method of EventsUpdate.</summary>
        public static object Call(string method, params object[] args)
        {
            try
            {
                return typeof(EventsUpdate).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
            }
            catch (TargetInvocationException e) { throw new Exception(e.InnerException.Message, e.InnerException); }
        }

        public static void ServerFile(MonitoringData data, string name, string text)
        {
            string path = Path.Combine(data.ServerData, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, new UTF8Encoding(false));
        }

        /// <summary>Zips a database file for the server's files/ folder as the entry name.dat.</summary>
        public static void ServerZip(MonitoringData data, string zipName, string name, string databaseFile)
        {
            Zip(Path.Combine(data.ServerData, "files", zipName), name, databaseFile);
        }

        public static void Zip(string zip, string name, string databaseFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                archive.CreateEntryFromFile(databaseFile, name + ".dat");
        }

        /// <summary>A database file of the program's kind with one table, filled by the given INSERTs.</summary>
        public static string NewDatabase(string path, MdbObjectType.MdbTableClass table, params string[] inserts)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var database = new MdbObjectType.MdbDatabaseClass(path);
            MdbDatabaseManager.Create(database);
            database.AddOrAlterTable(table);
            foreach (string insert in inserts)
            {
                DatabaseResult result = MdbClient.ExecuteNonQuery(insert, path, "");
                if (result.State != DatabaseResult.StateEnum.Ok) throw result.Exception;
            }
            return path;
        }

        /// <summary>The rows of a query, each as its values joined by spaces, rows joined by ";".</summary>
        public static string Query(string sql, string databaseFile)
        {
            DatabaseResult result = MdbClient.Execute(sql, databaseFile, "");
            if (result.State != DatabaseResult.StateEnum.Ok) throw result.Exception;
            return string.Join(";", ((DataTable)result.Result).Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
        }

        public static string Events(params string[] rows)
        {
            return "[" + string.Join(",", rows) + "]";
        }

        /// <summary>An insolvency event as the server lists it.</summary>
        public static string Event(int rowId, string spisZnacka, int typ)
        {
            return string.Format("{{\"ID\": {0}, \"ROWID\": {0}, \"SPISZNACKA\": \"{1}\", \"TYP\": {2}, \"TYPTEXT\": \"Událost {2}\", " +
                "\"IDDOKUMENT\": \"\", \"CAS\": \"2024-03-05T14:30:05\", \"ODDIL\": \"A\", \"PORADIVODDILU\": 1, \"DRUHROLEVRIZENI\": \"DLUŽNÍK\", " +
                "\"DATUMPRAVNIMOCI\": \"\", \"DRUHSTAVRIZENI\": \"\", \"IDOSOBYPUVODCE\": \"\", \"POZNAMKA\": \"\", \"VEDLDOKUMENT\": \"True\"}}", rowId, spisZnacka, typ);
        }
    }
}
