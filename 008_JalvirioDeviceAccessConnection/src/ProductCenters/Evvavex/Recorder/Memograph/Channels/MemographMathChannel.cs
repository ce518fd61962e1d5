using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels
{
    /// <summary>
    /// Memograph MathChannel.
    /// </summary>
    public sealed class MemographMathChannel : RecorderMathChannel
    {
        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographMathChannel"/> class.
        /// </summary>
        public MemographMathChannel()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MemographMathChannel"/> class.</summary>	
        /// <param name="orig">The orig.</param>
        private MemographMathChannel(MemographMathChannel orig)
            : base(orig)
        {
            ReferenzTemp = orig.ReferenzTemp;
            LowerScale = orig.LowerScale;
            UpperScale = orig.UpperScale;
            FilterTime = orig.FilterTime;
            Integration = orig.Integration;
            Resolution = orig.Resolution;
            Diff = orig.Diff;
        }

        #endregion Construction / Destruction
        #region Public interface

        /// <summary>Gets or sets the referenz temp.</summary>
        public ushort ReferenzTemp { get; internal set; }

        /// <summary>Gets or sets the lower scale.</summary>
        public float LowerScale { get; internal set; }

        /// <summary>Gets or sets the upper scale.</summary>
        public float UpperScale { get; internal set; }

        /// <summary>Gets or sets the filter time.</summary>
        public uint FilterTime { get; internal set; }

        /// <summary>Gets or sets the integration.</summary>
        public ushort Integration { get; internal set; }

        /// <summary>Gets or sets the resolution.</summary>
        public ushort Resolution { get; internal set; }

        /// <summary>Gets or sets the difference.</summary>
        public float Diff { get; internal set; }

        #endregion // Public interface
        #region Interface member functions
        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographMathChannel(this);
        }
        #endregion
        #region Overrides
        /// <summary>Serializes the specified SerializationWriter.</summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(ReferenzTemp);
                sw.Write(LowerScale);
                sw.Write(UpperScale);
                sw.Write(FilterTime);
                sw.Write(Integration);
                sw.Write(Resolution);
                sw.Write(Diff);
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
                ReferenzTemp = sr.ReadUInt16();
                LowerScale = sr.ReadSingle();
                UpperScale = sr.ReadSingle();
                FilterTime = sr.ReadUInt32();
                Integration = sr.ReadUInt16();
                Resolution = sr.ReadUInt16();
                Diff = sr.ReadSingle();
            }
            catch (SerializationException)
            {
            }
        }

        #endregion
    } // of class MemographMathChannel

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels
