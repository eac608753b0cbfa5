/*
 * Deletes each listed file once no other process has held it open for longer than its expiry. Add
 * creates the static table and its columns on first use, inserts or updates a row keyed by path,
 * then starts one background thread if it is not running. That thread loops forever, passing over
 * the rows once a second under a lock on the table it shares with Add. On each pass it probes a
 * file with an exclusive open, records when the probe first succeeds, and deletes the file after
 * the expiry has passed.
 */
using System;
using System.Threading;
using System.IO;
using System.Data;

namespace FileGarbageCollector
{
    public class FileWatcher
    {
        /// <summary>
        /// Holds one row per path in "Cesta"; "BezProcesu" and "BezProcesuOd" record whether the
        /// exclusive probe has succeeded, and since when.
        /// </summary>
        static private DataTable table;
        static private Thread MyThread;
        private static void ReloadTable()
        {
            if (table == null)
            {
                table = new DataTable();
            }
            // The columns and key are added only once, so later calls keep the existing rows.
            if (table.Columns.Count == 0)
            {
                table.Columns.Add("Cesta", typeof(String));
                table.Columns.Add("ExpiraceSouboru", typeof(Int32));
                table.Columns.Add("BezProcesu", typeof(Boolean));
                table.Columns.Add("BezProcesuOd", typeof(DateTime));
                table.Columns.Add("Status", typeof(String));
                
                DataColumn[] PrimaryKeyColumns = new DataColumn[1];
                PrimaryKeyColumns[0] = table.Columns["Cesta"];
                // With "Cesta" as the primary key, LoadDataRow in Add updates an existing path's
                // row instead of adding a second one.
                table.PrimaryKey = PrimaryKeyColumns;
            }
        }
        private static void ReloadThread()
        {
            if (MyThread == null)
            {
                ThreadStart ts = new ThreadStart(ThreadBody);
                MyThread = new Thread(ts);
                MyThread.Name = "syleLin_FileGarbagrCollector";
                // A background thread, so the endless loop does not keep the process alive at
                // exit.
                MyThread.IsBackground = true;                
            }
            if (!MyThread.IsAlive)
            {
                MyThread.Start();
            }
        }
        private static void ThreadBody()
        {
            try
            {
                while (true)
                {
                    // The lock is held for the whole pass, so Add waits instead of changing Rows
                    // while foreach walks it.
                    lock (table)
                    foreach (DataRow row in table.Rows)
                    {
                        if (!row["Status"].ToString().Equals("Deleted", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if ((bool)row["BezProcesu"])
                            {
                                // Compares whole seconds since the first successful probe with the
                                // stored expiry: with an expiry of 300, a probe 301 s ago deletes
                                // the file, and one 300 s ago waits for a later pass.
                                if (Convert.ToInt32((DateTime.Now - (DateTime)row["BezProcesuOd"]).TotalSeconds) > (Int32)row["ExpiraceSouboru"])
                                {
                                    try
                                    {
                                        // A failed delete clears the flag, so the next pass probes
                                        // again and restarts the timer from a new success.
                                        File.Delete(Convert.ToString(row["Cesta"]));
                                        row["Status"] = "Deleted";
                                    }
                                    catch (Exception)
                                    {
                                        row["BezProcesu"] = false; // File is still in use by other process
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // FileShare.None makes the open fail while another handle
                                    // holds the file, so success means no one else is using it.
                                    FileStream fs = File.Open(Convert.ToString(row["Cesta"]), FileMode.Open, FileAccess.Read, FileShare.None);
                                    fs.Close();
                                    fs.Dispose();
                                    row["BezProcesu"] = true;
                                    row["BezProcesuOd"] = DateTime.Now;
                                }
                                catch (Exception Ex)
                                {
                                    Int32 HResult = Ex.HResult;
                                    // Only this error code keeps the row in play; any other
                                    // failure marks it Deleted, and it is skipped from then on.
                                    if (HResult == -2147024864)
                                    {
                                        row["BezProcesu"] = false; // File is still in use by other process
                                    }
                                    else
                                    {
                                        row["Status"] = "Deleted";
                                    }
                                }
                            }
                            Thread.Sleep(10);
                        }
                    }
                    // A full pass also sleeps 10 ms for each row not yet marked Deleted.
                    Thread.Sleep(1000);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Puts the file into the table, with its expiry in seconds, and starts the thread that
        /// deletes it. Adding a path again watches it anew.
        /// </summary>
        public static void Add(String FileToWatch, int FileExpirationTimeMinutes = 0)
        {
            ReloadTable();
            lock (table)
            {
                // Minutes are stored as seconds, e.g. 5 becomes 300; the flag starts false, so
                // timing begins only after the first successful probe.
                table.LoadDataRow(new Object[] { FileToWatch, FileExpirationTimeMinutes * 60, false, DateTime.Now, "" }, true);
            }
            // This runs on every Add, but the thread object is created only once.
            ReloadThread();
        }
    }
}
