/*
 * Edits a PDF export job that is bound to one visualization template. Both Initialize overloads
 * first call the base two-argument Initialize, then load the stored job for the template through
 * LoadAutomaticJobByHostAndTemplate, fall back to a passed or new job, and refresh the UI.
 * _templateRef remembers the last template so the longer overload can skip reloading for the same
 * template. Reload reacts to change events from other senders whose PDF jobs share the current
 * template Id. Only the Job setter also stores a clone as ReferenceJob; direct assignments to
 * BaseJob leave ReferenceJob unchanged.
 */
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Drawing.Printing;
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    /// <summary>
    /// Dialog control to create/edit/delete a pdf export job 
    /// </summary>
    public class AutomaticPdfExportJobControl : AutomaticPdfExportJobBaseControl
    {
        #region [ Members ]

        /// <summary>
        /// Template from the last Initialize call; the longer overload compares it by reference,
        /// not by Id.
        /// </summary>
        private IVisualizationTemplate _templateRef;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Pdf export job to edit.
        /// </summary>
        public AutomaticPdfExportJob Job
        {
            // Throws InvalidCastException if BaseJob holds a job of another type.
            get { return (AutomaticPdfExportJob)BaseJob; }
            protected set 
            { 
                BaseJob = value; 
                // The clone acts as a snapshot of the job as loaded; it is refreshed only through
                // this setter.
                ReferenceJob = (IAutomaticJob)((AutomaticPdfExportJob)BaseJob).Clone();
            }
        }

        #endregion

        #region [ Methods ]
        
        /// <summary>
        /// Initialize this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void Initialize(IDatabaseService databaseService, IVisualizationTemplate template, IOptionService optService, AutomaticPdfExportJob job)
        {
            // Must run first so DatabaseService is available for loading the stored job.
            Initialize(databaseService, optService);
            
            AutomaticPdfExportJob tmpJob = LoadAutomaticJobByHostAndTemplate<AutomaticPdfExportJob>(template);

            // Precedence: stored job for the template, then the passed job, then a new job for the
            // template.
            Job = tmpJob ?? job ?? new AutomaticPdfExportJob(template);
            _templateRef = template;
            
            UpdateUISettings();
        }
        
        /// <summary>
        /// Initialize this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void Initialize(IDatabaseService databaseService, IVisualizationTemplate template, IOptionService optService, IList<IPeriod> timeSlots, 
            String file, String path, FileFormatType fileFormat, MaxFileSizeTypes fileSize, FileExportMode exportMode, 
            Boolean areEvents, Boolean areValues, Boolean isChart)
        {
            // Validated before any state changes, so a null list leaves the control untouched.
            if (timeSlots == null)
            {
                throw new ArgumentNullException("timeSlots");
            }

            Initialize(databaseService, optService);

            // When a job is already loaded for the same template instance, all other arguments are
            // ignored and the UI is not refreshed.
            if (BaseJob != null && template == _templateRef)
            {
                return;
            }
            _templateRef = template;

            AutomaticPdfExportJob tmpJob = LoadAutomaticJobByHostAndTemplate<AutomaticPdfExportJob>(template);

            if (tmpJob != null)
            {
                // Assigned directly to BaseJob, so ReferenceJob keeps its previous value.
                BaseJob = tmpJob;
            }
            else
            {
                BaseJob = new AutomaticPdfExportJob(template);
            }

            if (HasPeriodChanged(timeSlots, UserPeriod))
            {
                // Only the first time slot is taken as the user period.
                UserPeriod = timeSlots[0];
            }

            // Only jobs with a negative Id take the file and export settings passed in; a stored
            // job keeps its own values.
            if (BaseJob != null && BaseJob.Id < 0)
            {
                BaseJob.FileName = file;
                BaseJob.FilePath = path;
                BaseJob.AreEventsExported = areEvents;
                BaseJob.AreValuesExported = areValues;
                BaseJob.IsChartExported = isChart;
                BaseJob.FileHandling = ToExportFileHandling(exportMode);
            }

            UpdateUISettings();
        }

        /// <summary>
        /// Settings used to update the UI settings.
        /// </summary>
        protected override IVisualizationTemplate Settings
        {
            get
            {
                return Job.Template;
            }
        }

        /// <summary>
        /// Update UI settings.
        /// </summary>
        protected override void UpdateUISettings()
        {
            // Template data that is null or empty is reloaded from the structural layer by
            // template Id before the base refresh reads it.
            if (Job.Template.TemplateData == null || Job.Template.TemplateData.Count <= 0)
            {
                Job.Template = DatabaseService.StructuralDatabaseLayer.GetVisualizationTemplate(Job.Template.Id) as IVisualizationTemplate;
            }

            base.UpdateUISettings();
        }

        /// <summary>
        /// Check if job could be triggered.
        /// </summary>
        protected override bool CanExternallyTriggered()
        {
            try
            {
                // Without a template no device can be checked, so the job cannot be triggered
                // externally.
                if (Job.Template == null)
                {
                    return false;
                }

                foreach (ITemplateData td in Job.Template.TemplateData)
                {
                    DatabaseResult<IDevice> dResult = DatabaseService.StructuralDatabaseLayer.GetDevice(td.DeviceDatabaseId);
                    // Returns true at the first device that is a Recorder using LiveDataService or
                    // a HighSpeedRecorder using WebAccessService; a Recorder using
                    // WebAccessService does not match.
                    if ((dResult.Result.DeviceType == DeviceType.Recorder && dResult.Result.CommunicationSetting != null &&
                         dResult.Result.CommunicationSetting.CommunicationType == OnlineCommunicationType.LiveDataService) ||
                        (dResult.Result.DeviceType == DeviceType.HighSpeedRecorder && dResult.Result.CommunicationSetting != null &&
                         dResult.Result.CommunicationSetting.CommunicationType == OnlineCommunicationType.WebAccessService))
                    {
                        return true;
                    }
                }
            }
            catch (DatabaseException)
            {
            }
            
            // Reached when no device matches or GetDevice raised a DatabaseException.
            return false;
        }

        /// <summary>
        /// Check if batch settings are selected.
        /// </summary>
        protected override bool ExistsBatchSettings()
        {
            if (Job.Template == null)
            {
                return false;
            }

            foreach (ITemplateData td in Job.Template.TemplateData)
            {
                // True as soon as any template data entry has a non-empty list of batch settings
                // Ids.
                if (td.BatchSettingsDatabaseId != null && td.BatchSettingsDatabaseId.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
            // Ignores events this control raised itself, events while reloading is disabled, null
            // arguments, and the case where no job is loaded yet.
            if (sender == this || !IsReloadAllowed || evtArgs == null || BaseJob == null)
            {
                return;
            }

            // Only events containing a PDF export job whose template Id equals the current
            // template Id are handled.
            if (!evtArgs.Jobs.Exists(j => j is AutomaticPdfExportJob && ((AutomaticPdfExportJob)j).Template != null &&
                Job.Template != null && Job.Template.Id == ((AutomaticPdfExportJob)j).Template.Id))
            {
                return;
            }

            switch (evtArgs.Event)
            {
                case AutomaticChangeEvents.Remove:
                    // A removed job is only deactivated locally; the control keeps showing it.
                    BaseJob.Activ = false;
                    break;
                case AutomaticChangeEvents.Insert:
                case AutomaticChangeEvents.Update:
                case AutomaticChangeEvents.StateChanged:
                    AutomaticPdfExportJob tmpJob = LoadAutomaticJobByHostAndTemplate<AutomaticPdfExportJob>(Job.Template);
                    // If no stored job is found after the change, a new job for the same template
                    // replaces it.
                    BaseJob = tmpJob ?? new AutomaticPdfExportJob(Job.Template);	
                    break;
                default:
                    // Any other event value is rejected with an exception.
                    throw new ArgumentOutOfRangeException();
            }
            
            if (BaseJob == null)
            {
                throw new NullReferenceException("AutomaticPdfExportJobControl.Reload Job is null.");
            }
            
            // Refreshes the UI from the reloaded or deactivated job.
            UpdateUISettings();
        }
        #endregion
    }
}
