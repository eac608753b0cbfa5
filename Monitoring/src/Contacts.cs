/*
 * Pulls the contact list from the server's Contacts.asmx/GetContacts and upserts each entry into
 * the local Contacts table, keyed by TYPE. For each contact element, the type, phone and email
 * children are read by case-insensitive name and their single quotes are doubled for the SQL
 * literals. A lookup by TYPE then chooses between INSERT and UPDATE. The first failed database
 * call stops the loop and leaves earlier contacts written. ContactDownloaded fires after every
 * run, whether or not anything was downloaded or stored.
 */
using System;
using Common;

namespace Monitoring
{
    public class Contacts
    {
        public delegate void CommonEvent();
        public static event CommonEvent ContactDownloaded;

        public static void DownloadContacts()
        {
            XmlWebServiceMessage INFO = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "Contacts.asmx/GetContacts", "", true));

            // Nothing is written unless the service message reports OK.
            if (INFO.State == XmlWebServiceMessage.StateEnum.OK)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(INFO.Message);
                foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    // Other children of the root are skipped, and the match ignores case.
                    if (node.Name.Equals("contact", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A missing child leaves its field empty, so a contact without a type is
                        // matched against rows whose TYPE is empty.
                        string TYPE = "";
                        string PHONE = "";
                        string EMAIL = "";

                        foreach (System.Xml.XmlNode subnode in node.ChildNodes)
                        {
                            switch (subnode.Name.ToLower())
                            {
                                case "type":
                                    TYPE = subnode.InnerText;
                                    break;
                                case "phone":
                                    PHONE = subnode.InnerText;
                                    break;
                                case "email":
                                    EMAIL = subnode.InnerText;
                                    break;
                            }
                        }

                        // Doubling keeps a value inside its literal: it's becomes 'it''s'.
                        TYPE = TYPE.Replace("'", "''");
                        PHONE = PHONE.Replace("'", "''");
                        EMAIL = EMAIL.Replace("'", "''");

                        // TOP 1 gives a null Result when no row has this TYPE, which selects
                        // INSERT; otherwise the UPDATE changes every row with that TYPE.
                        DatabaseResult EXISTSinDB = MdbDatabase.MonitoringMdbClient.ExecuteScalar("SELECT TOP 1 ID FROM Contacts WHERE [TYPE] = '" + TYPE + "'", MonitoringDatabase.Config);
                        if (EXISTSinDB.State == DatabaseResult.StateEnum.OK)
                        {
                            if (EXISTSinDB.Result == null)
                            {
                                DatabaseResult INSERT = MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("INSERT INTO Contacts ([TYPE], [PHONE], [EMAIL]) VALUES('" + TYPE + "', '" + PHONE + "', '" + EMAIL + "')", MonitoringDatabase.Config);
                                if (INSERT.State != DatabaseResult.StateEnum.OK)
                                    break;
                            }
                            else
                            {
                                DatabaseResult UPDATE = MdbDatabase.MonitoringMdbClient.ExecuteNonQuery("UPDATE Contacts SET [PHONE] = '" + PHONE + "', [EMAIL] = '" + EMAIL + "' WHERE [TYPE] = '" + TYPE + "'", MonitoringDatabase.Config);
                                if (UPDATE.State != DatabaseResult.StateEnum.OK)
                                    break;
                            }
                        }
                        else
                            break;
                    }
                }
            }

            // Raised even when the request or a database call failed, so subscribers cannot assume
            // fresh data.
            ContactDownloaded?.Invoke();
        }

    }
}
