/*
 * Shows a progress dialog while the monitored subjects of one module are exported to a file. The
 * constructor fits the header to the module; a Save method stores the target path and either
 * starts ExecutiveThread through RunThread or, for synchronous CSV, runs the export on the
 * caller's thread. The CSV and XML workers read the row count and lowest ID, then fetch pages
 * keyed on ID until a page comes back empty, writing each row as it arrives. They share MaxRows,
 * CurrentRow, Started and Finished with timer1_Tick, which runs on the UI thread, shows progress
 * and collapses the layout once Finished is set; button1 then closes the dialog.
 */
using Communication;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Monitoring.WinForms.MonitoredSubjectsForms.Export
{
    public partial class ExportSubjects : Form
    {
        /// <summary>
        /// Set once in the constructor; both export workers branch on it to choose which tables the
        /// count query and the page queries read.
        /// </summary>
        Module.ModuleType ModuleType;
        /// <summary>
        /// The setter writes the same value into the link label, so the shown link always matches
        /// the file being written; the workers read Path and the link handler reads PathValue.
        /// </summary>
        private string Path
        {
            get => PathValue;
            set
            {
                linkLabel1.Text = value;
                PathValue = value;
            }
        }
        private string PathValue = string.Empty;

        /// <summary>
        /// Created by SaveXML, SaveXLS, SaveODS and asynchronous SaveCSV; ExportCSVThread compares
        /// the current thread with it to tell whether it runs as the worker or was called directly.
        /// </summary>
        private Thread ExecutiveThread = null;
        /// <summary>
        /// Set only by RunThread; while it is false the timer keeps showing 0%.
        /// </summary>
        private bool Started = false;
        /// <summary>
        /// Set by the workers when they end normally and when a query fails; timer1_Tick swaps to
        /// the finished layout once it sees true.
        /// </summary>
        private bool Finished = false;

        /// <summary>
        /// Taken from the POCET column of the count query and used as the divisor for the
        /// percentage; a value of 0 makes the timer show 100%.
        /// </summary>
        private int MaxRows = 0;
        /// <summary>
        /// Holds the ID of the last record written; the worker updates it per row and the timer
        /// reads it for both labels.
        /// </summary>
        private int CurrentRow = 0;

        /// <summary>
        /// The module decides the header text, its colour and the background image; a module
        /// matching none of the four branches keeps the designer's title and background.
        /// </summary>
        public ExportSubjects(Module.ModuleType module)
        {
            InitializeComponent();

            if (module == Module.ModuleType.IR)
            {
                label3.Text = "Export subjektů z Monitoringu insolvenčního rejstříku";
                label3.ForeColor = Color.Black;
                panel1.BackgroundImage = Properties.Resources.MIR_background;
            }
            else if (module == Module.ModuleType.DPH)
            {
                label3.Text = "Export subjektů z Monitoringu nespolehlivých plátců DPH";
                label3.ForeColor = Color.Black;
                panel1.BackgroundImage = Properties.Resources.DPH_background;
            }
            else if (module == Module.ModuleType.ZP)
            {
                label3.Text = "Export subjektů z Monitoringu zdravotních pojišťoven";
                label3.ForeColor = Color.Black;
                panel1.BackgroundImage = Properties.Resources.ZP_background;
            }
            else if (module == Module.ModuleType.DASHBOARD)
            {
                label3.Text = "Export subjektů z Globálního adresáře";
                // The global address book header uses white text on its own background, unlike the
                // three monitoring modules.
                label3.ForeColor = Color.White;
                panel1.BackgroundImage = Properties.Resources.MenuBackground5;
            }


            // Stored after the header is set up; the workers read it when they start, so it must
            // be set before any Save method runs.
            ModuleType = module;
        }

        /// <summary>
        /// Needs ExecutiveThread to have been created by a Save method first; it is started before
        /// the timer so the first tick already sees Started as true.
        /// </summary>
        public void RunThread()
        {
            // A background thread does not keep the process alive if the application closes
            // mid-export.
            ExecutiveThread.IsBackground = true;
            ExecutiveThread.Name = "ExportThread";
            // Set before the thread starts so the timer switches from 0% to real percentages from
            // its first tick.
            this.Started = true;
            ExecutiveThread.Start();
            timer1.Start();
        }

        /// <summary>
        /// With Async false the export runs on the calling thread, no timer starts and database
        /// errors are rethrown to the caller instead of only being logged.
        /// </summary>
        public void SaveCSV(string Path, bool Async = true)
        {
            this.Path = Path;

            if (Async)
            {
                ExecutiveThread = new Thread(new ThreadStart(ExportCSVThread));
                // The worker formats values with ToString, so giving it the application culture
                // makes dates and numbers in the file follow that culture rather than the thread
                // default.
                ExecutiveThread.CurrentCulture = Program.culture;
                RunThread();
            }
            else
            {
                // Runs on the caller's thread, so the thread culture of the caller applies and
                // Started stays false.
                ExportCSVThread();
            }
        }

        /// <summary>
        /// Always asynchronous: the thread is created with the application culture and handed to
        /// RunThread.
        /// </summary>
        public void SaveXML(string Path)
        {
            this.Path = Path;

            ExecutiveThread = new Thread(new ThreadStart(ExportXMLThread));
            ExecutiveThread.CurrentCulture = Program.culture;

            RunThread();
        }

        /// <summary>
        /// Follows the same sequence as SaveXML with ExportXLSThread as the worker.
        /// </summary>
        public void SaveXLS(string Path)
        {
            this.Path = Path;

            ExecutiveThread = new Thread(new ThreadStart(ExportXLSThread));
            ExecutiveThread.CurrentCulture = Program.culture;

            RunThread();
        }

        /// <summary>
        /// Follows the same sequence as SaveXML with ExportODSThread as the worker.
        /// </summary>
        public void SaveODS(string Path)
        {
            this.Path = Path;

            ExecutiveThread = new Thread(new ThreadStart(ExportODSThread));
            ExecutiveThread.CurrentCulture = Program.culture;

            RunThread();
        }

        #region EVENTS:

        private void ExportData_Load(object sender, EventArgs e)
        {
        }

        #endregion EVENTS:

        #region EXPORT FUNCTIONS:

        /// <summary>
        /// Works in two phases: one count query sets MaxRows and the starting key, then a loop
        /// writes a semicolon separated file page by page. Columns come from the query aliases, and
        /// the ID column is read only for paging and never written.
        /// </summary>
        private void ExportCSVThread()
        {
            // Read max count of rows
            int MinID = 0;
            DatabaseResult cnt = null;
                // For DPH and DASHBOARD the count runs over the LEFT JOIN with accounts, so a
                // subject with several accounts is counted once per account, matching how many
                // rows the page queries return.
                if (ModuleType == Module.ModuleType.IR) cnt = DBMonitoring.SledovaneSubjekty.Execute("SELECT COUNT(*) AS POCET, Min(ID) AS MIN_ID, Max(ID) AS MAX_ID FROM SledovaneSubjekty");
            else if (ModuleType == Module.ModuleType.DPH) cnt = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT COUNT(*) AS POCET, Min(TBL1.ID) AS MIN_ID, Max(TBL1.ID) AS MAX_ID FROM SledovaneSubjektyDPH AS TBL1 LEFT JOIN UctyDPH AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU");
            else if (ModuleType == Module.ModuleType.ZP) cnt = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT COUNT(*) AS POCET, Min(ID) AS MIN_ID, Max(ID) AS MAX_ID FROM SledovaneSubjektyZP");
            else if (ModuleType == Module.ModuleType.DASHBOARD) cnt = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT COUNT(*) AS POCET, Min(TBL1.ID) AS MIN_ID, Max(TBL1.ID) AS MAX_ID FROM SledovaneSubjektyCentral AS TBL1 LEFT JOIN UctyCentral TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU");

            if (cnt.State == DatabaseResult.StateEnum.Finished)
            {
                // COUNT(*) gives one row even on an empty table, so reading Rows[0] is expected; a
                // null count is treated as no rows.
                if (((DataTable)cnt.Result).Rows[0]["POCET"] != DBNull.Value)
                {
                    MaxRows = Convert.ToInt32(((DataTable)cnt.Result).Rows[0]["POCET"]);
                }
                else
                {
                    MaxRows = 0;
                }
                if (((DataTable)cnt.Result).Rows[0]["MIN_ID"] != DBNull.Value)
                {
                    // One less than the lowest ID, so the first page's condition ID > MinID still
                    // includes that ID; for example MIN_ID 5 gives MinID 4 and the first page
                    // starts at ID 5.
                    MinID = Convert.ToInt32(((DataTable)cnt.Result).Rows[0]["MIN_ID"]) - 1;
                }
                else
                {
                    // An empty table gives a null MIN_ID; starting from 0 then lets the first page
                    // return no rows, which ends the loop.
                    MinID = 0;
                }
            }
            else
            {
                Finished = true;
                // On the worker thread there is no caller to catch the exception, so it is logged
                // and the thread ends; on a synchronous call the exception goes back to the
                // caller.
                if (Thread.CurrentThread == ExecutiveThread)
                {
                    Program.Logger.Error("ApplicationError", cnt.Exception);
                    return;
                }
                throw cnt.Exception;
            }

            // Export
            int Page = 0;

            // CreateNew throws if the file already exists, so the caller must pass a path that is
            // not in use yet.
            using (FileStream fs = new FileStream(Path, FileMode.CreateNew, FileAccess.Write))
            {
                using (StreamWriter writer = new StreamWriter(fs, AppSettings.Encoding))
                {
                    // The loop ends only when a page returns zero rows, so one extra query always
                    // runs after the last data page; for example 2500 rows take pages of 1000,
                    // 1000 and 500 and then an empty fourth page.
                    bool Over = false;
                    while (!Over)
                    {
                        // Page counts from 1 and only the first page writes the header row, built
                        // from that page's columns even when the page has no rows.
                        Page++;
                        DatabaseResult read = null;
                        if (ModuleType == Module.ModuleType.IR)
                        {
                            // The FullDataExtended application type adds birth number, first name,
                            // surname and date of birth columns; the header and the rows follow
                            // whichever column set the query returns.
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                                read = DBMonitoring.SledovaneSubjekty.Execute("SELECT TOP 1000 TBL1.ID, TBL1.IC AS [IČ], TBL1.NAZEV AS [Název subjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznámka], TBL1.USERSYS AS [Systém uživatele], TBL1.RC AS [Rodné Číslo], TBL1.JMENO AS [Jméno], TBL1.PRIJMENI AS [Příjmení], TBL1.DATUMNAROZENI AS [Datum narození], TBL1.SKUPINA AS [Skupina ID], TBL2.NAZEV AS [Skupina Název] FROM (SELECT ID, IC, NAZEV, ADRESA, POZNAMKA, USERSYS, RC, JMENO, PRIJMENI, DATUMNAROZENI, SKUPINA FROM SledovaneSubjekty WHERE ID > " + MinID.ToString() + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID ORDER BY TBL1.ID");
                            else
                                read = DBMonitoring.SledovaneSubjekty.Execute("SELECT TOP 1000 TBL1.ID, TBL1.IC AS [IČ], TBL1.NAZEV AS [Název subjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznámka], TBL1.USERSYS AS [Systém uživatele], TBL1.SKUPINA AS [Skupina ID], TBL2.NAZEV AS [Skupina Název] FROM (SELECT ID, IC, NAZEV, ADRESA, POZNAMKA, USERSYS, SKUPINA FROM SledovaneSubjekty WHERE ID > " + MinID.ToString() + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID ORDER BY TBL1.ID");
                        }
                        else if (ModuleType == Module.ModuleType.DPH)
                        {
                            // Here TOP 1000 limits subjects in the inner query and the LEFT JOIN
                            // with accounts comes after, so a page can hold more than 1000 rows
                            // and a subject with several accounts appears once per account, all
                            // within the same page.
                            read = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT TBL1.ID, TBL1.IC AS [IČ], TBL1.DIC AS [DIČ], TBL1.NAZEV AS [Název subjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznámka], TBL1.USERSYS AS [Systém uživatele], TBL1.SKUPINA AS [Skupina ID], TBL1.SKUPINANAZEV AS [Skupina Název], TBL2.UCET AS [Účet], TBL2.PREDCISLI AS [Předčíslí], TBL2.CISLO AS [Číslo], TBL2.KODBANKY AS [Kód banky] FROM (SELECT TOP 1000 TBL3.ID, TBL3.IC, TBL3.DIC, TBL3.NAZEV, TBL3.ADRESA, TBL3.POZNAMKA, TBL3.USERSYS, TBL3.SKUPINA, TBL4.NAZEV AS SKUPINANAZEV FROM SledovaneSubjektyDPH AS TBL3 INNER JOIN SkupinyDPH AS TBL4 ON TBL3.SKUPINA = TBL4.ID WHERE TBL3.ID > " + MinID.ToString() + " ORDER BY TBL3.ID) AS TBL1 LEFT JOIN UctyDPH AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU ORDER BY TBL1.ID");
                        }
                        else if (ModuleType == Module.ModuleType.ZP)
                        {
                            // Same paging as IR without the extended columns; the INNER JOIN with
                            // groups leaves out subjects whose group has no match.
                            read = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT TOP 1000 TBL1.ID, TBL1.IC AS [IČ], TBL1.NAZEV AS [Název subjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznámka], TBL1.USERSYS AS [Systém uživatele], TBL1.SKUPINA AS [Skupina ID], TBL2.NAZEV AS [Skupina Název] FROM (SELECT ID, IC, NAZEV, ADRESA, POZNAMKA, USERSYS, SKUPINA FROM SledovaneSubjektyZP WHERE ID > " + MinID.ToString() + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID ORDER BY TBL1.ID");
                        }
                        else if (ModuleType == Module.ModuleType.DASHBOARD)
                        {
                            // Same structure as the DPH query, reading the central tables and
                            // their accounts.
                            read = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT TBL1.ID, TBL1.IC AS [IČ], TBL1.DIC AS [DIČ], TBL1.NAZEV AS [Název subjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznámka], TBL1.USERSYS AS [Systém uživatele], TBL1.SKUPINA AS [Skupina ID], TBL1.SKUPINANAZEV AS [Skupina Název], TBL2.UCET AS [Účet], TBL2.PREDCISLI AS [Předčíslí], TBL2.CISLO AS [Číslo], TBL2.KODBANKY AS [Kód banky] FROM (SELECT TOP 1000 TBL3.ID, TBL3.IC, TBL3.DIC, TBL3.NAZEV, TBL3.ADRESA, TBL3.POZNAMKA, TBL3.USERSYS, TBL3.SKUPINA, TBL4.NAZEV AS SKUPINANAZEV FROM SledovaneSubjektyCentral AS TBL3 INNER JOIN SkupinyCentral AS TBL4 ON TBL3.SKUPINA = TBL4.ID WHERE TBL3.ID > " + MinID.ToString() + " ORDER BY TBL3.ID) AS TBL1 LEFT JOIN UctyCentral AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU ORDER BY TBL1.ID");
                        }

                        // A failed page query closes the file, leaving the rows written so far in
                        // it, then handles the error the same way as the count query.
                        if (read.State == DatabaseResult.StateEnum.Finished)
                        {
                            using (DataTable dt = (DataTable)read.Result)
                            {

                                // If 1, write header
                                if (Page.Equals(1))
                                {
                                    int n = 0;
                                    string Row = string.Empty;
                                    foreach (DataColumn dc in dt.Columns)
                                    {
                                        // ID is skipped in the header and in every row, yet the
                                        // query still returns it because paging depends on it.
                                        if (!dc.ColumnName.Equals("ID", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            // The flag n places the semicolon only before the
                                            // second and later columns; for example the columns
                                            // ID, IČ and Adresa give "IČ";"Adresa".
                                            if (n > 0)
                                            {
                                                Row += ";";
                                            }
                                            else
                                            {
                                                n = 1;
                                            }
                                            Row += "\"" + dc.ColumnName.ToString() + "\"";
                                        }
                                    }
                                    writer.WriteLine(Row);
                                }


                                // Read and write data
                                foreach (DataRow dr in dt.Rows)
                                {
                                    int n = 0;
                                    string Row = string.Empty;
                                    foreach (DataColumn dc in dr.Table.Columns)
                                    {
                                        if (!dc.ColumnName.Equals("ID", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            if (n > 0)
                                            {
                                                Row += ";";
                                            }
                                            else
                                            {
                                                n = 1;
                                            }
                                            // Every value is wrapped in double quotes; a database
                                            // null turns into an empty string and is written as
                                            // "".
                                            Row += "\"" + dr[dc].ToString() + "\"";
                                        }
                                    }
                                    writer.WriteLine(Row);

                                    // Rows are ordered by ID, so after the last row of a page
                                    // MinID holds the highest ID written and the next query
                                    // continues right after it.
                                    MinID = Convert.ToInt32(dr["ID"]);
                                    CurrentRow = MinID;
                                }

                                // If no data, end
                                if (dt.Rows.Count == 0)
                                {
                                    // An empty page is the only way out of the loop on success.
                                    Over = true;
                                }
                            }
                        }
                        else
                        {
                            // Closed explicitly before Finished is set, so the timer never reports
                            // the export finished while the file is still held open.
                            writer.Close();
                            fs.Close();

                            Finished = true;
                            if (Thread.CurrentThread == ExecutiveThread)
                            {
                                Program.Logger.Error("ApplicationError", read.Exception);
                                return;
                            }
                            throw read.Exception;
                        }
                    }
                    // The writer is closed before the stream because closing the writer flushes
                    // its buffer into the stream.
                    writer.Close();
                    fs.Close();
                }
            }

            // Set only after the file is closed, so the finished layout and the file link appear
            // once the file is complete.
            Finished = true;
        }

        /// <summary>
        /// Uses the same count query and ID keyed paging as the CSV export, but writes each record
        /// as a row element under an ins root element. It always runs on ExecutiveThread, so every
        /// database error is logged and none is rethrown.
        /// </summary>
        private void ExportXMLThread()
        {
            // Read max count of rows
            int MinID = 0;
            DatabaseResult cnt = null;
                if (ModuleType == Module.ModuleType.IR) cnt = DBMonitoring.SledovaneSubjekty.Execute("SELECT COUNT(*) AS POCET, Min(ID) AS MIN_ID, Max(ID) AS MAX_ID FROM SledovaneSubjekty");
            else if (ModuleType == Module.ModuleType.DPH) cnt = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT COUNT(*) AS POCET, Min(TBL1.ID) AS MIN_ID, Max(TBL1.ID) AS MAX_ID FROM SledovaneSubjektyDPH AS TBL1 LEFT JOIN UctyDPH AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU");
            else if (ModuleType == Module.ModuleType.ZP)  cnt = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT COUNT(*) AS POCET, Min(ID) AS MIN_ID, Max(ID) AS MAX_ID FROM SledovaneSubjektyZP");
            else if (ModuleType == Module.ModuleType.DASHBOARD)  cnt = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT COUNT(*) AS POCET, Min(TBL1.ID) AS MIN_ID, Max(TBL1.ID) AS MAX_ID FROM SledovaneSubjektyCentral AS TBL1 LEFT JOIN UctyCentral AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU");


            if (cnt.State == DatabaseResult.StateEnum.Finished)
            {
                if (((DataTable)cnt.Result).Rows[0]["POCET"] != DBNull.Value)
                {
                    MaxRows = Convert.ToInt32(((DataTable)cnt.Result).Rows[0]["POCET"]);
                }
                else
                {
                    MaxRows = 0;
                }
                if (((DataTable)cnt.Result).Rows[0]["MIN_ID"] != DBNull.Value)
                {
                    // As in the CSV export, one less than the lowest ID so the first page includes
                    // it.
                    MinID = Convert.ToInt32(((DataTable)cnt.Result).Rows[0]["MIN_ID"]) - 1;
                }
                else
                {
                    MinID = 0;
                }
            }
            else
            {
                // Finished is set so the timer can end the waiting layout.
                Finished = true;
                Program.Logger.Error("ApplicationError", cnt.Exception);
                return;
            }

            // Export
            XmlWriterSettings xws = new XmlWriterSettings();
            // The XML declaration and the file bytes use the same encoding setting as the CSV
            // export.
            xws.Encoding = AppSettings.Encoding;
            xws.Indent = true;
            xws.NewLineOnAttributes = true;

            // Unlike the CSV export, XmlWriter.Create with a file name replaces an existing file
            // instead of failing.
            using (XmlWriter writer = XmlWriter.Create(Path, xws))
            {
                writer.WriteStartDocument();
                // The root element stays open across all pages and is closed after the loop, so
                // every row element sits inside it.
                writer.WriteStartElement("ins");

                bool Over = false;
                while (!Over)
                {
                    DatabaseResult read = null;
                    if (ModuleType == Module.ModuleType.IR)
                    {
                        // The aliases here have no spaces or diacritics, unlike the CSV ones,
                        // because they become element names and XmlWriter rejects names that are
                        // not valid XML names.
                        if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                            read = DBMonitoring.SledovaneSubjekty.Execute("SELECT TOP 1000 TBL1.ID, TBL1.IC AS [IC], TBL1.NAZEV AS [NazevSubjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznamka], TBL1.USERSYS AS [SystemUzivatele], TBL1.RC AS [RodneCislo], TBL1.JMENO AS [Jmeno], TBL1.PRIJMENI AS [Prijmeni], TBL1.DATUMNAROZENI AS [DatumNarozeni], TBL1.SKUPINA AS [SkupinaID], TBL2.NAZEV AS [SkupinaNazev] FROM (SELECT ID, IC, NAZEV, ADRESA, POZNAMKA, USERSYS, RC, JMENO, PRIJMENI, DATUMNAROZENI, SKUPINA FROM SledovaneSubjekty WHERE ID > " + MinID.ToString() + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID ORDER BY TBL1.ID");
                        else
                            read = DBMonitoring.SledovaneSubjekty.Execute("SELECT TOP 1000 TBL1.ID, TBL1.IC AS [IC], TBL1.NAZEV AS [NazevSubjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznamka], TBL1.USERSYS AS [SystemUzivatele], TBL1.SKUPINA AS [SkupinaID], TBL2.NAZEV AS [SkupinaNazev] FROM (SELECT ID, IC, NAZEV, ADRESA, POZNAMKA, USERSYS, SKUPINA FROM SledovaneSubjekty WHERE ID > " + MinID.ToString() + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID ORDER BY TBL1.ID");
                    }
                    else if (ModuleType == Module.ModuleType.DPH)
                    {
                        // TOP 1000 applies to subjects before the account join, so one subject
                        // gives one row element per account.
                        read = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT TBL1.ID, TBL1.IC AS [IC], TBL1.DIC AS [DIC], TBL1.NAZEV AS [NazevSubjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznamka], TBL1.USERSYS AS [SystemUzivatele], TBL1.SKUPINA AS [SkupinaID], TBL1.SKUPINANAZEV AS [SkupinaNazev], TBL2.UCET AS [Ucet], TBL2.PREDCISLI AS [Predcisli], TBL2.CISLO AS [Cislo], TBL2.KODBANKY AS [KodBanky] FROM (SELECT TOP 1000 TBL3.ID, TBL3.IC, TBL3.DIC, TBL3.NAZEV, TBL3.ADRESA, TBL3.POZNAMKA, TBL3.USERSYS, TBL3.SKUPINA, TBL4.NAZEV AS SKUPINANAZEV FROM SledovaneSubjektyDPH AS TBL3 INNER JOIN SkupinyDPH AS TBL4 ON TBL3.SKUPINA = TBL4.ID WHERE TBL3.ID > " + MinID.ToString() + " ORDER BY TBL3.ID) AS TBL1 LEFT JOIN UctyDPH AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU ORDER BY TBL1.ID");
                    }
                    else if (ModuleType == Module.ModuleType.ZP)
                    {
                        read = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT TOP 1000 TBL1.ID, TBL1.IC AS [IC], TBL1.NAZEV AS [NazevSubjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznamka], TBL1.USERSYS AS [SystemUzivatele], TBL1.SKUPINA AS [SkupinaID], TBL2.NAZEV AS [SkupinaNazev] FROM (SELECT ID, IC, NAZEV, ADRESA, POZNAMKA, USERSYS, SKUPINA FROM SledovaneSubjektyZP WHERE ID > " + MinID.ToString() + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID ORDER BY TBL1.ID");
                    }
                    else if (ModuleType == Module.ModuleType.DASHBOARD)
                    {
                        read = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT TBL1.ID, TBL1.IC AS [IC], TBL1.DIC AS [DIC], TBL1.NAZEV AS [NazevSubjektu], TBL1.ADRESA AS [Adresa], TBL1.POZNAMKA AS [Poznamka], TBL1.USERSYS AS [SystemUzivatele], TBL1.SKUPINA AS [SkupinaID], TBL1.SKUPINANAZEV AS [SkupinaNazev], TBL2.UCET AS [Ucet], TBL2.PREDCISLI AS [Predcisli], TBL2.CISLO AS [Cislo], TBL2.KODBANKY AS [KodBanky] FROM (SELECT TOP 1000 TBL3.ID, TBL3.IC, TBL3.DIC, TBL3.NAZEV, TBL3.ADRESA, TBL3.POZNAMKA, TBL3.USERSYS, TBL3.SKUPINA, TBL4.NAZEV AS SKUPINANAZEV FROM SledovaneSubjektyCentral AS TBL3 INNER JOIN SkupinyCentral AS TBL4 ON TBL3.SKUPINA = TBL4.ID WHERE TBL3.ID > " + MinID.ToString() + " ORDER BY TBL3.ID) AS TBL1 LEFT JOIN UctyCentral AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU ORDER BY TBL1.ID");
                    }

                    if (read.State == DatabaseResult.StateEnum.Finished)
                    {
                        using (DataTable dt = (DataTable)read.Result)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                // One row element per result row, holding one child element per
                                // column except ID.
                                writer.WriteStartElement("row");

                                foreach (DataColumn dc in dr.Table.Columns)
                                {
                                    if (!dc.ColumnName.Equals("ID", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // A database null becomes an empty element, since its
                                        // ToString gives an empty string.
                                        writer.WriteElementString(dc.ColumnName, dr[dc].ToString());
                                    }
                                }
                                writer.WriteEndElement();

                                // Advances the paging key and the progress value in the same way
                                // as the CSV export.
                                MinID = Convert.ToInt32(dr["ID"]);
                                CurrentRow = MinID;
                            }

                            // If no data, end
                            if (dt.Rows.Count == 0)
                            {
                                Over = true;
                            }
                        }
                    }
                    else
                    {
                        // Finished lets the timer end the waiting layout; the return leaves the
                        // loop before the root element is closed explicitly.
                        Finished = true;
                        Program.Logger.Error("ApplicationError", read.Exception);
                        return;
                    }
                }

                // Closes the ins root and ends the document only after the empty page ends the
                // loop.
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            Finished = true;
        }

        /// <summary>
        /// Export XLS
        /// </summary>
        private void ExportXLSThread()
        {
            // Export done
            Finished = true;
        }

        /// <summary>
        /// Export ODS
        /// </summary>
        private void ExportODSThread()
        {
            // Export done
            Finished = true;
        }

        #endregion EXPORT FUNCTIONS:

        #region BUTTONS:

        /// <summary>
        /// Runs on the UI thread at the default WinForms timer interval and only reads the values
        /// the worker writes, so the worker never touches controls directly.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Started)
            {
                if (MaxRows > 0)
                {
                    // Integer arithmetic: for example CurrentRow 250 and MaxRows 1000 give 25000 /
                    // 1000, shown as 25%.
                    label5.Text = Convert.ToInt32(((CurrentRow * 100) / MaxRows)).ToString() + "%";
                }
                else
                {
                    // With no counted rows there is nothing to wait for, so the label shows 100%
                    // at once.
                    label5.Text = "100%";
                }
            }
            else
            {
                label5.Text = "0%";
            }

            // Runs once, because the timer stops inside this block: it removes the waiting image
            // and its caption and moves the remaining controls up into their space.
            if (Finished)
            {
                // Every remaining control moves up and the form shrinks by this same amount; for
                // example label2 moves from y 169 to 49 and the form height from 311 to 191.
                int ad = 120;

                label2.Location = new Point(label2.Location.X, label2.Location.Y - ad);
                linkLabel1.Location = new Point(linkLabel1.Location.X, linkLabel1.Location.Y - ad);

                label7.Location = new Point(label7.Location.X, label7.Location.Y - ad);
                label8.Location = new Point(label8.Location.X, label8.Location.Y - ad);
                label4.Location = new Point(label4.Location.X, label4.Location.Y - ad);
                label5.Location = new Point(label5.Location.X, label5.Location.Y - ad);

                button1.Location = new Point(button1.Location.X, button1.Location.Y - ad);

                // The minimum and maximum sizes are lowered before Size is set, because the form
                // cannot be made smaller than its current MinimumSize.
                this.MinimumSize = new Size(Size.Width, Size.Height - ad);
                this.MaximumSize = new Size(Size.Width, Size.Height - ad);
                this.Size = new Size(Size.Width, Size.Height - ad);

                label5.Text = "100%";
                // The new button text is what button1_Click checks to tell a finished export from
                // a running one.
                button1.Text = "Ok";

                timer1.Stop();

                this.Controls.Remove(pictureBox1);
                this.Controls.Remove(label1);
                this.Update();
            }

            // Updated on every tick, including the final one, so the last ID written is shown
            // after the layout change.
            label8.Text = this.CurrentRow.ToString() + " záznamů";
        }

        /// <summary>
        /// The button text tells apart the two states: Storno while the export runs, Ok once
        /// timer1_Tick has seen Finished.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (button1.Text.Equals("Ok", StringComparison.InvariantCultureIgnoreCase))
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                try
                {
                    // Any exception from aborting is only logged, so the dialog still closes with
                    // Abort; this includes a synchronous CSV export, where no thread was created
                    // and ExecutiveThread is null.
                    ExecutiveThread.Abort();
                }
                catch (Exception ex)
                {
                    Program.Logger.Error("ApplicationError", ex);
                }
                // Setting DialogResult closes a modal dialog and tells the caller the export was
                // cancelled, without deleting the file written so far.
                this.DialogResult = DialogResult.Abort;
            }
        }

        #endregion BUTTONS:

        /// <summary>
        /// Opens the exported file through Process.Start using its stored path, which is the same
        /// text the Path setter put into the link.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(PathValue);
        }
    }
}
