namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Jalvirio.Fdm.Common.Interfaces.ArchivService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.OptionService;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Infragistics.Documents.Excel;
    using ExportResources = Jalvirio.Fdm.Common.Resources.Export.Resources;

    internal class ExportXlsData : ExportData
    {
        private const int MAX_ALLOWED_ROWS_FOR_EXCEL = 65536;
        private readonly int _maxRowNumber = 60000;

        public ExportXlsData(IOptionService optionService, ExportService exportService)
            : base(exportService)
        {
            if (optionService != null)
            {
                _maxRowNumber = Math.Max(10, optionService.ExcelExportMaxRows);
                _maxRowNumber = Math.Min(MAX_ALLOWED_ROWS_FOR_EXCEL, _maxRowNumber);
            }
        }

        public event EventHandler<ArchivingProgressEventArgs> Progress;

        /// <summary>
        /// Checks the type of the object and returns the object converted to floating
        /// point or as default at string
        /// </summary>
        /// <param name="cellValue">The object to analyze</param>
        /// <returns>The object within the prescribed type.</returns>
        private static object GetCellObject(object cellValue)
        {
            if (cellValue == null)
            {
                cellValue = string.Empty;
            }

            if (cellValue is float)
            {
                return cellValue;
            }
            if (cellValue is double)
            {
                return cellValue;
            }

            var testVal = cellValue.ToString().TrimEnd();
            return testVal;
        }

        /// <summary>
        /// Writes the data to a existing File
        /// </summary>
        /// <param name="resultTable">The result table.</param>
        /// <param name="currentRowCount">The current row count, before data export.</param>
        /// <param name="appendTimeStamp">if set to <c>true</c> [append time stamp].</param>
        /// <returns>
        /// The Amount of complete exported data
        /// </returns>
        protected override int WriteDataToExistingFile(ResultTable resultTable, int currentRowCount, bool appendTimeStamp)
        {
            Worksheet worksheet = null;

            var latestFileInfo = GetLatestExportedFile(resultTable, appendTimeStamp);

            if (latestFileInfo == null)
            {
                currentRowCount = WriteDataToNewFile(resultTable, currentRowCount, appendTimeStamp, 0);
            }
            else
            {
                var workbook = Workbook.Load(latestFileInfo.FileInfo.FullName);

                if (workbook.Worksheets.Count > 0)
                {
                    worksheet = workbook.Worksheets[0];
                }

                if (worksheet != null)
                {
                    var rowCount = 0;
                    IList<WorksheetRow> headerRows;

                    rowCount = GetRowCount(worksheet, out headerRows);

                    if (rowCount < _maxRowNumber)
                    {
                        currentRowCount = WriteDataToExistingFile(resultTable, appendTimeStamp, latestFileInfo, worksheet, rowCount, currentRowCount, headerRows);
                    }
                    else
                    {
                        currentRowCount = WriteDataToNewFile(resultTable, currentRowCount, appendTimeStamp, latestFileInfo.FileIndex + 1);
                    }
                }
            }

            return currentRowCount;
        }

        /// <summary>
        /// Writes the data to a new file
        /// </summary>
        /// <param name="resultTable">The result table.</param>
        /// <param name="currentRowCount">The current row count, before data export.</param>
        /// <param name="showTimeStamp">If set to <c>true</c> the new file name is provided with a timestamp.</param>
        /// <param name="startFileIndex">Start index to be appended to the file name</param>
        /// <returns>
        /// The Amount of complete exported data
        /// </returns>
        protected override int WriteDataToNewFile(ResultTable resultTable, int currentRowCount, bool showTimeStamp, int startFileIndex)
        {
            var indexString = string.Empty;

            var headerRows = 0;

            if (resultTable.Header != null)
            {
                headerRows = resultTable.Header.Count;
            }

            var worksheet = CreateWorksheet(resultTable);

            var sheetRows = 0;

            // Start index for sheet names
            var sheetIndex = startFileIndex;

            foreach (var dataRow in resultTable.DataRows)
            {
                for (var column = 0; column < dataRow.Value.Length; column++)
                {
                    // Set the value to the cell
                    var tempCellValue = GetCellObject(dataRow.Value[column]);
                    var workSheetCell = worksheet.Rows[sheetRows + headerRows].Cells[column];
                    WriteValueToCell(workSheetCell, tempCellValue);
                }

                // The maximum number of rows per workbook is reached, create a new worksheet
                if (_maxRowNumber <= sheetRows + headerRows + 1)
                {
                    if (0 < sheetIndex)
                    {
                        // If the number of excel files is greater than 1, we append an index to each file-postfix.
                        indexString = "_" + sheetIndex;
                    }

                    WriteWorkbookToNewFile(resultTable, worksheet.Workbook, indexString, showTimeStamp);

                    // Create a new sheet
                    worksheet = CreateWorksheet(resultTable);

                    // reset the current row to -1 for the next sheet and set index to next value
                    sheetRows = -1;
                    sheetIndex++;
                }

                sheetRows++;
                currentRowCount++;

                var progressHandler = Progress; // resharper says to make a copy of event handler for being conform with multithreaded stuff.
                if (progressHandler != null)
                {
                    var progress = (double)currentRowCount / _allRowCount * 100;
                    progressHandler(this, new ArchivingProgressEventArgs((int)progress));
                }
            }

            if (0 < sheetRows) // something more to save?
            {
                if (0 < sheetIndex)
                {
                    // If the number of excel files is greater than 1, we append an index to each file-postfix.
                    indexString = "_" + sheetIndex;
                }

                WriteWorkbookToNewFile(resultTable, worksheet.Workbook, indexString, showTimeStamp);
            }

            return currentRowCount;
        }

        /// <summary>The write value to cell.</summary>
        /// <param name="cell">
        /// The cell.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        private static void WriteValueToCell(WorksheetCell cell, object value)
        {
            if (value is string)
            {
                var valueText = ((string)value).Replace(',', '.');
                decimal number;
                if (decimal.TryParse(valueText, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    cell.Value = number;
                }
                else
                {
                    cell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
                    cell.Value = value;
                }
            }
            else
            {
                cell.Value = value;
            }
        }

        /// <summary>
        /// Writes the data to a existing Excel file
        /// </summary>
        /// <param name="resultTable">The result table.</param>
        /// <param name="fileInfo">The file info for an existing file</param>
        /// <param name="showTimeStamp">if set to <c>true</c> [appendTimestamp].</param>
        /// <param name="currentRowCount">The current row count, before data export</param>
        /// <returns>
        /// The Amount of complete exported data
        /// </returns>
        private int WriteDataToExistingFile(ResultTable resultTable, bool showTimeStamp, ExistingFileInfo fileInfo, Worksheet worksheet, int dataRow, int currentRowCount, IList<WorksheetRow> headerRows)
        {
            var useOldFile = IsExistingFileCompatible(resultTable.Header, headerRows);

            var headerRowsCount = 0;

            if (resultTable.Header != null)
            {
                headerRowsCount = resultTable.Header.Count;
            }

            if (useOldFile)
            {
                dataRow -= headerRowsCount;
            }
            else
            {
                fileInfo.FileIndex += 1;
                worksheet = CreateWorksheet(resultTable);
                dataRow = 0;
            }

            var indexOfFile = fileInfo.FileIndex;

            foreach (var data in resultTable.DataRows)
            {
                // One row of data
                for (var column = 0; column < data.Value.Length; column++)
                {
                    var cellValue = GetCellObject(data.Value[column]);
                    var cell = worksheet.Rows[dataRow + headerRowsCount].Cells[column];
                    WriteValueToCell(cell, cellValue);
                }

                // The maximum number of rows per workbook is reached, so lets start with a new Workbook
                if (_maxRowNumber <= dataRow + headerRowsCount + 1)
                {
                    if (useOldFile && indexOfFile == fileInfo.FileIndex)
                    {
                        AddCreatedFile(fileInfo.FileInfo.FullName);
                        worksheet.Workbook.Save(fileInfo.FileInfo.FullName);
                    }
                    else
                    {
                        WriteWorkbookToNewFile(resultTable, worksheet.Workbook, "_" + indexOfFile, showTimeStamp);
                    }

                    worksheet = CreateWorksheet(resultTable);
                    dataRow = -1;
                    indexOfFile++;
                }

                dataRow++;
                currentRowCount++;

                var progressHandler = Progress; // resharper says to make a copy of event handler for being conform with multithreaded stuff.
                if (progressHandler != null)
                {
                    var progress = (double)currentRowCount / _allRowCount * 100;
                    progressHandler(this, new ArchivingProgressEventArgs((int)progress));
                }
            }

            if (0 < dataRow)
            {
                if (useOldFile && indexOfFile == fileInfo.FileIndex)
                {
                    AddCreatedFile(fileInfo.FileInfo.FullName);
                    worksheet.Workbook.Save(fileInfo.FileInfo.FullName);
                }
                else
                {
                    // If the number of excel files is greater than 1, we append an index to each file-postfix.
                    var indexString = "_" + indexOfFile;
                    WriteWorkbookToNewFile(resultTable, worksheet.Workbook, indexString, showTimeStamp);
                }
            }

            return currentRowCount;
        }

        private static bool IsExistingFileCompatible(IList<object[]> newHeaderLines, IList<WorksheetRow> headerRows)
        {
            var workbook = new Workbook(WorkbookFormat.Excel97To2003);
            var worksheet = workbook.Worksheets.Add("Sheet 1");

            for (var rowIndex = 0; newHeaderLines != null && rowIndex < newHeaderLines.Count; rowIndex++)
            {
                var newLines = newHeaderLines[rowIndex];
                if (headerRows.Count <= rowIndex)
                {
                    return false;
                }

                for (var column = 0; column < newLines.Length; column++)
                {
                    // Set the value to the cell
                    var cell = worksheet.Rows[rowIndex].Cells[column];
                    WriteValueToCell(cell, newLines[column]);
                }

                var oldLines = headerRows[rowIndex];
                var newRow = worksheet.Rows[rowIndex];
                for (var columnIndex = 0; columnIndex < newLines.Length; columnIndex++)
                {
                    var oldValue = oldLines.GetCellValue(columnIndex);
                    var newValue = newRow.GetCellValue(columnIndex);
                    if (oldValue == null && newValue == null)
                    {
                        continue;
                    }

                    if (oldValue == null || newValue == null)
                    {
                        return false;
                    }

                    if (oldValue.ToString() != newValue.ToString())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void WriteWorkbookToNewFile(ResultTable resultTable, Workbook workBookExport, string idx, bool showTimeStamp)
        {
            var fileName = GetReportFileName(resultTable, idx, showTimeStamp);
            if (!string.IsNullOrEmpty(fileName) && WritingOfFileAllowed(fileName))
            {
                AddCreatedFile(fileName);
                workBookExport.Save(fileName);
            }
        }

        /// <summary>
        /// Creates the worksheet for the given result table regarding the information provided in the result table
        /// </summary>
        /// <param name="resultTable">The result table</param>
        /// <returns>The worksheet</returns>
        private static Worksheet CreateWorksheet(ResultTable resultTable)
        {
            var workBookExport = new Workbook(WorkbookPaletteMode.StandardPalette);

            // the names of the worksheets must be valid
            var name = resultTable.WorkSheetName;

            // the sheet name should not contain these characters. Therefore they are just removed.
            var invalidCharacters = new[] { ":", @"\", "/", "?", "*", "[", "]" };

            foreach (var invalidCharacter in invalidCharacters)
            {
                name = name.Replace(invalidCharacter, string.Empty);
            }

            // ensure that the sheet name is not empty at all.
            if (string.IsNullOrEmpty(name))
            {
                name = ExportResources.Str_Sheet;
            }

            // max sheet name length of Excel
            if (name.Length > 31)
            {
                name = name.Remove(30);
            }

            // ensure that the name of a worksheet is unique
            if (workBookExport.Worksheets.Exists(name))
            {
                // the postfix " 10" must be added at most two times, therefore we must reduce the name
                if (name.Length > 28)
                {
                    name = name.Remove(27);
                }

                var newName = name;

                var i = 0;

                while (workBookExport.Worksheets.Exists(newName))
                {
                    i++;
                    newName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", name, i);
                }

                name = newName;
            }

            var worksheet = workBookExport.Worksheets.Add(name);
            CreateHeaderColumns(resultTable, worksheet, 0);
            return worksheet;
        }

        private static void CreateHeaderColumns(ResultTable resultTable, Worksheet worksheet, int startRowIndex)
        {
            var rowIndex = startRowIndex;
            if (resultTable.Header != null)
            {
                for (var i = 0; i < resultTable.Header.Count; i++)
                {
                    for (var j = 0; j < resultTable.Header[i].Length; j++)
                    {
                        worksheet.Rows[rowIndex + i].Cells[j].Value = resultTable.Header[i].GetValue(j);
                    }
                }
            }
        }

        private static int GetRowCount(Worksheet worksheet, out IList<WorksheetRow> headerRows)
        {
            headerRows = new List<WorksheetRow>(5);
            var max = 0;
            foreach (var row in worksheet.Rows)
            {
                if (row.Index > max)
                {
                    max = row.Index;
                }

                if (row.Index < 5)
                {
                    headerRows.Add(row);
                }
            }

            return max + 1;
        }
    }
}
