using System;
using System.IO;
using System.Reflection;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.Export
{
  public class ExportFileNameTests
  {
    private static bool IsFileNameValid(string fileName, FileFormatType format)
    {
      Type handling = Type.GetType("Jalvirio.Fdm.Plugin.Export.Wizard.FileNameHandling, Jalvirio.Fdm.Plugin.Export", true);
      MethodInfo method = handling.GetMethod("IsFileNameValid", new[] { typeof(string), typeof(FileFormatType) });
      return (bool)method.Invoke(null, new object[] { fileName, format });
    }

    // The file name page accepts a name in an existing folder with the format's own extension (binary: .fdm,
    // settings: .zip) or none, and refuses another extension, a missing folder or a bare folder.
    [Fact]
    public void TheFileNamePageAcceptsOnlyTheFormatsExtensionInAnExistingFolder()
    {
      string folder = Path.GetTempPath();
      Assert.True(IsFileNameValid(Path.Combine(folder, "plant.fdm"), FileFormatType.Binary));
      Assert.True(IsFileNameValid(Path.Combine(folder, "plant.zip"), FileFormatType.Settings));
      Assert.True(IsFileNameValid(Path.Combine(folder, "plant"), FileFormatType.CSV));
      Assert.False(IsFileNameValid(Path.Combine(folder, "plant.csv"), FileFormatType.Binary));
      Assert.False(IsFileNameValid(Path.Combine(folder, "no-such-folder-" + Guid.NewGuid(), "plant.fdm"), FileFormatType.Binary));
      Assert.False(IsFileNameValid(folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, FileFormatType.Binary));
    }
  }
}
