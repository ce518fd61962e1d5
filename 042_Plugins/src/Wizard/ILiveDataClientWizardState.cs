/*
 * Gives getter-only access to a live data client, to database, option and topology services, and
 * to lists of selected plant nodes and live channels.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.LiveDataInterfaces;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public interface ILiveDataClientWizardState
    {
        ILiveDataClient LiveDataClient { get; }
        IDatabaseService DatabaseService { get; }
        IOptionService OptionService { get; }
        ITopologyService TopologyService { get; }
        /// <summary>
        /// These are IList values, so callers can still change their contents even without setters.
        /// </summary>
        IList<IPlantNode> SelectedDevices { get; }
        IList<ILiveChannel> LiveChannels { get; }
    }
}
