/*
 * Lets the user pick plant nodes for the template being edited and writes that choice back into
 * the shared wizard state. Initialize must run first, because Activate and IsValid read services
 * and the template from the stored state. Activate sets the tab title. On forward navigation it
 * also seeds the embedded selector from the template's stored configurations or live devices. It
 * then subscribes to selection changes so the Next button follows whether anything is selected,
 * and Deactivate removes that subscription. IsValid performs the write-back. For a visualization
 * template it first enforces the license's device limit and reuses stored entries whose
 * configuration id matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Interfaces=Jalvirio.Fdm.Common.Interfaces;

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
	internal class SelectDevicesWindow : System.Windows.Forms.UserControl, IWizardPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Created in InitializeComponent and docked to fill the whole control.
		/// </summary>
		private PlantViewSelector _plantViewSelector;
		/// <summary>
		/// Set by Initialize; the page reads services and the template from it and writes
		/// selections back into it.
		/// </summary>
		private ChangeTemplateWizardState _wizardState;
		public SelectDevicesWindow()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#region IWizardPage Implementation

		public void Initialize(ChangeTemplateWizardState wizardState)
		{
			_wizardState = wizardState;
		}
		public IToolBarItemCollection ToolBarItems
		{
			get
			{
				return new ToolBarItemCollection();
			}
		}
		public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
		{
			// Produces "<header> [<template name>]" with invariant formatting; a null name yields
			// "<header> []".
			string templateTitle = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} [{1}]", Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_EditTemplateTabHeader, _wizardState.VisualizationTemplate.Name ?? string.Empty);
			_wizardState.SetTabTitle(templateTitle);
			// Only forward navigation rebuilds the selector, so returning to this page from a
			// later one keeps the user's current selection.
			if (forward)
			{
				PlantViewSelectorInfo plantViewInfo = InitializePlantViewFromTemplate();

				_plantViewSelector.Initialize(plantViewInfo);
				_plantViewSelector.Init(_wizardState.TopologyService, _wizardState.DatabaseService, _wizardState.AccessControlService, _wizardState.AuditTrailService, _wizardState.OptionService, _wizardState.DeviceAccessService);
				// For visualization templates, loads the stored configuration selections into
				// wizard state so IsValid can later reuse their settings.
				InitializeSelection();
			}

			// Added on every activation and removed in Deactivate; without that pairing, handlers
			// would pile up and raise PageStateChanged several times per change.
			this._plantViewSelector.NodeSelectionChanged += new EventHandler<PageStateChangedEventArgs>(OnPlantViewSelectorNodeSelectionChanged);
			// Next is enabled only with at least one selected node; for example, a template with
			// no resolvable nodes keeps Next disabled.
			bool allowNext = _plantViewSelector.SelectedNodes.Count > 0;
			this.UpdateNextButton(allowNext);
		}

		public void Deactivate()
		{
			// A new delegate for the same target and method removes the one added in Activate,
			// because delegate removal compares target and method.
			this._plantViewSelector.NodeSelectionChanged -= new EventHandler<PageStateChangedEventArgs>(OnPlantViewSelectorNodeSelectionChanged);
		}
		public string HeaderString
		{
			get 
			{
				return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_TemplateManagementStep2;
			}
		}
		public UserControl Page
		{
			get
			{
				return this;
			}
		}
		/// <summary>
		/// Besides validating, this getter writes the current selection into wizard state and, for
		/// live view templates, into the template itself.
		/// </summary>
		public bool IsValid
		{
			get
			{
				Interfaces.AccessControlService.LicenseType license;

				// Check that the selected device number doesn't exceed the maximum allowed by the current license.
				if (_wizardState.VisualizationTemplate is IVisualizationTemplate)
				{
					license = _wizardState.AccessControlService.Licensing.CurrentLicense;
					// For example, if the license allows one device and two nodes are selected, an
					// error box appears and the page stays invalid with wizard state untouched.
					if (_plantViewSelector.SelectedNodes.Count > TemplateLicenseInfo.MaxAllowedDevicesPerTemplate(license))
					{
						MessageBox.Show(this,
							Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateContainsMultipleDevicesMbox,
							Jalvirio.Fdm.Common.Resources.TemplateService.Resources.Str_TemplateContainsMultipleDevicesMboxTitle,
							MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
						return false;
					}

					// Wizard state is replaced only after the limit check has passed.
					UpdateSelectedConfigurationsInWizardState();
					return true;
				}
				else
				{
					ILiveViewTemplate liveViewTemplate = _wizardState.VisualizationTemplate as ILiveViewTemplate;
					if (liveViewTemplate != null)
					{
						// Both lists are cleared first so they mirror exactly the current
						// selection instead of accumulating across validations.
						_wizardState.SelectedDevices.Clear();
						liveViewTemplate.SelectedLiveDevices.Clear();
						foreach (ISelectedNodeBinding node in _plantViewSelector.SelectedNodes)
						{
							// The cast expects the selector to yield SelectedNodeBinding
							// instances; any other ISelectedNodeBinding would throw
							// InvalidCastException.
							SelectedNodeBinding nodeBinding = (SelectedNodeBinding)node;
							_wizardState.SelectedDevices.Add(nodeBinding.Node);
							liveViewTemplate.SelectedLiveDevices.Add(nodeBinding.Node.DeviceOrConfigurationId);
						}
						return true;
					}

					// A template of neither kind is never accepted.
					return false;
				}
			}
		}

		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

		#endregion
		private PlantViewSelectorInfo InitializePlantViewFromTemplate()
		{
			IVisualizationTemplate templateAsConfTemplate = _wizardState.VisualizationTemplate as IVisualizationTemplate;

			if (templateAsConfTemplate != null)
			{
				return InitializeFromVisualizationTemplate(templateAsConfTemplate);
			}
			else
			{
				ILiveViewTemplate templateAsLiveView = _wizardState.VisualizationTemplate as ILiveViewTemplate;

				return InitializeFromLiveViewTemplate(templateAsLiveView);
			}
		}

		private PlantViewSelectorInfo InitializeFromVisualizationTemplate(IVisualizationTemplate template)
		{
			PlantViewSelectorInfo info = new PlantViewSelectorInfo(PlantNodeType.Configuration, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_DevicesForTemplate);
			
			foreach (ITemplateData templateData in template.TemplateData)
			{
				// A Configuration carrying only its database id acts as the lookup key; stored
				// configurations that resolve to no node are left out of the initial selection.
				Configuration conf = new Configuration();
				conf.DatabaseId = templateData.ConfigurationDatabaseId;
				IPlantNode node = _wizardState.TopologyService.GetConfigurationNode(conf);
				if (node != null)
				{
					info.InitialNodes.Add(node);
				}
			}

			return info;
		}

		private PlantViewSelectorInfo InitializeFromLiveViewTemplate(ILiveViewTemplate template)
		{
			PlantViewSelectorInfo info = new PlantViewSelectorInfo(PlantNodeType.Device, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_DevicesForTemplate);
			info.SupportLiveView = true;

			foreach (long deviceId in template.SelectedLiveDevices)
			{
				// Same lookup pattern for devices: a Device holding only the stored id, with
				// unresolved ids skipped.
				IPlantNode node = _wizardState.TopologyService.GetDeviceNode(new Device
				{
					DatabaseId = deviceId
				});

				if (node != null)
				{
					info.InitialNodes.Add(node);
				}
			}

			return info;
		}

		private void InitializeSelection()
		{
			IVisualizationTemplate templateAsConfTemplate = _wizardState.VisualizationTemplate as IVisualizationTemplate;

			if (templateAsConfTemplate != null)
			{
				ConfigurationSelectionHelper selectionHelper = new ConfigurationSelectionHelper(_wizardState.DatabaseService, _wizardState.TopologyService);
				Collection<ConfigurationSelection> selectedConfigurations = selectionHelper.InitializeConfigurations(_wizardState.VisualizationTemplate as IVisualizationTemplate, null);
				SetSelectedConfigurationsInWizardState(selectedConfigurations);
			}
		}

		private void OnPlantViewSelectorNodeSelectionChanged(object sender, PageStateChangedEventArgs e)
		{
			UpdateNextButton(e.AllowNext);
		}

		private void UpdateNextButton(bool allowNext)
		{
			// Copying to a local first means a handler removed between the null check and the call
			// cannot cause a NullReferenceException.
			var pageStateChanged = this.PageStateChanged;
			if (pageStateChanged != null)
			{
				var eventArgs = new PageStateChangedEventArgs(allowNext);
				pageStateChanged(this, eventArgs);
			}
		}

		private void UpdateSelectedConfigurationsInWizardState()
		{
			List<ConfigurationSelection> selectedList = new List<ConfigurationSelection>();
			ICollection<ConfigurationSelection> oldTemplateConfigurations = _wizardState.SelectedConfigurations;

			foreach (SelectedNodeBinding selectedNode in _plantViewSelector.SelectedNodes)
			{
				ConfigurationSelection selected = GetConfigurationSelectionForSelectedNode(selectedNode, oldTemplateConfigurations);
				selectedList.Add(selected);
			}

			SetSelectedConfigurationsInWizardState(selectedList);
		}

		private void SetSelectedConfigurationsInWizardState(ICollection<ConfigurationSelection> configurationSelections)
		{
			// Clearing first makes this a replacement rather than a merge, so deselected
			// configurations drop out.
			_wizardState.ClearSelectedConfigurations();
			_wizardState.AddRange(configurationSelections);
		}

		private ConfigurationSelection GetConfigurationSelectionForSelectedNode(SelectedNodeBinding selectedNode, IEnumerable<ConfigurationSelection> oldTemplateConfigurations)
		{
			// Linear search by configuration database id, and the first match wins. A node already
			// in the template therefore keeps its stored analysis settings instead of getting
			// defaults.
			foreach (ConfigurationSelection config in oldTemplateConfigurations)
			{
				if (config.Configuration.DatabaseId == selectedNode.Configuration.DatabaseId)
				{
					return config; //the node on the SelectDevicesWindow is already in the VisualizationTemplate -> take the stored analysis type, trendable count etc.
				}
			}

			// A newly added node starts with AnalysisType.Normal and the node's own name, device
			// type, configuration and device.
			ConfigurationSelection newConfigurationSelection = new ConfigurationSelection(selectedNode.Name, selectedNode.DeviceType, selectedNode.Configuration, selectedNode.Device, AnalysisType.Normal, _wizardState.DatabaseService);

			return newConfigurationSelection;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal; the base class is
			// disposed in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._plantViewSelector = new Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantViewSelector();
			this.SuspendLayout();
			// 
			// _plantViewSelector
			// 
			this._plantViewSelector.AutoScroll = true;
			this._plantViewSelector.AutoScrollMinSize = new System.Drawing.Size(600, 300);
			this._plantViewSelector.Dock = System.Windows.Forms.DockStyle.Fill;
			this._plantViewSelector.IsChecksumValid = true;
			this._plantViewSelector.Location = new System.Drawing.Point(0, 0);
			this._plantViewSelector.Name = "_plantViewSelector";
			this._plantViewSelector.Size = new System.Drawing.Size(650, 360);
			this._plantViewSelector.TabIndex = 0;
			// 
			// SelectDevicesWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._plantViewSelector);
			this.Name = "SelectDevicesWindow";
			this.Size = new System.Drawing.Size(650, 360);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
