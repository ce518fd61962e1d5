using System.Net.Sockets;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Transport.Ethernet;
using System.Text.RegularExpressions;


namespace Jalvirio.DeviceAccess.Communication.PCW
{
    public sealed class PCWEthernetCommunication : PCWCommunicationBase
    {
        #region Constants
        /// <summary>
        /// the default receive timeout in milliseconds
        /// </summary>
        public const int DefaultReceiveTimeout = 10000;

        /// <summary>
        /// the default send timeout in milliseconds
        /// </summary>
        public const int DefaultSendTimeout = 10000;

        /// <summary>
        /// the default for using a ping request
        /// </summary>
        public const bool DefaultIsPingRequestAllowed = true;

        #endregion Constants
        #region Constructors
        /// <summary>
        /// create a new EthernetCommunication instance. The Framework chooses the best available IP socket protocols and initializes the AddressFamily, SocketType and ProtocolType.
        /// </summary>
        /// <param name="serverAddress">Address of remote Server</param>
        /// <param name="port">Port number of endpoint</param>
        /// <param name="deviceAddress">Address of device that will be used</param>
        public PCWEthernetCommunication(string serverAddress, int port, byte deviceAddress)
            : this(serverAddress, port, deviceAddress, DefaultReceiveTimeout, DefaultSendTimeout, DefaultIsPingRequestAllowed, 3)
        {
        }

        /// <summary>
        /// create a new EthernetCommunication instance. The Framework chooses the best available IP socket protocols and initializes the AddressFamily, SocketType and ProtocolType.
        /// </summary>
        /// <param name="serverAddress">Address of remote Server</param>
        /// <param name="port">Port number of endpoint</param>
        /// <param name="deviceAddress">Address of device that will be used</param>
        /// <param name="usePingRequest">Flag to use Ping Request to check accessebility</param>
        public PCWEthernetCommunication(string serverAddress, int port, byte deviceAddress, bool usePingRequest)
            : this(serverAddress, port, deviceAddress, DefaultReceiveTimeout, DefaultSendTimeout, usePingRequest, 3)
        {
        }

        /// <summary>
        /// create a new EthernetCommunication instance. The Framework chooses the best available IP socket protocols and initializes the AddressFamily, SocketType and ProtocolType.
        /// </summary>
        /// <param name="serverAddress">Address of remote Server</param>
        /// <param name="port">Port number of endpoint</param>
        /// <param name="deviceAddress">Address of device that will be used</param>
        /// <param name="receiveTimeout">Receive timeout in milliseconds</param>
        /// <param name="sendTimeout">Send timeout in milliseconds</param>
        /// <param name="usePingRequest">Flag to use Ping Request to check accessebility</param>
        public PCWEthernetCommunication(string serverAddress, int port, byte deviceAddress, int receiveTimeout, int sendTimeout, bool usePingRequest, int retryCount)
            : this
            (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp, port, serverAddress, deviceAddress, receiveTimeout, sendTimeout, usePingRequest, retryCount)
        {
        }

        /// <summary>
        /// create a new EthernetCommunication instance
        /// </summary>
        /// <param name="family">Specifies the addressing scheme</param>
        /// <param name="sType">Type of the socket</param>
        /// <param name="pType">Specifies the protocol</param>
        /// <param name="port">Port number of endpoint</param>
        /// <param name="deviceAddress">Address of device that will be used</param>
        /// <param name="serverAdress">IP Address or Server name</param>
        public PCWEthernetCommunication(AddressFamily family, SocketType sType, ProtocolType pType,
            int port, string serverAdress, byte deviceAddress)
            : this(family, sType, pType, port, serverAdress, deviceAddress, DefaultReceiveTimeout, DefaultSendTimeout, DefaultIsPingRequestAllowed, 3)
        {
        }

        /// <summary>
        /// create a new EthernetCommunication instance
        /// </summary>
        /// <param name="family">Specifies the addressing scheme</param>
        /// <param name="sType">Type of the socket</param>
        /// <param name="pType">Specifies the protocol</param>
        /// <param name="port">Port number of endpoint</param>
        /// <param name="deviceAddress">Address of device that will be used</param>
        /// <param name="receiveTimeout">Receive timeout in milliseconds</param>
        /// <param name="sendTimeout">Send timeout in milliseconds</param>
        /// <param name="serverAdress">IP Address or Server name</param>
        /// <param name="usePingRequest">Flag to use Ping Request to check accessebility</param>
        public PCWEthernetCommunication(AddressFamily family, SocketType sType, ProtocolType pType,
            int port, string serverAdress, byte deviceAddress, int receiveTimeout, int sendTimeout, bool usePingRequest, int retryCount)
            : base(deviceAddress, retryCount)
        {
            ProtocolAdapter.Address = deviceAddress;
            EthernetChannel clientSocket = new EthernetChannel();
            clientSocket.AddressFamily = family;
            clientSocket.SocketType = sType;
            clientSocket.ProtocolType = pType;
            clientSocket.Port = port;
            clientSocket.ServerAddress = Regex.IsMatch(serverAdress, @"^[0-9]+(\.[0-9]+){3}$") ? Regex.Replace(serverAdress, "0*([0-9]+)", "${1}") : serverAdress;
            clientSocket.Name = "PCW Ethernet Communication";
            clientSocket.IsPingRequestAllowed = usePingRequest;
            clientSocket.ReceiveTimeOut = receiveTimeout;
            clientSocket.SendTimeOut = sendTimeout;
            clientSocket.ReadDelay = 3000;
            clientSocket.ReadBufferSize = 4096;
            clientSocket.ReadCheckBuffer = new System.Collections.Generic.Dictionary<int, byte> 
            {
                {0, (byte)PCWProtocolAdapter.PCWFlags.SOH},
                {1, ProtocolAdapter.LowAddress},
                {2, ProtocolAdapter.HighAddress},
                {3, (byte)PCWProtocolAdapter.PCWFlags.STX},
                {-2, (byte)PCWProtocolAdapter.PCWFlags.ETX},
            };

            TransportChannel = clientSocket;
        }
        #endregion Constructors

        #region Properties

        public string IPAddress
        {
            get { return ((EthernetChannel) TransportChannel).ServerAddress; }
        }

        protected override bool IsKeepAliveAllowed
        {
            get { return true; }
        }
        #endregion Properties
    }

}
