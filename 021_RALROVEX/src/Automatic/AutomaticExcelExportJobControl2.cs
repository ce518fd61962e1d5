/*
 * Edits one automatic Excel/CSV export job for a visualization template, binding file format,
 * maximum file size and the values and events flags to the job, while the base class reads and
 * writes the job's path, name, file handling and time span through the overridden properties. One
 * of the Initialize overloads must run first: it loads the job stored for this host and template,
 * falls back to a given or new job, sets Job and then calls UpdateUISettings. Editor events write
 * straight into Job and then call UpdateValidity or FireSettingsChanged. Reload reacts to change
 * notifications that name an Excel export job of the same template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

    /// <summary>
    /// Editor of an <see cref="AutomaticExcelExportJob"/>: schedule, export file, file format and size, file handling,
    /// exported contents (values, events) and time span of the template's Excel/CSV export.
    /// </summary>
    public class AutomaticExcelExportJobControl2 : AutomaticFileExportJobControlBase
    {
        /// <summary>
        /// Null until Initialize sets Job; every editor handler checks Job first, so events raised
        /// before then change nothing.
        /// </summary>
        private AutomaticExcelExportJob _job;
        /// <summary>
        /// Template of the last Initialize, which the wizard overload compares against to skip
        /// reloading the same job.
        /// </summary>
        private IVisualizationTemplate _templateRef;

        private readonly UltraLabel _fileFormatLabel = new UltraLabel();
        private readonly UltraComboEditor _fileFormatEditor = new UltraComboEditor();
        private readonly UltraLabel _maxFileSizeLabel = new UltraLabel();
        private readonly UltraComboEditor _maxFileSizeEditor = new UltraComboEditor();
        private readonly UltraCheckEditor _valuesEditor = new UltraCheckEditor();
        private readonly UltraCheckEditor _eventsEditor = new UltraCheckEditor();

        public AutomaticExcelExportJobControl2()
        {
            _fileFormatLabel.Text = Resources.Str_FileFormat;
            // Each item carries an enum value as its DataValue, which the ValueChanged handlers
            // cast back.
            _fileFormatEditor.Items.Add(new ValueListItem(FileFormatType.CSV, Resources.StrCSVExportFormatText));
            _fileFormatEditor.Items.Add(new ValueListItem(FileFormatType.CSVEnergyMonitoring, Resources.StrCSVEnergyExportFormatText));
            _fileFormatEditor.Items.Add(new ValueListItem(FileFormatType.Excel2003, Resources.StrXlsExportFormatText));
            _maxFileSizeLabel.Text = Resources.StrMaxFileSize;
            _maxFileSizeEditor.Items.Add(new ValueListItem(MaxFileSizeTypes.Unlimited, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_Unlimited));
            _maxFileSizeEditor.Items.Add(new ValueListItem(MaxFileSizeTypes.Size650, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_CD));
            _maxFileSizeEditor.Items.Add(new ValueListItem(MaxFileSizeTypes.Size4500, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_DVD));
            _valuesEditor.Text = Resources.StrValues;
            _eventsEditor.Text = Resources.StrEvents;
            LayOut(new Control[] { _fileFormatLabel, _fileFormatEditor, _maxFileSizeLabel, _maxFileSizeEditor }, _valuesEditor, _eventsEditor);

            // Both combo handlers ignore changes while no item is selected. A format change calls
            // UpdateValidity because AreContentsValid depends on the format, while a size change
            // only fires SettingsChanged.
            _fileFormatEditor.ValueChanged += (sender, e) => { if (Job != null && _fileFormatEditor.SelectedItem != null) { Job.FileFormat = (FileFormatType)_fileFormatEditor.SelectedItem.DataValue; UpdateValidity(); } };
            _maxFileSizeEditor.ValueChanged += (sender, e) => { if (Job != null && _maxFileSizeEditor.SelectedItem != null) { Job.MaxFileSize = (MaxFileSizeTypes)_maxFileSizeEditor.SelectedItem.DataValue; FireSettingsChanged(); } };
            // Both checkboxes share ExportValues, and each one toggles only its own bit.
            _valuesEditor.CheckedChanged += (sender, e) => { if (Job != null) { Job.ExportValues = SetFlag(Job.ExportValues, ExportTypes.Data, _valuesEditor.Checked); UpdateValidity(); } };
            _eventsEditor.CheckedChanged += (sender, e) => { if (Job != null) { Job.ExportValues = SetFlag(Job.ExportValues, ExportTypes.Events, _eventsEditor.Checked); UpdateValidity(); } };
        }

        /// <summary>
        /// Sets or clears one bit and leaves the others alone. For example, with Data set, flag
        /// Events and isSet true, the result is Data | Events; with isSet false, &amp; ~Events
        /// leaves Data.
        /// </summary>
        private static ExportTypes SetFlag(ExportTypes value, ExportTypes flag, bool isSet)
        {
            return isSet ? value | flag : value & ~flag;
        }

        /// <summary>
        /// Excel export job being edited.
        /// </summary>
        public AutomaticExcelExportJob Job
        {
            get { return _job; }
            private set
            {
                // Value must not be null, since Clone is called on it; the clone is stored as
                // ReferenceJob with each assignment.
                _job = value;
                ReferenceJob = (IAutomaticJob)value.Clone();
            }
        }

        private IAccessControlService AccessControl { get; set; }

        /// <summary>
        /// Loads the job of this host for the template, else takes the given job, else a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IVisualizationTemplate template, IOptionService optionService,
            IAccessControlService accessControl, AutomaticExcelExportJob job)
        {
            Initialize(databaseService, optionService);
            AccessControl = accessControl;
            _templateRef = template;

            // Precedence is the job stored for this host and template, then the given job, then a
            // new one for the template.
            AutomaticExcelExportJob tmpJob = LoadAutomaticJobByHostAndTemplate<AutomaticExcelExportJob>(template);
            Job = tmpJob ?? job ?? new AutomaticExcelExportJob(template);

            UpdateUISettings();
        }

        /// <summary>
        /// Loads the job of this host for the template; a new job takes the export wizard's file settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IVisualizationTemplate template, IOptionService optionService,
            IAccessControlService accessControl, IList<IPeriod> timeSlots, string file, string path, FileFormatType fileFormat,
            MaxFileSizeTypes fileSize, FileExportMode exportMode, ExportTypes exportTypes)
        {
            // The argument is checked before any service is set up.
            if (timeSlots == null)
            {
                throw new ArgumentNullException("timeSlots");
            }

            Initialize(databaseService, optionService);
            AccessControl = accessControl;

            // With a job already loaded for the same template, the services and access control are
            // updated but the job and the edits made so far are kept.
            if (Job != null && template == _templateRef)
            {
                return;
            }
            _templateRef = template;

            AutomaticExcelExportJob tmpJob = LoadAutomaticJobByHostAndTemplate<AutomaticExcelExportJob>(template);
            AutomaticExcelExportJob newJob = tmpJob ?? new AutomaticExcelExportJob(template);

            // When HasPeriodChanged reports a change, UserPeriod takes the first time slot.
            if (HasPeriodChanged(timeSlots, UserPeriod))
            {
                UserPeriod = timeSlots[0];
            }

            // Wizard settings are copied only into a job with a negative Id; a job with a
            // non-negative Id keeps its own file settings.
            if (newJob.Id < 0)
            {
                newJob.FileName = file;
                newJob.FilePath = path;
                newJob.FileFormat = fileFormat;
                newJob.MaxFileSize = fileSize;
                newJob.FileHandling = ToExportFileHandling(exportMode);
                newJob.ExportValues = ToJobExportTypes(exportTypes);
            }
            Job = newJob;

            UpdateUISettings();
        }

        /// <summary>
        /// The export wizard names values and events as value history; the service reads the data and event flags.
        /// </summary>
        private static ExportTypes ToJobExportTypes(ExportTypes exportTypes)
        {
            // For example, ValueHistory becomes Data and ValueHistoryAndEvents becomes All; any
            // other value passes through unchanged.
            switch (exportTypes)
            {
                case ExportTypes.ValueHistory:
                    return ExportTypes.Data;
                case ExportTypes.ValueHistoryAndEvents:
                    return ExportTypes.All;
                default:
                    return exportTypes;
            }
        }

        /// <summary>
        /// Stores the layout of a job saved before layouts were kept: a job without layout settings gets the
        /// default (empty) layout, serialized the way the print job keeps its layout.
        /// </summary>
        public static void UpdateToLayoutSaving(AutomaticExcelExportJob updateJob, IAccessControlService accessControl)
        {
            // Acts only on a job with a positive Id and no layout settings yet, so it fills a
            // given job at most once; later calls return here.
            if (updateJob == null || updateJob.Id <= 0 || !string.IsNullOrEmpty(updateJob.LayoutSettings))
            {
                return;
            }

            // The writer is created for version 1.0 and flushed without writing anything. The
            // stream's bytes are stored as Base64 text, so LayoutSettings is no longer empty.
            var stream = new MemoryStream();
            new SerializationWriter(stream, new Version(1, 0)).Flush();
            updateJob.LayoutSettings = Convert.ToBase64String(stream.ToArray());
        }

        protected override AutomaticJobBase ExportJob
        {
            get { return Job; }
        }

        protected override string JobFilePath { get { return Job.FilePath; } set { Job.FilePath = value; } }

        protected override string JobFileName { get { return Job.FileName; } set { Job.FileName = value; } }

        protected override ExportFileHandling JobFileHandling { get { return Job.FileHandling; } set { Job.FileHandling = value; } }

        protected override string JobTimeSpan { get { return Job.TimeSpan; } set { Job.TimeSpan = value; } }

        /// <summary>
        /// Returns false for every Excel export job.
        /// </summary>
        protected override bool CanExternallyTriggered()
        {
            return false;
        }

        protected override void UpdateUISettings()
        {
            // Each refresh first fills in missing layout settings, then runs the base refresh.
            UpdateToLayoutSaving(Job, AccessControl);
            base.UpdateUISettings();
        }

        protected override void ShowContents()
        {
            // Setting Checked raises CheckedChanged, which writes the same flag value back into
            // the job.
            Select(_fileFormatEditor, Job.FileFormat);
            Select(_maxFileSizeEditor, Job.MaxFileSize);
            _valuesEditor.Checked = (Job.ExportValues & ExportTypes.Data) == ExportTypes.Data;
            _eventsEditor.Checked = (Job.ExportValues & ExportTypes.Events) == ExportTypes.Events;
        }

        protected override bool AreContentsValid()
        {
            // Valid needs a format other than None and at least one bit shared with All. For
            // example, ExportValues = Events passes, and None fails.
            return Job.FileFormat != FileFormatType.None && (Job.ExportValues & ExportTypes.All) != ExportTypes.None;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Reload(AutomaticChangeEventArgs evtArgs, object sender)
        {
            // Skips notifications sent by this control, reloads that are not allowed, and cases
            // where the arguments, the job or its template are missing.
            if (sender == this || !IsReloadAllowed || evtArgs == null || Job == null || Job.Template == null)
            {
                return;
            }

            // Proceeds only when the event lists an Excel export job whose template Id matches
            // this job's template.
            if (!evtArgs.Jobs.Exists(j => j is AutomaticExcelExportJob && ((AutomaticExcelExportJob)j).Template != null
                && Job.Template.Id == ((AutomaticExcelExportJob)j).Template.Id))
            {
                return;
            }

            switch (evtArgs.Event)
            {
                // Remove only deactivates the job shown here; Insert, Update and StateChanged
                // reload the stored job or create a new one; any other event throws.
                case AutomaticChangeEvents.Remove:
                    Job.Activ = false;
                    break;
                case AutomaticChangeEvents.Insert:
                case AutomaticChangeEvents.Update:
                case AutomaticChangeEvents.StateChanged:
                    Job = LoadAutomaticJobByHostAndTemplate<AutomaticExcelExportJob>(Job.Template) ?? new AutomaticExcelExportJob(Job.Template);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The view is refreshed after either change, which also fills missing layout settings
            // of a reloaded job.
            UpdateUISettings();
        }
    }
}
