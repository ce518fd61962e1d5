/*
 * Immutable record pairing a successfully exported self-calibration event with the name of the
 * file it was written to.
 */
namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
    public class SelfCalibrationExportSuccess
    {
        public SelfCalibrationExportSuccess(SelfCalibrationEvent calibrationEvent, string fileName)
        {
            FileName = fileName;
            CalibrationEvent = calibrationEvent;
        }


        public string FileName { get; private set; }

        public SelfCalibrationEvent CalibrationEvent { get; private set; }
    }
}
