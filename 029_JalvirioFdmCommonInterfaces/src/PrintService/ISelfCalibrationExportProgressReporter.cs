/*
 * Callback contract for a self-calibration export: progress as a byte plus text, then a list of
 * successes or a list of errors.
 */
namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
	using System.Collections.Generic;

	public interface ISelfCalibrationExportProgressReporter
	{
		void OnFailed(IList<SelfCalibrationExportError> errors);
		void OnProgress(byte progress, string informationText);
		void OnSuccess(IList<SelfCalibrationExportSuccess> info);
	}
}
