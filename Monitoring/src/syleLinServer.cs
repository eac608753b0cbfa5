using System;
using System.Net;
using Common;
using Communication;

namespace Monitoring
{
    /// <summary>
    /// The vendor server's authorisation: the activation hash sent with the requests, and the
    /// Authorize call that must succeed before an authorised request is sent. An accepted
    /// authorisation holds for AuthorizationMinutes; Authorize(true) asks the server again.
    /// </summary>
    public static class syleLinServer
    {
        public delegate void HashChangedDelegate(string Hash);
        public static event HashChangedDelegate HashChanged;

        public delegate void HashErrorDelegate(XmlWebServiceMessage Message);
        public static event HashErrorDelegate HashError;

        public static bool showHashError = true;

        public static string HASH { get; set; }

        private const int AuthorizationMinutes = 30;
        internal static DateTime AuthorizedUntil = DateTime.MinValue;

        /// <summary>
        /// A new hash from the activation; Registration stores it through HashChanged.
        /// </summary>
        public static void SetHash(string Hash)
        {
            HASH = Hash;
            if (HashChanged != null)
                HashChanged(Hash);
        }

        public static HttpStatusCode Authorize(bool Renew = false)
        {
            if (!Renew && DateTime.Now < AuthorizedUntil)
                return HttpStatusCode.OK;
            AuthorizedUntil = DateTime.MinValue;
            XmlWebServiceMessage Response = new XmlWebServiceMessage(Internet.PostRequestWebService(Communications.Server_syleLin + "Authorize.asmx/Authorize", "UserName=" + Registration.UserName + "&HASH=" + HASH));
            if (Response.State == XmlWebServiceMessage.StateEnum.Success)
            {
                AuthorizedUntil = DateTime.Now.AddMinutes(AuthorizationMinutes);
                return HttpStatusCode.OK;
            }
            if (Response.MessageType == XmlWebServiceMessage.MessageTypeEnum._403_Forbidden && HashError != null)
                HashError(Response);
            return HttpStatusCode.Unauthorized;
        }
    }
}
