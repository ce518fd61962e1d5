using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.ReadDataOnline;
using Xunit;

namespace Fdm.Tests.ReadDataOnline
{
  public class ReadDataOnlinePluginTests
  {
    private static IServiceManager Services(IAccessControlService accessControl)
    {
      var options = new InterfaceFake<IOptionService>().Returns("get_ImportFileHistory", new StringCollection()).Object;
      return new InterfaceFake<IServiceManager>().Returns("get_AccessControlService", accessControl).Returns("get_OptionService", options)
        .Returns("get_DatabaseService", new InterfaceFake<IDatabaseService>().Object)
        .Returns("get_TopologyService", new InterfaceFake<ITopologyService>().Object)
        .Returns("get_AuditTrailService", new InterfaceFake<IAuditTrailService>().Object)
        .Returns("get_DeviceAccessService", new InterfaceFake<IDeviceAccessService>().Object).Object;
    }

    private static IAccessControlService AccessControl()
    {
      var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.Professional).Object;
      return new InterfaceFake<IAccessControlService>().On("IsAllowed", args => true).Returns("get_Licensing", licensing).Object;
    }

    [Fact]
    public void TheOnlineInterfaceItemOpensTheReadWizardAtTheDevicePage()
    {
      using (var form = new Form())
      {
        var toolbars = new UltraToolbarsManager();
        toolbars.Tools.Add(new TaskPaneTool("TaskPane"));
        var taskPaneToolbar = new UltraTaskPaneToolbar("TaskPane");
        toolbars.Toolbars.Add(taskPaneToolbar);
        taskPaneToolbar.Tools.AddTool("TaskPane");
        var view = new PopupMenuTool("View");
        toolbars.Tools.Add(view);
        var mainMenu = new UltraToolbar("MainMenu");
        toolbars.Toolbars.Add(mainMenu);
        mainMenu.Tools.AddTool("View");
        var dockManager = new UltraDockManager { HostControl = form };
        var windowManager = new WindowManager(toolbars, dockManager, new UltraTabbedMdiManager(), new UltraStatusBar(), form);
        windowManager.Initialize();
        var accessControl = AccessControl();
        var host = new InterfaceFake<IPluginHost>()
          .Returns("get_Services", Services(accessControl)).Returns("get_WindowManager", windowManager)
          .Returns("get_AccessControlService", accessControl).Object;

        new ReadDataOnlinePlugin().Initialize(host);
        var item = windowManager.GetTaskPaneGroup(TaskPaneGroup.ReadOut).Items["ReadOutData.OnlineInterface"];
        windowManager.TaskPane.PerformClick(item);

        Control window = dockManager.ControlPanes[0].Control;
        Assert.IsType<WizardHost>(window);
        Assert.Contains(AllControls(window), c => c.GetType().Name == "DeviceSelectionPage");
      }
    }

    private static System.Collections.Generic.IEnumerable<Control> AllControls(Control control)
    {
      return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(AllControls));
    }
  }
}
