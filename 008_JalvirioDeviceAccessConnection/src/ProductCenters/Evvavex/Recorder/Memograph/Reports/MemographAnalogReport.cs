using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports
{
	/// <summary>
	/// Memograph analogReport.
	/// </summary>
	public sealed class MemographAnalogReport : RecorderAnalogReport
	{
		#region Construction / Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="MemographAnalogReport"/> class.
		/// </summary>
		public MemographAnalogReport()
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MemographAnalogReport"/> class.</summary>	
		/// <param name="orig">The orig.</param>
		private MemographAnalogReport(MemographAnalogReport orig)
			: base(orig)
		{
		}

		#endregion Construction / Destruction
		#region Interface member functions

		/// <summary>Clones this instance.</summary>
		public override object Clone()
		{
			return new MemographAnalogReport(this);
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
	} // of class MemographAnalogReport

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports
