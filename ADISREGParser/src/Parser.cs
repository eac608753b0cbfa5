/*
 * Turns a downloaded HTML result page into three DataTables: company rows, registrace rows and
 * ucty rows. GetSourceOfPage fetches the HTML. GetHTMLStucture flattens it into a table of tags
 * with content positions and nesting levels, which the parse methods query with DataTable.Select,
 * classifying tables by their TR and TD counts and reading cell text through GetTitle.
 * ParseSubject runs first for each subject: it builds the company row, or one row per listed
 * member when the number starts with CZ699, and attaches the data of the later tables to it.
 * ParseDPH must follow it, since it links registrations to companyID - 1 and reads the
 * skupinovaRegistrace flag and ID range left in fields. ID counters, actualSubject and lastDIC
 * persist across calls, so one instance handles a run of subjects in input order.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MonitoringModules;
using System.Data;
using System.Xml;
using Common;
using System.Net;
using Communication;
using System.Web;

namespace ADISREGParser
{
  /// <summary>
  /// Holds the result tables and the counters that give their rows IDs; the tables start empty in
  /// the constructor and only grow as ParseSubject and ParseDPH run.
  /// </summary>
  public class Parser : IParser
  {
    private DataTables dataTables;

    /// <summary>
    /// Backing stores for the company, registrace and ucty properties, through which the parse
    /// methods read and write.
    /// </summary>
    private System.Data.DataTable companyValue;
    private System.Data.DataTable registraceValue;
    private System.Data.DataTable uctyValue;

    /// <summary>
    /// Next ID to give a row in each table; each counter rises right after a row is added, so
    /// companyID - 1 is the ID of the last company row added, which ParseDPH relies on.
    /// </summary>
    private Int32 companyID;
    private Int32 registraceID;
    private Int32 uctyID;

    /// <summary>
    /// Set by ParseSubject when the page's number starts with CZ699 and cleared at the start of
    /// each ParseSubject call; ParseDPH reads it to choose between one registrace row and one per
    /// row in the ID range below.
    /// </summary>
    private bool skupinovaRegistrace = false;
    /// <summary>
    /// Inclusive company ID range of the rows made for the current CZ699 subject; -1 until set, and
    /// a Last of -1 makes the Select queries over this range return nothing.
    /// </summary>
    private Int32 skupinovaRegistraceFirstID = -1;
    private Int32 skupinovaRegistraceLastID = -1;
    /// <summary>
    /// Inclusive range of the registrace rows ParseDPH wrote for the most recent registration line
    /// of a CZ699 subject; each such line overwrites both values.
    /// </summary>
    private Int32 skupinovaRegistraceDPHFirstID = -1;
    private Int32 skupinovaRegistraceDPHLastID = -1;
    /// <summary>
    /// 1-based position in the DIC input list of the subject being parsed; each ParseSubject call
    /// raises it and the number block lowers it again when the page repeats the previous number.
    /// </summary>
    private int actualSubject = 0;
    /// <summary>
    /// Number read from the previous subject page; it survives between calls so that a repeated
    /// page does not advance actualSubject.
    /// </summary>
    private string lastDIC = "";

    /// <summary>
    /// Response from the last download that passed the checks in GetSourceOfPage; a failed download
    /// leaves it unchanged.
    /// </summary>
    private HttpWebResponse myResponse;

    /// <summary>
    /// Company rows; they are looked up by ID with Rows.Find, which needs ID as the table's
    /// single-column primary key.
    /// </summary>
    public System.Data.DataTable company
		{
      get
      {
        return this.companyValue;
      }
      set
      {
        this.companyValue = value;
      }
		}

    public System.Data.DataTable registrace
    {
      get
      {
        return this.registraceValue;
      }
      set
      {
        this.registraceValue = value;
      }
    }

    /// <summary>
    /// Account rows; ParseSubject looks them up with Rows.Find on DIC and account number, so the
    /// primary key must be those two columns in that order.
    /// </summary>
    public System.Data.DataTable ucty
    {
      get
      {
        return this.uctyValue;
      }
      set
      {
        this.uctyValue = value;
      }
    }

    /// <summary>
    /// DIC Collection
    /// </summary>
    private ArrayList DIC { get; set; }

    /// <summary>
    /// Cosntructor
    /// </summary>
    public Parser(ArrayList inputDIC)
    {
      // Empty tables from the DataTables factory; the parse methods expect the columns and primary
      // keys it defines.
      this.company = DataTables.CreateCompanyDataTable();
      this.registrace = DataTables.CreateRegistraceDataTable();
      this.ucty = DataTables.CreateUctyDataTable();
      
      // IDs start at 0 and rise by one per added row, so each table's IDs follow the order in
      // which rows were added.
      this.companyID = 0;
      this.registraceID = 0;
      this.uctyID = 0;

      // Entries are indexed by actualSubject - 1, so they must follow the order in which subject
      // pages are parsed; the input comparison in the number block is skipped when this is null.
      this.DIC = inputDIC;
    }

    /// <summary>
    /// Vraci stranku, ktera je na pozadovane adrese
    /// </summary>
    /// <param name="web">Pozadovana adresa</param>
    /// <returns>Stranka v html</returns>
    public string GetSourceOfPage(string web, string post)
    {
      string vradim = "";

      object[] vysledek = new object[] { "", null };

      // At most two attempts (i = 1 and 2); the loop stops at the first result with a non-empty
      // first element, otherwise the second attempt's result is used.
      for (int i = 1; i < 3; i++)
      {
        vysledek = Downloader.ConnectAndDownloadURL(web, post);
        if (vysledek[0].ToString().Length > 0)
        {
          break;
        }
      }

      // Text is kept only when the result is a two-element array of a string and an
      // HttpWebResponse; since 'is' is false for null, a result without a response object returns
      // an empty string even if text came back.
      if (vysledek == null || vysledek.Length < 2 || !(vysledek[0] is string) || !(vysledek[1] is HttpWebResponse))
      {
        vysledek = new object[] { "", null };
      }
      else
      {
        vradim = (string)vysledek[0];

        if (vysledek[1] != null)
          myResponse = (HttpWebResponse)vysledek[1];
      }

      return vradim;
    }

    /// <summary>
    /// Gives the response saved by the last successful GetSourceOfPage; a later failed download
    /// keeps the earlier one.
    /// </summary>
    public HttpWebResponse SourceResponse
    {
      get
      {
        return myResponse;
      }

      set
      {
        myResponse = value;
      }
    }

    /// <summary>
    /// Metoda vrací html tabulku v HTML. Zdrojový html kód se rozdělí do tabulky, kde se sleduje typ a pozice (začátek a konec) každého tagu.
    /// </summary>
    /// <param name="sourceOfPage">Zdrojový html kód</param>
    /// <returns>Sturktura HTML</returns>
    public DataTable GetHTMLStucture(string sourceOfPage)
    {
      // Builds one row per tag: ID in document order, LEVEL as the depth at which the tag opened,
      // START_TAG_POSITION as the index just past the opening tag and END_TAG_POSITION as the
      // index just past its closing tag. Children of an element opened at level L sit at L + 1,
      // which the level windows in the Select queries count on.
      Int32 id = 0;
      Int32 level = 0;
      DataTable htmlDT = DataTables.CreateTagsDataTable();
      int position = 0;

      // Matches a whole tag from '<' to '>', taking quoted attribute values as units so a '>'
      // inside quotes does not end the match.
      Regex r = new Regex(@"<(?:""[^""]*""['""]*|'[^']*'['""]*|[^'"">])+>|<(?:""[^""]*""['""]*|'[^']*'['""]*|[^'"">])+>", RegexOptions.IgnoreCase);
      Match tags = r.Match(sourceOfPage, position);
      while (tags.Success)
      {
        try
        {
          // Comments and doctype declarations get no row and do not change the level.
          if (tags.Value.ToString().Contains("<!") == true)
          {
            //nic se nedela
          }
          else if (tags.Value.ToString().Contains("</") == true)
          {
            // A closing tag is paired with the open row of highest ID, the innermost element still
            // open, without comparing names. Example: for '<td>Ab</td>' the '<td>' row has
            // START_TAG_POSITION 4 and here gets END_TAG_POSITION 11, just past '</td>'.
            DataRow[] rows = htmlDT.Select("END_TAG_POSITION = 0", "ID ASC");
            if (rows.Length != 0)
            {
              rows[rows.Length - 1]["END_TAG_NAME"] = tags.Value;
              rows[rows.Length - 1]["END_TAG_POSITION"] = sourceOfPage.IndexOf(tags.Value, position) + tags.Value.Length;
            }

            // Lowered for every closing tag, whether or not an open row was found.
            level--;
          }
          else if (tags.Value.ToString().Contains("/>") == true || tags.Value.ToString().IndexOf("<br", StringComparison.OrdinalIgnoreCase) >= 0
            || tags.Value.ToString().IndexOf("<input", StringComparison.OrdinalIgnoreCase) >= 0 || tags.Value.ToString().IndexOf("<area", StringComparison.OrdinalIgnoreCase) >= 0
            || tags.Value.ToString().IndexOf("<img", StringComparison.OrdinalIgnoreCase) >= 0 || tags.Value.ToString().IndexOf("<link", StringComparison.OrdinalIgnoreCase) >= 0
            || tags.Value.ToString().IndexOf("<meta", StringComparison.OrdinalIgnoreCase) >= 0 || tags.Value.ToString().IndexOf("<hr", StringComparison.OrdinalIgnoreCase) >= 0
            || tags.Value.ToString().IndexOf("<base", StringComparison.OrdinalIgnoreCase) >= 0 || tags.Value.ToString().IndexOf("<basefont", StringComparison.OrdinalIgnoreCase) >= 0
            || tags.Value.ToString().IndexOf("<col", StringComparison.OrdinalIgnoreCase) >= 0)
          {
            // Self-closing tags and the listed void elements get no closing tag, so they are
            // stored as already closed, both positions just past the tag, with no level change.
            // The checks search anywhere in the tag text, case-insensitively, so a prefix such as
            // '<col' also matches longer names starting with it.
            DataRow row = htmlDT.NewRow();
            row["ID"] = id;
            row["START_TAG_NAME"] = tags.Value;
            row["START_TAG_POSITION"] = sourceOfPage.IndexOf(tags.Value, position) + tags.Value.Length;
            row["END_TAG_NAME"] = tags.Value;
            row["END_TAG_POSITION"] = sourceOfPage.IndexOf(tags.Value, position) + tags.Value.Length;
            row["LEVEL"] = level;
            htmlDT.Rows.Add(row);

            id++;
          }
          else
          {
            // Any other tag opens an element: END_TAG_POSITION 0 marks it open for the closing-tag
            // search, and the level rises so its children are one deeper.
            DataRow row = htmlDT.NewRow();
            row["ID"] = id;
            row["START_TAG_NAME"] = tags.Value;
            row["START_TAG_POSITION"] = sourceOfPage.IndexOf(tags.Value, position) + tags.Value.Length;
            row["END_TAG_NAME"] = "";
            row["END_TAG_POSITION"] = 0;
            row["LEVEL"] = level;
            htmlDT.Rows.Add(row);

            id++;
            level++;
          }

          // Moves past the matched tag so the next Match finds the following one; exceptions in
          // this loop are swallowed by the empty catch.
          position = sourceOfPage.IndexOf(tags.Value, position) + tags.Value.Length;
          tags = r.Match(sourceOfPage, position);
        }
        catch (Exception)
        {
        }
      }

      return htmlDT;
    }

    /// <summary>
    /// Funkce vezme celý tag (včetně jakékoliv dalších tagů v něm) a vrátí údaj. Nejdříve jsou z titulku odstraněny všechny tagy.
    /// Dále jsou nahrazeny nestandartní znaky webstránky (například konce řádků, apostorfy, tabulátory a podobné).
    /// </summary>
    /// <param name="row">Tag z kerého bude vytáhnut údaj</param>
    /// <param name="sourceOfPage">Původní html kód, kde se hledá v tagu uvedeném v row informace</param>
    /// <returns>Vrací informaci z tagu (bez jakýchkoliv html tagů)</returns>
    public string GetTitle(DataRow row, string sourceOfPage)
    {
      // Takes the text from just past the opening tag to just past the closing tag, so the closing
      // tag is included and stripped below: '<td>Ab</td>' gives 'Ab</td>', then 'Ab'. The row must
      // be closed, since END_TAG_POSITION 0 gives a negative length and Substring throws.
      string title = sourceOfPage.Substring(Convert.ToInt32(row["START_TAG_POSITION"]), Convert.ToInt32(row["END_TAG_POSITION"]) - Convert.ToInt32(row["START_TAG_POSITION"]));
      // Removes opening and closing tags, a style block on one line, and everything from '<!' to
      // the end of its line, each replaced by a space so texts of neighbouring cells do not run
      // together.
      Regex r1 = new Regex(@"(?></?\w+)(?>(?:[^>'""]+|'[^']*'|""[^""]*"")*)>|<style>.*</style>|<!(.*)?(-->)?", RegexOptions.IgnoreCase);
      title = r1.Replace(title, " ");
      // "&nbsp;" is replaced before "&nbsp" so that no stray ";" is left behind.
      title = title.Replace("&nbsp;", " ");
      title = title.Replace("&nbsp", " ");

      // Only these named entities are converted here; any other entity stays as written.
      title = title.Replace("&Aacute;", "Á");
      title = title.Replace("&aacute;", "á");
      title = title.Replace("&Eacute;", "É");
      title = title.Replace("&eacute;", "é");
      title = title.Replace("&Iacute;", "Í");
      title = title.Replace("&iacute;", "í");
      title = title.Replace("&Oacute;", "Ó");
      title = title.Replace("&oacute;", "ó");
      title = title.Replace("&Uacute;", "Ú");
      title = title.Replace("&uacute;", "ú");
      title = title.Replace("&Yacute;", "Ý");
      title = title.Replace("&yacute;", "ý");
      title = title.Replace("&scaron;", "š");
      title = title.Replace("&Scaron;", "Š");
      title = title.Replace("&deg;", "°");
      title = title.Replace("&ndash;", "-");

      // Line feeds are dropped and carriage returns become spaces, so '\r\n' between two lines
      // turns into one space while a lone '\n' joins them with none.
      title = title.Replace("\n", "");
      title = title.Replace("\r", " ");
      title = title.Replace("\t", " ");
      // Only the ends are trimmed; doubled inner spaces left by removed tags remain.
      title = title.Trim();
      return title;
    }

    /// <summary>
    /// Metoda prochází postupně TRy (transakce v tabulce register) z ARES_REGISTER.ASPu. Následně se pro každý prohledá daný
    /// TR a ten se zpracuje s ohledem na parametry.
    /// </summary>
    /// <param name="rows">Načítaná data</param>
    /// <param name="html">HTML</param>
    /// <param name="sourceOfPage">Zdrojový HTML</param>
    public void ParseSubject(DataRow[] rows, DataTable html, string sourceOfPage, XmlDocument constants)
    {
      // Raised once per call; the number block indexes DIC with actualSubject - 1.
      actualSubject++;
      string title = "";
      // The company row being filled in this call: built by the number block or by the not-found
      // and member steps, then filled by later blocks; for a non-CZ699 subject it is added only at
      // the end.
      DataRow companyRow = null;
      // Set when the number block built a single-company row that still has to be added at the
      // end.
      bool ciTam = false;

      // Clears the group state of the previous subject; the registrace range kept for ParseDPH is
      // not reset here.
      skupinovaRegistrace = false;
      string dicNalezeno = "";
      string typNalezeno = "";
      string nazevSubjektu = "";
      string adresaSubjektu = "";
      string datumClenstvi = "";
      string datumZruseniClenstvi = "";

      skupinovaRegistraceFirstID = -1;
      skupinovaRegistraceLastID = -1;

      // Each candidate element is classified by the TR and TD tags three to five levels below it
      // plus the last heading text seen; the first matching branch wins, so the order of branches
      // matters.
      for (int j = 0; j < rows.Length; j++)
      {
        int numberOfTR = GetNumberOfTR(rows[j], html);
        int numberOfTD = GetNumberOfTD(rows[j], html);

        // An element with no rows or cells in that window is taken as a heading; its text becomes
        // the title that selects the branch for the tables after it.
        if (numberOfTR == 0 && numberOfTD == 0)
        {
          string currentTitle = this.GetTitle(rows[j], sourceOfPage);

          //Ziskani titulku
          if (currentTitle.IndexOf(constants.GetElementsByTagName("HeaderUctyWarningText")[0].InnerText, StringComparison.OrdinalIgnoreCase) < 0) title = currentTitle;
          // A heading holding the not-found start text gives a finished company row at once, added
          // immediately without setting ciTam.
          if (title.IndexOf(constants.GetElementsByTagName("HeaderDICNotFoundStartText")[0].InnerText, StringComparison.OrdinalIgnoreCase) >= 0)
          { //DIC nebylo nalezeno
            companyRow = company.NewRow();
            companyRow["ID"] = companyID;
            // The number is the HTML-decoded heading with the configured start and end texts
            // removed, trimmed and prefixed with CZ.
            companyRow["DIC"] = "CZ" + HttpUtility.HtmlDecode(title).Replace(constants.GetElementsByTagName("HeaderDICNotFoundStartText")[0].InnerText, "").Replace(constants.GetElementsByTagName("HeaderDICNotFoundEndText")[0].InnerText, "").Trim();
            companyRow["NALEZENO"] = "NE";
            companyRow["PLATCE_DPH"] = "NE";
            companyRow["CELKOVY_STAV"] = "DIČ nebylo nalezeno";
            companyRow["DIC_JOIN"] = "CZ" + HttpUtility.HtmlDecode(title).Replace(constants.GetElementsByTagName("HeaderDICNotFoundStartText")[0].InnerText, "").Replace(constants.GetElementsByTagName("HeaderDICNotFoundEndText")[0].InnerText, "").Trim();
            company.Rows.Add(companyRow);

            companyID++;
          }
        }
        //dohledávání titulku (zdali nebude skupinová registrace)
        else if (numberOfTR == 1 && numberOfTD == numberOfTR * 2 && title.Equals(constants.GetElementsByTagName("HeaderSubjectText")[0].InnerText, StringComparison.OrdinalIgnoreCase))
        {
          // One row of two cells under the subject heading: the number block. Unlike the counting
          // window this Select has no upper level bound, so nested rows are read too; each row's
          // first cell is the label and the second, when present, the value.
          DataRow[] tmpRows = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<tr%'", rows[j]["START_TAG_POSITION"], rows[j]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2), "ID ASC");
          for (int i = 0; i < tmpRows.Length; i++)
          {
            DataRow[] tmpTDs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<td%'", tmpRows[i]["START_TAG_POSITION"], tmpRows[i]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2), "ID ASC");
            string nazev = this.GetTitle(tmpTDs[0], sourceOfPage);
            string hodnota = "";
            if (tmpTDs.Length > 1) hodnota = this.GetTitle(tmpTDs[1], sourceOfPage);
            if (nazev.Equals(constants.GetElementsByTagName("DICText")[0].InnerText, StringComparison.OrdinalIgnoreCase))
            {
              // The first space-separated token of the value is the number; the value with the
              // number removed becomes the type.
              string[] splitted = hodnota.Split(new string[] { " " }, StringSplitOptions.None);
              dicNalezeno = "";

              // The same number as in the previous call means the same subject again, so the
              // increment at the top is undone. Example: calls 1 and 2 both show X; actualSubject
              // goes 1, then 2 back to 1, and both use DIC[0].
              if (splitted[0].Trim() == lastDIC)
              {
                actualSubject--;
              }

              lastDIC = splitted[0].Trim();

              // A token accepted by CommonDPH.IsDIC is used as it is; otherwise this subject's
              // input entry with a CZ prefix is used, which needs DIC to be set.
              if (CommonDPH.IsDIC(splitted[0].Trim()))
              {
                dicNalezeno = splitted[0].Trim();
              }
              else
              {
                dicNalezeno = "CZ" + DIC[actualSubject - 1];
              }

              // A CZ699 number takes the member path: no row is built here, the first member row
              // will get the current companyID, and the type is kept for every member row.
              if (dicNalezeno.StartsWith("CZ699"))
              {
                skupinovaRegistrace = true;
                skupinovaRegistraceFirstID = companyID;

                typNalezeno = hodnota.Replace(dicNalezeno, "").Trim();
              }
              else
              {
                // For any other number the row is built now but added only after all blocks of
                // this call have filled it.
                ciTam = true;
                companyRow = company.NewRow();
                companyRow["ID"] = companyID;
                companyRow["DIC"] = dicNalezeno;
                companyRow["DIC_ORIGINAL"] = dicNalezeno;
                companyRow["TYP"] = hodnota.Replace(dicNalezeno, "").Trim();
                companyRow["NALEZENO"] = "ANO";
                companyRow["PLATCE_DPH"] = "NE";
                companyRow["CELKOVY_STAV"] = "Není plátce DPH";

                // DIC_JOIN always carries a CZ prefix. The else branch is reached only for a page
                // token without 'CZ', where dicNalezeno equals splitted[0].Trim(), so the part
                // after the first '-' is kept: 'ab-123' gives 'CZ123'; with no '-', IndexOf is -1
                // and the whole token stays.
                if (dicNalezeno.IndexOf("CZ", StringComparison.OrdinalIgnoreCase) >= 0)
                  companyRow["DIC_JOIN"] = dicNalezeno;
                else
                  companyRow["DIC_JOIN"] = "CZ" + dicNalezeno.Substring(splitted[0].Trim().IndexOf("-") + 1);

                // když vyplněno IČ - konkretní zadání, chci to protáhnout do tabulky COMPANIES.  
                string dicBezPrefixu = dicNalezeno.Replace("CZ", "").Replace("Cz", "").Replace("cZ", "").Replace("cz", "");
                // Example: input '123' and page 'CZ456' give dicBezPrefixu '456', which differs,
                // so DIC_ORIGINAL becomes 'CZ123' and DIC_SKUPINOVE 'CZ456'.
                int dashIndex = dicBezPrefixu.IndexOf("-");

                // When the input number differs from the one on the page, the input is stored as
                // DIC_ORIGINAL and the page value as DIC_SKUPINOVE. Prefix case variants and any
                // part up to "-" are removed before comparing. A re-parsed saved page has no input.
                if (DIC != null && !DIC[actualSubject - 1].ToString().Equals(dicBezPrefixu.Substring(dashIndex >= 0 ? dashIndex + 1 : 0)))
                {
                  companyRow["DIC_ORIGINAL"] = "CZ" + DIC[actualSubject - 1];
                  companyRow["DIC_SKUPINOVE"] = dicNalezeno;
                }
              }
            }
          }
        }
        else if (numberOfTR >= 2 && numberOfTD >= numberOfTR * 2 && title.Equals(constants.GetElementsByTagName("HeaderSubjectText")[0].InnerText, StringComparison.OrdinalIgnoreCase))
        {
          // Two or more rows with at least two cells each under the subject heading: name and
          // address. Values go onto companyRow, so the number block must have built it earlier in
          // this call; both queries keep the three-to-five-level window used for counting.
          DataRow[] aTmpRows = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND LEVEL < {3} AND START_TAG_NAME LIKE '<tr%'", rows[j]["START_TAG_POSITION"], rows[j]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2, Convert.ToInt32(rows[j]["LEVEL"]) + 6), "ID ASC");
          for (int i = 0; i < aTmpRows.Length; i++)
          {
            DataRow[] tmpTDs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND LEVEL < {3} AND START_TAG_NAME LIKE '<td%'", aTmpRows[i]["START_TAG_POSITION"], aTmpRows[i]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2, Convert.ToInt32(rows[j]["LEVEL"]) + 6), "ID ASC");
            string nazev = this.GetTitle(tmpTDs[0], sourceOfPage);
            string hodnota = "";
            if (tmpTDs.Length > 1) hodnota = this.GetTitle(tmpTDs[1], sourceOfPage);
            // Either configured name label sets NAZEV, with single quotes turned into double
            // quotes.
            if (nazev.Equals(constants.GetElementsByTagName("CompanyNameText")[0].InnerText, StringComparison.OrdinalIgnoreCase)
              || nazev.Equals(constants.GetElementsByTagName("CompanyNameText2")[0].InnerText, StringComparison.OrdinalIgnoreCase))
            {
              companyRow["NAZEV"] = hodnota.Trim().Replace("'", "\"");
            }
            else if (nazev.Equals(constants.GetElementsByTagName("AddressText")[0].InnerText, StringComparison.OrdinalIgnoreCase)
              || nazev.Equals(""))
            {
              // Address rows, and unlabelled rows that continue them, are joined with ', ':
              // 'Street 1' then an unlabelled 'City' gives 'Street 1, City'. Empty values are
              // skipped once ADRESA has text; a DBNull ADRESA reads as empty through ToString.
              if (companyRow["ADRESA"].ToString().Length > 0 && !hodnota.Equals("")) companyRow["ADRESA"] = companyRow["ADRESA"].ToString() + ", " + hodnota.Trim();
              else if (companyRow["ADRESA"].ToString().Length == 0) companyRow["ADRESA"] = hodnota.Trim();
            }
          }
        }
        else if (numberOfTR >= 2 && numberOfTR == numberOfTD && title.Equals(constants.GetElementsByTagName("HeaderSubjectText")[0].InnerText, StringComparison.OrdinalIgnoreCase))
        {
          // One cell per row under the subject heading is the member list; it is read only for a
          // CZ699 subject and ignored otherwise.
          if (skupinovaRegistrace)
          {
            DataRow[] bTmpRows = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND LEVEL < {3} AND START_TAG_NAME LIKE '<tr%'", rows[j]["START_TAG_POSITION"], rows[j]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2, Convert.ToInt32(rows[j]["LEVEL"]) + 6), "ID ASC");
            for (int k = 0; k < bTmpRows.Length; k++)
            {
              // Each outer row holds one member, whose label and value cells lie in its own rows
              // more than two levels deeper.
              DataRow[] tmpTRs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<tr%'", bTmpRows[k]["START_TAG_POSITION"], bTmpRows[k]["END_TAG_POSITION"], Convert.ToInt32(bTmpRows[k]["LEVEL"]) + 2), "ID ASC");
              for (int i = 0; i < tmpTRs.Length; i++)
              {
                DataRow[] tmpTDs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<td%'", tmpTRs[i]["START_TAG_POSITION"], tmpTRs[i]["END_TAG_POSITION"], Convert.ToInt32(bTmpRows[k]["LEVEL"]) + 2), "ID ASC");
                string nazev = this.GetTitle(tmpTDs[0], sourceOfPage);
                string hodnota = "";
                if (tmpTDs.Length > 1) hodnota = this.GetTitle(tmpTDs[1], sourceOfPage);
                if (nazev.Equals(constants.GetElementsByTagName("CompanyNameText")[0].InnerText, StringComparison.OrdinalIgnoreCase)
                  || nazev.Equals(constants.GetElementsByTagName("CompanyNameText2")[0].InnerText, StringComparison.OrdinalIgnoreCase))
                {
                  nazevSubjektu = hodnota.Trim().Replace("'", "\"");
                }
                else if (nazev.Equals(constants.GetElementsByTagName("AddressMembersText")[0].InnerText, StringComparison.OrdinalIgnoreCase)
                  || nazev.Equals(""))
                {
                  if (adresaSubjektu.Length > 0 && !hodnota.Equals("")) adresaSubjektu = adresaSubjektu + ", " + hodnota.Trim();
                  else if (adresaSubjektu.Length == 0) adresaSubjektu = hodnota.Trim();
                }
                else if (nazev.Equals(constants.GetElementsByTagName("DatumClenstviText")[0].InnerText, StringComparison.OrdinalIgnoreCase)
                  || nazev.Equals(constants.GetElementsByTagName("CompanyNameText2")[0].InnerText, StringComparison.OrdinalIgnoreCase))
                {
                  datumClenstvi = hodnota.Trim().Replace("'", "\"");
                }
                else if (nazev.Equals(constants.GetElementsByTagName("DatumZruseniClenstviText")[0].InnerText, StringComparison.OrdinalIgnoreCase)
                  || nazev.Equals(constants.GetElementsByTagName("CompanyNameText2")[0].InnerText, StringComparison.OrdinalIgnoreCase))
                {
                  datumZruseniClenstvi = hodnota.Trim().Replace("'", "\"");
                }
              }

              // A member gets its own company row, carrying the CZ699 number and type plus its own
              // name and address, only if it had rows and no end-of-membership date.
              if (tmpTRs.Length != 0 && datumZruseniClenstvi.Length == 0)
              {
                companyRow = company.NewRow();
                companyRow["ID"] = companyID;
                companyRow["DIC"] = dicNalezeno;
                companyRow["TYP"] = typNalezeno;
                companyRow["NALEZENO"] = "ANO";
                companyRow["PLATCE_DPH"] = "NE";
                companyRow["NAZEV"] = nazevSubjektu;
                companyRow["ADRESA"] = adresaSubjektu;
                companyRow["CELKOVY_STAV"] = "Není plátce DPH";

                if (dicNalezeno.IndexOf("CZ", StringComparison.OrdinalIgnoreCase) >= 0)
                  companyRow["DIC_JOIN"] = dicNalezeno;
                else
                  companyRow["DIC_JOIN"] = "CZ" + dicNalezeno.Substring(dicNalezeno.IndexOf("-") + 1);

                company.Rows.Add(companyRow);

                companyID++;
              }

              // Reset per member so no value carries over to the next one, whether or not a row
              // was added.
              nazevSubjektu = "";
              adresaSubjektu = "";
              datumClenstvi = "";
              datumZruseniClenstvi = "";
            }

            // If no member row was added and no row exists from earlier in this call, one row is
            // made for the number itself so the subject still appears.
            if (companyRow == null)
            {
              companyRow = company.NewRow();
              companyRow["ID"] = companyID;
              companyRow["DIC"] = dicNalezeno;
              companyRow["TYP"] = typNalezeno;
              companyRow["NALEZENO"] = "ANO";
              companyRow["PLATCE_DPH"] = "NE";
              companyRow["NAZEV"] = "";
              companyRow["ADRESA"] = "";
              companyRow["CELKOVY_STAV"] = "Není plátce DPH";

              if (dicNalezeno.IndexOf("CZ", StringComparison.OrdinalIgnoreCase) >= 0)
                companyRow["DIC_JOIN"] = dicNalezeno;
              else
                companyRow["DIC_JOIN"] = "CZ" + dicNalezeno.Substring(dicNalezeno.IndexOf("-") + 1);

              nazevSubjektu = "";
              adresaSubjektu = "";
              datumClenstvi = "";
              datumZruseniClenstvi = "";

              company.Rows.Add(companyRow);

              companyID++;
            }

            // Closes the range that later blocks and ParseDPH update. Example: companyID 10 at the
            // number block gives First 10; three active members take IDs 10 to 12, companyID
            // becomes 13 and Last is 12.
            skupinovaRegistraceLastID = companyID - 1;
          }
        }
        else if (numberOfTR == 1 && numberOfTD == 2 && title.Equals(constants.GetElementsByTagName("HeaderPlatceText")[0].InnerText, StringComparison.OrdinalIgnoreCase))
        {
          // One row of two cells under the configured heading; the first row's text, with the
          // configured payer text removed, is split on the two configured separators into a status
          // and, when present, a date.
          DataRow[] tmpRows = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<tr%'", rows[j]["START_TAG_POSITION"], rows[j]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2), "ID ASC");
          for (int i = 0; i < tmpRows.Length; i++)
          {
            string title2 = this.GetTitle(tmpRows[0], sourceOfPage);
            string warning = this.GetTitle(tmpRows[0], sourceOfPage).Replace(constants.GetElementsByTagName("PlatceText")[0].InnerText, "");
            if (title2.IndexOf(constants.GetElementsByTagName("PlatceText")[0].InnerText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
              string[] splitted = warning.Split(new string[] { constants.GetElementsByTagName("PlatceSeparator1")[0].InnerText, constants.GetElementsByTagName("PlatceSeparator2")[0].InnerText }, StringSplitOptions.None);

              // Outside CZ699 the values go onto companyRow; otherwise onto every row of the
              // member range, which is empty if the member list was never read.
              if (!skupinovaRegistrace)
              {
                companyRow["NESPOLEHLIVY_PLATCE"] = splitted[0].Trim();
                if (splitted.Length > 1) companyRow["NESPOLEHLIVY_PLATCE_OD"] = splitted[1].Trim();
                if (splitted.Length > 1) companyRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = splitted[1].Trim();
                // A status other than 'NE' (case-insensitive) is shown with its date in
                // parentheses and sets the overall state; the one date fills both the OD and
                // DATUM_ZVEREJNENI columns.
                if (companyRow["NESPOLEHLIVY_PLATCE"].ToString().Equals("NE", StringComparison.OrdinalIgnoreCase)) companyRow["NESPOLEHLIVY_PLATCE_TEXT"] = splitted[0].Trim();
                else companyRow["NESPOLEHLIVY_PLATCE_TEXT"] = string.Format("{0} ({1})", splitted[0].Trim(), splitted[1].Trim());
                if (!companyRow["NESPOLEHLIVY_PLATCE"].ToString().Equals("NE", StringComparison.OrdinalIgnoreCase)) companyRow["CELKOVY_STAV"] = "Je nespolehlivý plátce";
              }
              else
              {
                DataRow[] findedRows = company.Select(string.Format("ID >= {0} AND ID <= {1}", skupinovaRegistraceFirstID, skupinovaRegistraceLastID), "ID ASC");
                foreach (DataRow addRow in findedRows)
                {
                  addRow["NESPOLEHLIVY_PLATCE"] = splitted[0].Trim();
                  if (splitted.Length > 1) addRow["NESPOLEHLIVY_PLATCE_OD"] = splitted[1].Trim();
                  if (splitted.Length > 1) addRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = splitted[1].Trim();
                  if (addRow["NESPOLEHLIVY_PLATCE"].ToString().Equals("NE", StringComparison.OrdinalIgnoreCase)) addRow["NESPOLEHLIVY_PLATCE_TEXT"] = splitted[0].Trim();
                  else addRow["NESPOLEHLIVY_PLATCE_TEXT"] = string.Format("{0} ({1})", splitted[0].Trim(), splitted[1].Trim());
                  if (!addRow["NESPOLEHLIVY_PLATCE"].ToString().Equals("NE", StringComparison.OrdinalIgnoreCase)) addRow["CELKOVY_STAV"] = "Je nespolehlivý plátce";
                }
              }
            }
          }
        }
        else if (numberOfTR >= 3 && numberOfTD == numberOfTR)
        {
          // Three or more rows of one cell each, under any heading. Because the member-list branch
          // comes first, such a table under the subject heading never reaches here. Row 0 gives
          // the name, row 1 the address, and each later row overwrites the date, so the last one
          // is kept.
          DataRow[] tmpRows = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<tr%'", rows[j]["START_TAG_POSITION"], rows[j]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2), "ID ASC");
          for (int i = 0; i < tmpRows.Length; i++)
          {
            DataRow[] tmpTDs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<td%'", tmpRows[i]["START_TAG_POSITION"], tmpRows[i]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2), "ID ASC");
            string hodnota = this.GetTitle(tmpTDs[0], sourceOfPage).Trim();
            if (!skupinovaRegistrace)
            {
              if (i == 0) companyRow["FINANCNI_URAD"] = hodnota;
              else if (i == 1) companyRow["FINANCNI_URAD_ADRESA"] = hodnota;
              else companyRow["FINANCNI_URAD_DATUM"] = hodnota;
            }
            else
            {
              DataRow[] findedRows = company.Select(string.Format("ID >= {0} AND ID <= {1}", skupinovaRegistraceFirstID, skupinovaRegistraceLastID), "ID ASC");
              foreach (DataRow addRow in findedRows)
              {
                if (i == 0) addRow["FINANCNI_URAD"] = hodnota;
                else if (i == 1) addRow["FINANCNI_URAD_ADRESA"] = hodnota;
                else addRow["FINANCNI_URAD_DATUM"] = hodnota;
              }
            }
          }
        }
        else if (numberOfTR >= 2 && numberOfTD == (numberOfTR - 1) * 3 && (title.StartsWith(constants.GetElementsByTagName("HeaderUctyText")[0].InnerText, StringComparison.OrdinalIgnoreCase) || title.StartsWith(constants.GetElementsByTagName("HeaderNotUctyText")[0].InnerText, StringComparison.OrdinalIgnoreCase)))
        {
          // Headings starting with either configured account text, where the cell count is three
          // per row for all rows but one; for instance three rows and six cells are a cell-less
          // row plus two rows of number, publication date and end date.
          DataRow[] tmpTRs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<tr%'", rows[j]["START_TAG_POSITION"], rows[j]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2), "ID ASC");
          for (int k = 0; k < tmpTRs.Length; k++)
          {
            DataRow[] tmpTDs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<td%'", tmpTRs[k]["START_TAG_POSITION"], tmpTRs[k]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 2), "ID ASC");
            // Rows without cells, such as a header row, are skipped.
            if (tmpTDs.Length != 0)
            {
              // Spaces are removed so one number written with different spacing maps to the same
              // key.
              string cislo = this.GetTitle(tmpTDs[0], sourceOfPage).Trim().Replace(" ", "");
              string datumZverejneni = "";
              if (tmpTDs.Length > 1) datumZverejneni = this.GetTitle(tmpTDs[1], sourceOfPage).Trim();
              string datumUkonceni = "";
              if (tmpTDs.Length > 2) datumUkonceni = this.GetTitle(tmpTDs[2], sourceOfPage).Trim();

              if (!cislo.Equals("") && !datumZverejneni.Equals(""))
              {
                // Keyed by the current company row's DIC and the number, so a number repeated for
                // one DIC updates a single row. For a CZ699 subject, companyRow is the last row
                // created in this call.
                DataRow row2 = ucty.Rows.Find(new object[] { companyRow["DIC"], cislo });
                if (row2 == null)
                {
                  row2 = ucty.NewRow();
                  row2["ID"] = uctyID;
                  row2["ID_COMPANY"] = companyRow["ID"];
                  row2["DIC"] = companyRow["DIC"];
                  // PREDCISLI and KODBANKY stay empty; the whole number goes into both CISLO and
                  // UCET.
                  row2["PREDCISLI"] = "";
                  row2["CISLO"] = cislo;
                  row2["KODBANKY"] = "";
                  row2["UCET"] = cislo;
                  if (!datumZverejneni.Equals("")) row2["DATUMZVEREJNENI"] = datumZverejneni;
                  if (!datumUkonceni.Equals("")) row2["DATUMZVEREJNENIUKONCENI"] = datumUkonceni;
                  ucty.Rows.Add(row2);

                  uctyID++;
                }
                else
                {
                  // For a known account: if this row has no end date but the stored one has, the
                  // stored end date is cleared and the publication date updated; if this row has
                  // an end date, both dates are overwritten; if neither has one, nothing changes.
                  if (datumUkonceni.Equals("") && row2["DATUMZVEREJNENIUKONCENI"] != DBNull.Value && row2["DATUMZVEREJNENIUKONCENI"].ToString().Length > 0)
                  {
                    if (!datumZverejneni.Equals("")) row2["DATUMZVEREJNENI"] = datumZverejneni;
                    row2["DATUMZVEREJNENIUKONCENI"] = DBNull.Value;
                  }
                  else if (!datumUkonceni.Equals(""))
                  {
                    if (!datumZverejneni.Equals("")) row2["DATUMZVEREJNENI"] = datumZverejneni;
                    if (!datumUkonceni.Equals("")) row2["DATUMZVEREJNENIUKONCENI"] = datumUkonceni;
                  }
                }
              }
            }
          }
        }
      }

      // Adds the single-company row filled above; CZ699 rows were added in the member block.
      // companyID rises only here, so ParseDPH finds this row as companyID - 1.
      if (!(skupinovaRegistrace) & ciTam)
      {
        company.Rows.Add(companyRow);
        companyID++;
      }
    }

		/// <summary>
		/// Metoda prochází postupně TRy ARES_REGISTER.ASP (transakce v tabulce register). Následně se pro každý prohledá daný
		/// TR a ten se zpracuje s ohledem na parametry.
		/// </summary>
		/// <param name="rows">Načítaná data</param>
		/// <param name="html">HTML</param>
		/// <param name="sourceOfPage">Zdrojový HTML</param>
    public void ParseDPH(DataRow[] rows, DataTable html, string sourceOfPage, XmlDocument constants)
    {
      // registraceDatum keeps the index-4 row text across loops; platceDPH records whether a
      // non-CZ699 registration without cancellation date was seen in this call.
      string registraceDatum = "";
      bool platceDPH = false;
      DataRow rowRegistrace = null;

      for (int j = 0; j < rows.Length; j++)
      {
        // Takes rows seven to nine levels below each candidate and tests each as a container of a
        // registration table.
        DataRow[] tmpRows = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND LEVEL < {3} AND START_TAG_NAME LIKE '<tr%'", rows[j]["START_TAG_POSITION"], rows[j]["END_TAG_POSITION"], Convert.ToInt32(rows[j]["LEVEL"]) + 6, Convert.ToInt32(rows[j]["LEVEL"]) + 10), "ID ASC");
        for (int i = 0; i < tmpRows.Length; i++)
        {
          int numberOfTR = GetNumberOfTR(tmpRows[i], html);
          int numberOfTD = GetNumberOfTD(tmpRows[i], html);

          // A container qualifies with at least two rows and at least three cells per row in the
          // three-to-five-level window.
          if (numberOfTR >= 2 && numberOfTD >= numberOfTR * 3)
          {
            DataRow[] bTmpRows = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<tr%'", tmpRows[i]["START_TAG_POSITION"], tmpRows[i]["END_TAG_POSITION"], Convert.ToInt32(tmpRows[i]["LEVEL"]) + 2), "ID ASC");
            // Row 0 is skipped; each later row gives a type, an effective date and, if present, a
            // cancellation date.
            for (int k = 1; k < bTmpRows.Length; k++)
            {
              DataRow[] tmpTDs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND START_TAG_NAME LIKE '<td%'", bTmpRows[k]["START_TAG_POSITION"], bTmpRows[k]["END_TAG_POSITION"], Convert.ToInt32(tmpRows[i]["LEVEL"]) + 2), "ID ASC");
              if (tmpTDs.Length != 0)
              {
                string nazev = this.GetTitle(tmpTDs[0], sourceOfPage).Trim();
                string datumUcinnosti = "";
                if (tmpTDs.Length > 1) datumUcinnosti = this.GetTitle(tmpTDs[1], sourceOfPage).Trim();
                string datumZruseni = "";
                if (tmpTDs.Length > 2) datumZruseni = this.GetTitle(tmpTDs[2], sourceOfPage).Trim();

                // Rows with a type and an effective date become registrace rows; other rows are
                // only checked by their index, 4 and 5, below.
                if (!nazev.Equals("") && !datumUcinnosti.Equals(""))
                {
                  // Uses the CZ699 flag left by ParseSubject, so ParseDPH must run after it for
                  // the same subject.
                  if (!skupinovaRegistrace)
                  {
                    rowRegistrace = registrace.NewRow();
                    rowRegistrace["ID"] = registraceID;
                    // Links to the last company row added, the one ParseSubject added for this
                    // subject.
                    rowRegistrace["ID_COMPANY"] = companyID - 1;
                    rowRegistrace["TYP_REGISTRACE"] = nazev;
                    if (!datumUcinnosti.Equals("")) rowRegistrace["DATUM_UCINNOSTI"] = datumUcinnosti;
                    if (!datumZruseni.Equals("")) rowRegistrace["DATUM_ZRUSENI"] = datumZruseni;

                    // A missing company row leaves PLATCE_DPH unchanged and the entry's DIC empty.
                    DataRow row = company.Rows.Find(companyID - 1);
                    // No cancellation date marks the company as payer; the overall state becomes
                    // 'V pořádku' when the stored unreliable status is 'NE' or empty.
                    if (datumZruseni.Equals(""))
                    {
                      platceDPH = true;

                      if (row != null)
                      {
                        row["PLATCE_DPH"] = "ANO";
                        if (row["NESPOLEHLIVY_PLATCE"].ToString().Equals("NE", StringComparison.OrdinalIgnoreCase) || row["NESPOLEHLIVY_PLATCE"].ToString().Equals("", StringComparison.OrdinalIgnoreCase)) row["CELKOVY_STAV"] = "V pořádku";
                      }
                    }
                    if (row != null)
                    {
                      rowRegistrace["DIC"] = row["DIC"];
                    }

                    registrace.Rows.Add(rowRegistrace);
                    registraceID++;
                  }
                  else
                  {
                    // For CZ699 the same entry is written once per row of the member range, and
                    // the DPH range is set to those registrace rows.
                    skupinovaRegistraceDPHFirstID = registraceID;

                    DataRow[] findedRows = company.Select(string.Format("ID >= {0} AND ID <= {1}", skupinovaRegistraceFirstID, skupinovaRegistraceLastID), "ID ASC");
                    foreach (DataRow addRow in findedRows)
                    {
                      rowRegistrace = registrace.NewRow();
                      rowRegistrace["ID"] = registraceID;
                      rowRegistrace["ID_COMPANY"] = addRow["ID"];
                      rowRegistrace["TYP_REGISTRACE"] = nazev;
                      if (!datumUcinnosti.Equals("")) rowRegistrace["DATUM_UCINNOSTI"] = datumUcinnosti;
                      if (!datumZruseni.Equals("")) rowRegistrace["DATUM_ZRUSENI"] = datumZruseni;

                      DataRow row = company.Rows.Find(addRow["ID"]);
                      if (datumZruseni.Equals(""))
                      {
                        if (row != null)
                        {
                          row["PLATCE_DPH"] = "ANO";
                          // Here the state changes only when the status is 'NE'
                          // (case-insensitive); an empty status leaves it unchanged.
                          if (row["NESPOLEHLIVY_PLATCE"].ToString().Equals("NE", StringComparison.OrdinalIgnoreCase)) row["CELKOVY_STAV"] = "V pořádku";
                        }
                      }
                      if (row != null)
                      {
                        rowRegistrace["DIC"] = row["DIC"];
                      }

                      registrace.Rows.Add(rowRegistrace);
                      registraceID++;
                    }

                    skupinovaRegistraceDPHLastID = registraceID - 1;
                  }
                }
                else if (k == 4)
                {
                  // The index-4 row's second cell is kept for the index-5 test; it is read only
                  // when that row lacked a type or an effective date.
                  if (tmpTDs.Length > 1) registraceDatum = this.GetTitle(tmpTDs[1], sourceOfPage).Trim();
                }
                else if (k == 5 && registraceDatum.Equals(constants.GetElementsByTagName("HeaderDPHReasonText")[0].InnerText, StringComparison.OrdinalIgnoreCase)
                  && !platceDPH)
                {
                  // The index-5 row's second cell goes into DIC_SKUPINOVE of the last company row,
                  // but only when the index-4 value equals the configured reason text and no
                  // registration without cancellation date was seen yet.
                  DataRow row = company.Rows.Find(companyID - 1);
                  if (row != null)
                  {
                    row["DIC_SKUPINOVE"] = this.GetTitle(tmpTDs[1], sourceOfPage).Trim();
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Zjistí kolik má daný nadtag TR potomků
    /// </summary>
    /// <param name="row">Rodičovský node</param>
    /// <param name="html">Zdrojová tabulka k vyhledávání</param>
    /// <returns>Počet</returns>
    public int GetNumberOfTR(DataRow row, DataTable html)
    {
      // Counts TR tags starting inside the element three to five levels below it. Example: an
      // element at level L containing table, tbody and tr in turn has the tr at L + 3 and counts
      // it; a tr directly inside a table at L + 1 sits at L + 2 and is not counted.
      DataRow[] tmpTRs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND LEVEL < {3} AND START_TAG_NAME LIKE '<tr%'", row["START_TAG_POSITION"], row["END_TAG_POSITION"], Convert.ToInt32(row["LEVEL"]) + 2, Convert.ToInt32(row["LEVEL"]) + 6), "ID ASC");
      return tmpTRs.Length;
    }

    /// <summary>
    /// Zjistí kolik má daný nadtag TD potomků
    /// </summary>
    /// <param name="row">Rodičovský node</param>
    /// <param name="html">Zdrojová tabulka k vyhledávání</param>
    /// <returns>Počet</returns>
    public int GetNumberOfTD(DataRow row, DataTable html)
    {
      // Same window for TD tags; '<td%' does not match '<th', so header rows built from th cells
      // add to the TR count but not the TD count.
      DataRow[] tmpTRs = html.Select(string.Format("START_TAG_POSITION >= {0} AND START_TAG_POSITION < {1} AND LEVEL > {2} AND LEVEL < {3} AND START_TAG_NAME LIKE '<td%'", row["START_TAG_POSITION"], row["END_TAG_POSITION"], Convert.ToInt32(row["LEVEL"]) + 2, Convert.ToInt32(row["LEVEL"]) + 6), "ID ASC");
      return tmpTRs.Length;
    }
  }
}
