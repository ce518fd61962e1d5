/*
 * Snapshots the timestamp, user name, category text and full event text of an audit trail event
 * into properties that only this class can set, and can duplicate that snapshot through Clone.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Plugin.AuditTrail
{
    internal class EventBinding : ICloneable
    {
        public EventBinding(IAuditTrailEvent auditTrailEvent)
        {
            TimeStamp = auditTrailEvent.TimeStamp;
            UserName = auditTrailEvent.UserName;
            Category = auditTrailEvent.CategoryText;
            Text = auditTrailEvent.FullEventText;
        }

        private EventBinding()
        {
        }

        public object Clone()
        {
            // The private parameterless constructor lets the copy be built from this instance's
            // stored values instead of from an event.
            return new EventBinding
                       {
                           TimeStamp = TimeStamp,
                           UserName = UserName,
                           Category = Category,
                           Text = Text
                       };
        }

        public DateTime TimeStamp { get; private set; }
        public string UserName { get; private set; }
        public string Category { get; private set; }
        public string Text { get; private set; }
    }
}
