#region Using Directives

using System;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
	/// <summary>
	/// Additional properties to be set for setting pages.
	/// </summary>
	internal interface ISettingPageOptions
	{
		/// <summary>
		/// Whether to show the checkbox for client id.
		/// </summary>
		bool ShowClientId { get; set; }

		/// <summary>
		/// Called when the IsValid-state changed its value.
		/// </summary>
		event EventHandler<EventArgs> IsValidChanged;

		/// <summary>
		/// Whether the page is in a valid state and setting can be loaded.
		/// </summary>
		bool IsValid { get; }
	}
}
