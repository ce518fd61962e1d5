namespace Jalvirio.Fdm.Common.Interfaces.Enums
{
    /// <summary>
    /// Specifies the timespan over which values were computed. This type allows for setting of instantaneous values,
    /// which means that no calculation over a timespan was made.
    /// </summary>
    public enum AnalysisType
    {
        Instantaneous = -1,
        None = 0,
        Intermediate = 1,
        Daily = 2,
        Weekly = 3,
        Monthly = 4,
        Yearly = 5,
        External = 6,
        CutOffDate = 7,
        Min1 = 8,
        Min2 = 9,
        Min3 = 10,
        Min4 = 11,
        Min5 = 12,
        Min10 = 13,
        Min15 = 14,
        Min30 = 15,
        Hour1 = 16,
        Hour2 = 17,
        Hour3 = 18,
        Hour4 = 19,
        Hour6 = 20,
        Hour8 = 21,
        Hour12 = 22,
        Intermediate2 = 23,
        Intermediate3 = 24,
        Intermediate4 = 25,
        External2 = 30,
        External3 = 31,
        External4 = 32
    }
}
