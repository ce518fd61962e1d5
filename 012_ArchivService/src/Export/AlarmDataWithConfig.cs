/*
 * Carries a single settable configuration reference and nothing else.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    internal class AlarmDataWithConfig
    {
        public IConfiguration Configuration { get; set; }
    }
}
