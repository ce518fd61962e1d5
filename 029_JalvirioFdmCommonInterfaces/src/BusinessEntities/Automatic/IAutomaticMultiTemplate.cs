/*
 * Places a visualization template at an integer position under the job given by JobId.
 */
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticMultiTemplate : IAutomaticEntity
    {
        long JobId { get; set; }

        int Position { get; set; }

        IVisualizationTemplate Template { get; set; }
    }
}
