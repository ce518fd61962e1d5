using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Export;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    /// <summary>
    /// Page to choose between various export formats.
    /// </summary>
    [ToolboxItem(false)]
    public class SelectFormatPage : UserControl, IWizardPage
    {
        /// <summary>
        /// service providing access to the permissions for the current user
        /// </summary>
        private readonly Common.Interfaces.AccessControlService.IAccessControlService _accessControlService;

        /// <summary>
        /// service for accessing options
        /// </summary>
        private readonly Common.Interfaces.OptionService.IOptionService _optionService;

        /// <summary>
        /// we need to pass this to the next pages instance
        /// </summary>
        private readonly ExportWizardState _wizardState;
        
        private readonly LicenseType _currentLicenseType;

        private IContainer components;
        private GroupBox groupBox3;
        private UltraComboEditor _fileType;
        private Label label1;

        private readonly IToolBarItemCollection _toolbarItems = new ToolBarItemCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectFormatPage"/> class.
        /// </summary>
        /// <param name="wizardState">State of the wizard.</param>
        public SelectFormatPage(ExportWizardState wizardState)
        {
            if (wizardState == null)
            {
                throw new ArgumentNullException("wizardState");
            }
            InitializeComponent();

            // set group and label for file type
            groupBox3.Text = Resources.Str_OutputFile;
            label1.Text = Resources.Str_FileType;

            // cache the wizardState because SelectedDevices is accessed often
            _wizardState = wizardState;
            _accessControlService = wizardState.AccessControlService;
            _optionService = wizardState.OptionService;

            _currentLicenseType = _accessControlService.Licensing.CurrentLicense;
            InitDeviceTypes();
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
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            if (!goForward &&
                _wizardState.FileType == FileFormatType.Binary)
            {
                // if we come back from the selection page we need to clear the
                // selected devices since the user may selected a different device type
                _wizardState.SelectedDevices.Clear();
            }

            _wizardState.TemplateAction = TemplateAction.None;
            FirePageStateChanged(true);
        }

        /// <summary>
        /// Metoden fortelle siden at den nå skalå forlates
        /// </summary>
        public void Deactivate()
        {
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <value>The header.</value>
        public string HeaderString
        {
            get { return Resources.Str_Title_SelectFormat; }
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
        /// Is Valid
        /// </summary>
        public bool IsValid
        {
            get
            {
                // check if user is allowed to exports a certain type
                var fileType = (FileFormatType)_fileType.SelectedItem.DataValue;
                bool hasPermission = false;
                switch (fileType)
                {
                    case FileFormatType.Binary:
                        {
                            hasPermission = _accessControlService.RequestFdaPermission(PermissionType.ExportBinaryData);
                            break;
                        }
                    case FileFormatType.Excel2003:
                    case FileFormatType.CSV:
                    case FileFormatType.CSVEnergyMonitoring:
                        {
                            hasPermission = _accessControlService.RequestFdaPermission(PermissionType.ExportExcelCsvData);
                            break;
                        }
                    case FileFormatType.Settings:
                        {
                            hasPermission = _accessControlService.RequestFdaPermission(PermissionType.ExportSettings);
                            break;
                        }
                }

                if (hasPermission == false)
                {
                    return false;
                }
                
                _wizardState.FileType = (FileFormatType)_fileType.SelectedItem.DataValue;
                _wizardState.IsCustomDeviceSettingsActivated = _optionService.EnableCustomDeviceExport;
                return true;
            }
        }

        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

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
        /// Initializes the deviceTypes.
        /// </summary>
        private void InitDeviceTypes()
        {
            _fileType.Items.Clear();

            // check permissions for each type
            if (_accessControlService.IsAllowed(PermissionType.ExportBinaryData))
            {
                // add binary files
                AddFileType(FileFormatType.Binary, Resources.Str_BinaryFiles);
            }

            if (_accessControlService.IsAllowed(PermissionType.ExportExcelCsvData))
            {
                // add EXCEL files
                AddFileType(FileFormatType.Excel2003, Resources.Str_ExcelFiles);

                // add CSV files
                AddFileType(FileFormatType.CSV, Resources.Str_CSVFiles);

                //Add CSVEnergyMonitoring files (only for Pro and Govt licences)
                if (_currentLicenseType == LicenseType.Professional ||
                    _currentLicenseType == LicenseType.Government)
                {
                    AddFileType(FileFormatType.CSVEnergyMonitoring, Resources.Str_CSVEnergyMonitoringFiles);
                }
            }

            if (_accessControlService.IsAllowed(PermissionType.ExportSettings))
            {
                // add settings files
                AddFileType(FileFormatType.Settings, Resources.Str_SettingsFiles);
            }

            _fileType.SelectedIndex = 0;
        }

        private void AddFileType(FileFormatType fileFormatType, string description)
        {
            string fileExtension = FileNameHandling.GetFileExtension(fileFormatType);
            _fileType.Items.Add(fileFormatType, String.Format(CultureInfo.InvariantCulture, "{0} (*{1})", description, fileExtension));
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
            this.groupBox3 = new GroupBox();
            this._fileType = new UltraComboEditor();
            this.label1 = new Label();
            this.groupBox3.SuspendLayout();
            ((ISupportInitialize)(this._fileType)).BeginInit();
            this.SuspendLayout();

            // groupBox3
            this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox3.Controls.Add(this._fileType);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Location = new Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(594, 55);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Output File";

            // _fileType
            this._fileType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._fileType.DropDownStyle = DropDownStyle.DropDownList;
            this._fileType.Location = new Point(73, 19);
            this._fileType.Name = "_fileType";
            this._fileType.Size = new Size(502, 21);
            this._fileType.TabIndex = 7;

            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new Point(11, 23);
            this.label1.Name = "label1";
            this.label1.Size = new Size(56, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "File Type :";

            // SelectFormatPage
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(600, 70);
            this.Controls.Add(this.groupBox3);
            this.Name = "SelectFormatPage";
            this.Size = new Size(600, 70);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((ISupportInitialize)(this._fileType)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
