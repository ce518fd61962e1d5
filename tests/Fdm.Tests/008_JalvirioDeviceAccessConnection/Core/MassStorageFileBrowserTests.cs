/*
 * Tests MassStorageFileBrowser on two kinds of folder: one holding only an unrelated file, and one
 * that does not exist. An empty folder result comes back with quality Ok, while a missing folder
 * gives MassStorageNotFound. Both return an empty result list.
 */
using System;
using System.IO;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    public class MassStorageFileBrowserTests
    {
        [Fact]
        public void FolderWithoutRecorderFilesGivesNoDevice()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                // Ten arbitrary bytes under a .dat name are enough to show that the file's
                // extension alone does not make it a device file.
                File.WriteAllBytes(Path.Combine(dir, "notes.dat"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
                using (var browser = new MassStorageFileBrowser())
                {
                    Assert.False(browser.CanBrowse(dir));
                    var result = browser.Browse(dir);
                    // Finding no device is not an error: quality stays Ok and the list is empty.
                    Assert.Equal(DeviceRecordData.MassStorageQuality.Ok, result.Quality);
                    Assert.Empty(result.Result);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MissingFolderIsReportedNotFound()
        {
            using (var browser = new MassStorageFileBrowser())
            {
                var result = browser.Browse(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
                // A missing path is reported through the quality value, not by throwing.
                Assert.Equal(DeviceRecordData.MassStorageQuality.MassStorageNotFound, result.Quality);
                Assert.Empty(result.Result);
            }
        }
    }
}
