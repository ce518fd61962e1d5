/*
 * Builds a copy of a visualization template that keeps only those template data entries whose
 * configuration can still be loaded from the structural database.
 */
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    public class TemplateHelper
    {
        private readonly IDatabaseService _databaseService;

        public TemplateHelper(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
        }

        public IVisualizationTemplate RemoveInvalidConfigurations(IVisualizationTemplate visualizationTemplate)
        {
            // The clone's entries are cleared and then refilled with clones of the entries that
            // pass the lookup, in their original order.
            var retval = (IVisualizationTemplate)visualizationTemplate.Clone();
            retval.TemplateData.Clear();

            foreach (var td in visualizationTemplate.TemplateData)
            {
                try
                {
                    // An entry is kept only when the lookup returns a result whose Result is
                    // non-null. A DatabaseException drops that entry, while any other exception
                    // propagates to the caller.
                    var result = _databaseService.StructuralDatabaseLayer.GetConfiguration(td.ConfigurationDatabaseId);
                    if (result != null && result.Result != null)
                        retval.TemplateData.Add((ITemplateData) td.Clone());
                }
                catch (Interfaces.Exceptions.DatabaseException)
                {
                    //do nothing as we want to remove the configuration from the template
                }
            }
            return retval;
        }
    }
}
