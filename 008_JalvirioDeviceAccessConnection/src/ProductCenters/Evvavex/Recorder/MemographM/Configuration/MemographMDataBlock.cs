using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
	/// <summary>
	/// Table with stored all measured data
	/// </summary>
	public sealed class MemographMDataBlock : RecorderDataBlockBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MemographMDataBlock()
		{ }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="blockNr">Number of the data block</param>
		public MemographMDataBlock(ushort blockNr)
		{
			Number = blockNr;
		}
		
		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="orig">Object to copy</param>
		private MemographMDataBlock(RecorderDataBlockBase orig)
			: base(orig)
		{
		}

		/// <summary>
		/// Creates a copy of the MemographMDataBlock
		/// </summary>
		/// <returns>MemographMDataBlock copy</returns>
		public override object Clone()
		{
			return new MemographMDataBlock(this);
		}

		#region Serialization

		/// <summary>
		/// MemographMDataBlock  serialization
		/// </summary>
		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				base.Serialize(sw);
			}
			catch (SerializationException) { }
		}

		/// <summary>
		/// MemographMDataBlock  deserialization
		/// </summary>
		public override void Deserialize(SerializationReader sr)
		{
			try
			{
				base.Deserialize(sr);
			}
			catch (SerializationException) { }
		}

		#endregion
	}
}
