/*
 * Builds the data tables a print job needs: events, reports, instantaneous values and batches.
 * Each Create method clears the error flag, raises progress 0 under a fresh Guid, builds its table
 * and raises 100 under the same Guid, so ErrorOccurred reflects only the most recent call. Reports
 * and values both set ValueTable, so whichever was created last is exposed. Batch tables are
 * appended to BatchTables, which is not cleared between calls, and the batch path also sets flags
 * and user-name texts that are read through properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.PrintService.TableAdapter;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Batch;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.PrintService
{
    /// <summary>
    /// Generates measurement tables of the PrintJob by
    /// using the EventDataManager and the ValueDataManager
    /// of the SharedUserInterfaces assembly.
    /// </summary>
    internal class TableGenerator
    {
        int _progress;
        readonly EventLogger _logger = EventLogger.Instance;
        readonly IVisualizationTemplate _template;
        readonly IList<IPeriod> _timeslots;
        readonly IList<IBatch> _batches;
        readonly IDatabaseService _databaseService;
        readonly ITopologyService _topologyService;
        /// <summary>
        /// Filled by GenerateBatchTable and never cleared in this class, so repeated batch runs add
        /// more tables.
        /// </summary>
        readonly IList<BatchTable> _batchTables = new List<BatchTable>();
        /// <summary>
        /// Reset at the start of each Create method. It is set by failed value or report loads and
        /// by database problems while checking batch user administration.
        /// </summary>
        bool _errorOccurred;
        IDataTable _valueTable;
        EventDataTableAdapter _eventTable;
        /// <summary>
        /// Identifies one Create run, so listeners can pair its start and completion progress
        /// events.
        /// </summary>
        Guid _guid;
        readonly IMessageService _messageService;
        readonly OutputSettings _outputSettings;
        EventDataManager2 _eventDataManager;

        public TableGenerator(IDatabaseService databaseService, ITopologyService topologyService, IVisualizationTemplate template, IList<IPeriod> timeslots, IMessageService messageService, OutputSettings outputSettings)
        {
            _outputSettings = outputSettings;
            _databaseService = databaseService;
            _topologyService = topologyService;
            _template = template;
            _timeslots = timeslots;
            // May be null. CreateBatchTable then generates no batch tables.
            _batches = _outputSettings.Batches;
            _messageService = messageService;
        }

        /// <summary>
        /// Creates the events table.
        /// </summary>
        internal void CreateEventsTable()
        {
            _errorOccurred = false;
            StartProgress();
            
            GenerateEventsTable();

            CompleteProgress();
        }

        /// <summary>
        /// Creates the reports table.
        /// </summary>
        internal void CreateReportsTable()
        {
            _errorOccurred = false;
            StartProgress();

            GenerateReportsTable();

            CompleteProgress();
        }

        /// <summary>
        /// Creates the values table.
        /// </summary>
        internal void CreateValuesTable()
        {
            _errorOccurred = false;
            StartProgress();

            GenerateInstantaneousTable();

            CompleteProgress();
        }

        internal void CreateBatchTable()
        {
            _errorOccurred = false;
            // Only this flag is reset here. BatchesAvailable and the started/stopped-by texts are
            // set only when batch generation runs.
            BatchUserAdministrationEnabled = false;
            StartProgress();

            if (_batches != null)
            {
                GenerateBatchTable();
            }

            CompleteProgress();
        }

        internal bool ErrorOccurred
        {
            get { return _errorOccurred; }
        }

        internal IDataTable ValueTable
        {
            get { return _valueTable; }
        }

        internal IDataTable EventTable
        {
            get { return _eventTable; }
        }

        internal IList<BatchTable> BatchTables
        {
            get { return _batchTables; }
        }

        internal bool BatchUserAdministrationEnabled { get; private set; }

        internal bool BatchesAvailable { get; private set; }

        internal String BatchStartedBy { get; private set; }

        internal String BatchStoppedBy { get; private set; }

        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Generates the instantaneous table.
        /// </summary>
        void GenerateInstantaneousTable()
        {
            // The adapter is kept even when loading fails, so callers get a table together with
            // ErrorOccurred rather than no table.
            ValueDataTableAdapter tempTable = 
                new ValueDataTableAdapter(_databaseService, _topologyService, _template, _timeslots, _outputSettings);
            if (tempTable.State != LoadValuesResult.Successful)
            {
                _logger.Error("Error {0} occurred when loading measurement values.",
                              tempTable.State.ToString());
                _errorOccurred = true;
            }

            _valueTable = tempTable;
        }

        private void StartProgress()
        {
            // Progress is only ever raised at 0 here and at 100 on completion, with no
            // intermediate steps.
            _progress = 0;
            _guid = Guid.NewGuid();
            RaiseProgress(_guid, _progress);
        }

        private void CompleteProgress()
        {
            RaiseProgress(_guid, 100);
        }

        /// <summary>
        /// Raises the progress event.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <param name="progress">The progress.</param>
        private void RaiseProgress(Guid guid, int progress)
        {
            // Without subscribers no event is raised.
            if (Progress != null)
            {
                Progress(this, new ProgressEventArgs(progress, guid));
            }
        }

        private void GenerateEventsTable()
        {
            var service = new ConfigurationSelectionHelper(_databaseService, _topologyService);
            
            // The configurations are resolved from the template for the output batches. The events
            // are loaded before the adapter wraps the manager.
            System.Collections.ObjectModel.Collection<ConfigurationSelection> selectedConfigurations = service.InitializeConfigurations(_template, _batches);

            _eventDataManager = new EventDataManager2(_databaseService, _messageService);
            _eventDataManager.InitOrUpdate(selectedConfigurations, _timeslots);

            // No load status is checked on this path, so generating events never sets
            // ErrorOccurred.
            _eventDataManager.LoadEvents();

            _eventTable = new EventDataTableAdapter(_eventDataManager);
        }

        private void GenerateReportsTable()
        {
            PrintServiceReportSelectionType reportSelectionType = _outputSettings.ReportSelection;
            // The report selection from the output settings decides whether the adapter works from
            // stop times only.
            var table = new ReportDataTableAdapter(_databaseService, _topologyService, _template, _timeslots, _outputSettings, reportSelectionType);
            if (table.State != LoadValuesResult.Successful)
            {
                _logger.Error("Error {0} occurred when loading reports.", table.State.ToString());
                _errorOccurred = true;
            }

            _valueTable = table;
        }

        private void GenerateBatchTable()
        {
            try
            {
                // The order matters. The admin flag comes first, then the bindings, whose count
                // sets BatchesAvailable and whose users build the started/stopped-by texts, then
                // one BatchTable per binding.
                UpdateBatchUserAdministrationEnabled();
                BindingList<BatchBinding> batchBindings = CreateBatchBindings();
                BatchesAvailable = batchBindings.Count > 0;
                UpdateBatchStartedByStoppedByInformation(batchBindings);

                foreach (BatchBinding batchBinding in batchBindings)
                {
                    var table = new BatchTable(_databaseService, batchBinding);
                    _batchTables.Add(table);
                }
            }
            catch (DatabaseException ex)
            {
                _logger.Error(ex, "TableGenerator::GenerateBatchTable");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "TableGenerator::GenerateBatchTable");
            }
        }

        /// <summary>
        /// Creates the batch bindings.
        /// </summary>
        private BindingList<BatchBinding> CreateBatchBindings()
        {
            // Collects a binding for each database batch under a non-group batch setting of a
            // selected configuration whose DatabaseId appears in the output batches. It walks all
            // batch settings of each configuration, not just the selected ones. If the measurement
            // layer is null the list stays empty.
            var retval = new BindingList<BatchBinding>();

            try
            {
                var service = new ConfigurationSelectionHelper(_databaseService, _topologyService);
                System.Collections.ObjectModel.Collection<ConfigurationSelection> selectedConfigurations = service.InitializeConfigurations(_template, _batches);

                foreach (ConfigurationSelection selectedConfiguration in selectedConfigurations)
                {
                    // Get all batches of configuration
                    if (_databaseService.MeasurementDatabaseLayer != null)
                    {
                        foreach (IBatchSetting selectedBatchSetting in selectedConfiguration.Configuration.BatchSettings)
                        {
                            if (selectedBatchSetting.IsGroupSetting == false)
                            {
                                // A setting whose batch list is null adds nothing.
                                IList<IBatch> batchesFromConfiguration = _databaseService.MeasurementDatabaseLayer.GetBatches(selectedBatchSetting.DatabaseId).Results;
                                if (batchesFromConfiguration != null)
                                {
                                    foreach (IBatch batchFromConfiguration in batchesFromConfiguration)
                                    {
                                        // check if IBatch is among selected ones, if it is then add;
                                        if (IsBatchSelected(batchFromConfiguration))
                                        {
                                            var binding = new BatchBinding(selectedBatchSetting, batchFromConfiguration, selectedConfiguration);
                                            retval.Add(binding);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (DatabaseException ex)
            {
                _logger.Error(ex);
            }

            SortBatchBindings(retval);

            return retval;
        }

        /// <summary>
        /// Determines whether the specified batch from configuration is selected.
        /// </summary>
        /// <param name="batchFromConfiguration">The batch from configuration.</param>
        /// <returns>Returns <c>true</c> if the batch is selected; otherwise <c>false</c>.</returns>
        private bool IsBatchSelected(IBatch batchFromConfiguration)
        {
            // Linear match on DatabaseId against the output batches. It is only reached from the
            // batch path, where _batches has already been checked for null.
            foreach (IBatch batch in _batches)
            {
                if (batch.DatabaseId == batchFromConfiguration.DatabaseId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sorts the batch bindings.
        /// </summary>
        private static void SortBatchBindings(BindingList<BatchBinding> batchBindings)
        {
            // BindingList has no Sort, so the items are copied into a List, sorted by stop time,
            // and written back into the original list. List.Sort is not stable, so bindings with
            // equal stop times may change order.
            var batchBindingList = new List<BatchBinding>();
            foreach (BatchBinding batchBinding in batchBindings)
            {
                batchBindingList.Add(batchBinding);
            }

            var selectedBatchComparer = new SelectedBatchComparer();
            batchBindingList.Sort(selectedBatchComparer);

            // Change events are switched off during the refill so listeners do not see each Clear
            // and Add. The previous setting is restored in finally, and ResetBindings then sends a
            // single reset notification.
            bool raiseListChangedEvents = batchBindings.RaiseListChangedEvents;
            batchBindings.RaiseListChangedEvents = false;
            try
            {
                batchBindings.Clear();

                foreach (BatchBinding batchBinding in batchBindingList)
                {
                    batchBindings.Add(batchBinding);
                }
            }
            finally
            {
                batchBindings.RaiseListChangedEvents = raiseListChangedEvents;
                batchBindings.ResetBindings();
            }
        }

        /// <summary>
        /// Determines whether batch user administration is enabled for this report table.
        /// </summary>
        private void UpdateBatchUserAdministrationEnabled()
        {
            // Starts false and turns true at the first template data entry whose configuration
            // enables batch user administration for the output batches. Later entries are not
            // checked.
            BatchUserAdministrationEnabled = false;
            foreach (ITemplateData templateData in _template.TemplateData)
            {
                bool isEnabled = IsBatchUserAdministrationEnabled(templateData.ConfigurationDatabaseId, _batches);
                if (isEnabled && BatchUserAdministrationEnabled == false)
                {
                    BatchUserAdministrationEnabled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds comma-separated lists of distinct start and stop user names in binding order,
        /// which is stop-time order after sorting. Example: start users A, B, A give "A, B". With
        /// no bindings both texts are empty.
        /// </summary>
        private void UpdateBatchStartedByStoppedByInformation(IEnumerable<BatchBinding> batchBindings)
        {
            StringCollection startUserNames = new StringCollection();
            StringCollection stopUserNames = new StringCollection();
            StringBuilder startUserNamesStringBuilder = new StringBuilder();
            StringBuilder stopUserNamesStringBuilder = new StringBuilder();
            foreach (BatchBinding batchBinding in batchBindings)
            {
                string startUserName = batchBinding.StartUserName;
                if (startUserNames.Contains(startUserName) == false)
                {
                    startUserNames.Add(startUserName);
                    if (startUserNamesStringBuilder.Length != 0)
                    {
                        startUserNamesStringBuilder.Append(", ");
                    }
                    startUserNamesStringBuilder.Append(startUserName);
                }

                string stopUserName = batchBinding.StopUserName;
                if (stopUserNames.Contains(stopUserName) == false)
                {
                    stopUserNames.Add(stopUserName);
                    if (stopUserNamesStringBuilder.Length != 0)
                    {
                        stopUserNamesStringBuilder.Append(", ");
                    }
                    stopUserNamesStringBuilder.Append(stopUserName);
                }
            }

            BatchStartedBy = startUserNamesStringBuilder.ToString();
            BatchStoppedBy = stopUserNamesStringBuilder.ToString();
        }

        /// <summary>
        /// Determines whether batch user administration is enabled for the specified configuration.
        /// </summary>
        /// <param name="configurationDatabaseId">The database id of the configuration.</param>
        /// <param name="batches">The batches used.</param>
        /// <returns>
        /// 	<c>true</c> if batch user administration is enabled; otherwise, <c>false</c>.
        /// </returns>
        private bool IsBatchUserAdministrationEnabled(long configurationDatabaseId, IEnumerable<IBatch> batches)
        {
            // Returns true when any output batch's analysis kind matches a report type of the
            // configuration that is flagged as batch with user administration. A null batch list
            // or an unknown configuration returns false.
            if (batches == null)
            {
                return false;
            }

            try
            {
                IStructuralDatabaseLayer sdbl = _databaseService.StructuralDatabaseLayer;
                // A missing structural layer and a DatabaseException are both treated as errors:
                // they set ErrorOccurred, log a fatal entry and return false.
                if (sdbl == null)
                {
                    _errorOccurred = true;
                    _logger.Fatal("DatabaseLayer not available.");
                    return false;
                }

                DatabaseResult<IConfiguration> configurationResult = sdbl.GetConfiguration(configurationDatabaseId);
                IConfiguration configuration = configurationResult.Result;
                if (configuration == null)
                {
                    return false;
                }

                foreach (IBatch batch in batches)
                {
                    foreach (IAnalysis analysis in configuration.ReportTypes)
                    {
                        if ((analysis.AnalysisType == batch.AnalysisKind) &&
                            analysis.IsBatchWithUserAdmin)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (DatabaseException ex)
            {
                _errorOccurred = true;
                _logger.Fatal(ex);
                return false;
            }
        }

        class SelectedBatchComparer : IComparer<BatchBinding>
        {
            #region IComparer<BatchBinding> Members

            /// <summary>
            /// Orders bindings by their batch's stop time, earliest first. A null argument throws
            /// ArgumentNullException.
            /// </summary>
            public int Compare(BatchBinding x, BatchBinding y)
            {
                if (x == null)
                {
                    throw new ArgumentNullException("x");
                }

                if (y == null)
                {
                    throw new ArgumentNullException("y");
                }

                return x.Batch.StopTime.CompareTo(y.Batch.StopTime);
            }

            #endregion
        }
    }
}
