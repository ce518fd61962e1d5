using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.PrintService;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Batch;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;

namespace Jalvirio.Fdm.Common.PrintService
{
    /// <summary>
    /// A document header object for non-streaming visualizations.
    /// </summary>
    internal class DataDocumentHeader : IDocumentHeader
    {
        /// <summary>
        /// The maximum number of batches to print in the header.
        /// </summary>
        private const int MAX_BATCHES_IN_HEADER = 3;

        /// <summary>
        /// The maximum number of periods to print in the header.
        /// </summary>
        private const int MAX_PERIODS_IN_HEADER = 3;

        private readonly ITopologyService _topologyService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataDocumentHeader"/> class.
        /// </summary>
        /// <param name="template">The visualization template.</param>
        /// <param name="batches">The batches that are currently selected.</param>
        /// <param name="timeSlots">The time periods (can be null in case there are batches).</param>
        /// <param name="defaultFont">The default font.</param>
        /// <param name="topologyService">Topology service to use.</param>
        public DataDocumentHeader(IVisualizationTemplate template, IList<BatchTable> batches, IList<IPeriod> timeSlots, Font defaultFont, ITopologyService topologyService)
        {
            _topologyService = topologyService;

            if (batches != null && batches.Count > 0)
            {
                InitializeBatchHeaderText(batches, defaultFont);
            }
            else
            {
                InitializeDefaultHeader(template, timeSlots);
            }
        }

        /// <summary>
        /// Gets the header text.
        /// </summary>
        /// <value>The header text.</value>
        public string HeaderText { get; private set; }

        /// <summary>
        /// Gets the row count.
        /// </summary>
        /// <value>The row count of the header text.</value>
        public int RowCount { get; private set; }

        private void InitializeBatchHeaderText(IList<BatchTable> batches, Font defaultFont)
        {
            int rowCount = 0;
            StringBuilder headerText = new StringBuilder();

            for (int i = 0; i < batches.Count && i < MAX_BATCHES_IN_HEADER; i++)
            {
                BatchTable batch = batches[i];
                BatchBinding batchBinding = batch.BatchBinding;

                rowCount += AddBatchDescriptionLine(headerText, batchBinding, defaultFont);

                headerText.Append(Resources.Visualization.Resources.Str_StartTime);
                headerText.Append(": ");
                headerText.Append(batchBinding.StartDateTime);
                if (!String.IsNullOrEmpty(batchBinding.StartUserName))
                {
                    headerText.Append(", ");
                    headerText.Append(Resources.Visualization.Resources.Str_StartedBy);
                    headerText.Append(": ");
                    headerText.Append(batchBinding.StartUserName);
                }

                // Increase the header height.
                headerText.AppendLine();
                rowCount++;

                headerText.Append(Resources.Visualization.Resources.Str_StopTime);
                headerText.Append(": ");
                headerText.Append(batchBinding.StopDateTime);

                if (!String.IsNullOrEmpty(batchBinding.StopUserName))
                {
                    headerText.Append(", ");
                    headerText.Append(Resources.Visualization.Resources.Str_StoppedBy);
                    headerText.Append(": ");
                    headerText.Append(batchBinding.StopUserName);
                }

                // Increase the header height.
                rowCount++;

                if (i + 1 < MAX_BATCHES_IN_HEADER && i + 1 < batches.Count)
                {
                    headerText.AppendLine();
                    headerText.AppendLine();

                    // Add spacing between the batches.
                    rowCount++;
                }
            }

            HeaderText = headerText.ToString();
            RowCount = rowCount;
        }

