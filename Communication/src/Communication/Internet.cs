/*
 * Static HTTP helper that sends GET and POST requests and returns the body as a string, as parsed
 * XML or as the still-open response. For each call it fills a CommunicationDebuggerItem with
 * request, status, response and proxy details, except for POSTs to URLs containing Authorize.
 * Unless the caller turns it off, every request is preceded by CheckConnection, a short-timeout
 * GET to CheckConnectionPage, and is sent only when that probe answers 200 OK. Each request gets
 * its proxy from FillRequestWithProxy, which uses a per-call Proxy or the shared ProxySettings.
 * Timeouts, proxy settings and the one-shot proxy-authentication flag are static, so changing them
 * affects every later request in the process.
 */
using static Communication.CommunicationDebugger;
using System;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using Common;

namespace Communication
{
    public class Internet
    {
        static bool isProxyVerShown = false;

        /// <summary>
        /// Process-wide proxy configuration for every request that is not given its own Proxy. It
        /// starts as a new Proxy instance rather than null, so FillRequestWithProxy takes the
        /// settings branch unless null is assigned.
        /// </summary>
        static Proxy ProxySettingsValue = new Proxy();

        /// <summary>
        /// Timeout in milliseconds for the GET and POST data requests; 30000 is 30 seconds.
        /// </summary>
        static int TimeoutVal = 30000;
        /// <summary>
        /// Shorter timeout (5000 ms) used only by CheckServerConnection, so an unreachable server
        /// fails the probe quickly before any real request is sent.
        /// </summary>
        static int TestTimeoutVal = 5000;
        /// <summary>
        /// One-shot flag. While it is true, the next 407 seen by a connection check shows a message
        /// box and clears the flag. Assigning ProxySettings sets it again, so the user is told once
        /// per proxy configuration rather than on every check.
        /// </summary>
        static bool showProxyVerError = false;

        /// <summary>
        /// Starts five minutes in the past and is moved to ten seconds after now whenever a request
        /// completes successfully.
        /// </summary>
        static DateTime AliveUntil = DateTime.Now.AddMinutes(-5);
        /// <summary>
        /// Result of the most recent successful connection check and the page it probed; both are
        /// written only on the success path of CheckServerConnection.
        /// </summary>
        static ServerResponse LastCheckResponse = null;
        static string LastCheckPage = "";

        /// <summary>
        /// No range check here; HttpWebRequest.Timeout rejects negative values other than
        /// Timeout.Infinite, so a bad value only fails when a request is built.
        /// </summary>
        public static int Timeout
        {
            get
            {
                return TimeoutVal;
            }
            set
            {
                TimeoutVal = value;
            }
        }
        public static int TestTimeout
        {
            get
            {
                return TestTimeoutVal;
            }
            set
            {
                TestTimeoutVal = value;
            }
        }

        /// <summary>
        /// The setter turns the proxy-authentication message back on even when the same instance is
        /// assigned again.
        /// </summary>
        public static Proxy ProxySettings
        {
            get
            {
                return ProxySettingsValue;
            }
            set
            {
                ProxySettingsValue = value;
                showProxyVerError = true;
            }
        }

        /// <summary>
        /// Raised by SetProxySettings after the new settings are stored, so handlers that read
        /// ProxySettings already see the new value.
        /// </summary>
        public delegate void ProxyChangedDelegate(Proxy proxy);
        public static event ProxyChangedDelegate ProxyChanged;
        /// <summary>
        /// Assigning through the property already sets showProxyVerError. Setting it again after
        /// the handlers run means a connection check made inside a handler that hit a 407 does not
        /// leave the message switched off.
        /// </summary>
        private static void SetProxySettings(Proxy proxy)
        {
            ProxySettings = proxy;
            if (ProxyChanged != null)
                ProxyChanged(proxy);
            showProxyVerError = true;
        }

