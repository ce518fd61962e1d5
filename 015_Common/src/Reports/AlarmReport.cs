/*
 * Holds one alarm report (its period, failure count and duration, limit and data integrity) and
 * persists it in two ways. One way is runtime serialization through GetObjectData and the
 * SerializationInfo constructor; the other is a fixed binary layout through WriteBinaryData and
 * ReadBinaryData. Both writers put FdmVersionNumber first, and both readers branch on it: version
 * 0 data has no period fields, and version 1 data has no offsets. Readers must consume fields in
 * exactly the order they were written, so a new field belongs at the end, guarded by a higher
 * version on read.
 */
#region Using Directives

using System;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;

#endregion

namespace Jalvirio.Fdm.Common.BusinessEntities.Reports
{
  [Serializable]
  public class AlarmReport : IAlarmReport
  {
    #region Constructors and Destructors

    public AlarmReport()
    {
    }

    #endregion

    #region Constants

    /// <summary>
    /// Both writers emit this value first. Readers take 0 and 1 as older layouts and treat 2 or any
    /// higher value as the full layout.
    /// </summary>
    private const byte FdmVersionNumber = 2;

    #endregion

    #region Properties

    #region IObject Members

    public long DatabaseId { get; set; }

    #endregion

    #region IReportBase Members

    public DataIntegrityType DataIntegrity { get; set; }
    
    public DateTime StartTime { get; set; }
    
    public TimeSpan StartTimeOffset { get; set; }

    public DateTime StopTime { get; set; }
    
    public TimeSpan StopTimeOffset { get; set; }

    public AnalysisType AnalysisKind { get; set; }

    public TimeSpan TimePeriod { get; set; }

    public bool IsAdditionalHour { get; set; }

    #endregion

    #region IAlarmReport Members

    public ILimit Limit { get; set; }

    public uint FailureCount { get; set; }

    public uint FailureDuration { get; set; }

    #endregion

    public IChannel Channel
    {
      get { return null; }
      set { } // do nothing - currently we dont have a link from alarm events to a channel
    }

    #endregion

    #region (De)Serialization

    /// <summary>
    /// Used by the runtime formatter, with keys matching GetObjectData. For version 0 data,
    /// TimePeriod and IsAdditionalHour keep their defaults of zero and false; before version 2,
    /// both offsets stay zero. TimePeriod is read from the key "Timespan" as ticks.
    /// </summary>
    public AlarmReport(SerializationInfo info, StreamingContext context)
    {
      byte version = info.GetByte("FdmVersionNumber");

      DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));
      FailureCount = info.GetUInt32("FailureCount");
      FailureDuration = info.GetUInt32("FailureDuration");
      StartTime = info.GetDateTime("StartTime");
      StopTime = info.GetDateTime("StopTime");
      AnalysisKind = (AnalysisType)info.GetValue("AnalysisKind", typeof(AnalysisType));
      Limit = (ILimit)info.GetValue("Limit", typeof(ILimit));

