/*
 * Hosts a LoadingDataActivity through WorkingPageBase and turns its completion state into wizard
 * navigation: success moves next, cancel moves back, and error stays on the page with a new page
 * state. Closing while values are loading cancels the load first.
 */
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using SharedResources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
	public class LoadingDataPage : WorkingPageBase
	{
		#region Private Members

		private readonly LoadingDataActivity _activity;

		private System.ComponentModel.IContainer components;

		#endregion //Private Members

		public LoadingDataPage(LoadingDataActivity activity):base(activity)
		{
			InitializeComponent();
			_activity = activity;
		}

		#region Protected Members

		protected override void HandleCompleted(ActivityResultState state)
		{
			NextButton.Text = SharedResources.Str_Next;
			switch (state)
			{
				case ActivityResultState.Success:
					NextButton.OnButtonClick();
					break;
				case ActivityResultState.Canceled:
					BackButton.OnButtonClick();
					break;
				case ActivityResultState.Error:
					// Error neither advances nor goes back; it only reports a new page state.
					FirePageStateChanged(false, true, false);
					break;
			}
		}

		protected override string GetHeaderString()
		{
			return Resources.Str_LoadingData;
		}

		#endregion //Protected Members

		#region Public Members

		/// <summary>
		/// IsLoadDataInProgress covers only the value load. While it runs, the load is cancelled
		/// and closing is allowed only when forced; at any other time closing is allowed.
		/// </summary>
		public override bool CloseRequested(bool isForced)
		{
			if (_activity.IsLoadDataInProgress)
			{
				_activity.Cancel();
				return isForced;
			}

			return true;
		}
		#endregion //Public Members

		#region Auto Generated

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		#endregion

	}
}
