namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
    /// <summary>
    /// A class that contains the information for a progress page update.
    /// </summary>
    public class ActivityProgressInfo
    {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="progressPercentage">A percentage indicating the proportion of work completed.</param>
		/// <param name="infoText">The information text.</param>
		/// <param name="statusText">The status text</param>
		public ActivityProgressInfo(int progressPercentage, string infoText, string statusText)
		{
			ProgressPercentage = progressPercentage;
			InfoText = infoText;
			StatusText = statusText;
		}

		/// <summary>
		/// The percentage complete operation.
		/// </summary>
		public int ProgressPercentage { get; private set; }

		/// <summary>
		/// The information text to be displayed to the user.
		/// </summary>
		public string InfoText { get; private set; }

		/// <summary>
		/// The status text to be displayed to the user.
		/// </summary>
		public string StatusText { get; private set; }
	}
}
