/*
 * Adds the visualization entries to a task pane group and a numbered list of recently used
 * templates to the file menu and toolbar, each shown only when the current user's permissions
 * allow it. Initialize stores the host's services, subscribes to template and access-control
 * events, and builds the initial state by calling the user-changed handler directly. A user change
 * rebuilds the task pane entries and the recent list. A saved template or most topology changes
 * rebuild only the recent list. Both rebuilds move themselves onto the UI thread, and Initialize
 * must run before any handler because they all read _host.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;

namespace Jalvirio.Fdm.Plugin.Visualization
{
  public class VisualizationPlugin : IPlugin, IDisposable
  {
    private IPluginHost _host;
    private ITemplateService _templateService;
    private IOptionService _optionService;
    private IAccessControlService _accessControlService;
    /// <summary>
    /// Holds the buttons created by the last recent-list rebuild, so the next rebuild can remove
    /// them from both the file menu and the toolbar collection. The 4 is only an initial capacity,
    /// not a limit.
    /// </summary>
    private readonly IList<ButtonTool> _recentTemplatesButtons = new List<ButtonTool>(4);

    /// <summary>
    /// Keys that identify the three task pane items, so Exists, the indexer and Remove can find an
    /// item added earlier.
    /// </summary>
    private const string NewVisualizationKey = "Visualization.New";
    private const string OpenVisualizationKey = "Visualization.Open";
    private const string ChangeTemplateKey = "Visualization.Change";

    /// <summary>
    /// Service fields stay null until Initialize is called.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    public VisualizationPlugin()
    {
      // Load all needed dlls in a new thread for access by the reflection framework invokable methods.
      System.Threading.ThreadPool.QueueUserWorkItem(state => LoadAllAssemblies());
    }

    /// <summary>
    /// Calls Dispose(false), whose body is empty, so finalization does no cleanup.
    /// </summary>
    ~VisualizationPlugin()
    {
      Dispose(false);
    }

    /// <summary>
    /// Fixed metadata strings returned to the plugin host.
    /// </summary>
    public string Identifier
    {
      get { return "Jalvirio.Fdm.Application.Plugin.Visualization"; }
    }

    public string Name
    {
      get { return "Visualization"; }
    }

    public string Description
    {
      get { return "Visualization of measurments"; }
    }

    public string Version
    {
      get { return "0.1.0.6"; }
    }

    public string Vendor
    {
      get { return "Example Instruments GmbH"; }
    }

    public void Initialize(IPluginHost host)
    {
      // Throws before any field is assigned, so a failed call leaves the plugin uninitialized.
      if (host == null)
        throw new ArgumentNullException("host");

      _host = host;
      _templateService = _host.Services.TemplateService;
      _optionService = _host.Services.OptionService;
      _accessControlService = _host.Services.AccessControlService;

      _templateService.TemplateSaved += OnTemplateServiceTemplateSaved;

      _templateService.TopologyChanged += OnTemplateServiceTopologyChanged;
      _accessControlService.UserChanged += OnAccessControlServiceUserChanged;

      // Runs the user-changed handler once so the task pane and recent menu match the current user
      // without waiting for a UserChanged event.
      OnAccessControlServiceUserChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Runs on a thread-pool thread started by the constructor. It loads each referenced assembly
    /// by full name. A failed load is swallowed per assembly, so the remaining references are still
    /// tried.
    /// </summary>
    private void LoadAllAssemblies()
    {
      System.Reflection.Assembly current = System.Reflection.Assembly.GetExecutingAssembly();
      foreach (System.Reflection.AssemblyName asm in current.GetReferencedAssemblies())
      {
        try
        {
          System.Reflection.Assembly.Load(asm.FullName);
        }
        catch (Exception)
        {
        }
      }
    }

    private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
    {
      // When called off the UI thread, it re-invokes itself through the window manager's invoke
      // object with the same arguments and returns. The re-entered call then sees InvokeRequired
      // as false.
      if (_host.WindowManager.InvokeObject.InvokeRequired)
      {
        _host.WindowManager.InvokeObject.Invoke(new MethodInvoker(() => OnAccessControlServiceUserChanged(sender, e)), null);
        return;
      }

      // Everything, including the group, is removed first and re-added only when permitted, so a
      // user without CanManageTemplates ends up with no visualization group at all.
      RemoveTaskpaneEntries();

      bool showTemplateEntries = _accessControlService.IsAllowed(PermissionType.CanManageTemplates);
      if (showTemplateEntries)
      {
        AddTaskPaneEntries();
      }

      // Runs regardless of the template permission because the recent menu checks
      // CanOpenSavedVisualization itself.
      UpdateRecentTemplatesMenu();
    }

    /// <summary>
    /// Handles each of the three items the same way: add it when the permission is granted and the
    /// key is absent, remove it when the permission is denied and the key is present. The Exists
    /// check prevents adding a duplicate key.
    /// </summary>
    private void AddTaskPaneEntries()
    {
      UltraExplorerBarGroup group = _host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.Visualization);

      if (_accessControlService.IsAllowed(PermissionType.CanCreateNewVisualization))
      {
        if (!group.Items.Exists(NewVisualizationKey))
        {
          UltraExplorerBarItem showVisualisation = group.Items.Add(NewVisualizationKey, Resources.Str_New);
          showVisualisation.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.showgraph;
          // Drag copy and drag move are disabled so the entry cannot be copied or moved by
          // dragging.
          showVisualisation.Settings.AllowDragCopy = ItemDragStyle.None;
          showVisualisation.Settings.AllowDragMove = ItemDragStyle.None;
          // The Tag holds the command object, which is built with the host and the item it belongs
          // to.
          showVisualisation.Tag = new ShowNewVisualisationCommand(_host, showVisualisation);
        }
      }
      else
      {
        if (group.Items.Exists(NewVisualizationKey))
        {
          UltraExplorerBarItem showVisualisation = group.Items[NewVisualizationKey];
          group.Items.Remove(showVisualisation);
        }
      }

      if (_accessControlService.IsAllowed(PermissionType.CanOpenSavedVisualization))
      {
        if (!group.Items.Exists(OpenVisualizationKey))
        {
          UltraExplorerBarItem openVisualizationItem = group.Items.Add(OpenVisualizationKey, Resources.Str_Open);
          openVisualizationItem.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.opengraph;
          openVisualizationItem.Settings.AllowDragCopy = ItemDragStyle.None;
          openVisualizationItem.Settings.AllowDragMove = ItemDragStyle.None;
          openVisualizationItem.Tag = new OpenVisualizationCommand(_host, openVisualizationItem);
        }
      }
      else
      {
        // remove it, if the user is no longer allowed
        if (group.Items.Exists(OpenVisualizationKey))
        {
          UltraExplorerBarItem openGraphItem = group.Items[OpenVisualizationKey];
          group.Items.Remove(openGraphItem);
        }
      }

      if (_accessControlService.IsAllowed(PermissionType.CanEditTemplates))
      {
        if (!group.Items.Exists(ChangeTemplateKey))
        {
          UltraExplorerBarItem templateManagement = group.Items.Add(ChangeTemplateKey, Resources.Str_EditTemplate);
          templateManagement.Settings.AppearancesSmall.Appearance.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.EditTemplate;
          templateManagement.Settings.AllowDragCopy = ItemDragStyle.None;
          templateManagement.Settings.AllowDragMove = ItemDragStyle.None;
          templateManagement.Tag = new TemplateManagementCommand(_host, templateManagement);
        }
      }
      else
      {
        // remove it, if the user is no longer allowed
        if (group.Items.Exists(ChangeTemplateKey))
        {
          UltraExplorerBarItem changeTemplateItem = group.Items[ChangeTemplateKey];
          group.Items.Remove(changeTemplateItem);
        }
      }
    }

    private void RemoveTaskpaneEntries()
    {
      // Returns early when the group does not exist, so GetTaskPaneGroup is never reached for an
      // absent group.
      if (!_host.WindowManager.ExistsTaskPaneGroup(TaskPaneGroup.Visualization))
        return;

      UltraExplorerBarGroup group = _host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.Visualization);

      if (group.Items.Exists(NewVisualizationKey))
      {
        UltraExplorerBarItem showVisualisation = group.Items[NewVisualizationKey];
        group.Items.Remove(showVisualisation);
      }

      // open visualization item
      if (group.Items.Exists(OpenVisualizationKey))
      {
        UltraExplorerBarItem openGraphItem = group.Items[OpenVisualizationKey];
        group.Items.Remove(openGraphItem);
      }

      // edit template item
      if (group.Items.Exists(ChangeTemplateKey))
      {
        UltraExplorerBarItem changeTemplateItem = group.Items[ChangeTemplateKey];
        group.Items.Remove(changeTemplateItem);
      }

      // Removes the group only after its three known items are gone.
      _host.WindowManager.RemoveTaskPaneGroup(TaskPaneGroup.Visualization);
    }

    private void OnTemplateServiceTemplateSaved(object sender, TemplateInfoEventArgs args)
    {
      // Adds the saved template's id and name to the options and saves them at once, so the recent
      // list survives a restart. The menu is then rebuilt.
      ITemplate savedTemplate = args.Template;

      // add to recently used templates list
      _optionService.AddToRecentUsedTemplates(savedTemplate.Id, savedTemplate.Name);
      _optionService.Save();

      UpdateRecentTemplatesMenu();
    }

    private void OnTemplateServiceTopologyChanged(object sender, EventArgs e)
    {
      // Events whose arguments are not TopologyChangedEventArgs are ignored.
      TopologyChangedEventArgs topologyArgs = e as TopologyChangedEventArgs;
      if (topologyArgs == null)
      {
        return;
      }
      TopologyChangeReason reason = topologyArgs.Reason;
      // Refresh and NodeRemoved do not rebuild the menu; every other reason does.
      if (reason != TopologyChangeReason.Refresh && reason != TopologyChangeReason.NodeRemoved)
      {
        UpdateRecentTemplatesMenu();
      }
    }

    private void UpdateRecentTemplatesMenu()
    {
      // Marshals through the task pane control. The re-invoked call runs the full rebuild on the
      // UI thread.
      if (_host.WindowManager.TaskPane.InvokeRequired)
      {
        _host.WindowManager.TaskPane.Invoke(new MethodInvoker(UpdateRecentTemplatesMenu));
        return;
      }

      ToolsCollection fileMenuTools = _host.FileMenu.Tools;
      RootToolsCollection toolbarTools = _host.ToolbarsManager.Tools;

      // Clear the recently used templates list from the last update.
      foreach (ButtonTool buttonTool in _recentTemplatesButtons)
      {
        fileMenuTools.Remove(buttonTool);
        toolbarTools.Remove(buttonTool);
      }
      // After this step none of the earlier recent buttons remain, so a user without permission is
      // left with an empty list.
      _recentTemplatesButtons.Clear();

      if (!_accessControlService.IsAllowed(PermissionType.CanOpenSavedVisualization))
      {
        return;
      }

      IList<ITemplateReference> recentlyUsedTemplates = _optionService.RecentUsedTemplates;

      int i = 1; // keyboard number for menu entries
      foreach (ITemplateReference templateReference in recentlyUsedTemplates)
      {
        // The loop stops at the first reference whose template is missing locally. Later
        // references are not shown in this rebuild, and the stale reference is dropped from the
        // options only when the database check reports it deleted.
        if (!_templateService.ExistsTemplate(templateReference.TemplateId))
        {
          // The template could be deleted by an other server user.
          // It is possible to ask the database if the template was deleted and remove it.
          if (TemplateDeletedInDatabase(templateReference.TemplateId))
          {
            _optionService.RemoveFromRecentUsedTemplates(templateReference.TemplateId);
          }
          break;
        }

        // With i starting at 1, the first entry reads "&1 Name", where & marks 1 as the keyboard
        // mnemonic, and i becomes 2. The Insert below then uses index 0, so entries fill the top
        // of the file menu in list order.
        string menuEntryString = string.Format(CultureInfo.InvariantCulture, "&{0} {1}", i++, templateReference.MenuEntry);

        // A caption that already exists as a toolbar key is skipped and not tracked, but its
        // number has already been used.
        if (!toolbarTools.Exists(menuEntryString))
        {
          ButtonTool fileMenuEntry = new ButtonTool(menuEntryString);
          fileMenuEntry.SharedProps.Caption = menuEntryString;
          toolbarTools.Add(fileMenuEntry);
          fileMenuTools.Insert(i - 2, fileMenuEntry);
          _recentTemplatesButtons.Add(fileMenuEntry);
          // The command is wired to the button through Initialize and is not stored by the plugin.
          OpenTemplateCommand openTemplateCommand = new OpenTemplateCommand(_host);
          openTemplateCommand.Initialize(templateReference.TemplateId, fileMenuEntry);
        }
      }
    }

    /// <summary>
    /// Returns false only when the database layer is available and returns the template. An
    /// unavailable layer, a null result or a DatabaseException all count as deleted, which makes
    /// the caller drop the reference.
    /// </summary>
    private bool TemplateDeletedInDatabase(long templateDatabaseId)
    {
      IDatabaseService databaseService = _host.Services.DatabaseService;
      if (!databaseService.IsDatabaseLayerAvailable)
        return true;

      try
      {
        ITemplate remoteTemplate = databaseService.StructuralDatabaseLayer.GetVisualizationTemplate(templateDatabaseId);
        if (remoteTemplate != null)
          return false;
      }
      catch (DatabaseException)
      {
      }
      return true;
    }

    #region IDisposable Members

    public void Dispose()
    {
      // Dispose(true) does nothing, so this call only removes the object from the finalization
      // queue.
      Dispose(true);
      // This object will be cleaned up by the Dispose method.
      // Therefore, you should call GC.SupressFinalize to
      // take this object off the finalization queue 
      // and prevent finalization code for this object
      // from executing a second time.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Both the disposing and finalizer paths do nothing. Event subscriptions made in Initialize
    /// stay in place.
    /// </summary>
    private void Dispose(bool disposing)
    {
    }

    #endregion
  }
}
