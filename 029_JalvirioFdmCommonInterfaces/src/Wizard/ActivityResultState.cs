namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	/// <summary>
	/// The corresponding enum for the 
	/// <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.ActivityResultInfo.ResultState"/>
	/// property.
	/// </summary>
	public enum ActivityResultState
	{
		Success,
		Warning,
		Error,
		ActionCanceled,
		Canceled,
		Cancelled,
		Completed,
		CompletedNothingDone,
		CompletedSkippedSomeInputs,
		CompletedWithWarnings,
		ExceptionOccurred,
		Interrupt,
		NoData,
		PossibleDataLost,
		ResultCancel,
		SuccessfullPartial
	}
}
