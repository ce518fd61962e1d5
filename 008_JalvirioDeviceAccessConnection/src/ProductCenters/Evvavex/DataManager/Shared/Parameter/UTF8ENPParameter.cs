using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Parameter
{
	/// <summary>
	/// UTF8ENPParameter implementation based on CDIParameter. This is the device name parameter based on UTF8 encoding which is defined by device.
	/// This parameter is used on recorders since 2010.
	/// [ParameterName]			DeviceName
	/// [ValueEnum]				DEVICENAME/PRODUCTION_DATA_U64S_UTF8 (0xFE00 unconfirmed.)
	/// [ValueLength Byte]		57
	/// [Value]					Device Name
	/// [AccessMode]			RO
	/// [ProtectionLevel]		Admin
	/// </summary>
	public sealed class UTF8ENPParameter : DeviceENPParameter
	{
		/// <summary>
		/// UTF8ENPParameter Constructor.
		/// </summary>
		/// <param name="communication"></param>
		public UTF8ENPParameter(CDICommunicationBase communication) : base(communication) {}
		/// <summary>
		/// UTF8ENPParameter Constructor.
		/// Used mainly in extended deserialization.
		/// Used in DataManager Variation Download. 
		/// </summary>
		/// <param name="value"></param>
		public UTF8ENPParameter(byte[] value) : base(value) { }

		/// <summary>
		/// Gets the device name.
		/// </summary>
		/// <value>
		/// The device name as string.
		/// </value>
		public override string DeviceName
		{
			get
			{
				return !IsValid ? null : Value<UTF8String>().ToString();
			}
		}
	}
}
