using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
  /// <summary>
  /// A class that hold all calibration result information
  /// </summary>
  internal class CalBlock : ICalBlock
  {
    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public CalBlock()
    {
      ResultBlocks = new List<ICalResultBlock>();
      ReferenceBlocks = new List<ICalReferenceBlock>();
      DataSetBlocks = new List<ICalDataSetBlock>();
      StandardAdditionBlocks = new List<ICalStandardAdditionBlock>();
      CalibrationSampleBlock = new List<ICalSampleBlock>();
    }
    #endregion

    #region Implementation of ICalBlock
    /// <summary>
    /// Gets or sets the base block.
    /// </summary>
    /// <value>The base block.</value>
    public ICalBaseBlock BaseBlock { get; set; }


    /// <summary>
    /// Gets or sets the result blocks.
    /// </summary>
    /// <value>The result blocks.</value>
    public IList<ICalResultBlock> ResultBlocks { get; private set; }


    /// <summary>
    /// Gets or sets the reference blocks.
    /// </summary>
    /// <value>The reference blocks.</value>
    public IList<ICalReferenceBlock> ReferenceBlocks { get; private set; }


    /// <summary>
    /// Gets or sets the data set block.
    /// </summary>
    /// <value>The data set block.</value>
    public IList<ICalDataSetBlock> DataSetBlocks { get; private set; }

    /// <summary>
    /// Gets or sets the standard addition blocks-
    /// </summary>
    /// <value>The standard addition block.</value>
    public IList<ICalStandardAdditionBlock> StandardAdditionBlocks { get; private set; }

    /// <summary>
    /// Gets or sets the calibration sample block.
    /// </summary>
    /// <value>The calibration sample block.</value>
    public IList<ICalSampleBlock> CalibrationSampleBlock { get; private set; }

    public void AddResultBlock(ICalResultBlock block)
    {
      ResultBlocks.Add(block);
    }

    public void AddReferenceBlock(ICalReferenceBlock block)
    {
      ReferenceBlocks.Add(block);
    }

    public void AddDataSetBlock(ICalDataSetBlock block)
    {
      DataSetBlocks.Add(block);
    }

    public void AddStandardAddtionBlock(ICalStandardAdditionBlock block)
    {
      StandardAdditionBlocks.Add(block);
    }

    public void AddCalibrationSampleBlock(ICalSampleBlock block)
    {
      CalibrationSampleBlock.Add(block);
    }
    #endregion
  }
}
