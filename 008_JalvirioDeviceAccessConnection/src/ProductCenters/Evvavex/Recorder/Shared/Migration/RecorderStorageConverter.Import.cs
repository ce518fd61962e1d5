/*
 * Converts exported recorder archives into importable data. It reads the export settings file and
 * its data index into a TImpExpInit, splits oversized data files into record-aligned parts, and
 * collects the integrated channel numbers from report and special files. Checksum failures and
 * read errors are turned into ImportException values that carry a result key. Device header fields
 * are read from the loaded settings. Imports start asynchronously through a lazily created
 * singleton, which tracks paths in progress and paths marked for cancellation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.Shared.File;
using Jalvirio.Shared.IO;
using Jalvirio.Shared.Logging;
using ReadWinConsts = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration.ReadWinConsts;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    public partial class RecorderStorageConverter : IDisposable
    {
        #region ReadWinValuesAndEvents

        private partial class ReadWinValuesAndEvents
        {
            /// <summary>
            /// Keeps the caller's channel matrix, integrated channel list and the integration and
            /// special dictionaries as given, so anything added through these properties is visible
            /// to the caller. Every other value and event list starts empty.
            /// </summary>
            public ReadWinValuesAndEvents(List<ChannelDataMatrixEntry> channelDataMatrix, List<int> integratedChannels,
                Dictionary<int, List<IntegratedRepData>> integrationData, Dictionary<string, IntegratedRepData> integrationData2,
                Dictionary<int, List<TSpecialData>> specialData, Dictionary<string, TSpecialData> specialData2)
            {
                ChannelDataMatrix = channelDataMatrix;
                SpecialValues = specialData;
                SpecialValues2 = specialData2;
                IntegratedReports = integrationData;
                IntegratedReports2 = integrationData2;
                IntegratedChannels = integratedChannels;

                // These lists are created here rather than passed in, so each instance starts with
                // empty analog, digital, timestamp, event and third special collections.
                AnalogValues = new List<TAnalogData>();
                AnalogReportValues = new List<TAnalogRepData>();
                DigitalValues = new List<TDigitalData>();
                DigitalReportValues = new List<TDigitalRepData>();
                TimestampReportValues = new List<TTimeStampRepData>();
                Events = new List<TEventData>();
                Special3Values = new List<TSpecial3Data>();
            }

            public List<ChannelDataMatrixEntry> ChannelDataMatrix { get; set; }
            public List<TAnalogData> AnalogValues { get; private set; }
            public List<TAnalogRepData> AnalogReportValues { get; private set; }
            public Dictionary<int, List<IntegratedRepData>> IntegratedReports { get; private set; }
            public Dictionary<string, IntegratedRepData> IntegratedReports2 { get; private set; }
            public List<TDigitalData> DigitalValues { get; private set; }
            public List<TDigitalRepData> DigitalReportValues { get; private set; }

            /// <summary>
            /// Timestamp Report channel values.
            /// </summary>
            public List<TTimeStampRepData> TimestampReportValues { get; private set; }
            public List<TEventData> Events { get; private set; }
            public Dictionary<int, List<TSpecialData>> SpecialValues { get; private set; }
            public Dictionary<string, TSpecialData> SpecialValues2 { get; private set; }
            public List<TSpecial3Data> Special3Values { get; private set; }

            /// <summary>
            /// Holds the caller's list of integrated channel numbers, such as the one
            /// AddIntegratedChannels fills.
            /// </summary>
            private List<int> IntegratedChannels { get; set; }

            /// <summary>
            /// Each device check compares the unit type in the main settings header with one
            /// constant, so impExpData.Data must already be loaded.
            /// </summary>
            private bool IsMemoMDevice(TImpExpInit impExpData)
            {
                return impExpData.Data.MainSettg.Data.Header.UnitType ==
                       ReadWinConsts.TUnitType.gt_MEMOGRAPH_M;
            }

            private bool IsCVM40Device(TImpExpInit impExpData)
            {
                return impExpData.Data.MainSettg.Data.Header.UnitType ==
                       ReadWinConsts.TUnitType.gt_CVM40;
            }

            private bool IsEcoTDevice(TImpExpInit impExpData)
            {
                return impExpData.Data.MainSettg.Data.Header.UnitType ==
                       ReadWinConsts.TUnitType.gt_ECOGRAPH_T;
            }

            private bool IsEcoDevice(TImpExpInit impExpData)
            {
                return impExpData.Data.MainSettg.Data.Header.UnitType ==
                       ReadWinConsts.TUnitType.gt_ECOGRAPH;
            }

            private bool IsEcoADevice(TImpExpInit impExpData)
            {
                return impExpData.Data.MainSettg.Data.Header.UnitType ==
                       ReadWinConsts.TUnitType.gt_ECOGRAPH_A;
            }

            private bool IsEcoCDevice(TImpExpInit impExpData)
            {
                return impExpData.Data.MainSettg.Data.Header.UnitType ==
                       ReadWinConsts.TUnitType.gt_ECOGRAPH_C;
            }

            private bool IsMemoDevice(TImpExpInit impExpData)
            {
                return impExpData.Data.MainSettg.Data.Header.UnitType ==
                       ReadWinConsts.TUnitType.gt_MEMOGRAPH;
            }

            private bool IsMemoSDevice(TImpExpInit impExpData)
            {
                return impExpData.Data.MainSettg.Data.Header.UnitType ==
                       ReadWinConsts.TUnitType.gt_MEMOGRAPH_S;
            }

            private bool IsMemoM { get; set; }
        }

        #endregion

        #region ChannelDataMatrixEntry

        /// <summary>
        /// Parses one channel matrix entry string made of underscore-separated fields. The prefix
        /// gives the kind of channel, the second field gives the report type and the third gives
        /// the channel number.
        /// </summary>
        private class ChannelDataMatrixEntry
        {
            #region Constructor

            /// <summary>
            /// Trims only non-empty input, so a whitespace-only string becomes empty after trimming
            /// and IsValid then reports false.
            /// </summary>
            public ChannelDataMatrixEntry(string init)
            {
                Init = init;
                if (!IsValid)
                    return;
                Init = Init.Trim();
            }

            #endregion

            #region Private

            private string Init { get; set; }

            #endregion

            #region Properties

            /// <summary>
            /// Every kind check below depends on this, so an empty or null entry never counts as
            /// analog or digital.
            /// </summary>
            public bool IsValid
            {
                get { return !string.IsNullOrEmpty(Init); }
            }

            /// <summary>
            /// Takes the third underscore field, strips leading zeros, cuts off any part from the
            /// dot onward and parses the rest as hexadecimal; for example "ANLGI_0_01A" gives "1A",
            /// which is 26.
            /// </summary>
            public int ChannelNumber
            {
                get
                {
                    try
                    {
                        string noDotString = Init.Split(new[] {'_'})[2];
                        string removedLeadingZeros = noDotString.TrimStart(new[] {'0'});

                        // A field made only of zeros, such as "000", trims to empty and counts as
                        // channel 0.
                        if (string.Empty.Equals(removedLeadingZeros))
                            return 0;

                        // Remove content after the dot (if its a report channel)
                        if (removedLeadingZeros.IndexOf('.') >= 0)
                        {
                            removedLeadingZeros = removedLeadingZeros.Remove(removedLeadingZeros.IndexOf('.'));
                            // A field such as "000.3" trims to ".3" and becomes empty once the dot
                            // part is removed, so it also maps to channel 0.
                            if (string.Empty.Equals(removedLeadingZeros))
                                return 0;
                        }
                        // The NumberStyles.HexNumber style makes "10" parse as 16, not 10.
                        return int.Parse(removedLeadingZeros, NumberStyles.HexNumber);
                    }
                    catch (Exception)
                    {
                    }
                    // A missing third field, non-hex text or any other parse failure ends here, so
                    // -1 means the entry could not be parsed.
                    return -1;
                }
            }

            /// <summary>
            /// Parses the second underscore field as a decimal number, with no try block, so a
            /// malformed entry throws from this getter.
            /// </summary>
            public int ReportTyp
            {
                get { return int.Parse(Init.Split(new[] {'_'})[1]); }
            }

            public bool IsAnalogReport
            {
                get { return IsValid && Init.StartsWith("ANLGR"); }
            }

            public bool IsAnalogMeasurement
            {
                get { return IsValid && Init.StartsWith("ANLGI"); }
            }

            public bool IsDigitalReport
            {
                get { return IsValid && Init.StartsWith("DIGR"); }
            }

            public bool IsDigitalMeasurement
            {
                get { return IsValid && Init.StartsWith("DIGI"); }
            }

            #endregion
        }

        #endregion

        #region ImportException

        /// <summary>
        /// Carries the import result key and optional path and detail text up to the caller, so
        /// failures can be reported by key rather than only by message.
        /// </summary>
        private class ImportException : Exception
        {
            public ImportException()
            {
            }

            /// <summary>
            /// The first argument is stored in Info, so calls that pass a file path here put that
            /// path in Info and leave Path unset.
            /// </summary>
            public ImportException(string info, ImportKeys key)
            {
                Info = info;
                ResultKey = key;
            }

            public ImportException(string path, string info, ImportKeys key)
            {
                ResultKey = key;
                Info = info;
                Path = path;
            }

            public string Path { get; internal set; }
            public string Info { get; internal set; }
            public ImportKeys ResultKey { get; internal set; }
        }

        #endregion

        /// <summary>
        /// For each data index entry, checks the file path, and if the file has reached
        /// MaxImportFileSize, copies it into numbered part files whose sizes are whole multiples of
        /// the record size for the entry's channel type. The original file is deleted afterwards.
        /// </summary>
        private void SplitLargeDataFiles(string importPath, TImpExpInit init)
        {
            for (int idx = 0; idx < init.Data.CountDataIdx; idx++)
            {
                //Set path
                string path = Path.Combine(importPath, init.DataIdx[idx].FName);

                // Rejects index file names that resolve outside the import folder, for example
                // names containing parent-directory segments, before anything is read or deleted.
                if (!IsInsideFolder(importPath, path))
                {
                    logger.Error("RecorderStorageConverter SplitLargeDataFiles invalid file name! File: {0}",
                        init.DataIdx[idx].FName);
                    throw new ImportException(path, ImportKeys.FileManipulated);
                }

                // This is a return, not a continue, so a missing file stops checking every later
                // index entry as well.
                if (!File.Exists(path))
                    return;

                var fileInfo = new FileInfo(path);
                if (fileInfo.Length >= MaxImportFileSize)
                {
                    // For example, a 250-byte file with a 100-byte limit gives diskCount 3 and
                    // bytesPerDisk 83.
                    long diskCount = fileInfo.Length/MaxImportFileSize + 1;
                    long bytesPerDisk = fileInfo.Length/diskCount;

                    //Because of the overhang the sector length must be a multiple of the channel length.
                    switch (init.DataIdx[idx].ChType)
                    {
                            //TAnalogData:20+32=52
                        case ReadWinConsts.TStoreDataType.sdtAnalog:
                            // Rounding down to whole records keeps each part from ending inside a
                            // record; with 20-byte digital records, 83 becomes 80.
                            bytesPerDisk = (int) (bytesPerDisk/TAnalogData.Size);
                            bytesPerDisk *= TAnalogData.Size;
                            break;

                            //TAnalogRepData:20+58=78
                        case ReadWinConsts.TStoreDataType.sdtAnalogRep:
                            bytesPerDisk = (int) (bytesPerDisk/TAnalogRepData.Size);
                            bytesPerDisk *= TAnalogRepData.Size;
                            break;

                            //TDigitalData:20
                        case ReadWinConsts.TStoreDataType.sdtDigital:
                            bytesPerDisk = (int) (bytesPerDisk/TDigitalData.Size);
                            bytesPerDisk *= TDigitalData.Size;
                            break;

                            //IntegratedRepData:20+16=36
                        case ReadWinConsts.TStoreDataType.sdtAIntegrRep:
                            bytesPerDisk = (int) (bytesPerDisk/IntegratedRepData.Size);
                            bytesPerDisk *= IntegratedRepData.Size;
                            break;

                            //TDigitalRepData:20+16=36
                        case ReadWinConsts.TStoreDataType.sdtDigitalRep:
                            bytesPerDisk = (int) (bytesPerDisk/TDigitalRepData.Size);
                            bytesPerDisk *= TDigitalRepData.Size;
                            break;

                            //TTimeStampRepData: 20+16=36
                        case ReadWinConsts.TStoreDataType.sdtTimeStampRep:
                            bytesPerDisk = (int) (bytesPerDisk/TTimeStampRepData.Size);
                            bytesPerDisk *= TTimeStampRepData.Size;
                            break;

                            //TEventData:20+109=129
                        case ReadWinConsts.TStoreDataType.sdtEvent:
                            bytesPerDisk = (int) (bytesPerDisk/TEventData.Size);
                            bytesPerDisk *= TEventData.Size;
                            break;

                            //TSpecialData:310
                        case ReadWinConsts.TStoreDataType.sdtSpecial1:
                        case ReadWinConsts.TStoreDataType.sdtSpecial2:
                        case ReadWinConsts.TStoreDataType.sdtSpecial4:
                        case ReadWinConsts.TStoreDataType.sdtBatch:
                            bytesPerDisk = (int) (bytesPerDisk/TSpecialData.Size);
                            bytesPerDisk *= TSpecialData.Size;
                            break;

                        // Any channel type without a known record size stops the split with an
                        // exception before any part is written.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    //Split the files
                    long currentPosition = 0;
                    long restBytes = fileInfo.Length;
                    string fileName = Path.GetFileNameWithoutExtension(fileInfo.Name);
                    string fileExtension = Path.GetExtension(fileInfo.Name);
                    // The loop allows diskCount + 1 parts to hold the bytes lost by rounding down;
                    // continuing the example, the parts hold 80, 80, 80 and the last 10 bytes.
                    for (int i = 0; i <= diskCount; i++)
                    {
                        if (restBytes <= 0)
                            break;

                        //Create the new Filename
                        string newFilename = fileName + "_" + i + fileExtension;
                        string newDataFilePath = Path.Combine(importPath, newFilename);

                        //Correct the bytesPerDisk if needed
                        if (restBytes < bytesPerDisk)
                        {
                            // Shrinks the final part to the bytes that are left so the copy never
                            // reads past the end of the source file.
                            bytesPerDisk = restBytes;
                        }

                        //Copy the bytes to the new file
                        CopyFileBytes(newDataFilePath, path, currentPosition, currentPosition + bytesPerDisk);

                        // Moves the window forward by the size just copied, so each part starts
                        // where the previous one ended.
                        currentPosition += bytesPerDisk;
                        restBytes -= bytesPerDisk;
                    }

                    //Remove old File
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Reads every integrated report and special file record by record and adds each channel
        /// number not yet in integratedChannels, so the list ends up holding distinct channels in
        /// the order they were first seen. Files of other channel types are opened but not read.
        /// </summary>
        private void AddIntegratedChannels(List<ExtentedFileInfo> fileInfos, TImpExpInit init,
            List<int> integratedChannels)
        {
            for (int i = 0; i < fileInfos.Count; i++)
            {
                ExtentedFileInfo fileInfo = fileInfos[i];

                using (
                    var br = new EndianBinaryReader(EndianBitConverter.Little,
                        new FileStream(fileInfo.Path, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
                {
                    try
                    {
                        switch (init.DataIdx[fileInfo.Index].ChType)
                        {
                            case ReadWinConsts.TStoreDataType.sdtAIntegrRep:
                                // Reading stops once less than one full record remains, so a
                                // trailing partial record is ignored.
                                while (!IsEndPosition(br, IntegratedRepData.Size))
                                {
                                    var analogRepData = new IntegratedRepData(br);

                                    // A record is accepted if either its normal checksum or its
                                    // alternate checksum check passes; only when both fail is the
                                    // file treated as manipulated.
                                    if (!analogRepData.IsValid && !analogRepData.IsHackCrcValid)
                                    {
                                        logger.Error(
                                            "RecorderStorageConverter AddIntegratedChannels Checksum incorrect! Key: {0}, File: {1}",
                                            ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                        throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                    }

                                    // Skips channels already collected, so records repeated for
                                    // the same channel add one entry only.
                                    if (integratedChannels.Exists(c => c == analogRepData.Data.Channel))
                                        continue;

                                    integratedChannels.Add((int) analogRepData.Data.Channel);
                                }
                                break;

                            case ReadWinConsts.TStoreDataType.sdtSpecial1:
                            case ReadWinConsts.TStoreDataType.sdtBatch:
                                while (!IsEndPosition(br, TSpecialData.Size))
                                {
                                    // Special1 and batch files are read with the second
                                    // TSpecialData argument false, while Special2 files below use
                                    // true; the rest of the handling is the same.
                                    var specialData = new TSpecialData(br, false);

                                    if (!specialData.IsValid && !specialData.IsHackCrcValid)
                                    {
                                        logger.Error(
                                            "RecorderStorageConverter AddIntegratedChannels Checksum incorrect! Key: {0}, File: {1}",
                                            ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                        throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                    }

                                    if (integratedChannels.Exists(c => c == specialData.Data.Channel))
                                        continue;

                                    integratedChannels.Add((int) specialData.Data.Channel);
                                }
                                break;

                            case ReadWinConsts.TStoreDataType.sdtSpecial2:
                                while (!IsEndPosition(br, TSpecialData.Size))
                                {
                                    var specialData = new TSpecialData(br, true);

                                    if (!specialData.IsValid && !specialData.IsHackCrcValid)
                                    {
                                        logger.Error(
                                            "RecorderStorageConverter AddIntegratedChannels Checksum incorrect! Key: {0}, File: {1}",
                                            ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                        throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                    }

                                    if (integratedChannels.Exists(c => c == specialData.Data.Channel))
                                        continue;

                                    integratedChannels.Add((int) specialData.Data.Channel);
                                }
                                break;
                        }
                    }
                    catch (ImportException)
                    {
                        // Rethrown unchanged so checksum failures keep the FileManipulated key
                        // instead of being wrapped as a general error.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure, such as a short read or an I/O error, is logged and
                        // wrapped as a general error that names the file.
                        logger.Error("RecorderStorageConverter AddIntegratedChannels Error. Message: {0}", ex.Message);
                        throw new ImportException(fileInfo.Path, string.Format(Strings.MigrationGeneralError, ex.Message),
                            ImportKeys.GeneralError);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves both paths and tests for a prefix that ends in a separator, so a folder
        /// "C:\imp" does not accept "C:\imp2\x" while it does accept "C:\imp\x". An empty folder
        /// means the current directory, and the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when fewer than size bytes remain; for example, with a length of 100, position 72
        /// and record size 36, 108 &gt; 100 ends reading and leaves 28 bytes unread.
        /// </summary>
        private static bool IsEndPosition(EndianBinaryReader br, int size)
        {
            return br.BaseStream.Position + size > br.BaseStream.Length;
        }

        /// <summary>
        /// This getter and the two below read the main settings header, so ImportTImpExpData must
        /// have filled init.Data first.
        /// </summary>
        private string GetDeviceCpuNr(TImpExpInit init)
        {
            return init.Data.MainSettg.Data.Header.CpuNr;
        }

        private string GetDeviceUnit(TImpExpInit init)
        {
            return init.Data.MainSettg.Data.Header.UnitName;
        }

        private string GetDeviceType(TImpExpInit init)
        {
            return init.Data.MainSettg.Data.Header.UnitType.ToString();
        }

        /// <summary>
        /// Lists the same eight unit types as the device checks in ReadWinValuesAndEvents; any
        /// other unit type is reported as unsupported.
        /// </summary>
        private bool IsDeviceSupported(TImpExpInit init)
        {
            return
                (init.Data.MainSettg.Data.Header.UnitType == ReadWinConsts.TUnitType.gt_MEMOGRAPH_M ||
                 init.Data.MainSettg.Data.Header.UnitType == ReadWinConsts.TUnitType.gt_ECOGRAPH_T ||
                 init.Data.MainSettg.Data.Header.UnitType == ReadWinConsts.TUnitType.gt_ECOGRAPH ||
                 init.Data.MainSettg.Data.Header.UnitType == ReadWinConsts.TUnitType.gt_ECOGRAPH_A ||
                 init.Data.MainSettg.Data.Header.UnitType == ReadWinConsts.TUnitType.gt_ECOGRAPH_C ||
                 init.Data.MainSettg.Data.Header.UnitType == ReadWinConsts.TUnitType.gt_MEMOGRAPH ||
                 init.Data.MainSettg.Data.Header.UnitType == ReadWinConsts.TUnitType.gt_MEMOGRAPH_S ||
                 init.Data.MainSettg.Data.Header.UnitType == ReadWinConsts.TUnitType.gt_CVM40);
        }

        #region Import Methods

        /// <summary>
        /// Reads ExpDataIdx.tmp from the given folder into data.DataIdx. It needs data.Data from
        /// ImportTImpExpData, because the entry count comes from CountDataIdx.
        /// </summary>
        private void ImportTImpExpDataIdx(string path, TImpExpInit data)
        {
            if (string.IsNullOrEmpty(path))
                return;

            //Check if File  exists
            path = Path.Combine(path, "ExpDataIdx.tmp");
            // A missing index file is only logged and DataIdx is left as it was, so callers must
            // cope with it being unset.
            if (!File.Exists(path))
            {
                logger.Error("RecorderStorageConverter.ImportTImpExpDataIdx ExpSettings does not exist");
                return;
            }

            using (
                var br = new EndianBinaryReader(EndianBitConverter.Little,
                    new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
            {
                try
                {
                    // Exactly CountDataIdx entries are read in sequence; a count larger than the
                    // file holds fails while reading and becomes a general import error.
                    data.DataIdx = new TImpExpDataIdx[data.Data.CountDataIdx];
                    for (int i = 0; i < data.DataIdx.Length; i++)
                    {
                        data.DataIdx[i] = new TImpExpDataIdx(br);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("RecorderStorageConverter.ImportTImpExpDataIdx Error. Message: {0}", ex.Message);
                    throw new ImportException(path, string.Format(Strings.MigrationGeneralError, ex.Message),
                        ImportKeys.GeneralError);
                }
            }
        }

        /// <summary>
        /// Reads ExpSettings.tmp from the given folder into impExpInit. A null or empty folder, or
        /// a missing file, returns without changes.
        /// </summary>
        private void ImportTImpExpData(string path, TImpExpInit impExpInit)
        {
            if (string.IsNullOrEmpty(path))
                return;

            //Check if File  exists
            path = Path.Combine(path, "ExpSettings.tmp");
            if (!File.Exists(path))
            {
                logger.Error("RecorderStorageConverter.ImportTImpExpData ExpSettings does not exist");
                return;
            }

            using (
                var br = new EndianBinaryReader(EndianBitConverter.Little,
                    new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
            {
                // The stream is read strictly in sequence (header, then display settings, value
                // display settings, groups and unit setups), each present only if its header flag
                // is set, so this order must match the file layout.
                try
                {
                    //Read Header
                    impExpInit.Data = new TImpExpData(br);

                    //Optional: TUnitDisplSettg
                    if (impExpInit.Data.DBDisplSettg)
                    {
                        var unitDisplSettg = new List<TUnitDisplSettg>();
                        for (int i = 0; i < impExpInit.Data.CountDBDisplSettg; i++)
                        {
                            unitDisplSettg.Add(new TUnitDisplSettg(br));
                        }

                        impExpInit.UnitDisplSettg = unitDisplSettg;
                    }

                    //Optional: TIValueDisplSettg
                    if (impExpInit.Data.DBIVSettg)
                    {
                        var tivDisplSettg = new List<TIValueDisplSettg>();
                        for (int i = 0; i < impExpInit.Data.CountDBIVSettg; i++)
                        {
                            tivDisplSettg.Add(new TIValueDisplSettg(br));
                        }

                        impExpInit.DisplSettg = tivDisplSettg;
                    }

                    //Optional: TGroupSettg
                    if (impExpInit.Data.DBGroup)
                    {
                        var groupSettg = new List<TGroupSettg>();
                        for (int i = 0; i < impExpInit.Data.CountDBGroup; i++)
                        {
                            groupSettg.Add(new TGroupSettg(br));
                        }

                        impExpInit.GroupSettg = groupSettg;
                    }

                    //Optional: TUnitSetup
                    if (impExpInit.Data.DBUnitSettg)
                    {
                        //Different unitsetup in lastest version of BINARY FILE!
                        //TUnitClass
                        string fileExtension = Enum.GetName(typeof (ReadWinConsts.TUnitClass),
                            impExpInit.Data.MainSettg.Data.Header.UnitClass);
                        // Enum.GetName gives null for a unit class with no named value, which
                        // stops the import with a general error.
                        if (string.IsNullOrEmpty(fileExtension))
                            throw new Exception("Device not supported!");

                        // Unit classes whose name appears in gk_OldStgFiles use the TUnitSetup
                        // record layout; all others use TUnitSetupNew.
                        var oldFeil = new List<string>(Enum.GetNames(typeof (ReadWinConsts.gk_OldStgFiles)));
                        if (oldFeil.Find(fileExtension.Equals) != null) //Old -> TUnitSetup
                        {
                            var data = new TUnitSetup[impExpInit.Data.CountDBUnitSettg];
                            for (int i = 0; i < impExpInit.Data.CountDBUnitSettg; i++)
                            {
                                data[i] = new TUnitSetup(br);
                            }
                        }
                        else //New -> TUnitSetupNew
                        {
                            var data = new TUnitSetupNew[impExpInit.Data.CountDBUnitSettg];
                            for (int i = 0; i < impExpInit.Data.CountDBUnitSettg; i++)
                            {
                                data[i] = new TUnitSetupNew(br);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("RecorderStorageConverter.ImportTImpExpData Error. Message: {0}", ex.Message);
                    throw new ImportException(path, string.Format(Strings.MigrationGeneralError, ex.Message),
                        ImportKeys.GeneralError);
                }
            }
        }
        #endregion

        /// <summary>
        /// Formats the value as eight hex digits, reverses the characters, then swaps each adjacent
        /// pair, which reverses the byte order; for example 0x12345678 gives "87654321", then
        /// "78563412", so the result is 0x78563412.
        /// </summary>
        public static long ReCalculateCRC(long crc)
        {
            string hexString = string.Format("{0:X8}", crc);
            hexString = Reverse(hexString);
            hexString = Switch(hexString);
            return Convert.ToInt64(hexString, 16);
        }

        /// <summary>
        /// Swaps characters from both ends toward the middle, so for an odd length the middle
        /// character stays in place.
        /// </summary>
        public static string Reverse(string str)
        {
            char[] charArray = str.ToCharArray();
            int end = charArray.Length - 1;
            for (int i = 0; i < charArray.Length/2; ++i)
            {
                var temp = charArray[i];
                charArray[i] = charArray[end];
                charArray[end] = temp;
                --end;
            }
            return (new string(charArray));
        }

        /// <summary>
        /// Swaps characters 0 and 1, 2 and 3, and so on; for an odd length the last character stays
        /// where it is.
        /// </summary>
        public static string Switch(string str)
        {
            char[] charArray = str.ToCharArray();
            for (int i = 0; i < charArray.Length - 1; i += 2)
            {
                var temp = charArray[i];
                charArray[i] = charArray[i + 1];
                charArray[i + 1] = temp;
            }
            return (new string(charArray));
        }

        /// <summary>
        /// Looks in the file's own folder for the part with the same base name and a numbered
        /// extension: ".R0" plus the number below 10, otherwise ".R" plus the number. For example,
        /// diskCount 3 and "C:\a\data.rsd" match "data.R03" in any case. Returns null when
        /// diskCount is at most 1, when no folder can be taken from the name, or when nothing
        /// matches.
        /// </summary>
        private string GetNextSplittedRSDFile(int diskCount, string fileName)
        {
            if (diskCount <= 1 || string.IsNullOrEmpty(fileName))
                return null;

            string folder = Path.GetDirectoryName(fileName);
            if (string.IsNullOrEmpty(folder))
                return null;

            // The wide "*.r*" pattern only narrows the candidates; the exact name check below
            // picks the file.
            string[] paths = Directory.GetFiles(folder, "*.r*", SearchOption.TopDirectoryOnly);
            return paths.ToList()
                .Find(f =>
                {
                    //Extenion
                    string ext = diskCount < 10 ? ".R0" + diskCount : ".R" + diskCount;
                    string name = Path.GetFileNameWithoutExtension(fileName) + ext;
                    string path = Path.GetFileName(f);
                    return name.Equals(path, StringComparison.OrdinalIgnoreCase);
                });
        }

        /// <summary>
        /// A path that is not an existing folder is returned alone as a one-item list. For a
        /// folder, only .rsd files directly inside it are listed.
        /// </summary>
        private List<string> GetAllRSDFiles(string path)
        {
            if (!Directory.Exists(path))
                return new List<string> {path};

            return
                new List<string>(Directory.GetFiles(path, "*.rsd", SearchOption.TopDirectoryOnly));
        }

        /// <summary>
        /// Appends the input bytes from inputStart up to inputStop to the output file, reading in
        /// chunks of at most MaxStreamReadLength. An inputStop of -1 means copy to the end of the
        /// input.
        /// </summary>
        private void CopyFileBytes(string outputPath, string inputPath, long inputStart, long inputStop)
        {
            var bytes2Read = (inputStop - inputStart);
            // An empty or reversed range is logged and skipped without creating the output file;
            // -1 is excluded because its length is only known after the input is opened.
            if (inputStop != -1 && bytes2Read <= 0)
            {
                logger.Error("RecorderStorageInterpreter.CopyFileBytes bytes2Read<=0 Error.");
                return;
            }

            // Append mode adds to any existing output file instead of replacing it, so running the
            // copy twice to the same part file doubles its content.
            using (
                var bw =
                    new FileStream(outputPath, FileMode.Append, FileAccess.Write, FileShare.Write))
            {
                using (
                    var br = new BinaryReader(new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.Read),
                        Encoding.Default))
                {
                    // For example, with inputStart 100 and a 1000-byte file, 900 bytes are copied.
                    if (inputStop == -1)
                        bytes2Read = (br.BaseStream.Length - inputStart);

                    // Twice the copied size must be free on the output drive, otherwise the copy
                    // stops with a NotEnoughSpace import error before anything is written.
                    if (!ExistsFreeSpace(Path.GetPathRoot(outputPath), 2 * bytes2Read))
                    {
                        throw new ImportException(inputPath,
                            string.Format(Strings.MigrationNotEnoughSpace), ImportKeys.NotEnoughSpace);
                    }

                    br.BaseStream.Position = inputStart;
                    while (bytes2Read > 0)
                    {
                        // Each buffer is sized to what is still needed, so the last chunk is no
                        // larger than the remaining byte count.
                        var buffer = new byte[bytes2Read > MaxStreamReadLength ? MaxStreamReadLength : bytes2Read];
                        int bytesRead = br.Read(buffer, 0, buffer.Length);
                        // Stops early if the input ends before the expected count, so the output
                        // may then be shorter than the requested range.
                        if (bytesRead <= 0)
                            break;
                        bytes2Read -= bytesRead;
                        bw.Write(buffer, 0, bytesRead);
                    }
                }
            }
        }

        /// <summary>
        /// Reads only the leading header record from the given file; any read failure is logged and
        /// rethrown as a general import error that names the path.
        /// </summary>
        private TImpExpDataHeader GetExpDataHeader(string path)
        {
            using (
                var br = new EndianBinaryReader(EndianBitConverter.Little,
                    new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
            {
                try
                {
                    return new TImpExpDataHeader(br);
                }
                catch (Exception ex)
                {
                    logger.Error("RecorderStorageConverter.GetExpDataHeader Error. Message: {0}", ex.Message);
                    throw new ImportException(path, string.Format(Strings.MigrationGeneralError, ex.Message),
                        ImportKeys.GeneralError);
                }
            }
        }

        /// <summary>
        /// Compares drive names with the given root, ignoring case, and checks free space only on
        /// the matching drive; a root that matches no drive name gives false, so CopyFileBytes
        /// reports too little space.
        /// </summary>
        private bool ExistsFreeSpace(string driveName, long size)
        {
            foreach (var drive in DriveInfo.GetDrives())
            {
                if (!drive.Name.Equals(driveName, StringComparison.OrdinalIgnoreCase))
                    continue;

                return (drive.AvailableFreeSpace > size);
            }
            return false;
        }

        /// <summary>
        /// Raises the imported event and then forces a garbage collection, so the collection also
        /// runs when no handler is attached.
        /// </summary>
        private void FireDataImported(OnDataImportedEventArgs args)
        {
            if (OnDataImported != null)
                OnDataImported(this, args);
            GC.Collect();
        }

        private void FireDataImportProgress(double progress, string path)
        {
            FireDataImportProgress(new OnDataImportProgressEventArgs {Path = path, Progress = progress});
        }

        /// <summary>
        /// The null check keeps raising the event from throwing when no handler is attached.
        /// </summary>
        private void FireDataImportProgress(OnDataImportProgressEventArgs args)
        {
            if (OnDataImportProgress != null)
                OnDataImportProgress(this, args);
        }

        #region Dispose

        /// <summary>
        /// Runs the synchronized cleanup once; calls after the first return at the isDisposed
        /// check.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            isDisposed = true;

            try
            {
                // Detaches every event handler from this instance; errors during cleanup are
                // swallowed so disposing never throws.
                EventHelper.RemoveAllEventHandlers(this);
                GC.Collect();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region ReadWin

        /// <summary>
        /// Built from a char array rather than a literal, so this string is a separate instance
        /// that no other code shares through interning; it is used only as the singleton lock.
        /// </summary>
        private static readonly string signal = new string(new[] {'W', 'a', 'i', 't'});

        #region Options

        /// <summary>
        /// Starts FromReadWin for the path on a thread pool thread and records the path as in
        /// progress. The method is synchronized, so concurrent starts on the same instance run one
        /// at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool BeginImportFromReadWin(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(path);

            //Execute Action
            OnExecuteConvertReadWinArchiv action = FromReadWin;
            // The caller's current culture and UI culture are passed along so the background work
            // can use them. The delegate itself is passed as the async state for
            // FileBrowserCallbackMethod.
            action.BeginInvoke(path, Thread.CurrentThread.CurrentCulture, Thread.CurrentThread.CurrentUICulture,
                FileBrowserCallbackMethod, action);

            //Add to list
            lock (ProgressImportList)
            {
                // The path is added after the work has started, and the list is locked because
                // other threads share it.
                ProgressImportList.Add(path);
            }

            // Returns true whenever the path is not empty; failures of the background import do
            // not reach this result.
            return true;
        }

        /// <summary>
        /// Records a cancel request for the path, which IsImportAborted then reports. Paths that
        /// are not in progress, or already marked, are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void BeginCancelImportFromReadWin(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(path);

            //Prüfe ob Pfad in der Liste vorhanden ist
            lock (ProgressImportList)
            {
                // Paths are compared exactly, so a path given with different casing or separators
                // is not found and nothing is cancelled.
                if (!ProgressImportList.Exists(p => p.Equals(path)))
                    return;
            }

            //Prüfe ob Pfad schon im Cancel enthalten ist...
            if (IsImportAborted(path))
                return;

            //... Andernfalls wird er der Liste hinzugefügt
            lock (CancelImportList)
            {
                // The cancel list is locked because other threads share it.
                CancelImportList.Add(path);
            }
        }

        #endregion

        #endregion

        #region Singelton

        /// <summary>
        /// Creates the single converter on first access under the signal lock, so concurrent first
        /// calls share one instance.
        /// </summary>
        public static RecorderStorageConverter Instance
        {
            get
            {
                lock (signal)
                {
                    return instance ?? (instance = new RecorderStorageConverter());
                }
            }
        }

        #endregion
    }
}
