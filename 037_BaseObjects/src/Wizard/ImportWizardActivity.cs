using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using DataManagementResources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;
using ImportResources = Jalvirio.Fdm.Common.Resources.Import.Resources;

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
    /// <summary>
    /// The implementation of the IActivity interface. Provides the business logic.
    /// </summary>
    internal class ImportWizardActivity : IActivity, IDisposable
    {
        /// <summary>
        /// A Guid that identifies an import process. 
        /// The ReciverProgramm will copy this Guid and might return it in some events. 
        /// This helps by indentidying the caused events in the client while multiple clients can use the receiver at the same time.
        /// </summary>
        private readonly Guid m_userGuid = Guid.NewGuid();

        /// <summary>
        /// The state of this wizard as an input argument in its constructor.
        /// </summary>
        private readonly ImportWizardState m_wizardState;

        /// <summary>
        /// The file name of the file that is tried to import.
        /// </summary>
        private string m_fileName;

        /// <summary>
        /// The errors that accrued during import.
        /// </summary>
        private StringCollection m_errors = new StringCollection();

        /// <summary>
        /// The list of all damaged smf files.
        /// </summary>
        private StringCollection _damagedMassStorageFiles = new StringCollection() ;

        /// <summary>
        /// A list of files that contain no data.
        /// </summary>
        private StringCollection _emptyMassStorgeFiles = new StringCollection();
    
        /// <summary>
        /// It is used to post data in the GUI-Thread.
        /// </summary>
        private WindowsFormsSynchronizationContext m_syncContext;

        /// <summary>
        /// The state of the last imported data block.
        /// </summary>
        private RecordStateType m_errorsOccuredDuringImport;

        /// <summary>
        /// A list with infomation about imported devices.
        /// </summary>
        private IList<ReadDataDeviceInformation> m_deviceInformation;

        /// <summary>
        /// Creates the activity for the given wizard state.
        /// </summary>
        /// <param name="importState">The state of the import wizard.</param>
        public ImportWizardActivity(ImportWizardState importState)
        {
            m_wizardState = importState;
        }

        #region IActivity Members

        /// <summary>
        /// The event that will be fired if the progress of the activity has changed.
        /// </summary>
        public event Action<ActivityProgressInfo> ProgressChanged = delegate { };

        /// <summary>
        /// The event that will be fired if the activity was completed.
        /// </summary>
        public event Action<ActivityResultInfo> Completed = delegate { };

        /// <summary>
        /// This event is never raised in this activity.
        /// </summary>
        public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert = delegate { };

        /// <summary>
        /// Start the activity. Started like a Thread
        /// </summary>
        public void Begin()
        {
            m_wizardState.OptionService.AddToImportFileHistory(m_wizardState.FullFileNames.First());
            m_wizardState.OptionService.Save();

            m_wizardState.ArchivService.ProgressInfo += OnProgress;
            m_wizardState.ArchivService.ActionComplete += OnComplete;
            m_wizardState.ArchivService.ActionFailed += OnFailed;

            m_fileName = Path.GetFileName(m_wizardState.FullFileNames.First());

            ProgressChanged(new ActivityProgressInfo(0,
                                                string.Format(CultureInfo.InvariantCulture, 
                                                              ImportResources.Str_Importing,
                                                              m_fileName),
                                                ImportResources.Str_ImportingData));

            m_syncContext = new WindowsFormsSynchronizationContext();

            switch (m_wizardState.FileType)
            {
                case FileFormatType.Binary:
                    ImportFromBinary();
                    break;
                case FileFormatType.Excel2003:
                    ImportFromXls();
                    break;
                case FileFormatType.CSV:
                    ImportFromCsv();
                    break;
                case FileFormatType.Rsd:
                    ImportFromRsd();
                    break;
            }
        }

        /// <summary>
        /// Cancel the activity.
        /// </summary>
        public void Cancel()
        {
            if (m_wizardState.FileType == FileFormatType.Rsd)
            {
                m_wizardState.DeviceAccessService.BeginCancelImportFromReadWin(m_wizardState.FullFileNames.First(), m_userGuid);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the synchronization context.
        /// </summary>
        /// <param name="disposing">True if called from Dispose.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && m_syncContext != null)
            {
                m_syncContext.Dispose();
            }
        }

        /// <summary>
        /// Releases the used resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Event handlers for archiv service

        /// <summary>
        /// The actualy used archiv service fired a progress report event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">Information of the current progress.</param>
        private void OnProgress(object sender, ArchivingProgressEventArgs args)
        {
            m_syncContext.Post(ReportProgressCallback, new ActivityProgressInfo(args.Progress,
                                                                                 string.Format(CultureInfo.InvariantCulture, 
                                                                                               ImportResources.Str_Importing,
                                                                                               m_fileName),
                                                                                 ImportResources.Str_ImportingData));
        }

        /// <summary>
        /// The actualy used archiv service fired a failed event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">EmptyEventArgs. Not used here.</param>
        private void OnFailed(object sender, EventArgs args)
        {
            m_wizardState.ArchivService.ProgressInfo -= OnProgress;
            m_wizardState.ArchivService.ActionComplete -= OnComplete;
            m_wizardState.ArchivService.ActionFailed -= OnFailed;

            m_syncContext.Post(ReportFailedCallback, new ActivityResultInfo(ImportResources.Str_CompletedErrors, 
                                                                            ActivityResultState.Error));
        }

        /// <summary>
        /// The actualy used archiv service fired a complete event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The result state and result information of the import.</param>
        private void OnComplete(object sender, ArchivingCompleteEventArgs args)
        {
            m_wizardState.ArchivService.ProgressInfo -= OnProgress;
            m_wizardState.ArchivService.ActionComplete -= OnComplete;
            m_wizardState.ArchivService.ActionFailed -= OnFailed;

            string resultInfo = ImportResources.Str_CompletedSuccess;
            if (args.ResultState.Equals(ActivityResultState.Success))
            {
                resultInfo = ImportResources.Str_CompletedSuccess;
            }
            else if (args.ResultState.Equals(ActivityResultState.Warning))
            {
                resultInfo = (args.ResultInfo == ResultInfo.FileIncomplete) ? ImportResources.Str_CompletedWarningFileIncomplete : ImportResources.Str_CompletedWarnings;
            }
            else if (args.ResultState.Equals(ActivityResultState.Error))
            {
                resultInfo = ImportResources.Str_CompletedErrors;
            }

            if (args.ResultInfo.Equals(ResultInfo.ErrorInvalidVersionNumber))
            {
                resultInfo = ImportResources.Str_CompletedErrorInvalidVersionNumber;
            }
            else if (args.ResultInfo.Equals(ResultInfo.Res_E_NoDataAvailable))
            {
                resultInfo = ImportResources.Str_NoDataImported;
            }
            else if (args.ResultInfo.Equals(ResultInfo.Res_W_ImportLicenseError))
            {
                resultInfo = ImportResources.Str_ImportLicenseError;
            }
            else if (args.ResultInfo.Equals(ResultInfo.DeviceNotSupported))
            {
                resultInfo = ImportResources.Str_DeviceNotSupported;
            }
            m_syncContext.Post(ReportCompletedCallback, new ActivityResultInfo(resultInfo, args.ResultState));
        }
        #endregion

        /// <summary>
        /// Import from a binary file.
        /// </summary>
        private void ImportFromBinary()
        {
            m_wizardState.ArchivService.ImportFromBinaryAsynchronous(m_wizardState.FullFileNames.First());
        }

        /// <summary>
        /// Import from an xls file
        /// </summary>
        private void ImportFromXls()
        {
            m_wizardState.ArchivService.ImportFromXlsAsynchronous(m_wizardState.SelectedNode, m_wizardState.FullFileNames.First());
        }

        /// <summary>
        /// Import from a Csv file
        /// </summary>
        private void ImportFromCsv()
        {
            m_wizardState.ArchivService.ImportFromCsvAsynchronous(m_wizardState.SelectedNode, m_wizardState.FullFileNames.First());
        }

        /// <summary>
        /// Import from a rsd file.
        /// Import stands for transferring all data blocks from rsd into smf and merging all smf files into a database.
        /// </summary>
        private void ImportFromRsd()
        {
            m_wizardState.DeviceAccessService.DataBlockRead += OnDataBlockRead;
            m_wizardState.DeviceAccessService.ImportProgress += OnImportProgress;
            ProgressChanged(new ActivityProgressInfo(0, DataManagementResources.Str_ReadingDataInfo, DataManagementResources.Str_Reading));
            m_errorsOccuredDuringImport = RecordStateType.Warnings;
            m_wizardState.DeviceAccessService.BeginImportFromReadWin(m_wizardState.FullFileNames.First(), m_userGuid);
        }

        /// <summary>
        /// Will be called after the rsd file was transferred into a smd file and merged into one or more databases.
        /// </summary>
        private void AfterCompleted()
        {
            m_wizardState.DeviceAccessService.DataBlockRead -= OnDataBlockRead;
            m_wizardState.DeviceAccessService.ImportProgress -= OnImportProgress;
            string resultInfo;
            var resultState = ActivityResultState.Success;
            switch (m_errorsOccuredDuringImport)
            {
                case RecordStateType.Ok:
                    resultInfo = ImportSuccededMessage;
                    break;
                case RecordStateType.Warnings:
                    string noDataFileList = CreateMassStorageList(_emptyMassStorgeFiles);

                    if (string.IsNullOrEmpty(this.ErrorList))
                    {
                        resultInfo = ImportSuccededMessage + "\n\n" + DataManagementResources.Str_CompletedSuccessNoData;
                    }
                    else
                    {
                        resultInfo = ImportSuccededMessage + "\n\n" + ErrorList;
                    }

                    resultInfo += " " + DataManagementResources.Str_Files + noDataFileList;
                    break;
                case RecordStateType.Canceled:
                    resultInfo = DataManagementResources.Str_Canceled;
                    resultState = ActivityResultState.Warning;
                    break;
                case RecordStateType.BadRecordPeriod:
                    string smfList = CreateMassStorageList(_damagedMassStorageFiles);
                    resultInfo = string.Format(CultureInfo.InvariantCulture, DataManagementResources.Str_CompletedBadQuality, smfList);
                    resultState = ActivityResultState.Error;
                    break;
                case RecordStateType.DatabaseError:
                    string smfErrorList = CreateMassStorageList(_damagedMassStorageFiles);

                    if (NoRightsToCreateADevice)
                    {
                        resultInfo = string.Format(CultureInfo.InvariantCulture, DataManagementResources.Str_CompletedNoAccessRights, smfErrorList);
                    }
                    else
                    {
                        resultInfo = string.Format(CultureInfo.InvariantCulture, DataManagementResources.Str_CompletedDatabaseError, smfErrorList);
                    }

                    resultState = ActivityResultState.Error;
                    break;
                default:
                    string massStorageList = CreateMassStorageList(_damagedMassStorageFiles);
                    resultInfo = ErrorList + string.Format(CultureInfo.InvariantCulture, DataManagementResources.Str_CompletedErrors, massStorageList);
                    resultState = ActivityResultState.Error;
                    break;
            }

            m_wizardState.TopologyService.Refresh();

            Completed(new ActivityResultInfo(resultInfo, resultState));
        }

        /// <summary>
        /// Are there imported devices created? Or was it not possible with the current database access rights?
        /// </summary>
        private bool NoRightsToCreateADevice
        {
            get
            {
                if (m_deviceInformation == null)
                {
                    return false;
                }

                foreach (var infoEntry in m_deviceInformation)
                {
                    if (infoEntry.DeviceStatus == CreateDeviceStatus.ErrorNoRightsToCreateNewDevice)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Combine a list of all damaged smf files.
        /// </summary>
        /// <param name="massStorageFiles">All damaged smf files.</param>
        /// <returns>The list as readable string.</returns>
        private static string CreateMassStorageList(StringCollection massStorageFiles)
        {
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < massStorageFiles.Count; i++)
            {
                string file = massStorageFiles[i];
                result.Append(file);

                if (i + 1 < massStorageFiles.Count)
                {
                    result.Append(",\n");
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Combine all errors that accrued into one string.
        /// </summary>
        private string ErrorList
        {
            get
            {
                if (m_errors.Count == 0)
                {
                    return string.Empty;
                }

                StringBuilder result = new StringBuilder();

                foreach (string currentError in m_errors)
                {
                    result.Append(currentError);
                    result.Append("\n");
                }

                return result.ToString();
            }
        }

        /// <summary>
        /// Prepare the message if the file was imported with success.
        /// </summary>
        private string ImportSuccededMessage
        {
            get
            {
                var result = new StringBuilder();

                int newDevices = 0;
                foreach (var infoEntry in m_deviceInformation)
                {
                    if (infoEntry.DeviceStatus == CreateDeviceStatus.Created && infoEntry.DevicePlantNode != null)
                    {
                        if (newDevices > 0)
                        {
                            result.Append(", ");
                        }

                        result.Append(infoEntry.DevicePlantNode.Name);
                        newDevices++;
                    }
                }

                if (newDevices == 1)
                {
                    return string.Format(CultureInfo.InvariantCulture, DataManagementResources.Str_CompletedSuccessNewDeviceCreated, result);
                }

                if (newDevices > 1)
                {
                    return string.Format(CultureInfo.InvariantCulture, DataManagementResources.Str_CompletedSuccessNewDevicesCreated, result);
                }

                return DataManagementResources.Str_CompletedSuccessExistingDevice;
            }
        }

        /// <summary>
        /// Calls the Completed event from within the GUI thread.
        /// </summary>
        /// <param name="resultInfo">ActivityResultInfo</param>
        private void ReportFailedCallback(object resultInfo)
        {
            Completed(resultInfo as ActivityResultInfo);
        }

        /// <summary>
        /// Calls the ProgressChanged event from within the GUI thread.
        /// </summary>
        /// <param name="progressInfo">ActivityProgressInfo</param>
        private void ReportProgressCallback(object progressInfo)
        {
            ProgressChanged(progressInfo as ActivityProgressInfo);
        }

        /// <summary>
        /// Calls the Completed event from within the GUI thread.
        /// </summary>
        /// <param name="resultInfo">ActivityResultInfo</param>
        private void ReportCompletedCallback(object resultInfo)
        {
            Completed(resultInfo as ActivityResultInfo);
        }

        /// <summary>
        /// The event fired at the visual device access service when new progress report are comming in. 
        /// </summary>
        /// <param name="sender">The pointer of the sender.</param>
        /// <param name="args">The changed state.</param>
        private void OnImportProgress(object sender, DeviceDataReadProgressEventArgs args)
        {
            if (args.UserIdentifier != m_userGuid)
            {
                return;
            }

            ProgressChanged(new ActivityProgressInfo((int)Math.Round(args.Progress), DataManagementResources.Str_ReadingDataInfo, DataManagementResources.Str_Reading));
        }

        /// <summary>
        /// The event fired at the visual device access service when new data blocks were read. 
        /// </summary>
        /// <param name="sender">The pointer of the sender.</param>
        /// <param name="args">The changed state.</param>
        private void OnDataBlockRead(object sender, DeviceDataReadStateEventArgs args)
        {
            if (args.UserIdentifier != m_userGuid)
            {
                return;
            }
            
            if (m_errorsOccuredDuringImport == RecordStateType.Warnings)
            {
                m_errorsOccuredDuringImport = args.RecordState; 
            } 
            else if (m_errorsOccuredDuringImport == RecordStateType.Ok && args.RecordState != RecordStateType.Ok) 
            {
                m_errorsOccuredDuringImport = args.RecordState;
            }

            if(args.ImportCompleted)
            {
                _damagedMassStorageFiles = args.DamagedMassStorageFiles;
                _emptyMassStorgeFiles    = args.EmptyMassStorageFiles;
                m_errors                 = args.Errors;
                m_deviceInformation      = args.DeviceInformations;
                AfterCompleted();
            }
        }
    }
}
