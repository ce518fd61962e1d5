/*
 * Supplies the shared formatting and data-access helpers for derived export report templates. The
 * constructor copies option and export settings into protected properties. Those properties decide
 * whether a timestamp becomes one cell or separate date and time cells, whether text is quoted,
 * and which decimal separator numbers use. GetTimeValues and both GetStartStopTimeValues overloads
 * wrap timestamps in DateTimeColumn objects and pass them through GetDataObjectString, which picks
 * the formatter by column type and applies quoting. The channel report queries shift the requested
 * period from device local time to UTC for UTC-capable devices and shift the results back, and
 * SendProgressEvent reports clamped percentages to Progress subscribers.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Shared.Logging;

#endregion

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
  /// <summary>
  ///   Base report template for all report templates
  /// </summary>
  internal class BaseReportTemplate
  {
    #region Fields

    /// <summary>
    /// Fixed German culture, read only by ConvertDateTimeString, so that method's output does not
    /// depend on the culture of the machine running the export.
    /// </summary>
    private readonly CultureInfo _dateTimeCulture = CultureInfo.GetCultureInfo("de-DE");
    /// <summary>
    /// Shared logger instance; here it records only the database exceptions swallowed in
    /// GetDeviceFromDatabase.
    /// </summary>
    private readonly EventLogger _logger = EventLogger.Instance;

    /// <summary>
    /// Created once per template instance and attached to every progress event it raises, so each
    /// event from one template carries the same id.
    /// </summary>
    private readonly Guid _progressGuid = Guid.NewGuid();
    /// <summary>
    /// Kept for the whole lifetime of the template; its ReportSelection is read on every channel
    /// report query to choose between overlapping and stop-time selection.
    /// </summary>
    private readonly ExportSettings _exportSettings;

    #endregion

    #region Constructor

    /// <summary>
    ///   Base report template constructor
    /// </summary>
    /// <param name="exportService"> Export service instance </param>
    /// <param name="optionSettings"> The option settings. </param>
    /// <param name="exportSettings"> The export Settings. </param>
    protected BaseReportTemplate(ExportService exportService, OptionSettings optionSettings,
                                 ExportSettings exportSettings)
    {
      // The export service is read later by GetFormattedChannelTag to reach its TopologyService,
      // so a template needs it before any channel tag is formatted.
      ExportService = exportService;


      _exportSettings = exportSettings;
      // The flags are read from optionSettings only here, so changing optionSettings after
      // construction has no effect on this template; only TimeFormat can still be changed, by
      // derived classes through its protected setter.
      GenerateHeader = optionSettings.GenerateHeader;
      DateTimeToDifferentColumns = optionSettings.DateTimeToDifferentColumns;
      ExportLimitInformation = optionSettings.ExportLimitInformation;
      ExportStatusInformation = optionSettings.ExportStatusInformation;
      TimeFormat = optionSettings.TimeFormat;
      UseDecimalComma = optionSettings.UseCommaDigit;
      ValuesInInvertedCommas = optionSettings.UseInvertedCommaValues;
      TextInInvertedCommas = optionSettings.TextInInvertedCommas;
      HeaderIncludesBatchInfo = exportSettings.HeaderIncludesBatchInfo;
      // Batches keeps a reference to the list held by exportSettings rather than copying its
      // items.
      Batches = exportSettings.Batches;
    }

    #endregion

    #region Events

    /// <summary>
    /// Raised only through SendProgressEvent, with a percentage already clamped to the range 1 to
    /// 100.
    /// </summary>
    public event EventHandler<ProgressEventArgs> Progress;

    #endregion

    #region Properties

    /// <summary>
    ///   Export Service instance
    /// </summary>
    protected ExportService ExportService { get; private set; }

    /// <summary>
    ///   Gets or sets the name of the export report.
    /// </summary>
    /// <value> The name of the export report. </value>
    public virtual string Name
    {
      // The base template has no name, so ToString also yields an empty string unless a derived
      // class overrides Name.
      get { return string.Empty; }
    }

    protected bool GenerateHeader { get; private set; }
    protected bool DateTimeToDifferentColumns { get; private set; }
    protected bool ExportLimitInformation { get; private set; }
    protected bool ExportStatusInformation { get; private set; }
    protected TimeFormatTypes TimeFormat { get; set; }
    protected bool UseDecimalComma { get; private set; }
    protected bool ValuesInInvertedCommas { get; private set; }
    protected bool TextInInvertedCommas { get; private set; }

    protected bool HeaderIncludesBatchInfo { get; private set; }
    protected IList<IBatch> Batches { get; private set; }

    /// <summary>
    /// Passed on to DateTimeFormatter for time and full date-time cells; date-only cells ignore it.
    /// </summary>
    public bool ShowTimestampsWith100MillisecondsPrecisision { get; set; }

    #endregion

    /// <summary>
    ///   Gets the result table.
    /// </summary>
    /// <param name="reportInfo"> </param>
    /// <returns> </returns>
    public virtual ResultTable GetResultTable(ReportInfo reportInfo)
    {
      // Default implementation returns a table built only from reportInfo; derived templates
      // override this to fill it.
      return new ResultTable(reportInfo);
    }

    #region Public Methods

    /// <summary>
    ///   Returns the name of the export report template.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // Delegates to the virtual Name, so a template lists under whatever name its derived class
      // reports.
      return Name;
    }

    /// <summary>
    ///   Applies to a string the inverted commas if required.
    /// </summary>
    /// <param name="text"> The text. </param>
    /// <returns> </returns>
    protected string ApplyInvertedCommas(string text)
    {
      // Quoting is controlled only by TextInInvertedCommas; with it off the text comes back
      // unchanged, including null.
      if (!TextInInvertedCommas)
      {
        return text;
      }

      // Wraps the text in double quotes as it stands, so abc becomes "abc"; quote characters
      // already inside the text are left as they are.
      return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", text);
    }

    /// <summary>
    ///   Gets the data object string.
    /// </summary>
    /// <param name="dataObject"> The data object. </param>
    /// <returns> </returns>
    protected string GetDataObjectString(object dataObject)
    {
      // A null value is written as the literal text null rather than as an empty cell.
      if (dataObject == null)
      {
        return "null";
      }

      var dataObjectString = dataObject.ToString();

      // A plain DateTime uses the current culture's short date and short time patterns and is
      // never quoted. Only DateTimeColumn values below get the fixed formatter and quoting.
      if (dataObject is DateTime)
      {
        dataObjectString = ((DateTime) dataObject).ToShortDateString() + " " + ((DateTime) dataObject).ToShortTimeString();
      }

      var dateTimeColumn = dataObject as DateTimeColumn;

      // A DateTimeColumn is not a DateTime, so only this block shapes it. The switch picks the
      // formatter by ColumnType and quotes the result.
      if (dateTimeColumn != null)
      {
        var dateTime = dateTimeColumn.DateTime;

        // A ColumnType outside the three cases leaves the result as the object's own ToString
        // output.
        switch (dateTimeColumn.ColumnType)
        {
          case DateTimeEnum.Time:
            dataObjectString = ApplyInvertedCommas(DateTimeFormatter.DateTimeToLongTimeString(dateTime, ShowTimestampsWith100MillisecondsPrecisision));
            break;

          case DateTimeEnum.Date:
            dataObjectString = ApplyInvertedCommas(DateTimeFormatter.DateTimeToShortDateString(dateTime));
            break;

          case DateTimeEnum.DateTime:
            dataObjectString = ApplyInvertedCommas(DateTimeFormatter.DateTimeFullString(dateTime, ShowTimestampsWith100MillisecondsPrecisision));
            break;
        }
      }

      return dataObjectString;
    }

    /// <summary>
    ///   Gets the time values.
    /// </summary>
    /// <param name="timeStamp"> The time stamp. </param>
    /// <returns> </returns>
    protected object[] GetTimeValues(DateTime timeStamp)
    {
      object[] valueArray;

      // The result length depends on DateTimeToDifferentColumns. With it on, the array is [date,
      // time]; with it off, it is a single combined date-time string. Callers must size their
      // columns to match.
      if (DateTimeToDifferentColumns)
      {
        valueArray = new object[2];

        var dateTimeColumn = new DateTimeColumn
                             {
                               ColumnType = DateTimeEnum.Date,
                               DateTime = timeStamp
                             }; // Date

        // Every cell is already a formatted and possibly quoted string, not a DateTime, because
        // each one goes through GetDataObjectString.
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 0);

        dateTimeColumn = new DateTimeColumn
                         {
                           ColumnType = DateTimeEnum.Time,
                           DateTime = timeStamp
                         }; // Time

        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 1);
      }
      else
      {
        valueArray = new object[1];

        var dateTimeColumn = new DateTimeColumn
                             {
                               ColumnType = DateTimeEnum.DateTime,
                               DateTime = timeStamp
                             };

        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 0);
      }

      return valueArray;
    }

    
    /// <summary>
    ///   Gets the start stop time values.
    /// </summary>
    /// <param name="report"> The report. </param>
    /// <returns> </returns>
    protected object[] GetStartStopTimeValues(IReportBase report)
    {
      object[] valueArray;

      // With separate columns the layout is [start date, start time, stop date, stop time,
      // duration], five cells. Without them it is [start date-time, stop date-time, duration],
      // three cells. Duration is always the last cell.
      if (DateTimeToDifferentColumns)
      {
        valueArray = new object[5];

        var dateTimeColumn = new DateTimeColumn
                             {
                               ColumnType = DateTimeEnum.Date,
                               DateTime = report.StartTime
                             };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 0);

        dateTimeColumn = new DateTimeColumn
                         {
                           ColumnType = DateTimeEnum.Time,
                           DateTime = report.StartTime
                         };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 1);

        dateTimeColumn = new DateTimeColumn
                         {
                           ColumnType = DateTimeEnum.Date,
                           DateTime = report.StopTime
                         };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 2);

        dateTimeColumn = new DateTimeColumn
                         {
                           ColumnType = DateTimeEnum.Time,
                           DateTime = report.StopTime
                         };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 3);

        // External analysis kinds report duration in minutes and all others in seconds. Both come
        // from report.TimePeriod, not from StopTime minus StartTime.
        var durationFormat = AnalyisTypeCheck.IsExternal(report.AnalysisKind)
                               ? ReportDurationFormat.Minutes
                               : ReportDurationFormat.Seconds;
        var duration = DateTimeFormatter.GetReportDuration(report.TimePeriod, durationFormat);
        // The duration is text, so it is quoted through ApplyInvertedCommas directly rather than
        // through GetDataObjectString.
        valueArray.SetValue(ApplyInvertedCommas(duration), 4);
      }
      else
      {
        valueArray = new object[3];

        var dateTimeColumn = new DateTimeColumn
                             {
                               ColumnType = DateTimeEnum.DateTime,
                               DateTime = report.StartTime
                             };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 0);

        dateTimeColumn = new DateTimeColumn
                         {
                           ColumnType = DateTimeEnum.DateTime,
                           DateTime = report.StopTime
                         };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 1);

        var durationFormat = AnalyisTypeCheck.IsExternal(report.AnalysisKind)
                               ? ReportDurationFormat.Minutes
                               : ReportDurationFormat.Seconds;
        var duration = DateTimeFormatter.GetReportDuration(report.TimePeriod, durationFormat);
        valueArray.SetValue(ApplyInvertedCommas(duration), 2);
      }

      return valueArray;
    }

    /// <summary>
    /// Same layout and duration rule as the IReportBase overload above, taking its values from an
    /// alarm report instead.
    /// </summary>
    protected object[] GetStartStopTimeValues(IAlarmReport report)
    {
      object[] valueArray;

      if (DateTimeToDifferentColumns)
      {
        valueArray = new object[5];

        var dateTimeColumn = new DateTimeColumn
        {
          ColumnType = DateTimeEnum.Date,
          DateTime = report.StartTime
        };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 0);

        dateTimeColumn = new DateTimeColumn
        {
          ColumnType = DateTimeEnum.Time,
          DateTime = report.StartTime
        };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 1);

        dateTimeColumn = new DateTimeColumn
        {
          ColumnType = DateTimeEnum.Date,
          DateTime = report.StopTime
        };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 2);

        dateTimeColumn = new DateTimeColumn
        {
          ColumnType = DateTimeEnum.Time,
          DateTime = report.StopTime
        };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 3);

        var durationFormat = AnalyisTypeCheck.IsExternal(report.AnalysisKind)
          ? ReportDurationFormat.Minutes
          : ReportDurationFormat.Seconds;
        var duration = DateTimeFormatter.GetReportDuration(report.TimePeriod, durationFormat);
        valueArray.SetValue(ApplyInvertedCommas(duration), 4);
      }
      else
      {
        valueArray = new object[3];

        var dateTimeColumn = new DateTimeColumn
        {
          ColumnType = DateTimeEnum.DateTime,
          DateTime = report.StartTime
        };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 0);

        dateTimeColumn = new DateTimeColumn
        {
          ColumnType = DateTimeEnum.DateTime,
          DateTime = report.StopTime
        };
        valueArray.SetValue(GetDataObjectString(dateTimeColumn), 1);

        var durationFormat = AnalyisTypeCheck.IsExternal(report.AnalysisKind)
          ? ReportDurationFormat.Minutes
          : ReportDurationFormat.Seconds;
        var duration = DateTimeFormatter.GetReportDuration(report.TimePeriod, durationFormat);
        valueArray.SetValue(ApplyInvertedCommas(duration), 2);
      }

      return valueArray;
    }

    /// <summary>
    ///   Converts the date time string.
    /// </summary>
    /// <param name="dateTime"> The date time. </param>
    /// <returns> </returns>
    protected string ConvertDateTimeString(DateTime dateTime)
    {
      // Always produces day.month.year with a 24-hour clock regardless of the option settings; for
      // example, 5 March 2021 14:07:09 becomes 05.03.2021 14:07:09.
      return dateTime.ToString("dd.MM.yyyy HH:mm:ss", _dateTimeCulture);
    }

    /// <summary>
    ///   Applies the number format.
    /// </summary>
    /// <param name="value"> The value. </param>
    /// <returns> </returns>
    protected string ApplyNumberSeparator(string value)
    {
      // Every occurrence is swapped, not just the last. With UseDecimalComma, 12.5 becomes 12,5;
      // without it, 12,5 becomes 12.5.
      if (UseDecimalComma)
      {
        return value.Replace('.', ',');
      }

      return value.Replace(',', '.');
    }

    /// <summary>
    ///   Gets the analog channel reports.
    /// </summary>
    /// <param name="measurementDatabaseLayer"> The measurement database layer. </param>
    /// <param name="device"> The device. </param>
    /// <param name="channelInfo"> The channel info. </param>
    /// <param name="period"> The period. </param>
    /// <returns> </returns>
    protected DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(
      IMeasurementDatabaseLayer measurementDatabaseLayer, IDevice device, ChannelInfo channelInfo, IPeriod period)
    {
      // Without a database layer the caller gets an empty list instead of null, so result loops
      // need no null check. The second constructor argument is false here.
      if (measurementDatabaseLayer == null)
      {
        return new DatabaseResultList<IAnalogChannelReport>(new List<IAnalogChannelReport>(0), false);
      }

      IPeriod periodToUse = period;
      // The database is queried in UTC for devices that support it, so the requested local-time
      // period is shifted first. For example, with an offset of +1 hour, a request for 10:00 to
      // 11:00 queries 09:00 to 10:00.
      if (device != null && UtcConverter.DeviceSupportsUtc(device.DeviceType))
      {
        periodToUse = LocalTimeToUtcTime(device, period);
      }

      DatabaseResultList<IAnalogChannelReport> resultList;
      // Overlapping selection uses the general query; any other selection type uses the stop-time
      // variant. Both receive the same channel, configuration id, period and analysis type.
      if (_exportSettings.ReportSelection == ReportSelectionType.Overlapping)
      {
        resultList = measurementDatabaseLayer.GetAnalogChannelReports(channelInfo.Channel,
                                                                      channelInfo.Configuration.DatabaseId, periodToUse,
                                                                      channelInfo.AnalysisType);
      }
      else
      {
        resultList = measurementDatabaseLayer.GetAnalogChannelReportsByStopTime(channelInfo.Channel,
                                                                                channelInfo.Configuration.DatabaseId,
                                                                                periodToUse, channelInfo.AnalysisType);
      }

      // The results are converted back so their timestamps match the local-time period the caller
      // asked for. The report objects are changed in place.
      if (resultList.Results != null && device != null && UtcConverter.DeviceSupportsUtc(device.DeviceType))
      {
        var utcConverter = new UtcConverter(device);
        // A zero offset makes the conversion a no-op, so the loop is skipped.
        if (utcConverter.OffsetIsNotZero)
        {
          foreach (var analogChannelReport in resultList.Results)
          {
            analogChannelReport.StartTime = utcConverter.UtcToDeviceTime(analogChannelReport.StartTime);
            analogChannelReport.StopTime = utcConverter.UtcToDeviceTime(analogChannelReport.StopTime);
            // Analog reports also carry the timestamps of their minimum and maximum values, and
            // these need the same shift as start and stop.
            analogChannelReport.MinTimestamp = utcConverter.UtcToDeviceTime(analogChannelReport.MinTimestamp);
            analogChannelReport.MaxTimestamp = utcConverter.UtcToDeviceTime(analogChannelReport.MaxTimestamp);
          }
        }
      }

      return resultList;
    }

    /// <summary>
    ///   Gets the digital channel reports.
    /// </summary>
    /// <param name="measurementDatabaseLayer"> The measurement database layer. </param>
    /// <param name="device"> The device. </param>
    /// <param name="channelInfo"> The channel info. </param>
    /// <param name="period"> The period. </param>
    /// <returns> </returns>
    protected DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(
      IMeasurementDatabaseLayer measurementDatabaseLayer, IDevice device, ChannelInfo channelInfo, IPeriod period)
    {
      // Mirrors GetAnalogChannelReports: an empty list without a layer, the same UTC shift of the
      // query period, and the same choice of query by ReportSelection.
      if (measurementDatabaseLayer == null)
      {
        return new DatabaseResultList<IDigitalChannelReport>(new List<IDigitalChannelReport>(0), false);
      }

      IPeriod periodToUse = period;
      if (device != null && UtcConverter.DeviceSupportsUtc(device.DeviceType))
      {
        periodToUse = LocalTimeToUtcTime(device, period);
      }

      DatabaseResultList<IDigitalChannelReport> resultList;
      if (_exportSettings.ReportSelection == ReportSelectionType.Overlapping)
      {
        resultList = measurementDatabaseLayer.GetDigitalChannelReports(channelInfo.Channel,
                                                                       channelInfo.Configuration.DatabaseId,
                                                                       periodToUse, channelInfo.AnalysisType);
      }
      else
      {
        resultList = measurementDatabaseLayer.GetDigitalChannelReportsByStopTime(channelInfo.Channel,
                                                                                 channelInfo.Configuration.DatabaseId,
                                                                                 periodToUse, channelInfo.AnalysisType);
      }

      // Digital reports have only start and stop times to convert back to device time.
      if (resultList.Results != null && device != null && UtcConverter.DeviceSupportsUtc(device.DeviceType))
      {
        var utcConverter = new UtcConverter(device);
        if (utcConverter.OffsetIsNotZero)
        {
          foreach (var digitalChannelReport in resultList.Results)
          {
            digitalChannelReport.StartTime = utcConverter.UtcToDeviceTime(digitalChannelReport.StartTime);
            digitalChannelReport.StopTime = utcConverter.UtcToDeviceTime(digitalChannelReport.StopTime);
          }
        }
      }

      return resultList;
    }

    /// <summary>
    ///   Gets the device from database.
    /// </summary>
    /// <param name="structuralDatabaseLayer"> The structural database database layer. </param>
    /// <param name="configurationDatabaseId"> The configuration database id. Equal to device database id! </param>
    /// <returns> </returns>
    protected IDevice GetDeviceFromDatabase(IStructuralDatabaseLayer structuralDatabaseLayer,
                                            long configurationDatabaseId)
    {
      // A missing layer yields null, just like a failed lookup, so callers must handle a null
      // device either way.
      if (structuralDatabaseLayer == null)
      {
        return null;
      }

      try
      {
        // A bare BusinessEntity carrying only the id serves as the lookup key. The configuration
        // id is passed as the device id, which relies on the two ids being equal.
        IBusinessEntity businessEntity = new BusinessEntity
                                         {
                                           DatabaseId = configurationDatabaseId
                                         };

        var databaseResult = structuralDatabaseLayer.GetDevice(businessEntity);

        return databaseResult.Result;
      }
      catch (Interfaces.Exceptions.DatabaseException exception)
      {
        _logger.Error(exception);
        return null;
      }
    }

    /// <summary>
    ///   Gets the configuration from database.
    /// </summary>
    /// <param name="device"> The device. </param>
    /// <param name="configurationDatabaseId"> The configuration database id. </param>
    /// <returns> </returns>
    protected IConfiguration GetConfigurationFromDevice(IDevice device, long configurationDatabaseId)
    {
      // A null device or a device with no configuration list yields null, just as when no
      // configuration matches.
      if (device == null || device.Configurations == null)
      {
        return null;
      }

      // Linear search that returns the first configuration whose DatabaseId matches.
      foreach (var configuration in device.Configurations)
      {
        if (configuration.DatabaseId == configurationDatabaseId)
        {
          return configuration;
        }
      }

      return null;
    }


    /// <summary>
    ///   Sends the progress event.
    /// </summary>
    /// <param name="progress"> The progress. </param>
    protected void SendProgressEvent(float progress)
    {
      // The handler is copied to a local first, so a subscriber leaving between the null check and
      // the call cannot cause a null invocation.
      var handler = Progress;
      if (handler != null)
      {
        // Convert.ToInt32 rounds halves to the nearest even number, so 2.5 gives 2 and 3.5 gives
        // 4.
        var currentProgress = Convert.ToInt32(progress);

        // Clamps the value to the range 1 to 100. For example, 0.3 becomes 0 and then 1, and 150
        // becomes 100, so subscribers never see 0 or values above 100.
        currentProgress = Math.Max(currentProgress, 1);
        currentProgress = Math.Min(currentProgress, 100);

        var e = new ProgressEventArgs(currentProgress, _progressGuid);

        handler(this, e);
      }
    }

    /// <summary>
    /// Tells GetDataObjectString which part of a DateTimeColumn's timestamp to write: date only,
    /// time only, or both in one cell.
    /// </summary>
    public enum DateTimeEnum
    {
      Date,
      Time,
      DateTime
    }

    /// <summary>
    ///   Gets the formatted channel tag.
    /// </summary>
    /// <param name="device"> The device. </param>
    /// <param name="channelTag"> The channel tag. </param>
    /// <param name="multipleDevicesSelected"> </param>
    /// <returns> </returns>
    protected string GetFormattedChannelTag(IDevice device, string channelTag, bool multipleDevicesSelected)
    {
      // The device name comes from the topology node of the device. Without a topology service or
      // a matching node, the name stays empty.
      ITopologyService topologyService = ExportService.TopologyService;

      string deviceName = String.Empty;
      if (topologyService != null)
      {
        var deviceTopologyNode = topologyService.GetDeviceNode(device);
        if (deviceTopologyNode != null)
        {
          deviceName = deviceTopologyNode.Name;
        }
      }

      // The device name is prefixed only when several devices are exported and a name was found.
      // Otherwise the bare tag is used, so a missing name never produces a leading " - ".
      if (!multipleDevicesSelected || String.IsNullOrEmpty(deviceName))
      {
        return ApplyInvertedCommas(channelTag);
      }
      // For example, device Boiler and tag T1 give Boiler - T1, which is then quoted as one unit
      // when TextInInvertedCommas is set.
      return ApplyInvertedCommas(String.Format(CultureInfo.InvariantCulture, "{0} - {1}", deviceName, channelTag));
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Turns a device-local period into a UTC period by subtracting the device offset from both
    /// ends and copying Range unchanged. The input period is not modified.
    /// </summary>
    private static IPeriod LocalTimeToUtcTime(IDevice device, IPeriod period)
    {
      var utcConverter = new UtcConverter(device);

      // For example, with an offset of +2 hours, 08:00 to 09:00 local becomes 06:00 to 07:00 UTC.
      // A negative offset moves the period later instead.
      var utcPeriod = new Period(period.StartTime - utcConverter.Offset, period.StopTime - utcConverter.Offset)
                      {
                        Range = period.Range
                      };
      return utcPeriod;
    }

    #endregion
  }
}
