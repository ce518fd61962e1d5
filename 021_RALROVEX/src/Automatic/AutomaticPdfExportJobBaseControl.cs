/*
 * Supplies the file export editor base with a PDF job: the file settings map straight onto the
 * properties of the job held in BaseJob. Three check boxes choose whether values, events and a
 * chart are exported. The constructor lays out the editor with no extra label rows and the three
 * boxes as content. Checking a box writes its flag into the job and rechecks validity, so an
 * active job is valid only with at least one box checked.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

    /// <summary>
    /// Base of the PDF export job editors: schedule, export file, file handling, exported contents and time span
    /// of an <see cref="AutomaticPdfExportJobBase"/>. The derived control loads the job and tells which template it exports.
    /// </summary>
    public abstract class AutomaticPdfExportJobBaseControl : AutomaticFileExportJobControlBase
    {
        private AutomaticPdfExportJobBase _baseJob;

        private readonly UltraCheckEditor _valuesEditor = new UltraCheckEditor();
        private readonly UltraCheckEditor _eventsEditor = new UltraCheckEditor();
        private readonly UltraCheckEditor _chartEditor = new UltraCheckEditor();

        protected AutomaticPdfExportJobBaseControl()
        {
            _valuesEditor.Text = Resources.StrValues;
            _eventsEditor.Text = Resources.StrEvents;
            _chartEditor.Text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Graph;
            // An empty pair array adds no rows, so the file handling row directly follows the file
            // name row.
            LayOut(new Control[0], _valuesEditor, _eventsEditor, _chartEditor);

            // The handlers do nothing until a job is assigned, which keeps check changes made
            // during setup out of the job.
            _valuesEditor.CheckedChanged += (sender, e) => { if (BaseJob != null) { BaseJob.AreValuesExported = _valuesEditor.Checked; UpdateValidity(); } };
            _eventsEditor.CheckedChanged += (sender, e) => { if (BaseJob != null) { BaseJob.AreEventsExported = _eventsEditor.Checked; UpdateValidity(); } };
            _chartEditor.CheckedChanged += (sender, e) => { if (BaseJob != null) { BaseJob.IsChartExported = _chartEditor.Checked; UpdateValidity(); } };
        }

        /// <summary>
        /// The job being edited.
        /// </summary>
        protected AutomaticPdfExportJobBase BaseJob
        {
            get { return _baseJob; }
            set { _baseJob = value; }
        }

        /// <summary>
        /// Null until a derived control assigns BaseJob.
        /// </summary>
        protected override AutomaticJobBase ExportJob
        {
            get { return BaseJob; }
        }

        /// <summary>
        /// These dereference BaseJob without a check, so they must only be used once a job is
        /// assigned.
        /// </summary>
        protected override string JobFilePath { get { return BaseJob.FilePath; } set { BaseJob.FilePath = value; } }

        protected override string JobFileName { get { return BaseJob.FileName; } set { BaseJob.FileName = value; } }

        protected override ExportFileHandling JobFileHandling { get { return BaseJob.FileHandling; } set { BaseJob.FileHandling = value; } }

        protected override string JobTimeSpan { get { return BaseJob.TimeSpan; } set { BaseJob.TimeSpan = value; } }

        /// <summary>
        /// The template the job exports.
        /// </summary>
        protected abstract IVisualizationTemplate Settings { get; }

        protected abstract bool ExistsBatchSettings();

        protected override void ShowContents()
        {
            _valuesEditor.Checked = BaseJob.AreValuesExported;
            _eventsEditor.Checked = BaseJob.AreEventsExported;
            _chartEditor.Checked = BaseJob.IsChartExported;
        }

        /// <summary>
        /// At least one of the three parts must be exported. E.g. values off, events off and chart
        /// on is valid.
        /// </summary>
        protected override bool AreContentsValid()
        {
            return BaseJob.AreValuesExported || BaseJob.AreEventsExported || BaseJob.IsChartExported;
        }
    }
}
