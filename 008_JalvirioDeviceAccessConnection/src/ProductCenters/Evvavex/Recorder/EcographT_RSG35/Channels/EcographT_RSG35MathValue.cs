// EcographT_RSG35MathValue.cs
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
		class EcographT_RSG35MathValue : RecorderMathValue
	{
		#region Construction and destruction

		/// <summary>
		/// Adds no state of its own; all data lives in the base class.
		/// </summary>
		public
			EcographT_RSG35MathValue
			(
		)
		{
		}

		/// <summary>
		/// The copy constructor takes the base type and only passes it to the base, since this
		/// class has no fields to copy.
		/// </summary>
		EcographT_RSG35MathValue
			(
				RecorderMathValue orig
			)	: base (orig)
		{
		}

		#endregion

		#region ICloneable implementation

		public override
			object
			Clone
			(
		)
		{
			// Builds the clone as this exact type; the cast only matches the parameter type of the
			// copy constructor.
			return new EcographT_RSG35MathValue ((RecorderMathValue) this);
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
			try
			{
				// With no fields of its own, the stream layout is exactly the base's, and
				// Deserialize below mirrors it.
				base.Serialize(sw);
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
				base.Deserialize(sr);
			}
			catch (SerializationException)
			{
			}
		}

		#endregion
	}

	#endregion
}
