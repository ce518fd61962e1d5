/*
 * Holds a host name, a port and an active flag for a data server, and is cloneable.
 */
namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticDataServerSettings : IAutomaticEntity, System.ICloneable
    {
        string HostName { get; set; }

        int Port { get; set; }

        bool Activ { get; set; }
    }
}
