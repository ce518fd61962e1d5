/*
 * Holds one row of a program logbook report. It pairs a program block with either lines of text or
 * a single sample event table, and nothing can change once it is built.
 */
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.PrintService.ProgramLogbook
{
    internal class ProgramLogbookReportItem
    {
        /// <summary>
        /// Leaves SampleEvent null. The list is kept by reference, not copied.
        /// </summary>
        internal ProgramLogbookReportItem(IProgramBlock programBlock, List<string> textBlock)
        {
            TextBlock = textBlock;
            ProgramBlock = programBlock;
        }

        internal ProgramLogbookReportItem(IProgramBlock programBlock, IDataTable sampleEvent)
        {
            SampleEvent = sampleEvent;
            ProgramBlock = programBlock;
        }

        internal IProgramBlock ProgramBlock { get; private set; }

        internal List<string> TextBlock { get; private set; }

        internal IDataTable SampleEvent { get; private set; }
    }
}
