/*
 * An analog channel report inherits the digital report's counters and adds min, max and average
 * values. Each extreme has its own timestamp and offset. It also adds a value limit, a state, a
 * mode and batch information.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports
{
    public interface IAnalogChannelReport : IDigitalChannelReport, IEquatable<IAnalogChannelReport>
    {
        float Min { get; set; }

        DateTime MinTimestamp { get; set; }

        TimeSpan MinTimestampOffset { get; set; }

        float Max { get; set; }

        DateTime MaxTimestamp { get; set; }

        TimeSpan MaxTimestampOffset { get; set; }

        float Average { get; set; }

		LimitType ValueLimit { get; set; }

		StateType ValueState { get; set; }

		CounterType ValueMode { get; set; }

        IAnalogChannelReportBatch BatchInformation { get; set; }
    }

	/// <summary>
	/// Batch details for a report: a name, an unsigned number and a status, kept as a business
	/// entity of its own.
	/// </summary>
	public interface IAnalogChannelReportBatch : IBusinessEntity, IEquatable<IAnalogChannelReportBatch>, IBinaryDataAccess
    {
        string BatchName { get; set; }
        
        uint BatchNumber { get; set; }
        
        ReportBatchStates Status { get; set; }
    }
}
