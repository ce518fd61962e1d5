/*
 * Decides the display order of combined channels. The first key is the list of selected
 * configurations, taken in the order it was supplied: the first configuration that only one of the
 * two items contains puts that item first. When that does not decide, the item whose lowest
 * channel number is smaller comes first. Null items sort ahead of non-null ones.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{
    using System;
    using System.Collections.Generic;

    using Jalvirio.Fdm.Common.BusinessEntities.Linq;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// Compares two <see cref="CombinedChannelInfo"/> instances and determines the display order.
    /// </summary>
    public class CombinedChannelInfoDisplayOrderComparer : IComparer<CombinedChannelInfo>
    {
        #region Fields
        /// <summary>
        /// Holds the selected configurations in the caller's order.
        /// CompareConfigurationSelectionOrder relies on that order to rank items.
        /// </summary>
        private readonly List<IConfiguration> _selectedConfigurations;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="CombinedChannelInfoDisplayOrderComparer"/>.
        /// </summary>
        /// <param name="selectedConfigurations">The collection of configurations.</param>
        public CombinedChannelInfoDisplayOrderComparer(IEnumerable<IConfiguration> selectedConfigurations)
        {
            _selectedConfigurations = selectedConfigurations.ToList();
        }
        #endregion

        #region IComparer<CombinedChannelInfo> Members
        public int Compare(CombinedChannelInfo x, CombinedChannelInfo y)
        {
            // Two nulls count as equal. A single null sorts before any instance.
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            int result = CompareConfigurationSelectionOrder(x, y);

            if (result != 0)
            {
                return result;
            }

            // The lowest channel number in each item serves as the tie-breaker. For example,
            // channels {4, 2} give 2 and channels {3} give 3, so x comes first.
            int xChannelNumber = x.Channels.Select(c => c.Channel.ChannelNumber).Min();
            int yChannelNumber = y.Channels.Select(c => c.Channel.ChannelNumber).Min();

            return xChannelNumber.CompareTo(yChannelNumber);
        }

        /// <summary>
        /// The loop returns at the first selected configuration that exactly one item uses. For
        /// example, with selected ids [5, 7], x using {7} and y using {5, 7}, id 5 is found only in
        /// y, so the result is 1. Configurations that both items use, or that neither uses, are
        /// skipped.
        /// </summary>
        private int CompareConfigurationSelectionOrder(CombinedChannelInfo x, CombinedChannelInfo y)
        {
            var xConfigurationKeys = x.Channels.Select(c => c.Configuration.DatabaseId).Distinct().ToList();
            var yConfigurationKeys = y.Channels.Select(c => c.Configuration.DatabaseId).Distinct().ToList();

            foreach (var configuration in _selectedConfigurations)
            {
                long configurationKey = configuration.DatabaseId;

                if (xConfigurationKeys.Contains(configurationKey) && !yConfigurationKeys.Contains(configurationKey))
                {
                    return -1;
                }

                if (!xConfigurationKeys.Contains(configurationKey) && yConfigurationKeys.Contains(configurationKey))
                {
                    return 1;
                }
            }

            // Neither item uses a selected configuration the other lacks, so the channel numbers
            // decide.
            return 0;
        }
        #endregion
    }
}
