using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;

namespace Jalvirio.Fdm.Common.PrintService.Calibration
{
    using Resources = Jalvirio.Fdm.Common.Resources.PrintService.Resources;

    /// <summary>
    /// Collects the successful and failed PDFs.
    /// </summary>
    public class ExportFileInfo
    {
        /// <summary>
        /// Gets a list of errors that occurred while the print service was running.
        /// </summary>
        public IList<SelfCalibrationExportError> Errors
        {
            get { return _errors; }
        }

        /// <summary>
        /// Gets all successfully printed reports, without errors.
        /// </summary>
        public IList<SelfCalibrationExportSuccess> Success
        {
            get { return _success; }
        }

        /// <summary>
        /// add an error description
        /// </summary>
        /// <param name="errorCode">the code</param>
        /// <param name="selfCalibrationEvent">the event that caused the error</param>
        /// <param name="message">the message to show the user</param>
        /// <param name="fileName">the report file (can be null)</param>
        public void AddError(ExportSelfCalibrationErrorInfo errorCode, SelfCalibrationEvent selfCalibrationEvent, string message, string fileName = null)
        {
            var error = new SelfCalibrationExportError(errorCode, selfCalibrationEvent, message, fileName);

            _errors.Add(error);
        }

        /// <summary>
        /// add a success operation info
        /// </summary>
        /// <param name="selfCalibrationEvent">the event used for the report</param>
        /// <param name="fileName">the report file name</param>
        public void AddSuccess(SelfCalibrationEvent selfCalibrationEvent, String fileName)
        {
            var success = new SelfCalibrationExportSuccess(selfCalibrationEvent, fileName);

            _success.Add(success);
        }

        private readonly List<SelfCalibrationExportError> _errors = new List<SelfCalibrationExportError>();
        private readonly List<SelfCalibrationExportSuccess> _success = new List<SelfCalibrationExportSuccess>();
    }

    /// <summary>
    /// Manages the progress for the Calibration PDF creation.
    /// </summary>
    public class ExportProgress
    {
        /// <summary>
        /// Creates a new instance of ExportProgress.
        /// </summary>
        /// <param name="progressReporter"> The reporter </param>
        /// <param name="fileCount">Number of files to export.</param>
        public ExportProgress(ISelfCalibrationExportProgressReporter progressReporter, int fileCount)
        {
            _progressReporter = progressReporter;
            _chunkSize = 100.0 / ((double)fileCount * 2); // We have two calls pro file (created and exported)
        }

        #region Methods

        /// <summary>
        /// Sets the progress to the next state.
        /// </summary>
        /// <param name="fullFileName">Full filename.</param>
        public void ReportCreated(string fullFileName)
        {
            _progress += _chunkSize;
            SendProgress(fullFileName);
        }

        /// <summary>
        /// Sets the progress to the next state.
        /// </summary>
        /// <param name="fullFileName">Full filename.</param>
        public void ReportExported(string fullFileName)
        {
            _progress += _chunkSize;
            SendProgress(fullFileName);
        }

        /// <summary>
        /// Sends the progress to 100%.
        /// </summary>
        public void ExportFinished()
        {
            _progressReporter.OnProgress(100, String.Empty);
        }

        /// <summary>
        /// Sends the progress to the reporter. Clips the progress to
        /// the max allowed value (100).
        /// </summary>
        /// <param name="fullFileName">Full filename.</param>
        private void SendProgress(string fullFileName)
        {
            string fileName = Path.GetFileName(fullFileName);
            byte progress = (byte)_progress;

            // -> min because we send 2 progress events for each file
            progress = Math.Min(progress, (byte)100);

            string text = String.Format(
                CultureInfo.InvariantCulture,
                Resources.SelfCalibrationPrintWorkflowProgressText, fileName
            );

            _progressReporter.OnProgress(progress, text);
        }

        #endregion Methods


        #region Instance Fields
        /// <summary>
        /// The progress reporter
        /// </summary>
        private readonly ISelfCalibrationExportProgressReporter _progressReporter;

        /// <summary>
        /// Size of a chunk.
        /// </summary>
        private readonly double _chunkSize;

        /// <summary>
        /// The progress value without a unit.
        /// </summary>
        private double _progress;

        #endregion Instance Fields
    }

    /// <summary>
    /// Manages the creation and save of Self Calibration reports as PDFs.
    /// </summary>
    class SelfCalibrationPrintWorkflow
    {
        private readonly ReportFactory _reportFactory;
        private readonly ISelfCalibrationExportProgressReporter _progress;
        private readonly Infragistics.Documents.Reports.Report.PageSize _pageSize;

        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;

        private volatile bool _isCanceled;

        public SelfCalibrationPrintWorkflow(
            IAccessControlService accessControlService,
            IAuditTrailService auditTrailService,
            ReportFactory reportFactory, 
            ISelfCalibrationExportProgressReporter progress, 
            Infragistics.Documents.Reports.Report.PageSize pageSize)
        {
            _accessControlService = accessControlService;
            _auditTrailService = auditTrailService;

            _reportFactory = reportFactory;
            _progress = progress;
            _pageSize = pageSize;
        }

