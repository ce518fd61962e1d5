namespace Jalvirio.Diagramer.Interfaces
{
    /// <summary>
    /// Defines the available devices.
    /// </summary>
    public enum TargetKeys
    {
        None = 0,
        /// <summary>
        /// Key for the device RSG40
        /// </summary>
        RSG40 = 1,
        /// <summary>
        /// Key for the device RSG45
        /// </summary>
        RSG45 = 2,
        RSG45Touch = 3,
        PP200 = 4
    }
}
