/*
 * Checks that FileWatcher deletes a registered file only once no stream holds it and its time has
 * run out.
 */
using System.IO;
using System.Threading;
using FileGarbageCollector;
using Xunit;

namespace Monitoring.Tests.FileGarbageCollectorTests
{
    public class FileWatcherTests
    {
        [Fact]
        public void AWatchedFileIsDeletedOnceNoOneHoldsItAndItHasExpired()
        {
            string path = Path.GetTempFileName();
            try
            {
                // While this read stream is open, the file must still exist 2.5 s after it was
                // added.
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    FileWatcher.Add(path);
                    Thread.Sleep(2500);
                    Assert.True(File.Exists(path));
                }
                // Once the stream is closed, waits up to 100 rounds of 100 ms for the file to be
                // deleted.
                for (int i = 0; i < 100 && File.Exists(path); i++)
                    Thread.Sleep(100);
                Assert.False(File.Exists(path));
            }
            finally { File.Delete(path); }
        }
    }
}
