using System.Collections.Generic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Helpers shared by the visualization data managers and wizards.
    /// </summary>
    public static class VisualizationTools
    {
        /// <summary>
        /// Tells whether batch settings (instead of channels only) are selected in any of the configurations.
        /// </summary>
        public static bool IsBatchSettingsSelected(IEnumerable<ConfigurationSelection> selectedConfigurations)
        {
            if (selectedConfigurations == null)
            {
                return false;
            }
            foreach (ConfigurationSelection configurationSelection in selectedConfigurations)
            {
                if (configurationSelection.SelectedBatchSettings.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
