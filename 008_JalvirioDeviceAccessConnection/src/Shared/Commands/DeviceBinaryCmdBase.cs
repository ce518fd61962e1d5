/*
 * Sends a command as bytes and wraps the raw byte answer in a result object.
 */
using System;
using System.Text;
using Jalvirio.DeviceAccess.Communication;

namespace Jalvirio.DeviceAccess.Connection.Shared.Commands
{
    /// <summary>
    /// Specialized <see cref="DeviceCmdBase"/> which stores binary streams.
    /// </summary>
    internal abstract class DeviceBinaryCmdBase : DeviceCmdBase
    {
        protected DeviceBinaryCmdBase(IDeviceCommunication communication)
            : base(communication)
        {
        }

        protected override DeviceCmdValue DoWork()
        {
            // Encodes Cmd with Encoding.Default and passes it through the communication channel.
            byte[] result = communication.Read(Encoding.Default.GetBytes(Cmd));

            // The chosen ResultType must have a constructor that takes the byte array. If it is
            // not a DeviceBinaryCmdValue, the "as" cast returns null.
            return Activator.CreateInstance(ResultType ?? typeof (DeviceBinaryCmdValue), result)
                   as DeviceBinaryCmdValue;
        }
    }
}
