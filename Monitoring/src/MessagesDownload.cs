/*
 * Keeps the local Messages table in step with the server's MessagesForUser service and reports how
 * many stored messages are unread. DownloadNewMessages sends the user name, HASH and the newest
 * stored HASHSTRING to GetMessages. For each returned message it fetches the body through
 * DownloadMessageContent, writes it to a .mfm file and inserts a header row with READFLAG 0.
 * CheckForUnReadMessages counts rows whose ReadFlag is not 1 and raises UnReadMessages, both at
 * Initialize and after every download attempt, even a failed one.
 */
using System;

using Common;
using System.Xml;

namespace Monitoring
{
    public class MessagesDownload
    {
        public delegate void UnReadMessagesDelegate(int Count);
        /// <summary>
        /// Receives the unread count, which is 0 when the count query fails.
        /// </summary>
        public static event UnReadMessagesDelegate UnReadMessages;


        public static void Initialize()
        {
            CheckForUnReadMessages();
        }

        public static void CheckForUnReadMessages()
        {
            // Stays 0 when the query fails or returns non-numeric text, so subscribers still get
            // an event.
            int Count = 0;

            DatabaseResult INFO = MdbDatabase.MonitoringMdbClient.ExecuteScalar("SELECT COUNT(*) FROM Messages WHERE ReadFlag <> 1;", MonitoringDatabase.MessagesForUser);
            if (INFO.State == DatabaseResult.StateEnum.OK)
            {
                if (Common.Number.IsNumber(INFO.Result.ToString()))
                    Count = Convert.ToInt32(INFO.Result.ToString());
            }
            if (UnReadMessages != null)
                UnReadMessages(Count);
        }

        public static string LastHashString
        {
            get
            {
                // The newest row by ID, not by SENT, is taken; an empty table or an empty hash
                // gives "", which is sent as an empty LastHashString.
                DatabaseResult INFO = MdbDatabase.MonitoringMdbClient.ExecuteScalar("SELECT TOP 1 HASHSTRING FROM Messages ORDER BY ID DESC;", MonitoringDatabase.MessagesForUser);
                if (INFO.Result != null)
                {
                    if (INFO.Result.ToString().Length > 0)
                        return INFO.Result.ToString();
                }
                return "";
            }
        }

        public static void DownloadNewMessages()
        {
            try
            {
                // The request string is built once, so LastHashString is queried a single time per
                // download.
                XmlWebServiceMessage INFO = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "MessagesForUser.asmx/GetMessages", "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH + "&LastHashString=" + LastHashString, true));
                if (INFO.MessageType == XmlWebServiceMessage.MessageTypeEnum.OK)
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.LoadXml(INFO.Message);
                    // The count attribute must exist, be numeric and be above 0 before any child
                    // is processed; after that, every child of the root is treated as a message
                    // regardless of count.
                    if (doc.DocumentElement.Attributes["count"] != null)
                    {
                        if (Common.Number.IsNumber(doc.DocumentElement.Attributes["count"].InnerText))
                        {
                            int CountOfMessages = Convert.ToInt32(doc.DocumentElement.Attributes["count"].InnerText);
                            if (CountOfMessages > 0)
                            {

                                foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
                                {
                                    string FromName = "";
                                    string Subject = "";
                                    // Sent defaults to the current time when a message has no sent
                                    // element. Bad sent text makes Convert.ToDateTime throw, which
                                    // ends the whole download through the catch below.
                                    DateTime Sent = DateTime.Now;
                                    string HashString = "";

                                    foreach (System.Xml.XmlNode subnode in node.ChildNodes)
                                    {
                                        switch (subnode.Name.ToLower())
                                        {
                                            case "hash":
                                                HashString = subnode.InnerText;
                                                break;
                                            case "from":
                                                FromName = subnode.InnerText;
                                                break;
                                            case "subject":
                                                Subject = subnode.InnerText;
                                                break;
                                            case "sent":
                                                Sent = Convert.ToDateTime(subnode.InnerText);
                                                break;
                                        }
                                    }

                                    // The header row is inserted only after the body file is
                                    // written. The first failed body download stops the loop, and
                                    // headers already inserted stay.
                                    if (DownloadMessageContent(HashString))
                                    {
                                        // Date parts are joined without zero padding as
                                        // year-month-day hour:minute:second, so a time of 9:07:03
                                        // is written as 9:7:3.
                                        DatabaseResult Execution = MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO [Messages] ([HASHSTRING], [SENT], [FROM], [SUBJECT], [READFLAG])" +
                                            "VALUES('" + HashString.Replace("'", "''") + "', CDate('" + Sent.Year.ToString() + "-" + Sent.Month.ToString() + "-" + Sent.Day.ToString() + " " + Sent.Hour.ToString() + ":" + Sent.Minute.ToString() + ":" + Sent.Second.ToString() + "'), '" + FromName.Replace("'", "''") + "', '" + Subject.Replace("'", "''") + "', '0')", MonitoringDatabase.MessagesForUser);
                                    }
                                    else
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Logger.Error("ApplicationError", ex);
            }

            // Runs after success and failure alike, so the unread count is always refreshed.
            CheckForUnReadMessages();
        }

        public static string MessageFilePath
        {
            get
            {
                // %file% is a placeholder that DownloadMessageContent replaces with the message
                // hash.
                return ApplicationFolders.CommonApplicationData.MessagesContainer + @"\%file%.mfm";
            }
        }

        public static bool DownloadMessageContent(string HashString)
        {
            // INFO is null when the connection, authorization or XML parse failed, since
            // PostRequestWebService logs such failures and returns null.
            System.Xml.XmlDocument INFO = Communications.PostRequestWebService(Communications.Server_syleLin + "MessagesForUser.asmx/GetMessageByHash", "UserName=" + Registration.UserName + "&HASH=" + syleLinServer.HASH + "&Message=" + HashString, true);
            if (INFO != null)
            {
                string FilePath = MessageFilePath.Replace("%file%", HashString);
                // A hash containing separators or ..\ would resolve outside the messages folder;
                // in that case no file is written and false stops the caller's loop.
                if (!IsInMessagesFolder(FilePath))
                    return false;
                using (System.IO.StreamWriter output = new System.IO.StreamWriter(FilePath))
                {
                    // Only the root element's inner text is stored, not the XML markup.
                    output.Write(INFO.DocumentElement.InnerText);
                    output.Close();
                }
                return true;
            }
            else
            {
                INFO = null;
                return false;
            }
        }

        private static bool IsInMessagesFolder(string FilePath)
        {
            // Substituting _ gives a sample file path whose directory is the resolved messages
            // folder. The comparison ignores case, and a file must sit directly in that folder,
            // not in a subfolder.
            string Folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(MessageFilePath.Replace("%file%", "_")));
            string FullPath = System.IO.Path.GetFullPath(FilePath);
            return string.Equals(System.IO.Path.GetDirectoryName(FullPath), Folder, StringComparison.OrdinalIgnoreCase);
        }

    }
}
