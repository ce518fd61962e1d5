using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{  
  /// <summary>
  /// A class that hold all calibration data sets
  /// </summary>
  [Serializable]
  public class CalDataSetBlock : ISerializable, ICalDataSetBlock
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public CalDataSetBlock()
    {
      DataSetBlockValues = new List<ICalDataSetBlockValue>();
    }

    #region Serialization
    /// <summary>
    /// Initializes a new instance of the <see cref="CalDataSetBlock"/> class. 
    /// Used for deserialization
    /// </summary>
    /// <param name="info">The serialization object which contains all serialized data.</param>
    /// <param name="context">The context of the serialization (us this to get infos about the source of serialization</param>
    /// <remarks>This constructor is required for deserialization</remarks>
    protected CalDataSetBlock(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");

      SampleName = info.GetString("SampleName");
      DataSetUnit = (UnitId)info.GetInt32("DataSetUnit");
      DataSetGuiUnit = (UnitId)info.GetInt32("DataSetGuiUnit");
      DataSetPrecision = info.GetByte("DataSetPrecision");
      DataSetBlockValues = (IList<ICalDataSetBlockValue>)info.GetValue("DataSetBlockValues", typeof(IList<ICalDataSetBlockValue>));
    }
    #endregion

    /// <summary>
    /// Version of block format.
    /// Increase it when members are added, so that deserialization can tell which members are present.
    /// Conditional serialization is possible: example UnitVersionHeader Block can be a null value.
    /// </summary>
    private const byte FdmVersionNumber = 0x00;

    #region Implementation of ICalDataSetBlock
    /// <summary>
    /// Gets or sets the name of the sample.
    /// </summary>
    /// <value>The name of the sample.</value>
    public string SampleName { get; set; }

    /// <summary>
    /// Gets or sets the data set unit.
    /// </summary>
    /// <value>The data set unit.</value>
    public UnitId DataSetUnit { get; set; }

    /// <summary>
    /// Gets or sets the data set gui unit.
    /// </summary>
    /// <value>The data set gui unit.</value>
    public UnitId DataSetGuiUnit { get; set; }

    /// <summary>
    /// Gets or sets the precision of the data set.
    /// </summary>
    /// <value>The precision of the data set.</value>
    public byte DataSetPrecision { get; set; }

    /// <summary>
    /// Gets or sets the data set block values.
    /// </summary>
    /// <value>The data set block values.</value>
    public IList<ICalDataSetBlockValue> DataSetBlockValues { get; private set; }

    public void AddRange(IEnumerable<ICalDataSetBlockValue> dataSetBlockValues)
    {
      foreach (var dataSetBlockValue in dataSetBlockValues)
      {
        DataSetBlockValues.Add(dataSetBlockValue);
      }
    }
    #endregion

    #region From ISerializable
    /// <summary>
    /// Implementation of <see cref="System.Runtime.Serialization.ISerializable"/>
    /// </summary>
    /// <param name="info">Holds all data necessary for serialization.</param>
    /// <param name="context">The context of the serialization action.</param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      info.AddValue("FdmVersionNumber", FdmVersionNumber);
      info.AddValue("SampleName", SampleName);
      info.AddValue("DataSetUnit", DataSetUnit);
      info.AddValue("DataSetGuiUnit", DataSetGuiUnit);
      info.AddValue("DataSetPrecision", DataSetPrecision);
      info.AddValue("DataSetBlockValues", DataSetBlockValues);
    }
    #endregion
  }
}
