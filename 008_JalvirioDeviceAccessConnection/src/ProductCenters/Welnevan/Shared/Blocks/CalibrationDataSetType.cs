/*
 * Numbers the kinds of calibration data sets, with zero meaning none.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
	public enum CalibrationDataSetType
	{
		None = 0,
		MemosensCalibration = 1,
		SamplerCalibration = 2,
		AnalyzerCalibration = 3
	}
}
