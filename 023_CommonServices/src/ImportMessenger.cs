/*
 * Tallies the outcome of an import run. Each call to SuccessImport or FailedImport adds one to the
 * total and one to its own counter. Each failure also appends its reason and record to two
 * parallel lists, so both lists always hold one entry per failure. Callers set the two exception
 * flags directly.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces;

namespace Jalvirio.Fdm.Common.TopologyService
{
	public class ImportMessenger : IImportMessenger
	{
		public ImportMessenger()
		{
			TotalAmount = 0;
			SuccessAmount = 0;
			FailAmount = 0;

			NonImportedReasonList = new List<String>();
			NonImportedRecordList = new List<String>();
		}

		#region Implementation of IImportMessenger

		public Boolean DatabaseExceptionOccured
		{
			get;
			set;
		}

		public Boolean FileExceptionOccured
		{
			get;
			set;
		}

		public Int32 TotalAmount
		{
			get;
			private set;
		}

		public Int32 SuccessAmount
		{
			get;
			private set;
		}

		public Int32 FailAmount
		{
			get;
			private set;
		}

		public IList<String> NonImportedReasonList
		{
			get;
			private set;
		}

		public IList<String> NonImportedRecordList
		{
			get;
			private set;
		}

		public void SuccessImport()
		{
			TotalAmount = TotalAmount + 1;
			SuccessAmount = SuccessAmount + 1;
		}

		/// <summary>
		/// Both arguments must be non-empty, and an empty string also raises ArgumentNullException.
		/// The checks run before any update, so a rejected call leaves all counters and lists
		/// unchanged.
		/// </summary>
		public void FailedImport(String errorReason, String errorRecord)
		{
			if (String.IsNullOrEmpty(errorReason))
			{
				throw new ArgumentNullException("errorReason");
			}

			if (String.IsNullOrEmpty(errorRecord))
			{
				throw new ArgumentNullException("errorRecord");
			}

			// The setters are private, so TotalAmount always equals SuccessAmount plus FailAmount.
			// For example, two successes and one failure give a total of 3.
			TotalAmount = TotalAmount + 1;
			FailAmount = FailAmount + 1;

			// Reason and record are added together, so index i of both lists describes the same
			// failed record.
			NonImportedReasonList.Add(errorReason);
			NonImportedRecordList.Add(errorRecord);
		}

		#endregion
	}
}
