/*
 * Holds ReadWin 2000 enumerations mirrored from Delphi. No member has an explicit value, so each
 * value is the member's zero-based position, and that position must match the ordinal stored in
 * the export record.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// The Delphi enumerations of ReadWin 2000 that its export records store as one byte each (ordinal values).
    /// </summary>
    internal static class ReadWinConsts
    {
        /// <summary>
        /// Eleven members with ordinals 0 to 10. Inserting or reordering members shifts every later
        /// value, and stored bytes are then read as the wrong member.
        /// </summary>
        public enum TStoreDataType : byte
        {
            sdtAnalog,
            sdtAnalogRep,
            sdtDigital,
            sdtDigitalRep,
            sdtEvent,
            sdtTimeStampRep,
            sdtAIntegrRep,
            sdtSpecial1,
            sdtSpecial2,
            sdtSpecial4,
            sdtBatch
        }

        /// <summary>
        /// Ordinals 0 to 7 in declaration order.
        /// </summary>
        public enum TUnitType : byte
        {
            gt_MEMOGRAPH,
            gt_MEMOGRAPH_S,
            gt_MEMOGRAPH_M,
            gt_ECOGRAPH,
            gt_ECOGRAPH_A,
            gt_ECOGRAPH_C,
            gt_ECOGRAPH_T,
            gt_CVM40
        }

        /// <summary>
        /// Ordinals 0 to 5. The channel conversion compares display setting headers against
        /// uctAnalog, uctDigital, uctAIntegr, uctSpecial and uctSpecial2, so these positions must
        /// stay fixed.
        /// </summary>
        public enum TUdsChType : byte
        {
            uctAnalog,
            uctDigital,
            uctAIntegr,
            uctSpecial,
            uctSpecial2,
            uctTimestamp
        }

        /// <summary>
        /// No byte base type is given, so this enumeration is int-backed, with values 0 to 6.
        /// </summary>
        public enum TVStringID
        {
            ID_VSTRINGTYPE,
            ID_PROGNAME,
            ID_VERSION,
            ID_HWVERSION,
            ID_CPUNR,
            ID_OPTIONEN,
            ID_IOCARDS
        }

        /// <summary>
        /// Also int-backed, with values 0 to 4.
        /// </summary>
        public enum TVStringType
        {
            vst_Old,
            vst_Typ1,
            vst_Typ2,
            vst_Typ3,
            vst_Typ4
        }

        /// <summary>
        /// Its only member, edm_Autodetect, has value 0.
        /// </summary>
        public enum TExtDLLMode : byte
        {
            edm_Autodetect
        }

        /// <summary>
        /// Unit classes; a class's name is the extension of its settings file.
        /// </summary>
        public enum TUnitClass : byte
        {
        }

        /// <summary>
        /// Unit classes whose settings files have the old unit setup layout.
        /// </summary>
        public enum gk_OldStgFiles
        {
        }

        /// <summary>
        /// These byte enumerations declare no members, so a stored byte converts to an unnamed
        /// value of the type rather than to a named member.
        /// </summary>
        public enum TReportType : byte { }

        public enum TUnitSetupSource : byte { }

        public enum TTempUnit : byte { }

        public enum TTimeBaseAxis : byte { }

        public enum TTimeRange : byte { }

        public enum TEmailMode : byte { }

        public enum TMtMode : byte { }

        public enum TMtIntervall : byte { }

        public enum TMtInterval2 : byte { }

        public enum TARMode : byte { }

        public enum TARInterval : byte { }

        public enum TDayofWeek : byte { }

        public enum TConTypes : byte { }

        public enum TComPort : byte { }

        public enum TComBaudRate : byte { }

        public enum TComParity : byte { }

        public enum TComDataBits : byte { }

        public enum TComStopBits : byte { }

        public enum TDialTone : byte { }

        public enum TIVDType : byte { }

        public enum TExtDllIdx : byte { }
    }
}
