/*
 * Holds a configuration, its name and its batches grouped by batch setting. The constructor stores
 * each argument as given, and the private setters keep the values fixed after construction.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile
{
    internal class ConfigurationWithBatches
    {
        public ConfigurationWithBatches(IConfiguration configuration, string configurationName,
            IDictionary<IBatchSetting, IList<IBatch>> batches)
        {
            Configuration = configuration;
            Batches = batches;
            ConfigurationName = configurationName;
        }

        #region Properties

        public IConfiguration Configuration { get; private set; }

        public string ConfigurationName { get; private set; }

        /// <summary>
        /// Each batch setting key maps to its own list of batches.
        /// </summary>
        public IDictionary<IBatchSetting, IList<IBatch>> Batches { get; private set; }

        #endregion
    }
}
