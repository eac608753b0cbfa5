/*
 * Turns XML status, subject and bank-account responses into rows of in-memory DataTables.
 * RecordFunction's static methods each load one XML string with XmlDocument and flatten it into a
 * small table of string columns, handing nested parts on as OuterXml text so the next method can
 * parse them in turn. ParserXML consumes those rows: ParseStatus accepts or rejects a response by
 * its status code, ParseSubject adds one company row per subject and passes each account from
 * GetUcty to ParseUcet, which merges it into ucty. The tables and ID counters belong to the
 * instance and grow across calls, so one instance collects a whole batch.
 */
using MonitoringModules;
using System;
using System.Data;
using System.Xml;

namespace ADISREGParser
{
    /// <summary>
    /// Accumulates parsed results across calls; the constructor creates the tables empty and the
    /// code here only adds to or updates them, never clears them.
    /// </summary>
    public class ParserXML : IParserXML
    {
        private DataTables dataTables;

        private DataTable companyValue;
        private DataTable registraceValue;
        private DataTable uctyValue;
        /// <summary>
        /// Next ID to assign; companyID and uctyID start at 0 and rise by one per row added, so
        /// their IDs follow insertion order within one instance.
        /// </summary>
        private int companyID;
        private int registraceID;
        private int uctyID;

        public DataTable company
        {
            get { return companyValue; }
            set { companyValue = value; }
        }

        public DataTable registrace
        {
            get { return registraceValue; }
            set { registraceValue = value; }
        }

        public DataTable ucty
        {
            get { return uctyValue; }
            set { uctyValue = value; }
        }

        bool skupinovaRegistrace = false;
        int skupinovaRegistraceFirstID = -1;
        int skupinovaRegistraceLastID = -1;
        int skupinovaRegistraceDPHFirstID = -1;
        int skupinovaRegistraceDPHLastID = -1;


        public ParserXML()
        {
            company = DataTables.CreateCompanyDataTable();
            registrace = DataTables.CreateRegistraceDataTable();
            ucty = DataTables.CreateUctyDataTable();
            companyID = 0;
            registraceID = 0;
            uctyID = 0;
        }

