namespace Jalvirio.Fdm.Automatic.WindowsService.Shared
{
    /// <summary>
    /// Null checks written as extension methods (used by the multi-template PDF export job).
    /// </summary>
    public static class ObjectExtensions
    {
        public static bool IsNull(this object value)
        {
            return value == null;
        }

        public static bool NotNull(this object value)
        {
            return value != null;
        }
    }
}
