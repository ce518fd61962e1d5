/*
 * Holds analysis settings: the analysis mode, an id and six feature flags, with cloning and binary
 * serialization through the shared fast serializer. The copy constructor backs Clone and copies
 * every property, including Id. Serialize and Deserialize must keep the same order: six booleans,
 * then the mode as a 32-bit integer. Id is not part of that stream, so a freshly deserialized
 * object keeps Id at 0. Setters are internal, so outside this assembly the values can only be
 * filled through Deserialize.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
  public sealed class AnalysisInfo : IFastSerializer, ICloneable
  {
    #region Construction

    #region Construct

    public AnalysisInfo()
    {
    }
    #endregion

    #region ConstructPrivate

    /// <summary>
    /// Copies all seven values one by one, so a property added to the class must also be added here
    /// or Clone will drop it.
    /// </summary>
    public AnalysisInfo(AnalysisInfo orig)
    {
      Id = orig.Id;
      Mode = orig.Mode;
      IsStandard = orig.IsStandard;
      IsBatch = orig.IsBatch;
      IsBatchWithUserAdmin = orig.IsBatchWithUserAdmin;
      IsAlarmStatisticActiv = orig.IsAlarmStatisticActiv;
      IsExternalWaterDataActiv = orig.IsExternalWaterDataActiv;
      IsHighLowValueSavingActiv = orig.IsHighLowValueSavingActiv;
    }
    #endregion
    #endregion

    #region Interface

    #region Enums

    /// <summary>
    /// The numbered members 0 to 27 are followed by Max_Analysis_Mode at 28. Max_Inter_Cycle is an
    /// alias with the same value as Am_Day, 17.
    /// </summary>
    public enum AnalysisMode
    {
      Am_Off = 0,
      Am_External = 1,
      Am_1min = 2,
      Am_2min = 3,
      Am_3min = 4,
      Am_4min = 5,
      Am_5min = 6,
      Am_10min = 7,
      Am_15min = 8,
      Am_30min = 9,
      Am_1h = 10,
      Am_2h = 11,
      Am_3h = 12,
      Am_4h = 13,
      Am_6h = 14,
      Am_8h = 15,
      Am_12h = 16,
      Am_Day = 17,
      Am_Week = 18,
      Am_Month = 19,
      Am_Year = 20,
      Intermediate = 21,
      Intermediate2 = 22,
      Intermediate3 = 23,
      Intermediate4 = 24,
      Am_External2 = 25,
      Am_External3 = 26,
      Am_External4 = 27,

      Max_Analysis_Mode = 28,
      Max_Inter_Cycle = Am_Day,
      /// <summary>
      /// Numbering continues after Max_Analysis_Mode: MeanValueSetDaily is 29, ValueRanges 30,
      /// EFreeCl2TotalCl2 31, and each following member is one higher. Inserting a member here
      /// therefore shifts every later value that has been stored as an integer.
      /// </summary>
      MeanValueSetDaily = Max_Analysis_Mode + 1,
      ValueRanges,
      EFreeCl2TotalCl2,
      EPHPt,
      EPHGOEZuClO2,
      EMeanValueHour,
      EMeanValueHalfHour,
      EMeanValueQarterHour,
      EMeanValueHalfAnHour,
      EMeanValueMinute,
      EMeanValueMonth,
      EMeanValueMinute15,
      EMeanValueMinute20,
      EMeanValueMinute30,
      EMeanValueSecond,
      EMeanValueSecond1,
      EMeanValueSecond10,
      EMeanValueSecond12,
      EMeanValueSecond15,
      EMeanValueSecond2,
      EValueRanges,
      EArraySpecificAnalysis,
      EStatistics,
      DailyLimitvalueExceedingAnalysis,
      EMeanValueDay,
      EOEPHG,
      EPHGOEZuCl2,
      ESumCL2CaOCL2,
      EMeanValueStandard
    };
    #endregion

    #region Properties

    internal int Id
    {
      get;
      set;
    }
    #endregion

    #region Properties

    public AnalysisInfo.AnalysisMode Mode
    {
      get;
      internal set;
    }
    #endregion

    #region Properties

    public Boolean IsStandard
    {
      get;
      internal set;
    }
    #endregion

    #region Properties

    public Boolean IsBatch
    {
      get;
      internal set;
    }
    #endregion

    #region Properties

    public Boolean IsBatchWithUserAdmin
    {
      get;
      internal set;
    }
    #endregion

    #region Properties

    public Boolean IsAlarmStatisticActiv
    {
      get;
      internal set;
    }
    #endregion

    #region Properties

    public Boolean IsExternalWaterDataActiv
    {
      get;
      internal set;
    }
    #endregion

    #region Properties

    public Boolean IsHighLowValueSavingActiv
    {
      get;
      internal set;
    }
    #endregion

    #region Methods

    public object Clone()
    {
      return new AnalysisInfo(this);
    }
    #endregion

    #region ToString

    /// <summary>
    /// Formats Mode and the six flags for logging; Id is not included.
    /// </summary>
    public override String ToString()
    {
      return String.Format("Mode: {0}, LoadAtStartup: {1}, IsBatch: {2}, IsBatchWithUserAdmin: {3}, IsAlarmStatisticActiv: {4}, IsExternalWaterDataActiv: {5}, IsHighLowValueSavingActiv: {6}",
        Mode, IsStandard, IsBatch, IsBatchWithUserAdmin, IsAlarmStatisticActiv, IsExternalWaterDataActiv, IsHighLowValueSavingActiv);
    }
    #endregion

    #region Serialization

    /// <summary>
    /// This write order is the format that Deserialize reads back. The mode goes last as its
    /// integer value; for example, Am_1h is written as 10.
    /// </summary>
    public void Serialize(SerializationWriter sw)
    {
      // A SerializationException is swallowed, which can leave the stream partly written with no
      // signal to the caller.
      try
      {
        sw.Write(IsStandard);
        sw.Write(IsBatch);
        sw.Write(IsBatchWithUserAdmin);
        sw.Write(IsAlarmStatisticActiv);
        sw.Write(IsExternalWaterDataActiv);
        sw.Write(IsHighLowValueSavingActiv);
        sw.Write((Int32)Mode);
      }
      catch (SerializationException e)
      {
      }
    }

    /// <summary>
    /// Reads the fields back in exactly the order Serialize wrote them. A C# enum cast accepts any
    /// integer, so a stored 99 yields a Mode value that matches no named member.
    /// </summary>
    public void Deserialize(SerializationReader sr)
    {
      // A SerializationException is swallowed, so fields read before the failure keep their new
      // values and the rest keep their old ones.
      try
      {
        IsStandard = sr.ReadBoolean();
        IsBatch = sr.ReadBoolean();
        IsBatchWithUserAdmin = sr.ReadBoolean();
        IsAlarmStatisticActiv = sr.ReadBoolean();
        IsExternalWaterDataActiv = sr.ReadBoolean();
        IsHighLowValueSavingActiv = sr.ReadBoolean();
        Mode = (AnalysisInfo.AnalysisMode)sr.ReadInt32();
      }
      catch (SerializationException e)
      {
      }
    }
    #endregion

    #endregion
  }
}
