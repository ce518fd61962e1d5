namespace AutoRanging
{
    /// <summary>
    /// These formats are used to determine precision, when the a character representation of a <code>float</code> 
    /// or <code>double</code> is defined for instance by database configuration.
    /// </summary>
    public enum FormatId : byte
    {
        None = 0,
        Float3Significant,
        Float4Significant,
        FLOAT_X,
        FLOAT_X_X,
        FLOAT_X_XX,
        FLOAT_X_XXX,
        FLOAT_X_XXXX,
        FLOAT_X_XXXXX,
        FLOAT_X_XXXXXX,
        Undefined,
        Circuit,
        Sec_0,
        Sec_1,
        Sec_2,
        Sec_3,
        Sec_4,
        Sec_5,
        Sec_6,
        Time_Millisec,
        Time_Microsec
    }
}
