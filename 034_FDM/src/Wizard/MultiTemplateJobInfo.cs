/*
 * Pairs a multi-template PDF export job with its selected template nodes and a display name, all
 * set once through the constructor.
 */
using System.Collections.Generic;

using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    public class MultiTemplateJobInfo
    {
        public MultiTemplateJobInfo(AutomaticMultiTemplatePdfExportJob job,
            IList<ITemplateNode> nodes, string displayName)
        {
            Job = job;
            SelectedNodes = nodes;
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }
        public AutomaticMultiTemplatePdfExportJob Job { get; private set; }
        /// <summary>
        /// The caller's list is stored as given, so changes made to it later show here.
        /// </summary>
        public IList<ITemplateNode> SelectedNodes { get; private set; }
    }
}
