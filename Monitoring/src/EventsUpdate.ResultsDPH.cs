/*
 * Merges parsed company, registration and bank-account tables from HTML or XML parser runs into
 * the tracked-subject databases, and picks which tracked subjects the next run should query.
 * Recovery replays archived files oldest first. It creates fresh static adapters and then calls
 * WriteResultsToDatabase for each file, and that method reads and changes those same static
 * adapters, DIC queue and counters, so the adapters must be set before any write. Within one
 * write, company rows come first: tracked accounts that CompareUctyADISVysledky no longer finds
 * are closed and group members are renamed. Registrations and accounts follow, with adapter Update
 * calls flushing at the end of each section. The two selection methods stamp FINISH_HASH on the
 * rows they pick so that a later call prefixed with "FINISH_" can select the same batch, and both
 * drop repeated DICs with RemoveDuplicateRows before keying the table by DIC.
 */
using ADISREGParser;
using CommonDataTable;
using Monitoring.DatabasesIR;
using Communication;
using MdbDatabase;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using static Monitoring.DBMonitoring;
using VysledkyDPH = Monitoring.Databases.VysledkyDPH;

namespace Monitoring
{
    public partial class EventsUpdate
    {
        /// <summary>
        /// Takes one parsed file's company, registration and account tables from the given control
        /// and merges them into the subject, result, account and last-update stores held in the
        /// class's static adapters. One of HTML and XML is expected; if both were set, the XML
        /// tables win because they are read last. With RECOVERY set, group registrations are
        /// skipped and no DIC history is written. success is never set to false, so the method
        /// returns true or throws.
        /// </summary>
        private static bool WriteResultsToDatabase(MonitoringModules.IControl control, bool HTML, bool XML, bool RECOVERY)
        {
            int idicCountCurrent = 0;

            bool success = true;

            DataTable vysledky = null, ucty = null;

            // The company table drives the first section, the account table is read in the first
            // and third sections, and the registration table is read only on the HTML path.
            if (HTML) vysledky = control.parser.company;
            
            if (XML) vysledky = control.parserXML.company;

            if (HTML) ucty = control.parser.ucty;

            if (XML) ucty = control.parserXML.ucty;
            
            #region Tabulka 'sledované subjekty'

            using (DataTable dt = vysledky)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // Counter is a shared static tally of processed company rows; nothing here
                    // resets it.
                    Counter++;

                    #region Primární skupina

                    // The group flag is true only for the type text "Skupinová registrace",
                    // compared ignoring case; a null result skips the history marking for this
                    // company.
                    DataRow[] skupina = adapterSubjekty.Find(row["DIC"].ToString(), row["NAZEV"].ToString(), row["TYP"].ToString().Equals("Skupinová registrace", StringComparison.OrdinalIgnoreCase));
                    if (skupina != null)
                    {
                        foreach (DataRow nextRow in skupina)
                        {
                            // All accounts the parser found for this company, matched by the
                            // parser's numeric company ID.
                            DataRow[] parserResults = ucty.Select(string.Format("ID_COMPANY = {0}", row["ID"]));
                            // Tracked accounts are looked up for each matched subject by its DIC
                            // and group ID.
                            DataRow[] sledovaneUcty = adapterUcty.Find(nextRow["DIC"].ToString(), nextRow["ID_SKUPINY"].ToString());

                            // A tracked account counts as changed unless at least one parsed
                            // account normalizes to the same text as its UCET column.
                            for (int j = 0; j < sledovaneUcty.Length; j++)
                            {
                                bool hasChanged = true;

                                for (int i = 0; i < parserResults.Length; i++)
                                {
                                    // The loop does not stop at the first match; one match
                                    // anywhere is enough to keep the account.
                                    if (CompareUctyADISVysledky(sledovaneUcty[j], parserResults[i]))
                                    {
                                        hasChanged = false;
                                    }
                                }

                                // The state test reduces to CELKOVY_STAV being 0 or 2: for 0 the
                                // negated clause is true, for 2 the last clause is true, and for 1
                                // or 3 both fail. So a vanished account in state 1 is left as it
                                // is, while one in state 0 or 2 is closed.
                                if (hasChanged && (!(Convert.ToInt32(sledovaneUcty[j]["CELKOVY_STAV"]) != 0 && Convert.ToInt32(sledovaneUcty[j]["CELKOVY_STAV"]) != 2) || Convert.ToInt32(sledovaneUcty[j]["CELKOVY_STAV"]) == 2))
                                {
                                    // Closing flags the row as history and stamps the current
                                    // local time; the row stays in the adapter table and is
                                    // written by adapterUcty.Update at the end.
                                    sledovaneUcty[j]["HISTORIE"] = 1;
                                    sledovaneUcty[j]["HISTORIE_DO"] = DateTime.Now;
                                }
                            }
                        }
                    }

                    #endregion Primární skupina

                    #region Registered Business Group

                    // A non-empty DIC_SKUPINOVE marks the company as a member of a group
                    // registration; DBNull and an empty string both take the else branch.
                    if (row["DIC_SKUPINOVE"] != DBNull.Value && row["DIC_SKUPINOVE"].ToString().Length > 0)
                    {
                        // In recovery a group member is skipped before any write, so no subject,
                        // history or last-update row is touched for it in that pass.
                        if (RECOVERY) continue;

                        // is DIC not in DIC file?
                        if (DIC.Find(string.Format("DIC = '{0}'", row["DIC_SKUPINOVE"]), null).Length == 0)
                        {
                            // DICToReload works as a set: each group DIC is added once and Count
                            // grows only with new entries, so a group seen in several rows is
                            // queued once.
                            string dic = row["DIC_SKUPINOVE"].ToString();
                            if (!DICToReload.Contains(dic))
                            {
                                DICToReload.Add(dic);
                                Count++;
                            }
                        }

                        // On the XML path a group member is only queued in DICToReload; none of
                        // its rows are saved by this method.
                        if (HTML)
                        {
                            idicCountCurrent++;
                            //most probably the company is not in TableNotInVysledky or TableInVysledky, so handle this case
                            var sledovaneSubjektDPHCount = MdbClient.ExecuteScalar(string.Format("SELECT COUNT(*) FROM SledovaneSubjektyDPH WHERE DIC = '{0}'", EscapeSql(row["DIC_SKUPINOVE"])), VysledkyDPH.VysledkyDPH.Path, VysledkyDPH.VysledkyDPH.Password);
                            // A failed count query skips the block with no error; an OK count of
                            // zero triggers the renumbering below, and a positive count takes the
                            // plain update path.
                            if (sledovaneSubjektDPHCount.State == DatabaseResult.StateEnum.OK)
                            {
                                if (sledovaneSubjektDPHCount.Result != DBNull.Value && Convert.ToInt32(sledovaneSubjektDPHCount.Result) == 0)
                                {
                                    // Rows are matched by either the current DIC or DIC_ORIGINAL,
                                    // so a subject stored under either form is renamed.
                                    DataRow[] TableNotInVysledkyResult = adapterSubjekty.TableNotInVysledky.Find(string.Format("DIC = '{0}' OR DIC = '{1}'", row["DIC"], row["DIC_ORIGINAL"]), null);
                                    foreach (DataRow dataRowToUpdate in TableNotInVysledkyResult)
                                    {
                                        //if the DIC_SKUPINOVE in this case is a valid CZ DIC, then all hasch conversion must be in the CZ format, as on the HTML site => otherwise the site redirect to the CZ DIC number format
                                        if (Regex.IsMatch(row["DIC_SKUPINOVE"].ToString(), @"^[0-9]{3}\-[0-9]{8,10}$"))
                                        {
                                            // Example: DIC_SKUPINOVE "699-12345678" fits the
                                            // three-digit, dash, 8 to 10 digit pattern,
                                            // Substring(4) drops "699-", and the row gets
                                            // "CZ12345678"; any other form is copied unchanged.
                                            dataRowToUpdate["DIC"] = "CZ" + row["DIC_SKUPINOVE"].ToString().Substring(4);
                                        }
                                        else dataRowToUpdate["DIC"] = row["DIC_SKUPINOVE"];
                                    }
                                    // The same renaming is applied to the subjects that already
                                    // have results, so both subject tables move to the group
                                    // number together.
                                    DataRow[] TableInVysledkyResult = adapterSubjekty.TableInVysledky.Find(string.Format("DIC = '{0}' OR DIC = '{1}'", row["DIC"], row["DIC_ORIGINAL"]), null);
                                    if (TableInVysledkyResult == null && TableInVysledkyResult.Length == 0)
                                    {
                                        Program.Logger.Error(string.Format("Chyba ve funkci Find (adapterSubjekty.TableInVysledky.Find) Hledané DIČ: {0} nebo {1}.", row["DIC"], row["DIC_ORIGINAL"]));
                                        throw new Exception(string.Format("Chyba ve funkci Find (adapterSubjekty.TableInVysledky.Find) Hledané DIČ: {0} nebo {1}.", row["DIC"], row["DIC_ORIGINAL"]));
                                    }
                                    foreach (DataRow dataRowToUpdate in TableInVysledkyResult)
                                    {
                                        //if the DIC_SKUPINOVE in this case is a valid CZ DIC, then all hasch conversion must be in the CZ format, as on the HTML site => otherwise the site redirect to the CZ DIC number format
                                        if (Regex.IsMatch(row["DIC_SKUPINOVE"].ToString(), @"^[0-9]{3}\-[0-9]{8,10}$"))
                                        {
                                            dataRowToUpdate["DIC"] = "CZ" + row["DIC_SKUPINOVE"].ToString().Substring(4);
                                        }
                                        else dataRowToUpdate["DIC"] = row["DIC_SKUPINOVE"];
                                    }
                                    // The last-update rows are renamed as well, so they carry the
                                    // same number that UpdateDIC is called with below.
                                    DataRow[] lastUpdates = adapterLastUpdate.Table.Find(string.Format("DIC = '{0}' OR DIC = '{1}'", row["DIC"], row["DIC_ORIGINAL"]), null);
                                    if (lastUpdates == null && lastUpdates.Length == 0)
                                    {
                                        Program.Logger.Error(string.Format("Chyba ve funkci Find (adapterLastUpdate.Table.Find) Hledané DIČ: {0} nebo {1}.", row["DIC"], row["DIC_ORIGINAL"]));
                                        throw new Exception(string.Format("Chyba ve funkci Find (adapterLastUpdate.Table.Find) Hledané DIČ: {0} nebo {1}.", row["DIC"], row["DIC_ORIGINAL"]));
                                    }
                                    foreach (DataRow dataRowToUpdate in lastUpdates)
                                    {
                                        //if the DIC_SKUPINOVE in this case is a valid CZ DIC, then all hasch conversion must be in the CZ format, as on the HTML site => otherwise the site redirect to the CZ DIC number format
                                        if (Regex.IsMatch(row["DIC_SKUPINOVE"].ToString(), @"^[0-9]{3}\-[0-9]{8,10}$"))
                                        {
                                            dataRowToUpdate["DIC"] = "CZ" + row["DIC_SKUPINOVE"].ToString().Substring(4);
                                        }
                                        else dataRowToUpdate["DIC"] = row["DIC_SKUPINOVE"];
                                    }

                                    // From here on, row["DIC"] holds the group number. Every write
                                    // below uses the group number; only the UctyDPH update finds the
                                    // accounts by the member number kept in staryDIC.
                                    string staryDIC = row["DIC"].ToString();
                                    // This overwrites the parser's own company row; staryDIC keeps
                                    // the member number for the UctyDPH statement.
                                    row["DIC"] = row["DIC_SKUPINOVE"];
                                    // The HTML guard is always true here, since this block runs
                                    // only when HTML is set.
                                    if (HTML) adapterSubjekty.AddOrUpdate(row, row["TYP"].ToString().Equals("Skupinová registrace", StringComparison.OrdinalIgnoreCase), false, false);
                                    if (!RECOVERY) adapterHistorieDIC.AddOrUpdate(row["DIC"].ToString(), DataFileID);
                                    // The calls run in this order: subject save, DIC history with
                                    // the current DataFileID, then the last-update record keyed by
                                    // the group DIC and DIC_JOIN.
                                    adapterLastUpdate.UpdateDIC(row["DIC"].ToString(), row["DIC_JOIN"].ToString(), XML, HTML);

                                    // předpokládám že existuje postupná skupina, i když by měla být stejná až na identifikátor
                                    DatabaseResult sqlResult = MdbClient.ExecuteNonQuery(string.Format("UPDATE UctyDPH SET DIC = '{0}' WHERE DIC = '{1}'", EscapeSql(row["DIC_SKUPINOVE"]), EscapeSql(staryDIC)), VysledkyDPH.VysledkyDPH.Path, VysledkyDPH.VysledkyDPH.Password);
                                    // Only an Exception state aborts. The throw leaves
                                    // WriteResultsToDatabase before any adapter Update in this
                                    // method runs, so this call's buffered changes are not
                                    // flushed.
                                    if (sqlResult.State == DatabaseResult.StateEnum.Exception)
                                        throw new Exception(string.Format("Nelze aktualizovat UctyDPH, nové dič: {0}, staré dič: {1}, chyba: {2}", row["DIC_SKUPINOVE"], staryDIC, sqlResult.Exception.Message));
                                }
                                else
                                {
                                    // aktualizace
                                    if (HTML) adapterSubjekty.AddOrUpdate(row, row["TYP"].ToString().Equals("Skupinová registrace", StringComparison.OrdinalIgnoreCase), false, false);
                                    // The group DIC is already tracked, so the company row is
                                    // saved under its current DIC and no table is renumbered.
                                    if (!RECOVERY) adapterHistorieDIC.AddOrUpdate(row["DIC"].ToString(), DataFileID);
                                    adapterLastUpdate.UpdateDIC(row["DIC"].ToString(), row["DIC_JOIN"].ToString(), XML, HTML);
                                }
                            }
                        }
                    }
                    else
                    {
                        //DIC skupinové je prázdné -> z nějakého důvodu chybí v HTML
                        if (HTML) adapterSubjekty.AddOrUpdate(row, row["TYP"].ToString().Equals("Skupinová registrace", StringComparison.OrdinalIgnoreCase), false, false);

                        // The XML path first takes the name from the DIC lookup table when a row
                        // matches, then saves with the third argument true, where the HTML save
                        // passes false.
                        if (XML)
                        {
                            var dicAndName = DIC.Find(string.Format("DIC='{0}'", row["DIC"]), null);
                            if (dicAndName != null && dicAndName.Length > 0)
                                row["NAZEV"] = dicAndName[0]["NAZEV"];
                            adapterSubjekty.AddOrUpdate(row, row["TYP"].ToString().Equals("Skupinová registrace", StringComparison.OrdinalIgnoreCase), true, false);
                        }
                        // Non-group companies get a history entry and a last-update entry from
                        // both file kinds; only the history entry is skipped in recovery.
                        if (!RECOVERY) adapterHistorieDIC.AddOrUpdate(row["DIC"].ToString(), DataFileID);
                        adapterLastUpdate.UpdateDIC(row["DIC"].ToString(), row["DIC_JOIN"].ToString(), XML, HTML);
                    }

                    #endregion Registered Business Group
                }
            }

