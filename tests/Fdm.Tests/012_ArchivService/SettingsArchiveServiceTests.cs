/*
 * Checks that settings exported from one test database and imported into an empty one bring back
 * its users and each user's access rights to device nodes. CreateService builds the whole service
 * graph on a single database, and each service receives the ones built before it. Run gives a
 * Progress sink to the export or import call and blocks until the job reports completion, then
 * returns the per-category results. In each test the order is fixed: export from the source into a
 * uniquely named temporary zip, import that zip into the target, then read the target back; the
 * zip is deleted in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.ArchivService.Settings;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;
using CancellationTokenSource = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CancellationTokenSource;

namespace Fdm.Tests.ArchivServiceTests
{
    public class SettingsArchiveServiceTests
    {
        /// <summary>
        /// Completion sink for the settings jobs. OnCompleted stores the results before setting
        /// Done, so a waiter released by Done always sees Results already assigned.
        /// </summary>
        private sealed class Progress : ISettingsProgress
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public IList<SettingsProgressResult> Results;

            public void OnCompleted(IList<SettingsProgressResult> info)
            {
                Results = info;
                Done.Set();
            }

            /// <summary>
            /// Intermediate progress is ignored; the tests only look at the final results.
            /// </summary>
            public void OnProgress(byte progress, string informationText) { }
        }

        /// <summary>
        /// The construction order follows the constructor arguments: access control needs only the
        /// database, the audit trail needs access control, the topology needs both, and the
        /// templates need all three.
        /// </summary>
        internal static SettingsArchiveService CreateService(IDatabaseService database)
        {
            var accessControl = new AccessControlService(database);
            var auditTrail = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(database, accessControl);
            var topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(database, auditTrail, accessControl);
            var templates = new Jalvirio.Fdm.Common.TemplateService.TemplateService(database, accessControl, auditTrail, topology);
            templates.Refresh();
            return new SettingsArchiveService(database, new Jalvirio.Fdm.Common.OptionService.OptionService(), templates, topology, auditTrail, accessControl);
        }

        /// <summary>
        /// The action must start the job and eventually call OnCompleted. Because the event is a
        /// ManualResetEvent, the wait succeeds whether the callback runs before WaitOne, during it,
        /// or on another thread. If no completion arrives within 60000 ms (60 s), the assertion
        /// fails with the given message.
        /// </summary>
        internal static IList<SettingsProgressResult> Run(System.Action<ISettingsProgress> action)
        {
            var progress = new Progress();
            action(progress);
            Assert.True(progress.Done.WaitOne(60000), "the settings job did not complete");
            return progress.Results;
        }

        [Fact]
        public void BackupOfOneDatabase_RestoredIntoAnEmptyOne_BringsBackTheUsers()
        {
            // The "N" format gives 32 hex digits with no hyphens, so concurrent runs never share a
            // zip file.
            string file = Path.Combine(Path.GetTempPath(), "fdm_settings_" + System.Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                using (var source = new TestDatabase())
                using (var target = new TestDatabase())
                {
                    // The user exists only in the source. The Contains check proves it is there
                    // before export, so a later failure points at export or import.
                    new AccessControlService(source.Service).CreateUser(new User { UserId = "alice", RealName = "Alice", Password = "Secret#123", AccessRole = UserRoleType.Administrator });
                    Assert.Contains(source.Service.StructuralDatabaseLayer.GetAllUsers(), u => u.UserId == "alice");

                    // Each call gets a fresh service bound to its own database, and a token whose
                    // source is never cancelled.
                    var exported = Run(p => CreateService(source.Service).ExportSettings(new ExportSettingsOptions(file), p, new CancellationTokenSource().Token));
                    // No category may report Error, and the zip must exist before the import is
                    // attempted.
                    Assert.DoesNotContain(exported, r => r.Result == SettingsResult.Error);
                    Assert.True(File.Exists(file));

                    // The import accepts a list of files; here it holds only the one just written.
                    var imported = Run(p => CreateService(target.Service).ImportSettings(new ImportSettingsOptions(new List<string> { file }), p, new CancellationTokenSource().Token));

                    Assert.Contains(imported, r => r.Category == SettingsCategory.Users && r.Result == SettingsResult.Success);
                    Assert.Contains(target.Service.StructuralDatabaseLayer.GetAllUsers(), u => u.UserId == "alice");
                }
            }
            finally
            {
                // File.Delete does not throw for a missing file, so cleanup also works when the
                // export never wrote it.
                File.Delete(file);
            }
        }

        [Fact]
        public void RestoredUser_KeepsTheAccessRightToItsDevice()
        {
            string file = Path.Combine(Path.GetTempPath(), "fdm_settings_" + System.Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                using (var source = new TestDatabase())
                using (var target = new TestDatabase())
                {
                    // Devices without a serial number (as imported ones), and first another device with nodes of the same names.
                    var sourceDevice = ArchivServiceTests.CreateRecorder(source.Service, string.Empty);
                    // Because this other recorder is created first, the target device is the
                    // second recorder in its database, while the source device is the first in its
                    // own. The final assertion therefore compares against the target's node IDs,
                    // not the source's.
                    ArchivServiceTests.CreateRecorder(target.Service, string.Empty, "T2", "Other recorder");
                    var targetDevice = ArchivServiceTests.CreateRecorder(target.Service, string.Empty);
                    // The same settings object enables user administration in both databases.
                    var userAdministration = new UserAdminSettings { Enabled = true };
                    source.Service.StructuralDatabaseLayer.UpdateUserAdminSettings(userAdministration);
                    target.Service.StructuralDatabaseLayer.UpdateUserAdminSettings(userAdministration);
                    new AccessControlService(source.Service).CreateUser(new User { UserId = "bob", RealName = "Bob", Password = "Secret#123", AccessRole = UserRoleType.Operator });
                    // Access is granted to the device node and to its first child, so two node IDs
                    // travel with the user.
                    var sourceNode = source.Service.StructuralDatabaseLayer.GetDeviceNodeWithChildren(sourceDevice);
                    foreach (var node in new[] { sourceNode, sourceNode.Children[0] })
                        source.Service.StructuralDatabaseLayer.AssignUserToTopology(source.Service.StructuralDatabaseLayer.GetUserByUserId("bob"), (int)node.DatabaseId);

                    Run(p => CreateService(source.Service).ExportSettings(new ExportSettingsOptions(file), p, new CancellationTokenSource().Token));
                    Run(p => CreateService(target.Service).ImportSettings(new ImportSettingsOptions(new List<string> { file }), p, new CancellationTokenSource().Token));

                    var bob = target.Service.StructuralDatabaseLayer.GetUserByUserId("bob");
                    var targetNode = target.Service.StructuralDatabaseLayer.GetDeviceNodeWithChildren(targetDevice);
                    // Assert.Equal compares sequences by order and count. The expected pair is the
                    // target device node ID followed by its first child's ID, and the rights are
                    // sorted ascending to match, so a missing or extra right fails the test.
                    Assert.Equal(new[] { (int)targetNode.DatabaseId, (int)targetNode.Children[0].DatabaseId }, new AccessControlService(target.Service).GetUserAccessRights(bob).OrderBy(id => id));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
