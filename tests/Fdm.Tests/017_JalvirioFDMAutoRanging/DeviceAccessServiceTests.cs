using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Xunit;

namespace Fdm.Tests.DeviceAccessServiceTests
{
  // The service reads an Ecograph online over PCW/TCP: the test plays the recorder on 127.0.0.1.
  [Collection("PCW protocol adapter")]
  public class DeviceAccessServiceTests
  {
    private const byte SOH = 0x01, ETX = 0x03;
    private static readonly Dictionary<string, string> EcographAnswers = new Dictionary<string, string>
    {
      { "V7049", "0ELU00001V01.02.03CPU47110" + "0000000000000001" },
      { "R10000", "0Boiler 1" }
    };

    private static Task Recorder(TcpListener listener, List<string> requests)
    {
      return Task.Run(() =>
      {
        using (var client = listener.AcceptTcpClient())
        {
          var stream = client.GetStream();
          try
          {
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
              if (b != SOH)
                continue;
              var frame = new List<byte>();
              while ((b = stream.ReadByte()) >= 0 && b != ETX)
                frame.Add((byte)b);
              stream.ReadByte(); // BCC
              var request = Encoding.ASCII.GetString(frame.Skip(3).ToArray());
              lock (requests)
                requests.Add(request);
              var answer = EcographAnswers.FirstOrDefault(a => request.StartsWith(a.Key)).Value;
              if (answer != null)
              {
                var wrapped = PCWProtocolAdapter.Instance.Wrap(Encoding.ASCII.GetBytes(answer));
                stream.Write(wrapped, 0, wrapped.Length);
              }
            }
          }
          catch (IOException)
          {
            // the client closed the connection
          }
        }
      });
    }

    private static Jalvirio.Fdm.Common.DeviceAccessService.DeviceAccessService CreateService()
    {
      var accessControl = new InterfaceFake<IAccessControlService>()
        .Returns("get_Licensing", LicensingFactory.CreateSimpleLicensing(null));
      return new Jalvirio.Fdm.Common.DeviceAccessService.DeviceAccessService(
        new InterfaceFake<IDatabaseService>().Object, accessControl.Object, null);
    }

    [Fact]
    public void DeviceInformationIsReadOnlineOverTcp()
    {
      var requests = new List<string>();
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      try
      {
        var recorder = Recorder(listener, requests);
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var service = CreateService();
        DeviceInformationEventArgs read = null;
        var done = new ManualResetEvent(false);
        service.DeviceInformationRead += (sender, e) => { read = e; done.Set(); };

        var user = Guid.NewGuid();
        service.BeginReadDeviceInformation(new OnlineCommunicationSetting(port, "127.0.0.1", DeviceCommunicationType.Ecograph, null, 0), user);

        Assert.True(done.WaitOne(20000));
        Assert.Equal(ReadDeviceInfoStatus.DeviceInformationRead, read.Status);
        Assert.Equal(user, read.UserIdentifier);
        Assert.Equal("Boiler 1", read.Tag);
        Assert.Equal(DeviceType.Ecograph, read.DeviceType);
        recorder.Wait(5000);
      }
      finally
      {
        listener.Stop();
      }
      Assert.Contains(requests, r => r.StartsWith("V7049"));
    }

    [Fact]
    public void DetectedDeviceIsRefusedWithoutALicence()
    {
      var requests = new List<string>();
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      try
      {
        var recorder = Recorder(listener, requests);
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        IDeviceDetection detection = CreateService().DeviceDetection;
        SerialDeviceAutoDetectionEventArgs finished = null;
        var done = new ManualResetEvent(false);
        detection.DetectionFinished += (sender, e) => { finished = e; done.Set(); };
        var setting = new InterfaceFake<IOnlineCommunicationSetting>()
          .Returns("get_CommunicationType", OnlineCommunicationType.EthernetDescription)
          .Returns("get_DeviceAddress", (byte)1)
          .Returns("get_EthernetServerAddress", "127.0.0.1")
          .Returns("get_EthernetPort", (int?)port);

        Assert.True(detection.BeginDeviceAutoDetection(setting.Object));

        Assert.True(done.WaitOne(20000));
        Assert.Equal(DeviceDetectionState.NotAuthorized, finished.State);
        Assert.Empty(finished.Settings);
        recorder.Wait(5000);
      }
      finally
      {
        listener.Stop();
      }
      Assert.Contains(requests, r => r.StartsWith("V7049"));
    }
  }
}
