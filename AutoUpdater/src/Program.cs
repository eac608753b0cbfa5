/*
 * Starts the updater window after optionally pointing Files.ExecutionDirectory at the AppPath
 * setting from App.config, so later file work uses that folder. Two handlers show an exception's
 * message and stack trace in a message box and swallow any failure of the box itself.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Security.Principal;

using AutoUpdater.Properties;
using ICSharpCode.SharpZipLib.Zip;

namespace AutoUpdater {
    internal static class Program {
        [STAThread]
        static void Main(string[] args) {
            // Pokud je v App.config definováno umístění k datům jinde, tak to můžeme výchozí nastavení přepsat.
            if (ConfigurationManager.AppSettings["AppPath"] != null && ConfigurationManager.AppSettings["AppPath"].Length > 0)
                Files.ExecutionDirectory = ConfigurationManager.AppSettings["AppPath"];

            Application.EnableVisualStyles();
            // This must run before any window is created, or WinForms throws
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            // Run blocks until the form closes and hands the command-line arguments to the form.
            Application.Run(new Form1(args));
        }

        static void ThreadExceptionHandler(object sender, ThreadExceptionEventArgs args) {
            try {
                MessageBox.Show(args.Exception.Message + "\n\n" + args.Exception.StackTrace, "Monitoring insolvenčního rejstříku", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } catch { }
        }
        static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args) {
            try { 
                MessageBox.Show(((Exception)args.ExceptionObject).Message + "\n\n" + ((Exception)args.ExceptionObject).StackTrace, "Monitoring insolvenčního rejstříku", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }catch { }
        }
    }
}
