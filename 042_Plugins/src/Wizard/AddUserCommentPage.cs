/*
 * Lets the user add a timestamped comment for one of the configurations selected in the shared
 * wizard state. LoadSetUp fills the device list and the initial time from that state. Clicking OK
 * runs ValidateBeforeSaving, then SaveSetUp, then raises CloseWindow. SaveSetUp reads the combo's
 * selected item, so LoadSetUp must run before OK is clicked.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
  public partial class AddUserCommentPage : UserControl, ISetUpPageInfo
  {
    private readonly IUserCommentState _commentState;

    public AddUserCommentPage(IUserCommentState commentState)
    {
      InitializeComponent();
      // These replace the culture and "G" format set in InitializeComponent, so the picker shows
      // the application's full timestamp format.
      m_timeDateTimeEditor.CultureInfo = DateTimeFormatter.RunningCulture;
      m_timeDateTimeEditor.CustomFormat = DateTimeFormatter.FullTimestampFormat;
      _commentState = commentState;
    }

    public event EventHandler<EventArgs> CloseWindow;

    #region ISetUpPageInfo Members

    public void LoadSetUp()
    {
      // With exactly one configuration the choice is fixed, so the combo is disabled; with any
      // other count it stays enabled.
      m_deviceCombobox.Enabled = _commentState.WizardState.SelectedConfigurations.Count != 1;
      m_deviceCombobox.Items.Clear();
      foreach (ConfigurationSelection configView in _commentState.WizardState.SelectedConfigurations)
      {
        m_deviceCombobox.Items.Add(configView, configView.Name);
      }

      m_deviceCombobox.SelectedIndex = 0;

      m_timeDateTimeEditor.Value = _commentState.InitialTimestamp;
    }

    public void SaveSetUp()
    {
      var accessControlService = _commentState.WizardState.AccessControlService;
      var eventDataManager = _commentState.WizardState.EventDataManager;
      var config = (ConfigurationSelection)m_deviceCombobox.SelectedItem.DataValue;
      var success = eventDataManager.AddUserComment((DateTime)m_timeDateTimeEditor.Value, m_commentTextEditor.Text,
                                                    accessControlService.UserName, accessControlService.UserId,
                                                    config.Configuration.DatabaseId, config.Name);
      // A failed write only shows an error box, and the click handler still raises CloseWindow
      // afterwards.
      if (!success)
      {
        MessageBox.Show(this, Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ErrorDatabaseAccessMbox,
                        Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ErrorDatabaseAccessMboxTitle, MessageBoxButtons.OK,
                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
      }
    }

    public bool ValidateBeforeSaving()
    {
      return true;
    }

    public UserControl Page
    {
      get { return this; }
    }

    #endregion

    private void OnOkButtonClick(object sender, EventArgs e)
    {
      if (!ValidateBeforeSaving())
        return;

      SaveSetUp();

      if (CloseWindow != null) CloseWindow(sender, e);
    }
  }
}
