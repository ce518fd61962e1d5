/*
 * Event data for device configuration results. It adds a Configuration to
 * DeviceClientEventArgBase, deep-copies it in Clone, and writes and reads it after the base
 * fields. The event-id constructor sets code 0 and no message; the other sets an error code and
 * message.
 */
#region

using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.Shared.Serialization;

#endregion

namespace Jalvirio.DeviceAccess.Connection.Shared.EventArguments
{
    public sealed class DeviceConfigDataEventArgs : DeviceClientEventArgBase
    {
        #region constructor's

        public DeviceConfigDataEventArgs(uint eventId)
            : base((DeviceAccessCodes) 0, null, eventId)
        {
        }

        public DeviceConfigDataEventArgs(DeviceAccessCodes errorKey, string errorMessage, uint eventId)
            : base(errorKey, errorMessage, eventId)
        {
        }

        private DeviceConfigDataEventArgs(DeviceConfigDataEventArgs orig)
            : base(orig)
        {
            // The configuration is copied through ICloneable; a null configuration stays null.
            Configuration = orig.Configuration != null ? ((ICloneable) orig.Configuration).Clone() as IDeviceConfiguration : null;
        }

        #endregion

        #region properties

        public IDeviceConfiguration Configuration { get; internal set; }

        #endregion

        #region methods

        public override object Clone()
        {
            return new DeviceConfigDataEventArgs(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // Base fields are written first, and Deserialize reads them back in the same
                // order.
                base.Serialize(sw);

                // Configuration must implement IFastSerializer, or this cast throws.
                sw.Write((IFastSerializer) Configuration);
            }
            catch (SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);

                // Read back as DeviceConfiguration; a result of any other type leaves
                // Configuration null.
                Configuration = sr.ReadObject(typeof (DeviceConfiguration)) as DeviceConfiguration;
            }
            catch (SerializationException)
            {
            }
        }

        #endregion
    }
}
