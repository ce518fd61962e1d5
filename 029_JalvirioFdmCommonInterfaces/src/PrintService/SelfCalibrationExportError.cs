/*
 * Immutable description of one failed self-calibration export: an error code, the event involved,
 * a message and an optional file name. FileName is null unless a file name was passed.
 */
namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
    public class SelfCalibrationExportError
    {
        public SelfCalibrationExportError(
            ExportSelfCalibrationErrorInfo errorCode,
            SelfCalibrationEvent calibrationEvent, 
            string message,
            string fileName = null)
        {
            ErrorCode = errorCode;
            FileName = fileName;
            CalibrationEvent = calibrationEvent;
            Message = message;
        }

        public ExportSelfCalibrationErrorInfo ErrorCode { get; private set; }

        public string FileName { get; private set; }

        public SelfCalibrationEvent CalibrationEvent { get; private set; }
        public string Message { get; private set; }
    }
}
