/*
 * Gives each outgoing request a debug record and broadcasts every change to it. A new item takes
 * an identifier from RequestHashCode. Each property setter stores its value and then calls
 * CommunicationDebuggerItemChange, which raises the static CommunicationDebuggerItemChanged event
 * with the item. Because the event is static, one set of subscribers hears about every item, and
 * each handler runs synchronously on the thread that set the property.
 */
using System;

using System.Windows.Forms;
using Common;


namespace Communication
{
    public class CommunicationDebugger
    {
        public class CommunicationDebuggerItem
        {
            public CommunicationDebuggerItem()
            {
                this.HASH = RequestHashCode();
            }
            private string URL_VALUE;
            private String REQUEST_VALUE;
            private String RESPONSE_VALUE;
            private String STATUS_VALUE;
            private String PROXY_VALUE;
            private bool Loading_VALUE;
            public string HASH;

            public string URL
            {
                get { return URL_VALUE; }
                // Setting a property raises the event even when the value is unchanged, so
                // subscribers get one call per assignment.
                set { URL_VALUE = value; CommunicationDebuggerItemChange(this); }
            }
            public string REQUEST
            {
                get { return REQUEST_VALUE; }
                set { REQUEST_VALUE = value; CommunicationDebuggerItemChange(this); }
            }
            public string RESPONSE
            {
                get { return RESPONSE_VALUE; }
                set { RESPONSE_VALUE = value; CommunicationDebuggerItemChange(this); }
            }
            public string STATUS
            {
                get { return STATUS_VALUE; }
                set { STATUS_VALUE = value; CommunicationDebuggerItemChange(this); }
            }
            public string PROXY
            {
                get { return PROXY_VALUE; }
                set { PROXY_VALUE = value; CommunicationDebuggerItemChange(this); }
            }

            public bool Loading
            {
                get { return Loading_VALUE; }
                set { Loading_VALUE = value; CommunicationDebuggerItemChange(this); }
            }
        }

        public delegate void CommunicationDebuggerItemChangedHandler(CommunicationDebuggerItem e);
        public static event CommunicationDebuggerItemChangedHandler CommunicationDebuggerItemChanged;
        public static void CommunicationDebuggerItemChange(CommunicationDebuggerItem e)
        {
            // With no subscribers the event field is null and the change is simply dropped.
            if (CommunicationDebuggerItemChanged != null)
                CommunicationDebuggerItemChanged(e);
        }        

        /// <summary>
        /// The seed is fixed, so the random numbers follow the same sequence in every run; the
        /// millisecond timestamp is what varies between runs.
        /// </summary>
        private static Random r = new Random(1000);
        public static string RequestHashCode()
        {
            int random = r.Next(100000);
            // Combines the current time, down to milliseconds, with a number from 0 to 99999
            // before hashing; the yyy specifier prints the year with at least three digits.
            string hashValue = String.Format("{0:yyy-MM-dd HH:mm:ss.fff}_{1}", DateTime.Now, random);
            return Crypting.HashString(hashValue);
        }
    }
}
