// EcographT_RSG35Client.cs
//
//-------------------------------------------------- using directives -------------------------------------------------

using System;


using Jalvirio.DeviceAccess.Communication;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceClientBase;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.Shared.Serialization;
using System.IO.Ports;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35
{
	// namespace: Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35
	//
	// summary	: EcographT_RSG35 client class

	//
	//======================================================================================================================

	#region Generell declarations

	public sealed class EcographT_RSG35Client : RecorderClientBase3
	{
		#region Construction and destruction

		public
			EcographT_RSG35Client
			(
				IDeviceCommunication	communication
		)
			: base (communication)
		{
		}

		public
			EcographT_RSG35Client
			(
				string	name
		)
			: base (name)
		{
		}

		/// <summary>
		/// Chains to the name constructor with an empty string.
		/// </summary>
		public
			EcographT_RSG35Client
			(
		)
			: this("")
		{
		}

		/// <summary>
		/// The finalizer calls Dispose, so an instance that was never disposed explicitly is still
		/// disposed when the garbage collector finalizes it.
		/// </summary>
		~EcographT_RSG35Client
			(
		)
		{
			Dispose();
		}

		#endregion

		#region public methods

		public override
			DeviceTypeKeys
			DeviceKey
		{
			get
			{
				return DeviceTypeKeys.EcographT_RSG35;
			}
		}

		protected override
			bool
			IsDeviceSupported
			(
				string	moduleId,
				Version	version
			)
		{
			try
			{
				// A null or empty module id is rejected before parsing, since Enum.Parse would
				// throw on it.
				if(string.IsNullOrEmpty(moduleId))
				{	return false; }

				// Enum.Parse is case-sensitive and throws on unknown names; that exception is
				// caught below and turned into false, so only an exact member name is accepted as
				// a name.
				CDIModuleIds cdiModuleId = (CDIModuleIds)Enum.Parse(typeof(CDIModuleIds), moduleId);

				// A numeric string also parses, to that underlying value, and passes only if it
				// equals the value of CDIModuleIds.EcographT_RSG35.
				return (cdiModuleId == CDIModuleIds.EcographT_RSG35);
			}
			catch (Exception)
			{	return false; }
		}

		#endregion

		#region private fields

		EcographT_RSG35StorageInterpreter
			mStorageInterpreter;
		
		protected override
			IMassStorageInterpreter
			StorageInterpreter
		{
			// The interpreter is created on the first get and the same instance is returned on
			// every later get.
			get
			{	return mStorageInterpreter != null ? mStorageInterpreter : mStorageInterpreter = new EcographT_RSG35StorageInterpreter();
			}
		}


		/// <summary>
		/// Because the class is sealed and StorageInterpreter always yields an
		/// EcographT_RSG35StorageInterpreter, this cast returns that cached instance.
		/// </summary>
		EcographT_RSG35StorageInterpreter
			MassStorageInterpreter
		{
			get
			{ return this.StorageInterpreter as EcographT_RSG35StorageInterpreter;
			}
		}

		public override
			SerialPort
			SerialDefaultPort
		{
			get
			{
				// Every get returns a new, unopened SerialPort on COM1 at 115200 baud, 8 data
				// bits, no parity, one stop bit and a 500 ms read timeout; changes to one instance
				// do not carry over to the next, and the caller owns each instance.
				return new SerialPort()
				{
					PortName = "COM1",
					BaudRate = 115200,
					DataBits = 8,
					ReadTimeout = 500,
					Parity = Parity.None,
					StopBits = StopBits.One
				};
			}
		}

		//can the mass storage be read while the device is in online mode?
		public override bool IsOnlineMassStorageReadAllowed { get { return true; } }
		
		#endregion
	}

	#endregion
}
