/*
 * Holds one configuration as a mutable object: scalar settings plus four lists of channels, batch
 * settings, limits and report types. It is filled either by copying an IConfiguration in the
 * constructor, or by setting properties and calling the Add methods. The Add methods append and
 * never replace, so the Clear methods are used to empty a list before a refill. Equals compares
 * the scalar values and then the channel, batch setting and limit lists by count and membership,
 * without regard to order.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    /// <summary>
    /// Class to hold the information of a filled configuration information
    /// </summary>
    public class ConfigurationInfo: IEquatable<ConfigurationInfo>
    {
        /// <summary>
        /// The four lists are created once and never reassigned, and the read-only properties
        /// return them directly, so anyone holding Channels or the others sees every later Add or
        /// Clear.
        /// </summary>
        private readonly IList<IChannel> m_channels = new List<IChannel>();
        private readonly IList<IBatchSetting> m_batchSettings = new List<IBatchSetting>();
        private readonly IList<ILimit> m_limits = new List<ILimit>();
        private readonly IList<IAnalysis> m_reportTypes = new List<IAnalysis>();
        private string m_plantNodeName;
        private string m_tag;

        public ConfigurationInfo()
        {
        }

        /// <summary>
        /// Throws NullReferenceException if configuration is null. PlantNodeName is not taken from
        /// the configuration and stays null until set. A null Tag becomes an empty string, so
        /// Equals then treats it as different from a ConfigurationInfo whose Tag is null.
        /// </summary>
        public ConfigurationInfo(IConfiguration configuration)
        {
            DataIntegrity = configuration.DataIntegrity;
            Tag = configuration.Tag ?? string.Empty;
            ConfigNumber = configuration.Number;
            TimeZone = configuration.TimeZone;
            Flags = configuration.Flags;

            // The lists start empty here, so after the loops each one holds exactly the items the
            // configuration enumerates, in the same order.
            foreach (var channel in configuration.Channels)
            {
                m_channels.Add(channel);
            }

            foreach (var batchSetting in configuration.BatchSettings)
            {
                m_batchSettings.Add(batchSetting);
            }

            foreach (var limit in configuration.Limits)
            {
                m_limits.Add(limit);
            }

            foreach (var type in configuration.ReportTypes)
            {
                m_reportTypes.Add(type);
            }
        }

        public string Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        public string PlantNodeName
        {
            get { return m_plantNodeName; }
            set { m_plantNodeName = value; }
        }

        public long ConfigNumber { get; set; }

        public DataIntegrityType DataIntegrity { get; set; }

        /// <summary>
        /// Returns the live internal list, not a copy, so adding or removing through it changes
        /// this object and its equality result.
        /// </summary>
        public IList<IChannel> Channels
        {
            get { return m_channels; }
        }

        /// <summary>
        /// A null collection is ignored. Items are appended after the existing ones without a
        /// duplicate check, so calling this twice with the same channels holds each of them twice.
        /// </summary>
        public void AddChannels(ICollection<IChannel> channels)
        {
            if (channels == null)
            {
                return;
            }

            foreach (var channel in channels)
            {
                m_channels.Add(channel);
            }
        }

        /// <summary>
        /// Call this before AddChannels to replace the list rather than extend it.
        /// </summary>
        public void ClearChannels()
        {
            m_channels.Clear();
        }

        public IList<IBatchSetting> BatchSettings
        {
            get { return m_batchSettings; }
        }

        /// <summary>
        /// Same contract as AddChannels: null is ignored, items are appended and duplicates are
        /// kept.
        /// </summary>
        public void AddBatchSettings(ICollection<IBatchSetting> batchSettings)
        {
            if (batchSettings == null)
            {
                return;
            }

            foreach (var batchsetting in batchSettings)
            {
                m_batchSettings.Add(batchsetting);
            }
        }

        public void ClearBatchSettings()
        {
            m_batchSettings.Clear();
        }

        public IList<ILimit> Limits
        {
            get { return m_limits; }
        }

        /// <summary>
        /// Same contract as AddChannels: null is ignored, items are appended and duplicates are
        /// kept.
        /// </summary>
        public void AddLimits(ICollection<ILimit> limits)
        {
            if (limits == null)
            {
                return;
            }

            foreach (var limit in limits)
            {
                m_limits.Add(limit);
            }
        }

        public void ClearLimits()
        {
            m_limits.Clear();
        }

        public IList<IAnalysis> ReportTypes
        {
            get { return m_reportTypes; }
        }

        /// <summary>
        /// Same contract as AddChannels: null is ignored, items are appended and duplicates are
        /// kept.
        /// </summary>
        public void AddReportTypes(ICollection<IAnalysis> reportTypes)
        {
            if (reportTypes == null)
            {
                return;
            }

            foreach (var type in reportTypes)
            {
                m_reportTypes.Add(type);
            }
        }

        public void ClearReportTypes()
        {
            m_reportTypes.Clear();
        }

        public ConfigurationTimeZone TimeZone { get; set; }

        public ConfigurationFlags Flags { get; set; }

        /// <summary>
        /// Returns false for null. Tag and PlantNodeName use string value equality, so null and
        /// empty strings differ.
        /// </summary>
        public bool Equals(ConfigurationInfo other) 
        {
            if (other == null)
            {
                return false;
            }
            if (DataIntegrity != other.DataIntegrity ||
                Tag != other.Tag ||
                PlantNodeName != other.PlantNodeName ||
                ConfigNumber != other.ConfigNumber)
            {
                return false;
            }

            // The lists are compared as unordered: the counts must match, and each item here must
            // equal some item in other by its own Equals. Items are not paired one to one, so [A,
            // A, B] and [A, B, B] compare equal.
            if (Channels.Count != other.Channels.Count)
            {
                return false;
            }
            foreach (var channel in Channels)
            {
                var found = false;
                foreach (var otherChannel in other.Channels)
                {
                    if (channel.Equals(otherChannel))
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    return false;
                }
            }

            // Batch settings, and the limits after them, use the same count-then-membership check
            // as the channels.
            if (BatchSettings.Count != other.BatchSettings.Count)
            {
                return false;
            }
            foreach (var batchsetting in BatchSettings)
            {
                var found = false;
                foreach (var otherBatchsetting in other.BatchSettings)
                {
                    if (batchsetting.Equals(otherBatchsetting))
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    return false;
                }
            }

            if (Limits.Count != other.Limits.Count)
            {
                return false;
            }
            foreach (var limit in Limits)
            {
                var found = false;
                foreach (var otherLimit in other.Limits)
                {
                    if (limit.Equals(otherLimit))
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
