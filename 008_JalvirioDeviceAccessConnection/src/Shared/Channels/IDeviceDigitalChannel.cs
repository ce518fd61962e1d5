namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
    /// <summary>
    /// Digital channel structure.
    /// </summary>
    public interface IDeviceDigitalChannel : IDeviceChannel
    {
    }
}
