/*
 * Represents a device channel that also carries a data channel configuration block, which only
 * code in this assembly can set. Clone runs the private copy constructor. That constructor copies
 * the base channel fields and stores the block's own Clone result instead of the original
 * reference.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Shared.Serialization;
using CDBlocks = Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Channels
{
  /// <summary>
  ///   Device Channel for the configurations in the datalogbook.
  /// </summary>
  public sealed class DataLogbookChannel : Jalvirio.DeviceAccess.Connection.Shared.Channels.DeviceChannelBase
  {

    #region Construction

    public DataLogbookChannel( ) { }

    #endregion
    #region Value Import
    private DataLogbookChannel(DataLogbookChannel orig)
      : base(orig)
    {
      // Needs ChannelConfiguration to be set on the source; a null block throws here.
      this.ChannelConfiguration = (CDBlocks::IDataChannelConfigurationBlock)orig.ChannelConfiguration.Clone( );
    }
    #endregion
    #region Properties
    public IDataChannelConfigurationBlock ChannelConfiguration { get; internal set; }
    #endregion

    #region Methods

    public void UpdateChannelNumber(UInt16 channelNumber)
    {
      this.Number = channelNumber;
    }

    public override object Clone( )
    {
      return new DataLogbookChannel(this);
    }
    #endregion
  }

 
}
