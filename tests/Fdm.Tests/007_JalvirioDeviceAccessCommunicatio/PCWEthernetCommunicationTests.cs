/*
 * Exercises PCWEthernetCommunication over loopback TCP, against the Recorder from PcwRecorder and
 * against a bare TcpListener, and tests the framing methods of the PCWProtocolAdapter singleton
 * directly. AskRecorder is the shared path: it starts a Recorder, connects a channel, runs one
 * query and copies the requests the Recorder logged into the caller's list, even when the query
 * throws. The xUnit Collection attribute keeps these tests from running in parallel with the other
 * classes that use the adapter. That matters because ControlBytesAreEscapedAndRestored sets the
 * shared Address.
 */
using System;
using System.Collections.Generic;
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
using PcwRecorder;
using Xunit;

namespace Fdm.Tests.DeviceAccessCommunication
{
    // PCWProtocolAdapter is one instance for the process: every test here uses device address 1.
    [Collection("PCW protocol adapter")]
    public class PCWEthernetCommunicationTests
    {
        /// <summary>
        /// These are the header, text-start and text-end bytes of the frame layout that
        /// DamagedFrame builds and the escape test expects.
        /// </summary>
        private const byte SOH = 0x01, STX = 0x02, ETX = 0x03;

        // A PCW frame from address 01 with its BCC spoilt: SOH '0' '1' STX data ETX BCC^0x5A.
        private static byte[] DamagedFrame(string text)
        {
            var data = Encoding.ASCII.GetBytes(text);
            // Seeding the XOR with ETX ^ 0x5A folds ETX and the spoiling mask into one value, so
            // the result differs from a plain XOR of the data and ETX by exactly 0x5A. For empty
            // text the byte is 0x03 ^ 0x5A = 0x59 where a plain XOR gives 0x03.
            byte bcc = ETX ^ 0x5A;
            foreach (var b in data) bcc ^= b;
            // The data bytes go in as they are, with no escaping applied, behind the two ASCII
            // digits of address 01.
            return new byte[] { SOH, (byte)'0', (byte)'1', STX }.Concat(data).Concat(new[] { ETX, bcc }).ToArray();
        }

        // Asks the recorder stand-in, an Ecograph at the given address, through a channel for address 1;
        // the requests the recorder received are added to the list.
        private static T AskRecorder<T>(Func<IDeviceCommunication, T> ask, List<string> requests, byte address = 1)
        {
            // The address setting is the only one a caller changes; the wrong-address test passes
            // 2 so that the Recorder answers as another device than the channel expects.
            using (var recorder = new Recorder(RecorderSettings.Parse(new[]
            {
                "program=ELU00001", "version=01.02.03", "serial=CPU47110", "tag=Boiler 1", "address=" + address, "channel=Temp;%;0;100;1;42.5"
            }), 0))
            {
                recorder.Start();
                try
                {
                    // The channel always targets address 1 and reads its port back from
                    // recorder.Port after Start, rather than using a fixed number.
                    using (var communication = new PCWEthernetCommunication("127.0.0.1", recorder.Port, 1, 3000, 3000, false, 1))
                    {
                        // Checking Connect here means that a failed connection fails the test at
                        // this point, instead of inside the query.
                        Assert.True(communication.Connect());
                        return ask(communication);
                    }
                }
                finally
                {
                    // This runs in finally so that a test expecting the query to throw still gets
                    // the requests that reached the Recorder, and it runs before the Recorder is
                    // disposed.
                    requests.AddRange(recorder.Requests);
                }
            }
        }

        [Fact]
        public void ReadSendsFramedCommandAndReturnsUnwrappedAnswer()
        {
            var requests = new List<string>();

            string answer = AskRecorder(c => c.Read("V7049"), requests);

            Assert.Equal(new[] { "V7049" }, requests); // the recorder took one whole frame with its BCC right
            // The expected answer is the settings put back together: "0", the program, "V" with
            // the version, then the serial, followed by sixteen '0' characters. No frame bytes
            // remain in it.
            Assert.Equal("0ELU00001V01.02.03CPU47110" + "0000000000000000", answer);
        }

        [Fact]
        public void HostNameKeepsItsZerosAndAnAddressLosesItsLeadingOnes()
        {
            // Neither object calls Connect, so nothing needs to listen on port 8000; the test only
            // looks at how the constructor stores the host.
            using (var byName = new PCWEthernetCommunication("recorder01", 8000, 1, 3000, 3000, false, 1))
            using (var byAddress = new PCWEthernetCommunication("127.000.000.001", 8000, 1, 3000, 3000, false, 1))
            {
                Assert.Equal("recorder01", byName.IPAddress);
                // Each dotted part of a numeric address loses its leading zeros, while a host name
                // ending in "01" is kept exactly as given.
                Assert.Equal("127.0.0.1", byAddress.IPAddress);
            }
        }

