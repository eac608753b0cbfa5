/*
 * Shows a progress dialog while the rows of the temporary database table Temp behind a grid are
 * written to a CSV or XML file on a background thread. A Save method stores the target path and
 * builds the worker thread, and RunThread starts it together with timer1. The worker first counts
 * the rows to export, then reads them in pages of up to 1000 ordered by MdbDataViewTempID and
 * streams each page to the file. The worker and the UI thread share MaxRows, CurrentRow, Finished
 * and Error: the worker writes them, and timer1_Tick reads them to draw the percentage and the row
 * count and, once Finished is set, to collapse the dialog into its result layout. button1 aborts
 * the worker while the export runs; after its text changes to Ok, it closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Common;

namespace Monitoring.WinForms.FoundEventsControls
{
    /// <summary>
    /// Form that owns the export worker: it holds the options the worker reads, the counters the
    /// worker writes, and the controls that timer1_Tick updates from those counters.
    /// </summary>
    public class ExportData : Form
    {
        /// <summary>
        /// View type given by the caller; both export threads switch on it to pick the column set
        /// of every page query.
        /// </summary>
        private MainMenu.ViewTypeEnum type;
        private PictureBox pictureBox1;
        private Label label1;
        private Label label2;
        private Label label4;
        private Label label5;
        private Button button1;
        private System.Windows.Forms.Timer timer1;
        private Label label7;
        private Label label8;
        private LinkLabel linkLabel1;
        private Panel panel1;
        private Panel panel2;
        private Label label3;
        /// <summary>
        /// Grid whose selected rows define a selected-only export and whose TempDB supplies the
        /// database path and password for every query.
        /// </summary>
        MdbDataView mdbDataView1 = null;
        string PathValue = String.Empty;
        /// <summary>
        /// Setting Path also puts the text into linkLabel1, so it has to be set on the UI thread;
        /// the Save methods set it before the worker starts, and the worker only reads it.
        /// </summary>
        private string Path
        {
            get { return PathValue; }
            set
            {
                linkLabel1.Text = value;
                PathValue = value;
            }
        }
        /// <summary>
        /// Worker thread created by a Save method; RunThread starts it and button1_Click aborts it.
        /// </summary>
        Thread ExecutiveThread = null;
        /// <summary>
        /// Row count from the preliminary COUNT query; it is the denominator of the percentage in
        /// timer1_Tick, where 0 makes the dialog show 100%.
        /// </summary>
        int MaxRows = 0;
        /// <summary>
        /// Rows written so far; the worker increments it once per written row and timer1_Tick reads
        /// it, so 250 of a MaxRows of 1000 shows 25%.
        /// </summary>
        int CurrentRow = 0;
        /// <summary>
        /// Raised by RunThread just before the thread starts; until then timer1_Tick would show 0%.
        /// </summary>
        bool Started = false;
        /// <summary>
        /// Raised by the worker when it ends normally or just before it throws, and by Failed; the
        /// next tick then switches the dialog to its finished layout and stops the timer.
        /// </summary>
        bool Finished = false;
        /// <summary>
        /// When true, every page query adds USERSYS, POZNAMKA and the extra columns listed in
        /// Poznamky.notes.MIR.
        /// </summary>
        bool ExportPoznamky = false;
        /// <summary>
        /// When true, only selected grid rows are exported; the worker reads it at its start and on
        /// every page, so it must be set before a Save method is called.
        /// </summary>
        public bool ExportSelected = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only stores the inputs; no work happens until one of the Save methods is called.
        /// </summary>
        public ExportData(MdbDataView e, MainMenu.ViewTypeEnum type, bool Poznamky)
        {
            InitializeComponent();
            mdbDataView1 = e;
            this.type = type;
            this.ExportPoznamky = Poznamky;
        }

        string GetVisibleColumns()
        {
            StringBuilder sb = new StringBuilder(", ");
            foreach (DataGridViewColumn c in mdbDataView1.Columns)
            {
                if (c.Visible) sb.AddString(c.Name);
            }
            return sb.BuildString();
        }

        /// <summary>
        /// Turns the grid selection into the lowest MdbDataViewTempID to export. The grid index
        /// plus one is used as the ID, so row index 0 is ID 1. The lowest selected index counts,
        /// in whatever order the rows were selected. Example with rows 4 and 6 selected: the
        /// result is 5. With no selection the result is 0.
        /// </summary>
        int GetSelectectedMinID()
        {
            int a = 0, b = 0;

            if (mdbDataView1.SelectedRows.Count == 0) { }
            else if (mdbDataView1.SelectedRows.Count == 1)
            {
                a = mdbDataView1.SelectedRows[0].Index + 1;
                b = mdbDataView1.SelectedRows[0].Index + 1;
            }
            else
            {
                a = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Min(r => r.Index) + 1;
                b = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Max(r => r.Index) + 1;
            }

            return a;
        }

        /// <summary>
        /// Upper bound that matches GetSelectectedMinID, using the same index-plus-one mapping.
        /// Example with rows 4 and 6 selected: 6 + 1 = 7. With no selection the result is 0. Rows
        /// between the bounds that are not selected are skipped by the export threads.
        /// </summary>
        int GetSelectectedMaxID()
        {
            int a = 0, b = 0;

            if (mdbDataView1.SelectedRows.Count == 0) { }
            else if (mdbDataView1.SelectedRows.Count == 1)
            {
                a = mdbDataView1.SelectedRows[0].Index + 1;
                b = mdbDataView1.SelectedRows[0].Index + 1;
            }
            else
            {
                a = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Min(r => r.Index) + 1;
                b = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Max(r => r.Index) + 1;
            }

            return b;
        }
        string GetVisibleColumnsText()
        {
            StringBuilder sb = new StringBuilder(";");
            foreach (DataGridViewColumn c in mdbDataView1.Columns)
            {
                if (c.Visible) sb.AddString(c.HeaderText);
            }
            return sb.BuildString();
        }

        /// <summary>
        /// Requires ExecutiveThread to have been built by a Save method first. CurrentRow is reset
        /// and Started is raised before the thread starts, so the first tick sees fresh counts. As
        /// a background thread, the worker does not keep the process alive after the UI closes.
        /// </summary>
        public void RunThread()
        {
            CurrentRow = 0;
            ExecutiveThread.IsBackground = true;
            ExecutiveThread.Name = "ExportThread";
            Started = true;
            ExecutiveThread.Start();
            timer1.Start();
        }

        /// <summary>
        /// Wraps ExportCSVThread in Export.Catching with Failed as the handler. The thread runs
        /// with Program.culture, which decides how numbers and dates from the table turn into text
        /// through ToString.
        /// </summary>
        public void SaveCSV(string Path)
        {
            this.Path = Path;
            ExecutiveThread = new Thread(Export.Catching(ExportCSVThread, Failed));
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        /// <summary>
        /// Same sequence as SaveCSV, with ExportXMLThread as the work.
        /// </summary>
        public void SaveXML(string Path)
        {
            this.Path = Path;
            ExecutiveThread = new Thread(Export.Catching(ExportXMLThread, Failed));
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        public void SaveXLS(string Path)
        {
            this.Path = Path;
            ExecutiveThread = new Thread(ExportXLSThread);
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        public void SaveODS(string Path)
        {
            this.Path = Path;
            ExecutiveThread = new Thread(ExportODSThread);
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }
        /// <summary>The message of a failed export, shown when the dialog finishes.</summary>
        private string Error = null;
        /// <summary>
        /// Handler given to Export.Catching for the CSV and XML threads. It stores the text that
        /// timer1_Tick later shows in label5, and raises Finished so the next tick switches the
        /// dialog to its finished layout.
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
        /// Writes a semicolon-separated file with every field in double quotes: a header line built
        /// from the first page's column names, then one line per exported row. Rows are read by
        /// keyset paging on MdbDataViewTempID. Each query takes up to 1000 rows above LastID, and
        /// LastID then moves to the last row read, so the loop ends on the first empty page.
        /// Example with IDs 1 to 2500: the pages cover 1-1000, 1001-2000 and 2001-2500, and a
        /// fourth, empty query ends the loop.
        /// </summary>
        void ExportCSVThread()
        {
            #region Predvyhledani maximalniho poctu radek a posledniho ID

            // Lower paging bound; the next query reads rows whose ID is above it.
            int LastID = 0;
            int selected_min_id = GetSelectectedMinID();
            int selected_max_id = GetSelectectedMaxID();
            // IDs of the selected rows, built with the same index-plus-one mapping as the bound
            // helpers; rows inside the bounds but outside this set are skipped while writing.
            HashSet<int> selected_ids = new HashSet<int>(mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index + 1));
            DatabaseResult dr = null;

            // With ExportSelected, the query counts only the ID range between the bounds, so
            // selecting rows 4 and 6 counts IDs 5 to 7; otherwise it counts the whole table. POCET
            // feeds MaxRows and MIN_ID sets where paging starts.
            if (this.ExportSelected) dr = MdbClient.Execute(string.Format("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp WHERE MdbDataViewTempID >= {0} And MdbDataViewTempID <= {1}", selected_min_id, selected_max_id), mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            else dr = MdbClient.Execute("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            
            if (dr.State == DatabaseResult.StateEnum.OK)
            {
                // POCET and MIN_ID are both checked for DBNull. MIN_ID is null when the range
                // holds no rows, and LastID then stays 0.
                if (((System.Data.DataTable)dr.Result).Rows[0]["POCET"] != DBNull.Value)
                {
                    MaxRows = Convert.ToInt32(((System.Data.DataTable)dr.Result).Rows[0]["POCET"]);
                }
                else
                {
                    MaxRows = 0;
                }

                if (((System.Data.DataTable)dr.Result).Rows[0]["MIN_ID"] != DBNull.Value)
                {
                    // Set one below the smallest ID so that the strict greater-than in the first
                    // page query still takes that row; a MIN_ID of 5 gives a LastID of 4.
                    LastID = Convert.ToInt32(((System.Data.DataTable)dr.Result).Rows[0]["MIN_ID"]) - 1;
                }
                else
                {
                    LastID = 0;
                }
            }
            else
            {
                // The exception ends in the dialog (Export.Catching), which shows its message.
                Finished = true;
                throw dr.Exception;
            }
            #endregion


            int thousand = 0;
            // FileMode.CreateNew throws an IOException when the file already exists, so the given
            // path must not exist yet.
            using (FileStream fs = new FileStream(this.Path, FileMode.CreateNew, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs, AppSettings.Encoding))
                {
                    bool Konec = false;
                    // Extra note columns, each added as NAME AS [TEXT_NAME]. The queries append
                    // them only when BuildString returns a non-empty string, so without note
                    // columns the select list gets no trailing comma.
                    StringBuilder sbzclz = new StringBuilder(", ");
                    foreach (Col c in Poznamky.notes.MIR)
                    {
                        sbzclz.AddString(c.NAME + " AS [" + c.TEXT_NAME + "]");
                    }

                    while (!Konec)
                    {
                        // Page counter; only the first page writes the header line.
                        thousand++;
                        DatabaseResult dr2 = null;
                        // With ExportSelected, the upper bound is added to every page, so paging
                        // stops at the highest selected ID instead of reading the rest of the
                        // table.
                        string Selected = this.ExportSelected ? " And MdbDataViewTempID <= " + selected_max_id.ToString() : "";
                        // dr2 is assigned only for these three view types combined with the
                        // CompanyData, FullData, FullDataExtended and PrivateData app types.
                        // CompanyData selects IC, PrivateData selects RC, and the two FullData
                        // types select both. MdbDataViewTempID is selected in every variant
                        // because paging and the selection check need it; it is left out of the
                        // written output. The bracketed aliases become the CSV header texts.
                        switch (type)
                        {
                            case MainMenu.ViewTypeEnum.AllEvents:
                                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                {
                                    if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], POPISUDALOSTI AS [Popis události], PDF AS [PDF dokument], CAS AS [Čas], ODDIL AS [Oddíl], PORADIVODDILU AS [Pořadí v oddíle], STAV AS [Stav řízení], DATUMPRAVNIMOCI AS [Datum nabytí právní moci], VEDLDOKUMENT AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], POPISUDALOSTI AS [Popis události], PDF AS [PDF dokument], CAS AS [Čas], ODDIL AS [Oddíl], PORADIVODDILU AS [Pořadí v oddíle], STAV AS [Stav řízení], DATUMPRAVNIMOCI AS [Datum nabytí právní moci], VEDLDOKUMENT AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                }
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                                {
                                    if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], RC AS [RČ], POPISUDALOSTI AS [Popis události], PDF AS [PDF dokument], CAS AS [Čas], ODDIL AS [Oddíl], PORADIVODDILU AS [Pořadí v oddíle], STAV AS [Stav řízení], DATUMPRAVNIMOCI AS [Datum nabytí právní moci], VEDLDOKUMENT AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], RC AS [RČ], POPISUDALOSTI AS [Popis události], PDF AS [PDF dokument], CAS AS [Čas], ODDIL AS [Oddíl], PORADIVODDILU AS [Pořadí v oddíle], STAV AS [Stav řízení], DATUMPRAVNIMOCI AS [Datum nabytí právní moci], VEDLDOKUMENT AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                }
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                {
                                    if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], RC AS [RČ], POPISUDALOSTI AS [Popis události], PDF AS [PDF dokument], CAS AS [Čas], ODDIL AS [Oddíl], PORADIVODDILU AS [Pořadí v oddíle], STAV AS [Stav řízení], DATUMPRAVNIMOCI AS [Datum nabytí právní moci], VEDLDOKUMENT AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], RC AS [RČ], POPISUDALOSTI AS [Popis události], PDF AS [PDF dokument], CAS AS [Čas], ODDIL AS [Oddíl], PORADIVODDILU AS [Pořadí v oddíle], STAV AS [Stav řízení], DATUMPRAVNIMOCI AS [Datum nabytí právní moci], VEDLDOKUMENT AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                }
                                break;
                            // Subject rows select fewer columns than event rows: no ID, event
                            // description, PDF, time or section fields.
                            case MainMenu.ViewTypeEnum.AllSubjects:
                                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                {
                                    if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], STAV AS [Stav řízení], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], STAV AS [Stav řízení], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                }
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                                {
                                    if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], RC AS [RČ], STAV AS [Stav řízení], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], RC AS [RČ], STAV AS [Stav řízení], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                }
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                {
                                    if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], RC AS [RČ], STAV AS [Stav řízení], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], RC AS [RČ], STAV AS [Stav řízení], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                }
                                break;
                            // Grouped rows read DPM and VD, giving them the same headers that
                            // DATUMPRAVNIMOCI and VEDLDOKUMENT get in the event view.
                            case MainMenu.ViewTypeEnum.SubjectsEventsGroup:
                                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                {
                                    if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], POPISUDALOSTI AS [Popis události], CAS AS [Čas], STAV AS [Stav řízení], DPM AS [Datum nabytí právní moci], VD AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], POPISUDALOSTI AS [Popis události], CAS AS [Čas], STAV AS [Stav řízení], DPM AS [Datum nabytí právní moci], VD AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                }
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                                {
                                    if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], RC AS [RČ], POPISUDALOSTI AS [Popis události], CAS AS [Čas], STAV AS [Stav řízení], DPM AS [Datum nabytí právní moci], VD AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], IC AS [IČ], RC AS [RČ], POPISUDALOSTI AS [Popis události], CAS AS [Čas], STAV AS [Stav řízení], DPM AS [Datum nabytí právní moci], VD AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                }
                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                {
                                    if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], RC AS [RČ], POPISUDALOSTI AS [Popis události], CAS AS [Čas], STAV AS [Stav řízení], DPM AS [Datum nabytí právní moci], VD AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA AS [Spisová značka], NAZEVOSOBY AS [Název subjektu], RC AS [RČ], POPISUDALOSTI AS [Popis události], CAS AS [Čas], STAV AS [Stav řízení], DPM AS [Datum nabytí právní moci], VD AS [Vedlejší dokument ANO(1)/NE(0)], MdbDataViewTempID, USERSYS AS [Systém uživatele], POZNAMKA AS [Poznámka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                }
                                break;
                        }
                        if (dr2.State == DatabaseResult.StateEnum.OK)
                        {
                            System.Data.DataTable dt = (System.Data.DataTable)dr2.Result;
                            using (dt)
                            {
                                // The header comes from the columns of the first page, which exist
                                // even when that page holds no rows, so an empty export still
                                // produces a header line.
                                if (thousand == 1)
                                {
                                    int SoucetDat = 0;
                                    string line = String.Empty;
                                    foreach (System.Data.DataColumn dc in dt.Columns)
                                    {
                                        // The paging column is recognised without regard to case
                                        // and is kept out of the header.
                                        if (!dc.ColumnName.Equals("MdbDataViewTempID", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            if (SoucetDat > 0) line += ";"; else SoucetDat = 1;
                                            line += "\"" + dc.ColumnName.ToString() + "\"";
                                        }
                                    }
                                    sw.WriteLine(line);
                                }
                                foreach (System.Data.DataRow dtrow in dt.Rows)
                                {
                                    // An unselected row inside the ID range still advances LastID,
                                    // so the next page starts after it, but it is neither written
                                    // nor counted in CurrentRow.
                                    if (this.ExportSelected && !selected_ids.Contains(Convert.ToInt32(dtrow["MdbDataViewTempID"]))) { LastID = Convert.ToInt32(dtrow["MdbDataViewTempID"]); continue; }
                                    int SoucetDat = 0;
                                    string line = String.Empty;
                                    foreach (System.Data.DataColumn dtcolumn in dtrow.Table.Columns)
                                    {
                                        if (!dtcolumn.ColumnName.Equals("MdbDataViewTempID", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            if (SoucetDat > 0) line += ";"; else SoucetDat = 1;
                                            // Each value is wrapped in quotes and inner quotes are
                                            // doubled, so a"b is written as "a""b". A DBNull value
                                            // converts to an empty string and is written as two
                                            // quotes.
                                            line += "\"" + dtrow[dtcolumn].ToString().Replace("\"", "\"\"") + "\"";
                                        }
                                    }
                                    sw.WriteLine(line);
                                    // LastID is updated after the line is written, so the next
                                    // query continues after this row; CurrentRow is what
                                    // timer1_Tick displays.
                                    LastID = Convert.ToInt32(dtrow["MdbDataViewTempID"]);
                                    CurrentRow++;
                                }
                                // An empty page is the only end condition, so a short last page is
                                // always followed by one more query.
                                if (dt.Rows.Count == 0) Konec = true;
                            }
                            dt.Dispose();
                            GC.ReRegisterForFinalize(dt);
                        }
                        else
                        {
                            // When a page query fails, the writer and stream are closed so the
                            // partly written file is released, and Finished is raised before the
                            // exception leaves the thread.
                            sw.Close();
                            fs.Close();
                            Finished = true;
                            throw dr2.Exception;
                        }
                    }
                    sw.Close();
                    fs.Close();
                }
            }
            // Reached only when every page query succeeded.
            Finished = true;
        }

        /// <summary>
        /// Uses the same counting and paging as ExportCSVThread but writes an indented XML
        /// document: a root element ins holding one row element per exported row, with one child
        /// element per column named after that column and holding the value's text. The aliases
        /// here are plain identifiers because they become element names, and XmlWriter escapes the
        /// values. When nothing is exported, the document contains only the empty root.
        /// </summary>
        void ExportXMLThread()
        {
            #region Predvyhledani maximalniho poctu radek a posledniho ID

            // Same meaning as in ExportCSVThread: it is set to one below MIN_ID, so the first page
            // starts at the lowest ID in range.
            int LastID = 0;
            int selected_min_id = GetSelectectedMinID();
            int selected_max_id = GetSelectectedMaxID();
            HashSet<int> selected_ids = new HashSet<int>(mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index + 1));
            DatabaseResult dr = null;

            if (this.ExportSelected) dr = MdbClient.Execute(string.Format("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp WHERE MdbDataViewTempID >= {0} And MdbDataViewTempID <= {1}", selected_min_id, selected_max_id), mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            else dr = MdbClient.Execute("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            if (dr.State == DatabaseResult.StateEnum.OK)
            {
                if (((System.Data.DataTable)dr.Result).Rows[0]["POCET"] != DBNull.Value)
                {
                    MaxRows = Convert.ToInt32(((System.Data.DataTable)dr.Result).Rows[0]["POCET"]);
                }
                else
                {
                    MaxRows = 0;
                }

                if (((System.Data.DataTable)dr.Result).Rows[0]["MIN_ID"] != DBNull.Value)
                {
                    LastID = Convert.ToInt32(((System.Data.DataTable)dr.Result).Rows[0]["MIN_ID"]) - 1;
                }
                else
                {
                    LastID = 0;
                }
            }
            else
            {
                Finished = true;
                throw dr.Exception;
            }
            #endregion

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = AppSettings.Encoding;
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            // Disposing the writer at the end of the using block flushes and closes the file,
            // including when a failed page throws out of the loop.
            using (XmlWriter writer = XmlWriter.Create(this.Path, settings))
            {

                writer.WriteStartDocument();
                writer.WriteStartElement("ins");
                bool Konec = false;
                while (!Konec)
                {
                    DatabaseResult dr2 = null;
                    string Selected = this.ExportSelected ? " And MdbDataViewTempID <= " + selected_max_id.ToString() : "";
                    // Rebuilt on every page with the same content.
                    StringBuilder sbzclz = new StringBuilder(", ");
                    foreach (Col c in Poznamky.notes.MIR)
                    {
                        sbzclz.AddString(c.NAME + " AS [" + c.TEXT_NAME + "]");
                    }
                    // Same selection of column sets by view type and app type as in the CSV
                    // export; dr2 stays unassigned for any other combination.
                    switch (type)
                    {
                        case MainMenu.ViewTypeEnum.AllEvents:
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                            {
                                if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, POPISUDALOSTI, PDF AS PDFDOKUMENT, CAS , ODDIL, PORADIVODDILU, STAV AS STAVRIZENI, DATUMPRAVNIMOCI, VEDLDOKUMENT AS VEDLEJSIDOKUMENT, MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, POPISUDALOSTI, PDF AS PDFDOKUMENT, CAS , ODDIL, PORADIVODDILU, STAV AS STAVRIZENI, DATUMPRAVNIMOCI, VEDLDOKUMENT AS VEDLEJSIDOKUMENT, MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            }
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                            {
                                if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, RC, POPISUDALOSTI, PDF AS PDFDOKUMENT, CAS , ODDIL, PORADIVODDILU, STAV AS STAVRIZENI, DATUMPRAVNIMOCI, VEDLDOKUMENT AS VEDLEJSIDOKUMENT, MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, RC, POPISUDALOSTI, PDF AS PDFDOKUMENT, CAS , ODDIL, PORADIVODDILU, STAV AS STAVRIZENI, DATUMPRAVNIMOCI, VEDLDOKUMENT AS VEDLEJSIDOKUMENT, MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            }
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                            {
                                if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, RC, POPISUDALOSTI, PDF AS PDFDOKUMENT, CAS , ODDIL, PORADIVODDILU, STAV AS STAVRIZENI, DATUMPRAVNIMOCI, VEDLDOKUMENT AS VEDLEJSIDOKUMENT, MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else dr2 = MdbClient.Execute("SELECT TOP 1000 ID, SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, RC, POPISUDALOSTI, PDF AS PDFDOKUMENT, CAS , ODDIL, PORADIVODDILU, STAV AS STAVRIZENI, DATUMPRAVNIMOCI, VEDLDOKUMENT AS VEDLEJSIDOKUMENT, MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            }
                            break;
                        case MainMenu.ViewTypeEnum.AllSubjects:
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                            {
                                if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, STAV AS STAVRIZENI, MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, STAV AS STAVRIZENI, MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            }
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                            {
                                if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, RC, STAV AS STAVRIZENI, MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, RC, STAV AS STAVRIZENI, MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            }
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                            {
                                if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, RC, STAV AS STAVRIZENI, MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, RC, STAV AS STAVRIZENI, MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            }
                            break;
                        case MainMenu.ViewTypeEnum.SubjectsEventsGroup:
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                            {
                                if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, POPISUDALOSTI, CAS, STAV AS STAVRIZENI, DPM AS DATUMPRAVNIMOCI, VD AS VEDLEJSIDOKUMENT, MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, POPISUDALOSTI, CAS, STAV AS STAVRIZENI, DPM AS DATUMPRAVNIMOCI, VD AS VEDLEJSIDOKUMENT, MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            }
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                            {
                                if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, RC, POPISUDALOSTI, CAS, STAV AS STAVRIZENI, DPM AS DATUMPRAVNIMOCI, VD AS VEDLEJSIDOKUMENT, MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, IC, RC, POPISUDALOSTI, CAS, STAV AS STAVRIZENI, DPM AS DATUMPRAVNIMOCI, VD AS VEDLEJSIDOKUMENT, MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            }
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                            {
                                if (!this.ExportPoznamky) dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, RC, POPISUDALOSTI, CAS, STAV AS STAVRIZENI, DPM AS DATUMPRAVNIMOCI, VD AS VEDLEJSIDOKUMENT, MdbDataViewTempID FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else dr2 = MdbClient.Execute("SELECT TOP 1000 SPISZNACKA, NAZEVOSOBY AS NAZEVSUBJEKTU, RC, POPISUDALOSTI, CAS, STAV AS STAVRIZENI, DPM AS DATUMPRAVNIMOCI, VD AS VEDLEJSIDOKUMENT, MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbzclz.BuildString().Length > 0 ? ", " + sbzclz.BuildString() : "") + " FROM Temp WHERE MdbDataViewTempID > " + LastID.ToString() + Selected + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                            }
                            break;
                    }

                    if (dr2.State == DatabaseResult.StateEnum.OK)
                    {
                        System.Data.DataTable dt = (System.Data.DataTable)dr2.Result;
                        using (dt)
                        {
                            foreach (System.Data.DataRow dtrow in dt.Rows)
                            {
                                // Unselected rows inside the range move LastID forward without
                                // producing a row element or counting in CurrentRow.
                                if (this.ExportSelected && !selected_ids.Contains(Convert.ToInt32(dtrow["MdbDataViewTempID"]))) { LastID = Convert.ToInt32(dtrow["MdbDataViewTempID"]); continue; }
                                int SoucetDat = 0;
                                writer.WriteStartElement("row");
                                foreach (System.Data.DataColumn dtcolumn in dtrow.Table.Columns)
                                {
                                    if (!dtcolumn.ColumnName.Equals("MdbDataViewTempID", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // WriteElementString requires the column name to be a
                                        // valid XML name. The fixed aliases meet this, and the
                                        // TEXT_NAME of every note column has to meet it as well.
                                        writer.WriteElementString(dtcolumn.ColumnName, dtrow[dtcolumn].ToString());
                                    }
                                }
                                writer.WriteEndElement();
                                LastID = Convert.ToInt32(dtrow["MdbDataViewTempID"]);
                                CurrentRow++;
                            }
                            // As in the CSV export, only an empty page ends the loop.
                            if (dt.Rows.Count == 0) Konec = true;
                        }
                        dt.Dispose();
                        GC.ReRegisterForFinalize(dt);
                    }
                    else
                    {
                        Finished = true;
                        throw dr2.Exception;
                    }
                }
                // Closes the root element and the document after the final, empty page.
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            Finished = true;
        }

        void ExportXLSThread()
        {
            Finished = true;
        }
        void ExportODSThread()
        {
            Finished = true;
        }


        /// <summary>
        /// Runs on the UI thread at each timer interval while the worker runs. The percentage uses
        /// integer division, so 250 rows of 1000 give 25% and 999 of 1000 give 99%; a MaxRows of 0
        /// shows 100%.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Started) { if (MaxRows > 0) label5.Text = Convert.ToInt32((CurrentRow * 100) / MaxRows).ToString() + "%"; else label5.Text = "100%"; }
            else label5.Text = "0%";

            // Once the worker is done, the controls below the waiting band move up and the form
            // shrinks by the same amount. pictureBox1 and label1, which fill that band, are then
            // removed.
            if (Finished)
            {
                // Height of the band taken away; label2 moves from Y 169 to 49, just below the
                // 38-pixel title panel, and the form height of 311 becomes 191.
                int HideH = 120;
                label2.Location = new Point(label2.Location.X, label2.Location.Y - HideH);
                linkLabel1.Location = new Point(linkLabel1.Location.X, linkLabel1.Location.Y - HideH);
                label7.Location = new Point(label7.Location.X, label7.Location.Y - HideH);
                label8.Location = new Point(label8.Location.X, label8.Location.Y - HideH);
                label4.Location = new Point(label4.Location.X, label4.Location.Y - HideH);
                label5.Location = new Point(label5.Location.X, label5.Location.Y - HideH);
                button1.Location = new Point(button1.Location.X, button1.Location.Y - HideH);
                // MinimumSize and MaximumSize pin the form to one height, so both must drop before
                // Size can shrink. MinimumSize is lowered first so it never ends up above
                // MaximumSize.
                this.MinimumSize = new System.Drawing.Size(Size.Width, Size.Height - HideH);
                this.MaximumSize = new System.Drawing.Size(Size.Width, Size.Height - HideH);
                Size = new Size(Size.Width, Size.Height - HideH);
                // Replaces the percentage set above with the error text from Failed, or with 100%
                // after a successful export.
                label5.Text = Error ?? "100%";
                // button1_Click tests for this text to decide between closing with OK and aborting
                // the worker.
                button1.Text = "Ok";
                timer1.Stop();
                this.Controls.Remove(pictureBox1);
                this.Controls.Remove(label1);
                this.Update();
            }
            // Refreshed on every tick, including the final one, so the last count written by the
            // worker is shown.
            label8.Text = CurrentRow.ToString() + " záznamů";
        }

        /// <summary>
        /// While the export runs, the button reads Storno: a click aborts the worker, logs any
        /// exception thrown by Abort, and closes the dialog with Abort. After the switch to Ok, a
        /// click closes the dialog with OK.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (button1.Text.Equals("Ok", StringComparison.InvariantCultureIgnoreCase)) DialogResult = DialogResult.OK;
            else
            {
                try
                {
                    ExecutiveThread.Abort();
                }
                catch (Exception ex)
                {
                    Program.Logger.Error("ApplicationError", ex);
                }
                DialogResult = DialogResult.Abort;
            }
        }

        /// <summary>
        /// Passes the stored export path to Process.Start, so the system opens the written file.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(PathValue);
        }

        /// <summary>
        /// Disposing the designer container also disposes timer1, which was created inside it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. panel1 holds the title bar, pictureBox1 and label1 form the waiting
        /// band from Y 59 to 151, and the result rows start at Y 169. The form's minimum and
        /// maximum sizes are both 581 by 311, which fixes its size until timer1_Tick lowers them;
        /// the 120-pixel shift there depends on these positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportData));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Monitoring.Properties.Resources.please_wait;
            this.pictureBox1.Location = new System.Drawing.Point(0, 59);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(565, 65);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(103)))), ((int)(((byte)(142)))));
            this.label1.Location = new System.Drawing.Point(0, 124);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(565, 27);
            this.label1.TabIndex = 1;
            this.label1.Text = "Probíhá export dat";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 169);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "Exportovaný soubor:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(13, 219);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 16);
            this.label4.TabIndex = 2;
            this.label4.Text = "Dokončeno:";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(144, 219);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(409, 16);
            this.label5.TabIndex = 2;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(460, 239);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(93, 28);
            this.button1.TabIndex = 5;
            this.button1.Text = "Storno";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(13, 195);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(83, 16);
            this.label7.TabIndex = 2;
            this.label7.Text = "Exportováno:";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(144, 195);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(409, 16);
            this.label8.TabIndex = 2;
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(144, 169);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(409, 20);
            this.linkLabel1.TabIndex = 6;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "linkLabel1";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::Monitoring.Properties.Resources.MIR_background;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(565, 38);
            this.panel1.TabIndex = 5;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 37);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(565, 1);
            this.panel2.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(0, 0);
            this.label3.Name = "label3";
            this.label3.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.label3.Size = new System.Drawing.Size(565, 38);
            this.label3.TabIndex = 1;
            this.label3.Text = "Export výsledků z Monitoringu insolvenčního rejstříku";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ExportData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(565, 273);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(581, 311);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(581, 311);
            this.Name = "ExportData";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Monitoring insolvenčního rejstříku - export dat";
            this.Load += new System.EventHandler(this.ExportData_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
