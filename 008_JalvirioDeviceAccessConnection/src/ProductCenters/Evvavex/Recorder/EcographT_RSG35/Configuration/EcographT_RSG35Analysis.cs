using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration
{
	/// <summary>
	/// EcographT_RSG35 recorder analysis instances container.
	/// </summary>
	public sealed class EcographT_RSG35Analysis : ICloneable, IFastSerializer
	{
		/// <summary>
		/// EcographT_RSG35Analysis Parameterless Constructor.
		/// </summary>
		public EcographT_RSG35Analysis() { }
		/// <summary>
		/// EcographT_RSG35Analysis Clone Constructor.
		/// </summary>
		/// <param name="orig">EcographT_RSG35Analysis</param>
		private EcographT_RSG35Analysis(EcographT_RSG35Analysis orig)
		{
			if(orig.AnalysisInfos != null)
			{
				AnalysisInfos = new List<AnalysisInfo>(orig.AnalysisInfos);
			}
			Dummy = orig.Dummy;
		}
		/// <summary>
		/// Analysis list
		/// </summary>
		public List<AnalysisInfo> AnalysisInfos { get; internal set; }
		/// <summary>
		/// Dummy value
		/// </summary>
		public uint Dummy { get; internal set; }

		/// <summary>
		/// Clone this instance.
		/// EcographT_RSG35Analysis is supporting full deep cloning.
		/// </summary>
		/// <returns>Object</returns>
		public Object Clone()
		{
			return new EcographT_RSG35Analysis(this);
		}

		/// <summary>
		/// string representation of this instance.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			return string.Format("AnalysisInfos: {0}, Dummy: {1}", AnalysisInfos, Dummy);
		}
		/// <summary>
		/// Serializes the specified sw.
		/// </summary>
		/// <param name="sw">The SerializationWriter.</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public void Serialize(SerializationWriter sw)
		{
			try
			{
				sw.Write(Dummy);
				sw.Write(AnalysisInfos);
			}
			catch (SerializationException)
			{
				//Exception handled in message register store on higher level.
			}
		}
		/// <summary>
		/// Deserializes the specified sr.
		/// </summary>
		/// <param name="sr">The SerializationReader.</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public void Deserialize(SerializationReader sr)
		{
			try
			{
				Dummy = sr.ReadUInt32();
				AnalysisInfos = sr.ReadList<AnalysisInfo>() as List<AnalysisInfo>;
			}
			catch (SerializationException)
			{
				//Exception handled in message register store on higher level.
			}
		}
    }
	/// <summary>
	/// EcographT_RSG35 recorder 1 analysis instance container.
	/// </summary>
	public sealed class AnalysisInfo : ICloneable, IFastSerializer
	{
		/// <summary>
		/// AnalysisInfo Parameterless Constructor.
		/// </summary>
		public AnalysisInfo() { }
		/// <summary>
		/// AnalysisInfo Clone Constructor.
		/// </summary>
		/// <param name="orig">AnalysisInfo</param>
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
		/// <summary>
		/// Analysis Id
		/// </summary>
		internal int Id { get; set; }
		/// <summary>
		/// Analysis mode
		/// </summary>
		public AnalysisMode Mode { get; internal set; }
		/// <summary>
		/// Analysis Standard flag
		/// </summary>
		public bool IsStandard { get; internal set; }
		/// <summary>
		/// Analysis Batch flag
		/// </summary>
		public bool IsBatch { get; internal set; }
		/// <summary>
		/// Analysis Batch with user admin flag
		/// </summary>
		public bool IsBatchWithUserAdmin { get; internal set; }
		/// <summary>
		/// Analysis AlarmStatisticActiv flag
		/// </summary>
		public bool IsAlarmStatisticActiv { get; internal set; }
		/// <summary>
		/// Analysis ExternalWaterDataActiv flag
		/// </summary>
		public bool IsExternalWaterDataActiv { get; internal set; }
		/// <summary>
		/// Analysis HighLowValueSavingActiv flag
		/// </summary>
		public bool IsHighLowValueSavingActiv { get; internal set; }
		/// <summary>
		/// Clone this instance.
		/// AnalysisInfo is supporting full deep cloning.
		/// </summary>
		/// <returns>Object</returns>
		public Object Clone()
		{
			return new AnalysisInfo(this);
		}
		/// <summary>
		/// string representation of this instance.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			return string.Format("Mode: {0}, LoadAtStartup: {1}, IsBatch: {2}, IsBatchWithUserAdmin: {3}, IsAlarmStatisticActiv: {4}, IsExternalWaterDataActiv: {5}, IsHighLowValueSavingActiv: {6}",
				Mode, IsStandard, IsBatch, IsBatchWithUserAdmin, IsAlarmStatisticActiv, IsExternalWaterDataActiv, IsHighLowValueSavingActiv);
		}
		/// <summary>
		/// Serializes the specified sw.
		/// </summary>
		/// <param name="sw">The SerializationWriter.</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public void Serialize(SerializationWriter sw)
		{
			try
			{
				sw.Write(IsStandard);
				sw.Write(IsBatch);
				sw.Write(IsBatchWithUserAdmin);
				sw.Write(IsAlarmStatisticActiv);
				sw.Write(IsExternalWaterDataActiv);
				sw.Write(IsHighLowValueSavingActiv);
				sw.Write((Int32)Mode);
			}
			catch (SerializationException)
			{
				//Exception handled in message register store on higher level.
			}
		}
		/// <summary>
		/// Deserializes the specified sr.
		/// </summary>
		/// <param name="sr">The SerializationReader.</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public void Deserialize(SerializationReader sr)
		{
			try
			{
				IsStandard = sr.ReadBoolean();
				IsBatch = sr.ReadBoolean();
				IsBatchWithUserAdmin = sr.ReadBoolean();
				IsAlarmStatisticActiv = sr.ReadBoolean();
				IsExternalWaterDataActiv = sr.ReadBoolean();
				IsHighLowValueSavingActiv = sr.ReadBoolean();
				Mode = (AnalysisMode)sr.ReadInt32();
			}
			catch (SerializationException)
			{
				//Exception handled in message register store on higher level.
			}
		}
		/// <summary>
		/// EcographT_RSG35 recorder analysis modes
		/// </summary>
		public enum AnalysisMode
		{
			/// <summary>
			/// Analysis is OFF.
			/// </summary>
			Am_Off,
			/// <summary>
			/// Analysis is accumulated external value.
			/// </summary>
			Am_External,
			/// <summary>
			/// Analysis interval is 1 minute.
			/// </summary>
			Am_1min,
			/// <summary>
			/// Analysis interval is 2 minutes.
			/// </summary>
			Am_2min,
			/// <summary>
			/// Analysis interval is 3 minutes.
			/// </summary>
			Am_3min,
			/// <summary>
			/// Analysis interval is 4 minutes.
			/// </summary>
			Am_4min,
			/// <summary>
			/// Analysis interval is 5 minutes.
			/// </summary>
			Am_5min,
			/// <summary>
			/// Analysis interval is 10 minutes.
			/// </summary>
			Am_10min,
			/// <summary>
			/// Analysis interval is 15 minutes.
			/// </summary>
			Am_15min,
			/// <summary>
			/// Analysis interval is 30 minutes.
			/// </summary>
			Am_30min,
			/// <summary>
			/// Analysis interval is 1 hour.
			/// </summary>
			Am_1h,
			/// <summary>
			/// Analysis interval is 2 hours.
			/// </summary>
			Am_2h,
			/// <summary>
			/// Analysis interval is 3 hours.
			/// </summary>
			Am_3h,
			/// <summary>
			/// Analysis interval is 4 hours.
			/// </summary>
			Am_4h,
			/// <summary>
			/// Analysis interval is 6 hours.
			/// </summary>
			Am_6h,
			/// <summary>
			/// Analysis interval is 8 hours.
			/// </summary>
			Am_8h,
			/// <summary>
			/// Analysis interval is 12 hours.
			/// </summary>
			Am_12h,
			/// <summary>
			/// Analysis interval is 1 day.
			/// </summary>
			Am_Day,
			/// <summary>
			/// Analysis interval is 1 week.
			/// </summary>
			Am_Week,
			/// <summary>
			/// Analysis interval is 1 month.
			/// </summary>
			Am_Month,
			/// <summary>
			/// Analysis interval is 1 year.
			/// </summary>
			Am_Year,
			/// <summary>
			/// Analysis is intermediate.
			/// </summary>
			Intermediate,
			/// <summary>
			/// Analysis intermediate 2.
			/// </summary>
			Intermediate2,
			/// <summary>
			/// Analysis intermediate 3.
			/// </summary>
			Intermediate3,
			/// <summary>
			/// Analysis intermediate 4.
			/// </summary>
			Intermediate4,
			/// <summary>
			/// Analysis is accumulated external 2 value.
			/// </summary>
			Am_External2,
			/// <summary>
			/// Analysis is accumulated external 3 value.
			/// </summary>
			Am_External3,
			/// <summary>
			/// Analysis is accumulated external 4 value.
			/// </summary>
			Am_External4,
			/// <summary>
			/// Analysis mode amount count
			/// </summary>
			Max_Analysis_Mode,
			/// <summary>
			/// Analysis max intermediate cycle amount.
			/// </summary>
			Max_Inter_Cycle = 17,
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
	}
}
