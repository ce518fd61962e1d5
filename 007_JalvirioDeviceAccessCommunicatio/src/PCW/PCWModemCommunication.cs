/*
 * Sets up PCW communication over a dialed modem. The constructor builds a ModemChannel with 10000
 * send and receive timeouts and the caller's dialing settings, then stores the device address.
 * Initialize copies that address into the protocol adapter, installs a frame check buffer on the
 * channel, and then runs the base initialization. Keep-alive is off for this transport.
 */
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Transport.Serial;
using Jalvirio.DeviceAccess.Transport.Modem;


namespace Jalvirio.DeviceAccess.Communication.PCW
{
    public sealed class PCWModemCommunication : PCWCommunicationBase
    {
        #region Constructors

        public PCWModemCommunication(SerialBasicSettings settings, string number, string dialingPrefix, ModemChannel.DialModeKeys dialMode, int connectWaitTimeOut, string userModemCmd, byte deviceAddress)
        {
            ModemChannel modemChannel = new ModemChannel(settings);
            modemChannel.ReceiveTimeOut = 10000;
            modemChannel.SendTimeOut = 10000;
            modemChannel.ModemNumber = number;
            modemChannel.DialMode = dialMode;
            modemChannel.WaitToConnect = connectWaitTimeOut;
            modemChannel.UserModemCmd = userModemCmd;
            modemChannel.DialingPrefix = dialingPrefix;

            TransportChannel = modemChannel;
            DeviceAddress = deviceAddress;
        }

        #endregion

        #region Methods

        private void InitInputCheckBuffer()
        {
            // Returns without changes if TransportChannel has since been replaced by a non-modem
            // channel.
            if (!(TransportChannel is ModemChannel))
            {
                return;
            }

            ModemChannel modemChannel = (ModemChannel)TransportChannel;
            // Maps frame positions to expected bytes: SOH, the address low and high bytes, and STX
            // at the start, with ETX under key -2.
            modemChannel.ReadCheckBuffer = new Dictionary<int, byte> 
            {
                {0, (byte)PCWProtocolAdapter.PCWFlags.SOH},
                {1, ProtocolAdapter.LowAddress},
                {2, ProtocolAdapter.HighAddress},
                {3, (byte)PCWProtocolAdapter.PCWFlags.STX},
                {-2, (byte)PCWProtocolAdapter.PCWFlags.ETX},
            };
        }


        public override void Initialize()
        {
            // Must come before InitInputCheckBuffer, because the check buffer reads LowAddress and
            // HighAddress from the adapter.
            ProtocolAdapter.Address = DeviceAddress;
            InitInputCheckBuffer();
            base.Initialize();
        }

        #endregion
 
        protected override bool IsKeepAliveAllowed
        {
            get { return false; }
        }
    }
}
