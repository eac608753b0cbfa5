/*
 * Exports monitored DPH account records to external databases set up per export profile, and runs
 * the ZP update sequence, which includes a paged download of subjects from a web service into a
 * local table. Modul5_DPH_Start works through the profile table. For each due profile it registers
 * newly monitored DICs, opens the profile's OleDb, ODBC or SQL Server connection, and pages
 * through accounts in blocks of 5000, handing each row to an AdapterDatabaseUcty. It then moves
 * the profile's LAST_ID and schedule forward. RunZPPart fixes the order of the ZP steps: import
 * modules run before UpdateZPDatabase and FindNewZPEvents, and export modules run after them.
 * Progress and state are shared through the static EventsUpdateState and PercentFinishedSet.
 * Modul5_DPH_Start reports query and connection problems through ProblemInModule, while
 * UpdateZPDatabase throws when its local read fails or gives an inconsistent result.
 */
using Common;
using Communication;
using Monitoring.Adapters;
using Monitoring.Databases;
using MonitoringModules;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Net.Mail;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using MdbDatabase;
using ICSharpCode.SharpZipLib.Zip;
using ADISREGParser;
using System.Web.UI;
using Monitoring.WinForms.Modules;

namespace Monitoring
{
  public partial class EventsUpdate
  {
    private static DateTime lastUpdate;
    public static DataTable UcetTemp;
    private static XmlTextWriter writer;
    private static SmtpClient smtp;
    private static MailMessage Message;
    private static string Path1;
    private static string Path2;
    private static string PathBody;
    private static MIRModuleExportDatabaseProfilesAdapter adapterProfily;
    private static MIRModuleExportDatabaseSledIdentAdapter adapterSledIdent;
    private static OleDbCommand command;
    private static List<SkupinaStruct> skupinyTableList;

