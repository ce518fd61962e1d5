/*
 * A Windows Forms control that lets the user pick a time period through a range combo and two
 * timestamp editors (from and to). The constructor chooses a list of fixed durations by display
 * type, and UpdateRangeCombo builds the combo from that list, minus entries shorter than MinRange.
 * A change in the combo or in either editor goes through a handler that is blocked by the shared
 * _handleEvents flag while the control sets values itself. For a fixed duration, the handler
 * recomputes the other endpoint, checks both endpoints against MinStartTime and MaxStopTime by
 * setting warning icons, and then raises RangeChanged. The nested Duration class turns a
 * PeriodRange into calendar amounts, which are used for date arithmetic, ordering and matching
 * combo items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Resources.Properties;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector
{
	public partial class PeriodSelector : UserControl
    {
        /// <summary>
        /// Re-entry guard. Each handler returns early while this is false, and sets it to false
        /// itself before writing to the combo or the editors. Without it, changing the To editor
        /// from inside the From handler would start the To handler, which would change From again.
        /// </summary>
        private bool _handleEvents;
        /// <summary>
        /// Backs Locked. Only the range combo is disabled. The two date editors keep their own
        /// enabled state.
        /// </summary>
        private bool _isLocked;
        /// <summary>
        /// Shortest fixed duration the combo offers. Null means no filtering.
        /// </summary>
        private PeriodRange? _minRange;
        /// <summary>
        /// Fixed durations the combo may offer, listed from longest to shortest. The combo shows
        /// them in this order. The list is filled once in the constructor.
        /// </summary>
        private readonly IList<Duration> _timeScales;

        /// <summary>
        /// Uses the full NormalPeriod list of durations.
        /// </summary>
        public PeriodSelector()
            : this(PeriodSelectorDisplayType.NormalPeriod)
		{
		}

        public PeriodSelector(PeriodSelectorDisplayType displayType)
		{
			InitializeComponent();

            _groupBox.Text = Common.Resources.SharedUserInterface.Resources.PeriodSelectorGroupBoxText;
            _rangeLabel.Text = Common.Resources.SharedUserInterface.Resources.PeriodSelectorRangeText;
            _fromLabel.Text = Common.Resources.SharedUserInterface.Resources.PeriodSelectorFromText;
            m_FromDate.CalendarTodayLabel = Common.Resources.SharedUserInterface.Resources.PeriodSelector_Today;
            _toLabel.Text = Common.Resources.SharedUserInterface.Resources.PeriodSelectorToText;
            m_ToDate.CalendarTodayLabel = Common.Resources.SharedUserInterface.Resources.PeriodSelector_Today;
            
            
            // Keeps the handlers inactive while the editors get their first values.
            _handleEvents = false;
            
            m_FromDate.CultureInfo = DateTimeFormatter.RunningCulture;
            m_ToDate.CultureInfo = DateTimeFormatter.RunningCulture;
            
            m_FromDate.CustomFormat = DateTimeFormatter.FullTimestampFormat;
            m_ToDate.CustomFormat = DateTimeFormatter.FullTimestampFormat;
            // The default period is the month ending at today's midnight. For example, 15 March
            // 14:20 gives To = 15 March 00:00 and From = 15 February 00:00.
            DateTime now = DateTime.Now;            
            DateTime currentDate = new DateTime(now.Year, now.Month, now.Day);

            m_ToDate.Value = currentDate;
            m_FromDate.Value = currentDate.AddMonths(-1);


            _timeScales = new List<Duration>();

            // VaryingPeriod leaves the list empty, so the combo offers only the two non-fixed
            // entries (until now and other).
            switch (displayType)
            {
                case PeriodSelectorDisplayType.NormalPeriod:
                    _timeScales.Add(new Duration(PeriodRange.Range1Year));

                    _timeScales.Add(new Duration(PeriodRange.Range6Months));
                    _timeScales.Add(new Duration(PeriodRange.Range3Months));
                    _timeScales.Add(new Duration(PeriodRange.Range1Month));

                    _timeScales.Add(new Duration(PeriodRange.Range3Weeks));
                    _timeScales.Add(new Duration(PeriodRange.Range2Weeks));
                    _timeScales.Add(new Duration(PeriodRange.Range1Week));

                    _timeScales.Add(new Duration(PeriodRange.Range6Days));
                    _timeScales.Add(new Duration(PeriodRange.Range5Days));
                    _timeScales.Add(new Duration(PeriodRange.Range4Days));
                    _timeScales.Add(new Duration(PeriodRange.Range3Days));
                    _timeScales.Add(new Duration(PeriodRange.Range2Days));
                    _timeScales.Add(new Duration(PeriodRange.Range1Day));

                    _timeScales.Add(new Duration(PeriodRange.Range16Hours));
                    _timeScales.Add(new Duration(PeriodRange.Range12Hours));
                    _timeScales.Add(new Duration(PeriodRange.Range8Hours));
                    _timeScales.Add(new Duration(PeriodRange.Range6Hours));
                    _timeScales.Add(new Duration(PeriodRange.Range4Hours));
                    _timeScales.Add(new Duration(PeriodRange.Range2Hours));
                    _timeScales.Add(new Duration(PeriodRange.Range1Hour));

                    _timeScales.Add(new Duration(PeriodRange.Range30Minutes));
                    _timeScales.Add(new Duration(PeriodRange.Range15Minutes));
                    break;
                case PeriodSelectorDisplayType.SmallPeriod:
                    _timeScales.Add(new Duration(PeriodRange.Range3Months));
                    _timeScales.Add(new Duration(PeriodRange.Range1Month));
                    _timeScales.Add(new Duration(PeriodRange.Range3Weeks));
                    break;
                case PeriodSelectorDisplayType.VaryingPeriod:
                    break;
            }

            // UpdateRangeCombo sets _handleEvents back to true before it selects Until_now. If
            // that selection raises the combo's change event, OnRangeSelectionChanged already runs
            // here during construction.
            UpdateRangeCombo();            

            _handleEvents = true;
		}

        /// <summary>
        /// Rebuilds the combo. The two non-fixed entries always come first, followed by each time
        /// scale that is not shorter than MinRange. The previous selection is kept if an equal
        /// Duration is still offered. Otherwise the selection falls back to Until_now.
        /// </summary>
        private void UpdateRangeCombo()
        {
            _handleEvents = false;

            m_Range.BeginUpdate();

            // Read before Items.Clear, because clearing the items loses the selection.
            Duration oldDuration = null;
            if (m_Range.SelectedItem != null)
            {
                oldDuration = (Duration)m_Range.SelectedItem.DataValue;
            }

            m_Range.Items.Clear();

            Duration untilNow = new Duration(PeriodRange.Until_now);
            Duration fixedTimeRange = new Duration(PeriodRange.Other);

            m_Range.Items.Add(untilNow);
            m_Range.Items.Add(fixedTimeRange);

            // Example: MinRange = Range1Day. CompareTo keeps 1 year through 1 day, because each
            // compares as larger than or equal to 1 day. It drops 16 hours and all shorter
            // entries. If MinRange is Until_now or Other, every fixed entry compares as smaller,
            // so only the two non-fixed entries remain.
            bool filtered = false;
            Duration minRange = untilNow;
            if (MinRange.HasValue == true)
            {
                minRange = new Duration(MinRange.Value);
                filtered = true;
            }

            foreach (Duration zoom in _timeScales)
            {
                if (filtered == false || zoom.CompareTo(minRange) >= 0)
                {
                    m_Range.Items.Add(zoom);
                }
            }

            m_Range.EndUpdate();

            // Events are turned on again before Value is set. If setting Value raises the
            // selection event, the handler can then apply the restored range to the editors.
            _handleEvents = true;

            Duration selectedRange = untilNow;
            if (oldDuration != null)
            {
                // The loop has no break, but Equals matches on Range and each entry has its own
                // Range, so at most one item matches. If the old entry was filtered out, Until_now
                // stays selected.
                foreach (Infragistics.Win.ValueListItem item in m_Range.Items)
                {
                    if (oldDuration.Equals(item.DataValue))
                    {
                        selectedRange = (Duration)item.DataValue;
                    }
                }
            }
            m_Range.Value = selectedRange;
        }

        #region Public Properties and Methods

        /// <summary>
        /// Raised after a combo or editor change has been processed. The arguments carry a validity
        /// flag, and the Period is passed only when the selection is valid (null otherwise).
        /// </summary>
        public event EventHandler<RangeChangedEventArgs> RangeChanged;

        /// <summary>
        /// Allowed bounds for both timestamps. The range checks run only when both bounds are set.
        /// When Other or Until_now is chosen, the editors are also set to these bounds.
        /// </summary>
        public DateTime? MinStartTime { get; set; }
        public DateTime? MaxStopTime { get; set; }

        /// <summary>
        /// Setting this rebuilds the combo at once. The current selection survives if it is still
        /// offered.
        /// </summary>
        public PeriodRange? MinRange
        {
            get { return _minRange; }
            set
            {
                _minRange = value;

                UpdateRangeCombo();
            }
        }

        public bool Locked
        {
            get { return _isLocked; }
            set 
            { 
                _isLocked = value;
                m_Range.Enabled = !_isLocked;
            }
        }

        /// <summary>
        /// The getter builds a new Period from the editors on each call. Range is copied only when
        /// the combo has a selection. The setter ignores null. It selects the first combo item with
        /// a matching Range, or leaves the selection as it is when none matches, and then writes
        /// start and then stop. _handleEvents is not cleared here, so if the editors raise change
        /// events while a fixed duration is selected, writing To last recomputes From as StopTime
        /// minus that duration.
        /// </summary>
        public IPeriod Period 
        {
            get
            {
                IPeriod period = new Period(FromTimestamp, ToTimestamp);
                if (m_Range.SelectedItem != null)
                {
                    Duration selectedDuration = (Duration)m_Range.SelectedItem.DataValue;
                    period.Range = selectedDuration.Range;
                }
                return period;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                PeriodRange range = value.Range;

                foreach (Infragistics.Win.ValueListItem item in m_Range.Items)
                {
                    Duration duration = (Duration)item.DataValue;
                    if (duration.Range == range)
                    {
                        m_Range.SelectedItem = item;
                        break;
                    }
                }

                m_FromDate.Value = value.StartTime;
                m_ToDate.Value = value.StopTime;
            }
        }
       
        /// <summary>
        /// Reads the warning icons that ValidateRanges set. It reports the result of the last
        /// validation, not a new check, and it is true before any validation has run.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !(_startTimeWrongPictureBox.Image != null || _stopTimeWrongPictureBox.Image != null);
            }
        }

        #endregion

        #region Private Properties and Methods

        /// <summary>
        /// Null when nothing is selected. The `as` cast also gives null for an item whose DataValue
        /// is not a Duration.
        /// </summary>
        private Duration SelectedDuration
        {
            get
            {
                Infragistics.Win.ValueListItem selectedItem = m_Range.SelectedItem;
                Duration selectedDuration = selectedItem == null ? null : selectedItem.DataValue as Duration;
                return selectedDuration;
            }
        }

        /// <summary>
        /// Falls back to today's midnight when the editor is empty, so callers always get a date.
        /// </summary>
        private DateTime FromTimestamp
        {
            get
            {
                if (m_FromDate.Value != null)
                {
                    return (DateTime)m_FromDate.Value;
                }
                return DateTime.Today;
            }
        }

        /// <summary>
        /// Same fallback as FromTimestamp: today's midnight when the editor is empty.
        /// </summary>
        private DateTime ToTimestamp
        {
            get
            {
                if (m_ToDate.Value != null)
                {
                    return (DateTime)m_ToDate.Value;
                }
                return DateTime.Today;
            }
        }

        /// <summary>
        /// Clears both icons and tooltips first, so each call starts from a valid state. If either
        /// bound is missing, the method returns at once and the start-before-stop check below is
        /// skipped as well.
        /// </summary>
        private void ValidateRanges()
        {
            _startTimeWrongPictureBox.Image = null;
            _toolTipManager.SetUltraToolTip(_startTimeWrongPictureBox, null);
            _stopTimeWrongPictureBox.Image = null;
            _toolTipManager.SetUltraToolTip(_stopTimeWrongPictureBox, null);

            if (!MinStartTime.HasValue || !MaxStopTime.HasValue)
            {
                return;
            }

            // Regular checks on begin and end time first.
            bool beginTimeOK =
                MinStartTime <= FromTimestamp &&
                FromTimestamp <= MaxStopTime;
            // Example: bounds are 1 Jan to 31 Jan, From is 15 Jan and To is 2 Feb. beginTimeOK is
            // true and endTimeOK is false, so only the stop icon is shown. Both are lifted
            // nullable comparisons, and both bounds are known to have values here.
            bool endTimeOK =
                MinStartTime <= ToTimestamp &&
                ToTimestamp <= MaxStopTime;

            if (!beginTimeOK)
            {
                // The message shows both bounds in the current culture's general ("G") format.
                Infragistics.Win.UltraWinToolTip.UltraToolTipInfo t
                    = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo();
                t.ToolTipTitle =Common.Resources.SharedUserInterface.Resources.PeriodSelectorWrongTimeTitle;
                t.ToolTipText = string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Common.Resources.SharedUserInterface.Resources.PeriodSelectorWrongTime,
                    MinStartTime.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture),
                    MaxStopTime.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture));
                _toolTipManager.SetUltraToolTip(_startTimeWrongPictureBox, t);
                _startTimeWrongPictureBox.Image = Common.Resources.Properties.Resources.information;
            }
            if (!endTimeOK)
            {
                Infragistics.Win.UltraWinToolTip.UltraToolTipInfo t
                    = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo();
                t.ToolTipTitle = Common.Resources.SharedUserInterface.Resources.PeriodSelectorWrongTimeTitle;
                t.ToolTipText = string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Common.Resources.SharedUserInterface.Resources.PeriodSelectorWrongTime,
                    MinStartTime.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture),
                    MaxStopTime.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture));
                _toolTipManager.SetUltraToolTip(_stopTimeWrongPictureBox, t);
                _stopTimeWrongPictureBox.Image = Common.Resources.Properties.Resources.information;
            }

            // Check that begin is earlier than end.
            if (FromTimestamp > ToTimestamp)
            {
                Infragistics.Win.UltraWinToolTip.UltraToolTipInfo t
                    = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo();
                t.ToolTipTitle =Common.Resources.SharedUserInterface.Resources.PeriodSelectorWrongTimeTitle;
                t.ToolTipText = string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Common.Resources.SharedUserInterface.Resources.PeriodSelectorStartTimeMustBeBefore,
                    ToTimestamp.ToString("G", System.Globalization.CultureInfo.CurrentCulture));
                _toolTipManager.SetUltraToolTip(_startTimeWrongPictureBox, t);
                _startTimeWrongPictureBox.Image = Common.Resources.Properties.Resources.information;

                Infragistics.Win.UltraWinToolTip.UltraToolTipInfo t2
                    = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo();
                t2.ToolTipTitle = Common.Resources.SharedUserInterface.Resources.PeriodSelectorWrongTimeTitle;
                t2.ToolTipText = string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Common.Resources.SharedUserInterface.Resources.PeriodSelectorStopTimeMustBeAfter,
                    FromTimestamp.ToString("G", System.Globalization.CultureInfo.CurrentCulture));
                _toolTipManager.SetUltraToolTip(_stopTimeWrongPictureBox, t2);
                _stopTimeWrongPictureBox.Image = Common.Resources.Properties.Resources.information;
            }
        }

        /// <summary>
        /// With a fixed duration, the start is the anchor and To becomes From plus the duration.
        /// For example, 1 week from 3 Mar 08:00 gives To = 10 Mar 08:00. With a non-fixed entry, To
        /// is left alone and only validation runs.
        /// </summary>
        private void HandleFromValueChanged()
        {
            Duration selectedDuration = SelectedDuration;
            DateTime fromDate = FromTimestamp;
            if (selectedDuration != null && selectedDuration.IsFixedTimeRange)
            {
                m_ToDate.Value = selectedDuration.AddTo(fromDate);
            }
            ValidateRanges();
        }

        /// <summary>
        /// Mirror of HandleFromValueChanged, with the stop as the anchor: From = To minus the
        /// duration. For example, 6 hours before 10 Mar 12:00 gives From = 10 Mar 06:00.
        /// </summary>
        private void HandleToValueChanged()
        {
            Duration selectedDuration = SelectedDuration;
            DateTime toDate = ToTimestamp;
            if (selectedDuration != null && selectedDuration.IsFixedTimeRange)
            {
                m_FromDate.Value = selectedDuration.SubtractFrom(toDate);
            }
            ValidateRanges();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Applies a new combo choice to the editors. Other disables both editors and sets them to
        /// the bounds. Until_now enables them and sets them to the bounds. A fixed duration enables
        /// them, keeps the stop time and recomputes the start. With _handleEvents cleared, setting
        /// editor values here does not start the editor handlers. Validation and RangeChanged
        /// follow only when something is selected.
        /// </summary>
        private void OnRangeSelectionChanged(object sender, EventArgs e)
        {
            if (_handleEvents == false)
            {
                return;
            }
            _handleEvents = false;
            if (m_Range.SelectedItem != null)
            {
                Duration duration = (Duration)m_Range.SelectedItem.DataValue;
                switch (duration.Range)
                {
                    case PeriodRange.Other:
                        m_FromDate.Enabled = false;
                        m_ToDate.Enabled = false;
                        // A bound that is not set leaves that editor at its current value.
                        if (MinStartTime.HasValue)
                        {
                            m_FromDate.Value = MinStartTime.Value;
                        }
                        if (MaxStopTime.HasValue)
                        {
                            m_ToDate.Value = MaxStopTime.Value;
                        }
                        break;
                    case PeriodRange.Until_now:
                        m_FromDate.Enabled = true;
                        m_ToDate.Enabled = true;
                        if (MinStartTime.HasValue)
                        {
                            m_FromDate.Value = MinStartTime.Value;
                        }
                        if (MaxStopTime.HasValue)
                        {
                            m_ToDate.Value = MaxStopTime.Value;
                        }
                        break;
                    default:
                        m_FromDate.Enabled = true;
                        m_ToDate.Enabled = true;
                        // Recomputes From from To for the selected duration and validates the
                        // values.
                        HandleToValueChanged();
                        break;
                }
                ValidateRanges();
                OnRangeChanged();
            }
            _handleEvents = true;
        }

        /// <summary>
        /// Copies the delegate into a local so a subscriber removed in the meantime cannot leave a
        /// null call. IsValid reads the icons set just before this call, and an invalid state sends
        /// a null period.
        /// </summary>
        private void OnRangeChanged()
        {
            EventHandler<RangeChangedEventArgs> handler = RangeChanged;
            if (handler != null)
            {
                if (IsValid)
                {
                    handler(this, new RangeChangedEventArgs(true, Period));
                }
                else
                {
                    handler(this, new RangeChangedEventArgs(false, null));
                }
            }
        }

        /// <summary>
        /// Recomputes the paired endpoint and raises RangeChanged, with the guard kept on
        /// throughout. A value change caused by the control itself is ignored.
        /// </summary>
        private void OnFromDateValueChanged(object sender, System.EventArgs e)
        {
            if (_handleEvents == false)
            {
                return;
            }
            _handleEvents = false;
            HandleFromValueChanged();
            OnRangeChanged();
            _handleEvents = true;
        }

        /// <summary>
        /// Closing the From drop-down takes the same path as a value change, so the same guard
        /// applies.
        /// </summary>
        private void OnFromValueCloseUp(object sender, RenbeTra.SmartFieldPackEditor.DropDownEventArgs e)
        {
            OnFromDateValueChanged(this, EventArgs.Empty);
        }

        private void OnToDateValueChanged(object sender, System.EventArgs e)
        {
            if (_handleEvents == false)
            {
                return;
            }
            _handleEvents = false;
            HandleToValueChanged();
            OnRangeChanged();
            _handleEvents = true;
        }

        /// <summary>
        /// Same as for the From editor, but it recomputes From from the stop time.
        /// </summary>
        private void OnToValueCloseUp(object sender, RenbeTra.SmartFieldPackEditor.DropDownEventArgs e)
        {
            OnToDateValueChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Only on an explicit dispose: releases the components container and empties the flow
        /// layout panel's control collection before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                _flowLayoutPanel.Controls.Clear();
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Each instance has at most one non-zero amount, taken from its PeriodRange. Until_now,
        /// Other and unmatched ranges have all amounts at zero. This single-amount rule is what
        /// lets CompareTo compare the amounts field by field.
        /// </summary>
        private class Duration : IComparable<Duration>
        {
            private readonly int _years;
            private readonly int _months;
            private readonly int _weeks;
            private readonly int _days;
            private readonly int _hours;
            private readonly int _minutes;

            /// <summary>
            /// Any range not listed, including Until_now and Other, falls to the default case and
            /// keeps every amount at zero.
            /// </summary>
            public Duration(PeriodRange range)
            {
                Range = range;
                switch (range)
                {
                    case PeriodRange.Range1Year:
                        _years = 1;
                        break;
                    case PeriodRange.Range6Months:
                        _months = 6;
                        break;
                    case PeriodRange.Range3Months:
                        _months = 3;
                        break;
                    case PeriodRange.Range1Month:
                        _months = 1;
                        break;
                    case PeriodRange.Range3Weeks:
                        _weeks = 3;
                        break;
                    case PeriodRange.Range2Weeks:
                        _weeks = 2;
                        break;
                    case PeriodRange.Range1Week:
                        _weeks = 1;
                        break;
                    case PeriodRange.Range6Days:
                        _days = 6;
                        break;
                    case PeriodRange.Range5Days:
                        _days = 5;
                        break;
                    case PeriodRange.Range4Days:
                        _days = 4;
                        break;
                    case PeriodRange.Range3Days:
                        _days = 3;
                        break;
                    case PeriodRange.Range2Days:
                        _days = 2;
                        break;
                    case PeriodRange.Range1Day:
                        _days = 1;
                        break;
                    case PeriodRange.Range16Hours:
                        _hours = 16;
                        break;
                    case PeriodRange.Range12Hours:
                        _hours = 12;
                        break;
                    case PeriodRange.Range8Hours:
                        _hours = 8;
                        break;
                    case PeriodRange.Range6Hours:
                        _hours = 6;
                        break;
                    case PeriodRange.Range4Hours:
                        _hours = 4;
                        break;
                    case PeriodRange.Range2Hours:
                        _hours = 2;
                        break;

                    case PeriodRange.Range1Hour:
                        _hours = 1;
                        break;
                    case PeriodRange.Range30Minutes:
                        _minutes = 30;
                        break;
                    case PeriodRange.Range15Minutes:
                        _minutes = 15;
                        break;
                    default:
                        // Nothing will be added.
                        break;
                }
            }

            public PeriodRange Range { get; private set; }

            /// <summary>
            /// True for every range except Until_now and Other. Only true ranges make the handlers
            /// recompute an endpoint.
            /// </summary>
            public bool IsFixedTimeRange
            {
                get
                {
                    return Range != PeriodRange.Until_now && PeriodRange.Other != Range;
                }
            }

            /// <summary>
            /// Adds the amounts from largest to smallest unit, with weeks counted as 7 days each.
            /// Month steps use DateTime.AddMonths, which clamps to the last day of the month: 31
            /// Jan plus 1 month gives the end of February.
            /// </summary>
            public DateTime AddTo(DateTime dateTime)
            {
                DateTime result = dateTime;
                result = result.AddYears(_years);
                result = result.AddMonths(_months);
                result = result.AddDays(_weeks*7);
                result = result.AddDays(_days);
                result = result.AddHours(_hours);
                result = result.AddMinutes(_minutes);
                return result;
            }

            /// <summary>
            /// Mirror of AddTo. Because of month clamping, it is not always its inverse: 31 Mar
            /// minus 1 month gives the end of February, and adding 1 month back gives 28 or 29 Mar.
            /// </summary>
            public DateTime SubtractFrom(DateTime dateTime)
            {
                DateTime result = dateTime;
                result = result.AddYears(-_years);
                result = result.AddMonths(-_months);
                result = result.AddDays(-_weeks*7);
                result = result.AddDays(-_days);
                result = result.AddHours(-_hours);
                result = result.AddMinutes(-_minutes);
                return result;
            }

            #region IComparable<Duration> Members

            /// <summary>
            /// Non-fixed entries count as larger than every fixed one and as equal to each other.
            /// Fixed entries are compared from years down to minutes, and the first unit that
            /// differs decides. This gives true length order only because each instance has a
            /// single non-zero unit. For example, 1 week against 6 days: years and months are 0,
            /// weeks are 1 against 0, so the result is positive. Only the sign of the returned
            /// difference matters.
            /// </summary>
            public int CompareTo(Duration other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException("other");
                }

                bool leftNonFixed = (Range == PeriodRange.Other || Range == PeriodRange.Until_now);
                bool rightNonFixed = (other.Range == PeriodRange.Other || other.Range == PeriodRange.Until_now);
                if (leftNonFixed == true)
                {
                    if (rightNonFixed == true)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }

                }
                else
                {
                    if (rightNonFixed == true)
                    {
                        return -1;
                    }
                }

                if (this._years != other._years)
                {
                    return this._years - other._years;
                }
                if (this._months != other._months)
                {
                    return this._months - other._months;
                }
                if (this._weeks != other._weeks)
                {
                    return this._weeks - other._weeks;
                }
                if (this._days != other._days)
                {
                    return this._days - other._days;
                }
                if (this._hours != other._hours)
                {
                    return this._hours - other._hours;
                }
                if (this._minutes != other._minutes)
                {
                    return this._minutes - other._minutes;
                }

                return 0;
            }

            #endregion

            /// <summary>
            /// The text depends on Range alone.
            /// </summary>
            public override string ToString()
            {
                return PeriodDescription.GetPeriodDescription(Range);
            }

            /// <summary>
            /// Matches on Range and every amount. Since the amounts come from Range, two instances
            /// are equal exactly when their Range is equal. UpdateRangeCombo uses this to find the
            /// earlier selection again among new items.
            /// </summary>
            public override bool Equals(object theOther)
            {
                Duration other = theOther as Duration;
                if (other == null)
                {
                    return false;
                }

                if (other.Range != this.Range)
                {
                    return false;
                }
                if (other._years != _years)
                {
                    return false;
                }
                if (other._months != _months)
                {
                    return false;
                }
                if (other._weeks != _weeks)
                {
                    return false;
                }
                if (other._days != _days)
                {
                    return false;
                }
                if (other._hours != _hours)
                {
                    return false;
                }
                if (other._minutes != _minutes)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Hashes on Range alone, which agrees with Equals because equal instances always share
            /// the same Range.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)Range;
            }
        }
    }
}
