namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	public interface IToolbarItem
	{
		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="IToolBarButtonInfo"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		bool Enabled
		{
			get; set;
		}
		#endregion Properties
	}
}
