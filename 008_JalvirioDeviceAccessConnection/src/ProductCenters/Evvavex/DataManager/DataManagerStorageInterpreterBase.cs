using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.Shared.CRC;
using Jalvirio.Shared.File;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager
{
    /// <summary>
    /// Base class for the main Evvavex File Interpreter functionality (eg. CheckFile, GetConfiguration, ReadRecordData)
    /// </summary>
    public abstract class DataManagerStorageInterpreterBase : MassStorageInterpreterBase
    {
        #region Protected Data Fields

        /// <summary>
        /// First existing date/time
        /// </summary>
        protected readonly DateTime MinDateTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Max range for searched files
        /// </summary>
        protected readonly DateTime MaxDateTime = new DateTime(3000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly CRC16Helper crc16Helper;

        #endregion

        #region Constructor

        protected DataManagerStorageInterpreterBase()
        {
            crc16Helper = new CRC16Helper(CRC16Helper.InitialCrcValue.NonZero1);
        }

        #endregion

        #region IMassStorage Members

        /// <summary>
        /// Determine if the interpreter can interpret the specified file
        /// </summary>
        /// <param name="file">File to check</param>
        /// <returns>The quality of the data in the file</returns>
        public override MassStorageQuality CanParse(string file)
        {
            try
            {
                if (string.IsNullOrEmpty(file) || !File.Exists(file))
                    throw new ArgumentException("Invalid File Name.");

                //Open File
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
                {
                    //Is the first tag a configuration tag
                    var tagStart = br.ReadUInt16();
                    br.ReadUInt16();
                    br.ReadUInt32();
                    br.ReadByte();//Device Type Major

                    if (tagStart != (ushort)DataManagerConfigChars.ConfigStart)
                        return MassStorageQuality.MassStorageNotKnown;

                    return IsConfigurationKnown(br) ? MassStorageQuality.Ok : MassStorageQuality.MassStorageDamaged;
                }
            }
            catch (DeviceClientException)
            {
                // Just swallow those as the file is obviously not supported by this driver
            }
            catch (IOException ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.CanParse IOException. File: " + file, DeviceAccessCodes.UnexpectedException, ex);
                return MassStorageQuality.MassStorageNotFound;
            }
            catch (Exception ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.CanParse Exception. File: " + file, DeviceAccessCodes.ExceptionCaught, ex);
            }

            return MassStorageQuality.MassStorageNotKnown;
        }

        /// <summary>
        /// ParseConfiguration the specified file for configuration.
        /// </summary>
        /// <param name="stream">Stream to parse</param>
        /// <param name="config">The configuration</param>
        /// <returns><c>MassStorageQuality</c> of the configuration.</returns>
        public override MassStorageQuality ParseConfiguration(FileStream stream, out IDeviceConfiguration config)
        {
            config = null;
            try
            {
                if (stream == null)
                    throw new ArgumentException("Invalid Stream");

                using (var br = new EndianBinaryReader(EndianBitConverter.Big, stream, Encoding.Default))
                {
                    return ReadConfiguration(br, out config);
                }
            }
            catch (DeviceClientException)
            {
                throw;
            }
            catch (IOException ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.ParseConfiguration IOException. File: " + stream.Name, DeviceAccessCodes.WrongMassStorage, ex);
                throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.ParseConfiguration Exception. ", DeviceAccessCodes.WrongMassStorage, ex);
                throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
            }
        }

        /// <summary>
        /// Parses the record data for the specified file and populates the recordData object.
        /// </summary>
        /// <param name="stream">Stream to parse</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="stopTime">The stop time.</param>
        /// <param name="recordData">The record data.</param>
        /// <returns><c>MassStorageQuality</c> for the file.</returns>
        public override MassStorageQuality ParseRecordData(FileStream stream, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData)
        {
            try
            {
                if (stream == null)
                    throw new ArgumentException("Invalid Stream");

                //Open File
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, stream, Encoding.Default))
                {
                    //Read Configuration
                    if (ReadConfiguration(br, out var config) != MassStorageQuality.Ok)
                    {
                        Logger.Error("Can't read record data configuration. File: " + stream.Name, DeviceAccessCodes.WrongMassStorage);
                        return MassStorageQuality.MassStorageDamaged;
                    }

                    // Read Data
                    var quality = MassStorageQuality.Ok;

                    while (br.BaseStream.Position < br.BaseStream.Length)
                    {
                        var posDataBlockStart = br.BaseStream.Position;
                        var q = ReadRecordDataBlock(br, startTime, stopTime, recordData, config);
                        if (q != MassStorageQuality.Ok)
                        {
                            Logger.Error("Error while reading data block. Entry position: " + posDataBlockStart + " File: " + stream.Name + " Key Identifier: " + q,
                                         DeviceAccessCodes.WrongMassStorage);
                            if (GoToNextDataBlock(br, posDataBlockStart) == false)
                            {
                                Logger.Error("Can't continue reading the file: " + stream.Name + " because there is an invalid data block. DB entry: " + posDataBlockStart,
                                             DeviceAccessCodes.WrongMassStorage);
                                return MassStorageQuality.MassStorageDamaged;
                            }

                            if (q != MassStorageQuality.Ok)
                                quality = q;
                        }
                    }
                    return quality;
                }
            }
            catch (DeviceClientException)
            {
                throw;
            }
            catch (IOException ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.ParseRecordData IOException. File: " + stream.Name, DeviceAccessCodes.WrongMassStorage, ex);
                throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.ParseRecordData Exception. ", DeviceAccessCodes.WrongMassStorage, ex);
                throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
            }
        }

        /// <summary>
        /// Parses the record time span for the specified file
        /// </summary>
        /// <param name="file">Stream to read data from</param>
        /// <param name="beginTime">The start time (or null if there is no record data in the mass storage).</param>
        /// <param name="endTime">The end time (or null if there is no record data in the mass storage).</param>
        /// <returns><c>MassStorageQuality</c> for the file.</returns>
        public override MassStorageQuality ParseRecordTimSpan(string file, out DateTime? beginTime, out DateTime? endTime)
        {
            beginTime = null;
            endTime = null;

            try
            {
                if (file == null || !File.Exists(file))
                    throw new ArgumentException("Invalid File Name.");

                var recordData = new MassStorageDeviceRecordData();
                ParseRecordData(file, DateTime.MinValue, DateTime.MinValue, recordData);

                endTime = MinDateTime;
                beginTime = MaxDateTime;
                if (recordData.DataBlock != null && recordData.DataBlock.Count > 0)
                {
                    for (var i = 0; i < recordData.DataBlock.Count; i++)
                    {
                        if (recordData.DataBlock[i].Begin.CompareTo(beginTime) < 0)
                            beginTime = recordData.DataBlock[i].Begin;

                        if (recordData.DataBlock[i].End.CompareTo(endTime) > 0)
                            endTime = recordData.DataBlock[i].End;
                    }
                    return MassStorageQuality.Ok;
                }

                return MassStorageQuality.MassStorageDamaged;
            }
            catch (DeviceClientException)
            {
                throw;
            }
            catch (IOException ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.ParseRecordTimSpan IOException. File: " + file, DeviceAccessCodes.WrongMassStorage, ex);
                throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.ParseRecordTimSpan Exception. File: " + file, DeviceAccessCodes.WrongMassStorage, ex);
                throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
            }
        }

        /// <summary>
        /// Gets the default record directories.
        /// </summary>
        /// <value>The record directories.</value>
        public override List<string> DefaultRecordDirectories
        {
            get { return new List<string>(); }
        }

        /// <summary>
        /// Gets the record file extensions.
        /// </summary>
        /// <value>The record file extension.</value>
        public override List<string> RecordFileExtensions
        {
            get { return new List<string> { "dat" }; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Reads the configuration.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="config">The config.</param>
        /// <returns><c>MassStorageQuality</c> for the file.</returns>
        protected abstract MassStorageQuality ReadConfiguration(EndianBinaryReader br, out IDeviceConfiguration config);

        /// <summary>
        /// Gets the program name.
        /// </summary>
        /// <returns>A program name</returns>
        protected abstract string GetProgramName();

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="configId">The configId.</param>
        /// <returns>The configuration or null</returns>
        protected abstract DataManagerConfigurationBase GetBasicConfiguration(EndianBinaryReader br, uint configId);

        /// <summary>
        /// Reads the data block.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="stopTime">The stop time.</param>
        /// <param name="recordData">The record data.</param>
        /// <param name="deviceConfig">The device config.</param>
        /// <returns><c>MassStorageQuality</c> for the file.</returns>
        protected abstract MassStorageQuality ReadRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig);

        #endregion

        #region Internal Methods
        /// <summary>
        /// Merges the config and data Mass Storage files.
        /// </summary>
        /// <param name="configMassStorage">The config Mass Storage.</param>
        /// <param name="splittedMassStorage">The splitted Mass Storage.</param>
        /// <returns>Mass Storage quality</returns>
        internal Dictionary<string, DeviceClientException> MergeConfigAndDataMassStorage(List<ConfigMassStorageInfo> configMassStorage, List<MassStorageInfo> splittedMassStorage)
        {
            var retError = new Dictionary<string, DeviceClientException>();
            foreach (var massStorageInfo in splittedMassStorage)
            {
                var mergedFileName = massStorageInfo.Directory + massStorageInfo.File.Substring(massStorageInfo.PreFileName.Length);
                var fileName = massStorageInfo.Directory + massStorageInfo.File;

                try
                {
                    var configMassStorageInfo = configMassStorage.GetByConfigId(massStorageInfo.ConfigId);
                    if (configMassStorageInfo == null)
                    {
                        Logger.Error("DataManagerStorageInterpreterBase.MergeConfigAndDataMassStorage Configuration Not Available: Id: {0}", massStorageInfo.ConfigId);
                        continue;
                    }

                    FileHelper.Merge(configMassStorageInfo.Stream.ToArray(), fileName, mergedFileName);

                    if (massStorageInfo.IsDamaged || configMassStorageInfo.IsDamaged)
                        retError.Add(mergedFileName, new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, "DataManagerStorageInterpreterBase.MergeConfigAndDataMassStorage Error. massStorageInfo.IsDamaged || configMassStorageInfo.IsDamaged. "));
                    else
                        retError.Add(mergedFileName, null);
                }
                catch (Exception ex)
                {
                    Logger.Error("DataManagerStorageInterpreterBase.MergeConfigAndDataMassStorage General Error.", DeviceAccessCodes.WrongMassStorage, ex);
                    throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
                }
                finally
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
            }
            return retError;
        }

        /// <summary>
        /// Splits the Mass Storage.
        /// </summary>
        /// <param name="dataFiles">The data files.</param>
        /// <param name="maxFileSize">Max size per file.</param>
        /// <returns>Mass Storage quality</returns>
        internal virtual List<MassStorageInfo> SplitMassStorage(List<string> dataFiles, int maxFileSize)
        {
            var splittedFiles = new List<MassStorageInfo>();
            foreach (var filePath in dataFiles)
            {
                try
                {
                    if (string.IsNullOrEmpty(filePath))
                        continue;

                    if (!File.Exists(filePath))
                        throw new FileNotFoundException("DataManagerStorageInterpreterBase.SplitMassStorage File Unknown");
                    using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
                        SplitMassStorage(filePath, maxFileSize, splittedFiles, br);
                }
                catch (Exception ex)
                {
                    Logger.Error("DataManagerStorageInterpreterBase.SplitMassStorage(List<string> dataFiles, int maxFileSize) General Error.", DeviceAccessCodes.WrongMassStorage, ex);
                    throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
                }
            }
            return splittedFiles;
        }

        internal virtual List<ConfigMassStorageInfo> SplitConfigMassStorage(string configFileName)
        {
            try
            {
                if (string.IsNullOrEmpty(configFileName) || !File.Exists(configFileName))
                    throw new ArgumentException("DataManagerStorageInterpreterBase.SplitConfigMassStorage Invalid File Name");

                var retList = new List<ConfigMassStorageInfo>();
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(configFileName, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
                {
                    while (br.BaseStream.Position < br.BaseStream.Length)
                    {
                        retList.Add(new ConfigMassStorageInfo());

                        var posConfigBlockStart = br.BaseStream.Position;
                        var tag = br.ReadUInt16(); // 2 Bytes
                        if (tag != (ushort)DataManagerConfigChars.ConfigStart)
                        {
                            retList[retList.Count - 1].IsDamaged = true;
                            Logger.Error("DataManagerStorageInterpreterBase.SplitConfigMassStorage: Invalid configuration data block start tag.",
                                         DeviceAccessCodes.WrongMassStorage);
                            //Wenn der Datenblock falsch beginnt, die Datei aber intakt ist wird versucht, einen intakten Geraeteblock zu finden
                            if (GoToNextConfigBlock(br, br.BaseStream.Position) == false)
                            {
                                Logger.Error("DataManagerStorageInterpreterBase.SplitConfigMassStorage: Can't find next valid datablock",
                                             DeviceAccessCodes.WrongMassStorage);
                                return retList;
                            }
                            continue;
                        }
                        //Ueberspringen des Tag Blocks
                        var length = br.ReadUInt16(); // 2 Bytes
                        retList[retList.Count - 1].Id = br.ReadUInt32();
                        br.BaseStream.Position = posConfigBlockStart;
                        retList[retList.Count - 1].Stream.AddRange(br.ReadBytes(length + 10));  //Len + Tag + Param2 + Param1 + Param2
                    }
                }
                return retList;
            }
            catch (Exception ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.ExtractConfigInfo General Error.", DeviceAccessCodes.WrongMassStorage, ex);
                throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Splits the mass storage.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="maxFileSize">Max size per file.</param>
        /// <param name="splittedFiles">The splitted files.</param>
        /// <param name="br">The br.</param>
        private void SplitMassStorage(string filePath, int maxFileSize, List<MassStorageInfo> splittedFiles, EndianBinaryReader br)
        {
            FileStream currentFilePtr = null;
            try
            {
                ulong currentCfgId = UInt64.MaxValue;
                var currentPageIndex = 0;

                var prefix = "Tmp";
                var ext = Path.GetExtension(filePath);
                var fileName = Path.GetFileNameWithoutExtension(filePath);
                var outputName = prefix + fileName + "_{0}-{1}" + ext;

                //Get complete Path
                var directoryPath = Path.GetDirectoryName(filePath);
                var dirInfo = Directory.GetParent(filePath);
                if (dirInfo == null)
                    throw new NullReferenceException("DataManagerStorageInterprterBase.SplitMassStorage Directory.GetParent(filePath) == null");
                directoryPath = directoryPath.Remove(directoryPath.Length - dirInfo.Name.Length);

                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    var posDataBlockStart = br.BaseStream.Position;
                    var tag = br.ReadUInt16(); // 2 Bytes
                    var length = br.ReadUInt16() + 10; //2 Bytes len 4 Bytes Quality 4 Bytes ConfigID 
                    br.ReadUInt32();
                    var configid = br.ReadUInt32();

                    var dataBlockDamaged = false;
                    if (tag != (ushort)DataManagerConfigChars.DataStart)
                    {
                        dataBlockDamaged = true;
                        Logger.Error("DataManagerStorageInterpreterBase.SplitMassStorage: Can't find StartTag", DeviceAccessCodes.WrongMassStorage);
                        if (GoToNextDataBlock(br, br.BaseStream.Position) == false)
                        {
                            Logger.Error("DataManagerStorageInterpreterBase.SplitMassStorage: Can't find StartTag until end of file!", DeviceAccessCodes.WrongMassStorage);
                            length = (int)(br.BaseStream.Length - posDataBlockStart);
                        }
                        else
                            length = (int)(br.BaseStream.Position - posDataBlockStart);
                    }

                    var  exceedsFileSize = false;
                    if (currentFilePtr != null && currentFilePtr.Length > maxFileSize)
                    {
                        exceedsFileSize = true;
                        currentPageIndex++;
                    }

                    var newConfig = false;
                    if (configid != currentCfgId)
                    {
                        currentCfgId = configid;
                        newConfig = true;
                        currentPageIndex = 0;
                    }

                    if ((newConfig || exceedsFileSize))
                    {
                        //Create New file
                        var file = string.Format(outputName, configid, currentPageIndex);
                        splittedFiles.Add(new MassStorageInfo { Extension = ext, Directory = directoryPath, File = file, PreFileName = prefix, ConfigId = configid, IsDamaged = dataBlockDamaged });

                        //close old
                        if (currentFilePtr != null)
                            currentFilePtr.Close();

                        //Create New
                        currentFilePtr = FileHelper.Create(directoryPath + file, false);
                    }

                    //write 
                    if (currentFilePtr == null)
                        throw new NullReferenceException("DataManagerStorageInterpreterBase.SplitMassStorage Fikle Stream is null!");
                    br.BaseStream.Position = posDataBlockStart;
                    var blockBytes = br.ReadBytes(length);
                    currentFilePtr.Write(blockBytes, 0, blockBytes.Length);
                    currentFilePtr.Flush();
                }
            }
            finally
            {
                if (currentFilePtr != null)
                    currentFilePtr.Close();
            }
        }

        /// <summary>
        /// Goes to the next data block.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="entryPos">The entry pos.</param>
        /// <returns>returns false if position out of range or end start tag is not found</returns>
        private bool GoToNextDataBlock(EndianBinaryReader br, long entryPos)
        {
            br.BaseStream.Position = entryPos;
            return GoToNextDataBlock(br);
        }
        /// <summary>
        /// Goes to the next data block.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <returns>returns false if position out of range or end start tag is not found</returns>
        private bool GoToNextDataBlock(EndianBinaryReader br)
        {
            if (br.BaseStream.Position >= br.BaseStream.Length - 1)
                return false; //Error
            byte val2 = br.ReadByte();
            while (br.BaseStream.Position < br.BaseStream.Length - 3)
            {
                var val1 = br.ReadByte();
                if (val2 == 0xFE && val1 == 0x09)
                {
                    var val = br.ReadUInt16();
                    if (val == (ushort)DataManagerConfigChars.DataStart)
                    {
                        //DataBlockStart Value detected. 
                        br.BaseStream.Position -= 2;
                        return true;
                    }
                }
                val2 = val1;
            }
            br.Seek(0, SeekOrigin.End);
            return false;
        }
        
        /// <summary>
        /// Goes to the first data block
        /// </summary>
        /// <param name="br"></param>
        /// <returns>returns false if position out of range or end start tag is not found</returns>
        private bool GoToFirstDataBlock(EndianBinaryReader br)
        {
            return GoToNextDataBlock(br, 0);
        }

        /// <summary>
        /// Goes to the next configuration block.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="entryPos"></param>
        /// <returns>returns false if position out of range or end start tag is not found</returns>
        private bool GoToNextConfigBlock(EndianBinaryReader br, long entryPos)
        {
            if (entryPos >= br.BaseStream.Length - 2)
                return false;

            br.BaseStream.Position = entryPos;
            byte val2 = br.ReadByte();
            while (br.BaseStream.Position < br.BaseStream.Length - 1)
            {
                var val1 = br.ReadByte();
                if (val2 == 0xFE && val1 == 0x01)
                {
                    br.BaseStream.Position -= 2;
                    return true;
                }
                val2 = val1;
            }
            return false;
        }

        /// <summary>
        /// Reads the end time.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="basicSettings">The basic settings.</param>
        /// <param name="configurationId">The configuration id.</param>
        /// <returns>the max end time of the file</returns>
        private DateTime? ReadEndTime(EndianBinaryReader br, DataManagerConfigurationBase basicSettings, uint configurationId)
        { 
            try
            {
                if (br == null || basicSettings == null)
                    throw new ArgumentException("Invalid FileStream Ptr or BasicSettings");

                //12 byte for timestamp
                br.BaseStream.Seek(-12, SeekOrigin.End);
                ushort length = br.ReadUInt16();

                br.BaseStream.Seek((-length - 2), SeekOrigin.Current);
                var val1 = br.ReadSByte();
                if ((val1 & 0xF0) == 0x10)
                    br.BaseStream.Seek(5, SeekOrigin.Current); //One Time/Date Structure

                uint timestamp = br.ReadUInt32();
                sbyte timeOffset = br.ReadSByte();
                DateTime creationTime = new DateTime(1984, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
                return creationTime.Add(GetUTCOffset(timeOffset));
            }
            catch (Exception ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.ReadEndTime Exception.", DeviceAccessCodes.WrongMassStorage, ex);
                throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
            }
        }

        /// <summary>
        /// Reads the begin time.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="basicSettings">The basic settings.</param>
        /// <param name="configurationId">The configuration id.</param>
        /// <returns>the first start time of the file</returns>
        private DateTime? ReadBeginTime(EndianBinaryReader br, DataManagerConfigurationBase basicSettings, uint configurationId)
        {
            try
            {
                if (br == null || basicSettings == null)
                    throw new ArgumentException("Invalid FileStream Ptr or BasicSettings");

                if (GoToFirstDataBlock(br) == false)
                {
                    Logger.Error("DataManagerStorageInterpreterBase.ReadBeginTime Can't Find First DataBlock.", DeviceAccessCodes.WrongMassStorage);
                    return null;        //File not known or empty
                }

                var longest = MaxDateTime;
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    var tag = br.ReadUInt16();
                    if (tag != (ushort)DataManagerConfigChars.DataStart)
                    {
                        Logger.Error("DataManagerStorageInterpreterBase.ReadBeginTime Wront Start Tag.", DeviceAccessCodes.WrongMassStorage);
                        return null;
                    }
                    br.ReadUInt16(); //len
                    br.ReadUInt32();
                    var dataBlockConfigurationId = br.ReadUInt32();
                    br.ReadUInt32();
                    br.ReadUInt16(); //residual time

                    if (dataBlockConfigurationId != configurationId)
                        return null;

                    br.ReadSByte();

                    var timestamp = br.ReadUInt32();
                    var timeOffset = br.ReadSByte();
                    var creationTime = new DateTime(1984, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
                    creationTime = creationTime.Add(GetUTCOffset(timeOffset));
                    if (creationTime.CompareTo(longest) < 0)
                        longest = creationTime;

                    GoToNextDataBlock(br);
                }

                return longest;
            }
            catch (Exception ex)
            {
                Logger.Error("DataManagerStorageInterpreterBase.ReadBeginTime Exception.", DeviceAccessCodes.WrongMassStorage, ex);
                throw new DeviceClientException(DeviceAccessCodes.WrongMassStorage, DeviceAccessCatgories.DeviceData, ex.Message);
            }
        }

        private TimeSpan GetUTCOffset(sbyte rawOffset)
        {
            if ((rawOffset & 0x40) == 0x40)
            {//Negative Zeitverschiebung
                return new TimeSpan((long)(10000000 * ((sbyte)((rawOffset & 0x3f) | 0xc0)) * 0.25 * 3600)); //Neues Format B920
            }

            return new TimeSpan((long)(10000000 * (rawOffset & 0x3f) * 0.25 * 3600)); //Neues Format B920
        }

        #endregion

        #region Protected Methods

        protected string GetCharString(EndianBinaryReader br, int length)
        {
            var str = new string(br.ReadChars(length));
            if (str.IndexOf("\0\0", StringComparison.Ordinal) < 0)
                return str.Replace("\0","");

            return (str.Substring(0, str.IndexOf("\0\0", StringComparison.Ordinal))).Replace("\0","");
        }

        protected string GetUTF16String(EndianBinaryReader br, int length)
        {
            var str = Encoding.BigEndianUnicode.GetString(br.ReadBytes(length));
            if (str.IndexOf("\0\0", StringComparison.Ordinal) < 0)
                return str.Replace("\0", "");

            return (str.Substring(0, str.IndexOf("\0\0", StringComparison.Ordinal))).Replace("\0", "");
        }

        /// <summary>
        /// Determines whether [is configuration known] [the specified br].
        /// </summary>
        /// <param name="br">The br.</param>
        /// <returns>true if the configuration was recognized</returns>
        protected virtual bool IsConfigurationKnown(EndianBinaryReader br)
        {
            return false;
        }

        /// <summary>
        /// Determines whether the position is the configuration end position
        /// </summary>
        /// <param name="br">The br.</param>
        /// <returns>true if the configuration block was recognized</returns>
        protected bool IsConfigurationEndPosition(EndianBinaryReader br)
        {
            br.Seek(-3, SeekOrigin.Current);
            br.ReadUInt16();
            br.ReadUInt16();
            var val = br.ReadUInt16();
            return val == 0xFE09;
        }

        /// <summary>
        /// Determines whether the checksum of a configuration block is valid.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <returns>true if valid checksum found</returns>
        protected bool IsConfigurationChecksumValid(EndianBinaryReader br)
        {
            long origPos = br.BaseStream.Position;
            try
            {

                br.BaseStream.Seek(2, SeekOrigin.Begin); //tag
                ushort length = br.ReadUInt16();
                br.BaseStream.Seek(length + 6, SeekOrigin.Begin);
                ushort bcc = br.ReadUInt16();
                br.BaseStream.Seek(2, SeekOrigin.Begin); //tag

                return IsCheckSumValid(br, 0, length + 4, bcc);
            }
            finally
            {
                br.BaseStream.Seek(origPos, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Determines whether the checksum of a record data block is valid.
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="dataBlockBase">The data block.</param>
        /// <returns>true if valid checksum found</returns>
        protected bool IsRecordDataChecksumValid(EndianBinaryReader br, DataManagerDataBlockBase dataBlockBase)
        {
            long origPos = br.BaseStream.Position;
            try
            {
                br.BaseStream.Position = dataBlockBase.CRCStopPosition;
                ushort bcc = br.ReadUInt16();

                br.BaseStream.Position = dataBlockBase.CRCStartPosition;

                return IsCheckSumValid(br, dataBlockBase.CRCStartPosition, dataBlockBase.CRCStopPosition, bcc);
            }
            finally
            {
                br.BaseStream.Position = origPos;
            }
        }

        /// <summary>
        /// Exitses the record file.
        /// </summary>
        /// <param name="recordBegin">The record begin.</param>
        /// <param name="recordEnd">The record end.</param>
        /// <param name="searchBegin">The search begin.</param>
        /// <param name="searchEnd">The search end.</param>
        /// <returns><c>true</c> if the search period falls into the recorded period.</returns>
        protected bool ExitsRecordData(DateTime recordBegin, DateTime recordEnd, DateTime searchBegin, DateTime searchEnd)
        {
            /*
searchStart < v < searchEnd
-------------||----------||---------------
     0%          X%         100%

v1 true da innerhalb des Datenblocks
 |----|    |----|------|-?----|-------|---

v2 true da innerhalb des Datenblocks
 |-|   |?---|----|-----|------|----|----|--

v3 true da Datenblock innerhalb der Zeitraum
 |----|----|----|------|-------|-------|----

	Zeitpunkt eines	Datenblock liegt "irgendwo" im Zeitraum -> Datenblock zählt
            */

            if (searchBegin.Equals(DateTime.MinValue))
                return true;

            if (((searchBegin.CompareTo(searchEnd) <= 0) &&
                (recordEnd.CompareTo(recordBegin) >= 0)) &&
                (((searchEnd.CompareTo(recordEnd) <= 0) || (searchBegin.CompareTo(recordEnd) <= 0)) &&
                ((searchBegin.CompareTo(recordBegin) >= 0) || (searchEnd.CompareTo(recordBegin) >= 0))))
                return true;
            return false;
        }



        /// <summary>
        /// Determines whether [is recordtime valid] [the specified time].
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns><c>true</c> if the time is valid.</returns>
        protected bool IsRecordTimeValid(IComparable<DateTime> time)
        {
            return time.CompareTo(new DateTime(1984, 1, 1)) > 0 && time.CompareTo(DateTime.MinValue) != 0 && time.CompareTo(DateTime.MaxValue) != 0;
        }

        /// <summary>
        /// Determines whether the specified checksum is valid
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="startPos">checksum check start position</param>
        /// <param name="stopPos">checksum check stop position</param>
        /// <param name="bcc">The checksum.</param>
        /// <returns><c>true</c> if checksum is valid.</returns>
        protected bool IsCheckSumValid(EndianBinaryReader br, long startPos, long stopPos, ushort bcc)
        {
            if (br == null)
                throw new ArgumentException("IsCheckSumValid br is null!");
            if (stopPos < startPos || startPos < 0 || stopPos < 0 || stopPos - startPos > Int32.MaxValue)
                throw new ArgumentException("IsCheckSumValid Start and Stop position is invalid!");

            long origPos = br.BaseStream.Position;
            try
            {
                var bytes = br.ReadBytes((int)(stopPos - startPos));
                uint calculatedCrc = crc16Helper.ComputeChecksum(bytes);
                return calculatedCrc == bcc;
            }
            finally
            {
                br.BaseStream.Seek(origPos, SeekOrigin.Begin);
            }
        }

        #endregion
    }
}
