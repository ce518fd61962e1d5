using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.EventArguments
{
	/// <summary>
	/// Event Arguments mit Messdaten (als Antwort auf einen DeviceConnectionCommand.GetRecordData oder DeviceConnectionCommand.GetLastRecords
	/// </summary>
	public sealed class DeviceRecordDataEventArgs : DeviceClientEventArgBase
	{
		public DeviceRecordDataEventArgs(uint userEventId)
			: base(DeviceAccessCodes.NoError, null, userEventId)
		{
		}

		private DeviceRecordDataEventArgs(DeviceRecordDataEventArgs orig)
			: base(orig)
		{
			Result = orig.Result != null ? (DeviceRecordData)orig.Result.Clone() : null;
			EventCount = orig.EventCount;
			EventIndex = orig.EventIndex;
		}

		public DeviceRecordDataEventArgs(string fileName)
		{
			try
			{
				if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
				{
					throw new FileNotFoundException("DeviceRecordDataEventArgs cannot be initialized with a wrong file name!");
				}

				using (FileStream fs = File.Open(fileName, FileMode.Open))
				{
					using (GZipStream stream = new GZipStream(fs, CompressionMode.Decompress))
					{
						SerializationReader reader = new SerializationReader(stream);
						//Deserialize base data
						Deserialize(reader);

						EventCount = reader.ReadUInt32();
						EventIndex = reader.ReadUInt32();

						Result = reader.ReadObject(typeof(DeviceRecordData)) as DeviceRecordData;
					}
				}
			}
			catch (SerializationException)
			{
				throw;
			}
		}

		/// <summary>
		/// Messdaten im von SampleDataReader.DeviceClient interpretierten Format
		/// </summary>
		public DeviceRecordData Result
		{
			get;
			internal set;
		}

		/// <summary>
		/// Index des Events bei mehreren zurueckgegebenen Datensaetzen
		/// </summary>
		public uint EventIndex
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gesamtzahl der zu uebermittelnden Events falls GetRecordData bzw. GetLastRecords eingesetzt
		/// 0 falls GetRecordData verwendet wurde
		/// </summary>
		public uint EventCount
		{
			get;
			set;
		}

		public override object Clone()
		{
			return new DeviceRecordDataEventArgs(this);
		}

		/// <summary>
		/// Textdarstellung mit allen enthaltenen Informationen
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}, Result: {1}, EventIndex: {2}, EventCount: {3}",
				base.ToString(), Result, EventIndex, EventCount);
		}

		/// <summary>
		/// Serialisierung in einem File als Brueckenkopf zur weiteren Verwendung der empfangenen
		/// Daten
		/// </summary>
		/// <param name="fileName">File-Systempfad fuer abzulegendes File</param>
		public void Serialize(string fileName)
		{
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new FileNotFoundException("DeviceRecordDataEventArgs cannot be initialized with a wrong file name!");
                }

                using (FileStream fs = File.Open(fileName, FileMode.Create))
                {
                    using (GZipStream stream = new GZipStream(fs, CompressionMode.Compress, true))
                    {
                        SerializationWriter writer = new SerializationWriter(stream, Assembly.GetExecutingAssembly().GetName().Version);
                        //Serialize base data
                        Serialize(writer);

                        writer.Write(EventCount);
                        writer.Write(EventIndex);

                        writer.WriteObject(Result);
                    }
                }
            }
            catch (SerializationException)
            {
                File.Delete(fileName);
                throw;
            }
		}
	}
}
