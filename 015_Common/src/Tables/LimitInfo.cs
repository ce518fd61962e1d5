namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// Contains both a configuration and the limit's reference for charting puropses.
    /// </summary>
    public class LimitInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="LimitInfo"/>.
        /// </summary>
        /// <param name="configuration">The configuration information describing where the limit data came from.</param>
        /// <param name="limit">The limit reference.</param>
        /// <param name="analysisType">The requested analysis</param>
        /// <param name="configName">The requested config Name</param>
        public LimitInfo(IConfiguration configuration, ILimit limit, AnalysisType analysisType, string configName)
        {
            this.Configuration = configuration;
            this.Limit = limit;
            this.AnalysisType = analysisType;
            this.ConfigName = configName;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the analysis type for this limit
        /// </summary>
        public AnalysisType AnalysisType { get; private set; }

        /// <summary>
        /// Gets the limit config name
        /// </summary>
        public string ConfigName { get; private set; }

        /// <summary>
        /// Gets the limit's configuration.
        /// </summary>
        public IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Gets the limit's reference.
        /// </summary>
        public ILimit Limit { get; private set; }
        #endregion
    }
}
