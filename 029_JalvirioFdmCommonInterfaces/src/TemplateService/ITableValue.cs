namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System.Drawing;

	/// <summary>
	/// Represents a holder for values that are gonna be printed within a table list
	/// using the PrintService and DataTable.
	/// </summary>
	public interface ITableValue
	{
		/// <summary>
		/// Gets or sets a value containing the actual value.
		/// </summary>
		/// <value>The actual value.</value>
		object Value { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether to use the style properties.
		/// </summary>
		/// <value><c>true</c> if style properties should be used; otherwise, <c>false</c>.</value>
		bool UseStyle { get; set; }

		/// <summary>
		/// Gets or sets the background color the cell is gonna have.
		/// </summary>
		/// <value>The back color.</value>
		/// <remarks>Style properties need to be set to true in order to let this effect work.</remarks>
		Color BackColor { get; set; }

		/// <summary>
		/// Gets or sets the precision used when rendering the decimal value, default is 3.
		/// </summary>
		/// <remarks>Only implemented for decimal numbers.</remarks>
		byte Precision { get; set; }

		/// <summary>
		/// Gets or sets a value containing the tooltip to render, default is empty.
		/// </summary>
		string TooltipText { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether the values <see cref="Value"/> is a time stamps.
		/// </summary>
		bool IsTimeStamp { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether another hour has to be added when the <see cref="IsTimeStamp"/> is set
		/// </summary>
		bool IsAdditionalHour { get; set; }
	}
}
