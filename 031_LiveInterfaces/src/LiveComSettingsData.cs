using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class contains the new communication settings of a device.
	/// </summary>
	public class LiveComSettingsData : ILiveSerializer
	{
		#region private member variables

		private const byte SerializationVersion = 1;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveComSettingsData" /> class.
		/// </summary>
		/// <param name="deviceId">The <see cref="ILiveDevice.DatabaseId" /> of the device.</param>
		/// <param name="newSettings">The new communication settings.</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		public LiveComSettingsData(long deviceId, ILiveComSettings newSettings)
		{
			if (newSettings == null)
			{
				throw new System.ArgumentNullException("newSettings");
			}

			DeviceId = deviceId;
			Settings = (ILiveComSettings)newSettings.Clone();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveComSettingsData" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveComSettingsData(byte[] data, ref int idx)
		{
			Initialize(data, ref idx);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveComSettingsData" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		public LiveComSettingsData(List<byte> data)
		{
			int idx = 0;
			Initialize(data.ToArray(), ref idx);
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="LiveComSettingsData"/> class from being created.
		/// </summary>
		/// <param name="orig">The original.</param>
		private LiveComSettingsData(LiveComSettingsData orig)
		{
			if (orig.Settings != null)
				Settings = (ILiveComSettings)orig.Settings.Clone();

			DeviceId = orig.DeviceId;
		}

		private void Initialize(byte[] data, ref int idx)
		{
			idx += 1;
			DeviceId = System.BitConverter.ToInt64(data, idx);
			idx += 8;
			LiveComType type = (LiveComType)System.BitConverter.ToInt32(data, idx);
			idx += 4;

			switch (type)
			{
				case LiveComType.Serial:
					Settings = new LiveSerialComSettings(data, ref idx);
					break;
				case LiveComType.Tcp:
					Settings = new LiveTcpComSettings(data, ref idx);
					break;
				case LiveComType.Usb:
					Settings = new LiveUsbComSettings(data, ref idx);
					break;
			}
		}

		#endregion

		#region ILiveComSettingsData Members

		/// <summary>
		/// Gets the id of the device.
		/// </summary>
		public long DeviceId
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the new communication settings.
		/// </summary>
		public ILiveComSettings Settings
		{
			get;
			private set;
		}

		/// <summary>
		/// Creates a cloned instance of this object.
		/// </summary>
		public object Clone()
		{
			return new LiveComSettingsData(this);
		}

		/// <summary>
		/// Gets the object's information as byte list.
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
			destination.AddRange(BitConverter.GetBytes(DeviceId));

			if (Settings == null)
			{
				destination.AddRange(BitConverter.GetBytes((Int32)LiveComType.None));

				return destination;
			}

			if (Settings is LiveSerialComSettings)
			{
				destination.AddRange(BitConverter.GetBytes((Int32)LiveComType.Serial));
			}
			if (Settings is LiveTcpComSettings)
			{
				destination.AddRange(BitConverter.GetBytes((Int32)LiveComType.Tcp));
			}
			if (Settings is LiveUsbComSettings)
			{
				destination.AddRange(BitConverter.GetBytes((Int32)LiveComType.Usb));
			}

			Settings.ToBytes(destination);

			return destination;
		}
		#endregion
	}
}
