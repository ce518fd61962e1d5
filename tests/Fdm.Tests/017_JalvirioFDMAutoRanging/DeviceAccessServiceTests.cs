/*
 * Checks that the device access service reads an Ecograph and runs device detection against a
 * recorder listening on a local TCP port. Each test starts the recorder and builds the service
 * with faked database and access-control dependencies. It then starts an asynchronous operation
 * and blocks on a ManualResetEvent until the service raises its completion event. After that it
 * checks the event arguments and the recorder's request log. The using block disposes the
 * recorder, so its port is released even when an assertion fails.
 */
using System;
using System.Threading;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using PcwRecorder;
using Xunit;

namespace Fdm.Tests.DeviceAccessServiceTests
{
  // The service reads an Ecograph online over PCW/TCP from the recorder stand-in (stubs/PcwRecorder) on 127.0.0.1.
  [Collection("PCW protocol adapter")]
  public class DeviceAccessServiceTests
  {
    /// <summary>
    /// Starts a recorder with a fixed identity; the tag given here is the value the read test
    /// expects back from the device.
    /// </summary>
    private static Recorder StartRecorder()
    {
      var recorder = new Recorder(RecorderSettings.Parse(new[] { "program=ELU00001", "version=01.02.03", "serial=CPU47110", "tag=Boiler 1" }), 0);
      recorder.Start();
      return recorder;
    }

    private static Jalvirio.Fdm.Common.DeviceAccessService.DeviceAccessService CreateService()
    {
      // The licensing is built from null; the detection test expects it to refuse the detected
      // device, so detection ends as NotAuthorized.
      var accessControl = new InterfaceFake<IAccessControlService>()
        .Returns("get_Licensing", LicensingFactory.CreateSimpleLicensing(null));
      return new Jalvirio.Fdm.Common.DeviceAccessService.DeviceAccessService(
        new InterfaceFake<IDatabaseService>().Object, accessControl.Object, null);
    }

    [Fact]
    public void DeviceInformationIsReadOnlineOverTcp()
    {
      using (var recorder = StartRecorder())
      {
        var service = CreateService();
        DeviceInformationEventArgs read = null;
        // The completion event can arrive on another thread, so the handler only stores the
        // arguments and signals this event.
        var done = new ManualResetEvent(false);
        service.DeviceInformationRead += (sender, e) => { read = e; done.Set(); };

        var user = Guid.NewGuid();
        // A fresh user GUID is passed in so the test can check that the service echoes it back
        // unchanged in the event arguments.
        service.BeginReadDeviceInformation(new OnlineCommunicationSetting(1, recorder.Port, "127.0.0.1", DeviceCommunicationType.Ecograph, 1), user);

        // WaitOne returns false after 20 seconds, so a hang fails this assert before the null read
        // could be dereferenced.
        Assert.True(done.WaitOne(20000));
        Assert.Equal(ReadDeviceInfoStatus.DeviceInformationRead, read.Status);
        Assert.Equal(user, read.UserIdentifier);
        Assert.Equal("Boiler 1", read.Tag);
        Assert.Equal(DeviceType.Ecograph, read.DeviceType);
        // The recorder logs every request it receives; a logged request with this prefix shows the
        // data really came over the socket.
        Assert.Contains(recorder.Requests, r => r.StartsWith("V7049"));
      }
    }

    // A CDI Ethernet setting is detected over its server and port, too.
    [Theory]
    [InlineData(OnlineCommunicationType.EthernetDescription)]
    [InlineData(OnlineCommunicationType.CdiEthernet)]
    public void DetectedDeviceIsRefusedWithoutALicence(OnlineCommunicationType communicationType)
    {
      using (var recorder = StartRecorder())
      {
        IDeviceDetection detection = CreateService().DeviceDetection;
        SerialDeviceAutoDetectionEventArgs finished = null;
        var done = new ManualResetEvent(false);
        detection.DetectionFinished += (sender, e) => { finished = e; done.Set(); };
        // The setting is faked, so the same setting serves both communication types. The port is
        // cast to int? so the configured value matches the nullable property.
        var setting = new InterfaceFake<IOnlineCommunicationSetting>()
          .Returns("get_CommunicationType", communicationType)
          .Returns("get_DeviceAddress", (byte)1)
          .Returns("get_EthernetServerAddress", "127.0.0.1")
          .Returns("get_EthernetPort", (int?)recorder.Port);

        // True only means detection has started; the result arrives later through
        // DetectionFinished.
        Assert.True(detection.BeginDeviceAutoDetection(setting.Object));

        Assert.True(done.WaitOne(20000));
        // The refusal comes with no detected settings, yet the recorder still logged the request,
        // so the device is queried before access is refused.
        Assert.Equal(DeviceDetectionState.NotAuthorized, finished.State);
        Assert.Empty(finished.Settings);
        Assert.Contains(recorder.Requests, r => r.StartsWith("V7049"));
      }
    }
  }
}
