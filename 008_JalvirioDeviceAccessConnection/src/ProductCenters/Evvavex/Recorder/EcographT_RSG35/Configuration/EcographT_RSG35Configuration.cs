// EcographT_RSG35Configuration.cs
//
//-------------------------------------------------- using directives -------------------------------------------------

using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;

using Jalvirio.Shared.Serialization;
using Jalvirio.Shared.ConfigFileAccess;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Messages;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceClientBase;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration
{
	// namespace: Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35
	//
	// summary	: EcographT_RSG35 configuration class

	//
	//======================================================================================================================

	#region Generell declarations

	[XmlRoot ("EcographT_RSG35Configuration", Namespace = XmlSerialization<EcographT_RSG35Configuration>.XmlNamespace)]
	[Serializable]
	public
		sealed
		class EcographT_RSG35Configuration: RecorderBasicConfiguration2
	{
		#region Construction and destruction

		/// <summary>
		/// Starts with empty Groups and Messages lists; Analysis stays null until it is assigned or
		/// deserialized.
		/// </summary>
		public
			EcographT_RSG35Configuration
			(
		)
		{
			Groups   = new List<EcographT_RSG35Group>();
			Messages = new List <EcographT_RSG35Message>();
		}

		/// <summary>
		/// Copy constructor behind Clone. Each group is cloned on its own, Messages gets a new list
		/// holding the same message objects as the original, and Analysis is cloned when present. A
		/// null list or Analysis in the source stays null in the copy.
		/// </summary>
		EcographT_RSG35Configuration
			(
				EcographT_RSG35Configuration orig
			)	: base (orig)
		{
			if (orig.Groups != null)
			{
				this.Groups = new List <EcographT_RSG35Group> ();
				// Group.Clone returns object, so the result is cast back to the group type before
				// it is added.
				orig.Groups.ForEach(delegate(EcographT_RSG35Group group) { this.Groups.Add(group.Clone() as EcographT_RSG35Group) ; } );
			}

			if (orig.Messages != null)
			{
				// Only the list is new here; the message objects in it are shared with the
				// original.
				this.Messages = new List <EcographT_RSG35Message> (orig.Messages);
			}

			if (orig.Analysis != null)
			{
				this.Analysis = orig.Analysis.Clone () as EcographT_RSG35Analysis;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// The setters are internal, so these members are assigned only by code in this assembly,
		/// such as the copy constructor and Deserialize.
		/// </summary>
		public
			EcographT_RSG35Analysis
			Analysis
		{
			get;
			internal set;
		}

		public
			List <EcographT_RSG35Group>
			Groups
		{
			get;
			internal set;
		}

		public
			List <EcographT_RSG35Message>
			Messages
		{
			get;
			internal set;
		}

		#endregion

		#region Internal stuff

		internal
			static
			DeviceSubTypeKeys
			GetSubType
			(
				string	programName
			)
		{
			// Null, empty and names shorter than three characters are rejected first, so reading
			// position 2 cannot go past the end of the string.
			if (!string.IsNullOrEmpty(programName) && programName.Length >= 3)
			{
				char c = programName[2];
				switch (c)
				{
					default: return DeviceSubTypeKeys.None;
				}
			}
			return DeviceSubTypeKeys.None;
		}

		#endregion
	
		#region ICloneable implementation
	
		public override
			object
			Clone
			(
		)
		{
			// Returns a new configuration through the copy constructor, with its own group list
			// and, when present, its own Analysis.
			return new EcographT_RSG35Configuration (this);
		}
	
		#endregion
	
		#region ISerializable implementation
	
		//-------------------------------------------- public methods -------------------------------------------
	
		public override
			string
			ToString
			(
		)
		{
			return string.Format("{0}, Groups: {1}", base.ToString (), Groups);
		}

		public override
			void
			Serialize
			(
				SerializationWriter		sw
			)
		{
			// Stream layout: base state, then the group list, the message list and finally
			// Analysis as an object. Deserialize reads in this order.
			try
			{
				base.Serialize (sw);
				sw.Write <EcographT_RSG35Group> (Groups);
				sw.Write <EcographT_RSG35Message> (Messages);
				sw.WriteObject (Analysis);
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
				// Reads in Serialize's order; Analysis is read with its expected type and becomes
				// null when the result is not an EcographT_RSG35Analysis.
				base.Deserialize (sr);
				Groups = sr.ReadList <EcographT_RSG35Group> () as List <EcographT_RSG35Group>;
				Messages = sr.ReadList <EcographT_RSG35Message> () as List <EcographT_RSG35Message>;
				Analysis = sr.ReadObject (typeof (EcographT_RSG35Analysis)) as EcographT_RSG35Analysis;
			}
			catch (SerializationException)
			{
			}
		}

		#endregion
	}

	#endregion
}
