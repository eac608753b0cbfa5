/*
 * Exports the rows of the Temp table in the grid's temporary database to a CSV or XML file on a
 * background thread, while a dialog shows progress. A Save method stores the target path (also
 * shown in the link label), builds the worker thread and calls RunThread, which starts the thread
 * and the polling timer. The worker sets MaxRows from a count query, then reads batches of up to
 * 1000 rows by MdbDataViewTempID, raising CurrentRow and finally setting Finished. The timer reads
 * these fields to update the labels, and once Finished is set it shrinks the dialog and turns
 * Storno into Ok. The file also holds plain settings classes for the menu view, subject and event
 * filters, and full-text search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Monitoring.WinForms.FoundEventsControlsZP
{
    /// <summary>
    /// Holds only the view-data enum that MainMenu.InsViewType uses.
    /// </summary>
    public class FoundEventControlsZP
    {
        public enum InsViewDataTypeEnum
        {
            NotSet = 0,
            Data = 1,
            Subj = 2
        }
    }

    /// <summary>
    /// The view settings of the main menu; the constructor sets only three of its properties, and
    /// the other flags keep their default of false.
    /// </summary>
    public class MainMenu
    {
        /// <summary>
        /// The two branches differ only in InsViewType: Default true gives Data, otherwise NotSet;
        /// both set ViewOnlyUnRead to false and ViewType to AllSujectsZP.
        /// </summary>
        public MainMenu(Boolean Default = false)
        {
            if (!Default)
            {
                InsViewType = FoundEventControlsZP.InsViewDataTypeEnum.NotSet;
                ViewOnlyUnRead = false;
                ViewType = MainMenu.ViewTypeEnum.AllSujectsZP;
            }
            else
            {
                InsViewType = FoundEventControlsZP.InsViewDataTypeEnum.Data;
                ViewOnlyUnRead = false;
                ViewType = MainMenu.ViewTypeEnum.AllSujectsZP;
            }
        }

        public enum ViewTypeEnum
        {
            AllSujectsZP = 0,
            SubjectsWithRecord = 1,
            SubjectsWithoutRecord = 2
        }

        public FoundEventControlsZP.InsViewDataTypeEnum InsViewType { get; set; }

        public Boolean ViewOnlyUnRead { get; set; }

        public MainMenu.ViewTypeEnum ViewType { get; set; }

        public Boolean ViewOnlyWithPDF { get; set; }

        public Boolean DontShowSecondaryEvents { get; set; }

        public Boolean DontShowPrihlaskyEvents { get; set; }

        public Boolean ShowPoznamky { get; set; }    }

    //Filters for subjects
    public class FiltersSubject
    {
        /// <summary>
        /// Both branches set the same values, so the argument does not change the result: empty
        /// strings for the texts and -1 for Skupina and Uzivatel.
        /// </summary>
        public FiltersSubject(Boolean Default = false)
        {
            if (!Default)
            {
                Nazev = "";
                Adresa = "";
                IC = "";
                Skupina = -1;
                Uzivatel = -1;
            }
            else
            {
                Nazev = "";
                Adresa = "";
                IC = "";
                Skupina = -1;
                Uzivatel = -1;
            }
        }

        public string Nazev { get; set; }
        public string IC { get; set; }
        public string Adresa { get; set; }
        public int Skupina { get; set; }
        public int Uzivatel { get; set; }
    }

    //Filters for events
    public class FiltersEvents
    {
        /// <summary>
        /// Both branches are identical; the dates start at the current time but stay inactive while
        /// their flags are false, and StavRizeniString is not set here, so it stays null.
        /// </summary>
        public FiltersEvents(Boolean Default = false)
        {
            if (!Default)
            {
                FromDateFilter = false;
                FromDate = DateTime.Now;
                ToDateFilter = false;
                ToDate = DateTime.Now;
                Oddil = "";
                StavRizeni = -1;
                FiltrTypuUdalosti = -1;
            }
            else
            {
                FromDateFilter = false;
                FromDate = DateTime.Now;
                ToDateFilter = false;
                ToDate = DateTime.Now;
                Oddil = "";
                StavRizeni = -1;
                FiltrTypuUdalosti = -1;
            }
        }
        public Boolean FromDateFilter { get; set; }
        public DateTime FromDate { get; set; }
        public Boolean ToDateFilter { get; set; }
        public DateTime ToDate { get; set; }
        public string Oddil { get; set; }
        public int StavRizeni { get; set; }
        public string StavRizeniString { get; set; }
        public int FiltrTypuUdalosti { get; set; }

    }

    //FullText
    public class FullText
    {
        /// <summary>
        /// Both branches leave Nazev and IC as empty strings, whatever the argument.
        /// </summary>
        public FullText(Boolean Default = false)
        {
            if (!Default)
            {
                Nazev = "";
                IC = "";
            }
            else
            {
                Nazev = "";
                IC = "";
            }
        }

        public string Nazev { get; set; }
        public string IC { get; set; }
    }

    public partial class ExportDataZP : Form
    {
        /// <summary>
        /// The view type passed in by the caller; it is only stored here.
        /// </summary>
        private MainMenu.ViewTypeEnum type;

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.LinkLabel linkLabel1;

        /// <summary>
        /// Setting the path also shows it in the link label, so a click on the label opens the same
        /// file the worker writes.
        /// </summary>
        private string Path
        {
            get
            {
                return PathValue;
            }
            set
            {
                linkLabel1.Text = value;
                PathValue = value;
            }
        }
        /// <summary>
        /// Fields below are shared between the worker thread, which writes MaxRows, CurrentRow and
        /// Finished, and the UI timer, which reads them on every tick.
        /// </summary>
        private MdbDataView mdbDataView1 = null;
        private string PathValue = string.Empty;
        private System.Threading.Thread ExecutiveThread = null;

        private int MaxRows = 0;
        private int CurrentRow = 0;

        private bool Started = false;
        private bool Finished = false;
        private bool ExportPoznamky = false;
        private bool isFullText = false;

        /// <summary>
        /// Set by the caller before a Save method runs; when true, only the selected grid rows are
        /// exported.
        /// </summary>
        public bool ExportSelected = false;

        /// <summary>
        /// The grid supplies both the selection and the path and password of the temporary database
        /// that the export threads query.
        /// </summary>
        public ExportDataZP(MdbDataView e, MainMenu.ViewTypeEnum type, bool Poznamky, bool FullText)
        {
            this.InitializeComponent();
            mdbDataView1 = e;
            this.type = type;
            ExportPoznamky = Poznamky;
            isFullText = FullText;
        }

        /// <summary>
        /// Gathers the Name of each visible grid column, in column order, passing ", " to
        /// Common.StringBuilder.
        /// </summary>
        private string GetVisibleColumns()
        {
            Common.StringBuilder n = new Common.StringBuilder(", ");
            foreach (DataGridViewColumn item in mdbDataView1.Columns)
                if (item.Visible)
                {
                    n.AddString(item.Name);
                }
            return n.BuildString();
        }

        /// <summary>
        /// Like GetVisibleColumns, but gathers the header texts and passes ";" instead.
        /// </summary>
        private string GetVisibleColumnsText()
        {
            Common.StringBuilder n = new Common.StringBuilder(";");
            foreach (DataGridViewColumn item in mdbDataView1.Columns)
                if (item.Visible)
                {
                    n.AddString(item.HeaderText);
                }
            return n.BuildString();
        }

        /// <summary>
        /// ExecutiveThread must already be built by a Save method, or the first line fails on null.
        /// As a background thread it does not keep the process alive, and the timer begins polling
        /// the progress fields only after the thread has started.
        /// </summary>
        public void RunThread()
        {
            ExecutiveThread.IsBackground = true;
            ExecutiveThread.Name = "ExportThread";
            Started = true;
            ExecutiveThread.Start();
            timer1.Start();
        }

        /// <summary>
        /// The path is set on the UI thread before the worker starts, because the worker reads
        /// this.Path when it opens the file.
        /// </summary>
        public void SaveCSV(string Path)
        {
            this.Path = Path;

            // The thread body is built by Export.Catching from the CSV export and Failed; the
            // thread runs with the program's culture, which affects how ToString formats numbers
            // and dates in the file.
            ExecutiveThread = new System.Threading.Thread(FoundEventsControls.Export.Catching(ExportCSVThread, Failed));
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        public void SaveXML(string Path)
        {
            this.Path = Path;

            ExecutiveThread = new System.Threading.Thread(FoundEventsControls.Export.Catching(ExportXMLThread, Failed));
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        /// <summary>
        /// Unlike CSV and XML, the XLS and ODS threads are started directly, without the Catching
        /// wrapper.
        /// </summary>
        public void SaveXLS(string Path)
        {
            this.Path = Path;

            ExecutiveThread = new System.Threading.Thread(new System.Threading.ThreadStart(ExportXLSThread));
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        public void SaveODS(string Path)
        {
            this.Path = Path;

            ExecutiveThread = new System.Threading.Thread(new System.Threading.ThreadStart(ExportODSThread));
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        /// <summary>The message of a failed export, shown when the dialog finishes.</summary>
        private string Error = null;
        /// <summary>
        /// Stores the message with the "Chyba: " prefix and sets Finished, so the next timer tick
        /// shows this text in place of "100%".
        /// </summary>
        private void Failed(Exception ex)
        {
            Error = "Chyba: " + ex.Message;
            Finished = true;
        }

        private void ExportData_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The range runs from the lowest to the highest selected row, in whatever order the rows
        /// were selected; the rows between them that are not selected are skipped by the export
        /// threads.
        /// </summary>
        private int GetSelectectedMinID()
        {
            var min = 0;
            var max = 0;

            if (mdbDataView1.SelectedRows.Count == 0)
            {
            }
            else if (mdbDataView1.SelectedRows.Count == 1)
            {
                // A single selected row maps to its index plus one, like the multi-row
                // selections.
                min = mdbDataView1.SelectedRows[0].Index + 1;
                max = mdbDataView1.SelectedRows[0].Index + 1;
            }
            else
            {
                // With rows 9 and 12 selected, min is 10 and max is 13.
                min = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Min(r => r.Index) + 1;
                max = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Max(r => r.Index) + 1;
            }
            return min;
        }

        /// <summary>
        /// Maps the selection the same way as GetSelectectedMinID but returns the largest selected
        /// index plus one, or 0 when nothing is selected.
        /// </summary>
        private int GetSelectectedMaxID()
        {
            var min = 0;
            var max = 0;

            if (mdbDataView1.SelectedRows.Count == 0)
            {
            }
            else if (mdbDataView1.SelectedRows.Count == 1)
            {
                min = mdbDataView1.SelectedRows[0].Index + 1;
                max = mdbDataView1.SelectedRows[0].Index + 1;
            }
            else
            {
                min = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Min(r => r.Index) + 1;
                max = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Max(r => r.Index) + 1;
            }
            return max;
        }

        /// <summary>
        /// Writes a semicolon-separated CSV file: one header row, then every exported row, read in
        /// batches that follow MdbDataViewTempID upward.
        /// </summary>
        private void ExportCSVThread()
        {
            var ID = 0;

            // The grid row index plus one is compared directly with MdbDataViewTempID, both for
            // the range bounds and for the set of selected IDs.
            int SelectedMinId = GetSelectectedMinID();
            int SelectedMaxId = GetSelectectedMaxID();
            // With no selected rows and ExportSelected set, min and max are 0, the range holds no
            // rows, and the file gets only the header line.
            var SelectedIds = new HashSet<int>(mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index + 1));

            DatabaseResult mdbResult = null;
            if (ExportSelected)
            {
                // The count covers the whole range, including rows that are not selected, so with
                // rows 9 and 12 selected MaxRows is 4 while only 2 rows are written, and the
                // percentage stays at 50% until the finished tick shows 100%.
                mdbResult = MdbClient.Execute(string.Format("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp WHERE MdbDataViewTempID >= {0} And MdbDataViewTempID <= {1}", SelectedMinId, SelectedMaxId), mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            }
            else
            {
                mdbResult = MdbClient.Execute("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            }
            if (mdbResult.State == DatabaseResult.StateEnum.Ok)
            {
                if (((DataTable)mdbResult.Result).Rows[0]["POCET"] != DBNull.Value)
                {
                    // A null count leaves MaxRows at 0, and the timer then shows 100% as soon as
                    // the export has started.
                    MaxRows = Convert.ToInt32(((DataTable)mdbResult.Result).Rows[0]["POCET"]);
                }
                else
                {
                    MaxRows = 0;
                }

                if (((DataTable)mdbResult.Result).Rows[0]["MIN_ID"] != DBNull.Value)
                {
                    // Starting one below the smallest ID makes the first batch's "> ID" condition
                    // include that row; with MIN_ID 10, ID becomes 9.
                    ID = Convert.ToInt32(((DataTable)mdbResult.Result).Rows[0]["MIN_ID"]) - 1;
                }
                else
                {
                    ID = 0;
                }
            }
            else
            {
                // Finished is set before the throw, so the dialog still reaches its end state if
                // the exception is handled outside this method.
                Finished = true;
                throw mdbResult.Exception;
            }

            var I = 0;

            // CreateNew throws if the file already exists; the dialog shows the error.
            using (FileStream fs = new FileStream(this.Path, FileMode.CreateNew, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs, AppSettings.Encoding))
                {
                    Common.StringBuilder sender_notes = new Common.StringBuilder(", ");
                    // Builds "NAME AS [TEXT_NAME]" for each extra note column; these are added to
                    // the query only when notes are exported outside full-text mode.
                    foreach (Col item in Poznamky.notes.MZP) sender_notes.AddString(item.NAME + " AS [" + item.TEXT_NAME + "]");

                    var currentBatch = false;

                    // Keyset paging: each query takes up to 1000 rows above the last ID reached,
                    // and the loop ends only when a query returns no rows; 2500 rows need four
                    // queries, of 1000, 1000, 500 and 0 rows.
                    while (!currentBatch)
                    {
                        I++;

                        DatabaseResult qResult = null;
                        // The upper bound is added only for a selected export; the lower bound
                        // always comes from ID.
                        String StrSelTempID = ExportSelected ? " And MdbDataViewTempID <= " + SelectedMaxId.ToString() : "";

                        // In full-text mode the plain column set is used and ExportPoznamky is
                        // ignored.
                        if (isFullText)
                        {
                            qResult = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], NAZEV AS [Název subjektu], ADRESA AS [Adresa], DLUH AS [Dluh - v Kč], TYP AS [Zdravotní pojišťovny], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + StrSelTempID + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                        }
                        else
                        {
                            // The notes variant adds the user system, the note and any extra note
                            // columns, appending the extra list after a comma only when it is not
                            // empty.
                            if (!ExportPoznamky) qResult = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], NAZEV AS [Název subjektu], ADRESA AS [Adresa], DLUH AS [Dluh - v Kč], TYP AS [Zdravotní pojišťovny], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + StrSelTempID + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            else qResult = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], NAZEV AS [Název subjektu], ADRESA AS [Adresa], DLUH AS [Dluh - v Kč], TYP AS [Zdravotní pojišťovny], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sender_notes.BuildString().Length > 0 ? ", " + sender_notes.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + StrSelTempID + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                        }

                        if (qResult.State == DatabaseResult.StateEnum.Ok)
                        {
                            using (DataTable dt = (DataTable)qResult.Result)
                            {
                                // The header is written once, from the columns of the first batch,
                                // even when that batch is empty; header names are quoted but their
                                // quotes are not doubled.
                                if (I.Equals(1))
                                {
                                    var t = 0;
                                    var r = string.Empty;
                                    foreach (DataColumn dataColumn in dt.Columns)
                                    {
                                        // MdbDataViewTempID is selected only for paging and is
                                        // left out of both the header and the data rows.
                                        if (!dataColumn.ColumnName.Equals("MdbDataViewTempID", System.StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            if (t > 0)
                                            {
                                                r += ";";
                                            }
                                            else
                                            {
                                                t = 1;
                                            }

                                            r += "\"" + dataColumn.ColumnName.ToString() + "\"";
                                        }
                                    }
                                    sw.WriteLine(r);
                                }

                                foreach (DataRow dataRow in dt.Rows)
                                {
                                    // A skipped row still moves ID forward, so the next batch
                                    // starts after it and does not read it again.
                                    if (ExportSelected && !SelectedIds.Contains(Convert.ToInt32(dataRow["MdbDataViewTempID"])))
                                    {
                                        ID = Convert.ToInt32(dataRow["MdbDataViewTempID"]);
                                        continue;
                                    }
                                    var t = 0;
                                    var writeString = string.Empty;
                                    foreach (DataColumn dataColumn in dataRow.Table.Columns)
                                    {
                                        if (!dataColumn.ColumnName.Equals("MdbDataViewTempID", System.StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            if (t > 0)
                                            {
                                                writeString += ";";
                                            }
                                            else
                                            {
                                                t = 1;
                                            }

                                            // Every value is wrapped in quotes and joined with
                                            // semicolons; quotes inside a value are doubled.
                                            writeString += "\"" + dataRow[dataColumn].ToString().Replace("\"", "\"\"") + "\"";
                                        }
                                    }
                                    sw.WriteLine(writeString);
                                    // ID follows the last written row, which becomes the lower
                                    // bound of the next query.
                                    ID = Convert.ToInt32(dataRow["MdbDataViewTempID"]);
                                    // The progress counter counts the written rows.
                                    CurrentRow++;
                                }
                                // A batch with fewer than 1000 rows still runs one more query;
                                // only an empty result ends the loop.
                                if (dt.Rows.Count == 0)
                                {
                                    currentBatch = true;
                                }
                            }
                            ((DataTable)qResult.Result).Dispose();
                            GC.ReRegisterForFinalize(qResult.Result);
                        }
                        else
                        {
                            // On a failed batch the writer and stream are closed before the throw,
                            // so the rows written so far stay in the file.
                            sw.Close();
                            fs.Close();
                            Finished = true;
                            throw qResult.Exception;
                        }
                    }
                    sw.Close();
                    fs.Close();
                }
            }
            Finished = true;
        }

        /// <summary>
        /// Writes the same rows as the CSV export as XML: one platci_ZP root with a row element per
        /// record and a child element per column.
        /// </summary>
        private void ExportXMLThread()
        {
            int ID = 0;

            int SelectedMinId = GetSelectectedMinID();
            int SelectedMaxId = GetSelectectedMaxID();
            var SelectedIds = new HashSet<int>(mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index + 1));

            DatabaseResult mdbResult = null;
            if (ExportSelected)
            {
                mdbResult = MdbClient.Execute(string.Format("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp WHERE MdbDataViewTempID >= {0} And MdbDataViewTempID <= {1}", SelectedMinId, SelectedMaxId), mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            }
            else
            {
                mdbResult = MdbClient.Execute("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            }
            if (mdbResult.State == DatabaseResult.StateEnum.Ok)
            {
                if (((DataTable)mdbResult.Result).Rows[0]["POCET"] != DBNull.Value)
                {
                    MaxRows = Convert.ToInt32(((DataTable)mdbResult.Result).Rows[0]["POCET"]);
                }
                else
                {
                    MaxRows = 0;
                }

                if (((DataTable)mdbResult.Result).Rows[0]["MIN_ID"] != DBNull.Value)
                {
                    ID = Convert.ToInt32(((DataTable)mdbResult.Result).Rows[0]["MIN_ID"]) - 1;
                }
                else
                {
                    ID = 0;
                }
            }
            else
            {
                Finished = true;
                throw mdbResult.Exception;
            }

            // The file uses the application's encoding and indented output, so each element starts
            // on its own line.
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Encoding = AppSettings.Encoding;
            xmlSettings.Indent = true;
            xmlSettings.NewLineOnAttributes = true;

            // Opening by file name replaces an existing file, while the CSV export refuses to
            // overwrite one.
            using (XmlWriter writer = XmlWriter.Create(this.Path,xmlSettings))
            {
                writer.WriteStartDocument();
                // The root element is written before any query, so an export with no rows still
                // yields a document with an empty platci_ZP element.
                writer.WriteStartElement("platci_ZP");

                Common.StringBuilder sender_notes = new Common.StringBuilder(", ");
                foreach (Col item in Poznamky.notes.MZP) sender_notes.AddString(item.NAME + " AS [" + item.TEXT_NAME + "]");

                var currentBatch = false;
                
                while (!currentBatch)
                {
                    DatabaseResult qResult = null;
                    String StrSelTempID = ExportSelected ? " And MdbDataViewTempID <= " + SelectedMaxId.ToString() : "";

                    if (isFullText)
                    {
                        qResult = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], NAZEV AS [Název subjektu], ADRESA AS [Adresa], DLUH AS [Dluh - v Kč], TYP AS [Zdravotní pojišťovny], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + StrSelTempID + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                    }
                    else
                    {
                        // The notes variant here uses aliases without spaces or diacritics and
                        // does not add the extra note columns that the CSV export includes.
                        if (!ExportPoznamky) qResult = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], NAZEV AS [Název subjektu], ADRESA AS [Adresa], DLUH AS [Dluh - v Kč], TYP AS [Zdravotní pojišťovny], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + StrSelTempID + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                        else qResult = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], NAZEV AS [Název subjektu], ADRESA AS [Adresa], DLUH AS [Dluh - v Kč], TYP AS [Zdravotní pojišťovny], MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka] FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + StrSelTempID + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                    }

                    if (qResult.State == DatabaseResult.StateEnum.Ok)
                    {
                        using (DataTable dt = (DataTable)qResult.Result)
                        {
                            foreach (DataRow dataRow in dt.Rows)
                            {
                                // As in the CSV export, rows that are not selected only advance
                                // ID.
                                if (ExportSelected && !SelectedIds.Contains(Convert.ToInt32(dataRow["MdbDataViewTempID"])))
                                {
                                    ID = Convert.ToInt32(dataRow["MdbDataViewTempID"]);
                                    continue;
                                }
                                writer.WriteStartElement("row");
                                foreach (DataColumn dataColumn in dataRow.Table.Columns)
                                {
                                    if (!dataColumn.ColumnName.Equals("MdbDataViewTempID", System.StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // Spaces in column aliases become underscores to form
                                        // element names, so "Název subjektu" becomes
                                        // Název_subjektu; values go through ToString in the
                                        // thread's culture.
                                        writer.WriteElementString(dataColumn.ColumnName.Replace(" ", "_"), dataRow[dataColumn].ToString());
                                    }
                                }
                                writer.WriteEndElement();
                                ID = Convert.ToInt32(dataRow["MdbDataViewTempID"]);
                                CurrentRow++;
                            }
                            if (dt.Rows.Count == 0)
                            {
                                currentBatch = true;
                            }
                        }
                        ((DataTable)qResult.Result).Dispose();
                        GC.ReRegisterForFinalize(qResult.Result);
                    }
                    else
                    {
                        Finished = true;
                        throw qResult.Exception;
                    }
                }

                // Closes the root element; disposing the writer then flushes and closes the file.
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            Finished = true;
        }

        /// <summary>
        /// Sets Finished at once without writing a file, so the next tick shows 100% and 0 records.
        /// </summary>
        private void ExportXLSThread()
        {
            Finished = true;
        }

        /// <summary>
        /// Like the XLS thread, it only sets Finished.
        /// </summary>
        private void ExportODSThread()
        {
            Finished = true;
        }

        /// <summary>
        /// Runs on the UI thread at the timer's default interval, since the designer sets none; it
        /// turns the worker's counters into label text and, once Finished is seen, switches the
        /// dialog to its end state and stops itself.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Started)
            {
                if (MaxRows > 0)
                {
                    // Integer percentage of rows written against the counted total; 250 of 1000
                    // rows gives 25%.
                    this.label5.Text = Convert.ToInt32(CurrentRow * 100 / MaxRows).ToString() + "%";
                }
                else
                {
                    this.label5.Text = "100%";
                }
            }
            else
            {
                this.label5.Text = "0%";
            }
            if (Finished)
            {
                // The 120 pixels remove the band taken by the wait picture and the status label;
                // label2 moves from 169 to 49, just below the 38-pixel header panel.
                var m = 120;
                this.label2.Location = new Point(this.label2.Location.X, this.label2.Location.Y - m);
                this.linkLabel1.Location = new Point(this.linkLabel1.Location.X, this.linkLabel1.Location.Y - m);
                this.label7.Location = new Point(this.label7.Location.X, this.label7.Location.Y - m);
                this.label8.Location = new Point(this.label8.Location.X, this.label8.Location.Y - m);
                this.label4.Location = new Point(this.label4.Location.X, this.label4.Location.Y - m);
                this.label5.Location = new Point(this.label5.Location.X, this.label5.Location.Y - m);
                this.button1.Location = new Point(this.button1.Location.X, this.button1.Location.Y - m);
                // The designer fixes both bounds at 581 by 311, so they are lowered before Size;
                // otherwise the old minimum would keep the form at its full height.
                MinimumSize = new Size(Size.Width, Size.Height - m);
                MaximumSize = new Size(Size.Width, Size.Height - m);
                Size = new Size(Size.Width, Size.Height - m);
                // A stored error message replaces the percentage, so a failed export shows "Chyba:
                // …" instead of 100%.
                this.label5.Text = Error ?? "100%";
                button1.Text = "Ok";
                timer1.Stop();
                this.Controls.Remove(pictureBox1);
                this.Controls.Remove(label1);
                this.Update();
            }
            // Updated on every tick, including the last one, so the final count of written rows
            // remains shown.
            this.label8.Text = CurrentRow.ToString() + " záznamů";
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The timer changes the caption to "Ok" when the export ends, so the caption tells
            // whether the export is finished or still running.
            if (button1.Text.Equals("Ok", StringComparison.InvariantCultureIgnoreCase))
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                try
                {
                    // Any exception from aborting is logged, and the dialog still closes with
                    // Abort.
                    this.ExecutiveThread.Abort();
                }
                catch (Exception ex)
                {
                    Program.Logger.Error("ApplicationError", ex);
                }
                this.DialogResult = DialogResult.Abort;
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process proces = new System.Diagnostics.Process();
            proces.EnableRaisingEvents = false;
            // Hands the exported file path, not the label text, to Process.Start.
            proces.StartInfo.FileName = PathValue;
            proces.Start();
        }
    }
}
