namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	/// <summary>
	/// Represents the grid layout.
	/// </summary>
	public enum GridLayout
	{
		/// <summary>
		/// Grid disabled.
		/// </summary>
		Disabled,

		/// <summary>
		/// Grid with default interval.
		/// </summary>
		EnabledWithAutomaticInterval,

		/// <summary>
		/// Grid with custom interval.
		/// </summary>
		EnabledWithCustomInterval
	}
}
