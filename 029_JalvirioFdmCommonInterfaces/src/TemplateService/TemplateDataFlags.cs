namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;

	/// <summary>
	/// Bitwise flags for the visualization template.
	/// </summary>
	[Flags]
	public enum TemplateDataFlags
	{
		/// <summary>
		/// No entry
		/// </summary>
		None = 0,

		/// <summary>
		/// This visualization template can be deleted.
		/// </summary>
		CanBeDeleted = 1,
		ForceUpdateOfConfigurationData = 2,
		ReadOnly = 4
	}
}
