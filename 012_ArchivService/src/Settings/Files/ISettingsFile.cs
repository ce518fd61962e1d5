/*
 * Contract for one category of settings that can be written to an export stream and read back in.
 * CanExport and CanImport let a caller test a file before the matching call. Import returns
 * per-item progress results, and GetHostNames reads host names from a file's stream.
 */
using System.Collections.Generic;
using System.IO;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files {
	internal interface ISettingsFile {
		string							FileName	{ get; }
		SettingsCategory				Category	{ get; }
		bool							CanExport	{ get; }
		Stream							CreateExportStream( ExportSettingsOptions exportOptions );
		bool							CanImport( string fileName, Stream stream );
		IList<SettingsProgressResult>	ImportFromStream( string fileName, Stream stream, ImportState importState );
		IEnumerable<string>				GetHostNames( string fileName, Stream stream );
	}
}
