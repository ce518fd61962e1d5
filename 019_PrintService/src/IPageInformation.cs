/*
 * Declares how a table splits its columns into groups that fit one page width.
 */
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.PrintService
{
    internal interface IPageInformation
    {
        IList<ColumnsPerPage> GetColumnsPerPages(float pageWidth);
    }
}
