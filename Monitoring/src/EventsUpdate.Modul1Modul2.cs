/*
 * Imports identifiers into existing identifier groups from two kinds of configured profiles.
 * Modul1_Start reads CSV files described by file-import profiles, and Modul2_Start queries OleDb,
 * ODBC or SQL Server sources described by database-import profiles. Both record their phase in the
 * shared EventsUpdateState and admit only as many profiles as the licence allows. For each
 * admitted profile they build a fresh ImportOfSubjectsIR, require the group to pass
 * CheckExistSkupina, and feed each data row to ImportAdapter.AddOrUpdate with an add flag tied to
 * MirMaximumIdentifiers. They then call Update and optionally clear subjects left unmarked.
 * Results and failures are reported through ProblemInModule rather than thrown, except thread
 * aborts.
 */
#region "Imports"
using Communication;
using Monitoring.Adapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Monitoring.WinForms.Modules;
#endregion
namespace Monitoring
{
    public partial class EventsUpdate
    {
        #region "Events"
        /// <summary>
        /// Walks the file-import profile rows in table order and imports each CSV profile whose
        /// group exists. Each profile is handled on its own, so a failure in one profile is
        /// reported and the loop moves on to the next row.
        /// </summary>
        private static void Modul1_Start()
        {
            // Set before any profile is read, so the shared state shows the file-import phase even
            // when the profile table is empty.
            EventsUpdateState = EventsUpdateStateEnum.Modul1_MIR;

            // Each profile row supplies the SOUBOR path, the STRUKTURA_CSV layout, the two
            // SMAZ_NEIMPORTOVANE flags and NAZEV, which is used in warnings.
            MIRModuleImportFileProfilesAdapter profilesAdapter = new MIRModuleImportFileProfilesAdapter();

            // Incremented for every profile admitted under MirModuleImportFileMaximumProfiles,
            // before file type or group is checked. XML, wrongly typed and failing profiles
            // therefore also use up a slot. Rows past the limit are skipped while the loop keeps
            // running, so with a limit of 2 and three rows the third is ignored.
            int licenceCounter = 0;
            foreach (System.Data.DataRow Row in profilesAdapter.Table.Rows)
            {

                if (licenceCounter < Licences.MirModuleImportFileMaximumProfiles)
                {
                    licenceCounter++;

                    // A new import object is built for every profile, so CSV settings and column
                    // positions from one profile are not reused for the next.
                    ImportOfSubjectsIR import = new ImportOfSubjectsIR();

                    // Paths of four characters or fewer are skipped without any report. Longer
                    // paths are classified by their last three characters, ignoring case, so
                    // "DATA.CSV" yields "csv".
                    if (Row["SOUBOR"].ToString().Length > 4)
                    {
                        string file = Row["SOUBOR"].ToString();

                        if (file.Substring(file.Length - 3).ToLower() == "csv")
                        {
                            // STRUKTURA_CSV is split into parts. Parts 0 to 4 are column
                            // positions, part 5 is the group id, part 6 is the header flag, parts
                            // 7 to 10 hold extended columns, and a JSON notes mapping comes last.
                            // Parts 0 to 6 are indexed unconditionally and outside any try, so the
                            // string must have at least seven parts, or eleven in extended mode.
                            string[] structures = Row["STRUKTURA_CSV"].ToString().Split(';');

                            import.FileType = FileTypeEnum.CSV;
                            import.Csv.CsvSettings.Path = file;
                            import.Csv.CsvSettings.UseSplitter = true;
                            import.Csv.CsvSettings.Splitter = ';';
                            import.Csv.CsvSettings.UseTextQuantifier = false;

                            import.removeNotImportedSubjects = Row["SMAZ_NEIMPORTOVANE"] != null && Row["SMAZ_NEIMPORTOVANE"] != DBNull.Value && Convert.ToInt32(Row["SMAZ_NEIMPORTOVANE"]) == 1;
                            // The also-results flag is read only when removal is enabled.
                            // Otherwise it keeps the import object's initial value.
                            if (import.removeNotImportedSubjects)
                            {
                                import.removeNotImportedSubjectsAlsoResults = Row["SMAZ_NEIMPORTOVANE_VYSLEDKY"] != null && Row["SMAZ_NEIMPORTOVANE_VYSLEDKY"] != DBNull.Value && Convert.ToInt32(Row["SMAZ_NEIMPORTOVANE_VYSLEDKY"]) == 1;
                            }

                            bool flag;
                            // The stored flag is inverted: "True" makes IsFirstRowColumnName false
                            // and "False" makes it true. Text that is not a boolean gives false.
                            if (bool.TryParse(structures[6], out flag))
                            {
                                import.Csv.CsvSettings.IsFirstRowColumnName = !flag;
                            }
                            else
                            {
                                import.Csv.CsvSettings.IsFirstRowColumnName = false;
                            }

                            double result;
                            // Each position is parsed as a double and truncated to int, so "2" and
                            // "2.0" both give 2. An empty or non-numeric part gives -1. The next
                            // four fields follow the same pattern.
                            if (double.TryParse(structures[0], out result))
                            {
                                import.Csv.Column_1_IC = (int)result;
                            }
                            else
                            {
                                import.Csv.Column_1_IC = -1;
                            }
                            if (double.TryParse(structures[1], out result))
                            {
                                import.Csv.Column_2_NAZEV = (int)result;
                            }
                            else
                            {
                                import.Csv.Column_2_NAZEV = -1;
                            }

                            if (double.TryParse(structures[2], out result))
                            {
                                import.Csv.Column_3_ADRESA = (int)result;
                            }
                            else
                            {
                                import.Csv.Column_3_ADRESA = -1;
                            }

                            if (double.TryParse(structures[3], out result))
                            {
                                import.Csv.Column_4_USERSYS = (int)result;
                            }
                            else
                            {
                                import.Csv.Column_4_USERSYS = -1;
                            }

                            if (double.TryParse(structures[4], out result))
                            {
                                import.Csv.Column_5_POZNAMKA = (int)result;
                            }
                            else
                            {
                                import.Csv.Column_5_POZNAMKA = -1;
                            }
                            // Part 5 holds the group id rather than a column position. A
                            // non-numeric value becomes -1, which is then passed to
                            // CheckExistSkupina.
                            if (double.TryParse(structures[5], out result))
                            {
                                import.IDSkupinySubjektu = (int)result;
                            }
                            else
                            {
                                import.IDSkupinySubjektu = -1;
                            }

                            // Only the FullDataExtended app type reads parts 7 to 10. Part 8 fills
                            // Column_8_PRIJMENI and part 9 fills Column_7_JMENO, so the suffix
                            // numbers do not follow the part order.
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                            {
                                //nacist Rodne cislo
                                if (double.TryParse(structures[7], out result))
                                {
                                    import.Csv.Column_6_RC = (int)result;
                                }
                                else
                                {
                                    import.Csv.Column_6_RC = -1;
                                }

                                //nacist Prijmeni
                                if (double.TryParse(structures[8], out result))
                                {
                                    import.Csv.Column_8_PRIJMENI = (int)result;
                                }
                                else
                                {
                                    import.Csv.Column_8_PRIJMENI = -1;
                                }
                                //nacist Jmeno
                                if (double.TryParse(structures[9], out result))
                                {
                                    import.Csv.Column_7_JMENO = (int)result;
                                }
                                else
                                {
                                    import.Csv.Column_7_JMENO = -1;
                                }
                                //nacist Datum narozeni
                                if (double.TryParse(structures[10], out result))
                                {
                                    import.Csv.Column_9_DATUMNAROZENI = (int)result;
                                }
                                else
                                {
                                    import.Csv.Column_9_DATUMNAROZENI = -1;
                                }
                            }

                            // The JSON mapping is expected at part 11 in extended mode and at part
                            // 7 otherwise. For example, "0;1;2;3;4;5;False;[6,7]" has eight parts,
                            // so in non-extended mode "[6,7]" is deserialized to [6,7]. A string
                            // with only seven parts gives an empty list.
                            int noteMappingPosition = 0;
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                                noteMappingPosition = 12;
                            else
                                noteMappingPosition = 8;

                            if (structures.Length >= noteMappingPosition)
                                import.Csv.notesMapping = JsonHelper.JsonDeserialize<List<int>>(structures[noteMappingPosition - 1]);
                            else
                                import.Csv.notesMapping = new List<int>();

                            // The group must exist for module type IR before the file is opened.
                            // Otherwise a warning names the profile's NAZEV and the group id, and
                            // the file is not read.
                            if (CheckExistSkupina(import.IDSkupinySubjektu, Module.ModuleType.IR))
                            {
                                try
                                {
                                    import.Csv.ReloadFile(0);
                                    // Rows are read from this table by column name, so it must
                                    // provide IC, NAZEV, ADRESA, USERSYS, POZNAMKA, RC, JMENO,
                                    // PRIJMENI, DATUMNAROZENI and one column per note NAME. A
                                    // missing column throws and ends in the catch below.
                                    DataTable dt = import.Csv.GetDataTable();
                                    // Marking runs before any row is added, and the clear calls
                                    // run only after Update, so the pair brackets this file's
                                    // rows. If an exception is thrown in between, the clear steps
                                    // are skipped.
                                    if (import.removeNotImportedSubjects)
                                    {
                                        import.ImportAdapter.MarkImportedFromFile(import.IDSkupinySubjektu);
                                    }

                                    int counter = 0;
                                    foreach (DataRow Rows in dt.Rows)
                                    {
                                        // Evaluated anew for every row against the adapter table's
                                        // current row count, compared with MirMaximumIdentifiers.
                                        bool add = import.ImportAdapter.DT.Rows.Count < Licences.MirMaximumIdentifiers;
                                        List<string> notes = new List<string>();
                                        // One note string is collected per configured MIR note, in
                                        // the order of Poznamky.notes.MIR, each read from the
                                        // column named by the note's NAME.
                                        foreach (var item in Poznamky.notes.MIR)
                                        {
                                            notes.Add(Rows[item.NAME].ToString());
                                        }

                                        int add_result = import.ImportAdapter.AddOrUpdate(Rows["IC"].ToString(), Rows["NAZEV"].ToString(), Rows["ADRESA"].ToString(), Rows["USERSYS"].ToString(), Rows["POZNAMKA"].ToString(), Rows["RC"].ToString(), Rows["JMENO"].ToString(), Rows["PRIJMENI"].ToString(), Rows["DATUMNAROZENI"].ToString(), import.IDSkupinySubjektu.ToString(), add, notes);

                                        // Only result 1 is counted as a new identifier. Result -1
                                        // is reported with the row's IC, and any other result is
                                        // neither counted nor reported.
                                        if (add_result == 1) counter++;
                                        else if (add_result == -1)
                                        {
                                            ProblemInModule(ModuleProblemEnum.BadIdentifierFormat, ModuleProblemModuleNameEnum.ModuleImportFileMIR, ModuleProblemSeverityEnum.Information, string.Format("IČ: {0} se nepodařilo importovat, kvůli špatnému formátu.", Rows["IC"].ToString()));
                                        }
                                    }
                                    import.ImportAdapter.Update();
                                    // For the same group, the results-clearing call runs before
                                    // ClearNotImported.
                                    if (import.removeNotImportedSubjects)
                                    {
                                        if (import.removeNotImportedSubjectsAlsoResults)
                                        {
                                            import.ImportAdapter.ClearNotImportedAlsoResults(import.IDSkupinySubjektu);
                                        }
                                        import.ImportAdapter.ClearNotImported(import.IDSkupinySubjektu);
                                    }

                                    // Reports, after the clear steps, how many rows AddOrUpdate
                                    // returned 1 for.
                                    ProblemInModule(ModuleProblemEnum.ImportedSubjects, ModuleProblemModuleNameEnum.ModuleImportFileMIR, ModuleProblemSeverityEnum.Information, string.Format("Importováno {0} nových identifikátorů.", counter));
                                }
                                catch (System.Threading.ThreadAbortException ex)
                                {
                                    // Thread aborts are rethrown instead of being turned into a
                                    // module problem by the general catch below.
                                    throw ex;
                                }
                                catch (Exception ex)
                                {
                                    // Any other failure, such as a missing file, a missing column
                                    // or an adapter error, is reported as FileNotFound with Error
                                    // severity and the exception message.
                                    ProblemInModule(ModuleProblemEnum.FileNotFound, ModuleProblemModuleNameEnum.ModuleImportFileMIR, ModuleProblemSeverityEnum.Error, ex.Message);
                                }
                            }
                            else
                            {
                                ProblemInModule(ModuleProblemEnum.SkupinaNotExist, ModuleProblemModuleNameEnum.ModuleImportFileMIR, ModuleProblemSeverityEnum.Warning, string.Format("V profilu {0} je vyplněna skupina {1}, která neexistuje.", Row["NAZEV"], import.IDSkupinySubjektu));
                            }
                        }
                        else if (file.Substring(file.Length - 3).ToLower() == "xml")
                        {
                            // XML profiles get no processing and no report here, although they
                            // already used a licence slot.
                            continue;
                        }
                        else
                        {

                            // Any extension other than csv or xml yields a warning, and the
                            // profile is not imported.
                            ProblemInModule(ModuleProblemEnum.BadFileType, ModuleProblemModuleNameEnum.ModuleImportFileMIR, ModuleProblemSeverityEnum.Warning, string.Format("Nebyl zadán správný typ souboru."));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks the database-import profile rows, runs each admitted profile's optional
        /// pre-statement and select query, and imports the returned rows into the profile's SKUPINA
        /// group. Unlike the file import, an adapter that cannot load groups ends the whole method.
        /// </summary>
        private static void Modul2_Start()
        {
            // Set before any profile is read, so the shared state shows the database-import phase
            // even when the profile table is empty.
            EventsUpdateState = EventsUpdateStateEnum.Modul2_MIR;

            MIRModuleImportDatabaseProfilesAdapter profilesAdapter = new MIRModuleImportDatabaseProfilesAdapter();

            int licenceCounter = 0;
            foreach (System.Data.DataRow Row in profilesAdapter.Table.Rows)
            {
                // Counts admitted profiles before the group check, so profiles with a missing
                // group also use up one of the MirModuleImportDatabaseMaximumProfiles slots.
                if (licenceCounter < Licences.MirModuleImportDatabaseMaximumProfiles)
                {
                    licenceCounter++;

                    // The DBNull test short-circuits first, so Convert.ToInt32 never receives
                    // DBNull. A null or unknown group leads to the warning in the else branch.
                    if (Row["SKUPINA"] != DBNull.Value && CheckExistSkupina(Convert.ToInt32(Row["SKUPINA"]), Module.ModuleType.IR))
                    {
                        ImportOfSubjectsIR import = new ImportOfSubjectsIR();
                        // When the adapter failed to load groups, it is closed and the method
                        // returns, so the remaining profiles are not processed in this run.
                        if (import.ImportAdapter.errorLoadingGroups)
                        {
                            ProblemInModule(ModuleProblemEnum.ImportedSubjects, ModuleProblemModuleNameEnum.ModuleImportDatabaseMIR, ModuleProblemSeverityEnum.Information, string.Format("Nepodařilo se načíst skupiny identifikátorů."));
                            import.ImportAdapter.Close();
                            return;
                        }
                        // This outer try covers the flags, provider choice and opening the
                        // connection. Failures here are reported as ConnectionProblem.
                        try
                        {
                            import.removeNotImportedSubjects = Row["SMAZ_NEIMPORTOVANE"] != null && Row["SMAZ_NEIMPORTOVANE"] != DBNull.Value && Convert.ToInt32(Row["SMAZ_NEIMPORTOVANE"]) == 1;
                            if (import.removeNotImportedSubjects)
                            {
                                import.removeNotImportedSubjectsAlsoResults = Row["SMAZ_NEIMPORTOVANE_VYSLEDKY"] != null && Row["SMAZ_NEIMPORTOVANE_VYSLEDKY"] != DBNull.Value && Convert.ToInt32(Row["SMAZ_NEIMPORTOVANE_VYSLEDKY"]) == 1;
                            }

                            IDbConnection connection = null;
                            IDbCommand command = null;
                            IDbDataAdapter dataAdapter = null;

                            // The connection type selects the provider. Types 0 (OleDb) and 1
                            // (ODBC) get their connection built from the profile row by
                            // ConnectToDatabase. Type 2 is SQL Server, with PRIPOJENI_VLASTNI used
                            // as the connection string. Any other value leaves all three variables
                            // null, so Open throws and the outer catch reports it.
                            switch (Convert.ToInt32(Row["PRIPOJENI_TYP_SPOJENI"]))
                            {
                                case 0:
                                    connection = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), Row);
                                    command = new OleDbCommand();
                                    dataAdapter = new OleDbDataAdapter();
                                    break;
                                case 1:
                                    connection = ConnectToDatabase.createConnectionOdbc(new System.Data.Odbc.OdbcConnection(), Row);
                                    command = new System.Data.Odbc.OdbcCommand();
                                    dataAdapter = new System.Data.Odbc.OdbcDataAdapter();
                                    break;
                                case 2:
                                    connection = new System.Data.SqlClient.SqlConnection(Row["PRIPOJENI_VLASTNI"].ToString());
                                    command = new System.Data.SqlClient.SqlCommand();
                                    dataAdapter = new System.Data.SqlClient.SqlDataAdapter();
                                    break;
                            }

                            // Opened outside the inner try, so a failure to open is reported by
                            // the outer catch as a connection problem.
                            connection.Open();
                            IDbTransaction transaction = null;
                            try
                            {
                                //COMMAND
                                command.Connection = connection;
                                command.Transaction = null;

                                // An optional pre-statement runs as a non-query in its own
                                // transaction and is committed before the select. Nulling the
                                // transaction after Commit means the catch below rolls back only a
                                // pre-statement that failed before committing. Resetting
                                // command.Transaction lets the select run outside any transaction.
                                if (Row["SQL_TRANSACTION"].ToString().Length > 0)
                                {
                                    transaction = connection.BeginTransaction();
                                    command.CommandText = Row["SQL_TRANSACTION"].ToString();
                                    command.Transaction = transaction;
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                    transaction = null;
                                    command.Transaction = null;
                                }

                                // The select text is built by createCommand from the profile row,
                                // with a flag for whether the app runs as FullDataExtended.
                                command.CommandText = ConnectToDatabase.createCommand(Row, false, AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended);
                                DataSet DS = new System.Data.DataSet();
                                dataAdapter.SelectCommand = command;
                                // Fill loads the whole result into memory and only the first table
                                // is used. The connection is closed right after, so the row loop
                                // below runs without an open connection.
                                dataAdapter.Fill(DS);
                                var dt = DS.Tables[0];
                                connection.Close();

                                int counter = 0;

                                // Maps each configured note index i to the position of a column
                                // named NOTE_i, or -1 if there is none. With three notes and
                                // NOTE_0 at column 9 and NOTE_2 at column 10, the mapping is
                                // [9,-1,10], so a row yields [value at 9, "", value at 10].
                                List<int> notesMapping = new List<int>();
                                for (int i = 0; i < Poznamky.notes.MIR.Count; i++)
                                {
                                    notesMapping.Add(dt.Columns.Contains("NOTE_" + i.ToString()) ? dt.Columns.IndexOf(dt.Columns["NOTE_" + i.ToString()]) : -1);

                                }

                                bool exit = false;

                                // A null or DBNull group maps to 0, although the outer check has
                                // already excluded DBNull.
                                if (import.removeNotImportedSubjects)
                                {
                                    import.ImportAdapter.MarkImportedFromFile((Row["SKUPINA"] == null || Row["SKUPINA"] == DBNull.Value) ? 0 : Convert.ToInt32(Row["SKUPINA"]));
                                }

                                for (int idtRowsIndex = 0; idtRowsIndex < dt.Rows.Count; idtRowsIndex++)
                                {
                                    DataRow Rows = dt.Rows[idtRowsIndex];

                                    // Each field stays an empty string when the result lacks that
                                    // column, so a query may return only a subset of the named
                                    // columns.
                                    string IC = "";
                                    string Nazev = "";
                                    string Adresa = "";
                                    string USERSYS = "";
                                    string Poznamka = "";
                                    string RC = "";
                                    string Jmeno = "";
                                    string Prijmeni = "";
                                    string DatumNarozeni = "";

                                    if (dt.Columns.Contains("IC")) IC = Rows["IC"].ToString();
                                    if (dt.Columns.Contains("NAZEV")) Nazev = Rows["NAZEV"].ToString();
                                    if (dt.Columns.Contains("ADRESA")) Adresa = Rows["ADRESA"].ToString();
                                    if (dt.Columns.Contains("USERSYS")) USERSYS = Rows["USERSYS"].ToString();
                                    if (dt.Columns.Contains("POZNAMKA")) Poznamka = Rows["POZNAMKA"].ToString();
                                    if (dt.Columns.Contains("RC")) RC = Rows["RC"].ToString();
                                    if (dt.Columns.Contains("JMENO")) Jmeno = Rows["JMENO"].ToString();
                                    if (dt.Columns.Contains("PRIJMENI")) Prijmeni = Rows["PRIJMENI"].ToString();
                                    if (dt.Columns.Contains("DATUMNAROZENI")) DatumNarozeni = Rows["DATUMNAROZENI"].ToString();

                                    // Outside extended mode, a row is imported only when IC is
                                    // non-empty. In extended mode, any non-empty IC, RC, NAZEV,
                                    // PRIJMENI, JMENO or DATUMNAROZENI is enough. Rows that fail
                                    // this test are skipped without a report and are not counted.
                                    if ((AppSettings.AppType != AppSettings.AppTypeEnum.FullDataExtended && IC.Length > 0) || (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended && ((IC.Length > 0 || RC.Length > 0 || Nazev.Length > 0 || Prijmeni.Length > 0 || Jmeno.Length > 0) || DatumNarozeni.Length > 0)))
                                    {
                                        DateTime importStartTime = DateTime.Now;

                                        // Re-evaluated for every row against the adapter table's
                                        // current row count, as in the file import.
                                        bool add = import.ImportAdapter.DT.Rows.Count < Licences.MirMaximumIdentifiers;

                                        List<string> notes = new List<string>();

                                        foreach (var position in notesMapping) notes.Add(position > -1 ? Rows[position].ToString() : "");
                                        // The group is passed as the profile's SKUPINA value
                                        // converted to text.
                                        int add_result = import.ImportAdapter.AddOrUpdate(IC, Nazev, Adresa, USERSYS, Poznamka, RC, Jmeno, Prijmeni, DatumNarozeni, Row["SKUPINA"].ToString(), add, notes);
                                        notes.Clear();
                                        notes = null;

                                        var time = DateTime.Now - importStartTime;

                                        // Collection is forced at row indexes 0, 100, 200 and so
                                        // on, but only when that row passed the filter above.
                                        if (idtRowsIndex % 100 == 0)
                                        {
                                            GC.Collect();
                                        }

                                        // Result 1 is counted and result -1 is reported as
                                        // information. Result -100 reports the adapter's error
                                        // text with Error severity, sets exit and stops the row
                                        // loop.
                                        if (add_result == 1) counter++;
                                        else if (add_result == -1)
                                        {
                                            ProblemInModule(ModuleProblemEnum.BadIdentifierFormat, ModuleProblemModuleNameEnum.ModuleImportDatabaseMIR, ModuleProblemSeverityEnum.Information, string.Format("IČ: {0} se nepodařilo importovat, kvůli špatnému formátu.", IC));
                                        }
                                        else if (add_result == -100)
                                        {
                                            ProblemInModule(ModuleProblemEnum.ImportedSubjects, ModuleProblemModuleNameEnum.ModuleImportDatabaseMIR, ModuleProblemSeverityEnum.Error, string.Format("Nepodařilo se vykonat import. Chyba: " + import.ImportAdapter.error, IC));
                                            exit = true;
                                            break;
                                        }
                                    }
                                    IC = null;
                                    Nazev = null;
                                    Adresa = null;
                                    USERSYS = null;
                                    Poznamka = null;
                                    RC = null;
                                    Jmeno = null;
                                    Prijmeni = null;
                                    DatumNarozeni = null;
                                }

                                // After a -100 result, Update, the clear steps and the summary
                                // message are all skipped for this profile.
                                if (!exit)
                                {
                                    import.ImportAdapter.Update();
                                    if (import.removeNotImportedSubjects)
                                    {
                                        if (import.removeNotImportedSubjectsAlsoResults)
                                        {
                                            import.ImportAdapter.ClearNotImportedAlsoResults((Row["SKUPINA"] == null || Row["SKUPINA"] == DBNull.Value) ? 0 : Convert.ToInt32(Row["SKUPINA"]));
                                        }
                                        import.ImportAdapter.ClearNotImported((Row["SKUPINA"] == null || Row["SKUPINA"] == DBNull.Value) ? 0 : Convert.ToInt32(Row["SKUPINA"]));
                                    }
                                    ProblemInModule(ModuleProblemEnum.ImportedSubjects, ModuleProblemModuleNameEnum.ModuleImportDatabaseMIR, ModuleProblemSeverityEnum.Information, string.Format("Importováno {0} nových identifikátorů.", counter));
                                }
                            }
                            catch (System.Threading.ThreadAbortException ex)
                            {
                                throw ex;
                            }
                            catch (Exception ex)
                            {
                                // A rollback is attempted only while the pre-statement's
                                // transaction is still uncommitted. Errors from the rollback
                                // itself are ignored, so the original exception message is the one
                                // reported.
                                if (transaction != null)
                                {
                                    try { transaction.Rollback(); }
                                    catch (Exception) { }
                                }
                                // Failures in the pre-statement, the select or the row processing
                                // are reported as a ConnectionCommandProblem warning.
                                ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleImportDatabaseMIR, ModuleProblemSeverityEnum.Warning, string.Format("Nepodařilo se provést dotaz na databázi: " + ex.Message));
                            }
                            finally
                            {
                                // Runs on both success and failure paths, after the explicit Close
                                // on the success path.
                                connection.Dispose();
                            }
                        }
                        catch (System.Threading.ThreadAbortException ex)
                        {
                            // Thread aborts are rethrown instead of being reported as connection
                            // problems by the catch below.
                            throw ex;
                        }
                        catch (Exception ex)
                        {
                            // Failures before or during opening, including a connection type that
                            // cannot be converted to int, are reported as a ConnectionProblem
                            // warning.
                            ProblemInModule(ModuleProblemEnum.ConnectionProblem, ModuleProblemModuleNameEnum.ModuleImportDatabaseMIR, ModuleProblemSeverityEnum.Warning, string.Format("Spojení nebylo navázáno: " + ex.Message));
                        }
                    }
                    else
                    {
                        // The warning shows the profile's NAZEV and the raw SKUPINA value, which
                        // prints as empty when it is DBNull.
                        ProblemInModule(ModuleProblemEnum.SkupinaNotExist, ModuleProblemModuleNameEnum.ModuleImportDatabaseMIR, ModuleProblemSeverityEnum.Warning, string.Format("V profilu {0} je vyplněna skupina {1}, která neexistuje.", Row["NAZEV"], Row["SKUPINA"]));
                    }
                }
            }
        }
        #endregion
    }
}
