/*
 * Compact-variant device configuration that adds a module id and maps a program name to a device
 * subtype. The copy constructor, Serialize and Deserialize each handle the inherited fields first
 * and ModuleId last, so the stream layout is the base layout followed by one Int32.
 */
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Configuration
{
    /// <summary>
    ///     Konfiguration der BatchController-Unit
    /// </summary>
    public sealed class DataManagerCompactConfiguration : DataManagerConfigurationBase
    {
        #region Construction
        public DataManagerCompactConfiguration()
        {
            // Stays 0 until set internally or read back by Deserialize.
            ModuleId = 0;
        }

        private DataManagerCompactConfiguration(DataManagerCompactConfiguration orig)
            : base(orig)
        {
            ModuleId = orig.ModuleId;
        }
        #endregion

        #region properties

        public int ModuleId { get; internal set; }

        #region DeviceSubTypeKeys

        internal override DeviceClientBase.DeviceSubTypeKeys GetSubType(string programName)
        {
            // Null or empty names map to None before Substring is reached, but names of one or two
            // characters still reach Substring, which throws ArgumentOutOfRangeException for them.
            if (string.IsNullOrEmpty(programName))
                return DeviceClientBase.DeviceSubTypeKeys.None;
            // Only the first three characters decide, and case matters: "RFH01" gives
            // DM_Heatcounter, while "rfh01" or "XYZ" fall through to None.
            switch (programName.Substring(0, 3))
            {
                case "RFH":
                    return DeviceClientBase.DeviceSubTypeKeys.DM_Heatcounter;
                case "RFS":
                    return DeviceClientBase.DeviceSubTypeKeys.DM_Steamcounter;
                case "RFB":
                    return DeviceClientBase.DeviceSubTypeKeys.DM_Batchcontroller;
            }
            return DeviceClientBase.DeviceSubTypeKeys.None;
        }

        #endregion
        #endregion

        #region overriden methods

        public override object Clone()
        {
            return new DataManagerCompactConfiguration(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // Written after the base fields, and Deserialize must read it in the same
                // position.
                sw.Write(ModuleId);
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                ModuleId = sr.ReadInt32();
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }

        public override string ToString()
        {
            return string.Format("{0}, ModuleId: {1}", base.ToString(), ModuleId);
        }
        #endregion
    }
}
