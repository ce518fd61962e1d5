/*
 * Holds one device configuration: data-integrity mode, tag, number, time zone and flags, plus four
 * lists of channels, batch settings, limits and report types. Each list is created once and handed
 * out through a get-only property, so callers change it in place or through the matching Add and
 * Clear methods. Equality compares the scalar values and then each list without regard to order,
 * and EqualsIgnoreChannels does the same but skips channels. GetObjectData writes named entries
 * that the protected constructor reads back by the same names. DatabaseId takes part in neither
 * equality nor serialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Holds the hardware and general configuration data
    /// </summary>
    [Serializable]
    public class Configuration : IConfiguration, ISerializable
    {
        /// <summary>
        /// Number used to recognize when deserializing as fdm 4.2.
        /// Devices from fdm 4.2 hasn't got this number as first member in filestream
        /// 
        /// 0 = fdm 5.0
        /// 1 = fdm 6.0
        /// </summary>
        private const byte FdmVersionNumber = 0;
 
        #region Private members

        /// <summary>
        /// Not allowed to be null
        /// </summary>
        private string _tag;

        /// <summary>
        /// The fields below can be empty but are not allowed to be null
        /// </summary>
        private readonly IList<IChannel> _channels = new List<IChannel>();

        /// <summary>
        /// Like _channels, this list instance is fixed at construction, so every reference handed
        /// out by BatchSettings points at the same list that AddBatchSettings and
        /// ClearBatchSettings change.
        /// </summary>
        private readonly IList<IBatchSetting> _batchSettings = new List<IBatchSetting>();

        private readonly IList<ILimit> _limits = new List<ILimit>();

        private readonly IList<IAnalysis> _reportTypes = new List<IAnalysis>();

        #endregion

        /// <summary>
        /// Default member constructor which initializes the private members
        /// </summary>
        public Configuration()
        { }

        /// <summary>
        /// Constructor used when deserializing
        /// </summary>
        protected Configuration(SerializationInfo info, StreamingContext context)
        {
            // Entries are looked up by name, so their order in the stream does not matter, but
            // each name must match the key written in GetObjectData. A missing entry makes
            // SerializationInfo throw a SerializationException.
            DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));

            // GetObjectData writes Tag through its getter, so the stored value is an empty string
            // rather than null whenever the field was unset.
            Tag = info.GetString("Tag");

            Number = info.GetInt64("Number");

            // The field initializers run before this body, so the fresh empty list is replaced
            // here by the deserialized one, whose concrete type is whatever was serialized.
            _channels = (IList<IChannel>)info.GetValue("Channels", typeof(IList<IChannel>));

            _batchSettings = (IList<IBatchSetting>)info.GetValue("BatchSettings", typeof(IList<IBatchSetting>));

            _limits = (IList<ILimit>)info.GetValue("Limits", typeof(IList<ILimit>));

            _reportTypes = (IList<IAnalysis>)info.GetValue("ReportTypes", typeof(IList<IAnalysis>));

            // TimeZone and Flags are restored from the stream but are never compared by Equals or
            // EqualsIgnoreChannels.
            TimeZone = (ConfigurationTimeZone)info.GetValue("TimeZone", typeof(ConfigurationTimeZone));
            Flags = (ConfigurationFlags)info.GetValue("Flags", typeof(ConfigurationFlags));
        }

        #region IConfiguration Members

        /// <summary>
        /// It is not written by GetObjectData or read by the deserialization constructor, so a
        /// deserialized copy starts with 0. Two configurations that differ only here still compare
        /// as equal.
        /// </summary>
        public long DatabaseId { get; set; }

        public DataIntegrityType DataIntegrity { get; set; }

        public string Tag
        {
            get
            {
                // Lazily turns null into an empty string, so the getter never returns null. For
                // example, after Tag = null the getter returns "", and that configuration equals
                // one whose tag was set to "".
                if (_tag == null)
                {
                    _tag = string.Empty;
                }
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        public long Number { get; set; }

        /// <summary>
        /// Returns the live list rather than a copy, so callers that add to it or remove from it
        /// change this configuration directly.
        /// </summary>
        public IList<IChannel> Channels { get { return _channels; } }

        /// <summary>
        /// Nice to have convenience method for adding many channels at once
        /// </summary>
        public void AddChannels(ICollection<IChannel> channels)
        {
            // A null collection is ignored. Items are appended as given, so duplicates and null
            // entries are kept.
            if (channels == null)
                return;

            foreach (var channel in channels)
            {
                _channels.Add(channel);
            }
        }

        /// <summary>
        /// Clears the channel list
        /// </summary>
        public void ClearChannelList()
        {
            // Empties the shared instance, so any reference taken earlier from Channels also sees
            // an empty list.
            _channels.Clear();
        }

        public IList<IBatchSetting> BatchSettings
        {
            get { return _batchSettings; }
        }

        /// <summary>
        /// Nice to have convenience method for adding many batch settings at once
        /// </summary>
        public void AddBatchSettings(ICollection<IBatchSetting> batchSettings)
        {
            if (batchSettings == null)
                return;

            foreach (var currentBatchSetting in batchSettings)
            {
                _batchSettings.Add(currentBatchSetting);
            }
        }

        /// <summary>
        /// Clears the batch settings list
        /// </summary>
        public void ClearBatchSettings()
        {
            _batchSettings.Clear();
        }

        public IList<ILimit> Limits
        {
            get { return _limits; }
        }

        /// <summary>
        /// Same rules as AddChannels: a null argument is a no-op and items are appended without any
        /// duplicate check.
        /// </summary>
        public void AddLimits(ICollection<ILimit> limits)
        {
            if (limits == null)
                return;

            foreach (var currentLimit in limits)
            {
                _limits.Add(currentLimit);
            }
        }

        public void ClearLimits()
        {
            // Clears the list in place rather than replacing it, which keeps references taken
            // earlier from Limits valid.
            _limits.Clear();
        }

        public IList<IAnalysis> ReportTypes
        {
            get { return _reportTypes; }
        }

        /// <summary>
        /// Nice to have convenience method for adding many report types at once
        /// </summary>
        public void AddReportTypes(ICollection<IAnalysis> analyses)
        {
            if (analyses == null)
                return;

            foreach (var currentAnalysis in analyses)
            {
                _reportTypes.Add(currentAnalysis);
            }
        }

        /// <summary>
        /// Clears the report types list
        /// </summary>
        public void ClearReportTypes()
        {
            _reportTypes.Clear();
        }

        public ConfigurationTimeZone TimeZone { get; set; }

        public ConfigurationFlags Flags { get; set; }

        #endregion

        #region IEquatable<IConfiguration> Members

        /// <summary>
        /// Determines whether the specified IConfiguration is equal to the current IConfiguration.
        /// Checks recursively.
        /// </summary>
        /// <param name="other">The IConfiguration to compare with the current IConfiguration.</param>
        /// <returns>
        /// true if the specified IConfiguration is equal to the current IConfiguration; otherwise, false.
        /// </returns>
        public bool Equals(IConfiguration other)
        {
            // A null argument never throws and simply gives false.
            if (other == null)
            {
                return false;
            }

            // Tag uses string ==, which compares by value. Because the getter maps null to "", two
            // unset tags compare equal.
            var basePropertiesEqual = (DataIntegrity == other.DataIntegrity) && (Tag == other.Tag)
                                      && (Number == other.Number);
            if (!basePropertiesEqual)
            {
                return false;
            }


            // Each list is checked by count, then each local item must find some item in the other
            // list that Equals it, so order is ignored. Matches are not paired one to one, so [A,
            // A] and [A, B] count as equal because both A items find A.
            if (Channels.Count != other.Channels.Count)
            {
                return false;
            }

            // The nested search costs the product of the two list sizes. It calls Equals on the
            // local item, so a null item in this list would throw.
            foreach (var channel in Channels)
            {
                var foundMatch = false;
                foreach (var otherChannel in other.Channels)
                {
                    if (channel.Equals(otherChannel))
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (!foundMatch)
                {
                    return false;
                }
            }


            // Same count-and-search rule as channels, applied to batch settings.
            if (BatchSettings.Count != other.BatchSettings.Count)
            {
                return false;
            }

            foreach (var batchSetting in BatchSettings)
            {
                var foundMatch = false;
                foreach (var otherBatchSetting in other.BatchSettings)
                {
                    if (batchSetting.Equals(otherBatchSetting))
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (!foundMatch)
                {
                    return false;
                }
            }


            // Same count-and-search rule, applied to limits.
            if (Limits.Count != other.Limits.Count)
            {
                return false;
            }

            foreach (var limit in Limits)
            {
                var foundMatch = false;
                foreach (var otherLimit in other.Limits)
                {
                    if (limit.Equals(otherLimit))
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (!foundMatch)
                {
                    return false;
                }
            }


            // Same count-and-search rule, applied to report types. A false result comes from the
            // first list that differs, in the order channels, batch settings, limits, report
            // types.
            if (ReportTypes.Count != other.ReportTypes.Count)
            {
                return false;
            }

            foreach (var reportType in ReportTypes)
            {
                var foundMatch = false;
                foreach (var otherReportType in other.ReportTypes)
                {
                    if (reportType.Equals(otherReportType))
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (!foundMatch)
                {
                    return false;
                }
            }

            // Only reached when the scalar values match and every list passed its count and search
            // checks.
            return true;
        }

        /// <summary>
        /// Runs the same checks as Equals in the same order but leaves out the channel block, so
        /// configurations that differ only in their channels compare as equal.
        /// </summary>
        public bool EqualsIgnoreChannels(IConfiguration configuration)
        {
            if (configuration == null)
                return false;

            var basePropertiesEqual = (DataIntegrity == configuration.DataIntegrity) && (Tag == configuration.Tag)
                          && (Number == configuration.Number);
            if (!basePropertiesEqual)
            {
                return false;
            }
            
            if (BatchSettings.Count != configuration.BatchSettings.Count)
            {
                return false;
            }

            foreach (var batchSetting in BatchSettings)
            {
                var foundMatch = false;
                foreach (var otherBatchSetting in configuration.BatchSettings)
                {
                    if (batchSetting.Equals(otherBatchSetting))
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (!foundMatch)
                {
                    return false;
                }
            }


            if (Limits.Count != configuration.Limits.Count)
            {
                return false;
            }

            foreach (var limit in Limits)
            {
                var foundMatch = false;
                foreach (var otherLimit in configuration.Limits)
                {
                    if (limit.Equals(otherLimit))
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (!foundMatch)
                {
                    return false;
                }
            }


            if (ReportTypes.Count != configuration.ReportTypes.Count)
            {
                return false;
            }

            foreach (var reportType in ReportTypes)
            {
                var foundMatch = false;
                foreach (var otherReportType in configuration.ReportTypes)
                {
                    if (reportType.Equals(otherReportType))
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (!foundMatch)
                {
                    return false;
                }
            }

            // Only reached when the scalar values, batch settings, limits and report types all
            // matched.
            return true;
        }
        #endregion

        #region ISerializable Member

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The version marker is written first under its own key with the value of
            // FdmVersionNumber. The deserialization constructor in this class never reads it back.
            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("DataIntegrity", DataIntegrity);
            // Written through the getter, so null is never stored. That lets the constructor's
            // GetString hand back a string it can assign directly.
            info.AddValue("Tag", Tag);
            info.AddValue("Number", Number);
            // The live list objects are added, so the formatter serializes their current contents
            // and every element must itself be serializable.
            info.AddValue("Channels", Channels);
            info.AddValue("BatchSettings", BatchSettings);
            info.AddValue("Limits", Limits);
            info.AddValue("ReportTypes", ReportTypes);
            info.AddValue("TimeZone", TimeZone);
            // TimeZone and Flags are written last. Their keys must stay in step with the names
            // read in the deserialization constructor.
            info.AddValue("Flags", Flags);
        }

        #endregion
    }
}
