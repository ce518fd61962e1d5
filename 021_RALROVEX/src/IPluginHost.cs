#region Using Directives

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;

using Infragistics.Win.UltraWinToolbars;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
	/// <summary>
	/// The host which provides services to plugins.
	/// </summary>
	public interface IPluginHost
	{
		/// <summary>
		/// Gets the service manager.
		/// </summary>
		IServiceManager Services { get; }

		/// <summary>
		/// Gets the window manager.
		/// </summary>
		IWindowManager WindowManager { get; }

		/// <summary>
		/// Gets the access control service.
		/// </summary>
		IAccessControlService AccessControlService { get; }

		/// <summary>
		/// Gets the audit trail service.
		/// </summary>
		IAuditTrailService AuditTrailService { get; }

		/// <summary>
		/// Gets the toolbars manager of the main window.
		/// </summary>
		UltraToolbarsManager ToolbarsManager { get; }

		/// <summary>
		/// Gets the extras menu.
		/// </summary>
		PopupMenuTool ExtrasMenu { get; }

		/// <summary>
		/// Gets the file menu.
		/// </summary>
		PopupMenuTool FileMenu { get; }
	}
}
