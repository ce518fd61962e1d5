/*
 * Gives every program block a ProgramBlockType, a settable sequence number and a settable file
 * timestamp. All five program configuration and sample event interfaces extend it.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  #region blocktype definitions

  /// <summary>
  /// The values run from 0 to 16 with no gaps, and default(ProgramBlockType) is None.
  /// </summary>
  public enum ProgramBlockType {
    None                    = 0,
    BasicConfiguration      = 1,
    StandardConfiguration   = 2,
    SubProgramConfiguration = 3,
    BasicSampleEvent        = 4,
    StandardSampleEvent     = 5,
    ProgramStop             = 6,
    SubProgramStop          = 7,
    GenericEvent            = 8,
    Cooling                 = 9,
    EmptyStation            = 10,
    Filling                 = 11,
    PreRinsing              = 12,
    Cleaning                = 13,
    Purge                   = 14,
    RinseEmpty              = 15,
    Sampling                = 16
  }

  #endregion

  public interface IProgramBlock : IBlockBase {
    ProgramBlockType   BlockType           { get; }
    int                SequenceNumber      { get; set; }
    DateTime           FileTimestamp       { get; set; }
  }
}
