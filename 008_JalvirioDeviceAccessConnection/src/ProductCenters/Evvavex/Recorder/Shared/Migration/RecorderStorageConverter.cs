/*
 * Imports ReadWin export archives. It joins the parts of each split RSD file, minus their 53-byte
 * headers, into one cab, checks a CRC32-based checksum against the header, unpacks the cab, loads
 * the init and index data, and rejects unsupported devices. Integrated and special records are
 * read from all data files first. Each data file is then parsed on its own into a
 * ReadWinValuesAndEvents, converted by ToFdmData and reported through OnDataImported, with
 * OnDataImportProgress along the way. A path is cancelled by putting it into CancelImportList,
 * which IsImportAborted consumes between steps, and FromReadWin catches its errors and reports
 * them as events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.Shared;
using Jalvirio.Shared.CRC;
using Jalvirio.Shared.IO;
using Jalvirio.Shared.Logging;
using Microsoft.Deployment.Compression.Cab;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// Recorder storage file converter
    /// </summary>
    public partial class RecorderStorageConverter : IDisposable
    {
        #region constants

        private const int MaxImportFileSize = 5000000;
        private const int MaxStreamReadLength = 1000000;

        #endregion

        private readonly EventLogger logger = EventLogger.Instance;
        /// <summary>
        /// Holds the paths whose import should stop. Lock the list when touching it, since
        /// IsImportAborted reads and removes entries under that lock.
        /// </summary>
        private readonly List<string> CancelImportList = new List<string>();
        /// <summary>
        /// Holds the paths with an import running. FromReadWin removes its path under this lock
        /// when it finishes, however it ends.
        /// </summary>
        private readonly List<string> ProgressImportList = new List<string>();

        /// <summary>
        /// Holds the one instance; the constructor is private, so instances can only be made inside
        /// this class.
        /// </summary>
        private static RecorderStorageConverter instance;
        public event EventHandler<OnDataImportedEventArgs> OnDataImported;
        public event EventHandler<OnDataImportProgressEventArgs> OnDataImportProgress;

        private bool isDisposed;

        #region ctor

        private RecorderStorageConverter()
        {
        }

        ~RecorderStorageConverter()
        {
            Dispose(false);
        }

        #endregion

        #region private mehtods

        /// <summary>
        /// Consumes a cancel request. When the path is in CancelImportList, one copy is removed and
        /// true is returned, so a request fires once and a later check returns false unless the
        /// path was added again. The match is exact and case-sensitive, and a null or empty path is
        /// never cancelled.
        /// </summary>
        private bool IsImportAborted(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;

            lock (CancelImportList)
            {
                if (CancelImportList.Exists((p) => p.Equals(path)))
                {
                    CancelImportList.Remove(path);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs a whole import for rsdPath and reports every result through events. The cultures
        /// are applied first so that Strings lookups and formatting on this thread follow the
        /// caller's cultures.
        /// </summary>
        private void FromReadWin(string rsdPath, CultureInfo ci, CultureInfo cui)
        {
            var progress = 1.0d;
            try
            {
                Thread.CurrentThread.CurrentUICulture = cui;
                Thread.CurrentThread.CurrentCulture = ci;

                // When no RSD file is found, the import ends with UnSupportedFileFormat; the
                // finally below still clears the progress entry and reports 100.
                var pathList = GetAllRSDFiles(rsdPath);
                if ((pathList == null) || (pathList.Count <= 0))
                {
                    logger.Info(string.Format("RecorderStorageConverter.FromReadWin can't find supported import files."));
                    FireDataImported(new OnDataImportedEventArgs(ImportKeys.UnSupportedFileFormat, rsdPath, string.Format(Strings.MigrationUnSupportedFileFormat, rsdPath)));
                    return;
                }

                // Progress starts at 1, and the remaining shares 4, 10, 40 and 45 are split across
                // files with integer division. Two files give 2, 5, 20 and 22 per file, three give
                // 1, 3, 13 and 15, and from five files on the header share is 0. The data share is
                // added only to ImportAllDataFiles's own copy of the progress, so the local value
                // here skips it; the finally reports 100 whenever the local value ends below that.
                FireDataImportProgress(progress, rsdPath);

                // import header
                var maxPrgTmpHeader = 4 / pathList.Count;
                // copy all files
                var maxPrgTmpCopy = 10 / pathList.Count;
                // import data
                var maxPrgTmpData = 40 / pathList.Count;
                // compose data
                var maxPrgTmpCompose = 45 / pathList.Count;

                // try import all valid RecorderStorages
                for (int nFiles = 0; nFiles < pathList.Count; nFiles++)
                {
                    // Each RSD file gets its own temp folder named by a new GUID, with a Cab
                    // subfolder for the unpacked files and ExpData.cab for the joined parts. The
                    // inner finally deletes the folder recursively.
                    logger.Info(string.Format("Migration process starts converting RSD file {0}.", pathList[nFiles]));
                    var tempDirInfo = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
                    var tempCabInfo = Directory.CreateDirectory(Path.Combine(tempDirInfo.FullName, "Cab"));
                    
                    var cabFile = Path.Combine(tempDirInfo.FullName, "ExpData.cab");

                    // import archiv byte by byte
                    var rsdFile = pathList[nFiles];
                    
                    try
                    {
                        // A null header means the import was cancelled, with the event already
                        // sent, or that there was no part to read. Returning skips the remaining
                        // files, while both finally blocks still run.
                        var header = ImportTImpExpHeader(rsdFile, rsdPath, cabFile);
                        if (header == null)
                        {
                            // canceled: ImportTImpExpHeader has reported it
                            return;
                        }

                        // The CRC32 of the joined cab goes through ReCalculateCRC before it is
                        // compared with the header's Bcc. A mismatch raises FileManipulated, which
                        // the catch below reports before the loop moves on to the next RSD file.
                        var crc = new CRC32().ComputeFileHash(cabFile);

                        var crcCalculated = ReCalculateCRC(crc);
                        if (crcCalculated != header.Bcc)
                        {
                            throw new ImportException(rsdPath, Strings.MigrationChecksumError, ImportKeys.FileManipulated);
                        }

                        FireDataImportProgress(progress = progress + maxPrgTmpHeader, rsdPath);

                        // unpack cab
                        new CabInfo(cabFile).Unpack(tempCabInfo.FullName);
                        FireDataImportProgress(progress = progress + maxPrgTmpCopy, rsdPath);

                        // The init data and the data index must both be loaded before the device
                        // check, the file splitting and the data import, because all of them read
                        // init.
                        var init = new TImpExpInit();

                        // load init files
                        ImportTImpExpData(tempCabInfo.FullName, init);
                        ImportTImpExpDataIdx(tempCabInfo.FullName, init);

                        // An unsupported device is reported with its type and unit and ends the
                        // whole run, so later RSD files are not imported.
                        if (!IsDeviceSupported(init))
                        {
                            logger.Info(string.Format("RecorderStorageConverter.FromReadWin Device not supported. DeviceType: {0}, DeviceUnit: {1}",
                                                      GetDeviceType(init), GetDeviceUnit(init)));
                            FireDataImported(new OnDataImportedEventArgs(
                                                 ImportKeys.UnSupportedDevice, rsdPath,
                                                 string.Format(Strings.MigrationUnsupportedDevice, GetDeviceType(init), GetDeviceUnit(init))));
                            return;
                        }

                        logger.Info(string.Format("Migration process value import is starting. Device: {0}, CpuNr: {1}", GetDeviceUnit(init), GetDeviceCpuNr(init)));

                        // split data files into smaller data blocks
                        SplitLargeDataFiles(tempCabInfo.FullName, init);

                        // import analog and digital values and events
                        if (!ImportAllDataFiles(tempCabInfo.FullName, rsdPath, init, progress, maxPrgTmpData))
                        {
                            // ImportAllDataFiles returns false only after a cancel that it has
                            // already reported.
                            return;
                        }
                        FireDataImportProgress(progress = progress + maxPrgTmpCompose, rsdPath);
                    }
                    catch (ImportException e)
                    {
                        // Import errors for this RSD file become an event with their result key,
                        // and the loop goes on with the next file.
                        FireDataImported(new OnDataImportedEventArgs(e.ResultKey, rsdPath, e.Info));
                    }
                    finally
                    {
                        // clear temp folder
                        tempDirInfo.Delete(true);
                    }
                }
            }
            catch (Exception e)
            {
                // Any other exception ends the whole run with a GeneralError event that carries
                // the message.
                logger.Error(string.Format("RecorderStorageInterpreter.FromReadWin Error. Message: {0}", e.Message));
                FireDataImported(new OnDataImportedEventArgs(ImportKeys.GeneralError, rsdPath, string.Format(Strings.MigrationGeneralError, e.Message)));
            }
            finally
            {
                lock (ProgressImportList)
                {
                    ProgressImportList.Remove(rsdPath);
                }

                if(progress < 100)
                    FireDataImportProgress(100, rsdPath);
            }
        }

        /// <summary>
        /// Joins the parts of a split RSD archive into cabFile. The header of the first part is
        /// kept, each part's data after its 53-byte header is appended, and the next part is looked
        /// up by that part's disk number plus one until the lookup returns null. The cancel check
        /// runs after each part, so a cancel returns null only once the current part is copied. A
        /// null rsdFile skips the loop and also returns null. A missing cab file is only logged;
        /// the header is returned in both cases.
        /// </summary>
        private TImpExpDataHeader ImportTImpExpHeader(string rsdFile, string rsdPath, string cabFile)
        {
            TImpExpDataHeader header = null;

            // import splitted archiv byte by byte
            while (rsdFile != null)
            {
                // load header info and release stream
                var tmpHeader = GetExpDataHeader(rsdFile);

                // copy byte by byte to target archiv file (skip crc16 check)
                header = header ?? tmpHeader;

                // skip header and start copy at position 53 until eof
                CopyFileBytes(cabFile, rsdFile, 53, -1);

                // increment disk numer and search next splitted file
                rsdFile = GetNextSplittedRSDFile((int)tmpHeader.Id.DiskNo + 1, rsdFile);

                if (IsImportAborted(rsdPath))
                {
                    logger.Info("RecorderStorageConverter.ImportTImpExpHeader Import aborted.");
                    FireDataImported(new OnDataImportedEventArgs(ImportKeys.Canceled, rsdPath, Strings.Cancel));
                    return null;
                }
            }

            if (File.Exists(cabFile) == false)
            {
                logger.Info("RecorderStorageConverter.ImportTImpExpHeader no CabFile.");
                return header;
            }
            return header;
        }

        /// <summary>
        /// Follows the same steps as ImportTImpExpHeader, except that the next part is looked up
        /// with the header's CountDisk instead of the part's disk number plus one.
        /// </summary>
        private TImpExpDataHeader ImportTImpExpHeader_old(string rsdFile, string rsdPath, string cabFile)
        {
            TImpExpDataHeader header = null;

            // import splitted archiv byte by byte
            while (rsdFile != null)
            {
                // load header info and release stream
                var tmpHeader = GetExpDataHeader(rsdFile);

                // copy byte by byte to target archiv file (skip crc16 check)
                header = header ?? tmpHeader;

                // skip header and start copy at position 53 until eof
                CopyFileBytes(cabFile, rsdFile, 53, -1);

                // search next splitted file
                rsdFile = GetNextSplittedRSDFile(tmpHeader.CountDisk, rsdFile);

                if (IsImportAborted(rsdPath))
                {
                    logger.Info("RecorderStorageConverter.ImportTImpExpHeader Import aborted.");
                    FireDataImported(new OnDataImportedEventArgs(ImportKeys.Canceled, rsdPath, Strings.Cancel));
                    return null;
                }
            }

            if (File.Exists(cabFile) == false)
            {
                logger.Info("RecorderStorageConverter.ImportTImpExpHeader no CabFile.");
                return header;
            }
            return header;
        }

        /// <summary>
        /// Lists the files behind each data index entry. For entry i, every file in the top folder
        /// whose name starts with the entry's base name and has its extension is added with Index
        /// i, so split pieces of one entry keep that entry's record type. Entries with no matching
        /// file add nothing.
        /// </summary>
        private List<ExtentedFileInfo> GetImportFileInfos(string path, TImpExpInit init)
        {
            var fileNames = new List<ExtentedFileInfo>();

            // get import infos and calculate total file size
            for (int i = 0; i < init.Data.CountDataIdx; i++)
            {
                // get file name and look for all splitted files
                string fileName = Path.GetFileNameWithoutExtension(init.DataIdx[i].FName);
                string extension = Path.GetExtension(init.DataIdx[i].FName);

                var files = Directory.GetFiles(path, fileName + "*" + extension, SearchOption.TopDirectoryOnly);

                foreach (var file in files)
                {
                    fileNames.Add(new ExtentedFileInfo
                                          {
                                              FileInfo = new FileInfo(file),
                                              Path = file,
                                              Index = i
                                          });
                }
            }

            return fileNames;
        }

        /// <summary>
        /// Copies the stored communication settings. The raw numbers are cast straight to the key
        /// enums, which C# allows for any value, so an unknown number passes through unchecked.
        /// ComAutoDetect is true only for edm_Autodetect.
        /// </summary>
        private DeviceCommunication GetDeviceCommSettings(TImpExpInit init)
        {
            return new DeviceCommunication
                       {
                           ReadOutId = init.Data.MainSettg.Data.ReadOutId,
                           Connection = (ConnectionKeys)init.Data.MainSettg.Data.CommSettg.ConnectType,
                           UnitAddress = init.Data.MainSettg.Data.CommSettg.UnitAddress,
                           SerialCode = init.Data.MainSettg.Data.CommSettg.SerCode,
                           ComPort = (ComPortKeys)init.Data.MainSettg.Data.CommSettg.ComPort,
                           ComBaudRate = (ComBaudRateKeys)init.Data.MainSettg.Data.CommSettg.Baudrate,
                           ComParity = (ComParityKeys)init.Data.MainSettg.Data.CommSettg.Parity,
                           ComDataBits = (ComDataBitKeys)init.Data.MainSettg.Data.CommSettg.Databits,
                           ComStopBits = (ComStopBitKeys)init.Data.MainSettg.Data.CommSettg.Stopbits,
                           ComAutoDetect = init.Data.MainSettg.Data.CommSettg.ExtDLLMode == ReadWinConsts.TExtDLLMode.edm_Autodetect,
                           DialTone = (DialTone)init.Data.MainSettg.Data.CommSettg.DialTone,
                           Wait = init.Data.MainSettg.Data.CommSettg.Wait,
                           Wait4Line = init.Data.MainSettg.Data.CommSettg.Wait4Line,
                           LineStrg = init.Data.MainSettg.Data.CommSettg.LineStrg,
                           TelNr = init.Data.MainSettg.Data.CommSettg.TelNr,
                           TCPIPAdr = init.Data.MainSettg.Data.CommSettg.TCPIPAdr,
                           TCPIPMask = init.Data.MainSettg.Data.CommSettg.TCPIPMask,
                           TCPIPPort = init.Data.MainSettg.Data.CommSettg.TCPIPPort
                       };
        }

        /// <summary>
        /// Completes an asynchronous call of an OnExecuteConvertReadWinArchiv delegate passed as
        /// AsyncState. EndInvoke rethrows any exception from that call, and it is dropped here.
        /// </summary>
        private void FileBrowserCallbackMethod(IAsyncResult ar)
        {
            try
            {
                var brow = (OnExecuteConvertReadWinArchiv)ar.AsyncState;
                brow.EndInvoke(ar);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Keeps one matrix entry per file whose name ChannelDataMatrixEntry accepts as valid, in
        /// file order; a null or empty file list gives an empty matrix.
        /// </summary>
        private List<ChannelDataMatrixEntry> BuildChannelDataMatrix(List<ExtentedFileInfo> fileNames)
        {
            var deviceMatrix = new List<ChannelDataMatrixEntry>();

            if ((fileNames == null) || (fileNames.Count <= 0))
            {
                return deviceMatrix;
            }

            foreach (var file in fileNames)
            {
                var entry = new ChannelDataMatrixEntry(file.FileInfo.Name);

                if (entry.IsValid)
                {
                    deviceMatrix.Add(entry);
                }
            }

            return deviceMatrix;
        }

        /// <summary>
        /// Converts every data file of one unpacked archive and sends one OnDataImported event per
        /// file. Integrated and special records are read from all files before the loop, because
        /// each file's ReadWinValuesAndEvents gets these shared lookups along with the channel
        /// matrix. Returns false only on cancel. A file's ImportException is reported and other
        /// exceptions are only logged; in both cases the loop goes on.
        /// </summary>
        private bool ImportAllDataFiles(string cabPath, string rsdPath, TImpExpInit init, double currProgress, int maxProgress)
        {
            if (string.IsNullOrEmpty(cabPath))
            {
                throw new NullReferenceException("RecorderStorageConverter.ImportAllDataFiles path == null!");
            }

            if (Directory.Exists(cabPath) == false)
            {
                var exception = string.Format("RecorderStorageConverter.ImportAllDataFiles. " + Strings.MigrationPathNotFound, cabPath);
                throw new ImportException(cabPath, exception, ImportKeys.PathNotFound);
            }

            var deviceCommSettg = GetDeviceCommSettings(init);
            var fileInfos = GetImportFileInfos(cabPath, init);
            
            var totalFileSize = default(long);
            fileInfos.ForEach((info) => totalFileSize += info.FileInfo.Length);
            // Sets the progress per byte: a 20-point share over 2,000,000 bytes gives 0.00001, so
            // a 500,000-byte file adds 5. With no files the loop never runs and the factor is not
            // used.
            var dataCalcFactor = Convert.ToDouble(maxProgress) / Convert.ToDouble(totalFileSize);

            var movingFilterChannels=new List<Int32>();
            // Fills movingFilterChannels, which is passed to every ReadWinValuesAndEvents created
            // below.
            AddIntegratedChannels(fileInfos,init,movingFilterChannels);
            
            var dictIntegratedKey2RepData = default(Dictionary<string, IntegratedRepData>);

            var rwIntegratedAnalogRepValues = ImportIntegratedData(fileInfos, init, out dictIntegratedKey2RepData);

            var dictSpecialKey2Data = default(Dictionary<string, TSpecialData>);
          
            var rwIntegratedSpecialValues = ImportSpecialDataFile(fileInfos, init, out dictSpecialKey2Data);

            // build matrix entries for analog and digital readwin values
            var deviceMatrix = BuildChannelDataMatrix(fileInfos);

            // Stays null for the first file and is set once, from the first result that has a data
            // block; it is then passed to ToFdmData for every later file.
            Jalvirio.DeviceAccess.Connection.Shared.Configuration.IDeviceConfiguration lastJalvirioConfiguration = null;

            // fire event for each file
            for (int f = 0; f < fileInfos.Count; f++)
            {
                try
                {
                    // Cancel is checked before each file, so a file already being converted is
                    // finished first.
                    if (IsImportAborted(rsdPath))
                    {
                        logger.Info("RecorderStorageConverter.FromReadWin Import aborted.");
                        FireDataImported(new OnDataImportedEventArgs(ImportKeys.Canceled, rsdPath, Strings.Cancel));
                        return false;
                    }

                    // A new ReadWinValuesAndEvents per file keeps each file's values apart; only
                    // the lookups built above are shared.
                    var storages = new ReadWinValuesAndEvents(deviceMatrix, movingFilterChannels, rwIntegratedAnalogRepValues, dictIntegratedKey2RepData, rwIntegratedSpecialValues, dictSpecialKey2Data);
                    var parserdStorage = ImportDataFile(fileInfos[f], storages, init);
                    var showDataArgs = parserdStorage.ToFdmData(fileInfos[f].Path, (uint) (f + 1), (uint) fileInfos.Count, lastJalvirioConfiguration, init);

                    if (lastJalvirioConfiguration == null && showDataArgs != null && showDataArgs.Result != null && showDataArgs.Result.DataBlock != null && showDataArgs.Result.DataBlock.Count > 0)
                        lastJalvirioConfiguration = showDataArgs.Result.DataBlock[0].DeviceConfiguration;

                    var showEvent = new OnDataImportedEventArgs(rsdPath, deviceCommSettg) { Data = showDataArgs };

                    FireDataImported(showEvent);

                    // Progress is reported with the data file's path, whereas the other progress
                    // calls use rsdPath.
                    FireDataImportProgress(currProgress = currProgress + dataCalcFactor * fileInfos[f].FileInfo.Length, fileInfos[f].Path);
                }
                catch (ImportException e)
                {
                    FireDataImported(new OnDataImportedEventArgs(e.ResultKey, rsdPath, e.Info));
                }
                catch (Exception e)
                {
                    // Other errors are logged with the file path, and no event is sent for that
                    // file.
                    logger.Error(string.Format("RecorderStorageConverter.ImportAllDataFiles Error. File: {0}, Error: {1}", fileInfos[f].Path, e));
                }
            }
            return true;
        }

        /// <summary>
        /// Reads fixed-size records of the type that init.DataIdx gives for this file until
        /// IsEndPosition reports the end for that record size. Each record is appended to the
        /// matching list of readWinValues, which is also the return value. The stream is closed by
        /// the using block on every path.
        /// </summary>
        private ReadWinValuesAndEvents ImportDataFile(ExtentedFileInfo fileInfo, ReadWinValuesAndEvents readWinValues, TImpExpInit init)
        {
            using (var stream = new EndianBinaryReader(EndianBitConverter.Little, new FileStream(fileInfo.Path, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
            {
                try
                {
                    // find import proc sub type
                    switch (init.DataIdx[fileInfo.Index].ChType)
                    {
                        case ReadWinConsts.TStoreDataType.sdtAnalog:
                            while (!IsEndPosition(stream, TAnalogData.Size))
                            {
                                var data = new TAnalogData(stream);
                                // A record is rejected only when both checks fail, and one
                                // rejected record rejects the whole file as FileManipulated.
                                if (data.IsValid == false && data.IsHackCrcValid == false)
                                {
                                    logger.Error("RecorderStorageConverter ImportDataFile Checksum incorrect! Key: {0}, File: {1}", ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                    throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                }
                                readWinValues.AnalogValues.Add(data);
                            }
                            break;
                        case ReadWinConsts.TStoreDataType.sdtAnalogRep:
                            while (!IsEndPosition(stream, TAnalogRepData.Size))
                            {
                                var data = new TAnalogRepData(stream);
                                if (data.IsValid == false && data.IsHackCrcValid == false)
                                {
                                    logger.Error("RecorderStorageConverter ImportDataFile Checksum incorrect! Key: {0}, File: {1}", ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                    throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                }
                                readWinValues.AnalogReportValues.Add(data);
                                // Each analog report record is also written to the console.
                                Console.Out.WriteLine("Timestamp: {0}, Channel: {1}, Value: {2}",data.Data.DateTime.ToString("yyyy-MM-dd hh:mm:ss"),data.Data.Channel,data.Data.AvValue);
                            }
                            break;
                        case ReadWinConsts.TStoreDataType.sdtDigital:
                            while (!IsEndPosition(stream, TDigitalData.Size))
                            {
                                var data = new TDigitalData(stream);
                                if (data.IsValid == false && data.IsHackCrcValid == false)
                                {
                                    logger.Error("RecorderStorageConverter ImportDataFile Checksum incorrect! Key: {0}, File: {1}", ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                    throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                }
                                readWinValues.DigitalValues.Add(data);
                            }
                            break;
                        case ReadWinConsts.TStoreDataType.sdtDigitalRep:
                            while (!IsEndPosition(stream, TDigitalRepData.Size))
                            {
                                var data = new TDigitalRepData(stream);
                                if (data.IsValid == false && data.IsHackCrcValid == false)
                                {
                                    logger.Error("RecorderStorageConverter ImportDataFile Checksum incorrect! Key: {0}, File: {1}", ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                    throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                }
                                readWinValues.DigitalReportValues.Add(data);
                            }
                            break;
                        case ReadWinConsts.TStoreDataType.sdtTimeStampRep:
                            while (!IsEndPosition(stream, TTimeStampRepData.Size))
                            {
                                var data = new TTimeStampRepData(stream);
                                if (data.IsValid == false && data.IsHackCrcValid == false)
                                {
                                    logger.Error("RecorderStorageConverter ImportDataFile Checksum incorrect! Key: {0}, File: {1}", ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                    throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                }
                                readWinValues.TimestampReportValues.Add(data);
                            }
                            break;
                        case ReadWinConsts.TStoreDataType.sdtEvent:
                            while (!IsEndPosition(stream, TEventData.Size))
                            {
                                var data = new TEventData(stream);
                                if (data.IsValid == false && data.IsHackCrcValid == false)
                                {
                                    logger.Error("RecorderStorageConverter ImportDataFile Checksum incorrect! Key: {0}, File: {1}", ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                    throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                }
                                readWinValues.Events.Add(data);
                            }
                            break;
                        // Integrated, special 1, special 2 and batch records are read earlier,
                        // across all files, by ImportIntegratedData and ImportSpecialDataFile;
                        // these five types add nothing here.
                        case ReadWinConsts.TStoreDataType.sdtAIntegrRep:
                        case ReadWinConsts.TStoreDataType.sdtSpecial1:
                        case ReadWinConsts.TStoreDataType.sdtSpecial2:
                        case ReadWinConsts.TStoreDataType.sdtSpecial4:
                        case ReadWinConsts.TStoreDataType.sdtBatch:
                            break;
                        // An unknown type throws ArgumentOutOfRangeException, which the catch
                        // below turns into a GeneralError ImportException.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (ImportException)
                {
                    // An ImportException passes through unchanged so its result key survives;
                    // other exceptions are wrapped with GeneralError and the file path.
                    throw;
                }
                catch (Exception e)
                {
                    logger.Error(string.Format("RecorderStorageConverter.ImportDataFile Error. Message: {0}", e.Message));
                    throw new ImportException(fileInfo.Path, string.Format(Strings.MigrationGeneralError, e.Source), ImportKeys.GeneralError);
                }
            }
            return readWinValues;
        }

        /// <summary>
        /// Reads the special 1, special 2 and batch files of all fileInfos and groups their records
        /// by channel, keeping file and record order within each channel. data2 maps each record
        /// Key to the first record seen with it; later records with the same key appear only in the
        /// channel lists. Special 2 records are read with the constructor flag set to true, the
        /// others with false. One bad record ends the whole read with FileManipulated, not just
        /// that file's.
        /// </summary>
        private Dictionary<int, List<TSpecialData>> ImportSpecialDataFile(IEnumerable<ExtentedFileInfo> fileInfos, TImpExpInit init, out Dictionary<string, TSpecialData> data2)
        {
            data2 = new Dictionary<string, TSpecialData>();
            var datas = new Dictionary<int, List<TSpecialData>>();

            foreach (var fileInfo in fileInfos)
            {
                using (var stream = new EndianBinaryReader(EndianBitConverter.Little, new FileStream(fileInfo.Path, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
                {
                    try
                    {
                        // find import proc sub type
                        switch (init.DataIdx[fileInfo.Index].ChType)
                        {
                            case ReadWinConsts.TStoreDataType.sdtSpecial1:
                            case ReadWinConsts.TStoreDataType.sdtBatch:
                                while (!IsEndPosition(stream, TSpecialData.Size))
                                {
                                    var data = new TSpecialData(stream, false);
                                    if (data.IsValid == false && data.IsHackCrcValid == false)
                                    {
                                        logger.Error("RecorderStorageConverter ImportSpecialDataFile Checksum incorrect! Key: {0}, File: {1}", ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                        throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                    }

                                    List<TSpecialData> channelData;
                                    if (datas.ContainsKey(data.Data.Channel))
                                        channelData = datas[data.Data.Channel];
                                    else
                                        datas.Add(data.Data.Channel, channelData = new List<TSpecialData>());

                                    channelData.Add(data);

                                    if (!data2.ContainsKey(data.Key))
                                        data2.Add(data.Key, data);
                                }
                                break;
                            case ReadWinConsts.TStoreDataType.sdtSpecial2:
                                while (!IsEndPosition(stream, TSpecialData.Size))
                                {
                                    var data = new TSpecialData(stream, true);
                                    if (data.IsValid == false && data.IsHackCrcValid == false)
                                    {
                                        logger.Error("RecorderStorageConverter ImportSpecialDataFile Checksum incorrect! Key: {0}, File: {1}", ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                        throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                    }

                                    List<TSpecialData> channelData;
                                    if (datas.ContainsKey(data.Data.Channel))
                                        channelData = datas[data.Data.Channel];
                                    else
                                        datas.Add(data.Data.Channel, channelData = new List<TSpecialData>());

                                    channelData.Add(data);

                                    if (!data2.ContainsKey(data.Key))
                                        data2.Add(data.Key, data);
                                }
                                break;
                            default:
                                {
                                    // Every other type is skipped. Continue leaves the switch and
                                    // moves to the next file, and the using block disposes the
                                    // stream first.
                                    continue;
                                }
                        }
                    }
                    catch (ImportException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        logger.Error(string.Format("RecorderStorageConverter.ImportSpecialDataFile Error. Message: {0}", e.Message));
                        throw new ImportException(fileInfo.Path, string.Format(Strings.MigrationGeneralError, e.Source), ImportKeys.GeneralError);
                    }
                }
            }
            return datas;
        }

        /// <summary>
        /// Follows the same pattern as ImportSpecialDataFile, for integrated report files only.
        /// Records are grouped by channel, and regData2 keeps the first record for each Key. One
        /// bad record in any file ends the whole read with FileManipulated.
        /// </summary>
        private Dictionary<int, List<IntegratedRepData>> ImportIntegratedData(IEnumerable<ExtentedFileInfo> fileInfos, TImpExpInit init, out Dictionary<string, IntegratedRepData> regData2)
        {
            regData2 = new Dictionary<string, IntegratedRepData>();
            var datas = new Dictionary<int, List<IntegratedRepData>>();
            foreach (var fileInfo in fileInfos)
            {
                using (var stream = new EndianBinaryReader(EndianBitConverter.Little, new FileStream(fileInfo.Path, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
                {
                    try
                    {
                        // find import proc sub type
                        var importType = init.DataIdx[fileInfo.Index].ChType;

                        switch (importType)
                        {
                            case ReadWinConsts.TStoreDataType.sdtAIntegrRep:
                                while (!IsEndPosition(stream, IntegratedRepData.Size))
                                {
                                    var data = new IntegratedRepData(stream);
                                    if (data.IsValid == false && data.IsHackCrcValid == false)
                                    {
                                        logger.Error("RecorderStorageConverter ImportIntegratedData Checksum incorrect! Key: {0}, File: {1}", ReadWinConsts.TStoreDataType.sdtAnalog, fileInfo.Path);
                                        throw new ImportException(fileInfo.Path, ImportKeys.FileManipulated);
                                    }

                                    List<IntegratedRepData> channelData;
                                    if (datas.ContainsKey(data.Data.Channel))
                                        channelData = datas[data.Data.Channel];
                                    else
                                        datas.Add(data.Data.Channel, channelData = new List<IntegratedRepData>());

                                    channelData.Add(data);

                                    if (!regData2.ContainsKey(data.Key))
                                        regData2.Add(data.Key, data);
                                }
                                break;
                            default:
                                {
                                    // Files of any other type are left unread; continue still lets
                                    // the using block dispose their stream.
                                    continue;
                                }
                        }
                    }
                    catch (ImportException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        logger.Error(string.Format("RecorderStorageConverter.ImportIntegratedData Error. Message: {0}", e.Message));
                        throw new ImportException(fileInfo.Path, string.Format(Strings.MigrationGeneralError, e.Source), ImportKeys.GeneralError);
                    }
                }
            }
            return datas;
        }

        #endregion
    }
}
