/*
 * Event data carrying a period and a flag for whether it is valid; both are set once in the
 * constructor and cannot be changed afterwards.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector
{
    public class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(bool isValid, IPeriod range)
        {
            IsValid = isValid;
            Range = range;
        }

        public IPeriod Range { get; private set; }

        public bool IsValid { get; private set; }
    }
}
