/*
 * Writes the events matched by one export profile to a new semicolon-separated CSV file. It first
 * writes a header row whose columns depend on the application type, the account system and the MIR
 * note fields. It then loads the profile's watched subjects with their groups into the shared
 * SkupinyTableModul3CSV table. Events are read from VYSLEDKY in pages of at most 5000 rows ordered
 * by MYID, and each page goes to doCommandCSV with the open writer; the MYID it returns is the
 * lower bound of the next page. The static DokoncenoModul3CSV flag ends the paging loops.
 */
using System;
using System.IO;
using System.Text;
using MdbDatabase;
using System.Windows.Forms;
using System.Data;
using log4net;
using System.Net.Mail;
using Communication;
using MonitoringModules;
using static Monitoring.EventsUpdate;

namespace Monitoring {
    public partial class EventsUpdate {

        /// <summary>
        /// profil must supply ID, UZIVATEL and SKUPINA columns. index is the MYID after which
        /// export starts. TypUdalosti, TypUdalostiNot and StavUdalosti hold SQL condition fragments
        /// that are pasted into the WHERE of the VYSLEDKY subquery. All drops the per-identifier
        /// LASTID filter. Top10000 is only passed on to doCommandCSV.
        /// </summary>
        private static void InsertToCsvFile(DataRow profil, string FilePath, int index, bool All, Common.StringBuilder TypUdalosti, Common.StringBuilder TypUdalostiNot, Common.StringBuilder StavUdalosti, bool Top10000) {
            // The same text is logged at entry and at exit, so two identical lines bracket each
            // call.
            Program.Logger.Info("End InsertToCsvFile");
            
            // Both shared counters are reset before any query runs. The paging loops below test
            // DokoncenoModul3CSV, so a 1 left over from an earlier export would otherwise skip
            // every page.
            DokoncenoModul3CSV = 0;
            PocetUdalostiCSV = 0;

            // FileMode.CreateNew throws an IOException if FilePath already exists, so each call
            // needs a fresh path. Encoding.Default means the bytes of the Czech header depend on
            // the runtime's default encoding.
            using (StreamWriter file = new StreamWriter(new FileStream(FilePath, FileMode.CreateNew), Encoding.Default)) {

                string label = "";

                // CompanyData gets 16 fixed columns with IČ, FullData and FullDataExtended get 17
                // with both IČ and RČ, and PrivateData gets 16 with RČ in place of IČ.
                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData) {
                    label = "\"ID\";\"Spisová značka\";\"IČ\";\"Název osoby\";\"Typ\";\"Popis události\";\"PDF\";\"Datum a čas\";\"Oddíl\";\"Pořadí v oddílu\";\"Stav\";\"Datum právní moci\";\"Vedlejší dokument\";\"Úpadek\";\"Poznámka\";\"Systém uživatele\"";
                } else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended) {
                    label = "\"ID\";\"Spisová značka\";\"IČ\";\"RČ\";\"Název osoby\";\"Typ\";\"Popis události\";\"PDF\";\"Datum a čas\";\"Oddíl\";\"Pořadí v oddílu\";\"Stav\";\"Datum právní moci\";\"Vedlejší dokument\";\"Úpadek\";\"Poznámka\";\"Systém uživatele\"";
                } else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData) {
                    label = "\"ID\";\"Spisová značka\";\"RČ\";\"Název osoby\";\"Typ\";\"Popis události\";\"PDF\";\"Datum a čas\";\"Oddíl\";\"Pořadí v oddílu\";\"Stav\";\"Datum právní moci\";\"Vedlejší dokument\";\"Úpadek\";\"Poznámka\";\"Systém uživatele\"";
                }

