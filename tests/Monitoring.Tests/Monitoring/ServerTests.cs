/*
 * Checks the program's server-facing parts against the local server of the shared MonitoringData
 * fixture: registration and licences, which that server refuses, proxy settings kept in
 * proxy.config, and the download of messages and contacts into the program's databases. The tests
 * share the fixture's folder and static settings, so the test that sets an authorisation restores
 * it in a finally block.
 */
using System;
using System.IO;
using System.Net;
using Communication;
using Xunit;

namespace Monitoring.Tests.Main
{
    [Collection("Monitoring")]
    public class ServerTests
    {
        readonly MonitoringData data;
        public ServerTests(MonitoringData data) { this.data = data; }

        /// <summary>
        /// Runs one SQL query on a program database, using its path and password, and blocks on the
        /// task's Result.
        /// </summary>
        static object Scalar(string sql, MonitoringDatabasePattern db) => MdbClient.ExecuteScalar(sql, db.Path, db.Password).Result;

        [Fact]
        public void RegistrationAndLicencesAreRefused()
        {
            // With no registered user, downloading licences stores none, so no module is licensed
            // and Authorize does not answer OK.
            Assert.False(Registration.HasUser);
            Registration.DownloadLicences();
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Licences", MonitoringDatabase.Config)));
            Assert.False(Licences.MirLicence || Licences.MDPHLicence || Licences.MZPLicence);
            Assert.NotEqual(HttpStatusCode.OK, syleLinServer.Authorize(true));
        }

        [Fact]
        public void ProxySettingsAreSavedAndReadBack()
        {
            var proxy = new Proxy { UsingProxy = Proxy.UsingProxyEnum.Disabled, Adress = "10.0.0.1", Port = 3128, IsUsingCredentials = true, UserName = "user", PassWord = "pa+ss/wo=rd", Domain = "DOM" };
            ProxyIniHandler.WriteProxyToIni(proxy);
            // The password holds +, / and =; it must not appear in the file as typed, yet it must
            // read back unchanged.
            Assert.DoesNotContain("pa+ss", File.ReadAllText(Path.Combine(ApplicationFolders.CommonApplicationData.Root, "proxy.config")));
            Proxy back = ProxyIniHandler.ReadProxyFromIni();
            Assert.Equal(new object[] { proxy.UsingProxy, "10.0.0.1", 3128, true, "user", "pa+ss/wo=rd", "DOM" },
                new object[] { back.UsingProxy, back.Adress, back.Port, back.IsUsingCredentials, back.UserName, back.PassWord, back.Domain });
        }

        [Fact]
        public void MessagesAndContactsAreDownloadedAndStored()
        {
            File.WriteAllText(Path.Combine(data.ServerData, "messages.json"),
                @"[{""hash"": ""m1"", ""from"": ""Podpora"", ""subject"": ""Vítejte"", ""sent"": ""2026-01-05 10:00:00"", ""text"": ""Dobrý den""},
                   {""hash"": ""m2"", ""from"": ""Podpora"", ""subject"": ""Novinky"", ""sent"": ""2026-02-01 08:30:00"", ""text"": ""Nová verze""}]");
            File.WriteAllText(Path.Combine(data.ServerData, "contacts.json"), @"[{""type"": ""podpora"", ""phone"": ""+420 123 456 789"", ""email"": ""podpora@example.org""}]");
            // The licence server refuses Authorize, so the test begins behind it, as an accepted authorisation.
            syleLinServer.AuthorizedUntil = DateTime.Now.AddMinutes(5);
            try
            {
                // Downloading twice still leaves two messages, so a repeated download adds no
                // duplicates.
                MessagesDownload.DownloadNewMessages();
                MessagesDownload.DownloadNewMessages();
                Contacts.DownloadContacts();
            }
            finally
            {
                // Reset to MinValue even when a download fails, so later tests start without an
                // authorisation.
                syleLinServer.AuthorizedUntil = DateTime.MinValue;
            }
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Messages", MonitoringDatabase.MessagesForUser)));
            // The text of message m2 lands in the file whose name comes from MessageFilePath with
            // %file% replaced by the hash.
            Assert.Equal("Nová verze", File.ReadAllText(MessagesDownload.MessageFilePath.Replace("%file%", "m2")));
            Assert.Equal("podpora@example.org", Scalar("SELECT EMAIL FROM Contacts WHERE [TYPE] = 'podpora'", MonitoringDatabase.Config));
        }
    }
}
