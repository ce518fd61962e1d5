using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;
using Jalvirio.Diagramer.Common;

namespace Jalvirio.Diagramer.Application.View
{
    /// <summary>
    /// Settings Dialog
    /// </summary>
    public partial class SettingsDialog : Form
    {
        #region [Members]

        private enum TabKeys {General, Diagram, Expert}

        private ModelPropertyKeys propertyKey;
        private bool isUpdatingLocked;

        #endregion

        #region [Constructor]

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">Reference to UI model interface</param>
        public SettingsDialog(IModel model)
        {
            InitializeComponent();
            Model = model;
            InitializeUI();
        }

        #endregion

        #region [Get/Set]

        /// <summary>
        /// The publisher for error messages
        /// </summary>
        private Common.EventHandler Publisher
        {
            get { return Common.EventHandler.Instance; }
        }

        /// <summary>
        /// Reference to data model interface
        /// </summary>
        private IModel Model { get; set; }

        #endregion

        #region [InitializeUI]

        /// <summary>
        /// Initializes the UI
        /// </summary>
        private void InitializeUI()
        {
            LockUpdating();

            Text = string.Format(Strings.SettingsDialogText, Model.Path);
            okButton.Text = Strings.Ok;
            cancelButton.Text = Strings.Cancel;
            // tabs
            General.Text = Strings.SettingsDialogCommonTabText;
            Diagram.Text = Strings.SettingsDialogDiagramTabText;
            Expert.Text = Strings.SettingsDialogExpertTabText;
            // app settings
            appSettingsGroupBox.Text = Strings.SettingsDialogApplicationGroupBoxText;
            // language label
            languageLabel.Text = Strings.SettingsDialogLanguageLabelText;
            //  language combobox
            languageComboBox.Items.Clear();
            languageComboBox.Items.Add(Strings.SettingsDialogLanguageEnglischText);
            languageComboBox.Items.Add(Strings.SettingsDialogLanguageGermanText);

            if ("de-DE".Equals(Model.XmlLanguage))
            {
                languageComboBox.SelectedIndex = 1;
            }
            else if ("en-US".Equals(Model.XmlLanguage))
            {
                languageComboBox.SelectedIndex = 0;
            }

            autoRestartCheckBox.Text = Strings.SettingsDialogRestartAfterLanguageChangedText;
            autoRestartCheckBox.Checked = Model.IsAutoRestartAfterLanguageChange;
            // ask before exit
            askBeforeExitCheckBox.Text = Strings.SettingsDialogAskBeforeExitText;
            askBeforeExitCheckBox.Checked = Model.ShowExitDialog;
            // Logging settings
            loggingGroupBox.Text = Strings.SettingsDialogLoggingGroupBoxText;
            logLevelLabel.Text = Strings.SettingsDialogLoggingLevelText;
            disableLoggingCheckBox.Text = Strings.SettingsDialogLoggingDisableText;
            disableLoggingCheckBox.Checked = Model.IsLogging;

            logLevelComboBox.Items.Clear();
            logLevelComboBox.Items.Add(Strings.SettingsDialogLogLevelInfoText);
            logLevelComboBox.Items.Add(Strings.SettingsDialogLogLevelWarnungText);
            logLevelComboBox.Items.Add(Strings.SettingsDialogLogLevelErrorText);
            logLevelComboBox.Items.Add(Strings.SettingsDialogLogLevelDebugText);

            switch (Model.LogLevel)
            {
                case LogLevels.Info:
                    logLevelComboBox.SelectedIndex = 0;
                    break;
                case LogLevels.Warning:
                    logLevelComboBox.SelectedIndex = 1;
                    break;
                case LogLevels.Error:
                    logLevelComboBox.SelectedIndex = 2;
                    break;
                case LogLevels.Debug:
                    logLevelComboBox.SelectedIndex = 3;
                    break;
            }

            logFileLabel.Text = Strings.SettingsDialogLoggingOpenText;
            logFileOpenButton.Text = Strings.SettingsDialogLoggingOpenFileButtonText;
            openLogDirectoryButton.Text = Strings.SettingsDialogLoggingOpenDirButtonText;
            logFileSizeLabel.Text = Strings.SettingsDialogMaxFileSizeText;
            maxSizeBefore = (Model.MaxLogFileSize/1000).ToString(CultureInfo.InvariantCulture);
            maxLogSizeTextBox.Text = maxSizeBefore;
            // diagram settings
            diagramGroupBox.Text = Strings.SettingsDialogSettingsGroupBoxText;
            // open exported settings file
            openIniFileCheckBox.Text = Strings.SettingsDialogOpenIniFileAfterExport;
            openIniFileCheckBox.Checked = Model.OpenIniFileAfterExport;
            // open exported image file
            openImageFileAfterExportCheckBox.Text = Strings.SettingsDialogOpenImageFilerAfterExport;
            openImageFileAfterExportCheckBox.Checked = Model.OpenImageFileAfterExport;
            // open export path after export
            openExportPathCheckBox.Text = Strings.SettingsDialogOpenExportPathText;
            openExportPathCheckBox.Checked = Model.OpenPathAfterExport;
            // import directory path
            importPathLabel.Text = Strings.SettingsDialogImportPathText;
            importPathTextBox.Text = Model.ImportFilePath;
            emptyImportPathButton.Text = Strings.SettingsDialogEmptyPathText;
            // export directory path
            exportPathLabel.Text = Strings.SettingsDialogExportPathText;
            exportPathTextBox.Text = Model.ExportFilePath;
            emptyExportPathButton.Text = Strings.SettingsDialogEmptyPathText;
            // open last project file at startup
            openLastProjectFileCheckBox.Text = Strings.SettingsDialogOpenLastProjectEnabledText;
            openLastProjectFileCheckBox.Checked = Model.IsAutoOpenLastDocument;
            lastProjectExportPathLabel.Text = Strings.SettingsDialogProjectPathText;
            // last document path
            projectPathTextBox.Text = Model.LastDocumentPath;
            projectPathTextBox.Enabled = false;
            emptyProjectPathButton.Text = Strings.SettingsDialogEmptyPathText;

            if (!Model.IsAutoOpenLastDocument)
            {
                emptyProjectPathButton.Enabled = false;
                projectOpenPathButton.Enabled = false;
            }

            if (Model.ShowHiddenExportSettingsTab)
            {
                expertGroupBox.Text = Strings.SettingsDialogSettingsGroupBoxText;
                exportTargetNodesCheckBox.Text = Strings.SettingsDialogExportChannelNodesText;
                exportTargetNodesCheckBox.Checked = Model.ExportTargetNodes;
                exportEmptyBakcgroundCheckBox.Text = Strings.SettingsDialogExportBlankImageText;
                exportEmptyBakcgroundCheckBox.Checked = Model.ExportEmptyBackground;
                exportGuidelineCheckBox.Text = Strings.SettingsDialogExportGuidelinesText;
                exportGuidelineCheckBox.Checked = Model.ExportGuidelines;
            }
            else
            {
                tabControl1.TabPages.RemoveByKey(TabKeys.Expert.ToString());
            }

            UnlockUpdating();
        }

