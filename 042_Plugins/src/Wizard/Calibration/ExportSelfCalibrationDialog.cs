/*
 * Lets the user tick which self-calibration events to export and returns them as
 * SelfCalibrationEvent values. The constructor keeps only events that carry calibration info, one
 * row each in a private list. The grid reads that list through the data source:
 * InitializeRowsCollection supplies the row count and CellDataRequested supplies each cell value
 * on demand. Checkbox edits come back through CellDataUpdated, which stores the flag and re-checks
 * whether Save is enabled. After the dialog closes with OK, the caller reads SelectedCalibrations,
 * which is built from those flags.
 */
namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.Calibration
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.BusinessEntities.Linq;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.PrintService;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
    using Jalvirio.Fdm.Plugin.Visualization.Properties;

    using BusinessEntitiesResources = global::Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;
    using DataManagementResources = global::Jalvirio.Fdm.Common.Resources.DataManagement.Resources;
    using SharedUserInterfaceResources = global::Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
    using VisualizationResources = global::Jalvirio.Fdm.Common.Resources.Visualization.Resources;

    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;

    public partial class ExportSelfCalibrationDialog : Form
    {
        /// <summary>
        /// Column keys used by both the grid columns and the data-source columns in the designer
        /// code, and by every handler below; they must stay in step.
        /// </summary>
        private const string COLUMNID_SELECT = "SELECT";
        private const string COLUMNID_TIMESTAMP = "TIMESTAMP";
        private const string COLUMNID_TEXT = "TEXT";
        private const string COLUMNID_SERIALNUMBER = "SERIALNUMBER";

        /// <summary>
        /// Handlers look rows up by e.Row.Index, so data-source row i is always element i of this
        /// list.
        /// </summary>
        private readonly List<SelfCalibrationEventRow> _events;

        public ExportSelfCalibrationDialog(EventDataManager2 eventDataManager)
        {
            _events = GetSelfCalibrationEvents(eventDataManager);

            this.InitializeComponent();
            // Must follow InitializeComponent, because _saveButton only exists after that call;
            // since no row starts selected, Save starts disabled.
            this.UpdateSaveButtonEnabledState();
        }

        public IList<SelfCalibrationEvent> SelectedCalibrations
        {
            get
            {
                // Rebuilt on every read, in the order of _events rather than the grid's displayed
                // sort order.
                return _events.Where(e => e.IsSelected).Select(SelfCalibrationEvent).ToList();
            }
        }

        /// <summary>
        /// Copies the timestamp, calibration info and configuration database id out of the bound
        /// event.
        /// </summary>
        private static SelfCalibrationEvent SelfCalibrationEvent(SelfCalibrationEventRow eventRow)
        {
            EventBinding2 eventBinding = eventRow.Event;
            return new SelfCalibrationEvent(
                eventBinding.TimeStamp.TimeStamp,
                eventBinding.CalibrationInfo,
                eventBinding.ConfigurationDatabaseId);
        }

        /// <summary>
        /// Drops events without CalibrationInfo, so CellDataRequested can read info.SerialNumber
        /// without a null check.
        /// </summary>
        private static List<SelfCalibrationEventRow> GetSelfCalibrationEvents(EventDataManager2 eventDataManager)
        {
            return
                (from calibrationEvent in eventDataManager.AllEvents
                    where calibrationEvent.CalibrationInfo != null
                    select new SelfCalibrationEventRow(calibrationEvent)).ToList();
        }

        /// <summary>
        /// Replaces the designer's literal texts with localized resource strings once the form
        /// loads.
        /// </summary>
        private void ExportSelfCalibrationDialogOnLoad(object sender, EventArgs e)
        {
            this.Text = VisualizationResources.SaveSelfCalibrationDialogTitle;
            this._saveButton.Text = SharedUserInterfaceResources.Str_Save;
            this._cancelButton.Text = SharedUserInterfaceResources.Str_Cancel;
            this._selectAllButton.Text = DataManagementResources.Str_SelectAll;
            this._unselectAllButton.Text = DataManagementResources.Str_UnselectAll;
        }

        /// <summary>
        /// For the checkbox column only, ending edit mode commits the toggled value right away, and
        /// the next row becomes active.
        /// </summary>
        private void CertificateGridOnCellChange(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == COLUMNID_SELECT)
            {
                _certificateGrid.PerformAction(UltraGridAction.ExitEditMode);
                _certificateGrid.PerformAction(UltraGridAction.ActivateNextRow);
            }
        }

        /// <summary>
        /// Only the select column edits on click; the other columns select the whole row, which
        /// together with their ReadOnly data columns keeps them uneditable. The select and
        /// serial-number columns are pinned to one width by equal Width, MinWidth and MaxWidth.
        /// </summary>
        private void CertificateGridOnInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridColumn selectColumn = e.Layout.Bands[0].Columns[COLUMNID_SELECT];
            selectColumn.Header.Caption = string.Empty;
            selectColumn.CellClickAction = CellClickAction.Edit;
            selectColumn.Width = 30;
            selectColumn.MinWidth = 30;
            selectColumn.MaxWidth = 30;
            selectColumn.CellClickAction = CellClickAction.Edit;

            UltraGridColumn timeStampColumn = e.Layout.Bands[0].Columns[COLUMNID_TIMESTAMP];
            timeStampColumn.Format = DateTimeFormatter.FullTimestampFormat;
            timeStampColumn.FormatInfo = DateTimeFormatter.RunningCulture;
            timeStampColumn.CellClickAction = CellClickAction.RowSelect;
            timeStampColumn.Header.Caption = VisualizationResources.Str_Export_Header_TimeStamp;
            timeStampColumn.Width = 140;
            timeStampColumn.MinWidth = 140;
            timeStampColumn.MaxWidth = 140;
            timeStampColumn.SortIndicator = SortIndicator.Ascending;

            UltraGridColumn textColumn = e.Layout.Bands[0].Columns[COLUMNID_TEXT];
            textColumn.CellClickAction = CellClickAction.RowSelect;
            textColumn.Header.Caption = VisualizationResources.ExportSelfCalibrationDialog_ColumnCaptionText;

            UltraGridColumn serialNumberColumn = e.Layout.Bands[0].Columns[COLUMNID_SERIALNUMBER];
            serialNumberColumn.CellClickAction = CellClickAction.RowSelect;
            serialNumberColumn.Header.Caption = BusinessEntitiesResources.Str_SelfCalibration_SerialNumber;
            serialNumberColumn.Width = 120;
            serialNumberColumn.MinWidth = 120;
            serialNumberColumn.MaxWidth = 120;
        }

        private void EventsDataSourceOnInitializeRowsCollection(object sender, InitializeRowsCollectionEventArgs e)
        {
            // Only the count is given here; values are fetched per cell in CellDataRequested, so
            // an empty list gives an empty grid.
            e.Rows.SetCount(_events.Count);
        }

        private void EventsDataSourceOnCellDataRequested(object sender, CellDataRequestedEventArgs e)
        {
            // A grid sort does not change this index, because it is the data-source row index, not
            // the display position.
            SelfCalibrationEventRow row = _events[e.Row.Index];

            IAdditionalCalibrationInfo info = row.Event.CalibrationInfo;

            switch (e.Column.Key)
            {
                case COLUMNID_SELECT:
                    e.Data = row.IsSelected;
                    break;
                case COLUMNID_TIMESTAMP:
                    e.Data = row.Event.TimeStamp.TimeStamp;
                    break;
                case COLUMNID_TEXT:
                    // For example, device "D1" with short text "Calibrated" shows as "D1:
                    // Calibrated".
                    e.Data = row.Event.DeviceName + ": " + row.Event.ShortText;
                    break;
                case COLUMNID_SERIALNUMBER:
                    e.Data = info.SerialNumber;
                    break;
            }
        }

        private void EventsDataSourceOnCellDataUpdated(object sender, CellDataUpdatedEventArgs e)
        {
            SelfCalibrationEventRow row = _events[e.Row.Index];

            // The other columns are read-only in the designer code, so only the checkbox column
            // reaches this handler with a change.
            if (e.Column.Key == COLUMNID_SELECT)
            {
                row.IsSelected = (bool)e.NewValue;
                this.UpdateSaveButtonEnabledState();
            }
        }

        private void SelectAllButtonOnClick(object sender, EventArgs e)
        {
            // Each assignment writes through to the data source, so CellDataUpdated updates
            // IsSelected and the Save state row by row.
            foreach (UltraGridRow row in _certificateGrid.Rows)
            {
                row.Cells[COLUMNID_SELECT].Value = true;
            }
        }

        private void UnselectAllButtonOnClick(object sender, EventArgs e)
        {
            foreach (UltraGridRow row in _certificateGrid.Rows)
            {
                row.Cells[COLUMNID_SELECT].Value = false;
            }
        }

        private void SaveButtonOnClick(object sender, EventArgs e)
        {
            // Setting OK before closing is what tells the caller to read SelectedCalibrations;
            // Cancel relies on the button's own DialogResult.
            this.DialogResult = DialogResult.OK;

            Close();
        }

        private void UpdateSaveButtonEnabledState()
        {
            // Save is enabled when at least one row is selected; an empty or fully unselected list
            // leaves it disabled.
            SelfCalibrationEventRow firstSelectedRow = _events.FirstOrDefault(e => e.IsSelected);
            _saveButton.Enabled = firstSelectedRow != null;
        }

        /// <summary>
        /// Pairs a bound event with the user's checkbox state, which starts false.
        /// </summary>
        private class SelfCalibrationEventRow
        {
            public SelfCalibrationEventRow(EventBinding2 eventBinding)
            {
                this.Event = eventBinding;
            }

            public EventBinding2 Event { get; private set; }

            public bool IsSelected { get; set; }
        }
    }

}
