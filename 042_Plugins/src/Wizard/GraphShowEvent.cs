/*
 * Shows a device's events in an Infragistics grid and lets the user filter, search, select and
 * export them. FilterEvents turns a device/category choice into an EventFilter, and FillGrid
 * rebuilds the columns and rows from the wizard state's event data manager. The grid's
 * InitializeRow handler then styles each row from three hidden or image columns: the
 * additional-hour flag, the data-integrity byte and the status. Selection changes are raised as
 * timestamps through SelectionChanged. A right-click on a row that carries calibration info opens
 * a menu whose item raises ExportEvent for that row's event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.Calibration;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Appearance = Infragistics.Win.Appearance;
using Resources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard {

   /// <summary>
   /// User control that hosts the event grid and its bound UltraDataSource; the column set depends
   /// on the data manager's AdditionalColumns flags and is rebuilt on every fill.
   /// </summary>
   public class GraphShowEvent : UserControl {
      #region Static Fields

      /// <summary>
      /// Above this many events, FillGrid sizes only the timestamp and device-name columns from
      /// measured text instead of auto-resizing every column over all visible rows.
      /// </summary>
      const int MAX_EVENTS_FOR_AUTO_RESIZE = 1000;

      /// <summary>
      /// Background for rows flagged as the additional hour; used by the DeviceEventAdditionalHour
      /// appearances.
      /// </summary>
      static readonly Color ColorYellow = Color.Yellow;
      /// <summary>
      /// Background for cells of rows whose data-integrity value reports an invalid checksum (the
      /// Manipulated appearance).
      /// </summary>
      static readonly Color ColorOrange = Color.Orange;

      /// <summary>
      /// Column keys are shared by the data source, the grid column lookups and the cell lookups in
      /// InitializeRow, so a key must be identical in all three places.
      /// </summary>
      const String TABLE_EVENT_STATUS = "Status";
      const String TABLE_EVENT_DEVICENAME = "DeviceName";
      const String TABLE_EVENT_TIMESTAMP = "TimeStamp";
      const String TABLE_EVENT_USERNAME = "UserName";
      const String TABLE_EVENT_CATEGORY = "Category";
      const String TABLE_EVENT_TEXT = "Text";
      const String TABLE_EVENT_IS_HOUR25 = "IsHour25";
      const String TABLE_EVENT_DATA_INTEGRITY = "DataIntegrity";

      // Rain Water Columns
      const String TABLE_RAIN_WATER_RECORD_START = "RecordStart";
      /// <summary>
      /// Optional columns, present only when the matching AdditionalEventColumns flag is set.
      /// </summary>
      const String TABLE_RAIN_WATER_DURATION = "Duration";
      const String TABLE_RAIN_WATER_MAXIMUM = "Maximum";
      const String TABLE_RAIN_WATER_QUANTITY = "Quantity";

      #endregion

      #region Fields

      /// <summary>
      /// Source of the event data manager, its AdditionalColumns flags and the device capability
      /// flags used for the category header.
      /// </summary>
      readonly VisuWizardState _visuWizardState;
      /// <summary>
      /// Maps a data-source row index to the event at that position when the event has calibration
      /// info. It is cleared and refilled by FillGrid, so keys stay valid only while grid rows keep
      /// data-source order.
      /// </summary>
      readonly Dictionary<Int32, EventBinding2> _calibrationEvents = new Dictionary<Int32, EventBinding2>();

      #endregion

      #region Constructor

      /// <summary>
      /// Designer setup runs first so the grid exists before its layout override is changed.
      /// </summary>
      public GraphShowEvent(VisuWizardState visuWizardState) {
         InitializeComponent();

         _visuWizardState = visuWizardState;
         // Replaces the designer's fixed row sizing so rows can grow for the multi-line text
         // columns.
         m_EventGrid.DisplayLayout.Override.RowSizing = RowSizing.AutoFree;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Builds the columns without loading rows; rows only appear after FilterEvents fills the
      /// grid.
      /// </summary>
      public void Activate() {
         InitializeHeader();
      }

      /// <summary>
      /// Clears any selection, then finds the first row whose timestamp is at or after the given
      /// time. For example, with rows at 10:00, 10:05 and 10:10, searching 10:03 gives row 1, and
      /// searching 10:11 gives -1, so nothing is selected or scrolled.
      /// </summary>
      public void SearchEvent(DateTime timeStamp, Boolean selectRow) {
         m_EventGrid.Selected.Rows.Clear();
         Int32 eventIndex = GetEventIndex(timeStamp);
         if (eventIndex == -1) {
            return;
         }

         // The index comes from the data source but is applied to the grid's rows, which assumes
         // both hold rows in the same order.
         if (selectRow == true && 0 <= eventIndex && eventIndex < m_EventGrid.Rows.Count)
            m_EventGrid.Rows[eventIndex].Selected = true;

         // Scrolling is only attempted when the grid actually shows a vertical scrollbar.
         if (HasVertScrollBar()) {
            m_EventGrid.DisplayLayout.RowScrollRegions[0].ScrollPosition = eventIndex;
         }
      }

      /// <summary>
      /// Looks for a row scrollbar element in the grid's UI element tree and reports whether one
      /// exists.
      /// </summary>
      public Boolean HasVertScrollBar() {
         RowScrollbarUIElement grid = (RowScrollbarUIElement)m_EventGrid.DisplayLayout.UIElement.GetDescendant(typeof(RowScrollbarUIElement));
         return (!(ReferenceEquals(grid, null)));
      }

      /// <summary>
      /// Used, if the user wants a special event filter
      /// </summary>
      /// <param name="e"></param>
      public void FilterEvents(DeviceEventsFilterEventArgs e) {
         // The filter arguments are required; a null argument is rejected before any grid change.
         if (ReferenceEquals(e, null)) {
            throw (new ArgumentNullException("e"));
         }
         EventFilter filter = new EventFilter();

         // The localized "All" entry means no device restriction, expressed as a null device name.
         if (e.DeviceName == Resources.Str_All) {
            filter.DeviceName = null;
         } else {
            filter.DeviceName = e.DeviceName;
         }

         // For categories, the "All" entry turns category filtering off. Any other entry is
         // matched against the translated name of every category enum value, so every value
         // sharing that name is included. If no value matches, an empty range is added.
         if (e.CategoryName == Resources.Str_All) {
            filter.IgnoreCategories = true;
         } else {
            Array values = Enum.GetValues(typeof(DeviceEventCategoryType));
            List<DeviceEventCategoryType> categories = new List<DeviceEventCategoryType>();
            foreach (DeviceEventCategoryType value in values) {
               if (TranslationHelper.GetDeviceEventCategoryName(value) == e.CategoryName) {

                  categories.Add(value);
               }
            }
            filter.AddRange(categories);
         }
         // Reloads the grid with only the events that pass the filter.
         FillGrid(filter);
      }

      #region Misc

      /// <summary>
      /// The row handler is detached while columns are cleared and re-added, because it reads cells
      /// by column key and would fail on rows seen before the columns exist. Removing it before
      /// adding it again also keeps a single subscription alongside the one made in
      /// InitializeComponent.
      /// </summary>
      void InitializeHeader() {
         m_EventGrid.InitializeRow -= OnEventGridInitializeRow;

         InitializeDataSourceColumns();
         InitializeGridColumns();

         m_EventGrid.InitializeRow += OnEventGridInitializeRow;
      }

      /// <summary>
      /// Nothing is collected when no one listens to SelectionChanged.
      /// </summary>
      void OnEventGridAfterSelectChange(object sender, AfterSelectChangeEventArgs e) {
         if (ReferenceEquals(SelectionChanged, null)) {
            return;
         }

         IList<DateTime> timestampCollection = new List<DateTime>((Int32)m_EventGrid.Selected.Rows.Count);
         IList<IPeriod> graphPeriodCollection = new List<IPeriod>((Int32)m_EventGrid.Selected.Rows.Count);

         SelectedRowsCollection rows = m_EventGrid.Selected.Rows;

         // Collects the timestamp of each selected row in the order of the selected-rows
         // collection.
         foreach (UltraGridRow row in rows) {
            timestampCollection.Add((DateTime) row.Cells[TABLE_EVENT_TIMESTAMP].Value);
         }

         SelectionChanged(this, new EventsSelectionChangedEventArgs(timestampCollection, graphPeriodCollection));
      }

      /// <summary>
      /// Registers the named appearances that InitializeRow looks up by name. The collection is
      /// cleared first so a repeated layout initialization does not add the same names twice.
      /// </summary>
      void OnEventGridInitializeLayout(object sender, InitializeLayoutEventArgs e) {
         e.Layout.Appearances.Clear();

         Appearance deviceEventAppearance = e.Layout.Appearances.Add("DeviceEvent");
         deviceEventAppearance.ImageBackground = Properties.Resources.DeviceEvent;

         Appearance deviceEventAdditionalHourImageAppearance = e.Layout.Appearances.Add("DeviceEventAdditionalHourImage");
         deviceEventAdditionalHourImageAppearance.ImageBackground = Properties.Resources.DeviceEvent;
         deviceEventAdditionalHourImageAppearance.BackColor = ColorYellow;

         Appearance deviceEventAdditionalHourAppearance = e.Layout.Appearances.Add("DeviceEventAdditionalHour");
         deviceEventAdditionalHourAppearance.BackColor = ColorYellow;

         Appearance userCommentAppearance = e.Layout.Appearances.Add("UserComment");
         userCommentAppearance.ImageBackground = Properties.Resources.comment;

         Appearance manipulated = e.Layout.Appearances.Add("Manipulated");
         manipulated.BackColor = ColorOrange;
      }

      /// <summary>
      /// Styles a row in three passes. First the status image: 0 for device events, 1 for user
      /// comments. Then the additional-hour styling, which overrides the status cell and colors
      /// every visible data column. Last the manipulated styling, which overrides the appearance of
      /// data cells and appends to their tooltips.
      /// </summary>
      void OnEventGridInitializeRow(object sender, InitializeRowEventArgs e) {
         //set image depending on status
         Int32 status = (Int32)e.Row.GetCellValue(TABLE_EVENT_STATUS);

         if (status == 0) {
            UltraGridCell statusCell = e.Row.Cells[TABLE_EVENT_STATUS];
            statusCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEvent"];
            statusCell.ToolTipText = Resources.Str_Export_DeviceEvent;
         } else if (status == 1) {
            UltraGridCell statusCell = e.Row.Cells[TABLE_EVENT_STATUS];
            statusCell.Appearance = m_EventGrid.DisplayLayout.Appearances["UserComment"];
            statusCell.ToolTipText = Resources.Str_Export_UserComment;
         }

         // For additional-hour rows, the status cell gets the image-plus-yellow appearance and a
         // combined tooltip, and each visible data column gets the yellow appearance. Optional
         // columns are touched only when their flag is set, because their cells do not exist
         // otherwise.
         Boolean isHour25 = (Boolean)e.Row.GetCellValue(TABLE_EVENT_IS_HOUR25);
         if (isHour25) {
            UltraGridCell statusCell = e.Row.Cells[TABLE_EVENT_STATUS];
            statusCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHourImage"];
            statusCell.ToolTipText = String.Format(CultureInfo.InvariantCulture, "{0}, {1}", Resources.Str_Export_DeviceEvent, Resources.Str_AdditionalHour);

            UltraGridCell timestampCell = e.Row.Cells[TABLE_EVENT_TIMESTAMP];
            timestampCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHour"];
            timestampCell.ToolTipText = Resources.Str_AdditionalHour;

            UltraGridCell deviceNameCell = e.Row.Cells[TABLE_EVENT_DEVICENAME];
            deviceNameCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHour"];
            deviceNameCell.ToolTipText = Resources.Str_AdditionalHour;

            // The flags read here must be the same ones FillGrid used when building the columns,
            // or a cell lookup below would miss.
            AdditionalEventColumns additionalEventColumns = _visuWizardState.EventDataManager.AdditionalColumns;

            if ((additionalEventColumns & AdditionalEventColumns.UserInformation) == AdditionalEventColumns.UserInformation) {
               UltraGridCell userNameCell = e.Row.Cells[TABLE_EVENT_USERNAME];
               userNameCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHour"];
               userNameCell.ToolTipText = Resources.Str_AdditionalHour;
            }

            UltraGridCell categoryCell = e.Row.Cells[TABLE_EVENT_CATEGORY];
            categoryCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHour"];
            categoryCell.ToolTipText = Resources.Str_AdditionalHour;

            UltraGridCell textCell = e.Row.Cells[TABLE_EVENT_TEXT];
            textCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHour"];
            textCell.ToolTipText = Resources.Str_AdditionalHour;

            if ((additionalEventColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime) {
               UltraGridCell userNameCell = e.Row.Cells[TABLE_RAIN_WATER_RECORD_START];
               userNameCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHour"];
               userNameCell.ToolTipText = Resources.Str_AdditionalHour;
            }

            if ((additionalEventColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration) {
               UltraGridCell userNameCell = e.Row.Cells[TABLE_RAIN_WATER_DURATION];
               userNameCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHour"];
               userNameCell.ToolTipText = Resources.Str_AdditionalHour;
            }

            if ((additionalEventColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue) {
               UltraGridCell userNameCell = e.Row.Cells[TABLE_RAIN_WATER_MAXIMUM];
               userNameCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHour"];
               userNameCell.ToolTipText = Resources.Str_AdditionalHour;
            }

            if ((additionalEventColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity) {
               UltraGridCell userNameCell = e.Row.Cells[TABLE_RAIN_WATER_QUANTITY];
               userNameCell.Appearance = m_EventGrid.DisplayLayout.Appearances["DeviceEventAdditionalHour"];
               userNameCell.ToolTipText = Resources.Str_AdditionalHour;
            }
         }

         //Data Info

         DataIntegrityType dataIntegrity = (DataIntegrityType)(Byte)e.Row.GetCellValue(TABLE_EVENT_DATA_INTEGRITY);
         // Starting at index 3 relies on InitializeDataSourceColumns adding IsHour25,
         // DataIntegrity and Status as the first three columns. If the cell already has a tooltip,
         // such as the additional-hour text, the manipulated note is appended after a comma.
         if (dataIntegrity.IsChecksumInvalid()) {
            Int32 numberOfCells = e.Row.Cells.Count;
            // skip is hour 25, data integrity and status
            for (int i = 3; i < numberOfCells; i++) {
               UltraGridCell cell = (UltraGridCell)e.Row.Cells[i];
               
               cell.Appearance = m_EventGrid.DisplayLayout.Appearances["Manipulated"];
               cell.ToolTipText = string.IsNullOrEmpty(cell.ToolTipText) 
                                     ? Resources.Str_ManipulatedData
                                     : string.Concat(cell.ToolTipText, ", ", Resources.Str_ManipulatedData);
            }
         }
      }

      /// <summary>
      /// Only right-clicks are handled. The click point is hit-tested to a cell, and the menu
      /// appears only over rows recorded in _calibrationEvents.
      /// </summary>
      void OnEventGridMouseUp(object sender, MouseEventArgs e) {
         if (e.Button != MouseButtons.Right) {
            return;
         }

         Point gridPoint = new Point(e.X, e.Y);
         UIElement uiElement = m_EventGrid.DisplayLayout.UIElement.ElementFromPoint(gridPoint);
         if (uiElement == null) {
            return;
         }

         UltraGridCell cell = uiElement.GetContext(typeof(UltraGridCell)) as UltraGridCell;
         if (cell == null || !_calibrationEvents.ContainsKey(cell.Row.Index)) {
            return;
         }

         // After the menu is shown, the clicked row becomes the only selection, because the menu
         // handler reads the first selected row.
         _contextMenuStrip.Show(m_EventGrid, gridPoint);
         m_EventGrid.Selected.Rows.Clear();
         cell.Row.Selected = true;
      }

      /// <summary>
      /// Exports the first selected row's event, but only if that row index is a recorded
      /// calibration event; otherwise the click does nothing.
      /// </summary>
      void SaveCalibrationCertificateMenuItemOnClick(object sender, EventArgs e) {
         if (m_EventGrid.Selected.Rows.Count <= 0) {
            return;
         }

         UltraGridRow selectedRow = m_EventGrid.Selected.Rows[0];
         EventBinding2 calibrationEvent;
         if (_calibrationEvents.TryGetValue(selectedRow.Index, out calibrationEvent)) {
            OnExportEvent(new SelfCalibrationEventArgs(calibrationEvent));
         }
      }

      /// <summary>
      /// Replaces the designer's fixed menu text with the localized resource when the control
      /// loads.
      /// </summary>
      void GraphShowEventOnLoad(object sender, EventArgs e) {
         _saveCalibrationCertificateMenuItem.Text = Resources.GraphShowEvent_SaveCalibrationCertificate;
      }

      #endregion

      #endregion

      #region Events

      /// <summary>
      /// Raised with the timestamps of the selected rows whenever the grid selection changes.
      /// </summary>
      public event EventHandler<EventsSelectionChangedEventArgs> SelectionChanged;

      #region ExportEvent

      /// <summary>
      /// Raised with the calibration event chosen from the context menu.
      /// </summary>
      public event EventHandler<SelfCalibrationEventArgs> ExportEvent;

      /// <summary>
      /// The handler is copied to a local first, so a handler removed between the null check and
      /// the call cannot lead to a call through null.
      /// </summary>
      protected virtual void OnExportEvent(SelfCalibrationEventArgs e) {
         EventHandler<SelfCalibrationEventArgs> exportEvent = ExportEvent;
         if (exportEvent != null) {
            exportEvent(this, e);
         }
      }

      #endregion

      #endregion

      #region Private

      /// <summary>
      /// Header text for the category column. Logbook plus event support gives the combined title,
      /// and logbook support alone gives the logbook title. In every other case the plain category
      /// title is used.
      /// </summary>
      string GetCategoryTitle() {
         if (_visuWizardState.DevicesSupportLogbooks == true) {
            if (_visuWizardState.DevicesSupportEvents == true) {
               return Resources.Str_Export_Header_CategoryAndLogbook;
            } else {
               return Resources.Str_Export_Header_Logbook;
            }
         }
         return Resources.Str_Export_Header_Category;
      }

      /// <summary>
      /// A null filter loads all events; otherwise the data manager applies the filter. Columns are
      /// rebuilt on every fill, because the AdditionalColumns flags decide which columns exist. The
      /// whole reload runs between BeginUpdate and EndUpdate so the grid does not repaint once for
      /// each added row.
      /// </summary>
      void FillGrid(EventFilter filter) {
         EventDataManager2 dataManager = _visuWizardState.EventDataManager;

         IList<EventBinding2> events;
         if (ReferenceEquals(filter, null)) {
            events = dataManager.AllEvents;
         } else {
            events = dataManager.ApplyFilter(filter);
         }

         m_EventGrid.BeginUpdate();
         InitializeHeader();
         _dataSource.Rows.Clear();
         // Calibration row indexes are rebuilt in step with the rows, so stale indexes from an
         // earlier fill are discarded here.
         _calibrationEvents.Clear();

         Int32 index = 0;
         foreach (EventBinding2 eventItem in events) {
            // The base of 7 counts the fixed columns: IsHour25, DataIntegrity, Status, TimeStamp,
            // DeviceName, Category and Text. Each set optional flag adds one, so all four
            // rain-water flags plus user information give 12.
            Int32 columnSize = 7;
            if ((dataManager.AdditionalColumns & AdditionalEventColumns.UserInformation) == AdditionalEventColumns.UserInformation) {
               ++columnSize;
            }
            if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime) {
               ++columnSize;
            }
            if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration) {
               ++columnSize;
            }
            if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue) {
               ++columnSize;
            }
            if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity) {
               ++columnSize;
            }

            // Values are written positionally and must follow exactly the column order of
            // InitializeDataSourceColumns.
            Object[] columnValues = new Object[columnSize];

            int i = 0;
            columnValues[i++] = eventItem.TimeStamp.IsAdditionalHour;
            columnValues[i++] = (Byte)eventItem.DataIntegrity;

            // value for category
            columnValues[i++] = ((eventItem.Category == DeviceEventCategoryType.UserComment) ? 1 : 0);
            // end of category flag value

            columnValues[i++] = eventItem.TimeStamp.TimeStamp;
            // A null user name is stored as an empty string when the user column is present.
            columnValues[i++] = eventItem.DeviceName;

            if ((dataManager.AdditionalColumns & AdditionalEventColumns.UserInformation) == AdditionalEventColumns.UserInformation) {
               columnValues[i++] = eventItem.UserName ?? String.Empty;
            }

            // The category is stored as its translated display name, the same text FilterEvents
            // compares against.
            columnValues[i++] = TranslationHelper.GetDeviceEventCategoryName(eventItem.Category);
            columnValues[i++] = eventItem.Text;

            // Each rain-water column gets a formatted string, or an empty string when the event
            // has no rain-water info or that value is not available. This keeps the value count
            // equal to the column count.
            IAdditionalEventInfo additionalEventInfo = eventItem.RainWaterInformation;
            // Rain-Water

            if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime) {
               if (!ReferenceEquals(additionalEventInfo, null) && additionalEventInfo.IsStartTimeAvailable) {
                  columnValues[i++] = DateTimeFormatter.DateTimeFullString(additionalEventInfo.StartTime);
               } else {
                  columnValues[i++] = String.Empty;
               }
            }
            if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration) {
               if (!ReferenceEquals(additionalEventInfo, null) && additionalEventInfo.IsDurationAvailable) {
                  columnValues[i++] = DateTimeFormatter.OperationalHoursString(additionalEventInfo.Duration, TimeFormatTypes.HoursMinutesLeadingZeros);
               } else {
                  columnValues[i++] = String.Empty;
               }
            }
            if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue) {
               if (!ReferenceEquals(additionalEventInfo, null) && additionalEventInfo.IsHighValueAvailable) {
                  columnValues[i++] = ColumnFormatter.FormatMeasurement(additionalEventInfo.HighValue,
                                                                 additionalEventInfo.HighValueDimension,
                                                                 additionalEventInfo.Precision);
               } else {
                  columnValues[i++] = String.Empty;
               }
            }
            if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity) {
               if (!ReferenceEquals(additionalEventInfo, null) && additionalEventInfo.IsAmountAvailable) {
                  Double value = additionalEventInfo.Amount;
                  // This is the last possible column, so the index is not advanced after it.
                  columnValues[i] = ColumnFormatter.FormatMeasurement(value, additionalEventInfo.AmountDimension,
                                                                 additionalEventInfo.Precision);
               } else {
                  columnValues[i] = String.Empty;
               }
            }

            // Adds the row from the value array in one call; the argument order follows the
            // UltraDataSource Rows.Add overload used here.
            _dataSource.Rows.Add(false, columnValues, true);

            // Only events carrying calibration info are recorded, keyed by their position, which
            // is also their row index.
            if (!ReferenceEquals(eventItem.CalibrationInfo, null)) {
               _calibrationEvents.Add(index, eventItem);
            }

            ++index;
         }
         m_EventGrid.EndUpdate();

         // For small lists the grid auto-sizes every column from the header and visible cells. For
         // larger lists only two columns are sized. The timestamp column is sized from the first
         // and last timestamps, which assumes the list is ordered by time. The device-name column
         // is sized from the first event's name or its header, whichever is wider.
         if (events.Count <= MAX_EVENTS_FOR_AUTO_RESIZE) {
            m_EventGrid.DisplayLayout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows, AutoResizeColumnWidthOptions.IncludeHeader | AutoResizeColumnWidthOptions.IncludeCells);
         } else {
            IPeriod period = new Period(events[0].TimeStamp.TimeStamp, events[events.Count - 1].TimeStamp.TimeStamp);
            Int32 newWidth = CalculateOptimalTimestampColumnWidth(period);
            m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_TIMESTAMP].Width = newWidth;

            newWidth = Math.Max(CalculateTextColumnWidth(events[0].DeviceName), CalculateTextColumnWidth(Resources.Str_Export_Header_DeviceName));
            m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_DEVICENAME].Width = newWidth;
         }
      }

      /// <summary>
      /// Rebuilds the data-source schema from scratch. The fixed columns come first, with the
      /// optional user and rain-water columns inserted at the positions FillGrid expects.
      /// </summary>
      void InitializeDataSourceColumns() {
         EventDataManager2 dataManager = _visuWizardState.EventDataManager;
         UltraDataColumnsCollection dataSourceColumns = _dataSource.Band.Columns;

         dataSourceColumns.Clear();

         // Additional Hour
         dataSourceColumns.Add(TABLE_EVENT_IS_HOUR25, typeof(Boolean));

         // DataIntegrity
         dataSourceColumns.Add(TABLE_EVENT_DATA_INTEGRITY, typeof(Byte));

         // Status
         dataSourceColumns.Add(TABLE_EVENT_STATUS, typeof(Int32));

         // TimeStamp
         dataSourceColumns.Add(TABLE_EVENT_TIMESTAMP, typeof(DateTime));

         // DeviceName
         dataSourceColumns.Add(TABLE_EVENT_DEVICENAME, typeof(String));

         // UserName
         if ((dataManager.AdditionalColumns & AdditionalEventColumns.UserInformation) == AdditionalEventColumns.UserInformation) {
            dataSourceColumns.Add(TABLE_EVENT_USERNAME, typeof(String));
         }

         // Category
         dataSourceColumns.Add(TABLE_EVENT_CATEGORY, typeof(String));

         // Text
         dataSourceColumns.Add(TABLE_EVENT_TEXT, typeof(String));

         // Rain-Water

         if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime) {
            dataSourceColumns.Add(TABLE_RAIN_WATER_RECORD_START, typeof(String));
         }
         if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration) {
            dataSourceColumns.Add(TABLE_RAIN_WATER_DURATION, typeof(String));
         }
         if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue) {
            dataSourceColumns.Add(TABLE_RAIN_WATER_MAXIMUM, typeof(String));
         }
         if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity) {
            dataSourceColumns.Add(TABLE_RAIN_WATER_QUANTITY, typeof(String));
         }
      }


      /// <summary>
      /// Configures the grid columns that the data-source schema produced. IsHour25 and
      /// DataIntegrity stay hidden because they only drive styling. The others get captions, fixed
      /// visible positions from 0 to 9 and row-select clicking, and missing optional columns leave
      /// gaps in the positions.
      /// </summary>
      void InitializeGridColumns() {
         EventDataManager2 dataManager = _visuWizardState.EventDataManager;

         UltraGridColumn column;

         // Additional Hour
         column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_IS_HOUR25];
         column.Hidden = true;

         // DataIntegrity
         column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_DATA_INTEGRITY];
         column.Hidden = true;

         // Status
         column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_STATUS];
         // The status column shows an image from the row appearance, so its caption stays the raw
         // key and its width is fixed at 50.
         column.Header.Caption = TABLE_EVENT_STATUS;
         column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Image;
         column.Header.VisiblePosition = 0;
         column.Width = 50;
         column.CellClickAction = CellClickAction.RowSelect;

         // TimeStamp
         column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_TIMESTAMP];
         column.Header.Caption = Resources.Str_Export_Header_TimeStamp;
         column.Header.VisiblePosition = 1;
         column.CellClickAction = CellClickAction.RowSelect;
         // Timestamps stay DateTime values in the data source and are shown with the shared full
         // timestamp format.
         column.Format = DateTimeFormatter.FullTimestampFormat;
         column.FormatInfo = DateTimeFormatter.CreateFormatProvider(DateTimeFormatter.FullTimestampFormat);
         column.CellActivation = Activation.NoEdit;

         // DeviceName
         column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_DEVICENAME];
         column.Header.Caption = Resources.Str_Export_Header_DeviceName;
         column.Header.VisiblePosition = 2;
         column.CellClickAction = CellClickAction.RowSelect;

         // UserName
         if ((dataManager.AdditionalColumns & AdditionalEventColumns.UserInformation) == AdditionalEventColumns.UserInformation) {
            column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_USERNAME];
            column.Header.Caption = Resources.Str_Export_Header_UserName;
            column.Header.VisiblePosition = 3;
            column.CellClickAction = CellClickAction.RowSelect;
         }

         // Category
         column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_CATEGORY];
         // The caption depends on the device capability flags; see GetCategoryTitle.
         column.Header.Caption = GetCategoryTitle();
         column.Header.VisiblePosition = 4;
         column.CellClickAction = CellClickAction.RowSelect;

         // Text
         column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_EVENT_TEXT];
         column.Header.VisiblePosition = 5;
         column.Header.Caption = Resources.Str_Export_Header_Text;
         column.CellMultiLine = DefaultableBoolean.True;
         column.CellClickAction = CellClickAction.RowSelect;

         // Rain-Water

         if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime) {
            // The record-start values are already formatted strings from FillGrid, so the format
            // set here has no DateTime to act on.
            column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_RAIN_WATER_RECORD_START];
            column.Header.Caption = Resources.Str_Export_Header_RecordStart;
            column.Header.VisiblePosition = 6;
            column.CellClickAction = CellClickAction.RowSelect;
            column.Format = DateTimeFormatter.FullTimestampFormat;
            column.FormatInfo = DateTimeFormatter.CreateFormatProvider(DateTimeFormatter.FullTimestampFormat);
            column.CellActivation = Activation.NoEdit;
         }

         if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration) {
            column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_RAIN_WATER_DURATION];
            column.Header.VisiblePosition = 7;
            column.Header.Caption = Resources.Str_Export_Header_Duration;
            column.CellMultiLine = DefaultableBoolean.True;
            column.CellClickAction = CellClickAction.RowSelect;
         }

         if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue) {
            column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_RAIN_WATER_MAXIMUM];
            column.Header.VisiblePosition = 8;
            column.Header.Caption = Resources.Str_Export_Header_Maximum;
            column.CellMultiLine = DefaultableBoolean.True;
            column.CellClickAction = CellClickAction.RowSelect;
         }

         if ((dataManager.AdditionalColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity) {
            column = m_EventGrid.DisplayLayout.Bands[0].Columns[TABLE_RAIN_WATER_QUANTITY];
            column.Header.VisiblePosition = 9;
            column.Header.Caption = Resources.Str_Export_Header_Quantity;
            column.CellMultiLine = DefaultableBoolean.True;
            column.CellClickAction = CellClickAction.RowSelect;
         }
      }

      /// <summary>
      /// Linear scan for the first row whose timestamp is at or after the requested time. An empty
      /// grid gives -1, and a time later than the last row gives -1 without scanning. That early
      /// exit treats the last row as the latest, so rows are expected in ascending time order.
      /// </summary>
      Int32 GetEventIndex(DateTime timeStamp) {
         Int32 rows = _dataSource.Rows.Count;

         // handle empty grid
         if (rows == 0) {
            return -1;
         }

         // early outs
         DateTime last = (DateTime)_dataSource.Rows[rows - 1].GetCellValue(TABLE_EVENT_TIMESTAMP);
         if (timeStamp.Ticks > last.Ticks) {
            return -1;
         }

         // search from beginning
         for (int indexCounter = 0; indexCounter < rows; indexCounter++) {
            DateTime nextTimeStamp = (DateTime)_dataSource.Rows[indexCounter].GetCellValue(TABLE_EVENT_TIMESTAMP);
            if (timeStamp.Ticks <= nextTimeStamp.Ticks && timeStamp.Ticks <= nextTimeStamp.Ticks) {
               return indexCounter;
            }
         }
         return -1;
      }

      /// <summary>
      /// Width that fits the longer of the two formatted period ends in 8.25 pt Microsoft Sans
      /// Serif, plus 6 pixels of padding, with a minimum of 100. A null period gives 170. For
      /// example, a measured width of 130 gives 136, while 80 gives 100.
      /// </summary>
      static Int32 CalculateOptimalTimestampColumnWidth(IPeriod period) {
         if (period == null) {
            return 170;
         }
         Int32 width = 0;
         using (Font fnt = new Font("Microsoft Sans Serif", 8.25f)) {
            String start = DateTimeFormatter.DateTimeFullString(period.StartTime);
            Size textMetrics = TextRenderer.MeasureText(start, fnt);
            if (width < textMetrics.Width)
               width = textMetrics.Width;

            String end = DateTimeFormatter.DateTimeFullString(period.StopTime);
            textMetrics = TextRenderer.MeasureText(end, fnt);
            if (width < textMetrics.Width)
               width = textMetrics.Width;
         }
         width = Math.Max(width + 6, 100);
         return width;
      }

      /// <summary>
      /// Measured width of the text plus 8 pixels of padding, with a minimum of 100; for example,
      /// 150 gives 158 and 40 gives 100.
      /// </summary>
      static Int32 CalculateTextColumnWidth(String text) {
         Int32 width = 0;
         using (Font fnt = new Font("Microsoft Sans Serif", 8.25f)) {
            Size textMetrics = TextRenderer.MeasureText(text, fnt);
            if (width < textMetrics.Width)
               width = textMetrics.Width;
         }
         width = Math.Max(width + 8, 100);
         return width;
      }

      #endregion

      #region Methods: Dispose & InitializeComponent

      /// <summary>
      /// Detaches the grid handlers wired in InitializeComponent and disposes the component
      /// container. That container owns the data source and the context menu, which were created
      /// with it.
      /// </summary>
      protected override void Dispose(Boolean disposing) {
         if (disposing) {
            m_EventGrid.InitializeLayout -= OnEventGridInitializeLayout;
            m_EventGrid.InitializeRow -= OnEventGridInitializeRow;
            m_EventGrid.AfterSelectChange -= OnEventGridAfterSelectChange;
            m_EventGrid.MouseUp -= OnEventGridMouseUp;
            if (!ReferenceEquals(components, null)) {
               components.Dispose();
            }
            Controls.Clear();
         }
         base.Dispose(disposing);
      }

      #region Designer generated code

      /// <summary>
      /// Designer setup: binds the grid to the data source and sets its base appearance and
      /// single-band, no-add, no-delete behavior. It also makes the data source read-only and
      /// attaches the grid, menu and load handlers.
      /// </summary>
      void InitializeComponent() {
         components = new Container();

         Appearance appearance = new Appearance();
         Appearance appearance2 = new Appearance();
         Appearance appearance3 = new Appearance();
         Appearance appearance4 = new Appearance();

         m_EventGrid = new UltraGrid();
         _dataSource = new UltraDataSource(components);
         _contextMenuStrip = new ContextMenuStrip(components);
         _saveCalibrationCertificateMenuItem = new ToolStripMenuItem();
         ((System.ComponentModel.ISupportInitialize)(m_EventGrid)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(_dataSource)).BeginInit();
         _contextMenuStrip.SuspendLayout();
         SuspendLayout();

         m_EventGrid.DataSource = _dataSource;

         appearance.BackColor = Color.White;
         appearance.BackColor2 = Color.FromArgb(191, 215, 255);
         appearance.BorderColor = SystemColors.InactiveCaption;
         m_EventGrid.DisplayLayout.Appearance = appearance;
         m_EventGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
         m_EventGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
         m_EventGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
         m_EventGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
         m_EventGrid.DisplayLayout.MaxColScrollRegions = 1;
         m_EventGrid.DisplayLayout.MaxRowScrollRegions = 1;
         m_EventGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
         m_EventGrid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Synchronized;
         m_EventGrid.DisplayLayout.Override.AllowColSwapping = AllowColSwapping.NotAllowed;
         m_EventGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
         m_EventGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
         m_EventGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
         m_EventGrid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
         m_EventGrid.DisplayLayout.Override.CellPadding = 0;
         appearance2.TextHAlignAsString = "Left";
         m_EventGrid.DisplayLayout.Override.HeaderAppearance = appearance2;
         m_EventGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.Select;
         m_EventGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
         appearance3.BackColor = SystemColors.Window;
         appearance3.BorderColor = Color.Silver;
         m_EventGrid.DisplayLayout.Override.RowAppearance = appearance3;
         m_EventGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
         m_EventGrid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
         m_EventGrid.DisplayLayout.Override.SelectTypeCell = SelectType.Single;
         m_EventGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
         m_EventGrid.DisplayLayout.Override.SelectTypeRow = SelectType.SingleAutoDrag;
         appearance4.BackColor = SystemColors.ControlLight;
         m_EventGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance4;
         m_EventGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToLastItem;
         m_EventGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
         m_EventGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
         m_EventGrid.Dock = DockStyle.Fill;
         m_EventGrid.Location = new Point(0, 0);
         m_EventGrid.Name = "m_EventGrid";
         m_EventGrid.Size = new Size(800, 114);
         m_EventGrid.TabIndex = 3;
         m_EventGrid.TabStop = false;
         m_EventGrid.InitializeLayout += OnEventGridInitializeLayout;
         m_EventGrid.InitializeRow += OnEventGridInitializeRow;
         m_EventGrid.AfterSelectChange += OnEventGridAfterSelectChange;
         m_EventGrid.MouseUp += OnEventGridMouseUp;

         _dataSource.AllowAdd = false;
         _dataSource.AllowDelete = false;
         _dataSource.ReadOnly = true;

         _contextMenuStrip.Items.AddRange(new ToolStripItem[] {
         _saveCalibrationCertificateMenuItem});
         _contextMenuStrip.Name = "_contextMenuStrip";
         _contextMenuStrip.Size = new Size(217, 26);

         _saveCalibrationCertificateMenuItem.Name = "_saveCalibrationCertificateMenuItem";
         _saveCalibrationCertificateMenuItem.Size = new Size(216, 22);
         _saveCalibrationCertificateMenuItem.Text = "Save Calibration Certificate";
         _saveCalibrationCertificateMenuItem.Click += SaveCalibrationCertificateMenuItemOnClick;

         Controls.Add(m_EventGrid);
         Name = "GraphShowEvent";
         Size = new Size(800, 114);
         Load += GraphShowEventOnLoad;
         ((System.ComponentModel.ISupportInitialize)(m_EventGrid)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(_dataSource)).EndInit();
         _contextMenuStrip.ResumeLayout(false);
         ResumeLayout(false);
      }

      #endregion

      #endregion

      #region Fields

      /// <summary>
      /// Owns the components created with it (the data source and context menu) and is disposed in
      /// Dispose.
      /// </summary>
      IContainer components;
      UltraGrid m_EventGrid;
      /// <summary>
      /// Bound to the grid. Its schema is rebuilt by InitializeDataSourceColumns, and its rows are
      /// replaced by FillGrid.
      /// </summary>
      UltraDataSource _dataSource;
      /// <summary>
      /// Shown by the right-click handler only over calibration rows.
      /// </summary>
      ContextMenuStrip _contextMenuStrip;
      ToolStripMenuItem _saveCalibrationCertificateMenuItem;

      #endregion
   }

}
