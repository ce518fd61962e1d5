// EcographCStatisticsReport.cs
//
//-------------------------------------------------- using directives -------------------------------------------------

using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using Jalvirio.Shared.Serialization;

using Jalvirio.DeviceAccess.Connection.Shared.Reports;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Reports
{
	// namespace: Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC
	//
	// summary	: EcographC statistics report class

	//
	//======================================================================================================================

	#region Generell declarations

	[Serializable]
	public
		sealed
		class EcographCStatisticsReport : DeviceChannelReportBase
	{
		#region Construction and destruction

		/// <summary>
		/// Creates all four lists empty so callers can add values without a null check; the
		/// counters start at zero and ReportType at the enum's zero value.
		/// </summary>
		public
			EcographCStatisticsReport
			(
		)
		{
			DailyLowToHighOperations		= new List<double> ();
			DailyOperationTimePartition     = new List<double> ();
			MonthlyOperationTimePartition   = new List<double> ();
			YearlyOperationTimePartition    = new List<double> ();
		}

		/// <summary>
		/// Copy constructor behind Clone. Scalar values are copied directly, while each list gets a
		/// new instance filled with the source's elements, so later changes to a list in the copy
		/// don't show in the original.
		/// </summary>
		EcographCStatisticsReport
			(
				EcographCStatisticsReport	orig
			)
			: base (orig)
		{
			this.LowToHighSwitchingOperationCount	= orig.LowToHighSwitchingOperationCount;
			this.HighToLowSwitchingOperationCount	= orig.HighToLowSwitchingOperationCount;
			this.Counter							= orig.Counter;
			this.TotalCounter						= orig.TotalCounter;
			this.LimitFailureCount					= orig.LimitFailureCount;
			this.ReportType							= orig.ReportType;

			// as the `orig' pointers can be `null', handle construction of the back pointers separately but similar:
			DailyLowToHighOperations                = new List<double>();
			DailyOperationTimePartition             = new List<double>();
			MonthlyOperationTimePartition           = new List<double>();
			YearlyOperationTimePartition            = new List<double>();

			// A null or empty source is skipped and leaves the new list empty; for example, a
			// source holding 3.5 and 7.0 gives a new list with 3.5 and 7.0.
			if (orig.DailyLowToHighOperations != null && orig.DailyLowToHighOperations.Count > 0)
			{
				DailyLowToHighOperations.AddRange(orig.DailyLowToHighOperations);
			}

			if (orig.DailyOperationTimePartition != null && orig.DailyOperationTimePartition.Count>0)
			{
				DailyOperationTimePartition.AddRange(orig.DailyOperationTimePartition);
			}

			if (orig.MonthlyOperationTimePartition != null && orig.MonthlyOperationTimePartition.Count > 0)
			{
				MonthlyOperationTimePartition.AddRange(orig.MonthlyOperationTimePartition);
			}

			if (orig.YearlyOperationTimePartition != null && orig.YearlyOperationTimePartition.Count > 0)
			{
				YearlyOperationTimePartition.AddRange(orig.YearlyOperationTimePartition);
			}
		}

		#endregion

		#region Properties

		public
			int
			LowToHighSwitchingOperationCount
		{
			get;
			internal set;
		}

		public
			int
			HighToLowSwitchingOperationCount
		{
			get;
			internal set;
		}

		public
			double
			Counter
		{
			get;
			internal set;
		}

		public
			double
			TotalCounter
		{
			get;
			internal set;
		}

		public
			int
			LimitFailureCount
		{
			get;
			internal set;
		}

		/// <summary>
		/// Kept in the stream as its int value; see Serialize.
		/// </summary>
		public
			DeviceReportBase.ReportTypes
			ReportType
		{
			get;
			internal set;
		}

		/// <summary>
		/// The getter hands out the list itself, so callers can change its contents although the
		/// setter is internal; the same holds for the three lists below.
		/// </summary>
		public
			List<double>
			DailyLowToHighOperations
		{
			get;
			internal set;
		}

		public
			List<double>
			DailyOperationTimePartition
		{
			get;
			internal set;
		}

		public
			List<double>
			MonthlyOperationTimePartition
		{
			get;
			internal set;
		}
		public
			List<double>
			YearlyOperationTimePartition
		{
			get;
			internal set;
		}

		#endregion

		#region ICloneable implementation
	
		/// <summary>
		/// Uses the copy constructor, so the clone owns its own four lists.
		/// </summary>
		public override
			object
			Clone
			(
		)
		{
			return new EcographCStatisticsReport (this);
		}
	
		#endregion

		#region ISerializable implementation
	
		//-------------------------------------------- public methods -------------------------------------------
	
		public override
			void
			Serialize
			(
				SerializationWriter		sw
			)
		{
			// Stream layout: base state, two ints, two doubles, one int, ReportType as int, then
			// the four lists. Deserialize reads by position and type, so both methods must change
			// together.
			try
			{
				base.Serialize (sw);
				sw.Write (LowToHighSwitchingOperationCount);
				sw.Write (HighToLowSwitchingOperationCount);
				sw.Write (Counter);
				sw.Write (TotalCounter);
				sw.Write (LimitFailureCount);
				// The enum is cast to int for the stream and cast back on reading, so renumbering
				// enum members changes what stored data means.
				sw.Write ((int) ReportType);
				sw.Write (DailyLowToHighOperations);
				sw.Write (DailyOperationTimePartition);
				sw.Write (MonthlyOperationTimePartition);
				sw.Write (YearlyOperationTimePartition);
			}
			catch (SerializationException)
			{
			}
		}
	
		public override
			void
			Deserialize
			(
				SerializationReader		sr
			)
		{
			try
			{
				// Reads in exactly the order Serialize writes: base, ints and doubles, the enum
				// from an int, then the four lists.
				base.Deserialize (sr);
				LowToHighSwitchingOperationCount	= sr.ReadInt32 ();
				HighToLowSwitchingOperationCount	= sr.ReadInt32 ();
				Counter								= sr.ReadDouble ();
				TotalCounter						= sr.ReadDouble ();
				LimitFailureCount					= sr.ReadInt32 ();
				ReportType							= (DeviceReportBase.ReportTypes) sr.ReadInt32 ();
				// The lists read here replace the instances the constructor created.
				DailyLowToHighOperations			= sr.ReadList <double> ();
				DailyOperationTimePartition			= sr.ReadList <double> ();
				MonthlyOperationTimePartition		= sr.ReadList <double> ();
				YearlyOperationTimePartition		= sr.ReadList <double> ();
			}
			catch (SerializationException)
			{
			}
		}
	
		#endregion
	}

	#endregion
}
