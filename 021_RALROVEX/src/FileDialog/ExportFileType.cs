namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
	/// <summary>
	/// The file type of an export.
	/// </summary>
	public enum ExportFileType
	{
		None = 0,

		Excel = 1,

		Csv = 2,

        CsvEnergyMonitoring = 3
	}
}
