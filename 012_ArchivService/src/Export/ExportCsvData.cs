using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    internal class ExportCsvData : ExportData
    {
        public event EventHandler<ArchivingProgressEventArgs> Progress;

        private const int FIXED_LENGTH_WIDTH = 30;
        private readonly ColumnSeparatorTypes _columnSeparator;
        private readonly string _delimiter = string.Empty;
        private readonly int _maxRowNumber = 60000;
        private readonly bool _textInInvertedCommas;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportCsvData"/> class.
        /// </summary>
        /// <param name="optionService">The option service which defines the maximum rows per csv file</param>
        /// <param name="optionSettings">The settings which define the csv structure like the delimiter.</param>
        /// <param name="exportService">The export service which handles the on-going progress events.</param>
        public ExportCsvData(IOptionService optionService, OptionSettings optionSettings, ExportService exportService)
            :base(exportService)
        {
            if (optionSettings != null)
            {
                _columnSeparator = optionSettings.ColumnSeperator;
                _textInInvertedCommas = optionSettings.TextInInvertedCommas;
            }

            switch (_columnSeparator)
            {
                case ColumnSeparatorTypes.Comma:
                    _delimiter = ','.ToString(CultureInfo.InvariantCulture);
                    break;
                case ColumnSeparatorTypes.None:
                    _delimiter = string.Empty;
                    break;
                case ColumnSeparatorTypes.Semicolon:
                    _delimiter = ';'.ToString(CultureInfo.InvariantCulture);
                    break;
                case ColumnSeparatorTypes.Space:
                    _delimiter = ' '.ToString(CultureInfo.InvariantCulture);
                    break;
                case ColumnSeparatorTypes.Tabulator:
                    _delimiter = '\t'.ToString(CultureInfo.InvariantCulture);
                    break;
            }

            if (optionService != null)
            {
                _maxRowNumber = Math.Max(10, optionService.CsvExportMaxRows);
            }
        }

        protected override int WriteDataToExistingFile(ResultTable resultTable, int currentRowCount, bool appendTimeStamp)
        {
            ExistingFileInfo latestExportedFileInfo = GetLatestExportedFile(resultTable, appendTimeStamp);

            if (latestExportedFileInfo == null)
            {
                currentRowCount = WriteDataToNewFile(resultTable, currentRowCount, appendTimeStamp, 0);
            }
            else
            {
                int exsitingCsvFileLineCount = 0;
                string[] existingHeaderLines = new string[5];

                using (StreamReader reader = new StreamReader(latestExportedFileInfo.FileInfo.FullName, Encoding.UTF8))
                {
                    do
                    {
                        string line = reader.ReadLine();
                        if (exsitingCsvFileLineCount < existingHeaderLines.Length)
                        {
                            existingHeaderLines[exsitingCsvFileLineCount] = line;

                        }
                        exsitingCsvFileLineCount++;
                    } while (!reader.EndOfStream);
                }

                if (exsitingCsvFileLineCount < _maxRowNumber)
                {
                    currentRowCount = WriteDataToExistingFile(resultTable, appendTimeStamp, latestExportedFileInfo, exsitingCsvFileLineCount, currentRowCount, existingHeaderLines);
                }
                else
                {
                    currentRowCount = WriteDataToNewFile(resultTable, currentRowCount, appendTimeStamp, latestExportedFileInfo.FileIndex + 1);
                }
            }

            return currentRowCount;
        }

        protected override int WriteDataToNewFile(ResultTable resultTable, int currentRowCount, bool showTimeStamp, int startFileIndex)
        {
            string suffix = string.Empty;
            int fileCounter = startFileIndex;

            List<string> linesToExport = new List<string>();
            int linesCount = 0;

            List<string> headerColumns = CreateHeaderColumns(resultTable);
            linesToExport.AddRange(headerColumns);

            foreach (KeyValuePair<ExportTimestamp, object[]> row in resultTable.DataRows)
            {
                if (_maxRowNumber <= linesCount + headerColumns.Count)
                {
                    if (0 < fileCounter)
                    {
                        suffix = UNDERSCORE + fileCounter;
                    }

                    WriteCsvStringToNewFile(resultTable, linesToExport, suffix, showTimeStamp);
                    linesToExport = new List<string>();
                    if (0 < headerColumns.Count)
                    {
                        linesToExport.AddRange(headerColumns);
                    }
                    linesCount = 0;
                    fileCounter++;
                }

                string csvstring = ConvertToCsvString(row);
                linesToExport.Add(csvstring);
                linesCount++;

                currentRowCount++;
                EventHandler<ArchivingProgressEventArgs> handler = Progress;
                if (handler != null)
                {
                    double progessInPercent = (currentRowCount / (double) _allRowCount) * 100d;
                    handler(this, new ArchivingProgressEventArgs((int) progessInPercent));
                }
            }

            if (0 < linesCount)
            {
                if (0 < fileCounter)
                {
                    suffix = UNDERSCORE + fileCounter;
                }

                WriteCsvStringToNewFile(resultTable, linesToExport, suffix, showTimeStamp);
            }

            return currentRowCount;
        }

        private string GetCellString(object cellValue)
        {
            string cellString = string.Empty;

            if (cellValue != null)
                cellString = cellValue.ToString().TrimEnd();

            if (_columnSeparator == ColumnSeparatorTypes.FixedLength)
                cellString = cellString.PadRight(FIXED_LENGTH_WIDTH);

            return cellString;
        }

        /// <summary>
        /// Writes the data to an existing file. If the existing file reached a certain number of maximum lines a new file with an according file index is created.
        /// </summary>
        /// <param name="resultTable">The result table which contains the headers and values which should be written.</param>
        /// <param name="appendTimestamp">If the data should be appended to files which contain a timestamp in the file name.</param>
        /// <param name="fileInfo">The file info of the file to which the data should be appended.</param>
        /// <param name="dataRowNumber">The row number to which should be written.</param>
        /// <param name="currentRowCount">The count of data rows which are already written.</param>
        /// <param name="existingHeaderLines">The first five or till four existing lines of the existing file.</param>
        /// <returns>The count of data rows which are already written/exported.</returns>
        private int WriteDataToExistingFile(ResultTable resultTable, bool appendTimestamp, ExistingFileInfo fileInfo, int dataRowNumber, int currentRowCount, string[] existingHeaderLines)
        {
            List<string> linesToExport = new List<string>();
            List<string> headerColumns = CreateHeaderColumns(resultTable);

            bool headerAlreadyExists = true;
            foreach (string headerLine in headerColumns)
            {
                if (!Array.Exists(existingHeaderLines, line => string.Compare(line, headerLine, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    headerAlreadyExists = false;
                    break;
                }
            }

            if (headerAlreadyExists)
            {
                //Remove the lines of the header here. They will be added on close or new file when a max rows will exceed.
                dataRowNumber = dataRowNumber - headerColumns.Count;
            }
            else
            {
                linesToExport.AddRange(headerColumns);
                fileInfo.FileIndex = fileInfo.FileIndex + 1;
            }
            int currentFileIndex = fileInfo.FileIndex;

            foreach (KeyValuePair<ExportTimestamp, object[]> row in resultTable.DataRows)
            {
                if (_maxRowNumber <= dataRowNumber + headerColumns.Count)
                {
                    if (headerAlreadyExists && currentFileIndex == fileInfo.FileIndex)
                    {
                        WriteCsvStringToExistingFile(linesToExport, fileInfo.FileInfo.FullName);
                    }
                    else
                    {
                        WriteCsvStringToNewFile(resultTable, linesToExport, UNDERSCORE + currentFileIndex, appendTimestamp);
                    }

                    linesToExport = new List<string>();
                    dataRowNumber = 0;
                    if (headerColumns.Count > 0)
                    {
                        linesToExport.AddRange(headerColumns);
                    }
                    currentFileIndex++;
                }

                string csvstring = ConvertToCsvString(row);
                linesToExport.Add(csvstring);
                dataRowNumber++;
                currentRowCount++;

                EventHandler<ArchivingProgressEventArgs> handler = Progress;
                if (handler != null)
                {
                    double progessInPercent = ((double)currentRowCount / _allRowCount) * 100d;
                    handler(this, new ArchivingProgressEventArgs((int)progessInPercent));
                }
            }

            if (dataRowNumber > 0)
            {
                if (headerAlreadyExists && currentFileIndex == fileInfo.FileIndex)
                {
                    WriteCsvStringToExistingFile(linesToExport, fileInfo.FileInfo.FullName);
                }
                else
                {
                    string suffix = currentFileIndex > 0 ? UNDERSCORE+currentFileIndex : string.Empty;
                    WriteCsvStringToNewFile(resultTable, linesToExport, suffix, appendTimestamp);
                }
            }

            return currentRowCount;
        }

        /// <summary>
        /// Creates the header columns from the result table.
        /// </summary>
        /// <param name="resultTable">The result table which contains the header rows.</param>
        /// <returns>Returns a List of strings which are formatted to the specified csv format and structure with all header columns.</returns>
        private List<string> CreateHeaderColumns(ResultTable resultTable)
        {
            List<string> returnCollection = new List<string>();
            if (resultTable.Header != null)
            {
                for (int i = 0; i < resultTable.Header.Count; i++)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    for (int j = 0; j < resultTable.Header[i].Length; j++)
                    {
                        string cellValue = GetCellString(resultTable.Header[i].GetValue(j));
                        if (!_textInInvertedCommas && !string.IsNullOrEmpty(_delimiter))
                        {
                            cellValue = cellValue.Replace(_delimiter,string.Empty);
                        }
                        stringBuilder.Append(cellValue + _delimiter);
                    }

                    string lastOrDefault = stringBuilder.ToString();
                    returnCollection.Add(lastOrDefault.TrimEnd(_delimiter.ToCharArray()));
                }
            }
            return returnCollection;
        }

        /// <summary>
        /// Converts a single data row of a result table to a formatted and by the settings defined string.
        /// </summary>
        /// <param name="row">The row with the timestamp as key and an object array of the data values.</param>
        /// <returns>A formatted string which defines the whole data row.</returns>
        private string ConvertToCsvString(KeyValuePair<ExportTimestamp, object[]> row)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int j = 0; j < row.Value.Length; j++)
            {
                string cellString = GetCellString(row.Value[j]);
                stringBuilder.Append(cellString + _delimiter);
            }

            var csvstring = stringBuilder.ToString();
            if (csvstring.EndsWith(_delimiter, StringComparison.OrdinalIgnoreCase ))
                csvstring = csvstring.TrimEnd(_delimiter.ToCharArray());
            return csvstring;
        }

        private void WriteCsvStringToExistingFile(IList<string> linesToExport, string fileName)
        {
            if (fileName != null)
            {
                AddCreatedFile(fileName);
                using (StreamWriter dataFile = new StreamWriter(fileName, true, Encoding.UTF8))
                {
                    for (int j = 0; j < linesToExport.Count; j++)
                    {
                        dataFile.WriteLine(linesToExport[j]);
                    }

                    dataFile.Flush();
                }
            }
        }

        /// <summary>
        /// Writes the csv data to a new file.
        /// </summary>
        /// <param name="resultTable">The result table which defines the filename and header.</param>
        /// <param name="linesToExport">The lines to export as files.</param>
        /// <param name="idx">A string which defines the index of the subfile.</param>
        /// <param name="showTimeStamp">True if the filename should contain a timestamp, false otherwise.</param>
        private void WriteCsvStringToNewFile(ResultTable resultTable, IList<string> linesToExport, string idx, bool showTimeStamp)
        {
            string fileName = GetReportFileName(resultTable, idx, showTimeStamp);
            AddCreatedFile(fileName);
            if (!string.IsNullOrEmpty(fileName) && WritingOfFileAllowed(fileName))
            {
                // This stream writer will either override any file which already exists or create a new file.
                using (StreamWriter dataFile = new StreamWriter(fileName, false, Encoding.UTF8))
                {
                    for (int j = 0; j < linesToExport.Count; j++)
                    {
                        dataFile.WriteLine(linesToExport[j]);
                    }
                    dataFile.Flush();
                }
            }
        }
    }
}
