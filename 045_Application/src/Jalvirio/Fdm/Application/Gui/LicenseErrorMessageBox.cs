/*
 * Maps a licence error state to a message text and shows it as an error box titled with the
 * application name.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using EH.Fdm.Common.Branding.Properties;

namespace Jalvirio.Fdm.Application.Gui
{
  /// <summary>
  /// Tells the user why the licence can't be used.
  /// </summary>
  internal static class LicenseErrorMessageBox
  {
    public static void ShowMessage(IWin32Window owner, LicenseErrorState state)
    {
      string text;
      switch (state)
      {
        case LicenseErrorState.NoLicense:
          text = "No valid licence was found.";
          break;
        // Both states where no floating licence is free share one text.
        case LicenseErrorState.ErrorFloatingLicenseNotAvailable:
        case LicenseErrorState.MaxLicensesUsed:
          text = "No floating licence is available: all licences are in use.";
          break;
        case LicenseErrorState.WarningFloatingLicenseExpired:
        case LicenseErrorState.LicenseExpiredOrMaxDevicesReached:
          text = Jalvirio.Fdm.Common.Resources.Gui.Resources.LicenseExpiredDatabaseCannotBeUsed;
          break;
        default:
          // Other states show their enum name, so an unlisted state still yields a readable
          // message.
          text = "The licence can't be used: " + state + ".";
          break;
      }
      MessageBox.Show(owner, text, Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
  }
}
