/*
 * Base for event arguments that carry an error code, a message and a caller-supplied event id.
 * Derived types add their own fields, implement Clone through a copy constructor, and extend
 * Serialize and Deserialize by calling the base first. That keeps the field order on the stream
 * fixed, with the base fields before the derived ones. IsCanceled and IsErrorOccurred are both
 * computed from ErrorKey alone.
 */
using System;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.EventArguments
{
    public abstract class DeviceClientEventArgBase : EventArgs, ICloneable, IFastSerializer
    {
        #region Constructors (3) 

        public abstract object Clone();

        protected DeviceClientEventArgBase(DeviceAccessCodes errorId, string errorMessage, uint eventId)
        {
            UserEventId = eventId;
            ErrorKey = errorId;
            ErrorMessage = errorMessage;
        }

        protected DeviceClientEventArgBase(DeviceClientEventArgBase orig)
        {
            ErrorKey = orig.ErrorKey;
            ErrorMessage = orig.ErrorMessage;
            UserEventId = orig.UserEventId;
        }

        /// <summary>
        /// Leaves ErrorKey at the enum's default value and the message null, so Deserialize or
        /// internal setters must fill them in.
        /// </summary>
        protected DeviceClientEventArgBase()
        {
        }

        #endregion Constructors 

        #region Properties (5) 

        public bool IsCanceled
        {
            get
            {
                return ErrorKey == DeviceAccessCodes.EventCancelled_0x10000001;
            }
        }

        public bool IsErrorOccurred
        {
            get
            {
                // Cancellation is not counted as an error. NoError gives false, EventCancelled
                // gives false, and any other code gives true.
                return ErrorKey != DeviceAccessCodes.NoError_0x10000000 && !IsCanceled;
            }
        }

        public string ErrorMessage { get; internal set; }


        public DeviceAccessCodes ErrorKey { get; internal set; }

        public uint UserEventId { get; set; }

        public override string ToString()
        {
            return string.Format("ErrorMessage: {0}, ErrorKey: {1}, UserEventId: {2}", ErrorMessage, ErrorKey, UserEventId);
        }

        #endregion Properties 


        #region IFastSerializer
        /// <summary>
        /// Writes the message, the code as Int32 and then the event id, and Deserialize must read
        /// them in that same order. A SerializationException stops the method, leaving later fields
        /// unwritten, and is not passed on.
        /// </summary>
        public virtual void Serialize(SerializationWriter sw)
        {
            try
            {
                sw.Write(ErrorMessage);
                sw.Write((Int32)ErrorKey);
                sw.Write(UserEventId);
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }

        public virtual void Deserialize(SerializationReader sr)
        {
            try
            {
                ErrorMessage = sr.ReadString();
                // Enum.Parse of the numeric text also accepts values that no DeviceAccessCodes
                // member defines, producing an enum holding that raw number.
                ErrorKey = (DeviceAccessCodes)Enum.Parse(typeof(DeviceAccessCodes), sr.ReadInt32().ToString());
                UserEventId = sr.ReadUInt32();
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }
        #endregion // Serialization
    } // DeviceClientEventArgBase
}
