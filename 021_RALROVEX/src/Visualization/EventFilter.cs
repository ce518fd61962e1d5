/*
 * Holds settings for filtering device events: a device name, a flag to ignore categories, and a
 * category list that starts empty and grows through AddRange.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    public class EventFilter
    {
        public EventFilter()
        {
            Categories = new List<DeviceEventCategoryType>();
        }

        public string DeviceName
        {
            get; set;
        }

        public bool IgnoreCategories
        {
            get;
            set;
        }

        public IList<DeviceEventCategoryType> Categories
        {
            get; private set;
        }

        /// <summary>
        /// The cast works because the constructor assigns a List and the private setter keeps any
        /// other list from being assigned.
        /// </summary>
        public void AddRange(ICollection<DeviceEventCategoryType> categories)
        {
            ((List<DeviceEventCategoryType>)Categories).AddRange(categories);
        }
    }
}
