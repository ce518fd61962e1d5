/*
 * A WinForms settings page for printouts lets the user choose whether to print a logo, which logo
 * image, which installed font family, whether QA fields print, and the PDF page size. The
 * constructor fills the font and page-size lists and sets defaults. Initialize then overwrites
 * those selections from the option service and the access-control settings, and sets a flag. OnOK
 * writes the choices back only when that flag is set, shrinking an oversized new logo first, then
 * saves. OnChangeLogoClick records the chosen file so OnOK knows a new logo must be stored.
 */
using System;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    using BrandingResources = EH.Fdm.Common.Branding.Properties.Resources;
    using Resources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

    public class PrinterSettingsPage : UserControl, ISettingsPageInfo
    {
        #region Private Fields

        /// <summary>
        /// Bounding box for a newly chosen logo; OnOK scales anything larger down to fit, keeping
        /// the aspect ratio.
        /// </summary>
        private const int MAX_IMAGE_WIDTH = 800;
        private const int MAX_IMAGE_HEIGHT = 800;

        private readonly IOptionService _optionService;
        private readonly IAccessControlService _accessControlService;
        /// <summary>
        /// Stays null until a file is picked in the dialog; non-null tells OnOK that the picture
        /// box holds a new image to store.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Set at the end of Initialize; OnOK returns early until then, so a page whose Initialize
        /// never ran writes no options.
        /// </summary>
        private bool _isInitialized;

        private System.ComponentModel.IContainer components;
        private UltraGroupBox _logoGroupBox;
        private UltraOptionSet _printLogoRadioButtons;
        private UltraPictureBox _logoPictureBox;
        private OpenFileDialog _OpenFileDialog;
        private UltraButton _changeLogoButton;
        private UltraGroupBox _fontGroupBox;
        private UltraComboEditor _fontList;
        private UltraGroupBox _qaFieldsGroupBox;
        private UltraCheckEditor _enableQualityFieldsCheckbox;
        private UltraGroupBox _pdfFormatGroupBox;
        private UltraComboEditor _pdfPaperFormatList;

        #endregion

        #region Constructors


        public PrinterSettingsPage(IOptionService optionService, IAccessControlService accessControlService)
        {
            this.InitializeComponent();

            this._optionService = optionService;
            _accessControlService = accessControlService;

            // Index 1 is the "don't print logo" entry; Initialize replaces it with the stored
            // choice.
            this._printLogoRadioButtons.CheckedIndex = 1;

            this._logoPictureBox.Image = BrandingResources.PrintoutLogo;

            this._fontList.Clear();

            // Each family goes in with the FontFamily object as data value and its name as display
            // text, so later matching compares FontFamily objects.
            var fontColl = new System.Drawing.Text.InstalledFontCollection();

            for (int i = 0; i < fontColl.Families.Length; i++)
            {
                this._fontList.Items.Add(fontColl.Families[i], fontColl.Families[i].Name);
            }

            // The first family is the fallback; the loop below switches to Arial when it finds a
            // matching entry.
            this._fontList.SelectedIndex = 0;

            var defaultFont = new System.Drawing.FontFamily("Arial");
            foreach (var item in this._fontList.Items)
            {
                if (defaultFont.Equals(item.DataValue))
                {
                    this._fontList.SelectedItem = item;
                    break;
                }
            }

            _OpenFileDialog.Filter = Resources.PrinterSettingsPage_FileDialogFilter;

            this.InitializePdfPageSizes();

        }

        /// <summary>
        /// Each PdfPageSize value is added as data with its name as display text, in the order
        /// Enum.GetValues returns, which is ascending underlying value.
        /// </summary>
        private void InitializePdfPageSizes()
        {
            foreach (PdfPageSize value in Enum.GetValues(typeof(PdfPageSize)))
            {
                _pdfPaperFormatList.Items.Add(value, value.ToString("G"));
            }
        }

        #endregion

        #region ISettingsPage Members

        /// <summary>
        /// Initiate UI fields by reading configuration and returns UserControl which include all UI.
        /// </summary>
        /// <returns> UserControl which include all UI </returns>
        public Control Initialize()
        {
            // Index 0 means print the custom logo and 1 means don't; OnOK maps back with the same
            // rule.
            this._printLogoRadioButtons.CheckedIndex = this._optionService.PrintCustomLogo ? 0 : 1;

            if (this._optionService.CustomLogo != null)
            {
                this._logoPictureBox.Image = this._optionService.CustomLogo;
            }
            // The stored font is matched by family only; if no entry matches, the constructor's
            // selection stays.
            if (this._optionService.CustomFont != null)
            {
                foreach (var item in this._fontList.Items)
                {
                    if (this._optionService.CustomFont.FontFamily.Equals(item.DataValue))
                    {
                        this._fontList.SelectedItem = item;
                        break;
                    }
                }
            }
            if (this._fontList.SelectedItem == null)
            {
                this._fontList.SelectedIndex = 0;
            }

            // isFda is true only when settings exist, user administration is enabled and
            // Fda21Enabled is set.
            var userAdminEnabled = _accessControlService.UserAdministrationSettings != null &&
                _accessControlService.UserAdministrationSettings.Enabled;

            var isFda = _accessControlService.UserAdministrationSettings != null &&
                userAdminEnabled == true && _accessControlService.UserAdministrationSettings.Fda21Enabled;

            // With FDA on, the box is checked and locked. Otherwise it starts unchecked and
            // locked, and only an administrator with user administration on sees the stored value
            // and can edit it. Because OnOK writes Checked back, a non-administrator pressing OK
            // with FDA off stores false.
            this._enableQualityFieldsCheckbox.Checked = isFda;

            this._enableQualityFieldsCheckbox.Enabled = false;

            if (this._accessControlService.UserRole == UserRoleType.Administrator)
            {
                if (userAdminEnabled && !isFda)
                {
                    this._enableQualityFieldsCheckbox.Checked = this._optionService.PrintQualityAssuranceFields;
                    this._enableQualityFieldsCheckbox.Enabled = true;
                }
            }

            foreach (var item  in this._pdfPaperFormatList.Items)
            {
                // Object.Equals compares the boxed enum values, so matching is by value.
                if (Equals(item.DataValue, _optionService.PdfPageSize))
                {
                    _pdfPaperFormatList.SelectedItem = item;
                    break;
                }
            }

            // If the stored size matched no entry, the first list entry is used.
            if (_pdfPaperFormatList.SelectedItem == null)
            {
                _pdfPaperFormatList.SelectedIndex = 0;
            }

            this._isInitialized = true;
            return this;
        }

        /// <summary>
        /// Save settings. Perform when user click on OK.
        /// </summary>
        public void OnOK()
        {
            if (!this._isInitialized)
            {
                return;
            }

            // Without a newly picked file, CustomLogo keeps whatever the option service already
            // holds.
            if (this._fileName != null)
            {
                var image = (System.Drawing.Image)this._logoPictureBox.Image;
                if (image.Height > MAX_IMAGE_HEIGHT || image.Width > MAX_IMAGE_WIDTH)
                {
                    float width, height;
                    // The longer side is set to 800 and the other divided by the same factor.
                    // Example: 1600 wide by 1200 high gives scale 2, so 800 by 600; 300 wide by
                    // 900 high gives scale 1.125, so width 266.67, truncated to 266.
                    if (image.Height > image.Width)
                    {
                        height = MAX_IMAGE_HEIGHT;
                        var scaleHeight = image.Height/(float) MAX_IMAGE_HEIGHT;
                        width = image.Width/scaleHeight;
                    }
                    else
                    {
                        width = MAX_IMAGE_WIDTH;
                        var scaleWidth = image.Width/(float) MAX_IMAGE_WIDTH;
                        height = image.Height/scaleWidth;
                    }

                    // No abort callback is passed; the thumbnail has the truncated integer size.
                    this._optionService.CustomLogo = image.GetThumbnailImage((int)width, (int)height, null, IntPtr.Zero);
                }
                else
                {
                    this._optionService.CustomLogo = image;
                }
            }

            this._optionService.PrintCustomLogo = this._printLogoRadioButtons.CheckedIndex == 0;

            // Regular is the fallback; the loop takes the first style, in FontStyle enum order,
            // that the family supports, so a family lacking a regular face still yields a usable
            // font. The font is always stored at size 10.
            System.Drawing.FontStyle FontStyle = System.Drawing.FontStyle.Regular;
            var fontListSelectedItem = this._fontList.SelectedItem;
            if (fontListSelectedItem != null)
            {
                System.Drawing.FontFamily FontFamily = (System.Drawing.FontFamily)fontListSelectedItem.DataValue;
                foreach (System.Drawing.FontStyle FS in Enum.GetValues(typeof(System.Drawing.FontStyle)))
                {
                    if (FontFamily.IsStyleAvailable(FS))
                    {
                        FontStyle = FS;
                        break;
                    }
                }
                this._optionService.CustomFont = new System.Drawing.Font(FontFamily, 10, FontStyle);
            }
            this._optionService.PrintQualityAssuranceFields = this._enableQualityFieldsCheckbox.Checked;

            var pdfPaperFormatListSelectedItem = _pdfPaperFormatList.SelectedItem;
            if (pdfPaperFormatListSelectedItem != null)
            {
                _optionService.PdfPageSize = (PdfPageSize) pdfPaperFormatListSelectedItem.DataValue;
            }

            // Save runs once, after every property above is assigned.
            this._optionService.Save();
        }

        /// <summary>
        /// Open help window.
        /// </summary>
        public void OnHelp()
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsPrinter);
        }

        /// <summary>
        /// Make some cleanup after dialog is closed.
        /// </summary>
        public void OnDialogClosed()
        {
            //Nothing to do.
        }

        /// <summary>
        /// This page has nothing to reject, so validation always passes.
        /// </summary>
        public bool ValidateSettings()
        {
            return true;
        }

        #endregion

        #region event

        private void OnChangeLogoClick(object sender, EventArgs e)
        {
            // The picture box shows the new image at once, but nothing is stored until OnOK;
            // cancelling the dialog changes nothing.
            if (this._OpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                this._logoPictureBox.Image = System.Drawing.Image.FromFile(this._OpenFileDialog.FileName);
                this._fileName = this._OpenFileDialog.FileName;
            }
        }

        /// <summary>
        /// ISettingsPage implementation
        /// </summary>
        public string PageName
        {
            get { return Resources.Str_Printer; }
        }
        #endregion

        /// <summary>
        /// Replaces the designer's default texts with resource strings; radio items are addressed
        /// by index, 0 enable and 1 disable, matching the CheckedIndex mapping used elsewhere.
        /// </summary>
        private void PrinterSettingsPageOnLoad(object sender, EventArgs e)
        {
            this._logoGroupBox.Text = Resources.PrinterSettingsPage_LogoGroup;
            this._printLogoRadioButtons.Items[0].DisplayText = Resources.PrinterSettingsPage_EnableLogoRadioButton;
            this._printLogoRadioButtons.Items[1].DisplayText = Resources.PrinterSettingsPage_DisableLogoRadioButton;
            this._changeLogoButton.Text = Resources.PrinterSettingsPage_ChangeLogoButton;
            this._fontGroupBox.Text = Resources.PrinterSettingsPage_FontGroup;
            this._qaFieldsGroupBox.Text = Resources.PrinterSettingsPage_QualityFieldsGroup;
            this._enableQualityFieldsCheckbox.Text = Resources.PrinterSettingsPage_EnableQualityFieldsCheckbox;
            this._pdfFormatGroupBox.Text = Resources.PrinterSettingsPage_PdfFormatGroupBox;
        }

        #region Component Designer generated code

        /// <summary>
        /// Disposes designer-created components before the base control cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the Change logo click handler and the Load handler are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            ValueListItem valueListItem1 = new ValueListItem();
            ValueListItem valueListItem2 = new ValueListItem();
            this._logoGroupBox = new UltraGroupBox();
            this._changeLogoButton = new UltraButton();
            this._logoPictureBox = new UltraPictureBox();
            this._printLogoRadioButtons = new UltraOptionSet();
            this._OpenFileDialog = new OpenFileDialog();
            this._fontGroupBox = new UltraGroupBox();
            this._fontList = new UltraComboEditor();
            this._qaFieldsGroupBox = new UltraGroupBox();
            this._enableQualityFieldsCheckbox = new UltraCheckEditor();
            this._pdfFormatGroupBox = new UltraGroupBox();
            this._pdfPaperFormatList = new UltraComboEditor();
            ((System.ComponentModel.ISupportInitialize)(this._logoGroupBox)).BeginInit();
            this._logoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._printLogoRadioButtons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fontGroupBox)).BeginInit();
            this._fontGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fontList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._qaFieldsGroupBox)).BeginInit();
            this._qaFieldsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._enableQualityFieldsCheckbox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pdfFormatGroupBox)).BeginInit();
            this._pdfFormatGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pdfPaperFormatList)).BeginInit();
            this.SuspendLayout();
            // 
            // _logoGroupBox
            // 
            this._logoGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._logoGroupBox.Controls.Add(this._changeLogoButton);
            this._logoGroupBox.Controls.Add(this._logoPictureBox);
            this._logoGroupBox.Controls.Add(this._printLogoRadioButtons);
            this._logoGroupBox.Location = new System.Drawing.Point(13, 13);
            this._logoGroupBox.Name = "_logoGroupBox";
            this._logoGroupBox.Size = new System.Drawing.Size(402, 140);
            this._logoGroupBox.TabIndex = 0;
            this._logoGroupBox.Text = "Logo";
            // 
            // _changeLogoButton
            // 
            this._changeLogoButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._changeLogoButton.ImeMode = ImeMode.NoControl;
            this._changeLogoButton.Location = new System.Drawing.Point(290, 24);
            this._changeLogoButton.Name = "_changeLogoButton";
            this._changeLogoButton.Size = new System.Drawing.Size(90, 25);
            this._changeLogoButton.TabIndex = 2;
            this._changeLogoButton.Text = "Change logo";
            this._changeLogoButton.Click += new EventHandler(this.OnChangeLogoClick);
            // 
            // _logoPictureBox
            // 
            this._logoPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this._logoPictureBox.BorderStyle = UIElementBorderStyle.Solid;
            this._logoPictureBox.Location = new System.Drawing.Point(151, 24);
            this._logoPictureBox.Name = "_logoPictureBox";
            this._logoPictureBox.Size = new System.Drawing.Size(100, 100);
            this._logoPictureBox.TabIndex = 1;
            // 
            // _printLogoRadioButtons
            // 
            appearance1.BackColorDisabled = System.Drawing.Color.Transparent;
            this._printLogoRadioButtons.Appearance = appearance1;
            this._printLogoRadioButtons.BorderStyle = UIElementBorderStyle.None;
            valueListItem1.DataValue = "Decimal point";
            valueListItem1.DisplayText = "Print logo";
            valueListItem2.DataValue = "Decimal comma";
            valueListItem2.DisplayText = "Don't print logo";
            this._printLogoRadioButtons.Items.AddRange(new ValueListItem[] {
            valueListItem1,
            valueListItem2});
            this._printLogoRadioButtons.ItemSpacingHorizontal = 105;
            this._printLogoRadioButtons.ItemSpacingVertical = 5;
            this._printLogoRadioButtons.Location = new System.Drawing.Point(17, 24);
            this._printLogoRadioButtons.Name = "_printLogoRadioButtons";
            this._printLogoRadioButtons.Size = new System.Drawing.Size(128, 41);
            this._printLogoRadioButtons.TabIndex = 0;
            // 
            // _fontGroupBox
            // 
            this._fontGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._fontGroupBox.Controls.Add(this._fontList);
            this._fontGroupBox.Location = new System.Drawing.Point(13, 159);
            this._fontGroupBox.Name = "_fontGroupBox";
            this._fontGroupBox.Size = new System.Drawing.Size(402, 71);
            this._fontGroupBox.TabIndex = 1;
            this._fontGroupBox.Text = "Font";
            // 
            // _fontList
            // 
            this._fontList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._fontList.DropDownStyle = DropDownStyle.DropDown;
            this._fontList.Location = new System.Drawing.Point(17, 33);
            this._fontList.MaxDropDownItems = 15;
            this._fontList.MaxMRUItems = 0;
            this._fontList.Name = "_fontList";
            this._fontList.Size = new System.Drawing.Size(363, 21);
            this._fontList.TabIndex = 0;
            // 
            // _qaFieldsGroupBox
            // 
            this._qaFieldsGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._qaFieldsGroupBox.Controls.Add(this._enableQualityFieldsCheckbox);
            this._qaFieldsGroupBox.Location = new System.Drawing.Point(13, 236);
            this._qaFieldsGroupBox.Name = "_qaFieldsGroupBox";
            this._qaFieldsGroupBox.Size = new System.Drawing.Size(402, 65);
            this._qaFieldsGroupBox.TabIndex = 2;
            this._qaFieldsGroupBox.Text = "Quality Assurance Fields";
            // 
            // _enableQualityFieldsCheckbox
            // 
            this._enableQualityFieldsCheckbox.AutoSize = true;
            this._enableQualityFieldsCheckbox.Location = new System.Drawing.Point(17, 28);
            this._enableQualityFieldsCheckbox.Name = "_enableQualityFieldsCheckbox";
            this._enableQualityFieldsCheckbox.Size = new System.Drawing.Size(152, 17);
            this._enableQualityFieldsCheckbox.TabIndex = 0;
            this._enableQualityFieldsCheckbox.Text = "Print QA fields for batches";
            // 
            // _pdfFormatGroupBox
            // 
            this._pdfFormatGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._pdfFormatGroupBox.Controls.Add(this._pdfPaperFormatList);
            this._pdfFormatGroupBox.Location = new System.Drawing.Point(13, 307);
            this._pdfFormatGroupBox.Name = "_pdfFormatGroupBox";
            this._pdfFormatGroupBox.Size = new System.Drawing.Size(402, 67);
            this._pdfFormatGroupBox.TabIndex = 3;
            this._pdfFormatGroupBox.Text = "PDF Paper Format";
            // 
            // _pdfPaperFormatList
            // 
            this._pdfPaperFormatList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._pdfPaperFormatList.DropDownStyle = DropDownStyle.DropDown;
            this._pdfPaperFormatList.Location = new System.Drawing.Point(17, 31);
            this._pdfPaperFormatList.MaxDropDownItems = 15;
            this._pdfPaperFormatList.MaxMRUItems = 0;
            this._pdfPaperFormatList.Name = "_pdfPaperFormatList";
            this._pdfPaperFormatList.Size = new System.Drawing.Size(363, 21);
            this._pdfPaperFormatList.TabIndex = 0;
            // 
            // PrinterSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(430, 330);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._pdfFormatGroupBox);
            this.Controls.Add(this._qaFieldsGroupBox);
            this.Controls.Add(this._fontGroupBox);
            this.Controls.Add(this._logoGroupBox);
            this.Name = "PrinterSettingsPage";
            this.Size = new System.Drawing.Size(430, 426);
            this.Load += new EventHandler(this.PrinterSettingsPageOnLoad);
            ((System.ComponentModel.ISupportInitialize)(this._logoGroupBox)).EndInit();
            this._logoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._printLogoRadioButtons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fontGroupBox)).EndInit();
            this._fontGroupBox.ResumeLayout(false);
            this._fontGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fontList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._qaFieldsGroupBox)).EndInit();
            this._qaFieldsGroupBox.ResumeLayout(false);
            this._qaFieldsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._enableQualityFieldsCheckbox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pdfFormatGroupBox)).EndInit();
            this._pdfFormatGroupBox.ResumeLayout(false);
            this._pdfFormatGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pdfPaperFormatList)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
