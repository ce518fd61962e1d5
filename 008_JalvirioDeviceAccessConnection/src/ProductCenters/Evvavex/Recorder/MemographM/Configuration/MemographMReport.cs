using System;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
	/// <summary>
	/// MemographM report definition
	/// </summary>
	public sealed class MemographMReport : ICloneable, IFastSerializer
	{
		public enum ReportType
		{
			Off = 0,
			External = 1,
			Min1 = 2,
			Min2 = 3,
			Min3 = 4,
			Min4 = 5,
			Min5 = 6,
			Min10 = 7,
			Min15 = 8,
			Min30 = 9,
			H1 = 10,
			H2 = 11,
			H3 = 12,
			H4 = 13,
			H6 = 14,
			H12 = 15,
			Day = 16,
			Week = 17,
			Month = 18,
			Year = 19,
			Max_Analysis = 20,
			Max_Inter_Cycle = 16
		}


		public MemographMReport()
		{ }

		private MemographMReport(MemographMReport orig)
		{
			this.Typ = orig.Typ;
			this.Flag = orig.Flag;
			this.Dummy = orig.Dummy;
			Number = orig.Number;
		}



		/// <summary>
		/// Number of the device report
		/// </summary>
		public ushort Number { get; internal set; }

		/// <summary>
		/// Report type of the device report
		/// </summary>
		public ReportType Typ { get; internal set; }

		/// <summary>
		/// Flag of the device report
		/// </summary>
		public byte Flag { get; internal set; }

		/// <summary>
		/// not used
		/// </summary>
		public uint Dummy { get; internal set; }



		/// <summary>
		/// Returns a copy of the MemographMReport
		/// </summary>
		/// <returns>MemographMReport copy</returns>
		public object Clone()
		{
			return new MemographMReport(this);
		}

		public override string ToString()
		{
			return
				string.Format("Number: {0}, Typ: {1}, Flag: {2}, Dummy: {3}",
							  Number, Typ, Flag, Dummy);
		}


		#region Serialization

		/// <summary>
		/// MemographMReport  serialization
		/// </summary>
		public void Serialize(SerializationWriter sw)
		{
			try
			{
				sw.Write(Number);
				sw.Write((int)Typ);
				sw.Write(Flag);
				sw.Write(Dummy);
			}
			catch (SerializationException)
			{ }
		}

		/// <summary>
		/// MemographMReport deserialization
		/// </summary>
		public void Deserialize(SerializationReader sr)
		{
			try
			{
				Number = sr.ReadUInt16();
				Typ = (ReportType)sr.ReadInt32();
				Flag = sr.ReadByte();
				Dummy = sr.ReadUInt32();
			}
			catch (SerializationException)
			{ }
		}

		#endregion
	}
}
