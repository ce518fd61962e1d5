// EcographT_RSG35MathChannel.cs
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
	// summary	: EcographT_RSG35 math channel channel class

	//
	//======================================================================================================================

	#region Generell declarations

	[XmlRoot ("EcographT_RSG35MathChannel", Namespace = XmlSerialization<EcographT_RSG35MathChannel>.XmlNamespace)]

	[Serializable]
	public
		sealed
		class EcographT_RSG35MathChannel : RecorderMathChannel
	{
		#region Construction and destruction

		/// <summary>
		/// Parameterless constructor leaves Input at its enum's zero value until Deserialize or
		/// code in this assembly sets it.
		/// </summary>
		public
			EcographT_RSG35MathChannel
			(
		)
		{
		}

		/// <summary>
		/// Copy constructor behind Clone: the base copies the inherited math-channel state, then
		/// Input is copied as a plain enum value.
		/// </summary>
		EcographT_RSG35MathChannel
			(
				EcographT_RSG35MathChannel orig
			)	: base (orig)
		{
			this.Input = orig.Input;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The setter is internal, so only code in this assembly assigns Input.
		/// </summary>
		public
			MathChannelInput
			Input
		{
			get;
			internal set;
		}

		#endregion

		#region ICloneable implementation

		/// <summary>
		/// Returns a new object of this exact type through the copy constructor.
		/// </summary>
		public override
			object
			Clone
			(
		)
		{
			return new EcographT_RSG35MathChannel (this);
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
			// The base state is written first, then Input as an int; Deserialize reads in this
			// order.
			try
			{
				base.Serialize(sw);
				sw.Write((int)this.Input);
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
				// Casts the stored int back to MathChannelInput, so renumbering enum members
				// changes what stored data means.
				this.Input = (MathChannelInput)sr.ReadInt32();
			}
			catch (SerializationException)
			{
			}
		}

		#endregion
	}

	#endregion
}
