/*
 * Base class for the export writers, which share its file-name building, overwrite handling and
 * bookkeeping of written files. WriteDataToFile is the entry point: it sums the data rows of every
 * result table into _allRowCount, which subclasses divide by for progress, and then hands each
 * table to one of two virtual write methods, passing along the value the previous call returned.
 * Output file names come from the table's FileName directory, a resource template picked by the
 * table's DataType, an optional creation timestamp and an index suffix such as "_2".
 * GetLatestExportedFile finds the highest-numbered file for appending, and WritingOfFileAllowed
 * asks the export service before anything is overwritten.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.Properties;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    using Resources = Jalvirio.Fdm.Common.Resources.Properties.Resources;

    /// <summary>
    /// Not abstract: the two virtual write methods return 0 and write nothing unless a subclass
    /// overrides them.
    /// </summary>
    internal class ExportData
    {
        /// <summary>
        /// Full paths of every file a write touched, kept without case-insensitive duplicates by
        /// AddCreatedFile.
        /// </summary>
        private readonly List<string> _files = new List<string>();
        protected const string UNDERSCORE = "_";
        /// <summary>
        /// Supplies the cancel flag, the override question and the failure and cancel events used
        /// during the export.
        /// </summary>
        protected readonly ExportService m_exportService;
        protected readonly EventLogger m_logger = EventLogger.Instance;
        public ExportData(ExportService exportService)
        {
            m_exportService = exportService;
        }

        /// <summary>
        /// Returns the internal list itself, so a caller holding it also sees files added later.
        /// </summary>
        public IEnumerable<string> CreatedFiles { get { return _files; } }

        /// <summary>
        /// Total data rows over all tables of the current WriteDataToFile call; the CSV writer
        /// divides its running row count by this to report progress in percent.
        /// </summary>
        protected int _allRowCount;

        /// <summary>
        /// Linear scan with an ordinal case-insensitive comparison, so "A.csv" and "a.csv" are
        /// stored once, under the spelling seen first.
        /// </summary>
        protected void AddCreatedFile(string fileName)
        {
            foreach (string file in _files)
            {
                if (string.Equals(file, fileName, StringComparison.OrdinalIgnoreCase))
                    return;
            }

            _files.Add(fileName);
        }

        /// <summary>
        /// Any exception from the writers is caught here, so callers learn about failures through
        /// the export service rather than by an exception.
        /// </summary>
        public virtual void WriteDataToFile(IList<ResultTable> resultList, bool showTimeStamp, bool attachToExistingFile)
        {
            try
            {
                // Despite its name this carries whatever the previous override returned; the CSV
                // writer returns its running count of written rows, so progress keeps rising
                // across tables.
                int startFileIndex = 0;
                // Reset and recomputed on each call so progress never uses totals from an earlier
                // export.
                _allRowCount = 0;
                foreach (ResultTable resultTable in resultList)
                {
                    _allRowCount += resultTable.DataRows.Count;
                }
                foreach (ResultTable resultTable in resultList)
                {
                    // Cancellation is only checked between tables; a table already started is
                    // written to the end, and files written before stay on disk.
                    if (m_exportService.Cancel)
                    {
                        m_exportService.RaiseActionCanceled(null);
                        return;
                    }
                    // The new-file path always starts at file index 0 for every table, while the
                    // append path finds its own index from the files already on disk.
                    if (attachToExistingFile)
                        startFileIndex = WriteDataToExistingFile(resultTable, startFileIndex, showTimeStamp);
                    else
                        startFileIndex = WriteDataToNewFile(resultTable, startFileIndex, showTimeStamp, 0);
                }
            }
            catch (Exception ex)
            {
                // Log first, then raise the failure event; ErrorWhileExport is assigned only after
                // that event has been raised.
                m_logger.Error(ex);
                m_exportService.RaiseActionFailedEvent();
                m_exportService.ErrorWhileExport = ex;
            }
        }

        /// <summary>
        /// Override point for writing a table to fresh files; the returned value is passed to the
        /// next table's call.
        /// </summary>
        protected virtual int WriteDataToNewFile(ResultTable resultTable, int currentRowCount, bool showTimeStamp, int fileIndex)
        {
            return 0;
        }

        /// <summary>
        /// Override point for appending a table to the newest existing export file; same return
        /// contract as WriteDataToNewFile.
        /// </summary>
        protected virtual int WriteDataToExistingFile(ResultTable resultTable, int currentRowCount, bool appendTimeStamp)
        {
            return 0;
        }

        /// <summary>
        /// idx is appended right before the extension, e.g. "_3", or an empty string for the first
        /// file.
        /// </summary>
        protected static string GetReportFileName(ResultTable resultTable, string idx, bool showTimeStamp)
        {
            string fileName = showTimeStamp ? GetFileNameWithTimeStamp(resultTable, idx) : GetFileNameWithoutTimeStamp(resultTable, idx);

            // The output always goes next to resultTable.FileName; if no directory can be taken
            // from it, null is returned and the CSV writer skips writing.
            var originalFileInfo = new FileInfo(resultTable.FileName);
            return originalFileInfo.DirectoryName != null
                       ? Path.Combine(originalFileInfo.DirectoryName, fileName)
                       : null;
        }

        /// <summary>
        /// Returns true at once when the file does not exist; otherwise the export service's answer
        /// decides, and false means the caller writes nothing.
        /// </summary>
        protected bool WritingOfFileAllowed(string fullFileName)
        {
            var fileExisted = File.Exists(fullFileName);
            if (fileExisted)
            {
                // The service is asked once per file that already exists, so one export can raise
                // this several times.
                bool overrideFiles = m_exportService.RaiseOverrideFileEvent(fullFileName);

                if (overrideFiles)
                {
                    // Deletes the numbered siblings such as "name_1.csv"; the file itself is left
                    // for the caller's StreamWriter to overwrite.
                    RemoveExistingFiles(fullFileName);
                }

                return overrideFiles;
            }
            return true;
        }

        /// <summary>
        /// Generates a filename depending on the used export data type and used export settings.
        /// </summary>
        /// <returns>The generated filename.</returns>
        private static string GetFileNameWithoutTimeStamp(ResultTable resultTable, string idx)
        {
            string fileName = null;
            var originalFileInfo = new FileInfo(resultTable.FileName);
            if (originalFileInfo.Directory != null)
            {
                string extension = originalFileInfo.Extension;
                // Strips the extension text from the file name so a template can wrap the bare
                // name before idx and the extension are added back.
                string name = originalFileInfo.Name.Replace(originalFileInfo.Extension, string.Empty);
                // Each data type picks its own resource template with {0} for the bare name; a
                // type matching no branch keeps the bare name unchanged.
                if (resultTable.DataType is DeviceEventTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportEventsFileName, name);
                }
                else if (resultTable.DataType is MeasurementTemplate || resultTable.DataType is EnergyMonitoringMeasurementTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportValueFileName, name);
                }
                else if (resultTable.DataType is ChannelReportTemplate || resultTable.DataType is EnergyMonitoringChannelReportTemplate)
                {
                    // Channel reports choose their template by report type, which
                    // GetFilenameTemplateByAnalysisType resolves.
                    string template = GetFilenameTemplateByAnalysisType(((BaseChannelReportTemplate)resultTable.DataType).ReportType, false);
                    name = String.Format(CultureInfo.InvariantCulture, template, name);
                }
                else if (resultTable.DataType is AlarmReportTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportAlarmReportFileName, name);
                }
                else if ( resultTable.DataType is WasteWaterReportTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportWasteWaterReportFileName, name);
                }
                else if (resultTable.DataType is ExternalWaterReportTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportExternalWaterReportFileName, name);
                }

                // The index suffix goes after the templated name and before the extension, e.g.
                // bare name "report", idx "_2", extension ".csv" give "report_2.csv" when no
                // template applies.
                name += idx;
                name += extension;
                fileName = name;
            }
            return fileName;
        }

        /// <summary>
        /// Generates a filename depending on the used export data type and used export settings.
        /// </summary>
        /// <returns>The generated filename.</returns>
        private static string GetFileNameWithTimeStamp(ResultTable resultTable, string idx)
        {
            DateTime creationDate = resultTable.CreationDate;
            // Builds a sortable invariant-culture stamp of four-digit year, two-digit month and
            // day, a hyphen, then two-digit hour, minute and second.
            string timeStamp = String.Format(CultureInfo.InvariantCulture,
                "{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}"
                , creationDate.Year
                , creationDate.Month
                , creationDate.Day
                , creationDate.Hour
                , creationDate.Minute
                , creationDate.Second);

            string fileName = null;
            var originalFileInfo = new FileInfo(resultTable.FileName);
            if (originalFileInfo.Directory != null)
            {
                string extension = originalFileInfo.Extension;
                string name = originalFileInfo.Name.Replace(originalFileInfo.Extension, string.Empty);
                if (resultTable.DataType is DeviceEventTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportEventsWithTimeStampFileName, name, timeStamp);
                }
                else if (resultTable.DataType is MeasurementTemplate || resultTable.DataType is EnergyMonitoringMeasurementTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportValueWithTimeStampFileName, name, timeStamp);
                }
                else if (resultTable.DataType is ChannelReportTemplate || resultTable.DataType is EnergyMonitoringChannelReportTemplate)
                {
                    // The timestamp variant takes templates with {0} for the name and {1} for the
                    // stamp.
                    string template = GetFilenameTemplateByAnalysisType(((BaseChannelReportTemplate)resultTable.DataType).ReportType, true);
                    name = String.Format(CultureInfo.InvariantCulture,template, name, timeStamp);
                }
                else if ( resultTable.DataType is AlarmReportTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportAlarmReportWithTimeStampFileName, name, timeStamp);
                }
                else if (resultTable.DataType is WasteWaterReportTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportWasteWaterReportWithTimeStampFileName, name, timeStamp);
                }
                else if (resultTable.DataType is ExternalWaterReportTemplate)
                {
                    name = String.Format(CultureInfo.InvariantCulture, Resources.ExportExternalWaterReportWithTimeStampFileName, name, timeStamp);
                }

                name += idx;
                name += extension;
                fileName = name;
            }

            return fileName;
        }


        /// <summary>
        /// Gets the file name template depending on the type of anaylsis which is used in the report.
        /// </summary>
        /// <param name="analysisType">The used analysistype</param>
        /// <param name="showTimestamp">If the template should contain a timestamp.</param>
        /// <returns>An template as string with the wildcards {0} and {1}</returns>
        private static string GetFilenameTemplateByAnalysisType(AnalysisType analysisType, bool showTimestamp)
        {
            // Every branch returns a format string still holding {0} for the name and, when
            // showTimestamp is set, {1} for the stamp; both are filled in later by the file-name
            // builders.
            string template;
            switch (analysisType)
            {
                case AnalysisType.Instantaneous:
                    if (showTimestamp) template = Resources.ExportInstantaneousChannelReportWithTimeStampFileName;
                    else template = Resources.ExportInstantaneousChannelReportFileName;
                    break;
                case AnalysisType.Intermediate:
                    if (showTimestamp) template = Resources.ExportIntermediateChannelReportWithTimeStampFileName;
                    else template = Resources.ExportIntermediateChannelReportFileName;
                    break;
                case AnalysisType.Daily:
                    if (showTimestamp) template = Resources.ExportDailyChannelReportWithTimeStampFileName;
                    else template = Resources.ExportDailyChannelReportFileName;
                    break;
                case AnalysisType.Weekly:
                    if (showTimestamp) template = Resources.ExportWeeklyChannelReportWithTimeStampFileName;
                    else template = Resources.ExportWeeklyChannelReportFileName;
                    break;
                case AnalysisType.Monthly:
                    if (showTimestamp) template = Resources.ExportMonthlyChannelReportWithTimeStampFileName;
                    else template = Resources.ExportMonthlyChannelReportFileName;
                    break;
                case AnalysisType.Yearly:
                    if (showTimestamp) template = Resources.ExportYearlyChannelReportWithTimeStampFileName;
                    else template = Resources.ExportYearlyChannelReportFileName;
                    break;
                case AnalysisType.ExtremeValue:
                    if (showTimestamp) template = Resources.ExportExternalChannelReportWithTimeStampFileName;
                    else template = Resources.ExportExternalChannelReportFileName;
                    break;
                case AnalysisType.CutOffDate:
                    if (showTimestamp) template = Resources.ExportCutoffChannelReportWithTimeStampFileName;
                    else template = Resources.ExportCutoffChannelReportFileName;
                    break;
                // Minute and hour interval types share one resource template each, filled with the
                // interval length.
                case AnalysisType.Min1:
                    template = GetMinuteTypeFilenameTemplate(1, showTimestamp);
                    break;
                case AnalysisType.Min2:
                    template = GetMinuteTypeFilenameTemplate(2, showTimestamp);
                    break;
                case AnalysisType.Min3:
                    template = GetMinuteTypeFilenameTemplate(3, showTimestamp);
                    break;
                case AnalysisType.Min4:
                    template = GetMinuteTypeFilenameTemplate(4, showTimestamp);
                    break;
                case AnalysisType.Min5:
                    template = GetMinuteTypeFilenameTemplate(5, showTimestamp);
                    break;
                case AnalysisType.Min10:
                    template = GetMinuteTypeFilenameTemplate(10, showTimestamp);
                    break;
                case AnalysisType.Min15:
                    template = GetMinuteTypeFilenameTemplate(15, showTimestamp);
                    break;
                case AnalysisType.Min30:
                    template = GetMinuteTypeFilenameTemplate(30, showTimestamp);
                    break;
                case AnalysisType.Hour1:
                    template = GetHourTypeFilenameTemplate(1, showTimestamp);
                    break;
                case AnalysisType.Hour2:
                    template = GetHourTypeFilenameTemplate(2, showTimestamp);
                    break;
                case AnalysisType.Hour3:
                    template = GetHourTypeFilenameTemplate(3, showTimestamp);
                    break;
                case AnalysisType.Hour4:
                    template = GetHourTypeFilenameTemplate(4, showTimestamp);
                    break;
                case AnalysisType.Hour6:
                    template = GetHourTypeFilenameTemplate(6, showTimestamp);
                    break;
                case AnalysisType.Hour8:
                    template = GetHourTypeFilenameTemplate(8, showTimestamp);
                    break;
                case AnalysisType.Hour12:
                    template = GetHourTypeFilenameTemplate(12, showTimestamp);
                    break;
                case AnalysisType.Intermediate2:
                case AnalysisType.Intermediate3:
                case AnalysisType.Intermediate4:
                    // Derives the number for the template from the enum distance to Intermediate2
                    // plus 2, so Intermediate2 itself gives 0 + 2 = 2.
                    int divider = ((int)analysisType - (int)AnalysisType.Intermediate2) + 2;
                    // Passing the literal strings "{0}" and "{1}" as arguments writes the
                    // placeholders back into the result, so only the divider slot is filled now
                    // and the name and stamp are filled later.
                    if (showTimestamp) template = string.Format(CultureInfo.InvariantCulture, Resources.ExportIntermediateXChannelReportWithTimeStampFileName, "{0}", "{1}", divider);
                    else template = string.Format(CultureInfo.InvariantCulture, Resources.ExportIntermediateXChannelReportFileName, "{0}", divider);
                    break;
                case AnalysisType.ExtremeValueX2:
                case AnalysisType.ExtremeValueX3:
                case AnalysisType.ExtremeValueX4:
                    // Same scheme as the intermediate case, counted from ExtremeValueX2.
                    int divider2 = ((int)analysisType - (int)AnalysisType.ExtremeValueX2) + 2;
                    if (showTimestamp) template = string.Format(CultureInfo.InvariantCulture, Resources.ExportExternalXChannelReportWithTimeStampFileName, "{0}", "{1}", divider2);
                    else template = string.Format(CultureInfo.InvariantCulture, Resources.ExportExternalXChannelReportFileName, "{0}", divider2);
                    break;
                // Unknown report types fall back to the bare name, with "_" and the stamp added
                // when a timestamp is wanted.
                default:
                    if (showTimestamp) template = "{0}_{1}";
                    else template = "{0}";
                    break;
            }

            return template;
        }

        /// <summary>
        /// Gets the template of a minute type.
        /// </summary>
        /// <param name="minutes">The minutes which define the type of the report.</param>
        /// <param name="showTimestamp">if the template should contain the timestamp</param>
        /// <returns>The template of a minute type.</returns>
        private static string GetMinuteTypeFilenameTemplate(int minutes, bool showTimestamp)
        {
            // With the timestamp the resource's {0} and {1} get the literal placeholders back and
            // {2} gets the minute count; without it {0} is kept and {1} gets the count.
            string filenameTemplate;
            object[] args;
            if (showTimestamp)
            {
                args = new object[] { "{0}", "{1}", minutes };
                filenameTemplate = Resources.ExportMinuteChannelReportWithTimeStampFileName;
            }
            else
            {
                args = new object[] { "{0}", minutes };
                filenameTemplate = Resources.ExportMinuteChannelReportFileName;
            }
            return string.Format(CultureInfo.InvariantCulture, filenameTemplate, args);
        }

        /// <summary>
        /// Gets the template of hour type.
        /// </summary>
        /// <param name="hours">The hours which define the type of the report.</param>
        /// <param name="showTimestamp">if the template should contain the timestamp</param>
        /// <returns>The template of an hour type.</returns>
        private static string GetHourTypeFilenameTemplate(int hours, bool showTimestamp)
        {
            // Same placeholder scheme as GetMinuteTypeFilenameTemplate, using the hour count.
            string filenameTemplate;
            object[] args;
            if (showTimestamp)
            {
                args = new object[] { "{0}", "{1}", hours };
                filenameTemplate = Resources.ExportHourChannelReportWithTimeStampFileName;
            }
            else
            {
                args = new object[] { "{0}", hours };
                filenameTemplate = Resources.ExportHourChannelReportFileName;
            }
            return string.Format(CultureInfo.InvariantCulture, filenameTemplate, args);
        }

        /// <summary>
        /// Returns null when no file matches, so the caller writes to a new file starting at index
        /// 0.
        /// </summary>
        protected static ExistingFileInfo GetLatestExportedFile(ResultTable resultTable, bool appendTimestamp)
        {
            FileInfo latestFileInfo = null;
            int highestFileIndex = 0;
            // An empty idx gives the base name of the first file, which also serves as the prefix
            // for the numbered ones.
            string fileName = GetReportFileName(resultTable, String.Empty, appendTimestamp);
            var originalFileInfo = new FileInfo(fileName);
            string templatePrefix = originalFileInfo.Name.Replace(originalFileInfo.Extension, String.Empty);
            // The wildcard matches the base file and every "base_N" file, but also any other name
            // that starts with the same prefix.
            string searchneedle = templatePrefix + "*" + originalFileInfo.Extension;
            var existingFiles = originalFileInfo.Directory.GetFiles(searchneedle);
            if (existingFiles.Length != 0)
            {
                foreach (var existingFile in existingFiles)
                {
                    string existingFileName = existingFile.Name.Replace(originalFileInfo.Extension, String.Empty);
                    // Only the text after the last underscore is read as the index, e.g.
                    // "report_12" gives "12".
                    int index = existingFileName.LastIndexOf(UNDERSCORE, StringComparison.OrdinalIgnoreCase);
                    if (index != -1 && (index + 1) < existingFileName.Length)
                    {
                        string suffix = existingFileName.Substring(index + 1);
                        int indexValue;
                        if (Int32.TryParse(suffix, out indexValue))
                        {
                            // Only a strictly higher index replaces the current pick, so "_0" or a
                            // negative suffix never wins; for report.csv, report_1.csv and
                            // report_3.csv the result is report_3.csv with index 3.
                            if (indexValue <= highestFileIndex)
                            {
                                continue;
                            }
                            highestFileIndex = indexValue;
                            latestFileInfo = existingFile;
                            continue;
                        }
                    }

                    // Files without a numeric suffix are kept only while no numbered file has been
                    // found; among several such files the last one enumerated is kept.
                    if (highestFileIndex == 0)
                    {
                        latestFileInfo = existingFile;
                    }
                }
            }

            if (latestFileInfo == null)
            {
                return null;
            }

            return new ExistingFileInfo(latestFileInfo, highestFileIndex);
        }

        /// <summary>
        /// Deletes files named "name_N" plus the extension where N consists of digits only, so
        /// "report_7.csv" is removed but "report_a.csv" and "report.csv" are kept.
        /// </summary>
        private void RemoveExistingFiles(string exportFile)
        {
            var originalFileInfo = new FileInfo(exportFile);
            if (originalFileInfo.Directory == null)
            {
                return;
            }

            string nameWithoutExtension = originalFileInfo.Name.Replace(originalFileInfo.Extension, String.Empty);
            string searchneedle = nameWithoutExtension + "_*" + originalFileInfo.Extension;
            var existingFiles = originalFileInfo.Directory.GetFiles(searchneedle);

            foreach (var existingFile in existingFiles)
            {
                string existingName = Path.GetFileNameWithoutExtension(existingFile.Name);
                int existingIndex;
                // NumberStyles.None accepts plain digits only, so a sign, spaces or separators
                // make the file count as unrelated and it is skipped.
                if (existingName.Length <= nameWithoutExtension.Length + 1
                    || !Int32.TryParse(existingName.Substring(nameWithoutExtension.Length + 1), NumberStyles.None, CultureInfo.InvariantCulture, out existingIndex))
                {
                    continue;
                }
                // The read-only flag is cleared first so that Delete can remove the file.
                if ((existingFile.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    existingFile.Attributes = existingFile.Attributes & ~FileAttributes.ReadOnly;
                }
                existingFile.Delete();
            }
        }

        /// <summary>
        /// Pairs the newest found file with its numeric suffix, which is 0 for a file without a
        /// numeric suffix.
        /// </summary>
        protected class ExistingFileInfo
        {
            public ExistingFileInfo(FileInfo fileInfo, int fileIndex)
            {
                FileInfo = fileInfo;
                FileIndex = fileIndex;
            }

            public FileInfo FileInfo { get; private set; }
            /// <summary>
            /// Settable because the CSV append path raises it by one when the existing file's
            /// header does not match, which sends the data to the next numbered file.
            /// </summary>
            public int FileIndex { get; set; }
        }
    }
}
