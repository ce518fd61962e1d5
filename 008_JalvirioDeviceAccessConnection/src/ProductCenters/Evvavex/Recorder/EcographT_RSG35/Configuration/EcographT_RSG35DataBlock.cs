// EcographT_RSG35DataBlock.cs
//
//-------------------------------------------------- using directives -------------------------------------------------

using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Jalvirio.Shared.Serialization;
using Jalvirio.Shared.ConfigFileAccess;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration
{
	#region Generell declarations

	/// <summary>
	/// The XML root element name and its namespace, taken from XmlSerialization for this type, fix
	/// how the block appears when XmlSerializer writes it.
	/// </summary>
	[XmlRoot("EcographT_RSG35DataBlock", Namespace = XmlSerialization<EcographT_RSG35DataBlock>.XmlNamespace)]
	[Serializable]
	public
		sealed
		class EcographT_RSG35DataBlock : RecorderDataBlockBase
	{
		#region Construction and destruction

		public
			EcographT_RSG35DataBlock
			(
		)
		{
		}

		/// <summary>
		/// Creates a block at a file position; Number and FileNr both receive fileNr, so new
		/// EcographT_RSG35DataBlock(3, 512) gives Number 3, FileNr 3 and FilePos 512.
		/// </summary>
		public
			EcographT_RSG35DataBlock
			(
				uint	fileNr
			,	uint	filePos
			)
		{
			this.FilePos = filePos;
			this.Number = this.FileNr = fileNr;
		}

		/// <summary>
		/// Private copy constructor reached through Clone; the base copies its own state, then
		/// FileNr, FilePos and ControlChar are copied.
		/// </summary>
		EcographT_RSG35DataBlock
			(
				EcographT_RSG35DataBlock	orig
			)	: base (orig)
		{
			this.FileNr      = orig.FileNr;
			this.FilePos     = orig.FilePos;
			this.ControlChar = orig.ControlChar;
		}

		#endregion

		#region Properties

		public
			uint
			FileNr
		{
			get;
			internal set;
		}

		public
			uint
			FilePos
		{
			get;
			internal set;
		}

		/// <summary>
		/// Internal in both get and set, so ControlChar is not visible outside this assembly.
		/// </summary>
		internal
			byte
			ControlChar
		{
			get;
			set;
		}

		#endregion

		#region ICloneable implementation

		public override
			object
			Clone
			(
		)
		{
			// Returns a new block holding the same file number, position and control byte.
			return new EcographT_RSG35DataBlock (this);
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
				// The base writes all data; a SerializationException is caught and not passed on.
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
				// The base reads all data; a SerializationException is caught and not passed on.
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
