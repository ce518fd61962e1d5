/*
 * A WinForms page that edits a device's serial-line connection settings and turns them into an
 * IOnlineCommunicationSetting, in either automatic or manual setup mode. The constructor swaps the
 * designer texts for resource strings, and Initialize fills the combo boxes through ComboHelper.
 * The Setting getter reads the controls and calls one of two OnlineCommunicationSetting factories,
 * while the setter pushes a setting back into the controls. Initialize must run before the getter,
 * because the getter parses the SelectedItem of combos that Initialize fills. Switching the setup
 * mode or the multi-readout check box enables or shows the dependent controls.
 */
using System;
using System.ComponentModel;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings;
using System.Globalization;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using System.Windows.Forms;
using System.IO.Ports;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;


namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
  /// <summary>
  /// ToolboxItem(false) keeps this control out of the designer toolbox.
  /// </summary>
  [ToolboxItem(false)]
  internal class SerialinePcwSettingsPage : UserControl, IOnlineSettingsPageInfo, ISettingPageOptions
  {
    #region FormConstants
    /// <summary>
    /// Culture used to parse and format the device address and the baud rate and data bits. The
    /// client identifier uses the invariant culture instead.
    /// </summary>
    private readonly CultureInfo _cultureInfo = CultureInfo.CurrentCulture;
    /// <summary>
    /// These are indexes into m_Setup.Items, so they must follow the order in which
    /// InitializeComponent adds the items: "Automatically" first, then "Manually".
    /// </summary>
    protected const int SetupAutomatically = 0;
    protected const int SetupManually = 1;
    #endregion

    /// <summary>
    /// Passed into both factory calls in the Setting getter, so it must be assigned through
    /// DeviceType before the setting is read.
    /// </summary>
    protected DeviceCommunicationType _deviceType;   

    public SerialinePcwSettingsPage()
    {
      InitializeComponent();

      label1.Text = Resources.SharedUserInterface.Resources.Str_Setting;
      _labelDeviceAddress.Text = Resources.SharedUserInterface.Resources.Str_DeviceAddress2;
      label3.Text = Resources.SharedUserInterface.Resources.Str_Parity;
      label4.Text = Resources.SharedUserInterface.Resources.Str_DataBits2;
      label5.Text = Resources.SharedUserInterface.Resources.Str_Baudrate2;
      label6.Text = Resources.SharedUserInterface.Resources.Str_Port;
      label7.Text = Resources.SharedUserInterface.Resources.Str_StopBits2;
      m_clientIdentifierLabel.Text = Resources.SharedUserInterface.Resources.Str_ReadoutPc2;
      m_enableReadoutPC.Text = Resources.SharedUserInterface.Resources.Str_EnableMultiReadout;
      ultraLabel2.Text = Resources.SharedUserInterface.Resources.Str_ConnectionTimeout;
      ultraLabel3.Text = Resources.SharedUserInterface.Resources.Str_Seconds;

      // Indexes 0 and 1 match the two items added in InitializeComponent.
      m_Setup.Items[0].DisplayText = Resources.SharedUserInterface.Resources.Str_Automatic;
      m_Setup.Items[1].DisplayText = Resources.SharedUserInterface.Resources.Str_Manual;
    }

    #region public UserControl methode overrides
    /// <summary>
    /// Selects automatic only when nothing is checked yet, so a mode set earlier through Setting or
    /// EnableAutoDetection is kept. Returns the control itself for the caller to host.
    /// </summary>
    public Control Initialize()
    {
      if (m_Setup.CheckedItem == null)
        m_Setup.CheckedIndex = 0;

      ComboHelper.InitClientIdentifiers(m_clientIdentifier);
      ComboHelper.InitDevicePorts(m_Port);
      ComboHelper.InitBaudRates(m_Baudrate);
      ComboHelper.InitDataBits(m_DataBits);
      ComboHelper.InitParities(m_Parity);
      ComboHelper.InitStopBits(m_StopBits);
      // Always resets the timeout to 2 seconds (2000 ms in the getter), replacing the designer's
      // 0.1 and any timeout set before this call.
      m_readTimeout.Value = 2.0;

      return this;
    }
    #endregion

    #region public virtual methode overrides
    public virtual void Activate()
    {
    }
    #endregion

    #region public Properties
    public string PageText
    {
      get { return Resources.DeviceManagement.Resources.Str_SerialLineSettings; }
    }
    public DeviceCommunicationType DeviceType
    {
      get
      {
        return _deviceType;
      }
      set
      {
        _deviceType = value;
      }
    }
    public bool SupportsAutomaticDeviceDetection
    {
      get { return true; }
    }

    public virtual IOnlineCommunicationSetting Setting
    {
      get
      {
        // Converts seconds to milliseconds with truncation, e.g. 2.5 gives 2500 and 0.1234 gives
        // 123.
        var readTimeout = (int)((double)m_readTimeout.Value * 1000);

        // The selected identifier is parsed even when multi-readout is off, and is then replaced
        // by 1.
        var clientId = int.Parse(m_clientIdentifier.SelectedItem.ToString(), CultureInfo.InvariantCulture);
        if (!m_enableReadoutPC.Checked)
          clientId = 1;

        var isAutomatic = m_Setup.CheckedIndex == SetupAutomatically;

        // Automatic mode passes only device type, address and client id. Manual mode also reads
        // port, baud rate, data bits, parity, stop bits and timeout. The address editor's 0–255
        // range fits byte.Parse. The parity and stop-bit DataValues must parse as names or numbers
        // of their enums.
        return isAutomatic
                 ? OnlineCommunicationSetting.CreateSerialAutomatic(_deviceType,
                                                                    byte.Parse(m_DeviceAddress.Text, _cultureInfo), clientId, string.Empty)
                 : OnlineCommunicationSetting.CreatePcwSerial(byte.Parse(m_DeviceAddress.Text, _cultureInfo),
                                                                (string) m_Port.Text,
                                                                int.Parse(m_Baudrate.SelectedItem.ToString(), _cultureInfo),
                                                                int.Parse(m_DataBits.SelectedItem.ToString(), _cultureInfo),
                                                                (Parity) Enum.Parse(typeof (Parity), m_Parity.SelectedItem.DataValue.ToString()),
                                                                (StopBits) Enum.Parse(typeof (StopBits), m_StopBits.SelectedItem.DataValue.ToString()),
                                                                readTimeout, _deviceType, clientId);
      }
      set
      {
        // With the base rule, only a Usb setting selects automatic mode.
        m_Setup.CheckedIndex = IsAutomaticCommunicationType(value.CommunicationType)
                                 ? SetupAutomatically
                                 : SetupManually;

        m_DeviceAddress.Text = value.DeviceAddress.ToString(_cultureInfo);
        ComboHelper.SelectComboBoxItem(m_clientIdentifier, value.ClientIdentifier.ToString(CultureInfo.InvariantCulture));

        // For Usb the serial fields are skipped, so those controls keep their previous values.
        if (value.CommunicationType != OnlineCommunicationType.Usb)
        {
          // Milliseconds to seconds, e.g. 2500 gives 2.5. A null timeout gives 0, but it is only
          // applied when it is non-null.
          double readTimeout = value.SerialReadTimeOut.GetValueOrDefault()/1000.0;
          // It is necessary to always set the communicationparameters that are provided.
          if (value.SerialPortName != null)
            m_Port.Value = value.SerialPortName;
          if (value.SerialBaudRate != null)
            m_Baudrate.Value = value.SerialBaudRate.ToString();
          if (value.SerialDataBits != null)
            m_DataBits.Value = value.SerialDataBits.ToString();
          if (value.SerialParity != null)
            ComboHelper.SelectComboBoxItem(m_Parity, value.SerialParity.ToString());
          if (value.SerialStopBits != null)
            ComboHelper.SelectComboBoxItem(m_StopBits, value.SerialStopBits.ToString());
          if (value.SerialReadTimeOut != null)
            SetConnectionTimeoutValue(readTimeout);
        }
      }
    }

    public event EventHandler<EventArgs> IsValidChanged;

    /// <summary>
    /// Defaults to true, which is the state before the setter first runs.
    /// </summary>
    protected bool _showClientId = true;
    public virtual bool ShowClientId
    {
      get { return _showClientId; }

      set
      {
        // Changing Checked can raise CheckedChanged, whose handler assigns this same value back to
        // ShowClientId.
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

    /// <summary>
    /// Hidden from the property grid. The getter simply reports whether the mode selector is
    /// enabled.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public bool EnableAutoDetection
    {
      get { return m_Setup.Enabled; }

      set
      {
        if (value)
        {
          m_Setup.Enabled = true;
          label1.Enabled = true;
          // 35 restores the absolute height that InitializeComponent gives row 0, which holds the
          // mode selector.
          _tableLayoutPanel.RowStyles[0].Height = 35f;
        }
        else
        {
          // Turning detection off forces manual mode before disabling the selector, and height 0
          // collapses the row.
          m_Setup.CheckedIndex = SetupManually;
          m_Setup.Enabled = false;
          label1.Enabled = false;
          _tableLayoutPanel.RowStyles[0].Height = 0;
        }
      }
    }

    #region protected methods
    /// <summary>
    /// Virtual so derived pages can choose which communication types load as automatic.
    /// </summary>
    protected virtual bool IsAutomaticCommunicationType(OnlineCommunicationType communicationType)
    {
      return communicationType == OnlineCommunicationType.Usb;
    }

    /// <summary>
    /// Clamps to the editor's range of 0.1 to 10000 before assigning it, e.g. 0.05 becomes 0.1 and
    /// 20000 becomes 10000.
    /// </summary>
    protected void SetConnectionTimeoutValue(double value)
    {
      var minimumTimeoutAllowed = Convert.ToDouble(m_readTimeout.MinValue);
      if (value < minimumTimeoutAllowed)
        value = minimumTimeoutAllowed;

      var maximumTimeoutAllowed = Convert.ToDouble(m_readTimeout.MaxValue);
      if (maximumTimeoutAllowed < value)
        value = maximumTimeoutAllowed;

      m_readTimeout.Value = value;
    }
    #endregion

    #region event handlers for changed serial settings
    /// <summary>
    /// Wired to m_Setup.ValueChanged. Any index other than automatic counts as manual.
    /// </summary>
    private void OnSetupValueChanged(object sender, EventArgs e)
    {
      bool isManual = (m_Setup.CheckedIndex != SetupAutomatically);
      SetManualSettings(isManual);
    }

    /// <summary>
    /// Only port, baud rate and timeout follow the mode. Data bits, parity and stop bits stay
    /// disabled as the designer sets them.
    /// </summary>
    private void SetManualSettings(bool isManual)
    {
      m_Port.Enabled = isManual;
      m_Baudrate.Enabled = isManual;
      m_readTimeout.Enabled = isManual;
    }

    private void EnableReadoutPcCheckedChanged(object sender, EventArgs e)
    {
      ShowClientId = m_enableReadoutPC.Checked;
    }

    /// <summary>
    /// Shared by the device address and timeout editors, and passes their validation errors to
    /// NumbericEditorHelper.
    /// </summary>
    private void OnNumericEditorValidationError(object sender, Infragistics.Win.UltraWinEditors.ValidationErrorEventArgs e)
    {
      NumbericEditorHelper.OnNumericEditorValidationError(sender, e);
    }

    protected override void Dispose(bool disposing)
    {
      // components may stay null, so it is checked before being disposed.
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }
    #endregion

    #region Component Designer generated code
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label label1;
    protected System.Windows.Forms.Label _labelDeviceAddress;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label7;
    protected Infragistics.Win.UltraWinEditors.UltraComboEditor m_Port;
    protected Infragistics.Win.UltraWinEditors.UltraComboEditor m_Baudrate;
    protected Infragistics.Win.UltraWinEditors.UltraComboEditor m_DataBits;
    protected Infragistics.Win.UltraWinEditors.UltraComboEditor m_Parity;
    protected Infragistics.Win.UltraWinEditors.UltraComboEditor m_StopBits;
    protected Infragistics.Win.UltraWinEditors.UltraOptionSet m_Setup;
    protected Infragistics.Win.UltraWinEditors.UltraNumericEditor m_DeviceAddress;
    protected Infragistics.Win.Misc.UltraLabel m_clientIdentifierLabel;
    protected Infragistics.Win.UltraWinEditors.UltraComboEditor m_clientIdentifier;
    private Infragistics.Win.Misc.UltraLabel ultraLabel2;
    protected Infragistics.Win.UltraWinEditors.UltraNumericEditor m_readTimeout;
    private Infragistics.Win.Misc.UltraLabel ultraLabel3;
    protected Infragistics.Win.UltraWinEditors.UltraCheckEditor m_enableReadoutPC;
    private System.Windows.Forms.Panel _panel2;
    private System.Windows.Forms.Panel _panel1;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel2;

    /// <summary>
    /// Builds a two-row outer table: row 0 holds the mode selector, row 1 holds the serial fields,
    /// the check box and the client identifier. The serial fields sit in a seven-row inner table,
    /// with the timeout in row 5 and the address in row 6. The literal texts here are overwritten
    /// by the constructor.
    /// </summary>
    private void InitializeComponent()
    {
      Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
      this.label1 = new System.Windows.Forms.Label();
      this._labelDeviceAddress = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.m_Port = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.m_Baudrate = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.m_DataBits = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.m_Parity = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.m_StopBits = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.m_Setup = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.m_DeviceAddress = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
      this.m_clientIdentifierLabel = new Infragistics.Win.Misc.UltraLabel();
      this.m_clientIdentifier = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
      this.m_readTimeout = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
      this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
      this.m_enableReadoutPC = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this._panel2 = new System.Windows.Forms.Panel();
      this._panel1 = new System.Windows.Forms.Panel();
      this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.m_Port)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_Baudrate)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_DataBits)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_Parity)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_StopBits)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_Setup)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_DeviceAddress)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_clientIdentifier)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_readTimeout)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_enableReadoutPC)).BeginInit();
      this._panel2.SuspendLayout();
      this._panel1.SuspendLayout();
      this._tableLayoutPanel.SuspendLayout();
      this._tableLayoutPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(10, 7);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(38, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "&Setup:";
      // 
      // _labelDeviceAddress
      // 
      this._labelDeviceAddress.AutoSize = true;
      this._labelDeviceAddress.Location = new System.Drawing.Point(3, 163);
      this._labelDeviceAddress.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
      this._labelDeviceAddress.Name = "_labelDeviceAddress";
      this._labelDeviceAddress.Size = new System.Drawing.Size(85, 13);
      this._labelDeviceAddress.TabIndex = 13;
      this._labelDeviceAddress.Text = "Device &Address:";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(3, 85);
      this.label3.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(36, 13);
      this.label3.TabIndex = 6;
      this.label3.Text = "Pa&rity:";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(3, 59);
      this.label4.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(52, 13);
      this.label4.TabIndex = 4;
      this.label4.Text = "&Data bits:";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(3, 33);
      this.label5.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(53, 13);
      this.label5.TabIndex = 2;
      this.label5.Text = "&Baudrate:";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(3, 7);
      this.label6.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(29, 13);
      this.label6.TabIndex = 0;
      this.label6.Text = "&Port:";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(3, 111);
      this.label7.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(51, 13);
      this.label7.TabIndex = 8;
      this.label7.Text = "St&op bits:";
      // 
      // m_Port
      // 
      this.m_Port.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.m_Port.Location = new System.Drawing.Point(114, 3);
      this.m_Port.Name = "m_Port";
      this.m_Port.Size = new System.Drawing.Size(70, 21);
      this.m_Port.TabIndex = 1;
      // 
      // m_Baudrate
      // 
      this.m_Baudrate.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.m_Baudrate.Location = new System.Drawing.Point(114, 29);
      this.m_Baudrate.Name = "m_Baudrate";
      this.m_Baudrate.Size = new System.Drawing.Size(70, 21);
      this.m_Baudrate.TabIndex = 3;
      // 
      // m_DataBits
      // 
      this.m_DataBits.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.m_DataBits.Enabled = false;
      this.m_DataBits.Location = new System.Drawing.Point(114, 55);
      this.m_DataBits.Name = "m_DataBits";
      this.m_DataBits.Size = new System.Drawing.Size(70, 21);
      this.m_DataBits.TabIndex = 5;
      // 
      // m_Parity
      // 
      this.m_Parity.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.m_Parity.Enabled = false;
      this.m_Parity.Location = new System.Drawing.Point(114, 81);
      this.m_Parity.Name = "m_Parity";
      this.m_Parity.Size = new System.Drawing.Size(70, 21);
      this.m_Parity.TabIndex = 7;
      // 
      // m_StopBits
      // 
      this.m_StopBits.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.m_StopBits.Enabled = false;
      this.m_StopBits.Location = new System.Drawing.Point(114, 107);
      this.m_StopBits.Name = "m_StopBits";
      this.m_StopBits.Size = new System.Drawing.Size(70, 21);
      this.m_StopBits.TabIndex = 9;
      // 
      // m_Setup
      // 
      this.m_Setup.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      valueListItem1.DataValue = "Automatically";
      valueListItem1.DisplayText = "Automatically";
      valueListItem2.DataValue = "Manually";
      valueListItem2.DisplayText = "Manually";
      this.m_Setup.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
      this.m_Setup.ItemSpacingHorizontal = 10;
      this.m_Setup.Location = new System.Drawing.Point(120, 7);
      this.m_Setup.Name = "m_Setup";
      this.m_Setup.Size = new System.Drawing.Size(200, 18);
      this.m_Setup.TabIndex = 0;
      this.m_Setup.ValueChanged += new System.EventHandler(this.OnSetupValueChanged);
      // 
      // m_DeviceAddress
      // 
      this.m_DeviceAddress.Location = new System.Drawing.Point(114, 159);
      this.m_DeviceAddress.MaxValue = 255;
      this.m_DeviceAddress.MinValue = 0;
      this.m_DeviceAddress.Name = "m_DeviceAddress";
      this.m_DeviceAddress.PromptChar = ' ';
      this.m_DeviceAddress.Size = new System.Drawing.Size(70, 21);
      this.m_DeviceAddress.TabIndex = 14;
      this.m_DeviceAddress.Value = 1;
      this.m_DeviceAddress.ValidationError += new Infragistics.Win.UltraWinEditors.UltraNumericEditorBase.ValidationErrorEventHandler(this.OnNumericEditorValidationError);
      // 
      // m_clientIdentifierLabel
      // 
      this.m_clientIdentifierLabel.AutoSize = true;
      this.m_clientIdentifierLabel.Location = new System.Drawing.Point(13, 228);
      this.m_clientIdentifierLabel.Name = "m_clientIdentifierLabel";
      this.m_clientIdentifierLabel.Size = new System.Drawing.Size(72, 14);
      this.m_clientIdentifierLabel.TabIndex = 16;
      this.m_clientIdentifierLabel.Text = "Read out PC:";
      // 
      // m_clientIdentifier
      // 
      this.m_clientIdentifier.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.m_clientIdentifier.Location = new System.Drawing.Point(120, 224);
      this.m_clientIdentifier.Name = "m_clientIdentifier";
      this.m_clientIdentifier.Size = new System.Drawing.Size(70, 21);
      this.m_clientIdentifier.TabIndex = 17;
      // 
      // ultraLabel2
      // 
      this.ultraLabel2.AutoSize = true;
      this.ultraLabel2.Location = new System.Drawing.Point(3, 137);
      this.ultraLabel2.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
      this.ultraLabel2.Name = "ultraLabel2";
      this.ultraLabel2.Size = new System.Drawing.Size(105, 14);
      this.ultraLabel2.TabIndex = 10;
      this.ultraLabel2.Text = "Connection &timeout:";
      // 
      // m_readTimeout
      // 
      this.m_readTimeout.FormatString = "#.0";
      this.m_readTimeout.Location = new System.Drawing.Point(114, 133);
      this.m_readTimeout.MaskInput = "{LOC}nnnnn.n";
      this.m_readTimeout.MaxValue = 10000;
      this.m_readTimeout.MinValue = 0.1;
      this.m_readTimeout.Name = "m_readTimeout";
      this.m_readTimeout.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
      this.m_readTimeout.PromptChar = ' ';
      this.m_readTimeout.Size = new System.Drawing.Size(70, 21);
      this.m_readTimeout.TabIndex = 11;
      this.m_readTimeout.Value = 0.1;
      this.m_readTimeout.ValidationError += new Infragistics.Win.UltraWinEditors.UltraNumericEditorBase.ValidationErrorEventHandler(this.OnNumericEditorValidationError);
      // 
      // ultraLabel3
      // 
      this.ultraLabel3.AutoSize = true;
      this.ultraLabel3.Location = new System.Drawing.Point(190, 137);
      this.ultraLabel3.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
      this.ultraLabel3.Name = "ultraLabel3";
      this.ultraLabel3.Size = new System.Drawing.Size(46, 14);
      this.ultraLabel3.TabIndex = 12;
      this.ultraLabel3.Text = "seconds";
      // 
      // m_enableReadoutPC
      // 
      this.m_enableReadoutPC.Location = new System.Drawing.Point(13, 194);
      this.m_enableReadoutPC.Name = "m_enableReadoutPC";
      this.m_enableReadoutPC.Size = new System.Drawing.Size(348, 24);
      this.m_enableReadoutPC.TabIndex = 15;
      this.m_enableReadoutPC.Text = "The device is read out by more than one Reporting Software";
      this.m_enableReadoutPC.CheckedChanged += new System.EventHandler(this.EnableReadoutPcCheckedChanged);
      // 
      // _panel2
      // 
      this._panel2.Controls.Add(this._tableLayoutPanel2);
      this._panel2.Controls.Add(this.m_enableReadoutPC);
      this._panel2.Controls.Add(this.m_clientIdentifier);
      this._panel2.Controls.Add(this.m_clientIdentifierLabel);
      this._panel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this._panel2.Location = new System.Drawing.Point(3, 38);
      this._panel2.Name = "_panel2";
      this._panel2.Size = new System.Drawing.Size(364, 263);
      this._panel2.TabIndex = 0;
      // 
      // _panel1
      // 
      this._panel1.Controls.Add(this.label1);
      this._panel1.Controls.Add(this.m_Setup);
      this._panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this._panel1.Location = new System.Drawing.Point(3, 3);
      this._panel1.Name = "_panel1";
      this._panel1.Size = new System.Drawing.Size(364, 29);
      this._panel1.TabIndex = 21;
      // 
      // _tableLayoutPanel
      // 
      this._tableLayoutPanel.ColumnCount = 1;
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanel.Controls.Add(this._panel1, 0, 0);
      this._tableLayoutPanel.Controls.Add(this._panel2, 0, 1);
      this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._tableLayoutPanel.Name = "_tableLayoutPanel";
      this._tableLayoutPanel.RowCount = 2;
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanel.Size = new System.Drawing.Size(370, 304);
      this._tableLayoutPanel.TabIndex = 0;
      // 
      // _tableLayoutPanel2
      // 
      this._tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this._tableLayoutPanel2.ColumnCount = 3;
      this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanel2.Controls.Add(this._labelDeviceAddress, 0, 6);
      this._tableLayoutPanel2.Controls.Add(this.m_Port, 1, 0);
      this._tableLayoutPanel2.Controls.Add(this.ultraLabel3, 2, 5);
      this._tableLayoutPanel2.Controls.Add(this.label5, 0, 1);
      this._tableLayoutPanel2.Controls.Add(this.m_Baudrate, 1, 1);
      this._tableLayoutPanel2.Controls.Add(this.m_DeviceAddress, 1, 6);
      this._tableLayoutPanel2.Controls.Add(this.m_readTimeout, 1, 5);
      this._tableLayoutPanel2.Controls.Add(this.label4, 0, 2);
      this._tableLayoutPanel2.Controls.Add(this.ultraLabel2, 0, 5);
      this._tableLayoutPanel2.Controls.Add(this.m_DataBits, 1, 2);
      this._tableLayoutPanel2.Controls.Add(this.label3, 0, 3);
      this._tableLayoutPanel2.Controls.Add(this.label7, 0, 4);
      this._tableLayoutPanel2.Controls.Add(this.m_Parity, 1, 3);
      this._tableLayoutPanel2.Controls.Add(this.m_StopBits, 1, 4);
      this._tableLayoutPanel2.Controls.Add(this.label6, 0, 0);
      this._tableLayoutPanel2.Location = new System.Drawing.Point(9, 8);
      this._tableLayoutPanel2.Name = "_tableLayoutPanel2";
      this._tableLayoutPanel2.RowCount = 7;
      this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
      this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
      this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
      this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
      this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
      this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
      this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
      this._tableLayoutPanel2.Size = new System.Drawing.Size(340, 186);
      this._tableLayoutPanel2.TabIndex = 18;
      // 
      // SerialinePcwSettingsPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._tableLayoutPanel);
      this.Name = "SerialinePcwSettingsPage";
      this.Size = new System.Drawing.Size(370, 304);
      ((System.ComponentModel.ISupportInitialize)(this.m_Port)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_Baudrate)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_DataBits)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_Parity)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_StopBits)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_Setup)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_DeviceAddress)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_clientIdentifier)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_readTimeout)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_enableReadoutPC)).EndInit();
      this._panel2.ResumeLayout(false);
      this._panel2.PerformLayout();
      this._panel1.ResumeLayout(false);
      this._panel1.PerformLayout();
      this._tableLayoutPanel.ResumeLayout(false);
      this._tableLayoutPanel2.ResumeLayout(false);
      this._tableLayoutPanel2.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion
  }



}
