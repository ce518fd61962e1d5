using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration
{
    /// <summary>
    /// Memograph configuration.
    /// </summary>
    public sealed class MemographConfiguration : RecorderBasicConfiguration
    {
        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographConfiguration"/> class.
        /// </summary>
        public MemographConfiguration()
        {
            Groups = new List<MemographGroup>();
            Messages = new List<MemographMessage>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographConfiguration"/> class.
        /// </summary>
        /// <param name="orig">The originals.</param>
        private MemographConfiguration(MemographConfiguration orig)
            : base(orig)
        {
            MaxLimitCount = orig.MaxLimitCount;
            SystemMessageCount = orig.SystemMessageCount;
            LimitMessageCount = orig.LimitMessageCount;
            StateMessageCount = orig.StateMessageCount;
            Groups = new List<MemographGroup>();
            if (orig.Groups != null)
            {
                Groups.AddRange(orig.Groups);
            }

            Messages = new List<MemographMessage>();
            if (orig.Messages != null)
            {
                Messages.AddRange(orig.Messages);
            }

            if (orig.Batch != null) Batch = (MemographBatch)orig.Batch.Clone();
        }

        #endregion Construction / Destruction
        #region Public Interface

        /// <summary>Gets or sets the maximum limit count.</summary>
        internal ushort MaxLimitCount { get; set; }

        /// <summary>Gets the batch.</summary>
        public MemographBatch Batch { get; internal set; }

        /// <summary>Gets the groups.</summary>
        /// <value>The groups.</value>
        public List<MemographGroup> Groups { get; internal set; }

        /// <summary>Gets the messages.</summary>
        /// <value>The messages.</value>
        public List<MemographMessage> Messages { get; internal set; }

        /// <summary>Gets or sets the system message counter.</summary>
        /// <value>The system message counter.</value>
        public ushort SystemMessageCount { get; internal set; }

        /// <summary>Gets or sets the limit message counter.</summary>
        /// <value>The limit message counter.</value>
        public ushort LimitMessageCount { get; set; }

        /// <summary>the state message counter.</summary>
        /// <value>The state message counter.</value>
        public ushort StateMessageCount { get; set; }

        #endregion
        #region Interface Member Functions

        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographConfiguration(this);
        }
        #endregion
        #region Overrides

        /// <summary>Serializes the specified SerializationWriter.</summary>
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

        /// <summary>Deserializes the specified SerializationReader.</summary>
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

        #endregion
    } // of class MemographConfiguration

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration
