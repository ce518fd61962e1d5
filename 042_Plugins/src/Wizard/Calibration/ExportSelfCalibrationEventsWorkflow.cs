/*
 * Exports self-calibration events to PDF. One Start overload lets the user pick events in a
 * selection dialog; the other wraps a single event binding. Both then ask for a destination and
 * pass the events to the print service. A single event gets a save-file dialog and several get a
 * folder browser, and an empty destination string means the export was abandoned. The export
 * directory is remembered in the option service, but only the single-file branch writes it back.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using AuditTrailResources = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.Calibration
{
  public class ExportSelfCalibrationEventsWorkflow
  {
    private readonly IOptionService _optionService;
    private readonly IPrintService _printService;
    private readonly ISelfCalibrationExportProgressReporter _progressReporter;

    public ExportSelfCalibrationEventsWorkflow(
      IOptionService optionService,
      IPrintService printService,
      ISelfCalibrationExportProgressReporter progressReporter)
    {
      _optionService = optionService;
      _printService = printService;
      _progressReporter = progressReporter;
    }

    /// <summary>
    /// If the selection dialog is cancelled, an empty list flows on, so the destination step
    /// returns an empty string and ExportFiles does nothing.
    /// </summary>
    public void Start(IWin32Window parent, EventDataManager2 eventDataManager)
    {
      IList<SelfCalibrationEvent> events = ShowSelectCalibrationEventsDialog(parent, eventDataManager);
      string fileOrDirectory = ShowDirectoryOrFileDialog(parent, events);
      ExportFiles(fileOrDirectory, events);
    }

    /// <summary>
    /// Skips the selection dialog by building one event from the binding's time stamp, calibration
    /// info and configuration database id, so this overload always reaches the save-file branch.
    /// </summary>
    public void Start(IWin32Window parent, EventBinding2 calibrationEvent)
    {
      var selfCalibrationEvent = new SelfCalibrationEvent(calibrationEvent.TimeStamp.TimeStamp, calibrationEvent.CalibrationInfo,
        calibrationEvent.ConfigurationDatabaseId);

      var events = new List<SelfCalibrationEvent>
      {
        selfCalibrationEvent
      };

      string fileOrDirectory = ShowDirectoryOrFileDialog(parent, events);
      ExportFiles(fileOrDirectory, events);
    }

    private IList<SelfCalibrationEvent> ShowSelectCalibrationEventsDialog(IWin32Window parent, EventDataManager2 eventDataManager)
    {
      using (var dlg = new ExportSelfCalibrationDialog(eventDataManager))
      {
        DialogResult result = dlg.ShowDialog(parent);
        if (result == DialogResult.OK)
        {
          return dlg.SelectedCalibrations;
        }
      }
      return new List<SelfCalibrationEvent>();
    }

    /// <summary>
    /// Returns the chosen file or folder, or an empty string when there are no events, a dialog is
    /// cancelled or the user declines to overwrite.
    /// </summary>
    private string ShowDirectoryOrFileDialog(IWin32Window parent, IList<SelfCalibrationEvent> events)
    {
      switch (events.Count)
      {
        case 0:
          return string.Empty;

        case 1:
          using (var dlg = new SaveFileDialog())
          {
            dlg.InitialDirectory = _optionService.PdfExportDirectory;
            dlg.FileName = GetFileName(events[0]);
            dlg.AddExtension = true;
            dlg.CheckPathExists = true;
            dlg.ValidateNames = true;
            dlg.Filter = AuditTrailResources.Str_PdfFileFilter;
            dlg.Title = Resources.ExportSelfCalibration_SelectFileName;
            DialogResult result = dlg.ShowDialog(parent);
            if (result == DialogResult.OK)
            {
              // Storing and saving the chosen folder makes it the starting location for the next
              // export, in either branch.
              _optionService.PdfExportDirectory = Path.GetDirectoryName(dlg.FileName);
              _optionService.Save();
              return dlg.FileName;
            }
          }
          break;
        default:
          using (var dlg = new FolderBrowserDialog())
          {
            dlg.SelectedPath = _optionService.PdfExportDirectory;
            dlg.ShowNewFolderButton = true;
            dlg.Description = Resources.ExportSelfCalibration_SelectDirectoryDescription;
            DialogResult result = dlg.ShowDialog(parent);
            if (result == DialogResult.OK)
            {
              string directoryName = dlg.SelectedPath;
              // The folder is accepted only if no target file exists yet or the user agrees to
              // overwrite.
              if (ShowWarningForExistingFiles(parent, directoryName, events))
              {
                return directoryName;
              }
            }
          }
          break;
      }
      return string.Empty;
    }

    private void ExportFiles(string fileOrDirectory, IList<SelfCalibrationEvent> events)
    {
      // Empty means cancelled or nothing selected, so the print service is never called in that
      // case.
      if (string.IsNullOrEmpty(fileOrDirectory))
      {
        return;
      }

      var options = new SelfCalibrationExportOptions(fileOrDirectory);
      // The progress reporter given to the constructor is handed on here; the call's result is not
      // used.
      _printService.PrintSelfCalibrationToPdfAsync(events, options, _progressReporter);
    }

    /// <summary>
    /// Splits the certificate number at every character not allowed in file names and rejoins with
    /// underscores, so "AB/12" becomes "AB_12.pdf". The folder branch's overwrite check derives
    /// names the same way.
    /// </summary>
    private static string GetFileName(SelfCalibrationEvent selfCalibrationEvent)
    {
      return string.Join("_", selfCalibrationEvent.CalibrationInfo.CertificateNumber.Split(Path.GetInvalidFileNameChars())) + ".pdf";
    }

    /// <summary>
    /// Stops at the first existing file, so one warning covers all conflicts. The default button is
    /// No, so pressing Enter declines. Returns true when no target file exists.
    /// </summary>
    private bool ShowWarningForExistingFiles(IWin32Window parent, string directoryName, IList<SelfCalibrationEvent> events)
    {
      bool fileExists = false;

      foreach (SelfCalibrationEvent selfCalibrationEvent in events)
      {
        string path = Path.Combine(directoryName, GetFileName(selfCalibrationEvent));
        if (File.Exists(path))
        {
          fileExists = true;
          break;
        }
      }

      if (fileExists)
      {
        DialogResult result = MessageBox.Show(parent, Resources.ExportSelfCalibration_FileConflictMessage,
          Resources.ExportSelfCalibration_FileConflictTitle,
          MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
        return result == DialogResult.Yes;
      }

      return true;
    }
  }
}
