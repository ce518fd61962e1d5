namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
	/// <summary>
	/// Contains all types for the cell states of the DataGrid.
	/// </summary>
	public enum GridCellStateType
	{
		/// <summary>
		/// Set the read only Mode.
		/// </summary>
		ReadOnly = 0,

		/// <summary>
		/// Set the Selection Mode.
		/// </summary>
		Selection = 1,

		/// <summary>
		/// Set the Enabled Mode.
		/// </summary>
		Enabled = 2
	}
}
