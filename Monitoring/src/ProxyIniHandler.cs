/*
 * Keeps Internet.ProxySettings in step with an XML file, proxy.config, in the common application
 * data folder. CheckProxyIniFile is the entry point: it creates a default file if none exists,
 * subscribes to Internet.ProxyChanged so each change is written back to the file, loads the file
 * into Internet.ProxySettings and starts a file watcher. The watcher reloads the settings when the
 * file changes on disk and recreates the default file when it is deleted. The password is stored
 * encrypted with StringCipher and decrypted when read.
 */
using Common;
using Communication;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;

namespace Monitoring
{
    public class ProxyIniHandler
    {
        /// <summary>
        /// Must match the folder and filter used in SetProxyIniWatcher, or the watcher will not see
        /// this file.
        /// </summary>
        private static string ProxyIniPath = ApplicationFolders.CommonApplicationData.Root + @"\proxy.config";

        /// <summary>
        /// Each call adds another ProxyChanged subscription and another watcher, so calling it more
        /// than once makes every change write and reload more than once.
        /// </summary>
        public static void CheckProxyIniFile()
        {
            if (!File.Exists(ProxyIniPath))
            {
                CreateProxyIniFile();

            }

            Internet.ProxyChanged += new Internet.ProxyChangedDelegate(Communications_ProxyChanged);
            Internet.ProxySettings = ReadProxyFromIni();



            SetProxyIniWatcher();
        }

        private static void Communications_ProxyChanged(Proxy proxy)
        {
            WriteProxyToIni(proxy);


        }

        private static void CreateProxyIniFile()
        {


            // Builds proxy/http with usingproxy, ip, port and credentials (state attribute,
            // username, pwd, domain) in that order. ReadProxyFromIni finds credentials by
            // position, so this child order must stay. Defaults are NoProxy, port 8080,
            // credentials off and empty values.
            XmlDocument xmldoc = new XmlDocument();
            XmlDeclaration xmldeclaration = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmldoc.AppendChild(xmldeclaration);
            XmlNode root = xmldoc.CreateElement("proxy");
            XmlNode eHTTP = xmldoc.CreateElement("http");
            XmlNode eUsingproxy = xmldoc.CreateElement("usingproxy");
            eUsingproxy.InnerText = Proxy.UsingProxyEnum.NoProxy.ToString();
            XmlNode eIP = xmldoc.CreateElement("ip");
            XmlNode ePort = xmldoc.CreateElement("port");
            ePort.InnerText = "8080";
            XmlNode eCredentials = xmldoc.CreateElement("credentials");
            XmlAttribute eState = xmldoc.CreateAttribute("state");
            eState.InnerText = "off";
            eCredentials.Attributes.Append(eState);
            XmlNode eUsername = xmldoc.CreateElement("username");
            eCredentials.AppendChild(eUsername);
            XmlNode ePassword = xmldoc.CreateElement("pwd");
            eCredentials.AppendChild(ePassword);
            XmlNode eDomain = xmldoc.CreateElement("domain");
            eCredentials.AppendChild(eDomain);
            eHTTP.AppendChild(eUsingproxy);
            eHTTP.AppendChild(eIP);
            eHTTP.AppendChild(ePort);
            eHTTP.AppendChild(eCredentials);
            root.AppendChild(eHTTP);
            xmldoc.AppendChild(root);
            xmldoc.Save(ProxyIniPath);
        }

