/*
 * EcographC message entry on top of the shared recorder message: a category from
 * RecorderTextMessage, a 25-hour flag, a time stamp and two internal numbers. Clone copies these
 * through a private copy constructor after the base has copied its own part, and serialization is
 * delegated to the base.
 */
#region Using Directives

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
using Jalvirio.Shared.Serialization;
using System;
using System.Runtime.Serialization;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration
{
    public sealed class EcographCMessage : RecorderMessageBase
    {
        #region Instance Constructor/s

        public EcographCMessage()
        {
        }

        private EcographCMessage(EcographCMessage orig)
            : base(orig)
        {
            // All five fields are value types (int, bool, enum, DateTime), so plain assignment
            // gives the copy independent values.
            InternalNumber = orig.InternalNumber;
            InternalEvtText = orig.InternalEvtText;
            Is25Hour = orig.Is25Hour;
            Category = orig.Category;
            TimeStamp = orig.TimeStamp;
        }

        #endregion Instance Constructor/s

        #region Properties

        public RecorderTextMessage.MessageCategoryKeys Category { get; internal set; }
        public Boolean Is25Hour { get; internal set; }
        public DateTime TimeStamp { get; internal set; }
        /// <summary>
        /// Internal getter and setter keep these two numbers out of reach outside the assembly,
        /// unlike the publicly readable properties above.
        /// </summary>
        internal Int32 InternalNumber { get; set; }
        internal Int32 InternalEvtText { get; set; }

        #endregion Properties

        #region Implementation of ICloneable

        public override object Clone()
        {
            return new EcographCMessage(this);
        }

        #endregion Implementation of ICloneable

        /// <summary>
        /// Only the base class part is written; a SerializationException from the base is caught
        /// here and not rethrown, and Deserialize below does the same when reading.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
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
            }
            catch (SerializationException)
            {
            }
        }
    }
}
