using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels
{
    /// <summary>
    /// Memograph AnalogValue class.
    /// </summary>
    public sealed class MemographAnalogValue : RecorderAnalogValue
    {
        #region Construction / Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="MemographAnalogValue"/> class.
        /// </summary>
        public MemographAnalogValue()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MemographAnalogValue"/> class.</summary>	
        /// <param name="orig">The orig.</param>
        private MemographAnalogValue(MemographAnalogValue orig)
            : base(orig)
        {
            IsHighSpeed = orig.IsHighSpeed;
        }

        #endregion Construction / Destruction
        #region Public Interface

        /// <summary>Gets or sets a value indicating whether this instance is high speed.</summary>
        public bool IsHighSpeed { get; internal set; }

        #endregion // Public Interface
        #region Interface Member Functions
        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographAnalogValue(this);
        }
        #endregion
        #region Overrides
        /// <summary>Returns a string that represents the current object.</summary>
        public override string ToString()
        {
            return String.Format("{0}, IsHighSpeed: {1}", base.ToString(), IsHighSpeed);
        }

        /// <summary>Serializes the specified SerializationWriter.</summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(IsHighSpeed);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>Deserializes the specified SerializationReader.</summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                IsHighSpeed = sr.ReadBoolean();
            }
            catch (SerializationException)
            {
            }
        }
        #endregion
    }
}
