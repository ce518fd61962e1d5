using System.Collections.Generic;
using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class represents the result after an channel scan.
	/// </summary>
	public class LiveChannelFoundData : ILiveSerializer
	{
		#region private member variables

		private const byte SerializationVersion = 1;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannelFoundData"/> class.
		/// </summary>
		/// <param name="deviceId">The <see cref="ILiveDevice.DatabaseId" /> of the device.</param>
		/// <param name="channel">A found channel.</param>
		/// <param name="progress">The current scan progress.</param>
		/// <param name="isCanceled">A value indicating whether the scan was canceled.</param>
		public LiveChannelFoundData(long deviceId, ILiveChannel channel, float progress, bool isCanceled)
		{
			this.DeviceId = deviceId;
			this.Channel = channel;
			this.Progress = progress;
			this.IsCanceled = isCanceled;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannelFoundData"/> class.
		/// </summary>
		/// <param name="data">The serialized <c>byte</c> array with all information of the channel object.</param>
		public LiveChannelFoundData(List<byte> data)
		{
			int idx = 0;
			Initialize(data.ToArray(), ref idx);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannelFoundData"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveChannelFoundData(byte[] data, ref int idx)
		{
			Initialize(data, ref idx);
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="LiveChannelFoundData"/> class from being created.
		/// </summary>
		/// <param name="orig">The original.</param>
		private LiveChannelFoundData(LiveChannelFoundData orig)
		{
			if (orig.Channel != null)
				Channel = (ILiveChannel)orig.Channel.Clone();

			DeviceId = orig.DeviceId;
			IsCanceled = orig.IsCanceled;
			Progress = orig.Progress;
		}

		private void Initialize(byte[] data, ref int idx)
		{
			idx += 1;

			DeviceId = System.BitConverter.ToInt64(data, idx);
			idx += 8;

			var isNotNull = System.BitConverter.ToBoolean(data, idx);
			idx += 1;
			if (isNotNull)
			{
				Channel = new LiveChannel(data, ref idx);
			}

			Progress = System.BitConverter.ToSingle(data, idx);
			idx += 4;
			IsCanceled = System.BitConverter.ToBoolean(data, idx);
			idx += 1;
		}

		#endregion

		#region ILiveChannelFoundData Members

		/// <summary>
		/// Gets the id of the device.
		/// </summary>
		public long DeviceId
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the found channel.
		/// </summary>
		public ILiveChannel Channel
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the progress information.
		/// </summary>
		public float Progress
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether the scan was canceled.
		/// </summary>
		public bool IsCanceled
		{
			get;
			private set;
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public object Clone()
		{
			return new LiveChannelFoundData(this);
		}

		#endregion

		#region ILiveSerializer Members

		/// <summary>
		/// Gets the object's information as <see cref="Byte"/> array.
		/// </summary>
		/// <returns></returns>
		public List<byte> ToBytes()
		{
			return ToBytes(new List<byte>());
		}

		/// <summary>
		/// Gets the object's information as <see cref="Byte"/> array and adds it to the end of the specified <c>byte</c> list.
		/// </summary>
		/// <param name="destination">The destination.</param>
		public List<byte> ToBytes(List<byte> destination)
		{
			destination.Add(SerializationVersion);
			destination.AddRange(BitConverter.GetBytes(DeviceId));
			destination.Add(Convert.ToByte(Channel != null));
			if (Channel != null)
			{
				Channel.ToBytes(destination);
			}
			destination.AddRange(BitConverter.GetBytes(Progress));
			destination.Add(Convert.ToByte(IsCanceled));

			return destination;
		}
		#endregion

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format("DeviceId: {0}, Channel: {1}, Progress: {2}, IsCanceled: {3}", DeviceId, Channel, Progress, IsCanceled);
		}
	}
}