      if (version > 0)
      {
        long ticks = info.GetInt64("Timespan");
        TimePeriod = new TimeSpan(ticks);
        IsAdditionalHour = info.GetBoolean("IsAdditionalHour");
      }
      if (version > 1)
      {
        StartTimeOffset = new TimeSpan(info.GetInt64("StartTimeOffset"));
        StopTimeOffset = new TimeSpan(info.GetInt64("StopTimeOffset"));
      }
    }

    /// <summary>
    /// Always writes every field at the current version. TimeSpans are stored as Int64 ticks, so
    /// one hour becomes 36,000,000,000.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new ArgumentNullException("info");

      info.AddValue("FdmVersionNumber", FdmVersionNumber);
      info.AddValue("DataIntegrity", DataIntegrity);
      info.AddValue("FailureCount", FailureCount);
      info.AddValue("FailureDuration", FailureDuration);
      info.AddValue("StartTime", StartTime);
      info.AddValue("StopTime", StopTime);
      info.AddValue("AnalysisKind", AnalysisKind);
      info.AddValue("Limit", Limit);

      info.AddValue("Timespan", TimePeriod.Ticks);
      info.AddValue("IsAdditionalHour", IsAdditionalHour);
      info.AddValue("StartTimeOffset", StartTimeOffset.Ticks);
      info.AddValue("StopTimeOffset", StopTimeOffset.Ticks);
    }

    #endregion

    #region IEquatable<IAlarmReport> Members

    /// <summary>
    /// Limit is compared through its own Equals, and two null limits count as equal. DatabaseId and
    /// Channel take no part in the comparison.
    /// </summary>
    public bool Equals(IAlarmReport other)
    {
      if (other == null)
        return false;

      return (DataIntegrity == other.DataIntegrity) &&
             (StartTime == other.StartTime) && 
             (StartTimeOffset == other.StartTimeOffset) &&
             (StopTime == other.StopTime) && 
             (StopTimeOffset == other.StopTimeOffset) &&
             (AnalysisKind == other.AnalysisKind) &&
             (StartTime == other.StartTime) &&
             (StartTime == other.StartTime) && 
             (StopTime == other.StopTime) && 
             (AnalysisKind == other.AnalysisKind) &&
             (Limit == null ? other.Limit == null : Limit.Equals(other.Limit)) && 
             FailureCount == other.FailureCount && 
             FailureDuration == other.FailureDuration &&
             (TimePeriod == other.TimePeriod) &&
             (IsAdditionalHour == other.IsAdditionalHour);
    }

    #endregion

    #region IBinaryDataAccess Members

    /// <summary>
    /// A null writer writes nothing. The layout is: version byte, integrity byte, two UInt32
    /// counts, start and stop as DateTime.ToBinary values (which keep the DateTime Kind), analysis
    /// byte, the limit's own bytes, period ticks, the additional-hour flag, and the two offset tick
    /// counts.
    /// </summary>
    public void WriteBinaryData(BinaryWriter writer)
    {
      if (writer == null)
        return;

      writer.Write(FdmVersionNumber);
      // Each enum is cast to one byte, so only values from 0 to 255 survive the round trip through
      // ReadBinaryData.
      writer.Write((byte)DataIntegrity);
      writer.Write(FailureCount);
      writer.Write(FailureDuration);
      writer.Write(StartTime.ToBinary());
      writer.Write(StopTime.ToBinary());
      writer.Write((byte)AnalysisKind);
      // The reader always expects limit bytes at this position, so a null limit is replaced by a
      // default Limit that gets written. As a result, this object's Limit is no longer null after
      // the call.
      if (Limit == null)
        Limit = new Limit();
      Limit.WriteBinaryData(writer);
      writer.Write(TimePeriod.Ticks);
      writer.Write(IsAdditionalHour);
      writer.Write(StartTimeOffset.Ticks);
      writer.Write(StopTimeOffset.Ticks);
    }

    /// <summary>
    /// Must mirror WriteBinaryData field for field and in the same order. A null reader leaves the
    /// object unchanged.
    /// </summary>
    public void ReadBinaryData(BinaryReader reader)
    {
      if (reader == null)
        return;

      byte version = reader.ReadByte();
      DataIntegrity = (DataIntegrityType)reader.ReadByte();
      FailureCount = reader.ReadUInt32();
      FailureDuration = reader.ReadUInt32();
      StartTime = DateTime.FromBinary(reader.ReadInt64());
      StopTime = DateTime.FromBinary(reader.ReadInt64());
      AnalysisKind = (AnalysisType)reader.ReadByte();
      // An existing Limit object is reused and filled in place rather than replaced.
      if (Limit == null)
        Limit = new Limit();
      Limit.ReadBinaryData(reader);
      // Version 0 streams end after the limit, so reading further would consume bytes that belong
      // to whatever follows in the stream.
      if (version > 0)
      {
        TimePeriod = new TimeSpan(reader.ReadInt64());
        IsAdditionalHour = reader.ReadBoolean();
      }
      // Only version 2 and later streams carry the offsets; for older streams they keep their
      // previous values.
      if (version > 1)
      {
        StartTimeOffset = new TimeSpan(reader.ReadInt64());
        StopTimeOffset = new TimeSpan(reader.ReadInt64());
      }
    }

    #endregion
  }
}
