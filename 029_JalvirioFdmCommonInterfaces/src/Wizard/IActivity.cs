namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	using System;

	/// <summary>
	/// This interface can be implemented to be used as an Activity. This  
	/// means an activity, that MUST have a user interface as well as it has a 
	/// Begin function to start the real activity.<br/>
	/// The activities can also implement the interface 
	/// <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IMultipleActivities"/> 
	/// if the containing activity is divided into multiple activities. Because an activity 
	/// can run in two different modes, the wizard or the self-confuguration, it's not 
	/// advised to determine these modes and implement the flow in one user control. Deferring 
	/// the flow to different IActivities will make the wizard more mode independent.
	/// </summary>
	/// <seealso cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IActivityEvents"/>
	/// <seealso cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IMultipleActivity"/>
	public interface IActivity
	{
		/// <summary>
		/// This function is called to start the activity. All the required 
		/// information should already be available in the implementing control at this time.
		/// </summary>
		void Begin();

		void Cancel();

		#region Events
		event Action<ActivityProgressInfo> ProgressChanged;
		event Action<ActivityResultInfo> Completed;
		event Action<ActivityConfirmationAlertInfo> ConfirmationAlert;
		#endregion Events
	}
}
