/*
 * Holds print output options. The defaults are no preview dialog, the automatic message turned on,
 * and start-and-stop-time report selection. The batch constructor chains to the default one so
 * those defaults still apply; with the parameterless constructor, Batches stays null.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
    public class OutputSettings
    {
        public OutputSettings()
        {
            ShowPreviewDialog = false;
            PrintAutomaticMessage = true;
            ReportSelection = PrintServiceReportSelectionType.StartAndStopTime;
        }

        public OutputSettings(IList<IBatch> batches)
            : this()
        {
            Batches = batches;
        }

        public IList<IBatch> Batches { get; private set; }

        public bool ShowPreviewDialog { get; set; }

        public bool PrintAutomaticMessage { get; set; }

        public PrintServiceReportSelectionType ReportSelection { get; set; }
    }
}
