// EcographCAnalogReport.cs
//
using System;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Reports
{
	// namespace: Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC
	//
	// summary	: EcographC analog report class

	//======================================================================================================================

	#region Generell declarations

	[Serializable]
	public
		sealed
		class EcographCAnalogReport : RecorderAnalogReport
	{
		#region Construction and destruction

		/// <summary>
		/// Public parameterless constructor that adds no state of its own beyond what the base
		/// constructor sets up.
		/// </summary>
		public
			EcographCAnalogReport
			(
		)
		{
		}

		/// <summary>
		/// Private copy constructor, reachable only through Clone; all copying is done by the
		/// RecorderAnalogReport constructor.
		/// </summary>
		EcographCAnalogReport
			(
				EcographCAnalogReport		orig
			)
			: base (orig)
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
			// Returns a new report built from this one, typed as object.
			return new EcographCAnalogReport (this);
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
				// Writing is done entirely by the base; a SerializationException from it is caught
				// and not passed on.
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
				// Reading is done entirely by the base, and any SerializationException is
				// swallowed.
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
