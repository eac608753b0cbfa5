/*
 * Drives the first launch wizard and the account dialog through their controls, found by field
 * name with Dialogs.Field, while Dialogs.Run closes the message boxes they open and collects their
 * texts. The server refuses the keys these tests enter, so the tests assert the refusal text.
 * Licences are made by inserting rows into the Licences table of the config database, and they are
 * deleted and reloaded in finally. Proxy settings and registration values that a test changes are
 * put back at its end.
 */
using System.Linq;
using System.Windows.Forms;
using Common;
using Communication;
using Monitoring.WinForms;
using Xunit;

namespace Monitoring.Tests.FirstLaunchWizard
{
    [Collection("Monitoring")]
    public class FirstLaunchTests
    {
        /// <summary>
        /// The message the tests expect whenever the server does not accept an activation key.
        /// </summary>
        const string Refused = "Chyba serveru. Aktivační klíč nelze ověřit.";

        /// <summary>
        /// Runs a statement on the config database with that database's own password.
        /// </summary>
        static void Execute(string sql) => MdbClient.ExecuteNonQuery(sql, MonitoringDatabase.Config.Path, MonitoringDatabase.Config.Password);

        [Fact]
        public void TheNetworkSettingsAreTestedAndSaved()
        {
            // The proxy held in memory is saved first and put back in finally, because the
            // settings dialog changes it for the whole process.
            Proxy before = Internet.ProxySettings;
            try
            {
                using (var wizard = new WinForms.FirstLaunch())
                {
                    wizard.Show();
                    // Clicking the step's button opens the network settings; the answer fills in
                    // address and port, picks radioButton2, runs the connection test with button3
                    // (whose success box Dialogs.Run records) and saves with button1.
                    var texts = Dialogs.Run(Dialogs.Field<Step1_Network>(wizard, "step1_Network1").button1.PerformClick, settings =>
                    {
                        Dialogs.Field<TextBox>(settings, "ADRESA").Text = "proxy.example";
                        Dialogs.Field<TextBox>(settings, "PORT").Text = "3128";
                        Dialogs.Field<RadioButton>(settings, "radioButton2").Checked = true;
                        Dialogs.Field<Button>(settings, "button3").PerformClick();
                        Dialogs.Field<Button>(settings, "button1").PerformClick();
                    });
                    Assert.Equal(new[] { "Připojení k serveru je v pořádku." }, texts);
                }
                Proxy saved = ProxyIniHandler.ReadProxyFromIni();
                // The ini file holds the address and port that were entered, with UsingProxy
                // Disabled, which is what radioButton2 leads to here.
                Assert.Equal(new object[] { Proxy.UsingProxyEnum.Disabled, "proxy.example", 3128 }, new object[] { saved.UsingProxy, saved.Adress, saved.Port });
                Assert.Equal(Proxy.UsingProxyEnum.Disabled, Internet.ProxySettings.UsingProxy);
            }
            finally
            {
                Internet.ProxySettings = before;
            }
        }

        [Fact]
        public void AnActivationKeyIsCheckedByTheServerAndRefused()
        {
            using (var wizard = new WinForms.FirstLaunch())
            {
                wizard.Show();
                Button next = Dialogs.Field<Button>(wizard, "button1");
                // Moves to the registration page, whose key control is used below.
                next.PerformClick();
                ActivationKey16 key = Dialogs.Field<Step2_Registration>(wizard, "step2").activationKey161;
                Button activate = Dialogs.Field<Button>(key, "button1");
                // The short key is rejected with a length message, the full key is sent and
                // refused, and Next on an unregistered program is refused as well, giving three
                // texts in this order.
                key.FillKEY("MIR1-2345");
                var texts = Dialogs.Run(activate.PerformClick);
                key.FillKEY("MIR1-2345-6789-ABCD");
                texts.AddRange(Dialogs.Run(activate.PerformClick));
                texts.AddRange(Dialogs.Run(next.PerformClick));
                Assert.Equal(new[] { "Aktivační klíč musí mít 16 znaků (písmena a číslice), zadejte jej prosím celý.", Refused, "Nejprve musíte software zaregistrovat." }, texts);
            }
        }