        private static int AddBatchDescriptionLine(StringBuilder stringBuilder, BatchBinding batchBinding, Font defaultFont)
        {
            string longDescription =
                String.Format(CultureInfo.InvariantCulture, Resources.Visualization.Resources.Str_BatchHeaderFormatStringLong,
                              batchBinding.DeviceName, batchBinding.Description, batchBinding.BatchName,
                              batchBinding.BatchNumber);

            bool useShortDescription = false;
            using(Font font = new Font(defaultFont.FontFamily, 8.15f))
            {
                Size stringSize = TextRenderer.MeasureText(longDescription, font);
                if(stringSize.Width > 475) // Width of data grid area on a portriat A4 page with 2 cm margins.
                    useShortDescription = true;
            }

            if(useShortDescription)
            {
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0}: {1}",
                                           Resources.Visualization.Resources.Str_Export_Header_DeviceName,
                                           batchBinding.DeviceName);
                stringBuilder.AppendLine();
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture,
                                           Resources.Visualization.Resources.Str_BatchHeaderFormatStringShort,
                                           batchBinding.Description, batchBinding.BatchName, batchBinding.BatchNumber);
                stringBuilder.AppendLine();
                return 2;
            }

            stringBuilder.AppendLine(longDescription);
            return 1;
        }

        private void InitializeDefaultHeader(IVisualizationTemplate template, IList<IPeriod> timeSlots)
        {
            int rowCount = 0;
            StringBuilder headerText = new StringBuilder();

            // Determine the analysis type.
            List<AnalysisType> analysisTypes = new List<AnalysisType>();
            foreach (ITemplateData templateData in template.TemplateData)
            {
                AnalysisType analysisType = templateData.AnalysisType;

                // For 'Event summary' analysis the analysis type is not set in the hierarchy, return value of AnalysisType enum is 'None'
                if (analysisType == AnalysisType.None)
                    analysisType = AnalysisType.EventSummaryReport;

                analysisTypes.Add(analysisType);
            }

            headerText.AppendLine(TranslationHelper.GetReportName(analysisTypes));
            rowCount++;

            // Determine the device names and serial numbers.
            headerText.AppendFormat(CultureInfo.InvariantCulture, "{0}: ", Resources.Visualization.Resources.Str_Export_Header_DeviceName);

            {
                List<string> list = new List<string>();

                for (int i = 0; i < template.TemplateData.Count; i++)
                {
                    StringBuilder stringBuilder = new StringBuilder();

                    ITemplateData templateData = template.TemplateData[i];
                    IDevice device = GetDevice(templateData);

                    stringBuilder.Append(GetPlantNodeName(device));

                    var serialNumber = GetSerialNumber(device);
                    stringBuilder.AppendFormat(" ("+ Resources.PrintService.Resources.Str_SerialNumber + " {0})", serialNumber);

                    if (!list.Contains(stringBuilder.ToString()))
                    {
                        list.Add(stringBuilder.ToString());
                    }
                }

                headerText.AppendLine(string.Join(", ", list.ToArray()));
                rowCount++;
            }

            // Determine the time period string.
            for (int i = 0; i < timeSlots.Count && i < MAX_PERIODS_IN_HEADER; i++)
            {
                IPeriod timeLapse = timeSlots[i];

                headerText.AppendFormat(CultureInfo.InvariantCulture, "{0}: ", Resources.PrintService.Resources.Str_TimeSpan);
                if (timeLapse.Range == PeriodRange.RangeAllDataAvailable)
                {
                    headerText.Append(Resources.SharedUserInterface.Resources.Str_RangeAllDataAvailable);
                    rowCount++;

                    break; //  The 'All data'time span subsumes all other time spans, me must stop here
                }
                else
                {
                    string startTime = DateTimeFormatter.DateTimeFullString(timeLapse.StartTime);
                    string stopTime = DateTimeFormatter.DateTimeFullString(timeLapse.StopTime);
                    headerText.AppendFormat(Resources.Visualization.Resources.Str_XtoYWithoutLinebreak, startTime, stopTime);
                    rowCount++;
                }

                if (i + 1 < timeSlots.Count && i + 1 < MAX_PERIODS_IN_HEADER)
                    headerText.AppendLine();
            }

            // Set the header properties.
            HeaderText = headerText.ToString();
            RowCount = rowCount;
        }

        private IDevice GetDevice(ITemplateData templateData)
        {
            PlantNode deviceNode = new PlantNode();
            deviceNode.DeviceOrConfigurationId = templateData.DeviceDatabaseId;
            deviceNode.PlantNodeType = PlantNodeType.Device;

            return _topologyService.GetDevice(deviceNode);
        }

        /// <summary>
        /// Gets the serial number of the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The serial number as a string.</returns>
        private string GetSerialNumber(IDevice device)
        {
            return device == null ? string.Empty : device.SerialNumber;
        }

        /// <summary>
        /// Gets the name of the plant node in which the device is located.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The name of the plant node in which the device is located.</returns>
        private string GetPlantNodeName(IDevice device)
        {
            if (device != null)
            {
                IPlantNode deviceNode = _topologyService.GetDeviceNode(device);

                return deviceNode == null ? string.Empty : deviceNode.Name;
            }
            return string.Empty;
        }
    }
}
