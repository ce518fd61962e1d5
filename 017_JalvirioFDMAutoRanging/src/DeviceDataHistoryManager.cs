namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Shared.Logging;

    /// <summary>
    ///     Provides methods to create and update device data history
    /// </summary>
    public class DeviceDataHistoryManager : IDeviceDataHistoryManager
    {
        private const char DeviceDataHistorySplitter = '_';
        private readonly EventLogger Logger = EventLogger.Instance;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceDataHistoryManager" /> class
        /// </summary>
        /// <param name="dbService">Database service</param>
        public DeviceDataHistoryManager(IDatabaseService dbService)
        {
            if (dbService == null)
            {
                throw new ArgumentNullException("dbService");
            }

            this.IsDatabaseConnected = dbService.IsDatabaseLayerAvailable;
            this.DatabaseLayer = dbService.AutomaticDatabaseLayer;
            this.StructuralDatabaseLayer = dbService.StructuralDatabaseLayer;
        }

        /// <summary>
        ///     Gets or sets the structural database layer
        /// </summary>
        private IStructuralDatabaseLayer StructuralDatabaseLayer { get; set; }

        /// <summary>
        ///     Gets or sets the database layer
        /// </summary>
        private Interfaces.DatabaseService.Automatic.IAutomaticDatabaseLayer DatabaseLayer { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the database layer is connected
        /// </summary>
        private bool IsDatabaseConnected { get; set; }

        /// <summary>
        ///     Updates the device data history.
        /// </summary>
        /// <param name="args">The <see cref="T:Jalvirio.Fdm.Common.Interfaces.Events.DeviceDataReadStateEventArgs" /> instance containing the event data.</param>
        /// <returns><c>True</c> if the data history has been updated; otherwise <c>false</c>.</returns>
        public bool UpdateDeviceDataHistory(DeviceDataReadStateEventArgs args)
        {
            return this.UpdateDeviceDataHistory(args, DateTime.UtcNow);
        }

        /// <summary>
        ///     Updates the device data history.
        /// </summary>
        /// <param name="args">The <see cref="T:Jalvirio.Fdm.Common.Interfaces.Events.DeviceDataReadStateEventArgs" /> instance containing the event data.</param>
        /// <param name="timeStamp">The time stamp.</param>
        /// <returns><c>True</c> if the data history has been updated; otherwise <c>false</c>.</returns>
        public bool UpdateDeviceDataHistory(DeviceDataReadStateEventArgs args, DateTime timeStamp)
        {
            // invalid event args?
            if (args == null || args.Device == null)
            {
                return false;
            }

            // read not completed?
            if (!args.ImportCompleted)
            {
                // treat as success because nothing to do
                return true;
            }

            // no stop id info available?
            if (args.StopIds == null || args.StopIds.Count <= 0)
            {
                this.Logger.Warn(string.Format(
                    CultureInfo.CurrentCulture, 
                    /*Can't update the device data history because no info available. RecordState: {0}*/
                    "Can't update the device data history because no info available. RecordState: {0}", 
                    args.RecordState));
                return true;
            }

            // is a connection available?
            if (!this.IsDatabaseConnected)
            {
                this.Logger.Error(string.Format(
                    CultureInfo.CurrentCulture, 
                    /*Can't update the device data history because no database connection available.*/
                    "Can't update the device data history because no database connection available."));
                return false;
            }

            try
            {
                // delete the current first
                this.DeleteDeviceDataHistory(args.Device);

                foreach (DatabaseIds stopId in args.StopIds)
                {
                    var dataHistory = new AutomaticDeviceDataHistory
                                          {
                                              ConfigurationId =
                                                  stopId.Configuration.DatabaseId, 
                                              DeviceId = 
                                                  args.Device
                                                  .DatabaseId, 
                                              FireTime = 
                                                  timeStamp
                                                  .Ticks
                                              , 
                                              ErrorCode = 
                                                  (long)args
                                                  .RecordState
                                              , 
                                              HasCurrentIds = 
                                                  true, 
                                              FirstAnalogMeasurementId = 
                                                  stopId.AnalogMeasurementStartId.HasValue
                                                      ? stopId.AnalogMeasurementStartId
                                                          .Value
                                                      : -1, 
                                              LastAnalogMeasurementId = 
                                                  stopId.AnalogMeasurementStopId.HasValue
                                                      ? stopId.AnalogMeasurementStopId
                                                          .Value
                                                      : -1, 
                                              FirstDigitalMeasurementId = 
                                                  stopId
                                                  .DigitalMeasurementStartId.HasValue
                                                      ? stopId
                                                          .DigitalMeasurementStartId
                                                          .Value
                                                      : -1, 
                                              LastDigitalMeasurementId = 
                                                  stopId.DigitalMeasurementStopId.HasValue
                                                      ? stopId.DigitalMeasurementStopId
                                                          .Value
                                                      : -1, 
                                              FirstReportId = 
                                                  stopId.ReportStartId.HasValue
                                                      ? stopId.ReportStartId.Value
                                                      : -1, 
                                              LastReportId = 
                                                  stopId.ReportStopId.HasValue
                                                      ? stopId.ReportStopId.Value
                                                      : -1, 
                                              FirstEventId = 
                                                  stopId.EventStartId.HasValue
                                                      ? stopId.EventStartId.Value
                                                      : -1, 
                                              LastEventId = 
                                                  stopId.EventStopId.HasValue
                                                      ? stopId.EventStopId.Value
                                                      : -1
                                          };

                    this.DatabaseLayer.InsertOrUpdateDeviceDataHistory(dataHistory);
                }

                return true;
            }
            catch (Exception e)
            {
                this.Logger.Error(
                    string.Format(
                        CultureInfo.CurrentCulture, 
                        /*Can't update the device data history. Error: {0}*/
                        "Can't update the device data history. Error: {0}", 
                        e.Message));
            }

            return false;
        }

        /// <summary>
        ///     Exists a used web export downloaded used device
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        ///     <c>True</c> if there's an used device; otherwise <c>false</c>
        /// </returns>
        private bool ExistsDeviceWebExport(IDevice device)
        {
            // read device settings
            List<AutomaticWebExportJob> webExportJobs =
                this.DatabaseLayer.GetAutomaticJobs<AutomaticWebExportJob>();

            if (webExportJobs == null || webExportJobs.Count <= 0)
            {
                return false;
            }

            foreach (AutomaticWebExportJob webExportJob in webExportJobs)
            {
                if (webExportJob.Template == null ||
                    webExportJob.Template.Id < 0)
                {
                    continue;
                }

                // get template
                IVisualizationTemplate template =
                    this.StructuralDatabaseLayer.GetVisualizationTemplate(
                        webExportJob.Template.Id) as
                    IVisualizationTemplate;
                if (template == null)
                {
                    continue;
                }

                IList<ITemplateData> templateDatas = template.TemplateData;
                foreach (ITemplateData templateData in templateDatas)
                {
                    if (device.DatabaseId == templateData.DeviceDatabaseId)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     Gets a combined string safed in the database
        /// </summary>
        /// <param name="deviceDataHistory">The device data history.</param>
        /// <returns>A string combined by history items</returns>
        public string GetDataHistoryString(List<IAutomaticDeviceDataHistory> deviceDataHistory)
        {
            var value = new StringBuilder();
            if (deviceDataHistory != null && deviceDataHistory.Count > 0)
            {
                for (int i = 0; i < deviceDataHistory.Count; i++)
                {
                    value.Append(deviceDataHistory[i].Id);
                    if (i < deviceDataHistory.Count - 1)
                    {
                        value.Append(DeviceDataHistorySplitter);
                    }
                }
            }

            return value.ToString();
        }

        /// <summary>
        ///     Splits the string to get a list of ids
        /// </summary>
        /// <param name="usedHistory">The used history.</param>
        /// <returns>A list of history database ids</returns>
        public List<long> SplitDataHistoryString(string usedHistory)
        {
            var list = new List<long>();
            if (string.IsNullOrEmpty(usedHistory))
            {
                return list;
            }

            // split
            var splitted = usedHistory.Split(DeviceDataHistorySplitter);
            foreach (string s in splitted)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    list.Add(long.Parse(s));
                }
            }

            return list;
        }

        /// <summary>
        ///     Updates the current device data history.
        /// </summary>
        /// <param name="device">The device.</param>
        private void UpdateCurrentDeviceDataHistory(IDevice device)
        {
            if (device == null)
            {
                return;
            }

            this.DatabaseLayer.UpdateCurrentDeviceDataStateHistory(device.DatabaseId, false);
        }

        /// <summary>
        ///     Deletes the device data history.
        /// </summary>
        /// <param name="unUsedDevicedevice">The un used device.</param>
        private void DeleteDeviceDataHistory(IDevice unUsedDevicedevice)
        {
            if (unUsedDevicedevice == null)
            {
                return;
            }

            // remove only the device data
            List<IAutomaticDeviceDataHistory> dataHistories =
                this.DatabaseLayer.GetDeviceDataHistory();
            List<IAutomaticDeviceDataHistory> usedDataHistories =
                dataHistories.FindAll(
                    h => h.DeviceId == unUsedDevicedevice.DatabaseId);

            this.DatabaseLayer.DeleteDeviceDataHistory(usedDataHistories);
        }

        /// <summary>
        ///     Gets the used device data history.
        /// </summary>
        /// <param name="executedJobs">The executed jobs.</param>
        /// <returns>A list of used device data history</returns>
        private List<long> GetUsedDeviceDataHistory(
            IEnumerable<IAutomaticExecutedJobs> executedJobs)
        {
            var dataHistory = new List<long>();
            foreach (IAutomaticExecutedJobs executedJob in executedJobs)
            {
                List<long> splitted =
                    this.SplitDataHistoryString(executedJob.LastUsedDataHistory);
                splitted.ForEach(h =>
                    {
                        if (!dataHistory.Exists(d => d == h))
                        {
                            dataHistory.Add(h);
                        }
                    });
            }

            return dataHistory;
        }
    }
}
