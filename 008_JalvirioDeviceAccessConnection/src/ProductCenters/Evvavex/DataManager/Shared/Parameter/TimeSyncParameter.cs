using System;
using System.Globalization;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Resources;
using System.Collections.Generic;
using System.Text;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Parameter
{
	/// <summary>
	/// DataManager Time Sync parameter implementation based on CDIParameter.
	/// [ParameterName]			TimeSync
	/// [ValueEnum]				VAR_TIME_SYNC (0x2328)
	/// [ValueLength Byte]		14
	/// [Value]					YYYYMMDDHHMMSS
	/// [AccessMode]			RW
	/// [ProtectionLevel]		Admin
	/// </summary>
	public sealed class TimeSyncParameter : DeviceParameterBase
	{
		private const string TimeFormat = "yyyyMMddHHmmss";
		private readonly DateTime MinDateTime = new DateTime(1800, 01, 01, 0, 0, 0);

		/// <summary>
		/// TimeSyncParameter Constructor.
		/// </summary>
		/// <param name="communication"></param>
		public TimeSyncParameter(CDICommunicationBase communication) : base(communication, Info){}
		/// <summary>
		/// TimeSyncParameter Constructor.
		/// </summary>
		public TimeSyncParameter(CDICommunicationBase communication, DateTime dateTime) : base(communication, Info, false)
		{
			Time = dateTime;
		}
		/// <summary>
		/// TimeSyncParameter Constructor.
		/// Used mainly in extended deserialization.
		/// Used in DataManager Variation Download.
		/// </summary>
		/// <param name="value"></param>
		public TimeSyncParameter(byte[] value) : base(value) { }

		/// <summary>
		/// Write parameter to device.
		/// If DateTime is not valid, write actual time (UTC) to device.
		/// </summary>
		/// <exception cref="System.NullReferenceException"></exception>
		/// <exception cref="DeviceCommunicationException"></exception>
		public override void Write()
		{
			try
			{
				if (Communication == null)
					throw new NullReferenceException("TimeSyncParameter.Write Error. Value or Communication is null.");
				if (!IsValid) Time = DateTime.UtcNow;
				Communication.Write(Info, value);
			}
			catch (DeviceCommunicationException ex)
			{
				if (ex.DeviceError == 0xA1)
				{
					throw new DeviceClientException(DeviceAccessCodes.DeviceParameterNotSupported, 
						DeviceAccessCatgories.Device, string.Format("{0}{1}",Strings.ParameterId, Info.ParamId));
				}
				throw;					
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </value>
		public override bool IsValid
		{
			get
			{
				bool isValid;
				try
				{
					isValid = base.IsValid && Value < DateTime>().CompareTo(MinDateTime) > 0;
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "TimeSyncParameter IsValid Error.");
					isValid = false;
				}
				return isValid;
			}
		}
		/// <summary>
		/// Gets the time.
		/// </summary>
		/// <value>
		/// The time.
		/// </value>
		public DateTime Time
		{
			get
			{
				if(!IsValid) return MinDateTime;
				return Value<DateTime>();
			}
			private set
			{
				Value(value);
			}
		}
		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <returns>T</returns>
		/// <exception cref="System.ArgumentException"></exception>
		protected override T Value<T>()
		{
			if(typeof(T) == typeof(DateTime))
			{
				try
				{
					if (value.Length > 0)
					{
						var time = DateTime.ParseExact(Encoding.ASCII.GetString(value), TimeFormat, CultureInfo.InvariantCulture);
						return (T)((object)time);
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "TimeSyncParameter Value<T> Error.");
				}
			}
			return base.Value<T>();
		}

		/// <summary>
		/// Values the specified value.
		/// </summary>
		/// <param name="val">The value.</param>
		/// <exception cref="System.ArgumentException"></exception>
		protected override void Value<T>(T val)
		{
			if (typeof(T) == typeof(DateTime))
			{
				var b = new List<byte>();
				var date = (DateTime)Convert.ChangeType(val, typeof(DateTime));
				var dateString = date.ToString(TimeFormat, CultureInfo.InvariantCulture);
				b.AddRange(Encoding.ASCII.GetBytes(dateString));
				value = b.ToArray();
				return;
			}
			base.Value(val);
		}
		/// <summary>
		/// Gets the info.
		/// </summary>
		/// <value>
		/// The info.
		/// </value>
		public static CDIParameterInfo Info
		{
			get
			{
				return new CDIParameterInfo
				       	{
							ArrayId = 0, 
							BlockId = 0, 
							Instance = 0, 
							ParamId = 0x2328
				       	};
			}
		}
	}
}
