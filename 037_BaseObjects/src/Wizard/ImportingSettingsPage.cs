/*
 * Runs a settings import as soon as this wizard page is shown, reports its progress, and then
 * lists the results in a tree. Activate saves the first chosen file to the import history and
 * starts the archive service's import. It passes in a nested progress reporter and a cancellation
 * token. The reporter's callbacks move onto the UI thread with Invoke before they touch any
 * control. On completion the reporter fills the tree grouped by outcome and category, clears the
 * in-progress flag and relabels the Cancel button. While that flag is set, IsValid is false and
 * CloseRequested either cancels the import or asks the user first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Import;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
    [System.ComponentModel.ToolboxItem(false)]
    internal class ImportingSettingsPage : UserControl, IWizardPage
    {
        #region Fields...

        /// <summary>
        /// Shared wizard state, which supplies the file names, the fallback host name, the option
        /// service and the archive service.
        /// </summary>
        private readonly ImportWizardState _wizardState;
        private readonly ISettingsArchiveService _settingsArchiveService;
        private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();

        /// <summary>
        /// Set in Activate and cleared only in OnCompleted. IsValid reads it, so it decides whether
        /// closing the page needs confirmation.
        /// </summary>
        private bool _importInProgress;
        private ProgressReporter _progressReporter;
        /// <summary>
        /// A new source is made on each activation. It stays null until the first Activate, which
        /// is why Cancel checks it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Kept from Activate so that OnCompleted can rename the button once the import has
        /// finished.
        /// </summary>
        private IDefaultButton _cancelButton;

        private System.ComponentModel.IContainer components;
        private Label m_InfoLabel;
        private TableLayoutPanel _tableLayoutPanel;
        private Infragistics.Win.UltraWinProgressBar.UltraProgressBar _progressBar;
        private Infragistics.Win.UltraWinTree.UltraTree _resultTree;
        #endregion

        #region Constructor...

        public ImportingSettingsPage(ImportWizardState wizardState)
        {
            InitializeComponent();

            _wizardState = wizardState;
            _settingsArchiveService = wizardState.SettingsArchiveService;
        }

        #endregion

        #region Events...

        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #endregion

        #region Properties...

        public IToolBarItemCollection ToolBarItems
        {
            get { return _toolBarItems; }
        }

        #endregion

        #region Methods...

        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            // Expects the wizard to pass a button of type Cancel; that button is the only way to
            // leave while the import runs.
            _cancelButton = defaultButtons.First(b => b.ButtonType == DefaultButtonType.Cancel);
            // Next and Previous are disabled for the whole import; only Cancel stays enabled.
            FirePageStateChanged(false, false, true);

            _importInProgress = true;
            _progressReporter = new ProgressReporter(this);
            _cancellationTokenSource = new CancellationTokenSource();

            // Only the first selected file goes into the history, so FullFileNames must hold at
            // least one entry here.
            _wizardState.OptionService.AddToImportFileHistory(_wizardState.FullFileNames[0]);
            _wizardState.OptionService.Save();

            var importOptions = new ImportSettingsOptions(_wizardState.FullFileNames);
            importOptions.FallbackHost = _wizardState.HostName;
            // Results come back through the reporter's callbacks, which may run on another thread;
            // the token lets CloseRequested stop the import.
            _settingsArchiveService.ImportSettings(importOptions, _progressReporter, _cancellationTokenSource.Token);
        }

        public void Deactivate()
        {
        }

        public string HeaderString
        {
            get { return Resources.Str_ImportingSettingsData; }
        }

        public UserControl Page
        {
            get { return this; }
        }

        public bool IsValid
        {
            get
            {
                return !_importInProgress;
            }
        }

        /// <summary>
        /// Returns false only when the user answers No. A forced close cancels without asking, and
        /// an idle page always allows closing. Cancel only signals the token and does not wait for
        /// the import to stop.
        /// </summary>
        public bool CloseRequested(bool isForced)
        {
            if (!IsValid)
            {
                if (isForced)
                {
                    Cancel();
                }
                else
                {
                    // No is the default button, so pressing Enter keeps the import running.
                    var result = MessageBox.Show(this, Resources.Str_ImportInProgress, Resources.Str_Import, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                    if (result == DialogResult.No)
                    {
                        return false;
                    }
                    if (result == DialogResult.Yes)
                    {
                        Cancel();
                    }
                }
            }
            return true;
        }

        protected void FirePageStateChanged(bool allowNext, bool allowPrevious, bool allowCancel)
        {
            // Copying the delegate to a local first means a handler removed after the null check
            // cannot cause a null call.
            var pageStateChanged = PageStateChanged;
            if (pageStateChanged != null)
            {
                pageStateChanged(this, new PageStateChangedEventArgs(allowNext, allowPrevious, allowCancel));
            }
        }

        private void Cancel()
        {
            if (_cancellationTokenSource != null) _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// IsError is the complement of the other two tests, so each result falls into exactly one
        /// group. For example, results Success, Warning_DeviceRemoved and any other value give one
        /// node in each group. Groups appear in the order success, warning, error, and only when
        /// they are non-empty.
        /// </summary>
        private void FillResultTree(IList<SettingsProgressResult> info)
        {
            var successInfos = info.Where(IsSuccess).ToList();
            var warningInfos = info.Where(IsWarning).ToList();
            var errorInfos = info.Where(IsError).ToList();

            var root = _resultTree.Nodes.Add("ROOT", Resources.Import_Result);
            if (successInfos.Count > 0)
            {
                var successGroup = root.Nodes.Add("SUCCESS", Resources.Import_Success);
                successGroup.LeftImages.Add(Properties.Resources.import_success);
                AddEntriesToGroup(successGroup, successInfos);
            }
            if (warningInfos.Count > 0)
            {
                var warningGroup = root.Nodes.Add("WARNING", Resources.Import_Warning);
                warningGroup.LeftImages.Add(Properties.Resources.import_warning);
                AddEntriesToGroup(warningGroup, warningInfos);
            }
            if (errorInfos.Count > 0)
            {
                var errorGroup = root.Nodes.Add("ERROR", Resources.Import_Error);
                errorGroup.LeftImages.Add(Properties.Resources.import_error);
                AddEntriesToGroup(errorGroup, errorInfos);
            }

            _resultTree.ExpandAll();
        }

        private void AddEntriesToGroup(Infragistics.Win.UltraWinTree.UltraTreeNode root, IList<SettingsProgressResult> info)
        {
            // Node keys are built by joining strings. Devices results under the warning group get
            // the category key "WARNINGDevices" and child keys "WARNINGDevices1",
            // "WARNINGDevices2", and so on.
            var groups = info.GroupBy(i => i.Category);
            foreach (var group in groups)
            {
                string catName = Translate(group.Key);
                var groupNode = root.Nodes.Add(root.Key + group.Key, catName);
                // The counter restarts for each category, so child keys only need to be unique
                // within their parent key.
                int nameIndex = 0;
                foreach (SettingsProgressResult progress in group)
                {
                    ++nameIndex;
                    groupNode.Nodes.Add(groupNode.Key + nameIndex, progress.InfoText);
                }
            }
        }

        private bool IsSuccess(SettingsProgressResult info)
        {
            return info.Result == SettingsResult.Success;
        }

        private bool IsWarning(SettingsProgressResult info)
        {
            // Both warning kinds count as warnings, including a removed device.
            return info.Result == SettingsResult.Warning || info.Result == SettingsResult.Warning_DeviceRemoved;
        }

        private bool IsError(SettingsProgressResult info)
        {
            // Any result value that is neither success nor warning, including a value added later,
            // is shown as an error.
            return !IsSuccess(info) && !IsWarning(info);
        }

        /// <summary>
        /// Maps a category to its display text. A category not listed here is shown as "???".
        /// </summary>
        private string Translate(SettingsCategory category)
        {
            switch (category)
            {
                case SettingsCategory.None:
                    return Resources.SettingsCategory_None;
                case SettingsCategory.UserAdministration:
                    return Resources.SettingsCategory_UserManagement;
                case SettingsCategory.SettingsFile:
                    return Resources.SettingsCategory_SettingsFile;
                case SettingsCategory.Templates:
                    return Resources.SettingsCategory_Templates;
                case SettingsCategory.Schedules:
                    return Resources.SettingsCategory_AutomaticJobs;
                case SettingsCategory.Devices:
                    return Resources.SettingsCategory_Devices;
            }
            return "???";
        }

        #endregion

        #region IDisposable Implementation...

        /// <summary>
        /// Releases the designer's component container before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code...

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance progressFillAppearance = new Infragistics.Win.Appearance();
            this.m_InfoLabel = new Label();
            this._tableLayoutPanel = new TableLayoutPanel();
            this._progressBar = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this._resultTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._resultTree)).BeginInit();
            this.SuspendLayout();
            // 
            // m_InfoLabel
            // 
            this.m_InfoLabel.AutoSize = true;
            this.m_InfoLabel.Location = new System.Drawing.Point(23, 40);
            this.m_InfoLabel.Margin = new Padding(3, 0, 3, 5);
            this.m_InfoLabel.Name = "m_InfoLabel";
            this.m_InfoLabel.Size = new System.Drawing.Size(0, 13);
            this.m_InfoLabel.TabIndex = 0;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 1;
            this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this.m_InfoLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._progressBar, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._resultTree, 0, 2);
            this._tableLayoutPanel.Dock = DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.Padding = new Padding(20, 40, 20, 20);
            this._tableLayoutPanel.RowCount = 3;
            this._tableLayoutPanel.RowStyles.Add(new RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(600, 495);
            this._tableLayoutPanel.TabIndex = 4;
            // 
            // _progressBar
            // 
            this._progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            progressFillAppearance.ForeColor = System.Drawing.Color.Black;
            this._progressBar.FillAppearance = progressFillAppearance;
            this._progressBar.Location = new System.Drawing.Point(23, 61);
            this._progressBar.Name = "_progressBar";
            this._progressBar.Size = new System.Drawing.Size(554, 23);
            this._progressBar.TabIndex = 2;
            this._progressBar.Text = "[Formatted]";
            // 
            // _resultTree
            // 
            this._resultTree.Dock = DockStyle.Fill;
            this._resultTree.Location = new System.Drawing.Point(23, 101);
            this._resultTree.Name = "_resultTree";
            this._resultTree.Size = new System.Drawing.Size(554, 371);
            this._resultTree.TabIndex = 3;
            // 
            // ImportingSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "ImportingSettingsPage";
            this.Size = new System.Drawing.Size(600, 495);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._resultTree)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region ProgressReporter implementation...

        /// <summary>
        /// Connects the archive service's callbacks to the page. It holds the page so that it can
        /// reach the page's private controls and state.
        /// </summary>
        private class ProgressReporter : ISettingsProgress
        {
            private readonly ImportingSettingsPage _importingSettingsPage;

            public ProgressReporter(ImportingSettingsPage importingSettingsPage)
            {
                _importingSettingsPage = importingSettingsPage;
            }

            public void OnCompleted(IList<SettingsProgressResult> info)
            {
                // When called off the UI thread, it runs itself again on the UI thread through a
                // blocking Invoke and returns. All control updates therefore happen on the thread
                // that owns the controls.
                if (_importingSettingsPage.InvokeRequired)
                {
                    _importingSettingsPage.Invoke((MethodInvoker)(() => OnCompleted(info)));
                    return;
                }

                _importingSettingsPage.FillResultTree(info);
                // The closing message tells the user that a restart is needed and names the
                // application.
                _importingSettingsPage.m_InfoLabel.Text = string.Format(Resources.ImportSettings_RestartRequired, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName);
                // Clearing the flag makes IsValid true, so the page can now close without a
                // prompt.
                _importingSettingsPage._importInProgress = false;
                _importingSettingsPage._cancelButton.Text = SharedUserInterface.Str_Close;
                // The page state stays Cancel-only, but that button now reads Close.
                _importingSettingsPage.FirePageStateChanged(false, false, true);
            }

            public void OnProgress(byte progress, String informationText)
            {
                if (_importingSettingsPage.InvokeRequired)
                {
                    _importingSettingsPage.Invoke((MethodInvoker)(() => OnProgress(progress, informationText)));
                    return;
                }

                _importingSettingsPage.m_InfoLabel.Text = informationText;
                // The reported percentage arrives as a byte and is written directly to the
                // progress bar's value.
                _importingSettingsPage._progressBar.Value = progress;
            }
        }

        #endregion
    }
}
