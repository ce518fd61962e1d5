/*
 * Runs the working step of a wizard that reads data from a device over an online connection.
 * Activate resolves a communication setting, either from the wizard state or from the selected
 * device's database record, and then starts device auto detection. When detection reports
 * settings, a new thread subscribes to the device access service's read events and starts the read
 * from device memory or from a memory card, then writes an audit trail entry. Progress events
 * update the status label and the progress bar. DataBlockRead folds each block's record state into
 * one result and, on completion, saves automatic job settings and calls ReadDataCompleted, which
 * either deletes the data on the device or shows the final status. Every read and delete handler
 * ignores events whose UserIdentifier is not the wizard's own, and _isBusy holds the wizard on
 * this page while a read or delete is running.
 */
namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;
    using Jalvirio.Fdm.Common.Interfaces.Wizard;
    using Jalvirio.Fdm.Common.SharedUserInterfaces;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
    using Jalvirio.Shared.Logging;

    /// <summary>
    /// The %working wizard page	
    /// </summary>
    internal partial class WorkingPage : UserControl, IWizardPage
    {
        #region Fields

        /// <summary>Central data provider</summary>
        private readonly ReadFromInterfaceWizardState _wizardState;

        /// <summary>The progress bar wrapper instance.</summary>
        private readonly ProgressBarWrapper _progressBarWrapper;

        /// <summary>The read back tool bar items.</summary>
        private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();

        /// <summary>The communication setting</summary>
        private IOnlineCommunicationSetting _communicationSetting;

        /// <summary>Indicates whether this page is busy or not.</summary>
        private bool _isBusy;

        /// <summary>The total amount of received bytes during transmission.</summary>
        private int _totalAmountOfReceivedBytes;

        /// <summary>Indicates whether errors has occurred during import.</summary>
        private RecordStateType _errorsOccuredDuringImport;

        /// <summary>The list of files</summary>
        private StringCollection _massStorageFiles = new StringCollection();

        /// <summary>The list of errors.</summary>
        private StringCollection _errors = new StringCollection();

        /// <summary>The device information.</summary>
        private IList<ReadDataDeviceInformation> _deviceInformation;

        /// <summary>The event logger</summary>
        protected readonly EventLogger Logger = EventLogger.Instance;

        /// <summary>Indicates whether the automatic device detection is running.</summary>
        private bool _deviceAutoDetectionIsActive;

        /// <summary>The cancel button.</summary>
        private IDefaultButton _cancelButton;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkingPage"/> class.
        /// </summary>
        /// <param name="wizardState">The wizard state.</param>
        public WorkingPage(ReadFromInterfaceWizardState wizardState)
        {
            // The designer code runs first so that m_progressBar, handed to the wrapper below,
            // already exists.
            this.InitializeComponent();

            this._wizardState = wizardState;
            // Every handler below drives the progress bar through this wrapper, switching between
            // marquee mode and a plain value.
            this._progressBarWrapper = new ProgressBarWrapper(this.m_progressBar);
        }

        #region Public Events

        /// <summary>
        /// Occurs when the page's state is changed.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Activates the page.	
        /// </summary>
        /// <param name="defaultButtons">The default buttons.</param>
        /// <param name="forward">Indicates whether the wizard's direction is forward or not.</param>
        /// <remarks>
        /// This method is called when the page is going to be shown.
        /// </remarks>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            // The button collection is required because the Cancel button is looked up in it.
            if (defaultButtons == null)
            {
                throw new ArgumentNullException("defaultButtons");
            }

            // get cancel button for show, next and back button is readonly
            foreach (IDefaultButton button in defaultButtons)
            {
                // Only the first Cancel button is kept. It is relabelled to Close once the read or
                // delete finishes. If the collection has no Cancel button, the field keeps
                // whatever an earlier activation stored.
                if (button.ButtonType == DefaultButtonType.Cancel)
                {
                    this._cancelButton = button;
                    break;
                }
            }

            // A reactivated page starts with detection marked inactive, so CloseRequested does not
            // cancel a detection that is no longer running.
            this._deviceAutoDetectionIsActive = false;

            // fix progressbar to normal state which will be changed when importing data
            this._progressBarWrapper.MarqueeModeEnabled = false;
            // The bar is reset because OnImportProgress and ReadDataCompleted set its value for
            // each run.
            this._progressBarWrapper.Value = 0;

            this.m_statusLabel.Text = Common.Resources.DataManagement.Resources.Str_ConnectToDevice;
            this.m_bytesReceivedLabel.Text = string.Empty;
            // OnImportProgress adds each event's AmountReceived to this total, so it must start
            // from zero on every activation.
            this._totalAmountOfReceivedBytes = 0;

            // This fills _communicationSetting, which the next check and every later device call
            // read.
            this.GetCommunicationSetting();

            // With no communication type nothing can be contacted. The page only shows a red
            // message, does not start detection and leaves the navigation buttons as they were.
            if (this._communicationSetting.CommunicationType == OnlineCommunicationType.None)
            {
                this.m_statusLabel.Text = Common.Resources.DataManagement.Resources.Str_NoCommunicationSettings;
                this.m_statusLabel.ForeColor = Color.Red;
            }
            else
            {
                // Detection finishes in OnDetectionFinished, which starts the actual read when a
                // device is found.
                this.StartDeviceAutoDetection();
            }
        }

        /// <summary>
        /// Deactivates the page.	
        /// </summary>
        /// <remarks>
        /// This method is called when the page is going to be hidden.
        /// </remarks>
        public void Deactivate()
        {
            // Only the read-related handlers are removed here. The detection and deletion handlers
            // remove themselves when their finished events arrive.
            this._wizardState.DeviceAccessService.DataBlockRead -= this.OnDataBlockRead;
            this._wizardState.DeviceAccessService.ImportProgress -= this.OnImportProgress;
            this._wizardState.DeviceAccessService.OnDeviceCommunicationChanged -= this.OnDeviceCommunicationChanged;
        }

        /// <summary>
        /// Checks the validity of the page.	
        /// </summary>
        /// <value><c>true</c> if everything is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get
            {
                // The page counts as valid only when neither a read nor a delete is running.
                // StartReadDataFromDevice and StartDeleteDataFromDevice set _isBusy, and
                // ReadDataCompleted and OnDeviceDataDeleted clear it.
                return !this._isBusy;
            }
        }

        /// <summary>
        /// Gets the header string.	
        /// </summary>
        /// <value>The header string.</value>
        public string HeaderString
        {
            get
            {
                // The header text is a fixed resource string that does not change during the read.
                return Common.Resources.DataManagement.Resources.Str_ReadOutDataOnline;
            }
        }

        /// <summary>
        /// Gets the page to be shown.	
        /// </summary>
        /// <value>The page.</value>
        public UserControl Page
        {
            get
            {
                // The page is its own control, so the wizard hosts this instance directly.
                return this;
            }
        }

        /// <summary>
        /// Gets the tool bar items.	
        /// </summary>
        /// <value>The tool bar items.</value>
        public IToolBarItemCollection ToolBarItems
        {
            get
            {
                // The collection is created empty with the field and is returned as is.
                return this._toolBarItems;
            }
        }

        /// <summary>
        /// Occurs when the page is going to be closed.	
        /// </summary>
        /// <param name="isForced">Indicates whether the closing is forced by the system.</param>
        /// <returns><c>true</c> when the closing should proceed; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// The called page should not set <see cref="WizardForm.Canceled"/> to true!
        /// </remarks>
        public bool CloseRequested(bool isForced)
        {
            // When nothing is running the close goes ahead at once, with no prompt and no
            // cancellation.
            if (this._isBusy)
            {
                // Yes is the default, so a forced close skips the dialog and goes straight to
                // cancelling.
                DialogResult result = DialogResult.Yes;

                if (isForced == false)
                {
                    // The second button, No, is the default, so pressing Enter keeps the import
                    // running.
                    result = MessageBox.Show(
                        this,
                        Common.Resources.DataManagement.Resources.Str_ImportInProgressMBox,
                        Common.Resources.DataManagement.Resources.Str_ReadDataOnlineInterface,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2);
                }

                // abort import
                if (result == DialogResult.No)
                {
                    // Returning false keeps the wizard on this page and leaves the running
                    // operation untouched.
                    return false;
                }

                if (result == DialogResult.Yes)
                {
                    // The flag decides what to cancel: the detection search if it is still
                    // running, otherwise the read identified by the wizard's UserIdentifier.
                    if (this._deviceAutoDetectionIsActive)
                    {
                        this._wizardState.DeviceAccessService.DeviceDetection.Cancel();
                        this._deviceAutoDetectionIsActive = false;
                    }
                    else
                    {
                        // ImportProgress is removed before the cancel request so no further
                        // progress updates reach the label. DataBlockRead stays subscribed here.
                        this._wizardState.DeviceAccessService.ImportProgress -= this.OnImportProgress;
                        this._wizardState.DeviceAccessService.CancelReadFromOnlineInterface(
                            this._wizardState.UserIdentifier);
                    }
                }
            }

            // In every path except the user answering No, the close is allowed.
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts the Device auto detection asynchronously.
        /// </summary>
        private void StartDeviceAutoDetection()
        {
            // All three buttons are disabled while searching. OnDetectionFinished enables them
            // again, or StartReadDataFromDevice takes over when a device is found.
            this.UpdateNavigationButtons(false, false, false);

            this.m_statusLabel.Text = Common.Resources.DataManagement.Resources.Str_SearchDevice;
            this.m_statusLabel.ForeColor = Color.Black;

            // CloseRequested checks this flag to cancel the detection instead of a read.
            this._deviceAutoDetectionIsActive = true;

            IDeviceDetection detectionService = this._wizardState.DeviceAccessService.DeviceDetection;
            // Both handlers are removed again in OnDetectionFinished, so each activation adds
            // exactly one subscription of each.
            detectionService.DetectionFinished += this.OnDetectionFinished;
            detectionService.Progress += this.OnDeviceDetectionProgress;

            // Detection has no known length, so the bar runs in marquee mode until
            // OnDetectionFinished turns it off.
            this._progressBarWrapper.MarqueeModeEnabled = true;
            // The call only starts the search. The result arrives through DetectionFinished with
            // the found settings.
            detectionService.BeginDeviceAutoDetection(this._communicationSetting);
        }

        /// <summary>
        /// Start reading the actual %device data from the selected communication channel.	
        /// </summary>
        private void StartReadDataFromDevice()
        {
            // Only Cancel stays enabled during the read, so the user can abort through
            // CloseRequested but cannot navigate.
            this.UpdateNavigationButtons(false, false, true);

            this.m_statusLabel.Text = Common.Resources.DataManagement.Resources.Str_Reading;
            this.m_statusLabel.ForeColor = Color.Black;
            // While busy, IsValid is false and CloseRequested asks before cancelling.
            this._isBusy = true;
            // The result must start at Ok, because OnDataBlockRead only replaces it while it is Ok
            // or MissingTimestamps. A state left over from an earlier run would otherwise stick.
            this._errorsOccuredDuringImport = RecordStateType.Ok;

            // The new thread copies the UI thread's cultures, so resource lookups made on it, such
            // as the audit trail text, match the language shown in the wizard.
            var thread = new Thread(this.ReadDataFromDeviceThread)
                             {
                                 CurrentCulture = CultureInfo.CurrentCulture,
                                 CurrentUICulture = CultureInfo.CurrentUICulture
                             };
            // The thread only subscribes and starts the read. Results come back through the
            // service's events rather than through this thread.
            thread.Start();
        }

        /// <summary>
        /// Reads the data from the %device in a thread.	
        /// </summary>
        private void ReadDataFromDeviceThread()
        {
            // The handlers are attached before either Begin call, so events raised as soon as the
            // read starts are not missed. ReadDataCompleted, Deactivate and CloseRequested remove
            // them again.
            this._wizardState.DeviceAccessService.DataBlockRead += this.OnDataBlockRead;
            this._wizardState.DeviceAccessService.ImportProgress += this.OnImportProgress;
            this._wizardState.DeviceAccessService.OnDeviceCommunicationChanged += this.OnDeviceCommunicationChanged;

            // A new identifier is created only when the wizard has none, and it is then reused for
            // later runs. Every read and delete handler compares against this value to ignore
            // events from other readers.
            if (this._wizardState.UserIdentifier.Equals(Guid.Empty))
            {
                this._wizardState.UserIdentifier = Guid.NewGuid();
            }

            // Device memory is the default when the wizard state has no memory source chosen.
            DeviceMemorySource deviceMemorySource = DeviceMemorySource.DeviceMemory;
            if (this._wizardState.DeviceMemorySource.HasValue)
            {
                deviceMemorySource = this._wizardState.DeviceMemorySource.Value;
            }

            // These options carry the wizard's choices for service mode, the name of a new device
            // and how to resolve a device that already exists.
            var readOutOptions = new ReadoutOptions
            {
                IsServiceFunctionalityActive = this._wizardState.ServiceFunctionActivated,
                NewDeviceName = this._wizardState.NewDeviceName,
                ResolveDuplicateDeviceConflict = this._wizardState.DuplicateDeviceBehavior,
                ExistingDeviceDatabaseId = this._wizardState.ExistingDeviceDatabaseId
            };

            // inform device access service about reading
            if (deviceMemorySource == DeviceMemorySource.MemoryCardInDevice)
            {
                // The memory card read also takes the file list selected earlier in the wizard.
                // The audit entry is written after the read has been started.
                this._wizardState.DeviceAccessService.BeginReadFromOnlineSdCard(
                    this._communicationSetting,
                    this._wizardState.SelectedMemoryCardFiles,
                    this._wizardState.UserIdentifier,
                    readOutOptions);

                // add audit trail entry
                this.WriteAuditTrailEvent(true);
            }
            else
            {
                // inform device access service about reading
                this._wizardState.DeviceAccessService.BeginReadFromOnlineInterface(
                    this._communicationSetting,
                    this._wizardState.UserIdentifier,
                    readOutOptions);

                // add audit trail entry
                this.WriteAuditTrailEvent(false);
            }
        }

        /// <summary>
        /// Starts deleting the data on the %device.	
        /// </summary>
        private void StartDeleteDataFromDevice()
        {
            // delete data on %device
            DeviceMemorySource deviceMemorySource = DeviceMemorySource.DeviceMemory;
            // The source is chosen the same way as in ReadDataFromDeviceThread: device memory
            // unless the wizard state names another.
            if (this._wizardState.DeviceMemorySource.HasValue)
            {
                deviceMemorySource = this._wizardState.DeviceMemorySource.Value;
            }

            // Data read from a memory card leaves nothing to delete on the device. The completion
            // handler is called directly with NoError and the wizard's own identifier, so the
            // status, Close label and buttons end up as after a real deletion.
            if (deviceMemorySource == DeviceMemorySource.MemoryCardInDevice)
            {
                // no data to be deleted on device
                this.OnDeviceDataDeleted(
                    this,
                    new DeviceDataDeletedEventArgs(
                        this._wizardState.UserIdentifier, DeviceDataDeletedErrorCode.NoError));

                // Returning here skips the busy flag and the subscription, since no deletion is
                // pending.
                return;
            }

            // Every button, including Cancel, is disabled during deletion. CloseRequested is not
            // offered a way to abort it.
            this.UpdateNavigationButtons(false, false, false);

            this.m_statusLabel.Text = Common.Resources.DataManagement.Resources.Str_DeleteDeviceData;
            this.m_statusLabel.ForeColor = Color.Black;
            // _isBusy stays set until OnDeviceDataDeleted receives the result for this identifier.
            this._isBusy = true;

            // The handler is attached before DeleteData is called so the completion cannot be
            // missed. The handler removes itself when it runs.
            this._wizardState.DeviceAccessService.DeviceDataDeleted += this.OnDeviceDataDeleted;
            this._wizardState.DeviceAccessService.DeleteData(
                this._communicationSetting, this._wizardState.UserIdentifier);
        }

        /// <summary>
        /// Gets the communication setting of the selected entity or use the explicitly specified online communication setting. 
        /// </summary>
        private void GetCommunicationSetting()
        {
            // The database is consulted only for a selected device when no explicit setting was
            // given. Otherwise the wizard state's setting is used unchanged.
            if (this._wizardState.IsDeviceSelected && this._wizardState.OnlineCommunicationSetting == null)
            {
                IPlantNode node = this._wizardState.SelectedNode;

                try
                {
                    // Retrieve the good Communication Setting
                    if (this._wizardState.DatabaseService.IsDatabaseLayerAvailable)
                    {
                        DatabaseResult<IDevice> getDeviceResult =
                            this._wizardState.DatabaseService.StructuralDatabaseLayer.GetDevice(
                                node.DeviceOrConfigurationId);
                        // The device's stored setting is taken from the lookup result by its
                        // Result property.
                        this._communicationSetting = getDeviceResult.Result.CommunicationSetting;
                    }
                    else
                    {
                        this._communicationSetting = new OnlineCommunicationSetting();
                    }
                }
                catch (DatabaseException ex)
                {
                    // A database failure is shown to the user and replaced by a new setting, so
                    // Activate can go on. Other exception types are not caught here.
                    ExceptionDialog.Show(this, ex);
                    this._communicationSetting = new OnlineCommunicationSetting();
                }
            }
            else
            {
                // An explicitly given online setting takes priority over any stored device
                // setting, and so does the case where no device is selected.
                this._communicationSetting = this._wizardState.OnlineCommunicationSetting;
            }
        }

        /// <summary>
        /// Reads the data read completed again in main thread
        /// </summary>
        private void ReadDataCompleted()
        {
            // The read is over, so the busy flag and both read event handlers are cleared first.
            // OnDeviceCommunicationChanged stays attached until it fires or Deactivate runs.
            this._isBusy = false;
            this._wizardState.DeviceAccessService.DataBlockRead -= this.OnDataBlockRead;
            this._wizardState.DeviceAccessService.ImportProgress -= this.OnImportProgress;

            // The switch uses the state that OnDataBlockRead kept across all blocks. Ok,
            // MissingTimestamps and DataIntegrityIssue may lead to deleting the device data. The
            // other outcomes only show a status.
            switch (this._errorsOccuredDuringImport)
            {
                // Missing timestamps count as a usable read. The data is deleted from the device
                // unless service functionality is on; in service mode the success text is shown
                // without consulting ErrorList.
                case RecordStateType.MissingTimestamps:
                    // try to delete data on %device
                    this._progressBarWrapper.Value = this._progressBarWrapper.Maximum;

                    // With service functionality active, the device data is left in place and the
                    // page finishes here.
                    if (!this._wizardState.ServiceFunctionActivated)
                    {
                        this.StartDeleteDataFromDevice();
                    }
                    else
                    {
                        this.m_statusLabel.Text = this.ImportSuccededMessage;
                        this.m_statusLabel.ForeColor = Color.Green;
                        this.UpdateNavigationButtons(false, false, true);
                    }

                    break;
                // A Complete result never deletes device data. It shows the collected errors if
                // there are any and the success text otherwise.
                case RecordStateType.Complete:
                    this._progressBarWrapper.Value = this._progressBarWrapper.Maximum;
                    this.m_statusLabel.ForeColor = Color.Green;
                    string errorMessageForMTError = this.ErrorList;
                    this.m_statusLabel.Text = string.IsNullOrEmpty(errorMessageForMTError)
                                                  ? this.ImportSuccededMessage
                                                  : errorMessageForMTError;
                    this.UpdateNavigationButtons(false, false, true);

                    break;
                // For Ok the bar is filled before the delete starts, so it reads full while
                // OnDeviceDataDeleted runs.
                case RecordStateType.Ok:
                    this._progressBarWrapper.Value = this._progressBarWrapper.Maximum;

                    // try to delete data on %device
                    if (!this._wizardState.ServiceFunctionActivated)
                    {
                        this.StartDeleteDataFromDevice();
                    }
                    else
                    {
                        this.m_statusLabel.ForeColor = Color.Green;
                        string errorMessage = this.ErrorList;
                        this.m_statusLabel.Text = string.IsNullOrEmpty(errorMessage)
                                                      ? this.ImportSuccededMessage
                                                      : errorMessage;
                        this.UpdateNavigationButtons(false, false, true);
                    }

                    break;
                // A cancelled read leaves the progress bar where it stopped and keeps the device
                // data.
                case RecordStateType.Canceled:
                    this.m_statusLabel.Text = Common.Resources.DataManagement.Resources.Str_Canceled;
                    this.m_statusLabel.ForeColor = Color.Orange;
                    this.UpdateNavigationButtons(false, false, true);
                    break;
                // Outside service mode the deletion still runs, and OnDeviceDataDeleted then
                // reports the problem in red. In service mode the damaged file list is shown here
                // instead.
                case RecordStateType.DataIntegrityIssue:
                    if (!this._wizardState.ServiceFunctionActivated)
                    {
                        this.StartDeleteDataFromDevice();
                    }
                    else
                    {
                        this._progressBarWrapper.Value = this._progressBarWrapper.Maximum;
                        this.m_statusLabel.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            Common.Resources.DataManagement.Resources.Str_CompletedBadQuality,
                            this.MassStorageList);

                        this.m_statusLabel.ForeColor = Color.Red;
                        this.UpdateNavigationButtons(false, false, true);
                    }

                    break;
                // A database error resets the bar to its minimum and keeps the data on the device.
                case RecordStateType.DatabaseError:
                    this._progressBarWrapper.Value = this._progressBarWrapper.Minimum;
                    // The no-rights text is chosen when any device information reports that
                    // creating a new device was refused.
                    if (this.NoRightsToCreateADevice)
                    {
                        this.m_statusLabel.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            Common.Resources.DataManagement.Resources.Str_CompletedNoAccessRights,
                            this.MassStorageList);
                    }
                    else
                    {
                        this.m_statusLabel.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            Common.Resources.DataManagement.Resources.Str_CompletedDatabaseError,
                            this.MassStorageList);
                    }

                    this.m_statusLabel.ForeColor = Color.Red;

                    // do not delete data on %device in case of error
                    this.UpdateNavigationButtons(false, false, true);

                    break;
                // Any other state counts as a failed read. The data on the device is kept and the
                // text is built from the errors and damaged files.
                default:
                    this._progressBarWrapper.Value = this._progressBarWrapper.Minimum;

                    if (this._massStorageFiles.Count > 0)
                    {
                        // Every ErrorList entry ends with a newline, so the damaged files text
                        // starts on its own line after the errors.
                        this.m_statusLabel.Text = this.ErrorList
                                                  + string.Format(
                                                      CultureInfo.InvariantCulture,
                                                      Common.Resources.DataManagement.Resources.Str_CompletedErrors,
                                                      this.MassStorageList);
                    }
                    else
                    {
                        // Without damaged files, the error list is shown if it has entries and a
                        // generic failure text if it is empty.
                        string message = this.ErrorList;
                        this.m_statusLabel.Text = string.IsNullOrEmpty(message)
                            ? Common.Resources.DataManagement.Resources.Str_CompletedErrorsWithoutFiles
                            : message;
                        
                    }

                    this.m_statusLabel.ForeColor = Color.Red;
                    
                    // do not delete data on %device in case of error
                    this.UpdateNavigationButtons(false, false, true);
                    break;
            }

            // The read is finished, so the Cancel button now acts as Close. The field is null when
            // Activate found no Cancel button.
            if (this._cancelButton != null)
            {
                this._cancelButton.Text = Common.Resources.SharedUserInterface.Resources.Str_Close;
            }

            // Both services are refreshed in every case, including when a deletion has just been
            // started.
            this._wizardState.TopologyService.Refresh();
            this._wizardState.TemplateService.Refresh();
        }

        /// <summary>
        /// Writes the audit trail event.
        /// </summary>
        /// <param name="fromSdCard">if set to <c>true</c> [from SD card].</param>
        private void WriteAuditTrailEvent(bool fromSdCard)
        {
            // The name defaults to empty. DeviceTag takes precedence over the selected node, and
            // only the node branch supplies a device id to attach the event to.
            string name = string.Empty;
            long? attachedTo = null;

            if (this._wizardState.DeviceTag != null)
            {
                name = this._wizardState.DeviceTag;
            }
            else if (this._wizardState.SelectedNode != null)
            {
                name = this._wizardState.SelectedNode.Name;
                attachedTo = this._wizardState.SelectedNode.DeviceOrConfigurationId;
            }

            // The communication setting is placed in the event text through its string form,
            // formatted with the invariant culture.
            string eventData = string.Format(
                CultureInfo.InvariantCulture,
                Common.Resources.AuditTrail.Resources.Event_ReadoutOnline2,
                name,
                this._communicationSetting);

            // The event type follows the read source. In both branches the event is tied to a
            // device only when a selected node supplied its id.
            if (fromSdCard)
            {
                if (attachedTo.HasValue)
                {
                    this._wizardState.AuditTrailService.CreateAuditTrailEventForDevice(
                        AuditTrailEventType.ReadoutFromMemoryCard, eventData, attachedTo.Value);
                }
                else
                {
                    this._wizardState.AuditTrailService.CreateAuditTrailEvent(
                        AuditTrailEventType.ReadoutFromMemoryCard, eventData);
                }
            }
            else
            {
                if (attachedTo.HasValue)
                {
                    this._wizardState.AuditTrailService.CreateAuditTrailEventForDevice(
                        AuditTrailEventType.ReadoutOnline, eventData, attachedTo.Value);
                }
                else
                {
                    this._wizardState.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.ReadoutOnline, eventData);
                }
            }
        }

        /// <summary>
        /// Updates the navigation buttons.	
        /// </summary>
        /// <param name="enableNext">if set to <c>true</c> next button will be enabled.</param>
        /// <param name="enablePrevious">if set to <c>true</c> back button will be enabled.</param>
        /// <param name="enableCancel">if set to <c>true</c> cancel button will be enabled.</param>
        private void UpdateNavigationButtons(bool enableNext, bool enablePrevious, bool enableCancel)
        {
            // The event is raised only when someone is subscribed. Its arguments are, in order,
            // whether Next, Back and Cancel are enabled.
            if (this.PageStateChanged != null)
            {
                this.PageStateChanged(this, new PageStateChangedEventArgs(enableNext, enablePrevious, enableCancel));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the mass storage files in comma separated form
        /// </summary>
        private string MassStorageList
        {
            get
            {
                // The files are joined with a comma and a line break between them and nothing
                // after the last one; for example "a" and "b" give "a,\nb". An empty collection
                // gives an empty string.
                var sb = new StringBuilder();

                for (int i = 0; i < this._massStorageFiles.Count; i++)
                {
                    string fileName = this._massStorageFiles[i];
                    sb.Append(fileName);
                    if (i + 1 < this._massStorageFiles.Count)
                    {
                        sb.Append(",\n");
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Gets the error list of errors
        /// </summary>
        private string ErrorList
        {
            get
            {
                // An empty string means there are no errors, and callers use that to choose the
                // success message instead.
                if (this._errors.Count == 0)
                {
                    return string.Empty;
                }

                var sb = new StringBuilder();

                // Each error is followed by a newline, including the last; for example "x" and "y"
                // give "x\ny\n".
                foreach (string error in this._errors)
                {
                    sb.Append(error);
                    sb.Append("\n");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the no rights to create a device error occurred.
        /// </summary>
        private bool NoRightsToCreateADevice
        {
            get
            {
                // Before a completed read has supplied device information, there is nothing to
                // check and the answer is false.
                if (this._deviceInformation == null)
                {
                    return false;
                }

                // The scan stops at the first device reporting that it had no rights to create a
                // new device.
                foreach (ReadDataDeviceInformation deviceInfo in this._deviceInformation)
                {
                    // Device status = no rights to create a new device in project
                    if (deviceInfo.DeviceStatus == CreateDeviceStatus.ErrorNoRightsToCreateNewDevice)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the import success message.
        /// </summary>
        /// <value>The import success message.</value>
        private string ImportSuccededMessage
        {
            get
            {
                // This relies on _deviceInformation having been set by the completing
                // DataBlockRead event. Only newly created devices that have a plant node are
                // counted, and their names are joined with ", ".
                var sb = new StringBuilder();
                int counter = 0;

                foreach (ReadDataDeviceInformation deviceInformation in this._deviceInformation)
                {
                    if (deviceInformation.DeviceStatus == CreateDeviceStatus.NewDeviceCreated
                        && deviceInformation.DevicePlantNode != null)
                    {
                        if (counter > 0)
                        {
                            sb.Append(", ");
                        }

                        sb.Append(deviceInformation.DevicePlantNode.Name);

                        counter++;
                    }
                }

                // Exactly one new device uses the singular text, for example "Pump1". Several use
                // the plural text, for example "Pump1, Pump2". None falls back to the existing
                // device text.
                if (counter == 1)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Common.Resources.DataManagement.Resources.Str_CompletedSuccessNewDeviceCreated,
                        sb);
                }

                if (counter > 1)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        Common.Resources.DataManagement.Resources.Str_CompletedSuccessNewDevicesCreated,
                        sb);
                }

                return Common.Resources.DataManagement.Resources.Str_CompletedSuccessExistingDevice;
            }
        }

        /// <summary>
        /// Gets the import different messages.
        /// </summary>
        /// <value>The import different messages.</value>
        private string ImportBadQualityMessage
        {
            get
            {
                // OnDeviceDataDeleted shows this fixed resource text when a failed import has no
                // error entries.
                return Common.Resources.AuditTrail.Resources.Event_ReadoutOnline_DeviceError;
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Occurs when the %device detection progress is changed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
        private void OnDeviceDetectionProgress(object sender, ProgressEventArgs args)
        {
            // A null information text is shown as an empty label rather than being passed on as
            // null.
            this.m_statusLabel.Text = args.InformationText ?? string.Empty;
            // Each detection progress event passes a step of 10 and an empty message to the
            // wrapper's marquee counter.
            this._progressBarWrapper.UpdateMarqueCounter(10, string.Empty);
        }

        /// <summary>
        /// Event which is triggered on progress events from the DeviceAccessService.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The <see cref="DeviceDataReadProgressEventArgs"/> instance containing the event data.</param>
        private void OnImportProgress(object sender, DeviceDataReadProgressEventArgs args)
        {
            // Progress from reads started under another identifier is ignored.
            if (args.UserIdentifier != this._wizardState.UserIdentifier)
            {
                return;
            }

            // Only the file part of the path is shown; for example a path ending in "\log1.bin"
            // shows "log1.bin".
            if (!string.IsNullOrEmpty(args.FileName))
            {
                string fileName = Path.GetFileName(args.FileName);
                this.m_statusLabel.Text = string.Format(
                    CultureInfo.InvariantCulture,
                    Common.Resources.DataManagement.Resources.Str_ReadingFile,
                    fileName);
            }
            else if (!args.ReceivingDataFromDevice && args.Progress < 100
                     && args.ErrorStatus == ReadProgressErrorStatus.None)
            {
                // The storing text appears only while no data is coming in, progress is below 100
                // and no error is reported. Otherwise the label keeps its previous text.
                this.m_statusLabel.Text =
                    Common.Resources.DataManagement.Resources.Str_StoringInDatabase;
            }

            // update progress bar
            this._progressBarWrapper.Value = (int)Math.Round(args.Progress);

            // Any received bytes switch the bar to marquee mode with a byte counter. An event
            // without received bytes switches it back to plain progress.
            if (args.AmountReceived > 0)
            {
                this._progressBarWrapper.MarqueeModeEnabled = true;
                string message;

                // When the total is unknown, the bytes are summed across events and the counter
                // advances by 0.1 each time, with the running sum as the message.
                if (args.TotalAmount <= 0)
                {
                    this._totalAmountOfReceivedBytes += args.AmountReceived;
                    message = string.Format(
                        CultureInfo.CurrentUICulture,
                        Common.Resources.DataManagement.Resources.Str_AmountReceived,
                        this._totalAmountOfReceivedBytes);

                    this._progressBarWrapper.UpdateMarqueCounter(0.1f, message);
                }
                else
                {
                    // normally no received progress is better then this wrong calculation
                    if (this._totalAmountOfReceivedBytes < args.TotalAmount)
                    {
                        this._totalAmountOfReceivedBytes += args.AmountReceived;
                    }
                    else
                    {
                        this._totalAmountOfReceivedBytes = args.AmountReceived;
                    }

                    // update progress bar counter
                    double total = args.TotalAmount;
                    // The division is done in double because total is a double, and
                    // Convert.ToInt32 rounds to the nearest integer; for example 250 of 1000 gives
                    // 25 and 1100 of 1000 gives 110.
                    int progress =
                        Convert.ToInt32(
                            (this._totalAmountOfReceivedBytes / total) * 100, CultureInfo.InvariantCulture);
                    // The message shows either that percentage or the raw received and total byte
                    // counts, as the event's IsPercentValue flag selects.
                    if (args.IsPercentValue)
                    {
                        message = string.Format(
                            CultureInfo.CurrentUICulture,
                            Common.Resources.DataManagement.Resources.Str_TotalAmountReceivedPercent,
                            progress);
                    }
                    else
                    {
                        message = string.Format(
                            CultureInfo.CurrentUICulture,
                            Common.Resources.DataManagement.Resources.Str_TotalAmountReceived,
                            this._totalAmountOfReceivedBytes,
                            args.TotalAmount);
                    }

                    this._progressBarWrapper.UpdateMarqueCounter(progress, message);
                }
            }
            else
            {
                this._progressBarWrapper.MarqueeModeEnabled = false;
            }
        }

        /// <summary>
        /// Occurs when a data block is read.	
        /// </summary>
        /// <remarks>
        /// The calling order of events is: file read start, several DataBlockRead, file read end/save (started and finished).
        /// </remarks>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The <see cref="DeviceDataReadStateEventArgs" /> instance containing the event data.</param>
        private void OnDataBlockRead(object sender, DeviceDataReadStateEventArgs args)
        {
            // Blocks from reads started under another identifier are ignored.
            if (args.UserIdentifier != this._wizardState.UserIdentifier)
            {
                return;
            }

            // store the recordstate first recordstate which is not of normal type
            // if setting read state to 'NORMAL' the last file also sets state to 'NORMAL' and 
            // this leads to behaviour that when one file has timestamp errors, after that
            // reset to normal occurs again
            // only reset to normal is reset from another state allowed
            if (this._errorsOccuredDuringImport == RecordStateType.Ok)
            {
                // For example, the sequence Ok, DataIntegrityIssue, Ok ends as DataIntegrityIssue,
                // while MissingTimestamps followed by Ok ends as Ok.
                this._errorsOccuredDuringImport = args.RecordState;
            }
            else if (this._errorsOccuredDuringImport == RecordStateType.MissingTimestamps
                     && args.RecordState != RecordStateType.MissingTimestamps)
            {
                this._errorsOccuredDuringImport = args.RecordState;
            }

            // On completion the order matters. SaveAutomaticSettings reads the state merged above
            // to skip cancelled reads, and ReadDataCompleted reads the three fields assigned just
            // before it.
            if (args.ImportCompleted)
            {
                // update repeated transactions
                IDeviceDataHistoryManager deviceHistory = this._wizardState.DeviceAccessService.DeviceDataHistoryManager;
                // The service's history manager is updated from the completing event's data.
                deviceHistory.UpdateDeviceDataHistory(args);

                this.SaveAutomaticSettings(args.Device);

                // These fields now refer to the collections carried by the event.
                // OnDeviceDataDeleted later adds its error message to the same _errors collection.
                this._massStorageFiles = args.DamagedMassStorageFiles;
                this._errors = args.Errors;
                this._deviceInformation = args.DeviceInformations;

                this.ReadDataCompleted(); 
            }
        }

        /// <summary>
        /// Event which is triggered on <see cref="Jalvirio.Fdm.Common.Interfaces.DeviceAccessService.IDeviceAccessService.OnDeviceCommunicationChanged"/>
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The <see cref="DeviceCommunicationChangedEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnDeviceCommunicationChanged(object sender, DeviceCommunicationChangedEventArgs e)
        {
            // Events without a device, its setting or the changed settings are ignored. Returning
            // here happens before the try block, so the handler stays subscribed for a later
            // event. The Synchronized attribute makes each call hold a lock on this instance, so
            // overlapping raises run one after another.
            if (e.Device == null || e.Device.CommunicationSetting == null || e.ChangedSettings == null)
            {
                return;
            }

            try
            {
                AutomaticEntityHelper automaticEntityHelper = AutomaticEntityHelper.Instance;
                // When externally triggered conflicts exist for the device, they are shown instead
                // of saving, except when the new type is HttpClient. In that case the changed
                // settings are written to the device record.
                if (automaticEntityHelper.ExistsExternTriggeredConflicts(e.Device, this._wizardState.DatabaseService) &&
                    e.ChangedSettings.CommunicationType != OnlineCommunicationType.HttpClient)
                {
                    automaticEntityHelper.ShowExternTriggeredConflicts(e.Device, this._wizardState.DatabaseService);
                }
                else
                {
                    e.Device.CommunicationSetting = e.ChangedSettings;

                    this._wizardState.DatabaseService.StructuralDatabaseLayer.UpdateDevice(e.Device);
                }
            }
            finally
            {
                // The handler removes itself after its first full run, whether the update
                // succeeded, showed conflicts or threw.
                this._wizardState.DeviceAccessService.OnDeviceCommunicationChanged -= this.OnDeviceCommunicationChanged;
            }
        }

        /// <summary>
        /// Called when the automatic %device detection is finished.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The <see cref="SerialDeviceAutoDetectionEventArgs"/> instance containing the event data.</param>
        private void OnDetectionFinished(object sender, SerialDeviceAutoDetectionEventArgs args)
        {
            // The flag is cleared first so CloseRequested no longer tries to cancel a finished
            // detection.
            this._deviceAutoDetectionIsActive = false;

            IDeviceDetection detectionService = this._wizardState.DeviceAccessService.DeviceDetection;
            // Both detection handlers are removed so the next activation's subscription does not
            // add a second copy.
            detectionService.DetectionFinished -= this.OnDetectionFinished;
            detectionService.Progress -= this.OnDeviceDetectionProgress;

            this._progressBarWrapper.MarqueeModeEnabled = false;
            // The bar is returned to its minimum in marquee-off mode before the read or the error
            // message takes over.
            this._progressBarWrapper.Value = this._progressBarWrapper.Minimum;

            // Only the first found setting is used, and it replaces the resolved one. The early
            // return leaves the buttons as StartReadDataFromDevice set them.
            if (args.State == DeviceDetectionState.Finished && args.Settings.Count > 0)
            {
                this._communicationSetting = args.Settings[0];
                this.m_statusLabel.Text = string.Empty;
                this.StartReadDataFromDevice();
                return;
            }
            else if (args.State == DeviceDetectionState.LicenseViolation)
            {
                // A license violation and any other outcome both end in a red message and no read.
                this.m_statusLabel.Text =
                    Common.Resources.DataManagement.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBox;
                this.m_statusLabel.ForeColor = Color.Red;
            }
            else
            {
                this.m_statusLabel.Text =
                    Common.Resources.DataManagement.Resources.Str_DeviceNotFound;
                this.m_statusLabel.ForeColor = Color.Red;
            }

            // After a failed detection, Back and Cancel are enabled so the user can change the
            // earlier choices or leave.
            this.UpdateNavigationButtons(false, true, true);
        }

        /// <summary>
        /// Occurs when the device data has been deleted from %device.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The <see cref="DeviceDataDeletedEventArgs"/> instance containing the event data.</param>
        private void OnDeviceDataDeleted(object sender, DeviceDataDeletedEventArgs args)
        {
            // Results for another identifier are ignored. The direct call from
            // StartDeleteDataFromDevice passes the wizard's own identifier, so it always gets
            // through.
            if (this._wizardState.UserIdentifier != args.UserIdentifier)
            {
                return;
            }

            // Deletion is over, so IsValid becomes true again and the handler removes itself
            // below.
            this._isBusy = false;

            this._wizardState.DeviceAccessService.DeviceDataDeleted -= this.OnDeviceDataDeleted;

            // For any result other than Aborted, a delete error message is added to the error list
            // so the status text can show it.
            if (args.Result != DeviceDataDeletedErrorCode.Aborted)
            {
                if (!string.IsNullOrEmpty(args.ErrorMessage))
                {
                    this._errors.Add(args.ErrorMessage);
                }

                switch (this._errorsOccuredDuringImport)
                {
                    // Ok and MissingTimestamps count as success: the text is green and shows
                    // either the collected errors or the success message.
                    case RecordStateType.MissingTimestamps:
                    case RecordStateType.Ok:
                        this.m_statusLabel.ForeColor = Color.Green;
                        this.m_statusLabel.Text = string.IsNullOrEmpty(this.ErrorList)
                            ? this.ImportSuccededMessage
                            : this.ErrorList;

                        break;
                    // Every other state, DataIntegrityIssue included, is shown in red. The text is
                    // built from the errors and damaged files, or the fixed quality text when
                    // there are no errors, and a failure event is written to the audit trail.
                    default:
                        if (!string.IsNullOrEmpty(this.ErrorList))
                        {
                            this.m_statusLabel.Text = this.ErrorList;
                            if (this._massStorageFiles.Count > 0)
                            {
                                this.m_statusLabel.Text += "\n" + this.MassStorageList;
                            }
                        }
                        else
                        {
                            this.m_statusLabel.Text = this.ImportBadQualityMessage;
                        }

                        this.m_statusLabel.ForeColor = Color.Red;
                        string attachedString = " ";
                        if (this._massStorageFiles.Count > 0)
                        {
                            // The audit entry gets the folder of the first damaged file, for
                            // example "C:\dump" for "C:\dump\f1.dat", or a single space when there
                            // are no damaged files.
                            attachedString = Path.GetDirectoryName(this._massStorageFiles[0]);
                        }

                        this._wizardState.AuditTrailService.CreateAuditTrailEvent(
                            AuditTrailEventType.ReadParametersFailed,
                            attachedString);

                        break;
                }

            }
            else
            {
                // aborted
                this.m_statusLabel.Text = string.IsNullOrEmpty(args.ErrorMessage)
                    ? Common.Resources.DataManagement.Resources.Str_DeleteNotSuccessful
                    : args.ErrorMessage;
                this.m_statusLabel.ForeColor = Color.Red;
            }

            // As after a read, Cancel is relabelled to Close when a Cancel button was found on
            // activation.
            if (this._cancelButton != null)
            {
                this._cancelButton.Text = Common.Resources.SharedUserInterface.Resources.Str_Close;
            }

            // Only the topology is refreshed here. ReadDataCompleted also refreshes the templates.
            this._wizardState.TopologyService.Refresh();
            // Only Cancel, now labelled Close, stays enabled.
            this.UpdateNavigationButtons(false, false, true);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Save automatic settings
        /// </summary>
        /// <param name="device">The device.</param>
        private void SaveAutomaticSettings(IDevice device)
        {
            // Job settings are saved only for repeated readouts, and never for a cancelled read.
            if (!this._wizardState.IsReadoutRepeated)
            {
                return;
            }

            if (this._errorsOccuredDuringImport == RecordStateType.Canceled)
            {
                return;
            }

            if (device == null)
            {
                // A missing device is logged and nothing is saved, since both jobs are tied to the
                // device.
                this.Logger.Error(
                    "WorkingPage.SaveAutomaticSettings Error. Cannot save automatic settings because device == null.");
                return;
            }

            // The read job and the time sync job are checked independently, so either one, both or
            // neither may be saved.
            if (this._wizardState.IsReadOutDirty)
            {
                long jobId;
                long triggerId;
                // The job's Activ flag lets IsSavingAllowed skip creating a job that is switched
                // off.
                if (this.IsSavingAllowed<AutomaticReadJob>(device, this._wizardState.ReadOutJobSettings.Activ, out jobId, out triggerId))
                {
                    this.SaveReadOutJobSettings(device, jobId, triggerId);
                }
            }

            if (this._wizardState.IsTimeSyncDirty)
            {
                long jobId;
                long triggerId;
                if (this.IsSavingAllowed<AutomaticTimeSynchronizeJob>(device, this._wizardState.SyncTimeJobSettings.Activ, out jobId, out triggerId))
                {
                    this.SaveTimeSyncJobSettings(device, jobId, triggerId);
                }
            }
        }

        /// <summary>
        /// Decides whether to write a job of type T and returns the ids of any existing job for
        /// this computer and device, or -1 for each when there is none.
        /// </summary>
        private bool IsSavingAllowed<T>(IDevice device, bool activ, out long jobId, out long triggerId) where T : IAutomaticJob
        {
            if (ExistsJobForHostAndDevice<T>(device, out jobId, out triggerId))
            {
                // The warning text is the read-out one for AutomaticReadJob and the time sync one
                // for any other job type.
                string text = (typeof(T) == typeof(AutomaticReadJob))
                                  ? Common.Resources.Automatic.Resources.StrOverrideExistingReadOutJob
                                  : Common.Resources.Automatic.Resources.StrOverrideExistingTimeSyncJob;

                DialogResult result = MessageBox.Show(
                    this, 
                    text,
                    Common.Resources.Automatic.Resources.StrJobAlreadyExists,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2);

                // The user must confirm overwriting an existing job, and No is the default button.
                return (result == DialogResult.Yes);
            }

            // jobId is -1 here when no job was found. A new job is then saved only if it is
            // active; for example, an inactive job gives false and an active one gives true.
            if (((jobId < 0) && (!activ)))
            {
                // do not save a deactivated job which does not exist
                return false;
            }

            return true;
        }

        private bool ExistsJobForHostAndDevice<T>(IDevice device, out long jobId, out long triggerId) where T : IAutomaticJob
        {
            // The lookup is limited to jobs of type T on this computer, identified by
            // Environment.MachineName, for the given device.
            List<T> jobs = this._wizardState.DatabaseService.AutomaticDatabaseLayer.GetAutomaticJobsByHostAndDevice<T>(Environment.MachineName, device);
            // Only the first returned job is considered. A null or empty result gives -1.
            jobId = (jobs != null && jobs.Count > 0) ? jobs[0].Id : -1;
            // The check on jobId ensures jobs[0] is read only when a job was found. A job without
            // a trigger gives -1 for the trigger id.
            triggerId = (jobId >= 0 && jobs[0].Trigger != null) ? jobs[0].Trigger.Id : -1;
            return jobId >= 0;
        }

        private void SaveReadOutJobSettings(IDevice device, long jobId, long triggerId)
        {
            try
            {
                // Missing settings are logged as fatal and nothing is saved.
                if (this._wizardState.ReadOutJobSettings == null)
                {
                    this.Logger.Fatal("WorkingPage.SaveReadOutJobSettings. InvalidArguments!");
                    return;
                }

                // The device and the ids from ExistsJobForHostAndDevice are written into the
                // wizard's settings object before saving, with -1 when no job exists.
                this._wizardState.ReadOutJobSettings.Device = device;
                this._wizardState.ReadOutJobSettings.Trigger.Id = triggerId;
                this._wizardState.ReadOutJobSettings.Id = jobId;

                IAutomaticDatabaseLayer databaseLayer = this._wizardState.DatabaseService.AutomaticDatabaseLayer;
                // The layer takes a list, so the single job is wrapped in a one-element list.
                databaseLayer.InsertOrUpdateAutomaticJobs(new List<IAutomaticJob> { this._wizardState.ReadOutJobSettings });

                IAuditTrailService auditTrailService = this._wizardState.AuditTrailService;
                // The audit entry is written only when an audit trail service is available.
                if (auditTrailService != null)
                {
                    auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticReadJobSave);
                }
            }
            catch (Exception ex)
            {
                // Any exception in this block is logged and not rethrown, so the wizard carries on
                // with the rest of the completion.
                this.Logger.Error(ex, "WorkingPage.SaveReadOutJobSettings General Error.");
            }
        }

        private void SaveTimeSyncJobSettings(IDevice device, long jobId, long triggerId)
        {
            try
            {
                // This mirrors the read-out save, using the time sync settings and their own audit
                // event type.
                if (this._wizardState.SyncTimeJobSettings == null)
                {
                    this.Logger.Fatal("WorkingPage.SaveTimeSyncJobSettings. InvalidArguments!");
                    return;
                }

                // As in the read-out save, the device and ids found for the existing time sync job
                // are written into the settings object before saving.
                this._wizardState.SyncTimeJobSettings.Device = device;
                this._wizardState.SyncTimeJobSettings.Trigger.Id = triggerId;
                this._wizardState.SyncTimeJobSettings.Id = jobId;

                IAutomaticDatabaseLayer databaseLayer = this._wizardState.DatabaseService.AutomaticDatabaseLayer;
                // The single job is wrapped in a one-element list for the layer's insert-or-update
                // call.
                databaseLayer.InsertOrUpdateAutomaticJobs(new List<IAutomaticJob> { this._wizardState.SyncTimeJobSettings });

                IAuditTrailService auditTrailService = this._wizardState.AuditTrailService;
                if (auditTrailService != null)
                {
                    // The real-time job audit event is written only when an audit trail service is
                    // available.
                    auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticRealTimeJobSave);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, matching the read-out save.
                this.Logger.Error(ex, "WorkingPage.SaveTimeSyncJobSettings General Error.");
            }
        }

        #endregion
    }
}
