/*
 * A WinForms control that edits a target's global settings: project name, device type, signal
 * group, background image path, font size, text alignment and channel description visibility.
 * Initialize copies values from an ITarget, or defaults when it is null, plus the model's document
 * history into properties. InitializeSafely then runs on the UI thread, fills the combo boxes and
 * selects the entries that match those values. Each control's change handler writes the choice
 * back into a property and calls ValidateInput, which marks errors beside the info icons, sets
 * IsDirty and raises OnInputChanged. Initialize has to run first, because InitializeSafely reads
 * the properties it sets.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Diagramer.Interfaces;
using System.IO;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Res = Jalvirio.Diagramer.Resources;
using Brand = Jalvirio.Diagramer.Branding.Brandix;

namespace Jalvirio.Diagramer.Application.View.Targets
{
    public class TargetGlobalSettingsControl : UserControl 
    {
        #region Constants
        /// <summary>
        /// How long a tooltip stays visible, in milliseconds, as the duration passed to
        /// ToolTip.Show.
        /// </summary>
        private const int VisibleTime = 3000;
        #endregion

        #region Construction
        /// <summary>
        /// Only builds the designer controls; the combo boxes stay empty until Initialize runs.
        /// </summary>
        public TargetGlobalSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the controls from the properties set by Initialize, so it must run after them and
        /// on the UI thread. Setting SelectedIndex here fires the matching change handlers, which
        /// set the Xml* values and validate.
        /// </summary>
        private void InitializeSafely() 
        {
            // Replaces the designer placeholder texts with the resource strings.
            this.deviceTypLabel.Text        = Res.Strings.ProjectDeviceType;
            this.projectNameLabel.Text      = Res.Strings.Projectname;
            this.labelBackground.Text       = Res.Strings.ProjectBackImagePath;
            this.projectGroupBox.Text       = Res.Strings.ProjectSettingsGroupBoxCommonInfo;
            this.fontSizeLabel.Text         = Res.Strings.ProjectFontSize;
            this.textAlignLabel.Text        = Res.Strings.ProjectTextAlign;
            this.channelDescriptionLabel.Text = Res.Strings.ProjectChannelDescription;
            this.groupNumberLabel.Text      = Res.Strings.ProjectSettingsSignalGroupName;

            // CheckFilePath
            this.ImageFilePath              = File.Exists(this.ImageFilePath) ? this.ImageFilePath : String.Empty;
            // When this changes the text, TextChanged routes the value through
            // SetImageFilePathSafely, which also updates ImageLastBrowseDirPath and validates.
            this.imagePathTextBox.Text      = this.ImageFilePath;

            // Makes sure item 0 exists, because SelectedIndex is set to 0 below and would fail on
            // an empty list.
            if (!this.projectNameComboBox.Items.Contains(Res.Strings.ProjectNameDefault))
            {
                this.projectNameComboBox.Items.Add(Res.Strings.ProjectNameDefault);
            }

            //project Settings
            foreach (string p in this.DocumentHistory)
            {
                this.projectNameComboBox.Items.Add(p);
            }
            // The name is saved first because selecting index 0 fires SelectedIndexChanged, which
            // overwrites ProjectName with item 0's text. For example, a saved "Line A" first
            // becomes the default name and is then restored through Text.
            String projectName = this.ProjectName;
            this.projectNameComboBox.SelectedIndex = 0;
            this.projectNameComboBox.Text = projectName;
            this.ProjectName = this.projectNameComboBox.Text;

            //Device Settings
            this.deviceTypComboBox.Items.Add(Res.Strings.ProjectTargetDefaultName);
            this.deviceTypComboBox.Items.Add(Brand.TargetRSG40Name);
            this.deviceTypComboBox.Items.Add(Brand.TargetRSG45Name);
            this.deviceTypComboBox.Items.Add(Brand.TargetRSG45TouchName);
            
            // Indexes follow the item order added above. TargetKeys.None, or any other key,
            // selects the placeholder at 0, which ValidateInput reports as invalid.
            switch (this.TargetKey)
            {
                case TargetKeys.RSG40:
                    this.deviceTypComboBox.SelectedIndex = 1;
                    break;
                case TargetKeys.RSG45:
                    this.deviceTypComboBox.SelectedIndex = 2;
                    break;
                case TargetKeys.RSG45Touch:
                    this.deviceTypComboBox.SelectedIndex = 3;
                    break;
                default:
                    this.deviceTypComboBox.SelectedIndex = 0;
                    break;
            }

            //Font Size
            this.fontSizeComboBox.Items.Add(Res.Strings.ProjectFontSizeSmall);
            this.fontSizeComboBox.Items.Add(Res.Strings.ProjectFontSizeMedium);
            this.fontSizeComboBox.Items.Add(Res.Strings.ProjectFontSizeLarge);
            this.fontSizeComboBox.Items.Add(Res.Strings.ProjectFontSizeExtraLarge);

            // There is no default case, so a key not listed here leaves the selection as it was
            // and XmlFontSize is not set by this step.
            switch (this.FontSizeKey) 
            {
                case FontSizeKeys.Small:
                    this.fontSizeComboBox.SelectedIndex = 0;
                    break;
                case FontSizeKeys.Medium:
                    this.fontSizeComboBox.SelectedIndex = 1;
                    break;
                case FontSizeKeys.Large:
                    this.fontSizeComboBox.SelectedIndex = 2;
                    break;
                case FontSizeKeys.ExtraLarge:
                    this.fontSizeComboBox.SelectedIndex = 3;
                    break;
            }

            //Textalign
            this.textAlignComboBox.Items.Add(Res.Strings.ProjectTextLeftAlign);
            this.textAlignComboBox.Items.Add(Res.Strings.ProjectTextRightAlign);

            // Keys other than Left and Right leave the selection unchanged.
            switch (this.TextOrientationKey)
            {
                case TextOrientationKeys.Left:
                    this.textAlignComboBox.SelectedIndex = 0;
                    break;
                case TextOrientationKeys.Right:
                    this.textAlignComboBox.SelectedIndex = 1;
                    break;
                default:
                    break;
            }

            // ChannelDescription
            this.channelDescComboBox.Items.Add(Res.Strings.ProjectHideChannelDescription);
            this.channelDescComboBox.Items.Add(Res.Strings.ProjectShowChannelDescription);
            // Keys other than Hide and Show leave the selection unchanged.
            switch (this.ChannelDescriptionVisibilityKey)
            {
                case ChannelDescriptionVisibilityKeys.Hide:
                    this.channelDescComboBox.SelectedIndex = 0;
                    break;
                case ChannelDescriptionVisibilityKeys.Show:
                    this.channelDescComboBox.SelectedIndex = 1;
                    break;
                default:
                    break;
            }
            
            //Signal Groups
            for (int i = 1; i < (10 + 1); i++) {
                this.signalGroupComboBox.Items.Add(i);
            }
            // Items hold boxed ints, so IndexOf finds SignalGroup by value: group 3 gives index 2.
            // A value outside 1 to 10 gives -1, which Math.Max turns into 0, and the handler then
            // sets SignalGroup to 1.
            signalGroupComboBox.SelectedIndex = Math.Max(0, signalGroupComboBox.Items.IndexOf(this.SignalGroup));

            // final dirty validation
            this.ValidateInput();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clears all marks and rechecks every field from scratch, so IsDirty reflects only the
        /// current state. It returns true when at least one check failed.
        /// </summary>
        private bool ValidateInput()
        {
            this.IsDirty = false;
            this.errorProvider.Clear();

            // The check uses <= 0 so that both the placeholder (0) and no selection (-1) count as
            // invalid.
            if (this.deviceTypComboBox.SelectedIndex <= 0)
            {
                this.errorProvider.SetError(this.devicePictureBox, Res.Strings.ProjectSettingsTargetInvalid);
                this.IsDirty = true;
            }
            // An empty path is accepted, because the background image is optional. Only a
            // non-empty path that does not exist is flagged.
            if (!String.IsNullOrEmpty(this.imagePathTextBox.Text) && !File.Exists(this.imagePathTextBox.Text))
            {
                this.errorProvider.SetError(this.dirPictureBox, Res.Strings.ProjectSettingsImagePathInvalid);
                this.IsDirty = !File.Exists(this.imagePathTextBox.Text);
            }
            if (String.IsNullOrEmpty(this.projectNameComboBox.Text))
            {
                this.errorProvider.SetError(this.projectPictureBox, Res.Strings.ProjectSettingsNameInvalid);
                this.IsDirty = true;
            }

            
            // Raised on every validation, even when nothing changed, so listeners always receive
            // the latest IsDirty.
            FireOnInputChanged();
            return this.IsDirty;
        }

        /// <summary>
        /// setTextBox is true when the path comes from the file dialog. It is false when it comes
        /// from the text box itself, which already holds the value.
        /// </summary>
        private void SetImageFilePathSafely(String filePath, Boolean setTextBox) 
        {
            if (setTextBox)
            {
                this.imagePathTextBox.Text = filePath;
            }

            this.ImageFilePath = filePath;
            // An empty path clears the browse directory. A path with invalid characters keeps the
            // previous directory, since Path.GetDirectoryName can reject such input. Otherwise
            // "C:\img\bg.png" yields "C:\img".
            this.ImageLastBrowseDirPath = String.IsNullOrEmpty(filePath) ? String.Empty
                : (filePath.IndexOfAny(Path.GetInvalidPathChars()) >= 0 ? this.ImageLastBrowseDirPath : Path.GetDirectoryName(filePath));
            this.ValidateInput();
        }

        /// <summary>
        /// Disposes the previous tooltip first, so at most one info tooltip from this control is
        /// alive. It appears 20 pixels to the right of the icon.
        /// </summary>
        private void ShowTooltip(String text, PictureBox sender, params Object[] args) 
        {
            if (this.infoText != null) 
            {
                this.infoText.Dispose();
                this.infoText = null;
            }

            // With no extra arguments, params gives an empty array rather than null, so the text
            // still passes through String.Format.
            String str = (args != null) ? String.Format(text, args) : text;
            this.infoText = new ToolTip();
            this.infoText.Show(str, sender, 20, 0, VisibleTime);
        }

        private void FireOnInputChanged()
        {
            if (OnInputChanged != null)
            {
                this.OnInputChanged(this, new InputChangedEventArgs(this.IsDirty));
            }
        }
        #endregion

        #region Init
        /// <summary>
        /// model must not be null, because its DocumentHistory is read without a check. The history
        /// is copied into a new list, so later changes to the model's list are not reflected here.
        /// </summary>
        public void Initialize(ITarget target, IModel model)
        {
            this.DocumentHistory = new List<string>(model.DocumentHistory);

            // initialize project properties
            if (target != null)
            {
                this.ImageFilePath = target.ImageFilePath;
                this.ImageLastBrowseDirPath = target.ImageLastBrowseDirPath;
                this.ImageWidth = target.ImageWidth;
                this.ImageHeight = target.ImageHeight;

                this.ProjectName = target.Name;
                this.TargetKey = target.Target;

                this.FontSizeKey = target.FontSize;
                this.TextOrientationKey = target.TextOrientation;

                this.SignalGroup = target.GroupNumber;
                this.ChannelDescriptionVisibilityKey = target.ChannelDescriptionVisibility;
            }
            else
            {
                // A null path becomes an empty string in InitializeSafely, because File.Exists
                // returns false for null.
                this.ImageFilePath = null;
                this.ImageLastBrowseDirPath = Environment.CurrentDirectory;
                this.ImageWidth = 800;
                this.ImageHeight = 480;

                this.ProjectName = Res.Strings.ProjectNameDefault;
                // None maps to the device placeholder, so a new target starts out dirty until a
                // device is chosen.
                this.TargetKey = TargetKeys.None;

                this.FontSizeKey = FontSizeKeys.Medium;
                this.TextOrientationKey = TextOrientationKeys.Left;

                this.SignalGroup = 1;
                this.ChannelDescriptionVisibilityKey = ChannelDescriptionVisibilityKeys.Hide;
            }

            // BeginInvoke is asynchronous, so on that path the controls may be filled after
            // Initialize has returned.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(this.InitializeSafely));
            }
            else
            {
                this.InitializeSafely();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// True when the last ValidateInput found at least one invalid field.
        /// </summary>
        public Boolean IsDirty { get; private set; }
        public String ImageFilePath { get; private set; }
        public String ImageLastBrowseDirPath { get; private set; }
        public Int32 ImageWidth { get; private set; }
        public Int32 ImageHeight { get; private set; }

        public String ProjectName { get; private set; }
        /// <summary>
        /// Name of the selected TargetKeys value, for example "RSG45", set only by the device combo
        /// handler.
        /// </summary>
        public String XmlTarget { get; private set; }
        private TargetKeys TargetKey { get; set; }

        public String XmlFontSize { get; private set; }
        private FontSizeKeys FontSizeKey { get; set; }

        public String XmlTextOrientation { get; private set; }
        private TextOrientationKeys TextOrientationKey { get; set; }

        public String XmlChannelDescriptionVisibility { get; private set; }

        /// <summary>
        /// 1 to 10 once the signal group combo has a selection.
        /// </summary>
        public Int32 SignalGroup { get; private set; }

        private ChannelDescriptionVisibilityKeys ChannelDescriptionVisibilityKey { get; set; }

        /// <summary>
        /// Project names offered in the name combo after the default entry.
        /// </summary>
        private List<String> DocumentHistory { get; set; }
        #endregion

        #region Events
        /// <summary>
        /// Carries IsDirty after every validation.
        /// </summary>
        public event EventHandler<InputChangedEventArgs> OnInputChanged;
        #endregion

        #region Device
        private void projectPictureBox_MouseEnter(object sender, EventArgs e)
        {
            this.ShowTooltip(Res.Strings.ProjectNameInfo, (PictureBox)sender);
        }

        private void devicePictureBox_MouseEnter(object sender, EventArgs e)
        {
            this.ShowTooltip(Res.Strings.ProjectDeviceNameInfo, (PictureBox)sender);
        }


        /// <summary>
        /// Character 8 is backspace, which is always let through so the user can delete.
        /// </summary>
        private void projectNameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 8)
            {
                return;
            }
            // A negated class: letters, digits, '_', '+', '|', '-' and whitespace pass, and any
            // other key is marked handled and dropped. For example '.' is blocked and '-' is
            // allowed.
            Regex exp = new Regex("[^a-zA-Z0-9_\\+|\\-\\s]");
            if (exp.IsMatch(e.KeyChar.ToString(CultureInfo.InvariantCulture)))
            {
                // Handle Event
                e.Handled = true;

            }
        }
        #endregion

        #region Project
        private void imagePathButton_Click(object sender, EventArgs e)
        {
            // Get current folder path.
            var dirPath = String.IsNullOrEmpty(this.ImageFilePath) ? this.ImageLastBrowseDirPath : this.ImageFilePath;
            // Open FileDialog and show it to the user.
            var fileDialog = new OpenFileDialog()
            {
                Filter = Res.Strings.ProjectImagePathDialogFilter,
                Title = Res.Strings.ProjectImagePathDialogTitle,
                InitialDirectory = dirPath
            };

            // Cancelling leaves the path and the validation state untouched.
            if (fileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(()=> 
                {
                    this.SetImageFilePathSafely(fileDialog.FileName, true);
                }));
            }
            else
            {
                this.SetImageFilePathSafely(fileDialog.FileName, true);
            }
        }

        private void dirPictureBox_MouseEnter(object sender, EventArgs e)
        {
            // The current image width and height are formatted into the resource text.
            this.ShowTooltip(Res.Strings.ProjectBackImagePathInfo, (PictureBox)sender, this.ImageWidth, this.ImageHeight);
        }

        /// <summary>
        /// Runs on every edit, so the path and the validation state follow each keystroke.
        /// </summary>
        private void imagePathTextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.SetImageFilePathSafely(this.imagePathTextBox.Text, false);
                }));
            }
            else
            {
                this.SetImageFilePathSafely(this.imagePathTextBox.Text, false);
            }
        }

        /// <summary>
        /// Index 0 or -1 falls through the switch and yields TargetKeys.None.
        /// </summary>
        private void deviceTypComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            TargetKeys key = TargetKeys.None;

            switch (this.deviceTypComboBox.SelectedIndex)
            {
                case 1:
                    key = TargetKeys.RSG40;
                    break;
                case 2:
                    key = TargetKeys.RSG45;
                    break;
                case 3:
                    key = TargetKeys.RSG45Touch;
                    break;
            }

            this.XmlTarget = key.ToString();
            this.ValidateInput();
        }
        
        /// <summary>
        /// An unmatched index keeps the Small default.
        /// </summary>
        private void fontSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            FontSizeKeys key = FontSizeKeys.Small;

            switch (this.fontSizeComboBox.SelectedIndex)
            {
                case 0:
                    key = FontSizeKeys.Small;
                    break;
                case 1:
                    key = FontSizeKeys.Medium;
                    break;
                case 2:
                    key = FontSizeKeys.Large;
                    break;
                case 3:
                    key = FontSizeKeys.ExtraLarge;
                    break;
            }

            this.XmlFontSize = key.ToString();
            this.ValidateInput();
        }

        /// <summary>
        /// An unmatched index keeps the Left default.
        /// </summary>
        private void textAlignComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            TextOrientationKeys key = TextOrientationKeys.Left;

            switch (this.textAlignComboBox.SelectedIndex)
            {
                case 0:
                    key = TextOrientationKeys.Left;
                    break;
                case 1:
                    key = TextOrientationKeys.Right;
                    break;
            }

            this.XmlTextOrientation = key.ToString();
            this.ValidateInput();
        }

        /// <summary>
        /// An unmatched index keeps the Hide default.
        /// </summary>
        private void channelDescComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChannelDescriptionVisibilityKeys channelDescKey = ChannelDescriptionVisibilityKeys.Hide;

            switch (this.channelDescComboBox.SelectedIndex)
            {
                case 0:
                    channelDescKey = ChannelDescriptionVisibilityKeys.Hide;
                    break;
                case 1:
                    channelDescKey = ChannelDescriptionVisibilityKeys.Show;
                    break;
            }

            this.XmlChannelDescriptionVisibility = channelDescKey.ToString();
            this.ValidateInput();
        }

        private void signalGroupComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 to 9 maps to group 1 to 10; no selection (-1) would give 0.
            this.SignalGroup = (signalGroupComboBox.SelectedIndex+1);
            this.ValidateInput();
        }

        private void fontSizePictureBox_MouseEnter(object sender, EventArgs e)
        {
            this.ShowTooltip(Res.Strings.ProjectFontSizeInfo, (PictureBox)sender);
        }

        private void textAlignPictureBox_MouseEnter(object sender, EventArgs e)
        {
            this.ShowTooltip(Res.Strings.ProjectTextAlignInfo, (PictureBox)sender);
        }

        private void channelDescPictureBox_MouseEnter(object sender, EventArgs e)
        {
            this.ShowTooltip(Res.Strings.ProjectChannelDescriptionInfo, (PictureBox)sender);
        }

        private void signalGroupPictureBox_MouseEnter(object sender, EventArgs e)
        {
            this.ShowTooltip(Res.Strings.ProjectSettingsSignalGroupTooltip, (PictureBox)sender);
        }

        /// <summary>
        /// Covers picking a name from the list.
        /// </summary>
        private void projectNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ProjectName = this.projectNameComboBox.Text;
            this.ValidateInput();
        }

        /// <summary>
        /// Covers typing a name, which SelectedIndexChanged does not report.
        /// </summary>
        private void projectNameComboBox_TextUpdate(object sender, EventArgs e)
        {
            this.ProjectName = this.projectNameComboBox.Text;
            this.ValidateInput();
        }
        #endregion

        #region Components
        /// <summary>
        /// Disposing the container also disposes the error provider created with it.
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
        /// Designer layout: a two-column table whose rows hold project name, device, signal group,
        /// background image, font size, alignment and channel description. Each row pairs a label
        /// with a panel holding the input and an info icon, and that icon shows the tooltip and
        /// carries the error mark.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetGlobalSettingsControl));
            this.projectSettingtsPanel = new System.Windows.Forms.TableLayoutPanel();
            this.groupNumberLabel = new System.Windows.Forms.Label();
            this.projectNameLabel = new System.Windows.Forms.Label();
            this.deviceTypLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.projectNameComboBox = new System.Windows.Forms.ComboBox();
            this.projectPictureBox = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.devicePictureBox = new System.Windows.Forms.PictureBox();
            this.deviceTypComboBox = new System.Windows.Forms.ComboBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.channelDescPictureBox = new System.Windows.Forms.PictureBox();
            this.channelDescComboBox = new System.Windows.Forms.ComboBox();
            this.channelDescriptionLabel = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.textAlignPictureBox = new System.Windows.Forms.PictureBox();
            this.textAlignComboBox = new System.Windows.Forms.ComboBox();
            this.textAlignLabel = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.fontSizePictureBox = new System.Windows.Forms.PictureBox();
            this.fontSizeComboBox = new System.Windows.Forms.ComboBox();
            this.fontSizeLabel = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.imagePathButton = new System.Windows.Forms.Button();
            this.dirPictureBox = new System.Windows.Forms.PictureBox();
            this.imagePathTextBox = new System.Windows.Forms.TextBox();
            this.labelBackground = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.signalGroupPictureBox = new System.Windows.Forms.PictureBox();
            this.signalGroupComboBox = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.projectGroupBox = new System.Windows.Forms.GroupBox();
            this.projectSettingtsPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectPictureBox)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.devicePictureBox)).BeginInit();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.channelDescPictureBox)).BeginInit();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textAlignPictureBox)).BeginInit();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fontSizePictureBox)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dirPictureBox)).BeginInit();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.signalGroupPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.projectGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // projectSettingtsPanel
            // 
            this.projectSettingtsPanel.ColumnCount = 2;
            this.projectSettingtsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 24.74227F));
            this.projectSettingtsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75.25773F));
            this.projectSettingtsPanel.Controls.Add(this.groupNumberLabel, 0, 2);
            this.projectSettingtsPanel.Controls.Add(this.projectNameLabel, 0, 0);
            this.projectSettingtsPanel.Controls.Add(this.deviceTypLabel, 0, 1);
            this.projectSettingtsPanel.Controls.Add(this.panel1, 1, 0);
            this.projectSettingtsPanel.Controls.Add(this.panel2, 1, 1);
            this.projectSettingtsPanel.Controls.Add(this.panel5, 1, 6);
            this.projectSettingtsPanel.Controls.Add(this.channelDescriptionLabel, 0, 6);
            this.projectSettingtsPanel.Controls.Add(this.panel6, 1, 5);
            this.projectSettingtsPanel.Controls.Add(this.textAlignLabel, 0, 5);
            this.projectSettingtsPanel.Controls.Add(this.panel4, 1, 4);
            this.projectSettingtsPanel.Controls.Add(this.fontSizeLabel, 0, 4);
            this.projectSettingtsPanel.Controls.Add(this.panel3, 1, 3);
            this.projectSettingtsPanel.Controls.Add(this.labelBackground, 0, 3);
            this.projectSettingtsPanel.Controls.Add(this.panel7, 1, 2);
            this.projectSettingtsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectSettingtsPanel.Location = new System.Drawing.Point(3, 16);
            this.projectSettingtsPanel.Name = "projectSettingtsPanel";
            this.projectSettingtsPanel.RowCount = 7;
            this.projectSettingtsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25.1836F));
            this.projectSettingtsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15.89289F));
            this.projectSettingtsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15.89289F));
            this.projectSettingtsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 14.34354F));
            this.projectSettingtsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 14.34354F));
            this.projectSettingtsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 14.34354F));
            this.projectSettingtsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
            this.projectSettingtsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.projectSettingtsPanel.Size = new System.Drawing.Size(639, 342);
            this.projectSettingtsPanel.TabIndex = 0;
            // 
            // groupNumberLabel
            // 
            this.groupNumberLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.groupNumberLabel.AutoSize = true;
            this.groupNumberLabel.Location = new System.Drawing.Point(86, 139);
            this.groupNumberLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.groupNumberLabel.Name = "groupNumberLabel";
            this.groupNumberLabel.Size = new System.Drawing.Size(72, 13);
            this.groupNumberLabel.TabIndex = 90;
            this.groupNumberLabel.Text = "Signal group: ";
            // 
            // projectNameLabel
            // 
            this.projectNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.projectNameLabel.AutoSize = true;
            this.projectNameLabel.Location = new System.Drawing.Point(86, 31);
            this.projectNameLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.projectNameLabel.Name = "projectNameLabel";
            this.projectNameLabel.Size = new System.Drawing.Size(72, 13);
            this.projectNameLabel.TabIndex = 80;
            this.projectNameLabel.Text = "Projektname: ";
            // 
            // deviceTypLabel
            // 
            this.deviceTypLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.deviceTypLabel.AutoSize = true;
            this.deviceTypLabel.Location = new System.Drawing.Point(111, 92);
            this.deviceTypLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.deviceTypLabel.Name = "deviceTypLabel";
            this.deviceTypLabel.Size = new System.Drawing.Size(47, 13);
            this.deviceTypLabel.TabIndex = 80;
            this.deviceTypLabel.Text = "Device: ";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.projectNameComboBox);
            this.panel1.Controls.Add(this.projectPictureBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(158, 3);
            this.panel1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(478, 69);
            this.panel1.TabIndex = 6;
            // 
            // projectNameComboBox
            // 
            this.projectNameComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.projectNameComboBox.FormattingEnabled = true;
            this.projectNameComboBox.Location = new System.Drawing.Point(3, 25);
            this.projectNameComboBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.projectNameComboBox.Name = "projectNameComboBox";
            this.projectNameComboBox.Size = new System.Drawing.Size(428, 21);
            this.projectNameComboBox.TabIndex = 0;
            this.projectNameComboBox.SelectedIndexChanged += new System.EventHandler(this.projectNameComboBox_SelectedIndexChanged);
            this.projectNameComboBox.TextUpdate += new System.EventHandler(this.projectNameComboBox_TextUpdate);
            // 
            // projectPictureBox
            // 
            this.projectPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.projectPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("projectPictureBox.Image")));
            this.projectPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("projectPictureBox.InitialImage")));
            this.projectPictureBox.Location = new System.Drawing.Point(437, 28);
            this.projectPictureBox.Name = "projectPictureBox";
            this.projectPictureBox.Size = new System.Drawing.Size(16, 16);
            this.projectPictureBox.TabIndex = 5;
            this.projectPictureBox.TabStop = false;
            this.projectPictureBox.MouseEnter += new System.EventHandler(this.projectPictureBox_MouseEnter);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.devicePictureBox);
            this.panel2.Controls.Add(this.deviceTypComboBox);
            this.panel2.Location = new System.Drawing.Point(158, 78);
            this.panel2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(478, 41);
            this.panel2.TabIndex = 7;
            // 
            // devicePictureBox
            // 
            this.devicePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.devicePictureBox.Image = ((System.Drawing.Image)(resources.GetObject("devicePictureBox.Image")));
            this.devicePictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("devicePictureBox.InitialImage")));
            this.devicePictureBox.Location = new System.Drawing.Point(437, 11);
            this.devicePictureBox.Name = "devicePictureBox";
            this.devicePictureBox.Size = new System.Drawing.Size(16, 16);
            this.devicePictureBox.TabIndex = 6;
            this.devicePictureBox.TabStop = false;
            this.devicePictureBox.MouseEnter += new System.EventHandler(this.devicePictureBox_MouseEnter);
            // 
            // deviceTypComboBox
            // 
            this.deviceTypComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.deviceTypComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.deviceTypComboBox.FormattingEnabled = true;
            this.deviceTypComboBox.Location = new System.Drawing.Point(3, 9);
            this.deviceTypComboBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.deviceTypComboBox.Name = "deviceTypComboBox";
            this.deviceTypComboBox.Size = new System.Drawing.Size(428, 21);
            this.deviceTypComboBox.TabIndex = 1;
            this.deviceTypComboBox.SelectedIndexChanged += new System.EventHandler(this.deviceTypComboBox_SelectedIndexChanged);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.channelDescPictureBox);
            this.panel5.Controls.Add(this.channelDescComboBox);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(158, 298);
            this.panel5.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(478, 41);
            this.panel5.TabIndex = 86;
            // 
            // channelDescPictureBox
            // 
            this.channelDescPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.channelDescPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("channelDescPictureBox.Image")));
            this.channelDescPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("channelDescPictureBox.InitialImage")));
            this.channelDescPictureBox.Location = new System.Drawing.Point(178, 11);
            this.channelDescPictureBox.Name = "channelDescPictureBox";
            this.channelDescPictureBox.Size = new System.Drawing.Size(16, 16);
            this.channelDescPictureBox.TabIndex = 6;
            this.channelDescPictureBox.TabStop = false;
            this.channelDescPictureBox.MouseEnter += new System.EventHandler(this.channelDescPictureBox_MouseEnter);
            // 
            // channelDescComboBox
            // 
            this.channelDescComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.channelDescComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.channelDescComboBox.FormattingEnabled = true;
            this.channelDescComboBox.Location = new System.Drawing.Point(3, 9);
            this.channelDescComboBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.channelDescComboBox.Name = "channelDescComboBox";
            this.channelDescComboBox.Size = new System.Drawing.Size(169, 21);
            this.channelDescComboBox.TabIndex = 1;
            this.channelDescComboBox.SelectedIndexChanged += new System.EventHandler(this.channelDescComboBox_SelectedIndexChanged);
            // 
            // channelDescriptionLabel
            // 
            this.channelDescriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.channelDescriptionLabel.AutoSize = true;
            this.channelDescriptionLabel.Location = new System.Drawing.Point(60, 312);
            this.channelDescriptionLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.channelDescriptionLabel.Name = "channelDescriptionLabel";
            this.channelDescriptionLabel.Size = new System.Drawing.Size(98, 13);
            this.channelDescriptionLabel.TabIndex = 87;
            this.channelDescriptionLabel.Text = "Kanalbezeichnung:";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.textAlignPictureBox);
            this.panel6.Controls.Add(this.textAlignComboBox);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point(158, 256);
            this.panel6.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(478, 36);
            this.panel6.TabIndex = 88;
            // 
            // textAlignPictureBox
            // 
            this.textAlignPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.textAlignPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("textAlignPictureBox.Image")));
            this.textAlignPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("textAlignPictureBox.InitialImage")));
            this.textAlignPictureBox.Location = new System.Drawing.Point(178, 9);
            this.textAlignPictureBox.Name = "textAlignPictureBox";
            this.textAlignPictureBox.Size = new System.Drawing.Size(16, 16);
            this.textAlignPictureBox.TabIndex = 6;
            this.textAlignPictureBox.TabStop = false;
            this.textAlignPictureBox.MouseEnter += new System.EventHandler(this.textAlignPictureBox_MouseEnter);
            // 
            // textAlignComboBox
            // 
            this.textAlignComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textAlignComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.textAlignComboBox.FormattingEnabled = true;
            this.textAlignComboBox.Location = new System.Drawing.Point(3, 7);
            this.textAlignComboBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.textAlignComboBox.Name = "textAlignComboBox";
            this.textAlignComboBox.Size = new System.Drawing.Size(169, 21);
            this.textAlignComboBox.TabIndex = 1;
            this.textAlignComboBox.SelectedIndexChanged += new System.EventHandler(this.textAlignComboBox_SelectedIndexChanged);
            // 
            // textAlignLabel
            // 
            this.textAlignLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.textAlignLabel.AutoSize = true;
            this.textAlignLabel.Location = new System.Drawing.Point(72, 267);
            this.textAlignLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.textAlignLabel.Name = "textAlignLabel";
            this.textAlignLabel.Size = new System.Drawing.Size(86, 13);
            this.textAlignLabel.TabIndex = 85;
            this.textAlignLabel.Text = "Textausrichtung:";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.fontSizePictureBox);
            this.panel4.Controls.Add(this.fontSizeComboBox);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(158, 214);
            this.panel4.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(478, 36);
            this.panel4.TabIndex = 84;
            // 
            // fontSizePictureBox
            // 
            this.fontSizePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.fontSizePictureBox.Image = ((System.Drawing.Image)(resources.GetObject("fontSizePictureBox.Image")));
            this.fontSizePictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("fontSizePictureBox.InitialImage")));
            this.fontSizePictureBox.Location = new System.Drawing.Point(178, 9);
            this.fontSizePictureBox.Name = "fontSizePictureBox";
            this.fontSizePictureBox.Size = new System.Drawing.Size(16, 16);
            this.fontSizePictureBox.TabIndex = 6;
            this.fontSizePictureBox.TabStop = false;
            this.fontSizePictureBox.MouseEnter += new System.EventHandler(this.fontSizePictureBox_MouseEnter);
            // 
            // fontSizeComboBox
            // 
            this.fontSizeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.fontSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontSizeComboBox.FormattingEnabled = true;
            this.fontSizeComboBox.Location = new System.Drawing.Point(3, 7);
            this.fontSizeComboBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.fontSizeComboBox.Name = "fontSizeComboBox";
            this.fontSizeComboBox.Size = new System.Drawing.Size(169, 21);
            this.fontSizeComboBox.TabIndex = 1;
            this.fontSizeComboBox.SelectedIndexChanged += new System.EventHandler(this.fontSizeComboBox_SelectedIndexChanged);
            // 
            // fontSizeLabel
            // 
            this.fontSizeLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.fontSizeLabel.AutoSize = true;
            this.fontSizeLabel.Location = new System.Drawing.Point(91, 225);
            this.fontSizeLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.fontSizeLabel.Name = "fontSizeLabel";
            this.fontSizeLabel.Size = new System.Drawing.Size(67, 13);
            this.fontSizeLabel.TabIndex = 81;
            this.fontSizeLabel.Text = "Schriftgröße:";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.imagePathButton);
            this.panel3.Controls.Add(this.dirPictureBox);
            this.panel3.Controls.Add(this.imagePathTextBox);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(158, 172);
            this.panel3.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(478, 36);
            this.panel3.TabIndex = 9;
            // 
            // imagePathButton
            // 
            this.imagePathButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.imagePathButton.Location = new System.Drawing.Point(397, 7);
            this.imagePathButton.Name = "imagePathButton";
            this.imagePathButton.Size = new System.Drawing.Size(34, 23);
            this.imagePathButton.TabIndex = 3;
            this.imagePathButton.Text = "...";
            this.imagePathButton.UseVisualStyleBackColor = true;
            this.imagePathButton.Click += new System.EventHandler(this.imagePathButton_Click);
            // 
            // dirPictureBox
            // 
            this.dirPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.dirPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("dirPictureBox.Image")));
            this.dirPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("dirPictureBox.InitialImage")));
            this.dirPictureBox.Location = new System.Drawing.Point(437, 11);
            this.dirPictureBox.Name = "dirPictureBox";
            this.dirPictureBox.Size = new System.Drawing.Size(16, 16);
            this.dirPictureBox.TabIndex = 5;
            this.dirPictureBox.TabStop = false;
            this.dirPictureBox.MouseEnter += new System.EventHandler(this.dirPictureBox_MouseEnter);
            // 
            // imagePathTextBox
            // 
            this.imagePathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.imagePathTextBox.Location = new System.Drawing.Point(3, 8);
            this.imagePathTextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.imagePathTextBox.Name = "imagePathTextBox";
            this.imagePathTextBox.Size = new System.Drawing.Size(388, 20);
            this.imagePathTextBox.TabIndex = 2;
            this.imagePathTextBox.TextChanged += new System.EventHandler(this.imagePathTextBox_TextChanged);
            // 
            // labelBackground
            // 
            this.labelBackground.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labelBackground.AutoSize = true;
            this.labelBackground.Location = new System.Drawing.Point(77, 183);
            this.labelBackground.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelBackground.Name = "labelBackground";
            this.labelBackground.Size = new System.Drawing.Size(81, 13);
            this.labelBackground.TabIndex = 80;
            this.labelBackground.Text = "Hintergrundbild:";
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.signalGroupPictureBox);
            this.panel7.Controls.Add(this.signalGroupComboBox);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel7.Location = new System.Drawing.Point(161, 125);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(475, 41);
            this.panel7.TabIndex = 89;
            // 
            // signalGroupPictureBox
            // 
            this.signalGroupPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.signalGroupPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("signalGroupPictureBox.Image")));
            this.signalGroupPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("signalGroupPictureBox.InitialImage")));
            this.signalGroupPictureBox.Location = new System.Drawing.Point(90, 14);
            this.signalGroupPictureBox.Name = "signalGroupPictureBox";
            this.signalGroupPictureBox.Size = new System.Drawing.Size(16, 16);
            this.signalGroupPictureBox.TabIndex = 8;
            this.signalGroupPictureBox.TabStop = false;
            this.signalGroupPictureBox.MouseEnter += new System.EventHandler(this.signalGroupPictureBox_MouseEnter);
            // 
            // signalGroupComboBox
            // 
            this.signalGroupComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.signalGroupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.signalGroupComboBox.FormattingEnabled = true;
            this.signalGroupComboBox.Location = new System.Drawing.Point(0, 12);
            this.signalGroupComboBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.signalGroupComboBox.Name = "signalGroupComboBox";
            this.signalGroupComboBox.Size = new System.Drawing.Size(84, 21);
            this.signalGroupComboBox.TabIndex = 7;
            this.signalGroupComboBox.SelectedIndexChanged += new System.EventHandler(this.signalGroupComboBox_SelectedIndexChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // projectGroupBox
            // 
            this.projectGroupBox.Controls.Add(this.projectSettingtsPanel);
            this.projectGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectGroupBox.Location = new System.Drawing.Point(6, 6);
            this.projectGroupBox.Name = "projectGroupBox";
            this.projectGroupBox.Size = new System.Drawing.Size(645, 361);
            this.projectGroupBox.TabIndex = 1;
            this.projectGroupBox.TabStop = false;
            this.projectGroupBox.Text = "groupBox1";
            // 
            // TargetGlobalSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.projectGroupBox);
            this.Name = "TargetGlobalSettingsControl";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.Size = new System.Drawing.Size(657, 373);
            this.projectSettingtsPanel.ResumeLayout(false);
            this.projectSettingtsPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.projectPictureBox)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.devicePictureBox)).EndInit();
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.channelDescPictureBox)).EndInit();
            this.panel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textAlignPictureBox)).EndInit();
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fontSizePictureBox)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dirPictureBox)).EndInit();
            this.panel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.signalGroupPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.projectGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Owns the error provider, so it is disposed with the control.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel projectSettingtsPanel;
        private Label projectNameLabel;
        private Label deviceTypLabel;
        private ComboBox deviceTypComboBox;
        private PictureBox projectPictureBox;
        private Panel panel1;
        private Panel panel2;
        private PictureBox devicePictureBox;
        private Label labelBackground;
        private Panel panel3;
        private Button imagePathButton;
        private PictureBox dirPictureBox;
        private TextBox imagePathTextBox;
        /// <summary>
        /// The tooltip currently shown; ShowTooltip disposes and replaces it.
        /// </summary>
        private ToolTip infoText;
        /// <summary>
        /// Shows validation errors next to the info icons, never next to the inputs.
        /// </summary>
        private ErrorProvider errorProvider;
        private GroupBox projectGroupBox;
        private Label fontSizeLabel;
        private Panel panel4;
        private PictureBox fontSizePictureBox;
        private ComboBox fontSizeComboBox;
        private Label textAlignLabel;
        private Panel panel5;
        private PictureBox channelDescPictureBox;
        private ComboBox channelDescComboBox;
        private Label channelDescriptionLabel;
        private Panel panel6;
        private PictureBox textAlignPictureBox;
        private ComboBox textAlignComboBox;
        private Label groupNumberLabel;
        private Panel panel7;
        private PictureBox signalGroupPictureBox;
        private ComboBox signalGroupComboBox;
        /// <summary>
        /// Editable, unlike the other combo boxes, so a name outside the list can be typed in.
        /// </summary>
        private ComboBox projectNameComboBox;
        #endregion
    }
}
