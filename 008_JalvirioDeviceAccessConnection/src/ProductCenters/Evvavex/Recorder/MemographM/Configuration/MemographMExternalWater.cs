using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
	/// <summary>
	/// Structure to configure the external water
	/// </summary>
	public sealed class MemographMExternalWater : ICloneable, IFastSerializer
	{
		public MemographMExternalWater()
		{ }

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="orig">Object to copy</param>
		private MemographMExternalWater(MemographMExternalWater orig)
		{
			MaxChannelCount = orig.MaxChannelCount;
			if (orig.ChannelNumbers != null)
			{
				ChannelNumbers = new List<ushort>();
				ChannelNumbers.AddRange(orig.ChannelNumbers);
			}

			MaxHighestLowestValueChannelCount = orig.MaxHighestLowestValueChannelCount;
			if (orig.HighestLowestValueChannelNumbers != null)
			{
				HighestLowestValueChannelNumbers = new List<ushort>();
				HighestLowestValueChannelNumbers.AddRange(orig.HighestLowestValueChannelNumbers);
			}
			Dummy = orig.Dummy;
		}



		/// <summary>
		/// Maximum channels for monitoring external water
		/// </summary>
		public ushort MaxChannelCount { get; internal set; }

		/// <summary>
		/// Concomitant channel numbers of the channels for monitoring external water
		/// </summary>
		public List<ushort> ChannelNumbers { get; internal set; }

		/// <summary>
		/// Maximum highest/lowest value channels for monitoring external water
		/// </summary>
		public ushort MaxHighestLowestValueChannelCount { get; internal set; }

		/// <summary>
		/// Concomitant channel numbers of the highest/lowest channels for monitoring external water
		/// </summary>
		public List<ushort> HighestLowestValueChannelNumbers { get; internal set; }

		/// <summary>
		/// not used 0
		/// </summary>
		public uint Dummy { get; internal set; }



		/// <summary>
		/// Creates a copy of the MemographMExternalWater
		/// </summary>
		/// <returns>MemographMExternalWater copy</returns>
		public object Clone()
		{
			return new MemographMExternalWater(this);
		}

		public override string ToString()
		{
			return string.Format("MaxChannelCount: {0}, ChannelNumbers: {1}, MaxHighestLowestValueChannelCount: {2}, HighestLowestValueChannelNumbers: {3}, Dummy: {4}", MaxChannelCount, ChannelNumbers, MaxHighestLowestValueChannelCount, HighestLowestValueChannelNumbers, Dummy);
		}


		#region Serialization

		/// <summary>
		/// Serialize the MemographMExternalWater
		/// </summary>
		/// <param name="sw">SerializationWriter</param>
		public void Serialize(SerializationWriter sw)
		{
			try
			{
				sw.Write(MaxChannelCount);
				sw.Write(MaxHighestLowestValueChannelCount);
				sw.Write(Dummy);
				sw.Write(ChannelNumbers);
				sw.Write(HighestLowestValueChannelNumbers);
			}
			catch (SerializationException)
			{ }
		}

		/// <summary>
		/// Deserialize the MemographMExternalWater
		/// </summary>
		/// <param name="sr">SerializationReader</param>
		public void Deserialize(SerializationReader sr)
		{
			try
			{
				MaxChannelCount = sr.ReadUInt16();
				MaxHighestLowestValueChannelCount = sr.ReadUInt16();
				Dummy = sr.ReadUInt32();
				ChannelNumbers = sr.ReadList<ushort>() as List<ushort>;
				HighestLowestValueChannelNumbers = sr.ReadList<ushort>() as List<ushort>;
			}
			catch (SerializationException)
			{ }
		}

		#endregion
	}
}
