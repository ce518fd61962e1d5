using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Shared.Serialization;
using CDBlocks = Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Channels
{
  /// <summary>
  ///   Device Channel for the configurations in the datalogbook.
  /// </summary>
  public sealed class AnalysatorDataLogbookChannel : DeviceChannelBase
  {

    #region Construction

    public AnalysatorDataLogbookChannel( ) { }

    #endregion
    #region Value Import
    private AnalysatorDataLogbookChannel(AnalysatorDataLogbookChannel orig)
      : base(orig)
    {
      this.ChannelConfiguration = (CDBlocks:: IAnalysatorDataChannelConfigurationBlock)orig.ChannelConfiguration.Clone( );
    }
    #endregion
    #region Properties
    public IAnalysatorDataChannelConfigurationBlock ChannelConfiguration { get; internal set; }

    #endregion

    #region Methods

    /// <summary>
    /// Updates the channel number
    /// </summary>
    /// <param name="channelNumber"></param>
    public void UpdateChannelNumber(UInt16 channelNumber)
    {
      this.Number = channelNumber;
    }
    /// <summary>
    /// Is called by the system if the channel is cloned.
    /// </summary>
    public override object Clone( )
    {
      return new AnalysatorDataLogbookChannel(this);
    }
    #endregion
  }

 
}
