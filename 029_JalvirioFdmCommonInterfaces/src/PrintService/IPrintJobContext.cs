/*
 * Its method matches PrintPageEventHandler, so it can render printed pages.
 */
using System.Drawing.Printing;
namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{ 
    public interface IPrintJobContext
    {
        void OnPrintPage(object sender, PrintPageEventArgs e);
    }
}
