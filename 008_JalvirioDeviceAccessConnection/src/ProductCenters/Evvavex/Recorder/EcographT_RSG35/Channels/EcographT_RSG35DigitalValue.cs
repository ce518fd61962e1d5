// EcographT_RSG35DigitalValue.cs
//
//-------------------------------------------------- using directives -------------------------------------------------

using System;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Channels
{
	#region Generell declarations

	[Serializable]
	public
		sealed
		class EcographT_RSG35DigitalValue : RecorderDigitalValue
	{
		#region Construction and destruction

		/// <summary>
		/// Parameterless constructor leaves IsHighSpeed false until Deserialize or code in this
		/// assembly sets it.
		/// </summary>
		public
			EcographT_RSG35DigitalValue
			(
		)
		{
		}

		/// <summary>
		/// Copy constructor behind Clone: the base copies the inherited digital-value state, then
		/// IsHighSpeed is copied.
		/// </summary>
		EcographT_RSG35DigitalValue
			(
				EcographT_RSG35DigitalValue orig
			)
			: base (orig)
		{
			this.IsHighSpeed = orig.IsHighSpeed;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The setter is internal, so outside this assembly the flag is read-only.
		/// </summary>
		public
			bool
			IsHighSpeed
		{
			get;
			internal set;
		}

		#endregion

		#region ICloneable implementation

		/// <summary>
		/// Returns a new instance of this exact type through the copy constructor.
		/// </summary>
		public override
			object
			Clone
			(
		)
		{
			return new EcographT_RSG35DigitalValue (this);
		}

		#endregion

		#region ISerializable implementation

		//-------------------------------------------- public methods -------------------------------------------

		public override
			void
			Serialize
			(
				SerializationWriter		sw
			)
		{
			// The base state comes first, then IsHighSpeed as a boolean; Deserialize reads them in
			// that order.
			try
			{
				base.Serialize(sw);
				sw.Write(this.IsHighSpeed);
			}
			catch (SerializationException)
			{
			}
		}

		public override
			void
			Deserialize
			(
				SerializationReader		sr
			)
		{
			try
			{
				// Mirrors Serialize: base state first, then the boolean.
				base.Deserialize (sr);
				this.IsHighSpeed = sr.ReadBoolean();
			}
			catch (SerializationException)
			{
			}
		}

		#endregion
	}

	#endregion
}
