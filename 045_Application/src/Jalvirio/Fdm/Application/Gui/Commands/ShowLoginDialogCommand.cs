using System.Windows.Forms;
using Jalvirio.Fdm.Application.Gui.Tools;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;

namespace Jalvirio.Fdm.Application.Gui.Commands
{
  /// <summary>
  /// Shows the login dialog; closing it while nobody is logged in closes the main window.
  /// </summary>
  internal class ShowLoginDialogCommand : SimpleCommand
  {
    private readonly Form m_owner;

    /// <param name="owner">The main window.</param>
    /// <param name="isStartup">Whether it is the login at start-up (the dialog behaves the same).</param>
    public ShowLoginDialogCommand(Form owner, bool isStartup)
    {
      m_owner = owner;
    }

    public override void Execute()
    {
      var services = ServiceManager.Instance;
      // the dialog closes, and the main window is closed here: Mono doesn't close a window disabled by a modal dialog
      var logic = new ApplicationLoginValidationLogic(services.AccessControlService, services.AuditTrailService, true);
      using (var dialog = new LoginDialog(logic, services.AccessControlService))
      {
        while (dialog.ShowDialog(m_owner) != DialogResult.OK && services.AccessControlService.UserRole == UserRoleType.NoRole)
        {
          m_owner.Close();
          if (m_owner.IsDisposed)
          {
            return;
          }
        }
      }
    }
  }
}
