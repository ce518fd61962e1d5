using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Xunit;

namespace Fdm.Tests.DeviceAccessCommunication
{
    // PCWProtocolAdapter is one instance for the process: every test here uses device address 1.
    [Collection("PCW protocol adapter")]
    public class PCWEthernetCommunicationTests
    {
        private const byte SOH = 0x01, STX = 0x02, ETX = 0x03;

        // A PCW frame as a recorder with address 01 sends it: SOH '0' '1' STX data ETX BCC.
        private static byte[] Frame(string text, byte bccMask = 0, char address = '1')
        {
            var data = Encoding.ASCII.GetBytes(text);
            byte bcc = ETX;
            foreach (var b in data) bcc ^= b;
            return new byte[] { SOH, (byte)'0', (byte)address, STX }.Concat(data).Concat(new[] { ETX, (byte)(bcc ^ bccMask) }).ToArray();
        }

        // The recorder on 127.0.0.1: reads one request, answers it and returns what it read.
        private static Task<byte[]> Recorder(TcpListener listener, byte[] answer)
        {
            return Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var buffer = new byte[256];
                    int count = stream.Read(buffer, 0, buffer.Length);
                    stream.Write(answer, 0, answer.Length);
                    try
                    {
                        stream.ReadByte(); // until the channel closes (it resets the connection)
                    }
                    catch (IOException)
                    {
                    }
                    return buffer.Take(count).ToArray();
                }
            });
        }

        private static T AskRecorder<T>(byte[] answer, Func<IDeviceCommunication, T> ask, out byte[] request)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var recorder = Recorder(listener, answer);
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                try
                {
                    using (var communication = new PCWEthernetCommunication("127.0.0.1", port, 1, 3000, 3000, false, 1))
                    {
                        Assert.True(communication.Connect());
                        return ask(communication);
                    }
                }
                finally
                {
                    Assert.True(recorder.Wait(5000));
                    request = recorder.Result;
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ReadSendsFramedCommandAndReturnsUnwrappedAnswer()
        {
            string answer = AskRecorder(Frame("0MEMOGRAPH M 1.4"), c => c.Read("V7049"), out byte[] request);

            Assert.Equal(Frame("V7049"), request);
            Assert.Equal("0MEMOGRAPH M 1.4", answer);
        }

        [Fact]
        public void AnswerWithWrongChecksumOrFromAnotherAddressIsRefused()
        {
            byte[] request = null;
            var error = Assert.Throws<DeviceCommunicationException>(() => AskRecorder(Frame("0MEMOGRAPH M 1.4", 0x5A), c => c.Read("V7049"), out request));
            Assert.Equal(DeviceAccessCodes.ReceiveDataChecksumWrong, error.ErrorCode);

            error = Assert.Throws<DeviceCommunicationException>(() => AskRecorder(Frame("0MEMOGRAPH M 1.4", 0, '2'), c => c.Read("V7049"), out request));
            Assert.Equal(DeviceAccessCodes.DeviceReturnedAnUnknownAddress, error.ErrorCode);
        }

        [Fact]
        public void UnpackedBytesGoOutUnframedAndTheAnswerIsUnwrapped()
        {
            byte[] answer = AskRecorder(Frame("0DATA"), c => c.WriteUnpackedBytesReadProtocol(new byte[] { 0x06 }, 1), out byte[] request);

            Assert.Equal(new byte[] { 0x06 }, request);
            Assert.Equal(Encoding.ASCII.GetBytes("0DATA"), answer);
        }

        [Fact]
        public void FileReadAnswerIsSplitByItsKeys()
        {
            var fields = PCWProtocolAdapter.Instance.Split(Encoding.ASCII.GetBytes("07DATA"), typeof(PCWProtocolAdapter.FileReadDataKeys));

            Assert.Equal("0", Encoding.ASCII.GetString(fields[(int)PCWProtocolAdapter.FileReadDataKeys.ReturnCode]));
            Assert.Equal("7", Encoding.ASCII.GetString(fields[(int)PCWProtocolAdapter.FileReadDataKeys.BlockNr]));
            Assert.Equal("DATA", Encoding.ASCII.GetString(fields[(int)PCWProtocolAdapter.FileReadDataKeys.Data]));
        }

        [Fact]
        public void ControlBytesAreEscapedAndRestored()
        {
            var adapter = PCWProtocolAdapter.Instance;
            adapter.Address = 1;
            var message = new byte[] { 0x41, ETX, 0xFF, 0x42 };

            byte[] wrapped = adapter.Wrap(message);

            Assert.Equal(new byte[] { SOH, 0x30, 0x31, STX, 0x41, 0xFF, 0x83, 0xFF, 0xFF, 0x42, ETX }, wrapped.Take(wrapped.Length - 1));
            Assert.True(adapter.IsCheckSumValid(wrapped));
            Assert.Equal(message, adapter.UnWrap(wrapped));
        }
    }
}
