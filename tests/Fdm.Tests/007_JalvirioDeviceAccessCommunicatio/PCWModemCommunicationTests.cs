/*
 * Checks that PCWModemCommunication.Connect, given a regular temporary file as its port name,
 * throws a DeviceCommunicationException with ConnectionIO and leaves the channel disconnected. A
 * finally block deletes the file afterwards.
 */
using System.IO;
using System.IO.Ports;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Transport.Modem;
using Jalvirio.DeviceAccess.Transport.Serial;
using Xunit;

namespace Fdm.Tests.DeviceAccessCommunication
{
    [Collection("PCW protocol adapter")]
    public class PCWModemCommunicationTests
    {
        // A line that is no serial port (as a pty is for Mono's SerialPort) can't be opened: the modem reports an IO error.
        [Fact]
        public void ConnectOnALineThatIsNoSerialPortFailsWithIOError()
        {
            // GetTempFileName creates an empty file on disk, so the port name refers to something
            // that exists but is no serial line.
            string line = Path.GetTempFileName();
            try
            {
                var settings = new SerialBasicSettings
                {
                    PortName = line,
                    BaudRate = SerialBasicSettings.BaudRateKeys.BR9600,
                    DataBits = SerialBasicSettings.DataBitKeys.DB8,
                    Parity = Parity.None,
                    StopBits = StopBits.One,
                    ReadTimeout = 1000,
                    WriteTimeout = 1000
                };
                // Only the serial settings matter for this failure; the dial mode and the other
                // constructor arguments are never reached, because opening the line fails first.
                using (var communication = new PCWModemCommunication(settings, "0123456", null, ModemChannel.DialModeKeys.Tone, 5, null, 1))
                {
                    var error = Assert.Throws<DeviceCommunicationException>(() => communication.Connect());

                    Assert.Equal(DeviceAccessCodes.ConnectionIO, error.ErrorCode);
                    // A failed Connect must leave IsConnected false, so callers can retry or
                    // report the error without first tearing anything down.
                    Assert.False(communication.IsConnected);
                }
            }
            finally
            {
                // The file is deleted in finally, whether or not Connect threw as expected.
                File.Delete(line);
            }
        }
    }
}
