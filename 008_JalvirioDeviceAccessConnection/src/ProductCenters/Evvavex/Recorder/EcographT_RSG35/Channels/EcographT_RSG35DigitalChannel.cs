// EcographT_RSG35DigitalChannel.cs
//
//-------------------------------------------------- using directives -------------------------------------------------

using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Jalvirio.Shared.Serialization;
using Jalvirio.Shared.ConfigFileAccess;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Channels
{
	// namespace: Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35
	//
	// summary	: EcographT_RSG35 digital channel class

	//
	//======================================================================================================================

	#region Generell declarations

	[XmlRoot ("EcographT_RSG35DigitalChannel", Namespace = XmlSerialization<EcographT_RSG35DigitalChannel>.XmlNamespace)]
	[Serializable]
	public
		sealed
		class EcographT_RSG35DigitalChannel: RecorderDigitalChannel
	{
		#region Construction and destruction

		/// <summary>
		/// Public parameterless constructor; the class adds no fields, so its state is whatever
		/// RecorderDigitalChannel holds.
		/// </summary>
		public
			EcographT_RSG35DigitalChannel
			(
		)
		{
		}

		/// <summary>
		/// Private copy constructor, reachable only through Clone; copying is done entirely by the
		/// RecorderDigitalChannel constructor.
		/// </summary>
		EcographT_RSG35DigitalChannel
			(
				EcographT_RSG35DigitalChannel orig
			) : base (orig)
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
			// Returns a new digital channel built from this one, typed as object, so callers cast
			// it back.
			return new EcographT_RSG35DigitalChannel (this);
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
				// Writing is delegated to the base; any SerializationException is caught here and
				// the caller is not told of it.
				base.Serialize (sw);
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
				// Reading is delegated to the base; any SerializationException is caught and
				// swallowed, so the object keeps whatever state the base set before it failed.
				base.Deserialize (sr);
			}
			catch (SerializationException)
			{
			}
		}

		#endregion
	}

	#endregion
}
