/*
 * Bundles one channel with its configuration, configuration name, analysis type and wizard channel
 * types, all fixed at construction. It also holds settable setup-state slots and flags for which
 * batch and report columns to show. The combinable comparers match entries by AnalysisType,
 * ConfigName and Channel.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{
  public class ChannelInfo
  {
    /// <summary>
    /// Arguments are stored as given, without null checks.
    /// </summary>
    public ChannelInfo(IConfiguration configuration, IChannel channel, AnalysisType analysisType, WizardChannelTypes channelTypes, string configName)
    {
      Configuration = configuration;
      Channel = channel;
      AnalysisType = analysisType;
      ConfigName = configName;
      ChannelTypes = channelTypes;
    }

    public IChannel Channel { get; private set; }

    public IConfiguration Configuration { get; private set; }

    public string ConfigName { get; private set; }

    public AnalysisType AnalysisType { get; private set; }

    /// <summary>
    /// The state slots and column flags are all set after construction, so they start as null or
    /// false.
    /// </summary>
    public IChannelSetUpState ChannelState { get; set; }

    public bool ShowBatchColumns { get; set; }

    public bool ShowExternalBatchColumns { get; set; }

    public bool ShowBatchUserNames { get; set; }

    public bool ShowExternalWaterReportColumns { get; set; }

    public bool ShowWasteWaterReportColumns { get; set; }

    public WizardChannelTypes ChannelTypes { get; private set; }

    public IChannelSetUpState MinChannelState { get; set; }

    public IChannelSetUpState MaxChannelState { get; set; }

    public IChannelSetUpState AverageChannelState { get; set; }

    public IChannelSetUpState CounterChannelState { get; set; }

  }
}
