/*
 * Holds a user name and password pair alongside the inherited Id.
 */
namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticServiceSettings : IAutomaticEntity
    {
        string UserName { get; set; }

        string Password { get; set; }
    }
}