        /// <summary>
        /// Read once, when the class is initialized, from the CheckConnectionPage app setting, with
        /// the built-in address used when the key is missing. The field is public and writable, so
        /// changing it redirects CheckConnection and the connectivity gate of every request method.
        /// </summary>
        public static string CheckConnectionPage = System.Configuration.ConfigurationManager.AppSettings["CheckConnectionPage"] ?? "http://www.monitoring-service.example/monitoringapp/";

        public static ServerResponse CheckConnection(Proxy proxy = null)
        {
            return CheckServerConnection(CheckConnectionPage, proxy);
        }

        /// <summary>
        /// Reports reachability rather than content, putting network failures into the returned
        /// ServerResponse instead of throwing. An error status arrives as a WebException that
        /// carries a Response, and its code, number and description are copied from it. A
        /// WebException without a Response, as after a timeout or failed name lookup, sets only
        /// StatusException and Exception. IsServerAvailable becomes true only when GetResponse
        /// returns normally.
        /// </summary>
        public static ServerResponse CheckServerConnection(string page, Proxy proxy = null)
        {
            ServerResponse response = new ServerResponse();

            CommunicationDebuggerItem item = new CommunicationDebuggerItem();

            // Three fixed addresses get fixed descriptive labels for the debugger; any other page
            // is labelled with its host name.
            if (page.Equals(CheckConnectionPage, StringComparison.InvariantCultureIgnoreCase))
            {
                item.URL = "Kontrola spojení na iDomino server.";
            }
            else if (page.Equals("https://isir.justice.cz:8443/isir_ws/services/IsirPub001/getIsirPub0012?long_1=0", StringComparison.InvariantCultureIgnoreCase))
            {
                item.URL = "Kontrola spojení na ISIR server justice.cz";
            }
            else if (page.Equals("http://adisreg.mfcr.cz/cgi-bin/adis/idph/int_dp_prij.cgi?ZPRAC=FDPHI1&poc_dic=1", StringComparison.InvariantCultureIgnoreCase))
            {
                item.URL = "Kontrola spojení na ADIS server MFČR.";
            }
            else
            {
                // This runs before the try block, so a page that is not an absolute URI throws
                // UriFormatException to the caller instead of being reported in the response.
                Uri pageAsUri = new Uri(page);
                item.URL = string.Format("Kontrola spojení na server: {0}", pageAsUri.Host);
            }

            try
            {
                // Process-wide setting: from now on every request sends its POST body at once
                // instead of waiting for a 100 Continue reply.
                ServicePointManager.Expect100Continue = false;
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(page);

                // A non-null proxy applies to this probe only; ProxySettings is not changed.
                FillRequestWithProxy(Request, proxy, item);

                Request.Timeout = TestTimeout;
                Request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.17 (KHTML, like Gecko) Chrome/24.0.1312.60 Safari/537.17";

                if (item != null)
                {
                    item.Loading = true;
                    // For a GET nothing has set the body yet, so ContentLength is logged as -1 and
                    // ContentType as empty.
                    item.REQUEST = string.Format("Method: Get\nContent-type:{0}\nContent-length:{1}\nTimeout:{2}\n",
                        Request.ContentType, Request.ContentLength, Request.Timeout);
                }

                // GetResponse throws WebException for error statuses such as 404 or 407, so this
                // block runs only when the server answered without one.
                using (HttpWebResponse r = (HttpWebResponse)Request.GetResponse())
                {
                    response.IsServerAvailable = true;

                    if (item != null)
                    {
                        // A status of 200 with description OK is logged as "200 OK".
                        item.STATUS = string.Format("{0} {1}", (int)r.StatusCode, r.StatusDescription);

                        item.RESPONSE = string.Format("Content-type:{0}\nContent-length:{1}\nContent-encoding:{2}",
                           r.ContentType,
                           r.ContentLength, r.ContentEncoding);
                        item.Loading = false;
                    }

                    response.StatusCode = r.StatusCode;
                }
                Request = null;

                // Only a completed exchange marks the connection alive and becomes the stored last
                // check.
                AliveUntil = DateTime.Now.AddSeconds(10);
                LastCheckResponse = response;
                LastCheckPage = page;
            }
            catch (WebException e)
            {
                // Response is null when no HTTP answer arrived, for example when the TestTimeout
                // expired or the host name could not be resolved.
                HttpWebResponse r = (HttpWebResponse)e.Response;

                if (item != null)
                {
                    if (r == null)
                    {
                        item.STATUS = string.Format("Nelze se připojit k serveru.");
                        item.RESPONSE = string.Format("{0}", e.Message);
                        item.Loading = false;
                    }
                    else
                    {
                        item.STATUS = string.Format("{0} {1}", (int)((HttpWebResponse)r).StatusCode, ((HttpWebResponse)r).StatusDescription);
                        item.RESPONSE = string.Format("Content-type:{0}\nContent-length:{1}\nContent-encoding:{2}",
                           ((HttpWebResponse)r).ContentType,
                           ((HttpWebResponse)r).ContentLength, ((HttpWebResponse)r).ContentEncoding);
                        item.Loading = false;
                    }
                }

                if (((HttpWebResponse)r) != null)
                {
                    response.StatusCode = ((HttpWebResponse)r).StatusCode;
                    response.StatusCodeNumber = (int)((HttpWebResponse)r).StatusCode;
                    response.StatusDescription = ((HttpWebResponse)r).StatusDescription;

                    // A 407 shows a modal message naming the proxy's Server header, but only while
                    // showProxyVerError is set. The flag is cleared before the box opens, so later
                    // checks with the same settings stay silent. The box blocks the calling thread
                    // until the user closes it.
                    if (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        if( showProxyVerError )
                        {
                            showProxyVerError = false;
                            MessageBox.Show(string.Format("Proxy server {0} požaduje ověření uživatele pro software {1}. Upravte prosím nastavení proxy serveru v Nastavení připojení.", ((HttpWebResponse)r).Server, System.Windows.Forms.Application.ProductName));
                        }
                    }
                }
                // The network error kind is kept even when an HTTP status exists; for example a
                // 407 comes with ProtocolError.
                response.StatusException = e.Status;
                response.Exception = e;

                AliveUntil.AddSeconds(-5);
            }
            catch (Exception e)
            {
                // Failures that are not WebException are recorded only in Exception; StatusCode
                // and IsServerAvailable are left untouched.
                response.Exception = e;

                if (item != null)
                {
                    item.STATUS = string.Format("Nelze se připojit k serveru.");
                    item.RESPONSE = string.Format("{0}", e.Message);
                    item.Loading = false;
                }

                AliveUntil.AddSeconds(-5);
            }

            return response;
        }

