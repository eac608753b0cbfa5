/*
 * Runs the export step for saved export profiles. Each due profile first gets new matching debtor
 * case numbers registered in the SledIdent table. Its filtered events are then written to an XML
 * or CSV file or sent by e-mail, and its cursors and schedule are moved forward. The profile's
 * event-type and case-state rows become SQL text that is spliced into paged queries of at most
 * 5000 rows, ordered by MYID. The paging runs through shared static fields such as
 * DokoncenoModul3, Soubor_DBIndex_XML, Email_DBIndex, writer, smtp and Message, which
 * doCommandXML, InsertToCsvFile and doCommandEmail read and update.
 */
using Common;
using Communication;
using ICSharpCode.SharpZipLib.Zip;
using MdbDatabase;
using Monitoring;
using Monitoring.Adapters;
using MonitoringModules;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using static Monitoring.Module;
using StringBuilder = Common.StringBuilder;

namespace Monitoring
{
    public partial class EventsUpdate
    {

        /// <summary>
        /// Runs one pass of the export module over every saved profile. A profile is processed only
        /// when the licence cap allows it and its NEXT_EXPORT time has come. It then registers new
        /// debtor case numbers for that profile, writes XML or CSV, or sends e-mail, and moves the
        /// profile's LAST_ID and each case's LASTID up to the current maximum MYID, so the next
        /// pass picks up only later events.
        /// </summary>
        private static void Modul3_Start()
        {
            // Publishes the current stage so code elsewhere can tell this module is running.
            EventsUpdateState = EventsUpdateStateEnum.Modul3_MIR;

            // The profile table is loaded once here and walked below. Changes to its rows
            // (LAST_ID, LAST_EXPORT, NEXT_EXPORT) reach the database only through
            // ProfilesAdapter.Update, at the end of each profile and after the loop.
            MIRModuleExportFileMailProfilesAdapter ProfilesAdapter = new MIRModuleExportFileMailProfilesAdapter();
            // Case-state and event-type rows for every profile are held in these two tables. They
            // are filtered per profile in memory with DataTable.Select on PROFILE_ID, so no extra
            // query is sent for each profile.
            MIRModuleExportFileMailCaseStateAdapter CaseStateAdapter = new MIRModuleExportFileMailCaseStateAdapter();
            MIRModuleExportFileMailEventTypeAdapter EventTypesAdapter = new MIRModuleExportFileMailEventTypeAdapter();
            // The SledIdent table is shared by all profiles in this pass, and rows added for one
            // profile stay in SledIdentAdapter.Table for the next. That is why the row-count poll
            // below compares whole-table counts, and why the LASTID update at the end has to
            // select by PROFILE_ID.
            MIRModuleExportFileMailSledIdentAdapter SledIdentAdapter = new MIRModuleExportFileMailSledIdentAdapter();

            // Counts only the profiles actually processed. It is compared against the licence cap
            // below.
            int Pocet = 0;
            // Inside the loop only column values of the current row change. No rows are added or
            // removed, so enumerating Rows stays valid while each profile is updated in place.
            foreach (DataRow Row in ProfilesAdapter.Table.Rows)
            {
                // These fields are shared with the e-mail helpers. They are reset for each profile
                // so paging and counts from the previous profile do not carry over.
                Email_DBIndex = 0;
                OldEmailIndex = 0;
                EmailsSend = 0;
                // ExportFailedModul3 is checked at the end of the profile, before LAST_ID moves.
                // Clearing it here stops a failed group query in one profile from holding back the
                // cursors of the next profile.
                ExportFailedModul3 = false;
                BodyPocetUdalosti = 0;
                // Profiles beyond the licensed maximum are not exported. Each one still produces a
                // warning through ProblemInModule on every pass, and is still saved by
                // ProfilesAdapter.Update below.
                if (Pocet < Licences.MirModuleExportFileEmailMaximumProfiles)
                {
                    // DBNull.ToString gives an empty string, so a profile with a null NAME logs
                    // the message with nothing after it.
                    Program.Logger.Info("Zahájení exportodního modulu profilu: " + Row["NAME"].ToString());
                    // The counter rises before the NEXT_EXPORT check, so a profile that is not yet
                    // due still takes a licence slot. With a cap of 2 and three profiles, the
                    // third profile is warned about on every pass, even when the first two have
                    // nothing to export.
                    Pocet++;

                    // Collects the profile's chosen event types, joined by OR. When the profile
                    // has no event types it stays empty, and the BuildString().Length checks below
                    // treat that as "no type filter".
                    StringBuilder WhereUdalostItemsWhereEventsUdalosti = new StringBuilder(" OR ");
                    // Row["ID"] goes into the filter expression unquoted, as a number. For profile
                    // 7 the expression reads PROFILE_ID = 7 and returns only that profile's type
                    // rows.
                    foreach (DataRow EventTypeRow in EventTypesAdapter.Table.Select(string.Format("PROFILE_ID = {0}", Row["ID"])))
                    {
                        // The TYPE value is inserted unquoted, so it has to be numeric for the SQL
                        // to parse.
                        WhereUdalostItemsWhereEventsUdalosti.AddString(string.Format("TYP = {0}", EventTypeRow["TYPE"]));
                    }
                    // These conditions are joined by AND. They hold only when the profile opts out
                    // of participant-change events.
                    StringBuilder WhereUdalostItemsWhereZmenaUcastnika = new StringBuilder(" AND ");
                    // EXPORT_PERSON_CHANGE equal to 0 excludes event types 1 and 2. A null value
                    // or any other number adds no exclusion.
                    if (Row["EXPORT_PERSON_CHANGE"] != DBNull.Value && Convert.ToInt32(Row["EXPORT_PERSON_CHANGE"]) == 0)
                    {
                        // Both exclusions go into the AND builder, so BuildString gives TYP <> 1
                        // AND TYP <> 2. The paging code later wraps this in parentheses before
                        // combining it with the type list.
                        WhereUdalostItemsWhereZmenaUcastnika.AddString("TYP <> 1");
                        WhereUdalostItemsWhereZmenaUcastnika.AddString("TYP <> 2");
                    }
                    // Collects the chosen case states, joined by OR, as quoted text literals.
                    StringBuilder WhereUdalostItemsWhereStavyRizeni = new StringBuilder(" OR ");
                    // The state list uses the same in-memory filter on PROFILE_ID as the type
                    // list. Convert.ToString turns a null STATE into an empty string, which
                    // produces DRUHSTAVRIZENI = '' and matches only events whose state text is
                    // empty.
                    foreach (DataRow CaseStateRow in CaseStateAdapter.Table.Select(string.Format("PROFILE_ID = {0}", Row["ID"])))
                    {
                        // Single quotes are doubled so that a state name containing an apostrophe
                        // stays inside its SQL string literal.
                        WhereUdalostItemsWhereStavyRizeni.AddString(string.Format("DRUHSTAVRIZENI = '{0}'", Convert.ToString(CaseStateRow["STATE"]).Replace("'", "''")));
                    }

                    // NEXT_EXPORT is compared with the current time inside CheckNextExport. When
                    // it returns false, the profile is skipped without touching LAST_ID,
                    // LAST_EXPORT or NEXT_EXPORT.
                    if (CheckNextExport(Row["NEXT_EXPORT"].ToString()))
                    {
                        // Reached only for a profile whose NEXT_EXPORT has passed. Everything from
                        // here to the end of this block runs in a fixed order: registration of
                        // cases, export, cursor move, then rescheduling.
                        Program.Logger.Info("Zahájen export");

                        // Holds the registration query that lists case numbers not yet tied to
                        // this profile. In the non-grouped branch it is also written to the log.
                        string CommandNewSpisZn = null;

                        // In FullDataExtended, tracked subjects are matched per group, using the
                        // comparison flags stored on each group row. Every other app type uses one
                        // fixed matching rule.
                        if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                        {
                            // The UZIVATEL and SKUPINA columns on the profile may be null. -1 is
                            // passed in that case, and CreateGroupIDWhere decides what that value
                            // selects.
                            string CommandSkupiny = "SELECT * FROM SKUPINY" + CreateGroupIDWhere(Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, SkupinyTableModul4);
                            // The group list is read through MdbClient directly from the
                            // SledovaneSubjekty database file, using its path and password. The
                            // registration query below goes through MonitoringMdbClient instead.
                            // SkupinyTableModul4 is passed to CreateGroupIDWhere together with the
                            // profile's user and group.
                            DatabaseResult Result = MdbClient.Execute(CommandSkupiny, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                            // This check has no else branch. If the group query fails, this branch
                            // registers nothing, and the export below still runs with the
                            // SledIdent rows saved on earlier passes.
                            if (Result.State == DatabaseResult.StateEnum.Ok)
                            {
                                // The result table is copied before it is iterated, so later
                                // queries that reuse the client cannot change the rows being
                                // walked.
                                DataTable SkupinyTable = ((DataTable)Result.Result).Copy();
                                // Each group builds its own match condition and runs its own
                                // registration query. Each group's new rows are saved, and the
                                // count is polled, before the next group runs. The next group's
                                // LEFT JOIN ... IS NULL can therefore see those rows, so a case
                                // already registered by one group is not added again by a later
                                // group.
                                foreach (DataRow SkupinyRow in SkupinyTable.Rows)
                                {
                                    // The enabled comparisons are joined by AND. A subject must
                                    // therefore agree on every field its group enables.
                                    StringBuilder CommandWhereString = new StringBuilder(" AND ");
                                    // A flag counts only when its text form is exactly "1". A null
                                    // becomes an empty string and leaves that field out. With
                                    // COMPARE_IC and COMPARE_RC set, the builder yields TBL1.IC =
                                    // TBL2.IC AND TBL1.RC = TBL2.RC.
                                    if (SkupinyRow["COMPARE_NAZEV"].ToString().Equals("1"))
                                        CommandWhereString.AddString(string.Format("TBL1.NAZEVOSOBY = TBL2.NAZEV"));
                                    if (SkupinyRow["COMPARE_JMENO"].ToString().Equals("1"))
                                        CommandWhereString.AddString(string.Format("TBL1.JMENO = TBL2.JMENO"));
                                    // The surname flag compares the subject's NAZEVOSOBY column
                                    // with the tracked PRIJMENI. COMPARE_NAZEV compares the same
                                    // NAZEVOSOBY column with NAZEV.
                                    if (SkupinyRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
                                        CommandWhereString.AddString(string.Format("TBL1.NAZEVOSOBY = TBL2.PRIJMENI"));
                                    if (SkupinyRow["COMPARE_IC"].ToString().Equals("1"))
                                        CommandWhereString.AddString(string.Format("TBL1.IC = TBL2.IC"));
                                    if (SkupinyRow["COMPARE_RC"].ToString().Equals("1"))
                                        CommandWhereString.AddString(string.Format("TBL1.RC = TBL2.RC"));
                                    if (SkupinyRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                                        CommandWhereString.AddString(string.Format("TBL1.DATUMNAROZENI = TBL2.DATUMNAROZENI"));

                                    // A group with no comparison flag would produce an empty ON
                                    // clause and invalid SQL, so it is skipped.
                                    if (CommandWhereString.BuildString().Length == 0) continue;

                                    // Selects case numbers of active debtors whose data matches a
                                    // tracked subject but which have no SledIdent row for this
                                    // profile yet. Because of the LEFT JOIN ... WHERE TBL2.ID IS
                                    // NULL, a case already registered for the profile is never
                                    // returned twice. MAX(ID) with GROUP BY keeps only the newest
                                    // tracked record for each identical identity.
                                    CommandNewSpisZn = "SELECT TBLA1.SPISZNACKA FROM (SELECT TBL1.SPISZNACKA FROM (SELECT SPISZNACKA, IC, RC, NAZEVOSOBY, JMENO, DATUMNAROZENI FROM SUBJEKTYFULL WHERE STATE = 'ACTIVE' And DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBL1 INNER JOIN (SELECT TBL2.* FROM " +
                                            "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                CreateGroupWhere(
                                                    Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                    Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                            " GROUP BY IC, RC, NAZEV, PRIJMENI, JMENO, DATUMNAROZENI) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                            "AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON " + CommandWhereString.BuildString() + ") AS TBLA1 " +
                                            "LEFT JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " +
                                            Row["ID"] + ") WHERE TBL2.ID IS NULL";

                                    // This query runs against the SledovaneSubjekty database. The
                                    // group list above came from MdbClient with an explicit path
                                    // and password.
                                    DatabaseResult Result2 = MonitoringMdbClient.Execute(CommandNewSpisZn, MonitoringDatabase.SledovaneSubjekty);
                                    // On success, this group's new case numbers are added and
                                    // saved, and then the count is polled. On failure a warning is
                                    // raised and the loop moves to the next group.
                                    if (Result2.State == DatabaseResult.StateEnum.Ok)
                                    {
                                        DataTable Table = (DataTable)Result2.Result;
                                        // With no new rows there is no save and no pause, but the
                                        // poll below still runs. When the database count already
                                        // equals the local count, it makes one count query, waits
                                        // 200 ms and stops.
                                        if (Table.Rows.Count > 0)
                                        {
                                            // Row["ID"] is the profile ID. Each case number
                                            // returned becomes a new local SledIdent row for this
                                            // profile.
                                            foreach (DataRow ItemRow in Table.Rows)
                                            {
                                                // New cases start with LASTID 0. Every existing
                                                // event of such a case therefore counts as newer
                                                // than LASTID in the "new events only" queries.
                                                SledIdentAdapter.Add(Convert.ToInt32(Row["ID"]), ItemRow["SPISZNACKA"].ToString(), 0);
                                            }
                                            // Update writes every pending row in the adapter's
                                            // table, so the rows added for this group are stored
                                            // before the count is polled.
                                            SledIdentAdapter.Update();
                                            // After saving, the thread pauses before polling, so
                                            // the rows just written can become visible to the
                                            // separate connection used for the count below.
                                            System.Threading.Thread.Sleep(5000);
                                        }
                                        // A null Result3 means no count has been taken yet. This
                                        // makes the while condition true and forces at least one
                                        // count query.
                                        DatabaseResult Result3 = null;
                                        // index starts at -1, so it is 0 after the first poll and
                                        // reaches 50 after the 51st. With 200 ms waits, that is
                                        // roughly 10.2 seconds.
                                        int index = -1;
                                        // Polls until the row count in the database reaches the
                                        // row count in the local SledIdent table, or until the
                                        // count query fails. The count covers the whole table
                                        // across all profiles, while the local table is compared
                                        // as a whole as well. 200 ms per poll means the warning
                                        // below is raised after about 10 seconds, on the 50th
                                        // poll. Polling continues after that.
                                        while (Result3 == null || (Result3 != null && Result3.State == DatabaseResult.StateEnum.Ok && Convert.ToInt32(Result3.Result) < SledIdentAdapter.Table.Rows.Count))
                                        {
                                            // The count goes through
                                            // DBMonitoring.SledovaneSubjekty, separately from the
                                            // MdbClient and MonitoringMdbClient calls above. If
                                            // this query fails, the while test sees a non-Ok state
                                            // and the loop ends without a further warning.
                                            Result3 = DBMonitoring.SledovaneSubjekty.ExecuteScalar("SELECT COUNT(*) AS POCET FROM MIRModuleExportFileMailSledIdent");
                                            // The pause comes after the query, so even a check
                                            // that succeeds at once costs 200 ms.
                                            System.Threading.Thread.Sleep(200);
                                            index++;
                                            // index passes 50 only once, so this warning is raised
                                            // at most once per group, even though polling goes on
                                            // afterwards.
                                            if (index.Equals(50))
                                            {
                                                // The exception message comes from the last count
                                                // attempt.
                                                ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se připravit subjekty pro export. " + (Result3.Exception != null ? Result3.Exception.Message : "")));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A failed registration query is reported per group. The
                                        // loop then moves to the next group, and the export for
                                        // the profile still runs.
                                        ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad SledIdent.");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Outside FullDataExtended, the matching rule depends on the app type.
                            // CompanyData joins on IC against SUBJEKTY, FullData on IC or RC
                            // against SUBJEKTYFULL, and PrivateData on RC against SUBJEKTYFULL. An
                            // app type not listed leaves the command null.
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                CommandNewSpisZn = "SELECT TBLA1.SPISZNACKA FROM (SELECT TBL1.SPISZNACKA FROM (SELECT SPISZNACKA, IC FROM SUBJEKTY WHERE STATE = 'ACTIVE' And DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBL1 INNER JOIN (SELECT TBL2.* FROM " +
                                    "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                        CreateGroupWhere(
                                            Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                            Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                    " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                    "AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC) AS TBLA1 " +
                                    "LEFT JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " +
                                    Row["ID"] + ") WHERE TBL2.ID IS NULL";
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                                CommandNewSpisZn = "SELECT TBLA1.SPISZNACKA FROM (SELECT TBL1.SPISZNACKA FROM (SELECT SPISZNACKA, IC, RC FROM SUBJEKTYFULL WHERE STATE = 'ACTIVE' And DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBL1 INNER JOIN (SELECT TBL2.* FROM " +
                                    "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                        CreateGroupWhere(
                                            Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                            Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                    " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                    "AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC OR TBL1.RC = TBL2.RC) AS TBLA1 " +
                                    "LEFT JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " +
                                    Row["ID"] + ") WHERE TBL2.ID IS NULL";
                            else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                CommandNewSpisZn = "SELECT TBLA1.SPISZNACKA FROM (SELECT TBL1.SPISZNACKA FROM (SELECT SPISZNACKA, RC FROM SUBJEKTYFULL WHERE STATE = 'ACTIVE' And DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBL1 INNER JOIN (SELECT TBL2.* FROM " +
                                    "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                        CreateGroupWhere(
                                            Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                            Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                    " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                    "AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.RC = TBL2.IC) AS TBLA1 " +
                                    "LEFT JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " +
                                    Row["ID"] + ") WHERE TBL2.ID IS NULL";


                            // Outside FullDataExtended there is a single registration query for
                            // the whole profile, sent through MonitoringMdbClient to the
                            // SledovaneSubjekty database.
                            DatabaseResult Result = MonitoringMdbClient.Execute(CommandNewSpisZn, MonitoringDatabase.SledovaneSubjekty);

                            // The full SQL text is logged, which helps when a profile's filters
                            // produce a query the database rejects.
                            Program.Logger.Info("Dokončen CommandNewSpisZn: " + CommandNewSpisZn);
                            // A failure here is only reported. The export below still runs for
                            // cases registered on earlier passes.
                            if (Result.State == DatabaseResult.StateEnum.Ok)
                            {
                                DataTable Table = (DataTable)Result.Result;
                                // Unlike the grouped branch, this branch has no pause and no count
                                // poll after saving. The event queries below follow at once.
                                if (Table.Rows.Count > 0)
                                {
                                    foreach (DataRow ItemRow in Table.Rows)
                                    {
                                        // New cases are registered with LASTID 0, just as in the
                                        // grouped branch.
                                        SledIdentAdapter.Add(Convert.ToInt32(Row["ID"]), ItemRow["SPISZNACKA"].ToString(), 0);
                                    }
                                    SledIdentAdapter.Update();
                                }
                            }
                            else
                            {
                                ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad SledIdent.");
                            }
                        }


                        // TYPE 0 means export to a file. Any other value, including null, falls
                        // through to the e-mail branch.
                        if (Row["TYPE"] != DBNull.Value && Convert.ToInt32(Row["TYPE"]) == 0)
                        {
                            // DokoncenoModul3 is the stop flag for the paging loops below. The
                            // helpers that run each page set it to 1 when no more rows remain.
                            DokoncenoModul3 = 0;
                            // FORMAT is compared case-insensitively. A value other than XML or CSV
                            // writes nothing, yet the profile is still stamped as exported below.
                            if (Row["FORMAT"] != DBNull.Value && Row["FORMAT"].ToString().Equals("XML", StringComparison.OrdinalIgnoreCase))
                            {
                                // A null FILEPATH becomes an empty string, which also fails in
                                // Substring. The yyy specifier pads the year to at least three
                                // digits, so a four-digit year prints in full. For out.xml at
                                // 14:05:09.123, the name becomes out, then the year, month and
                                // day, then _140509_123, then .xml.
                                string File = Row["FILEPATH"].ToString();
                                // A timestamp is inserted in front of the last four characters of
                                // the configured path. For example, "out.xml" becomes "out" +
                                // yyyMMdd_HHmmss_fff + ".xml". The rule assumes a four-character
                                // extension such as ".xml". A path shorter than four characters
                                // makes Substring throw.
                                File = string.Format("{0}{1:yyyMMdd_HHmmss_fff}{2}", File.Substring(0, File.Length - 4), DateTime.Now, File.Substring(File.Length - 4));
                                // The log line shows the final file name with its timestamp.
                                Program.Logger.Info("Export do: " + File);

                                // These settings are built but never passed to the XmlTextWriter,
                                // so the writer keeps its own defaults.
                                XmlWriterSettings settings = new XmlWriterSettings();
                                settings.Indent = true;
                                settings.ConformanceLevel = ConformanceLevel.Auto;
                                // FileMode.Create replaces any existing file of the same name.
                                // Because the name carries a millisecond timestamp, that only
                                // happens for two exports in the same millisecond.
                                using (FileStream Stream = new FileStream(File, FileMode.Create))
                                {
                                    // writer is a shared field, so doCommandXML can append
                                    // elements to the same document for every page and every
                                    // group.
                                    writer = new XmlTextWriter(Stream, AppSettings.Encoding);
                                    // WriteStartDocument emits the XML declaration, which names
                                    // the encoding given to the writer. It has to come before the
                                    // root element.
                                    writer.WriteStartDocument();
                                    // All exported events go under a single "data" root, which is
                                    // closed after the paging loops finish.
                                    writer.WriteStartElement("data");

                                    // This query lists the profile's tracked subjects with their
                                    // group name, and with their user when the account system is
                                    // on. This method only stores its result in SkupinyTableModul3
                                    // and does not read the table again.
                                    string CommandSkupiny = "";
                                    // With the account system on, each tracked subject row is also
                                    // joined to its owning user, adding ID_UZIVATEL and
                                    // UZIVATEL_TEXT.
                                    if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                        CommandSkupiny = "SELECT TBL1.*, TBL2.ID AS ID_UZIVATEL, TBL2.NAZEV AS UZIVATEL_TEXT FROM (SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" +
                                            Poznamky.notes.MIR.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.NAZEV, TBL1.RC, TBL1.PRIJMENI, TBL1.JMENO, TBL1.DATUMNAROZENI, TBL2.ID " +
                                            "AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjekty" +
                                            CreateGroupWhere(
                                            Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                            Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 INNER JOIN Uzivatele AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID";
                                    else
                                        CommandSkupiny = "SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" +
                                            Poznamky.notes.MIR.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.NAZEV, TBL1.RC, TBL1.PRIJMENI, TBL1.JMENO, TBL1.DATUMNAROZENI, TBL2.ID " +
                                            "AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjekty" +
                                            CreateGroupWhere(
                                            Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                            Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID";

                                    // The subject list is sent to the Vysledky database handle,
                                    // while the registration queries above used SledovaneSubjekty.
                                    DatabaseResult Result = MonitoringMdbClient.Execute(CommandSkupiny, MonitoringDatabase.Vysledky);

                                    // The query is logged after the call, whatever its result, so
                                    // a failing query text appears next to the warning below.
                                    Program.Logger.Info("Dokončen CommandSkupiny: " + CommandSkupiny);
                                    if (Result.State == DatabaseResult.StateEnum.Ok)
                                    {
                                        // If this query fails, SkupinyTableModul3 keeps whatever
                                        // the previous profile left in it.
                                        SkupinyTableModul3 = (DataTable)Result.Result;
                                    }
                                    else
                                    {
                                        // A failure here only warns, and the paging below still
                                        // runs.
                                        ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
                                    }

                                    // MYID paging starts from 0, so the first page holds the
                                    // lowest matching event IDs.
                                    Soubor_DBIndex_XML = 0;
                                    // Each pass fetches at most 5000 rows ordered by MYID. The
                                    // loop relies on doCommandXML to move Soubor_DBIndex_XML past
                                    // the last row and to set DokoncenoModul3 when the data runs
                                    // out.
                                    while (DokoncenoModul3 < 1)
                                    {
                                        // The filter strings depend only on the profile. They are
                                        // rebuilt on each page but come out the same every time.
                                        string WhereUdalostiString = "";
                                        // When a type list exists, the clause opens with two
                                        // parentheses. The inner one closes after the type list,
                                        // and the outer one after the optional exclusion, giving
                                        // WHERE ((types) AND (exclusion)).
                                        if (WhereUdalostItemsWhereEventsUdalosti.BuildString().Length > 0)
                                        {
                                            // With types 5 and 7 and participant changes excluded,
                                            // this gives " WHERE ((TYP = 5 OR TYP = 7) AND (TYP <>
                                            // 1 AND TYP <> 2))".
                                            WhereUdalostiString = " WHERE ((" + WhereUdalostItemsWhereEventsUdalosti.BuildString() + ")";
                                            if (WhereUdalostItemsWhereZmenaUcastnika.BuildString().Length > 0)
                                            {
                                                WhereUdalostiString = WhereUdalostiString + " AND (" + WhereUdalostItemsWhereZmenaUcastnika.BuildString() + ")";
                                            }
                                            // This closes the outer parenthesis opened by "((", so
                                            // the clause is balanced whether or not the exclusion
                                            // was added. With types only, it reads WHERE ((TYP = 5
                                            // OR TYP = 7)).
                                            WhereUdalostiString += ")";
                                        }
                                        else if (WhereUdalostItemsWhereZmenaUcastnika.BuildString().Length > 0)
                                        {
                                            // With no types but participant changes excluded, the
                                            // exclusion alone becomes the clause: WHERE (TYP <> 1
                                            // AND TYP <> 2).
                                            WhereUdalostiString = " WHERE (" + WhereUdalostItemsWhereZmenaUcastnika.BuildString() + ")";
                                        }
                                        // With no types and no exclusion, a single state A gives
                                        // WHERE (DRUHSTAVRIZENI = 'A'). With the exclusion, it
                                        // gives WHERE (TYP <> 1 AND TYP <> 2) AND (DRUHSTAVRIZENI
                                        // = 'A'). When types exist, the OR comes after the closed
                                        // type clause, so an event matching a state passes even if
                                        // it is of type 1 or 2.
                                        string WhereStavyString = "";
                                        // With no event types, the case-state list becomes the
                                        // WHERE clause, or is added with AND to the participant
                                        // exclusion.
                                        if (WhereUdalostItemsWhereEventsUdalosti.BuildString().Length == 0 && WhereUdalostItemsWhereStavyRizeni.BuildString().Length > 0)
                                            WhereStavyString = (WhereUdalostiString.Length > 0 ? " AND (" : " WHERE (") + WhereUdalostItemsWhereStavyRizeni.BuildString() + ")";
                                        // With event types present, case states are added with OR.
                                        // An event then qualifies by matching either its type or
                                        // its case state. With the example above, this appends "
                                        // OR (DRUHSTAVRIZENI = '...')".
                                        if (WhereUdalostItemsWhereEventsUdalosti.BuildString().Length > 0 && WhereUdalostItemsWhereStavyRizeni.BuildString().Length > 0)
                                            WhereStavyString = " OR (" + WhereUdalostItemsWhereStavyRizeni.BuildString() + ")";

                                        // In FullDataExtended, events are matched to tracked
                                        // subjects per group using each group's comparison flags.
                                        // Every group writes into the same XML document.
                                        if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                                        {
                                            // The same group list used in the registration step is
                                            // read again for the export.
                                            string CommandSkupiny2 = "SELECT * FROM SKUPINY" + CreateGroupIDWhere(Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                            Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, SkupinyTableModul4);
                                            // Setting the flag to 1 before the group query makes
                                            // the outer while run only once. Each group's inner
                                            // loop resets the flag to 0 and leaves it at 1. A
                                            // failed group query or an empty group list also
                                            // leaves it at 1.
                                            DokoncenoModul3 = 1;
                                            DatabaseResult Result2 = MdbClient.Execute(CommandSkupiny2, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                                            // On success every group pages its own events. On
                                            // failure the profile is marked as failed, so its
                                            // cursors do not move.
                                            if (Result2.State == DatabaseResult.StateEnum.Ok)
                                            {
                                                // The group list is re-read on every outer page.
                                                // Each group then runs its own inner paging loop.
                                                DataTable SkupinyTable = ((DataTable)Result2.Result).Copy();
                                                // One builder is made per note definition, in the
                                                // same order as Poznamky.notes.MIR. Each builder
                                                // joins its values with ", ".
                                                List<StringBuilder> Poznamky2 = new List<StringBuilder>();
                                                for (int j = 0; j < Poznamky.notes.MIR.Count; j++)
                                                    Poznamky2.Add(new StringBuilder(", "));

                                                // Groups are processed in the order the query
                                                // returned them, and their pages follow one another
                                                // in the document.
                                                foreach (DataRow SkupinyRow in SkupinyTable.Rows)
                                                {
                                                    // The match condition is rebuilt exactly as in the
                                                    // registration step, from the same six flags.
                                                    StringBuilder CommandWhereString = new StringBuilder(" AND ");
                                                    if (SkupinyRow["COMPARE_NAZEV"].ToString().Equals("1"))
                                                        CommandWhereString.AddString(string.Format("TBL1.NAZEVOSOBY = TBL2.NAZEV"));
                                                    if (SkupinyRow["COMPARE_JMENO"].ToString().Equals("1"))
                                                        CommandWhereString.AddString(string.Format("TBL1.JMENO = TBL2.JMENO"));
                                                    if (SkupinyRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
                                                        CommandWhereString.AddString(string.Format("TBL1.NAZEVOSOBY = TBL2.PRIJMENI"));
                                                    if (SkupinyRow["COMPARE_IC"].ToString().Equals("1"))
                                                        CommandWhereString.AddString(string.Format("TBL1.IC = TBL2.IC"));
                                                    if (SkupinyRow["COMPARE_RC"].ToString().Equals("1"))
                                                        CommandWhereString.AddString(string.Format("TBL1.RC = TBL2.RC"));
                                                    if (SkupinyRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                                                        CommandWhereString.AddString(string.Format("TBL1.DATUMNAROZENI = TBL2.DATUMNAROZENI"));

                                                    // For each note definition, this reads the group-row
                                                    // column named by the definition's NAME.
                                                    for (int j = 0; j < Poznamky.notes.MIR.Count; j++)
                                                    {
                                                        // A group's note value is added only when it is
                                                        // neither null nor empty, so a group without that
                                                        // note leaves no empty entry.
                                                        if (SkupinyRow[Poznamky.notes.MIR[j].NAME] != DBNull.Value && SkupinyRow[Poznamky.notes.MIR[j].NAME].ToString().Length > 0)
                                                            Poznamky2[j].AddString(SkupinyRow[Poznamky.notes.MIR[j].NAME].ToString());
                                                    }

                                                    // The stop flag and the MYID cursor are reset for
                                                    // each group, so every group pages from the first
                                                    // event.
                                                    DokoncenoModul3 = 0;
                                                    // The cursor is read into the query text each time
                                                    // the loop builds a command. After doCommandXML
                                                    // raises it to, say, 5123, the next page asks for
                                                    // MYID > 5123.
                                                    Soubor_DBIndex_XML = 0;
                                                    while (DokoncenoModul3 < 1)
                                                    {
                                                        // The new-events-only variant filters twice. The
                                                        // inner query keeps MYID above the page cursor, and
                                                        // the join with SledIdent keeps MYID above that
                                                        // case's LASTID for this profile. With LASTID 1200
                                                        // and cursor 0, the first page holds events from
                                                        // 1201 upward, at most 5000 of them.
                                                        string Command = "";
                                                        // A group with no comparison flag ends its loop at
                                                        // once, because it would otherwise produce an empty
                                                        // ON clause.
                                                        if (CommandWhereString.BuildString().Length == 0) {
                                                            DokoncenoModul3 = 1;
                                                            continue;
                                                        }

                                                        // EXPORT_WHICH_EVENTS equal to 0 exports every
                                                        // matching event above the page cursor, whatever was
                                                        // sent before. Any other value, including null,
                                                        // exports only events newer than each case's LASTID
                                                        // for this profile.
                                                        if (Row["EXPORT_WHICH_EVENTS"] != DBNull.Value && Convert.ToInt32(Row["EXPORT_WHICH_EVENTS"]) == 0)
                                                        {
                                                            // The empty POZNAMKA, SYSTEM and UZIVATEL_SKUPINA
                                                            // columns keep the same output shape as the other
                                                            // query variants.
                                                            Command = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MIR.GetDbSelectQuery("TBL2.", ", ") + " FROM " +
                                                            "(SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.DATUMNAROZENI, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                            "(SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL2.DATUMNAROZENI, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                            '(' +
                                                            "SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                            "VYSLEDKY" + WhereUdalostiString +
                                                            WhereStavyString +
                                                            ") AS TBL1 " +
                                                            "LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                            "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                            "(SELECT TBL2.* FROM " +
                                                                    "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                                        CreateGroupWhere(
                                                                            Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                            Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                                    " GROUP BY IC, RC, NAZEV, PRIJMENI, JMENO, DATUMNAROZENI) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                                    "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                            "AS TBL2 ON " + CommandWhereString.BuildString() + " WHERE TBL1.MYID > " + Soubor_DBIndex_XML.ToString() +
                                                            " ORDER BY TBL1.MYID";

                                                        }
                                                        else
                                                        {
                                                            // The outer INNER JOIN with SledIdent also drops
                                                            // events from cases that have no SledIdent row for
                                                            // this profile.
                                                            Command = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MIR.GetDbSelectQuery("TBL2.", ", ") + " FROM " +
                                                            "(SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.DATUMNAROZENI, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                            "(SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL2.DATUMNAROZENI, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                            '(' +
                                                            "SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                            "VYSLEDKY" + WhereUdalostiString +
                                                            WhereStavyString +
                                                            ") AS TBL1 " +
                                                            "LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                            "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                            "(SELECT TBL2.* FROM " +
                                                                    "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                                        CreateGroupWhere(
                                                                            Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                            Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                                    " GROUP BY IC, RC, NAZEV, PRIJMENI, JMENO, DATUMNAROZENI) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                                    "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                            "AS TBL2 ON " + CommandWhereString.BuildString() + " WHERE TBL1.MYID > " + Soubor_DBIndex_XML.ToString() +
                                                            ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " +
                                                            Row["ID"] + ") ORDER BY TBLA1.MYID";
                                                        }

                                                        // The group ID is passed so each written row can be
                                                        // tied to the group whose comparison rule matched
                                                        // it.
                                                        doCommandXML(Command, Row, SkupinyRow["ID"].ToString());
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad Skupinami.");
                                                // This flag keeps LAST_ID and every LASTID where
                                                // they were, so the same events are eligible again
                                                // on the next due pass. The loop still ends, and the
                                                // root element is still closed.
                                                ExportFailedModul3 = true;
                                            }
                                        }
                                        else
                                        {
                                            // Command keeps its empty value when the app type
                                            // matches none of the three listed below.
                                            string Command = "";
                                            // This is the same choice as in the grouped branch.
                                            // The value 0 exports everything above the page
                                            // cursor. Any other value, or null, adds the SledIdent
                                            // join on LASTID.
                                            if (Row["EXPORT_WHICH_EVENTS"] != DBNull.Value && Convert.ToInt32(Row["EXPORT_WHICH_EVENTS"]) == 0)
                                            {
                                                // The mapping of app type to join rule is the same
                                                // as for the case-number queries above, except that
                                                // FullData compares IDENTIFIKATOR with IC here.
                                                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                                    Command = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MIR.GetDbSelectQuery("TBL2.", ", ") + " FROM " +
                                                        "(SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.IC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                        "(SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.IC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        '(' +
                                                        "SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        "VYSLEDKY" + WhereUdalostiString +
                                                        WhereStavyString +
                                                        ") AS TBL1 " +
                                                        "LEFT JOIN SUBJEKTY AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                        "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                        "(SELECT TBL2.* FROM " +
                                                                "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                                    CreateGroupWhere(
                                                                        Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                        Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                                " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                                "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                        "AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.MYID > " + Soubor_DBIndex_XML.ToString() +
                                                        " ORDER BY TBL1.MYID";
                                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                                                    Command = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MIR.GetDbSelectQuery("TBL2.", ", ") + " FROM " +
                                                        "(SELECT TBLA1.MYID, TBLA1.IDENTIFIKATOR, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                        "(SELECT TBL1.MYID, TBL1.IDENTIFIKATOR, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        '(' +
                                                        "SELECT MYID, IDENTIFIKATOR, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        "VYSLEDKY" + WhereUdalostiString +
                                                        WhereStavyString +
                                                        ") AS TBL1 " +
                                                        "LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                        "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                        "(SELECT TBL2.* FROM " +
                                                                "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                                    CreateGroupWhere(
                                                                        Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                        Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                                " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                                "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                        "AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.IC OR TBL1.RC = TBL2.RC WHERE TBL1.MYID > " + Soubor_DBIndex_XML.ToString() +
                                                        " ORDER BY TBL1.MYID";
                                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                                    Command = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MIR.GetDbSelectQuery("TBL2.", ", ") + " FROM " +
                                                        "(SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                        "(SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        '(' +
                                                        "SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        "VYSLEDKY" + WhereUdalostiString +
                                                        WhereStavyString +
                                                        ") AS TBL1 " +
                                                        "LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                        "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                        "(SELECT TBL2.* FROM " +
                                                                "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                                    CreateGroupWhere(
                                                                        Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                        Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                                " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                                "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                        "AS TBL2 ON TBL1.RC = TBL2.IC WHERE TBL1.MYID > " + Soubor_DBIndex_XML.ToString() +
                                                        " ORDER BY TBL1.MYID";
                                            }
                                            else
                                            {
                                                // The new-only variants wrap the same per-app-type
                                                // queries and add the SledIdent join. Only cases
                                                // already registered for this profile, and only
                                                // events above their LASTID, come back.
                                                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                                    Command = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MIR.GetDbSelectQuery("TBL2.", ", ") + " FROM " +
                                                        "(SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.IC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                        "(SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.IC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        '(' +
                                                        "SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        "VYSLEDKY" + WhereUdalostiString +
                                                        WhereStavyString +
                                                        ") AS TBL1 " +
                                                        "LEFT JOIN SUBJEKTY AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                        "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                        "(SELECT TBL2.* FROM " +
                                                                "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                                    CreateGroupWhere(
                                                                        Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                        Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                                " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                                "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                        "AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.MYID > " + Soubor_DBIndex_XML.ToString() +
                                                        ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " +
                                                        Row["ID"] + ") ORDER BY TBLA1.MYID";
                                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                                                    Command = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MIR.GetDbSelectQuery("TBL2.", ", ") + " FROM " +
                                                        "(SELECT TBLA1.MYID, TBLA1.IDENTIFIKATOR, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                        "(SELECT TBL1.MYID, TBL1.IDENTIFIKATOR, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        '(' +
                                                        "SELECT MYID, IDENTIFIKATOR, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        "VYSLEDKY" + WhereUdalostiString +
                                                        WhereStavyString +
                                                        ") AS TBL1 " +
                                                        "LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                        "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                        "(SELECT TBL2.* FROM " +
                                                                "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                                    CreateGroupWhere(
                                                                        Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                        Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                                " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                                "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                        "AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.IC OR TBL1.RC = TBL2.RC WHERE TBL1.MYID > " + Soubor_DBIndex_XML.ToString() +
                                                        ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " +
                                                        Row["ID"] + ") ORDER BY TBLA1.MYID";
                                                else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                                    Command = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MIR.GetDbSelectQuery("TBL2.", ", ") + " FROM " +
                                                        "(SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                        "(SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        '(' +
                                                        "SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                        "VYSLEDKY" + WhereUdalostiString +
                                                        WhereStavyString +
                                                        ") AS TBL1 " +
                                                        "LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                        "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                        "(SELECT TBL2.* FROM " +
                                                                "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                                    CreateGroupWhere(
                                                                        Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                        Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                                " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                                "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                        "AS TBL2 ON TBL1.RC = TBL2.IC WHERE TBL1.MYID > " + Soubor_DBIndex_XML.ToString() +
                                                        ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " +
                                                        Row["ID"] + ") ORDER BY TBLA1.MYID";
                                            }

                                            // The full query is logged before it runs, and a
                                            // completion line after. A hang inside doCommandXML
                                            // therefore shows up as a start line with no matching
                                            // end line.
                                            Program.Logger.Info("Start Command: " + Command);

                                            // "-1" marks output that was not split by group.
                                            doCommandXML(Command, Row, "-1");

                                            Program.Logger.Info("Dokončen Command");
                                        }
                                    }

                                    // The root element is closed only after every page and group
                                    // has been written. An exception thrown earlier leaves the
                                    // file with no closing tag.
                                    writer.WriteEndElement();
                                    // Close flushes the writer and also closes the FileStream
                                    // under it, so the using block's dispose afterwards has
                                    // nothing left to release.
                                    writer.Close();
                                }
                            }
                            else if (Row["FORMAT"] != DBNull.Value && Row["FORMAT"].ToString().Equals("CSV", StringComparison.OrdinalIgnoreCase))
                            {
                                DokoncenoModul3 = 0;
                                // The CSV cursor starts at 0, and InsertToCsvFile takes over the
                                // paging.
                                Soubor_DBIndex_CSV = 0;
                                // FILEPATH is read again for the CSV path, and the same
                                // four-character rule applies. A null or very short path fails in
                                // Substring here too.
                                string File = Row["FILEPATH"].ToString();
                                // This is the same naming rule as for the XML file. For report.csv
                                // the result is report, then the timestamp, then .csv.
                                File = string.Format("{0}{1:yyyMMdd_HHmmss_fff}{2}", File.Substring(0, File.Length - 4), DateTime.Now, File.Substring(File.Length - 4));
                                Program.Logger.Info("Export do: " + File);
                                // Unlike the XML path, only EXPORT_WHICH_EVENTS equal to 1 asks
                                // for new events only. A null value is passed as false.
                                InsertToCsvFile(Row, File, Soubor_DBIndex_CSV, Row["EXPORT_WHICH_EVENTS"] != DBNull.Value && Convert.ToInt32(Row["EXPORT_WHICH_EVENTS"]) == 1 ? true : false,
                                    WhereUdalostItemsWhereEventsUdalosti, WhereUdalostItemsWhereZmenaUcastnika, WhereUdalostItemsWhereStavyRizeni, false);
                            }
                        }
                        else
                        {
                            // smtp and the other mail values are shared fields read by
                            // doCommandEmail.
                            smtp = new SmtpClient();

                            // EMAIL_SMTP null or 0 selects the built-in server. 1 selects the
                            // profile's own server. Any other value leaves SmtpClient with its
                            // defaults.
                            if (Row["EMAIL_SMTP"] == DBNull.Value || Convert.ToInt32(Row["EMAIL_SMTP"]) == 0)
                            {
                                // EMAIL_SMTP null or 0 uses the built-in server on port 25 with
                                // SSL off. Its login password is read from the application's
                                // configuration file, not from the profile row.
                                smtp.Host = "smtp.mailhost.example";
                                smtp.Port = 25;
                                smtp.Credentials = new System.Net.NetworkCredential("infomail@mailhost.example", System.Configuration.ConfigurationManager.AppSettings["BuiltInSmtpPassword"]);
                                // The timeout is in milliseconds, so 30000 is 30 seconds.
                                smtp.Timeout = 30000; //v milisekundach
                                smtp.EnableSsl = false;
                            }
                            else if (Convert.ToInt32(Row["EMAIL_SMTP"]) == 1)
                            {
                                // EMAIL_SMTP_ADDRESS is used as the host name exactly as stored. A
                                // null value becomes an empty host.
                                smtp.Host = Row["EMAIL_SMTP_ADDRESS"].ToString();
                                // A null port falls back to 25.
                                smtp.Port = Row["EMAIL_SMTP_PORT"] == DBNull.Value ? 25 : Convert.ToInt32(Row["EMAIL_SMTP_PORT"]);
                                // Credentials are set only when both the user name and the
                                // password are non-empty. Otherwise the client sends no login.
                                if (Row["EMAIL_SMTP_USERNAME"].ToString().Length > 0 && Row["EMAIL_SMTP_PASSWORD"].ToString().Length > 0)
                                {
                                    smtp.Credentials = new System.Net.NetworkCredential(Row["EMAIL_SMTP_USERNAME"].ToString(), Row["EMAIL_SMTP_PASSWORD"].ToString());
                                }
                                smtp.Timeout = 30000; //v milisekundach
                                // SSL is on only when EMAIL_SMTP_SSL is exactly 1. A null or any
                                // other number leaves it off.
                                if (Row["EMAIL_SMTP_SSL"] != DBNull.Value && Convert.ToInt32(Row["EMAIL_SMTP_SSL"]) == 1)
                                {
                                    smtp.EnableSsl = true;
                                }
                                else
                                {
                                    smtp.EnableSsl = false;
                                }
                            }

                            // An empty or null EMAIL_FROM falls back to the built-in sender
                            // address.
                            if (Row["EMAIL_FROM"] != DBNull.Value && Row["EMAIL_FROM"].ToString().Length > 0)
                                Od = Row["EMAIL_FROM"].ToString();
                            else Od = "infomail@mailhost.example";

                            // With the built-in server, the built-in sender is always used, even
                            // when EMAIL_FROM is filled in. This check has to stay after the one
                            // above.
                            if (Row["EMAIL_SMTP"] == DBNull.Value || Convert.ToInt32(Row["EMAIL_SMTP"]) == 0)
                            {
                                Od = "infomail@mailhost.example";
                            }

                            // The flag is reset before the mail paging, and doCommandEmail sets it
                            // to 1 when no rows remain.
                            DokoncenoModul3 = 0;
                            // EMAIL_TO is passed straight to MailMessage. Null turns into an empty
                            // string here, and MailMessage rejects an empty or malformed address.
                            Message = new MailMessage(Od, Row["EMAIL_TO"].ToString());

                            // The temporary file names are built from the current day, month,
                            // year, hour, minute, second and millisecond. DateTime.Now is read
                            // separately for each part, so a tick boundary can fall between parts.
                            Path1 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportVse" + CompleteString(DateTime.Now.Day.ToString(), 2) +
                                CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) +
                                CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) +
                                CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";

                            // Path2 uses the same timestamp pattern as Path1 with a different
                            // prefix. DateTime.Now is read again, so its time parts can differ
                            // from those in Path1.
                            Path2 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportPrirustky" + CompleteString(DateTime.Now.Day.ToString(), 2) +
                                CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) +
                                CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) +
                                CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";

                            // The body file gets the same timestamp pattern with an .html
                            // extension.
                            PathBody = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\EmailBody" + CompleteString(DateTime.Now.Day.ToString(), 2) +
                                CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) +
                                CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) +
                                CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".html";

                            // Any file left with the same name is removed, so this run does not
                            // append to stale content.
                            if (File.Exists(Path1)) File.Delete(Path1);
                            if (File.Exists(Path2)) File.Delete(Path2);

                            // A null subject gets the default Czech text. An empty, non-null
                            // subject is kept as an empty subject.
                            if (Row["EMAIL_SUBJECT"] != DBNull.Value) Message.Subject = Row["EMAIL_SUBJECT"].ToString();
                            else Message.Subject = "Export do emailu Monitoring insolvenčního rejstříku";
                            // Encoding.Default is the system ANSI code page, so the Czech
                            // characters depend on the machine's regional settings.
                            Message.BodyEncoding = Encoding.Default;
                            // The subject uses the same ANSI code page as the body, so both are
                            // encoded alike.
                            Message.SubjectEncoding = Encoding.Default;

                            // Body is a shared field. Clearing it here keeps the previous
                            // profile's text out of this message before the optional opening block
                            // is added.
                            Body = "";
                            // The opening text is added only when it is non-null and non-empty. It
                            // is wrapped in a full-width div with a bottom margin.
                            if (Row["EMAIL_MESSAGESTART"] != DBNull.Value && Row["EMAIL_MESSAGESTART"].ToString().Length > 0)
                            {
                                // EMAIL_MESSAGESTART is inserted into the HTML body exactly as
                                // stored, without escaping.
                                Body += "<div style=\"width: 100%; height: auto; float: left; margin-bottom: 10px;\">" + Row["EMAIL_MESSAGESTART"].ToString() + "</div>";
                            }

                            string CommandSkupiny = "";
                            // This builds the same subject list as the file export, with user
                            // columns only when the account system is on.
                            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                CommandSkupiny = "SELECT TBL1.*, TBL2.ID AS ID_UZIVATEL, TBL2.NAZEV AS UZIVATEL_TEXT FROM (SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" +
                                    Poznamky.notes.MIR.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.NAZEV, TBL1.RC, TBL1.PRIJMENI, TBL1.JMENO, TBL1.DATUMNAROZENI, TBL2.ID " +
                                    "AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjekty" +
                                    CreateGroupWhere(
                                    Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                    Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 INNER JOIN Uzivatele AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID";
                            else
                                CommandSkupiny = "SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" +
                                    Poznamky.notes.MIR.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.NAZEV, TBL1.RC, TBL1.PRIJMENI, TBL1.JMENO, TBL1.DATUMNAROZENI, TBL2.ID " +
                                    "AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjekty" +
                                    CreateGroupWhere(
                                    Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                    Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID";

                            // The query is sent to the Vysledky handle, as in the file branch.
                            DatabaseResult Result = MonitoringMdbClient.Execute(CommandSkupiny, MonitoringDatabase.Vysledky);

                            if (Result.State == DatabaseResult.StateEnum.Ok)
                            {
                                // If this query fails, SkupinyTableModul3 keeps the previous
                                // profile's table.
                                SkupinyTableModul3 = (DataTable)Result.Result;
                            }
                            else
                            {
                                // A failure only warns, and the mail paging below still runs.
                                ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
                            }

                            // doCommandEmail ends this loop by setting DokoncenoModul3. It
                            // advances Email_DBIndex between pages of 5000.
                            while (DokoncenoModul3 < 1)
                            {
                                // The filter clauses are rebuilt exactly as in the XML branch from
                                // the same three builders, so both paths select the same events
                                // for the same profile.
                                string WhereUdalostiString = "";
                                if (WhereUdalostItemsWhereEventsUdalosti.BuildString().Length > 0)
                                {
                                    WhereUdalostiString = " WHERE ((" + WhereUdalostItemsWhereEventsUdalosti.BuildString() + ")";
                                    if (WhereUdalostItemsWhereZmenaUcastnika.BuildString().Length > 0)
                                    {
                                        WhereUdalostiString = WhereUdalostiString + " AND (" + WhereUdalostItemsWhereZmenaUcastnika.BuildString() + ")";
                                    }
                                    WhereUdalostiString += ")";
                                }
                                else if (WhereUdalostItemsWhereZmenaUcastnika.BuildString().Length > 0)
                                {
                                    WhereUdalostiString = " WHERE (" + WhereUdalostItemsWhereZmenaUcastnika.BuildString() + ")";
                                }
                                string WhereStavyString = "";
                                if (WhereUdalostItemsWhereEventsUdalosti.BuildString().Length == 0 && WhereUdalostItemsWhereStavyRizeni.BuildString().Length > 0)
                                    WhereStavyString = (WhereUdalostiString.Length > 0 ? " AND (" : " WHERE (") + WhereUdalostItemsWhereStavyRizeni.BuildString() + ")";
                                if (WhereUdalostItemsWhereEventsUdalosti.BuildString().Length > 0 && WhereUdalostItemsWhereStavyRizeni.BuildString().Length > 0)
                                    WhereStavyString = " OR (" + WhereUdalostItemsWhereStavyRizeni.BuildString() + ")";


                                // FullDataExtended builds one message from all groups. The other
                                // app types run a single query per page.
                                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                                {
                                    string CommandSkupiny2 = "SELECT * FROM SKUPINY" + CreateGroupIDWhere(Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                    Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, SkupinyTableModul4);
                                    // As in the XML branch, the flag is set to 1 first, so the
                                    // outer loop runs once and the group loops reset and end it.
                                    DokoncenoModul3 = 1;
                                    DatabaseResult Result2 = MdbClient.Execute(CommandSkupiny2, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                                    if (Result2.State == DatabaseResult.StateEnum.Ok)
                                    {
                                        // The table is copied so its rows stay fixed while other
                                        // queries run for each group.
                                        DataTable SkupinyTable = ((DataTable)Result2.Result).Copy();

                                        // Counts the groups seen so far. The last group that
                                        // compares anything is flagged to doCommandEmail, so the
                                        // message is finished only after every group has added its
                                        // rows; a group that compares nothing is skipped below.
                                        int Pocet2 = 0;
                                        // PosledniSkupina is the 1-based position of the last
                                        // group that has any comparison flag set. If no group has
                                        // one, it stays 0, every group is skipped below, and
                                        // doCommandEmail is never called for this profile.
                                        int PosledniSkupina = 0;
                                        // For each group row i, PosledniSkupina becomes i + 1 if
                                        // any of the six flags is "1". With three groups where
                                        // only the first two compare something, it ends at 2.
                                        for (int i = 0; i < SkupinyTable.Rows.Count; i++)
                                            foreach (string Compare in new[] { "COMPARE_NAZEV", "COMPARE_JMENO", "COMPARE_PRIJMENI", "COMPARE_IC", "COMPARE_RC", "COMPARE_DATUMNAROZENI" })
                                                if (SkupinyTable.Rows[i][Compare].ToString().Equals("1")) PosledniSkupina = i + 1;
                                        foreach (DataRow SkupinyRow in SkupinyTable.Rows)
                                        {
                                            // Pocet2 is raised before the empty-condition check,
                                            // so it stays in step with the 1-based positions
                                            // counted above, even for groups that are skipped. In
                                            // the three-group example, the second group has Pocet2
                                            // equal to 2 and is passed as the last group.
                                            Pocet2++;
                                            StringBuilder CommandWhereString = new StringBuilder(" AND ");
                                            if (SkupinyRow["COMPARE_NAZEV"].ToString().Equals("1"))
                                                CommandWhereString.AddString(string.Format("TBL1.NAZEVOSOBY = TBL2.NAZEV"));
                                            if (SkupinyRow["COMPARE_JMENO"].ToString().Equals("1"))
                                                CommandWhereString.AddString(string.Format("TBL1.JMENO = TBL2.JMENO"));
                                            if (SkupinyRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
                                                CommandWhereString.AddString(string.Format("TBL1.NAZEVOSOBY = TBL2.PRIJMENI"));
                                            if (SkupinyRow["COMPARE_IC"].ToString().Equals("1"))
                                                CommandWhereString.AddString(string.Format("TBL1.IC = TBL2.IC"));
                                            if (SkupinyRow["COMPARE_RC"].ToString().Equals("1"))
                                                CommandWhereString.AddString(string.Format("TBL1.RC = TBL2.RC"));
                                            if (SkupinyRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
                                                CommandWhereString.AddString(string.Format("TBL1.DATUMNAROZENI = TBL2.DATUMNAROZENI"));

                                            // Each group starts its own paging with the flag
                                            // cleared.
                                            DokoncenoModul3 = 0;
                                            // The e-mail cursor is reset for each group, so every
                                            // group starts from the lowest MYID.
                                            Email_DBIndex = 0;
                                            while(DokoncenoModul3 < 1)
                                            {
                                                // Unlike the file queries, the mail query adds no
                                                // note columns from Poznamky. Email_DBIndex is
                                                // spliced in as MYID > cursor, so after
                                                // doCommandEmail moves it to 5000, the next page
                                                // asks for MYID > 5000.
                                                string Command = "";
                                                // A group with no flags ends its loop before any
                                                // query and sends nothing. Its position is never
                                                // chosen as the last group.
                                                if (CommandWhereString.BuildString().Length == 0) {
                                                    DokoncenoModul3 = 1;
                                                    continue;
                                                }
                                                
                                                // E-mail always sends new events only. The SledIdent
                                                // join with MYID > LASTID applies regardless of
                                                // EXPORT_WHICH_EVENTS.
                                                Command = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM " +
                                                "(SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.DATUMNAROZENI, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                "(SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL2.DATUMNAROZENI, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                '(' +
                                                "SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                "VYSLEDKY" + WhereUdalostiString +
                                                WhereStavyString +
                                                ") AS TBL1 " +
                                                "LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                "(SELECT TBL2.* FROM " +
                                                        "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                            CreateGroupWhere(
                                                                Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                        " GROUP BY IC, RC, NAZEV, PRIJMENI, JMENO, DATUMNAROZENI) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                        "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                "AS TBL2 ON " + CommandWhereString.BuildString() + " WHERE TBL1.MYID > " + Email_DBIndex.ToString() +
                                                ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " +
                                                Row["ID"] + ") ORDER BY TBLA1.MYID";

                                                // The group ID and the "last group" flag go to
                                                // doCommandEmail together with the raw filter
                                                // builders.
                                                doCommandEmail(Command, Row, WhereUdalostItemsWhereEventsUdalosti, WhereUdalostItemsWhereZmenaUcastnika, WhereUdalostItemsWhereStavyRizeni, Pocet2 == PosledniSkupina ? true : false, SkupinyRow["ID"].ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad Skupinami.");
                                        // This flag keeps LAST_ID and every case's LASTID where
                                        // they were, so the same events are considered again on
                                        // the next due pass.
                                        ExportFailedModul3 = true;
                                    }
                                }
                                else
                                {
                                    // Command stays null when the app type is none of the three
                                    // below.
                                    string Command = null;
                                    // CompanyData matches events to tracked subjects by IC through
                                    // SUBJEKTY. FullData matches by IDENTIFIKATOR against IC, or
                                    // by RC. PrivateData matches RC against the tracked IC column.
                                    // FullData and PrivateData both read subjects from
                                    // SUBJEKTYFULL.
                                    if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                                        Command = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM " +
                                                "(SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                "(SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                '(' +
                                                "SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                "VYSLEDKY" + WhereUdalostiString +
                                                WhereStavyString +
                                                ") AS TBL1 " +
                                                "LEFT JOIN SUBJEKTY AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                "(SELECT TBL2.* FROM " +
                                                        "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                            CreateGroupWhere(
                                                                Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                        " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                        "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                "AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.MYID > " + Email_DBIndex.ToString() +
                                                ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " +
                                                Row["ID"] + ") ORDER BY TBLA1.MYID";
                                    else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                                        Command = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM " +
                                                "(SELECT TBLA1.MYID, TBLA1.IDENTIFIKATOR, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                "(SELECT TBL1.MYID, TBL1.IDENTIFIKATOR, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                '(' +
                                                "SELECT MYID, IDENTIFIKATOR, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                "VYSLEDKY" + WhereUdalostiString +
                                                WhereStavyString +
                                                ") AS TBL1 " +
                                                "LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                "(SELECT TBL2.* FROM " +
                                                        "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                            CreateGroupWhere(
                                                                Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                        " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                        "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                "AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.IC OR TBL1.RC = TBL2.RC WHERE TBL1.MYID > " + Email_DBIndex.ToString() +
                                                ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " +
                                                Row["ID"] + ") ORDER BY TBLA1.MYID";
                                    else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                                        Command = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM " +
                                                "(SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM " +
                                                "(SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                '(' +
                                                "SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM " +
                                                "VYSLEDKY" + WhereUdalostiString +
                                                WhereStavyString +
                                                ") AS TBL1 " +
                                                "LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 " +
                                                "LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN " +
                                                "(SELECT TBL2.* FROM " +
                                                        "(SELECT MAX(ID) AS ID FROM SledovaneSubjekty" +
                                                            CreateGroupWhere(
                                                                Row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(Row["UZIVATEL"]) : -1,
                                                                Row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(Row["SKUPINA"]) : -1, ModuleType.IR) +
                                                        " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty " +
                                                        "AS TBL2 ON TBL1.ID = TBL2.ID)  " +
                                                "AS TBL2 ON TBL1.RC = TBL2.IC WHERE TBL1.MYID > " + Email_DBIndex.ToString() +
                                                ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " +
                                                Row["ID"] + ") ORDER BY TBLA1.MYID";

                                    // Without groups there is only one pass, so it is always
                                    // marked as the last.
                                    doCommandEmail(Command, Row, WhereUdalostItemsWhereEventsUdalosti, WhereUdalostItemsWhereZmenaUcastnika, WhereUdalostItemsWhereStavyRizeni, true, "-1");
                                }
                            }
                        }

                        // The cursor moves to the highest MYID in the whole Vysledky table, not to
                        // the highest ID exported. Events that were filtered out are therefore
                        // never reconsidered. After a failed query or send it stays, so the
                        // events are exported again on the next run.
                        DatabaseResult ResultMaxId = MonitoringMdbClient.ExecuteScalar("SELECT MAX(MYID) FROM Vysledky", MonitoringDatabase.Vysledky);
                        // The cursors move only when no failure was flagged and the MAX query
                        // succeeded. Otherwise this pass's events stay eligible, while the profile
                        // is still rescheduled below.
                        if (!ExportFailedModul3 && ResultMaxId.State == DatabaseResult.StateEnum.Ok)
                        {
                            // On an empty Vysledky table MAX returns null, and LAST_ID and every
                            // case's LASTID stay as they were.
                            if (ResultMaxId.Result != DBNull.Value)
                            {
                                // With MAX(MYID) 9000, LAST_ID becomes 9000 and each of the
                                // profile's cases gets LASTID 9000. The next new-events-only query
                                // then returns only events above 9000.
                                Row["LAST_ID"] = Convert.ToInt32(ResultMaxId.Result);

                                // Every case registered for this profile, new or old, is moved up
                                // to the same LASTID.
                                DataRow[] Items = SledIdentAdapter.Table.Select(string.Format("PROFILE_ID = {0}", Row["ID"]));
                                // Select picks this profile's rows from the shared local table,
                                // including rows added during this pass.
                                foreach (DataRow Item in Items)
                                {
                                    // A case registered in this pass had LASTID 0 only until here.
                                    // Its older events are offered once, in this pass, and not
                                    // again afterwards.
                                    Item["LASTID"] = Convert.ToInt32(ResultMaxId.Result);
                                }
                                // This save writes the LASTID changes. The profile's own LAST_ID
                                // is saved by ProfilesAdapter.Update further down.
                                SledIdentAdapter.Update();
                            }
                        }
                        // The profile is stamped even if a query above failed, so the next attempt
                        // waits for the full interval.
                        Row["LAST_EXPORT"] = DateTime.Now;
                        // EXPORT_WHEN is a number of minutes. With 60, the next export is due one
                        // hour after now. A null value makes Convert.ToInt32 return 0, so the
                        // profile is due again on the next pass.
                        Row["NEXT_EXPORT"] = DateTime.Now.AddMinutes(Row["EXPORT_WHEN"] != DBNull.Value ? Convert.ToInt32(Row["EXPORT_WHEN"]) : 0);
                    }
                }
                else
                {
                    // This branch also skips the schedule stamping, so LAST_EXPORT and NEXT_EXPORT
                    // of a profile beyond the cap never change.
                    ProblemInModule(ModuleProblemEnum.MoreThanMaximumProfiles, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Překročen maximální počet Modulů.");
                }
                // Saving after each profile keeps the LAST_ID and NEXT_EXPORT changes for finished
                // profiles, even if a later profile throws.
                ProfilesAdapter.Update();
            }
            // A final save after the loop. With no profile rows this is the only save.
            ProfilesAdapter.Update();
        }

    }
}
