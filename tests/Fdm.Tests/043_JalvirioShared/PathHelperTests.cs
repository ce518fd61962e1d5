/*
 * Checks PathHelper.Delete on unique folders under the temp path, both with nested contents and
 * with a level argument.
 */
using System;
using System.IO;
using Jalvirio.Shared.File;
using Xunit;

namespace Fdm.Tests.JalvirioShared
{
    public class PathHelperTests
    {
        [Fact]
        public void DeleteRemovesATemporaryFolderWithAllItHolds()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "sub", "data.bin"), "x");

            // Delete returns true when it removed the folder, and false once the folder is gone,
            // without throwing.
            Assert.True(PathHelper.Delete(dir));
            Assert.False(Directory.Exists(dir));
            Assert.False(PathHelper.Delete(dir));
        }

        [Fact]
        public void DeleteAtLevelOneRemovesOnlyTheFolderAboveThePath()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "device", "Transaction"));
            try
            {
                // With level 1, the folder one above Transaction, device, is removed with
                // Transaction inside it, while dir stays and is cleared in finally.
                Assert.True(PathHelper.Delete(Path.Combine(dir, "device", "Transaction"), 1));
                Assert.False(Directory.Exists(Path.Combine(dir, "device")));
                Assert.True(Directory.Exists(dir));
            }
            finally
            {
                PathHelper.Delete(dir);
            }
        }
    }
}
