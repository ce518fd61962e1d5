/*
 * Runs the PCW protocol over a serial port. Each constructor builds a SerialChannel from given or
 * default settings and stores it with the device address. Initialize then hands that address to
 * the protocol adapter, fills the channel's read check buffer from the adapter's address bytes and
 * only then calls the base initialization. The port properties read their values back from the
 * channel.
 */
using System.IO.Ports;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Transport;
using Jalvirio.DeviceAccess.Transport.Serial;

namespace Jalvirio.DeviceAccess.Communication.PCW
{
    public sealed class PCWSerialCommunication : PCWCommunicationBase
    {

        #region Constructor

        /// <summary>
        /// Defaults are COM1, 115200 baud, 8 data bits, even parity, one stop bit, and 2000 ms read
        /// and write timeouts.
        /// </summary>
        public PCWSerialCommunication(byte deviceAddress)
            : this(new SerialBasicSettings()
                {
                    BaudRate = SerialBasicSettings.BaudRateKeys.BR115200,
                    DataBits = SerialBasicSettings.DataBitKeys.DB8,
                    Parity = Parity.Even,
                    PortName = "COM1",
                    StopBits = StopBits.One,
                    ReadTimeout = 2000,   //in ms
                    WriteTimeout = 2000   //in ms
                },
                   deviceAddress
                  )
        {
        }

        public PCWSerialCommunication(SerialBasicSettings serialSettings, byte deviceAddress)
        {
            var transportChannel = new SerialChannel(serialSettings);

            transportChannel.Name = "PCW Serial Communication";

            TransportChannel = transportChannel;
            DeviceAddress = deviceAddress;
        }

        public PCWSerialCommunication(SerialBasicSettings serialSettings, byte deviceAddress, byte sendRetry)
        {
            var transportChannel = new SerialChannel(serialSettings);

            transportChannel.Name = "PCW Serial Communication";

            TransportChannel = transportChannel;
            DeviceAddress = deviceAddress;
            // Only this constructor sets SendRetryCount, so the other two leave the base class
            // value in place.
            SendRetryCount = sendRetry;
        }

        #endregion

        #region Private

        private void InitInputCheckBuffer()
        {
            // If the channel is not a SerialChannel, no check buffer is set.
            if (TransportChannel is SerialChannel)
            {
                var serialChannel = (SerialChannel)TransportChannel;
                // Maps keys to the byte values expected there: 0x01, the adapter's low and high
                // address bytes, 0x02 under key 3, and 0x03 under key -2.
                serialChannel.ReadCheckBuffer = new Dictionary<int, byte>() { 
                    { 0, 0x01 },
                    { 1, ProtocolAdapter.LowAddress },
                    { 2, ProtocolAdapter.HighAddress },
                    { 3, 0x02 },
                    { -2, 0x03 }
                };
            }
        }

        #endregion

        #region ICommunication Member

        public override void Initialize()
        {
            // Address is set first because the check buffer built next reads LowAddress and
            // HighAddress from the adapter.
            ProtocolAdapter.Address = DeviceAddress;

            InitInputCheckBuffer();

            base.Initialize();
        }

        #endregion

        #region Properties
        /// <summary>
        /// These direct casts throw if TransportChannel is not a SerialChannel.
        /// </summary>
        public string ComPort { get { return ((SerialChannel)TransportChannel).PortName; } }
        public int Baudrate { get { return (int)((SerialChannel)TransportChannel).BaudRate; } }
        public Parity Parity { get { return ((SerialChannel)TransportChannel).Parity; } }
        public int DataBits { get { return (int)((SerialChannel)TransportChannel).DataBits; } }
        public StopBits StopBits { get { return ((SerialChannel)TransportChannel).StopBits; } }
        #endregion

        protected override bool IsKeepAliveAllowed
        {
            get { return false; }
        }
    }
}
