using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeDevicesWizard
{
	public partial class SelectDevicesPage : UserControl, IWizardPage
	{
		// ------------------------------------------------ Class members --------------------------------------------

		#region Class members

		private readonly MergeDevicesWizardState _mergeDevicesWizardState;
		private readonly IToolBarItemCollection _toolbarItems = new ToolBarItemCollection();

		#endregion

		// ------------------------------------------------ Construction ---------------------------------------------

		#region Construction / Destruction

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="mergeDevicesWizardState">The wizard state instance.</param>
		/// <exception cref="ArgumentNullException">Thrown if given instanced is null</exception>
		public SelectDevicesPage(MergeDevicesWizardState mergeDevicesWizardState)
		{
			if (mergeDevicesWizardState == null)
			{
				throw new ArgumentNullException("mergeDevicesWizardState");
			}

			_mergeDevicesWizardState = mergeDevicesWizardState;

			var info = new PlantViewSelectorInfo(PlantNodeType.Device, Resources.Str_GroupBoxSelectedDevices)
						{
							ShowSerialNumber = true,
							MinimumAmount = 2,
							MaximumAmount = 2,
							SameDeviceType = true
						};

			info.InitialNodes.Add(mergeDevicesWizardState.SelectedDevices[0]);

			InitializeComponent();

			m_PlantViewSelector.Initialize(info);

			m_title.Text = Resources.Str_SelectMergingDevicesPageTitle;
		}

		#endregion

		// ------------------------------------------------ Implementation of IWizardPage ----------------------------

		#region Implementation of IWizardPage

		/// <summary>
		/// Called when the page is activated
		/// </summary>
		/// <param name="defaultButtons">Just ignored here</param>
		/// <param name="forward">Forward navigation direction</param>
		public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
		{
			if (forward)
			{
				// initialize the view
				m_PlantViewSelector.Init(_mergeDevicesWizardState.TopologyService,
					_mergeDevicesWizardState.DatabaseService,
					_mergeDevicesWizardState.AccessControlService,
					_mergeDevicesWizardState.AuditTrailService,
					_mergeDevicesWizardState.OpionService,
					_mergeDevicesWizardState.DeviceAccessService);

				// only then we subscribe to NodeSelectionChanged event 
				// otherwise it would get an event when initializing the tree. 
				m_PlantViewSelector.NodeSelectionChanged += OnNodeSelectionChanged;
			}

			// update the view according to the current state
			m_PlantViewSelector.ChangePageState();
		}

		/// <summary>
		/// Called when the page is deactivated.
		/// </summary>
		public void Deactivate()
		{
		}

		/// <summary>
		/// List of buttons or toolbar items that are specific to this wizard page.
		/// </summary>
		public IToolBarItemCollection ToolBarItems
		{
			get { return _toolbarItems; }
		}

		/// <summary>
		/// The text display in the wizards header
		/// </summary>
		public string HeaderString
		{
			get { return Resources.Str_SelectMergingDevices; }
		}

		/// <summary>
		/// The control that represents the page.
		/// </summary>
		public UserControl Page
		{
			get { return this; }
		}

		/// <summary>
		/// Returns true if the state of the page if valid, false otherwise.
		/// </summary>
		/// <remarks>May be used to disable the Next wizard button.</remarks>
		public bool IsValid
		{
			get
			{
				_mergeDevicesWizardState.SelectedDevices.Clear();

				foreach (SelectedNodeBinding node in m_PlantViewSelector.SelectedNodes)
				{
					_mergeDevicesWizardState.SelectedDevices.Add(node.Node);
				}

				return true;
			}
		}

		/// <summary>
		/// Signaling state changed
		/// </summary>
		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

		#endregion

		// ------------------------------------------------ Helpers --------------------------------------------------
		
		#region Helpers

		private void OnNodeSelectionChanged(object sender, PageStateChangedEventArgs e)
		{
			if (PageStateChanged != null)
			{
				PageStateChanged(this, new PageStateChangedEventArgs(e.AllowNext));
			}
		}

		#endregion

	}
}
