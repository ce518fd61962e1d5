namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
    /// <summary>
    /// Math channel structure.
    /// </summary>
    public interface IDeviceMathChannel : IDeviceChannel
    {
    }
}
