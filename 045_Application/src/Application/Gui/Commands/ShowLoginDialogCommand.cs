using System.Windows.Forms;
using Jalvirio.Fdm.Application.Gui.Tools;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;

namespace Jalvirio.Fdm.Application.Gui.Commands
{
  /// <summary>
  /// Shows the login dialog; at start-up, closing it without a login closes the application.
  /// </summary>
  internal class ShowLoginDialogCommand : SimpleCommand
  {
    private readonly Form m_owner;
    private readonly bool m_isStartup;

    public ShowLoginDialogCommand(Form owner, bool isStartup)
    {
      m_owner = owner;
      m_isStartup = isStartup;
    }

    public override void Execute()
    {
      var accessControlService = ServiceManager.Instance.AccessControlService;
      using (var dialog = new LoginDialog(new LdapLoginValidationLogic(accessControlService), accessControlService))
      {
        var result = dialog.ShowDialog(m_owner);
        if (result != DialogResult.OK && m_isStartup)
        {
          m_owner.Close();
        }
      }
    }
  }
}
