using System;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources.Export;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    /// <summary>
    /// User control for export settings.
    /// </summary>
    public class ExportSettingsPage : UserControl, ISettingsPageInfo
    {
        #region Fields

        private enum SettingsSubPage { Csv, Excel, EnergyMonitoring, DeviceSettings }
        private readonly IOptionService _optionService;
        private readonly System.Collections.Generic.Dictionary<SettingsSubPage, IExportSettingsSubPage> _subPages = 
            new System.Collections.Generic.Dictionary<SettingsSubPage, IExportSettingsSubPage>();
        private bool _pageInitialized;
        private readonly IAccessControlService _accessControlService;
        private IExportSettingsSubPage _currentPage;

        private System.ComponentModel.IContainer components;
        private Label m_labelSetting;
        private UltraComboEditor _comboExportSettings;
        private Panel _settingsPanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a settings page instance for export option settings.
        /// </summary>
        public ExportSettingsPage(
            IOptionService optionService,
            IAccessControlService accessControlService)
        {
            _optionService = optionService;
            _accessControlService = accessControlService;

            InitializeComponent();

            HelpRequested += this.OnHelpRequested;
            m_labelSetting.Text = SharedUserInterface.ExportSettingsPage_LabelSetting;
        }

        #endregion

        #region Public

        /// <summary>
        /// method needed to adapt the app to the current sub page config 
        /// (decoupling the app from the concrete sub pages).
        /// </summary>
        public Control Initialize() // IGUISettingsService
        {
            _comboExportSettings.Items.Clear();
            _subPages.Clear();
            AddPage(SettingsSubPage.Csv, new CsvSettingsSubPage(_optionService));
            AddPage(SettingsSubPage.Excel, new ExcelSettingsSubPage(_optionService));
            
            if (_accessControlService.IsAllowed(PermissionType.EXPORTED_DEVICE_SETTINGS))
            {
                AddPage(SettingsSubPage.DeviceSettings, new DeviceSettingsSubPage(_optionService));
            }
            _comboExportSettings.SelectedIndex = 0;


            _currentPage = _subPages.Values.First();
            UpdatePage();

            _pageInitialized = true;
            return this;
        }

        #endregion

        #region ISettingsPageInfo implementation

        bool ISettingsPageInfo.ValidateSettings()
        {
            return true;
        }

        /// <summary>
        /// Called by the settings service when the ok-button is pressed
        /// </summary>
        public void OnOK()
        {
            foreach (IExportSettingsSubPage setting in _subPages.Values)
            {
                setting.SaveSettings();
            }
        }

        public void OnDialogClosed()
        {
            _settingsPanel.Controls.Clear();

            foreach (IExportSettingsSubPage setting in _subPages.Values)
            {
                setting.Control.Dispose();
            }
        }

        public void OnHelp()
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsExport);
        }

        string ISettingsPageInfo.PageName
        {
            get{return Jalvirio.Fdm.Common.Resources.Export.Resources.Str_ExportSettings;}
        }

        #endregion

        #region Event Handler 

        private void OnComboExportSettingsSelectionChanged(object sender, EventArgs e)
        {
            if (!_pageInitialized) return;

            UpdatePage();
        }

        #endregion

        #region Private implementation

        private void UpdatePage()
        {
            _settingsPanel.Controls.Clear();

            var selectedItem = _comboExportSettings.SelectedItem;
            if (selectedItem == null) return;

            var selectedPageType = (SettingsSubPage)selectedItem.DataValue;
            _currentPage = _subPages[selectedPageType];
            _currentPage.Control.Dock = DockStyle.Fill;
            _settingsPanel.Controls.Add(_currentPage.Control);
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsExport);
            hlpevent.Handled = true;
        }
        #endregion

        /// <summary>
        /// Adds the specified part in the comboBox with the corresponding key provided in the resource file
        /// </summary>
        /// <param name="pageType"></param>
        /// <param name="page"></param>
        private void AddPage(SettingsSubPage pageType, IExportSettingsSubPage page)
        {
            _subPages.Add(pageType, page);
            _comboExportSettings.Items.Add(pageType, page.SettingsName);
            page.LoadSettings();
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            this.m_labelSetting = new Label();
            this._comboExportSettings = new UltraComboEditor();
            this._settingsPanel = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this._comboExportSettings)).BeginInit();
            this.SuspendLayout();
            // 
            // m_labelSetting
            // 
            this.m_labelSetting.AutoSize = true;
            this.m_labelSetting.Location = new Point(11, 14);
            this.m_labelSetting.Name = "m_labelSetting";
            this.m_labelSetting.Size = new Size(43, 13);
            this.m_labelSetting.TabIndex = 0;
            this.m_labelSetting.Text = "&Setting:";
            // 
            // _comboExportSettings
            // 
            this._comboExportSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._comboExportSettings.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this._comboExportSettings.Location = new Point(79, 10);
            this._comboExportSettings.Name = "_comboExportSettings";
            this._comboExportSettings.Size = new Size(344, 21);
            this._comboExportSettings.TabIndex = 1;
            this._comboExportSettings.SelectionChanged += new EventHandler(this.OnComboExportSettingsSelectionChanged);
            // 
            // _settingsPanel
            // 
            this._settingsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._settingsPanel.Location = new Point(0, 50);
            this._settingsPanel.Margin = new Padding(0);
            this._settingsPanel.Name = "_settingsPanel";
            this._settingsPanel.Size = new Size(430, 279);
            this._settingsPanel.TabIndex = 2;
            // 
            // ExportSettingsPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(430, 330);
            this.AutoSize = true;
            this.BackColor = Color.White;
            this.Controls.Add(this._settingsPanel);
            this.Controls.Add(this._comboExportSettings);
            this.Controls.Add(this.m_labelSetting);
            this.Name = "ExportSettingsPage";
            this.Size = new Size(430, 330);
            ((System.ComponentModel.ISupportInitialize)(this._comboExportSettings)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
