using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration
{
	/// <summary>
	/// Recorder configuration
    /// </summary>
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	public sealed class EcographConfiguration : RecorderBasicConfiguration
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="EcographConfiguration"/> class.
		/// </summary>
		public EcographConfiguration() {
			Groups = new List<EcographGroup>();
			Messages = new List<EcographMessage>();
		}
		#endregion Constructor

		#region ICloneable
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A clone of this instance.</returns>
		public override object Clone() {
			return new EcographConfiguration(this);
		}
		#endregion ICloneable

		#region Serializable

		/// <summary>Serializes the specified sw.</summary>
		/// <param name="sw">The sw.</param>
		public override void Serialize(SerializationWriter sw) {
			try {
				base.Serialize(sw);
			}
			catch (SerializationException) 
			{
                // ignored because earlier format did not contain the expected data
			}
		}

		/// <summary>Deserializes the specified sr.</summary>
		/// <param name="sr">The sr.</param>
		public override void Deserialize(SerializationReader sr) {
			try {
				base.Deserialize(sr);
			}
			catch(SerializationException)
			{
                // ignored because earlier format did not contain the expected data
			}
		}
		#endregion Serializable

		#region Methods

		/// <summary>Initializes a new instance of the <see cref="EcographConfiguration"/> class.</summary>
		/// <param name="orig">The original.</param>
		private EcographConfiguration(EcographConfiguration orig) : base(orig) {
			MaxLimitCount = orig.MaxLimitCount;

			SystemMessageCount = orig.SystemMessageCount;
			LimitMessageCount = orig.LimitMessageCount;
			StateMessageCount = orig.StateMessageCount;

			Groups = new List<EcographGroup>();
			if (orig.Groups != null)
				Groups.AddRange(orig.Groups);
			Messages = new List<EcographMessage>();
			if (orig.Messages != null)
				Messages.AddRange(orig.Messages);

			MemoryMode = orig.MemoryMode;
			MessageLength = orig.MessageLength;
			MessageOffset = orig.MessageOffset;
			BeginRangeNorm = orig.BeginRangeNorm;
			EndRangeNorm = orig.EndRangeNorm;
			UnderRangeLimit = orig.UnderRangeLimit;
			OverRangeLimit = orig.OverRangeLimit;
			UnderRangeId = orig.UnderRangeId;
			OverRangeId = orig.OverRangeId;
			InvalidId = orig.InvalidId;


			if (orig.Dummy != null && orig.Dummy.Length > 0) {
				Dummy = new byte[orig.Dummy.Length];
				System.Array.Copy(orig.Dummy, Dummy,orig.Dummy.Length);
			}
			else {
				Dummy = new byte[0];
			}
		}
		#endregion Methods

		#region  Properties
		/// <summary>
		/// Number of available message in history buffer.
		/// </summary>
		internal ushort MaxLimitCount { get; set; }

		/// <summary>
		/// List of channel groups.
		/// </summary>
        public List<EcographGroup> Groups { get; internal set; }

		/// <summary>
		/// List of text messages available in the history buffer.
        /// </summary>
        public List<EcographMessage> Messages { get; internal set; }

		/// <summary>
		/// Counter for system messages in history buffer?
		/// This number is nomalized to modulo of #LimitMessageCount?
		/// </summary>
		public ushort SystemMessageCount { get; internal set; }

		/// <summary>
		/// Number of available Limit messages ?
		/// </summary>
		public ushort LimitMessageCount { get; set; }

		/// <summary>
		/// Number of available State messages ?
		/// </summary>
		public ushort StateMessageCount { get; set; }

		public ushort MemoryMode { get; set; }

		/// <summary>
		/// length of additional message info block
		/// </summary>
		public ushort MessageLength { get; set; }

        public ushort MessageOffset { get; set; }
        
		/// <summary>
        /// Beginning of the range of normal operation.
        /// </summary>
        public short BeginRangeNorm { get; set; }

		/// <summary>
        /// End of the range of normal operation.
        /// </summary>
        public short EndRangeNorm { get; set; }

		/// <summary>
        /// Under range-limit.
        /// </summary>
        public short UnderRangeLimit { get; set; }

		/// <summary>
		/// Over ranger.
		/// </summary>
		public short OverRangeLimit { get; set; }

        public short UnderRangeId { get; set; }

        public ushort OverRangeId { get; set; }

        public short InvalidId { get; set; }
		
		public byte[] Dummy { get; set; }
		#endregion Properties
	}
}
