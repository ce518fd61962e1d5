using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks
{
  /// <summary>
  /// A class that hold all calibration result information.
  /// Analyzer version.
  /// </summary>
  public class AnalyzerCalBlock : IAnalyzerCalBlock
  {
    #region Construction
    /// <summary>
    /// Constructor
    /// </summary>
    public AnalyzerCalBlock()
    {
      BaseBlock = new AnalyzerCalBaseBlock();

      ResultBlocks = new List<IAnalyzerCalResultBlock>();
      AdditionalBlocks = new List<IAnalyzerCalAdditionalInfoBlock>();
      PointBlocks = new List<IAnalyzerCalPointBlock>();
    }
    #endregion

    #region Implementation of IAnalyzerCalBlock
    /// <summary>
    /// Gets or sets the base block.
    /// </summary>
    /// <value>The base block.</value>
    public IAnalyzerCalBaseBlock BaseBlock { get; set; }

    /// <summary>
    /// Gets or sets the result blocks.
    /// </summary>
    /// <value>The result blocks.</value>
    public IList<IAnalyzerCalResultBlock> ResultBlocks { get; private set; }

    /// <summary>
    /// Gets or sets the additional blocks.
    /// </summary>
    /// <value>The aditional blocks.</value>
    public IList<IAnalyzerCalAdditionalInfoBlock> AdditionalBlocks { get; private set; }

    /// <summary>
    /// Gets or sets the point blocks.
    /// </summary>
    /// <value>The point blocks.</value>
    public IList<IAnalyzerCalPointBlock> PointBlocks { get; private set; }
    #endregion

    #region Adding methods
    /// <summary>
    ///  Adds the result block.
    /// </summary>
    /// <param name="block">The block.</param>
    public void AddResultBlock(IAnalyzerCalResultBlock block)
    {
      ResultBlocks.Add(block);
    }

    /// <summary>
    /// Adds the additional info block.
    /// </summary>
    /// <param name="block">The block.</param>
    public void AddAdditionalInfoBlock(IAnalyzerCalAdditionalInfoBlock block)
    {
      AdditionalBlocks.Add(block);
    }

    /// <summary>
    /// Adds the point block.
    /// </summary>
    /// <param name="block">The block.</param>
    public void AddPointBlock(IAnalyzerCalPointBlock block)
    {
      PointBlocks.Add(block);
    }  
    #endregion
  }
}
