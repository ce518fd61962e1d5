/*
 * Serves as the abstract base for recorder text messages. It adds IsHour25, IsSavedLater and
 * Reference to DeviceMessageBase and declares the MessageCategoryKeys enum. Derived messages call
 * this class's copy constructor, Serialize and Deserialize before doing their own work, so these
 * three fields sit right after the DeviceMessageBase data and before any derived fields on the
 * wire.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages
{
    #region RecorderTextMessageBaseClass

    public abstract class RecorderTextMessage : DeviceMessageBase
    {
        #region Constructor

        protected RecorderTextMessage()
        {
        }

        /// <summary>
        /// Copies the three text-message fields after DeviceMessageBase has copied its own.
        /// </summary>
        protected RecorderTextMessage(RecorderTextMessage orig)
            : base(orig)
        {
            IsHour25 = orig.IsHour25;
            IsSavedLater = orig.IsSavedLater;
            Reference = orig.Reference;
        }

        #endregion

        #region Structures

        /// <summary>
        /// A ushort enum with explicit values from 0x0000 to 0x0016, so reordering its members does
        /// not change any stored number.
        /// </summary>
        public enum MessageCategoryKeys : ushort
        {
            None = 0x0000,
            LimitFailure = 0x0001,
            DigitalInput = 0x0002,
            SetupChanged = 0x0003,
            PowerSupply = 0x0004,
            Service = 0x0005,
            Other = 0x0006,
            SD_USB_Card = 0x0007,
            UserAdministration = 0x0008,
            Confirmation = 0x0009,
            Message = 0x000A,
            ExtMP = 0x000B,
            Comment = 0x000C,
            LoginLogout = 0x000D,
            ProductStartStop = 0x000E,
            Text = 0x000F,
            PasswordChange = 0x0010,
            ExternalAdjust = 0x0011,
            RearCoverChanged = 0x0012,
            DigControl = 0x0013,
            ExtText = 0x0014,
            Relais = 0x0015,
            Telealarm = 0x0016
        }

        #endregion

        #region Properties

        public bool IsHour25 { get; internal set; }
        public bool IsSavedLater { get; internal set; }
        public string Reference { get; internal set; }

        #endregion

        #region DataTransfer

        public override string ToString()
        {
            return string.Format("{0}, IsHour25: {1}, IsSavedLater: {2}, Reference: {3}",
                base.ToString(), IsHour25, IsSavedLater, Reference);
        }

        /// <summary>
        /// A SerializationException caught here does not reach the derived Serialize. The derived
        /// class then goes on to write its own fields after an incomplete base part.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);

                sw.Write(IsHour25);
                sw.Write(IsSavedLater);
                sw.Write(Reference);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        /// <summary>
        /// Reads the same three fields in the order Serialize wrote them: two booleans, then the
        /// Reference string.
        /// </summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);

                IsHour25 = sr.ReadBoolean();
                IsSavedLater = sr.ReadBoolean();
                Reference = sr.ReadString();
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }

    #endregion
}
