/*
 * Builds the program settings dialog page by page, shows it modally over the owner and, once it
 * closes, may ask the main window to close. Five pages are always added; three more are added only
 * while the database layer is available. The user administration page among those decides
 * afterwards whether a restart is required.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Application.Gui.Tools;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings;
using Jalvirio.Fdm.Application.Gui.Properties;

namespace Jalvirio.Fdm.Application.Gui.Commands
{
  /// <summary>
  /// Shows the program settings dialog with the application's settings pages.
  /// </summary>
  internal class ShowSettingsDialogCommand : SimpleCommand
  {
    private readonly Form m_owner;
    private readonly IAccessControlService m_accessControlService;

    public ShowSettingsDialogCommand(Form owner, IAccessControlService accessControlService)
    {
      m_owner = owner;
      m_accessControlService = accessControlService;
    }

    public override void Execute()
    {
      var services = ServiceManager.Instance;
      using (var dialog = new ProgramSettingsDialog())
      {
        dialog.AddPage(new GeneralSettingsPage(services.OptionService), Resources.settings);
        dialog.AddPage(new LanguageSettingsPage(services.OptionService), Resources.settings);
        dialog.AddPage(new DatabaseSettingsPage(services, services.WindowManager), Resources.settings);
        dialog.AddPage(new PrinterSettingsPage(services.OptionService, m_accessControlService), Resources.settings);
        dialog.AddPage(new ExportSettingsPage(services.OptionService, m_accessControlService), Resources.settings);
        // these pages keep their settings in the database
        UserAdminSettingsPage userAdminSettingsPage = null;
        // Without the database layer, userAdminSettingsPage stays null and the restart check after
        // the dialog is skipped.
        if (services.DatabaseService.IsDatabaseLayerAvailable)
        {
          userAdminSettingsPage = new UserAdminSettingsPage(m_accessControlService, services.AutoLogoffService,
            services.WindowManager, services.AuditTrailService, services.DatabaseService);
          dialog.AddPage(userAdminSettingsPage, Resources.settings);
          dialog.AddPage(new AutomaticSettingsPage(services), Resources.settings);
          dialog.AddPage(new VisualizationSettingsPage(m_accessControlService, services.DatabaseService), Resources.settings);
        }
        // The dialog result is not checked, so the restart test below runs whether the dialog was
        // confirmed or cancelled.
        dialog.ShowDialog(m_owner);
        // switching user management on or off needs a restart, as the user administration's own settings button does
        if (userAdminSettingsPage != null && userAdminSettingsPage.RestartRequired)
        {
          // The close is requested while the dialog object still exists; it is disposed when the
          // using block ends.
          services.WindowManager.TryCloseMainWindow();
        }
      }
    }
  }
}
