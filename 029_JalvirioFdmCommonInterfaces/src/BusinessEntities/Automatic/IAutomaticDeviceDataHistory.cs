/*
 * Keeps per-device bookkeeping for a configuration: the first and last ids of analog and digital
 * measurements, reports and events, plus a fire time and an error code. HasCurrentIds is a
 * separate settable flag next to these ranges. The type is cloneable and carries the inherited Id.
 */
namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticDeviceDataHistory : IAutomaticEntity, System.ICloneable
    {
        bool HasCurrentIds { get; set; }

        long LastAnalogMeasurementId { get; set; }

        long FirstAnalogMeasurementId { get; set; }

        long LastDigitalMeasurementId { get; set; }

        long FirstDigitalMeasurementId { get; set; }

        long LastReportId { get; set; }

        long FirstReportId { get; set; }

        long LastEventId { get; set; }

        long FirstEventId { get; set; }

        long DeviceId { get; set; }

        long ConfigurationId { get; set; }

        long FireTime { get; set; }

        long ErrorCode { get; set; }
    }
}
