using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.Shared.Parameter
{
    /// <summary>
    /// Wraps the Device Ident of a Device.
    /// </summary>
    public sealed class DeviceIdentParameter : DeviceParameterBase
    {
        /// <summary>
        /// Creates a <see cref="DeviceIdentParameter"/> from a communication instance.
        /// </summary>
        /// <param name="communication">The Communication that is used to transfer the Device Ident.</param>
        public DeviceIdentParameter(CDICommunicationBase communication)
            : base(communication, Info)
        { }
        /// <summary>
        /// Creates a <see cref="DeviceIdentParameter"/> from a byte array, which was obtained
        /// by executing a custom command that queried the Device Ident.
        /// </summary>
        /// <param name="value"></param>
        public DeviceIdentParameter(byte[] value)
            : base(value)
        { }

        /// <summary>
        /// Determines whether this instance is valid or not.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && !(value.Length < 11);
            }
        }

        /// <summary>
        /// Returns a new <see cref="CDIDeviceIdentity"/> instance from this parameter instance, or <c>null</c> if this instance is not valid.
        /// </summary>
        public CDIDeviceIdentity Identity
        {
            get
            {
                if (!IsValid)
                    return null;

                return Value<CDIDeviceIdentity>();
            }
        }

        /// <summary>
        /// Retrieves the value of this parameter.
        /// </summary>
        /// <typeparam name="T">The type that this value should be converted to.</typeparam>
        /// <returns>The value of this parameter with the specified type.</returns>
        protected override T Value<T>()
        {
            //convert to a CDIDeviceIdent instance (required by the CDIDevice class to enable Legacy-Support)
            if (typeof(T) == typeof(CDIDeviceIdentity))
                return (T)(object)new CDIDeviceIdentity(base.Value<byte[]>());

            return base.Value<T>();
        }

        /// <summary>
        /// Returns a wrapper class for the Device Ident.
        /// </summary>		
        public static CDIParameterInfo Info
        {
            get
            {
                return new CDIParameterInfo()
                {
                    ArrayId = 0x0,
                    BlockId = 0x0,
                    Instance = 0x0,
                    ParamId = 0x0
                };
            }
        }
    }
}
