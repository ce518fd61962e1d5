using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Export;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Jalvirio.Fdm.Common.BusinessEntities;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    /// <summary>
    /// Page where user selects a readable name for the devices.
    /// </summary>
    [ToolboxItem(false)]
    public class SelectSettingsFileNamePage : UserControl, IWizardPage
    {
        /// <summary>
        /// store shared data sich as selected devices
        /// </summary>
        private readonly ExportWizardState _wizardState;

        private IContainer components;
        private SaveFileDialog _saveFileDialog;
        private Label _fileNameLabel;
        private UltraComboEditor _fileName;
        private UltraButton _openPathDalog;
        private GroupBox _outputFileGroupBox;

        private readonly IToolBarItemCollection _toolbarItems = new ToolBarItemCollection();

        /// <summary>
        /// show the page when we should export into binary database where name can be choosen
        /// </summary>
        public SelectSettingsFileNamePage(ExportWizardState wizardState)
        {
            InitializeComponent();

            // set group and label for file name
            _outputFileGroupBox.Text = Resources.Str_OutputFile;
            _fileNameLabel.Text = Resources.Str_FileName;

            // cache state
            _wizardState = wizardState;
        }


        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        ///<summary>
        ///Gets the header.
        ///</summary>
        ///<value>The header.</value>
        public string HeaderString
        {
            get
            {
                if (_wizardState.IsCustomDeviceSettingsActivated)
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.Str_Title_CommonSteps, 3, 4) + Resources.Str_Title_SelectFileName;
                }
                else
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.Str_Title_CommonSteps, 2, 3) + Resources.Str_Title_SelectFileName;
                }
            }
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <value>The control.</value>
        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Is valid checks if the wizard can go forward or backward
        /// </summary>
        public bool IsValid
        {
            get 
            {
                // update wizard with new process path
                _wizardState.FilePath = Path.GetDirectoryName(_fileName.Text);
                _wizardState.FileName = Path.GetFileName(Path.ChangeExtension(_fileName.Text, FileNameHandling.GetFileExtension(FileFormatType.Settings)));
                if (FileNameHandling.CheckForExistingFile(this, _wizardState))
                {
                    // save valid files to the history list
                    InsertValidDirectory(_fileName.Text);
                    return true;
                }
                return false;
            }

        }

        /// <summary>
        /// Gets the tool bar items.
        /// </summary>
        /// <value>The tool bar items.</value>
        public IToolBarItemCollection ToolBarItems
        {
            get { return _toolbarItems; }
        }

        /// <summary>
        /// Metoden kalles opp hver gang man navigerer inn til denne wizardsiden.
        /// </summary>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            // populating view for export file names
            PopulateSourcePath(_wizardState.OptionService.ExportSettingsFileHistory);
            FirePageStateChanged(IsExportFileValid);
        }

        /// <summary>
        /// Metoden fortelle siden at den nå skal forlates
        /// </summary>
        public void Deactivate()
        {
        }

        /// <summary>
        /// Saves the file dialog on click.
        /// </summary>
        private void SaveFileDialogOnClick(object sender, EventArgs e)
        {
            string fileExtension = FileNameHandling.GetFileExtension(FileFormatType.Settings);
            _saveFileDialog.Filter = string.Format(CultureInfo.InvariantCulture, "{0} |*{1}", Resources.Str_SettingsFiles, fileExtension);
            if (_saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // set wizard state values
                InsertValidDirectory(_saveFileDialog.FileName);
                FirePageStateChanged(IsExportFileValid);
            }
        }

        /// <summary>
        /// Called when [file name changed].
        /// </summary>
        private void OnFileNameKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // set wizard state values
                FirePageStateChanged(IsExportFileValid);
            }
        }

        /// <summary>
        /// Ons the source path selection changed.
        /// </summary>
        private void OnFileNameSelectionChanged(object sender, EventArgs e)
        {
            FirePageStateChanged(IsExportFileValid);
        }

        /// <summary>
        /// Ons the source path changed.
        /// </summary>
        private void OnFileNameChanged(object sender, EventArgs e)
        {
            FirePageStateChanged(IsExportFileValid);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is export file valid.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is export file valid; otherwise, <c>false</c>.
        /// </value>
        private bool IsExportFileValid
        {
            get
            {
                return FileNameHandling.IsFileNameValid(_fileName.Text, FileFormatType.Settings);
            }
        }

        /// <summary>
        /// Fires the page state changed.
        /// </summary>
        /// <param name="allowNext">if set to <c>true</c> [allow next].</param>
        private void FirePageStateChanged(bool allowNext)
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        /// <summary>
        /// Populates the source path.
        /// </summary>
        /// <param name="fileHistories" >The file histories.</param>
        private void PopulateSourcePath(System.Collections.Specialized.StringCollection fileHistories)
        {
            _fileName.BeginUpdate();
            _fileName.Items.Clear();
            // get the file extension
            var currentFileExtension = FileNameHandling.GetFileExtension(_wizardState.FileType);
            // only show history items with the current file extension:
            foreach (string fileHistory in fileHistories)
            {
                if (fileHistory.EndsWith(currentFileExtension, StringComparison.OrdinalIgnoreCase))
                {
                    _fileName.Items.Add(fileHistory);
                }
            }
            _fileName.EndUpdate();

            if (_fileName.Items.Count > 0)
            {
                _fileName.SelectedIndex = 0;
            }
            else
            {
                // default: my-documents
                string myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                _fileName.Text = Path.Combine(myDocuments, Common.Resources.Properties.Resources.ExportDefaultFilename);
            }
        }

        /// <summary>
        /// Inserts the new directory at first position into combo item history list.
        /// </summary>
        private void InsertValidDirectory(string newPath)
        {
            foreach (ValueListItem valueListItem in _fileName.Items)
            {
                if (valueListItem.DisplayText == newPath)
                {
                    // item already added, make it visible to user
                    _fileName.SelectedItem = valueListItem;
                    return;
                }
            }

            // not found --> a new input string was used
            _fileName.Items.Add(newPath);
            _fileName.SelectedIndex = _fileName.Items.Count - 1;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._saveFileDialog = new SaveFileDialog();
            this._fileNameLabel = new Label();
            this._fileName = new UltraComboEditor();
            this._openPathDalog = new UltraButton();
            this._outputFileGroupBox = new GroupBox();
            ((ISupportInitialize)(this._fileName)).BeginInit();
            this._outputFileGroupBox.SuspendLayout();
            this.SuspendLayout();

            // _saveFileDialog
            this._saveFileDialog.OverwritePrompt = false;

            // _fileNameLabel
            this._fileNameLabel.AutoSize = true;
            this._fileNameLabel.Location = new Point(12, 23);
            this._fileNameLabel.Name = "_fileNameLabel";
            this._fileNameLabel.Size = new Size(60, 13);
            this._fileNameLabel.TabIndex = 6;
            this._fileNameLabel.Text = "File Name :";

            // _fileName
            this._fileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._fileName.Location = new Point(73, 19);
            this._fileName.MaxDropDownItems = 15;
            this._fileName.MaxMRUItems = 0;
            this._fileName.Name = "_fileName";
            this._fileName.Size = new Size(480, 21);
            this._fileName.TabIndex = 7;
            this._fileName.SelectionChanged += new EventHandler(this.OnFileNameSelectionChanged);
            this._fileName.TextChanged += new EventHandler(this.OnFileNameChanged);
            this._fileName.KeyPress += new KeyPressEventHandler(this.OnFileNameKeyPress);

            // _openPathDalog
            this._openPathDalog.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._openPathDalog.Location = new Point(559, 19);
            this._openPathDalog.Name = "_openPathDalog";
            this._openPathDalog.Size = new Size(24, 21);
            this._openPathDalog.TabIndex = 8;
            this._openPathDalog.Text = "...";
            this._openPathDalog.Click += new EventHandler(this.SaveFileDialogOnClick);

            // _outputFileGroupBox
            this._outputFileGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._outputFileGroupBox.Controls.Add(this._openPathDalog);
            this._outputFileGroupBox.Controls.Add(this._fileName);
            this._outputFileGroupBox.Controls.Add(this._fileNameLabel);
            this._outputFileGroupBox.Location = new Point(3, 7);
            this._outputFileGroupBox.Name = "_outputFileGroupBox";
            this._outputFileGroupBox.Size = new Size(594, 57);
            this._outputFileGroupBox.TabIndex = 12;
            this._outputFileGroupBox.TabStop = false;
            this._outputFileGroupBox.Text = "Output File";

            // SelectSettingsFileNamePage
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(600, 150);
            this.Controls.Add(this._outputFileGroupBox);
            this.Name = "SelectSettingsFileName";
            this.Size = new Size(600, 150);
            ((ISupportInitialize)(this._fileName)).EndInit();
            this._outputFileGroupBox.ResumeLayout(false);
            this._outputFileGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
