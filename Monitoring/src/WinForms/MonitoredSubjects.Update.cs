/*
 * Writes the pending changes of the current module's in-memory subject tables back to that
 * module's database, as part of the MonitoredSubjects form. Update first calls
 * UpdateAllSubjectsInMemory. It then picks the module's list of extra note columns and builds
 * parameterised INSERT, UPDATE and DELETE commands for the module's subject table. For DPH and
 * DASHBOARD it also builds them for the matching accounts table. It hands these commands to
 * OleDbDataAdapter instances whose Update calls write each added, modified or deleted DataRow. SQL
 * text and parameter lists are built side by side and must keep the same order, because OLE DB
 * binds ? placeholders by position and not by name.
 */
using Common;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Zakladni formular. Umoznuje prohlizet a upravovat aktualne sledovane subjekty.
    /// </summary>
    public partial class MonitoredSubjects : Form
    {
        #region privatni metody

        /// <summary>
        /// Update datasetu, zapise zmeny tabulek sledovanych subjektu (a uctu) aktualniho modulu do DB.
        /// </summary>
        private void Update()
        {
            // aktualizace pameti
            UpdateAllSubjectsInMemory();

            // parametry updatu tabulky sledovanych subjektu
            OleDbDataAdapter commandUpdateMir = new OleDbDataAdapter();
            // Six adapters and command sets are declared, one per table of every module. Only the
            // sets of the current module receive commands in the branches below. The others keep
            // null commands, and their adapters are never passed to Update at the end of the
            // method.
            OleDbCommand insertCommandMir = null, updateCommandMir = null, deleteCommandMir = null;

            OleDbDataAdapter commandUpdateDPH = new OleDbDataAdapter();
            OleDbCommand insertCommandDPH = null, updateCommandDPH = null, deleteCommandDPH = null;

            OleDbDataAdapter commandUpdateZP = new OleDbDataAdapter();
            OleDbCommand insertCommandZP = null, updateCommandZP = null, deleteCommandZP = null;

            OleDbDataAdapter commandUpdateCentral = new OleDbDataAdapter();
            OleDbCommand insertCommandCentral = null, updateCommandCentral = null, deleteCommandCentral = null;

            OleDbDataAdapter commandUpdateDPHUcet = new OleDbDataAdapter();
            OleDbCommand insertCommandDPHUcet = null, updateCommandDPHUcet = null, deleteCommandDPHUcet = null;

            OleDbDataAdapter commandUpdateCentralUcet = new OleDbDataAdapter();
            OleDbCommand insertCommandCentralUcet = null, updateCommandCentralUcet = null, deleteCommandCentralUcet = null;

            // Note columns to append to the subject table's SQL, chosen by module. If the module
            // matches none of the four cases, cols stays null, and the foreach below needs a
            // non-null list. So Module.CurrentModule must be IR, DPH, ZP or DASHBOARD when this
            // method runs.
            List<Col> cols = null;
            switch (Module.CurrentModule)
            {
                case Module.ModuleType.IR:
                    cols = Poznamky.notes.MIR;
                    break;
                case Module.ModuleType.DPH:
                    cols = Poznamky.notes.MNP;
                    break;
                case Module.ModuleType.ZP:
                    cols = Poznamky.notes.MZP;
                    break;
                case Module.ModuleType.DASHBOARD:
                    cols = Poznamky.notes.CEN;
                    break;
            }

            // stavba prikazu
            Common.StringBuilder valuesNames = new Common.StringBuilder(", ");

            // Collects one ? placeholder per note column for the INSERT VALUES list, entry for
            // entry with valuesNames. Each builder is created with ", " as its separator.
            Common.StringBuilder valuesUpdate = new Common.StringBuilder(", ");

            // Collects the SET-clause fragments "NAME = ?" used by the UPDATE statements of the
            // IR, DPH and ZP branches.
            Common.StringBuilder valuesUpdateMir = new Common.StringBuilder(", ");

            // One pass fills all three builders in cols order, and the parameter loops further
            // down walk cols in that same order. This keeps the appended placeholders and the
            // appended parameters aligned. For two columns named A and B, the builders receive A
            // and B, ? and ?, and "A = ?" and "B = ?". Wherever BuildString returns an empty
            // string, the SQL below leaves out both the extra part and its leading comma.
            foreach (Col wrk in cols)
            {
                valuesNames.AddString(wrk.NAME);
                valuesUpdate.AddString("?");
                valuesUpdateMir.AddString(wrk.NAME + " = ?");
            }

            // Exactly one of the four branches runs, chosen by the same module value as the switch
            // above, so cols always belongs to the table being written.
            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                // Builds the INSERT for SledovaneSubjekty. The column list, the VALUES
                // placeholders and the parameters added afterwards are three parallel sequences.
                // Each one has the fixed columns first, then RC, JMENO, PRIJMENI and DATUMNAROZENI
                // when the app type is FullDataExtended, then the note columns. With the extended
                // type the text has 11 fixed placeholders, otherwise 7.
                insertCommandMir = new OleDbCommand();

                // INSERT: MIR
                // MIR, extended
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                    insertCommandMir.CommandText = "INSERT INTO SledovaneSubjekty" +
                        " (ID, IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, RC, JMENO, PRIJMENI, DATUMNAROZENI" + (valuesNames.BuildString().Length > 0 ? ", " + valuesNames.BuildString() : "") + ")" +
                        " VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" + (valuesUpdate.BuildString().Length > 0 ? ", " + valuesUpdate.BuildString() : "") + ")";
                else
                    insertCommandMir.CommandText = "INSERT INTO SledovaneSubjekty" +
                        " (ID, IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA" + (valuesNames.BuildString().Length > 0 ? ", " + valuesNames.BuildString() : "") + ")" +
                        " VALUES(?, ?, ?, ?, ?, ?, ?" + (valuesUpdate.BuildString().Length > 0 ? ", " + valuesUpdate.BuildString() : "") + ")";

                insertCommandMir.CommandType = CommandType.Text;
            
                // Each command gets its own connection from OledbConnectionClass.Connect, using
                // the path and password of the IR subjects database. During Update, DbDataAdapter
                // opens a closed connection for the call and closes it again afterwards, but
                // leaves an already open connection as it is.
                insertCommandMir.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                // The fourth argument is the source column. For each row, Update copies that
                // column's value into the parameter. ID is taken from the row itself, so this
                // INSERT supplies the key explicitly rather than leaving it to the database.
                insertCommandMir.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                insertCommandMir.Parameters.Add("IC", OleDbType.VarChar, 11, "IC");
                insertCommandMir.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                insertCommandMir.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                insertCommandMir.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                insertCommandMir.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                insertCommandMir.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");

                // MIR, extended
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                    // Guarded by the same FullDataExtended test as the SQL text above. Adding
                    // these four parameters without the matching four placeholders, or the
                    // reverse, shifts every later value into the wrong column.
                    insertCommandMir.Parameters.Add("RC", OleDbType.VarChar, 500, "RC");
                    insertCommandMir.Parameters.Add("JMENO", OleDbType.VarChar, 500, "JMENO");
                    insertCommandMir.Parameters.Add("PRIJMENI", OleDbType.VarChar, 500, "PRIJMENI");
                    insertCommandMir.Parameters.Add("DATUMNAROZENI", OleDbType.VarChar, 500, "DATUMNAROZENI");
                }

                // Note-column parameters come from each Col and are appended after the fixed ones,
                // in the same order as valuesNames. So placeholder n in VALUES receives parameter
                // n.
                foreach (Col wrk in cols)
                {
                    insertCommandMir.Parameters.Add(wrk.GetOleDbParameter());
                }

                // Builds an UPDATE keyed by ID. The SET list holds every written column except ID,
                // and ID is bound last because its ? is the final placeholder, in the WHERE
                // clause.
                updateCommandMir = new OleDbCommand();

                // UPDATE: MIR
                // MIR, extended
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                    updateCommandMir.CommandText = "UPDATE SledovaneSubjekty" +
                    " SET IC = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ?, RC = ?, JMENO = ?, PRIJMENI = ?, DATUMNAROZENI = ?" + (valuesUpdateMir.BuildString().Length > 0 ? ", " + valuesUpdateMir.BuildString() : "") +
                    " WHERE ID = ?";
                else 
                    updateCommandMir.CommandText = "UPDATE SledovaneSubjekty" +
                    " SET IC = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ?" + (valuesUpdateMir.BuildString().Length > 0 ? ", " + valuesUpdateMir.BuildString() : "") +
                    " WHERE ID = ?";

                updateCommandMir.CommandType = CommandType.Text;
            
                updateCommandMir.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                // Added in the order of the SET clause: the six fixed columns, then the extended
                // four when enabled, then the note columns matching valuesUpdateMir.
                updateCommandMir.Parameters.Add("IC", OleDbType.VarChar, 11, "IC");
                updateCommandMir.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                updateCommandMir.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                updateCommandMir.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                updateCommandMir.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                updateCommandMir.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");

                // MIR, extended
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                    updateCommandMir.Parameters.Add("RC", OleDbType.VarChar, 500, "RC");
                    updateCommandMir.Parameters.Add("JMENO", OleDbType.VarChar, 500, "JMENO");
                    updateCommandMir.Parameters.Add("PRIJMENI", OleDbType.VarChar, 500, "PRIJMENI");
                    updateCommandMir.Parameters.Add("DATUMNAROZENI", OleDbType.VarChar, 500, "DATUMNAROZENI");
                }

                foreach (Col wrk in cols)
                {
                    updateCommandMir.Parameters.Add(wrk.GetOleDbParameter());
                }

                // ID must stay the last parameter. If it were added earlier, the key would bind to
                // a SET placeholder and the WHERE clause would receive a data value instead. If an
                // UPDATE then affects no record, the adapter raises DBConcurrencyException for
                // that row.
                updateCommandMir.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                // Needs only the key. The adapter runs this command for rows whose RowState is
                // Deleted.
                deleteCommandMir = new OleDbCommand();

                // DELETE: MIR
                deleteCommandMir.CommandText = "DELETE FROM SledovaneSubjekty WHERE ID = ?";
            
                deleteCommandMir.CommandType = CommandType.Text;
            
                deleteCommandMir.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                // Same positional binding: the single ? receives the row's ID.
                deleteCommandMir.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                // In the DPH branch, SledovaneSubjektyDPH carries DIC and DIC_ORIGINAL besides IC
                // and has no extended columns, so there is no FullDataExtended switch. Its
                // accounts table UctyDPH gets a second command set further down.
                insertCommandDPH = new OleDbCommand();

                // INSERT: NP
                insertCommandDPH.CommandText = "INSERT INTO SledovaneSubjektyDPH" +
                    " (ID, IC, DIC, DIC_ORIGINAL, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA" + (valuesNames.BuildString().Length > 0 ? ", " + valuesNames.BuildString() : "") + ")" +
                    " VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?" + (valuesUpdate.BuildString().Length > 0 ? ", " + valuesUpdate.BuildString() : "") + ")";
            
                insertCommandDPH.CommandType = CommandType.Text;
            
                // All six DPH commands connect to the same DPH subjects database, so subject rows
                // and account rows are written to one database.
                insertCommandDPH.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                insertCommandDPH.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                // IC is sized 9 here and in the DASHBOARD branch, against 11 in IR and ZP. DIC and
                // DIC_ORIGINAL are sized 12.
                insertCommandDPH.Parameters.Add("IC", OleDbType.VarChar, 9, "IC");
                insertCommandDPH.Parameters.Add("DIC", OleDbType.VarChar, 12, "DIC");
                insertCommandDPH.Parameters.Add("DIC_ORIGINAL", OleDbType.VarChar, 12, "DIC_ORIGINAL");
                insertCommandDPH.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                insertCommandDPH.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                insertCommandDPH.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                insertCommandDPH.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                insertCommandDPH.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");

                // Note columns follow SKUPINA here too, matching the valuesUpdate placeholders
                // appended after the nine fixed ones.
                foreach (Col wrk in cols)
                {
                    insertCommandDPH.Parameters.Add(wrk.GetOleDbParameter());
                }

                // The SET list is the eight fixed columns other than ID, then the note columns
                // from valuesUpdateMir. The WHERE placeholder comes last.
                updateCommandDPH = new OleDbCommand();

                // UPDATE: NP
                updateCommandDPH.CommandText = "UPDATE SledovaneSubjektyDPH" +
                    " SET IC = ?, DIC = ?, DIC_ORIGINAL = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ?" + (valuesUpdateMir.BuildString().Length > 0 ? ", " + valuesUpdateMir.BuildString() : "") +
                    " WHERE ID = ?";
            
                updateCommandDPH.CommandType = CommandType.Text;
            
                updateCommandDPH.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                // Same order as the SET text: IC, DIC, DIC_ORIGINAL, NAZEV, ADRESA, USERSYS,
                // POZNAMKA, SKUPINA, then the note columns.
                updateCommandDPH.Parameters.Add("IC", OleDbType.VarChar, 9, "IC");
                updateCommandDPH.Parameters.Add("DIC", OleDbType.VarChar, 12, "DIC");
                updateCommandDPH.Parameters.Add("DIC_ORIGINAL", OleDbType.VarChar, 12, "DIC_ORIGINAL");
                updateCommandDPH.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                updateCommandDPH.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                updateCommandDPH.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                updateCommandDPH.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                updateCommandDPH.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");

                foreach (Col wrk in cols)
                {
                    updateCommandDPH.Parameters.Add(wrk.GetOleDbParameter());
                }

                // Bound last to match WHERE ID = ?, the final placeholder of this statement.
                updateCommandDPH.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                // Removes a subject row by its ID. The account rows are written through their own
                // commands, keyed by their own ID.
                deleteCommandDPH = new OleDbCommand();

                // DELETE: NP
                deleteCommandDPH.CommandText = "DELETE FROM SledovaneSubjektyDPH WHERE ID = ?";
            
                deleteCommandDPH.CommandType = CommandType.Text;
            
                deleteCommandDPH.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                deleteCommandDPH.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                // Account rows point to their subject through ID_SUBJEKTU. The column list is
                // fixed at seven, with no note columns and no app-type switch.
                insertCommandDPHUcet = new OleDbCommand();

                // INSERT: NP, ucty
                insertCommandDPHUcet.CommandText = "INSERT INTO UctyDPH" +
                    " (ID, ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY)" +
                    " VALUES(?, ?, ?, ?, ?, ?, ?)";
            
                insertCommandDPHUcet.CommandType = CommandType.Text;
            
                insertCommandDPHUcet.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                insertCommandDPHUcet.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                // ID_SUBJEKTU is copied from the account row as it stands. This method neither
                // fills it in nor checks it against the subject table.
                insertCommandDPHUcet.Parameters.Add("ID_SUBJEKTU", OleDbType.Integer, 0, "ID_SUBJEKTU");
                insertCommandDPHUcet.Parameters.Add("UCET", OleDbType.VarChar, 50, "UCET");
                insertCommandDPHUcet.Parameters.Add("IBAN", OleDbType.VarChar, 50, "IBAN");
                insertCommandDPHUcet.Parameters.Add("PREDCISLI", OleDbType.VarChar, 6, "PREDCISLI");
                insertCommandDPHUcet.Parameters.Add("CISLO", OleDbType.VarChar, 50, "CISLO");
                insertCommandDPHUcet.Parameters.Add("KODBANKY", OleDbType.VarChar, 4, "KODBANKY");

                // Six SET values and then the account's ID in WHERE, so seven placeholders in all.
                updateCommandDPHUcet = new OleDbCommand();

                // UPDATE: NP, ucty
                updateCommandDPHUcet.CommandText = "UPDATE UctyDPH" +
                    " SET ID_SUBJEKTU = ?, UCET = ?, IBAN = ?, PREDCISLI = ?, CISLO = ?, KODBANKY = ?" +
                    " WHERE ID = ?";
            
                updateCommandDPHUcet.CommandType = CommandType.Text;
            
                updateCommandDPHUcet.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                // Bound in SET-clause order: ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY.
                updateCommandDPHUcet.Parameters.Add("ID_SUBJEKTU", OleDbType.Integer, 0, "ID_SUBJEKTU");
                updateCommandDPHUcet.Parameters.Add("UCET", OleDbType.VarChar, 50, "UCET");
                updateCommandDPHUcet.Parameters.Add("IBAN", OleDbType.VarChar, 50, "IBAN");
                updateCommandDPHUcet.Parameters.Add("PREDCISLI", OleDbType.VarChar, 6, "PREDCISLI");
                updateCommandDPHUcet.Parameters.Add("CISLO", OleDbType.VarChar, 50, "CISLO");
                updateCommandDPHUcet.Parameters.Add("KODBANKY", OleDbType.VarChar, 4, "KODBANKY");

                // Last, for WHERE ID = ?.
                updateCommandDPHUcet.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                // Deletes an account by its own ID, independently of the subject DELETE above.
                deleteCommandDPHUcet = new OleDbCommand();

                // DELETE: NP, ucty
                deleteCommandDPHUcet.CommandText = "DELETE FROM UctyDPH WHERE ID = ?";
            
                deleteCommandDPHUcet.CommandType = CommandType.Text;
            
                deleteCommandDPHUcet.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                deleteCommandDPHUcet.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                // The ZP branch follows the IR pattern for table SledovaneSubjektyZP in the ZP
                // database: the same fixed columns, the same FullDataExtended switch and the same
                // note-column handling.
                insertCommandZP = new OleDbCommand();

                // INSERT: ZP
                // ZP, extended
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                    insertCommandZP.CommandText = "INSERT INTO SledovaneSubjektyZP" +
                        " (ID, IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA, RC, JMENO, PRIJMENI, DATUMNAROZENI" + (valuesNames.BuildString().Length > 0 ? ", " + valuesNames.BuildString() : "") + ")" +
                        " VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?" + (valuesUpdate.BuildString().Length > 0 ? ", " + valuesUpdate.BuildString() : "") + ")";
                else
                    insertCommandZP.CommandText = "INSERT INTO SledovaneSubjektyZP" +
                        " (ID, IC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA" + (valuesNames.BuildString().Length > 0 ? ", " + valuesNames.BuildString() : "") + ")" +
                        " VALUES(?, ?, ?, ?, ?, ?, ?" + (valuesUpdate.BuildString().Length > 0 ? ", " + valuesUpdate.BuildString() : "") + ")";

                insertCommandZP.CommandType = CommandType.Text;
            
                // Like every command in this method, it gets its own connection, here for the ZP
                // subjects database.
                insertCommandZP.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
                insertCommandZP.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                insertCommandZP.Parameters.Add("IC", OleDbType.VarChar, 11, "IC");
                insertCommandZP.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                insertCommandZP.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                insertCommandZP.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                insertCommandZP.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                insertCommandZP.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");


                // ZP, extended
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                    // Guarded by the same test as the INSERT text, so the 11 or 7 fixed
                    // placeholders match the parameters.
                    insertCommandZP.Parameters.Add("RC", OleDbType.VarChar, 500, "RC");
                    insertCommandZP.Parameters.Add("JMENO", OleDbType.VarChar, 500, "JMENO");
                    insertCommandZP.Parameters.Add("PRIJMENI", OleDbType.VarChar, 500, "PRIJMENI");
                    insertCommandZP.Parameters.Add("DATUMNAROZENI", OleDbType.VarChar, 500, "DATUMNAROZENI");
                }

                // Note-column parameters are appended in cols order, the same order used for
                // valuesNames and valuesUpdate.
                foreach (Col wrk in cols)
                {
                    insertCommandZP.Parameters.Add(wrk.GetOleDbParameter());
                }

                // The extended UPDATE sets ten fixed columns, the other sets six. Both are
                // followed by the note columns and the trailing ID.
                updateCommandZP = new OleDbCommand();

                // UPDATE: ZP
                // ZP, extended
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                    updateCommandZP.CommandText = "UPDATE SledovaneSubjektyZP" +
                    " SET IC = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ?, RC = ?, JMENO = ?, PRIJMENI = ?, DATUMNAROZENI = ?" + (valuesUpdateMir.BuildString().Length > 0 ? ", " + valuesUpdateMir.BuildString() : "") +
                    " WHERE ID = ?";
                else
                    updateCommandZP.CommandText = "UPDATE SledovaneSubjektyZP" +
                    " SET IC = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ?" + (valuesUpdateMir.BuildString().Length > 0 ? ", " + valuesUpdateMir.BuildString() : "") +
                    " WHERE ID = ?";

                updateCommandZP.CommandType = CommandType.Text;
            
                updateCommandZP.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
                // Bound in SET-clause order. The extended block below must keep the same test as
                // the UPDATE text.
                updateCommandZP.Parameters.Add("IC", OleDbType.VarChar, 11, "IC");
                updateCommandZP.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                updateCommandZP.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                updateCommandZP.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                updateCommandZP.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                updateCommandZP.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");

                // ZP, extended
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                    updateCommandZP.Parameters.Add("RC", OleDbType.VarChar, 500, "RC");
                    updateCommandZP.Parameters.Add("JMENO", OleDbType.VarChar, 500, "JMENO");
                    updateCommandZP.Parameters.Add("PRIJMENI", OleDbType.VarChar, 500, "PRIJMENI");
                    updateCommandZP.Parameters.Add("DATUMNAROZENI", OleDbType.VarChar, 500, "DATUMNAROZENI");
                }

                // Appended after the fixed and extended parameters, matching the valuesUpdateMir
                // fragments.
                foreach (Col wrk in cols)
                {
                    updateCommandZP.Parameters.Add(wrk.GetOleDbParameter());
                }

                // Last, for WHERE ID = ?.
                updateCommandZP.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                // Deletes by key only, for Deleted rows of TableOfSubjectsZP.
                deleteCommandZP = new OleDbCommand();

                // DELETE: ZP
                deleteCommandZP.CommandText = "DELETE FROM SledovaneSubjektyZP WHERE ID = ?";
            
                deleteCommandZP.CommandType = CommandType.Text;
            
                deleteCommandZP.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
                deleteCommandZP.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                // In the DASHBOARD branch, the SQL for SledovaneSubjektyCentral is fixed at eight
                // columns. No builder output is spliced in and no Col parameters are added, so the
                // placeholder count stays at eight.
                insertCommandCentral = new OleDbCommand();

                // INSERT: Central
                insertCommandCentral.CommandText = "INSERT INTO SledovaneSubjektyCentral" +
                    " (ID, IC, DIC, NAZEV, ADRESA, USERSYS, POZNAMKA, SKUPINA)" +
                    " VALUES(?, ?, ?, ?, ?, ?, ?, ?)";
            
                insertCommandCentral.CommandType = CommandType.Text;
            
                insertCommandCentral.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
                insertCommandCentral.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                // Sizes match the DPH subject table: IC 9, DIC 12.
                insertCommandCentral.Parameters.Add("IC", OleDbType.VarChar, 9, "IC");
                insertCommandCentral.Parameters.Add("DIC", OleDbType.VarChar, 12, "DIC");
                insertCommandCentral.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                insertCommandCentral.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                insertCommandCentral.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                insertCommandCentral.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                insertCommandCentral.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");

                // Seven SET values and then ID in the WHERE clause.
                updateCommandCentral = new OleDbCommand();

                // UPDATE: Central
                updateCommandCentral.CommandText = "UPDATE SledovaneSubjektyCentral" +
                    " SET IC = ?, DIC = ?, NAZEV = ?, ADRESA = ?, USERSYS = ?, POZNAMKA = ?, SKUPINA = ?" +
                    " WHERE ID = ?";
            
                updateCommandCentral.CommandType = CommandType.Text;
            
                updateCommandCentral.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
                // Bound in SET-clause order, without ID. ID is added after SKUPINA.
                updateCommandCentral.Parameters.Add("IC", OleDbType.VarChar, 9, "IC");
                updateCommandCentral.Parameters.Add("DIC", OleDbType.VarChar, 12, "DIC");
                updateCommandCentral.Parameters.Add("NAZEV", OleDbType.VarChar, 500, "NAZEV");
                updateCommandCentral.Parameters.Add("ADRESA", OleDbType.VarChar, 500, "ADRESA");
                updateCommandCentral.Parameters.Add("USERSYS", OleDbType.VarChar, 500, "USERSYS");
                updateCommandCentral.Parameters.Add("POZNAMKA", OleDbType.VarChar, 500, "POZNAMKA");
                updateCommandCentral.Parameters.Add("SKUPINA", OleDbType.Integer, 0, "SKUPINA");

                // Last, for WHERE ID = ?.
                updateCommandCentral.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                // Deletes a central subject by its ID.
                deleteCommandCentral = new OleDbCommand();

                // DELETE: Central
                deleteCommandCentral.CommandText = "DELETE FROM SledovaneSubjektyCentral WHERE ID = ?";
            
                deleteCommandCentral.CommandType = CommandType.Text;
            
                deleteCommandCentral.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
                deleteCommandCentral.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                // UctyCentral has the same columns and parameter layout as UctyDPH, but in the
                // central database. Any change to one accounts layout likely has to be repeated in
                // the other.
                insertCommandCentralUcet = new OleDbCommand();

                // INSERT: Central, ucty
                insertCommandCentralUcet.CommandText = "INSERT INTO UctyCentral" +
                    " (ID, ID_SUBJEKTU, UCET, IBAN, PREDCISLI, CISLO, KODBANKY)" +
                    " VALUES(?, ?, ?, ?, ?, ?, ?)";
            
                insertCommandCentralUcet.CommandType = CommandType.Text;
            
                insertCommandCentralUcet.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
                insertCommandCentralUcet.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
                insertCommandCentralUcet.Parameters.Add("ID_SUBJEKTU", OleDbType.Integer, 0, "ID_SUBJEKTU");
                insertCommandCentralUcet.Parameters.Add("UCET", OleDbType.VarChar, 50, "UCET");
                insertCommandCentralUcet.Parameters.Add("IBAN", OleDbType.VarChar, 50, "IBAN");
                insertCommandCentralUcet.Parameters.Add("PREDCISLI", OleDbType.VarChar, 6, "PREDCISLI");
                insertCommandCentralUcet.Parameters.Add("CISLO", OleDbType.VarChar, 50, "CISLO");
                insertCommandCentralUcet.Parameters.Add("KODBANKY", OleDbType.VarChar, 4, "KODBANKY");

                // Six SET values, then the account's ID.
                updateCommandCentralUcet = new OleDbCommand();

                // UPDATE: Central, ucty
                updateCommandCentralUcet.CommandText = "UPDATE UctyCentral" +
                    " SET ID_SUBJEKTU = ?, UCET = ?, IBAN = ?, PREDCISLI = ?, CISLO = ?, KODBANKY = ?" +
                    " WHERE ID = ?";
            
                updateCommandCentralUcet.CommandType = CommandType.Text;
            
                updateCommandCentralUcet.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
                // Same positional order as the SET text above.
                updateCommandCentralUcet.Parameters.Add("ID_SUBJEKTU", OleDbType.Integer, 0, "ID_SUBJEKTU");
                updateCommandCentralUcet.Parameters.Add("UCET", OleDbType.VarChar, 50, "UCET");
                updateCommandCentralUcet.Parameters.Add("IBAN", OleDbType.VarChar, 50, "IBAN");
                updateCommandCentralUcet.Parameters.Add("PREDCISLI", OleDbType.VarChar, 6, "PREDCISLI");
                updateCommandCentralUcet.Parameters.Add("CISLO", OleDbType.VarChar, 50, "CISLO");
                updateCommandCentralUcet.Parameters.Add("KODBANKY", OleDbType.VarChar, 4, "KODBANKY");

                updateCommandCentralUcet.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

                // Deletes an account by its own ID.
                deleteCommandCentralUcet = new OleDbCommand();

                // DELETE: Central, ucty
                deleteCommandCentralUcet.CommandText = "DELETE FROM UctyCentral WHERE ID = ?";
            
                deleteCommandCentralUcet.CommandType = CommandType.Text;
            
                deleteCommandCentralUcet.Connection = OledbConnectionClass.Connect(Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
                deleteCommandCentralUcet.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

            }

            // Every adapter is wired, but the adapters of the other modules hold only null
            // commands. This causes no harm because only the current module's adapters are passed
            // to Update below. An adapter asked to write a row whose command is null raises
            // InvalidOperationException.
            commandUpdateMir.InsertCommand = insertCommandMir;
            commandUpdateMir.UpdateCommand = updateCommandMir;
            commandUpdateMir.DeleteCommand = deleteCommandMir;

            commandUpdateDPH.InsertCommand = insertCommandDPH;
            commandUpdateDPH.UpdateCommand = updateCommandDPH;
            commandUpdateDPH.DeleteCommand = deleteCommandDPH;

            commandUpdateZP.InsertCommand = insertCommandZP;
            commandUpdateZP.UpdateCommand = updateCommandZP;
            commandUpdateZP.DeleteCommand = deleteCommandZP;

            commandUpdateCentral.InsertCommand = insertCommandCentral;
            commandUpdateCentral.UpdateCommand = updateCommandCentral;
            commandUpdateCentral.DeleteCommand = deleteCommandCentral;

            commandUpdateDPHUcet.InsertCommand = insertCommandDPHUcet;
            commandUpdateDPHUcet.UpdateCommand = updateCommandDPHUcet;
            commandUpdateDPHUcet.DeleteCommand = deleteCommandDPHUcet;

            commandUpdateCentralUcet.InsertCommand = insertCommandCentralUcet;
            commandUpdateCentralUcet.UpdateCommand = updateCommandCentralUcet;
            commandUpdateCentralUcet.DeleteCommand = deleteCommandCentralUcet;

            // For each row, Update runs InsertCommand if the row is Added, UpdateCommand if
            // Modified and DeleteCommand if Deleted, and skips Unchanged rows. It then accepts the
            // changes of every row it wrote, so a second call without new edits writes nothing.
            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                // A row whose UPDATE or DELETE affects no record raises DBConcurrencyException and
                // stops the call. Rows already written stay accepted, and later rows stay pending.
                commandUpdateMir.Update(TableOfSubjectsMIR);
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                // Subjects are written before their accounts. If this call throws, the accounts
                // call below never runs and TableOfSubjectsDPHUcty keeps its pending changes in
                // memory.
                commandUpdateDPH.Update(TableOfSubjectsDPH);
                // Writes the account rows to UctyDPH in the same DPH database.
                commandUpdateDPHUcet.Update(TableOfSubjectsDPHUcty);
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                // ZP has only its subject table to write, with no accounts table.
                commandUpdateZP.Update(TableOfSubjectsZP);
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                // Same order as the DPH branch: central subjects first. If this call throws, the
                // accounts below are not written.
                commandUpdateCentral.Update(TableOfSubjectsCentral);
                // Writes the account rows to UctyCentral in the central database.
                commandUpdateCentralUcet.Update(TableOfSubjectsCentralUcty);
            }
        }

        #endregion // privatni metody
    }
}
