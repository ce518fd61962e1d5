#region Using Directives

using System;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
	/// <summary>
	/// Contains all columns which can be selected.
	/// </summary>
	[Flags]
	public enum SelectableColumns
	{
		/// <summary>
		/// Columns which can not be selected.
		/// </summary>
		None = 0,

		/// <summary>
		/// Selectable column. Show the min column if Mode is available.
		/// </summary>
		ColumnMin = 1,

		/// <summary>
		/// Selectable column. Show the max column if mode is available.
		/// </summary>
		ColumnMax = 1 << 1,

		/// <summary>
		/// Selectable column. Show the average column if mode is available.
		/// </summary>
		ColumnAverage = 1 << 2,

		/// <summary>
		/// Selectable column. Show the column.
		/// </summary>
		ColumnInstantOrTotalCounter = 1 << 3,

		/// <summary>
		/// Selectable column. Show the column.
		/// </summary>
		ColumnStatusOrCounter = 1 << 4,
	}
}
