namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
	/// <summary>
	/// The groups of the task pane.
	/// </summary>
	public enum TaskPaneGroup
	{
		None = 0,

		ReadOut = 1,

		Visualization = 2,

		DataManagement = 3,

		Reporting = 4
	}
}
