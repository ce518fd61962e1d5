namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum FileSizeTypes : byte
    {
        Unlimited = 0,
        Size650 = 1,
        Size4500 = 2
    }
}
