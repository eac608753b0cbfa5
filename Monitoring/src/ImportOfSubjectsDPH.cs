/*
 * Reads subject records from a delimited text file or an Excel workbook into tables with fixed
 * column names, then applies them to the subject and account tables of a database through OLE DB
 * adapters. CsvClass splits each line on a separator, strips an optional text quantifier, builds a
 * preview table, and in a second pass copies the cells into named columns using the Column_* index
 * fields. XlsClass loads a whole workbook, keeps one sheet, and maps it the same way.
 * ImportAdapterClassDPH loads both database tables into memory when it is constructed;
 * AddOrUpdate, Delete and the account methods edit those rows, and Update writes them back. Most
 * changes raise a shared counter, and any public change method that finds it at 1000 or more calls
 * Update itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;



using Common;

using Monitoring.Databases.SledovaneSubjektyDPH;
using ExcelDataReader;
using static Poznamky;

namespace Monitoring
{
    #region Třída ImportOfSubjectsDPH - slouží k hromadnému importu, nebo aktualizaci databáze sledovaných subjektů
    /// <summary>
    /// Holds the import settings and one instance each of the CSV reader, the Excel reader and the
    /// database adapter. Creating this object also creates the adapter, so both database tables are
    /// read into memory here, before any file is opened.
    /// </summary>
    public class ImportOfSubjectsDPH
    {
        private FileTypeEnumDPH FileTypeValue = FileTypeEnumDPH.None;
        /// <summary>
        /// Defaults to 0, the same group value the adapter substitutes when a row's SKUPINA is
        /// empty.
        /// </summary>
        private int IDSkupinySubjektuValue = 0;
        private string NazevSkupinySubjektuValue = "";

        public ImportOfSubjectsDPH()
        {
            // The adapter's constructor runs its SELECT queries and fills its tables, so a
            // database that cannot be reached makes this constructor throw.
            ImportAdapter = new ImportAdapterClassDPH();

            Csv = new CsvClass();
            Xls = new XlsClass();
        }

        public FileTypeEnumDPH FileType
        {
            get { return FileTypeValue; }
            set { FileTypeValue = value; }
        }
        public ImportAdapterClassDPH ImportAdapter { get; set; }

        public int IDSkupinySubjektu
        {
            get { return IDSkupinySubjektuValue; }
            set { IDSkupinySubjektuValue = value; }
        }

        public string NazevSkupinySubjektu
        {
            get { return NazevSkupinySubjektuValue; }
            set { NazevSkupinySubjektuValue = value; }
        }

        public CsvClass Csv { get; set; }
        public XlsClass Xls { get; set; }

        #region Třída CsvClass - slouží k práci s MS Excel souborem (.csv)
        /// <summary>
        /// Reads a delimited text file in two passes. ReloadFile builds a limited preview in Table,
        /// whose columns are used to choose the Column_* indexes and notesMapping. GetDataTable
        /// then reads every line again and maps the cells. GetDataTable opens the path saved by the
        /// last ReloadFile, so ReloadFile must run first.
        /// </summary>
        public class CsvClass
        {
            /// <summary>
            /// Parsing options shared by ReloadFile and GetDataTable, so the preview and the full
            /// import split lines the same way.
            /// </summary>
            public class CsvSettingsClass
            {
                private string PathValue = "";
                private bool UseSplitterValue = false;
                /// <summary>
                /// The ';' default applies only when UseSplitter is true; otherwise each line is
                /// read as a single cell.
                /// </summary>
                private char SplitterValue = Convert.ToChar(";");
                private bool UseTextQuantifierValue = false;
                /// <summary>
                /// Only its use in StartsWith and EndsWith depends on the full string; the
                /// stripping step removes exactly one character at each end of a cell.
                /// </summary>
                private string TextQuantifierValue = "";
                private bool IsFirstRowColumnNameValue = false;

                public string Path
                {
                    get { return PathValue; }
                    set { PathValue = value; }
                }
                public bool UseSplitter
                {
                    get { return UseSplitterValue; }
                    set { UseSplitterValue = value; }
                }
                public char Splitter
                {
                    get { return SplitterValue; }
                    set { SplitterValue = value; }
                }
                public bool UseTextQuantifier
                {
                    get { return UseTextQuantifierValue; }
                    set { UseTextQuantifierValue = value; }
                }
                public string TextQuantifier
                {
                    get { return TextQuantifierValue; }
                    set { TextQuantifierValue = value; }
                }
                public bool IsFirstRowColumnName
                {
                    get { return IsFirstRowColumnNameValue; }
                    set { IsFirstRowColumnNameValue = value; }
                }
            }

            /// <summary>
            /// Zero-based indexes into a split line, one per target column of GetDataTable; -1
            /// means not mapped and leaves that cell DBNull. Example: with Column_1_IC = 2, the
            /// line "a;b;12345678" gives IC "12345678".
            /// </summary>
            public int Column_1_IC = -1;
            public int Column_2_NAZEV = -1;
            public int Column_3_ADRESA = -1;
            public int Column_4_USERSYS = -1;
            public int Column_5_POZNAMKA = -1;
            public int Column_6_DIC = -1;
            public int Column_7_PREDCISLI = -1;
            public int Column_8_CISLO = -1;
            public int Column_9_KODBANKY = -1;
            public int Column_10_UCET = -1;
            public int Column_11_SKUPINA = -1;
            /// <summary>
            /// One source index for each note column in Poznamky.notes.MNP, in the same order.
            /// GetDataTable writes "" for an entry that is 0 or less, or that points past the end
            /// of the line.
            /// </summary>
            public List<int> notesMapping = new List<int>();

            private DataColumn[] ColumnsValue = null;
            private CsvSettingsClass CsvSettingsValue = null;
            /// <summary>
            /// Path remembered by ReloadFile and read again by GetDataTable.
            /// </summary>
            private string CopiedFile = "";
            /// <summary>
            /// Preview table rebuilt on each ReloadFile; every column in it holds strings.
            /// </summary>
            private DataTable TableValue = new DataTable();

            public CsvClass()
            {
                CsvSettingsValue = new CsvSettingsClass();
            }

            public DataColumn[] Columns
            {
                get { return ColumnsValue; }
                set { ColumnsValue = value; }
            }
            public CsvSettingsClass CsvSettings
            {
                get { return CsvSettingsValue; }
                set { CsvSettingsValue = value; }
            }
            public DataTable Table
            {
                get { return TableValue; }
                set { TableValue = value; }
            }

            public void ReloadFile(int MaximumRows = 0)
            {
                Table.Rows.Clear();
                Table.Columns.Clear();

                // With UseSplitter false this array keeps its default character, but it is then
                // never passed to Split.
                char[] Splitter = new char[1];
                bool UseSplitter = CsvSettings.UseSplitter;
                if (CsvSettings.UseSplitter)
                {
                    Splitter[0] = CsvSettings.Splitter;
                }

                string TextQuantifier = "";
                if (CsvSettings.UseTextQuantifier)
                {
                    TextQuantifier = CsvSettings.TextQuantifier;
                }

                int Row = 0;

                // Saved so that GetDataTable reads the same file without needing the path again.
                CopiedFile = CsvSettings.Path;

                using (FileStream FS = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                {
                    // Encoding.Default decodes the file with the platform's default encoding, not
                    // with one detected from the file.
                    using (StreamReader SR = new StreamReader(FS, System.Text.Encoding.Default))
                    {
                        while (!SR.EndOfStream)
                        {
                            // Row counts lines read, including a header line, and drives both the
                            // row limit and the first-line handling.
                            Row++;
                            // Without a given limit at most 99 rows
                            if (MaximumRows != 0 && Row > MaximumRows || MaximumRows == 0 && Row > 99)
                            {
                                break;
                            }

                            string Radek = SR.ReadLine();
                            string[] SplittedRow = null;
                            if (UseSplitter)
                            {
                                // A plain character split: a separator inside a quoted value still
                                // splits the value, because quantifiers are handled only after
                                // splitting.
                                SplittedRow = Radek.Split(Splitter);
                            }
                            else
                            {
                                SplittedRow = new string[1];
                                SplittedRow[0] = Radek;
                            }

                            // Nastaví NULL na ""
                            for (int i = 0; i < SplittedRow.Length; i++)
                            {
                                // The text NULL in any letter case becomes an empty cell, so it
                                // cannot reach the preview as a literal value.
                                if (SplittedRow[i].Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    SplittedRow[i] = "";
                                }
                            }

                            // Odebírání textového ukazatele (otevírací a zavírací) z dat
                            if (!TextQuantifier.Equals("", StringComparison.InvariantCultureIgnoreCase))
                            {
                                for (int i = 0; i < SplittedRow.Length; i++)
                                {
                                    if (SplittedRow[i].StartsWith(TextQuantifier))
                                    {
                                        // Removes one character from each end. Example: with
                                        // quantifier " the cell "abc" first becomes abc" and then
                                        // abc.
                                        SplittedRow[i] = SplittedRow[i].Substring(1, SplittedRow[i].Length - 1);
                                    }
                                    if (SplittedRow[i].EndsWith(TextQuantifier))
                                    {
                                        SplittedRow[i] = SplittedRow[i].Substring(0, SplittedRow[i].Length - 1);
                                    }
                                }
                            }

                            // Reset for every line, so generated column numbers start again at 1
                            // on each line that adds columns.
                            int NoNameColumns = 0;
                            if (Row == 1 && CsvSettings.IsFirstRowColumnName)
                            {
                                foreach (string Cell in SplittedRow)
                                {
                                    if (!Cell.Equals("", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // Header cells become column names; a repeated name makes
                                        // Columns.Add throw.
                                        Table.Columns.Add(Cell, System.Type.GetType("System.String"));
                                    }
                                    else
                                    {
                                        NoNameColumns++;
                                        // An empty header cell gets a generated name such as
                                        // "Sloupec 2", so every position still has a column.
                                        Table.Columns.Add("Sloupec " + NoNameColumns.ToString(), System.Type.GetType("System.String"));
                                    }
                                }
                            }
                            else if (Row == 1 && !CsvSettings.IsFirstRowColumnName)
                            {
                                // Without a header, the first line supplies both the columns and
                                // the first data row. Table was cleared at the start, so i123 is 0
                                // here and one column is created for each cell.
                                int i123 = 0;
                                if (Table.Columns.Count > 0)
                                {
                                    i123 = Table.Columns.Count - 1;
                                }

                                for (int i = i123; i < SplittedRow.Length; i++)
                                {
                                    NoNameColumns++;
                                    Table.Columns.Add("Sloupec " + NoNameColumns.ToString() + " (data: \"" + SplittedRow[i] + "\")", System.Type.GetType("System.String"));
                                }

                                DataRow DR = Table.NewRow();
                                for (int i = 0; i < SplittedRow.Length; i++)
                                {
                                    DR[i] = SplittedRow[i];
                                }
                                Table.Rows.Add(DR);
                            }
                            else
                            {
                                // A later line with more cells than the table has columns adds new
                                // columns before its cells are copied.
                                if (SplittedRow.Length > Table.Columns.Count)
                                {
                                    int i123 = 0;
                                    if (Table.Columns.Count > 0)
                                    {
                                        i123 = Table.Columns.Count - 1;
                                    }
                                    for (int i = i123; i < SplittedRow.Length; i++)
                                    {
                                        NoNameColumns++;
                                        Table.Columns.Add("Sloupec " + NoNameColumns.ToString() + " (data: \"" + SplittedRow[i] + "\")", System.Type.GetType("System.String"));
                                    }
                                }

                                // A line with fewer cells than columns leaves the remaining
                                // columns of its row DBNull.
                                DataRow DR = Table.NewRow();
                                for (int i = 0; i < SplittedRow.Length; i++)
                                {
                                    DR[i] = SplittedRow[i];
                                }
                                Table.Rows.Add(DR);
                            }
                        }
                    }
                }

                // Exposes the preview's column objects as an array in column order, matching the
                // zero-based indexes stored in the Column_* fields.
                Columns = new DataColumn[Table.Columns.Count];
                for (int i = 0; i < Columns.Length; i++)
                {
                    Columns[i] = Table.Columns[i];
                }
            }

            /// <summary>
            /// Reads the whole saved file with no row limit and skips the header line when
            /// IsFirstRowColumnName is set. It returns a table with eleven fixed string columns
            /// plus one column for each note in Poznamky.notes.MNP, filled through the Column_*
            /// indexes and notesMapping. Splitting, NULL handling and quantifier stripping repeat
            /// ReloadFile's steps, so each cell gets the same value it showed in the preview.
            /// </summary>
            public DataTable GetDataTable()
            {
                char[] Splitter = new char[1];
                bool UseSplitter = CsvSettings.UseSplitter;
                if (CsvSettings.UseSplitter)
                {
                    Splitter[0] = CsvSettings.Splitter;
                }

                string TextQuantifier = "";
                if (CsvSettings.UseTextQuantifier)
                {
                    TextQuantifier = CsvSettings.TextQuantifier;
                }

                int Row = 0;

                using (DataTable DT = new DataTable())
                {
                    DT.Columns.Add("IC", System.Type.GetType("System.String"));
                    DT.Columns.Add("DIC", System.Type.GetType("System.String"));
                    DT.Columns.Add("NAZEV", System.Type.GetType("System.String"));
                    DT.Columns.Add("ADRESA", System.Type.GetType("System.String"));
                    DT.Columns.Add("USERSYS", System.Type.GetType("System.String"));
                    DT.Columns.Add("POZNAMKA", System.Type.GetType("System.String"));
                    DT.Columns.Add("PREDCISLI", System.Type.GetType("System.String"));
                    DT.Columns.Add("CISLO", System.Type.GetType("System.String"));
                    DT.Columns.Add("KODBANKY", System.Type.GetType("System.String"));
                    DT.Columns.Add("UCET", System.Type.GetType("System.String"));
                    DT.Columns.Add("SKUPINA", System.Type.GetType("System.String"));

                    // Note columns take their names and types from the note definitions, so the
                    // returned table has the same note column names that AddSubject and
                    // UpdateSubject write.
                    foreach (Col c in Poznamky.notes.MNP) DT.Columns.Add(c.NAME, c.GetColumnType());

                    // CopiedFile is set only by ReloadFile; a changed CsvSettings.Path has no
                    // effect here until ReloadFile runs again.
                    using (FileStream FS = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader SR = new StreamReader(FS, System.Text.Encoding.Default))
                        {
                            while (!SR.EndOfStream)
                            {
                                Row++;
                                string Radek = SR.ReadLine();
                                // The line is read before this check, so skipping the header still
                                // advances the stream.
                                if (Row == 1 && CsvSettings.IsFirstRowColumnName)
                                {
                                    continue;
                                }

                                string[] SplittedRow = null;
                                if (UseSplitter)
                                {
                                    SplittedRow = Radek.Split(Splitter);
                                }
                                else
                                {
                                    SplittedRow = new string[1];
                                    SplittedRow[0] = Radek;
                                }

                                // Nastaví NULL na ""
                                for (int i = 0; i < SplittedRow.Length; i++)
                                {
                                    if (SplittedRow[i].Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        SplittedRow[i] = "";
                                    }
                                }

                                // Odebírání textového ukazatele (otevírací a zavírací) z dat
                                if (!TextQuantifier.Equals("", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    for (int i = 0; i < SplittedRow.Length; i++)
                                    {
                                        if (SplittedRow[i].StartsWith(TextQuantifier))
                                        {
                                            SplittedRow[i] = SplittedRow[i].Substring(1, SplittedRow[i].Length - 1);
                                        }
                                        if (SplittedRow[i].EndsWith(TextQuantifier))
                                        {
                                            SplittedRow[i] = SplittedRow[i].Substring(0, SplittedRow[i].Length - 1);
                                        }
                                    }
                                }

                                // Every column of a new row starts as DBNull, which is what an
                                // unmapped field keeps.
                                DataRow DR = DT.NewRow();

                                // The cell is copied only when the index is mapped and lies inside
                                // this line. Example: Column_1_IC = 3 on a line with three cells
                                // fails 3 >= 4, so IC stays DBNull.
                                if (SplittedRow.Length >= this.Column_1_IC + 1 && this.Column_1_IC != -1)
                                {
                                    DR["IC"] = SplittedRow[this.Column_1_IC];
                                }

                                if (SplittedRow.Length >= this.Column_6_DIC + 1 && this.Column_6_DIC != -1)
                                {
                                    DR["DIC"] = SplittedRow[this.Column_6_DIC];
                                }

                                if (SplittedRow.Length >= this.Column_2_NAZEV + 1 && this.Column_2_NAZEV != -1)
                                {
                                    DR["NAZEV"] = SplittedRow[this.Column_2_NAZEV];
                                }

                                if (SplittedRow.Length >= this.Column_3_ADRESA + 1 && this.Column_3_ADRESA != -1)
                                {
                                    DR["ADRESA"] = SplittedRow[this.Column_3_ADRESA];
                                }

                                if (SplittedRow.Length >= this.Column_4_USERSYS + 1 && this.Column_4_USERSYS != -1)
                                {
                                    DR["USERSYS"] = SplittedRow[this.Column_4_USERSYS];
                                }

                                if (SplittedRow.Length >= this.Column_5_POZNAMKA + 1 && this.Column_5_POZNAMKA != -1)
                                {
                                    DR["POZNAMKA"] = SplittedRow[this.Column_5_POZNAMKA];
                                }

                                if (SplittedRow.Length >= this.Column_7_PREDCISLI + 1 && this.Column_7_PREDCISLI != -1)
                                {
                                    DR["PREDCISLI"] = SplittedRow[this.Column_7_PREDCISLI];
                                }

                                if (SplittedRow.Length >= this.Column_8_CISLO + 1 && this.Column_8_CISLO != -1)
                                {
                                    DR["CISLO"] = SplittedRow[this.Column_8_CISLO];
                                }

                                if (SplittedRow.Length >= this.Column_9_KODBANKY + 1 && this.Column_9_KODBANKY != -1)
                                {
                                    DR["KODBANKY"] = SplittedRow[this.Column_9_KODBANKY];
                                }

                                if (SplittedRow.Length >= this.Column_10_UCET + 1 && this.Column_10_UCET != -1)
                                {
                                    DR["UCET"] = SplittedRow[this.Column_10_UCET];
                                }

                                if (SplittedRow.Length >= this.Column_11_SKUPINA + 1 && this.Column_11_SKUPINA != -1)
                                {
                                    DR["SKUPINA"] = SplittedRow[this.Column_11_SKUPINA];
                                }

                                // Example: notesMapping [2, 0] on the line a;b;c sets the first
                                // note to "c" and the second to "", because 0 fails the
                                // greater-than-zero test.
                                for (int i = 0; i < notesMapping.Count; i++) DR[Poznamky.notes.MNP[i].NAME] = notesMapping[i] > 0 && SplittedRow.Length > notesMapping[i] ? SplittedRow[notesMapping[i]] : "";

                                DT.Rows.Add(DR);
                            }
                        }
                    }

                    return DT;
                }
            }
        }
        #endregion

        #region Třída XlsClass - slouží k práci s MS Excel souborem (.xls, .xlsx)
        /// <summary>
        /// Reads an .xls or .xlsx workbook with ExcelDataReader. ReloadFile keeps one sheet in
        /// Table and its first row in ColumnsNames. GetDataTable copies that sheet through the
        /// Column_* indexes into ten fixed string columns. Unlike CsvClass, it has no SKUPINA
        /// column and no note columns.
        /// </summary>
        public class XlsClass
        {
            public class XlsSettingsClass
            {
                private string PathValue = "";
                private int SheetPageValue = -1;
                private bool IsFirstRowColumnNameValue = false;

                public string Path
                {
                    get { return PathValue; }
                    set { PathValue = value; }
                }
                public int SheetPage
                {
                    get { return SheetPageValue; }
                    set { SheetPageValue = value; }
                }
                public bool IsFirstRowColumnName
                {
                    get { return IsFirstRowColumnNameValue; }
                    set { IsFirstRowColumnNameValue = value; }
                }
            }

            /// <summary>
            /// Every sheet of the workbook from the last ReloadFile, one DataTable for each sheet.
            /// </summary>
            public DataSet XlsData { get; set; }
            public int Column_1_IC = -1;
            public int Column_2_NAZEV = -1;
            public int Column_3_ADRESA = -1;
            public int Column_4_USERSYS = -1;
            public int Column_5_POZNAMKA = -1;
            public int Column_6_DIC = -1;
            public int Column_7_PREDCISLI = -1;
            public int Column_8_CISLO = -1;
            public int Column_9_KODBANKY = -1;
            public int Column_10_UCET = -1;

            private DataColumn[] ColumnsValue = null;
            private XlsSettingsClass XlsSettingsValue = null;
            private string CopiedFile = "";
            private DataTable TableValue = new DataTable();

            /// <summary>
            /// Text of the first row's cells in the chosen sheet, in column order; a DBNull cell
            /// becomes "".
            /// </summary>
            public List<string> ColumnsNames = new List<string>();

            public XlsClass()
            {
                XlsSettingsValue = new XlsSettingsClass();
            }

            public DataColumn[] Columns
            {
                get { return ColumnsValue; }
                set { ColumnsValue = value; }
            }
            public XlsSettingsClass XlsSettings
            {
                get { return XlsSettingsValue; }
                set { XlsSettingsValue = value; }
            }
            public DataTable Table
            {
                get { return TableValue; }
                set { TableValue = value; }
            }

            /// <summary>
            /// Opens the file only to read ResultsCount, the number of sheets the reader sees. Any
            /// failure, including a file type other than XLS or XLSX, is logged and the method
            /// returns 0.
            /// </summary>
            public int GetSheetsCount(FileTypeEnum ft)
            {
                int Count = 0;
                try
                {
                    using (FileStream FS = new FileStream(XlsSettings.Path, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader xlsExcelReader = null;
                        // The binary reader handles the old .xls format and the Open XML reader
                        // handles .xlsx, so ft must match the file's real format.
                        if (ft == FileTypeEnum.XLS)
                            xlsExcelReader = ExcelReaderFactory.CreateBinaryReader(FS);
                        else if (ft == FileTypeEnum.XLSX)
                            xlsExcelReader = ExcelReaderFactory.CreateOpenXmlReader(FS);

                        Count = xlsExcelReader.ResultsCount;

                        // The reader is closed inside the using block, before the stream
                        // underneath it is disposed.
                        xlsExcelReader.Close();
                    }
                }
                catch (Exception ex)
                {
                    Program.Logger.Error("ApplicationError", ex);
                }
                return Count;
            }

            /// <summary>
            /// Page is a zero-based index into the workbook's sheets. Errors are logged and not
            /// rethrown, so after a failure Table stays the emptied table from the first two steps
            /// and callers see no rows.
            /// </summary>
            public void ReloadFile(int Page, FileTypeEnum ft, int MaximumRows = 1000)
            {
                Table.Rows.Clear();
                Table.Columns.Clear();

                int Row = 0;

                // The path comparison ignores case, and CopiedFile takes the new path only when it
                // differs.
                if (!CopiedFile.Equals(XlsSettings.Path, StringComparison.InvariantCultureIgnoreCase))
                {
                    System.IO.FileInfo FI = new System.IO.FileInfo(XlsSettings.Path);
                    CopiedFile = XlsSettings.Path;
                }

                try
                {
                    using (FileStream FS = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader xlsExcelReader = null;
                        if (ft == FileTypeEnum.XLS)
                            xlsExcelReader = ExcelReaderFactory.CreateBinaryReader(FS);
                        else if (ft == FileTypeEnum.XLSX)
                            xlsExcelReader = ExcelReaderFactory.CreateOpenXmlReader(FS);

                        // AsDataSet reads every sheet at once. By default it does not use a header
                        // row, so the first row of each sheet arrives as an ordinary data row,
                        // which is why GetColumnsNames reads row 0.
                        this.XlsData = xlsExcelReader.AsDataSet();
                        xlsExcelReader.Close();
                    }

                    // Table becomes the same object as this sheet in XlsData, so removing the
                    // header row below also removes it from XlsData. A page past the last sheet
                    // throws here, and the exception is logged.
                    Table = this.XlsData.Tables[Page];
                    // Row 0 is read as column names, and removed when IsFirstRowColumnName is set;
                    // otherwise the first row of the sheet reaches GetDataTable too.
                    GetColumnsNames();
                    if (XlsSettings.IsFirstRowColumnName)
                        Table.Rows.RemoveAt(0);
                }
                catch (Exception ex)
                {
                    Program.Logger.Error("ApplicationError", ex);
                }
            }

            /// <summary>
            /// Copies row 0 of Table into ColumnsNames. An empty sheet makes Rows[0] throw; the
            /// error is logged and ColumnsNames stays empty.
            /// </summary>
            private void GetColumnsNames()
            {
                ColumnsNames.Clear();
                try
                {
                    for (int i = 0; i < Table.Rows[0].ItemArray.Length; i++)
                    {
                        ColumnsNames.Add(Table.Rows[0].ItemArray[i].ToString());
                    }
                }
                catch (Exception ex)
                {
                    Program.Logger.Error("ApplicationError", ex);
                }
            }

            /// <summary>
            /// Copies the sheet through the Column_* mapping; an unmapped value stays DBNull.
            /// </summary>
            public DataTable GetDataTable()
            {
                int Row = 0;

                // Only the ten fixed columns are created, and each holds strings.
                DataTable DT = new DataTable();

                DT.Columns.Add("IC", System.Type.GetType("System.String"));
                DT.Columns.Add("DIC", System.Type.GetType("System.String"));
                DT.Columns.Add("NAZEV", System.Type.GetType("System.String"));
                DT.Columns.Add("ADRESA", System.Type.GetType("System.String"));
                DT.Columns.Add("USERSYS", System.Type.GetType("System.String"));
                DT.Columns.Add("POZNAMKA", System.Type.GetType("System.String"));
                DT.Columns.Add("PREDCISLI", System.Type.GetType("System.String"));
                DT.Columns.Add("CISLO", System.Type.GetType("System.String"));
                DT.Columns.Add("KODBANKY", System.Type.GetType("System.String"));
                DT.Columns.Add("UCET", System.Type.GetType("System.String"));

                // Every remaining row of the sheet becomes one output row; the header row is
                // already gone when IsFirstRowColumnName was set.
                foreach (DataRow SourceRow in Table.Rows)
                {
                    DataRow DR = DT.NewRow();
                    // Column_6_DIC fills DIC, the second output column, so the field numbers do
                    // not follow the output column order.
                    SetMappedValue(DR, "IC", SourceRow, Column_1_IC);
                    SetMappedValue(DR, "DIC", SourceRow, Column_6_DIC);
                    SetMappedValue(DR, "NAZEV", SourceRow, Column_2_NAZEV);
                    SetMappedValue(DR, "ADRESA", SourceRow, Column_3_ADRESA);
                    SetMappedValue(DR, "USERSYS", SourceRow, Column_4_USERSYS);
                    SetMappedValue(DR, "POZNAMKA", SourceRow, Column_5_POZNAMKA);
                    SetMappedValue(DR, "PREDCISLI", SourceRow, Column_7_PREDCISLI);
                    SetMappedValue(DR, "CISLO", SourceRow, Column_8_CISLO);
                    SetMappedValue(DR, "KODBANKY", SourceRow, Column_9_KODBANKY);
                    SetMappedValue(DR, "UCET", SourceRow, Column_10_UCET);
                    DT.Rows.Add(DR);
                }

                return DT;
            }

            /// <summary>
            /// Copies one mapped value. An index of -1 means the column is not mapped.
            /// </summary>
            private void SetMappedValue(DataRow Target, string Name, DataRow Source, int Index)
            {
                // Skips both unmapped indexes and indexes beyond this sheet's column count, so a
                // mapping made against another sheet cannot raise an index error here.
                if (Index != -1 && Index < Source.Table.Columns.Count)
                {
                    Target[Name] = Source[Index];
                }
            }
        }
        #endregion

        #region Třída ImportAdapterClass - slouží pro import sledovaných subjektu do databáze.
        /// <summary>
        /// Keeps the subject table SledovaneSubjektyDPH in DT and the account table UctyDPH in
        /// DTUcty, both loaded in full when the object is constructed. The public methods only
        /// change rows in memory, and Update sends the added, changed and deleted rows to the
        /// database. New IDs come from MaxID and MaxIDUcty, kept in memory.
        /// </summary>
        public class ImportAdapterClassDPH
        {
            /// <summary>
            /// Subjects, keyed in memory by the pair SKUPINA and DIC_ORIGINAL.
            /// </summary>
            public DataTable DT = null;
            /// <summary>
            /// Accounts; ID_SUBJEKTU holds the ID of the subject in DT that owns the account.
            /// </summary>
            public DataTable DTUcty = null;
            private OleDbDataAdapter DA = null;
            private OleDbDataAdapter DAUcty = null;
            /// <summary>
            /// Largest subject ID at load time, raised by one for each added subject. It stays 0
            /// for an empty table, so the first new subject gets ID 1.
            /// </summary>
            private int MaxID = 0;
            /// <summary>
            /// Same scheme as MaxID, for account IDs in DTUcty.
            /// </summary>
            private int MaxIDUcty = 0;
            /// <summary>
            /// Number of changes since the last Update. Every public change method checks it and
            /// calls Update at 1000 or more, and Update resets it to 0.
            /// </summary>
            private int UpdatedSubjects = 0;
            /// <summary> Stav posledního importovaného účtu: -1 = neplatný účet, 0 = upraveno, 1 = přidáno. </summary>
            public int LastImportedAccount = 0;

            /// <summary>
            /// Builds SELECT, INSERT, UPDATE and DELETE commands for both tables, each command with
            /// a connection from OledbConnectionClass.Connect, and then fills DT and DTUcty.
            /// </summary>
            public ImportAdapterClassDPH()
            {
                DA = new OleDbDataAdapter();
                OleDbCommand Select = new OleDbCommand();
                // The note columns are appended after the fixed columns, so DT holds a column for
                // each note definition.
                Select.CommandText = "SELECT ID, IC, DIC, DIC_ORIGINAL, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, HASH" + Poznamky.notes.MNP.GetDbSelectQuery("", ", ");
                Select.CommandText += " FROM SledovaneSubjektyDPH";
                Select.CommandType = CommandType.Text;
                Select.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
                OleDbCommand Insert = new OleDbCommand();
                Insert.CommandText = "INSERT INTO SledovaneSubjektyDPH (ID, IC, DIC, DIC_ORIGINAL, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, HASH" + Poznamky.notes.MNP.GetDbInsertQuery("", ", ") + ") ";
                // OLE DB binds ? placeholders by position and ignores parameter names, so the
                // parameters added below must follow this column order exactly: the ten fixed
                // columns, then the notes.
                Insert.CommandText += "VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?" + Poznamky.notes.MNP.GetDbInsertQueryQuestionMarks(", ") + ")";
                Insert.CommandType = CommandType.Text;
                Insert.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
                Insert.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                Insert.Parameters.Add("IC", OleDbType.VarChar, 9, "IC");
                Insert.Parameters.Add("DIC", OleDbType.VarChar, 12, "DIC");
                Insert.Parameters.Add("DIC_ORIGINAL", OleDbType.VarChar, 12, "DIC_ORIGINAL");
                Insert.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                Insert.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                Insert.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                Insert.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                Insert.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");
                Insert.Parameters.Add("HASH", OleDbType.VarChar, 100, "HASH");
                foreach (Col N in notes.MNP) Insert.Parameters.Add(N.GetOleDbParameter());
                OleDbCommand Update = new OleDbCommand();
                // The note assignments come after HASH and the WHERE ID = ? comes last, which is
                // why the ID parameter is added after the note parameters.
                Update.CommandText = "UPDATE SledovaneSubjektyDPH SET IC = ?, DIC = ?, DIC_ORIGINAL = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ?, HASH = ?" + Poznamky.notes.MNP.GetDbUpdateQuery("", ", ") + " WHERE ID = ?";
                Update.CommandType = CommandType.Text;
                Update.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
                Update.Parameters.Add("IC", OleDbType.VarChar, 9, "IC");
                Update.Parameters.Add("DIC", OleDbType.VarChar, 12, "DIC");
                Update.Parameters.Add("DIC_ORIGINAL", OleDbType.VarChar, 12, "DIC_ORIGINAL");
                Update.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                Update.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                Update.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                Update.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                Update.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");
                Update.Parameters.Add("HASH", OleDbType.VarChar, 100, "HASH");
                foreach (Col N in notes.MNP) Update.Parameters.Add(N.GetOleDbParameter());
                // Matches the final placeholder in WHERE ID = ?; moving this line would bind the
                // ID to a different column.
                Update.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                OleDbCommand Delete = new OleDbCommand();
                Delete.CommandText = "DELETE FROM SledovaneSubjektyDPH WHERE ID = ?";
                Delete.CommandType = CommandType.Text;
                Delete.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
                Delete.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                DA.SelectCommand = Select;
                DA.InsertCommand = Insert;
                DA.UpdateCommand = Update;
                DA.DeleteCommand = Delete;
                DT = new DataTable();
                // Loads every subject row; all rows start Unchanged, so only later edits are sent
                // by Update.
                DA.Fill(DT);
                // vytvoření primary key
                DataColumn[] PrimaryKey = new DataColumn[2];
                PrimaryKey[0] = DT.Columns["SKUPINA"];
                PrimaryKey[1] = DT.Columns["DIC_ORIGINAL"];
                // Rows.Find in AddOrUpdate, UpdateSubject and Delete searches on this pair. A
                // primary key needs unique, non-null values, so loaded data with a repeated pair
                // or an empty value makes this assignment throw.
                DT.PrimaryKey = new DataColumn[2] { DT.Columns["SKUPINA"], DT.Columns["DIC_ORIGINAL"] };
                if (DT.Rows.Count > 0)
                {
                    // Compute returns the largest ID among the loaded rows; it runs only when rows
                    // exist, because an empty table would give DBNull.
                    MaxID = Convert.ToInt32(DT.Compute("MAX(ID)", ""));
                }

                DAUcty = new OleDbDataAdapter();
                OleDbCommand SelectUcty = new OleDbCommand();
                // Accounts are stored both as a combined UCET text and as separate parts, with
                // IBAN when one is known.
                SelectUcty.CommandText = "SELECT ID, ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY";
                SelectUcty.CommandText += " FROM UctyDPH";
                SelectUcty.CommandType = CommandType.Text;
                SelectUcty.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
                OleDbCommand InsertUcty = new OleDbCommand();
                InsertUcty.CommandText = "INSERT INTO UctyDPH (ID, ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY) ";
                InsertUcty.CommandText += "VALUES(?, ?, ?, ?, ?, ?, ?)";
                InsertUcty.CommandType = CommandType.Text;
                InsertUcty.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
                InsertUcty.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                InsertUcty.Parameters.Add("ID_SUBJEKTU", OleDbType.Integer, 0, "ID_SUBJEKTU");
                InsertUcty.Parameters.Add("UCET", OleDbType.VarChar, 50, "UCET");
                InsertUcty.Parameters.Add("IBAN", OleDbType.VarChar, 50, "IBAN");
                InsertUcty.Parameters.Add("PREDCISLI", OleDbType.VarChar, 6, "PREDCISLI");
                InsertUcty.Parameters.Add("CISLO", OleDbType.VarChar, 50, "CISLO");
                InsertUcty.Parameters.Add("KODBANKY", OleDbType.VarChar, 4, "KODBANKY");
                OleDbCommand UpdateUcty = new OleDbCommand();
                UpdateUcty.CommandText = "UPDATE UctyDPH SET ID_SUBJEKTU = ?, UCET = ?, IBAN = ?, PREDCISLI = ?, CISLO = ?, KODBANKY = ? WHERE ID = ?";
                UpdateUcty.CommandType = CommandType.Text;
                UpdateUcty.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
                UpdateUcty.Parameters.Add("ID_SUBJEKTU", OleDbType.Integer, 0, "ID_SUBJEKTU");
                UpdateUcty.Parameters.Add("UCET", OleDbType.VarChar, 50, "UCET");
                UpdateUcty.Parameters.Add("IBAN", OleDbType.VarChar, 50, "IBAN");
                UpdateUcty.Parameters.Add("PREDCISLI", OleDbType.VarChar, 6, "PREDCISLI");
                UpdateUcty.Parameters.Add("CISLO", OleDbType.VarChar, 50, "CISLO");
                UpdateUcty.Parameters.Add("KODBANKY", OleDbType.VarChar, 4, "KODBANKY");
                UpdateUcty.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                OleDbCommand DeleteUcty = new OleDbCommand();
                DeleteUcty.CommandText = "DELETE FROM UctyDPH WHERE ID = ?";
                DeleteUcty.CommandType = CommandType.Text;
                DeleteUcty.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);
                DeleteUcty.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                DAUcty.SelectCommand = SelectUcty;
                DAUcty.InsertCommand = InsertUcty;
                DAUcty.UpdateCommand = UpdateUcty;
                DAUcty.DeleteCommand = DeleteUcty;
                DTUcty = new DataTable();
                // Loads every account row, so UpdateSubjectUcty and the account lookups search the
                // whole table in memory.
                DAUcty.Fill(DTUcty);
                if (DTUcty.Rows.Count > 0)
                {
                    MaxIDUcty = Convert.ToInt32(DTUcty.Compute("MAX(ID)", ""));
                }
            }

            /// <summary>
            /// Appends a new subject with ID MaxID + 1. An empty string leaves its column DBNull
            /// instead of writing "". DIC is stored in both DIC and DIC_ORIGINAL, and DIC_ORIGINAL
            /// is part of the key. AddOrUpdate calls this only after Find returned null for the
            /// pair, so the key is not yet present.
            /// </summary>
            private void AddSubject(string IC, string DIC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string SKUPINA, string HASH, List<string> notesValues)
            {
                MaxID++;
                DataRow Radek = this.DT.NewRow();
                Radek["ID"] = MaxID;
                // An empty group becomes "0", the same default AddOrUpdate applies before its
                // lookup.
                if (SKUPINA == null || SKUPINA.Length == 0)
                {
                    SKUPINA = "0";
                }
                if (!IC.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    // IC is stored as returned by Common.BusinessLogic.ValidateIC.
                    Radek["IC"] = Common.BusinessLogic.ValidateIC(IC);
                }
                if (!DIC.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["DIC"] = DIC;
                }
                if (!DIC.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["DIC_ORIGINAL"] = DIC;
                }
                if (!NAZEV.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["NAZEV"] = NAZEV;
                }
                if (!ADRESA.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["ADRESA"] = ADRESA;
                }
                if (!USERSYS.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["USERSYS"] = USERSYS;
                }
                if (!POZNAMKA.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["POZNAMKA"] = POZNAMKA;
                }

                // notesValues is read by position, parallel to Poznamky.notes.MNP; an empty value
                // leaves that note DBNull.
                if (notesValues != null)
                    for (int i = 0; i < notesValues.Count; i++)
                    {
                        string s = notesValues[i];
                        if (!s.Equals("", StringComparison.InvariantCultureIgnoreCase))
                            Radek[Poznamky.notes.MNP[i].NAME] = s;
                    }

                Radek["SKUPINA"] = SKUPINA;
                Radek["HASH"] = HASH;
                this.DT.Rows.Add(Radek);
            }

            /// <summary>
            /// Finds the row again by the pair (SKUPINA, DIC) and overwrites every fixed column, so
            /// an empty input replaces stored text with "", unlike AddSubject. A note is written
            /// only when its new value is non-empty, so stored notes survive an empty input.
            /// </summary>
            private void UpdateSubject(int ID, string IC, string DIC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string SKUPINA, string HASH, List<string> notesValues)
            {
                DataRow Radek = this.DT.Rows.Find(new string[2] { SKUPINA, DIC });
                Radek["IC"] = Common.BusinessLogic.ValidateIC(IC);
                Radek["DIC"] = DIC;
                Radek["DIC_ORIGINAL"] = DIC;
                Radek["NAZEV"] = NAZEV;
                Radek["ADRESA"] = ADRESA;
                Radek["USERSYS"] = USERSYS;
                Radek["POZNAMKA"] = POZNAMKA;
                Radek["SKUPINA"] = SKUPINA;
                Radek["HASH"] = HASH;

                if (notesValues != null)
                    for (int i = 0; i < notesValues.Count; i++)
                    {
                        string s = notesValues[i];
                        if (!s.Equals("", StringComparison.InvariantCultureIgnoreCase))
                            Radek[Poznamky.notes.MNP[i].NAME] = s;
                    }
            }

            /// <summary>
            /// Marks each subject row with this ID as Deleted; the database row is removed at the
            /// next Update.
            /// </summary>
            private void DeleteSuject(int ID)
            {
                DataRow[] Radky = this.DT.Select(string.Format("ID={0}", ID));
                if (Radky == null) return;
                foreach (DataRow Radek in Radky)
                {
                    Radek.Delete();
                }
            }

            /// <summary>
            /// Appends an account with ID MaxIDUcty + 1, linked to its subject through ID_SUBJEKTU.
            /// As in AddSubject, empty values stay DBNull.
            /// </summary>
            private void AddSubjectUcty(string ID_SUBJEKTU, string UCET, string IBAN, string PREDCISLI, string CISLO, string KODBANKY)
            {
                MaxIDUcty++;

                DataRow Radek = this.DTUcty.NewRow();
                Radek["ID"] = MaxIDUcty;
                if (!ID_SUBJEKTU.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["ID_SUBJEKTU"] = ID_SUBJEKTU;
                }
                if (!UCET.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["UCET"] = UCET;
                }
                if (!IBAN.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["IBAN"] = IBAN;
                }
                if (!PREDCISLI.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["PREDCISLI"] = PREDCISLI;
                }
                if (!CISLO.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["CISLO"] = CISLO;
                }
                if (!KODBANKY.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    Radek["KODBANKY"] = KODBANKY;
                }

                this.DTUcty.Rows.Add(Radek);
            }

            /// <summary>
            /// Rewrites every account of the subject whose UCET matches, or whose UCET or IBAN
            /// matches when an IBAN is given, with the new values.
            /// </summary>
            private void UpdateSubjectUcty(int ID, string ID_SUBJEKTU, string UCET, string IBAN, string PREDCISLI, string CISLO, string KODBANKY)
            {
                DataRow[] Radky = null;
                if (IBAN.Length > 0)
                    Radky = this.DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND (UCET = '{1}' OR IBAN = '{2}')", ID_SUBJEKTU, UCET, IBAN));
                else
                    Radky = this.DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND UCET = '{1}'", ID_SUBJEKTU, UCET));
                foreach (DataRow Radek in Radky)
                {
                    Radek["ID_SUBJEKTU"] = ID_SUBJEKTU;
                    Radek["UCET"] = UCET;
                    Radek["IBAN"] = IBAN;
                    Radek["PREDCISLI"] = PREDCISLI;
                    Radek["CISLO"] = CISLO;
                    Radek["KODBANKY"] = KODBANKY;
                }
            }

            /// <summary>
            /// Marks the first account with this ID as Deleted.
            /// </summary>
            private void DeleteSujectUcty(int ID)
            {
                DataRow[] Radky = this.DTUcty.Select(string.Format("ID = {0}", ID));
                Radky[0].Delete();
            }

            /// <summary> Update nebo insert subjektu </summary>
            /// <param name="IC">Stázek znaků reprezentující IČ</param>
            /// <param name="DIC">Stázek znaků reprezentující DIČ</param>
            /// <param name="NAZEV">Stázek znaků reprezentující název subjektu</param>
            /// <param name="ADRESA">Stázek znaků reprezentující adresu subjektu</param>
            /// <param name="USERSYS">Stázek znaků reprezentující uživatelský sysmbol subjektu</param>
            /// <param name="POZNAMKA">Stázek znaků reprezentující poznámku subjektu</param>
            /// <param name="SKUPINA">Stázek znaků reprezentující ID skupiny subjektu</param>
            public int AddOrUpdate(string IC, string DIC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string SKUPINA, string UCET, string PREDCISLI, string CISLO, string KODBANKY, bool add, string HASH, List<string> notesValues)
            {
                // Return value: 1 when a subject was added, 0 when one was updated or when an
                // unknown subject was skipped because add is false, and -1 when the DIC is not
                // valid.
                int Status = 0;

                // The DIC is normalized before it is checked, and the normalized value becomes
                // both the lookup key and the stored DIC.
                DIC = CommonDPH.ValidateDIC(DIC);
                if (CommonDPH.IsDIC(DIC) && DIC.Length > 0)
                {
                    if (SKUPINA == null || SKUPINA.Length == 0)
                    {
                        SKUPINA = "0";
                    }
                    // Group and DIC together identify a subject, so the same DIC in two groups
                    // gives two separate rows.
                    DataRow Radek = this.DT.Rows.Find(new string[2] { SKUPINA, DIC });
                    // Úprava obsahu účtu pokud je zadáno číslo účtu bez oddělovače předčíslí
                    if (CommonDPH.IsUcetBezOddelovacePredcisli(UCET))
                    {
                        // The part before '/' is split into its last ten characters, used as the
                        // number, and the remaining leading characters, passed to
                        // CompleteString.Complete with "0", 6 and Left to form the prefix.
                        // Example: 1234567890123/0100 gives the leading part "123", the number
                        // "4567890123" and the bank part "0100".
                        string[] UcetValues = UCET.Split('/');
                        UCET = UcetValues[0];
                        UCET = string.Format("{0}-{1}/{2}", Common.CompleteString.Complete(UCET.Substring(0, UCET.Length - 10), "0", 6, CompleteString.CompleteStringMargin.Left), UCET.Substring(UCET.Length - 10, 10), UcetValues[1]);
                    }

                    #region Subjekt s daným DIČ existuje ve skupině... provede se aktualizace subjektu
                    if (Radek != null)
                    {
                        // An IC that fails IsIC is replaced by "", which UpdateSubject then
                        // stores.
                        string IC2 = "";
                        if (Common.BusinessLogic.IsIC(IC))
                            IC2 = Common.BusinessLogic.ValidateIC(IC);

                        this.UpdatedSubjects++;
                        this.UpdateSubject(Convert.ToInt32(Radek["ID"]), IC2, DIC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, HASH, notesValues);
                        // The subject's ID is passed as text. The account text is trimmed and has
                        // its spaces removed before the account is parsed.
                        this.AddOrUpdateUcty(Radek["ID"].ToString(), UCET.Trim().Replace(" ", ""), PREDCISLI.Trim(), CISLO.Trim(), KODBANKY.Trim(), add);
                        Status = 0;
                    }
                    #endregion

                    #region Subjekt s daným DIČ neexistuje... provede se vložení subjektu
                    else
                    {
                        // With add false, a subject missing from the group is skipped: nothing is
                        // added and the change counter does not move.
                        if (!add) return 0;

                        string IC2 = "";
                        if (Common.BusinessLogic.IsIC(IC))
                            IC2 = Common.BusinessLogic.ValidateIC(IC);

                        this.UpdatedSubjects++;

                        this.AddSubject(IC2, DIC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, HASH, notesValues);
                        // AddSubject has just raised MaxID, so MaxID is now the new subject's ID
                        // and the account is linked to it.
                        this.AddOrUpdateUcty(this.MaxID.ToString(), UCET.Trim().Replace(" ", ""), PREDCISLI.Trim(), CISLO.Trim(), KODBANKY.Trim(), add);
                        Status = 1;
                    }
                    #endregion
                }
                else
                {
                    // Neznámý subjekt (Není to IČ nebo DIČ, nebo nejsou tam obě dvě čísla)
                    Status = -1;
                }
                // The counter is raised for subjects here and for accounts inside AddOrUpdateUcty,
                // so a flush can happen in either place.
                if (this.UpdatedSubjects >= 1000)
                {
                    Update();
                }
                return Status;
            }

            /// <summary>
            /// Removes the subject found by the pair (group, DIC) together with all its accounts.
            /// The DIC is not normalized here as it is in AddOrUpdate, so it must match the stored
            /// DIC_ORIGINAL exactly. An empty DIC or a pair that is not found changes nothing.
            /// </summary>
            public void Delete(string DIC, string SKUPINA)
            {
                if (DIC.Length > 0)
                {
                    if (SKUPINA == null || SKUPINA.Length == 0)
                    {
                        SKUPINA = "0";
                    }
                    DataRow Radek = this.DT.Rows.Find(new string[2] { SKUPINA, DIC });
                    #region Subjekt s daným DIČ existuje
                    if (Radek != null)
                    {
                        this.UpdatedSubjects++;

                        // The accounts are marked for deletion before the subject whose ID they
                        // refer to.
                        DeleteUcty(Radek["ID"].ToString());
                        this.DeleteSuject(Convert.ToInt32(Radek["ID"]));
                    }
                    #endregion
                }
                if (this.UpdatedSubjects >= 1000)
                {
                    this.Update();
                }
            }

            /// <summary>
            /// Brings the account into the form prefix-number/bank from one of three input shapes:
            /// an IBAN in UCET, a full account number in UCET, or separate PREDCISLI, CISLO and
            /// KODBANKY values. It then updates the subject's matching accounts or, when add is
            /// true, inserts a new one. It records the outcome in LastImportedAccount.
            /// </summary>
            public void AddOrUpdateUcty(string ID_SUBJEKTU, string UCET, string PREDCISLI, string CISLO, string KODBANKY, bool add)
            {
                string IBAN = "";
                if (CommonDPH.IsIBAN(UCET))
                {
                    #region Jedná se o IBAN číslo účtu
                    // Parts are taken at fixed positions. Example: CZ0012340000001234567890 gives
                    // bank code 1234 from positions 4 to 7, prefix 000000 from positions 8 to 13
                    // and number 1234567890 from positions 14 to 23. The original text is kept in
                    // IBAN.
                    PREDCISLI = UCET.Substring(8, 6);
                    CISLO = UCET.Substring(14, 10);
                    KODBANKY = UCET.Substring(4, 4);
                    IBAN = UCET;

                    // With a valid prefix the result is prefix-number/bank. Otherwise it is
                    // number/bank when HasPredcisli accepts the number, or else
                    // 000000-number/bank.
                    if (CommonDPH.IsPredcisli(PREDCISLI))
                        UCET = PREDCISLI + "-" + CISLO + "/" + KODBANKY;
                    else
                    {
                        if (CommonDPH.HasPredcisli(CISLO))
                        {
                            UCET = CISLO + "/" + KODBANKY;
                        }
                        else
                        {
                            UCET = "000000-" + CISLO + "/" + KODBANKY;
                        }
                    }
                    #endregion
                }
                else
                {
                    // UCET2 is a working copy that is shortened while the parts are taken off, so
                    // UCET still holds the input until it is rebuilt.
                    string UCET2 = UCET;
                    if (CommonDPH.IsUcet(UCET2))
                    {
                        #region Jedná se číslo účtu v jednom sloupci
                        // The text before '-' is the prefix; one that fails IsPredcisli becomes
                        // "", and the rest after '-' is parsed further.
                        if (UCET2.Contains("-"))
                        {
                            if (CommonDPH.IsPredcisli(UCET2.Substring(0, UCET2.IndexOf("-"))))
                                PREDCISLI = CommonDPH.ValidatePredcisli(UCET2.Substring(0, UCET2.IndexOf("-")));
                            else
                                PREDCISLI = "";
                            UCET2 = UCET2.Substring(UCET2.IndexOf("-") + 1);
                        }
                        // A part taken from the text replaces the passed CISLO or KODBANKY only
                        // when it is valid; otherwise the passed value remains and is tested
                        // below.
                        if (CommonDPH.IsCislo(UCET2.Substring(0, UCET2.IndexOf("/"))))
                            CISLO = CommonDPH.ValidateCislo(UCET2.Substring(0, UCET2.IndexOf("/")));
                        if (CommonDPH.IsKodBanky(UCET2.Substring(UCET2.IndexOf("/") + 1)))
                            KODBANKY = CommonDPH.ValidateKodBanky(UCET2.Substring(UCET2.IndexOf("/") + 1));
                        // Without both a valid number and a valid bank code, UCET becomes ""; the
                        // separate parts keep their values.
                        if (CommonDPH.IsCislo(CISLO) && CommonDPH.IsKodBanky(KODBANKY))
                        {
                            if (CommonDPH.IsPredcisli(PREDCISLI))
                                UCET = PREDCISLI + "-" + CISLO + "/" + KODBANKY;
                            else
                            {
                                if (CommonDPH.HasPredcisli(CISLO))
                                {
                                    UCET = CISLO + "/" + KODBANKY;
                                }
                                else
                                {
                                    UCET = "000000-" + CISLO + "/" + KODBANKY;
                                }
                            }
                        }
                        else
                        {
                            UCET = "";
                        }
                        #endregion
                    }
                    else
                    {
                        #region Jedná se číslo účtu v jednotlivých sloupcích
                        // An invalid prefix is dropped, while an invalid number or bank code is
                        // left as it is, so that the check below decides.
                        if (CommonDPH.IsPredcisli(PREDCISLI))
                            PREDCISLI = CommonDPH.ValidatePredcisli(PREDCISLI);
                        else
                            PREDCISLI = "";
                        if (CommonDPH.IsCislo(CISLO))
                            CISLO = CommonDPH.ValidateCislo(CISLO);
                        if (CommonDPH.IsKodBanky(KODBANKY))
                            KODBANKY = CommonDPH.ValidateKodBanky(KODBANKY);

                        if (CommonDPH.IsCislo(CISLO) && CommonDPH.IsKodBanky(KODBANKY))
                        {
                            if (CommonDPH.IsPredcisli(PREDCISLI))
                                UCET = PREDCISLI + "-" + CISLO + "/" + KODBANKY;
                            else
                            {
                                if (CommonDPH.HasPredcisli(CISLO))
                                {
                                    UCET = CISLO + "/" + KODBANKY;
                                }
                                else
                                {
                                    UCET = "000000-" + CISLO + "/" + KODBANKY;
                                }
                            }
                        }
                        else
                        {
                            // The account and its parts are cleared when they do not make a valid
                            // account. A separate-columns account then needs both CISLO and
                            // KODBANKY to be valid.
                            UCET = "";
                            PREDCISLI = "";
                            CISLO = "";
                            KODBANKY = "";
                        }
                        #endregion
                    }
                }

                // The account is stored only for a known subject when there is either combined
                // text or a valid number and bank code.
                if (ID_SUBJEKTU.Length > 0 && (UCET.Length > 0 || (CommonDPH.IsCislo(CISLO) && CommonDPH.IsKodBanky(KODBANKY))))
                {
                    DataRow[] Radky = null;

                    // With an IBAN, an existing account of the subject matches on either UCET or
                    // IBAN; otherwise it matches on UCET alone.
                    if (IBAN.Length > 0)
                        Radky = this.DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND (UCET = '{1}' OR IBAN = '{2}')", ID_SUBJEKTU, UCET, IBAN));
                    else
                        Radky = this.DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND UCET = '{1}'", ID_SUBJEKTU, UCET));
                    // Each matching account is rewritten and raises the counter once, so one call
                    // can change several rows.
                    if (Radky.Length > 0)
                    {
                        foreach (DataRow Radek in Radky)
                        {
                            this.UpdatedSubjects++;

                            this.UpdateSubjectUcty(Convert.ToInt32(Radek["ID"]), ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY);
                        }
                        LastImportedAccount = 0;
                    }
                    else
                    {
                        // With add false and no match, the method returns here:
                        // LastImportedAccount keeps its previous value and the flush check below
                        // is skipped.
                        if (!add) return;

                        this.UpdatedSubjects++;
                        this.AddSubjectUcty(ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY);
                        LastImportedAccount = 1;
                    }
                }
                else
                {
                    // Reached when the subject ID is empty or no usable account could be built
                    // from the input.
                    LastImportedAccount = -1;
                }
                if (this.UpdatedSubjects >= 1000)
                {
                    Update();
                }
            }

            /// <summary>
            /// Marks every account of the subject as Deleted; an empty ID only runs the flush
            /// check.
            /// </summary>
            public void DeleteUcty(string ID_SUBJEKTU)
            {
                if (ID_SUBJEKTU.Length > 0)
                {
                    DataRow[] Radky = this.DTUcty.Select(string.Format("ID_SUBJEKTU='{0}'", ID_SUBJEKTU));
                    #region Účty subjektu existují
                    if (Radky.Length > 0)
                    {
                        foreach (DataRow Radek in Radky)
                        {
                            this.UpdatedSubjects++;

                            this.DeleteSujectUcty(Convert.ToInt32(Radek["ID"]));
                        }
                    }
                    #endregion
                }
                if (this.UpdatedSubjects >= 1000)
                {
                    this.Update();
                }
            }

            /// <summary>
            /// Deletes the subject's accounts that match on UCET, or on UCET or IBAN when an IBAN
            /// is given, using the same filter as AddOrUpdateUcty. PREDCISLI, CISLO and KODBANKY
            /// are not part of the match.
            /// </summary>
            public void DeleteUcty(string ID_SUBJEKTU, string UCET, string IBAN, string PREDCISLI, string CISLO, string KODBANKY)
            {
                if (ID_SUBJEKTU.Length > 0)
                {
                    DataRow[] Radky = null;
                    if (IBAN.Length > 0)
                        Radky = this.DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND (UCET = '{1}' OR IBAN = '{2}')", ID_SUBJEKTU, UCET, IBAN));
                    else
                        Radky = this.DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND UCET = '{1}'", ID_SUBJEKTU, UCET));
                    #region Účty subjektu existují
                    if (Radky.Length > 0)
                    {
                        foreach (DataRow Radek in Radky)
                        {
                            this.UpdatedSubjects++;

                            this.DeleteSujectUcty(Convert.ToInt32(Radek["ID"]));
                        }
                    }
                    #endregion
                }
                if (this.UpdatedSubjects >= 1000)
                {
                    this.Update();
                }
            }

            /// <summary>
            /// Resets the counter and sends pending subject changes, then pending account changes,
            /// each through its adapter's INSERT, UPDATE and DELETE commands chosen by row state.
            /// An exception from the first call stops the account changes from being sent, and the
            /// counter is already 0.
            /// </summary>
            public void Update()
            {
                UpdatedSubjects = 0;
                int Rows = DA.Update(this.DT);
                DAUcty.Update(this.DTUcty);
            }
        }
        #endregion
    }
    #endregion
}
