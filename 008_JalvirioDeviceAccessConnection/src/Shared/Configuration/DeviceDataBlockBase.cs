using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Configuration
{
    /// <summary>
    ///     Device Data Block.
    /// </summary>
    /// <remarks>
    ///     The device data block mostly contains information how to handle the raw user data with the attached driver
    ///     client.
    /// </remarks>
    public abstract class DeviceDataBlockBase : IDeviceDataBlock
    {
        /// <summary>
        /// Clones the current object.
        /// </summary>
        /// <returns>The clone instance.</returns>
        public abstract object Clone();

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceDataBlockBase" /> class.
        /// </summary>
        protected DeviceDataBlockBase()
        {
            this.Reports = new List<IDeviceReport>();
            Values = new List<IDeviceValue>();
            this.Messages = new List<IDeviceMessage>();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceDataBlockBase" /> class.
        /// </summary>
        /// <param name="orig">The original object.</param>
        protected DeviceDataBlockBase(IDeviceDataBlock orig)
            : this()
        {
            Quality = orig.Quality;
            Begin = orig.Begin;
            BeginUTCOffset = orig.BeginUTCOffset;
            End = orig.End;
            EndUTCOffset = orig.EndUTCOffset;
            Number = orig.Number;
            if (orig.DeviceConfiguration != null)
            {
                DeviceConfiguration = orig.DeviceConfiguration.Clone() as IDeviceConfiguration;
            }

            if (orig.Reports != null)
            {
                orig.Reports.ForEach(report => this.Reports.Add(report.Clone() as IDeviceReport));
            }

            if (orig.Values != null)
            {
                orig.Values.ForEach(value => Values.Add(value.Clone() as IDeviceValue));
            }

            if (orig.Messages != null)
            {
                orig.Messages.ForEach(message => this.Messages.Add(message.Clone() as IDeviceMessage));
            }
        }

        /// <summary>
        ///     Gets the sequence number or counter of the data.
        /// </summary>
        public uint Number { get; internal set; }

        /// <summary>
        ///     Gets the begin of the data stream which represent this data block.
        /// </summary>
        public DateTime Begin { get; internal set; }

        /// <summary>
        /// Gets the UTC time offset of device timestamp.
        /// </summary>
        public TimeSpan BeginUTCOffset { get; internal set; }

        /// <summary>
        /// Gets the end of the data stream which represent this data block.
        /// </summary>
        public DateTime End { get; internal set; }

        /// <summary>
        /// Gets the UTC time offset of device timestamp.
        /// </summary>
        public TimeSpan EndUTCOffset { get; internal set; }

        /// <summary>
        ///     Gets the device configuration which were valid during the data block recorded.
        /// </summary>
        public IDeviceConfiguration DeviceConfiguration { get; internal set; }

        /// <summary>
        ///     Gets a list of all messages associated with the data stream.
        /// </summary>
        public List<IDeviceMessage> Messages { get; internal set; }

        /// <summary>
        ///     Gets a list of all reports associated with the data stream.
        /// </summary>
        public List<IDeviceReport> Reports { get; internal set; }

        /// <summary>
        ///     Gets a list of all values contained in the data stream.
        /// </summary>
        public List<IDeviceValue> Values { get; internal set; }

        /// <summary>
        /// Gets the name of the containing file.
        /// </summary>
        public string File { get; internal set; }

        /// <summary>
        /// Gets aggregated quality of data block.
        /// </summary>
        public DeviceRecordData.MassStorageQuality Quality { get; internal set; }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents this instance.
        /// </summary>
        /// <returns>Textual representation of status as <see cref="T:System.String" /></returns>
        public override string ToString()
        {
            return string.Format(
                "Number: {0}, Begin: {1}, BeginUTCOffset: {2}, End: {3}, EndUTCOffset: {4}, DeviceConfiguration: {5}, Messages: {6}, Reports: {7}, Values: {8}, File: {9}, Quality: {10}",
                Number,
                Begin,
                BeginUTCOffset,
                End,
                EndUTCOffset,
                DeviceConfiguration,
                Messages,
                Reports,
                Values,
                File,
                Quality);
        }

        public virtual void Serialize(SerializationWriter sw)
        {
            try
            {
                sw.Write(Number);
                sw.Write((int)Quality);
                sw.Write(Begin);
                sw.Write(BeginUTCOffset.Ticks);
                sw.Write(End);
                sw.Write(EndUTCOffset.Ticks);
                sw.WriteObject(DeviceConfiguration);
                sw.Write(Messages);
                sw.Write(Reports);
                sw.Write(Values);
                sw.Write(File);
            }
            catch (SerializationException)
            {
            }
        }

        public virtual void Deserialize(SerializationReader sr)
        {
            try
            {
                Number = sr.ReadUInt32();
                Quality = (DeviceRecordData.MassStorageQuality)sr.ReadInt32();
                Begin = sr.ReadDateTime();
                BeginUTCOffset = new TimeSpan(sr.ReadInt64());
                End = sr.ReadDateTime();
                EndUTCOffset = new TimeSpan(sr.ReadInt64());
                DeviceConfiguration = sr.ReadObject(typeof(IDeviceConfiguration)) as IDeviceConfiguration;
                Messages = sr.ReadList<IDeviceMessage>() as List<IDeviceMessage>;
                Reports = sr.ReadList<IDeviceReport>() as List<IDeviceReport>;
                Values = sr.ReadList<IDeviceValue>() as List<IDeviceValue>;
                File = sr.ReadString();
            }
            catch (SerializationException)
            {
            }
        }
    }
}