        [Fact]
        public void TheWizardCanBeCancelledAndFinished()
        {
            // The wizard shown modally is left through its button2, and ShowDialog must return
            // Cancel.
            DialogResult cancelled = DialogResult.None;
            using (var wizard = new WinForms.FirstLaunch())
                Dialogs.Run(() => cancelled = wizard.ShowDialog(), w => Dialogs.Field<Button>(w, "button2").PerformClick());
            Assert.Equal(DialogResult.Cancel, cancelled);

            // Behind the licence check: the licence as a download accepted by the server leaves it.
            Execute("INSERT INTO Licences (APPLICATION_IDENTIFIER, LICENCE_NAME, EXPIRATION_DATE, MAXIMUM_IDENTIFIERS, MAXIMUM_PROFILES, APP_TYPE) VALUES ('mir_lic', 'Monitoring insolvenčního rejstříku', '2099-01-01 00:00:00', 100, 0, 'bd')");
            try
            {
                using (var wizard = new WinForms.FirstLaunch())
                {
                    wizard.Show();
                    Button next = Dialogs.Field<Button>(wizard, "button1");
                    next.PerformClick();
                    // With a mir_lic row expiring in 2099 loaded, the registration page reports
                    // the module as active until 01.01.2099.
                    Licences.Initialize();
                    Assert.Contains("Monitoring insolvenčního rejstříku aktivován do 01.01.2099", Dialogs.Field<Step2_Registration>(wizard, "step2").REGISTROVAN_PRO.Text);
                    next.PerformClick();
                    // The second Next shows the MIR step in panel8, and the third finishes the
                    // wizard with OK and a single success message.
                    Assert.IsType<Step3_MIR>(Dialogs.Field<Panel>(wizard, "panel8").Controls[0]);
                    Assert.Equal(new[] { "Software byl úspěšně nakonfigurován pro první spuštění." }, Dialogs.Run(next.PerformClick));
                    Assert.Equal(DialogResult.OK, wizard.DialogResult);
                }
            }
            finally
            {
                // The licence row is removed and the licences are reloaded, so later tests again
                // see none.
                Execute("DELETE FROM Licences");
                Licences.Initialize();
            }
        }

        [Fact]
        public void TheAccountDialogShowsTheRegistrationAndTheLicences()
        {
            // The registration is reloaded before the user and company are set for the dialog's
            // labels; both are cleared in finally.
            Registration.ReloadRegistration();
            Registration.SetValue(Registration.NamesEnum.UserName, "novak");
            Registration.SetValue(Registration.NamesEnum.Company, "Alfa s.r.o.");
            // One licence with a sub name; the list row must join name and sub name with a space
            // and show the expiry as 01.01.2099 and the limit of 500.
            Execute("INSERT INTO Licences (APPLICATION_IDENTIFIER, LICENCE_NAME, LICENCE_NAME_SUB, EXPIRATION_DATE, MAXIMUM_IDENTIFIERS, MAXIMUM_PROFILES) VALUES ('mdph_lic', 'Monitoring nespolehlivých plátců DPH', 'Standard', '2099-01-01 00:00:00', 500, 0)");
            try
            {
                using (var account = new AccountInformation())
                {
                    account.Show();
                    Assert.Equal("novak", Dialogs.Field<Label>(account, "UZIVATEL").Text);
                    // The company label begins with the company name, then a line break before the
                    // IČ line.
                    Assert.StartsWith("Alfa s.r.o.\nIČ:", Dialogs.Field<Label>(account, "SPOLECNOST").Text);
                    ListViewItem licence = Dialogs.Field<ListView>(account, "listView1").Items.Cast<ListViewItem>().Single();
                    Assert.Equal(new[] { "Monitoring nespolehlivých plátců DPH Standard", "01.01.2099", "500" }, licence.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                }
            }
            finally
            {
                Execute("DELETE FROM Licences");
                Registration.SetValue(Registration.NamesEnum.UserName, "");
                Registration.SetValue(Registration.NamesEnum.Company, "");
            }
        }

        [Fact]
        public void TheTrialRequestIsRefusedAndATrialKeyIsVerifiedAsAnEnteredOne()
        {
            // The request as the dashboard's trial button sends it (ResultWindows.ACTIVATE_TRIAL_Click).
            var reply = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "/Activate.asmx/ActivateTrial", "ModuleName=IR&ID=" + Hardware.MotherBoard.ComputerIdentification, false));
            // The reply is an error whose message, in its part before the first ';' and without
            // that part's first six characters, reads AlreadyActivatedTrial.
            Assert.Equal(XmlWebServiceMessage.StateEnum.Error, reply.State);
            Assert.Equal("AlreadyActivatedTrial", reply.Message.Split(';')[0].Substring(6));
            // A trial key is encrypted with StringCipher and passed to verifyKey as an entered key
            // would be; the server refuses it with the same text as any other key.
            Assert.Equal(new[] { Refused }, Dialogs.Run(() => AccountInformation.verifyKey(StringCipher.Encrypt("MIRT12345678ABCD"), null)));
        }
    }
}
