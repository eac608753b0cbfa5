/*
 * Keeps a local parser DLL and its constants XML in step with the server, carries out server
 * commands to clear DPH data, and imports monitored DPH subjects from file and database profiles.
 * CheckAdisModule and CheckDphDataDelete call web service endpoints and send Registration.UserName
 * and syleLinServer.HASH with every request. Modul1_DPH_Start and Modul2_DPH_Start each set the
 * shared EventsUpdateState and walk their profile table up to the licensed profile count. Each of
 * them passes every source row to ImportAdapter.AddOrUpdate and then saves the batch with one
 * Update call. Import results and failures are reported through ProblemInModule rather than
 * thrown, and ThreadAbortException is passed on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using log4net.DateFormatter;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Runtime;
using System.Threading;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ComponentModel.DataAnnotations;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Forms;
using System.Data.SqlClient;
using log4net;
using Monitoring.Adapters;

using System.Xml.Serialization;
using System.Xml;
using System.Security.Policy;

using Common;
using Monitoring.WinForms.Modules;

namespace Monitoring
{
    public partial class EventsUpdate
    {
        /// <summary>
        /// Decides whether the parser DLL or its constants XML must be fetched, downloads what is
        /// needed, and, when the DLL was due, raises UpdateAdisNeeded and stops event updates. A
        /// missing local file forces its download without asking the server; only when both files
        /// exist does the server decide.
        /// </summary>
        private static void CheckAdisModule()
        {
            string adisModuleFileName = Files.ExecutionDirectory + "\\ADISREGParser.dll";
            // The new DLL is written under a separate name beside the current one, so the existing
            // DLL file is never overwritten by this method.
            string adisModuleUpdateFileName = Files.ExecutionDirectory + "\\ADISREGParser.update.dll";
            string adisXmldFileName = Files.ExecutionDirectory + "\\ADISREGParserConstats.xml";

            bool Update_DLL_Needed = false;
            bool Update_Constats_Needed = false;

            if (!File.Exists(adisModuleFileName))
            {
                Update_DLL_Needed = true;
            }
            if (!File.Exists(adisXmldFileName))
            {
                Update_Constats_Needed = true;
            }

            if (!Update_DLL_Needed && !Update_Constats_Needed)
            {
                // The server gets the DLL file version and the XML creation time to compare.
                // CreationTime is turned into text with the current culture's date format.
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(adisModuleFileName);
                FileInfo fiInfo = new FileInfo(adisXmldFileName);

                string param = "USERNAME=" + Monitoring.Registration.UserName +
                  "&HASH=" + syleLinServer.HASH +
                  "&Version=" + fvi.FileVersion +
                  "&XmlDateCreation=" + fiInfo.CreationTime;
                // PostRequest returns the response body. An empty string skips the check and
                // leaves both flags false, so nothing is downloaded.
                string xml = Communications.PostRequest(Communications.Server_syleLin + "ADIS.asmx/CheckAdisModule", param, true);
                if (xml.Length > 0)
                {
                    XmlDocument xd = new XmlDocument();
                    xd.LoadXml(xml);
                    // The root element text holds two flags separated by ';', the DLL first and
                    // the XML second. For example, "1;0" marks only the DLL for download, and any
                    // value other than "1" means no download.
                    string[] results = xd.DocumentElement.InnerText.Split(';');
                    if (results[0].Equals("1"))
                    {
                        Update_DLL_Needed = true;
                    }
                    if (results[1].Equals("1"))
                    {
                        Update_Constats_Needed = true;
                    }
                }
            }

            if (Update_DLL_Needed)
            {
                string param = "USERNAME=" + Monitoring.Registration.UserName + "&HASH=" + syleLinServer.HASH;

                WebResponse response = Communications.PostRequestResponse(Communications.Server_syleLin + "ADIS.asmx/GetAdisModule", param, true);
                // ContentLength is 0 for an empty body and -1 when the length is not announced. In
                // either case nothing is written and the old files stay as they are.
                if (response.ContentLength > 0)
                {
                    Stream output = response.GetResponseStream();
                    // FileMode.CreateNew throws if the target already exists, so an update file
                    // left from an earlier run is removed first.
                    if (File.Exists(adisModuleUpdateFileName))
                        File.Delete(adisModuleUpdateFileName);
                    using (FileStream writeStream = new FileStream(adisModuleUpdateFileName, FileMode.CreateNew, FileAccess.Write))
                    {
                        while (true)
                        {
                            // Copies the response in 4096-byte chunks until Read returns 0, which
                            // marks the end of the stream.
                            byte[] buffer = new byte[4096];
                            int sz = output.Read(buffer, 0, 4096);
                            if (sz > 0)
                                writeStream.Write(buffer, 0, sz);
                            else if (sz == 0)
                                break;
                        }
                    }
                }
            }

            if (Update_Constats_Needed)
            {
                string param = "USERNAME=" + Monitoring.Registration.UserName + "&HASH=" + syleLinServer.HASH;

                WebResponse response = Communications.PostRequestResponse(Communications.Server_syleLin + "ADIS.asmx/GetAdisXml", param, true);
                if (response.ContentLength > 0)
                {
                    // The current XML is deleted before writing because CreateNew refuses an
                    // existing file. From here until the copy finishes, no complete constants file
                    // is on disk.
                    File.Delete(adisXmldFileName);
                    Stream output = response.GetResponseStream();
                    using (FileStream writeStream = new FileStream(adisXmldFileName, FileMode.CreateNew, FileAccess.Write))
                    {
                        while (true)
                        {
                            byte[] buffer = new byte[4096];
                            int sz = output.Read(buffer, 0, 4096);
                            if (sz > 0)
                                writeStream.Write(buffer, 0, sz);
                            else if (sz == 0)
                                break;
                        }
                    }
                }
            }


            // Runs after both downloads, so a new XML is already written before listeners are
            // told. The flag alone decides this, whether or not a DLL body was received.
            if (Update_DLL_Needed)
            {
                // The null check skips raising the event when it has no subscribers.
                if(UpdateAdisNeeded != null)
                    UpdateAdisNeeded();
                StopEventsUpdate();
            }
        }

        /// <summary>
        /// Asks the server whether local DPH data should be wiped or the last-update stamps reset,
        /// performs each requested action, and confirms each one back with Type=Data or
        /// Type=LastUpdate. Returns true if at least one confirmation was accepted. A failed DELETE
        /// or UPDATE throws; a failed first request is logged to CommonErrors and sets ErrorCommon.
        /// </summary>
        public static bool CheckDphDataDelete()
        {
            bool success = false;
            XmlDocument result = Communications.PostRequestWebService(Communications.Server_syleLin + "DataService.asmx/GetDataDphDelete", "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH, true);
            XmlWebServiceMessage wsmRes = new XmlWebServiceMessage(result);
            if (wsmRes.State == XmlWebServiceMessage.StateEnum.OK)
            {
                string res = wsmRes.Message;
                // The message holds two 'name=value' parts separated by ';', and only the text
                // after the first '=' of each part is kept. For example, "A=1;B=True" gives "1"
                // and "True".
                string cmdDeleteSubj = res.Split(';')[0].Substring(res.Split(';')[0].IndexOf("=") + 1);
                string cmdNewLastUpdate = res.Split(';')[1].Substring(res.Split(';')[1].IndexOf("=") + 1);

                // All ADODB and OLE DB connections are closed before either command is checked, so
                // no open connection holds the tables while they are emptied or updated.
                AdodbConnections.CloseAllConnections();
                OledbConnectionClass.CloseAllConnections();

                // Both "1" and a case-insensitive "True" count as a request; any other value
                // leaves the tables alone.
                if (cmdDeleteSubj.Equals("1") || cmdDeleteSubj.Equals("True", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Subjects, accounts and results are emptied in this order. The first DELETE
                    // that fails throws, leaving any tables already cleared empty and the server
                    // unconfirmed.
                    DatabaseResult result1 = DBMonitoring.VysledkyDPH.ExecuteNonQuery("DELETE FROM SubjektyDPH");
                    if (result1.State == DatabaseResult.StateEnum.Failed) throw new Exception(String.Format("Cannot delete SubjektyDPH, CheckDphDataDelete(), {0}", result1.Exception.Message));
                    result1 = DBMonitoring.VysledkyDPH.ExecuteNonQuery("DELETE FROM UctyDPH");
                    if (result1.State == DatabaseResult.StateEnum.Failed) throw new Exception(String.Format("Cannot delete UctyDPH, CheckDphDataDelete(), {0}", result1.Exception.Message));
                    result1 = DBMonitoring.VysledkyDPH.ExecuteNonQuery("DELETE FROM VysledkyDPH");
                    if (result1.State == DatabaseResult.StateEnum.Failed) throw new Exception(String.Format("Cannot delete VysledkyDPH, CheckDphDataDelete(), {0}", result1.Exception.Message));

                    // The confirmation is sent only after all three deletes succeeded. A rejected
                    // confirmation shows a message box and leaves success unchanged.
                    result = Communications.PostRequestWebService(Communications.Server_syleLin + "DataService.asmx/SetDataDphDelete", "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH + "&Type=Data", false);
                    wsmRes = new XmlWebServiceMessage(result);
                    if (wsmRes.State != XmlWebServiceMessage.StateEnum.OK)
                    {
                        MessageBox.Show(String.Format("Nepodařilo se potvrdit úpravu dat SubjektyDPH, {0}", "Změna příkazu úprava dat modulu DPH, " + wsmRes.State.ToString()), "Změna příkazu úprava dat modulu DPH");
                    }
                    else
                    {
                        success = true;
                    }
                }

                if (cmdNewLastUpdate.Equals("1") || cmdNewLastUpdate.Equals("True", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Sets both stamps to NULL for every row of SledovaneSubjektyDPH, since the
                    // statement has no WHERE clause.
                    DatabaseResult result1 = DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery("UPDATE SledovaneSubjektyDPH SET LAST_UPDATE = NULL, LAST_UPDATE_HTML = NULL");
                    if (result1.State == DatabaseResult.StateEnum.Failed) throw new Exception(String.Format("Cannot delete update lastUpdate to NULL, CheckDphDataDelete(), {0}", result1.Exception.Message));

                    result = Communications.PostRequestWebService(Communications.Server_syleLin + "DataService.asmx/SetDataDphDelete", "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH + "&Type=LastUpdate", false);
                    wsmRes = new XmlWebServiceMessage(result);
                    if (wsmRes.State != XmlWebServiceMessage.StateEnum.OK)
                    {
                        MessageBox.Show(String.Format("Nepodařilo se potvrdit úpravu dat SledovaneSubjektyDPH, {0}", "Změna příkazu úprava dat modulu DPH, " + wsmRes.State.ToString()), "Změna příkazu úprava dat modulu DPH");
                    }
                    else
                    {
                        // success becomes true if either confirmation is accepted, so true does
                        // not mean both requested actions were confirmed.
                        success = true;
                    }
                }
            }
            else
            {
                // A non-OK state from the first request is recorded as a common error and switches
                // the shared EventsUpdateState to ErrorCommon. The method then returns false.
                CommonErrors.Add(new CommonErrorInfo("Kontrola příkazu smazání datových souborů", new Exception("Kontrola příkazu smazání datových souborů, " + wsmRes.State.ToString())));
                EventsUpdateState = EventsUpdateStateEnum.ErrorCommon;
            }
            return success;
        }

        #region "Modul1_DPH_Start"

        /// <summary>
        /// Imports DPH subjects from each file profile row, up to
        /// Licences.DPHModuleImportMaximumProfiles profiles. For a CSV file, STRUKTURA_CSV is split
        /// into column positions, the group is checked with CheckExistSkupina, and each CSV row
        /// goes to AddOrUpdate before one Update saves the batch. XML files are accepted, but
        /// nothing is done with them.
        /// </summary>
        private static void Modul1_DPH_Start()
        {
            EventsUpdateState = EventsUpdateStateEnum.Modul1_DPH;
            MIRModuleImportFileProfilesAdapterDPH IFPAdapter = new MIRModuleImportFileProfilesAdapterDPH();
            int countImportProfile = 0;
            foreach (DataRow importFileProfileRow in IFPAdapter.Table.Rows)
            {
                // Profiles past the licence limit are skipped without a report. The counter also
                // counts profiles whose file name is too short or whose type is not CSV.
                if (countImportProfile < Licences.DPHModuleImportMaximumProfiles)
                {
                    countImportProfile++;

                    ImportOfSubjectsDPH ISADPH = new ImportOfSubjectsDPH();
                    // A name of four characters or fewer is skipped without any report.
                    if (importFileProfileRow["SOUBOR"].ToString().Length > 4)
                    {
                        string fileName = importFileProfileRow["SOUBOR"].ToString();
                        // The type comes from the last three characters, compared without regard
                        // to case. For example, "subj.CSV" gives "csv".
                        if (fileName.Substring(fileName.Length - 3).ToLower() == "csv")
                        {
                            // STRUKTURA_CSV is a ';' list of positions: 0 IC, 1 DIC, 2 NAZEV, 3
                            // ADRESA, 4 USERSYS, 5 POZNAMKA, 6 group id, and 8 to 11 the bank
                            // fields. An optional field 12 is JSON, and the last field, wherever
                            // it falls, is tried as a boolean. Position 7 is not read. Positions
                            // up to 11 are read without a length check, so at least 12 fields are
                            // expected.
                            string[] csvStructure = importFileProfileRow["STRUKTURA_CSV"].ToString().Split(';');
                            ISADPH.FileType = FileTypeEnumDPH.CSV;
                            ISADPH.Csv.CsvSettings.Path = fileName;
                            ISADPH.Csv.CsvSettings.UseSplitter = true;
                            ISADPH.Csv.CsvSettings.Splitter = ';';
                            ISADPH.Csv.CsvSettings.UseTextQuantifier = false;
                            bool csvFirstRowIsColumnName;
                            // The parsed boolean is stored negated, so "True" sets
                            // IsFirstRowColumnName to false and "False" sets it to true. An
                            // unparsable value gives false.
                            if (Boolean.TryParse(csvStructure[csvStructure.Length - 1], out csvFirstRowIsColumnName))
                            {
                                ISADPH.Csv.CsvSettings.IsFirstRowColumnName = !csvFirstRowIsColumnName;
                            }
                            else
                            {
                                ISADPH.Csv.CsvSettings.IsFirstRowColumnName = false;
                            }

                            double value;
                            // Each position is parsed as a double with the current culture and
                            // truncated by the cast, so "3" gives 3. An empty or non-numeric field
                            // gives -1.
                            if (Double.TryParse(csvStructure[0], out value))
                            {
                                ISADPH.Csv.Column_1_IC = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_1_IC = -1;
                            }
                            if (Double.TryParse(csvStructure[1], out value))
                            {
                                ISADPH.Csv.Column_6_DIC = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_6_DIC = -1;
                            }
                            if (Double.TryParse(csvStructure[2], out value))
                            {
                                ISADPH.Csv.Column_2_NAZEV = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_2_NAZEV = -1;
                            }
                            if (Double.TryParse(csvStructure[3], out value))
                            {
                                ISADPH.Csv.Column_3_ADRESA = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_3_ADRESA = -1;
                            }
                            if (Double.TryParse(csvStructure[4], out value))
                            {
                                ISADPH.Csv.Column_4_USERSYS = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_4_USERSYS = -1;
                            }
                            if (Double.TryParse(csvStructure[5], out value))
                            {
                                ISADPH.Csv.Column_5_POZNAMKA = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_5_POZNAMKA = -1;
                            }
                            // The group id comes from the structure string, not from a profile
                            // column, and is checked by CheckExistSkupina below.
                            if (Double.TryParse(csvStructure[6], out value))
                            {
                                ISADPH.IDSkupinySubjektu = (Int32)value;
                            }
                            else
                            {
                                ISADPH.IDSkupinySubjektu = -1;
                            }
                            if (Double.TryParse(csvStructure[8], out value))
                            {
                                ISADPH.Csv.Column_7_PREDCISLI = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_7_PREDCISLI = -1;
                            }
                            if (Double.TryParse(csvStructure[9], out value))
                            {
                                ISADPH.Csv.Column_8_CISLO = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_8_CISLO = -1;
                            }
                            if (Double.TryParse(csvStructure[10], out value))
                            {
                                ISADPH.Csv.Column_9_KODBANKY = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_9_KODBANKY = -1;
                            }
                            if (Double.TryParse(csvStructure[11], out value))
                            {
                                ISADPH.Csv.Column_10_UCET = (Int32)value;
                            }
                            else
                            {
                                ISADPH.Csv.Column_10_UCET = -1;
                            }

                            // A 13th field is deserialized as a JSON list of ints, such as
                            // "[4,5]". With only 12 fields the mapping is an empty list.
                            if (csvStructure.Length >= 13)
                            {
                                ISADPH.Csv.notesMapping = JsonHelper.JsonDeserialize<List<int>>(csvStructure[12]);
                            }
                            else
                            {
                                ISADPH.Csv.notesMapping = new List<int>();
                            }

                            if (CheckExistSkupina(ISADPH.IDSkupinySubjektu, Monitoring.Module.ModuleType.DPH))
                            {
                                try
                                {
                                    // Any exception from here to the end of the batch, including a
                                    // file that cannot be read, is reported as FileNotFound with
                                    // Error severity.
                                    ISADPH.Csv.ReloadFile(0);
                                    DataTable monSubjDPH = ISADPH.Csv.GetDataTable();
                                    using (monSubjDPH)
                                    {
                                        int CountNewImportedSubj = 0;
                                        foreach (DataRow subj in monSubjDPH.Rows)
                                        {
                                            // Spaces are removed from the DIC before it is used,
                                            // so "12 34" becomes "1234".
                                            string dic = subj["DIC"].ToString().Replace(" ", "");

                                            // Checked again for each row against the rows already
                                            // in the adapter. Once the table reaches
                                            // Licences.MDPHMaximumIdentifiers rows, later rows are
                                            // passed with withinLimit false.
                                            bool withinLimit = ISADPH.ImportAdapter.DT.Rows.Count < Licences.MDPHMaximumIdentifiers;

                                            List<String> notesList = new List<string>();
                                            // Reads one note value for each entry of
                                            // Poznamky.notes.MNP, using that entry's NAME as the
                                            // column. The CSV table must contain every such
                                            // column, or the indexer throws.
                                            foreach (Col column in Poznamky.notes.MNP)
                                            {
                                                notesList.Add(subj[column.NAME].ToString());
                                            }

                                            string ic = subj["IC"].ToString();
                                            string nazev = subj["NAZEV"].ToString();
                                            string adresa = subj["ADRESA"].ToString();
                                            string usersys = subj["USERSYS"].ToString();
                                            string poznamka = subj["POZNAMKA"].ToString();
                                            string bankAccount = subj["UCET"].ToString();
                                            string prefixAccuNumber = subj["PREDCISLI"].ToString();
                                            string accuNumber = subj["CISLO"].ToString();
                                            string bankCode = subj["KODBANKY"].ToString();

                                            // A return of 1 counts a newly added identifier and -1
                                            // reports a rejected format. Other values are neither
                                            // counted nor reported.
                                            int cisloRadku = ISADPH.ImportAdapter.AddOrUpdate(ic, dic, nazev, adresa, usersys, poznamka, ISADPH.IDSkupinySubjektu.ToString(), bankAccount, prefixAccuNumber, accuNumber, bankCode, withinLimit, "", notesList);

                                            if (cisloRadku == 1)
                                            {
                                                CountNewImportedSubj++;
                                            }
                                            else if (cisloRadku == -1)
                                            {
                                                ProblemInModule(ModuleProblemEnum.BadIdentifierFormat, ModuleProblemModuleNameEnum.ModuleImportFileDPH, ModuleProblemSeverityEnum.Information, string.Format("DIČ: {0} se nepodařilo importovat, kvůli špatnému formátu.", dic));
                                            }

                                            notesList = null;
                                        }
                                        // One Update after the loop saves every row added or
                                        // changed for this profile. If a row throws first, Update
                                        // is not reached for this profile.
                                        ISADPH.ImportAdapter.Update();
                                        ProblemInModule(ModuleProblemEnum.ImportedSubjects, ModuleProblemModuleNameEnum.ModuleImportFileDPH, ModuleProblemSeverityEnum.Information, string.Format("Importováno {0} nových identifikátorů.", CountNewImportedSubj));
                                    }
                                }
                                catch (ThreadAbortException threadEx)
                                {
                                    // Caught apart from other exceptions, so a thread abort is
                                    // rethrown instead of being reported as an import problem by
                                    // the handler below.
                                    throw threadEx;
                                }
                                catch (Exception ex)
                                {
                                    ProblemInModule(ModuleProblemEnum.FileNotFound, ModuleProblemModuleNameEnum.ModuleImportFileDPH, ModuleProblemSeverityEnum.Error, ex.Message);
                                }
                            }
                            else
                            {
                                // A missing group stops only this profile; the remaining profiles
                                // are still processed.
                                ProblemInModule(ModuleProblemEnum.SkupinaNotExist, ModuleProblemModuleNameEnum.ModuleImportFileDPH, ModuleProblemSeverityEnum.Warning, string.Format("V profilu {0} je vyplněna skupina {1}, která neexistuje.", importFileProfileRow["NAZEV"], ISADPH.IDSkupinySubjektu));
                            }
                        }
                        else if (fileName.Substring(fileName.Length - 3).ToLower() == "xml")
                        {
                        }
                        else
                        {
                            // Any extension other than csv or xml gets a warning, and the profile
                            // is skipped.
                            ProblemInModule(ModuleProblemEnum.BadFileType, ModuleProblemModuleNameEnum.ModuleImportFileDPH, ModuleProblemSeverityEnum.Warning, string.Format("Nebyl zadán správný typ souboru.", new object[] { }));
                        }
                    }
                }
            }
        }

        #endregion

        #region "Modul2_DPH_Start"

        /// <summary>
        /// Imports DPH subjects from each database profile row, up to the licensed profile count,
        /// over an OLE DB, ODBC or SqlClient connection chosen by PRIPOJENI_TYP_SPOJENI. An
        /// optional SQL_TRANSACTION statement is run and committed first. Then the query from
        /// ConnectToDatabase.createCommand fills a DataSet, and its first table is imported row by
        /// row. Query errors and connection errors are reported as separate problem kinds.
        /// </summary>
        private static void Modul2_DPH_Start()
        {
            EventsUpdateState = EventsUpdateStateEnum.Modul2_DPH;
            MIRModuleImportDatabaseProfilesAdapterDPH IDPAdapter = new MIRModuleImportDatabaseProfilesAdapterDPH();
            int countImportProfile = 0;
            foreach (DataRow importDatabaseProfileRow in IDPAdapter.Table.Rows)
            {
                if(countImportProfile < Licences.DPHModuleImportMaximumProfiles)
                {
                    countImportProfile++;

                    // SKUPINA must be non-null and name an existing DPH group; otherwise the
                    // profile is reported and skipped. Such a profile still uses up one licensed
                    // profile slot.
                    if (importDatabaseProfileRow["SKUPINA"] != DBNull.Value && CheckExistSkupina(Convert.ToInt32(importDatabaseProfileRow["SKUPINA"]), Monitoring.Module.ModuleType.DPH))
                    {
                        ImportOfSubjectsDPH ISADPH = new ImportOfSubjectsDPH();
                        try
                        {
                            IDbConnection dbConnection = null;
                            IDbCommand dbCommand = null;
                            IDbDataAdapter dbAdapter = null;

                            // The connection type picks the matching connection, command and
                            // adapter classes, so all three belong to one provider.
                            switch (Convert.ToInt32(importDatabaseProfileRow["PRIPOJENI_TYP_SPOJENI"]))
                            {
                                case (int)ConnectionTypeEnum.OleDb:
                                    dbConnection = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), importDatabaseProfileRow);
                                    dbCommand = new OleDbCommand();
                                    dbAdapter = new OleDbDataAdapter();
                                    break;
                                case (int)ConnectionTypeEnum.Odbc:
                                    dbConnection = ConnectToDatabase.createConnectionOdbc(new OdbcConnection(), importDatabaseProfileRow);
                                    dbCommand = new OdbcCommand();
                                    dbAdapter = new OdbcDataAdapter();
                                    break;
                                case (int)ConnectionTypeEnum.OwnConnectionString:
                                    dbConnection = new SqlConnection(importDatabaseProfileRow["PRIPOJENI_VLASTNI"].ToString());
                                    dbCommand = new SqlCommand();
                                    dbAdapter = new SqlDataAdapter();
                                    break;
                            }

                            // Opening is covered only by the outer try, so a failure here is
                            // reported as ConnectionProblem rather than as a query problem.
                            dbConnection.Open();
                            IDbTransaction dbTransaction = null;

                            try
                            {
                                dbCommand.Connection = dbConnection;
                                dbCommand.Transaction = null;

                                // A non-empty SQL_TRANSACTION runs in its own transaction and is
                                // committed before the select. dbTransaction is reset to null
                                // after Commit, so the catch below rolls back only a transaction
                                // that was not committed.
                                if (importDatabaseProfileRow["SQL_TRANSACTION"].ToString().Length > 0)
                                {
                                    dbTransaction = dbConnection.BeginTransaction();
                                    dbCommand.CommandText = importDatabaseProfileRow["SQL_TRANSACTION"].ToString();
                                    dbCommand.Transaction = dbTransaction;
                                    dbCommand.ExecuteNonQuery();
                                    dbTransaction.Commit();
                                    dbTransaction = null;
                                }
                                dbCommand.CommandText = ConnectToDatabase.createCommand(importDatabaseProfileRow, true, false);
                                DataSet dataSet = new DataSet();
                                dbAdapter.SelectCommand = dbCommand;

                                // Fill runs the select, and only the first result table is
                                // imported.
                                dbAdapter.Fill(dataSet);
                                DataTable subjekty = dataSet.Tables[0];

                                using (dataSet)
                                {
                                    using (subjekty)
                                    {
                                        int CountNewImportedSubj = 0;

                                        List<int> columns = new List<int>();

                                        // Looks up a result column named NOTE_0, NOTE_1 and so on
                                        // for each defined note. With three notes and only NOTE_0
                                        // and NOTE_2 returned, columns holds those two indexes
                                        // with -1 between them, which later gives an empty second
                                        // note.
                                        for (int i = 0; i < Poznamky.notes.MNP.Count; i++)
                                        {
                                            columns.Add(subjekty.Columns.Contains("NOTE_" + i) ? subjekty.Columns.IndexOf(subjekty.Columns["NOTE_" + i]) : -1);
                                        }

                                        foreach (DataRow subj in subjekty.Rows)
                                        {
                                            string ic = "";
                                            string dic = "";
                                            string nazev = "";
                                            string adresa = "";
                                            string usersys = "";
                                            string poznamka = "";

                                            string bankAccount = "";
                                            string bankCode = "";
                                            string prefixAccuNumber = "";
                                            string accuNumber = "";

                                            // Every field is optional in the query result, and a
                                            // missing column leaves its value as an empty string.
                                            if (subjekty.Columns.Contains("IC")) ic = subj["IC"].ToString();
                                            if (subjekty.Columns.Contains("DIC")) dic = subj["DIC"].ToString().Replace(" ", "");
                                            if (subjekty.Columns.Contains("NAZEV")) nazev = subj["NAZEV"].ToString();
                                            if (subjekty.Columns.Contains("ADRESA")) adresa = subj["ADRESA"].ToString();
                                            if (subjekty.Columns.Contains("USERSYS")) usersys = subj["USERSYS"].ToString();
                                            if (subjekty.Columns.Contains("POZNAMKA")) poznamka = subj["POZNAMKA"].ToString();

                                            if (subjekty.Columns.Contains("UCET")) bankAccount = subj["UCET"].ToString();
                                            if (subjekty.Columns.Contains("PREDCISLI")) prefixAccuNumber = subj["PREDCISLI"].ToString();
                                            if (subjekty.Columns.Contains("CISLO")) accuNumber = subj["CISLO"].ToString();
                                            if (subjekty.Columns.Contains("KODBANKY")) bankCode = subj["KODBANKY"].ToString();

                                            // Rows without a DIC are skipped without a report.
                                            // Because spaces were removed, a DIC made only of
                                            // spaces is skipped too.
                                            if (!dic.Equals(""))
                                            {
                                                bool withinLimit = ISADPH.ImportAdapter.DT.Rows.Count < Licences.MDPHMaximumIdentifiers;

                                                List<String> notesList = new List<string>();
                                                foreach (int column in columns)
                                                {
                                                    notesList.Add(column > -1 ? subj[column].ToString() : "");
                                                }

                                                // Unlike the file import, the group passed here is
                                                // the profile's SKUPINA value as text.
                                                int cisloRadku = ISADPH.ImportAdapter.AddOrUpdate(ic, dic.Replace(" ", ""), nazev, adresa, usersys, poznamka, importDatabaseProfileRow["SKUPINA"].ToString(), bankAccount, prefixAccuNumber, accuNumber, bankCode, withinLimit, "", notesList);

                                                if (cisloRadku == 1)
                                                {
                                                    CountNewImportedSubj++;
                                                }
                                                else if (cisloRadku == -1)
                                                {
                                                    ProblemInModule(ModuleProblemEnum.BadIdentifierFormat, ModuleProblemModuleNameEnum.ModuleImportDatabaseDPH, ModuleProblemSeverityEnum.Information, string.Format("DIČ: {0} se nepodařilo importovat, kvůli špatnému formátu.", dic));
                                                }
                                            }
                                        }
                                        ISADPH.ImportAdapter.Update();
                                        // The connection is closed once the batch is saved; the
                                        // finally block still disposes it on every path.
                                        dbConnection.Close();
                                        ProblemInModule(ModuleProblemEnum.ImportedSubjects, ModuleProblemModuleNameEnum.ModuleImportDatabaseDPH, ModuleProblemSeverityEnum.Information, string.Format("Importováno {0} nových identifikátorů.", CountNewImportedSubj));
                                    }
                                }
                            }
                            catch (System.Threading.ThreadAbortException threadAbortEx)
                            {
                                throw threadAbortEx;
                            }
                            catch (Exception ex)
                            {
                                // Only a pending SQL_TRANSACTION can be rolled back here. If
                                // Rollback itself fails, that is ignored so the original error is
                                // still reported.
                                if (dbTransaction != null)
                                {
                                    try { dbTransaction.Rollback(); }
                                    catch (Exception) { }
                                }
                                ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleImportDatabaseDPH, ModuleProblemSeverityEnum.Warning, String.Format("Nepodařilo se provést dotaz na databázi: " + ex.Message, new object[] { }));
                            }
                            finally
                            {
                                // Dispose runs whether the query succeeded or failed, and releases
                                // the connection opened above.
                                dbConnection.Dispose();
                            }
                        }
                        catch (ThreadAbortException threadAbortEx)
                        {
                            throw threadAbortEx;
                        }
                        catch (Exception ex)
                        {
                            // Errors raised before the inner try, such as creating or opening the
                            // connection, end here as ConnectionProblem. The loop then continues
                            // with the next profile.
                            ProblemInModule(ModuleProblemEnum.ConnectionProblem, ModuleProblemModuleNameEnum.ModuleImportDatabaseDPH, ModuleProblemSeverityEnum.Warning, String.Format("Spojení nebylo navázáno: " + ex.Message, new object[] { }));
                        }
                    }
                    else
                    {
                        ProblemInModule(ModuleProblemEnum.SkupinaNotExist, ModuleProblemModuleNameEnum.ModuleImportDatabaseDPH, ModuleProblemSeverityEnum.Warning, string.Format("V profilu {0} je vyplněna skupina {1}, která neexistuje.", importDatabaseProfileRow["NAZEV"], importDatabaseProfileRow["SKUPINA"]));
                    }
                }
            }
        }

        #endregion
    }

}
