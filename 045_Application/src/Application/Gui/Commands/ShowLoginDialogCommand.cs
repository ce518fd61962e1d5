using System.Windows.Forms;
using Jalvirio.Fdm.Application.Gui.Tools;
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
      var accessControlService = ServiceManager.Instance.AccessControlService;
      using (var dialog = new LoginDialog(new LoginValidationLogic(accessControlService), accessControlService))
      {
        dialog.ShowDialog(m_owner);
      }
    }
  }
}
