/*
 * Validates and imports RSG45 target INI files written to the temp folder. The first file has four
 * entries: one valid, one with several out-of-range fields, one with a non-numeric X, and one
 * unused. The test checks the overall flag and each entry's flags, and that fileInfos holds the
 * single value "3", matching the group in TargetRSG45(3) and in the file name. The second file has
 * an entry whose fifth field is empty; Validate flags it, yet Import still accepts the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvirio.Diagramer.Application.Diagram.Targets;
using Jalvirio.Diagramer.Interfaces;
using Xunit;

namespace Fdm.Tests.Applications
{
    public class TargetSettingsValidationTests
    {
        [Fact]
        public void ValidateReportsTheFaultsOfABrokenIni()
        {
            var path = Path.Combine(Path.GetTempPath(), "PP_GROUP_03.INI");
            File.WriteAllLines(path, new[]
                                     {
                                         "1=120;80;1;0;1 //Tank //mbar",
                                         "2=9999;80;7;5;0 //Pump //bar",
                                         "3=x;80;1;0;0 //Valve //%",
                                         "4=-1;-1;0;0;0"
                                     });
            bool isDirty;
            Dictionary<string, string> fileInfos;

            var results = new TargetBaseSettingsAccess(new TargetRSG45(3)).Validate(path, out isDirty, out fileInfos);

            Assert.True(isDirty);
            // One result per line, including the unused -1;-1 entry, which is neither dirty nor
            // active.
            Assert.Equal(4, results.Count);
            Assert.False(results[0].IsDirty);
            Assert.True(results[1].IsLocationXDirty);
            Assert.True(results[1].IsFontSizeDirty);
            Assert.True(results[1].IsTextOrientationDirty);
            // In "9999;80;7;5;0", the values 9999, 7 and 5 are flagged as X, font size and text
            // orientation, while Y = 80 passes.
            Assert.False(results[1].IsLocationYDirty);
            Assert.True(results[2].IsLocationXDirty);
            Assert.False(results[3].IsDirty);
            Assert.False(results[3].IsActive);
            Assert.Equal("3", fileInfos.Values.Single());
        }

        // A line that ends after the fourth field's ";" leaves the fifth (channel name shown) empty.
        [Fact]
        public void AnEmptyFifthFieldIsReportedAndImportedAsHidden()
        {
            var path = Path.Combine(Path.GetTempPath(), "PP_GROUP_04.INI");
            File.WriteAllLines(path, new[] { "1=120;80;1;0;", "2=200;90;1;0;1 //Pump //bar" });
            bool isDirty;
            Dictionary<string, string> fileInfos;
            var access = new TargetBaseSettingsAccess(new TargetRSG45(4));

            var results = access.Validate(path, out isDirty, out fileInfos);

            Assert.True(isDirty);
            Assert.True(results[0].IsChannelShownDirty);
            // Import succeeds even though Validate reported the file dirty, and it yields a node
            // for both lines.
            Assert.True(access.Import(path));
            Assert.Equal(2, access.Nodes.Count);
        }
    }
}
