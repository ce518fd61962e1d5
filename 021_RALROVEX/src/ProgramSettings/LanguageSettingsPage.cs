/*
 * Lets the user pick the program culture from a fixed list of seven cultures and stores the choice
 * through the option service. Initialize fills the combo box, keeps the culture the option service
 * currently holds, and preselects the matching entry, falling back to the first one. OnOK compares
 * the selection with that kept culture by LCID, and only on a change writes it, saves and shows an
 * information message box. Initialize has to run before OnOK, because OnOK reads the culture kept
 * there. The help request event and OnHelp open the same help key.
 */
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using System.Globalization;
using Jalvirio.Fdm.Common.Resources.Gui;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    /// <summary>
    /// User control for language settings.
    /// </summary>
    public class LanguageSettingsPage : UserControl, ISettingsPageInfo
    {
        #region Fields

        private readonly IOptionService _optionService;
        /// <summary>
        /// Set from the option service in Initialize and compared against in OnOK, so it stays null
        /// until Initialize has run.
        /// </summary>
        private CultureInfo _savedCulture;

        private System.ComponentModel.IContainer components;
        private Label label1;
        private UltraComboEditor m_LanguageSetting;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a settings page instance for language option settings.
        /// </summary>
        public LanguageSettingsPage(IOptionService optionService)
        {
            _optionService = optionService;

            InitializeComponent();
            HelpRequested += OnHelpRequested;
        }

        #endregion

        /// <summary>
        /// method needed to adapt the app to the current sub page config 
        /// (decoupling the app from the concrete sub pages).
        /// </summary>
        public Control Initialize() // IGUISettingsService
        {
            // Clearing first lets Initialize run again without adding the seven entries twice.
            m_LanguageSetting.Items.Clear();

            CultureInfo cultureInfo;
            cultureInfo = new CultureInfo("de-DE");
            // Each item's DataValue is later cast back to CultureInfo, both in the matching loop
            // below and in OnOK, so only CultureInfo objects belong in this list.
            m_LanguageSetting.Items.Add(cultureInfo);
            cultureInfo = new CultureInfo("en-US");
            m_LanguageSetting.Items.Add(cultureInfo);
            cultureInfo = new CultureInfo("fr-FR");
            m_LanguageSetting.Items.Add(cultureInfo);
            cultureInfo = new CultureInfo("it-IT");
            m_LanguageSetting.Items.Add(cultureInfo);
            cultureInfo = new CultureInfo("pl-PL");
            m_LanguageSetting.Items.Add(cultureInfo);
            cultureInfo = new CultureInfo("ru-RU");
            m_LanguageSetting.Items.Add(cultureInfo);
            cultureInfo = new CultureInfo("ja-JP");
            m_LanguageSetting.Items.Add(cultureInfo);

            this._savedCulture = _optionService.Culture;
            // Matching uses LCID rather than object identity, so the newly built en-US entry
            // matches a saved en-US culture; the loop has no break, but the seven LCIDs differ, so
            // at most one entry matches.
            foreach (var listItem in m_LanguageSetting.Items)
            {
                if (((CultureInfo)listItem.DataValue).LCID == _savedCulture.LCID)
                {
                    m_LanguageSetting.SelectedItem = listItem;
                }
            }
            // A saved culture outside the list, for example es-ES, leaves nothing selected, so the
            // first entry, de-DE, is shown instead.
            if (m_LanguageSetting.SelectedItem == null)
            {
                m_LanguageSetting.SelectedIndex = 0;
            }
            return this;
        }

        #region ISettingsPageInfo implementation

        #region Public

        bool ISettingsPageInfo.ValidateSettings()
        {
            return true;
        }

        /// <summary>
        /// Called by the settings service when the ok-button is pressed
        /// </summary>
        public void OnOK()
        {
            if (m_LanguageSetting.SelectedItem != null)
            {
                var selectedCulture = (CultureInfo)m_LanguageSetting.SelectedItem.DataValue;
                // An unchanged choice skips the write, the save and the message; picking fr-FR
                // while fr-FR is saved does nothing.
                if (selectedCulture.LCID != this._savedCulture.LCID)
                {
                    _optionService.Culture = selectedCulture;
                    _optionService.Save();
                    MessageBox.Show(
                        this,
                        Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_LanguageChangedMbox,
                        Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_LanguageChangedMboxTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button1,
                        0);
                }
            }
        }

        public void OnDialogClosed()
        {
        }

        public void OnHelp()
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsLanguage);
        }

        string ISettingsPageInfo.PageName
        {
            get { return Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_LanguageSettings; }
        }

        #endregion

        #endregion

        #region Event Handler

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsLanguage);
            // Marking the event handled stops it from also being passed on to parent controls.
            hlpevent.Handled = true;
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanguageSettingsPage));
            this.label1 = new Label();
            this.m_LanguageSetting = new UltraComboEditor();
            ((System.ComponentModel.ISupportInitialize)(this.m_LanguageSetting)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_LanguageSetting
            // 
            resources.ApplyResources(this.m_LanguageSetting, "m_LanguageSetting");
            this.m_LanguageSetting.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.m_LanguageSetting.Name = "m_LanguageSetting";
            // 
            // LanguageSettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.m_LanguageSetting);
            this.Controls.Add(this.label1);
            this.Name = "LanguageSettingsPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_LanguageSetting)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
