/*
 * Drives the settings-import wizard page against a real test database. A device is created, the
 * settings are exported to a temporary zip, and the page is built by reflection from the import
 * plugin's assembly over a wizard state that holds that file. The page is activated and the
 * message loop is pumped until the page reports valid. Its private result tree is then read into a
 * map from result group to category to entry texts, and that map is checked twice: once with the
 * device still present, and again after its configuration and the device are deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Fdm.Tests.ArchivServiceTests;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Plugin.Import;
using Xunit;
using CancellationTokenSource = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CancellationTokenSource;
using Resources = Jalvirio.Fdm.Common.Resources.Import.Resources;

namespace Fdm.Tests.Import
{
  public class ImportingSettingsPageTests
  {
    // A settings backup restored into the database it came from: each part under its category, the settings that
    // were written as successes, the device that is there already as a warning, nothing failed and no text unfilled;
    // restored again once the device is deleted, the device is created and listed as a success.
    [Fact]
    public void RestoringABackup_ShowsEachPartUnderItsCategory_AndTheExistingDeviceAsAWarning()
    {
      // A unique name in the temp folder keeps repeated runs apart; the finally block deletes the
      // file even when an assertion fails.
      string file = Path.Combine(Path.GetTempPath(), "fdm_settings_" + Guid.NewGuid().ToString("N") + ".zip");
      try
      {
        using (var database = new TestDatabase())
        {
          var deviceInfo = new DeviceInfo
          {
            Name = "BoilerH2", HumanReadableDeviceName = "BoilerH2", PlantNodeName = "BoilerH2", DeviceType = DeviceType.MemographM,
            SerialNumber = "SN-1", VersionNumber = "1.0", OnlineSetting = new OnlineCommunicationSetting(string.Empty),
            OrderCode = string.Empty, OrderIdent = string.Empty, ProgramInformation = string.Empty, EnpVersion = string.Empty
          };
          // The device must exist before the export so that the backup contains it; the returned
          // object is kept so that the device can be deleted later.
          var device = database.Service.StructuralDatabaseLayer.CreateIfNewDevice(new AccessControlService(database.Service), deviceInfo, new ConfigurationInfo { Tag = "cfg", PlantNodeName = "cfg", ConfigNumber = 1 });
          var service = SettingsArchiveServiceTests.CreateService(database.Service);
          // The export writes the backup that the page will restore from the same file.
          SettingsArchiveServiceTests.Run(p => service.ExportSettings(new ExportSettingsOptions(file), p, new CancellationTokenSource().Token));

          Assembly import = typeof(ImportPlugin).Assembly;
          // The wizard state type is internal, so it is created by reflection; its constructor
          // takes eight arguments, and only the database service, an option service and the
          // settings service are passed, with the rest null.
          object state = Activator.CreateInstance(import.GetType("Jalvirio.Fdm.Plugin.Import.Wizard.ImportWizardState"),
            null, database.Service, new InterfaceFake<IOptionService>().Object, null, null, null, null, service);
          state.GetType().GetProperty("FullFileNames").SetValue(state, new List<string> { file });
          // Each call builds a fresh page over the same state, so the second restore sees the
          // database after the deletion instead of the first page's tree.
          Func<Dictionary<string, Dictionary<string, List<string>>>> restore = () =>
          {
            using (var page = (UserControl)Activator.CreateInstance(import.GetType("Jalvirio.Fdm.Plugin.Import.Wizard.ImportingSettingsPage"), state))
            {
              var wizardPage = (IWizardPage)page;
              page.CreateControl();
              wizardPage.Activate(new List<IDefaultButton> { new DefaultButton(DefaultButtonType.Cancel, "Cancel") }, true);
              // Activation does not wait for the import, so the loop pumps messages every 10 ms
              // until the page is valid or a minute has passed; on timeout the asserts below fail
              // instead of hanging.
              for (DateTime until = DateTime.Now.AddMinutes(1); !wizardPage.IsValid && DateTime.Now < until; System.Threading.Thread.Sleep(10))
                Application.DoEvents();

              var label = (Label)page.GetType().GetField("m_InfoLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
              // A "{0}" left in the label or header would show a format placeholder that was never
              // filled.
              Assert.DoesNotContain("{0}", label.Text + wizardPage.HeaderString);
              var tree = (UltraTree)page.GetType().GetField("_resultTree", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
              // The tree has one root; its children are result groups, their children are
              // categories, and theirs are entry texts. ToDictionary throws if two nodes on one
              // level share a text.
              return tree.Nodes.Single().Nodes.ToDictionary(g => g.Text, g => g.Nodes.ToDictionary(c => c.Text, c => c.Nodes.Select(e => e.Text).ToList()));
            }
          };
          var groups = restore();
          // Keys are compared in tree order, so the group list must be exactly Success then
          // Warning, with no failure group at all.
          Assert.Equal(new[] { Resources.Import_Success, Resources.Import_Warning }, groups.Keys);
          Assert.Equal(new[] { Resources.SettingsCategory_UserManagement, Resources.SettingsCategory_SettingsFile }, groups[Resources.Import_Success].Keys);
          Assert.Equal(new[] { string.Format(Resources.ImportSettings_DeviceAlreadyExists, "BoilerH2") }, groups[Resources.Import_Warning][Resources.SettingsCategory_Devices]);

          // The configuration is deleted before the device that owns it.
          database.Service.StructuralDatabaseLayer.DeleteConfiguration(device.Device.Configurations.Single().DatabaseId);
          database.Service.StructuralDatabaseLayer.DeleteDevice(device.Device.DatabaseId);
          groups = restore();
          Assert.Equal(new[] { string.Format(Resources.ImportSettings_DeviceImportSuccessful, "BoilerH2") }, groups[Resources.Import_Success][Resources.SettingsCategory_Devices]);
        }
      }
      finally
      {
        File.Delete(file);
      }
    }
  }
}
