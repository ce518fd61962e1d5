namespace AutoRanging
{
    /// <summary>
    /// Contains all ids of the supported measurement units.
    /// </summary>
    public enum UnitId
    {
        /// <summary>
        /// No unit, undefined
        /// </summary>
        None = 0,

        /// <summary>
        /// LF_TEMP_COMPENSATION (main.h)
        /// </summary> 
        LfTempCompensation,

        /// <summary>
        /// UNIT_NANOAMPERESECONDS (main.h)
        /// </summary> 
        NanoAmpereSeconds,

        /// <summary>
        /// UNIT_MICROAMPERESECONDS (main.h)
        /// </summary> 
        MicroAmpereSeconds,

        /// <summary>
        /// UNIT_AMPERESECONDS (main.h)
        /// </summary> 
        AmpereSeconds,

        /// <summary>
        /// UNIT_PPB (main.h)
        /// </summary> 
        Ppb,

        /// <summary>
        /// UNIT_PPM (main.h)
        /// </summary> 
        Ppm,

        /// <summary>
        /// UNIT_PERCENT (main.h)
        /// </summary> 
        Percent,

        /// <summary>
        /// UNIT_PERCENT_SAT (main.h)
        /// </summary> 
        PercentSaturation,

        /// <summary>
        /// UNIT_PER_MM (main.h)
        /// </summary> 
        PerMilliMeter,

        /// <summary>
        /// UNIT_PER_CM (main.h)
        /// </summary> 
        PerCentiMeter,

        /// <summary>
        /// UNIT_PER_METER (main.h)
        /// </summary> 
        PerMeter,

        /// <summary>
        /// UNIT_G_PER_KG (main.h)
        /// </summary> 
        GramPerKilogram,

        /// <summary>
        /// UNIT_PPM_VOL (main.h)
        /// </summary> 
        PpmVol,

        /// <summary>
        /// UNIT_PERCENT_VOL (main.h)
        /// </summary> 
        PercentVol,

        /// <summary>
        /// UNIT_PERCENT_PER_K (main.h)
        /// </summary> 
        PercentPerKelvin,

        /// <summary>
        /// UNIT_PERCENT_PER_UV (main.h)
        /// </summary> 
        PercentPerMicroVolt,

        /// <summary>
        /// UNIT_PERCENT_PER_MV (main.h)
        /// </summary> 
        PercentPerMilliVolt,

        /// <summary>
        /// UNIT_PERCENT_PER_V (main.h)
        /// </summary> 
        PercentPerVolt,

        /// <summary>
        /// UNIT_MICROSIEMENS (main.h)
        /// </summary> 
        MicroSiemens,

        /// <summary>
        /// UNIT_MILLISIEMENS (main.h)
        /// </summary> 
        MilliSiemens,

        /// <summary>
        /// UNIT_SIEMENS (main.h)
        /// </summary> 
        Siemens,

        /// <summary>
        /// UNIT_PICOAMPERE (main.h)
        /// </summary> 
        PicoAmpere,

        /// <summary>
        /// UNIT_NANOAMPERE (main.h)
        /// </summary> 
        NanoAmpere,

        /// <summary>
        /// UNIT_MICROAMPERE (main.h)
        /// </summary> 
        MicroAmpere,

        /// <summary>
        /// UNIT_MILLIAMPERE (main.h)
        /// </summary> 
        MilliAmpere,

        /// <summary>
        /// UNIT_AMPERE (main.h)
        /// </summary> 
        Ampere,

        /// <summary>
        /// UNIT_NAMP_PER_MGPL (main.h)
        /// </summary> 
        NanoAmperePerMilligramPerLiter,

        /// <summary>
        /// UNIT_AMP_PER_KGPM3 (main.h)
        /// </summary> 
        AmperePerKilogramPerCubicMeter,

        /// <summary>
        /// UNIT_AMP_PER_PA (main.h)
        /// </summary> 
        AmperePerPascal,

        /// <summary>
        /// UNIT_PAMP_PER_HPA (main.h)
        /// </summary> 
        PicoAmperePerHektoPascal,

        /// <summary>
        /// UNIT_AMP_PER_HPA (main.h)
        /// </summary> 
        AmperePerHektoPascal,

        /// <summary>
        /// UNIT_DEGREE (main.h)
        /// </summary> 
        Degree,

        /// <summary>
        /// UNIT_FORMAZINE_NEPHELOMETRIC (main.h)
        /// </summary> 
        FormazineNephelometric,

        /// <summary>
        /// UNIT_NEPHELOMETRIC_TURBIDITY (main.h)
        /// </summary> 
        NephelometricTurbidity,

        /// <summary>
        /// UNIT_HERTZ (main.h)
        /// </summary> 
        Hertz,

        /// <summary>
        /// UNIT_PER_MINUTE (main.h)
        /// </summary> 
        OnePerMinute,

        /// <summary>
        /// UNIT_PER_HOUR (main.h)
        /// </summary> 
        OnePerHour,

        /// <summary>
        /// UNIT_PER_DAY (main.h)
        /// </summary> 
        OnePerDay,

        /// <summary>
        /// ML_UNIT_KBYTE (main.h)
        /// </summary> 
        Kilobytes,

        /// <summary>
        /// ML_UNIT_MM (main.h)
        /// </summary> 
        MilliMeter,

        /// <summary>
        /// ML_UNIT_CM (main.h)
        /// </summary> 
        CentiMeter,

        /// <summary>
        /// ML_UNIT_DM (main.h)
        /// </summary> 
        DeciMeter,

        /// <summary>
        /// ML_UNIT_M (main.h)
        /// </summary> 
        Meter,

        /// <summary>
        /// ML_UNIT_KM (main.h)
        /// </summary> 
        KiloMeter,

        /// <summary>
        /// ML_UNIT_G_PER_ML (main.h)
        /// </summary> 
        GramPerMilliLiter,

        /// <summary>
        /// ML_UNIT_UG_PER_L (main.h)
        /// </summary> 
        MicroGramPerLiter,

        /// <summary>
        /// ML_UNIT_MG_PER_L (main.h)
        /// </summary> 
        MilliGramPerLiter,

        /// <summary>
        /// ML_UNIT_G_PER_L (main.h)
        /// </summary> 
        GramPerLiter,

        /// <summary>
        /// ML_UNIT_KG_PER_L (main.h)
        /// </summary> 
        KiloGramPerLiter,

        /// <summary>
        /// ML_UNIT_KG_PER_M3 (main.h)
        /// </summary> 
        KiloGramPerCubicMeter,

        /// <summary>
        /// ML_UNIT_PPB_DENS (main.h)
        /// </summary> 
        PpbDensity1,

        /// <summary>
        /// ML_UNIT_PPM_DENS (main.h)
        /// </summary> 
        PpmDensity1,

        /// <summary>
        /// ML_UNIT_PH (main.h)
        /// </summary> 
        Ph,

        /// <summary>
        /// ML_UNIT_MM_PER_SEC (main.h)
        /// </summary> 
        MilliMeterPerSecond,

        /// <summary>
        /// ML_UNIT_MM_PER_MIN (main.h)
        /// </summary> 
        MilliMeterPerMinute,

        /// <summary>
        /// ML_UNIT_MM_PER_H (main.h)
        /// </summary> 
        MilliMeterPerHour,

        /// <summary>
        /// ML_UNIT_MM_PER_D (main.h)
        /// </summary> 
        MilliMeterPerDay,

        /// <summary>
        /// ML_UNIT_PA (main.h)
        /// </summary> 
        Pascal,

        /// <summary>
        /// ML_UNIT_HPA (main.h)
        /// </summary> 
        HectoPascal,

        /// <summary>
        /// ML_UNIT_MBAR (main.h)
        /// </summary> 
        MilliBar,

        /// <summary>
        /// ML_UNIT_PA_PER_AMP (main.h)
        /// </summary> 
        PascalPerAmpere,

        /// <summary>
        /// ML_UNIT_PSU (main.h)
        /// </summary> 
        Psu,

        /// <summary>
        /// ML_UNIT_MOHM (main.h)
        /// </summary> 
        MilliOhm,

        /// <summary>
        /// ML_UNIT_OHM (main.h)
        /// </summary> 
        Ohm,

        /// <summary>
        /// ML_UNIT_KOHM (main.h)
        /// </summary> 
        KiloOhm,

        /// <summary>
        /// ML_UNIT_MOHM (main.h)
        /// </summary> 
        MegaOhm,

        /// <summary>
        /// ML_UNIT_GOHM (main.h)
        /// </summary> 
        GigaOhm,

        /// <summary>
        /// ML_UNIT_RH (main.h)
        /// </summary> 
        Rh,

        /// <summary>
        /// ML_UNIT_US_PER_MM (main.h)
        /// </summary> 
        MicroSiemensPerMilliMeter,

        /// <summary>
        /// ML_UNIT_NS_PER_CM (main.h)
        /// </summary> 
        NanoSiemensPerCentiMeter,

        /// <summary>
        /// ML_UNIT_US_PER_CM (main.h)
        /// </summary> 
        MicroSiemensPerCentiMeter,

        /// <summary>
        /// ML_UNIT_MS_PER_CM (main.h)
        /// </summary> 
        MilliSiemensPerCentiMeter,

        /// <summary>
        /// ML_UNIT_S_PER_CM (main.h)
        /// </summary> 
        SiemensPerCentiMeter,

        /// <summary>
        /// ML_UNIT_US_PER_M (main.h)
        /// </summary> 
        MicroSiemensPerMeter,

        /// <summary>
        /// ML_UNIT_MS_PER_M (main.h)
        /// </summary> 
        MilliSiemensPerMeter,

        /// <summary>
        /// ML_UNIT_S_PER_M (main.h)
        /// </summary> 
        SiemensPerMeter,

        /// <summary>
        /// ML_UNIT_KS_PER_M (main.h)
        /// </summary> 
        KiloSiemensPerMeter,

        /// <summary>
        /// ML_UNIT_MS_PER_M (main.h)
        /// </summary> 
        MegaSiemensPerMeter,

        /// <summary>
        /// ML_UNIT_NOHM_M (main.h)
        /// </summary> 
        NanoOhmMeter,

        /// <summary>
        /// ML_UNIT_UOHM_M (main.h)
        /// </summary> 
        MicroOhmMeter,

        /// <summary>
        /// ML_UNIT_MOHM_M (main.h)
        /// </summary> 
        MilliOhmMeter,

        /// <summary>
        /// ML_UNIT_OHM_M (main.h)
        /// </summary> 
        OhmMeter,

        /// <summary>
        /// ML_UNIT_KOHM_M (main.h)
        /// </summary> 
        KiloOhmMeter,

        /// <summary>
        /// ML_UNIT_MOHM_M (main.h)
        /// </summary> 
        MegaOhmMeter,

        /// <summary>
        /// ML_UNIT_GOHM_M (main.h)
        /// </summary> 
        GigaOhmMeter,

        /// <summary>
        /// ML_UNIT_OHM_CM (main.h)
        /// </summary> 
        OhmCentiMeter,

        /// <summary>
        /// ML_UNIT_KOHM_CM (main.h)
        /// </summary> 
        KiloOhmCentiMeter,

        /// <summary>
        /// ML_UNIT_MOHM_CM (main.h)
        /// </summary> 
        MegaOhmCentiMeter,

        /// <summary>
        /// ML_UNIT_DEGREE_CELSIUS (main.h)
        /// </summary> 
        Celsius,

        /// <summary>
        /// ML_UNIT_KELVIN (main.h)
        /// </summary> 
        Kelvin,

        /// <summary>
        /// ML_UNIT_D_DEGREE_CELSIUS (main.h)
        /// </summary> 
        DeltaCelsius,

        /// <summary>
        /// ML_UNIT_D_KELVIN (main.h)
        /// </summary> 
        DeltaKelvin,

        /// <summary>
        /// ML_UNIT_US (main.h)
        /// </summary> 
        MicroSeconds,

        /// <summary>
        /// ML_UNIT_MS (main.h)
        /// </summary> 
        MilliSeconds,

        /// <summary>
        /// ML_UNIT_S (main.h)
        /// </summary> 
        Seconds,

        /// <summary>
        /// ML_UNIT_MIN (main.h)
        /// </summary> 
        Minutes,

        /// <summary>
        /// ML_UNIT_H (main.h)
        /// </summary> 
        Hours,

        /// <summary>
        /// ML_UNIT_DAYS (main.h)
        /// </summary> 
        Days,

        /// <summary>
        /// ML_UNIT_WEEK (main.h)
        /// </summary> 
        Weeks,

        /// <summary>
        /// ML_UNIT_MONTH (main.h)
        /// </summary> 
        Month,

        /// <summary>
        /// ML_UNIT_L_PER_S (main.h)
        /// </summary>
        LiterPerSecond,

        /// <summary>
        /// ML_UNIT_M3_PER_S (main.h)
        /// </summary>
        CubicMeterPerSecond,

        /// <summary>
        /// ML_UNIT_L_PER_MIN (main.h)
        /// </summary>
        LiterPerMinute,

        /// <summary>
        /// ML_UNIT_M3_PER_MIN (main.h)
        /// </summary>
        CubicMeterPerMinute,

        /// <summary>
        /// ML_UNIT_L_PER_H (main.h)
        /// </summary>
        LiterPerHour,

        /// <summary>
        /// ML_UNIT_M3_PER_H (main.h)
        /// </summary>
        CubicMeterPerHour,

        /// <summary>
        /// ML_UNIT_L_PER_D (main.h)
        /// </summary>
        LiterPerDay,

        /// <summary>
        /// ML_UNIT_M3_PER_D (main.h)
        /// </summary>
        CubicMeterPerDay,

        /// <summary>
        /// ML_UNIT_UV (main.h)
        /// </summary>
        MicroVolt,

        /// <summary>
        /// ML_UNIT_MV (main.h)
        /// </summary>
        MilliVolt,

        /// <summary>
        /// ML_UNIT_V (main.h)
        /// </summary>
        Volt,

        /// <summary>
        /// ML_UNIT_MV_PER_PERCENT (main.h)
        /// </summary>
        MilliVoltPerPercent,

        /// <summary>
        /// ML_UNIT_V_PER_PERCENT (main.h)
        /// </summary>
        VoltPerPercent,

        /// <summary>
        /// ML_UNIT_MV_PER_PH (main.h)
        /// </summary>
        MilliVoltPerPh,

        /// <summary>
        /// ML_UNIT_V_PER_PH (main.h)
        /// </summary>
        VoltPerPh,

        /// <summary>
        /// ML_UNIT_ML (main.h)
        /// </summary>
        MilliLiter,

        /// <summary>
        /// ML_UNIT_L (main.h)
        /// </summary>
        Liter,

        /// <summary>
        /// ML_UNIT_M3 (main.h)
        /// </summary>
        CubicMeter,

        /// <summary>
        /// ML_UNIT_INCH (main.h)
        /// </summary>
        Inch,

        /// <summary>
        /// ML_UNIT_FEET (main.h)
        /// </summary>
        Feet,

        /// <summary>
        /// ML_UNIT_YARDS (main.h)
        /// </summary>
        Yards,

        /// <summary>
        /// ML_UNIT_MILES (main.h)
        /// </summary>
        Miles,

        /// <summary>
        /// ML_UNIT_INCH_PER_SEC (main.h)
        /// </summary>
        InchPerSecond,

        /// <summary>
        /// ML_UNIT_INCH_PER_MIN (main.h)
        /// </summary>
        InchPerMinute,

        /// <summary>
        /// ML_UNIT_INCH_PER_HOUR (main.h)
        /// </summary>
        InchPerHour,

        /// <summary>
        /// ML_UNIT_INCH_PER_DAY (main.h)
        /// </summary>
        InchPerDay,

        /// <summary>
        /// ML_UNIT_DEGREE_FAHRENHEIT (main.h)
        /// </summary>        
        Fahrenheit,

        /// <summary>
        /// ML_UNIT_DELTA_DEGREE_FAHRENHEIT (main.h)
        /// </summary>
        DeltaFahrenheit,

        /// <summary>
        /// ML_UNIT_GAL_PER_SEC (main.h)
        /// </summary>
        GallonPerSecond,

        /// <summary>
        /// ML_UNIT_FT3_PER_SEC (main.h)
        /// </summary>
        CubicFeetPerSecond,

        /// <summary>
        /// ML_UNIT_MGAL_PER_SEC (main.h)
        /// </summary>
        MegaGallonPerSecond,

        /// <summary>
        /// ML_UNIT_GAL_PER_MIN (main.h)
        /// </summary>
        GallonPerMinute,

        /// <summary>
        /// ML_UNIT_FT3_PER_MIN (main.h)
        /// </summary>
        CubicFeetPerMinute,

        /// <summary>
        /// ML_UNIT_MGAL_PER_MIN (main.h)
        /// </summary>
        MegaGallonPerMinute,

        /// <summary>
        /// ML_UNIT_GAL_PER_H (main.h)
        /// </summary>
        GallonPerHour,

        /// <summary>
        /// ML_UNIT_FT3_PER_H (main.h)
        /// </summary>
        CubicFeetPerHour,

        /// <summary>
        /// ML_UNIT_MGAL_PER_H (main.h)
        /// </summary>
        MegaGallonPerHour,

        /// <summary>
        /// ML_UNIT_GAL_PER_D (main.h)
        /// </summary>
        GallonPerDay,

        /// <summary>
        /// ML_UNIT_FT3_PER_D (main.h)
        /// </summary>
        CubicFeetPerDay,

        /// <summary>
        /// ML_UNIT_MGAL_PER_D (main.h)
        /// </summary>
        MegaGallonPerDay,

        /// <summary>
        /// ML_UNIT_GAL (main.h)
        /// </summary>
        Gallons,

        /// <summary>
        /// ML_UNIT_FT3 (main.h)
        /// </summary>
        CubicFeet,

        /// <summary>
        /// will not convert	 
        /// </summary>
        NoConversion,

        /// <summary>
        /// will autoconvert, if conversion failed, no error	
        /// </summary>
        Autorange,

        /// <summary>
        /// Convert according to the ini file
        /// </summary>
        User,

        /// <summary>
        /// not initialized
        /// </summary>
        Undefined,

        /// <summary>
        /// If this unit is set then the parameter value is marked with an error.
        /// </summary>
        ErrorUnknownUnit,

        /// <summary>
        /// UNIT_MOL
        /// </summary>
        MolPerCubicMeter,

        /// <summary>
        /// UNIT_MOL
        /// </summary>
        MolPerLiter,

        /// <summary>
        /// UNIT_PERCENT_DRY_MASS
        /// </summary>
        PerCentTs,

        /// <summary>
        /// UNIT_BAR
        /// </summary>
        Bar,

        /// <summary>
        /// UNIT_NANOMETER
        /// </summary>
        NanoMeter,

        /// <summary>
        /// UNIT_METER_PER_SECOND
        /// </summary>
        MeterPerSecond,

        /// <summary>
        /// UNIT_FEET_PER_SECOND
        /// </summary>
        FeetPerSecond,

        /// <summary>
        /// UNIT_MEGABYTE
        /// </summary>
        Megabytes,

        /// <summary>
        /// UNIT_BYTE
        /// </summary>
        Bytes,

        /// <summary>
        /// UNIT_GIGABYTE
        /// </summary>
        Gigabytes,

        /// <summary>
        /// ML_UNIT_PAMP_PER_MG_PER_L
        /// </summary>
        PicoAmperePerMilligramPerLiter,

        /// <summary>
        /// ML_UNIT_KG_PER_MOL
        /// </summary>
        KiloGramPerMol,

        /// <summary>
        /// ML_UNIT_G_PER_MOL
        /// </summary>
        GramPerMol,

        /// <summary>
        /// ML_UNIT_FORMAZEINS_TURBIDITY
        /// </summary>
        FormazineTurbidityUnit,

        /// <summary>
        /// ML_UNIT_TEFERIES_TORBIDITY
        /// </summary>
        TurbidityFormazine,

        /// <summary>
        /// ML_UNIT_ASBC
        /// </summary>
        AmericanSocietyOfBrewingChemists,

        /// <summary>
        /// ML_UNIT_EBC
        /// </summary>
        EuropeanBrewingConvention,

        /// <summary>
        /// ML_UNIT_DOUGH
        /// </summary>
        Dough,

        /// <summary>
        /// ML_UNIT_MG_PER_L_PERCENT
        /// </summary>
        MilliGramPerLiterPercent,

        /// <summary>
        /// ML_UNIT_AU
        /// </summary>
        AbsorbanceUnit,

        /// <summary>
        /// ML_UNIT_PERCENT_T
        /// </summary>
        PercentTransmission,

        /// <summary>
        /// ML_UNIT_OD
        /// </summary>
        OpticalDensity,

        /// <summary>
        /// ML_UNIT_ML_PER_MIN
        /// </summary>
        MilliLiterPerMinute,

        /// <summary>
        /// ML_UNIT_EQ
        /// </summary>
        Equivalent,

        /// <summary>
        /// ML_UNIT_EQ_PER_M3
        /// </summary>
        EquivalentPerCubicMeter,

        /// <summary>
        /// ML_UNIT_EQ_PER_L
        /// </summary>
        EquivalentPerLiter,

        /// <summary>
        /// ML_UNIT_EQ_PER_GAL
        /// </summary>
        EquivalentPerGallon,

        /// <summary>
        /// UNIT_DEGREE_CELSIUS_PER_SECOND
        /// </summary>
        CelsiusPerSecond,

        /// <summary>
        /// UNIT_DEGREE_CELSIUS_PER_MINUTE
        /// </summary>    
        CelsiusPerMinute,

        /// <summary>
        /// ML_UNIT_FAU
        /// </summary>
        FormazineAttenuation,

        /// <summary>
        /// ML_UNIT_AH
        /// </summary>
        AmpereHours,

        /// <summary>
        /// ML_UNIT_M_PER_H
        /// </summary>
        MeterPerHour,

        /// <summary>
        /// ML_UNIT_PER_PA
        /// </summary>
        PerPascal,

        /// <summary>
        /// ML_UNIT_PER_HPA
        /// </summary>
        PerHectoPascal,

        /// <summary>
        /// ML_UNIT_PER_MPA
        /// </summary>
        PerMegaPascal,

    }
}
