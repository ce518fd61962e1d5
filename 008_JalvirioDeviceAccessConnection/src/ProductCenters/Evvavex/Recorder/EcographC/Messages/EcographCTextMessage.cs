// EcographCTextMessage.cs
//
//-------------------------------------------------- using directives -------------------------------------------------

using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Jalvirio.Shared.Serialization;
using Jalvirio.Shared.ConfigFileAccess;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Messages
{
	// namespace: Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC
	//
	// summary	: EcographC Text message class

	//
	//======================================================================================================================

	#region Generell declarations

	[XmlRoot("EcographCTextMessage", Namespace = XmlSerialization<EcographCTextMessage>.XmlNamespace)]
	[Serializable]
	public
		sealed
		class EcographCTextMessage : RecorderTextMessage
	{
		#region Construction and destruction

		/// <summary>
		/// Parameterless constructor leaves Reserve null and both numbers at zero until Deserialize
		/// or code in this assembly assigns them; the XML serialization named by the XmlRoot
		/// attribute needs a public parameterless constructor.
		/// </summary>
		public
			EcographCTextMessage
			(
		)
		{
		}

		/// <summary>
		/// Copy constructor behind Clone: the base constructor copies the inherited text-message
		/// state first, then the three fields of this class are copied. Reserve is a string, so
		/// sharing its reference is enough.
		/// </summary>
		EcographCTextMessage
			(
				EcographCTextMessage	orig
			)	: base (orig)
		{
			this.Reserve = orig.Reserve;
			this.InternalNumber = orig.InternalNumber;
			this.ChannelNr = orig.ChannelNr;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The setter is internal, so code outside this assembly can only read the value; the same
		/// holds for the two numbers below.
		/// </summary>
		public
			string
			Reserve
		{
			get;
			internal set;
		}

		public
			int
			InternalNumber
		{
			get;
			internal set;
		}

		public
			int
			ChannelNr
		{
			get;
			internal set;
		}

		#endregion

		#region ICloneable implementation
	
		/// <summary>
		/// Builds the copy through the private copy constructor, so the result keeps this exact
		/// type and carries both base and derived fields.
		/// </summary>
		public override
			object
			Clone
			(
		)
		{
			return new EcographCTextMessage (this);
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
			// The base state is written first, then Reserve, InternalNumber and ChannelNr in that
			// order as string, int, int. Deserialize reads by position, so a new field has to go
			// in the same place and with the same type in both methods.
			try
			{
				base.Serialize (sw);
				sw.Write (this.Reserve);
				sw.Write (this.InternalNumber);
				sw.Write (this.ChannelNr);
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
				// Mirrors Serialize: base state first, then the three fields in the order and with
				// the types they were written.
				base.Deserialize (sr);
				this.Reserve = sr.ReadString ();
				this.InternalNumber = sr.ReadInt32 ();
				this.ChannelNr = sr.ReadInt32 ();
			}
			catch (SerializationException)
			{
			}
		}
	
		#endregion
	}

	#endregion
}
