#region Using Directives

using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
	/// <summary>
	/// Interface for OnlineSettingpages.
	/// </summary>
	internal interface IOnlineSettingsPageInfo
	{
		/// <summary>
		/// Initialize the Page.
		/// It must be called before any other function.
		/// </summary>
		/// <returns>The Control which should be displayed in the OnlineSettings Wizard.</returns>
		Control Initialize();

		/// <summary>
		/// Activate the Configuration Page.
		/// </summary>
		void Activate();

		/// <summary>
		/// GetConfiguration the PageText from the concrete class. 
		/// The text is displayed as tab text in the OnlineSettings Wizard.
		/// </summary>
		string PageText { get; }

		/// <summary>
		/// GetConfiguration and load the OnlineSetting.
		/// </summary>
		IOnlineCommunicationSetting Setting { get; set; }

		/// <summary>
		/// GetConfiguration and load the Device Type.
		/// </summary>
		DeviceCommunicationType DeviceType { get; set; }

		/// <summary>
		/// Gets a value indicating whether automatic device detection is supported or not.
		/// </summary>
		bool SupportsAutomaticDeviceDetection { get; }
	}
}