        /// <summary>
        /// counter is 0 for a normal call; on any failure the method calls itself once with 1, and
        /// only a failure on that second try is logged and shown to the user.
        /// </summary>
        public static void WriteProxyToIni(Proxy proxy, int counter=0)
        {
            if (!File.Exists(ProxyIniPath))
            {
                CreateProxyIniFile();
            }
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            XmlDocument doc = null;
            FileStream fw = null;
            FileStream fs = null;
            try
            {

                doc = new XmlDocument();

                fs = new FileStream(ProxyIniPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                doc.Load(fs);
                // The read stream is closed before the write stream below truncates the same file.
                fs.Close();
                fs.Dispose();
                fs = null;
                // Each path is assumed present; a missing node throws and leads to the retry in
                // the catch block.
                doc.SelectNodes("/proxy/http/usingproxy")[0].InnerText = proxy.UsingProxy.ToString();
                doc.SelectNodes("/proxy/http/ip")[0].InnerText = proxy.Adress;
                doc.SelectNodes("/proxy/http/port")[0].InnerText = proxy.Port.ToString();
                if (proxy.IsUsingCredentials)
                {
                    doc.SelectNodes("/proxy/http/credentials")[0].Attributes["state"].InnerText = "on";
                }
                else
                {
                    doc.SelectNodes("/proxy/http/credentials")[0].Attributes["state"].InnerText = "off";
                }
                doc.SelectNodes("/proxy/http/credentials/username")[0].InnerText = proxy.UserName;
                // Only the password is encrypted; the other values are written as plain text.
                doc.SelectNodes("/proxy/http/credentials/pwd")[0].InnerText = StringCipher.Encrypt(proxy.PassWord);
                doc.SelectNodes("/proxy/http/credentials/domain")[0].InnerText = proxy.Domain;

                fw = new FileStream(ProxyIniPath, FileMode.Truncate, FileAccess.Write, FileShare.ReadWrite);
                doc.Save(fw);
            }
            catch (Exception ex)
            {
                if (counter > 0)
                {
                    Program.Logger.Error("ApplicationError", ex);
                    MessageBox.Show("Nepodařilo se uložit nastavení proxy serveru. " + ex.Message, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    WriteProxyToIni(proxy, 1);
                }



            }
            finally
            {

                if (fw != null)
                {

                    fw.Dispose();
                    fw = null;
                }
                if (fs != null)
                {

                    fs.Close();
                    fs.Dispose();
                    fs = null;
                }
                doc = null;
            }
        }

        /// <summary>
        /// Returns a new Proxy filled from the file or, if the text is not XML or any step throws,
        /// the current Internet.ProxySettings unchanged, so a bad file leaves the settings in use
        /// as they are.
        /// </summary>
        public static Proxy ReadProxyFromIni()
        {
            Proxy proxy = new Proxy();

            FileStream fs = null;
            XmlDocument doc = null;
            StreamReader sr = null;
            bool isOk = true;
            try
            {
                doc = new XmlDocument();
                fs = new FileStream(ProxyIniPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                sr = new StreamReader(fs);
                // The whole file is URL-decoded before parsing, which turns any '+' into a space;
                // see the password step below.
                string txt = HttpUtility.UrlDecode(sr.ReadToEnd());
                if (XmlDoc.IsXML(txt))
                {
                    doc.LoadXml(txt);


                    // Compares against every enum name ignoring case; if none matches, UsingProxy
                    // keeps the value of a new Proxy.
                    foreach (Proxy.UsingProxyEnum item in Enum.GetValues(typeof(Proxy.UsingProxyEnum)))
                    {
                        if (item.ToString().Equals(doc.SelectNodes("/proxy/http/usingproxy")[0].InnerText, StringComparison.InvariantCultureIgnoreCase))
                        {
                            proxy.UsingProxy = item;
                        }
                    }
                    proxy.Adress = doc.SelectNodes("/proxy/http/ip")[0].InnerText;
                    // A port that is not a number is skipped, leaving the value of a new Proxy.
                    if (Number.IsNumber(doc.SelectNodes("/proxy/http/port")[0].InnerText))
                    {
                        proxy.Port = Convert.ToInt32(doc.SelectNodes("/proxy/http/port")[0].InnerText);
                    }
                    // ChildNodes[1] is the root after the XML declaration at index 0, and
                    // ChildNodes[3] is credentials as the fourth child of http, the order
                    // CreateProxyIniFile writes. Any state other than "on" leaves
                    // IsUsingCredentials as a new Proxy has it.
                    if (doc.ChildNodes[1].ChildNodes[0].ChildNodes[3].Attributes["state"].InnerText.Equals("on", StringComparison.InvariantCultureIgnoreCase))
                    {
                        proxy.IsUsingCredentials = true;
                    }
                    proxy.UserName = doc.SelectNodes("/proxy/http/credentials/username")[0].InnerText;
                    // Puts back the '+' characters that UrlDecode turned into spaces before the
                    // text is decrypted.
                    proxy.PassWord = StringCipher.Decrypt(doc.SelectNodes("/proxy/http/credentials/pwd")[0].InnerText.Replace(" ", "+"));
                    proxy.Domain = doc.SelectNodes("/proxy/http/credentials/domain")[0].InnerText;
                }
                else
                {
                    isOk = false;
                }
            }
            catch (Exception ex)
            {
                Program.Logger.Error("ApplicationError", ex);
                isOk = false;
            }
            finally
            {
                if (fs != null)
                {

                    fs.Close();
                }

                doc = null;
            }
            if (isOk)
            {
                return proxy;
            }
            else
            {
                return Internet.ProxySettings;
            }

        }

        /// <summary>
        /// Only Changed and Deleted are handled; a save by WriteProxyToIni can also raise Changed,
        /// which reads the file back into Internet.ProxySettings.
        /// </summary>
        private static void SetProxyIniWatcher()
        {
            FileSystemWatcher watcher = new FileSystemWatcher();
            watcher.Path = ApplicationFolders.CommonApplicationData.Root;
            watcher.Filter = "proxy.config";
            watcher.Changed += new FileSystemEventHandler(watcher_Changed);
            watcher.Deleted += new FileSystemEventHandler(watcher_Deleted);
            watcher.EnableRaisingEvents = true;
        }

        static void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                Internet.ProxySettings = ReadProxyFromIni();
            }
        }

        static void watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Deleted)
            {
                // Recreates the default file only if it is still missing when the event arrives;
                // the settings in memory are not reloaded here.
                if (!File.Exists(ProxyIniPath))
                {
                    ProxyIniHandler.CreateProxyIniFile();
                }
            }
        }









    }
}
