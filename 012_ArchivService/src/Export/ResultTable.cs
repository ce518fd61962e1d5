/*
 * Collects the rows and header of one export table. Rows are kept in a list sorted by
 * ExportTimestamp through ExportTimestampComparer, so they come out ordered by key whatever order
 * they were added in. Each time a template sets DataItems for another channel, ColumnCount grows
 * by that many columns. Measurement and report rows are written into the rightmost cells and
 * merged with any row already at the same timestamp, so channels sharing a timestamp end up side
 * by side in one row. Errors while adding such rows are stored in ErrorWhileExport instead of
 * thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    /// <summary>
    /// Enthält die Daten für einen Export, die Daten werden vom
    /// AnalysisService im Report-Objekt gefüllt, der exporter bereitet sie 
    /// benutzerfreundich auf.
    /// </summary>
    internal class ResultTable
    {
        #region Constructor

        private object[] _dataItems;
        private readonly SortedList<ExportTimestamp, object[]> _dataRows = 
            new SortedList<ExportTimestamp, object[]>(new ExportTimestampComparer());

        public ResultTable(ReportInfo reportInfo)
        {
            // The worksheet name is taken from the first configuration's tag and stays null when
            // there are no configurations.
            if (reportInfo.Configs.Count > 0)
            {
                WorkSheetName = reportInfo.Configs[0].Tag;
            }
            DataType = reportInfo.ReportTemplate;
            FileName = reportInfo.FileName;
            CreationDate = reportInfo.CreationDate;
        }

        #endregion

        /// <summary>
        /// Der innerhalb des analysis Services verwendete Dateiname wird
        /// mit dem Erstellen der ResultTable übernommen.
        /// </summary>
        public String FileName
        {
            get;
            private set;
        }

        public String WorkSheetName
        {
            get;
            set;
        }

        /// <summary>
        /// Das Erstellungsdatum der exportierten Datei.
        /// </summary>
        public DateTime CreationDate
        {
            get;
            set;
        }

        public object DataType
        {
            get;
            set;
        }

        public List<object[]> Header
        {
            get;
            set;
        }

        public Int32 ColumnCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds only the columns of the channel set last, while ColumnCount keeps the running
        /// total. With 7 columns for the first channel and 4 for the second, DataItems has 4
        /// entries and ColumnCount is 11.
        /// </summary>
        public object[] DataItems
        {
            get
            {
                return _dataItems;
            }
            set
            {
                ColumnCount += value.Length;
                _dataItems = value;
            }
        }

        /// <summary>
        /// Speichert den Fehler, wenn währen eines Exportes ein Fehler auftritt.
        /// </summary>
        public Exception ErrorWhileExport
        {
            get;
            set;
        }

        public IPeriod TotalReportPeriod
        {
            get;
            private set;
        }

        #region AddDataRow

        public void AddMeasurementDataRow(IMeasurement measurement, object[] dataRow, object[] timeValues)
        {
            // Measurement rows use sequence number 0, so two measurements with equal timestamp and
            // additional-hour flag share one row and are merged.
            var timeStamp = new ExportTimestamp(measurement.Timestamp, measurement.IsAdditionalHour, 0);
            AddDataRow(timeStamp, dataRow, timeValues, new object[ColumnCount]);
        }

        /// <summary>
        /// Event rows are never merged. On a key clash SequenceNumber2 is raised until the key is
        /// unused, so each event gets a row of its own.
        /// </summary>
        public void AddEventBindingRow(EventBinding2 eventBinding, object[] dataRow)
        {
            var timeStamp = new ExportTimestamp(eventBinding.TimeStamp.TimeStamp, eventBinding.TimeStamp.IsAdditionalHour,
                                                eventBinding.TimeStamp.SequenceNumber);
            object[] oldRow;
            if (!_dataRows.TryGetValue(timeStamp, out oldRow))
            {
                _dataRows.Add(timeStamp, dataRow);
            }
            else
            {
                while (_dataRows.ContainsKey(timeStamp))
                {
                    timeStamp.SequenceNumber2++;
                }
                _dataRows.Add(timeStamp, dataRow);
            }
        }
       
        public void AddReportDataRow(IReportBase report, object[] dataRow, object[] timeValues)
        {
            var timeStamp = new ExportTimestamp(report.StartTime, report.IsAdditionalHour, 0);
            AddDataRow(timeStamp, dataRow, timeValues, new object[ColumnCount]);

            // The total period starts as the first report's span and is widened to the earliest
            // start and the latest stop. Reports 01:00–02:00 and then 00:00–01:30 give
            // 00:00–02:00.
            if (TotalReportPeriod == null)
            {
                TotalReportPeriod = new Period(report.StartTime, report.StopTime);
            }
            else
            {
                if (report.StartTime < TotalReportPeriod.StartTime)
                {
                    TotalReportPeriod.StartTime = report.StartTime;
                }

                if (TotalReportPeriod.StopTime < report.StopTime)
                {
                    TotalReportPeriod.StopTime = report.StopTime;
                }
            }
        }

        /// <summary>
        /// The new row is ColumnCount cells wide. Time values fill its leading cells and dataRow
        /// fills the last dataRow.Length cells, overwriting any time value in the same cell. With
        /// ColumnCount 11 and a 4-item dataRow, the data goes to indexes 7 to 10.
        /// </summary>
        private void AddDataRow(ExportTimestamp timeStamp, object[] dataRow, object[] timeValues, object[] newRow)
        {
            try
            {
                if (timeValues != null)
                {
                    for (var i = 0; i < timeValues.Length; i++)
                    {
                        newRow[i] = timeValues[i];
                    }
                }
                if (newRow != null)
                {
                    for (var i = 0; i < dataRow.Length; i++)
                    {
                        newRow[ColumnCount - dataRow.Length + i] = dataRow[i];
                    }
                }

                object[] oldRow;
                if (!_dataRows.TryGetValue(timeStamp, out oldRow))
                {
                    _dataRows.Add(timeStamp, newRow);
                }
                else
                {
                    // An existing row at this timestamp is merged with the new one, and the
                    // existing row's non-null cells are kept.
                    _dataRows[timeStamp] = MergeRows(oldRow, newRow);
                }
            }
            catch (Exception ex)
            {
                // The exception is kept for the caller and this row is not added; later calls
                // still add their rows.
                ErrorWhileExport = ex;
            }
        }

        #endregion

        public SortedList<ExportTimestamp, object[]> DataRows
        {
            get { return _dataRows; }
        }

        /// <summary>
        /// Merges cell by cell over the longer length: a non-null cell of row1 wins, otherwise
        /// row2's cell is used, and the tail of the longer row is copied. For example, [a, null, c]
        /// with [x, y] gives [a, y, c].
        /// </summary>
        private object[] MergeRows(object[] row1, object[] row2)
        {
            var returnArray = new object[Math.Max(row1.Length, row2.Length)];

            for (var i = 0; i < returnArray.Length; i++)
            {
                if (i < row1.Length && i < row2.Length)
                {
                    var row1TempValue = row1[i];
                    if (row1TempValue != null)
                    {
                        returnArray[i] = row1TempValue;
                    }
                    else
                    {
                        returnArray[i] = row2[i];
                    }
                }
                else if (i < row1.Length)
                {
                    returnArray[i] = row1[i];
                }
                else if (i < row2.Length)
                {
                    returnArray[i] = row2[i];
                }
            }
            return returnArray;
        }
    }
}
