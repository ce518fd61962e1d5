// EcographCDigitalReport.cs
//
using System;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Reports
{
	// namespace: Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC
	//
	// summary	: EcographC digital report class	

	//======================================================================================================================

	#region Generell declarations

	[Serializable]
	public
		sealed
		class EcographCDigitalReport: RecorderDigitalReport
	{
		#region Construction and destruction

		/// <summary>
		/// Public parameterless constructor; this class adds no fields, so all state comes from
		/// RecorderDigitalReport.
		/// </summary>
		public
			EcographCDigitalReport
			(
		)
		{
		}

		/// <summary>
		/// Private copy constructor used only by Clone; the RecorderDigitalReport constructor
		/// copies all the state.
		/// </summary>
		EcographCDigitalReport
			(
				EcographCDigitalReport orig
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
			// Returns a new instance built from this one, typed as object, so callers must cast
			// it.
			return new EcographCDigitalReport (this);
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
				// The base writes everything; a SerializationException it throws is caught here
				// and the call returns normally.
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
				// The base reads everything; a SerializationException is caught and ignored,
				// leaving whatever state was read before it.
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
