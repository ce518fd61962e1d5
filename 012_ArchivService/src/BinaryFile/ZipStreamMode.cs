/*
 * Lists the modes a zip stream can take, from none and read-only to three write variants.
 */
namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile {
	internal enum ZipStreamMode {
		None,
		ReadOnly,
		WriteOnly,
		WriteOnlyAppend,
		WriteOnlyOverwrite
	}
}
