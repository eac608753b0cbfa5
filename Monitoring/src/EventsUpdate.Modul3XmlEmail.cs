/*
 * Exports monitoring results read from the results database, either as ZAZNAM elements written to
 * the shared writer or as HTML blocks of an e-mail body. Each result is enriched with notes,
 * user-system values and group names taken from matching rows of SkupinyTableModul3. Both methods
 * run a caller-supplied query, find the matching group rows according to AppSettings.AppType,
 * merge their distinct values, and write one record per result row. The e-mail path appends to a
 * temporary HTML file at PathBody; when a batch is complete it loads that file into Body, adds
 * optional CSV attachments, sends Message through smtp, and prepares a new message, new file paths
 * and a new body for the next batch. Progress is kept in shared static fields: the last exported
 * MYID, DokoncenoModul3 set to 1 when a query returns no rows or fails, and ExportFailedModul3 set
 * on failure.
 */
using System;
using System.Collections;
using Common;
using System.Text;
using System.IO;
using System.Threading;
using System.Net.Mail;
using System.Data;
using System.Collections.Generic;

namespace Monitoring
{
  public partial class EventsUpdate
  {
    /// <summary>
    /// Vykonani prikazu v Databazi XML
    /// </summary>
    private static void doCommandXML(string Command, System.Data.DataRow row, string SkupinaID)
    {
      Common.StringBuilder poznamka = null;
      Common.StringBuilder usersys = null;
      Common.StringBuilder skupina = null;
      // Each index list holds the values already added to its matching builder, so one result
      // record lists each note, user system and group only once. Builders and lists are reset
      // after every written record, so nothing carries over between records.
      ArrayList PoznamkaIndex = new ArrayList();
      ArrayList UserSysIndex = new ArrayList();
      ArrayList SkupinaIndex = new ArrayList();

      poznamka = new Common.StringBuilder(", ");
      usersys = new Common.StringBuilder(", ");
      skupina = new Common.StringBuilder(", ");

      // A state other than Executed goes to the else branch at the end, which reports a warning
      // and sets both DokoncenoModul3 and ExportFailedModul3.
      DatabaseResult dr = MdbDatabase.MonitoringMdbClient.Execute(Command, MonitoringDatabase.Vysledky);
      if (dr.State == DatabaseResult.StateEnum.Executed)
      {
        System.Data.DataTable DataTable = (System.Data.DataTable)dr.Result;
        Program.Logger.Info("Proveden Command: " + Command);

        if (DataTable.Rows.Count > 0)
        {
          foreach (System.Data.DataRow Row in DataTable.Rows)
          {
            System.Data.DataRow[] Skupiny = null;

            // Group rows are matched through the IC column of SkupinyTableModul3. CompanyData
            // compares it with the result's IC, PrivateData compares it with the result's RC, and
            // FullData accepts either value. The null-conditional leaves Skupiny null when the
            // group table is not loaded.
            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
              Skupiny = SkupinyTableModul3?.Select(string.Format("IC = '{0}'", Row["IC"]));
            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
              Skupiny = SkupinyTableModul3?.Select(string.Format("IC = '{0}' OR IC = '{1}'", Row["IC"], Row["RC"]));
            else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
              Skupiny = SkupinyTableModul3?.Select(string.Format("IC = '{0}'", Row["RC"]));
            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
            {
              int skupinaIdValue;
              // TryParse leaves 0 when SkupinaID is not a number, so the query then looks for
              // group ID 0.
              int.TryParse(SkupinaID, out skupinaIdValue);
              String Command2 = String.Format("SELECT * FROM {0} WHERE {1} = {2}", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Tables.SKUPINY, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.ID, skupinaIdValue);
              DatabaseResult dr2 = MdbClient.Execute(Command2, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
              if (dr2.State == DatabaseResult.StateEnum.Executed)
              {
                System.Data.DataTable DataTable2 = ((DataTable)dr2.Result).Copy();
                foreach (System.Data.DataRow Row2 in DataTable2.Rows)
                {
                  // Each group row builds its own filter from the columns whose COMPARE_ flag
                  // reads "1", joined with AND. For example, flags set only for IC and RC give two
                  // equality conditions on the SEZNAM IC and RC columns. Apostrophes in names are
                  // doubled so the filter literals stay valid.
                  Common.StringBuilder StringBuilderQuery = new Common.StringBuilder(" AND ");
                  if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_NAZEV].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.NAZEV, Row[Monitoring.Databases.Vysledky.Columns.NAZEVOSOBY].ToString().Replace("'", "''")));
                  if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_JMENO].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.JMENO, Row[Monitoring.Databases.Vysledky.Columns.JMENO].ToString().Replace("'", "''")));
                  if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_PRIJMENI].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.PRIJMENI, Row[Monitoring.Databases.Vysledky.Columns.NAZEVOSOBY].ToString().Replace("'", "''")));
                  if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_IC].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.IC, Row[Monitoring.Databases.Vysledky.Columns.IC]));
                  if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_RC].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.RC, Row[Monitoring.Databases.Vysledky.Columns.RC]));
                  if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_DATUMNAROZENI].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.DATUMNAROZENI, Row[Monitoring.Databases.Vysledky.Columns.DATUMNAROZENI]));

                  // A group with no flag set adds no condition and is skipped, because
                  // DataTable.Select with an empty filter would return every row.
                  if (StringBuilderQuery.BuildString().Length == 0) continue;
                  // Each pass replaces Skupiny, so when the query returns several group rows, only
                  // the last one with a non-empty filter decides the matches.
                  Skupiny = SkupinyTableModul3?.Select(StringBuilderQuery.BuildString());
                }
              }
            }
            // There is one builder per configured MIR note, matched by position i to
            // Poznamky.notes.MIR[i]. Unlike the other fields, these values are not de-duplicated.
            var notes = new List<Common.StringBuilder>();
            for (int i = 0; i < Poznamky.notes.MIR.Count; i++)
              notes.Add(new Common.StringBuilder(", "));

            // Skupiny stays null if no branch or group assigned it, and then no group rows are used.
            foreach (System.Data.DataRow Row2 in Skupiny ?? new System.Data.DataRow[0])
            {
              // DBNull values are skipped, and a value already present in the index list is not
              // added again.
              if (Row2["POZNAMKA"] != System.DBNull.Value && PoznamkaIndex.Contains(Row2["POZNAMKA"].ToString()) == false)
              {
                poznamka.AddString(Row2["POZNAMKA"].ToString());
                PoznamkaIndex.Add(Row2["POZNAMKA"].ToString());
              }
              if (Row2["USERSYS"] != System.DBNull.Value && UserSysIndex.Contains(Row2["USERSYS"].ToString()) == false)
              {
                usersys.AddString(Row2["USERSYS"].ToString());
                UserSysIndex.Add(Row2["USERSYS"].ToString());
              }

              // With an account system, the displayed text is "user (group)" and the duplicate key
              // is "user-group". For example, user A and group B give the text "A (B)" and the key
              // "A-B". Only UZIVATEL_TEXT is checked for DBNull here; a DBNull SKUPINA_TEXT
              // becomes an empty string.
              if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) 
              {
                if (Row2["UZIVATEL_TEXT"] != System.DBNull.Value && SkupinaIndex.Contains(string.Format("{0}-{1}", Row2["UZIVATEL_TEXT"].ToString(), Row2["SKUPINA_TEXT"].ToString())) == false)
                {
                  skupina.AddString(string.Format("{0} ({1})", Row2["UZIVATEL_TEXT"].ToString(), Row2["SKUPINA_TEXT"].ToString()));
                  SkupinaIndex.Add(string.Format("{0}-{1}", Row2["UZIVATEL_TEXT"].ToString(), Row2["SKUPINA_TEXT"].ToString()));
                }
              }
              else
              {
                if (Row2["SKUPINA_TEXT"] != System.DBNull.Value && SkupinaIndex.Contains(string.Format("{0}", Row2["SKUPINA_TEXT"].ToString())) == false)
                {
                  skupina.AddString(string.Format("{0}", Row2["SKUPINA_TEXT"].ToString()));
                  SkupinaIndex.Add(string.Format("{0}", Row2["SKUPINA_TEXT"].ToString()));
                }
              }

              for (int i = 0; i < Poznamky.notes.MIR.Count; i++)
              {
                // Empty strings are skipped as well as DBNull, so a note builder only receives
                // real text.
                if (Row2[Poznamky.notes.MIR[i].NAME] != System.DBNull.Value && Row2[Poznamky.notes.MIR[i].NAME].ToString().Length > 0)
                  notes[i].AddString(Row2[Poznamky.notes.MIR[i].NAME].ToString());
              }
            }

            // One ZAZNAM element is written per result row. Every copied column has semicolons
            // replaced by commas.
            writer.WriteStartElement("ZAZNAM");
            writer.WriteElementString("ID", Row["MYID"].ToString().Replace(";", ","));
            writer.WriteElementString("SPIS_ZNACKA", Row[Monitoring.Databases.Vysledky.Columns.SPISZNACKA].ToString().Replace(";", ","));
            // In FullData and FullDataExtended both this block and the next run, so NAZEV_OSOBY is
            // written twice: first bare, then with JMENO appended after a space.
            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData || AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
            {
              writer.WriteElementString("IC", Row[Monitoring.Databases.Vysledky.Columns.IC].ToString().Replace(";", ","));
              writer.WriteElementString("NAZEV_OSOBY", Row[Monitoring.Databases.Vysledky.Columns.NAZEVOSOBY].ToString().Replace(";", ","));
            }
            if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData || AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
            {
              writer.WriteElementString("RC", Row[Monitoring.Databases.Vysledky.Columns.RC].ToString().Replace(";", ","));
              writer.WriteElementString("NAZEV_OSOBY", Row[Monitoring.Databases.Vysledky.Columns.NAZEVOSOBY].ToString().Replace(";", ",") + " " + Row[Monitoring.Databases.Vysledky.Columns.JMENO].ToString().Replace(";", ","));
            }
            // The element names here come from the column-name constants, so renaming such a
            // constant also renames the XML tag.
            writer.WriteElementString(Monitoring.Databases.Vysledky.Columns.TYP, Row[Monitoring.Databases.Vysledky.Columns.TYP].ToString().Replace(";", ","));
            writer.WriteElementString(Monitoring.Databases.Vysledky.Columns.POPISUDALOSTI, Row[Monitoring.Databases.Vysledky.Columns.POPISUDALOSTI].ToString().Replace(";", ","));
            writer.WriteElementString(Monitoring.Databases.Vysledky.Columns.PDF, Row[Monitoring.Databases.Vysledky.Columns.PDF].ToString().Replace(";", ","));
            writer.WriteElementString(Monitoring.Databases.Vysledky.Columns.CAS, Row[Monitoring.Databases.Vysledky.Columns.CAS].ToString().Replace(";", ","));
            writer.WriteElementString(Monitoring.Databases.Vysledky.Columns.ODDIL, Row[Monitoring.Databases.Vysledky.Columns.ODDIL].ToString().Replace(";", ","));
            writer.WriteElementString("PORADI_V_ODDILU", Row[Monitoring.Databases.Vysledky.Columns.PORADIVODDILU].ToString().Replace(";", ","));
            writer.WriteElementString(Monitoring.Databases.Vysledky.Columns.STAV, Row[Monitoring.Databases.Vysledky.Columns.STAV].ToString().Replace(";", ","));
            writer.WriteElementString("DATUM_PRAVNI_MOCI", Row[Monitoring.Databases.Vysledky.Columns.DATUMPRAVNIMOCI].ToString().Replace(";", ","));
            writer.WriteElementString("VEDL_DOKUMENT", Row[Monitoring.Databases.Vysledky.Columns.VEDLDOKUMENT].ToString().Replace(";", ","));
            writer.WriteElementString(Monitoring.Databases.Vysledky.Columns.UPADEK, Row[Monitoring.Databases.Vysledky.Columns.UPADEK].ToString().Replace(";", ","));
            writer.WriteElementString("POZNAMKA", poznamka.BuildString());
            writer.WriteElementString("USERSYS", usersys.BuildString());
            // One element is written per MIR note, tagged by GetXmlTag, in list order; a note with
            // no values gets an empty element.
            for (int i = 0; i < Poznamky.notes.MIR.Count; i++)
            {
              writer.WriteElementString(Poznamky.notes.MIR[i].GetXmlTag(), notes[i].BuildString());
            }

            // The tag name depends on the account system, matching the two text formats built
            // above.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
              writer.WriteElementString("SEZNAM_SKUPINA", skupina.BuildString());
            else
              writer.WriteElementString("SKUPINA", skupina.BuildString());
            writer.WriteEndElement();

            // The accumulators are reset so the next result row starts with no notes, user systems
            // or groups.
            poznamka = new Common.StringBuilder(", ");
            usersys = new Common.StringBuilder(", ");
            skupina = new Common.StringBuilder(", ");
            PoznamkaIndex.Clear();
            UserSysIndex.Clear();
            SkupinaIndex.Clear();

            // After the loop, this holds the MYID of the last record written. Convert.ToInt32
            // throws if MYID is not an integer string.
            Soubor_DBIndex_XML = Convert.ToInt32(Row["MYID"].ToString());
          } // End for
        }
        else
        {
          // An empty result marks the module as finished. Besides a failed query, this is the only
          // place in this method that sets DokoncenoModul3.
          DokoncenoModul3 = 1;
        }

        // The message is logged even when the query returned no rows.
        Program.Logger.Info("Zapsán Command: " + Command + ", " + DataTable.Rows.Count.ToString());
      } // End if
      else
      {
        // On a failed query the run is marked both finished and failed.
        ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází XML.");
        DokoncenoModul3 = 1;
        ExportFailedModul3 = true;
      } // End else
    } // End doCommand

    /// <summary>
    /// Vykona prikaz nad databazi Email
    /// </summary>
    private static void doCommandEmail(string Command, System.Data.DataRow row, Common.StringBuilder TypUdalosti, Common.StringBuilder TypUdalostiNot, Common.StringBuilder StavUdalosti, bool lastSkupina, string SkupinaID)
    {
      // Holds the case number of the block currently open, so consecutive rows with the same value
      // share one header and one table.
      string spis_znacka = "";
      Common.StringBuilder poznamka = null;
      Common.StringBuilder usersys = null;
      Common.StringBuilder skupina = null;
      // Same per-block de-duplication as in doCommandXML; these are reset each time a new
      // case-number block starts.
      ArrayList PoznamkaIndex = new ArrayList();
      ArrayList UserSysIndex = new ArrayList();
      ArrayList SkupinaIndex = new ArrayList();

      poznamka = new Common.StringBuilder(", ");
      usersys = new Common.StringBuilder(", ");
      skupina = new Common.StringBuilder(", ");

      DatabaseResult dr = MdbDatabase.MonitoringMdbClient.Execute(Command, MonitoringDatabase.Vysledky);
      if (dr.State == DatabaseResult.StateEnum.Executed)
      {
        // Tells whether this call has opened a block yet; it decides whether closing markup is
        // written before a new block and appended to Body at the flush.
        bool first = true;
        // The file is opened in append mode so that, in FullDataExtended, several calls can add to
        // the same body file until it is flushed. The same Encoding.Default is used when reading
        // it back.
        using (StreamWriter w = new StreamWriter(new FileStream(PathBody, File.Exists(PathBody) ? FileMode.Append : FileMode.Create), Encoding.Default))
        {
          DataTable DataTable = (System.Data.DataTable)dr.Result;

          if (DataTable.Rows.Count > 0)
          {
            foreach (System.Data.DataRow Row in DataTable.Rows)
            {
              // The comparison ignores case, and only consecutive rows are grouped, so the query's
              // row order decides the blocks; a case number that reappears later opens a second
              // block.
              if (spis_znacka.Equals(Row[Monitoring.Databases.Vysledky.Columns.SPISZNACKA].ToString(), StringComparison.OrdinalIgnoreCase) == false)
              {
                // This closes the previous block's table. The last block's table stays open in the
                // file and is closed when Body is assembled.
                if (first == false)
                {
                  w.Write("</table></div>");
                }
                else
                {
                  first = false;
                }

                w.Write("<div style=\"width: 100%; height: auto; float: left; margin-top: 30px;\">");
                spis_znacka = Row[Monitoring.Databases.Vysledky.Columns.SPISZNACKA].ToString();
                // The header parts are joined into one line: the name (with the first name when
                // present), then IČ and/or RČ depending on AppType, then the case number. Each
                // part is added only when its column is not DBNull.
                Common.StringBuilder header = new Common.StringBuilder(", ");
                if (Row[Monitoring.Databases.Vysledky.Columns.NAZEVOSOBY] != System.DBNull.Value)
                {
                  string headerSub = Row[Monitoring.Databases.Vysledky.Columns.NAZEVOSOBY].ToString();
                  if (Row[Monitoring.Databases.Vysledky.Columns.JMENO] != System.DBNull.Value) headerSub += " " + Row[Monitoring.Databases.Vysledky.Columns.JMENO].ToString();
                  header.AddString(headerSub);
                }
                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData || AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                  if (Row[Monitoring.Databases.Vysledky.Columns.IC] != System.DBNull.Value)
                  {
                    header.AddString("IČ: " + Row[Monitoring.Databases.Vysledky.Columns.IC].ToString());
                  }
                }
                if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData || AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                  if (Row[Monitoring.Databases.Vysledky.Columns.RC] != System.DBNull.Value)
                  {
                    header.AddString("RČ: " + Row[Monitoring.Databases.Vysledky.Columns.RC].ToString());
                  }
                }
                if (Row[Monitoring.Databases.Vysledky.Columns.SPISZNACKA] != System.DBNull.Value)
                {
                  header.AddString("Spis. značka: " + Row[Monitoring.Databases.Vysledky.Columns.SPISZNACKA].ToString());
                }
                // The whole header is HTML-encoded before it is written, so markup characters in
                // names show as text.
                w.Write("<p style=\"background-color: #96d59c;\"><strong>" + System.Net.WebUtility.HtmlEncode(header.BuildString()) + "</strong></p>");

                // The group lookup is the same as in doCommandXML, but it runs once per block and
                // uses the block's first row.
                System.Data.DataRow[] Skupiny = null;

                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                  Skupiny = SkupinyTableModul3?.Select(string.Format("IC = '{0}'", Row["IC"]));
                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                  Skupiny = SkupinyTableModul3?.Select(string.Format("IC = '{0}' OR IC = '{1}'", Row["IC"], Row["RC"]));
                else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                  Skupiny = SkupinyTableModul3?.Select(string.Format("IC = '{0}'", Row["RC"]));
                else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                  int skupinaIdValue;
                  int.TryParse(SkupinaID, out skupinaIdValue);
                  String Command2 = String.Format("SELECT * FROM {0} WHERE {1} = {2}", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Tables.SKUPINY, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.ID, skupinaIdValue);
                  DatabaseResult dr2 = MdbClient.Execute(Command2, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
                  if (dr2.State == DatabaseResult.StateEnum.Executed)
                  {
                    DataTable DataTable2 = ((DataTable)dr2.Result).Copy();
                    foreach (DataRow Row2 in DataTable2.Rows)
                    {
                      Common.StringBuilder StringBuilderQuery = new Common.StringBuilder(" AND ");
                      if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_NAZEV].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.NAZEV, Row[Monitoring.Databases.Vysledky.Columns.NAZEVOSOBY].ToString().Replace("'", "''")));
                      if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_JMENO].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.JMENO, Row[Monitoring.Databases.Vysledky.Columns.JMENO].ToString().Replace("'", "''")));
                      if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_PRIJMENI].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.PRIJMENI, Row[Monitoring.Databases.Vysledky.Columns.NAZEVOSOBY].ToString().Replace("'", "''")));
                      if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_IC].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.IC, Row[Monitoring.Databases.Vysledky.Columns.IC]));
                      if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_RC].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.RC, Row[Monitoring.Databases.Vysledky.Columns.RC]));
                      if (Row2[Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SKUPINY.COMPARE_DATUMNAROZENI].ToString().Equals("1") == true) StringBuilderQuery.AddString(string.Format("{0} = '{1}'", Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Columns.SEZNAM.DATUMNAROZENI, Row[Monitoring.Databases.Vysledky.Columns.DATUMNAROZENI]));

                      if (StringBuilderQuery.BuildString().Length == 0) continue;
                      Skupiny = SkupinyTableModul3?.Select(StringBuilderQuery.BuildString());
                    }
                  }
                }

                var notes = new List<Common.StringBuilder>();
                for (int i = 0; i < Poznamky.notes.MIR.Count; i++)
                  notes.Add(new Common.StringBuilder(", "));

                // A null Skupiny, when no branch matched or the group table is missing, is
                // replaced by an empty array, so no group values are added.
                foreach (System.Data.DataRow Row2 in Skupiny ?? new System.Data.DataRow[0])
                {
                  if (Row2["POZNAMKA"] != System.DBNull.Value && PoznamkaIndex.Contains(Row2["POZNAMKA"].ToString()) == false)
                  {
                    poznamka.AddString(Row2["POZNAMKA"].ToString());
                    PoznamkaIndex.Add(Row2["POZNAMKA"].ToString());
                  }
                  if (Row2["USERSYS"] != System.DBNull.Value && UserSysIndex.Contains(Row2["USERSYS"].ToString()) == false)
                  {
                    usersys.AddString(Row2["USERSYS"].ToString());
                    UserSysIndex.Add(Row2["USERSYS"].ToString());
                  }

                  if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem) 
                  {
                    if (Row2["UZIVATEL_TEXT"] != System.DBNull.Value && SkupinaIndex.Contains(string.Format("{0}-{1}", Row2["UZIVATEL_TEXT"].ToString(), Row2["SKUPINA_TEXT"].ToString())) == false)
                    {
                      skupina.AddString(string.Format("{0} ({1})", Row2["UZIVATEL_TEXT"].ToString(), Row2["SKUPINA_TEXT"].ToString()));
                      SkupinaIndex.Add(string.Format("{0}-{1}", Row2["UZIVATEL_TEXT"].ToString(), Row2["SKUPINA_TEXT"].ToString()));
                    }
                  }
                  else 
                  {
                    if (Row2["SKUPINA_TEXT"] != System.DBNull.Value && SkupinaIndex.Contains(string.Format("{0}", Row2["SKUPINA_TEXT"].ToString())) == false)
                    {
                      skupina.AddString(string.Format("{0}", Row2["SKUPINA_TEXT"].ToString()));
                      SkupinaIndex.Add(string.Format("{0}", Row2["SKUPINA_TEXT"].ToString()));
                    }
                  }

                  for (int i = 0; i < Poznamky.notes.MIR.Count; i++)
                  {
                    if (Row2[Poznamky.notes.MIR[i].NAME] != System.DBNull.Value && Row2[Poznamky.notes.MIR[i].NAME].ToString().Length > 0)
                      notes[i].AddString(Row2[Poznamky.notes.MIR[i].NAME].ToString());
                  }
                }

                // Note, user-system and group paragraphs are written only when they have text,
                // while the MIR note paragraphs below are written always, even when empty.
                if (poznamka.BuildString().Length > 0)
                {
                  w.Write("<p><strong>Poznámka: </strong>" + System.Net.WebUtility.HtmlEncode(poznamka.BuildString()) + "</p>");
                }
                if (usersys.BuildString().Length > 0)
                {
                  w.Write("<p><strong>Systém uživatele: </strong>" + System.Net.WebUtility.HtmlEncode(usersys.BuildString()) + "</p>");
                }
                // The label follows the account system. If AccountSystem is neither of the two
                // values tested here, the group text is not written.
                if (skupina.BuildString().Length > 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                {
                  w.Write("<p><strong>Seznam (Skupina): </strong>" + System.Net.WebUtility.HtmlEncode(skupina.BuildString()) + "</p>");
                }
                if (skupina.BuildString().Length > 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                {
                  w.Write("<p><strong>Skupina: </strong>" + System.Net.WebUtility.HtmlEncode(skupina.BuildString()) + "</p>");
                }

                for (int i = 0; i < Poznamky.notes.MIR.Count; i++)
                {
                  // TEXT_NAME is written without encoding, while the collected values are
                  // HTML-encoded.
                  w.Write("<p><strong>" + Poznamky.notes.MIR[i].TEXT_NAME + ": </strong>" + System.Net.WebUtility.HtmlEncode(notes[i].BuildString()) + "</p>");
                }

                // The block's accumulators are reset here, after its header paragraphs, because
                // the event rows below do not use them.
                poznamka = new Common.StringBuilder(", ");
                usersys = new Common.StringBuilder(", ");
                skupina = new Common.StringBuilder(", ");
                PoznamkaIndex.Clear();
                UserSysIndex.Clear();
                SkupinaIndex.Clear();

                w.Write("<table style=\"margin-top: 8px; margin-bottom: 8px;\">");
                // The string array is passed as the params object array of the format overload,
                // filling the five header cells.
                w.Write("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td></tr>", new string[] { "<strong>Čas</strong>", "<strong>Pořadí</strong>", "<strong>Popis události</strong>", "<strong>Stav řízení</strong>", "<strong>PDF Dokument</strong>" });
              }

              // Email_DBIndex tracks the MYID of the last event row written. At the flush it is
              // stored in LAST_ID and OldEmailIndex.
              Email_DBIndex = Convert.ToInt32(Row["MYID"].ToString());
              // Every cell is HTML-encoded. The PDF value fills both the href and the link text,
              // because {4} appears twice.
              w.Write(string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td><a href=\"{4}\">{4}</a></td></tr>", new string[] { System.Net.WebUtility.HtmlEncode(Row[Monitoring.Databases.Vysledky.Columns.CAS].ToString().Replace(";", ",")), System.Net.WebUtility.HtmlEncode(Row[Monitoring.Databases.Vysledky.Columns.ODDIL].ToString().Replace(";", ",") + " " + Row[Monitoring.Databases.Vysledky.Columns.PORADIVODDILU].ToString().Replace(";", ",")), System.Net.WebUtility.HtmlEncode(Row[Monitoring.Databases.Vysledky.Columns.POPISUDALOSTI].ToString().Replace(";", ",")), System.Net.WebUtility.HtmlEncode(Row[Monitoring.Databases.Vysledky.Columns.STAV].ToString().Replace(";", ",")), System.Net.WebUtility.HtmlEncode(Row[Monitoring.Databases.Vysledky.Columns.PDF].ToString().Replace(";", ",")) }));
              
              // BodyPocetUdalosti counts rows written to the body and is not reset in this method.
              // FoundPocetUdalosti counts rows since the last flush and drives the 5000 limit.
              BodyPocetUdalosti++;
              FoundPocetUdalosti++;

            } // End for
          }
          else
          {
            // Reads as (not FullDataExtended and no rows in the body yet) or (FullDataExtended, no
            // rows yet and this is the last group). The no-records text is therefore written only
            // once, at the point where the body would otherwise stay empty.
            if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended == false && BodyPocetUdalosti == 0 || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended == true && BodyPocetUdalosti == 0 && lastSkupina == true)
            {
              w.Write("Nebyly nalezeny žádné nové záznamy.");
            }

            // An empty result marks the module as finished, whether or not the no-records text was
            // written.
            DokoncenoModul3 = 1;
          }

          w.Close();
        }

        // The flush happens on every call outside FullDataExtended. In FullDataExtended it waits
        // for 5000 accumulated events or the last group. For example, groups with 3000 and then
        // 2500 events flush after the second call, at 5500.
        if (AppSettings.AppType != AppSettings.AppTypeEnum.FullDataExtended || (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended && FoundPocetUdalosti >= 5000) || lastSkupina == true)
        {
          // The whole body file is read into Body. Because PathBody is replaced below, the next
          // batch writes to a new file.
          using (StreamReader r = new StreamReader(new FileStream(PathBody, FileMode.Open), Encoding.Default))
          {
            Body += r.ReadToEnd();
            r.Close();
          }

          // An e-mail goes out when this batch found events, or when none has been sent yet, so
          // the first recipient pass can still send a message with no events, subject to
          // EMAIL_DONTSENDIFNOEVENTS.
          if (FoundPocetUdalosti > 0 || EmailsSend == 0)
          {
            EmailsSend++;

            // This closes the table left open by the last block this call wrote.
            if (!first) Body += "</table></div>";

            // The body is left out only when EMAIL_DONTSENDBODY equals 1; DBNull or any other
            // value includes it.
            if (row[Monitoring.Databases.Email.Columns.EMAIL_DONTSENDBODY] == System.DBNull.Value || (row[Monitoring.Databases.Email.Columns.EMAIL_DONTSENDBODY] != System.DBNull.Value && Convert.ToInt32(row[Monitoring.Databases.Email.Columns.EMAIL_DONTSENDBODY]) != 1))
            {
              Message.Body = "<html><head><style>body { font-family: Arial; font-size: 11pt; } p { margin: 10px 0px 0px 0px; padding: 5px 0px 5px 5px; } td { padding: 0px 0px 0px 10px; }</style></head><body>" + Body + "</body></html>";
            }

            Message.IsBodyHtml = true;
            // AppSettings.Encoding replaces the Encoding.Default set when the message was created.
            Message.SubjectEncoding = AppSettings.Encoding;
            Message.BodyEncoding = AppSettings.Encoding;

            // Sums the byte sizes of the attached CSV files to scale the SMTP timeout.
            long Velikost = 0;

            if (row[Monitoring.Databases.Email.Columns.EMAIL_ATT_VSE] != System.DBNull.Value && Convert.ToInt32(row[Monitoring.Databases.Email.Columns.EMAIL_ATT_VSE]) == 1)
            {
              // Each CSV is produced by InsertToCsvFile just before it is attached. The Path1 and
              // Path2 exports differ only in their path and the fourth argument.
              InsertToCsvFile(row, Path1, OldEmailIndex, true, TypUdalosti, TypUdalostiNot, StavUdalosti, true);
              Attachment Attachment = new Attachment(Path1);
              Message.Attachments.Add(Attachment);

              FileInfo FileInfo = new FileInfo(Path1);
              Velikost += FileInfo.Length;
            }
            if (row[Monitoring.Databases.Email.Columns.EMAIL_ATT_PRIRUSTKY] != System.DBNull.Value && Convert.ToInt32(row[Monitoring.Databases.Email.Columns.EMAIL_ATT_PRIRUSTKY]) == 1)
            {
              InsertToCsvFile(row, Path2, OldEmailIndex, false, TypUdalosti, TypUdalostiNot, StavUdalosti, true);
              Attachment Attachment = new Attachment(Path2);
              Message.Attachments.Add(Attachment);

              FileInfo FileInfo = new FileInfo(Path2);
              Velikost += FileInfo.Length;
            }

            // Integer division sets the timeout at 2000 ms per started 4000 bytes, but only when
            // that exceeds 15000. For example, 100000 bytes give 25 × 2000 = 50000 ms, while 20000
            // bytes give 10000 and keep the current timeout.
            if (((Velikost / 4000) * 2000) > 15000)
            {
              smtp.Timeout = (int)((Velikost / 4000)) * 2000;
            }
            // Adds 20 ms per body event, for example 300 events add 6000 ms. When the size branch
            // is not taken, this adds to whatever value smtp.Timeout already had.
            smtp.Timeout += BodyPocetUdalosti * 20;

            try
            {
              // DBNull or 0 always sends, and 1 sends only when the body has events. Any other
              // value sends nothing.
              if (row[Monitoring.Databases.Email.Columns.EMAIL_DONTSENDIFNOEVENTS] != System.DBNull.Value)
              {
                if (Convert.ToInt32(row[Monitoring.Databases.Email.Columns.EMAIL_DONTSENDIFNOEVENTS]) == 0)
                {
                  smtp.Send(Message);
                }
                else if (Convert.ToInt32(row[Monitoring.Databases.Email.Columns.EMAIL_DONTSENDIFNOEVENTS]) == 1 && BodyPocetUdalosti > 0)
                {
                  smtp.Send(Message);
                }
              }
              else
              {
                smtp.Send(Message);
              }
            }
            catch (ThreadAbortException Ex)
            {
              // The thread abort is rethrown so the general handler below does not treat it as a
              // failed send.
              throw Ex;
            }
            catch (Exception Ex)
            {
              // A failed send is reported and marks the export as failed, but the method still
              // goes on to prepare the next batch.
              ProblemInModule(ModuleProblemEnum.SendEmailProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se odeslat email: " + Ex.Message);
              ExportFailedModul3 = true;
            }
          }

          // A new message for the next batch is prepared whether or not this one was sent.
          Message = new System.Net.Mail.MailMessage(Od, row[Monitoring.Databases.Email.Columns.EMAIL_TO].ToString());
          if (row[Monitoring.Databases.Email.Columns.EMAIL_SUBJECT] != System.DBNull.Value) Message.Subject = row[Monitoring.Databases.Email.Columns.EMAIL_SUBJECT].ToString(); else Message.Subject = "Export do emailu Monitoring insolvenčního rejstříku";
          Message.BodyEncoding = Encoding.Default;
          Message.SubjectEncoding = Encoding.Default;

          // The file names carry a timestamp down to milliseconds so each batch gets new CSV and
          // body files. Each part reads DateTime.Now separately.
          Path1 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportVse" + CompleteString(System.DateTime.Now.Day.ToString(), 2) + CompleteString(System.DateTime.Now.Month.ToString(), 2) + CompleteString(System.DateTime.Now.Year.ToString(), 2) + CompleteString(System.DateTime.Now.Hour.ToString(), 2) + CompleteString(System.DateTime.Now.Minute.ToString(), 2) + CompleteString(System.DateTime.Now.Second.ToString(), 2) + CompleteString(System.DateTime.Now.Millisecond.ToString(), 3) + ".csv";
          Path2 = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\ExportPrirustky" + CompleteString(System.DateTime.Now.Day.ToString(), 2) + CompleteString(System.DateTime.Now.Month.ToString(), 2) + CompleteString(System.DateTime.Now.Year.ToString(), 2) + CompleteString(System.DateTime.Now.Hour.ToString(), 2) + CompleteString(System.DateTime.Now.Minute.ToString(), 2) + CompleteString(System.DateTime.Now.Second.ToString(), 2) + CompleteString(System.DateTime.Now.Millisecond.ToString(), 3) + ".csv";
          PathBody = ApplicationFolders.CommonApplicationData.TemporaryFolder + "\\EmailBody" + CompleteString(System.DateTime.Now.Day.ToString(), 2) + CompleteString(System.DateTime.Now.Month.ToString(), 2) + CompleteString(System.DateTime.Now.Year.ToString(), 2) + CompleteString(System.DateTime.Now.Hour.ToString(), 2) + CompleteString(System.DateTime.Now.Minute.ToString(), 2) + CompleteString(System.DateTime.Now.Second.ToString(), 2) + CompleteString(System.DateTime.Now.Millisecond.ToString(), 3) + ".html";

          Body = "";
          if (row[Monitoring.Databases.Email.Columns.EMAIL_MESSAGESTART] != System.DBNull.Value && row[Monitoring.Databases.Email.Columns.EMAIL_MESSAGESTART].ToString().Length > 0)
          {
            // EMAIL_MESSAGESTART is inserted as is, without HTML encoding, so any markup in it is
            // rendered.
            Body += "<div style=\"width: 100%; height: auto; float: left; margin-bottom: 10px;\">" + row[Monitoring.Databases.Email.Columns.EMAIL_MESSAGESTART].ToString() + "</div>";
          }
          spis_znacka = "";

          // The last exported MYID is stored in the passed e-mail row's LAST_ID, and
          // OldEmailIndex, passed to InsertToCsvFile, moves to the same value.
          row["LAST_ID"] = Email_DBIndex;
          OldEmailIndex = Email_DBIndex;
          // Only the per-batch event count is reset; BodyPocetUdalosti keeps its value.
          FoundPocetUdalosti = 0;
          // Vynuceni Garbage Collectoru, aby se uvolnili zdroje objektu XmlTextWrier a MailMessage
          System.GC.Collect();
          // Blocks until the finalizers queued by the forced collection have run.
          System.GC.WaitForPendingFinalizers();
        }
      }
      else
      {
        // On a failed query the warning is reported, and the command and exception are logged
        // before the run is marked finished and failed.
        ProblemInModule(ModuleProblemEnum.MDBCommandProblem, ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází Email.");
        Program.Logger.Error(string.Format("Nepodařilo se vykonat Dotaz nad databází Email. {0}", Command), dr.Exception);
        DokoncenoModul3 = 1;
        ExportFailedModul3 = true;
      } // End if
    } // End doCommandEmail
  }
}
