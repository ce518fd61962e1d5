namespace Jalvirio.Fdm.Common.BusinessEntities
{
    using System.Collections.Generic;
    using Jalvirio.Fdm.Common.Interfaces;

    /// <summary>
    /// Orders extended timestamps by time, a timestamp of the additional hour after the same time outside it.
    /// </summary>
    public class ExtendedDateTimeComparer : IComparer<IExtendedDateTime>
    {
        public int Compare(IExtendedDateTime x, IExtendedDateTime y)
        {
            int order = x.TimeStamp.CompareTo(y.TimeStamp);
            return order != 0 ? order : x.IsAdditionalHour.CompareTo(y.IsAdditionalHour);
        }
    }
}
