/*
 * Abstract base for DataManager configurations, holding the protocol version, language, channel
 * and analysis counts, the analysis list, the time zone and the summer/normal time switch. The
 * copy constructor deep-copies the analysis list. Serialize and Deserialize move these fields in
 * one fixed order after the base fields, so the two methods must change together. Subclasses
 * append their own fields after this block and supply GetSubType.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Analysis;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Configuration
{
    /// <summary>
    ///     Basisklasse der DataManager-Konfiguration
    /// </summary>
    public abstract class DataManagerConfigurationBase : DeviceConfiguration
    {
        #region Construction
        protected DataManagerConfigurationBase()
        {
        }

        protected DataManagerConfigurationBase(DataManagerConfigurationBase orig)
            : base(orig)
        {
            ProtocolVersion = orig.ProtocolVersion;
            LanguageId = orig.LanguageId;
            ChannelCount = orig.ChannelCount;
            AnalysisCount = orig.AnalysisCount;
            // A null list stays null in the copy; otherwise each entry is cloned so the copy and
            // the original share no analysis objects.
            if (orig.Analysis != null)
            {
                Analysis = new List<DataManagerCompactAnalysis>();
                orig.Analysis.ForEach(a => Analysis.Add((DataManagerCompactAnalysis) a.Clone()));
            }
            TimeZone = orig.TimeZone;
            IsSummerNormalTimeChangeActiv = orig.IsSummerNormalTimeChangeActiv;
        }
        #endregion

        #region properties

        /// <summary>
        /// Kept as its own byte and not derived from any list in this class.
        /// </summary>
        internal byte ChannelCount { get; set; }

        /// <summary>
        /// Stored and serialized on its own, independent of the length of the Analysis list.
        /// </summary>
        internal byte AnalysisCount { get; set; }

        public byte ProtocolVersion { get; internal set; }

        public DataManagerLanguageIds LanguageId { get; internal set; }

        public List<DataManagerCompactAnalysis> Analysis { get; internal set; }

        public DataManagerTimeZones TimeZone { get; internal set; }

        public bool IsSummerNormalTimeChangeActiv { get; internal set; }

        #endregion

        #region public methods

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(ProtocolVersion);
                // Enums are written as Int32, and Deserialize reads them back with ReadInt32 in
                // the same slots.
                sw.Write((int) LanguageId);
                sw.Write(ChannelCount);
                sw.Write(AnalysisCount);
                sw.Write(Analysis);
                sw.Write((int) TimeZone);
                sw.Write(IsSummerNormalTimeChangeActiv);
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
                ProtocolVersion = sr.ReadByte();
                // Enum.Parse of the decimal string accepts any Int32, whether or not it is a
                // defined member, so the result equals a direct cast of the value read.
                LanguageId = (DataManagerLanguageIds) Enum.Parse(typeof (DataManagerLanguageIds),
                    sr.ReadInt32().ToString());
                ChannelCount = sr.ReadByte();
                AnalysisCount = sr.ReadByte();
                // The as-cast yields null when ReadList returns something that is not a
                // List<DataManagerCompactAnalysis>.
                Analysis = sr.ReadList<DataManagerCompactAnalysis>() as List<DataManagerCompactAnalysis>;
                TimeZone = (DataManagerTimeZones) sr.ReadInt32();
                IsSummerNormalTimeChangeActiv = sr.ReadBoolean();
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }
        #endregion

        /// <summary>
        /// Each configuration variant maps a program name to its device subtype here.
        /// </summary>
        internal abstract DeviceClientBase.DeviceSubTypeKeys GetSubType(string programName);

        #region overriden methods

        public override string ToString()
        {
            return
                string.Format(
                    "{0}, ChannelCount: {1}, AnalysisCount: {2}, ProtocolVersion: {3}, LanguageId: {4}, Analysis: {5}, TimeZone: {6}",
                    base.ToString(), ChannelCount, AnalysisCount, ProtocolVersion, LanguageId, Analysis, TimeZone);
        }

        #endregion
    }
}
