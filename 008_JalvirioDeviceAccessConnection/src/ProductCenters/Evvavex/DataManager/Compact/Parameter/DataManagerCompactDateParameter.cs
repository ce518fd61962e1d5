using System;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Parameter
{
	/// <summary>
	/// DataManager compact Date Parameter Implementation based on CDIParameter.
	/// [ParameterName]			Date
	/// [ValueEnum]				DATE_JJJJMMTT_00 (0x01)
	/// [ValueLength Byte]		6
	/// [Value]					Year, Month, Day (6 Byte)
	/// [AccessMode]			RO
	/// [ProtectionLevel]		Admin
	/// </summary>
	public sealed class DataManagerCompactDateParameter : DeviceParameterBase
	{
		private readonly DateTime MinDateTime = new DateTime(1800, 01, 01, 0, 0, 0);

		/// <summary>
		/// DataManagerCompactDateParameter Constructor.
		/// Used in deserialization.
		/// </summary>
		/// <param name="communication"></param>
		public DataManagerCompactDateParameter(CDICommunicationBase communication) : base(communication, Info){}
		/// <summary>
		/// DataManagerCompactDateParameter Constructor.
		/// Used for Date reset if supported.
		/// </summary>
		/// <param name="communication"></param>
		/// <param name="date"></param>
		public DataManagerCompactDateParameter(CDICommunicationBase communication, DateTime date)
			: base(communication, Info, false)
		{
			Date = date;
		}
		/// <summary>
		/// DataManagerCompactDateParameter Constructor.
		/// Used mainly in extended deserialization.
		/// Used in DataManager Variation Download.
		/// </summary>
		/// <param name="value"></param>
		public DataManagerCompactDateParameter(byte[] value)
			: base(value)
		{
		}

		/// <summary>
		/// Write parameter to device.
		/// </summary>
		/// <exception cref="System.NullReferenceException"></exception>
		/// <exception cref="DeviceCommunicationException"></exception>
		public override void Write()
		{
			if (value == null || Communication == null)
				throw new NullReferenceException("DataManagerCompactDateParameter.Write Error. Value or Communication is null.");
			
			((CDICommunicationBase)Communication).Write(Info, value);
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
				if(!base.IsValid || value.Length < 6) return false;
				if(BitConverter.ToUInt16(value, 0) < MinDateTime.Year || BitConverter.ToUInt16(value, 0) > DateTime.MaxValue.Year) return false;
				if (BitConverter.ToUInt16(value, 2) < MinDateTime.Month || BitConverter.ToUInt16(value, 2) > 12) return false;
				return BitConverter.ToUInt16(value, 4) >= MinDateTime.Day && BitConverter.ToUInt16(value, 4) <= DateTime.DaysInMonth(BitConverter.ToUInt16(value, 0), BitConverter.ToUInt16(value, 2));
			}
		}
		/// <summary>
		/// Gets the date.
		/// </summary>
		/// <value>
		/// The date.
		/// </value>
		public DateTime Date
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
		/// <returns></returns>
		protected override T Value<T>()
		{
			if(typeof(T) == typeof(DateTime))
			{
				var year = BitConverter.ToUInt16(value, 0);
				var month = BitConverter.ToUInt16(value, 2);
				var day = BitConverter.ToUInt16(value, 4);
				return (T)((object)new DateTime(year, month, day, 0, 0, 0));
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
				b.AddRange(BitConverter.GetBytes((Int16)date.Year));
				b.AddRange(BitConverter.GetBytes((Int16)date.Month));
				b.AddRange(BitConverter.GetBytes((Int16)date.Day));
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
					BlockId = 12,
					Instance = 0,
					ParamId = 1
				};
			}
		}
	}
}
