/*
 * Runs the wizard's data-loading step on a background thread. Begin clears the cancel flag,
 * reports 0% and starts LoadData, which loads events through EventDataManager and then values
 * through DataManager2 when each reports loading is needed. Progress events from the timed load
 * become ProgressChanged reports with an estimated remaining time, and OnFinished maps the final
 * LoadValuesResult to a Completed result. Cancel may come from another thread: it sets a flag
 * checked between the two loads and stops a value load in progress. Apart from the reports sent
 * from Begin and Cancel, both events are raised on the loading thread.
 */
using System;
using System.Globalization;
using System.Threading;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using SharedResources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
	public class LoadingDataActivity : IActivity
	{
		private readonly VisuWizardState _wizardState;

		/// <summary>
		/// Start of whichever load is being timed; CalculateAndSendProgress measures elapsed time
		/// from it.
		/// </summary>
		private DateTime _loadDataStartTime;
		private bool _isCanceled;
		/// <summary>
		/// Volatile because the loading thread writes it while Cancel and IsLoadDataInProgress read
		/// it from another thread.
		/// </summary>
		private volatile bool _loadDataInProgress;
		/// <summary>
		/// Last reported percentage, reused by Cancel so the cancel message keeps the bar where it
		/// was.
		/// </summary>
		private int _currentProgress;
		#region IActivity Members
		public LoadingDataActivity(VisuWizardState wizardState)
		{
			_wizardState = wizardState;
		}

		public bool IsLoadDataInProgress
		{
			get { return _loadDataInProgress; }
		}
		public void Begin()
		{
			_isCanceled = false;
			OnProgress(0, string.Empty,Resources.StrRemainingTimeIsEstimated);

			// Load data in separate thread
			var thread = new Thread(LoadData) { Name = "LoadData", CurrentCulture = CultureInfo.CurrentCulture, CurrentUICulture = CultureInfo.CurrentUICulture };
			thread.Start();
		}


		public void Cancel()
		{
			_isCanceled = true;
			// Detaching first stops any later value-load progress from overwriting the cancel
			// message sent below.
			_wizardState.DataManager2.Progress -= OnProgress;
			if (_loadDataInProgress)
			{
				_wizardState.DataManager2.CancelLoadValues();
			}
			
			OnProgress(_currentProgress, Resources.CancelInProgress,String.Empty);
		}

		public event Action<ActivityProgressInfo> ProgressChanged;

		public event Action<ActivityResultInfo> Completed;

		public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert;
		#endregion // IActivity Members

		#region private progress section

		private void OnProgress(object sender, ProgressEventArgs args)
		{
			_currentProgress = args.Progress;
			// At 0% no rate can be measured yet, so the "estimating" text is shown instead of a
			// time.
			if (args.Progress.Equals(0))
			{
				OnProgress(args.Progress, args.InformationText, Resources.StrRemainingTimeIsEstimated);
			}
			else
			{
				OnProgress(args.Progress, args.InformationText,
						  string.Format(Resources.Str_LoadingRemainingTime, CalculateAndSendProgress(args.Progress)));
			}
		}

		private void OnProgress(int progress, string informationText, string statusText)
		{
			var handler = ProgressChanged;
			if (handler != null)
			{
				var info = new ActivityProgressInfo(progress, informationText, statusText);
				handler(info);
			}
		}
		#endregion // private progress section

		// Run by OTHER thread !!!
		private void LoadData()
		{
			var result = LoadValuesResult.Successful;

			var testEvent = _wizardState.EventDataManager.IsLoadingNecessary;
			var testData = _wizardState.DataManager2.IsLoadingNecessary;

			if (testEvent)
			{
				// Event progress is timed and reported only when no value load follows; otherwise
				// only the value load drives the bar and remaining time.
				if (!testData)
				{
					_loadDataStartTime = DateTime.Now;
					_wizardState.EventDataManager.Progress += OnProgress;
				}

				_wizardState.EventDataManager.LoadEvents();

				if (!testData)
				{
					_wizardState.EventDataManager.Progress -= OnProgress;
				}
				result = LoadValuesResult.Successful;
			}

			// Cancel is checked only here, between the two loads, so setting it skips the value
			// load but not a running event load.
			if (_isCanceled)
			{
				result = LoadValuesResult.Canceled;
			}

			// If neither manager needs loading, result stays Successful and OnFinished decides
			// whether the data is empty.
			if (result == LoadValuesResult.Successful)
			{
				if (testData)
				{
					_loadDataStartTime = DateTime.Now;
					_loadDataInProgress = true;
					_wizardState.DataManager2.Progress += OnProgress;
					result = _wizardState.DataManager2.LoadValues();
					_wizardState.DataManager2.Progress -= OnProgress;
					_loadDataInProgress = false;
				}
			}

			// Data integrity is computed and handed to DataManager2 whatever the result, including
			// after a cancel.
			var dataIntegrity = _wizardState.GetMainDataIntegrity();
			_wizardState.DataManager2.SetBaseDataIntegrity(dataIntegrity);
			OnFinished(result);
		}

		private void OnFinished(LoadValuesResult result)
		{
			var handler = Completed;
			if (handler != null)
			{
				ActivityResultInfo info;
				switch (result)
				{
					case LoadValuesResult.OutOfMemory:
						info = new ActivityResultInfo(SharedResources.LoadValuesResultOutOfMemory, ActivityResultState.Error);
						break;
					case LoadValuesResult.DatabaseException:
						info = new ActivityResultInfo(SharedResources.LoadValuesResultDatabaseException, ActivityResultState.Error);
						break;
					case LoadValuesResult.Canceled:
						info = new ActivityResultInfo(SharedResources.LoadValuesResultCanceled, ActivityResultState.Canceled);
						break;
					case LoadValuesResult.Successful:
						// A successful load with no events and no rows is reported as an error,
						// unless batch settings are selected.
						if (_wizardState.EventDataManager.AllEvents.Count == 0
							&& _wizardState.DataManager2.RowCount == 0
							&& !VisualizationTools.IsBatchSettingsSelected(_wizardState.SelectedConfigurations))
						{
							info = new ActivityResultInfo(Resources.Str_NoDataAvailableMbox, ActivityResultState.Error);
						}
						else
						{
							info = new ActivityResultInfo(String.Empty, ActivityResultState.Success)
									   {
										   AllowWizardRestart = true
									   };
						}
						break;
					// Any other result becomes an Error with an empty message.
					default:
						info = new ActivityResultInfo(String.Empty, ActivityResultState.Error);
						break;
				}
				handler(info);
			}
		}

		/// <summary>
		/// Estimate: at 25% after 20 s elapsed, that is 0.8 s per percent; 0.8 × 75 = 60 s, which
		/// returns "00:01:00". Zero returns an empty string before dividing.
		/// </summary>
		private string CalculateAndSendProgress(double progress)
		{
			if (progress.Equals(0))
			{
				return string.Empty;
			}

			var elapsedTime = DateTime.Now - _loadDataStartTime;
			var elapsedTimeInSeconds = elapsedTime.TotalSeconds;
			var secondPerPercentage = elapsedTimeInSeconds / progress;
			var remainingTimeInSeconds = (int)(secondPerPercentage * (100 - progress));
			var timeSpan = TimeSpan.FromSeconds(remainingTimeInSeconds);
			return timeSpan.ToString();
		}
	}
}
