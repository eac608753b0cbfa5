/*
 * Validates and normalizes Czech identifiers, checks e-mail, XML and numeric input, and maps .NET
 * types to database parameter types. It also reads motherboard data through WMI and flattens XML
 * trees into path/value lists. Most members are static helpers that share no state. The exceptions
 * are RandomNumber, which keeps one lazily created generator, and the two instance classes
 * StringBuilder and XmlReader, which hold their own collections. BusinessLogic.IsIC relies on
 * Number.IsNumber, and MonitoringLists.ListContains relies on RemoveDiacritics.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace Common {
    /// <summary>
    /// Class rozrisuje validaci subjektů
    /// </summary>
    public class BusinessLogic {
        /// <summary>
        /// Metoda validuje na vstupu zaslané IČ (doplní nuly na 8 cifer)
        /// </summary>
        /// <remarks>
        /// 1231 -> 00001231
        /// 12310000 -> 12310000
        /// </remarks>
        /// <param name="OriginalIC">Neplatné IČ</param>
        /// <returns>Vrací korektní tvar IČ</returns>
        public static string ValidateIC(string OriginalIC) {
            // Trims the input, then left-pads it with zeros to 8 characters; longer input is
            // returned unchanged, and whitespace-only input gives "". For example, " 1231 "
            // becomes "00001231".
            OriginalIC = OriginalIC.Trim();

            if (OriginalIC.Length > 0) {
                // Adds one zero per pass until the length reaches 8; a 3-character "123" takes
                // five passes to become "00000123".
                while (OriginalIC.Length < 8)
                    OriginalIC = "0" + OriginalIC;
                return OriginalIC;
            }
            else
                return "";
        }

        /// <summary>
        /// Metoda testuje, zda se na vstupu nachází IČ (max 8 cifer, ne samé nuly)
        /// </summary>
        /// <remarks>
        /// 00001 -> true
        /// 10000 -> true
        /// 000000000000000001 -> false
        /// </remarks>
        /// <param name="IC">Testované IČ</param>
        /// <returns>true -> IČ, false není IČ</returns>
        public static bool IsIC(string IC) {
            // Trims first, so surrounding spaces do not count toward the 8-character limit.
            IC = IC.Trim();

            // All four checks must hold: length 1 to 8, digits only, and at least one non-zero
            // digit. Removing every "0" leaves an empty string for "0000", so that input is
            // rejected.
            if (IC.Length <= 8 && IC.Length > 0 && Number.IsNumber(IC)
                && IC.Replace("0", "").Length > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Metoda validuje na vstupu zaslané RČ
        /// </summary>
        /// <remarks>
        /// 123312/312 -> 123312312
        /// </remarks>
        /// <param name="OriginalRC">Neplatné RČ</param>
        /// <returns>Vrací korektní tvar RČ</returns>
        public static string ValidateRC(string OriginalRC) {
            // Removes every forward slash and backslash and changes nothing else. No digit or
            // length check is made here; IsRC does that.
            OriginalRC = OriginalRC.Replace("/", "").Replace("\\", "");
            return OriginalRC;
        }
        /// <summary>
        /// Metoda testuje, zda vstup je platné RČ (tzn. 123456/7890)
        /// </summary>
        /// <remarks>
        /// 123123/2312 -> true
        /// </remarks>
        /// <param name="RC">Testované RČ</param>
        /// <returns>true -> je platné RČ, false není platné RČ</returns>
        public static bool IsRC(string RC) {
            // Anchored at both ends: six digits, an optional single slash, then three or four
            // digits. For example, "1231232312" and "123123/231" both pass, while "12312/3231"
            // fails.
            if (Regex.IsMatch(RC, "^[0-9]{6}\\/?[0-9]{3,4}$")) {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Metoda testuje, zda se na vstupu nachází spisová značka (INS 2153/2007)
        /// </summary>
        /// <remarks>
        /// INS 12345/2007 -> true
        /// </remarks>
        /// <param name="SpisZnacka">Testované spisová značka</param>
        /// <returns>true -> je spisová značka, false není spisová značka</returns>
        public static bool IsSpisZnacka(string SpisZnacka) {
            // The pattern is not anchored, so a case number anywhere inside longer text also
            // matches, e.g. "věc INS 12/2007 podána" returns true.
            Regex sz = new Regex(@"INS [0-9]*/[0-9]{4}");
            return sz.IsMatch(SpisZnacka);
        }
        /// <summary>
        /// Metoda testuje, zda se na vstupu nachází MIR DateTime (12.6.2009 16:53:12)
        /// </summary>
        /// <remarks>
        /// 12.6.2009 16:53:12-> true
        /// </remarks>
        /// <param name="DateTime">Testovaný MIR DateTime</param>
        /// <returns>true -> MIR DateTime, false -> není MIR DateTime</returns>
        public static bool IsMirDateTime(string DateTime) {
            // Not anchored, and it checks digit counts only, so the date and time may be embedded
            // in longer text.
            Regex mirDateTime = new Regex(@"[0-9]{1,2}\.[0-9]{1,2}\.[0-9]{4} [0-9]{1,2}:[0-9]{1,2}:[0-9]{1,2}");
            return mirDateTime.IsMatch(DateTime);
        }
    }

    /// <summary>
    /// Třída slouží pro doplnění daného řetězce na požadovanou délku
    /// </summary>
    public class CompleteString {
        /// <summary>
        /// marže na dané straně
        /// </summary>
        public enum CompleteStringMargin { OnLeft, OnRight, Left = OnLeft };

        /// <summary>
        /// Repeatedly adds the whole CompleteWith string on the chosen side until the length is at
        /// least FinalLength. A multi-character filler can overshoot: "7" with "ab" and length 4
        /// gives "ab7", then "abab7" (5 characters). Left is an alias of OnLeft.
        /// </summary>
        public static string Complete(string OriginalString, string CompleteWith, int FinalLength, CompleteStringMargin Margin = CompleteStringMargin.OnLeft) {
            if (Margin == CompleteStringMargin.OnLeft || Margin == CompleteStringMargin.OnRight) {
                // An empty or null filler stops the loop at once and returns the input unchanged;
                // without this check the loop would never end.
                while (OriginalString.Length < FinalLength && !string.IsNullOrEmpty(CompleteWith)) {
                    if (Margin == CompleteStringMargin.OnLeft)
                        OriginalString = CompleteWith + OriginalString;
                    else if (Margin == CompleteStringMargin.OnRight)
                        OriginalString = OriginalString + CompleteWith;
                }
            }
            return OriginalString;
        }
    }
    /// <summary>
    /// Třída Crypting
    /// </summary>
    public static class Crypting {
        /// <summary>
        /// Metoda HashString
        /// </summary>
        public static string HashString(string Value) {
            // Returns the MD5 digest of the input as 32 lowercase hexadecimal characters (16
            // bytes, two digits each).
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // ASCII encoding turns every non-ASCII character into '?', so inputs that differ only
            // in such characters produce the same hash.
            Byte[] StringBytes = Encoding.ASCII.GetBytes(Value);
            StringBytes = md5.ComputeHash(StringBytes);
            string hashString = "";
            // "x2" prints each byte as two hex digits with a leading zero, e.g. byte 10 becomes
            // "0a", which keeps the output at a fixed length.
            for (int i = 0; i < StringBytes.Length; i++)
                hashString += StringBytes[i].ToString("x2").ToLower();
            return hashString;
        }
    }
    /// <summary>
    /// Tato třída řeší validaci e-mailové adresy
    /// </summary>
    public class Email {
        /// <summary>Metoda isEmail zkontroluje platnost zadané e-mailové adresy.</summary>
        /// <param name="inputEmail">Řetězce obsahující e-mailovou adresu pro testování</param>
        /// <returns>Funkce vrací true, je-li adresa platná, jinak false</returns>
        /// <example>Pokud e-mailová adresa není platná, vrací funkce false.</example>
        public static bool isEmail(string inputEmail) {
            // A null address is reported as invalid rather than passed to the regex.
            if (inputEmail == null) {
                return false;
            } else {
                string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                                  @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                                  @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
                Regex re = new Regex(strRegex);
                if (re.IsMatch(inputEmail))
                    return (true);
                else
                    return (false);
            }
        }
    }
    /// <summary>
    /// Tato třída řeší identifikaci hardwaru
    /// </summary>
    public class Hardware {
        public static class MotherBoard {
            /// <summary>
            /// The Win32_BaseBoard objects. Mono has no WMI (NotImplementedException): then no board
            /// is found and each part reads "Unknown".
            /// </summary>
            private static List<ManagementObject> BaseBoards() {
                List<ManagementObject> boards = new List<ManagementObject>();
                try {
                    // Each call runs a new WMI query, so every property read below, and
                    // ComputerIdentification with its three reads, queries WMI again.
                    foreach (ManagementObject obj in new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard").Get())
                        boards.Add(obj);
                }
                catch (NotImplementedException) { }
                return boards;
            }
            /// <summary>
            /// ComputerIdentification
            /// </summary>
            public static string ComputerIdentification {
                get {
                    // Colons are removed from each part so that the two joining colons are the
                    // only separators. Maker "AB", serial "X:1" and product "P8" give "AB:X1:P8";
                    // with no WMI the result is "Unknown:Unknown:Unknown".
                    return BoardMaker.Replace(":", "") + ":" + BoardSerialNumber.Replace(":", "") + ":" + BoardProductID.Replace(":", "");
                }
            }
            /// <summary>
            /// BoardMaker
            /// </summary>
            public static string BoardMaker {
                get {
                    // Get computer motherboard maker name
                    foreach (ManagementObject obj in BaseBoards()) {
                        try {
                            // Returns the first board whose property reads successfully. If
                            // reading the property or calling ToString on a null value throws, the
                            // next board is tried.
                            return obj.GetPropertyValue("Manufacturer").ToString();
                        }
                        catch (Exception) { }
                    }
                    // Reached when the query found no board or every board failed to give a value.
                    return "Unknown";
                }
            }
            /// <summary>
            /// BoardSerialNumber
            /// </summary>
            public static string BoardSerialNumber {
                get {
                    // Get computer motherboard serial number
                    foreach (ManagementObject obj in BaseBoards()) {
                        try {
                            // Follows the same first-successful-board rule as BoardMaker, for the
                            // serial number.
                            return obj.GetPropertyValue("SerialNumber").ToString();
                        }
                        catch (Exception) { }
                    }
                    return "Unknown";
                }
            }
            /// <summary>
            /// BoardProductID
            /// </summary>
            public static string BoardProductID {
                get {
                    // Get computer motherboard product id
                    foreach (ManagementObject obj in BaseBoards()) {
                        try {
                            // Follows the same first-successful-board rule, for the product
                            // identifier.
                            return obj.GetPropertyValue("Product").ToString();
                        }
                        catch (Exception) { }
                    }
                    return "Unknown";
                }
            }
        }
    }
    /// <summary>
    /// Matches column headers against alias lists, ignoring case and diacritics.
    /// </summary>
    public class MonitoringLists {
        /// <summary>
        /// Padne, když list obsahuje daný text včetně, či bez diakritiky...
        /// </summary>
        public static bool ListContains(List<String> List, string Value) {
            // The searched value is stripped of diacritics, lowercased and trimmed once, before
            // the loop.
            Value = RemoveDiacritics(Value);
            Value = Value.ToLower().Trim();

            foreach (string item in List) {
                string val2 = RemoveDiacritics(item.ToLower());

                // Each list item is also stripped and lowercased, so "Nazev " as the value matches
                // the item "Název", and the method returns true on the first hit.
                if (val2.Equals(Value, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        private static string RemoveDiacritics(string stIn) {

            // FormD splits a letter such as "č" into a base "c" plus a combining mark. The marks
            // have category NonSpacingMark and are skipped, so "Účet" becomes "Ucet".
            string stFormD = stIn.Normalize(NormalizationForm.FormD);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for (int ich = 0; ich < stFormD.Length; ich++) {
                UnicodeCategory uc = CharUnicodeInfo.GetUnicodeCategory(stFormD[ich]);
                if (uc != System.Globalization.UnicodeCategory.NonSpacingMark) {
                    sb.Append(stFormD[ich]);
                }
            }

            // Recomposes whatever combined sequences remain into their precomposed form.
            return (sb.ToString().Normalize(NormalizationForm.FormC));

        }

        /// <summary>
        /// Alias lists of column header names, meant to be passed to ListContains to find which
        /// column holds which field.
        /// </summary>
        public static List<string> COLUMN_IC_VALUES = new List<String>() { "IČ", "ICO", "Identifikační číslo" };
        public static List<string> COLUMN_DIC_VALUES = new List<String>() { "DIČ", "VAT" };
        public static List<string> COLUMN_NAZEV_VALUES = new List<String>() { "Název", "Název subjektu", "Název osoby", "Jméno", "Obchodní jméno", "Obchodní název", "Název subjektu", "Obchodní firma" };
        public static List<string> COLUMN_ADRESA_VALUES = new List<String>() { "Adresa" };
        public static List<string> COLUMN_ID_UZIVATELE_VALUES = new List<String>() { "ID Systému uživatele", "Systém uživatele" };
        public static List<string> COLUMN_POZNAMKA_VALUES = new List<String>() { "Poznámka uživatele", "Poznámka" };
        public static List<string> COLUMN_UCET_VALUES = new List<String>() { "Účet", "Bankovní účet" };
        public static List<string> COLUMN_PREDCISLI_VALUES = new List<String>() { "Předčíslí", "Předčíslí účtu" };
        public static List<string> COLUMN_CISLO_VALUES = new List<String>() { "Číslo účtu", "Číslo" };
        public static List<string> COLUMN_KODBANKY_VALUES = new List<String>() { "Kód banky" };

    }
    /// <summary>
    /// Třída řeší podmínku, co se stane v případě problému na WS
    /// </summary>
    public class MessageBoxShowOnError {
        /// <summary>
        /// Metoda Show
        /// </summary>
        public static DialogResult Show(XmlWebServiceMessage XmlWebServiceMessage) {
            // Only Warning and Fail states show a box; any other state shows nothing.
            DialogResult Button = DialogResult.None;

            if (XmlWebServiceMessage.State == XmlWebServiceMessage.StateEnum.Warning) {

                string MessageText = XmlWebServiceMessage.Message;
                // Messages are cut to their first 2000 characters before display, so very long
                // service errors still fit in a dialog.
                if (MessageText.Length > 2000)
                    MessageText = MessageText.Substring(0, 2000);

                MessageBox.Show(MessageText, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (XmlWebServiceMessage.State == XmlWebServiceMessage.StateEnum.Fail) {

                string MessageText = XmlWebServiceMessage.Message;
                if (MessageText.Length > 2000)
                    MessageText = MessageText.Substring(0, 2000);

                MessageBox.Show(MessageText, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return Button;
        }
    }
    /// <summary>
    /// Třída slouží k manipulaci s čísly
    /// </summary>
    public class Number {
        /// <summary>Metoda IsNumber</summary>
        /// <returns>true -> je cislo</returns>
        public static bool IsNumber(string strTextEntry) {
            // True only for non-empty input made entirely of ASCII digits: the regex looks for any
            // non-digit, so "-5", "1.5" and "" all return false.
            if (strTextEntry.Length > 0) {
                Regex objRegEx = new Regex("[^0-9]");
                return !(objRegEx.IsMatch(strTextEntry));
            }
            return false;
        }

        /// <summary>Metoda IsNumber</summary>
        /// <returns>true -> je cislo</returns>
        public static bool IsNumber(object value) {
            // Tests the runtime type of the boxed value. A null value fails every "is" test and
            // gives false, as do strings and char.
            if (value is Int32) return true; // C#  
            if (value is Decimal) return true; // C#  

            if (value is sbyte) return true; // C#  
            if (value is byte) return true; // C#  
            if (value is short) return true; // C#  
            if (value is ushort) return true; // C#  
            if (value is uint) return true; // C#  
            if (value is long) return true; // C#  
            if (value is ulong) return true; // C#  
            if (value is float) return true; // C#  
            if (value is double) return true; // C#  
            if (value is decimal) return true; // C#  
            return false;
        }
    }
    /// <summary>
    /// Třída OleDbDataType
    /// </summary>
    public class OleDbDataType {
        public static OleDbType GetOleDbTypeFromSystemType(Type Type) {
            // Switches on the full type name, so only these exact types are mapped. For example, a
            // nullable int prints as "System.Nullable`1[System.Int32]" and falls to the default.
            switch (Type.ToString()) {
                case "System.String":
                    return OleDbType.VarWChar;
                case "System.Boolean":
                    return OleDbType.Boolean;
                case "System.Byte":
                    return OleDbType.UnsignedTinyInt;
                case "System.DateTime":
                    return OleDbType.Date;
                case "System.Decimal":
                    return OleDbType.Numeric;
                case "System.Double":
                    return OleDbType.Double;
                case "System.Guid":
                    return OleDbType.Guid;
                case "System.Int32":
                    return OleDbType.Integer;
                // Any unlisted type is sent as a Unicode variable-length string.
                default:
                    return OleDbType.VarWChar;
            }
        }

        /// <summary>
        /// Uses the same name-based switch as above, but maps to ODBC types; unlisted types become
        /// NVarChar.
        /// </summary>
        public static OdbcType GetOdbcTypeFromSystemType(Type Type) {
            switch (Type.ToString()) {
                case "System.String":
                    return OdbcType.NVarChar;
                case "System.Boolean":
                    return OdbcType.Bit;
                case "System.Byte":
                    return OdbcType.Binary;
                case "System.DateTime":
                    return OdbcType.DateTime;
                case "System.Decimal":
                    return OdbcType.Decimal;
                case "System.Double":
                    return OdbcType.Double;
                case "System.Guid":
                    return OdbcType.UniqueIdentifier;
                case "System.Int32":
                    return OdbcType.Int;
                default:
                    return OdbcType.NVarChar;
            }
        }

        /// <summary>
        /// Uses the same name-based switch, mapping to SQL Server types.
        /// </summary>
        public static SqlDbType GetSqlDbTypeFromSystemType(Type Type) {
            switch (Type.ToString()) {
                case "System.String":
                    return SqlDbType.VarChar;
                case "System.Boolean":
                    return SqlDbType.Bit;
                case "System.Byte":
                    return SqlDbType.Binary;
                case "System.DateTime":
                    return SqlDbType.DateTime;
                case "System.Decimal":
                    return SqlDbType.Decimal;
                case "System.Double":
                    return SqlDbType.Float;
                case "System.Guid":
                    return SqlDbType.UniqueIdentifier;
                case "System.Int32":
                    return SqlDbType.Int;
                default:
                    return SqlDbType.NVarChar;
            }
        }
        /// <summary>
        /// Metoda GetDbTypeFromSystemType
        /// </summary>
        public static DbType GetDbTypeFromSystemType(Type Type) {
            // Uses the same name-based switch, mapping to provider-neutral DbType; unlisted types
            // become DbType.Object.
            switch (Type.ToString()) {
                case "System.String":
                    return DbType.String;
                case "System.Boolean":
                    return DbType.Boolean;
                case "System.Byte":
                    return DbType.Byte;
                case "System.DateTime":
                    return DbType.DateTime;
                case "System.Decimal":
                    return DbType.Decimal;
                case "System.Double":
                    return DbType.Double;
                case "System.Guid":
                    return DbType.Guid;
                case "System.Int32":
                    return DbType.Int32;
                default:
                    return DbType.Object;
            }
        }
    }
    /// <summary>
    /// Tato třída řeší generování náhodného čísla
    /// </summary>
    public class RandomNumber {
        /// <summary>
        /// One generator shared by all callers, created on first use.
        /// </summary>
        private static Random random;

        public static int GenerateRandom() {
            // The generator is created with the fixed seed 1024, so every process run yields the
            // same sequence of numbers.
            if (random == null) {
                // první náhodné číslo
                random = new Random(1024);
            }
            // Returns a non-negative int less than int.MaxValue.
            return random.Next();
        }
    }
    /// <summary>
    /// Tato třída řeší protekci sql injection útoků
    /// </summary>
    public class SqlInjectProtection {
        /// <summary>
        /// Returns null for null input, "" when the pattern is found, and the input otherwise.
        /// </summary>
        public static string ProjectFromSqlInjection(String Text) {
            if (Text != null) {
                // Case-insensitive match for a quote, literal or as "%27", followed directly by
                // "o" and "r", each of which may also be percent-encoded. For example, "name'or"
                // is emptied, while "O'Brien" passes.
                Regex _SqlInjectProtection = new Regex(@"\w*((\%27)|(\'))((\%6F)|o|(\%4F))((\%72)|r|(\%52))", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
                if (_SqlInjectProtection.IsMatch(Text))
                    Text = "";
            }
            return Text;
        }
    }
    /// <summary>
    /// Tato trída řeší stirnb builder
    /// </summary>
    public class StringBuilder {
        /// <summary>
        /// hodnota která splittuje text.......
        /// </summary>
        private string SplitterValue = null;
        /// <summary>
        /// Tabulka řetezců
        /// </summary>
        private DataTable TableOfStrings = null;
        /// <summary>
        /// Konstruktor pro třídu StringBuilder
        /// </summary>
        public StringBuilder() {
            // The parameterless constructor joins entries with ";".
            SplitterValue = ";";
            TableOfStrings = new DataTable("TableOfStrings");
            // Entries are kept as rows of a single string column, in insertion order.
            TableOfStrings.Columns.Add("value", typeof(string));
        }
        /// <summary>
        /// Konstruktor pro třídu StringBuilder
        /// </summary>
        public StringBuilder(string value) {
            SplitterValue = value;
            TableOfStrings = new DataTable("TableOfStrings");
            TableOfStrings.Columns.Add("value", typeof(string));
        }
        /// <summary>
        /// Metoda Clear
        /// </summary>
        public void Clear() {
            TableOfStrings.Rows.Clear();
        }
        /// <summary>
        /// Metoda Close
        /// </summary>
        public void Close() {
            // Disposes the backing table.
            TableOfStrings.Dispose();
        }
        /// <summary>
        /// Metoda AddString
        /// </summary>
        public void AddString(string value) {
            // Null and empty strings are ignored, so they never produce empty slots between
            // separators.
            if (value != null && value.Length > 0) {
                TableOfStrings.Rows.Add(new object[] { value });
            }
        }
        /// <summary>
        /// Metoda BuildString
        /// </summary>
        public string BuildString() {
            string _returned = "";
            // The separator goes before every entry except the first: adding "a", "" and "b"
            // yields "a;b".
            for (int i = 0; i < TableOfStrings.Rows.Count; i++) {
                if (i != 0) _returned += SplitterValue;
                _returned += TableOfStrings.Rows[i].ItemArray[0].ToString();
            }
            return _returned;
        }
    }
    /// <summary>
    /// Třída rozdělí dané slovo odsazením po zadaném počtu znaků (počítáno od konce)
    /// </summary>
    public class StringDivider {
        /// <summary>
        /// Inserts DivideBy after every DivideAfter characters, counting from the right end, e.g.
        /// "1234567" with 3 and " " gives "1 234 567".
        /// </summary>
        public static string Divide(string OriginalString, int DivideAfter, string DivideBy) {
            if (OriginalString != null) {
                char[] StringChars = OriginalString.ToCharArray();
                string FinalString = string.Empty;
                int Counter = 0;

                for (int i = StringChars.Length - 1; i >= 0; i--) {
                    Counter++;
                    // The fourth character from the end pushes the counter to DivideAfter + 1. The
                    // separator is then prepended before that character, and the count restarts at
                    // 1 for it.
                    if (Counter.Equals(DivideAfter + 1)) {
                        FinalString = DivideBy + FinalString;
                        Counter = 1;
                    }
                    FinalString = StringChars[i].ToString() + FinalString;
                }

                return FinalString;
            }
            // Null input gives an empty string instead of throwing.
            return string.Empty;
        }
    }
    /// <summary>
    /// Třída řeší práci s XML - kontrola
    /// </summary>
    public class XmlDoc {
        /// <summary>
        /// Metoda pro kontrolu jestli se jedná o XML.
        /// </summary>
        public static bool IsXML(string XML) {
            try {
                // An empty string is not treated as XML.
                if (XML.Length > 0) {
                    XmlDocument Xdoc = new XmlDocument();
                    // With no resolver set, external DTDs and entities are not fetched while
                    // parsing.
                    Xdoc.XmlResolver = null;
                    Xdoc.LoadXml(XML);
                    Xdoc = null;
                    return true;
                }
                else return false;
            }
            catch (Exception) {
                // Any failure, including malformed XML or a null argument, reports false.
                return false;
            }
        }
    }
    /// <summary>
    /// Třída řeší parsování výsledku XML z WS
    /// </summary>
    public class XmlReader {
        /// <summary>
        /// These three lists run in parallel: index i holds one leaf's path, tag name and text.
        /// Each tag name appears only once.
        /// </summary>
        private List<string> HiddenPaths = new List<string>();
        private List<string> HiddenFinalTagNames = new List<string>();
        private List<string> HiddenValues = new List<string>();
        public List<string> Paths {
            get {
                return HiddenPaths;
            }
        }

        /// <summary>
        /// Both constructors start the walk at Level -1, so the top node becomes level 0 and its
        /// name is left out of every path.
        /// </summary>
        public XmlReader(XmlDocument XmlDocument) {
            GetInnerXml(XmlDocument.DocumentElement, "", -1);
        }

        public XmlReader(XmlNode XmlNode) {
            GetInnerXml(XmlNode, "", -1);
        }

        /// <summary>
        /// A tag name seen before overwrites the earlier entry in place, keeping its original
        /// index. Only the last leaf with a given name survives.
        /// </summary>
        private void Add(string Path, string FinalTagName, string Value) {
            if (!HiddenFinalTagNames.Contains(FinalTagName)) {

                HiddenPaths.Add(Path);
                HiddenFinalTagNames.Add(FinalTagName);
                HiddenValues.Add(Value);

            }
            else {
                // Both the path and the value are replaced, so lookups by the old path no longer
                // find anything.
                int Position = HiddenFinalTagNames.IndexOf(FinalTagName);
                HiddenPaths[Position] = Path;
                HiddenValues[Position] = Value;
            }
        }


        /// <summary>
        /// Method GetInnerXml
        /// </summary>
        public void GetInnerXml(XmlNode node1, string previousLevel, int Level) {
            // Vyřešení začátku vnořování o hloubce 0
            Level++;
            // Paths are built with backslashes. For "<r><a><b>1</b><c>2</c></a></r>", this walk
            // records "\a\b" = "1" and "\a\c" = "2".
            string CurrentLevel = "";
            // At level 0 the path stays "", so the root name never appears in a path.
            if (Level > 0)
                CurrentLevel = previousLevel + "\\" + node1.Name;

            // Vyřešení vnitřní části XML
            if (node1.ChildNodes.Count > 1) {
                // With several children, each one is walked, including text and comment nodes,
                // which are then stored under names such as "#text".
                foreach (XmlNode node2 in node1.ChildNodes) {
                    GetInnerXml(node2, CurrentLevel, Level);
                }
            }
            else if (node1.ChildNodes.Count == 1) {
                // A single child whose name starts with "#" (text, CDATA, comment, whitespace)
                // makes this element a leaf, and its InnerText is stored.
                if (node1.ChildNodes[0].Name.StartsWith("#")) {
                    Add(CurrentLevel, node1.Name, node1.InnerText);
                }
                else {
                    GetInnerXml(node1.ChildNodes[0], CurrentLevel, Level);
                }

            }
            else {
                // An element with no children is stored with an empty value. Attributes are not
                // child nodes and are never read.
                Add(CurrentLevel, node1.Name, node1.InnerText);
            }
        }
        /// <summary>
        /// Metoda ContainsPath
        /// </summary>
        public bool ContainsPath(string Path) {

            if (HiddenPaths.Contains(Path)) {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Metoda ContainsTagName
        /// </summary>
        public bool ContainsTagName(string TagName) {
            if (HiddenFinalTagNames.Contains(TagName)) {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Metoda GetValueByPath
        /// </summary>
        public string GetValueByPath(string Path) {
            // Returns null when the path was never recorded.
            int Position = HiddenPaths.IndexOf(Path);
            if (Position >= 0) {
                return HiddenValues[Position];
            }
            else
                return null;
        }
        /// <summary>
        /// Metoda GetValueByName
        /// </summary>
        public string GetValueByName(string Name) {
            // A tag name maps to the last leaf with that name, because Add overwrites duplicates.
            int Position = HiddenFinalTagNames.IndexOf(Name);
            if (Position >= 0) {
                return HiddenValues[Position];
            }
            else
                return null;
        }
        /// <summary>
        /// Metoda FinalTagName
        /// </summary>
        public string FinalTagName(string Path) {
            // Returns the last backslash-separated segment, but only for a recorded, non-empty
            // path; "\a\b" gives "b".
            if (Paths.Contains(Path) && Path.Length > 0) {
                string[] Splitter = Path.Split(new char[] { '\\' });
                return Splitter[Splitter.Length - 1];
            }
            else
                return "";
        }
    }
}
