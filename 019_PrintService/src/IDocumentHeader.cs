/*
 * Declares the header text and row count of a printed document.
 */
namespace Jalvirio.Fdm.Common.PrintService
{
    internal interface IDocumentHeader
    {
        string HeaderText { get; }
        int RowCount { get; }
    }
}
