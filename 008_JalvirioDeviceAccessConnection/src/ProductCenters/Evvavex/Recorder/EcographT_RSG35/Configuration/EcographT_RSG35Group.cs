// EcographT_RSG35Group.cs
//
//-------------------------------------------------- using directives -------------------------------------------------

using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;

using Jalvirio.Shared.Serialization;
using Jalvirio.Shared.ConfigFileAccess;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration
{
	#region Generell declarations

	[XmlRoot("EcographT_RSG35Group", Namespace = XmlSerialization<EcographT_RSG35Group>.XmlNamespace)]
	[Serializable]
	public
		sealed
		class EcographT_RSG35Group : RecorderGroupBase
	{
		#region Construction and destruction

		/// <summary>
		/// Creates both lists empty so they can be filled without a null check; BatchKey starts at
		/// zero.
		/// </summary>
		public
			EcographT_RSG35Group
			(
		)
		{
			this.Batches = new List<ushort> ();
			this.InternChannelNumbers = new List<short>();
		}

		/// <summary>
		/// Copy constructor behind Clone: the base copies the inherited group state, then both
		/// lists are built anew from the source's elements and BatchKey is copied.
		/// </summary>
		EcographT_RSG35Group
			(
				EcographT_RSG35Group orig
			)
			: base (orig)
		{
			// as the `orig' pointers can be `null', handle construction of the back pointers separately but similar:
			this.Batches = new List<ushort>();
			// A null source list leaves an empty list here, so the copy never has a null Batches
			// or InternChannelNumbers.
			if (orig.Batches != null)
			{
				this.Batches.AddRange(orig.Batches);
			}

			this.InternChannelNumbers = new List<short> ();
			if (orig.InternChannelNumbers != null)
			{
				this.InternChannelNumbers.AddRange (orig.InternChannelNumbers);
			}

			this.BatchKey = orig.BatchKey;
		}

		#endregion

		#region Properties

		public
			List <ushort>
			Batches
		{
			get;
			internal set;
		}

		/// <summary>
		/// Internal with an internal setter, unlike Batches, so it is hidden from code outside this
		/// assembly.
		/// </summary>
		internal
			List <short>
			InternChannelNumbers
		{
			get;
			set;
		}

		/// <summary>
		/// Internal with an internal setter, so code outside this assembly can't see it.
		/// </summary>
		internal
			ushort
			BatchKey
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
			// Returns a new group that owns its own lists, built through the copy constructor.
			return new EcographT_RSG35Group (this);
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
			// The base state is written first, then Batches, InternChannelNumbers and BatchKey;
			// the order and types must match Deserialize.
			try
			{
				base.Serialize (sw);
				sw.Write (Batches);
				sw.Write (InternChannelNumbers);
				sw.Write (BatchKey);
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
				base.Deserialize (sr);
				Batches = sr.ReadList <ushort> () as List <ushort>;
				InternChannelNumbers = sr.ReadList <short> () as List <short>;
				// BatchKey is written as a ushort and read back with ReadUInt16, so the two must
				// keep the same width.
				BatchKey = sr.ReadUInt16 ();
			}
			catch (SerializationException)
			{
			}
		}

		#endregion
	}

	#endregion
}
