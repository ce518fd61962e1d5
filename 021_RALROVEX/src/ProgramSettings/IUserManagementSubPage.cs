#region Using Directives

using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
	/// <summary>
	/// A sub page of the user management settings.
	/// </summary>
	internal interface IUserManagementSubPage
	{
		UserAuthenticationMode Mode { get; }

		void LoadSettings();

		void SaveSettings();

		bool ValidateSettings();

		UserControl Control { get; }

		bool UserManagementEnabled { get; set; }
	}
}
