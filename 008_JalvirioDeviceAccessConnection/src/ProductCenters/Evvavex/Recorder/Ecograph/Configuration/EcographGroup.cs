using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration
{
	/// <summary>
	/// Group.
	/// </summary>
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	public sealed class EcographGroup : RecorderGroupBase
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="EcographGroup"/> class.
		/// </summary>
		public EcographGroup()
		{
			A_Channel_Nrs = new List<ushort>();
			A_Channel_Ids = new List<ushort>();
			D_Channel_Nrs = new List<ushort>();
		}
		#endregion Constructor

		#region ICloneable
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A clone of this instance.</returns>
		public override object Clone() {
			return new EcographGroup(this);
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
		/// <summary>Initializes a new instance of the <see cref="EcographGroup"/> class.</summary>
		/// <param name="orig">The original.</param>
		private EcographGroup(EcographGroup orig) : base(orig) {
			A_Channel_Ids = new List<ushort>();
			if (orig.A_Channel_Ids != null)
				A_Channel_Ids.AddRange(orig.A_Channel_Ids);
			A_Channel_Nrs = new List<ushort>();
			if (orig.A_Channel_Nrs != null)
				A_Channel_Nrs.AddRange(orig.A_Channel_Nrs);
			D_Channel_Nrs = new List<ushort>();
			if (orig.D_Channel_Nrs != null)
				D_Channel_Nrs.AddRange(orig.D_Channel_Nrs);
			if (orig.D_OriginalChannel_Nrs != null)
				D_OriginalChannel_Nrs = new List<ushort>(orig.D_OriginalChannel_Nrs);

			Typ = orig.Typ;
			EnvelopeCurve = orig.EnvelopeCurve;

			if (orig.DummyS != null && orig.DummyS.Length > 0) {
				DummyS = new byte[orig.DummyS.Length];
				System.Array.Copy(orig.DummyS, DummyS, orig.DummyS.Length);
			}
			else {
				DummyS = new byte[0];
			}

		}

		#endregion Methods
		#region Properties

		/// <summary>
		/// Group type
		/// </summary>
		public ushort Typ { get; internal set; }

		/// <summary>
		/// List of assigned analogue channels.
		/// </summary>
		public List<ushort> A_Channel_Nrs { get; internal set; }

		/// <summary>
		/// A-Ranger Id.
		/// </summary>
		public List<ushort> A_Channel_Ids { get; internal set; }

		/// <summary>
		/// List of assigned digital channels.
		/// </summary>
		public List<ushort> D_Channel_Nrs { get; internal set; }

		/// <summary>
		/// List of assigned digital machines.
		/// </summary>
		public List<ushort> D_OriginalChannel_Nrs { get; internal set; }

		/// <summary>
		/// Flag which indicates, if the Envelope curve matches with the current group or not.
		/// See also <see cref="GroupTExtended.KEnable">'KEnable'</see>).
        /// 
		/// </summary>
		public ushort EnvelopeCurve { get; internal set; }

		public byte[] DummyS { get; internal set; }
		#endregion Properties

	}
}
