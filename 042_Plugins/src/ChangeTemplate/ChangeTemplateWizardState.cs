/*
 * Holds the state shared by the change-template wizard pages: services taken once from
 * IServiceManager, the template being changed, the selected configurations, live-data objects, and
 * the save decision with its new name and parent node. Pages read and write its properties
 * directly. IsBunkeringConditionFulfilled combines a licensing and database check with
 * per-configuration compatibility.
 */
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.LiveDataClients;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;

using BunkeringInformation = Jalvirio.Fdm.Common.BusinessEntities.Helper.BunkeringInformation;

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
   internal class ChangeTemplateWizardState : ILiveDataClientWizardState
   {
      /// <summary>
      /// Readonly and exposed only as an ICollection, so it is changed only through
      /// ClearSelectedConfigurations, AddRange or the collection's own methods.
      /// </summary>
      private readonly List<ConfigurationSelection> _selectedConfigurations = new List<ConfigurationSelection>();

      public ChangeTemplateWizardState(IServiceManager serviceManager)
      {
         AccessControlService = serviceManager.AccessControlService;
         AuditTrailService = serviceManager.AuditTrailService;
         DatabaseService = serviceManager.DatabaseService;
         TemplateService = serviceManager.TemplateService;
         TopologyService = serviceManager.TopologyService;
         OptionService = serviceManager.OptionService;
         DeviceAccessService = serviceManager.DeviceAccessService;

         // Each wizard state starts with its own LiveDataClient and empty device and channel
         // lists; all three are settable and can be replaced later.
         LiveDataClient = new LiveDataClient();
         SelectedDevices = new List<IPlantNode>();
         LiveChannels = new List<ILiveChannel>();
      }

      #region Members

      /// <summary>
      /// Set only in the constructor, so the services stay fixed for the wizard's lifetime.
      /// </summary>
      public IAccessControlService AccessControlService { get; private set; }
      public IAuditTrailService AuditTrailService { get; private set; }
      public IDatabaseService DatabaseService { get; private set; }
      public IDeviceAccessService DeviceAccessService { get; private set; }
      public ITemplateService TemplateService { get; private set; }
      public ITopologyService TopologyService { get; private set; }
      public IOptionService OptionService { get; private set; }
      public DockingWindow DockingWindow { get; set; }
      public ITemplate VisualizationTemplate { get; set; }
      public Common.Interfaces.Enums.AnalysisType ReportType { get; set; }

      public ICollection<ConfigurationSelection> SelectedConfigurations
      {
         get { return _selectedConfigurations; }
      }

      public ILiveDataClient LiveDataClient { get; set; }
      public IList<IPlantNode> SelectedDevices { get; set; }
      public IList<ILiveChannel> LiveChannels { get; set; }

      public void ClearSelectedConfigurations()
      {
         _selectedConfigurations.Clear();
      }

      /// <summary>
      /// Appends without removing duplicates; to replace the selection, call
      /// ClearSelectedConfigurations first.
      /// </summary>
      public void AddRange(ICollection<ConfigurationSelection> selectedConfigurations)
      {
         _selectedConfigurations.AddRange(selectedConfigurations);
      }


      /// <summary>
      /// Does nothing until a DockingWindow has been assigned.
      /// </summary>
      public void SetTabTitle(string tabTitle)
      {
         if (DockingWindow == null)
         {
            return;
         }
         DockingWindow.ApplyTitle(tabTitle);
      }

      public ChangeTemplateAction TemplateAction { get; set; }
      public ITemplateNode NewParentNode { get; set; }
      public string NewTemplateName { get; set; }
      public IBunkering Bunkering { get; set; }

      #endregion

      #region Bunkering methods
      /// <summary>
      /// False when bunkering is not enabled for the license and database, or when any selected
      /// configuration is incompatible with its parent device. With bunkering enabled and no
      /// selected configurations, it returns true. With three configurations where the second is
      /// incompatible, the loop returns false there and never checks the third.
      /// </summary>
      public bool IsBunkeringConditionFulfilled
      {
         get
         {
            if (!BunkeringInformation.IsBunkeringEnabled(AccessControlService.Licensing, DatabaseService))
            {
               return false;
            }

            foreach (ConfigurationSelection selectedConfiguration in SelectedConfigurations)
            {
               if (!BunkeringInformation.IsCompatible(selectedConfiguration.ParentDevice, selectedConfiguration.Configuration))
               {
                  return false;
               }
            }
            return true;
         }
      }
      #endregion
   }
}
