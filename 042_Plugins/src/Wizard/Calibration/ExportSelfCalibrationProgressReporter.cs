/*
 * Turns the callbacks of a certificate export into feedback on the owner control: a wait cursor
 * while progress is below 100, then one modal message box that lists either each saved file or
 * each failed file with its message.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Resources.Visualization;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.Calibration
{
  /// <summary>
  /// Shows the progress and the outcome of a self-calibration certificate export to the user.
  /// </summary>
  public class ExportSelfCalibrationProgressReporter : ISelfCalibrationExportProgressReporter
  {
    private readonly Control _owner;
    private readonly VisuWizardState _visuWizardState;

    public ExportSelfCalibrationProgressReporter(Control owner, VisuWizardState visuWizardState)
    {
      _owner = owner;
      _visuWizardState = visuWizardState;
    }

    public void OnProgress(byte progress, string informationText)
    {
      // Only the cursor reacts to progress and informationText is not shown; a report of 100 or
      // more brings back the default cursor.
      _owner.Cursor = progress < 100 ? Cursors.WaitCursor : Cursors.Default;
    }

    public void OnFailed(IList<SelfCalibrationExportError> errors)
    {
      // The cursor is reset here as well, because a failed export need not report 100 first.
      _owner.Cursor = Cursors.Default;
      var text = new StringBuilder();
      foreach (SelfCalibrationExportError error in errors)
      {
        // One line per error in the form "name: message"; an empty list shows an empty box.
        text.AppendLine(string.Format("{0}: {1}", error.FileName, error.Message));
      }
      MessageBox.Show(_owner, text.ToString(), Resources.SaveSelfCalibrationCertificatesTooltip, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public void OnSuccess(IList<SelfCalibrationExportSuccess> info)
    {
      _owner.Cursor = Cursors.Default;
      var text = new StringBuilder();
      foreach (SelfCalibrationExportSuccess success in info)
      {
        text.AppendLine(success.FileName);
      }
      MessageBox.Show(_owner, text.ToString(), Resources.SaveSelfCalibrationCertificatesTooltip, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
  }
}
