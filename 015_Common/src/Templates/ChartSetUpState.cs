using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    [Serializable]
    public class ChartSetUpState : IChartSetUpState, ISetUpState, ICloneable, ISerializable
    {
        private const byte FDM_VERSION_NUMBER = 4;
        private readonly EventLogger _logger = EventLogger.Instance;

        #region Public methods...

        public ChartSetUpState()
        {
            ShowMultiYAxis = true;
            ShowLegend = true;
            ShowEvents = true;
            ShowBottomButtons = true;
            BackgroundActivated = false; // semANR-491
            Zoom = ZoomDirectionType.None;
            GridLineCount = 10;
            HelpLinePenWidth = 1;
            HelpLineColor = HelpLineColorType.Primary;
            DeviceUpdateRate = DeviceUpdateRateType.None;
            DisplayArea = int.MinValue;   // Default is not to display
            DigitalFontSize = 24;
            HelpLineStyle = 5;
            StepHeight = 1;            
            var values = Enum.GetValues(typeof (DeviceEventCategoryType));
            FilteredDeviceEvents = new List<DeviceEventCategoryType>();
            foreach (DeviceEventCategoryType category in values)
            {
                switch (category)
                {
                    case DeviceEventCategoryType.General:
                    case DeviceEventCategoryType.OperatorDefined:
                    case DeviceEventCategoryType.Setup:
                        break;
                    default:
                        FilteredDeviceEvents.Add(category);
                        break;
                }
            }
            GridPenWidth = 1;
            GridLineStyle = 5;
            GridIntervalType = GridIntervalType.ByValue;
            GridInterval = 1;
        }

        /// <summary>
        /// Constructor for deserialisation
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        public ChartSetUpState(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            ShowMultiYAxis = info.GetBoolean("ShowMultiYAxis");
            ShowLegend = info.GetBoolean("ShowLegend");
            ShowEvents = info.GetBoolean("ShowEvents");
            BackgroundActivated = info.GetBoolean("BackgroundActivated");
            var filteredDevices = (int[]) info.GetValue("FilteredDeviceEvents", typeof(int[]));
            ConvertArrayToCategoryList(filteredDevices); 
            Zoom = (ZoomDirectionType) info.GetValue("Zoom", typeof(ZoomDirectionType));
            HelpLineColor = (HelpLineColorType)info.GetValue("HelpLineColor", typeof(HelpLineColorType));
            HelpLinePenWidth = info.GetInt32("HelpLinePenWidth");
            HelpLineStyle = info.GetInt32("HelpLineStyle");
            StepHeight = info.GetInt32("StepHeight");

            if (version > 0)
            {
                ShowBottomButtons = info.GetBoolean("ShowBottomButtons");
            }

            DisplayArea = int.MinValue;
            GridLineCount = 10;
            DigitalFontSize = 24;
            if (version > 1)
            {
                DeviceUpdateRate = (DeviceUpdateRateType)info.GetValue("DeviceUpdateRate", typeof(DeviceUpdateRateType));
                DisplayArea = info.GetInt32("DisplayArea");
                GridLineCount = info.GetInt32("HelpLineNumber");
                DigitalFontSize = info.GetInt32("DigitalFontSize");
            }
            GridPenWidth = 1;
            GridLineStyle = 5;
            if (version > 2)
            {
                GridPenWidth = info.GetInt32("GridPenWidth");
                GridLineStyle = info.GetInt32("GridLineStyle");
            }
            GridIntervalType = GridIntervalType.ByValue;
            GridInterval = 1;
            if (version > 3)
            {
                GridIntervalType = (GridIntervalType) info.GetValue("GridIntervalType", typeof (GridIntervalType));
                GridInterval = info.GetInt32("GridInterval");
            }
        }

        /// <summary>
        /// Constructor used during desktop / device synchronisation
        /// </summary>
        /// <param name="chartSetUpState">An IChartSetUpState interface here the properties are already set</param>
        protected ChartSetUpState(IChartSetUpState chartSetUpState)
        {
            ShowMultiYAxis = chartSetUpState.ShowMultiYAxis;
            ShowLegend = chartSetUpState.ShowLegend;
            ShowEvents = chartSetUpState.ShowEvents;
            ShowBottomButtons = chartSetUpState.ShowBottomButtons;
            BackgroundActivated = chartSetUpState.BackgroundActivated;
            FilteredDeviceEvents = new List<DeviceEventCategoryType>(chartSetUpState.FilteredDeviceEvents.Count);
            AddFilteredDeviceEvents(chartSetUpState.FilteredDeviceEvents);
            Zoom = chartSetUpState.Zoom;
            HelpLineColor = chartSetUpState.HelpLineColor;
            HelpLinePenWidth = chartSetUpState.HelpLinePenWidth;
            HelpLineStyle = chartSetUpState.HelpLineStyle;
            StepHeight = chartSetUpState.StepHeight;
            DeviceUpdateRate = chartSetUpState.DeviceUpdateRate;
            DisplayArea = chartSetUpState.DisplayArea;
            DigitalFontSize = chartSetUpState.DigitalFontSize;
            GridLineCount = chartSetUpState.GridLineCount;

            GridPenWidth = chartSetUpState.GridPenWidth;
            GridLineStyle = chartSetUpState.GridLineStyle;
            GridIntervalType = chartSetUpState.GridIntervalType;
            GridInterval = chartSetUpState.GridInterval;
        }

        #endregion
        /// <summary>
        /// Bool value to point out if or if not multiple yAxis will be shown.
        /// </summary>
        public bool ShowMultiYAxis { get; set; }

        /// <summary>
        /// Bool value to point out if or if not the CheckedListBox legend will be shown.
        /// </summary>
        public bool ShowLegend { get; set; }

        /// <summary>
        /// Bool value to point out if or if not event lines are shown.
        /// </summary>
        public bool ShowEvents { get; set; }

        /// <summary>
        /// Bool value to point out if or if not the "OK" and the "ZoomOut" Buttons are shown.
        /// </summary>
        public bool ShowBottomButtons { get; set; }

        /// <summary>
        /// If a dashboard should have its background activated by default, this flag is set to true
        /// </summary>
        public bool BackgroundActivated { get; set; }

        /// <summary>
        /// List of event filter configurations, that define if a given defined ilter configuration is selected or not.
        /// Filter configurations might be added or removed from the device settings, so the list representation does
        /// not match the configuration categories actually defined in the setting list any more.
        /// </summary>
        public IList<DeviceEventCategoryType> FilteredDeviceEvents { get; private set; }

        /// <summary>
        /// Adds an event to the set of event to be filtered 
        /// </summary>
        /// <param name="events">An enumeration on events to be added</param>
        public void AddFilteredDeviceEvents(IList<DeviceEventCategoryType> events)
        {
            foreach (DeviceEventCategoryType type in events)
            {
                FilteredDeviceEvents.Add(type);
            }
        }

        /// <summary>
        /// Clears the filtered device events
        /// </summary>
        public void ClearFilteredDeviceEvents()
        {
            FilteredDeviceEvents.Clear();
        }

        /// <summary>
        /// Stores the zoom direction.
        /// </summary>
        public ZoomDirectionType Zoom { get; set; }

        /// <summary>
        /// New style help line color shared by all dashboards
        /// </summary>
        public HelpLineColorType HelpLineColor { get; set; }

        /// <summary>
        /// New style help line pen width displayed in dashboards
        /// </summary>
        public int HelpLinePenWidth { get; set; }

        /// <summary>
        /// New style help line dash style used in dashboards
        /// </summary>
        public int HelpLineStyle { get; set; }

        /// <summary>
        /// Only used for chart dashboards.
        /// </summary>
        public int GridLineCount { get; set; }

        /// <summary>
        /// Step height in pixels of a sequence line
        /// </summary>
        public int StepHeight { get; set; }

        /// <summary>
        /// Deviceupdaterate for live testing
        /// </summary>
        public DeviceUpdateRateType DeviceUpdateRate { get; set; }

        /// <summary>
        /// Display area of chart for all devices excluding Defiant, semANR-188
        /// </summary>
        public int DisplayArea { get; set; }

        /// <summary>
        /// True if the display area lies between 0 and 100.
        /// </summary>
        public bool IsDisplayAreaAvailable
        {
            get { return (0 <= DisplayArea) && (DisplayArea <= 100); }
        }

        /// <summary>
        /// Font size that must be used in this dashboard. Only for Idbl, semANR-199
        /// </summary>
        public int DigitalFontSize { get; set; }

        public int GridPenWidth { get; set; }
        public int GridLineStyle { get; set; }
        public GridIntervalType GridIntervalType { get; set; }
        public int GridInterval { get; set; }

        /// <summary>
        /// Serialize the object - for platform independancy
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(
            SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            info.AddValue("ShowMultiYAxis", ShowMultiYAxis);
            info.AddValue("ShowLegend", ShowLegend);
            info.AddValue("ShowEvents", ShowEvents);
            info.AddValue("BackgroundActivated", BackgroundActivated);
            var array = ConvertCategoryListToArray();
            info.AddValue("FilteredDeviceEvents", array);
            info.AddValue("Zoom", Zoom);
            info.AddValue("HelpLineColor", HelpLineColor);
            info.AddValue("HelpLinePenWidth", HelpLinePenWidth);
            info.AddValue("HelpLineStyle", HelpLineStyle);
            info.AddValue("StepHeight", StepHeight);
            info.AddValue("ShowBottomButtons", ShowBottomButtons);
            info.AddValue("DeviceUpdateRate", DeviceUpdateRate);
            info.AddValue("DigitalFontSize", DigitalFontSize);
            info.AddValue("HelpLineNumber", GridLineCount);
            info.AddValue("DisplayArea", DisplayArea);
            info.AddValue("GridPenWidth", GridPenWidth);
            info.AddValue("GridLineStyle", GridLineStyle);
            info.AddValue("GridIntervalType", GridIntervalType);
            info.AddValue("GridInterval", GridInterval);
        }

        private int[] ConvertCategoryListToArray()
        {
            IList<DeviceEventCategoryType> currentCategories = FilteredDeviceEvents;
            DeviceEventCategoryType[] categoriesAsArray = currentCategories == null ? new DeviceEventCategoryType[0] : new DeviceEventCategoryType[currentCategories.Count];
            if (currentCategories != null)
            {
                currentCategories.CopyTo(categoriesAsArray, 0);
            }
            var asInt = new int[categoriesAsArray.Length];
            for (int i = 0; i < categoriesAsArray.Length; i++)
            {
                asInt[i] = (int)categoriesAsArray[i];
            }
            return asInt;
        }

        private void ConvertArrayToCategoryList(IEnumerable<int> categories)
        {
            var currentCategories = new List<DeviceEventCategoryType>();
            foreach (int iCategory in categories)
            {
                var category = (DeviceEventCategoryType)iCategory;
                if (Enum.IsDefined(typeof (DeviceEventCategoryType), category))
                {
                    currentCategories.Add(category);
                }
                else
                {
                    _logger.Warn("ChartSetupState::ConvertArrayToCategoryList - unknown type " + iCategory);
                }
            }
            FilteredDeviceEvents = currentCategories;
        }

        public object Clone()
        {
            var status = new ChartSetUpState(this);
            return status;
        }
    }
}
