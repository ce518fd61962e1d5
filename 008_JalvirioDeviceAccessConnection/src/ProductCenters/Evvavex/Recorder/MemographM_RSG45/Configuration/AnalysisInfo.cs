/*
 * Holds one analysis setup, made of an analysis mode, six on/off flags and an internal Id. The
 * copy constructor and Clone copy all eight values. Serialize writes the six flags and then the
 * mode as an int, and Deserialize reads them back in the same order. Id is not part of the
 * serialized form.
 */
using Jalvirio.Shared.Serialization;
using System;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
    public sealed class AnalysisInfo : ICloneable, IFastSerializer
    {
        #region Constants

        /// <summary>
        /// Values are numbered from 0 in the order listed, so Max_Analysis_Mode is 28. Serialize
        /// stores the number, so reordering or inserting members changes what saved data means.
        /// </summary>
        public enum AnalysisMode 
        { 
            Am_Off, 
            Am_External, 
            Am_1min, 
            Am_2min, 
            Am_3min, 
            Am_4min, 
            Am_5min, 
            Am_10min, 
            Am_15min, 
            Am_30min, 
            Am_1h, 
            Am_2h, 
            Am_3h, 
            Am_4h, 
            Am_6h, 
            Am_8h, 
            Am_12h, 
            Am_Day, 
            Am_Week, 
            Am_Month, 
            Am_Year, 
            Intermediate, 
            Intermediate2, 
            Intermediate3, 
            Intermediate4,
            Am_External2, 
            Am_External3, 
            Am_External4, 
            Max_Analysis_Mode, 
            /// <summary>
            /// This is an alias for Am_Day (17). Without the explicit value on the next member,
            /// numbering would go on at 18 and clash with Am_Week.
            /// </summary>
            Max_Inter_Cycle = Am_Day,
            /// <summary>
            /// This restarts the numbering after Max_Analysis_Mode: MeanValueSetDaily is 29,
            /// ValueRanges 30, and so on.
            /// </summary>
            MeanValueSetDaily = Max_Analysis_Mode + 1,
            ValueRanges,
            EFreeCl2TotalCl2,
            EPHPt,
            EPHGOEZuClO2,
            EMeanValueHour,
            EMeanValueHalfHour,
            EMeanValueQarterHour,
            EMeanValueHalfAnHour,
            EMeanValueMinute,
            EMeanValueMonth,
            EMeanValueMinute15,
            EMeanValueMinute20,
            EMeanValueMinute30,
            EMeanValueSecond,
            EMeanValueSecond1,
            EMeanValueSecond10,
            EMeanValueSecond12,
            EMeanValueSecond15,
            EMeanValueSecond2,
            EValueRanges,
            EArraySpecificAnalysis,
            EStatistics,
            DailyLimitvalueExceedingAnalysis,
            EMeanValueDay,
            EOEPHG,
            EPHGOEZuCl2,
            ESumCL2CaOCL2,
            EMeanValueStandard
        }

        #endregion // Constants





        #region Constructor

        public AnalysisInfo()
        {
        }


        /// <summary>
        /// Copies all eight properties, Id included. A null orig throws NullReferenceException.
        /// </summary>
        public AnalysisInfo(AnalysisInfo orig)
        {
            Id = orig.Id;
            Mode = orig.Mode;
            IsStandard = orig.IsStandard;
            IsBatch = orig.IsBatch;
            IsBatchWithUserAdmin = orig.IsBatchWithUserAdmin;
            IsAlarmStatisticActiv = orig.IsAlarmStatisticActiv;
            IsExternalWaterDataActiv = orig.IsExternalWaterDataActiv;
            IsHighLowValueSavingActiv = orig.IsHighLowValueSavingActiv;
        }

        #endregion  // Constructor



        /// <summary>
        /// Gets the ID (0..n).
        /// </summary>
        internal int Id
        {
            // Id is not serialized, so it carries over only through the copy constructor or Clone.
            get;
            set;
        }

        public AnalysisMode Mode
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets or sets a value whether the analysis shows always the mathematical values or the precise values that are gathered in the background.
        /// </summary>
        public bool IsStandard
        {
            get;
            internal set;
        }

        public bool IsBatch
        {
            get;
            internal set;
        }

        public bool IsBatchWithUserAdmin
        {
            get;
            internal set;
        }

        public bool IsAlarmStatisticActiv
        {
            get;
            internal set;
        }

        public bool IsExternalWaterDataActiv
        {
            get;
            internal set;
        }

        public bool IsHighLowValueSavingActiv
        {
            get;
            internal set;
        }



        #region Conversion

        public object Clone()
        {
            // Every property is a value type, so this copy has no state in common with the
            // original.
            return new AnalysisInfo(this);
        }

        public override string ToString()
        {
            // The value shown after the label LoadAtStartup is IsStandard. Id is not printed.
            return String.Format("Mode: {0}, LoadAtStartup: {1}, IsBatch: {2}, IsBatchWithUserAdmin: {3}, IsAlarmStatisticActiv: {4}, " +
                "IsExternalWaterDataActiv: {5}, IsHighLowValueSavingActiv: {6}",
                Mode, IsStandard, IsBatch, IsBatchWithUserAdmin, IsAlarmStatisticActiv, IsExternalWaterDataActiv, IsHighLowValueSavingActiv);
        }

        public void Serialize(SerializationWriter sw)
        {
            // A SerializationException is swallowed, so the writer may hold only part of the seven
            // values.
            try
            {
                sw.Write(IsStandard);
                sw.Write(IsBatch);
                sw.Write(IsBatchWithUserAdmin);
                sw.Write(IsAlarmStatisticActiv);
                sw.Write(IsExternalWaterDataActiv);
                sw.Write(IsHighLowValueSavingActiv);
                // Mode goes last, as a 32-bit int, and Deserialize must read it in the same
                // position.
                sw.Write((int)Mode);
            }
            catch (SerializationException) { }
        }

        public void Deserialize(SerializationReader sr)
        {
            // A SerializationException is swallowed, so the values read before the failure are
            // kept and the rest keep their earlier values.
            try
            {
                IsStandard = sr.ReadBoolean();
                IsBatch = sr.ReadBoolean();
                IsBatchWithUserAdmin = sr.ReadBoolean();
                IsAlarmStatisticActiv = sr.ReadBoolean();
                IsExternalWaterDataActiv = sr.ReadBoolean();
                IsHighLowValueSavingActiv = sr.ReadBoolean();
                // Any int is accepted without a range check, including numbers that no enum member
                // has.
                Mode = (AnalysisMode)sr.ReadInt32();
            }
            catch (SerializationException) { }
        }

        #endregion // Conversion
    }
}
