using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
	/// <summary>
	/// Configuration of the device group
	/// </summary>
	public sealed class MemographMGroup : RecorderGroupBase
	{
		#region Member

		/// <summary>
		/// Internal channel numbers of the group
		/// </summary>
		internal List<short> InternChannelNumbers { get; set; }

		/// <summary>
		/// Time or Cycle batch is active
		/// </summary>
		internal ushort BatchKey { get; set; }

		#endregion

		/// <summary>
		/// Enumeration of batch numbers
		/// </summary>
		public List<ushort> Batches { get; internal set; }


		/// <summary>
		/// Constructor
		/// </summary>
		public MemographMGroup()
		{
			Batches = new List<ushort>();
			InternChannelNumbers = new List<short>();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="orig">Object to copy</param>
		private MemographMGroup(MemographMGroup orig)
			: base(orig)
		{
			Batches = new List<ushort>();
			if (orig.Batches != null)
				Batches.AddRange(orig.Batches);

			InternChannelNumbers = new List<short>();
			if (orig.InternChannelNumbers != null)
				InternChannelNumbers.AddRange(orig.InternChannelNumbers);

			BatchKey = orig.BatchKey;
		}
		
		
		
		/// <summary>
		/// Creates a copy of the MemographMGroup
		/// </summary>
		/// <returns>MemographMGroup copy</returns>
		public override object Clone()
		{
			return new MemographMGroup(this);
		}

		public override string ToString()
		{
			return string.Format("{0}, Batches: {1}, InternChannelNumbers: {2}, BatchKey: {3}", base.ToString(), Batches, InternChannelNumbers, BatchKey);
		}
		

		#region Serialization

		/// <summary>
		/// MemographMGroup  serialization
		/// </summary>
		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				base.Serialize(sw);

				sw.Write(Batches);
				sw.Write(InternChannelNumbers);
				sw.Write(BatchKey);
			}
			catch (SerializationException) { }
		}

		/// <summary>
		/// MemographMGroup  deserialization
		/// </summary>
		public override void Deserialize(SerializationReader sr)
		{
			try
			{
				base.Deserialize(sr);

				Batches = sr.ReadList<ushort>() as List<ushort>;
				InternChannelNumbers = sr.ReadList<short>() as List<short>;
				BatchKey = sr.ReadUInt16();
			}
			catch (SerializationException) { }
		}

		#endregion
	}
}
