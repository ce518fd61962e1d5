namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
    /// <summary>
    /// Defines a class to be used for a confirmation alert in the wizard.
    /// </summary>
    public class ActivityConfirmationAlertInfo
    {
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="information">An information message.</param>
		/// <param name="title">The title for the information message.</param>
		public ActivityConfirmationAlertInfo(string information, string title)
		{
			Information = information;
			Title = title;
		}

		/// <summary>
		/// The title for this confirmation alert.
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// The descriptive information for this confirmation alert.
		/// </summary>
		public string Information { get; private set; }

		/// <summary>
		/// A flag indicating if the confirmation alert should be displayed.
		/// </summary>
		public bool IsConfirmed { get; set; }
	}
}
