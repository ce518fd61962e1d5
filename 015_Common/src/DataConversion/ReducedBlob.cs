/*
 * Pairs a reduced blob with the period that blob covered before measurements were removed, as
 * BlobDeleter produces it.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;


namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
	public class ReducedBlob
	{
		public ReducedBlob(BlobWithChecksum blob, IPeriod nonReducedTimeRange)
		{
			Blob = blob;
			NonReducedTimeRange = nonReducedTimeRange;
		}

		public IPeriod NonReducedTimeRange { get; set; }

		public BlobWithChecksum Blob { get; set; }
	}
}
