using System;
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Transport
{
    /// <summary>
    /// A channel that carries raw bytes to and from a device; <see cref="TransportChannelBase"/> implements it.
    /// </summary>
    public interface ITransportChannel : IDisposable
    {
        bool Connect();
        bool Disconnect();
        bool SendReceive(byte[] sendData, int offset, int count, ref byte[] receviedData);
        bool SendReceive(byte[] sendData, int offset, int count, ref byte[] receviedData, bool useEtxCheck);
        bool SendReceive(byte[] sendData, ref byte[] receivedData);
        bool Send(byte[] sendData, int offset, int count);
        byte[] Receive(int count);

        Guid Id { get; }
        bool IsConnected { get; }
        string Name { get; set; }
        int ReceiveTimeOut { get; set; }
        int SendTimeOut { get; set; }
        int ReadDelay { get; set; }
        string LastError { get; }
        int LastErrorId { get; }
        Dictionary<int, byte> ReadCheckBuffer { get; set; }
    }
}
