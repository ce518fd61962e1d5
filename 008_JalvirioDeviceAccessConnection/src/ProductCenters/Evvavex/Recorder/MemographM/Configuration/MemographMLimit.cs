using System;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
	/// <summary>
	/// Configuration of the device limit
	/// </summary>
	public sealed class MemographMLimit : ICloneable, IFastSerializer
	{
		public MemographMLimit()
		{ }

		public MemographMLimit(MemographMLimit orig)
		{
			Number = orig.Number;
			Mode = orig.Mode;
			ChannelNumber = orig.ChannelNumber;
			Dummy2 = orig.Dummy2;
			Name = orig.Name;
		}



		/// <summary>
		/// Number of the device limit
		/// </summary>
		public ushort Number { get; internal set; }

		/// <summary>
		/// Mode of the device limit
		/// </summary>
		public ushort Mode { get; internal set; }

		/// <summary>
		/// Name of the device limit
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// not used
		/// </summary>
		public double Dummy2 { get; internal set; }

		/// <summary>
		/// Concomitant channel number of the device limit
		/// </summary>
		public ushort ChannelNumber { get; internal set; }



		/// <summary>
		/// Returns a copy of the MemographMLimit
		/// </summary>
		/// <returns>MemographMLimit copy</returns>
		public object Clone()
		{
			return new MemographMLimit(this);
		}

		public override string ToString()
		{
			return
				string.Format("Number: {0}, Mode: {1}, Name: {2}, Dummy2: {3}, ChannelNumber: {4}",
							  Number, Mode, Name, Dummy2, ChannelNumber);
		}


		#region Serialization

		/// <summary>
		/// MemographMLimit  serialization
		/// </summary>
		public void Serialize(SerializationWriter sw)
		{
			try
			{
				sw.Write(Number);
				sw.Write(Mode);
				sw.Write(Dummy2);
				sw.Write(ChannelNumber);
				sw.Write(Name);
			}
			catch (SerializationException)
			{ }
		}

		/// <summary>
		/// MemographMLimit deserialization
		/// </summary>
		public void Deserialize(SerializationReader sr)
		{
			try
			{
				Number = sr.ReadUInt16();
				Mode = sr.ReadUInt16();
				Dummy2 = sr.ReadDouble();
				ChannelNumber = sr.ReadUInt16();
				Name = sr.ReadString();
			}
			catch (SerializationException)
			{ }
		}

		#endregion
	}
}
