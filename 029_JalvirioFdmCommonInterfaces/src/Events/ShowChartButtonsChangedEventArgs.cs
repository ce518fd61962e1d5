/*
 * Event data saying whether chart buttons are visible; handlers may change the value.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    public class ShowChartButtonsChangedEventArgs : EventArgs
    {
        public ShowChartButtonsChangedEventArgs(bool buttonsVisible)
        {
            AreButtonsVisible = buttonsVisible;
        }

        public bool AreButtonsVisible { get; set; }
    }
}
