namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    /// <summary>
    /// Interner Text "Caution when converting, this enum has a 
    /// direct correspondence to table CalibrationInfoAssessmentKeys"
    /// </summary>
    public enum CalibrationInfoAssessmentKeys
    {
        None = -1,
        NotOk = 0, // Value=Assessmemt=0
        Ok = 1     // Value=Assessmemt=1
    }
}
