/*
 * Edits an AutomaticTriggerSettings object. The user picks an event period, the control shows only
 * the panels that period uses (repeat interval, start time, start day with its own time), and
 * Settings rebuilds the snapshot from whichever editors apply to that period. UpdateUISettings
 * loads a settings object with change notifications muted, then raises OnValueChanged once;
 * notifications stay muted until that method has run at least once. Each editor change sets
 * IsDirty and raises OnValueChanged with a fresh snapshot; toggling Activ also raises
 * OnActiveStateChanged. SetModifyAccess, the Activ box and the external-trigger flags together
 * decide which editors are enabled and whether the Extern period and batch checkbox appear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Resources.Automatic;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    using Resources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;
    [DesignTimeVisible(true)]
    public partial class AutomaticTriggerControl : UserControl
    {
        /// <summary>
        /// Upper bound for minutes and seconds. It serves as the repeat-interval maximum for the
        /// minutely period and as the minute/second part of the 23:59:59 upper limit on the time
        /// editors.
        /// </summary>
        private const int MaxMinInterval = 59;

        /// <summary>
        /// Upper bound for hours. It is both the hourly repeat-interval maximum and the hour part
        /// of the 23:59:59 time limit.
        /// </summary>
        private const int MaxHourInterval = 23;

        public delegate void OnValueChangedDelegate(AutomaticTriggerSettings settings);
        /// <summary>
        /// Backing field for OnValueChanged. It is null while nobody is subscribed, and
        /// FireOnValueChanged checks for that before invoking.
        /// </summary>
        private OnValueChangedDelegate m_OnValueChangedDelegate;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Properties"), Description("OnValueChanged.")]
        public event OnValueChangedDelegate OnValueChanged
        {
            // Lock-free subscribe: it reads the current delegate, builds the combined list, and
            // swaps it in only if the field still holds the value it read. If another thread
            // changed the field in between, CompareExchange returns that newer value, which
            // differs from the one read, so the loop retries with it.
            add
            {
                OnValueChangedDelegate _oldOnValueChangedDelegate;
                OnValueChangedDelegate _newOnValueChangedDelegate = m_OnValueChangedDelegate;

                do
                {
                    _oldOnValueChangedDelegate = _newOnValueChangedDelegate;
                    _newOnValueChangedDelegate = System.Threading.Interlocked.CompareExchange<OnValueChangedDelegate>(ref m_OnValueChangedDelegate, Delegate.Combine(_oldOnValueChangedDelegate, value) as OnValueChangedDelegate, _oldOnValueChangedDelegate);
                }
                while ((object)_newOnValueChangedDelegate != (object)_oldOnValueChangedDelegate);
            }
            // Same compare-and-swap retry as add, using Delegate.Remove. Removing the last handler
            // leaves the field null, which is the state FireOnValueChanged treats as having no
            // subscribers.
            remove
            {
                OnValueChangedDelegate _oldOnValueChangedDelegate;
                OnValueChangedDelegate _newOnValueChangedDelegate = m_OnValueChangedDelegate;

                do
                {
                    _oldOnValueChangedDelegate = _newOnValueChangedDelegate;
                    _newOnValueChangedDelegate = System.Threading.Interlocked.CompareExchange<OnValueChangedDelegate>(ref m_OnValueChangedDelegate, Delegate.Remove(_oldOnValueChangedDelegate, value) as OnValueChangedDelegate, _oldOnValueChangedDelegate);
                }
                while ((object)_newOnValueChangedDelegate != (object)_oldOnValueChangedDelegate);
            }
        }

        public delegate void OnActiveStateChangedDelegate(bool state);
        /// <summary>
        /// Backing field for OnActiveStateChanged. It is invoked only from
        /// ActivCheckEditorOnCheckedChanged, with the new checked state.
        /// </summary>
        private OnActiveStateChangedDelegate m_OnActiveStateChangedDelegate;
        [Category("Properties"), Browsable(true)]
        [Description("OnActiveStateChanged."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public event OnActiveStateChangedDelegate OnActiveStateChanged
        {
            // Uses the same compare-and-swap retry loop as OnValueChanged, so concurrent
            // subscribers are not lost.
            add
            {
                OnActiveStateChangedDelegate _oldOnActiveStateChangedDelegate;
                OnActiveStateChangedDelegate _newOnActiveStateChangedDelegate = m_OnActiveStateChangedDelegate;

                do
                {
                    _oldOnActiveStateChangedDelegate = _newOnActiveStateChangedDelegate;
                    _newOnActiveStateChangedDelegate = System.Threading.Interlocked.CompareExchange<OnActiveStateChangedDelegate>(ref m_OnActiveStateChangedDelegate, Delegate.Combine(_oldOnActiveStateChangedDelegate, value) as OnActiveStateChangedDelegate, _oldOnActiveStateChangedDelegate);
                }
                while ((object)_newOnActiveStateChangedDelegate != (object)_oldOnActiveStateChangedDelegate);
            }
            // Removal mirrors add. After the last handler is removed the field is null and the
            // Activ handler skips the call.
            remove
            {
                OnActiveStateChangedDelegate _oldOnActiveStateChangedDelegate;
                OnActiveStateChangedDelegate _newOnActiveStateChangedDelegate = m_OnActiveStateChangedDelegate;

                do
                {
                    _oldOnActiveStateChangedDelegate = _newOnActiveStateChangedDelegate;
                    _newOnActiveStateChangedDelegate = System.Threading.Interlocked.CompareExchange<OnActiveStateChangedDelegate>(ref m_OnActiveStateChangedDelegate, Delegate.Remove(_oldOnActiveStateChangedDelegate, value) as OnActiveStateChangedDelegate, _oldOnActiveStateChangedDelegate);
                }
                while ((object)_newOnActiveStateChangedDelegate != (object)_oldOnActiveStateChangedDelegate);
            }
        }

        /// <summary>
        /// Mirrors the last value given to IsEvendPeriodPanelEnabled. While it is false, toggling
        /// Activ leaves eventPeriodEditor.Enabled untouched, so a panel the host disabled stays
        /// disabled.
        /// </summary>
        private bool isEventEnabled = true;
        /// <summary>
        /// Defaults to false, so until SetModifyAccess(true) is called, every enable computation
        /// that ANDs with this flag disables the editors.
        /// </summary>
        private bool isModifyAccessAllowed;

        public AutomaticTriggerControl()
        {
            // The designer code must run first, because InitializeUI replaces the items and
            // formats of the controls that InitializeComponent creates.
            InitializeComponent();
            InitializeUI();
        }

        /// <summary>
        /// Order matters. Time editor bounds and labels are set before the period list is filled,
        /// and the start-day list and repeat limits are built for key 0 only after the period list
        /// exists.
        /// </summary>
        private void InitializeUI()
        {
            InitStartTimeEditorUI();
            InitEditorLabelUI();
            InitEventPeriodEditorUI();
            // Selects the first period again after InitEventPeriodEditorUI has already selected
            // it. The 0 passed to the next two calls is the enum value with that number, not a
            // list position.
            eventPeriodEditor.SelectedIndex = 0;
            InitStartDayEditorUI(0);
            InitRepeatAllEditor(0);
            InitBatchTriggerUI();
        }

        private void InitEditorLabelUI()
        {
            // Replaces the designer's hard-coded texts with localized resource strings. Both
            // start-time labels share StrStartTime, and the repeat label uses StrRetries.
            activCheckEditor.Text = Resources.StrActiv;
            eventPeriodLabel.Text = Resources.StrEventPeriod;
            repeatAllLabel.Text = Resources.StrRetries;
            startTimeLabel.Text = startTimeLabel2.Text = Resources.StrStartTime;
            startdayTimeLabel.Text = Resources.StrStartTime;
            startDayLabel.Text = Resources.StrStartDay;
        }

        /// <summary>
        /// Sets culture, display format and a 00:00:00 to 23:59:59 range on all three time editors.
        /// Each bound is built on a fixed 2009-01-01 date, formatted by DateTimeFormatter, and
        /// parsed back, so the bound carries whatever precision that round trip keeps.
        /// </summary>
        private void InitStartTimeEditorUI()
        {
            startTimeEditor2.CultureInfo = startTimeEditor.CultureInfo = DateTimeFormatter.RunningCulture;
            startDayTimeEditor.CultureInfo = DateTimeFormatter.RunningCulture;

            DateTime maxdate;
            // First attempt is an exact parse in the running culture with FullTimestampFormat.
            // Only if that fails does it try a plain TryParse in the current culture, and only if
            // both fail does it fall back to an invariant "yyyy-MM-dd HH:mm:ss" string.
            if (!DateTime.TryParseExact(DateTimeFormatter.DateTimeFullString(new DateTime(2009, 1, 1, MaxHourInterval, MaxMinInterval, MaxMinInterval)), DateTimeFormatter.FullTimestampFormat,
                DateTimeFormatter.RunningCulture, DateTimeStyles.None, out maxdate)
                && !DateTime.TryParse(DateTimeFormatter.DateTimeFullString(new DateTime(2009, 1, 1, MaxHourInterval, MaxMinInterval, MaxMinInterval)), out maxdate))
            {
                if (!DateTime.TryParse(new DateTime(2009, 1, 1, MaxHourInterval, MaxMinInterval, MaxMinInterval).ToString("yyyy-MM-dd HH:mm:ss"), CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out maxdate))
                {
                    // Reached only when all three parse attempts fail, which aborts construction
                    // of the control.
                    throw new Exception("Max Time format Error");
                }
            }

            DateTime mindate;
            // Lower bound 2009-01-01 00:00:00, resolved through the same three-step parse chain as
            // the upper bound.
            if (!DateTime.TryParseExact(DateTimeFormatter.DateTimeFullString(new DateTime(2009, 1, 1, 0, 0, 0)), DateTimeFormatter.FullTimestampFormat,
                DateTimeFormatter.RunningCulture, DateTimeStyles.None, out mindate)
                && !DateTime.TryParse(DateTimeFormatter.DateTimeFullString(new DateTime(2009, 1, 1, 0, 0, 0)), out mindate))
            {
                if (!DateTime.TryParse(new DateTime(2009, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss"), CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out mindate))
                {
                    throw new Exception("Min Time format Error");
                }
            }

            // The two start-time editors share format, culture and bounds. Only the date part of
            // the bounds is fixed, so the editors effectively limit the time of day.
            startTimeEditor2.CustomFormat = startTimeEditor.CustomFormat = DateTimeFormatter.LongTimeFormat;
            startTimeEditor2.MinDate = startTimeEditor.MinDate = mindate;
            startTimeEditor2.MaxDate = startTimeEditor.MaxDate = maxdate;

            DateTime maxStartDayTimeDate;
            // Recomputes the same 23:59:59 bound separately for the start-day time editor, using
            // the same fallback chain.
            if (!DateTime.TryParseExact(DateTimeFormatter.DateTimeFullString(new DateTime(2009, 1, 1, MaxHourInterval, MaxMinInterval, MaxMinInterval)), DateTimeFormatter.FullTimestampFormat,
                DateTimeFormatter.RunningCulture, DateTimeStyles.None, out maxStartDayTimeDate)
                && !DateTime.TryParse(DateTimeFormatter.DateTimeFullString(new DateTime(2009, 1, 1, MaxHourInterval, MaxMinInterval, MaxMinInterval)), out maxStartDayTimeDate))
            {
                if (!DateTime.TryParse(new DateTime(2009, 1, 1, MaxHourInterval, MaxMinInterval, MaxMinInterval).ToString("yyyy-MM-dd HH:mm:ss"), CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out maxStartDayTimeDate))
                {
                    throw new Exception("Max Time format Error");
                }
            }

            DateTime minStartDayTimeDate;
            if (!DateTime.TryParseExact(DateTimeFormatter.DateTimeFullString(new DateTime(2009, 1, 1, 0, 0, 0)), DateTimeFormatter.FullTimestampFormat,
                DateTimeFormatter.RunningCulture, DateTimeStyles.None, out minStartDayTimeDate)
                && !DateTime.TryParse(DateTimeFormatter.DateTimeFullString(new DateTime(2009, 1, 1, 0, 0, 0)), out minStartDayTimeDate))
            {
                if (!DateTime.TryParse(new DateTime(2009, 1, 1, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss"), CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out minStartDayTimeDate))
                {
                    throw new Exception("Min Time format Error");
                }
            }

            startDayTimeEditor.CustomFormat = DateTimeFormatter.LongTimeFormat;
            // Here MaxDate is assigned before MinDate, the reverse of the order used for the other
            // two editors.
            startDayTimeEditor.MaxDate = maxStartDayTimeDate;
            startDayTimeEditor.MinDate = minStartDayTimeDate;
        }

        private void InitBatchTriggerUI()
        {
            // Only the label text is set here. Visibility and enabling of the batch option are
            // decided in VisibleExternalTriggerUI and EnableExternalTriggeredUI.
            batchReadOutLabel.Text = Resources.StrAdditionalBatchTriggerText;
        }

        /// <summary>
        /// Rebuilds the start-day choices for a period. The list is cleared first, so a period
        /// without a start day leaves it empty, and the Settings getter then reads SelectedIndex -1
        /// as day 0.
        /// </summary>
        private void InitStartDayEditorUI(AutomaticTriggerTimeEvents key)
        {
            //Init
            startDayEditor.Items.Clear();

            // The first four cases fall through to a shared return. They keep the emptied list and
            // skip the SelectedIndex reset at the end.
            switch (key)
            {
                case(AutomaticTriggerTimeEvents.Minutely):

                case(AutomaticTriggerTimeEvents.Hourly):

                case (AutomaticTriggerTimeEvents.Daily):
                    
                case (AutomaticTriggerTimeEvents.Extern):
                    return;

                // Weekday data values 0 to 6 run Monday to Sunday and equal the item positions.
                // Settings stores the position as StartDay, and UpdateUISettings selects by data
                // value, so both map, for example, 3 to Thursday.
                case (AutomaticTriggerTimeEvents.Weekly):
                    startDayLabel.Text = Resources.StrStartDay;
                    startDayEditor.Items.Add(new ValueListItem() {DisplayText = Resources.Str_WeekDayMon, DataValue = 0});
                    startDayEditor.Items.Add(new ValueListItem() { DisplayText = Resources.Str_WeekDayTue, DataValue = 1 });
                    startDayEditor.Items.Add(new ValueListItem() { DisplayText = Resources.Str_WeekDayWed, DataValue = 2 });
                    startDayEditor.Items.Add(new ValueListItem() { DisplayText = Resources.Str_WeekDayThu, DataValue = 3 });
                    startDayEditor.Items.Add(new ValueListItem() { DisplayText = Resources.Str_WeekDayFri, DataValue = 4 });
                    startDayEditor.Items.Add(new ValueListItem() { DisplayText = Resources.Str_WeekDaySat, DataValue = 5 });
                    startDayEditor.Items.Add(new ValueListItem() { DisplayText = Resources.Str_WeekDaySun, DataValue = 6 });
                    break;

                // Monthly and quarterly share one list. 0 means the last day of the month, 1 to 7
                // the first Monday to first Sunday, and 8 to 35 fixed days 1 to 28. For example
                // "15." is stored as 15 + 7 = 22.
                case (AutomaticTriggerTimeEvents.Monthly):
                case (AutomaticTriggerTimeEvents.Quarterly):
                    startDayLabel.Text = Resources.StrStartDay;
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = Resources.StrLastInMonth, DataValue = 0 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = Resources.StrFirstMondayOfMonth, DataValue = 1 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = Resources.StrFirstThuesdayOfMonth, DataValue = 2 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = Resources.StrFirstWednesdayOfMonth, DataValue = 3 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = Resources.StrFirstThursdayOfMonth, DataValue = 4 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = Resources.StrFirstFridayOfMonth, DataValue = 5 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = Resources.StrFirstSaterdayOfMonth, DataValue = 6 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = Resources.StrFirstSundayOfMonth, DataValue = 7 });
                    // Plain day numbers stop at 28, so every offered day exists in every month.
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "1.", DataValue = 8 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "2.", DataValue = 9 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "3.", DataValue = 10 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "4.", DataValue = 11 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "5.", DataValue = 12 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "6.", DataValue = 13 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "7.", DataValue = 14 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "8.", DataValue = 15 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "9.", DataValue = 16 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "10.", DataValue = 17 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "11.", DataValue = 18 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "12.", DataValue = 19 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "13.", DataValue = 20 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "14.", DataValue = 21 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "15.", DataValue = 22 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "16.", DataValue = 23 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "17.", DataValue = 24 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "18.", DataValue = 25 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "19.", DataValue = 26 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "20.", DataValue = 27 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "21.", DataValue = 28 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "22.", DataValue = 29 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "23.", DataValue = 30 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "24.", DataValue = 31 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "25.", DataValue = 32 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "26.", DataValue = 33 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "27.", DataValue = 34 });
                    startDayEditor.Items.Add(new ValueListItem { DisplayText = "28.", DataValue = 35 });
                    break;
                // For yearly, the label switches to start month, and data values 1 to 12 are month
                // numbers. They differ from positions by one, which is why Settings reads
                // DataValue for this period instead of SelectedIndex.
                case (AutomaticTriggerTimeEvents.Yearly):
                    startDayLabel.Text = Resources.StrStartMonth;
                    startDayEditor.Items.Add(new ValueListItem(1, Resources.MonthFirstOfJanuary));
                    startDayEditor.Items.Add(new ValueListItem(2, Resources.MonthFirstOfFebruary));
                    startDayEditor.Items.Add(new ValueListItem(3, Resources.MonthFirstOfMarch));
                    startDayEditor.Items.Add(new ValueListItem(4, Resources.MonthFirstOfApril));
                    startDayEditor.Items.Add(new ValueListItem(5, Resources.MonthFirstOfMay));
                    startDayEditor.Items.Add(new ValueListItem(6, Resources.MonthFirstOfJune));
                    startDayEditor.Items.Add(new ValueListItem(7, Resources.MonthFirstOfJuly));
                    startDayEditor.Items.Add(new ValueListItem(8, Resources.MonthFirstOfAugust));
                    startDayEditor.Items.Add(new ValueListItem(9, Resources.MonthFirstOfSeptember));
                    startDayEditor.Items.Add(new ValueListItem(10, Resources.MonthFirstOfOctober));
                    startDayEditor.Items.Add(new ValueListItem(11, Resources.MonthFirstOfNovember));
                    startDayEditor.Items.Add(new ValueListItem(12, Resources.MonthFirstOfDecember));
                    break;
            }

            // Reached only for periods that filled the list, so index 0 always exists here.
            startDayEditor.SelectedIndex = 0;
        }

        /// <summary>
        /// Replaces the designer's five fixed items with seven localized ones whose DataValue is
        /// the enum's integer value. Settings, UpdateUISettings and the change handler all read the
        /// period from DataValue. The EventPeriod property uses the list position instead, so the
        /// two agree only while the item order matches the enum numbering.
        /// </summary>
        private void InitEventPeriodEditorUI()
        {
            eventPeriodEditor.Items.Clear();

            eventPeriodEditor.Items.Add(new ValueListItem((int)AutomaticTriggerTimeEvents.Minutely, Resources.Str_TimeBaseMin));
            eventPeriodEditor.Items.Add(new ValueListItem((int)AutomaticTriggerTimeEvents.Hourly, Resources.Str_TimeBaseHour));
            eventPeriodEditor.Items.Add(new ValueListItem((int)AutomaticTriggerTimeEvents.Daily, Resources.Str_TimeBaseDay));
            eventPeriodEditor.Items.Add(new ValueListItem((int)AutomaticTriggerTimeEvents.Weekly, Resources.Str_TimeBaseWeek));
            eventPeriodEditor.Items.Add(new ValueListItem((int)AutomaticTriggerTimeEvents.Monthly, Resources.Str_TimeBaseMonth));
            eventPeriodEditor.Items.Add(new ValueListItem((int)AutomaticTriggerTimeEvents.Quarterly, Resources.Str_TimeBaseQuarterly));
            eventPeriodEditor.Items.Add(new ValueListItem((int)AutomaticTriggerTimeEvents.Yearly, Resources.Str_TimeBaseYear));

            eventPeriodEditor.SelectedIndex = 0;
        }

        /// <summary>
        /// Applies the external-trigger options. It shows or hides the batch controls, enables the
        /// batch box only while the control is active, unchecks it when additional external
        /// triggering is not allowed, and adds or removes the Extern period.
        /// </summary>
        private void EnableExternalTriggeredUI(bool canExtern, bool canAdditionalExtern)
        {
            VisibleExternalTriggerUI(canExtern, canAdditionalExtern);

            batchCheckEditor.Enabled = batchReadOutLabel.Enabled = canAdditionalExtern && IsActiv;
            // Clears the batch check when canAdditionalExtern is false, and otherwise keeps the
            // user's choice.
            batchCheckEditor.Checked = canAdditionalExtern && batchCheckEditor.Checked;

            if (IsExternTriggerAllowed && canExtern)
            {
                // The list holds seven periods, so a count of 7 or fewer means Extern is not yet
                // present. The guard stops repeated calls from adding it twice.
                if (eventPeriodEditor.Items.Count <= 7)
                {
                    eventPeriodEditor.Items.Add(new ValueListItem((int)AutomaticTriggerTimeEvents.Extern, Resources.StrDevice));
                }
            }
            else
            {
                // Extern is always the eighth entry, so index 7 removes exactly it and leaves the
                // seven standard periods.
                if (eventPeriodEditor.Items.Count > 7)
                {
                    eventPeriodEditor.Items.RemoveAt(7);
                }
            }
        }

        /// <summary>
        /// The batch controls appear only when the host allows both extern and additional-extern
        /// triggering and at least one of the two arguments is true. The second check can only hide
        /// them.
        /// </summary>
        private void VisibleExternalTriggerUI(bool canExtern, bool canAdditionalExtern)
        {
            if (IsExternTriggerAllowed && IsAdditionalExternTriggerAllowed)
            {
                batchCheckEditor.Visible = batchReadOutLabel.Visible = true;
            }
            else
            {
                batchCheckEditor.Visible = batchReadOutLabel.Visible = false;
            }

            if (!canExtern && !canAdditionalExtern)
            {
                batchCheckEditor.Visible = batchReadOutLabel.Visible = false;
            }
        }

        /// <summary>
        /// Copied from the last settings passed to UpdateUISettings. Period changes reuse it when
        /// they refresh the external-trigger UI.
        /// </summary>
        private bool CanExtern { get; set; }

        private bool CanAdditionalExtern { get; set; }

        /// <summary>
        /// Sets the repeat editor's range for a period and refreshes the external-trigger options.
        /// Only minutely and hourly change the maximum, so the other periods keep whatever maximum
        /// was set last.
        /// </summary>
        private void InitRepeatAllEditor(AutomaticTriggerTimeEvents key)
        {
            repeatAllEditor.MinValue = 1;

            switch (key)
            {
                case (AutomaticTriggerTimeEvents.Minutely):
                    repeatAllEditor.MaxValue = MaxMinInterval;
                    // A value at or above the new maximum is set to one below it. For example,
                    // switching from minutely with 30 to hourly gives max 23 and value 22, and a
                    // minutely value of 59 becomes 58.
                    if (((int)repeatAllEditor.Value) >= ((int)repeatAllEditor.MaxValue))
                    {
                        repeatAllEditor.Value = ((int)repeatAllEditor.MaxValue) - 1;
                    }

                    EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);
                    break;

                case(AutomaticTriggerTimeEvents.Hourly):
                    repeatAllEditor.MaxValue = MaxHourInterval;
                    if (((int)repeatAllEditor.Value) >= ((int)repeatAllEditor.MaxValue))
                    {
                        repeatAllEditor.Value = ((int)repeatAllEditor.MaxValue) - 1;
                    }

                    EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);
                    break;

                case(AutomaticTriggerTimeEvents.Daily):

                    EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);
                    break;

                case(AutomaticTriggerTimeEvents.Weekly):

                    EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);
                    break;

                case (AutomaticTriggerTimeEvents.Monthly):

                    EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);
                    break;

                case (AutomaticTriggerTimeEvents.Quarterly):

                    EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);
                    break;

                case (AutomaticTriggerTimeEvents.Yearly):

                    EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);
                    break;

                case(AutomaticTriggerTimeEvents.Extern):
                    // The Extern period forces extern on and additional extern off regardless of
                    // the stored flags. The Extern list item therefore stays available while
                    // selected, provided the host allows extern triggers, and the batch box is
                    // unchecked.
                    EnableExternalTriggeredUI(true, false);
                    break;

                default:
                    // Any key outside the handled periods throws, including the 0 passed from
                    // InitializeUI if it is not a named period.
                    throw new ArgumentOutOfRangeException("key");
            }
        }

        /// <summary>
        /// Builds a new settings snapshot from the editors each time it is read. The selected
        /// period decides which time editor supplies StartTime and how StartDay and StartMonth are
        /// filled.
        /// </summary>
        private AutomaticTriggerSettings Settings
        {
            get
            {
                short month = 0;
                short day = 0;
                DateTime? time = null;

                // Value holds the selected item's DataValue, a boxed int. It is unboxed as int
                // before narrowing to short and then to the enum.
                switch ((AutomaticTriggerTimeEvents)(short)(int)eventPeriodEditor.Value)
                {
                    case (AutomaticTriggerTimeEvents.Yearly):
                        // Yearly triggers fire on the first day of the chosen month. Month 0 means
                        // nothing is selected.
                        day = 1;
                        month = startDayEditor.SelectedItem != null ? Convert.ToInt16(startDayEditor.SelectedItem.DataValue) : (short) 0;
                        time = (DateTime?)startDayTimeEditor.Value;
                        break;

                    case (AutomaticTriggerTimeEvents.Weekly):
                    case (AutomaticTriggerTimeEvents.Monthly):
                    case (AutomaticTriggerTimeEvents.Quarterly):
                        // Position in the start-day list; -1, meaning no selection, is stored as
                        // 0. These three periods take their time from the start-day panel's own
                        // time editor.
                        day = startDayEditor.SelectedIndex < 0 ? (short) 0 : (short)startDayEditor.SelectedIndex;
                        month = 0;
                        time = (DateTime?)startDayTimeEditor.Value;
                        break;

                    case(AutomaticTriggerTimeEvents.Daily):
                        day = startDayEditor.SelectedIndex < 0 ? (short) 0 : (short)startDayEditor.SelectedIndex;
                        month = 0;
                        // Daily uses the start time panel's editor. Hourly uses the one inside the
                        // repeat panel, because each period shows only its own panel.
                        time = (DateTime?)startTimeEditor.Value;
                        break;

                    case(AutomaticTriggerTimeEvents.Hourly):
                        day = startDayEditor.SelectedIndex < 0 ? (short) 0 : (short)startDayEditor.SelectedIndex;
                        month = 0;
                        time = (DateTime?)startTimeEditor2.Value;
                        break;

                    case(AutomaticTriggerTimeEvents.Minutely):
                    case (AutomaticTriggerTimeEvents.Extern):
                        // Minutely and Extern have no visible start time, yet still report
                        // startTimeEditor's current value.
                        time = (DateTime?) startTimeEditor.Value;
                        day = startDayEditor.SelectedIndex < 0 ? (short) 0 : (short)startDayEditor.SelectedIndex;
                        month = 0;
                        break;
                }

                return new AutomaticTriggerSettings
                           {
                               IsActiv = activCheckEditor.Checked,
                               IsAdditionalExtern = batchCheckEditor.Checked,
                               EventKey = 
                                   (AutomaticTriggerTimeEvents)Enum.Parse(typeof(AutomaticTriggerTimeEvents), eventPeriodEditor.Value.ToString()),
                               RepeatAll = (int?)repeatAllEditor.Value,
                               StartTime = time,
                               StartDay = day,
                               StartMonth = month
                           };
            }
        }

        /// <summary>
        /// Defaults to false, so no OnValueChanged is raised until UpdateUISettings has completed
        /// once. UpdateUISettings also clears it while loading.
        /// </summary>
        private bool IsFireOnChangedAllowed { get; set; }

        private void FireOnValueChanged()
        {
            if (IsFireOnChangedAllowed && m_OnValueChangedDelegate != null)
            {
                // A new snapshot is built for each notification, so subscribers receive an object
                // the control no longer references.
                m_OnValueChangedDelegate(Settings);
            }
        }

        /// <summary>
        /// The second start-time editor and its label are shown and hidden together. The getter
        /// reports only the editor.
        /// </summary>
        private bool IsStartTimeEditor2Visible
        {
            set
            {
                startTimeEditor2.Visible = value;
                startTimeLabel2.Visible = value;
            }
            get
            {
                return startTimeEditor2.Visible;
            }
        }

        private bool IsStartTimeEditor2Enabled
        {
            set { startTimeEditor2.Enabled = value; }

            get
            {
                return startTimeEditor2.Enabled;
            }
        }
        
        /// <summary>
        /// Loads settings into the editors. Null is ignored without any notification. Notifications
        /// are muted while the editors change and raised once at the end, even if loading throws,
        /// in which case the exception still propagates after the notification.
        /// </summary>
        public void UpdateUISettings(AutomaticTriggerSettings triggerSettings)
        {
            if (triggerSettings == null)
            {
                return;
            }

            try
            {
                IsFireOnChangedAllowed = false;

                CanExtern = triggerSettings.CanExtern;
                CanAdditionalExtern = triggerSettings.CanAdditionalExtern;
                // The external flags must be applied before the period is selected, because the
                // Extern item exists in the list only after this call has added it.
                EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);

                batchCheckEditor.Checked = triggerSettings.IsAdditionalExtern;

                // Selects by comparing each DataValue with the enum's number. If no item matches,
                // for example Extern when it was not added, the previous selection stays.
                foreach (ValueListItem valueListItem in eventPeriodEditor.Items)
                {
                    if (Convert.ToInt16(valueListItem.DataValue) == (short)triggerSettings.EventKey)
                    {
                        eventPeriodEditor.SelectedItem = valueListItem;
                        break;
                    }
                }

                // Rebuilds the start-day list for the loaded period so the StartDay or StartMonth
                // assigned below can match an item.
                InitStartDayEditorUI(triggerSettings.EventKey);

                // A missing start time becomes midnight on 2009-01-01, inside the editors' time
                // bounds. All three time editors receive the same value.
                startTimeEditor2.Value = startTimeEditor.Value = triggerSettings.StartTime ?? new DateTime(2009, 1, 1, 0, 0, 0);
                startDayTimeEditor.Value = startTimeEditor.Value = triggerSettings.StartTime ?? new DateTime(2009, 1, 1, 0, 0, 0);

                // Clamps RepeatAll into the editor's range and writes the result back into the
                // caller's object. Values below the minimum become the minimum, and values above
                // the maximum become one less than it. For example, with max 59, 0 becomes 1 and
                // 70 becomes 58, while null passes both checks unchanged.
                triggerSettings.RepeatAll = triggerSettings.RepeatAll < (int)repeatAllEditor.MinValue && triggerSettings.RepeatAll != null
                                                ? (int)repeatAllEditor.MinValue
                                                : triggerSettings.RepeatAll;
                triggerSettings.RepeatAll = triggerSettings.RepeatAll > (int)repeatAllEditor.MaxValue && triggerSettings.RepeatAll != null
                                ? (int)repeatAllEditor.MaxValue - 1
                                : triggerSettings.RepeatAll;
                // A null repeat interval is shown as 1.
                repeatAllEditor.Value = triggerSettings.RepeatAll ?? 1;

                // Yearly stores the month in StartMonth, so that field selects the item. Every
                // other period selects by StartDay, and null becomes 0.
                if (triggerSettings.EventKey == AutomaticTriggerTimeEvents.Yearly)
                {
                    startDayEditor.Value = triggerSettings.StartMonth ?? (short)0;
                }
                else
                {
                    startDayEditor.Value = triggerSettings.StartDay ?? (short)0;
                }

                // Set last, so if the value changes, the Activ handler recomputes enabling for the
                // period already loaded.
                activCheckEditor.Checked = triggerSettings.IsActiv;
             }
            finally
            {
                // Runs even after an exception. It unmutes notifications and reports the loaded
                // state once to subscribers.
                IsFireOnChangedAllowed = true;
                FireOnValueChanged();
            }
        }

        /// <summary>
        /// Applies modify rights. Period, repeat and batch editors can only be switched off here,
        /// because their current state is ANDed in. Time and day editors are recomputed from the
        /// Activ box, and granting access again re-enables the first group only when Activ is next
        /// toggled.
        /// </summary>
        public void SetModifyAccess(bool isAllowed)
        {
            isModifyAccessAllowed = isAllowed;

            eventPeriodEditor.Enabled = isModifyAccessAllowed && eventPeriodEditor.Enabled;
            repeatAllEditor.Enabled = isModifyAccessAllowed && repeatAllEditor.Enabled;
            startTimeEditor2.Enabled = startTimeEditor.Enabled = isModifyAccessAllowed && activCheckEditor.Checked;
            startDayEditor.Enabled = isModifyAccessAllowed && activCheckEditor.Checked;
            startDayTimeEditor.Enabled = isModifyAccessAllowed && activCheckEditor.Checked;
            batchCheckEditor.Enabled = isModifyAccessAllowed && batchCheckEditor.Enabled;
        }

        /// <summary>
        /// Controls only whether the user can toggle the Activ box. The other editors are
        /// untouched.
        /// </summary>
        public void SetStartStopAccess(bool isAllowed)
        {
            activCheckEditor.Enabled = isAllowed;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int StartDay
        {
            // Unboxes the selected DataValue as int, so for the yearly period it returns the month
            // number 1 to 12.
            get { return (int)startDayEditor.Value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime StartTime
        {
            get
            {
                // Hourly reads the editor in the repeat panel. Every other period, including those
                // using the start-day time, reads startTimeEditor here, unlike Settings.
                return EventPeriod == AutomaticTriggerTimeEvents.Hourly
                           ? (DateTime)startTimeEditor2.Value
                           : (DateTime)startTimeEditor.Value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AutomaticTriggerTimeEvents EventPeriod
        {
            // Uses list position, not DataValue, in both directions. It matches the stored period
            // only while the items are in enum order, and Extern, when present, sits at position
            // 7.
            set {eventPeriodEditor.SelectedIndex = (int) value; }
            get
            {
                return (AutomaticTriggerTimeEvents)eventPeriodEditor.SelectedIndex;
            }
        }

        [Category("Properties"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Is trigger editor activ.")]
        public bool IsActiv
        {
            // Setting this changes the checkbox, so the Activ handler runs, updates enabling and
            // raises both notifications.
            set { activCheckEditor.Checked = value; }

            get
            {
                return activCheckEditor.Checked;
            }
        }

        [Category("Properties"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Is event period panel visible.")]
        public bool IsEvendPeriodPanelVisible
        {
            set { eventPeriodPanel.Visible = value; }

            get
            {
                return eventPeriodPanel.Visible;
            }
        }

        [Category("Properties"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Is event period panel enabled.")]
        public bool IsEvendPeriodPanelEnabled
        {
            // Also records the value in isEventEnabled, so later Activ toggles honour a
            // host-imposed disable.
            set { isEventEnabled = eventPeriodEditor.Enabled = value; }

            get
            {
                return eventPeriodEditor.Enabled;
            }
        }

        [Category("Properties"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Is repeat all panel visible.")]
        public bool IsRepeatAllPanelVisible
        {
            set { repeatAllPanel.Visible = value; }

            get
            {
                return repeatAllPanel.Visible;
            }
        }

        [Category("Properties"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Is repeat all panel enabled.")]
        public bool IsRepeatAllPanelEnabled
        {
            // Affects only the numeric editor; the panel's second start-time editor keeps its own
            // enabled state.
            set { repeatAllEditor.Enabled = value; }

            get
            {
                return repeatAllEditor.Enabled;
            }
        }

        [Category("Properties"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Is start time panel visible.")]
        public bool IsStartTimePanelVisible
        {
            set { startTimePanel.Visible = value; }

            get
            {
                return startTimePanel.Visible;
            }
        }

        [Category("Properties"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Is start day panel visible.")]
        public bool IsStartDayPanelVisible
        {
            set { startDayPanel.Visible = value; }

            get
            {
                return startDayPanel.Visible;
            }
        }

        /// <summary>
        /// Host switch gating the Extern period and, together with the next flag, the batch
        /// checkbox. It takes effect at the next EnableExternalTriggeredUI call.
        /// </summary>
        [Category("Properties"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Is extern trigger allowed.")]
        public bool IsExternTriggerAllowed { set; get; }

        [Category("Properties"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Is additional extern trigger allowed.")]
        public bool IsAdditionalExternTriggerAllowed { set; get; }

        /// <summary>
        /// Set by every editor change handler, including changes made while UpdateUISettings loads.
        /// Nothing in this class resets it to false.
        /// </summary>
        public bool IsDirty { get; private set; }

        #region Private EventHandlers

        /// <summary>
        /// Adapts the layout to the chosen period. The period comes from the selected item's
        /// DataValue, the matching panels are shown and enabled, and a snapshot is raised at the
        /// end.
        /// </summary>
        private void EventPeriodEditorOnValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;

            AutomaticTriggerTimeEvents eventPeriodConverted = (AutomaticTriggerTimeEvents) Convert.ToInt16(eventPeriodEditor.SelectedItem.DataValue);

            if (eventPeriodConverted == AutomaticTriggerTimeEvents.Minutely)
            {
                // Minutely and hourly reapply the repeat range first, which can clamp the current
                // value before the panels switch.
                InitRepeatAllEditor(eventPeriodConverted);
                IsStartTimeEditor2Visible = false;
                IsRepeatAllPanelVisible = true;
                IsRepeatAllPanelEnabled = true;
                IsStartTimePanelVisible = false;
                IsStartDayPanelVisible = false;
            }
            else if (eventPeriodConverted == AutomaticTriggerTimeEvents.Hourly)
            {
                InitRepeatAllEditor(eventPeriodConverted);
                IsStartTimeEditor2Visible = true;
                IsRepeatAllPanelVisible = true;
                IsRepeatAllPanelEnabled = true;
                IsStartTimePanelVisible = false;
                IsStartDayPanelVisible = false;
            }
            else if (eventPeriodConverted == AutomaticTriggerTimeEvents.Daily)
            {
                // Daily hides the repeat panel and shows the start time panel. Its editor is
                // enabled only when the control is active and modify access is granted.
                EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);
                IsRepeatAllPanelVisible = false;
                IsStartTimeEditor2Visible = true;
                IsStartTimePanelVisible = true;
                IsStartDayPanelVisible = false;
                startTimeEditor.Enabled = activCheckEditor.Checked && isModifyAccessAllowed;
            }
            else if (
                eventPeriodConverted == AutomaticTriggerTimeEvents.Weekly ||
                eventPeriodConverted == AutomaticTriggerTimeEvents.Monthly ||
                eventPeriodConverted == AutomaticTriggerTimeEvents.Quarterly ||
                eventPeriodConverted == AutomaticTriggerTimeEvents.Yearly
                )
            {
                EnableExternalTriggeredUI(CanExtern, CanAdditionalExtern);
                // The start-day list is rebuilt for these periods, resetting the selection to the
                // first entry, so switching between weekly and monthly discards the chosen day.
                InitStartDayEditorUI(eventPeriodConverted);
                IsStartTimeEditor2Visible = false;
                IsRepeatAllPanelVisible = false;
                IsStartTimePanelVisible = false;
                IsStartDayPanelVisible = true;
                startDayEditor.Enabled = activCheckEditor.Checked && isModifyAccessAllowed;
                startTimeEditor2.Enabled = activCheckEditor.Checked && isModifyAccessAllowed;
                startDayTimeEditor.Enabled = activCheckEditor.Checked && isModifyAccessAllowed;
            }
            else if (eventPeriodConverted == AutomaticTriggerTimeEvents.Extern)
            {
                // Extern keeps the repeat panel visible but disabled, and InitRepeatAllEditor
                // forces the Extern option to stay in the list.
                InitRepeatAllEditor(eventPeriodConverted);
                IsStartTimeEditor2Visible = false;
                IsRepeatAllPanelVisible = true;
                IsRepeatAllPanelEnabled = false;
                IsStartTimePanelVisible = false;
                IsStartDayPanelVisible = false;
            }

            FireOnValueChanged();
        }

        /// <summary>
        /// Recomputes enabling from three inputs: the Activ state, modify access, and whether
        /// Extern is selected. Then it raises OnActiveStateChanged followed by OnValueChanged.
        /// </summary>
        private void ActivCheckEditorOnCheckedChanged(object sender, EventArgs e)
        {
            IsDirty = true;

            if (isEventEnabled)
            {
                eventPeriodEditor.Enabled = activCheckEditor.Checked && isModifyAccessAllowed;
            }

            // When Extern is selected, the schedule editors stay disabled even when active,
            // because an external source drives the trigger. A null selection counts as not
            // Extern.
            var isDisabled = eventPeriodEditor.SelectedItem != null &&
                             (AutomaticTriggerTimeEvents)Convert.ToInt16(eventPeriodEditor.SelectedItem.DataValue) ==
                             AutomaticTriggerTimeEvents.Extern;
            repeatAllEditor.Enabled = activCheckEditor.Checked && isModifyAccessAllowed && !isDisabled;
            startTimeEditor2.Enabled = startTimeEditor.Enabled = activCheckEditor.Checked && isModifyAccessAllowed && !isDisabled;
            startDayEditor.Enabled = activCheckEditor.Checked && isModifyAccessAllowed && !isDisabled;
            startDayTimeEditor.Enabled = activCheckEditor.Checked && isModifyAccessAllowed && !isDisabled;
            // The batch box ignores the Extern check and follows only Activ and modify access.
            batchCheckEditor.Enabled = activCheckEditor.Checked && isModifyAccessAllowed;

            if (m_OnActiveStateChangedDelegate != null)
            {
                m_OnActiveStateChangedDelegate(activCheckEditor.Checked);
            }

            FireOnValueChanged();
        }

        private void repeatAllEditor_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;

            FireOnValueChanged();
        }

        private void startTimeEditor_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;

            FireOnValueChanged();
        }

        private void startDayEditor_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;

            FireOnValueChanged();
        }

        private void startDayTimeEditor_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;

            FireOnValueChanged();
        }

        /// <summary>
        /// Every key press in the repeat editor empties the system clipboard, not just the text
        /// copied from this control.
        /// </summary>
        private void repeatAllEditor_KeyDown(object sender, KeyEventArgs e)
        {
            Clipboard.Clear();
        }

        private void batchCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            IsDirty = true;

            FireOnValueChanged();
        }

        private void startTimeEditor2_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;

            FireOnValueChanged();
        }

        #endregion Private EventHandlers

        public void SetError(string text)
        {
            // Anchors the error icon to the Activ checkbox, whatever part of the settings the text
            // refers to.
            errorProvider1.SetError(activCheckEditor, text);
        }

        public void ResetError()
        {
            // Clears every error this provider shows on the control.
            errorProvider1.Clear();
        }
    }
}
