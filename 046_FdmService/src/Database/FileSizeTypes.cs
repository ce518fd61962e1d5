namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum FileSizeTypes : byte
    {
        Unlimited = 0,
        Size650 = 1,
        Size4500 = 2,
        None = 3 // an Excel/CSV export job's size (AutomaticExcelExportJob), read by name
    }
}
