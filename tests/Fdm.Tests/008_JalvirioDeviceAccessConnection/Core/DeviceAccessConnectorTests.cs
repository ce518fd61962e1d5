using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Detection;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    // Device detection over TCP: the test plays an Ecograph on 127.0.0.1 that answers V7049 and its tag request.
    [Collection("PCW protocol adapter")]
    public class DeviceAccessConnectorTests
    {
        private const byte SOH = 0x01, ETX = 0x03;

        private static Task Recorder(TcpListener listener, Dictionary<string, string> answers, List<string> requests)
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
                            {
                                continue;
                            }
                            var frame = new List<byte>();
                            while ((b = stream.ReadByte()) >= 0 && b != ETX)
                            {
                                frame.Add((byte)b);
                            }
                            stream.ReadByte(); // BCC
                            var request = Encoding.ASCII.GetString(frame.Skip(3).ToArray());
                            lock (requests)
                            {
                                requests.Add(request);
                            }
                            var answer = answers.FirstOrDefault(a => request.StartsWith(a.Key)).Value;
                            if (answer != null)
                            {
                                var wrapped = PCWProtocolAdapter.Instance.Wrap(Encoding.ASCII.GetBytes(answer));
                                stream.Write(wrapped, 0, wrapped.Length);
                            }
                        }
                    }
                    catch (IOException)
                    {
                        // the connector closed the connection
                    }
                }
            });
        }

        [Fact]
        public void EcographOnTcpIsDetectedWithItsClient()
        {
            var requests = new List<string>();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var recorder = Recorder(listener, new Dictionary<string, string>
                {
                    { "V7049", "0ELU00001V01.02.03CPU47110" + "0000000000000001" },
                    { "R10000", "0Boiler 1" }
                }, requests);
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                var connector = new DeviceAccessConnector();
                Assert.True(connector.CanConnectTCPDevice(1, "127.0.0.1", port, out IDeviceClient client, out IDeviceInfo info));

                Assert.IsType<EcographClient>(client);
                Assert.Same(info, client.Info);
                Assert.Equal("ELU00001", info.Name);
                Assert.Equal("Boiler 1", info.Tag);
                Assert.Equal(DeviceClientBase.DeviceTypeKeys.Ecograph, info.DeviceType);
                client.Communication.Disconnect();
                recorder.Wait(5000);
            }
            finally
            {
                listener.Stop();
            }
            Assert.Contains(requests, r => r.StartsWith("V7049"));
        }

        [Fact]
        public void NoDeviceBehindThePortIsNotDetected()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var connector = new DeviceAccessConnector();
            Assert.False(connector.CanConnectTCPDevice(1, "127.0.0.1", port, out IDeviceClient client, out IDeviceInfo info));
            Assert.Null(client);
        }
    }
}