        /// <summary>
        /// Starts the threaded PDF creation.
        /// </summary>
        /// <param name="events">The events.</param>
        /// <param name="exportOptions">The export options.</param>
        public void StartExportToPdf(
            IEnumerable<SelfCalibrationEvent> events,
            SelfCalibrationExportOptions exportOptions)
        {
            var thread = new Thread(() => ExportPdfWorker(new List<SelfCalibrationEvent>(events), exportOptions))
            {
                Name = "Export Self-Calibration PDF",
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            };

            thread.Start();
        }

        /// <summary>
        /// Cancel this reports
        /// </summary>
        public void Cancel()
        {
            _isCanceled = true;
        }

        private void ExportPdfWorker(
            IList<SelfCalibrationEvent> events,
            SelfCalibrationExportOptions exportOptions)
        {
            var progress = new ExportProgress(_progress, events.Count);
            var fileInfo = new ExportFileInfo();

            // the main loop iterates over all events and 
            //   - creates a directory, if this option is set.
            //   - creates the report for an event
            //   - moves it with an export operation to the right place.
            foreach (SelfCalibrationEvent evt in events)
            {

                // support a cancel operation that is now going to finish
                if (_isCanceled == true)
                {
                    fileInfo.AddError(
                        ExportSelfCalibrationErrorInfo.CanceledByUser,
                        evt,
                        Resources.SelfCalibrationPrintWorkflow_ErrorCanceledByUser
                        );

                    continue;
                }

                // -----------------------
                // STEP 1: Get the directory
                string directoryName = CreateDirectory(exportOptions, evt, fileInfo);

                // -----------------------
                // STEP 2: Get the filename
                string fileName = GetFileName(directoryName, exportOptions, evt);
                if ((String.IsNullOrEmpty(fileName))) continue;

                // -----------------------
                // STEP 3: Create the report
                var report = CreateReport(evt);
                progress.ReportCreated(fileName);

                // support a cancel operation that is not going to finish
                if (_isCanceled == true)
                {
                    fileInfo.AddError(
                        ExportSelfCalibrationErrorInfo.CanceledByUser,
                        evt,
                        Resources.SelfCalibrationPrintWorkflow_ErrorCanceledByUser
                        );
                }
                else
                {
                    // -----------------------
                    // STEP 4: Export the file
                    ExportReport(report, evt, fileName, fileInfo);
                    progress.ReportExported(fileName);
                }
            }

            progress.ExportFinished();
            ReportFinished(fileInfo);
        }

        private Infragistics.Documents.Reports.Report.Report CreateReport(
            SelfCalibrationEvent selfCalibrationEvent)
        {
            Infragistics.Documents.Reports.Report.Report report = _reportFactory.CreateEmptyReport();

            var layouter = new SelfCalibrationReportLayouter(selfCalibrationEvent, _pageSize);
            layouter.AddToReport(report);

            return report;
        }

        /// <summary>
        /// Creates the directory.
        /// </summary>
        /// <param name="exportOptions">The export options</param>
        /// <param name="selfCalibrationEvent">The event.</param>
        /// <param name="fileInfo">The file info.</param>
        /// <returns></returns>
        private string CreateDirectory(
            SelfCalibrationExportOptions exportOptions, 
            SelfCalibrationEvent selfCalibrationEvent, 
            ExportFileInfo fileInfo)
        {
            string directory = exportOptions.IsFileName
                ? Path.GetDirectoryName(exportOptions.DirectoryOrFileName)
                : exportOptions.DirectoryOrFileName;

            try
            {
                // -> check the export directory first
                if (String.IsNullOrEmpty(directory) || !new DirectoryInfo(directory).Exists)
                {
                    string fmtMsg = string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.SelfCalibrationPrintWorkflow_Error_CannotFindDirectory,
                        directory ?? "-"
                    );

                    fileInfo.AddError(
                        ExportSelfCalibrationErrorInfo.CannotFindDirectory,
                        selfCalibrationEvent,
                        fmtMsg
                    );

                    return null;
                }

                if (exportOptions.CreateDeviceDirectories)
                {
                    // build the sub directory name
                    string deviceDirectory = CreateValidFileName(selfCalibrationEvent.CalibrationInfo.DeviceTag, '_');
                    directory = Path.Combine(directory, deviceDirectory);
                }

                if (!String.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                    return directory;
                }
            }
            catch (Exception ex)
            {
                Logger.Exception("Exception when creating the export directory.", ex);
            }

            string msg = String.Format(
                    CultureInfo.InvariantCulture,
                    Resources.SelfCalibrationPrintWorkflow_Error_CannotCreateDirectory,
                    directory
            );

            fileInfo.AddError(
                ExportSelfCalibrationErrorInfo.CannotCreateDirectory,
                selfCalibrationEvent,
                msg);

            return null;
        }

        /// <summary>
        /// Takes a string and replaces all invalid characters with the replacement character
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <param name="replacement">The replacement character</param>
        /// <returns>The valid filename with replaced characters</returns>
        private static string CreateValidFileName(string fileName, char replacement)
        {
            var builder = new StringBuilder(fileName);

            foreach (var invalidCharacter in Path.GetInvalidFileNameChars())
            {
                builder.Replace(invalidCharacter, replacement);
            }

            return builder.ToString();
        }