            // Subject changes for the whole file are saved before registrations and accounts are
            // linked to subject rows by their ID.
            adapterSubjekty.Update();

            #endregion Tabulka 'sledované subjekty'

            #region Tabulka 'vysledky'

            if (HTML)
            {
                using (DataTable result = control.parser.registrace)
                {
                    // Walks from the last row to the first by index; rows are only changed here,
                    // never removed.
                    for (int i = result.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow item1 = result.Rows[i];

                        // A lookup by primary key on the company table, so ID_COMPANY must name an
                        // existing company row; otherwise m is null and the next line throws.
                        DataRow m = control.parser.company.Rows.Find(item1["ID_COMPANY"]);

                        // Only registrations of non-group companies are stored; group members were
                        // queued for reload instead.
                        if (m["DIC_SKUPINOVE"] == DBNull.Value || !(m["DIC_SKUPINOVE"].ToString().Length > 0))
                        {
                            // Registrations are matched on DIC_JOIN, while the account section
                            // below uses DIC and always passes false as the group flag.
                            DataRow[] n = adapterSubjekty.Find(m["DIC_JOIN"].ToString(), m["NAZEV"].ToString(), m["TYP"].ToString().Equals("Skupinová registrace", StringComparison.OrdinalIgnoreCase));
                            // A null result aborts the run after logging; an empty array just
                            // writes nothing for this registration.
                            if (n == null)
                            {
                                Program.Logger.Error(string.Format("Chyba ve funkci Find (adapterSubjekty.Find - Registrace DPH) Hledané DIČ: {0}.", m["DIC"]));
                                throw new Exception(string.Format("Chyba ve funkci Find (adapterSubjekty.Find - Registrace DPH) Hledané DIČ: {0}.", m["DIC"]));
                            }
                            foreach (DataRow item2 in n)
                            {
                                // item1 is repointed to each matching subject in turn and saved
                                // once per subject, with a group ID of 0 when the subject has
                                // none.
                                item1["ID_COMPANY"] = item2["ID"];
                                adapterVysledky.AddOrUpdate(item1, item2["ID_SKUPINY"] != DBNull.Value ? Convert.ToInt32(item2["ID_SKUPINY"]) : 0);
                            }
                        }
                    }
                }

                // Only the HTML path writes registration results.
                adapterVysledky.Update();
            }

