namespace Jalvirio.Fdm.Common.Interfaces.Enums
{
    /// <summary>
    /// The value type of an analog channel, specifies how values were calculated, e.g. minimal, average value, etc.
    /// This is contrary to the analysis type, which specifies the time span over which values were computed.
    /// </summary>
    public enum AnalogChannelValueType : byte
    {
        Instantaneous = 1,
        Min = 2,
        Max = 3,
        Average = 4,
        Counter = 5,
        InstantaneousAndCounter = 6,
        EnvelopeCurveMin = 7,
        EnvelopeCurveMax = 8,
        MathOff = 20,
        MathAverage = 21,
        MathCurrent = 22,
        MathMin = 23,
        MathMax = 24,
        MathEnvelopeCurveMin = 25,
        MathDigitalCounter = 26,
        MathDigitalOperationTime = 27,
        MathDigitalState = 28,
        MathEnvelopeCurveMax = 29,
        DeficitCounter = 40,
        EnergyPower = 41,
        DischargeEnergy = 42,
        HeatCounter = 43,
        ChargeEnergy = 44,
        TemperatureCold = 45,
        TemperatureWarm = 46,
        VolumeCounter = 47,
        VolumeFlow = 48,
        Inactive = 49,
        AnalysatorCurve = 50,
    }
}
