/*
 * Holds one batch definition: an Id, a Description and a list of group numbers. It can be cloned
 * and written to or read from the fast serialization stream. Serialize writes Id, Groups, then
 * Description, and Deserialize reads them back in that same order, so the two must change
 * together.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
  public sealed class MemographMBatch : IFastSerializer, ICloneable
  {
    #region Construction

    #region Construct

    /// <summary>
    /// Groups starts as an empty list, so a new batch can be filled without a null check.
    /// </summary>
    public MemographMBatch()
    {
      Groups = new List<UInt16>();
    }
    #endregion

    #region ConstructPrivate

    private MemographMBatch(MemographMBatch orig)
    {
      Id = orig.Id;
      Description = orig.Description;
      // A new list is built even when the original's Groups is null, so a clone always has its own
      // non-null list.
      Groups = new List<UInt16>();
      if(orig.Groups != null)
        Groups.AddRange(orig.Groups);
    }
    #endregion
    #endregion

    #region Interface

    #region Properties

    public String Description
    {
      get;
      internal set;
    }
    #endregion

    #region Properties

    public UInt16 Id
    {
      get;
      set;
    }
    #endregion

    #region Properties

    public List<UInt16> Groups
    {
      get;
      internal set;
    }
    #endregion

    #region Methods

    public object Clone()
    {
      return new MemographMBatch(this);
    }
    #endregion

    #region ToString

    /// <summary>
    /// Description is shown under the label Category, and Id under Number.
    /// </summary>
    public override String ToString()
    {
      return String.Format("Category: {0}, Number: {1}, Groups: {2}",
                           Description,
                           Id,
                           Groups);
    }
    #endregion

    #region Serialization

    public void Serialize(SerializationWriter sw)
    {
      try
      {
        sw.Write(Id);
        sw.Write(Groups);
        sw.Write(Description);
      }
      catch (SerializationException e)
      {
      }
    }

    public void Deserialize(SerializationReader sr)
    {
      try
      {
        Id = sr.ReadUInt16();
        Groups = sr.ReadList<UInt16>() as List<UInt16>;
        Description = sr.ReadString();
      }
      catch (SerializationException e)
      {
      }
    }
    #endregion

    #endregion
  }
}
