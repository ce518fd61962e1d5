/*
 * Wires the toolbar manager of the main window to the application's actions. SetupMenu runs once
 * after the tools exist: it binds the "ViewTaskBar" state button to the task pane toggle command
 * through ToggleCommandUI, then subscribes one ToolClick handler that dispatches on the tool key.
 * That key has no case in the switch, and keys without a case are ignored.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Application.Gui.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using EH.Fdm.Common.Branding.Properties;

namespace Jalvirio.Fdm.Application.Gui.Tools
{
  /// <summary>
  /// Connects the tools of the main menu with what each of them runs.
  /// </summary>
  internal class MenuManager
  {
    private readonly UltraToolbarsManager m_toolbarsManager;
    private readonly Form m_mainWindow;
    private readonly ShowTaskPaneCommand m_showTaskPaneCommand = new ShowTaskPaneCommand();

    public MenuManager(UltraToolbarsManager toolbarsManager, Form mainWindow)
    {
      m_toolbarsManager = toolbarsManager;
      m_mainWindow = mainWindow;
    }

    public void SetupMenu()
    {
      var taskPaneTool = (StateButtonTool)m_toolbarsManager.Tools["ViewTaskBar"];
      // The command starts with the button's checked value, so both begin in the same state.
      m_showTaskPaneCommand.State = taskPaneTool.Checked;
      new ToggleCommandUI<ShowTaskPaneCommand>(taskPaneTool, m_showTaskPaneCommand);
      // Subscribed here only; calling SetupMenu a second time would run each click's action twice.
      m_toolbarsManager.ToolClick += OnToolClick;
    }

    private void OnToolClick(object sender, ToolClickEventArgs e)
    {
      // Fetched on every click, so the handler always uses the service manager's current access
      // control service.
      var accessControlService = ServiceManager.Instance.AccessControlService;
      switch (e.Tool.Key)
      {
        case "LoginUnderOtherUserName":
          new ShowLoginDialogCommand(m_mainWindow, false).Execute();
          break;
        case "ChangePassword":
          // The dialog's result is not needed: the dialog changes the password itself before it
          // returns OK.
          using (var dialog = new ChangePasswordDialog(accessControlService))
          {
            dialog.ShowDialog(m_mainWindow);
          }
          break;
        case "Logoff":
          accessControlService.LogOut(false);
          break;
        case "FileExit":
          m_mainWindow.Close();
          break;
        case "ExtrasOptions":
          new ShowSettingsDialogCommand(m_mainWindow, accessControlService).Execute();
          break;
        case "HelpContents":
          OnlineHelp.OpenHelp(m_mainWindow, OnlineHelpKey.Overview);
          break;
        case "ChangeLicense":
          OnlineHelp.OpenLicenseInfo();
          break;
        case "HelpAbout":
          // The About text joins the branded application name with the product version of the
          // running application.
          MessageBox.Show(m_mainWindow, Resources.AboutApplicationName + " " + System.Windows.Forms.Application.ProductVersion,
            Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
          break;
      }
    }
  }
}
