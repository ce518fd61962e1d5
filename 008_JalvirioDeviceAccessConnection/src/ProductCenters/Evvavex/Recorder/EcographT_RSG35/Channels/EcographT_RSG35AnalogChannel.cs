// EcographT_RSG35AnalogChannel.cs
//
//-------------------------------------------------- using directives -------------------------------------------------

using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Jalvirio.Shared.Serialization;
using Jalvirio.Shared.ConfigFileAccess;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceClientBase;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Channels
{
	// namespace: Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35
	//
	// summary	: EcographT_RSG35 analog channel class

	//
	//======================================================================================================================

	#region Generell declarations

	[XmlRoot ("EcographT_RSG35AnalogChannel", Namespace = XmlSerialization<EcographT_RSG35AnalogChannel>.XmlNamespace)]
	[Serializable]
	public
		sealed
		class EcographT_RSG35AnalogChannel : RecorderAnalogChannel
	{
		#region Construction and destruction

		/// <summary>
		/// Parameterless constructor leaves MwTyp at its enum's zero value until Deserialize or
		/// code in this assembly sets it.
		/// </summary>
		public
			EcographT_RSG35AnalogChannel
			(
		)
		{
		}

		/// <summary>
		/// Copy constructor behind Clone: the base copies the inherited analog-channel state, then
		/// MwTyp is copied as a plain enum value.
		/// </summary>
		EcographT_RSG35AnalogChannel
			(
				EcographT_RSG35AnalogChannel orig
			) : base (orig)
		{
			this.MwTyp = orig.MwTyp;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The setter is internal, so outside this assembly MwTyp is read-only.
		/// </summary>
		public
			AnalogMwTyp
			MwTyp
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
			return new EcographT_RSG35AnalogChannel (this);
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
			// The base state goes first and MwTyp follows as an int; Deserialize depends on this
			// order.
			try
			{
				base.Serialize(sw);
				sw.Write((int)this.MwTyp);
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
				// Reads the int written by Serialize and casts it back to the enum, so renumbering
				// enum members changes what stored data means.
				this.MwTyp = (AnalogMwTyp)sr.ReadInt32();
			}
			catch (SerializationException)
			{
			}
		}

		#endregion
	}

	#endregion
}
