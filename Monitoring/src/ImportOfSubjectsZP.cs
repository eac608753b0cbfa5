/*
 * Imports monitored subjects from CSV or Excel files into the SledovaneSubjektyZP table of an OLE
 * DB database. CsvClass and XlsClass first load a preview of the chosen file so that file columns
 * can be mapped to subject fields. Their GetDataTable methods then turn the file into a table with
 * fixed subject columns. ImportAdapterClass loads the whole target table into memory, keyed by
 * group and IC, and AddOrUpdate and Delete change rows only in that copy. Changes reach the
 * database only when Update runs; AddOrUpdate and Delete run it after every 1000 changes, and the
 * caller must run it once more at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;
using Common;
using Monitoring.Databases.SledovaneSubjektyZP;
using ExcelDataReader;

namespace Monitoring
{
    /// <summary>
    /// Holds the settings of one import (file type, target group) together with the three helpers.
    /// The constructor creates all three helpers, so building an instance already loads the target
    /// table through ImportAdapter.
    /// </summary>
    public class ImportOfSubjectsZP
    {
        /// <summary>
        /// File type of the import; starts as None until a caller sets it. The XlsClass methods
        /// take the type as an argument rather than reading this field.
        /// </summary>
        FileTypeEnumZP FileTypeZPValue = FileTypeEnumZP.None;
        /// <summary>
        /// Group ID and name start as 0 and an empty string; in this code they are only stored here
        /// and exposed through the properties below.
        /// </summary>
        int IDSkupinySubjektuValue = 0;
        string NazevSkupinySubjektuValue = "";

        public ImportOfSubjectsZP()
        {
            // Constructing ImportAdapterClass fills its in-memory copy of SledovaneSubjektyZP at
            // once, so this line reads the database.
            ImportAdapter = new ImportAdapterClass();
            Csv = new CsvClass();
            Xls = new XlsClass();
        }

        public FileTypeEnumZP FileTypeZP
        {
            get { return FileTypeZPValue; }
            set { FileTypeZPValue = value; }
        }

        public ImportAdapterClass ImportAdapter { get; set; }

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

        /// <summary>
        /// Třída pro práci s databázovou tabulkou importovaného souboru z databáze.
        /// </summary>        
        public class ImportAdapterClass
        {
            /// <summary>
            /// In-memory copy of the whole SledovaneSubjektyZP table plus the computed UNIQUEID
            /// column. Add, update and delete calls change only this table until Update sends it
            /// through DA.
            /// </summary>
            public DataTable DT = null;
            /// <summary>
            /// DataAdapter holding the four commands; DA.Update picks the insert, update or delete
            /// command for each row from that row's state.
            /// </summary>
            OleDbDataAdapter DA = null;

            /// <summary>
            /// Highest ID known so far. IDs are assigned here rather than by the database, so new
            /// rows get MaxID + 1; on an empty table it stays 0 and the first new row gets ID 1.
            /// </summary>
            int MaxID = 0;
            /// <summary>
            /// Number of rows changed since the last Update; reaching 1000 triggers a write to the
            /// database.
            /// </summary>
            int UpdatedSubjects = 0;

            public ImportAdapterClass()
            {
                DA = new OleDbDataAdapter();
                OleDbCommand SelectCommand = new OleDbCommand();
                // UNIQUEID is computed in the query as group and IC joined by an underscore, e.g.
                // SKUPINA 5 and IC 12345678 give 5_12345678. AddSubject and the lookups build the
                // same string in C#, so the two formats must stay identical.
                SelectCommand.CommandText = "SELECT ID, IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, RC, JMENO, PRIJMENI, DATUMNAROZENI, (CStr(SKUPINA) + '_' + CStr(IC)) AS UNIQUEID" + Poznamky.notes.MZP.GetDbSelectQuery("", ", ") + " FROM SledovaneSubjektyZP";
                SelectCommand.CommandType = CommandType.Text;
                // Each command gets its own connection from OledbConnectionClass.Connect with the
                // same database path and password.
                SelectCommand.Connection =
                    OledbConnectionClass.Connect(SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);

                OleDbCommand InsertCommand = new OleDbCommand();
                // OLE DB binds the ? placeholders by position, not by name, so the parameters
                // below must be added in exactly the column order of this statement, with the note
                // parameters after the eleven fixed ones.
                InsertCommand.CommandText = "INSERT INTO SledovaneSubjektyZP (ID, IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, RC, JMENO, PRIJMENI, DATUMNAROZENI" + Poznamky.notes.MZP.GetDbInsertQuery("", ", ") + ") VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" + Poznamky.notes.MZP.GetDbInsertQueryQuestionMarks(", ") + ")";
                InsertCommand.CommandType = CommandType.Text;
                InsertCommand.Connection =
                    OledbConnectionClass.Connect(SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);
                // The last argument of each Add names the source column in DT, so DA.Update takes
                // each value from the row being written; the size 0 is used for integer types.
                InsertCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                InsertCommand.Parameters.Add("IC", OleDbType.VarChar, 10, "IC");
                InsertCommand.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                InsertCommand.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                InsertCommand.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                InsertCommand.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                InsertCommand.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");
                InsertCommand.Parameters.Add("RC", OleDbType.VarChar, 10, "RC");
                InsertCommand.Parameters.Add("JMENO", OleDbType.VarChar, 500, "JMENO");
                InsertCommand.Parameters.Add("PRIJMENI", OleDbType.VarChar, 500, "PRIJMENI");
                InsertCommand.Parameters.Add("DATUMNAROZENI", OleDbType.VarChar, 500, "DATUMNAROZENI");
                // Note parameters are added in the order of Poznamky.notes.MZP, which must match
                // the order of the note column names in the generated insert text.
                foreach (Col col in Poznamky.notes.MZP)
                {
                    InsertCommand.Parameters.Add(col.GetOleDbParameter());
                }

                OleDbCommand UpdateCommand = new OleDbCommand();
                // ID appears only in the WHERE clause, so it is the one column not set, and its
                // parameter must come last.
                UpdateCommand.CommandText = "UPDATE SledovaneSubjektyZP SET IC = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ?, RC = ?, JMENO = ?, PRIJMENI = ?, DATUMNAROZENI = ?" + Poznamky.notes.MZP.GetDbUpdateQuery("", ", ") + " WHERE ID = ?";
                UpdateCommand.CommandType = CommandType.Text;
                UpdateCommand.Connection =
                    OledbConnectionClass.Connect(SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);
                UpdateCommand.Parameters.Add("IC", OleDbType.VarChar, 9, "IC");
                UpdateCommand.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                UpdateCommand.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                UpdateCommand.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                UpdateCommand.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                UpdateCommand.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");
                UpdateCommand.Parameters.Add("RC", OleDbType.VarChar, 10, "RC");
                UpdateCommand.Parameters.Add("JMENO", OleDbType.VarChar, 500, "JMENO");
                UpdateCommand.Parameters.Add("PRIJMENI", OleDbType.VarChar, 500, "PRIJMENI");
                UpdateCommand.Parameters.Add("DATUMNAROZENI", OleDbType.VarChar, 500, "DATUMNAROZENI");
                foreach (Col col in Poznamky.notes.MZP)
                {
                    UpdateCommand.Parameters.Add(col.GetOleDbParameter());
                }
                // Added after the note parameters because WHERE ID = ? is the last placeholder in
                // the statement.
                UpdateCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                OleDbCommand DeleteCommand = new OleDbCommand();
                // Rows are deleted by ID alone; a row marked with Delete in DT still supplies its
                // original ID for this parameter.
                DeleteCommand.CommandText = "DELETE FROM SledovaneSubjektyZP WHERE ID = ?";
                DeleteCommand.CommandType = CommandType.Text;
                DeleteCommand.Connection =
                    OledbConnectionClass.Connect(SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);
                DeleteCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                DA.SelectCommand = SelectCommand;
                DA.InsertCommand = InsertCommand;
                DA.UpdateCommand = UpdateCommand;
                DA.DeleteCommand = DeleteCommand;

                // Fill loads every row of the table at once; all later lookups and changes work
                // against this copy.
                DT = new DataTable();
                DA.Fill(DT);
                // Making UNIQUEID the primary key lets Rows.Find look rows up by group and IC. It
                // also makes DT reject a second current row with the same group and IC.
                DataColumn[] primarykey = new DataColumn[1];
                primarykey[0] = DT.Columns["UNIQUEID"];
                DT.PrimaryKey = primarykey;

                // MAX over no rows yields DBNull, which the int cast cannot take, so MaxID is read
                // only when the table has rows and stays 0 otherwise.
                if (DT.Rows.Count > 0)
                {
                    MaxID = (int)DT.Compute("MAX(ID)", "");
                }
            }

            /// <summary>
            /// Appends a new row to DT with the next ID. AddOrUpdate calls it only after its lookup
            /// found no row with this key, and the row is written to the database by the next
            /// Update.
            /// </summary>
            private void AddSubject(
                string IC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string SKUPINA, string RC,
                string JMENO, string PRIJMENI, string DATUMNAROZENI, List<string> notesValues)
            {
                // MaxID is raised before use, so with an existing maximum of 41 the new row gets
                // 42. The counter only grows, so an ID handed out in this session is not handed
                // out again, even if its row is deleted before Update.
                MaxID++;
                DataRow dr = DT.NewRow();

                dr["ID"] = MaxID;

                // A null or empty group becomes group 0, so a subject without a group gets a key
                // such as 0_12345678.
                if (SKUPINA == null || (SKUPINA.Length == 0))
                {
                    SKUPINA = "0";
                }

                // Empty fields are skipped, so those columns stay DBNull in the new row instead of
                // holding empty text. IC is also passed through ValidateIC before it is stored.
                if (!IC.Equals(""))
                {
                    dr["IC"] = BusinessLogic.ValidateIC(IC);
                }
                if (!NAZEV.Equals(""))
                {
                    dr["NAZEV"] = NAZEV;
                }
                if (!ADRESA.Equals(""))
                {
                    dr["ADRESA"] = ADRESA;
                }
                if (!USERSYS.Equals(""))
                {
                    dr["USERSYS"] = USERSYS;
                }
                if (!POZNAMKA.Equals(""))
                {
                    dr["POZNAMKA"] = POZNAMKA;
                }
                if (!RC.Equals(""))
                {
                    dr["RC"] = RC;
                }
                if (!JMENO.Equals(""))
                {
                    dr["JMENO"] = JMENO;
                }
                if (!PRIJMENI.Equals(""))
                {
                    dr["PRIJMENI"] = PRIJMENI;
                }
                if (!DATUMNAROZENI.Equals(""))
                {
                    dr["DATUMNAROZENI"] = DATUMNAROZENI;
                }
                // notesValues is matched to note columns by position: entry i goes into
                // Poznamky.notes.MZP[i]. The list must therefore follow that order and have no
                // more entries than there are note columns; empty entries are skipped.
                if (notesValues != null)
                {
                    for (int i = 0; i < notesValues.Count; i++)
                    {
                        string value = notesValues[i];
                        if (!value.Equals(""))
                        {
                            dr[Poznamky.notes.MZP[i].NAME] = value;
                        }
                    }
                }
                dr["SKUPINA"] = SKUPINA;

                // Sets the key the same way the select query computes it. Rows.Add raises an
                // exception if DT already holds a current row with this key, because UNIQUEID is
                // the primary key.
                dr["UNIQUEID"] = SKUPINA + "_" + IC;

                DT.Rows.Add(dr);
            }

            /// <summary>
            /// Overwrites the row found by its group and IC key; the row becomes Modified and is
            /// written by the next Update. Unlike AddSubject, every fixed column is set even when
            /// the new value is empty, so an empty import field clears the stored value. Note
            /// columns keep their old value when the new entry is empty.
            /// </summary>
            private void UpdateSubject(
                int ID, string IC, string NAZEV, string ADRESA, 
                string USERSYS, string POZNAMKA, string SKUPINA, 
                string RC, string JMENO, string PRIJMENI, string DATUMNAROZENI, List<string> notesValues)
            {
                // Rows.Find searches the UNIQUEID primary key, so the key is built from SKUPINA
                // and IC the same way AddOrUpdate built it when it selected the row.
                DataRow dr = DT.Rows.Find(SKUPINA + "_" + IC);

                dr["IC"] = BusinessLogic.ValidateIC(IC);
                dr["NAZEV"] = NAZEV;
                dr["ADRESA"] = ADRESA;
                dr["USERSYS"] = USERSYS;
                dr["POZNAMKA"] = POZNAMKA;
                dr["SKUPINA"] = SKUPINA;
                dr["RC"] = RC;
                dr["JMENO"] = JMENO;
                dr["PRIJMENI"] = PRIJMENI;
                dr["DATUMNAROZENI"] = DATUMNAROZENI;
                if (notesValues != null)
                {
                    for (int i = 0; i < notesValues.Count; i++)
                    {
                        string value = notesValues[i];
                        if (!value.Equals(""))
                        {
                            dr[Poznamky.notes.MZP[i].NAME] = value;
                        }
                    }
                }
            }


            /// <summary>
            /// Marks the row with this ID as Deleted. It stays in DT until Update sends the DELETE
            /// command. Callers pass an ID just read from a row of DT, so Select finds at least
            /// that row.
            /// </summary>
            private void DeleteSuject(int ID)
            {
                DataRow dr = DT.Select("ID = " + ID)[0];
                dr.Delete();
            }

            /// <summary>
            /// Přidá nový subject nebo aktualizuje stávající.
            /// </summary>
            /// <param name="IC">IC subjektu</param>
            /// <param name="NAZEV">Název subjektu</param>
            /// <param name="ADRESA">Adresa subjektu</param>
            /// <param name="USERSYS">USERSYS subjektu</param>
            /// <param name="POZNAMKA">Poznámka k subjektu</param>
            /// <param name="RC">Rodné číslo subjektu</param>
            /// <param name="JMENO">Jméno subjektu</param>
            /// <param name="PRIJMENI">Příjmení subjektu</param>
            /// <param name="DATUMNAROZENI">Datum narození subjektu</param>
            /// <param name="SKUPINA">Skupina subjektu</param>
            /// <param name="add">Pokud je true, pak se v případě že subjekt neexistuje, přidá. Pokud je false, subjekt se pouze aktualizuje.</param>
            /// <returns>Vrací 0 pokud nastala aktualizace, vrací 1 pokud bylo přidáno, a vrací -1 pokud data nebyla validní.</returns>
            public int AddOrUpdate(string IC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string RC,
                string JMENO, string PRIJMENI, string DATUMNAROZENI, string SKUPINA, bool add, List<string> notesValues)
            {
                // Result codes: 1 means added, 0 means updated, and -1 means the IC was rejected.
                // An unknown subject with add set to false also returns 0.
                int vys = 0;

                bool ok = false;
                // An IC is accepted only when it is non-empty and BusinessLogic.IsIC approves it.
                // It is then normalised with ValidateIC before the key is built.
                if ((IC.Length > 0) && (BusinessLogic.IsIC(IC)))
                {
                    ok = true;
                    IC = BusinessLogic.ValidateIC(IC);
                }

                if (ok)
                {
                    // A missing group is treated as group 0, the same default AddSubject applies,
                    // so lookups and new rows use the same key.
                    if (SKUPINA == null || SKUPINA.Length == 0)
                    {
                        SKUPINA = "0";
                    }
                    IC = BusinessLogic.ValidateIC(IC);

                    // Finds rows by the computed key, quoted as text; e.g. group 0 and IC 12345678
                    // give the filter UNIQUEID='0_12345678'.
                    DataRow[] rows = DT.Select("UNIQUEID='" + SKUPINA + "_" + IC + "'");

                    if (rows.Length > 0)
                    {
                        // Because UNIQUEID is the primary key, at most one current row matches, so
                        // this loop updates a single row. The row's ID is passed along, but
                        // UpdateSubject finds the row again by its key.
                        foreach (DataRow row in rows)
                        {
                            UpdatedSubjects++;
                            UpdateSubject(Convert.ToInt32(row["ID"]), IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, RC, JMENO, PRIJMENI, DATUMNAROZENI, notesValues);
                        }
                        vys = 0;
                    }
                    else
                    {
                        // When adding is not allowed, an unknown subject is ignored, and the
                        // method returns before the 1000-change check.
                        if (!add) return 0;

                        UpdatedSubjects++;
                        AddSubject(IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, RC, JMENO, PRIJMENI, DATUMNAROZENI, notesValues);
                        vys = 1;
                    }
                }
                else
                {
                    // A rejected IC changes nothing but still reaches the flush check below.
                    vys = -1;
                }

                // Every 1000 changed rows, Update writes the pending changes and resets the
                // counter, which keeps each batch bounded. Changes below the threshold stay only
                // in DT, so the caller must call Update after the last record.
                if (UpdatedSubjects >= 1000)
                {
                    Update();
                }

                return vys;
            }

            /// <summary>
            /// Removes the subject with this IC and group, using the same IC check, default group
            /// and key as AddOrUpdate. An invalid IC or an unknown key changes nothing except
            /// reaching the flush check, and each deletion counts toward the 1000-change limit.
            /// </summary>
            public void Delete(string IC, string SKUPINA)
            {
                if ((IC.Length > 0) && (BusinessLogic.IsIC(IC)))
                {
                    if (SKUPINA == null || SKUPINA.Length == 0)
                    {
                        SKUPINA = "0";
                    }
                    IC = BusinessLogic.ValidateIC(IC);

                    DataRow[] rows = DT.Select("UNIQUEID='" + SKUPINA + "_" + IC + "'");

                    if (rows.Length > 0)
                    {
                        foreach (DataRow row in rows)
                        {
                            UpdatedSubjects++;
                            DeleteSuject(Convert.ToInt32(row["ID"]));
                        }
                    }
                }

                if (UpdatedSubjects >= 1000)
                {
                    Update();
                }
            }

            /// <summary>
            /// Sends every pending insert, update and delete in DT through the adapter's commands.
            /// By default DataAdapter accepts the rows it has written, so a later call does not
            /// send them again. The counter is reset before the write, so it is already 0 if
            /// DA.Update throws.
            /// </summary>
            public void Update()
            {
                UpdatedSubjects = 0;
                DA.Update(DT);
            }
        }


        /// <summary>
        /// Reads a delimited text file in two passes. ReloadFile loads a short preview with
        /// generated column names so that file columns can be mapped. GetDataTable reads the full
        /// file into fixed subject columns using the chosen indexes. ReloadFile must run first,
        /// because it records the path that GetDataTable opens.
        /// </summary>
        public class CsvClass
        {
            /// <summary>
            /// Zero-based positions of each subject field in a split line; -1 means the field is
            /// not mapped and stays DBNull in the result.
            /// </summary>
            public int Column_1_IC = -1;
            public int Column_2_NAZEV = -1;
            public int Column_3_ADRESA = -1;
            public int Column_4_USERSYS = -1;
            public int Column_5_POZNAMKA = -1;
            public int Column_6_RC = -1;
            public int Column_7_JMENO = -1;
            public int Column_8_PRIJMENI = -1;
            public int Column_9_DATUMNAROZENI = -1;

            /// <summary>
            /// Entry i holds the file column for note column Poznamky.notes.MZP[i]. A value of 0 or
            /// below leaves that note empty, so a note cannot be read from the first file column.
            /// </summary>
            public List<int> notesMapping = new List<int>();

            DataColumn[] ColumnsValue = null;
            CsvSettingsClass CsvSettingsValue = null;
            /// <summary>
            /// Path of the file last loaded by ReloadFile; GetDataTable opens this path rather than
            /// reading CsvSettings.Path.
            /// </summary>
            string CopiedFile = "";
            DataTable TableValue = new DataTable();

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

            /// <summary>
            /// Rebuilds Table as a text-only preview of the file and stops reading once the row
            /// limit is passed. With MaximumRows 0 the limit is 99 lines; otherwise it is
            /// MaximumRows lines, a header line included.
            /// </summary>
            public void ReloadFile(int MaximumRows = 0)
            {
                Table.Rows.Clear();
                Table.Columns.Clear();
                char[] spliter = new char[1];
                bool useSpliter = CsvSettings.UseSplitter;
                if (CsvSettings.UseSplitter) spliter[0] = CsvSettings.Splitter;
                string textQuantifier = "";
                if (CsvSettings.UseTextQuantifier)
                {
                    textQuantifier = CsvSettings.TextQuantifier;
                }
                int row = 0;

                // Records the current settings path, compared without regard to case, so that
                // GetDataTable later reads the same file.
                if (!CopiedFile.Equals(CsvSettings.Path, StringComparison.InvariantCultureIgnoreCase))
                {
                    FileInfo fi = new FileInfo(CsvSettings.Path);
                    CopiedFile = CsvSettings.Path;
                }

                using (FileStream fs = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                    {                        
                        while (!sr.EndOfStream)
                        {
                            row++;
                            if (MaximumRows != 0 && row > MaximumRows || MaximumRows == 0 && row > 99)
                            {
                                break;
                            }

                            string line = sr.ReadLine();
                            string[] values = null;

                            // Without a splitter, each whole line becomes a single value.
                            // Splitting is a plain character split, so a separator inside quoted
                            // text still splits the field.
                            if (useSpliter)
                            {
                                values = line.Split(spliter);
                            }
                            else
                            {
                                values = new string[1];
                                values[0] = line;
                            }

                            // A value equal to NULL in any letter case becomes an empty string.
                            for (int i = 0; i < values.Length; i++)
                            {
                                if (values[i].Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    values[i] = "";
                                }
                            }

                            // Strips one leading and one trailing quantifier. Substring removes
                            // exactly one character on each side, so "ABC" in quotes becomes ABC,
                            // and a quantifier longer than one character is only partly removed.
                            if (!textQuantifier.Equals("", StringComparison.InvariantCultureIgnoreCase))
                            {
                                for (int i = 0; i < values.Length; i++)
                                {
                                    if (values[i].StartsWith(textQuantifier))
                                    {
                                        values[i] = values[i].Substring(1, values[i].Length - 1);
                                    }
                                    if (values[i].EndsWith(textQuantifier))
                                    {
                                        values[i] = values[i].Substring(0, values[i].Length - 1);
                                    }
                                }
                            }

                            // noName restarts at 0 for every line, so generated names number only
                            // the columns added by that line.
                            string name;
                            int noName = 0;

                            // A header line names the columns, and each blank header cell gets
                            // Sloupec followed by a running number. The header line itself is not
                            // stored as a data row.
                            if (row == 1 && CsvSettings.IsFirstRowColumnName)
                            {
                                foreach (string key in values)
                                {
                                    if (!key.Equals("", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        Table.Columns.Add(key, Type.GetType("System.String"));

                                    }
                                    else
                                    {
                                        noName++;
                                        Table.Columns.Add("Sloupec " + noName.ToString(), Type.GetType("System.String"));
                                    }
                                }
                            }
                            else if (row == 1 && !CsvSettings.IsFirstRowColumnName)
                            {
                                // Without a header, each column name shows its number and the
                                // value from the first line, which is then stored as data. Table
                                // was cleared above, so u is 0 here and one column is created for
                                // each value.
                                int u = 0;
                                if (Table.Columns.Count > 0)
                                {
                                    u = Table.Columns.Count - 1;
                                }
                                for (int key = u; key < values.Length; key++)
                                {
                                    noName++;
                                    name = "Sloupec " + noName.ToString() + " (data: \"" + values[key] + "\")";
                                    Table.Columns.Add(name, Type.GetType("System.String"));
                                }

                                DataRow dr = Table.NewRow();
                                for (int key = 0; key < values.Length; key++)
                                {                                    
                                    dr[key] = values[key];
                                }
                                Table.Rows.Add(dr);
                            }
                            else
                            {
                                // A later line with more values than columns adds columns for the
                                // extra values. The loop starts at the index of the last existing
                                // column: with 3 columns and 5 values it runs for indexes 2 to 4,
                                // adds three columns and leaves 6. A shorter line leaves its
                                // remaining cells DBNull.
                                if (values.Length > Table.Columns.Count)
                                {
                                    int u = 0;
                                    if (Table.Columns.Count > 0)
                                    {
                                        u = Table.Columns.Count - 1;
                                    }
                                    for (int key = u; key < values.Length; key++)
                                    {
                                        noName++;
                                        name = "Sloupec " + noName.ToString() + " (data: \"" + values[key] + "\")";
                                        Table.Columns.Add(name, Type.GetType("System.String"));
                                    }
                                }

                                DataRow dr = Table.NewRow();
                                for (int key = 0; key < values.Length; key++)
                                {                                    
                                    dr[key] = values[key];
                                }
                                Table.Rows.Add(dr);
                            }
                        }
                    }
                }

                // Columns is refreshed as an array copy of the preview's current column list.
                Columns = new DataColumn[Table.Columns.Count];
                for (int i = 0; i < Columns.Length; i++)
                {
                    Columns[i] = Table.Columns[i];
                }
            }

            /// <summary>
            /// Reads the whole file, with no row limit, from the path saved by ReloadFile. Each
            /// line maps into the fixed subject columns plus one column per note. Splitting, NULL
            /// handling and quantifier stripping repeat the preview's steps, so indexes chosen on
            /// the preview point at the same values here.
            /// </summary>
            public DataTable GetDataTable()
            {
                char[] spliter = new char[1];
                bool useSpliter = CsvSettings.UseSplitter;
                if (CsvSettings.UseSplitter) spliter[0] = CsvSettings.Splitter;
                string textQuantifier = "";
                if (CsvSettings.UseTextQuantifier)
                {
                    textQuantifier = CsvSettings.TextQuantifier;
                }
                int row = 0;
                
                using (DataTable dt = new DataTable())
                {
                    dt.Columns.Add("IC", Type.GetType("System.String"));
                    dt.Columns.Add("NAZEV", Type.GetType("System.String"));
                    dt.Columns.Add("ADRESA", Type.GetType("System.String"));
                    dt.Columns.Add("USERSYS", Type.GetType("System.String"));
                    dt.Columns.Add("POZNAMKA", Type.GetType("System.String"));
                    dt.Columns.Add("RC", Type.GetType("System.String"));
                    dt.Columns.Add("JMENO", Type.GetType("System.String"));
                    dt.Columns.Add("PRIJMENI", Type.GetType("System.String"));
                    dt.Columns.Add("DATUMNAROZENI", Type.GetType("System.String"));
                    // Note columns take their names and types from Poznamky.notes.MZP, in the same
                    // order notesMapping uses.
                    foreach (Col col in Poznamky.notes.MZP)
                    {
                        dt.Columns.Add(col.NAME, col.GetColumnType());
                    }

                    using (FileStream fs = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                        {                            
                            while (!sr.EndOfStream)
                            {
                                row++;
                                string line = sr.ReadLine();

                                // With a header, the first line is skipped; without one, it is
                                // imported as data like every other line.
                                if ((row == 1) && CsvSettings.IsFirstRowColumnName)
                                {
                                    continue;
                                }
                                else
                                {
                                    string[] values = null;

                                    if (useSpliter)
                                    {
                                        values = line.Split(spliter);
                                    }
                                    else
                                    {
                                        values = new string[1];
                                        values[0] = line;
                                    }

                                    for (int i = 0; i < values.Length; i++)
                                    {
                                        if (values[i].Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            values[i] = "";
                                        }
                                    }

                                    if (!textQuantifier.Equals("", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        for (int i = 0; i < values.Length; i++)
                                        {
                                            if (values[i].StartsWith(textQuantifier))
                                            {
                                                values[i] = values[i].Substring(1, values[i].Length - 1);
                                            }
                                            if (values[i].EndsWith(textQuantifier))
                                            {
                                                values[i] = values[i].Substring(0, values[i].Length - 1);
                                            }
                                        }
                                    }

                                    DataRow dr = dt.NewRow();
                                    // A mapped index is used only when the line has enough values:
                                    // Column_1_IC 3 needs at least 4 values, otherwise IC stays
                                    // DBNull. The same check guards every field below.
                                    if (!(Column_1_IC == -1))
                                    {
                                        if ((values.Length >= Column_1_IC + 1))
                                        {
                                            dr["IC"] = values[Column_1_IC];
                                        }
                                    }
                                    if (!(Column_2_NAZEV == -1))
                                    {
                                        if ((values.Length >= Column_2_NAZEV + 1))
                                        {
                                            dr["NAZEV"] = values[Column_2_NAZEV];
                                        }
                                    }
                                    if (!(Column_3_ADRESA == -1))
                                    {
                                        if ((values.Length >= Column_3_ADRESA + 1))
                                        {
                                            dr["ADRESA"] = values[Column_3_ADRESA];
                                        }
                                    }
                                    if (!(Column_4_USERSYS == -1))
                                    {
                                        if ((values.Length >= Column_4_USERSYS + 1))
                                        {
                                            dr["USERSYS"] = values[Column_4_USERSYS];
                                        }
                                    }
                                    if (!(Column_5_POZNAMKA == -1))
                                    {
                                        if ((values.Length >= Column_5_POZNAMKA + 1))
                                        {
                                            dr["POZNAMKA"] = values[Column_5_POZNAMKA];
                                        }
                                    }
                                    if (!(Column_6_RC == -1))
                                    {
                                        if ((values.Length >= Column_6_RC + 1))
                                        {
                                            dr["RC"] = values[Column_6_RC];
                                        }
                                    }
                                    if (!(Column_7_JMENO == -1))
                                    {
                                        if ((values.Length >= Column_7_JMENO + 1))
                                        {
                                            dr["JMENO"] = values[Column_7_JMENO];
                                        }
                                    }
                                    if (!(Column_8_PRIJMENI == -1))
                                    {
                                        if ((values.Length >= Column_8_PRIJMENI + 1))
                                        {
                                            dr["PRIJMENI"] = values[Column_8_PRIJMENI];
                                        }
                                    }
                                    if (!(Column_9_DATUMNAROZENI == -1))
                                    {
                                        if ((values.Length >= Column_9_DATUMNAROZENI + 1))
                                        {
                                            dr["DATUMNAROZENI"] = values[Column_9_DATUMNAROZENI];
                                        }
                                    }

                                    // Note values follow notesMapping by position; an unmapped or
                                    // out-of-range index stores an empty string rather than
                                    // DBNull.
                                    for (int i = 0; i < notesMapping.Count; i++)
                                        dr[Poznamky.notes.MZP[i].NAME] = (notesMapping[i] > 0 && values.Length > notesMapping[i] ? values[notesMapping[i]] : "");

                                    dt.Rows.Add(dr);
                                }
                            }
                        }
                    }

                    return dt;
                }
            }

            /// <summary>
            /// Options for reading the CSV file. The defaults are no path, splitting turned off
            /// with ';' ready as the separator, no text quantifier and no header row.
            /// </summary>
            public class CsvSettingsClass
            {
                string PathValue = "";
                bool UseSplitterValue = false;
                char SplitterValue = Convert.ToChar(";");
                bool UseTextQuantifierValue = false;
                string TextQuantifierValue = "";
                bool IsFirstRowColumnNameValue = false;

                public CsvSettingsClass()
                {

                }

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
        }


        /// <summary>
        /// Loads an Excel workbook with ExcelDataReader, using the binary reader for XLS and the
        /// Open XML reader for XLSX. ReloadFile keeps the whole workbook in XlsData, takes one
        /// sheet as Table and moves its first row into ColumnsNames. GetDataTable then copies that
        /// sheet into the fixed subject columns by position.
        /// </summary>
        public class XlsClass
        {
            /// <summary>
            /// The whole workbook from the last ReloadFile, one DataTable per sheet.
            /// </summary>
            public DataSet XlsData { get; set; }

            public int Column_1_IC = -1;
            public int Column_2_NAZEV = -1;
            public int Column_3_ADRESA = -1;
            public int Column_4_USERSYS = -1;
            public int Column_5_POZNAMKA = -1;
            public int Column_6_RC = -1;
            public int Column_7_JMENO = -1;
            public int Column_8_PRIJMENI = -1;
            public int Column_9_DATUMNAROZENI = -1;

            DataColumn[] ColumnsValue = null;
            XlsSettingsClass XlsSettingsValue = null;
            string CopiedFile = "";
            DataTable TableValue = new DataTable();

            /// <summary>
            /// Texts of the selected sheet's first row, read before that row is removed from Table.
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
            /// Opens the file only to read ResultsCount, the number of sheets. Any failure is
            /// logged and gives 0; this includes a file type other than XLS or XLSX, which leaves
            /// the reader null.
            /// </summary>
            public int GetSheetsCount(FileTypeEnumZP ft)
            {
                int sheetsCount = 0;

                try
                {
                    using (FileStream fs = new FileStream(XlsSettings.Path, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader excelReader = null;

                        if (ft == FileTypeEnumZP.XLS) excelReader = ExcelReaderFactory.CreateBinaryReader(fs);
                        else if (ft == FileTypeEnumZP.XLSX) excelReader = ExcelReaderFactory.CreateOpenXmlReader(fs);

                        sheetsCount = excelReader.ResultsCount;

                        excelReader.Close();
                    }
                }
                catch (Exception eErr)
                {
                    Program.Logger.Error("ApplicationError", eErr);
                }

                return sheetsCount;
            }

            /// <summary>
            /// Reads the complete workbook into XlsData, so every sheet is loaded even though only
            /// sheet number Page (zero-based) becomes Table.
            /// </summary>
            public void ReloadFile(int Page, FileTypeEnumZP ft, int MaximumRows = 1000)
            {
                // Clears the previous Table; after a successful load, Table refers to the chosen
                // sheet inside XlsData instead.
                Table.Rows.Clear();
                Table.Columns.Clear();
                int row = 0;

                if (!CopiedFile.Equals(XlsSettings.Path, StringComparison.InvariantCultureIgnoreCase))
                {
                    FileInfo fi = new FileInfo(XlsSettings.Path);                    
                    CopiedFile = XlsSettings.Path;
                }

                try
                {
                    using (FileStream fs = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader excelReader = null;
                        
                        if (ft == FileTypeEnumZP.XLS) excelReader = ExcelReaderFactory.CreateBinaryReader(fs);
                        else if (ft == FileTypeEnumZP.XLSX) excelReader = ExcelReaderFactory.CreateOpenXmlReader(fs);
                        
                        XlsData = excelReader.AsDataSet();
                        excelReader.Close();
                    }

                    // If Page is not a valid sheet index, the exception is caught and logged, and
                    // Table stays the cleared, empty table.
                    Table = XlsData.Tables[Page];
                    // The first row is read as column names before RemoveAt deletes it, so the
                    // rows left in Table are all data.
                    GetColumnsNames();
                    Table.Rows.RemoveAt(0);
                }
                catch (Exception eErr)
                {
                    Program.Logger.Error("ApplicationError", eErr);
                }

            }

            /// <summary>
            /// Fills ColumnsNames from the cells of the first row, each converted to text. On an
            /// empty sheet Rows[0] throws, the error is logged and the list stays empty.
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
                catch (Exception eErr)
                {
                    Program.Logger.Error("ApplicationError", eErr);
                }
            }

            /// <summary>
            /// Builds the subject table by copying sheet columns by position: column 0 goes to IC,
            /// 1 to NAZEV, and so on up to DATUMNAROZENI. Extra sheet columns are dropped, and
            /// fields without a sheet column stay DBNull. No note columns are created here.
            /// </summary>
            public DataTable GetDataTable()
            {                
                int row = 0;               
                
                DataTable dt = new DataTable();
                dt.Columns.Add("IC", Type.GetType("System.String"));
                dt.Columns.Add("NAZEV", Type.GetType("System.String"));
                dt.Columns.Add("ADRESA", Type.GetType("System.String"));
                dt.Columns.Add("USERSYS", Type.GetType("System.String"));
                dt.Columns.Add("POZNAMKA", Type.GetType("System.String"));
                dt.Columns.Add("RC", Type.GetType("System.String"));
                dt.Columns.Add("JMENO", Type.GetType("System.String"));
                dt.Columns.Add("PRIJMENI", Type.GetType("System.String"));
                dt.Columns.Add("DATUMNAROZENI", Type.GetType("System.String"));

                foreach (DataRow row2 in Table.Rows)
                {
                    DataRow dr = dt.NewRow();
                    // The loop stops at the smaller column count, so a 4-column sheet fills IC
                    // through USERSYS only.
                    for (int i = 0; i < dt.Columns.Count && i < Table.Columns.Count; i++)
                    {
                        dr[i] = row2[i];
                    }
                    dt.Rows.Add(dr);
                }

                return dt;
            }
            
            /// <summary>
            /// Options for the Excel source; SheetPage starts at -1 and the header flag at false.
            /// </summary>
            public class XlsSettingsClass
            {
                string PathValue = "";
                int SheetPageValue = -1;
                bool IsFirstRowColumnNameValue = false;

                public XlsSettingsClass()
                {

                }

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
        }
    }
}
