/*
 * Models a web-service response made of a state, a numeric message type and a message text, and
 * converts it to and from an XML document with a root element holding a "state" and a "message"
 * child. Each constructor first fills a per-instance lookup table that maps each message type to a
 * default state and text. It then parses the XML while the object is in Reading mode and switches
 * to Writing mode afterwards. The Message and MessageTextType setters use that mode to unescape or
 * escape angle brackets in XML-typed text. After parsing, a static event reports any message whose
 * state is Fail, Warning or NotSet. InnerText and InnerXml build the output document anew on each
 * call.
 */
using System;
using System.Data;
using System.Xml;

namespace Common
{
    public class XmlWebServiceMessage
    {
        #region Delegates and Events

        /// <summary>
        /// Handlers of this static event receive notifications from every instance; it is raised
        /// only at the end of LoadXmlDocument, and only when a handler is attached.
        /// </summary>
        public delegate void XmlWebServiceMessageErrorDelegate(StateEnum State, MessageTypeEnum MessageType, string Message);
        public static event XmlWebServiceMessageErrorDelegate XmlWebServiceMessageError;

        #endregion

        #region Public properties

        /// <summary>
        /// Stays NotSet until the XML supplies a state or the MessageType setter fills it from the
        /// lookup table.
        /// </summary>
        private StateEnum StateValue = StateEnum.NotSet;
        /// <summary>
        /// Nastavuje nebo vrací stav zprávy.
        /// </summary>
        public StateEnum State
        {
            get { return StateValue; }
            set
            {
                StateValue = value;
            }
        }
        #endregion

        /// <summary>
        /// An empty text is the condition under which the MessageType setter inserts the table's
        /// default text.
        /// </summary>
        private string MessageValue = "";
        /// <summary>
        /// Nastavuje nebo vrací text zprávy.
        /// </summary>
        public string Message
        {
            get { return MessageValue; }
            set
            {
                // Only XML-typed text is transformed. In Reading mode entities are turned back
                // into "<" and ">", and in Writing mode "<" and ">" become "&lt;" and "&gt;". For
                // example, "<a>" written becomes "&lt;a&gt;".
                if (MessageTextType == MessageTextTypeEnum.XML)
                {
                    if (ProcessingStatus == ProcessingStatusEnum.Reading)
                    {
                        value = value.Replace("&lt;", "<").Replace("&gt;", ">");
                    }
                    else if (ProcessingStatus == ProcessingStatusEnum.Writing)
                    {
                        value = value.Replace("<", "&lt;").Replace(">", "&gt;");
                    }
                }
                MessageValue = value;
            }
        }

        /// <summary>
        /// Reading is in effect only while a constructor runs; afterwards every assignment to an
        /// XML-typed Message escapes "&lt;" and "&gt;".
        /// </summary>
        enum ProcessingStatusEnum
        {
            Reading,
            Writing
        }
        ProcessingStatusEnum ProcessingStatus = ProcessingStatusEnum.Writing;

        /// <summary>
        /// LoadMessageTypeTable sets no text, so switching to Reading here only leaves the object
        /// in Writing mode with the table filled.
        /// </summary>
        public XmlWebServiceMessage()
        {
            ProcessingStatus = ProcessingStatusEnum.Reading;
            LoadMessageTypeTable();
            ProcessingStatus = ProcessingStatusEnum.Writing;
        }

        /// <summary>
        /// Create new instance of XmlMessages class from XML.
        /// </summary>
        /// <param name="Xml">XML</param>
        public XmlWebServiceMessage(string Xml)
        {
            ProcessingStatus = ProcessingStatusEnum.Reading;
            LoadMessageTypeTable();
            // An empty string skips parsing and keeps the defaults: State NotSet, MessageType
            // _200_OK and empty text; a null string throws before the try block.
            if (Xml.Length > 0)
            {
                try
                {
                    XmlDocument XmlDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external resources such as
                    // referenced DTDs.
                    XmlDoc.XmlResolver = null;
                    XmlDoc.LoadXml(Xml);
                    // Any parsing or loading exception is swallowed, so values set before the
                    // failure remain; when LoadXml itself fails, the error event is not raised.
                    LoadXmlDocument(XmlDoc);
                }
                catch (Exception exc)
                {

                }
            }
            ProcessingStatus = ProcessingStatusEnum.Writing;
        }

        /// <summary>
        /// Create new instance of XmlMessages class from XmlDocument class.
        /// </summary>
        /// <param name="XmlDocument"></param>
        public XmlWebServiceMessage(XmlDocument XmlDocument)
        {
            ProcessingStatus = ProcessingStatusEnum.Reading;
            LoadMessageTypeTable();
            try
            {
                // A null document reaches the else branch of LoadXmlDocument and ends as type
                // _400_BadRequest with State NotSet and empty text.
                LoadXmlDocument(XmlDocument);
            }
            catch (Exception exc)
            {
            }
            ProcessingStatus = ProcessingStatusEnum.Writing;
        }

