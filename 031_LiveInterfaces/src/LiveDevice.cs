using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class describes a device whose channel values are read live.
	/// </summary>
	public class LiveDevice : ILiveDevice
	{
		#region private member variables

		private const byte SerializationVersion = 1;
		private const int DefaultUpdateRateInMs = 1000;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveDevice"/> class.
		/// </summary>
		/// <param name="databaseId">The database id of the device.</param>
		/// <param name="type">The device type.</param>
		/// <param name="name">The name.</param>
		/// <param name="serialNumber">The serial number.</param>
		public LiveDevice(long databaseId, DeviceTypes type, string name, string serialNumber)
		{
			DatabaseId = databaseId;
			Type = type;
			Name = name ?? string.Empty;
			SerialNumber = serialNumber ?? string.Empty;
			UpdateRate = DefaultUpdateRateInMs;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveDevice"/> class.
		/// </summary>
		/// <param name="data">The serialized <c>byte</c> list.</param>
		public LiveDevice(List<byte> data)
		{
			int idx = 0;
			Initialize(data.ToArray(), ref idx);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveDevice"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveDevice(byte[] data, ref int idx)
		{
			Initialize(data, ref idx);
		}

		private LiveDevice(LiveDevice orig)
		{
			DatabaseId = orig.DatabaseId;
			Type = orig.Type;
			Name = orig.Name;
			SerialNumber = orig.SerialNumber;
			IsUTF8Supported = orig.IsUTF8Supported;
			UpdateRate = orig.UpdateRate;

			if (orig.Communication != null)
				Communication = (ILiveComSettings)orig.Communication.Clone();
		}

		private void Initialize(byte[] data, ref int idx)
		{
			idx += 1;
			DatabaseId = BitConverter.ToInt64(data, idx);
			Type = (DeviceTypes)BitConverter.ToInt32(data, idx + 8);
			IsUTF8Supported = BitConverter.ToBoolean(data, idx + 12);
			UpdateRate = BitConverter.ToInt32(data, idx + 13);
			idx += 17;

			Name = ReadString(data, ref idx);
			SerialNumber = ReadString(data, ref idx);

			LiveComType type = (LiveComType)BitConverter.ToInt32(data, idx);
			idx += 4;

			switch (type)
			{
				case LiveComType.Serial:
					Communication = new LiveSerialComSettings(data, ref idx);
					break;
				case LiveComType.Tcp:
					Communication = new LiveTcpComSettings(data, ref idx);
					break;
				case LiveComType.Usb:
					Communication = new LiveUsbComSettings(data, ref idx);
					break;
			}
		}

		private static string ReadString(byte[] data, ref int idx)
		{
			int len = BitConverter.ToInt32(data, idx);
			string text = Encoding.UTF8.GetString(data, idx + 4, len);
			idx += 4 + len;
			return text;
		}

		private static void WriteString(List<byte> destination, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
			destination.AddRange(BitConverter.GetBytes(bytes.Length));
			destination.AddRange(bytes);
		}

		#endregion

		#region ILiveDevice Members

		/// <summary>
		/// Gets the database id of the device.
		/// </summary>
		public long DatabaseId { get; private set; }

		/// <summary>
		/// Gets the unique id of the device: its database id as text.
		/// </summary>
		public string Uuid
		{
			get { return DatabaseId.ToString(CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// Gets or sets the name of the device.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets the serial number of the device.
		/// </summary>
		public string SerialNumber { get; private set; }

		/// <summary>
		/// Gets the type of the device.
		/// </summary>
		public DeviceTypes Type { get; private set; }

		/// <summary>
		/// Gets or sets the communication settings of the device.
		/// </summary>
		public ILiveComSettings Communication { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the device texts are UTF-8 encoded.
		/// </summary>
		public bool IsUTF8Supported { get; set; }

		/// <summary>
		/// Gets or sets the update rate in milliseconds.
		/// </summary>
		public int UpdateRate { get; set; }

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public object Clone()
		{
			return new LiveDevice(this);
		}

		#endregion

		#region ILiveSerializer Members

		/// <summary>
		/// Gets the object's information as <c>byte</c> list.
		/// </summary>
		public List<byte> ToBytes()
		{
			return ToBytes(new List<byte>());
		}

		/// <summary>
		/// Adds the object's information to the specified byte list.
		/// </summary>
		/// <param name="destination">The destination.</param>
		public List<byte> ToBytes(List<byte> destination)
		{
			destination.Add(SerializationVersion);
			destination.AddRange(BitConverter.GetBytes(DatabaseId));
			destination.AddRange(BitConverter.GetBytes((int)Type));
			destination.Add(Convert.ToByte(IsUTF8Supported));
			destination.AddRange(BitConverter.GetBytes(UpdateRate));
			WriteString(destination, Name);
			WriteString(destination, SerialNumber);

			LiveComType type = LiveComType.None;
			if (Communication is LiveSerialComSettings)
				type = LiveComType.Serial;
			else if (Communication is LiveTcpComSettings)
				type = LiveComType.Tcp;
			else if (Communication is LiveUsbComSettings)
				type = LiveComType.Usb;

			destination.AddRange(BitConverter.GetBytes((int)type));
			if (type != LiveComType.None)
				Communication.ToBytes(destination);

			return destination;
		}

		#endregion

		/// <summary>
		/// Two devices are equal when they have the same database id.
		/// </summary>
		public override bool Equals(object obj)
		{
			ILiveDevice other = obj as ILiveDevice;
			return other != null && other.DatabaseId == DatabaseId;
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		public override int GetHashCode()
		{
			return DatabaseId.GetHashCode();
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		public override string ToString()
		{
			return string.Format("DatabaseId: {0}, Type: {1}, Name: {2}, SerialNumber: {3}, Communication: {4}", DatabaseId, Type, Name, SerialNumber, Communication);
		}
	}
}
