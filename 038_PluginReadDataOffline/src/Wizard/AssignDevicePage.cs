namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard
{
    /// <summary>
    /// This type describes if an existing device description is assigned to a device or if a new device description is getting
    /// assigned to a device
    /// </summary>
    public enum AssignedDeviceType
    {
        NewDevice,
        ExistingDevice
    }
}
