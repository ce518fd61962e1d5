namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    /// <summary>
    /// Interner Text "Caution when converting, thisenum  has a direct correspondence to table CalibrationInfoUnit"
    /// </summary>
    public enum CalibrationInfoUnitKeys
    {
        None = 0,
        Celsius = 32,    // Value=UnitKey=32  -1 = 'M'
        Fahrenheit = 33, // Value=UnitKey=33  -1 = 'F' 
        Rankine = 34,    // Value=UnitKey=34  -1 = 'R'
        Kelvin = 35      // Value=UnitKey=35  -1 = 'K' 
    }
}
