namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    /// <summary>
    /// Interner Text "Caution when converting, this enum has a direct 
    /// correspondence to table CalibrationInfoValueStatus"
    /// </summary>
    public enum CalibrationInfoValueStatus
    {
        None = -1, // Initial
        Good = 0,  // Channel-Calibration good // Value=Status=0
        Bad = 1,   // Channel-Calibration bad // Value=Status=1
        Invalid = 255
    }
}