                // One group column always follows the fixed columns; only its caption depends on
                // the account system.
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem) {
                    label += ";\"Skupina\"";
                } else {
                    label += ";\"Seznam (Skupina)\"";
                }

                //ADD ADDFIELDS to csv
                foreach (Col field in Poznamky.notes.MIR) {
                    // Adds one quoted column per MIR note field, in collection order, after the
                    // group column. For example, CompanyData without an account system and with 2
                    // note fields gives 16 + 1 + 2 = 19 header columns.
                    label += ";\"" + field.TEXT_NAME + "\"";
                }


                // The header is written before any query, so a run with no events, or with a
                // failed query, still leaves a file that holds the header row.
                file.WriteLine(label);

                string CommandSkupiny;

                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) {
                    // CreateGroupWhere filters the watched subjects by the profile's user and
                    // group, with DBNull passed as -1. The subjects are joined to Skupiny and then
                    // to Uzivatele, which adds ID_UZIVATEL and UZIVATEL_TEXT. Both joins are
                    // INNER, so a subject whose group row or user row is missing is left out.
                    CommandSkupiny = "SELECT TBL1.*, TBL2.ID AS ID_UZIVATEL, TBL2.NAZEV AS UZIVATEL_TEXT FROM (SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MIR.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.NAZEV, TBL1.RC, TBL1.PRIJMENI, TBL1.JMENO, TBL1.DATUMNAROZENI, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 INNER JOIN Uzivatele AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID";
                } else {
                    // This is the same subject and group query without the Uzivatele join. The
                    // user link appears only as the group's ID_UZIVATEL.
                    CommandSkupiny = "SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MIR.GetDbSelectQuery("TBL1.", ", ") + ", TBL1.NAZEV, TBL1.RC, TBL1.PRIJMENI, TBL1.JMENO, TBL1.DATUMNAROZENI, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + ") AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID";

                }

                Program.Logger.Info($"Start CommandSkupiny: {CommandSkupiny}");
                // This runs against MonitoringDatabase.Vysledky. The SKUPINY query further down
                // uses the SledovaneSubjekty database file instead.
                DatabaseResult Result = MonitoringMdbClient.Execute(CommandSkupiny, MonitoringDatabase.Vysledky);
                Program.Logger.Info($"End CommandSkupiny: {CommandSkupiny}");

                if (Result.State == DatabaseResult.StateEnum.Success) {
                    // The table goes into shared static state and is not read anywhere else in
                    // this method.
                    SkupinyTableModul3CSV = (System.Data.DataTable)Result.Result;
                } else {
                    // A failure here only reports a warning. SkupinyTableModul3CSV keeps whatever
                    // it held before, and the event export below still runs.
                    ProblemInModule(EventsUpdate.ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
                }

                // Each pass rebuilds the filters from the same builders. The FullDataExtended
                // branch sets the flag to 1 after all groups, so it makes one pass. The other
                // branch never sets the flag here, so it repeats page by page until the value left
                // by doCommandCSV ends it.
                while (DokoncenoModul3CSV < 1) {
                    string FilterEvents = "";
                    // Included and excluded type fragments are ANDed inside one outer pair of
                    // parentheses. With fragments A and B the result is " WHERE ((A) AND (B))",
                    // and with A alone it is " WHERE ((A))".
                    if (TypUdalosti.BuildString().Length > 0) {
                        FilterEvents = " WHERE ((" + TypUdalosti.BuildString() + ")";
                        if (TypUdalostiNot.BuildString().Length > 0) {
                            FilterEvents = FilterEvents + " AND (" + TypUdalostiNot.BuildString() + ")";
                        }
                        FilterEvents += ")";
                    } else if (TypUdalostiNot.BuildString().Length > 0) {
                        // With only excluded types the filter is " WHERE (B)".
                        FilterEvents = " WHERE (" + TypUdalostiNot.BuildString() + ")";
                    }

                    string FilterState = "";
                    // Without a type filter the state filter opens its own WHERE, or is ANDed onto
                    // the excluded types. Otherwise it is ORed onto it. For example,
                    // " WHERE ((A) AND (B)) OR (S)" lets an event in state S through whatever its type.
                    if (TypUdalosti.BuildString().Length == 0 && StavUdalosti.BuildString().Length > 0) {
                        FilterState = (FilterEvents.Length > 0 ? " AND (" : " WHERE (") + StavUdalosti.BuildString() + ")";
                    }
                    if (TypUdalosti.BuildString().Length > 0 && StavUdalosti.BuildString().Length > 0) {
                        FilterState = " OR (" + StavUdalosti.BuildString() + ")";
                    }

                    if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended) {
                        // In FullDataExtended mode the groups are read from SKUPINY.
                        // CreateGroupIDWhere filters them by the profile's user and group together
                        // with the shared SkupinyTableModul4 table, and each group is then
                        // exported with its own matching rule.
                        string CommandSkupiny4 = "SELECT * FROM SKUPINY" + CreateGroupIDWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, SkupinyTableModul4);
                        // This runs against the SledovaneSubjekty database file with its password,
                        // not the Vysledky database used for the events.
                        DatabaseResult RSkupiny4 = MdbClient.Execute(CommandSkupiny4, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);

                        if (RSkupiny4.State == DatabaseResult.StateEnum.Success) {
                            // The loop iterates over a DataTable.Copy of the result, not the
                            // returned table itself.
                            System.Data.DataTable TableSkupiny4 = ((System.Data.DataTable)RSkupiny4.Result).Copy();
                            foreach (DataRow rskupina in TableSkupiny4.Rows) {
                                // Each COMPARE_ column equal to "1" adds one equality between the
                                // event's subject (TBL1) and the watched subject (TBL2), joined by
                                // the builder's " AND ". For example, with COMPARE_IC and
                                // COMPARE_RC set the join is "TBL1.IC = TBL2.IC AND TBL1.RC =
                                // TBL2.RC".
                                Common.StringBuilder SBWhere = new Common.StringBuilder(" AND ");
                                if ((rskupina["COMPARE_NAZEV"]).ToString().Equals("1")) {
                                    SBWhere.AddString($"TBL1.NAZEVOSOBY = TBL2.NAZEV");
                                }
                                if ((rskupina["COMPARE_JMENO"]).ToString().Equals("1")) {
                                    SBWhere.AddString($"TBL1.JMENO = TBL2.JMENO");
                                }
                                if ((rskupina["COMPARE_PRIJMENI"]).ToString().Equals("1")) {
                                    // COMPARE_PRIJMENI compares the event's NAZEVOSOBY, not a
                                    // separate surname column, with the watched PRIJMENI.
                                    SBWhere.AddString($"TBL1.NAZEVOSOBY = TBL2.PRIJMENI");
                                }
                                if ((rskupina["COMPARE_IC"]).ToString().Equals("1")) {
                                    SBWhere.AddString($"TBL1.IC = TBL2.IC");
                                }
                                if ((rskupina["COMPARE_RC"]).ToString().Equals("1")) {
                                    SBWhere.AddString($"TBL1.RC = TBL2.RC");
                                }
                                if ((rskupina["COMPARE_DATUMNAROZENI"]).ToString().Equals("1")) {
                                    SBWhere.AddString($"TBL1.DATUMNAROZENI = TBL2.DATUMNAROZENI");
                                }

                                // The flag is reset for each group so the previous group's
                                // finished state does not skip this one.
                                DokoncenoModul3CSV = 0;
                                // Each group's paging restarts from the caller's index, so every
                                // group scans the same MYID range independently.
                                int LastIndex = index;
                                //LOOP on 5000 events
                                while (DokoncenoModul3CSV < 1) {
                                    string Command = "";
                                    // A group with no enabled comparison runs no query. Setting
                                    // the flag to 1 ends its loop at once.
                                    if (SBWhere.BuildString().Length == 0) {
                                        DokoncenoModul3CSV = 1;
                                    } else {
                                        if (All) {
                                            // Events are joined to SUBJEKTYFULL. The WHERE on
                                            // TBL2.STATE and TBL2.DRUHROLEVRIZENI drops events
                                            // without an active debtor row even though the join is
                                            // LEFT. Grouping the watched subjects by the six
                                            // identity columns and taking MAX(ID) keeps one
                                            // watched row per identity, so duplicate watched rows
                                            // yield one match.
                                            Command = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.DATUMNAROZENI, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL2.DATUMNAROZENI, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY" + FilterEvents + FilterState + ") AS TBL1 LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC, RC, NAZEV, PRIJMENI, JMENO, DATUMNAROZENI) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON " + SBWhere.BuildString() + " WHERE TBL1.MYID > " + LastIndex.ToString() + " ORDER BY TBL1.MYID";
                                        } else {
                                            // This is the same query wrapped in a join to
                                            // MIRModuleExportFileMailSledIdent. It keeps only
                                            // events whose SPISZNACKA has a row for this profile's
                                            // ID and whose MYID is above that row's LASTID, so
                                            // case numbers without such a row export nothing.
                                            Command = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.DATUMNAROZENI, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL2.DATUMNAROZENI, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY" + FilterEvents + FilterState + ") AS TBL1 LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC, RC, NAZEV, PRIJMENI, JMENO, DATUMNAROZENI) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON " + SBWhere.BuildString() + " WHERE TBL1.MYID > " + LastIndex.ToString() + ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + profil["ID"]?.ToString() + ") ORDER BY TBLA1.MYID";
                                        }

                                        // The returned MYID becomes the next page's lower bound.
                                        // For example, a page ending at MYID 15000 makes the next
                                        // query use "MYID > 15000". The group's ID is passed as
                                        // the last argument.
                                        LastIndex = doCommandCSV(Command, profil, file, index, Top10000, rskupina["ID"].ToString());
                                    }
                                }
                            }
                        } else {
                            // In this case no event rows are written for FullDataExtended, the
                            // file keeps only its header, and ExportFailedModul3 marks the run as
                            // failed.
                            ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad Skupinami.");
                            ExportFailedModul3 = true;
                        }
                        // Ends the outer loop after one pass over all groups, whatever value the
                        // inner loops left.
                        DokoncenoModul3CSV = 1;
                    } else {
                        string CommandMirEvents = null;

                        // With All there is no per-profile LASTID filter, so index is the only
                        // lower bound on MYID.
                        if (All) {
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData) {
                                // CompanyData takes subject data from SUBJEKTY. Watched subjects
                                // are reduced to one row per IC (the highest ID) and matched on
                                // IC. The empty POZNAMKA, SYSTEM and UZIVATEL_SKUPINA columns are
                                // added as blank placeholders in the result.
                                CommandMirEvents = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.IC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.IC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY" + FilterEvents + FilterState + ") AS TBL1 LEFT JOIN SUBJEKTY AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.MYID > " + index.ToString() + " ORDER BY TBL1.MYID";
                            } else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData) {
                                // FullData takes subject data from SUBJEKTYFULL. An event matches
                                // a watched subject when its IDENTIFIKATOR equals the watched IC
                                // or its RC equals the watched RC.
                                CommandMirEvents = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID, TBLA1.IDENTIFIKATOR, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.IDENTIFIKATOR, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, IDENTIFIKATOR, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY" + FilterEvents + FilterState + ") AS TBL1 LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.IC OR TBL1.RC = TBL2.RC WHERE TBL1.MYID > " + index.ToString() + " ORDER BY TBL1.MYID";
                            } else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData) {
                                // PrivateData matches the event's RC against the watched subject's
                                // IC column. The watched subjects are still reduced to one row per
                                // IC.
                                CommandMirEvents = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY" + FilterEvents + FilterState + ") AS TBL1 LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.RC = TBL2.IC WHERE TBL1.MYID > " + index.ToString() + " ORDER BY TBL1.MYID";
                            }


                        } else {
                            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData) {
                                // Without All, each app type's query is wrapped in the
                                // MIRModuleExportFileMailSledIdent join. Only events above the
                                // LASTID stored for their case number and this profile are
                                // exported.
                                CommandMirEvents = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.IC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.IC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY" + FilterEvents + FilterState + ") AS TBL1 LEFT JOIN SUBJEKTY AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC WHERE TBL1.MYID > " + index.ToString() + ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + profil["ID"]?.ToString() + ") ORDER BY TBLA1.MYID";
                            } else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData) {
                                CommandMirEvents = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID, TBLA1.IDENTIFIKATOR, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.IC, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.IDENTIFIKATOR, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.IC, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, IDENTIFIKATOR, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY" + FilterEvents + FilterState + ") AS TBL1 LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IDENTIFIKATOR = TBL2.IC OR TBL1.RC = TBL2.RC WHERE TBL1.MYID > " + index.ToString() + ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + profil["ID"]?.ToString() + ") ORDER BY TBLA1.MYID";
                            } else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData) {
                                CommandMirEvents = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT TBLA1.MYID, TBLA1.SPISZNACKA, TBLA1.NAZEVOSOBY, TBLA1.JMENO, TBLA1.RC, TBLA1.TYP, TBLA1.POPISUDALOSTI, TBLA1.PDF, TBLA1.CAS, TBLA1.ODDIL, TBLA1.PORADIVODDILU, TBLA2.POPIS AS STAV, DATUMPRAVNIMOCI, VEDLDOKUMENT, TBLA2.UPADEK FROM (SELECT TBL1.MYID, TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.JMENO, TBL2.RC, TBL1.TYP, TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM (SELECT MYID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHSTAVRIZENI, PRECTENO, DATUMPRAVNIMOCI, VEDLDOKUMENT FROM VYSLEDKY" + FilterEvents + FilterState + ") AS TBL1 LEFT JOIN SUBJEKTYFULL AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA WHERE TBL2.STATE = 'ACTIVE' And TBL2.DRUHROLEVRIZENI = 'DLUŽNÍK') AS TBLA1 LEFT JOIN STAVRIZENI AS TBLA2 ON TBLA1.STAV = TBLA2.NAZEV) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjekty" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.IR) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.RC = TBL2.IC WHERE TBL1.MYID > " + index.ToString() + ") AS TBLA1 INNER JOIN MIRModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.SPISZNACKA = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + profil["ID"]?.ToString() + ") ORDER BY TBLA1.MYID";
                            }
                        }

                        // The full SQL text goes to the log before and after execution, including
                        // the pasted filter fragments.
                        Program.Logger.Info($"Start Command: {CommandMirEvents}");
                        // Overwriting index with the returned MYID makes the next outer pass fetch
                        // the following page. "-1" is passed because this path is not tied to a
                        // single group.
                        index = doCommandCSV(CommandMirEvents, profil, file, index, Top10000, "-1");
                        Program.Logger.Info($"End Command: {CommandMirEvents}");
                    }
                }

                // Closing here flushes all buffered rows to disk before the end is logged. The
                // using block's later Dispose has nothing left to do.
                file.Close();
            }
            Program.Logger.Info("End InsertToCsvFile");
        }
    }
}
