/*
 * Shows the export while it runs. When the wizard tries to close before the base page reports
 * valid, it cancels the activity: immediately if the close is forced, otherwise only after the
 * user confirms. The header shows this page as the last step, with a total that depends on whether
 * the custom device page is part of the wizard.
 */
namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
	#region

	using System.ComponentModel;
	using System.Globalization;
	using System.Windows.Forms;
	using Jalvirio.Fdm.Common.Interfaces.Enums;
	using Jalvirio.Fdm.Common.Interfaces.Events;
	using Jalvirio.Fdm.Common.Interfaces.Wizard;
	using Jalvirio.Fdm.Common.Resources.Export;
	using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;

	#endregion

	[ToolboxItem(false)]
	public class ExportingSettingsPage : WorkingPageBase
	{
		#region Constants and Fields

		private readonly IActivity _activity;
		private readonly ExportWizardState _exportWizardState;

		#endregion

		#region Constructors and Destructors

		public ExportingSettingsPage(ExportSettingsActivity activity, ExportWizardState exportWizardState)
			: base(activity)
		{
			_activity = activity;
			_exportWizardState = exportWizardState;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns false only when the user answers No; forced closes and closes after a Yes return
		/// true.
		/// </summary>
		public override bool CloseRequested(bool isForced)
		{
			if (!IsValid)
			{
				if (isForced)
				{
					_activity.Cancel();
				}
				else
				{
					// User started the export, so we need a new confirmation
					var result = MessageBox.Show(
						this,
						Resources.Str_ExportInProgress,
						Resources.Str_Export,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button2);

					// No is the default button, so pressing Enter keeps the export running and the
					// wizard open.
					if (result == DialogResult.No)
					{
						return false;
					}

					if (result == DialogResult.Yes)
					{
						_activity.Cancel();
					}
				}
			}

			return true;
		}

		/// <summary>
		/// 	Returns the header string of the Wizard page.
		/// </summary>
		/// <returns> Header string of the page. </returns>
		protected override string GetHeaderString()
		{
			// Defaults to step 3 of 3; when custom device settings are active, the extra page
			// makes it 4 of 4.
			string stepNumber = string.Format(CultureInfo.InvariantCulture, Resources.Str_Title_CommonSteps, 3, 3);

			if (_exportWizardState.IsCustomDeviceSettingsActivated)
			{
				// Only changed to 4 steps
				stepNumber = string.Format(CultureInfo.InvariantCulture, Resources.Str_Title_CommonSteps, 4, 4);
			}
			return stepNumber + Resources.Str_Title_ExportingData;
		}

		#endregion
	}
}
