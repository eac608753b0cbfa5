/*
 * Queries a remote register for a list of DIC values in one of two ways. MainCyclus drives an HTML
 * form, and MainCyclusXML sends a single SOAP request. Each downloaded response is saved under
 * DataFolder next to a .header file that holds MD5 digests and RSA-encrypted copies of them. The
 * response is then passed to the parser objects. The HTML path needs a form action and a
 * javax.faces.ViewState value: CreateURL either gets them from GetViewStateAndAction followed by
 * SetNumberOfDIC, or reuses the previous pair, using DownloadError, LastVals and LastDICCount as
 * shared state. In recovery mode, both paths read a saved file instead of downloading.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using MonitoringModules;
using System.Net;
using System.IO;
using System.Data;
using System.Xml;
using System.Text.RegularExpressions;
using System.Threading;
using System.Security.Cryptography;
using System.Configuration;

namespace ADISREGParser
{
    [Serializable]
    public class Control : IControl
    {
        /// <summary>
        /// Suffix appended to every string encrypted for the header file. CreateHeaderFile throws
        /// if it is empty, so the constructor must receive a non-empty value.
        /// </summary>
        private string FLAG;

        /// <summary>
        /// Replaced with a new Parser over the input list on each MainCyclus call. Its
        /// SourceResponse is read by CreateHeaderFile and closed afterwards.
        /// </summary>
        public IParser parser
        {
            get;
            set;
        }

        public IParserXML parserXML
        {
            get;
            set;
        }

        /// <summary>
        /// Loaded in the constructor. MainCyclus reads the first NameOfMainElementTag, OmmitedTag,
        /// SeparatorTag, HeaderSubjectText and HeaderDICNotFoundStartText elements. If any is
        /// missing, the indexer returns null and the lookup throws NullReferenceException.
        /// </summary>
        public XmlDocument constants {
            get;
            set;
        }

        /// <summary>
        /// Must be set before either main cycle downloads. Files are created with
        /// FileMode.CreateNew, so a run fails if a file with the same timestamped name already
        /// exists.
        /// </summary>
        public string DataFolder { get; set; }

        /// <summary>
        /// Path of the most recently saved response, overwritten on every download.
        /// </summary>
        public string DataFilePath { get; set; }

        public string AdisURL { get; set; }

        public string AssemblyPath { get; set; }

        // Roots of the register's HTML form and of its SOAP service (app.config keys AdisRegURL, AdisRwsURL),
        // read once, before the first request.
        static readonly string AdisRegRoot = ConfigurationManager.AppSettings["AdisRegURL"] ?? "http://adisreg.mfcr.cz";
        static readonly string AdisRwsRoot = ConfigurationManager.AppSettings["AdisRwsURL"] ?? "https://adisrws.mfcr.cz";

        /// <summary>
        /// Values being queried, assigned on each non-recovery run. CreateURL and SetNumberOfDIC
        /// read it for the row count and the form fields, so it must be set before they are called.
        /// </summary>
        private ArrayList DIC
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true before parsing and cleared only after a title section parses. A failed
        /// parse, or a page with no titles, therefore makes the next CreateURL open a fresh form
        /// session.
        /// </summary>
        bool DownloadError = false;
        /// <summary>
        /// LastDICCount and LastVals record the last HTML download. CreateURL reuses LastVals[2]
        /// and LastVals[3] (the action and ViewState) only when the count matches and the previous
        /// parse succeeded.
        /// </summary>
        int LastDICCount = 0;
        string[] LastVals = null;

        /// <summary>
        /// AssemblyPath is the folder holding both the constants XML and PublicKey.keystore.
        /// </summary>
        public Control(string AssemblyPath, string FLAG)
        {
            this.FLAG = FLAG;
            FLAG = "";

            this.AssemblyPath = AssemblyPath;
            constants = new XmlDocument();
            constants.Load(Path.Combine(AssemblyPath, "ADISREGParserConstats.xml"));
        }

        public void MainCyclus(ArrayList inputDIC, bool Recovery, string RecoveryPath) {
            string sourcecode = "";
            // Created before the recovery branch because the parsing below needs it in both modes.
            parser = new Parser(inputDIC);

            if (Recovery) {
                using (StreamReader reader = new StreamReader(new FileStream(RecoveryPath, FileMode.Open, FileAccess.Read), Encoding.UTF8)) {
                    sourcecode = reader.ReadToEnd();
                }
            } else {
                DIC = inputDIC;

                // vals[0] is the host root and vals[2] the form action path, so URL is their
                // concatenation. vals[1] is the POST body.
                string[] vals = CreateURL();
                string URL = vals[0] + vals[2];
                string POST = vals[1];

                AdisURL = URL;

                sourcecode = parser.GetSourceOfPage(URL, POST);
                // Stored only after the request returns, so an exception in GetSourceOfPage leaves
                // the earlier values in place for the next reuse check.
                LastVals = vals;
                LastDICCount = DIC.Count;

                //ViewExpiredException
                if (sourcecode.IndexOf("org.apache.myfaces.shared_impl.util.ViewExpiredException") > -1) Console.WriteLine("!!! --- ViewExpiredException --- !!!");

                // An empty response writes no data or header file, but execution still falls
                // through to closing the response and parsing.
                if (sourcecode.Length > 0) {
                    DataFilePath = string.Format(@"{0}\{1}{2:yyyMMdd_HHmmss_fff}.html", new object[] { 
                            DataFolder,
                            "ADIS_HTML_",
                            DateTime.Now
                        });
                    string strDataFileHeaderPath = string.Format(@"{0}\{1}{2:yyyMMdd_HHmmss_fff}.header", new object[] { 
                            DataFolder,
                            "ADIS_HTML_",
                            DateTime.Now
                        });

                    using (StreamWriter writer = new StreamWriter(new FileStream(DataFilePath, FileMode.CreateNew, FileAccess.Write), Encoding.UTF8)) {
                        writer.Write(sourcecode);
                    }
                        
                    //Create header file.
                    CreateHeaderFile(URL, "", DataFilePath, strDataFileHeaderPath, parser.SourceResponse);
                }

                // Closed only after CreateHeaderFile has read the headers and LastModified from
                // it.
                parser.SourceResponse.Close();
                parser.SourceResponse = null;
                GC.Collect();
            }

            DownloadError = true;
            DataTable HTMLStucture = parser.GetHTMLStucture(sourcecode);
            // Each element whose tag equals NameOfMainElementTag starts one result section.
            // Ordering by ID keeps document order.
            DataRow[] TitleRows = HTMLStucture.Select(string.Format("START_TAG_NAME = '{0}'", constants.GetElementsByTagName("NameOfMainElementTag")[0].InnerText), "ID ASC");
            for (int i = 0; i < TitleRows.Length; i++) {
                DataRow[] DCHRows = null;
                // A section's children are the rows two levels below its title and before the next
                // title. For example, a title at ID 10, LEVEL 3, with the next title at ID 50,
                // selects rows with 10 < ID < 50 and LEVEL 5, excluding OmmitedTag rows.
                if (i < (TitleRows.Length - 1)) {
                    DCHRows = HTMLStucture.Select(string.Format("ID > {0} AND ID < {1} AND LEVEL = {2} AND START_TAG_NAME <> '{3}'", new object[] { TitleRows[i]["ID"], TitleRows[i + 1]["ID"], (int.Parse(TitleRows[i]["LEVEL"].ToString()) + 2).ToString(), constants.GetElementsByTagName("OmmitedTag")[0].InnerText }), "ID ASC");
                }
                else {
                    // The last section has no upper bound, so it takes every later row at that
                    // level.
                    DCHRows = HTMLStucture.Select(string.Format("ID > {0} AND LEVEL = {1} AND START_TAG_NAME <> '{2}'", new object[] { TitleRows[i]["ID"], (int.Parse(TitleRows[i]["LEVEL"].ToString()) + 2).ToString(), constants.GetElementsByTagName("OmmitedTag")[0].InnerText }), "ID ASC");
                }

                // Looks for separator tags at any level within the ID span of the section's
                // children. DCHRows must be non-empty, or indexing [0] throws.
                DataRow[] SubjectRows = HTMLStucture.Select(string.Format("ID >= {0} AND ID <= {1} AND START_TAG_NAME LIKE '{2}%'", DCHRows[0]["ID"], DCHRows[DCHRows.Length - 1]["ID"], constants.GetElementsByTagName("SeparatorTag")[0].InnerText), "ID ASC");

                DataRow[] DCHRowsChunk1 = null;
                DataRow[] DCHRowsChunk2 = null;
                // With a separator present, children before the first separator form chunk 1 and
                // those after it form chunk 2. Later separators do not split the section further.
                if (SubjectRows.Length > 0) {
                    DCHRowsChunk1 = HTMLStucture.Select(string.Format("ID >= {0} AND ID < {1} AND LEVEL = {2} AND START_TAG_NAME <> '{3}'", new object[] { DCHRows[0]["ID"], SubjectRows[0]["ID"], DCHRows[0]["LEVEL"], constants.GetElementsByTagName("OmmitedTag")[0].InnerText }), "ID ASC");
                    DCHRowsChunk2 = HTMLStucture.Select(string.Format("ID > {0} AND ID <= {1} AND LEVEL = {2} AND START_TAG_NAME <> '{3}'", new object[] { SubjectRows[0]["ID"], DCHRows[DCHRows.Length - 1]["ID"], DCHRows[0]["LEVEL"], constants.GetElementsByTagName("OmmitedTag")[0].InnerText }), "ID ASC");
                }
                else {
                    DCHRowsChunk1 = DCHRows;
                }

                // The first child's title chooses the parser. If it equals HeaderSubjectText or
                // contains HeaderDICNotFoundStartText (both compared case-insensitively), the
                // chunk is subject data; otherwise it is DPH data.
                if (parser.GetTitle(DCHRowsChunk1[0], sourcecode).Equals(constants.GetElementsByTagName("HeaderSubjectText")[0].InnerText, StringComparison.OrdinalIgnoreCase) || parser.GetTitle(DCHRowsChunk1[0], sourcecode).IndexOf(constants.GetElementsByTagName("HeaderDICNotFoundStartText")[0].InnerText, StringComparison.OrdinalIgnoreCase) >= 0) {
                    parser.ParseSubject(DCHRowsChunk1, HTMLStucture, sourcecode, constants);
                }
                else {
                    parser.ParseDPH(DCHRowsChunk1, HTMLStucture, sourcecode, constants);
                }

                // The part after a separator is always parsed as DPH data.
                if (DCHRowsChunk2 != null) {
                    parser.ParseDPH(DCHRowsChunk2, HTMLStucture, sourcecode, constants);
                }
                DownloadError = false;
            }
        }

        /// <summary>
        /// SOAP counterpart of MainCyclus: sends all DIC values in one envelope, saves the reply as
        /// XML with a header file, and passes each returned record to a new ParserXML. In recovery
        /// mode, the XML file at RecoveryPath is loaded instead.
        /// </summary>
        public void MainCyclusXML(ArrayList inputDIC, bool Recovery, string RecoveryPath) {
            // Read XML
            XmlDocument XMLDoc = new XmlDocument();

            parserXML = new ParserXML();
            
            if (Recovery) {
                XMLDoc.Load(RecoveryPath);
            }
            else {

                DIC = inputDIC;

                XmlDocument soapEnvelopeXml = new XmlDocument();

                String dics = "";
                // Each value becomes one dic element; for example, {"A","B"} produces
                // <dic>A</dic><dic>B</dic>.
                foreach (String inputDIC2 in inputDIC) {
                    dics = dics + "<dic>" + inputDIC2 + "</dic>";
                }
                  

                soapEnvelopeXml.InnerXml = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body><StatusNespolehlivyPlatceRequest xmlns=\"http://adis.mfcr.cz/rozhraniCRPDPH/\">" + dics + "</StatusNespolehlivyPlatceRequest></soapenv:Body></soapenv:Envelope>";

                // Nchyba counts attempts, and a Bad Gateway reply waits 15 s before retrying, so
                // at most three requests are sent. The exception raised on the fourth pass is not
                // a WebException, so the catch rethrows it.
                int Nchyba = 0;
                int Ndisconnect = 0;
                while (true) {
                    try {
                        Nchyba++;
                        if (Nchyba == 4) {
                            throw new Exception("Nelze kontaktovat server adisrws.mfcr.cz. Prosím zkontrolujte dostupnost. (Chyba Bad gateway.)");
                        }

                        string URL = AdisRwsRoot + "/dpr/axis2/services/rozhraniCRPDPH.rozhraniCRPDPHSOAP";

                        object[] ret = Communication.Downloader.ConnectAndDownloadSoap(URL, soapEnvelopeXml);
                        string source = (string)ret[0];
                        XMLDoc.LoadXml(source);

                        DataFilePath = string.Format(@"{0}\{1}{2:yyyMMdd_HHmmss_fff}.xml", new object[] { 
                                DataFolder,
                                "ADIS_XML_",
                                DateTime.Now
                            });
                        string strDataFileHeaderPath = string.Format(@"{0}\{1}{2:yyyMMdd_HHmmss_fff}.header", new object[] { 
                                DataFolder,
                                "ADIS_XML_",
                                DateTime.Now
                            });

                        XMLDoc.Save(DataFilePath);

                        //Create header file.
                        CreateHeaderFile(URL, soapEnvelopeXml.OuterXml, DataFilePath, strDataFileHeaderPath, (HttpWebResponse)ret[1]);

                        ((HttpWebResponse)ret[1]).Close();
                        ret[1] = null;
                        GC.Collect();
                    }
                    catch (Exception ex3) {
                        WebException exWeb = (ex3) as WebException;
                        // Only an HTTP 502 that carries a response is retried; every other failure
                        // propagates.
                        if (exWeb != null && exWeb.Response != null && ((HttpWebResponse)exWeb.Response).StatusCode == HttpStatusCode.BadGateway) {
                            if (Nchyba == 4) {
                                throw exWeb;
                            }
                            Thread.Sleep(15000);
                            continue;
                        }
                        else {
                            throw ex3;
                        }
                    }

                    // Reached only after the reply has been downloaded, saved and given its header
                    // file.
                    break;
                }
            }

            // Parse values of DICcs.
            using (DataTable values = RecordFunction.GetValues(XMLDoc.InnerXml)) {
                // Rows for which ParseStatus returns true have their statusPlatceDPH field
                // expanded into subject rows. Each subject row is passed with the first two column
                // values of its record concatenated.
                foreach (DataRow valueRow in values.Rows) {
                    if (parserXML.ParseStatus(valueRow)) {
                        using (DataTable subject = RecordFunction.GetSubjects(valueRow["statusPlatceDPH"].ToString())) {
                            foreach (DataRow subjectRow in subject.Rows) {
                                parserXML.ParseSubject(subjectRow, valueRow[0].ToString() + valueRow[1].ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns [0] the host root, [1] the POST body, [2] the form action path and [3] the
        /// ViewState. With an empty DIC list, only [0] is set and the rest stay null.
        /// </summary>
        public string[] CreateURL()
        {
            string[] outputValues = new string[4];
            outputValues[0] = AdisRegRoot;
            if (DIC.Count > 0)
            {
                string ActionRequest;
                string ViewStateRequest;
                if (!DownloadError && LastVals != null && LastDICCount == DIC.Count) {
                    ActionRequest = LastVals[2];
                    ViewStateRequest = LastVals[3];
                }
                else {
                    // A fresh session first clears cookies, then loads the form and resizes it to
                    // DIC.Count rows. An empty ViewState from the resize repeats both steps, for
                    // up to three rounds before throwing.
                    Communication.Downloader.httpCookie = null;

                    int iChyba = 0;
                    while (true) {
                        iChyba++;

                        string[] GetViewStateActionValue = GetViewStateAndAction();
                        string[] SetNumberOfDICActionValue = SetNumberOfDIC(GetViewStateActionValue[0], GetViewStateActionValue[1]);

                        Console.WriteLine(string.Format("GetViewState ViewState: {0}", GetViewStateActionValue[1]));
                        Console.WriteLine(string.Format("SetNumberOfDic ViewState: {0}", SetNumberOfDICActionValue[1]));

                        if (SetNumberOfDICActionValue[1].Length > 0) {
                            ActionRequest = SetNumberOfDICActionValue[0];
                            ViewStateRequest = SetNumberOfDICActionValue[1];
                            break;
                        }
                        else {
                            if (iChyba == 3) {
                                throw new Exception("Nelze kontaktovat server adisreg.mfcr.cz. Prosím zkontrolujte dostupnost. Cannot read viewState");
                            }
                            else {
                                continue;
                            }
                        }
                    }
                }

                outputValues[2] = ActionRequest;
                outputValues[3] = ViewStateRequest;

                string POSTvalues = "";
                // Builds one numbered field per value. For example, {"A", null} gives
                // form:dt:0:inputDic=A&form:dt:1:inputDic=, because a null entry concatenates as
                // empty.
                for (int i = 0; i < DIC.Count; i++) {
                    if (POSTvalues.Length > 0) POSTvalues += "&";
                    POSTvalues += "form:dt:" + i.ToString() + ":inputDic=" + ((DIC[i]!=null)?DIC[i].ToString():null);
                }

                POSTvalues += string.Format("&form:hledej=Hledej  &autoScroll=0,0&form:nespolehlivost=0&form:pocet_radek={0}&form_SUBMIT=1&form:_idcl=&form:_link_hidden_=&javax.faces.ViewState={1}", DIC.Count, ViewStateRequest);

                outputValues[1] = POSTvalues;
            }
            return outputValues;
        }

        /// <summary>
        /// Loads the form page with an empty POST string and scans every input and form tag for
        /// name, value and action attributes. The value of the input named javax.faces.ViewState
        /// becomes [1] (empty if none is found). The last action found becomes [0] (null if none).
        /// </summary>
        public string[] GetViewStateAndAction()
        {
            string[] outputValues = new string[2];
            string viewStateValue = "";

            object[] ret = ((Communication.Downloader.ConnectAndDownloadURL(AdisRegRoot + "/adistc/DphReg?ZPRAC=FDPHI1", "")) as object[]);

            string inputValues = (string)ret[0];
            MatchCollection mc = Regex.Matches(inputValues, "<(input|form)(.*?)>", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
            foreach (Match m in mc) {
                string name = "";
                Match match = Regex.Match(m.Value, "name=\"(.*?)\"", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
                // Strips the name=" prefix and the closing quote: name="abc" is 10 characters, so
                // Substring(6, 3) gives abc. The value and action lines use 7 and 8 in the same
                // way.
                if (match != null && match.Value.Length > 0)
                    name = match.Value.Substring(6, match.Value.Length - 7);

                string value = "";
                match = Regex.Match(m.Value, "value=\"(.*?)\"", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
                if (match != null && match.Value.Length > 0)
                    value = match.Value.Substring(7, match.Value.Length - 8);

                string action = "";
                match = Regex.Match(m.Value, "action=\"(.*?)\"", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
                if (match != null && match.Value.Length > 0)
                    action = match.Value.Substring(8, match.Value.Length - 9);

                if (name.Equals("javax.faces.ViewState", StringComparison.InvariantCultureIgnoreCase)) {
                    viewStateValue = value;
                }
                if (action.Length > 0) {
                    outputValues[0] = action;
                }
            }
            // Fixed 3 s pause before the caller's next request.
            System.Threading.Thread.Sleep(3000);

            outputValues[1] = viewStateValue;
            return outputValues;
        }

        /// <summary>
        /// Posts the form back to its action with pocet_radek set to DIC.Count and the current
        /// ViewState. It then reads the new action and ViewState from the reply, using the same tag
        /// scan as GetViewStateAndAction.
        /// </summary>
        public string[] SetNumberOfDIC(string ActionRequest, string ViewStateRequest)
        {
            string[] outputValues = new string[2];
            string viewStateValue = "";

            object[] ret = (( Communication.Downloader.ConnectAndDownloadURL(AdisRegRoot + ActionRequest, string.Format("form:dt:0:inputDic=&form:dt:1:inputDic=&autoScroll=&form:nespolehlivost=0&form:pocet_radek={0}&form:_idJsp58=Zobraz&form_SUBMIT=1&form:_idcl=&form:_link_hidden_=&javax.faces.ViewState={1}", DIC.Count, ViewStateRequest))) as object[]);
            string inputValues = (string)ret[0];

            viewStateValue = "";

            MatchCollection mc = Regex.Matches(inputValues, "<(input|form)(.*?)>", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
            foreach (Match m in mc) {
                string name = "";
                Match match = Regex.Match(m.Value, "name=\"(.*?)\"", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
                if (match != null && match.Value.Length > 0)
                    name = match.Value.Substring(6, match.Value.Length - 7);

                string value = "";
                match = Regex.Match(m.Value, "value=\"(.*?)\"", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
                if (match != null && match.Value.Length > 0)
                    value = match.Value.Substring(7, match.Value.Length - 8);

                string action = "";
                match = Regex.Match(m.Value, "action=\"(.*?)\"", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
                if (match != null && match.Value.Length > 0)
                    action = match.Value.Substring(8, match.Value.Length - 9);

                if (name.Equals("javax.faces.ViewState", StringComparison.InvariantCultureIgnoreCase)) {
                    viewStateValue = value;
                }
                if (action.Length > 0) {
                    outputValues[0] = action;
                }
            }

            // The pause grows with the row count; for example, 5 values wait 5*1000+2000 = 7000
            // ms.
            System.Threading.Thread.Sleep(DIC.Count * 1000 + 2000);

            outputValues[1] = viewStateValue;

            return outputValues;
        }

        /// <summary>
        /// Writes an INI-style companion file containing the request URL and POST body, every
        /// response header, and MD5 digests of the data file, of the headers and of the three
        /// values combined. Each digest is followed by its RSA-encrypted copy. Must run after the
        /// data file is fully written and before the response is closed.
        /// </summary>
        private void CreateHeaderFile(string URL, string POST, string DataFilePath, string DataFilePathHeader, HttpWebResponse response) {
            if (FLAG.Length.Equals(0)) throw new Exception("Parser.Control error. Flag is not set.");
            string md5OfFile = "";

            using (MD5 md5 = MD5.Create()) {
                using (FileStream stream = File.OpenRead(DataFilePath)) {
                    // BitConverter produces dash-separated uppercase hex such as 0A-1B. Removing
                    // dashes and lowering case gives 0a1b, the form used for every digest here.
                    md5OfFile = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
                }
            }

            using (StreamWriter writer = new StreamWriter(new FileStream(DataFilePathHeader, FileMode.CreateNew, FileAccess.Write), Encoding.UTF8)) {

                string keystore = Path.Combine(AssemblyPath, "PublicKey.keystore");

                writer.WriteLine("[Request]");
                writer.WriteLine(string.Format("URL={0}", URL));
                writer.WriteLine(string.Format("POST={0}", POST));
                writer.WriteLine("");
                writer.WriteLine("[ResponseHeader]");
                string allHeaders = "";
                for (int i = 0; i < response.Headers.Count; i++) {
                    // Header lines are joined with \n and no trailing newline before hashing, so
                    // the digest depends on header order and exact text.
                    if (i > 0) allHeaders += "\n";
                    string header = string.Format("{0}={1}", response.Headers.Keys[i], response.Headers[i]);
                    writer.WriteLine(header);
                    allHeaders += header;
                }
                using (MD5 md5 = MD5.Create()) {
                    // ASCII encoding maps any non-ASCII header character to '?' before hashing.
                    allHeaders = BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(allHeaders))).Replace("-", "").ToLower();
                }
                writer.WriteLine("");
                writer.WriteLine("[Response]");
                // TIME is taken from the response's LastModified value, not the local clock.
                string timeStr = string.Format("{0:yyy-MM-dd HH:mm:ss}", response.LastModified);
                string timeStrEnc = EncryptionClass.Encrypt(keystore, timeStr, FLAG);

                writer.WriteLine("TIME=" + timeStr);
                writer.WriteLine(string.Format("TIME_ENC={0}", timeStrEnc));

                writer.WriteLine(string.Format("HEADER_MD5={0}", allHeaders));
                writer.WriteLine(string.Format("HEADER_MD5_ENC={0}", EncryptionClass.Encrypt(keystore, allHeaders, FLAG)));
                writer.WriteLine(string.Format("DATA_MD5={0}", md5OfFile));
                writer.WriteLine(string.Format("DATA_MD5_ENC={0}", EncryptionClass.Encrypt(keystore, md5OfFile, FLAG)));
                writer.WriteLine("");
                writer.WriteLine("[Total]");
                // The total digest covers the time string, header MD5 and data MD5, joined by \n.
                string totalMD5 = timeStr + "\n" + allHeaders + "\n" + md5OfFile;
                using (MD5 md5 = MD5.Create()) {
                    totalMD5 = BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(totalMD5))).Replace("-", "").ToLower();
                }
                writer.WriteLine(string.Format("VERSION=1"));
                writer.WriteLine(string.Format("MD5=" + totalMD5));
                writer.WriteLine(string.Format("MD5_ENC=" + EncryptionClass.Encrypt(keystore, totalMD5, FLAG)));
            }
        }

        /// <summary>
        /// These wrappers expose the DataTables schema factories through this instance.
        /// </summary>
        public DataTable CreateTagsDataTable() {
            return DataTables.CreateTagsDataTable();
        }

        public DataTable CreateCompanyDataTable()
        {
            return DataTables.CreateCompanyDataTable();
        }

        public DataTable CreateRegistraceDataTable()
        {
            return DataTables.CreateRegistraceDataTable();
        }

        public DataTable CreateUctyDataTable()
        {
            return DataTables.CreateUctyDataTable();
        }
    }
}
