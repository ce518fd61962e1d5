/*
 * Builds the export table for external water reports. For each template channel in the request it
 * reads that channel's stored reports, rejects any result whose checksum fails, extends the
 * table's columns and header for the channel, and appends one formatted row per report. The
 * ResultTable is shared across channels, and a null Header marks the first channel that has
 * results. That channel adds start, stop and duration columns and creates the header lines. Each
 * later channel only adds its status and quantity columns and appends captions to the last two
 * header lines. Any exception ends the loop and is stored on the table rather than thrown.
 */
namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    using System;
    using System.Collections.Generic;
    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.Interfaces.ArchivService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using BusinessEntitiesResources = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;
    using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

    /// <summary>
    /// Export template for external water reports; ToString returns the Name constant as the
    /// template's text.
    /// </summary>
    internal class ExternalWaterReportTemplate : BaseReportTemplate
    {
        public const string Name = "ExternalWaterReport";

        /// <summary>
        /// Number of decimal places used when formatting the seepage amount in the Quantity column.
        /// </summary>
        private const int SEEPAGE_PRECISION = 1;
        public ExternalWaterReportTemplate(ExportService exportService, OptionSettings optionSetting, ExportSettings exportSettings)
            : base(exportService, optionSetting, exportSettings)
        {
        }

        /// <summary>
        /// Markers stored in ResultTable.DataItems to say which value each cell of a row holds; the
        /// Date and Time variants are used instead of the combined DateTime ones when
        /// DateTimeToDifferentColumns is set.
        /// </summary>
        private enum Column
        {
            StartTimeDateTime,

            StartTimeDate,

            StartTimeTime,

            StopTimeDateTime,

            StopTimeDate,

            StopTimeTime,

            Status,

            Quantity,

            Duration,
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Channels are processed in order on one shared table. Because ConfigResultTable replaces
        /// DataItems each time, rows of the first channel with results get the full column set,
        /// while rows of later channels get only their status and quantity cells.
        /// </summary>
        public override ResultTable GetResultTable(ReportInfo reportInfo)
        {
            var resultTable = new ResultTable(reportInfo);

            try
            {
                foreach (var templateChannel in reportInfo.TemplateChannels)
                {
                    var databaseResult = reportInfo.DbAccessService.GetExternalWaterReports(
                        templateChannel.Channel,
                        reportInfo.Period,
                        reportInfo.AnalysisType);

                    // A failed checksum throws; the catch below stores it, so the remaining
                    // channels are skipped but rows already added for earlier channels stay in the
                    // table.
                    if (!databaseResult.IsChecksumValid)
                    {
                        throw new DataManipulationException();
                    }

                    // A channel without results adds neither columns nor header entries, so the
                    // first channel with data is the one that creates the header.
                    if (databaseResult.Results.Count > 0)
                    {
                        resultTable = ConfigResultTable(
                            resultTable,
                            templateChannel.Channel,
                            reportInfo.Configs);

                        foreach (var report in databaseResult.Results)
                        {
                            // The row is sized to the DataItems just set for this channel, for
                            // example seven cells on the first channel with split date and time
                            // plus status, but two cells on later channels.
                            var dataRow = new object[resultTable.DataItems.Length];
                            dataRow = GetReportData(resultTable.DataItems, dataRow, report, reportInfo.AnalysisType);
                            resultTable.AddReportDataRow(report, dataRow, GetStartStopTimeValues(report));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The method returns the table even on failure, so callers must check
                // ErrorWhileExport to tell a partial export from a complete one.
                resultTable.ErrorWhileExport = exception;
            }

            return resultTable;
        }

        /// <summary>
        /// Maps a column marker to its header caption. Start and stop captions are the same for the
        /// combined and the time-only column, and any unmapped value gives an empty string.
        /// </summary>
        private static string GetColumnString(Column column)
        {
            switch (column)
            {
                case Column.StartTimeDateTime:
                    return VisualizationResources.Str_StartTime;
                case Column.StartTimeDate:
                    return VisualizationResources.Str_StartDate;
                case Column.StartTimeTime:
                    return VisualizationResources.Str_StartTime;
                case Column.StopTimeDateTime:
                    return VisualizationResources.Str_StopTime;
                case Column.StopTimeDate:
                    return VisualizationResources.Str_StopDate;
                case Column.StopTimeTime:
                    return VisualizationResources.Str_StopTime;
                case Column.Quantity:
                    return BusinessEntitiesResources.Str_Seepage;
                case Column.Status:
                    return VisualizationResources.Str_Export_Header_Status;
                case Column.Duration:
                    return VisualizationResources.Str_Batch_Header_Duration;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Sets the column layout for one channel and updates the header when GenerateHeader is on.
        /// Example: with split date and time and status export on, the first channel gets
        /// StartTimeDate, StartTimeTime, StopTimeDate, StopTimeTime, Duration, Status and Quantity,
        /// while a later channel gets only Status and Quantity.
        /// </summary>
        private ResultTable ConfigResultTable(
            ResultTable resultTable,
            IChannel channel,
            IEnumerable<IConfiguration> configurations)
        {
            var currentColumns = new List<object>();
            if (resultTable.Header == null)
            {
                if (DateTimeToDifferentColumns)
                {
                    currentColumns.Add(Column.StartTimeDate);
                    currentColumns.Add(Column.StartTimeTime);
                }
                else
                {
                    currentColumns.Add(Column.StartTimeDateTime);
                }

                if (DateTimeToDifferentColumns)
                {
                    currentColumns.Add(Column.StopTimeDate);
                    currentColumns.Add(Column.StopTimeTime);
                }
                else
                {
                    currentColumns.Add(Column.StopTimeDateTime);
                }

                currentColumns.Add(Column.Duration);
            }

            // Status (optional) and Quantity are added for every channel, so each channel adds its
            // own value columns to the right of the shared time columns.
            if (ExportStatusInformation)
            {
                currentColumns.Add(Column.Status);
            }
            currentColumns.Add(Column.Quantity);

            // DataItems is replaced, not extended, so it describes only the columns added for this
            // channel.
            resultTable.DataItems = currentColumns.ToArray();

            if (GenerateHeader)
            {
                var channelData = new List<object>();
                var deviceParameters = new List<object>();
                var field = new List<object>();

                // The line of configuration tags is built only when the header is created, so it
                // is never extended by later channels.
                if (resultTable.Header == null)
                {
                    foreach (var configuration in configurations)
                    {
                        channelData.Add(ApplyInvertedCommas(GetDataObjectString(configuration.Tag)));
                    }
                }

                // Device-parameter line: time and duration columns get their captions, while
                // status and quantity columns get the channel tag, which labels each channel's
                // value columns with the channel they belong to.
                foreach (var columnIndex in currentColumns)
                {
                    if (columnIndex.Equals(Column.StartTimeDateTime) ||
                        columnIndex.Equals(Column.StartTimeDate) ||
                        columnIndex.Equals(Column.StartTimeTime))
                    {
                        deviceParameters.Add(ApplyInvertedCommas(GetColumnString((Column)columnIndex)));
                    }
                    else if (
                        columnIndex.Equals(Column.StopTimeDateTime) ||
                        columnIndex.Equals(Column.StopTimeDate) ||
                        columnIndex.Equals(Column.StopTimeTime))
                    {
                        deviceParameters.Add(ApplyInvertedCommas(GetColumnString((Column)columnIndex)));
                    }
                    else if (columnIndex.Equals(Column.Duration))
                    {
                        deviceParameters.Add(ApplyInvertedCommas(GetColumnString((Column)columnIndex)));
                    }
                    else
                    {
                        deviceParameters.Add(ApplyInvertedCommas(GetDataObjectString(channel.Tag)));
                    }
                }

                // Field line: captions appear only above status and quantity, with empty cells
                // under the time and duration columns, so this line lines up cell by cell with the
                // device-parameter line.
                foreach (var columnIndex in currentColumns)
                {
                    if (columnIndex.Equals(Column.Status) || columnIndex.Equals(Column.Quantity))
                    {
                        field.Add(GetColumnString((Column)columnIndex));
                    }
                    else
                    {
                        field.Add(string.Empty);
                    }
                }

                if (resultTable.Header == null)
                {
                    var headerLines = new List<object[]>();
                    // The enclosing block already required GenerateHeader, so on this path the
                    // header holds three lines: configuration tags, device parameters and field
                    // captions.
                    if (GenerateHeader)
                    {
                        headerLines.Add(channelData.ToArray());
                    }

                    headerLines.Add(deviceParameters.ToArray());
                    headerLines.Add(field.ToArray());
                    resultTable.Header = headerLines;
                }
                else
                {
                    var count = resultTable.Header.Count;
                    deviceParameters.InsertRange(0, resultTable.Header[count - 2]);

                    resultTable.Header[count - 2] = deviceParameters.ToArray();

                    field.InsertRange(0, resultTable.Header[count - 1]);

                    resultTable.Header[count - 1] = field.ToArray();
                }
            }

            return resultTable;
        }

        /// <summary>
        /// Fills dataRow cell by cell according to the column markers. Entries that are not Column
        /// values are skipped and leave their cell unchanged. A wrong report type throws
        /// ArgumentException, which GetResultTable stores as the export error.
        /// </summary>
        private object[] GetReportData(object[] columns, object[] dataRow, object dataObject, AnalysisType analysisType)
        {
            var report = dataObject as IExternalWaterReport;
            if (report == null)
            {
                throw new ArgumentException("Type is not IExternalWaterReport.", "dataObject");
            }

            for (var iColumn = 0; iColumn < columns.Length; iColumn++)
            {
                var columnObject = columns.GetValue(iColumn);
                
                if (columnObject is Column)
                {
                    if (Equals(columnObject, Column.StartTimeDateTime))
                    {
                        // Times are wrapped in a DateTimeColumn so that GetDataObjectString can
                        // format them as date, time or both, according to ColumnType.
                        var col = new DateTimeColumn
                            {
                                ColumnType =
                                    DateTimeEnum.DateTime,
                                DateTime = report.StartTime
                            };
                        dataRow.SetValue(GetDataObjectString(col), iColumn);
                    }
                    else if (Equals(columnObject, Column.StartTimeDate))
                    {
                        var col = new DateTimeColumn
                            {
                                ColumnType =
                                    DateTimeEnum.Date,
                                DateTime = report.StartTime
                            };
                        dataRow.SetValue(GetDataObjectString(col), iColumn);
                    }
                    else if (Equals(columnObject, Column.StartTimeTime))
                    {
                        var col = new DateTimeColumn
                            {
                                ColumnType =
                                    DateTimeEnum.Time,
                                DateTime = report.StartTime
                            };
                        dataRow.SetValue(GetDataObjectString(col), iColumn);
                    }
                    else if (Equals(columnObject, Column.StopTimeDateTime))
                    {
                        var col = new DateTimeColumn
                            {
                                ColumnType =
                                    DateTimeEnum.DateTime,
                                DateTime = report.StopTime
                            };
                        dataRow.SetValue(GetDataObjectString(col), iColumn);
                    }
                    else if (Equals(columnObject, Column.StopTimeDate))
                    {
                        var col = new DateTimeColumn
                            {
                                ColumnType =
                                    DateTimeEnum.Date,
                                DateTime = report.StopTime
                            };
                        dataRow.SetValue(GetDataObjectString(col), iColumn);
                    }
                    else if (Equals(columnObject, Column.StopTimeTime))
                    {
                        var col = new DateTimeColumn
                            {
                                ColumnType =
                                    DateTimeEnum.Time,
                                DateTime = report.StopTime
                            };
                        dataRow.SetValue(GetDataObjectString(col), iColumn);
                    }
                    else if (Equals(columnObject, Column.Status))
                    {
                        // The report state is translated to display text before it is formatted
                        // and quoted for the cell.
                        dataRow.SetValue(ApplyInvertedCommas(GetDataObjectString(TranslationHelper.GetState(report.State))), iColumn);
                    }
                    else if (Equals(columnObject, Column.Quantity))
                    {
                        // The amount is formatted to SEEPAGE_PRECISION decimals, and the export
                        // settings decide whether a decimal comma and inverted commas are used.
                        var convertDouble = MeasurementFormatter.ConvertDouble(
                            report.Amount,
                            SEEPAGE_PRECISION,
                            UseDecimalComma,
                            ValuesInInvertedCommas);
                        dataRow.SetValue(convertDouble, iColumn);
                    }
                    else if (Equals(columnObject, Column.Duration))
                    {
                        // The duration format depends on the analysis type: external analyses show
                        // milliseconds only when needed, while all others always show seconds.
                        bool isExternal = AnalyisTypeCheck.IsExternal(analysisType);
                        var formatter = isExternal
                                            ? ReportDurationFormat.ShowMillisecondsOnlyWhenNeeded
                                            : ReportDurationFormat.AlwaysShowSeconds;
                        string durationString = DateTimeFormatter.GetReportDuration(report.TimePeriod, formatter);
                        dataRow.SetValue(ApplyInvertedCommas(durationString), iColumn);
                    }
                }
            }

            return dataRow;
        }
    }
}
