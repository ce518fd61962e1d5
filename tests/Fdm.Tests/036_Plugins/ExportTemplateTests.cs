/*
 * Checks two parts of the export wizard against fakes. InitializeFromTemplate refuses a stored
 * template depending on the user's configuration rights and the licence. The exporting activity
 * picks the archive-service export call that matches the file format. The template test builds one
 * template entry per device, with device and configuration ids counting from 1. The export test
 * records which export methods the archive fake receives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Plugin.Export.Wizard;
using Xunit;

namespace Fdm.Tests.Export
{
  public class ExportTemplateTests
  {
    // Opening a saved template for an export is refused when the user may not see one of its configurations,
    // when the licence allows fewer devices per template than it holds, or when the licence doesn't cover a device.
    [Theory]
    [InlineData(true, LicenseType.Full, 1, InitTemplateErrorType.NoAccessRights)]
    [InlineData(false, LicenseType.Professional, 2, InitTemplateErrorType.MultipleDevicesNotSupportedByLicense)]
    [InlineData(false, LicenseType.Full, 2, InitTemplateErrorType.DeviceNotSupportedByLicense)]
    public void ATemplateIsRefusedWhenTheUserOrTheLicenceMayNotUseItsDevices(bool accessRestricted, LicenseType license, int devices, InitTemplateErrorType refusal)
    {
      // One template entry per device, with device and configuration ids from 1 up; for example,
      // devices = 2 gives entries with ids 1 and 2.
      var data = Enumerable.Range(1, devices).Select(id => new InterfaceFake<ITemplateData>()
        .Returns("get_DeviceDatabaseId", (long)id).Returns("get_ConfigurationDatabaseId", (long)id).Object).ToList();
      var template = new InterfaceFake<IVisualizationTemplate>().Returns("get_TemplateData", data).Object;
      var device = new InterfaceFake<IDevice>().Returns("get_DeviceType", DeviceType.Memograph).Object;
      var configuration = new InterfaceFake<IConfiguration>().Object;
      // The layer finds the template, a Memograph device and a configuration, so any refusal comes
      // from rights or licence, not from a missing record.
      var layer = new InterfaceFake<IStructuralDatabaseLayer>().Returns("GetVisualizationTemplate", template)
        .Returns("GetDevice", new DatabaseResult<IDevice>(device, true))
        .Returns("GetConfiguration", new DatabaseResult<IConfiguration>(configuration, true)).Object;
      var database = new InterfaceFake<IDatabaseService>().Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", layer).Object;
      var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", license).Object;
      var accessControl = new InterfaceFake<IAccessControlService>().Returns("get_Licensing", licensing)
        .Returns("GetUserConfigurationAccessRights", accessRestricted ? new List<long>() : null).Object;
      var state = new ExportWizardState(null, null, database, null, null, null, null, accessControl, null);

      // The template id 5 is passed on to the layer, whose fake answers with the template built
      // above.
      Assert.Equal(refusal, state.InitializeFromTemplate(5));
    }

    // Exporting writes the file in the format chosen on the format page: binary, Excel, or CSV (plain or for energy monitoring).
    [Theory]
    [InlineData(FileFormatType.Binary, "ExportToBinaryAsynchronous")]
    [InlineData(FileFormatType.Excel2003, "ExportToExcelAsynchronous")]
    [InlineData(FileFormatType.CSV, "ExportToCsvAsynchronous")]
    [InlineData(FileFormatType.CSVEnergyMonitoring, "ExportToCsvAsynchronous")]
    public void TheExportWritesTheChosenFormat(FileFormatType format, string export)
    {
      var calls = new List<string>();
      var archive = new InterfaceFake<IArchivService>();
      foreach (string method in new[] { "ExportToBinaryAsynchronous", "ExportToExcelAsynchronous", "ExportToCsvAsynchronous" })
      {
        // Each handler records the name of the export method it was registered for.
        string name = method;
        archive.On(name, args => { calls.Add(name); return null; });
      }
      var state = new ExportWizardState(null, null, new InterfaceFake<IDatabaseService>().Object, new InterfaceFake<IOptionService>().Object,
        archive.Object, null, null, null, null) { FileType = format, FileName = "plant", FilePath = Path.GetTempPath() };
      // A single one-day period is the time slot to export.
      state.TimeSlots.Add(new Period(new DateTime(2020, 1, 1), new DateTime(2020, 1, 2)));
      Type activityType = typeof(ExportWizardState).Assembly.GetType("Jalvirio.Fdm.Plugin.Export.Wizard.ExportWizardActivity");
      // The activity takes the state and a null second argument; a no-op ProgressChanged handler
      // gives progress reports a subscriber.
      var activity = (IActivity)Activator.CreateInstance(activityType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { state, null }, null);
      activity.ProgressChanged += progress => { };

      activity.Begin();

      // The calls are checked right after Begin, so the archive call is expected within Begin.
      // Exactly one call, matching the format, must be made; both CSV formats use the CSV export.
      Assert.Equal(new[] { export }, calls);
    }
  }
}
