/*
 * A wizard page control that lets the user choose at most three batches from the batches belonging
 * to the configurations picked earlier. On forward activation Activate reloads every matching
 * batch from the measurement database layer into m_availableBatches and sorts it newest first. It
 * then fills the device and period filter combos and runs FilterBatches, which copies the batches
 * that pass every filter into m_filteredBatches. The Add and Remove handlers move bindings between
 * that list and m_selectedBatches. After each change PageStateChanged tells the wizard whether
 * Next is allowed, which happens only while the selection is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Batch;
using Jalvirio.Shared.Logging;
using Infragistics.Win.UltraWinGrid;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    using Jalvirio.Fdm.Common.Resources.Visualization;

    [ToolboxItem(false)]
    public partial class SelectBatches : UserControl
    {

        #region Members

        /// <summary>
        /// Used only to log database failures raised while loading batches.
        /// </summary>
        private readonly EventLogger m_logger = EventLogger.Instance;

        /// <summary>
        /// Upper bound on the selection, checked in SetControlEnabled, OnAddButtonClick and the
        /// filtered-grid double-click handler.
        /// </summary>
        private const int MAX_NUMBER_OF_ALLOWED_BATCHES = 3;

        /// <summary>
        /// Rebuilt from m_availableBatches by every FilterBatches call, and bound to the filtered
        /// grid and to the BatchBindingDataManager.
        /// </summary>
        private readonly BindingList<BatchBinding> m_filteredBatches;

        /// <summary>
        /// Bound to the selected grid and handed out through SelectedBatches, so the wizard sees
        /// additions and removals directly.
        /// </summary>
        private readonly BindingList<BatchBinding> m_selectedBatches;

        /// <summary>
        /// Every batch loaded for the current configurations, sorted newest first; FilterBatches
        /// relies on that order when it keeps only five entries.
        /// </summary>
        private readonly List<BatchBinding> m_availableBatches;

        // m_handlerChanges is needed to switch off data change eventhandling when data recalculated
        private bool m_handlerChanges;

        // this reference is set to guaranty data locality
        private Collection<ConfigurationSelection> m_selectedConfigurations;

        /// <summary>
        /// Reset to CheckSumValid on each forward activation and lowered to CheckSumIgnored as soon
        /// as one loaded batch result list fails its checksum.
        /// </summary>
        private VisualizationDataIntegrityType m_batchesDataIntegrity;

        /// <summary>
        /// Created anew on each forward activation, so it is null until Activate has first run with
        /// goForward set.
        /// </summary>
        private BatchBindingDataManager m_batchBindingDataManager;

        /// <summary>
        /// Supplied by Activate and read by PopulateAvailableBatches and the data manager
        /// constructor.
        /// </summary>
        private IDatabaseService m_databaseService;

        /// <summary>
        /// Carries true when at least one batch is selected and false otherwise, or false after a
        /// database failure.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Wires only the grid row events here; the lists start empty and stay so until Activate
        /// runs.
        /// </summary>
        public SelectBatches()
        {
            InitializeComponent();

            // The batch-time picker shows values in the running culture's full timestamp format.
            m_BatchTime.CultureInfo = DateTimeFormatter.RunningCulture;
            m_BatchTime.CustomFormat = DateTimeFormatter.FullTimestampFormat;

            // binding event handlers
            m_FilteredBatchesList.DoubleClickRow += OnFilteredBatchesDoubleClickRow;
            m_SelectedBatchesList.DoubleClickRow += OnSelectedBatchesDoubleClickRow;
            m_FilteredBatchesList.SelectedRowChanged += AfterFilteredBatchesSelectChanged;

            m_filteredBatches = new BindingList<BatchBinding>();
            m_selectedBatches = new BindingList<BatchBinding>();
            m_availableBatches = new List<BatchBinding>();
        }
         #endregion

        #region Interface Methods

        /// <summary>
        /// With goForward true the page rebuilds all lists and loses any earlier selection; with
        /// false, as when returning to the page, the existing lists and selection are kept and only
        /// the page state is re-raised.
        /// </summary>
        public void Activate(IDatabaseService databaseService, Collection<ConfigurationSelection> selectedConfigurations, bool goForward)
        {
            // store reference to databaseService
            m_databaseService = databaseService;

            // Store the selected configurations to access to this information from all ui-van event handlers
            m_selectedConfigurations = selectedConfigurations;

            if(goForward)
            {
                // switch off data change event handling to avoid infinite recursion because of recalculation
                m_handlerChanges = false;

                m_batchesDataIntegrity = VisualizationDataIntegrityType.CheckSumValid; // optimistic view

                // All three lists are emptied before reloading so that batches from a previous
                // configuration choice cannot survive.
                m_filteredBatches.Clear();
                m_selectedBatches.Clear();
                m_availableBatches.Clear();

                // populate available batches
                PopulateAvailableBatches();

                // The comparer orders by descending start time, so index 0 is the newest batch.
                m_availableBatches.Sort(CompareBatchesStartDateTime);

                // set default selection ( today, this way nothing will be selected, still the list will be filled at that point)
                if(m_availableBatches.Count > 0)
                {
                    // The picker is set to midnight of the newest batch's start day, so enabling
                    // the time filter first shows batches running on that day.
                    m_BatchTime.Value = m_availableBatches[0].StartDateTime.Date;
                }

                // populate filter selections
                PopulateDeviceFilter();
                PopulateBatchesFilter();

                // set default states
                SetControlEnabled();

                // switch remaining data change eventhandling on to observe data changes
                m_handlerChanges = true;

                // Runs once explicitly because filter-control changes made while repopulating were
                // ignored while m_handlerChanges was false.
                FilterBatches();

                // full databinding is done at that point; Batch binding can be used from now on with full batch data support
                m_batchBindingDataManager = new BatchBindingDataManager(m_filteredBatches, m_databaseService);

                // Both grids share one data manager built over the filtered list.
                m_FilteredBatchesList.LoadBatches(m_filteredBatches, m_batchBindingDataManager, false);
                m_SelectedBatchesList.LoadBatches(m_selectedBatches, m_batchBindingDataManager, false);
            }

            // set page state accoriding to current selection
            ChangePageState();
        }

        /// <summary>
        /// Forwards deactivation to both grids; no list state is cleared here.
        /// </summary>
        public void Deactivate()
        {
            m_FilteredBatchesList.Deactive();
            m_SelectedBatchesList.Deactive();
        }
        #endregion

        #region Public Properties 
        public BindingList<BatchBinding> SelectedBatches
        {
            get 
            {
                return m_selectedBatches;
            }
        }

        public BatchBindingDataManager BatchBindingDataManager
        {
            get
            {
                return m_batchBindingDataManager;
            }
        }

        public VisualizationDataIntegrityType DataIntegrity
        {
            get
            {
                return m_batchesDataIntegrity;
            }
        }
        #endregion

        #region Wizard Support

        /// <summary>
        /// Raised only when there are subscribers.
        /// </summary>
        private void RaisePageStateChanged(bool allowNext)
        {
            if(PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        private void ChangePageState()
        {
            if(m_selectedBatches.Count > 0)
            {
                RaisePageStateChanged(true);
            }
            else
            {
                RaisePageStateChanged(false);
            }
        }

        #endregion

        #region PopulateMethods
        /// <summary> 
        /// Fill devices for filtering according to possible selection
        /// Items.Add("*Wildcard interpretation") -> "" or "*"  -> show all!
        /// </summary>
        private void PopulateDeviceFilter()
        {
            // Index 0 is the All entry, whose value is the Str_All string itself; each later entry
            // carries a configuration's DatabaseId as its value and its Name as display text,
            // which ShowBatchesForDevice relies on.
            m_Devices.Items.Clear();

            m_Devices.Items.Add(Resources.Str_All);

            foreach (ConfigurationSelection config in m_selectedConfigurations)
            {
                m_Devices.Items.Add(config.Configuration.DatabaseId, config.Name);
            }

            // set default
            m_Devices.SelectedIndex = 0;;
        }

        /// <summary>
        /// Fill batches for timestamp and time filtering according to possible and logically useful selection
        /// Items.Add("*Wildcard interpretation") -> "" or "*"  -> show all!
        /// </summary>
        private void PopulateBatchesFilter()
        {
            // The order of these entries doesn't matter to filtering, which compares the selected
            // item's text; index 0 (All) is the default.
            m_BatchesPeriod.Items.Clear();

            m_BatchesPeriod.Items.Add(Resources.Str_All);
            m_BatchesPeriod.Items.Add(Resources.Str_BatchLastFive);
            m_BatchesPeriod.Items.Add(Resources.Str_BatchCurrentDay);
            m_BatchesPeriod.Items.Add(Resources.Str_BatchCurrentWeek);
            m_BatchesPeriod.Items.Add(Resources.Str_BatchCurrentMonth);

            m_BatchesPeriod.SelectedIndex = 0;
        }
        #endregion

        #region Filter Methods

        /// <summary>
        /// The All entry is recognised by its string value; any other value is cast to long and
        /// must equal the batch configuration's DatabaseId.
        /// </summary>
        private bool ShowBatchesForDevice(BatchBinding batchBinding)
        {
            object selectedDevice = m_Devices.SelectedItem.DataValue;

            if (Resources.Str_All.Equals(selectedDevice))
            {
                return true;
            }

            return (long)selectedDevice == batchBinding.Configuration.DatabaseId;
        }
        /// <summary>
        /// With no period chosen everything passes. "Last five" also passes everything here because
        /// FilterBatches trims the result afterwards; text matching none of the known entries
        /// rejects the batch.
        /// </summary>
        private bool ShowBatchesByPeriod(IBatch batch)
        {
            if (m_BatchesPeriod.SelectedItem == null)
            {
                return true;
            }

            string filter = m_BatchesPeriod.SelectedItem.ToString();
            if (filter == Resources.Str_All || filter == Resources.Str_BatchLastFive)
            {
                return true;
            }
            if (filter == Resources.Str_BatchCurrentDay)
            {
                return IsInCurrentDay(batch.StartTime);
            }
            if (filter == Resources.Str_BatchCurrentWeek)
            {
                return IsInCurrentWeek(batch.StartTime);
            }
            if (filter == Resources.Str_BatchCurrentMonth)
            {
                return IsInCurrentMonth(batch.StartTime);
            }

            return false;
        }

        /// <summary>
        /// Passes a batch only if the chosen time falls between its start date and stop date, both
        /// cut to midnight. Example: start 10 Mar 22:00, stop 11 Mar 02:00; picking 11 Mar 00:00
        /// shows it, but picking 11 Mar 08:00 hides it, since the stop date 11 Mar 00:00 is earlier
        /// than 08:00.
        /// </summary>
        private bool ShowBatchesByTime(IBatch batch)
        {
            if (!m_IsBatchTimeEnabled.Checked)
            {
                return true;
            }

            DateTime time = (DateTime)m_BatchTime.Value;

            // knowing that batchReport.StartTime <= batchReport.StopTime
            DateTime batchReportStartTime = batch.StartTime;
            return batchReportStartTime.Date <= time && batch.StopTime.Date >= time;
        }

        // For filtering purposes implicit Wildcards are used
        private bool ShowBatchesByBatchName(string batchName)
        {
            // A trailing * is appended to the typed text before matching, so an empty box gives
            // the filter "*"; the number and description filters below work the same way.
            string filter = m_BatchName.Text;
            filter += "*";

            return TextFilter.MatchText(filter, batchName);
        }

        // For filtering purposes implicit Wildcards are used
        private bool ShowBatchesByBatchNumber(string batchNumber)
        {
            string filter = m_BatchNumber.Text;
            filter += "*";

            return TextFilter.MatchText(filter, batchNumber);
        }

        // For filtering purposes implicit Wildcards are used
        private bool ShowBatchesByDescription(string description)
        {
            string filter = m_descriptionFilter.Text;
            filter += "*";

            return TextFilter.MatchText(filter, description);
        }
        #endregion

        #region UI update

        /// <summary>
        /// The selected grid is hidden while nothing is selected. Add is enabled only when the
        /// selection is below the cap and at least one highlighted filtered row is not already
        /// selected; highlighting only already-selected rows keeps it disabled.
        /// </summary>
        private void SetControlEnabled()
        {
            m_SelectedBatchesList.Visible = m_selectedBatches.Count != 0;

            m_Remove.Enabled = m_selectedBatches.Count != 0;
            m_Add.Enabled = false;                   // default adding is forbidden

            if (m_selectedBatches.Count < MAX_NUMBER_OF_ALLOWED_BATCHES)
            {
                if (m_FilteredBatchesList.SelectedRows.Count > 0)
                {
                    foreach (UltraGridRow item in m_FilteredBatchesList.SelectedRows)
                    {
                        // batch not yet selected; allow adding it to selection 
                        if (!m_selectedBatches.Contains((BatchBinding)item.ListObject))
                        {
                            m_Add.Enabled = true;
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        #region Populate Available Batches

        /// <summary>
        /// With no measurement database layer the list stays empty and the page cannot advance,
        /// because nothing can be selected.
        /// </summary>
        private void PopulateAvailableBatches()
        {
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if(measurementDatabaseLayer == null)
            {
                return;
            }

            // Batches are gathered per selected batch setting of every selected configuration,
            // each setting queried by its DatabaseId.
            try
            {
                foreach (ConfigurationSelection configurationSelection in m_selectedConfigurations)
                {
                    IList<IBatchSetting> settings = configurationSelection.SelectedBatchSettings;
                    foreach (IBatchSetting setting in settings)
                    {
                        DatabaseResultList<IBatch> batchResults = measurementDatabaseLayer.GetBatches(setting.DatabaseId);

                        foreach (IBatch batch in batchResults.Results)
                        {
                            bool addBatch = false;

                            // An analysis type of -1 accepts batches of every analysis kind; any
                            // other value keeps only batches whose AnalysisKind matches it.
                            if ((int)configurationSelection.AnalysisType == -1)
                            {
                                addBatch = true;
                            }
                            else
                            {
                                if (configurationSelection.AnalysisType == batch.AnalysisKind)
                                {
                                    addBatch = true;
                                }
                            }

                            if (addBatch)
                            {
                                m_availableBatches.Add(new BatchBinding(setting, batch, configurationSelection));
                            }
                        }

                        // The integrity flag is only ever lowered here, so one failing result list
                        // marks the whole page as CheckSumIgnored.
                        if (!batchResults.IsChecksumValid)
                        {
                            m_batchesDataIntegrity = VisualizationDataIntegrityType.CheckSumIgnored;
                        }
                    }
                }
            }
            catch (DatabaseException databaseException)
            {
                // Batches added before the failure remain available; the error is logged, shown to
                // the user and Next is disabled.
                m_logger.Fatal(databaseException);
                ExceptionDialog.Show(this, databaseException);
                RaisePageStateChanged(false);
            }
        }
        #endregion

        #region Date Support

        private static bool IsInCurrentDay(DateTime dateTime)
        {
            // Compares calendar dates only, so any time on today's date matches.
            return DateTime.Today.Date == dateTime.Date;

        }

        private static bool IsInCurrentWeek(DateTime dateTime)
        {
            DateTime today = DateTime.Today;

            // Steps back to Monday of the current week: the formula maps Sunday (0) to 6 and
            // Wednesday (3) to 2, and those counts are subtracted from today.
            DateTime monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            // Despite the name, this is the following Monday at midnight, used as an exclusive
            // upper bound so all of Sunday is included.
            DateTime sunday = monday.AddDays(7);

            if (dateTime >= monday && dateTime < sunday)
            {
                return true;
            }
            return false;
        }

        private static bool IsInCurrentMonth(DateTime dateTime)
        {
            DateTime firstDayOfMonth;
            DateTime firstDayOfNextMonth;
            {
                DateTime now = DateTime.Today;
                // Subtracts the day number minus one; for example, on the 17th it goes back 16
                // days to the 1st at midnight.
                firstDayOfMonth = now.AddDays(1 - DateTime.Now.Day);

                firstDayOfNextMonth = firstDayOfMonth.AddMonths(1);
            }

            if (dateTime >= firstDayOfMonth && dateTime < firstDayOfNextMonth)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Comparing

        /// <summary>
        /// Sorts by descending start time, with null entries placed after all others; equal start
        /// times compare as 0.
        /// </summary>
        private static int CompareBatchesStartDateTime(BatchBinding x, BatchBinding y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    // If x is null and y is null, they're equal.
                    return 0;
                }
                // If x is null and y is not null, y is greater.
                return 1;
            }
            
            if (y == null)
            {
                // If x is not null and y is null, x is greater.
                return -1;
            }

            int comparsionResult = y.StartDateTime.CompareTo(x.StartDateTime);

            if (comparsionResult != 0)
            {
                return comparsionResult;
            }

            return y.StartDateTime.CompareTo(x.StartDateTime);
        }

        #endregion

        #region Button Event Handling

        /// <summary>
        /// Rebuilds the filtered list from scratch in the sorted order; the &amp;&amp; chain stops
        /// at the first filter that rejects a batch.
        /// </summary>
        private void FilterBatches()
        {
            m_filteredBatches.Clear();

            foreach (BatchBinding batch in m_availableBatches)
            {
                if (ShowBatchesByBatchName(batch.BatchName)
                    && ShowBatchesByBatchNumber(batch.BatchNumber)
                    && ShowBatchesForDevice(batch)
                    && ShowBatchesByPeriod(batch.Batch)
                    && ShowBatchesByTime(batch.Batch)
                    && ShowBatchesByDescription(batch.Description))
                {
                    m_filteredBatches.Add(batch);
                }
            }
            // handle remaining cases 
            if (m_BatchesPeriod.SelectedItem != null)
            {
                if (m_BatchesPeriod.SelectedItem.ToString().Equals(Resources.Str_BatchLastFive))
                {
                    // Because the source is newest first, keeping indexes 0 to 4 leaves the five
                    // newest batches that passed all other filters.
                    while (m_filteredBatches.Count > 5)
                    {
                        m_filteredBatches.RemoveAt(5);
                    }
                }
            }

            // When no row is highlighted after rebuilding, the grid is asked to select its first
            // row so Add has a default target.
            if (m_FilteredBatchesList.SelectedRows.Count == 0)
            {
                m_FilteredBatchesList.SelectRow(0);
            }

            SetControlEnabled();
        }
        // Handling events of data changing in filter controls
        private void BatchFilterEventHandler(object sender, EventArgs e)
        {
            // Ignores filter changes while Activate repopulates the controls, avoiding repeated
            // rebuilds during set-up.
            if (!m_handlerChanges)
            {
                return;
            }

            FilterBatches();
        }        

        private void OnAddButtonClick(object sender, EventArgs e)
        {
            if (m_FilteredBatchesList.SelectedRows.Count == 0)
            {
                return;
            }

            // Each highlighted row is added in turn until the cap is reached; with two already
            // selected and three new rows highlighted, only the first new row is added and the
            // rest are ignored without notice.
            foreach (UltraGridRow item in m_FilteredBatchesList.SelectedRows)
            {
                if (m_selectedBatches.Count < MAX_NUMBER_OF_ALLOWED_BATCHES && !m_selectedBatches.Contains((BatchBinding) item.ListObject))
                {
                    m_selectedBatches.Add((BatchBinding)item.ListObject);
                }
            }

            if (m_SelectedBatchesList.SelectedRows.Count == 0)
            {
                m_SelectedBatchesList.SelectRow(0);
            }

            SetControlEnabled();
            ChangePageState();
        }

        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            if(m_SelectedBatchesList.SelectedRows.Count == 0)
            {
                return;
            }

            // The bindings are copied out first so that m_selectedBatches, which the grid is bound
            // to, is not changed while its selected rows are being enumerated.
            var selectedRecipes = new List<BatchBinding>();

            foreach (UltraGridRow item in m_SelectedBatchesList.SelectedRows)
            {
                selectedRecipes.Add((BatchBinding)item.ListObject);
            }

            foreach (BatchBinding recipe in selectedRecipes)
            {
                m_selectedBatches.Remove(recipe);
            }

            if (m_SelectedBatchesList.SelectedRows.Count == 0)
            {
                m_SelectedBatchesList.SelectRow(0);
            }

            SetControlEnabled();
            ChangePageState();
        }

        /// <summary>
        /// Repeats the cap check before delegating to the Add handler, which acts on the
        /// highlighted rows rather than on the row passed in the event.
        /// </summary>
        private void OnFilteredBatchesDoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (m_selectedBatches.Count < MAX_NUMBER_OF_ALLOWED_BATCHES)
            {
                OnAddButtonClick(sender, e);
            }
        }

        private void OnSelectedBatchesDoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            // Removal happens only for an activated row, so a double-click elsewhere in the grid
            // does nothing.
            if (e.Row.Activated)
            {
                OnRemoveButtonClick(sender, e);
            }
        }

        /// <summary>
        /// Keeps the Add button in step with the highlighted filtered rows.
        /// </summary>
        private void AfterFilteredBatchesSelectChanged(object sender, AfterSelectChangeEventArgs e)
        {
            SetControlEnabled();
        }
        #endregion

        #region UI Events

        private void OnBatchTimeEnabledCheckedChanged(object sender, EventArgs e)
        {
            // The picker is editable only while the time filter is on; the list is then
            // re-filtered, subject to the m_handlerChanges guard.
            m_BatchTime.Enabled = m_IsBatchTimeEnabled.Checked;

            BatchFilterEventHandler(sender, e);
        }
        #endregion
    }
}
