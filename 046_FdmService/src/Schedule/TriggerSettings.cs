/*
 * Describes when a trigger fires: a period kind plus month, day, hour, minute, interval and
 * priority. Defaults are a minutely period, interval 1 and priority 10. Equality compares only the
 * fields that the chosen period uses.
 */
using System;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    public sealed class TriggerSettings : IEquatable<TriggerSettings>
    {
        public TriggerSettings()
        {
            // Month is not set here, so it keeps its default of 0.
            EventPeriod = EventPeriod.Minutely;
            Day      = 0;
            Min      = 0;
            Hour     = 0;
            Interval = 1;

            // setting these jobs with prio 10 as a default 
            Priority = 10;
        }

        public short Month
        {
            get;
            set;            
        }

        public short Day
        {
            get;
            set;            
        }

        public short Hour
        {
            get;
            set;
        }

        public short Min
        {
            get;
            set;
        }

        public short Interval
        {
            get;
            set;
        }

        public int Priority
        {
            get;
            set;
        }

        public EventPeriod EventPeriod
        {
            get;
            set;
        }

        public bool Equals(TriggerSettings other)
        {
            // Period and priority must match in every case. The switch then compares only the
            // fields that period relies on; for example, two Daily triggers at hour 3, minute 15
            // are equal even if their Interval or Day differ.
            if (other == null || EventPeriod != other.EventPeriod || Priority != other.Priority)
                return false;

            switch (EventPeriod)
            {
                case EventPeriod.Minutely:
                case EventPeriod.Hourly:
                    return Interval == other.Interval;

                case EventPeriod.Daily:
                    return Min == other.Min && Hour == other.Hour;

                case EventPeriod.Weekly:
                case EventPeriod.Monthly:
                case EventPeriod.Quarterly:
                    return Min == other.Min && Hour == other.Hour && Day == other.Day;

                // Both periods are already known to be Extern here, so any two Extern triggers
                // with equal priority are equal.
                case EventPeriod.Extern:
                    return other.EventPeriod == EventPeriod.Extern;

                case EventPeriod.Yearly:
                    return Month == other.Month && Hour == other.Hour && Min == other.Min;

            }

            // Period values not listed in the switch never compare equal.
            return false;
        }
    }
}
