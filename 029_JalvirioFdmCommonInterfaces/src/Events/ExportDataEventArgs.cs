using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains the result of the ExportData task
    /// </summary>
    public class ExportDataEventArgs : EventArgs
    {
    }
}
