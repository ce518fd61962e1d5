/*
 * Runs settings export, import and host-name reading on thread-pool threads, each over one set of
 * settings files built in the constructor. Every public method returns as soon as its work is
 * queued, so outcome and progress reach the caller only through the supplied progress object, and
 * stopping goes through the cancellation token. The culture and UI culture of the constructing
 * thread are captured once and set on each worker before it does anything else.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Jalvirio.Fdm.Common.ArchivService.Settings.Files;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using CancellationToken = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CancellationToken;

namespace Jalvirio.Fdm.Common.ArchivService.Settings {
	public class SettingsArchiveService : ISettingsArchiveService {
		/// <summary>
		/// Built once and shared by every queued job; the list order here is the order handed to
		/// Exporter and Importer.
		/// </summary>
		private readonly List<ISettingsFile>	_settingsFiles;
		private readonly IAuditTrailService		_auditTrailService;
		private readonly CultureInfo			_uiCulture;
		private readonly CultureInfo			_culture;
		private readonly IDatabaseService		_databaseService;

		public SettingsArchiveService( IDatabaseService databaseService, IOptionService optionService, ITemplateService templateService, ITopologyService topologyService, IAuditTrailService auditTrailService, IAccessControlService accessControlService ) {
			_settingsFiles = new List<ISettingsFile> {
				new UsersSettingsFile( databaseService, auditTrailService, accessControlService, topologyService ),
				new UserAdministrationSettingsFile( accessControlService, databaseService ),
				new VisualizationTemplatesFile( databaseService, templateService, accessControlService, auditTrailService, topologyService ),
				new DeviceSettingsFile( databaseService, topologyService, accessControlService, auditTrailService ),
				new AutomaticJobsFile( databaseService, accessControlService, auditTrailService, topologyService, templateService ),
				new DatabaseSettings( databaseService ),
				new FdmSettingsFile( optionService ),
				new CodeMeterSettingsFile( accessControlService ),
				new DatabaseConnectionSettingsFile()
			};
			_auditTrailService = auditTrailService;
			_databaseService = databaseService;
			// Captured at construction rather than per call, so workers use the culture of the
			// thread that built the service even if the caller's culture changes later.
			_culture = Thread.CurrentThread.CurrentCulture;
			_uiCulture = Thread.CurrentThread.CurrentUICulture;
		}

		public void ExportSettings( ExportSettingsOptions options, ISettingsProgress progress, CancellationToken cancellationToken ) {
			// Returns before the export runs; completion can be observed only through the progress
			// object.
			ThreadPool.QueueUserWorkItem( state => {
				Thread.CurrentThread.CurrentCulture = _culture;
				Thread.CurrentThread.CurrentUICulture = _uiCulture;

				var exporter = new Exporter( _settingsFiles, options, progress, _auditTrailService, cancellationToken );
				exporter.Export();
			} );
		}

		public void ImportSettings( ImportSettingsOptions options, ISettingsProgress progress, CancellationToken cancellationToken ) {
			// Same pattern as export; the importer additionally receives the database service.
			ThreadPool.QueueUserWorkItem( state => {
				Thread.CurrentThread.CurrentCulture = _culture;
				Thread.CurrentThread.CurrentUICulture = _uiCulture;

				var importer = new Importer( _settingsFiles, options, progress, _auditTrailService, _databaseService, cancellationToken );
				importer.Import();
			} );
		}

		public void ReadHostNamesFromImportFiles( IList<string> fileNames, IReadHostNamesProgress progress, CancellationToken cancellationToken ) {
			ThreadPool.QueueUserWorkItem( state => {
				// Only entries whose exact runtime type is AutomaticJobsFile are passed on, so
				// host names come from that category alone and a subclass would not match.
				var availableSettingsFiles = _settingsFiles.Where( f => f.GetType() == typeof( AutomaticJobsFile ) ).ToList();

				Thread.CurrentThread.CurrentCulture = _culture;
				Thread.CurrentThread.CurrentUICulture = _uiCulture;

				var importer = new HostNameReader( availableSettingsFiles, fileNames, progress, cancellationToken, _databaseService );
				importer.ReadHostNames();
			} );
		}
	}
}
