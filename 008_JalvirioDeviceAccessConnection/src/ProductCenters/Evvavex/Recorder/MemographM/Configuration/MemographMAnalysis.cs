/*
 * Holds an analysis configuration: a list of AnalysisInfo entries and a Dummy value. It can be
 * cloned through the private copy constructor, and written to or read from the fast serialization
 * stream. Serialize and Deserialize must keep the same field order, Dummy first, for a round trip
 * to work.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
  public sealed class MemographMAnalysis : IFastSerializer, ICloneable
  {
    #region Construction

    #region Construct

    public MemographMAnalysis()
    {
    }
    #endregion

    #region ConstructPrivate

    /// <summary>
    /// The entries go into a fresh list, so adding or removing entries on the clone leaves the
    /// original's list as it was; a null list stays null.
    /// </summary>
    private MemographMAnalysis(MemographMAnalysis orig)
    {
      if (orig.AnalysisInfos != null)
        AnalysisInfos = new List<AnalysisInfo>(orig.AnalysisInfos);
      Dummy = orig.Dummy;
    }
    #endregion
    #endregion

    #region Interface

    #region Properties

    public List<AnalysisInfo> AnalysisInfos
    {
      get;
      internal set;
    }
    #endregion

    #region Methods

    public object Clone()
    {
      return new MemographMAnalysis(this);
    }
    #endregion

    #region ToString

    public override String ToString()
    {
      return String.Format("AnalysisInfos: {0}, Dummy: {1}",
                           AnalysisInfos,
                           Dummy);
    }
    #endregion

    #region Properties

    public uint Dummy
    {
      get;
      internal set;
    }
    #endregion

    #region Serialization

    public void Serialize(SerializationWriter sw)
    {
      try
      {
        sw.Write(Dummy);
        sw.Write(AnalysisInfos);
      }
      catch (SerializationException e)
      {
      }
    }

    public void Deserialize(SerializationReader sr)
    {
      try
      {
        Dummy = sr.ReadUInt32();
        // The as cast gives null instead of throwing when the reader returns a list of another
        // type.
        AnalysisInfos = sr.ReadList<AnalysisInfo>() as List<AnalysisInfo>;
      }
      catch (SerializationException e)
      {
      }
    }
    #endregion

    #endregion

  }
}