        [Fact]
        public void AnswerWithWrongChecksumOrFromAnotherAddressIsRefused()
        {
            // The Recorder answers as address 2 to a channel for address 1, so the read throws
            // DeviceReturnedAnUnknownAddress instead of returning the text.
            var error = Assert.Throws<DeviceCommunicationException>(() => AskRecorder(c => c.Read("V7049"), new List<string>(), address: 2));
            Assert.Equal(DeviceAccessCodes.DeviceReturnedAnUnknownAddress, error.ErrorCode);

            // An answer damaged on the line (no recorder sends one): its BCC doesn't match.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // The task serves exactly one connection. It takes the request with a single Read
                // of up to 256 bytes, sends back the damaged frame, then blocks until the client
                // closes.
                var line = Task.Run(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        stream.Read(new byte[256], 0, 256);
                        var damaged = DamagedFrame("0MEMOGRAPH M 1.4");
                        stream.Write(damaged, 0, damaged.Length);
                        try
                        {
                            stream.ReadByte(); // until the channel closes (it resets the connection)
                        }
                        catch (IOException)
                        {
                        }
                    }
                });
                using (var communication = new PCWEthernetCommunication("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 1, 3000, 3000, false, 1))
                {
                    Assert.True(communication.Connect());
                    // The error is captured inside the using block. Disposing the channel
                    // afterwards closes the socket, which ends the server's ReadByte.
                    error = Assert.Throws<DeviceCommunicationException>(() => communication.Read("V7049"));
                }
                Assert.Equal(DeviceAccessCodes.ReceiveDataChecksumWrong, error.ErrorCode);
                // Waiting on the task proves the server side finished within five seconds, instead
                // of leaving a blocked thread behind.
                Assert.True(line.Wait(5000));
            }
            finally
            {
                // Stopping the listener in finally frees the port even when an assertion fails.
                listener.Stop();
            }
        }

        [Fact]
        public void UnpackedBytesGoOutUnframedAndTheAnswerIsUnwrapped()
        {
            var requests = new List<string>();

            byte[] next = AskRecorder(c =>
            {
                c.Read("DK0"); // the configuration's first block
                // The ACK follows a DK0 read so that the Recorder has a further block pending to
                // send in reply.
                return c.WriteUnpackedBytesReadProtocol(new byte[] { 0x06 }, 1);
            }, requests);

            // The bare ACK is no request to the recorder: it sends the configuration's next (last) block.
            Assert.Equal(new[] { "DK0" }, requests);
            // Only the first two bytes of the reply are compared, read as ASCII.
            Assert.Equal("F1", Encoding.ASCII.GetString(next, 0, 2));
        }

        [Fact]
        public void FileReadAnswerIsSplitByItsKeys()
        {
            // The keys cut "07DATA" into one byte for ReturnCode ("0"), one byte for BlockNr ("7")
            // and the rest for Data ("DATA").
            var fields = PCWProtocolAdapter.Instance.Split(Encoding.ASCII.GetBytes("07DATA"), typeof(PCWProtocolAdapter.FileReadDataKeys));

            Assert.Equal("0", Encoding.ASCII.GetString(fields[(int)PCWProtocolAdapter.FileReadDataKeys.ReturnCode]));
            Assert.Equal("7", Encoding.ASCII.GetString(fields[(int)PCWProtocolAdapter.FileReadDataKeys.BlockNr]));
            Assert.Equal("DATA", Encoding.ASCII.GetString(fields[(int)PCWProtocolAdapter.FileReadDataKeys.Data]));
        }

        [Fact]
        public void ControlBytesAreEscapedAndRestored()
        {
            var adapter = PCWProtocolAdapter.Instance;
            // Address is set on the shared instance so the test does not depend on what an earlier
            // test left; address 1 becomes the header digits 0x30 0x31.
            adapter.Address = 1;
            var message = new byte[] { 0x41, ETX, 0xFF, 0x42 };

            byte[] wrapped = adapter.Wrap(message);

            // Traced through the expected bytes: 0x41 stays, ETX becomes 0xFF 0x83, 0xFF becomes
            // 0xFF 0xFF, 0x42 stays, and ETX closes the frame. Take drops the final BCC byte,
            // which IsCheckSumValid checks instead.
            Assert.Equal(new byte[] { SOH, 0x30, 0x31, STX, 0x41, 0xFF, 0x83, 0xFF, 0xFF, 0x42, ETX }, wrapped.Take(wrapped.Length - 1));
            Assert.True(adapter.IsCheckSumValid(wrapped));
            // UnWrap removes both the framing and the escapes, giving back the original four
            // bytes.
            Assert.Equal(message, adapter.UnWrap(wrapped));
        }
    }
}
