namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer
{
    /// <summary>
    /// The kind of an analyzer calibration result row ("resultType" of the CalibrationData rows).
    /// </summary>
    public enum CalibrationResultType : short
    {
        AdditionalInfo = 1,
        PointData = 2,
        DataSet = 3,
        StandardAddition = 4,
        Sample = 5
    }
}
