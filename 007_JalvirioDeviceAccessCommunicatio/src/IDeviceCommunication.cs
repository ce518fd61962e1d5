using System;
using Jalvirio.DeviceAccess.Common;

namespace Jalvirio.DeviceAccess.Communication
{
        /// <summary>
        /// Known protocol types used for communication within field devices
        /// </summary>
    public enum ProtocolTypes
    {
        None = -1,
        Cdi = 0,
        Pcw = 1,
        MPro = 2,
        Off = 3
    }

    public interface IDeviceCommunication : IDisposable
    {

        /// <summary>
        /// Send string and receive string response
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        string Read(string sendData);

        /// <summary>
        /// Send byte array and receive byte array response
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        byte[] Read(byte[] sendData, int offset, int count);

        /// <summary>
        /// Send byte array and receive byte array response
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        byte[] Read(byte[] sendData);

        /// <summary>
        /// Send byte array
        /// </summary>
        /// <param name="sendData"></param>
        void Write(byte[] sendData, int offset, int count);

        /// <summary>
        /// Send string
        /// </summary>
        /// <param name="sendData"></param>
        void Write(string sendData);

        /// <summary>
        /// Send byte array as it is, without the protocol frame
        /// </summary>
        void WriteUnpackedBytes(byte[] stream, int retry);

        /// <summary>
        /// Send byte array without the protocol frame and receive the unwrapped response
        /// </summary>
        byte[] WriteUnpackedBytesReadProtocol(byte[] stream, int retry);

        /// <summary>
        /// Gets a value indicating whether the connection to a device is open.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Start connection to a device
        /// </summary>
        /// <returns></returns>
        bool Connect();

        /// <summary>
        /// Disconnect from a device
        /// </summary>
        bool Disconnect();

        /// <summary>
        /// Returns true if a device is able to communication, otherwise false
        /// </summary>
        /// <returns></returns>
        bool CanCommunicate();

        /// <summary>
        /// Initializes instance of communication
        /// </summary>
        void Initialize();

        /// <summary>
        /// Releases instance of communication
        /// </summary>
        void Release();

        /// <summary>
        /// The read time-out value in milliseconds. The default value is 2000.
        /// </summary>
        int ReadTimeout { set; get; }

        /// <summary>
        /// Gets or sets the write time-out value.
        /// </summary>
        int WriteTimeout { set; get; }

        /// <summary>
        /// Hex string of send and receive data will be written to the trace log
        /// </summary>
        bool LogEvents { set; get; }
    }
}
