/*
 * Loads a subject list from a delimited text file or an Excel workbook, lets the user map its
 * columns to subject fields, and writes the resulting subjects into the SledovaneSubjekty table
 * through an OleDb data adapter. CsvClass and XlsClass first read the file with ReloadFile, which
 * fills Table and Columns for a preview. GetDataTable then returns rows with fixed subject columns
 * built from the same file. ImportAdapterClass loads all existing subjects into DT when it is
 * constructed. AddOrUpdate matches each incoming record, by a group-plus-IC key or by per-group
 * compare flags, inserts or edits rows in DT, and writes changes to the database after every 1000
 * counted changes and whenever Update is called. Inserted and updated rows get
 * AKTUALIZOVANO_ZE_SOUBORU set to 1, so MarkImportedFromFile can reset the flag before a run, and
 * ClearNotImportedAlsoResults and then ClearNotImported can remove what the file no longer
 * contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using Common;
using ExcelDataReader;

namespace Monitoring
{
    /// <summary>
    /// Holds the chosen file type, the target group and the three helpers; the constructor creates
    /// all three at once.
    /// </summary>
    public class ImportOfSubjectsIR
    {
        private FileTypeEnum FileTypeValue = FileTypeEnum.None;

        /// <summary>
        /// Target group ID; 0 is also the group the adapter substitutes when a record arrives
        /// without one.
        /// </summary>
        private int IDSkupinySubjektuValue = 0;

        private string NazevSkupinySubjektuValue = "";

        public bool removeNotImportedSubjects = false;

        public bool removeNotImportedSubjectsAlsoResults = false;

        public ImportOfSubjectsIR()
        {
            // Creating the adapter does database work right away: it reads the whole
            // SledovaneSubjekty table and the SKUPINY table, so constructing this object is not
            // cheap.
            ImportAdapter = new ImportAdapterClass();
            Csv = new CsvClass();
            Xls = new XlsClass();
        }

        public FileTypeEnum FileType
        {
            get
            {
                return FileTypeValue;
            }
            set
            {
                FileTypeValue = value;
            }
        }

        public ImportAdapterClass ImportAdapter { get; set; }

        public int IDSkupinySubjektu
        {
            get
            {
                return IDSkupinySubjektuValue;
            }
            set
            {
                IDSkupinySubjektuValue = value;
            }
        }

        public string NazevSkupinySubjektu
        {
            get
            {
                return NazevSkupinySubjektuValue;
            }
            set
            {
                NazevSkupinySubjektuValue = value;
            }
        }

        public CsvClass Csv { get; set; }

        public XlsClass Xls { get; set; }

        /// <summary>
        /// Keeps an in-memory copy of all subjects in DT, edits it record by record and pushes the
        /// changes through DA. MaxID, UpdatedSubjects, compareTables and error are state shared by
        /// AddOrUpdate, Delete, the private helpers and Update.
        /// </summary>
        public class ImportAdapterClass
        {
            /// <summary>
            /// Every row of SledovaneSubjekty, filled once in the constructor; all lookups,
            /// inserts, edits and deletes work on this copy until Update writes them back.
            /// </summary>
            public System.Data.DataTable DT = null;

            private OleDbDataAdapter DA = null;

            /// <summary>
            /// Highest ID known. AddSubject increments it before use, so new IDs are assigned
            /// locally and not by the database. For example, with MAX(ID) = 41 the next two inserts
            /// get 42 and 43.
            /// </summary>
            private int MaxID = 0;
            
            /// <summary>
            /// Set when reading SKUPINY fails; compareTables then stays null.
            /// </summary>
            public bool errorLoadingGroups = false;

            /// <summary>
            /// Rows of SKUPINY. In FullDataExtended, the COMPARE_ columns of the row whose ID
            /// equals the group decide which fields identify a subject.
            /// </summary>
            public System.Data.DataTable compareTables = null;

            /// <summary>
            /// Last message stored when a group or its compare flags are missing; each new message
            /// overwrites the previous one, and nothing here resets it.
            /// </summary>
            public string error = "";

            /// <summary>
            /// Counts rows added, updated or deleted since the last Update; it drives the periodic
            /// flush and goes back to 0 in Update.
            /// </summary>
            private int UpdatedSubjects = 0;

            public ImportAdapterClass()
            {
                DA = new OleDbDataAdapter();

                // GET
                OleDbCommand SelectCmd = new OleDbCommand();
                // In FullDataExtended no UNIQUEID is selected, so DT gets no primary key and
                // matching goes through the group compare flags. In the other modes UNIQUEID is
                // group and IC joined by an underscore; for example, SKUPINA 3 and IC 12345678
                // give "3_12345678".
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                    SelectCmd.CommandText = "SELECT ID, IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, RC, JMENO, PRIJMENI, DATUMNAROZENI" + Poznamky.notes.MIR.GetDbSelectQuery("", ", ") + " FROM SledovaneSubjekty";
                else
                    SelectCmd.CommandText = "SELECT ID, IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, RC, JMENO, PRIJMENI, DATUMNAROZENI, (CStr(SKUPINA) + '_' + CStr(IC)) AS UNIQUEID" + Poznamky.notes.MIR.GetDbSelectQuery("", ", ") + " FROM SledovaneSubjekty";
                SelectCmd.CommandType = System.Data.CommandType.Text;
                // Each of the four commands gets its own connection from
                // OledbConnectionClass.Connect to the same database file.
                SelectCmd.Connection = OledbConnectionClass.Connect(Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);

                // INSERT
                OleDbCommand InsertCmd = new OleDbCommand();
                // Every inserted row gets the literal '1' in AKTUALIZOVANO_ZE_SOUBORU, which marks
                // the subject as present in the imported file. The note columns and their
                // placeholders are both appended from Poznamky.notes.MIR, so the two lists stay in
                // the same order.
                InsertCmd.CommandText = "INSERT INTO SledovaneSubjekty (ID, AKTUALIZOVANO_ZE_SOUBORU, IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, RC, JMENO, PRIJMENI, DATUMNAROZENI" + Poznamky.notes.MIR.GetDbInsertQuery("", ", ") + ") VALUES(?, '1', ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" + Poznamky.notes.MIR.GetDbInsertQueryQuestionMarks(", ") + ")";
                InsertCmd.CommandType = System.Data.CommandType.Text;
                InsertCmd.Connection = OledbConnectionClass.Connect(Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                // OleDb binds ? placeholders by position, not by name, so the parameters must
                // follow the column order of the INSERT text exactly: ID first, then the ten
                // fields, then the notes. Each parameter's source column names the DT column that
                // feeds it.
                InsertCmd.Parameters.Add("ID", System.Data.OleDb.OleDbType.Integer, 0, "ID");
                InsertCmd.Parameters.Add("IC", System.Data.OleDb.OleDbType.VarChar, 10, "IC");
                InsertCmd.Parameters.Add("NAZEV", System.Data.OleDb.OleDbType.VarChar, 500, "NAZEV");
                InsertCmd.Parameters.Add("ADRESA", System.Data.OleDb.OleDbType.VarChar, 500, "ADRESA");
                InsertCmd.Parameters.Add("USERSYS", System.Data.OleDb.OleDbType.VarChar, 500, "USERSYS");
                InsertCmd.Parameters.Add("POZNAMKA", System.Data.OleDb.OleDbType.VarChar, 500, "POZNAMKA");
                InsertCmd.Parameters.Add("SKUPINA", System.Data.OleDb.OleDbType.Integer, 0, "SKUPINA");
                InsertCmd.Parameters.Add("RC", System.Data.OleDb.OleDbType.VarChar, 10, "RC");
                InsertCmd.Parameters.Add("JMENO", System.Data.OleDb.OleDbType.VarChar, 500, "JMENO");
                InsertCmd.Parameters.Add("PRIJMENI", System.Data.OleDb.OleDbType.VarChar, 500, "PRIJMENI");
                InsertCmd.Parameters.Add("DATUMNAROZENI", System.Data.OleDb.OleDbType.VarChar, 500, "DATUMNAROZENI");
                foreach (Col notes in Poznamky.notes.MIR)
                    InsertCmd.Parameters.Add(notes.GetOleDbParameter());
                
                // UPDATE
                OleDbCommand UpdateCmd = new OleDbCommand();
                // An update also sets AKTUALIZOVANO_ZE_SOUBORU to '1', so a subject that was only
                // updated counts as present in the file, just like an inserted one.
                UpdateCmd.CommandText = "UPDATE SledovaneSubjekty SET AKTUALIZOVANO_ZE_SOUBORU = '1', IC = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ?, RC = ?, JMENO = ?, PRIJMENI = ?, DATUMNAROZENI = ?" + Poznamky.notes.MIR.GetDbUpdateQuery("", ", ") + " WHERE ID = ?";
                UpdateCmd.CommandType = System.Data.CommandType.Text;
                UpdateCmd.Connection = OledbConnectionClass.Connect(Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                // Binding is positional here as well: the ten fields, then the notes in MIR order,
                // and ID last to match the trailing WHERE ID = ?.
                UpdateCmd.Parameters.Add("IC", System.Data.OleDb.OleDbType.VarChar, 10, "IC");
                UpdateCmd.Parameters.Add("NAZEV", System.Data.OleDb.OleDbType.VarChar, 500, "NAZEV");
                UpdateCmd.Parameters.Add("ADRESA", System.Data.OleDb.OleDbType.VarChar, 500, "ADRESA");
                UpdateCmd.Parameters.Add("USERSYS", System.Data.OleDb.OleDbType.VarChar, 500, "USERSYS");
                UpdateCmd.Parameters.Add("POZNAMKA", System.Data.OleDb.OleDbType.VarChar, 500, "POZNAMKA");
                UpdateCmd.Parameters.Add("SKUPINA", System.Data.OleDb.OleDbType.Integer, 0, "SKUPINA");
                UpdateCmd.Parameters.Add("RC", System.Data.OleDb.OleDbType.VarChar, 10, "RC");
                UpdateCmd.Parameters.Add("JMENO", System.Data.OleDb.OleDbType.VarChar, 500, "JMENO");
                UpdateCmd.Parameters.Add("PRIJMENI", System.Data.OleDb.OleDbType.VarChar, 500, "PRIJMENI");
                UpdateCmd.Parameters.Add("DATUMNAROZENI", System.Data.OleDb.OleDbType.VarChar, 500, "DATUMNAROZENI");
                foreach (Col notes in Poznamky.notes.MIR)
                    UpdateCmd.Parameters.Add(notes.GetOleDbParameter());
                UpdateCmd.Parameters.Add("ID", System.Data.OleDb.OleDbType.Integer, 0, "ID");

                // DELETE
                OleDbCommand DeleteCmd = new OleDbCommand();
                DeleteCmd.CommandText = "DELETE FROM SledovaneSubjekty WHERE ID = ?";
                DeleteCmd.CommandType = System.Data.CommandType.Text;
                DeleteCmd.Connection = OledbConnectionClass.Connect(Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                // The delete needs only the ID of the row that was marked Deleted in DT.
                DeleteCmd.Parameters.Add("ID", System.Data.OleDb.OleDbType.Integer, 0, "ID");

                // When Update runs, the adapter picks a command for each row from its RowState:
                // InsertCmd for Added, UpdateCmd for Modified and DeleteCmd for Deleted rows.
                DA.SelectCommand = SelectCmd;
                DA.InsertCommand = InsertCmd;
                DA.UpdateCommand = UpdateCmd;
                DA.DeleteCommand = DeleteCmd;

                // Naplnění tabulky daty
                DT = new System.Data.DataTable();
                // Loads every subject of every group into memory; all later lookups use
                // DataTable.Select on this copy instead of SQL.
                DA.Fill(DT);

                // Nastavení PrimaryKey, pokud to není hlavní verze aplikace
                if (AppSettings.AppType != AppSettings.AppTypeEnum.FullDataExtended)
                {
                    // The primary key on UNIQUEID lets UpdateSubject find a row with Rows.Find. It
                    // also means that adding a second row with the same group and IC makes
                    // DataTable throw a ConstraintException.
                    System.Data.DataColumn[] keyColumn = new System.Data.DataColumn[1];
                    keyColumn[0] = DT.Columns["UNIQUEID"];
                    DT.PrimaryKey = keyColumn;
                }

                // Nastavení maximálního ID
                if (DT.Rows.Count > 0)
                {
                    // Compute returns the maximum as an object. When the table is empty this step
                    // is skipped and MaxID stays 0, so the first inserted subject gets ID 1.
                    MaxID = (int)DT.Compute("MAX(ID)", "");
                }

                // Nastavení tabulky pro porovnávávání
                string sql = "SELECT * FROM SKUPINY";
                // The groups are read through a separate client call; the COMPARE_ flags in this
                // table drive matching in AddOrUpdate and UpdateSubject in FullDataExtended.
                DatabaseResult r = MdbClient.Execute(sql, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                if (r.State == DatabaseResult.StateEnum.OK)
                {
                    this.compareTables = (DataTable)r.Result;
                }
                else
                {
                    this.errorLoadingGroups = true;
                }
            }

            /// <summary>
            /// Appends one new row to DT with the next local ID, using the strings AddOrUpdate has
            /// already checked. Rows.Add gives the row the state Added, so the next Update sends it
            /// through InsertCmd.
            /// </summary>
            private void AddSubject(string IC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string SKUPINA, string RC, string JMENO, string PRIJMENI, string DATUMNAROZENI, List<string> notesValues)
            {
                // The ID is incremented before use, so the new ID is one above the highest
                // existing one.
                this.MaxID++;

                // Create new row
                System.Data.DataRow dr = DT.NewRow();

                // fill attributes
                dr["ID"] = this.MaxID;

                // A missing group becomes "0", which also feeds UNIQUEID; for example, an empty
                // group and IC 12345678 give "0_12345678".
                if (SKUPINA == null || SKUPINA.Length == 0)
                {
                    SKUPINA = "0";
                }
                
                // Each field is copied only when it is non-empty, so an empty value leaves that
                // column DBNull in the new row. The IC goes through BusinessLogic.ValidateIC once
                // more.
                if (!IC.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    dr["IC"] = BusinessLogic.ValidateIC(IC);
                }

                if (!NAZEV.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    dr["NAZEV"] = NAZEV;
                }

                if (!ADRESA.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    dr["ADRESA"] = ADRESA;
                }

                if (!USERSYS.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    dr["USERSYS"] = USERSYS;
                }

                if (!POZNAMKA.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    dr["POZNAMKA"] = POZNAMKA;
                }

                if (!RC.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    dr["RC"] = RC;
                }

                if (!JMENO.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    dr["JMENO"] = JMENO;
                }

                if (!PRIJMENI.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    dr["PRIJMENI"] = PRIJMENI;
                }
                
                if (!DATUMNAROZENI.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    dr["DATUMNAROZENI"] = DATUMNAROZENI;
                }

                // Note values are matched to Poznamky.notes.MIR by position: the i-th value goes
                // into the i-th note column, and an empty value leaves that column unset.
                if (notesValues != null)
                {
                    for (int i = 0; i < notesValues.Count; i++)
                    {
                        string notesValue = notesValues[i];
                        if (!notesValue.Equals("", StringComparison.InvariantCultureIgnoreCase))
                        {
                            dr[Poznamky.notes.MIR[i].NAME] = notesValue;
                        }
                    }
                }

                // In the modes other than FullDataExtended, UNIQUEID must be filled because it is
                // the primary key. It is built from the IC as passed in, which AddOrUpdate has
                // already normalised.
                dr["SKUPINA"] = SKUPINA;
                if (AppSettings.AppType != AppSettings.AppTypeEnum.FullDataExtended)
                    dr["UNIQUEID"] = SKUPINA + "_" + IC;

                // Add new row
                DT.Rows.Add(dr);
            }
            
            /// <summary>
            /// Finds the row again from the key values, together with the ID argument in
            /// FullDataExtended, and overwrites all fields. Unlike AddSubject, empty strings are stored as "", not
            /// DBNull. Empty note values leave the old note unchanged.
            /// </summary>
            private void UpdateSubject(int ID, string IC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string SKUPINA, string RC, string JMENO, string PRIJMENI, string DATUMNAROZENI, List<string> notesValues)
            {
                System.Data.DataRow dr = null;
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                    // Nejprve potřebuji najít řádek, který se má upravit

                    // Vytvoření selectu pro zjištění porovnání k vyhledání řádku
                    Common.StringBuilder temp = new Common.StringBuilder(" AND ");

                    // Vyhledání porovnávacích klíčů skupiny

                    System.Data.DataRow[] comparedesRows = this.compareTables.Select("ID = " + SKUPINA);
                    // If the group ID is not found in SKUPINY, error is set and the method returns
                    // without touching any row.
                    if (comparedesRows == null || comparedesRows.Length == 0)
                    {
                        this.error = "Nebyla nalezena skupina k importování";
                        return;
                    }
                    // A flag counts only when its text is exactly "1". For example, COMPARE_IC = 1
                    // and COMPARE_NAZEV = 0 add only the IC term.
                    if (comparedesRows[0]["COMPARE_NAZEV"].ToString().Equals("1"))
                        temp.AddString(string.Format("NAZEV='{0}'", EscapeFilterValue(NAZEV)));
                    if (comparedesRows[0]["COMPARE_JMENO"].ToString().Equals("1"))
                        temp.AddString(string.Format("JMENO='{0}'", EscapeFilterValue(JMENO)));
                    if (comparedesRows[0]["COMPARE_PRIJMENI"].ToString().Equals("1"))
                        temp.AddString(string.Format("PRIJMENI='{0}'", EscapeFilterValue(PRIJMENI)));
                    if (comparedesRows[0]["COMPARE_IC"].ToString().Equals("1"))
                        temp.AddString(string.Format("IC='{0}'", EscapeFilterValue(IC)));
                    if (comparedesRows[0]["COMPARE_RC"].ToString().Equals("1"))
                        temp.AddString(string.Format("RC='{0}'", EscapeFilterValue(RC)));
                    if (comparedesRows[0]["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                        temp.AddString(string.Format("DATUMNAROZENI='{0}'", EscapeFilterValue(DATUMNAROZENI)));

                    // Jestliže se nenajde žádné porovnání, dojde k chybě a nepoužije se
                    if (temp.BuildString().Length == 0)
                    {
                        // The group exists but none of its COMPARE_ flags is "1", so the method
                        // returns and DT stays unchanged.
                        this.error = "Nebyl nalezeno nalezeno žádné kritérium importu ve skupinách. Prosím zkontrolujte nastavení skupin.";
                        return;
                    }

                    // Vyhledání řádku k úpravě
                    dr = DT.Select("ID = " + ID.ToString() + " And SKUPINA='" + EscapeFilterValue(SKUPINA) + "'" + (temp.BuildString().Length > 0 ? " And " + temp.BuildString() : ""))[0];

                    // Ukončení vyhledávaní, ukončení stringbuilderu.
                    temp = null;
                }
                else
                {
                    // Vyhledání řádku k úpravě
                    dr = DT.Rows.Find(SKUPINA + "_" + IC);
                }

                // Úprava všech dat u subjektu
                dr["IC"] = BusinessLogic.ValidateIC(IC);
                // Assigning these values moves an Unchanged row to Modified, so the next Update
                // sends it through UpdateCmd. A row added earlier in the same run stays Added and
                // goes through InsertCmd.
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
                        string notesValue = notesValues[i];
                        if (!notesValue.Equals("", StringComparison.InvariantCultureIgnoreCase))
                        {
                            dr[Poznamky.notes.MIR[i].NAME] = notesValue;
                        }
                    }
                }
            }
            
            /// <summary>
            /// Marks the first row with this ID as Deleted. The row stays in DT, skipped by later
            /// Select calls, until Update sends DeleteCmd for it.
            /// </summary>
            private void DeleteSuject(int ID)
            {
                // Vyhledání řádku k úpravě
                System.Data.DataRow dr = DT.Select("ID = " + ID.ToString())[0];

                // Smazání daného řádku
                dr.Delete();
            }

            /// <summary>
            /// Checks one incoming record, then updates every existing row that matches it or
            /// inserts a new one. Returns 1 for an insert, and 0 for an update or for a new record
            /// skipped because add is false. Returns -1 when no valid key is present, and -100 when
            /// the group or its compare flags are missing; error then holds the reason. SKUPINA
            /// comes after DATUMNAROZENI in this parameter list, unlike in AddSubject and
            /// UpdateSubject.
            /// </summary>
            public int AddOrUpdate(string IC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string RC, string JMENO, string PRIJMENI, string DATUMNAROZENI, string SKUPINA, bool add, List<string> notesValues)
            {
                int returnNumber = 0;
                bool correctValues = false;

                // KontrolaIČ nebo RČ, alespoň jedno musí být zaplněno
                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                {
                    // Which identifier counts as valid depends on AppSettings.AppType. In
                    // CompanyData, FullData and PrivateData the IC argument carries the key, and a
                    // value that fails the check leaves correctValues false.
                    if (IC.Length > 0 && BusinessLogic.IsIC(IC))
                    {
                        correctValues = true;
                        IC = BusinessLogic.ValidateIC(IC);
                    }
                }
                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                {
                    // FullData tries the RC check first and falls back to the IC check; either way
                    // the normalised text is written back into IC.
                    if (IC.Length > 0 && BusinessLogic.IsRC(IC))
                    {
                        correctValues = true;
                        IC = BusinessLogic.ValidateRC(IC);
                    }
                    else if (IC.Length > 0 && BusinessLogic.IsIC(IC))
                    {
                        correctValues = true;
                        IC = BusinessLogic.ValidateIC(IC);
                    }
                }
                else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                {
                    if (IC.Length > 0 && BusinessLogic.IsRC(IC))
                    {
                        correctValues = true;
                        IC = BusinessLogic.ValidateRC(IC);
                    }
                }
                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                    // FullDataExtended checks IC and RC separately and blanks whichever is
                    // invalid, so a bad value is dropped instead of the record being rejected.
                    // NAZEV, JMENO, PRIJMENI or DATUMNAROZENI alone is also enough. Example: IC
                    // "abc", RC "" and NAZEV "Alfa" give IC "", RC "" and correctValues true.
                    if (IC.Length > 0 && BusinessLogic.IsIC(IC))
                    {
                        correctValues = true;
                        IC = BusinessLogic.ValidateIC(IC);
                    }
                    else
                    {
                        IC = "";
                    }

                    if (RC.Length > 0 && BusinessLogic.IsRC(RC))
                    {
                        correctValues = true;
                        RC = BusinessLogic.ValidateRC(RC);
                    }
                    else
                    {
                        RC = "";
                    }

                    if (NAZEV.Length > 0 || JMENO.Length > 0 || PRIJMENI.Length > 0 || DATUMNAROZENI.Length > 0)
                    {
                        correctValues = true;
                    }
                }

                // Jestliže nějaký platný klíč je zaplněný
                if (correctValues)
                {
                    // A missing group becomes "0" before any lookup, so the filters and UNIQUEID
                    // below always have a group value.
                    if (SKUPINA == null || SKUPINA.Length == 0)
                    {
                        SKUPINA = "0";
                    }

                    if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                    {
                        // V mainí verzi dělám import bez uniqueID

                        // Naformátuju si IC a RC prijeden má provést samotný import, ale tohle že zde prověřím, že jsou opravdu takový
                        // takový abych při import provedl správný select, abych otestoval, zda je potřeba update nebo insert
                        if (IC.Length > 0) IC = BusinessLogic.ValidateIC(IC);
                        // IC and RC are normalised so the filter compares the same text that
                        // stored rows hold; empty values are left empty because the validators
                        // would not accept them.
                        if (RC.Length > 0) RC = BusinessLogic.ValidateRC(RC);

                        // -------------------------------------------------- Dám si vytvořit select String
                        Common.StringBuilder temp = new Common.StringBuilder(" AND ");

                        // The group ID is placed in the filter without quotes, so it has to be
                        // numeric text. The lookup also relies on compareTables having loaded in
                        // the constructor.
                        System.Data.DataRow[] comparedesRows = this.compareTables.Select("ID = " + SKUPINA);
                        if (comparedesRows == null || comparedesRows.Length == 0)
                        {
                            this.error = "Nebyla nalezena skupina k importování";
                            return -100;
                        }
                        // Each COMPARE_ flag equal to "1" adds an equality term on the escaped
                        // incoming value. For example, with COMPARE_IC and COMPARE_NAZEV set, a
                        // row matches only when both its IC and its NAZEV equal the incoming ones.
                        if (comparedesRows[0]["COMPARE_NAZEV"].ToString().Equals("1"))
                            temp.AddString(string.Format("NAZEV='{0}'", EscapeFilterValue(NAZEV)));
                        if (comparedesRows[0]["COMPARE_JMENO"].ToString().Equals("1"))
                            temp.AddString(string.Format("JMENO='{0}'", EscapeFilterValue(JMENO)));
                        if (comparedesRows[0]["COMPARE_PRIJMENI"].ToString().Equals("1"))
                            temp.AddString(string.Format("PRIJMENI='{0}'", EscapeFilterValue(PRIJMENI)));
                        if (comparedesRows[0]["COMPARE_IC"].ToString().Equals("1"))
                            temp.AddString(string.Format("IC='{0}'", EscapeFilterValue(IC)));
                        if (comparedesRows[0]["COMPARE_RC"].ToString().Equals("1"))
                            temp.AddString(string.Format("RC='{0}'", EscapeFilterValue(RC)));
                        if (comparedesRows[0]["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                            temp.AddString(string.Format("DATUMNAROZENI='{0}'", EscapeFilterValue(DATUMNAROZENI)));

                        // Jestliže nejsou nastaveny žádné kritéria, pak je nemůžu prohledávat
                        if (temp.BuildString().Length == 0)
                        {
                            // Without any flag, the filter would match every row of the group, so
                            // the record is refused instead.
                            this.error = "Nebyl nalezeno nalezeno žádné kritérium importu ve skupinách. Prosím zkontrolujte nastavení skupin.";
                            return -100;
                        }

                        // -------------------------------------------------- Vytvořím si select pro porovnání v datatable
                        System.Data.DataRow[] dr = DT.Select("SKUPINA='" + EscapeFilterValue(SKUPINA) + "'" + (temp.BuildString().Length > 0 ? " And " + temp.BuildString() : ""));
                        temp = null;

                        // -------------------------------------------------- Pokud existuje jako UPDATE, potřebuji pak najít konkrétní subjekt protože se provádě celu v jednom datatable, proto to zde dělám takhle
                        if (dr.Length != 0)
                        {
                            // existující update
                            foreach (System.Data.DataRow dr2 in dr)
                            {
                                // The counter grows by one for each updated row, so one incoming
                                // record that matches three rows counts three toward the flush.
                                this.UpdatedSubjects++;
                                this.UpdateSubject(
                                    Convert.ToInt32(dr2["ID"]),
                                    IC,
                                    NAZEV,
                                    ADRESA,
                                    USERSYS,
                                    POZNAMKA,
                                    SKUPINA,
                                    RC,
                                    JMENO,
                                    PRIJMENI,
                                    DATUMNAROZENI,
                                    notesValues
                                );
                            }
                            returnNumber = 0;
                        }
                        else
                        {
                            // nová položka insert

                            // Pokud se nemá importovat nový subjekt, jako nový, pak dostávám 0 a dále to zpracovávám jako 0 subjekt importovaný
                            if (!add)
                                return 0;

                            // Counted before the insert. A record skipped because add is false has
                            // already returned above, so it neither counts nor reaches the flush
                            // check.
                            this.UpdatedSubjects++;
                            this.AddSubject(
                                    IC,
                                    NAZEV,
                                    ADRESA,
                                    USERSYS,
                                    POZNAMKA,
                                    SKUPINA,
                                    RC,
                                    JMENO,
                                    PRIJMENI,
                                    DATUMNAROZENI,
                                    notesValues
                                );
                            returnNumber = 1;
                        }
                    }
                    else
                    {
                        // V ostatních verzích dělám import s uniqueID
                        IC = BusinessLogic.ValidateIC(IC);
                        // Because UNIQUEID is the primary key, this Select finds at most one row.
                        // The IC is normalised first so the key text has the same form as the
                        // stored one.
                        System.Data.DataRow[] dr = DT.Select("UNIQUEID='" + EscapeFilterValue(SKUPINA + "_" + IC) + "'");

                        if (dr.Length != 0)
                        {
                            // existující update
                            foreach (System.Data.DataRow dr2 in dr)
                            {
                                this.UpdatedSubjects++;
                                this.UpdateSubject(
                                    Convert.ToInt32(dr2["ID"]),
                                    IC,
                                    NAZEV,
                                    ADRESA,
                                    USERSYS,
                                    POZNAMKA,
                                    SKUPINA,
                                    RC,
                                    JMENO,
                                    PRIJMENI,
                                    DATUMNAROZENI,
                                    notesValues
                                );
                            }
                            returnNumber = 0;
                        }
                        else
                        {
                            // nová položka insert

                            // Pokud se nemá importovat nový subjekt, jako nový, pak dostávám 0 a dále to zpracovávám jako 0 subjekt importovaný
                            if (!add)
                                return 0;

                            this.UpdatedSubjects++;
                            this.AddSubject(
                                    IC,
                                    NAZEV,
                                    ADRESA,
                                    USERSYS,
                                    POZNAMKA,
                                    SKUPINA,
                                    RC,
                                    JMENO,
                                    PRIJMENI,
                                    DATUMNAROZENI,
                                    notesValues
                                );
                            returnNumber = 1;
                        }
                    }

                    
                }
                else
                {
                    // -1 tells the caller the record had no acceptable key; nothing in DT changes.
                    returnNumber = -1;
                }

                // Pending changes are written whenever the counter is an exact multiple of 1000,
                // for example after the 1000th and the 2000th counted change. The test is also
                // true while the counter is 0, such as right after a flush, and Update then runs
                // with little or nothing to send.
                if (this.UpdatedSubjects % 1000 == 0)
                {
                    this.Update();
                }

                return returnNumber;
            }

            /// <summary>
            /// Removes the rows of one group that have this IC, found through the UNIQUEID column,
            /// which the constructor adds only outside FullDataExtended. An IC that fails
            /// BusinessLogic.IsIC is ignored without any change.
            /// </summary>
            public void Delete(string IC, string SKUPINA)
            {
                // KontrolaIČ nebo RČ, alespoň jedno musí být zaplněno
                if (IC.Length > 0 && BusinessLogic.IsIC(IC))
                {
                    if (SKUPINA == null || SKUPINA.Length == 0)
                    {
                        SKUPINA = "0";
                    }

                    // Naformátuju si uniqueID, prijeden má provést samotný import, ale tohle že zde prověřím, že jsou opravdu takový
                    // takový abych při import provedl správný select, abych otestoval, zda je potřeba update nebo insert
                    IC = BusinessLogic.ValidateIC(IC);

                    // Vyhledání daného subjektu v datatable
                    System.Data.DataRow[] dr = DT.Select("UNIQUEID='" + EscapeFilterValue(SKUPINA + "_" + IC) + "'");
                    if (dr.Length != 0)
                    {
                        foreach (System.Data.DataRow dr2 in dr)
                        {
                            this.UpdatedSubjects++;
                            this.DeleteSuject(Convert.ToInt32(dr2["ID"]));
                        }
                    }
                }

                // Unlike AddOrUpdate, this flushes at 1000 or more. Because Update resets the
                // counter, deletes are written in batches of about 1000.
                if (UpdatedSubjects >= 1000)
                {
                    this.Update();
                }
            }

            /// <summary>
            /// Resets the imported flag to 0 for every subject of the group directly in the
            /// database, without going through DT. Each later insert or update sets the flag back
            /// to 1, so once the import is written, 0 marks the subjects that were not in the file.
            /// </summary>
            public void MarkImportedFromFile(int skupina)
            {
                MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("UPDATE SledovaneSubjekty SET AKTUALIZOVANO_ZE_SOUBORU = 0 WHERE SKUPINA = " + skupina.ToString(), MonitoringDatabase.SledovaneSubjekty);
            }

            /// <summary>
            /// Deletes results whose identifier belongs to this group's subjects that were not
            /// re-imported and is not tied to any other group. Each step throws the stored
            /// exception on failure, which stops the later steps. The join reads subject rows that
            /// still have AKTUALIZOVANO_ZE_SOUBORU = 0, so it has to run after the final Update and
            /// before ClearNotImported removes those rows.
            /// </summary>
            public void ClearNotImportedAlsoResults(int skupina)
            {
                // The helper table is emptied first so its counts reflect only the current
                // results.
                DatabaseResult r = MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("DELETE FROM VysledkyIdentifikatory", MonitoringDatabase.Vysledky);
                if (r.State == DatabaseResult.StateEnum.OK)
                {
                    // POCET is the number of distinct groups that have results for an identifier:
                    // the inner query groups by identifier and group, and the outer query counts
                    // those pairs. For example, results for one identifier linked to groups 2, 2
                    // and 7 give POCET 2. SMAZAT starts at 0 for every identifier.
                    DatabaseResult r2 = MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO VysledkyIdentifikatory (IDENTIFIKATOR, POCET, SMAZAT) SELECT IDENTIFIKATOR, COUNT(*), 0 FROM (SELECT Vysledky.IDENTIFIKATOR, VysledkySkupiny.ID_SKUPINA FROM Vysledky INNER JOIN VysledkySkupiny ON VysledkySkupiny.ID_VYSLEDEK = Vysledky.MYID GROUP BY Vysledky.IDENTIFIKATOR, VysledkySkupiny.ID_SKUPINA) AS TBL GROUP BY TBL.IDENTIFIKATOR", MonitoringDatabase.Vysledky);
                    if (r2.State == DatabaseResult.StateEnum.OK)
                    {
                        // Identifiers are compared with IC in CompanyData and FullData and with RC
                        // in FullData and PrivateData, so FullData runs both marking steps. Only
                        // identifiers with POCET 1 are marked, so results that also belong to
                        // another group are kept.
                        if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData || AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                        {
                            DatabaseResult r3 = MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("UPDATE VysledkyIdentifikatory INNER JOIN SledovaneSubjekty ON VysledkyIdentifikatory.IDENTIFIKATOR = SledovaneSubjekty.IC SET VysledkyIdentifikatory.SMAZAT = 1 WHERE SledovaneSubjekty.SKUPINA = " + skupina.ToString() + " AND VysledkyIdentifikatory.POCET = 1 AND SledovaneSubjekty.AKTUALIZOVANO_ZE_SOUBORU = 0", MonitoringDatabase.Vysledky);
                            // Here only the Exception state throws, while the first two steps
                            // throw on any state other than OK.
                            if (r3.State == DatabaseResult.StateEnum.Exception)
                                throw r3.Exception;
                        }

                        if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                        {
                            DatabaseResult r3 = MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("UPDATE VysledkyIdentifikatory INNER JOIN SledovaneSubjekty ON VysledkyIdentifikatory.IDENTIFIKATOR = SledovaneSubjekty.RC SET VysledkyIdentifikatory.SMAZAT = 1 WHERE SledovaneSubjekty.SKUPINA = " + skupina.ToString() + " AND VysledkyIdentifikatory.POCET = 1 AND SledovaneSubjekty.AKTUALIZOVANO_ZE_SOUBORU = 0", MonitoringDatabase.Vysledky);
                            if (r3.State == DatabaseResult.StateEnum.Exception)
                                throw r3.Exception;
                        }

                        // Removes every result row whose identifier was marked; the EXISTS
                        // subquery links Vysledky to the helper table through IDENTIFIKATOR.
                        DatabaseResult r4 = MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("DELETE FROM Vysledky WHERE exists(SELECT id FROM VysledkyIdentifikatory WHERE VysledkyIdentifikatory.IDENTIFIKATOR = Vysledky.IDENTIFIKATOR AND VysledkyIdentifikatory.SMAZAT = 1)", MonitoringDatabase.Vysledky);
                        if (r4.State == DatabaseResult.StateEnum.Exception)
                            throw r4.Exception;
                    }
                    else
                        throw r2.Exception;
                }
                else
                    throw r.Exception;
            }

            /// <summary>
            /// Deletes, directly in the database, the group's subjects whose flag is still 0. DT is
            /// not touched, so Update has to write the pending changes first; otherwise rows
            /// updated only in DT still carry 0 in the database and are deleted.
            /// </summary>
            public void ClearNotImported(int skupina)
            {
                MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("DELETE FROM SledovaneSubjekty WHERE AKTUALIZOVANO_ZE_SOUBORU = 0 AND SKUPINA = " + skupina.ToString(), MonitoringDatabase.SledovaneSubjekty);
            }

            /// <summary>
            /// Resets the counter, then writes every Added, Modified and Deleted row of DT through
            /// the matching command. The adapter then accepts the written changes, so those rows
            /// become Unchanged.
            /// </summary>
            public void Update()
            {
                this.UpdatedSubjects = 0;
                this.DA.Update(DT);
            }

            /// <summary>
            /// Releases the adapter and DT and forces a garbage collection; changes that Update has
            /// not yet written are not saved.
            /// </summary>
            public void Close()
            {
                DA.Dispose();
                DT.Dispose();
                GC.Collect();
            }

            /// <summary>
            /// Doubles single quotes so a value can sit inside '...' in a DataTable filter; for
            /// example, a'b becomes a''b. A null value becomes an empty string.
            /// </summary>
            private static string EscapeFilterValue(string value)
            {
                return value == null ? "" : value.Replace("'", "''");
            }
        }

        /// <summary>
        /// Reads a delimited text file twice: ReloadFile builds a raw preview in Table for choosing
        /// columns, and GetDataTable rereads the same file into fixed subject columns using the
        /// Column_ indexes and notesMapping.
        /// </summary>
        public class CsvClass
        {
            /// <summary>
            /// Zero-based positions of each subject field in a split line; -1 means the field is
            /// not mapped and stays DBNull in GetDataTable.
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
            /// One entry for each note column of Poznamky.notes.MIR, in the same order. Each value
            /// is a field position, and 0 or less gives an empty note.
            /// </summary>
            public List<int> notesMapping = new List<int>();

            private System.Data.DataColumn[] ColumnsValue = null;

            private CsvSettingsClass CsvSettingsValue = null;

            /// <summary>
            /// Path of the file last loaded by ReloadFile. GetDataTable reads this path, so
            /// ReloadFile has to run first; otherwise the initial empty value makes the FileStream
            /// constructor throw.
            /// </summary>
            private string CopiedFile = "";

            private System.Data.DataTable TableValue = new System.Data.DataTable();

            public CsvClass()
            {
                CsvSettingsValue = new CsvSettingsClass();
            }

            public System.Data.DataColumn[] Columns
            {
                get
                {
                    return ColumnsValue;
                }
                set
                {
                    ColumnsValue = value;
                }
            }

            public CsvSettingsClass CsvSettings
            {
                get
                {
                    return CsvSettingsValue;
                }
                set
                {
                    CsvSettingsValue = value;
                }
            }

            public System.Data.DataTable Table
            {
                get
                {
                    return TableValue;
                }
                set
                {
                    TableValue = value;
                }
            }

            /// <summary>
            /// Clears Table and refills it with at most MaximumRows lines, or 99 lines when
            /// MaximumRows is 0, counting the header line. Every column is typed string, and
            /// Columns gets a new array of the resulting columns at the end.
            /// </summary>
            public void ReloadFile(int MaximumRows = 0)
            {
                Table.Rows.Clear();
                Table.Columns.Clear();

                char[] splitter = new char[1];
                bool split = this.CsvSettings.UseSplitter;
                if (this.CsvSettings.UseSplitter)
                {
                    splitter[0] = this.CsvSettings.Splitter;
                }

                // textQuantifiert stays empty unless UseTextQuantifier is set, and an empty value
                // turns qualifier stripping off below.
                string textQuantifiert = "";
                if (CsvSettings.UseTextQuantifier)
                {
                    textQuantifiert = this.CsvSettings.TextQuantifier;
                }

                int line = 0;

                // Storing the path here lets GetDataTable reread the same file later.
                CopiedFile = CsvSettings.Path;

                using (System.IO.FileStream ifs = new System.IO.FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                {
                    // Text is decoded with Encoding.Default unless the file starts with a
                    // byte-order mark, which StreamReader detects by default.
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(ifs, System.Text.Encoding.Default))
                    {
                        while (!sr.EndOfStream)
                        {
                            line++;

                            // Pokud je nastaven index počtu omezení, pak ani nebudu číst dále po daném bodě
                            if (!(MaximumRows == 0 || line <= MaximumRows) || (MaximumRows == 0 && line > 99))
                            {
                                break;
                            }

                            // Načtení dat souboru
                            string str = sr.ReadLine();

                            // Vyrovnání dat souboru
                            string[] strSplit = null;
                            // Without a separator, the whole line becomes a single field. Split
                            // ignores the qualifier, so a separator inside a quoted value still
                            // splits that value.
                            if (split)
                            {
                                strSplit = str.Split(splitter);
                            }
                            else
                            {
                                strSplit = new string[1];
                                strSplit[0] = str;
                            }

                            for (int i = 0; i < strSplit.Length; i++)
                            {
                                // The text NULL in any letter case is treated as an empty field.
                                if (strSplit[i].Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    strSplit[i] = "";
                                }
                            }

                            // Testování textového ukončovače
                            if (!textQuantifiert.Equals("", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Only one character is removed at each end, and only when the
                                // field starts or ends with the qualifier. For example, with the
                                // qualifier " the field "Alfa" becomes Alfa, and a field quoted on
                                // one side loses only that side.
                                for (int i = 0; i < strSplit.Length; i++)
                                {
                                    if (strSplit[i].StartsWith(textQuantifiert))
                                    {
                                        strSplit[i] = strSplit[i].Substring(1, strSplit[i].Length - 1);
                                    }
                                    if (strSplit[i].EndsWith(textQuantifiert))
                                    {
                                        strSplit[i] = strSplit[i].Substring(0, strSplit[i].Length - 1);
                                    }
                                }
                            }

                            // Vypisování dat souboru do tabulek
                            int col = 0;
                            // Header cells become column names, and empty cells are named Sloupec
                            // 1, Sloupec 2 and so on in the order of the empty cells; for example,
                            // the header IC;;NAZEV; gives IC, Sloupec 1, NAZEV, Sloupec 2. Two
                            // identical header texts make DataTable throw a
                            // DuplicateNameException.
                            if (line == 1 && CsvSettings.IsFirstRowColumnName)
                            {
                                // Definování sloupců tabulky
                                for (int i = 0; i < strSplit.Length; i++)
                                {
                                    if (!strSplit[i].Equals("", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        this.Table.Columns.Add(strSplit[i], Type.GetType("System.String"));
                                    }
                                    else
                                    {
                                        col++;
                                        this.Table.Columns.Add("Sloupec " + col.ToString(), Type.GetType("System.String"));
                                    }
                                }
                            }
                            else if (line == 1 && !CsvSettings.IsFirstRowColumnName)
                            {
                                // Without a header, the first line is both data and the template
                                // for column names, and each name shows that line's value, for
                                // example Sloupec 1 (data: "12345678").
                                int numberOfColumn = 0;
                                if (this.Table.Columns.Count > 0)
                                {
                                    numberOfColumn = this.Table.Columns.Count - 1;
                                }
                                for (int i = numberOfColumn; i < strSplit.Length; i++)
                                {
                                    col++;
                                    this.Table.Columns.Add("Sloupec " + col.ToString() + " (data: \"" + strSplit[i] + "\")", Type.GetType("System.String"));
                                }

                                // Naplnění tabulky daty
                                DataRow dr = this.Table.NewRow();
                                // Fields are stored by position; a line with fewer fields than
                                // columns leaves the remaining columns DBNull.
                                for (int i = 0; i < strSplit.Length; i++)
                                {
                                    dr[i] = strSplit[i];
                                }
                                this.Table.Rows.Add(dr);
                            }
                            else
                            {
                                // When a later line has more fields than there are columns,
                                // columns named from that line's own values are added before the
                                // row is stored.
                                if (strSplit.Length > this.Table.Columns.Count)
                                {
                                    int numberOfColumn = 0;
                                    if (this.Table.Columns.Count > 0)
                                    {
                                        numberOfColumn = this.Table.Columns.Count - 1;
                                    }
                                    for (int i = numberOfColumn; i < strSplit.Length; i++)
                                    {
                                        col++;
                                        this.Table.Columns.Add("Sloupec " + col.ToString() + " (data: \"" + strSplit[i] + "\")", Type.GetType("System.String"));
                                    }
                                }

                                // Naplnění tabulky daty
                                DataRow dr = this.Table.NewRow();
                                for (int i = 0; i < strSplit.Length; i++)
                                {
                                    dr[i] = strSplit[i];
                                }
                                this.Table.Rows.Add(dr);
                            }
                        }
                    }
                }

                // Naplnění sloupcú do proměnné pro použití
                Columns = new DataColumn[Table.Columns.Count];
                // Columns is a new array after each reload, filled with references to Table's
                // current columns.
                for (int i = 0; i < Columns.Length; i++)
                {
                    Columns[i] = Table.Columns[i];
                }
            }
            
            /// <summary>
            /// Rereads the whole file from CopiedFile without the preview limit and maps each line
            /// into the fixed columns IC to DATUMNAROZENI, plus one column per note typed by that
            /// note's GetColumnType. The header line is skipped when IsFirstRowColumnName is set.
            /// Splitting, NULL handling and qualifier stripping work the same as in ReloadFile, so
            /// indexes chosen on the preview point at the same fields.
            /// </summary>
            public System.Data.DataTable GetDataTable()
            {
                char[] splitter = new char[1];
                bool split = this.CsvSettings.UseSplitter;
                if (this.CsvSettings.UseSplitter)
                {
                    splitter[0] = this.CsvSettings.Splitter;
                }

                string textQuantifiert = "";
                if (CsvSettings.UseTextQuantifier)
                {
                    textQuantifiert = this.CsvSettings.TextQuantifier;
                }

                int line = 0;

                using (System.Data.DataTable tab = new System.Data.DataTable())
                {
                    // Create columns for new data table
                    tab.Columns.Add("IC", Type.GetType("System.String"));
                    tab.Columns.Add("NAZEV", Type.GetType("System.String"));
                    tab.Columns.Add("ADRESA", Type.GetType("System.String"));
                    tab.Columns.Add("USERSYS", Type.GetType("System.String"));
                    tab.Columns.Add("POZNAMKA", Type.GetType("System.String"));
                    tab.Columns.Add("RC", Type.GetType("System.String"));
                    tab.Columns.Add("JMENO", Type.GetType("System.String"));
                    tab.Columns.Add("PRIJMENI", Type.GetType("System.String"));
                    tab.Columns.Add("DATUMNAROZENI", Type.GetType("System.String"));
                    
                    // Add columns for notes
                    foreach (Col col in Poznamky.notes.MIR)
                        tab.Columns.Add(col.NAME, col.GetColumnType());

                    using (System.IO.FileStream ifs = new System.IO.FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(ifs, System.Text.Encoding.Default))
                        {
                            while (!sr.EndOfStream)
                            {
                                line++;

                                // Načtení dat souboru
                                string str = sr.ReadLine();

                                // Pokud je prvních řádek nastaven do sloupců, pak jej přeskočím
                                if (line == 1 && this.CsvSettings.IsFirstRowColumnName)
                                {
                                    continue;
                                }

                                // Vyrovnání dat souboru
                                string[] strSplit = null;
                                if (split)
                                {
                                    strSplit = str.Split(splitter);
                                }
                                else
                                {
                                    strSplit = new string[1];
                                    strSplit[0] = str;
                                }

                                for (int i = 0; i < strSplit.Length; i++)
                                {
                                    if (strSplit[i].Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        strSplit[i] = "";
                                    }
                                }

                                // Testování textového ukončovače
                                if (!textQuantifiert.Equals("", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    for (int i = 0; i < strSplit.Length; i++)
                                    {
                                        if (strSplit[i].StartsWith(textQuantifiert))
                                        {
                                            strSplit[i] = strSplit[i].Substring(1, strSplit[i].Length - 1);
                                        }
                                        if (strSplit[i].EndsWith(textQuantifiert))
                                        {
                                            strSplit[i] = strSplit[i].Substring(0, strSplit[i].Length - 1);
                                        }
                                    }
                                }

                                // Add Rows
                                DataRow dr = tab.NewRow();
                                // A mapped field is copied only when the line has that many
                                // fields; for example, Column_1_IC = 2 on the two-field line a;b
                                // leaves IC DBNull. The second test skips unmapped (-1) fields.
                                if (strSplit.Length >= this.Column_1_IC + 1 && this.Column_1_IC != -1)
                                {
                                    dr["IC"] = strSplit[this.Column_1_IC];
                                }
                                if (strSplit.Length >= this.Column_2_NAZEV + 1 && this.Column_2_NAZEV != -1)
                                {
                                    dr["NAZEV"] = strSplit[this.Column_2_NAZEV];
                                }
                                if (strSplit.Length >= this.Column_3_ADRESA + 1 && this.Column_3_ADRESA != -1)
                                {
                                    dr["ADRESA"] = strSplit[this.Column_3_ADRESA];
                                }
                                if (strSplit.Length >= this.Column_4_USERSYS + 1 && this.Column_4_USERSYS != -1)
                                {
                                    dr["USERSYS"] = strSplit[this.Column_4_USERSYS];
                                }
                                if (strSplit.Length >= this.Column_5_POZNAMKA + 1 && this.Column_5_POZNAMKA != -1)
                                {
                                    dr["POZNAMKA"] = strSplit[this.Column_5_POZNAMKA];
                                }
                                if (strSplit.Length >= this.Column_6_RC + 1 && this.Column_6_RC != -1)
                                {
                                    dr["RC"] = strSplit[this.Column_6_RC];
                                }
                                if (strSplit.Length >= this.Column_7_JMENO + 1 && this.Column_7_JMENO != -1)
                                {
                                    dr["JMENO"] = strSplit[this.Column_7_JMENO];
                                }
                                if (strSplit.Length >= this.Column_8_PRIJMENI + 1 && this.Column_8_PRIJMENI != -1)
                                {
                                    dr["PRIJMENI"] = strSplit[this.Column_8_PRIJMENI];
                                }
                                if (strSplit.Length >= this.Column_9_DATUMNAROZENI + 1 && this.Column_9_DATUMNAROZENI != -1)
                                {
                                    dr["DATUMNAROZENI"] = strSplit[this.Column_9_DATUMNAROZENI];
                                }
                                // Entry i of notesMapping fills note column i. An index of 0 or
                                // below, or one past the end of the line, gives "" instead of
                                // DBNull. For example, the mapping [4, 0] on a six-field line puts
                                // field 4 into the first note and "" into the second.
                                for (int i = 0; i < notesMapping.Count; i++)
                                    dr[Poznamky.notes.MIR[i].NAME] = ((notesMapping[i] > 0 && strSplit.Length > notesMapping[i]) ? strSplit[notesMapping[i]] : "");
                                
                                tab.Rows.Add(dr);
                            }
                        }
                    }
                    return tab;
                }
            }

            /// <summary>
            /// Settings holder whose defaults are: no splitting, ';' as the separator once
            /// UseSplitter is set, no qualifier and no header row.
            /// </summary>
            public class CsvSettingsClass
            {
                public string Path { 
                    get {
                        return PathValue;
                    }
                    set
                    {
                        PathValue = value;
                    }
                }

                public bool UseSplitter
                {
                    get
                    {
                        return UseSplitterValue;
                    }
                    set
                    {
                        UseSplitterValue = value;
                    }
                }

                public char Splitter
                {
                    get
                    {
                        return SplitterValue;
                    }
                    set
                    {
                        SplitterValue = value;
                    }
                }

                public bool UseTextQuantifier
                {
                    get
                    {
                        return UseTextQuantifierValue;
                    }
                    set
                    {
                        UseTextQuantifierValue = value;
                    }
                }

                public string TextQuantifier
                {
                    get
                    {
                        return TextQuantifierValue;
                    }
                    set
                    {
                        TextQuantifierValue = value;
                    }
                }

                public bool IsFirstRowColumnName
                {
                    get
                    {
                        return IsFirstRowColumnNameValue;
                    }
                    set
                    {
                        IsFirstRowColumnNameValue = value;
                    }
                }

                private string PathValue = "";

                private bool UseSplitterValue = false;
                /// <summary>
                /// Used only when UseSplitter is true; otherwise ReloadFile and GetDataTable treat
                /// each whole line as one field.
                /// </summary>
                private char SplitterValue = Convert.ToChar(";");

                private bool UseTextQuantifierValue = false;
                /// <summary>
                /// The reading code tests only whether this is empty, and stripping removes one
                /// character per side whatever its length.
                /// </summary>
                private string TextQuantifierValue = ""; 

                private bool IsFirstRowColumnNameValue = false;

                public CsvSettingsClass() { }
            }
        }

        /// <summary>
        /// Excel counterpart of CsvClass, reading .xls or .xlsx files through ExcelDataReader.
        /// ReloadFile loads all sheets into XlsData and exposes one of them as Table, taking its
        /// first row as column names.
        /// </summary>
        public class XlsClass
        {
            /// <summary>
            /// One DataTable per sheet, from the last successful ReloadFile.
            /// </summary>
            public DataSet XlsData { get; set; }

            /// <summary>
            /// Field positions as in CsvClass; GetDataTable in this class copies by position and
            /// does not read them.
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

            private DataColumn[] ColumnsValue = null;

            private XlsSettingsClass XlsSettingsValue = null;

            private string CopiedFile = "";

            private System.Data.DataTable TableValue = new System.Data.DataTable();

            /// <summary>
            /// Texts of the loaded sheet's first row, collected by GetColumnsNames before that row
            /// is removed from Table.
            /// </summary>
            public List<string> ColumnsNames = new List<string>();

            public XlsClass()
            {
                XlsSettingsValue = new XlsSettingsClass();
            }

            public System.Data.DataColumn[] Columns
            {
                get
                {
                    return ColumnsValue;
                }
                set
                {
                    ColumnsValue = value;
                }
            }

            public XlsSettingsClass XlsSettings
            {
                get
                {
                    return XlsSettingsValue;
                }
                set
                {
                    XlsSettingsValue = value;
                }
            }

            public System.Data.DataTable Table
            {
                get
                {
                    return TableValue;
                }
                set
                {
                    TableValue = value;
                }
            }

            /// <summary>
            /// Opens the file only to count its sheets through ResultsCount. Any failure, including
            /// an ft other than XLS or XLSX (which leaves the reader null), is logged and returns
            /// 0.
            /// </summary>
            public int GetSheetsCount(FileTypeEnum ft)
            {
                int count = 0;
                try
                {
                    using (FileStream fs = new FileStream(this.XlsSettings.Path, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader ie = null;

                        if (ft == FileTypeEnum.XLS)
                        {
                            ie = ExcelReaderFactory.CreateBinaryReader(fs);
                        }
                        else if (ft == FileTypeEnum.XLSX)
                        {
                            ie = ExcelReaderFactory.CreateOpenXmlReader(fs);
                        }
                        count = ie.ResultsCount;
                        ie.Close();
                    }
                }
                catch (Exception e)
                {
                    Program.Logger.Error("ApplicationError", e);
                }
                return count;
            }

            /// <summary>
            /// Reads every sheet of the file, then makes sheet Page, a zero-based index into
            /// XlsData.Tables, the current Table. The first row is always taken as column names and
            /// removed, whatever IsFirstRowColumnName says. Errors such as a Page beyond the sheet
            /// count or an unreadable file are logged, and Table keeps whatever state it had
            /// reached.
            /// </summary>
            public void ReloadFile(int Page, FileTypeEnum ft, int MaximumRows = 1000)
            {
                // The clearing acts on the current Table, which after an earlier load is a sheet
                // table inside the previous XlsData.
                this.Table.Rows.Clear();
                this.Table.Columns.Clear();
                int line = 0;

                // CopiedFile is updated whenever XlsSettings.Path changes, and the comparison
                // ignores letter case.
                if (!CopiedFile.Equals(XlsSettings.Path, StringComparison.InvariantCultureIgnoreCase))
                {
                    FileInfo fi = new FileInfo(XlsSettings.Path);
                    CopiedFile = XlsSettings.Path;
                }

                try
                {
                    using (FileStream fs = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader ie = null;

                        if (ft == FileTypeEnum.XLS)
                        {
                            ie = ExcelReaderFactory.CreateBinaryReader(fs);
                        }
                        else if (ft == FileTypeEnum.XLSX)
                        {
                            ie = ExcelReaderFactory.CreateOpenXmlReader(fs);
                        }

                        // AsDataSet reads whole sheets into memory, and the reader is closed
                        // before any sheet is used.
                        XlsData = ie.AsDataSet();
                        ie.Close();
                    }

                    // Table now refers to the dataset's own sheet table, so later changes to Table
                    // also change XlsData.
                    Table = XlsData.Tables[Page];
                    GetColumnsNames();
                    // Row 0 is removed only after GetColumnsNames has read it. On an empty sheet
                    // RemoveAt throws, and the exception is caught and logged below.
                    Table.Rows.RemoveAt(0);

                }
                catch (Exception ex)
                {
                    Program.Logger.Error("ApplicationError", ex);
                }
            }

            /// <summary>
            /// Copies the texts of Table's first row into ColumnsNames; a missing first row is
            /// logged and leaves the list empty.
            /// </summary>
            private void GetColumnsNames()
            {
                this.ColumnsNames.Clear();
                try
                {
                    for (int i = 0; i < Table.Rows[0].ItemArray.Length; i++)
                    {
                        ColumnsNames.Add(Table.Rows[0].ItemArray[i].ToString());
                    }
                }
                catch (Exception e)
                {
                    Program.Logger.Error("ApplicationError", e);
                }
            }

            /// <summary>
            /// Copies every remaining row of Table into nine fixed string columns by position:
            /// sheet column 0 goes to IC, 1 to NAZEV, and so on up to 8 for DATUMNAROZENI. A sheet
            /// with fewer columns leaves the remaining ones DBNull, and no note columns are created
            /// here.
            /// </summary>
            public System.Data.DataTable GetDataTable()
            {
                // Create columns for new data table
                int line = 0;
                System.Data.DataTable tab = new System.Data.DataTable();
                tab.Columns.Add("IC", Type.GetType("System.String"));
                tab.Columns.Add("NAZEV", Type.GetType("System.String"));
                tab.Columns.Add("ADRESA", Type.GetType("System.String"));
                tab.Columns.Add("USERSYS", Type.GetType("System.String"));
                tab.Columns.Add("POZNAMKA", Type.GetType("System.String"));
                tab.Columns.Add("RC", Type.GetType("System.String"));
                tab.Columns.Add("JMENO", Type.GetType("System.String"));
                tab.Columns.Add("PRIJMENI", Type.GetType("System.String"));
                tab.Columns.Add("DATUMNAROZENI", Type.GetType("System.String"));

                foreach (DataRow row in Table.Rows)
                {
                    // Add Rows
                    DataRow dr = tab.NewRow();
                    for (int i = 0; i < tab.Columns.Count && i < Table.Columns.Count; i++)
                    {
                        dr[i] = row[i];
                    }
                    tab.Rows.Add(dr);
                }

                return tab;
            }


            /// <summary>
            /// Settings holder whose defaults are an empty path, SheetPage -1 and no header row.
            /// </summary>
            public class XlsSettingsClass
            {
                public string Path
                {
                    get
                    {
                        return PathValue;
                    }
                    set
                    {
                        PathValue = value;
                    }
                }

                public int SheetPage
                {
                    get
                    {
                        return SheetPageValue;
                    }
                    set
                    {
                        SheetPageValue = value;
                    }
                }

                public bool IsFirstRowColumnName
                {
                    get
                    {
                        return IsFirstRowColumnNameValue;
                    }
                    set
                    {
                        IsFirstRowColumnNameValue = value;
                    }
                }

                private string PathValue = "";

                private int SheetPageValue = -1;

                private bool IsFirstRowColumnNameValue = false;

                public XlsSettingsClass() { }
            }
        }
    }
}
