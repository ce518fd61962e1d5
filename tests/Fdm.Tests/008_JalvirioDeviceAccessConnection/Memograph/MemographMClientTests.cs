using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    // A Memograph M identified over PCW/TCP: the test plays the recorder on 127.0.0.1.
    [Collection("PCW protocol adapter")]
    public class MemographMClientTests
    {
        private const byte SOH = 0x01, ETX = 0x03;

        // V answer: return code, program (8), type (2), software version (15), CPU number (13), options (16).
        private static string Identity(string program) =>
            "0" + program + "V0" + "02.01.00".PadRight(15) + "CPU4711".PadRight(13) + "0000000000000000";

        // Answers each framed request by its prefix; requests without an answer (KEEPALIVE over TCP) get none.
        private static Task Recorder(TcpListener listener, Dictionary<string, string> answers, List<string> requests)
        {
            return Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    int b;
                    while ((b = ReadByte(stream)) >= 0)
                    {
                        if (b != SOH)
                        {
                            continue;
                        }
                        var frame = new List<byte>();
                        while ((b = ReadByte(stream)) >= 0 && b != ETX)
                        {
                            frame.Add((byte)b);
                        }
                        ReadByte(stream); // BCC
                        var request = Encoding.ASCII.GetString(frame.Skip(3).ToArray());
                        requests.Add(request);
                        var answer = answers.FirstOrDefault(a => request.StartsWith(a.Key)).Value;
                        if (answer != null)
                        {
                            var wrapped = PCWProtocolAdapter.Instance.Wrap(Encoding.ASCII.GetBytes(answer));
                            stream.Write(wrapped, 0, wrapped.Length);
                        }
                    }
                }
            });
        }

        private static int ReadByte(Stream stream)
        {
            try
            {
                return stream.ReadByte();
            }
            catch (IOException)
            {
                return -1; // the client reset the connection
            }
        }

        private static IDeviceInfo Identify(string program, List<string> requests)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var answers = new Dictionary<string, string> { { "V", Identity(program) }, { "TAG", "0Tank 7" } };
                var recorder = Recorder(listener, answers, requests);
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                try
                {
                    using (var communication = new PCWEthernetCommunication("127.0.0.1", port, 1, 3000, 3000, false, 1))
                    {
                        Assert.True(communication.Connect());
                        return new MemographMClient(communication).Initialize();
                    }
                }
                finally
                {
                    recorder.Wait(5000);
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void InitializeIdentifiesTheRecorderWithItsTagAndSubType()
        {
            var requests = new List<string>();

            IDeviceInfo info = Identify("GMA00001", requests);

            Assert.Equal("GMA00001", info.Name);
            Assert.Equal(new Version(2, 1, 0, 0), info.Version);
            Assert.Equal("Tank 7", info.Tag);
            Assert.Equal(DeviceClientBase.DeviceTypeKeys.MemographM, info.DeviceType);
            Assert.Equal(DeviceClientBase.DeviceSubTypeKeys.MemoMA, info.DeviceSubType);
            Assert.Equal("KEEPALIVE", requests.First());
            Assert.Equal("TAG", requests.Last());
        }

        [Fact]
        public void RecorderOfAnotherProgramIsRefused()
        {
            var requests = new List<string>();

            Assert.Throws<DeviceClientException>(() => Identify("ELU00001", requests));
            Assert.DoesNotContain("TAG", requests);
        }
    }
}
