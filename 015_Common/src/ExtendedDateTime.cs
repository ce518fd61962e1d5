namespace Jalvirio.Fdm.Common.BusinessEntities
{
    using System;
    using Jalvirio.Fdm.Common.Interfaces;

    /// <summary>
    /// A timestamp together with the flag that it lies in the additional hour at the end of daylight saving time.
    /// </summary>
    [Serializable]
    public class ExtendedDateTime : IExtendedDateTime
    {
        public ExtendedDateTime(DateTime timeStamp, bool isAdditionalHour)
        {
            TimeStamp = timeStamp;
            IsAdditionalHour = isAdditionalHour;
        }

        public DateTime TimeStamp { get; private set; }

        public bool IsAdditionalHour { get; private set; }
    }
}
