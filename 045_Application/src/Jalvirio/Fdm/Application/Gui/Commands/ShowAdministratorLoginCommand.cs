/*
 * Shows the login dialog with validation logic that confirms an administrator login, built from
 * the service manager's access control and audit trail services. The dialog's result is kept in
 * Result for the caller to read after Execute returns, and the dialog is disposed before that.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Application.Gui.Tools;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;

namespace Jalvirio.Fdm.Application.Gui.Commands
{
  /// <summary>
  /// Asks for the login of an administrator.
  /// </summary>
  internal class ShowAdministratorLoginCommand : SimpleCommand
  {
    private readonly Form m_owner;

    public ShowAdministratorLoginCommand(Form owner)
    {
      m_owner = owner;
    }

    public DialogResult Result { get; private set; }

    public override void Execute()
    {
      var services = ServiceManager.Instance;
      var logic = new ConfirmByAdministratorLoginValidationLogic(services.AccessControlService, services.AuditTrailService);
      using (var dialog = new LoginDialog(logic, services.AccessControlService))
      {
        Result = dialog.ShowDialog(m_owner);
      }
    }
  }
}
