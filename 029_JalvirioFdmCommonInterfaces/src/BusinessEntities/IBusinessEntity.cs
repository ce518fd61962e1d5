/*
 * Base for stored entities: a database id and a data-integrity value, both settable.
 */
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public interface IBusinessEntity
    {
        long DatabaseId { get; set; }

		DataIntegrityType DataIntegrity { get; set; }
    }
}
