using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    /// <summary>
    /// Ergebnis vom Typ devisce für Anfragen zur Datenbank.
    /// </summary>
    public class DeviceResult
    {
        /// <summary>
        /// Initialisiert eine Instanz der <see cref="DeviceResult"/> Klasse.
        /// </summary>
        /// <param name="device">Device welches erzeugt wurde.</param>
        /// <param name="status">Status der Anlage/Gerätes.</param>
        /// <param name="newlyCreatedPlantNode">Ein neu erzeugter Anlagenknoten. Die Information kann verwendet werden um sie per Event global mitzuteilen.</param>
        public DeviceResult(IDevice device, CreateDeviceStatus status, IPlantNode newlyCreatedPlantNode)
        {
            Device = device;
            Status = status;
            NewlyCreatedPlantNode = newlyCreatedPlantNode;
        }

        /// <summary>
        /// Device welches erzeugt wurde.
        /// </summary>
        public IDevice Device { get; private set; }

        /// <summary>
        /// Status der Anlage/Gerätes.
        /// </summary>
        public CreateDeviceStatus Status { get; private set; }

        /// <summary>
        /// Ein neu erzeugter Anlagenknoten. Die Information kann verwendet werden um sie per Event global mitzuteilen.
        /// </summary>
        public IPlantNode NewlyCreatedPlantNode { get; private set; }
    }
}