        #endregion

        #region [File/Directory]

        /// <summary>
        /// Opens a file by explorer
        /// </summary>
        /// <param name="filePath">File path that has to opened</param>
        private void OpenFileInTextEditor(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                MessageBox.Show(string.Format(Strings.SettingsDialogFileNotFound, filePath), Strings.Information, MessageBoxButtons.OK);
                return;
            }

            try
            {
                // prepare the start info
                var info = new ProcessStartInfo
                               {
                                   FileName = "explorer",
                                   Arguments = "\"" + filePath.Replace("\"", string.Empty) + "\"",
                                   UseShellExecute = true
                               };

                // start the explorer process
                var proc = new Process {StartInfo = info};
                proc.Start();
            }
            catch (Exception e)
            {
                Publisher.Publish(this, string.Format(Strings.SettingsDialogFileOpenError, filePath, e), PublishLevels.Error);
            }
        }

        /// <summary>
        /// Opens a directory by explorer
        /// </summary>
        /// <param name="path">The path that has to be opened</param>
        private void OpenDirectoryPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                MessageBox.Show(string.Format(Strings.SettingsDialogDirectoryNotFound, path), Strings.Information, MessageBoxButtons.OK);
                return;
            }

            // prepare the start info
            var info = new ProcessStartInfo
            {
                FileName = "explorer",
                Arguments = "\"" + path.Replace("\"", string.Empty) + "\"",
                UseShellExecute = true
            };

            // start the explorer process
            var proc = new Process { StartInfo = info };
            proc.Start();
        }

        /// <summary>
        /// Gets the directory of a file or directory
        /// </summary>
        /// <param name="path">The path as a directory or file</param>
        /// <returns>The directory, otherwise "null"</returns>
        private string GetDirectoryPath(string path)
        {
            // check if not null or empty
            if ( string.IsNullOrEmpty(path))
            {
                MessageBox.Show(string.Format(Strings.SettingsDialogDirectoryNotFound, path), Strings.Information, MessageBoxButtons.OK);
                return null;
            }

            // if it's a file path, reduce it to the parent directory
            if (File.Exists(path))
            {
                path = Path.GetDirectoryName(path);
            }

            // check if it's a directory and is not null
            if (path == null || !Directory.Exists(path))
            {
                MessageBox.Show(string.Format(Strings.SettingsDialogDirectoryNotFound, path), Strings.Information, MessageBoxButtons.OK);
                return null;
            }

            return path;
        }

        /// <summary>
        /// Shows a file browser dialog and returns the file path of a directory
        /// </summary>
        /// <param name="defaultDir">The current directory where the explorer shows first</param>
        /// <param name="description">The additional description text</param>
        /// <returns>The selected directory, otherwise null</returns>
        public string GetDirectoryExplorer(string defaultDir, string description)
        {
            var dirBrowser = new FolderBrowserDialog
                                 {
                                     Description = description,
                                     ShowNewFolderButton = false
                                 };

            // set the default dir
            if (string.IsNullOrEmpty(dirBrowser.SelectedPath))
            {
                dirBrowser.SelectedPath = defaultDir;
            }

            // if the user canceled, exist and do nothing
            DialogResult result = dirBrowser.ShowDialog();
            if (result != DialogResult.OK)
            {
                return null;
            }

            return dirBrowser.SelectedPath;
        }

        /// <summary>
        /// Shows a file browser dialog and returns the file path of a file
        /// </summary>
        /// <param name="defaultDir">The current directory where the explorer shows first</param>
        /// <param name="description">The additional description text</param>
        /// <param name="filter">The filter for the different kind of files for example "Text Files (*.txt)|*.txt|All Files (*.*)|*.*"</param>
        /// <returns>The selected directory, otherwise null</returns>
        public string GetFilePathExplorer(string defaultDir, string description, string filter)
        {
            var fileExplorer = new OpenFileDialog
            {
                Filter = filter,
                Title = description,
                InitialDirectory = defaultDir
            };

            DialogResult result = fileExplorer.ShowDialog();

            return DialogResult.OK == result && !string.IsNullOrEmpty(fileExplorer.FileName) ? fileExplorer.FileName : null;
        }

        #endregion

        #region [Update]

        /// <summary>
        /// It locks the updating of the gui controls (for setting in gui)
        /// </summary>
        private void LockUpdating()
        {
            isUpdatingLocked = true;
        }

        /// <summary>
        /// It unlocks the updating of gui elements
        /// </summary>
        private void UnlockUpdating()
        {
            isUpdatingLocked = false;
        }

        #endregion

        #region [Exists]

        /// <summary>
        /// Checks directory path
        /// </summary>
        private bool ExistsDirectory(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        /// <summary>
        /// Checks file path
        /// </summary>
        private bool ExistsFile(string filePath)
        {
            return !string.IsNullOrEmpty(filePath) && File.Exists(filePath);
        }
        #endregion

        #region [Key Change]

        /// <summary>
        /// The caller must set the changed key
        /// </summary>
        public ModelPropertyKeys ChangeKeys
        {
            get { return propertyKey; }
            private set
            {
                if (isUpdatingLocked) return;
                propertyKey = value;
            }
        }

        #endregion
        #region [Events Handling]

        #region [Events Open Path]

        /// <summary>
        /// Handles event click, opens an explorer to select a directory (import path)
        /// </summary>
        private void openImportPathButton_Click(object sender, EventArgs e)
        {
            string result = GetDirectoryExplorer(
                ExistsDirectory(Model.ImportFilePath) ? Model.ImportFilePath : Environment.CurrentDirectory,
                Strings.SettingsDialogSelectImportPathText);

            if (!ExistsDirectory(result))
                return;

            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.ImportFilePath);
            Model.ImportFilePath = result;
            importPathTextBox.Text = result;
        }

        /// <summary>
        /// Handles event click, opens an explorer to select a directory (export path)
        /// </summary>
        private void exportOpenPathButton_Click(object sender, EventArgs e)
        {
            string result = GetDirectoryExplorer(
                ExistsDirectory(Model.ExportFilePath) ? Model.ExportFilePath : Environment.CurrentDirectory,
                Strings.SettingsDialogSelectExportPathText);

            if (!ExistsDirectory(result))
                return;

            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.ExportFilePath);
            Model.ExportFilePath = result;
            exportPathTextBox.Text = result;
        }

        /// <summary>
        /// Empties the export directory path
        /// </summary>
        private void emptyExportPathButton_Click(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.ExportFilePath);
            Model.ExportFilePath = string.Empty;
            exportPathTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Empties the import directory path
        /// </summary>
        private void emptyImportPathButton_Click(object sender, EventArgs e)
        {

            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.ImportFilePath);
            Model.ImportFilePath = string.Empty;
            importPathTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Handles the "Open..." dialog for the last active project
        /// </summary>
        private void projectOpenPathButton_Click(object sender, EventArgs e)
        {
            string dir = GetDirectoryPath(Model.LastDocumentPath);
            if (!ExistsDirectory(dir))
            {
                dir = Environment.CurrentDirectory;
            }

            // get the path
            string filePath = GetFilePathExplorer(dir,
                                                  Strings.SettingsDialogSelectProjectPathFileExplorerText,
                                                  Strings.SettingsDialogSelectProjectPathFileExplorerFilter);

            if (!ExistsFile(filePath))
                return;

            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.LastDocumentPath);
            Model.LastDocumentPath = filePath;
            projectPathTextBox.Text = filePath;
        }

        #endregion

        #region [Empty project Path]

        /// <summary>
        /// Empties the project path
        /// </summary>
        private void emptyProjectPathButton_Click(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.LastDocumentPath);
            Model.LastDocumentPath = string.Empty;
            projectPathTextBox.Text = string.Empty;
        }

        #endregion

        #endregion

        #region [Changes Event Handling ]

        /// <summary>
        /// Enables or disables the empty and open button for last project path changes
        /// </summary>
        private void openLastProjectFileCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            emptyProjectPathButton.Enabled = openLastProjectFileCheckBox.Checked;
            projectOpenPathButton.Enabled = openLastProjectFileCheckBox.Checked;
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.OpenLastDocumentAtStartup);
            Model.IsAutoOpenLastDocument = openLastProjectFileCheckBox.Checked;
        }

        /// <summary>
        /// Opens after export image file checkbox event handling
        /// </summary>
        private void openImageFileAfterExportCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.OpenImageFileAfterExport);
            Model.OpenImageFileAfterExport = openImageFileAfterExportCheckBox.Checked;
        }

        /// <summary>
        /// Opens after export *.ini file checkbox event hanlding
        /// </summary>
        private void openIniFileCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.OpenIniFileAfterExport);
            Model.OpenIniFileAfterExport = openIniFileCheckBox.Checked;
        }

        /// <summary>
        /// Opens after export export path checkbox event handling
        /// </summary>
        private void openExportPathCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.OpenPathAfterExport);
            Model.OpenPathAfterExport = openExportPathCheckBox.Checked;
        }

        /// <summary>
        /// Language book changed event handling
        /// </summary>
        private void languageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.XmlLanguage);

            switch (languageComboBox.SelectedIndex)
            {
                case 0: // en-US
                    Model.XmlLanguage = "en-US";
                    break;
                case 1: // de-DE
                    Model.XmlLanguage = "de-DE";
                    break;
            }
        }

        /// <summary>
        /// Restart after language changed book event handling
        /// </summary>
        private void autoRestartCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.IsAutoRestartAfterLanguageChange);
            Model.IsAutoRestartAfterLanguageChange = autoRestartCheckBox.Checked;
        }

        /// <summary>
        /// Ask before exit check box event handling
        /// </summary>
        private void askBeforeExitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.ShowExitDialog);
            Model.ShowExitDialog = askBeforeExitCheckBox.Checked;
        }

        /// <summary>
        /// Logevel combor box event handling
        /// </summary>
        private void logLevelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.XmlLogLevel);
            Model.XmlLogLevel = ((LogLevels) logLevelComboBox.SelectedIndex).ToString();
        }

        /// <summary>
        /// Disable logging check box event handling
        /// </summary>
        private void disableLoggingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.IsLogging);
            Model.IsLogging = disableLoggingCheckBox.Checked;
        }

        /// <summary>
        /// Opens the logging file as text in files
        /// </summary>
        private void logFileOpenButton_Click(object sender, EventArgs e)
        {
            OpenFileInTextEditor(Model.LogPath);
        }

        /// <summary>
        /// Open the logging folder as explorer
        /// </summary>
        private void openLogDirectoryButton_Click(object sender, EventArgs e)
        {
            string path = GetDirectoryPath(Model.LogPath);
            if (path == null)
            {
                return;
            }

            OpenDirectoryPath(path);
        }

        /// <summary>
        /// Max log file size key press event handling
        /// </summary>
        private void maxLogSizeTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (isUpdatingLocked) return;
            base.OnKeyPress(e);

            // get the string that the user would enter
            string txt = e.KeyChar.ToString(CultureInfo.InvariantCulture);

            // check if it's a digit, if not check for negative sign, 
            // if support for negative numbers is off or if the sign has already been encountered, 
            // signal the variable to suppress the event and exit
            if (Char.IsDigit(txt, 0) == false)
            {
                // the negative sign is never accepted
                NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
                if (txt.Equals(numberFormatInfo.NegativeSign) == true)
                {
                    e.Handled = true;
                    return;
                }

                // the Ctrl-C is for copy while the ChrW(22) is the sequence for a paste operation
                // both need to be enabled since cut\paste is an external operation, regardless of being allowed with
                // the TextBox control
                if ((e.KeyChar == 0x16 || e.KeyChar == 0x3) && (ModifierKeys & Keys.Control) == Keys.Control)
                    return;

                // the backspace character is also enabled
                if (e.KeyChar == 8)
                    return;

                e.Handled = true;
            }
        }

        /// <summary>
        /// The last accepted max log file size text
        /// </summary>
        private string maxSizeBefore = string.Empty;

        /// <summary>
        /// Max log file size event handling
        /// </summary>
        private void maxLogSizeTextBox_TextChanged(object sender, EventArgs e)
        {
            if (isUpdatingLocked) return;

            int res;
            if (!int.TryParse(maxLogSizeTextBox.Text, out res))
                return;
            if (res < 100)
            {
                maxLogSizeTextBox.Text = (100).ToString(CultureInfo.InvariantCulture);
            }
            if (res > 5000)
            {
                maxLogSizeTextBox.Text = maxSizeBefore;
            }
            maxSizeBefore = maxLogSizeTextBox.Text;

            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.MaxLogFileSize);
            Model.MaxLogFileSize = int.Parse(maxLogSizeTextBox.Text) * 1000;
        }

        /// <summary>
        /// Export target node event hanlding
        /// </summary>
        private void exportTargetNodesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.ExportTargetNodes);
            Model.ExportTargetNodes = exportTargetNodesCheckBox.Checked;
        }

        /// <summary>
        /// Export guidelines event handling
        /// </summary>
        private void exportGuidelineCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.ExportGuideLines);
            Model.ExportGuidelines = exportGuidelineCheckBox.Checked;
        }

        /// <summary>
        /// Export empty background event handling
        /// </summary>
        private void exportEmptyBakcgroundCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeKeys = ChangeKeys.Add(ModelPropertyKeys.ExportEmptyBackground);
            Model.ExportEmptyBackground = exportEmptyBakcgroundCheckBox.Checked;
        }

        #endregion
    }
}
