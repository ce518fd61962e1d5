namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan
{
    using System;
    using System.Runtime.Serialization;
    using System.Text;

    using Jalvirio.DeviceAccess.Communication.CDI.Detection;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer;
    using Jalvirio.DeviceAccess.Connection.Shared;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// WelnevanLogger device info class.
    /// </summary>
    public sealed class WelnevanLoggerDeviceInfo : DeviceInfoBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WelnevanLoggerDeviceInfo"/> class.
        /// </summary>
        /// <param name="identity">Presentation module identity.</param>
        public WelnevanLoggerDeviceInfo(CDIDeviceIdentity identity)
            : this(identity, Encoding.UTF8.GetString(System.Text.Encoding.Default.GetBytes(identity.Tag)), Encoding.UTF8.GetString(System.Text.Encoding.Default.GetBytes(identity.SerialNumber)), Encoding.UTF8.GetString(System.Text.Encoding.Default.GetBytes(identity.Tag)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WelnevanLoggerDeviceInfo"/> class.
        /// </summary>
        /// <param name="identity">Presentation module identity.</param>
        /// <param name="tag">Device tag.</param>
        /// <param name="serialNumber">Serial number.</param>
        /// <param name="name">Device name.</param>
        public WelnevanLoggerDeviceInfo(CDIDeviceIdentity identity, string tag, string serialNumber, string name)
            : base(tag, name, serialNumber)
        {
            int major = (int)identity.ModuleFirmwareVersion / 10000;                       // e.g. 12345 -> 1 
            int minor = (int)((identity.ModuleFirmwareVersion - (major * 10000)) / 100);   // e.g. 12345 -> 23
            int build = (int)(identity.ModuleFirmwareVersion - (major * 10000)) - (minor * 100);   // e.g. 12345 -> 45
            this.Version = new Version(major, minor, build);

            switch (identity.ModuleId)
            {
                case CDIModuleIds.LiquilineCM44x:
                    this.DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.LiquilineCM44;
                    this.DeviceType = DeviceClientBase.DeviceTypeKeys.WelnevanLiquilineDevice;
                    this.DeviceClient = typeof(LiquilineCM44xClient);
                    this.DeviceFamily = DeviceClientBase.DeviceFamilyKeys.WelnevanLiquiline;
                    break;
                case CDIModuleIds.LiquistationCSFxx:
                    this.DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.Liquistation;
                    this.DeviceType = DeviceClientBase.DeviceTypeKeys.WelnevanLiquilineDevice;
                    this.DeviceClient = typeof(LiquistationCSFxxClient);
                    this.DeviceFamily = DeviceClientBase.DeviceFamilyKeys.WelnevanLiquiline;
                    break;
                case CDIModuleIds.LiquiportCSPxx:
                    this.DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.LiquiPort;
                    this.DeviceType = DeviceClientBase.DeviceTypeKeys.WelnevanLiquilineDevice;
                    this.DeviceClient = typeof(LiquiportCSPxxClient);
                    this.DeviceFamily = DeviceClientBase.DeviceFamilyKeys.WelnevanLiquiline;
                    break;
                case CDIModuleIds.LiquilineCA80:
                    this.DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.LiquisystemCA80;
                    this.DeviceType = DeviceClientBase.DeviceTypeKeys.WelnevanLiquilineDevice;
                    this.DeviceClient = typeof(LiquilineCA80Client);
                    this.DeviceFamily = DeviceClientBase.DeviceFamilyKeys.WelnevanLiquiline;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(@"identity");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WelnevanLoggerDeviceInfo"/> class.
        /// </summary>
        /// <param name="orig">Source <c>WelnevanLoggerDeviceInfo</c> instance.</param>
        private WelnevanLoggerDeviceInfo(IDeviceInfo orig)
            : base(orig)
        {
        }

        /// <summary>
        /// Clone the <see cref="DeviceInfoBase"/> Object.
        /// </summary>
        /// <returns>Cloned Object as <see cref="object"/></returns>
        public override object Clone()
        {
            return new WelnevanLoggerDeviceInfo(this);
        }

        /// <summary>
        /// Serializes the configuration.
        /// </summary>
        /// <param name="sw">A instance of <see cref="SerializationWriter"/>.</param>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>
        /// Deserializes the configuration.
        /// </summary>
        /// <param name="sr">A instance of <see cref="SerializationReader"/>.</param>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (SerializationException)
            {
            }
        }
    }
}