            #endregion Tabulka 'vysledky'

            #region Tabulka 'ucty'

            using (DataTable result = ucty)
            {
                for (int i = result.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow item1 = result.Rows[i];

                    // vysledky is the HTML or XML company table chosen at the top of the method.
                    DataRow m = vysledky.Rows.Find(item1["ID_COMPANY"]);

                    if (m["DIC_SKUPINOVE"] == DBNull.Value || !(m["DIC_SKUPINOVE"].ToString().Length > 0))
                    {
                        DataRow[] n = adapterSubjekty.Find(m["DIC"].ToString(), m["NAZEV"].ToString(), false);
                        if (n == null)
                        {
                            Program.Logger.Error(string.Format("Chyba ve funkci Find (adapterSubjekty.Find - Ucty) Hledané DIČ: {0}.", m["DIC"]));
                            throw new Exception(string.Format("Chyba ve funkci Find (adapterSubjekty.Find - Ucty) Hledané DIČ: {0}.", m["DIC"]));
                        }
                        foreach (DataRow item2 in n)
                        {
                            // newRoww copies item1 before its ID_COMPANY is reassigned a few lines
                            // down, so it carries item1's value as it stands at that point in the
                            // loop.
                            DataRow newRoww = ucty.NewRow();

                            foreach (DataColumn column in ucty.Columns)
                            {
                                // Columns are copied by name; item1 comes from the same table, so
                                // every name exists in it.
                                newRoww[column.ColumnName] = item1[column.ColumnName];
                            }

                            item1["ID_COMPANY"] = item2["ID"];
                            // The second argument is 1 on both paths, the third is true for XML
                            // and false for HTML, and the last is the subject's group ID or 0.
                            if (HTML) adapterUcty.AddOrUpdate(newRoww, 1, false, item2["ID_SKUPINY"] != DBNull.Value ? Convert.ToInt32(item2["ID_SKUPINY"]) : 0);
                            if (XML) adapterUcty.AddOrUpdate(newRoww, 1, true, item2["ID_SKUPINY"] != DBNull.Value ? Convert.ToInt32(item2["ID_SKUPINY"]) : 0);
                            // Subject status is recomputed after each account write, for the
                            // matched subject's DIC and group.
                            adapterUcty.SetSubjectStatus(item2["DIC"].ToString(), item2["ID_SKUPINY"].ToString(), item2);
                        }
                    }
                }
            }

