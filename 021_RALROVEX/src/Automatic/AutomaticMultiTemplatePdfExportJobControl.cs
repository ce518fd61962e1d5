using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    /// <summary>
    /// Editor of a PDF export job that exports several visualization templates into one file.
    /// </summary>
    public class AutomaticMultiTemplatePdfExportJobControl : AutomaticPdfExportJobBaseControl
    {
        private IList<IVisualizationTemplate> _templates = new List<IVisualizationTemplate>();

        /// <summary>
        /// Multi template PDF export job to edit.
        /// </summary>
        public AutomaticMultiTemplatePdfExportJob Job
        {
            get { return (AutomaticMultiTemplatePdfExportJob)BaseJob; }
            private set
            {
                BaseJob = value;
                ReferenceJob = (IAutomaticJob)value.Clone();
            }
        }

        /// <summary>
        /// The templates the job exports, in their order.
        /// </summary>
        public IList<IVisualizationTemplate> Templates
        {
            get { return _templates; }
        }

        /// <summary>
        /// Edits the given job (a new one when none is given) for the selected templates.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IDatabaseService databaseService, IOptionService optionService,
            IList<IVisualizationTemplate> templates, AutomaticMultiTemplatePdfExportJob job)
        {
            Initialize(databaseService, optionService);
            _templates = templates ?? new List<IVisualizationTemplate>();
            Job = job ?? new AutomaticMultiTemplatePdfExportJob();

            UpdateUISettings();
        }

        protected override IVisualizationTemplate Settings
        {
            get { return _templates.FirstOrDefault(); }
        }

        /// <summary>
        /// Several templates are exported on the schedule only.
        /// </summary>
        protected override bool CanExternallyTriggered()
        {
            return false;
        }

        protected override bool ExistsBatchSettings()
        {
            return _templates.Where(t => t != null && t.TemplateData != null).SelectMany(t => t.TemplateData)
                .Any(td => td.BatchSettingsDatabaseId != null && td.BatchSettingsDatabaseId.Count > 0);
        }
    }
}
