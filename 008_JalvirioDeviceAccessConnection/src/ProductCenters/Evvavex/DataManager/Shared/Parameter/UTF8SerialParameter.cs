using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Parameter
{

	/// <summary>
	/// UTF8SerialParameter implementation based on CDIParameter. This is the Serialnumber parameter based on UTF8 encoding which is defined by device.
	/// This parameter is used on recorders since 2010.
	/// [ParameterName]			DeviceSerial
	/// [ValueEnum]				SERIAL_NUMBER_TXT_UTF8 (0xFE00 unconfirmed.)
	/// [ValueLength Byte]		39
	/// [Value]					Device Serial
	/// [AccessMode]			RO
	/// [ProtectionLevel]		Admin
	/// </summary>
	public sealed class UTF8SerialParameter : DeviceSerialParameter
	{
		/// <summary>
		/// UTF8SerialParameter Constructor.
		/// </summary>
		/// <param name="communication"></param>
		public UTF8SerialParameter(CDICommunicationBase communication) : base(communication) {}
		/// <summary>
		/// UTF8SerialParameter Constructor.
		/// Used mainly in extended deserialization.
		/// Used in DataManager Variation Download. 
		/// </summary>
		/// <param name="value"></param>
		public UTF8SerialParameter(byte[] value) : base(value) { }

		/// <summary>
		/// Gets the serial.
		/// </summary>
		/// <value>
		/// The serial number as string.
		/// </value>
		public override string Serial
		{
			get
			{
				return !IsValid ? null : Value<UTF8String>().ToString();
			}
		}
	}
}
