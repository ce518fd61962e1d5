using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Event arguments class passed when the selection changes
    /// in measurement list.
    /// </summary>
    public class MeasurementSelectionChangedEventArgs : EventArgs
    {
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="selectedTimes">A list of times corresponding to the current selection.</param>
		/// <param name="selectedPeriods">A list of periods corresponding to the current selection.</param>
		public MeasurementSelectionChangedEventArgs(IList<DateTime> selectedTimes, IList<IPeriod> selectedPeriods)
		{
			SelectedTimes = selectedTimes;
			SelectedPeriods = selectedPeriods;
		}

		/// <summary>
		/// A list of times for the current selection.
		/// </summary>
		public IList<DateTime> SelectedTimes { get; private set; }

		/// <summary>
		/// A list of periods for the current selection.
		/// </summary>
		public IList<IPeriod> SelectedPeriods { get; private set; }
	}
}
