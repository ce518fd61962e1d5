namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	using System;

	/// <summary>
	/// Provides the interface for a host where wizard engines can be hosted.
	/// </summary>
	public interface IWizardHost
	{
		#region Events
		/// <summary>
		/// Occurs when the engine finished its work and the host should be closed.
		/// </summary>
		event EventHandler<EventArgs> RequestClose;
		#endregion events
	}
}
