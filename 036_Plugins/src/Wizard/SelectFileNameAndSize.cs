/*
 * Builds and drives one page of an export wizard, where the user picks the output file path, and
 * also either a maximum file size and delete option (binary) or the kind of data to export (Excel
 * and CSV), plus whether the export repeats. Activate refreshes the controls from the shared
 * ExportWizardState when the file format has changed, and sets up the repeat checkbox from the
 * automatic-job database. Edits in the file-name box raise PageStateChanged, which says whether a
 * usable file name is present. IsValid copies the user's choices back into the wizard state,
 * checks that the file and data are usable, and records the path in the history list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Jalvirio.Shared.Service;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    using Export = Jalvirio.Fdm.Common.Resources.Export.Resources;
    using Visualization = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
    using AutomaticResources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;
    using Resources = Jalvirio.Fdm.Common.Resources.Properties.Resources;
    using Branding = LANLAVAN.Fdm.Common.Branding.Properties.Resources;

    [ToolboxItem(true)]
    public class SelectFileNameAndSizePage : UserControl, IWizardPage
    {
        #region private fields
        /// <summary>
        /// Keys stored as the DataValue of the m_data items; IsValid compares the selected item's
        /// DataValue text against these exact strings to set the values and events flags.
        /// </summary>
        private const string ExportValues = "Values";
        private const string ExportEvents = "Events";
        private const string ExportValuesAndEvents = "ValuesAndEvents";

        /// <summary>
        /// Wizard state shared with the other pages: it supplies the file type, option history and
        /// services, and IsValid writes the user's choices into it.
        /// </summary>
        private readonly ExportWizardState _wizardState;
        /// <summary>
        /// Returned by ToolBarItems; nothing in this class adds items to it.
        /// </summary>
        private readonly IToolBarItemCollection _toolbarItems = new ToolBarItemCollection();
        /// <summary>
        /// False while the constructor builds the controls, then true, so file-name change handlers
        /// only raise PageStateChanged once the page is fully set up.
        /// </summary>
        private readonly bool _handleTextChanged;
        /// <summary>
        /// Format seen on the previous SetAutomaticPageEntry call; a difference clears the repeat
        /// checkbox so a setting made for one format does not carry over to another.
        /// </summary>
        private FileFormatType _lastExportFormat;

        /// <summary> 
        /// The access control service to use.
        /// </summary>
        private readonly IAccessControlService _accessControlService;
        #endregion

        /// <summary>
        /// Sets localized captions over the designer text and fills the size list before enabling
        /// change handling. The repeat caption set here is replaced on every forward activation by
        /// SetAutomaticPageEntry.
        /// </summary>
        public SelectFileNameAndSizePage(ExportWizardState wizardState)
        {
            _handleTextChanged = false;

            InitializeComponent();

            groupBox3.Text = Export.Str_OutputFile;
            label1.Text = Export.Str_Data;
            label3.Text = Export.Str_FileName;
            m_DeleteFiles.Text = Export.Str_DeleteDataAfterExport;
            m_MaximumFileSizeLabel.Text = Export.Str_MaximumFileSize;
            m_Repeat.Text = Export.Str_RepeatExportPeriodically;

            _wizardState = wizardState;

            PopulateMaximumFileSize();

            _handleTextChanged = true;
            _accessControlService = _wizardState.AccessControlService;

            m_MaxFileSize.SelectedIndex = 0;
            m_DeleteFiles.Checked = false;
        }

        #region IWizardPage Members

        public IToolBarItemCollection ToolBarItems
        {
            get { return _toolbarItems; }
        }

        /// <summary>
        /// Only forward navigation reloads content; going back just re-reports the page state. The
        /// file history, data list, control visibility and dialog name are rebuilt only when the
        /// format differs from the one cached in _fileType, so edits survive leaving and
        /// re-entering with the same format.
        /// </summary>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            if (goForward)
            {
                if (_fileType != _wizardState.FileType)
                {
                    _fileType = _wizardState.FileType;

                    switch (_wizardState.FileType)
                    {
                        case FileFormatType.Binary:
                            // Each format has its own history; both CSV variants share the CSV
                            // history, and VibrometerMat loads none, leaving the previous entries
                            // in place.
                            PopulateSourcePath(_wizardState.OptionService.ExportBinaryFileHistory);
                            break;
                        case FileFormatType.Excel2003:
                            PopulateSourcePath(_wizardState.OptionService.ExportExcelFileHistory);
                            break;
                        case FileFormatType.CSV:
                        case FileFormatType.CSVEnergyMonitoring:
                            PopulateSourcePath(_wizardState.OptionService.ExportCsvFileHistory);
                            break;
                        case FileFormatType.VibrometerMat:
                            break;
                    }

                    InitializeExportDataType();

                    // Binary exports show the size limit and delete option and hide the data-type
                    // choice; the other formats do the reverse.
                    m_MaxFileSize.Visible = (_wizardState.FileType == FileFormatType.Binary);
                    m_MaximumFileSizeLabel.Visible = (_wizardState.FileType == FileFormatType.Binary);

                    label1.Visible = !(_wizardState.FileType == FileFormatType.Binary);
                    m_data.Visible = !(_wizardState.FileType == FileFormatType.Binary);

                    m_DeleteFiles.Visible = (_wizardState.FileType == FileFormatType.Binary);

                    if (_wizardState.FileType == FileFormatType.Binary)
                    {
                        m_SaveFileDialog.FileName = string.Empty;
                    }
                    else if (_wizardState.TemplateAction != TemplateAction.None)
                    {
                        // With a template action, the save dialog starts at the template name;
                        // otherwise it starts empty.
                        m_SaveFileDialog.FileName = _wizardState.TemplateName;
                    }
                    else
                    {
                        m_SaveFileDialog.FileName = string.Empty;
                    }
                }

                // Runs on every forward activation, even when the format is unchanged, so the
                // repeat checkbox reflects the current job database and permissions.
                SetAutomaticPageEntry();
            }

            FirePageStateChanged(IsExportFileValid);
        }

        public void Deactivate()
        {
            // unused
        }

        /// <summary>
        /// The numbers passed into the step-title format differ between the binary path and the
        /// other formats.
        /// </summary>
        public string HeaderString
        {
            get
            {
                if (_wizardState.FileType != FileFormatType.Binary)
                {
                    return
                       string.Format(CultureInfo.InvariantCulture, Export.Str_Title_CommonSteps, 6, 8) +
                       Export.Str_Title_SelectFileName;
                }
                else
                {
                    return
                       string.Format(CultureInfo.InvariantCulture, Export.Str_Title_CommonSteps, 4, 6) +
                       Export.Str_Title_SelectFileNameAndSize;
                }
            }
        }

        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Getter with side effects: it writes the path, name and options into the wizard state,
        /// may show message boxes, and adds the path to the history list. It returns false when a
        /// binary file check fails or when the chosen data is not available.
        /// </summary>
        public bool IsValid
        {
            get
            {
                _wizardState.FilePath = Path.GetDirectoryName(m_FileName.Text);
                // Splits the typed path and forces the format's extension; for example,
                // "C:\x\report.txt" with extension ".csv" gives FilePath "C:\x" and FileName
                // "report.csv".
                _wizardState.FileName = Path.GetFileName(Path.ChangeExtension(m_FileName.Text, FileNameHandling.GetFileExtension(_wizardState.FileType)));
                _wizardState.OverwriteFile = false;

                if (_wizardState.FileType == FileFormatType.Binary)
                {
                    // Binary exports always create a new file.
                    // FileNameHandling.CheckForExistingFile decides what happens when the name is
                    // already taken, and a false result keeps the user on this page.
                    _wizardState.FileMaxSize = (MaxFileSizeTypes)m_MaxFileSize.SelectedItem.DataValue;
                    _wizardState.FileExportMode = FileExportMode.CreateNew;
                    _wizardState.DeleteDataAfterExport = m_DeleteFiles.Checked;
                    _wizardState.IsExportRepeated = m_Repeat.Checked;

                    if (!FileNameHandling.CheckForExistingFile(this, _wizardState))
                    {
                        return false;
                    }
                }
                else
                {
                    if (_wizardState.TemplateAction != TemplateAction.None)
                    {
                        // The repeat choice is stored for non-binary exports only when a template
                        // action is set, which matches SetAutomaticPageEntry disabling the
                        // checkbox otherwise.
                        _wizardState.IsExportRepeated = m_Repeat.Checked;
                    }

                    if (m_data.Visible)
                    {
                        // Both flags are cleared first, so a selection whose key matches none of
                        // the three constants exports neither.
                        _wizardState.IsValuesExported = false;
                        _wizardState.IsEventsExported = false;

                        if (m_data.SelectedItem.DataValue.ToString() == ExportValues)
                        {
                            _wizardState.IsValuesExported = true;
                        }
                        else if (m_data.SelectedItem.DataValue.ToString() == ExportEvents)
                        {
                            _wizardState.IsEventsExported = true;
                        }
                        else if (m_data.SelectedItem.DataValue.ToString() == ExportValuesAndEvents)
                        {
                            _wizardState.IsValuesExported = true;
                            _wizardState.IsEventsExported = true;
                        }
                    }

                    // Each message box matches the flag combination that has no data. If both
                    // flags are false, no message is shown, but the method still returns false.
                    if (!_wizardState.IsDataAvailable(_wizardState.IsValuesExported, _wizardState.IsEventsExported))
                    {
                        if ((_wizardState.IsValuesExported == false) && (_wizardState.IsEventsExported == true))
                        {
                            MessageBox.Show(this, Visualization.Str_NoEventDataMbox, Visualization.Str_NoDataAvailableMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
                        }
                        else if ((_wizardState.IsValuesExported == true) && (_wizardState.IsEventsExported == false))
                        {
                            MessageBox.Show(this, Visualization.Str_NoMeasurementDataMbox, Visualization.Str_NoDataAvailableMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
                        }
                        else if ((_wizardState.IsValuesExported == true) && (_wizardState.IsEventsExported == true))
                        {
                            MessageBox.Show(this, Visualization.Str_NoDataAvailableMbox, Visualization.Str_NoDataAvailableMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
                        }
                        return false;
                    }
                }

                // Reached only after every check passed, so only accepted paths enter the history
                // list.
                InsertValidDirectory(m_FileName.Text);
                return true;
            }
        }

        /// <summary>
        /// Carries whether the Next button may be enabled, always computed from IsExportFileValid.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;
        #endregion

        #region private methods
        /// <summary>
        /// Sets the dialog filter for the current format; for VibrometerMat it keeps whatever
        /// filter was set before. A confirmed choice is added to or selected in the history list.
        /// </summary>
        private void OnOpenPathDialogClick(object sender, EventArgs e)
        {
            switch(_wizardState.FileType)
            {
                case FileFormatType.Binary:
                    m_SaveFileDialog.Filter = GetFileFilter(Export.Str_BinaryFiles, FileFormatType.Binary);
                    break;
                case FileFormatType.Excel2003:
                    m_SaveFileDialog.Filter = GetFileFilter(Export.Str_ExcelFiles, FileFormatType.Excel2003);
                    break;
                case FileFormatType.CSV:
                case FileFormatType.CSVEnergyMonitoring:
                    m_SaveFileDialog.Filter = GetFileFilter(Export.Str_CSVFiles, FileFormatType.CSV);
                    break;
                case FileFormatType.VibrometerMat:
                    break;
            }

            if (m_SaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                InsertValidDirectory(m_SaveFileDialog.FileName);
                if ( _handleTextChanged )
                {
                    FirePageStateChanged(IsExportFileValid);
                }
            }
        }

        /// <summary>
        /// Builds a filter as "description |*extension"; for example, "CSV Files" with ".csv" gives
        /// "CSV Files |*.csv".
        /// </summary>
        private string GetFileFilter(string description, FileFormatType format)
        {
            string extension = FileNameHandling.GetFileExtension(format);
            return String.Format(CultureInfo.InvariantCulture, "{0} |*{1}", description, extension);
        }

        /// <summary>
        /// Enter re-checks the file name even when the text has not changed.
        /// </summary>
        private void OnFileNameKeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar == '\r') && _handleTextChanged)
            {
                FirePageStateChanged(IsExportFileValid);
            }
        }

        private void OnFileNameSelectionChanged(object sender, EventArgs e)
        {
            if ( _handleTextChanged )
            {
                FirePageStateChanged(IsExportFileValid);
            }
        }

        private void OnFileNameChanged(object sender, EventArgs e)
        {
            if ( _handleTextChanged )
	        {
                 FirePageStateChanged(IsExportFileValid);
	        }
        }

        /// <summary>
        /// Format the file history and data list were last built for; Activate compares against it
        /// to skip rebuilding.
        /// </summary>
        private FileFormatType _fileType;

        private void FirePageStateChanged(bool allowNext)
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        /// <summary>
        /// Keeps only history entries ending in the current format's extension, ignoring case, so
        /// "C:\a.CSV" stays for ".csv". BeginUpdate and EndUpdate bracket the refill to avoid
        /// redrawing for each item.
        /// </summary>
        private void PopulateSourcePath(StringCollection fileHistories)
        {
            m_FileName.BeginUpdate();
            m_FileName.Items.Clear();
            string extension = FileNameHandling.GetFileExtension(_wizardState.FileType);
            foreach (string fileHistory in fileHistories)
            {
                if (fileHistory.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
		        {
                    m_FileName.Items.Add(fileHistory);
	            }
            }
            m_FileName.EndUpdate();

            if (m_FileName.Items.Count > 0)
            {
                // Picks the first matching history entry; with none, it proposes the default
                // export file name in the user's Personal folder.
                m_FileName.SelectedIndex = 0;
            }
            else
            {
                var personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                m_FileName.Text = Path.Combine(personal, Resources.ExportDefaultFilename);
            }
        }

        /// <summary>
        /// The DataValue of each item is cast back to MaxFileSizeTypes in IsValid, so every item
        /// added here must carry that enum.
        /// </summary>
        private void PopulateMaximumFileSize()
        {
            m_MaxFileSize.Items.Clear();
            m_MaxFileSize.Items.Add(MaxFileSizeTypes.Unlimited, Export.Str_Unlimited);
            m_MaxFileSize.Items.Add(MaxFileSizeTypes.Size650, Export.Str_CD);
            m_MaxFileSize.Items.Add(MaxFileSizeTypes.Size4500, Export.Str_DVD);
            m_MaxFileSize.SelectedIndex = 0;
        }

        /// <summary>
        /// Keeps the user's previous choice if that index still exists in the new list. For
        /// example, index 1 from the CSV list is kept for Excel, but index 2 cannot exist in the
        /// single-item energy-monitoring list, so that list stays at index 0.
        /// </summary>
        private void InitializeExportDataType()
        {
            int index = m_data.SelectedIndex;
            m_data.Items.Clear();
            switch (_wizardState.FileType)
            {
                case FileFormatType.Excel2003:
                case FileFormatType.CSV:
                    m_data.Items.Add(ExportValues, Export.Str_Values);
                    m_data.Items.Add(ExportEvents, Export.Str_Events);
                    m_data.Items.Add(ExportValuesAndEvents, Export.Str_ValuesAndEvents);
                    m_data.SelectedIndex = 2;
                    break;
                case FileFormatType.CSVEnergyMonitoring:
                    m_data.Items.Add(ExportValues, Export.Str_Values);
                    m_data.SelectedIndex = 0;
                    break;
                case FileFormatType.VibrometerMat:
                    break;
            }

            if (index != -1 && index < m_data.Items.Count)
            {
                m_data.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Matching uses exact, case-sensitive DisplayText equality, so "C:\A.csv" and "C:\a.csv"
        /// become separate entries. A new path is appended and selected as the last item.
        /// </summary>
        private void InsertValidDirectory(string newPath)
        {
            foreach (ValueListItem fileHistory in m_FileName.Items)
            {
                if (fileHistory.DisplayText == newPath)
                {
                    m_FileName.SelectedItem = fileHistory;
                    return;
                }
            }

            // path was not present so add it
            m_FileName.Items.Add(newPath);
            m_FileName.SelectedIndex = m_FileName.Items.Count - 1;
        }

        /// <summary>
        /// Decides whether Next is enabled while the user types; the fuller checks run later in
        /// IsValid.
        /// </summary>
        private bool IsExportFileValid
        {
            get
            {
                return FileNameHandling.IsFileNameValid(m_FileName.Text, _wizardState.FileType);
            }
        }

        /// <summary>
        /// Order matters: the caption is reset first so suffixes do not pile up over repeated
        /// activations, the service and device checks can disable the box and return early, and
        /// only then does the permission decide Enabled. The database can only tick the box here;
        /// it is cleared only by a format change or the disabling branches.
        /// </summary>
        private void SetAutomaticPageEntry()
        {
            m_Repeat.Text = AutomaticResources.StrAutomaticRepeatPeridically;
            if (!IsAutomatServiceInstalled())
            {
                m_Repeat.Text += " (" + AutomaticResources.StrAutomaticNotInstalled + ")";
                m_Repeat.Checked = false;
                m_Repeat.Enabled = false;
                return;
            }
            if (!IsDevicesSupported())
            {
                m_Repeat.Text += " (" + AutomaticResources.StrAutomaticUnsupportedDevice + ")";
                m_Repeat.Checked = false;
                m_Repeat.Enabled = false;
                return;
            }
            
            m_Repeat.Enabled = _accessControlService.IsAllowed(PermissionType.AutomaticControl);

            var automatDbLayer = _wizardState.DatabaseService.AutomaticDatabaseLayer;

            // reset automatic checkbox if other export format was used previously
            if (_lastExportFormat != _wizardState.FileType)
            {
                m_Repeat.Checked = false;
                _lastExportFormat = _wizardState.FileType;
            }

            // Automatic Settings Checkbox Initialization
            if (_wizardState.FileType == FileFormatType.Excel2003 || _wizardState.FileType == FileFormatType.CSV || _wizardState.FileType == FileFormatType.CSVEnergyMonitoring)
            {
                // Excel and CSV repeats depend on a template, so without a template action the
                // checkbox is forced off and disabled, overriding the permission check.
                if (_wizardState.TemplateAction == TemplateAction.None)
                {
                    m_Repeat.Checked = false;
                    m_Repeat.Enabled = false;
                }
                else
                {
                    if (_wizardState.TemplateNode == null)
                    {
                        // A template action without a template node cannot be looked up, so the
                        // page throws rather than guess.
                        throw new NotSupportedException("SelectFileNameAndSize SetAutomaticEnabled.");
                    }

                    // Looks up jobs for this machine and template; only the first job's Activ flag
                    // is checked.
                    var excelJobs = automatDbLayer.GetAutomaticJobsByHostAndTemplate<AutomaticExcelExportJob>(Environment.MachineName, _wizardState.TemplateNode.VisualizationTemplateRef);
                    if (excelJobs != null && excelJobs.Count > 0 && excelJobs[0].Activ)
                    {
                        m_Repeat.Checked = true;
                    }
                }
            }
            else if (_wizardState.FileType == FileFormatType.Binary)
            {
                // Requires at least one selected device, and considers only the first one. The box
                // is ticked if either an active binary export job or an active delete-values job
                // exists for it.
                var binaryJobs = automatDbLayer.GetAutomaticJobsByHostAndDevice<AutomaticBinaryExportJob>(Environment.MachineName, _wizardState.SelectedDevices[0]);
                if (binaryJobs != null && binaryJobs.Count > 0 && binaryJobs[0].Activ)
                {
                    m_Repeat.Checked = true;
                }
                else
                {
                    var deleteValuesJobs = automatDbLayer.GetAutomaticJobsByHostAndDevice<AutomaticDeleteValuesJob>(Environment.MachineName, _wizardState.SelectedDevices[0]);
                    if (deleteValuesJobs != null && deleteValuesJobs.Count > 0 && deleteValuesJobs[0].Activ)
                    {
                        m_Repeat.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether a Windows service with the branded automatic-service name exists on this
        /// machine; it does not check whether that service is running.
        /// </summary>
        private static bool IsAutomatServiceInstalled()
        {
            if (!WindowsServiceController.Instance.Exists(Branding.AutomaticServiceName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true unconditionally, so SetAutomaticPageEntry always proceeds past its device
        /// check.
        /// </summary>
        private bool IsDevicesSupported()
        {
            return true;
        }
        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        private GroupBox groupBox3;
        private UltraCheckEditor m_DeleteFiles;
        private UltraButton m_OpenPathDalog;
        /// <summary>
        /// Editable combo holding the target path and the per-format history; its text drives
        /// IsExportFileValid and IsValid.
        /// </summary>
        private UltraComboEditor m_FileName;
        private Label label3;
        private UltraComboEditor m_MaxFileSize;
        private Label m_MaximumFileSizeLabel;
        private UltraCheckEditor m_Repeat;
        private SaveFileDialog m_SaveFileDialog;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label label1;
        /// <summary>
        /// Data-type list whose item values are the three export key constants.
        /// </summary>
        private UltraComboEditor m_data;

        /// <summary>
        /// Disposes designer-created components, then defers to the base control.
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
        /// Designer layout; the captions set here are replaced by localized strings in the
        /// constructor. The save dialog does not prompt about overwriting, and for binary exports
        /// IsValid calls FileNameHandling.CheckForExistingFile instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.m_MaximumFileSizeLabel = new System.Windows.Forms.Label();
            this.m_MaxFileSize = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label1 = new System.Windows.Forms.Label();
            this.m_data = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_OpenPathDalog = new Infragistics.Win.Misc.UltraButton();
            this.m_FileName = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label3 = new System.Windows.Forms.Label();
            this.m_DeleteFiles = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.m_Repeat = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.m_SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBox3.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxFileSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_data)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_FileName)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.flowLayoutPanel1);
            this.groupBox3.Controls.Add(this.m_OpenPathDalog);
            this.groupBox3.Controls.Add(this.m_FileName);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(594, 85);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Output File";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.m_MaximumFileSizeLabel);
            this.flowLayoutPanel1.Controls.Add(this.m_MaxFileSize);
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.m_data);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(9, 48);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(582, 25);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // m_MaximumFileSizeLabel
            // 
            this.m_MaximumFileSizeLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_MaximumFileSizeLabel.AutoSize = true;
            this.m_MaximumFileSizeLabel.Location = new System.Drawing.Point(3, 7);
            this.m_MaximumFileSizeLabel.Name = "m_MaximumFileSizeLabel";
            this.m_MaximumFileSizeLabel.Size = new System.Drawing.Size(94, 13);
            this.m_MaximumFileSizeLabel.TabIndex = 4;
            this.m_MaximumFileSizeLabel.Text = "Maximum file size :";
            // 
            // m_MaxFileSize
            // 
            this.m_MaxFileSize.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_MaxFileSize.Location = new System.Drawing.Point(103, 3);
            this.m_MaxFileSize.Name = "m_MaxFileSize";
            this.m_MaxFileSize.Size = new System.Drawing.Size(150, 21);
            this.m_MaxFileSize.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(259, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Data :";
            // 
            // m_data
            // 
            this.m_data.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_data.Location = new System.Drawing.Point(301, 3);
            this.m_data.Name = "m_data";
            this.m_data.Size = new System.Drawing.Size(150, 21);
            this.m_data.TabIndex = 8;
            // 
            // m_OpenPathDalog
            // 
            this.m_OpenPathDalog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OpenPathDalog.Location = new System.Drawing.Point(559, 19);
            this.m_OpenPathDalog.Name = "m_OpenPathDalog";
            this.m_OpenPathDalog.Size = new System.Drawing.Size(24, 21);
            this.m_OpenPathDalog.TabIndex = 8;
            this.m_OpenPathDalog.Text = "...";
            this.m_OpenPathDalog.Click += new System.EventHandler(this.OnOpenPathDialogClick);
            // 
            // m_FileName
            // 
            this.m_FileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_FileName.Location = new System.Drawing.Point(73, 19);
            this.m_FileName.MaxDropDownItems = 15;
            this.m_FileName.MaxMRUItems = 0;
            this.m_FileName.Name = "m_FileName";
            this.m_FileName.Size = new System.Drawing.Size(480, 21);
            this.m_FileName.TabIndex = 7;
            this.m_FileName.TextChanged += new System.EventHandler(this.OnFileNameChanged);
            this.m_FileName.SelectionChanged += new System.EventHandler(this.OnFileNameSelectionChanged);
            this.m_FileName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnFileNameKeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "File Name :";
            // 
            // m_DeleteFiles
            // 
            this.m_DeleteFiles.Location = new System.Drawing.Point(18, 120);
            this.m_DeleteFiles.Name = "m_DeleteFiles";
            this.m_DeleteFiles.Size = new System.Drawing.Size(568, 20);
            this.m_DeleteFiles.TabIndex = 9;
            this.m_DeleteFiles.Text = "Delete Data After Export Was Successful";
            // 
            // m_Repeat
            // 
            this.m_Repeat.Location = new System.Drawing.Point(18, 94);
            this.m_Repeat.Name = "m_Repeat";
            this.m_Repeat.Size = new System.Drawing.Size(568, 20);
            this.m_Repeat.TabIndex = 10;
            this.m_Repeat.Text = "Repeat Export Periodically";
            // 
            // m_SaveFileDialog
            // 
            this.m_SaveFileDialog.OverwritePrompt = false;
            // 
            // SelectFileNameAndSizePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(600, 150);
            this.Controls.Add(this.m_Repeat);
            this.Controls.Add(this.m_DeleteFiles);
            this.Controls.Add(this.groupBox3);
            this.Name = "SelectFileNameAndSize";
            this.Size = new System.Drawing.Size(600, 150);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_MaxFileSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_data)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_FileName)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
