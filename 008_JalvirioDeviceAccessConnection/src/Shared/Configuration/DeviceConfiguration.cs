namespace Jalvirio.DeviceAccess.Connection.Shared.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Jalvirio.DeviceAccess.Connection.Shared.Channels;
    using Jalvirio.Shared.Serialization;

    public abstract class DeviceConfiguration : IDeviceConfiguration
    {
        public abstract object Clone();

        protected DeviceConfiguration()
        {
            Tag = string.Empty;
            Name = string.Empty;
            SerialNumber = string.Empty;
            Version = string.Empty;
            OrderCode = string.Empty;
            OrderIdent = string.Empty;
            ENPVersion = string.Empty;
            ManufacturerId = 0;
            Channels = new List<IDeviceChannel>();
        }

        /// <summary>
        /// Initializes a new instance of the <c>DeviceConfiguration</c> class.
        /// </summary>
        /// <param name="orig">Source <see cref="DeviceConfiguration"/> instance.</param>
        protected DeviceConfiguration(IDeviceConfiguration orig)
            : this()
        {
            Id = orig.Id;
            Tag = orig.Tag;
            Name = orig.Name;
            SerialNumber = orig.SerialNumber;
            ProgramInfo = orig.ProgramInfo;
            Version = orig.Version;
            SubType = orig.SubType;
            OrderCode = orig.OrderCode;
            OrderIdent = orig.OrderIdent;
            ENPVersion = orig.ENPVersion;
            ManufacturerId = orig.ManufacturerId;
            if (orig.Channels != null)
            {
                orig.Channels.ForEach(channel => this.Channels.Add(channel.Clone() as IDeviceChannel));
            }
        }

        /// <summary>
        /// Gets unique Device Id.
        /// </summary>
        public uint Id { get; internal set; }

        /// <summary>
        /// Gets the Device Tag.
        /// </summary>
        public string Tag { get; internal set; }

        /// <summary>
        /// Gets the Device Name.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the Order Code.
        /// </summary>
        public string OrderCode { get; internal set; }

        /// <summary>
        /// Gets the Order Identifiert --> for PC-Progamm.
        /// </summary>
        public string OrderIdent { get; internal set; }

        /// <summary>
        /// Gets the ENP-Version.
        /// </summary>
        public string ENPVersion { get; internal set; }

        /// <summary>
        /// Gets the ManufacturerID.
        /// </summary>
        public int ManufacturerId { get; internal set; }

        /// <summary>
        /// Gets the Serial Number.
        /// </summary>
        public string SerialNumber { get; internal set; }

        /// <summary>
        /// Gets the Device Type.
        /// Contains Version Information.
        /// </summary>
        public string Version { get; internal set; }

        /// <summary>
        /// Gets the Device Program Information.
        /// Contains Version Information.
        /// </summary>
        public string ProgramInfo { get; internal set; }

        /// <summary>
        /// Gets the Device Subtype..
        /// </summary>
        public DeviceClientBase.DeviceSubTypeKeys SubType { get; internal set; }

        /// <summary>
        /// Gets a List of all respective Channels.
        /// </summary>
        public List<IDeviceChannel> Channels { get; internal set; }

        /// <summary>
        /// Determines whether this Object is equal to an <seealso cref="Object"/>.
        /// </summary>
        /// <param name="config">The Device Configuration <see cref="IDeviceConfiguration"/>.</param>
        /// <returns>True if Serial Number is the same as for Config Object.</returns>
        public virtual int CompareTo(IDeviceConfiguration config)
        {
            if (config == null || SerialNumber == null || !SerialNumber.Equals(config.SerialNumber))
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents this instance.
        /// </summary>
        /// <returns>Textual representation of status as <see cref="T:System.String"/></returns>
        public override string ToString()
        {
            return string.Format("Id: {0}, Tag: {1}, Name: {2}, OrderCode: {3}, OrderIdent: {4}, ENPVersion: {5}, ManufacturerId: {6}, SerialNumber: {7}, Version: {8}, ProgramInfo: {9}, SubType: {10}, Channels: {11}",
                Id, Tag, Name, OrderCode, OrderIdent, ENPVersion, ManufacturerId, SerialNumber, Version, ProgramInfo, SubType, Channels);
        }

        public virtual void Serialize(SerializationWriter sw)
        {
            try
            {
                sw.Write(Id);
                sw.Write(Tag);
                sw.Write(SerialNumber);
                sw.Write(Version);
                sw.Write(ProgramInfo);
                sw.Write(Channels);
                sw.Write((int)SubType);
                sw.Write(OrderCode);
                sw.Write(OrderIdent);
                sw.Write(ENPVersion);
                sw.Write(ManufacturerId);
                sw.Write(Name);
            }
            catch (SerializationException)
            {
            }
        }

        public virtual void Deserialize(SerializationReader sr)
        {
            try
            {
                Id = sr.ReadUInt32();
                Tag = sr.ReadString();
                SerialNumber = sr.ReadString();
                Version = sr.ReadString();
                ProgramInfo = sr.ReadString();
                Channels = sr.ReadList<IDeviceChannel>() as List<IDeviceChannel>;
                SubType = (DeviceClientBase.DeviceSubTypeKeys)sr.ReadInt32();
                OrderCode = sr.ReadString();
                OrderIdent = sr.ReadString();
                ENPVersion = sr.ReadString();
                ManufacturerId = sr.ReadInt32();
                Name = sr.ReadString();
            }
            catch (SerializationException)
            {
            }
        }
    }
}
