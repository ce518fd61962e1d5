/*
 * Builds a settings zip archive at the configured path, with one entry for each settings file that
 * allows export, and reports progress and results to the progress sink. The steps run in a fixed
 * order: an optional delete of the old file, then opening the archive, then a loop that checks for
 * cancellation before each file, then closing, a final 100% report and the audit event. An
 * InvalidOperationException from one file becomes a warning and the loop goes on. Any other
 * exception ends the whole export with an error result. The _info list is shared with
 * DeleteExistingFile, so a failed delete leaves its own error entry as well as the general one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using ComponentAce.Compression.Archiver;
using ComponentAce.Compression.ZipForge;
using Jalvirio.Fdm.Common.ArchivService.Settings.Files;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Shared.Logging;
using CancellationToken = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CancellationToken;

namespace Jalvirio.Fdm.Common.ArchivService.Settings
{
    using Jalvirio.Fdm.Common.Resources.Export;

    /// <summary>
    /// Provides functionality to export settings.
    /// </summary>
    internal class Exporter
    {
        /// <summary>
        /// The export options.
        /// </summary>
        private readonly ExportSettingsOptions _options;

        /// <summary>
        /// The settings progress.
        /// </summary>
        private readonly ISettingsProgress _progress;

        /// <summary>The token to signal cancellation.</summary>
        private readonly CancellationToken _cancellationToken;

        /// <summary>  The settings file sections.</summary>
        private readonly IList<ISettingsFile> _settingsFiles;

        /// <summary>
        /// The audit trail service.
        /// </summary>
        private readonly IAuditTrailService _auditTrailService;

        /// <summary>
        /// The Logger.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// The list of detailed messages.
        /// </summary>
        private readonly List<SettingsProgressResult> _info = new List<SettingsProgressResult>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Exporter"/> class.
        /// </summary>
        /// <param name="settingsFiles">The settings files.</param>
        /// <param name="options">The export options.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="auditTrailService">The audit trail service.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Exporter(IList<ISettingsFile> settingsFiles, ExportSettingsOptions options, ISettingsProgress progress, IAuditTrailService auditTrailService, CancellationToken cancellationToken)
        {
            // The settings files list is kept by reference and enumerated during Export.
            _options = options;
            _settingsFiles = settingsFiles;
            _progress = progress;
            _auditTrailService = auditTrailService;
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Performs the export.
        /// </summary>
        public void Export()
        {
            try
            {
                using (var zip = new ZipForge())
                {
                    zip.Options.CreateDirs = false;
                    zip.CompressionLevel = CompressionLevel.Max;

                    if (_options.Overwrite)
                    {
                        // A failed delete rethrows, so the outer catch ends the export before any
                        // archive is opened.
                        DeleteExistingFile(_options.FileName);
                    }

                    zip.FileName = _options.FileName;
                    zip.OpenArchive(FileMode.Create);

                    var counter = 0;
                    // Adding one means the loop never reports 100%. With 3 files the loop reports
                    // 25, 50 and 75, and 100 is reported only after the archive closes. With no
                    // files the loop does not run at all.
                    var maximum = _settingsFiles.Count + 1;
                    foreach (var settingsFile in _settingsFiles)
                    {
                        counter++;
                        var progress = (double)counter / maximum * 100;
                        var description = string.Format(CultureInfo.InvariantCulture, Resources.ExportSettings_ProgressInfo, settingsFile.FileName);
                        // Progress is reported before the cancellation check, so the reported file
                        // may be one that is never added.
                        _progress.OnProgress((byte)progress, description);

                        // Cancellation is checked once per file, between entries. An entry that is
                        // already being added runs to completion.
                        if (_cancellationToken.IsCancellationRequested)
                        {
                            zip.CloseArchive();
                            _info.Add(new SettingsProgressResult(SettingsResult.Cancel, settingsFile.Category, Resources.ExportSettings_CanceledByUser, _options.FileName));
                            // The cancel path completes without a Success entry and without an
                            // audit event. Returning inside the using still disposes the zip.
                            _progress.OnCompleted(_info);

                            return;
                        }

                        try
                        {
                            // Files that decline export are skipped without a result, but they
                            // still count toward progress.
                            if (settingsFile.CanExport)
                            {
                                // The export stream is disposed as soon as its entry is added.
                                using (var stream = settingsFile.CreateExportStream(_options))
                                {
                                    zip.AddFromStream(settingsFile.FileName, stream);
                                }
                            }
                        }
                        catch (InvalidOperationException ex)
                        {
                            // Only InvalidOperationException is handled per file. Any other
                            // exception escapes to the outer catch and stops the remaining files.
                            _logger.Exception("Exception during export of file: " + settingsFile.FileName, ex);
                            _info.Add(new SettingsProgressResult(SettingsResult.Warning, settingsFile.Category, ex.Message, settingsFile.FileName));
                        }
                    }

                    zip.CloseArchive();

                    _progress.OnProgress(100, string.Empty);
                    // The Success entry is added even when warnings were recorded, so the
                    // completed list can mix Warning and Success entries.
                    _info.Add(new SettingsProgressResult(SettingsResult.Success, SettingsCategory.Undefined, string.Empty, _options.FileName));
                    _progress.OnCompleted(_info);

                    // The audit event is written only on this path, after the archive is closed
                    // and completion is reported.
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.SettingsExported, _options.FileName);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error during export.", ex);
                // Only the name part of the path goes into the message, so "exports/s.zip" appears
                // as "s.zip".
                var result = string.Format(CultureInfo.InvariantCulture, Resources.ExportSettings_ErrorCannotCreateFile, Path.GetFileName(_options.FileName));
                _info.Add(new SettingsProgressResult(SettingsResult.Error, SettingsCategory.Undefined, result, _options.FileName));

                // Progress is forced to 100 and OnCompleted is raised here too, so the caller gets
                // a completion callback on failure as well as on success.
                _progress.OnProgress(100, string.Empty);
                _progress.OnCompleted(_info);
            }
        }

        /// <summary>
        /// Deletes the existing file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        private void DeleteExistingFile(string fileName)
        {
            try
            {
                // A missing file is not an error; only a failure of the check or the delete
                // reaches the catch.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (Exception ex)
            {
                _logger.Exception("Cannot delete file.", ex);
                var result = string.Format(CultureInfo.InvariantCulture, Resources.ExportSettings_ErrorCannotOverwriteExistingFile, Path.GetFileName(_options.FileName));
                _info.Add(new SettingsProgressResult(SettingsResult.Error, SettingsCategory.Undefined, result, _options.FileName));

                // The exception is rethrown after logging so that Export stops the whole
                // operation.
                throw;
            }
        }
    }
}
