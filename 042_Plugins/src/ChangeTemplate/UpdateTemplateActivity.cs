using System;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Resources.Visualization;

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
    /// <summary>
    /// The activity to update the selected template with the currently displayed visualization.
    /// </summary>
    internal class UpdateTemplateActivity : IActivity
    {
        #region Private Fields

        private readonly ChangeTemplateWizardState _wizardState;

        #endregion

        #region Public Members

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateTemplateActivity"/> class.
        /// </summary>
        /// <param name="wizardState">State of the wizard engine.</param>
        public UpdateTemplateActivity(ChangeTemplateWizardState wizardState)
        {
            _wizardState = wizardState;
        }

        #endregion

        #region IWizardActivity Members

        /// <summary>
        /// The activity is being started.
        /// </summary>
        public void Begin()
        {
            switch (_wizardState.TemplateAction)
            {
                case ChangeTemplateAction.UpdateExistingTemplate:
                    UpdateExistingTemplate();
                    break;

                case ChangeTemplateAction.SaveTemplateUnderNewName:
                    CreateNewTemplate();
                    break;
            }
        }

        /// <summary>
        /// The activity is being canceled, should do a cleanup if possible
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// Event indicating the progress has changed.
        /// </summary>
        public event Action<ActivityProgressInfo> ProgressChanged;

        /// <summary>
        /// Event indicating the activity is finished.
        /// </summary>
        public event Action<ActivityResultInfo> Completed;

        /// <summary>
        /// Event indicating the activity is stuck and needs confirmation from the user.
        /// </summary>
        public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert
        {
            add { }
            remove { }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Notifies the progress of this activity to the activity engine.
        /// </summary>
        /// <param name="percent">Progress of the activity in percent (0 - 100)</param>
        /// <param name="infoText">Main info text of the running activity</param>
        /// <param name="statusText">Additional status info</param>
        private void SendProgress(int percent, string infoText, string statusText)
        {
            Action<ActivityProgressInfo> notifyProgress = ProgressChanged;
            if (notifyProgress != null)
            {
                notifyProgress(new ActivityProgressInfo(percent, infoText, statusText));
            }
        }

        /// <summary>
        /// Notifies the activity engine that the work has been completed.
        /// </summary>
        /// <param name="description">Describes the status when the processing came to an end</param>
        /// <param name="resultState">Indicates whether the processing was completed, or whether there was a problem</param>
        private void SendCompleted(string description, ActivityResultState resultState)
        {
            Action<ActivityResultInfo> notifyCompleted = Completed;
            if (notifyCompleted != null)
            {
                ActivityResultInfo action = new ActivityResultInfo(description, resultState);
                action.AllowWizardRestart = true; // all steps are independent and can be visited in an arbitrary order
                notifyCompleted(action);
            }
        }

        /// <summary>
        /// Updates the existing template.
        /// </summary>
        private void UpdateExistingTemplate()
        {
            var existingTemplateInfo = _wizardState.VisualizationTemplate as IVisualizationTemplate;
            ITemplate updatedTemplate;
            if (existingTemplateInfo != null)
            {
                updatedTemplate = ConfigurationSelection.CreateVisualizationTemplate(
                        existingTemplateInfo.Name,
                        _wizardState.SelectedConfigurations,
                        _wizardState.ReportType,
                        existingTemplateInfo.ChartSetUp,
                        existingTemplateInfo.ZoomPosition);
                updatedTemplate.Id = existingTemplateInfo.Id;

                if (_wizardState.IsBunkeringConditionFulfilled && _wizardState.Bunkering != null)
                {
                    BunkeringInformation.ApplyBunkeringSettingsToTemplate(_wizardState.Bunkering, (IVisualizationTemplate)updatedTemplate);
                }
                else
                {
                    ((IVisualizationTemplate)updatedTemplate).Bunkering = null;
                }
            }
            else
            {
                updatedTemplate = _wizardState.VisualizationTemplate as ILiveViewTemplate;
            }
            
            SendProgress(50, Resources.Str_UpdatingTemplate, string.Empty);

            var templateService = _wizardState.TemplateService;
            if (templateService.UpdateVisualizationTemplate(updatedTemplate))
            {
                SendCompleted(Resources.Str_TemplateUpdatedSuccessful, ActivityResultState.Success);
            }
            else
            {
                SendCompleted(Resources.Str_TemplateUpdateError, ActivityResultState.Error);
            }
        }

        /// <summary>
        /// Creates a new template.
        /// </summary>
        private void CreateNewTemplate()
        {
            var visualizationTemplate = _wizardState.VisualizationTemplate as IVisualizationTemplate;
            ITemplate newTemplate;
            if (visualizationTemplate != null)
            {
                newTemplate = ConfigurationSelection.CreateVisualizationTemplate(
                        _wizardState.NewTemplateName,
                        _wizardState.SelectedConfigurations,
                        _wizardState.ReportType,
                        visualizationTemplate.ChartSetUp,
                        visualizationTemplate.ZoomPosition);

                if (_wizardState.IsBunkeringConditionFulfilled && _wizardState.Bunkering != null)
                {
                    BunkeringInformation.ApplyBunkeringSettingsToTemplate(_wizardState.Bunkering, (IVisualizationTemplate)newTemplate);
                }
            }
            else
            {
                newTemplate = (ILiveViewTemplate)((ICloneable)_wizardState.VisualizationTemplate).Clone();
            }

            SendProgress(50, Resources.Str_UpdatingTemplate, string.Empty);

            var templateNode = _wizardState.TemplateService.CreateTemplateNode(
                _wizardState.NewParentNode, _wizardState.NewTemplateName, newTemplate);
            if (templateNode != null)
            {
                SendCompleted(Resources.Str_TemplateUpdatedSuccessful, ActivityResultState.Success);
            }
            else
            {
                SendCompleted(Resources.Str_TemplateUpdateError, ActivityResultState.Error);
            }
        }

        #endregion
    }
}
