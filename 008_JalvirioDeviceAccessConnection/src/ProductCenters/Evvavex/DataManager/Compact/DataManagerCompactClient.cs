using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Jalvirio.Shared.File;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceClientBase;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Parameter;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact
{
    /// <summary>
    /// Type of the data manager with 5 massstorage files (bufferkeys).
    /// (ConfigurationMemory, EventMemory, IntermediateAnalysisMemory, DailyAnalysisMemory, MonthlyAnalysisMemory)
    /// </summary>
    /// <example>
    /// This sample shows how to use the DataManagerCompactClient with the DotNetSerialPort.
    /// <code>
    /// // ------------------------------ Initialize DotNetSerialPort ------------------------------
    /// Jalvirio.DeviceAccess.Communication.IDeviceCommunication communication = new Jalvirio.DeviceAccess.Communication.Serial.DotNetSerialPort();
    /// communication.Connect(6);
    /// 
    /// // ------------------------------ Initialize DataManagerCompactClient ------------------------------
    /// Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.DataManagerCompactClient deviceClient = new Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.DataManagerCompactClient(communication);
    /// deviceClient.Initialize();
    /// 
    /// // ------------------------------ Read Data ------------------------------
    /// Jalvirio.DeviceAccess.Connection.Shared.Configuration.IDeviceConfiguration config = deviceClient.ReadDeviceConfiguration();
    /// Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData.IDeviceRecordData measureResult = deviceClient.ReadDeviceRecordData(0, null);
    /// 
    /// // ------------------------------ Close ------------------------------
    /// communication.Disconnect();
    /// </code>
    /// </example>
    public sealed class DataManagerCompactClient : DataManagerClientBase
    {
        #region defines
        
        // The maximum file size for a Configuration memory or a Event memory file is 10MB.
        // If one of these two files is greater than 10MB data manager seperates it in additional 
        // memory files like Configuration memory_2, Configuration memory_3...
        // After Mass Storage Files are put together 10MB is the hard limit, everything above is cut off
        // so I made limit 5MB to get no gaps between the parsing
        private const int MaxStorageFileSize = 5000000;

        private const string ConfigMemoryFileName = "ConfigurationMemory.dat";
        private const string EventMemoryFileName = "EventMemory.dat";
        private const string InterMAnalysisMemoryFileName = "IntermediateAnalysisMemory.dat";
        private const string DailyAnalysisMemoryFileName = "DailyAnalysisMemory.dat";
        private const string MonthlyAnalysisMemoryFileName = "MonthlyAnalysisMemory.dat";

        private const string BlockNrSeparator = "_";
        private const string BlockNrKeySeparator = "-";

        #endregion

        private DataManagerCompactStorageInterpreter storageInterpreter;
        private readonly Dictionary<DataManagerBufferKeys, string> memoryStacks = new Dictionary<DataManagerBufferKeys, string>
            {
                { DataManagerBufferKeys.Config, ConfigMemoryFileName },
                { DataManagerBufferKeys.Events, EventMemoryFileName },
                { DataManagerBufferKeys.AID, InterMAnalysisMemoryFileName },
                { DataManagerBufferKeys.ADD, DailyAnalysisMemoryFileName },
                { DataManagerBufferKeys.AMYCOD, MonthlyAnalysisMemoryFileName }
            };

        #region constructors
        #region public DataManagerCompactClient

        /// <summary>
        /// The default constructor. Use this construktor if you explicitly need the CDIP.UTF8.CDI1.
        /// Other changes to the root network node or subnode are not abailable!
        /// </summary>
        /// <param name="communication">Communication layer (DeviceAccess assembly or WH code).</param>
        /// <param name="deviceInfo"></param>
        /// <exception cref="System.NotSupportedException">If the communication layer is not CDICommunicationBase.</exception>
        /// <exception cref="System.ArgumentException">If the communication layer not initialized.</exception>
        public DataManagerCompactClient(IDeviceCommunication communication, IDeviceInfo deviceInfo)
            : base(communication)
        {
            if (!IsCommunicationSupported(communication))
                throw new NotSupportedException("DataManagerCompactClient Need CDICommunicationBase Layer");

            if (deviceInfo == null)
                throw new ArgumentException("DataManagerCompactClient DeviceInfoBase == null");

            ((CDICommunicationBase)communication).TextEncoding = Encoding.UTF8;
            Info = deviceInfo;
        }

        /// <summary>
        /// The default constructor. Use this construktor if you explicitly need the CDIP.UTF8.CDI1.
        /// Other changes to the root network node or subnode are not abailable!
        /// </summary>
        /// <param name="communication">Communication layer (DeviceAccess assembly or WH code).</param>
        /// <exception cref="System.NotSupportedException">If the communication layer is not CDICommunicationBase.</exception>
        /// <exception cref="System.ArgumentException">If the communication layer not initialized.</exception>
        public DataManagerCompactClient(IDeviceCommunication communication)
            : base(communication)
        {
            if (!IsCommunicationSupported(communication))
                throw new NotSupportedException("DataManagerCompactClient Need CDICommunicationBase Layer");

            ((CDICommunicationBase)communication).TextEncoding = Encoding.UTF8;
        }

        #endregion
        #region public DataManagerCompactClient

        /// <summary>
        /// The constructor for plugins.
        /// </summary>
        /// <param name="name">The name of the plugin.</param>
        public DataManagerCompactClient(string name )
            : base(name)
        { }

        /// <summary>
        /// The constructor for plugins.
        /// </summary>
        public DataManagerCompactClient()
            : this (string.Empty)
        { }

        #endregion
        #endregion

        #region private methods

        private bool IsCommunicationSupported(IDeviceCommunication comm)
        {
            return comm is CDICommunicationBase;
        }

        /// <summary>
        /// Reads out the given memory and saves the result to the given file.
        /// </summary>
        /// <param name="filePath">The filepath with the filename and extension.</param>
        /// <param name="blockNumber">The block number you want to read out.</param>
        /// <param name="key">The buffer key (Event, Config, IntermediateAnalysis, DailyAnalysis).</param>
        /// <param name="fireDataAmountReceived">Should the event called on read out?</param>
        /// <param name="userEventId">The user event id for callbacks.</param>
        /// <param name="totalAmount">The total amount of bytes.</param>
        /// <returns>Returns the path the data is saved.</returns>
        private string ReadOutAndSaveResult(string filePath, int blockNumber, DataManagerBufferKeys key, bool fireDataAmountReceived, uint userEventId, long totalAmount)
        {
            // Open 
            OpenCmd cmdO = new OpenCmd(CDICommunication);
            if (!cmdO.Execute() || !cmdO.IsValid)
            {
                Logger.Error("DataManagerCompactClient.ReadOutAndSaveResult Error. Open Command.", DeviceAccessCodes.GenericError);
                throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadOutAndSaveResult Error. Open Command.");
            }

            try
            {
                // Find
                FindCmd cmdF = new FindCmd(cmdO.SessionId, CDICommunication)
                {
                    BufferKey = key,
                    BlockNumber = blockNumber
                };
                if (!cmdF.Execute() || !cmdF.IsValid)
                {
                    Logger.Error("DataManagerCompactClient.ReadOutAndSaveResult Error. FindCmd Command.", DeviceAccessCodes.GenericError);
                    throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadOutAndSaveResult Error. Find Command.");
                }

                // if no data avaialble return
                if (!cmdF.HasMore)
                {
                    Logger.Info("DataManagerCompactClient.ReadOutAndSaveResult No Data Available. Key: " + key);
                    return null;
                }

                totalAmount = totalAmount == -1 ? cmdF.TotalAmount : totalAmount;
                
                // Read
                using (FileStream fs = FileHelper.Create(filePath))
                {
                    if (fs == null)
                        throw new NullReferenceException("DataManagerCompactClient.ReadOutAndSaveResult FileHelper.Create fs==null!");

                    bool bMore = true;
                    while (bMore)
                    {
                        var cmdR = new ReadCmd(cmdO.SessionId, CDICommunication)
                        {
                            BufferKey = key
                        };
                        if (!cmdR.Execute() || !cmdR.IsValid)
                        {
                            Logger.Error(
                                "DataManagerCompactClient.ReadOutAndSaveResult Error. ReadCmd Command.",
                                DeviceAccessCodes.GenericError);
                            throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadOutAndSaveResult Error. ReadCmd Command.");
                        }

                        // Write File
                        fs.Write(cmdR.Value, 0, cmdR.Amount);
                        fs.Flush();

                        bMore = cmdR.HasMore;

                        if (fireDataAmountReceived)
                            // Data Amount
                            FireOnDataAmountReceived(new DeviceDataAmountEventArgs(cmdR.Amount, totalAmount, userEventId));

                        if (abortReadOut)
                        {
                            throw new DeviceClientBase.CancelException();
                        }
                    }
                }

                return filePath;
            }
            finally
            {
                // Close
                CloseCmd cmdC = new CloseCmd(cmdO.SessionId, CDICommunication);
                if (!cmdC.Execute() || !cmdC.IsValid)
                {
                    Logger.Error("DataManagerCompactClient.ReadOutAndSaveResult Error. Close Command.", DeviceAccessCodes.GenericError);
                    throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadOutAndSaveResult Error. CloseCmd Command.");
                } 
            }
        }

        /// <summary>
        /// Check the given BlockKeyList for the given key -> if the key is not
        /// available the result is 0 else the blocknumber + 1 for the given key.
        /// </summary>
        /// <param name="blockKeyList">The blockKeyList containing the pairs of key and last block number. Can be null!</param>
        /// <param name="key">The key you want to get the last block number for.</param>
        /// <returns>Gets the block number for key + 1. If the given blockKeyList is null or does not have this key the value is 0.</returns>
        private int GetNextBlockNumberByKey(IDictionary<DataManagerBufferKeys, int> blockKeyList, DataManagerBufferKeys key)
        {
            if (blockKeyList != null && blockKeyList.ContainsKey(key))
                return blockKeyList[key] + 1;

            return 0;
        }

        /// <summary>
        /// Creates a dictionary with all keys the device supports and the next block number -
        /// the block should be read out.
        /// </summary>
        /// <param name="blockKeyList">The BlockKeyList.</param>
        /// <returns>Returns a list with Key Value Pairs, Key is the buffer key and value is the next block number.</returns>
        private IDictionary<DataManagerBufferKeys, int> GetNextBufferKeyList(IDictionary<DataManagerBufferKeys, int> blockKeyList)
        {
            Dictionary<DataManagerBufferKeys, int> resultList = new Dictionary<DataManagerBufferKeys, int>();

            if (blockKeyList != null && blockKeyList.Count > 0)
            {
                foreach (var pair in memoryStacks)
                {
                    resultList.Add(pair.Key, GetNextBlockNumberByKey(blockKeyList, pair.Key));
                }
            }

            return resultList;
        }

        /// <summary>
        /// Gets a list with key value pairs of the given formatted string.
        /// </summary>
        /// <param name="bufferKeys">The buffer keys</param>
        /// <returns>Gets a list with key value pairs or null.</returns>
        private IDictionary<DataManagerBufferKeys, int> GetBufferKeyList(string bufferKeys)
        {
            Dictionary<DataManagerBufferKeys, int> resultList = new Dictionary<DataManagerBufferKeys, int>();
            try
            {
                if (string.IsNullOrEmpty(bufferKeys))
                    return resultList;

                string[] pairs = bufferKeys.Split(new []{BlockNrKeySeparator}, StringSplitOptions.RemoveEmptyEntries);

                foreach (string keyPair in pairs)
                {
                    string[] values = keyPair.Split(new[] { BlockNrSeparator }, StringSplitOptions.RemoveEmptyEntries);
                    DataManagerBufferKeys key = (DataManagerBufferKeys) Enum.Parse(typeof (DataManagerBufferKeys), values[0]);
                    int value = int.Parse(values[1]);
                    resultList.Add(key, value);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "DataManagerCompactClient.GetBufferKeyList parse error!");       
            }
            
            return resultList;
        }

        /// <summary>
        /// Removes the block number from the buffer key.
        /// </summary>
        /// <param name="bufferKey">The buffer key you want to remove from the string.</param>
        /// <param name="numberBufferKey">The string which contains the bufferkey + blocknr.</param>
        /// <returns>The string without the bufferkey + blocknr</returns>
        private string RemoveBlockNumber(DataManagerBufferKeys bufferKey, string numberBufferKey)
        {
            try
            {
                if (!ExistsBlockNumber(bufferKey, numberBufferKey))
                    return numberBufferKey;

                int startIndex = numberBufferKey.IndexOf(bufferKey.ToString());
                int endIndex = numberBufferKey.IndexOf(BlockNrKeySeparator, startIndex, StringComparison.Ordinal) + 1;
                return numberBufferKey.Remove(startIndex, (endIndex - startIndex));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "DataManagerCompactClient.RemoveBlockNumber parse error!");
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks if the given bufferkey with block number exists in the given string.
        /// </summary>
        /// <param name="bufferKey">The buffer key you want to check.</param>
        /// <param name="blockBufferKey">The string to check for the buffer key.</param>
        /// <returns>true if exists else false.</returns>
        private bool ExistsBlockNumber(DataManagerBufferKeys bufferKey, string blockBufferKey)
        {
            return !(blockBufferKey == null || blockBufferKey.IndexOf(bufferKey.ToString()) < 0);
        }

        /// <summary>
        /// Adds or updates a string with bufferkey + block number.
        /// The string contains all buffer keys which is used to fetch only data which
        /// is not available until now.
        /// </summary>
        /// <param name="blockNumber">The block number to be read out.</param>
        /// <param name="bufferKey">The buffer key to be read out.</param>
        /// <param name="numberBufferKey">The string which contains the bufferkey + blocknr.</param>
        /// <returns></returns>
        private string AddBlockNumber(uint blockNumber, DataManagerBufferKeys bufferKey, string numberBufferKey)
        {
            if (bufferKey == DataManagerBufferKeys.None)
                return numberBufferKey;

            StringBuilder sb = new StringBuilder();
            
            if (!ExistsBlockNumber(bufferKey, numberBufferKey))
            {
                // just add new value and go out of the method
                sb.Append(numberBufferKey).Append(bufferKey).Append(BlockNrSeparator).Append(blockNumber).Append(BlockNrKeySeparator);
                return sb.ToString();
            }
            
            // if exists block number lower than download block number then set again - else leave as it is
            IDictionary<DataManagerBufferKeys, int> list = GetBufferKeyList(numberBufferKey);
            foreach (var pair in list)
            {
                if (pair.Key == bufferKey)
                {
                    if(pair.Value >= blockNumber)
                        return numberBufferKey;   

                    // remove the old value and set the new one               
                    sb = new StringBuilder(RemoveBlockNumber(bufferKey, numberBufferKey));
                    sb.Append(bufferKey).Append(BlockNrSeparator).Append(blockNumber).Append(BlockNrKeySeparator);
                    break;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads out the total amount of data to be read + returns this amount.
        /// This sum is used for the events - so the total progress is based on the whole 
        /// data amount - including config and event memories
        /// </summary>
        /// <param name="blockKeyNumbers">The block numbers to be read out -> a do not waste memory on,
        /// which is always the last one and read all others...</param>
        /// <returns>The whole data amount + the amount to be read out now.</returns>
        private long ReadTotalDataAmount(IDictionary<DataManagerBufferKeys, int> blockKeyNumbers)
        {
            // Open 
            OpenCmd cmdO = new OpenCmd(CDICommunication);
            if (!cmdO.Execute() || !cmdO.IsValid)
            {
                Logger.Error("DataManagerCompactClient.ReadTotalDataAmount Error. Open Command.", DeviceAccessCodes.GenericError);
                throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadTotalDataAmount Error. Open Command.");
            }

            long totalCount = 0;

            try
            {
                foreach (var pair in memoryStacks)
                {
                    if (pair.Key != DataManagerBufferKeys.None)
                    {
                        int blockNumber = GetNextBlockNumberByKey(blockKeyNumbers, pair.Key);
                        // Find
                        FindCmd cmdF = new FindCmd(cmdO.SessionId, CDICommunication)
                        {
                            BufferKey = pair.Key,
                            BlockNumber = blockNumber
                        };
                        if (!cmdF.Execute() || !cmdF.IsValid)
                        {
                            Logger.Error("DataManagerCompactClient.ReadTotalDataAmount Error. FindCmd Command.", DeviceAccessCodes.GenericError);
                            throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadTotalDataAmount Error. FindCmd Command.");
                        }

                        if (cmdF.HasMore)
                        {
                            totalCount += cmdF.TotalAmount;
                        }
                    }
                }
            }
            finally
            {
                // Close
                CloseCmd cmdC = new CloseCmd(cmdO.SessionId, CDICommunication);
                if (!cmdC.Execute() || !cmdC.IsValid)
                {
                    Logger.Error("DataManagerCompactClient.ReadTotalDataAmount Error. Close Command.", DeviceAccessCodes.GenericError);
                    throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadTotalDataAmount Error. CloseCmd Command.");
                }
            }

            return totalCount;
        }

        #endregion
        
        #region properties

        private DataManagerCompactStorageInterpreter MassStorageInterpreter
        {
            get { return (DataManagerCompactStorageInterpreter)StorageInterpreter; }
        }

        private CDICommunicationBase CDICommunication
        {
            get { return (CDICommunicationBase)communication; }
        }

        #endregion overrides

        /// <summary>
        /// From each memory stack the las read position is the last key and value pair.
        /// Because its compact client the current mem stored in the device is always
        /// available. To secure the data and never read out one value less then needed
        /// the secured last read out position is the one below the last read out position.
        /// This way we never read out one value less than needed.
        /// </summary>
        /// <param name="clientPositions">The read out values till now.</param>
        /// <returns></returns>
        private IDictionary<DataManagerBufferKeys, int> GetLastSecureMemoryPositions(ICollection<KeyValuePair<DataManagerBufferKeys, int>> clientPositions)
        {
            var resultList = new Dictionary<DataManagerBufferKeys, int>();

            if (clientPositions == null || clientPositions.Count <= 0)
                return resultList;

            // Open 
            OpenCmd cmdO = new OpenCmd(CDICommunication);
            if (!cmdO.Execute() || !cmdO.IsValid)
            {
                Logger.Error("DataManagerCompactClient.GetLastSecureMemoryPositions Error. Open Command.", DeviceAccessCodes.GenericError);
                throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadOutAndSaveResult Error. Open Command.");
            }

            try
            {
                foreach (var pair in clientPositions)
                {
                    if ((pair.Value - 1) < 0) // -1 because clientPosition is one to high
                    {
                        resultList.Add(pair.Key, -1);
                        continue;
                    }
                    
                    // Find
                    FindCmd cmdF = new FindCmd(cmdO.SessionId, CDICommunication)
                    {
                        BufferKey = pair.Key, 
                        BlockNumber = (pair.Value - 1)
                    };
                    if (!cmdF.Execute() || !cmdF.IsValid)
                    {
                        Logger.Error("DataManagerCompactClient.GetLastSecureMemoryPositions Error. FindCmd Command.", DeviceAccessCodes.GenericError);
                        throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadOutAndSaveResult Error. Find Command.");
                    }

                    resultList.Add(pair.Key, cmdF.HasMore ? (pair.Value - 1) : -1);

                    if (!cmdF.HasMore)
                    {
                        Logger.Info("DataManagerCompactClient.GetLastSecureMemoryPositions. Can't find the last read out position -> Read all available values.");
                    }
                } 
            }
            finally
            {
                // Close
                CloseCmd cmdC = new CloseCmd(cmdO.SessionId, CDICommunication);
                if (!cmdC.Execute() || !cmdC.IsValid)
                {
                    Logger.Error("DataManagerCompactClient.GetLastSecureMemoryPositions Error. Close Command.", DeviceAccessCodes.GenericError);
                    throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadOutAndSaveResult Error. CloseCmd Command.");
                } 
            }  

            return resultList;
        }

        #region overrides

        protected override bool ExistsConfig2EventProblems()
        {
            return true;
        }

        protected override IMassStorageInterpreter StorageInterpreter
        {
            get
            {
                return storageInterpreter ?? (storageInterpreter = new DataManagerCompactStorageInterpreter());
            }
        }

        /// <summary>
        /// Reads the DeviceConfiguration. The Configuration thread save result 
        /// is passed with the DeviceConfigDataEventArgs as parameter.
        /// </summary>
        /// <param name="userEventId">The identifier for the asynchronous read out operation.</param>
        /// <returns>The loaded configuration is returned.</returns>
        protected override IDeviceConfiguration DoReadDeviceConfiguration(uint userEventId)
        {
            DeviceConfigDataEventArgs args = new DeviceConfigDataEventArgs(userEventId);

            string tmpPath = GetTempSavePath();
            try
            {
                // Get config for minendtime
                string configFilePath = ReadOutAndSaveResult(GetTempSavePath() + ConfigMemoryFileName, -1, DataManagerBufferKeys.Config, true, userEventId, -1);

                IDeviceConfiguration config;
                MassStorageQuality parseError = StorageInterpreter.ParseConfiguration(configFilePath, out config);
             
                args.Configuration = config;
                
                if(parseError != MassStorageQuality.Ok)
                    SetEvtArgsError(args, parseError);

                PathHelper.Delete(tmpPath);

                return config;
            }
            catch (CancelException)
            {
                PathHelper.Delete(tmpPath);

                SetEvtArgsError(args, DeviceAccessCodes.Canceld,
                                DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.Canceld));
            }
            catch (DeviceClientException dcEx)
            {
                SetEvtArgsError(args, dcEx);
                Logger.Error("RecorderClientBase.DoReadDeviceConfiguration DeviceClientException. ", DeviceAccessCodes.GenericError, dcEx);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(args, ex);
                Logger.Error("DataManagerCompactClient.DoReadDeviceConfiguration Exception.", DeviceAccessCodes.GenericError, ex);
            }
            finally
            {
                FireOnReadConfiguration(args);
            }

            return null;
        }

        /// <summary>
        /// Reads the device record data - The measured data - beginning at the given key.
        /// </summary>
        /// <param name="lastDataBlockKey">The first block key to start reading out. Uses index of the block key rather than the block number!</param>
        /// <param name="userEventId">The identifier for the asynchronous read out operation.</param>
        protected override void DoReadDeviceRecordDataByBlockNr(string lastDataBlockKey, uint userEventId)
        {
            DeviceRecordDataEventArgs args = new DeviceRecordDataEventArgs(userEventId);
            string tmpPath = GetTempSavePath();
            try
            {
                List<string> memFiles = new List<string>();
                IDictionary<DataManagerBufferKeys, int> blockKey = GetBufferKeyList(lastDataBlockKey);
                IDictionary<DataManagerBufferKeys, int> lastSecureBlockKey = GetLastSecureMemoryPositions(blockKey);
                IDictionary<DataManagerBufferKeys, int> nextBlockKeyNumbers = GetNextBufferKeyList(lastSecureBlockKey);
                // read out the whole data amount which will be read out -> needed for the progress
                long totalCount = ReadTotalDataAmount(nextBlockKeyNumbers);

                // read out config memory
                string configFilePath = ReadOutAndSaveResult(tmpPath + ConfigMemoryFileName, -1, DataManagerBufferKeys.Config, true, userEventId, totalCount);

                List<ConfigMassStorageInfo> configList = MassStorageInterpreter.SplitConfigMassStorage(configFilePath);

                // read out memory
                foreach (var keyName in memoryStacks)
                {
                    if (keyName.Key != DataManagerBufferKeys.None && keyName.Key != DataManagerBufferKeys.Config)
                    {
                        int blockNumber = GetNextBlockNumberByKey(lastSecureBlockKey, keyName.Key);
                        memFiles.Add( ReadOutAndSaveResult(tmpPath + keyName.Value, blockNumber, keyName.Key, true, userEventId, totalCount) );
                    }
                }
                
                // Parse Memory (config with hex or device expert data)
                List <MassStorageInfo> dataList = MassStorageInterpreter.SplitMassStorage(memFiles, MaxStorageFileSize);
                Dictionary<string, DeviceClientException> errorList = MassStorageInterpreter.MergeConfigAndDataMassStorage(configList, dataList);

                if (abortReadOut)
                    throw new CancelException();

                DoParseMassStorageRecordData(DateTime.MaxValue, DateTime.MaxValue, errorList, lastDataBlockKey, userEventId, true);
            }
            catch (CancelException)
            {
                PathHelper.Delete(tmpPath);

                SetEvtArgsError(args, DeviceAccessCodes.Canceld,
                                DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.Canceld));
                FireOnRecordDataChanged(args);
            }
            catch (DeviceClientException deviceClientException)
            {
                SetEvtArgsError(args, deviceClientException);
                Logger.Error("DataManagerCompact.DoReadDeviceRecordData DeviceClientException. ", DeviceAccessCodes.GenericError, deviceClientException);
                FireOnRecordDataChanged(args);
            }
            catch (Exception exception)
            {
                SetEvtArgsError(args, exception);
                Logger.Error("DataManagerCompact.DoReadDeviceRecordData Exception. ", DeviceAccessCodes.GenericError, exception);
                FireOnRecordDataChanged(args);
            }
        }

        /// <summary>
        /// Returns the block key, the device implemented.
        /// If the device save its MassStorage in an block order then it uses the number (which is
        /// stored at the header) as key. If its not - uses the index of the read out file. The Data Manager
        /// does it this way. The index and the block number in the file header are somewhat not the same!
        /// </summary>
        /// <param name="fileName">The filename inside the zip file.</param>
        /// <param name="lastRecordPosition">last block key no matter whats the actual read position of the client.</param>
        /// <param name="eventArgs">DeviceRecordDataEventArgs.</param>
        /// <returns>Returns the block number or index.</returns>
        protected override string GetLastDataBlockKey(string fileName, string lastRecordPosition, DeviceRecordDataEventArgs eventArgs)
        {
            // The data blocks are not in order at the file -> switch from the index to the block count.
            // The Data Manager does not feed the file the right time -> its to late and this data is unnecessary?
            // Looks horrible if we select 10 consecutive days and get 80 days to receive + we waste a lot of 
            // traffic and processor power - a lot not necessary...
            string aid = Path.GetFileNameWithoutExtension(DailyAnalysisMemoryFileName);
            string evt = Path.GetFileNameWithoutExtension(EventMemoryFileName);
            string id = Path.GetFileNameWithoutExtension(InterMAnalysisMemoryFileName);
            string am = Path.GetFileNameWithoutExtension(MonthlyAnalysisMemoryFileName);
            DataManagerBufferKeys key = DataManagerBufferKeys.None;

            fileName = Path.GetFileName(fileName);

            if (fileName == null)
            {
                Logger.Error("DataManagerCompactClient.GetLastDataBlockKey Error: File name not available!");
                return string.Empty;
            }
            
            if (fileName.StartsWith(aid))
            {
                key = DataManagerBufferKeys.ADD;
            }
            else if (fileName.StartsWith(evt))
            {
                key = DataManagerBufferKeys.Events;
            }
            else if (fileName.StartsWith(id))
            {
                key = DataManagerBufferKeys.AID;
            }
            else if (fileName.StartsWith(am))
            {
                key = DataManagerBufferKeys.AMYCOD;
            }
            else
            {
                Logger.Error("DataManagerCompactClient.GetLastDataBlockKey Error: Key not found!");
                return string.Empty;
            }

            uint number = 0;
            if (eventArgs != null && eventArgs.Result != null && eventArgs.Result.DataBlock != null)
            {
                foreach (var dataBlock in eventArgs.Result.DataBlock)
                {
                    if (dataBlock.Number > number)
                        number = dataBlock.Number;
                }
            }

            return AddBlockNumber(number, key, lastRecordPosition);
        }

        /// <summary>
        /// The communication layer.
        /// </summary>
        /// <example>
        /// <code>
        /// // setup the communication
        /// recorderClient.Communication = new Jalvirio.DeviceAccess.Communication.Serial.DotNetSerialPort();
        /// // connect to the serial port
        /// recorderClient.Communication.Connect(6);
        /// // initializes the recorder
        /// recorderClient.Initialize();
        /// </code>
        /// </example>
        public override IDeviceCommunication Communication
        {
            set
            {
                if (value != null)
                    ((CDICommunicationBase)value).TextEncoding = Encoding.UTF8;

                base.Communication = value;
            }
        }

        public override DeviceTypeKeys DeviceKey {get {return DeviceTypeKeys.DataManagerCompact;}}

        #endregion
        #region public overrides

        /// <summary>
        /// The Event DeviceConnected is fired when the initialization finished successfully.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IDeviceInfo Initialize()
        {
            try
            {
                if (!IsConnected)
                    throw new DeviceClientException(DeviceAccessCodes.NotConnected, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.Initialize Error. !IsConnected.");

                if (IsInitialized)
                    return Info;

                if (!CDICommunication.CanCommunicate())
                    throw new DeviceClientException(DeviceAccessCodes.NoIdentifier, DeviceAccessCatgories.CheckConnection, "DataManagerCompactClient.Initialize CanCommunicate Error. ");

                UTF8TagParameter tagParam = new UTF8TagParameter(CDICommunication);
                UTF8SerialParameter serialParam = new UTF8SerialParameter(CDICommunication);
                UTF8ENPParameter utf8EnpParam = new UTF8ENPParameter(CDICommunication);
                DeviceENP_MFIDParameter enpParam = new DeviceENP_MFIDParameter(CDICommunication);
                DeviceIdentParameter identParam = new DeviceIdentParameter(CDICommunication);

                DataManagerDeviceInfo info = new DataManagerDeviceInfo( identParam.Identity,
                                                                        tagParam.Tag,
                                                                        serialParam.Serial,
                                                                        utf8EnpParam.DeviceName);

                DeviceSubKey = info.DeviceSubType;

                // Create BasicInfo (not DataManagerDeviceInfo)
                DeviceInfoBase deviceInfo = new DeviceInfoBase
                {
                    Tag = info.Tag,
                    ManufacturerId = enpParam.ManufactoryId,
                    Serial = info.Serial,
                    DeviceClient = info.DeviceClient,
                    DeviceType = info.DeviceType,
                    DeviceSubType = info.DeviceSubType,
                    Name = utf8EnpParam.DeviceName,
                    Version = info.Version
                };
                
                return Info = deviceInfo;
            }
            catch (DeviceCommunicationException dcEx)
            {
                Logger.Error("DataManagerCompactClient.Initialize. DeviceCommunicationException: ", DeviceAccessCodes.GenericError, dcEx);
                throw new DeviceClientException(dcEx);
            }
            catch (DeviceClientException dce)
            {
                Logger.Error("DataManagerCompactClient.Initialize. DeviceClientException: ", DeviceAccessCodes.GenericError, dce);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("DataManagerCompactClient.Initialize. ", DeviceAccessCodes.GenericError, ex);
                throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, ex.Message);
            }
        }

        /// <summary>
        /// Reads the current date and time of the recorder.
        /// </summary>
        /// <returns>The recorder DateTime.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override DateTime ReadDateTime()
        {
            try
            {
                if (!IsConnected)
                    throw new DeviceClientException(DeviceAccessCodes.NotConnected, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadDateTime Error. !IsConnected.");

                if (!IsInitialized)
                    throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.ReadDateTime Error. !IsInitialized.");

                TimeSyncParameter timeParam = new TimeSyncParameter(CDICommunication);

                return timeParam.Time;
            }
            catch (DeviceCommunicationException dcex)
            {
                Logger.Error("RecorderClientBase.ReadDateTime Key. DeviceCommunicationException: ", DeviceAccessCodes.GenericError, dcex);
                throw new DeviceClientException(dcex);
            }
            catch (DeviceClientException dcex)
            {
                Logger.Error("RecorderClientBase.ReadDateTime Key. DeviceClientException: ", DeviceAccessCodes.GenericError, dcex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderClientBase.ReadDateTime Key. Exception: ", DeviceAccessCodes.GenericError, ex);
                throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, ex.Message);
            }
        }

        /// <summary>
        /// Synchronizes the system time of the device with the PC.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void SynchronizeDateTime()
        {
            try
            {
                if (!IsConnected)
                    throw new DeviceClientException(DeviceAccessCodes.NotConnected, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.SynchronizeDateTime Error. !IsConnected.");

                if (!IsInitialized)
                    throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, "DataManagerCompactClient.SynchronizeDateTime Error. !IsInitialized.");

                TimeSyncParameter timeParam = new TimeSyncParameter(CDICommunication, DateTime.UtcNow);
                timeParam.Write();
            }
            catch (DeviceCommunicationException dcex)
            {
                if(dcex.DeviceError == 161)
                    throw new DeviceClientException(DeviceAccessCodes.ReadOnly,
                        DeviceAccessCatgories.IsReadOnly);

                Logger.Error("RecorderClientBase.SynchronizeDateTime. DeviceCommunicationException: ", DeviceAccessCodes.GenericError, dcex);
                throw new DeviceClientException(dcex);
            }
            catch (DeviceClientException dcex)
            {
                Logger.Error("RecorderClientBase.SynchronizeDateTime. DeviceClientException: ", DeviceAccessCodes.GenericError, dcex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderClientBase.SynchronizeDateTime. Exception: ", DeviceAccessCodes.GenericError, ex);
                throw new DeviceClientException(DeviceAccessCodes.GenericError, DeviceAccessCatgories.CantCommunicate, ex.Message);
            }
        }

        #endregion public overrides
    }
}
