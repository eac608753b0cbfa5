/*
 * Starts the Monitoring desktop application. Main sets process-wide settings, runs optional
 * data-maintenance actions given on the command line, allows only one running instance and then
 * passes control to the ResultWindows form through Application.Run. The order of startup matters.
 * The culture and the AppPath and DataPath overrides are applied before any folder is checked.
 * Write access is checked before data files are touched. Global exception handlers and logging are
 * set up only after those early exits. Program's static fields carry state to later code, such as
 * the culture given to background threads and the request for an events update after start.
 */
using Communication;
using Common;
using CommonDataTable;
using log4net;
using MdbDatabase;
using Monitoring.BeforeRun;
using Monitoring.Properties;
using Monitoring.SoftwareUpdate;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;
using ToolTip = System.Windows.Forms.ToolTip;
using System.Globalization;
using Path = System.IO.Path;

#pragma warning disable 219
#pragma warning disable 168

namespace Monitoring
{
	public partial class ResultWindows : Form
	{
        /// <summary>
        /// Delegate type that takes a single run flag, declared as part of the ResultWindows form.
        /// </summary>
        public delegate void TabHandler(bool run);

        /// <summary>
        /// Both static values are set to two days after the moment the ResultWindows type is first
        /// initialised.
        /// </summary>
        private static DateTime DateTimeOfNextUpdate = DateTime.Now.AddDays(2);
        private static DateTime Timer2Text = DateTime.Now.AddDays(2);
	}

	/// <summary>
	/// Overrides menu item background painting but only calls the base renderer, so items are drawn
	/// exactly as by ToolStripProfessionalRenderer.
	/// </summary>
	internal class myToolStripRenderer : ToolStripProfessionalRenderer
	{
		protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
		{
			base.OnRenderMenuItemBackground(e);
		}
	}

	internal static class Program
	{
        /// <summary>
        /// Czech culture created in Main. SUpdate assigns it to its background thread so that
        /// thread formats numbers and dates the same way as the UI thread.
        /// </summary>
        public static CultureInfo culture;
        public static readonly log4net.ILog Logger = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// Set to true by any of the data-maintenance arguments handled in Main. Each of those
        /// arguments also sets the module in the next field to IR.
        /// </summary>
        public static bool runEventsUpdateAfterStart = false;
        public static Monitoring.Module.ModuleType runEventsUpdateAfterStartModule = Monitoring.Module.ModuleType.IR;

