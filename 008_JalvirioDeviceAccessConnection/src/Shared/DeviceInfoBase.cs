using System;

using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared
{
    using System.Runtime.Serialization;

    /// <summary>
    /// DeviceInfo default implementation.
    /// </summary>
    public class DeviceInfoBase : IDeviceInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoBase"/> class.
        /// </summary>
        public DeviceInfoBase()
        {
            this.ManufacturerId = -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoBase"/> class.
        /// </summary>
        /// <param name="tag">Tag Name.</param>
        /// <param name="name">Device Name.</param>
        /// <param name="serial">Serial Number.</param>
        public DeviceInfoBase(string tag, string name, string serial)
            : this()
        {
            if (string.IsNullOrEmpty(tag))
            {
                throw new NullReferenceException("tag");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new NullReferenceException(@"name");
            }

            Tag = tag;
            Name = name;
            Serial = serial;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoBase"/> class.
        /// </summary>
        /// <param name="orig">The Original Object for Clone.</param>
        protected DeviceInfoBase(IDeviceInfo orig)
        {
            Name = orig.Name;
            Tag = orig.Tag;
            Serial = orig.Serial;
            Version = orig.Version;
            DeviceClient = orig.DeviceClient;
            DeviceType = orig.DeviceType;
            DeviceSubType = orig.DeviceSubType;
            DeviceFamily = orig.DeviceFamily;
            Options = orig.Options;
            ManufacturerId = orig.ManufacturerId;
        }

        /// <summary>
        /// Gets the Options.
        /// </summary>
        public string Options { get; internal set; }

        /// <summary>
        /// Gets the Tag Name.
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Gets the Device Name.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the Serial Number.
        /// </summary>
        public string Serial { get; internal set; }

        /// <summary>
        /// Gets the Version.
        /// </summary>
        public Version Version { get; internal set; }

        /// <summary>
        /// Gets the Associated Device Client.
        /// </summary>
        public Type DeviceClient { get; internal set; }

        public int ManufacturerId { get; internal set; }

        /// <summary>
        /// Gets the Device Family.
        /// </summary>
        public DeviceClientBase.DeviceFamilyKeys DeviceFamily { get; internal set; }

        /// <summary>
        /// Gets the Device Type.
        /// </summary>
        public DeviceClientBase.DeviceTypeKeys DeviceType { get; set; }

        /// <summary>
        /// Gets the Device Sub Type.
        /// </summary>
        public DeviceClientBase.DeviceSubTypeKeys DeviceSubType { get; set; }

        /// <summary>
        /// Clone the <see cref="DeviceInfoBase"/> Object.
        /// </summary>
        /// <returns>Cloned Object as <see cref="Object"/></returns>
        public virtual object Clone()
        {
            return new DeviceInfoBase(this);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>Textual representation of status as <see cref="System.String"/></returns>
        public override string ToString()
        {
            return string.Format("Tag: {0}, Name: {1}, Version: {2}, Serial: {3}, DeviceSubType: {4}",
                Tag, Name, Version, Serial, DeviceSubType);
        }

        public virtual void Serialize(SerializationWriter sw)
        {
            try
            {
                // Base Clone.
                sw.Write(Tag);
                sw.Write(Name);
                sw.Write(Serial);
                sw.Write(Version);
                sw.Write(this.DeviceClient != null ? this.DeviceClient.AssemblyQualifiedName : "null");
                sw.Write((int)DeviceType);
                sw.Write((int)DeviceSubType);
                sw.Write((int)DeviceFamily);
            }
            catch (SerializationException)
            {
            }
        }

        public virtual void Deserialize(SerializationReader sr)
        {
            try
            {
                // Base Clone.
                Tag = sr.ReadString();
                Name = sr.ReadString();
                Serial = sr.ReadString();
                Version = sr.ReadVersion();
                string clientName = sr.ReadString();
                if (clientName != null && !clientName.Equals("null"))
                {
                    DeviceClient = Type.GetType(clientName);
                }

                DeviceType = (DeviceClientBase.DeviceTypeKeys)sr.ReadInt32();
                DeviceSubType = (DeviceClientBase.DeviceSubTypeKeys)sr.ReadInt32();
                DeviceFamily = (DeviceClientBase.DeviceFamilyKeys)sr.ReadInt32();
            }
            catch (SerializationException)
            {
            }
        }
    }
}
