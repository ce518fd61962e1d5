/*
 * Describes a device record made of data files on a storage device. It adds a list of file names
 * and begin and end times, with their UTC offsets, to the base record. Clone builds the copy
 * through the private copy constructor, which gives the copy its own Files list, so a change to
 * one list does not show in the other. Serialize and Deserialize handle the base fields first and
 * then these fields in one fixed order.
 */
#region using

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

#endregion

namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
	/// <summary>
	/// Device Record mit Files auf einem Data Storage Device wie SD-Card, USD-Key etc.
	/// </summary>
	public sealed class MassStorageDeviceRecordData : DeviceRecordData
	{
		public MassStorageDeviceRecordData()
		{
			Files = new List<string>();
		}

		public MassStorageDeviceRecordData(Guid clientId) : base(clientId)
		{
			Files = new List<string>();
		}

		/// <summary>
		/// Files has an internal setter and may be null, in which case the copy gets an empty list.
		/// </summary>
		private MassStorageDeviceRecordData(MassStorageDeviceRecordData orig) : base(orig)
		{
			Begin = orig.Begin;
			BeginUTCOffset = orig.BeginUTCOffset;
			End = orig.End;
			EndUTCOffset = orig.EndUTCOffset;
			Files = new List<string>();
			if (orig.Files != null)
			{
				Files.AddRange(orig.Files);
			}
		}

		/// <summary>
		/// Liste mit auf dem Data Storage Device gefundenen Daten-FileName (nur die Namen, nicht der Pfad)
		/// </summary>
		public List<string> Files
		{
			get;
			internal set;
		}

		public DateTime Begin
		{
			get;
			internal set;
		}

		public TimeSpan BeginUTCOffset
		{
			get;
			internal set;
		}

		public DateTime End
		{
			get;
			internal set;
		}

		public TimeSpan EndUTCOffset
		{
			get;
			internal set;
		}

		public override object Clone()
		{
			return new MassStorageDeviceRecordData(this);
		}

		public override string ToString()
		{
			return string.Format("{0}, Files: {1}, Begin: {2}, BeginUTCOffset: {3}, End: {4}, EndUTCOffset: {5}",
				base.ToString(), Files, Begin, BeginUTCOffset, End, EndUTCOffset);
		}

		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				base.Serialize(sw);
				sw.Write<string>(Files);
				sw.Write(Begin);
				sw.Write(End);
				// Offsets are stored as Int64 ticks, so an offset of +02:00 is written as
				// 72,000,000,000 and is rebuilt with new TimeSpan in Deserialize.
				sw.Write(BeginUTCOffset.Ticks);
				sw.Write(EndUTCOffset.Ticks);
			}
			catch (SerializationException)
			{
			}
		}

		public override void Deserialize(SerializationReader sr)
		{
			try
			{
				base.Deserialize(sr);
				Files = sr.ReadList<string>() as List<string>;
				Begin = sr.ReadDateTime();
				End = sr.ReadDateTime();
				BeginUTCOffset = new TimeSpan(sr.ReadInt64());
				EndUTCOffset = new TimeSpan(sr.ReadInt64());
			}
			catch (SerializationException)
			{
			}
		}
	}
}