        /// <summary>
        /// Nastavuje nebo vrací typ textu uloženého v MessageProperty
        /// </summary>
        public MessageTextTypeEnum MessageTextType
        {
            get { return MessageTextTypeValue; }
            set
            {
                // Switching to XML re-encodes the text already stored, using the current mode.
                // Setting XML twice while writing therefore escapes it twice, for example "<"
                // becomes "&amp;lt;"-like "&lt;" text processed again.
                if (value == MessageTextTypeEnum.XML)
                {
                    // Message is read and written back through its own setter, which still sees
                    // the old text type because MessageTextTypeValue is assigned only afterwards;
                    // from Text to XML while writing, "<b>" therefore becomes "&lt;b&gt;" exactly
                    // once.
                    if (ProcessingStatus == ProcessingStatusEnum.Reading)
                    {
                        Message = Message.Replace("&lt;", "<").Replace("&gt;", ">");
                    }
                    else if (ProcessingStatus == ProcessingStatusEnum.Writing)
                    {
                        Message = Message.Replace("<", "&lt;").Replace(">", "&gt;");
                    }
                }
                MessageTextTypeValue = value;
            }
        }
        /// <summary>
        /// Text is the default, so plain messages pass through the Message setter unchanged.
        /// </summary>
        private MessageTextTypeEnum MessageTextTypeValue = MessageTextTypeEnum.Text;
        public enum MessageTextTypeEnum
        {
            Text,
            XML,
            HTML,
            RTF
        }

        /// <summary>
        /// Assigned directly rather than through the setter, so a fresh message reports _200_OK
        /// while State remains NotSet.
        /// </summary>
        private MessageTypeEnum MessageTypeValue = MessageTypeEnum._200_OK;
        /// <summary>
        /// Nastavuje nebo vrací typ zprávy.
        /// </summary>
        public MessageTypeEnum MessageType
        {
            get { return MessageTypeValue; }
            set
            {
                // Table values only fill gaps: a state or text already present is kept, so on a
                // fresh message, setting _403_Forbidden gives State Warning and the 403 text.
                if (State == StateEnum.NotSet)
                {
                    State = GetStateEnumTextStateEnum(value);
                }
                if (Message.Length == 0)
                {
                    // The table text goes through the Message setter, so it is escaped when the
                    // type is already XML.
                    Message = GetMessageTextStateEnum(value);
                }
                MessageTypeValue = value;
            }
        }

        #region State - MessageType, MessageText

        /// <summary>
        /// These numbers are written to and read from the messageType attribute; OK is an alias
        /// with the same value 200.
        /// </summary>
        public enum MessageTypeEnum
        {
            _0_NotSet = 0,
            _100_Continue = 100,
            _200_OK = 200,
            _400_BadRequest = 400,
            _401_Unauthorized = 401,
            _403_Forbidden = 403,
            _500_ServerError = 500,
            OK = _200_OK
        }

        /// <summary>
        /// The aliases share the four underlying values; parsing recognises only the names Success,
        /// Warning and Fail.
        /// </summary>
        public enum StateEnum
        {
            NotSet,
            Success,
            Warning,
            Fail,
            Ok = Success, OK = Success, Sucess = Success, CorrectMessage = Success,
            Error = Fail, MessageError = Fail, MessageWarning = Warning, WarningThroughXmlTransmitter = Warning
        }

