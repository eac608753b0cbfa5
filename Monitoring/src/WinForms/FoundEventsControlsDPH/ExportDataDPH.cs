/*
 * Exports the rows of the Temp table behind a data grid to a CSV or XML file on a background
 * thread, while this dialog shows progress. A Save method sets Path, builds the worker thread with
 * the program culture and calls RunThread, which starts both the worker and the polling timer. The
 * worker reads Temp in pages of 1000 rows ordered by MdbDataViewTempID. It picks the column list
 * from the view type, the full-text flag and the notes flag, and writes each row while it
 * increases CurrentRow. The worker and the timer share MaxRows, CurrentRow, Started, Finished and
 * Error: the timer turns them into a percentage and a row count, and once Finished is set it
 * shrinks the layout and turns Storno into Ok.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Monitoring.WinForms.FoundEventsControlsDPH
{
    public partial class ExportDataDPH : Form
    {
        #region Variables

        /// <summary>
        /// Selects which column list the export threads query, through their switch on the view
        /// type. It is ignored when isFullText is true, because that branch uses its own fixed
        /// column list.
        /// </summary>
        private MainMenu.ViewTypeEnum type;

        #endregion

        #region Properties

        /// <summary>
        /// The target file of the export. Setting it also puts the path into linkLabel1, so the
        /// dialog shows the file name and can open the file from that link.
        /// </summary>
        private string Path
        {
            get
            {
                return PathValue;
            }
            set
            {
                // The label is updated before the backing field. Each Save method sets Path on the
                // UI thread before the worker starts, and the worker then reads Path to open the
                // file.
                linkLabel1.Text = value;
                PathValue = value;
            }
        }


        #endregion

        /// <summary>
        /// e is the grid whose TempDB connection (path and password) is used by every query, and
        /// whose SelectedRows drive a selected-only export. Poznamky adds USERSYS, POZNAMKA and the
        /// configured note columns to the export; FullText switches to the fixed full-text column
        /// list.
        /// </summary>
        public ExportDataDPH(MdbDataView e, MainMenu.ViewTypeEnum type, bool Poznamky, bool FullText)
        {
            InitializeComponent();
            mdbDataView1 = e;
            this.type = type;
            this.ExportPoznamky = Poznamky;
            this.isFullText = FullText;
        }

        /// <summary>
        /// The grid given to the constructor. The worker threads read its TempDB settings and its
        /// SelectedRows.
        /// </summary>
        private MdbDataView mdbDataView1 = null;

        /// <summary>
        /// Backing field of Path. linkLabel1_LinkClicked reads it directly.
        /// </summary>
        private string PathValue = string.Empty;

        /// <summary>
        /// Created by each Save method and started by RunThread. button1_Click aborts it when the
        /// user presses Storno.
        /// </summary>
        private Thread ExecutiveThread = null;

        /// <summary>
        /// Row count from the COUNT(*) query, used as the denominator of the progress percentage.
        /// It stays 0 when the count is null, and the timer then shows 100%.
        /// </summary>
        private int MaxRows = 0;

        /// <summary>
        /// Rows written so far. The worker increases it and the timer reads it for both the
        /// percentage and the "záznamů" count.
        /// </summary>
        private int CurrentRow = 0;

        /// <summary>
        /// Set by RunThread. Until it is true the timer shows 0%.
        /// </summary>
        private bool Started = false;

        /// <summary>
        /// Set by the worker at the end of an export, on a database error, or by Failed. The next
        /// timer tick then switches the dialog to its finished layout.
        /// </summary>
        private bool Finished = false;

        /// <summary>
        /// When true, each non-full-text query adds USERSYS, POZNAMKA and the note columns from
        /// Poznamky.notes.MNP.
        /// </summary>
        private bool ExportPoznamky = false;

        private bool isFullText = false;

        /// <summary>
        /// Set by the caller before a Save method. When true, only rows whose MdbDataViewTempID
        /// matches a selected grid index plus one are written.
        /// </summary>
        public bool ExportSelected = false;

        #region Export Methods
        
        private string GetVisibleColumns()
        {
            Common.StringBuilder ExportColumns = new Common.StringBuilder(", ");
            foreach (DataGridViewColumn Column in mdbDataView1.Columns)
            {
                if (Column.Visible)
                {
                    ExportColumns.AddString(Column.Name);
                }
            }
            return ExportColumns.BuildString();
        }

        private string GetVisibleColumnsText()
        {
            Common.StringBuilder ExportColumns = new Common.StringBuilder(";");
            foreach (DataGridViewColumn Column in mdbDataView1.Columns)
            {
                if (Column.Visible)
                {
                    ExportColumns.AddString(Column.HeaderText);
                }
            }
            return ExportColumns.BuildString();
        }

        
        #region Common
        /// <summary>
        /// Expects ExecutiveThread to have been created by one of the Save methods. As a background
        /// thread, the worker does not keep the process alive once the application closes.
        /// </summary>
        public void RunThread()
        {
            ExecutiveThread.IsBackground = true;
            ExecutiveThread.Name = "ExportThread";
            // Started is set before the worker runs, so the first tick reports a percentage
            // instead of 0%.
            Started = true;
            ExecutiveThread.Start();
            // The timer keeps the default interval, because the designer sets none. It polls the
            // shared fields until Finished is seen.
            timer1.Start();
        }

        /// <summary>
        /// Starts a CSV export into Path. Progress and completion are reported only through the
        /// shared fields and the timer.
        /// </summary>
        public void SaveCSV(string Path)
        {
            this.Path = Path;
            // Failed is passed to Export.Catching together with the thread body. Failed stores the
            // error text for the timer to display.
            ExecutiveThread = new Thread(FoundEventsControls.Export.Catching(ExportCSVThread, Failed));
            // The worker writes values with ToString, so numbers and dates in the file are
            // formatted in Program.culture and not in the machine culture.
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        /// <summary>
        /// Starts an XML export into Path, with the same thread setup as SaveCSV.
        /// </summary>
        public void SaveXML(string Path)
        {
            this.Path = Path;
            ExecutiveThread = new Thread(FoundEventsControls.Export.Catching(ExportXMLThread, Failed));
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        public void SaveXLS(string Path)
        {
            this.Path = Path;
            ExecutiveThread = new Thread(new ThreadStart(ExportXLSThread));
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }

        public void SaveODS(string Path)
        {
            this.Path = Path;
            ExecutiveThread = new Thread(new ThreadStart(ExportODSThread));
            ExecutiveThread.CurrentCulture = Program.culture;
            RunThread();
        }
        #endregion
        /// <summary>The message of a failed export, shown when the dialog finishes.</summary>
        private string Error = null;
        /// <summary>
        /// Runs on the worker thread when the export throws. Error replaces "100%" in label5 on the
        /// finished tick.
        /// </summary>
        private void Failed(Exception ex)
        {
            // Only the exception message is kept, with the prefix "Chyba: ".
            Error = "Chyba: " + ex.Message;
            // Finished is set so the dialog leaves its waiting state even when the export stops
            // early.
            Finished = true;
        }

        private void ExportData_Load(object sender, System.EventArgs e)
        {

        }

        #region Selected
        /// <summary>
        /// Returns the lower bound of the selected range as a grid index plus one, or 0 when
        /// nothing is selected. With ExportSelected, this value is the lower limit of the count
        /// query.
        /// </summary>
        private int GetSelectectedMinID()
        {
            int min = 0;
            int max = 0;

            if (mdbDataView1.SelectedRows.Count == 0)
            {
                return min;
            }
            // With a single selected row, the grid index plus one is returned, like the
            // multi-row branches.
            if (mdbDataView1.SelectedRows.Count == 1)
            {
                min = mdbDataView1.SelectedRows[0].Index + 1;
                max = mdbDataView1.SelectedRows[0].Index + 1;
                return min;
            }
            // The lowest and highest selected rows give the bounds, in whatever order the rows
            // were selected; they are later used as MdbDataViewTempID values in the WHERE clause.
            // Example: rows 4 and 9 selected give min = 5 and max = 10. The rows between that
            // are not selected are skipped by the export threads.
            min = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Min(r => r.Index) + 1;
            max = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Max(r => r.Index) + 1;
            return min;
        }

        /// <summary>
        /// Returns the upper bound of the selected range as the highest selected grid index plus
        /// one, or 0 when nothing is selected. With ExportSelected, it caps both the count query
        /// and every page query through filtr.
        /// </summary>
        private int GetSelectectedMaxID()
        {
            int min = 0;
            int max = 0;
            if (mdbDataView1.SelectedRows.Count == 0)
            {
                return max;
            }
            // With one row selected, this returns the same ID as the min, so the range is a
            // single ID.
            if (mdbDataView1.SelectedRows.Count == 1)
            {
                min = mdbDataView1.SelectedRows[0].Index + 1;
                max = mdbDataView1.SelectedRows[0].Index + 1;
                return min;
            }
            min = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Min(r => r.Index) + 1;
            max = mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Max(r => r.Index) + 1;
            return max;
        }
        #endregion

        /// <summary>
        /// Writes the CSV in pages. One count query sets MaxRows and the start ID, then each page
        /// query returns up to 1000 rows with MdbDataViewTempID greater than ID. The first page
        /// also writes the header line. Each row written moves ID forward, and the loop stops when
        /// a page comes back empty. Example: 2500 rows with IDs 1 to 2500 take four page queries,
        /// returning 1000, 1000, 500 and 0 rows.
        /// </summary>
        private void ExportCSVThread()
        {
            // Paging cursor. Every page query asks only for IDs strictly greater than this value.
            int ID = 0;
            int min = GetSelectectedMinID();
            int max = GetSelectectedMaxID();
            // Grid indexes plus one of the selected rows. Each row in the queried range is checked
            // against this set, because the range from min to max can include rows that are not
            // selected.
            HashSet<int> selected = new HashSet<int>(mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index + 1));

            DatabaseResult dr_;
            // With ExportSelected, the count and the lowest ID come only from the selected range.
            // Otherwise they cover the whole Temp table.
            if (ExportSelected)
            {
                dr_ = MdbClient.Execute(string.Format("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp WHERE MdbDataViewTempID >= {0} And MdbDataViewTempID <= {1}", min, max), mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            }
            else
            {
                dr_ = MdbClient.Execute("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            }

            // The aggregate query returns one row. COUNT(*) gives POCET, and MIN_ID is DBNull when
            // the range holds no rows.
            if (dr_.State == DatabaseResult.StateEnum.Ok)
            {
                if (((DataTable)dr_.Result).Rows[0]["POCET"] != System.DBNull.Value)
                {
                    MaxRows = Convert.ToInt32(((DataTable)dr_.Result).Rows[0]["POCET"]);
                }
                else
                {
                    MaxRows = 0;
                }
                if (((DataTable)dr_.Result).Rows[0]["MIN_ID"] != System.DBNull.Value)
                {
                    // The cursor starts one below the lowest ID, so the strict "greater than" test
                    // in the first page query still includes that row. Example: MIN_ID = 5 gives
                    // ID = 4, and the first page starts at ID 5.
                    ID = Convert.ToInt32(((DataTable)dr_.Result).Rows[0]["MIN_ID"]) - 1;
                }
                else
                {
                    ID = 0;
                }                
            }
            else
            {
                // The exception ends in the dialog (Export.Catching), which shows its message.
                Finished = true;
                throw (dr_.Exception);
            }

            // Counts the pages fetched. It is 1 only on the first page, which is the one that
            // writes the header.
            int max_id = 0;            

            // CreateNew makes this throw if the file already exists; the dialog shows the error.
            using (FileStream fs = new FileStream(Path, System.IO.FileMode.CreateNew, FileAccess.Write))
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fs, AppSettings.Encoding))
                {
                    bool end = false;
                    // Builds "NAME AS [TEXT_NAME]" for each configured note column. Its result is
                    // added to the select list only when it is not empty, so the list never ends
                    // in a stray comma.
                    Common.StringBuilder sbPoznamka = new Common.StringBuilder(", ");

                    foreach (Col col in Poznamky.notes.MNP)
                    {
                        sbPoznamka.AddString(col.NAME + " AS [" + col.TEXT_NAME + "]");
                    }


                    // Each pass fetches one page and writes it. The loop ends only on an empty
                    // page or by throwing on a database error.
                    while (!end)
                    {
                        max_id++;
                        DatabaseResult dr = null;
                        // Only the upper limit is added for a selected export. The lower limit
                        // comes from ID, which starts just below the first ID of the range.
                        string filtr = ExportSelected ? " And MdbDataViewTempID <= " + max.ToString() : "";
                        // The full-text column list has no IČ and no note columns, even when
                        // ExportPoznamky is set.
                        if (isFullText)
                        {
                            dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], CELKOVY_STAV AS [Aktuální stav], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                                "FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                        }
                        else
                        {
                            // The subject views share a column list, and AllSubjectsDPHDetail adds
                            // Adresa and Typ osoby. The three Accounts views use the account
                            // columns. Each case has a variant with the notes columns.
                            switch (type)
                            {
                                case MainMenu.ViewTypeEnum.AllSujectsDPH:
                                    if (!ExportPoznamky)
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                                               "FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID, USERSYS AS [Systém Uživatele], POZNAMKA AS [Poznámka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                               "WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    break;
                                case MainMenu.ViewTypeEnum.AllSubjectsDPHDetail:
                                    if (!ExportPoznamky)
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], ADRESA AS [Adresa], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], TYP AS [Typ osoby], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                                               "FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], ADRESA AS [Adresa], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], TYP AS [Typ osoby], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID, USERSYS AS [Systém Uživatele], POZNAMKA AS [Poznámka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                               "WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    break;
                                case MainMenu.ViewTypeEnum.NotRealiblePayerDPH:
                                    if (!ExportPoznamky)
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                                               "FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID, USERSYS AS [Systém Uživatele], POZNAMKA AS [Poznámka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                               "WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    break;
                                case MainMenu.ViewTypeEnum.NotPayerDPH:
                                    if (!ExportPoznamky)
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                                               "FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID, USERSYS AS [Systém Uživatele], POZNAMKA AS [Poznámka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                               "WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    break;
                                case MainMenu.ViewTypeEnum.AccountsAll:
                                    if (!ExportPoznamky)
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID " +
                                               "FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID, USERSYS AS [Systém Uživatele], POZNAMKA AS [Poznámka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                               "WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    break;
                                case MainMenu.ViewTypeEnum.AccountsInvalid:
                                    if (!ExportPoznamky)
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID " +
                                               "FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID, USERSYS AS [Systém Uživatele], POZNAMKA AS [Poznámka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                               "WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    break;
                                case MainMenu.ViewTypeEnum.AccountsNotMonitored:
                                    if (!ExportPoznamky)
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID " +
                                               "FROM Temp WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    else
                                        dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID, USERSYS AS [Systém Uživatele], POZNAMKA AS [Poznámka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                               "WHERE MdbDataViewTempID > " + ID.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                    break;
                            }
                        }

                        // A page error ends the export. The streams are closed and the exception
                        // is rethrown to the handler around the thread.
                        if (dr.State == DatabaseResult.StateEnum.Ok)
                        {
                            DataTable dt = (DataTable)dr.Result;
                            using (dt)
                            {
                                // The header comes from the column aliases of the first page. It
                                // is written even when that page is empty, since the columns of an
                                // empty result are still known.
                                if (max_id.Equals(1))
                                {
                                    int i = 0;
                                    string Text = string.Empty;
                                    foreach (DataColumn dc in dt.Columns)
                                    {
                                        // MdbDataViewTempID is selected only for paging and
                                        // filtering, so it is left out of the header and of every
                                        // row.
                                        if (!dc.ColumnName.Equals("MdbDataViewTempID", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            if (i > 0)
                                            {
                                                Text += ";";
                                            }
                                            else
                                            {
                                                i = 1;
                                            }
                                            // Fields are wrapped in quotes and separated by
                                            // semicolons; quotes in values are doubled.
                                            Text += ("\"" + dc.ColumnName.ToString() + "\"");
                                        }
                                    }
                                    sw.WriteLine(Text);
                                }

                                // Rows arrive in ascending MdbDataViewTempID order, so the last
                                // row handled sets the cursor for the next page.
                                foreach (DataRow dRow in dt.Rows)
                                {
                                    // A row that is in range but not selected still moves the
                                    // cursor. Without that, a page of unselected rows would be
                                    // fetched again and again.
                                    if (ExportSelected && !selected.Contains(System.Convert.ToInt32(dRow["MdbDataViewTempID"])))
                                    {
                                        ID = System.Convert.ToInt32(dRow["MdbDataViewTempID"]);
                                        continue;
                                    }
                                    int i = 0;

                                    string Text = string.Empty;

                                    foreach (DataColumn dc in dRow.Table.Columns)
                                    {
                                        if (!dc.ColumnName.Equals("MdbDataViewTempID", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            if (i > 0)
                                            {
                                                Text += ";";
                                            }
                                            else
                                            {
                                                i = 1;
                                            }
                                            // DBNull values become empty fields. Example: the
                                            // value ab"c is written as "ab""c".
                                            Text += ("\"" + dRow[dc].ToString().Replace("\"", "\"\"") + "\"");
                                        }
                                    }
                                    sw.WriteLine(Text);
                                    // The paging cursor moves to the last written ID. CurrentRow
                                    // counts the rows written, and the progress percentage is
                                    // derived from it.
                                    ID = System.Convert.ToInt32(dRow["MdbDataViewTempID"]);
                                    CurrentRow++;
                                }
                                // Only an empty page ends the loop. A short page such as 500 rows
                                // is followed by one more query that returns none.
                                if (dt.Rows.Count == 0)
                                {
                                    end = true;
                                }
                            }
                            dt.Dispose();
                            GC.ReRegisterForFinalize(dt);
                        }
                        else
                        {
                            sw.Close();
                            fs.Close();
                            Finished = true;
                            throw (dr.Exception);
                        }
                    }
                    sw.Close();
                    fs.Close();
                }
            }
            // Reached only when every page was written. MaxRows can be 0 here, and the timer then
            // shows 100%.
            Finished = true;
        }

        /// <summary>
        /// Writes the same pages as ExportCSVThread, with the same cursor and selection rules, as a
        /// platci_DPH document that holds one row element per exported record. The notes aliases
        /// here (SystemUzivatele, Poznamka) contain no spaces.
        /// </summary>
        private void ExportXMLThread()
        {
            // Paging cursor, used in the same way as ID in ExportCSVThread.
            int id = 0;
            int min = GetSelectectedMinID();
            int max = GetSelectectedMaxID();
            // The same selection set as in ExportCSVThread. It is matched against
            // MdbDataViewTempID for every row in the queried range.
            HashSet<int> selected = new HashSet<int>(mdbDataView1.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index + 1));

            DatabaseResult dr_;
            if (ExportSelected)
            {
                dr_ = MdbClient.Execute(string.Format("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp WHERE MdbDataViewTempID >= {0} And MdbDataViewTempID <= {1}", min, max), mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            }
            else
            {
                dr_ = MdbClient.Execute("SELECT COUNT(*) AS POCET, Min(MdbDataViewTempID) AS MIN_ID, Max(MdbDataViewTempID) AS MAX_ID FROM Temp", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
            }

            if (dr_.State == DatabaseResult.StateEnum.Ok)
            {
                if (((DataTable)dr_.Result).Rows[0]["POCET"] != System.DBNull.Value)
                {
                    MaxRows = Convert.ToInt32(((DataTable)dr_.Result).Rows[0]["POCET"]);
                }
                else
                {
                    MaxRows = 0;
                }
                if (((DataTable)dr_.Result).Rows[0]["MIN_ID"] != System.DBNull.Value)
                {
                    id = Convert.ToInt32(((DataTable)dr_.Result).Rows[0]["MIN_ID"]) - 1;
                }
                else
                {
                    id = 0;
                }
            }
            else
            {
                Finished = true;
                throw (dr_.Exception);
            }

            // XmlWriter.Create with a file name creates the file or overwrites an existing one.
            // Indent and NewLineOnAttributes lay the output out one element per line.
            using (XmlWriter writer = XmlWriter.Create(this.Path, new XmlWriterSettings { Encoding = AppSettings.Encoding, Indent = true, NewLineOnAttributes = true }))
            {
                writer.WriteStartDocument();
                // Root element. It is closed after the paging loop, so the document is complete
                // only when every page was read.
                writer.WriteStartElement("platci_DPH");

                // Note columns for the select list, built the same way as in the CSV export.
                Common.StringBuilder sbPoznamka = new Common.StringBuilder(", ");
                foreach (Col col in Poznamky.notes.MNP)
                {
                    sbPoznamka.AddString(col.NAME + " AS [" + col.TEXT_NAME + "]");
                }

                bool end = false;

                // Stops on the first empty page or throws on a database error. The XML export
                // writes no header, so it keeps no page counter.
                while (!end)
                {
                    DatabaseResult dr = null;
                    // Caps the pages at the highest selected ID when only the selection is
                    // exported.
                    string filtr = ExportSelected ? " And MdbDataViewTempID <= " + max.ToString() : "";
                    // The full-text column list replaces the per-type lists here as well.
                    if (isFullText)
                    {
                        dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], CELKOVY_STAV AS [Aktuální stav], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                            "FROM Temp WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                    }
                    else
                    {
                        // Same column sets per view type as the CSV export, except that the
                        // aliases of the two notes columns are written without spaces.
                        switch (type)
                        {
                            case MainMenu.ViewTypeEnum.AllSujectsDPH:
                                if (!ExportPoznamky)
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                                           "FROM Temp WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                           "WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                break;
                            case MainMenu.ViewTypeEnum.AllSubjectsDPHDetail:
                                if (!ExportPoznamky)
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], ADRESA AS [Adresa], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], TYP AS [Typ osoby], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                                           "FROM Temp WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], ADRESA AS [Adresa], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], TYP AS [Typ osoby], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                           "WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                break;
                            case MainMenu.ViewTypeEnum.NotRealiblePayerDPH:
                                if (!ExportPoznamky)
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                                           "FROM Temp WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                           "WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                break;
                            case MainMenu.ViewTypeEnum.NotPayerDPH:
                                if (!ExportPoznamky)
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID " +
                                           "FROM Temp WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, IC AS [IČ], DIC AS [DIČ], NAZEV AS [Název subjektu], TYP_SUBJEKTU AS [Typ subjektu], CELKOVY_STAV AS [Aktuální stav], CELKOVY_STAV_UCTY AS [Aktuální stav účty], PLATCE_DPH AS [Plátce DPH], NESPOLEHLIVY_PLATCE_TEXT AS [Nespolehlivý plátce], NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI AS [Nespolehlivý plátce datum zveřejnění], LAST_UPDATE AS [Datum aktualizace], MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                           "WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                break;
                            case MainMenu.ViewTypeEnum.AccountsAll:
                                if (!ExportPoznamky)
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID " +
                                           "FROM Temp WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                           "WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                break;
                            case MainMenu.ViewTypeEnum.AccountsInvalid:
                                if (!ExportPoznamky)
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID " +
                                           "FROM Temp WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                           "WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                break;
                            case MainMenu.ViewTypeEnum.AccountsNotMonitored:
                                if (!ExportPoznamky)
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID " +
                                           "FROM Temp WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                else
                                    dr = MdbClient.Execute("SELECT TOP 1000 ID, DIC AS [DIČ], NAZEV AS [Název subjektu], UCET AS [Účet], DATUMZVEREJNENI AS [Datum zveřejnění], DATUMZVEREJNENIUKONCENI AS [Datum ukončení], CELKOVY_STAV_TEXT AS [Aktuální stav účtu], MdbDataViewTempID, USERSYS AS [SystemUzivatele], POZNAMKA AS [Poznamka]" + (sbPoznamka.BuildString().Length > 0 ? ", " + sbPoznamka.BuildString() : "") + " FROM Temp " +
                                           "WHERE MdbDataViewTempID > " + id.ToString() + filtr + " ORDER BY MdbDataViewTempID", mdbDataView1.TempDB.Database.Path, mdbDataView1.TempDB.Database.Password);
                                break;
                        }
                    }

                    // An error stops the export without closing the root element. The using block
                    // still disposes the writer.
                    if (dr.State == DatabaseResult.StateEnum.Ok)
                    {
                        DataTable dt = (DataTable)dr.Result;
                        using (dt)
                        {
                            foreach (DataRow dRow in dt.Rows)
                            {
                                // Rows that are not selected are skipped, but the cursor still
                                // moves past them.
                                if (ExportSelected && !selected.Contains(System.Convert.ToInt32(dRow["MdbDataViewTempID"])))
                                {
                                    id = System.Convert.ToInt32(dRow["MdbDataViewTempID"]);
                                    continue;
                                }
                                // Each record is one row element. Each remaining column becomes a
                                // child element named after its alias.
                                writer.WriteStartElement("row");
                                foreach (DataColumn dc in dRow.Table.Columns)
                                {
                                    if (!dc.ColumnName.Equals("MdbDataViewTempID", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // Spaces in aliases become underscores. Example: "Název
                                        // subjektu" becomes the element Název_subjektu.
                                        writer.WriteElementString(dc.ColumnName.Replace(" ", "_"), dRow[dc].ToString());
                                    }
                                }
                                writer.WriteEndElement();
                                // Cursor and progress move only after the whole row element is
                                // written.
                                id = System.Convert.ToInt32(dRow["MdbDataViewTempID"]);
                                CurrentRow++;
                            }
                            // An empty page means the cursor has passed the last ID in range.
                            if (dt.Rows.Count == 0)
                            {
                                end = true;
                            }
                        }
                        dt.Dispose();
                        GC.ReRegisterForFinalize(dt);
                    }
                    else
                    {
                        Finished = true;
                        throw (dr.Exception);
                    }
                }
                // Closes platci_DPH before the document is ended, so the file holds a single
                // complete root.
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            // Set only after the writer has been disposed, so the file is closed when the dialog
            // reports completion.
            Finished = true;
        }

        private void ExportXLSThread()
        {
            Finished = true;        
        }

        private void ExportODSThread()
        {
            Finished = true;           
        }
        #endregion

        /// <summary>
        /// Runs on the UI thread and turns the fields written by the worker into the text of the
        /// dialog. It also performs the switch to the finished layout once.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Started)
            {
                // With MaxRows = 0 there is nothing to divide by, so 100% is shown.
                if (MaxRows > 0)
                {
                    // Example: CurrentRow = 250 and MaxRows = 1000 give 25%.
                    // The multiplication is done in int.
                    label5.Text = (Convert.ToInt32((CurrentRow * 100) / MaxRows).ToString()) + "%";
                }
                else
                {
                    label5.Text = "100%";
                }
            }
            else
            {
                // Shown before RunThread has set Started.
                label5.Text = "0%";
            }
            // Only runs once, because the timer is stopped inside this block.
            if (Finished)
            {
                // The height that the progress picture and the "Probíhá export dat" label take up
                // (Y 59 to 151 in the designer), reclaimed when they are removed.
                int i = 120;                
                // Each info control moves up by 120. Example: label2 goes from Y 169 to 49, just
                // below the 38-pixel header panel.
                label2.Location = new Point(label2.Location.X, label2.Location.Y - i);
                linkLabel1.Location = new Point(linkLabel1.Location.X, linkLabel1.Location.Y - i);
                label7.Location = new Point(label7.Location.X, label7.Location.Y - i);
                label8.Location = new Point(label8.Location.X, label8.Location.Y - i);
                label4.Location = new Point(label4.Location.X, label4.Location.Y - i);
                label5.Location = new Point(label5.Location.X, label5.Location.Y - i);
                button1.Location = new Point(button1.Location.X, button1.Location.Y - i);
                // Both size limits are set to the new height so the form cannot be resized.
                // Example: the outer height goes from 311 to 191.
                this.MinimumSize = new Size(this.Size.Width, this.Size.Height - i);
                this.MaximumSize = new Size(this.Size.Width, this.Size.Height - i);
                this.Size = new Size(this.Size.Width, this.Size.Height - i);
                // A failed export shows its error text in the completion field instead of "100%".
                label5.Text = Error ?? "100%";
                // button1_Click checks for this text to tell closing with OK from cancelling.
                button1.Text = "Ok";
                timer1.Stop();                
                // Removing the controls hides the waiting animation and the "in progress" text.
                this.Controls.Remove(pictureBox1);                                
                this.Controls.Remove(label1);
                this.Update();
            }
            // Updated on every tick, including the finished tick, so the final count stays on
            // screen.
            label8.Text = CurrentRow.ToString() + " záznamů";
        }

        /// <summary>
        /// The same button serves as Storno while the export runs and as Ok once the timer has
        /// switched it.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a form shown with ShowDialog and hands the value to its
            // caller.
            if (button1.Text.Equals("Ok", StringComparison.InvariantCultureIgnoreCase))
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                try
                {
                    // Stops the worker on Storno. The dialog returns Abort whether or not the call
                    // succeeds.
                    ExecutiveThread.Abort();
                }
                catch (Exception Ex)
                {
                    // Any exception from Abort is only logged, so closing the dialog always goes
                    // on.
                    Program.Logger.Error("ApplicationError", Ex);
                }
                this.DialogResult = System.Windows.Forms.DialogResult.Abort;
            }
        }

        /// <summary>
        /// Opens the exported file through Process.Start, using the path stored by the Path setter.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(PathValue);
        }
    }
}
