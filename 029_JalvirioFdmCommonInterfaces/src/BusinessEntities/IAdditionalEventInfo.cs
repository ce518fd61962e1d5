using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities {
    public interface IAdditionalEventInfo : IEquatable<IAdditionalEventInfo>, IBinaryDataAccess {
        /// <summary>
        /// flags: hourly change
        /// flags: comment information 
        /// flags: text of saved pump event
        /// </summary>
        short Flags { get; set; }

        /// <summary>
        /// id of the channel which caused the event
        /// </summary>
        int ChannelNumber { get; set; }

        /// <summary>
        /// start time of event: e.g. start of a certain limit failure
        /// </summary>
        DateTime StartTime { get; set; }

        /// <summary>
        /// time offset of event start time
        /// </summary>
        TimeSpan StartTimeOffset { get; set; }

        /// <summary>
        /// value describing the duration of an event in seconds
        /// e.g. duration of a certain limit failure
        /// </summary>
        uint Duration { get; set; }
        /// <summary>
        /// value referring to a channel e.g. higher temperature of limit failure
        /// </summary>
        float HighValue { get; set; }

        /// <summary>
        /// dimension of high value
        /// </summary>
        string HighValueDimension { get; set; }

        /// <summary>
        /// value describing a process amount
        /// </summary>
        double Amount { get; set; }

        /// <summary>
        /// dimension of amount
        /// </summary>
        string AmountDimension { get; set; }

        /// <summary>
        /// possible amount precision
        /// </summary>
        byte Precision { get; }

        bool IsStartTimeAvailable { get; }

        bool IsDurationAvailable { get; }

        bool IsHighValueAvailable { get; }

        bool IsAmountAvailable { get; }

        bool IsChannelNumberAvailable { get; }
    }
}
