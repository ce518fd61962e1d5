using System;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources.Gui;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    /// <summary>
    /// User control for general settings.
    /// </summary>
    public class GeneralSettingsPage : UserControl, ISettingsPageInfo
    {
        #region Fields

        private readonly IOptionService _optionService;

        private System.ComponentModel.IContainer components;
        private UltraGroupBox _readoutGroupBox;
        private UltraOptionSet _readoutOptionSet;
        private UltraGroupBox _multiInstanceGroupBox;
        private UltraCheckEditor _enableMultiUserCapabilityCheckbox;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a settings page instance for general option settings.
        /// </summary>
        public GeneralSettingsPage(IOptionService optionService)
        {
            _optionService = optionService;

            InitializeComponent();

            _readoutOptionSet.CheckedIndex = _optionService.StandardReadout ? 0 : 1;
            _enableMultiUserCapabilityCheckbox.Checked = _optionService.AllowMultipleFdmInstances;
        }

        #endregion
        
        #region ISettingsPageInfo implementation

        #region Public

        public bool ValidateSettings()
        {
            return true;
        }

        /// <summary>
        /// method needed to adapt the app to the current sub page config 
        /// (decoupling the app from the concrete sub pages).
        /// </summary>
        public Control Initialize() // IGUISettingsService
        {
            return this;
        }

        /// <summary>
        /// Called by the settings service when the ok-button is pressed
        /// </summary>
        public void OnOK()
        {
            _optionService.StandardReadout = (_readoutOptionSet.CheckedIndex == 0);
            _optionService.AllowMultipleFdmInstances = _enableMultiUserCapabilityCheckbox.Checked;
            _optionService.Save();
        }

        public void OnHelp()
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsGeneral);
        }

        public void OnDialogClosed()
        {
        }

        public string PageName
        {
            get { return Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_GeneralSettings; }
        }

        #endregion

        #endregion

        #region private implementation

        private void GeneralSettingsPageOnLoad(object sender, EventArgs e)
        {
            _readoutGroupBox.Text = SharedUserInterface.GeneralSettingsPage_ReadoutGroup;
            _readoutOptionSet.Items[0].DisplayText = SharedUserInterface.GeneralSettingsPage_StandardReadout;
            _readoutOptionSet.Items[1].DisplayText = SharedUserInterface.GeneralSettingsPage_ReadoutWithExtendedService;

            _multiInstanceGroupBox.Text = SharedUserInterface.GeneralSettingsPage_MultiInstanceGroup;
            _enableMultiUserCapabilityCheckbox.Text = SharedUserInterface.GeneralSettingsPage_EnableMultiUserCapability;
        }

        #endregion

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
            Infragistics.Win.Appearance optionSetAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem standardReadoutItem = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem extendedReadoutItem = new Infragistics.Win.ValueListItem();
            this._readoutGroupBox = new UltraGroupBox();
            this._readoutOptionSet = new UltraOptionSet();
            this._multiInstanceGroupBox = new UltraGroupBox();
            this._enableMultiUserCapabilityCheckbox = new UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(this._readoutGroupBox)).BeginInit();
            this._readoutGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._readoutOptionSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._multiInstanceGroupBox)).BeginInit();
            this._multiInstanceGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._enableMultiUserCapabilityCheckbox)).BeginInit();
            this.SuspendLayout();
            // 
            // _readoutGroupBox
            // 
            this._readoutGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._readoutGroupBox.Controls.Add(this._readoutOptionSet);
            this._readoutGroupBox.Location = new Point(13, 13);
            this._readoutGroupBox.Name = "_readoutGroupBox";
            this._readoutGroupBox.Size = new Size(380, 74);
            this._readoutGroupBox.TabIndex = 0;
            this._readoutGroupBox.Text = "Readout via online interface";
            // 
            // _readoutOptionSet
            // 
            optionSetAppearance.BackColorDisabled = Color.Transparent;
            this._readoutOptionSet.Appearance = optionSetAppearance;
            this._readoutOptionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            standardReadoutItem.DataValue = "Standard read out";
            standardReadoutItem.DisplayText = "Standard read out";
            extendedReadoutItem.DataValue = "Read out with extended service function";
            extendedReadoutItem.DisplayText = "Read out with extended service function";
            this._readoutOptionSet.Items.AddRange(new Infragistics.Win.ValueListItem[] {
                standardReadoutItem,
                extendedReadoutItem});
            this._readoutOptionSet.ItemSpacingHorizontal = 105;
            this._readoutOptionSet.ItemSpacingVertical = 5;
            this._readoutOptionSet.Location = new Point(14, 23);
            this._readoutOptionSet.Name = "_readoutOptionSet";
            this._readoutOptionSet.Size = new Size(247, 45);
            this._readoutOptionSet.TabIndex = 0;
            // 
            // _multiInstanceGroupBox
            // 
            this._multiInstanceGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._multiInstanceGroupBox.Controls.Add(this._enableMultiUserCapabilityCheckbox);
            this._multiInstanceGroupBox.Location = new Point(13, 92);
            this._multiInstanceGroupBox.Name = "_multiInstanceGroupBox";
            this._multiInstanceGroupBox.Size = new Size(380, 75);
            this._multiInstanceGroupBox.TabIndex = 1;
            this._multiInstanceGroupBox.Text = "Multi-user capability";
            // 
            // _enableMultiUserCapabilityCheckbox
            // 
            this._enableMultiUserCapabilityCheckbox.AutoSize = true;
            this._enableMultiUserCapabilityCheckbox.Location = new Point(14, 28);
            this._enableMultiUserCapabilityCheckbox.Name = "_enableMultiUserCapabilityCheckbox";
            this._enableMultiUserCapabilityCheckbox.Size = new Size(273, 17);
            this._enableMultiUserCapabilityCheckbox.TabIndex = 0;
            this._enableMultiUserCapabilityCheckbox.Text = "Save custom settings for each user on this system";
            // 
            // GeneralSettingsPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._multiInstanceGroupBox);
            this.Controls.Add(this._readoutGroupBox);
            this.Name = "GeneralSettingsPage";
            this.Size = new Size(402, 234);
            this.Load += new EventHandler(this.GeneralSettingsPageOnLoad);
            ((System.ComponentModel.ISupportInitialize)(this._readoutGroupBox)).EndInit();
            this._readoutGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._readoutOptionSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._multiInstanceGroupBox)).EndInit();
            this._multiInstanceGroupBox.ResumeLayout(false);
            this._multiInstanceGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._enableMultiUserCapabilityCheckbox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
