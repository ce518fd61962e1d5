using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Parameter
{
	/// <summary>
	/// UTF8TagParameter implementation based on CDIParameter. This is the Tag parameter based on UTF8 encoding which is defined by device.
	/// This parameter is used on recorders since 2010.
	/// [ParameterName]			DeviceName
	/// [ValueEnum]				IDENTIFY_SITE_U64U_UTF8 (0xA000 unconfirmed.)
	/// [ValueLength Byte]		64
	/// [Value]					Device Tag
	/// [AccessMode]			RW
	/// [ProtectionLevel]		Admin
	/// </summary>
	public class UTF8TagParameter : DeviceTagParameter
	{
		/// <summary>
		/// UTF8TagParameter Constructor.
		/// </summary>
		/// <param name="communication"></param>
		public UTF8TagParameter(CDICommunicationBase communication) : base(communication) { }
		/// <summary>
		/// UTF8TagParameter Constructor.
		/// Used mainly in extended deserialization.
		/// Used in DataManager Variation Download. 
		/// </summary>
		/// <param name="value"></param>
		public UTF8TagParameter(byte[] value) : base(value) { }

		/// <summary>
		/// Gets the tag.
		/// </summary>
		/// <value>
		/// Device Tag as string
		/// </value>
		public override string Tag
		{
			get
			{
				return !IsValid ? null : Value<UTF8String>().ToString();
			}
			set
			{
				Value(value);
			}
		}
	}
}
