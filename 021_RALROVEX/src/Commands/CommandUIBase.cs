/*
 * Empty base class that both toolbar command bindings derive from.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Commands
{
    public class CommandUIBase
    {
    }
}
