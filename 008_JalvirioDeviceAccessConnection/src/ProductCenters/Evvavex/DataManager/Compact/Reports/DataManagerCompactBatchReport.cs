using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Reports
{
	/// <summary>
	/// DataManager compact batch report containing all information about a DataManager analog channel within the report period.
	/// </summary>
	public sealed class DataManagerCompactBatchReport : DataManagerAnalogReportBase
	{
		/// <summary>
		/// DataManagerCompactBatchReport Parameterless Constructor.
		/// </summary>
		public DataManagerCompactBatchReport(){}
		/// <summary>
		/// DataManagerCompactBatchReport Clone Constructor.
		/// </summary>
		/// <param name="orig"></param>
		private DataManagerCompactBatchReport (DataManagerCompactBatchReport orig)
			: base(orig)
		{
			BatchName = orig.BatchName;
			BatchNumber = orig.BatchNumber;
			BatchState = orig.BatchState;
		}

		/// <summary>
		/// Gets the name of the batch within the report period.
		/// </summary>
		/// <value>
		/// string value containing the name of the batch within the report period.
		/// </value>
		public string BatchName { get; internal set; }
		/// <summary>
		/// Gets the number of the batch within the report period.
		/// </summary>
		/// <value>
		/// uint value containing the batch number within the report period.
		/// </value>
		public uint BatchNumber { get; internal set; }
		/// <summary>
		/// Gets the batch state within the report period.
		/// </summary>
		/// <value>
		/// BatchStates enumeration containing the batch state within the report period.
		/// </value>
		public BatchStates BatchState { get; internal set; }
		/// <summary>
		/// Clone this instance.
		/// DataManagerCompactBatchReport is supporting full deep cloning.
		/// </summary>
		/// <returns>Object</returns>
		public override object Clone()
		{
			return new DataManagerCompactBatchReport(this);
		}
		/// <summary>
		/// Serializes the report by using the specified writer.
		/// </summary>
		/// <param name="sw">SerializationWriter</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				// Serialize	
				sw.Write(BatchName);
				sw.Write(BatchNumber);
				sw.Write((Int32)BatchState);
				base.Serialize(sw);
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
		/// <summary>
		/// Deserializes the report by using the specified reader.
		/// </summary>
		/// <param name="sr">BatchReport SerializationReader</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public override void Deserialize(SerializationReader sr)
		{
			try
			{				
				// Serialize	
				BatchName = sr.ReadString();
				BatchNumber = sr.ReadUInt32();
				BatchState = (BatchStates)sr.ReadInt32();
				base.Deserialize(sr);
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
	}
}
