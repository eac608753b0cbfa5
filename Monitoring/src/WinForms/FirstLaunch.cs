/*
 * Runs a first-start setup wizard that swaps one step control at a time into the right-hand panel
 * and bolds the matching entry in the numbered list on the left. The "Další" button drives
 * everything through the step counter. Step 2 shows registration and subscribes to the
 * licence-change events. Those events set the flag that unlocks steps 3 to 5, and each of those
 * steps is shown only if its module is licensed. Key verification posts the key to a web service,
 * interprets the XML reply, updates the stored registration and then reloads the licences.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Common;
using System.Runtime.InteropServices;
using System.Windows.Forms.VisualStyles;


namespace Monitoring.WinForms
{
  public partial class FirstLaunch : Form
  {
      /// <summary>
      /// Kept so the licence handler can write into the registration step's text; it stays null
      /// until step 2 is first shown, and the handler does nothing before then.
      /// </summary>
      Step2_Registration step2 = null;
      /// <summary>
      /// Current wizard position from 1 to 6. Only button1_Click changes it, either forward by one
      /// or back by one when a licensed step is refused.
      /// </summary>
      int step = 1;
      /// <summary>
      /// Becomes true in Licences_LicenceChanged once any of the three module licences is present.
      /// Nothing here sets it back to false.
      /// </summary>
      bool licenceActivated = false;

      public FirstLaunch()
      {
          InitializeComponent();
      }

      [DllImport("User32.dll")]
      public static extern int SetForegroundWindow(int hWnd);

      private void FirstLaunch_Load(object sender, EventArgs e)
      {
          // Step 1's own button opens the network settings dialog. It is wired here because the
          // step control is created by the designer code, not in button1_Click.
          step1_Network1.button1.Click += new EventHandler(step1_Network1_Click);
          // Marks step 1 as current. _1_Text is built from _1's already bold font, so both end up
          // bold.
          _1.Font = new Font(_1.Font, FontStyle.Bold);
          _1_Text.Font = new Font(_1.Font, FontStyle.Bold);
          // Brings the wizard in front of other windows on first start. SetForegroundWindow takes
          // the handle truncated to an int; Mono has no User32, where BringToFront does it alone.
          this.BringToFront();
          try { SetForegroundWindow(this.Handle.ToInt32()); }
          catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException) { }
      }

      /// <summary>
      /// Sets all ten list labels to regular, each built from _1's font. Callers then bold only the
      /// current step's pair, which keeps exactly one step highlighted.
      /// </summary>
      private void resetTextBold()
      {
          _1.Font = new Font(_1.Font, FontStyle.Regular);
          _1_Text.Font = new Font(_1.Font, FontStyle.Regular);
          _2.Font = new Font(_1.Font, FontStyle.Regular);
          _2_Text.Font = new Font(_1.Font, FontStyle.Regular);
          _3.Font = new Font(_1.Font, FontStyle.Regular);
          _3_Text.Font = new Font(_1.Font, FontStyle.Regular);
          _4.Font = new Font(_1.Font, FontStyle.Regular);
          _4_Text.Font = new Font(_1.Font, FontStyle.Regular);
          _5.Font = new Font(_1.Font, FontStyle.Regular);
          _5_Text.Font = new Font(_1.Font, FontStyle.Regular);
      }

      #region step clicks
      /// <summary>
      /// Modal, so the wizard waits until the network settings dialog is closed.
      /// </summary>
      private void step1_Network1_Click(object sender, EventArgs e)
      {
          NetworkSettings n = new NetworkSettings();
          n.ShowDialog(this);
      }

      private void button2_Click(object sender, EventArgs e)
      {
          // Setting DialogResult closes the form when it is shown modally, and the caller receives
          // Cancel.
          this.DialogResult = DialogResult.Cancel;
      }

      /// <summary>
      /// Advances the counter and shows the next step. A module step whose licence is missing is
      /// skipped by calling this method again. Example: with only the health-insurer licence, a
      /// click on step 2 goes to 3 (no Mir licence, recurse), then 4 (no DPH licence, recurse),
      /// then shows step 5. The recursion ends at the latest at step 6.
      /// </summary>
      private void button1_Click(object sender, EventArgs e)
      {
          step++;
          // This branch runs only once. After step 2 the counter never drops below 2, because a
          // refused step 3 returns it to 2. Therefore the event handlers below are attached only
          // once.
          if (step == 2)
          {
              // Clearing removes the current step control from the panel before the new one is
              // added, so only one step is visible at a time.
              panel8.Controls.Clear();
              step2 = new Step2_Registration();
              step2.activationKey161.VerifyKey += new ActivationKey16.VerifyKeyDelegate(activationKey161_VerifyKey);
              // The three static licence events share one handler, which rebuilds the whole
              // summary whichever event fires.
              Licences.MirLicenceChanged += new Licences.MirLicenceChangedDelegate(Licences_LicenceChanged);
              Licences.MDPHLicenceChanged += new Licences.MDPHLicenceChangedDelegate(Licences_LicenceChanged);
              Licences.MZPLicenceChanged += new Licences.MZPLicenceChangedDelegate(Licences_LicenceChanged);
              panel8.Controls.Add(step2);
              resetTextBold();
              _2.Font = new Font(_1.Font, FontStyle.Bold);
              _2_Text.Font = new Font(_1.Font, FontStyle.Bold);
          }
          else if (step == 3)
          {
              // Recursive skips reach this check only after step 3 has passed it. The flag is
              // never cleared, so a skip never hits the refusal branch.
              if (licenceActivated)
              {
                  if (Licences.MirLicence)
                  {
                      panel8.Controls.Clear();
                      Step3_MIR s3 = new Step3_MIR();
                      s3.button1.Click += new EventHandler(mirIdentifiersClick);
                      panel8.Controls.Add(s3);
                      resetTextBold();
                      _3.Font = new Font(_1.Font, FontStyle.Bold);
                      _3_Text.Font = new Font(_1.Font, FontStyle.Bold);
                  }
                  else
                  {
                      button1_Click(sender, e);
                  }
              }
              else
              {
                  // Undoes the increment so the next click tries this step again once a key has
                  // been verified.
                  step--;
                  MessageBox.Show(this, "Nejprve musíte software zaregistrovat.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
              }
          }
          else if (step == 4)
          {
              if (licenceActivated)
              {
                  if (Licences.MDPHLicence)
                  {
                      panel8.Controls.Clear();
                      Step4_MDPH s4 = new Step4_MDPH();
                      s4.button1.Click += new EventHandler(dphIdentifiersClick);
                      panel8.Controls.Add(s4);
                      resetTextBold();
                      _4.Font = new Font(_1.Font, FontStyle.Bold);
                      _4_Text.Font = new Font(_1.Font, FontStyle.Bold);
                  }
                  else
                  {
                      button1_Click(sender, e);
                  }
              }
              else
              {
                  step--;
                  MessageBox.Show(this, "Nejprve musíte software zaregistrovat.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
              }
          }
          else if (step == 5)
          {
              if (licenceActivated)
              {
                  if (Licences.MZPLicence)
                  {
                      panel8.Controls.Clear();
                      Step5_MZP s5 = new Step5_MZP();
                      s5.button1.Click += new EventHandler(zpIdentifiersClick);
                      panel8.Controls.Add(s5);
                      resetTextBold();
                      _5.Font = new Font(_1.Font, FontStyle.Bold);
                      _5_Text.Font = new Font(_1.Font, FontStyle.Bold);
                  }
                  else
                  {
                      button1_Click(sender, e);
                  }
              }
              else
              {
                  step--;
                  MessageBox.Show(this, "Nejprve musíte software zaregistrovat.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
              }
          }
          else if (step == 6)
          {
              // Step 6 is the end; the OK result tells the caller that setup finished.
              MessageBox.Show(this, "Software byl úspěšně nakonfigurován pro první spuštění.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
              this.DialogResult = DialogResult.OK;
          }
      }

      private void activationKey161_VerifyKey(string KEY)
      {
          // Verification is shared with other dialogs, so this handler only passes the wizard as
          // owner of any message boxes.
          VerifyKey(KEY, this);
      }

      /// <summary>
      /// Verifies an activation key with the server. The first letter selects the endpoint: "R" is
      /// a reset key sent without credentials, "D" is the VAT module, "Z" is the health-insurer
      /// module, and any other key is treated as an insolvency-register key. KEY must not be null.
      /// The account dialog (AccountInformation) verifies its keys here too.
      /// </summary>
      internal static void VerifyKey(string KEY, IWin32Window owner)
      {
          // The key's first letter picks the endpoint. All but the reset endpoint also send the
          // stored user name and password from Registration.
          XmlWebServiceMessage m = null;
          if (KEY.StartsWith("R"))
          {
              m = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "/licver.asmx/VerifyResetKey", String.Format("KEY={0}", KEY), false));
          }
          else if (KEY.StartsWith("D"))
          {
              m = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "/licver.asmx/VerifyDPHKEY", String.Format("KEY={0}&USERNAME={1}&HASH={2}", KEY, Registration.UserName, Registration.PassWord), false));
          }
          else if (KEY.StartsWith("Z"))
          {
              m = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "/licver.asmx/VerifyZPKEY", String.Format("KEY={0}&USERNAME={1}&HASH={2}", KEY, Registration.UserName, Registration.PassWord), false));
          }
          else
          {
              m = new XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "/licver.asmx/VerifyMirKEY", String.Format("KEY={0}&USERNAME={1}&HASH={2}", KEY, Registration.UserName, Registration.PassWord), false));
          }
          // A successful reply must contain /results/verification. If it is missing,
          // SelectSingleNode returns null and reading InnerText throws.
          if (m.State == XmlWebServiceMessage.StateEnum.Sucess)
          {
              var doc = new System.Xml.XmlDocument();
              doc.LoadXml(m.Message);
              var result = doc.SelectSingleNode("/results/verification").InnerText;

              string message = "";
              bool needShowForm = false;

              // An unrecognised verification value leaves message empty and needShowForm false, so
              // nothing is shown, but the licences are still downloaded.
              switch (result)
              {
                  case "NeedRegistration":
                      message = "Je vyžadována registrace nového účtu.";
                      // The registration dialog opens after the message box, and it receives the
                      // key as its licence code.
                      needShowForm = true;
                      
                      break;
                  case "LicenceActivated":
                      message = doc.SelectSingleNode("/results/messageToUser").InnerText;
                      break;
                  // The server returns existing account credentials. They are stored, the hash is
                  // handed to syleLinServer, and then the registration data is downloaded again,
                  // with the user told whether that worked.
                  case "ReactivatingAccount":
                      string username = doc.SelectSingleNode("/results/username").InnerText;
                      string password = doc.SelectSingleNode("/results/password").InnerText;
                      string hash = doc.SelectSingleNode("/results/hash").InnerText;

                      Registration.SetValue(Registration.NamesEnum.UserName, username);
                      Registration.SetValue(Registration.NamesEnum.Password, password);
                      Registration.SetValue(Registration.NamesEnum.HashVerification, hash);

                      syleLinServer.SetHash(hash);

                      bool ok = Registration.DownloadRegInformation();

                      if (ok)
                      {
                          MessageBox.Show(owner, "Aplikace provedla stažení licence ze serveru syleLin.", "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Information);
                      }
                      else
                      {
                          MessageBox.Show(owner, "Nepodařilo se stáhnout licenci ze serveru syleLin", "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Error);
                      }

                      break;
              }

              if (message.Length > 0)
              {
                  MessageBox.Show(message, "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Information);
              }

              if (needShowForm)
              {
                  RegUser ru = new RegUser();
                  ru.LicenceCode = KEY;
                  ru.ShowDialog(owner);
              }

              // Runs on every successful reply, after any registration dialog has closed, so
              // licence state is refreshed for whatever the server accepted.
              Registration.DownloadLicences(true);
          }
          else if (m.State == XmlWebServiceMessage.StateEnum.Error)
          {
              var doc = new System.Xml.XmlDocument();
              doc.LoadXml(m.Message);
              var result = doc.SelectSingleNode("/results/verification").InnerText;

              string message = "";

              switch (result)
              {
                  case "NoLongerValid":
                      message = "Platnost aktivačního klíče již vypršela. Kontaktujte prosím společnost syleLin.";
                      break;
                  case "AlreadyUsed":
                      message = "Aktivační klíč byl již použit, nelze použít znovu.";
                      break;
                  case "Blocked":
                      message = "Aktivační klíč byl zablokován, nelze použít.";
                      break;
                  case "NotVerified":
                      message = "Chyba serveru. Aktivační klíč nelze ověřit.";
                      break;
                  case "NotKeyOfMir":
                      message = "Aktivační klíč není klíčem aplikace Monitoring.";
                      break;
                  case "ServerError":
                      message = "Na serveru se vyskytly potíže. Opakujte prosím akci nebo konatktujte společnost syleLin.";
                      break;
                  case "UserNotFound":
                      message = "Registrovaný uživatel nebyl nalezen.";
                      break;
                  case "OtherLicenceKeyAlreadyUsed":
                      message = "K vámi zaregistrovanému účtu byl již licenční klíč použit. Kontaktujte prosím společnost syleLin.";
                      break;
              }

              MessageBox.Show(owner, message, "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Warning);

          }
          else
          {
              // Covers any other state of XmlWebServiceMessage, where no reply XML is parsed.
              MessageBox.Show(owner, "Nelze ověřit aktivační klíč.", "Monitoring", MessageBoxButtons.OK);
          }
      }

      /// <summary>
      /// The event arguments are not read; the current state of all three licences is queried
      /// instead. Example: with Mir and MZP active, the text gets the Mir and the MZP entries with
      /// their end dates, and the flag becomes true.
      /// </summary>
      private void Licences_LicenceChanged(bool a, DateTime u, int i)
      {
          if (step2 == null) return;
          // The builder starts with a newline before any entry.
          StringBuilder s = new StringBuilder("\n");
          if (Licences.MirLicence)
          {
              s.AddString(string.Format("Monitoring insolvenčního rejstříku aktivován do {0:dd.MM.yyy}", Licences.MirLicenceUntil));
              licenceActivated = true;
          }
          if (Licences.MDPHLicence)
          {
              s.AddString(string.Format("Monitoring nespolehlivých plátců DPH aktivován do {0:dd.MM.yyy}", Licences.MDPHLicenceUntil));
              licenceActivated = true;
          }
          if (Licences.MZPLicence)
          {
              s.AddString(string.Format("Monitoring dlužníků zdravotních pojišťoven aktivován do {0:dd.MM.yyy}", Licences.MZPLicenceUntil));
              licenceActivated = true;
          }
          // With no active licence, only the leading newline is written and the flag keeps its
          // value.
          step2.REGISTROVAN_PRO.Text = s.BuildString();
      }

      private void mirIdentifiersClick(object sender, EventArgs e)
      {
          // Sets the global current module before the dialog is created. The setting stays in
          // place after the dialog closes.
          Module.CurrentModule = Module.ModuleType.IR;
          MonitoredSubjects m = new MonitoredSubjects();
          m.ShowDialog(this);
      }

      private void dphIdentifiersClick(object sender, EventArgs e)
      {
          // Same as the insolvency-register step, but selects the DPH module.
          Module.CurrentModule = Module.ModuleType.DPH;
          MonitoredSubjects m = new MonitoredSubjects();
          m.ShowDialog(this);
      }

      private void zpIdentifiersClick(object sender, EventArgs e)
      {
          // Same again for the ZP module.
          Module.CurrentModule = Module.ModuleType.ZP;
          MonitoredSubjects m = new MonitoredSubjects();
          m.ShowDialog(this);
      }

      #endregion

  }
}
