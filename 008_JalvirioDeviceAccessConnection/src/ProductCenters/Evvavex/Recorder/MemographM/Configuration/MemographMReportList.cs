using System;
using System.Collections.Generic;



namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
	/// <summary>
	/// List of Recorder reports
	/// </summary>
	public sealed class MemographMReportList : List<MemographMReport>, System.ICloneable
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MemographMReportList()
		{}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="orig">Object to clone</param>
		private MemographMReportList(MemographMReportList orig)
		{
			orig.ForEach(report => base.Add(report.Clone() as MemographMReport));
		}

		/// <summary>
		/// Returns the report with the given number
		/// </summary>
		/// <param name="number">Number of the report</param>
		/// <returns>Found report or null</returns>
		public MemographMReport GetReportByNumber(ushort number)
		{
			foreach (MemographMReport report in this)
			{
				if (report.Number == number)
					return report;
			}
			return null;
		}

		/// <summary>
		/// Returns the copy of MemographMReportList
		/// </summary>
		/// <returns>MemographMReportList copy</returns>
		public object Clone()
		{
			return new MemographMReportList(this);
		}
	}
}