        /// <summary>
        /// Returns null on any exception, and also when the connection check failed: GetRequest
        /// then returns an empty string, and LoadXml throws on empty input. Callers cannot tell
        /// these cases apart.
        /// </summary>
        public static XmlDocument GetRequestWebService(string page)
        {
            try
            {
                string response = GetRequest(page);
                XmlDocument xml = new XmlDocument();
                // A null resolver stops the parser from fetching external DTDs or entities that
                // the response refers to.
                xml.XmlResolver = null;
                xml.LoadXml(response);

                return xml;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// POST counterpart of GetRequestWebService; returns null on a failed check, a network
        /// error or a body that is not valid XML.
        /// </summary>
        public static XmlDocument PostRequestWebService(string page, string postString)
        {
            try
            {
                string response = PostRequest(page, postString);
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(response);

                return xml;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// With checking enabled, each call first probes CheckConnectionPage and continues only on
        /// exactly 200 OK. Any other result, including 204 or a 407 from the proxy, returns
        /// string.Empty and marks the item "No connection". Failures of the real request are not
        /// caught here and reach the caller as WebException.
        /// </summary>
        public static string GetRequest(string page, bool EnableCheckConnection = true)
        {
            CommunicationDebuggerItem item = new CommunicationDebuggerItem();
            item.URL = page;

            // The probe is sent only when EnableCheckConnection is true; false goes straight to
            // the request.
            if (!EnableCheckConnection || (EnableCheckConnection && Internet.CheckConnection().StatusCode == HttpStatusCode.OK))
            {
                ServicePointManager.Expect100Continue = false;
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(page);

                // No per-call proxy is passed, so ProxySettings applies, or no proxy setting at
                // all if it is null.
                FillRequestWithProxy(Request, null, item);

                Request.Timeout = Timeout;

                if (item != null)
                {
                    item.Loading = true;
                    item.REQUEST = string.Format("Method: Get\nContent-type:{0}\nContent-length:{1}\nTimeout:{2}\n",
                        Request.ContentType, Request.ContentLength, Request.Timeout);
                }

                Request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.17 (KHTML, like Gecko) Chrome/24.0.1312.60 Safari/537.17";

                using (HttpWebResponse r = (HttpWebResponse)Request.GetResponse())
                {
                    if (item != null)
                    {
                        item.STATUS = string.Format("{0} {1}", (int)((HttpWebResponse)r).StatusCode, ((HttpWebResponse)r).StatusDescription);
                        item.RESPONSE = string.Format("Content-type:{0}\nContent-length:{1}\nContent-encoding:{2}",
                           ((HttpWebResponse)r).ContentType,
                           ((HttpWebResponse)r).ContentLength, ((HttpWebResponse)r).ContentEncoding);
                        item.Loading = false;
                    }

                    // StreamReader decodes as UTF-8 with byte-order-mark detection and ignores the
                    // charset in the response headers.
                    using (Stream contentStream = r.GetResponseStream())
                    using (StreamReader responseStream = new StreamReader(contentStream))
                    {
                        string response = responseStream.ReadToEnd();

                        // The connection is marked alive only after the whole body has been read.
                        AliveUntil = DateTime.Now.AddSeconds(10);
                        return response;
                    }
                }
            }
            else
            {
                if (item != null)
                {
                    item.Loading = false;
                    item.STATUS = "No connection";
                }
            }

            return string.Empty;

        }

        /// <summary>
        /// Unlike GetRequest, the response is returned open and undisposed; the caller owns it and
        /// must close it to release the connection. Returns null when the connectivity probe fails,
        /// and request errors propagate.
        /// </summary>
        public static WebResponse GetRequestResponse(string page, bool EnableCheckConnection = true)
        {
            CommunicationDebuggerItem item = new CommunicationDebuggerItem();
            item.URL = page;

            if (!EnableCheckConnection || (EnableCheckConnection && Internet.CheckConnection().StatusCode == HttpStatusCode.OK))
            {
                ServicePointManager.Expect100Continue = false;
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(page);
                Request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.17 (KHTML, like Gecko) Chrome/24.0.1312.60 Safari/537.17";

                FillRequestWithProxy(Request, null, item);
                Request.Timeout = Timeout;

                if (item != null)
                {
                    item.Loading = true;
                    item.REQUEST = string.Format("Method: Get\nContent-type:{0}\nContent-length:{1}\nTimeout:{2}\n",
                        Request.ContentType, Request.ContentLength, Request.Timeout);
                }

                // Not wrapped in using, because ownership of the response passes to the caller.
                HttpWebResponse r = (HttpWebResponse)Request.GetResponse();

                if (item != null)
                {
                    item.STATUS = string.Format("{0} {1}", (int)((HttpWebResponse)r).StatusCode, ((HttpWebResponse)r).StatusDescription);
                    item.RESPONSE = string.Format("Content-type:{0}\nContent-length:{1}\nContent-encoding:{2}",
                       ((HttpWebResponse)r).ContentType,
                       ((HttpWebResponse)r).ContentLength, ((HttpWebResponse)r).ContentEncoding);
                    item.Loading = false;
                }

                AliveUntil = DateTime.Now.AddSeconds(10);

                return r;
            }
            else
            {
                if (item != null)
                {
                    item.Loading = false;
                    item.STATUS = "No connection";
                }

                return null;
            }
        }

        /// <summary>
        /// URLs containing "Authorize" (case-sensitive) are not logged. For them item stays null,
        /// so the request, status and proxy details are not recorded, and FillRequestWithProxy
        /// receives no item either.
        /// </summary>
        public static string PostRequest(string page, string postString, bool EnableCheckConnection = true)
        {
            bool AllowLogging = true;

            if (page.Contains("Authorize"))
                AllowLogging = false;

            CommunicationDebuggerItem item = null;

            if (AllowLogging)
            {
                item = new CommunicationDebuggerItem();
                item.URL = page;
            }

            if (!EnableCheckConnection || (EnableCheckConnection && Internet.CheckConnection().StatusCode == HttpStatusCode.OK))
            {
                ServicePointManager.Expect100Continue = false;
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(page);

                FillRequestWithProxy(Request, null, item);

                Request.Timeout = Timeout;
                Request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.17 (KHTML, like Gecko) Chrome/24.0.1312.60 Safari/537.17";

                // The body is UTF-8 and ContentLength is its byte count, not its character count:
                // "a=č" has 3 characters but 4 bytes.
                byte[] PostData = Encoding.UTF8.GetBytes(postString.ToString());

                // Method, ContentType and ContentLength must be set before GetRequestStream; once
                // the request has started, HttpWebRequest rejects changes to them.
                Request.Method = "POST";
                Request.ContentType = "application/x-www-form-urlencoded";
                Request.ContentLength = PostData.Length;
                if (item != null)
                {
                    item.Loading = true;
                    item.REQUEST = string.Format("Method: Post\nContent-type:{0}\nContent-length:{1}\nTimeout:{2}\n",
                        Request.ContentType, Request.ContentLength, Request.Timeout);
                }
                // Exactly ContentLength bytes are written, which HttpWebRequest needs before
                // GetResponse can finish the request.
                Stream RequestStream = Request.GetRequestStream();
                RequestStream.Write(PostData, 0, PostData.Length);

                using (HttpWebResponse r = (HttpWebResponse)Request.GetResponse())
                {
                    if (item != null)
                    {
                        item.STATUS = string.Format("{0} {1}", (int)((HttpWebResponse)r).StatusCode, ((HttpWebResponse)r).StatusDescription);
                        item.RESPONSE = string.Format("Content-type:{0}\nContent-length:{1}\nContent-encoding:{2}",
                           ((HttpWebResponse)r).ContentType,
                           ((HttpWebResponse)r).ContentLength, ((HttpWebResponse)r).ContentEncoding);
                        item.Loading = false;
                    }

                    using (Stream contentStream = r.GetResponseStream())
                    using (StreamReader responseStream = new StreamReader(contentStream))
                    {
                        string response = responseStream.ReadToEnd();

                        // Alive is recorded only after the response body has been fully read.
                        AliveUntil = DateTime.Now.AddSeconds(10);

                        return response;
                    }
                }
            }
            else
            {
                if (item != null)
                {
                    item.Loading = false;
                    item.STATUS = "No connection";
                }
            }

            return string.Empty;

        }

        /// <summary>
        /// POST counterpart of GetRequestResponse: returns the open response for the caller to
        /// dispose, or null when the probe fails. Unlike PostRequest, it logs every URL, including
        /// those containing Authorize.
        /// </summary>
        public static WebResponse PostRequestResponse(string page, string postString, bool EnableCheckConnection = true)
        {
            CommunicationDebuggerItem item = new CommunicationDebuggerItem();
            item.URL = page;

            if (!EnableCheckConnection || (EnableCheckConnection && Internet.CheckConnection().StatusCode == HttpStatusCode.OK))
            {
                ServicePointManager.Expect100Continue = false;
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(page);
                FillRequestWithProxy(Request, null, item);

                Request.Timeout = Timeout;
                Request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.17 (KHTML, like Gecko) Chrome/24.0.1312.60 Safari/537.17";

                byte[] PostData = Encoding.UTF8.GetBytes(postString.ToString());

                Request.Method = "POST";
                Request.ContentType = "application/x-www-form-urlencoded";
                Request.ContentLength = PostData.Length;

                if (item != null)
                {
                    item.Loading = true;
                    item.REQUEST = string.Format("Method: Post\nContent-type:{0}\nContent-length:{1}\nTimeout:{2}\n",
                        Request.ContentType, Request.ContentLength, Request.Timeout);
                }

                Stream RequestStream = Request.GetRequestStream();
                RequestStream.Write(PostData, 0, PostData.Length);

                // Left open on purpose, because the caller receives and disposes it.
                HttpWebResponse r = (HttpWebResponse)Request.GetResponse();

                if (item != null)
                {
                    item.STATUS = string.Format("{0} {1}", (int)((HttpWebResponse)r).StatusCode, ((HttpWebResponse)r).StatusDescription);
                    item.RESPONSE = string.Format("Content-type:{0}\nContent-length:{1}\nContent-encoding:{2}",
                       ((HttpWebResponse)r).ContentType,
                       ((HttpWebResponse)r).ContentLength, ((HttpWebResponse)r).ContentEncoding);
                    item.Loading = false;
                }

                AliveUntil = DateTime.Now.AddSeconds(10);

                return r;
            }
            else
            {
                if (item != null)
                {
                    item.Loading = false;
                    item.STATUS = "No connection";
                }

                return null;
            }
        }

        /// <summary>
        /// Picks the proxy in priority order: the proxy argument, then ProxySettings, then none.
        /// When both are null, Request.Proxy keeps the value it was created with, which is the
        /// platform default proxy.
        /// </summary>
        public static void FillRequestWithProxy(HttpWebRequest Request, Proxy proxy, CommunicationDebuggerItem item)
        {
            Proxy _ProxySettings = null;

            if (proxy != null)
            {
                _ProxySettings = proxy;
            }
            else if (ProxySettings != null)
            {
                _ProxySettings = ProxySettings;
            }

            if (_ProxySettings != null)
            {
                // Enabled uses an explicit host and port, and attaches a NetworkCredential only
                // when IsUsingCredentials is set.
                if (_ProxySettings.UsingProxy == Proxy.UsingProxyEnum.Enabled)
                {
                    WebProxy myproxy = new WebProxy(_ProxySettings.Adress, _ProxySettings.Port);

                    if (_ProxySettings.IsUsingCredentials)
                    {
                        myproxy.Credentials = new NetworkCredential(_ProxySettings.UserName, _ProxySettings.PassWord, _ProxySettings.Domain);
                    }

                    Request.Proxy = myproxy;

                    if (item != null)
                        item.PROXY = string.Format("Proxy-server: {0}:{1}\n", _ProxySettings.Adress, _ProxySettings.Port);

                    if (_ProxySettings.IsUsingCredentials)
                    {
                        // The password text itself does not appear in the log entry; only its
                        // length is passed to CompleteString.
                        if (item != null)
                            item.PROXY += string.Format("Proxy-credentials:\nUserName: {0}\nPassWord: {1}\nDomain: {2}",
                                _ProxySettings.UserName, CompleteString.Complete("", "*", _ProxySettings.PassWord.Length, Common.CompleteString.CompleteStringMargin.OnRight), _ProxySettings.Domain);
                    }
                    else
                    {
                        if (item != null)
                            item.PROXY += string.Format("není nastaveno");
                    }
                }
                else if (_ProxySettings.UsingProxy == Proxy.UsingProxyEnum.Disabled)
                {
                    // A null proxy makes HttpWebRequest connect directly and skip any system
                    // proxy.
                    Request.Proxy = null;

                    if (item != null)
                        item.PROXY = "není nastaveno";
                }
                else
                {
                    // Any other UsingProxy value uses the system proxy configuration with the
                    // current user's default credentials; PROXY is not filled in on this path.
                    Request.Proxy = WebRequest.GetSystemWebProxy();
                    Request.Proxy.Credentials = CredentialCache.DefaultCredentials;

                }
            }
            else
            {
                // No settings at all, so only the log entry is filled in and the request's proxy
                // is left unchanged.
                if (item != null)
                    item.PROXY = "není nastaveno";
            }
        }
    }
}