        private DataTable MessageTypeTable = null;
        /// <summary>
        /// Each constructor calls this once per instance; a second call would add rows with IDs
        /// already in the table, which the primary key rejects.
        /// </summary>
        private void LoadMessageTypeTable()
        {
            if (MessageTypeTable == null)
            {
                MessageTypeTable = new System.Data.DataTable();
                MessageTypeTable.Columns.Add("ID", Type.GetType("System.Int32"));
                // The "+" names the nested enum, so the State column holds StateEnum values, which
                // the lookup methods cast back.
                MessageTypeTable.Columns.Add("State", Type.GetType("Common.XmlWebServiceMessage+StateEnum"));
                MessageTypeTable.Columns.Add("Message", Type.GetType("System.String"));

                // Making ID the primary key lets Rows.Find look up a row by its numeric message
                // type.
                DataColumn[] PrimaryKeyColumns = new DataColumn[1];
                PrimaryKeyColumns[0] = MessageTypeTable.Columns["ID"];
                MessageTypeTable.PrimaryKey = PrimaryKeyColumns;
            }

            MessageTypeTable.Rows.Add(GetMessageEnumInt32(MessageTypeEnum._0_NotSet), StateEnum.NotSet, "Zpráva pro uživatele nebyla inicializována.");
            MessageTypeTable.Rows.Add(GetMessageEnumInt32(MessageTypeEnum._100_Continue), StateEnum.Success, "Server úspěšně provedl požadavek.");
            MessageTypeTable.Rows.Add(GetMessageEnumInt32(MessageTypeEnum._200_OK), StateEnum.Success, "Server úspěšně provedl požadavek.");
            // The rows for 400 and 401 have empty text, so the lookup methods treat them like
            // missing rows: State stays NotSet and Message stays empty.
            MessageTypeTable.Rows.Add(GetMessageEnumInt32(MessageTypeEnum._400_BadRequest), StateEnum.Fail, "");
            MessageTypeTable.Rows.Add(GetMessageEnumInt32(MessageTypeEnum._401_Unauthorized), StateEnum.Warning, "");
            MessageTypeTable.Rows.Add(GetMessageEnumInt32(MessageTypeEnum._403_Forbidden), StateEnum.Warning, "Systém odmítl přístup z důvodu nedostatečných oprávnění. Pravděpodobně byly zadány špatné přihlašovací údaje nebo Váš účet byl zablokován. Pokud potíže přetrvávají, kontaktujte prosím společnost syleLin.");
            MessageTypeTable.Rows.Add(GetMessageEnumInt32(MessageTypeEnum._500_ServerError), StateEnum.Fail, "Vzdálený server způsobil chybu. Pokud potíže přetrvávají, kontaktujte prosím společnost syleLin.");
        }

        /// <summary>
        /// For example, _403_Forbidden gives 403.
        /// </summary>
        private int GetMessageEnumInt32(MessageTypeEnum Type)
        {
            return Convert.ToInt32(Type);
        }

        private MessageTypeEnum GetMessageEnumType(string TypeInt32)
        {
            // Text that Number.IsNumber rejects maps to _0_NotSet without conversion.
            if (Number.IsNumber(TypeInt32) == true)
            {
                int TypeInt32Value = Convert.ToInt32(TypeInt32);
                return GetMessageEnumType(TypeInt32Value);
            }
            else return MessageTypeEnum._0_NotSet;
        }

        /// <summary>
        /// Scans every defined value; a number with no member, such as 404, maps to _0_NotSet.
        /// </summary>
        private MessageTypeEnum GetMessageEnumType(int TypeInt32)
        {
            foreach (MessageTypeEnum MessageState in Enum.GetValues(typeof(MessageTypeEnum)))
            {
                int CurrentTypeInt32 = Convert.ToInt32(MessageState);
                if (Convert.ToInt32(CurrentTypeInt32) == TypeInt32)
                {
                    return MessageState;
                }
            }
            return MessageTypeEnum._0_NotSet;
        }

