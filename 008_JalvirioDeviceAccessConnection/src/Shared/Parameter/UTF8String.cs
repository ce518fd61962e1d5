/*
 * Holds a string that can only be read through ToString, which returns null when no value was
 * given.
 */
namespace Jalvirio.DeviceAccess.Connection.Shared.Parameter
{
	public class UTF8String
	{
		public UTF8String()
		{
		}

		public UTF8String(string value)
		{
			Value = value;
		}

		private string Value { get; set; }

		public override string ToString()
		{
			return Value;
		}
	}
}
