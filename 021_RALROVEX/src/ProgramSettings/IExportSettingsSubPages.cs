#region Using Directives

using System.Windows.Forms;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
	/// <summary>
	/// A sub page of the export settings.
	/// </summary>
	public interface IExportSettingsSubPage
	{
		void LoadSettings();

		void SaveSettings();

		UserControl Control { get; }

		string SettingsName { get; }
	}
}