        private string GetMessageTextStateEnum(MessageTypeEnum Type)
        {
            int MessageTypeInt32 = Convert.ToInt32(Type);
            // A type with no row, or with empty text, gives "".
            DataRow rw = MessageTypeTable.Rows.Find(MessageTypeInt32);
            if (rw != null)
            {
                if (rw["Message"] != System.DBNull.Value || rw["Message"] != null)
                {
                    if (rw["Message"].ToString().Length > 0)
                    {
                        return rw["Message"].ToString();
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the row's state only when the row's text is not empty, so 400 gives NotSet even
        /// though its row says Fail.
        /// </summary>
        private StateEnum GetStateEnumTextStateEnum(MessageTypeEnum Type)
        {
            int MessageTypeInt32 = Convert.ToInt32(Type);
            DataRow rw = MessageTypeTable.Rows.Find(MessageTypeInt32);
            if (rw != null)
            {
                if (rw["Message"] != System.DBNull.Value || rw["Message"] != null)
                {
                    if (rw["Message"].ToString().Length > 0)
                    {
                        return (StateEnum)rw["State"];
                    }
                }
            }
            return StateEnum.NotSet;
        }
        #endregion

        #region Xml <-> Xml Document
        /// <summary>
        /// Children are read by position: the first must be named "state" and the second "message",
        /// in any letter case; in the reverse order, neither is read.
        /// </summary>
        private void LoadXmlDocument(XmlDocument XmlDocument)
        {
            XmlDocument xDoc = XmlDocument;
            if (xDoc != null)
            {
                if (xDoc.DocumentElement != null)
                {
                    if (xDoc.DocumentElement.ChildNodes.Count > 0)
                    {

                        #region State
                        if (xDoc.DocumentElement.ChildNodes[0].Name.Equals("state", StringComparison.InvariantCultureIgnoreCase) == true)
                        {
                            // Any other state text leaves State unchanged.
                            if (xDoc.DocumentElement.ChildNodes[0].InnerText.Equals(nameof(StateEnum.Success), StringComparison.InvariantCultureIgnoreCase) == true)
                            {
                                State = StateEnum.Success;
                            }
                            else if (xDoc.DocumentElement.ChildNodes[0].InnerText.Equals(nameof(StateEnum.Warning), StringComparison.InvariantCultureIgnoreCase) == true)
                            {
                                State = StateEnum.Warning;
                            }
                            else if (xDoc.DocumentElement.ChildNodes[0].InnerText.Equals(nameof(StateEnum.Fail), StringComparison.InvariantCultureIgnoreCase) == true)
                            {
                                State = StateEnum.Fail;
                            }
                        }
                        #endregion

                        #region Message
                        if (xDoc.DocumentElement.ChildNodes.Count > 1 && xDoc.DocumentElement.ChildNodes[1].Name.Equals("message", StringComparison.InvariantCultureIgnoreCase) == true)
                        {
                            // The text is stored before messageTextType is read, while the type is
                            // still the default Text, so it is kept as read; switching to XML
                            // afterwards in Reading mode unescapes it once.
                            Message = xDoc.DocumentElement.ChildNodes[1].InnerText;
                            if (xDoc.DocumentElement.ChildNodes[1].Attributes["messageTextType"] != null)
                            {
                                string MessageTextTypeString = xDoc.DocumentElement.ChildNodes[1].Attributes["messageTextType"].Value.ToString();
                                // The names are compared without regard to case because the writer
                                // emits them in lower case, such as "xml".
                                foreach (string MSType in Enum.GetNames(typeof(MessageTextTypeEnum)))
                                {
                                    if (MessageTextTypeString.Equals(MSType, StringComparison.InvariantCultureIgnoreCase) == true)
                                    {
                                        MessageTextType = (MessageTextTypeEnum)Enum.Parse(typeof(MessageTextTypeEnum), MSType);
                                        break;
                                    }
                                }
                            }
                            // The type is applied last, so the state and the non-empty text read
                            // from the XML take precedence over the table defaults.
                            if (xDoc.DocumentElement.ChildNodes[1].Attributes["messageType"] != null)
                            {
                                string MessageTypeInt32 = xDoc.DocumentElement.ChildNodes[1].Attributes["messageType"].Value.ToString();
                                MessageType = GetMessageEnumType(MessageTypeInt32);
                            }
                        }
                        #endregion

                    }
                }
            }
            else
            {
                MessageType = MessageTypeEnum._400_BadRequest;
            }

            // NotSet also covers documents whose state element was missing or unrecognised.
            if (State == StateEnum.Fail || State == StateEnum.Warning || State == StateEnum.NotSet)
            {
                if (XmlWebServiceMessageError != null)
                {
                    XmlWebServiceMessageError(State, MessageType, Message);
                }
            }
        }
        /// <summary>
        /// Builds the document in the layout that LoadXmlDocument expects: an XML declaration and a
        /// "response" root with "state" first and "message" second.
        /// </summary>
        private XmlDocument GetXmlDocument()
        {
            XmlDocument XmlDoc = new XmlDocument();

            XmlDeclaration xDeclaration = XmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlDoc.AppendChild(xDeclaration);

            XmlNode DocumentElementItem = XmlDoc.CreateElement("response");

            #region Состояние
            XmlNode StateItem = XmlDoc.CreateElement("state");
            StateItem.InnerText = StateValue.ToString();
            DocumentElementItem.AppendChild(StateItem);
            #endregion

            #region Сообщение - состояние запроса
            XmlNode MessageItem = XmlDoc.CreateElement("message");

            XmlAttribute attrType = XmlDoc.CreateAttribute("messageType");
            // For example, _401_Unauthorized is written as "401".
            attrType.InnerText = GetMessageEnumInt32(this.MessageType).ToString();
            MessageItem.Attributes.Append(attrType);

            XmlAttribute attrTextType = XmlDoc.CreateAttribute("messageTextType");
            attrTextType.InnerText = MessageTextTypeValue.ToString().ToLower();
            MessageItem.Attributes.Append(attrTextType);

            // The element escapes the stored text again, so a stored "&lt;b&gt;" is serialized as
            // "&amp;lt;b&amp;gt;"; reading it back yields "&lt;b&gt;", which the XML text type
            // turns into "<b>".
            MessageItem.InnerText = MessageValue;
            DocumentElementItem.AppendChild(MessageItem);
            #endregion

            XmlDoc.AppendChild(DocumentElementItem);
            return XmlDoc;
        }

        /// <summary>
        /// Vrací text InnerXML objektu XmlDocument.
        /// </summary>
        public string InnerText
        {
            // Each call serializes a newly built document, so the string reflects the object's
            // current values.
            get { return GetXmlDocument().InnerXml; }
        }

        /// <summary>
        /// Vrací objekt XmlDocument.
        /// </summary>
        public XmlDocument InnerXml
        {
            // A new document is returned on each call, so editing it does not change this message.
            get { return GetXmlDocument(); }
        }
        #endregion
    }
}
