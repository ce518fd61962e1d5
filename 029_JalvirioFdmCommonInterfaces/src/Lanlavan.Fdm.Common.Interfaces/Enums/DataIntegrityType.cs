namespace Jalvirio.Fdm.Common.Interfaces.Enums
{
    public static class DataIntegrityTypeExtensions
    {
        public static bool IsOriginalData(this DataIntegrityType dataIntegrityType)
        {
            return !dataIntegrityType.IsImportedData();
        }

        public static bool IsImportedData(this DataIntegrityType dataIntegrityType)
        {
            return ((dataIntegrityType & DataIntegrityType.Imported) == DataIntegrityType.Imported);
        }

        public static bool IsChecksumInvalid(this DataIntegrityType dataIntegrityType)
        {
            return ((dataIntegrityType & DataIntegrityType.CheckSumInvalid) == DataIntegrityType.CheckSumInvalid);
        }
    }
}
