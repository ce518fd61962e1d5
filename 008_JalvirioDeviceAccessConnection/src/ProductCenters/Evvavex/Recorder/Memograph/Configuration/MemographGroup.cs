using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration
{
	/// <summary>
	/// Memograph group.
	/// </summary>
	public sealed class MemographGroup : RecorderGroupBase
	{
		#region Construction / Destruction
		/// <summary>Initializes a new instance of the <see cref="MemographGroup"/> class.</summary>
		public MemographGroup()
		{
			A_Channel_Nrs = new List<ushort>();
			A_Channel_Ids = new List<ushort>();
			D_Channel_Nrs = new List<ushort>();
		}

		/// <summary>Initializes a new instance of the <see cref="MemographGroup"/> class.</summary>	
		/// <param name="orig">The orig.</param>
		private MemographGroup(MemographGroup orig)
			: base(orig)
		{
			A_Channel_Ids = new List<ushort>();
			if (orig.A_Channel_Ids != null)
			{
				A_Channel_Ids.AddRange(orig.A_Channel_Ids);
			}

			A_Channel_Nrs = new List<ushort>();
			if (orig.A_Channel_Nrs != null)
			{
				A_Channel_Nrs.AddRange(orig.A_Channel_Nrs);
			}

			D_Channel_Nrs = new List<ushort>();
			if (orig.D_Channel_Nrs != null)
			{
				D_Channel_Nrs.AddRange(orig.D_Channel_Nrs);
			}

			if (orig.D_OriginalChannel_Nrs != null)
			{
				D_OriginalChannel_Nrs = new List<ushort>(orig.D_OriginalChannel_Nrs);
			}

			Typ = orig.Typ;
			EnvelopeCurve = orig.EnvelopeCurve;
		}
		#endregion Construction / Destruction
		#region Public Interface

		/// <summary>
		/// Property Typ
		/// </summary>
		public UInt16 Typ { get; internal set; }

		/// <summary>
		/// Property A_Channel_Nrs
		/// </summary>
		public List<UInt16> A_Channel_Nrs { get; internal set; }

		/// <summary>
		/// Property A_Channel_Ids
		/// </summary>
		public List<UInt16> A_Channel_Ids { get; internal set; }

		/// <summary>
		/// Property D_Channel_Nrs
		/// </summary>
		public List<UInt16> D_Channel_Nrs { get; internal set; }

		/// <summary>
		/// Property D_OriginalChannel_Nrs
		/// </summary>
		public List<UInt16> D_OriginalChannel_Nrs { get; internal set; }
		
		/// <summary>
		/// Property EnvelopeCurve
		/// </summary>
		public UInt16 EnvelopeCurve { get; internal set; }

		#endregion // Public Interface
		#region Interface member functions
		
		/// <summary>Clones this instance.</summary>
		public override object Clone()
		{
		    return new MemographGroup(this);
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
	} // of class MemographGroup

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration
