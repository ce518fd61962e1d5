namespace Jalvirio.Fdm.Common.PrintService.ProgramLogbook
{
    /// <summary>
    /// Saves the ProgramLogbook report items for one device.
    /// </summary>
    internal class ProgramLogbookReport
    {
        /// <summary>
        /// Stores the report items.
        /// </summary>
        private readonly System.Collections.Generic.SortedList<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IProgramLogbook, ProgramLogbookReportItem> _report;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramLogbookReport"/> class.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        internal ProgramLogbookReport(string deviceName)
        {
            Tag = deviceName;
            _report = new System.Collections.Generic.SortedList<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IProgramLogbook, ProgramLogbookReportItem>(new ProgramLogbookComparer());
        }

        /// <summary>
        /// Adds the report item.
        /// </summary>
        /// <param name="programLogbook">The ProgramLogbook entry.</param>
        /// <param name="textBlock">The text block.</param>
        internal void AddReportItem(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IProgramLogbook programLogbook, System.Collections.Generic.List<string> textBlock)
        {
            _report.Add(programLogbook, new ProgramLogbookReportItem(programLogbook.ProgramBlock, textBlock));
        }

        /// <summary>
        /// Adds the report item.
        /// </summary>
        /// <param name="programLogbook">The ProgramLogbook entry.</param>
        /// <param name="sampleEvent">The sample event.</param>
        internal void AddReportItem(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IProgramLogbook programLogbook, Jalvirio.Fdm.Common.Interfaces.TemplateService.IDataTable sampleEvent)
        {
            _report.Add(programLogbook, new ProgramLogbookReportItem(programLogbook.ProgramBlock, sampleEvent));
        }

        /// <summary>
        /// Gets the device name.
        /// </summary>
        internal string Tag { get; private set; }

        /// <summary>
        /// Gets the report items.
        /// </summary>
        internal System.Collections.Generic.IList<ProgramLogbookReportItem> ReportItems
        {
            get
            {
                return _report.Values;
            }
        }

        /// <summary>
        /// Gets the name of the program.
        /// </summary>
        internal string ProgramName
        {
            get
            {
                foreach (ProgramLogbookReportItem pli in ReportItems)
                {
                    if (pli.ProgramBlock != null)
                    {
                        Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.IProgBasicConfigurationBlock basic = pli.ProgramBlock as Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.IProgBasicConfigurationBlock;
                        if (basic != null)
                        {
                            return basic.ProgramName;
                        }

                        Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.IProgStandardConfigurationBlock junk = pli.ProgramBlock as Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.IProgStandardConfigurationBlock;
                        if (junk != null)
                        {
                            return junk.ProgramName;
                        }

                        Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.IProgStopBlock stop = pli.ProgramBlock as Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.IProgStopBlock;
                        if (stop != null)
                        {
                            return stop.ProgramName;
                        }
                    }
                }

                return string.Empty;
            }
        }
    }
}
