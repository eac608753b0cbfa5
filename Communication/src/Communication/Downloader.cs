/*
 * Sends HTTP requests for pages, for headers only and for SOAP calls, and reports the progress of
 * page and SOAP requests through CommunicationDebugger items. Each call builds a new
 * HttpWebRequest, passes it to Internet.FillRequestWithProxy, sends it and reads the answer. Page
 * and SOAP calls return a two-element object array holding the body text and the response. Static
 * fields carry state from one call to the next: cookies from a page download are sent with later
 * page downloads, and the encoding used for the last page is kept in sourceEncoding. Every caller
 * in the process shares that state.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;
using System.Web;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;


namespace Communication
{
    public class Downloader
    {        
        public static string HttpUserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/535.1 (KHTML, like Gecko) Chrome/13.0.782.24 Safari/535.1";        
        /// <summary>
        /// Converts def from the given encoding into UTF-8 bytes and decodes those, which yields
        /// the same text as decoding def with that encoding directly.
        /// </summary>
        public static string GetStringFromBytes(byte[] def, Encoding encoding)
        {
            byte[] utf8Bytes = Encoding.Convert(encoding, Encoding.UTF8, def);
            string txt = Encoding.UTF8.GetString(utf8Bytes);
            return txt;
        }

        /// <summary>
        /// ConnectAndDownloadURL sets this to the encoding it used for the last page that returned
        /// 200, so callers can read it after the call.
        /// </summary>
        public static Encoding sourceEncoding = null;

        public static byte[] sourceBytes = null;

        /// <summary>
        /// Holds cookies from the last 200 page response that carried any. While it is non-null, it
        /// takes the place of the jsessionid fallback and is added to every later page request.
        /// </summary>
        public static CookieCollection httpCookie = null;

        public static CookieCollection cookies = null;

        /// <summary>
        /// Downloads siteURL with GET, or with POST when post is non-empty. It returns { body,
        /// response } on status 200 and { "", null } otherwise. Failures while the request is
        /// answered are caught and reported on the debug item instead of being thrown.
        /// </summary>
        public static object[] ConnectAndDownloadURL(string siteURL, string post = "")
        {
            Console.WriteLine(siteURL);
            CommunicationDebugger.CommunicationDebuggerItem debugItem = new CommunicationDebugger.CommunicationDebuggerItem();
            debugItem.URL = siteURL;
            HttpWebRequest httpRequest = null;
            HttpWebResponse httpResponse = null;
            byte[] myDataBuffer = null;
            byte[] m_pBuff = null;
            httpRequest = (HttpWebRequest)WebRequest.Create(siteURL);
            CookieContainer cookieContainer = new CookieContainer();
            // The pattern runs to the end of the string, so the match holds everything after
            // jsessionid=.
            Match m = Regex.Match(siteURL, @"jsessionid\=(.*)", RegexOptions.IgnoreCase);
            // Saved cookies win; otherwise a session id in the URL becomes a JSESSIONID cookie for
            // a fixed host. For "a;jsessionid=ABC?x=1" the match is "jsessionid=ABC?x=1".
            // Splitting on '=' gives "ABC?x" as the second part, and cutting it at '?' leaves
            // "ABC".
            if (httpCookie != null) 
            {
                foreach (Cookie d in httpCookie)
                    cookieContainer.Add(d);
            }
            else if (m.Success && m.Length > 0)
                cookieContainer.Add(new Uri("http://adisreg.mfcr.cz"), new Cookie("JSESSIONID", m.Value.Split('=')[1].IndexOf('?') > -1 ? m.Value.Split('=')[1].Substring(0, m.Value.Split('=')[1].IndexOf('?')) : m.Value.Split('=')[1]));
            httpRequest.CookieContainer = cookieContainer;
            httpRequest.AllowAutoRedirect = true;
            httpRequest.UserAgent = HttpUserAgent;
            // Timeout is in milliseconds, so 180000 allows three minutes for the response.
            httpRequest.Timeout = 180000;
            Internet.FillRequestWithProxy(httpRequest, null, null);
            // Each field is split at its first '=' and both halves are URL-encoded, so "a=1
            // 2&b=x=y" is sent as "a=1+2&b=x%3dy". A field without '=', including an empty one
            // from "&&", makes Substring throw ArgumentOutOfRangeException. That happens outside
            // the try block, so the exception reaches the caller.
            if (post.Length > 0)
            {
                string[] flds = post.Split('&');
                post = "";
                foreach(string f in flds)
                {                    
                    if (post.Length > 0)
                        post += "&";
                    string name = f.Substring(0, f.IndexOf("="));
                    string val = f.Substring(f.IndexOf("=")+1);
                    
                    post += System.Web.HttpUtility.UrlEncode(name) + "=" + System.Web.HttpUtility.UrlEncode(val);
                }
                byte[] postData = Encoding.UTF8.GetBytes(post.ToString());
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must be set before the body is written, and the body must be
                // written before GetResponse sends the request.
                httpRequest.ContentLength = postData.Length;
                httpRequest.Referer = siteURL;
                httpRequest.GetRequestStream().Write(postData, 0, postData.Length);
            }
            debugItem.Loading = true;
            debugItem.REQUEST = String.Format("Method: Post\nTimeout:{2}\n", "", "", httpRequest.Timeout);
            try
            {
                string html = "";
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                // GetResponse throws WebException for error statuses, so this check only sees
                // non-error replies after redirects have been followed. Any of those other than
                // 200 takes the else branch.
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    
                    debugItem.STATUS = String.Format("{0} {1}", (Int32)httpResponse.StatusCode, httpResponse.StatusDescription);
                    debugItem.RESPONSE = String.Format("Content-type:{0}\nContent-length:{1}\nContent-encoding:{2}", httpResponse.ContentType, httpResponse.ContentLength, httpResponse.ContentEncoding);
                    debugItem.Loading = false;
                    // Only a response that carries cookies replaces the stored set, so later page
                    // requests keep sending the last non-empty set.
                    if (httpResponse.Cookies.Count > 0)  httpCookie = httpResponse.Cookies;
                    string charSet = httpResponse.CharacterSet;                    
                    // A quoted charset is read without its quotes; an empty or unknown one falls
                    // back to UTF-8, as the SOAP download reads its answer.
                    Encoding responseEncoding;
                    try { responseEncoding = Encoding.GetEncoding((charSet ?? "").Trim('"')); }
                    catch (ArgumentException) { responseEncoding = Encoding.UTF8; }
                    Downloader.sourceEncoding = responseEncoding;
                    int codeID = html.IndexOf("charset=");
                    if (codeID > 0)
                    {
                        codeID += 8;
                        int endCodeID = html.IndexOfAny(new char[] { ' ', '"', '\'', ';' }, codeID + 1);
                        string charSet2 = html.Substring(codeID, endCodeID - codeID);
                        if (charSet2 != charSet)
                        {
                            try
                            {
                                responseEncoding = Encoding.GetEncoding(charSet2.Replace("'", "").Replace("\"", ""));
                                Downloader.sourceEncoding = responseEncoding;
                            }
                            catch { }                         
                        }
                    }
                    using (System.IO.StreamReader response = new System.IO.StreamReader(httpResponse.GetResponseStream(), responseEncoding))
                    {
                        html = response.ReadToEnd();
                        response.Close();
                    }
                    // The finally block closes the response before the caller receives it; the
                    // body is already in the first element.
                    return new object[] { html, httpResponse};
                }
                else
                {
                    debugItem.Loading = false;                    
                    debugItem.STATUS = String.Format("{0} {1}", (Int32)httpResponse.StatusCode, httpResponse.StatusDescription);
                    return new object[] { "", null };
                }
            }
            catch (WebException ex)
            {
                // An error status can still carry a body, which is read only to print it to the
                // console.
                if (ex.Response != null)
                {
                    using (Stream responseStream = ex.Response.GetResponseStream())
                    {
                        using (StreamReader r = new StreamReader(responseStream))
                        {
                            string message = r.ReadToEnd();
                            Console.WriteLine(message);
                        }
                    }
                }
                debugItem.Loading = false;                
                debugItem.STATUS = "Error " + ex.Message;
                return new object[] { "", null };
            }
            catch (Exception ex)
            {                   
                debugItem.Loading = false;                
                debugItem.STATUS = "Error " + ex.Message;
                return new object[] { "", null };
            }
            finally
            {
                // This runs on every return path, including the 200 branch, so the response is
                // closed here whatever the outcome.
                if (httpResponse != null)
                {
                    httpResponse.Close();                    
                }
            }
        }

        /// <summary>
        /// Sends a HEAD request with a fresh cookie container and returns the response headers as
        /// the bytes from WebHeaderCollection.ToByteArray. It returns null for any status other
        /// than 200 and for any exception, which the empty catch swallows. No Timeout is set, so
        /// the HttpWebRequest default applies.
        /// </summary>
        public static byte[] ConnectAndDownloadURLHead(string siteURL)
        {
            HttpWebRequest httpRequest = null;
            HttpWebResponse httpResponse = null;
            byte[] m_pBuff = null;
            CookieContainer cookieContainer = null;
            httpRequest = (HttpWebRequest)WebRequest.Create(siteURL);
            if (cookieContainer == null)
            {
                cookieContainer = new CookieContainer();
            }
            httpRequest.CookieContainer = cookieContainer;
            httpRequest.AllowAutoRedirect = true;
            httpRequest.UserAgent = HttpUserAgent;
            httpRequest.Method = "HEAD";
            Internet.FillRequestWithProxy(httpRequest, null, null);
            try
            {
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    cookieContainer = httpRequest.CookieContainer;
                    m_pBuff = httpResponse.Headers.ToByteArray();                    
                    return m_pBuff;
                }
                else
                {
                    return null;
                }
            }
            catch { }
            finally
            {
                if (httpResponse != null)
                {
                    httpResponse.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// Posts requestXML as a SOAP call and returns { body, response } for the reply. There is
        /// no try block here: an error status or a network failure makes EndGetResponse throw
        /// WebException to the caller, and the debug item stays marked as Loading.
        /// </summary>
        public static object[] ConnectAndDownloadSoap(string uri, XmlDocument requestXML)
        {
            CommunicationDebugger.CommunicationDebuggerItem debugItem = new CommunicationDebugger.CommunicationDebuggerItem();
            debugItem.URL = uri;
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(new Uri(uri));
            httpRequest.Headers.Add("SOAPAction", "\"\"");
            httpRequest.Method = "POST";
            httpRequest.ContentType = "text/xml;charset=\"utf-8\"";
            httpRequest.Accept = "text/xml";
            Internet.FillRequestWithProxy(httpRequest, null, null);
            debugItem.Loading = true;
            debugItem.REQUEST = String.Format("Method: Post\nTimeout:{2}\nSoap request: {3}\n", "", "", httpRequest.Timeout, requestXML.InnerXml);
            // Disposing the stream completes the request body, and it must be closed before the
            // response is requested.
            using (Stream stm = httpRequest.GetRequestStream())
            {
                requestXML.Save(stm);
            }
            // Waiting on the handle blocks the calling thread until the reply arrives, so this
            // works like a synchronous GetResponse.
            IAsyncResult asyncResult = httpRequest.BeginGetResponse(null, null);            
            asyncResult.AsyncWaitHandle.WaitOne();
            HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.EndGetResponse(asyncResult);
            debugItem.STATUS = String.Format("{0} {1}", (Int32)httpResponse.StatusCode, httpResponse.StatusDescription);
            debugItem.RESPONSE = String.Format("Content-type:{0}\nContent-length:{1}\nContent-encoding:{2}", httpResponse.ContentType, httpResponse.ContentLength, httpResponse.ContentEncoding);
            debugItem.Loading = false;
            string html;
            // With no encoding given, StreamReader uses a byte order mark if one is present and
            // UTF-8 otherwise.
            using (StreamReader rd = new StreamReader(httpResponse.GetResponseStream()))
            {
                html = rd.ReadToEnd();
            }
            return new object[] { html,httpResponse};
        }
    }
}
