namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
	///<summary>
	/// The data exported.
	///</summary>
	public enum ExportDataType
	{
		ValuesTable = 0, 
		EventsTable = 1,
		ValuesAndEventsTable = 2
	}
}
