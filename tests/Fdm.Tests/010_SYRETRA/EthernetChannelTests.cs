/*
 * Checks that when a device's answer arrives with extra bytes before and after the frame,
 * EthernetChannel returns only the frame. A loopback listener plays the device: it reads the
 * request, replies with the frame wrapped in noise, then waits for the channel to close the
 * connection.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Jalvirio.DeviceAccess.Transport.Ethernet;
using Xunit;

namespace Fdm.Tests.DeviceAccessTransport
{
    public class EthernetChannelTests
    {
        [Fact]
        public void ReceivedFrameIsCutFromLeadingAndTrailingNoise()
        {
            byte[] frame = { 0x01, 0x30, 0x31, 0x02, 0x41, 0x03, 0x42 };
            byte[] noisyAnswer = { 0xFF, 0x00, 0x01, 0x30, 0x31, 0x02, 0x41, 0x03, 0x42, 0x00, 0x00 };
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the channel.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var device = Task.Run(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        stream.Read(new byte[16], 0, 16);
                        stream.Write(noisyAnswer, 0, noisyAnswer.Length);
                        // Blocks until the channel is disposed and closes the socket. A reset
                        // surfaces as IOException and is swallowed so the task still ends
                        // normally.
                        try
                        {
                            stream.ReadByte();
                        }
                        catch (IOException)
                        {
                        }
                    }
                });
                byte[] received = null;
                using (var channel = new EthernetChannel { ServerAddress = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, IsPingRequestAllowed = false, ReceiveTimeOut = 3000, SendTimeOut = 3000 })
                {
                    Assert.True(channel.Connect());
                    Assert.True(channel.SendReceive(frame, ref received));
                }

                // Waited for after the channel's disposal, which is what lets the device task
                // finish; two leading and two trailing noise bytes must be gone.
                Assert.True(device.Wait(5000));
                Assert.Equal(frame, received);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
