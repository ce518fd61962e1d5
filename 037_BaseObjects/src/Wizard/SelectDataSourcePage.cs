/*
 * Lets the user pick the file or files to import on one import wizard page, and stores the chosen
 * paths and file format in the shared ImportWizardState. Each time the page is activated, three
 * permission flags are read from the access control service. Those flags then drive the dialog
 * filter, multi-selection, per-file checks and the format switch in IsValid. Any change to the
 * path text, whether typed, picked from the history drop-down or set from the dialog, goes through
 * UpdateStates. UpdateStates raises PageStateChanged to enable or disable Next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Import;

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
    [System.ComponentModel.ToolboxItem(false)]
    internal partial class SelectDataSourcePage : UserControl, IWizardPage
    {
        /// <summary>
        /// Extensions are held in upper case because every comparison first upper-cases the input
        /// with the invariant culture or compares ignoring case.
        /// </summary>
        private const string FILE_EXTENSION_FDM = ".FDM";
        private const string FILE_EXTENSION_XLS = ".XLS";
        private const string FILE_EXTENSION_CSV = ".CSV";
        private const string FILE_EXTENSION_RSD = ".RSD";
        private const string FILE_EXTENSION_ZIP = ".ZIP";
        private const string FILE_EXTENSION_SETTINGS = ".SETTINGS";

        /// <summary>
        /// Nothing is ever added, so the wizard receives an empty toolbar for this page.
        /// </summary>
        private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();
        private readonly ImportWizardState _wizardState;
        /// <summary>
        /// The three flags start false and are set only in Activate, so before the first activation
        /// every file is rejected.
        /// </summary>
        private bool _isBinaryFileAllowed;

        private bool _isExcelCsvFileAllowed;
        private bool _isSettingsFileAllowed;
        private readonly IAccessControlService _accessControlService;

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectDataSourcePage"/> class. 
        /// </summary>
        public SelectDataSourcePage(ImportWizardState importWizardState)
        {
            // InitializeComponent must run first because m_GroupBox and m_FilePath are created
            // there.
            InitializeComponent();
            m_GroupBox.Text = Resources.Str_SelectFile;
            _wizardState = importWizardState;
            _accessControlService = _wizardState.AccessControlService;
            // Fills the path box from the stored import history.
            PopulateSourcePath();
        }

        #endregion

        #region Public Properties

        public IToolBarItemCollection ToolBarItems
        {
            get { return _toolBarItems; }
        }

        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            // The permissions are re-read on every activation, so a change in rights between
            // visits is reflected in the filter and the checks.
            _isBinaryFileAllowed = _wizardState.AccessControlService.IsAllowed(PermissionType.FdmBinaryFileImportAccess);
            _isExcelCsvFileAllowed = _wizardState.AccessControlService.IsAllowed(PermissionType.CsvFileImportAccess);
            _isSettingsFileAllowed = _wizardState.AccessControlService.IsAllowed(PermissionType.FdaBinaryFileImportAccess);
            m_OpenFileDialog.Filter = CreateFileDialogFilter();
            // Multi-selection is offered only to users allowed to import settings, the only type
            // that can be combined into one selection.
            m_OpenFileDialog.Multiselect = _isSettingsFileAllowed;
            // Re-evaluates any path already in the box under the new permissions.
            UpdateStates();
        }

        public void Deactivate()
        {
        }

        public string HeaderString
        {
            get { return Resources.Str_SelectSource; }
        }

        public UserControl Page
        {
            get { return this; }
        }

        public bool IsValid
        {
            get
            {
                var isValid = false;
                // The extension is taken from the whole text, so for "a.settings;b.settings" it is
                // that of the last entry, ".settings". UpdateStates has already required all
                // entries to share one extension.
                var fileExtension = Path.GetExtension(m_FilePath.Text);
                if (String.IsNullOrEmpty(fileExtension))
                {
                    return false;
                }

                // The split path list is stored in the wizard state before the type is known, so
                // it is written even when the result turns out false.
                _wizardState.FullFileNames = GetFiles();
                switch (fileExtension.ToUpper(CultureInfo.InvariantCulture))
                {
                    case FILE_EXTENSION_FDM:
                        if (_isBinaryFileAllowed)
                        {
                            // Even when the cached flag allows the type, the permission request is
                            // made each time this property is read, and its answer alone decides
                            // validity. The format is recorded regardless of that answer.
                            isValid = _accessControlService.RequestFdaPermission(PermissionType.FdmBinaryFileImportAccess);
                            _wizardState.FileType = Common.Interfaces.Enums.FileFormatType.Binary;
                        }
                        break;
                    case FILE_EXTENSION_XLS:
                        if (_isExcelCsvFileAllowed)
                        {
                            isValid = _accessControlService.RequestFdaPermission(PermissionType.CsvFileImportAccess);
                            _wizardState.FileType = Common.Interfaces.Enums.FileFormatType.Excel2003;
                        }
                        break;
                    case FILE_EXTENSION_CSV:
                        if (_isExcelCsvFileAllowed)
                        {
                            isValid = _accessControlService.RequestFdaPermission(PermissionType.CsvFileImportAccess);
                            _wizardState.FileType = Common.Interfaces.Enums.FileFormatType.CSV;
                        }
                        break;
                    case FILE_EXTENSION_RSD:
                        if (_isBinaryFileAllowed)
                        {
                            isValid = _accessControlService.RequestFdaPermission(PermissionType.FdmBinaryFileImportAccess);
                            _wizardState.FileType = Common.Interfaces.Enums.FileFormatType.Rsd;
                        }
                        break;
                    case FILE_EXTENSION_SETTINGS:
                    // ZIP and SETTINGS map to the same Settings format and the same permission.
                    case FILE_EXTENSION_ZIP:
                        if (!_isSettingsFileAllowed)
                        {
                            break;
                        }
                        isValid = _accessControlService.RequestFdaPermission(PermissionType.FdaBinaryFileImportAccess);
                        _wizardState.FileType = Common.Interfaces.Enums.FileFormatType.Settings;
                        break;
                }

                // Unknown extensions fall through with isValid still false.
                return isValid;
            }
        }

        /// <summary>
        /// Occurs when [page state changed].
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        #endregion

        /// <summary>
        /// Fires the page state changed.
        /// </summary>
        /// <param name="allowNext">if set to <c>true</c> [allow next].</param>
        private void FirePageStateChanged(bool allowNext)
        {
            // The delegate is copied to a local so a handler removed after the null check cannot
            // cause a null call.
            var pageStateChanged = PageStateChanged;
            if (pageStateChanged != null)
            {
                pageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        private void OnOpenPathDialogClick(object sender, EventArgs e)
        {
            // Only the first selected path is used to seed the dialog's folder, and only when it
            // exists, has an allowed extension and is absolute.
            var fileName = GetFiles().FirstOrDefault();
            if (IsFileValid(fileName))
            {
                if (Path.IsPathRooted(fileName))
                {
                    m_OpenFileDialog.InitialDirectory = Path.GetDirectoryName(fileName);
                }
            }

            if (m_OpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                // FileNames is used rather than FileName so multi-selected settings files are all
                // kept.
                SetFiles(m_OpenFileDialog.FileNames);
                UpdateStates();
            }
        }

        private void OnFilePathTextChanged(object sender, EventArgs e)
        {
            UpdateStates();
        }

        /// <summary>
        /// Prepares the source path drop down combo box.
        /// </summary>
        private void PopulateSourcePath()
        {
            m_FilePath.BeginUpdate();
            // Rebuilds the list from scratch so repeated calls do not duplicate history entries.
            m_FilePath.Items.Clear();

            foreach (var path in _wizardState.OptionService.ImportFileHistory)
            {
                m_FilePath.Items.Add(path);
            }
            m_FilePath.EndUpdate();

            if (m_FilePath.Items.Count > 0)
            {
                // Preselects the first history entry, so the box is not empty when history exists.
                m_FilePath.SelectedIndex = 0;
            }
        }

        private void InsertFileToDropDownList(string newPath)
        {
            foreach (var item in m_FilePath.Items)
            {
                // Matching on the displayed text keeps a path that is already listed from being
                // added a second time; the existing entry is selected instead.
                if (item.DisplayText == newPath)
                {
                    m_FilePath.SelectedItem = item;
                    return;
                }
            }

            m_FilePath.Items.Add(newPath);
            // A newly added path goes to the end of the list and becomes the selection.
            m_FilePath.SelectedIndex = m_FilePath.Items.Count - 1;
        }

        /// <summary>
        /// Requires the file to exist on disk and its extension to belong to a group the user is
        /// currently permitted to import. For example, "data.CSV" passes only when CSV/Excel import
        /// is allowed.
        /// </summary>
        private bool IsFileValid(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return false;
            }

            if (!File.Exists(fileName))
            {
                return false;
            }

            var fileExtension = Path.GetExtension(fileName);
            if (String.IsNullOrEmpty(fileExtension))
            {
                return false;
            }

            fileExtension = fileExtension.ToUpper(CultureInfo.InvariantCulture);

            if (_isBinaryFileAllowed)
            {
                if (fileExtension == FILE_EXTENSION_FDM || fileExtension == FILE_EXTENSION_RSD)
                {
                    return true;
                }
            }

            if (_isExcelCsvFileAllowed)
            {
                if (fileExtension == FILE_EXTENSION_XLS || fileExtension == FILE_EXTENSION_CSV)
                {
                    return true;
                }
            }

            if (_isSettingsFileAllowed)
            {
                if (fileExtension == FILE_EXTENSION_SETTINGS || fileExtension == FILE_EXTENSION_ZIP)
                {
                    return true;
                }
            }

            return false;
        }

        private IList<string> GetFiles()
        {
            // Entries are separated by ';' and trimmed. For " a.csv ; ;b.csv", the middle blank
            // entry survives the split and becomes an empty string after Trim, which IsFileValid
            // then rejects.
            var files = m_FilePath.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            return files.Select(f => f.Trim()).ToList();
        }

        private void SetFiles(string[] files)
        {
            if (files.Length > 0)
            {
                var extensions = files.Select(Path.GetExtension).ToList();

                // A joined list is written only when every selected file is .SETTINGS. A selection
                // containing a ZIP or any other type keeps just the first file.
                if (extensions.All(e => String.Equals(e, FILE_EXTENSION_SETTINGS, StringComparison.OrdinalIgnoreCase)))
                {
                    m_FilePath.Text = string.Join(";", files);
                }
                else
                {
                    m_FilePath.Text = files[0];
                    // Only single-file selections are added to the drop-down list, not joined
                    // lists.
                    InsertFileToDropDownList(files[0]);
                }
            }
            else
            {
                // A cancelled or empty selection clears the box, which raises the text-changed
                // handler and disables Next.
                m_FilePath.Text = String.Empty;
            }
        }

        private void UpdateStates()
        {
            var fileNames = GetFiles();
            var extensions = fileNames.Select(Path.GetExtension).ToList();
            if (extensions.Count > 0)
            {
                // Every entry must share the first entry's extension, ignoring case.
                var sameExtensions = extensions.All(e => String.Equals(extensions[0], e, StringComparison.OrdinalIgnoreCase));
                var validFiles = fileNames.All(IsFileValid);
                // More than one file is accepted only when the first is .SETTINGS. Combined with
                // the same-extension rule, two .zip files disable Next while two .settings files
                // may enable it.
                var settingsFileSelected = (string.Equals(FILE_EXTENSION_SETTINGS, extensions[0], StringComparison.OrdinalIgnoreCase) || fileNames.Count == 1);
                FirePageStateChanged(sameExtensions && validFiles && settingsFileSelected);
                return;
            }

            // An empty box or one holding only separators never allows moving on.
            FirePageStateChanged(false);
        }

        /// <summary>
        /// The filter lists one combined entry covering every permitted extension first, followed
        /// by one entry per type, so the dialog opens on the combined filter by default.
        /// </summary>
        private string CreateFileDialogFilter()
        {
            var filterFiles = new List<string>();
            if (_isBinaryFileAllowed)
            {
                filterFiles.Add(FILE_EXTENSION_FDM);
                filterFiles.Add(FILE_EXTENSION_RSD);
            }
            if (_isExcelCsvFileAllowed)
            {
                filterFiles.Add(FILE_EXTENSION_CSV);
                filterFiles.Add(FILE_EXTENSION_XLS);
            }
            if (_isSettingsFileAllowed)
            {
                filterFiles.Add(FILE_EXTENSION_SETTINGS);
                filterFiles.Add(FILE_EXTENSION_ZIP);
            }

            var filters = new List<string>();
            filters.Add(CreateFilterEntry(Resources.FileDescriptionAll, filterFiles.ToArray()));
            if (_isBinaryFileAllowed)
            {
                filters.Add(CreateFilterEntry(Common.Resources.Export.Resources.Str_BinaryFiles, new[] {FILE_EXTENSION_FDM}));
                filters.Add(CreateFilterEntry(Resources.FileDescriptionRsd, new[] { FILE_EXTENSION_RSD }));
            }
            if (_isExcelCsvFileAllowed)
            {
                filters.Add(CreateFilterEntry(Common.Resources.Export.Resources.Str_CSVFiles, new[] {FILE_EXTENSION_CSV}));
                filters.Add(CreateFilterEntry(Common.Resources.Export.Resources.Str_ExcelFiles, new[] {FILE_EXTENSION_XLS}));
            }
            if (_isSettingsFileAllowed)
            {
                filters.Add(CreateFilterEntry(Resources.FileDescriptionZip, new[] { FILE_EXTENSION_ZIP }));
                filters.Add(CreateFilterEntry(Resources.FileDescriptionSettings, new[] { FILE_EXTENSION_SETTINGS }));
            }

            // Entries are joined with '|', the separator between filters in the dialog's Filter
            // format.
            return string.Join("|", filters.ToArray());
        }

        private string CreateFilterEntry(string description, params string[] fileTypes)
        {
            // Patterns are lower-cased and prefixed with '*', so ".CSV" becomes "*.csv", and
            // several types are joined with ';'.
            var extensions = string.Join(";", fileTypes.Select(f => "*"+ f.ToLowerInvariant()).ToArray());

            // The pattern appears both in the visible label and in the filter part, e.g. "CSV
            // (*.csv)|*.csv".
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})|{1}", description, extensions);
        }
    }
}
