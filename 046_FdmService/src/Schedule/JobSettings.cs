/*
 * Holds one scheduled job's settings: a name and group with defaults, the type in Typ, and a map
 * of extra data values.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    public sealed class JobSettings
    {
        public JobSettings()
        {
            Name  = "FdmDefaultJobName";
            Group = "FdmDefaultJobGroup";
            // Created once here, and the setter is private, so callers add entries to this
            // dictionary rather than replace it, and it is never null after construction.
            DataMap = new Dictionary<string, object>();
        }

        public string Name
        {
            get;
            set;
        }

        public string Group
        {
            get;
            set;
        }

        public Type Typ
        {
            get;
            set;
        }

        public System.Collections.IDictionary DataMap
        {
            get;
            private set;
        }
    }
}
