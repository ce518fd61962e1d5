using System.Drawing;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.Interfaces
{
  /// <summary>
  /// Manager for all settings provider.
  /// </summary>
  public interface ISettingsManager
  {
    void AddSettingsPage(ISettingsPageInfo pageInfo, Image image);
    void ShowDialog(Form mainForm);
  }

  /// <summary>
  /// Settings page information interface.
  /// </summary>
  public interface ISettingsPageInfo
  {
    bool ValidateSettings();

    Control Initialize();

    void OnOK();

    void OnHelp();

    void OnDialogClosed();

    /// <summary>
    /// The name of page will be shown in the tree node.
    /// </summary>
    string PageName { get; }
  }
}
