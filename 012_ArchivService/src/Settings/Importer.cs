/*
 * Imports settings either from one zip archive or from a list of separate files, passing each
 * file's or entry's stream to every registered settings handler that says it can import it. Before
 * each item it reports a progress percentage and checks the cancellation token. Results from all
 * items collect in one list, which is handed to the progress callback when the run ends. One
 * ImportState is built in the constructor from the fallback host and the host names in the
 * database, and every handler shares it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ComponentAce.Compression.Archiver;
using ComponentAce.Compression.ZipForge;
using Jalvirio.Fdm.Common.ArchivService.Settings.Files;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;
using ImportSettingsResources = Jalvirio.Fdm.Common.Resources.Import.Resources;

namespace Jalvirio.Fdm.Common.ArchivService.Settings {
	internal class Importer {
		private readonly IList<ISettingsFile>					_settingsFiles;
		private readonly ISettingsProgress						_progress;
		private readonly CancellationToken						_cancellationToken;
		private readonly IAuditTrailService						_auditTrailService;
		/// <summary>
		/// Collects results from every file and handler; it is never cleared, so a second Import
		/// call would also report the first call's results.
		/// </summary>
		private readonly List<SettingsProgressResult>			_progressInfo	= new List<SettingsProgressResult>();
		private readonly ImportState							_importState;
		private readonly EventLogger							_logger			= EventLogger.Instance;
		private readonly ImportSettingsOptions					_options;
		private readonly IDatabaseService						_databaseService;

		public Importer( IList<ISettingsFile> settingsFiles, ImportSettingsOptions options,
			ISettingsProgress progress, IAuditTrailService auditTrailService, IDatabaseService databaseService, CancellationToken cancellationToken ) {
			_settingsFiles = settingsFiles;
			_progress = progress;
			_auditTrailService = auditTrailService;
			_databaseService = databaseService;
			_cancellationToken = cancellationToken;
			_options = options;
			// The database is queried here, once, so host names found later during the import are
			// not picked up.
			_importState = new ImportState( _options.FallbackHost, ReadHostNamesFromDatabase() );
		}

		public void Import() {
			// The zip path is taken only for exactly one name ending in ".zip" (any letter case);
			// two zip names go through ImportSettingsFiles and are read as plain files.
			if(_options.FileNames.Count == 1 && string.Equals( Path.GetExtension( _options.FileNames[0] ), ".zip", StringComparison.OrdinalIgnoreCase )) {
				ImportZipFile( _options.FileNames[0] );
			} else {
				ImportSettingsFiles( _options.FileNames );
			}
		}

		private void ImportZipFile( string fileName ) {
			using(var zip = new ZipForge()) {
				try {
					zip.FileName = fileName;
					zip.OpenArchive( FileMode.Open );
					var i = 0;
					var total = zip.FileCount;

					foreach(ArchiveItem item in zip) {
						i++;
						// For example, entry 3 of 4 gives 75. When the archive is empty the loop
						// body never runs, so there is no division by a zero count.
						var progress = (double)i / total * 100;
						var message = string.Format( CultureInfo.InvariantCulture, ImportSettingsResources.ImportSettings_ProgressInfo, i, total );
						_progress.OnProgress( (byte)progress, message );
						// Cancellation is checked after the entry's progress is reported but
						// before it is extracted, so that entry is not imported; the early return
						// skips the audit event and the final 100 percent report.
						if(_cancellationToken.IsCancellationRequested) {
							zip.EndUpdate();
							zip.CloseArchive();
							_progressInfo.Add( new SettingsProgressResult( SettingsResult.Warning, SettingsCategory.None, ImportSettingsResources.ImportSettings_CanceledByUser, fileName ) );
							_progress.OnCompleted( _progressInfo );
							return;
						}
						// The entry is copied into a seekable memory stream and rewound, because
						// ImportStream rewinds the stream before and after each handler.
						using(var stream = new MemoryStream()) {
							zip.ExtractToStream( item.FullName, stream );
							stream.Seek( 0, SeekOrigin.Begin );
							ImportStream( item.FileName, stream );
						}
					}

					zip.CloseArchive();
					_auditTrailService.CreateAuditTrailEvent( AuditTrailEventType.ConfigurationFileImported, fileName );
				} catch(Exception ex) {
					_logger.Exception( "Cannot open file " + fileName, ex );
					var message = string.Format( CultureInfo.InvariantCulture, ImportSettingsResources.ImportSettings_CannotImportFileWithError, Path.GetFileName( fileName ), ex.Message );
					_progressInfo.Add( new SettingsProgressResult( SettingsResult.Error, SettingsCategory.None, message, fileName ) );
				}
				_progress.OnProgress( 100, string.Empty );
				_progress.OnCompleted( _progressInfo );
			}
		}

		private void ImportSettingsFiles( IList<string> fileNames ) {
			var i = 0;
			var total = fileNames.Count;
			foreach(var fileName in fileNames) {
				i++;
				var progress = (double)i / total * 100;
				var message = string.Format( CultureInfo.InvariantCulture, ImportSettingsResources.ImportSettings_ProgressInfo, i, total );
				_progress.OnProgress( (byte)progress, message );
				if(_cancellationToken.IsCancellationRequested) {
					_progressInfo.Add( new SettingsProgressResult( SettingsResult.Warning, SettingsCategory.None, ImportSettingsResources.ImportSettings_CanceledByUser, fileName ) );
					_progress.OnCompleted( _progressInfo );
					return;
				}
				// Each file has its own try block, so a failing file is reported and the loop
				// moves on to the next one; the audit event is written only when the file imports
				// without an exception.
				try {
					using(var stream = File.Open( fileName, FileMode.Open, FileAccess.Read, FileShare.Read )) {
						ImportStream( Path.GetFileName( fileName ), stream );
					}
					_auditTrailService.CreateAuditTrailEvent( AuditTrailEventType.ConfigurationFileImported, fileName );
				} catch(Exception ex) {
					_logger.Exception( "Cannot open file " + fileName, ex );
					var errorMessage = string.Format( CultureInfo.InvariantCulture, ImportSettingsResources.ImportSettings_CannotImportFileWithError, fileName, ex.Message );
					_progressInfo.Add( new SettingsProgressResult( SettingsResult.Error, SettingsCategory.None, errorMessage, fileName ) );
				}
			}
			_progress.OnProgress( 100, string.Empty );
			_progress.OnCompleted( _progressInfo );
		}

		/// <summary>
		/// More than one handler may import the same stream; handlers run in list order.
		/// </summary>
		private void ImportStream( string fileName, Stream stream ) {
			foreach(var settingsFile in _settingsFiles) {
				try {
					if(settingsFile.CanImport( fileName, stream )) {
						// CanImport may have read from the stream, so it is rewound before the
						// actual import.
						stream.Seek( 0, SeekOrigin.Begin );
						var result = settingsFile.ImportFromStream( fileName, stream, _importState );
						_progressInfo.AddRange( result );
					}
					stream.Seek( 0, SeekOrigin.Begin );
				} catch(Exception ex) {
					_logger.Exception( "Cannot import file " + fileName, ex );
					var message = string.Format( CultureInfo.InvariantCulture, ImportSettingsResources.ImportSettings_CannotImportFileWithError, fileName, ex.Message );
					_progressInfo.Add( new SettingsProgressResult( SettingsResult.Error, settingsFile.Category, message, fileName ) );
					return;
				}
			}
		}

		/// <summary>
		/// Returns an empty list when the database layer is unavailable or throws a
		/// DatabaseException; other exceptions propagate out of the constructor.
		/// </summary>
		private IList<string> ReadHostNamesFromDatabase() {
			try {
				if (!_databaseService.IsDatabaseLayerAvailable) {
					return new List<string>();
				}
				return _databaseService.AutomaticDatabaseLayer.GetAutomaticHostNames();
			} catch (DatabaseException exception) {
				_logger.Exception( "Cannot access database.", exception );
			}
			return new List<string>();
		}
	}
}
