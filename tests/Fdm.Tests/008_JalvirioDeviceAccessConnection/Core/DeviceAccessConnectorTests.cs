/*
 * Tests DeviceAccessConnector.CanConnectTCPDevice on loopback. One test runs against a Recorder
 * configured with a program, serial and tag, and the other against a port where nothing listens.
 * On success, the connector returns a connected client and its info through out parameters; on
 * failure it returns false and a null client.
 */
using System.Net;
using System.Net.Sockets;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Detection;
using PcwRecorder;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    // Device detection over TCP: the recorder stand-in (stubs/PcwRecorder) plays an Ecograph on 127.0.0.1.
    [Collection("PCW protocol adapter")]
    public class DeviceAccessConnectorTests
    {
        [Fact]
        public void EcographOnTcpIsDetectedWithItsClient()
        {
            using (var recorder = new Recorder(RecorderSettings.Parse(new[] { "program=ELU00001", "serial=CPU47110", "tag=Boiler 1" }), 0))
            {
                recorder.Start();
                var connector = new DeviceAccessConnector();
                // Detection takes address 1 and the Recorder's port. It both decides the device
                // type and builds the client, whose concrete type is checked next.
                Assert.True(connector.CanConnectTCPDevice(1, "127.0.0.1", recorder.Port, out IDeviceClient client, out IDeviceInfo info));

                Assert.IsType<EcographClient>(client);
                // The info passed out is the same object the client holds, not a copy.
                Assert.Same(info, client.Info);
                Assert.Equal("ELU00001", info.Name);
                Assert.Equal("Boiler 1", info.Tag);
                // Name and Tag come straight from the program and tag settings given to the
                // Recorder.
                Assert.Equal(DeviceClientBase.DeviceTypeKeys.Ecograph, info.DeviceType);
                client.Communication.Disconnect();
                // Detection identifies the device with a V7049 request, the same command the
                // Ethernet tests read directly.
                Assert.Contains(recorder.Requests, r => r.StartsWith("V7049"));
            }
        }

        [Fact]
        public void NoDeviceBehindThePortIsNotDetected()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The listener is stopped at once, so the port it found is closed and connecting to it
            // is refused.
            listener.Stop();
            var connector = new DeviceAccessConnector();
            Assert.False(connector.CanConnectTCPDevice(1, "127.0.0.1", port, out IDeviceClient client, out IDeviceInfo info));
            // On failure, the out client is null, so callers must check the return value before
            // using it.
            Assert.Null(client);
        }
    }
}
