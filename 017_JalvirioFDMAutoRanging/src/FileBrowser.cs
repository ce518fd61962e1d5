using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    /// <summary>
    /// Browses directories of mass storage media for device records.
    /// </summary>
    internal class FileBrowser : IMassStorageBrowser
    {
        private readonly SynchronizationContext _synchronizationContext;

        private readonly IDatabaseService _databaseService;
        private readonly MassStorageFileBrowser _fileBrowser = new MassStorageFileBrowser();
        private readonly MassStorageEntryComparer _comparer = new MassStorageEntryComparer();
        private readonly EventLogger _logger = EventLogger.Instance;
        private volatile bool _isInProgress;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="databaseService"></param>
        internal FileBrowser(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
            _synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();

            _fileBrowser.OnBrowseCompleted += OnBrowseCompleted;
        }

        /// <summary>
        /// The caller will be informed if any device records are found in specific directory (typically used by own
        /// mass storage when connected).
        /// </summary>
        public event EventHandler<DeviceRecordInfoEventArgs> DeviceRecordInfoBrowsed;

        /// <summary>
        /// Returns true when file browsing is in progress else false.
        /// </summary>
        public bool IsInProgress { get { return _isInProgress; } }

        /// <summary>
        /// Begin browsing the specific directory (typically used by mass storage devices connected to PC).
        /// After browsing has completed the event DeviceRecordInfoBrowsed is raised.
        /// </summary>
        /// <param name="directory">base directory where to browse device records from.</param>
        public void BeginBrowse(string directory)
        {
            _fileBrowser.BeginBrowse(directory);
            _isInProgress = true;
        }

        ///<summary>
        /// This method can be used to determine whether there are records to browse or not.
        ///</summary>
        ///<param name="directory">base directory where to browse device records from.</param>
        public bool CanBrowse(string directory)
        {
            try
            {
                return _fileBrowser.CanBrowse(directory);
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
            return false;
        }
        #region private methods

        /// <summary>
        /// Event handler for the BrowseCompleted event.
        /// This method will raise the DeviceRecordInfoBrowsed event in the context
        /// of the creator.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnBrowseCompleted(object sender, MassStorageBrowseEventArgs args)
        {
            _isInProgress = false;

            if (DeviceRecordInfoBrowsed != null)
            {
                var recordInfoArgs = CreateDeviceRecordInfoArgs(args);
                _synchronizationContext.Post(delegate
                                                 {
                                                     var handler = DeviceRecordInfoBrowsed;
                                                     if (handler != null) handler(this, recordInfoArgs);
                                                 }, null);
            }
        }

        /// <summary>
        /// Convert mass storage browse event args into device record info event args.
        /// </summary>
        /// <param name="inputArgs"></param>
        /// <returns></returns>
        private DeviceRecordInfoEventArgs CreateDeviceRecordInfoArgs(MassStorageBrowseEventArgs inputArgs)
        {
            if(inputArgs == null || inputArgs.Result == null)
            {
                _logger.Error("FileBrowser.CreateDeviceRecordInfoArgs inputArgs== null || inputArgs.Result==null.");
                return new DeviceRecordInfoEventArgs(new List<IMassStorageEntry>(), string.Empty);
            }

            if(!_databaseService.IsDatabaseLayerAvailable)
            {
                _logger.Error("FileBrowser.CreateDeviceRecordInfoArgs Database not available.");
                var resultListIfDatabaseNotAvailable = new List<IMassStorageEntry>(0);
                return new DeviceRecordInfoEventArgs(resultListIfDatabaseNotAvailable, Resources.DataManagement.Resources.Str_DatabaseNotAvailable);
            }

            var browseMessage = new StringBuilder();
            if (inputArgs.Quality != DeviceRecordData.MassStorageQuality.Ok &&
                inputArgs.Quality != DeviceRecordData.MassStorageQuality.MassStorageEmpty &&
                inputArgs.Quality != DeviceRecordData.MassStorageQuality.MassStorageReadPartially &&
                inputArgs.Quality != DeviceRecordData.MassStorageQuality.MassStorageNotFound)
            {
                AppendBrowseMessage(inputArgs.ErrorFiles, inputArgs.ErrorText, browseMessage);
            }

            var result = new List<IMassStorageEntry>(inputArgs.Result.Count);

            foreach (var deviceRecord in inputArgs.Result)
            {
                var entry = new MassStorageEntry
                                {
                                    RecordFullFileNames =  deviceRecord.RecordFiles,
                                    StartTime =  deviceRecord.RecordBegin,
                                    StopTime = deviceRecord.RecordEnd,
                                    DeviceClient = deviceRecord.DeviceClient
                                };

                //check for device configuration
                var deviceConfiguration = deviceRecord.DeviceConfiguration;
                if(deviceConfiguration == null)
                {
                    _logger.Error("FileBrowser::CreateDeviceRecordInfoArg: No device configuration available.");
                    continue;
                }

                //check if it is a samples device and set the probenehmer's HumanReadableName if it is set.
                var probenehmerConfiguration = deviceRecord.DeviceConfiguration as ProbenehmerConfiguration;
                if(probenehmerConfiguration != null)
                {
                    entry.HumanReadableName = probenehmerConfiguration.HumanReadableName;
                }

                // create an instance of the client class. We use device constructor for is, because all pc device have a constructor with string serial number as first parameter. B59 does NOT have such a constructor
                IDeviceClient deviceClient = null;
                try
                {
                    deviceClient = (IDeviceClient)Activator.CreateInstance(deviceRecord.DeviceClient, deviceConfiguration.SerialNumber);
                }
                catch (TargetInvocationException){}
                catch (MethodAccessException){}
                catch (MemberAccessException){}
                catch (TypeLoadException){}
                catch (ArgumentException){}
                catch (NotSupportedException){}

                if(deviceClient == null)
                {
                    _logger.Error("FileBrowser::CreateDeviceRecordInfoArg: Unknown device type");
                    continue;
                }

                var lConfigInfo = new ConfigurationInfo
                                      {
                                          Tag = (deviceConfiguration.Tag ?? string.Empty),
                                          DataIntegrity = DataIntegrityType.MassStorageDerived,
                                          ConfigNumber = deviceConfiguration.Id
                                      };
                var lDeviceInfo = new DeviceInfo
                                      {
                                          Name = deviceConfiguration.Name,
                                          ProgramInformation = deviceConfiguration.ProgramInfo,
                                          DeviceType = DeviceTypeConversion.MapDeviceType(deviceClient.DeviceKey),
                                          Subtype = Conversion.MapDeviceSubtype(deviceConfiguration.SubType),
                                          SerialNumber = deviceConfiguration.SerialNumber ?? string.Empty,
                                          VersionNumber = deviceConfiguration.Version ?? string.Empty,
                                          ManufacturerIdent = deviceConfiguration.ManufacturerId,
                                          EnpVersion = deviceConfiguration.ENPVersion ?? string.Empty,
                                          OrderCode = deviceConfiguration.OrderCode ?? string.Empty,
                                          OrderIdent = deviceConfiguration.OrderIdent ?? string.Empty,
                                          Status = DeviceStatus.NotAvailable
                                      };
                ((IDisposable)deviceClient).Dispose();

                bool deviceAlreadyExists;
                IList<IDevice> existingDevices;
            
                try
                {
                    var lPeriod = new Period(entry.StartTime, entry.StopTime);
                    if(lPeriod.StartTime == lPeriod.StopTime) //In case this is a single device revision, we need to account for imprecision
                    {
                        lPeriod.StartTime = lPeriod.StartTime.AddMilliseconds(-10);
                        lPeriod.StopTime = lPeriod.StopTime.AddMilliseconds(10);
                    }
                    var deviceResults = _databaseService.StructuralDatabaseLayer.GetDevices(lDeviceInfo);
                    existingDevices = deviceResults.Results ?? new List<IDevice>();
                    deviceAlreadyExists = true;

                    if (existingDevices.Count == 0)
                    {
                        deviceAlreadyExists = false;
                    }

                }
                catch (DatabaseException e)
                {
                    _logger.Error(e);
                    break;
                }
                switch (deviceRecord.Quality)
                {
                    case DeviceRecordData.MassStorageQuality.Ok:
                        entry.Status = deviceAlreadyExists ? MassStorageStatus.ExistingDevice : MassStorageStatus.NewDevice; 
                        break;
                    case DeviceRecordData.MassStorageQuality.MassStorageReadPartially:
                    case DeviceRecordData.MassStorageQuality.MassStorageEmpty:
                        entry.Status = DetermineEmptyState(deviceRecord.RecordFiles, inputArgs.ErrorFiles, deviceAlreadyExists);
                        break;
                    case DeviceRecordData.MassStorageQuality.MassStorageNotFound:
                    default:
                        entry.Status = MassStorageStatus.DamagedMassStorage;
                        break;
                }

                entry.Tag = lConfigInfo.Tag;
                entry.SerialNumber = lDeviceInfo.SerialNumber;
                entry.Version = lDeviceInfo.VersionNumber;
                entry.DeviceType = lDeviceInfo.DeviceType;
                entry.SubDeviceType = lDeviceInfo.Subtype;
                entry.ProgramInformation = lDeviceInfo.ProgramInformation;
                entry.ExistingDevices = existingDevices;
                //when the device has no whitelist license we do not show the device.
                if (DeviceLicenseInfo.IsDeviceSupportedByWhitelist(lDeviceInfo.DeviceType, lDeviceInfo.ManufacturerIdent))
                {
                    result.Add(entry);
                }
                
            }

            //sort the list by comparer
            ArrayList.Adapter((IList)result).Sort(_comparer);
            return new DeviceRecordInfoEventArgs(result, browseMessage.ToString());
        }


        private static MassStorageStatus DetermineEmptyState(IEnumerable<string> currentRecords, List<string> errorRecords, bool isDuplicate)
        {
            var attachmentErroneous = true;
            foreach (var currentFile in currentRecords)
            {
                string fileName;
                try
                {
                    fileName = Path.GetFileName(currentFile);
                    if (!errorRecords.Contains(fileName))
                    {
                        attachmentErroneous = false;
                        break;
                    }
                }
                catch (ArgumentException)
                {
                    //analyzing a file that throws ArgumentException, nothing else should be done  
                }
            }

            // attachment is erroneous
            if (attachmentErroneous)
                return MassStorageStatus.DamagedMassStorage;

            // parts of the record are erroneous - report Duplicate state anyway
            if (isDuplicate)
            {
                return MassStorageStatus.ExistingDevice;
            }

            //it seems to be a new file with erroneous parts
            return MassStorageStatus.NewDevice;
        }

        /// <summary>
        /// Append the names of the erroneous files to the browse message, up to a length
        /// of about 400 characters.
        /// </summary>
        /// <param name="fileNames"></param>
        /// <param name="browserMessage"></param>
        /// <param name="browseMessage"></param>
        private static void AppendBrowseMessage(IList<string> fileNames, string browserMessage, StringBuilder browseMessage)
        {
            browseMessage.Append(browserMessage);

            for (var i = 0; i < fileNames.Count; i++)
            {
                if (i == 0)
                {
                    browseMessage.Append(" ").Append(Resources.DataManagement.Resources.Str_Files).Append('\n');
                }

                var fileName = fileNames[i];

                if (String.IsNullOrEmpty(fileName))
                    continue;

                if (browseMessage.Length > 400)
                {
                    if (!browseMessage.ToString().EndsWith("...", StringComparison.OrdinalIgnoreCase))
                    {
                        browseMessage.Append('\n').Append("...");
                    }

                    break;
                }

                browseMessage.Append(Path.GetFileName(fileName));
                if (i < fileNames.Count - 1)
                {
                    browseMessage.Append(", ");
                    browseMessage.Append('\n');
                }
            }
        }

        #endregion private methods

        class MassStorageEntryComparer : IComparer
        {

            #region IComparer Members

            public int Compare(object x, object y)
            {
                var xEntry = (IMassStorageEntry)x;
                var yEntry = (IMassStorageEntry)y;
                var startTimeResult = yEntry.StartTime.CompareTo(xEntry.StartTime);
                if (startTimeResult == 0)
                {
                    return yEntry.StopTime.CompareTo(xEntry.StopTime);
                }
                return startTimeResult;
            }

            #endregion
        }
    }
}
