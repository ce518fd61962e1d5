/*
 * Implements a Windows Forms wizard page where the user picks a node in a plant tree, and records
 * that choice in a shared wizard state before an online readout. The constructor connects the
 * plant view to the services held by that state. Activate hooks the selection event, takes over
 * the host's Options and Next default buttons, widens them and syncs the state from the current
 * selection. Deactivate undoes those button changes and stores whether service-function readout
 * was chosen. Memory-card requests, from the Options button or the plant view's context menu, set
 * the memory source and then press Next programmatically.
 */
namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Jalvirio.Fdm.Common.BusinessEntities.Devices;
	using Jalvirio.Fdm.Common.Interfaces;
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
	using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
	using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
	using Jalvirio.Fdm.Common.Interfaces.Enums;
	using Jalvirio.Fdm.Common.Interfaces.Events;
	using Jalvirio.Fdm.Common.Interfaces.Exceptions;
	using Jalvirio.Fdm.Common.Interfaces.Wizard;
	using Jalvirio.Fdm.Common.SharedUserInterfaces;
	using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;
	using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
	using Jalvirio.Fdm.Plugin.ReadDataOnline.Properties;

	using Common = Jalvirio.Fdm.Common.Resources.DataManagement;
	using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

	/// <summary>
	/// ReadOutDevice wizard page.
	/// </summary>
	internal class DeviceSelectionPage : UserControl, IWizardPage
	{
		/// <summary>
		/// ToolbarNext
		/// </summary>
		private const int ToolbarNext = 1;

		/// <summary>
		/// Default-Button next
		/// </summary>
		private const int DefaultbuttonNext = 1;

		/// <summary>
		/// Interface state
		/// </summary>
		private readonly ReadFromInterfaceWizardState _wizardState;

		/// <summary>
		/// Wizard host.
		/// </summary>
		private readonly WizardHost _wizardHost;

		/// <summary>
		/// ToolBarItems
		/// </summary>
		private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();

		/// <summary>
		/// Memory card button
		/// </summary>
		private DefaultButton _memoryCardButton;

		/// <summary>
		/// Next button
		/// </summary>
		private DefaultButton _nextButton;

		/// <summary>
		/// Width of memory card button.
		/// </summary>
		private int _memoryCardButtonOriginalWidth;

		/// <summary>
		/// Width of next button.
		/// </summary>
		private int _nextButtonOriginalWidth;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Plant tree the user chooses from; its SelectedNodeChanged and ReadOutDataHandler events
		/// drive the handlers below.
		/// </summary>
		private Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantView m_PlantView;

		private System.Windows.Forms.GroupBox m_groupBox;

		/// <summary>
		/// Visible only when the option service is not in standard readout mode; its checked state
		/// is copied into ServiceFunctionActivated on Deactivate.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_readoutWithServicefunction;

		/// <summary>
		/// PageStateChanged Event
		/// </summary>
		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;        

		/// <summary>
		/// Constructor
		/// </summary>
		public DeviceSelectionPage(ReadFromInterfaceWizardState wizardState, WizardHost wizardHost)
		{
			// Must run first, because the following lines set text and flags on controls this call
			// creates.
			this.InitializeComponent();

			this.m_groupBox.Text = Common.Resources.Str_PlantView;
			this.m_readoutWithServicefunction.Text = Common.Resources.Str_ReadoutWithServiceFunction;
			// Overrides the designer's true, so time columns stay hidden on this page.
			this.m_PlantView.TimeColumnsVisible = false;

			this._wizardState = wizardState;
			this._wizardHost = wizardHost;

			// Subscribed once, in the constructor, whereas SelectedNodeChanged is added in
			// Activate and removed in Deactivate.
			this.m_PlantView.ReadOutDataHandler += this.OnPlantViewContextMenuClicked;
			// Gives the plant view the same database, topology, access-control, audit, option and
			// device-access services that the wizard state holds.
			this.m_PlantView.Init(
				this._wizardState.DatabaseService,
				this._wizardState.TopologyService,
				this._wizardState.AccessControlService,
				this._wizardState.AuditTrailService,
				this._wizardState.OptionService,
				this._wizardState.DeviceAccessService,
				DeviceType.Invalid,
				false,
				false,
				false);

			this.m_readoutWithServicefunction.Visible = !this._wizardState.OptionService.StandardReadout;
		}

		#region IWizardPage interface members
		/// <summary>
		/// Activate
		/// </summary>
		/// <param name="defaultButtons">Default buttons.</param>
		/// <param name="forward">Forward true / backward false.</param>
		public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
		{
			if (defaultButtons == null)
			{
				throw new ArgumentNullException("defaultButtons");
			}

			// Added on every activation and removed in Deactivate; calling Activate twice without
			// a Deactivate in between would run the handler twice per change.
			this.m_PlantView.SelectedNodeChanged += this.OnPlantViewSelectedNodeChanged;

			var statechanged = this.PageStateChanged;
			if (statechanged != null)
			{
				statechanged(this, new PageStateChangedEventArgs(true));
			}

			DefaultButton defaultButton;
			// The foreach casts each element to DefaultButton. The selection handler, the click
			// handlers and Deactivate all use the captured buttons, so the collection is expected
			// to contain both an Options and a Next button.
			foreach (DefaultButton abstractDefaultButton in defaultButtons)
			{
				defaultButton = abstractDefaultButton;
                if (defaultButton.ButtonType == DefaultButtonType.Options)
				{
					this._memoryCardButton = defaultButton;
					this._memoryCardButton.Enabled = false;
					this._memoryCardButton.Visible = true;
					this._memoryCardButton.Text = SharedUserInterface.Str_MemoryCardInDevice;
					this._memoryCardButton.Image = Resources.MemoryCard;
					this._memoryCardButton.ButtonClick += this.OnMemoryCardButtonClick;
					// Saves the original width so Deactivate can restore it after the button is
					// widened to 200 here.
					this._memoryCardButtonOriginalWidth = this._memoryCardButton.Width;
					this._memoryCardButton.Width = 200;
				}
				if (defaultButton.ButtonType == DefaultButtonType.Next)
				{
					this._nextButton = defaultButton;
					this._nextButtonOriginalWidth = this._nextButton.Width;
					this._nextButton.Width = 200;
				}
			}

			// Replays the node that is already selected, so captions, memory-card enablement and
			// state fields match it on every activation.
			this.OnPlantViewSelectedNodeChanged(this, new PlantNodeEventArgs(this.m_PlantView.SelectedNode));
			// reset
			this._wizardState.DeviceMemorySource = null; 
		}

		/// <summary>
		/// Deactivate
		/// </summary>
		public void Deactivate()
		{
			this.m_PlantView.SelectedNodeChanged -= this.OnPlantViewSelectedNodeChanged;

			// The Next button's width is restored only when a host exists, while the memory-card
			// button is restored either way.
			if (this._wizardHost != null)
			{
				this._wizardHost.SetDefaultButtonText(DeviceSelectionPage.DefaultbuttonNext, SharedUserInterface.Str_Next);
				this._wizardHost.SetToolBarButtonTooltipText(DeviceSelectionPage.ToolbarNext, SharedUserInterface.Str_Next);
				this._nextButton.Width = this._nextButtonOriginalWidth;
			}
			this._memoryCardButton.ButtonClick -= this.OnMemoryCardButtonClick;
			this._memoryCardButton.Visible = false;
			this._memoryCardButton.Width = this._memoryCardButtonOriginalWidth;

			// In standard readout the check box is hidden, so the flag is forced to false instead
			// of read from the check box.
			if (this._wizardState.OptionService.StandardReadout)
			{
				this._wizardState.ServiceFunctionActivated = false;
			}
			else
			{
				this._wizardState.ServiceFunctionActivated = this.m_readoutWithServicefunction.Checked;
			}
		}

		/// <summary>
		/// IsValid
		/// </summary>
		public bool IsValid
		{
			get
			{
				// Reads the node stored by OnPlantViewSelectedNodeChanged, not the plant view
				// itself, so validity follows the last recorded selection.
				IPlantNode node = this._wizardState.SelectedNode;

				if (node == null)
				{
					return false;
				}

				// Each read of this getter on a professional-only node shows a modal message box
				// and rejects the node.
				if (node.Access == AccessLevel.ProfessionalVersion)
				{
					MessageBox.Show(this,
						Common.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBox, 
						Common.Resources.Str_DeviceOnlySupportedInProfessionalVersionMBoxTitle,
						MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}

				// Copies the device's communication setting into the state. For a non-device node,
				// or when the lookup returns null, the previous setting stays in place.
				IDevice device = this.GetDeviceForPlantNode(node);
				if (device != null)
				{
					this._wizardState.OnlineCommunicationSetting = device.CommunicationSetting;
				}

				return true;
			}
		}

		/// <summary>
		/// Gets the toolbar items for this page.
		/// </summary>
		public IToolBarItemCollection ToolBarItems
		{
			get { return this._toolBarItems; }
		}

		/// <summary>
		/// Headerstring Property
		/// </summary>
		public string HeaderString
		{
			get { return Common.Resources.Str_SelectDevice; }
		}

		/// <summary>
		/// Refernce to this page.
		/// </summary>
		public UserControl Page
		{
			get { return this; }
		}
		#endregion

		#region Event handler
		/// <summary>
		/// Called if the selected node changed.
		/// </summary>
		private void OnPlantViewSelectedNodeChanged(object sender, PlantNodeEventArgs e)
		{
			// Stored even when null, so a cleared selection also clears the state and makes
			// IsValid return false.
			this._wizardState.SelectedNode = e.Node;
			if (this._wizardState.SelectedNode != null)
			{
				IPlantNode node = this._wizardState.SelectedNode;
				PlantNodeType nodeType = node.PlantNodeType;
				this._wizardState.IsDeviceSelected = nodeType == PlantNodeType.Device;
				// Without a host, only IsDeviceSelected is updated; captions, the memory-card
				// button and ExistingDeviceDatabaseId keep their earlier values.
				if (this._wizardHost != null)
				{
					if (nodeType == PlantNodeType.Device)
					{
						this._wizardHost.SetDefaultButtonText(DeviceSelectionPage.DefaultbuttonNext, SharedUserInterface.Str_DeviceMemory);
						this._wizardHost.SetToolBarButtonTooltipText(DeviceSelectionPage.ToolbarNext, SharedUserInterface.Str_DeviceMemory);

						// The lookup may return null: no database layer, invalid checksum or a
						// database error. The memory-card button is then disabled and
						// ExistingDeviceDatabaseId becomes null.
						IDevice device = this.GetDeviceForPlantNode(node);
						this._memoryCardButton.Enabled = DeviceSupportsMemoryCard(device);
						this._wizardState.DuplicateDeviceBehavior =
							 DuplicateDeviceBehavior.SignalToUserIfDeviceAlreadyExists;
						this._wizardState.ExistingDeviceDatabaseId = device != null ? (long?)device.DatabaseId : null;
					}
					else
					{
						this._wizardHost.SetDefaultButtonText(DeviceSelectionPage.DefaultbuttonNext, SharedUserInterface.Str_NewDevice);
						this._wizardHost.SetToolBarButtonTooltipText(DeviceSelectionPage.ToolbarNext, SharedUserInterface.Str_NewDevice);

						this._wizardState.ExistingDeviceDatabaseId = null;
						this._memoryCardButton.Enabled = false;
					}
				}
			}
			else
			{
				// With no node selected, captions and the memory-card button keep their last
				// state.
				this._wizardState.IsDeviceSelected = false;
			}
		}

		/// <summary>
		/// Executed if a button from the PlantView context menu was pressed.
		/// </summary>
		private void OnPlantViewContextMenuClicked(object sender, ReadOutDataEventArgs args)
		{
			// Both handled entries advance the wizard by simulating a Next click. They differ only
			// in the memory source: the memory card in the device, or null for device memory. Any
			// other entry is ignored.
			if (args.MenuEntry == ReadOutDataEntry.MemoryCard)
			{
				this._wizardState.DeviceMemorySource = DeviceMemorySource.MemoryCardInDevice;
				this._nextButton.OnButtonClick();
			}
			else if (args.MenuEntry == ReadOutDataEntry.DeviceMemory)
			{
				this._wizardState.DeviceMemorySource = null;
				this._nextButton.OnButtonClick();
			}
		}

		/// <summary>
		/// Executed if memory card button was pressed.
		/// </summary>
		private void OnMemoryCardButtonClick(object sender, EventArgs e)
		{
			// Same effect as the context menu's memory-card entry: set the source, then advance.
			this._wizardState.DeviceMemorySource = DeviceMemorySource.MemoryCardInDevice;
			this._nextButton.OnButtonClick();
		}

		/// <summary>
		/// Checks if the device supports (device) memory card readout.
		/// </summary>
		/// <param name="device">The device</param>
		/// <returns>True if supported false otherwise.</returns>
		private static bool DeviceSupportsMemoryCard(IDevice device)
		{
			if (device == null)
			{
				return false;
			}

			// A null device never reaches this call; the device type alone decides support.
			return DeviceCommunicationInfo.SupportsMemoryCardReadout(device.DeviceType);
		}
		#endregion

		/// <summary>
		/// Get device for the given plant node.
		/// </summary>
		/// <param name="devicePlantNode">Plant node.</param>
		/// <returns>Device.</returns>
		/// <remarks>
		/// May return <c>null</c>, e.g.:
		///		- IDatabaseLayer unavailable (e.g. no database),
		///		- access denied,
		///		- device not found.
		/// </remarks>
		private IDevice GetDeviceForPlantNode(IPlantNode devicePlantNode)
		{
			// Availability is checked before node type, so with no database layer even device
			// nodes return null.
			if (!this._wizardState.DatabaseService.IsDatabaseLayerAvailable)
			{
				return null;
			}

			if (devicePlantNode.PlantNodeType != PlantNodeType.Device)
			{
				return null;
			}

			try
			{
				DatabaseResult<IDevice> result = this._wizardState.DatabaseService.StructuralDatabaseLayer.GetDevice(devicePlantNode.DeviceOrConfigurationId);

				// A device whose checksum fails is treated as if it were not found.
				if (result.Result != null && result.IsChecksumValid)
				{
					return result.Result;
				}
			}
			catch (DatabaseException ex)
			{
				// Only DatabaseException is caught and shown in a dialog, after which the method
				// returns null; other exceptions reach the caller.
				ExceptionDialog.Show(this, ex);
			}

			return null;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The designer container is disposed only on explicit disposal, not from a finalizer.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the plant view inside a group box that fills the upper area, with the check box
		/// anchored below it; AutoScrollMinSize of 300 by 395 adds scrollbars when the page is
		/// smaller.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_PlantView = new Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantView();
			this.m_groupBox = new System.Windows.Forms.GroupBox();
			this.m_readoutWithServicefunction = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.m_groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_PlantView
			// 
			this.m_PlantView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_PlantView.AreOfflineDevicesEnabled = true;
			this.m_PlantView.BackColor = System.Drawing.SystemColors.Window;
			this.m_PlantView.DisableFilter = null;
			this.m_PlantView.Location = new System.Drawing.Point(6, 19);
			this.m_PlantView.Name = "m_PlantView";
			this.m_PlantView.Size = new System.Drawing.Size(388, 335);
			this.m_PlantView.TabIndex = 0;
			this.m_PlantView.TimeColumnsVisible = true;
			// 
			// m_groupBox
			// 
			this.m_groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_groupBox.Controls.Add(this.m_PlantView);
			this.m_groupBox.Location = new System.Drawing.Point(0, 0);
			this.m_groupBox.Name = "m_groupBox";
			this.m_groupBox.Size = new System.Drawing.Size(400, 360);
			this.m_groupBox.TabIndex = 1;
			this.m_groupBox.TabStop = false;
			this.m_groupBox.Text = "Plant View";
			// 
			// m_readoutWithServicefunction
			// 
			this.m_readoutWithServicefunction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_readoutWithServicefunction.Location = new System.Drawing.Point(6, 364);
			this.m_readoutWithServicefunction.Name = "m_readoutWithServicefunction";
			this.m_readoutWithServicefunction.Size = new System.Drawing.Size(388, 28);
			this.m_readoutWithServicefunction.TabIndex = 2;
			this.m_readoutWithServicefunction.Text = "Read out with service function (without deleting data/read all data)";
			// 
			// DeviceSelectionPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(300, 395);
			this.Controls.Add(this.m_readoutWithServicefunction);
			this.Controls.Add(this.m_groupBox);
			this.Name = "DeviceSelectionPage";
			this.Size = new System.Drawing.Size(400, 395);
			this.m_groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
