using System;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
	/// <summary>
	/// Information message about the recorder
	/// </summary>
	public sealed class MemographMMessage : RecorderMessageBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MemographMMessage()
		{ }

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="orig">Object to copy</param>
		private MemographMMessage(MemographMMessage orig)
			: base(orig)
		{
		}

		/// <summary>
		/// Creates a copy of the MemographMMessage
		/// </summary>
		/// <returns>MemographMMessage copy</returns>
		public override object Clone()
		{
			return new MemographMMessage(this);
		}

		#region Serialization

		/// <summary>
		/// MemographMMessage  serialization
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
		/// MemographMMessage  deserialization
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
