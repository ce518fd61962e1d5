/*
 * Print destinations: paper, or a PDF or XPS file; None is -1.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum PrintOutputTypes : short
    {
        None = -1,
        Paper = 0,
        PDF = 1,
        XPS = 2
    }
}
