/*
 * A wizard page that runs an injected activity and shows its progress, completion and confirmation
 * requests in labels, a progress bar and the wizard's buttons. Activate stores the wizard buttons,
 * leaves only Cancel enabled, subscribes to the activity's events and then starts the activity.
 * Deactivate removes those subscriptions. Each event handler calls itself again on the UI thread
 * when it is raised on another thread. Subclasses can supply the header text and react to the
 * final result state.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.Wizard;
using SharedResources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard
{
	/// <summary>
	/// Wizard page which runs an activity and shows its progress.
	/// </summary>
	public partial class WorkingPageBase : UserControl, IWizardPage
	{
		#region Variables
		/// <summary>
		/// Set in Activate and cleared only by completion; IsValid returns its negation, so the
		/// page is invalid while the activity runs.
		/// </summary>
		private bool _activityIsInProgress;

		private readonly IActivity _activity;
		#endregion

		protected IDefaultButton CancelButton { get; private set; }

		protected IDefaultButton NextButton { get; private set; }

		protected IDefaultButton BackButton { get; private set; }

		#region Constructor
		public WorkingPageBase(IActivity activity)
		{
			if (activity == null)
			{
				throw new ArgumentNullException("activity");
			}

			InitializeComponent();
			_activity = activity;
		}
		#endregion Constructor

		public IToolBarItemCollection ToolBarItems
		{
			get
			{
				return _toolBarItems;
			}
		}

		private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();

		#region IWizardPage Members
		public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
		{
			GetCancelButton(defaultButtons);

			// Next and Back are disabled while the activity runs, leaving only Cancel.
			FirePageStateChanged(false, false, true);

			m_StatusLabel.ForeColor = SystemColors.ControlText;

			// Subscribing before Begin means events that Begin raises synchronously still reach
			// the handlers.
			_activity.ProgressChanged += HandleProgressChanged;
			_activity.Completed += HandleCompleted;
			_activity.ConfirmationAlert += HandleConfirmationAlert;

			// Set before Begin so that if the activity completes inside Begin, the completion
			// handler's reset is not overwritten afterwards.
			_activityIsInProgress = true;

			_activity.Begin();
		}

		public void	 Deactivate()
		{
			if (_activity != null)
			{
				_activity.ProgressChanged -= HandleProgressChanged;
				_activity.Completed -= HandleCompleted;
				_activity.ConfirmationAlert -= HandleConfirmationAlert;
			}
		}

		public string HeaderString
		{
			get
			{
				return GetHeaderString();
			}
		}

		public UserControl Page
		{
			get
			{
				return this;
			}
		}

		public bool IsValid
		{
			get
			{
				return !_activityIsInProgress;
			}
		}

		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

		/// <summary>
		/// Called when the page is requested to close, for example when the Wizard has been cancelled.
		/// </summary>
		/// <param name="isForced">Determines whether this request is forced (eg. by Wizard shutdown).</param>
		/// <returns><c>True</c> if the window is allowed to close; Otherwise, <c>False</c>.</returns>
		public virtual bool CloseRequested(bool isForced)
		{
			return true;
		}

		/// <summary>
		/// Fires the PageStateChanged event.
		/// </summary>
		/// <param name="allowNext">Determines whether the next button shall be enabled or not.</param>
		/// <param name="allowPrevious">Determines whether the previous button shall be enabled or not.</param>
		/// <param name="allowCancel">Determines whether the cancel button shall be enabled or not.</param>
		protected void FirePageStateChanged(bool allowNext, bool allowPrevious, bool allowCancel)
		{
			if (PageStateChanged != null)
			{
				PageStateChanged(this, new PageStateChangedEventArgs(allowNext, allowPrevious, allowCancel));
			}
		}

		protected virtual string GetHeaderString()
		{
			return string.Empty;
		}

		protected virtual void HandleCompleted(ActivityResultState state)
		{
		}

		/// <summary>
		/// Invoke is synchronous, so the activity's thread waits until the UI has been updated.
		/// </summary>
		private void HandleCompleted(ActivityResultInfo resultInfo)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() =>
				{
					HandleCompleted(resultInfo);
				}));
				return;
			}

			// On any other result the bar keeps its last reported value.
			if (resultInfo.ResultState == ActivityResultState.Success)
			{
				m_progressBar.Value = m_progressBar.Maximum;
			}

			_activityIsInProgress = false;

			if (CancelButton != null)
			{
				// Once the activity has ended, Cancel only closes the wizard.
				CancelButton.Text = SharedResources.Str_Close;
			}

			m_InfoLabel.Text = string.Empty;

			m_StatusLabel.Text = resultInfo.ResultDescription;
			m_StatusLabel.ForeColor = resultInfo.ResultState == ActivityResultState.Success ? Color.Green : Color.Red;

			// With restart allowed, Next is relabelled and the state becomes (true, false, true);
			// otherwise only Cancel stays enabled. Back is disabled in both cases.
			if (resultInfo.AllowWizardRestart)
			{
			    if (NextButton != null)
			    {
			        NextButton.Text = SharedResources.Str_Step1;
			    }

                FirePageStateChanged(true, false, true);
			}
			else
			{
                FirePageStateChanged(false, false, true);
			}

			// The subclass hook runs last, after the UI already shows the result.
			HandleCompleted(resultInfo.ResultState);
		}

		private void HandleProgressChanged(ActivityProgressInfo progressInfo)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() =>
				{
					HandleProgressChanged(progressInfo);
				}));
				return;
			}

			m_InfoLabel.Text = progressInfo.InfoText;
			m_StatusLabel.Text = progressInfo.StatusText;
			// The percentage must lie within the bar's Minimum and Maximum, otherwise the
			// ProgressBar assignment throws.
			m_progressBar.Value = progressInfo.ProgressPercentage;
		}

		/// <summary>
		/// Shows a confirmation alert to the user.
		/// </summary>
		/// <param name="info">The request info.</param>
		private void HandleConfirmationAlert(ActivityConfirmationAlertInfo info)
		{
			// Invoke blocks until the user answers, so IsConfirmed is already set when the raising
			// thread continues.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() =>
				{
					HandleConfirmationAlert(info);
				}));

				return;
			}

		    // The second button, No, is the default.
		    var result = MessageBox.Show(this, info.Information, info.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, 0);

			// Only an explicit No rejects the request.
			info.IsConfirmed = (result != DialogResult.No);
		}

		/// <summary>
		/// Keeps the Cancel, Next and Back buttons from the collection and ignores other types. A
		/// later button of the same type replaces an earlier one, and a type that is missing keeps
		/// the value from a previous activation.
		/// </summary>
		private void GetCancelButton(IEnumerable<IDefaultButton> defaultButtons)
		{
			foreach (var defaultButton in defaultButtons)
			{
				switch (defaultButton.ButtonType)
				{
					case DefaultButtonType.Cancel:
						CancelButton = defaultButton;
						break;

					case DefaultButtonType.Next:
						NextButton = defaultButton;
						break;

					case DefaultButtonType.Back:
						BackButton = defaultButton;
						break;
				}
			}
		}
		#endregion IWizardPage Members

		protected override void Dispose(bool disposing)
		{
			// Releases the designer-created components before the base control is disposed.
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
    }
}
