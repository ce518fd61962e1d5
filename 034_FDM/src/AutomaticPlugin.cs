/*
 * Adds an automatic-jobs entry to the host's Data Management task pane for users allowed to
 * generate schedules, and keeps that entry's enabled state in step with the automatic Windows
 * service. Initialize runs the steps in order: it subscribes to user changes, builds the pane
 * entries once for the current user, starts a service state controller whose state reports toggle
 * the entry, and then migrates stored Excel export and print jobs whose layout is invalid. The
 * constructor preloads referenced assemblies on a thread pool thread, and the finalizer disposes
 * the state controller. Pane changes are marshalled to the UI thread through the host's invoke
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;

using Jalvirio.Fdm.Common.Resources.Automatic;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;

using Jalvirio.Fdm.Common.BusinessEntities.Automatic;

using Jalvirio.Shared.Application;
using Jalvirio.Shared.Service;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin
{
    public class AutomaticPlugin : IPlugin
    {
        #region Constant members

        /// <summary>
        /// Key under which the item is added to, looked up in and removed from the Data Management
        /// group; AddTaskPaneEntries and RemoveTaskpaneEntries must use the same value.
        /// </summary>
        private const string AutomaticTaskPaneItemKey = "DataManagement.Automatic";
        #endregion

        #region Private members
        /// <summary>
        /// Null until the first AddTaskPaneEntries call creates the item, and OnStateChanged
        /// returns early while it is null.
        /// </summary>
        private UltraExplorerBarItem m_taskPaneItem;
        private IPluginHost m_host;
        private IAccessControlService m_accessControlService;

        /// <summary>
        /// Created and started in Initialize; it reports service state changes to OnStateChanged
        /// and is disposed only by the finalizer.
        /// </summary>
        private AutomaticServiceStateController serviceController;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor. Loads the referenced assemblies in the background
        /// to speed up other plugins.
        /// </summary>
        public AutomaticPlugin()
        {
            // Preloading runs on a thread pool thread so construction returns at once; load
            // failures are swallowed inside LoadAllAssemblies.
            ThreadPool.QueueUserWorkItem((s) =>
            {
                LoadAllAssemblies();
            });
        }
        #endregion

        #region Destructor


        /// <summary>
        /// Releases the state controller created in Initialize, if there is one; the class disposes
        /// it nowhere else.
        /// </summary>
        ~AutomaticPlugin()
        {
            if (serviceController != null)
            {
                serviceController.Dispose();
                serviceController = null;
            }
        }
        #endregion

        #region IPlugin Members

        public string Identifier
        {
            get { return "Jalvirio.Fdm.Plugin.AutomaticPlugin"; }
        }

        public string Name
        {
            get
            {
                // Name, Description, Version and Vendor are all read from this plugin's executing
                // assembly through ApplicationDetails.
                return ApplicationDetails.GetProductName(Assembly.GetExecutingAssembly());
            }
        }

        public string Description
        {
            get
            {
                return ApplicationDetails.GetProductDescription(Assembly.GetExecutingAssembly());
            }
        }

        public string Version
        {
            get
            {
                return ApplicationDetails.GetProductVersion(Assembly.GetExecutingAssembly());
            }
        }

        public string Vendor
        {
            get
            {
                return ApplicationDetails.GetCompanyName(Assembly.GetExecutingAssembly());
            }
        }

        public void Initialize(IPluginHost host)
        {
            // m_host and m_accessControlService must be set before the manual
            // OnAccessControlServiceUserChanged call below, which uses both.
            m_host = host;
            m_accessControlService = m_host.AccessControlService;
            // Subscribing before the first manual call means later user switches rebuild the pane
            // entries the same way the initial call does.
            m_accessControlService.UserChanged += OnAccessControlServiceUserChanged;

            //physically initialize the entries in the TaskPane
            OnAccessControlServiceUserChanged(this, EventArgs.Empty);

            // The controller is started after the pane entries exist, so its state reports can
            // reach m_taskPaneItem when the user is permitted; for other users the item stays null
            // and the reports are ignored.
            serviceController = new AutomaticServiceStateController(host.Services.DatabaseService);
            serviceController.OnStateChanged += OnStateChanged;
            serviceController.Start();

            // Runs last, after the pane and controller are set up, and may show modal message
            // boxes on the calling thread.
            UpdateInvalidJobLayoutSettings();
        }

        /// <summary>
        /// Updates all jobs where the layout type is no compatible with the current version
        /// </summary>
        private void UpdateInvalidJobLayoutSettings()
        {
            // Depends on Initialize having set m_host, which supplies the database layer.
            if (m_host == null) return;

            // Holds a readable description of each job whose migration threw; it is cleared after
            // the Excel pass and reused for the print pass.
            List<String> invalidUpdatables = new List<String>();

            // An exception from the query or from loading a job ends the Excel pass silently; only
            // failures while converting or saving a job are reported.
            try
            {
                // find all excel jobs
                List<AutomaticExcelExportJob> alljobs = m_host.Services.DatabaseService.AutomaticDatabaseLayer.
                    GetAutomaticJobsWhereLayoutIsInvalid<AutomaticExcelExportJob>();

                foreach (AutomaticExcelExportJob item in alljobs)
                {
                    // Each job is reloaded by Id before it is updated, and a job that comes back
                    // null is skipped without being reported.
                    AutomaticExcelExportJob jobToUpdate
                        = m_host.Services.DatabaseService.AutomaticDatabaseLayer.
                           GetAutomaticJobById<AutomaticExcelExportJob>(item.Id);

                    if (jobToUpdate != null)
                    {
                        try
                        {
                            // Converts the job to the current layout and saves it; if either step
                            // throws, the job is recorded by Id, type, file name and path.
                            AutomaticExcelExportJobControl2.UpdateToLayoutSaving(jobToUpdate,
                                m_host.AccessControlService);
                            m_host.Services.DatabaseService.AutomaticDatabaseLayer.
                                    InsertOrUpdateAutomaticJob(jobToUpdate);
                        }
                        catch (Exception)
                        {
                            invalidUpdatables.Add(String.Format("Id: {0}, Type: {1}, File: {2}, Path: {3}",
                                jobToUpdate.Id, jobToUpdate.JobType, jobToUpdate.FileName, jobToUpdate.FilePath));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Shows one message listing every failed Excel job, one per line, then clears the list
            // so the print pass reports only its own failures; with two failures the resource text
            // receives two lines, each starting with "Id:".
            if (invalidUpdatables.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                invalidUpdatables.ForEach((e) => { sb.Append(e).Append("\n"); });
                MessageBox.Show(String.Format(Resources.StrAutomaticDatabaseUpdateFails, sb), Resources.StrError);
                invalidUpdatables.Clear();
            }

            try
            {
                // find all print jobs
                List<AutomaticPrintJob> alljobs = m_host.Services.DatabaseService.AutomaticDatabaseLayer.
                    GetAutomaticJobsWhereLayoutIsInvalid<AutomaticPrintJob>();

                foreach (AutomaticPrintJob item in alljobs)
                {
                    AutomaticPrintJob jobToUpdate
                        = m_host.Services.DatabaseService.AutomaticDatabaseLayer.
                           GetAutomaticJobById<AutomaticPrintJob>(item.Id);

                    if (jobToUpdate != null)
                    {
                        try
                        {
                            // The template is looked up by the job's template Id; the 'as' cast
                            // gives null if the stored object is not an IVisualizationTemplate,
                            // and that value is passed on to UpdateToLayoutSaving.
                            IVisualizationTemplate template =
                                m_host.Services.DatabaseService.StructuralDatabaseLayer.
                                    GetVisualizationTemplate(jobToUpdate.Template.Id) as IVisualizationTemplate;

                            AutomaticPrintJobControl2.UpdateToLayoutSaving(jobToUpdate, template);
                            m_host.Services.DatabaseService.AutomaticDatabaseLayer.
                                    InsertOrUpdateAutomaticJob(jobToUpdate);
                        }
                        catch (Exception)
                        {
                            // Print job failures are recorded by Id, type and printer name instead
                            // of file details.
                            invalidUpdatables.Add(String.Format("Id: {0}, Type: {1}, Printer: {2}",
                                jobToUpdate.Id, jobToUpdate.JobType, jobToUpdate.PrinterName));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            if (invalidUpdatables.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                invalidUpdatables.ForEach((e) => { sb.Append(e).Append("\n"); });
                MessageBox.Show(String.Format(Resources.StrAutomaticDatabaseUpdateFails, sb), Resources.StrError);
                invalidUpdatables.Clear();
            }
        }

        private void OnStateChanged(StateChangeArgs args)
        {
            // State reports that arrive before the task pane item exists are dropped.
            if (m_taskPaneItem == null)
            {
                return;
            }

            // The controller may report from another thread, so the Enabled change is posted
            // asynchronously to the task pane's UI thread; m_taskPaneItem is read when the
            // delegate runs, not when it is queued.
            m_host.WindowManager.TaskPane.BeginInvoke((MethodInvoker)delegate
            {
                switch (args.State)
                {
                    case StateChangeArgs.ServiceStates.Pending:
                        //disables enabling of the plugin while stopping/starting the service
                        m_taskPaneItem.Settings.Enabled = DefaultableBoolean.False;
                        break;
                    case StateChangeArgs.ServiceStates.Stopped:
                    case StateChangeArgs.ServiceStates.Running:
                    case StateChangeArgs.ServiceStates.Inactiv:
                        //enables enabling of the plugin otherwise
                        m_taskPaneItem.Settings.Enabled = DefaultableBoolean.True;
                        break;
                    default:
                        // An unlisted state throws inside the posted delegate, that is, on the UI
                        // thread rather than in the caller.
                        throw new ArgumentOutOfRangeException();
                }
            });
        }




        private void LoadAllAssemblies()
        {
            Assembly current = Assembly.GetExecutingAssembly();

            // Only this assembly's direct references are loaded, each by its full name; their own
            // references are not walked.
            foreach (AssemblyName assemblyName in current.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(assemblyName.FullName);
                }
                catch (Exception)
                {
                    // assemblies that cannot be loaded are skipped
                }
            }
        }



        private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
        {
            // UserChanged may fire on a non-UI thread; the handler then calls itself synchronously
            // on the UI thread through Invoke and returns, so the code below runs only on that
            // thread.
            if (m_host.WindowManager.InvokeObject.InvokeRequired)
            {
                m_host.WindowManager.InvokeObject.Invoke((MethodInvoker)delegate
                {
                    OnAccessControlServiceUserChanged(sender, e);
                }, null);
                return;
            }

            // Entries are always removed first and re-added only for permitted users, so switching
            // to a user without GenerateSchedules leaves no Automatic item and no Data Management
            // group.
            RemoveTaskpaneEntries();
            // Unsubscribing here and resubscribing in AddTaskPaneEntries means the open request is
            // handled only while a permitted user is signed in.
            m_host.WindowManager.OpenDataManagementRequest -= OnOpenDataManagementRequest;
            // The GenerateSchedules permission alone decides whether the entries are shown.
            bool isAdmin =
                m_accessControlService.IsAllowed(PermissionType.GenerateSchedules);
            if (isAdmin)
            {
                AddTaskPaneEntries();
            }

        }




        private bool IsTaskPaneEntryEnabled
        {
            get
            {
                // The service status is queried by its branded name each time this property is
                // read; starting, stopping and a missing service disable the entry, stopped,
                // running, continuing and pausing enable it, and any other status gives false.
                ServiceStatus status = WindowsServiceController.Instance.GetStatus(
                    EH.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName);
                switch (status)
                {
                    case ServiceStatus.Starting:
                    case ServiceStatus.Stopping:
                    case ServiceStatus.NotInstalled:
                        return false;
                    case ServiceStatus.Stopped:
                    case ServiceStatus.Running:
                    case ServiceStatus.Continuing:
                    case ServiceStatus.Pausing:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private void AddTaskPaneEntries()
        {
            UltraExplorerBarGroup group = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);

            // The item is created only if its key is not already in the group, so repeated calls
            // add no duplicate; an existing item keeps its settings and m_taskPaneItem is not
            // reassigned.
            if (!group.Items.Exists(AutomaticTaskPaneItemKey))
            {
                m_taskPaneItem = group.Items.Add(AutomaticTaskPaneItemKey, Resources.StrAutomatic);
                m_taskPaneItem.Settings.AppearancesSmall.Appearance.Image = Properties.Resources.gear32x32;

                // The tag of a task page item has to be an instance of any class derived from
                // 'SimpleCommand'. This command is triggered when the user activates or selects the 
                // corresponding task page item. In this case the 'ShowAutomaticCommand' 
                // command will be activated.
                m_taskPaneItem.Tag = new ShowAutomaticCommand(m_host, m_taskPaneItem);

                // Dragging is turned off for both copy and move on this item.
                m_taskPaneItem.Settings.AllowDragCopy = ItemDragStyle.None;
                m_taskPaneItem.Settings.AllowDragMove = ItemDragStyle.None;
                // The initial enabled state comes from polling the service directly; after that,
                // OnStateChanged updates it.
                m_taskPaneItem.Settings.Enabled = IsTaskPaneEntryEnabled
                    ? DefaultableBoolean.True
                    : DefaultableBoolean.False;
            }

            // Removing before adding keeps exactly one subscription even though this method runs
            // on every user change.
            m_host.WindowManager.OpenDataManagementRequest -= OnOpenDataManagementRequest;
            m_host.WindowManager.OpenDataManagementRequest += OnOpenDataManagementRequest;
        }

        private void RemoveTaskpaneEntries()
        {
            // Returns early if the group does not exist, so the lookups below only run on an
            // existing group.
            if (!m_host.WindowManager.ExistsTaskPaneGroup(TaskPaneGroup.DataManagement))
            {
                return;
            }
            UltraExplorerBarGroup group = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);

            // handle the existing task page item.
            if (group.Items.Exists(AutomaticTaskPaneItemKey))
            {
                UltraExplorerBarItem item = group.Items[AutomaticTaskPaneItemKey];
                group.Items.Remove(item);
            }

            // The whole Data Management group is removed after the Automatic item, not just that
            // item.
            m_host.WindowManager.RemoveTaskPaneGroup(TaskPaneGroup.DataManagement);
        }

        private void OnOpenDataManagementRequest(object sender, EventArgs e)
        {
            // Opens the automatic view with no task pane item attached, unlike the command stored
            // in the item's Tag.
            ShowAutomaticCommand command = new ShowAutomaticCommand(m_host, null);
            command.Execute();
        }

        #endregion
    }
}
