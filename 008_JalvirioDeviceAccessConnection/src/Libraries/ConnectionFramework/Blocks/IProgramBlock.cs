using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  #region blocktype definitions

  public enum ProgramBlockType {
    None                    = 0,
    BasicConfiguration      = 1,
    StandardConfiguration   = 2,
    SubProgramConfiguration = 3,
    BasicSampleEvent        = 4,
    StandardSampleEvent     = 5,
    ProgramStop             = 6,
    SubProgramStop          = 7,
    GenericEvent            = 8
  }

  #endregion

  public interface IProgramBlock : IBlockBase {
    ProgramBlockType   BlockType           { get; }
    int                SequenceNumber      { get; set; }
    DateTime           FileTimestamp       { get; set; }
  }
}
