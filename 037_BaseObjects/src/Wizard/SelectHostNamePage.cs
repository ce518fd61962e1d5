/*
 * Wizard page that reads host names from the selected import files in the background and settles
 * which host name the import will use, asking the user only when it cannot decide. Moving forward
 * into the page disables Next and Previous, hides the selection controls and starts
 * ReadHostNamesFromImportFiles with a progress callback and a cancellation token.
 * ReadHostNameProgress runs its callbacks on the UI thread and updates the progress bar. On
 * completion it either stores a name and clicks Next itself or fills the drop-down for the user.
 * Deactivate copies the resulting name into the shared ImportWizardState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Import;
using Jalvirio.Shared.Service;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
    [ToolboxItem(false)]
    // ReSharper disable once InconsistentNaming
    internal partial class SelectHostNamePage : UserControl, IWizardPage
    {
        /// <summary>
        /// Created empty and never filled, so this page adds no toolbar items.
        /// </summary>
        private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();
        /// <summary>
        /// Captured on every activation; the completion callback clicks it to advance
        /// automatically.
        /// </summary>
        private IDefaultButton _nextButton;
        private ReadHostNameProgress _readHostNameProgress;
        private CancellationTokenSource _cancellationTokenSource;

        private readonly ISettingsArchiveService _settingsArchiveService;
        private readonly ImportWizardState _wizardState;
        /// <summary>
        /// Backing field for ImportInProgress, which decides IsValid.
        /// </summary>
        private bool _importIsActive;
        /// <summary>
        /// Set by the completion callback when it picks a name by itself (possibly null).
        /// Deactivate reads it only when the list is empty and then resets it to null.
        /// </summary>
        private string _hostName;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectHostNamePage"/> class.
        /// </summary>
        public SelectHostNamePage(ImportWizardState wizardState)
        {
            InitializeComponent();
            _wizardState = wizardState;
            _settingsArchiveService = wizardState.SettingsArchiveService;
            _infoLabel.Text = Resources.SelectHostNamePage_ProgressInfo;
            _hostNameLabel.Text = Resources.SelectHostNamePage_Hostname;
            _selectHostNameLabel.Text = Resources.SelectHostNamePage_AskUserForHostname;
        }

        /// <summary>
        /// Occurs when the page state has changed.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// Gets the items for the toolbar.
        /// </summary>
        /// <value>
        /// The toolbar items.
        /// </value>
        public IToolBarItemCollection ToolBarItems
        {
            get { return _toolBarItems; }
        }

        /// <summary>
        /// Called when [activate].
        /// </summary>
        /// <param name="defaultButtons">The available default buttons.</param>
        /// <param name="forward">if set to <c>true</c> [forward].</param>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            _nextButton = defaultButtons.First(b => b.ButtonType == DefaultButtonType.Next);
            // Moving back onto the page does not reread the files and leaves the list as it was.
            if (forward)
            {
                FirePageStateChanged(false, false, true);
                // The order matters: hiding the selection controls also hides the info label, and
                // ImportInProgress = true shows it again. Swapping these two lines would leave the
                // info label hidden during the read.
                HostNameSelectionEnabled = false;
                ImportInProgress = true;
                _hostNameList.Items.Clear();
                _readHostNameProgress = new ReadHostNameProgress(this);
                _cancellationTokenSource = new CancellationTokenSource();

                // The result arrives through the callbacks of _readHostNameProgress, which may run
                // on another thread.
                _settingsArchiveService.ReadHostNamesFromImportFiles(_wizardState.FullFileNames, _readHostNameProgress, _cancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// This method will be called, if this page is left.
        /// </summary>
        public void Deactivate()
        {
            // Priority order: the selected list item, then the combo's value when nothing is
            // selected (for example text typed in DropDown style), then a name picked
            // automatically, and finally the combo's value.
            if (_hostNameList.Items.Count > 0)
            {
                if (_hostNameList.SelectedItem != null)
                {
                    _wizardState.HostName = _hostNameList.SelectedItem.DataValue as string;
                }
                else
                {
                    _wizardState.HostName = _hostNameList.Value as string;
                }
            }
            else if (!string.IsNullOrEmpty(_hostName))
            {
                _wizardState.HostName = _hostName;
            }
            else
            {
                // Reached after an automatic advance with a null name. The list was cleared on
                // activation, so the stored name is whatever the empty combo's Value yields as a
                // string.
                _wizardState.HostName = _hostNameList.Value as string;
            }
            _hostName = null;
        }

        /// <summary>
        /// Gets the header string.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public string HeaderString
        {
            get { return Resources.SelectHostNamePage_Title; }
        }

        /// <summary>
        /// Gets the visual control for the page.
        /// </summary>
        /// <value>
        /// The page visualization.
        /// </value>
        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            // The page is invalid only while the read is running, which is when CloseRequested
            // asks before closing.
            get { return !this.ImportInProgress; }
        }

        /// <summary>
        /// Closes the requested.
        /// </summary>
        /// <param name="isForced">if set to <c>true</c> [is forced].</param>
        /// <returns></returns>
        public bool CloseRequested(bool isForced)
        {
            if (!this.IsValid)
            {
                if (isForced)
                {
                    this.Cancel();
                }
                else
                {
                    var result = MessageBox.Show(
                        this,
                        Resources.Str_ImportInProgress,
                        Resources.Str_Import,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2);

                    // The default button is No, so pressing Enter keeps the read running and the
                    // close is refused.
                    if (result == DialogResult.No)
                    {
                        return false;
                    }
                    if (result == DialogResult.Yes)
                    {
                        // Cancel only signals the token; the read itself is not awaited here.
                        this.Cancel();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fires the page state changed event.
        /// </summary>
        /// <param name="allowNext">if set to <c>true</c> [allow next].</param>
        /// <param name="allowPrevious">if set to <c>true</c> [allow previous].</param>
        /// <param name="allowCancel">if set to <c>true</c> [allow cancel].</param>
        protected void FirePageStateChanged(bool allowNext, bool allowPrevious, bool allowCancel)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var ev = this.PageStateChanged;
            if (ev != null)
            {
                ev(this, new PageStateChangedEventArgs(allowNext, allowPrevious, allowCancel));
            }
        }

        private void HostNameListOnValueChanged(object sender, EventArgs e)
        {
            // This reads _infoLabel.Visible. OnCompleted hides the label through ImportInProgress
            // = false before refilling the list, so those list changes are ignored until selection
            // is enabled afterwards.
            if (this.HostNameSelectionEnabled)
            {
                // && binds tighter than ||, so Next is enabled when the selected item has a
                // non-empty value or the combo's value is a non-empty string.
                var nextButtonEnabled = _hostNameList.SelectedItem != null && !string.IsNullOrEmpty(_hostNameList.SelectedItem.DataValue as string)
                    || !string.IsNullOrEmpty(_hostNameList.Value as string);
                FirePageStateChanged(nextButtonEnabled, true, true);
            }
        }

        private bool ImportInProgress
        {
            get { return _importIsActive; }
            set
            {
                _importIsActive = value;
                _infoLabel.Visible = value;
            }
        }

        private bool HostNameSelectionEnabled
        {
            // This shares _infoLabel.Visible with ImportInProgress, so it reads true whenever the
            // info label is showing, including while the read is running.
            get { return _infoLabel.Visible; }
            set
            {
                _infoLabel.Visible = value;
                _hostNameLabel.Visible = value;
                _hostNameList.Visible = value;
            }
        }

        private void Cancel()
        {
            // Before the first forward activation no token source exists, and nothing happens.
            if (this._cancellationTokenSource != null)
            {
                this._cancellationTokenSource.Cancel();
            }
        }

        private class ReadHostNameProgress : IReadHostNamesProgress
        {
            private readonly SelectHostNamePage _hostNamePage;

            public ReadHostNameProgress(SelectHostNamePage hostNamePage)
            {
                _hostNamePage = hostNamePage;
            }

            public void OnCompleted(ReadHostNamesResult result)
            {
                // Every change to the page's controls below happens on the UI thread; the call is
                // re-invoked there and this one returns.
                if (_hostNamePage.InvokeRequired)
                {
                    _hostNamePage.Invoke((MethodInvoker)(() => OnCompleted(result)));
                    return;
                }

                _hostNamePage.ImportInProgress = false;
                // The files name no host, so the stored name is null and the page advances without
                // asking.
                if (result.HostNamesFromImportFiles.Count == 0)
                {
                    SetHostName(null);
                    GoToNextPage();
                    return;
                }

                // Collects the file host names that the database does not know. Example: files {A,
                // X} and database {A, B} give {X}.
                var hostNamesFromImportFilesNotExistingInDatabase = new List<string>();
                foreach (var hostName in result.HostNamesFromImportFiles)
                {
                    if (!result.HostNamesFromDatabase.Contains(hostName))
                    {
                        hostNamesFromImportFilesNotExistingInDatabase.Add(hostName);
                    }
                }
                // Every file host already exists in the database, so no choice is needed. Example:
                // files {A} and database {A, B} store null and advance.
                if (hostNamesFromImportFilesNotExistingInDatabase.Count == 0)
                {
                    SetHostName(null);
                    GoToNextPage();
                    return;
                }

                // Exactly one database host is used without asking, even when the files name
                // others. Example: files {X} and database {A} store "A".
                if (result.HostNamesFromDatabase.Count == 1)
                {
                    SetHostName(result.HostNamesFromDatabase[0]);
                    GoToNextPage();
                    return;
                }

                // With an empty database and the local automatic service installed, the current
                // machine's host name is used.
                if (result.HostNamesFromDatabase.Count == 0 && this.LocalAutomaticServiceExists)
                {
                    SetHostName(result.CurrentHostName);
                    GoToNextPage();
                    return;
                }

                // Otherwise the user chooses. DropDown style allows typing a name, and the list
                // holds the database hosts plus the current host when the local service exists and
                // the database lacks it.
                _hostNamePage._hostNameList.Items.Clear();
                _hostNamePage._hostNameList.DropDownStyle = DropDownStyle.DropDown;
                foreach (var hostname in result.HostNamesFromDatabase)
                {
                    _hostNamePage._hostNameList.Items.Add(hostname, hostname);
                }

                if (LocalAutomaticServiceExists)
                {
                    if (!result.HostNamesFromDatabase.Contains(result.CurrentHostName))
                    {
                        _hostNamePage._hostNameList.Items.Add(result.CurrentHostName, result.CurrentHostName);
                    }
                }
                _hostNamePage.HostNameSelectionEnabled = true;
                // With no candidates (empty database and no local service) the style is reset and
                // nothing is selected. Otherwise the first entry is preselected after selection
                // has been enabled.
                if (_hostNamePage._hostNameList.Items.Count == 0)
                {
                    _hostNamePage._hostNameList.DropDownStyle = DropDownStyle.Default;
                }
                else
                {
                    _hostNamePage._hostNameList.SelectedIndex = 0;
                }
            }

            public void OnProgress(byte progress)
            {
                // Same marshalling as OnCompleted; the byte is assigned to the progress bar as it
                // comes.
                if (_hostNamePage.InvokeRequired)
                {
                    _hostNamePage.Invoke((MethodInvoker)(() => OnProgress(progress)));
                    return;
                }

                _hostNamePage._progressBar.Value = progress;
            }

            private bool LocalAutomaticServiceExists
            {
                // Asks the Windows service controller on every access whether a service with the
                // branding's configured name exists.
                get { return WindowsServiceController.Instance.Exists(EH.Fdm.Common.Branding.Properties.Resources.AutomaticServiceName); }
            }

            private void SetHostName(string hostName)
            {
                _hostNamePage._hostName = hostName;
            }

            private void GoToNextPage()
            {
                // Clicking Next from code advances the wizard without user input; Deactivate then
                // copies _hostName into the wizard state.
                _hostNamePage._nextButton.OnButtonClick();
            }
        }
    }
}
