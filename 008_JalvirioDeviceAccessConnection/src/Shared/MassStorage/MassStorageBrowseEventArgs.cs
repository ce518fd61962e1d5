/*
 * Carries the result of browsing a mass-storage path: a quality value, an error text, the files
 * that caused errors and the record infos that were found. The default constructor starts in the
 * no-error state with an empty error-file list, and the path constructor chains to it. The setters
 * are internal, so the values are filled inside the assembly or by Deserialize, which must read
 * the fields in the same order that Serialize writes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
	public sealed class MassStorageBrowseEventArgs : EventArgs, IFastSerializer
	{
		public MassStorageBrowseEventArgs()
		{
			Quality = DeviceRecordData.MassStorageQuality.Ok;
			ErrorText = DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.NoError);
			ErrorFiles = new List<string>();
		}

		public MassStorageBrowseEventArgs(string path) : this()
		{
			Path = path;
		}

		#region IFastSerializer Members

		public void Serialize(SerializationWriter sw)
		{
			try
			{
				// Quality is written as its int value so that Deserialize can cast the Int32 it
				// reads back to the enum.
				sw.Write((int)Quality);
				sw.Write<MassStorageDeviceRecordInfo>(Result);
				sw.Write(Path);
				sw.Write(ErrorText);
				sw.Write(ErrorFiles);
			}
			catch (SerializationException)
			{
			}
		}

		public void Deserialize(SerializationReader sr)
		{
			try
			{
				Quality = (DeviceRecordData.MassStorageQuality) sr.ReadInt32();
				Result = sr.ReadList<MassStorageDeviceRecordInfo>() as List<MassStorageDeviceRecordInfo>;
				Path = sr.ReadString();
				ErrorText = sr.ReadString();
				ErrorFiles = sr.ReadList<string>();
			}
			catch (SerializationException)
			{
			}
		}

		#endregion

		/// <summary>
		/// Neither constructor sets Result, so it stays null until it is assigned or deserialized.
		/// </summary>
		public List<MassStorageDeviceRecordInfo> Result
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

		public List<string> ErrorFiles
		{
			get;
			internal set;
		}

		public string Path
		{
			get;
			internal set;
		}

		public override string ToString()
		{
			return string.Format("Result: {0}, Quality: {1}, ErrorText: {2}, Path: {3}",
			                     Result, Quality, ErrorText, Path);
		}
	}
}
