using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
	/// <summary>
	/// DeviceMathReportBase beinhaltet die Basiskomponenten, die zu einem DeviceMathReport eines Messgeraetes
	/// gehoeren. Grundsaetzlich ist es so, dass die aktuelle Liste der Values zur Anzeige gebraucht wird bzw. beim
	/// Refaktoren die Min- und Max-Werte
	/// </summary>
	public abstract class DeviceMathReportBase : DeviceChannelReportBase, IDeviceMathReport, ICloneable
	{
		protected DeviceMathReportBase()
		{
		}

		protected DeviceMathReportBase(DeviceMathReportBase orig) : base(orig)
		{
			Min = orig.Min;
			Max = orig.Max;
			Average = orig.Average;
		}

		/// <summary>
		/// Minimumwert, der waehrend der Measuring-Phase aufgetreten ist
		/// </summary>
		public float Min
		{
			get;
			internal set;
		}

		/// <summary>
		/// Maximumwert, der waehrend der Measuring-Phase aufgetreten ist
		/// </summary>
		public float Max
		{
			get;
			internal set;
		}

		/// <summary>
		/// mittlerer Wert, der waehrend der Measuring-Phase aufgetreten ist
		/// </summary>
		public float Average
		{
			get;
			internal set;
		}

		public override string ToString()
		{
			return string.Format("{0}, Min: {1}, Max: {2}, Average: {3}", base.ToString(), Min, Max, Average);
		}

		#region IFastSerializer Members

		public override void Serialize(SerializationWriter sw)
		{
            try
            {
                base.Serialize(sw);
                sw.Write(Min);
                sw.Write(Max);
                sw.Write(Average);
            }
            catch (SerializationException)
            {
            }
		}

		public override void Deserialize(SerializationReader sr)
		{
            try
            {
                base.Deserialize(sr);
                Min = sr.ReadSingle();
                Max = sr.ReadSingle();
                Average = sr.ReadSingle();
            }
            catch (SerializationException)
            {
            }
		}

		#endregion
	}
}
