/*
 * Static gateway for requests to the syleLin server. Each call first needs
 * Internet.CheckConnection to report OK and, when authorize is true, syleLinServer.Authorize to
 * return OK. It then forwards the page to Internet with that method's own authorize flag set to
 * false. If either check fails, the string variants return an empty string and the response
 * variants return null. The WebService variants parse the text as XML and log and return null on
 * any exception, including the empty string from a failed check, which LoadXml rejects.
 */
using System;
using Common;
using Communication;
using System.Windows.Forms;
using System.Net;
using System.Xml;


namespace Monitoring
{
    public class Communications
    {
        private static string Server_syleLinValue = System.Configuration.ConfigurationManager.AppSettings["Server_syleLin"] ?? "http://www.monitor-service.example/monitoringapp/";
        /// <summary>
        /// Callers append service paths such as Contacts.asmx/GetContacts directly, so the value
        /// must end with a slash; setting it changes the target for all later calls.
        /// </summary>
        public static string Server_syleLin
        {
            get
            {
                return Server_syleLinValue;
            }
            set
            {
                Server_syleLinValue = value;
            }
        }

        public static XmlDocument GetRequestWebService(string page, bool authorize = true)
        {
            try
            {
                string ret = GetRequest(page, authorize);
                XmlDocument ret2 = new XmlDocument();
                ret2.LoadXml(ret);
                return ret2;
            }
            catch (Exception ex)
            {
                // The log entry is the only trace of the failure; callers just receive null.
                Program.Logger.Error("ApplicationError (" + page + ")", ex);
                return null;
            }
        }

        public static XmlDocument PostRequestWebService(string page, string postString, bool authorize = true)
        {
            try
            {
                string ret = PostRequest(page, postString, authorize);
                XmlDocument ret2 = new XmlDocument();
                ret2.LoadXml(ret);
                return ret2;
            }
            catch (Exception ex)
            {
                Program.Logger.Error("ApplicationError (" + page + ")", ex);
                return null;
            }
        }

        public static string GetRequest(string page, bool authorize = true)
        {
            if (Internet.CheckConnection().StatusCode == HttpStatusCode.OK)
            {
                // With authorize false, the || short-circuits and Authorize is never called.
                if (authorize == false || syleLinServer.Authorize() == HttpStatusCode.OK)
                    return Internet.GetRequest(page, false);
            }
            return string.Empty;
        }

        public static WebResponse GetRequestResponse(string page, bool authorize = true)
        {
            if (Internet.CheckConnection().StatusCode == HttpStatusCode.OK)
            {
                if (authorize == false || syleLinServer.Authorize() == HttpStatusCode.OK)
                    return Internet.GetRequestResponse(page, false);
            }
            return null;

        }


        public static string PostRequest(string page, string postString, bool authorize = true)
        {
            if (Internet.CheckConnection().StatusCode == HttpStatusCode.OK)
            {
                if (authorize == false || syleLinServer.Authorize() == HttpStatusCode.OK)
                    return Internet.PostRequest(page, postString, false);
            }
            return string.Empty;
        }

        public static WebResponse PostRequestResponse(string page, string postString, bool authorize = true)
        {
            if (Internet.CheckConnection().StatusCode == HttpStatusCode.OK)
            {
                if (authorize == false || syleLinServer.Authorize() == HttpStatusCode.OK)
                    return Internet.PostRequestResponse(page, postString, false);
            }
            return null;

        }
    }
}
