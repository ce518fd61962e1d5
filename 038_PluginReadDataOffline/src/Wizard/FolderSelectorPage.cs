/*
 * Wizard page where the user picks a source folder for offline data, offered from the option
 * service's history, the machine's logical drives or a folder browser. A path counts as usable
 * only if it is non-empty, exists as a directory and the device access service's mass storage
 * browser can browse it. Each check raises PageStateChanged to enable or disable Next and updates
 * the status label. A usable path is copied to the shared ReadDataWizardState. Paths that are
 * browsed to or confirmed with Enter are added to the combo's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.DataManagement;

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard
{
    internal class FolderSelectorPage : UserControl, IWizardPage
    {
        private readonly IToolBarItemCollection m_toolBarItems = new ToolBarItemCollection();

        private readonly IOptionService m_optionService;

        private readonly ReadDataWizardState m_readDataState;

        /// <summary>
        /// False while the constructor fills the combo, so the handlers that check it don't run
        /// validation then, and true afterwards.
        /// </summary>
        private readonly bool m_handleTextChanged;
        private readonly IDeviceAccessService m_deviceAccessService;

        public FolderSelectorPage(ReadDataWizardState readDataState, IOptionService optionService, IDeviceAccessService deviceAccessService)
        {
            m_handleTextChanged = false;
            InitializeComponent();
            groupBox1.Text = Resources.Str_SelectSource;

            m_readDataState = readDataState;
            m_optionService = optionService;
            m_deviceAccessService = deviceAccessService;
            PopulateSourcePath();
            m_handleTextChanged = true;
        }

        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #region IWizardPage Members

        public IToolBarItemCollection ToolBarItems
        {
            get { return m_toolBarItems; }
        }

        public string HeaderString
        {
            get { return Resources.Str_SelectDataSource; }
        }

        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Depends only on MassStorageRows in the shared state, which this page never sets, not on
        /// the selected folder.
        /// </summary>
        public bool IsValid
        {
            get { return (m_readDataState.MassStorageRows == null) ? false : true; }
        }

        /// <summary>
        /// Both parameters are ignored; the path is checked again each time the page is shown.
        /// </summary>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            UpdateStates();
            ValidateSelectedDirectory();
        }

        public void Deactivate()
        {

        }
        #endregion

        /// <summary>
        /// History entries come first and drives after them, and the first item is selected, so the
        /// page opens on the first history entry when there is one.
        /// </summary>
        private void PopulateSourcePath()
        {
            m_SourcePath.BeginUpdate();

            m_SourcePath.Items.Clear();
            foreach (string path in m_optionService.ReadOffLineFileHistory)
            {
                m_SourcePath.Items.Add(path);
            }

            // If the drive list can't be read, the history entries stay and the drives are left
            // out.
            try
            {
                string[] drives = Directory.GetLogicalDrives();
                foreach (string drive in drives)
                {
                    m_SourcePath.Items.Add(drive);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // silently eat unauthorized file access exceptions
            }
            catch (IOException)
            {
            }

            m_SourcePath.EndUpdate();

            if (m_SourcePath.Items.Count > 0)
            {
                m_SourcePath.SelectedIndex = 0;
            }
        }

        private void FirePageStateChanged(bool allowNext)
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        private void ValidateSelectedDirectory()
        {
            if (IsSelectedDirectoryValid() == true)
            {
                InsertValidDirectroy(m_SourcePath.Text);
            }

            UpdateStates();
        }

        /// <summary>
        /// Matching is an exact, case-sensitive comparison with each item's display text, so an
        /// existing entry is reselected rather than added twice.
        /// </summary>
        private void InsertValidDirectroy(string newPath)
        {
            foreach (var item in m_SourcePath.Items)
            {
                if (item.DisplayText == newPath)
                {
                    m_SourcePath.SelectedItem = item;
                    return;
                }
            }

            m_SourcePath.Items.Add(newPath);
            m_SourcePath.SelectedIndex = m_SourcePath.Items.Count - 1;
        }

        /// <summary>
        /// The cheap empty and existence checks run first, so the mass storage browser is only
        /// asked about directories that exist.
        /// </summary>
        private bool IsSelectedDirectoryValid()
        {
            if (string.IsNullOrEmpty(m_SourcePath.Text))
            {
                return false;
            }

            if (!Directory.Exists(m_SourcePath.Text))
            {
                return false;
            }

            return this.m_deviceAccessService.MassStorageBrowser.CanBrowse(m_SourcePath.Text);
        }

        private void UpdateStates()
        {
            // An invalid path leaves m_readDataState.Path unchanged, so it can still hold the last
            // valid folder.
            if (!IsSelectedDirectoryValid())
            {
                FirePageStateChanged(false);
                m_StatusLabel.Text = Resources.Str_NoDataFound;
                m_StatusLabel.ForeColor = Color.Red;
            }
            else
            {
                FirePageStateChanged(true);
                m_readDataState.Path = m_SourcePath.Text;
                m_StatusLabel.Text = Resources.Str_DataFound;
                m_StatusLabel.ForeColor = Color.Green;
            }
        }

        private void OnOpenPathDialogClick(object sender, EventArgs e)
        {
            string oldPath = m_SourcePath.Text;

            // The dialog starts at the current folder only if that folder exists.
            if (Directory.Exists(oldPath))
            {
                m_FolderBrowserDialog.SelectedPath = oldPath;
            }

            DialogResult result = m_FolderBrowserDialog.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                InsertValidDirectroy(m_FolderBrowserDialog.SelectedPath);

                if (m_handleTextChanged)
                {
                    ValidateSelectedDirectory();
                }
            }

        }

        /// <summary>
        /// Enter ('\r') commits typed text: a valid path is added to the list, not just checked.
        /// </summary>
        private void OnSourcePathKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' && m_handleTextChanged)
            {
                ValidateSelectedDirectory();
            }
        }

        private void OnSourcePathSelectionChanged(object sender, EventArgs e)
        {
            if (m_handleTextChanged)
            {
                ValidateSelectedDirectory();
            }
        }

        /// <summary>
        /// Runs on every keystroke and updates only the status and Next state, without adding to
        /// the list and without the m_handleTextChanged guard.
        /// </summary>
        private void OnSourcePathTextChanged(object sender, EventArgs e)
        {
            UpdateStates();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the group box with the path combo, browse button and status label, and attaches
        /// the text, selection, key and click handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            m_StatusLabel = new Label();
            m_OpenPathDalog = new Infragistics.Win.Misc.UltraButton();
            m_SourcePath = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            m_FolderBrowserDialog = new FolderBrowserDialog();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)m_SourcePath).BeginInit();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            groupBox1.Controls.Add(m_StatusLabel);
            groupBox1.Controls.Add(m_OpenPathDalog);
            groupBox1.Controls.Add(m_SourcePath);
            groupBox1.Location = new Point(3, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(582, 73);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "Select Source";
            // 
            // m_StatusLabel
            // 
            m_StatusLabel.AutoSize = true;
            m_StatusLabel.Location = new Point(16, 52);
            m_StatusLabel.Name = "m_StatusLabel";
            m_StatusLabel.Size = new Size(61, 13);
            m_StatusLabel.TabIndex = 3;
            m_StatusLabel.Text = "Status Text";
            // 
            // m_OpenPathDalog
            // 
            m_OpenPathDalog.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            m_OpenPathDalog.Location = new Point(544, 28);
            m_OpenPathDalog.Name = "m_OpenPathDalog";
            m_OpenPathDalog.Size = new Size(24, 21);
            m_OpenPathDalog.TabIndex = 2;
            m_OpenPathDalog.Text = "...";
            m_OpenPathDalog.Click += OnOpenPathDialogClick;
            // 
            // m_SourcePath
            // 
            m_SourcePath.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            m_SourcePath.Location = new Point(19, 28);
            m_SourcePath.MaxDropDownItems = 15;
            m_SourcePath.MaxMRUItems = 0;
            m_SourcePath.Name = "m_SourcePath";
            m_SourcePath.Size = new Size(519, 21);
            m_SourcePath.TabIndex = 1;
            m_SourcePath.TextChanged += OnSourcePathTextChanged;
            m_SourcePath.SelectionChanged += OnSourcePathSelectionChanged;
            m_SourcePath.KeyPress += OnSourcePathKeyPress;
            // 
            // FolderSelectorPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            AutoScrollMinSize = new Size(300, 75);
            BackColor = SystemColors.Window;
            Controls.Add(groupBox1);
            Name = "FolderSelectorPage";
            Size = new Size(600, 600);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)m_SourcePath).EndInit();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_SourcePath;
        private FolderBrowserDialog m_FolderBrowserDialog;
        private Infragistics.Win.Misc.UltraButton m_OpenPathDalog;
        private Label m_StatusLabel;

    }
}
