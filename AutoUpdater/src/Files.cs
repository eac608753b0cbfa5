/*
 * Keeps a process-wide directory override that falls back to the working directory.
 */
using System;
using System.IO;

namespace AutoUpdater {
    public class Files {
        private static string ExecutionDirectoryValue = "";
        public static string ExecutionDirectory {
            get {
                // Empty means unset, so the current directory is read again on every get.
                if (ExecutionDirectoryValue.Equals(""))
                    return Directory.GetCurrentDirectory();
                else
                    return ExecutionDirectoryValue;
            }
            set { ExecutionDirectoryValue = value; }
        }
    }
}
