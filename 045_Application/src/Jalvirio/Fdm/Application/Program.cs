/*
 * Entry point: sets the Windows Forms rendering defaults and applies the culture from the options
 * to the UI thread. It then tests the database connection and reads whether user administration is
 * on before the main window exists. Both results and a new plug-in loader go to the main window's
 * Initialize, which runs before Application.Run shows the window.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Application.Gui;
using Jalvirio.Fdm.Application.Gui.Tools;

namespace Jalvirio.Fdm.Application
{
  /// <summary>
  /// Starts the FDM application: services, database check, main window with its plug-ins.
  /// </summary>
  internal static class Program
  {
    [STAThread]
    private static void Main()
    {
      System.Windows.Forms.Application.EnableVisualStyles();
      System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

      var services = ServiceManager.Instance;
      var culture = services.OptionService.Culture;
      Thread.CurrentThread.CurrentCulture = culture;
      Thread.CurrentThread.CurrentUICulture = culture;

      var errorCode = services.DatabaseService.TestDatabaseConnection(1);
      var isUserManagementEnabled = services.AccessControlService.IsUserAdministrationEnabled;

      using (var mainWindow = new FdmMainWindow())
      {
        mainWindow.Initialize(errorCode, isUserManagementEnabled, new PluginLoader());
        System.Windows.Forms.Application.Run(mainWindow);
      }
    }
  }
}
