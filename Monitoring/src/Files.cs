using System;
using System.IO;

namespace Monitoring
{
    /// <summary>
    /// The program's own folder and the write check of the folders it needs.
    /// </summary>
    public static class Files
    {
        public static string ExecutionDirectory { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// True when a file can be created and deleted in the folder.
        /// </summary>
        public static bool hasWriteAccessToFolder(string FolderPath)
        {
            try
            {
                string testFile = Path.Combine(FolderPath, Path.GetRandomFileName());
                File.WriteAllText(testFile, "");
                File.Delete(testFile);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