    /// <summary>
    /// Runs the DPH database export for each profile that is due. Profiles are counted against
    /// Licences.DPHModuleExportMaximumProfiles before the NEXT_EXPORT check, so with a limit of 3
    /// only the first three rows of the profile table are ever considered, whether or not they are
    /// due.
    /// </summary>
    private static void Modul5_DPH_Start()
    {
      EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.Modul4_DPH;
      MIRModuleExportDatabaseUctyProfilesDPHAdapter profilesDphAdapter = new MIRModuleExportDatabaseUctyProfilesDPHAdapter();
      MIRModuleExportDatabaseUctySledIdentDPHAdapter sledIdentDphAdapter = new MIRModuleExportDatabaseUctySledIdentDPHAdapter();
      AdapterDatabaseUcty adapter = null;
      // num1 counts the profiles looked at so far; rows past the licence limit are skipped, but
      // the loop still walks over them.
      int num1 = 0;
      foreach (DataRow row in profilesDphAdapter.Table.Rows)
      {
        if (num1 < Licences.DPHModuleExportMaximumProfiles)
        {
          ++num1;
          if (EventsUpdate.CheckNextExport(row["NEXT_EXPORT"].ToString()))
          {
            // Finds the DICs of monitored subjects that have no identifier row for this profile
            // yet. GROUP BY DIC with MAX(ID) keeps only the newest SledovaneSubjektyDPH row per
            // DIC, CreateGroupWhere narrows the rows to the profile's user and group (-1 when the
            // column is null), and the LEFT JOIN with WHERE TBL2.ID IS NULL keeps only the DICs
            // with no match.
            string sqlCommand = "SELECT TBLA1.DIC FROM (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyDPH" + EventsUpdate.CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.DPH) + " GROUP BY DIC) AS TBL1 INNER JOIN SledovaneSubjektyDPH AS TBL2 ON TBL1.ID = TBL2.ID) AS TBLA1 LEFT JOIN MIRModuleExportDatabaseUctySledIdentDPH AS TBL2 ON (TBLA1.DIC = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " + (row["ID"]?.ToString() ?? "") + ") WHERE TBL2.ID IS NULL";
            DatabaseResult result = MonitoringMdbClient.Execute(sqlCommand, MonitoringDatabase.SledovaneSubjektyDPH);
            if (result.State == DatabaseResult.StateEnum.Success)
            {
              DataTable result1 = (DataTable) result.Result;
              if (result1.Rows.Count > 0)
              {
                foreach (DataRow row1 in result1.Rows)
                  sledIdentDphAdapter.Add(Convert.ToInt32(row["ID"]), row1["DIC"].ToString(), 0);
                sledIdentDphAdapter.Update();
                DatabaseResult databaseResult = null;
                // Polls after Update until the stored row count reaches the number of rows the
                // adapter holds, sleeping 200 ms between polls. The count covers the whole table,
                // all profiles together. The loop also ends as soon as a poll fails.
                int pollCount = -1;
                while (databaseResult == null || databaseResult != null && databaseResult.State == DatabaseResult.StateEnum.Success && Convert.ToInt32(databaseResult.Result) < sledIdentDphAdapter.Table.Rows.Count)
                {
                  databaseResult = DBMonitoring.SledovaneSubjektyDPH.ExecuteScalar("SELECT COUNT(*) AS POCET FROM MIRModuleExportDatabaseUctySledIdentDPH");
                  Thread.Sleep(200);
                  ++pollCount;
                  // When pollCount reaches 50, after 51 polls, a warning is reported once; polling
                  // still goes on while the query succeeds and the count stays short.
                  if (pollCount == 50)
                    EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.ConnectionCommandProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportDatabaseUctyDPH, EventsUpdate.ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se připravit subjekty pro export. " + databaseResult.Exception?.Message));
                }
              }
            }
            else
              EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.MDBCommandProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportDatabaseUctyDPH, EventsUpdate.ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad SledIdent.");
            // lastAccountId is the keyset cursor for the paging loop, and exportOk decides whether
            // LAST_ID and the identifiers' LASTID move forward at the end. adapter is reset so
            // that a previous profile's adapter is not carried into this one.
            int lastAccountId = 0;
            bool exportOk = true;
            adapter = null;
            try
            {
              IDbConnection idbConnection = null;
              string logPathWrite = "";
              // PRIPOJENI_TYP_SPOJENI picks the provider. With 0 (OleDb) or 1 (ODBC) the
              // connection is built from the profile row; with 2, PRIPOJENI_VLASTNI is used
              // directly as a SQL Server connection string. Any other value leaves idbConnection
              // null and logPathWrite empty, and both are passed on as they are.
              switch (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]))
              {
                case 0:
                  idbConnection = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), row);
                  logPathWrite = "oledb";
                  break;
                case 1:
                  idbConnection = ConnectToDatabase.createConnectionOdbc(new OdbcConnection(), row);
                  logPathWrite = "odbc";
                  break;
                case 2:
                  idbConnection = new SqlConnection(row["PRIPOJENI_VLASTNI"].ToString());
                  logPathWrite = "sqlclient";
                  break;
              }
              // Custom SQL mode is used when the select, insert and update texts are all
              // non-empty. Otherwise the column-mapping mode needs the table name plus the ID,
              // DIC, UCET, DATUMZVEREJNENI and DATUMZVEREJNENIUKONCENI column names.
              if (row["DOTAZ_VLASTNI"] != DBNull.Value && row["DOTAZ_VLASTNI"].ToString().Length > 0 && row["DOTAZ_VLASTNI_INSERT"] != DBNull.Value && row["DOTAZ_VLASTNI_INSERT"].ToString().Length > 0 && row["DOTAZ_VLASTNI_UPDATE"] != DBNull.Value && row["DOTAZ_VLASTNI_UPDATE"].ToString().Length > 0)
              {
                adapter = new AdapterDatabaseUcty(row["DOTAZ_VLASTNI"].ToString(), row["DOTAZ_VLASTNI_INSERT"].ToString(), row["DOTAZ_VLASTNI_UPDATE"].ToString(), idbConnection, logPathWrite);
              }
              else if (row["DOTAZ_TABULKA"] != DBNull.Value && row["DOTAZ_TABULKA"].ToString().Length > 0 && row["DOTAZ_SLOUPEC_ID"] != DBNull.Value && row["DOTAZ_SLOUPEC_ID"].ToString().Length > 0 && row["DOTAZ_SLOUPEC_DIC"] != DBNull.Value && row["DOTAZ_SLOUPEC_DIC"].ToString().Length > 0 && row["DOTAZ_SLOUPEC_UCET"] != DBNull.Value && row["DOTAZ_SLOUPEC_UCET"].ToString().Length > 0 && row["DOTAZ_SLOUPEC_DATUMZVEREJNENI"] != DBNull.Value && row["DOTAZ_SLOUPEC_DATUMZVEREJNENI"].ToString().Length > 0 && row["DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI"] != DBNull.Value && row["DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI"].ToString().Length > 0)
              {
                // arrayList1 holds fixed internal column names and arrayList2 the profile's target
                // column names, added in matching order so that entry n of one pairs with entry n
                // of the other. The five mandatory columns are always present here because the
                // outer condition checked them. PREDCISLI, CISLO, KODBANKY, POSL_AKTUALIZACE and
                // UZIVATEL_SKUPINA are added only when the profile fills them in.
                ArrayList arrayList1 = new ArrayList();
                ArrayList arrayList2 = new ArrayList();
                if (row["DOTAZ_SLOUPEC_ID"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_ID"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_ID"].ToString());
                    arrayList1.Add("ID");
                  }
                }
                if (row["DOTAZ_SLOUPEC_DIC"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_DIC"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_DIC"].ToString());
                    arrayList1.Add("DIC");
                  }
                }
                if (row["DOTAZ_SLOUPEC_UCET"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_UCET"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_UCET"].ToString());
                    arrayList1.Add("UCET");
                  }
                }
                if (row["DOTAZ_SLOUPEC_PREDCISLI"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_PREDCISLI"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_PREDCISLI"].ToString());
                    arrayList1.Add("PREDCISLI");
                  }
                }
                if (row["DOTAZ_SLOUPEC_CISLO"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_CISLO"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_CISLO"].ToString());
                    arrayList1.Add("CISLO");
                  }
                }
                if (row["DOTAZ_SLOUPEC_KODBANKY"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_KODBANKY"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_KODBANKY"].ToString());
                    arrayList1.Add("KODBANKY");
                  }
                }
                if (row["DOTAZ_SLOUPEC_DATUMZVEREJNENI"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_DATUMZVEREJNENI"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_DATUMZVEREJNENI"].ToString());
                    arrayList1.Add("DATUMZVEREJNENI");
                  }
                }
                if (row["DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI"].ToString());
                    arrayList1.Add("DATUMZVEREJNENIUKONCENI");
                  }
                }
                if (row["DOTAZ_SLOUPEC_POSL_AKTUALIZACE"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_POSL_AKTUALIZACE"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_POSL_AKTUALIZACE"].ToString());
                    arrayList1.Add("POSL_AKTUALIZACE");
                  }
                }
                if (row["DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"] != DBNull.Value)
                {
                  if (row["DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"].ToString().Length > 0)
                  {
                    arrayList2.Add(row["DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"].ToString());
                    arrayList1.Add("UZIVATEL_SKUPINA");
                  }
                }
                adapter = new AdapterDatabaseUcty(arrayList1, arrayList2, row["DOTAZ_TABULKA"].ToString(), idbConnection, logPathWrite);
              }
              else
              {
                // With neither mode configured, no adapter exists, the paging loop is skipped and
                // exportOk is false, so the profile's LAST_ID is not moved.
                EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.MDBCommandProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportDatabaseUctyDPH, EventsUpdate.ModuleProblemSeverityEnum.Warning, "Nejsou vyplněny všechny povinné údaje (DIČ, Účet, DatumZveřejnění, DatumZveřejněníUkončení nebo Vlastní SQL Dotazy - Select, Insert, Update).");
                exportOk = false;
              }
              // pagingDone starts at 1 when no adapter was created, which ends the loop before its
              // first pass.
              int pagingDone = adapter == null ? 1 : 0;
              StringBuilder stringBuilderPoznamka = null;
              StringBuilder stringBuilderUsersys = null;
              StringBuilder stringBuilderUzivatelSkupina = null;
              ArrayList arrayList3 = new ArrayList();
              ArrayList arrayList4 = new ArrayList();
              ArrayList arrayList5 = new ArrayList();
              // For each account row, these three accumulators gather the distinct notes, USERSYS
              // values and user or group labels. arrayList3 to arrayList5 are the matching
              // seen-lists used to skip duplicates.
              StringBuilder stringBuilder1 = new StringBuilder(", ");
              StringBuilder stringBuilder2 = new StringBuilder(", ");
              StringBuilder stringBuilder3 = new StringBuilder(", ");
              DataTable dataTable = null;
              string groupSqlCommand = "";
              // Builds a lookup table of notes, USERSYS and group names per DIC for the subjects
              // under the profile's filter. With the account system on, the group rows are also
              // joined to UzivateleDPH to add the user's name. A subject whose group or user row
              // is missing is dropped by the inner joins.
              groupSqlCommand = AppSettings.AccountSystem != AppSettings.AccountSystemEnum.WithAccountSystem ? "SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyDPH" + EventsUpdate.CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.DPH) + ") AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID" : "SELECT TBL1.*, TBL2.ID AS UZIVATEL_ID, TBL2.NAZEV AS UZIVATEL_TEXT FROM (SELECT TBL1.DIC, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyDPH" + EventsUpdate.CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.DPH) + ") AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 INNER JOIN UzivateleDPH AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID";
              DatabaseResult databaseResult = MonitoringMdbClient.Execute(groupSqlCommand, MonitoringDatabase.VysledkyDPH);
              // If this lookup fails, dataTable stays null and each exported row keeps its
              // placeholder note, system and group columns.
              if (databaseResult.State == DatabaseResult.StateEnum.Success)
                dataTable = (DataTable) databaseResult.Result;
              else
                EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.MDBCommandProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportDatabaseUctyDPH, EventsUpdate.ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
              while (pagingDone < 1)
              {
                // Keyset paging: each pass reads at most 5000 monitored accounts with ID above
                // lastAccountId, ordered by ID, and lastAccountId advances to the last ID read. The loop ends
                // on a pass that returns no rows or on a failing query.
                string text = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, TBL2.LAST_UPDATE AS POSL_AKTUALIZACE, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM (SELECT ID, DIC, UCET, PREDCISLI, CISLO, KODBANKY, DATUMZVEREJNENI, DATUMZVEREJNENIUKONCENI FROM UCTYDPH WHERE MONITOROVANY = 1) AS TBL1 INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyDPH" + EventsUpdate.CreateGroupWhere(row["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(row["UZIVATEL"]) : -1, row["SKUPINA"] != DBNull.Value ? Convert.ToInt32(row["SKUPINA"]) : -1, Module.ModuleType.DPH) + " GROUP BY DIC) AS TBL1 INNER JOIN SledovaneSubjektyDPH AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON (TBL1.DIC = TBL2.DIC) WHERE TBL1.ID > " + lastAccountId.ToString() + ") AS TBLA1 INNER JOIN MIRModuleExportDatabaseUctySledIdentDPH AS TBL2 ON ((TBLA1.DIC = TBL2.IDENTIFIKATOR) AND TBLA1.ID > TBL2.LASTID AND TBL2.PROFILE_ID = " + (row["ID"]?.ToString() ?? "") + ") ORDER BY TBLA1.ID";
                DatabaseResult result1 = MonitoringMdbClient.Execute(text, MonitoringDatabase.VysledkyDPH);
                if (result1.State == DatabaseResult.StateEnum.Success)
                {
                  DataTable result2 = (DataTable) result1.Result;
                  if (result2.Rows.Count > 0)
                  {
                    foreach (DataRow row1 in result2.Rows)
                    {
                      // Gathers all lookup rows for the account's DIC. One DIC can appear under
                      // several groups or users, which is why values are collected and
                      // de-duplicated instead of copied.
                      DataRow[] dataRowArray = dataTable != null ? dataTable.Select(string.Format("DIC = '{0}'", row1["DIC"])) : new DataRow[0];
                      foreach (DataRow dataRow in dataRowArray)
                      {
                        if (dataRow["POZNAMKA"] != DBNull.Value)
                        {
                          if (!arrayList3.Contains(dataRow["POZNAMKA"].ToString()))
                          {
                            stringBuilder1.AddString(dataRow["POZNAMKA"].ToString());
                            arrayList3.Add(dataRow["POZNAMKA"].ToString());
                          }
                        }
                        if (dataRow["USERSYS"] != DBNull.Value)
                        {
                          if (!arrayList4.Contains(dataRow["USERSYS"].ToString()))
                          {
                            stringBuilder2.AddString(dataRow["USERSYS"].ToString());
                            arrayList4.Add(dataRow["USERSYS"].ToString());
                          }
                        }
                        // With the account system on, the label combines user and group; otherwise
                        // only the group name is collected.
                        if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                        {
                          if (dataRow["UZIVATEL_TEXT"] != DBNull.Value)
                          {
                            // The seen-key joins user and group with a hyphen, while the written
                            // label has the form "user (group)". For example, user U in group G is
                            // written once as "U (G)", however many lookup rows repeat that pair.
                            if (!arrayList5.Contains(string.Format("{0}-{1}", dataRow["UZIVATEL_TEXT"].ToString(), dataRow["SKUPINA_TEXT"].ToString())))
                            {
                              stringBuilder3.AddString(string.Format("{0} ({1})", dataRow["UZIVATEL_TEXT"].ToString(), dataRow["SKUPINA_TEXT"].ToString()));
                              arrayList5.Add(string.Format("{0}-{1}", dataRow["UZIVATEL_TEXT"].ToString(), dataRow["SKUPINA_TEXT"].ToString()));
                            }
                          }
                        }
                        else if (dataRow["SKUPINA_TEXT"] != DBNull.Value && !arrayList5.Contains(string.Format("{0}", dataRow["SKUPINA_TEXT"].ToString())))
                        {
                          stringBuilder3.AddString(string.Format("{0}", dataRow["SKUPINA_TEXT"].ToString()));
                          arrayList5.Add(string.Format("{0}", dataRow["SKUPINA_TEXT"].ToString()));
                        }
                      }
                      // A placeholder column is overwritten only when the accumulator built a
                      // non-empty string.
                      if (stringBuilder1.BuildString().Length > 0)
                        row1["POZNAMKA"] = stringBuilder1.BuildString();
                      if (stringBuilder2.BuildString().Length > 0)
                        row1["SYSTEM"] = stringBuilder2.BuildString();
                      if (stringBuilder3.BuildString().Length > 0)
                        row1["UZIVATEL_SKUPINA"] = stringBuilder3.BuildString();
                      // AddOrUpdate receives the completed row. The accumulators and seen-lists
                      // are then renewed so that values from one account never carry into the
                      // next.
                      adapter.AddOrUpdate(row1);
                      stringBuilder1 = new StringBuilder(", ");
                      stringBuilder2 = new StringBuilder(", ");
                      stringBuilder3 = new StringBuilder(", ");
                      arrayList3.Clear();
                      arrayList4.Clear();
                      arrayList5.Clear();
                      // The cursor moves to this row's ID. Because rows arrive ordered by ID, the
                      // next pass starts after the highest ID of this page: a page ending at ID
                      // 81234 makes the next query ask for IDs above 81234.
                      lastAccountId = Convert.ToInt32(row1["ID"].ToString());
                    }
                  }
                  else
                    pagingDone = 1;
                }
                else
                {
                  // A failed page query ends paging and stops the LAST_ID from moving, though rows
                  // already handed to the adapter still reach its Update call below.
                  EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.MDBCommandProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportDatabaseUctyDPH, EventsUpdate.ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
                  pagingDone = 1;
                  exportOk = false;
                }
              }
              // Called once after all pages; the null check covers the case where no adapter was
              // created.
              adapter?.Update();
            }
            catch (ThreadAbortException ex)
            {
              // Thread aborts are rethrown so that an aborted update leaves here instead of being
              // reported as a connection problem.
              throw ex;
            }
            catch (Exception ex)
            {
              // Any other exception from connecting, paging or writing is reported as a connection
              // problem and stops the LAST_ID from moving.
              EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.ConnectionProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportDatabaseUctyDPH, EventsUpdate.ModuleProblemSeverityEnum.Warning, string.Format("Spojení nebylo navázáno: " + ex.Message));
              exportOk = false;
            }
            // When the export succeeded, the profile and all its identifiers are moved
            // to the current maximum account ID. Accounts up to that ID are then not offered again
            // on the next run.
            DatabaseResult databaseResult1 = MonitoringMdbClient.ExecuteScalar("SELECT MAX(ID) FROM UctyDPH", MonitoringDatabase.VysledkyDPH);
            if (exportOk && databaseResult1.State == DatabaseResult.StateEnum.Success)
            {
              // MAX(ID) gives DBNull when UctyDPH has no rows, and then nothing is moved.
              if (databaseResult1.Result != DBNull.Value)
              {
                row["LAST_ID"] = Convert.ToInt32(databaseResult1.Result);
                // Every identifier row of this profile, including those registered earlier in this
                // run, gets the same LASTID.
                foreach (DataRow dataRow in sledIdentDphAdapter.Table.Select(string.Format("PROFILE_ID = {0}", row["ID"])))
                  dataRow["LASTID"] = Convert.ToInt32(databaseResult1.Result);
                sledIdentDphAdapter.Update();
              }
            }
            // The schedule moves forward whether or not the export succeeded. NEXT_EXPORT is the
            // current time plus EXPORT_WHEN minutes: 60 at 10:00 gives 11:00. A null EXPORT_WHEN
            // sets it to the current time.
            row["LAST_EXPORT"] = DateTime.Now;
            row["NEXT_EXPORT"] = DateTime.Now.AddMinutes(row["EXPORT_WHEN"] == DBNull.Value ? 0 : Convert.ToInt32(row["EXPORT_WHEN"]));
            // The profile table is saved after each profile instead of once at the end.
            profilesDphAdapter.Update();
          }
        }
      }
    }

    /// <summary>
    /// Runs one ZP update cycle in a fixed order: RunImportFromCentralToMzp, import modules 1 and
    /// 2, the local subject download, detection of new events, then export modules 3 and 4. Each
    /// module pair runs only when its licence flag is set and its setting equals "1".
    /// </summary>
    private static void RunZPPart()
    {
      EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.Started_ZP;
      // Start and finish times are reported to the server as "key>time" strings around the cycle.
      EventsUpdate.ReportStatsToServer("LastMzpUpdateStart>" + DateTime.Now.ToString());
      Program.Logger.Info("EventsUpate ZP started");
      EventsUpdate.RunImportFromCentralToMzp();
      if (Licences.ZPModuleImport && Settings.GetValue("ZP_ModuleImport").Equals("1"))
        EventsUpdate.Modul1_ZP_Start();
      if (Licences.ZPModuleImport && Settings.GetValue("ZP_ModuleImport").Equals("1"))
        EventsUpdate.Modul2_ZP_Start();
      // PercentFinishedSet is reset to -1 before and after the download and event steps, so each
      // step begins from a cleared value instead of the previous step's final percentage.
      EventsUpdate.PercentFinishedSet = -1.0;
      EventsUpdate.UpdateZPDatabase();
      EventsUpdate.PercentFinishedSet = -1.0;
      EventsUpdate.FindNewZPEvents();
      EventsUpdate.PercentFinishedSet = -1.0;
      if (Licences.ZPModuleExport && Settings.GetValue("ZP_ModuleExport").Equals("1"))
        EventsUpdate.Modul3_ZP_Start();
      if (Licences.ZPModuleExport && Settings.GetValue("ZP_ModuleExport").Equals("1"))
        EventsUpdate.Modul4_ZP_Start();
      Program.Logger.Info("EventsUpdate ZP finished");
      // The log entry, finish report and Finished_ZP state are reached only when every step
      // returns normally. An exception from any step, such as those thrown by UpdateZPDatabase,
      // skips them.
      EventsUpdateLog.AddUpdateToLogZP(true);
      EventsUpdate.ReportStatsToServer("LastMzpUpdateFinished>" + DateTime.Now.ToString());
      EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.Finished_ZP;
    }


    /// <summary>
    /// Brings the local ZP subject table up to date by downloading from a web service every subject
    /// with an ID above the highest ROWID stored locally.
    /// </summary>
    private static void UpdateZPDatabase()
    {
      EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.DownloadingNewEvents_ZP;
      // The highest local ROWID is the point to resume from. A null result with no rows means an
      // empty table, and the download starts from 0. A null result while rows exist aborts the
      // update with an exception instead of downloading from 0.
      DatabaseResult databaseResult = MdbClient.ExecuteScalar("SELECT Max(ROWID) FROM Data", Monitoring.Databases.DataZP.DataZP.Path, Monitoring.Databases.DataZP.DataZP.Password);
      if (databaseResult.State == DatabaseResult.StateEnum.Success)
      {
        int result1 = 0;
        if (databaseResult.Result != null && databaseResult.Result != DBNull.Value)
        {
          result1 = Convert.ToInt32(databaseResult.Result);
        }
        else
        {
          if (Convert.ToInt32(MdbClient.ExecuteScalar("SELECT COUNT(*) FROM Data", Monitoring.Databases.DataZP.DataZP.Path, Monitoring.Databases.DataZP.DataZP.Password).Result) > 0)
            throw new Exception("Chyba při čtení databáze se subjekty. Databáze nehlásí poslední id, ale obsahuje záznamy. Nelze pokračovat. Modul monitoringu zdravotních pojišťoven.");
        }
        // The first child node of the response's root holds the number of subjects to fetch after
        // that ID. A non-numeric value makes Convert throw.
        XmlDocument xmlDocument = Communications.PostRequestWebService(Communications.Server_syleLin + "DataServiceZP.asmx/GetCountSubjekty", "ID=" + result1.ToString(), true);
        int subjectCount = Convert.ToInt32(xmlDocument.DocumentElement.ChildNodes[0].Value);
        Monitoring.DatabasesIR.AdapterDataZP adapterDataZp = new Monitoring.DatabasesIR.AdapterDataZP();
        int receivedCount = 0;
        // Each request asks for subjects after result1, and result1 moves to the ID of the last
        // subject received, so the batches walk forward through the IDs. The request passes no
        // size, so the service decides how many subjects come in each batch.
        while (receivedCount < subjectCount)
        {
          XmlDocument result2 = Communications.PostRequestWebService(Communications.Server_syleLin + "DataServiceZP.asmx/GetSubjekty", "ID=" + result1.ToString(), true);
          if (result2.DocumentElement.ChildNodes.Count > 0)
          {
            foreach (XmlNode childNode in result2.DocumentElement.ChildNodes)
            {
              int id = 0;
              string ic = "";
              string nazev = "";
              string adresa = "";
              int dluh = 0;
              string zpTyp = "";
              string status = "";
              string state = "";
              // Field names are matched case-insensitively through ToUpper. Unknown elements are
              // ignored, and absent ones keep their defaults of 0 or an empty string. ID and DLUH
              // must parse as integers or Convert throws.
              foreach (XmlNode xmlNode in childNode.ChildNodes)
              {
                switch (xmlNode.Name.ToUpper())
                {
                  case "ID":
                    id = Convert.ToInt32(xmlNode.InnerText);
                    break;
                  case "IC":
                    ic = xmlNode.InnerText;
                    break;
                  case "NAZEV":
                    nazev = xmlNode.InnerText;
                    break;
                  case "ADRESA":
                    adresa = xmlNode.InnerText;
                    break;
                  case "DLUH":
                    dluh = Convert.ToInt32(xmlNode.InnerText);
                    break;
                  case "ZP_TYP":
                    zpTyp = xmlNode.InnerText;
                    break;
                  case "STATUS":
                    status = xmlNode.InnerText;
                    break;
                  case "STATUS_TEXT":
                    state = xmlNode.InnerText;
                    break;
                }
              }
              // Each subject goes to the adapter as soon as it is parsed, but Update writes them
              // once per batch.
              adapterDataZp.AddOrUpdate(id, ic, nazev, adresa, dluh, zpTyp, status, state);
              ++receivedCount;
              // Progress is truncated to a whole percent: 333 of 1000 subjects gives 33.3, stored
              // as 33.0.
              EventsUpdate.PercentFinishedSet = (double) (int) (Convert.ToDouble(receivedCount) / Convert.ToDouble(subjectCount) * 100.0);
              result1 = id;
            }
            adapterDataZp.Update();
          }
          else
            receivedCount = subjectCount;
          // An empty batch sets receivedCount to the expected total. This ends the loop even if
          // the service delivered fewer subjects than it counted, and the progress then shows 100.
          if (receivedCount >= subjectCount)
            EventsUpdate.PercentFinishedSet = 100.0;
          else
            EventsUpdate.PercentFinishedSet = (double) (int) (Convert.ToDouble(receivedCount) / Convert.ToDouble(subjectCount) * 100.0);
        }
      }
      else
        throw databaseResult.Exception;
      // Closes the connection to the ZP database file. This is reached only on the success path,
      // because a failed first read throws before it.
      OledbConnectionClass.Close(Monitoring.Databases.DataZP.DataZP.Path);
      Program.Logger.Info("Databáze subjektů v insolvenci byla aktualizována na verzi: " + EventDatabase.DatabaseVersion + ".");
      EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.Running_ZP;
    }
  }
}
