/*
 * Lists volume-splitting choices for a zip stream; Unlimited is the default value.
 */
namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile {
	internal enum ZipStreamVolumeSize {
		Unlimited,
		Split650MB,
		Split4700MB,
		Split5MB
	}
}
