/*
 * Event data holding the selected times and periods. Both lists are stored as passed, not copied,
 * and are null if the caller passes null.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    public class EventsSelectionChangedEventArgs : EventArgs
    {
        public EventsSelectionChangedEventArgs(IList<DateTime> selectedTimes, IList<IPeriod> selectedPeriods)
        {
            SelectedTimes = selectedTimes;
            SelectedPeriods = selectedPeriods;
        }

        public IList<DateTime> SelectedTimes { get; private set; }

        public IList<IPeriod> SelectedPeriods { get; private set; }
    }
}
