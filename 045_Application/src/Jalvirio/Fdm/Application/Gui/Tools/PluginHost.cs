/*
 * Exposes the application's shared services, window manager and main-menu toolbar objects to
 * plugins through IPluginHost. The toolbar manager and the two popup menus are captured once at
 * construction. Every service property reads through to the ServiceManager singleton at call time,
 * so plugins see whichever services that singleton currently holds.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Infragistics.Win.UltraWinToolbars;

namespace Jalvirio.Fdm.Application.Gui.Tools
{
  public class PluginHost : IPluginHost
  {
    private readonly IWindowManager m_windowManager;
    private readonly UltraToolbarsManager m_toolbarsManager;
    private readonly PopupMenuTool m_extrasMenu;
    private readonly PopupMenuTool m_fileMenu;

    /// <summary>
    /// Only toolbarsManager is checked for null; windowManager is stored as given, even when null.
    /// The Extras and File tools looked up on the toolbar keyed MainMenu must be PopupMenuTool
    /// instances, because the direct cast throws InvalidCastException for any other tool type.
    /// </summary>
    public PluginHost(IWindowManager windowManager, UltraToolbarsManager toolbarsManager)
    {
      if (toolbarsManager == null)
      {
        throw new ArgumentNullException("toolbarsManager");
      }

      m_windowManager = windowManager;
      m_toolbarsManager = toolbarsManager;
      m_extrasMenu = (PopupMenuTool)m_toolbarsManager.Toolbars["MainMenu"].Tools["Extras"];
      m_fileMenu = (PopupMenuTool)m_toolbarsManager.Toolbars["MainMenu"].Tools["File"];
    }

    #region IPluginHost Members

    /// <summary>
    /// Returns the singleton itself, creating it on first use, so plugins get the same object that
    /// the other service properties here delegate to.
    /// </summary>
    public IServiceManager Services
    {
      get { return ServiceManager.Instance; }
    }

    public IWindowManager WindowManager
    {
      get { return m_windowManager; }
    }

    public IAccessControlService AccessControlService
    {
      get { return ServiceManager.Instance.AccessControlService; }
    }

    public IAuditTrailService AuditTrailService
    {
      get { return ServiceManager.Instance.AuditTrailService; }
    }

    public UltraToolbarsManager ToolbarsManager
    {
      get { return m_toolbarsManager; }
    }

    public PopupMenuTool ExtrasMenu
    {
      get { return m_extrasMenu; }
    }

    public PopupMenuTool FileMenu
    {
      get { return m_fileMenu; }
    }

    #endregion
  }
}
