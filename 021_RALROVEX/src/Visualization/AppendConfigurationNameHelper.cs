using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Helps to understand f a configuration name needs to be appended for the Displayed data.
    /// </summary>
    public static class AppendConfigurationNameHelper
    {
        /// <summary>
        /// Determines if the configuration name needs to be appended for the Displayed data.
        /// </summary>
        public static bool AppendNecessary(ICollection<ConfigurationSelection> selectedConfigurations)
        {
            if (selectedConfigurations.Select(c => c.Name).Distinct().Count() > 1)
            {
                return true;
            }

            if (selectedConfigurations.GroupBy(c => c.ParentDevice.DatabaseId).Count() > 1)
            {
                return true;
            }

            return false;
        }
    }
}
