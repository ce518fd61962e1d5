/*
 * Base contract for every automatic entity: a single settable long Id.
 */
namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticEntity
    {
        long Id { get;  set; }
    }
}
