/*
 * Puts a read-out task pane entry in the host window, shown only while the current user has the
 * online-values permission. The entry opens a wizard in a dock window. Initialize stores the host
 * and subscribes to user changes. On each change the handler moves onto the UI thread, removes the
 * entry and its group, and re-adds them if the permission is granted. Each entry's command keeps
 * at most one wizard window open and asks the wizard engine before letting it close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;

using Jalvirio.Fdm.Plugin.ReadDataOnline.Properties;

namespace Jalvirio.Fdm.Plugin.ReadDataOnline
{
  public class ReadDataOnlinePlugin : IPlugin
  {
    /// <summary>
    /// Key used to add, look up and remove the task pane item. Adding and removing must use the
    /// same value.
    /// </summary>
    private const string ItemKey = "ReadOutData.OnlineInterface";
    private IAccessControlService m_accessControlService;
    private IPluginHost m_host;

    public ReadDataOnlinePlugin()
    {
      // Loads the referenced assemblies on a thread-pool thread, so the constructor returns
      // without waiting for them.
      ThreadPool.QueueUserWorkItem((s => LoadAllAssemblies()));
    }

    #region IPlugin Members

    public string Identifier
    {
      get { return "Jalvirio.Fdm.Application.Plugin.ReadDataOnline"; }
    }

    public string Name
    {
      get { return "Read Data From online interface"; }
    }

    public string Description
    {
      get { return "Reads data from online interface"; }
    }

    public string Version
    {
      get { return "0.1.0.6"; }
    }

    public string Vendor
    {
      get { return "Landezo+Dradalio GmbH+Co. KG"; }
    }

    /// <summary>
    /// Throws ArgumentNullException for a null host. After subscribing, the handler is called once
    /// directly so the entry matches the user already logged in, not only later changes.
    /// </summary>
    public void Initialize(IPluginHost host)
    {
      if (host == null)
      {
        throw new ArgumentNullException("host");
      }

      m_host = host;
      m_accessControlService = host.Services.AccessControlService;

      m_accessControlService.UserChanged += OnAccessControlServiceUserChanged;
      OnAccessControlServiceUserChanged(this, EventArgs.Empty);
    }

    #endregion

    private void LoadAllAssemblies()
    {
      var currentAssembly = Assembly.GetExecutingAssembly();
      // Each failed load is swallowed on its own, so one unloadable reference does not stop the
      // remaining ones from loading.
      foreach (AssemblyName assemblyName in currentAssembly.GetReferencedAssemblies())
      {
        try
        {
          Assembly.Load(assemblyName.FullName);
        }
        catch (Exception)
        {
          // the assembly could not be loaded - just ignore it
        }

      }
    }

    private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
    {
      // The event can arrive off the UI thread. The handler then re-invokes itself through the
      // window manager's invoke object and returns, so the task pane is only changed on the thread
      // that owns it.
      if (m_host.WindowManager.InvokeObject.InvokeRequired)
      {
        m_host.WindowManager.InvokeObject.Invoke((MethodInvoker) (() => OnAccessControlServiceUserChanged(sender, e)), null);
        return;
      }

      // Removing before adding means repeated user changes never stack items. A permitted user
      // ends with one entry and a refused user with none, since the whole group is removed too.
      RemoveTaskpaneEntries();

      var isActionAllowed = m_accessControlService.IsAllowed(PermissionType.ReceveOnlineValues);
      if (isActionAllowed)
      {
        AddTaskPaneEntries();
      }
    }

    private void AddTaskPaneEntries()
    {
      var group = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.ReadOut);

      // Skips the add when the key is already present, so the group never holds two items with
      // this key.
      if (!group.Items.Exists(ItemKey))
      {
        var setupItem = group.Items.Add(ItemKey, Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ReadDataOnlineInterface);
        setupItem.Settings.AppearancesSmall.Appearance.Image = Resources.data_connection;
        setupItem.Settings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.None;
        setupItem.Settings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.None;
        // Each re-add stores a new command, so it starts with no dock window or wizard engine of
        // its own.
        setupItem.Tag = new ShowReadFromOnlineInterfaceCommand(m_host);
      }
    }

    private void RemoveTaskpaneEntries()
    {
      // With no read-out group there is nothing to remove. Returning here also skips
      // RemoveTaskPaneGroup.
      if (!m_host.WindowManager.ExistsTaskPaneGroup(TaskPaneGroup.ReadOut))
      {
        return;
      }

      var group = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.ReadOut);
      if (group.Items.Exists(ItemKey))
      {
        var setupItem = group.Items[ItemKey];
        group.Items.Remove(setupItem);
      }

      // The group is removed after its item. AddTaskPaneEntries fetches it again through
      // GetTaskPaneGroup.
      m_host.WindowManager.RemoveTaskPaneGroup(TaskPaneGroup.ReadOut);
    }
  }

  internal class ShowReadFromOnlineInterfaceCommand : SimpleCommand, IDisposable
  {
    private readonly IPluginHost _pluginHost;

    private Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard.WizardHost _wizardHost;
    private DockingWindow _dockWindow;

    private ReadDataOnline.Wizard.ReadDataOnlineWizardEngine _wizardEngine;

    public ShowReadFromOnlineInterfaceCommand(IPluginHost pluginHost)
    {
      _pluginHost = pluginHost;
    }

    ~ShowReadFromOnlineInterfaceCommand()
    {
      Dispose(false);
    }

    public override void Execute()
    {
      // A second Execute brings the existing window to the front instead of building another
      // engine, host and window.
      if (_dockWindow != null)
      {
        _dockWindow.BringToFront();
        return;
      }

      _wizardEngine = new ReadDataOnline.Wizard.ReadDataOnlineWizardEngine(_pluginHost.Services);
      _wizardEngine.Progress += OnWizardEngineProgress;
      _wizardHost = new Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard.WizardHost(_wizardEngine);
      _dockWindow = _pluginHost.WindowManager.AddDockWindow(Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ReadDataOnlineInterface, _wizardHost, DockWindowStyles.WideSize, Jalvirio.Fdm.Plugin.ReadDataOnline.Properties.Resources.data_connection);

      _wizardHost.RequestClose += OnCancelButtonPressed;
      _dockWindow.DockWindowEventOccurred += OnBeforeDockWindowEvent;
      _dockWindow.DockPaneClosed += OnDockWindowDockPaneClosed;
    }

    private void OnWizardEngineProgress(object sender, ProgressEventArgs e)
    {
      _pluginHost.WindowManager.SendProgress(e);
    }

    private void OnCancelButtonPressed(object sender, EventArgs e)
    {
      // The cancel request uses a non-forced check, and the window is destroyed only when the
      // engine allows it.
      if (_wizardEngine.IsCloseAllowed(false))
      {
        _dockWindow.Destroy();
      }
    }

    private void OnBeforeDockWindowEvent(object sender, DockWindowEventArgs args)
    {
      if (args.DockWindowEvent == DockWindowEventTypes.BeforeClose)
      {
        // The engine can veto a pending close. IsForced is passed on so it can treat forced closes
        // differently.
        args.AllowEvent = _wizardEngine.IsCloseAllowed(args.IsForced);
      }
    }

    private void OnDockWindowDockPaneClosed(object sender, DockPaneClosedEventArgs e)
    {
      // Detaches all three handlers and clears _dockWindow, so the next Execute builds a fresh
      // engine, wizard host and window.
      _wizardHost.RequestClose -= OnCancelButtonPressed;
      _dockWindow.DockWindowEventOccurred -= OnBeforeDockWindowEvent;
      _dockWindow.DockPaneClosed -= OnDockWindowDockPaneClosed;
      _dockWindow.Destroy();
      _dockWindow = null;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Only explicit disposal releases the wizard host. From the finalizer, with disposing false,
      // nothing is touched.
      if (disposing && _wizardHost != null && !_wizardHost.IsDisposed)
      {
        _wizardHost.Dispose();
      }
    }
  }
}
