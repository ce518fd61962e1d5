using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    /// <summary>
    /// Allows the user to select one or more timeslots.
    /// </summary>
    public partial class SelectTimeSlots : UserControl
    {
        /// <summary>
        /// Number of timeslots that the user can select at most.
        /// </summary>
        private const int MaxTimeslotNumber = 3;

        /// <summary>
        /// The currently valid database service.
        /// </summary>
        private IDatabaseService m_databaseService;

        /// <summary>
        /// Collection of the configurations the period should refer to.
        /// </summary>
        private System.Collections.ObjectModel.Collection<ConfigurationSelection> m_configurations;

        /// <summary>
        /// Report type which is about to be analysed.
        /// </summary>
        private AnalysisType m_reportType;

        private bool m_isMultiTimeSlotsAllowed;

        private readonly BindingList<TimeScale> m_timeScales = new BindingList<TimeScale>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTimeSlots"/> class.
        /// </summary>
        public SelectTimeSlots()
        {
            InitializeComponent();
            m_SelectedTimeSlots.DataSource = m_timeScales;
            m_SelectedTimeSlots.DisplayLayout.Bands[0].Columns["Description"].Header.Caption = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_TimeScale;
            m_SelectedTimeSlots.DisplayLayout.Bands[0].Columns["From"].Header.Caption = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_From;
            m_SelectedTimeSlots.DisplayLayout.Bands[0].Columns["To"].Header.Caption = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_To;
            AutoScrollMinSize = Size;
        }

        /// <summary>
        /// Initialises the timeslot selection control.
        /// </summary>
        /// <param name="databaseService">Currently valid database service.</param>
        /// <param name="configurations">Collection of the configurations the period should refer to.</param>
        /// <param name="timeSlots">The list of timeslots that the user should be able to select.</param>
        /// <param name="reportType">The type of report that is about to be generated. Depending on this parameter some
        /// timeslot-selections may be invalid.</param>
        /// <param name="isMultiTimeSlotsAllowed">if set to <c>true</c> if there user should be able to choose multiple timeslots.</param>
        public void Init(IDatabaseService databaseService, System.Collections.ObjectModel.Collection<ConfigurationSelection> configurations, IList<IPeriod> timeSlots, AnalysisType reportType, bool isMultiTimeSlotsAllowed)
        {
            if (timeSlots == null)
            {
                throw new ArgumentNullException("timeSlots");
            }

            m_databaseService = databaseService;
            m_configurations = configurations;
            m_reportType = reportType;
            m_isMultiTimeSlotsAllowed = isMultiTimeSlotsAllowed;

            m_compare.Visible = isMultiTimeSlotsAllowed;
            m_compare.Checked = false;

            m_add.Visible = false;
            m_remove.Visible = false;

            m_timeScales.Clear();
            m_SelectedTimeSlots.Visible = false;
            m_remove.Enabled = false;

            foreach (IPeriod timeSlot in timeSlots)
            {
                AddPeriod(timeSlot);
            }

            UpdateButtonsAndState();
            InitializePeriodSelector();
        }

        /// <summary>
        /// Handles clicks on the 'add' button.
        /// Adds the currently selected timeslot to the selected-timeslots list.
        /// </summary>
        private void OnButtonAddClick(object sender, EventArgs e)
        {
            AddPeriod(m_PeriodSelector.Period);
        }

        /// <summary>
        /// Handles clicks on the 'remove' button.
        /// Removes the currently selected timeslot from the selected-timeslots list.
        /// </summary>
        private void OnButtonRemoveClick(object sender, EventArgs e)
        {
            if (m_SelectedTimeSlots.Selected.Rows.Count <= 0)
            {
                return;
            }

            int selectedIndex = m_SelectedTimeSlots.Selected.Rows[0].Index;

            m_timeScales.RemoveAt(m_SelectedTimeSlots.Selected.Rows[0].Index);
            if (selectedIndex >= m_SelectedTimeSlots.Rows.Count)
            {
                selectedIndex = m_SelectedTimeSlots.Rows.Count - 1;
            }

            if (selectedIndex >= 0)
            {
                m_SelectedTimeSlots.Rows[selectedIndex].Selected = true;
            }

            UpdateButtonsAndState();
        }

        private void OnPeriodSelectorRangeChanged(object sender, RangeChangedEventArgs e)
        {
            UpdateButtonsAndState();
        }

        /// <summary>
        /// Called when the 'compare' check box is checked or unchecked.
        /// </summary>
        private void OnCompareCheckedChanged(object sender, EventArgs e)
        {
            bool visible = m_compare.Checked;
            m_add.Visible = visible;
            m_remove.Visible = visible;
            m_timeScales.Clear();
            UpdateButtonsAndState();
        }

        /// <summary>
        /// Adds the <see cref="IPeriod"/> to the internal (time scale) list if and only if there is no equal element in this list already and there are less than 3 elements in this list.
        /// </summary>
        /// <param name="period">The period.</param>
        private void AddPeriod(IPeriod period)
        {
            if (IsPeriodInList(period) || m_timeScales.Count >= MaxTimeslotNumber)
            {
                return;
            }

            if (!m_SelectedTimeSlots.Visible)
            {
                m_SelectedTimeSlots.Visible = true;
            }

            TimeScale item = new TimeScale(period);
            m_timeScales.Add(item);
            UpdateButtonsAndState();
        }

        private bool IsPeriodInList(IPeriod period)
        {
            foreach (TimeScale item in m_timeScales)
            {
                if (item.Period.Range == period.Range && item.Period.StartTime == period.StartTime && item.Period.StopTime == period.StopTime)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the state of the buttons.
        /// </summary>
        private void UpdateButtonsAndState()
        {
            if (!m_isMultiTimeSlotsAllowed)
            {
                IsValid = m_PeriodSelector.IsValid;
                m_add.Enabled = false;
                m_add.Visible = false;
                m_remove.Enabled = false;
                m_remove.Visible = false;
                m_SelectedTimeSlots.Visible = false;
                m_PeriodSelector.Locked = false;
                return;
            }

            PeriodRange range = m_PeriodSelector.Period.Range;
            if (range == PeriodRange.ALL || range == PeriodRange.HistorySinceLast || !m_PeriodSelector.IsValid)
            {
                m_add.Enabled = false;
                IsValid = (m_timeScales.Count != 0) || m_PeriodSelector.IsValid;
                return;
            }

            switch (m_timeScales.Count)
            {
                case 0:
                    m_add.Enabled = true;
                    m_remove.Enabled = false;
                    m_SelectedTimeSlots.Visible = false;
                    m_PeriodSelector.Locked = false;

                    IsValid = m_PeriodSelector.IsValid;
                    break;

                case MaxTimeslotNumber:
                    m_add.Enabled = false;
                    m_remove.Enabled = true;
                    IsValid = true;
                    break;

                default:
                    bool alreadyInList = m_timeScales.Contains(new TimeScale(m_PeriodSelector.Period));
                    m_add.Enabled = !alreadyInList;
                    m_remove.Enabled = true;
                    m_PeriodSelector.Locked = true;
                    IsValid = true;
                    break;
            }
        }

        /// <summary>
        /// Initializes the period selector.
        /// </summary>
        private void InitializePeriodSelector()
        {
            if (!m_databaseService.IsDatabaseLayerAvailable)
            {
                return;
            }

            IPeriod period = null;
            m_PeriodSelector.MinStartTime = null;
            m_PeriodSelector.MaxStopTime = null;

            try
            {
                var tester = new AvailableDataTester(m_databaseService, m_configurations, m_reportType);
                if (m_reportType == AnalysisType.Instantaneous)
                {
                    period = tester.LongestMeasurementPeriod;
                }
                else
                {
                    period = tester.LongestReportPeriod;
                }
            }
            catch (DatabaseException exception)
            {
                ExceptionDialog.Show(this, exception);
            }

            if (period != null)
            {
                period.Range = m_PeriodSelector.Period.Range == PeriodRange.ALL ? PeriodRange.ALL : PeriodRange.HistorySinceLast;
                m_PeriodSelector.Period = period;
                m_PeriodSelector.MinStartTime = period.StartTime;
                m_PeriodSelector.MaxStopTime = period.StopTime;
            }

            PeriodRange minRange = PeriodRange.ALL;
            switch (m_reportType)
            {
                case AnalysisType.YearReport:
                    minRange = PeriodRange.History1Year;
                    break;

                case AnalysisType.MonthReport:
                    minRange = PeriodRange.History3Months;
                    break;

                case AnalysisType.WeekReport:
                    minRange = PeriodRange.History1Month;
                    break;

                case AnalysisType.DayReport:
                    minRange = PeriodRange.History1Week;
                    break;

                case AnalysisType.ShiftReport:
                case AnalysisType.ShiftReportByWorkingShift:
                case AnalysisType.HourReport:
                case AnalysisType.HalfHourReport:
                case AnalysisType.QuarterHourReport:
                case AnalysisType.TenMinutesReport:
                case AnalysisType.MinuteReport:
                    minRange = PeriodRange.History2Days;
                    break;

                case AnalysisType.YearComparison:
                    minRange = PeriodRange.History2Years;
                    break;

                case AnalysisType.MonthComparison:
                    minRange = PeriodRange.History6Months;
                    break;

                case AnalysisType.WeekComparison:
                    minRange = PeriodRange.History2Months;
                    break;

                case AnalysisType.ShiftComparison:
                case AnalysisType.ShiftComparisonByWorkingShift:
                    minRange = PeriodRange.History4Days;
                    break;

                case AnalysisType.DayComparison:
                    minRange = PeriodRange.History2Weeks;
                    break;

                case AnalysisType.HourComparison:
                    minRange = PeriodRange.History1Day;
                    break;

                case AnalysisType.QuarterHourComparison:
                    minRange = PeriodRange.History12Hours;
                    break;
            }

            if (minRange != PeriodRange.ALL)
            {
                m_PeriodSelector.MinRange = minRange;
            }
            else
            {
                m_PeriodSelector.MinRange = null;
            }
        }

        /// <summary>
        /// Occurs, when the state of the selection changed.
        /// </summary>
        public event EventHandler<EventArgs> IsValidChanged;

        private bool _isValid;

        /// <summary>
        /// Sets or gets a value indicating if the currently selected timeslots is valid and can be used by commands.
        /// </summary>
        /// <value>
        ///   <c>true</c> if currently selected timeslots is valid and can be used by commands; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get
            {
                return _isValid;
            }

            private set
            {
                if (_isValid != value)
                {
                    _isValid = value;
                    OnIsValidChanged();
                }
            }
        }

        /// <summary>
        /// Returns the selected timeslots.
        /// </summary>
        /// <value>The time slots.</value>
        public IList<IPeriod> TimeScales
        {
            get
            {
                IList<IPeriod> periods = new List<IPeriod>();

                if (m_timeScales.Count == 0)
                {
                    periods.Add(m_PeriodSelector.Period);
                }
                else
                {
                    foreach (TimeScale timeScale in m_timeScales)
                    {
                        periods.Add(timeScale.Period);
                    }
                }

                return periods;
            }
        }

        /// <summary>
        /// Raises the <see cref="IsValidChanged"/> event.
        /// </summary>
        protected virtual void OnIsValidChanged()
        {
            var handler = IsValidChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_PeriodSelector.RangeChanged -= OnPeriodSelectorRangeChanged;

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private class TimeScale
        {
            public TimeScale(IPeriod period)
            {
                Period = period;
            }

            [Browsable(true)]
            public string Description
            {
                get
                {
                    return PeriodDescription.GetPeriodDescription(Period.Range);
                }
            }

            [Browsable(true)]
            public string From
            {
                get
                {
                    return Jalvirio.Fdm.Common.BusinessEntities.Helper.DateTimeFormatter.DateTimeFullString(Period.StartTime);
                }
            }

            [Browsable(true)]
            public string To
            {
                get
                {
                    return Jalvirio.Fdm.Common.BusinessEntities.Helper.DateTimeFormatter.DateTimeFullString(Period.StopTime);
                }
            }

            public override bool Equals(object other)
            {
                if (ReferenceEquals(null, other)) return false;
                if (ReferenceEquals(this, other)) return true;
                var item = other as TimeScale;
                if (item == null) return false;
                return Period.Equals(item.Period);
            }

            public override int GetHashCode()
            {
                return Period == null ? 0 : Period.GetHashCode();
            }

            [Browsable(false)]
            public IPeriod Period { get; private set; }
        }
    }
}
