/*
 * Checks the server for a newer version of the application and reports progress through static
 * events. CheckNewVersion runs CheckNewVersionFunction either on a background thread or on the
 * caller's thread. That function steps NewVersionStatus through its states, asks the version
 * service whether an update exists, requests the latest version to learn its file name, and raises
 * NewVersionAvailable with that name. The outcome is kept in WhereIsHighestVersion, and any
 * failure is logged and stored in MyException, which also sets the status to Failed.
 * CompareVersion is a separate helper that orders two four-part version strings.
 */
using Common;
using log4net;
using Monitoring.SoftwareUpdate;
using System;
using System.IO;
using System.Threading;

namespace Monitoring.SoftwareUpdate
{
    class SUpdate
    {
        static Thread MyThread1;
        public delegate void NewVersionAvailableDelegate(string PathToFile);
        public static event NewVersionAvailableDelegate NewVersionAvailable;

        public enum NewVersionStateEnum { Started, CollectingCurrentInfo, FindingNewVersion, DownloadingNewVersion, Finished, Failed };
        public delegate void NewVersionStateDelegate(NewVersionStateEnum e);
        public static event NewVersionStateDelegate NewVersionStatusChanged;
        public delegate void NewVersionDownloadDelegate(int e);
        public static event NewVersionDownloadDelegate NewVersionDownloadChanged;

        public static WhereIsHighestEnum WhereIsHighestVersion;

        /// <summary>
        /// When Async is true, each call starts a new background thread with Program.culture as its
        /// culture, and MyThread1 keeps only the latest one. Status events then fire on that
        /// thread, not on the caller's thread.
        /// </summary>
        public static void CheckNewVersion(bool Async = true)
        {
            if (Async)
            {
                MyThread1 = new Thread(CheckNewVersionFunction);
                MyThread1.Name = "CheckNewVersionThread";
                MyThread1.IsBackground = true;
                MyThread1.CurrentCulture = Program.culture;
                MyThread1.Start();
            }
            else
                CheckNewVersionFunction();
        }

        static Exception exValue;
        public static Exception MyException
        {
            get { return exValue; }
            // Storing an exception also moves the status to Failed and raises
            // NewVersionStatusChanged.
            set { exValue = value; NewVersionStatus = NewVersionStateEnum.Failed; }
        }
        static NewVersionStateEnum NewVersionStatusValue;
        /// <summary>
        /// Every assignment raises NewVersionStatusChanged, even when the value does not change.
        /// The event runs on the thread that makes the assignment.
        /// </summary>
        public static NewVersionStateEnum NewVersionStatus
        {
            get
            {
                return NewVersionStatusValue;
            }
            set
            {
                NewVersionStatusValue = value;
                if (NewVersionStatusChanged != null)
                {
                    NewVersionStatusChanged(value);
                }
            }
        }
        static int DownloadedPercentValue;
        public static int DownloadedPercent
        {
            get
            {
                return DownloadedPercentValue;
            }
            set
            {
                DownloadedPercentValue = value;
                if (NewVersionDownloadChanged != null)
                {
                    NewVersionDownloadChanged(value);
                }
            }
        }
        public enum WhereIsHighestEnum { NotSet, Current, Downloaded, ToDownload }

        static void CheckNewVersionFunction()
        {
            try
            {
                NewVersionStatus = NewVersionStateEnum.Started;

                NewVersionStatus = NewVersionStateEnum.CollectingCurrentInfo;

                string fileName = "";
                WhereIsHighestEnum WhereIsHighest = WhereIsHighestEnum.NotSet;
                string CurrentVersion = string.Empty;

                WhereIsHighest = WhereIsHighestEnum.Current;
                CurrentVersion = SoftwareBase.Version;


                NewVersionStatus = NewVersionStateEnum.FindingNewVersion;

                // The service answers with a ';'-separated message whose first field is the text
                // "True" when a newer version exists. Any other answer or message type leaves the
                // result at Current.
                Common.XmlWebServiceMessage Msg = new Common.XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "VersionControl.asmx/CheckVersion",
                    "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH + "&CurrentVersion=" + CurrentVersion, true));
                if (Msg.MessageType == Common.XmlWebServiceMessage.MessageTypeEnum.OK)
                {
                    string[] x = Msg.Message.Split(';');
                    if (x[0].Equals("True"))
                    {
                        WhereIsHighest = WhereIsHighestEnum.ToDownload;
                    }
                }

                WhereIsHighestVersion = WhereIsHighest;

                if (WhereIsHighestVersion == WhereIsHighestEnum.ToDownload)
                {
                    // Only the FileName response header is used. The response stream is opened and
                    // disposed without reading the body.
                    var response = Communications.GetRequestResponse(Communications.Server_syleLin + "GetLatestVersion.aspx?CurrentVersion=" + SoftwareBase.Version + "&UserName=" + Registration.UserName, true);
                    using (Stream input = response.GetResponseStream())
                    {
                        fileName = response.Headers["FileName"];
                        WhereIsHighestVersion = WhereIsHighestEnum.Downloaded;
                    }
                }

                if (WhereIsHighestVersion == WhereIsHighestEnum.Downloaded)
                {
                    // NewVersionAvailable is raised only after that request succeeded. It passes
                    // the file name from the header, which is null when the header is absent.
                    if (NewVersionAvailable != null)
                    {
                        NewVersionAvailable(fileName);
                    }
                }

                NewVersionStatus = NewVersionStateEnum.Finished;
            }
            catch (ThreadAbortException) { }
            catch (Exception e)
            {
                // Any exception other than a thread abort is logged and stored through
                // MyException. A thread abort ends the check without any further status change.
                Program.Logger.Error("ApplicationError", e);
                MyException = e;
            }

        }

        public enum VersionComparerEnum { NotSet, First, Second }

        public static VersionComparerEnum CompareVersion(string Version1, string Version2)
        {
            System.Text.RegularExpressions.Regex RegEx = new System.Text.RegularExpressions.Regex(@"^(\d+)(.\d+)?(.\d+)?(.\d+)?$");
            if (RegEx.IsMatch(Version1) && RegEx.IsMatch(Version2) && Version1.Split('.').Length == 4 && Version2.Split('.').Length == 4)
            {
                string[] V1 = Version1.Split('.');
                string[] V2 = Version2.Split('.');

                // The first part where Version1 is higher ends the loop with First. A part too
                // large for Int32 makes Convert.ToInt32 throw.
                for (int i = 0; i < V1.Length; i++)
                {
                    if (Convert.ToInt32(V2[i]) > Convert.ToInt32(V1[i])) return VersionComparerEnum.Second;
                    else if (Convert.ToInt32(V2[i]) < Convert.ToInt32(V1[i])) break;
                }
                return VersionComparerEnum.First;
            }
            return VersionComparerEnum.NotSet;
        }
    }
}
