/*
 * Imports monitored subjects and their bank accounts from CSV or Excel files into two tables of a
 * central OLE DB database. CsvClass and XlsClass first load a file into a preview table. Using
 * column indices set by the caller, their GetDataTable methods then reshape every row into a fixed
 * ten-column table. The caller passes each resulting row to ImportAdapterClassCentral.AddOrUpdate
 * or Delete, which edit in-memory copies of both database tables loaded by its constructor. Those
 * edits reach the database only through Update, which runs on its own after every 1000 counted
 * changes and has to be called once more at the end to write whatever is still pending.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Windows.Forms;
using Monitoring;
using Monitoring.Databases.SledovaneSubjektyCentral;
using Common;
using ExcelDataReader;

namespace Monitoring
{
    /// <summary>
    /// Holds the import target settings and the three helpers, all created together in the
    /// constructor. The nested adapter, CSV and XLS classes do not read the group ID or group name
    /// stored here.
    /// </summary>
    public class ImportOfSubjectsCentral
    {
        /// <summary>
        /// Nastavení timto parametrem jak se bude importovat. Pozor nacitat soubor timto parametrem se stane tak at jsou ostatni parametry jakekoliv.
        /// </summary>
        private FileTypeEnumCentral FileTypeValue = FileTypeEnumCentral.None;

        /// <summary>
        /// ID skupiny subjektu do ktere se budou importovat.
        /// </summary>
        private int IDSkupinySubjektuValue = 0;

        /// <summary>
        /// Nazev skupiny subjektu do ktere se budou importovat.
        /// </summary>
        private string NazevSkupinySubjektuValue = "";

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ImportOfSubjectsCentral()
        {
            // Creating the adapter fills both database tables straight away, so constructing
            // ImportOfSubjectsCentral already needs the database at
            // SledovaneSubjektyDBCentral.Path to be reachable.
            ImportAdapter = new ImportAdapterClassCentral();
            Csv = new CsvClass();
            Xls = new XlsClass();
        }

        /// <summary>
        /// Nastavení timto parametrem jak se bude importovat. Pozor nacitat soubor timto parametrem se stane tak at jsou ostatni parametry jakekoliv.
        /// </summary>
        public FileTypeEnumCentral FileType
        {
            get { return FileTypeValue; }
            set { FileTypeValue = value; }
        }

        /// <summary>
        /// Trida pridavajici polozky do databaze.
        /// </summary>
        public ImportAdapterClassCentral ImportAdapter { get; set; }

        /// <summary>
        /// ID skupiny subjektu do ktere se budou importovat.
        /// </summary>
        public int IDSkupinySubjektu
        {
            get { return IDSkupinySubjektuValue; }
            set { IDSkupinySubjektuValue = value; }
        }

        /// <summary>
        /// Nazev skupiny subjektu do ktere se budou importovat.
        /// </summary>
        public string NazevSkupinySubjektu
        {
            get { return NazevSkupinySubjektuValue; }
            set { NazevSkupinySubjektuValue = value; }
        }

        /// <summary>
        /// Nacitani souboru CSV.
        /// </summary>
        public CsvClass Csv { get; set; }

        /// <summary>
        /// Nacitani souboru XLS/XLSX.
        /// </summary>
        public XlsClass Xls { get; set; }

        /// <summary>
        /// Trida, která přidává nebo aktualizuje nebo maže.
        /// </summary>
        public class ImportAdapterClassCentral
        {
            /// <summary>
            /// DT mirrors SledovaneSubjektyCentral plus a computed UNIQUEID column that serves as
            /// its primary key, and DTUcty mirrors UctyCentral. Both fields are public, so rows a
            /// caller edits directly are also written by the next Update.
            /// </summary>
            public DataTable DT = null;
            public DataTable DTUcty = null;
            private OleDbDataAdapter DA = null;
            private OleDbDataAdapter DAUcty = null;
            /// <summary>
            /// Each counter starts from the highest ID loaded, or 0 for an empty table, and is
            /// raised locally to hand out new IDs. The insert commands supply ID explicitly, so
            /// these counters are the only source of new IDs.
            /// </summary>
            private int MaxID = 0;
            private int MaxIDUcty = 0;
            /// <summary>
            /// Counts row changes since the last save across both tables. Every public edit method
            /// checks it and calls Update once it reaches 1000.
            /// </summary>
            private int UpdatedSubjects = 0;
            /// <summary>
            /// Builds two adapters with hand-written select, insert, update and delete commands and
            /// then fills both tables. Each command gets its own connection from
            /// OledbConnectionClass.Connect with the same path and password, and update and delete
            /// locate rows by ID.
            /// </summary>
            public ImportAdapterClassCentral()
            {
                DA = new OleDbDataAdapter();
                OleDbCommand DASelectCommand = new OleDbCommand();
                // The select adds UNIQUEID, which is SKUPINA and DIC joined by an underscore after
                // CStr; for SKUPINA 3 and DIC "CZ1234" it is "3_CZ1234". AddSubject builds the
                // same string in memory, and the two forms must stay identical for lookups by
                // group and DIC to find rows loaded from the database.
                DASelectCommand.CommandText = "SELECT ID, IC, DIC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, (CStr(SKUPINA) + '_' + CStr(DIC)) AS UNIQUEID FROM SledovaneSubjektyCentral";
                DASelectCommand.CommandType = CommandType.Text;
                DASelectCommand.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
                OleDbCommand DAInsertCommand = new OleDbCommand();
                // OLE DB binds "?" placeholders by position, not by name, so the order of the
                // Parameters.Add calls below must follow the column order of the VALUES list. The
                // last argument of each Add names the DataTable column the adapter takes the value
                // from.
                DAInsertCommand.CommandText = "INSERT INTO SledovaneSubjektyCentral (ID, IC, DIC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA) VALUES(?, ?, ?, ?, ?, ?, ?, ?)";
                DAInsertCommand.CommandType = CommandType.Text;
                DAInsertCommand.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
                // The size given for each text parameter matches the column lengths used
                // throughout the import: 9 for IC, 12 for DIC and 500 for the descriptive columns.
                DAInsertCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                DAInsertCommand.Parameters.Add("IC", OleDbType.VarChar, 9, "IC");
                DAInsertCommand.Parameters.Add("DIC", OleDbType.VarChar, 12, "DIC");
                DAInsertCommand.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                DAInsertCommand.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                DAInsertCommand.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                DAInsertCommand.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                DAInsertCommand.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");
                OleDbCommand DAUpdateCommand = new OleDbCommand();
                // ID is the last placeholder because it sits in the WHERE clause, so its parameter
                // is added last; adding it earlier would shift every value one column over.
                DAUpdateCommand.CommandText = "UPDATE SledovaneSubjektyCentral SET IC = ?, DIC = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ? WHERE ID = ?";
                DAUpdateCommand.CommandType = CommandType.Text;
                DAUpdateCommand.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
                DAUpdateCommand.Parameters.Add("IC", OleDbType.VarChar, 9, "IC");
                DAUpdateCommand.Parameters.Add("DIC", OleDbType.VarChar, 12, "DIC");
                DAUpdateCommand.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                DAUpdateCommand.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                DAUpdateCommand.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                DAUpdateCommand.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                DAUpdateCommand.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");
                DAUpdateCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                OleDbCommand DADeleteCommand = new OleDbCommand();
                DADeleteCommand.CommandText = "DELETE FROM SledovaneSubjektyCentral WHERE ID = ?";
                DADeleteCommand.CommandType = CommandType.Text;
                DADeleteCommand.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
                DADeleteCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                DA.SelectCommand = DASelectCommand;
                DA.InsertCommand = DAInsertCommand;
                DA.UpdateCommand = DAUpdateCommand;
                DA.DeleteCommand = DADeleteCommand;
                DT = new DataTable();
                DA.Fill(DT);
                // Making UNIQUEID the primary key lets UpdateSubject use Rows.Find and makes the
                // table refuse a second row with the same group and DIC. Setting the key throws if
                // the loaded data already contains such a pair.
                DataColumn[] Columns = new DataColumn[1];
                Columns[0] = DT.Columns["UNIQUEID"];
                DT.PrimaryKey = Columns;
                // Compute over an empty table returns DBNull, which cannot be cast to int, so the
                // maximum is only taken when rows exist and the first new subject then gets ID 1.
                if (DT.Rows.Count > 0)
                {
                    MaxID = (int)DT.Compute("MAX(ID)", "");
                }
                DAUcty = new OleDbDataAdapter();
                OleDbCommand DAUctySelectCommand = new OleDbCommand();
                // Accounts point to subjects through ID_SUBJEKTU. DTUcty has no primary key, so
                // every account lookup goes through Select filters instead of Find.
                DAUctySelectCommand.CommandText = "SELECT ID, ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY FROM UctyCentral";
                DAUctySelectCommand.CommandType = CommandType.Text;
                DAUctySelectCommand.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
                OleDbCommand DAUctyInsertCommand = new OleDbCommand();
                DAUctyInsertCommand.CommandText = "INSERT INTO UctyCentral (ID, ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY) VALUES(?, ?, ?, ?, ?, ?, ?)";
                DAUctyInsertCommand.CommandType = CommandType.Text;
                DAUctyInsertCommand.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
                DAUctyInsertCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                DAUctyInsertCommand.Parameters.Add("ID_SUBJEKTU", OleDbType.Integer, 0, "ID_SUBJEKTU");
                DAUctyInsertCommand.Parameters.Add("UCET", OleDbType.VarChar, 50, "UCET");
                DAUctyInsertCommand.Parameters.Add("IBAN", OleDbType.VarChar, 50, "IBAN");
                DAUctyInsertCommand.Parameters.Add("PREDCISLI", OleDbType.VarChar, 6, "PREDCISLI");
                DAUctyInsertCommand.Parameters.Add("CISLO", OleDbType.VarChar, 50, "CISLO");
                DAUctyInsertCommand.Parameters.Add("KODBANKY", OleDbType.VarChar, 4, "KODBANKY");
                OleDbCommand DAUctyUpdateCommand = new OleDbCommand();
                DAUctyUpdateCommand.CommandText = "UPDATE UctyCentral SET ID_SUBJEKTU = ?, UCET = ?, IBAN = ?, PREDCISLI = ?, CISLO = ?, KODBANKY = ? WHERE ID = ?";
                DAUctyUpdateCommand.CommandType = CommandType.Text;
                DAUctyUpdateCommand.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
                DAUctyUpdateCommand.Parameters.Add("ID_SUBJEKTU", OleDbType.Integer, 0, "ID_SUBJEKTU");
                DAUctyUpdateCommand.Parameters.Add("UCET", OleDbType.VarChar, 50, "UCET");
                DAUctyUpdateCommand.Parameters.Add("IBAN", OleDbType.VarChar, 50, "IBAN");
                DAUctyUpdateCommand.Parameters.Add("PREDCISLI", OleDbType.VarChar, 6, "PREDCISLI");
                DAUctyUpdateCommand.Parameters.Add("CISLO", OleDbType.VarChar, 50, "CISLO");
                DAUctyUpdateCommand.Parameters.Add("KODBANKY", OleDbType.VarChar, 4, "KODBANKY");
                DAUctyUpdateCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                OleDbCommand DAUctyDeleteCommand = new OleDbCommand();
                DAUctyDeleteCommand.CommandText = "DELETE FROM UctyCentral WHERE ID = ?";
                DAUctyDeleteCommand.CommandType = CommandType.Text;
                DAUctyDeleteCommand.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
                DAUctyDeleteCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                DAUcty.SelectCommand = DAUctySelectCommand;
                DAUcty.InsertCommand = DAUctyInsertCommand;
                DAUcty.UpdateCommand = DAUctyUpdateCommand;
                DAUcty.DeleteCommand = DAUctyDeleteCommand;
                DTUcty = new DataTable();
                DAUcty.Fill(DTUcty);
                // Same guard as for subjects: an empty account table keeps MaxIDUcty at 0, so the
                // first new account gets ID 1.
                if (DTUcty.Rows.Count > 0)
                {
                    MaxIDUcty = (int)DTUcty.Compute("MAX(ID)", "");
                }
            }

            /// <summary>
            /// Přidá nový subjekt.
            /// </summary>
            private void AddSubject(string IC, string DIC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string SKUPINA)
            {
                // Reserves the next ID before the row exists. AddOrUpdate reads MaxID right after
                // this call to link the account to the new subject, so that link depends on the
                // increment happening here.
                MaxID = MaxID + 1;

                DataRow row = DT.NewRow();

                row["ID"] = MaxID;

                // An empty or null group is stored as "0", the same default AddOrUpdate applies
                // before its lookup, so the UNIQUEID built below equals the key that was searched
                // for.
                if (SKUPINA == null || SKUPINA.Length == 0)
                {
                    SKUPINA = "0";
                }

                // Empty strings leave their columns DBNull instead of storing "", and IC passes
                // through BusinessLogic.ValidateIC first. Every string argument must be non-null,
                // because Equals is called on each of them.
                if (!IC.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["IC"] = BusinessLogic.ValidateIC(IC);
                }
                if (!DIC.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["DIC"] = DIC;
                }
                if (!NAZEV.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["NAZEV"] = NAZEV;
                }
                if (!ADRESA.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["ADRESA"] = ADRESA;
                }
                if (!USERSYS.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["USERSYS"] = USERSYS;
                }
                if (!POZNAMKA.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["POZNAMKA"] = POZNAMKA;
                }
                row["SKUPINA"] = SKUPINA;
                // The key is composed here rather than by the database, so a later AddOrUpdate in
                // the same run can find the new row before Update writes it. A duplicate group and
                // DIC makes Rows.Add throw because of the primary key.
                row["UNIQUEID"] = SKUPINA + "_" + DIC;

                DT.Rows.Add(row);
            }

            /// <summary>
            /// Finds the row through the primary key built from group and DIC and overwrites every
            /// column, storing empty strings as "" rather than leaving them null. AddOrUpdate calls
            /// this only after its Select found a match, so Find does not come back empty there.
            /// Group and DIC are written back unchanged, so UNIQUEID stays valid.
            /// </summary>
            private void UpdateSubject(int ID, string IC, string DIC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string SKUPINA)
            {
                DataRow row = DT.Rows.Find(SKUPINA + "_" + DIC);

                row["IC"] = BusinessLogic.ValidateIC(IC);
                row["DIC"] = DIC;
                row["NAZEV"] = NAZEV;
                row["ADRESA"] = ADRESA;
                row["USERSYS"] = USERSYS;
                row["POZNAMKA"] = POZNAMKA;
                row["SKUPINA"] = SKUPINA;
            }

            /// <summary>
            /// Vymaže zjištovaný subjekt.
            /// </summary>
            /// <param name="ID"></param>
            private void DeleteSuject(int ID)
            {
                // Expects a row with this ID to exist; otherwise rws[0] throws. Delete marks a
                // loaded row as Deleted so Update issues a DELETE, while a row added since the
                // last Update is removed from the table outright.
                DataRow[] rws = DT.Select(string.Format("ID = {0}", ID));
                rws[0].Delete();
            }

            /// <summary>
            /// Přidá účet subjektu.
            /// </summary>
            private void AddSubjectUcty(string ID_SUBJEKTU, string UCET, string IBAN, string PREDCISLI, string CISLO, string KODBANKY)
            {
                // Works like AddSubject for accounts: it takes the next local ID and leaves empty
                // arguments as DBNull. The caller passes the subject ID as text.
                MaxIDUcty = MaxIDUcty + 1;

                DataRow row = DTUcty.NewRow();

                row["ID"] = MaxIDUcty;
                if (!ID_SUBJEKTU.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["ID_SUBJEKTU"] = ID_SUBJEKTU;
                }
                if (!UCET.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["UCET"] = UCET;
                }
                if (!IBAN.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["IBAN"] = IBAN;
                }
                if (!PREDCISLI.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["PREDCISLI"] = PREDCISLI;
                }
                if (!CISLO.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["CISLO"] = CISLO;
                }
                if (!KODBANKY.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    row["KODBANKY"] = KODBANKY;
                }

                DTUcty.Rows.Add(row);
            }

            private void UpdateSubjectUcty(int ID, string ID_SUBJEKTU, string UCET, string IBAN, string PREDCISLI, string CISLO, string KODBANKY)
            {
                // Selects with the same filter as AddOrUpdateUcty, so each account row of the
                // subject that matches the account number, or also the IBAN when one is given,
                // receives the same values. With an empty IBAN only the account number is
                // compared.
                DataRow[] rws = null;

                if (IBAN.Length > 0)
                    rws = DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND (UCET = '{1}' OR IBAN = '{2}')", ID_SUBJEKTU, UCET, IBAN));
                else
                    rws = DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND UCET = '{1}'", ID_SUBJEKTU, UCET));

                foreach (DataRow row in rws)
                {
                    row["ID_SUBJEKTU"] = ID_SUBJEKTU;
                    row["UCET"] = UCET;
                    row["IBAN"] = IBAN;
                    row["PREDCISLI"] = PREDCISLI;
                    row["CISLO"] = CISLO;
                    row["KODBANKY"] = KODBANKY;
                }
            }

            private void DeleteSujectUcty(int ID)
            {
                // The account counterpart of DeleteSuject: it expects the ID to exist and marks
                // the row for deletion until Update runs.
                DataRow[] rwsUcty = DTUcty.Select(string.Format("ID = {0}", ID));
                rwsUcty[0].Delete();
            }

            /// <summary>
            /// Přidá nebo aktualizuje subjekt, je pole, které užívá.
            /// </summary>
            public int AddOrUpdate(string IC, string DIC, string NAZEV, string ADRESA, string USERSYS, string POZNAMKA, string SKUPINA, string UCET, string PREDCISLI, string CISLO, string KODBANKY)
            {
                // Returns 1 when a new subject is added, 0 when existing rows for the group and
                // DIC are updated, and -1 when the DIC is rejected. A rejected DIC changes nothing
                // apart from a possible flush below. CommonDPH.ValidateDIC normalises the DIC
                // before the check, so the stored key and the lookup both use the normalised form.
                int ReturnValue = 0;

                DIC = CommonDPH.ValidateDIC(DIC);

                // The length check also rejects a DIC that normalises to an empty string, whatever
                // IsDIC says about it.
                if (CommonDPH.IsDIC(DIC) && DIC.Length > 0)
                {
                    if (SKUPINA == null || SKUPINA.Length == 0)
                    {
                        SKUPINA = "0";
                    }

                    // This filter finds the same rows the primary key would, and since the key is
                    // unique the loop below runs at most once.
                    DataRow[] rws = DT.Select("UNIQUEID='" + SKUPINA + "_" + DIC + "'");

                    if (rws.Length != 0)
                    {
                        foreach (DataRow row in rws)
                        {
                            // An IC that BusinessLogic.IsIC rejects is passed on as empty. On an
                            // update it therefore replaces the stored IC, and on an insert the IC
                            // column stays null.
                            string uIC = "";
                            if (BusinessLogic.IsIC(IC))
                                uIC = BusinessLogic.ValidateIC(IC);

                            UpdatedSubjects++;
                            UpdateSubject(Convert.ToInt32(row["ID"]), uIC, DIC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA);

                            // The account is linked through the subject's existing ID. All spaces
                            // are removed from UCET, while the three parts are only trimmed; none
                            // of UCET, PREDCISLI, CISLO or KODBANKY may be null, because Trim is
                            // called on each.
                            AddOrUpdateUcty(row["ID"].ToString(), UCET.Trim().Replace(" ", ""), PREDCISLI.Trim(), CISLO.Trim(), KODBANKY.Trim());
                        }
                        ReturnValue = 0;
                    }
                    else
                    {
                        string uIC = "";
                        if (BusinessLogic.IsIC(IC))
                            uIC = BusinessLogic.ValidateIC(IC);

                        UpdatedSubjects++;
                        AddSubject(uIC, DIC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA);
                        // MaxID now holds the ID that AddSubject just gave the new row, which is
                        // how the account gets linked to it. Any subject added between these two
                        // lines would break that link.
                        AddOrUpdateUcty(MaxID.ToString(), UCET.Trim().Replace(" ", ""), PREDCISLI.Trim(), CISLO.Trim(), KODBANKY.Trim());
                        ReturnValue = 1;
                    }
                }
                else
                {
                    ReturnValue = -1;
                }

                // With every row adding a subject with a valid account, each row counts 2, so the
                // flush happens inside AddOrUpdateUcty after every 500 rows. For example, 1200
                // such rows flush twice and leave 200 rows for the caller's final Update.
                if (UpdatedSubjects >= 1000)
                {
                    this.Update();
                }

                return ReturnValue;
            }

            /// <summary>
            /// Metoda vymazavajici subjekt podle DIC a skupiny
            /// </summary>
            /// <param name="DIC">DIC</param>
            /// <param name="SKUPINA">Skupina</param>
            public void Delete(string DIC, string SKUPINA)
            {
                // An empty DIC does nothing and a null one throws. The group gets the same default
                // as in AddOrUpdate, but the DIC is not normalised here, so it must be passed in
                // its normalised form or the UNIQUEID filter finds nothing.
                if (DIC.Length > 0)
                {
                    if (SKUPINA == null || SKUPINA.Length == 0)
                    {
                        SKUPINA = "0";
                    }

                    DataRow[] rws = DT.Select("UNIQUEID='" + SKUPINA + "_" + DIC + "'");
                    if (rws.Length != 0)
                    {
                        foreach (DataRow row in rws)
                        {
                            UpdatedSubjects++;
                            // Both calls read row["ID"] before DeleteSuject marks the row Deleted.
                            // Reading a column of a deleted row throws, so swapping the two lines
                            // would fail. A deleted subject counts once toward the flush
                            // threshold, and each of its accounts counts once more inside
                            // DeleteUcty.
                            this.DeleteUcty(row["ID"].ToString());
                            this.DeleteSuject(Convert.ToInt32(row["ID"]));
                        }
                    }
                }

                if (UpdatedSubjects >= 1000)
                {
                    this.Update();
                }
            }

            /// <summary>
            /// Builds the account in one of three shapes, "PREDCISLI-CISLO/KODBANKY",
            /// "CISLO/KODBANKY" or "000000-CISLO/KODBANKY". It takes the account from an IBAN in
            /// UCET, from an account string in UCET, or from the separate parts, then updates or
            /// adds it for the subject. All string arguments must be non-null.
            /// </summary>
            public void AddOrUpdateUcty(string ID_SUBJEKTU, string UCET, string PREDCISLI, string CISLO, string KODBANKY)
            {
                string IBAN = "";
                if (CommonDPH.IsIBAN(UCET))
                {
                    // Fixed offsets split the IBAN: characters 4 to 7 become the bank code, 8 to
                    // 13 the prefix and 14 to 23 the number. For "CZ0012340000001234567890" this
                    // gives KODBANKY "1234", PREDCISLI "000000" and CISLO "1234567890". The parts
                    // passed in are replaced, and the whole IBAN is kept for the IBAN column.
                    PREDCISLI = UCET.Substring(8, 6);
                    CISLO = UCET.Substring(14, 10);
                    KODBANKY = UCET.Substring(4, 4);

                    IBAN = UCET;

                    // When the prefix is not accepted, the number alone decides the shape: if
                    // CommonDPH.HasPredcisli accepts it, the result is "number/bank", otherwise
                    // "000000-" is added in front. The two branches below repeat this same
                    // three-way choice, so a change to the account format has to be made in all
                    // three places.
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
                    // When UCET holds an account string, the parts read from it replace the ones
                    // passed in. For "19-123457/0100", the prefix is "19" and CheckUCET becomes
                    // "123457/0100". That gives the number "123457" and the bank code "0100", and
                    // each part goes through its CommonDPH Validate method once its Is check
                    // passes.
                    string CheckUCET = UCET;
                    if (CommonDPH.IsUcet(CheckUCET))
                    {
                        if (CheckUCET.Contains("-"))
                        {
                            // A rejected prefix becomes "" rather than keeping the caller's value,
                            // so a string with such a prefix ends up in one of the shapes without
                            // a prefix.
                            if (CommonDPH.IsPredcisli(CheckUCET.Substring(0, UCET.IndexOf("-"))))
                                PREDCISLI = CommonDPH.ValidatePredcisli(CheckUCET.Substring(0, CheckUCET.IndexOf("-")));
                            else
                                PREDCISLI = "";

                            CheckUCET = CheckUCET.Substring(CheckUCET.IndexOf("-") + 1);
                        }
                        // A part that fails its Is check keeps the value the caller passed in the
                        // separate column, and the check below then judges the pair that results.
                        if (CommonDPH.IsCislo(CheckUCET.Substring(0, CheckUCET.IndexOf("/"))))
                            CISLO = CommonDPH.ValidateCislo(CheckUCET.Substring(0, CheckUCET.IndexOf("/")));

                        if (CommonDPH.IsKodBanky(CheckUCET.Substring(CheckUCET.IndexOf("/") + 1)))
                            KODBANKY = CommonDPH.ValidateKodBanky(CheckUCET.Substring(CheckUCET.IndexOf("/") + 1));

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
                            // With a rejected number or bank code, UCET is cleared while the parts
                            // keep their values. The condition before the lookup then skips the
                            // account unless those parts still pass their checks.
                            UCET = "";
                        }
                    }
                    else
                    {
                        // With neither an IBAN nor an account string, only the separate columns
                        // are used. If the number or bank code still fails, every part and UCET is
                        // cleared, so the condition below skips the account entirely.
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
                            PREDCISLI = "";
                            CISLO = "";
                            KODBANKY = "";
                            UCET = "";
                        }
                    }
                }

                // An account is written only for a non-empty subject ID, and only when there is a
                // composed UCET or a valid number and bank code. Otherwise nothing is stored, but
                // the flush check at the end still runs.
                if (ID_SUBJEKTU.Length > 0 && (UCET.Length > 0 || (CommonDPH.IsCislo(CISLO) && CommonDPH.IsKodBanky(KODBANKY))))
                {
                    DataRow[] rws = null;

                    // With an IBAN, an existing row of the same subject matching either the
                    // composed account or the IBAN counts as the same account. A re-import by IBAN
                    // therefore updates a row that was saved from a domestic number producing the
                    // same composed account.
                    if (IBAN.Length > 0)
                        rws = DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND (UCET = '{1}' OR IBAN = '{2}')", ID_SUBJEKTU, UCET, IBAN));
                    else
                        rws = DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND UCET = '{1}'", ID_SUBJEKTU, UCET));


                    if (rws.Length != 0)
                    {
                        foreach (DataRow row in rws)
                        {
                            // Each matched row counts one change toward the flush threshold. With
                            // no match, a new account row is added and counted once.
                            UpdatedSubjects++;
                            UpdateSubjectUcty(Convert.ToInt32(row["ID"]), ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY);
                        }
                    }
                    else
                    {
                        UpdatedSubjects++;
                        AddSubjectUcty(ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY);
                    }
                }

                // This check can flush in the middle of AddOrUpdate, after the subject was counted
                // but before AddOrUpdate's own check, which then sees the counter already reset.
                if (UpdatedSubjects >= 1000)
                {
                    this.Update();
                }
            }

            public void DeleteUcty(string ID_SUBJEKTU)
            {
                // Marks every account of the subject for deletion, each counting one change. An
                // empty subject ID does nothing, and nothing reaches the database until Update
                // runs.
                if (ID_SUBJEKTU.Length > 0)
                {
                    DataRow[] rws = DTUcty.Select(string.Format("ID_SUBJEKTU='{0}'", ID_SUBJEKTU));
                    if (rws.Length != 0)
                    {
                        foreach (DataRow row in rws)
                        {
                            UpdatedSubjects++;
                            this.DeleteSujectUcty(Convert.ToInt32(row["ID"]));
                        }
                    }
                }

                if (UpdatedSubjects >= 1000)
                {
                    this.Update();
                }
            }

            public void DeleteUcty(string ID_SUBJEKTU, string UCET, string IBAN, string PREDCISLI, string CISLO, string KODBANKY)
            {
                // Uses the same filter as AddOrUpdateUcty but does not normalise UCET first. UCET
                // must therefore be passed in the stored shape, for example "000000-123457/0100",
                // to match anything.
                if (ID_SUBJEKTU.Length > 0)
                {
                    DataRow[] rws = null;

                    if (IBAN.Length > 0)
                        rws = DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND (UCET = '{1}' OR IBAN = '{2}')", ID_SUBJEKTU, UCET, IBAN));
                    else
                        rws = DTUcty.Select(string.Format("ID_SUBJEKTU = '{0}' AND UCET = '{1}'", ID_SUBJEKTU, UCET));

                    if (rws.Length != 0)
                    {
                        foreach (DataRow row in rws)
                        {
                            UpdatedSubjects++;
                            this.DeleteSujectUcty(Convert.ToInt32(row["ID"]));
                        }
                    }
                }

                if (UpdatedSubjects >= 1000)
                {
                    this.Update();
                }
            }

            /// <summary>
            /// Metoda, ktera uklada aktualizaci sledovanych subjektu.
            /// </summary>
            public void Update()
            {
                // Resets the counter before saving, then writes subjects before accounts, so new
                // subjects already exist in the database when their accounts are inserted. If an
                // adapter throws, the counter is already 0 and rows not yet written keep their
                // pending state for the next call.
                UpdatedSubjects = 0;
                DA.Update(DT);
                DAUcty.Update(DTUcty);
            }
        }

        /// <summary>
        /// Nacitani souboru CSV.
        /// </summary>
        public class CsvClass
        {
            /// <summary>
            /// Číslo sloupce IČ.
            /// </summary>
            public int Column_1_IC = -1;

            /// <summary>
            /// Číslo sloupce Název.
            /// </summary>
            public int Column_2_NAZEV = -1;

            /// <summary>
            /// Číslo sloupce Adresa.
            /// </summary>
            public int Column_3_ADRESA = -1;

            /// <summary>
            /// Číslo sloupce SystemoveUzivatelskeOznaceni.
            /// </summary>
            public int Column_4_USERSYS = -1;

            /// <summary>
            /// Číslo sloupce Poznamka.
            /// </summary>
            public int Column_5_POZNAMKA = -1;

            /// <summary>
            /// Číslo sloupce DIC.
            /// </summary>
            public int Column_6_DIC = -1;

            /// <summary>
            /// Číslo sloupce UCET_PREDCISLI.
            /// </summary>
            public int Column_7_PREDCISLI = -1;

            /// <summary>
            /// Číslo sloupce UCET_CISLO.
            /// </summary>
            public int Column_8_CISLO = -1;

            /// <summary>
            /// Číslo sloupce UCET_KODBANKY.
            /// </summary>
            public int Column_9_KODBANKY = -1;

            /// <summary>
            /// Číslo sloupce UCET_IBAN.
            /// </summary>
            public int Column_10_UCET = -1;

            /// <summary>
            /// Columns and Table hold the preview built by ReloadFile. CopiedFile keeps the path
            /// ReloadFile read, and GetDataTable opens that path rather than CsvSettings.Path, so
            /// ReloadFile must run first and a later path change takes effect only after another
            /// ReloadFile.
            /// </summary>
            private DataColumn[] ColumnsValue = null;
            private CsvSettingsClass CsvSettingsValue = null;
            private string CopiedFile = "";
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

            /// <summary>
            /// Metoda pro opětovné nahrání souboru (podle nastavení v CsvSettings).
            /// </summary>
            /// <param name="MaximumRows">Maximální počet řádků, který se načte (bude se číst pouze tolik řádků, kolik je hodnota MaximumRows).
            /// Pokud je nastavena hodnota 0, tak se nastaví na 99 pro jistotu.</param>
            public void ReloadFile(int MaximumRows = 0)
            {
                // Rebuilds the preview from scratch on every call. With MaximumRows 0 at most 99
                // lines are read, otherwise at most MaximumRows. RowCount rises before the check,
                // so with MaximumRows 5 the sixth pass breaks before reading line six.
                Table.Rows.Clear();
                Table.Columns.Clear();

                char[] sString = new char[1];
                // With UseSplitter off, each line becomes a single item and the whole line lands
                // in one column.
                bool UseSplitter = CsvSettings.UseSplitter;
                if (CsvSettings.UseSplitter)
                {
                    sString[0] = CsvSettings.Splitter;
                }

                string TextQuantifier = "";
                if (CsvSettings.UseTextQuantifier)
                {
                    TextQuantifier = CsvSettings.TextQuantifier;
                }

                int RowCount = 0;
                CopiedFile = CsvSettings.Path;
                using (FileStream RFS = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                {
                    // Lines are decoded with Encoding.Default, the same encoding GetDataTable
                    // uses, so the preview and the import see the same text.
                    using (StreamReader DS = new StreamReader(RFS, Encoding.Default))
                    {
                        while (!DS.EndOfStream)
                        {
                            RowCount++;

                            if ((MaximumRows != 0 && RowCount > MaximumRows) || (MaximumRows == 0 && RowCount > 99))
                            {
                                break;
                            }

                            string sRow = DS.ReadLine();
                            string[] sItems = null;
                            if (UseSplitter)
                            {
                                sItems = sRow.Split(sString);
                            }
                            else
                            {
                                sItems = new string[1];
                                sItems[0] = sRow;
                            }

                            for (int i = 0; i < sItems.Length; i++)
                            {
                                // An item reading NULL in any letter case becomes empty, here and
                                // in GetDataTable alike.
                                if (sItems[i].Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    sItems[i] = "";
                                }
                            }

                            if (!TextQuantifier.Equals("", StringComparison.InvariantCultureIgnoreCase))
                            {
                                for (int i = 0; i < sItems.Length; i++)
                                {
                                    // Splitting happens before this step, so the qualifier is
                                    // stripped item by item. The checks compare the whole
                                    // qualifier string, but the Substring calls remove one
                                    // character at each end; with a double quote as qualifier, the
                                    // item "ABC" becomes ABC.
                                    if (sItems[i].StartsWith(TextQuantifier))
                                    {
                                        sItems[i] = sItems[i].Substring(1, sItems[i].Length - 1);
                                    }

                                    if (sItems[i].EndsWith(TextQuantifier))
                                    {
                                        sItems[i] = sItems[i].Substring(0, sItems[i].Length - 1);
                                    }
                                }
                            }

                            int UnknowColumnCount = 0;

                            // With a header row, its items become the column names and blank
                            // headings get the names "Sloupec 1", "Sloupec 2" and so on. The
                            // header line itself is not added as data.
                            if (RowCount == 1 && CsvSettings.IsFirstRowColumnName)
                            {
                                foreach (string Item in sItems)
                                {
                                    if (!Item.Equals("", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        Table.Columns.Add(Item, System.Type.GetType("System.String"));
                                    }
                                    else
                                    {
                                        UnknowColumnCount++;
                                        Table.Columns.Add("Sloupec " + UnknowColumnCount.ToString(), System.Type.GetType("System.String"));
                                    }
                                }
                            }
                            else if (RowCount == 1 && !CsvSettings.IsFirstRowColumnName)
                            {
                                // Without headers, the first line both creates the columns and is
                                // stored as the first data row. Each column name shows the value
                                // found in that line, for example Sloupec 2 (data: "X").
                                int ColumnsCount = 0;
                                if (Table.Columns.Count > 0)
                                {
                                    ColumnsCount = Table.Columns.Count - 1;
                                }
                                for (int i = ColumnsCount; i < sItems.Length; i++)
                                {
                                    UnknowColumnCount++;
                                    Table.Columns.Add("Sloupec " + UnknowColumnCount.ToString() + " (data: \"" + sItems[i] + "\")", System.Type.GetType("System.String"));
                                }

                                DataRow row = Table.NewRow();
                                for (int i = 0; i < sItems.Length; i++)
                                {
                                    row[i] = sItems[i];
                                }
                                Table.Rows.Add(row);
                            }
                            else
                            {
                                // A later line with more items than the table has columns widens
                                // the table so that each item has a column to go into. A shorter
                                // line leaves its remaining cells null.
                                if (sItems.Length > Table.Columns.Count)
                                {
                                    int ColumnsCount = 0;
                                    if (Table.Columns.Count > 0)
                                    {
                                        ColumnsCount = Table.Columns.Count - 1;
                                    }

                                    for (int i = ColumnsCount; i < sItems.Length; i++)
                                    {
                                        UnknowColumnCount++;
                                        Table.Columns.Add("Sloupec " + UnknowColumnCount.ToString() + " (data: \"" + sItems[i] + "\")", System.Type.GetType("System.String"));
                                    }
                                }

                                DataRow row = Table.NewRow();
                                for (int i = 0; i < sItems.Length; i++)
                                {
                                    row[i] = sItems[i];
                                }

                                Table.Rows.Add(row);
                            }
                        }
                    }
                }

                // Columns is a snapshot of the table's columns taken after all lines are read, for
                // callers choosing which column maps to which field.
                Columns = new DataColumn[Table.Columns.Count];
                for (int i = 0; i < Columns.Length; i++)
                {
                    Columns[i] = Table.Columns[i];
                }
            }

            /// <summary>
            /// Reads the whole file again with no row limit, using the same splitting, NULL and
            /// qualifier rules as ReloadFile. It returns ten string columns in the order IC, DIC,
            /// NAZEV, ADRESA, USERSYS, POZNAMKA, PREDCISLI, CISLO, KODBANKY, UCET, one row per data
            /// line.
            /// </summary>
            public DataTable GetDataTable()
            {
                char[] sString = new char[1];
                bool UseSplitter = CsvSettings.UseSplitter;
                if (CsvSettings.UseSplitter)
                {
                    sString[0] = CsvSettings.Splitter;
                }

                string TextQuantifier = "";
                if (CsvSettings.UseTextQuantifier)
                {
                    TextQuantifier = CsvSettings.TextQuantifier;
                }

                int RowCount = 0;
                using (DataTable Table = new DataTable())
                {
                    Table.Columns.Add("IC", System.Type.GetType("System.String"));
                    Table.Columns.Add("DIC", System.Type.GetType("System.String"));
                    Table.Columns.Add("NAZEV", System.Type.GetType("System.String"));
                    Table.Columns.Add("ADRESA", System.Type.GetType("System.String"));
                    Table.Columns.Add("USERSYS", System.Type.GetType("System.String"));
                    Table.Columns.Add("POZNAMKA", System.Type.GetType("System.String"));
                    Table.Columns.Add("PREDCISLI", System.Type.GetType("System.String"));
                    Table.Columns.Add("CISLO", System.Type.GetType("System.String"));
                    Table.Columns.Add("KODBANKY", System.Type.GetType("System.String"));
                    Table.Columns.Add("UCET", System.Type.GetType("System.String"));

                    using (FileStream RFS = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader DS = new StreamReader(RFS, Encoding.Default))
                        {
                            while (!DS.EndOfStream)
                            {
                                RowCount++;
                                string sRow = DS.ReadLine();

                                // pokud má první řádek být název sloupců, pak se první řádek přeskočí
                                if (RowCount != 1 || !CsvSettings.IsFirstRowColumnName)
                                {
                                    string[] sItems = null;
                                    if (UseSplitter)
                                    {
                                        sItems = sRow.Split(sString);
                                    }
                                    else
                                    {
                                        sItems = new string[1];
                                        sItems[0] = sRow;
                                    }

                                    for (int i = 0; i < sItems.Length; i++)
                                    {
                                        if (sItems[i].Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            sItems[i] = "";
                                        }
                                    }

                                    if (!TextQuantifier.Equals("", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        for (int i = 0; i < sItems.Length; i++)
                                        {
                                            if (sItems[i].StartsWith(TextQuantifier))
                                            {
                                                sItems[i] = sItems[i].Substring(1, sItems[i].Length - 1);
                                            }

                                            if (sItems[i].EndsWith(TextQuantifier))
                                            {
                                                sItems[i] = sItems[i].Substring(0, sItems[i].Length - 1);
                                            }
                                        }
                                    }

                                    DataRow row = Table.NewRow();

                                    // An index of -1 marks an unmapped field, which stays null. An
                                    // index past the end of a short line is skipped too: with
                                    // Column_6_DIC set to 3, a line of three items gives 3 >= 4,
                                    // which is false, so DIC stays null instead of throwing.
                                    if (sItems.Length >= (Column_1_IC + 1) && Column_1_IC != -1)
                                    {
                                        row["IC"] = sItems[Column_1_IC];
                                    }

                                    if (sItems.Length >= (Column_6_DIC + 1) && Column_6_DIC != -1)
                                    {
                                        row["DIC"] = sItems[Column_6_DIC];
                                    }

                                    if (sItems.Length >= (Column_2_NAZEV + 1) && Column_2_NAZEV != -1)
                                    {
                                        row["NAZEV"] = sItems[Column_2_NAZEV];
                                    }

                                    if (sItems.Length >= (Column_3_ADRESA + 1) && Column_3_ADRESA != -1)
                                    {
                                        row["ADRESA"] = sItems[Column_3_ADRESA];
                                    }

                                    if (sItems.Length >= (Column_4_USERSYS + 1) && Column_4_USERSYS != -1)
                                    {
                                        row["USERSYS"] = sItems[Column_4_USERSYS];
                                    }

                                    if (sItems.Length >= (Column_5_POZNAMKA + 1) && Column_5_POZNAMKA != -1)
                                    {
                                        row["POZNAMKA"] = sItems[Column_5_POZNAMKA];
                                    }

                                    if (sItems.Length >= (Column_7_PREDCISLI + 1) && Column_7_PREDCISLI != -1)
                                    {
                                        row["PREDCISLI"] = sItems[Column_7_PREDCISLI];
                                    }

                                    if (sItems.Length >= (Column_8_CISLO + 1) && Column_8_CISLO != -1)
                                    {
                                        row["CISLO"] = sItems[Column_8_CISLO];
                                    }

                                    if (sItems.Length >= (Column_9_KODBANKY + 1) && Column_9_KODBANKY != -1)
                                    {
                                        row["KODBANKY"] = sItems[Column_9_KODBANKY];
                                    }

                                    if (sItems.Length >= (Column_10_UCET + 1) && Column_10_UCET != -1)
                                    {
                                        row["UCET"] = sItems[Column_10_UCET];
                                    }

                                    Table.Rows.Add(row);
                                }
                            }
                        }
                    }

                    return Table;
                }
            }

            /// <summary>
            /// Holds how ReloadFile and GetDataTable read a file. The defaults mean no splitting,
            /// ";" as the splitter once splitting is switched on, no qualifier and no header row.
            /// </summary>
            public class CsvSettingsClass
            {
                private string PathValue = "";
                private bool UseSplitterValue = false;
                private char SplitterValue = Convert.ToChar(";");
                private bool UseTextQuantifierValue = false;
                private string TextQuantifierValue = "";
                private bool IsFirstRowColumnNameValue = false;

                public CsvSettingsClass()
                {

                }

                /// <summary>
                /// Cesta k souboru.
                /// </summary>
                public string Path
                {
                    get { return PathValue; }
                    set { PathValue = value; }
                }

                /// <summary>
                /// ANO/NE - booolean. Použít oddělovač pro rozdělení položek?
                /// </summary>
                public bool UseSplitter
                {
                    get { return UseSplitterValue; }
                    set { UseSplitterValue = value; }
                }

                /// <summary>
                /// Jaký symbol je oddělovač?
                /// </summary>
                public char Splitter
                {
                    get { return SplitterValue; }
                    set { SplitterValue = value; }
                }

                /// <summary>
                /// ANO/NE - boolean. Použít uvozovky v CSV?
                /// </summary>
                public bool UseTextQuantifier
                {
                    get { return UseTextQuantifierValue; }
                    set { UseTextQuantifierValue = value; }
                }

                /// <summary>
                /// Jaký symbol je pro uvozovky v CSV? (chybný formát ale používá se).
                /// </summary>
                public string TextQuantifier
                {
                    get { return TextQuantifierValue; }
                    set { TextQuantifierValue = value; }
                }

                /// <summary>
                /// ANO/NE - boolean. První řádek obsahuje názvy sloupců?
                /// </summary>
                public bool IsFirstRowColumnName
                {
                    get { return IsFirstRowColumnNameValue; }
                    set { IsFirstRowColumnNameValue = value; }
                }
            }
        }

        /// <summary>
        /// Nacitani souboru XLS/XLSX
        /// </summary>
        public class XlsClass
        {
            /// <summary>
            /// To voláme.
            /// </summary>
            public DataSet XlsData { get; set; }

            /// <summary>
            /// Číslo sloupce IČ.
            /// </summary>
            public int Column_1_IC = -1;

            /// <summary>
            /// Číslo sloupce Název.
            /// </summary>
            public int Column_2_NAZEV = -1;

            /// <summary>
            /// Číslo sloupce Adresa.
            /// </summary>
            public int Column_3_ADRESA = -1;

            /// <summary>
            /// Číslo sloupce SystemoveUzivatelskeOznaceni.
            /// </summary>
            public int Column_4_USERSYS = -1;

            /// <summary>
            /// Číslo sloupce Poznamka.
            /// </summary>
            public int Column_5_POZNAMKA = -1;

            /// <summary>
            /// Číslo sloupce DIC.
            /// </summary>
            public int Column_6_DIC = -1;

            /// <summary>
            /// Číslo sloupce UCET_PREDCISLI.
            /// </summary>
            public int Column_7_PREDCISLI = -1;

            /// <summary>
            /// Číslo sloupce UCET_CISLO.
            /// </summary>
            public int Column_8_CISLO = -1;

            /// <summary>
            /// Číslo sloupce UCET_KODBANKY.
            /// </summary>
            public int Column_9_KODBANKY = -1;

            /// <summary>
            /// Číslo sloupce UCET_IBAN.
            /// </summary>
            public int Column_10_UCET = -1;

            /// <summary>
            /// CopiedFile remembers the last path loaded. Each ReloadFile replaces Table with one
            /// sheet of XlsData, so Table is the same object as that sheet inside XlsData.
            /// </summary>
            private DataColumn[] ColumnsValue = null;
            private XlsSettingsClass XlsSettingsValue = null;
            private string CopiedFile = "";
            private DataTable TableValue = new DataTable();

            /// <summary>
            /// Vrací názvy všech sloupců (čísla sloupců (vše je to string)).
            /// </summary>
            public List<string> ColumnsNames = new List<string>();

            public XlsClass()
            {
                XlsSettingsValue = new XlsSettingsClass();
            }

            /// <summary>
            /// Tuto property pro nastavení nepoužíváme. Pro zjištění názvů sloupců použijte ColumnsNames.
            /// </summary>
            public DataColumn[] Columns
            {
                get { return ColumnsValue; }
                set { ColumnsValue = value; }
            }

            /// <summary>
            /// Nastavení načítání souboru XLS. Výsledek v property Table!
            /// </summary>
            public XlsSettingsClass XlsSettings
            {
                get { return XlsSettingsValue; }
                set { XlsSettingsValue = value; }
            }

            /// <summary>
            /// Tady máme obsah načteného listu XLS/XLSX souboru.
            /// </summary>
            public DataTable Table
            {
                get { return TableValue; }
                set { TableValue = value; }
            }

            /// <summary>
            /// Získá počet listů.
            /// </summary>
            public int GetSheetsCount(FileTypeEnum ft)
            {
                // Opens the file at XlsSettings.Path only to read the number of result sets, which
                // ExcelDataReader reports per sheet. XLS uses the binary reader and XLSX the Open
                // XML reader. For any other value the reader stays null, and that exception is
                // logged like a missing or locked file, leaving the result at 0.
                int SheetsCount = 0;

                try
                {
                    using (FileStream RFS = new FileStream(XlsSettings.Path, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader excelReader = null;

                        if (ft == FileTypeEnum.XLS)
                            excelReader = ExcelReaderFactory.CreateBinaryReader(RFS);
                        else if (ft == FileTypeEnum.XLSX)
                            excelReader = ExcelReaderFactory.CreateOpenXmlReader(RFS);

                        SheetsCount = excelReader.ResultsCount;
                        excelReader.Close();
                    }
                }
                catch (Exception Ex)
                {
                    Program.Logger.Error("ApplicationError", Ex);
                }

                return SheetsCount;
            }

            /// <summary>
            /// Metoda pro opětovné nahrání souboru (podle nastavení v XlsSettings). První řádek listu se použije pro názvy sloupců.
            /// </summary>
            /// <param name="Page">List, který se načítá.</param>
            public void ReloadFile(int Page, FileTypeEnum ft, int MaximumRows = 1000)
            {
                // Clearing first also empties the sheet loaded before, because Table still refers
                // to that sheet's DataTable inside XlsData.
                Table.Rows.Clear();
                Table.Columns.Clear();

                // CopiedFile follows XlsSettings.Path, and the comparison ignores letter case.
                if (!CopiedFile.Equals(XlsSettings.Path, StringComparison.InvariantCultureIgnoreCase))
                {
                    FileInfo FI = new FileInfo(XlsSettings.Path);
                    CopiedFile = XlsSettings.Path;
                }

                try
                {
                    using (FileStream RFS = new FileStream(CopiedFile, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader excelReader = null;

                        if (ft == FileTypeEnum.XLS)
                            excelReader = ExcelReaderFactory.CreateBinaryReader(RFS);
                        else if (ft == FileTypeEnum.XLSX)
                            excelReader = ExcelReaderFactory.CreateOpenXmlReader(RFS);

                        // AsDataSet reads every sheet of the workbook into memory, even though
                        // only one sheet is used below.
                        XlsData = excelReader.AsDataSet();
                        excelReader.Close();
                    }

                    // Page is a zero-based index into the workbook's sheets. An out-of-range value
                    // throws and is logged, leaving Table as the emptied previous sheet.
                    Table = XlsData.Tables[Page];

                    GetColumnsNames();
                    // GetColumnsNames must run before RemoveAt(0), because it reads the names from
                    // row 0. After this line Table holds data rows only. A sheet without rows
                    // makes RemoveAt throw, which is logged.
                    Table.Rows.RemoveAt(0);
                }
                catch (Exception Ex)
                {
                    Program.Logger.Error("ApplicationError", Ex);
                }
            }

            /// <summary>
            /// Get column names.
            /// </summary>
            private void GetColumnsNames()
            {
                // Each entry is the text of one cell in the first row, so ColumnsNames[i] names
                // column i and the Column_* indices set by the caller refer to these positions. An
                // empty cell gives "".
                ColumnsNames.Clear();

                try
                {
                    for (int i = 0; i < Table.Rows[0].ItemArray.Length; i++)
                    {
                        ColumnsNames.Add(Table.Rows[0].ItemArray[i].ToString());
                    }
                }
                catch (Exception Ex)
                {
                    Program.Logger.Error("ApplicationError", Ex);
                }
            }

            /// <summary>
            /// Vrací seznam dat sloupců, které se načítají.
            /// </summary>
            public DataTable GetDataTable()
            {
                // Builds the same ten-column shape as the CSV reader from the data rows of the
                // current Table, so both sources reach the adapter in one form. Call it only after
                // ReloadFile has removed the header row.
                DataTable TableName = new DataTable();
                TableName.Columns.Add("IC", System.Type.GetType("System.String"));
                TableName.Columns.Add("DIC", System.Type.GetType("System.String"));
                TableName.Columns.Add("NAZEV", System.Type.GetType("System.String"));
                TableName.Columns.Add("ADRESA", System.Type.GetType("System.String"));
                TableName.Columns.Add("USERSYS", System.Type.GetType("System.String"));
                TableName.Columns.Add("POZNAMKA", System.Type.GetType("System.String"));
                TableName.Columns.Add("PREDCISLI", System.Type.GetType("System.String"));
                TableName.Columns.Add("CISLO", System.Type.GetType("System.String"));
                TableName.Columns.Add("KODBANKY", System.Type.GetType("System.String"));
                TableName.Columns.Add("UCET", System.Type.GetType("System.String"));

                foreach (DataRow Row in Table.Rows)
                {
                    DataRow row = TableName.NewRow();
                    SetMappedValue(row, "IC", Row, Column_1_IC);
                    SetMappedValue(row, "DIC", Row, Column_6_DIC);
                    SetMappedValue(row, "NAZEV", Row, Column_2_NAZEV);
                    SetMappedValue(row, "ADRESA", Row, Column_3_ADRESA);
                    SetMappedValue(row, "USERSYS", Row, Column_4_USERSYS);
                    SetMappedValue(row, "POZNAMKA", Row, Column_5_POZNAMKA);
                    SetMappedValue(row, "PREDCISLI", Row, Column_7_PREDCISLI);
                    SetMappedValue(row, "CISLO", Row, Column_8_CISLO);
                    SetMappedValue(row, "KODBANKY", Row, Column_9_KODBANKY);
                    SetMappedValue(row, "UCET", Row, Column_10_UCET);
                    TableName.Rows.Add(row);
                }

                return TableName;
            }

            /// <summary>
            /// Copies one mapped value. An index of -1 means the column is not mapped.
            /// </summary>
            private void SetMappedValue(DataRow Target, string Name, DataRow Source, int Index)
            {
                // The upper bound is the sheet's column count, so an index past the last column
                // leaves the field null; in a sheet with 5 columns, an index of 5 is skipped.
                if (Index != -1 && Index < Source.Table.Columns.Count)
                {
                    Target[Name] = Source[Index];
                }
            }

            /// <summary>
            /// Holds the workbook path that GetSheetsCount and ReloadFile open, along with the
            /// sheet number and header flag.
            /// </summary>
            public class XlsSettingsClass
            {
                private string PathValue = "";
                private int SheetPageValue = -1;
                private bool IsFirstRowColumnNameValue = false;

                public XlsSettingsClass()
                {

                }

                /// <summary>
                /// Cesta k souboru.
                /// </summary>
                public string Path
                {
                    get { return PathValue; }
                    set { PathValue = value; }
                }

                /// <summary>
                /// Číslo stránky (listu)
                /// </summary>
                public int SheetPage
                {
                    get { return SheetPageValue; }
                    set { SheetPageValue = value; }
                }

                /// <summary>
                /// ANO/NE - boolean. První řádek obsahuje názvy sloupců?
                /// </summary>
                public bool IsFirstRowColumnName
                {
                    get { return IsFirstRowColumnNameValue; }
                    set { IsFirstRowColumnNameValue = value; }
                }
            }
        }
    }
}
