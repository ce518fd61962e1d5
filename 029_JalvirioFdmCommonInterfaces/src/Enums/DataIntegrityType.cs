/*
 * Extension methods that read integrity flags on a DataIntegrityType value; original and imported
 * data are exact opposites, decided by the ImportedData flag alone.
 */
namespace Jalvirio.Fdm.Common.Interfaces.Enums
{
    public static class DataIntegrityTypeExtensions
    {
        public static bool IsOriginalData(this DataIntegrityType dataIntegrityType)
        {
            // Other flags don't matter here, so a value with only ChecksumInvalid set still counts
            // as original data.
            return !dataIntegrityType.IsImportedData();
        }

        public static bool IsImportedData(this DataIntegrityType dataIntegrityType)
        {
            return ((dataIntegrityType & DataIntegrityType.ImportedData) == DataIntegrityType.ImportedData);
        }

        public static bool IsChecksumInvalid(this DataIntegrityType dataIntegrityType)
        {
            return ((dataIntegrityType & DataIntegrityType.ChecksumInvalid) == DataIntegrityType.ChecksumInvalid);
        }
    }
}
