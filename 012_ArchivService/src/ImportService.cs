/*
 * Imports a measurement archive from a semicolon-separated text file or an Excel workbook into the
 * database under a plant node. Both entry points first copy the source into an in-memory workbook
 * whose first worksheet holds channel names in row 0, units in row 1 and timestamped readings from
 * row 2. Channels are derived from the header and first data row, and readings are collected per
 * column into lists. An imported device and a configuration whose channels match are then found or
 * created, and the readings are stored channel by channel while progress events are raised.
 * Helpers record warnings and errors in a shared state field, which the entry point reads at the
 * end to raise either a failed event or a completed event with an audit trail entry, so one
 * instance should run one import at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.Logging;
using Infragistics.Documents.Excel;

namespace Jalvirio.Fdm.Common.ArchivService
{
    /// <summary>
    /// Import service for csv and xls files
    /// </summary>
    internal class ImportService
    {
        #region file format constants

        /// <summary>
        /// The csv separator.
        /// </summary>
        public static char CsvSeparator
        {
            // Each CSV line is split on every occurrence of this character; no quoting rules are
            // applied, so each separator starts a new column.
            get { return ';'; }
        }

        /// <summary>
        /// Row index of a row containing channel names.
        /// Index starts at 0
        /// </summary>
        public const int ChannelRowIndex = 0;

        /// <summary>
        /// Row index of a row containing units of the channels.
        /// Index starts at 0
        /// </summary>
        public const int UnitsRowIndex = 1;

        /// <summary>
        /// Row index of the first row containing measurement values 
        /// Index starts at 0
        /// </summary>
        public const int FirstMeasurementValueRowIndex = 2;

        #endregion

        #region constants

        private static readonly EventLogger Logger = EventLogger.Instance;
        /// <summary>
        /// Owning service that supplies the database, topology, audit trail and access control
        /// services and raises the progress, completed and failed events.
        /// </summary>
        private readonly ArchivService _archivService;

        /// <summary>
        /// A cell whose text equals one of these words, ignoring case, is treated as a digital
        /// reading; any other non-empty text is parsed as an analog number.
        /// </summary>
        private static readonly string[] KnownDigitalValues = new[]
                                                           {
                                                               "true",
                                                               "false",
                                                               "on",
                                                               "off",
                                                               "high",
                                                               "low"
                                                           };

        /// <summary>
        /// Subset of the known digital words that maps to true; the other known words ("false",
        /// "off", "low") map to false.
        /// </summary>
        private static readonly string[] DigitalValuesTrueList = new[] { "true", "on", "high" };

        #endregion

        /// <summary>
        /// State texts given to every digital channel created from an import.
        /// </summary>
        public const string DefaultLowStateText = "off";
        public const string DefaultHighStateText = "on";
        public const string DefaultProcessValue = "off";

        #region fields

        /// <summary>
        /// Holds the last state set by the logging helpers during an import; it is read once by the
        /// entry point to choose between the failed and the completed event.
        /// </summary>
        private ActivityResultState _resultState;
        /// <summary>
        /// Reset to success at the start of each import, replaced by the no-data code when the file
        /// yields no channels or readings, and passed along with the completed event.
        /// </summary>
        private ResultInfo _resultInfo;
        
        #endregion

        #region properties

        internal string DefaultImportedDeviceName { get; private set; }
        internal string DefaultDeviceConfigurationName { get; private set; }

        #endregion

        #region constructors

        /// <summary>
        /// Keeps the owning archive service and loads the localized default names for imported
        /// devices and their configurations.
        /// </summary>
        public ImportService(ArchivService archivService)
        {
            _archivService = archivService;
            DefaultImportedDeviceName = Jalvirio.Fdm.Common.Resources.Import.Resources.Str_DefaultImportedDeviceName;
            DefaultDeviceConfigurationName = Jalvirio.Fdm.Common.Resources.Import.Resources.Str_DefaultImportedConfigurationName;
        }

        #endregion

        #region internal API

        /// <summary>
        /// Imports the archiv from given .csv file.
        /// Raises action completed event.
        /// May raise import notification events.
        /// </summary>
        /// <param name="topologyNode">The topoloy node the archiv is attached to.</param>
        /// <param name="fullFileName">The file name of the archiv to import.</param>
        internal void ImportFromCsv(IPlantNode topologyNode, string fullFileName)
        {
            // Reset before each run because the field is shared by both import entry points.
            _resultInfo = ResultInfo.Success;

            // Null when the file cannot be opened or read; the helper has then already logged the
            // error and set the Error state, so the import is skipped.
            var workbook = CreateWorkbookFromImportedCsv(fullFileName, CsvSeparator);

            if (null != workbook)
            {
                CreateOrUpdateChannelsAndMeasurmentValuesForImportedWorkbook(workbook, topologyNode, ImportFileType.Csv);
                // Refreshes the topology so a newly created device or configuration becomes
                // visible; skipped when no topology service is set.
                if (null != _archivService.TopologyService)
                    _archivService.TopologyService.Refresh();
            }

            // State accumulated by the helpers during this run: Warning for unreadable cells or no
            // data, Error for file or database failures.
            var executionResultState = GetImportActivityResultState();

            // An Error state raises only the failed event and writes no audit trail; any other
            // state writes the audit entry and raises the completed event carrying that state.
            if (executionResultState.Equals(ActivityResultState.Error))
            {
                _archivService.RaiseActionFailedEvent();
            }
            else
            {
                var trail = _archivService.AuditTrailService;
                if (trail != null)
                {
                    var fileName = string.Empty;

                    // Path.GetFileName throws ArgumentException for a path with invalid
                    // characters; the audit entry is then written with an empty file name instead
                    // of aborting.
                    try
                    {
                        fileName = Path.GetFileName(fullFileName);
                    }
                    catch (ArgumentException)
                    {
                    }

                    trail.CreateAuditTrailEvent(AuditTrailEventType.ArchivingImportCSV, fileName);
                }

                _archivService.RaiseActionCompleteEvent(executionResultState, _resultInfo, null);
            }
        }

        /// <summary>
        /// Imports the archiv from given .xls file.
        /// Raises action completed event.
        /// May raise import notification events.
        /// </summary>
        /// <param name="topologyNode">The topoloy node the archiv is attached to.</param>
        /// <param name="fullFileName">The file name of the archiv to import.</param>
        internal void ImportFromXls(IPlantNode topologyNode, string fullFileName)
        {
            _resultInfo = ResultInfo.Success;

            // Same flow as the CSV import; only the workbook source and the audit event type
            // differ.
            var workbook = CreateWorkbookFromImportedXls(fullFileName);

            if (null != workbook)
            {
                CreateOrUpdateChannelsAndMeasurmentValuesForImportedWorkbook(workbook, topologyNode,
                                                                             ImportFileType.Excel);
                if (null != _archivService.TopologyService)
                    _archivService.TopologyService.Refresh();
            }

            var executionResultState = GetImportActivityResultState();

            if (executionResultState.Equals(ActivityResultState.Error))
            {
                _archivService.RaiseActionFailedEvent();
            }
            else
            {
                var trail = _archivService.AuditTrailService;
                if (trail != null)
                {
                    var fileName = string.Empty;

                    try
                    {
                        fileName = Path.GetFileName(fullFileName);
                    }
                    catch (ArgumentException)
                    {
                    }

                    trail.CreateAuditTrailEvent(AuditTrailEventType.ArchivingImportExcel, fileName);
                }

                _archivService.RaiseActionCompleteEvent(executionResultState, _resultInfo, null);
            }
        }

        #endregion

        #region private API

        #region import main functionality

        /// <summary>
        /// Creates or updates the channels and measurment values for imported workbook.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        /// <param name="topologyNode">The topology node.</param>
        /// <param name="fileType"></param>
        private void CreateOrUpdateChannelsAndMeasurmentValuesForImportedWorkbook(Workbook workbook, IPlantNode topologyNode, ImportFileType fileType)
        {
            // Only the first worksheet is read; both workbook builders put all imported data
            // there.
            var ws = workbook.Worksheets[0];

            // Both maps are keyed by column index, which is also the channel number. They are held
            // as non-generic IDictionary because its indexer returns null for a missing key, which
            // GetAnalogValues and GetDigitalValues rely on to create lists on demand.
            IDictionary digitalMeasurements = new SortedList<int, List<IDigitalMeasurement>>();
            IDictionary analogMeasurements = new SortedList<int, List<IAnalogMeasurement>>();

            // Channels are derived before the readings are parsed; column 0 holds timestamps and
            // never becomes a channel.
            var channels = CreateChannelsForGivenWorksheet(ws, fileType);

            // Parse problems in single cells only log a warning; the remaining rows are still
            // read.
            CreateMeasurementValuesFromGivenWorksheet(ws, digitalMeasurements, analogMeasurements);

            // With no readings or no channels the import ends as a warning with the no-data code,
            // reports full progress and touches no database.
            if ((0 == analogMeasurements.Count && 0 == digitalMeasurements.Count) || (0 == channels.Count))
            {
                _resultInfo = ResultInfo.Res_E_NoDataAvailable;
                SetImportActivityResultState(ActivityResultState.Warning);
                _archivService.RaiseProgressEvent(100);
                return;
            }

            // The invariant "G" pattern is MM/dd/yyyy HH:mm:ss; appended to the device name, it
            // tells devices created by different imports apart down to the second.
            var timeextension = DateTime.Now.ToString("G", CultureInfo.InvariantCulture);
            var deviceInfo = CreateDeviceInfoForImport(DefaultImportedDeviceName, timeextension);
            // The configuration info carries the derived channels so a new configuration can be
            // created from them.
            var configInfo = CreateConfigurationInfo(DefaultDeviceConfigurationName, channels);

            var databaseService = _archivService.DatabaseService;
            // Missing services set the Error state, which makes the entry point raise the failed
            // event.
            if (null == databaseService)
            {
                LogError("DB Service not set");
                return;
            }

            var structuralDbLayer = databaseService.StructuralDatabaseLayer;
            if (null == structuralDbLayer)
            {
                LogError("structuralDbLayer not set");
                return;
            }

            // Uses the selected device when the node is a device, otherwise finds or creates an
            // imported device under the node or the root.
            var importDevice = GetDevice(structuralDbLayer, topologyNode, deviceInfo, configInfo);
            if (null == importDevice)
            {
                LogError("could not find or create device");
                return;
            }

            // Reuses a configuration whose channel list matches the imported one; otherwise a new
            // configuration is created.
            var existingDeviceChannels = ReadOrCreateChannels(channels, structuralDbLayer, configInfo, importDevice);

            InsertMeasurementDataForDeviceChannels(digitalMeasurements, analogMeasurements, existingDeviceChannels, databaseService);

            // UpdateConfigurationRange is called for every configuration of the device, not only
            // the one that received readings.
            foreach (IConfiguration configuration in importDevice.Configurations)
            {
                structuralDbLayer.UpdateConfigurationRange(configuration.DatabaseId);
            }

            // Final progress report; the channel loop alone ends below 100 because its step is
            // rounded down.
            _archivService.RaiseProgressEvent(100);
        }

        /// <summary>
        /// Log error message and set import activity result state
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="message"></param>
        private void LogError(Exception ex, string message)
        {
            // A null exception logs the message alone.
            if (null == ex)
                Logger.Error(message);
            else
                Logger.Error(ex, message);

            SetImportActivityResultState(ActivityResultState.Error);
        }

        /// <summary>
        /// Log error message and set import activity result state
        /// </summary>
        /// <param name="message"></param>
        private void LogError(string message)
        {
            // Every logged error also sets the Error state, which turns the whole import into a
            // failed event.
            Logger.Error(message);

            SetImportActivityResultState(ActivityResultState.Error);
        }

        /// <summary>
        /// Log warning message and set import activity result state
        /// </summary>
        /// <param name="message"></param>
        private void LogWarning(string message)
        {
            // Warnings keep the import going but make the completed event carry the Warning state.
            Logger.Warn(message);

            SetImportActivityResultState(ActivityResultState.Warning);
        }

        /// <summary>
        /// Reads the or create channels.
        /// </summary>
        /// <param name="importedChannels">The imported channels.</param>
        /// <param name="structuralDbLayer">The structural db layer.</param>
        /// <param name="configInfo">The config info.</param>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        private static IList<IChannel> ReadOrCreateChannels(IList<IChannel> importedChannels, IStructuralDatabaseLayer structuralDbLayer, ConfigurationInfo configInfo, IDevice device)
        {
            // search existing configurations to find the correct one
            var existingChannels = SearchMatchingChannelsInExistingDeviceConfigurations(device.Configurations, importedChannels);
            // No configuration matched, so a new one is created from the imported channel list.
            if (null == existingChannels)
            {
                // no matching existing configuration found
                if (null != device.Configurations && device.Configurations.Count > 0)
                {
                    // Numbers the new configuration after the existing ones, e.g. two existing
                    // configurations give number 3; a device without configurations keeps the
                    // number already in configInfo.
                    configInfo.ConfigNumber = device.Configurations.Count + 1;
                }

                // The channels of the returned configuration are used instead of the imported
                // ones, so the stored readings attach to database channels.
                var config = structuralDbLayer.CreateIfNewConfiguration(device, configInfo);

                existingChannels = config.Channels;
            }
            return existingChannels;
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <param name="structuralDbLayer">The structural db layer.</param>
        /// <param name="topologyNode">The topology node.</param>
        /// <param name="deviceInfo">The device info.</param>
        /// <param name="configInfo">The config info.</param>
        /// <returns></returns>
        private IDevice GetDevice(IStructuralDatabaseLayer structuralDbLayer, IPlantNode topologyNode, DeviceInfo deviceInfo, ConfigurationInfo configInfo)
        {
            IDevice importedDevice;

            // A null node or a node that is not a device leads to finding or creating an imported
            // device; a device node reuses that device.
            if (!IsDeviceNode(topologyNode))
            {
                try
                {
                    // create if not existent
                    // the import wizard asks for no plant node for a CSV file: the device then goes under the root
                    var result = topologyNode == null
                        ? structuralDbLayer.CreateIfNewDevice(_archivService.AccessControlService, deviceInfo, configInfo)
                        : structuralDbLayer.CreateIfNewDevice(_archivService.AccessControlService, deviceInfo, configInfo, topologyNode);

                    // The database layer reported that no parent was created; the caller then logs
                    // the error and stops the import.
                    if (Jalvirio.Fdm.Common.Interfaces.DatabaseService.CreateDeviceStatus.NoParentCreated == result.Status)
                    {
                        return null;
                    }

                    // create audit trail message also for newly created stuff
                    if (null != _archivService.AuditTrailService
                        && CreateDeviceStatus.DeviceAndConfigurationCreated == result.Status)
                    {
                        // An audit entry is written only when both the device and its
                        // configuration were newly created, not when an existing device was found.
                        _archivService.AuditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.AddDevice,
                                                                                        deviceInfo.PlantNodeName,
                                                                                        result.NewlyCreatedPlantNode
                                                                                            .DeviceOrConfigurationId);
                    }

                    // Administrators skip the explicit grant; for any other role, rights are
                    // granted on the created or found device.
                    if (_archivService.AccessControlService.UserRole != UserRoleType.Administrator)
                    {
                        _archivService.GrantAccessRights(result, result.Device, Logger);
                    }

                    importedDevice = result.Device;
                }
                catch (DatabaseException ex)
                {
                    // Database failures set the Error state and return null, which stops the
                    // import.
                    LogError(ex, "calling CreateIfNewDevice failled");
                    return null;
                }
            }
            else
            {
                try
                {
                    //  use existing device which was chosen in topology
                    var dbResultDevice = structuralDbLayer.GetDevice(topologyNode.DeviceOrConfigurationId);
                    // A null result from GetDevice is treated as an error rather than a missing
                    // device being created.
                    if (null == dbResultDevice)
                    {
                        LogError("no database result when trying to get a device");
                        return null;
                    }

                    importedDevice = dbResultDevice.Result;
                }
                catch (DatabaseException ex)
                {
                    LogError(ex, "calling GetDevice failled");
                    return null;
                }
            }
            return importedDevice;
        }

        /// <summary>
        /// Searches the matching channels in existing device configurations.
        /// </summary>
        /// <param name="existingConfigurations">The existing configurations.</param>
        /// <param name="importedChannels">The imported channels.</param>
        /// <returns></returns>
        private static IList<IChannel> SearchMatchingChannelsInExistingDeviceConfigurations(IList<IConfiguration> existingConfigurations, IList<IChannel> importedChannels)
        {
            // Configurations are checked in list order and the first full match wins. Channels are
            // compared position by position on Tag, MeasurementUnit, IsAnalog and DataIntegrity
            // only; other properties such as precision are not compared. For example, the same two
            // channels in swapped order do not match.
            if (null != existingConfigurations)
            {
                foreach (var configuration in existingConfigurations)
                {
                    var existingChannels = configuration.Channels;

                    if (null != existingChannels && null != importedChannels &&
                        existingChannels.Count == importedChannels.Count)
                    {
                        // assume they are the correct channels
                        var allSame = true;
                        var counter = 0;

                        // then check all channels if they are equal
                        foreach (var existingChannel in existingChannels)
                        {
                            if (existingChannel.Tag != importedChannels[counter].Tag ||
                                existingChannel.MeasurementUnit != importedChannels[counter].MeasurementUnit ||
                                existingChannel.IsAnalog != importedChannels[counter].IsAnalog ||
                                existingChannel.DataIntegrity != importedChannels[counter].DataIntegrity)
                            {
                                allSame = false;
                                break;
                            }

                            ++counter;
                        }

                        if (allSame)
                        {
                            // this is the right configuration!
                            return existingChannels;
                        }
                    }
                }
            }

            // Null when there are no configurations or none has an identical channel list.
            return null;
        }

        /// <summary>
        /// Stores the sorted readings of each channel and raises progress from 1 upward; readings
        /// whose column has no channel are not stored.
        /// </summary>
        private void InsertMeasurementDataForDeviceChannels(IDictionary digitalMeasurements, IDictionary analogMeasurements, ICollection<IChannel> channels, IDatabaseService databaseService)
        {
            var dbLayerMeasurements = databaseService.MeasurementDatabaseLayer;

            // Progress starts at 1 before any channel is written.
            _archivService.RaiseProgressEvent(1);

            int actualProgress = 0;

            if (null != dbLayerMeasurements)
            {
                // insert measurement values
                int numChannels = 100;

                // Guards the division; with no channels the loop does not run anyway.
                if (channels.Count > 0)
                    numChannels = 100 / channels.Count;

                foreach (var channel in channels)
                {
                    // Readings are looked up by ChannelNumber, which must equal the source column
                    // index. A channel that is not analog, or an analog channel with no analog
                    // readings for its number, falls through to the digital lookup.
                    if (channel.IsAnalog && analogMeasurements.Contains(channel.ChannelNumber))
                    {
                        // Rows need not be in time order in the file, so each list is sorted in
                        // place by timestamp before it is stored.
                        SortMeasurementValues((IList)analogMeasurements[channel.ChannelNumber]);
                        dbLayerMeasurements.StoreIfNewAnalogMeasurements((IList<IAnalogMeasurement>)analogMeasurements[channel.ChannelNumber], channel);
                    }
                    else
                        if (digitalMeasurements.Contains(channel.ChannelNumber))
                        {
                            SortMeasurementValues((IList)digitalMeasurements[channel.ChannelNumber]);
                            dbLayerMeasurements.StoreIfNewDigitalMeasurements((IList<IDigitalMeasurement>)digitalMeasurements[channel.ChannelNumber], channel);
                        }

                    actualProgress += numChannels;

                    _archivService.RaiseProgressEvent(actualProgress);
                }
            }
        }

        /// <summary>
        /// Sorts a list of IMeasurement values ascending by timestamp
        /// </summary>
        /// <param name="measurements"></param>
        private static void SortMeasurementValues(IList measurements)
        {
            // ArrayList.Adapter wraps the list without copying, so the sort reorders the caller's
            // list in place; null or empty lists are left alone.
            IComparer dateComparer = new MeasurementDateComparer();
            if (null != measurements && measurements.Count > 0)
            {
                var list = ArrayList.Adapter(measurements);
                list.Sort(dateComparer);
            }
        }

        #endregion

        #region import helpers

        /// <summary>
        /// Builds an in-memory workbook from the text file, one worksheet row per line and one cell
        /// per separated field, all stored as trimmed text.
        /// </summary>
        private Workbook CreateWorkbookFromImportedCsv(string fullFileName, char seperator)
        {
            Workbook workbook = new Workbook(WorkbookFormat.Excel2007);
            var ws = workbook.Worksheets.Add("Worksheet");

            // read as plain file
            try
            {
                // read lines, split and write into new xls workbook
                using (var fs = new FileStream(fullFileName, FileMode.Open, FileAccess.Read))
                {
                    // Encoding.Default is the system code page on the .NET Framework; this
                    // StreamReader constructor still detects a byte order mark.
                    using (var sr = new StreamReader(fs, Encoding.Default))
                    {
                        int rowIndex = 0;

                        // Peek returns -1 at end of stream, so every line including the last is
                        // read.
                        while (sr.Peek() > -1)
                        {
                            var lineText = sr.ReadLine();
                            // Empty lines are skipped but rowIndex still advances, so worksheet
                            // rows keep the line positions of the file and a blank line leaves an
                            // empty row.
                            if (!string.IsNullOrEmpty(lineText))
                            {
                                // Consecutive separators give empty fields, e.g. "a;;b" yields
                                // three cells with an empty middle one, which keeps columns
                                // aligned across lines.
                                var arr = lineText.Split(seperator);
                                for (int columnIndex = 0; columnIndex < arr.Length; columnIndex++)
                                {
                                    var value = arr[columnIndex].Trim();
                                    if (string.IsNullOrEmpty(value))
                                    {
                                        // Every field gets a value, so cells up to the last field
                                        // of each line exist; numbers stay text here and are
                                        // parsed later.
                                        ws.Rows[rowIndex].Cells[columnIndex].Value = string.Empty;
                                    }
                                    else
                                    {
                                        ws.Rows[rowIndex].Cells[columnIndex].Value = arr[columnIndex].Trim();
                                    }
                                }
                            }

                            ++rowIndex;
                        }
                    }
                }
            }
            catch (NotSupportedException ex)
            {
                // These exceptions come from opening or reading the file; each logs an Error and
                // returns null, while any other exception propagates to the caller.
                LogError(ex, "Error loading file " + fullFileName);
                return null;
            }
            catch (System.Security.SecurityException ex)
            {
                LogError(ex, "Error loading file " + fullFileName);
                return null;
            }
            catch (IOException ex)
            {
                LogError(ex, "Error loading file " + fullFileName);
                return null;
            }
            catch (ArgumentException ex)
            {
                LogError(ex, "Error loading file " + fullFileName);
                return null;
            }

            return workbook; 
        }

        /// <summary>
        /// Copies the first worksheet of the Excel file into a new workbook, writing an empty
        /// string into blank cells up to the last used column; other worksheets are ignored.
        /// </summary>
        private Workbook CreateWorkbookFromImportedXls(string fullFileName)
        {
            try
            {
                var sourceWorkbook = Workbook.Load(fullFileName);
                // The target uses the default workbook format, unlike the CSV path which creates
                // an Excel 2007 workbook.
                var targetWorkbook = new Workbook();

                var sourceWS = sourceWorkbook.Worksheets[0];

                var targetSheet = targetWorkbook.Worksheets.Add("Worksheet");
                // A count, not an index: columns at or beyond it are dropped from every row.
                var lastUsedColumn = GetLastUsedColumnInWorksheet(sourceWS);

                // Target rows keep the source row index, so the fixed header and first-data row
                // positions still hold after copying.
                foreach (var sourceRow in sourceWS.Rows)
                {
                    for (int counter = 0; counter < lastUsedColumn; counter++)
                    {
                        var sourceCell = sourceRow.Cells[counter];
                        if (null != sourceCell.Value && !string.IsNullOrEmpty(sourceCell.Value.ToString()))
                        {
                            // Values are copied as objects, not converted to text, so a timestamp
                            // cell holding a Double reaches the OLE Automation branch of
                            // TryParseDate.
                            targetSheet.Rows[sourceRow.Index].Cells[counter].Value = sourceCell.Value;
                        }
                        else
                        {
                            targetSheet.Rows[sourceRow.Index].Cells[counter].Value = string.Empty;
                        }
                    }
                }

                return targetWorkbook;
            }
            catch (FileNotFoundException ex)
            {
                // Only a missing file is handled here; any other load failure propagates to the
                // caller.
                LogError(ex, "Error on loading file " + fullFileName);
            }

            return null;
        }

        /// <summary>
        /// Returns the number of columns up to the rightmost non-empty cell in any row, e.g. a last
        /// value in column 4 gives 5; an empty sheet gives 0.
        /// </summary>
        private static int GetLastUsedColumnInWorksheet(Worksheet ws)
        {
            int maxColumn = -1;

            foreach (WorksheetRow row in ws.Rows)
            {
                foreach (var cell in row.Cells)
                {
                    if (null != cell.Value && !String.IsNullOrEmpty(cell.Value.ToString()) &&
                        maxColumn < cell.ColumnIndex)
                    {
                        maxColumn = cell.ColumnIndex;
                    }
                }
            }

            // plus one for index -> complete number of cells
            return maxColumn + 1;
        }

        /// <summary>
        /// Gets a device info
        /// </summary>
        /// <param name="name"></param>
        /// <param name="internalNameExtension"></param>
        /// <returns></returns>
        private static DeviceInfo CreateDeviceInfoForImport(string name, string internalNameExtension)
        {
            // The display name gets the time suffix while the plant node name stays the plain
            // default name.
            return new DeviceInfo
                       {
                           Name = name + " " + internalNameExtension,
                           PlantNodeName = name,
                           DeviceType = DeviceType.Imported,
                           Subtype = 0,
                           DataIntegrity = DataIntegrityType.Infrastructure,
                           SerialNumber = string.Empty,
                           VersionNumber = string.Empty,
                           OnlineSetting =
                               new OnlineCommunicationSetting(
                               Jalvirio.Fdm.Common.Interfaces.DeviceAccessService.DeviceCommunicationType.Undefined)
                       };
        }

        /// <summary>
        /// Gets a configuration info
        /// </summary>
        /// <param name="plantNodeName"></param>
        /// <param name="channels"></param>
        /// <returns></returns>
        private static ConfigurationInfo CreateConfigurationInfo(
            string plantNodeName, List<IChannel> channels)
        {
            // Plant node name and tag both get the default configuration name; the channels decide
            // whether an existing configuration is reused.
            var configurationInfo = new ConfigurationInfo
                                        {
                                            PlantNodeName = plantNodeName,
                                            Tag = plantNodeName,
                                            DataIntegrity = DataIntegrityType.Infrastructure
                                        };

            configurationInfo.AddChannels(channels);

            return configurationInfo;
        }

        /// <summary>
        /// Creates measurement values from given worksheet
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="digitalMeasurementValues"></param>
        /// <param name="analogMeasurementValues"></param>
        private void CreateMeasurementValuesFromGivenWorksheet(Worksheet ws, IDictionary digitalMeasurementValues, IDictionary analogMeasurementValues)
        {
            // The first cell of the header row is used as the exact date format for every
            // timestamp cell; header text that is not a valid format just makes the exact parse
            // fail and the fallbacks apply.
            string formatString = string.Empty;

            foreach (var row in ws.Rows)
            {
                // first row contains the channel names
                switch (row.Index)
                {
                    // Only the first cell of the header row is used here; channel names are read
                    // in CreateChannelsForGivenWorksheet.
                    case ChannelRowIndex:
                        // first row contains the channel names
                        var firstCellValue = row.Cells[0].Value;
                        if (null != firstCellValue)
                        {
                            formatString = firstCellValue.ToString();
                        }

                        break;
                    case UnitsRowIndex:
                        // between first and second row can be any info, eg precision/state texts     
                        // skip
                        break;
                    // Every row from index 2 on is a reading row: column 0 is the timestamp and
                    // each further column one channel.
                    default:

                        // Placeholder only; TryParseDate always overwrites it before any reading
                        // uses it.
                        var timestamp = DateTime.Now;

                        var counter = 0;

                        // counter counts enumerated cells; both workbook builders fill every cell
                        // from column 0 to the last field, so it matches the column index and the
                        // channel number.
                        foreach (var cell in row.Cells)
                        {
                            if (counter == 0)
                            {
                                // first cell contains the date/time
                                if (!TryParseDate(cell.Value, formatString, out timestamp))
                                {
                                    // An unreadable timestamp logs a warning and skips the rest of
                                    // this row; following rows are still read.
                                    LogWarning(string.Format("Wrong timestamp read from row {0} column {1} =>{2}",
                                                             row.Index, cell.ColumnIndex, cell.Value));
                                    break;
                                }
                            }
                            else
                            {
                                string measurementValue = null;

                                if (null != cell.Value)
                                    measurementValue = cell.Value.ToString();

                                if (!(string.IsNullOrEmpty(measurementValue)))
                                {
                                    // Each value is classified on its own text, so a digital word
                                    // in a column holding numbers is stored in the digital map
                                    // under that column number.
                                    if (IsDigitalValue(measurementValue))
                                    {
                                        AddDigitalValuesToList(counter, measurementValue, digitalMeasurementValues,
                                                               timestamp);
                                    }
                                    else
                                    {
                                        var result = AddAnalogValuesToList(
                                            counter,
                                            measurementValue,
                                            timestamp,
                                            analogMeasurementValues);

                                        if (!result)
                                        {
                                            // An unparsable number logs a warning and skips the
                                            // rest of the row; values already added from earlier
                                            // columns of the same row are kept.
                                            LogWarning(string.Format("Invalid analog value read from row {0} column {1} =>{2}", row.Index, cell.ColumnIndex, measurementValue));
                                            break;
                                        }
                                    }
                                }
                            }
                            // Incremented for empty cells too, so later columns keep their channel
                            // numbers.
                            counter++;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Tries to parse a date value, assuming format = invariant culture
        /// </summary>
        /// <param name="value"></param>
        /// <param name="formatString"></param>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        private static bool TryParseDate(object value, string formatString, out DateTime timestamp)
        {
            // A null cell is rejected; the returned timestamp is then meaningless.
            if (null == value)
            {
                timestamp = DateTime.Now;
                return false;
            }

            if (value is Double)
            {
                // Excel numeric cells hold OLE Automation dates; values outside that range make
                // FromOADate throw ArgumentException, which is not caught here.
                timestamp = DateTime.FromOADate((Double)value);
                return true;
            }

            var timetext = value.ToString();

            // Parsing falls back in three steps: the exact header format, then the current
            // culture, then the invariant culture with extra whitespace allowed and local time
            // assumed. On total failure the out value is DateTime.MinValue.
            var tempTimestamp = DateTime.Now;
            bool success = false;

            if (!string.IsNullOrEmpty(formatString))
            {
                success = DateTime.TryParseExact(timetext, formatString, CultureInfo.InvariantCulture,
                                                           DateTimeStyles.None, out tempTimestamp);
            }

            // no success, accept standard formats
            if (!success)
                success = DateTime.TryParse(timetext, out tempTimestamp);

            // still no success, cleaning up assumming invariant culture (english)
            if (!success)
                success = DateTime.TryParse(
                    timetext, CultureInfo.InvariantCulture,
                    DateTimeStyles.AllowLeadingWhite
                    | DateTimeStyles.AllowTrailingWhite
                    | DateTimeStyles.AllowInnerWhite
                    | DateTimeStyles.AssumeLocal, out tempTimestamp);

            timestamp = tempTimestamp;

            return success;
        }

        /// <summary>
        /// Returns false when the text is not a number, so the caller can warn; otherwise the
        /// reading is added to the list for its column, created on demand.
        /// </summary>
        private static bool AddAnalogValuesToList(int channelNumber, string measurementValue, DateTime timestamp, IDictionary analogMeasurementValues)
        {
            var analogValue = CreateAnalogValue(measurementValue, timestamp);

            if (null == analogValue)
                return false; // Value is currupt

            var values = GetAnalogValues(channelNumber, analogMeasurementValues);
            values.Add(analogValue);
            return true;
        }

        /// <summary>
        /// No failure case: it is only called for text that IsDigitalValue accepted.
        /// </summary>
        private static void AddDigitalValuesToList(int channelNumber, string measurementValue, IDictionary digitalMeasurementValues, DateTime timestamp)
        {
            var digitalValue = CreateDigitalValue(measurementValue, timestamp);

            var values = GetDigitalValues(channelNumber, digitalMeasurementValues);
            values.Add(digitalValue);
        }

        /// <summary>
        /// Creates an imported analog reading with limit Ok and state Unknown; returns null when
        /// the text is not a float in the invariant or the current culture.
        /// </summary>
        private static IAnalogMeasurement CreateAnalogValue(string measurementValue, DateTime timestamp)
        {
            IAnalogMeasurement measurement = new AnalogMeasurement();

            measurement.Timestamp = timestamp;
            measurement.MeasurementType = Interfaces.BusinessEntities.MeasurementType.Imported;
            measurement.Limit = LimitType.Ok;
            measurement.State = StateType.Unknown;

            float analogValue;
            bool parse =
                float.TryParse(
                    measurementValue,
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture,
                    out analogValue);

            // The invariant culture rejects a decimal comma because NumberStyles.Float has no
            // thousands separator, so "1,5" is parsed only here, where a culture with a decimal
            // comma reads it as 1.5.
            if (!parse)
            {
                // if string parse fails try with current culture
                parse =
                    float.TryParse(
                        measurementValue,
                        NumberStyles.Float,
                        CultureInfo.CurrentCulture,
                        out analogValue);
            }

            if (!parse)
            {
                return null;
            }

            measurement.Value = analogValue;
            return measurement;
        }

        /// <summary>
        /// The indexer returns null for a missing key on the SortedList passed as IDictionary, so
        /// the first reading of a column creates and registers its list.
        /// </summary>
        private static IList<IAnalogMeasurement> GetAnalogValues(int channelNumber, IDictionary analogMeasurementValues)
        {
            var values = (IList<IAnalogMeasurement>)analogMeasurementValues[channelNumber];

            if (null == values)
            {
                values = new List<IAnalogMeasurement>();
                analogMeasurementValues.Add(channelNumber, values);
            }

            return values;
        }

        /// <summary>
        /// The value is true only for "true", "on" or "high", ignoring case.
        /// </summary>
        private static IDigitalMeasurement CreateDigitalValue(string measurementValue, DateTime timestamp)
        {
            IDigitalMeasurement measurement = new DigitalMeasurement();
            measurement.Timestamp = timestamp;
            measurement.MeasurementType = Interfaces.BusinessEntities.MeasurementType.Imported;
            measurement.Value = GetBooleanValue(measurementValue);
            return measurement;
        }

        private static IList<IDigitalMeasurement> GetDigitalValues(int channelNumber, IDictionary digitalMeasurementValues)
        {
            var values = (IList<IDigitalMeasurement>)digitalMeasurementValues[channelNumber];
            if (null == values)
            {
                values = new List<IDigitalMeasurement>();
                digitalMeasurementValues.Add(channelNumber, values);
            }
            return values;
        }

        /// <summary>
        /// Builds one channel per column from 1 on, numbered by column index. The name comes from
        /// row 0, or "Channel n" when it is blank, and the unit comes from row 1. A column without
        /// a first reading is skipped and leaves a gap, e.g. Time, Temp, blank, Pressure gives
        /// channels 1 and 3.
        /// </summary>
        private static List<IChannel> CreateChannelsForGivenWorksheet(Worksheet ws, ImportFileType fileType)
        {
            var result = new List<IChannel>();

            int counter = 0;

            WorksheetRow firstRow = ws.Rows[0];

            foreach (WorksheetCell columnCell in firstRow.Cells)
            {
                if (counter == 0)
                {
                    counter++;
                    continue;
                }
                var name = "Channel " + counter;

                if (null != columnCell.Value &&
                    !string.IsNullOrEmpty(columnCell.Value.ToString()))
                {
                    name = columnCell.Value.ToString().Trim();
                }

                string unit = null;

                if (null != ws.Rows[UnitsRowIndex].Cells[counter].Value)
                {
                    unit = ws.Rows[UnitsRowIndex].Cells[counter].Value.ToString();
                }

                string channelPreview = null;

                if (null != ws.Rows[FirstMeasurementValueRowIndex] &&
                    null != ws.Rows[FirstMeasurementValueRowIndex].Cells[counter] &&
                    null != ws.Rows[FirstMeasurementValueRowIndex].Cells[counter].Value)
                {
                    channelPreview =
                        ws.Rows[FirstMeasurementValueRowIndex].Cells[counter].Value.ToString().Trim();
                }

                // Columns with no reading in the first data row get no channel, so their later
                // readings are collected but never stored.
                if (string.IsNullOrEmpty(channelPreview))
                {
                    // skip channel without readings (headers files)
                    counter++;
                    continue;
                }

                // The channel type is decided by the first reading alone.
                bool isDigitalChannel = IsDigitalValue(channelPreview);

                // try to read precision from file
                byte precision = 0;

                if (!isDigitalChannel)
                {
                    precision = GetAnalogChannelPrecision(ws, fileType, counter);
                }

                var newChannel = GetChannel(
                    counter,
                    name,
                    unit,
                    isDigitalChannel,
                    DefaultLowStateText,
                    DefaultHighStateText,
                    precision);

                result.Add(newChannel);

                counter++;
            }

            return result;
        }

        /// <summary>
        /// Excel imports always get 4 decimals. For CSV the column is scanned and the longest
        /// fractional part among values that parse as numbers wins, e.g. "1.5", "2.125" and "3"
        /// give 3.
        /// </summary>
        private static byte GetAnalogChannelPrecision(Worksheet ws, ImportFileType fileType, int columnIndex)
        {
            const int max = 4;
            byte precision = 0;

            // XLS needs way to many rows to analyse -> 4 digits is OK IMO
            if (fileType == ImportFileType.Excel)
            {
                // Excel columns are not scanned; 4 decimals is used regardless of the data.
                precision = max;
            }
            else
            {
                foreach (var measurementRow in ws.Rows)
                {
                    // skip fist 2 rows
                    if (measurementRow.Index == ChannelRowIndex || measurementRow.Index == UnitsRowIndex)
                        continue;

                    if (null != measurementRow.Cells[columnIndex])
                    {
                        var cell = measurementRow.Cells[columnIndex];
                        var value = cell.Value;

                        if (null != value)
                        {
                            var analogValue =
                                CreateAnalogValue(
                                    Convert.ToString(value),
                                    DateTime.Now);

                            if (null != analogValue)
                            {
                                // The text is split on both '.' and ',' so either decimal mark
                                // counts, and the second part gives the number of decimals.
                                var precisionSplit = value.ToString().Split('.', ',');
                                if (precisionSplit.Length > 1)
                                {
                                    // 2nd item = precision
                                    var currentPrecision = (byte)precisionSplit[1].Length;

                                    if (currentPrecision > precision)
                                    {
                                        // found new max precision
                                        precision = currentPrecision;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return precision;
        }

        /// <summary>
        /// Digital channels get the given state texts and the default value type; analog channels
        /// get the precision and the instantaneous value type. Both use infrastructure data
        /// integrity.
        /// </summary>
        private static IChannel GetChannel(int channelNumber, string channelName, string unit, bool isDigitalChannel, string defaultLowStateText, string defaultHighStateTest, byte defaultPrecision)
        {
            IChannel channel;

            if (isDigitalChannel)
            {
                channel = new DigitalChannel(channelNumber, channelName, defaultLowStateText, defaultHighStateTest, unit, DigitalChannelValueType.Default, DataIntegrityType.Infrastructure);
            }
            else
            {
                //precision = 0 => show all precision up to 32bit
                channel = new AnalogChannel(channelNumber, channelName, unit, defaultPrecision, AnalogChannelValueType.Instantaneous, false, DataIntegrityType.Infrastructure, string.Empty);
            }

            return channel;
        }

        #endregion

        #region helpers

        /// <summary>
        /// Chooses how analog precision is determined: scanned for CSV, fixed for Excel.
        /// </summary>
        private enum ImportFileType
        {
            Csv,
            Excel
        }

        /// <summary>
        /// Orders measurements by timestamp for ArrayList.Sort; both items must be IMeasurement or
        /// the cast throws, and readings with equal timestamps keep no particular order.
        /// </summary>
        private class MeasurementDateComparer : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                return ((IMeasurement)x).Timestamp.CompareTo(((IMeasurement)y).Timestamp);
            }
            
            #endregion
        }

        private static bool IsDigitalValue(string value)
        {
            // Requires the whole text to match a known word, ignoring case but not surrounding
            // spaces.
            return -1 != Array.FindIndex(KnownDigitalValues, s => s.Equals(value, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsDeviceNode(IPlantNode topologyNode)
        {
            // Null counts as not a device node, which leads to creating a device under the root.
            return topologyNode != null && PlantNodeType.Device.Equals(topologyNode.PlantNodeType);
        }

        private static bool GetBooleanValue(string value)
        {
            return -1 != Array.FindIndex(DigitalValuesTrueList, s => s.Equals(value, StringComparison.OrdinalIgnoreCase));
        }
       
        private void SetImportActivityResultState(ActivityResultState resultState)
        {
            // Overwrites instead of combining, so the stored state is the one from whichever
            // helper ran last.
            _resultState = resultState;
        }

        private ActivityResultState GetImportActivityResultState()
        {
            return _resultState;
        }

        #endregion

        #endregion
    }
}
