namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    using System;
    using System.Collections.Generic;

    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.Interfaces.ArchivService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// defines the AlarmReport Template
    /// </summary>
    internal class AlarmReportTemplate : BaseReportTemplate
    {
        /// <summary>
        /// Name of the template
        /// </summary>
        public const string Name = "AlarmReport";

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmReportTemplate" /> class.
        /// </summary>
        public AlarmReportTemplate(ExportService exportService, OptionSettings optionSetting, ExportSettings exportSettings)
            : base(exportService, optionSetting, exportSettings)
        {
        }

        /// <summary>
        /// Returns the name of the template
        /// </summary>
        /// <returns>
        /// The name of the template.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Gets the a <see cref="ResultTable"/> containing the measurement data of <paramref name="reportInfo"/>
        /// </summary>
        /// <param name="reportInfo">The <see cref="ReportInfo"/> which should be exported.</param>
        /// <returns>Returns a <see cref="ResultTable"/> containing the result data.</returns>
        public override ResultTable GetResultTable(ReportInfo reportInfo)
        {
            ResultTable resultTable = new ResultTable(reportInfo);
            try
            {
                foreach (var config in reportInfo.Configs)
                {
                    if (DeviceInformation.SupportsAlarmReport(config, reportInfo.AnalysisType))
                    {
                        var results = reportInfo.DbAccessService.GetAlarmReports(config, reportInfo.Period, reportInfo.AnalysisType);
                        if (!results.IsChecksumValid)
                        {
                            throw new DataManipulationException();
                        }

                        if (results.Results.Count > 0)
                        {
                            foreach (ILimit limit in config.Limits)
                            {
                                if (limit.IsLimitEnabled)
                                {
                                    // select all reports where Limit equals limit
                                    IList<IAlarmReport> alarmReportsForLimit = GetAlarmReportsForLimit(results.Results, limit);
                                    
                                    // only add the current limit if there are any reports to export
                                    if (alarmReportsForLimit.Count > 0)
                                    {
                                        resultTable = ConfigResultTable(resultTable, reportInfo, limit);

                                        foreach (IAlarmReport alarmReport in alarmReportsForLimit)
                                        {
                                            object[] dataRow = new object[resultTable.DataItems.Length];
                                            dataRow = GetReportData(resultTable.DataItems, dataRow, alarmReport, reportInfo.AnalysisType);
                                            resultTable.AddReportDataRow(alarmReport, dataRow, GetStartStopTimeValues(alarmReport));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                resultTable.ErrorWhileExport = ex;
            }

            return resultTable;
        }

        /// <summary>
        /// Gets the translation of <paramref name="column"/>
        /// </summary>
        /// <param name="column">A <see cref="Column"/>.</param>
        /// <returns>Returns the translation of <paramref name="column"/>.</returns>
        private static string GetColumnString(Column column)
        {
            switch (column)
            {
                case Column.StartTimeDateTime:
                    return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StartTime;
                case Column.StartTimeDate:
                    return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StartDate;
                case Column.StartTimeTime:
                    return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StartTime;
                case Column.StopTimeDateTime:
                    return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StopTime;
                case Column.StopTimeDate:
                    return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StopDate;
                case Column.StopTimeTime:
                    return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StopTime;
                case Column.Quantity:
                    return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_Quantity;
                case Column.LimitDuration:
                    return Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_Duration;
                case Column.ReportDuration:
                    return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Batch_Header_Duration;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets reportdata.
        /// </summary>
        /// <param name="columns">The columns.</param>
        /// <param name="dataRow">The data row.</param>
        /// <param name="analysisType">Type of the analysis.</param>
        /// <param name="alarmReport">The alarm report.</param>
        /// <returns>The report data.</returns>
        private object[] GetReportData(object[] columns, object[] dataRow, IAlarmReport alarmReport, AnalysisType analysisType)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                object column = columns.GetValue(i);
                if (column is Column)
                {
                    if (Equals(column, Column.StartTimeDateTime))
                    {
                        DateTimeColumn dateTimeObject = new DateTimeColumn { ColumnType = DateTimeEnum.DateTime, DateTime = alarmReport.StartTime };
                        dataRow.SetValue(GetDataObjectString(dateTimeObject), i);
                    }
                    else if (Equals(column, Column.StartTimeDate))
                    {
                        DateTimeColumn dateTimeObject = new DateTimeColumn { ColumnType = DateTimeEnum.Date, DateTime = alarmReport.StartTime };
                        dataRow.SetValue(GetDataObjectString(dateTimeObject), i);
                    }
                    else if (Equals(column, Column.StartTimeTime))
                    {
                        DateTimeColumn dateTimeObject = new DateTimeColumn { ColumnType = DateTimeEnum.Time, DateTime = alarmReport.StartTime };
                        dataRow.SetValue(GetDataObjectString(dateTimeObject), i);
                    }
                    else if (Equals(column, Column.StopTimeDateTime))
                    {
                        DateTimeColumn dateTimeObject = new DateTimeColumn { ColumnType = DateTimeEnum.DateTime, DateTime = alarmReport.StopTime };
                        dataRow.SetValue(GetDataObjectString(dateTimeObject), i);
                    }
                    else if (Equals(column, Column.StopTimeDate))
                    {
                        DateTimeColumn dateTimeObject = new DateTimeColumn { ColumnType = DateTimeEnum.Date, DateTime = alarmReport.StopTime };
                        dataRow.SetValue(GetDataObjectString(dateTimeObject), i);
                    }
                    else if (Equals(column, Column.StopTimeTime))
                    {
                        DateTimeColumn dateTimeObject = new DateTimeColumn { ColumnType = DateTimeEnum.Time, DateTime = alarmReport.StopTime };
                        dataRow.SetValue(GetDataObjectString(dateTimeObject), i);
                    }
                    else if (Equals(column, Column.ReportDuration))
                    {
                        bool forExternal = AnalyisTypeCheck.IsExternal(analysisType);
                        ReportDurationFormat format = forExternal ? ReportDurationFormat.Excel : ReportDurationFormat.ReportPrintout;
                        var durationString = DateTimeFormatter.GetReportDuration(alarmReport.TimePeriod, format);
                        dataRow.SetValue(ApplyInvertedCommas(durationString), i);
                    }
                    else if (Equals(column, Column.Quantity))
                    {
                        string value = MeasurementFormatter.ConvertDouble(alarmReport.FailureCount, 0, UseDecimalComma, ValuesInInvertedCommas);
                        dataRow.SetValue(value, i);
                    }
                    else if (Equals(column, Column.LimitDuration))
                    {
                        var durationString = DateTimeFormatter.OperationalHoursString(alarmReport.FailureDuration, TimeFormat);
                        dataRow.SetValue(ApplyInvertedCommas(durationString), i);
                    }
                }
            }

            return dataRow;
        }

        /// <summary>
        /// Configures the result table.
        /// the first call adds the time columns, each call adds the values of the current limit to the header
        /// It is called once for every limit that should be included in the report
        /// </summary>
        /// <param name="resultTable">The result table.</param>
        /// <param name="reportInfo">The report info.</param>
        /// <param name="limit">The current Limit</param>
        /// <returns>The result table.</returns>
        private ResultTable ConfigResultTable(ResultTable resultTable, ReportInfo reportInfo, ILimit limit)
        {
            List<object> tmpList = new List<object>();
            if (resultTable.Header == null)
            {
                if (this.DateTimeToDifferentColumns)
                {
                    tmpList.Add(Column.StartTimeDate);
                    tmpList.Add(Column.StartTimeTime);
                }
                else
                {
                    tmpList.Add(Column.StartTimeDateTime);
                }

                if (this.DateTimeToDifferentColumns)
                {
                    tmpList.Add(Column.StopTimeDate);
                    tmpList.Add(Column.StopTimeTime);
                }
                else
                {
                    tmpList.Add(Column.StopTimeDateTime);
                }

                tmpList.Add(Column.ReportDuration);
            }

            tmpList.Add(Column.Quantity);
            tmpList.Add(Column.LimitDuration);

            resultTable.DataItems = tmpList.ToArray();

            List<object> configHeadingList = new List<object>();
            List<object> limitHeadingList = new List<object>();
            List<object> itemHeadingList = new List<object>();

            // config headers
            if (resultTable.Header == null)
            {
                foreach (IConfiguration configuration in reportInfo.Configs)
                {
                    configHeadingList.Add(ApplyInvertedCommas(GetDataObjectString(configuration.Tag)));
                }
            }

            foreach (Column column in tmpList)
            {
                if (column.Equals(Column.Quantity) || column.Equals(Column.LimitDuration))
                {
                    limitHeadingList.Add(limit.Description ?? string.Empty);
                }
                else
                {
                    limitHeadingList.Add(GetColumnString(column));
                }
            }

            foreach (Column column in tmpList)
            {
                if (column.Equals(Column.Quantity) || column.Equals(Column.LimitDuration))
                {
                    itemHeadingList.Add(GetColumnString(column));
                }
                else
                {
                    itemHeadingList.Add(string.Empty);
                }
            }

            if (resultTable.Header == null)
            {
                List<object[]> headerList = new List<object[]>();
                if (this.GenerateHeader)
                {
                    headerList.Add(configHeadingList.ToArray());
                }
                
                headerList.Add(limitHeadingList.ToArray());
                headerList.Add(itemHeadingList.ToArray());
                resultTable.Header = headerList;
            }
            else // any other limit
            {
                // list has 2 entries one for limit name and one for the quantity string
                int headerCount = resultTable.Header.Count;

                limitHeadingList.InsertRange(0, (IEnumerable<object>)resultTable.Header[headerCount - 2]);
                resultTable.Header[headerCount - 2] = limitHeadingList.ToArray();

                itemHeadingList.InsertRange(0, (IEnumerable<object>)resultTable.Header[headerCount - 1]);
                resultTable.Header[headerCount - 1] = itemHeadingList.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Gets the alarm reports for limit.
        /// </summary>
        /// <param name="allAlarmReports">All alarm reports.</param>
        /// <param name="limit">The limit.</param>
        /// <returns>the list with the alarm reports which belongs to limit</returns>
        private static IList<IAlarmReport> GetAlarmReportsForLimit(IEnumerable<IAlarmReport> allAlarmReports, ILimit limit)
        {
            var result = new List<IAlarmReport>();
            foreach (var alarmReport in allAlarmReports)
            {
                if (alarmReport.Limit.Equals(limit))
                {
                    result.Add(alarmReport);
                }
            }

            return result;
        }

        /// <summary>
        /// defines the column type for the export
        /// </summary>
        private enum Column
        {
            /// <summary>
            /// defines the start time with date and time
            /// </summary>
            StartTimeDateTime,

            /// <summary>
            /// defines the start time with only date
            /// </summary>
            StartTimeDate,

            /// <summary>
            /// defines the start time with only time
            /// </summary>
            StartTimeTime,

            /// <summary>
            /// defines the stop time with date and time
            /// </summary>
            StopTimeDateTime,

            /// <summary>
            /// defines the stop time with only date
            /// </summary>
            StopTimeDate,

            /// <summary>
            /// the stop time with only time
            /// </summary>
            StopTimeTime,

            /// <summary>
            /// defines the quantity
            /// </summary>
            Quantity,

            /// <summary>
            /// defines the duration with operational hours
            /// </summary>
            LimitDuration,

            /// <summary>
            /// defines the duration
            /// </summary>
            ReportDuration
        }
    }
}
