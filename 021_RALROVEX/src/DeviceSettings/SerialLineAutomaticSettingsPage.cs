/*
 * Provides an options page for automatic detection over a serial line, holding a device address
 * (bounded 0 to 255 by the designer) and an optional read-out PC identifier. Initialize fills the
 * identifier combo and must run before Setting is read or written, since both go through that
 * combo's items. The Setting getter builds a serial-automatic setting from the editor values, and
 * the setter pushes an existing setting back into the editors. The multi-readout checkbox and
 * ShowClientId drive each other, so ticking the box shows the identifier combo and its label.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using DeviceManagement = Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using ValidationErrorEventArgs=Infragistics.Win.UltraWinEditors.ValidationErrorEventArgs;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    [ToolboxItem(false)]
    internal partial class SerialLineAutomaticSettingsPage : UserControl, IOnlineSettingsPageInfo, ISettingPageOptions
    {
        /// <summary>
        /// Captured once and used both to format and to parse the address, so text written by the
        /// Setting setter parses back in the getter.
        /// </summary>
        private readonly CultureInfo _cultureInfo = CultureInfo.CurrentCulture;
        /// <summary>
        /// Backing value for ShowClientId; only that setter changes it, together with the checkbox
        /// and the visibility of the identifier controls.
        /// </summary>
        private bool _showClientId = true;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SerialLineAutomaticSettingsPage"/>-Klasse.
        /// </summary>
        public SerialLineAutomaticSettingsPage()
        {
            InitializeComponent();

            //Localize
            _labelDeviceAddress.Text = SharedUserInterface.Str_DeviceAddress2;
            m_clientIdentifierLabel.Text = SharedUserInterface.Str_ReadoutPc2;
            m_enableReadoutPC.Text = SharedUserInterface.Str_EnableMultiReadout;

        }

        #region IOnlinePageInfo Members

        /// <summary>
        /// Erzeugt und liefert das Usercontrol für die Dialogseite.
        /// </summary>
        /// <returns></returns>
        public Control Initialize()
        {
            // The combo is filled here rather than in the constructor, and the Setting getter
            // reads SelectedItem from it.
            ComboHelper.InitClientIdentifiers(m_clientIdentifier);
            return this;
        }

        /// <summary>
        /// Aktiviert die Usercontrol für die Dialogseite.
        /// </summary>
        public virtual void Activate()
        {
        }

        /// <summary>
        /// Liefert den Namen der Seite, der im Navigationsframework nach System.Windows.Forms.TabPage.Text weitergeleitet wird.
        /// </summary>
        public string PageText
        {
            get
            {
                return DeviceManagement.Str_SerialLineSettings;
            }
        }

        public DeviceCommunicationType DeviceType { get; set; }

        /// <summary>
        /// Indicates whether the page supports automatic device detection. 
        /// </summary>
        public bool SupportsAutomaticDeviceDetection
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region IOnlinePageInfoOptions Members

        /// <summary>
        /// Liefert oder setzt den Wert der ausgewählten OnlineCommunicationSetting.
        /// </summary>
        /// <value>The setting.</value>
        public virtual IOnlineCommunicationSetting Setting
        {
            get
            {
                // The selected item text is parsed with the invariant culture, matching how the
                // setter formats it; for example "3" gives 3, but the next lines reset it to 1
                // whenever multi-readout is unticked.
                var clientIdent = int.Parse(m_clientIdentifier.SelectedItem.ToString(), CultureInfo.InvariantCulture);
                if(!m_enableReadoutPC.Checked)
                    clientIdent = 1;

                // The device type is fixed to AnyCdiDevice here and does not come from the
                // DeviceType property.
                return OnlineCommunicationSetting.CreateSerialAutomatic(DeviceCommunicationType.AnyCdiDevice, byte.Parse(m_DeviceAddress.Text, _cultureInfo), clientIdent, string.Empty);
            }
            set
            {
                m_DeviceAddress.Text = value.DeviceAddress.ToString(_cultureInfo);
                // The identifier is matched as invariant-culture text, so 2 selects the item whose
                // text is "2".
                ComboHelper.SelectComboBoxItem(m_clientIdentifier, value.ClientIdentifier.ToString(CultureInfo.InvariantCulture));
            }
        }

        public event EventHandler<EventArgs> IsValidChanged;

        public virtual bool ShowClientId
        {
            get
            {
                return _showClientId;
            }
            set
            {
                // If this raises CheckedChanged, the handler assigns the same value back into this
                // setter, so the fields and the visibility end up the same either way.
                m_enableReadoutPC.Checked = value;
                _showClientId = value;
                m_clientIdentifier.Visible = value;
                m_clientIdentifierLabel.Visible = value;
            }
        }

        public bool IsValid
        {
            get { return true; }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Makes a user tick or untick behave exactly like setting ShowClientId.
        /// </summary>
        void EnableReadoutPcCheckedChanged(object sender, EventArgs e)
        {
            ShowClientId = m_enableReadoutPC.Checked;
        }

        /// <summary>
        /// Called when [numeric editor validation error].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinEditors.ValidationErrorEventArgs"/> instance containing the event data.</param>
        private void OnNumericEditorValidationError(object sender, ValidationErrorEventArgs e)
        {
            // Address editor validation errors are passed to the shared helper.
            NumbericEditorHelper.OnNumericEditorValidationError(sender, e);
        }

        #endregion

    }
}
