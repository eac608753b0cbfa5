/*
 * Runs the DPH export module inside EventsUpdate. Each profile row from the profile adapter
 * decides whether a run is due, where the output goes (file or e-mail) and which tracked subjects
 * it covers. Per-subject progress lives in a second adapter, MIRModuleExportFileMailSledIdentDPH.
 * That table is first filled with newly tracked subjects, then read by the export queries, and
 * finally moved forward. Queries run through MonitoringMdbClient against two databases:
 * SledovaneSubjektyDPH for subject setup and VysledkyDPH for export data. Failures are reported
 * through ProblemInModule instead of being thrown, and they only stop the cursors from advancing.
 */
using MdbDatabase;
using System;
using Monitoring.Adapters;
using System.Text;
using System.Data;
using Common;
using Monitoring;
using System.Threading;
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography;
using System.Net.Mail;
using System.IO;
using System.Reflection;
using System.Linq;
using log4net.Appender;
using ADISREGParser;
using MonitoringModules;
using Communication;
using System.Xml;

namespace Monitoring
{
    public partial class EventsUpdate
    {
        #region Méthodes privées
        #region Méthodes privées - Modulů
        /// <summary>
        /// Runs every DPH export profile whose next run time has passed. For each one it writes a
        /// timestamped XML or CSV file, or sends one or more HTML e-mails with optional CSV
        /// attachments. It then stores the last exported record ID and the next run time on the
        /// profile row. Profile rows are saved after each profile, so progress made before a later
        /// profile fails is kept.
        /// </summary>
        private static void Modul3_DPH_Start()
        {
            // Records in the shared EventsUpdateState that the DPH export module is running. This
            // method does not change that state again, so it still shows Modul3_DPH after the
            // method returns.
            EventsUpdateState = EventsUpdateStateEnum.Modul3_DPH;

            // The profile rows are read from this adapter's Table and edited in place: LAST_ID,
            // LAST_EXPORT and NEXT_EXPORT. Those edits reach the database only through the Update
            // calls on this adapter.
            MIRModuleExportFileMailProfilesDPHAdapter profilesAdapter = new MIRModuleExportFileMailProfilesDPHAdapter();
            // Holds rows of profile ID, subject identifier and LASTID. New subjects are added to
            // it before the export, and every LASTID of a profile is raised after a successful
            // export. The export queries join against the table it writes.
            MIRModuleExportFileMailSledIdentDPHAdapter sledIdentAdapter = new MIRModuleExportFileMailSledIdentDPHAdapter();
            // count goes up for every profile within the limit, whether or not that profile is
            // due. The licence limit therefore applies to a profile's position in the table, not
            // to how many profiles actually export. With a limit of 2 and three rows, the third
            // row always warns, even if the first two are not due.
            int count = 0;
            // Profiles are handled one after another in table order. One profile's failure does
            // not stop the next, because problems are reported and not thrown.
            foreach (DataRow rowProfile in profilesAdapter.Table.Rows)
            {
                // Only the first Licences.DPHModuleExportMaximumProfiles profiles are run. Every
                // further profile raises a warning on every pass.
                if (count < Licences.DPHModuleExportMaximumProfiles)
                {
                    count++;
                    // NEXT_EXPORT is passed as text. A missing value arrives as an empty string,
                    // because DBNull.ToString returns an empty string.
                    if (CheckNextExport(rowProfile["NEXT_EXPORT"].ToString()))
                    {
                        string commandMDB = null;
                        // Finds tracked DICs that have no MIRModuleExportFileMailSledIdentDPH row
                        // for this profile yet. MAX(ID) per DIC picks only the newest tracking
                        // row, so each DIC appears once. The rows added below start with LASTID 0.
                        // Without them, the per-subject export queries would leave those subjects
                        // out entirely.
                        commandMDB = "SELECT TBLA1.DIC FROM" +
                                        " (SELECT TBL2.* FROM" +
                                        " (SELECT MAX(ID) AS ID FROM SledovaneSubjektyDPH" + CreateGroupWhere(rowProfile["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(rowProfile["UZIVATEL"]) : -1, rowProfile["SKUPINA"] != DBNull.Value ? Convert.ToInt32(rowProfile["SKUPINA"]) : -1, Module.ModuleType.DPH) + " GROUP BY DIC) AS TBL1" +
                                        "  INNER JOIN SledovaneSubjektyDPH AS TBL2" +
                                        "  ON TBL1.ID = TBL2.ID) AS TBLA1" +
                                        "  LEFT JOIN MIRModuleExportFileMailSledIdentDPH AS TBL2" +
                                        "  ON (TBLA1.DIC = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " + rowProfile["ID"] + ") WHERE TBL2.ID IS NULL";
                        // This setup query runs against the SledovaneSubjektyDPH database. The
                        // export queries further down run against VysledkyDPH.
                        DatabaseResult dbResultCommand = MonitoringMdbClient.Execute(commandMDB, MonitoringDatabase.SledovaneSubjektyDPH);
                        if (dbResultCommand.State == DatabaseResult.StateEnum.Ok)
                        {
                            System.Data.DataTable dbResultCommandTable = (System.Data.DataTable)dbResultCommand.Result;
                            // When every tracked subject already has a row for this profile, no
                            // rows are added and the polling below is skipped.
                            if (dbResultCommandTable.Rows.Count > 0)
                            {
                                foreach (DataRow rowResult in dbResultCommandTable.Rows)
                                {
                                    // Adds one row per missing DIC for this profile. The DIC
                                    // column value is stored as IDENTIFIKATOR, which the later
                                    // export joins compare with DIC_JOIN.
                                    sledIdentAdapter.Add(Convert.ToInt32(rowProfile["ID"]), rowResult["DIC"].ToString(), 0);
                                }
                                // Writes the added rows before polling. The poll that follows
                                // compares the count of the whole table, which can hold rows of
                                // every profile, against the adapter table's row count.
                                sledIdentAdapter.Update();
                                DatabaseResult dbResultMdbInsert = null;
                                // repeat starts at -1 and goes up once per poll, so the first poll
                                // leaves it at 0. Equals(50) matches only one value, so the
                                // warning is raised at most once however long polling lasts.
                                int repeat = -1;
                                // Polls every 200 ms until the database's row count for
                                // MIRModuleExportFileMailSledIdentDPH reaches the adapter's row
                                // count. The export queries below inner-join that table, so new
                                // subjects must be visible there first. The loop also ends as soon
                                // as a poll returns a state other than Ok. On the 50th poll,
                                // roughly 10 seconds in, a warning is raised, but polling goes on.
                                while (dbResultMdbInsert == null || (dbResultMdbInsert != null && dbResultMdbInsert.State == DatabaseResult.StateEnum.Ok && Convert.ToInt32(dbResultMdbInsert.Result) < sledIdentAdapter.Table.Rows.Count))
                                {
                                    // Counts every row of the table, whatever the profile. It goes
                                    // through DBMonitoring rather than MonitoringMdbClient.
                                    dbResultMdbInsert = DBMonitoring.SledovaneSubjektyDPH.ExecuteScalar("SELECT COUNT(*) AS POCET FROM MIRModuleExportFileMailSledIdentDPH");
                                    // The sleep comes after the count, so even a poll that ends
                                    // the loop costs 200 ms.
                                    Thread.Sleep(200);
                                    repeat++;
                                    if (repeat.Equals(50))
                                    {
                                        ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileDPH, ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se připravit subjekty pro export. " + (dbResultMdbInsert.Exception != null ? dbResultMdbInsert.Exception.Message : "")));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When the subject query fails, only a warning is raised. The export
                            // below still runs with whatever subject rows already exist for the
                            // profile.
                            ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileDPH, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad SledIdent.");
                        }
                        // The file export cursor starts at 0 rather than at the profile's LAST_ID.
                        // Which records count as new is decided only by PRECTENO, HISTORIE and, in
                        // the per-subject mode, LASTID.
                        int lastId = 0;
                        // Separate paging cursor for the e-mail path. It also starts at 0, and the
                        // e-mail query also relies on PRECTENO, HISTORIE and the per-subject
                        // LASTID.
                        int lastIdEmail = 0;
                        // Set by any failed query, failed CSV write or failed send. It only blocks
                        // the final move of LAST_ID and LASTID to MAX(ID). Files or e-mails
                        // already produced stay as they are.
                        bool exportFailed = false;
                        // countEventsInProfile adds up rows across all pages of this profile.
                        // countEvents counts only the rows since the last e-mail and is reset
                        // after each send.
                        int countEventsInProfile = 0;
                        int countEvents = 0;

                        // A TYPE of 0 means a file export. Any other value, or a missing TYPE,
                        // means an e-mail export.
                        if (rowProfile["TYPE"] != DBNull.Value && Convert.ToInt32(rowProfile["TYPE"]) == 0)
                        {
                            // FORMAT is compared without regard to case. A file profile whose
                            // FORMAT is neither XML nor CSV writes nothing, leaves exportFailed
                            // false and so still has its cursors moved to MAX(ID) below.
                            if (rowProfile["FORMAT"] != DBNull.Value && rowProfile["FORMAT"].ToString().Equals("XML", StringComparison.OrdinalIgnoreCase))
                            {
                                string path = rowProfile["FILEPATH"].ToString();
                                // Inserts a timestamp before the last four characters of the
                                // configured path. The path is assumed to end in a four-character
                                // extension such as ".xml". For example, "C:\exp\out.xml" written
                                // on 2024-03-15 at 14:30:05.123 becomes
                                // "C:\exp\out20240315_143005_123.xml". A path shorter than four
                                // characters makes Substring throw.
                                path = string.Format("{0}{1:yyyMMdd_HHmmss_fff}{2}", path.Substring(0, path.Length - 4), DateTime.Now, path.Substring(path.Length - 4));
                                XmlWriterSettings writerSettings = new XmlWriterSettings
                                {
                                    Indent = true,
                                    ConformanceLevel = ConformanceLevel.Auto
                                };

                                // FileMode.Create replaces a file that already has the same
                                // timestamped name. The using block closes the stream even if a
                                // query or write throws.
                                using (FileStream fs = new FileStream(path, FileMode.Create))
                                {
                                    // The writer encodes the output with AppSettings.Encoding and
                                    // writes straight to the file stream.
                                    XmlTextWriter xmlDoc = new XmlTextWriter(fs, AppSettings.Encoding);
                                    xmlDoc.WriteStartDocument();
                                    int exitRepeat = 0;

                                    // The single root element "data" receives the ZAZNAM elements
                                    // of every page. It is closed only after the paging loop ends,
                                    // at the end of the using block.
                                    xmlDoc.WriteStartElement("data");
                                    // Reads the results in pages of 5000 rows ordered by ID, using
                                    // lastId as the cursor. The loop ends only when a page comes
                                    // back empty or a query fails.
                                    while (exitRepeat < 1)
                                    {
                                        // Rebuilt on every pass so that it carries the current
                                        // lastId.
                                        string aaa = "";

                                        // When EXPORT_WHICH_EVENTS is 0, every unread, non-history
                                        // record after lastId is exported. Otherwise, each
                                        // subject's records are filtered by its own LASTID in
                                        // MIRModuleExportFileMailSledIdentDPH for this profile.
                                        if (rowProfile["EXPORT_WHICH_EVENTS"] != DBNull.Value && Convert.ToInt32(rowProfile["EXPORT_WHICH_EVENTS"]) == 0)
                                        {
                                            // The innermost SELECT takes unread, non-history
                                            // SubjektyDPH rows after lastId. The LEFT JOIN adds
                                            // monitored, non-history accounts with the same DIC
                                            // and group, so a subject yields one row per account,
                                            // or one row with an empty UCET. The INNER JOIN keeps
                                            // only rows whose DIC_JOIN and group match a tracked
                                            // subject within the profile's user or group filter
                                            // from CreateGroupWhere.
                                            aaa = "SELECT TOP 5000" +
                                                            " TBL1.*, TBL2.POZNAMKA, TBL2.SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL2.", ", ") + ", TBL2.SKUPINA," +
                                                            " TBL2.UZIVATEL, TBL2.LAST_UPDATE" +
                                                            " FROM" +
                                                            " (SELECT TBL1.*, TBL2.UCET, TBL2.DATUMZVEREJNENI, TBL2.DATUMZVEREJNENIUKONCENI," +
                                                            " TBL2.CELKOVY_STAV_TEXT FROM" +
                                                            " (SELECT ID AS MYID, DIC, NAZEV, NALEZENO, ADRESA, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, " +
                                                            " NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, NESPOLEHLIVY_PLATCE, CELKOVY_STAV, TYP, DIC_JOIN, ID_SKUPINY, HISTORIE" +
                                                            " FROM SUBJEKTYDPH WHERE PRECTENO <> 2 AND ID > " + lastId + " AND HISTORIE <> 1) AS TBL1 LEFT JOIN" +
                                                            " (SELECT * " +
                                                            " FROM UCTYDPH WHERE HISTORIE <> 1 AND MONITOROVANY = 1) AS TBL2 ON TBL1.DIC = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBL1 INNER JOIN" +
                                                            " (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS AS SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.ID_SKUPINY, TBL1.NAZEV AS SKUPINA, TBL2.NAZEV AS UZIVATEL, TBL1.LAST_UPDATE" +
                                                            " FROM (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS ID_SKUPINY, TBL2.NAZEV, TBL2.ID_UZIVATEL, TBL1.LAST_UPDATE" +
                                                            " FROM SledovaneSubjektyDPH AS TBL1" +
                                                            " INNER JOIN SkupinyDPH AS TBL2" +
                                                            " ON TBL1.SKUPINA = TBL2.ID" + CreateGroupWhere(rowProfile["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(rowProfile["UZIVATEL"]) : -1, rowProfile["SKUPINA"] != DBNull.Value ? Convert.ToInt32(rowProfile["SKUPINA"]) : -1, Module.ModuleType.DPH) + ") AS TBL1 INNER JOIN UzivateleDPH AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID) AS TBL2 ON (TBL1.DIC_JOIN = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY)" +
                                                            " ORDER BY TBL1.MYID";
                                        }
                                        else
                                        {
                                            // Same as the query above, plus an INNER JOIN to
                                            // MIRModuleExportFileMailSledIdentDPH. It keeps a row
                                            // only if this profile has a row for that DIC_JOIN and
                                            // MYID is above its LASTID. TOP 5000 is applied after
                                            // that filter, so a page holds up to 5000 rows that
                                            // pass both the lastId cursor and the per-subject
                                            // LASTID.
                                            aaa = "SELECT TOP 5000" +
                                                    " TBLA1.* FROM" +
                                                    " (SELECT TBL1.*, TBL2.POZNAMKA, TBL2.SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL2.", ", ") + ", TBL2.SKUPINA," +
                                                    " TBL2.UZIVATEL, TBL2.LAST_UPDATE FROM" +
                                                    " (SELECT TBL1.*, TBL2.UCET, TBL2.DATUMZVEREJNENI, TBL2.DATUMZVEREJNENIUKONCENI," +
                                                    " TBL2.CELKOVY_STAV_TEXT FROM" +
                                                    " (SELECT ID AS MYID, DIC, NAZEV, NALEZENO, ADRESA, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, " +
                                                    " NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, NESPOLEHLIVY_PLATCE, CELKOVY_STAV, TYP, DIC_JOIN, ID_SKUPINY, HISTORIE" +
                                                    " FROM SUBJEKTYDPH WHERE PRECTENO <> 2 AND ID > " + lastId + " AND HISTORIE <> 1) AS TBL1 LEFT JOIN" +
                                                    " (SELECT * " +
                                                    " FROM UCTYDPH WHERE HISTORIE <> 1 AND MONITOROVANY = 1) AS TBL2 ON TBL1.DIC = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBL1 INNER JOIN" +
                                                    " (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS AS SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.ID_SKUPINY, TBL1.NAZEV AS SKUPINA, TBL2.NAZEV AS UZIVATEL, TBL1.LAST_UPDATE FROM " +
                                                    " (SELECT TBL1.DIC,TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS ID_SKUPINY, TBL2.NAZEV, TBL2.ID_UZIVATEL, TBL1.LAST_UPDATE" +
                                                    " FROM SledovaneSubjektyDPH AS TBL1" +
                                                    " INNER JOIN SkupinyDPH AS TBL2" +
                                                    " ON TBL1.SKUPINA = TBL2.ID" + CreateGroupWhere(rowProfile["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(rowProfile["UZIVATEL"]) : -1, rowProfile["SKUPINA"] != DBNull.Value ? Convert.ToInt32(rowProfile["SKUPINA"]) : -1, Module.ModuleType.DPH) + ") AS TBL1 INNER JOIN UzivateleDPH AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID) AS TBL2 ON (TBL1.DIC_JOIN = TBL2.DIC) AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBLA1" +
                                                    " INNER JOIN MIRModuleExportFileMailSledIdentDPH AS TBL2" +
                                                    " ON ((TBLA1.DIC_JOIN = TBL2.IDENTIFIKATOR) AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + rowProfile["ID"] + ")" +
                                                    " ORDER BY TBLA1.MYID";
                                        }

                                        // Runs against VysledkyDPH, where SubjektyDPH and UCTYDPH
                                        // are queried together with the tracking tables joined in
                                        // the query.
                                        DatabaseResult dbResultMdb = MonitoringMdbClient.Execute(aaa, MonitoringDatabase.VysledkyDPH);
                                        if (dbResultMdb.State == DatabaseResult.StateEnum.Ok)
                                        {
                                            
                                            System.Data.DataTable dbResultMdbTable = (System.Data.DataTable)dbResultMdb.Result;
                                            if (dbResultMdbTable.Rows.Count > 0)
                                            {
                                                string lastDIC = "";
                                                string lastSkupina = "";

                                                foreach (DataRow itemRow in dbResultMdbTable.Rows)
                                                {
                                                    // Consecutive rows with the same DIC and group are
                                                    // merged into one ZAZNAM record with several UCET
                                                    // children. Rows are ordered by ID, so only adjacent
                                                    // rows merge. A subject whose rows are not adjacent
                                                    // appears more than once.
                                                    if (!lastDIC.Equals(itemRow["DIC"].ToString().Replace(";", ",")) || !lastSkupina.Equals(itemRow["SKUPINA"].ToString()))
                                                    {
                                                        // Closes UCTY and then ZAZNAM of the previous
                                                        // subject. This is skipped for the first row of a
                                                        // page because nothing is open yet.
                                                        if (!lastDIC.Equals(""))
                                                        {
                                                            xmlDoc.WriteEndElement();
                                                            xmlDoc.WriteEndElement();
                                                        }
                                                        // A new subject starts a ZAZNAM whose fixed child
                                                        // elements come first, then the note fields, then
                                                        // the group, the last update and finally the UCTY
                                                        // list.
                                                        xmlDoc.WriteStartElement("ZAZNAM");
                                                        // ID is taken from MYID, the SubjektyDPH row ID.
                                                        // That is the same value that drives the paging
                                                        // cursor.
                                                        xmlDoc.WriteElementString("ID", itemRow["MYID"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("DIC", itemRow["DIC"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("NAZEV_OSOBY", itemRow["NAZEV"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("NALEZENO", itemRow["NALEZENO"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("ADRESA", itemRow["ADRESA"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("PLATCE_DPH", itemRow["PLATCE_DPH"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("NESPOLEHLIVY_PLATCE_TEXT", itemRow["NESPOLEHLIVY_PLATCE_TEXT"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI", itemRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("TYP", itemRow["TYP"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("POZNAMKA", itemRow["POZNAMKA"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("USERSYS", itemRow["SYSTEM"].ToString().Replace(";", ","));
                                                        // Writes one element per configured note field. The
                                                        // tag comes from GetXmlTag and the value comes from
                                                        // the column named item.NAME. The value relies on
                                                        // GetDbSelectQuery having put that column into the
                                                        // SELECT list, and unlike the fixed fields it is
                                                        // written without the ';' replacement.
                                                        foreach (var item in Poznamky.notes.MNP)
                                                        {
                                                            xmlDoc.WriteElementString(item.GetXmlTag(), itemRow[item.NAME].ToString());
                                                        }

                                                        // With the account system, the group is written as
                                                        // SEZNAM_SKUPINA in the form "list (group)":
                                                        // UZIVATEL "Main" and SKUPINA "Suppliers" give "Main
                                                        // (Suppliers)". Without it, only the group name is
                                                        // written, under the tag SKUPINA.
                                                        if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                                            xmlDoc.WriteElementString("SEZNAM_SKUPINA", itemRow["UZIVATEL"].ToString().Replace(";", ",") + " (" + itemRow["SKUPINA"].ToString().Replace(";", ",") + ")");
                                                        else
                                                            xmlDoc.WriteElementString("SKUPINA", itemRow["SKUPINA"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("POSLEDNI_AKTUALIZACE", itemRow["LAST_UPDATE"].ToString().Replace(";", ","));
                                                        // UCTY is opened for every subject. A subject with
                                                        // no monitored account therefore gets an empty UCTY
                                                        // element, which is closed together with ZAZNAM
                                                        // later.
                                                        xmlDoc.WriteStartElement("UCTY");
                                                        // A UCET element is written only when UCET is
                                                        // neither DBNull nor an empty string. Rows produced
                                                        // by the LEFT JOIN without an account add nothing
                                                        // here.
                                                        if (itemRow["UCET"] != DBNull.Value && itemRow["UCET"].ToString().Length > 0)
                                                        {
                                                            xmlDoc.WriteStartElement("UCET");
                                                            xmlDoc.WriteElementString("CISLO", itemRow["UCET"].ToString().Replace(";", ","));
                                                            xmlDoc.WriteElementString("DATUM_ZVEREJNENI", itemRow["DATUMZVEREJNENI"].ToString().Replace(";", ","));
                                                            xmlDoc.WriteElementString("DATUM_ZVEREJNENI_UKONCENI", itemRow["DATUMZVEREJNENIUKONCENI"].ToString().Replace(";", ","));
                                                            xmlDoc.WriteElementString("STAV", itemRow["CELKOVY_STAV_TEXT"].ToString().Replace(";", ","));
                                                            xmlDoc.WriteEndElement();
                                                        }
                                                    }
                                                    else if (itemRow["UCET"] != DBNull.Value && itemRow["UCET"].ToString().Length > 0)
                                                    {
                                                        xmlDoc.WriteStartElement("UCET");
                                                        xmlDoc.WriteElementString("CISLO", itemRow["UCET"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("DATUM_ZVEREJNENI", itemRow["DATUMZVEREJNENI"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("DATUM_ZVEREJNENI_UKONCENI", itemRow["DATUMZVEREJNENIUKONCENI"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteElementString("STAV", itemRow["CELKOVY_STAV_TEXT"].ToString().Replace(";", ","));
                                                        xmlDoc.WriteEndElement();
                                                    }
                                                    // Advances the paging cursor. It must be the last
                                                    // MYID of the page, otherwise the next query would
                                                    // repeat rows.
                                                    lastId = Convert.ToInt32(itemRow["MYID"].ToString());
                                                    // lastDIC is stored after the ';' replacement, so
                                                    // the grouping check above compares values in the
                                                    // same form.
                                                    lastDIC = itemRow["DIC"].ToString().Replace(";", ",");
                                                    // DataRow column lookup by name ignores case, so
                                                    // "Skupina" reads the SKUPINA column.
                                                    lastSkupina = itemRow["Skupina"].ToString();
                                                }
                                                // Closes the last subject of the page. lastDIC is
                                                // reset on every page, so a subject whose rows span
                                                // two pages is written as two ZAZNAM elements.
                                                xmlDoc.WriteEndElement();
                                                xmlDoc.WriteEndElement();
                                            }
                                            else
                                            {
                                                // An empty page ends the loop. This is the normal
                                                // end of a file export.
                                                exitRepeat = 1;
                                            }
                                        }
                                        else
                                        {
                                            // A failed query ends the loop. Rows written from
                                            // earlier pages stay in the file, which is still
                                            // closed normally. exportFailed keeps the cursors from
                                            // advancing.
                                            ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileDPH, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází XML.");
                                            exitRepeat = 1;
                                            exportFailed = true;
                                        }
                                    }
                                    // Ends the root element. Close then flushes the writer before
                                    // the using block disposes the stream.
                                    xmlDoc.WriteEndElement();
                                    xmlDoc.Close();
                                }
                            }
                            else if (rowProfile["FORMAT"] != DBNull.Value && rowProfile["FORMAT"].ToString().Equals("CSV", StringComparison.OrdinalIgnoreCase))
                            {
                                string path = rowProfile["FILEPATH"].ToString();
                                // Builds the same timestamped name as the XML branch, so the CSV
                                // path must also end in a four-character extension.
                                path = string.Format("{0}{1:yyyMMdd_HHmmss_fff}{2}", path.Substring(0, path.Length - 4), DateTime.Now, path.Substring(path.Length - 4));

                                // The fourth argument is true only when EXPORT_WHICH_EVENTS is
                                // exactly 1. The XML branch instead treats every value other than
                                // 0, including a missing one, as the per-subject case. A false
                                // return from the CSV writer marks the export as failed.
                                if (!InsertToCsvFileDPH(rowProfile, path, lastId, rowProfile["EXPORT_WHICH_EVENTS"] != DBNull.Value && Convert.ToInt32(rowProfile["EXPORT_WHICH_EVENTS"]) == 1, false, "")) exportFailed = true;
                            }
                        }
                        else
                        {
                            // One SmtpClient is used for every e-mail of this profile. Its Timeout
                            // is raised before each send and is never lowered between pages.
                            SmtpClient smtpMailOut = new SmtpClient();
                            // A missing EMAIL_SMTP or 0 uses the built-in server, and 1 uses the
                            // profile's own server settings. Any other value leaves the SmtpClient
                            // at its defaults.
                            if (rowProfile["EMAIL_SMTP"] == DBNull.Value || Convert.ToInt32(rowProfile["EMAIL_SMTP"]) == 0)
                            {
                                // The built-in server uses port 25 without SSL and a 30-second
                                // timeout. Its account password is read from application
                                // configuration, not from the profile.
                                smtpMailOut.Host = "smtp.sylelin.cz";
                                smtpMailOut.Port = 25;
                                smtpMailOut.Credentials = new System.Net.NetworkCredential("infomail@sylelin.cz", System.Configuration.ConfigurationManager.AppSettings["BuiltInSmtpPassword"]);
                                smtpMailOut.Timeout = 30000;
                                smtpMailOut.EnableSsl = false;
                            }
                            else if (Convert.ToInt32(rowProfile["EMAIL_SMTP"]) == 1)
                            {
                                smtpMailOut.Host = rowProfile["EMAIL_SMTP_ADDRESS"].ToString();
                                // A missing EMAIL_SMTP_PORT falls back to port 25.
                                smtpMailOut.Port = rowProfile["EMAIL_SMTP_PORT"] == DBNull.Value ? 25 : Convert.ToInt32(rowProfile["EMAIL_SMTP_PORT"]);
                                // A missing user name or password becomes an empty string, because
                                // DBNull.ToString returns an empty string.
                                smtpMailOut.Credentials = new System.Net.NetworkCredential(rowProfile["EMAIL_SMTP_USERNAME"].ToString(), rowProfile["EMAIL_SMTP_PASSWORD"].ToString());
                                smtpMailOut.Timeout = 30000;
                                // SSL is turned on only when EMAIL_SMTP_SSL is exactly 1. A
                                // missing value or any other value leaves it off.
                                if (rowProfile["EMAIL_SMTP_SSL"] != DBNull.Value && Convert.ToInt32(rowProfile["EMAIL_SMTP_SSL"]) == 1)
                                {
                                    smtpMailOut.EnableSsl = true;
                                }
                                else
                                {
                                    smtpMailOut.EnableSsl = false;
                                }
                            }

                            string emailFrom = "";
                            // EMAIL_FROM is used only when it is present and non-empty. Otherwise
                            // the built-in sender address is used.
                            if (rowProfile["EMAIL_FROM"] != DBNull.Value && rowProfile["EMAIL_FROM"].ToString().Length > 0)
                                emailFrom = rowProfile["EMAIL_FROM"].ToString();
                            else
                                emailFrom = "infomail@sylelin.cz";

                            // With the built-in server, the built-in sender always replaces
                            // EMAIL_FROM.
                            if (rowProfile["EMAIL_SMTP"] == DBNull.Value || Convert.ToInt32(rowProfile["EMAIL_SMTP"]) == 0)
                            {
                                emailFrom = "infomail@sylelin.cz";
                            }
                            // EMAIL_TO is passed as a single string. MailMessage accepts several
                            // comma-separated addresses there and throws on an empty string.
                            MailMessage msgMailOut = new MailMessage(emailFrom, rowProfile["EMAIL_TO"].ToString());
                            // Both temporary file names carry the time down to the millisecond, so
                            // exports run close together do not share a file.
                            string filePath = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportVse" + CompleteString(DateTime.Now.Day.ToString(), 2) + CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) + CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) + CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";
                            string filePath1 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportPrirustky" + CompleteString(DateTime.Now.Day.ToString(), 2) + CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) + CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) + CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";
                            // Only the increments file is checked for a leftover copy with the
                            // same name before the first e-mail.
                            if (File.Exists(filePath1)) File.Delete(filePath1);
                            string messageOut = "";
                            if (rowProfile["EMAIL_SUBJECT"] != DBNull.Value)
                                msgMailOut.Subject = rowProfile["EMAIL_SUBJECT"].ToString();
                            else
                                msgMailOut.Subject = "Export do emailu Monitoring nespolehlivých plátců DPH";
                            msgMailOut.BodyEncoding = Encoding.Default;
                            msgMailOut.SubjectEncoding = Encoding.Default;
                            if (rowProfile["EMAIL_MESSAGESTART"] != DBNull.Value && rowProfile["EMAIL_MESSAGESTART"].ToString().Length > 0)
                            {
                                // EMAIL_MESSAGESTART is inserted without HTML encoding, so it can
                                // carry its own markup. It leads the body of every e-mail this
                                // profile sends.
                                messageOut = messageOut + "<div style=\"width: 100%; height: auto; float: left; margin-bottom: 10px;\">" + rowProfile["EMAIL_MESSAGESTART"].ToString() + "</div>";
                            }
                            // exitRepeat ends the page loop. countProfile totals rows over all
                            // pages, lastIdMax1 is the starting ID for each e-mail's attachments,
                            // and sendCount counts e-mails built so far.
                            int exitRepeat = 0;
                            int countProfile = 0;
                            int lastIdMax1 = 0;
                            int sendCount = 0;
                            Common.StringBuilder messageParts = null;
                            while (exitRepeat < 1)
                            {
                                // The e-mail query always uses the per-subject LASTID join,
                                // whatever EXPORT_WHICH_EVENTS holds. Only lastIdEmail pages it
                                // forward.
                                string commandMDBmail = "SELECT TOP 5000" +
                                " TBLA1.* FROM" +
                                " (SELECT TBL1.*, TBL2.POZNAMKA, TBL2.SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL2.", ", ") + ", TBL2.SKUPINA," +
                                " TBL2.UZIVATEL, TBL2.LAST_UPDATE FROM" +
                                " (SELECT TBL1.*, TBL2.UCET, TBL2.DATUMZVEREJNENI, TBL2.DATUMZVEREJNENIUKONCENI," +
                                " TBL2.CELKOVY_STAV_TEXT FROM" +
                                " (SELECT ID AS MYID, DIC, NAZEV, NALEZENO, ADRESA, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, " +
                                " NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, NESPOLEHLIVY_PLATCE, CELKOVY_STAV, TYP, DIC_JOIN, ID_SKUPINY, HISTORIE" +
                                " FROM SUBJEKTYDPH WHERE PRECTENO <> 2 AND ID > " + lastIdEmail + " AND HISTORIE <> 1) AS TBL1 LEFT JOIN" +
                                " (SELECT * " +
                                " FROM UCTYDPH WHERE HISTORIE <> 1 AND MONITOROVANY = 1) AS TBL2 ON TBL1.DIC = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBL1 INNER JOIN" +
                                " (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS AS SYSTEM" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.ID_SKUPINY, TBL1.NAZEV AS SKUPINA, TBL2.NAZEV AS UZIVATEL, TBL1.LAST_UPDATE FROM " +
                                " (SELECT TBL1.DIC,TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MNP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS ID_SKUPINY, TBL2.NAZEV, TBL2.ID_UZIVATEL, TBL1.LAST_UPDATE" +
                                " FROM SledovaneSubjektyDPH AS TBL1" +
                                " INNER JOIN SkupinyDPH AS TBL2" +
                                " ON TBL1.SKUPINA = TBL2.ID" + CreateGroupWhere(rowProfile["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(rowProfile["UZIVATEL"]) : -1, rowProfile["SKUPINA"] != DBNull.Value ? Convert.ToInt32(rowProfile["SKUPINA"]) : -1, Module.ModuleType.DPH) + ") AS TBL1 INNER JOIN UzivateleDPH AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID) AS TBL2 ON (TBL1.DIC_JOIN = TBL2.DIC) AND TBL1.ID_SKUPINY = TBL2.ID_SKUPINY) AS TBLA1" +
                                " INNER JOIN MIRModuleExportFileMailSledIdentDPH AS TBL2" +
                                " ON ((TBLA1.DIC_JOIN = TBL2.IDENTIFIKATOR) AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + rowProfile["ID"] + ")" +
                                " ORDER BY TBLA1.MYID";

                                DatabaseResult dbResultMdbmail = MonitoringMdbClient.Execute(commandMDBmail, MonitoringDatabase.VysledkyDPH);
                                if (dbResultMdbmail.State == DatabaseResult.StateEnum.Ok)
                                {
                                    // firstFetch is reset on every page, so each page's HTML
                                    // starts a new subject block even when the previous page ended
                                    // on the same subject.
                                    bool firstFetch = true;
                                    System.Data.DataTable dbResultMdbTable = (System.Data.DataTable)dbResultMdbmail.Result;
                                    if (dbResultMdbTable.Rows.Count > 0)
                                    {
                                        // Adds this page's row count, so the "no new records" text
                                        // later depends on the total across all pages.
                                        countProfile += dbResultMdbTable.Rows.Count;
                                        string lastDIC = "";
                                        string lastSkupina = "";
                                        foreach (DataRow itemRow in dbResultMdbTable.Rows)
                                        {
                                            // Grouping here ignores case, unlike the XML export.
                                            // Consecutive rows for the same subject add table rows
                                            // under one header.
                                            if (!lastDIC.Equals(itemRow["DIC"].ToString(), StringComparison.OrdinalIgnoreCase) || !lastSkupina.Equals(itemRow["SKUPINA"].ToString(), StringComparison.OrdinalIgnoreCase))
                                            {
                                                // Closes the previous subject's table and div, but
                                                // not before the first subject.
                                                if (!firstFetch)
                                                {
                                                    messageOut += "</table></div>";
                                                }
                                                else
                                                {
                                                    firstFetch = false;
                                                }
                                                messageOut += "<div style=\"width: 100%; height: auto; float: left; margin-top: 30px;\">";
                                                // A new builder is made for each subject header, so
                                                // no parts of the previous subject's header carry
                                                // over.
                                                messageParts = new Common.StringBuilder(", ");
                                                if (itemRow["DIC"] != DBNull.Value)
                                                {
                                                    // Every database value placed into the HTML is
                                                    // encoded with WebUtility.HtmlEncode, so characters
                                                    // such as < or & in names show as text.
                                                    messageParts.AddString("DIČ: <strong>" + System.Net.WebUtility.HtmlEncode(itemRow["DIC"].ToString()) + "</strong>");
                                                }
                                                if (itemRow["NAZEV"] != DBNull.Value)
                                                {
                                                    messageParts.AddString("Název: <strong>" + System.Net.WebUtility.HtmlEncode(itemRow["NAZEV"].ToString()) + "</strong>");
                                                }
                                                if (itemRow["PLATCE_DPH"] != DBNull.Value)
                                                {
                                                    // For a non-payer, the overall state is shown in red
                                                    // instead of the plain NE value.
                                                    if (itemRow["PLATCE_DPH"].ToString().Equals("NE", StringComparison.InvariantCultureIgnoreCase))
                                                    {
                                                        messageParts.AddString("Plátce DPH: <span style=\"color: #ff0000\">" + System.Net.WebUtility.HtmlEncode(itemRow["CELKOVY_STAV"].ToString()) + "</span>");
                                                    }
                                                    else
                                                    {
                                                        messageParts.AddString("Plátce DPH: " + System.Net.WebUtility.HtmlEncode(itemRow["PLATCE_DPH"].ToString()));
                                                    }
                                                }
                                                if (itemRow["NESPOLEHLIVY_PLATCE"] != DBNull.Value)
                                                {
                                                    // "ANO" is compared with case, unlike the "NE" check
                                                    // above. Only that exact value shows CELKOVY_STAV in
                                                    // red; any other value shows
                                                    // NESPOLEHLIVY_PLATCE_TEXT.
                                                    if (itemRow["NESPOLEHLIVY_PLATCE"].ToString().Equals("ANO"))
                                                    {
                                                        messageParts.AddString("Nespolehlivý plátce DPH: <span style=\"color: #ff0000\">" + System.Net.WebUtility.HtmlEncode(itemRow["CELKOVY_STAV"].ToString()) + "</span>");
                                                    }
                                                    else
                                                    {
                                                        messageParts.AddString("Nespolehlivý plátce DPH: " + System.Net.WebUtility.HtmlEncode(itemRow["NESPOLEHLIVY_PLATCE_TEXT"].ToString()));
                                                    }
                                                }
                                                if (itemRow["LAST_UPDATE"] != DBNull.Value)
                                                {
                                                    messageParts.AddString("Poslední aktualizace: " + System.Net.WebUtility.HtmlEncode(itemRow["LAST_UPDATE"].ToString()));
                                                }
                                                // The joined header parts go into one bold paragraph
                                                // with a green background.
                                                messageOut = messageOut + "<p style=\"background-color: #96d59c;\"><strong>" + messageParts.BuildString() + "</strong></p>";
                                                if (itemRow["POZNAMKA"] != DBNull.Value)
                                                {
                                                    messageOut = messageOut + "<p><strong>Poznámka: </strong>" + System.Net.WebUtility.HtmlEncode(itemRow["POZNAMKA"].ToString()) + "</p>";
                                                }
                                                if (itemRow["SYSTEM"] != DBNull.Value)
                                                {
                                                    messageOut = messageOut + "<p><strong>Systém uživatele: </strong>" + System.Net.WebUtility.HtmlEncode(itemRow["SYSTEM"].ToString()) + "</p>";
                                                }
                                                // This check and the next test different
                                                // AccountSystem values, so a subject shows either
                                                // "list (group)" or the group alone, never both.
                                                if (itemRow["UZIVATEL"] != DBNull.Value && itemRow["SKUPINA"] != DBNull.Value && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                                {
                                                    messageOut = messageOut + "<p><strong>Seznam (Skupina): </strong>" + System.Net.WebUtility.HtmlEncode(itemRow["UZIVATEL"].ToString()) + " (" + System.Net.WebUtility.HtmlEncode(itemRow["SKUPINA"].ToString()) + ")</p>";
                                                }
                                                if (itemRow["SKUPINA"] != DBNull.Value && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                                                {
                                                    messageOut = messageOut + "<p><strong>Skupina: </strong>" + System.Net.WebUtility.HtmlEncode(itemRow["SKUPINA"].ToString()) + "</p>";
                                                }
                                                // Each note field gets a paragraph labelled with its
                                                // TEXT_NAME. A DBNull value shows as empty text
                                                // because ToString returns an empty string.
                                                foreach (var item in Poznamky.notes.MNP)
                                                {
                                                    messageOut = messageOut + "<p><strong>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(item.TEXT_NAME)) + ": </strong>" + System.Net.WebUtility.HtmlEncode(itemRow[item.NAME].ToString()) + "</p>";
                                                }
                                                // Opens the account table with its header row. The
                                                // rows below are appended to it until the subject
                                                // changes or the page ends.
                                                messageOut += "<table style=\"margin-top: 8px; margin-bottom: 8px;\">";
                                                messageOut += string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>", "<strong>Účet</strong>", "<strong>Datum zveřejnění</strong>", "<strong>Datum zveřejnění ukončení</strong>", "<strong>Stav</strong>");
                                            }
                                            // Every row adds an account line, even when UCET is
                                            // empty. The LEFT JOIN can leave UCET empty for a
                                            // subject with no monitored account.
                                            messageOut += string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>", System.Net.WebUtility.HtmlEncode(itemRow["UCET"].ToString().Replace(";", ",")), System.Net.WebUtility.HtmlEncode(itemRow["DATUMZVEREJNENI"].ToString().Replace(";", ",")), System.Net.WebUtility.HtmlEncode(itemRow["DATUMZVEREJNENIUKONCENI"].ToString().Replace(";", ",")), System.Net.WebUtility.HtmlEncode(itemRow["CELKOVY_STAV_TEXT"].ToString().Replace(";", ",")));

                                            // lastDIC and lastSkupina are stored without the ';'
                                            // replacement, matching the comparison at the top of
                                            // the loop.
                                            lastDIC = itemRow["DIC"].ToString();
                                            lastSkupina = itemRow["SKUPINA"].ToString();
                                            // Advances the e-mail paging cursor to the last MYID
                                            // on the page, because rows are ordered by MYID.
                                            lastIdEmail = Convert.ToInt32(itemRow["MYID"].ToString());
                                            countEventsInProfile++;
                                            countEvents++;
                                        }
                                        // Closes the table of the last subject on this page.
                                        if (firstFetch == false) messageOut += "</table></div>";
                                    }
                                    else
                                    {
                                        // The "no new records" text is added only when the profile
                                        // has found nothing across all pages.
                                        if(countProfile == 0)
                                        {
                                            messageOut += "Nebyly nalezeny žádné nové záznamy.";
                                        }
                                        // An empty page ends the loop. The send block below still
                                        // runs on this pass, so with no rows at all the first pass
                                        // sends the "no new records" e-mail.
                                        exitRepeat = 1;
                                    }
                                }
                                else
                                {
                                    // After a failed query the loop ends, but the send block below
                                    // still runs on this pass. If it is the first pass, an e-mail
                                    // with only the opening text is sent.
                                    Program.Logger.Error("Dotaz: " + command);
                                    ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileDPH, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází Email.");
                                    exitRepeat = 1;
                                    exportFailed = true;
                                }

                                // Each page of up to 5000 rows becomes its own e-mail. The
                                // sendCount == 0 term guarantees one e-mail on the first pass even
                                // when there are no records. That e-mail carries the "no new
                                // records" text.
                                if (countEvents > 0 || sendCount == 0)
                                {
                                    // sendCount is raised before sending, so from the second pass
                                    // on only pages that had rows are sent.
                                    sendCount++;
                                    // When EMAIL_DONTSENDBODY is 1, the body is left empty, but
                                    // attachments are still sent.
                                    if (rowProfile["EMAIL_DONTSENDBODY"] == DBNull.Value || (rowProfile["EMAIL_DONTSENDBODY"] != DBNull.Value && !(Convert.ToInt32(rowProfile["EMAIL_DONTSENDBODY"]) == 1)))
                                    {
                                        msgMailOut.Body = "<html><head><style>body { font-family: Arial; font-size: 11pt; } p { margin: 10px 0px 0px 0px; padding: 5px 0px 5px 5px; } td { padding: 0px 0px 0px 10px; }</style></head><body>" + messageOut + "</body></html>";
                                    }
                                    // The message is always sent as HTML, even when the body was
                                    // left empty.
                                    msgMailOut.IsBodyHtml = true;
                                    // Replaces the Encoding.Default values set when the message
                                    // was created, just before sending.
                                    msgMailOut.SubjectEncoding = AppSettings.Encoding;
                                    msgMailOut.BodyEncoding = AppSettings.Encoding;
                                    // Total size in bytes of the attachments of this e-mail. It
                                    // drives the timeout below.
                                    long fileSize = 0;
                                    // Each attachment is written only when its own switch is
                                    // exactly 1. The two switches are independent, so an e-mail
                                    // can carry none, one or both CSV files.
                                    if (rowProfile["EMAIL_ATT_VSE"] != DBNull.Value && Convert.ToInt32(rowProfile["EMAIL_ATT_VSE"]) == 1)
                                    {
                                        // Both attachments start from lastIdMax1, the ID reached
                                        // before the current page. So each e-mail's CSV covers the
                                        // same records as its body, and not the whole history.
                                        InsertToCsvFileDPH(rowProfile, filePath, lastIdMax1, true, true, "");
                                        Attachment att = new Attachment(filePath);
                                        msgMailOut.Attachments.Add(att);
                                        System.IO.FileInfo fi = new System.IO.FileInfo(filePath);
                                        fileSize += fi.Length;
                                    }
                                    if (rowProfile["EMAIL_ATT_PRIRUSTKY"] != DBNull.Value && Convert.ToInt32(rowProfile["EMAIL_ATT_PRIRUSTKY"]) == 1)
                                    {
                                        // Writes the increments CSV with false as the fourth
                                        // argument, while the full CSV above passes true. Both use
                                        // the same start ID and profile.
                                        InsertToCsvFileDPH(rowProfile, filePath1, lastIdMax1, false, true, "");
                                        Attachment att = new Attachment(filePath1);
                                        msgMailOut.Attachments.Add(att);
                                        System.IO.FileInfo fi = new System.IO.FileInfo(filePath1);
                                        fileSize += fi.Length;
                                    }
                                    // The attachment size raises the SMTP timeout, using integer
                                    // division. For 100000 bytes: 100000 / 4000 = 25, and 25 *
                                    // 2000 = 50000 is over 15000, so the timeout becomes 25 * 4000
                                    // = 100000 ms. Files smaller than 32000 bytes keep the 30000
                                    // ms set above.
                                    if (fileSize / 4000 * 2000 > 15000)
                                    {
                                        smtpMailOut.Timeout = (int)(fileSize / 4000) * 4000;
                                    }
                                    // Adds 100 ms for each event sent so far in this profile. The
                                    // count is cumulative across pages, so later e-mails get
                                    // longer timeouts. For example, 300 events add 30000 ms.
                                    smtpMailOut.Timeout = (smtpMailOut.Timeout) + ((countEventsInProfile) * 100);
                                    try
                                    {
                                        // A missing value or 0 always sends. A value of 1 sends
                                        // only if the profile has had events. Any other value
                                        // never sends.
                                        if (rowProfile["EMAIL_DONTSENDIFNOEVENTS"] != DBNull.Value)
                                        {
                                            if (Convert.ToInt32(rowProfile["EMAIL_DONTSENDIFNOEVENTS"]) == 0)
                                            {
                                                smtpMailOut.Send(msgMailOut);
                                            }
                                            else if (Convert.ToInt32(rowProfile["EMAIL_DONTSENDIFNOEVENTS"]) == 1 && countEventsInProfile > 0)
                                            {
                                                smtpMailOut.Send(msgMailOut);
                                            }
                                        }
                                        else
                                        {
                                            smtpMailOut.Send(msgMailOut);
                                        }
                                    }
                                    catch (ThreadAbortException ex)
                                    {
                                        throw ex;
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed send is reported and marks the export as
                                        // failed. The loop still goes on, and LAST_ID on the
                                        // profile row is still set to lastIdEmail below.
                                        ProblemInModule(ModuleProblemEnum.SendEmailProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileDPH, ModuleProblemSeverityEnum.Warning, "Nepodařilo se odeslat email: " + ex.Message);
                                        exportFailed = true;
                                    }
                                    // The temporary CSV files are deleted whether or not sending
                                    // succeeded. Deletion errors are ignored.
                                    try
                                    {
                                        if (File.Exists(filePath)) File.Delete(filePath);
                                        if (File.Exists(filePath1)) File.Delete(filePath1);
                                    }
                                    catch (ThreadAbortException ex)
                                    {
                                        // A thread abort is passed on here as well, while any
                                        // other deletion error is ignored.
                                        throw ex;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    // Each page gets a fresh message, fresh temporary file names
                                    // and a fresh body. Otherwise attachments and text from
                                    // earlier pages would be sent again.
                                    msgMailOut = new MailMessage(emailFrom, rowProfile["EMAIL_TO"].ToString());
                                    if (rowProfile["EMAIL_SUBJECT"] != DBNull.Value)
                                        msgMailOut.Subject = rowProfile["EMAIL_SUBJECT"].ToString();
                                    else
                                        msgMailOut.Subject = "Export do emailu Monitoring nespolehlivých plátců DPH";
                                    msgMailOut.BodyEncoding = Encoding.Default;
                                    msgMailOut.SubjectEncoding = Encoding.Default;
                                    filePath = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportVse" + CompleteString(DateTime.Now.Day.ToString(), 2) + CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) + CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) + CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";
                                    filePath1 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportPrirustky" + CompleteString(DateTime.Now.Day.ToString(), 2) + CompleteString(DateTime.Now.Month.ToString(), 2) + CompleteString(DateTime.Now.Year.ToString(), 2) + CompleteString(DateTime.Now.Hour.ToString(), 2) + CompleteString(DateTime.Now.Minute.ToString(), 2) + CompleteString(DateTime.Now.Second.ToString(), 2) + CompleteString(DateTime.Now.Millisecond.ToString(), 3) + ".csv";
                                    messageOut = "";
                                    if (rowProfile["EMAIL_MESSAGESTART"] != DBNull.Value && rowProfile["EMAIL_MESSAGESTART"].ToString().Length > 0)
                                    {
                                        messageOut = messageOut + "<div style=\"width: 100%; height: auto; float: left; margin-bottom: 10px;\">" + rowProfile["EMAIL_MESSAGESTART"].ToString() + "</div>";
                                    }
                                    // Records progress after each e-mail. lastIdMax1 becomes the
                                    // start point for the next page's attachments.
                                    rowProfile["LAST_ID"] = lastIdEmail;
                                    lastIdMax1 = lastIdEmail;
                                    // Resets the count per e-mail. For example, if page 1 has 5000
                                    // rows, an e-mail is sent and countEvents becomes 0. If page 2
                                    // is then empty, countEvents is 0 and sendCount is 1, so no
                                    // second e-mail is sent and the loop ends.
                                    countEvents = 0;
                                    // Forces collection so that attachment file handles from the
                                    // previous message are released before more files are written.
                                    GC.Collect();
                                    GC.WaitForPendingFinalizers();
                                }
                            }
                        }

                        // Unless a query or a send failed, the profile's LAST_ID and every LASTID
                        // for this profile are moved to the current MAX(ID) of SubjektyDPH. The
                        // next run therefore starts after everything present now. When the table
                        // is empty, MAX returns DBNull and nothing is changed.
                        DatabaseResult dbResult = MonitoringMdbClient.ExecuteScalar("SELECT MAX(ID) FROM SubjektyDPH", MonitoringDatabase.VysledkyDPH);
                        if (dbResult.State.Equals(DatabaseResult.StateEnum.Ok))
                        {
                            // The cursors move only when MAX(ID) returned a value and nothing
                            // failed. After a failure, the next run sends the same unread records
                            // again, while LAST_ID keeps whatever the e-mail loop wrote.
                            if (dbResult.Result != DBNull.Value && !exportFailed)
                            {
                                rowProfile["LAST_ID"] = Convert.ToInt32(dbResult.Result);
                                // Selects only this profile's tracking rows, including those added
                                // at the start of this run.
                                DataRow[] rowsSledIdentLastIds = sledIdentAdapter.Table.Select(string.Format("PROFILE_ID = {0}", rowProfile["ID"]));
                                foreach (DataRow item in rowsSledIdentLastIds)
                                {
                                    // Every subject of the profile gets the same LASTID, so the
                                    // next run's per-subject filter starts right after the current
                                    // newest record.
                                    item["LASTID"] = Convert.ToInt32(dbResult.Result);
                                }
                                // Written to the database straight away, separately from the
                                // profile row, which is saved by profilesAdapter.Update
                                // afterwards.
                                sledIdentAdapter.Update();
                            }
                        }
                        // LAST_EXPORT is set whether or not the export failed, so a failed run
                        // also waits for the next interval.
                        rowProfile["LAST_EXPORT"] = DateTime.Now;
                        // EXPORT_WHEN is the run interval in minutes, counted from the end of this
                        // run.
                        rowProfile["NEXT_EXPORT"] = DateTime.Now.AddMinutes((double)(rowProfile["EXPORT_WHEN"] == DBNull.Value ? 0 : Convert.ToInt32(rowProfile["EXPORT_WHEN"])));
                    }
                }
                else
                {
                    ProblemInModule(ModuleProblemEnum.MoreThanMaximumProfiles, ModuleProblemModuleNameEnum.ModuleExportEmailFileDPH, ModuleProblemSeverityEnum.Warning, "Překročen maximální počet Modulů.");
                }
                // Saved after every profile, including skipped ones, so a failure in a later
                // profile does not lose finished work.
                profilesAdapter.Update();
            }
            // Runs once more after the loop. This is also the only Update call when the profile
            // table has no rows.
            profilesAdapter.Update();
        }
        #endregion
#endregion
    }
}