        /// <summary>
        /// Hlavní bod pro spuštění aplikace.
        /// </summary>
        [STAThread]
        static void Main( string[] args )
        {
            // Forces TLS 1.2 for web requests made through ServicePointManager before any web
            // service is called. Expect100Continue makes POST requests wait for the server's 100
            // response before sending the body.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;;

            try
            {
                // The false argument makes the culture ignore the user's Control Panel overrides,
                // so formatting is the same on every machine.
                culture = new CultureInfo("cs-CZ", false);
                Thread.CurrentThread.CurrentCulture = culture;

                //Nastaví app složku
                if (System.Configuration.ConfigurationManager.AppSettings["AppPath"] != null &&
                    System.Configuration.ConfigurationManager.AppSettings["AppPath"].Length > 0)
                    Files.ExecutionDirectory = System.Configuration.ConfigurationManager.AppSettings["AppPath"];

                // A missing or empty AppPath or DataPath setting leaves the default folder in
                // place. These overrides must be applied before the write-access check and the
                // folder setup below read the same properties.
                if (System.Configuration.ConfigurationManager.AppSettings["DataPath"] != null &&
                    System.Configuration.ConfigurationManager.AppSettings["DataPath"].Length > 0)
                    ApplicationFolders.CommonApplicationData.Root = System.Configuration.ConfigurationManager.AppSettings["DataPath"];


                // The process list is captured once here, before the restart wait. It is used only
                // for the single-instance check further down.
                Process currentProcess = Process.GetCurrentProcess();
                Process[] procs = Process.GetProcessesByName( currentProcess.ProcessName );

                // -r and -restart are matched case-insensitively. Either one marks a start
                // launched while the previous instance may still be closing.
                bool isRestart = false;
                for( int i = 0; i < args.Length; i++ )
                {
                    string arg = args[i];
                    if( arg.Equals( "-r", StringComparison.CurrentCultureIgnoreCase ) )
                        isRestart = true;
                    if( arg.Equals( "-restart", StringComparison.CurrentCultureIgnoreCase ) )
                        isRestart = true;
                }
                if( isRestart )
                {
                    // The loop always makes seven passes and breaks on the seventh. Each earlier
                    // pass sleeps 500 ms only while more than one process with this name exists,
                    // so the wait is at most six sleeps, about three seconds.
                    int waitSeconds = 6;
                    int i = 0;
                    while( true )
                    {
                        i++;
                        Process[] px = Process.GetProcessesByName( currentProcess.ProcessName );
                        if( i > waitSeconds )
                            break;
                        if( px.Length > 1 )
                            Thread.Sleep( 500 );
                    }
                }

                // Quick DPH import is switched off on every start.
                AppSettings.QuickImportDphEnabled = false;

                // Collects each existing folder, the execution directory and the data root, that
                // the process cannot write to. A folder that does not exist yet is not checked
                // here.
                Common.StringBuilder SB = new Common.StringBuilder( "\n" );
                if( Directory.Exists( Files.ExecutionDirectory ) )
                    if( !Files.hasWriteAccessToFolder( Files.ExecutionDirectory ) )
                        SB.AddString( Files.ExecutionDirectory );
                if( Directory.Exists( ApplicationFolders.CommonApplicationData.Root ) )
                    if( !Files.hasWriteAccessToFolder( ApplicationFolders.CommonApplicationData.Root ) )
                        SB.AddString( ApplicationFolders.CommonApplicationData.Root );

                // When the collected text is not empty, the user is told which folders are
                // affected. The application then stops before any maintenance argument or any
                // later setup runs.
                if( SB.BuildString().Length > 0 )
                {
                    MessageBox.Show( "Aplikace Monitoring obchodních partnerů nemohla získat oprávnění číst a zapisovat do následujích složek: \n" + SB.BuildString()
                                       + "\n\nPráva přístupu do výše uvedených složek je nutný pro správnou funkčnost aplikace. Prosím povolte přístup do těchto složek."
                                       + "\n\nAplikace bude nyní ukončena.",
                        "Monitoring obchodních partnerů",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning
                        );
                    // Application.Exit is called before Application.Run has started, so the return
                    // is what actually ends Main.
                    Application.Exit();
                    return;
                }

                try
                {
                    // Data-maintenance arguments are processed in the order given, and several can
                    // be combined in one start. Each one requests an IR events update after the
                    // window opens. They run before the single-instance check, so they execute
                    // even when another instance is already running.
                    for( int i = 0; i < args.Length; i++ )
                    {
                        string arg = args[i];

                        if( arg.Equals( "-deleteAllMirData", StringComparison.InvariantCultureIgnoreCase ) )
                        {
                            Registration.ReloadRegistration();
                            EventsUpdate.DeleteAllMirData();
                            runEventsUpdateAfterStart = true;
                            runEventsUpdateAfterStartModule = Monitoring.Module.ModuleType.IR;
                        }
                        if( arg.Equals( "-deleteMirDataSubjectsServer", StringComparison.InvariantCultureIgnoreCase ) )
                        {
                            Registration.ReloadRegistration();
                            EventsUpdate.DeleteMirDataSubjectsServer( false, "", "" );
                            runEventsUpdateAfterStart = true;
                            runEventsUpdateAfterStartModule = Monitoring.Module.ModuleType.IR;
                        }
                        // Unlike the two arguments above, this one calls Registration.Initialize
                        // rather than ReloadRegistration before deleting.
                        if( arg.Equals( "-deleteMirDataEventsServer", StringComparison.InvariantCultureIgnoreCase ) )
                        {
                            Registration.Initialize();
                            EventsUpdate.DeleteMirDataEventsServer( false, "", "" );
                            runEventsUpdateAfterStart = true;
                            runEventsUpdateAfterStartModule = Monitoring.Module.ModuleType.IR;
                        }
                        if( arg.Equals( "-unzipDataSubjects", StringComparison.InvariantCultureIgnoreCase ) )
                        {
                            // Unpacks the DATASUBJECTS entry of the zip into DATASUBJECTS.dat in
                            // the application data folder. It then deletes the zip, and the
                            // Downloading.txt file if it is still there.
                            string pathToZip = Path.Combine( ApplicationFolders.CommonApplicationData.ApplicationData, "DATASUBJECTS.zip" );
                            string tempFilePath = Path.Combine( ApplicationFolders.CommonApplicationData.ApplicationData, "Downloading.txt" );

                            EventsUpdate.unzipDataFile( pathToZip,
                                                                     "DATASUBJECTS",
                                                                     Path.Combine( ApplicationFolders.CommonApplicationData.ApplicationData, "DATASUBJECTS.dat" ) );

                            File.Delete( pathToZip );
                            if( File.Exists( tempFilePath ) )
                                File.Delete( tempFilePath );
                            runEventsUpdateAfterStart = true;
                            runEventsUpdateAfterStartModule = Monitoring.Module.ModuleType.IR;
                        }

                        // Same steps as -unzipDataSubjects, but in the ApplicationDataFull folder.
                        if( arg.Equals( "-unzipDataSubjectsFull", StringComparison.InvariantCultureIgnoreCase ) )
                        {
                            string pathToZip = Path.Combine( ApplicationFolders.CommonApplicationData.ApplicationDataFull, "DATASUBJECTS.zip" );
                            string tempFilePath = Path.Combine( ApplicationFolders.CommonApplicationData.ApplicationDataFull, "Downloading.txt" );

                            EventsUpdate.unzipDataFile( pathToZip,
                                                                     "DATASUBJECTS",
                                                                     Path.Combine( ApplicationFolders.CommonApplicationData.ApplicationDataFull, "DATASUBJECTS.dat" ) );

                            File.Delete( pathToZip );
                            if( File.Exists( tempFilePath ) )
                                File.Delete( tempFilePath );
                            runEventsUpdateAfterStart = true;
                            runEventsUpdateAfterStartModule = Monitoring.Module.ModuleType.IR;
                        }
                    }
                }
                catch( Exception e )
                {
                    // A failure in any maintenance action shows its message and stack trace and
                    // ends the start, so the arguments after it are not processed.
                    MessageBox.Show( e.Message + e.StackTrace );
                    Application.Exit();
                    return;
                }

                // On a restart this check is skipped, because the previous instance may still be
                // in the snapshot taken above. Otherwise any other process with the same name
                // stops this start.
                if( !isRestart )
                {
                    foreach( Process prs in procs )
                    {
                        if( prs.Id != currentProcess.Id )
                        {
                            if( prs.ProcessName == currentProcess.ProcessName )
                            {
                                MessageBox.Show( "Aplikace je již spuštena.",
                                    "Monitoring obchodních partnerů",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation
                                    );
                                return;
                            }
                        }
                    }
                }

                // Global handlers are attached only now. Failures earlier in Main are caught by
                // the outer try and shown there.
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler( ThreadExceptionHandler );
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler( UnhandledExceptionHandler );

                Monitoring.BeforeRun.BeforeRun.checkFolders();

                //	Check owner changing when running app + restart app
                SoftwareBase.UpdateSessionID();
                SoftwareBase.SessionID = SoftwareBase.SessionIDFromFile;

                // Both calls must come before the first form is created, which happens in
                // Application.Run below.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault( false );
                // Loads log4net settings from the application configuration. It then points the
                // appender named LogFileAppender at AppLog.txt in the data Log folder. Nothing is
                // logged before this point.
                log4net.Config.DOMConfigurator.Configure();
                ChangeLogFileName( "LogFileAppender", ApplicationFolders.CommonApplicationData.Log + "\\AppLog.txt" );

                Logger.Info( "Application 'Monitoring' started / version:" + SoftwareBase.Version );

                // Messages reported by XmlWebServiceMessage are passed to
                // XmlWebServiceMessage_Error, which writes them to the log.
                Common.XmlWebServiceMessage.XmlWebServiceMessageError += XmlWebServiceMessage_Error;

                try
                {
                    // A missing key or a non-numeric value throws here and leads to the warning
                    // below, and startup still continues. A failure on ConnectionTimeout leaves
                    // ConnectionTestTimeout unread. An empty value keeps the existing Internet
                    // timeout.
                    if( System.Configuration.ConfigurationSettings.AppSettings["ConnectionTimeout"].Length > 0 )
                    {
                        Internet.Timeout = Convert.ToInt32( System.Configuration.ConfigurationSettings.AppSettings["ConnectionTimeout"] );
                    }

                    if( System.Configuration.ConfigurationSettings.AppSettings["ConnectionTestTimeout"].Length > 0 )
                    {
                        Internet.TestTimeout = Convert.ToInt32( System.Configuration.ConfigurationSettings.AppSettings["ConnectionTestTimeout"] );
                    }
                }
                catch( Exception )
                {
                    MessageBox.Show( "Nepodařilo se nastavit Timeout pro připojení",
                        "Monitoring obchodních partnerů",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning
                        );
                }

                // Database loading problems are only logged, never shown to the user.
                MdbObjectType.MdbDatabaseClass.ReportError += (string message) =>
                {
                    Logger.Error( "Database loading error, " + message );
                };
                MdbObjectType.MdbDatabaseClass.LoadTablesProblem += (Exception ex, string Values) =>
                {
                    Logger.Error( string.Format( "Database load tables problem {0}.", Values ), ex );
                };
            }
            catch( Exception ex )
            {
                // Any other startup failure is shown with its stack trace, and Main returns
                // without opening the window.
                MessageBox.Show( string.Format( "Nepodařilo se spusit aplikaci Monitoring obchodních partnerů. Chyba: {0}{1}", ex.Message, ex.StackTrace ),
                    "Monitoring obchodních partnerů",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
                return;
            }

            // The command-line arguments are passed on to the main window. Run blocks until that
            // window closes.
            Application.Run( new ResultWindows( args ) );
        }

        private static void ApplicationClosing( object sender,
            EventArgs e )
        {
        }

        /// <summary>
        /// Shows exceptions from the UI thread to the user. The exception is written to the log
        /// only when showing the message box itself fails.
        /// </summary>
        private static void ThreadExceptionHandler( object sender,
            ThreadExceptionEventArgs args )
        {
            try
            {
                MessageBox.Show( args.Exception.Message + "\n\n" + args.Exception.StackTrace,
                    "Monitoring obchodních partnerů",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            catch
            {
                Logger.Error( "ApplicationError", args.Exception );
            }
        }

        /// <summary>
        /// Handles exceptions from any thread in the same way as ThreadExceptionHandler: shown in a
        /// message box, and logged only if that box cannot be shown.
        /// </summary>
        private static void UnhandledExceptionHandler( object sender,
            UnhandledExceptionEventArgs args )
        {
            try
            {
                MessageBox.Show( ( ( Exception )args.ExceptionObject ).Message + "\n\n" + ( ( Exception )args.ExceptionObject ).StackTrace,
                    "Monitoring obchodních partnerů",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            catch
            {
                Logger.Error( "ApplicationError", ( ( Exception )args.ExceptionObject ) );
            }
        }

        /// <summary>
        /// Finds the first appender that both has the name AppenderName and is a FileAppender. It
        /// sets the new file and calls ActivateOptions so log4net opens that file. It returns false
        /// when no such appender exists, and Main ignores the result.
        /// </summary>
        private static bool ChangeLogFileName( string AppenderName,
            string NewFilename )
        {
            log4net.Repository.ILoggerRepository rep = log4net.LogManager.GetRepository();
            foreach( var appender in rep.GetAppenders() )
            {
                if( appender.Name.CompareTo( AppenderName ) == 0 && appender is log4net.Appender.FileAppender )
                {
                    log4net.Appender.FileAppender fa = ( log4net.Appender.FileAppender )appender;
                    fa.File = NewFilename;
                    fa.ActivateOptions();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps server message states to log levels. MessageWarning and
        /// WarningThroughXmlTransmitter go to Warn, MessageError goes to Error, and any other state
        /// is dropped. The message type is written as its integer value, giving text such as
        /// "ServerReport: MessageError/n, Message: ...".
        /// </summary>
        private static void XmlWebServiceMessage_Error( XmlWebServiceMessage.StateEnum State,
            XmlWebServiceMessage.MessageTypeEnum MessageType,
            string Message )
        {
            if( State == XmlWebServiceMessage.StateEnum.MessageWarning )
            {
                Logger.Warn( "ServerReport: " + State.ToString() + "/" + Convert.ToInt32( MessageType ).ToString() + ", Message: " + Message );
                return;
            }
            if( State == XmlWebServiceMessage.StateEnum.MessageError )
            {
                Logger.Error( "ServerReport: " + State.ToString() + "/" + Convert.ToInt32( MessageType ).ToString() + ", Message: " + Message );
                return;
            }
            if( State == XmlWebServiceMessage.StateEnum.WarningThroughXmlTransmitter )
            {
                Logger.Warn( "ServerReport: " + State.ToString() + "/" + Convert.ToInt32( MessageType ).ToString() + ", Message: " + Message );
                return;
            }
        }
    }

    /// <summary>
    /// Pairs a case state code with its display text.
    /// </summary>
    public class CaseState
    {
        public string STATE;
        public string STATE_TEXT;

        public CaseState(string STATE,
            string STATE_TEXT)
        {
            this.STATE = STATE;
            this.STATE_TEXT = STATE_TEXT;
        }
    }

    /// <summary>
    /// Holds an event type code and its text, together with its own ID and the ID of the profile it
    /// belongs to.
    /// </summary>
    public class EventType
    {
        public int PROFILE_ID = 0;
        public int EVENT_TYPE = 0;
        public string EVENT_TYPE_TEXT = "";

        public int ID = 0;

        public EventType(int ID,
            int PROFILE_ID,
            int EVENT_TYPE,
            string EVENT_TYPE_TEXT)
        {
            this.PROFILE_ID = PROFILE_ID;
            this.EVENT_TYPE = EVENT_TYPE;
            this.EVENT_TYPE_TEXT = EVENT_TYPE_TEXT;
            this.ID = ID;
        }
    }
}
