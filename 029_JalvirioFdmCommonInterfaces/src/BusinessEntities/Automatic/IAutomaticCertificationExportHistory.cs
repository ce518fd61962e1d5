/*
 * Pairs a device id with its last exported calibration id, alongside the inherited Id.
 */
namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticCertificationExportHistory : IAutomaticEntity
    {
        long DeviceId { get; set; }

        long LastExportedCalibrationId { get; set; }
    }
}
