/*
 * Caches the settings row of a local Registration table as parallel lists of column names and
 * string values, and fills that row from a remote web service. ReloadRegistration must run before
 * the getters and setters can find any name; until then GetValue returns null and SetValue does
 * nothing. SetValue writes each change straight to the table and reads it back, and Initialize
 * links the stored hash with syleLinServer so that hash changes are stored. DownloadLicences
 * replaces the local Licences table with the server's list. A fixed-key string cipher and a small
 * name-plus-exception holder sit alongside.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Common;
using Communication;
using System.Xml;
using MdbDatabase;

namespace Monitoring
{
    public static class Registration
    {
        /// <summary>
        /// Column names of Registration. HiddenValues holds the first row's values at the same
        /// indexes, so the two lists must always be rebuilt together.
        /// </summary>
        private static List<String> HiddenNames = new List<String>();
        private static List<String> HiddenValues = new List<String>();

        /// <summary>
        /// Member names are looked up through ToString in HiddenNames with an exact, case-sensitive
        /// match, so each must equal a Registration column name. A member with no such column is
        /// ignored by SetValue and read as null by GetValue.
        /// </summary>
        public enum NamesEnum
        {
            SubjectType,
            UserName,
            Password,
            Email,
            Company,
            FirstName,
            LastName,
            Adress_Street,
            Adress_City,
            Adress_PostalCode,
            IC,
            DIC,
            VS,
            Person_FirstName,
            Person_LastName,
            Person_Email,
            Person_PhoneNumber,
            LastDownloadedID,
            LicenceCode,
            MotherboardID,
            ApplicationVersion,
            ApplicationType,
            HashVerification,
            ValidUntil
        }

        private static bool TriedDownloadUser = false;

        /// <summary>
        /// Loads the stored hash into syleLinServer and then subscribes, so a later hash change is
        /// written back through SetValue.
        /// </summary>
        public static void Initialize()
        {
            // GetValue returns null here if ReloadRegistration has not yet filled the cache, so
            // this needs to run after it.
            syleLinServer.HASH = GetValue(NamesEnum.HashVerification);
            syleLinServer.HashChanged += new syleLinServer.HashChangedDelegate(syleLinServer_HashChanged);
        }

        public static void ReloadRegistration()
        {
            // Only a successful query replaces the cache; on an error the previous names and
            // values stay.
            DatabaseResult Result = MdbClient.Execute("SELECT * FROM Registration", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            if (Result.State == DatabaseResult.StateEnum.Ok)
            {
                HiddenNames.Clear();
                HiddenValues.Clear();
                // Names come from the result's columns, so the cache follows whatever columns the
                // table has.
                foreach (DataColumn col in (Result.Result as DataTable).Columns)
                {
                    HiddenNames.Add(col.ColumnName);
                }
                if ((Result.Result as DataTable).Rows.Count > 0)
                {
                    DataRow Row = (Result.Result as DataTable).Rows[0];
                    foreach (String s in HiddenNames)
                    {
                        HiddenValues.Add(Row[s].ToString());
                    }
                }
                else
                {
                    // With no row yet, a row with ID 1 is inserted so later UPDATE statements have
                    // a row to change, and the cache gets an empty string for each column.
                    MonitoringMdbClient.ExecuteNonQuery("INSERT INTO Registration (ID) VALUES('1')", MonitoringDatabase.Config);

                    foreach (String s in HiddenNames)
                    {
                        HiddenValues.Add("");
                    }
                }
            }
        }

        public static bool DownloadRegInformation()
        {
            TriedDownloadUser = false;
            // The credentials are the cached UserName and PassWord, so the registration row should
            // already be loaded.
            XmlWebServiceMessage Response = new XmlWebServiceMessage(Internet.PostRequestWebService(Communications.Server_syleLin + @"UserInfo.asmx/GetRegistrationInfo", "UserName=" + UserName + "&PassWord=" + PassWord));
            if (Response.State == XmlWebServiceMessage.StateEnum.Ok)
            {
                // Turns the escaped markup in the message back into tags before the XML check.
                // Replacing "&gt" without the semicolon still works for "&gt;", because the
                // trailing ";" is removed after it.
                String XmlString = Response.Message.Replace("&lt;", "<").Replace("&gt", ">");
                // The method returns false when the reply is not OK or not well-formed XML; in
                // that case nothing is changed.
                if (XmlDoc.IsXML(XmlString))
                {
                    XmlDocument DocResult = new XmlDocument();
                    DocResult.LoadXml(XmlString);

                    // Only the root's direct children are read, matched by lower-cased name.
                    // Unknown elements are skipped, missing ones leave stored values as they are,
                    // and each SetValue writes to the database at once.
                    foreach (XmlNode xNode in DocResult.DocumentElement.ChildNodes)
                    {
                        switch (xNode.Name.ToLower())
                        {
                            case "username":
                                SetValue(NamesEnum.UserName, xNode.InnerText);
                                break;
                            case "password":
                                SetValue(NamesEnum.Password, xNode.InnerText);
                                break;
                            case "email":
                                SetValue(NamesEnum.Email, xNode.InnerText);
                                break;
                            case "subjecttype":
                                SetValue(NamesEnum.SubjectType, xNode.InnerText);
                                break;
                            case "company":
                                SetValue(NamesEnum.Company, xNode.InnerText);
                                break;
                            case "firstname":
                                SetValue(NamesEnum.FirstName, xNode.InnerText);
                                break;
                            case "lastname":
                                SetValue(NamesEnum.LastName, xNode.InnerText);
                                break;
                            // The XML name is spelled address_street while the column and enum
                            // member use Adress_Street; city and postal code follow the same
                            // pattern.
                            case "address_street":
                                SetValue(NamesEnum.Adress_Street, xNode.InnerText);
                                break;
                            case "address_city":
                                SetValue(NamesEnum.Adress_City, xNode.InnerText);
                                break;
                            case "address_postalcode":
                                SetValue(NamesEnum.Adress_PostalCode, xNode.InnerText);
                                break;
                            case "ic":
                                SetValue(NamesEnum.IC, xNode.InnerText);
                                break;
                            case "dic":
                                SetValue(NamesEnum.DIC, xNode.InnerText);
                                break;
                            case "person_firstname":
                                SetValue(NamesEnum.Person_FirstName, xNode.InnerText);
                                break;
                            case "person_lastname":
                                SetValue(NamesEnum.Person_LastName, xNode.InnerText);
                                break;
                            case "person_email":
                                SetValue(NamesEnum.Person_Email, xNode.InnerText);
                                break;
                            case "person_phonenumber":
                                SetValue(NamesEnum.Person_PhoneNumber, xNode.InnerText);
                                break;
                            case "lastdownloadedid":
                                SetValue(NamesEnum.LastDownloadedID, xNode.InnerText);
                                break;
                            case "hashverification":
                                SetValue(NamesEnum.HashVerification, xNode.InnerText);
                                // The hash handed to syleLinServer is read from the cache after
                                // SetValue has reloaded it, so it is the value as stored in the
                                // table.
                                syleLinServer.HASH = GetValue(NamesEnum.HashVerification);
                                break;
                            case "validuntil":
                                SetValue(NamesEnum.ValidUntil, xNode.InnerText);
                                break;
                        }
                    }
                    // True means a valid XML reply was processed, even if it carried no known
                    // elements.
                    return true;
                }
            }
            return false;
        }

        public static void DownloadLicences(bool showWindow = false)
        {
            XmlWebServiceMessage Response = new XmlWebServiceMessage(Internet.PostRequestWebService(Communications.Server_syleLin + @"UserInfo.asmx/GetLicenceInfo", "UserName=" + UserName + "&PassWord=" + PassWord));
            if (Response.State == XmlWebServiceMessage.StateEnum.Ok)
            {
                // All stored licences are deleted before the reply is parsed. LoadXml throws on a
                // malformed message, which leaves Licences empty.
                DatabaseResult result = MdbClient.ExecuteNonQuery(@"DELETE FROM Licences", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                if (result.State == DatabaseResult.StateEnum.Ok)
                {
                    XmlDocument DocResult = new XmlDocument();
                    DocResult.LoadXml(Response.Message);

                    // Each item becomes one row. Fields missing from an item keep their defaults:
                    // empty strings, a fixed expiration value and zero limits.
                    foreach (XmlNode xNode in DocResult.SelectNodes("/licence/item"))
                    {
                        String ID_APP = "";
                        String LICENCE_NAME = "";
                        String LICENCE_NAME_SUB = "";
                        String EXPIRATION_DATE = "2000-01-01 00:00:00";
                        String MAXIMUM_IDENTIFIERS = "0";
                        String MAXIMUM_PROFILES = "0";
                        String APP_KEY = "";
                        String APP_TYPE = "";

                        foreach (XmlNode val in xNode.ChildNodes)
                        {
                            switch (val.Name.ToLower())
                            {
                                case "applicationidentifier":
                                    ID_APP = val.InnerText;
                                    break;
                                case "licencename":
                                    LICENCE_NAME = val.InnerText;
                                    break;
                                case "licencenamesub":
                                    LICENCE_NAME_SUB = val.InnerText;
                                    break;
                                case "expirationdate":
                                    EXPIRATION_DATE = val.InnerText;
                                    break;
                                case "maximumidentifiers":
                                    MAXIMUM_IDENTIFIERS = val.InnerText;
                                    break;
                                case "maximumprofiles":
                                    MAXIMUM_PROFILES = val.InnerText;
                                    break;
                                case "appkey":
                                    APP_KEY = val.InnerText;
                                    break;
                                case "apptype":
                                    APP_TYPE = val.InnerText;
                                    break;
                            }
                        }
                        // Values are quoted text with their quotes doubled by EscapeSql, so a
                        // value such as it's is stored as given.
                        DatabaseResult resultLicence = MdbClient.ExecuteNonQuery(String.Format("INSERT INTO Licences (APPLICATION_IDENTIFIER, LICENCE_NAME, LICENCE_NAME_SUB, EXPIRATION_DATE, MAXIMUM_IDENTIFIERS, MAXIMUM_PROFILES, APP_KEY, APP_TYPE) VALUES('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}')", EscapeSql(ID_APP), EscapeSql(LICENCE_NAME), EscapeSql(LICENCE_NAME_SUB), EscapeSql(EXPIRATION_DATE), EscapeSql(MAXIMUM_IDENTIFIERS), EscapeSql(MAXIMUM_PROFILES), EscapeSql(APP_KEY), EscapeSql(APP_TYPE)), Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                        if (resultLicence.State == DatabaseResult.StateEnum.Error)
                        {
                            if (showWindow) System.Windows.Forms.MessageBox.Show("Aplikaci se nepodařilo zapsat licence ze serveru syleLin\n\n" + resultLicence.Exception.Message, "Monitoring", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            // The first failed insert stops the loop, so rows already written stay
                            // and the remaining items are dropped.
                            break;
                        }
                    }
                }
                else
                {
                    if (showWindow) System.Windows.Forms.MessageBox.Show("Aplikaci se nepodařilo zapsat licence ze serveru syleLin\n\n" + result.Exception.Message, "Monitoring", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }

                // This runs after any reply marked OK, even when the delete or an insert failed.
                Licences.Initialize();
            }
            else
            {
                if (showWindow)
                {
                    // With showWindow set, the server's own message is shown when there is one;
                    // otherwise a fixed text is shown.
                    if (Response.Message.Length > 0)
                    {
                        System.Windows.Forms.MessageBox.Show(Response.Message, "Monitoring", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Aplikaci se nepodařilo stáhnout licence ze serveru syleLin", "Monitoring", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }
            }
        }

        private static String EscapeSql(String value)
        {
            // Doubling quotes keeps a value inside its SQL string literal, e.g. it's becomes
            // it''s; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        private static void ReloadValue(String Name)
        {
            // Reads back the value actually stored, and a null scalar becomes "". Name must
            // already be in HiddenNames, or the index is -1 and the assignment throws; SetValue
            // calls this only after that check.
            DatabaseResult Result = MdbClient.ExecuteScalar(@"SELECT TOP 1 " + Name + @" FROM Registration", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
            if (Result.Result == null)
            {
                HiddenValues[HiddenNames.IndexOf(Name)] = "";
            }
            else
            {
                HiddenValues[HiddenNames.IndexOf(Name)] = Result.Result.ToString();
            }
        }

        /// <summary>
        /// Reloads the cache on every read. If no user name is stored, it asks the web service
        /// once, using the currently cached credentials, before answering.
        /// </summary>
        public static bool HasUser
        {
            get
            {
                ReloadRegistration();
                if (Registration.GetValue(NamesEnum.UserName).Length > 0)
                {
                    return true;
                }
                else
                {
                    Registration.DownloadRegInformation();
                    if (Registration.GetValue(NamesEnum.UserName).Length > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        public static String UserName
        {
            get { return GetValue(NamesEnum.UserName); }
        }

        public static String PassWord
        {
            get { return GetValue(NamesEnum.Password); }
        }

        /// <summary>
        /// Metoda na získání vloženého parametru registrace
        /// </summary>
        /// <param name="Name">Název parametru, který se chce získat</param>
        /// <returns>Hodnota v buňce Registrace</returns>
        public static String GetValue(String Name)
        {
            // Exact, case-sensitive lookup; an unknown name or an unloaded cache gives null rather
            // than "".
            int index = HiddenNames.IndexOf(Name);
            if (index >= 0)
            {
                return HiddenValues[index];
            }
            return null;
        }

        /// <summary>
        /// Metoda na získání vloženého parametru registrace
        /// </summary>
        /// <param name="Name">Název parametru, který se chce získat</param>
        /// <returns>Hodnota v buňce Registrace</returns>
        public static String GetValue(NamesEnum Name)
        {
            int index = HiddenNames.IndexOf(Name.ToString());
            if (index >= 0)
            {
                return HiddenValues[index];
            }
            return null;
        }
        
        /// <summary>
        /// Metoda na nastavení vlastní hodnoty podle názvu sloupce
        /// </summary>
        /// <param name="Name">Název sloupce</param>
        /// <param name="Value">Hodnota k nastavení a zapsání Registrace</param>
        public static void SetValue(String Name, String Value)
        {
            // This overload puts Name into the SQL without brackets, while the enum overload
            // brackets it. The UPDATE has no WHERE clause, so it sets the column in every
            // Registration row. The cache is set first and then replaced by the value read back,
            // so after a failed write it normally holds the old stored value.
            int index = HiddenNames.IndexOf(Name);
            if (index >= 0)
            {
                HiddenValues[index] = Value;
                DatabaseResult result = MdbClient.ExecuteNonQuery(@"UPDATE Registration SET " + Name + " = '" + EscapeSql(Value) + "'", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                if (result.State == DatabaseResult.StateEnum.Error) Program.Logger.Error(String.Format("Error updating Registration, name: {0}, message: {1}", Name, result.Exception.Message));
                ReloadValue(Name);
            }
        }

        /// <summary>
        /// Metoda na nastavení vlastní hodnoty podle názvu sloupce
        /// </summary>
        /// <param name="Name">Název sloupce</param>
        /// <param name="Value">Hodnota k nastavení a zapsání Registrace</param>
        public static void SetValue(NamesEnum Name, String Value)
        {
            int index = HiddenNames.IndexOf(Name.ToString());
            if (index >= 0)
            {
                HiddenValues[index] = Value;
                DatabaseResult result = MdbClient.ExecuteNonQuery(@"UPDATE Registration SET [" + Name.ToString() + "] = '" + EscapeSql(Value) + "'", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
                if (result.State == DatabaseResult.StateEnum.Error) Program.Logger.Error(String.Format("Error updating Registration, name: {0}, message: {1}", Name, result.Exception.Message));
                ReloadValue(Name.ToString());
            }
        }

        /// <summary>
        /// Attached in Initialize; stores each new hash reported by syleLinServer.
        /// </summary>
        private static void syleLinServer_HashChanged(string Hash)
        {
            SetValue(NamesEnum.HashVerification, Hash);
        }
    }

    /// <summary>
    /// Encrypts and decrypts strings with Rijndael in CFB mode, using a key derived from the fixed
    /// passphrase by PasswordDeriveBytes and the fixed IV. Output is Base64, and Decrypt only
    /// undoes Encrypt run with the same constants.
    /// </summary>
    public static class StringCipher
    {
        // This constant is used to determine the keysize of the encryption algorithm in bits.
        // We divide this by 8 within the code below to get the equivalent number of bytes.
        private const string initVector = "IV_PLACEHOLDER16";
        private const string passPhrase = "PASSPHRASE_PLACEHOLDER";
        /// <summary>
        /// 256 bits, so GetBytes(keysize / 8) draws 32 key bytes.
        /// </summary>
        private const int keysize = 256;

        public static string Encrypt(string plainText)
        {
            byte[] initVectorBytes;
            initVectorBytes = System.Text.Encoding.UTF8.GetBytes(initVector);

            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            System.Security.Cryptography.PasswordDeriveBytes password = new System.Security.Cryptography.PasswordDeriveBytes(passPhrase, null);
            // The same passphrase with no salt gives the same 32 bytes on every call, so Encrypt
            // and Decrypt derive the same key separately.
            byte[] keyBytes = password.GetBytes(keysize / 8);
            System.Security.Cryptography.RijndaelManaged symmetricKey = new System.Security.Cryptography.RijndaelManaged();
            symmetricKey.Mode = System.Security.Cryptography.CipherMode.CFB;
            System.Security.Cryptography.ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // FlushFinalBlock writes the last block before the buffer is read; reading first would
            // lose the trailing bytes.
            cryptoStream.FlushFinalBlock();
            byte[] cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            // Base64 turns the cipher bytes into text that can be stored in a string column.
            return Convert.ToBase64String(cipherTextBytes);
        }

        public static string Decrypt(string cipherText)
        {
            // An empty input returns "" without touching the cipher. A string that isn't valid
            // Base64 makes FromBase64String throw.
            if (cipherText.Length == 0) return "";

            byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            System.Security.Cryptography.PasswordDeriveBytes password = new System.Security.Cryptography.PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = password.GetBytes(keysize / 8);
            System.Security.Cryptography.RijndaelManaged symmetricKey = new System.Security.Cryptography.RijndaelManaged();
            symmetricKey.Mode = System.Security.Cryptography.CipherMode.CFB;
            System.Security.Cryptography.ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(cipherTextBytes);
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
            // The buffer is as long as the ciphertext, which is enough here because decryption
            // yields no more bytes than it receives; only the first decryptedByteCount bytes are
            // decoded.
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];
            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
            memoryStream.Close();
            cryptoStream.Close();
            return System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
        }
    }

    /// <summary>
    /// Pairs a name with the exception raised for it; both are public fields set by the
    /// constructor.
    /// </summary>
    public class CommonErrorInfo
    {
        public String Name = "";
        public Exception Exception = null;

        public CommonErrorInfo(String Name, Exception ex)
        {
            this.Name = Name;
            Exception = ex;
        }
    }
}
