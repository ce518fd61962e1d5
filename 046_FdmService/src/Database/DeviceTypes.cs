/*
 * Device kinds for stored data, with zero meaning none and Imported as its own kind.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum DeviceTypes
    {
        None = 0,
        MemographM = 1,
        EcographT = 2,
        Imported = 3
    }
}
