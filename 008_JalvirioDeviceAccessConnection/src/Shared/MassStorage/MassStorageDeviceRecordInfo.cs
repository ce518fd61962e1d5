using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
	/// <summary>
	/// Die MassStorageDeviceRecordInfo Klasse haelt alle wichtigen Informationen, die fuer SampleData-Reader bzw.
	/// fuer Data- Storage-Browser relevant sind, damit diese einen richtigen DataReader instanzieieren bzw. Records
	/// als Liste anzeigen koennen
	/// </summary>
	public sealed class MassStorageDeviceRecordInfo : ICloneable, IFastSerializer
	{
		public MassStorageDeviceRecordInfo()
		{
			RecordFiles = new List<string>();
			RecordBegin = new DateTime(1800, 1, 1);
			RecordEnd = new DateTime(1800, 1, 1);
			Quality = DeviceRecordData.MassStorageQuality.Ok;
			ErrorText = DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.NoError);
		}

		private MassStorageDeviceRecordInfo(MassStorageDeviceRecordInfo orig)
		{
			RecordBegin = orig.RecordBegin;
			RecordEnd = orig.RecordEnd;
			RecordFiles = new List<string>();
			if (orig.RecordFiles != null)
			{
				RecordFiles.AddRange(orig.RecordFiles);
			}
			Quality = orig.Quality;
			DeviceClient = orig.DeviceClient;
			DeviceConfiguration = orig.DeviceConfiguration;
			ErrorText = orig.ErrorText;
		}

		#region ICloneable Members

		public object Clone()
		{
			return new MassStorageDeviceRecordInfo(this);
		}

		#endregion

		/// <summary>
		/// Liste mit den im Dir gefundenen Record-Files (mit absolutem Namen)
		/// </summary>
		public List<string> RecordFiles
		{
			get;
			internal set;
		}

		/// <summary>
		/// Startzeit des Records (wann wurde laut Record-Daten gestartet)
		/// </summary>
		public DateTime RecordBegin
		{
			get;
			internal set;
		}

		/// <summary>
		/// Endzeit des Records (wann wurde gestoppt laut Record-Daten)
		/// </summary>
		public DateTime RecordEnd
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gerätekonfiguration
		/// </summary>
		public IDeviceConfiguration DeviceConfiguration
		{
			get;
			internal set;
		}

		/// <summary>
		/// GerätereaderType
		/// </summary>
		public Type DeviceClient
		{
			get;
			internal set;
		}

		public DeviceRecordData.MassStorageQuality Quality
		{
			get;
			internal set;
		}

		public string ErrorText
		{
			get;
			internal set;
		}

		public override string ToString()
		{
			return
				string.Format(
					"RecordFiles: {0}, RecordBegin: {1}, RecordEnd: {2}, DeviceConfiguration: {3}, DeviceClient: {4}, Quality: {5}, ErrorText: {6}",
					RecordFiles, RecordBegin, RecordEnd, DeviceConfiguration, DeviceClient, Quality, ErrorText);
		}

		#region IFastSerializer Members

		public void Serialize(SerializationWriter sw)
		{
            try
            {
                sw.WriteObject(DeviceConfiguration);
                sw.Write(RecordBegin);
                sw.Write(RecordEnd);
                sw.Write(ErrorText);
                sw.Write(RecordFiles);
                sw.Write((int)Quality);
            }
            catch (SerializationException)
            {
            }
		}

		public void Deserialize(SerializationReader sr)
		{
            try
            {
                DeviceConfiguration = sr.ReadObject(typeof(IDeviceConfiguration)) as IDeviceConfiguration;
                RecordBegin = sr.ReadDateTime();
                RecordEnd = sr.ReadDateTime();
                ErrorText = sr.ReadString();
                RecordFiles = sr.ReadList<string>();
                Quality = (DeviceRecordData.MassStorageQuality) sr.ReadInt32();
            }
            catch (SerializationException)
            {
            }
		}

		#endregion
	}
}
