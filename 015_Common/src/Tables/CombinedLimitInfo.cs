namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{
    using System.Collections.Generic;

    using Jalvirio.Fdm.Common.BusinessEntities.Linq;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// A class that holds a collection of limit info objects describing the same limit per configuration.
    /// </summary>
    public class CombinedLimitInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="CombinedLimitInfo"/>.
        /// </summary>
        /// <param name="limitInfoList">The list limit info objects, where all describe the same limit but for multiple configurations.</param>
        public CombinedLimitInfo(IList<LimitInfo> limitInfoList)
        {
            if (limitInfoList == null || limitInfoList.Count == 0)
            {
                throw new System.ArgumentException("Invalid limit collection.", "limitInfoList");
            }

            this.LimitInfoList = limitInfoList;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a list of limit info objects, where all describe the same limit but for multiple configurations.
        /// </summary>
        public IList<LimitInfo> LimitInfoList { get; private set; }

        /// <summary>
        /// Gets the limit's description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.LimitInfoList.First().Limit.Description;
            }
        }
        #endregion
    }
}
