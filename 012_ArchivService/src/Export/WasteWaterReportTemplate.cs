/*
 * Builds the export table for waste-water reports. For each template channel it loads the reports
 * for the requested period and analysis type, and it rejects the data when the checksum check
 * fails. The first channel with reports sets up start, stop and duration columns plus that
 * channel's min and max columns; later channels only add their own min, max and optional state
 * columns. Each report becomes one row whose cells are filled per column enum, and ResultTable
 * merges rows with equal start time so channels appear side by side. Header and unit rows are
 * built along with the columns, and any failure ends the loop and is returned in the table's error
 * property.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.BusinessEntities;
using Jalvirio.Fdm.Common.Resources.Visualization;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    internal class WasteWaterReportTemplate : BaseReportTemplate
    {
        #region Export Columns

        /// <summary>
        /// The member order does not set the layout. ConfigResultTable chooses which members are
        /// used and in what order, and GetReportData matches each column by its enum value, not by
        /// its position.
        /// </summary>
        private enum Column
        {
            StartTimeDateTime,
            StartTimeDate,
            StartTimeTime,
            StopTimeDateTime,
            StopTimeDate,
            StopTimeTime,
            Min,
            MinTimeDateTime,
            MinTimeDate,
            MinTimeTime,
            Max,
            MaxTimeDateTime,
            MaxTimeDate,
            MaxTimeTime,
            State,
            Duration
        }

        #endregion

        #region Fields & Constructor

        /// <summary>
        /// Min and max values are passed to MeasurementFormatter.ConvertDouble with this precision.
        /// </summary>
        private const int MIN_MAX_PRECISION = 1;

        public const string Name = "WasteWaterReport";

        public WasteWaterReportTemplate(ExportService exportService, OptionSettings optionSetting,
                                        ExportSettings exportSettings)
            : base(exportService, optionSetting, exportSettings)
        {
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Starts from a table built from reportInfo and adds one block of columns per template
        /// channel that has reports. A channel without reports adds neither columns nor header
        /// entries.
        /// </summary>
        public override ResultTable GetResultTable(ReportInfo reportInfo)
        {
            // Created before the try, so a table is returned even when the loop throws.
            ResultTable resultTable = new ResultTable(reportInfo);

            try
            {
                foreach (var templateChannelData in reportInfo.TemplateChannels)
                {
                    DatabaseResultList<IWasteWaterReport> reports =
                        reportInfo.DbAccessService.GetWasteWaterReports(templateChannelData.Channel, reportInfo.Period, reportInfo.AnalysisType);

                    // A failed checksum stops the whole export through the catch below. The caller
                    // gets the rows of the channels read before, plus the error.
                    if (reports.IsChecksumValid == false)
                    {
                        throw new DataManipulationException();
                    }

                    if (reports.Results.Count > 0)
                    {
                        // Must run before the rows are built, since it sets DataItems (and with it
                        // the width of dataRow) to this channel's columns and raises ColumnCount.
                        resultTable = ConfigResultTable(resultTable, templateChannelData.Channel,
                                                        reportInfo.Configs);

                        foreach (var report in reports.Results)
                        {
                            // Sized to this channel's columns only. AddReportDataRow places these
                            // cells at the right end of the full-width row.
                            var dataRow = new object[resultTable.DataItems.Length];
                            dataRow = GetReportData(resultTable.DataItems, dataRow, report, reportInfo.AnalysisType);

                            resultTable.AddReportDataRow(report,
                                                         dataRow,
                                                         GetStartStopTimeValues(report));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Returned rather than thrown, so callers must check ErrorWhileExport to tell a
                // complete table from a partial one.
                resultTable.ErrorWhileExport = ex;
            }
            return resultTable;
        }
        
        /// <summary>
        /// Erstellt aus einem Enum-Wert einer Spalte wieder den entsprechenden Klartext-Wert
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        private static string GetColumnString(Column column)
        {
            // The combined and the time-only variants of start, stop, min time and max time map to
            // the same resource string, so only the date variants get a label of their own. Values
            // not listed give an empty string.
            switch (column)
            {
                case Column.StartTimeDateTime:
                    return Resources.Visualization.Resources.Str_StartTime;
                case Column.StartTimeDate:
                    return Resources.Visualization.Resources.Str_StartDate;
                case Column.StartTimeTime:
                    return Resources.Visualization.Resources.Str_StartTime;
                case Column.StopTimeDateTime:
                    return Resources.Visualization.Resources.Str_StopTime;
                case Column.StopTimeDate:
                    return Resources.Visualization.Resources.Str_StopDate;
                case Column.StopTimeTime:
                    return Resources.Visualization.Resources.Str_StopTime;
                case Column.Min:
                    return Resources.BusinessEntities.Resources.Str_QuantityMinValue;
                case Column.MinTimeDateTime:
                    return Resources.BusinessEntities.Resources.Str_QuantityMinTime;
                case Column.MinTimeDate:
                    return Resources.BusinessEntities.Resources.Str_QuantityMinDate;
                case Column.MinTimeTime:
                    return Resources.BusinessEntities.Resources.Str_QuantityMinTime;
                case Column.Max:
                    return Resources.BusinessEntities.Resources.Str_QuantityMaxValue;
                case Column.MaxTimeDateTime:
                    return Resources.BusinessEntities.Resources.Str_QuantityMaxTime;
                case Column.MaxTimeDate:
                    return Resources.BusinessEntities.Resources.Str_QuantityMaxDate;
                case Column.MaxTimeTime:
                    return Resources.BusinessEntities.Resources.Str_QuantityMaxTime;
                case Column.State:
                    return Resources.Visualization.Resources.Str_Export_Header_Status;
                case Column.Duration:
                    return Resources.Visualization.Resources.Str_Batch_Header_Duration;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Fügt die Columns hinzu die später für das Excel notwendig werden.
        /// </summary>
        /// <param name="resultTable"></param>
        /// <returns>ResultTable</returns>
        private ResultTable ConfigResultTable(ResultTable resultTable, IChannel channel, IEnumerable<IConfiguration> configurations)
        {
            // Collects the column enums for this channel. The header stays null until the first
            // call, which is how the method tells the first channel from later ones.
            List<object> dataItems = new List<object>();

            if (resultTable.Header == null)
            {
                // With DateTimeToDifferentColumns each time is split into a date column and a time
                // column; otherwise one combined column is used. Without state, the first channel
                // gets 7 columns (3 shared plus 4 of its own), or 11 when split (5 plus 6).
                if (DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StartTimeDate);
                    dataItems.Add(Column.StartTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StartTimeDateTime);
                }

                if (DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StopTimeDate);
                    dataItems.Add(Column.StopTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StopTimeDateTime);
                }
                dataItems.Add(Column.Duration);
            }

            // Columns from here on are added for every channel, so each channel's min and max
            // block repeats in the table.
            dataItems.Add(Column.Min);

            if (DateTimeToDifferentColumns)
            {
                dataItems.Add(Column.MinTimeDate);
                dataItems.Add(Column.MinTimeTime);
            }
            else
            {
                dataItems.Add(Column.MinTimeDateTime);
            }

            dataItems.Add(Column.Max);

            if (DateTimeToDifferentColumns)
            {
                dataItems.Add(Column.MaxTimeDate);
                dataItems.Add(Column.MaxTimeTime);
            }
            else
            {
                dataItems.Add(Column.MaxTimeDateTime);
            }

            // The state column belongs to each channel's block, so with status export turned on
            // every channel gets one.
            if (ExportStatusInformation)
            {
                dataItems.Add(Column.State);
            }
            // Replaces DataItems with this channel's columns and adds their count to ColumnCount,
            // which the following rows rely on to place their cells.
            resultTable.DataItems = dataItems.ToArray();

            List<object> header = new List<object>();
            List<object> headerColumnStrings = new List<object>();
            List<object> units = new List<object>();

            // The top header row lists the tag of every configuration and is built only once, for
            // the first channel.
            if (resultTable.Header == null)
            {
                foreach (IConfiguration configuration in configurations)
                {
                    header.Add(ApplyInvertedCommas(GetDataObjectString(configuration.Tag)));
                }
            }

            // Second header row: time and duration columns get their column label, and every value
            // column gets the channel's tag.
            foreach (Column column in dataItems)
            {
                if (column.Equals(Column.StartTimeDateTime)
                      || column.Equals(Column.StartTimeDate)
                      || column.Equals(Column.StartTimeTime))
                {
                    headerColumnStrings.Add(GetColumnString(column));
                }
                else if (column.Equals(Column.StopTimeDateTime)
                      || column.Equals(Column.StopTimeDate)
                      || column.Equals(Column.StopTimeTime))
                {
                    headerColumnStrings.Add(GetColumnString(column));
                }
                else if (column.Equals(Column.Duration))
                {
                    headerColumnStrings.Add(GetColumnString(column));
                }
                else
                {
                    headerColumnStrings.Add(GetDataObjectString(channel.Tag));
                }
            }

            // Third header row: empty for time and duration columns, and the column label, such as
            // the min value or max time text, for value columns.
            foreach (Column column in dataItems)
            {
                if (column.Equals(Column.StartTimeDateTime)
                      || column.Equals(Column.StartTimeDate)
                      || column.Equals(Column.StartTimeTime))
                {
                    units.Add(string.Empty);
                }
                else if (column.Equals(Column.StopTimeDateTime)
                      || column.Equals(Column.StopTimeDate)
                      || column.Equals(Column.StopTimeTime))
                {
                    units.Add(string.Empty);
                }
                else if (column.Equals(Column.Duration))
                {
                    units.Add(string.Empty);
                }
                else
                {
                    units.Add(GetColumnString(column));
                }
            }

            // The first call creates two or three rows, with the tag row only when GenerateHeader
            // is set. Later calls leave the tag row untouched.
            if (resultTable.Header == null)
            {
                List<object[]> headerList = new List<object[]>();
                if (GenerateHeader)
                {
                    headerList.Add(header.ToArray());
                }
                headerList.Add(headerColumnStrings.ToArray());
                headerList.Add(units.ToArray());
                resultTable.Header = headerList;
            }
            else
            {
                // Later channels append their labels and units to the last two header rows,
                // keeping the earlier entries first so the header lines up with the widened data
                // rows.
                int lastRowIndex = resultTable.Header.Count;
                headerColumnStrings.InsertRange(0, resultTable.Header[lastRowIndex - 2]);
                resultTable.Header[lastRowIndex - 2] = headerColumnStrings.ToArray();
                units.InsertRange(0, resultTable.Header[lastRowIndex - 1]);
                resultTable.Header[lastRowIndex - 1] = units.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Go through the requested columns and fill data into the dataRowArray.
        /// </summary>
        /// <param name="columns">The enums for requested columns</param>
        /// <param name="dataRow"> </param>
        /// <param name="dataObject"> </param>
        /// <param name="analysisType">AnalysisType</param>
        /// <returns>dataRow</returns>
        /// <exception cref="System.ArgumentException"></exception>
        private object[] GetReportData(object[] columns, object[] dataRow, object dataObject,
                                       AnalysisType analysisType)
        {
            // The object must be an IWasteWaterReport. Anything else throws ArgumentException,
            // which GetResultTable records as the export error.
            var report = dataObject as IWasteWaterReport;

            if (report == null)
            {
                throw new System.ArgumentException("Data object is not a IWasteWaterReport object.", "dataObject");
            }

            // Each entry of columns decides the cell at the same index. Entries that are not
            // Column values leave their cell null.
            for (int index = 0; index < columns.Length; index++)
            {
                object column = columns.GetValue(index);
                if (column is Column)
                {
                    if (column.Equals(Column.StartTimeDateTime))
                    {
                        // Each time cell hands a DateTimeColumn to GetDataObjectString, with the
                        // part to show (date, time or both) and the report time it belongs to.
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.DateTime, DateTime = report.StartTime };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.StartTimeDate))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Date, DateTime = report.StartTime };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.StartTimeTime))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Time, DateTime = report.StartTime };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.StopTimeDateTime))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.DateTime, DateTime = report.StopTime };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.StopTimeDate))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Date, DateTime = report.StopTime };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.StopTimeTime))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Time, DateTime = report.StopTime };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.Duration))
                    {
                        // External analysis types get the duration in format hh_mm_ss, and all
                        // others in w_hh_mm.
                        var external = AnalyisTypeCheck.IsExternal(analysisType);
                        var durationFormat = external ? ReportDurationFormat.hh_mm_ss : ReportDurationFormat.w_hh_mm;
                        var duration = DateTimeFormatter.GetReportDuration(report.TimePeriod, durationFormat);
                        dataRow.SetValue(ApplyInvertedCommas(duration), index);
                    }
                    else if (column.Equals(Column.Min))
                    {
                        // Uses the export's decimal-comma and inverted-commas settings. The
                        // duration, by contrast, always goes through ApplyInvertedCommas.
                        var minValue = MeasurementFormatter.ConvertDouble(report.Min, MIN_MAX_PRECISION,
                                                                          UseDecimalComma, ValuesInInvertedCommas);
                        dataRow.SetValue(minValue, index);
                    }
                    else if (column.Equals(Column.MinTimeDate))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Date, DateTime = report.MinTimestamp };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.MinTimeTime))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Time, DateTime = report.MinTimestamp };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.MinTimeDateTime))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.DateTime, DateTime = report.MinTimestamp };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.Max))
                    {
                        var maxValue = MeasurementFormatter.ConvertDouble(report.Max, MIN_MAX_PRECISION,
                                                                          UseDecimalComma, ValuesInInvertedCommas);
                        dataRow.SetValue(maxValue, index);
                    }
                    else if (column.Equals(Column.MaxTimeDate))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Date, DateTime = report.MaxTimestamp };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.MaxTimeTime))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Time, DateTime = report.MaxTimestamp };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.MaxTimeDateTime))
                    {
                        var timeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.DateTime, DateTime = report.MaxTimestamp };
                        dataRow.SetValue(GetDataObjectString(timeColumn), index);
                    }
                    else if (column.Equals(Column.State))
                    {
                        // This cell is only filled when the State column was added, which
                        // ConfigResultTable does only when ExportStatusInformation is set.
                        dataRow.SetValue(GetDataObjectString(report.State), index);
                    }
                }
            }
            return dataRow;
        }
    }
}
