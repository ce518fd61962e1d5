/*
 * Reads a simulated recorder through the device access service into a test database. It then
 * checks the stored device type, values and states, and the report type the channel selection
 * offers. The recorder serves one channel of three values on a local port. The read runs
 * asynchronously, and the test waits for the DataBlockRead event that marks the import as
 * completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using PcwRecorder;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  /// <summary>
  /// xUnit runs the tests of one collection one after another, never in parallel with each other.
  /// </summary>
  [Collection("PCW protocol adapter")]
  public class ReportTypesTests
  {
    // An Ecograph read online (behind the licence check) is stored under the type its reader names, with the states of
    // its values; the channel selection offers its measured values (Instantaneous) as it does for an imported device.
    [Fact]
    public void ARecorderReadOnlineOffersItsMeasuredValues()
    {
      using (var database = new TestDatabase())
      using (var recorder = new Recorder(RecorderSettings.Parse(new[]
      {
        "program=ELU00001", "serial=SN35", "tag=Boiler 35", "start=2026-03-01 08:00:00", "interval=60", "channel=Temp;C;0;100;1;20.5,21,21.5"
      }), 0))
      {
        recorder.Start();
        var service = new Jalvirio.Fdm.Common.DeviceAccessService.DeviceAccessService(
          database.Service, new LicensedAccessControl(database.Service, LicenseType.FamilyPack), null);
        DeviceDataReadStateEventArgs end = null;
        var done = new ManualResetEvent(false);
        // Only the event with ImportCompleted set is kept, and only that event releases the wait.
        service.DataBlockRead += (sender, e) => { if (e.ImportCompleted) { end = e; done.Set(); } };
        service.BeginReadFromOnlineInterface(new OnlineCommunicationSetting(1, recorder.Port, "127.0.0.1", DeviceCommunicationType.Ecograph, 1), Guid.NewGuid());
        // Allows up to a minute for the read to finish.
        Assert.True(done.WaitOne(60000));
        Assert.Equal(RecordStateType.Ok, end.RecordState);

        // The device id is read with a plain query on the Device table.
        IDevice device = database.Service.StructuralDatabaseLayer.GetDevice((long)database.Scalar("SELECT \"id\" FROM \"Device\";")).Result;
        Assert.Equal(DeviceType.Ecograph, device.DeviceType);
        IConfiguration configuration = device.Configurations.Single();
        var values = database.Service.MeasurementDatabaseLayer.GetAnalogMeasurements(configuration.Channels.Single(),
          new Period(new DateTime(2026, 3, 1, 8, 0, 0), new DateTime(2026, 3, 1, 9, 0, 0)), 100).Results;
        Assert.Equal(new[] { 20.5f, 21f, 21.5f }, values.Select(v => v.Value));
        Assert.All(values, v => Assert.Equal(StateType.Ok, ((IAnalogMeasurement)v).State));

        var channels = new SelectBatchSettingsAndChannels();
        channels.Init(new List<ConfigurationSelection> { new ConfigurationSelection("Boiler 35", "Boiler 35", configuration, device, AnalysisType.None, database.Service) }, database.Service);
        // With AnalysisType.None passed in, the selection is expected to choose Instantaneous on
        // its own.
        Assert.Equal(AnalysisType.Instantaneous, channels.SelectedReportType);
      }
    }
  }
}
