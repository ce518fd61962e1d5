/*
 * Lets the user override the exported name, serial number and online communication setting for
 * each device in a plant tree. Selecting a device node loads its stored setting into the editors.
 * Changing the selection or leaving an editor writes the editors back into the shared
 * CustomDeviceExportSettings, but only when the "Group1" validation passes. Validation results
 * raise PageStateChanged so the wizard can enable or disable Next. Activate subscribes to tree
 * selection and Deactivate unsubscribes and saves, so the page reacts to the tree only while it is
 * shown.
 */
namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
	#region

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using Jalvirio.Fdm.Common.BusinessEntities;
	using Jalvirio.Fdm.Common.Interfaces;
	using Jalvirio.Fdm.Common.Interfaces.ArchivService;
	using Jalvirio.Fdm.Common.Interfaces.Enums;
	using Jalvirio.Fdm.Common.Interfaces.Events;
	using Jalvirio.Fdm.Common.Interfaces.Wizard;
	using Jalvirio.Fdm.Common.SharedUserInterfaces.Conditions;
	using Jalvirio.Fdm.Common.Resources.Export;
	using Infragistics.Win.Misc;
	using DataManagementResources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;

	#endregion



	/// <summary>
	/// </summary>
	public class CustomDeviceExportPage : UserControl, IWizardPage
	{
		#region Constants and Fields

		/// <summary>
		/// Placeholder shown in both text editors while no device node is selected.
		/// </summary>
		private const string Unavailable = "-";

		private readonly CustomDeviceExportSettings _customDeviceExportSettings;
		private readonly ITopologyService _topologyService;
		/// <summary>
		/// Set whenever the tree selection is a device node and cleared otherwise; save and reset
		/// both need it together with the condition's SelectedDevice.
		/// </summary>
		private IPlantNode _selectedNode;
		/// <summary>
		/// Serial number uniqueness condition; its SelectedDevice property also serves as the
		/// device currently being edited.
		/// </summary>
		private readonly SerialNumberIsUniqueCondition _serialNumberCondition;

		#endregion

		#region Constructors and Destructors

		public CustomDeviceExportPage(ExportWizardState wizardState)
		{
			// Edits made on this page are written into this settings object, which comes from the
			// wizard state.
			_customDeviceExportSettings = wizardState.CustomDeviceSettings;
			_topologyService = wizardState.TopologyService;

			InitializeComponent();
			// These assignments come after InitializeComponent because the designer sets
			// CustomExportSettings to null and the column to hidden.
			_plantView.CustomExportSettings = _customDeviceExportSettings;
			_plantView.IsOnlineSettingColumnVisible = true;

			// The condition must exist before InitLocalization attaches it to the serial number
			// editor.
			_serialNumberCondition = new SerialNumberIsUniqueCondition(_customDeviceExportSettings);

			// Don't show the time columns
			_plantView.TimeColumnsVisible = false;

			_plantView.Init(
				wizardState.DatabaseService,
				wizardState.TopologyService,
				wizardState.AccessControlService,
				wizardState.AuditTrailService,
				wizardState.OptionService,
				wizardState.DeviceAccessService,
				DeviceType.NotSpecified,
				false,
				false,
				false);

			InitLocalization();

			// Device settings
			_deviceSettingsControl.Initialize(false, wizardState.DeviceAccessService.DeviceDetection);
			// Fills the editors for the tree's initial selection; without a selected device node
			// the controls start disabled and show "-".
			UpdateSetting(_plantView.SelectedNode);
		} 

		#endregion

		#region Delegates and Events

		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

		#endregion

		#region Public Properties

		#region IWizardPage Members

		public IToolBarItemCollection ToolBarItems
		{
			get
			{
				return _toolBarItems;
			}
		}

		#endregion

		#endregion

		#region Implemented Interfaces

		#region IWizardPage

		/// <summary>
		/// Selection tracking runs only while the page is active, and the current validity is
		/// reported immediately so Next starts in the right state.
		/// </summary>
		public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
		{
			if (defaultButtons == null)
			{
				throw new ArgumentNullException("defaultButtons");
			}

			_plantView.SelectedNodeChanged += PlantViewOnSelectedNodeChanged;

			UpdateNextButton(IsValid);
		}

		public void Deactivate()
		{
			// Stops tracking selection, then saves pending edits, which only happens if the input
			// is valid.
			_plantView.SelectedNodeChanged -= PlantViewOnSelectedNodeChanged;
			SaveSetting();
		}

		public String HeaderString
		{
			get
			{
				// Formats the common step title as step 2 of 4, then appends the page title.
				return string.Format(CultureInfo.InvariantCulture, Resources.Str_Title_CommonSteps, 2, 4) + Resources.Str_ChangeExportedDevices;
			}
		}

		public UserControl Page
		{
			get
			{
				return this;
			}
		}

        private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();

		#endregion

		#endregion

		#region Properties

		public bool IsValid
		{
			get
			{
				// Runs a full validation on each read, so the validator's events also fire and
				// update the Next button.
				return ValidateInput();
			}
		}

		private bool ValidateInput()
		{
			var result = _validator.Validate("Group1", true, false);
			return result.IsValid;
		}

		#endregion

		#region Methods

		// ReSharper disable UnusedParameter.Local

		private void ValidatorOnValidating(object sender, ValidatingEventArgs e)
		{
			// Passes each validation result on as the Next button state.
			UpdateNextButton(e.IsValid);
		}

		private void ValidatorOnValidationError(object sender, ValidationErrorEventArgs e)
		{
			UpdateNextButton(false);
		}

		private void EditorOnLeave(object sender, EventArgs e)
		{
			SaveSetting();
		}

		/// <summary>
		/// Overwrites the stored setting with the device's own values: the tree node name, the
		/// device serial number and its communication setting. The same values are also pushed into
		/// the editors.
		/// </summary>
		private void ResetButtonOnClick(object sender, EventArgs e)
		{
			// This can only be called, if an valid item is selected.
			var device = _serialNumberCondition.SelectedDevice;
			if (device != null && _selectedNode != null)
			{
				// The node may no longer exist in the topology; in that case nothing is reset.
				if( _topologyService.ExistsNode(_selectedNode))
				{
					// Reset to default settings
					DeviceExportSetting customDeviceExportSettings;
					customDeviceExportSettings = _customDeviceExportSettings.GetSetting(device);

					customDeviceExportSettings.Name = _selectedNode.Name;
					customDeviceExportSettings.SerialNumber = device.SerialNumber;
					customDeviceExportSettings.OnlineSetting = device.CommunicationSetting;

					_serialNumberTextEditor.Text = device.SerialNumber;
					_deviceSettingsControl.Setting = device.CommunicationSetting;
					_nameTextEditor.Text = _selectedNode.Name;
					_plantView.RefreshNode(_selectedNode);
					// The return value is ignored; validating here only makes the validator events
					// refresh the Next button for the reset values.
					ValidateInput();
				}
			}
		}

		private void PlantViewOnSelectedNodeChanged(object sender, PlantNodeEventArgs args)
		{
			// Save must run before UpdateSetting, because the save reads the previous node and the
			// editors, which UpdateSetting replaces.
			SaveSetting();
			UpdateSetting(args.Node);
			ValidateInput();
		}

		private void UpdateSetting(IPlantNode plantNode)
		{
			// Only Device nodes are editable; a null node or any other node type clears and
			// disables the editors.
			if (plantNode != null && plantNode.PlantNodeType == PlantNodeType.Device)
			{
				_selectedNode = plantNode;

				_serialNumberCondition.SelectedDevice = _topologyService.GetDevice(plantNode);

				if( _serialNumberCondition.SelectedDevice != null)
				{
					// Enable controls
					_resetButton.Enabled = true;
					_nameTextEditor.Enabled = true;
					_serialNumberTextEditor.Enabled = true;
					_deviceSettingsControl.Enabled = true;

					DeviceExportSetting settings = _customDeviceExportSettings.GetSetting(_serialNumberCondition.SelectedDevice);
					
					_serialNumberTextEditor.Text = settings.SerialNumber;
					_deviceSettingsControl.Setting = settings.OnlineSetting;

					// An empty stored name falls back to the tree name; for example, a stored ""
					// with a node named "Pump 1" shows "Pump 1".
					if (!string.IsNullOrEmpty(settings.Name))
					{
						_nameTextEditor.Text = settings.Name;
					}
					else
					{
						_nameTextEditor.Text = plantNode.Name;
					}
				}
			}
			else
			{
				// Disable controls
				_resetButton.Enabled = false;
				_serialNumberCondition.SelectedDevice = null;
				_selectedNode = null;
				_nameTextEditor.Text = Unavailable;
				_nameTextEditor.Enabled = false;
				_serialNumberTextEditor.Text = Unavailable;
				_serialNumberTextEditor.Enabled = false;
				// A new default setting replaces the previous device's values in the disabled
				// control.
				_deviceSettingsControl.Setting = new OnlineCommunicationSetting();
				_deviceSettingsControl.Enabled = false;
			}
		}

		private void UpdateNextButton(bool allowNext)
		{
			// Copying the delegate to a local means the null check and the call use the same
			// subscriber list.
			var handler = PageStateChanged;
			if (handler != null)
			{
				handler(this, new PageStateChangedEventArgs(allowNext));
			}
		}

		private void SaveSetting()
		{
			// Invalid input is never stored, so the setting keeps its last valid values.
			if (!IsValid)
			{
				return;
			}

			var device = _serialNumberCondition.SelectedDevice;
			if (device != null && _selectedNode != null)
			{
				if (_topologyService.ExistsNode(_selectedNode))
				{
					// Enable custom settings
					DeviceExportSetting customDeviceExportSettings;
					customDeviceExportSettings = _customDeviceExportSettings.GetSetting(device);

					customDeviceExportSettings.Name = _nameTextEditor.Text;
					customDeviceExportSettings.SerialNumber = _serialNumberTextEditor.Text;
					customDeviceExportSettings.OnlineSetting = _deviceSettingsControl.Setting;

					// Redraws the node so the tree columns show the new custom values.
					_plantView.RefreshNode(_selectedNode);
				}
			}
		}

		private void InitLocalization()
		{
			_groupBoxDevices.Text = Resources.CustomDeviceExportPage_Devices;
			_groupBoxDeviceName.Text = DataManagementResources.Str_Name;
			_groupBoxSerialNumber.Text = Resources.CustomDeviceExportPage_SerialNumber;
			_resetButton.Text = Resources.CustomDeviceExportPage_ResetToDefault;

			// Serial number
			var settings = _validator.GetValidationSettings(_serialNumberTextEditor);
			// The serial number must be unique in addition to the IsRequired rule set in the
			// designer; the localized text replaces the designer's message.
			settings.Condition = _serialNumberCondition;
			settings.NotificationSettings.Text = Resources.CustomDeviceExportPage_ErrorInSerialNumber;

			// Device Name
			var settingsDeviceName = _validator.GetValidationSettings(_nameTextEditor);
			// The name editor only has the designer's IsRequired rule, so any non-empty name
			// passes.
			settingsDeviceName.NotificationSettings.Text = Resources.CustomDeviceExportPage_ErrorInDeviceName;
		}

		protected override void Dispose(bool disposing)
		{
			// The components container owns the validator, so disposing it releases the validator
			// too.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		///     Required method for Designer support - do not modify
		///     the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new global::System.ComponentModel.Container();
			global::Infragistics.Win.Misc.ValidationGroup validationGroup1 = new global::Infragistics.Win.Misc.ValidationGroup("Group1");
			_tableLayoutPanel = new global::System.Windows.Forms.TableLayoutPanel();
			_resetButton = new global::Infragistics.Win.Misc.UltraButton();
			_deviceSettingsControl = new global::Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings.DeviceSettingsControl();
			_groupBoxSerialNumber = new global::System.Windows.Forms.GroupBox();
			_serialNumberTextEditor = new global::Infragistics.Win.UltraWinEditors.UltraTextEditor();
			_groupBoxDeviceName = new global::System.Windows.Forms.GroupBox();
			_nameTextEditor = new global::Infragistics.Win.UltraWinEditors.UltraTextEditor();
			_groupBoxDevices = new global::System.Windows.Forms.GroupBox();
			_plantView = new global::Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantView();
			_splitContainer = new global::System.Windows.Forms.SplitContainer();
			_validator = new global::Infragistics.Win.Misc.UltraValidator(components);
			_tableLayoutPanel.SuspendLayout();
			_groupBoxSerialNumber.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(_serialNumberTextEditor)).BeginInit();
			_groupBoxDeviceName.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(_nameTextEditor)).BeginInit();
			_groupBoxDevices.SuspendLayout();
			_splitContainer.Panel1.SuspendLayout();
			_splitContainer.Panel2.SuspendLayout();
			_splitContainer.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(_validator)).BeginInit();
			this.SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			_tableLayoutPanel.ColumnCount = 1;
			_tableLayoutPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayoutPanel.Controls.Add(_resetButton, 0, 3);
			_tableLayoutPanel.Controls.Add(_deviceSettingsControl, 0, 2);
			_tableLayoutPanel.Controls.Add(_groupBoxSerialNumber, 0, 1);
			_tableLayoutPanel.Controls.Add(_groupBoxDeviceName, 0, 0);
			_tableLayoutPanel.Dock = global::System.Windows.Forms.DockStyle.Fill;
			_tableLayoutPanel.Location = new global::System.Drawing.Point(0, 0);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.RowCount = 4;
			_tableLayoutPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			_tableLayoutPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			_tableLayoutPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayoutPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 40F));
			_tableLayoutPanel.Size = new global::System.Drawing.Size(409, 500);
			_tableLayoutPanel.TabIndex = 0;
			// 
			// _resetButton
			// 
			_resetButton.AutoSize = true;
			_resetButton.Location = new global::System.Drawing.Point(6, 466);
			_resetButton.Margin = new global::System.Windows.Forms.Padding(6, 6, 3, 3);
			_resetButton.Name = "_resetButton";
			_resetButton.Size = new global::System.Drawing.Size(93, 24);
			_resetButton.TabIndex = 3;
			_resetButton.Text = "Reset to default";
			_resetButton.Click += new global::System.EventHandler(ResetButtonOnClick);
			// 
			// _deviceSettingsControl
			// 
			_deviceSettingsControl.AutoScroll = true;
			_deviceSettingsControl.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_deviceSettingsControl.Dock = global::System.Windows.Forms.DockStyle.Fill;
			_deviceSettingsControl.EnableDeviceTypeSelection = false;
			_deviceSettingsControl.Location = new global::System.Drawing.Point(3, 115);
			_deviceSettingsControl.Name = "_deviceSettingsControl";
			_deviceSettingsControl.Size = new global::System.Drawing.Size(403, 342);
			_deviceSettingsControl.TabIndex = 2;
			_deviceSettingsControl.Leave += new global::System.EventHandler(EditorOnLeave);
			// 
			// _groupBoxSerialNumber
			// 
			_groupBoxSerialNumber.Controls.Add(_serialNumberTextEditor);
			_groupBoxSerialNumber.Dock = global::System.Windows.Forms.DockStyle.Fill;
			_groupBoxSerialNumber.Location = new global::System.Drawing.Point(3, 59);
			_groupBoxSerialNumber.Name = "_groupBoxSerialNumber";
			_groupBoxSerialNumber.Size = new global::System.Drawing.Size(403, 50);
			_groupBoxSerialNumber.TabIndex = 1;
			_groupBoxSerialNumber.TabStop = false;
			_groupBoxSerialNumber.Text = "Serial number";
			// 
			// _serialNumberTextEditor
			// 
			_serialNumberTextEditor.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
									| global::System.Windows.Forms.AnchorStyles.Right)));
			_serialNumberTextEditor.Location = new global::System.Drawing.Point(6, 19);
			_serialNumberTextEditor.MaxLength = 20;
			_serialNumberTextEditor.Name = "_serialNumberTextEditor";
			_serialNumberTextEditor.Size = new global::System.Drawing.Size(371, 21);
			_serialNumberTextEditor.TabIndex = 0;
			_validator.GetValidationSettings(_serialNumberTextEditor).IsRequired = true;
			_validator.GetValidationSettings(_serialNumberTextEditor).NotificationSettings.Text = "Serial number already used or empty.";
			_validator.GetValidationSettings(_serialNumberTextEditor).ValidationGroupKey = "Group1";
			_validator.GetValidationSettings(_serialNumberTextEditor).ValidationPropertyName = "Text";
			_validator.GetValidationSettings(_serialNumberTextEditor).ValidationTrigger = global::Infragistics.Win.Misc.ValidationTrigger.Manual;
			_serialNumberTextEditor.Leave += new global::System.EventHandler(EditorOnLeave);
			// 
			// _groupBoxDeviceName
			// 
			_groupBoxDeviceName.Controls.Add(_nameTextEditor);
			_groupBoxDeviceName.Dock = global::System.Windows.Forms.DockStyle.Fill;
			_groupBoxDeviceName.Location = new global::System.Drawing.Point(3, 3);
			_groupBoxDeviceName.Name = "_groupBoxDeviceName";
			_groupBoxDeviceName.Size = new global::System.Drawing.Size(403, 50);
			_groupBoxDeviceName.TabIndex = 0;
			_groupBoxDeviceName.TabStop = false;
			_groupBoxDeviceName.Text = "Name";
			// 
			// _nameTextEditor
			// 
			_nameTextEditor.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
									| global::System.Windows.Forms.AnchorStyles.Right)));
			_nameTextEditor.Location = new global::System.Drawing.Point(6, 19);
			_nameTextEditor.MaxLength = 255;
			_nameTextEditor.Name = "_nameTextEditor";
			_nameTextEditor.Size = new global::System.Drawing.Size(371, 21);
			_nameTextEditor.TabIndex = 0;
			_validator.GetValidationSettings(_nameTextEditor).IsRequired = true;
			_validator.GetValidationSettings(_nameTextEditor).ValidationGroupKey = "Group1";
			_validator.GetValidationSettings(_nameTextEditor).ValidationPropertyName = "Text";
			_validator.GetValidationSettings(_nameTextEditor).ValidationTrigger = global::Infragistics.Win.Misc.ValidationTrigger.Manual;
			// 
			// _groupBoxDevices
			// 
			_groupBoxDevices.Controls.Add(_plantView);
			_groupBoxDevices.Dock = global::System.Windows.Forms.DockStyle.Fill;
			_groupBoxDevices.Location = new global::System.Drawing.Point(0, 0);
			_groupBoxDevices.Name = "_groupBoxDevices";
			_groupBoxDevices.Size = new global::System.Drawing.Size(402, 500);
			_groupBoxDevices.TabIndex = 0;
			_groupBoxDevices.TabStop = false;
			_groupBoxDevices.Text = "Devices";
			// 
			// _plantView
			// 
			_plantView.AreOfflineDevicesEnabled = true;
			_plantView.BackColor = global::System.Drawing.SystemColors.Window;
			_plantView.CustomExportSettings = null;
			_plantView.DisableFilter = null;
			_plantView.Dock = global::System.Windows.Forms.DockStyle.Fill;
			_plantView.IsOnlineSettingColumnVisible = false;
			_plantView.Location = new global::System.Drawing.Point(3, 16);
			_plantView.Name = "_plantView";
			_plantView.Size = new global::System.Drawing.Size(396, 481);
			_plantView.SupportLiveView = false;
			_plantView.TabIndex = 0;
			_plantView.TimeColumnsVisible = true;
			// 
			// _splitContainer
			// 
			_splitContainer.Dock = global::System.Windows.Forms.DockStyle.Fill;
			_splitContainer.FixedPanel = global::System.Windows.Forms.FixedPanel.Panel2;
			_splitContainer.Location = new global::System.Drawing.Point(0, 0);
			_splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			_splitContainer.Panel1.Controls.Add(_groupBoxDevices);
			// 
			// _splitContainer.Panel2
			// 
			_splitContainer.Panel2.Controls.Add(_tableLayoutPanel);
			_splitContainer.Size = new global::System.Drawing.Size(815, 500);
			_splitContainer.SplitterDistance = 402;
			_splitContainer.TabIndex = 3;
			// 
			// _validationGroup1
			//
			validationGroup1.Key = "Group1";
			_validator.ValidationGroups.Add(validationGroup1);
			_validator.Validating += new global::Infragistics.Win.Misc.ValidatingHandler(ValidatorOnValidating);
			_validator.ValidationError += new global::Infragistics.Win.Misc.ValidationErrorHandler(ValidatorOnValidationError);
			// 
			// CustomDeviceExportPage
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(((float)(6F)), ((float)(13F)));
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_splitContainer);
			this.Name = "CustomDeviceExportPage";
			this.Size = new global::System.Drawing.Size(815, 500);
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			_groupBoxSerialNumber.ResumeLayout(false);
			_groupBoxSerialNumber.PerformLayout();
			((global::System.ComponentModel.ISupportInitialize)(_serialNumberTextEditor)).EndInit();
			_groupBoxDeviceName.ResumeLayout(false);
			_groupBoxDeviceName.PerformLayout();
			((global::System.ComponentModel.ISupportInitialize)(_nameTextEditor)).EndInit();
			_groupBoxDevices.ResumeLayout(false);
			_splitContainer.Panel1.ResumeLayout(false);
			_splitContainer.Panel2.ResumeLayout(false);
			_splitContainer.ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)(_validator)).EndInit();
			this.ResumeLayout(false);

		}

		// ReSharper restore UnusedParameter.Local
		private IContainer components;
		private TableLayoutPanel _tableLayoutPanel;
		private GroupBox _groupBoxDevices;
		private global::Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantView _plantView;
		private global::Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings.DeviceSettingsControl _deviceSettingsControl;
		private GroupBox _groupBoxSerialNumber;
		private global::Infragistics.Win.UltraWinEditors.UltraTextEditor _serialNumberTextEditor;
        private global::Infragistics.Win.Misc.UltraButton _resetButton;
		private SplitContainer _splitContainer;
		/// <summary>
		/// Both editors belong to "Group1" with a manual trigger, so they are only checked through
		/// explicit Validate calls.
		/// </summary>
		private global::Infragistics.Win.Misc.UltraValidator _validator;
		private GroupBox _groupBoxDeviceName;
		private global::Infragistics.Win.UltraWinEditors.UltraTextEditor _nameTextEditor;
		#endregion
	}
}