        /// <summary>
        /// gets the export full file name
        /// </summary>
        /// <param name="directoryName">the export base directory</param>
        /// <param name="exportOptions">the export options</param>
        /// <param name="selfCalibrationEvent">the event</param>
        /// <returns>the file name (without error checking)</returns>
        private string GetFileName(String directoryName, SelfCalibrationExportOptions exportOptions,
            SelfCalibrationEvent selfCalibrationEvent)
        {
            string fileName = CreateFileName(selfCalibrationEvent, exportOptions.AppendTimestamp);

            if (String.IsNullOrEmpty(directoryName))
            {
                return null;
            }

            return Path.Combine(directoryName, fileName);
        }

        /// <summary>
        /// Creates the name of the file.
        /// </summary>
        /// <param name="selfCalibrationEvent">The event.</param>
        /// <param name="appendTimestamp">whether a timestamp must be appended at the filename</param>
        /// <returns></returns>
        private static string CreateFileName(SelfCalibrationEvent selfCalibrationEvent, bool appendTimestamp)
        {
            // 1. create the timestamp
            //      because: and date time format like DD.MM.yyy: is not usable (: and / is not allowed in unix names)
            if (appendTimestamp)
            {
                string timestamp = BusinessEntities.Helper.DateTimeFormatter.CreateFileNameTimestamp(selfCalibrationEvent.Timestamp);
                timestamp = CreateValidFileName(timestamp, '-');

                // 2. create the base name
                string name = selfCalibrationEvent.CalibrationInfo.CertificateNumber;
                name = CreateValidFileName(name, '_');

                return String.Format("{0}_{1}.pdf", name, timestamp);
            }
            else
            {
                return String.Format("{0}.pdf", CreateValidFileName(selfCalibrationEvent.CalibrationInfo.CertificateNumber, '_'));
            }
        }

        /// <summary>
        /// Exports the report to a PDF file.
        /// </summary>
        /// <param name="report">The report to export.</param>
        /// <param name="selfCalibrationEvent">The event.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="fileInfo">Collects successful and failed operations.</param>
        private void ExportReport(
            Infragistics.Documents.Reports.Report.Report report,
            SelfCalibrationEvent selfCalibrationEvent,
            String fileName, 
            ExportFileInfo fileInfo)
        {
            // 1. Delete a possible existing file, to overwrite it.
            try
            {
                File.Delete(fileName);
            }
            catch (Exception ex)
            {
                var fmtMsg = String.Format(
                    CultureInfo.InvariantCulture,
                    Resources.SelfCalibrationPrintWorkflow_Error_CannotOverwriteExistingFile, fileName
                );

                fileInfo.AddError(
                    ExportSelfCalibrationErrorInfo.ErrorCannotDeleteExistingFile, 
                    selfCalibrationEvent, 
                    fmtMsg, 
                    fileName
                );

                Logger.Error(ex, "Cannot delete file: " + fileName);

                return;
            }

            // 2. Export the report into a file in the correct location
            try
            {
                report.Publish(fileName, Infragistics.Documents.Reports.Report.FileFormat.PDF);

                if (IsUserAdministrationEnabled)
                {
                    CreateAuditTrailEntry(fileName, selfCalibrationEvent);
                }

                fileInfo.AddSuccess(selfCalibrationEvent, fileName);
            }
            catch (Exception ex)
            {
                var fmtMsg = String.Format(
                    CultureInfo.InvariantCulture,
                    Resources.SelfCalibrationPrintWorkflow_Error_CannotWriteFile, fileName
                );

                fileInfo.AddError(ExportSelfCalibrationErrorInfo.CannotWriteFile, selfCalibrationEvent, fmtMsg, fileName);
                Logger.Error(ex, "Cannot create file: " + fileName);
            }
        }

        private bool IsUserAdministrationEnabled
        {
            get
            {
                return _accessControlService != null && _accessControlService.IsUserAdministrationEnabled;
            }
        }

        private void CreateAuditTrailEntry(string fullFileName, SelfCalibrationEvent selfCalibrationEvent)
        {
            if (_auditTrailService != null)
            {
                _auditTrailService.CreateAuditTrailEventForConfiguration(
                    AuditTrailEventType.CertificateRecordPrinted,
                    fullFileName,
                    selfCalibrationEvent.ConfigurationDatabaseId);
            }
        }

        /// <summary>
        /// Called, if all files are reported.
        /// </summary>
        /// <param name="fileInfo">Contains all errors and successful operations.</param>
        private void ReportFinished(ExportFileInfo fileInfo)
        {
            if (fileInfo.Errors.Count == 0)
            {
                _progress.OnSuccess(fileInfo.Success);
            }
            else {
                _progress.OnFailed(fileInfo.Errors);
            }
        }

        #region Instance Fields

        private static readonly Jalvirio.Shared.Logging.EventLogger Logger =
            Jalvirio.Shared.Logging.EventLogger.Instance;

        #endregion Instance Fields
    }
}
