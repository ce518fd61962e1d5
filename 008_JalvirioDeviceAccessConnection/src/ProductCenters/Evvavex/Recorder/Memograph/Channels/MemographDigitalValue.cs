using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels
{
	/// <summary>
	/// Memograph DigitalValue class.
	/// </summary>
	public sealed class MemographDigitalValue : RecorderDigitalValue
	{
		#region Construction / Destruction
		/// <summary>Initializes a new instance of the <see cref="MemographDigitalValue"/> class.</summary>
		public MemographDigitalValue()
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MemographDigitalValue"/> class.</summary>	
		/// <param name="orig">The orig.</param>
		private MemographDigitalValue(MemographDigitalValue orig)
			: base(orig)
		{
			IsHighSpeed = orig.IsHighSpeed;
		}

		#endregion Construction / Destruction
		#region Public Interface

		/// <summary>
		/// Property IsHighSpeed
		/// </summary>
		public bool IsHighSpeed { get; internal set; }

		#endregion // Public Interface
		#region Interface member functions

		/// <summary>Clones this instance.</summary>
		public override object Clone()
		{
			return new MemographDigitalValue(this);
		}
		#endregion
		#region Overrides
		/// <summary>
		/// Overrides the object string converter.
		/// </summary>
		/// <returns>Returns the string formatted object.</returns>
		public override string ToString()
		{
			return String.Format("{0}, IsHighSpeed: {1}", base.ToString(), IsHighSpeed);
		}

		/// <summary>
		/// Serialize object data.
		/// </summary>
		/// <param name="sw">SerializationWriter.</param>
		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				base.Serialize(sw);
				sw.Write(IsHighSpeed);
			}
			catch (SerializationException)
			{
			}
		}

		/// <summary>
		/// Deserialize object data.
		/// </summary>
		/// <param name="sr">SerializationReader.</param>
		public override void Deserialize(SerializationReader sr)
		{
			try
			{
				base.Deserialize(sr);
				IsHighSpeed = sr.ReadBoolean();
			}
			catch (SerializationException)
			{
			}
		}
		#endregion

	} // of class MemographDigitalValue

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels
