/*
 * Pairs a blob with a flag telling whether its checksum was found valid; both are settable.
 */
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
	public class BlobWithChecksum
	{
		public BlobWithChecksum(IBlob blob, bool isChecksumValid)
		{
			Blob = blob;
			IsChecksumValid = isChecksumValid;
		}

		public IBlob Blob { get; set; }

		public bool IsChecksumValid { get; set; }
	}
}
