/*
 * Provides PCW communication over USB. The constructors build USB settings from a GUID string, VID
 * and PID, and store the device address. Connect makes a new USBChannel from the current Settings
 * on each call and then hands over to the base Connect. BrowseDevices lists the devices that match
 * the same class GUID, PID and VID.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Transport.USB;


namespace Jalvirio.DeviceAccess.Communication.PCW
{
    public sealed class PCWUSBCommunication : PCWCommunicationBase
	{
        #region Contructor

        public PCWUSBCommunication(string hid, int pid, int vid, byte deviceAddress)
		{
			// new Guid throws if hid is not a valid GUID string. USBSettings takes vid before pid,
			// which is the reverse of this constructor's parameter order.
			Settings = new USBSettings(new Guid(hid), vid, pid);
			DeviceAddress = deviceAddress;
		}

        public PCWUSBCommunication(string hid, int pid, int vid, byte deviceAddress, bool isAddressCheckEnabled)
            : base(isAddressCheckEnabled)
        {
            Settings = new USBSettings(new Guid(hid), vid, pid);
            DeviceAddress = deviceAddress;
        }

        #endregion Contructor

        #region Properties

        public USBSettings Settings { get; set; }

        protected override bool IsKeepAliveAllowed
        {
            get { return false; }
        } 
        #endregion Properties

        #region Methods

        public List<USBSettings> BrowseDevices()
        {
            return USBChannel.BrowseDevices(Settings.GuidClass, Settings.Pid, Settings.Vid);
        }

        public override bool Connect()
        {
            // Building the channel here means a change to Settings takes effect on the next
            // Connect.
            USBChannel usbChannel = new USBChannel(Settings)
            {
                BufferSize = 1024,
                Name = "PCW USB Communication",
                ReceiveTimeOut = 4000,
                SendTimeOut = 2000,
                ReadDelay = 0
            };

            TransportChannel = usbChannel;
            WaitBeforeRetry=300;
            return base.Connect();
        }
        #endregion Methods
    }
}