        /// <summary>
        /// Takes a row whose "status" column holds the outer XML of a status element, as GetValues
        /// produces, and returns true only when its statusCode attribute converts to 0 or 1. An
        /// empty status string gives GetStatus an empty table, so the result is false.
        /// </summary>
        public bool ParseStatus(DataRow row)
        {
            DataTable tbStatus = RecordFunction.GetStatus(row["status"].ToString());
            if (tbStatus.Rows.Count > 0)
            {
                // GetStatus stores the code as a string, so it is converted before comparing; for
                // example "1" passes and "2" does not.
                if ((tbStatus.Rows[0]["statusCode"] != DBNull.Value) && (Convert.ToInt32(tbStatus.Rows[0]["statusCode"]) == 0 || Convert.ToInt32(tbStatus.Rows[0]["statusCode"]) == 1))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Expects a row shaped like GetSubjects output. The nespolehlivyPlatce value, compared
        /// ignoring case, picks one of three fillings: NENALEZEN marks the subject as not found,
        /// ANO records the publication date, NE marks it in order; any other value runs none of
        /// them, leaving ID and DIC unset. The bare dic gets a "CZ" prefix, e.g. "12345678" becomes
        /// "CZ12345678", and that prefixed value also keys the accounts.
        /// </summary>
        public void ParseSubject(DataRow row, string OriginalXML)
        {
            DataRow drCompany = null;
            skupinovaRegistrace = false;
            skupinovaRegistraceFirstID = -1;
            skupinovaRegistraceLastID = -1;

            drCompany = company.NewRow();
            if (row["nespolehlivyPlatce"].ToString().Equals("NENALEZEN", StringComparison.OrdinalIgnoreCase))
            {
                drCompany["ID"] = companyID;
                drCompany["DIC"] = "CZ" + row["dic"].ToString();
                drCompany["DIC_ORIGINAL"] = "CZ" + row["dic"].ToString();
                drCompany["NALEZENO"] = "NE";
                drCompany["CELKOVY_STAV"] = "Nespolehlivý plátce nenalezen";
                drCompany["DIC_JOIN"] = "CZ" + row["dic"].ToString();
            }
            else if (row["nespolehlivyPlatce"].ToString().Equals("ANO", StringComparison.OrdinalIgnoreCase))
            {
                drCompany["ID"] = companyID;
                drCompany["DIC"] = "CZ" + row["dic"].ToString();
                drCompany["DIC_ORIGINAL"] = "CZ" + row["dic"].ToString();
                drCompany["NALEZENO"] = "ANO";
                drCompany["CELKOVY_STAV"] = "Je nespolehlivý plátce";
                drCompany["NESPOLEHLIVY_PLATCE"] = "ANO";
                drCompany["NESPOLEHLIVY_PLATCE_OD"] = row["datumZverejneniNespolehlivosti"];
                drCompany["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = row["datumZverejneniNespolehlivosti"];
                DateTime datum = DateTime.Now;
                // TryParse uses the current culture; on success the date is reformatted, e.g. a
                // parsable "2015-03-02" gives "ANO (02.03.2015)", otherwise the raw text is kept,
                // as in "ANO (xyz)".
                if (DateTime.TryParse(row["datumZverejneniNespolehlivosti"].ToString(), out datum))
                    drCompany["NESPOLEHLIVY_PLATCE_TEXT"] = String.Format("{0} ({1:dd.MM.yyyy})", "ANO", datum);
                else
                    drCompany["NESPOLEHLIVY_PLATCE_TEXT"] = String.Format("{0} ({1})", "ANO", row["datumZverejneniNespolehlivosti"]);
                
                drCompany["DIC_JOIN"] = "CZ" + row["dic"].ToString();
            }
            else if (row["nespolehlivyPlatce"].ToString().Equals("NE", StringComparison.OrdinalIgnoreCase))
            {
                drCompany["ID"] = companyID;
                drCompany["DIC"] = "CZ" + row["dic"].ToString();
                drCompany["DIC_ORIGINAL"] = "CZ" + row["dic"].ToString();
                drCompany["NALEZENO"] = "ANO";
                drCompany["CELKOVY_STAV"] = "V pořádku";
                drCompany["NESPOLEHLIVY_PLATCE"] = "NE";
                drCompany["NESPOLEHLIVY_PLATCE_TEXT"] = "NE";
                drCompany["DIC_JOIN"] = "CZ" + row["dic"].ToString();
            }

            // Accounts are parsed before the company row is added and before companyID moves on,
            // so each account gets the same ID as this company row. An empty zverejneneUcty string
            // yields no account rows.
            using (DataTable tbUcty = RecordFunction.GetUcty(row["zverejneneUcty"].ToString()))
            {
                foreach (DataRow drUcty in tbUcty.Rows)
                {
                    // The DIC is read back from the company row, so accounts carry exactly the
                    // prefixed value; when no branch set it, the DBNull converts to an empty
                    // string.
                    ParseUcet(drUcty, companyID, drCompany["DIC"].ToString());
                }
            }

            drCompany["ORIGINAL_XML"] = OriginalXML;

            company.Rows.Add(drCompany);
            // Incrementing only after Rows.Add keeps the ID given to the accounts equal to the
            // row's ID, and leaves the counter unchanged if the add throws.
            companyID++;
        }

        /// <summary>
        /// Merges one GetUcty row into ucty for the given company. Rows are matched on DIC plus the
        /// space-free account text, so the same account listed twice for one DIC, or reported again
        /// in a later call, updates the existing row instead of adding another.
        /// </summary>
        public void ParseUcet(DataRow row, int CompanyID, string DIC)
        {
            // Spaces are removed in the source row itself before the lookup, so "19-123 456/0800"
            // and "19-123456/0800" map to the same key.
            row["ucet"] = row["ucet"].ToString().Replace(" ", "");
            row["predcisli"] = row["predcisli"].ToString().Replace(" ", "");
            row["cislo"] = row["cislo"].ToString().Replace(" ", "");
            row["kodBanky"] = row["kodBanky"].ToString().Replace(" ", "");

            // Rows.Find matches the values against ucty's primary key columns in order, so that
            // key must be DIC followed by the account column; Find throws when the table has no
            // primary key.
            DataRow row1 = ucty.Rows.Find(new object[] { DIC, row["ucet"].ToString() });
            if (row1 == null)
            {
                row1 = ucty.NewRow();
                row1["ID"] = uctyID;
                row1["ID_COMPANY"] = CompanyID;
                row1["DIC"] = DIC;
                row1["PREDCISLI"] = row["predcisli"];
                row1["CISLO"] = row["cislo"];
                row1["KODBANKY"] = row["kodBanky"];
                row1["DATUMZVEREJNENI"] = row["datumZverejneni"];
                row1["UCET"] = row["ucet"];
                // An empty end date stays DBNull instead of being stored as "", so a newly
                // published account has no end date.
                if ((row["datumZverejneniUkonceni"] != DBNull.Value) && (!row["datumZverejneniUkonceni"].ToString().Equals("")))
                    row1["DATUMZVEREJNENIUKONCENI"] = row["datumZverejneniUkonceni"];
                ucty.Rows.Add(row1);
                uctyID++;
            }
            else
            {
                // GetUcty stores missing attributes as "", so Equals("") tests for absence. When
                // the incoming entry has no end date but the stored one does, the account counts
                // as open again: stored end "2020-01-01" with incoming "" is cleared to DBNull.
                // When the incoming entry has an end date, it overwrites the stored one. In both
                // cases a non-empty incoming start date replaces the stored one; an incoming entry
                // without an end date over an open stored account changes nothing.
                if (row["datumZverejneniUkonceni"].Equals("") && (row1["DATUMZVEREJNENIUKONCENI"] != DBNull.Value) && (row1["DATUMZVEREJNENIUKONCENI"].ToString().Length > 0))
                {
                    if (!row["datumZverejneni"].Equals(""))
                        row1["DATUMZVEREJNENI"] = row["datumZverejneni"];
                    row1["DATUMZVEREJNENIUKONCENI"] = DBNull.Value;
                }
                else if (!row["datumZverejneniUkonceni"].Equals(""))
                {
                    if (!row["datumZverejneni"].Equals(""))
                        row1["DATUMZVEREJNENI"] = row["datumZverejneni"];
                    if (!row["datumZverejneniUkonceni"].Equals(""))
                        row1["DATUMZVEREJNENIUKONCENI"] = row["datumZverejneniUkonceni"];
                }
            }
        }

    }

    /// <summary>
    /// Static helpers, each turning one XML string into a DataTable of string columns; an empty
    /// string returns the table with its columns and no rows, while malformed XML makes LoadXml
    /// throw XmlException.
    /// </summary>
    class RecordFunction
    {
        public static DataTable GetValues(string XML)
        {
            DataTable tbValues = new DataTable();
            tbValues.Columns.Add("status");
            tbValues.Columns.Add("statusPlatceDPH");

            if (XML.Length > 0)
            {
                XmlDocument dcXML = new XmlDocument();
                dcXML.LoadXml(XML);
                // Navigation is by position: the document's second child node, then that node's
                // second child, whose children are scanned for response elements. A document with
                // fewer nodes at either level fails here with an exception.
                foreach (XmlNode node in dcXML.ChildNodes[1].ChildNodes[1].ChildNodes)
                {
                    if (node.Name.Equals("statusNespolehlivyPlatceResponse", StringComparison.InvariantCultureIgnoreCase))
                    {
                        String statusNP = "";
                        String statusPlatceDPH = "";

                        // The status text is remembered across siblings and a row is added at each
                        // statusPlatceDPH, so each row pairs it with the nearest preceding status
                        // in the same response; one with no status before it gets "".
                        foreach (XmlNode itemNode in node.ChildNodes)
                        {
                            if (itemNode.Name.Equals("status", StringComparison.InvariantCultureIgnoreCase))
                            {
                                statusNP = itemNode.OuterXml;
                            }
                            else if (itemNode.Name.Equals("statusPlatceDPH", StringComparison.InvariantCultureIgnoreCase))
                            {
                                statusPlatceDPH = itemNode.OuterXml;
                                tbValues.Rows.Add(new object[] { statusNP, statusPlatceDPH });
                            }
                        }
                    }
                }
            }
            return tbValues;
        }

        /// <summary>
        /// Reads three attributes of the document's first node, which is the element itself when
        /// XML is an element's OuterXml as GetValues produces. Missing attributes stay "", and
        /// non-empty input always yields exactly one row.
        /// </summary>
        public static DataTable GetStatus(String XML)
        {
            DataTable tbNode = new DataTable();
            tbNode.Columns.Add("odpovedGenerovana");
            tbNode.Columns.Add("statusCode");
            tbNode.Columns.Add("statusText");

            if (XML.Length > 0)
            {
                XmlDocument dcXML = new XmlDocument();
                dcXML.LoadXml(XML);
                String odpovedGenerovana = "";
                String statusCode = "";
                String statusText = "";
                foreach (XmlAttribute attribute in dcXML.FirstChild.Attributes)
                {
                    if (attribute.Name.Equals("odpovedGenerovana", StringComparison.InvariantCultureIgnoreCase))
                    {
                        odpovedGenerovana = attribute.Value;
                    }
                    else if (attribute.Name.Equals("statusCode", StringComparison.InvariantCultureIgnoreCase))
                    {
                        statusCode = attribute.Value;
                    }
                    else if (attribute.Name.Equals("statusText", StringComparison.InvariantCultureIgnoreCase))
                    {
                        statusText = attribute.Value;
                    }
                }
                tbNode.Rows.Add(new object[] { odpovedGenerovana, statusCode, statusText });
            }
            return tbNode;
        }

        /// <summary>
        /// Same pattern for a subject element: four attributes plus the zverejneneUcty child, kept
        /// as OuterXml for GetUcty. If a matching attribute or child appears more than once, the
        /// last one wins; non-empty input yields one row.
        /// </summary>
        public static DataTable GetSubjects(String XML)
        {
            DataTable tbNode = new DataTable();
            tbNode.Columns.Add("zverejneneUcty");
            tbNode.Columns.Add("dic");
            tbNode.Columns.Add("nespolehlivyPlatce");
            tbNode.Columns.Add("datumZverejneniNespolehlivosti");
            tbNode.Columns.Add("cisloFU");

            if (XML.Length > 0)
            {
                XmlDocument dcXML = new XmlDocument();
                dcXML.LoadXml(XML);
                String zverejneneUcty = "";
                String dic = "";
                String nespolehlivyPlatce = "";
                String datumZverejneniNespolehlivosti = "";
                String cisloFU = "";
                foreach (XmlAttribute attribute in dcXML.FirstChild.Attributes)
                {
                    if (attribute.Name.Equals("dic", StringComparison.InvariantCultureIgnoreCase))
                    {
                        dic = attribute.Value;
                    }
                    else if (attribute.Name.Equals("nespolehlivyPlatce", StringComparison.InvariantCultureIgnoreCase))
                    {
                        nespolehlivyPlatce = attribute.Value;
                    }
                    else if (attribute.Name.Equals("datumZverejneniNespolehlivosti", StringComparison.InvariantCultureIgnoreCase))
                    {
                        datumZverejneniNespolehlivosti = attribute.Value;
                    }
                    else if (attribute.Name.Equals("cisloFU", StringComparison.InvariantCultureIgnoreCase))
                    {
                        cisloFU = attribute.Value;
                    }
                }

                foreach (XmlNode node in dcXML.FirstChild.ChildNodes)
                {
                    if (node.Name.Equals("zverejneneUcty", StringComparison.InvariantCultureIgnoreCase))
                    {
                        zverejneneUcty = node.OuterXml;
                    }
                }

                tbNode.Rows.Add(new object[] { zverejneneUcty, dic, nespolehlivyPlatce, datumZverejneniNespolehlivosti, cisloFU });
            }
            return tbNode;
        }

        /// <summary>
        /// Produces account rows from a zverejneneUcty fragment: the date attributes come from each
        /// ucet element, the account parts from its standardniUcet or nestandardniUcet child.
        /// </summary>
        public static DataTable GetUcty(String XML)
        {
            DataTable tbNode = new DataTable();
            tbNode.Columns.Add("predcisli");
            tbNode.Columns.Add("cislo");
            tbNode.Columns.Add("kodBanky");
            tbNode.Columns.Add("datumZverejneni");
            tbNode.Columns.Add("datumZverejneniUkonceni");
            tbNode.Columns.Add("ucet");

            if (XML.Length > 0)
            {
                XmlDocument dcXML = new XmlDocument();
                dcXML.LoadXml(XML);
                foreach (XmlNode node in dcXML.FirstChild.ChildNodes)
                {
                    if (node.Name.Equals("ucet", StringComparison.InvariantCultureIgnoreCase))
                    {
                        String predcisli = "";
                        String cislo = "";
                        String kodBanky = "";
                        String datumZverejneni = "";
                        String datumZverejneniUkonceni = "";
                        String ucet = "";

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            if (attribute.Name.Equals("datumZverejneni", StringComparison.InvariantCultureIgnoreCase))
                            {
                                datumZverejneni = attribute.Value;
                            }
                            else if (attribute.Name.Equals("datumZverejneniUkonceni", StringComparison.InvariantCultureIgnoreCase))
                            {
                                datumZverejneniUkonceni = attribute.Value;
                            }
                        }
                        // The part variables are reset per ucet element, but a row is added inside
                        // this loop, so each child node of ucet yields a row carrying the parts
                        // gathered so far.
                        foreach (XmlNode itemNode in node.ChildNodes)
                        {
                            if (itemNode.Name.Equals("standardniUcet", StringComparison.InvariantCultureIgnoreCase))
                            {
                                foreach (XmlAttribute attribute in itemNode.Attributes)
                                {
                                    if (attribute.Name.Equals("predcisli", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        predcisli = attribute.Value;

                                    }
                                    else if (attribute.Name.Equals("cislo", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        cislo = attribute.Value;
                                    }
                                    else if (attribute.Name.Equals("kodBanky", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        kodBanky = attribute.Value;
                                    }
                                }
                            }
                            else if (itemNode.Name.Equals("nestandardniUcet", StringComparison.InvariantCultureIgnoreCase))
                            {
                                foreach (XmlAttribute attribute in itemNode.Attributes)
                                {
                                    if (attribute.Name.Equals("cislo", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        cislo = attribute.Value;

                                    }
                                }
                            }
                            // Separators are added only next to non-empty parts: predcisli "19",
                            // cislo "123456789" and kodBanky "0800" give "19-123456789/0800",
                            // while a nestandardniUcet with only cislo "ABC1" gives "ABC1".
                            ucet = String.Format(@"{0}{1}{2}{3}{4}", predcisli, predcisli.Length > 0 ? "-" : "", cislo, kodBanky.Length > 0 ? "/" : "", kodBanky);
                            tbNode.Rows.Add(new object[] { predcisli, cislo, kodBanky, datumZverejneni, datumZverejneniUkonceni, ucet });
                        }
                    }
                }
            }
            return tbNode;
        }
    }
}
