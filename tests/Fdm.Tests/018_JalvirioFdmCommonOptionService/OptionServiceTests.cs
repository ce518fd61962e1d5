/*
 * Checks that options set on one option service and saved are read back by a second, newly built
 * service: culture, template update behavior, CSV column separator, recent templates, CSV export
 * history and main window size. It also checks that the settings file is listed among the support
 * files. The test writes the real settings file under the branding save path, so it keeps the
 * file's earlier text and restores it afterwards.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Xunit;
using BrandingResources = EH.Fdm.Common.Branding.Properties.Resources;

namespace Fdm.Tests.OptionServiceTests
{
  public class OptionServiceTests
  {
    [Fact]
    public void SavedOptionsAreLoadedBackByANewService()
    {
      string settingsFile = Path.Combine(PathUtilities.GetSavePath(BrandingResources.SettingsPath), BrandingResources.SettingsFileName);
      // Null records that no settings file existed, and the finally block then deletes the file
      // the test created.
      string backup = File.Exists(settingsFile) ? File.ReadAllText(settingsFile) : null;
      try
      {
        var options = new Jalvirio.Fdm.Common.OptionService.OptionService();
        options.Culture = new CultureInfo("de-DE");
        options.AutomaticJobTemplateUpdate = TemplateUpdateBehavior.RedirectToNewTemplate;
        options.CsvExportOptions.ColumnSeparator = ColumnSeparatorTypes.Semicolon;
        options.AddToRecentUsedTemplates(42, "Boiler report");
        options.AddToCsvExportFileHistory("/data/export");
        options.AllowMultipleFdmInstances = true;
        options.MainWindowSize = new Size(1024, 700);
        options.Save();

        var loaded = new Jalvirio.Fdm.Common.OptionService.OptionService();
        Assert.Equal("de-DE", loaded.Culture.Name);
        Assert.Equal(TemplateUpdateBehavior.RedirectToNewTemplate, loaded.AutomaticJobTemplateUpdate);
        Assert.Equal(ColumnSeparatorTypes.Semicolon, loaded.CsvExportOptions.ColumnSeparator);
        // Assert.Single fails unless the loaded list holds exactly one template reference, and it
        // returns that reference for the id check.
        ITemplateReference reference = Assert.Single(loaded.RecentUsedTemplates);
        Assert.Equal(42, reference.TemplateId);
        Assert.True(loaded.ExportCsvFileHistory.Contains("/data/export"));
        Assert.Equal(new Size(1024, 700), loaded.MainWindowSize);

        // the saved settings go into the support files
        Assert.Contains(settingsFile, new Jalvirio.Fdm.Common.OptionService.FilesSupportFileProvider().AdditionalLogFiles);
      }
      finally
      {
        if (backup != null) File.WriteAllText(settingsFile, backup); else File.Delete(settingsFile);
      }
    }
  }
}
