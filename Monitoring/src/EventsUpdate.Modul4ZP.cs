/*
 * Exports ZP monitoring results for the configured export profiles in two ways: as a
 * semicolon-separated CSV file, or as SQL statements run against an external database. Both paths
 * first load a lookup table of watched subjects joined to their group (and, with the account
 * system, to the owning user). They then page through VYSLEDKYZP by ascending ID, joining each
 * result to the newest watched-subject record for its IC. For each result they merge the note,
 * user-system and group values of every lookup row with the same IC. Modul4_ZP_Start also seeds
 * per-profile tracking rows, stores LAST_ID/LASTID and schedules the next run.
 */
using Common;
using CommonDataTable;
using Monitoring.Adapters;
using MonitoringModules;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using Monitoring.WinForms.Modules;

namespace Monitoring
{
public partial class EventsUpdate
{
  /// <summary>
  /// Writes the results for one profile to FilePath and returns false only if a page query fails.
  /// With All set, every result with an ID above index is written; otherwise only results newer
  /// than the LASTID kept for that IC and profile in ZPModuleExportFileMailSledIdent. Top10000
  /// limits how many pages are read.
  /// </summary>
  private static bool InsertToCsvFileZP(DataRow profil, string FilePath, int index, bool All, bool Top10000) {
    int r = 0;
    bool ok = true;
    int radky = 0;
    // FileMode.CreateNew makes the FileStream constructor throw if a file already exists at
    // FilePath; nothing here catches that, so the exception reaches the caller. Encoding.Default
    // writes the text in the system's default code page.
    using (var Vystup = new StreamWriter(new FileStream(FilePath, FileMode.CreateNew), System.Text.Encoding.Default)) {
      string head1 = null;
      // The two header variants differ only in the title of the last column, which matches the two
      // formats of the group column built further down.
      if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem) {
        head1 = "\"ID\";\"IČ\";\"Název osoby\";\"Adresa\";\"Dluh\";\"Pojišťovna\";\"Stav\";\"Poznámka\";\"Systém uživatele\";\"Skupina\"";
      } else {
        head1 = "\"ID\";\"IČ\";\"Název osoby\";\"Adresa\";\"Dluh\";\"Pojišťovna\";\"Stav\";\"Poznámka\";\"Systém uživatele\";\"Seznam (Skupina)\"";
      }
      // One quoted header per configured note column; the values appended at the end of each data
      // line follow the same collection order.
      foreach (Col AnCol in Poznamky.notes.MZP) {
        head1 += ";\"" + AnCol.TEXT_NAME + "\"";
      }

      Vystup.WriteLine(head1);
      // Accumulators for the three merged columns; the matching check_ lists record the values
      // already added, so a value repeated across several lookup rows of the same IC is written
      // once. All six are reset after every written line.
      StringBuilder poznamky = null;
      StringBuilder system = null;
      StringBuilder uzivatel_skupina = null;
      ArrayList check_poznamky = new ArrayList();
      ArrayList check_system = new ArrayList();
      ArrayList check_uzivatel_skupina = new ArrayList();
      poznamky = new StringBuilder(", ");
      system = new StringBuilder(", ");
      uzivatel_skupina = new StringBuilder(", ");
      System.Data.DataTable tableSledovaneSubjektyUzivatele = null;
      string query = "";
      // The lookup query is filtered by CreateGroupWhere using the profile's UZIVATEL and SKUPINA,
      // with -1 passed when a field is DBNull. It runs once, before paging, and is searched in
      // memory for every result row.
      if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) {
        query = "SELECT TBL1.*, TBL2.ID AS UZIVATEL_ID, TBL2.NAZEV AS UZIVATEL_TEXT FROM "
        + "(SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MZP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyZP" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.ZP) + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 "
        + "INNER JOIN UzivateleZP AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID";
      }
      else {
        query = "SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS" + Poznamky.notes.MZP.GetDbSelectQuery("TBL1.", ", ") + ", TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyZP" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.ZP) + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID";
      }
      // If this query fails, the lookup table stays null, every result gets an empty match list,
      // and lines are still written with empty merged and note columns.
      DatabaseResult TBLResultTBLUzivateleSkupiny = MdbDatabase.MonitoringMdbClient.Execute(query, MonitoringDatabase.VysledkyZP);
      if (TBLResultTBLUzivateleSkupiny.State == DatabaseResult.StateEnum.Success) {
        tableSledovaneSubjektyUzivatele = (System.Data.DataTable)TBLResultTBLUzivateleSkupiny.Result;
      }
      else {
        ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP , ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
      }
      // r serves only as the stop flag: it is set to 1 when a page comes back empty, when the
      // Top10000 limit is reached, or when a page query fails.
      while (r < 1) {
        string sql = null;
        // The inner MAX(ID) ... GROUP BY IC keeps only the newest SledovaneSubjektyZP row per IC,
        // so an IC watched several times still yields one line per result. Paging uses TOP 5000
        // with MYID > index, ordered by MYID. The empty POZNAMKA, SYSTEM and UZIVATEL_SKUPINA
        // columns are only placeholders.
        if (All) {
          sql = "SELECT TOP 5000 TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MZP.GetDbSelectQuery("TBL2.", ",") + " FROM "
          + "(SELECT ID AS MYID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS_TEXT FROM VYSLEDKYZP) AS TBL1 "
          + "INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyZP" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.ZP) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjektyZP AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC "
          + "WHERE TBL1.MYID > " + index.ToString() + " "
          + "ORDER BY TBL1.MYID";
        }
        else {
          // Adds an inner join on this profile's rows in ZPModuleExportFileMailSledIdent. As a
          // result, only results whose MYID is above the LASTID stored for their IC are kept, and
          // ICs without a tracking row are left out.
          sql = "SELECT TOP 5000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA" + Poznamky.notes.MZP.GetDbSelectQuery("TBL2.", ",") + " FROM "
          + "(SELECT ID AS MYID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS_TEXT FROM VYSLEDKYZP) AS TBL1 "
          + "INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyZP" + CreateGroupWhere(profil["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(profil["UZIVATEL"]) : -1, profil["SKUPINA"] != DBNull.Value ? Convert.ToInt32(profil["SKUPINA"]) : -1, Module.ModuleType.ZP) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjektyZP AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC "
          + "WHERE TBL1.MYID > " + index.ToString() + ") AS TBLA1 INNER JOIN ZPModuleExportFileMailSledIdent AS TBL2 ON (TBLA1.IC = TBL2.IDENTIFIKATOR AND TBLA1.MYID > TBL2.LASTID AND TBL2.PROFILE_ID = " + profil["ID"]?.ToString() + ") "
          + "ORDER BY TBLA1.MYID";
        }

        DatabaseResult TBLResult = MdbDatabase.MonitoringMdbClient.Execute(sql, MonitoringDatabase.VysledkyZP);

        if (TBLResult.State == DatabaseResult.StateEnum.Success) {
          System.Data.DataTable resultTable = (System.Data.DataTable)TBLResult.Result;

          if (resultTable.Rows.Count > 0) {
            foreach (System.Data.DataRow row in resultTable.Rows) {
              // Finds every lookup row for this result's IC. One IC can belong to several groups,
              // so several rows may match and their values are merged below.
              System.Data.DataRow[] drs = tableSledovaneSubjektyUzivatele != null ? tableSledovaneSubjektyUzivatele.Select(string.Format("IC = '{0}'", row["IC"])) : new System.Data.DataRow[0];
              // Holds one accumulator per note column, indexed like Poznamky.notes.MZP; these are
              // created fresh for each result row.
              List<StringBuilder> PoznamkyPom = new List<StringBuilder>();
              for (int i = 0; i < Poznamky.notes.MZP.Count; i++)
                PoznamkyPom.Add(new StringBuilder(", "));

              foreach (System.Data.DataRow dr in drs) {
                // Empty (DBNull) notes are skipped, and check_poznamky stops the same note text
                // being added twice for one output line.
                if (dr["POZNAMKA"] != DBNull.Value && !check_poznamky.Contains(dr["POZNAMKA"].ToString())) {
                  poznamky.AddString(dr["POZNAMKA"].ToString());
                  check_poznamky.Add(dr["POZNAMKA"].ToString());
                }
                if (dr["USERSYS"] != DBNull.Value && !check_system.Contains(dr["USERSYS"].ToString())) {
                  system.AddString(dr["USERSYS"].ToString());
                  check_system.Add(dr["USERSYS"].ToString());
                }
                // With the account system the group column shows "user (group)" and deduplicates
                // on "user-group". For user A and group B it adds "A (B)" once, under the key
                // "A-B". Without it, only the group name is used.
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) {
                  if (dr["UZIVATEL_TEXT"] != DBNull.Value && !check_uzivatel_skupina.Contains(string.Format("{0}-{1}", dr["UZIVATEL_TEXT"].ToString(), dr["SKUPINA_TEXT"].ToString()))) {
                    uzivatel_skupina.AddString(string.Format("{0} ({1})", dr["UZIVATEL_TEXT"].ToString(), dr["SKUPINA_TEXT"].ToString()));
                    check_uzivatel_skupina.Add(string.Format("{0}-{1}", dr["UZIVATEL_TEXT"].ToString(), dr["SKUPINA_TEXT"].ToString()));
                  }
                }
                else {
                  if (dr["SKUPINA_TEXT"] != DBNull.Value && !check_uzivatel_skupina.Contains(string.Format("{0}", dr["SKUPINA_TEXT"].ToString()))) {
                    uzivatel_skupina.AddString(string.Format("{0}", dr["SKUPINA_TEXT"].ToString()));
                    check_uzivatel_skupina.Add(string.Format("{0}", dr["SKUPINA_TEXT"].ToString()));
                  }
                }
                // Non-empty note column values are added for every matching lookup row. Unlike the
                // three merged columns above, these have no duplicate check.
                for (int i = 0; i < Poznamky.notes.MZP.Count; i++) {
                  if (dr[Poznamky.notes.MZP[i].NAME] != DBNull.Value && dr[Poznamky.notes.MZP[i].NAME].ToString().Length > 0)
                    PoznamkyPom[i].AddString(dr[Poznamky.notes.MZP[i].NAME].ToString());
                }
              }
              // In the fixed fields every ';' is replaced by ',' so a value cannot shift the
              // columns. These fields are written unquoted, while the note columns are quoted.
              string line = row["MYID"].ToString().Replace(";", ",") + ";" + row["IC"].ToString().Replace(";", ",") + ";" + row["NAZEV"].ToString().Replace(";", ",") + ";";
              line += row["ADRESA"].ToString().Replace(";", ",") + ";" + row["DLUH"].ToString().Replace(";", ",") + ";" + row["TYP"].ToString().Replace(";", ",") + ";" + row["STATUS_TEXT"].ToString().Replace(";", ",") + ";";
              if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem) line += poznamky.BuildString() + ";" + system.BuildString() + ";" + uzivatel_skupina.BuildString();
              else line += poznamky.BuildString() + ";" + system.BuildString() + ";" + uzivatel_skupina.BuildString();
              // Appends the note columns in the same order as their headers, each quoted and with
              // ';' replaced by ','.
              for (int i = 0; i < Poznamky.notes.MZP.Count; i++) {
                line += ";\"" + PoznamkyPom[i].BuildString().Replace(";", ",") + "\"";
              }

              Vystup.WriteLine(line);
              // Resetting after each line keeps one result's merged values from leaking into the
              // next result with the same or another IC.
              poznamky = new StringBuilder(", ");
              system = new StringBuilder(", ");
              uzivatel_skupina = new StringBuilder(", ");
              check_poznamky.Clear();
              check_system.Clear();
              check_uzivatel_skupina.Clear();
              // Moves the paging cursor to the last written MYID, so the next query continues
              // after it.
              index = Convert.ToInt32(row["MYID"]);
              radky++;
            }
          }
          else {
            r = 1;
          }
          // With Top10000 set, a full first page makes radky 5000; 5000 % 5000 is 0, so reading
          // stops after 5000 lines. With a first page of 3000, reading continues until a later
          // page is empty or the total passes 5000.
          if (Top10000 && (radky % 5000 == 0 || radky > 5000)) {
            r = 1;
          }
        }
        else {
          // On a failed page query the lines written so far stay in the file, and the method
          // returns false.
          ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází CSV.");
          r = 1;
          ok = false;
        }
      }
      Vystup.Close();
    }
    return ok;
  }

  //------------------ Definice modulu 4 (Export výsledků do databáze ZP) ----------------

  /// <summary>
  /// Metoda spustí modul pro export výsledků do databáze ZP
  /// </summary>
  private static void Modul4_ZP_Start()
  {
    // Records in the shared EventsUpdateState that module 4 for ZP is now running.
    EventsUpdateState = EventsUpdateStateEnum.Modul4_ZP;
    // The profile rows and the tracking rows are edited in place through the adapters' Table and
    // saved with Update.
    ZPModuleExportDatabaseProfilesAdapter ZPExportProfilesAdapter = new ZPModuleExportDatabaseProfilesAdapter();
    ZPModuleExportDatabaseSledIdentAdapter SledIdAdapter = new ZPModuleExportDatabaseSledIdentAdapter();
    // Count caps the number of profile rows looked at to Licences.ZPModuleExportMaximumProfiles,
    // counted in table order. A profile is counted even when its export is not yet due, and rows
    // past the cap are skipped entirely.
    int Count = 0;

    foreach (DataRow record in ZPExportProfilesAdapter.Table.Rows)
    {
      if (Count < Licences.ZPModuleExportMaximumProfiles)
      {
        Count++;
        // A profile is handled only when CheckNextExport accepts its NEXT_EXPORT value; profiles
        // that are not due keep their data and schedule untouched.
        if (CheckNextExport(record["NEXT_EXPORT"].ToString()))
        {
          bool exportOk = true;
          //Sledident plneni dat
          string sql = null;
          // Selects the ICs of the newest watched-subject records (under the profile's group
          // filter) that have no row in ZPModuleExportDatabaseSledIdent for this profile. The LEFT
          // JOIN with WHERE TBL2.ID IS NULL keeps only those unmatched ICs, which are then
          // registered.
          sql = "SELECT TBLA1.IC FROM (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyZP" + CreateGroupWhere(record["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(record["UZIVATEL"]) : -1, record["SKUPINA"] != DBNull.Value ? Convert.ToInt32(record["SKUPINA"]) : -1, Module.ModuleType.ZP) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjektyZP AS TBL2 ON TBL1.ID = TBL2.ID) AS TBLA1 LEFT JOIN ZPModuleExportDatabaseSledIdent AS TBL2 ON (TBLA1.IC = TBL2.IDENTIFIKATOR AND TBL2.PROFILE_ID = " + record["ID"]?.ToString() + ") WHERE TBL2.ID IS NULL";
          DatabaseResult ResultSledIndent = MdbDatabase.MonitoringMdbClient.Execute(sql, MonitoringDatabase.SledovaneSubjektyZP);
          if (ResultSledIndent.State == DatabaseResult.StateEnum.Success)
          {
            System.Data.DataTable resultTable = (System.Data.DataTable)ResultSledIndent.Result;
            // získáme identifikátory sledovaných subjektů, které ještě nebyly exportovány
            if (resultTable.Rows.Count > 0)
            {
              foreach (System.Data.DataRow row in resultTable.Rows)
              {
                // Adds a tracking row for each new IC under this profile's ID, passing 0 as the
                // last argument, and saves all of them with one Update.
                SledIdAdapter.Add(Convert.ToInt32(record["ID"]), row["IC"].ToString(), 0);
              }
              SledIdAdapter.Update();
              DatabaseResult output = null;
              int i = -1;
              // Polls the row count of ZPModuleExportDatabaseSledIdent every 200 ms until it
              // reaches the number of rows in SledIdAdapter.Table. A failed count query also ends
              // the loop, without an error flag. The counter starts at -1 and reaches 50 on the
              // 51st pass, about 10 seconds in, which reports a warning and marks the export as
              // failed.
              while (output == null || (output != null && output.State == DatabaseResult.StateEnum.Success && Convert.ToInt32(output.Result) < SledIdAdapter.Table.Rows.Count))
              {
                output = DBMonitoring.SledovaneSubjektyZP.ExecuteScalar("SELECT COUNT(*) AS POCET FROM ZPModuleExportDatabaseSledIdent");
                System.Threading.Thread.Sleep(200);
                i++;
                if (i.Equals(50))
                {
                  // Appends the count query's exception message when one is present.
                  ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseZP, ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se připravit subjekty pro export. " + (output.Exception != null ? output.Exception.Message : "")));
                  exportOk = false;
                  break;
                }
              }
            }
          }
          else
          {
            // A failed tracking query is only reported; the export still runs and exportOk stays
            // true.
            ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad SledIdent.");
          }
          //Konec sledident

          int MaximumLastId = 0;
          string LastDateExport = "";

          IDbConnection connection = null;
          try
          {
            IDbCommand command = null;
            IDbTransaction transaction = null;

            // PRIPOJENI_TYP_SPOJENI selects OleDb (0), ODBC (1) or SqlClient (2); for SqlClient,
            // PRIPOJENI_VLASTNI is used directly as the connection string. Any other value leaves
            // connection null, so Open throws and the outer catch reports a connection failure.
            switch (Convert.ToInt32(record["PRIPOJENI_TYP_SPOJENI"]))
            {
              case 0:
                connection = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), record);
                command = new OleDbCommand();
                break;
              case 1:
                connection = ConnectToDatabase.createConnectionOdbc(new OdbcConnection(), record);
                command = new OdbcCommand();
                break;
              case 2:
                connection = new SqlConnection(record["PRIPOJENI_VLASTNI"].ToString());
                command = new SqlCommand();
                break;
            }
            connection.Open();
            // Each batch runs inside its own transaction, which is committed after the batch and
            // replaced with a new one.
            transaction = connection.BeginTransaction();
            command.Connection = connection;
            command.Transaction = transaction;
            int radky = 0;
            string dotaz = "";
            List<string> sqlqueries = new List<string>();
            StringBuilder poznamky = null;
            StringBuilder system = null;
            StringBuilder uzivatel_skupina = null;
            System.Collections.ArrayList check_poznamky = new System.Collections.ArrayList();
            System.Collections.ArrayList check_system = new System.Collections.ArrayList();
            System.Collections.ArrayList check_uzivatel_skupina = new System.Collections.ArrayList();
            poznamky = new StringBuilder(", ");
            system = new StringBuilder(", ");
            uzivatel_skupina = new StringBuilder(", ");

            System.Data.DataTable tableSledovaneSubjektyUzivatele = null;
            string query = "";
            // This is the same lookup as in the CSV export but without the note columns, since the
            // database export does not output them.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) {
              query = "SELECT TBL1.*, TBL2.ID AS UZIVATEL_ID, TBL2.NAZEV AS UZIVATEL_TEXT FROM "
              + "(SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyZP" + CreateGroupWhere(record["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(record["UZIVATEL"]) : -1, record["SKUPINA"] != DBNull.Value ? Convert.ToInt32(record["SKUPINA"]) : -1, Module.ModuleType.ZP) + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1 "
              + "INNER JOIN UzivateleZP AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID";
            }
            else {
              query = "SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM (SELECT * FROM SledovaneSubjektyZP" + CreateGroupWhere(record["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(record["UZIVATEL"]) : -1, record["SKUPINA"] != DBNull.Value ? Convert.ToInt32(record["SKUPINA"]) : -1, Module.ModuleType.ZP) + ") AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID";
            }

            DatabaseResult TBLResultTBLUzivateleSkupiny = MdbDatabase.MonitoringMdbClient.Execute(query, MonitoringDatabase.VysledkyZP);
            if (TBLResultTBLUzivateleSkupiny.State == DatabaseResult.StateEnum.Success) {
              tableSledovaneSubjektyUzivatele = (System.Data.DataTable)TBLResultTBLUzivateleSkupiny.Result;
            }
            else {
              ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
            }

            // Here radky is a stop flag, not a row count: it becomes 1 when a batch is empty, when
            // the batch query fails, or when no target table is configured.
            while (radky < 1)
            {
              // Reads up to 1000 results with ID > MaximumLastId, limited to ICs whose tracking
              // row for this profile has a LASTID below the result ID, ordered by ID so that the
              // cursor can advance.
              string sql1 = "SELECT TOP 1000 TBLA1.* FROM (SELECT TBL1.*, \"\" AS POZNAMKA, \"\" AS SYSTEM, \"\" AS UZIVATEL_SKUPINA FROM "
            + "(SELECT ID, IC, NAZEV, ADRESA, DLUH, TYP, STATUS_TEXT FROM VYSLEDKYZP) AS TBL1 "
            + "INNER JOIN (SELECT TBL2.* FROM (SELECT MAX(ID) AS ID FROM SledovaneSubjektyZP" + CreateGroupWhere(record["UZIVATEL"] != DBNull.Value ? Convert.ToInt32(record["UZIVATEL"]) : -1, record["SKUPINA"] != DBNull.Value ? Convert.ToInt32(record["SKUPINA"]) : -1, Module.ModuleType.ZP) + " GROUP BY IC) AS TBL1 INNER JOIN SledovaneSubjektyZP AS TBL2 ON TBL1.ID = TBL2.ID) AS TBL2 ON TBL1.IC = TBL2.IC "
            + "WHERE TBL1.ID > " + MaximumLastId.ToString() + ") AS TBLA1 INNER JOIN ZPModuleExportDatabaseSledIdent AS TBL2 ON (TBLA1.IC = TBL2.IDENTIFIKATOR AND TBLA1.ID > TBL2.LASTID AND TBL2.PROFILE_ID = " + record["ID"]?.ToString() + ") "
            + "ORDER BY TBLA1.ID";

              DatabaseResult TBLResult = MdbDatabase.MonitoringMdbClient.Execute(sql1, MonitoringDatabase.VysledkyZP);

              if (TBLResult.State == DatabaseResult.StateEnum.Success)
              {
                System.Data.DataTable resultTable = (System.Data.DataTable)TBLResult.Result;
                // pokud události k exportu existují, zpracujeme je
                if (resultTable.Rows.Count > 0)
                {
                  foreach (System.Data.DataRow row in resultTable.Rows) {
                    System.Data.DataRow[] drs = tableSledovaneSubjektyUzivatele != null ? tableSledovaneSubjektyUzivatele.Select(string.Format("IC = '{0}'", row["IC"])) : new System.Data.DataRow[0];
                    foreach(System.Data.DataRow dr in drs) {
                      if (dr["POZNAMKA"] != DBNull.Value && !check_poznamky.Contains(dr["POZNAMKA"].ToString())) {
                        poznamky.AddString(dr["POZNAMKA"].ToString());
                        check_poznamky.Add(dr["POZNAMKA"].ToString());
                      }
                      if (dr["USERSYS"] != DBNull.Value && !check_system.Contains(dr["USERSYS"].ToString())) {
                        system.AddString(dr["USERSYS"].ToString());
                        check_system.Add(dr["USERSYS"].ToString());
                      }
                      if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) {
                        if (dr["UZIVATEL_TEXT"] != DBNull.Value && !check_uzivatel_skupina.Contains(string.Format("{0}-{1}", dr["UZIVATEL_TEXT"].ToString(), dr["SKUPINA_TEXT"].ToString()))) {
                          uzivatel_skupina.AddString(string.Format("{0} ({1})", dr["UZIVATEL_TEXT"].ToString(), dr["SKUPINA_TEXT"].ToString()));
                          check_uzivatel_skupina.Add(string.Format("{0}-{1}", dr["UZIVATEL_TEXT"].ToString(), dr["SKUPINA_TEXT"].ToString()));
                        }
                      }
                      else {
                        if (dr["SKUPINA_TEXT"] != DBNull.Value && !check_uzivatel_skupina.Contains(string.Format("{0}", dr["SKUPINA_TEXT"].ToString()))) {
                          uzivatel_skupina.AddString(string.Format("{0}", dr["SKUPINA_TEXT"].ToString()));
                          check_uzivatel_skupina.Add(string.Format("{0}", dr["SKUPINA_TEXT"].ToString()));
                        }
                      }
                    }
                    // Copies the merged values into the placeholder columns of the result row, so
                    // custom queries and column mappings can use POZNAMKA, SYSTEM and
                    // UZIVATEL_SKUPINA. When nothing was merged, the placeholder stays empty and
                    // is later written as NULL.
                    if(poznamky.BuildString().Length > 0) {
                      row["POZNAMKA"] = poznamky.BuildString();
                    }
                    if (system.BuildString().Length > 0) {
                      row["SYSTEM"] = system.BuildString();
                    }
                    if (uzivatel_skupina.BuildString().Length > 0) {
                      row["UZIVATEL_SKUPINA"] = uzivatel_skupina.BuildString();
                    }
                    if (record["DOTAZ_VLASTNI"] != DBNull.Value && record["DOTAZ_VLASTNI"].ToString().Length > 0) {
                      // The template is copied again from the profile for every row, so each row's
                      // placeholders are replaced in a fresh copy.
                      dotaz = record["DOTAZ_VLASTNI"].ToString();
                    }

                    if (dotaz.Length > 0)
                    {
                      foreach (DataColumn column in resultTable.Columns)
                      {
                        // Each %COLUMN% placeholder is replaced with the row's value with
                        // apostrophes removed, or with NULL when the value is empty or DBNull. For
                        // example, "%DLUH%" with an empty DLUH becomes NULL, and "%IC%" with IC
                        // 123 becomes 123. Any quoting around a placeholder comes from the
                        // template itself.
                        if(dotaz.Contains("%" + column.ColumnName + "%"))
                        {
                          if(row[column.ColumnName] == DBNull.Value || row[column.ColumnName].ToString().Length == 0)
                          {
                            dotaz = dotaz.Replace("%" + column.ColumnName + "%", "NULL");
                          }
                          else
                          {
                            dotaz = dotaz.Replace("%" + column.ColumnName + "%", row[column.ColumnName].ToString().Replace("'", ""));
                          }
                        }
                      }
                      sqlqueries.Add(dotaz);
                    }
                    else
                    {
                      // Without a custom query, every profile column named DOTAZ_SLOUPEC_X with a
                      // non-empty value supplies a target column name, and the result column X
                      // supplies the value. For example, DOTAZ_SLOUPEC_NAZEV set to Name inserts
                      // the row's NAZEV, quoted, into the column Name; an empty value becomes
                      // NULL.
                      StringBuilder collumns = new StringBuilder(", ");
                      StringBuilder values = new StringBuilder(", ");
                      foreach (DataColumn column in ZPExportProfilesAdapter.Table.Columns)
                      {
                        if (column.ColumnName.StartsWith("DOTAZ_SLOUPEC_"))
                        {
                          string datacolumn = column.ColumnName.Replace("DOTAZ_SLOUPEC_", "");
                          if (record[column.ColumnName] != DBNull.Value && record[column.ColumnName].ToString().Length > 0)
                          {
                            collumns.AddString(record[column.ColumnName].ToString());
                            if ( row[datacolumn] == DBNull.Value || row[datacolumn].ToString().Length == 0)
                            {
                              values.AddString("NULL");
                            }
                            else
                            {
                              values.AddString("'" + row[datacolumn].ToString().Replace("'", "") + "'");
                            }
                          }
                        }
                      }
                      // Without a target table nothing is queued for the row, a warning is
                      // reported for each such row, and setting radky ends the loop after this
                      // batch.
                      if (record["DOTAZ_TABULKA"] != DBNull.Value && record["DOTAZ_TABULKA"].ToString().Length > 0)
                      {
                        sqlqueries.Add(string.Format("INSERT INTO {0} ({1}) VALUES({2})", record["DOTAZ_TABULKA"], collumns.BuildString(), values.BuildString()));
                      }
                      else
                      {
                        radky = 1;
                        ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseZP, ModuleProblemSeverityEnum.Warning, string.Format("V nastavení modulu nebyl zadán název tabulky."));
                      }
                    }
                    // po zprocesování record se vynulují vstupní proměnné pro sestavení dotazu
                    poznamky = new StringBuilder(", ");
                    system = new StringBuilder(", ");
                    uzivatel_skupina = new StringBuilder(", ");
                    check_poznamky.Clear();
                    check_system.Clear();
                    check_uzivatel_skupina.Clear();

                    // Moves the cursor to the last processed ID, so the next batch starts after
                    // it.
                    MaximumLastId = Convert.ToInt32(row["ID"].ToString());
                  }
                  try
                  {
                    // For OleDb, all statements of the batch are joined into one CommandText and
                    // executed once; the other providers run each statement separately. An empty
                    // batch executes nothing.
                    if (Convert.ToInt32(record["PRIPOJENI_TYP_SPOJENI"]).Equals(0))
                    {
                      StringBuilder value = new StringBuilder(";");
                      foreach (string queryText in sqlqueries)
                        value.AddString(queryText);
                      if (value.BuildString().Length > 0)
                      {
                        command.CommandText = value.BuildString();
                        command.ExecuteNonQuery();
                      }
                    }
                    else
                    {
                      foreach (string queryText in sqlqueries)
                      {
                        command.CommandText = queryText;
                        command.ExecuteNonQuery();
                      }
                    }
                    // After the commit, the batch list is cleared and a new transaction is
                    // started, and a new command is bound to it on the same open connection.
                    transaction.Commit();
                    sqlqueries.Clear();
                    transaction = connection.BeginTransaction();
                    switch (Convert.ToInt32(record["PRIPOJENI_TYP_SPOJENI"]))
                    {
                      case 0:
                        command = new OleDbCommand();
                        break;
                      case 1:
                        command = new OdbcCommand();
                        break;
                      case 2:
                        command = new SqlCommand();
                        break;
                    }
                    command.Connection = connection;
                    command.Transaction = transaction;

                  }
                  catch (System.Threading.ThreadAbortException ex)
                  {
                    // A thread abort rolls back the batch and is rethrown.
                    transaction.Rollback();
                    throw ex;
                  }
                  catch (Exception ex)
                  {
                    // Any other failure rolls back the current batch and returns from the whole
                    // method. Earlier committed batches remain, the profiles not yet processed are
                    // skipped, and this profile's LAST_EXPORT and NEXT_EXPORT are not updated. The
                    // finally below still disposes the connection.
                    transaction.Rollback();
                    ProblemInModule(ModuleProblemEnum.ConnectionCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseZP, ModuleProblemSeverityEnum.Warning, string.Format("Spojení bylo navázáno, ale nepodařilo se provést dotaz na databázi: " + ex.Message));
                    return;
                  }
                }
                else
                {
                  radky = 1;
                }
              }
              else
              {
                ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseZP, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
                radky = 1;
                exportOk = false;
              }
            }
          }
          catch (System.Threading.ThreadAbortException ex)
          {
            // A thread abort is passed on, and the finally still disposes the connection.
            throw ex;
          }
          catch (Exception ex)
          {
            // Opening or connection errors, and other exceptions thrown in the block, mark the
            // export as failed; the profile's schedule is still updated below.
            ProblemInModule(ModuleProblemEnum.ConnectionProblem, ModuleProblemModuleNameEnum.ModuleExportDatabaseZP, ModuleProblemSeverityEnum.Warning, string.Format("Spojení nebylo navázáno: " + ex.Message));
            exportOk = false;
          }
          finally
          {
            // Disposal happens whether the export succeeded, failed or returned early.
            if (connection != null)
              connection.Dispose();
          }

          // Only after a successful export is the profile's LAST_ID, and the LASTID of every
          // tracking row of this profile, set to the current MAX(ID) of VysledkyZP. The next run
          // then considers only results above that value. An empty table (DBNull) leaves them
          // unchanged.
          DatabaseResult output2 = MdbDatabase.MonitoringMdbClient.ExecuteScalar("SELECT MAX(ID) FROM VysledkyZP", MonitoringDatabase.VysledkyZP);
          if (exportOk && output2.State == DatabaseResult.StateEnum.Success)
          {
            if (output2.Result != DBNull.Value)
            {
              record["LAST_ID"] = Convert.ToInt32(output2.Result);
              DataRow[] drsledident = SledIdAdapter.Table.Select(string.Format("PROFILE_ID = {0}", record["ID"]));
              foreach (DataRow sledidRecord in drsledident)
              {
                sledidRecord["LASTID"] = Convert.ToInt32(output2.Result);
              }
              SledIdAdapter.Update();

            }
          }
          // aktualizace záznamu v tabulce exportních profilů
          record["LAST_EXPORT"] = DateTime.Now;
          // Schedules the next run EXPORT_WHEN minutes from now: with 60 at 10:00 it becomes
          // 11:00. A DBNull interval adds 0 minutes, which makes the profile due again at once.
          record["NEXT_EXPORT"] = DateTime.Now.AddMinutes(record["EXPORT_WHEN"] == DBNull.Value ? 0 : Convert.ToInt32(record["EXPORT_WHEN"]));
          // Saves the changed profile row, including the new LAST_ID when it was set.
          ZPExportProfilesAdapter.Update();
        }
      }
    }
  }
}
}
