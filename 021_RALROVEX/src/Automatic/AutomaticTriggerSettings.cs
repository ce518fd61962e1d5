/*
 * A plain property bag for automatic trigger settings: every member is an auto-property with no
 * validation, so callers must check ranges and combinations themselves.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    public class AutomaticTriggerSettings
    {
        #region Parameter
        public Boolean IsActiv { get; set; }

        public Boolean IsAdditionalExtern { get; set; }

        public Boolean CanExtern { get; set; }

        public Boolean CanAdditionalExtern { get; set; }

        public AutomaticTriggerTimeEvents EventKey { get; set; }

        /// <summary>
        /// Null means unset; the nullable start fields below work the same way.
        /// </summary>
        public int? RepeatAll { get; set; }

        public short? StartDay { get; set; }

        public short? StartMonth { get; set; }

        public DateTime? StartTime { get; set; }
        #endregion
    }
}