            // Flush order: accounts first, with 1 as the second argument on the XML path, then
            // subjects again after SetSubjectStatus was given their rows, then last-update
            // records.
            adapterUcty.Update(false, XML ? 1 : 0);
            adapterSubjekty.Update();
            adapterLastUpdate.Update();

            #endregion Tabulka 'ucty'

            return success;
        }

        /// <summary>
        /// Rebuilds results by replaying every archived .html file and then every .xml file from
        /// the DPH data folder in timestamp order. Each phase first deletes untracked data for its
        /// kind, creates fresh adapters and moves tracked accounts to results. It ends with
        /// UpdateSubjektySledUctyToVysledkyAndDeleteNesled only if its success holds. The returned
        /// value reflects the XML phase only.
        /// </summary>
        private static bool Recovery()
        {
            // Progress is shared static state; it runs from 0 to 100 across both phases.
            PercentFinishedSet = 0.00;

            // recovery results
            bool success = true;

            // The (true, false) pair matches the HTML, XML argument order used for
            // WriteResultsToDatabase in this phase.
            DeleteNesled(true, false);

            // The static adapters must be replaced before any WriteResultsToDatabase call, because
            // that method reads them directly.
            adapterSubjekty = new AdapterSubjektyDPH("0");
            adapterVysledky = new AdapterVysledkyDPH();
            adapterUcty = new AdapterUctyDPH();

            DataTable dataFiles = new DataTable();

            dataFiles.Columns.Add(new DataColumn("FILENAME", typeof(string)));
            dataFiles.Columns.Add(new DataColumn("EXTENSION", typeof(string)));
            dataFiles.Columns.Add(new DataColumn("DATUM", typeof(System.DateTime)));

            //read files
            foreach (string path in Directory.GetFiles(ApplicationFolders.CommonApplicationData.ApplicationDataDPH))
            {
                FileInfo Info = new FileInfo(path);
                // Extensions are compared ignoring case and stored lower-cased, so "A.HTML" is
                // listed as ".html"; other files are ignored.
                if (Info.Extension.Equals(".xml", StringComparison.InvariantCultureIgnoreCase)
                    || Info.Extension.Equals(".html", StringComparison.InvariantCultureIgnoreCase))
                {
                    DataRow row = dataFiles.NewRow();
                    row["FILENAME"] = Info.FullName;
                    row["EXTENSION"] = Info.Extension.ToLower();
                    // The name must contain eight digits, underscore, six digits, underscore,
                    // three digits; without such a stamp Value is empty, Substring throws, and the
                    // recovery stops.
                    Match thirdMatch = Regex.Match(Info.Name, @"[0-9]{8}_[0-9]{6}_[0-9]{3}");
                    // Characters 0–3 give the year, 4–5 the month and 6–7 the day; index 8 is the
                    // underscore, so 9–10, 11–12 and 13–14 give hour, minute and second, and the
                    // three trailing digits are not used.
                    row["DATUM"] = new DateTime(Convert.ToInt32(thirdMatch.Value.Substring(0, 4)), Convert.ToInt32(thirdMatch.Value.Substring(4, 2)),
                                                Convert.ToInt32(thirdMatch.Value.Substring(6, 2)), Convert.ToInt32(thirdMatch.Value.Substring(9, 2)),
                                                Convert.ToInt32(thirdMatch.Value.Substring(11, 2)), Convert.ToInt32(thirdMatch.Value.Substring(13, 2)));
                    dataFiles.Rows.Add(row);
                }
            }

            // A single parser instance, with its tables created here, serves every file of both
            // phases.
            ADISREGParser.Control parser = new ADISREGParser.Control(Files.ExecutionDirectory, AppSettings.FLAG);
            parser.DataFolder = ApplicationFolders.CommonApplicationData.ApplicationDataDPH;
            parser.CreateCompanyDataTable();
            parser.CreateRegistraceDataTable();
            parser.CreateUctyDataTable();
            parser.CreateTagsDataTable();

            // UcetTemp is a shared static table passed on to MoveSledUctyToVysledky; it is rebuilt
            // before each phase.
            UcetTemp = parser.CreateUctyDataTable();
            MoveSledUctyToVysledky(true, false, 0);

            // dr_xml holds the .html rows and dr_html the .xml rows, each ordered oldest first by
            // DATUM.
            DataRow[] dr_xml = dataFiles.Select("EXTENSION='.html'", "DATUM ASC");
            DataRow[] dr_html = dataFiles.Select("EXTENSION='.xml'", "DATUM ASC");

            #region HTML recovery

            // With no .html files the HTML phase reports failure and its final update is skipped;
            // otherwise success holds whatever the last file's write returned.
            if (dr_xml.Length == 0) success = false;

            for (int i = 0; i < dr_xml.Length; i++)
            {
                if (dr_xml[i]["EXTENSION"].ToString().Equals(".html", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The parser is handed one file name and fills its tables, which
                    // WriteResultsToDatabase then consumes with HTML and RECOVERY set.
                    parser.MainCyclus(null, true, dr_xml[i]["FILENAME"].ToString());
                    success = WriteResultsToDatabase(parser, true, false, true);
                }

                // Example: 3 HTML and 1 XML file give 25, 50 and 75 percent after each HTML file,
                // and the XML loop continues from 75.
                PercentFinishedSet = ((i + 1.0) * 100.0 / (dr_xml.Length + dr_html.Length));
            }

            if (success)
                UpdateSubjektySledUctyToVysledkyAndDeleteNesled(true, false);

            #endregion HTML recovery

            DeleteNesled(false, true);

            adapterSubjekty = new AdapterSubjektyDPH("0");
            adapterVysledky = new AdapterVysledkyDPH();
            adapterUcty = new AdapterUctyDPH();

            #region XML recovery

            // The XML phase starts over with success true, so the HTML phase result is not carried
            // into the return value.
            success = true;

            UcetTemp = parser.CreateUctyDataTable();
            MoveSledUctyToVysledky(false, true, 0);

            // seřadit podle DATUM a v tomto pořadí číst data z adresáře.

            if (dr_html.Length == 0) success = false;

            for (int i = 0; i < dr_html.Length; i++)
            {
                if (dr_html[i]["EXTENSION"].ToString().Equals(".xml", StringComparison.InvariantCultureIgnoreCase))
                {
                    parser.MainCyclusXML(null, true, dr_html[i]["FILENAME"].ToString());
                    success = WriteResultsToDatabase(parser, false, true, true);
                }
                // i is offset by the HTML file count so progress continues where the first loop
                // ended and reaches 100 after the last XML file.
                PercentFinishedSet = ((i + dr_xml.Length + 1.0) * 100.0 / (dr_xml.Length + dr_html.Length));
            }

            if (success)
                UpdateSubjektySledUctyToVysledkyAndDeleteNesled(false, true);

            PercentFinishedSet = 100.0;

            #endregion XML recovery

            return success;
        }

        /// <summary>
        /// Picks the tracked subjects (DIC and NAZEV) to query in an HTML run and returns them
        /// keyed and indexed by DIC. Most branches first stamp FINISH_HASH on the chosen rows, so a
        /// later call with "FINISH_" plus that value selects them again. When the licence allows no
        /// identifiers it returns an empty table without touching the database.
        /// </summary>
        private static DataTableIndexed GetSledovaneSubjektyDPH(string FINISH_HASH, string HASH, int ExplicitRun)
        {
            if (Licences.MDPHMaximumIdentifiers > 0)
            {
                // Cut-off for the default branch. With AppSettings.DPHActualizationFromHTMLDay set
                // to 1, subjects last updated before the start of yesterday, or never updated, are
                // due.
                DateTime daysago = DateTime.Now.AddDays(-1.0 * AppSettings.DPHActualizationFromHTMLDay);

                DataTableIndexed table = new DataTableIndexed();
                DatabaseResult dr = null;
                // An explicit single-subject run selects by HASH, with no TOP limit and no
                // FINISH_HASH stamp.
                if (ExplicitRun == (int)AdisDPHRun.ExplicitRuns.SubjectHash)
                {
                    //one specific DIC
                    dr = MdbClient.Execute($"SELECT DIC, NAZEV FROM SledovaneSubjektyDPH where HASH='{EscapeSql(HASH)}'", VysledkyDPH.VysledkyDPH.Path, VysledkyDPH.VysledkyDPH.Password, ref table);
                    if (dr.State == DatabaseResult.StateEnum.Exception)
                        throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (get). {0}", dr.Exception.Message));
                }
                else if (FINISH_HASH.StartsWith("FINISH_"))
                {
                    // "FINISH_" alone leaves an empty value and selects from the whole table;
                    // otherwise only rows stamped with that value are picked, oldest LAST_UPDATE
                    // first with ID breaking ties.
                    string FINISH_HASH_VALUE = FINISH_HASH.Substring("FINISH_".Length);
                    string whereStatement = FINISH_HASH_VALUE.Length > 0 ? string.Format(" WHERE FINISH_HASH = '{0}'", EscapeSql(FINISH_HASH_VALUE)) : "";
                    dr = MdbClient.Execute($"SELECT TOP {Licences.MDPHMaximumIdentifiers.ToString()} DIC, NAZEV FROM SledovaneSubjektyDPH{whereStatement} ORDER BY LAST_UPDATE ASC, ID ASC", VysledkyDPH.VysledkyDPH.Path, VysledkyDPH.VysledkyDPH.Password, ref table);
                    if (dr.State == DatabaseResult.StateEnum.Exception)
                        throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (get). {0}", dr.Exception.Message));
                }
                else
                {
                    // A non-empty HASH limits both the stamp and the selection to that HASH,
                    // ordered by LAST_UPDATE_HTML.
                    if (HASH.Length > 0)
                    {
                        dr = SledovaneSubjektyDPH.ExecuteNonQuery($"UPDATE SledovaneSubjektyDPH SET FINISH_HASH = '{EscapeSql(FINISH_HASH)}' WHERE HASH = '{EscapeSql(HASH)}'");
                        if (dr.State == DatabaseResult.StateEnum.Exception)
                            throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (set hash). {0}", dr.Exception.Message));

                        dr = MdbClient.Execute($"SELECT TOP {Licences.MDPHMaximumIdentifiers.ToString()} DIC, NAZEV FROM SledovaneSubjektyDPH WHERE HASH = '{EscapeSql(HASH)}' ORDER BY LAST_UPDATE_HTML ASC", VysledkyDPH.VysledkyDPH.Path, VysledkyDPH.VysledkyDPH.Password, ref table);
                        if (dr.State == DatabaseResult.StateEnum.Exception)
                            throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (get). {0}", dr.Exception.Message));
                    }
                    else if (ExplicitRun == (int)AdisDPHRun.ExplicitRuns.DrawerDPH || ExplicitRun == (int)AdisDPHRun.ExplicitRuns.Disk)
                    {
                        // Drawer and disk runs stamp every row, not just the TOP rows that are
                        // selected afterwards.
                        dr = SledovaneSubjektyDPH.ExecuteNonQuery($"UPDATE SledovaneSubjektyDPH SET FINISH_HASH = '{EscapeSql(FINISH_HASH)}'");
                        if (dr.State == DatabaseResult.StateEnum.Exception)
                            throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (set hash). {0}", dr.Exception.Message));

                        //this list COULD contain possible duplicate DIC (mostly less > 0.5%)
                        //example: SELECT DIC, NAZEV FROM SledovaneSubjektyDPH WHERE DIC IN (SELECT DIC FROM SledovaneSubjektyDPH GROUP BY DIC HAVING Count(*)>1)
                        dr = MdbClient.Execute($"SELECT TOP {Licences.MDPHMaximumIdentifiers.ToString()} DIC, NAZEV FROM SledovaneSubjektyDPH ORDER BY LAST_UPDATE_HTML ASC", VysledkyDPH.VysledkyDPH.Path, VysledkyDPH.VysledkyDPH.Password, ref table);
                        if (dr.State == DatabaseResult.StateEnum.Exception)
                            throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (get). {0}", dr.Exception.Message));
                    }
                    else
                    {
                        // pouze ty které nemají žádný výsledek po zpracování a zároven nebyli updatovány daný den
                        dr = SledovaneSubjektyDPH.ExecuteNonQuery($"UPDATE SledovaneSubjektyDPH SET FINISH_HASH = '{EscapeSql(FINISH_HASH)}' WHERE (LAST_UPDATE_HTML < CDate('{daysago:yyy-MM-dd 00:00:00}') OR LAST_UPDATE_HTML IS NULL)");
                        if (dr.State == DatabaseResult.StateEnum.Exception)
                            throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (set hash). {0}", dr.Exception.Message));

                        // The update and the select use the same cut-off condition, so the stamped
                        // rows are the due ones; the select then caps them at the licence maximum.
                        dr = MdbClient.Execute($"SELECT TOP {Licences.MDPHMaximumIdentifiers.ToString()} DIC, NAZEV FROM SledovaneSubjektyDPH WHERE (LAST_UPDATE_HTML < CDate('{daysago:yyy-MM-dd 00:00:00}') OR LAST_UPDATE_HTML IS NULL) ORDER BY LAST_UPDATE_HTML ASC", VysledkyDPH.VysledkyDPH.Path, VysledkyDPH.VysledkyDPH.Password, ref table);
                        if (dr.State == DatabaseResult.StateEnum.Exception)
                            throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (get). {0}", dr.Exception.Message));
                    }
                }
                // The table passed by ref to Execute is replaced by the command's result, cast to
                // DataTableIndexed.
                table = (DataTableIndexed)dr.Result;
                // Repeated DICs must go before PrimaryKey is set, since a primary key over
                // repeated values would throw; the first row for each DIC, in query order, is
                // kept.
                table = RemoveDuplicateRows(table, "DIC");

                // With DIC as primary key, callers can use Rows.Find by DIC; CreateIndex builds
                // the DataTableIndexed index on the same column.
                table.PrimaryKey = new DataColumn[] { table.Columns["DIC"] };
                table.CreateIndex("DIC");
                return table;
            }

            return new DataTableIndexed();
        }

        /// <summary>
        /// XML counterpart of GetSledovaneSubjektyDPH. It has the same FINISH_ resume branch;
        /// otherwise it stamps FINISH_HASH on rows with the given HASH, or on every row when HASH
        /// is empty, and selects up to the licence maximum ordered by LAST_UPDATE then ID. There is
        /// no date cut-off and there are no explicit-run cases.
        /// </summary>
        private static DataTableIndexed GetSledovaneSubjektyDPH_XML(string FINISH_HASH, string HASH)
        {
            if (Licences.MDPHMaximumIdentifiers > 0)
            {
                DataTableIndexed table = new DataTableIndexed();
                DatabaseResult dr = null;

                if (FINISH_HASH.StartsWith("FINISH_"))
                {
                    string FINISH_HASH_VALUE = FINISH_HASH.Substring("FINISH_".Length);
                    string whereStatement = FINISH_HASH_VALUE.Length > 0 ? string.Format(" WHERE FINISH_HASH = '{0}'", EscapeSql(FINISH_HASH_VALUE)) : "";
                    dr = MdbClient.Execute($"SELECT TOP {Licences.MDPHMaximumIdentifiers.ToString()} DIC, NAZEV FROM SledovaneSubjektyDPH{whereStatement} ORDER BY LAST_UPDATE ASC, ID ASC", VysledkyDPH.VysledkyDPH.Path, VysledkyDPH.VysledkyDPH.Password, ref table);
                    if (dr.State == DatabaseResult.StateEnum.Exception)
                        throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (get). {0}", dr.Exception.Message));
                }
                else
                {
                    string hashWhereStatement = HASH.Length > 0 ? string.Format(" WHERE HASH = '{0}'", EscapeSql(HASH)) : "";
                    // hashWhereStatement is reused in the select, so the stamp and the selection
                    // cover the same rows.
                    dr = SledovaneSubjektyDPH.ExecuteNonQuery($"UPDATE SledovaneSubjektyDPH SET FINISH_HASH = '{EscapeSql(FINISH_HASH)}'{hashWhereStatement}");
                    if (dr.State == DatabaseResult.StateEnum.Exception)
                        throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (set hash). {0}", dr.Exception.Message));

                    dr = MdbClient.Execute($"SELECT TOP {Licences.MDPHMaximumIdentifiers.ToString()} DIC, NAZEV FROM SledovaneSubjektyDPH{hashWhereStatement} ORDER BY LAST_UPDATE ASC, ID ASC", VysledkyDPH.VysledkyDPH.Path, VysledkyDPH.VysledkyDPH.Password, ref table);
                    if (dr.State == DatabaseResult.StateEnum.Exception)
                        throw new Exception(string.Format("Nepodařilo se vybrat subjekty k prověření (get). {0}", dr.Exception.Message));
                }

                table = (DataTableIndexed)dr.Result;
                table = RemoveDuplicateRows(table, "DIC");

                table.PrimaryKey = new DataColumn[] { table.Columns["DIC"] };
                table.CreateIndex("DIC");
                return table;
            }

            return new DataTableIndexed();
        }

        /// <summary>
        /// Removes every row whose colName value already appeared earlier in the table and returns
        /// the same instance. Example: DIC values A, B, A, C leave A, B, C, with the first A kept.
        /// Values are compared as Hashtable keys, so all DBNull values count as one.
        /// </summary>
        public static DataTableIndexed RemoveDuplicateRows(DataTableIndexed dTable, string colName)
        {
            Hashtable hTable = new Hashtable();
            ArrayList duplicateList = new ArrayList();

            //Add list of all the unique item value to hashtable, which stores combination of key, value pair.
            //If duplicate item value is found, then add it to duplicateList.

            foreach (DataRow drow in dTable.Rows)
            {
                // Rows are collected first and removed after the loop, since removing from Rows
                // while enumerating it would throw.
                if (hTable.Contains(drow[colName]))
                    duplicateList.Add(drow);
                else
                    hTable.Add(drow[colName], string.Empty);
            }

            //Removing a list of duplicate items from datatable.
            foreach (DataRow dRow in duplicateList)
                dTable.Rows.Remove(dRow);

            return dTable;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: O'Brien
        /// becomes O''Brien. Null and DBNull become an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        //20150909 - pokud je v této tabulce nějaký řádek, kde last_update je null, tak zatím není proveden prvotní update, tudíž zatím neexistuje last update
        public static string LastUpdateDPH
        {
            // Returns an empty string while any tracked subject still lacks LAST_UPDATE, meaning
            // the first update has not finished; otherwise it returns the oldest LAST_UPDATE as
            // text. An empty table also gives an empty string, because MIN returns NULL.
            get
            {
                DatabaseResult dr = MonitoringMdbClient.ExecuteScalar($"SELECT COUNT(*) FROM SledovaneSubjektyDPH WHERE LAST_UPDATE IS NULL", MonitoringDatabase.SledovaneSubjektyDPH);
                if (dr.State == DatabaseResult.StateEnum.OK)
                {
                    // A count above zero returns early, so MIN is not queried.
                    if (Convert.ToInt32(dr.Result) > 0)
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    // Read errors are logged and the database exception is rethrown to the caller.
                    Program.Logger.Error($"Chyba čtení LastUpdateDPH, COUNT SledovaneSubjektyDPH", dr.Exception);
                    throw dr.Exception;
                }

                dr = MonitoringMdbClient.ExecuteScalar($"SELECT MIN(LAST_UPDATE) FROM SledovaneSubjektyDPH", MonitoringDatabase.SledovaneSubjektyDPH);
                if (dr.State == DatabaseResult.StateEnum.OK)
                {
                    if (dr.Result == null || dr.Result == DBNull.Value)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return dr.Result.ToString();
                    }
                }
                else
                {
                    Program.Logger.Error($"Chyba čtení LastUpdateDPH, MIN SledovaneSubjektyDPH", dr.Exception);
                    throw dr.Exception;
                }
            }
        }

        public static DateTime LastUpdateDPH_HTML
        {
            // Time of the newest TYP 1 entry in the update log; with no such entry it returns
            // eight days before now.
            get
            {
                DatabaseResult dr = MonitoringMdbClient.ExecuteScalar($"SELECT MAX(DATUM) FROM EventsUpdateLogDPH WHERE TYP = 1", MonitoringDatabase.EventsUpdateLog);
                if (dr.State == DatabaseResult.StateEnum.OK)
                {
                    if (dr.Result == null || dr.Result == DBNull.Value)
                    {
                        return DateTime.Now.AddDays(-8.0);
                    }
                    else
                    {
                        return Convert.ToDateTime(dr.Result);
                    }
                }
                else
                {
                    Program.Logger.Error($"Chyba čtení LastUpdateDPH_HTML, MAX EventsUpdateLogDPH", dr.Exception);
                    throw dr.Exception;
                }
            }
        }

        /// <summary>
        /// Porovná účty ADIS a Vysledky
        /// </summary>
        private static bool CompareUctyADISVysledky(DataRow InVysledky, DataRow FromADIS)
        {
            // Normalizes the ADIS account into one "prefix-number/bank" text and returns true only
            // if it equals the tracked row's UCET exactly. The account may come as an IBAN, as a
            // whole account string in CISLO, or as separate PREDCISLI, CISLO and KODBANKY columns.
            // An absent or invalid prefix becomes "000000".
            string finalUcet = "";
            string fromADISInIBAN = "";
            string FromADISPredcisli = FromADIS["PREDCISLI"].ToString();
            string FromADISCislo = FromADIS["CISLO"].ToString();
            string FromADISKodBanky = FromADIS["KODBANKY"].ToString();

            // IBAN case: spaces are removed and fixed positions are cut, giving characters 4–7 as
            // bank code, 8–13 as prefix and 14–23 as account number, the layout of a 24-character
            // CZ IBAN.
            if (CommonDPH.IsIBAN(FromADISCislo))
            {
                string zCisloUctu = FromADISCislo.Replace(" ", "");
                FromADISPredcisli = zCisloUctu.Substring(8, 6);
                FromADISCislo = zCisloUctu.Substring(14, 10);
                FromADISKodBanky = zCisloUctu.Substring(4, 4);
                fromADISInIBAN = zCisloUctu;

                // When the cut prefix is not a valid prefix, the number is written alone if
                // HasPredcisli says it already carries one, and with "000000-" otherwise.
                if (CommonDPH.IsPredcisli(FromADISPredcisli))
                    finalUcet = FromADISPredcisli + "-" + FromADISCislo + "/" + FromADISKodBanky;
                else
                {
                    if (CommonDPH.HasPredcisli(FromADISCislo))
                    {
                        finalUcet = FromADISCislo + "/" + FromADISKodBanky;
                    }
                    else
                    {
                        finalUcet = "000000" + "-" + FromADISCislo + "/" + FromADISKodBanky;
                    }
                }
            }
            else
            {
                // Non-IBAN case: when CISLO holds a whole account string, its parts are split at
                // "-" and "/" and the separate columns are ignored.
                string tempUcet = FromADISCislo;

                if (CommonDPH.IsUcet(tempUcet))
                {
                    if (tempUcet.Contains("-"))
                    {
                        // Example: "19-2000145399/0800" yields the prefix from "19", the number
                        // from "2000145399" and the bank from "0800", each passed through its
                        // Validate method; without a dash the prefix is "000000".
                        if (CommonDPH.IsPredcisli(tempUcet.Substring(0, tempUcet.IndexOf("-"))))
                            FromADISPredcisli = CommonDPH.ValidatePredcisli(tempUcet.Substring(0, tempUcet.IndexOf("-")));
                        else
                            FromADISPredcisli = "000000";
                        tempUcet = tempUcet.Substring(tempUcet.IndexOf("-") + 1);
                    }
                    else
                    {
                        FromADISPredcisli = "000000";
                    }

                    // A number or bank code that fails its check keeps its earlier value, the
                    // whole CISLO string or the KODBANKY column, which the test below then checks
                    // again.
                    if (CommonDPH.IsCislo(tempUcet.Substring(0, tempUcet.IndexOf("/"))))
                        FromADISCislo = CommonDPH.ValidateCislo(tempUcet.Substring(0, tempUcet.IndexOf("/")));
                    if (CommonDPH.IsKodBanky(tempUcet.Substring(tempUcet.IndexOf("/") + 1)))
                        FromADISKodBanky = CommonDPH.ValidateKodBanky(tempUcet.Substring(tempUcet.IndexOf("/") + 1));

                    if (CommonDPH.IsCislo(FromADISCislo) && CommonDPH.IsKodBanky(FromADISKodBanky))
                    {
                        if (CommonDPH.IsPredcisli(FromADISPredcisli))
                            finalUcet = FromADISPredcisli + "-" + FromADISCislo + "/" + FromADISKodBanky;
                        else
                        {
                            if (CommonDPH.HasPredcisli(FromADISCislo))
                            {
                                finalUcet = FromADISCislo + "/" + FromADISKodBanky;
                            }
                            else
                            {
                                finalUcet = "000000" + "-" + FromADISCislo + "/" + FromADISKodBanky;
                            }
                        }
                    }
                    else
                    {
                        // Parts that cannot be parsed leave finalUcet empty.
                        finalUcet = "";
                    }
                }
                else
                {
                    // Separate columns: each part is validated on its own, and an invalid prefix
                    // becomes "000000".
                    if (CommonDPH.IsPredcisli(FromADISPredcisli))
                        FromADISPredcisli = CommonDPH.ValidatePredcisli(FromADISPredcisli);
                    else
                        FromADISPredcisli = "000000";
                    if (CommonDPH.IsCislo(FromADISCislo))
                        FromADISCislo = CommonDPH.ValidateCislo(FromADISCislo);
                    if (CommonDPH.IsKodBanky(FromADISKodBanky))
                        FromADISKodBanky = CommonDPH.ValidateKodBanky(FromADISKodBanky);

                    if (CommonDPH.IsCislo(FromADISCislo) && CommonDPH.IsKodBanky(FromADISKodBanky))
                    {
                        if (CommonDPH.IsPredcisli(FromADISPredcisli))
                            finalUcet = FromADISPredcisli + "-" + FromADISCislo + "/" + FromADISKodBanky;
                        else
                        {
                            if (CommonDPH.HasPredcisli(FromADISCislo))
                            {
                                finalUcet = FromADISCislo + "/" + FromADISKodBanky;
                            }
                            else
                            {
                                finalUcet = "000000" + "-" + FromADISCislo + "/" + FromADISKodBanky;
                            }
                        }
                    }
                    else
                    {
                        // If the number or bank code is invalid, the raw CISLO text is compared as
                        // it stands and the parts are cleared.
                        finalUcet = FromADISCislo; // předpokládám, že je to nějaké vymyšlené číslo
                        fromADISInIBAN = "";

                        FromADISPredcisli = "";
                        FromADISCislo = "";
                        FromADISKodBanky = "";
                    }
                }
            }

            // A non-empty finalUcet is compared with UCET; an empty one is compared only if the
            // cleaned number and bank code still pass their checks.
            if (finalUcet.Length > 0 || CommonDPH.IsCislo(FromADISCislo) && CommonDPH.IsKodBanky(FromADISKodBanky))
            {
                return finalUcet.Equals(InVysledky["UCET"].ToString());
            }
            else
                return false;
        }
    }
}
