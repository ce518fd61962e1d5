/*
 * Runs an offline import of the selected mass storage entries through the device access service
 * and turns the outcome into one result message and state. Begin subscribes to the service's
 * progress and data block events, sets the aggregate state and starts a read tagged with a
 * per-instance GUID. Both handlers drop events that carry any other identifier. Each data block
 * folds its record state into the aggregate. The block that reports completion hands over the file
 * lists, errors and device information and calls AfterCompleted, which unsubscribes, builds the
 * message, may delete the source files, refreshes topology and templates and raises Completed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.DataManagement;

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard
{
    class ReadDataOfflineActivity : IActivity
    {
        /// <summary>
        /// Tags this activity's read request; OnImportProgress and OnDataBlockRead compare incoming
        /// events against it and ignore any that belong to other callers.
        /// </summary>
        private readonly Guid _userGuid = Guid.NewGuid();
        private readonly IDeviceAccessService _deviceAccessService;
        private readonly ITopologyService _topologyService;
        private readonly ITemplateService _templateService;

        private readonly ReadDataWizardState _readDataState;

        /// <summary>
        /// Aggregate outcome over all data blocks; Begin sets it to NoRecordFilesFound and
        /// OnDataBlockRead updates it under the rules described there.
        /// </summary>
        private RecordStateType _errorsOccuredDuringImport;
        /// <summary>
        /// These collections start empty. The completing event replaces them before AfterCompleted
        /// reads them, since OnDataBlockRead is the only caller of AfterCompleted.
        /// </summary>
        private StringCollection _damagedMassStorageFiles = new StringCollection();
        private StringCollection _emptyMassStorageFiles = new StringCollection();
        private StringCollection _errors = new StringCollection();
        /// <summary>
        /// Null until the completing event arrives. NoRightsToCreateADevice handles null, but
        /// ImportSuccededMessage iterates this list directly, so it expects the list to be set.
        /// </summary>
        private IList<ReadDataDeviceInformation> _deviceInformation;

        /// <summary>
        /// The empty delegates let these events be raised without a null check when no handler is
        /// attached.
        /// </summary>
        public event Action<ActivityProgressInfo> ProgressChanged = delegate {};
        public event Action<ActivityResultInfo> Completed = delegate {};
        public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert = delegate {};

        /// <summary>
        /// Keeps a reference to the shared wizard state. Selected entries, period and the delete
        /// flag are read only at Begin and at completion, so changes made earlier in the wizard
        /// take effect.
        /// </summary>
        public ReadDataOfflineActivity(ReadDataWizardState readDataState, IDeviceAccessService deviceAccessService,
                                       ITopologyService topologyService, ITemplateService templateService)
        {
            _readDataState = readDataState;
            _deviceAccessService = deviceAccessService;
            _topologyService = topologyService;
            _templateService = templateService;
        }

        /// <summary>
        /// Subscribes before starting the read so no event for this request is missed, and reports
        /// 0% first. Resetting the aggregate to NoRecordFilesFound lets the first data block set
        /// the initial outcome.
        /// </summary>
        public void Begin()
        {
            _deviceAccessService.DataBlockRead += OnDataBlockRead;
            _deviceAccessService.ImportProgress += OnImportProgress;

            ProgressChanged(new ActivityProgressInfo(0, Resources.Str_ReadingDataInfo, Resources.Str_Reading));

            _errorsOccuredDuringImport = RecordStateType.NoRecordFilesFound;

            _deviceAccessService.BeginReadFromMassStorage(_readDataState.SelectedMassStorageEntries,
                _readDataState.SelectedPeriod, _userGuid);
        }
        
        /// <summary>
        /// Only forwards the request for this GUID to the service. This method raises no event;
        /// result reporting happens only in AfterCompleted.
        /// </summary>
        public void Cancel()
        {
            _deviceAccessService.CancelReadFromMassStorage(_userGuid);
        }

        private void OnImportProgress(object sender, DeviceDataReadProgressEventArgs args)
        {
            if (args.UserIdentifier != _userGuid) return;

            // Math.Round(double) rounds midpoints to even, so 42.5 becomes 42 and 43.5 becomes 44,
            // before the value is cast to int.
            double progress = Math.Round(args.Progress);

            ProgressChanged(new ActivityProgressInfo((int) progress, Resources.Str_ReadingDataInfo, Resources.Str_Reading));
        }

        private void OnDataBlockRead(object sender, DeviceDataReadStateEventArgs args)
        {
            if (args.UserIdentifier != _userGuid) return;

            // A block replaces the NoRecordFilesFound seed, whatever its own state. After that,
            // only an Ok aggregate can change, and only to a non-Ok state, so the first failure
            // sticks: blocks Ok, DataIntegrityIssue, DatabaseError give DataIntegrityIssue. A
            // block that itself reports NoRecordFilesFound leaves the seed in place for the next
            // block to replace.
            if (_errorsOccuredDuringImport == RecordStateType.NoRecordFilesFound)
            {
                _errorsOccuredDuringImport = args.RecordState;
            }
            else
            {
                if (_errorsOccuredDuringImport == RecordStateType.Ok
                && args.RecordState != RecordStateType.Ok)
                {
                    _errorsOccuredDuringImport = args.RecordState;
                }
            }

            // Completion arrives on a data block, and that block's own state has already been
            // folded in above before the final lists are taken.
            if (args.ImportCompleted)
            {
                _damagedMassStorageFiles = args.DamagedMassStorageFiles;
                _emptyMassStorageFiles = args.EmptyMassStorageFiles;
                _errors = args.Errors;
                _deviceInformation = args.DeviceInformations;
                AfterCompleted();
            }
        }

        /// <summary>
        /// Unsubscribes first, so later events from the service no longer reach this activity once
        /// the result is being built.
        /// </summary>
        private void AfterCompleted()
        {
            _deviceAccessService.DataBlockRead -= OnDataBlockRead;
            _deviceAccessService.ImportProgress -= OnImportProgress;

            string resultMessage;
            var state = ActivityResultState.Success;

            // The state starts as Success, so only Ok with a successful delete and
            // NoRecordFilesFound end as Success; Canceled ends as Canceled, and every other path
            // sets Error.
            switch (_errorsOccuredDuringImport)
            {
                #region Success, Delete MSD Files No Success
                case RecordStateType.Ok:
                    // Files are deleted only when the aggregate is Ok. A failed delete turns the
                    // result into Error even though the import itself reported Ok.
                    if (DeleteMassStorageFiles())
                    {
                        resultMessage = ImportSuccededMessage;
                    }
                    else
                    {
                        resultMessage = Resources.Str_DeleteMassStorageNotSuccessful;
                        state = ActivityResultState.Error;
                    }
                    break;
                #endregion

                #region Empty files
                // A non-empty ErrorList takes precedence over the no-data text. In both branches
                // the names of empty files follow Str_Files, for example "a,\nb".
                case RecordStateType.NoRecordFilesFound:
                    string errorList = ErrorList;
                    string nameList = CreateMassStorageList(_emptyMassStorageFiles);
                    if (string.IsNullOrEmpty(errorList))
                    {
                        resultMessage = string.Format(CultureInfo.InvariantCulture, "{0}\n\n{1}",
                            ImportSuccededMessage, Resources.Str_CompletedSuccessNoData);
                    }
                    else
                    {
                        resultMessage = string.Format(CultureInfo.InvariantCulture, "{0}\n\n{1}",
                            ImportSuccededMessage, errorList);
                    }
                    // Appended even when the empty-file list is empty, which leaves a space and
                    // Str_Files with nothing after them.
                    resultMessage += string.Format(CultureInfo.InvariantCulture, " {0}{1}",
                        Resources.Str_Files, nameList);
                    break;
                #endregion

                #region Cancel
                case RecordStateType.Canceled:
                    resultMessage = Resources.Str_Canceled;
                    state = ActivityResultState.Canceled;
                    break;
                #endregion

                #region Bad Check Sum
                // Str_CompletedBadQuality receives the damaged files joined by
                // CreateMassStorageList.
                case RecordStateType.DataIntegrityIssue:
                    string badCheckSumNameList = CreateMassStorageList(_damagedMassStorageFiles);
                    resultMessage = string.Format(CultureInfo.InvariantCulture,
                        Resources.Str_CompletedBadQuality, badCheckSumNameList);
                    state = ActivityResultState.Error;
                    break;
                #endregion

                #region Bad File Content + No Access Rights + Database Error

                case RecordStateType.DatabaseError:

                    var databaseErrorList = CreateMassStorageList(_damagedMassStorageFiles);
                    // The same damaged-file list is worded as missing access rights if any device
                    // reports ErrorNoRightsToCreateNewDevice, and as a database error otherwise.
                    if (NoRightsToCreateADevice)
                    {
                        resultMessage = string.Format(CultureInfo.InvariantCulture,
                            Resources.Str_CompletedNoAccessRights, databaseErrorList);
                    }
                    else
                    {
                        resultMessage = string.Format(CultureInfo.InvariantCulture,
                            Resources.Str_CompletedDatabaseError, databaseErrorList);
                    }
                    state = ActivityResultState.Error;
                    break;



                #endregion

                #region Default

                // Covers every other record state: the newline-terminated errors come first,
                // followed by the formatted damaged-file list.
                default:
                    string fileList = CreateMassStorageList(_damagedMassStorageFiles);
                    resultMessage = ErrorList
                        + string.Format(CultureInfo.InvariantCulture, Resources.Str_CompletedErrors, fileList);
                    state = ActivityResultState.Error;
                    break;

                #endregion
            }

            // Both services are refreshed on every path, including cancel and error, before
            // Completed is raised.
            _topologyService.Refresh();
            _templateService.Refresh();

            Completed(new ActivityResultInfo(resultMessage, state));
        }

        /// <summary>
        /// Returns true without touching any file when the user chose to keep them. Otherwise it
        /// deletes every record file of every selected entry. The first exception of the four
        /// caught kinds stops the loop and returns false; files deleted before it stay deleted and
        /// the rest remain. Other exception types propagate. A file that no longer exists does not
        /// count as a failure, because File.Delete does not throw for it.
        /// </summary>
        private bool DeleteMassStorageFiles()
        {
            // user choosed not to delete file
            if (!_readDataState.DeleteFilesAfterImport) return true;

            try
            {
                foreach (IMassStorageEntry entry in _readDataState.SelectedMassStorageEntries)
                {
                    foreach (string fileName in entry.RecordFullFileNames)
                    {
                        File.Delete(fileName);
                    }
                }
                return true;
            }
            catch (ArgumentException) {}
            catch (IOException) {}
            catch (NotSupportedException) {}
            catch (UnauthorizedAccessException) {}

            return false;
        }

        /// <summary>
        /// build a string containing of all file which were specifed in the collection
        /// </summary>
        /// <param name="massStorageFiles"></param>
        /// <returns></returns>
        private static string CreateMassStorageList(StringCollection massStorageFiles)
        {
            // Puts ",\n" between items and none after the last: ["a","b","c"] gives "a,\nb,\nc",
            // and an empty collection gives "".
            StringBuilder listBuilder = new StringBuilder();
            for (int i = 0; i < massStorageFiles.Count; i++)
            {
                string massStorageFile = massStorageFiles[i];
                listBuilder.Append(massStorageFile);
                if (i + 1 < massStorageFiles.Count)
                {
                    listBuilder.Append(",\n");
                }
            }
            return listBuilder.ToString();
        }

        /// <summary>
        /// returns a string containing all detected errors seperated with a new line
        /// </summary>
        private string ErrorList
        {
            get
            {
                // Unlike CreateMassStorageList, every error gets a trailing newline: ["x","y"]
                // gives "x\ny\n". With no errors it returns the empty string that the
                // NoRecordFilesFound case tests for.
                if (_errors.Count == 0) return string.Empty;

                StringBuilder errorList = new StringBuilder();
                foreach (string error in _errors)
                {
                    errorList.Append(error);
                    errorList.Append("\n");
                }

                return errorList.ToString();
            }
        }

        /// <summary>
        /// True as soon as any device reports ErrorNoRightsToCreateNewDevice; a null or empty list
        /// gives false.
        /// </summary>
        private bool NoRightsToCreateADevice
        {
            get
            {
                if (_deviceInformation == null) return false;

                foreach (var device in _deviceInformation)
                {
                    if (device.DeviceStatus == CreateDeviceStatus.ErrorNoRightsToCreateNewDevice)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Counts devices with NewDeviceCreated that also have a plant node and joins their names
        /// with ", ". A count of one uses the singular text, more than one uses the plural, and
        /// none uses the existing-device text. For example, P1 and P2 give "P1, P2" in the plural
        /// text.
        /// </summary>
        private string ImportSuccededMessage
        {
            get
            {
                var createdNames = new StringBuilder();

                int amountOfCreatedDevices = 0;
                foreach (var device in _deviceInformation)
                {
                    if (device.DeviceStatus == CreateDeviceStatus.NewDeviceCreated
                        && device.DevicePlantNode != null)
                    {
                        if (amountOfCreatedDevices > 0)
                        {
                            createdNames.Append(", ");
                        }

                        createdNames.Append(device.DevicePlantNode.Name);

                        amountOfCreatedDevices++;
                    }
                }

                if (amountOfCreatedDevices == 1)
                {
                    return string.Format(CultureInfo.InvariantCulture,
                                         Resources.Str_CompletedSuccessNewDeviceCreated, createdNames);
                }
                if (amountOfCreatedDevices > 1)
                {
                    return string.Format(CultureInfo.InvariantCulture,
                                         Resources.Str_CompletedSuccessNewDevicesCreated, createdNames);
                }

                return Resources.Str_CompletedSuccessExistingDevice;
            }
        }
    }
}
