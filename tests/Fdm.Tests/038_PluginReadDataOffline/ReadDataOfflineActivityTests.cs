/*
 * Checks how the offline read-out activity, created by reflection, turns the final read-state
 * event of the device access service into its completion result. The fake service captures the
 * DataBlockRead handler that the activity subscribes and the user identifier passed to
 * BeginReadFromMassStorage. The test then raises one event that carries that identifier and a
 * newly created device named Boiler. Depending on the reported state, the event also lists one
 * file as empty or as damaged, and the test checks the result state and the name in the
 * description.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using Jalvirio.Fdm.Application.Plugin.ReadDataOffline;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Xunit;

namespace Fdm.Tests.ReadDataOffline
{
  public class ReadDataOfflineActivityTests
  {
    // How the read-out of the mass storage ends, from what the device access service reports when it has read the
    // last record: read (naming the devices it created), read but with files holding no data (naming them),
    // refused by the database, or cancelled.
    [Theory]
    [InlineData(RecordStateType.Ok, ActivityResultState.Success, "Boiler")]
    [InlineData(RecordStateType.NoRecordFilesFound, ActivityResultState.Success, "boiler.dat")]
    [InlineData(RecordStateType.DatabaseError, ActivityResultState.Error, "boiler.dat")]
    [InlineData(RecordStateType.Canceled, ActivityResultState.Canceled, "")]
    public void TheReadOutEndsAsTheDeviceAccessServiceReports(RecordStateType reported, ActivityResultState result, string named)
    {
      // Collects the handler the activity subscribes, so that the test can raise the event itself.
      EventHandler<DeviceDataReadStateEventArgs> blockRead = null;
      // Receives the third argument of BeginReadFromMassStorage, so the report below carries the
      // same user identifier that the activity started its read with.
      Guid user = Guid.Empty;
      var deviceAccess = new InterfaceFake<IDeviceAccessService>()
        .On("add_DataBlockRead", args => { blockRead += (EventHandler<DeviceDataReadStateEventArgs>)args[0]; return null; })
        .On("BeginReadFromMassStorage", args => { user = (Guid)args[2]; return null; }).Object;
      Assembly plugin = typeof(ReadDataOfflinePlugin).Assembly;
      object state = Activator.CreateInstance(plugin.GetType("Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard.ReadDataWizardState"), true);
      var activity = (IActivity)Activator.CreateInstance(plugin.GetType("Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard.ReadDataOfflineActivity"),
        state, deviceAccess, new InterfaceFake<ITopologyService>().Object, new InterfaceFake<ITemplateService>().Object);
      ActivityResultInfo end = null;
      // The Completed handler keeps the result info; end stays null if the activity never
      // completes.
      activity.Completed += info => end = info;
      activity.Begin();

      var report = new DeviceDataReadStateEventArgs(reported, true, reported != RecordStateType.Ok, user, null);
      report.AddDeviceInformation(new ReadDataDeviceInformation(CreateDeviceStatus.NewDeviceCreated,
        new InterfaceFake<IPlantNode>().Returns("get_Name", "Boiler").Object));
      var files = new StringCollection { "boiler.dat" };
      // NoRecordFilesFound lists the file as empty and every other non-Ok state lists it as
      // damaged; Ok adds no file, so only the device name Boiler can appear in its description.
      if (reported == RecordStateType.NoRecordFilesFound)
        report.AddRangeEmptyMassStorageFiles(files);
      else if (reported != RecordStateType.Ok)
        report.AddRangeDamagedMassStorageFiles(files);
      // Called with the fake as sender, just as the service would report the end of the last
      // record.
      blockRead(deviceAccess, report);

      Assert.Equal(result, end.ResultState);
      // For Canceled the expected text is empty, and every string contains the empty string, so
      // that row checks only the result state.
      Assert.Contains(named, end.ResultDescription);
    }
  }
}
