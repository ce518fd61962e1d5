using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.PrintService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.LiveDataInterfaces;

namespace Jalvirio.Fdm.Common.PrintService
{
    /// <summary>
    /// The live data document header is mainly used for printing live views. In turn the document header provides
    /// the necessary strings and row count information that is required for printing live views on multiple pages.
    /// </summary>
    public class LiveDataDocumentHeader : IDocumentHeader
    {
        /// <summary>
        /// Instantiate a new live data document header.
        /// </summary>
        /// <param name="topologyService">The current topology service instance.</param>
        /// <param name="visualizationTemplate">The visualization template that contains data for live views.</param>
        public LiveDataDocumentHeader(ITopologyService topologyService, ILiveViewTemplate visualizationTemplate)
        {
            if (visualizationTemplate == null)
            {
                throw new ArgumentNullException("visualizationTemplate");
            }

            int rowCount = 0;
            StringBuilder headerText = new StringBuilder();

            string headerTitle = String.Empty;
            switch (visualizationTemplate.LiveViewType)
            {
                case LiveViewType.LineChart:
                    headerTitle = Resources.Visualization.Resources.Str_LiveViewTitle_Curves;
                    break;
                case LiveViewType.Bargraph:
                    headerTitle = Resources.Visualization.Resources.Str_LiveViewTitle_Bargraph;
                    break;
                case LiveViewType.DigitalGauge:
                    headerTitle = Resources.Visualization.Resources.Str_LiveViewTitle_Digital;
                    break;
            }
            headerText.AppendLine(headerTitle);
            rowCount++;

            // Determine the device names and serial numbers.
            headerText.AppendFormat(CultureInfo.InvariantCulture, "{0}: ", Resources.Visualization.Resources.Str_Export_Header_DeviceName);
            List<long> devicesDone = new List<long>();
            string deviceString = String.Empty;
            foreach (ILiveChannelSelection selectedLiveChannel in visualizationTemplate.SelectedLiveChannels)
            {
                ILiveDevice device = selectedLiveChannel.LiveChannel.Device;

                if (!devicesDone.Contains(device.DatabaseId))
                {
                    devicesDone.Add(device.DatabaseId);
                    
                    string deviceName = topologyService.GetDeviceName(device);
                    deviceString += string.Format("{0} ({1}),", deviceName, device.SerialNumber);
                }
            }
            headerText.Append(deviceString.Length > 0 && deviceString.LastIndexOf(Convert.ToChar(',')) == deviceString.Length - 1 ? deviceString.Substring(0, deviceString.Length - 1) : deviceString);
            headerText.AppendLine();
            rowCount++;

            // Determine the time period string.
            headerText.AppendFormat(CultureInfo.InvariantCulture, "{0}: ", Resources.PrintService.Resources.Str_TimeSpan);
            {
                string startTime = DateTimeFormatter.DateTimeFullString(visualizationTemplate.TemplateData.Period.StartTime);
                {
                    string stopTime = DateTimeFormatter.DateTimeFullString(visualizationTemplate.TemplateData.Period.StopTime);
                    headerText.AppendFormat(Resources.Visualization.Resources.Str_XtoYWithoutLinebreak, startTime, stopTime);
                    rowCount++;

                    // Set the header properties.
                    HeaderText = headerText.ToString();
                    RowCount = rowCount;
                }
            }
        }

        /// <summary>
        /// Gets the static header text of the live data document header.
        /// </summary>
        public string HeaderText { get; private set; }

        /// <summary>
        /// Gets the row count of the live data document header.
        /// </summary>
        public int RowCount { get; private set; }
    }
}
